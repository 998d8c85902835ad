using System;

using System.Diagnostics;


namespace UAVR.Common
{
    public class GenericDotNetLogger : ILogger
    {
        public GenericDotNetLogger()
        {
        }
        public void Debug(string message, params object[] args)
        {
            Trace.Write(string.Format(message, args));
        }

        public void Info(string message, params object[] args)
        {
            Trace.TraceInformation(string.Format(message, args));
        }

        public void Warning(string message, params object[] args)
        {
            Trace.TraceWarning(string.Format(message, args));
        }

        public void Error(string message)
        {
            Trace.TraceError(message);
        }

        public void Error(string message, Exception exception)
        {
            Trace.TraceError(message + string.Format(" exception={0}", exception));
        }

        public void Fatal(string message, Exception exception)
        {
            Trace.TraceError(message + string.Format(" exception={0}", exception));
        }
    }
}
