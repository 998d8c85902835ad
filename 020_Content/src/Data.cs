using System;
using System.Collections.Generic;
namespace FSCRLib.EventAnalysis
{
    /// <summary>
    /// Provides a dictionary with a queue interface
    /// </summary>
    public class HashedQueue<T, K>
    {
        /// <summary>
        /// Storage buffer
        /// </summary>
        protected Dictionary<T, LinkedKeyValue> buffer;
        protected LinkedKeyValue first;
        protected LinkedKeyValue last;

        /// <summary>
        /// Initializes a new instance of the HashedQueue class
        /// </summary>
        public HashedQueue()
        {
            this.buffer = new Dictionary<T, LinkedKeyValue>();
        }

        /// <summary>
        /// Initializes a new instance of the HashedQueue class
        /// </summary>
        public HashedQueue(IEqualityComparer<T> comparer)
        {
            // Keys that are equal under comparer share one entry and one queue position.
            this.buffer = new Dictionary<T, LinkedKeyValue>(comparer);
        }

        /// <summary>
        /// Sets the value and adds the key/value pair at the end
        /// </summary>
        public void Set(T key, K value)
        {
            LinkedKeyValue kv;
            if (this.buffer.TryGetValue(key, out kv))
                kv.Value = value;
            else
            {
                kv = new LinkedKeyValue(key, value);

                if (this.last == null)
                {
                    this.first = kv;
                    this.last = kv;
                }
                else
                {
                    this.last.Next = kv;
                    kv.Previous = this.last;
                    this.last = kv;
                }
            }
            this.buffer[key] = kv;
        }

        /// <summary>
        /// Removes the key and all associated data, if key does not exists just ignores the call
        /// </summary>
        /// <param name="key"></param>
        public void Remove(T key)
        {
            LinkedKeyValue kv;
            if (this.buffer.TryGetValue(key, out kv))
            {
                // Unlinks the node from both neighbours. At the head or tail, first or last moves
                // to the neighbour, so removing the only item leaves both null.
                if (kv.Next == null)
                    this.last = kv.Previous;
                else
                    kv.Next.Previous = kv.Previous;


                if (kv.Previous == null)
                    this.first = kv.Next;
                else
                    kv.Previous.Next = kv.Next;

                this.buffer.Remove(key);
            }
        }

        /// <summary>
        /// Checks whether the hash contains a specific value
        /// </summary>
        /// <param name="key">Checked key</param>
        /// <returns>TRUE - the hash contains the key, otherwise - FALSE</returns>
        public bool Contains(T key)
        {
            return this.buffer.ContainsKey(key);
        }

        /// <summary>
        /// Returns the value for the specified key
        /// </summary>
        public K Get(T key)
        {
            LinkedKeyValue kv;
            // A missing key throws IndexOutOfRangeException, not KeyNotFoundException, so call
            // Contains first when the key may be absent.
            if (this.buffer.TryGetValue(key, out kv))
                return kv.Value;
            else
                throw new IndexOutOfRangeException();
        }
        /// <summary>
        /// Returns the key for the specfied index in the queue structure
        /// </summary>
        /// <param name="index">The specified index to read from</param>
        /// <returns>Returns the key on the specified index</returns>
        public T GetKeyAt(int index)
        {
            // Walks from the head, so the cost grows with index. Valid indexes run from 0 to Count
            // - 1.
            if (index >= this.buffer.Count)
                throw new IndexOutOfRangeException();

            LinkedKeyValue current = this.first;
            for (int i = 0; i != index; ++i)
                current = current.Next;
            return current.Key;
        }
        /// <summary>
        /// Returns the first key in the buffer, the one that was added first
        /// </summary>
        /// <returns></returns>
        public T GetFirst()
        {
            // On an empty queue first is null and this throws NullReferenceException. GetLast
            // behaves the same way.
            return this.first.Key;
        }

        /// <summary>
        /// Returns the last key in the buffer, the one that was added last
        /// </summary>
        /// <returns></returns>
        public T GetLast()
        {
            return this.last.Key;
        }

        /// <summary>
        /// Returns the number of the stored items
        /// </summary>
        public int Count
        {
            get { return this.buffer.Count; }
        }

        /// <summary>
        /// Returns the list of the keys
        /// </summary>
        public IEnumerable<T> GetKeys()
        {
            // Returns a copy, so the caller may change the queue while enumerating it. The order
            // follows the dictionary, not the queue; use GetKeyAt or GetFirst for queue order.
            return new List<T>(this.buffer.Keys);
        }


        /// <summary>
        /// Clear all the buffer
        /// </summary>
        public void Clear()
        {
            this.buffer.Clear();

            this.first = null;
            this.last = null;
        }


        protected class LinkedKeyValue
        {


            #region Constructor

            public LinkedKeyValue(T key, K value)
            {
                _Key = key;
                _Value = value;

            }
            #endregion

            #region PrivateFields

            private K _Value;
            private T _Key;
            private LinkedKeyValue previous;
            private LinkedKeyValue next;

            #endregion



            #region Properties

            public K Value
            {
                get
                {
                    return _Value;
                }
                set
                {
                    _Value = value;

                }

            }
            public T Key
            {
                get
                {
                    return _Key;
                }

            }

            public LinkedKeyValue Previous { get { return this.previous; } set { this.previous = value; } }
            public LinkedKeyValue Next { get { return this.next; } set { this.next = value; } }
            #endregion
        }
    }


}
