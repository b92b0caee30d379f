/*
 * Models a gear whose diameter sets both Width and Height, so the shape stays square.
 * GenerateSegments walks the teeth around the center as a closed polyline of tip and root points.
 * Scale uses one factor for both axes and scales the tooth height with the diameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CydeDor.ParametricShapes {
	public class ParaGear : ParametricShape, ISquareParametricShape {
		public ParaGear() {
			NumberOfTeeth = 10;
			TipPercentage = 50;
		}

		public ParaGear(double width, double height) : this() {
			Width = width;
			Height = height;
			ToothHeight = width / 10;
		}

		public ParaGear(ParametricShape other) : this() {
			ConvertShape(this, other);
		}

		[DisplayName("Diameter")]
		public override double Width {
			get {
				return base.Width;
			}
			set {
				base.Width = value;
				base.Height = value;
			}
		}

		[Browsable(false)]
		public override double Height {
			get {
				return Width;
			}
			set {
				//nothing
			}
		}

		private int _NumberOfTeeth;
		public int NumberOfTeeth {
			get {
				return _NumberOfTeeth;
			}
			set {
				if(value < 1) {
					value = 1;
				}
				if(_NumberOfTeeth != value) {
					hasChanged = true;
				}
				_NumberOfTeeth = value;
			}
		}

		private double _TipPercentage;
		public double TipPercentage {
			get {
				return _TipPercentage;
			}
			set {
				if(value < 0) {
					value = 0;
				}
				if(_TipPercentage != value) {
					hasChanged = true;
				}
				_TipPercentage = value;
			}
		}

		private double _ToothHeight;
		public double ToothHeight {
			get {
				return _ToothHeight;
			}
			set {
				if(_ToothHeight != value) {
					hasChanged = true;
				}
				_ToothHeight = value;
			}
		}

		/// <summary>
		/// Positive scaleX takes the larger factor, otherwise the smaller one: (2, 3) becomes (3,
		/// 3) and (-1, 0.5) becomes (-1, -1).
		/// </summary>
		public override void Scale(double scaleX, double scaleY) {
			if(scaleX > 0) {
				double val = Math.Max(scaleX, scaleY);
				scaleY = val;
				scaleX = val;
			} else {
				double val = Math.Min(scaleX, scaleY);
				scaleX = val;
				scaleY = val;
			}

			if(scaleX < 0) {
				int pd = Ref.Code().EndsWith("R") ? -1 : 1;
				X += Width * scaleX * pd;
				scaleX = Math.Abs(scaleX);
			}
			if(scaleY < 0) {
				// A bottom reference moves Y down, as a left one moves X left.
				int pd = Ref.Code().StartsWith("B") ? 1 : -1;
				// Width is used because Height always returns it.
				Y += Width * scaleY * pd;
				scaleY = Math.Abs(scaleY);
			}
			Width *= scaleX;
			ToothHeight *= scaleX;
		}

		public override List<DSegment2D> GenerateSegments(ReferenceLocation targetRef) {
			List<DPoint3D> pts = new List<DPoint3D>();
			double Circ = 2 * Math.PI;
			// Each tooth spans CircPerTooth radians: Rad1 for the outer tip, Rad1 for the root and
			// Rad2 for each flank. TipPercentage is therefore the share of the tooth angle spent
			// on tip and root together. With 10 teeth at 50 %, all four parts are π/20; at 0 % tip
			// and root vanish and the teeth become triangles.
			double TipPercent = TipPercentage / 100;
			double CircPerTooth = Circ / NumberOfTeeth;
			double Rad1 = CircPerTooth / 2 * (TipPercent);
			double Rad2 = (CircPerTooth - Rad1 * 2) / 2;
			// This local Width is the outer radius; the root circle lies ToothHeight inside it.
			double Width = this.Width / 2;

			// Teeth run from the last down and, within a tooth, by falling angle. With y negated,
			// this traces the outline counterclockwise.
			for(int i = NumberOfTeeth - 1; i >= 0; i--) {
				if(Rad1 > 0) {
					pts.Add(new DPoint3D(Width * (float)Math.Cos(CircPerTooth * i + Rad2 * 2 + Rad1), -Width * (float)Math.Sin(CircPerTooth * i + Rad2 * 2 + Rad1), 0));
					pts.Add(new DPoint3D((Width - ToothHeight) * (float)Math.Cos(CircPerTooth * i + Rad2 + Rad1), -(Width - ToothHeight) * (float)Math.Sin(CircPerTooth * i + Rad2 + Rad1), 0));
				}
				pts.Add(new DPoint3D((Width - ToothHeight) * (float)Math.Cos(CircPerTooth * i + Rad2), -(Width - ToothHeight) * (float)Math.Sin(CircPerTooth * i + Rad2), 0));
				pts.Add(new DPoint3D(Width * (float)Math.Cos(CircPerTooth * i), -Width * (float)Math.Sin(CircPerTooth * i), 0));
			}
			List<DSegment2D> segs = new List<DSegment2D>();
			// The modulo joins the last point back to the first, closing the outline.
			for(int p = 0; p < pts.Count; p++) {
				DLine3D temp = new DLine3D(pts[p], pts[(p + 1) % pts.Count]);
				segs.Add(temp);
			}
			segs = OffsetSegments(ConvertRef(segs, ReferenceLocation.CC, targetRef));
			return segs;
		}
	}
}
