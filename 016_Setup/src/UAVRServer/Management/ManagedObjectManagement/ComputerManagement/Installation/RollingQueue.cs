/*
 * Queue that caps its size by dropping the oldest items before each Enqueue. Enqueue hides the
 * base method rather than overriding it, so the cap holds only for calls made through a
 * RollingQueue reference.
 */
using System.Collections.Generic;

namespace UAVR.ManagedObjectManagement.ComputerManagement.Installation
{
    internal class RollingQueue<T> : Queue<T>
    {
        readonly int _maxCount;

        public RollingQueue(int maxCount)
        {
            _maxCount = maxCount;
        }

        public new void Enqueue(T item)
        {
            while (this.Count >= _maxCount)
            {
                Dequeue();
            }

            base.Enqueue(item);
        }
    }
}
