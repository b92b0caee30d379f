/*
 * Describes a LINE entity by its two end points, each coordinate stored with its own set flag in
 * the same way as the inherited properties. getExtendedDXF feeds the set coordinates into the
 * inherited getDXF after the common pairs. Bounds turns the two points into an axis-aligned box.
 * Coordinates that are never set are left out of the DXF text but count as 0 in Bounds.
 */
using System;

namespace ArtManagedLibrary.OldDXF
{
    /// <summary>
    /// This object is a tool for generating DXF Code for an LINE.  Once the DXFLine has been created and configured, all Get methods will output the
    /// given pieces of DXF code.  The simplest way to get the entire DXF code for the LINE is to use the GetDXF() command.
    /// </summary>
    [CLSCompliant(false)]
    public class DXFLine : DXFEntity
    {
        /// <summary>
        /// Codes 10/20/30 belong to the first point and 11/21/31 to the second. getExtendedDXF
        /// writes X, Y, Z of the first point before those of the second.
        /// </summary>
        public static String X1CODE = "10";
        public static String X2CODE = "11";
        public static String Y1CODE = "20";
        public static String Y2CODE = "21";
        public static String Z1CODE = "30";
        public static String Z2CODE = "31";
        /// <summary>
        /// Entity type name handed to the base constructor.
        /// </summary>
        public static String HEADERCODE = "LINE";

        /// <summary>
        /// Starts with no coordinate set; the field initializers already give the same state.
        /// </summary>
        public DXFLine()
            : base(HEADERCODE)
        {
            x1 = false;
            x2 = false;
            y1 = false;
            y2 = false;
            z1 = false;
            z2 = false;
        }

        /// <summary>
        /// The X coordinate of the first point.
        /// </summary>
        private bool x1 = false;
        private double x1val;
        public bool hasX1()
        {
            return x1;
        }
        public double getX1()
        {
            return x1val;
        }
        /// <summary>
        /// Like the inherited setters, each coordinate setter clears dxfFresh so the next getDXF
        /// rebuilds with the new value.
        /// </summary>
        public void setX1(double val)
        {
            x1 = true;
            x1val = val;
            dxfFresh = false;
        }

        /// <summary>
        /// The X coordinate of the second point.
        /// </summary>
        private bool x2 = false;
        private double x2val;
        public double getX2()
        {
            return x2val;
        }
        public void setX2(double val)
        {
            x2 = true;
            x2val = val;
            dxfFresh = false;
        }
        public bool hasX2()
        {
            return x2;
        }

        /// <summary>
        /// The Y coordinate of the first point
        /// </summary>
        private bool y1 = false;
        private double y1val;
        public bool hasY1()
        {
            return y1;
        }
        public void setY1(double val)
        {
            y1 = true;
            y1val = val;
            dxfFresh = false;
        }
        public double getY1()
        {
            return y1val;
        }

        /// <summary>
        /// The Y coordinate of the second point.
        /// </summary>
        private bool y2 = false;
        private double y2val;
        public bool hasY2()
        {
            return y2;
        }
        public void setY2(double val)
        {
            y2 = true;
            y2val = val;
            dxfFresh = false;
        }
        public double getY2()
        {
            return y2val;
        }

        private bool z1 = false;
        private double z1val;
        public bool hasZ1()
        {
            return z1;
        }
        public double getZ1()
        {
            return z1val;
        }
        /// <summary>
        /// Setting z1 alone makes Bounds three-dimensional. Bounds then uses z2val as well, which
        /// stays 0 until setZ2 runs.
        /// </summary>
        public void setZ1(double val)
        {
            z1 = true;
            z1val = val;
            dxfFresh = false;
        }

        private bool z2 = false;
        private double z2val;
        public bool hasZ2()
        {
            return z2;
        }
        public double getZ2()
        {
            return z2val;
        }
        public void setZ2(double val)
        {
            z2 = true;
            z2val = val;
            dxfFresh = false;
        }

        public String getX1DXF()
        {
            if (x1 == false)
                return String.Empty;
            // For example, setX1(2.5) yields 10 and then 2.5, each on its own line.
            return X1CODE + System.Environment.NewLine + x1val.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
        }
        public String getX2DXF()
        {
            if (x2 == false)
                return String.Empty;
            return X2CODE + System.Environment.NewLine + x2val.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
        }
        public String getY1DXF()
        {
            if (y1 == false)
                return String.Empty;
            return Y1CODE + System.Environment.NewLine + y1val.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
        }
        public String getY2DXF()
        {
            if (y2 == false)
                return String.Empty;
            return Y2CODE + System.Environment.NewLine + y2val.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
        }
        public String getZ1DXF()
        {
            if (z1 == false)
                return String.Empty;
            return Z1CODE + System.Environment.NewLine + z1val.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
        }
        public String getZ2DXF()
        {
            if (z2 == false)
                return String.Empty;
            return Z2CODE + System.Environment.NewLine + z2val.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
        }

        /// <summary>
        /// Takes the smaller and larger of each coordinate pair, passing the three minima then the
        /// three maxima. For example, points (1, 5) and (4, 2) with no Z give minima 1, 2, 0 and
        /// maxima 4, 5, 0. Only hasZ1 decides whether Z is used, and unset coordinates read as 0.
        /// </summary>
        public override CydeDor.Bounds Bounds
        {
            get
            {
                if (hasZ1())
                    return new CydeDor.Bounds(Math.Min(x1val, x2val), Math.Min(y1val, y2val), Math.Min(z1val, z2val), Math.Max(x1val, x2val), Math.Max(y1val, y2val), Math.Max(z1val, z2val));
                // Without z1 both Z limits are 0, even if z2 was set.
                return new CydeDor.Bounds(Math.Min(x1val, x2val), Math.Min(y1val, y2val), 0, Math.Max(x1val, x2val), Math.Max(y1val, y2val), 0);
            }
        }
        /// <summary>
        /// Unset coordinates add nothing, so a line with only X and Y set writes four pairs.
        /// </summary>
        protected override String getExtendedDXF()
        {
            return getX1DXF() + getY1DXF() + getZ1DXF() + getX2DXF() + getY2DXF() + getZ2DXF();
        }
    }
}
