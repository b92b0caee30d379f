namespace ArtManagedLibrary.OldDXF
{
	/// <summary>
	/// A single point entity. Each value is optional: its has-flag records whether it was set, and
	/// an unset value is left out of the output rather than written as zero.
	/// </summary>
	[System.CLSCompliant( false )]
	public class DXFPoint : DXFEntity
	{
		bool hasXFlag;
		double xVal;
		bool hasYFlag;
		double yVal;
		bool hasZFlag;
		double zVal;
		bool hasPdModeOrientationFlag;
		double pdModeOrientationVal;

		public static string XCODE           = "10";
		public static string YCODE           = "20";
		public static string ZCODE           = "30";
		public static string PdModeOrientationCODE = "50";

		public static string HEADERCODE = "POINT";

		public DXFPoint()
		: base( DXFPoint.HEADERCODE )
		{
			hasXFlag = false;
			hasYFlag = false;
			hasZFlag = false;
			hasPdModeOrientationFlag = false;
		}

		public bool hasX()
		{
			return hasXFlag;
		}

		/// <summary>
		/// Returns 0 when X was never set, so call hasX to tell that apart from a real zero.
		/// </summary>
		public double getX()
		{
			return xVal;
		}

		public void    setX( double val )
		{
			hasXFlag = true;
			xVal = val;
			dxfFresh = false;
		}

		/// <summary>
		/// Writes a code line and then a value line. For example, x = 2.5 gives "10" and then
		/// "2.5", each ending in Environment.NewLine. ToString uses the invariant culture, so the
		/// decimal separator is always a point.
		/// </summary>
		public  string    getXDXF()
		{
			if( !hasXFlag )
				return string.Empty;
			return
				DXFPoint.XCODE + System.Environment.NewLine + xVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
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

		public  string    getYDXF()
		{
			if( !hasYFlag )
				return string.Empty;
			return
				DXFPoint.YCODE + System.Environment.NewLine + yVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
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

		public  string    getZDXF()
		{
			if( !hasZFlag )
				return string.Empty;
			return
				DXFPoint.ZCODE + System.Environment.NewLine + zVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
		}

		public bool hasPdModeOrientation()
		{
			return hasPdModeOrientationFlag;
		}

		public double getPdModeOrientation()
		{
			return pdModeOrientationVal;
		}

		public void    setPdModeOrientation( double val )
		{
			hasPdModeOrientationFlag = true;
			pdModeOrientationVal = val;
			dxfFresh = false;
		}

		public  string    getPdModeOrientationDXF()
		{
			if( !hasPdModeOrientationFlag )
				return string.Empty;
			return
				DXFPoint.PdModeOrientationCODE + System.Environment.NewLine + pdModeOrientationVal.ToString( System.Globalization.CultureInfo.InvariantCulture ) + System.Environment.NewLine;
		}

		/// <summary>
		/// Outputs the extended data which was specified by subclasses of this
		/// class.  This is in addition to the data declared within this base
		/// class which goes into the string returned by <code>getHeaderDXF</code>
		/// </summary>
		/// <returns>The extended DXF string fragment</returns>
		protected override string getExtendedDXF()
		{
			// Pairs are written in the fixed order X, Y, Z, orientation, and any unset one is
			// skipped.
			return
				getXDXF() +
				getYDXF() +
				getZDXF() +
				getPdModeOrientationDXF();
		}

		public override CydeDor.Bounds Bounds
		{
			get {
				// The box has no size, because both corners are the point itself. Without Z it
				// lies at z = 0, and an unset X or Y also counts as 0.
				if( hasZ() )
					return new CydeDor.Bounds( xVal, yVal, zVal, xVal, yVal, zVal );
				return new CydeDor.Bounds( xVal, yVal, 0, xVal, yVal, 0 );
			}
		}
	}
}
