/*
 * Holds the up to four corners of a DXF SOLID entity and writes them as group-code/value text.
 * Each coordinate has its own presence flag. Its setter raises that flag and clears the inherited
 * dxfFresh flag. The per-coordinate writers emit only flagged values, and getExtendedDXF strings
 * them together corner by corner. Bounds computes an axis-aligned box from the corners and uses
 * three or four corners depending on whether x4 was set.
 */
using System;
using CydeDor;

namespace ArtManagedLibrary.OldDXF
{
    [CLSCompliant(false)]
	public class DXFSolid:DXFEntity
	{
		/// <summary>
		/// Group codes: the last digit picks the corner (0 for the first, 3 for the fourth) and the
		/// tens digit picks the axis (1 for x, 2 for y, 3 for z). HEADERCODE goes to the base
		/// constructor as the entity type.
		/// </summary>
		public static string X1CODE = "10";
		public static string X2CODE = "11";
		public static string X3CODE = "12";
		public static string X4CODE = "13";
		public static string Y1CODE = "20";
		public static string Y2CODE = "21";
		public static string Y3CODE = "22";
		public static string Y4CODE = "23";
		public static string Z1CODE = "30";
		public static string Z2CODE = "31";
		public static string Z3CODE = "32";
		public static string Z4CODE = "33";
		public static string HEADERCODE = "SOLID";

		/// <summary>
		/// Each coordinate pairs a presence flag with its value; only the setter raises the flag,
		/// and an unset value stays 0.
		/// </summary>
		bool x1Val = false;
		double x1 = 0;

		bool x2Val = false;
		double x2 = 0;

		bool x3Val = false;
		double x3 = 0;

		bool x4Val = false;
		double x4 = 0;

		bool y1Val = false;
		double y1 = 0;

		bool y2Val = false;
		double y2 = 0;

		bool y3Val = false;
		double y3 = 0;

		bool y4Val = false;
		double y4 = 0;

		bool z1Val = false;
		double z1 = 0;

		bool z2Val = false;
		double z2 = 0;

		bool z3Val = false;
		double z3 = 0;

		bool z4Val = false;
		double z4 = 0;

		/// <summary>
		/// The flags are cleared here, so a new solid writes no coordinates until setters run.
		/// </summary>
		public DXFSolid():base(HEADERCODE)
		{
			x1Val = false;
			x2Val = false;
			x3Val = false;
			x4Val = false;
			y1Val = false;
			y2Val = false;
			y3Val = false;
			y4Val = false;
			z1Val = false;
			z2Val = false;
			z3Val = false;
			z4Val = false;
		}

		public bool hasX1()
		{
			return x1Val;
		}

		public double getX1()
		{
			return x1;
		}

		/// <summary>
		/// All twelve setters share this shape: raise the flag, store the value, and clear dxfFresh
		/// so the entity counts as changed.
		/// </summary>
		public void setX1(double val)
		{
			x1Val = true;
			x1 = val;
			dxfFresh = false;
		}

