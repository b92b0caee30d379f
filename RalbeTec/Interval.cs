using System.Linq;
using System.Text;

namespace RalbeTec
{
    /// <summary>
    /// Математический числовой интервал
    /// </summary>
    public struct Interval
    {
        /// <summary>
        /// Пустой интервал
        /// </summary>
        public static Interval EmptyInterval;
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
        private double lowerBound;
        /// <summary>
        /// Правая граница интервала
        /// </summary>
        private double upperBound;

        /// <summary>
        /// Инициализирует экземпляр интервала
        /// </summary>
        /// <param name="lowerBound">Левая граница</param>
        /// <param name="lowerBoundInclusive">Левая граница включена в интервал?</param>
        /// <param name="upperBound">Правая граница</param>
        /// <param name="upperBoundInclusive">Правая граница включена в интервал?</param>
        public Interval(double lowerBound, bool lowerBoundInclusive, double upperBound, bool upperBoundInclusive)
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
        public double LowerBound
        {
            get { return lowerBound; }
            set { lowerBound = value; }
        }
        /// <summary>
        /// Правая граница
        /// </summary>
        public double UpperBound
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
            // Empty only when both bounds are equal and at least one end is open. So [2, 2] holds
            // one point, while [2, 2) and (2, 2] hold none. default(Interval), and so
            // EmptyInterval, has bounds 0 and 0 with both ends open, and therefore counts as
            // empty.
            if (this.upperBound != this.lowerBound)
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
        public static Interval operator &(Interval i1, Interval i2)
        {
            // Any empty operand gives EmptyInterval, whatever bounds it stores.
            if (i1.IsEmpty() || i2.IsEmpty())
                return EmptyInterval;
            Interval interval = new Interval();
            // The larger lower bound wins. On a tie the end is included only if both operands
            // include it. Example: [1, 5] & (3, 7] gives (3, 5], and [1, 5] & (1, 2] gives (1, 2].
            if (i2.lowerBound > i1.lowerBound)
            {
                interval.lowerBound = i2.lowerBound;
                interval.lowerInclusive = i2.lowerInclusive;
            }
            else if (i2.lowerBound == i1.lowerBound)
            {
                interval.lowerBound = i2.lowerBound;
                interval.lowerInclusive = i2.lowerInclusive && i1.lowerInclusive;
            }
            else
            {
                interval.lowerBound = i1.lowerBound;
                interval.lowerInclusive = i1.lowerInclusive;
            }

            // Mirror of the lower bound: the smaller upper bound wins, and a shared upper bound
            // stays closed only if it is closed in both.
            if (i2.upperBound < i1.upperBound)
            {
                interval.upperBound = i2.upperBound;
                interval.upperInclusive = i2.upperInclusive;
            }
            else if (i2.upperBound == i1.upperBound)
            {
                interval.upperBound = i2.upperBound;
                interval.upperInclusive = i2.upperInclusive && i1.upperInclusive;
            }
            else
            {
                interval.upperBound = i1.upperBound;
                interval.upperInclusive = i1.upperInclusive;
            }
            // Disjoint operands leave upper below lower. Touching ones such as [1, 2) & [2, 3]
            // leave one open point. Both collapse to EmptyInterval, so callers can rely on
            // IsEmpty.
            if (interval.upperBound < interval.lowerBound || interval.upperBound == interval.lowerBound && (!interval.upperInclusive || !interval.lowerInclusive))
                return EmptyInterval;
            return interval;
        }
        /// <summary>
        /// Сравнивает интервалы на отсутствии различий между ними
        /// </summary>
        /// <param name="i1">Первый аргумент</param>
        /// <param name="i2">Второй аргумент</param>
        /// <returns>true - различий нет</returns>
        public static bool operator ==(Interval i1, Interval i2)
        {
            // All empty intervals are equal to each other, regardless of their stored bounds and
            // flags.
            if (i1.IsEmpty())
                return i2.IsEmpty();
            if (i2.IsEmpty())
                return false;
            // An infinite end has no inclusion meaning, so its flag is ignored: [0, +∞] equals [0,
            // +∞).
            if (double.IsPositiveInfinity(i1.upperBound))
            {
                if (!double.IsPositiveInfinity(i2.upperBound))
                    return false;
                return double.IsNegativeInfinity(i1.lowerBound) && double.IsNegativeInfinity(i2.lowerBound) || i1.lowerBound == i2.lowerBound && i1.lowerInclusive == i2.lowerInclusive;
            }
            if (double.IsPositiveInfinity(i2.upperBound))
                return false;
            // Likewise for a lower bound of −∞: (−∞, 5] equals [−∞, 5] when the upper ends match.
            if (double.IsNegativeInfinity(i1.lowerBound))
            {
                if (!double.IsNegativeInfinity(i2.lowerBound))
                    return false;
                return double.IsPositiveInfinity(i1.upperBound) && double.IsPositiveInfinity(i2.upperBound) || i1.upperBound == i2.upperBound && i1.upperInclusive == i2.upperInclusive;
            }
            if (double.IsNegativeInfinity(i2.lowerBound))
                return false;
            // With finite bounds, intervals are equal only when both bounds and both flags match
            // exactly.
            return i1.upperInclusive == i2.upperInclusive && i1.lowerInclusive == i2.lowerInclusive && (i1.lowerBound == i2.lowerBound && i1.upperBound == i2.upperBound);
        }
        /// <summary>
        /// Сравнивает интервалы на наличии различий между ними
        /// </summary>
        /// <param name="i1">Первый аргумент</param>
        /// <param name="i2">Второй аргумент</param>
        /// <returns>true - есть различия</returns>
        public static bool operator !=(Interval i1, Interval i2)
        { return !(i1 == i2); }

        /// <summary>
        /// Сравнивает объекты на идентичность
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Interval))
                return false;
            return this == (Interval)obj;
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
            // An infinite end is always printed with a parenthesis, matching how == ignores its
            // flag.
            if (!lowerInclusive || double.IsInfinity(lowerBound))
                str.Append('(');
            else
                str.Append('[');
            // StringBuilder formats doubles with the current culture, so the text can differ
            // between machines.
            str.Append(lowerBound);
            str.Append(" , ");
            str.Append(upperBound);
            if (!upperInclusive || double.IsInfinity(upperBound))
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
            // ToString folds together the same cases that == treats as equal (every empty
            // interval, the flag on an infinite end). So intervals that compare equal get the same
            // hash.
            return this.ToString().GetHashCode();
        }
    }
}
