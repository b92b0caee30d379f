/*
 * Provides several groups of numeric helpers. Interval<T> is a value type for intervals with open
 * or closed ends; it supports intersection and an equality under which every empty interval counts
 * as the same. MinRangeInterval keeps a chain of IntervalSection linear pieces over indices 0 to
 * 1, and each CombineRange call lowers that chain to its pointwise minimum with a new straight
 * line. MathExtention adds sin(x)/x, x^n/n! and an accurate 1 − cos x, and Quadratics chooses
 * between the textbook root formula and an iteration for a tiny leading coefficient.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace RalbeTec
{
    #region Интервал
    /***************************************/
    /*           Интервал общего вида      */
    /***************************************/
    public struct Interval<T> where T : IComparable
    {
        /// <summary>
        /// Never assigned, so it holds default bounds with both ends exclusive; IsEmpty reports it
        /// empty because its bounds are equal and an end is open.
        /// </summary>
        public static Interval<T> EmptyInterval;

        private bool lowerInclusive2;
        private bool upperInclusive2;
        private T lowerBound;
        private T upperBound;

        public Interval(T lowerBound, bool lowerBoundInclusive, T upperBound, bool upperBoundInclusive)
        {
            this.lowerBound = lowerBound;
            lowerInclusive2 = lowerBoundInclusive;
            this.upperBound = upperBound;
            upperInclusive2 = upperBoundInclusive;
        }

        public bool LowerBoundInclusive { get { return lowerInclusive2; } set { lowerInclusive2 = value; } }
        public bool UpperBoundInclusive { get { return upperInclusive2; } set { upperInclusive2 = value; } }
        public T LowerBound { get { return lowerBound; } set { lowerBound = value; } }
        public T UpperBound { get { return upperBound; } set { upperBound = value; } }

        /// <summary>
        /// Only equal bounds are examined: (3; 3] and [3; 3) are empty, while [3; 3] is a single
        /// point and is not.
        /// </summary>
        public bool IsEmpty()
        {
            if (object.Equals(upperBound, lowerBound))
                if (!upperInclusive2)
                    return true;
                else
                    return !lowerInclusive2;
            else
                return false;
        }

        /// <summary>
        /// Intersection takes the greater lower bound and the smaller upper bound, each keeping the
        /// inclusivity of the interval it came from; on a tie a bound is closed only if both are
        /// closed. Example: [1; 5) &amp; (3; 7] gives (3; 5).
        /// </summary>
        public static Interval<T> operator &(Interval<T> i1, Interval<T> i2)
        {
            if (i1.IsEmpty() || i2.IsEmpty())
                return EmptyInterval;

            Interval<T> result = new Interval<T>();
            if (i2.LowerBound.CompareTo(i1.LowerBound) > 0)
            {
                result.LowerBound = i2.LowerBound;
                result.LowerBoundInclusive = i2.LowerBoundInclusive;
            }
            else if (i2.LowerBound.Equals(i1.LowerBound))
            {
                result.LowerBound = i2.LowerBound;
                result.LowerBoundInclusive = i2.LowerBoundInclusive && i1.LowerBoundInclusive;
            }
            else
            {
                result.LowerBound = i1.LowerBound;
                result.LowerBoundInclusive = i1.LowerBoundInclusive;
            }

            if (i2.UpperBound.CompareTo(i1.UpperBound) < 0)
            {
                result.UpperBound = i2.UpperBound;
                result.UpperBoundInclusive = i2.UpperBoundInclusive;
            }
            else if (i2.UpperBound.Equals(i1.UpperBound))
            {
                result.UpperBound = i2.UpperBound;
                result.UpperBoundInclusive = i2.UpperBoundInclusive && i1.UpperBoundInclusive;
            }
            else
            {
                result.UpperBound = i1.UpperBound;
                result.UpperBoundInclusive = i1.UpperBoundInclusive;
            }

            // Crossed bounds, or a single point with an open end, mean there is no overlap, so the
            // shared empty value is returned; [1; 3] & [3; 5] yields [3; 3], which is kept.
            if (result.UpperBound.CompareTo(result.LowerBound) < 0 ||
                result.UpperBound.Equals(result.LowerBound) && (!result.UpperBoundInclusive || !result.LowerBoundInclusive))
            {
                return EmptyInterval;
            }

            return result;
        }

        /// <summary>
        /// All empty intervals compare equal whatever their stored bounds; otherwise both bounds
        /// and both inclusivity flags must match.
        /// </summary>
        public static bool operator ==(Interval<T> i1, Interval<T> i2)
        {
            if (i1.IsEmpty())
                return i2.IsEmpty();
            if (i2.IsEmpty())
                return false;
            return i1.upperInclusive2 == i2.upperInclusive2 && i1.lowerInclusive2 == i2.lowerInclusive2
                && i1.lowerBound.Equals(i2.lowerBound) && i1.upperBound.Equals(i2.upperBound);
        }

        public static bool operator !=(Interval<T> i1, Interval<T> i2)
        {
            return !(i1 == i2);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Interval<T>))
                return false;
            return this == (Interval<T>)obj;
        }

        /// <summary>
        /// Uses square brackets for closed ends and parentheses for open ones, for example [1; 5).
        /// </summary>
        public override string ToString()
        {
            if (IsEmpty())
                return "empty";
            StringBuilder sb = new StringBuilder();
            if (!LowerBoundInclusive)
                sb.Append('(');
            else
                sb.Append('[');
            sb.Append(LowerBound);
            sb.Append("; ");
            sb.Append(UpperBound);
            if (!UpperBoundInclusive)
                sb.Append(')');
            else
                sb.Append(']');
            return sb.ToString();
        }

        /// <summary>
        /// Hashing the text form keeps equal intervals on equal hashes, because every empty
        /// interval prints as the same word.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }
    }
    #endregion

    #region Интервал конусной оболочки
    /********************************************/
    /*           Интервал конусной оболочки     */
    /********************************************/
    public class IntervalSection
    {
        /// <summary>
        /// A default section spans index 0 to 1 at value +∞, so a fresh MinRangeInterval starts
        /// above any finite line.
        /// </summary>
        private double _startIndex = 0.0;
        private double _startValue = double.PositiveInfinity;
        private double _endIndex = 1.0;
        private double _endValue = double.PositiveInfinity;

        public IntervalSection() { }

        public double StartIndex { get { return _startIndex; } set { _startIndex = value; } }
        public double StartValue { get { return _startValue; } set { _startValue = value; } }
        public double EndIndex { get { return _endIndex; } set { _endIndex = value; } }
        public double EndValue { get { return _endValue; } set { _endValue = value; } }

        public override string ToString()
        {
            return "Edge(" + _startIndex + ": " + _startValue + ", " + _endIndex + ": " + _endValue + ")";
        }
    }
    #endregion

    #region Расширение математической библиотеки
    /*************************************/
    /*           Дополнительные функции  */
    /*************************************/
    public static class MathExtention
    {
        #region Дополнительные тригонометрические функции
        /// <summary>
        /// Returns sin(x)/x, and uses the limit 1 when |x| is at most double.Epsilon, the smallest
        /// positive double, to avoid 0/0.
        /// </summary>
        public static double Sgn(double value)
        {
            if (Math.Abs(value) <= double.Epsilon)
                return 1;
            else
                return Math.Sin(value) / value;
        }

        /// <summary>
        /// Computes x^n / n! by recursively multiplying n factors x/k, so the large power and the
        /// factorial are never formed separately. Example: x = 2, n = 3 gives 2 · 2/2 · 2/3 = 4/3.
        /// The recursion depth equals degree.
        /// </summary>
        public static double PowerOverFactorial(double value, int degree)
        {
            if (degree < 0)
                throw new ArgumentOutOfRangeException("degree", "Степень должна быть неотрицательным целым числом");
            if (degree == 0)
                return 1.0;
            else
                return PowerOverFactorial(value, degree - 1) * (value / degree);
        }

        /// <summary>
        /// Отсутствующая в главной библиотеке Math функция 1 - cos(x).
        /// При малых значениях аргумента подробно учитывает слагаемые более высокого порядка, нежели выделение множителя 2 * sin^2(x/2).
        /// Также относительная точность увеличивается за счет распределения окончательного результата из малых и больших элементов.
        /// Для вычисления тригонометрии от больших значений аргумента используется приведение к меньшим значениям на отрезке [ -2pi, 2pi ].
        /// Хотя можно было бы уменьшить еще до [ -pi, pi ], т.к. 1 - cos(x ± 2pi) = 1 - cos(x), но точность выиграет незначительно.
        /// </summary>
        /// <param name="value">Аргумент функции</param>
        /// <returns>1 - cos(value)</returns>
        public static double OneMinusCos(double value)
        {

            // The direct difference is used when it exceeds 1e-5, where the cancellation in 1 −
            // cos x costs little relative accuracy.
            double cosVal = 1.0 - Math.Cos(value);
            if (cosVal > 1e-5)
                return cosVal;

            if (value > Math.PI * 2.0 || value < -Math.PI * 2.0)
                value %= 2.0 * Math.PI;

            List<double> terms = new List<double>();
            double high = 1.0;
            bool positive = true;
            int x = 0;

            // Builds the Taylor terms x²/2!, −x⁴/4!, and so on; each pass divides by the next two
            // integers, so x counts 1 and 2 on the first pass. The loop ends once a term is no
            // larger than double.Epsilon, and for x = 0 the single term is 0.
            do
            {
                high *= value * value / ++x / ++x;
                terms.Add(positive ? high : -high);
                positive = !positive;
            }
            while (high > double.Epsilon);

            cosVal = 0.0;
            // Adding from the last and smallest term up to the largest limits rounding loss.
            for (int si = terms.Count - 1; si >= 0; si--) cosVal += terms[si];
            return cosVal;
        }
        #endregion
    }
    #endregion

    #region Донафоры
    /// <summary>
    /// Keeps a piecewise-linear function over index 0 to 1 as ordered, adjacent IntervalSection
    /// pieces, each running from its start point to its end point; it begins as one piece at +∞.
    /// </summary>
    public class MinRangeInterval
    {
        private List<IntervalSection> _intervals;

        public MinRangeInterval()
        {
            _intervals = new List<IntervalSection>();
            _intervals.Add(new IntervalSection());
        }

        /// <summary>
        /// Returns the live list, so changes a caller makes affect later CombineRange calls.
        /// </summary>
        public List<IntervalSection> Pattern { get { return _intervals; } }

        /// <summary>
        /// Lowers the stored function to the pointwise minimum of itself and the line from value
        /// start at index 0 to value end at index 1. Each section adds entries to two parallel
        /// lists: _insert holds the kept or split piece, and the matching _remove entry is null to
        /// keep that piece or a piece of the new line to use in its place.
        /// </summary>
        public void CombineRange(double start, double end)
        {
            IntervalSection edge = null;
            List<IntervalSection> _insert = new List<IntervalSection>();
            List<IntervalSection> _remove = new List<IntervalSection>();
            // The line value at each section's start is taken from the previous section's end,
            // which relies on the sections being adjacent and the first one starting at index 0.
            double autoLeft = start;
            foreach (IntervalSection edge0 in _intervals)
            {
                edge = edge0;
                double left = autoLeft;
                // Line value at this section's end by linear interpolation; index 1 uses end
                // exactly, so no rounding creeps in there.
                double curValue = edge.EndIndex == 1.0 ? end : start * (1.0 - edge.EndIndex) + end * edge.EndIndex;
                autoLeft = curValue;

                // The section starts below the line: it is kept whole if it also ends at or below
                // the line; otherwise it crosses the line and only the part after the crossing is
                // replaced.
                if (edge.StartValue < left)
                {
                    if (edge.EndValue <= curValue)
                    {
                        _insert.Add(edge);
                        _remove.Add(null);
                        continue;
                    }

                    double selfLength = edge.EndValue - edge.StartValue;
                    double addLength = curValue - left;
                    double index2 = edge.EndIndex - edge.StartIndex;
                    double value2 = (edge.StartValue - left) * index2 / (addLength - selfLength);

                    double _index1 = edge.StartIndex + value2;
                    double _value1 = left + value2 * addLength / index2;
                    var result21 = new IntervalSection();
                    result21.StartIndex = edge.StartIndex;
                    result21.StartValue = edge.StartValue;
                    result21.EndIndex = _index1;
                    result21.EndValue = _value1;
                    _insert.Add(result21);
                    var result22 = new IntervalSection();
                    result22.StartIndex = _index1;
                    result22.StartValue = _value1;
                    result22.EndIndex = edge.EndIndex;
                    result22.EndValue = edge.EndValue;
                    _insert.Add(result22);
                    _remove.Add(null);
                    var result3 = new IntervalSection();
                    result3.StartIndex = _index1;
                    result3.StartValue = _value1;
                    result3.EndIndex = edge.EndIndex;
                    result3.EndValue = curValue;
                    _remove.Add(result3);
                }
                else
                {
                    // When the section starts on the line, it is kept if it ends below the line;
                    // otherwise the line replaces it over its whole span.
                    if (edge.StartValue == left)
                    {
                        if (edge.EndValue < curValue)
                        {
                            _insert.Add(edge);
                            _remove.Add(null);
                        }
                        else
                        {
                            _insert.Add(edge);
                            var result3 = new IntervalSection();
                            result3.StartIndex = edge.StartIndex;
                            result3.StartValue = left;
                            result3.EndIndex = edge.EndIndex;
                            result3.EndValue = curValue;
                            _remove.Add(result3);
                        }
                        continue;
                    }
                    // The section starts above the line but ends below it: the line replaces the
                    // part before the crossing, and the rest of the section is kept.
                    if (edge.EndValue < curValue)
                    {
                        double selfLength = edge.EndValue - edge.StartValue;
                        double addLength = curValue - left;
                        double index2 = edge.EndIndex - edge.StartIndex;
                        double value2 = (edge.StartValue - left) * index2 / (addLength - selfLength);

                        double _index1 = edge.StartIndex + value2;
                        double _value1 = left + value2 * addLength / index2;
                        var result21 = new IntervalSection();
                        result21.StartIndex = edge.StartIndex;
                        result21.StartValue = edge.StartValue;
                        result21.EndIndex = _index1;
                        result21.EndValue = _value1;
                        _insert.Add(result21);
                        var result22 = new IntervalSection();
                        result22.StartIndex = _index1;
                        result22.StartValue = _value1;
                        result22.EndIndex = edge.EndIndex;
                        result22.EndValue = edge.EndValue;
                        _insert.Add(result22);
                        var result3 = new IntervalSection();
                        result3.StartIndex = edge.StartIndex;
                        result3.StartValue = left;
                        result3.EndIndex = _index1;
                        result3.EndValue = _value1;
                        _remove.Add(result3);
                        _remove.Add(null);
                    }
                    else
                    {
                        // The section lies at or above the line throughout, so the line replaces
                        // all of it; this is what happens to the initial +∞ section.
                        _insert.Add(edge);
                        var result3 = new IntervalSection();
                        result3.StartIndex = edge.StartIndex;
                        result3.StartValue = left;
                        result3.EndIndex = edge.EndIndex;
                        result3.EndValue = curValue;
                        _remove.Add(result3);
                    }
                }
            }

            // Rebuild: runs of kept pieces are copied as they are, and each run of consecutive
            // replacements, all lying on the same line, is merged into one section from the first
            // piece's start to the last piece's end.
            _intervals.Clear();
            while (_insert.Count > 0)
            {
                while (_insert.Count > 0 && _remove[0] == null)
                {
                    _intervals.Add(_insert[0]);
                    _insert.RemoveAt(0);
                    _remove.RemoveAt(0);
                }

                int glueCount = 0;
                for (; glueCount < _remove.Count; glueCount++)
                    if (_remove[glueCount] == null)
                        break;
                if (glueCount > 0)
                {
                    var result = new IntervalSection();
                    result.StartIndex = _remove[0].StartIndex;
                    result.StartValue = _remove[0].StartValue;
                    result.EndIndex = _remove[glueCount - 1].EndIndex;
                    result.EndValue = _remove[glueCount - 1].EndValue;
                    _intervals.Add(result);

                    _insert.RemoveRange(0, glueCount);
                    _remove.RemoveRange(0, glueCount);
                }
            }
            // Drops zero-width sections, which arise when a crossing falls exactly on a section
            // end.
            for (int s = _intervals.Count - 1; s >= 0; s--)
                if (_intervals[s].StartIndex == _intervals[s].EndIndex)
                    _intervals.RemoveAt(s);
        }
    }
    #endregion

    #region Решение квадратных уравнений
    /*************************************/
    /*           Решение квадратных      */
    /*               уравнений           */
    /*************************************/
    public static class Quadratics
    {
        /// <summary>
        /// Аналитическое решение квадратного уравнения финсуне 1
        /// </summary>
        /// <param name="a">Коэффициент при x^2</param>
        /// <param name="b">Коэффициент при x</param>
        /// <param name="c">Свободный член</param>
        /// <returns>(-b + Sqrt(D))/(2*a)</returns>
        public static double SimpleSolution1(double a, double b, double c) { return ((-b + Math.Sqrt(b * b - 4 * a * c)) / 2 / a); }
		
        /// <summary>
        /// Аналитическое решение квадратного уравнения финсуне 2
        /// </summary>
        /// <param name="a">Коэффициент при x^2</param>
        /// <param name="b">Коэффициент при x</param>
        /// <param name="c">Свободный член</param>
        /// <returns>(-b - Sqrt(D))/(2*a)</returns>
        public static double SimpleSolution2(double a, double b, double c) { return ((-b - Math.Sqrt(b * b - 4 * a * c)) / 2 / a); }
        
        /// <summary>
        /// Формула, полученная из нормированного уравнения |x|+bx+c=0, где 0 &lt;= |c| &lt;= 1; |b| >= 2.
        /// </summary>
        /// <param name="a">Коэффициент при x^2</param>
        /// <param name="b">Коэффициент при x</param>
        /// <param name="c">Свободный член</param>
        /// <returns>-(c + x^2)/b, где x далее представлено выражением</returns>
        public static double SmallCoefficientEqn(double a, double b, double c)
        {
            // Negating all three coefficients keeps the same roots and makes a positive, so the
            // square root of a below is defined.
            if (a < 0.0) return SmallCoefficientEqn(-a, -b, -c);
            // lastX is 2c√a/b and stays fixed. curX iterates y ← (lastX + y√a/(2b))² until a step
            // leaves it exactly unchanged. With a = 1 the fixed point is y = 4x², so the return is
            // x = -(c + x²)/b. Example: a = 1, b = 10, c = 1 settles near 0.0409 and gives
            // -0.10102.
            double curX, lastX = 2.0 * c * Math.Sqrt(a) / b; curX = lastX;
            double ddX1;
            // ddX1 keeps the previous value; the loop ends only when one step reproduces it
            // exactly.
            do {
                ddX1 = curX;
                curX = lastX + curX * Math.Sqrt(a) / 2.0 / b;
                curX *= curX;
            } while (curX != ddX1);
            return -(c + curX / 4.0) / b;
        }
        
        /// <summary>
        /// Автоматический выбор решения: через SmallCoefficientEqn или SimpleSolution1
        /// </summary>
        public static double AutoSolution1(double a, double b, double c)
        {
            // For b > 0 and a tiny beside b, −b + √D subtracts two nearly equal numbers and loses
            // digits, so the iteration is used if its guard holds. pf is 1 ± 1/b, taking the sign
            // of a, and the guard asks |2c√|a|/b| · pf² < 1. Example: a = 1e-9, b = 1, c = 1 gives
            // pf = 2 and a value of about 2.5e-4, so the iteration runs.
            if (b > 0.0 && Math.Abs(a / b) < 1e-7)
            {
                double pf = 1.0 + (a < 0 ? -1.0 : 1.0) / b;
                if (a < 0 ? Math.Abs(2 * c * Math.Sqrt(-a) / b) * pf * pf < 1.0 : Math.Abs(2 * c * Math.Sqrt(a) / b) * pf * pf < 1.0)
                    return SmallCoefficientEqn(a, b, c);
            }
            // In every other case, including every b ≤ 0, the textbook formula is used.
            return SimpleSolution1(a, b, c);
        }

        /// <summary>
        /// Автоматический выбор решения: через SmallCoefficientEqn или SimpleSolution2
        /// </summary>
        public static double AutoSolution2(double a, double b, double c)
        {
            // Mirror of AutoSolution1: for b < 0 the cancellation falls on −b − √D, so the same
            // guard decides between the iteration and SimpleSolution2.
            if (b < 0.0 && Math.Abs(a / b) < 1e-7)
            {
                double pf = 1.0 + (a < 0 ? -1.0 : 1.0) / b;
                if (a < 0 ? Math.Abs(2 * c * Math.Sqrt(-a) / b) * pf * pf < 1.0 : Math.Abs(2 * c * Math.Sqrt(a) / b) * pf * pf < 1.0)
                    return SmallCoefficientEqn(a, b, c);
            }
            return SimpleSolution2(a, b, c);
        }
    }
    #endregion
}
