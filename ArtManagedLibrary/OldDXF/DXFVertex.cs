/*
 * Stores one vertex: its X, Y, Z position plus optional bulge, curve tangent, start width, end
 * width and an integer flag, each with a companion bool recording whether it was assigned. Setters
 * mark the value present and clear the inherited dxfFresh flag. getExtendedDXF joins the
 * code/value pairs of the assigned values in a fixed order. Bounds reports the vertex as a
 * zero-size box at its position.
 */
using System;
using CydeDor;

namespace ArtManagedLibrary.OldDXF {
    [System.CLSCompliant(false)]
    public class DXFVertex : DXFEntity {
        /// <summary>
        /// XCODE, YCODE and ZCODE are resolved from the same arguments as DXFTrace's X1CODE, Y1CODE
        /// and Z1CODE; the other codes are used only by vertices.
        /// </summary>
        public static string XCODE = StringDecryptor.ResolveString(-417040073);
        public static string YCODE = StringDecryptor.ResolveString(-417039905);
        public static string ZCODE = StringDecryptor.ResolveString(-417039993);
        public static string BulgeCODE = StringDecryptor.ResolveString(-417039862);
        public static string CurveTangentCODE = StringDecryptor.ResolveString(-417040306);
        public static string StartWidthCODE = StringDecryptor.ResolveString(-417040316);
        public static string EndWidthCODE = StringDecryptor.ResolveString(-417039558);
        public static string FlagCODE = StringDecryptor.ResolveString(-417039953);

        /// <summary>
        /// Handed to the DXFEntity constructor for every vertex.
        /// </summary>
        public static string HEADERCODE = StringDecryptor.ResolveString(-417044635);

        /// <summary>
        /// As in DXFTrace, each AD flag says whether the value after it was set; unset doubles and
        /// Flag read as 0 through their getters.
        /// </summary>
        private bool XAD;
        private double X;
        private bool YAD;
        private double Y;
        private bool ZAD;
        private double Z;
        private bool BulgeAD;
        private double Bulge;
        private bool CurveTangentAD;
        private double CurveTangent;
        private bool StartWidthAD;
        private double StartWidth;
        private bool EndWidthAD;
        private double EndWidth;
        private bool FlagAD;
        private int Flag;

        /// <summary>
        /// All eight values start unset, so a new vertex writes no groups until setters run.
        /// </summary>
        public DXFVertex()
            : base(HEADERCODE)
        {
            XAD = false;
            YAD = false;
            ZAD = false;
            BulgeAD = false;
            CurveTangentAD = false;
            StartWidthAD = false;
            EndWidthAD = false;
            FlagAD = false;
        }

        public bool hasX()
        {
            return XAD;
        }
        public double getX()
        {
            return X;
        }
        /// <summary>
        /// Marks X present and clears dxfFresh; a later call overwrites the value and clears the
        /// flag again.
        /// </summary>
        public void setX(double val)
        {
            XAD = true;
            X = val;
            dxfFresh = false;
        }
        /// <summary>
        /// Empty when X was never set. Otherwise it returns the code line and the invariant-formatted
        /// value, each followed by Environment.NewLine.
        /// </summary>
        public string getXDXF()
        {
            if (!XAD)
                return "";
            return XCODE + Environment.NewLine + X.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }
        public bool hasY()
        {
            return YAD;
        }
        public double getY()
        {
            return Y;
        }
        public void setY(double val)
        {
            YAD = true;
            Y = val;
            dxfFresh = false;
        }
        public string getYDXF()
        {
            if (!YAD)
                return "";
            return YCODE + Environment.NewLine + Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        public bool hasZ()
        {
            return ZAD;
        }
        public double getZ()
        {
            return Z;
        }
        public void setZ(double val)
        {
            ZAD = true;
            Z = val;
            dxfFresh = false;
        }
        public string getZDXF()
        {
            if (!ZAD)
                return "";
            return ZCODE + Environment.NewLine + Z.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        public bool hasBulge()
        {
            return BulgeAD;
        }
        public double getBulge()
        {
            return Bulge;
        }
        /// <summary>
        /// Bulge and the other optional values use the same set pattern and appear in the output
        /// only after a set call.
        /// </summary>
        public void setBulge(double val)
        {
            BulgeAD = true;
            Bulge = val;
            dxfFresh = false;
        }
        public string getBulgeDXF()
        {
            if (!BulgeAD)
                return "";
            return BulgeCODE + Environment.NewLine + Bulge.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        public bool hasCurveTangent()
        {
            return CurveTangentAD;
        }
        public double getCurveTangent()
        {
            return CurveTangent;
        }
        public void setCurveTangent(double val)
        {
            CurveTangentAD = true;
            CurveTangent = val;
            dxfFresh = false;
        }
        public string getCurveTangentDXF()
        {
            if (!CurveTangentAD)
                return "";
            return CurveTangentCODE + Environment.NewLine + CurveTangent.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }
        public bool hasStartWidth()
        {
            return StartWidthAD;
        }
        public double getStartWidth()
        {
            return StartWidth;
        }
        public void setStartWidth(double val)
        {
            StartWidthAD = true;
            StartWidth = val;
            dxfFresh = false;
        }
        public string getStartWidthDXF()
        {
            if (!StartWidthAD)
                return "";
            return StartWidthCODE + Environment.NewLine + StartWidth.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }
        public bool hasEndWidth()
        {
            return EndWidthAD;
        }
        public double getEndWidth()
        {
            return EndWidth;
        }
        public void setEndWidth(double val)
        {
            EndWidthAD = true;
            EndWidth = val;
            dxfFresh = false;
        }
        public string getEndWidthDXF()
        {
            if (!EndWidthAD)
                return "";
            return EndWidthCODE + Environment.NewLine + EndWidth.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }
        public bool hasFlag()
        {
            return FlagAD;
        }
        public int getFlag()
        {
            return Flag;
        }
        public void setFlag(int val)
        {
            FlagAD = true;
            Flag = val;
            dxfFresh = false;
        }
        /// <summary>
        /// Flag is an int, so it is formatted with plain ToString instead of the invariant-culture
        /// double formatting used by the other DXF getters.
        /// </summary>
        public string getFlagDXF()
        {
            if (!FlagAD)
                return "";
            return FlagCODE + Environment.NewLine + Flag.ToString() + Environment.NewLine;
        }
        /// <summary>
        /// A vertex has no extent, so min and max are the same point. Without Z the box sits at
        /// Z=0. X and Y are used whether or not they were set; for example, only Y=3 set gives the
        /// box (0,3,0)-(0,3,0).
        /// </summary>
        public override Bounds Bounds
        {
            get
            {
                if (hasZ())
                {
                    return new Bounds(X, Y, Z, X, Y, Z);
                }
                else
                {
                    return new Bounds(X, Y, 0, X, Y, 0);
                }
            }
        }

        /// <summary>
        /// The order is X, Y, Z, then curve tangent before bulge, then start width, end width and
        /// flag, which differs from the field declaration order. Keep it if the output must stay
        /// identical. Unset values contribute empty strings.
        /// </summary>
        protected override string getExtendedDXF()
        {
            return getXDXF() + getYDXF() + getZDXF() +
                getCurveTangentDXF() + getBulgeDXF() +
                getStartWidthDXF() + getEndWidthDXF() +
                getFlagDXF();
        }
    }

}
