using System;
using System.Collections.Generic;

namespace CydeDor
{
	[Serializable]
	public struct Vector3D
	{
		/**
		 * Constructor of a vector from its coordinates.
         * @param x Vector x.
         * @param y Vector y.
         * @param z Vector z.
		 */
		public Vector3D( double x, double y, double z )
		{
			_x = x;
			_y = y;
			_z = z;
		}
		
		public Vector3D( Vector3D vector )
		{
			_x = vector._x;
			_y = vector._y;
			_z = vector._z;
		}
		
		/**
		 * Constructor of unit vector with a given argument.
         * @param radians Vector argument.
		 */
		public Vector3D( double radians )
		{
			_x = Math.Cos( radians );
			_y = Math.Sin( radians );
			_z = 0;
		}
		
		public static Vector3D		I		= new Vector3D(1, 0, 0);
		
		public static Vector3D		J 		= new Vector3D(0, 1, 0);
		
		public static Vector3D		K 		= new Vector3D(0, 0, 1);
		
		public static Vector3D		Zero 	= new Vector3D(0, 0, 0);
		
		public double X
		{
			get { return _x; }
			set { _x = value; }
		}
		
		public double Y
		{
			get { return _y; }
			set { _y = value; }
		}
		
		public double Z
		{
			get { return _z; }
			set { _z = value; }
		}
		
		public Vector3D Plus( Vector3D vector )
		{
            return new Vector3D( _x + vector._x, _y + vector._y, _z + vector._z );
		}
		
		public Vector3D Minus( Vector3D vector )
		{
            return new Vector3D( _x - vector._x, _y - vector._y, _z - vector._z );
		}
		
		public Vector3D Divide( double factor )
		{
            return new Vector3D( _x/factor, _y/factor, _z/factor );
		}

		public Vector3D Times( double factor )
		{
            return new Vector3D( _x*factor, _y*factor, _z*factor );
		}
		
		/**
		 * Cross product.
         * v1.Cross( v2 ) = this x v2 = 
         * ( v1.Y * v2.Z - v1.Z * v2.Y, v1.Z * v2.X - v1.X * v2.Z, v1.X * v2.Y - v1.Y * v2.X )
		 */
		public Vector3D Cross( Vector3D vector )
		{
            return new Vector3D( _y * vector._z - _z * vector._y,
                              _z * vector._x - _x * vector._z,
                              _x * vector._y - _y * vector._x );
		}

		public Vector3D Rotate( Vector3D axis, double angle )
		{
			return Rotate( axis, Zero, angle );
		}
		
		/// <summary>
		/// Rodrigues-style rotation about the line through centre along axis, counter-clockwise by
		/// angle when viewed from the tip of axis. The point is split into a component p along the
		/// unit axis w and a perpendicular part vu; only vu is turned, in the plane spanned by u
		/// and w x u.
		/// </summary>
		public Vector3D Rotate( Vector3D axis, Vector3D centre, double angle )
		{
			// A zero axis stays zero after Normalized, so p is 0 and the point comes back
			// unrotated.
			Vector3D w = axis.Normalized();
			Vector3D v = this.Minus( centre );
			double p = v.Dot(w);
			Vector3D vw = w.Times(p);
			Vector3D vu = v.Minus( vw );
			// If the point lies on the axis, normVu is 0 and u stays zero, so the rotation term
			// vanishes and the point is returned unmoved.
			double normVu = vu.Length;
			Vector3D u = vu.Normalized();
			
			Vector3D vv;
			{
				Vector3D wu = w.Cross( u );
				
				vv = wu.Normalized();
			}
			
			Vector3D ru = vu.Times( Math.Cos( angle ) );
			Vector3D rv = ru.Plus( vv.Times( normVu * Math.Sin( angle ) ) );
			Vector3D rotatedVector = rv.Plus( w.Times( p ) ).Plus( centre );

			return rotatedVector;
		}

		public double Dot( Vector3D vector )
		{
            return _x*vector._x + _y*vector._y + _z*vector._z;
		}

		public double Length
		{
			get
			{
				return Math.Sqrt( _x*_x + _y*_y + _z*_z );
			}
		}
		
		public Vector3D Normalized()
		{
			double length = this.Length;
			
			if ( length == 0.0 )
				return this;
			
			return this.Divide( length );
		}
		
		public Vector3D Negate()
		{
            return new Vector3D( -_x, -_y, -_z );
		}
		
