/*
 * Holds the optional group values of a POLYLINE header entity and writes them as DXF code/value
 * line pairs. Each value has a has-flag: a setter stores the value, sets the flag and clears the
 * inherited dxfFresh, and the matching get…DXF method returns an empty string while the flag is
 * false. As a result, only values that were set appear in the getExtendedDXF output. Bounds
 * reports the stored point as a zero-size box.
 */
namespace ArtManagedLibrary.OldDXF
{
	[System.CLSCompliant( false )]
	public class DXFPolylineEntity : DXFEntity
	{
		/// <summary>
		/// Each value field is paired with the flag before it. An unset value stays 0, so its
		/// getter cannot tell "unset" from zero; check the has-method instead.
		/// </summary>
		bool hasXFlag;
		double xVal;
		bool hasYFlag;
		double yVal;
		bool hasZFlag;
		double zVal;
		bool hasMeshMCountFlag;
		double meshMCountVal;
		bool hasMeshNCountFlag;
		double meshNCountVal;
		bool hasMDensityFlag;
		double mDensityVal;
		bool hasNDensityFlag;
		double nDensityVal;
		bool hasDefaultStartWidthFlag;
		double defaultStartWidthVal;
		bool hasDefaultEndWidthFlag;
		double defaultEndWidthVal;
		bool hasSmoothingFlag;
		double smoothingVal;
		bool hasFlagFlag;
		/// <summary>
		/// Only flag and verticiesFlag are ints. The mesh counts and densities are doubles and are
		/// written through double formatting, so 3 is written as "3" but 2.5 is written as "2.5".
		/// </summary>
		int flagVal;
		bool hasVerticiesFlagFlag;
		int verticiesFlagVal;

		/// <summary>
		/// These code strings are public, static and writable. Each get…DXF call reads them at that
		/// moment, so assigning a new string changes the output of every instance.
		/// </summary>
		public static string XCODE = "10";
		public static string YCODE = "20";
		public static string ZCODE = "30";
		public static string MeshMCountCODE = "71";
		public static string MeshNCountCODE = "72";
		public static string MDensityCODE = "73";
		public static string NDensityCODE = "74";
		public static string DefaultStartWidthCODE = "40";
		public static string DefaultEndWidthCODE = "41";
		/// <summary>
		/// Smoothing type, written under its own code 75.
		/// </summary>
		public static string SmoothingCODE = "75";
		public static string FlagCODE = "70";
		/// <summary>
		/// Vertices-follow flag, written under its own code 66.
		/// </summary>
		public static string VerticiesFlagCODE = "66";

		/// <summary>
		/// Passed to the base constructor as this entity's header code.
		/// </summary>
		public static string HEADERCODE = "POLYLINE";

		public DXFPolylineEntity()
		: base( HEADERCODE )
		{
			// All flags start false, so a new entity writes no extended fields and its Bounds is
			// the origin.
			hasXFlag = false;
			hasYFlag = false;
			hasZFlag = false;
			hasMeshMCountFlag = false;
			hasMeshNCountFlag = false;
			hasMDensityFlag = false;
			hasNDensityFlag = false;
			hasDefaultStartWidthFlag = false;
			hasDefaultEndWidthFlag = false;
			hasSmoothingFlag = false;
			hasFlagFlag = false;
			hasVerticiesFlagFlag = false;
		}

		public bool hasX()
		{
			return hasXFlag;
		}

		/// <summary>
		/// Returns 0 when X was never set.
		/// </summary>
		public double getX()
		{
			return xVal;
		}

		/// <summary>
		/// Only the inherited dxfFresh is cleared. A DXFPolyline that holds this header keeps its
		/// own cached text.
		/// </summary>
		public void    setX( double val )
		{
			hasXFlag = true;
			xVal = val;
			dxfFresh = false;
		}

		/// <summary>
		/// Writes a code line and then a value line, each ending in Environment.NewLine. Number
		/// text uses the invariant culture.
		/// </summary>
		public  string    getXDXF()
		{
			if( !hasXFlag )
				return string.Empty;
			return
				DXFPolylineEntity.XCODE + System.Environment.NewLine + xVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
		}

		public bool hasY()
		{
			return hasYFlag;
		}

		public double getY()
		{
			return yVal;
		}

