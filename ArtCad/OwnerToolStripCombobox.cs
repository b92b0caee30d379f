/*
 * Puts a ComboBox into a tool strip, status strip or menu strip item. The handle, items,
 * selection, draw mode and drop-down style are passed straight through to the hosted combo box.
 * When the host hooks the control's events, it also subscribes to the combo box's DrawItem event.
 * Each draw request is then raised again through the host's own DrawItem event, with the host as
 * sender, and the handler is removed when the events are unhooked.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ArtCad
{
       [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip|
        ToolStripItemDesignerAvailability.StatusStrip|ToolStripItemDesignerAvailability.MenuStrip)]
    public class OwnerToolStripCombobox : ToolStripControlHost
    {
        public OwnerToolStripCombobox () : base (new ComboBox()) { }
        public IntPtr Handle
        {
            // Reading Handle creates the combo box's window if it does not exist yet.
            get { return ComboboxControl.Handle; }
        }
        public System.Windows.Forms.ComboBox ComboboxControl
        {
            // Gives null if the hosted control is not a ComboBox, which would make every
            // pass-through member above throw.
            get { return Control as ComboBox; }
        }
        public DrawMode DrawMode
        {
            get { return ComboboxControl.DrawMode; }
            set { ComboboxControl.DrawMode = value; }
        }
        public ComboBox.ObjectCollection Items
        {
            get { return ComboboxControl.Items; }
        }
        public int SelectedIndex
        {
            get { return ComboboxControl.SelectedIndex; }
            set { ComboboxControl.SelectedIndex = value; }
        }
        public ComboBoxStyle DropDownStyle
        {
            get { return ComboboxControl.DropDownStyle; }
            set { ComboboxControl.DropDownStyle = value; }
        }
        protected override
            void OnSubscribeControlEvents(Control c)
        {
            base.OnSubscribeControlEvents(c);

            ComboBox ComboboxControl = (ComboBox)c;
            ComboboxControl.DrawItem += new DrawItemEventHandler(OnDrawItem);

        }
        protected override void OnUnsubscribeControlEvents(Control c)
        {

            base.OnUnsubscribeControlEvents(c);

            ComboBox ComboboxControl = (ComboBox)c;
            // A newly built delegate removes the handler added above, because delegates with the
            // same target and method compare equal.
            ComboboxControl.DrawItem -= new DrawItemEventHandler(OnDrawItem);
        }
        public event DrawItemEventHandler DrawItem;
        void OnDrawItem(object sender, DrawItemEventArgs e)
        {
            // With no subscriber, nothing here paints the item, so an owner-draw DrawMode needs a
            // DrawItem handler attached.
            if (DrawItem != null)
            {
                DrawItem(this, e);
            }
        }
    }
}
