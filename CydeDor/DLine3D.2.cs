using System;

namespace CydeDor
{
	[Serializable]
	public class DLine3D : DLine2D
	{
		private double z1;
		private double z2;

		#region Properties
		/// <summary>
		/// Get the displacement (delta-x, delta-y, delta-z) vector from P1 to P2
		/// </summary>
		public new Vector3D Displacement { get { return P23D.ToVector3D().Minus(P13D.ToVector3D()); } }

		/// <summary>
		/// Get the starting point of the line (P1)
		/// </summary>
		public new Vector3D Position { get { return P13D.ToVector3D(); } }

		public override double Z1 { get { return z1; } set { z1 = value; } }
		public override double Z2 { get { return z2; } set { z2 = value; } }

		public override Bounds Bounds
		{
			get
			{
				// The XY extent comes from the 2D box, and the Z range spans both end heights. For
				// Z1 5 and Z2 2 the box runs from Z 2 to 5.
				return new Bounds(base.Bounds.XMin, base.Bounds.YMin, Math.Min(Z1, Z2), base.Bounds.XMax, base.Bounds.YMax, Math.Max(Z1, Z2));
			}
		}
		#endregion

		public override string ToString()
		{
			return this.P13D + " --> " + this.P23D;
		}

	}
}
