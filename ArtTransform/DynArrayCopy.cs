/*
 * Dialog that collects array-copy settings: an X/Y offset or gap, chosen by the Spacing radio
 * pair, plus column and row counts. On Load it fills the boxes from saved settings. Each box's
 * Validating handler parses its text into the public fields, and ErrorProvider shows the message
 * or clears it in Validated. OK closes only after ValidateChildren succeeds, and FormClosed then
 * writes the fields back to the settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ArtTransform
{
    public class DynArrayCopy : Form
    {
        /// <summary>
        /// Once validated, offsets hold the value returned by toMM. Z has no Validating handler, so
        /// ZOffset keeps what Load read from the settings.
        /// </summary>
        public double XOffset, YOffset, ZOffset;
        public int Columns, Rows;
        object parentCmd;
        /// <summary>
        /// Set only by a validated OK. FormClosed saves the settings only when it is true, so
        /// Cancel or Escape discards edits.
        /// </summary>
        bool commandActivated;

        private IContainer components;
        public RadioButton OffsetRadioButton;
        private MaskedTextBox XOffsetBox;
        private Label YLabel;
        public RadioButton GapRadioButton;
        private Label XLabel;
        private GroupBox RowsGroupBox;
        private TextBox RowsBox;
        private MaskedTextBox ZOffsetBox;
        private GroupBox ColumnsGroupBox;
        private TextBox ColumnsBox;
        private MaskedTextBox YOffsetBox;
        private GroupBox ModeGroupBox;
        private Button cancelButton;
        private Button okButton;
        private GroupBox OffsetGroupBox;
        private Label ZLabel;
        private ErrorProvider errorProvider;

        public DynArrayCopy(object p)
        {
            InitializeComponent();
            parentCmd = p;
            // These defaults last only until Load replaces them with the saved settings.
            XOffset = YOffset = ZOffset = 0;
            Columns = Rows = 2;
            commandActivated = false;
        }

        /// <summary>
        /// Validated runs only when Validating did not cancel, so clearing here removes an earlier
        /// error.
        /// </summary>
        void ColumnsBox_Validated(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                errorProvider.SetError(control, string.Empty);
            }
        }

        void RowsBox_Validated(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                errorProvider.SetError(control, string.Empty);
            }
        }

        void DynArrayCopy_Load(object sender, EventArgs e)
        {
            // The radios are set as a complementary pair from one saved flag. When the flag is
            // true, checking Gap fires GapRadioButton_CheckedChanged, which retitles the offset
            // group.
            GapRadioButton.Checked = Properties.Settings.Default.ArrayCopyGapOrOffset;
            OffsetRadioButton.Checked = !Properties.Settings.Default.ArrayCopyGapOrOffset;
            XOffset = Properties.Settings.Default.ArrayCopyX;
            YOffset = Properties.Settings.Default.ArrayCopyY;
            ZOffset = Properties.Settings.Default.ArrayCopyZ;
            Columns = Properties.Settings.Default.ArrayCopyColumns;
            Rows = Properties.Settings.Default.ArrayCopyRows;
            XOffsetBox.Text = SettingsData.Units.GetFString(XOffset);
            YOffsetBox.Text = SettingsData.Units.GetFString(YOffset);
            // The Z box stays blank even though ZOffset was loaded, because the box is disabled.
            ZOffsetBox.Text = String.Empty;
            ColumnsBox.Text = Columns.ToString();
            RowsBox.Text = Rows.ToString();
            // Preselecting X lets the first keystroke replace the shown value.
            XOffsetBox.SelectAll();

        }

        /// <summary>
        /// Each Enter handler selects the whole text so that typing overwrites it.
        /// </summary>
        void XOffsetBox_Enter(object sender, EventArgs e)
        {
            XOffsetBox.SelectAll();
            return;
        }
        void YOffsetBox_Enter(object sender, EventArgs e)
        {
            YOffsetBox.SelectAll();
            return;
        }
        void ZOffsetBox_Enter(object sender, EventArgs e)
        {
            ZOffsetBox.SelectAll();
            return;
        }
        void RowsBox_Enter(object sender, EventArgs e)
        {
            RowsBox.SelectAll();
        }
        void ColumnsBox_Enter(object sender, EventArgs e)
        {
            ColumnsBox.SelectAll();
        }

        void XOffsetBox_Validating(object sender, CancelEventArgs e)
        {
            // On failure TryParse writes 0 into XOffset, and cancelling keeps focus in the box
            // until the text parses. On success the number is converted by toMM before it is
            // stored.
            if (!double.TryParse(XOffsetBox.Text, out XOffset))
            {
                e.Cancel = true;
                XOffsetBox.SelectAll();
                errorProvider.SetError(XOffsetBox, "Please enter a valid X value");
                return;
            }
            XOffset = SettingsData.Units.toMM(XOffset);
        }

        void XOffsetBox_Validated(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                errorProvider.SetError(control, string.Empty);
            }
        }

        void YOffsetBox_Validating(object sender, CancelEventArgs e)
        {
            if (!double.TryParse(YOffsetBox.Text, out YOffset))
            {
                e.Cancel = true;
                YOffsetBox.SelectAll();
                errorProvider.SetError(YOffsetBox, "Please enter a valid Y value");
                return;
            }
            YOffset = SettingsData.Units.toMM(YOffset);
        }

        void YOffsetBox_Validated(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                errorProvider.SetError(control, string.Empty);
            }
        }

        /// <summary>
        /// Rows is parsed straight into the field, then checked against the current Columns field,
        /// which refuses a 1×1 array. For example, with Columns 1 the text "1" cancels with the
        /// combined message, while with Columns 2 it passes.
        /// </summary>
        void RowsBox_Validating(object sender, CancelEventArgs e)
        {
            if (int.TryParse(RowsBox.Text, out Rows))
            {
                if (Rows < 1)
                {
                    e.Cancel = true;
                    RowsBox.SelectAll();
                    errorProvider.SetError(RowsBox, "Rows must be at least 1");
                    return;
                }
                if (Rows == 1 && Columns == 1)
                {
                    e.Cancel = true;
                    RowsBox.SelectAll();
                    errorProvider.SetError(RowsBox, "Rows and columns cannot both be 1");
                    return;
                }
            }
            else
            {
                e.Cancel = true;
                RowsBox.SelectAll();
                errorProvider.SetError(RowsBox, "Please enter a valid number of rows");
            }
        }

        /// <summary>
        /// Works like RowsBox_Validating with the roles swapped. Rows here is whatever the rows box
        /// last validated or Load set.
        /// </summary>
        void ColumnsBox_Validating(object sender, CancelEventArgs e)
        {
            if (int.TryParse(ColumnsBox.Text, out Columns))
            {
                if (Columns < 1)
                {
                    e.Cancel = true;
                    ColumnsBox.SelectAll();
                    errorProvider.SetError(ColumnsBox, "Columns must be at least 1");
                    return;
                }
                if (Rows == 1 && Columns == 1)
                {
                    e.Cancel = true;
                    ColumnsBox.SelectAll();
                    errorProvider.SetError(ColumnsBox, "Rows and columns cannot both be 1");
                    return;
                }
            }
            else
            {
                e.Cancel = true;
                ColumnsBox.SelectAll();
                errorProvider.SetError(ColumnsBox, "Please enter a valid number of columns");
            }
        }

        /// <summary>
        /// This fires both when Gap becomes checked and when it becomes unchecked, so the group
        /// title follows the selected mode.
        /// </summary>
        void GapRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (GapRadioButton.Checked)
            {
                OffsetGroupBox.Text = "Gap";
                return;
            }
            OffsetGroupBox.Text = "Offset";
        }

        void OkButton_Click(object sender, EventArgs e)
        {
            // ValidateChildren runs the Validating handlers of the child boxes; the Z box is
            // excluded because its CausesValidation is false. Any cancel leaves the dialog open
            // with the error shown.
            if (ValidateChildren())
            {
                this.commandActivated = true;
                this.Close();
            }
        }

        void CancelButton_Click(object sender, EventArgs e)
        {
            // cancelButton has CausesValidation false, so this runs even while an invalid box has
            // focus.
            this.commandActivated = false;
            this.Close();
        }

        void DynArrayCopy_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Handled stops the help request from also reaching parent controls.
            Help.ShowHelp(this, "Help.chm", HelpNavigator.KeywordIndex, "Array Copy");
            hlpevent.Handled = true;
        }


        /// <summary>
        /// components owns errorProvider, so disposing components releases it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void DynArrayCopy_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Offsets were converted during validation, so they are stored in their converted
            // form.
            if (commandActivated)
            {
                Properties.Settings.Default.ArrayCopyGapOrOffset = this.GapRadioButton.Checked;
                Properties.Settings.Default.ArrayCopyX = this.XOffset;
                Properties.Settings.Default.ArrayCopyY = this.YOffset;
                Properties.Settings.Default.ArrayCopyZ = this.ZOffset;
                Properties.Settings.Default.ArrayCopyColumns = this.Columns;
                Properties.Settings.Default.ArrayCopyRows = this.Rows;

                Properties.Settings.Default.Save();
            }

        }

        /// <summary>
        /// Designer layout. The Offset radio starts checked and the Z box is disabled and excluded
        /// from validation. AcceptButton and CancelButton map Enter and Escape to OK and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.OffsetRadioButton = new System.Windows.Forms.RadioButton();
            this.XOffsetBox = new System.Windows.Forms.MaskedTextBox();
            this.YLabel = new System.Windows.Forms.Label();
            this.GapRadioButton = new System.Windows.Forms.RadioButton();
            this.XLabel = new System.Windows.Forms.Label();
            this.RowsGroupBox = new System.Windows.Forms.GroupBox();
            this.RowsBox = new System.Windows.Forms.TextBox();
            this.ZOffsetBox = new System.Windows.Forms.MaskedTextBox();
            this.ColumnsGroupBox = new System.Windows.Forms.GroupBox();
            this.ColumnsBox = new System.Windows.Forms.TextBox();
            this.YOffsetBox = new System.Windows.Forms.MaskedTextBox();
            this.ModeGroupBox = new System.Windows.Forms.GroupBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.OffsetGroupBox = new System.Windows.Forms.GroupBox();
            this.ZLabel = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.RowsGroupBox.SuspendLayout();
            this.ColumnsGroupBox.SuspendLayout();
            this.ModeGroupBox.SuspendLayout();
            this.OffsetGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // OffsetRadioButton
            // 
            this.OffsetRadioButton.AutoSize = true;
            this.OffsetRadioButton.Checked = true;
            this.OffsetRadioButton.Location = new System.Drawing.Point(9, 17);
            this.OffsetRadioButton.Name = "OffsetRadioButton";
            this.OffsetRadioButton.Size = new System.Drawing.Size(53, 17);
            this.OffsetRadioButton.TabIndex = 0;
            this.OffsetRadioButton.TabStop = true;
            this.OffsetRadioButton.Text = "Offset";
            this.OffsetRadioButton.UseVisualStyleBackColor = true;
            // 
            // XOffsetBox
            // 
            this.XOffsetBox.Location = new System.Drawing.Point(22, 17);
            this.XOffsetBox.Name = "XOffsetBox";
            this.XOffsetBox.Size = new System.Drawing.Size(106, 20);
            this.XOffsetBox.TabIndex = 1;
            this.XOffsetBox.Enter += new System.EventHandler(this.XOffsetBox_Enter);
            this.XOffsetBox.Validating += new System.ComponentModel.CancelEventHandler(this.XOffsetBox_Validating);
            this.XOffsetBox.Validated += new System.EventHandler(this.XOffsetBox_Validated);
            // 
            // YLabel
            // 
            this.YLabel.AutoSize = true;
            this.YLabel.Location = new System.Drawing.Point(3, 47);
            this.YLabel.Name = "YLabel";
            this.YLabel.Size = new System.Drawing.Size(17, 13);
            this.YLabel.TabIndex = 2;
            this.YLabel.Text = "Y:";
            // 
            // GapRadioButton
            // 
            this.GapRadioButton.AutoSize = true;
            this.GapRadioButton.Location = new System.Drawing.Point(67, 17);
            this.GapRadioButton.Name = "GapRadioButton";
            this.GapRadioButton.Size = new System.Drawing.Size(45, 17);
            this.GapRadioButton.TabIndex = 1;
            this.GapRadioButton.Text = "Gap";
            this.GapRadioButton.UseVisualStyleBackColor = true;
            this.GapRadioButton.CheckedChanged += new System.EventHandler(this.GapRadioButton_CheckedChanged);
            // 
            // XLabel
            // 
            this.XLabel.AutoSize = true;
            this.XLabel.Location = new System.Drawing.Point(3, 17);
            this.XLabel.Name = "XLabel";
            this.XLabel.Size = new System.Drawing.Size(17, 13);
            this.XLabel.TabIndex = 0;
            this.XLabel.Text = "X:";
            // 
            // RowsGroupBox
            // 
            this.RowsGroupBox.Controls.Add(this.RowsBox);
            this.RowsGroupBox.Location = new System.Drawing.Point(6, 217);
            this.RowsGroupBox.Name = "RowsGroupBox";
            this.RowsGroupBox.Size = new System.Drawing.Size(147, 50);
            this.RowsGroupBox.TabIndex = 3;
            this.RowsGroupBox.TabStop = false;
            this.RowsGroupBox.Text = "Rows";
            // 
            // RowsBox
            // 
            this.RowsBox.Location = new System.Drawing.Point(22, 18);
            this.RowsBox.Name = "RowsBox";
            this.RowsBox.Size = new System.Drawing.Size(106, 20);
            this.RowsBox.TabIndex = 0;
            this.RowsBox.Enter += new System.EventHandler(this.RowsBox_Enter);
            this.RowsBox.Validating += new System.ComponentModel.CancelEventHandler(this.RowsBox_Validating);
            this.RowsBox.Validated += new System.EventHandler(this.RowsBox_Validated);
            // 
            // ZOffsetBox
            // 
            this.ZOffsetBox.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ZOffsetBox.CausesValidation = false;
            this.ZOffsetBox.Enabled = false;
            this.ZOffsetBox.Location = new System.Drawing.Point(22, 76);
            this.ZOffsetBox.Name = "ZOffsetBox";
            this.ZOffsetBox.Size = new System.Drawing.Size(106, 20);
            this.ZOffsetBox.TabIndex = 5;
            this.ZOffsetBox.Enter += new System.EventHandler(this.ZOffsetBox_Enter);
            // 
            // ColumnsGroupBox
            // 
            this.ColumnsGroupBox.Controls.Add(this.ColumnsBox);
            this.ColumnsGroupBox.Location = new System.Drawing.Point(6, 161);
            this.ColumnsGroupBox.Name = "ColumnsGroupBox";
            this.ColumnsGroupBox.Size = new System.Drawing.Size(147, 50);
            this.ColumnsGroupBox.TabIndex = 2;
            this.ColumnsGroupBox.TabStop = false;
            this.ColumnsGroupBox.Text = "Columns";
            // 
            // ColumnsBox
            // 
            this.ColumnsBox.Location = new System.Drawing.Point(22, 18);
            this.ColumnsBox.Name = "ColumnsBox";
            this.ColumnsBox.Size = new System.Drawing.Size(106, 20);
            this.ColumnsBox.TabIndex = 0;
            this.ColumnsBox.Enter += new System.EventHandler(this.ColumnsBox_Enter);
            this.ColumnsBox.Validating += new System.ComponentModel.CancelEventHandler(this.ColumnsBox_Validating);
            this.ColumnsBox.Validated += new System.EventHandler(this.ColumnsBox_Validated);
            // 
            // YOffsetBox
            // 
            this.YOffsetBox.Location = new System.Drawing.Point(22, 47);
            this.YOffsetBox.Name = "YOffsetBox";
            this.YOffsetBox.Size = new System.Drawing.Size(106, 20);
            this.YOffsetBox.TabIndex = 3;
            this.YOffsetBox.Enter += new System.EventHandler(this.YOffsetBox_Enter);
            this.YOffsetBox.Validating += new System.ComponentModel.CancelEventHandler(this.YOffsetBox_Validating);
            this.YOffsetBox.Validated += new System.EventHandler(this.YOffsetBox_Validated);
            // 
            // ModeGroupBox
            // 
            this.ModeGroupBox.Controls.Add(this.OffsetRadioButton);
            this.ModeGroupBox.Controls.Add(this.GapRadioButton);
            this.ModeGroupBox.Location = new System.Drawing.Point(6, 111);
            this.ModeGroupBox.Name = "ModeGroupBox";
            this.ModeGroupBox.Size = new System.Drawing.Size(147, 43);
            this.ModeGroupBox.TabIndex = 1;
            this.ModeGroupBox.TabStop = false;
            this.ModeGroupBox.Text = "Spacing";
            // 
            // cancelButton
            // 
            this.cancelButton.CausesValidation = false;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(83, 278);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(70, 22);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(6, 278);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(70, 22);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // OffsetGroupBox
            // 
            this.OffsetGroupBox.Controls.Add(this.ZOffsetBox);
            this.OffsetGroupBox.Controls.Add(this.YOffsetBox);
            this.OffsetGroupBox.Controls.Add(this.XOffsetBox);
            this.OffsetGroupBox.Controls.Add(this.YLabel);
            this.OffsetGroupBox.Controls.Add(this.XLabel);
            this.OffsetGroupBox.Controls.Add(this.ZLabel);
            this.OffsetGroupBox.Location = new System.Drawing.Point(6, 2);
            this.OffsetGroupBox.Name = "OffsetGroupBox";
            this.OffsetGroupBox.Size = new System.Drawing.Size(147, 103);
            this.OffsetGroupBox.TabIndex = 0;
            this.OffsetGroupBox.TabStop = false;
            this.OffsetGroupBox.Text = "Offset";
            // 
            // ZLabel
            // 
            this.ZLabel.AutoSize = true;
            this.ZLabel.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.ZLabel.Location = new System.Drawing.Point(3, 76);
            this.ZLabel.Name = "ZLabel";
            this.ZLabel.Size = new System.Drawing.Size(17, 13);
            this.ZLabel.TabIndex = 4;
            this.ZLabel.Text = "Z:";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // DynArrayCopy
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(161, 304);
            this.ControlBox = false;
            this.Controls.Add(this.RowsGroupBox);
            this.Controls.Add(this.ColumnsGroupBox);
            this.Controls.Add(this.ModeGroupBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.OffsetGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynArrayCopy";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Array Copy";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DynArrayCopy_FormClosed);
            this.Load += new System.EventHandler(this.DynArrayCopy_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynArrayCopy_HelpRequested);
            this.RowsGroupBox.ResumeLayout(false);
            this.RowsGroupBox.PerformLayout();
            this.ColumnsGroupBox.ResumeLayout(false);
            this.ColumnsGroupBox.PerformLayout();
            this.ModeGroupBox.ResumeLayout(false);
            this.ModeGroupBox.PerformLayout();
            this.OffsetGroupBox.ResumeLayout(false);
            this.OffsetGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

    }
}
