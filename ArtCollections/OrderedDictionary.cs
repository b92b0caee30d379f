/*
 * Keeps key/value pairs in a hash dictionary for lookup and, beside it, a list of the same keys
 * held in ascending CompareTo order, so enumeration, Values, the Keys copy and CopyTo all give
 * pairs sorted by key. Each new key reaches the list through AssignKey, which binary-searches for
 * its insert position, while removal and Clear update both stores together. Lookups and value
 * overwrites touch only the dictionary.
 */
using System;
using System.Collections.Generic;

namespace ArtCollections
{
    public class OrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue>
        where TKey : IComparable
    {
        private Dictionary<TKey, TValue> content = new Dictionary <TKey, TValue>();
        private List<TKey> keys = new List<TKey>();

        public OrderedDictionary()
            : base()
        { }
        
        public TValue this[TKey key]
        {
            get
            {
                return content[key];
            }
            set
            {
                // Checked before writing so that overwriting an existing key changes only its
                // value and does not add the key to the list a second time.
                bool isNewKey = !content.ContainsKey(key);
                content[key] = value;
                if (isNewKey)
                {
                    AssignKey(key);
                }
            }
        }

        public bool ContainsKey(TKey key)
        {
            return content.ContainsKey(key);
        }

        public void Add(TKey key, TValue value)
        {
            // A duplicate key makes content.Add throw before AssignKey runs, so the list gets no
            // extra entry.
            content.Add(key, value);
            AssignKey(key);
        }

        public int Count
        {
            get { return content.Count; }
        }

        public bool Remove(TKey key)
        {
            // Forwards to the explicit interface version below, which removes the key from both
            // the dictionary and the list.
            return ((IDictionary<TKey, TValue>)this).Remove(key);
        }

        public ICollection<TKey> Keys
        {
            get { return ((IDictionary<TKey, TValue>)this).Keys; }
        }

        public int IndexOf(TKey key)
        {
            // Gives the key's position in sorted order, or -1 if absent, by a linear scan of the
            // list.
            return keys.IndexOf(key);
        }

        /// <summary>
        /// Keys at or below Low compare less than the new key and keys at or above High compare
        /// greater or equal; the loop ends when the two are adjacent and High is the insert slot.
        /// With keys [2,5,8] and new key 6: Low=-1, High=3; Mid=1, 5&lt;6 so Low=1; Mid=2, 8&gt;=6
        /// so High=2; insert at 2 gives [2,5,6,8].
        /// </summary>
        private void AssignKey(TKey key)
        {
            int LowestPossibleIndex = -1;
            int HighestPossibleIndex = keys.Count;

            while (HighestPossibleIndex > LowestPossibleIndex + 1)
            {
                int MiddleIndex = (LowestPossibleIndex + HighestPossibleIndex) / 2;
                int Comparison = keys[MiddleIndex].CompareTo(key);

                if (Comparison < 0)
                {
                    LowestPossibleIndex = MiddleIndex;
                }
                else
                {
                    HighestPossibleIndex = MiddleIndex;
                }
            }

            keys.Insert(HighestPossibleIndex, key);
        }

        #region IDictionary<TKey,TValue> Members

        ICollection<TKey> IDictionary<TKey, TValue>.Keys
        {
            // Returns a new list, so callers changing it cannot disturb the stored order.
            get { return new List<TKey>(keys); }
        }

        bool IDictionary<TKey, TValue>.Remove(TKey key)
        {
            if (!content.ContainsKey(key))
            {
                return false;
            }

            content.Remove(key);
            keys.Remove(key);

            return true;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (content.ContainsKey(key))
            {
                value = content[key];
                return true;
            }

            value = default(TValue);
            return false;
        }

        public ICollection<TValue> Values
        {
            get
            {
                List<TValue> tmp = new List<TValue>();
                // Built from the key list so that values come out in key order, as a fresh list on
                // each call.
                foreach (TKey key in keys)
                {
                    tmp.Add(content[key]);
                }
                return tmp;
            }
        }

        #endregion

        #region ICollection<KeyValuePair<TKey,TValue>> Members

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public void Clear()
        {
            content.Clear();
            keys.Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // Matches on both key and value through the dictionary's own pair collection.
            return ((ICollection<KeyValuePair<TKey, TValue>>)content).Contains(item);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            // With 3 items, an array of length 5 and arrayIndex 3, only 2 slots remain, so this
            // throws.
            if (Count > array.Length - arrayIndex)
            {
                throw new ArgumentException("Argument_InsufficientSpaceToCopyCollection", "array");
            }

            int i = arrayIndex;
            foreach (TKey key in keys)
            {
                array[i++] = new KeyValuePair<TKey,TValue>(key, content[key]);
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes only when the stored value also matches; otherwise Remove is never called.
            return Contains(item) && Remove(item.Key);
        }

        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> Members

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            foreach (TKey key in keys)
            {
                yield return new KeyValuePair<TKey, TValue>(key, content[key]);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
