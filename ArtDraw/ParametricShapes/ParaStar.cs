using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CydeDor;
using CaldaRen.UITypeEditing;
using CaldaRen;

namespace ArtDraw.ParametricShapes
{
	public class ParaStar : ParametricShape
	{
		#region Member Variables
		private double _InnerDiameter;
		private int _NumberOfPoints;
		#endregion

		#region Public Properties
		[DisplayName("Diameter")]
		public override double Width
		{
			get { return base.Width; }
			set
			{
				double overallSize = value;
				base.Width = overallSize;
			}
		}

		[Browsable(false)]
		public override double Height
		{
			// Height mirrors Width, so the star's bounds stay square.
			get { return Width; }
			set
			{
				double overallSize = value;
				this.Width = overallSize;
			}
		}

		[Minimum(10)]
		public double InnerDiameter
		{
			get { return _InnerDiameter; }
			set
			{
				if (_InnerDiameter != value)
					hasChanged = true;
				_InnerDiameter = value;
			}
		}

		[Minimum(2)]
		public int NumberOfPoints
		{
			get { return _NumberOfPoints; }
			set
			{
				if (_NumberOfPoints != value)
					hasChanged = true;
				_NumberOfPoints = value;
			}
		}
		#endregion

		#region Scale()
		public override void Scale(double scaleX, double scaleY)
		{
			if (scaleX < 0) // stretching horizontally to the left
			{
				// A negative factor shifts X by Width * scaleX. For example, Width 100 and scaleX
				// -0.5 give -50 with a left or center reference and +50 with a right reference.
				int direction = Ref.ToString().EndsWith("R") ? -1 : 1; // If we're using the left or center reference, we want the derivative = 1
				X += this.Width * scaleX * direction; // account for the fact that the reference is changing with the scale
				scaleX = Math.Abs(scaleX);
			}
			if (scaleY < 0) // stretching vertically to the top
			{
				int direction = Ref.ToString().StartsWith("B") ? 1 : -1; // If we're using the bottom reference, we want the derivative = 1, as ParametricShape.Scale
				Y += this.Height * scaleY * direction; // account for the fact that the reference is changing with the scale
				scaleY = Math.Abs(scaleY);
			}

			// the scaling should be equal in both directions
			if (scaleX > 0) // stretched to the right
				scaleX = scaleY = Math.Min(scaleX, scaleY);
			else // stretched to the left
				scaleX = scaleY = Math.Max(scaleX, scaleY);

			// One factor is applied to both diameters, keeping the star's proportions.
			InnerDiameter *= scaleX;
			Width *= scaleX;
		}
		#endregion

		#region Generation Functions

		#region GenerateSegments()
		internal override List<DSegment2D> GenerateSegments(ReferenceLocation targetRef)
		{
			List<DSegment2D> edgeList = new List<DSegment2D>();

			// Vertices alternate outer (even index) and inner (odd index). For example, 5 points
			// gives 10 vertices 36 degrees apart. The loop runs to realPoints inclusive so the
			// last segment closes back at angle 2π.
			int realPoints = NumberOfPoints * 2;
			double ro = Height / 2.0;
			double ri = InnerDiameter / 2.0;
			DPoint3D lastpoint = new DPoint3D();

			for (int point = 0; point <= realPoints; point++)
			{
				// Sin drives X and Cos drives Y, so vertex 0 is an outer tip straight up on +Y.
				float resultantAngle = ((float)Math.PI * 2.0f / realPoints) * point;

				DPoint3D p = new DPoint3D(Math.Sin(resultantAngle), Math.Cos(resultantAngle), 0.0);
				if ((point & 1) == 0)
				{
					p.X *= ro;
					p.Y *= ro;
				}
				else
				{
					p.X *= ri;
					p.Y *= ri;
				}
				// lastpoint starts at the origin, so the first vertex only seeds it and no segment
				// is added.
				if (lastpoint.X == 0 && lastpoint.Y == 0)
					lastpoint = p;
				else
				{
					edgeList.Add(new DLine3D(lastpoint.X, lastpoint.Y, 0.0, p.X, p.Y, 0.0));
					lastpoint = p;
				}
			}

			// Outline is built around the center, then moved to the target reference.
			edgeList = OffsetSegments(ConvertRef(edgeList, ReferenceLocation.Center, targetRef));

			return edgeList;
		}
		#endregion
		#endregion
	}
}
