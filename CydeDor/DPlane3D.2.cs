/*
 * Represents a plane as a normal vector and a reference point, and sorts points by the sign of the
 * dot product of the normal with the point's offset from that reference: positive is above,
 * negative below, and a point on the plane is neither.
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
			_ref = default(Vector3D);
		}

		public DPlane3D(DPlane3D other)
		{
			if (other == null) throw new ArgumentNullException("other");
			_norm = new Vector3D(other._norm);
			_ref = new Vector3D(other._ref);
		}

        public DPlane3D(Vector3D norm, Vector3D @ref)
        {
            _norm = new Vector3D(norm);
            _ref = new Vector3D(@ref);
        }

		public DPlane3D(Vector3D point1, Vector3D point2, Vector3D point3)
		{
			// The normal is (point2 − point3) × (point2 − point1), so changing the order of the
			// points can flip it and swap above and below.
			Vector3D pa = point2.Minus(point3);
			_norm = pa.Cross(point2.Minus(point1));
			_ref = new Vector3D(point2);
		}

		public Vector3D Norm { get { return _norm; } set { _norm = value; } }
		public Vector3D Ref { get { return _ref; } set { _ref = value; } }

		public bool IsAbovePlane(Vector3D point)
		{
			Vector3D part = point.Minus(_ref);
			return part.Dot(_norm) > 0;
		}

		public bool IsAbovePlane(DPoint3D point)
		{
			if (point == null) throw new ArgumentNullException("point");
			return IsAbovePlane(point.ToVector3D());
		}

		public bool IsBelowPlane(Vector3D point)
		{
			Vector3D part = point.Minus(_ref);
			return part.Dot(_norm) < 0;
		}

		public bool IsBelowPlane(DPoint3D point)
		{
			if (point == null) throw new ArgumentNullException("point");
			return IsBelowPlane(point.ToVector3D());
		}
	}
}
