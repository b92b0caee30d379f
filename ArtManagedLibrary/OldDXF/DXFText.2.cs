/*
 * Holds the fields of a DXF TEXT entity and renders them as DXF group-code text. Each property is
 * stored as a value paired with a flag that records whether it was ever set. Setters raise that
 * flag and clear the inherited dxfFresh field. Each per-property DXF getter emits a code line and
 * a value line, or an empty string when the property is unset. getExtendedDXF joins those pieces
 * in a fixed order, and Bounds reduces the entity to its insertion point.
 */
using System;
using System.Globalization;
using CydeDor;

namespace ArtManagedLibrary.OldDXF {

	[CLSCompliant(false)]
	public class DXFText : DXFEntity {
		/// <summary>
		/// Group codes are stored without a line ending. The DXF getters add
		/// Environment.NewLine after them, so each code line is followed directly by its
		/// value.
		/// </summary>
		public static string XCODE = "  10";
		public static string YCODE = "  20";
		public static string ZCODE = "  30";
		public static string AlignmentPointXCODE = "  11";
		public static string AlignmentPointYCODE = "  21";
		public static string AlignmentPointZCODE = "  31";
		public static string HeightCODE = "  40";
		public static string TextCODE = "   1";
		public static string TextStyleNameCODE = "   7";
		public static string RelativeXScaleCODE = "  41";
		public static string RotationalAngleCODE = "  50";
		public static string ObliqueAngleCODE = "  51";
		public static string TextGenerationFlagsCODE = "  71";
		public static string HorizontalJustificationCODE = "  72";
		public static string VerticalJustificationCODE = " 73";

		/// <summary>
		/// Unlike the group codes, the header string carries its own CR LF and is handed to the
		/// base constructor as is.
		/// </summary>
		public static string HEADERCODE = "TEXT\r\n";

		/// <summary>
		/// Each value is paired with an IsSet flag. A plain getter returns the stored value even
		/// when its flag is false, which for the numeric fields is the default 0 and for the
		/// strings is null.
		/// </summary>
		bool xIsSet;
		double x;
		bool yIsSet;
		double y;
		bool zIsSet;
		double z;
		bool alignmentPointXIsSet;
		double alignmentPointX;
		bool alignmentPointYIsSet;
		double alignmentPointY;
		bool alignmentPointZIsSet;
		double alignmentPointZ;
		bool heightIsSet;
		double height;
		bool textIsSet;
		string text;
		bool textStyleNameIsSet;
		string textStyleName;
		bool relativeXScaleIsSet;
		double relativeXScale;
		bool rotationalAngleIsSet;
		double rotationalAngle;
		bool obliqueAngleIsSet;
		double obliqueAngle;
		bool textGenerationFlagsIsSet;
		int textGenerationFlags;
		bool horizontalJustificationIsSet;
		int horizontalJustification;
		bool verticalJustificationIsSet;
		int verticalJustification;

		/// <summary>
		/// Every flag starts false, so a freshly built entity contributes no group codes until its
		/// setters are called.
		/// </summary>
		public DXFText() : base(HEADERCODE) {
			xIsSet = false;
			yIsSet = false;
			zIsSet = false;
			alignmentPointXIsSet = false;
			alignmentPointYIsSet = false;
			alignmentPointZIsSet = false;
			heightIsSet = false;
			textIsSet = false;
			textStyleNameIsSet = false;
			relativeXScaleIsSet = false;
			rotationalAngleIsSet = false;
			obliqueAngleIsSet = false;
			textGenerationFlagsIsSet = false;
			horizontalJustificationIsSet = false;
			verticalJustificationIsSet = false;
		}

