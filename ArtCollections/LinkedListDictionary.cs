/*
 * Stores key/value pairs in a Dictionary for lookup and threads their keys through a LinkedList in
 * insertion order. A second dictionary maps each key to its list node, so removal and cursor jumps
 * need no search. On top of this sits a cursor: Add places it on the first entry, GoToNext and
 * GoToPrevious move it one step at a time, and SetCurrentEntry moves it to any key. Removal keeps
 * the cursor on a surviving neighbour, so it is null exactly when the collection is empty, which
 * is why the Current members only need to check Count.
 */
using System;
using System.Collections.Generic;

namespace ArtCollections
{
    public class LinkedListDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        Dictionary<TKey, TValue> __dictionary = new Dictionary<TKey, TValue>();
        Dictionary<TKey, LinkedListNode<TKey>> __dicNodes = new Dictionary<TKey, LinkedListNode<TKey>>();
        LinkedList<TKey> __keys = new LinkedList<TKey>();
        /// <summary>
        /// Cursor into the key list; it is null only while the collection holds no entries.
        /// </summary>
        LinkedListNode<TKey> __current = null;

        public LinkedListDictionary()
        {
        }

        public TValue this[TKey key]
        {
            get { return __dictionary[key]; }
            set
            {
                // A new key goes through Add, so it is appended to the order and becomes the
                // cursor if none was set; an existing key keeps its node and position.
                if (!__dictionary.ContainsKey(key))
                    Add(key, value);
                else
                    __dictionary[key] = value;
            }
        }

        public bool ContainsKey(TKey key)
        {
            return __dictionary.ContainsKey(key);
        }

        public void Add(TKey key, TValue value)
        {
            __dictionary.Add(key, value);
            var node = new LinkedListNode<TKey>(key);
            __keys.AddLast(node);
            __dicNodes.Add(key, node);
            // Only the first entry added to an empty collection sets the cursor; later adds leave
            // it where it is.
            if (__current == null)
                __current = node;
        }
        
        public TValue CurrentValue
        {
            get 
            {
                CheckCurrent();
                return __dictionary[CurrentKey]; 
            }
            set 
            {
                CheckCurrent();
                __dictionary[CurrentKey] = value; 
            }
        }

        public TKey CurrentKey
        {
            get 
            {
                CheckCurrent();
                return __current.Value; 
            }
        }

        /// <summary>
        /// Guards the Current members and relies on the cursor being null only when Count is zero,
        /// so a non-empty collection always has a node to read.
        /// </summary>
        void CheckCurrent()
        {
            if (Count == 0)
                throw new InvalidOperationException("No items in collection. Operation failed.");
        }

        /// <summary>
        /// Returns false and leaves the cursor unchanged when it is on the last node or the
        /// collection is empty; GoToPrevious behaves the same at the first node.
        /// </summary>
        public bool GoToNext()
        {

            if (__current != null && __current.Next != null)
            {
                __current = __current.Next;
                return true;
            }
            return false;
        }
        public bool GoToPrevious()
        {
            if (__current != null && __current.Previous != null)
            {
                __current = __current.Previous;
                return true;
            }
            return false;
        }

        public int Count
        {
            get { return __dictionary.Count; }
        }

        /// <summary>
        /// Removing the current entry moves the cursor by the rule in Remove; with one entry left,
        /// the collection becomes empty and the cursor null.
        /// </summary>
        public bool RemoveCurrentEntry()
        {
            if (this.Count > 0)
            {
                this.Remove(this.CurrentKey);
                return true;
            }
            return false;
        }

        public void SetCurrentEntry(TKey key)
        {
            if (__dictionary.ContainsKey(key))
            {
                __current = __dicNodes[key];
            }
            else
            {
                throw new KeyNotFoundException();
            }
        }



        public bool Remove(TKey key)
        {
            return (this as IDictionary<TKey, TValue>).Remove(key);
        }

        public ICollection<TKey> Keys
        {
            get { return (this as IDictionary<TKey, TValue>).Keys; }
        }

        ICollection<TKey> IDictionary<TKey, TValue>.Keys
        {
            get { return new List<TKey>(__keys); }
        }

        bool IDictionary<TKey, TValue>.Remove(TKey key)
        {
            if ( !__dicNodes.ContainsKey(key) )
                return false;

            var node = __dicNodes[key];
            // The cursor must leave the node before it is unlinked: it moves forward if it can,
            // else back, else becomes null. With keys [a, b, c] and the cursor on b, removing b
            // leaves it on c, and removing c then moves it back to a.
            if (node == __current)
            {
                if (__current.Next != null)
                {
                    GoToNext();
                }
                else if (__current.Previous != null)
                {
                    GoToPrevious();
                }
                else
                    __current = null;
            }
            
            __dictionary.Remove(key);
            // Unlinking by node avoids searching the list for the key.
            __keys.Remove(node);
            __dicNodes.Remove(key);
            return true;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            if ( key == null )
                throw new System.ArgumentNullException("key");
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
            // Resetting the cursor keeps it null while the collection is empty, so the next Add
            // sets it to the new first entry.
            __current = null;
            __dictionary.Clear();
            __keys.Clear();
            __dicNodes.Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return (__dictionary as ICollection<KeyValuePair<TKey, TValue>>).Contains(item);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            if ( array == null )
                throw new System.ArgumentNullException("array");
            if ( arrayIndex < 0 )
                throw new System.ArgumentOutOfRangeException("arrayIndex");
            if ( Count > array.Length - arrayIndex )
                throw new System.ArgumentException("Not enough space in target array", "array");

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

        

        bool ICollection<KeyValuePair<TKey,TValue>>.Remove(KeyValuePair<TKey,TValue> item)
        {
            // Removes only when both key and value match an entry; removal goes through Remove, so
            // the cursor is adjusted as well.
            return Contains(item) && Remove(item.Key);
        }      
      
        public System.Collections.Generic.IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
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
