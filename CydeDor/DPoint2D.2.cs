using System;

namespace CydeDor
{
	[Serializable]
	public class DPoint2D
	{
		private double _x;
		private double _y;

		/// <summary>
		/// Initiate the new instance of DPoint2D with given X and Y values
		/// </summary>
		/// <param name="x">The X value of the point</param>
		/// <param name="y">The Y value of the point</param>
		public DPoint2D(double x, double y)
		{
			_x = x;
			_y = y;
		}

		/// <summary>
		/// Initiate the new instance of DPoint2D with existing one
		/// </summary>
		/// <param name="point">The point to copy</param>
		public DPoint2D(DPoint2D point)
		{
			if (point == null) throw new ArgumentNullException("point");
			_x = point._x;
			_y = point._y;
		}

		/// <summary>
		/// Initiate the new instance of DPoint2D from given DPoint3D instance
		/// </summary>
		/// <param name="point">DPoint3D instance to copy X and Y values</param>
		public DPoint2D(DPoint3D point)
		{
			if (point == null) throw new ArgumentNullException("point");
			_x = point.X;
			_y = point.Y;
		}

		/// <summary>
		/// Initiate the new instance of DPoint2D from given Vector2D instance
		/// </summary>
		/// <param name="vector">Vector2D instance to copy X and Y values</param>
		public DPoint2D(Vector2D vector)
		{
			_x = vector.X;
			_y = vector.Y;
		}

		/// <summary>
		/// Checks if the given point sits within the given tolerance of this instance
		/// </summary>
		/// <param name="other">The point to check</param>
		/// <param name="tolerance">The tolerance (or bound) the point must sit in to be considered "within the bound"</param>
		/// <returns>Returns true, if the point is within the given tolerance</returns>
		public bool IsWithinDistance(DPoint2D other, double tolerance)
		{
			if (other == null) throw new ArgumentNullException("other");
			double dx = _x - other._x;
			double dy = _y - other._y;
			// Squared values are compared to avoid a square root. The test is inclusive, so a
			// point exactly at the tolerance is within it.
			return (dx * dx + dy * dy) <= (tolerance * tolerance);
		}

		/// <summary>
		/// Static equals. Compares two points and returns if there euqals each other
		/// </summary>
		/// <param name="point1">First point to compare</param>
		/// <param name="point2">Second point to compare</param>
		/// <returns>Returns true, if both of pints are equal</returns>
		public static bool operator ==(DPoint2D point1, DPoint2D point2)
		{
			if (object.ReferenceEquals(point1, point2))
				return true;

			if (object.ReferenceEquals(point1, null))
				return false;

			if (object.ReferenceEquals(point2, null))
				return false;

			// Exact floating point comparison is used, and no tolerance applies.
			return (point1._x == point2._x && point1._y == point2._y);
		}

		/// <summary>
		/// Equals instance
		/// </summary>
		/// <param name="obj">The obj to compare to this instance</param>
		/// <returns>Returns true, if this instance equals the given parameter</returns>
		public override bool Equals(object obj)
		{
			DPoint2D point = obj as DPoint2D;
			if (object.ReferenceEquals(point, null))
				return false;
			return this == point;
		}

		/// <summary>
		/// Hashcode of this instance
		/// </summary>
		/// <returns>Returns the hashcode of this instance</returns>
		public override int GetHashCode()
		{
			// The hash is built from the text of both values, so points that are equal under ==
			// also get the same hash.
			return (_x.ToString() + "." + _y.ToString()).GetHashCode();
		}

		/// <summary>
		/// Static non-equals. Compares if the two poinst are not equal
		/// </summary>
		/// <param name="point1">First point to compare</param>
		/// <param name="point2">Second point to compare</param>
		/// <returns>Returns true if both points are not equal (false if they are equal)</returns>
		public static bool operator !=(DPoint2D point1, DPoint2D point2)
		{
			if (object.ReferenceEquals(point1, point2))
				return false;

			if (object.ReferenceEquals(point1, null))
				return true;

			if (object.ReferenceEquals(point2, null))
				return true;

			return (point1._x != point2._x || point1._y != point2._y);
		}

		/// <summary>
		/// Calculates the distance between to points
		/// </summary>
		/// <param name="point1">First point</param>
		/// <param name="point2">Second point</param>
		/// <returns>Returns the distance between the points</returns>
		public static double Distance(DPoint2D point1, DPoint2D point2)
		{
			if (point1 == null) throw new ArgumentNullException("point1");
			if (point2 == null) throw new ArgumentNullException("point2");
			return (point1.ToVector2D()).Minus(point2.ToVector2D()).Length;
		}

