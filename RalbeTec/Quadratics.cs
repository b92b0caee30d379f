using System;

namespace RalbeTec
{
    /// <summary>
    /// Contains static methods for solving quadratic equations with good accuracy 
    /// over a full range of values of a and b.
    /// </summary>
    public static class Quadratics
    {
        /// <summary>
        /// Returns the root (-b + sqrt(b^2 - 4ac)) / 2a of the quadratic.
        /// </summary>
        /// <param name="a">The x^2 coefficient</param>
        /// <param name="b">The x coefficient</param>
        /// <param name="c">The constant</param>
        /// <returns>The resulting value of a quadratic</returns>
        public static double SimpleSolution1(double a, double b, double c)
        {
            // With b > 0 and small a this subtracts two nearly equal numbers and loses digits. For
            // example, a = 1e-10, b = 1, c = 1 gives -1 + (1 - 2e-10).
            return (-b + Math.Sqrt(b * b - 4.0 * a * c)) / 2.0 / a;
        }

        /// <summary>
        /// Returns the root (-b - sqrt(b^2 - 4ac)) / 2a of the quadratic.
        /// </summary>
        /// <param name="a">The x^2 coefficient</param>
        /// <param name="b">The x coefficient</param>
        /// <param name="c">The constant</param>
        /// <returns>The resulting value of a quadratic</returns>
        public static double SimpleSolution2(double a, double b, double c)
        {
            return (-b - Math.Sqrt(b * b - 4.0 * a * c)) / 2.0 / a;
        }

        /// <summary>
        /// An iterative solution of the quadratic, intended for a small coefficient a.
        /// A negative a is handled by negating all coefficients.
        /// </summary>
        /// <param name="a">The x^2 coefficient</param>
        /// <param name="b">The x coefficient</param>
        /// <param name="c">The constant</param>
        /// <returns>The resulting value of a quadratic</returns>
        public static double SmallCoefficientEqn(double a, double b, double c)
        {
            double alpha, alpha_last, alpha_start;
            // Negating all three coefficients leaves the roots unchanged, so the iteration below
            // only ever sees a >= 0 and Math.Sqrt(a) stays real.
            if (a < 0.0)
                return SmallCoefficientEqn(-a, -b, -c);
            // For a = 0 the start value and every iterate are 0, so the loop stops after one pass
            // and the result is the linear root -c/b.
            alpha_start = alpha = 2.0 * c * Math.Sqrt(a) / b;
            do
            {
                alpha_last = alpha;
                alpha = alpha_start + Math.Sqrt(a) * alpha / 2.0 / b;
                alpha *= alpha;
            }
            while (alpha != alpha_last);
            return -(c + alpha / 4.0) / b;
        }

        /// <summary>
        /// Uses SmallCoefficientEqn when b is positive, a is small compared to b
        /// and the scaled starting term is below 1; otherwise uses SimpleSolution1.
        /// </summary>
        /// <param name="a">The x^2 coefficient</param>
        /// <param name="b">The x coefficient</param>
        /// <param name="c">The constant</param>
        /// <returns>The resulting value of a quadratic</returns>
        public static double AutoSolution1(double a, double b, double c)
        {
            // The && short-circuits, so a / b and the division by b only run once b > 0. The inner
            // (a < 0) tests repeat the outer one, so the factor is (1 - 1/b)^2 for negative a and
            // (1 + 1/b)^2 otherwise.
            return (b > 0.0)
                    && (Math.Abs(a / b) < 1.0e-7)
                    && (((a < 0) ? Math.Abs((2.0 * c * Math.Sqrt(-a) / b)
                    * ((a < 0) ? (1.0 - 1.0 / b) : (1.0 + 1.0 / b))
                    * ((a < 0) ? (1.0 - 1.0 / b) : (1.0 + 1.0 / b))) < 1.0
                    : Math.Abs((2.0 * c * Math.Sqrt(a) / b)
                    * ((a < 0) ? (1.0 - 1.0 / b) : (1.0 + 1.0 / b))
                    * ((a < 0) ? (1.0 - 1.0 / b) : (1.0 + 1.0 / b))) < 1.0))
                   ? SmallCoefficientEqn(a, b, c) : SimpleSolution1(a, b, c);
        }

        /// <summary>
        /// Uses SmallCoefficientEqn when b is negative, a is small compared to b
        /// and the scaled starting term is below 1; otherwise uses SimpleSolution2.
        /// </summary>
        /// <param name="a">The x^2 coefficient</param>
        /// <param name="b">The x coefficient</param>
        /// <param name="c">The constant</param>
        /// <returns>The resulting value of a quadratic</returns>
        public static double AutoSolution2(double a, double b, double c)
        {
            // SimpleSolution2 is paired with b < 0 because it is the root that tends to -c/b as a
            // approaches 0, matching SmallCoefficientEqn.
            return (b < 0.0)
                    && (Math.Abs(a / b) < 1.0e-7)
                    && (((a < 0) ? Math.Abs((2.0 * c * Math.Sqrt(-a) / b)
                    * ((a < 0) ? (1.0 - 1.0 / b) : (1.0 + 1.0 / b))
                    * ((a < 0) ? (1.0 - 1.0 / b) : (1.0 + 1.0 / b))) < 1.0
                    : Math.Abs((2.0 * c * Math.Sqrt(a) / b)
                    * ((a < 0) ? (1.0 - 1.0 / b) : (1.0 + 1.0 / b))
                    * ((a < 0) ? (1.0 - 1.0 / b) : (1.0 + 1.0 / b))) < 1.0))
                   ? SmallCoefficientEqn(a, b, c) : SimpleSolution2(a, b, c);
        }
    }
}
