namespace ArtManagedLibrary.OldDXF
{

    using System;
    using System.Globalization;
    using CydeDor;

    /**
     * Corresponds to the label to be displayed.
     */

    [CLSCompliant(false)]
    public class DXFText : DXFEntity
    {

        /// <summary>
        /// Each property is written as two lines: its group code from these constants, then its
        /// value.
        /// </summary>
        public static string XCODE = "10";
        public static string YCODE = "20";
        public static string ZCODE = "30";

        public static string AlignmentPointXCODE = "11";
        public static string AlignmentPointYCODE = "21";
        public static string AlignmentPointZCODE = "31";

        public static string HeightCODE = "40";
        public static string TextCODE = "1";
        public static string TextStyleNameCODE = "7";

        public static string RelativeXScaleCODE = "41";
        public static string RotationalAngleCODE = "50";
        public static string ObliqueAngleCODE = "51";

        public static string TextGenerationFlagsCODE = "71";

        public static string HorizontalJustificationCODE = "72";
        public static string VerticalJustificationCODE = "73";

        /// <summary>
        /// Passed to the base as the entity header: the code 0 line and the TEXT line, already
        /// joined by a literal CR LF. The property pairs use Environment.NewLine instead.
        /// </summary>
        public static string HEADERCODE = "  0\r\nTEXT";


        /**
         * Construct a standard DXF text.
         */
        public DXFText() : base(HEADERCODE)
        {
            // Every property starts unset, so a new text writes only its header until setters are
            // called.
            hasX_ = false;
            hasY_ = false;
            hasZ_ = false;
            hasAlignmentPointX_ = false;
            hasAlignmentPointY_ = false;
            hasAlignmentPointZ_ = false;
            hasHeight_ = false;
            hasText_ = false;
            hasTextStyleName_ = false;
            hasRelativeXScale_ = false;
            hasRotationalAngle_ = false;
            hasObliqueAngle_ = false;
            hasTextGenerationFlags_ = false;
            hasHorizontalJustification_ = false;
            hasVerticalJustification_ = false;
        }

        /**
         * Does the text have an X-position specified?
         */
        public bool hasX()
        {
            return hasX_;
        }

        /**
         * Return text x position. Normally the lower-leftmost coordinate of the string.
         */
        public double getX()
        {
            return x_;
        }

