/*
 * A glyph whose bar pattern is held as a short bit encoding.
 */
namespace CaldaRen.Barcode
{
    public interface IBarGlyph : IGlyph
    {
        short BitEncoding { get; }
    }
}
