/*
 * Holds the fields of a DXF SHAPE entity and writes them out as group-code/value text. Each value
 * has a presence flag. Its setter raises that flag, stores the value and clears the inherited
 * dxfFresh flag. getExtendedDXF joins the per-field writers, so only values that were set appear
 * in the output. Bounds treats the shape as a single point at its insertion coordinates.
 */
using System;
using System.Globalization;
using CydeDor;

namespace ArtManagedLibrary.OldDXF
{
    [CLSCompliant(false)]
	public class DXFShape:DXFEntity
	{
		/// <summary>
		/// Group codes written on the line before each value; HEADERCODE is passed to the base
		/// constructor as the entity type.
		/// </summary>
		public static string NameCODE = "2";
		public static string XCODE = "10";
		public static string YCODE = "20";
		public static string ZCODE = "30";
		public static string SizeCODE = "40";
		public static string RelativeXScaleCODE = "41";
		public static string RotationalAngleCODE = "50";
		public static string ObliqueAngleCODE = "51";
		public static string HEADERCODE = "SHAPE";

		/// <summary>
		/// Presence flags: only the matching setter raises each one, nothing here lowers it after
		/// construction, and each decides whether its writer emits anything.
		/// </summary>
		bool nameVal = false;
		bool xVal = false;
		bool yVal = false;
		bool zVal = false;
		bool sizeVal = false;
		bool relXscaleVal = false;
		bool rotAngleVal = false;
		bool oblObliqueVal = false;

		/// <summary>
		/// Stored values; a double that was never set stays 0 and reads back as 0 from its getter.
		/// </summary>
		string name;
		double x = 0;
		double y = 0;
		double z = 0;
		double size = 0;
		double relativeXscale = 0;
		double rotationalAngle = 0;
		double obliqueAngle = 0;

		/// <summary>
		/// A point-sized box at the insertion point, since only x, y and z feed it and size, scale
		/// and angles are ignored. With x=3, y=4 and no z set, the box runs from (3,4,0) to
		/// (3,4,0).
		/// </summary>
		public override Bounds Bounds
		{
			get 
			{
				// Z is used only if setZ ran; otherwise both z extents are 0.
				if (this.hasZ())
				{
                    return new Bounds(this.x, this.y, this.z, this.x, this.y, this.z);
				}
                else
                {
                    return new Bounds(this.x, this.y, 0, this.x, this.y, 0);
				}	
			}
		}

		/// <summary>
		/// The base receives HEADERCODE, and the flags are cleared so a new shape writes no fields
		/// until setters run.
		/// </summary>
		public DXFShape():base(HEADERCODE)
		{
			nameVal = false;
			xVal = false;
			yVal = false;
			zVal = false;
			sizeVal = false;
			relXscaleVal = false;
			rotAngleVal = false;
			oblObliqueVal = false;
		}

		public bool hasName()
		{
			return nameVal;
		}

		public string getName()
		{
			return name;
		}

		/// <summary>
		/// Every setter follows this pattern: raise the flag, store the value, then clear the
		/// inherited dxfFresh flag so the change is marked.
		/// </summary>
		public void setName(string val)
		{
			nameVal = true;
			name = val;
			dxfFresh = false;
		}

		/// <summary>
		/// Each writer returns an empty string when its flag is down, otherwise the code line and
		/// the value line, each ended by Environment.NewLine; the name is written exactly as given.
		/// </summary>
		public string getNameDXF()
		{
			if(nameVal == false) return "";
			return NameCODE + System.Environment.NewLine + name + System.Environment.NewLine;
		}

		public bool hasX()
		{
			return xVal;
		}

		public double getX()
		{
			return x;
		}

		public void setX(double val)
		{
			xVal = true;
			x = val;
			dxfFresh = false;
		}

		public string getXDXF()
		{
			if (xVal == false) return "";
			// Values are written with the invariant culture, so 2.5 always comes out as "2.5".
			return XCODE + System.Environment.NewLine + x.ToString(CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasY()
{
			return yVal;
		}

		public double getY()
		{
			return y;
		}

		public void setY(double val)
		{
			yVal = true;
			y = val;
			dxfFresh = false;
		}

		public string getYDXF()
		{
			if (yVal == false) return "";
			return YCODE + System.Environment.NewLine + y.ToString(CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasZ()
		{
			return zVal;
		}

		public double getZ()
		{
			return z;
		}

		public void setZ(double val)
		{
			zVal = true;
			z = val;
			dxfFresh = false;
		}

		public string getZDXF()
		{
			if (zVal == false) return "";
			return ZCODE + System.Environment.NewLine + z.ToString(CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasSize()
		{
			return sizeVal;
		}

		public double getSize()
		{
			return size;
		}

		public void setSize(double val)
		{
			sizeVal = true;
			size = val;
			dxfFresh = false;
		}

		public string getSizeDXF()
		{
			if (sizeVal == false) return "";
			return SizeCODE + System.Environment.NewLine + size.ToString(CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasRelativeXScale()
		{
			return relXscaleVal;
		}

		public double getRelativeXScale()
		{
			return relativeXscale;
		}

		public void setRelativeXScale(double val)
		{
			relXscaleVal = true;
			relativeXscale = val;
			dxfFresh = false;
		}

		public string getRelativeXScaleDXF()
		{
			if (relXscaleVal == false) return "";
			return RelativeXScaleCODE + System.Environment.NewLine + relativeXscale.ToString(CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasRotationalAngle()
		{
			return rotAngleVal;
		}

		public double getRotationalAngle()
		{
			return rotationalAngle;
		}

		public void setRotationalAngle(double val)
		{
			rotAngleVal = true;
			rotationalAngle = val;
			dxfFresh = false;
		}

		public string getRotationalAngleDXF()
		{
			if(rotAngleVal == false) return "";
			return RotationalAngleCODE + System.Environment.NewLine + rotationalAngle.ToString(CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasObliqueAngle()
		{
			return oblObliqueVal;
		}

		public double getObliqueAngle()
		{
			return obliqueAngle;
		}

		public void setObliqueAngle(double val)
		{
			oblObliqueVal = true;
			obliqueAngle = val;
			dxfFresh = false;
		}

		public string getObliqueAngleDXF()
		{
			if(oblObliqueVal == false) return "";
			return ObliqueAngleCODE + System.Environment.NewLine + obliqueAngle.ToString(CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		/// <summary>
		/// Concatenates the writers in group-code order 2, 10, 20, 30, 40, 41, 50, 51, and unset
		/// fields add nothing. With only name "A" and x 2.5 set, the result is "2", "A", "10",
		/// "2.5", each on its own line.
		/// </summary>
		protected override string getExtendedDXF()
		{
			string[] result = {
									getNameDXF(),
									getXDXF(), 
									getYDXF(), 
									getZDXF(), 
									getSizeDXF(),
									getRelativeXScaleDXF(),
									getRotationalAngleDXF(), 
									getObliqueAngleDXF()
								};

			return string.Concat(result);
		}


	}
}
