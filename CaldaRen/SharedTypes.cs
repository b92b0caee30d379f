/*
 * Plain data types shared across the library: small coordinate structs, code-and-length records,
 * geometry classification enums, a bundle of text parameters, and one filter condition that pairs
 * a property with an operator and a comparison value. Most are value types, so assigning one
 * copies all of its fields.
 */
using System;
using System.ComponentModel;

namespace CaldaRen
{
	/// <summary>
	/// Marked non-CLS-compliant because the unsigned ushort and uint fields are not part of the
	/// Common Language Specification.
	/// </summary>
	[CLSCompliant(false)]
	public struct BIG_HASH
	{
		public ushort Code;
		public ushort Len;
		public uint Offset;
	}

	public struct CHARVER
	{
		public short x;
		public short y;
	}

	public struct CPOINT
	{
		public double x;
		public double y;
	}

	public enum ECharSet
	{
		SBCS = 1,
		DBCS = 2,
		Unicode = 3
	}

	public enum EnIntersec
	{
		GM_COLLINEAR = 0,
		GM_PARALLEL = 1,
		GM_SKEW = 2,
		GM_SKEW_CROSS = 3,
		GM_SKEW_NO_CROSS = 4
	}

	public enum EnPlane
	{
		GM_PLANE_XY = 0,
		GM_PLANE_XZ = 1,
		GM_PLANE_YZ = 2
	}

	public enum EnPntPos
	{
		GM_LEFT = 0,
		GM_RIGHT = 1,
		GM_BEYOND = 2,
		GM_BEHIND = 3,
		GM_BETWEEN = 4,
		GM_ORIGIN = 5,
		GM_DESTINATION = 6
	}

	/// <summary>
	/// Each member's value is the character code of its symbol, so an operator can be cast to and
	/// from char, for example '&lt;' to LessThan.
	/// </summary>
	public enum FilterOperator
	{
		EqualTo = '=',
		LessThan = '<',
		GreaterThan = '>',
		None = ' ',
		Not = '!'
	}

	/// <summary>
	/// Unlike CPOINT, MPOINT is a class, so copies of it share the same x, y and z.
	/// </summary>
	public class MPOINT
	{
		public double x;
		public double y;
		public double z;
	}

	public enum ReferenceLocation
	{
		/// <summary>
		/// The nine positions are numbered row by row, from 1 at top left to 9 at bottom right, and
		/// the longer names below are aliases for these values.
		/// </summary>
		TL = 1,
		TC = 2,
		TR = 3,
		CL = 4,
		CC = 5,
		CR = 6,
		BL = 7,
		BC = 8,
		BR = 9,
		TopLeft = 1, TopCenter = 2, TopCentre = 2, TopRight = 3,
		MiddleLeft = 4, CenterLeft = 4, MiddleCenter = 5, CenterCenter = 5, Center = 5, Centre = 5, MiddleRight = 6, CenterRight = 6,
		BottomLeft = 7, LowerLeft = 7, BottomCenter = 8, BottomCentre = 8, LowerCenter = 8, BottomRight = 9, LowerRight = 9
	}

	[CLSCompliant(false)]
	public struct SHX_CODE
	{
		public ushort Code;
		public ushort Len;
	}

	public enum ShxType
	{
		Unknown = 0,
		Shapes = 1,
		UniFont = 2,
		BigFont = 3
	}

	public struct SingleFilterInfo
	{
		internal string PropertyName;
		internal PropertyDescriptor PropertyDesc;
		internal object CompareValue;
		internal FilterOperator OperatorValue;
	}

	public struct TEXTPRM
	{
		public double Height;
		public double RotAngle;
		public double WidthFactor;
		public double Oblique;
		public int GenerationFlag;
		public int Justification;
		public int VertAlignment;
		public int Alignment;
		public double SecondX;
		public double SecondY;
		public long idStyle;
		public bool bHollow;
	}
}
