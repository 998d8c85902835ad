/*
 * Starts a child process and waits on two handles: the process handle and a monitor's exit handle,
 * which the child signals. Each signal from the child restarts the timeout. If the timeout passes
 * with no signal and no process exit, the child is killed.
 */
using System.Threading;
using System.Diagnostics;

namespace Ellavan.Threading
{
    public class WatchDog
    {
        public static void StartProcessAndWait(string fileName, string args, int maxNonRespondTime, out bool wasTerminated)
        {
            Trace.TraceInformation("Starting process " + fileName + " wit args " + args);
            var p = new Process();
            const int ecNoErrors = 0;
            var exitPredicate = new ProcessMonitor(maxNonRespondTime);
            exitPredicate.SubscribeOnExitSignal();
            p.StartInfo.FileName = fileName;
            // The monitor rewrites the argument string, passing in the exit code that counts as
            // success, so the child can find the monitor.
            p.StartInfo.Arguments = exitPredicate.GetAugmentedCmdLine(args, ecNoErrors, false);
            p.Start();
            Trace.TraceInformation("Process started");
            var handles = new WaitHandle[2];
            var m = new ManualResetEvent(false);
            // The process handle is wrapped in a ManualResetEvent so it can be passed to WaitAny.
            // ownsHandle is false, so the Process object still owns the handle.
            m.SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(p.Handle, false);
            handles[0] = m;
            handles[1] = exitPredicate.ExitWaitHandle;
            int whr = 0;
            do
            {
                // With maxNonRespondTime 30, each wait lasts 30000 ms. A signal at index 1 loops
                // back and starts a fresh 30000 ms window.
                whr = WaitHandle.WaitAny(handles, maxNonRespondTime * 1000);
            } while (whr == 1); // handle signaling about exit
            // Index 0 means the process exited. Any other result here is WaitTimeout.
            if (whr == 0)
            {
                // A nonzero exit code is also reported through wasTerminated.
                if (ecNoErrors != p.ExitCode)
                {
                    wasTerminated = true;
                }
                else
                {
                    wasTerminated = false;
                }
            }
            else
            {
                Trace.TraceInformation("Terminating hang process");
                p.Kill();
                wasTerminated = true;
            }
            Trace.TraceInformation("Process finished");
        }

        public static void StartProcessAndWait(string fileName, string args, int maxNonRespondTime)
        {
            bool wasTerminated;
            StartProcessAndWait(fileName, args, maxNonRespondTime, out wasTerminated);
        }
    }
}
