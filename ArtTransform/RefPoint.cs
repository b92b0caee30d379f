/*
 * Holds either a button with its selected flag or an X, Y, Z position; each constructor fills only
 * its own fields and leaves the others at their defaults.
 */
using System;
using System.Windows.Forms;

namespace ArtTransform
{
    public class RefPoint
    {
        public Button refbutton;
        public bool selected;
        public Double X;
        public Double Y;
        public Double Z;

        public RefPoint(Button button, bool sel)
        {
            this.refbutton = button;
            this.selected = sel;
        }

        public RefPoint(Double x, Double y, Double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }
}
