using System;

namespace CydeDor
{
	[Serializable]
	public partial class DLine2D : DSegment2D
	{
		private Bounds _bounds;

		#region Methods
		/// <summary>
		/// Checks if a point touches the line
		/// </summary>
		/// <param name="point">The point to check if it sits on the line</param>
		/// <returns>Returns true, if this point is on the line</returns>
		public bool IsOnLine(DPoint2D point)
		{
			if (point == null)
				throw new ArgumentNullException("point");

			// Exact zero is required, so floating point rounding can leave a point that is
			// visually on the line reported as off it.
			return Determinant(point) == 0;
		}

		/// <summary>
		/// Checks if the given point is to the left of the line
		/// </summary>
		/// <param name="point">The point to check</param>
		/// <returns>Returns true if the point is to the left of the line</returns>
		public bool IsLeftOfLine(DPoint2D point)
		{
			if (point == null)
				throw new ArgumentNullException("point");

			return Determinant(point) > 0;
		}

		/// <summary>
		/// Checks if the point provided is to the left of, or touching the line
		/// </summary>
		/// <param name="point">The point to check</param>
		/// <returns>Returns true if the point sits to the left of, or on the line</returns>
		public bool IsLeftOfOrOnLine(DPoint2D point)
		{
			if (point == null)
				throw new ArgumentNullException("point");

			return Determinant(point) >= 0;
		}

		/// <summary>
		/// Checks if the point provided is to the right of the line
		/// </summary>
		/// <param name="point">The point to check</param>
		/// <returns>Returns true if the point sits to the right of the line</returns>
		public bool IsRightOfLine(DPoint2D point)
		{
			if (point == null)
				throw new ArgumentNullException("point");

			return Determinant(point) < 0;
		}

		/// <summary>
		/// Checks if the point provided is to the right of, or touching the line
		/// </summary>
		/// <param name="point">The point to check</param>
		/// <returns>Returns true if the point sits to the right of, or on the line</returns>
		public bool IsRightOfOrOnLine(DPoint2D point)
		{
			if (point == null)
				throw new ArgumentNullException("point");

			return Determinant(point) <= 0;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Get the displacement (delta-x, delta-y) vector from P1 to P2
		/// </summary>
		public Vector2D Displacement { get { return P2.ToVector2D().Minus(P1.ToVector2D()); } }

		/// <summary>
		/// Get the displacement (delta-x, delta-y, delta-z) vector from P1 to P2
		/// </summary>
		public Vector3D Displacement3D { get { return P23D.ToVector3D().Minus(P13D.ToVector3D()); } }

		/// <summary>
		/// Get the starting point of the line (P1)
		/// </summary>
		public Vector2D Position { get { return P1.ToVector2D(); } }

        public override Bounds Bounds
        {
            get
            {
                // The box is built lazily and cached; the P1 and P2 setters clear it so it is
                // rebuilt on next read.
                if (_bounds == null)
                    _bounds = new Bounds(Math.Min(P1.X, P2.X), Math.Min(P1.Y, P2.Y), 0.0, Math.Max(P1.X, P2.X), Math.Max(P1.Y, P2.Y), 0.0);
                return _bounds;
            }
        }
		#endregion

		#region Private functions
		/// <summary>
		/// Finds the determinant (AB x AC) between the line defined by the startPoint (P1) and vector (P2-P1) and the given point
		/// <para>
		/// If the result is zero, the given Point is on the line. Greater than zero shows that the Point is to the left,
		/// less than zero that the Point is to the right.
		/// </para>
		/// </summary>
		/// <param name="point">The point to check if it sits on the line</param>
		/// <returns>
		/// Returns negative if the point is on the right hand side of the
		/// line, positive if on the left hand side, and zero if the Point is on the line
		/// </returns>
		private double Determinant(DPoint2D point)
		{
			// The sign is the 2D cross product of P1 to P2 with P1 to point. For P1 (0, 0), P2 (1,
			// 0) and point (0, 1) it is 1*1 - 0*0 = 1, meaning left.
			if (point == null)
				throw new ArgumentNullException("point");

			Vector2D v0 = Displacement;
			Vector2D v1 = point.ToVector2D().Minus(P1.ToVector2D());
			return v0.X * v1.Y - v0.Y * v1.X;
		}
		#endregion

        #region IsWithinLength
        /// <summary>
        /// Checks if the given <c>DPoint2D</c> is within the 
        /// length of the line.
        /// </summary>
        /// <param name="point">
        /// The point to check.
        /// </param>
        /// <returns>
        /// Returns <c>true</c> of the <paramref name="point"/> is within
        /// the bounds of the line, which means the 
        /// <paramref name="point"/> is projected onto the line the value
        /// lies between 0.0 and Displacement.Length.
        /// </returns>
        public bool IsWithinLength(DPoint2D point)
        {
            // The point is within length when its projection falls between P1 and P2, both ends
            // included. A point whose projection is exactly at P1 or P2 counts as within.
            Vector2D pt = point.ToVector2D();
            Vector2D disp = this.Displacement;
            Vector2D v1 = pt.Minus(this.P1.ToVector2D());
            // A negative dot product means the point projects before P1.
            if (v1.Dot(disp) >= 0.0)
            {
                Vector2D v2 = this.P2.ToVector2D();
                // A negative dot product here means the point projects beyond P2.
                return (v2.Minus(pt).Dot(disp) >= 0.0);
            }
            return false;
        }
        #endregion

        public override DPoint2D P1
        {
            get { return base.P1; }
            set
            {
                // The cached box must be cleared before the point changes so that Bounds never
                // returns the box of the old endpoints.
                _bounds = null;
                base.P1 = value;
            }
        }

        public override DPoint2D P2
        {
            get { return base.P2; }
            set
            {
                _bounds = null;
                base.P2 = value;
            }
        }

        public override DSegment2D Translate(double dx, double dy)
        {
            DLine2D temp = new DLine2D(new DPoint2D(this.P1.X + dx, this.P1.Y + dy), new DPoint2D(this.P2.X + dx, this.P2.Y + dy));
            // The cached box is shifted instead of recomputed, because translation keeps its
            // extent.
            if (_bounds != null)
                temp._bounds = new Bounds(_bounds.XMin + dx, _bounds.YMin + dy, 0.0, _bounds.XMax + dx, _bounds.YMax + dy, 0.0);
            return temp;
        }

        public override Vector2D Tangent1()
        {
            Vector2D disp = this.Displacement;
            // Tangent1 points from P1 back away from P2, the reverse of Tangent2.
            return disp.Normalized().Negate();
        }

        public override Vector2D Tangent2()
        {
            return this.Displacement.Normalized();
        }

        public override string ToString()
        {
            return this.P1 + " --> " + this.P2;
        }
	}
}
