using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace EllaVanLib
{
    /// <summary>The trace log of a product program: [temp folder]\[program].log.</summary>
    public static class TraceHelper
    {
        private const string ListenerName = "EllaVanLog";

        public static void InitTracing()
        {
            if (Trace.Listeners[ListenerName] != null)
                return;
            Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            string logFile = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(program.Location) + ".log");
            Trace.Listeners.Add(new TextWriterTraceListener(logFile, ListenerName));
            Trace.AutoFlush = true;
        }

        /// <summary>The trace log of a program's run for one managed object: [temp folder]\[program]_[managed object].log.</summary>
        public static void InitTracingForMO(string managedObject)
        {
            if (Trace.Listeners[ListenerName] != null)
                return;
            Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            string logFile = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(program.Location) + "_" + managedObject + ".log");
            Trace.Listeners.Add(new TextWriterTraceListener(logFile, ListenerName));
            Trace.AutoFlush = true;
        }
    }
}
