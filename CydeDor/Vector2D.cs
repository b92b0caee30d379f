/*
 * A two-dimensional vector value type with double-precision coordinates. Its arithmetic methods
 * return new vectors and leave the receiver unchanged, and the operators forward to those methods.
 * Conversions to and from Vector3D drop the z coordinate or set it to zero.
 */
using System;

namespace CydeDor
{
	[Serializable]
	public struct Vector2D
	{
		public Vector2D( double x, double y )
		{
			_x = x;
			_y = y;
		}
		
		/// <summary>
		/// Builds the unit vector at the given angle, measured counter-clockwise from the positive
		/// x axis; for example, pi/2 gives roughly (0, 1).
		/// </summary>
		public Vector2D( double radians )
		{
			_x = Math.Cos( radians );
			_y = Math.Sin( radians );
		}
		
		public static Vector2D		I		= new Vector2D(1, 0);
		
		public static Vector2D		J 		= new Vector2D(0, 1);
		
		public static Vector2D		Zero 	= new Vector2D(0, 0);
		
		public Vector2D Plus( Vector2D vector )
		{
            return new Vector2D( _x + vector._x, _y + vector._y );
		}

		public Vector2D Minus( Vector2D vector )
		{
            return new Vector2D( _x - vector._x, _y - vector._y );
		}
		
		/// <summary>
		/// Quarter turn counter-clockwise: (1, 0) becomes (0, 1).
		/// </summary>
		public Vector2D Rotate90()
		{
			return new Vector2D( -_y, _x );
		}
		
		/// <summary>
		/// Applies the standard 2D rotation matrix, so a positive angle turns the vector
		/// counter-clockwise about the origin.
		/// </summary>
		public Vector2D Rotate( double radians )
		{
			return new Vector2D( _x * Math.Cos(radians) - _y * Math.Sin(radians), _x * Math.Sin(radians) + _y * Math.Cos(radians) );
		}
		
		/// <summary>
		/// Quarter turn clockwise: (1, 0) becomes (0, -1).
		/// </summary>
		public Vector2D RotateNeg90()
		{
			return new Vector2D( _y, -_x );
		}
		
		public Vector2D Negate()
		{
            return new Vector2D( -_x, -_y );
		}
		
		public double	X
		{
			get { return _x; }
			set { _x = value; }
		}
		
		public double	Y
		{
			get { return _y; }
			set { _y = value; }
		}

		public double	Length
		{
			get { return Math.Sqrt( _x*_x + _y*_y ); }
		}
		
		public double	Direction
		{
			// Atan2 returns an angle in the range -pi to pi, with the correct quadrant for every
			// sign combination of x and y.
			get { return Math.Atan2( _y, _x ); }
		}
		
		public bool		IsFinite
		{
			get
			{
				if ( Double.IsNaN(_x) ||
					 Double.IsInfinity(_x) ||
					 Double.IsNaN(_y) ||
					 Double.IsInfinity(_y) )
					return false;
				
				return true;
			}
		}
		
		public Vector3D ToVector3D()
		{
			return new Vector3D( _x, _y, 0 );
		}
		
		public Vector2D Divide( double factor )
		{
			return new Vector2D( _x / factor, _y / factor );
		}
		
		/**
		 * v.Times( d ) = new Vector( v.x * d, v.y * d )
		 */
		public Vector2D Times( double factor )
		{
			return new Vector2D( _x * factor, _y * factor );
		}
		
		/// <summary>
		/// A zero vector is returned as it is, because dividing by a length of zero would produce
		/// NaN coordinates.
		/// </summary>
		public Vector2D Normalized()
		{
			double length = Length;
			
			if ( length == 0.0 )
				return this;
			
			return Divide( length );
		}
		
		public double Dot( Vector2D vector )
		{
			return _x*vector._x + _y*vector._y;
		}
		
		public override string ToString()
		{
			return string.Format("{0:F6},{1:F6}", X, Y );
		}
		
		public static bool operator ==( Vector2D v1, Vector2D v2 )
		{
			// Compares coordinates exactly, with no tolerance, so values that differ only by
			// rounding are unequal and a NaN coordinate is never equal.
			return v1._x == v2._x && v1._y == v2._y;
		}
		
		public static bool operator !=( Vector2D v1, Vector2D v2 )
		{
			return !(v1 == v2);
		}

		public static Vector2D operator +( Vector2D v1, Vector2D v2 )
		{
            return v1.Plus( v2 );
		}

		public static Vector2D operator -( Vector2D v1, Vector2D v2 )
		{
            return v1.Minus( v2 );
		}

		public static Vector2D operator -( Vector2D v )
		{
			return v.Negate();
		}
				
		public static Vector2D operator *( Vector2D v, double d )
		{
			return v.Times( d );
		}

		public static Vector2D operator *( double d, Vector2D v )
		{
			return v.Times( d );
		}

		public static Vector2D operator /( Vector2D v, double d )
		{
			return v.Divide( d );
		}
		
		public static explicit operator Vector2D ( Vector3D vector )
		{
			return vector.ToVector2D();
		}
		
		public override bool Equals( Object obj )
		{
			if ( !(obj is Vector2D) )
				return false;
			
			Vector2D v = (Vector2D) obj;
			
			return this == v;
		}
		
		public override int GetHashCode()
		{
			return ( X.ToString() + "," + Y.ToString() ).GetHashCode();
		}
		
		/// <summary>
		/// Intersects the lines refPoint1 + t*direction1 and refPoint2 + s*direction2. Here d is
		/// their 2D cross product, which is zero for parallel directions and then yields infinite
		/// or NaN coordinates that IsFinite detects. Example: (0,0) with direction (1,0) and (1,-1)
		/// with direction (0,1) give d = 1 and the intersection (1, 0).
		/// </summary>
		public static Vector2D Intersection( 
		    Vector2D refPoint1, Vector2D direction1, 
		    Vector2D refPoint2, Vector2D direction2 )
		{
		    double d = direction1.X * direction2.Y - direction1.Y * direction2.X;
		    
		    Vector2D intersection = new Vector2D(
		        ( ( refPoint1.Y - refPoint2.Y ) * direction1.X * direction2.X +
		          refPoint2.X * direction1.X * direction2.Y -
		          refPoint1.X * direction1.Y * direction2.X
		        ) / d,
		        ( ( refPoint2.X - refPoint1.X ) * direction1.Y * direction2.Y +
		          refPoint1.Y * direction1.X * direction2.Y -
		          refPoint2.Y * direction1.Y * direction2.X
		        ) / d
		    );
		    
		    return intersection;
		}
		
		private double _x;		// [X] Vector X coordinate.
		private double _y;		// [Y] Vector Y coordinate.
	}
	
}
