/*
 * Code 128 control glyphs: start and switch codes for sets A, B and C, four function codes, shift,
 * stop and terminal, with None as zero.
 */
namespace CaldaRen.Barcode
{
    public enum Code128SpecialGlyph
    {
        None = 0,
        StartSetA = 1,
        StartSetB = 2,
        StartSetC = 3,
        SwitchToA = 4,
        SwitchToB = 5,
        SwitchToC = 6,
        Func1 = 7,
        Func2 = 8,
        Func3 = 9,
        Func4 = 10,
        Shift = 11,
        Stop = 12,
        Terminal = 13
    }
}
