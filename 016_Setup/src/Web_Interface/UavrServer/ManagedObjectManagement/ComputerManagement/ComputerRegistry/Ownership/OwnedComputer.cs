/*
 * Tracks which owners have claimed a computer and delays notification of those changes. SetupOwner
 * and RemoveOwner edit an ownership queue and mark a change as pending. Commit then raises
 * Committing once for all edits made since the last commit and clears the mark. The queue decides
 * which owner is current, and IsCurrentOwner compares that owner's name case-insensitively.
 */
using System;
using UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;

namespace UAVR.ManagedObjectManagement.ComputerManagement.ComputerRegistry.Ownership
{
    /// <summary>
    /// Represents computer, that might have different owners during its life,
    /// Owners might be registered with different configurations, only last-owner
    /// configuration will be in effect on whatever actions that'll take place with the computer
    /// </summary>
    /// <typeparam name="TData">Ownerhship data type</typeparam>
    public class OwnedComputer<TData> : ICommitable
    {
        public event CommitHandler Committing;

        protected void OnCommitting()
        {
            var handler = Committing;
            if(handler != null)
            {
                handler();
            }
        }

        private readonly OwnershipQueue<TData> xOwners = new OwnershipQueue<TData>();
        private bool xChangePending;

        /// <summary>
        /// An owner already in the queue keeps its place and only its data is replaced; a new name
        /// is added to the queue. Null or empty names are ignored and do not mark a change.
        /// </summary>
        public virtual void SetupOwner(string ownerName, TData data)
        {
            if (String.IsNullOrEmpty(ownerName))
                return;

            if (xOwners.InQueue(ownerName))
            {
                xOwners.UpdateData(ownerName, data);
            }
            else
            {
                xOwners.Enqueue(ownerName, data);
            }

            RegisterChange();
        }

        public Owner<TData> CurrentOwner
        {
            get { return xOwners.CurrentOwner; }
        }

        public bool IsCurrentOwner(string ownerName)
        {
            return CurrentOwner != null &&
                    (StringComparer.InvariantCultureIgnoreCase.Compare(CurrentOwner.OwnerName, ownerName) == 0);
        }

        public virtual void RemoveOwner(string ownerName)
        {
            if (String.IsNullOrEmpty(ownerName))
                return;

            xOwners.Remove(ownerName);
            // Marks a change even when the name was not in the queue, so the next Commit still
            // raises Committing.
            RegisterChange();
        }

        public bool HasOwner(string ownerName)
        {
            return xOwners.InQueue(ownerName);
        }

        public Owner<TData>[] Owners
        {
            get { return xOwners.Owners; }
        }

        public void Commit()
        {
            if (ChangePending)
            {
                OnCommitting();
            }
            // Cleared even when no handler is attached, so edits made without a subscriber are
            // never reported. If a handler throws, the flag stays set and the next Commit raises
            // the event again.
            ChangePending = false;
        }


        protected void RegisterChange()
        {
            ChangePending = true;
        }

        private bool ChangePending
        {
            get { return xChangePending; }
            set { xChangePending = value; }
        }
    }
}
