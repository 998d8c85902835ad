/*
 * BaseErrorContainer lets derived classes collect Error entries, each holding a message and an
 * optional exception, and exposes those entries for reading. An Error can turn itself back into an
 * Exception.
 */
using System;
using System.Collections.Generic;



namespace UAVR.Common.Errors
{
    public class BaseErrorContainer : IErrorContainer
    {
        private readonly List<Error> _errors;

        public BaseErrorContainer()
        {
            _errors = new List<Error>();
        }

        public bool HasError 
        {
            get { return _errors.Count > 0; }
        }

        public IEnumerable<Error> Errors
        {
            get
            {
                // Returns the live list, so entries added or cleared later show up through a
                // reference the caller already holds.
                return  _errors;
            }
        }
        
        /// <summary>
        /// Only derived classes can clear or add entries. HasError is true from the first AddError
        /// until Reset.
        /// </summary>
        protected void Reset()
        {
            _errors.Clear();
        }
        
        protected void AddError(string errorMessage)
        {
            _errors.Add(new Error(errorMessage));            
        }


        protected void AddError(string errorMessage, Exception e)
        {
            _errors.Add(new Error(errorMessage, e));            
        }
    }

    [Serializable]
    public class Error
    {
       
        public string Message;
        public Exception Exception;

        public Error()
        { 
        }


        public Error(string message)
        {
            Message = message;
        }

        public Error(string message, Exception e)
        {
            Message = message;
            Exception = e;
        }


        public bool HasException
        {
           get
           {
               return (Exception != null);
           }
        }

        /// <summary>
        /// Always returns a new Exception; when an exception was stored, it becomes the
        /// InnerException and keeps its own stack trace.
        /// </summary>
        public Exception ToException()
        {
            if (!HasException)
                return new Exception(Message);
            return new Exception(Message, Exception);
        }
    }
}
