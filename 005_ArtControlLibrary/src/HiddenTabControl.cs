using System.Drawing;
using System.Windows.Forms;

namespace ArtControlLibrary
{
    /// <summary>
    /// Tab control whose tab headers can be hidden, so that the program switches pages itself
    /// (SelectedIndex) and the pages fill the control.
    /// </summary>
    public class HiddenTabControl : TabControl
    {
        private bool showTabHeaders = true;
        private Size shownItemSize;
        private TabAppearance shownAppearance;
        private TabSizeMode shownSizeMode;

        public bool ShowTabHeaders
        {
            get { return showTabHeaders; }
            set
            {
                if (value == showTabHeaders)
                {
                    return;
                }
                showTabHeaders = value;
                if (value)
                {
                    this.Appearance = shownAppearance;
                    this.SizeMode = shownSizeMode;
                    this.ItemSize = shownItemSize;
                }
                else
                {
                    // Headers one pixel high, drawn flat, leave the whole control to the page.
                    shownItemSize = this.ItemSize;
                    shownAppearance = this.Appearance;
                    shownSizeMode = this.SizeMode;
                    this.Appearance = TabAppearance.FlatButtons;
                    this.SizeMode = TabSizeMode.Fixed;
                    this.ItemSize = new Size(0, 1);
                }
            }
        }
    }
}
