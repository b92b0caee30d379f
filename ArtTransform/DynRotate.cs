/*
 * Shows a fixed dialog that takes a rotation angle and a centre point for the owning
 * FormTransform's selection. The centre is either an X/Y offset from a reference point or a pair
 * of absolute coordinates. The boxes' Validating handlers parse entries into the public fields,
 * converting X and Y with Units.toMM. Commit and FormClosed then read those fields. Commit can be
 * pressed repeatedly and calls the owner's CopySelected and RotateSelected each time. Load fills
 * the fields from Properties.Settings, and Accept is the only path that saves them back.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using CydeDor;
using SettingsData;


namespace ArtTransform
{
    public class DynRotate : Form
	{
        /// <summary>
        /// The box Validating handlers write these as Units.toMM values. In Offset mode X and Y are
        /// added to referencePoint, and in Absolute mode they are used as they are.
        /// </summary>
        public double XOffset;
        public double YOffset;
        /// <summary>
        /// Loaded from settings and saved back, but no box handler writes it.
        /// </summary>
        public double ZOffset;
        /// <summary>
        /// Commit passes this unchanged to RotateSelected, and FormClosed saves it on Accept.
        /// </summary>
        public double Angle;
        /// <summary>
        /// These keep the offsets to restore when the user switches from Absolute back to Offset.
        /// Load sets them, and Commit sets them in Offset mode.
        /// </summary>
        double lastXOffset;
        double lastYOffset;
        double lastZOffset;
        Object owner;
        /// <summary>
        /// Set from the constructor bounds, and replaced with the owner's selection centre, with Z
        /// 0, each time Absolute becomes checked.
        /// </summary>
        RefPoint referencePoint;
        /// <summary>
        /// Only OkButton_Click sets this to true, and only after every field validates. Any other
        /// close leaves it false, so nothing is saved.
        /// </summary>
        bool accepted;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox angleGroupBox;
        private System.Windows.Forms.TextBox angleTextBox;
        private System.Windows.Forms.RadioButton absoluteRadioButton;
        private System.Windows.Forms.GroupBox positionGroupBox;
        private System.Windows.Forms.MaskedTextBox zTextBox;
        private System.Windows.Forms.MaskedTextBox yTextBox;
        private System.Windows.Forms.MaskedTextBox xTextBox;
        private System.Windows.Forms.Label yLabel;
        private System.Windows.Forms.Label xLabel;
        private System.Windows.Forms.Label zLabel;
        private System.Windows.Forms.Button commitButton;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.GroupBox offsetTypeGroupBox;
        private System.Windows.Forms.RadioButton offsetRadioButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;

        /// <summary>
        /// p must be a FormTransform, because the Commit button and the Absolute radio button cast
        /// owner to it. The reference point is the midpoint of the given bounds: Xmin 10 and Xmax
        /// 30 give X 20.
        /// </summary>
        public DynRotate(Object p, double Xmin, double Ymin, double Zmin, double Xmax, double Ymax, double Zmax)
		{
			InitializeComponent();
            referencePoint = new RefPoint(Xmin + (Xmax - Xmin) / 2, Ymin + (Ymax - Ymin) / 2, Zmin + Zmax);
            owner = p;
            accepted = false;
        }

        private void DynRotate_Load(object sender, EventArgs e)
        {
            Angle = Properties.Settings.Default.RotateAngle;
            // A stored angle of 0 is replaced with 45, because validation never accepts zero.
            if (Angle == 0) { Angle = 45; }
            XOffset = Properties.Settings.Default.RotateX;
            YOffset = Properties.Settings.Default.RotateY;
            ZOffset = Properties.Settings.Default.RotateZ;
            // Setting Absolute to checked fires its CheckedChanged handler, which writes text into
            // the boxes. The assignments below then overwrite that text with the saved values.
            offsetRadioButton.Checked = Properties.Settings.Default.RotateOffsetOrAbsolute;
            absoluteRadioButton.Checked = !Properties.Settings.Default.RotateOffsetOrAbsolute;
            lastXOffset = XOffset;
            lastYOffset = YOffset;
            lastZOffset = ZOffset;
            // X and Y go back into the boxes in display units through Units.GetFString, and the Z
            // box is left empty.
            xTextBox.Text = Units.GetFString(XOffset);
            yTextBox.Text = Units.GetFString(YOffset);
            zTextBox.Text = "";
            xTextBox.SelectAll();
            // Shows at most two decimals, so 22.5 shows as 22.5 and 45 as 45.
            angleTextBox.Text = string.Format("{0:0.##}",Angle);
        }

        private void YTextBox_Validating(object sender, CancelEventArgs e)
        {
            //check entry value
            bool valid = false;
            // When the parse fails, TryParse sets YOffset to 0. Cancel keeps focus in the box
            // until the entry is valid.
            valid = double.TryParse(yTextBox.Text, out YOffset);
            if (!valid)
            {
                //show error message
                e.Cancel = true;
                yTextBox.SelectAll();
                errorProvider.SetError(yTextBox, "improper value");
            }
            else
            {
                // The field holds the value after Units.toMM, while the box shows the
                // Units.GetFString form. Keep the two conversions paired.
                YOffset = Units.toMM(YOffset);
            }
        }

        private void TextBox_Validated(object sender, EventArgs e)
        {
            // Runs after a box passes validation and clears the error icon that its Validating
            // handler set. The angle box uses this method, while the X and Y boxes use lambdas
            // with the same body.
            if (sender is Control) { errorProvider.SetError(sender as Control, ""); }
        }

        private void AngleTextBox_Validating(object sender, CancelEventArgs e)
        {
            //check entry value
            bool valid = false;
            // When the parse fails, TryParse leaves Angle at 0, and the else branch cancels.
            valid = double.TryParse(angleTextBox.Text, out Angle);
            if (valid)
            {
                // The accepted range is -360 to 360, and 0 is rejected.
                if (Angle < -360.0 || Angle > 360.0)
                {
                    //show error message
                    e.Cancel = true;
                    angleTextBox.SelectAll();
                    errorProvider.SetError(angleTextBox, "value out of range");
                } 
                else if (Angle==0)
                {
                    //show error message
                    e.Cancel = true;
                    angleTextBox.SelectAll();
                    errorProvider.SetError(angleTextBox, "zero not allowed");
                }
            }
            else
            {
                //show error message
                e.Cancel = true;
                angleTextBox.SelectAll();
                errorProvider.SetError(angleTextBox, "improper value");
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            //check valid values
            if (this.ValidateChildren() == true)
            {
                //check offset type
                if (!absoluteRadioButton.Checked)
                {
                    // In Offset mode the saved X and Y become absolute coordinates. With a centre
                    // X of 20 and an offset of 5, the result is 25.
                    XOffset = referencePoint.X + XOffset;
                    YOffset = referencePoint.Y + YOffset;
                }
                //quit editing window
                accepted = true;
                // The button's DialogResult closes the dialog, and FormClosed reads accepted to
                // decide whether to save.
            }
        }

        /// <summary>
        /// Each Enter handler selects the whole text, so typing replaces the old value instead of
        /// inserting into it.
        /// </summary>
        private void XTextBox_Enter(object sender, EventArgs e)
        {
            xTextBox.SelectAll();
        }

        private void YTextBox_Enter(object sender, EventArgs e)
        {
            yTextBox.SelectAll();
        }

        private void ZTextBox_Enter(object sender, EventArgs e)
        {
            zTextBox.SelectAll();
        }

        private void AngleTextBox_Enter(object sender, EventArgs e)
        {
            angleTextBox.SelectAll();
        }

        /// <summary>
        /// In Offset mode OK turned X and Y into absolute values, so the reference point is
        /// subtracted again to store the offset. An absolute X of 25 with a centre X of 20 stores
        /// 5.
        /// </summary>
        private void DynRotate_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (accepted == true)
            {
                Properties.Settings.Default.RotateAngle = Angle;
                Properties.Settings.Default.RotateX = offsetRadioButton.Checked ? XOffset - referencePoint.X : XOffset;
                Properties.Settings.Default.RotateY = offsetRadioButton.Checked ? YOffset - referencePoint.Y : YOffset;
                Properties.Settings.Default.RotateZ = ZOffset;
                // True means Offset, and Load reads it to pick which radio button to check.
                Properties.Settings.Default.RotateOffsetOrAbsolute = offsetRadioButton.Checked;
                Properties.Settings.Default.Save();
            }
        }

        private void DynRotate_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Opens the help file at the keyword-index entry for rotating objects, and Handled
            // marks the request as dealt with.
            Help.ShowHelp(this, globalresources.ResourceHelpPath, HelpNavigator.KeywordIndex, "84-rotating-objects");
            hlpevent.Handled = true;
        }

		/// <summary>
		/// Disposes the components container, which holds the ErrorProvider created in
		/// InitializeComponent.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

/// <summary>
/// Builds the controls and wires their handlers. Checking Absolute recomputes referencePoint from
/// the midpoints of the owner's XSelMin to XSelMax and YSelMin to YSelMax and shows that point in
/// the boxes, while unchecking it restores the last offsets. Commit calls CopySelected with zero
/// offsets, then RotateSelected about the absolute or offset centre. In Offset mode it also records
/// the offsets for that restore, and it then refreshes extents and flags the display for update.
/// The Z box is disabled and skips validation, and Cancel skips validation so it can close the
/// dialog.
/// </summary>
private void InitializeComponent()
{
  this.components = new System.ComponentModel.Container();
  this.angleGroupBox = new System.Windows.Forms.GroupBox();
  this.angleTextBox = new System.Windows.Forms.TextBox();
  this.absoluteRadioButton = new System.Windows.Forms.RadioButton();
  this.positionGroupBox = new System.Windows.Forms.GroupBox();
  this.zTextBox = new System.Windows.Forms.MaskedTextBox();
  this.yTextBox = new System.Windows.Forms.MaskedTextBox();
  this.xTextBox = new System.Windows.Forms.MaskedTextBox();
  this.yLabel = new System.Windows.Forms.Label();
  this.xLabel = new System.Windows.Forms.Label();
  this.zLabel = new System.Windows.Forms.Label();
  this.commitButton = new System.Windows.Forms.Button();
  this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
  this.offsetRadioButton = new System.Windows.Forms.RadioButton();
  this.offsetTypeGroupBox = new System.Windows.Forms.GroupBox();
  this.cancelButton = new System.Windows.Forms.Button();
  this.okButton = new System.Windows.Forms.Button();
  this.angleGroupBox.SuspendLayout();
  this.positionGroupBox.SuspendLayout();
  ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
  this.offsetTypeGroupBox.SuspendLayout();
  this.SuspendLayout();
  // 
  // groupBox3
  // 
  this.angleGroupBox.Controls.Add(this.angleTextBox);
  this.angleGroupBox.Location = new System.Drawing.Point(9, 162);
  this.angleGroupBox.Name = "groupBox3";
  this.angleGroupBox.Size = new System.Drawing.Size(147, 50);
  this.angleGroupBox.TabIndex = 2;
  this.angleGroupBox.TabStop = false;
  this.angleGroupBox.Text = "Angle";
  // 
  // textBox1
  // 
  this.angleTextBox.Location = new System.Drawing.Point(22, 20);
  this.angleTextBox.Name = "textBox1";
  this.angleTextBox.Size = new System.Drawing.Size(106, 20);
  this.angleTextBox.TabIndex = 0;
  this.angleTextBox.Enter += new System.EventHandler(this.AngleTextBox_Enter);
  this.angleTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.AngleTextBox_Validating);
  this.angleTextBox.Validated += new System.EventHandler(this.TextBox_Validated);
  // 
  // radioButton2
  // 
  this.absoluteRadioButton.AutoSize = true;
  this.absoluteRadioButton.Location = new System.Drawing.Point(65, 17);
  this.absoluteRadioButton.Name = "radioButton2";
  this.absoluteRadioButton.Size = new System.Drawing.Size(66, 17);
  this.absoluteRadioButton.TabIndex = 1;
  this.absoluteRadioButton.Text = "Absolute";
  this.absoluteRadioButton.UseVisualStyleBackColor = true;
  this.absoluteRadioButton.CheckedChanged += new System.EventHandler((Object source, EventArgs e) =>
  {
      if (absoluteRadioButton.Checked == true)
      {
          FormTransform transform = (FormTransform)owner;
          referencePoint = new RefPoint(transform.XSelMin + (transform.XSelMax - transform.XSelMin) / 2, transform.YSelMin + (transform.YSelMax - transform.YSelMin) / 2, 0);
          positionGroupBox.Text = "Relative to Model";
          xTextBox.Text = Units.GetFString(referencePoint.X);
          yTextBox.Text = Units.GetFString(referencePoint.Y);
          zTextBox.Text = "";
      }
      else
      {
          XOffset = lastXOffset;
          YOffset = lastYOffset;
          positionGroupBox.Text = "Relative to Origin";
          xTextBox.Text = Units.GetFString(XOffset);
          yTextBox.Text = Units.GetFString(YOffset);
          zTextBox.Text = "";
      }
  });
  // 
  // groupBox2
  // 
  this.positionGroupBox.Controls.Add(this.zTextBox);
  this.positionGroupBox.Controls.Add(this.yTextBox);
  this.positionGroupBox.Controls.Add(this.xTextBox);
  this.positionGroupBox.Controls.Add(this.yLabel);
  this.positionGroupBox.Controls.Add(this.xLabel);
  this.positionGroupBox.Controls.Add(this.zLabel);
  this.positionGroupBox.Location = new System.Drawing.Point(9, 4);
  this.positionGroupBox.Name = "groupBox2";
  this.positionGroupBox.Size = new System.Drawing.Size(147, 103);
  this.positionGroupBox.TabIndex = 0;
  this.positionGroupBox.TabStop = false;
  this.positionGroupBox.Text = "Relative to Origin";
  // 
  // textBox4
  // 
  this.zTextBox.BackColor = System.Drawing.SystemColors.ControlLight;
  this.zTextBox.CausesValidation = false;
  this.zTextBox.Enabled = false;
  this.zTextBox.Location = new System.Drawing.Point(22, 76);
  this.zTextBox.Name = "textBox4";
  this.zTextBox.Size = new System.Drawing.Size(106, 20);
  this.zTextBox.TabIndex = 5;
  this.zTextBox.Enter += new System.EventHandler(this.ZTextBox_Enter);
  // 
  // textBox3
  // 
  this.yTextBox.Location = new System.Drawing.Point(22, 47);
  this.yTextBox.Name = "textBox3";
  this.yTextBox.Size = new System.Drawing.Size(106, 20);
  this.yTextBox.TabIndex = 3;
  this.yTextBox.Enter += new System.EventHandler(this.YTextBox_Enter);  
  this.yTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.YTextBox_Validating);
  this.yTextBox.Validated += new System.EventHandler((Object source, EventArgs e) => {
      if (source is Control) { errorProvider.SetError(source as Control, ""); }});
  // 
  // textBox2
  // 
  this.xTextBox.Location = new System.Drawing.Point(22, 17);
  this.xTextBox.Name = "textBox2";
  this.xTextBox.Size = new System.Drawing.Size(106, 20);
  this.xTextBox.TabIndex = 1;
  this.xTextBox.Enter += new System.EventHandler(this.XTextBox_Enter);  
  this.xTextBox.Validating += new System.ComponentModel.CancelEventHandler((Object source, CancelEventArgs e) =>
  {
      //check entry value
      bool valid = false;
      valid = double.TryParse(xTextBox.Text, out XOffset);
      if (!valid)
      {
          //show error message
          e.Cancel = true;
          xTextBox.SelectAll();
          errorProvider.SetError(xTextBox, "improper value");
      }
      else
      {
          XOffset = Units.toMM(XOffset);
      }
  });
  this.xTextBox.Validated += new System.EventHandler((Object source, EventArgs e) => {
      if (source is Control) { errorProvider.SetError(source as Control, ""); }});
  // 
  // label2
  // 
  this.yLabel.AutoSize = true;
  this.yLabel.Location = new System.Drawing.Point(3, 47);
  this.yLabel.Name = "label2";
  this.yLabel.Size = new System.Drawing.Size(17, 13);
  this.yLabel.TabIndex = 2;
  this.yLabel.Text = "Y:";
  // 
  // label1
  // 
  this.xLabel.AutoSize = true;
  this.xLabel.Location = new System.Drawing.Point(3, 17);
  this.xLabel.Name = "label1";
  this.xLabel.Size = new System.Drawing.Size(17, 13);
  this.xLabel.TabIndex = 0;
  this.xLabel.Text = "X:";
  // 
  // label3
  // 
  this.zLabel.AutoSize = true;
  this.zLabel.ForeColor = System.Drawing.SystemColors.ControlDark;
  this.zLabel.Location = new System.Drawing.Point(3, 76);
  this.zLabel.Name = "label3";
  this.zLabel.Size = new System.Drawing.Size(17, 13);
  this.zLabel.TabIndex = 4;
  this.zLabel.Text = "Z:";
  // 
  // button1
  // 
  this.commitButton.Location = new System.Drawing.Point(9, 218);
  this.commitButton.Name = "button1";
  this.commitButton.Size = new System.Drawing.Size(147, 22);
  this.commitButton.TabIndex = 3;
  this.commitButton.Text = "Commit";
  this.commitButton.UseVisualStyleBackColor = true;
  this.commitButton.Click += new System.EventHandler((Object source, EventArgs e) =>
  {
      ((FormTransform)owner).CopySelected(0, 0, 0);
      if (absoluteRadioButton.Checked)
      {
          ((FormTransform)owner).RotateSelected(XOffset, YOffset, Angle);
      }
      else
      {
          ((FormTransform)owner).RotateSelected(referencePoint.X+XOffset, referencePoint.Y+YOffset, Angle);
          lastXOffset = XOffset;
          lastYOffset = YOffset;
      }
      ((FormTransform)owner).RefreshExtents();
      ((FormTransform)owner).displayWindow.Art3D.UpdateDisplay = true;
  }
  );
  // 
  // errorProvider1
  // 
  this.errorProvider.ContainerControl = this;
  // 
  // radioButton1
  // 
  this.offsetRadioButton.AutoSize = true;
  this.offsetRadioButton.Checked = true;
  this.offsetRadioButton.Location = new System.Drawing.Point(9, 17);
  this.offsetRadioButton.Name = "radioButton1";
  this.offsetRadioButton.Size = new System.Drawing.Size(53, 17);
  this.offsetRadioButton.TabIndex = 0;
  this.offsetRadioButton.TabStop = true;
  this.offsetRadioButton.Text = "Offset";
  this.offsetRadioButton.UseVisualStyleBackColor = true;
  // 
  // groupBox1
  // 
  this.offsetTypeGroupBox.Controls.Add(this.offsetRadioButton);
  this.offsetTypeGroupBox.Controls.Add(this.absoluteRadioButton);
  this.offsetTypeGroupBox.Location = new System.Drawing.Point(9, 114);
  this.offsetTypeGroupBox.Name = "groupBox1";
  this.offsetTypeGroupBox.Size = new System.Drawing.Size(147, 43);
  this.offsetTypeGroupBox.TabIndex = 1;
  this.offsetTypeGroupBox.TabStop = false;
  this.offsetTypeGroupBox.Text = "Type of Offset";
  // 
  // Cancel
  // 
  this.cancelButton.CausesValidation = false;
  this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
  this.cancelButton.Location = new System.Drawing.Point(86, 257);
  this.cancelButton.Name = "Cancel";
  this.cancelButton.Size = new System.Drawing.Size(70, 22);
  this.cancelButton.TabIndex = 5;
  this.cancelButton.Text = "Cancel";
  this.cancelButton.UseVisualStyleBackColor = true;
  this.cancelButton.Click += new System.EventHandler((Object source, EventArgs e) =>
  {
      accepted = false;
      this.Close();
  }
  );
  // 
  // ok
  // 
  this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
  this.okButton.Location = new System.Drawing.Point(9, 257);
  this.okButton.Name = "ok";
  this.okButton.Size = new System.Drawing.Size(70, 22);
  this.okButton.TabIndex = 4;
  this.okButton.Text = "Accept";
  this.okButton.UseVisualStyleBackColor = true;
  this.okButton.Click += new System.EventHandler(this.OkButton_Click);
  // 
  // DynRotate
  // 
  this.AcceptButton = this.okButton;
  this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
  this.AutoSize = true;
  this.CancelButton = this.cancelButton;
  this.ClientSize = new System.Drawing.Size(166, 285);
  this.ControlBox = false;
  this.Controls.Add(this.angleGroupBox);
  this.Controls.Add(this.positionGroupBox);
  this.Controls.Add(this.commitButton);
  this.Controls.Add(this.offsetTypeGroupBox);
  this.Controls.Add(this.cancelButton);
  this.Controls.Add(this.okButton);
  this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
  this.MaximizeBox = false;
  this.MinimizeBox = false;
  this.Name = "DynRotate";
  this.ShowIcon = false;
  this.ShowInTaskbar = false;
  this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
  this.Text = "Dynamic Rotation";
  this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DynRotate_FormClosed);
  this.Load += new System.EventHandler(this.DynRotate_Load);
  this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynRotate_HelpRequested);
  this.angleGroupBox.ResumeLayout(false);
  this.angleGroupBox.PerformLayout();
  this.positionGroupBox.ResumeLayout(false);
  this.positionGroupBox.PerformLayout();
  ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
  this.offsetTypeGroupBox.ResumeLayout(false);
  this.offsetTypeGroupBox.PerformLayout();
  this.ResumeLayout(false);

}
    }
}
