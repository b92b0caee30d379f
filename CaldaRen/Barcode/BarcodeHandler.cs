using System.Windows.Forms;
using CaldaRen;

namespace CaldaRen.Barcode
{
	/// <summary>
	/// Member values are implicit, so add new symbologies at the end; inserting one shifts every
	/// later value.
	/// </summary>
	public enum BarcodeSymbology
	{
		/// <summary>
		/// Unknown is 0, so a default-initialised value never stands for a real symbology.
		/// </summary>
		Unknown = 0,
		Code39NC, //No Check Digit
		Code39C, //Checkdigit
		Code93, //Checkdigit
		Code128,
		Code11NC, //No Check Digit
		Code11C, //Checkdigit
		CodeEan13,
		CodeEan8,
		Code25StandardNC, //No Check Digit
		Code25StandardC, //Checkdigit
		Code25InterleavedNC, //No Check Digit
		Code25InterleavedC, //Checkdigit
		Code39,
		Code39X, //Full ASCII
		Code93X, //Full ASCII
		Code128B,
		EAN13,
		EAN8,
		UPCA,
		UPCE,
		UPCA_plus2,
		UPCE_plus2,
		UPCExtension2,
		UPCExtension5,
		Codabar,
		ITF,
		GS1_128_UCC128_CCA,
		GS1_128_UCC128_CCB,
		GS1_128_UCC128_CCC,
		GS1_128_UCC128_EAN128,
		_1D_Code2Of5Industrial,
		None = Unknown,
		CODE39 = Code39,
		CODE93 = Code93,
		CODE128_B = Code128B,
	}

	public enum Code128SpecialGlyph
	{
		/// <summary>
		/// None is 0, the value an uninitialised field of this type holds.
		/// </summary>
		None = 0,
		StartSetA,
		StartSetB,
		StartSetC,
		SwitchToA,
		SwitchToB,
		SwitchToC,
		Func1,
		Func2,
		Func3,
		Func4,
		Shift,
		Stop,
		Terminal
	}

    public interface IGlyph
    {
        char Character { get; }
    }

    public interface IBarGlyph : IGlyph
    {
        short BitEncoding { get; } //Relevant Bits are in LSB (Least Significant Bit)
    }

    public interface IVaryLengthGlyph : IBarGlyph
    {
        short BitEncodingWidth { get; }
    }

    public interface IBinaryPitchGlyph : IBarGlyph
    {
        short WidthEncoding { get; }
    }
}