		public bool hasX() { return xIsSet; }
		public double getX() { return x; }
		/// <summary>
		/// Setters mark the value present and clear the inherited dxfFresh field. No member here
		/// clears a flag again once it is set.
		/// </summary>
		public void setX(double val) { xIsSet = true; x = val; dxfFresh = false; }
		/// <summary>
		/// Example: after setX(2.5), the result is "  10", a newline, "2.5" and a newline; before
		/// any setX it is the empty string.
		/// </summary>
		public string getXDXF() {
			if (!xIsSet)
				return "";
			// The value is turned into text with the invariant culture, so 1.5 is always written
			// as "1.5".
			return XCODE + Environment.NewLine + x.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}
		public bool hasY() { return yIsSet; }
		public double getY() { return y; }
		public void setY(double val) { yIsSet = true; y = val; dxfFresh = false; }
		public string getYDXF() {
			if (!yIsSet)
				return "";
			return YCODE + Environment.NewLine + y.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}
		public bool hasZ() { return zIsSet; }
		public double getZ() { return z; }
		public void setZ(double val) { zIsSet = true; z = val; dxfFresh = false; }
		public string getZDXF() {
			if (!zIsSet)
				return "";
			return ZCODE + Environment.NewLine + z.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}
		public bool hasAlignmentPointX() { return alignmentPointXIsSet; }
		public double getAlignmentPointX() { return alignmentPointX; }
		public void setAlignmentPointX(double val) { alignmentPointXIsSet = true; alignmentPointX = val; dxfFresh = false; }
		public string getAlignmentPointXDXF() {
			if (!alignmentPointXIsSet)
				return "";
			return AlignmentPointXCODE + Environment.NewLine + alignmentPointX.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}
		public bool hasAlignmentPointY() { return alignmentPointYIsSet; }
		public double getAlignmentPointY() { return alignmentPointY; }
		public void setAlignmentPointY(double val) { alignmentPointYIsSet = true; alignmentPointY = val; dxfFresh = false; }
		public string getAlignmentPointYDXF() {
			if (!alignmentPointYIsSet)
				return "";
			return AlignmentPointYCODE + Environment.NewLine + alignmentPointY.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}
		public bool hasAlignmentPointZ() { return alignmentPointZIsSet; }
		public double getAlignmentPointZ() { return alignmentPointZ; }
		public void setAlignmentPointZ(double val) { alignmentPointZIsSet = true; alignmentPointZ = val; dxfFresh = false; }
		public string getAlignmentPointZDXF() {
			if (!alignmentPointZIsSet)
				return "";
			return AlignmentPointZCODE + Environment.NewLine + alignmentPointZ.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}
		public bool hasHeight() { return heightIsSet; }
		public double getHeight() { return height; }
		public void setHeight(double val) { heightIsSet = true; height = val; dxfFresh = false; }
		public string getHeightDXF() {
			if (!heightIsSet)
				return "";
			return HeightCODE + Environment.NewLine + height.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}
		public bool hasText() { return textIsSet; }
		public string getText() { return text; }
		public void setText(string val) { textIsSet = true; text = val; dxfFresh = false; }
		public string getTextDXF() {
			if (!textIsSet)
				return "";
			// The string is written unchanged. If setText was given null, the concatenation yields
			// an empty value line.
			return TextCODE + Environment.NewLine + text + Environment.NewLine;
		}
		public bool hasTextStyleName() { return textStyleNameIsSet; }
		public string getTextStyleName() { return textStyleName; }
		public void setTextStyleName(string val) { textStyleNameIsSet = true; textStyleName = val; dxfFresh = false; }
		public string getTextStyleNameDXF() {
			if (!textStyleNameIsSet)
				return "";
			return TextStyleNameCODE + Environment.NewLine + textStyleName + Environment.NewLine;
		}
		public bool hasRelativeXScale() { return relativeXScaleIsSet; }
		public double getRelativeXScale() { return relativeXScale; }
		public void setRelativeXScale(double val) { relativeXScaleIsSet = true; relativeXScale = val; dxfFresh = false; }
		public string getRelativeXScaleDXF() {
			if (!relativeXScaleIsSet)
				return "";
			return RelativeXScaleCODE + Environment.NewLine + relativeXScale.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}
		public bool hasRotationalAngle() { return rotationalAngleIsSet; }
		public double getRotationalAngle() { return rotationalAngle; }
		public void setRotationalAngle(double val) { rotationalAngleIsSet = true; rotationalAngle = val; dxfFresh = false; }
		public string getRotationalAngleDXF() {
			if (!rotationalAngleIsSet)
				return "";
			return RotationalAngleCODE + Environment.NewLine + rotationalAngle.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}
		public bool hasObliqueAngle() { return obliqueAngleIsSet; }
		public double getObliqueAngle() { return obliqueAngle; }
		public void setObliqueAngle(double val) { obliqueAngleIsSet = true; obliqueAngle = val; dxfFresh = false; }
		public string getObliqueAngleDXF() {
			if (!obliqueAngleIsSet)
				return "";
			return ObliqueAngleCODE + Environment.NewLine + obliqueAngle.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
		}
		public bool hasTextGenerationFlags() { return textGenerationFlagsIsSet; }
		public int getTextGenerationFlags() { return textGenerationFlags; }
		public void setTextGenerationFlags(int val) { textGenerationFlagsIsSet = true; textGenerationFlags = val; dxfFresh = false; }
		public string getTextGenerationFlagsDXF() {
			if (!textGenerationFlagsIsSet)
				return "";
			// The int goes through string concatenation, which formats it with ToString and no
			// explicit culture, unlike the doubles above.
			return TextGenerationFlagsCODE + Environment.NewLine + textGenerationFlags + Environment.NewLine;
		}
		public bool hasHorizontalJustification() { return horizontalJustificationIsSet; }
		public int getHorizontalJustification() { return horizontalJustification; }
		public void setHorizontalJustification(int val) { horizontalJustificationIsSet = true; horizontalJustification = val; dxfFresh = false; }
		public string getHorizontalJustificationDXF() {
			if (!horizontalJustificationIsSet)
				return "";
			return HorizontalJustificationCODE + Environment.NewLine + horizontalJustification + Environment.NewLine;
		}
		public bool hasVerticalJustification() { return verticalJustificationIsSet; }
		public int getVerticalJustification() { return verticalJustification; }
		public void setVerticalJustification(int val) { verticalJustificationIsSet = true; verticalJustification = val; dxfFresh = false; }
		public string getVerticalJustificationDXF() {
			if (!verticalJustificationIsSet)
				return "";
			return VerticalJustificationCODE + Environment.NewLine + verticalJustification + Environment.NewLine;
		}

