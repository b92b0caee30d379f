/*
 * Read-only keyed lookup: indexer, count, key test, keys and pair enumeration, with no mutating
 * members.
 */
using System.Collections.Generic;

namespace CaldaRen
{
  public interface IReadOnlyIndexedCollection<TKey, TValue>
  {
    TValue this[TKey key] { get; }
    int Count { get; }
    IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator();
    bool ContainsKey(TKey key);
    ICollection<TKey> Keys { get; }
  }
}
