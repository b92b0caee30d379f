/*
 * Maps text onto Codabar bar glyphs for the shared GlyphFactory machinery, through one lazily
 * created instance. Callers can check text with IsLegalString; GetGlyphs then splits the text into
 * characters, upper-cases each one and hands it to the base class's per-character lookup. The
 * lookup tables come from the two protected overrides: a fixed table of 24 single-character glyphs
 * and an empty composite table, each built on first request and cached in a field.
 */
namespace CaldaRen.Barcode
{
    using System.Collections.Generic;

    public sealed class CodabarGlyphFactory : GlyphFactory
    {

        private static CodabarGlyphFactory instance_ = null;

        /// <summary>
        /// Lock object used only while creating instance_, so that at most one thread builds the
        /// factory.
        /// </summary>
        private static object synroot_ = new object();

        private BarGlyph[] baseGlyphs_ = null;

        private CompositeGlyph[] compositeGlyphs_ = null;

        public static CodabarGlyphFactory Instance
        {
            get
            {
                if (instance_ == null)
                {
                    lock (synroot_)
                    {
                        // Checked again inside the lock because two threads can both see null at
                        // the outer check, and only the first of them may create the instance.
                        if (instance_ == null)
                        {
                            instance_ = new CodabarGlyphFactory();
                        }
                    }
                }
                return instance_;
            }
        }

        public override bool IsLegalString(string text)
        {
            // Iterating a null string throws NullReferenceException, and an empty string returns
            // true.
            foreach (char each in text)
            {
                if (!IsLegalCharacter(each))
                {
                    return false;
                }
            }
            return true;
        }

        public override Glyph[] GetGlyphs(string text, bool allowComposite)
        {
            List<Glyph> result = new List<Glyph>();
            for (int i = 0; i < text.Length; i++)
            {
                // Upper-casing lets the lowercase a–d that IsLegalCharacter accepts reach the
                // lookup as A–D; each character may add more than one glyph, which is why AddRange
                // is used.
                result.AddRange(GetGlyphs(char.ToUpperInvariant(text[i]), allowComposite));
            }
            return result.ToArray();
        }

        protected override BarGlyph[] GetGlyphs()
        {
            if (this.baseGlyphs_ == null)
            {
                // Built once and cached. T, *, N and E reuse the numbers given to A, C, B and D,
                // and every entry passes 7 as its last argument.
                baseGlyphs_ = new BarGlyph[24] {
                    new VaryLengthGlyph('0', 3, 7),
                    new VaryLengthGlyph('1', 6, 7),
                    new VaryLengthGlyph('2', 9, 7),
                    new VaryLengthGlyph('3', 0x60, 7),
                    new VaryLengthGlyph('4', 0x12, 7),
                    new VaryLengthGlyph('5', 0x42, 7),
                    new VaryLengthGlyph('6', 0x21, 7),
                    new VaryLengthGlyph('7', 0x24, 7),
                    new VaryLengthGlyph('8', 0x30, 7),
                    new VaryLengthGlyph('9', 0x48, 7),
                    new VaryLengthGlyph('-', 0xC, 7),
                    new VaryLengthGlyph('$', 0x18, 7),
                    new VaryLengthGlyph(':', 0x45, 7),
                    new VaryLengthGlyph('/', 0x51, 7),
                    new VaryLengthGlyph('.', 0x54, 7),
                    new VaryLengthGlyph('+', 0x15, 7),
                    new VaryLengthGlyph('A', 0x1A, 7),
                    new VaryLengthGlyph('B', 0x29, 7),
                    new VaryLengthGlyph('C', 0xB, 7),
                    new VaryLengthGlyph('D', 0xE, 7),
                    new VaryLengthGlyph('T', 0x1A, 7),
                    new VaryLengthGlyph('*', 0xB, 7),
                    new VaryLengthGlyph('N', 0x29, 7),
                    new VaryLengthGlyph('E', 0xE, 7)
                };
            }
            return baseGlyphs_;
        }

        protected override CompositeGlyph[] GetCompositeGlyphs()
        {
            if (this.compositeGlyphs_ == null)
            {
                // An empty array, so this factory offers no composite glyphs whatever
                // allowComposite says.
                compositeGlyphs_ = new CompositeGlyph[0];
            }
            return compositeGlyphs_;
        }
        /// <summary>Is Legal character.</summary>
        /// <param name="chr"> The character is being checked.</param>
        /// <returns> Return true If the character is legal.</returns>
        private bool IsLegalCharacter(char chr)
        {
            // Character codes: 0x30–0x39 are the digits 0–9, 0x41–0x44 are A–D and 0x61–0x64 are
            // a–d.
            if (chr >= 0x30 && chr <= 0x39)
            {
                return true;
            }
            if (chr >= 0x41 && chr <= 0x44)
            {
                return true;
            }
            if (chr >= 0x61 && chr <= 0x64)
            {
                return true;
            }
            // The remaining accepted symbols are : + . $ / and -; every other character, including
            // T, *, N and E, is rejected.
            return (chr == 0x3a || chr == 0x2b || chr == 0x2e || chr == 0x24 || chr == 0x2f || chr == 0x2d);
        }
    }
}
