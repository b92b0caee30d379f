using System.Drawing;

namespace ArtControlLibrary
{
    /// <summary>
    /// Font and text colour a list entry is drawn with (IItemCustomStyle). The copy constructor
    /// lets each entry keep its own style object built from a shared default.
    /// </summary>
    public class ItemCustomStyle
    {
        private Font _font;
        private Color _foreColour;

        public ItemCustomStyle(Font font, Color foreColour)
        {
            _font = font;
            _foreColour = foreColour;
        }

        public ItemCustomStyle(ItemCustomStyle other)
            : this(other.Font, other.ForeColour)
        {
        }

        public Font Font
        {
            get { return _font; }
            set { _font = value; }
        }

        public Color ForeColour
        {
            get { return _foreColour; }
            set { _foreColour = value; }
        }
    }
}
