/*
 * A bar glyph whose single bit encoding stands for a different character in each set: the
 * character for set n is characters[n], and set 0's character becomes the base Character.
 */
namespace CaldaRen.Barcode
{

    using System;

    public class MultisetGlyph : BarGlyph
    {

        private char[] characters_;

        /// <summary>
        /// An empty array fails at characters[0] before the constructor body runs.
        /// </summary>
        public MultisetGlyph(char[] characters, short bitEncoding) : base(characters[0], bitEncoding)
        {
            this.characters_ = characters;
        }

        public int Sets
        {
            get
            {
                return this.characters_.Length;
            }
        }

        /// <summary>
        /// Set must be from 0 to Sets - 1; anything else throws ArgumentOutOfRangeException.
        /// </summary>
        public char GetCharacterBySet(int set)
        {
            if (set < 0 || set >= this.characters_.Length)
            {
                throw new ArgumentOutOfRangeException("set", set, "");
            }
            return characters_[set];
        }
    }
}
