/*
 * Keeps each snap toggle on the toolbar and its twin in the menu showing the same checked state,
 * and passes the matching snap flag to the CAD control. Three handlers, for tangent, nearest and
 * grip snapping, share one pattern: detach from both controls, copy the sender's state to its
 * partner, reattach, then set or clear one bit in the shared snapModeSaved mask and hand the whole
 * mask to VeCAD.SnapPutMode. Because the mask is shared, toggling one snap leaves the other bits
 * as they were. Dispose releases the form's component container.
 */
namespace ArtCad
{
    using System;
    using System.Windows.Forms;

    public partial class FormArtCad : System.Windows.Forms.Form
    {
        private void tangentToolStripButton_CheckedChanged(object sender, EventArgs e)
        {
            ToolStripButton item = null;
            ToolStripMenuItem menuItem = null;
            bool isChecked = false;
            // Detaching from both controls first stops the partner's CheckedChanged, raised when
            // its Checked is set below, from re-entering this handler mid-sync.
            this.tangentToolStripButton.CheckedChanged -= new EventHandler(tangentToolStripButton_CheckedChanged);
            this.toTangentToolStripMenuItem.CheckedChanged -= new EventHandler(tangentToolStripButton_CheckedChanged);
            if (sender is ToolStripButton)
            {
                item = (ToolStripButton)sender;
                isChecked = item.Checked;
                this.toTangentToolStripMenuItem.Checked = isChecked;
            }
            else
            {
                // Any sender that is not a ToolStripButton is treated as the menu item; a sender
                // of another type would make this cast throw InvalidCastException.
                menuItem = (ToolStripMenuItem)sender;
                isChecked = menuItem.Checked;
                this.tangentToolStripButton.Checked = isChecked;
            }
            // Reattached only after the partner is updated, so later clicks on either control
            // reach this handler again.
            this.tangentToolStripButton.CheckedChanged += new EventHandler(tangentToolStripButton_CheckedChanged);
            this.toTangentToolStripMenuItem.CheckedChanged += new EventHandler(tangentToolStripButton_CheckedChanged);
            // Sets the tangent bit when checked and clears it otherwise, leaving the other bits
            // alone; a mask holding only the nearest bit becomes nearest plus tangent when
            // checked, then nearest alone again when unchecked.
            this.snapModeSaved = isChecked ? this.snapModeSaved |= CadApi.CAD_SNAP_TANGENT :
                this.snapModeSaved &= ~CadApi.CAD_SNAP_TANGENT;
            // The whole mask is sent, so the control receives the current bit of every snap
            // toggle, not just this one.
            this.VeCAD.SnapPutMode(this.snapModeSaved);
        }
        private void nearestToolStripButton_CheckedChanged(object sender, EventArgs e)
        {
            ToolStripButton item = null;
            ToolStripMenuItem menuItem = null;
            bool isChecked = false;
            // Same sync pattern as the tangent handler, applied to the nearest button and menu
            // item.
            this.nearestToolStripButton.CheckedChanged -= new EventHandler(nearestToolStripButton_CheckedChanged);
            this.toNearestToolStripMenuItem.CheckedChanged -= new EventHandler(nearestToolStripButton_CheckedChanged);
            if (sender is ToolStripButton)
            {
                item = (ToolStripButton)sender;
                isChecked = item.Checked;
                this.toNearestToolStripMenuItem.Checked = isChecked;
            }
            else
            {
                menuItem = (ToolStripMenuItem)sender;
                isChecked = menuItem.Checked;
                this.nearestToolStripButton.Checked = isChecked;
            }
            this.nearestToolStripButton.CheckedChanged += new EventHandler(nearestToolStripButton_CheckedChanged);
            this.toNearestToolStripMenuItem.CheckedChanged += new EventHandler(nearestToolStripButton_CheckedChanged);
            // Only the nearest bit changes; the rest of the shared mask carries over to
            // SnapPutMode.
            this.snapModeSaved = isChecked ? this.snapModeSaved |= CadApi.CAD_SNAP_NEAREST :
                snapModeSaved &= ~CadApi.CAD_SNAP_NEAREST;
            this.VeCAD.SnapPutMode(this.snapModeSaved);
        }
        private void gripToolStripButton_CheckedChanged(object sender, EventArgs e)
        {
            ToolStripButton item = null;
            ToolStripMenuItem menuItem = null;
            bool isChecked = false;
            // Same sync pattern again, with the grip button and menu item as the pair.
            this.gripToolStripButton.CheckedChanged -= new EventHandler(gripToolStripButton_CheckedChanged);
            this.toGripToolStripMenuItem.CheckedChanged -= new EventHandler(gripToolStripButton_CheckedChanged);
            if (sender is ToolStripButton)
            {
                item = (ToolStripButton)sender;
                isChecked = item.Checked;
                this.toGripToolStripMenuItem.Checked = isChecked;
            }
            else
            {
                menuItem = (ToolStripMenuItem)sender;
                isChecked = menuItem.Checked;
                this.gripToolStripButton.Checked = isChecked;
            }
            this.gripToolStripButton.CheckedChanged += new EventHandler(gripToolStripButton_CheckedChanged);
            this.toGripToolStripMenuItem.CheckedChanged += new EventHandler(gripToolStripButton_CheckedChanged);
            this.snapModeSaved = isChecked ? this.snapModeSaved |= CadApi.CAD_SNAP_GRIP :
                snapModeSaved &= ~CadApi.CAD_SNAP_GRIP;
            this.VeCAD.SnapPutMode(this.snapModeSaved);
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is released only on an explicit dispose; during finalization only the
            // base form's cleanup runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
