/*
 * Base glyph that only stores the character it stands for, set once by the constructor and read
 * through Character.
 */
namespace CaldaRen.Barcode
{
    public class Glyph : IGlyph
    {

        private char character_;

        public Glyph(char character)
        {
            this.character_ = character;
        }

        public char Character
        {
            get
            {
                return this.character_;
            }
        }
    }
}