        /**
         * Set text x position.
         */
        public void setX(double val)
        {
            // Every setter follows this pattern: mark the value present, store it, and clear
            // dxfFresh. A new property should do the same so that it is emitted and the change is
            // noticed.
            hasX_ = true;
            x_ = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text x position.
         */
        public String getXDXF()
        {
            // An unset property yields an empty string, so getExtendedDXF leaves its pair out
            // entirely rather than writing a zero.
            if (!hasX_)
                return String.Empty;

            // With x 2.5 this gives "10", newline, "2.5", newline. ToString uses the invariant
            // culture, so the value text always uses a period as the decimal separator.
            return XCODE + Environment.NewLine + x_.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        /**
         * Does the text have an Y-position specified?
         */
        public bool hasY()
        {
            return hasY_;
        }

        /**
         * Return text y position. Normally the lower-leftmost coordinate of the string.
         */
        public double getY()
        {
            return y_;
        }

        /**
         * Set text y position.
         */
        public void setY(double val)
        {
            hasY_ = true;
            y_ = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text y position.
         */
        public String getYDXF()
        {
            if (!hasY_)
                return String.Empty;

            // Same format as getXDXF under code 20.
            return YCODE + Environment.NewLine + y_.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        /**
         * Does the text have an Z-position specified?
         */
        public bool hasZ()
        {
            return hasZ_;
        }

        /**
         * Return text z position.
         */
        public double getZ()
        {
            return z_;
        }

        /**
         * Set text z position.
         */
        public void setZ(double val)
        {
            hasZ_ = true;
            z_ = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text z position.
         */
        public String getZDXF()
        {
            if (!hasZ_)
                return String.Empty;

            // Same format under code 30. It is written only when a z was set, even if it is zero.
            return ZCODE + Environment.NewLine + z_.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        /**
         * Does the text have an AlignmentPointX-position specified?
         */
        public bool hasAlignmentPointX()
        {
            return hasAlignmentPointX_;
        }

        /**
         * Return text AlignmentPointX position.
         */
        public double getAlignmentPointX()
        {
            return alignmentPointX_;
        }

        /**
         * Set text AlignmentPointX position.
         */
        public void setAlignmentPointX(double val)
        {
            hasAlignmentPointX_ = true;
            alignmentPointX_ = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text AlignmentPointX position.
         */
        public String getAlignmentPointXDXF()
        {
            if (!hasAlignmentPointX_)
                return String.Empty;

            // The alignment point is written independently of the position. Each coordinate
            // appears only if it was set on its own.
            return AlignmentPointXCODE + Environment.NewLine + alignmentPointX_.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        /**
         * Does the text have an AlignmentPointY-position specified?
         */
        public bool hasAlignmentPointY()
        {
            return hasAlignmentPointY_;
        }

        /**
         * Return text AlignmentPointY position.
         */
        public double getAlignmentPointY()
        {
            return alignmentPointY_;
        }

        /**
         * Set text AlignmentPointY position.
         */
        public void setAlignmentPointY(double val)
        {
            hasAlignmentPointY_ = true;
            alignmentPointY_ = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text AlignmentPointY position.
         */
        public String getAlignmentPointYDXF()
        {
            if (!hasAlignmentPointY_)
                return String.Empty;

            return AlignmentPointYCODE + Environment.NewLine + alignmentPointY_.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        /**
         * Does the text have an AlignmentPointZ-position specified?
         */
        public bool hasAlignmentPointZ()
        {
            return hasAlignmentPointZ_;
        }

        /**
         * Return text AlignmentPointZ position.
         */
        public double getAlignmentPointZ()
        {
            return alignmentPointZ_;
        }

        /**
         * Set text AlignmentPointZ position.
         */
        public void setAlignmentPointZ(double val)
        {
            hasAlignmentPointZ_ = true;
            alignmentPointZ_ = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text AlignmentPointZ position.
         */
        public String getAlignmentPointZDXF()
        {
            if (!hasAlignmentPointZ_)
                return String.Empty;

            return AlignmentPointZCODE + Environment.NewLine + alignmentPointZ_.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        /**
         * Does the text have an height specified?
         */
        public bool hasHeight()
        {
            return hasHeight_;
        }

        /**
         * Return text height.
         */
        public double getHeight()
        {
            return height_;
        }

        /**
         * Set text height.
         */
        public void setHeight(double val)
        {
            hasHeight_ = true;
            height_ = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text height.
         */
        public String getHeightDXF()
        {
            if (!hasHeight_)
                return String.Empty;

            // The height is written as given. Nothing here checks that it is positive.
            return HeightCODE + Environment.NewLine + height_.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        /**
         * Does the text have text specified?
         */
        public bool hasText()
        {
            return hasText_;
        }

        /**
         * Return text string.
         */
        public String getText()
        {
            // Returns null until setText has been called.
            return text;
        }

        /**
         * Set text text.
         */
        public void setText(String val)
        {
            hasText_ = true;
            text = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text string.
         */
        public String getTextDXF()
        {
            if (!hasText_)
                return String.Empty;

            // The text goes out verbatim. It must contain no line break, or every code and value
            // line after it is shifted by one.
            return TextCODE + Environment.NewLine + text + Environment.NewLine;
        }

        /**
         * Does the text have a text style name specified?
         */
        public bool hasTextStyleName()
        {
            return hasTextStyleName_;
        }

        /**
         * Return text style name.
         */
        public String getTextStyleName()
        {
            // Returns null until setTextStyleName has been called.
            return textStyleName;
        }

        /**
         * Set text style name.
         */
        public void setTextStyleName(String val)
        {
            hasTextStyleName_ = true;
            textStyleName = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text style name.
         */
        public String getTextStyleNameDXF()
        {
            if (!hasTextStyleName_)
                return String.Empty;

            // Written verbatim, like the text, so the same no-line-break rule applies.
            return TextStyleNameCODE + Environment.NewLine + textStyleName + Environment.NewLine;
        }

        /**
         * Does the text have an relativeXScale specified?
         */
        public bool hasRelativeXScale()
        {
            return hasRelativeXScale_;
        }

        /**
         * Return text relativeXScale.
         */
        public double getRelativeXScale()
        {
            return relativeXScale_;
        }

        /**
         * Set text relativeXScale.
         */
        public void setRelativeXScale(double val)
        {
            hasRelativeXScale_ = true;
            relativeXScale_ = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text relativeXScale.
         */
        public String getRelativeXScaleDXF()
        {
            if (!hasRelativeXScale_)
                return String.Empty;

            // Written as given. Nothing here checks or clamps the value.
            return RelativeXScaleCODE + Environment.NewLine + relativeXScale_.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        /**
         * Does the text have an rotationalAngle specified?
         */
        public bool hasRotationalAngle()
        {
            return hasRotationalAngle_;
        }

        /**
         * Return text rotationalAngle.
         */
        public double getRotationalAngle()
        {
            return rotationalAngle_;
        }

        /**
         * Set text rotationalAngle.
         */
        public void setRotationalAngle(double val)
        {
            hasRotationalAngle_ = true;
            rotationalAngle_ = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text rotationalAngle.
         */
        public String getRotationalAngleDXF()
        {
            if (!hasRotationalAngle_)
                return String.Empty;

            // Written exactly as stored. The angle is not converted or normalised here.
            return RotationalAngleCODE + Environment.NewLine + rotationalAngle_.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        /**
         * Does the text have an obliqueAngle specified?
         */
        public bool hasObliqueAngle()
        {
            return hasObliqueAngle_;
        }

        /**
         * Return text obliqueAngle.
         */
        public double getObliqueAngle()
        {
            return obliqueAngle_;
        }

        /**
         * Set text obliqueAngle.
         */
        public void setObliqueAngle(double val)
        {
            hasObliqueAngle_ = true;
            obliqueAngle_ = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text obliqueAngle.
         */
        public String getObliqueAngleDXF()
        {
            if (!hasObliqueAngle_)
                return String.Empty;

            return ObliqueAngleCODE + Environment.NewLine + obliqueAngle_.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
        }

        /**
         * Does the text have an textGenerationFlags specified?
         */
        public bool hasTextGenerationFlags()
        {
            return hasTextGenerationFlags_;
        }

        /**
         * Return text textGenerationFlags.
         */
        public int getTextGenerationFlags()
        {
            return textGenerationFlags;
        }

        /**
         * Set text textGenerationFlags.
         */
        public void setTextGenerationFlags(int val)
        {
            hasTextGenerationFlags_ = true;
            textGenerationFlags = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text textGenerationFlags.
         */
        public String getTextGenerationFlagsDXF()
        {
            if (!hasTextGenerationFlags_)
                return String.Empty;

            // The flags are written as a plain decimal integer, with no interpretation of
            // individual bits.
            return TextGenerationFlagsCODE + Environment.NewLine + textGenerationFlags.ToString() + Environment.NewLine;
        }

        /**
         * Does the text have an horizontalJustification specified?
         */
        public bool hasHorizontalJustification()
        {
            return hasHorizontalJustification_;
        }

        /**
         * Return text horizontalJustification.
         */
        public int getHorizontalJustification()
        {
            return horizontalJustification_;
        }

        /**
         * Set text horizontalJustification.
         */
        public void setHorizontalJustification(int val)
        {
            hasHorizontalJustification_ = true;
            horizontalJustification_ = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text horizontalJustification.
         */
        public String getHorizontalJustificationDXF()
        {
            if (!hasHorizontalJustification_)
                return String.Empty;

            // The stored int is written as is. Nothing checks that it is in a particular range.
            return HorizontalJustificationCODE + Environment.NewLine + horizontalJustification_.ToString() + Environment.NewLine;
        }

        /**
         * Does the text have an verticalJustification specified?
         */
        public bool hasVerticalJustification()
        {
            return hasVerticalJustification_;
        }

        /**
         * Return text verticalJustification.
         */
        public int getVerticalJustification()
        {
            return verticalJustification_;
        }

        /**
         * Set text verticalJustification.
         */
        public void setVerticalJustification(int val)
        {
            hasVerticalJustification_ = true;
            verticalJustification_ = val;
            dxfFresh = false;
        }

        /**
         * Return string specifying text verticalJustification.
         */
        public String getVerticalJustificationDXF()
        {
            if (!hasVerticalJustification_)
                return String.Empty;

            // The stored int is written as is, like the horizontal justification.
            return VerticalJustificationCODE + Environment.NewLine + verticalJustification_.ToString() + Environment.NewLine;
        }

        /**
         * Return the bounds of the entity.
         */
        public override Bounds Bounds
        {
            get
            {
                // The bounds are a zero-size box at the position only. Height, string length and
                // alignment point do not widen them. An unset x or y counts as 0, and an unset z
                // as 0 as well.
                if (hasZ())
                    return new CydeDor.Bounds(x_, y_, z_, x_, y_, z_);
                else
                    return new CydeDor.Bounds(x_, y_, 0, x_, y_, 0);
            }
        }

        protected override String getExtendedDXF()
        {
            // This order fixes the layout of the entity body: text, position, height, style,
            // alignment point, then scale, angles, flags and justifications. Unset properties add
            // nothing, so the output may hold any subset of these pairs in this order.
            return getTextDXF() +
            getXDXF() +
            getYDXF() +
            getZDXF() +
            getHeightDXF() +
            getTextStyleNameDXF() +
            getAlignmentPointXDXF() +
            getAlignmentPointYDXF() +
            getAlignmentPointZDXF() +
            getRelativeXScaleDXF() +
            getRotationalAngleDXF() +
            getObliqueAngleDXF() +
            getTextGenerationFlagsDXF() +
            getHorizontalJustificationDXF() +
            getVerticalJustificationDXF();
        }

        /// <summary>
        /// Each value is paired with a has flag. The value means something only when its flag is
        /// true; otherwise it keeps the field default of 0 or null.
        /// </summary>
        private bool hasX_;
        private double x_;
        private bool hasY_;
        private double y_;
        private bool hasZ_;
        private double z_;
        private bool hasAlignmentPointX_;
        private double alignmentPointX_;
        private bool hasAlignmentPointY_;
        private double alignmentPointY_;
        private bool hasAlignmentPointZ_;
        private double alignmentPointZ_;
        private bool hasHeight_;
        private double height_;
        private bool hasText_;
        private string text;
        private bool hasTextStyleName_;
        private string textStyleName;
        private bool hasRelativeXScale_;
        private double relativeXScale_;
        private bool hasRotationalAngle_;
        private double rotationalAngle_;
        private bool hasObliqueAngle_;
        private double obliqueAngle_;
        private bool hasTextGenerationFlags_;
        private int textGenerationFlags;
        private bool hasHorizontalJustification_;
        private int horizontalJustification_;
        private bool hasVerticalJustification_;
        private int verticalJustification_;
    }
}
