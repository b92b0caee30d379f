/*
 * A bar glyph that also carries a width encoding as a short.
 */
namespace CaldaRen.Barcode
{
    public interface IBinaryPitchGlyph : IBarGlyph, IGlyph
    {
        short WidthEncoding { get; }
    }
}