		public static DPoint2D operator /(DPoint2D point1, DPoint2D point2)
		{
			if (object.ReferenceEquals(point1, null))
				throw new ArgumentNullException("point1");

			if (object.ReferenceEquals(point2, null))
				throw new ArgumentNullException("point2");

			// Despite the operator, this returns the midpoint. For (0, 0) and (4, 2) it gives (2,
			// 1).
			return new DPoint2D((point1._x + point2.X) / 2, (point1.Y + point2.Y) / 2);
		}

		public static DPoint2D Divide(DPoint2D point1, DPoint2D point2)
		{
			return point1 / point2;
		}

		public static DPoint2D operator *(DPoint2D p1, DPoint2D p2)
		{
			if (object.ReferenceEquals(p1, null))
				throw new ArgumentNullException("point1");

			if (object.ReferenceEquals(p2, null))
				throw new ArgumentNullException("point2");

			// Multiplication is componentwise. For (2, 3) and (4, 5) it gives (8, 15).
			return new DPoint2D(p1.X * p2.X, p1.Y * p2.Y);
		}

		public static DPoint2D operator *(DPoint2D p1, double multiplier)
		{
			if (object.ReferenceEquals(p1, null))
				throw new ArgumentNullException("point1");

			return new DPoint2D(p1.X * multiplier, p1.Y * multiplier);
		}

		public static DPoint2D operator +(DPoint2D p1, DPoint2D p2)
		{
			if (object.ReferenceEquals(p1, null))
				throw new ArgumentNullException("point1");

			if (object.ReferenceEquals(p2, null))
				throw new ArgumentNullException("point2");

			return new DPoint2D(p1.X + p2.X, p1.Y + p2.Y);
		}

		public static DPoint2D operator -(DPoint2D p1, DPoint2D p2)
		{
			if (object.ReferenceEquals(p1, null))
				throw new ArgumentNullException("point1");

			if (object.ReferenceEquals(p2, null))
				throw new ArgumentNullException("point2");

			return new DPoint2D(p1.X - p2.X, p1.Y - p2.Y);
		}

		public static double AngleRadians(DPoint2D start, DPoint2D middle, DPoint2D end)
		{
			if (start == null)
				throw new ArgumentNullException("start");

			if (middle == null)
				throw new ArgumentNullException("middle");

			if (end == null)
				throw new ArgumentNullException("end");

			// This is the counterclockwise angle turning from middle to start round to middle to
			// end. The raw difference falls between -2π and 2π.
			double result = Math.Atan2(end._y - middle._y, end._x - middle._x) - Math.Atan2(start._y - middle._y, start._x - middle._x);
		
			// The loops fold the result into [0, 2π). For example, -π/2 becomes 3π/2.
			while (result >= (2.0 * Math.PI))
				result -= (2.0 * Math.PI);
			while (result < 0)
				result += (2.0 * Math.PI);

			return result;
		}

        public static double AngleRadians(Vector2D start, Vector2D middle, Vector2D end)
        {
			double result = Math.Atan2(end.Y - middle.Y, end.X - middle.X) - Math.Atan2(start.Y - middle.Y, start.X - middle.X);

            while (result >= (2.0 * Math.PI))
                result -= (2.0 * Math.PI);
            while (result < 0)
                result += (2.0 * Math.PI);

            return result;	
        }

		/// <summary>
		/// Converts this instance of DPoint2D to Vector2D instance
		/// </summary>
		/// <returns>Returns new instance of Vector2D containing same values</returns>
		public Vector2D ToVector2D()
		{
			return new Vector2D(_x, _y);
		}

		/// <summary>
		/// The X value of the point
		/// </summary>
		public double X { get { return _x; } set { _x = value; } }

		/// <summary>
		/// The Y value of the point
		/// </summary>
		public double Y { get { return _y; } set { _y = value; } }

		/// <summary>
		/// Explicite conversion operator
		/// </summary>
		/// <param name="this">This DPoint2D instance to convert to DPoint3D</param>
		/// <returns>Returns new instance of DPoint3D from given DPoint2D</returns>
		public static explicit operator DPoint3D(DPoint2D @this)
		{
			// The conversion fails on null because @this is passed straight to the DPoint3D
			// constructor.
			return new DPoint3D(@this);
		}

		/// <summary>
		/// Converts instance to string
		/// </summary>
		/// <returns>Returns string representing this instance</returns>
		public override string ToString()
		{
			return string.Format("( {0}, {1} )", this.X, this.Y);
		}