		public void    setY( double val )
		{
			hasYFlag = true;
			yVal = val;
			dxfFresh = false;
		}

		/// <summary>
		/// Same format as getXDXF, under code 20; for example, y = -1 gives "20" and then "-1".
		/// </summary>
		public  string    getYDXF()
		{
			if( !hasYFlag )
				return string.Empty;
			return
				DXFPolylineEntity.YCODE + System.Environment.NewLine + yVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
		}

		public bool hasZ()
		{
			return hasZFlag;
		}

		public double getZ()
		{
			return zVal;
		}

		public void    setZ( double val )
		{
			hasZFlag = true;
			zVal = val;
			dxfFresh = false;
		}

		/// <summary>
		/// Written only if setZ was called. The Z value is also what decides the Z extent in
		/// Bounds.
		/// </summary>
		public  string    getZDXF()
		{
			if( !hasZFlag )
				return string.Empty;
			return
				DXFPolylineEntity.ZCODE + System.Environment.NewLine + zVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
		}

		public bool hasMeshMCount()
		{
			return hasMeshMCountFlag;
		}

		public double getMeshMCount()
		{
			return meshMCountVal;
		}

		/// <summary>
		/// No range or integer check is made: any double is stored and written as given.
		/// </summary>
		public void    setMeshMCount( double val )
		{
			hasMeshMCountFlag = true;
			meshMCountVal = val;
			dxfFresh = false;
		}

		public  string    getMeshMCountDXF()
		{
			if( !hasMeshMCountFlag )
				return string.Empty;
			return
				DXFPolylineEntity.MeshMCountCODE + System.Environment.NewLine + meshMCountVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
		}

		public bool hasMeshNCount()
		{
			return hasMeshNCountFlag;
		}

		public double getMeshNCount()
		{
			return meshNCountVal;
		}

		/// <summary>
		/// Same pattern as the M count, under code 72.
		/// </summary>
		public void    setMeshNCount( double val )
		{
			hasMeshNCountFlag = true;
			meshNCountVal = val;
			dxfFresh = false;
		}

		public  string    getMeshNCountDXF()
		{
			if( !hasMeshNCountFlag )
				return string.Empty;
			return
				DXFPolylineEntity.MeshNCountCODE + System.Environment.NewLine + meshNCountVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
		}

		public bool hasMDensity()
		{
			return hasMDensityFlag;
		}

		public double getMDensity()
		{
			return mDensityVal;
		}

		/// <summary>
		/// Stores the value as given, like the other double setters; it is written under code 73.
		/// </summary>
		public void    setMDensity( double val )
		{
			hasMDensityFlag = true;
			mDensityVal = val;
			dxfFresh = false;
		}

		public  string    getMDensityDXF()
		{
			if( !hasMDensityFlag )
				return string.Empty;
			return
				DXFPolylineEntity.MDensityCODE + System.Environment.NewLine + mDensityVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
		}

		public bool hasNDensity()
		{
			return hasNDensityFlag;
		}

		public double getNDensity()
		{
			return nDensityVal;
		}

		/// <summary>
		/// Stores the value as given, like the other double setters; it is written under code 74.
		/// </summary>
		public void    setNDensity( double val )
		{
			hasNDensityFlag = true;
			nDensityVal = val;
			dxfFresh = false;
		}

		public  string    getNDensityDXF()
		{
			if( !hasNDensityFlag )
				return string.Empty;
			return
				DXFPolylineEntity.NDensityCODE + System.Environment.NewLine + nDensityVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
		}

		public bool hasDefaultStartWidth()
		{
			return hasDefaultStartWidthFlag;
		}

		public double getDefaultStartWidth()
		{
			return defaultStartWidthVal;
		}

		/// <summary>
		/// The start width is written under code 40; the end width below is written under code 41.
		/// </summary>
		public void    setDefaultStartWidth( double val )
		{
			hasDefaultStartWidthFlag = true;
			defaultStartWidthVal = val;
			dxfFresh = false;
		}

		public  string    getDefaultStartWidthDXF()
		{
			if( !hasDefaultStartWidthFlag )
				return string.Empty;
			return
				DXFPolylineEntity.DefaultStartWidthCODE + System.Environment.NewLine + defaultStartWidthVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
		}

