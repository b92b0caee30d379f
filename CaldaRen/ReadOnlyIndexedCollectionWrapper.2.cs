using System;
using System.Collections.Generic;

namespace CaldaRen
{
    /// <summary>
    /// Wraps a IDictionary{TKey, TValue} and exposes its functionality as a
    /// IReadOnlyIndexedCollection{TKey, TValue}
    /// </summary>
    public class ReadOnlyIndexedCollectionWrapper<TKey, TValue> : IReadOnlyIndexedCollection<TKey, TValue>
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyIndexedCollectionWrapper{TKey, TValue}"/> class.
        /// </summary>
        /// <param name="dictionary">An IDictionary{TKey, TValue} to wrap.</param>
        public ReadOnlyIndexedCollectionWrapper(IDictionary<TKey, TValue> dictionary)
        {
            if (dictionary == null)
                throw new ArgumentNullException("dictionary");

            // The dictionary is kept by reference, not copied, so later changes made through it
            // show through this view.
            this.dictionary = dictionary;
        }

        /// <summary>
        /// Implements IReadOnlyIndexedCollection{TKey, TValue}.this[TKey].
        /// </summary>
        public TValue this[TKey key]
        {
            // A missing key behaves as the wrapped dictionary's indexer does; check ContainsKey
            // first when the key may be absent.
            get { return dictionary[key]; }
        }

        /// <summary>
        /// Implements IReadOnlyIndexedCollection{TKey, TValue}.Count.
        /// </summary>
        public int Count
        {
            get { return dictionary.Count; }
        }

        /// <summary>
        /// Implements IReadOnlyIndexedCollection{TKey, TValue}.GetEnumerator().
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return dictionary.GetEnumerator(); ;
        }

        /// <summary>
        /// Implements IReadOnlyIndexedCollection{TKey, TValue}.Keys.
        /// </summary>
        public ICollection<TKey> Keys
        {
            // Returns the wrapped dictionary's own key collection, not a copy.
            get { return dictionary.Keys; }
        }

        /// <summary>
        /// Implements IReadOnlyIndexedCollection{TKey, TValue}.ContainsKey(TKey).
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        private IDictionary<TKey, TValue> dictionary;
    }
}
