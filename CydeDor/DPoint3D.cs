using System;
using System.Linq;

namespace CydeDor
{
    /// <summary>
    /// Holds a 3d X,Y,Z coordinate.
    /// 
    /// This class is identical to the Point3D class except it is not derived from the coordinate based mathematics library.
    /// </summary>
    [Serializable]
    public partial class DPoint3D
    {
        private double _x;

        private double _y;

        private double _z;

        /// <summary>
        /// Constructor.  Constructs a point from the given values.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="z">The z coordinate.</param>
        public DPoint3D(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        /// <summary>
        /// Constructor.  Constructs a point from the given Point2D with the Z assumed to be 0.
        /// </summary>
        /// <param name="other"></param>
        public DPoint3D(DPoint2D other)
        {
            if(other == null)
            {
                throw new ArgumentNullException(@"other");
            }

            _x = other.X;
            _y = other.Y;
            // A 2D point lies in the Z = 0 plane.
            _z = 0;
        }

        /// <summary>
        /// Constructor.  Constructs a point from the given Point2D, with the given Z value.
        /// </summary>
        /// <param name="other"></param>
        /// <param name="z">The Z coordinate</param>
        public DPoint3D(DPoint2D other, double z)
        {
            if (other == null)
            {
                throw new ArgumentNullException(@"other");
            }

            _x = other.X;
            _y = other.Y;
            _z = z;
        }

        /// <summary>
        /// Constructor.  Constructs a point from the given Point3D
        /// </summary>
        /// <param name="other"></param>
        public DPoint3D(DPoint3D other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(@"other");
            }

            _x = other.X;
            _y = other.Y;
            _z = other.Z;
        }

        /// <summary>
        /// Converts this point into a 3D vector.
        /// </summary>
        /// <returns>This point as a 3D vector.</returns>
        public Vector3D ToVector3D()
        {
            return new Vector3D(X, Y, Z);
        }

        /// <summary>
        /// Converts this to a 2D point, dropping the Z.
        /// </summary>
        /// <returns>This point as a 2D point.</returns>
        public DPoint2D ToDPoint2D()
        {
            return new DPoint2D(_x, _y);
        }

        /// <summary>
        /// The x coordinate of this point.
        /// </summary>
        public double X { get { return _x; } set { _x = value; } }

        /// <summary>
        /// The y coordinate of this point.
        /// </summary>
        public double Y { get { return _y; } set { _y = value; } }

        /// <summary>
        /// The z coordinate of this point.
        /// </summary>
        public double Z { get { return _z; } set { _z = value; } }

        /// <summary>
        /// Gets an empty point (with 0 x,y,z coordinates)
        /// </summary>
        public static DPoint3D Empty
        {
            get
            {
                // A new instance is returned on each access, so changing the result never alters
                // later Empty values.
                return new DPoint3D();
            }
        }

        /// <summary>
        /// Converts the DPoint3D into a DPoint2D
        /// </summary>
        /// <param name="this">The DPoint3D converting.</param>
        /// <returns>The DPoint3D converted into a DPoint2D</returns>
        public static explicit operator DPoint2D(DPoint3D @this)
        {
            // A null point throws NullReferenceException here, not ArgumentNullException.
            return @this.ToDPoint2D();
        }

        /// <summary>
        /// Check whether the <see cref="point"></see> is within the tolerance of the original one.
        /// </summary>
        /// <param name="point">The input point.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns></returns>
        public bool IsWithinDistance(DPoint3D point, double tolerance)
        {
            // A non-positive tolerance falls back to exact equality, so a tolerance of 0 does not
            // allow even rounding error. On this path a null point throws NullReferenceException
            // from point.Equals, not ArgumentNullException.
            if (tolerance <= 0)
            {
                return point.Equals(this);
            }
            else
            {
                if (point == null)
                {
                    throw new ArgumentNullException(@"point");
                }

                double xDist = X - point.X;
                double yDist = Y - point.Y;
                double zDist = Z - point.Z;

                // Compares squared lengths to avoid a square root. Example: offsets (3,4,0) give
                // 25, and a tolerance of 5 gives 25, so the point counts as within distance
                // because the test is inclusive.
                return xDist * xDist + yDist * yDist + zDist * zDist <= tolerance * tolerance;
            }
        }

