/*
 * Acquires a named mutex in the constructor and releases it on Dispose, so a using block brackets
 * the held section. Construction opens or creates the mutex, optionally applies an access rule,
 * then waits up to the timeout; expiry throws TimeoutException. Dispose releases only when
 * ownership was gained, and must run on the thread that acquired it.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace EllaVan.CommonHelper
{
    public class MutexLocker : IDisposable
    {
        public MutexLocker(string mutexName)
            : this(mutexName, TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite))
        {

        }

        public MutexLocker(string mutexName, TimeSpan timeout)
            : this(mutexName, timeout, null)
        {

        }

        public MutexLocker(string mutexName, TimeSpan timeout, MutexAccessRule mutexAccessRule)
        {
            Timeout = timeout;
            HasOwnership = false;
            InitializeMutex(mutexName, mutexAccessRule);
            Wait();
        }

        private void InitializeMutex(string mutexName, MutexAccessRule mutexAccessRule)
        {
            // initiallyOwned is false; ownership comes only from Wait.
            Mutex = new Mutex(false, mutexName);

            if (mutexAccessRule != null)
                SetAccessControl(mutexAccessRule);
        }

        public void Dispose()
        {
            Close();
        }

        private void Wait()
        {
            try
            {
                // WaitOne throws AbandonedMutexException when the prior owner exited without
                // releasing, yet still grants ownership.
                InternalWait();
            }
            catch (AbandonedMutexException)
            {
                // The mutex is abandoned, you have the ownership
                HasOwnership = true;
            }
        }

        private void InternalWait()
        {
            HasOwnership = Mutex.WaitOne(Timeout, false);
            if (HasOwnership == false)
                throw new TimeoutException("Timeout waiting for a mutex expired.");
        }

        private void Close()
        {
            // Skips release when never owned, since ReleaseMutex on an unowned mutex throws.
            if (Mutex == null || HasOwnership == false) 
                return;
            Mutex.ReleaseMutex();
        }

        private void SetAccessControl(MutexAccessRule mutexAccessRule)
        {
            var mutexSecurity = new MutexSecurity();
            mutexSecurity.AddAccessRule(mutexAccessRule);
            Mutex.SetAccessControl(mutexSecurity);
        }

        private TimeSpan Timeout { get; set; }
        private bool HasOwnership { get; set; }
        private Mutex Mutex { get; set; }
    }
}
