/*
 * Dialog that edits dynamic offset path options: distance, internal or external side, and sharp or
 * round corners with a length. On load the controls are filled from saved settings converted from
 * millimetres. SaveSettings converts the values back, sets the public fields and the saved
 * settings, and runs on OK and again on closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace ArtDraw
{
	public class DynOffsetPathSettings : Form
	{
		public double Offset;

		public bool IsInternalOffset;

		public bool SharpCorners;

		public double CornerLength;

		private IContainer components;

		private RadioButton internalRadioButton;

		private RadioButton externalRadioButton;

		private NumericUpDown offsetInput;

		private Label offsetLabel;

		private Button okButton;

		private Button cancelButton;

		private NumericUpDown cornerLengthInput;

		private RadioButton sharpRadioButton;

		private RadioButton roundRadioButton;

		private Label lengthLabel;

		private GroupBox cornersGroupBox;

		public DynOffsetPathSettings()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The public fields hold millimetres, whatever display units the inputs use.
		/// </summary>
		private void SaveSettings()
		{
			Offset = (double)SettingsData.Units.toMM(offsetInput.Value);
			IsInternalOffset = internalRadioButton.Checked;
			CornerLength = (double)SettingsData.Units.toMM(cornerLengthInput.Value);
			SharpCorners = sharpRadioButton.Checked;
			Properties.Settings.Default.OffsetOffset = Offset;
			Properties.Settings.Default.OffsetCornerLength = CornerLength;
			Properties.Settings.Default.OffsetSharpCorners = SharpCorners;
			Properties.Settings.Default.OffsetInternal = IsInternalOffset;
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			SaveSettings();
			base.DialogResult = DialogResult.OK;
			Close();
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
			Close();
		}

		private void CornerType_CheckedChanged(object sender, EventArgs e)
		{
			// Wired to both corner radio buttons, so either change re-evaluates it; the length
			// only applies to sharp corners.
			cornerLengthInput.Enabled = sharpRadioButton.Checked;
		}

		private void DynOffsetPathSettings_HelpRequested(object sender, HelpEventArgs e)
		{
			Help.ShowHelp(this, "ArtCAM.chm", HelpNavigator.KeywordIndex, "Sharp Corners With Lengths option");
			e.Handled = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The Load handler sets each step to one tenth raised to half the decimal places, rounded
		/// down: three decimals give 3/2 = 1, so a step of 0.1.
		/// </summary>
		private void InitializeComponent()
		{
			offsetInput = new NumericUpDown();
			offsetLabel = new Label();
			okButton = new Button();
			cancelButton = new Button();
			cornerLengthInput = new NumericUpDown();
			lengthLabel = new Label();
			cornersGroupBox = new GroupBox();
			roundRadioButton = new RadioButton();
			sharpRadioButton = new RadioButton();
			externalRadioButton = new RadioButton();
			internalRadioButton = new RadioButton();
			offsetInput.BeginInit();
			cornerLengthInput.BeginInit();
			cornersGroupBox.SuspendLayout();
			SuspendLayout();
			offsetInput.DecimalPlaces = 3;
			offsetInput.Location = new Point(53, 55);
			offsetInput.Name = "offsetInput";
			offsetInput.Size = new Size(126, 20);
			offsetInput.TabIndex = 1;
			offsetInput.Enter += (EventHandler)delegate(object sender, EventArgs e)
			{
				NumericUpDown numericUpDown = (NumericUpDown)sender;
				numericUpDown.Select(0, numericUpDown.Text.Length);
			};
			offsetLabel.AutoSize = true;
			offsetLabel.Location = new Point(12, 57);
			offsetLabel.Name = "offsetLabel";
			offsetLabel.Size = new Size(35, 13);
			offsetLabel.TabIndex = 2;
			offsetLabel.Text = "Offset";
			okButton.Location = new Point(12, 134);
			okButton.Name = "resetButton";
			okButton.Size = new Size(80, 23);
			okButton.TabIndex = 3;
			okButton.Text = "OK";
			okButton.UseVisualStyleBackColor = true;
			okButton.Click += OkButton_Click;
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(99, 134);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new Size(80, 23);
			cancelButton.TabIndex = 3;
			cancelButton.Text = "Cancel";
			cancelButton.UseVisualStyleBackColor = true;
			cancelButton.Click += CancelButton_Click;
			cornerLengthInput.DecimalPlaces = 3;
			cornerLengthInput.Location = new Point(86, 48);
			cornerLengthInput.Maximum = new decimal(new int[4]
			{
				100000000,
				0,
				0,
				0
			});
			cornerLengthInput.Name = "cornerLength";
			cornerLengthInput.Size = new Size(75, 20);
			cornerLengthInput.TabIndex = 1;
			cornerLengthInput.Visible = false;
			lengthLabel.AutoSize = true;
			lengthLabel.Location = new Point(6, 50);
			lengthLabel.Name = "lblLength";
			lengthLabel.Size = new Size(74, 13);
			lengthLabel.TabIndex = 2;
			lengthLabel.Text = "Length";
			lengthLabel.Visible = false;
			cornersGroupBox.Controls.Add(lengthLabel);
			cornersGroupBox.Controls.Add(roundRadioButton);
			cornersGroupBox.Controls.Add(cornerLengthInput);
			cornersGroupBox.Controls.Add(sharpRadioButton);
			cornersGroupBox.Location = new Point(12, 81);
			cornersGroupBox.Name = "groupBox1";
			cornersGroupBox.Size = new Size(167, 47);
			cornersGroupBox.TabIndex = 4;
			cornersGroupBox.TabStop = false;
			cornersGroupBox.Text = "Corners";
			roundRadioButton.Image = ButtonImages.az();
			roundRadioButton.ImageAlign = ContentAlignment.MiddleLeft;
			roundRadioButton.Location = new Point(87, 19);
			roundRadioButton.Name = "roundRadioBttn";
			roundRadioButton.Size = new Size(74, 23);
			roundRadioButton.TabIndex = 0;
			roundRadioButton.Text = "&Round";
			roundRadioButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			roundRadioButton.UseVisualStyleBackColor = true;
			roundRadioButton.CheckedChanged += CornerType_CheckedChanged;
			sharpRadioButton.Checked = true;
			sharpRadioButton.Image = ButtonImages.ay();
			sharpRadioButton.ImageAlign = ContentAlignment.MiddleLeft;
			sharpRadioButton.Location = new Point(6, 19);
			sharpRadioButton.Name = "sharpRadioBttn";
			sharpRadioButton.Size = new Size(74, 23);
			sharpRadioButton.TabIndex = 0;
			sharpRadioButton.TabStop = true;
			sharpRadioButton.Text = "&Sharp";
			sharpRadioButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			sharpRadioButton.UseVisualStyleBackColor = true;
			sharpRadioButton.CheckedChanged += CornerType_CheckedChanged;
			externalRadioButton.Checked = true;
			externalRadioButton.Image = ButtonImages.bu();
			externalRadioButton.ImageAlign = ContentAlignment.MiddleLeft;
			externalRadioButton.Location = new Point(15, 12);
			externalRadioButton.Name = "externalRadioBttn";
			externalRadioButton.Size = new Size(80, 32);
			externalRadioButton.TabIndex = 0;
			externalRadioButton.TabStop = true;
			externalRadioButton.Text = "External";
			externalRadioButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			externalRadioButton.UseVisualStyleBackColor = true;
			internalRadioButton.Image = ButtonImages.bb();
			internalRadioButton.ImageAlign = ContentAlignment.MiddleLeft;
			internalRadioButton.Location = new Point(99, 12);
			internalRadioButton.Name = "internalRadioBttn";
			internalRadioButton.Size = new Size(80, 32);
			internalRadioButton.TabIndex = 0;
			internalRadioButton.Text = "Internal";
			internalRadioButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			internalRadioButton.UseVisualStyleBackColor = true;
			base.AcceptButton = okButton;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.AutoSize = true;
			base.CancelButton = cancelButton;
			base.ClientSize = new Size(191, 166);
			base.ControlBox = false;
			base.Controls.Add(cancelButton);
			base.Controls.Add(okButton);
			base.Controls.Add(offsetLabel);
			base.Controls.Add(offsetInput);
			base.Controls.Add(externalRadioButton);
			base.Controls.Add(internalRadioButton);
			base.Controls.Add(cornersGroupBox);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Name = "DynOffsetPathSettings";
			base.StartPosition = FormStartPosition.CenterParent;
			Text = "Dynamic Offset Path";
			base.FormClosing += (FormClosingEventHandler)delegate
			{
				SaveSettings();
			};
			base.Load += (EventHandler)delegate
			{
				offsetInput.DecimalPlaces = SettingsData.Globals.UIUnitsDecimals;
				offsetInput.Increment = (decimal)(1.0 / Math.Pow(10.0, (double)(SettingsData.Globals.UIUnitsDecimals / 2)));
				offsetInput.Minimum = new decimal(0L);
				offsetInput.Maximum = (decimal)SettingsData.Units.fromMM(1000);
				offsetInput.Value = (decimal)SettingsData.Units.fromMM(Properties.Settings.Default.OffsetOffset);
				cornerLengthInput.Increment = (decimal)(1.0 / Math.Pow(10.0, (double)(SettingsData.Globals.UIUnitsDecimals / 2)));
				cornerLengthInput.Minimum = new decimal(1L);
				cornerLengthInput.Maximum = (decimal)SettingsData.Units.fromMM(1000);
				cornerLengthInput.Value = (decimal)SettingsData.Units.fromMM(Properties.Settings.Default.OffsetCornerLength);
				if (Properties.Settings.Default.OffsetSharpCorners)
				{
					sharpRadioButton.Checked = true;
				}
				else
				{
					roundRadioButton.Checked = true;
				}
				if (Properties.Settings.Default.OffsetInternal)
				{
					internalRadioButton.Checked = true;
				}
				else
				{
					externalRadioButton.Checked = true;
				}
				offsetInput.Select();
			};
			HelpRequested += DynOffsetPathSettings_HelpRequested;
			offsetInput.EndInit();
			cornerLengthInput.EndInit();
			cornersGroupBox.ResumeLayout(false);
			cornersGroupBox.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