        /// <summary>
        /// Gets the Euclidean Distance between two 3D Points
        /// </summary>
        /// <param name="point1">The first 3D Point.</param>
        /// <param name="point2">The second 3D Point.</param>
        /// <returns>The Euclidean Distance between two 3D Points</returns>
        public static double Distance(DPoint3D point1, DPoint3D point2)
        {
            if(point1 == null)
            { 
                throw new ArgumentNullException(@"point1"); 
            }
            if(point2 == null)
            {
                throw new ArgumentNullException(@"point2");
            }

            var v1 = point1.ToVector3D();
            // The distance is the length of the difference vector.
            return v1.Minus(point2.ToVector3D()).Length;
        }

        /// <summary>
        /// Gets a string representation of this point.  The string will be in the form of "(x,y,z)"
        /// </summary>
        /// <returns>A string representation of this point.</returns>
        public override string ToString()
        {
            return String.Format("({0},{1},{2})", X, Y, Z);
        }

        /// <summary>
        /// Gets a hashcode of this point.
        /// </summary>
        /// <returns>The hashcode of this point.</returns>
        public override int GetHashCode()
        {
            // Builds the hash from the formatted text of each coordinate, so points that Equals
            // calls equal get the same hash. 0.0 and -0.0 compare equal with == but may format
            // differently, which would give equal points different hashes.
            return (_x.ToString() + "," +
                _y.ToString() + "," +
                _z.ToString()).GetHashCode();
        }