		/// <summary>
		/// Negates the X value of the point
		/// </summary>
		/// <param name="point">The point to mirror around the X axis</param>
		/// <returns>Returns new point mirrored around the X axis</returns>
		public static DPoint2D MirrorX(DPoint2D point)
		{
			return new DPoint2D(-point.X, point.Y);
		}

		/// <summary>
		/// Negates the Y value of the point
		/// </summary>
		/// <param name="point">The point to mirror around the Y axis</param>
		/// <returns>Returns new point mirrored around the Y axis</returns>
		public static DPoint2D MirrorY(DPoint2D point)
		{
			return new DPoint2D(point.X, -point.Y);
		}

		/// <summary>
		/// Scales an instance from a location relative to that location
		/// </summary>
		/// <param name="referenceLocation">The location, to scale from</param>
		/// <param name="scaleX">Value for scaling along the x axis</param>
		/// <param name="scaleY">Value for scaling along the y axis</param>
		/// <returns>Returns new point, which is the result of scale</returns>
		public DPoint2D ScaleFrom(DPoint2D referenceLocation, double scaleX, double scaleY)
		{
			double dx = X - referenceLocation.X;
			double dy = Y - referenceLocation.Y;

			DPoint2D d = new DPoint2D(referenceLocation.X + (dx * scaleX), referenceLocation.Y + (dy * scaleY));

			return d;
		}

		/// <summary>
		/// Rotates the instance about the orign
		/// </summary>
		/// <param name="radians">The number of radians to rotate about</param>
		/// <returns>Returns new instance rotated about orign</returns>
		public DPoint2D Rotate(double radians)
		{
			// This rotates counterclockwise about (0, 0) rather than about the point itself.
			return new DPoint2D(_x * Math.Cos(radians) - _y * Math.Sin(radians), _x * Math.Sin(radians) + _y * Math.Cos(radians));
		}

		/// <summary>
		/// Snaps the target point to the specified polar coordinates
		/// <para>
		/// Polar coordinates are something which defines location. Actually location
		/// of the point can be defined in many ways such as Cartesian (X,Y) and Polar coordinate
		/// system. Polar coordinates set special point as the pole (origin) and locates points
		/// by its angle from polar line connected from pole to the point we want to get location
		/// and its distance from the pole.
		/// </para>
		/// <para>
		/// A polar coordinate system is a two-dimensional system where the position of a point is uniquely
		/// defined by an angle measured from the direction of the polar axis and a distance from the
		/// pole (origin point).
		/// </para>
		/// </summary>
		/// <param name="origin">The origin of the rotation</param>
		/// <param name="target">The target for rotation from origin</param>
		/// <param name="polarIncrement">Increment degree of the polar line to snap poit (by rotating from origin point with this value). This value must be in degrees (0 - 360).</param>
		/// <returns>Returns new (snapped) point from target by snapping with polar increment defined.</returns>
		public static DPoint2D SnapToPolarCoordinates(DPoint2D origin, DPoint2D target, double polarIncrement)
		{
			// The angle is measured at the origin from +X, as Cos and Sin below expect.
			double angle = DPoint2D.AngleRadians(origin + new DPoint2D(1.0, 0.0), origin, target);
			double angleDegrees = angle * (180.0 / Math.PI);

			// The angle is rounded to the nearest multiple of the increment. With an increment of
			// 45, an angle of 50 becomes 45 and 70 becomes 90. An increment of zero produces NaN.
			angleDegrees = Math.Round(angleDegrees / polarIncrement) * polarIncrement;

			angle = Math.PI * angleDegrees / 180.0;

			// The distance from the origin is kept, so only the direction is snapped.
			double distance = DPoint2D.Distance(origin, target);
			DPoint2D direction = new DPoint2D(origin.X + distance * Math.Cos(angle), origin.Y + distance * Math.Sin(angle));

			return direction;
		}

		/// <summary>
		/// Linearly interpolates from start to end using percent.
		/// </summary>
		/// <param name="start">The first point.</param>
		/// <param name="end">The second point.</param>
		/// <param name="percent">The percent to interpolate.</param>
		/// <returns>The linear interpolation of the two points.</returns>
		public static DPoint2D Lerp(DPoint2D start, DPoint2D end, double percent)
		{
			// A percent of 0 gives start and 1 gives end. Values outside 0 to 1 extrapolate along
			// the line.
			return (start + (end - start) * percent);
		}
	}
}
