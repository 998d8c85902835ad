/*
 * Writes ILogger messages to System.Diagnostics.Trace. It formats with the arguments only when
 * some are given, so a message with braces and no arguments is written as it is.
 */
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
            // Debug goes through Trace.Write, which adds no line break and no level.
            Trace.Write(args == null || args.Length == 0 ? message : string.Format(message, args));
        }

        public void Info(string message, params object[] args)
        {
            Trace.TraceInformation(args == null || args.Length == 0 ? message : string.Format(message, args));
        }

        public void Warning(string message, params object[] args)
        {
            Trace.TraceWarning(args == null || args.Length == 0 ? message : string.Format(message, args));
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
            // Fatal has no trace level of its own, so it is written as an error in the same way as
            // Error with an exception.
            Trace.TraceError(message + string.Format(" exception={0}", exception));
        }
    }
}
