/*
 * Intersects two lists of PolygonShape. The set1 shapes are wrapped once and reused as the pattern
 * for every set2 shape. For each set2 shape, a fresh network receives all set1 wrappers in Add
 * mode and then the set2 shape in Intersection mode. The resulting pieces are collected, so the
 * output holds the overlaps of every set2 shape with every set1 shape. Cancellation returns the
 * list as built so far, which stays empty until the final conversion loop.
 */
using System.Collections.Generic;
using CydeDor;
using System.ComponentModel;

namespace ArtNesting {
	public class PolygonIntersectionNetworkHandler {
		public static IList<PolygonShape> Intersect(IList<PolygonShape> set1, IList<PolygonShape> set2, double tolerance) {
			return Intersect(set1, set2, tolerance, null);
		}

		public static IList<PolygonShape> Intersect(IList<PolygonShape> set1, IList<PolygonShape> set2, double tolerance, BackgroundWorker wrkr) {
			List<PolygonShape> result = new List<PolygonShape>();
			List<PolygonUnderConsideration> pattern = new List<PolygonUnderConsideration>();
			foreach(PolygonShape ps in set1) {
				if(wrkr != null && wrkr.CancellationPending) {
					return result;
				}
				pattern.Add(new PolygonUnderConsideration(ps));
			}
			List<PolygonUnderConsideration> shapesToAdd = new List<PolygonUnderConsideration>();
			foreach(PolygonShape ps1 in set2) {
				if(wrkr != null && wrkr.CancellationPending) {
					return result;
				}
				shapesToAdd.Add(new PolygonUnderConsideration(ps1));
			}
			List<PolygonUnderConsideration> intersections = new List<PolygonUnderConsideration>();
			foreach(PolygonUnderConsideration addShape in shapesToAdd) {
				if(wrkr != null && wrkr.CancellationPending) {
					return result;
				}
				// A new network per set2 shape keeps one shape's pieces out of the pattern used
				// for the next shape.
				PolygonIntersectionNetwork pn = new PolygonIntersectionNetwork();
				pn.mergeType = MergeTypeEnum.Add;
				foreach(PolygonUnderConsideration shape in pattern) {
					pn.AddShape(shape, tolerance, wrkr);
					if(wrkr != null && wrkr.CancellationPending) {
						return result;
					}
				}
				pn.mergeType = MergeTypeEnum.Intersection;
				pn.AddShape(addShape, tolerance, wrkr);
				if(wrkr != null && wrkr.CancellationPending) {
					return result;
				}
				intersections.AddRange(pn.pattern);
			}
			// Converts each piece's node locations back into a PolygonShape with every rotation
			// value set to 0.
			foreach(PolygonUnderConsideration shape in intersections) {
				if(wrkr != null && wrkr.CancellationPending) {
					return result;
				}
				int c = shape.outerShape.Count;
				double[] xList = new double[c];
				double[] yList = new double[c];
				double[] rotList = new double[c];
				for(int i = 0; i < c; ++i) {
					xList[i] = shape.outerShape[i].location.X;
					yList[i] = shape.outerShape[i].location.Y;
					rotList[i] = 0;
				}
				result.Add(new PolygonShape(xList, yList, rotList, c));
			}
			return result;
		}
	}
}
