using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Ellavan.Threading
{
    /// <summary>
    /// Exit predicate shared by a watch dog and the child process it started: the child signals that it is alive,
    /// the watch dog sees each signal on its ExitWaitHandle. The signal goes through a file named on the child's
    /// command line, so that it crosses the process boundary wherever named events do not.
    /// </summary>
    public class ProcessMonitor
    {
        private const string CmdLineSwitch = "/ExitPredicate:";
        private const int PollInterval = 100;

        private readonly string _signalFile;

        /// <param name="maxNonRespondTime">Seconds the watch dog waits between two signals; the watch dog keeps the time.</param>
        public ProcessMonitor(int maxNonRespondTime)
            : this(Path.Combine(Path.GetTempPath(), "ExitPredicate" + Guid.NewGuid().ToString("N")))
        {
        }

        private ProcessMonitor(string signalFile)
        {
            _signalFile = signalFile;
            ExitWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
        }

        public EventWaitHandle ExitWaitHandle { get; private set; }

        /// <summary>
        /// Watch dog side: every signal written by the child sets ExitWaitHandle.
        /// </summary>
        public void SubscribeOnExitSignal()
        {
            File.WriteAllText(_signalFile, string.Empty);
            var listener = new Thread(() =>
            {
                long seen = 0;
                while (File.Exists(_signalFile))
                {
                    long length = new FileInfo(_signalFile).Length;
                    if (length > seen)
                    {
                        seen = length;
                        ExitWaitHandle.Set();
                    }
                    Thread.Sleep(PollInterval);
                }
            });
            listener.IsBackground = true;
            listener.Start();
        }

        /// <summary>
        /// The child's command line: its arguments and the exit predicate (the signal file and the exit code that means
        /// no errors), before or after them.
        /// </summary>
        public string GetAugmentedCmdLine(string args, int exitCode, bool prepend)
        {
            string predicate = string.Format("\"{0}{1};{2}\"", CmdLineSwitch, _signalFile, exitCode);
            if (string.IsNullOrEmpty(args))
                return predicate;
            return prepend ? predicate + " " + args : args + " " + predicate;
        }

        /// <summary>
        /// Child side: the exit predicate the watch dog passed on the command line, or null when it was started without one.
        /// Each Set() of its ExitWaitHandle reaches the watch dog.
        /// </summary>
        public static ProcessMonitor GetExitPredicateFromCmdargs()
        {
            string arg = Environment.GetCommandLineArgs().FirstOrDefault(a => a.StartsWith(CmdLineSwitch, StringComparison.OrdinalIgnoreCase));
            if (arg == null)
                return null;
            string[] parts = arg.Substring(CmdLineSwitch.Length).Split(';');
            var monitor = new ProcessMonitor(parts[0]);
            var sender = new Thread(() =>
            {
                while (monitor.ExitWaitHandle.WaitOne())
                    File.AppendAllText(monitor._signalFile, ".");
            });
            sender.IsBackground = true;
            sender.Start();
            return monitor;
        }
    }
}
