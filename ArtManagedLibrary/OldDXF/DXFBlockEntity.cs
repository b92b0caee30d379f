/*
 * Describes a block entry by optional integer X, Y, Z and flag values and by optional name and
 * path strings, each with a flag showing whether it was set. Setters store the value, raise that
 * flag and clear the inherited dxfFresh flag. The get*DXF methods turn each set field into a
 * marker line plus a value line, and getExtendedDXF joins them in a fixed order. Bounds ignores
 * the stored fields and is always an all-zero box.
 */
using System;
using System.Xml.Serialization;
using CydeDor;

namespace ArtManagedLibrary.OldDXF
{
	[System.CLSCompliant(false)]
	public class DXFBlockEntity: DXFEntity
	{
		/// <summary>
		/// Unlike the arc and circle, the coordinates here are integers, so they are written
		/// without any fractional part.
		/// </summary>
		private bool isX;
		private int nX;
		private bool isY;
		private int nY;
		private bool isZ;
		private int nZ;
		private bool isFlag;
		private int nFlag;
		private bool isXrefPathName;
		private string xrefPathName;
		private bool isBlockName;
		private string blockName;
		private bool isBlockName1;
		private string blockName1;

		/// <summary>
		/// Hands HEADERCODE to the base entity and starts with all fields unset, so only fields
		/// later set through the setters produce output.
		/// </summary>
		public DXFBlockEntity()
			: base(HEADERCODE)
		{
			isX = false;
			isY = false;
			isZ = false;
			isFlag = false;
			isXrefPathName = false;
			isBlockName = false;
			isBlockName1 = false;
		}

		public static string XCODE = "P$P9";
		public static string YCODE = "P$P-";
		public static string ZCODE = "P$P~";
		public static string FlagCODE = "P$P2";
		public static string XrefPathNameCODE = "P$P<";
		public static string BlockNameCODE = "P$P6";
		public static string BlockName1CODE = "P$I0";
		public static string HEADERCODE = "P$I,";

		public bool hasX()
		{ 
			return isX; 
		} 
		public int getX()
		{ 
			return nX; 
		} 
		public void setX(int val)
		{ 
			isX = true;
			nX = val;

			dxfFresh = false;
		} 
		/// <summary>
		/// After setX(12), this yields the marker in XCODE, a line break, "12" and another line
		/// break. It is empty when X was never set.
		/// </summary>
		public string getXDXF()
		{ 
			if (!isX)
				return string.Empty;
 
			return XCODE + Environment.NewLine + nX.ToString() + Environment.NewLine;
		} 

		public bool hasY()
		{ 
			return isY; 
		} 
		public int getY()
		{ 
			return nY; 
		} 
		public void setY(int val)
		{ 
			isY = true;
			nY = val;

			dxfFresh = false;
		} 
		public string getYDXF()
		{ 
			if (!isY)
				return string.Empty;
 
			return YCODE + Environment.NewLine + nY.ToString() + Environment.NewLine;
		} 
 
		public bool hasZ()
		{ 
			return isZ; 
		} 
		public int getZ()
		{ 
			return nZ; 
		} 
		public void setZ(int val)
		{ 
			isZ = true;
			nZ = val;

			dxfFresh = false;
		} 
		public string getZDXF()
		{ 
			if (!isZ)
				return string.Empty;

			return ZCODE + Environment.NewLine + nZ.ToString() + Environment.NewLine;
		} 

		public bool hasFlag()
		{ 
			return isFlag; 
		} 
		public int getFlag()
		{ 
			return nFlag; 
		} 
		public void setFlag(int val)
		{ 
			isFlag = true;
			nFlag = val;

			dxfFresh = false;
		} 
		public string getFlagDXF()
		{ 
			if (!isFlag)
				return string.Empty;
 
			return FlagCODE + Environment.NewLine + nFlag.ToString() + Environment.NewLine;
		} 
		public bool hasXrefPathName()
		{ 
			return isXrefPathName; 
		} 
		public string getXrefPathName()
		{ 
			return xrefPathName; 
		} 
		/// <summary>
		/// A null path still marks the field as set. Because string concatenation treats null as
		/// empty, the fragment then becomes the marker followed by a blank line.
		/// </summary>
		public void setXrefPathName(string val)
		{ 
			isXrefPathName = true;
			xrefPathName   = val;

			dxfFresh       = false;
		} 
		public string getXrefPathNameDXF()
		{ 
			if (!isXrefPathName)
				return string.Empty;

			return XrefPathNameCODE + Environment.NewLine + xrefPathName + Environment.NewLine;
		} 

		public bool hasBlockName()
		{ 
			return isBlockName; 
		} 
		public string getBlockName()
		{ 
			return blockName; 
		} 
		public void setBlockName(string val)
		{ 
			isBlockName = true;
			blockName = val;

			dxfFresh = false;
		} 
		public string getBlockNameDXF()
		{ 
			if (!isBlockName)
				return string.Empty;
 
			return BlockNameCODE + Environment.NewLine + blockName + Environment.NewLine;
		} 

		public bool hasBlockName1()
		{ 
			return isBlockName1; 
		} 
		public string getBlockName1()
		{ 
			return blockName1; 
		} 
		public void setBlockName1(string val)
		{ 
			isBlockName1 = true;
			blockName1  = val;

			dxfFresh   = false;
		} 
		public string getBlockName1DXF()
		{ 
			if (!isBlockName1)
				return string.Empty;
 
			return BlockName1CODE + Environment.NewLine + blockName1 + Environment.NewLine;
		} 

		/// <summary>
		/// Always reports a zero box at the origin, regardless of any X, Y or Z that was set.
		/// </summary>
		public override Bounds Bounds
		{
			get { return new Bounds(0, 0, 0, 0, 0, 0); }
		}

		/// <summary>
		/// The order is X, Y and Z, then the two block names, then the path, then the flag. Unset
		/// fields add nothing, so with only X and BlockName set the result is four lines.
		/// </summary>
		protected override string getExtendedDXF()
		{
			return getXDXF() 
				 + getYDXF()
				 + getZDXF()
				 + getBlockNameDXF()
				 + getBlockName1DXF()
				 + getXrefPathNameDXF()
				 + getFlagDXF();
		}
	}
}
