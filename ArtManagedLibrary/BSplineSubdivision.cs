/*
 * Turns a B-spline, weighted or not, into a list of line segments. SubdivideCurve rescales the
 * knots to [0, 1] and seeds points at the first control point, at each interior knot and at the
 * last control point. It then keeps halving parameter intervals until each one is short or nearly
 * straight. Points come from EvaluatePoint, which weights the control points by BasisFunction, the
 * Cox–de Boor recursion built on LeftCoefficient and RightCoefficient.
 */
using CydeDor;
using System;
using System.Collections.Generic;

internal static class BSplineSubdivision
{
	public static List<DSegment2D> SubdivideCurve(int degree, List<double> knots, List<Vector2D> controlPoints, List<double> weights, double tolerance)
	{
		checked
		{
			// Knots within PrecisionTolerance of 0 or 1 are set to exactly 0 or 1, so the exact
			// equality tests further down match them.
			List<double> snappedKnots = new List<double>();
			int lastKnotIndex = knots.Count - 1;
			for (int i = 0; i <= lastKnotIndex; i++)
			{
				if (Math.Abs(knots[i]) < DataTools.Methods.PrecisionTolerance)
				{
					snappedKnots.Add(0.0);
				}
				else if (Math.Abs(1.0 - knots[i]) < DataTools.Methods.PrecisionTolerance)
				{
					snappedKnots.Add(1.0);
				}
				else
				{
					snappedKnots.Add(knots[i]);
				}
			}
			double knotStart = snappedKnots[0];
			double knotEnd = snappedKnots[snappedKnots.Count - 1];
			double knotSpan = knotEnd - knotStart;
			// When all knots are equal there is no parameter range, so the result is one line
			// between the end control points.
			if (knotSpan == 0.0)
			{
				return new List<DSegment2D>
				{
					new DLine2D(new DPoint2D(controlPoints[0]), new DPoint2D(controlPoints[controlPoints.Count - 1]))
				};
			}
			// Maps the knots linearly onto [0, 1]; for example, knots 2, 3, 6 become 0, 0.25, 1.
			// Both ends are written exactly instead of being computed.
			List<double> normalizedKnots = new List<double>();
			normalizedKnots.Add(0.0);
			int lastInnerKnotIndex = snappedKnots.Count - 2;
			for (int i = 1; i <= lastInnerKnotIndex; i++)
			{
				normalizedKnots.Add((snappedKnots[i] - knotStart) / knotSpan);
			}
			normalizedKnots.Add(1.0);
			knots = normalizedKnots;
			// The total length of the control polygon, used below to turn a parameter gap into an
			// approximate length.
			double polygonLength = 0.0;
			int lastSpanIndex = controlPoints.Count - 2;
			for (int i = 0; i <= lastSpanIndex; i++)
			{
				polygonLength += controlPoints[i + 1].Minus(controlPoints[i]).Length;
			}
			// parameters is a stack of pending parameters; points[j] is the point of parameters[j]
			// for j < parameters.Count, and later points are final.
			List<double> parameters = new List<double>();
			List<DPoint2D> points = new List<DPoint2D>();
			points.Add(new DPoint2D(controlPoints[0]));
			parameters.Add(0.0);
			int lastNormalizedKnotIndex = knots.Count - 1;
			// Leading zeros are skipped and the loop stops at the first 1, so only knots strictly
			// inside (0, 1) get seed points.
			for (int i = 0; i <= lastNormalizedKnotIndex; i++)
			{
				if (knots[i] != 0.0)
				{
					if (knots[i] == 1.0)
					{
						break;
					}
					points.Add(new DPoint2D(BSplineSubdivision.EvaluatePoint(degree, knots[i], knots, controlPoints, weights)));
					parameters.Add(knots[i]);
				}
			}
			points.Add(new DPoint2D(controlPoints[controlPoints.Count - 1]));
			parameters.Add(knots[knots.Count - 1]);
			while (parameters.Count > 1)
			{
				// The parameter gap times the polygon length stands in for the span's length. For
				// example, a gap of 0.25 with length 8 gives 2, which is accepted when the
				// tolerance exceeds 2. Popping the top parameter makes its point final.
				if ((parameters[parameters.Count - 1] - parameters[parameters.Count - 2]) / knots[knots.Count - 1] * polygonLength < tolerance)
				{
					parameters.RemoveAt(parameters.Count - 1);
				}
				else
				{
					double midParameter = (parameters[parameters.Count - 1] + parameters[parameters.Count - 2]) / 2.0;
					DPoint2D midPoint = new DPoint2D(BSplineSubdivision.EvaluatePoint(degree, midParameter, knots, controlPoints, weights));
					// The midpoint goes between the two top points, so its neighbours now sit at
					// Count - 2 and Count, and the chord joins those two.
					points.Insert(parameters.Count - 1, midPoint);
					double chordDistance = CydeDor.Methods.MinDistance2D(new DLine2D(points[parameters.Count - 2], points[parameters.Count]), midPoint);
					// If the midpoint is near the chord, it stays as a final point and the upper
					// parameter is dropped. Otherwise the midpoint is pushed, so the upper half is
					// refined first.
					if (chordDistance < tolerance)
					{
						parameters.RemoveAt(parameters.Count - 1);
					}
					else
					{
						parameters.Insert(parameters.Count - 1, midParameter);
					}
				}
			}
			List<DSegment2D> chords = new List<DSegment2D>();
			int lastChordIndex = points.Count - 2;
			for (int i = 0; i <= lastChordIndex; i++)
			{
				chords.Add(new DLine2D(points[i], points[i + 1]));
			}
			return chords;
		}
	}

