using System;
using System.Threading;

namespace SCMLib.Impl
{
    /// <summary>A worker thread that is asked to stop and ends its loop by itself (IsStopped), or is aborted.</summary>
    public abstract class ThreadWrapper
    {
        private Thread thread;
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        private volatile bool stopped;

        public void Start()
        {
            stopEvent.Reset();
            stopped = false;
            thread = new Thread(() =>
            {
                try
                {
                    Run();
                }
                finally
                {
                    stopped = true;
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public bool IsAlive
        {
            get { return thread != null && thread.IsAlive; }
        }

        public bool IsStopped
        {
            get { return stopped; }
        }

        public void Stop()
        {
            stopEvent.Set();
        }

        public bool Join(int milliseconds)
        {
            return thread == null || thread.Join(milliseconds);
        }

        public void Abort()
        {
            if (thread != null)
                thread.Abort();
        }

        /// <summary>Waits the time given; true when Stop was asked for meanwhile.</summary>
        protected bool WaitForStop(TimeSpan timeout)
        {
            return stopEvent.WaitOne(timeout);
        }

        protected abstract void Run();
    }
}
