/*
 * Keeps the owners of one item in arrival order, each with a data value, and treats the earliest
 * one still present as the current owner. Names sit in a linked list for order and in a dictionary
 * for data, and every mutator updates both together. Names match ordinally and case-sensitively,
 * and there is no locking of its own.
 */
using System;
using System.Collections.Generic;
using Ellavan.UAVR;
using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry.Ownership;

namespace UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry
{
    public class OwnershipQueue<TData>
    {
        readonly private IDictionary<string, TData> ownerData = new Dictionary<string, TData>();
        readonly private LinkedList<string> ownerOrder = new LinkedList<string>();

        public void Enqueue(string ownerName, TData data)
        {
            // Null or empty names and repeats are ignored, so a repeat keeps its original place
            // and original data; UpdateData is how data changes.
            if (string.IsNullOrEmpty(ownerName) || InQueue(ownerName)) return;
            ownerOrder.AddLast(ownerName);
            ownerData[ownerName] = data;
        }

        public void Remove(string ownerName)
        {
            if (string.IsNullOrEmpty(ownerName) || InQueue(ownerName) == false)
                return;
            
            ownerData.Remove(ownerName);
            // Linear search through the list; removing the head makes the next name the current
            // owner.
            ownerOrder.Remove(ownerName);
        }

        public Owner<TData> CurrentOwner
        {
            get
            {
                // An empty queue has no current owner and yields null.
                if (ownerOrder.First == null)
                    return null;

                // A new Owner is built on every read, so changing its fields does not change the
                // queue.
                var result = new Owner<TData>();
                result.OwnerName = ownerOrder.First.Value;
                result.Data = ownerData[ownerOrder.First.Value];

                return result;
            }
        }

        public bool InQueue(string ownerName)
        {
            if (string.IsNullOrEmpty(ownerName)) return false;
            return ownerData.ContainsKey(ownerName);
        }

        public int Count
        {
            get { return ownerOrder.Count; }
        }

        /// <summary>
        /// Snapshot in queue order: element 0 is the same owner CurrentOwner reports.
        /// </summary>
        public Owner<TData>[] Owners
        {
            get
            {
                var result = new List<Owner<TData>>(ownerOrder.Count);
                foreach (var ownerName in ownerOrder)
                {
                    result.Add(new Owner<TData>{OwnerName = ownerName, Data = ownerData[ownerName]});
                }

                return result.ToArray();
            }
        }

        public void UpdateData(string ownerName, TData data)
        {
            // Unknown names are ignored, and the owner keeps its place in the queue.
            if (string.IsNullOrEmpty(ownerName) || InQueue(ownerName)==false) return;
            
            ownerData[ownerName] = data;
        }

    }
}
