/*
 * Wraps a private Dictionary behind a ReaderWriterLockSlim. Lookups, Count and the Keys and Values
 * copies take the shared read lock, and every change takes the exclusive write lock. Each locking
 * member enters the lock, makes one call on the inner dictionary and exits in a finally block, so
 * an exception from that call still releases the lock. Two members match string keys without
 * regard to case by scanning every key. Direct enumeration is refused, and Dispose must be the
 * last call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CaldaRen
{
    /// <summary>
    /// Thread safe dictionary implementation.
    /// </summary>
    public class SafeDictionary<TKey, TValue> : IDisposable
    {
        /// <summary>
        /// The single backing store. It is never handed out: Keys and Values return copies, and
        /// every member except IsReadOnly reads or writes it only while holding rwLock.
        /// </summary>
        private IDictionary<TKey, TValue> dictionaryImpl = new Dictionary<TKey, TValue>();
        /// <summary>
        /// With NoRecursion, a member that calls another locking member while it holds the lock
        /// throws LockRecursionException.
        /// </summary>
        private ReaderWriterLockSlim rwLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

        #region construction / destruction

        /// <summary>
        /// Calls the virtual overload with disposing set to true, so a derived class can release
        /// its own resources by overriding it.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// rwLock becomes null here, so the dictionary must not be used after disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The null check makes a second Dispose call do nothing instead of disposing the lock
            // twice.
            if (disposing && rwLock != null)
            {
                rwLock.Dispose();
                rwLock = null;
            }
        }

        #endregion

        #region dictionary functions

        /// <summary>
        /// Returns false for an absent key instead of throwing. While the write lock is held, all
        /// readers wait.
        /// </summary>
        public virtual bool Remove(TKey key)
        {
            bool toReturn;

            rwLock.EnterWriteLock();

            try
            {
                toReturn = dictionaryImpl.Remove(key);
            }
            finally
            {
                rwLock.ExitWriteLock();
            }

            return toReturn;
        }

        /// <summary>
        /// Empties the dictionary (the job database's Clear and New).
        /// </summary>
        public virtual void Clear()
        {
            rwLock.EnterWriteLock();

            try
            {
                dictionaryImpl.Clear();
            }
            finally
            {
                rwLock.ExitWriteLock();
            }
        }

        public virtual bool ContainsKey(TKey key)
        {
            bool toReturn;

            rwLock.EnterReadLock();

            try
            {
                toReturn = dictionaryImpl.ContainsKey(key);
            }
            finally
            {
                rwLock.ExitReadLock();
            }

            return toReturn;
        }

        /// <summary>
        /// Unlike ContainsKey's hash lookup, this scans every key under the read lock, so it takes
        /// time in proportion to Count. For example, key "abc" matches a stored "ABC". With an
        /// empty dictionary the loop never runs and the result is false. With a non-empty
        /// dictionary, a null key throws NullReferenceException at key.ToUpper().
        /// </summary>
        public virtual bool ContainsKeyInCapital(string key)
        {
            bool toReturn = false;

            rwLock.EnterReadLock();
            
            try
            {
                // The key list is cast through object to a string collection. This works only when
                // TKey is string; any other key type throws InvalidCastException.
                foreach (string item in (ICollection<string>)(object)new List<TKey>(dictionaryImpl.Keys))
                {
                    // ToUpper uses the current culture.
                    if (item.ToUpper() == key.ToUpper())
                    {
                        toReturn = true;
                        break;
                    }
                }
            }
            finally
            {
                rwLock.ExitReadLock();
            }

            return toReturn;
        }

        /// <summary>
        /// Uses the same scan as ContainsKeyInCapital but returns the matching key. For example,
        /// "JOB1" returns a stored "Job1". If two stored keys differ only by case, whichever the
        /// dictionary enumerates first is returned.
        /// </summary>
        public virtual string FindKeyInCapital(string key)
        {
            string toReturn = null;

            rwLock.EnterReadLock();
            
            try
            {
                // The keys are copied into a new List before the cast, so the loop never
                // enumerates the live key collection.
                foreach (string item in (ICollection<string>)(object)new List<TKey>(dictionaryImpl.Keys))
                {
                    if (item.ToUpper() == key.ToUpper())
                    {
                        // Returns the stored key in its original casing, or null when nothing
                        // matches.
                        toReturn = item;
                        break;
                    }
                }
            }
            finally
            {
                rwLock.ExitReadLock();
            }

            return toReturn;
		}

        /// <summary>
        /// When the key is absent, value is set to default(TValue) and the result is false.
        /// </summary>
        public virtual bool TryGetValue(TKey key, out TValue value)
        {
            bool toReturn;

            rwLock.EnterReadLock();

            try
            {
                toReturn = dictionaryImpl.TryGetValue(key, out value);
            }
            finally
            {
                rwLock.ExitReadLock();
            }

            return toReturn;
        }

        public virtual TValue this[TKey key]
        {
            get
            {
                TValue toReturn;

                rwLock.EnterReadLock();

                try
                {
                    // A missing key throws KeyNotFoundException here, and the finally block still
                    // releases the read lock.
                    toReturn = dictionaryImpl[key];
                }
                finally
                {
                    rwLock.ExitReadLock();
                }

                return toReturn;
            }
            // Adds a new key or overwrites an existing one. Add, by contrast, throws
            // ArgumentException on a duplicate key.
            set
            {
                rwLock.EnterWriteLock();

                try
                {
                    dictionaryImpl[key] = value;
                }
                finally
                {
                    rwLock.ExitWriteLock();
                }
            }
        }

        public virtual ICollection<TKey> Keys
        {
            get
            {
                ICollection<TKey> toReturn;

                rwLock.EnterReadLock();

                try
                {
                    // The copy is a snapshot. Later changes to the dictionary do not show in it,
                    // and changing the list does not touch the dictionary.
                    toReturn = new List<TKey>(dictionaryImpl.Keys);
                }
                finally
                {
                    rwLock.ExitReadLock();
                }

                return toReturn;
            }
        }

        public virtual ICollection<TValue> Values
        {
            get
            {
                ICollection<TValue> toReturn;

                rwLock.EnterReadLock();

                try
                {
                    // Like Keys, this returns a separate list, so callers can loop over it after
                    // the lock is released.
                    toReturn = new List<TValue>(dictionaryImpl.Values);
                }
                finally
                {
                    rwLock.ExitReadLock();
                }

                return toReturn;
            }
        }

        public virtual int Count
        {
            get
            {
                int toReturn;

                rwLock.EnterReadLock();

                try
                {
                    // The count can change as soon as the read lock is released. A Count or
                    // ContainsKey check followed by an indexer call therefore spans two separate
                    // locks, while TryGetValue does the check and the read under one lock.
                    toReturn = dictionaryImpl.Count;
                }
                finally
                {
                    rwLock.ExitReadLock();
                }

                return toReturn;
            }
        }

        public virtual bool Contains(KeyValuePair<TKey, TValue> item)
        {
            bool toReturn;

            rwLock.EnterReadLock();

            try
            {
                // An entry counts only if its key is present and its stored value equals item's
                // value under the default equality for TValue.
                toReturn = dictionaryImpl.Contains(item);
            }
            finally
            {
                rwLock.ExitReadLock();
            }

            return toReturn;
        }

        /// <summary>
        /// Like Add(key, value), this throws ArgumentException when the key already exists.
        /// </summary>
        public virtual void Add(KeyValuePair<TKey, TValue> item)
        {
            rwLock.EnterWriteLock();

            try
            {
                dictionaryImpl.Add(item);
            }
            finally
            {
                rwLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// A duplicate key throws ArgumentException, and the finally block still releases the write
        /// lock.
        /// </summary>
        public virtual void Add(TKey key, TValue value)
        {
            rwLock.EnterWriteLock();

            try
            {
                dictionaryImpl.Add(key, value);
            }
            finally
            {
                rwLock.ExitWriteLock();
            }
        }

        public virtual bool Remove(KeyValuePair<TKey, TValue> item)
        {
            bool toReturn;

            rwLock.EnterWriteLock();

            try
            {
                // Removes the entry only when both key and value match, and returns false
                // otherwise.
                toReturn = dictionaryImpl.Remove(item);
            }
            finally
            {
                rwLock.ExitWriteLock();
            }

            return toReturn;
        }

        public virtual void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            rwLock.EnterReadLock();

            try
            {
                // The array needs room for Count entries starting at arrayIndex, or the call
                // throws. Holding the read lock keeps Count fixed while the entries are copied.
                dictionaryImpl.CopyTo(array, arrayIndex);
            }
            finally
            {
                rwLock.ExitReadLock();
            }
        }

        public virtual bool IsReadOnly
        {
            get
            {
                // Reads without taking the lock. The wrapped Dictionary reports false.
                return dictionaryImpl.IsReadOnly;
            }
        }

        /// <summary>
        /// An enumerator could not hold the lock across the caller's loop, so enumeration is
        /// refused. Enumerate the copied Keys instead.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            throw new NotSupportedException("'safeDictionary' does not support enumeration; to enumerate, get the Keys and enumerate them instead");
        }

        #endregion
    }
}
