using CydeDor;
using System;
using System.Collections.Generic;

internal static class BSplineSubdivision
{
	/// <summary>
	/// Every resulting chord either has a parameter span times control-polygon length under
	/// tolerance, or lies within tolerance of its midpoint curve point.
	/// </summary>
	public static List<DSegment2D> SubdivideCurve(int degree, List<double> knots, List<Vector2D> controlPoints, List<double> weights, double tolerance)
	{
		checked
		{
			// Snapping lets the exact 0.0 and 1.0 tests below work.
			List<double> list = new List<double>();
			int num = knots.Count - 1;
			for (int i = 0; i <= num; i++)
			{
				if (Math.Abs(knots[i]) < DataTools.Methods.PrecisionTolerance)
				{
					list.Add(0.0);
				}
				else if (Math.Abs(1.0 - knots[i]) < DataTools.Methods.PrecisionTolerance)
				{
					list.Add(1.0);
				}
				else
				{
					list.Add(knots[i]);
				}
			}
			double alpha = list[0];
			double alpha2 = list[list.Count - 1];
			double num2 = alpha2 - alpha;
			if (num2 == 0.0)
			{
				return new List<DSegment2D>
				{
					new DLine2D(new DPoint2D(controlPoints[0]), new DPoint2D(controlPoints[controlPoints.Count - 1]))
				};
			}
			// For example, knots 2,2,3,4,4 become 0,0,0.5,1,1.
			List<double> list2 = new List<double>();
			list2.Add(0.0);
			int num3 = list.Count - 2;
			for (int i = 1; i <= num3; i++)
			{
				list2.Add((list[i] - alpha) / num2);
			}
			list2.Add(1.0);
			knots = list2;
			double num4 = 0.0;
			int num5 = controlPoints.Count - 2;
			for (int i = 0; i <= num5; i++)
			{
				num4 += controlPoints[i + 1].Minus(controlPoints[i]).Length;
			}
			// list3 is a stack of pending parameters; list4[j] is the point of list3[j] for j <
			// list3.Count, and later points are final.
			List<double> list3 = new List<double>();
			List<DPoint2D> list4 = new List<DPoint2D>();
			list4.Add(new DPoint2D(controlPoints[0]));
			list3.Add(0.0);
			int num6 = knots.Count - 1;
			for (int i = 0; i <= num6; i++)
			{
				if (knots[i] != 0.0)
				{
					if (knots[i] == 1.0)
					{
						break;
					}
					list4.Add(new DPoint2D(BSplineSubdivision.EvaluatePoint(degree, knots[i], knots, controlPoints, weights)));
					list3.Add(knots[i]);
				}
			}
			list4.Add(new DPoint2D(controlPoints[controlPoints.Count - 1]));
			list3.Add(knots[knots.Count - 1]);
			while (list3.Count > 1)
			{
				// The last knot is 1, so this is span times polygon length: 0.005 × 10 = 0.05
				// passes a tolerance of 0.1.
				if ((list3[list3.Count - 1] - list3[list3.Count - 2]) / knots[knots.Count - 1] * num4 < tolerance)
				{
					list3.RemoveAt(list3.Count - 1);
				}
				else
				{
					double num7 = (list3[list3.Count - 1] + list3[list3.Count - 2]) / 2.0;
					DPoint2D dpoint2D = new DPoint2D(BSplineSubdivision.EvaluatePoint(degree, num7, knots, controlPoints, weights));
					// This places the midpoint between the span's two end points, which the chord
					// below joins.
					list4.Insert(list3.Count - 1, dpoint2D);
					double num8 = CydeDor.Methods.MinDistance2D(new DLine2D(list4[list3.Count - 2], list4[list3.Count]), dpoint2D);
					if (num8 < tolerance)
					{
						list3.RemoveAt(list3.Count - 1);
					}
					else
					{
						// Each split halves a span, so with a positive tolerance the length test
						// ends the loop.
						list3.Insert(list3.Count - 1, num7);
					}
				}
			}
			List<DSegment2D> list5 = new List<DSegment2D>();
			int num9 = list4.Count - 2;
			for (int i = 0; i <= num9; i++)
			{
				list5.Add(new DLine2D(list4[i], list4[i + 1]));
			}
			return list5;
		}
	}

	/// <summary>
	/// With weights (one per control point), a zero weight sum returns the sum undivided.
	/// </summary>
	public static Vector2D EvaluatePoint(int degree, double t, IList<double> knots, IList<Vector2D> controlPoints, IList<double> weights)
	{
		checked
		{
			if (weights.Count > 0)
			{
				double num = 0.0;
				int num2 = controlPoints.Count - 1;
				for (int i = 0; i <= num2; i++)
				{
					num += weights[i] * BSplineSubdivision.BasisFunction(degree, i, t, knots);
				}
				Vector2D vector2D = default(Vector2D);
				int num3 = controlPoints.Count - 1;
				for (int i = 0; i <= num3; i++)
				{
					Vector2D vector2D2 = controlPoints[i];
					vector2D = vector2D.Plus(vector2D2.Times(weights[i] * BSplineSubdivision.BasisFunction(degree, i, t, knots)));
				}
				if (num != 0.0)
				{
					return vector2D.Divide(num);
				}
				return vector2D;
			}
			else
			{
				Vector2D vector2D = default(Vector2D);
				int num4 = controlPoints.Count - 1;
				for (int i = 0; i <= num4; i++)
				{
					vector2D = vector2D.Plus(controlPoints[i].Times(BSplineSubdivision.BasisFunction(degree, i, t, knots)));
				}
				return vector2D;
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
				// With the half-open interval every basis is zero at the last knot, so evaluating
				// there gives the zero vector.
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
			double num = BSplineSubdivision.BasisFunction(degree - 1, index, t, knots);
			double num2 = BSplineSubdivision.BasisFunction(degree - 1, index + 1, t, knots);
			// Cox–de Boor recursion; equal knots give a zero coefficient instead of 0/0.
			return ((num == 0.0) ? 0.0 : (BSplineSubdivision.LeftCoefficient(degree, index, t, knots) * num)) + ((num2 == 0.0) ? 0.0 : (BSplineSubdivision.RightCoefficient(degree, index + 1, t, knots) * num2));
		}
	}

	private static double LeftCoefficient(int degree, int index, double t, IList<double> knots)
	{
		double num = knots[index];
		double num2 = knots[unchecked(index + degree)];
		if (num == num2)
		{
			return 0.0;
		}
		return (t - num) / (num2 - num);
	}

	private static double RightCoefficient(int degree, int index, double t, IList<double> knots)
	{
		double num = knots[index];
		double num2 = knots[unchecked(index + degree)];
		if (num == num2)
		{
			return 0.0;
		}
		return (num2 - t) / (num2 - num);
	}
}
