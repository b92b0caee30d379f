/*
 * Holds the header record of a POLYLINE: its own X, Y, Z, the mesh counts and densities,
 * smoothing, default start and end widths, the code-70 flag and the code-66 vertices flag. Every
 * field pairs a value with a presence flag that only its setter raises, and each setter also
 * clears the inherited dxfFresh flag. getExtendedDXF concatenates the per-field writers, each
 * returning an empty string for an unset field, so the header text carries just the assigned
 * fields. DXFPolyline keeps an instance as its header, reads its layer from it, and emits its DXF
 * ahead of the vertex records and the SEQEND record.
 */
using CydeDor;
using System;

namespace ArtManagedLibrary.OldDXF
{
    /// <summary>
    /// Represents a Polyline DXF Entity header.
    /// </summary>
    [System.CLSCompliant(false)]
    public class DXFPolylineEntity : DXFEntity
    {
        /// <summary>
        /// Group codes written as the first line of each field's pair; each string is emitted
        /// verbatim, so changing one changes the code written for that field.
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
        public static string SmoothingCODE = "75";
        public static string FlagCODE = "70";
        public static string VerticiesFlagCODE = "66";

        // Marks that this is a polyline.
        public static string HEADERCODE = "0\nPOLYLINE\n";

        /// <summary>
        /// One presence flag per field; the getters ignore these flags and return whatever value is
        /// stored, 0 or 0.0 if the setter never ran.
        /// </summary>
        bool hasXFlag = false, hasYFlag = false, hasZFlag = false, hasMeshMCountFlag = false, hasMeshNCountFlag = false, hasMDensityFlag = false, hasNDensityFlag = false, hasDefaultStartWidthFlag = false, hasDefaultEndWidthFlag = false, hasSmoothingFlag = false, hasFlagFlag = false, hasVerticiesFlagFlag = false;
        /// <summary>
        /// Mesh counts, densities and smoothing are kept as doubles and written in double format: a
        /// count of 4 prints as "4", but a fractional value such as 4.5 is written as given.
        /// </summary>
        double x, y, z, meshMCount, meshNCount, mDensity, nDensity, defaultStartWidth, defaultEndWidth, smoothing;
        /// <summary>
        /// The two flag fields are ints and, unlike the doubles, are formatted without an explicit
        /// culture.
        /// </summary>
        int flag, verticiesFlag;

        /// <summary>
        /// The header line passed to the base marks the record as a POLYLINE; every field starts
        /// unset.
        /// </summary>
        public DXFPolylineEntity()
            : base( HEADERCODE )
        {
        }

        public bool hasX()
        {
            return hasXFlag;
        }

        public double getX()
        {
            return x;
        }

        public void setX( double val )
        {
            hasXFlag = true;
            x = val;
            // Each setter takes the same three steps: raise the presence flag, store the value,
            // and clear dxfFresh so earlier generated text is not treated as current.
            dxfFresh = false;
        }

        /// <summary>
        /// For x = -1.25 the result is "10", a newline, "-1.25", a newline; nothing is produced
        /// while x is unset.
        /// </summary>
        public string getXDXF()
        {
            if ( !hasXFlag )
            {
                return string.Empty;
            }
            // Each field is written as its code line and then its value line; the value takes the
            // invariant culture's number format.
            return XCODE + Environment.NewLine + x.ToString( System.Globalization.CultureInfo.InvariantCulture ) + Environment.NewLine;
        }

        public bool hasY()
        {
            return hasYFlag;
        }

        public double getY()
        {
            return y;
        }

        public void setY( double val )
        {
            hasYFlag = true;
            y = val;
            dxfFresh = false;
        }

        public string getYDXF()
        {
            if ( !hasYFlag )
            {
                return string.Empty;
            }

            return YCODE + Environment.NewLine + y.ToString( System.Globalization.CultureInfo.InvariantCulture ) + Environment.NewLine;
        }

        public bool hasZ()
        {
            return hasZFlag;
        }

        public double getZ()
        {
            return z;
        }

        public void setZ( double val )
        {
            hasZFlag = true;
            z = val;
            dxfFresh = false;
        }

        public string getZDXF()
        {
            if ( !hasZFlag )
            {
                return string.Empty;
            }

            return ZCODE + Environment.NewLine + z.ToString( System.Globalization.CultureInfo.InvariantCulture ) + Environment.NewLine;
        }

        /// <summary>
        /// Distinguishes a stored 0.0 from a count never set, since getMeshMCount returns 0.0 in
        /// both cases.
        /// </summary>
        public bool hasMeshMCount()
        {
            return hasMeshMCountFlag;
        }

        public double getMeshMCount()
        {
            return meshMCount;
        }

        public void setMeshMCount( double val )
        {
            hasMeshMCountFlag = true;
            meshMCount = val;
            dxfFresh = false;
        }

        public string getMeshMCountDXF()
        {
            if ( !hasMeshMCountFlag )
            {
                return string.Empty;
            }

            return MeshMCountCODE + Environment.NewLine + meshMCount.ToString( System.Globalization.CultureInfo.InvariantCulture ) + Environment.NewLine;
        }

        public bool hasMeshNCount()
        {
            return hasMeshNCountFlag;
        }

        public double getMeshNCount()
        {
            return meshNCount;
        }

        public void setMeshNCount( double val )
        {
            hasMeshNCountFlag = true;
            meshNCount = val;
            dxfFresh = false;
        }

        public string getMeshNCountDXF()
        {
            if ( !hasMeshNCountFlag )
            {
                return string.Empty;
            }

            return MeshNCountCODE + Environment.NewLine + meshNCount.ToString( System.Globalization.CultureInfo.InvariantCulture ) + Environment.NewLine;
        }

