using System.Drawing;
using System.Windows.Forms;

namespace ArtControlLibrary
{
    /// <summary>
    /// Tab control whose tab headers can be hidden, so that the program switches pages itself
    /// (SelectedIndex). Hidden, the pages fill the whole control and cover the headers.
    /// </summary>
    public class HiddenTabControl : TabControl
    {
        private bool showTabHeaders = true;

        public bool ShowTabHeaders
        {
            get { return showTabHeaders; }
            set
            {
                showTabHeaders = value;
                // The pages take their bounds from DisplayRectangle.
                foreach (TabPage page in this.TabPages)
                {
                    page.Bounds = this.DisplayRectangle;
                }
                this.Invalidate();
            }
        }

        public override Rectangle DisplayRectangle
        {
            get
            {
                if (showTabHeaders)
                {
                    return base.DisplayRectangle;
                }
                return new Rectangle(0, 0, this.Width, this.Height);
            }
        }
    }
}
