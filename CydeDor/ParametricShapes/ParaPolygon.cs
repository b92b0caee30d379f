/*
 * Builds a regular polygon inscribed in the ellipse given by Width and Height, with Sides clamped
 * to at least three. It is built around the origin as its center before ConvertRef and
 * OffsetSegments place it.
 */
using System;
using System.Collections.Generic;

namespace CydeDor.ParametricShapes {
	public class ParaPolygon : ParametricShape {
		public ParaPolygon() {
			Sides = 6;
		}

		public ParaPolygon(double width, double height) : this() {
			Width = width;
			Height = height;
		}

		public ParaPolygon(ParametricShape other) : this() {
			ConvertShape(this, other);
		}

		private int _Sides;
		public int Sides {
			get {
				return _Sides;
			}
			set {
				if(value < 3) {
					value = 3;
				}
				if(_Sides != value) {
					hasChanged = true;
				}
				_Sides = value;
			}
		}

		public override List<DSegment2D> GenerateSegments(ReferenceLocation targetRef) {
			List<DSegment2D> segs = new List<DSegment2D>();
			double xrad = Width / 2;
			double yrad = Height / 2;
			DPoint3D prev = new DPoint3D();
			// Sides + 1 vertices give Sides edges, the last repeating the first angle. The first
			// vertex is at the top center (0, Height/2) and the edges run clockwise.
			for(int i = 0; i <= Sides; i++) {
				double angle = (2 * Math.PI / Sides * i);
				DPoint3D newPoint = new DPoint3D(Math.Sin(angle), Math.Cos(angle), 0);
				newPoint.X *= xrad;
				newPoint.Y *= yrad;
				if(prev.X == 0 && prev.Y == 0) {
					prev = newPoint;
				} else {
					segs.Add(new DLine3D(prev.X, prev.Y, 0, newPoint.X, newPoint.Y, 0));
					prev = newPoint;
				}
			}
			segs = OffsetSegments(ConvertRef(segs, ReferenceLocation.CC, targetRef));
			return segs;
		}
	}
}