        public bool hasMDensity()
        {
            return hasMDensityFlag;
        }

        public double getMDensity()
        {
            return mDensity;
        }

        public void setMDensity( double val )
        {
            hasMDensityFlag = true;
            mDensity = val;
            dxfFresh = false;
        }

        public string getMDensityDXF()
        {
            if ( !hasMDensityFlag )
            {
                return string.Empty;
            }
            return MDensityCODE + Environment.NewLine + mDensity.ToString( System.Globalization.CultureInfo.InvariantCulture ) + Environment.NewLine;
        }

        public bool hasNDensity()
        {
            return hasNDensityFlag;
        }

        public double getNDensity()
        {
            return nDensity;
        }

        public void setNDensity( double val )
        {
            hasNDensityFlag = true;
            nDensity = val;
            dxfFresh = false;
        }

        public string getNDensityDXF()
        {
            if ( !hasNDensityFlag )
            {
                return string.Empty;
            }

            return NDensityCODE + Environment.NewLine + nDensity.ToString( System.Globalization.CultureInfo.InvariantCulture ) + Environment.NewLine;
        }

        public bool hasDefaultStartWidth()
        {
            return hasDefaultStartWidthFlag;
        }

        public double getDefaultStartWidth()
        {
            return defaultStartWidth;
        }

        public void setDefaultStartWidth( double val )
        {
            hasDefaultStartWidthFlag = true;
            defaultStartWidth = val;
            dxfFresh = false;
        }

        public string getDefaultStartWidthDXF()
        {
            if ( !hasDefaultStartWidthFlag )
            {
                return string.Empty;
            }
            return DefaultStartWidthCODE + Environment.NewLine + defaultStartWidth.ToString( System.Globalization.CultureInfo.InvariantCulture ) + Environment.NewLine;
        }

        public bool hasDefaultEndWidth()
        {
            return hasDefaultEndWidthFlag;
        }

        public double getDefaultEndWidth()
        {
            return defaultEndWidth;
        }

        public void setDefaultEndWidth( double val )
        {
            hasDefaultEndWidthFlag = true;
            defaultEndWidth = val;
            dxfFresh = false;
        }

        public string getDefaultEndWidthDXF()
        {
            if ( !hasDefaultEndWidthFlag )
            {
                return string.Empty;
            }
            return DefaultEndWidthCODE + Environment.NewLine + defaultEndWidth.ToString( System.Globalization.CultureInfo.InvariantCulture ) + Environment.NewLine;
        }

        public bool hasSmoothing()
        {
            return hasSmoothingFlag;
        }

        public double getSmoothing()
        {
            return smoothing;
        }

        public void setSmoothing( double val )
        {
            hasSmoothingFlag = true;
            smoothing = val;
            dxfFresh = false;
        }

        public string getSmoothingDXF()
        {
            if ( !hasSmoothingFlag )
            {
                return string.Empty;
            }
            return SmoothingCODE + Environment.NewLine + smoothing.ToString( System.Globalization.CultureInfo.InvariantCulture ) + Environment.NewLine;
        }

        public bool hasFlag()
        {
            return hasFlagFlag;
        }

        public int getFlag()
        {
            return flag;
        }

        /// <summary>
        /// Stores the code-70 value as given; no bits are checked or merged, so a later call
        /// replaces the whole value.
        /// </summary>
        public void setFlag( int val )
        {
            hasFlagFlag = true;
            flag = val;
            dxfFresh = false;
        }

        public string getFlagDXF()
        {
            if ( !hasFlagFlag )
            {
                return string.Empty;
            }

            // String concatenation turns the int into text: flag = 1 gives "70", a newline, "1", a
            // newline.
            return FlagCODE + Environment.NewLine + flag + Environment.NewLine;
        }

        public bool hasVerticiesFlag()
        {
            return hasVerticiesFlagFlag;
        }

        public int getVerticiesFlag()
        {
            return verticiesFlag;
        }

        public void setVerticiesFlag( int val )
        {
            hasVerticiesFlagFlag = true;
            verticiesFlag = val;
            dxfFresh = false;
        }

        /// <summary>
        /// The code-66 pair is the last one written in the header, after every other field.
        /// </summary>
        public string getVerticiesFlagDXF()
        {
            if ( !hasVerticiesFlagFlag )
            {
                return string.Empty;
            }
            return VerticiesFlagCODE + Environment.NewLine + verticiesFlag + Environment.NewLine;
        }

        /// <summary>
        /// Describes only the header's own point as a zero-size box, with Z = 0.0 when unset; it
        /// takes no account of the vertices, which DXFPolyline.Bounds measures separately.
        /// </summary>
        public override Bounds Bounds
        {
            get
            {
                if ( hasZ() )
                {
                    return new Bounds( x, y, z, x, y, z );
                }
                return new Bounds( x, y, 0.0, x, y, 0.0 );
            }
        }

        protected override string getExtendedDXF()
        {
            // Output order differs from declaration order: smoothing (75) is written before the
            // default widths (40, 41), and the flag (70) and vertices flag (66) come last. A
            // header with only x, y and flag set produces the 10, 20 and 70 pairs, in that order.
            return getXDXF() + getYDXF() + getZDXF() + getMeshMCountDXF() + getMeshNCountDXF() + getMDensityDXF() + getNDensityDXF() + getSmoothingDXF() + getDefaultStartWidthDXF() + getDefaultEndWidthDXF() + getFlagDXF() + getVerticiesFlagDXF();
        }
    }
}
