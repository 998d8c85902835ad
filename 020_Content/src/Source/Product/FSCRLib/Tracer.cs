using System;
using System.Diagnostics;

namespace FSCRLib
{
    /// <summary>
    /// FSCRLib's trace: messages go to System.Diagnostics.Trace when their level is at or below the trace level.
    /// </summary>
    public static class Tracer
    {
        public enum Level { DefaultLevel = 0, Verbose = 1 }

        public static Level TraceLevel = Level.DefaultLevel;

        /// <summary>How many access errors of one kind are written to the trace (FSAgentConfig.AccessErrorLimit).</summary>
        public static uint AccessErrorLimit = 100;

        public static void TraceInfo(string message)
        {
            TraceInfo(Level.DefaultLevel, message);
        }

        public static void TraceInfo(Level level, string message)
        {
            if (level <= TraceLevel)
                Trace.TraceInformation(message);
        }

        public static void TraceFormatInfo(string format, params object[] args)
        {
            TraceInfo(Level.DefaultLevel, string.Format(format, args));
        }

        public static void TraceFormatInfo(Level level, string format, params object[] args)
        {
            TraceInfo(level, string.Format(format, args));
        }
    }
}
