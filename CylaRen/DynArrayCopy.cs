/*
 * Collects X and Y offsets, a mode (offset or gap) and a column and row count in a borderless
 * touch dialog, then sends one semicolon-separated command string to the host through
 * Globals.Execute. Each editable box has a Validating handler that parses its text into the
 * matching public field and, on bad input, cancels the focus change and shows an ErrorProvider
 * message; a Validated handler then clears the errors. Load copies the fields into the boxes, so
 * values a caller sets after construction and before showing the form appear as start values. OK
 * reads the boxes again, builds the command, brackets the call with the data set's multiple-undo
 * enable and disable pair, and closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SettingsData;
using DataTools;

namespace CylaRen
{
    /// <summary>
    /// Touch dialog that collects offsets, a mode and a grid size, then runs the host's array-copy
    /// command as a single undoable step.
    /// </summary>
    public class DynArrayCopy : Form
    {
        /// <summary>
        /// Public and written directly by the Validating handlers through TryParse, so they hold
        /// the last parsed value, or 0 after a failed parse.
        /// </summary>
        public double XOffset, YOffset, ZOffset;
        public double Columns, Rows;
        
        object owner;

        /// <summary>
        /// Owns eProvider, so Dispose frees it with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        public RadioButton OffsetRadioButton;
        private MaskedTextBox XOffsetBox;
        private Label YOffsetLabel;
        public RadioButton GapRadioButton;
        private Label XOffsetLabel;
        private GroupBox RowsGroupBox;
        private TextBox DynArrayRowsBox;
        private MaskedTextBox ZOffsetBox;
        private GroupBox ColumnsGroupBox;
        private TextBox DynArrayColumnsBox;
        private MaskedTextBox YOffsetBox;
        private GroupBox ModeGroupBox;
        private Button ButtonCancel;
        private Button ButtonOK;
        private GroupBox XOffsetGroupBox;
        private Label ZOffsetLabel;
        private ErrorProvider eProvider;

        public DynArrayCopy(object owner)
        {
			// InitializeComponent puts "2" in the count boxes, but Load rewrites every box from
			// the fields, so the values set below or by the caller before the form loads win.
			InitializeComponent();
			this.owner = owner;
			XOffset = 0;
            YOffset = 0;
            ZOffset = 0;
            // Both start at 2, so the one-by-one check cannot fail until the user lowers both
            // fields to 1.
            Columns = 2;
            Rows = 2;
        }

        /// <summary>
        /// Runs when focus leaves the X box for a control that causes validation, such as OK or
        /// another box.
        /// </summary>
        private void XOffsetBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool parsed;
            // TryParse writes straight into the field and leaves 0 there when parsing fails;
            // e.Cancel then keeps focus in the box until the text is a number.
            parsed = double.TryParse(this.XOffsetBox.Text, out XOffset);
            if (parsed == false)
            {
                e.Cancel = true;
                this.XOffsetBox.SelectAll();
                this.eProvider.SetError(this.XOffsetBox, "This value must be a number");
            }
        }

        private void XOffsetBox_Validated(object sender, EventArgs e)
        {
            // Clear removes every error icon on the form, not only this box's.
            eProvider.Clear();
        }

        /// <summary>
        /// Both mode buttons sit in ModeGroupBox, so checking either one fires this handler on the
        /// gap button; only the group title changes, and OK reads the button state itself.
        /// </summary>
        private void GapRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.GapRadioButton.Checked == true)
            {
                XOffsetGroupBox.Text = "Horizontal gap";
            }
            else
            {
                XOffsetGroupBox.Text = "Horizontal";
            }
        }

        private void DynArrayCopy_Load(object sender, EventArgs e)
        {
            // Formats with the current culture, so 2.5 shows as "2,5" where the comma is the
            // decimal sign, and the Validating handlers read it back with that same culture.
            XOffsetBox.Text = string.Format(@"{0}", XOffset);
            YOffsetBox.Text = string.Format(@"{0}", YOffset);
            ;
            // The Z box is disabled and has CausesValidation off, so no Validating handler ever
            // checks it.
            this.ZOffsetBox.Text = "";
            this.DynArrayColumnsBox.Text = string.Format("{0}", Columns);
            this.DynArrayRowsBox.Text = string.Format("{0}", Rows);
            this.XOffsetBox.SelectAll();

            // Runs after the boxes are filled so the touch keyboard is wired to controls that
            // already hold their start values.
            FormCylaRen.EnableTouchKeyboard(this.Controls);
        }

        /// <summary>
        /// Selecting all on entry lets a touch keyboard entry replace the whole value.
        /// </summary>
        private void XOffsetBox_Enter(object sender, EventArgs e)
        {
            this.XOffsetBox.SelectAll();
        }

        private void YOffsetBox_Enter(object sender, EventArgs e)
        {
            this.YOffsetBox.SelectAll();
        }

        private void ZOffsetBox_Enter(object sender, EventArgs e)
        {
            this.ZOffsetBox.SelectAll();
        }

        private void DynArrayColumnsBox_Enter(object sender, EventArgs e)
        {
            this.DynArrayColumnsBox.SelectAll();
        }

        private void DynArrayRowsBox_Enter(object sender, EventArgs e)
        {
            this.DynArrayRowsBox.SelectAll();
        }

        /// <summary>
        /// Runs only when Validating did not cancel, so it never hides a fresh error on this box.
        /// </summary>
        private void DynArrayColumnsBox_Validated(object sender, EventArgs e)
        {
            eProvider.Clear();
        }

        private void DynArrayRowsBox_Validated(object sender, EventArgs e)
        {
            eProvider.Clear();
        }

        private void DynArrayColumnsBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool parsed;
            // Accepts any double, so 2.5 passes; on a parse failure Columns becomes 0.
            parsed = double.TryParse(this.DynArrayColumnsBox.Text, out Columns);
            if (parsed == true)
            {
                // Negatives and fractions below 1, such as 0.5, are rejected here.
                if (Columns < 1)
                {
                    e.Cancel = true;
                    this.DynArrayColumnsBox.SelectAll();
                    this.eProvider.SetError(this.DynArrayColumnsBox, "This value must be greater than 0");
                }
                else
                {
                    // Compares against the last value Rows took, whether from a validated rows box
                    // or the constructor default.
                    if (((Columns == 1) && (Rows == 1)))
                    {
                        e.Cancel = true;
                        this.DynArrayColumnsBox.SelectAll();
                        this.eProvider.SetError(this.DynArrayColumnsBox, "One on one element not allowed");
                    }
                }
            }
            else
            {
                e.Cancel = true;
                this.DynArrayColumnsBox.SelectAll();
                this.eProvider.SetError(this.DynArrayColumnsBox, "This value must be a number");
            }
        }

        private void DynArrayRowsBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool parsed;
            // Same rules as the columns box; a parse failure leaves Rows at 0, which can no longer
            // match the one-by-one check until the box is fixed.
            parsed = double.TryParse(this.DynArrayRowsBox.Text, out Rows);
            if (parsed == true)
            {
                if (Rows < 1)
                {
                    e.Cancel = true;
                    this.DynArrayRowsBox.SelectAll();
                    this.eProvider.SetError(this.DynArrayRowsBox, "This value must be greater than 0");
                }
                else
                {
                    // Mirrors the columns check, so whichever box is left last shows the
                    // one-by-one error.
                    if (((Columns == 1) && (Rows == 1)))
                    {
                        e.Cancel = true;
                        this.DynArrayRowsBox.SelectAll();
                        this.eProvider.SetError(this.DynArrayRowsBox, "One on one element not allowed");
                    }
                }
            }
            else
            {
                e.Cancel = true;
                this.DynArrayRowsBox.SelectAll();
                this.eProvider.SetError(this.DynArrayRowsBox, "This value must be a number");
            }
        }

        /// <summary>
        /// Same as the X box: any number passes, including negatives.
        /// </summary>
        private void YOffsetBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool parsed;
            parsed = double.TryParse(this.YOffsetBox.Text, out YOffset);
            if (parsed == false)
            {
                e.Cancel = true;
                this.YOffsetBox.SelectAll();
                this.eProvider.SetError(this.YOffsetBox, "This value must be a number");
            }
        }

        private void YOffsetBox_Validated(object sender, EventArgs e)
        {
            eProvider.Clear();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // Cancel has CausesValidation off, so the dialog closes even while a box holds bad
            // input.
            Close();
        }

        private void DynArrayCopy_OK(object sender, EventArgs e)
        {
            XOffset = System.Convert.ToDouble(this.XOffsetBox.Text);
            YOffset = System.Convert.ToDouble(this.YOffsetBox.Text);
            // The Z box is left empty by Load and is disabled, so this parse fails and ZOffset
            // becomes 0, giving "0.00" in the command.
            double.TryParse(this.ZOffsetBox.Text, out ZOffset);
            string XGap;
            // The mode word is "Offset" when OffsetRadioButton is checked and "Gap" otherwise.
            XGap = "Gap";
            if (this.OffsetRadioButton.Checked == true)
            {
                XGap = "Offset";
            }
            // Undo grouping wraps only the Execute call, so the whole copy is undone in one step.
            FormCylaRen.I.dataSet.EnableMutipleUndo();
            // Offsets are formatted to two decimals with the current culture, e.g. Gap with 2.5
            // gives "Dynamic Array Copy;Gap;2.50;…".
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { string.Format("Dynamic Array Copy;{0};{1:0.00};{2:0.00};{3:0.00}", XGap, XOffset, YOffset, ZOffset) });
            FormCylaRen.I.dataSet.DisableMutipleUndo();
            // ButtonOK also carries DialogResult.OK, so a caller showing the form modally sees OK
            // after this close.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed disposal frees the container; the finalizer path skips it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout with layout suspended until every child is added. The font family
        /// comes from the default control font, and only point sizes differ. Offset mode starts
        /// checked, the count boxes start at "2", and the Z box and Cancel have CausesValidation
        /// off. OK is the AcceptButton, so Enter presses it. The form has no border and no control
        /// box, so only the two buttons close it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            FontFamily family = Control.DefaultFont.FontFamily;
            this.OffsetRadioButton = new RadioButton();
            this.XOffsetBox = new MaskedTextBox();
            this.YOffsetLabel = new Label();
            this.GapRadioButton = new RadioButton();
            this.XOffsetLabel = new Label();
            this.RowsGroupBox = new GroupBox();
            this.DynArrayRowsBox = new TextBox();
            this.ZOffsetBox = new MaskedTextBox();
            this.ColumnsGroupBox = new GroupBox();
            this.DynArrayColumnsBox = new TextBox();
            this.YOffsetBox = new MaskedTextBox();
            this.ModeGroupBox = new GroupBox();
            this.ButtonCancel = new Button();
            this.ButtonOK = new Button();
            this.XOffsetGroupBox = new GroupBox();
            this.ZOffsetLabel = new Label();
            this.eProvider = new ErrorProvider(this.components);
            this.RowsGroupBox.SuspendLayout();
            this.ColumnsGroupBox.SuspendLayout();
            this.ModeGroupBox.SuspendLayout();
            this.XOffsetGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.eProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // OffsetRadioButton
            // 
            this.OffsetRadioButton.Appearance = Appearance.Button;
            this.OffsetRadioButton.Checked = true;
            this.OffsetRadioButton.Font = new Font(family, 12.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OffsetRadioButton.Location = new Point(6, 20);
            this.OffsetRadioButton.Name = "OffsetRadioButton";
            this.OffsetRadioButton.Size = new Size(94, 33);
            this.OffsetRadioButton.TabIndex = 0;
            this.OffsetRadioButton.TabStop = true;
            this.OffsetRadioButton.Text = "Horizontal";
            this.OffsetRadioButton.TextAlign = ContentAlignment.MiddleCenter;
            this.OffsetRadioButton.UseVisualStyleBackColor = true;
            // 
            // XOffsetBox
            // 
            this.XOffsetBox.Font = new Font(family, 15.75F);
            this.XOffsetBox.Location = new Point(57, 22);
            this.XOffsetBox.Name = "XOffsetBox";
            this.XOffsetBox.Size = new Size(127, 31);
            this.XOffsetBox.TabIndex = 1;
            this.XOffsetBox.Validating += new System.ComponentModel.CancelEventHandler(this.XOffsetBox_Validating);
            this.XOffsetBox.Validated += new EventHandler(this.XOffsetBox_Validated);
            this.XOffsetBox.Enter += new EventHandler(this.XOffsetBox_Enter);
            // 
            // YOffsetLabel
            // 
            this.YOffsetLabel.AutoSize = true;
            this.YOffsetLabel.Font = new Font(family, 14.25F);
            this.YOffsetLabel.Location = new Point(22, 63);
            this.YOffsetLabel.Name = "YOffsetLabel";
            this.YOffsetLabel.Size = new Size(27, 24);
            this.YOffsetLabel.TabIndex = 2;
            this.YOffsetLabel.Text = "Y:";
            // 
            // GapRadioButton
            // 
            this.GapRadioButton.Appearance = Appearance.Button;
            this.GapRadioButton.Font = new Font(family, 12.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.GapRadioButton.Location = new Point(106, 20);
            this.GapRadioButton.Name = "GapRadioButton";
            this.GapRadioButton.Size = new Size(94, 33);
            this.GapRadioButton.TabIndex = 1;
            this.GapRadioButton.Text = "Horizontal gap";
            this.GapRadioButton.TextAlign = ContentAlignment.MiddleCenter;
            this.GapRadioButton.UseVisualStyleBackColor = true;
            this.GapRadioButton.CheckedChanged += new EventHandler(this.GapRadioButton_CheckedChanged);
            // 
            // XOffsetLabel
            // 
            this.XOffsetLabel.AutoSize = true;
            this.XOffsetLabel.Font = new Font(family, 14.25F);
            this.XOffsetLabel.Location = new Point(22, 26);
            this.XOffsetLabel.Name = "XOffsetLabel";
            this.XOffsetLabel.Size = new Size(29, 24);
            this.XOffsetLabel.TabIndex = 0;
            this.XOffsetLabel.Text = "X:";
            // 
            // RowsGroupBox
            // 
            this.RowsGroupBox.Controls.Add(this.DynArrayRowsBox);
            this.RowsGroupBox.Font = new Font(family, 9F);
            this.RowsGroupBox.Location = new Point(12, 292);
            this.RowsGroupBox.Name = "RowsGroupBox";
            this.RowsGroupBox.Size = new Size(206, 60);
            this.RowsGroupBox.TabIndex = 3;
            this.RowsGroupBox.TabStop = false;
            this.RowsGroupBox.Text = "Rows";
            // 
            // DynArrayRowsBox
            // 
            this.DynArrayRowsBox.Font = new Font(family, 15.75F);
            this.DynArrayRowsBox.Location = new Point(24, 20);
            this.DynArrayRowsBox.Name = "DynArrayRowsBox";
            this.DynArrayRowsBox.Size = new Size(158, 31);
            this.DynArrayRowsBox.TabIndex = 0;
            this.DynArrayRowsBox.Tag = "Rows";
            this.DynArrayRowsBox.Text = "2";
            this.DynArrayRowsBox.Validated += new EventHandler(this.DynArrayRowsBox_Validated);
            this.DynArrayRowsBox.Enter += new EventHandler(this.DynArrayRowsBox_Enter);
            this.DynArrayRowsBox.Validating += new System.ComponentModel.CancelEventHandler(this.DynArrayRowsBox_Validating);
            // 
            // ZOffsetBox
            // 
            this.ZOffsetBox.BackColor = SystemColors.ControlLight;
            this.ZOffsetBox.CausesValidation = false;
            this.ZOffsetBox.Enabled = false;
            this.ZOffsetBox.Font = new Font(family, 15.75F);
            this.ZOffsetBox.Location = new Point(57, 96);
            this.ZOffsetBox.Name = "ZOffsetBox";
            this.ZOffsetBox.Size = new Size(127, 31);
            this.ZOffsetBox.TabIndex = 5;
            this.ZOffsetBox.Enter += new EventHandler(this.ZOffsetBox_Enter);
            // 
            // ColumnsGroupBox
            // 
            this.ColumnsGroupBox.Controls.Add(this.DynArrayColumnsBox);
            this.ColumnsGroupBox.Font = new Font(family, 9F);
            this.ColumnsGroupBox.Location = new Point(12, 226);
            this.ColumnsGroupBox.Name = "ColumnsGroupBox";
            this.ColumnsGroupBox.Size = new Size(206, 60);
            this.ColumnsGroupBox.TabIndex = 2;
            this.ColumnsGroupBox.TabStop = false;
            this.ColumnsGroupBox.Text = "Columns";
            // 
            // DynArrayColumnsBox
            // 
            this.DynArrayColumnsBox.Font = new Font(family, 15.75F);
            this.DynArrayColumnsBox.Location = new Point(24, 18);
            this.DynArrayColumnsBox.Name = "DynArrayColumnsBox";
            this.DynArrayColumnsBox.Size = new Size(158, 31);
            this.DynArrayColumnsBox.TabIndex = 0;
            this.DynArrayColumnsBox.Tag = "Columns";
            this.DynArrayColumnsBox.Text = "2";
            this.DynArrayColumnsBox.Validated += new EventHandler(this.DynArrayColumnsBox_Validated);
            this.DynArrayColumnsBox.Enter += new EventHandler(this.DynArrayColumnsBox_Enter);
            this.DynArrayColumnsBox.Validating += new System.ComponentModel.CancelEventHandler(this.DynArrayColumnsBox_Validating);
            // 
            // YOffsetBox
            // 
            this.YOffsetBox.Font = new Font(family, 15.75F);
            this.YOffsetBox.Location = new Point(57, 59);
            this.YOffsetBox.Name = "YOffsetBox";
            this.YOffsetBox.Size = new Size(127, 31);
            this.YOffsetBox.TabIndex = 3;
            this.YOffsetBox.Validating += new System.ComponentModel.CancelEventHandler(this.YOffsetBox_Validating);
            this.YOffsetBox.Validated += new EventHandler(this.YOffsetBox_Validated);
            this.YOffsetBox.Enter += new EventHandler(this.YOffsetBox_Enter);
            // 
            // ModeGroupBox
            // 
            this.ModeGroupBox.Controls.Add(this.OffsetRadioButton);
            this.ModeGroupBox.Controls.Add(this.GapRadioButton);
            this.ModeGroupBox.Font = new Font(family, 9F);
            this.ModeGroupBox.Location = new Point(12, 154);
            this.ModeGroupBox.Name = "ModeGroupBox";
            this.ModeGroupBox.Size = new Size(206, 66);
            this.ModeGroupBox.TabIndex = 1;
            this.ModeGroupBox.TabStop = false;
            this.ModeGroupBox.Text = "Mode";
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.CausesValidation = false;
            this.ButtonCancel.DialogResult = DialogResult.Cancel;
            this.ButtonCancel.Font = new Font(family, 12.75F);
            this.ButtonCancel.Location = new Point(118, 358);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new Size(100, 33);
            this.ButtonCancel.TabIndex = 5;
            this.ButtonCancel.Text = "Cancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new EventHandler(this.ButtonCancel_Click);
            // 
            // ButtonOK
            // 
            this.ButtonOK.DialogResult = DialogResult.OK;
            this.ButtonOK.Font = new Font(family, 12.75F);
            this.ButtonOK.Location = new Point(12, 358);
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.Size = new Size(100, 33);
            this.ButtonOK.TabIndex = 4;
            this.ButtonOK.Text = "OK";
            this.ButtonOK.UseVisualStyleBackColor = true;
            this.ButtonOK.Click += new EventHandler(this.DynArrayCopy_OK);
            // 
            // XOffsetGroupBox
            // 
            this.XOffsetGroupBox.Controls.Add(this.ZOffsetBox);
            this.XOffsetGroupBox.Controls.Add(this.YOffsetBox);
            this.XOffsetGroupBox.Controls.Add(this.XOffsetBox);
            this.XOffsetGroupBox.Controls.Add(this.YOffsetLabel);
            this.XOffsetGroupBox.Controls.Add(this.XOffsetLabel);
            this.XOffsetGroupBox.Controls.Add(this.ZOffsetLabel);
            this.XOffsetGroupBox.Font = new Font(family, 9F);
            this.XOffsetGroupBox.Location = new Point(12, 4);
            this.XOffsetGroupBox.Name = "XOffsetGroupBox";
            this.XOffsetGroupBox.Size = new Size(206, 144);
            this.XOffsetGroupBox.TabIndex = 0;
            this.XOffsetGroupBox.TabStop = false;
            this.XOffsetGroupBox.Text = "Horizontal";
            // 
            // ZOffsetLabel
            // 
            this.ZOffsetLabel.AutoSize = true;
            this.ZOffsetLabel.Font = new Font(family, 14.25F);
            this.ZOffsetLabel.ForeColor = SystemColors.ControlDark;
            this.ZOffsetLabel.Location = new Point(22, 100);
            this.ZOffsetLabel.Name = "ZOffsetLabel";
            this.ZOffsetLabel.Size = new Size(27, 24);
            this.ZOffsetLabel.TabIndex = 4;
            this.ZOffsetLabel.Text = "Z:";
            // 
            // eProvider
            // 
            this.eProvider.ContainerControl = this;
            // 
            // DynArrayCopy
            // 
            this.AcceptButton = this.ButtonOK;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.ClientSize = new Size(230, 419);
            this.ControlBox = false;
            this.Controls.Add(this.RowsGroupBox);
            this.Controls.Add(this.ColumnsGroupBox);
            this.Controls.Add(this.ModeGroupBox);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.ButtonOK);
            this.Controls.Add(this.XOffsetGroupBox);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynArrayCopy";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Dynamic Array Copy";
            this.Load += new EventHandler(this.DynArrayCopy_Load);
            this.RowsGroupBox.ResumeLayout(false);
            this.RowsGroupBox.PerformLayout();
            this.ColumnsGroupBox.ResumeLayout(false);
            this.ColumnsGroupBox.PerformLayout();
            this.ModeGroupBox.ResumeLayout(false);
            this.XOffsetGroupBox.ResumeLayout(false);
            this.XOffsetGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.eProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
