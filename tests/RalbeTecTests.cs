using System.Collections.Generic;
using System.Linq;
using RalbeTec;
using Xunit;

namespace Tests
{
    public class RalbeTecTests
    {
        [Fact]
        public void CyclicRangesIntersectAcrossTheWrap()
        {
            var wrapping = new CyclicRange(3, -3);
            var plain = new CyclicRange(-5, 5);
            var parts = wrapping.Intersect(plain);
            Assert.Equal(2, parts.Count);
            Assert.Empty(new CyclicRange(0, 1).Intersect(new CyclicRange(2, 3)));
            Assert.Equal(plain, CyclicRange.Full.Intersect(plain).Single());
        }

        [Fact]
        public void MinRangeIntervalKeepsTheLowerEnvelope()
        {
            var range = new MinRangeInterval();
            range.CombineRange(0, 2);
            range.CombineRange(2, 0);
            // Two lines crossing at the middle: the envelope has two sections meeting at 0.5.
            Assert.Equal(2, range.Pattern.Count);
            Assert.Equal(0.5, range.Pattern[0].EndIndex, 9);
            Assert.Equal(1.0, range.Pattern[0].EndValue, 9);
        }

        [Fact]
        public void PrimesSimplifyAFraction()
        {
            var num = new List<int> { 6, 5 };
            var den = new List<int> { 10 };
            Primes.Simplify(num, den);
            Assert.Equal(3, num.Aggregate(1, (a, b) => a * b));
            Assert.Equal(1, den.Aggregate(1, (a, b) => a * b));
            Assert.Equal(new[] { 2, 3, 5, 7, 11 }, Primes.PrimesSequence().Take(5));
        }

        [Fact]
        public void QuadraticsAndSumsAreAccurate()
        {
            // x^2 - 3x + 2 = 0 has the roots 1 and 2.
            var roots = new[] { Quadratics.AutoSolution1(1, -3, 2), Quadratics.AutoSolution2(1, -3, 2) }.OrderBy(r => r).ToArray();
            Assert.Equal(1, roots[0], 9);
            Assert.Equal(2, roots[1], 9);
            Assert.Equal(1.0, AccumulativeAccuracy.Sum(Enumerable.Repeat(0.1, 10).ToList()), 15);
            Assert.Equal(2, Integers.GreatestCommonDivisor(4, 6));
            Assert.Equal(12, Integers.LowestCommonMultiple(4, 6));
        }

        [Fact]
        public void TwoWrappingRangesMeetAcrossTheWrapAndInAPlainPiece()
        {
            // x >= 1 or x <= 0, with x >= 5 or x <= 4: x >= 5 or x <= 0, and 1 to 4.
            var parts = new CyclicRange(1, 0).Intersect(new CyclicRange(5, 4));
            Assert.Equal(new[] { new CyclicRange(5, 0), new CyclicRange(1, 4) }, parts);
        }

        [Fact]
        public void DisjointIntervalsOfTextMeetInTheEmptyInterval()
        {
            var none = new Interval<string>("a", true, "b", true) & new Interval<string>("c", true, "d", true);
            Assert.True(none.IsEmpty());
            Assert.True(none == Interval<string>.EmptyInterval);
        }

        [Fact]
        public void ASmallLeadingCoefficientGivesAnAccurateRoot()
        {
            // 1e-8 x^2 + x + 1000 = 0 has a root near -1000.01, which the iteration finds.
            double x = Quadratics.AutoSolution1(1e-8, 1, 1000);
            Assert.Equal(0, 1e-8 * x * x + x + 1000, 6);
        }
    }
}
