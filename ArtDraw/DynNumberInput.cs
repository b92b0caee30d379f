using System;
using System.Drawing;
using System.Windows.Forms;

namespace ArtDraw
{
    /// <summary>
    /// Asks for one number (the chamfer and fillet size of DynEditingTools). Text is the question
    /// in the title bar, Value the answer; numericUpDown is open to the caller for its limits.
    /// </summary>
    public class DynNumberInput : Form
    {
        private System.ComponentModel.IContainer components = null;
        public NumericUpDown numericUpDown;
        private Button buttonOK;
        private Button buttonCancel;

        /// <param name="decimalPlaces">How many decimals the box shows and keeps.</param>
        public DynNumberInput(int decimalPlaces)
        {
            InitializeComponent();
            numericUpDown.DecimalPlaces = decimalPlaces;
        }

        public decimal Value
        {
            get { return numericUpDown.Value; }
            set { numericUpDown.Value = value; }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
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
            this.numericUpDown = new NumericUpDown();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // numericUpDown
            // 
            this.numericUpDown.Location = new Point(12, 12);
            this.numericUpDown.Maximum = 100000M;
            this.numericUpDown.Name = "numericUpDown";
            this.numericUpDown.Size = new Size(174, 20);
            this.numericUpDown.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new Point(30, 44);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 28);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(111, 44);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 28);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // DynNumberInput
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(198, 84);
            this.Controls.Add(this.numericUpDown);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynNumberInput";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
