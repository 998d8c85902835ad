using System.Collections;
using System.Collections.Generic;

namespace EllaVanLib
{
    /// <summary>
    /// A set of unique items kept in insertion order.
    /// </summary>
    public class HashSet<T> : IEnumerable<T>
    {
        private readonly Dictionary<T, bool> items = new Dictionary<T, bool>();
        private readonly List<T> order = new List<T>();

        public HashSet()
        {
        }

        public HashSet(IEnumerable<T> collection)
        {
            foreach (T item in collection)
                Add(item);
        }

        public bool Add(T item)
        {
            if (items.ContainsKey(item))
                return false;
            items[item] = true;
            order.Add(item);
            return true;
        }

        /// <summary>The items of this set that the other set lacks.</summary>
        public HashSet<T> GetDifference(HashSet<T> other)
        {
            HashSet<T> result = new HashSet<T>();
            foreach (T item in order)
                if (!other.items.ContainsKey(item))
                    result.Add(item);
            return result;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return order.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
