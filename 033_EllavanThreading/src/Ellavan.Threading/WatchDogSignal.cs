/*
 * Lets a child process that was started with the watchdog's augmented command line signal that it
 * is still responsive.
 */
namespace Ellavan.Threading
{
    public class WatchDogSignal
    {
        ProcessMonitor _mEp;

        public WatchDogSignal()
        {
            _mEp = ProcessMonitor.GetExitPredicateFromCmdargs();
        }

        public void Signal()
        {
            // If no monitor was found in the command arguments, Signal does nothing.
            if (_mEp != null)
            {
                if (_mEp.ExitWaitHandle != null)
                {
                    _mEp.ExitWaitHandle.Set();
                }
            }
        }
    }
}
