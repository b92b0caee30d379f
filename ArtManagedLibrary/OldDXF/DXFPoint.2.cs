/*
 * Holds one POINT entity: X, Y, Z and the code-51 orientation value, each paired with a flag
 * recording whether it was ever set. Setters store the value, raise that flag and clear the
 * inherited dxfFresh flag. getExtendedDXF joins the per-field writers, and each writer returns an
 * empty string for a field never set, so only assigned fields reach the output. Bounds reduces the
 * point to a zero-size box at its position.
 */
using System;
using CydeDor;

namespace ArtManagedLibrary.OldDXF
{
    /// <summary>
    /// Represents a Point DXF Entity.
    /// </summary>
    [System.CLSCompliant(false)]
    public class DXFPoint : DXFEntity
    {
        public static string XCODE = "10";
        public static string YCODE = "20";
        public static string ZCODE = "30";
        public static string PdModeOrientationCODE = "51";

        // Marks that this is a Point.
        public static string HEADERCODE = "0\nPOINT\n";

        /// <summary>
        /// A field counts as present only after its setter runs, and no method lowers a flag once
        /// it is raised.
        /// </summary>
        bool hasXFlag = false, hasYFlag = false, hasZFlag = false, hasPdModeOrientationFlag = false;
        /// <summary>
        /// Unset coordinates keep the double default 0.0, which the getters and Bounds report as if
        /// they were real values.
        /// </summary>
        double X, Y, Z, PdModeOrientation;

        public DXFPoint()
            : base(HEADERCODE)
        { }

        public bool hasX()
        {
            return hasXFlag;
        }

        public double getX()
        {
            return X;
        }

        public void setX( double val )
        {
            hasXFlag = true;
            X = val;
            // Clearing dxfFresh on every change marks text generated before this call as no longer
            // matching the fields.
            dxfFresh = false;
        }

        /// <summary>
        /// Yields the group-code line followed by the value line: for X = 2.5 the result is "10", a
        /// newline, "2.5", a newline. An unset X yields an empty string, so nothing is written for
        /// it.
        /// </summary>
        public string getXDXF()
        {
            if ( !hasXFlag )
            {
                return string.Empty;
            }
            // The number is formatted by the invariant culture, so the decimal separator is always
            // a period.
            return XCODE + Environment.NewLine + X.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        public bool hasY()
        {
            return hasYFlag;
        }

        public double getY()
        {
            return Y;
        }

        public void setY( double val )
        {
            hasYFlag = true;
            Y = val;
            dxfFresh = false;
        }

        public string getYDXF()
        {
            if ( !hasYFlag )
            {
                return string.Empty;
            }

            return YCODE + Environment.NewLine + Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        public bool hasZ()
        {
            return hasZFlag;
        }

        public double getZ()
        {
            return Z;
        }

        public void setZ( double val )
        {
            hasZFlag = true;
            Z = val;
            dxfFresh = false;
        }

        public string getZDXF()
        {
            if ( !hasZFlag )
            {
                return string.Empty;
            }

            return ZCODE + Environment.NewLine + Z.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        public bool hasPdModeOrientation()
        {
            return hasPdModeOrientationFlag;
        }

        public double getPdModeOrientation()
        {
            return PdModeOrientation;
        }

        public void setPdModeOrientation( double val )
        {
            hasPdModeOrientationFlag = true;
            PdModeOrientation = val;
            dxfFresh = false;
        }

        public string getPdModeOrientationDXF()
        {
            if ( !hasPdModeOrientationFlag )
            {
                return string.Empty;
            }

            return PdModeOrientationCODE + Environment.NewLine + PdModeOrientation.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        /// <summary>
        /// A point has no extent, so the minimum and maximum corners coincide; with no Z set the
        /// box sits at Z = 0.0.
        /// </summary>
        public override Bounds Bounds
        {
            get
            {
                if ( hasZ() )
                {
                    return new Bounds( X, Y, Z, X, Y, Z );
                }
                return new Bounds( X, Y, 0.0, X, Y, 0.0 );
            }
        }

        /// <summary>
        /// Fields appear in the fixed order X, Y, Z, orientation, and each one is omitted when it
        /// was never set.
        /// </summary>
        protected override string getExtendedDXF()
        {
            return getXDXF() + getYDXF() + getZDXF() + getPdModeOrientationDXF();
        }
    }
}
