namespace CaldaRen.Collections.Generic
{
  #region Using Directives
  using System;
  using System.Collections.Generic;
  #endregion Using Directives
  /// <summary>
  /// Represents a collection of entries that are related by 'is greater
  /// than' and 'is lesser than' relationships. Such a collection can be
  /// used as a dynamic machine that re-orders itself with the addition and
  /// removal of elements.
  /// </summary>
  /// <remarks>Because this collection implements the
  /// <see cref="System.Collections.Generic.ICollection&lt;T&gt;"/> interface,
  /// the LINQ extension method <see
  /// cref="System.Linq.Enumerable.ToList&lt;TSource&gt;"/> can be used to
  /// retrieve a list of the entries in an undefined but partially consistent
  /// order.</remarks>
  public class PartiallyOrderedSet<T>
    : ICollection<T>
  {
    /// <summary>
    /// Invariant: holds exactly the entries whose GreaterValues list is empty, i.e. the items with
    /// no lower partner. Add, AddConnection and Remove each update it to keep this true.
    /// </summary>
    private HashSet<_PartiallyOrderedSet_Entry> m_MinimumValues =
      new HashSet<_PartiallyOrderedSet_Entry>();
    /// <summary>
    /// Maps each value to its node. Keys use the default equality of T, so values must be unique,
    /// and for reference types a null value makes the dictionary throw ArgumentNullException.
    /// </summary>
    private Dictionary<T, _PartiallyOrderedSet_Entry> m_ValueToEntryDictionary =
      new Dictionary<T, _PartiallyOrderedSet_Entry>();
    /// <summary>
    /// Constructs a partially ordered set, using the default comparer for
    /// the item type, <typeparamref name="T"/>.
    /// </summary>
    public PartiallyOrderedSet()
    {
    }
    /// <summary>
    /// Adds an item to the collection.
    /// </summary>
    /// <param name="item">The item to be added to the collection.</param>
    /// <exception cref="System.ArgumentException">The item is already in the
    /// collection (duplicates aren't allowed).</exception>
    public void Add(T item)
    {
      // Duplicates are rejected before anything is inserted, so a failed Add leaves both
      // structures unchanged.
      if (Contains(item))
        throw new ArgumentException(item + " already in item list!", "item");
      var entry = new _PartiallyOrderedSet_Entry();
      entry.Value = item;
      // A new item has no connections yet, so it starts as a minimum.
      m_MinimumValues.Add(entry);
      m_ValueToEntryDictionary.Add(item, entry);
    }
    /// <summary>
    /// Determines if the item is in the collection.
    /// </summary>
    /// <param name="item">The item to test the presence of.</param>
    /// <returns><b>true</b> if the item is present in the collection; otherwise,
    /// <b>false</b>.</returns>
    public bool Contains(T item)
    {
      return m_ValueToEntryDictionary.ContainsKey(item);
    }
    /// <summary>
    /// Removes a particular item from the collection.
    /// </summary>
    /// <param name="item">The item to remove.</param>
    /// <returns><b>true</b> if the item is removed, or otherwise <b>false</b>.</returns>
    /// <exception cref="System.ArgumentException">The item could not be found.</exception>
    public bool Remove(T item)
    {
      if (!Contains(item))
        throw new ArgumentException(item + " not in item list!", "item");
      var entry = m_ValueToEntryDictionary[item];
      // Only an item with no lower partner can be removed, so no entry below it is ever left
      // pointing at a removed node.
      if (!m_MinimumValues.Contains(entry))
        throw new ArgumentException("Cannot remove an item with outgoing connections", "item");
      m_MinimumValues.Remove(entry);
      var connectedUpperEntries = new List<_PartiallyOrderedSet_Entry>(
        entry.LesserValues);
      // Each item above the removed one loses it as a lower partner. An item left with no lower
      // partner becomes a minimum again.
      foreach (var connectedUpperEntry in connectedUpperEntries)
      {
        connectedUpperEntry.GreaterValues.Remove(entry);
        if (connectedUpperEntry.GreaterValues.Count == 0)
          m_MinimumValues.Add(connectedUpperEntry);
      }
      m_ValueToEntryDictionary.Remove(entry.Value);
      return true;
    }
    /// <summary>
    /// Removes all items from the collection.
    /// </summary>
    public void Clear()
    {
      m_MinimumValues.Clear();
      m_ValueToEntryDictionary.Clear();
    }
    /// <summary>
    /// Adds a 'is greater than' (<b>&lt;</b>) connection between two items in
    /// the collection.
    /// </summary>
    /// <param name="lesserValue">Determines the lower partner in the
    /// connection.</param>
    /// <param name="greaterValue">Determines the upper partner in the connection.
    /// This value must be greater than <paramref name="lesserValue"/>, or
    /// equal to it.</param>
    /// <exception cref="System.ArgumentException"><paramref name="lesserValue"/> is
    /// not in the collection; <paramref name="greaterValue"/> is not in the
    /// collection; <paramref name="lesserValue"/> is greater than
    /// <paramref name="greaterValue"/>.</exception>
    public void AddConnection(T lesserValue, T greaterValue)
    {
      if (!Contains(lesserValue))
        throw new ArgumentException("item '" + lesserValue + "' not in item list!", "lesserValue");
      if (!Contains(greaterValue))
        throw new ArgumentException("item '" + greaterValue + "' not in item list!", "greaterValue");
      // The comparison decides whether the new edge is already implied, would close a cycle, or
      // must be stored.
      var comparison = CompareTwoValues(lesserValue, greaterValue);
      switch (comparison)
      {
      // Already implied by existing connections, so no edge is added and duplicate paths are
      // avoided.
      case PartialComparisonEnum.LessThan:
        return;
      // The reverse order is already implied, so this edge would form a cycle. Items on a cycle
      // never reach the minimum set.
      case PartialComparisonEnum.GreaterThan:
        throw new ArgumentException("item '" + lesserValue + "' is greater than item '"
          + greaterValue + "', therefore this connection is not allowed!", "lesserValue");
      // Neither order is implied, so the edge cannot close a cycle. The greater item now has a
      // lower partner and leaves the minimum set.
      case PartialComparisonEnum.OtherwiseRelated:
      case PartialComparisonEnum.NotRelated:
        var lesserEntry = m_ValueToEntryDictionary[lesserValue];
        var greaterEntry = m_ValueToEntryDictionary[greaterValue];
        if (m_MinimumValues.Contains(greaterEntry))
          m_MinimumValues.Remove(greaterEntry);
        // Both directions are stored so that Remove can reach the upper partners and
        // CompareTwoValues can walk either way.
        lesserEntry.LesserValues.Add(greaterEntry);
        greaterEntry.GreaterValues.Add(lesserEntry);
        return;
      default:
        throw new InvalidOperationException(comparison + " is an unknown comparison value");
      }
    }
    /// <summary>
    /// Adds a specific connection (see <see
    /// cref="AddConnection(T, T)"/>) to collection.
    /// </summary>
    /// <param name="constraint">An object defining the connection to add.</param>
    public void AddConnection(Constraint constraint)
    {
      AddConnection(constraint.LesserValue, constraint.GreaterValue);
    }
    /// <summary>
    /// Gets a collection of the values of items that have no lower partners
    /// in the collection.
    /// </summary>
    public List<T> MinimumValues
    {
      // Returns a new list on each call. The order follows the HashSet, not insertion.
      get
      {
        _PartiallyOrderedSet_Entry entry = default(_PartiallyOrderedSet_Entry);
        var l_MinimumValues = new List<T>();
        foreach (var entry_loopVariable in m_MinimumValues)
        {
          entry = entry_loopVariable;
          l_MinimumValues.Add(entry.Value);
        }
        return l_MinimumValues;
      }
    }
    /// <summary>
    /// Gets the number of elements in the collection.
    /// </summary>
    public int Count
    {
      get
      {
        return m_ValueToEntryDictionary.Count;
      }
    }
    /// <summary>
    /// Defines an object that defines a connection between two values.
    /// </summary>
    public class Constraint
    {
      internal T LesserValue;
      internal T GreaterValue;
      /// <summary>
      /// Constructs a constraint object.
      /// </summary>
      /// <param name="lesserValue">Determines the lower partner in a connection.</param>
      /// <param name="greaterValue">Determines the upper partner in a
      /// connection.</param>
      public Constraint(T lesserValue, T greaterValue)
      {
        LesserValue = lesserValue;
        GreaterValue = greaterValue;
      }
    }
    /// <summary>
    /// Walks the connections from value1: upward first, then downward, then both ways from
    /// everything reached. It returns LessThan if value2 lies above, GreaterThan if it lies below,
    /// OtherwiseRelated if it can only be reached through mixed directions, and otherwise
    /// NotRelated.
    /// </summary>
    private PartialComparisonEnum CompareTwoValues(T value1, T value2)
    {
      var e1 = m_ValueToEntryDictionary[value1];
      var e2 = m_ValueToEntryDictionary[value2];
      // An item with no connections cannot be related to anything, so the walks are skipped.
      if ((e1.GreaterValues.Count == 0 && e1.LesserValues.Count == 0)
        || e2.GreaterValues.Count == 0 && e2.LesserValues.Count == 0)
        return PartialComparisonEnum.NotRelated;
      // Marks persist across the three walks, so the last walk starts from every entry found above
      // or below value1.
      var markedEntries = new HashSet<_PartiallyOrderedSet_Entry>();
      // find out if one of the values is lesser than the other
      {
        var entryQueue = new List<_PartiallyOrderedSet_Entry>();
        entryQueue.Add(e1);
        while (entryQueue.Count > 0)
        {
          var entry = entryQueue[0];
          entryQueue.RemoveAt(0);
          // LesserValues holds the entries this one is lesser than, so this pass climbs upward.
          foreach (var lesserEntry in entry.LesserValues)
          {
            if (markedEntries.Contains(lesserEntry))
              continue;
            if (lesserEntry == e2)
              return PartialComparisonEnum.LessThan;
            entryQueue.Add(lesserEntry);
            markedEntries.Add(lesserEntry);
          }
        }
      }
      // find out if the first value is greater than the second
      {
        var entryQueue = new List<_PartiallyOrderedSet_Entry>();
        entryQueue.Add(e1);
        while (entryQueue.Count > 0)
        {
          var entry = entryQueue[0];
          entryQueue.RemoveAt(0);
          // GreaterValues holds the entries this one is greater than, so this pass descends.
          foreach (var greaterEntry in entry.GreaterValues)
          {
            if (markedEntries.Contains(greaterEntry))
              continue;
            if (greaterEntry == e2)
              return PartialComparisonEnum.GreaterThan;
            entryQueue.Add(greaterEntry);
            markedEntries.Add(greaterEntry);
          }
        }
      }
      // find out if the two values are related at all
      {
        var entryQueue = default(List<_PartiallyOrderedSet_Entry>);
        // Seeded with every entry reached so far. e1 itself is not marked, but its neighbours are.
        entryQueue = new List<_PartiallyOrderedSet_Entry>(markedEntries);
        while (entryQueue.Count > 0)
        {
          var entry = entryQueue[0];
          entryQueue.RemoveAt(0);
          foreach (var lesserEntry in entry.LesserValues)
          {
            if (markedEntries.Contains(lesserEntry))
              continue;
            if (lesserEntry == e2)
              return PartialComparisonEnum.OtherwiseRelated;
            markedEntries.Add(lesserEntry);
            entryQueue.Add(lesserEntry);
          }
          foreach (var greaterEntry in entry.GreaterValues)
          {
            if (markedEntries.Contains(greaterEntry))
              continue;
            if (greaterEntry == e2)
              return PartialComparisonEnum.OtherwiseRelated;
            markedEntries.Add(greaterEntry);
            entryQueue.Add(greaterEntry);
          }
        }
      }
      return PartialComparisonEnum.NotRelated;
    }
    /// <summary>
    /// Re-orders an <see cref="IList&lt;T&gt;"/>, taking the constraints
    /// into account, in a manner that attempts to minimise the movement of
    /// items.
    /// </summary>
    /// <param name="list">The list to reorder.</param>
    /// <param name="constraints">The connections that are to be made in the
    /// reordering operation.</param>
    public static void MinimumReorder(
      IList<T> list, IEnumerable<Constraint> constraints)
    {
      // Builds a temporary set from the list, with each item's original index. A duplicate item
      // makes Add throw. The list is only rewritten at the end, so a throwing Add or constraint
      // leaves it unchanged.
      var collection = new PartiallyOrderedSet<T>();
      var dictionary = new Dictionary<T, int>();
      int index = 0;
      foreach (var item in list)
      {
        collection.Add(item);
        dictionary.Add(item, index++);
      }
      foreach (var constraint in constraints)
        collection.AddConnection(constraint);
      var newList = new List<T>();
      // Each round takes the item with no remaining lower partner that comes earliest in the
      // original list. Example: [A, B, C] with constraint C < A gives minimums {B, C}. B is taken
      // first (index 1), then C, which frees A. Result: [B, C, A].
      while (collection.Count > 0)
      {
        var actionableItems = collection.MinimumValues;
        // Original indices are distinct, so ties cannot occur and the HashSet order does not
        // affect the result.
        var smallest = actionableItems[0];
        var smallestOldListIndex = dictionary[smallest];
        for (var i = 1; i < collection.MinimumValues.Count; i++)
        {
          var candidate = actionableItems[(i)];
          var candidateOldListIndex = dictionary[candidate];
          if (candidateOldListIndex < smallestOldListIndex)
          {
            smallest = candidate;
            smallestOldListIndex = candidateOldListIndex;
          }
        }
        newList.Add(smallest);
        collection.Remove(smallest);
      }
      // The list must accept Clear and Add. A fixed-size list such as an array throws
      // NotSupportedException here.
      list.Clear();
      foreach (var item in newList)
        list.Add(item);
    }
    /// <summary>
    /// Re-orders an <see cref="IList&lt;T&gt;"/> along with a separate
    /// IList&lt;T2&gt; with T2 objects associated with each item in the
    /// first list, taking the constraints into account, in a manner that
    /// attempts to minimise the movement of items.
    /// </summary>
    /// <param name="list">The list to reorder.</param>
    /// <param name="constraints">The connections that are to be made in the
    /// reordering operation.</param>
    /// <param name="associatedObjects">An additional optional list of
    /// associated objects of type <typeparamref name="T2"/>. The initial
    /// items of this list are taken to be associated with the initial items
    /// of <paramref name="list"/>, and the collection is assumed to be
    /// complemented by <b>null</b> values (the appropriate type's default
    /// value) at the end if it is smaller than the main collection.</param>
    public static void MinimumReorder<T2>(
      IList<T> list, IEnumerable<Constraint> constraints, List<T2> associatedObjects)
    {
      if (associatedObjects == null)
      {
        MinimumReorder(list, constraints);
        return;
      }
      var objectOrder = new Dictionary<T, T2>();
      int initialCount = Math.Min(list.Count, associatedObjects.Count);
      int i = 0;
      for ( ; i < initialCount; i++)
      {
        // Pairs associatedObjects[i] with list[i]; the paired objects are taken off the front only
        // after the reorder succeeds.
        objectOrder.Add(list[i], associatedObjects[i]);
      }
      // Items beyond the end of the associated list are paired with default(T2).
      for ( ; i < list.Count; i++)
        objectOrder.Add(list[i], default(T2));
      MinimumReorder(list, constraints);
      associatedObjects.RemoveRange(0, initialCount);
      // Inserting at the front from the last item back puts the associated objects in the new list
      // order, ahead of any leftovers. Example: list [A, B] with associated [x, y, z], reordered
      // to [B, A], gives [y, x, z].
      for (int n = list.Count - 1; n >= 0; n--)
        associatedObjects.Insert(0, objectOrder[list[n]]);
    }
    /// <summary>
    /// Copies all the items in the collection to the targetted array. The
    /// order of the values in the array will be undefined but partially
    /// consistent: the values will be arranged such that if a]&lt;[b], a will
    /// always appear before b.
    /// </summary>
    /// <param name="array">The array to modify.</param>
    /// <param name="arrayIndex">The first index in <paramref name="array"/> to
    /// be populated with a collection entry.</param>
    public void CopyTo(T[] array, int arrayIndex)
    {
      // A null array is ignored rather than rejected. A negative index is clamped to 0, and
      // copying stops at the end of the array without error.
      if (array == null)
        return;
      var enumerator = GetEnumerator();
      arrayIndex = Math.Max(arrayIndex, 0);
      while (arrayIndex < array.Length && enumerator.MoveNext())
        array[(arrayIndex++)] = enumerator.Current;
    }
    public bool IsReadOnly
    {
      get
      {
        return false;
      }
    }
    bool ICollection<T>.Remove(T item)
    {
      return Remove(item);
    }
    /// <summary>
    /// Order is that of the dictionary keys; the connections play no part in it.
    /// </summary>
    public System.Collections.Generic.IEnumerator<T> GetEnumerator()
    {
      return m_ValueToEntryDictionary.Keys.GetEnumerator();
    }
    System.Collections.IEnumerator
    System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
    /// <summary>
    /// Graph node. GreaterValues lists the entries this one is greater than (its lower partners).
    /// LesserValues lists the entries it is lesser than (its upper partners).
    /// </summary>
    private sealed class _PartiallyOrderedSet_Entry
    {
      private List<_PartiallyOrderedSet_Entry> m_GreaterValues =
        new List<_PartiallyOrderedSet_Entry>();
      private List<_PartiallyOrderedSet_Entry> m_LesserValues =
        new List<_PartiallyOrderedSet_Entry>();
      public T Value;
    
      public List<_PartiallyOrderedSet_Entry> GreaterValues
      {
        get
        {
          return m_GreaterValues;
        }
      }
      public void SetGreaterValues(List<_PartiallyOrderedSet_Entry> value)
      {
        m_GreaterValues = value;
      }
    
      public List<_PartiallyOrderedSet_Entry> LesserValues
      {
        get
        {
          return m_LesserValues;
        }
      }
      public void SetLesserValues(List<_PartiallyOrderedSet_Entry> value)
      {
        m_LesserValues = value;
      }
    }
    private enum PartialComparisonEnum
    {
      NotRelated,
      LessThan,
      OtherwiseRelated,
      GreaterThan,
    }
    public static void Test()
    {
      var c = new CaldaRen.Collections.Generic.PartiallyOrderedSet<string>();
      c.Add("W");
      c.Add("");
      c.Add("Q");
      c.Add("X");
      c.Add("Z");
      c.AddConnection("", "W");
      c.AddConnection("", "Q");
      c.AddConnection("W", "X");
      c.AddConnection("Q", "X");
      c.AddConnection("Z", "Q");
      c.CompareTwoValues("", "W");
      c.CompareTwoValues("", "X");
      c.CompareTwoValues("Q", "W");
      c.Remove("");
    }
  }
}
