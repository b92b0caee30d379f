/*
 * A glyph for one character drawn as two bar glyphs, kept in the order given and exposed as First
 * and Second; the digit table in CodeEan8GlyphFactory builds its entries this way.
 */
namespace CaldaRen.Barcode
{

    public class CompositeGlyph : Glyph
    {

        private BarGlyph first_;

        private BarGlyph second_;

        public CompositeGlyph(char character, BarGlyph first, BarGlyph second) : base(character)
        {
            this.first_ = first;
            this.second_ = second;
        }

        public BarGlyph First
        {
            get
            {
                return this.first_;
            }
        }

        public BarGlyph Second
        {
            get
            {
                return this.second_;
            }
        }
    }
}
