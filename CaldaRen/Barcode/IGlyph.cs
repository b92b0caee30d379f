/*
 * Base glyph contract: each glyph exposes the single character it stands for.
 */
namespace CaldaRen.Barcode
{
    public interface IGlyph
    {
        char Character { get; }
    }
}
