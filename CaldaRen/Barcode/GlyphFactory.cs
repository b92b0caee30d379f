namespace CaldaRen.Barcode
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Hands out the glyphs of one symbology: the base bar glyphs and, where a character is drawn
    /// from more than one of them (EAN left/right sets), the composite glyphs.
    /// </summary>
    public abstract class GlyphFactory
    {
        /// <summary>
        /// True when every character of text has a glyph.
        /// </summary>
        public virtual bool IsLegalString(string text)
        {
            foreach (char each in text)
            {
                if (FindComposite(each) == null && FindRaw(each) == null)
                {
                    return false;
                }
            }
            return true;
        }

        public virtual Glyph[] GetGlyphs(string text, bool allowComposite)
        {
            List<Glyph> result = new List<Glyph>();
            foreach (char each in text)
            {
                result.AddRange(GetGlyphs(each, allowComposite));
            }
            return result.ToArray();
        }

        /// <summary>
        /// The composite glyph of the character when allowComposite and there is one, else its
        /// bar glyph.
        /// </summary>
        public virtual Glyph[] GetGlyphs(char character, bool allowComposite)
        {
            if (allowComposite)
            {
                CompositeGlyph composite = FindComposite(character);
                if (composite != null)
                {
                    return new Glyph[] { composite };
                }
            }
            return new Glyph[] { GetRawGlyph(character) };
        }

        protected BarGlyph GetRawGlyph(char character)
        {
            BarGlyph glyph = FindRaw(character);
            if (glyph == null)
            {
                throw new ArgumentException("No glyph for character '" + character + "'.", "character");
            }
            return glyph;
        }

        protected abstract BarGlyph[] GetGlyphs();

        protected virtual CompositeGlyph[] GetCompositeGlyphs()
        {
            return new CompositeGlyph[0];
        }

        private BarGlyph FindRaw(char character)
        {
            foreach (BarGlyph glyph in GetGlyphs())
            {
                if (glyph.Character == character)
                {
                    return glyph;
                }
            }
            return null;
        }

        private CompositeGlyph FindComposite(char character)
        {
            foreach (CompositeGlyph glyph in GetCompositeGlyphs())
            {
                if (glyph.Character == character)
                {
                    return glyph;
                }
            }
            return null;
        }
    }
}
