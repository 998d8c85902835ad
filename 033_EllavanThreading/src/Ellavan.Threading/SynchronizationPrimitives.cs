/*
 * Helpers that open an existing named mutex or semaphore by name or, failing that, create one
 * whose access rule lets the world SID (everyone) synchronize on and modify it. Both methods
 * follow the same order: first try to open with Synchronize and Modify rights, then build the
 * security descriptor and create the object.
 */
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Ellavan.Threading
{
    public static class SynchronizationPrimitives
    {
        public static Mutex CreateMutex(string name)
        {
            Mutex m;
            // An existing object is returned as is, so the caller gets no indication of whether it
            // was opened or created.
            if (Mutex.TryOpenExisting(name, MutexRights.Synchronize | MutexRights.Modify, out m))
            {
                return m;
            }
            var mtxSecurity = new MutexSecurity();
            var rule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.Synchronize | MutexRights.Modify, AccessControlType.Allow);
            mtxSecurity.AddAccessRule(rule);
            bool createdNew;
            // The mutex starts unowned (false), so the caller must wait on it before entering the
            // guarded section.
            m = new Mutex(false, name, out createdNew, mtxSecurity);
            return m;
        }

        public static Semaphore CreateSemaphore(int initialCount, int maximumCount, string name)
        {
            Semaphore s;
            // When the semaphore already exists, initialCount and maximumCount are ignored and the
            // existing counts remain.
            if (Semaphore.TryOpenExisting(name, SemaphoreRights.Synchronize | SemaphoreRights.Modify, out s))
            {
                return s;
            }
            var semSecurity = new SemaphoreSecurity();
            semSecurity.AddAccessRule(new SemaphoreAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), SemaphoreRights.Synchronize | SemaphoreRights.Modify, AccessControlType.Allow));
            bool createdNew;
            s = new Semaphore(initialCount, maximumCount, name, out createdNew, semSecurity);
            return s;
        }
    }
}
