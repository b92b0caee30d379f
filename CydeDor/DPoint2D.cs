/*
 * A mutable two-dimensional point of two doubles, with equality, arithmetic operators, distance,
 * angle, rotation, scaling, polar snapping and interpolation built around it. Every operator and
 * transform returns a new point and leaves its inputs unchanged, while the X and Y setters change
 * the point in place. Distance and one angle overload go through Vector2D, and
 * SnapToPolarCoordinates combines AngleRadians and Distance. Protocol Buffers stores only the two
 * private coordinate fields, as members 1 and 2.
 */
using System;
using ProtoBuf;

namespace CydeDor {
	[Serializable]
	[ProtoContract(UseProtoMembersOnly = true)]
	public class DPoint2D {
		/// <summary>
		/// Used by both AngleRadians overloads to fold their result into the range [0, 2π).
		/// </summary>
		private const double TWO_PI = 2 * Math.PI;

		public DPoint2D() {
		}

		public DPoint2D(double x, double y) {
			_x = x;
			_y = y;
		}

		public DPoint2D(DPoint2D point) {
			if (point == null) {
				throw new ArgumentNullException("point");
			}
			_x = point._x;
			_y = point._y;
		}

		public DPoint2D(DPoint3D point) {
			if (point == null) {
				throw new ArgumentNullException("point");
			}
			_x = point.X;
			_y = point.Y;
		}

		public DPoint2D(Vector2D vector) {
			_x = vector.X;
			_y = vector.Y;
		}

	    /// <summary>
	    /// Compares squared distance with squared tolerance, so no square root is needed: (3,4)
	    /// against (0,0) with tolerance 5 gives 25 &lt;= 25, which is true. A negative tolerance
	    /// squares to the same value as its positive form.
	    /// </summary>
	    public bool IsWithinDistance(DPoint2D other, double tolerance) {
	        if (other == null) {
	            throw new ArgumentNullException("other");
	        }
	        double deltaX = this._x - other._x;
	        double deltaY = this._y - other._y;
	        return ((((deltaX * deltaX) + (deltaY * deltaY)) <= (tolerance * tolerance)));
	    }

		/// <summary>
		/// The reference check comes first, so two nulls are equal and one null is unequal.
		/// Coordinates are compared exactly with no tolerance, so a NaN coordinate never compares
		/// equal, even with itself.
		/// </summary>
		public static bool operator ==(DPoint2D point1, DPoint2D point2) {
			if (object.ReferenceEquals(point1, point2)) {
				return true;
			}
			if (object.ReferenceEquals(point1, null)) {
				return false;
			}
			if (object.ReferenceEquals(point2, null)) {
				return false;
			}
			return (((point1._x == point2._x)
					&& (point1._y == point2._y)));
		}

		/// <summary>
		/// Returns false for null or any non-DPoint2D object, then relies on the exact comparison
		/// in ==.
		/// </summary>
		public override bool Equals(object obj) {
			DPoint2D point = (obj as DPoint2D);
			if (object.ReferenceEquals(point, null)) {
				return false;
			}
			return this == point;
		}

		/// <summary>
		/// Hashes the text of both coordinates joined by a bar, so (1, 2) hashes the string "1|2".
		/// </summary>
		public override int GetHashCode() {
			return ((((this._x.ToString() + "|") 
					+ this._y.ToString())).GetHashCode());
		}

		/// <summary>
		/// Keeps the same null handling as ==, with each result inverted.
		/// </summary>
		public static bool operator !=(DPoint2D point1, DPoint2D point2) {
			if (object.ReferenceEquals(point1, point2)) {
				return false;
			}
			if (object.ReferenceEquals(point1, null)) {
				return true;
			}
			if (object.ReferenceEquals(point2, null)) {
				return true;
			}
			return (((point1._x != point2._x)
					|| (point1._y != point2._y)));
		}