		/// <summary>
		/// The box is a single point, so min and max are equal. An unset z becomes 0.0, so x=3, y=4
		/// with no z gives (3, 4, 0, 3, 4, 0). Height, scale and the text itself do not widen it.
		/// </summary>
		public override Bounds Bounds {
			get {
				// Only z is checked for being set. The x and y fields are used even when unset, in
				// which case they hold 0.
				if (hasZ())
					return new Bounds(x, y, z, x, y, z);
				else
					return new Bounds(x, y, 0.0, x, y, 0.0);
			}
		}

		/// <summary>
		/// Supplies the entity-specific part of the output for the base class. The order is text,
		/// insertion point, height, style, alignment point, scale, angles, flags and then
		/// justifications.
		/// </summary>
		protected override string getExtendedDXF() {
			string[] strs = {
						getTextDXF(),
						getXDXF(),
						getYDXF(),
						getZDXF(),
						getHeightDXF(),
						getTextStyleNameDXF(),
						getAlignmentPointXDXF(),
						getAlignmentPointYDXF(),
						getAlignmentPointZDXF(),
						getRelativeXScaleDXF(),
						getRotationalAngleDXF(),
						getObliqueAngleDXF(),
						getTextGenerationFlagsDXF(),
						getHorizontalJustificationDXF(),
						getVerticalJustificationDXF()
					};
			// Unset properties yield empty strings, so they drop out of the concatenation and
			// leave no blank lines.
			return String.Concat(strs);
		}
	}
}
