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
        private bool lowerInclusive;
        /// <summary>
        /// Правая граница (включена ли в интервал?)
        /// </summary>
        private bool upperInclusive;
        /// <summary>
        /// Левая граница интервала
        /// </summary>
        private T lowerBound;
        /// <summary>
        /// Правая граница интервала
        /// </summary>
        private T upperBound;

        /// <summary>
        /// Инициализирует экземпляр интервала
        /// </summary>
        /// <param name="lowerBound">Левая граница</param>
        /// <param name="lowerBoundInclusive">Левая граница включена в интервал?</param>
        /// <param name="upperBound">Правая граница</param>
        /// <param name="upperBoundInclusive">Правая граница включена в интервал?</param>
        public Interval(T lowerBound, bool lowerBoundInclusive, T upperBound, bool upperBoundInclusive)
        {
            this.lowerBound = lowerBound;
            lowerInclusive = lowerBoundInclusive;
            this.upperBound = upperBound;
            upperInclusive = upperBoundInclusive;
        }
        /// <summary>
        /// Левая граница включена?
        /// </summary>
        public bool LowerBoundInclusive
        {
            get { return lowerInclusive; }
            set { lowerInclusive = value; }
        }
        /// <summary>
        /// Правая граница включена?
        /// </summary>
        public bool UpperBoundInclusive
        {
            get { return upperInclusive; }
            set { upperInclusive = value; }
        }
        /// <summary>
        /// Левая граница
        /// </summary>
        public T LowerBound
        {
            get { return lowerBound; }
            set { lowerBound = value; }
        }
        /// <summary>
        /// Правая граница
        /// </summary>
        public T UpperBound
        {
            get { return upperBound; }
            set { upperBound = value; }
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
            if (!object.Equals(this.upperBound, this.lowerBound))
                return false;
            if (!this.upperInclusive)
                return true;
            return !this.lowerInclusive;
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
            if (i2.lowerBound.CompareTo(i1.lowerBound) > 0)
            {
                interval.lowerBound = i2.lowerBound;
                interval.lowerInclusive = i2.lowerInclusive;
            }
            else if (i2.lowerBound.Equals(i1.lowerBound))
            {
                interval.lowerBound = i2.lowerBound;
                interval.lowerInclusive = i2.lowerInclusive && i1.lowerInclusive;
            }
            else
            {
                interval.lowerBound = i1.lowerBound;
                interval.lowerInclusive = i1.lowerInclusive;
            }

            if (i2.upperBound.CompareTo(i1.upperBound) < 0)
            {
                interval.upperBound = i2.upperBound;
                interval.upperInclusive = i2.upperInclusive;
            }
            else if (i2.upperBound.Equals(i1.upperBound))
            {
                interval.upperBound = i2.upperBound;
                interval.upperInclusive = i2.upperInclusive && i1.upperInclusive;
            }
            else
            {
                interval.upperBound = i1.upperBound;
                interval.upperInclusive = i1.upperInclusive;
            }
            // Crossed bounds, or a single point with an open end, collapse to EmptyInterval.
            if (interval.upperBound.CompareTo(interval.lowerBound) < 0 || interval.upperBound.Equals(interval.lowerBound) && (!interval.upperInclusive || !interval.lowerInclusive))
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
            return i1.upperInclusive == i2.upperInclusive && i1.lowerInclusive == i2.lowerInclusive && (i1.lowerBound.Equals(i2.lowerBound) && i1.upperBound.Equals(i2.upperBound));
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
            if (!lowerInclusive)
                str.Append('(');
            else
                str.Append('[');
            // Bounds are printed through their own ToString.
            str.Append(lowerBound);
            str.Append(" , ");
            str.Append(upperBound);
            if (!upperInclusive)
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
