/*
 * A bar glyph that also gives the width of its bit encoding.
 */
namespace CaldaRen.Barcode
{
    public interface IVaryLengthGlyph : IBarGlyph, IGlyph
    {
        short BitEncodingWidth { get; }
    }
}
