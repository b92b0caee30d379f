/*
 * Keeps a set of PolygonShape objects that are placed as one unit. Moving and rotating never
 * change a group in place. Each such call returns this when the step is a no-op. Otherwise it
 * returns a new group built from transformed shapes, whose Original points to the group the chain
 * began with. Bounds and ComputeMaxClearance cache their result on first use. ComputeBounds,
 * GetCenter and OptimizeRotation recompute from the shapes on every call.
 */
using System.Collections.Generic;
using CydeDor;
using CaldaRen.DelegateTypes;
using RalbeTec;

namespace ArtNesting {
	public class PolygonGroup {
		/// <summary>
		/// True only when the group was built with at least one shape and every shape reported
		/// IsMoveable; only the constructors set it.
		/// </summary>
		bool moveable;
		Bounds bounds;
		/// <summary>
		/// Cached result of ComputeMaxClearance; null until the first call.
		/// </summary>
		double? maxMoveableGap;
		/// <summary>
		/// Root of the transform chain: a constructed group is its own original, and every
		/// transform copies this reference into the group it returns.
		/// </summary>
		PolygonGroup original;

		List<PolygonShape> shapes = new List<PolygonShape>();

		public PolygonGroup(IEnumerable<PolygonShape> shapes) {
			this.shapes.AddRange(shapes);
			// An empty shape list gives a non-moveable group.
			moveable = this.shapes.Count > 0;
			foreach(PolygonShape ps2 in this.shapes) {
				if(!ps2.IsMoveable) {
					moveable = false;
					break;
				}
			}
			original = this;
		}

		public PolygonGroup(PolygonShape shape) {
			shapes.Add(shape);
			moveable = shape.IsMoveable;
			original = this;
		}

		public PolygonGroup Original {
			get {
				return original;
			}
		}

		public bool IsMoveable {
			get {
				return moveable;
			}
		}

		public List<PolygonShape> Shapes {
			get {
				return shapes;
			}
			set {
				shapes = value;
			}
		}

		public Bounds Bounds {
			get {
				// Computed on first access and then kept. It starts from Bounds.NoBounds, so an
				// empty group yields that value rather than null.
				if(bounds == null) {
					bounds = Bounds.NoBounds;
					foreach(PolygonShape ps2 in shapes) {
						bounds = bounds.Combine(ps2.GetBounds());
					}
				}
				return bounds;
			}
		}

		/// <summary>
		/// Shifts the group so the lower corner (XMin, YMin) of its bounds lands on currLocation.
		/// For example, XMin 2, YMin 3 and target (10, 5) translate every shape by (8, 2).
		/// </summary>
		internal PolygonGroup MoveBoundsCornerTo(DPoint2D currLocation) {
			Bounds bounds = ComputeBounds();
			double fromX = currLocation.X - bounds.XMin;
			double fromY = currLocation.Y - bounds.YMin;
			if((fromX == 0) && (fromY == 0)) {
				return this;
			}
			PolygonGroup pg2 = new PolygonGroup(ShapeMoveTo(shapes, fromX, fromY));
			pg2.original = this.Original;
			return pg2;
		}

		internal PolygonGroup TranslateBy(double x, double y) {
			if((x == 0) && (y == 0)) {
				return this;
			}
			Bounds bounds = ComputeBounds();
			PolygonGroup pg2 = new PolygonGroup(ShapeMoveTo(shapes, x, y));
			pg2.original = this.Original;
			return pg2;
		}

		private IEnumerable<PolygonShape> ShapeMoveTo(IEnumerable<PolygonShape> shapes, double fromX, double fromY) {
			return shapes.Map<PolygonShape, PolygonShape>(delegate(PolygonShape ps) {
				return ps.Translate(fromX, fromY);
			});
		}

		internal PolygonGroup RotateAboutCenter(int halfDeg) {
			// Rotates about the centre of the group's current bounding box.
			PolygonGroup tmp = RotateAbout(GetCenter(), halfDeg);
			tmp.original = this.Original;
			return tmp;
		}

		internal PolygonGroup RotateAbout(DPoint2D origin, int halfDeg) {
			if(halfDeg == 0) {
				return this;
			}
			PolygonGroup pg2 = new PolygonGroup(shapes.Map<PolygonShape, PolygonShape>(delegate(PolygonShape p) {
				return p.RotateHalfDeg(halfDeg, origin, true);
			}));
			pg2.original = this.Original;
			return pg2;
		}

