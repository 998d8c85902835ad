/*
 * Wraps an exception as event data, held in a public field that the constructor fills.
 */
using System;

namespace EllaVan.SnapInLib
{
    public class ExceptionEventArgs : EventArgs
    {
        
        public  Exception exception;
        public ExceptionEventArgs(Exception exception)
        {
            this.exception = exception;
        }
    }
}
