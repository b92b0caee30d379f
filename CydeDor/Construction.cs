using System;

namespace CydeDor
{
	// Constructors of the partial geometry classes, as their callers use them.

	public partial class DLine2D
	{
		/// <summary>
		/// Makes a line of two zero points.
		/// </summary>
		public DLine2D()
		{
		}

		/// <summary>
		/// Makes a line from point1 to point2; the points are copied.
		/// </summary>
		public DLine2D(DPoint2D point1, DPoint2D point2)
		{
			if(point1 == null) {throw new ArgumentNullException("point1");}
			if(point2 == null) {throw new ArgumentNullException("point2");}
			P1 = new DPoint2D(point1);
			P2 = new DPoint2D(point2);
		}

		/// <summary>
		/// Makes a line from (x1, y1) to (x2, y2).
		/// </summary>
		public DLine2D(double x1, double y1, double x2, double y2)
		{
			P1 = new DPoint2D(x1, y1);
			P2 = new DPoint2D(x2, y2);
		}

		/// <summary>
		/// Makes a line from the vector point1 to the vector point2.
		/// </summary>
		public DLine2D(Vector2D point1, Vector2D point2)
		{
			P1 = new DPoint2D(point1);
			P2 = new DPoint2D(point2);
		}

		/// <summary>
		/// Makes a 2D line between the end points of the given curve: a copy of a line, the chord
		/// of an arc.
		/// </summary>
		public DLine2D(DSegment2D segment)
		{
			if(segment == null) {throw new ArgumentNullException("segment");}
			P1 = new DPoint2D(segment.P1);
			P2 = new DPoint2D(segment.P2);
		}
	}

	public partial class DLine3D
	{
		/// <summary>
		/// Makes a line of two zero points.
		/// </summary>
		public DLine3D()
		{
		}

		/// <summary>
		/// Makes a line from point1 to point2, each with its own Z.
		/// </summary>
		public DLine3D(DPoint3D point1, DPoint3D point2)
			: base(new DPoint2D(point1), new DPoint2D(point2))
		{
			z1 = point1.Z;
			z2 = point2.Z;
		}

		/// <summary>
		/// Makes a line from the vector point1 to the vector point2, each with its own Z.
		/// </summary>
		public DLine3D(Vector3D point1, Vector3D point2)
			: base(point1.X, point1.Y, point2.X, point2.Y)
		{
			z1 = point1.Z;
			z2 = point2.Z;
		}

		/// <summary>
		/// Makes a line from (x1, y1, z1) to (x2, y2, z2).
		/// </summary>
		public DLine3D(double x1, double y1, double z1, double x2, double y2, double z2)
			: base(x1, y1, x2, y2)
		{
			this.z1 = z1;
			this.z2 = z2;
		}

		/// <summary>
		/// Makes a line between the end points of the given curve, keeping its Z values: a copy
		/// of a line, the chord of an arc.
		/// </summary>
		public DLine3D(DSegment2D segment)
			: base(segment)
		{
			z1 = segment.Z1;
			z2 = segment.Z2;
		}
	}

	public partial class DArc3D
	{
		/// <summary>
		/// Makes an arc of two zero points, a zero bulge and a zero height.
		/// </summary>
		public DArc3D()
		{
		}

		/// <summary>
		/// Makes a copy of the given arc; a 3D arc keeps its height, a 2D arc gets height 0.
		/// </summary>
		public DArc3D(DArc2D arc)
			: base(arc)
		{
			_height = arc.Z1;
		}

		/// <summary>
		/// Makes a copy of the given arc at the given height.
		/// </summary>
		public DArc3D(DArc2D arc, double z)
			: base(arc)
		{
			_height = z;
		}

		/// <summary>
		/// Makes an arc from the start and end points and the bulge, at height z.
		/// </summary>
		public DArc3D(DPoint2D point1, DPoint2D point2, double bulge, double z)
			: base(point1, point2, bulge)
		{
			_height = z;
		}

		/// <summary>
		/// Makes an arc around the centre from point1 to point2 in the given direction, at height z.
		/// </summary>
		public DArc3D(DPoint2D centre, DPoint2D point1, DPoint2D point2, bool counterclockwise, double z)
			: base(centre, point1, point2, counterclockwise)
		{
			_height = z;
		}

		/// <summary>
		/// Makes an arc from the centre, radius, start angle and included angle (radians), at
		/// height z.
		/// </summary>
		public DArc3D(DPoint2D centre, double radius, double startAngleRadians, double inclAngleRadians, double z)
			: base(centre, radius, startAngleRadians, inclAngleRadians)
		{
			_height = z;
		}

		/// <summary>
		/// Makes an arc from the centre, radius, start and end angles (radians) and direction, at
		/// height z.
		/// </summary>
		public DArc3D(DPoint2D centre, double radius, double startAngleRadians, double endAngleRadians, bool counterclockwise, double z)
			: base(centre, radius, startAngleRadians, endAngleRadians, counterclockwise)
		{
			_height = z;
		}
	}

	public partial class DPoint3D
	{
		/// <summary>
		/// Makes the point (0, 0, 0).
		/// </summary>
		public DPoint3D()
		{
		}

		/// <summary>
		/// Makes a point from the given vector.
		/// </summary>
		public DPoint3D(Vector3D vector)
		{
			_x = vector.X;
			_y = vector.Y;
			_z = vector.Z;
		}

		/// <summary>
		/// Makes a point from the given 2D vector and Z value.
		/// </summary>
		public DPoint3D(Vector2D vector, double z)
		{
			_x = vector.X;
			_y = vector.Y;
			_z = z;
		}
	}

	public partial class Bounds
	{
		/// <summary>
		/// Makes the bounds (0, 0, 0) to (0, 0, 0).
		/// </summary>
		public Bounds()
		{
		}
	}

	public partial class DRectangle
	{
		/// <summary>
		/// Makes the rectangle (0, 0) to (0, 0).
		/// </summary>
		public DRectangle()
		{
		}
	}
}
