/*
 * Draws a rectangle with its own radius at each corner, or one shared radius while MatchingCorners
 * is on. GenerateSegments first shrinks radii that would overlap along a side. It then walks
 * counterclockwise from the bottom edge, with the bottom-left corner at the origin. A line is
 * added only where a side has straight length left, and an arc only for a nonzero radius.
 */
using System.Collections.Generic;

namespace CydeDor.ParametricShapes {
	[System.ComponentModel.TypeDescriptionProvider(typeof(ParaRoundedRectangleTypeDescriptionProvider))]
	public class ParaRoundedRectangle : ParametricShape {
		public ParaRoundedRectangle() {
			MatchingCorners = true;
		}

		public ParaRoundedRectangle(double width, double height) : this() {
			Width = width;
			Height = height;
			// MatchingCorners is already on here, so this radius also fills the other three
			// corners.
			TopLeftRadius = System.Math.Min(width, height) / 4;
		}

		public ParaRoundedRectangle(ParametricShape other) : this() {
			ConvertShape(this, other);
		}

		private bool _MatchingCorners;
		public bool MatchingCorners {
			get {
				return _MatchingCorners;
			}
			set {
				if(_MatchingCorners != value) {
					hasChanged = true;
				}
				_MatchingCorners = value;
			}
		}

		private double _TopLeftRadius;
		public double TopLeftRadius {
			get {
				return _TopLeftRadius;
			}
			set {
				if(_TopLeftRadius != value) {
					hasChanged = true;
				}
				_TopLeftRadius = value;
				// The copies go straight to the fields, so the other corners' setters and their
				// change checks are skipped.
				if(_MatchingCorners) {
					_TopRightRadius = _BottomRightRadius = _BottomLeftRadius = value;
				}
			}
		}

		private double _TopRightRadius;
		public double TopRightRadius {
			get {
				return _TopRightRadius;
			}
			set {
				if(_TopRightRadius != value) {
					hasChanged = true;
				}
				_TopRightRadius = value;
			}
		}

		private double _BottomLeftRadius;
		public double BottomLeftRadius {
			get {
				return _BottomLeftRadius;
			}
			set {
				if(_BottomLeftRadius != value) {
					hasChanged = true;
				}
				_BottomLeftRadius = value;
			}
		}

		private double _BottomRightRadius;
		public double BottomRightRadius {
			get {
				return _BottomRightRadius;
			}
			set {
				if(_BottomRightRadius != value) {
					hasChanged = true;
				}
				_BottomRightRadius = value;
			}
		}

		/// <summary>
		/// If the two radii on one side sum to more than its length, at least one of them exceeds
		/// half of it. If both do, both are cut to half; otherwise the larger is cut to fill what
		/// the other leaves. Side 10 with radii 8 and 4 gives 6 and 4; radii 6 and 6 give 5 and 5.
		/// </summary>
		private void LimitCornersToSize(ref double cornerA, ref double cornerB, double sideLength) {
			if(cornerA + cornerB > sideLength) {
				double half = sideLength / 2;

				if(cornerA > half
					&& cornerB > half)
				{
					cornerA = half;
					cornerB = half;
				} else if(cornerA > half) {
					cornerA = sideLength - cornerB;
				}else if(cornerB > half){
					cornerB = sideLength - cornerA;
				}
			}
		}
		public override List<DSegment2D> GenerateSegments(ReferenceLocation targetRef) {
			double TopLeft = TopLeftRadius;
			// While MatchingCorners is on, the stored per-corner values are ignored and
			// TopLeftRadius is used for every corner.
			double TopRight = _MatchingCorners ? TopLeftRadius : TopRightRadius;
			double BottomLeft = _MatchingCorners ? TopLeftRadius : BottomLeftRadius;
			double BottomRight = _MatchingCorners ? TopLeftRadius : BottomRightRadius;

			// Clamping only lowers radii, so the first two limits still hold after the last two.
			// The order only decides which corner gives way first, with the longer sides clamped
			// first.
			if(Width > Height || Width==Height) {
				LimitCornersToSize(ref BottomRight, ref BottomLeft, Width);
				LimitCornersToSize(ref TopLeft, ref TopRight, Width);
				LimitCornersToSize(ref BottomLeft, ref TopLeft, Height);
				LimitCornersToSize(ref TopRight, ref BottomRight, Height);
			} else {
				LimitCornersToSize(ref BottomLeft, ref TopLeft, Height);
				LimitCornersToSize(ref TopRight, ref BottomRight, Height);
				LimitCornersToSize(ref BottomRight, ref BottomLeft, Width);
				LimitCornersToSize(ref TopLeft, ref TopRight, Width);
			}

			List<DSegment2D> segs = new List<DSegment2D>();
			if(BottomLeft + BottomRight < Width) {
				segs.Add(new DLine3D(BottomLeft, 0, 0, Width - BottomRight, 0, 0));
			}
			 
			if(BottomRight != 0) {
				segs.Add(new DArc3D(new DPoint2D(Width - BottomRight, BottomRight), new DPoint2D(Width - BottomRight, 0), new DPoint2D(Width - BottomRight, 0) + new DPoint2D(BottomRight, BottomRight), true, 0));
			}

			if(BottomRight + TopRight < Height) {
				segs.Add(new DLine3D(Width, BottomRight, 0, Width, Height - TopRight, 0));
			}

			if(TopRight != 0) {
				segs.Add(new DArc3D(new DPoint2D(Width - TopRight, Height - TopRight), new DPoint2D(Width, Height - TopRight), new DPoint2D(Width, Height - TopRight) + new DPoint2D(-TopRight, TopRight), true, 0));
			}


			if(TopLeft + TopRight < Width) {
				segs.Add(new DLine3D(Width - TopRight, Height, 0, TopLeft, Height, 0));
			}

			if(TopLeft != 0) {
				// The center comes from the end of the previous segment, which is (TopLeft,
				// Height) when the top line was just added.
				segs.Add(new DArc3D(segs[segs.Count - 1].P2 - new DPoint2D(0, TopLeft), new DPoint2D(TopLeft, Height), new DPoint2D(0, Height - TopLeft), true, 0));
			}


			if(TopLeft + BottomLeft < Height) {
				segs.Add(new DLine3D(0, Height - TopLeft, 0, 0, BottomLeft, 0));
			}

			if(BottomLeft != 0) {
				// The arc ends at the first segment's start, which is (BottomLeft, 0) when the
				// bottom line exists, closing the outline.
				segs.Add(new DArc3D(new DPoint2D(0, BottomLeft) + new DPoint2D(BottomLeft, 0), new DPoint2D(0, BottomLeft), segs[0].P1, true, 0));
			}


			segs = OffsetSegments(ConvertRef(segs, ReferenceLocation.BL, targetRef));
			return segs;
		}
	}
}
