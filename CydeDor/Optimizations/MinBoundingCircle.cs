using System;
using System.Collections.Generic;

namespace CydeDor.Optimizations {
	public static partial class Enclosures {

		/// <summary>
		/// Calculates the minimum-radius circle that encloses all the supplied points (Welzl's
		/// incremental method). The search stops as soon as the circle must grow past the
		/// tolerance, and then no circle (null) is returned.
		/// </summary>
		/// <param name="points">The list of points to enclose</param>
		/// <param name="flags">Optimizations to speed up the process; the circle found is the same</param>
		/// <param name="tolerance">The largest radius searched for</param>
		/// <returns>A circle of the calculated center-point and radius, or null when there are no points or the radius passes the tolerance</returns>
		public static DCircle2D MinBoundingCircle2D(IList<Vector2D> points, MinBoundsOptimization flags, double tolerance) {
			if(points == null)
				throw new ArgumentNullException("points");
			if(points.Count == 0)
				return null;

			// A point counts as enclosed within a relative rounding margin.
			Vector2D centre = points[0];
			double radius = 0;
			for(int i = 1; i < points.Count; i++) {
				if(IsEnclosed(centre, radius, points[i]))
					continue;
				// points[i] lies on the boundary of the circle of points[0..i].
				centre = points[i];
				radius = 0;
				for(int j = 0; j < i; j++) {
					if(IsEnclosed(centre, radius, points[j]))
						continue;
					// points[i] and points[j] both lie on the boundary.
					centre = points[i].Plus(points[j]).Divide(2);
					radius = points[i].Minus(centre).Length;
					for(int k = 0; k < j; k++) {
						if(IsEnclosed(centre, radius, points[k]))
							continue;
						CircleThrough(points[i], points[j], points[k], out centre, out radius);
					}
				}
				if(radius > tolerance)
					return null;
			}
			if(radius > tolerance)
				return null;
			return new DCircle2D(centre.X, centre.Y, radius);
		}

		private static bool IsEnclosed(Vector2D centre, double radius, Vector2D point) {
			return point.Minus(centre).Length <= radius * (1 + 1e-12) + 1e-12;
		}

		/// <summary>
		/// The smallest circle with a, b and c on or inside it: the circumcircle, or for collinear
		/// points the circle on the two farthest apart.
		/// </summary>
		private static void CircleThrough(Vector2D a, Vector2D b, Vector2D c, out Vector2D centre, out double radius) {
			Vector2D ab = b.Minus(a);
			Vector2D ac = c.Minus(a);
			double d = 2 * (ab.X * ac.Y - ab.Y * ac.X);
			if(d == 0) {
				Vector2D p = a, q = b;
				if(c.Minus(a).Length > q.Minus(p).Length) { q = c; }
				if(c.Minus(b).Length > q.Minus(p).Length) { p = b; q = c; }
				centre = p.Plus(q).Divide(2);
				radius = p.Minus(centre).Length;
				return;
			}
			double ab2 = ab.Dot(ab);
			double ac2 = ac.Dot(ac);
			Vector2D offset = new Vector2D((ac.Y * ab2 - ab.Y * ac2) / d, (ab.X * ac2 - ac.X * ab2) / d);
			centre = a.Plus(offset);
			radius = offset.Length;
		}
	}
}