		/// <summary>
		/// The coordinates of this point in the frame of the given axes placed at origin: the
		/// distances of (this - origin) along x, y and z. For unit axes at right angles, x * X + y
		/// * Y + z * Z + origin maps the result back.
		/// </summary>
		public Vector3D ProjectToAxes( Vector3D x, Vector3D y, Vector3D z, Vector3D origin )
		{
			Vector3D v = this.Minus( origin );
			return new Vector3D( v.Dot( x ), v.Dot( y ), v.Dot( z ) );
		}
		
		/// <summary>
		/// Drops Z; the explicit cast from Vector3D uses this.
		/// </summary>
		public Vector2D ToVector2D()
		{
			return new Vector2D( _x, _y );
		}
		
		/// <summary>
		/// Maps each point to plane coordinates (p . direction, p . planeY), with planeY the unit
		/// normal of axis and direction. direction is used as given, so it should already be unit
		/// length and perpendicular to axis for the coordinates to be orthonormal. Parallel axis
		/// and direction make planeY zero, collapsing every Y to 0.
		/// </summary>
		public static List<Vector2D> Project( IList<Vector3D> originalPoints, Vector3D axis, Vector3D direction )
		{
			var planeY = axis.Cross( direction ).Normalized();
			var projectedPoints = new List<Vector2D>();
			
			foreach ( var p in originalPoints )
			{
				projectedPoints.Add( new Vector2D( p.Dot( direction ), p.Dot( planeY ) ) );
			}
			
			return projectedPoints;
		}

		/// <summary>
		/// Single-point form of the list overload, with the same requirements on axis and
		/// direction.
		/// </summary>
		public static Vector2D Project( Vector3D unprojectedPoint, Vector3D axis, Vector3D direction )
		{
			var planeY = axis.Cross( direction ).Normalized();
			
			return new Vector2D( unprojectedPoint.Dot( direction ), unprojectedPoint.Dot( planeY ) );
		}

		public override string ToString()
		{
			return string.Format( "{0:F6},{1:F6},{2:F6}", X, Y, Z );
		}
		
		/// <summary>
		/// Exact comparison of all three coordinates, with no tolerance.
		/// </summary>
		public static bool operator ==( Vector3D v1, Vector3D v2 )
		{
			return v1._x == v2._x && v1._y == v2._y && v1._z == v2._z;
		}
		
		public static bool operator !=( Vector3D v1, Vector3D v2 )
		{
			return !(v1 == v2);
		}
		
		public override bool Equals( Object obj )
		{
			if ( !(obj is Vector3D) )
				return false;
			
			Vector3D v = (Vector3D) obj;
			
			return this == v;
		}
		
		/// <summary>
		/// Hashes the default-format string of each coordinate, which is consistent with exact ==
		/// equality.
		/// </summary>
		public override int GetHashCode()
		{
			return ( _x.ToString() + 
			         "," + _y.ToString() + 
			         "," + _z.ToString() ).GetHashCode();
		}

		public static Vector3D operator +( Vector3D v1, Vector3D v2 )
		{
            return v1.Plus( v2 );
		}

		public static Vector3D operator -( Vector3D v1, Vector3D v2 )
		{
            return v1.Minus( v2 );
		}

		public static Vector3D operator -( Vector3D v )
		{
			return v.Negate();
		}
				
		public static Vector3D operator *( Vector3D vector, double factor )
		{
            return vector.Times( factor );
		}

		public static Vector3D operator *( double factor, Vector3D vector )
		{
            return vector.Times( factor );
		}

		public static Vector3D operator /( Vector3D vector, double factor )
		{
            return vector.Divide( factor );
		}
		
		/**
		 * v1 * v2 = cross( v1, v2 ).
		 */
		public static Vector3D operator *( Vector3D v1, Vector3D v2 )
		{
            return v1.Cross( v2 );
		}
		
		/**
		 * v1 ^ v2 = dot( v1, v2 )
		 */
		public static double operator ^( Vector3D v1, Vector3D v2 )
		{
            return v1.Dot( v2 );
		}
		
		public static explicit operator Vector3D ( Vector2D vector )
		{
			return vector.ToVector3D();
		}
		
		private double _x;		// [X] Vector X coordinate.
		private double _y;		// [Y] Vector Y coordinate.
		private double _z;		// [Z] Vector Z coordinate.
	}
}
