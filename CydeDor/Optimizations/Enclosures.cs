using RalbeTec;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CydeDor.Optimizations {
	/// <summary>
	/// A helper that finds optimal enclosures for a set of points
	/// </summary>
	public static partial class Enclosures {

		/// <summary>
		/// Options used to speed up the minimum enclosure algorithm
		/// </summary>
		public enum MinBoundsOptimization {
			/// <summary>
			/// No optimizations
			/// </summary>
			None,
			/// <summary>
			/// A list of points where all points inside the circle, belong to the same path, and all the points are 'near' the circle (i.e. a band around the circle)
			/// </summary>
			NearCircle
		}

		/// <summary>
		/// Calculates the minimum-radius circle that encloses all the supplied points
		/// </summary>
		/// <param name="points">The list of points to enclose</param>
		/// <param name="flags">Optimizations to speed up the process</param>
		/// <returns>A circle of the calculated center-point and radius</returns>
		public static DCircle2D MinBoundingCircle2D(IList<Vector2D> points, MinBoundsOptimization flags) {
			// An infinite tolerance is passed on, so this overload applies no distance limit of
			// its own.
			return MinBoundingCircle2D(points, flags, double.PositiveInfinity);
		}

		/// <summary>
		/// Calculates the minimum-radius circle that encloses all the supplied points, with the possibility of excluding some points, but still being within tolerance
		/// </summary>
		/// <param name="points">The list of points to enclose</param>
		/// <param name="tolerance">The radius by which the circle may be larger than the longest distance from the center</param>
		/// <returns>A circle of the calculated center-point and radius</returns>
		public static DCircle2D CircleApproximation(IList<Vector2D> points, double tolerance) {
			// Two or fewer points give no fit and return null, not a circle.
			if(points.Count <= 2)
				return null;

			Vector2D a = new Vector2D();

			//Finding the center of all the points
			List<double> xs = new List<double>();
			List<double> ys = new List<double>();
			foreach(Vector2D v in points) {
				a = v;
				xs.Add(a.X);
				ys.Add(a.Y);
			}
			Vector2D center = new Vector2D(AccumulativeAccuracy.Average(xs), AccumulativeAccuracy.Average(ys));

			//get average distance to minimize the number of iterations required
			List<double> lens = new List<double>();
			Vector2D temp = new Vector2D();
			foreach(Vector2D v in points) {
				temp = v.Minus(center);
				lens.Add(temp.Length);
			}
			double avgdist = AccumulativeAccuracy.Average(lens);
			if(avgdist < tolerance)
				return null; //its already too small, sorry

			// Starts at infinite length so the first pass always clears the no-shrink check below.
			Vector2D max = new Vector2D(double.PositiveInfinity, 0); //imposter values
			List<Vector2D> centerdists;
			double longestdist;
			while(true) {
				centerdists = new List<Vector2D>();
				longestdist = 0;
				foreach(Vector2D v in points) {
					Vector2D curdist = v.Minus(center);
					// Gives the offset from the circle of radius avgdist to the point, e.g. a
					// point 5 from the centre with avgdist 3 gives length 2. A point on the centre
					// divides by zero, fails IsFinite and counts as avgdist away.
					curdist = curdist.Times(1 - avgdist / curdist.Length);
					if(curdist.IsFinite) {
						if(curdist.Length > longestdist) {
							longestdist = curdist.Length;
						}
						centerdists.Add(curdist);
					} else if(avgdist > longestdist) {
						longestdist = avgdist;
					}
				}
				if(centerdists.Count == 0) {
					return null; //NaN
				}
				Vector2D longestdir = centerdists[0];
				foreach(Vector2D v in centerdists) {
					if(v.Length > longestdir.Length) {
						longestdir = v; //This is now the longest direction
					}
				}

				// Every point already lies on the circle, so the centre stays put.
				if(longestdir.X == 0 && longestdir.Y == 0) {
					break;
				}

				//Now make sure the rest of the points are 'enclosed' by the big circle
				double leastproj = 0;
				Vector2D longdirnorm = longestdir.Normalized();
				foreach(Vector2D v in centerdists) {
					// The largest deviation opposite the longest direction; moving the centre by
					// more than this would push those points out.
					double d = -v.Dot(longdirnorm);
					if(d > leastproj) {
						leastproj = d;
					}
				}
				if(leastproj > tolerance) {
					return null; //There's no way to include this point without a larger circle
				}
				// The longest deviation must strictly shrink on every pass, which is what ends the
				// loop.
				if(max.Length <= longestdir.Length) {
					return null; //We can't overwrite it with a smaller thing, as that could cause an infinite loop. AND its not a valid circle anyway
				}
				max = longestdir;

				bool done = longestdir.Length - leastproj < tolerance;

				//Now either Shrink the circle or exit the loop
				if(!done) {
					// Moves the centre toward the farthest point by longest minus leastproj, e.g.
					// 4 - 1 = 3 units.
					Vector2D newcenter = longestdir.Times(1 - leastproj / longestdir.Length);
					center = center.Plus(newcenter);
					lens = new List<double>();
					//the center moved, so the average distance has to be calculated again
					foreach(Vector2D v in points) {
						lens.Add(v.Minus(center).Length);
					}
					avgdist = AccumulativeAccuracy.Average(lens);
				}

				if(done)
					break;
			}
			// Uses the deviations from the last pass, measured before any final move.
			if(longestdist > tolerance) {
				return null;
			}
			// The radius is the average distance to the points, not the largest.
			return new DCircle2D(center.X, center.Y, avgdist);
		}
	}
}