		public bool hasDefaultEndWidth()
		{
			return hasDefaultEndWidthFlag;
		}

		public double getDefaultEndWidth()
		{
			return defaultEndWidthVal;
		}

		public void    setDefaultEndWidth( double val )
		{
			hasDefaultEndWidthFlag = true;
			defaultEndWidthVal = val;
			dxfFresh = false;
		}

		public  string    getDefaultEndWidthDXF()
		{
			if( !hasDefaultEndWidthFlag )
				return string.Empty;
			return
				DXFPolylineEntity.DefaultEndWidthCODE + System.Environment.NewLine + defaultEndWidthVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
		}

		public bool hasSmoothing()
		{
			return hasSmoothingFlag;
		}

		public double getSmoothing()
		{
			return smoothingVal;
		}

		/// <summary>
		/// The stored double is written as is, for example 6 gives "75" and then "6".
		/// </summary>
		public void    setSmoothing( double val )
		{
			hasSmoothingFlag = true;
			smoothingVal = val;
			dxfFresh = false;
		}

		public  string    getSmoothingDXF()
		{
			if( !hasSmoothingFlag )
				return string.Empty;
			return
				DXFPolylineEntity.SmoothingCODE + System.Environment.NewLine + smoothingVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
		}

		public bool hasFlag()
		{
			return hasFlagFlag;
		}

		public int getFlag()
		{
			return flagVal;
		}

		/// <summary>
		/// Stores any int, including combined bit values, without checks.
		/// </summary>
		public void    setFlag( int val )
		{
			hasFlagFlag = true;
			flagVal = val;
			dxfFresh = false;
		}

		/// <summary>
		/// Unlike the double fields, the number is formatted with ToString() and no culture
		/// argument. For example, a flag of 1 gives "70" and then "1".
		/// </summary>
		public  string    getFlagDXF()
		{
			if( !hasFlagFlag )
				return string.Empty;
			return
				DXFPolylineEntity.FlagCODE + System.Environment.NewLine + flagVal.ToString() + System.Environment.NewLine;
		}

		public bool hasVerticiesFlag()
		{
			return hasVerticiesFlagFlag;
		}

		public int getVerticiesFlag()
		{
			return verticiesFlagVal;
		}

		public void    setVerticiesFlag( int val )
		{
			hasVerticiesFlagFlag = true;
			verticiesFlagVal = val;
			dxfFresh = false;
		}

		/// <summary>
		/// Formatted the same way as getFlagDXF, under code 66.
		/// </summary>
		public  string    getVerticiesFlagDXF()
		{
			if( !hasVerticiesFlagFlag )
				return string.Empty;
			return
				DXFPolylineEntity.VerticiesFlagCODE + System.Environment.NewLine + verticiesFlagVal.ToString() + System.Environment.NewLine;
		}

		/// <summary>
		/// Outputs the extended data which was specified by subclasses of this
		/// class.  This is in addition to the data declared within this base
		/// class which goes into the string returned by <code>getHeaderDXF</code>
		/// </summary>
		/// <returns>The extended DXF string fragment</returns>
		protected override string getExtendedDXF()
		{
			// The write order differs from the field order: smoothing comes before the two widths.
			// With every value set, the codes come out as 10, 20, 30, 71, 72, 73, 74, 75, 40, 41,
			// 70, 66.
			return
				getXDXF() +
				getYDXF() +
				getZDXF() +
				getMeshMCountDXF() +
				getMeshNCountDXF() +
				getMDensityDXF() +
				getNDensityDXF() +
				getSmoothingDXF() +
				getDefaultStartWidthDXF() +
				getDefaultEndWidthDXF() +
				getFlagDXF() +
				getVerticiesFlagDXF();
		}

		/// <summary>
		/// A single-point box at the stored X and Y; unset coordinates count as 0. For example, x =
		/// 1 and y = 2 with no Z give the box (1,2,0)–(1,2,0).
		/// </summary>
		public override CydeDor.Bounds Bounds
		{
			get {
				// The Z value is used only when it was set; otherwise the box lies at Z = 0.
				if( hasZ() )
					return new CydeDor.Bounds( xVal, yVal, zVal, xVal, yVal, zVal );
				return new CydeDor.Bounds( xVal, yVal, 0, xVal, yVal, 0 );
			}
		}
	}
}
