/*
 * Holds up to four corner points of a trace entity and writes them out as code/value line pairs.
 * Each coordinate has its own flag recording whether it was ever assigned. Callers assign
 * coordinates through the set methods, which mark the value present and clear the inherited
 * dxfFresh flag. getExtendedDXF then joins the pairs point by point and leaves out any coordinate
 * that was never set. Bounds builds an axis-aligned box from three or four corners, depending on
 * whether X4 was assigned, and takes Z into account only when Z1 was.
 */
using System;
using System.Linq;
using CydeDor;

namespace ArtManagedLibrary.OldDXF {
    [System.CLSCompliant(false)]
    public class DXFTrace : DXFEntity {
        /// <summary>
        /// The twelve group codes are resolved once, when the type is initialized, through
        /// StringDecryptor.ResolveString; each getXnDXF, getYnDXF and getZnDXF method writes its
        /// code as the first line of its pair.
        /// </summary>
        public static string X1CODE = StringDecryptor.ResolveString(-417040073);
        public static string X2CODE = StringDecryptor.ResolveString(-417040071);
        public static string X3CODE = StringDecryptor.ResolveString(-417039933);
        public static string X4CODE = StringDecryptor.ResolveString(-417039915);
        public static string Y1CODE = StringDecryptor.ResolveString(-417039905);
        public static string Y2CODE = StringDecryptor.ResolveString(-417039903);
        public static string Y3CODE = StringDecryptor.ResolveString(-417039893);
        public static string Y4CODE = StringDecryptor.ResolveString(-417039875);
        public static string Z1CODE = StringDecryptor.ResolveString(-417039993);
        public static string Z2CODE = StringDecryptor.ResolveString(-417039991);
        public static string Z3CODE = StringDecryptor.ResolveString(-417039981);
        public static string Z4CODE = StringDecryptor.ResolveString(-417039963);

        /// <summary>
        /// Passed to the DXFEntity constructor, so every trace is created with this header.
        /// </summary>
        public static string HEADERCODE = StringDecryptor.ResolveString(-417039866);

        /// <summary>
        /// Each AD flag pairs with the double after it and is the only record of whether that
        /// coordinate was assigned; the double defaults to 0.0, so a get call on an unset
        /// coordinate returns 0.0 rather than failing, and hasX1 and its siblings are the way to
        /// tell the difference.
        /// </summary>
        private bool X1AD;
        private double X1;
        private bool X2AD;
        private double X2;
        private bool X3AD;
        private double X3;
        private bool X4AD;
        private double X4;
        private bool Y1AD;
        private double Y1;
        private bool Y2AD;
        private double Y2;
        private bool Y3AD;
        private double Y3;
        private bool Y4AD;
        private double Y4;
        private bool Z1AD;
        private double Z1;
        private bool Z2AD;
        private double Z2;
        private bool Z3AD;
        private double Z3;
        private bool Z4AD;
        private double Z4;

        /// <summary>
        /// Starts with every coordinate unset, so a new trace contributes nothing to getExtendedDXF
        /// until setters are called.
        /// </summary>
        public DXFTrace()
            : base(HEADERCODE)
        {
            X1AD = false;
            X2AD = false;
            X3AD = false;
            X4AD = false;
            Y1AD = false;
            Y2AD = false;
            Y3AD = false;
            Y4AD = false;
            Z1AD = false;
            Z2AD = false;
            Z3AD = false;
            Z4AD = false;
            
        }

