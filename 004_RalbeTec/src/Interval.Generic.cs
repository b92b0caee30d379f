using System;
using System.Linq;
using System.Text;

namespace RalbeTec
{
    /// <summary>
    /// Математический числовой интервал
    /// </summary>
    public struct Interval<T> where T : IComparable
    {
        /// <summary>
        /// Пустой интервал
        /// </summary>
        public static Interval<T> EmptyInterval;
        /// <summary>
        /// Левая граница (включена ли в интервал?)
        /// </summary>
        private bool lowerInclusive2;
        /// <summary>
        /// Правая граница (включена ли в интервал?)
        /// </summary>
        private bool upperInclusive2;
        /// <summary>
        /// Левая граница интервала
        /// </summary>
        private T lowerBound2;
        /// <summary>
        /// Правая граница интервала
        /// </summary>
        private T upperBound2;

        /// <summary>
        /// Инициализирует экземпляр интервала
        /// </summary>
        /// <param name="lowerBound">Левая граница</param>
        /// <param name="lowerBoundInclusive">Левая граница включена в интервал?</param>
        /// <param name="upperBound">Правая граница</param>
        /// <param name="upperBoundInclusive">Правая граница включена в интервал?</param>
        public Interval(T lowerBound, bool lowerBoundInclusive, T upperBound, bool upperBoundInclusive)
        {
            lowerBound2 = lowerBound;
            lowerInclusive2 = lowerBoundInclusive;
            upperBound2 = upperBound;
            upperInclusive2 = upperBoundInclusive;
        }
        /// <summary>
        /// Левая граница включена?
        /// </summary>
        public bool LowerBoundInclusive
        {
            get { return lowerInclusive2; }
            set { lowerInclusive2 = value; }
        }
        /// <summary>
        /// Правая граница включена?
        /// </summary>
        public bool UpperBoundInclusive
        {
            get { return upperInclusive2; }
            set { upperInclusive2 = value; }
        }
        /// <summary>
        /// Левая граница
        /// </summary>
        public T LowerBound
        {
            get { return lowerBound2; }
            set { lowerBound2 = value; }
        }
        /// <summary>
        /// Правая граница
        /// </summary>
        public T UpperBound
        {
            get { return upperBound2; }
            set { upperBound2 = value; }
        }
        /// <summary>
        /// Есть ли в интервале хоть одно значение?
        /// </summary>
        /// <returns>false - интервал содержит хотя бы одно значение</returns>
        public bool IsEmpty()
        {
            // Bound equality here uses Equals, not CompareTo, so T's Equals must agree with
            // CompareTo returning 0. For a value type T, default(Interval<T>), and so
            // EmptyInterval, has two equal default bounds with both ends open, and counts as
            // empty.
            if (!object.Equals((object)this.upperBound2, (object)this.lowerBound2))
                return false;
            if (!this.upperInclusive2)
                return true;
            return !this.lowerInclusive2;
        }

        /// <summary>
        /// Находит пересечения интервалов
        /// </summary>
        /// <param name="i1">Первый множитель</param>
        /// <param name="i2">Второй множитель</param>
        /// <returns>Результат пересечения</returns>
        public static Interval<T> operator &(Interval<T> i1, Interval<T> i2)
        {
            // Same rules as the double Interval: the larger lower bound and the smaller upper
            // bound win, and a shared bound stays closed only if both operands close it. Example
            // with int: [1, 5] & (3, 7] gives (3, 5].
            if (i1.IsEmpty() || i2.IsEmpty())
                return Interval<T>.EmptyInterval;
            Interval<T> interval = new Interval<T>();
            if (i2.lowerBound2.CompareTo((object)i1.lowerBound2) > 0)
            {
                interval.lowerBound2 = i2.lowerBound2;
                interval.lowerInclusive2 = i2.lowerInclusive2;
            }
            else if (i2.lowerBound2.Equals((object)i1.lowerBound2))
            {
                interval.lowerBound2 = i2.lowerBound2;
                interval.lowerInclusive2 = i2.lowerInclusive2 && i1.lowerInclusive2;
            }
            else
            {
                interval.lowerBound2 = i1.lowerBound2;
                interval.lowerInclusive2 = i1.lowerInclusive2;
            }

            if (i2.upperBound2.CompareTo((object)i1.upperBound2) < 0)
            {
                interval.upperBound2 = i2.upperBound2;
                interval.upperInclusive2 = i2.upperInclusive2;
            }
            else if (i2.upperBound2.Equals((object)i1.upperBound2))
            {
                interval.upperBound2 = i2.upperBound2;
                interval.upperInclusive2 = i2.upperInclusive2 && i1.upperInclusive2;
            }
            else
            {
                interval.upperBound2 = i1.upperBound2;
                interval.upperInclusive2 = i1.upperInclusive2;
            }
            // Crossed bounds, or a single point with an open end, collapse to EmptyInterval.
            if (interval.upperBound2.CompareTo((object)interval.lowerBound2) < 0 || interval.upperBound2.Equals((object)interval.lowerBound2) && (!interval.upperInclusive2 || !interval.lowerInclusive2))
                return Interval<T>.EmptyInterval;
            return interval;
        }
        /// <summary>
        /// Сравнивает интервалы на отсутствии различий между ними
        /// </summary>
        /// <param name="i1">Первый аргумент</param>
        /// <param name="i2">Второй аргумент</param>
        /// <returns>true - различий нет</returns>
        public static bool operator ==(Interval<T> i1, Interval<T> i2)
        {
            // There is no infinity handling here. Bounds and both flags must match exactly, and
            // all empty intervals are equal to each other.
            if (i1.IsEmpty())
                return i2.IsEmpty();
            if (i2.IsEmpty())
                return false;
            return i1.upperInclusive2 == i2.upperInclusive2 && i1.lowerInclusive2 == i2.lowerInclusive2 && (i1.lowerBound2.Equals((object)i2.lowerBound2) && i1.upperBound2.Equals((object)i2.upperBound2));
        }
        /// <summary>
        /// Сравнивает интервалы на наличии различий между ними
        /// </summary>
        /// <param name="i1">Первый аргумент</param>
        /// <param name="i2">Второй аргумент</param>
        /// <returns>true - есть различия</returns>
        public static bool operator !=(Interval<T> i1, Interval<T> i2)
        { return !(i1 == i2); }

        /// <summary>
        /// Сравнивает объекты на идентичность
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Interval<T>))
                return false;
            return this == (Interval<T>)obj;
        }

        /// <summary>
        /// Конвертирует экзепляр в строковое представление
        /// </summary>
        /// <returns>Строковое представление экземпляра</returns>
        public override string ToString()
        {
            if (IsEmpty())
                return "[X - Empty Interval - X]";
            StringBuilder str = new StringBuilder();
            // Brackets follow the flags alone, since T carries no notion of infinity.
            if (!lowerInclusive2)
                str.Append('(');
            else
                str.Append('[');
            // Bounds are printed through their own ToString.
            str.Append((object)lowerBound2);
            str.Append(" , ");
            str.Append((object)upperBound2);
            if (!upperInclusive2)
                str.Append(')');
            else
                str.Append(']');
            return str.ToString();
        }
        /// <summary>
        /// Вычисляет хэш - код для экземпляра
        /// </summary>
        /// <returns>32х битный хэш - код</returns>
        public override int GetHashCode()
        {
            // The hash relies on T's ToString giving the same text for bounds that Equals treats
            // as equal.
            return this.ToString().GetHashCode();
        }
    }
}
