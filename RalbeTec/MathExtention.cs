using System;
using System.Collections.Generic;

namespace RalbeTec
{
    public static class MathExtention
    {
        /// <summary>
        /// Функция Sin(x) / x
        /// </summary>
        /// <param name="value">Аргумент функции</param>
        /// <returns>Sin(value) / value; 1 - при значении, близком к нулю</returns>
        public static double Sgn(double value)
        {
            // Only 0 and ±double.Epsilon pass this test. There sin(x)/x is taken as its limit 1
            // instead of 0/0 = NaN.
            if (Math.Abs(value) <= double.Epsilon)
                return 1.0;
            return Math.Sin(value) / value;
        }
        /// <summary>
        /// Числитель дроби с числителем - значением, а знаменателяем - значением, возведённым в степень, и факториалом этой степени
        /// </summary>
        /// <param name="value">Значение в числителе и знаменателе</param>
        /// <param name="degree">Степень знаменателя</param>
        /// <returns><see cref="value"/> ** <see cref="degree"/> / <see cref="degree"/>!</returns>
        public static double PowerOverFactorial(double value, int degree)
        {
            if (degree < 0)
                throw new ArgumentOutOfRangeException("degree", "Cannot be below zero");
            if (degree == 0)
                return 1.0;
            // Each step multiplies by value/degree, so x^n and n! are never formed separately.
            // Recursion depth equals degree. Example: value 2, degree 3 gives 2/1 · 2/2 · 2/3 =
            // 4/3.
            return PowerOverFactorial(value, degree - 1) * (value / (double)degree);
        }

        /// <summary>
        /// Вычисляет <code>1 - Cos(<see cref="value"/>)</code>
        /// </summary>
        /// <param name="value">Аргумент косинуса</param>
        /// <returns>1 - (E^(jx) + E^(-jx))/2</returns>
        public static double OneMinusCos(double value)
        {
            double result = (1 - Math.Cos(value));

            // Above 1e-5 the direct difference is used. Below it, 1 − cos(x) loses most digits to
            // cancellation, so the series is used instead.
            if (result > 1e-5)
                return result;
            // Brings value into [−2π, 2π] so the series terms stay small.
            if (value > (2 * Math.PI) || value < (2 * -Math.PI))
                value %= 2 * Math.PI;

            List<double> res = new List<double>();
            bool positive = true;
            double denumenator = 1.0;
            int i = 1;
            // The loop stops once a term is at most double.Epsilon. For x = 0 the first term is
            // already 0.
            do
            {
                // Operands are evaluated left to right, so the first pass divides by 1·2 and the
                // next by 3·4. This gives x²/2!, x⁴/4!, x⁶/6! with alternating signs. For x =
                // 0.001 the first term is 5e-7.
                denumenator *= value * value / (double)(i++) / (double)(i++);
                res.Add((positive)? denumenator : -denumenator);
                positive = !positive;
            } while (denumenator > double.Epsilon);

            result = 0.0;
            // Summed from the smallest term upward to limit rounding error.
            for (int j = res.Count - 1; j >= 0; j--)
                result += res[j];
            return result;
        }
    }
}
