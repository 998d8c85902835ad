/*
 * Keeps a per-computer list of named owners, each carrying data of type TData, and reports batched
 * changes through an event. SetupOwner and RemoveOwner edit an OwnershipQueue and mark the object
 * as changed. Commit raises Committing once if anything changed since the last Commit, then clears
 * the flag. Callers therefore make any number of owner edits and then call Commit to publish them
 * as one notification.
 */
using System;
using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry.Ownership;
using UAVRServer.ManagedObjectManagement.ComputerManagement.Installation;
using UAVRServer.ManagedObjectManagement.ComputerManagement.Interfaces;
using UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UavrServer.ManagedObjectManagement.SettingsUpdate;
using UavrServer.ManagedObjectManagement.UsersManagement.UsersCollection;
using UAVRServer.ManagedObjectManagement.UserResolver;
using UAVR.ManagedObjectManagement;

namespace UAVRServer.ManagedObjectManagement.ComputerManagement
{
    public class OwnedComputer<TData>
    {
        #region Events

        /// <summary>
        /// Add and remove are lock-free: each retries a compare-and-swap until no other thread has
        /// replaced the delegate between the read and the write, so concurrent subscriptions are
        /// not lost.
        /// </summary>
        public event CommitHandler Committing
        {
            add
            {
                var eventHandler = committing;
                while (true) {
                    var combined = (CommitHandler) Delegate.Combine(eventHandler, value);
                    var previous = System.Threading.Interlocked.CompareExchange(ref committing, combined, eventHandler);
                    if (previous == eventHandler) {
                        break;
                    }
                    eventHandler = previous;
                }
            }
            remove
            {
                var eventHandler = committing;
                while (true) {
                    var removed = (CommitHandler) Delegate.Remove(eventHandler, value);
                    var previous = System.Threading.Interlocked.CompareExchange(ref committing, removed, eventHandler);
                    if (previous == eventHandler) {
                        break;
                    }
                    eventHandler = previous;
                }
            }
        }

        /// <summary>
        /// Reads the field into a local first, so a handler removed on another thread between the
        /// null check and the call cannot leave a null delegate to invoke.
        /// </summary>
        void InvokeCommitting()
        {
            var eventHandler = committing;
            if (eventHandler != null)
                eventHandler();
        }

        #endregion


        #region Constructors

        public OwnedComputer()
        {
        }

        #endregion

        #region Public Methods



        /// <summary>
        /// An empty or null name is ignored without flagging a change. For a name already queued,
        /// only its data is replaced; otherwise the name is added. A change is flagged either way.
        /// </summary>
        public void SetupOwner(string ownerName, TData data)
        {
            if (string.IsNullOrEmpty(ownerName))
                return;

            if (ownershipQueue.InQueue(ownerName))
                ownershipQueue.UpdateData(ownerName, data);
            else
                ownershipQueue.Enqueue(ownerName, data);

            RegisterChange();
        }

        public Owner<TData> CurrentOwner
        {
            get { return ownershipQueue.CurrentOwner; }
        }

        public bool IsCurrentOwner(string ownerName)
        {
            // The comparison ignores case and culture, and it returns false while the queue has no
            // current owner.
            return CurrentOwner != null && StringComparer.InvariantCultureIgnoreCase.Compare(CurrentOwner.OwnerName, ownerName) == 0;
        }

        public void RemoveOwner(string ownerName)
        {
            if (string.IsNullOrEmpty(ownerName))
                return;

            // The change flag is set after the Remove call regardless of what Remove found, so a
            // later Commit still raises Committing.
            ownershipQueue.Remove(ownerName);
            RegisterChange();
        }

        public bool HasOwner(string ownerName)
        {
            return ownershipQueue.InQueue(ownerName);
        }

        public Owner<TData>[] Owners
        {
            get { return ownershipQueue.Owners; }
        }

        /// <summary>
        /// The flag is cleared even when no event was raised, and it is cleared only after the
        /// handlers return.
        /// </summary>
        public void Commit()
        {
            if (IsChanged)
                InvokeCommitting();

            SetChanged(false);
        }

        #endregion

        #region Private Methods

        protected void RegisterChange()
        {
            SetChanged(true);
        }

        #endregion

        #region Fields

        private readonly OwnershipQueue<TData> ownershipQueue = new OwnershipQueue<TData>();
        private bool changed;
        private CommitHandler committing;
        #endregion

        private bool IsChanged
        {
            get { return changed; }
        }
        private void SetChanged(bool value)
        {
            changed = value;
        }
    }
}
