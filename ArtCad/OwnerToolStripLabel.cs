/*
 * Puts a Label into a tool strip, status strip or menu strip item and exposes its window handle,
 * minimum size and location by passing each one to the hosted label.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ArtCad
{
       [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip|
        ToolStripItemDesignerAvailability.StatusStrip|ToolStripItemDesignerAvailability.MenuStrip)]
    public class OwnerToolStripLabel : ToolStripControlHost
    {
        public OwnerToolStripLabel () : base (new Label()) { }
        public IntPtr Handle
        {
            // Reading Handle creates the label's window if it does not exist yet.
            get { return LabelControl.Handle; }
        }

        public System.Drawing.Size MinimumSize
        {
            get { return LabelControl.MinimumSize; }
            set { LabelControl.MinimumSize = value; }
        }
        public System.Windows.Forms.Label LabelControl
        {
            // Gives null if the hosted control is not a Label, which would make the members above
            // throw.
            get { return Control as Label; }
        }

        public System.Drawing.Point Location
        {
            get { return LabelControl.Location; }
            set { LabelControl.Location = value; }
        }

    }
}