	public static Vector2D EvaluatePoint(int degree, double t, IList<double> knots, IList<Vector2D> controlPoints, IList<double> weights)
	{
		checked
		{
			// With weights, the result is the sum of w·N·P divided by the sum of w·N, and a zero
			// denominator returns the raw sum. The indexing needs knots.Count of at least
			// controlPoints.Count + degree + 1.
			if (weights.Count > 0)
			{
				double weightSum = 0.0;
				int lastWeightIndex = controlPoints.Count - 1;
				for (int i = 0; i <= lastWeightIndex; i++)
				{
					weightSum += weights[i] * BSplineSubdivision.BasisFunction(degree, i, t, knots);
				}
				Vector2D sum = default(Vector2D);
				int lastPointIndex = controlPoints.Count - 1;
				for (int i = 0; i <= lastPointIndex; i++)
				{
					Vector2D controlPoint = controlPoints[i];
					sum = sum.Plus(controlPoint.Times(weights[i] * BSplineSubdivision.BasisFunction(degree, i, t, knots)));
				}
				if (weightSum != 0.0)
				{
					return sum.Divide(weightSum);
				}
				return sum;
			}
			else
			{
				Vector2D sum = default(Vector2D);
				int lastPointIndex = controlPoints.Count - 1;
				for (int i = 0; i <= lastPointIndex; i++)
				{
					sum = sum.Plus(controlPoints[i].Times(BSplineSubdivision.BasisFunction(degree, i, t, knots)));
				}
				return sum;
			}
		}
	}

	public static double BasisFunction(int degree, int index, double t, IList<double> knots)
	{
		checked
		{
			if (degree == 0)
			{
				int result;
				// The interval is half-open, so t equal to the last knot gets 0 from every basis.
				if (t >= knots[index] && t < knots[index + 1])
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
				return result;
			}
			double lowerBasis = BSplineSubdivision.BasisFunction(degree - 1, index, t, knots);
			double upperBasis = BSplineSubdivision.BasisFunction(degree - 1, index + 1, t, knots);
			return ((lowerBasis == 0.0) ? 0.0 : (BSplineSubdivision.LeftCoefficient(degree, index, t, knots) * lowerBasis)) + ((upperBasis == 0.0) ? 0.0 : (BSplineSubdivision.RightCoefficient(degree, index + 1, t, knots) * upperBasis));
		}
	}

	private static double LeftCoefficient(int degree, int index, double t, IList<double> knots)
	{
		double startKnot = knots[index];
		double endKnot = knots[unchecked(index + degree)];
		// Equal knots would give 0/0, so the recursion counts that term as 0.
		if (startKnot == endKnot)
		{
			return 0.0;
		}
		return (t - startKnot) / (endKnot - startKnot);
	}

	private static double RightCoefficient(int degree, int index, double t, IList<double> knots)
	{
		double startKnot = knots[index];
		double endKnot = knots[unchecked(index + degree)];
		if (startKnot == endKnot)
		{
			return 0.0;
		}
		return (endKnot - t) / (endKnot - startKnot);
	}
}
