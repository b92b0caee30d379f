/*
 * Exposes a dictionary through a read-only indexed interface, forwarding lookups, counts, keys and
 * enumeration to the wrapped instance, so later changes to that dictionary show through. Two extra
 * searches match keys case-insensitively by comparing the upper-cased ToString forms of the keys.
 */
using System;
using System.Collections.Generic;

namespace CaldaRen
{
    public class ReadOnlyIndexedCollectionWrapper<TKey, TValue> : IReadOnlyIndexedCollection<TKey, TValue>
    {
        #region fields

        private IDictionary<TKey, TValue> dictionary;

        #endregion

        #region constructors

        public ReadOnlyIndexedCollectionWrapper(IDictionary<TKey, TValue> dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary");
            }
            
            this.dictionary = dictionary;
        }

        #endregion

        #region properties

        public TValue this[TKey key]
        {
            get
            {
                return dictionary[key];
            }
        }

        public int Count
        {
            get
            {
                return dictionary.Count;
            }
        }

        #endregion

        #region methods

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }

        public System.Collections.Generic.ICollection<TKey> Keys
        {
            get { return dictionary.Keys; }
        }

        public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Scans every entry linearly, comparing ToString().ToUpper() in the current culture; for
        /// example, a stored key "Alpha" matches a lookup of "ALPHA".
        /// </summary>
        public bool ContainsKeyInCapital(TKey key)
        {
            bool toReturn = false;

            foreach (KeyValuePair<TKey, TValue> item in this.dictionary)
            {
                if (item.Key.ToString().ToUpper() == key.ToString().ToUpper())
                {
                    toReturn = true;
                    break;
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Runs the same scan as ContainsKeyInCapital but returns the matching stored key's string
        /// form, or null when no key matches. When several keys match, the first one enumerated
        /// wins.
        /// </summary>
        public string FindKeyInCapital(TKey key)
        {
            string toReturn = null;
            
            foreach (KeyValuePair<TKey, TValue> item in this.dictionary)
            {
                if (item.Key.ToString().ToUpper() == key.ToString().ToUpper())
                {
                    toReturn = item.Key.ToString();
                    break;
                }
            }

            return toReturn;
        }

        #endregion
    }
}