        public bool hasX1()
        {
            return X1AD;
        }
        public double getX1()
        {
            return X1;
        }
        /// <summary>
        /// Every setter follows this pattern: mark the coordinate present, store it, then clear
        /// dxfFresh so the entity no longer counts as fresh. Setting the same value twice still
        /// clears the flag, and no setter ever turns a flag back to unset.
        /// </summary>
        public void setX1(double val)
        {
            X1AD = true;
            X1 = val;
            dxfFresh = false;
        }
        /// <summary>
        /// Returns one pair: the code line, then the value line, each ending in
        /// Environment.NewLine. When the value was never set it returns an empty string, so
        /// getExtendedDXF simply drops it. double.ToString() uses the invariant culture, so the
        /// decimal separator is always a period.
        /// </summary>
        public string getX1DXF()
        {
            if (!X1AD)
                return "";
            return X1CODE + Environment.NewLine + X1.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        public bool hasX2()
        {
            return X2AD;
        }
        public double getX2()
        {
            return X2;
        }
        public void setX2(double val)
        {
            X2AD = true;
            X2 = val;
            dxfFresh = false;
        }
        /// <summary>
        /// Same shape as getX1DXF; the getters for the other points differ only in the field, flag
        /// and code they use.
        /// </summary>
        public string getX2DXF()
        {
            if (!X2AD)
                return "";
            return X2CODE + Environment.NewLine + X2.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        public bool hasX3()
        {
            return X3AD;
        }
        public double getX3()
        {
            return X3;
        }
        public void setX3(double val)
        {
            X3AD = true;
            X3 = val;
            dxfFresh = false;
        }
        public string getX3DXF()
        {
            if (!X3AD)
                return "";
            return X3CODE + Environment.NewLine + X3.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }
        public bool hasX4()
        {
            return X4AD;
        }
        public double getX4()
        {
            return X4;
        }
        public void setX4(double val)
        {
            X4AD = true;
            X4 = val;
            dxfFresh = false;
        }
        public string getX4DXF()
        {
            if (!X4AD)
                return "";
            return X4CODE + Environment.NewLine + X4.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        public bool hasY1()
        {
            return Y1AD;
        }
        public double getY1()
        {
            return Y1;
        }
        public void setY1(double val)
        {
            Y1AD = true;
            Y1 = val;
            dxfFresh = false;
        }
        public string getY1DXF()
        {
            if (!Y1AD)
                return "";
            return Y1CODE + Environment.NewLine + Y1.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;

        }
        public bool hasY2()
        {
            return Y2AD;
        }
        public double getY2()
        {
            return Y2;
        }
        public void setY2(double val)
        {
            Y2AD = true;
            Y2 = val;
            dxfFresh = false;
        }
        public string getY2DXF()
        {
            if (!Y2AD)
                return "";
            return Y2CODE + Environment.NewLine + Y2.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;

        }
        public bool hasY3()
        {
            return Y3AD;
        }
        public double getY3()
        {
            return Y3;
        }
        public void setY3(double val)
        {
            Y3AD = true;
            Y3 = val;
            dxfFresh = false;
        }
        public string getY3DXF()
        {
            if (!Y3AD)
                return "";
            return Y3CODE + Environment.NewLine + Y3.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;

        }
        public bool hasY4()
        {
            return Y4AD;
        }
        public double getY4()
        {
            return Y4;
        }
        public void setY4(double val)
        {
            Y4AD = true;
            Y4 = val;
            dxfFresh = false;
        }
        public string getY4DXF()
        {
            if (!Y4AD)
                return "";
            return Y4CODE + Environment.NewLine + Y4.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;

        }
        /// <summary>
        /// Z values are flagged on their own, apart from X and Y; Bounds checks only hasZ1 to
        /// decide whether Z enters the box at all.
        /// </summary>
        public bool hasZ1()
        {
            return Z1AD;
        }
        public double getZ1()
        {
            return Z1;
        }
        public void setZ1(double val)
        {
            Z1AD = true;
            Z1 = val;
            dxfFresh = false;
        }
        public string getZ1DXF()
        {
            if (!Z1AD)
                return "";
            return Z1CODE + Environment.NewLine + Z1.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;

        }
        public bool hasZ2()
        {
            return Z2AD;
        }
        public double getZ2()
        {
            return Z2;
        }
        public void setZ2(double val)
        {
            Z2AD = true;
            Z2 = val;
            dxfFresh = false;
        }
        public string getZ2DXF()
        {
            if (!Z2AD)
                return "";
            return Z2CODE + Environment.NewLine + Z2.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;

        }
        public bool hasZ3()
        {
            return Z3AD;
        }
        public double getZ3()
        {
            return Z3;
        }
        public void setZ3(double val)
        {
            Z3AD = true;
            Z3 = val;
            dxfFresh = false;
        }
        public string getZ3DXF()
        {
            if (!Z3AD)
                return "";
            return Z3CODE + Environment.NewLine + Z3.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;

        }
        public bool hasZ4()
        {
            return Z4AD;
        }
        public double getZ4()
        {
            return Z4;
        }
        public void setZ4(double val)
        {
            Z4AD = true;
            Z4 = val;
            dxfFresh = false;
        }
        public string getZ4DXF()
        {
            if (!Z4AD)
                return "";
            return Z4CODE + Environment.NewLine + Z4.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;

        }


        /// <summary>
        /// Treats the trace as a quadrilateral when X4 was set and as a triangle otherwise; unset
        /// corners still count at their default 0.0. Example: X1=1, X2=5, X3=3 with X4 unset gives
        /// minX 1 and maxX 5; setting X4 to -2 afterwards makes minX -2.
        /// </summary>
        public override Bounds Bounds
        {
            get
            {
                // minZ and maxZ stay 0 when Z1 was never assigned, which gives a flat box in the
                // XY plane.
                double minX = 0, minY = 0, minZ = 0, maxX = 0, maxY = 0, maxZ = 0;
                if (hasX4())
                {
                    minX = Math.Min(Math.Min(X1, X2), Math.Min(X3, X4));
                    minY = Math.Min(Math.Min(Y1, Y2), Math.Min(Y3, Y4));
                    maxX = Math.Max(Math.Max(X1, X2), Math.Max(X3, X4));
                    maxY = Math.Max(Math.Max(Y1, Y2), Math.Max(Y3, Y4));
                    // Only Z1's flag is checked here; Z2 to Z4 enter the min/max at 0.0 if they
                    // were never set. For example, Z1=4 alone yields minZ 0 and maxZ 4.
                    if (hasZ1())
                    {
                        minZ = Math.Min(Math.Min(Z1, Z2), Math.Min(Z3, Z4));
                        maxZ = Math.Max(Math.Max(Z1, Z2), Math.Max(Z3, Z4));

                    }
                }
                else
                {
                    // Triangle case: the fourth corner is ignored entirely, even if Y4 or Z4 were
                    // set.
                    minX = Math.Min(Math.Min(X1, X2), X3);
                    minY = Math.Min(Math.Min(Y1, Y2), Y3);
                    maxX = Math.Max(Math.Max(X1, X2), X3);
                    maxY = Math.Max(Math.Max(Y1, Y2), Y3);
                    if (hasZ1())
                    {
                        minZ = Math.Min(Math.Min(Z1, Z2), Z3);
                        maxZ = Math.Max(Math.Max(Z1, Z2), Z3);

                    }
                }
                return new Bounds(minX, minY, minZ, maxX, maxY, maxZ);
            }
        }

        /// <summary>
        /// Emits point 1's X, Y and Z pairs, then point 2's, and so on, rather than all the X
        /// values first. With only X1=1 and Y1=2 set, the result is four lines: X1CODE, 1, Y1CODE,
        /// 2. An entity with nothing set returns an empty string.
        /// </summary>
        protected override string getExtendedDXF()
        {
            return getX1DXF() + getY1DXF() + getZ1DXF() +
                getX2DXF() + getY2DXF() + getZ2DXF() +
                getX3DXF() + getY3DXF() + getZ3DXF() +
                getX4DXF() + getY4DXF() + getZ4DXF();
        }
    }

}