		/// <summary>
		/// Unlike the Bounds property, this is recomputed on every call and returns null for an
		/// empty group. GetCenter and the transforms therefore need at least one shape.
		/// </summary>
		internal Bounds ComputeBounds() {
			Bounds bounds = null;
			foreach(PolygonShape ps in shapes) {
				Bounds b = ps.GetBounds();
				if(bounds == null) {
					bounds = b;
				} else {
					bounds = bounds.Combine(b);
				}
			}
			return bounds;
		}

		internal DPoint2D GetCenter() {
			Bounds bounds = ComputeBounds();
			return new DPoint2D((bounds.XMax + bounds.XMin) / 2, (bounds.YMax + bounds.YMin) / 2);
		}

		internal PolygonGroup OptimizeRotation() {
			PolygonGroup bestRotation = this;
			DPoint2D rotCenter = GetCenter();
			Bounds tmpBounds = ComputeBounds();
			// The step is the lowest common multiple of 2 and every shape's AllowableRotation, so
			// each tried angle suits all shapes. For example, 4 and 6 give 12, so halfDeg 12, 24 …
			// 168 are tried. Any shape with 0 turns rotation off.
			int minRot = 2;
			foreach(PolygonShape ps in shapes) {
				if(ps.AllowableRotation == 0) {
					minRot = 0;
					break;
				} else {
					minRot = Integers.LowestCommonMultiple(minRot, ps.AllowableRotation);
				}
			}
			if(minRot == 0) {
				return this;
			}
			for(int halfDeg = minRot; halfDeg < 180; halfDeg += minRot) {
				PolygonGroup rotated = RotateAbout(rotCenter, halfDeg);
				Bounds rotatedBounds = rotated.ComputeBounds();
				// Only a strictly smaller area wins, so on ties the earlier angle, or the
				// unrotated group, is kept. Every angle rotates the original about the same
				// centre.
				if(rotatedBounds.Area < tmpBounds.Area) {
					bestRotation = rotated;
					tmpBounds = rotatedBounds;
				}
			}
			bestRotation.original = this.Original;
			return bestRotation;
		}

		/// <summary>
		/// Finds the largest gap from any vertex to the nearest edge among the group's bounding box
		/// and the bounding boxes of shapes earlier in the list. Vertices with a zero gap to the
		/// group bounds are skipped.
		/// </summary>
		internal double ComputeMaxClearance() {
			if(maxMoveableGap.HasValue) {
				return maxMoveableGap.Value;
			}
			double maxGap = 0;
			Bounds groupBounds = Bounds;
			for(int i = shapes.Count - 1; i >= 0; --i) {
				PolygonShape ps = shapes[i];
				foreach(DPoint2D pt in ps.GetPoints()) {
					double gap = Methods.MinDistance2D(groupBounds.Lines, pt);
					if(gap > 0) {
						for(int j = i - 1; j >= 0; --j) {
							PolygonShape other = shapes[j];
							double otherGap = Methods.MinDistance2D(other.GetBounds().Lines, pt);
							if(otherGap < gap) {
								gap = otherGap;
								// A zero gap ends the scan of earlier shapes for this vertex.
								if(otherGap == 0) {
									break;
								}
							}
						}
						if(gap > maxGap) {
							maxGap = gap;
						}
					}
				}
			}
			maxMoveableGap = maxGap;
			return maxGap;
		}

		public static Bounds ExtremeValuesP(IEnumerable<PolygonGroup> polygons, int activeShapes) {
			return ExtremeValuesPExcl(polygons, activeShapes, -1);
		}

		/// <summary>
		/// Combines the ComputeBounds of the first activeShapes groups, skipping position excl; -1
		/// skips none. Returns null when nothing was combined, and index counts excluded groups
		/// too.
		/// </summary>
		public static Bounds ExtremeValuesPExcl(IEnumerable<PolygonGroup> polygons, int activeShapes, int excl) {
			Bounds result = null;
			int index = 0;
			foreach(PolygonGroup pg in polygons) {
				if(index == activeShapes) {
					break;
				}
				if(excl != index++) {
					if(result == null) {
						result = pg.ComputeBounds();
					} else {
						result = result.Combine(pg.ComputeBounds());
					}
				}
			}
			return result;
		}
	}
}
