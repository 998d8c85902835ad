/*
 * Adapts a named log4net logger to the ILogger interface, checking that each level is enabled
 * before any message is formatted or passed on.
 */
using log4net;


using System;

namespace UAVR.Common
{
   public class CommonLogger : ILogger
    {
        private ILog _logger;

        public CommonLogger(string name)
        {
            _logger = LogManager.GetLogger(name);
        }
        public void Info(string message, params object[] args)
        {
            if (_logger.IsInfoEnabled)
                _logger.InfoFormat(message, args);
        }

        public void Warning(string message, params object[] args)
        {
            if (_logger.IsWarnEnabled)
                _logger.WarnFormat(message, args);
        }

        public void Error(string message)
        {
            if (_logger.IsErrorEnabled)
                _logger.ErrorFormat(message);
        }

        public void Error(string message, Exception exception)
        {
            // The exception is handed to log4net next to the message rather than being formatted
            // into the text.
            if (_logger.IsErrorEnabled)
                _logger.Error(message, exception);
        }

        public void Fatal(string message, Exception exception)
        {
            if (_logger.IsFatalEnabled)
                _logger.Fatal(message, exception);
        }

        public void Debug(string message, params object[] args)
        {
            if (_logger.IsDebugEnabled)
                _logger.Debug(args == null || args.Length == 0 ? message : string.Format(message, args));            
        }
    }
}