		/// <summary>
		/// Euclidean length of the difference vector, so (0,0) and (3,4) give 5.
		/// </summary>
		public static double Distance(DPoint2D point1, DPoint2D point2) {
			if (point1 == null) {
				throw new ArgumentNullException("point1");
			}
			if (point2 == null) {
				throw new ArgumentNullException("point2");
			}
			Vector2D v1 = point1.ToVector2D();
			return (v1.Minus(point2.ToVector2D())).Length;
		}

		/// <summary>
		/// Returns the midpoint of the two points, not a quotient: (0,0) / (4,2) gives (2,1).
		/// </summary>
		public static DPoint2D operator /(DPoint2D point1, DPoint2D point2) {
			if (object.ReferenceEquals(point1, null)) {
				throw new ArgumentNullException("point1");
			}
			if (object.ReferenceEquals(point2, null)) {
				throw new ArgumentNullException("point2");
			}
			return new DPoint2D(((point1._x + point2._x) / 2), ((point1._y + point2._y) / 2));
		}

		public static DPoint2D Divide(DPoint2D point1, DPoint2D point2) {
			return (point1 / point2);
		}

		/// <summary>
		/// Multiplies componentwise, so (2,3) * (4,5) gives (8,15).
		/// </summary>
		public static DPoint2D operator *(DPoint2D p1, DPoint2D p2) {
			if (object.ReferenceEquals(p1, null)) {
				throw new ArgumentNullException("point1");
			}
			if (object.ReferenceEquals(p2, null)) {
				throw new ArgumentNullException("point2");
			}
			return new DPoint2D(p1.X * p2.X, p1.Y * p2.Y);
		}

		public static DPoint2D operator *(DPoint2D p1, double multiplier) {
			if (object.ReferenceEquals(p1, null)) {
				throw new ArgumentNullException("point1");
			}
			return new DPoint2D(p1.X * multiplier, p1.Y * multiplier);
		}

		public static DPoint2D operator +(DPoint2D p1, DPoint2D p2) {
			if (object.ReferenceEquals(p1, null)) {
				throw new ArgumentNullException("point1");
			}
			if (object.ReferenceEquals(p2, null)) {
				throw new ArgumentNullException("point2");
			}
			return new DPoint2D(p1.X + p2.X, p1.Y + p2.Y);
		}

		public static DPoint2D operator -(DPoint2D p1, DPoint2D p2) {
			if (object.ReferenceEquals(p1, null)) {
				throw new ArgumentNullException("point1");
			}
			if (object.ReferenceEquals(p2, null)) {
				throw new ArgumentNullException("point2");
			}
			return new DPoint2D(p1.X - p2.X, p1.Y - p2.Y);
		}

		/// <summary>
		/// The difference of the two Atan2 values lies in (-2π, 2π), and the loops fold it into [0,
		/// 2π) as a counterclockwise turn from middle-&gt;start to middle-&gt;end. With start
		/// (1,0), middle (0,0) and end (0,1) the result is π/2, and with start and end swapped it
		/// is -π/2 + 2π = 3π/2.
		/// </summary>
		public static double AngleRadians(DPoint2D start, DPoint2D middle, DPoint2D end) {
			if (start == null) {
				throw new ArgumentNullException("start");
			}
			if (middle == null) {
				throw new ArgumentNullException("middle");
			}
			if (end == null) {
				throw new ArgumentNullException("end");
			}
			// Angle between vectors middle->start and middle->end:
			double angle = (Math.Atan2((end._y - middle._y), (end._x - middle._x)) 
					- Math.Atan2((start._y - middle._y), (start._x - middle._x)));
			while (angle >= TWO_PI) {
				angle -= TWO_PI;
			}
			while (angle < 0) {
				angle += TWO_PI;
			}
			return angle;
		}

		/// <summary>
		/// Same calculation for Vector2D values, without the null checks.
		/// </summary>
		public static double AngleRadians(Vector2D start, Vector2D middle, Vector2D end) {
			// Angle between vectors middle->start and middle->end:
			double angle = (Math.Atan2((end.Y - middle.Y), (end.X - middle.X)) 
                            - Math.Atan2((start.Y - middle.Y), (start.X - middle.X)));
			while (angle >= TWO_PI) {
				angle -= TWO_PI;
			}
			while (angle < 0) {
				angle += TWO_PI;
			}
			return angle;
		}

