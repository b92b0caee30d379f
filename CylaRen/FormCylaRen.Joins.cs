using System;
using System.ComponentModel;

namespace CylaRen
{
    public partial class FormCylaRen
    {
        /// <summary>
        /// The display window, under the names the panels use.
        /// </summary>
        internal ArtDisplay.FormDisplay artDisplay
        {
            get { return this.display; }
        }

        internal ArtDisplay.FormDisplay aud
        {
            get { return this.display; }
        }

        /// <summary>
        /// Opens the selection wizard over this form.
        /// </summary>
        public void RunSelectionWizard()
        {
            DynSelectWizard wizard = new DynSelectWizard(this);
            wizard.Show();
        }

        private void but_undo_Click(object sender, EventArgs e)
        {
            this.Execute("UNDO");
        }

        /// <summary>
        /// The Move button of the standard strip opens the same move panel as Move To.
        /// </summary>
        private void but_move_Click(object sender, EventArgs e)
        {
            this.toolStripButtonModesButton1.PerformClick();
        }

        /// <summary>
        /// The background work started by the drag-zoom button of the standard strip. Which file
        /// it opened is not in the source; it opens none.
        /// </summary>
        private void OpenLastFile(object sender, DoWorkEventArgs e)
        {
        }
    }
}
