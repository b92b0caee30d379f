/*
 * A bar glyph that also carries an explicit encoding width, stored by the constructor and read
 * through BitEncodingWidth; CodeEan8GlyphFactory uses it for its '*' and '|' entries.
 */
namespace CaldaRen.Barcode
{

    public class VaryLengthGlyph : BarGlyph, IBarGlyph, IGlyph, IVaryLengthGlyph
    {

        private short bitEncodingWidth_;

        public VaryLengthGlyph(char character, short bitEncoding, short bitEncodingWidth) : base(character, bitEncoding)
        {
            this.bitEncodingWidth_ = bitEncodingWidth;
        }

        public short BitEncodingWidth
        {
            get
            {
                return this.bitEncodingWidth_;
            }
        }
    }
}
