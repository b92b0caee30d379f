/*
 * Keeps key/value pairs in a hash-based Dictionary for lookup, while a parallel List of keys
 * records their order. That order lets pairs be reached by position, and enumeration, copying and
 * the Keys and Values views follow it rather than the dictionary's own. Every mutating member
 * updates both stores so the list holds exactly the dictionary's keys, each once. Add appends to
 * the end of the order, and Insert places a key at a chosen position.
 */
using System;
using System.Collections.Generic;

namespace ArtCollections
{
    public class CollectionDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        Dictionary<TKey, TValue> __dictionary = new Dictionary<TKey, TValue>();
        List<TKey> __keys = new List<TKey>();

        public CollectionDictionary()
        {
        }

        /// <summary>
        /// Position-based read: the index picks a key from the ordered list and the value is then
        /// looked up, so an index outside 0..Count-1 throws from the list. With keys [a, b],
        /// Insert(0, c, ...) gives the order [c, a, b], and this[1] then returns a's value.
        /// </summary>
        public TValue this[int index] 
        {
            get { return __dictionary[__keys[index]]; }
        }

        public TValue this[TKey key]
        {
            get { return __dictionary[key]; }
            // Assigning to an existing key replaces its value but keeps its position; only a new
            // key is appended to the order.
            set
            {
                if (!__dictionary.ContainsKey(key))
                    __keys.Add(key);
                __dictionary[key] = value;
            }
        }

        public bool ContainsKey(TKey key)
        {
            return __dictionary.ContainsKey(key);
        }

        public void Add(TKey key, TValue value)
        {
            // The dictionary is updated first, so a duplicate key throws before the list can gain
            // a second copy of it.
            __dictionary.Add(key, value);
            __keys.Add(key);
        }

        public void Insert(int index, TKey key, TValue value)
        {
            __dictionary.Add(key, value);
            __keys.Insert(index, key);
        }

        public int Count
        {
            get { return __dictionary.Count; }
        }

        public bool Remove(TKey key)
        {
            return (this as IDictionary<TKey, TValue>).Remove(key);
        }

        public ICollection<TKey> Keys
        {
            get { return (this as IDictionary<TKey, TValue>).Keys; }
        }

        public int IndexOf(TKey key)
        {
            return __keys.IndexOf(key);
        }

        /// <summary>
        /// Returns a copy of the key list, so callers see the current order but changes to the
        /// returned list do not affect this collection.
        /// </summary>
        ICollection<TKey> IDictionary<TKey, TValue>.Keys
        {
            get { return new List<TKey>(__keys); }
        }

        bool IDictionary<TKey, TValue>.Remove(TKey key)
        {
            if ( !__dictionary.ContainsKey(key) )
                return false;
            __dictionary.Remove(key);
            // Removing from the list is a linear search, done only after the dictionary has
            // confirmed the key exists.
            __keys.Remove(key);
            return true;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            if ( key == null )
                throw new ArgumentNullException("key");
            if (__dictionary.ContainsKey(key))
            {
                value = __dictionary[key];
                return true;
            }
            value = default(TValue);
            return false;
        }

        public ICollection<TValue> Values
        {
            get
            {
                var list = new List<TValue>();
                foreach (var key in __keys)
                {
                    list.Add(__dictionary[key]);
                }
                return list;
            }
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public void Clear()
        {
            __dictionary.Clear();
            __keys.Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return (__dictionary as ICollection<KeyValuePair<TKey, TValue>>).Contains(item);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            if ( array == null )
                throw new ArgumentNullException("array");
            if ( arrayIndex < 0 )
                throw new ArgumentOutOfRangeException("arrayIndex");
            if ( Count > array.Length - arrayIndex )
                throw new ArgumentException("Not enough space in target array", "array");

            var index = arrayIndex;
            foreach (var key in __keys)
            {
                array[index++] = new KeyValuePair<TKey, TValue>(key, __dictionary[key]);
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes only when both key and value match an entry; a pair with a matching key but a
        /// different value returns false and leaves the entry in place.
        /// </summary>
        bool ICollection<KeyValuePair<TKey,TValue>>.Remove(KeyValuePair<TKey,TValue> item)
        {
            return Contains(item) && Remove(item.Key);
        }    


        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            foreach (var key in __keys)
            {
                yield return new KeyValuePair<TKey, TValue>(key, __dictionary[key]);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
