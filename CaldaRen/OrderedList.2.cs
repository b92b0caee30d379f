namespace CaldaRen
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using CaldaRen.DelegateTypes;


	/// <summary>
	/// Represents a strongly typed list of objects that can be accessed by index.
	/// Provides methods to search, sort, and manipulate lists.
	/// </summary>
	///
	/// <typeparam name="T">
	/// The type of elements in the list.
	/// </typeparam>
	[Serializable]
	public class OrderedList<T> : IList<T>, IList
	{
		#region Private Fields

		/// <summary>
		/// Always sorted ascending, by _comparer or, when that is null, by the items' IComparable
		/// order with nulls first. Only toAdd places items. Every other change either removes items
		/// or copies a slice that is already sorted.
		/// </summary>
		private List<T> innerList;
		/// <summary>
		/// null selects the natural-order paths throughout the class.
		/// </summary>
		private IComparer<T> _comparer;

		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="OrderedList{T}"/> class
		/// that is empty and uses the default comparer.
		/// </summary>
		///
		/// <exception cref="InvalidOperationException">
		/// <typeparamref name="T"/> does not inherit from <see cref="IComparable"/>.
		/// </exception>
		public OrderedList()
		{
			// Only the non-generic IComparable is accepted, because the natural-order paths cast
			// items to it. A type implementing only IComparable<T> is refused.
			if (!typeof (IComparable).IsAssignableFrom(typeof (T)))
			{
				throw new InvalidOperationException(
					"Generic Type does not inherit from IComparable");
			}

			this.innerList = new List<T>();
		} // OrderedList (constructor)


		/// <summary>
		/// Initializes a new instance of the <see cref="OrderedList{T}"/> class
		/// that is empty and uses a default comparer relevant to <paramref name="comparer"/>.
		/// </summary>
		///
		/// <param name="comparer">
		/// The <see cref="IComparer{T}"/> implementation to use when comparing elements,
		/// or null to use the default comparer.
		/// </param>
		///
		/// <exception cref="ArgumentException">
		/// <typeparamref name="T"/> does not inherit from <see cref="IComparable"/>
		/// if <paramref name="comparer"/> is null.
		/// </exception>
		public OrderedList(IComparer<T> comparer)
		{
			// A null comparer leaves _comparer null. Any instance with a null _comparer therefore
			// has a T that implements IComparable.
			if (comparer == null)
			{
				if (!typeof (IComparable).IsAssignableFrom(typeof (T)))
				{
					throw new ArgumentException(
						"Generic Type does not inherit from IComparable",
						"comparer");
				}
			}
			else
			{
				this._comparer = comparer;
			} // if (comparer)

			this.innerList = new List<T>();
		} // OrderedList (constructor)


		/// <summary>
		/// Initializes a new instance of the <see cref="OrderedList{T}"/> class
		/// that is empty and uses <paramref name="compare"/> to order its elements.
		/// </summary>
		///
		/// <param name="compare">
		/// The <see cref="Comparison{T}"/> to use when comparing elements.
		/// </param>
		///
		/// <exception cref="ArgumentNullException">
		/// <paramref name="compare"/> is null.
		/// </exception>
		public OrderedList(Comparison<T> compare)
		{
			if (compare == null)
			{
				throw new ArgumentNullException("compare");
			}

			// _comparer is non-null from here on, so every later operation takes the comparer
			// paths.
			this._comparer = new BasicComparer<T>(compare);

			this.innerList = new List<T>();
		} // OrderedList (constructor)


		/// <summary>
		/// Initializes a new instance of the <see cref="OrderedList{T}"/> class
		/// that contains elements copied from the specified collection and has sufficient
		/// capacity to accommodate the number of elements copied.
		/// </summary>
		///
		/// <param name="collection">
		/// The collection whose elements are copied to the new list.
		/// </param>
		///
		/// <exception cref="ArgumentNullException">
		/// <paramref name="collection"/> is null.
		/// </exception>
		///
		/// <seealso cref="OrderedList{T}<T>()"/>
		public OrderedList(IEnumerable<T> collection) : this()
		{
			// The chained constructor runs first, so an unsuitable T throws before a null
			// collection is reported.
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			// Every item goes through Add, so the input needs no particular order.
			foreach (T item in collection)
			{
				this.Add(item);
			} // foreach
		} // OrderedList (constructor)


		/// <summary>
		/// Initializes a new instance of the <see cref="OrderedList{T}"/> class
		/// that contains elements copied from the specified collection and has sufficient
		/// capacity to accommodate the number of elements copied.
		/// </summary>
		///
		/// <param name="collection">
		/// The collection whose elements are copied to the new list.
		/// </param>
		/// <param name="comparer">
		/// The <see cref="IComparer{T}"/> implementation to use when comparing elements,
		/// or null to use the default comparer.
		/// </param>
		///
		/// <exception cref="ArgumentNullException">
		/// <paramref name="collection"/> is null.
		/// </exception>
		///
		/// <seealso cref="OrderedList{T}<T>()(IComparer<T>)"/>
		public OrderedList(IEnumerable<T> collection,
			IComparer<T> comparer) : this(comparer)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			foreach (T item in collection)
			{
				this.Add(item);
			} // foreach
		} // OrderedList (constructor)


		/// <summary>
		/// Initializes a new instance of the <see cref="OrderedList{T}"/> class
		/// that contains elements copied from the specified collection and has sufficient
		/// capacity to accommodate the number of elements copied.
		/// </summary>
		///
		/// <param name="collection">
		/// The collection whose elements are copied to the new list.
		/// </param>
		/// <param name="compare">
		/// The <see cref="Comparison{T}"/> to use when comparing elements.
		/// </param>
		///
		/// <exception cref="ArgumentNullException">
		/// <paramref name="collection"/> is null.
		/// </exception>
		///
		/// <seealso cref="OrderedList{T}<T>()(Comparison{T})"/>
		public OrderedList(IEnumerable<T> collection,
			Comparison<T> compare) : this(compare)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			foreach (T item in collection)
			{
				this.Add(item);
			} // foreach
		} // OrderedList (constructor)


		#endregion (Constructors)




		#region Public Properties

		/// <summary>
		/// Gets the number of elements actually contained in the <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <value>
		/// The number of elements actually contained in the <see cref="OrderedList{T}"/>.
		/// </value>
		public int Count
		{
			get
			{
				return this.innerList.Count;
			} // Count (get)
		} // Count (property)


		/// <summary>
		/// The indexer is used to return elements in the list by its index.
		/// </summary>
		///
		/// <param name="index">
		/// The element to be returned.
		/// </param>
		///
		/// <value></value>
		///
		/// <returns>
		/// The element at the specified index.
		/// </returns>
		public T this[int index]
		{
			// There is only a getter, so no item can be put out of order through the indexer.
			get
			{
				return this.innerList[index];
			} // this (get)
		} // this[]

		#endregion



		#region Public Methods

		/// <summary>
		/// Adds an element to the end of the <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="item">
		///	The object to be added to the end of the <see cref="OrderedList{T}"/>.
		/// </param>
		///
		/// <exception cref="InvalidCastException">
		/// The given element is a different type than the other elements.
		/// </exception>
		public void Add(T item)
		{
			// Add discards the landing position. IList.Add returns it.
			int temp = toAdd(item);
		} // Add


		/// <summary>
		/// Places a in sorted position and returns its index, which IList.Add passes on. Each add
		/// is a binary search followed by a List.Insert that shifts every later item.
		/// </summary>
		private int toAdd (T a)
		{
			if (this.Count == 0)
			{
				innerList.Add(a);
				return 0;
			}

			if (_comparer == null)
			{
				if (a == null)
				{
					// A null goes to the front, ahead of any nulls already there. Here default(T)
					// is the same null as a.
					innerList.Insert(0, default(T));
					return 0;
				}
				return toAdd((IComparable) a, 0, this.Count - 1);
			}

			return toAdd(a, 0, this.Count - 1);
		} // toAdd (T)


		/// <summary>
		/// Inserts a into the sorted slots beg..end and returns its new index. Null slots count as
		/// below any non-null a, which keeps nulls as a prefix. Every &gt;= comparison moves right,
		/// so an item equal to existing ones lands after all of them and equal items keep their
		/// order of adding. Example: adding 4 to [1, 3, 5, 7]: 4 &lt; 7, 4 is not &lt; 1, mid 1
		/// holds 3, the range becomes 2..2, 4 &lt; 5, so 4 is inserted at 2.
		/// </summary>
		private int toAdd (IComparable a, int beg, int end)
		{

			if (innerList[end] == null || a.CompareTo(innerList[end]) >= 0)
			{
				innerList.Insert(end+1, (T) a);
				return end + 1;
			}

			if (innerList[beg] != null && a.CompareTo(innerList[beg]) < 0)
			{
				innerList.Insert(beg, (T) a);
				return beg;
			}

			// Two slots with beg at or below a and end above it: a goes between them.
			if (beg + 1 == end)
			{
				innerList.Insert(end, (T) a);
				return end;
			}

			// Example: beg 2 and end 7 give mid 4.
			int mid = (beg + end) / 2;

			if (innerList[mid] == null || a.CompareTo(innerList[mid]) >= 0)
			{
				if (mid + 1 == end)
				{
					innerList.Insert(end, (T) a);
					return end;
				}

				// end is already known to be above a and mid at or below it, so both are dropped
				// from the range.
				return toAdd(a, mid+1, end-1);
			}

			if (beg + 1 == mid)
			{
				innerList.Insert(mid, (T) a);
				return mid;
			}

			// beg is already known to be at or below a and mid above it, so both are dropped from
			// the range.
			return toAdd(a, beg+1, mid-1);
		} // toAdd (IComparable, int, int)


		/// <summary>
		/// Same search as the natural-order version, but the comparer alone decides where null
		/// items sort.
		/// </summary>
		private int toAdd (T a, int beg, int end)
		{
			if (this._comparer.Compare(a, innerList[end]) >= 0)
			{
				innerList.Insert(end + 1, a);
				return end + 1;
			}

			if (this._comparer.Compare(a, innerList[beg]) < 0)
			{
				innerList.Insert(beg, a);
				return beg;
			}

			if (beg + 1 == end)
			{
				innerList.Insert(end, a);
				return end;
			}

			int mid = (beg + end) / 2;
			
			if (this._comparer.Compare(a, innerList[mid]) >= 0)
			{
				if (mid+1 == end)
				{
					innerList.Insert(end, a);
					return end;
				}

				return toAdd(a, mid + 1, end - 1);
			}

			if (beg + 1 == mid)
			{
				innerList.Insert(mid, a);
				return mid;
			}

			return toAdd(a, beg + 1, mid - 1);
		} // toAdd (T, int, int)


		/// <summary>
		/// Adds the elements of the specified collection to the
		/// end of the <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="collection">
		/// The collection whose elements should be added to the end of
		/// the <see cref="OrderedList{T}"/>. The collection itself cannot be null,
		/// but it can contain elements that are null, if type T is a reference type.
		/// </param>
		///
		/// <exception cref="ArgumentNullException">
		/// <paramref name="collection"/> is null.
		/// </exception>
		public void AddRange(IEnumerable<T> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}
			
			foreach (T item in collection)
			{
				this.Add(item);
			} // foreach
		} // AddRange


		/// <summary>
		/// Returns a read-only <see cref="ReadOnlyCollection{T}"/> wrapper for the
		/// current collection.
		/// </summary>
		///
		/// <returns>
		/// A <see cref="ReadOnlyCollection{T}"/> that acts as a read-only
		/// wrapper around the current <see cref="OrderedList{T}"/>.
		/// </returns>
		public ReadOnlyCollection<T> AsReadOnly()
		{
			// The wrapper reflects later adds and removals, in the same sorted order.
			return this.innerList.AsReadOnly();
		} // AsReadOnly


		/// <summary>
		/// Removes all elements from the <see cref="OrderedList{T}"/>.
		/// </summary>
		public void Clear()
		{
			this.innerList.Clear();
		} // Clear (public)


		/// <summary>
		/// Determines whether an element is in the <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="item">
		/// The object to locate in the <see cref="OrderedList{T}"/>.
		/// The value can be null for reference types.
		/// </param>
		///
		/// <returns>
		/// True if <paramref name="item"/> is found in the <see cref="OrderedList{T}"/>;
		/// otherwise, false.
		/// </returns>
		public bool Contains(T item)
		{
			if (this.Count == 0)
			{
				return false;
			}
			
			T a = item;

			
			// Under the natural order nulls are inserted at index 0, so only the first slot is
			// checked.
			if (a == null && this._comparer == null)
			{
				return this.innerList[0] == null ? true : false;
			}

			return (this.FirstIndexOf(item) >= 0);
		} // Contains


		/// <summary>
		/// Converts the elements in the current <see cref="OrderedList{T}"/> to
		/// another type, and returns a list containing the
		/// converted elements.
		/// </summary>
		///
		/// <typeparam name="TOutput">
		/// The type of the elements of the target array.
		/// </typeparam>
		///
		/// <param name="converter">
		/// A <see cref="Converter{T,TOutput}"/> delegate that converts each element
		/// from one type to another type.
		/// </param>
		///
		/// <returns>
		/// A <see cref="OrderedList{T}"/> of the target type containing
		/// the converted elements from the current
		/// <see cref="OrderedList{T}"/>.
		/// </returns>
		public OrderedList<TOutput> ConvertAll<TOutput>(
			Converter<T, TOutput> converter)
		{
			if (converter == null)
			{
				throw new ArgumentNullException("converter");
			}
			// TOutput must implement IComparable, or this constructor throws
			// InvalidOperationException. The converted items are sorted by their own natural
			// order, and the source comparer is not carried over.
			OrderedList<TOutput>  list = new OrderedList<TOutput>();
			foreach (T item in innerList)
			{
				list.Add(converter(item));
			} // foreach

			return list;
		} // ConvertAll


		/// <summary>
		/// Copies the entire <see cref="OrderedList{T}"/> to a compatible one-dimensional
		/// <see cref="Array"/>, starting at the beginning of the target array.
		/// </summary>
		///
		/// <param name="array">
		/// The one-dimensional <see cref="Array"/> that is the destination of the
		/// elements copied from <see cref="OrderedList{T}"/>. The
		/// <see cref="Array"/> must have zero-based indexing.
		/// </param>
		///
		/// <exception cref="ArgumentNullException">
		/// <paramref name="array"/> is null.
		/// </exception>
		///
		/// <exception cref="ArgumentException">
		/// <see cref="Type{T}"/> cannot be cast to the element type of the destination
		/// array.
		/// </exception>
		public void CopyTo(T[] array)
		{
			this.innerList.CopyTo(array);
		} // CopyTo (public)


		/// <summary>
		/// Copies the entire <see cref="OrderedList{T}"/> to a compatible one-dimensional
		/// <see cref="Array"/>, starting at the specified index of the target array.
		/// </summary>
		///
		/// <param name="array">
		/// The one-dimensional <see cref="Array"/> that is the destination of the
		/// elements copied from <see cref="OrderedList{T}"/>. The
		/// <see cref="Array"/> must have zero-based indexing.
		/// </param>
		/// <param name="arrayIndex">
		/// The zero-based index in array at which copying begins.
		/// </param>
		///
		/// <exception cref="ArgumentNullException">
		/// <paramref name="array"/> is null.
		/// </exception>
		///
		/// <exception cref="ArgumentException">
		/// <see cref="Type{T}"/> cannot be cast to the element type of the destination
		/// array.
		/// </exception>
		///
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="arrayIndex"/> is less than 0.
		/// </exception>
		///
		/// <exception cref="ArgumentException">
		/// <paramref name="arrayIndex"/> is equal to or greater than the length of
		/// <paramref name="array"/>.
		/// </exception>
		///
		/// <exception cref="ArgumentException">
		/// The number of elements in the source <see cref="Array"/> is greater than
		/// the available space from <paramref name="arrayIndex"/> to the end
		/// of the destination <paramref name="array"/>.
		/// </exception>
		public void CopyTo(T[] array, int arrayIndex)
		{
			this.innerList.CopyTo(array, arrayIndex);
		} // CopyTo (public)


		/// <summary>
		/// Copies a range of elements from the
		/// <see cref="OrderedList{T}"/> to a compatible one-dimensional
		/// <see cref="Array"/>, starting at the specified index of the target array.
		/// </summary>
		///
		/// <param name="index">
		/// The zero-based index in the source <see cref="OrderedList{T}"/>
		/// at which copying begins.
		/// </param>
		/// <param name="array">
		/// The one-dimensional <see cref="Array"/> that is the destination of the
		/// elements copied from <see cref="OrderedList{T}"/>. The
		/// <see cref="Array"/> must have zero-based indexing.
		/// </param>
		/// <param name="arrayIndex">
		/// The zero-based index in <paramref name="array"/> at which copying
		/// begins.
		/// </param>
		/// <param name="count">
		/// The number of elements to copy.
		/// </param>
		///
		/// <exception cref="ArgumentNullException">
		/// <paramref name="array"/> is null.
		/// </exception>
		///
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is less than 0.
		/// <paramref name="-or-">
		/// <paramref name="arrayIndex"/> is less than 0.
		/// </paramref>
		/// <paramref name="-or-">
		/// <paramref name="count"/> is less than 0.
		/// </paramref>
		/// </exception>
		///
		/// <exception cref="ArgumentException">
		/// <paramref name="index"/> is equal to or greater than the
		/// <see cref="OrderedList{T}.Count"/> of the source.
		///	<paramref name="-or-">
		/// <paramref name="arrayIndex"/> is equal to or greater
		/// than the length of <paramref name="array"/>.
		/// </paramref>
		///
		/// <paramref name="-or-">
		/// The number of elements from <paramref name="index"/> to the end of the
		/// source <see cref="OrderedList{T}"/> is greater than the available space
		/// from <paramref name="arrayIndex"/> to the end of
		/// the destination <paramref name="array"/>.
		/// </paramref>
		/// </exception>
		public void CopyTo(int index, T[] array, int arrayIndex, int count)
		{
			this.innerList.CopyTo(index, array, arrayIndex, count);
		} // CopyTo (public)


		/// <summary>
		/// Determines whether the <see cref="OrderedList{T}"/> contains elements
		/// that match the conditions defined by the specified predicate.
		/// </summary>
		///
		/// <param name="match">
		/// The <see cref="Predicate{T}"/> delegate that defines
		/// the conditions of the elements to search for.
		/// </param>
		///
		/// <returns>
		/// True if <see cref="OrderedList{T}"/> contains one or more elements that match
		/// the conditions defined by the specified predicate; otherwise, false.
		/// </returns>
		public bool Exists(Predicate<T> match)
		{
			return this.innerList.Exists(match);
		} // Exists


		/// <summary>
		/// Searches for an element that matches the conditions defined
		/// by the specified predicate, and returns the first occurrence within
		/// the entire <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="match">
		/// The <see cref="Predicate{T}"/> delegate that defines
		/// the conditions of the element to search for.
		/// </param>
		///
		/// <returns>
		/// The first element that matches the conditions defined by the specified predicate,
		/// if found; otherwise, the default value for type T.
		/// </returns>
		public T Find(Predicate<T> match)
		{
			return this.innerList.Find(match);
		} // Find


		/// <summary>
		/// Retrieves all the elements that match the conditions defined by the
		/// specified predicate.
		/// </summary>
		///
		/// <param name="match">
		/// The <see cref="Predicate{T}"/> delegate that
		/// defines the conditions of the elements to search for.
		/// </param>
		///
		/// <returns>
		/// A <see cref="OrderedList{T}"/> containing all the elements that match
		/// the conditions defined by the specified predicate,
		/// if found; otherwise, an empty <see cref="OrderedList{T}"/>.
		/// </returns>
		public OrderedList<T> FindAll(Predicate<T> match)
		{
			// A null _comparer passes the IComparable check here, because this list already passed
			// it. A filtered subset of a sorted list is still sorted, so the inner list is
			// assigned directly without re-adding.
			OrderedList<T> newList = new OrderedList<T>(this._comparer);
			newList.innerList = this.innerList.FindAll(match);
			return newList;
		} // FindAll


		/// <summary>
		/// Searches for an element that matches the conditions defined by the
		/// specified predicate, and returns the zero-based index of the
		/// first occurrence within the entire
		/// <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="match">
		/// The <see cref="Predicate{T}"/> delegate that defines the
		/// conditions of the element to search for.
		/// </param>
		///
		/// <returns>
		/// The zero-based index of the first occurrence of an element that matches
		/// the conditions defined by <paramref name="match"/>, if found;
		/// otherwise, -1.
		/// </returns>
		public int FindIndex(Predicate<T> match)
		{
			return this.innerList.FindIndex(match);
		} // FindIndex


		/// <summary>
		/// Searches for an element that matches the conditions defined by the
		/// specified predicate, and returns the zero-based index of the
		/// first occurrence within the range of elements in the
		/// <see cref="OrderedList{T}"/> that extends from the specified
		/// index to the last element.
		/// </summary>
		///
		/// <param name="startIndex">
		/// The zero-based starting index of the search.
		/// </param>
		/// <param name="match">
		/// The <see cref="Predicate{T}"/> delegate that defines the
		/// conditions of the element to search for.
		/// </param>
		///
		/// <returns>
		/// The zero-based index of the first occurrence of an element that matches
		/// the conditions defined by <paramref name="match"/>, if found;
		/// otherwise, -1.
		/// </returns>
		public int FindIndex(int startIndex, Predicate<T> match)
		{
			return this.innerList.FindIndex(startIndex, match);
		} // FindIndex


		/// <summary>
		/// Searches for an element that matches the conditions defined by the
		/// specified predicate, and returns the zero-based index of the first
		/// occurrence within the range of elements that extends from the
		/// specified index to the last element.
		/// </summary>
		///
		/// <param name="startIndex">
		/// The zero-based starting index of the search.
		/// </param>
		/// <param name="count">
		/// The number of elements in the section to search.
		/// </param>
		/// <param name="match">
		/// The <see cref="Predicate{T}"/> delegate that defines the
		/// conditions of the element to search for.
		/// </param>
		///
		/// <returns>
		/// The zero-based index of the first occurrence of an element that matches
		/// the conditions defined by <paramref name="match"/>, if found;
		/// otherwise, -1.
		/// </returns>
		public int FindIndex(int startIndex, int count, Predicate<T> match)
		{
			return this.innerList.FindIndex(startIndex, count, match);
		} // FindIndex


		/// <summary>
		/// Searches for an element that matches the conditions defined
		/// by the specified predicate, and returns the last occurrence within
		/// the entire <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="match">
		/// The <see cref="Predicate{T}"/> delegate that defines
		/// the conditions of the element to search for.
		/// </param>
		///
		/// <returns>
		/// The last element that matches the conditions defined by
		/// the specified predicate, if found; otherwise, the default value for
		/// type T.
		/// </returns>
		public T FindLast(Predicate<T> match)
		{
			return this.innerList.FindLast(match);
		} // FindLast


		/// <summary>
		/// Searches for an element that matches the conditions defined by the
		/// specified predicate, and returns the zero-based index of the
		/// last occurrence within the entire
		/// <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="match">
		/// The <see cref="Predicate{T}"/> delegate that defines the
		/// conditions of the element to search for.
		/// </param>
		///
		/// <returns>
		/// The zero-based index of the last occurrence of an element that matches
		/// the conditions defined by <paramref name="match"/>, if found;
		/// otherwise, -1.
		/// </returns>
		public int FindLastIndex(Predicate<T> match)
		{
			return this.innerList.FindLastIndex(match);
		} // FindLastIndex


		/// <summary>
		/// Searches for an element that matches the conditions defined by the
		/// specified predicate, and returns the zero-based index of the
		/// last occurrence within the range of elements in the
		/// <see cref="OrderedList{T}"/> that extends from the first element
		/// to the specified index.
		/// </summary>
		///
		/// <param name="startIndex">
		/// The zero-based starting index of the backward search.
		/// </param>
		/// <param name="match">
		/// The <see cref="Predicate{T}"/> delegate that defines the
		/// conditions of the element to search for.
		/// </param>
		///
		/// <returns>
		/// The zero-based index of the last occurrence of an element that matches
		/// the conditions defined by <paramref name="match"/>, if found;
		/// otherwise, -1.
		/// </returns>
		public int FindLastIndex(int startIndex, Predicate<T> match)
		{
			return this.innerList.FindLastIndex(startIndex, match);
		} // FindLastIndex


		/// <summary>
		/// Searches for an element that matches the conditions defined by the
		/// specified predicate, and returns the zero-based index of the
		/// last occurrence within the range of elements in the
		/// <see cref="OrderedList{T}"/> that contains the specified number
		/// of elements and ends at the specified index.
		/// </summary>
		///
		/// <param name="startIndex">
		/// The zero-based starting index of the backward search.
		/// </param>
		/// <param name="count">
		/// The number of elements in the section to search.
		/// </param>
		/// <param name="match">
		/// The <see cref="Predicate{T}"/> delegate that defines the
		/// conditions of the element to search for.
		/// </param>
		///
		/// <returns>
		/// The zero-based index of the last occurrence of an element that matches
		/// the conditions defined by <paramref name="match"/>, if found;
		/// otherwise, -1.
		/// </returns>
		public int FindLastIndex(int startIndex, int count, Predicate<T> match)
		{
			return this.innerList.FindLastIndex(startIndex, count, match);
		} // FindLastIndex


		/// <summary>
		/// Performs the specified action on each element of the
		/// <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="action">
		/// The <see cref="Action{T}"/> delegate to perform on each element
		/// of the <see cref="OrderedList{T}"/>.
		/// </param>
		public void ForEach(Action<T> action)
		{
			this.innerList.ForEach(action);
		} // ForEach


		/// <summary>
		/// Returns an enumerator that iterates through the
		/// <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <returns>
		/// A <see cref="List{T}.Enumerator"/>
		/// for the <see cref="OrderedList{T}"/>.
		/// </returns>
		///
		/// <seealso cref="Enumerator"/>
		public List<T>.Enumerator GetEnumerator()
		{
			// Returns the List<T> struct enumerator. Adding or removing items during enumeration
			// makes the next MoveNext throw InvalidOperationException.
			return this.innerList.GetEnumerator();
		} // GetEnumerator


		/// <summary>
		/// Creates a shallow copy of a range of elements in the source
		/// <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="index">
		/// The zero-based <see cref="OrderedList{T}<T>.index_"/> at which the range starts.
		/// </param>
		/// <param name="count">
		/// The number of elements in the range.
		/// </param>
		///
		/// <returns>
		/// A shallow copy of a range of elements in the source
		/// <see cref="OrderedList{T}"/>.
		/// </returns>
		///
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is less than 0. <paramref name="-or-">
		/// <paramref name="count"/> is less than 0.
		/// </paramref>
		/// </exception>
		///
		/// <exception cref="ArgumentException">
		/// <paramref name="index"/> and <paramref name="count"/> do not denote a valid
		/// range of elements in the <see cref="OrderedList{T}"/>.
		/// </exception>
		public OrderedList<T> GetRange(int index, int count)
		{
			OrderedList<T> newList = new OrderedList<T>(this._comparer);
			// A contiguous slice of a sorted list is sorted, so it is copied in without going
			// through Add.
			newList.innerList.AddRange(this.innerList.GetRange(index, count));
			return newList;
		} // GetRange


		public int FirstIndexOf (T item)
		{
			if (this.Count == 0)
			{
				return -1;
			}

			if (this._comparer == null)
			{
				// Nulls sort to index 0 under the natural order, so only that slot can hold a
				// null.
				if (item == null)
				{
					if (this.innerList[0] != null)
					{
						return -1;
					}

					return 0;	
				}
				return firstFind((IComparable) item, 0, this.Count-1);
			}

			return firstFind(item, 0, this.Count-1);
		} // FirstIndexOf (public)


		/// <summary>
		/// Searches beg..end for a slot equal to a, or -1 when a lies outside the range or is
		/// absent. beg is compared first so that a match there wins at once. Runs of equal items
		/// are narrowed toward their start through firstZero.
		/// </summary>
		private int firstFind (T a, int beg, int end)
		{
			if (end < beg)
			{
				return -1;
			}

			int num = this._comparer.Compare(a, innerList[beg]);

			if (num < 0)
			{
				return -1;
			}

			if (num == 0)
			{
				return beg;
			}

			int num1 = this._comparer.Compare(a, innerList[end]);
			num = num1;

			if (num > 0)
			{
				return -1;
			}

			// Two slots and beg was below a, so only end can match.
			if (beg+1 == end)
			{
				if (num != 0)
				{
					return -1;
				}
				return end;
			}

			int mid = (beg + end) / 2;

			num = this._comparer.Compare(a, innerList[mid]);

			if (num < 0)
			{
				// a is below mid, and beg is already known to be below a.
				return firstFind(a, beg + 1, mid - 1);
			}

			if (num == 0)
			{
				// mid matches, so the first match is mid or a slot between beg and mid.
				return firstZero(a, beg + 1, mid - 1);
			}

			// mid is below a and end matches, so the first match lies after mid and no later than
			// end.
			if (num1 == 0)
			{
				return firstZero(a, mid + 1, end - 1);
			}

			return firstFind(a, mid + 1, end - 1);
		} // firstFind (private)


		/// <summary>
		/// Precondition: slot end+1 equals a and every slot in beg..end compares no greater than a.
		/// An empty range, or one whose last slot is still below a, answers end+1.
		/// </summary>
		private int firstZero (T a, int beg, int end)
		{
			if (end < beg)
			{
				return end + 1;
			}

			int num = this._comparer.Compare(a, innerList[beg]);

			if (num == 0)
			{
				return beg;
			}

			num = this._comparer.Compare(a, innerList[end]);

			if (num > 0)
			{
				// end is below a, so no slot in the range matches and end+1 is the first match.
				return end + 1;
			}

			if (beg+1 == end)
			{
				// Two slots: beg did not match and end is not below a, so end is the first match.
				return end;
			}

			int mid = (beg + end) / 2;

			num = this._comparer.Compare(a, innerList[mid]);

			if (num == 0)
			{
				// mid matches, so earlier matches can only lie in beg+1..mid-1. With none there,
				// the search falls back to mid.
				return firstZero(a, beg + 1, mid - 1);
			}

			// mid is below a, so the first match lies after it. With none found, the search falls
			// back to end.
			return firstZero(a, mid + 1, end - 1);
		} // firstZero (private)


		/// <summary>
		/// Under the natural order a null slot counts as below any non-null a. Unlike the comparer
		/// path, a known match stays inside the recursive range instead of being handed to
		/// firstZero.
		/// </summary>
		private int firstFind (IComparable a, int beg, int end)
		{
			if (end < beg)
			{
				return -1;
			}

			int num = innerList[beg] == null ? 1 : a.CompareTo(innerList[beg]);

			if (num < 0)
			{
				return -1;
			}

			if (num == 0)
			{
				return beg;
			}

			int num1 = innerList[end] == null ? 1 : a.CompareTo(innerList[end]);
			num = num1;

			if (num > 0)
			{
				return -1;
			}

			if (beg+1 == end)
			{
				if (num != 0)
				{
					return -1;
				}
				return end;
			}

			int mid = (beg + end) / 2;

			num = innerList[end] == null ? 1 : a.CompareTo(innerList[mid]);

			if (num < 0)
			{
				return firstFind(a, beg + 1, mid - 1);
			}

			if (num == 0)
			{
				// mid is kept in the range, so the end check finds it when nothing before it
				// matches.
				return firstFind (a, beg+1, mid);
			}

			// When end matched, it is kept in the range for the same reason.
			return firstFind(a, mid + 1, num1 == 0 ? end : end - 1);
		} // firstFind


		private int firstZero (IComparable a, int beg, int end)
		{
			if (end < beg)
			{
				return end + 1;
			}

			int num = innerList[beg] == null ? 1 : a.CompareTo(innerList[beg]);

			if (num == 0)
			{
				return num;
			}

			num = innerList[end] == null ? 1 : a.CompareTo(innerList[end]);

			if (num > 0)
			{
				return end + 1;
			}

			if (beg+1 == end)
			{
				return end;
			}

			int mid = (beg + end) / 2;

			num = innerList[mid] == null ? 1 : a.CompareTo(innerList[mid]);

			if (num == 0)
			{
				return firstZero(a, beg+1, mid-1);
			}

			return firstZero(a, mid + 1, end - 1);
		} // firstZero (private)


		/// <summary>
		/// Determines whether any element of this list matches a specific value.
		/// </summary>
		///
		/// <param name="item">
		/// The object to locate in the <see cref="OrderedList{T}"/>.
		/// The value can be null for reference types.
		/// </param>
		///
		/// <returns>
		/// An index of this list where its value matches
		/// <paramref name="item"/>, or -1 if no elements in the list match
		/// the value given.
		/// </returns>
		public int AnyIndexOf (T item)
		{
			if (this.Count == 0)
			{
				return -1;
			}

			if (this._comparer == null)
			{
				if (item == null)
				{
					if (this.innerList[0] != null)
					{
						return -1;
					}

					return 0;
				}
				return anyFind((IComparable) item, 0, this.Count-1);
			}

			return anyFind(item, 0, this.Count-1);
		} // AnyIndexOf (public)


		/// <summary>
		/// Answers whichever match the search meets first, whether at beg, end or mid. The index is
		/// some match, not necessarily the first or last, and the search takes no extra steps to
		/// narrow a run of equal items.
		/// </summary>
		private int anyFind (T a, int beg, int end)
		{
			if (end < beg)
			{
				return -1;
			}

			int num = this._comparer.Compare(a, innerList[beg]);

			if (num < 0)
			{
				return -1;
			}

			if (num == 0)
			{
				return beg;
			}

			num = this._comparer.Compare(a, innerList[end]);

			if (num > 0)
			{
				return -1;
			}

			if (num == 0)
			{
				return end;
			}

			if (beg+1 == end)
			{
				return -1;
			}

			int mid = (beg + end) / 2;

			num = this._comparer.Compare(a, innerList[mid]);

			if (num < 0)
			{
				return anyFind(a, beg + 1, mid - 1);
			}

			if (num == 0)
			{
				return mid;
			}

			return anyFind(a, mid + 1, end - 1);
		} // anyFind


		private int anyFind (IComparable a, int beg, int end)
		{
			if (end < beg)
			{
				return -1;
			}

			int num = innerList[beg] == null ? 1 : a.CompareTo(innerList[beg]);

			if (num < 0)
			{
				return -1;
			}

			if (num == 0)
			{
				return beg;
			}

			num = innerList[end] == null ? 1 : a.CompareTo(innerList[end]);

			if (num > 0)
			{
				return -1;
			}

			if (num == 0)
			{
				return end;
			}

			if (beg+1 == end)
			{
				return -1;
			}

			int mid = (beg + end) / 2;

			num = innerList[end] == null ? 1 : a.CompareTo(innerList[mid]);

			if (num < 0)
			{
				return anyFind(a, beg + 1, mid - 1);
			}

			if (num == 0)
			{
				return mid;
			}

			return anyFind(a, mid + 1, end - 1);
		} // anyFind


		/// <summary>
		/// Returns the index of the last occurrence
		/// of the given item.
		/// </summary>
		///
		/// <param name="item">
		/// The object to locate in the <see cref="OrderedList{T}"/>.
		/// The value can be null for reference types.
		/// </param>
		///
		/// <returns>
		/// The index of the <see cref="OrderedList{T}"/> where the
		/// element <paramref name="item"/> was found if at least one such elements exist;
		/// otherwise, -1.
		/// </returns>
		public int LastIndexOf(T item)
		{
			if (this.Count == 0)
			{
				return -1;
			}

			if (this._comparer == null)
			{
				if (item == null)
				{
					// A null item takes the dedicated search for the end of the null prefix.
					return lastFind();
				}
				return lastFind ((IComparable) item, 0, this.Count-1);
			}

			return lastFind(item, 0, this.Count-1);
		} // LastIndexOf (public)


		/// <summary>
		/// Finds the last null under the natural order. Nulls always form a prefix of the list
		/// there, so this is a binary search for where that prefix ends. Example: [null, null, 3,
		/// 5] gives mid 1, which is null, so the search moves to slot 2 alone, finds 3 and answers
		/// 1.
		/// </summary>
		private int lastFind ()
		{
			int end = this.Count-1;

			// A null in the last slot means every slot is null.
			if (innerList[end] == null)
			{
				return end;
			}

			// A non-null first slot means there are no nulls at all.
			if (innerList[0] != null)
			{
				return -1;
			}

			int mid = end/2;

			if (innerList[mid] == null)
			{
				return lastFind(mid+1, end-1);
			}

			return lastFind(1, mid-1);
		} // lastFind (private)


		/// <summary>
		/// Precondition: slot beg-1 is null and slot end+1 is not. An empty range therefore answers
		/// beg-1, the last null before the boundary.
		/// </summary>
		private int lastFind (int beg, int end)
		{
			if (beg > end)
			{
				return beg-1;
			}

			if (innerList[end] == null)
			{
				return end;
			}

			if (innerList[beg] != null)
			{
				return beg-1;
			}

			int mid = (beg+end)/2;

			if (innerList[mid] == null)
			{
				// mid is null, so it becomes the known null just below the new range, keeping the
				// precondition.
				return lastFind(mid+1, end-1);
			}

			// mid is not null, so it becomes the known non-null just above the new range, and beg,
			// already seen to be null, is dropped.
			return lastFind(beg+1, mid-1);
		} // lastFind (private)


		/// <summary>
		/// Searches beg..end for the last slot equal to a, or -1. end is compared first so that a
		/// match there wins at once. Each compared end slot is dropped from the recursive range.
		/// </summary>
		private int lastFind (T a, int beg, int end)
		{

			if (end < beg)
			{
				return -1;
			}

			int num = this._comparer.Compare(a, innerList[end]);

			if (num > 0)
			{
				return -1;
			}

			if (num == 0)
			{
				return end;
			}

			int num1 = this._comparer.Compare(a, innerList[beg]);
			num = num1;

			if (num1 < 0)
			{
				return -1;
			}

			// Two slots and end did not match, so only beg can.
			if (beg+1 == end)
			{
				if (num != 0)
				{
					return -1;
				}
				return beg;
			}

			int mid = (beg + end) / 2;

			num = this._comparer.Compare(a, innerList[mid]);

			if (num < 0)
			{
				// a is below mid. If beg matched, the run of matches starts at beg and ends before
				// mid, so lastZero searches beg+1..mid-1 and falls back to beg.
				if (num1 == 0)
				{
					return lastZero(a, beg+1, mid-1);
				}
				return lastFind(a, beg + 1, mid - 1);
			}

			if (num == 0)
			{
				// mid matches and end did not, so the last match is mid or a slot between it and
				// end.
				return lastZero(a, mid + 1, end - 1);
			}

			return lastFind(a, mid + 1, end - 1);
		} // lastFind (private)


		/// <summary>
		/// Precondition: slot beg-1 equals a and every slot in beg..end compares at least equal to
		/// a. Returns the last slot equal to a, falling back to beg-1 when nothing in the range
		/// matches.
		/// </summary>
		private int lastZero (T a, int beg, int end)
		{

			if (end < beg)
			{
				return beg - 1;
			}

			int num = this._comparer.Compare(a, innerList[end]);

			// end+1 is above a or past the range, so a match at end is the last one.
			if (num == 0)
			{
				return end;
			}

			num = this._comparer.Compare(a, innerList[beg]);

			// beg is already above a, so nothing in the range matches.
			if (num < 0)
			{
				return beg-1;
			}

			// beg is neither below a nor above it, so it matches. end did not match, so beg is the
			// last match.
			if (beg+1 == end)
			{
				return beg;
			}

			int mid = (beg + end) / 2;

			num = this._comparer.Compare(a, innerList[mid]);

			// mid is above a, so the matches stop before it. beg is known to match and becomes the
			// fallback.
			if (num < 0)
			{
				return lastZero(a, beg + 1, mid - 1);
			}

			// mid matches, so it becomes the fallback for the search to its right.
			return lastZero(a, mid + 1, end - 1);
		} // lastZero (private)


		private int lastFind (IComparable a, int beg, int end)
		{

			if (end < beg)
			{
				return -1;
			}

			int num = innerList[end] == null ? 1 : a.CompareTo(innerList[end]);

			if (num > 0)
			{
				return -1;
			}

			if (num == 0)
			{
				return end;
			}

			int num1 = innerList[beg] == null ? 1 : a.CompareTo(innerList[beg]);
			num = num1;

			if (num1 < 0)
			{
				return -1;
			}

			if (beg+1 == end)
			{
				if (num != 0)
				{
					return -1;
				}
				return beg;
			}

			int mid = (beg + end) / 2;

			num = innerList[mid] == null ? 1 : a.CompareTo(innerList[mid]);

			if (num < 0)
			{
				if (num1 == 0)
				{
					return lastZero(a, beg+1, mid-1);
				}
				return lastFind(a, beg + 1, mid - 1);
			}

			if (num == 0)
			{
				return lastZero(a, mid + 1, end - 1);
			}

			return lastFind(a, mid + 1, end - 1);
		} // lastFind (private)


		/// <summary>
		/// No null checks are needed here. This is only entered for slots after one known to equal
		/// a non-null a, and nulls sort to the front, so none of these slots is null.
		/// </summary>
		private int lastZero (IComparable a, int beg, int end)
		{

			if (end < beg)
			{
				return beg - 1;
			}

			int num = a.CompareTo(innerList[end]);

			if (num == 0)
			{
				return end;
			}

			num = a.CompareTo(innerList[beg]);

			if (num < 0)
			{
				return beg-1;
			}

			if (beg+1 == end)
			{
				return beg;
			}

			int mid = (beg + end) / 2;

			num = a.CompareTo(innerList[mid]);

			if (num < 0)
			{
				return lastZero(a, beg + 1, mid - 1);
			}

			return lastZero(a, mid + 1, end - 1);
		} // lastZero (private)



		/// <summary>
		/// Removes the first occurrence of a specific object from the
		/// <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="item">
		/// The object to located in the <see cref="OrderedList{T}"/>.
		/// The value can be null for reference types.
		/// </param>
		///
		/// <returns>
		/// True if <paramref name="item"/> is successfully removed; otherwise, false.
		/// This method also returns false if <paramref name="item"/> was not found in the
		/// <see cref="OrderedList{T}"/>.
		/// </returns>
		public bool Remove(T item)
		{
			// Removing an item never reorders the rest. Among equal items, the one at the index
			// FirstIndexOf reports is removed.
			int index = FirstIndexOf(item);

			if (index < 0)
			{
				return false;
			}

			innerList.RemoveAt(index);
			return true;
		} // Remove


		/// <summary>
		/// Removes all the elements that match the conditions defined by the specified
		/// predicate.
		/// </summary>
		///
		/// <param name="match">
		/// The <see cref="Predicate{T}"/> delegate that defines
		/// the conditions of the elements to remove.
		/// </param>
		///
		/// <returns>
		/// The number of elements removed from the <see cref="OrderedList{T}"/>.
		/// </returns>
		public int RemoveAll(Predicate<T> match)
		{
			// Removal keeps the remaining items in their sorted order.
			return this.innerList.RemoveAll(match);
		} // RemoveAll


		/// <summary>
		/// Removes the element at the specified index.
		/// </summary>
		///
		/// <param name="index">
		/// The zero-based index of the element to remove.
		/// </param>
		public void RemoveAt(int index)
		{
			this.innerList.RemoveAt(index);
		} // RemoveAt


		/// <summary>
		/// Removes a range of elements from the
		/// <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="index">
		/// The zero-based starting index of the range of elements to remove.
		/// </param>
		/// <param name="count">
		/// The number of elements to remove.
		/// </param>
		///
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is less than 0.
		/// </exception>
		/// <para>-or-</para>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="count"/> is less than 0.
		/// </exception>
		///
		/// <exception cref="ArgumentException">
		/// <paramref name="index"/> and <paramref name="count"/> do not denote a valid
		/// range of elements in the <see cref="OrderedList{T}"/>.
		/// </exception>
		public void RemoveRange(int index, int count)
		{
			this.innerList.RemoveRange(index, count);
		} // RemoveRange


		/// <summary>
		/// Copies the elements of the OrderedList to a new array.
		/// </summary>
		///
		/// <returns>
		/// An array containing copies of the elements of the
		/// <see cref="OrderedList{T}"/>.
		/// </returns>
		public T[] ToArray()
		{
			return this.innerList.ToArray();
		} // ToArray


		/// <summary>
		/// Determines whether every element in the
		/// <see cref="OrderedList{T}"/> matches the conditions defined by the
		/// specified predicate.
		/// </summary>
		///
		/// <param name="match">
		/// The <see cref="Predicate{T}"/> delegate that defines
		/// the conditions to check against the elements.
		/// </param>
		///
		/// <returns>
		/// True if every element in the <see cref="OrderedList{T}"/> matches the conditions
		/// defined by the specified predicate; otherwise, false. If the list has no
		/// elements, the return value is true.
		/// </returns>
		public bool TrueForAll(Predicate<T> match)
		{
			return this.innerList.TrueForAll(match);
		} // TrueForAll


		#endregion (Public Methods)


		#region IEnumerable<T>

		/// <summary>
		/// Returns an enumerator that iterates through the
		/// <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <returns>
		/// An <see cref="IEnumerator{T}"/> that can be used to iterate
		/// through the collection.
		/// </returns>
		///
		/// <seealso cref="IEnumerator{T}"/>
		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return this.GetEnumerator();
		} // IEnumerable<T>.GetEnumerator

		#endregion


		#region IEnumerable

		/// <summary>
		/// Returns an enumerator that iterates through the
		/// <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <returns>
		/// An <see cref="IEnumerator{T}"/> that can be used to iterate
		/// through the collection.
		/// </returns>
		///
		/// <seealso cref="IEnumerator"/>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		} // IEnumerable.GetEnumerator

		#endregion IEnumerable


		#region IList<T>

		int IList<T>.IndexOf(T item)
		{
			// Reports the lowest matching index, like List<T>.IndexOf.
			return FirstIndexOf(item);
		}


		void IList<T>.Insert(int index, T item)
		{
			// A position chosen by the caller could break the sort order, so inserting is refused.
			throw new NotSupportedException();
		}


		void IList<T>.RemoveAt(int index)
		{
			this.RemoveAt(index);
		}


		T IList<T>.this[int index]
		{
			get
			{
				return this.innerList[index];
			}

			set
			{
				// Overwriting could put an item out of order, so setting is refused.
				throw new NotSupportedException();
			}
		}

		#endregion IList<T>

		#region ICollection<T>

		void ICollection<T>.Add(T item)
		{
			Add(item);
		}


		void ICollection<T>.Clear()
		{
			this.innerList.Clear();
		}


		bool ICollection<T>.Contains(T item)
		{
			return this.FirstIndexOf(item) != -1;
		}


		void ICollection<T>.CopyTo(T[] array, int arrayIndex)
		{
			this.innerList.CopyTo(array, arrayIndex);
		}

		int ICollection<T>.Count
		{
			get
			{
				return Count;
			}
		}


		/// <summary>
		/// false because Add, Remove and Clear work, even though insert and set are refused.
		/// </summary>
		bool ICollection<T>.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		bool ICollection<T>.Remove(T item)
		{
			return this.Remove(item);
		}

		#endregion ICollection<T>


		#region IList

		/// <summary>
		/// Adds an item to the <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="item">
		///	The object to be added to the end of the <see cref="OrderedList{T}"/>.
		/// </param>
		///
		/// <seealso cref="OrderedList{T}.Add"/>
		int IList.Add(object item)
		{
			// Returns the index where the item landed. An object of another type fails the cast
			// with InvalidCastException.
			return toAdd ((T) item);
		}


		/// <summary>
		/// Removes all items from the <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <seealso cref="OrderedList{T}.Clear"/>
		void IList.Clear()
		{
			Clear();
		}


		/// <summary>
		/// Determines whether an element is in the <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="item">
		/// The object to locate in the <see cref="OrderedList{T}"/>.
		/// The value can be null for reference types.
		/// </param>
		///
		/// <returns>
		/// True if <paramref name="item"/> is found in the
		/// <see cref="OrderedList{T}"/>; otherwise, false.
		/// </returns>
		///
		/// <seealso cref="OrderedList{T}.Contains"/>
		bool IList.Contains(object item)
		{
			return Contains((T) item);
		}


		/// <summary>
		/// Returns the lowest index of the given item.
		/// </summary>
		///
		/// <param name="item">
		/// The element to locate in the <see cref="OrderedList{T}"/>.
		/// The value can be null for reference types.
		/// </param>
		///
		/// <returns>
		/// The index of <paramref name="item"/> if found in the
		/// <see cref="OrderedList{T}"/>; otherwise, -1.
		/// </returns>
		///
		/// <seealso cref="OrderedList{T}.FirstIndexOf"/>
		int IList.IndexOf(object item)
		{
			return FirstIndexOf((T) item);
		}


		void IList.Insert(int index, object item)
		{
			throw new NotSupportedException ();
		}

		bool IList.IsFixedSize
		{
			get
			{
				return false;
			}
		}

		bool IList.IsReadOnly
		{
			get
			{
				return false;
			}
		}


		/// <summary>
		/// Removes the first occurrence of a specific object from the
		/// <see cref="OrderedList{T}"/>.
		/// </summary>
		///
		/// <param name="item">
		/// The object to located in the <see cref="OrderedList{T}"/>.
		/// The value can be null for reference types.
		/// </param>
		///
		/// <seealso cref="OrderedList{T}.Remove"/>
		void IList.Remove(object item)
		{
			// IList.Remove returns nothing, so whether the item was found is dropped.
			bool isSuccessful = Remove((T) item);
		}


		/// <summary>
		/// Removes the element at the specified index.
		/// </summary>
		///
		/// <param name="index">
		/// The zero-based index of the element to remove.
		/// </param>
		///
		/// <seealso cref="OrderedList{T}.RemoveAt"/>
		void IList.RemoveAt(int index)
		{
			RemoveAt(index);
		}


		object IList.this[int index]
		{
			get
			{
				return this.innerList[index];
			}

			set
			{
				throw new NotSupportedException ();
			}
		}

		#endregion IList

		#region ICollection

		void ICollection.CopyTo(Array array, int index)
		{
			// Only a T[] is accepted. Any other array fails the cast with InvalidCastException.
			this.innerList.CopyTo ((T[]) array, index);
		}


		int ICollection.Count
		{
			get
			{
				return Count;
			}
		}


		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}


		/// <summary>
		/// No sync object is offered, so callers sharing a list across threads must lock on
		/// something of their own.
		/// </summary>
		object ICollection.SyncRoot
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		#endregion ICollection
	}
}
