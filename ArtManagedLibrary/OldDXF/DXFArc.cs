/*
 * Holds an arc's optional radius, centre coordinates, start angle and end angle, each paired with
 * a flag that records whether it was ever set. It renders the set values as text for the base
 * entity. Every setter stores its value, raises the matching flag and clears the inherited
 * dxfFresh flag. getExtendedDXF joins the per-field fragments in a fixed order. Bounds derives a
 * box from the arc geometry.
 */
using System;
using System.Globalization;
using CydeDor;

namespace ArtManagedLibrary.OldDXF
{
	[System.CLSCompliant(false)]
	public class DXFArc: DXFEntity
	{
		/// <summary>
		/// Each is-flag records whether the matching value was set. The values start at zero, but a
		/// value is only written out once its flag is true.
		/// </summary>
		private bool isRadius;
		private double fRadius;
		private bool isCentreX;
		private double fCentreX;
		private bool isCentreY;
		private double fCentreY;
		private bool isCentreZ;
		private double fCentreZ;
		private bool isStartAngle;
		private double fStartAngle;
		private bool isEndAngle;
		private double fEndAngle;


		/// <summary>
		/// Passes HEADERCODE to the base entity and starts with every field unset, so a new arc
		/// contributes no extended text until setters are called.
		/// </summary>
		public DXFArc()
			: base(HEADERCODE)
		{
			isRadius = false;
			isCentreX = false;
			isCentreY = false;
			isCentreZ = false;
			isStartAngle = false;
			isEndAngle = false;
		}


		/// <summary>
		/// Marker strings, each written on its own line before the value it labels. The three
		/// centre markers are the same strings the circle and block entities use for their
		/// coordinates.
		/// </summary>
		public static string RadiusCODE = "P$80";
		public static string CentreXCODE = "P$P9";
		public static string CentreYCODE = "P$P-";
		public static string CentreZCODE = "P$P~";
		public static string StartAngleCODE = "P$85";
		public static string EndAngleCODE = "P$82";
		public static string HEADERCODE = "P$T5";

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
		/// Returns the marker line followed by the value line. When the radius was never set it
		/// returns an empty string, so the concatenation in getExtendedDXF simply skips it; the
		/// other get*DXF methods follow the same pattern.
		/// </summary>
		public string getRadiusDXF()
		{
			if (!isRadius)
				return string.Empty;

			// Values are formatted with the invariant culture, so the decimal separator written
			// does not depend on the machine settings.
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

		public bool hasStartAngle()
		{
			return isStartAngle;
		}

		public double getStartAngle()
		{
			return fStartAngle;
		}

		public void setStartAngle(double val)
		{
			isStartAngle  = true;
			fStartAngle   = val;

			dxfFresh      = false;
		}

		public string getStartAngleDXF()
		{
			if (!isStartAngle)
				return string.Empty;

			return StartAngleCODE + Environment.NewLine + fStartAngle.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}

		public bool hasEndAngle()
		{
			return isEndAngle;
		}

		public double getEndAngle()
		{
			return fEndAngle;
		}

		public void setEndAngle(double val)
		{
			isEndAngle  = true;
			fEndAngle   = val;

			dxfFresh    = false;
		}

		public string getEndAngleDXF()
		{
			if (!isEndAngle)
				return string.Empty;

			return EndAngleCODE + Environment.NewLine + fEndAngle.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}

		public override Bounds Bounds
		{
			get
			{
				// Angles are stored in degrees and converted to radians here: 90 becomes 90 / 180
				// × π ≈ 1.5708. Unset centre, radius or angle fields are used as zero rather than
				// checked.
				DArc2D arc = new DArc2D(new DPoint2D(fCentreX, fCentreY), fRadius, fStartAngle / 180.0 * Math.PI, fEndAngle / 180.0 * Math.PI, true);
				Bounds bounds = arc.Bounds;

				// When a centre Z was set, the 2D extent from the arc is rebuilt with that Z as
				// both the minimum and the maximum depth, giving a flat box at that height.
				if (hasCentreZ())
            		bounds = new Bounds(bounds.XMin, bounds.YMin, fCentreZ, bounds.XMax, bounds.YMax, fCentreZ);

				return bounds;
			}
		}

		/// <summary>
		/// Emits the angles first, then centre X, Y and Z, then the radius. Unset fields add
		/// nothing, so an arc with only a radius yields just two lines.
		/// </summary>
		protected override string getExtendedDXF()
		{
			return getStartAngleDXF() + getEndAngleDXF() + getCentreXDXF() + getCentreYDXF() + getCentreZDXF() + getRadiusDXF();
		}
	}
}
