/*
 * Exposes the checked state of a hosted CheckBox on a tool strip. Checked reads and writes it
 * through a cast, which throws for any other control.
 */
using System.Security.Permissions;
using System.Windows.Forms;

namespace ArtControlLibrary
{
    public class ToolStripCheckBox : ToolStripControlHost
    {
        #region Public interface
        public bool Checked
        {
            get
            {
                return ((CheckBox)base.Control).Checked;
            }
            set
            {
                ((CheckBox)base.Control).Checked = value;
            }
        }

        #endregion
    }
}
