/*
 * Keeps the scroll position unchanged when a child gets focus by returning the current
 * AutoScrollPosition.
 */
#region Using Statements

using System.Drawing;
using System.Windows.Forms;

#endregion

namespace ArtLabelPrinter
{
    public class NonFocusingPanel : Panel
    {
        protected override Point ScrollToControl(Control activeControl)
        {
            return AutoScrollPosition;
        }
    }
}
