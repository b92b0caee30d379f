using System.Drawing;
using System.Windows.Forms;

namespace ArtLabelPrinter
{
    public class NonFocusingPanel : Panel
    {
        /// <summary>
        /// Returning the current position leaves scrolling unchanged when a child gains focus.
        /// </summary>
        protected override Point ScrollToControl(Control activeControl)
        {
            // don't let panel grab scroll values...
            return this.AutoScrollPosition;
        }
    }
}
