/*
 * Represents a plane by a normal and a reference point, and classifies a point by the sign of its
 * offset from that reference projected onto the normal.
 */
using System;
namespace CydeDor
{
	public class DPlane3D
	{
		private Vector3D _norm;
		private Vector3D _ref;
		public DPlane3D()
		{
			_norm = Vector3D.I;
			_ref = new Vector3D();
		}
		public DPlane3D(DPlane3D other)
		{
			if(other == null) {throw new ArgumentNullException("other");}
			_norm = new Vector3D(other._norm);
			_ref = new Vector3D(other._ref);
		}
		public DPlane3D(Vector3D norm, Vector3D _ref)
		{
			this._norm = new Vector3D(norm);
			this._ref = new Vector3D(_ref);
		}
		public DPlane3D(Vector3D point1, Vector3D point2, Vector3D point3)
		{
			// The normal is (p3−p2)×(p1−p2) with p2 as the reference and is not normalized;
			// reversing the point order flips which side counts as above.
			_norm = point3.Minus(point2).Cross(point1.Minus(point2));
			this._ref = new Vector3D(point2);
		}
		public Vector3D Norm{get {return _norm;} set {_norm = value;}}
		public Vector3D Ref{get {return _ref;} set {_ref = value;}}
		/// <summary>
		/// A point lying on the plane gives a zero dot product, so it is neither above nor below.
		/// </summary>
		public bool IsAbovePlane(Vector3D point)
		{
			return point.Minus(_ref).Dot(_norm) > 0.0;
		}
		public bool IsAbovePlane(DPoint3D point)
		{
			if(point == null) {throw new ArgumentNullException("point");}
			return IsAbovePlane(point.ToVector3D());
		}
		public bool IsBelowPlane(Vector3D point)
		{
			return point.Minus(_ref).Dot(_norm) < 0.0;
		}
		public bool IsBelowPlane(DPoint3D point)
		{
			if(point == null) {throw new ArgumentNullException("point");}
			return IsBelowPlane(point.ToVector3D());
		}
	}
}
