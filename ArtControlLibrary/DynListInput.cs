using System;
using System.Drawing;
using System.Windows.Forms;

namespace ArtControlLibrary
{
    /// <summary>
    /// Lets the user pick from a list. The caller fills ListBoxMember (and may set its
    /// SelectionMode) and reads the selection after OK. With CloseOnButton the dialog closes only
    /// through its buttons; without it a double click on an entry also answers OK.
    /// </summary>
    public class DynListInput : Form
    {
        private System.ComponentModel.IContainer components = null;
        private ListBox listBoxMember;
        private Button buttonOK;
        private Button buttonCancel;
        private bool closeOnButton = false;

        public DynListInput()
        {
            InitializeComponent();
        }

        public ListBox ListBoxMember
        {
            get { return listBoxMember; }
        }

        public bool CloseOnButton
        {
            get { return closeOnButton; }
            set { closeOnButton = value; }
        }

        private void listBoxMember_DoubleClick(object sender, EventArgs e)
        {
            if (!closeOnButton && listBoxMember.SelectedItem != null)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // OK with nothing chosen is no answer; the list stays open.
            if (listBoxMember.SelectedItem == null)
            {
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listBoxMember = new ListBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // listBoxMember
            // 
            this.listBoxMember.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listBoxMember.IntegralHeight = false;
            this.listBoxMember.Location = new Point(12, 12);
            this.listBoxMember.Name = "listBoxMember";
            this.listBoxMember.Size = new Size(296, 262);
            this.listBoxMember.TabIndex = 0;
            this.listBoxMember.DoubleClick += new EventHandler(this.listBoxMember_DoubleClick);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.Location = new Point(152, 284);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 28);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.Location = new Point(233, 284);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 28);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // DynListInput
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(320, 324);
            this.Controls.Add(this.listBoxMember);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynListInput";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