		/// <summary>
		/// All twelve writers return an empty string for an unset coordinate, otherwise the group
		/// code and the value, each followed by Environment.NewLine.
		/// </summary>
		public string getX1DXF()
		{
			if(x1Val == false) return "";
			// Formatted with the invariant culture, like every value in this class.
			return X1CODE + System.Environment.NewLine + x1.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasX2()
{
			return x2Val;
		}

		public double getX2()
		{
			return x2;
		}

		public void setX2(double val)
		{
			x2Val = true;
			x2 = val;
			dxfFresh = false;
		}

		public string getX2DXF()
		{
			if(x2Val == false) return "";
			return X2CODE + System.Environment.NewLine + x2.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasX3()
		{
			return x3Val;
		}

		public double getX3()
		{
			return x3;
		}

		public void setX3(double val)
		{
			x3Val = true;
			x3 = val;
			dxfFresh = false;
		}

		public string getX3DXF()
		{
			if(x3Val == false) return "";
			return X3CODE + System.Environment.NewLine + x3.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasX4()
		{
			return x4Val;
		}

		public double getX4()
		{
			return x4;
		}

		public void setX4(double val)
		{
			x4Val = true;
			x4 = val;
			dxfFresh = false;
		}

		public string getX4DXF()
		{
			if(x4Val == false) return "";
			return X4CODE + System.Environment.NewLine + x4.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasY1()
		{
			return y1Val;
		}

		public double getY1()
		{
			return y1;
		}

		public void setY1(double val)
		{
			y1Val = true;
			y1 = val;
			dxfFresh = false;
		}

		public string getY1DXF()
		{
			if(y1Val == false) return "";
			return Y1CODE + System.Environment.NewLine + y1.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasY2()
		{
			return y2Val;
		}

		public double getY2()
		{
			return y2;
		}

		public void setY2(double val)
		{
			y2Val = true;
			y2 = val;
			dxfFresh = false;
		}

		public string getY2DXF()
		{
			if(y2Val == false) return "";
			return Y2CODE + System.Environment.NewLine + y2.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasY3()
		{
			return y3Val;
		}

		public double getY3()
		{
			return y3;
		}

		public void setY3(double val)
		{
			y3Val = true;
			y3 = val;
			dxfFresh = false;
		}

		public string getY3DXF()
		{
			if(y3Val == false) return "";
			return Y3CODE + System.Environment.NewLine + y3.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasY4()
		{
			return y4Val;
		}

		public double getY4()
		{
			return y4;
		}

		public void setY4(double val)
		{
			y4Val = true;
			y4 = val;
			dxfFresh = false;
		}

		public string getY4DXF()
		{
			if(y4Val == false) return "";
			return Y4CODE + System.Environment.NewLine + y4.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasZ1()
		{
			return z1Val;
		}

		public double getZ1()
		{
			return z1;
		}

		public void setZ1(double val)
		{
			z1Val = true;
			z1 = val;
			dxfFresh = false;
		}

		public string getZ1DXF()
		{
			if(z1Val == false) return "";
			return Z1CODE + System.Environment.NewLine + z1.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}
		public bool hasZ2()
		{
			return z2Val;
		}

		public double getZ2()
		{
			return z2;
		}

		public void setZ2(double val)
		{
			z2Val = true;
			z2 = val;
			dxfFresh = false;
		}

		public string getZ2DXF()
		{
			if(z2Val == false) return "";
			return Z2CODE + System.Environment.NewLine + z2.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasZ3()
		{
			return z3Val;
		}

		public double getZ3()
		{
			return z3;
		}

		public void setZ3(double val)
		{
			z3Val = true;
			z3 = val;
			dxfFresh = false;
		}

		public string getZ3DXF()
		{
			if(z3Val == false) return "";
			return Z3CODE + System.Environment.NewLine + z3.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}

		public bool hasZ4()
		{
			return z4Val;
		}

		public double getZ4()
		{
			return z4;
		}

		public void setZ4(double val)
		{
			z4Val = true;
			z4 = val;
			dxfFresh = false;
		}

		public string getZ4DXF()
		{
			if(z4Val == false) return "";
			return Z4CODE + System.Environment.NewLine + z4.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
		}


		/// <summary>
		/// Axis-aligned box over the corners. Only hasX4 and hasZ1 are checked; every other
		/// coordinate enters the min/max as stored, and one that was never set counts as 0.
		/// </summary>
		public override Bounds Bounds
		{
			get 
			{
				double minX = 0;
				double maxX = 0;
				double minY = 0;
				double maxY = 0;
				double minZ = 0;
				double maxZ = 0;
				// The fourth corner counts only when x4 was set, and y4 is then used too, whatever
				// y4Val holds.
				if (this.hasX4())
				{
					minX = System.Math.Min(System.Math.Min(this.x1, this.x2), System.Math.Min(this.x3, this.x4));
					minY = System.Math.Min(System.Math.Min(this.y1, this.y2), System.Math.Min(this.y3, this.y4));
					maxX = System.Math.Max(System.Math.Max(this.x1, this.x2), System.Math.Max(this.x3, this.x4));
					maxY = System.Math.Max(System.Math.Max(this.y1, this.y2), System.Math.Max(this.y3, this.y4));
					// Z extents come from all four z values when z1 was set; otherwise minZ and
					// maxZ stay 0.
					if (this.hasZ1())
					{
						minZ = System.Math.Min(System.Math.Min(this.z1, this.z2), System.Math.Min(this.z3, this.z4));
						maxZ = System.Math.Max(System.Math.Max(this.z1, this.z2), System.Math.Max(this.z3, this.z4));
					}
				}
				else
				{
					// Three-corner case. Example: corners (0,0), (4,0) and (0,3) give minX 0, maxX
					// 4, minY 0 and maxY 3, and with no z1 the box runs from (0,0,0) to (4,3,0).
					minX = System.Math.Min(System.Math.Min(this.x1, this.x2), this.x3);
					minY = System.Math.Min(System.Math.Min(this.y1, this.y2), this.y3);
					maxX = System.Math.Max(System.Math.Max(this.x1, this.x2), this.x3);
					maxY = System.Math.Max(System.Math.Max(this.y1, this.y2), this.y3);
					if (this.hasZ1())
					{
						minZ = System.Math.Min(System.Math.Min(this.z1, this.z2), this.z3);
						maxZ = System.Math.Max(System.Math.Max(this.z1, this.z2), this.z3);
					}
				}
				return new Bounds(minX, minY, minZ, maxX, maxY, maxZ);
				
			}
		}


		/// <summary>
		/// Writes corner by corner, x then y then z for each: 10, 20, 30, 11, 21, 31 and so on up
		/// to 33. Unset coordinates add nothing, so a solid with only x and y set on three corners
		/// yields six code/value pairs, with no z codes and no fourth corner.
		/// </summary>
		protected override string getExtendedDXF()
		{
			string[] result = {
									getX1DXF(),
									getY1DXF(), 
									getZ1DXF(), 
									getX2DXF(),
									getY2DXF(),
									getZ2DXF(), 
									getX3DXF(), 
									getY3DXF(), 
									getZ3DXF(),
									getX4DXF(), 
									getY4DXF(), 
									getZ4DXF()
								};

			return string.Concat(result);
		}

		
	}
}