		public Vector2D ToVector2D() {
			return new Vector2D(this._x, this._y);
		}

		public double X {
			get {
				return this._x;
			}
			set {
				this._x = value;
			}
		}

		public double Y {
			get {
				return this._y;
			}
			set {
				this._y = value;
			}
		}

        public virtual DPoint2D Clone() {
            return new DPoint2D(this);
        }

	    public static explicit operator DPoint3D(DPoint2D @this) {
	        return new DPoint3D(@this);
	    }

	    /// <summary>
	    /// Joins X and Y with a comma, so (1, 2) gives "1,2".
	    /// </summary>
	    public override string ToString() {
	        return string.Format("{0},{1}", this.X, this.Y);
	    }

        public static DPoint2D MirrorX(DPoint2D point) {
            return new DPoint2D(-point.X, point.Y);
        }

        public static DPoint2D MirrorY(DPoint2D point) {
            return new DPoint2D(point.X, -point.Y);
        }

        /// <summary>
        /// Scales each axis's offset from the reference point separately: (3,3) scaled from (1,1)
        /// by 2 and 0.5 gives (5,2).
        /// </summary>
        public DPoint2D ScaleFrom(DPoint2D referenceLocation, double scaleX, double scaleY) {
            double deltaX = this.X - referenceLocation.X;
            double deltaY = this.Y - referenceLocation.Y;
			DPoint2D result = new DPoint2D(
				referenceLocation.X + (deltaX * scaleX),
				referenceLocation.Y + (deltaY * scaleY));
            return result;
        }
		
        /// <summary>
        /// Rotates about (0,0), not about any other point. Positive radians turn counterclockwise,
        /// so (1,0) by π/2 gives about (0,1).
        /// </summary>
        public DPoint2D Rotate(double radians) {
			return new DPoint2D((_x * Math.Cos(radians)) - (this._y * Math.Sin(radians)), 
								(_x * Math.Sin(radians)) + (this._y * Math.Cos(radians)));
		}
        
        /// <summary>
        /// Measures the target's angle from the +X direction at origin, rounds the degrees to the
        /// nearest multiple of polarIncrement and keeps the distance. For origin (0,0), target
        /// (1,1.1) and increment 15, 47.7° becomes 45° and the result is about (1.05,1.05).
        /// Math.Round sends halves to even, so 37.5° becomes 30°. An increment of zero gives NaN
        /// coordinates.
        /// </summary>
        public static DPoint2D SnapToPolarCoordinates(DPoint2D origin, DPoint2D target, double polarIncrement) {
			double angle = DPoint2D.AngleRadians(origin + new DPoint2D(1, 0), origin, target);
			double angleDegrees = (angle) * (180.0 / Math.PI);
			angleDegrees = (Math.Round(angleDegrees / polarIncrement)) * polarIncrement;
			angle = (Math.PI * angleDegrees) / 180.0;
			double distance = DPoint2D.Distance(origin, target);
			return new DPoint2D(
					origin.X + (distance * Math.Cos(angle)),
					origin.Y + (distance * Math.Sin(angle)));
        }

        /// <summary>
        /// A percent of 0 gives start and 1 gives end, and values outside that range extrapolate
        /// along the same line.
        /// </summary>
        public static DPoint2D Lerp(DPoint2D start, DPoint2D end, double percent) {
			return start + ((end - start) * percent);
        }

		/// <summary>
		/// Only NaN is rejected, so infinite coordinates still count as valid.
		/// </summary>
		public virtual bool IsValid() {
			return (!double.IsNaN(this._x) && !double.IsNaN(this._y));
		}
		
		/// <summary>
		/// These two fields are the only state that is serialized, because the contract sets
		/// UseProtoMembersOnly.
		/// </summary>
		[ProtoMember(1)]
		private double _x;
		[ProtoMember(2)]
		private double _y;
	}
}
