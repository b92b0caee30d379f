using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;

namespace CaldaRen
{
    /// <summary>
    /// Обеспечивает упорядоченность всех вставненных элементов. Позволяет определить 
    /// индекс элемента в коллекции с меньшими затратами чем это представлено для
    /// List(T).BinarySearch. Использует IComparable(T).CompareTo для определения индекса. 
    /// Полное наследование функциональности List(T).
    /// </summary>
    /// <typeparam name="T">Класс элемента коллекции</typeparam>
    [Serializable]
    public class OrderedList<T> : ICollection<T>, IEnumerable<T>, IList<T>, ICollection, IEnumerable, IList
    {
        private List<T> innerList;
        private IComparer<T> _comparer;

        /// <summary>
        /// Создает пустой OrderedList(T) класса, использует IComparable.CompareTo для 
        /// определения индекса объекта при вставке. Если тип элемента не реализует IComparable 
        /// - выбросит исключение.
        /// </summary>
        public OrderedList()
        {
            // Only the non-generic IComparable is accepted. A type that implements only
            // IComparable<T> is rejected here.
            if (!typeof(System.IComparable).IsAssignableFrom(typeof(T)))
            {
                throw new System.InvalidOperationException("Any type or class used with class OrderedList should be Comparable");
            }
            this.innerList = new List<T>();
        }
        /// <summary>
        /// Создает пустой OrderedList(T) класса, использует переданный как параметр IComparer
        /// для определения индекса обьфекта при вставке, если IComparer равен null использует 
        /// IComparable.CompareTo для определения индекса. Если тип элемента не реализует 
        /// IComparable - выбросит исключение.
        /// </summary>
        /// <param name="comparer">IComparer для определения индекса</param>
        public OrderedList(IComparer<T> comparer)
        {
            // A null comparer is allowed: _comparer stays null and the default ordering is used,
            // under the same IComparable check.
            if (comparer == null)
            {
                if (!typeof(System.IComparable).IsAssignableFrom(typeof(T)))
                {
                    throw new ArgumentException("Any type or class used with class OrderedList should be Comparable", "comparer");
                }
            }
            else
            {
                this._comparer = comparer;
            }
            this.innerList = new List<T>();
        }
        /// <summary>
        /// Создает пустой OrderedList(T) класса, использует переданный как параметр Comparison(T)
        /// для определения индекса обьфекта при вставке, если Comparison(T) равен null выбрасывает
        /// ArgumentNullException.
        /// </summary>
        /// <param name="compare">Comparison(T) для определения индекса</param>
        public OrderedList(Comparison<T> compare)
        {
            if (compare == null)
            {
                throw new ArgumentNullException("compare");
            }
            // The delegate is wrapped so that every comparison goes through the single _comparer
            // path.
            this._comparer = new DelegateTypes.BasicComparer<T>(compare);
            this.innerList = new List<T>();
        }
        /// <summary>
        /// Создает OrderedList(T) класса, использует IComparable.CompareTo для определения индекса 
        /// объекта при вставке, вставляет все элементы из переданной как параметр коллекции. 
        /// Если тип элемента не реализует IComparable - выбросит исключение.
        /// </summary>
        /// <param name="collection">Коллекция которая будет перенесена в новый OrderedList(T)</param>
        public OrderedList(IEnumerable<T> collection) : this()
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            // Items are inserted one at a time by binary search, so the input does not need to be
            // sorted. Each insert shifts the items after it.
            foreach (var value in collection)
            {
                this.Add(value);
            }
        }
        /// <summary>
        /// Создает OrderedList(T) класса, использует переданный как параметр IComparer для определения 
        /// индекса объекта при вставке, вставляет все элементы из переданной как параметр коллекции. 
        /// Если тип элемента не реализует IComparable и параметр IComparer - null - выбросит исключение.
        /// </summary>
        /// <param name="collection">Коллекция которая будет перенесена в новый OrderedList(T)</param>
        /// <param name="comparer">IComparer для определения индекса</param>
        public OrderedList(IEnumerable<T> collection, IComparer<T> comparer) : this(comparer)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            foreach (var value in collection)
            {
                this.Add(value);
            }
        }
        /// <summary>
        /// Создает OrderedList(T) класса, использует переданный как параметр IComparison(T) для определения 
        /// индекса объекта при вставке, вставляет все элементы из переданной как параметр коллекции. 
        /// Если параметр Comparison(T) равен null выбрасывает  ArgumentNullException
        /// </summary>
        /// <param name="collection">Коллекция которая будет перенесена в новый OrderedList(T)</param>
        /// <param name="compare">Comparison(T) для определения индекс</param>
        public OrderedList(IEnumerable<T> collection, Comparison<T> compare) : this(compare)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            foreach (var value in collection)
            {
                this.Add(value);
            }
        }
        /// <summary>
        /// Возвращает количество элементов находяшихся в коллекции.
        /// </summary>
        public int Count
        {
            get
            {
                return this.innerList.Count;
            }
        }
        /// <summary>
        /// Возвращает элемент находящийся по индексу.
        /// </summary>
        /// <param name="index">Индекс искомого элемента</param>
        /// <returns>Элемент по заданному индексу</returns>
        public T this[int index]
        {
            get
            {
                return this.innerList[index];
            }
        }
        /// <summary>
        /// Вставляет элемент в упорядоченном положении
        /// </summary>
        /// <param name="item">Элемент который будет вставлен</param>
        public void Add(T item)
        {
            InsertSorted(item);
        }

        /// <summary>
        /// Keeps innerList in ascending order, with equal items in the order they were added.
        /// Returns the index the item was placed at; IList.Add passes that index on to its caller.
        /// </summary>
        private int InsertSorted(T a)
        {
            // The recursive helpers start by reading innerList[Count - 1], so an empty list has to
            // be handled here first.
            if (Count == 0)
            {
                this.innerList.Add(a);
                return 0;
            }
            if (_comparer == null)
            {
                // A null cannot call CompareTo, and in the default ordering nulls are kept at the
                // front, so a null always goes to index 0.
                if (a == null)
                {
                    innerList.Insert(0, default(T));
                    return 0;
                }
                // Only reached for a non-null item in the default ordering. The cast relies on the
                // IComparable check made in the constructor.
                return InsertSorted((IComparable)a, 0, Count - 1);
            }
            else
            {
                // In comparer mode null items go to the comparer like any other value. If T allows
                // null, the comparer has to accept it.
                return InsertSorted(a, 0, Count - 1);
            }
        }
        /// <summary>
        /// Searches innerList[i..j] for the insertion point. Both ends are tested before the
        /// middle, and each recursion drops the ends it has already tested. For example, adding 4
        /// to [1,3,5,7] tests 7, then 1, then m=1 (3), then the range [2..2] (5), and inserts at 2.
        /// </summary>
        private int InsertSorted(IComparable a, int i, int j)
        {
            // Nulls are only at the front, so a null at j means everything up to j is null and any
            // non-null item goes after it. The >= sends an equal item after the existing ones.
            if (this.innerList[j] == null || a.CompareTo(this.innerList[j]) >= 0)
            {
                this.innerList.Insert(j + 1, (T)a);
                return j + 1;
            }

            // A null at i sorts below every non-null item, so the item is never placed in front of
            // it.
            if (this.innerList[i] != null && a.CompareTo(this.innerList[i]) < 0)
            {
                this.innerList.Insert(i, (T)a);
                return i;
            }

            // From here on list[i] <= a < list[j]. With nothing between them, the item goes at j.
            if (i + 1 == j)
            {
                this.innerList.Insert(j, (T)a);
                return j;
            }

            // Both indexes are below Count, so m is always a valid position strictly between i and
            // j.
            int m = (i + j) / 2;
            if (this.innerList[m] == null || a.CompareTo(this.innerList[m]) >= 0)
            {
                // a >= list[m] and a < list[j]. If they are neighbours the gap is j; otherwise
                // search the part between them, leaving out the ends already compared.
                if (m + 1 == j)
                {
                    this.innerList.Insert(j, (T)a);
                    return j;
                }
                return InsertSorted(a, m + 1, j - 1);
            }
            else
            {
                // a < list[m] and a >= list[i], so the item belongs somewhere in i+1..m.
                if (i + 1 == m)
                {
                    this.innerList.Insert(m, (T)a);
                    return m;
                }
                return InsertSorted(a, i + 1, m - 1);
            }
        }
        /// <summary>
        /// Same search as the IComparable version but every comparison goes through _comparer, and
        /// there is no special handling of null.
        /// </summary>
        private int InsertSorted(T a, int i, int j)
        {
            // The >= keeps equal items in the order they were added: a new duplicate goes after
            // the existing ones.
            if (this._comparer.Compare(a, this.innerList[j]) >= 0)
            {
                this.innerList.Insert(j + 1, a);
                return j + 1;
            }

            if (this._comparer.Compare(a, this.innerList[i]) < 0)
            {
                this.innerList.Insert(i, a);
                return i;
            }

            if (i + 1 == j)
            {
                this.innerList.Insert(j, a);
                return j;
            }

            int m = (i + j) / 2;

            if (this._comparer.Compare(a, this.innerList[m]) >= 0)
            {
                if (m + 1 == j)
                {
                    this.innerList.Insert(j, a);
                    return j;
                }
                return InsertSorted(a, m + 1, j - 1);
            }
            else
            {
                if (i + 1 == m)
                {
                    this.innerList.Insert(m, a);
                    return m;
                }
                return InsertSorted(a, i + 1, m - 1);
            }
        }
        /// <summary>
        /// Расширяет упорядоченность элементов, вставляя все элементы из переданной коллекции
        /// </summary>
        /// <param name="collection">Коллекция с элементами для вставки</param>
        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            foreach (var value in collection)
            {
                this.Add(value);
            }
        }
        /// <summary>
        /// Возвращает доступную только для чтения обертку над элементами этого OrderedList(T).
        /// </summary>
        public ReadOnlyCollection<T> AsReadOnly()
        {
            // The wrapper is over the live inner list, so it shows later additions and removals.
            return this.innerList.AsReadOnly();
        }
        /// <summary>
        /// Удаляет все элементы из коллекции.
        /// </summary>
        public void Clear()
        {
            this.innerList.Clear();
        }
        /// <summary>
        /// Проверяет наличие элемента в коллекции
        /// </summary>
        /// <param name="item">Элемент для проверки</param>
        /// <returns>true - если элемент присутствует в коллекции, в противном случае - false.</returns>
        public bool Contains(T item)
        {
            // An empty list has no slot 0 to read.
            if (this.Count == 0) return false;
            // In the default ordering nulls are always inserted at index 0, so a null is present
            // only if slot 0 holds one.
            if (item == null && this._comparer == null) return this.innerList[0] == null;
            return FirstIndexOf(item) >= 0;
        }
        /// <summary>
        /// Конвертирует каждый элемент этого Список(Т) в другой тип, и возвращает список конвертированных элементов.
        /// </summary>
        /// <typeparam name="TOutput">Тип элемента коллекции в новом Список(Т).</typeparam>
        /// <param name="converter">A Converter(T,TOutput) that converts each element from one type to another type.</param>
        /// <returns>Новый OrderedList(OrderedList), содержащий все конвертированные элементы из текущего Списока(T).</returns>
        public OrderedList<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter)
        {
            if (converter == null)
            {
                throw new ArgumentNullException("converter");
            }
            // The converter may not keep the order, so each converted value is inserted again. The
            // result always uses the default ordering, so TOutput must implement IComparable or
            // the constructor throws.
            OrderedList<TOutput> list = new OrderedList<TOutput>();
            foreach (T item in this.innerList)
            {
                list.Add(converter(item));
            }
            return list;
        }
        /// <summary>
        /// Копирует весь OrderedList(T) в одномерный массив.
        /// </summary>
        /// <param name="array">Массив в который копируется OrderedList(T).</param>
        public void CopyTo(T[] array)
        {
            this.innerList.CopyTo(array);
        }
        /// <summary>
        /// Копирует весь OrderedList(T)  в одномерный массив, начиная со страртового индекса в целевом массиве,
        /// переданного в качестве параметра arrayIndex.
        /// </summary>
        /// <param name="array">Массив в который копируется OrderedList(T).</param>
        /// <param name="arrayIndex">Начальный индекс на массиве назначения (array).</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            this.innerList.CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// Копирует диапазон элементов из OrderedList(T) в совместимый одномерный массив, с учетом указанного индекса в целевом массиве.
        /// </summary>
        /// <param name="index">С какого элемента начинать копирование.</param>
        /// <param name="array">Массив в который копируется OrderedList(T).</param>
        /// <param name="arrayIndex">Начальный индекс на массиве назначения (array).</param>
        /// <param name="count">Количество элементов копировать.</param>
        public void CopyTo(int index, T[] array, int arrayIndex, int count)
        {
            this.innerList.CopyTo(index, array, arrayIndex, count);
        }
        /// <summary>
        /// Определяет, есть ли в OrderedList(T) элемент, соответствующий условиям, определенным указанным предикатом.
        /// </summary>
        /// <param name="match">Предикат, определяющий условия поиска.</param>
        /// <returns>true - если хотя бы один элемент в OrderedList(T) соответствует условию, определенному предикатом; иначе - false.</returns>
        public bool Exists(Predicate<T> match)
        {
            return this.innerList.Exists(match);
        }
        /// <summary>
        /// Выполняет поиск элемента, который соответствует условиям, определенным указанным предикатом.
        /// </summary>
        /// <param name="match">Предикат, определяющий условия поиска.</param>
        /// <returns>The first element that matches the conditions defined by the specified predicate:
        /// if found; otherwise, the default value for type T.</returns>
        public T Find(Predicate<T> match)
        {
            return this.innerList.Find(match);
        }
        /// <summary>
        /// Извлекает все элементы, которые выполняют условия заданного предиката.
        /// </summary>
        /// <param name="match">Предикат, определяющий условия поиска.</param>
        /// <returns>Объект типа OrderedList(T)  который содержит все элементы, которые выполняют условия заданного предиката.
        /// Если ни одного совпадения не найдено, метод возвращает пустой OrderedList(T).</returns>
        public OrderedList<T> FindAll(Predicate<T> match)
        {
            // A filtered subsequence of a sorted list is still sorted, so the filtered List<T>
            // replaces the inner list directly instead of being inserted item by item.
            OrderedList<T> returnlist = new OrderedList<T>(_comparer);
            returnlist.innerList = this.innerList.FindAll(match);
            return returnlist;
        }
        /// <summary>
        /// Выполняет поиск элемента, который соответствует условиям, определенным указанным предикатом,
        /// и возвращает нулевой (отсчет от нуля) индекс первого вхождения в OrderedList(T).
        /// </summary>
        /// <param name="match"> Предикат, определяющий условия поиска.</param>
        /// <returns>Индекс первого вхождения в OrderedList(T) элемента,
        /// который соответствует условиям, определенным указанным предикатом,
        /// который найден; в противном случае -1.</returns>
        public int FindIndex(Predicate<T> match)
        {
            return this.innerList.FindIndex(match);
        }
        /// <summary>
        ///  Выполняет поиск элемента, который соответствует условиям, определенным указанным предикатом, начиная 
        ///  с указанного индекса, до конца и возвращает нулевой (отсчет от нуля) индекс первого вхождения в OrderedList(T).
        /// </summary>
        /// <param name="startIndex">Index, с которого начать поиск.</param>
        /// <param name="match">Предикат, определяющий условия поиска.</param>
        /// <returns>Индекс первого вхождения в OrderedList(T) элемента,
        /// который соответствует условиям, определенным указанным предикатом,
        /// который найден; в противном случае -1.</returns>
        public int FindIndex(int startIndex, Predicate<T> match)
        {
            return this.innerList.FindIndex(startIndex, match);
        }
        /// <summary>
        /// Выполняет поиск элемента, который соответствует условиям, определенным указанным предикатом, начиная 
        /// с указанного индекса, и возвращает нулевой (отсчет от нуля) индекс первого вхождения в OrderedList(T).
        /// </summary>
        /// <param name="startIndex">Index, с которого начать поиск.</param>
        /// <param name="count">Количество элементов для поиска.</param>
        /// <param name="match">Предикат, определяющий условия поиска.</param>
        /// <returns>Индекс первого вхождения в OrderedList(T) элемента,
        /// который соответствует условиям, определенным указанным предикатом,
        /// который найден; в противном случае -1.</returns>
        public int FindIndex(int startIndex, int count, Predicate<T> match)
        {
            return this.innerList.FindIndex(startIndex, count, match);
        }
        /// <summary>
        /// Выполняет поиск последнего элемента, который соответствует условиям, определенным указанным предикатом.
        /// </summary>
        /// <param name="match">Предикат, определяющий условия поиска.</param>
        /// <returns>Последний элемент, который соответствует условиям, определенным указанным предикатом если найден,
        /// иначе возвращает значение по умолчанию.</returns>
        public T FindLast(Predicate<T> match)
        {
            return this.innerList.FindLast(match);
        }
        /// <summary>
        /// Выполняет поиск элемента, который соответствует условиям, определенным указанным предикатом, и возвращает индекс в 0 (ноль) начиная с последнего элемента.
        /// </summary>
        /// <param name="match">Предикат, определяющий условия поиска.</param>
        /// <returns>Индекс последнего элемента, который соответствует условиям, определенным указанным предикатом,
        /// который найден; в противном случае -1.</returns>
        public int FindLastIndex(Predicate<T> match)
        {
            return this.innerList.FindLastIndex(match);
        }
        /// <summary>
        /// Выполняет поиск элемента, который соответствует условиям, определенным указанным предикатом,
        ///  и возвращает индекс в 0 (ноль) начиная с последнего элемента, начиная с заданного индекса.
        /// </summary>
        /// <param name="startIndex">Index, с которого начать поиск.</param>
        /// <param name="match">Предикат, определяющий условия поиска.</param>
        /// <returns>Индекс последнего элемента, который соответствует условиям, определенным указанным предикатом,
        /// который найден; в противном случае -1.</returns>
        public int FindLastIndex(int startIndex, Predicate<T> match)
        {
            return this.innerList.FindLastIndex(startIndex, match);
        }
        /// <summary>
        /// Выполняет поиск элемента, который соответствует условиям, определенным указанным предикатом,
        /// и возвращает индекс в 0 (ноль) начиная с последнего элемента, указанного в пределах диапазона.
        /// </summary>
        /// <param name="startIndex">Index, с которого начать поиск.</param>
        /// <param name="count">Количество элементов для поиска.</param>
        /// <param name="match">Предикат, определяющий условия поиска.</param>
        /// <returns>Индекс последнего элемента, который соответствует условиям, определенным указанным предикатом,
        /// который найден; в противном случае -1.</returns>
        public int FindLastIndex(int startIndex, int count, Predicate<T> match)
        {
            return this.innerList.FindLastIndex(startIndex, count, match);
        }
        /// <summary>
        /// Выполняет указанное действие на каждом элементе OrderedList(T).
        /// </summary>
        /// <param name="action">Действие, выполняемое на каждом элементе OrderedList(T)</param>
        public void ForEach(Action<T> action)
        {
            this.innerList.ForEach(action);
        }
        /// <summary>
        /// Возвращает перечислитель, который перебирает OrderedList(T).
        /// </summary>
        /// <returns>A List(T).Enumerator for the OrderedList(T).</returns>
        public List<T>.Enumerator GetEnumerator()
        {
            // Returns the List<T> struct enumerator. As with List<T>, changing the list during
            // enumeration makes the enumerator throw.
            return this.innerList.GetEnumerator();
        }
        /// <summary>
        /// Создает неглубокую копию диапазона элементов в OrderedList(T).
        /// </summary>
        /// <param name="index">Начальный индекс диапазона для копирования.</param>
        /// <param name="count">Количество копируемых значений.</param>
        /// <returns>Новый OrderedList(T) содержащий копии элементов исходного OrderedList(T).</returns>
        public OrderedList<T> GetRange(int index, int count)
        {
            // The new list gets the same comparer, or the default ordering when _comparer is null.
            // A contiguous slice is already sorted, so it is added in bulk, bypassing Add.
            OrderedList<T> returnlist = new OrderedList<T>(this._comparer);
            returnlist.innerList.AddRange(this.innerList.GetRange(index, count));
            return returnlist;
        }
        /// <summary>
        /// Выполняет бинарный поиск первого вхождения в OrderedList(T) с заданным значением.
        /// </summary>
        /// <param name="item"> Объект для поиска. Тип объекта должен быть указан информацией по умолчанию (IComparable).</param>
        /// <returns>Индекс item, если найден; в противном случае -1.</returns>
        public int FirstIndexOf(T item)
        {
            if (this.Count == 0)
                return -1;
            if (this._comparer == null)
            {
                if (item == null)
                {
                    if (innerList[0] != null)
                        return -1;
                    return 0;
                }
                return FirstIndexOf((IComparable)item, 0, Count - 1);
            }
            return FirstIndexOf(item, 0, Count - 1);
        }
        /// <summary>
        /// Precondition: every item before i is less than a. That is why a match at i is returned
        /// straight away as the first one.
        /// </summary>
        private int FirstIndexOf(T a, int i, int j)
        {
            if (j < i)
            {
                return -1;
            }
            int v = this._comparer.Compare(a, this.innerList[i]);
            if (v < 0)
            {
                return -1;
            }
            if (v == 0)
            {
                return i;
            }

            // tv keeps whether a equals list[j], so that later we know the right end is a match.
            int tv = v = this._comparer.Compare(a, this.innerList[j]);
            if (v > 0)
            {
                return -1;
            }
            // list[i] < a <= list[j] and they are neighbours, so only j can match.
            if (i + 1 == j)
            {
                if (v == 0)
                {
                    return j;
                }
                return -1;
            }

            int m = (i + j) / 2;
            v = this._comparer.Compare(a, this.innerList[m]);
            if (v < 0)
            {
                // a < list[m], so any match lies in i+1..m-1.
                return FirstIndexOf(a, i + 1, m - 1);
            }
            if (v == 0)
            {
                // list[m] equals a and list[i] is less. The first match is in i+1..m, and
                // FirstReverceIndexOf returns m if nothing earlier is equal.
                return FirstReverceIndexOf(a, i + 1, m - 1);
            }
            if (tv == 0)
            {
                // list[m] < a and list[j] equals a, so the first match is in m+1..j and the answer
                // falls back to j. For example, finding 2 in [1,2,2,2,3] tests 1, then 3, then
                // m=2, which is a match. The search [1..1] then returns 1.
                return FirstReverceIndexOf(a, m + 1, j - 1);
            }
            return FirstIndexOf(a, m + 1, j - 1);
        }
        /// <summary>
        /// Precondition: no item in i..j is greater than a, and list[j + 1] equals a. Returns the
        /// lowest index of an item equal to a. That index is j + 1 when none in the range is equal.
        /// </summary>
        private int FirstReverceIndexOf(T a, int i, int j)
        {
            if (j < i)
            {
                return j + 1;
            }
            int v = this._comparer.Compare(a, this.innerList[i]);
            if (v == 0)
            {
                return i;
            }
            v = this._comparer.Compare(a, this.innerList[j]);
            // list[j] is already less than a, so every equal item lies after j.
            if (v > 0)
            {
                return j + 1;
            }
            // list[i] is less and list[j] is not, so list[j] must equal a.
            if (i + 1 == j)
            {
                return j;
            }

            int m = (i + j) / 2;
            v = this._comparer.Compare(a, this.innerList[m]);
            // An equal middle moves the search left. A lesser middle moves it right, and j is kept
            // as the answer if nothing closer is found.
            if (v == 0)
            {
                return FirstReverceIndexOf(a, i + 1, m - 1);
            }
            else
            {
                return FirstReverceIndexOf(a, m + 1, j - 1);
            }
        }
        /// <summary>
        /// Default-ordering version of the first-match search. A null slot counts as less than a
        /// non-null item, which matches nulls being stored at the front.
        /// </summary>
        private int FirstIndexOf(IComparable a, int i, int j)
        {
            if (j < i)
            {
                return -1;
            }
            int v = (this.innerList[i] == null) ? 1 : a.CompareTo(this.innerList[i]);
            if (v < 0)
            {
                return -1;
            }
            if (v == 0)
            {
                return i;
            }

            int tv = v = (this.innerList[j] == null) ? 1 : a.CompareTo(this.innerList[j]);
            if (v > 0)
            {
                return -1;
            }
            if (i + 1 == j)
            {
                if (v == 0)
                {
                    return j;
                }
                return -1;
            }

            int m = (i + j) / 2;
            v = (this.innerList[j] == null) ? 1 : a.CompareTo(this.innerList[m]);
            if (v < 0)
            {
                return FirstIndexOf(a, i + 1, m - 1);
            }
            if (v == 0)
            {
                // list[m] equals a, so m stays in the range as a known match while the earlier
                // part is searched.
                return FirstIndexOf(a, i + 1, m);
            }
            // If list[j] was already found equal, j stays in the range so a match is not lost.
            return FirstIndexOf(a, m + 1, (tv == 0) ? j : j - 1);
        }
        /// <summary>
        /// Same contract as the comparer version of FirstReverceIndexOf, with null slots counting
        /// as less than a.
        /// </summary>
        private int FirstReverceIndexOf(IComparable a, int i, int j)
        {
            if (j < i)
            {
                return j + 1;
            }
            int v = (this.innerList[i] == null) ? 1 : a.CompareTo(this.innerList[i]);
            if (v == 0)
            {
                return i;
            }
            v = (this.innerList[j] == null) ? 1 : a.CompareTo(this.innerList[j]);
            if (v > 0)
            {
                return j + 1;
            }
            if (i + 1 == j)
            {
                return j;
            }

            int m = (i + j) / 2;
            v = (this.innerList[m] == null) ? 1 : a.CompareTo(this.innerList[m]);
            if (v == 0)
            {
                return FirstReverceIndexOf(a, i + 1, m - 1);
            }
            else
            {
                return FirstReverceIndexOf(a, m + 1, j - 1);
            }
        }
        /// <summary>
        /// Выполняет бинарный поиск любого вхождения в OrderedList(T) с заданным значением.
        /// </summary>
        /// <param name="item">Объект для поиска. Тип объекта должен быть указан информацией по умолчанию (IComparable).</param>
        /// <returns>Индекс item, если найден; в противном случае -1.</returns>
        public int AnyIndexOf(T item)
        {
            if (this.Count == 0)
                return -1;
            if (this._comparer == null)
            {
                if (item == null)
                {
                    if (innerList[0] != null)
                        return -1;
                    return 0;
                }
                return AnyIndexOf((IComparable)item, 0, Count - 1);
            }
            return AnyIndexOf(item, 0, Count - 1);
        }
        /// <summary>
        /// Returns whichever equal index the probe reaches first, checking i, then j, then m. This
        /// is not necessarily the first or last match. For example, searching for 2 in [2,2,2]
        /// returns 0.
        /// </summary>
        private int AnyIndexOf(T a, int i, int j)
        {
            if (j < i)
            {
                return -1;
            }
            int v = this._comparer.Compare(a, this.innerList[i]);
            if (v < 0)
            {
                return -1;
            }
            if (v == 0)
            {
                return i;
            }

            v = this._comparer.Compare(a, this.innerList[j]);
            if (v > 0)
            {
                return -1;
            }
            if (v == 0)
            {
                return j;
            }
            if (i + 1 == j)
            {
                return -1;
            }

            int m = (i + j) / 2;
            v = this._comparer.Compare(a, this.innerList[m]);
            if (v < 0)
            {
                return AnyIndexOf(a, i + 1, m - 1);
            }
            if (v == 0)
            {
                return m;
            }
            return AnyIndexOf(a, m + 1, j - 1);
        }
        /// <summary>
        /// Default-ordering version. A null slot counts as less than a non-null item.
        /// </summary>
        private int AnyIndexOf(IComparable a, int i, int j)
        {
            if (j < i)
            {
                return -1;
            }
            int v = (this.innerList[i] == null) ? 1 : a.CompareTo(this.innerList[i]);
            if (v < 0)
            {
                return -1;
            }
            if (v == 0)
            {
                return i;
            }

            v = (this.innerList[j] == null) ? 1 : a.CompareTo(this.innerList[j]);
            if (v > 0)
            {
                return -1;
            }
            if (v == 0)
            {
                return j;
            }
            if (i + 1 == j)
            {
                return -1;
            }

            int m = (i + j) / 2;
            v = (this.innerList[j] == null) ? 1 : a.CompareTo(this.innerList[m]);
            if (v < 0)
            {
                return AnyIndexOf(a, i + 1, m - 1);
            }
            if (v == 0)
            {
                return m;
            }
            return AnyIndexOf(a, m + 1, j - 1);
        }
        /// <summary>
        /// Выполняет бинарный поиск последнего вхождения в OrderedList(T) с заданным значением.
        /// </summary>
        /// <param name="item">Объект для поиска. Тип объекта должен быть указан информацией по умолчанию (IComparable).</param>
        /// <returns>Индекс item, если найден; в противном случае -1.</returns>
        public int LastIndexOf(T item)
        {
            if (this.Count == 0)
                return -1;
            if (this._comparer == null)
            {
                if (item == null)
                {
                    return LastIndexOf();
                }
                return LastIndexOf((IComparable)item, 0, Count - 1);
            }
            return LastIndexOf(item, 0, Count - 1);
        }
        /// <summary>
        /// Finds the last null when nulls sit at the front in the default ordering. If the last
        /// slot is null, all slots are null. If slot 0 is not null, there are none.
        /// </summary>
        private int LastIndexOf()
        {
            int i = Count - 1;
            if (this.innerList[i] == null)
            {
                return i;
            }
            if (this.innerList[0] != null)
            {
                return -1;
            }
            int k = i / 2;
            if (this.innerList[k] == null)
            {
                return LastIndexOf(k + 1, i - 1);
            }
            else
            {
                return LastIndexOf(1, k - 1);
            }
        }
        /// <summary>
        /// Precondition: list[i - 1] is null and list[j + 1] is not. Returns the index of the last
        /// null.
        /// </summary>
        private int LastIndexOf(int i, int j)
        {
            if (i > j)
            {
                return i - 1;
            }
            if (this.innerList[j] == null)
            {
                return j;
            }
            if (this.innerList[i] != null)
            {
                return i - 1;
            }
            int m = (i + j) / 2;
            if (this.innerList[m] == null)
            {
                return LastIndexOf(m + 1, j - 1);
            }
            else
            {
                return LastIndexOf(i + 1, m - 1);
            }
        }
        /// <summary>
        /// Mirror of the first-match search: j is tested first, because items after j are already
        /// known to be greater than a.
        /// </summary>
        private int LastIndexOf(T a, int i, int j)
        {
            if (j < i)
            {
                return -1;
            }
            int v = this._comparer.Compare(a, this.innerList[j]);
            if (v > 0)
            {
                return -1;
            }
            if (v == 0)
            {
                return j;
            }

            int tv = v = this._comparer.Compare(a, this.innerList[i]);
            if (v < 0)
            {
                return -1;
            }
            if (i + 1 == j)
            {
                if (v == 0)
                {
                    return i;
                }
                return -1;
            }

            int m = (i + j) / 2;
            v = this._comparer.Compare(a, this.innerList[m]);
            if (v < 0)
            {
                // a < list[m] and list[i] equals a, so the last match is in i..m-1, falling back
                // to i.
                if (tv == 0) return LastReverceIndexOf(a, i + 1, m - 1);
                return LastIndexOf(a, i + 1, m - 1);
            }
            if (v == 0)
            {
                // list[m] equals a, so the last match is in m..j-1. LastReverceIndexOf returns m
                // if nothing later is equal.
                return LastReverceIndexOf(a, m + 1, j - 1);
            }
            return LastIndexOf(a, m + 1, j - 1);
        }
        /// <summary>
        /// Precondition: no item in i..j is less than a, and list[i - 1] equals a. Returns the
        /// highest index of an item equal to a, which is i - 1 when none in the range is equal. For
        /// example, finding 2 in [1,2,2,2,3] reaches m=2, and this search over [3..3] returns 3.
        /// </summary>
        private int LastReverceIndexOf(T a, int i, int j)
        {
            if (j < i)
            {
                return i - 1;
            }
            int v = this._comparer.Compare(a, this.innerList[j]);
            if (v == 0)
            {
                return j;
            }
            v = this._comparer.Compare(a, this.innerList[i]);
            if (v < 0)
            {
                return i - 1;
            }
            // list[j] is greater and list[i] is not, so list[i] must equal a.
            if (i + 1 == j)
            {
                return i;
            }

            int m = (i + j) / 2;
            v = this._comparer.Compare(a, this.innerList[m]);
            if (v < 0)
            {
                return LastReverceIndexOf(a, i + 1, m - 1);
            }
            else
            {
                return LastReverceIndexOf(a, m + 1, j - 1);
            }
        }
        /// <summary>
        /// Default-ordering version of the last-match search. A null slot counts as less than a
        /// non-null item.
        /// </summary>
        private int LastIndexOf(IComparable a, int i, int j)
        {
            if (j < i)
            {
                return -1;
            }
            int v = (this.innerList[j] == null) ? 1 : a.CompareTo(this.innerList[j]);
            if (v > 0)
            {
                return -1;
            }
            if (v == 0)
            {
                return j;
            }

            int tv = v = (this.innerList[i] == null) ? 1 : a.CompareTo(this.innerList[i]);
            if (v < 0)
            {
                return -1;
            }
            if (i + 1 == j)
            {
                if (v == 0)
                {
                    return i;
                }
                return -1;
            }

            int m = (i + j) / 2;
            v = (this.innerList[m] == null) ? 1 : a.CompareTo(this.innerList[m]);
            if (v < 0)
            {
                if (tv == 0) return LastReverceIndexOf(a, i + 1, m - 1);
                return LastIndexOf(a, i + 1, m - 1);
            }
            if (v == 0)
            {
                return LastReverceIndexOf(a, m + 1, j - 1);
            }
            else
            {
                return LastIndexOf(a, m + 1, j - 1);
            }
        }
        /// <summary>
        /// Same contract as the comparer version of LastReverceIndexOf.
        /// </summary>
        private int LastReverceIndexOf(IComparable a, int i, int j)
        {
            if (j < i)
            {
                return i - 1;
            }
            int v = a.CompareTo(this.innerList[j]);
            if (v == 0)
            {
                return j;
            }
            v = a.CompareTo(this.innerList[i]);
            if (v < 0)
            {
                return i - 1;
            }
            if (i + 1 == j)
            {
                return i;
            }

            int m = (i + j) / 2;
            v = a.CompareTo(this.innerList[m]);
            if (v < 0)
            {
                return LastReverceIndexOf(a, i + 1, m - 1);
            }
            else
            {
                return LastReverceIndexOf(a, m + 1, j - 1);
            }
        }
        /// <summary>
        /// Уделяет первый элемент, идентичный заданному.
        /// </summary>
        /// <param name="item">Элемент для удаления из OrderedList(T).</param>
        /// <returns>true, если элемент успешно удален; в противном случае - false.</returns>
        public bool Remove(T item)
        {
            // Removes the first of several equal items.
            int index = this.FirstIndexOf(item);
            if (index < 0)
            {
                return false;
            }
            this.innerList.RemoveAt(index);
            return true;
        }
        /// <summary>
        /// Удаляет все элементы, соответствующие условиям указанного предиката.
        /// </summary>
        /// <param name="match">Предикат, определяющий условия поиска.</param>
        /// <returns>Количество удаленных элементов.</returns>
        public int RemoveAll(Predicate<T> match)
        {
            // Removing items from a sorted list leaves it sorted, so RemoveAll, RemoveAt and
            // RemoveRange pass straight through to the inner list.
            return this.innerList.RemoveAll(match);
        }
        /// <summary>
        /// Удаляет элемент OrderedList(T) с указанным индексом.
        /// </summary>
        /// <param name="index">Нулевой индекс удаляемого элемента (от начала списка)</param>
        public void RemoveAt(int index)
        {
            this.innerList.RemoveAt(index);
        }
        /// <summary>
        /// Удаляет диапазон элементов из OrderedList(T).
        /// </summary>
        /// <param name="index">Начальный индекс удаляемого элемента (от начала списка).</param>
        /// <param name="count">Количество удаленных элементов.</param>
        public void RemoveRange(int index, int count)
        {
            this.innerList.RemoveRange(index, count);
        }
        /// <summary>
        /// Копирует элементы OrderedList(T) в новый массив.
        /// </summary>
        /// <returns>Массив, содержащий копии элементов OrderedList(T).</returns>
        public T[] ToArray()
        {
            return this.innerList.ToArray();
        }
        /// <summary>
        /// Показывает, проходит ли condition, каждый элемент в OrderedList(T).
        /// </summary>
        /// <param name="match">Предикат, который определяет условия, чтобы проверить.</param>
        /// <returns>true: если каждый элемент OrderedList(T) соответствует условию, определенному указанным предикатом; в противном случае, false.</returns>
        public bool TrueForAll(Predicate<T> match)
        {
            return this.innerList.TrueForAll(match);
        }

        #region Explicit Interface implementation of IList<T> and ICollection<T>

        /// <summary>
        /// Like List&lt;T&gt;.IndexOf, this returns the first of several equal items.
        /// </summary>
        int IList<T>.IndexOf(T item)
        {
            return this.FirstIndexOf(item);
        }
        /// <summary>
        /// Placing an item at a chosen index could break the ordering, so insertion only happens
        /// through Add.
        /// </summary>
        void IList<T>.Insert(int index, T item)
        {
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
            // Overwriting a slot could break the ordering.
            set
            {
                throw new NotSupportedException();
            }
        }
        void ICollection<T>.Add(T item)
        {
            this.Add(item);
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
                return this.Count;
            }
        }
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
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        #region Explicit Interface implementation of IList

        int IList.Add(object value)
        {
            return this.InsertSorted((T)value);
        }
        void IList.Clear()
        {
            this.Clear();
        }
        bool IList.Contains(object value)
        {
            return this.Contains((T)value);
        }
        int IList.IndexOf(object value)
        {
            return this.FirstIndexOf((T)value);
        }
        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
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
        void IList.Remove(object value)
        {
            this.Remove((T)value);
        }
        void IList.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }
        object IList.this[int index]
        {
            get
            {
                return this.innerList[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        #endregion

        #region Explicit Interface implementation of ICollection

        /// <summary>
        /// Only a T[] is accepted. Any other array type fails the cast.
        /// </summary>
        void ICollection.CopyTo(Array array, int arrayIndex)
        {
            this.CopyTo((T[])array, arrayIndex);
        }
        int ICollection.Count
        {
            get
            {
                return this.Count;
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
        /// No synchronization object is offered. Callers that need locking must use their own lock.
        /// </summary>
        object ICollection.SyncRoot
        {
            get
            {
                throw new NotSupportedException();
            }
        }
        #endregion
    }
}
