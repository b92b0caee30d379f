namespace CaldaRen.Barcode
{
    /// <summary>
    /// A glyph drawn as bars: BitEncoding holds its pattern in the low bits, most significant first.
    /// </summary>
    public class BarGlyph : Glyph, IBarGlyph
    {
        private short bitEncoding_;

        public BarGlyph(char character, short bitEncoding) : base(character)
        {
            this.bitEncoding_ = bitEncoding;
        }

        public short BitEncoding
        {
            get
            {
                return this.bitEncoding_;
            }
        }
    }
}
