// MMC 3.0 stand-in: the status objects the console hands to a snap-in's hooks.
using System;

namespace Microsoft.ManagementConsole
{
    /// <summary>
    /// Status of a hook that completes when it returns.
    /// </summary>
    public sealed class SyncStatus
    {
        internal SyncStatus()
        {
        }
    }

    /// <summary>
    /// Status of a hook that may complete later: after EnableManualCompletion the work is done when Complete is called
    /// (from any thread); otherwise when the hook returns.
    /// </summary>
    public sealed class AsyncStatus
    {
        internal AsyncStatus()
        {
        }

        internal bool ManualCompletion { get; private set; }

        /// <summary>
        /// Raised by Complete with the status text.
        /// </summary>
        internal event EventHandler Completed;

        internal string StatusText { get; private set; }

        internal bool Succeeded { get; private set; }

        public void EnableManualCompletion()
        {
            ManualCompletion = true;
        }

        public void Complete(string statusText, bool succeeded)
        {
            StatusText = statusText;
            Succeeded = succeeded;
            EventHandler handler = Completed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
