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
			// Drawn counterclockwise from the origin as the bottom-left corner, so the conversion
			// starts from BL.
			segs.Add(new DLine3D(0, 0, Z, Width, 0, Z));
			segs.Add(new DLine3D(Width, 0, Z, Width, Height, Z));
			segs.Add(new DLine3D(Width, Height, Z, 0, Height, Z));
			segs.Add(new DLine3D(0, Height, Z, 0, 0, Z));
			segs = OffsetSegments(ConvertRef(segs, ReferenceLocation.BL, targetRef));
			return segs;
		}
	}
}
