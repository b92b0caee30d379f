/*
 * Supplies the glyph tables that turn a digit string into bar glyphs, through one shared instance
 * obtained from Instance. GetGlyphs(string, bool) checks that every character is 0 to 9 and passes
 * each one to the inherited per-character GetGlyphs overload, joining what it returns. The base
 * table and the ten digit composites are each built on first request and then cached in fields.
 * Each composite pairs an upper-case and a lower-case letter glyph found through GetRawGlyph, so
 * '3' combines 'D' and 'd'.
 */
namespace CaldaRen.Barcode
{

    using System;
    using System.Collections.Generic;

    public sealed class CodeEan8GlyphFactory : GlyphFactory
    {

        /// <summary>
        /// Created at most once, by the Instance getter.
        /// </summary>
        private static CodeEan8GlyphFactory instance_ = null;

        private static object synroot_ = new object();

        private BarGlyph[] baseGlyphs_ = null;

        private CompositeGlyph[] compositeGlyphs_ = null;

        public static CodeEan8GlyphFactory Instance
        {
            get
            {
                if (instance_ == null)
                {
                    lock (synroot_)
                    {
                        // The second null check inside the lock stops a thread that passed the
                        // first check while another thread was constructing from creating a second
                        // factory.
                        if (instance_ == null)
                        {
                            instance_ = new CodeEan8GlyphFactory();
                        }
                    }
                }
                return instance_;
            }
        }

        public override Glyph[] GetGlyphs(string text, bool allowComposite)
        {
            List<Glyph> result = new List<Glyph>();
            // An empty string gives an empty array, and a null string throws on reading Length.
            for (int i = 0; i < text.Length; i++)
            {
                // '7' gives 7. A letter such as 'A' gives 17, and a character below '0' gives a
                // negative value, so both fail the range test.
                int index = text[i] - '0';
                if (index < 0 || index > 9)
                {
                    throw new ArgumentException("UPC-E barcode format is numberic.");
                }
                {
                    result.AddRange(GetGlyphs(text[i], allowComposite));
                }
            }
            return result.ToArray();
        }

        protected override BarGlyph[] GetGlyphs()
        {
            if (this.baseGlyphs_ == null)
            {
                // Built on the first call and reused afterwards. The first two entries carry an
                // explicit encoding width as VaryLengthGlyph, and the other twenty are plain
                // BarGlyph.
                this.baseGlyphs_ = new BarGlyph[22] {
                    new VaryLengthGlyph('*', 0x5, 3),
                    new VaryLengthGlyph('|', 0xA, 0x5),
                    new BarGlyph('A', 0xD),
                    new BarGlyph('B', 0x19),
                    new BarGlyph('C', 0x13),
                    new BarGlyph('D', 0x3D),
                    new BarGlyph('E', 0x23),
                    new BarGlyph('F', 0x31),
                    new BarGlyph('G', 0x2F),
                    new BarGlyph('H', 0x3B),
                    new BarGlyph('I', 0x37),
                    new BarGlyph('J', 0xB),
                    new BarGlyph('a', 0x72),
                    new BarGlyph('b', 0x66),
                    new BarGlyph('c', 0x6C),
                    new BarGlyph('d', 0x42),
                    new BarGlyph('e', 0x5C),
                    new BarGlyph('f', 0x4E),
                    new BarGlyph('g', 0x50),
                    new BarGlyph('h', 0x44),
                    new BarGlyph('i', 0x48),
                    new BarGlyph('j', 0x74)
                };
            }
            return baseGlyphs_;
        }

        protected override CompositeGlyph[] GetCompositeGlyphs()
        {
            if (this.compositeGlyphs_ == null)
            {
                // Entry n holds digit n, built from the letters 'A' to 'J' and 'a' to 'j' of the
                // base table.
                this.compositeGlyphs_ = new CompositeGlyph[10] {
                    new CompositeGlyph('0', GetRawGlyph('A'), GetRawGlyph('a')),
                    new CompositeGlyph('1', GetRawGlyph('B'), GetRawGlyph('b')),
                    new CompositeGlyph('2', GetRawGlyph('C'), GetRawGlyph('c')),
                    new CompositeGlyph('3', GetRawGlyph('D'), GetRawGlyph('d')),
                    new CompositeGlyph('4', GetRawGlyph('E'), GetRawGlyph('e')),
                    new CompositeGlyph('5', GetRawGlyph('F'), GetRawGlyph('f')),
                    new CompositeGlyph('6', GetRawGlyph('G'), GetRawGlyph('g')),
                    new CompositeGlyph('7', GetRawGlyph('H'), GetRawGlyph('h')),
                    new CompositeGlyph('8', GetRawGlyph('I'), GetRawGlyph('i')),
                    new CompositeGlyph('9', GetRawGlyph('J'), GetRawGlyph('j'))
                };
            }
            return compositeGlyphs_;
        }
    }
}
