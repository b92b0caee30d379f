/*
 * Holds a circle's optional centre coordinates and radius, each with a set-flag, and renders the
 * set ones as marker and value lines for the base entity. Each setter clears the inherited
 * dxfFresh flag. getExtendedDXF joins the fragments in a fixed order, and Bounds computes the
 * square that encloses the circle.
 */
using System;
using System.Globalization;
using CydeDor;

namespace ArtManagedLibrary.OldDXF
{
	[System.CLSCompliant(false)]
	public class DXFCircle: DXFEntity
	{
		/// <summary>
		/// Set-flags pair with each value. Values default to zero, and a value is written only when
		/// its flag is true.
		/// </summary>
		private bool isRadius;
		private double fRadius;
		private bool isCentreX;
		private double fCentreX;
		private bool isCentreY;
		private double fCentreY;
		private bool isCentreZ;
		private double fCentreZ;

		public DXFCircle()
			: base(HEADERCODE)
		{
			isRadius = false;
			isCentreX = false;
			isCentreY = false;
			isCentreZ = false;
		}

		public static string RadiusCODE = "P$80";
		public static string CentreXCODE = "P$P9";
		public static string CentreYCODE = "P$P-";
		public static string CentreZCODE = "P$P~";
		public static string HEADERCODE = "P$T8";

		public bool hasRadius()
		{
			return isRadius;
		}

		public double getRadius()
		{
			return fRadius;
		}

		public void setRadius(double val)
		{
			isRadius = true;
			fRadius  = val;

			dxfFresh = false;
		}

		/// <summary>
		/// As in the arc, this returns empty when the radius is unset and formats the value with
		/// the invariant culture.
		/// </summary>
		public string getRadiusDXF()
		{
			if (!isRadius)
				return string.Empty;

			return RadiusCODE + Environment.NewLine + fRadius.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}

		public bool hasCentreX()
		{
			return isCentreX;
		}

		public double getCentreX()
		{
			return fCentreX;
		}

		public void setCentreX(double val)
		{
			isCentreX = true;
			fCentreX  = val;

			dxfFresh  = false;
		}

		public string getCentreXDXF()
		{
			if (!isCentreX)
				return string.Empty;

			return CentreXCODE + Environment.NewLine + fCentreX.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}

		public bool hasCentreY()
		{
			return isCentreY;
		}

		public double getCentreY()
		{
			return fCentreY;
		}

		public void setCentreY(double val)
		{
			isCentreY = true;
			fCentreY  = val;

			dxfFresh = false;
		}

		public string getCentreYDXF()
		{
			if (!isCentreY)
				return string.Empty;

			return CentreYCODE + Environment.NewLine + fCentreY.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}
		public bool hasCentreZ()
		{
			return isCentreZ;
		}

		public double getCentreZ()
		{
			return fCentreZ;
		}

		public void setCentreZ(double val)
		{
			isCentreZ = true;
			fCentreZ  = val;

			dxfFresh = false;
		}

		public string getCentreZDXF()
		{
			if (!isCentreZ)
				return string.Empty;

			return CentreZCODE + Environment.NewLine + fCentreZ.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}

		public override Bounds Bounds
		{
			get 
			{
				// The box extends one radius on each side of the centre: centre (2, 3) with radius
				// 1 gives X from 1 to 3 and Y from 2 to 4. Unset fields count as zero, and a
				// negative radius yields minimums larger than maximums.
				if (hasCentreZ())
					return new Bounds(fCentreX - fRadius, fCentreY - fRadius, fCentreZ,
						fCentreX + fRadius, fCentreY + fRadius, fCentreZ);

				// Without a centre Z, both Z limits are 0 rather than left undefined.
				return new Bounds(fCentreX - fRadius, fCentreY - fRadius, 0,
								  fCentreX + fRadius, fCentreY + fRadius, 0);
			}
		}

		/// <summary>
		/// Writes centre X, Y and Z before the radius, whereas the arc writes its angles first.
		/// </summary>
		protected override string getExtendedDXF()
		{
			return getCentreXDXF() + getCentreYDXF() + getCentreZDXF() + getRadiusDXF();
		}
	}
}
