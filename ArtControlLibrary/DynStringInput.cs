using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ArtMessageBox;

namespace ArtControlLibrary
{
    /// <summary>
    /// Asks for one line of text. Text is the question in the title bar, Value the answer. OK
    /// raises Validating first: a handler that sets Cancel keeps the dialog open and ErrorMessage
    /// is shown.
    /// </summary>
    public class DynStringInput : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox textBoxValue;
        private Button buttonOK;
        private Button buttonCancel;
        private string errorMessage = String.Empty;

        public DynStringInput()
        {
            InitializeComponent();
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        public string Value
        {
            get { return textBoxValue.Text; }
            set { textBoxValue.Text = value; }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            CancelEventArgs args = new CancelEventArgs(false);
            this.OnValidating(args);
            if (args.Cancel)
            {
                if (!String.IsNullOrEmpty(errorMessage))
                {
                    MessageBoxEx.Show(errorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                textBoxValue.Focus();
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
            this.textBoxValue = new TextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // textBoxValue
            // 
            this.textBoxValue.Location = new Point(12, 12);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new Size(336, 20);
            this.textBoxValue.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new Point(192, 44);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 28);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(273, 44);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 28);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // DynStringInput
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(360, 84);
            this.Controls.Add(this.textBoxValue);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynStringInput";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
