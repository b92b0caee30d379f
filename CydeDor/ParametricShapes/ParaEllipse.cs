/*
 * Describes an ellipse or circle by its bounding Width and Height, with a MaintainRatio switch
 * that ties Height to Width. GenerateSegments draws the outline around the origin as its center,
 * then ConvertRef moves it to the requested reference point and OffsetSegments places it at X, Y
 * and Z.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CydeDor.ParametricShapes {
	public class ParaEllipse : ParametricShape {
		public ParaEllipse() {
		}

		public ParaEllipse(double width, double height) : this() {
			Width = width;
			Height = height;
		}

		public ParaEllipse(ParametricShape other) : this() {
			ConvertShape(this, other);
		}

		public override double Width {
			get {
				return base.Width;
			}
			// With MaintainRatio on, the stored height follows the width, so it already matches if
			// the ratio is later turned off.
			set {
				if(MaintainRatio) {
					base.Height = value;
				}
				base.Width = value;
			}
		}

		public override double Height {
			get {
				if(MaintainRatio) {
					return Width;
				} else {
					return base.Height;
				}
			}
			// Writes are dropped while MaintainRatio is on, because the getter then reports Width.
			set {
				if(MaintainRatio) {
					return;
				}
				base.Height = value;
			}
		}

		private bool _MaintainRatio;
		public bool MaintainRatio {
			get {
				return _MaintainRatio;
			}
			set {
				if(_MaintainRatio != value) {
					hasChanged = true;
				}
				_MaintainRatio = value;
			}
		}

		public override List<DSegment2D> GenerateSegments(ReferenceLocation targetRef) {
			List<DSegment2D> segs = new List<DSegment2D>();
			// A circle is drawn as three arcs of a third of a turn each, split at 0, 2π/3 and
			// -2π/3, instead of many short lines.
			if(Width == Height || MaintainRatio) {
				DPoint2D center = new DPoint2D();
				double rad = Width / 2;
				segs.Add(new DArc3D(center, rad, 0, Math.PI * 2 / 3, true, 0));
				segs.Add(new DArc3D(center, rad, Math.PI * 2 / 3, -Math.PI * 2 / 3, true, 0));
				segs.Add(new DArc3D(center, rad, -Math.PI * 2 / 3, 0, true, 0));
				segs = OffsetSegments(ConvertRef(segs, ReferenceLocation.CC, targetRef));
			} else {
				// The 300 steps cover the whole turn, so 301 points give 300 lines.
				int DotsPerQuad = 300;
				double xrad = Width / 2;
				double yrad = Height / 2;
				if(MaintainRatio) {
					xrad = yrad = Math.Min(xrad, yrad);
				}
				DPoint3D prev = new DPoint3D();
				for(int i = 0; i <= DotsPerQuad; i++) {
					// The angle is computed in float, so the last point, at 2π, may differ very
					// slightly from the first.
					float angle = (float)(2 * Math.PI) / DotsPerQuad * i;
					DPoint3D newPoint = new DPoint3D(Math.Sin(angle), Math.Cos(angle), 0);
					newPoint.X *= xrad;
					newPoint.Y *= yrad;
					// Prev starting at the origin marks that no point has been taken yet, so the
					// first pass only stores the top point (0, Height/2).
					if(prev.X == 0 && prev.Y == 0) {
						prev = newPoint;
					} else {
						segs.Add(new DLine3D(prev.X, prev.Y, 0, newPoint.X, newPoint.Y, 0));
						prev = newPoint;
					}
				}
				segs = OffsetSegments(ConvertRef(segs, ReferenceLocation.CC, targetRef));
			}

			return segs;
		}
	}
}
