using System;

namespace UAVR.Common
{
    public interface ILogger
    {
        void Debug(string message, params object[] args);
        void Info(string message, params object[] args);
        void Warning(string message, params object[] args);
        void Error(string message);
        void Error(string message, Exception exception);
        void Fatal(string message, Exception exception);
    }

    public interface IHashProvider
    {
        byte[] Hash { get; }
    }
}
