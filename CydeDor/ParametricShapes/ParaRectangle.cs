/*
 * Draws a Width by Height rectangle as four lines running counterclockwise from the origin, which
 * is its bottom-left corner. ConvertRef therefore starts from BL, and OffsetSegments then moves it
 * to X, Y and Z.
 */
using System.Collections.Generic;

namespace CydeDor.ParametricShapes {
	public class ParaRectangle : ParametricShape {
		public ParaRectangle() {
		}

		public ParaRectangle(double width, double height) : this() {
			Width = width;
			Height = height;
		}

		public ParaRectangle(ParametricShape other) : this() {
			ConvertShape(this, other);
		}

		public override List<DSegment2D> GenerateSegments(ReferenceLocation targetRef) {
			List<DSegment2D> segs = new List<DSegment2D>();
			segs.Add(new DLine3D(0, 0, 0, Width, 0, 0));
			segs.Add(new DLine3D(Width, 0, 0, Width, Height, 0));
			segs.Add(new DLine3D(Width, Height, 0, 0, Height, 0));
			segs.Add(new DLine3D(0, Height, 0, 0, 0, 0));
			segs = OffsetSegments(ConvertRef(segs, ReferenceLocation.BL, targetRef));
			return segs;
		}
	}
}