        /// <summary>
        /// Gets whether the given object is equal to this point
        /// </summary>
        /// <param name="obj">The object to check.</param>
        /// <returns>Whether the given object is equal to this point.</returns>
        public override bool Equals(object obj)
        {
            DPoint3D other = obj as DPoint3D;
            if (other != null)
            {
                // Exact double comparison with no tolerance; values that differ only by rounding
                // are unequal. Use IsWithinDistance for approximate matches. A coordinate of NaN
                // makes a point unequal even to itself.
                if (other._x == _x
                    && other._y == _y 
                    && other._z == _z)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets whether point1 is equal to point2
        /// </summary>
        /// <param name="p1">The first point to compare.</param>
        /// <param name="p2">The second point to compare.</param>
        /// <returns>Whether point1 is equal to point2</returns>
        public static bool operator ==(DPoint3D p1, DPoint3D p2)
        {
            // Reference checks are used instead of == on the arguments, because == here would call
            // this operator again and recurse. Exactly one null gives false, both null gives true.
            if (object.ReferenceEquals(p1, null) != object.ReferenceEquals(p2, null))
            {
                return false;
            }
            else if (!object.ReferenceEquals(p1, null))
            {
                // Only reached when p1 is not null; p2 may still be null, and Equals returns false
                // for that.
                return p1.Equals(p2);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Gets whether point1 is not equal to point2
        /// </summary>
        /// <param name="p1">The first point to compare.</param>
        /// <param name="p2">The second point to compare.</param>
        /// <returns>Whether point1 is not equal to point2</returns>
        public static bool operator !=(DPoint3D p1, DPoint3D p2)
        {
            return !(p1 == p2);
        }

        /// <summary>
        /// Multiplies two points, returning a point that is the same as each coordinate multiplied by the corresponding coordinate in the other point.
        /// </summary>
        /// <param name="p1">The first point to multiply.</param>
        /// <param name="p2">The second point to multiply.</param>
        /// <returns>Two points multiplied</returns>
        public static DPoint3D operator *(DPoint3D p1, DPoint3D p2)
        {
            if (object.ReferenceEquals(p1, null))
            {
                throw new ArgumentNullException(@"p1");
            }

            if (object.ReferenceEquals(p2, null))
            {
                throw new ArgumentNullException(@"p2");
            }

            return new DPoint3D(p1.X * p2.X, p1.Y * p2.Y, p1.Z * p2.Z);
        }

        /// <summary>
        /// Multiplies a point by a scalar.
        /// </summary>
        /// <param name="p1">The point to multiply by the scalar f.</param>
        /// <param name="f">The scalar.</param>
        /// <returns>The resulting scaled point.</returns>
        public static DPoint3D operator *(DPoint3D p1, double f)
        {
            if (object.ReferenceEquals(p1, null))
            {
                throw new ArgumentNullException(@"p1");
            }

            return new DPoint3D(p1.X * f, p1.Y * f, p1.Z * f);
        }

        /// <summary>
        /// Multiplies a point by a scalar.
        /// </summary>
        /// <param name="f">The scalar.</param>
        /// <param name="p1">The point to multiply by the scalar f.</param>
        /// <returns>The resulting scaled point.</returns>
        public static DPoint3D operator *(double f, DPoint3D p1)
        {
            if (object.ReferenceEquals(p1, null))
            {
                throw new ArgumentNullException(@"p1");
            }

            return new DPoint3D(p1.X * f, p1.Y * f, p1.Z * f);
        }

        /// <summary>
        /// Divides two points together.  This is generally useful if the point is a scaling factor, and one would like to do percentage based scaling instead of just scaling by a factor.
        /// </summary>
        /// <param name="p1">The point to divide.</param>
        /// <param name="p2">The scaling factor.</param>
        /// <returns>The two points divided together.</returns>
        public static DPoint3D operator /(DPoint3D p1, DPoint3D p2)
        {
            if (object.ReferenceEquals(p1, null))
            {
                throw new ArgumentNullException(@"p1");
            }

            if (object.ReferenceEquals(p2, null))
            {
                throw new ArgumentNullException(@"p2");
            }

            // Divides each coordinate by its counterpart; a zero component in p2 gives infinity or
            // NaN in that coordinate, not an exception.
            return new DPoint3D(p1._x / p2._x, p1._y / p2._y, p1._z / p2._z);
        }

        /// <summary>
        /// Divides a point by a scalar.
        /// </summary>
        /// <param name="p1">The point to divide.</param>
        /// <param name="f">The scalar.</param>
        /// <returns>The resulting user defined point.</returns>
        public static DPoint3D operator /(DPoint3D p1, double f)
        {
            if (object.ReferenceEquals(p1, null))
            {
                throw new ArgumentNullException(@"p1");
            }

            // Dividing by 0 gives infinite or NaN coordinates, not an exception.
            return new DPoint3D(p1.X / f, p1.Y / f, p1.Z / f);
        }

        /// <summary>
        /// Adds two points together
        /// </summary>
        /// <param name="p1">The first point to add.</param>
        /// <param name="p2">The second point to add.</param>
        /// <returns>Two points added together.</returns>
        public static DPoint3D operator +(DPoint3D p1, DPoint3D p2)
        {
            if (object.ReferenceEquals(p1, null))
            {
                throw new ArgumentNullException(@"p1");
            }

            if (object.ReferenceEquals(p2, null))
            {
                throw new ArgumentNullException(@"p2");
            }

            return new DPoint3D(p1.X + p2.X, p1.Y + p2.Y, p1.Z + p2.Z);
        }

        /// <summary>
        /// Subtracts one point from the other
        /// </summary>
        /// <param name="p1">The point on the left of the subtraction sign (the minuend)</param>
        /// <param name="p2">The point on the right of the subtraction sign (the subtrahend)</param>
        /// <returns>One point subtracted from another.</returns>
        public static DPoint3D operator -(DPoint3D p1, DPoint3D p2)
        {
            if (object.ReferenceEquals(p1, null))
            {
                throw new ArgumentNullException(@"p1");
            }

            if (object.ReferenceEquals(p2, null))
            {
                throw new ArgumentNullException(@"p2");
            }

            return new DPoint3D(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
        }

        /// <summary>
        /// Subtracts one point from the other, with the Z staying the same
        /// </summary>
        /// <param name="p1">The point on the left of the subtraction sign (the minuend)</param>
        /// <param name="p2">The point on the right of the subtraction sign (the subtrahend)</param>
        /// <returns>One point subtracted from another.</returns>
        public static DPoint3D operator -(DPoint3D p1, DPoint2D p2)
        {
            if (object.ReferenceEquals(p1, null))
            {
                throw new ArgumentNullException(@"p1");
            }

            if (object.ReferenceEquals(p2, null))
            {
                throw new ArgumentNullException(@"p2");
            }

            // Only X and Y are subtracted; Z is carried over from p1 unchanged.
            return new DPoint3D(p1.X - p2.X, p1.Y - p2.Y, p1.Z);
        }

        /// <summary>
        /// Scales the point in respect to a reference location
        /// </summary>
        /// <param name="referenceLocation">The reference location from which to scale</param>
        /// <param name="scaleX">The scale amount in the X.</param>
        /// <param name="scaleY">The scale amount in the Y.</param>
        /// <param name="scaleZ">The scale amount in the Z.</param>
        /// <returns>The scaled point.</returns>
        public DPoint3D ScaleFrom(DPoint3D referenceLocation, double scaleX, double scaleY, double scaleZ)
        {
            // referenceLocation has no null check, so a null throws NullReferenceException here.
            double diffX = X - referenceLocation.X;
            double diffY = Y - referenceLocation.Y;
            double diffZ = Z - referenceLocation.Z;

            // Each axis is scaled about the reference point. Example: point (4,0,0) scaled by 2
            // from (2,0,0) gives (6,0,0).
            return new DPoint3D(referenceLocation.X + diffX * scaleX, referenceLocation.Y + diffY * scaleY, referenceLocation.Z + diffZ * scaleZ);
        }

        /// <summary>
        /// Rotates this point around the origin of (0,0) by the given number of radians.
        /// </summary>
        /// <param name="radians">The number of radians.</param>
        /// <returns>The rotated point.</returns>
        public DPoint3D Rotate(double radians)
        {
            // Standard 2D rotation about the Z axis, counterclockwise for positive radians; Z is
            // kept. Example: (1,0,z) rotated by pi/2 gives about (0,1,z), with tiny rounding error
            // in X.
            return new DPoint3D(_x * Math.Cos(radians) - _y * Math.Sin(radians), _x * Math.Sin(radians) + _y * Math.Cos(radians), _z);
        }

        /// <summary>
        /// Multiplies the x,y values by the xy parameter passed in, and the z parameter by the z value passed in
        /// </summary>
        /// <param name="xy">The modifier for the x and y values</param>
        /// <param name="z">The modifier for the z value</param>
        /// <returns></returns>
        public DPoint3D Multiply(double xy, double z)
        {
            return new DPoint3D(xy * _x, xy * _y, z * _z);
        }

        /// <summary>
        /// Performs a linear interpolation between two points.
        /// </summary>
        /// <param name="start">The starting point.</param>
        /// <param name="end">The end point.</param>
        /// <param name="percent">The percent between the two.  If 0, returns the start point.  If 1, returns the end point</param>
        /// <returns>A point that is between the two that was passed in.</returns>
        public static DPoint3D Lerp(DPoint3D start, DPoint3D end, double percent)
        {
            // Percent is not clamped, so values outside 0..1 extrapolate past start or end.
            // Example: start (0,0,0), end (10,0,0), percent 0.25 gives (2.5,0,0). A null start or
            // end throws ArgumentNullException from the operators.
            return start + percent * (end - start);
        }
    }
}
