/*
 * Dialog that collects a rotation angle and an X/Y pivot offset, then sends a text rotate command
 * through Globals.Execute to the main window. The pivot is either the stored offsets added to the
 * centre of the part bounds ("Original") or the bounds centre itself ("Center"). Validating
 * handlers parse the text boxes straight into the public XOffset, YOffset and Angle fields, so
 * those fields always hold the last parsed entries. Preview applies the rotation, refreshes the
 * bounds from the parent form and saves the offsets, so that a later OK or a switch back to
 * "Original" builds on the previewed state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ArtTransform;
using CydeDor;
using SettingsData;

namespace CylaRen
{
    public class DynRotate : Form
    {
        /// <summary>
        /// Part bounds passed in by the constructor. The preview handler refreshes most of them
        /// from the parent form.
        /// </summary>
        private double mXmin;
        private double mYmin;
        private double mZmin;
        private double mXmax;
        private double mYmax;
        private double mZmax;
        public double XOffset;
        public double YOffset;
        public double ZOffset;
        public double Angle;
        /// <summary>
        /// Offsets saved on load and after each preview in "Original" mode, so that switching back
        /// from "Center" can restore them.
        /// </summary>
        private double mxo;
        private double myo;
        private double mzo;
        private object _parent;
        /// <summary>
        /// Pivot base point. X and Y are the midpoints of the bounds, for example Xmin 0 and Xmax
        /// 10 give X = 5.
        /// </summary>
        private RefPoint posCenter;

        private IContainer components;
        private MaskedTextBox ZPoint;
        private MaskedTextBox XPoint;
        private MaskedTextBox YPoint;
        private Label lblY;
        private ErrorProvider ep;
        private Button btnOK;
        private Button btnCancel;
        private GroupBox grpAngle;
        private GroupBox grpStart;
        private RadioButton rbOriginal;
        private RadioButton rbCenter;
        private GroupBox grpOffset;
        private Label lblX;
        private Label lblZ;
        private MaskedTextBox AngleTextBox;
        private Button btnPreview;

        public DynRotate(object p, double Xmin, double Ymin, double Zmin, double Xmax, double Ymax, double Zmax)
        {
            InitializeComponent();

            mXmin = Xmin;
            mYmin = Ymin;
            mZmin = Zmin;
            mXmax = Xmax;
            mYmax = Ymax;
            mZmax = Zmax;
            posCenter = new RefPoint
                (
                Xmin + (Xmax - Xmin) / 2,
                Ymin + (Ymax - Ymin) / 2,
                Zmin + Zmax
                );

            Angle = 45;
            _parent = p;
        }

        private void DynRotate_Load(object sender, EventArgs e)
        {
            //keep track of previous offsets
            mxo = XOffset;
            myo = YOffset;
            mzo = ZOffset;

            // The box named YPoint holds the X offset and XPoint holds the Y offset, which matches
            // the handlers that parse them.
            YPoint.Text = string.Format("{0:0.000}",XOffset);
            XPoint.Text = string.Format("{0:0.000}",YOffset);
            ZPoint.Text = string.Empty;
            YPoint.SelectAll();
            AngleTextBox.Text = string.Format("{0:0.###}", Angle);
            FormCylaRen.EnableTouchKeyboard(this.Controls);
            return;
        }
        private void XPoint_Validated(object sender, EventArgs e)
        {
            ep.Clear();
        }
        private void YPoint_Validated(object sender, EventArgs e)
        {
            ep.Clear();
        }

        private void XPoint_Validating(object sender, CancelEventArgs e)
        {
            // TryParse writes into YOffset even when it fails, so a rejected entry leaves the
            // field at 0. Cancelling keeps focus in the box until the text parses.
            if (!double.TryParse(XPoint.Text, out YOffset))
            {
                e.Cancel = true;
                XPoint.SelectAll();
                ep.SetError(XPoint, "[invalid Y value]");
            }
        }

        private void YPoint_Validating(object sender, CancelEventArgs e)
        {
            // Parses into XOffset, because this box holds the X offset.
            if (!double.TryParse(YPoint.Text, out XOffset))
            {
                e.Cancel = true;
                YPoint.SelectAll();
                ep.SetError(YPoint, "[invalid X value]");
            }
        }

        /// <summary>
        /// Accepts any number from -360 to 360 except 0. For example, 400 and 0 are both rejected,
        /// and non-numeric text sets Angle to 0 and is also rejected.
        /// </summary>
        private void AngleTextBox_Validating(object sender, CancelEventArgs e)
        {
            if (double.TryParse(AngleTextBox.Text, out Angle))
            {
                if (Angle < -360 || Angle > 360)
                {
                    e.Cancel = true;
                    AngleTextBox.SelectAll();
                    ep.SetError(AngleTextBox, "[angle out of range]");
                    return;
                }
                if (Angle == 0)
                {
                    e.Cancel = true;
                    AngleTextBox.SelectAll();
                    ep.SetError(AngleTextBox, "[angle is zero]");
                    return;
                }
            }
            else
            {
                e.Cancel = true;
                AngleTextBox.SelectAll();
                ep.SetError(AngleTextBox, "[invalid angle]");
            }
        }

        /// <summary>
        /// Only rbCenter's CheckedChanged is wired to this handler, and with two radio buttons it
        /// fires on every switch in either direction.
        /// </summary>
        private void rbOriginal_CheckedChanged(object sender, EventArgs e)
        {
            if (rbCenter.Checked)
            {
                // Z is set to 0 in this mode, while the constructor and preview use Zmin + Zmax.
                posCenter = new RefPoint(mXmin + (mXmax - mXmin) / 2, mYmin + (mYmax - mYmin) / 2, 0);
                                
                grpStart.Text="Offset From Center";
                YPoint.Text = string.Format("{0:0.000}", posCenter.X);
                XPoint.Text = string.Format("{0:0.000}", posCenter.Y);
                ZPoint.Text = string.Empty;
            }
            else
            {
                //Restore offsets
                XOffset = mxo;
                YOffset = myo;

                grpStart.Text = "Original Part Offset";
                YPoint.Text = string.Format("{0:0.000}", XOffset);
                XPoint.Text = string.Format("{0:0.000}", YOffset);
                ZPoint.Text = string.Empty;
            }
            // Re-runs the Validating handlers. They parse the boxes just filled back into XOffset
            // and YOffset, so in "Center" mode the offsets become the centre coordinates.
            ValidateChildren();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // In "Original" mode the boxes hold offsets relative to the centre. With centre X 5
            // and offset 2, the command receives 7. In "Center" mode the values are already
            // absolute.
            if (!rbCenter.Checked)
            {
                XOffset = posCenter.X + XOffset;
                YOffset = posCenter.Y + YOffset;
            }
            // The rotate command runs between EnableMutipleUndo and DisableMutipleUndo on the
            // shared data set.
            FormCylaRen.I.dataSet.EnableMutipleUndo();
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { string.Format("[rotate command] {0} {1} {2}", XOffset, YOffset, Angle) });
            FormCylaRen.I.dataSet.DisableMutipleUndo();
            Close();
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            // Resets the preview first, so each click applies a single rotation with the current
            // values.
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { "[preview reset command]" });
            if (rbCenter.Checked)
            {
                Globals.Execute.Invoke(Globals.MdiParent, new object[] { string.Format("[rotate command] {0} {1} {2}", XOffset, YOffset, Angle) });
            }
            else
            {
                Globals.Execute.Invoke(Globals.MdiParent, new object[] { string.Format("[rotate command] {0} {1} {2}", posCenter.X + XOffset, posCenter.Y + YOffset, Angle) });
                // Stores the offsets just previewed as the ones "Original" restores.
                mxo = XOffset;
                myo = YOffset;
            }

            // _parent must be a FormCylaRen, otherwise this cast throws. The bounds are reloaded
            // because the rotation has moved the part. mZmax is not refreshed here.
            Bounds bounds = ((FormCylaRen)_parent).GetBounds();
            mXmin = bounds.XMin;
            mXmax = bounds.XMax;
            mYmin = bounds.YMin;
            mZmin = bounds.ZMin;
            mYmax = bounds.YMax;
            posCenter = new RefPoint(mXmin + (mXmax - mXmin) / 2, mYmin + (mYmax - mYmin) / 2, mZmin + mZmax);
            ((FormCylaRen)_parent).artDisplay.Art3D.UpdateDisplay = true;
        }

        //Exit window
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Dispose of the used memory

        /// <summary>
        /// Disposes the designer container when disposing is true, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// btnCancel has CausesValidation off, so it can close the form while a box holds invalid
        /// text. ZPoint is disabled and never validated. btnOK is the AcceptButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.ZPoint = new MaskedTextBox();
            this.XPoint = new MaskedTextBox();
            this.YPoint = new MaskedTextBox();
            this.lblY = new Label();
            this.ep = new ErrorProvider(this.components);
            this.btnCancel = new Button();
            this.rbCenter = new RadioButton();
            this.btnOK = new Button();
            this.lblX = new Label();
            this.lblZ = new Label();
            this.grpAngle = new GroupBox();
            this.AngleTextBox = new MaskedTextBox();
            this.grpStart = new GroupBox();
            this.rbOriginal = new RadioButton();
            this.grpOffset = new GroupBox();
            this.btnPreview = new Button();
            ((ISupportInitialize)(this.ep)).BeginInit();
            this.grpAngle.SuspendLayout();
            this.grpStart.SuspendLayout();
            this.grpOffset.SuspendLayout();
            this.SuspendLayout();
            // 
            // ZPoint
            // 
            this.ZPoint.BackColor = SystemColors.ControlLight;
            this.ZPoint.CausesValidation = false;
            this.ZPoint.Enabled = false;
            this.ZPoint.Font = new Font(FontFamily.GenericSansSerif, 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ZPoint.Location = new Point(57, 96);
            this.ZPoint.Name = "ZPoint";
            this.ZPoint.Size = new Size(127, 31);
            this.ZPoint.TabIndex = 5;
            this.ZPoint.Tag = "[Z tag]";
            this.ZPoint.Text = "[value]";
            // 
            // XPoint
            // 
            this.XPoint.Font = new Font(FontFamily.GenericSansSerif, 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.XPoint.Location = new Point(57, 59);
            this.XPoint.Name = "XPoint";
            this.XPoint.Size = new Size(127, 31);
            this.XPoint.TabIndex = 4;
            this.XPoint.Tag = "[Y tag]";
            this.XPoint.Text = "[value]";
            this.XPoint.Validating += new CancelEventHandler(this.XPoint_Validating);
            this.XPoint.Validated += new EventHandler(this.XPoint_Validated);
            // 
            // YPoint
            // 
            this.YPoint.Font = new Font(FontFamily.GenericSansSerif, 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.YPoint.Location = new Point(57, 22);
            this.YPoint.Name = "YPoint";
            this.YPoint.Size = new Size(127, 31);
            this.YPoint.TabIndex = 3;
            this.YPoint.Tag = "[X tag]";
            this.YPoint.Text = "[value]";
            this.YPoint.Validating += new CancelEventHandler(this.YPoint_Validating);
            this.YPoint.Validated += new EventHandler(this.YPoint_Validated);
            // 
            // lblY
            // 
            this.lblY.AutoSize = true;
            this.lblY.Font = new Font(FontFamily.GenericSansSerif, 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblY.Location = new Point(22, 63);
            this.lblY.Name = "lblY";
            this.lblY.Size = new Size(27, 24);
            this.lblY.TabIndex = 1;
            this.lblY.Text = "[Y label]";
            // 
            // ep
            // 
            this.ep.ContainerControl = this;
            // 
            // btnCancel
            // 
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Font = new Font(FontFamily.GenericSansSerif, 12.75F);
            this.btnCancel.Location = new Point(118, 336);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(100, 33);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "[Cancel]";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // rbCenter
            // 
            this.rbCenter.Appearance = Appearance.Button;
            this.rbCenter.Font = new Font(FontFamily.GenericSansSerif, 12.75F);
            this.rbCenter.Location = new Point(106, 20);
            this.rbCenter.Name = "rbCenter";
            this.rbCenter.Size = new Size(94, 33);
            this.rbCenter.TabIndex = 8;
            this.rbCenter.Text = "[Center]";
            this.rbCenter.TextAlign = ContentAlignment.MiddleCenter;
            this.rbCenter.UseVisualStyleBackColor = true;
            this.rbCenter.CheckedChanged += new EventHandler(this.rbOriginal_CheckedChanged);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Font = new Font(FontFamily.GenericSansSerif, 12.75F);
            this.btnOK.Location = new Point(12, 336);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(100, 33);
            this.btnOK.TabIndex = 13;
            this.btnOK.Text = "[OK]";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // lblX
            // 
            this.lblX.AutoSize = true;
            this.lblX.Font = new Font(FontFamily.GenericSansSerif, 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblX.Location = new Point(22, 26);
            this.lblX.Name = "lblX";
            this.lblX.Size = new Size(29, 24);
            this.lblX.TabIndex = 0;
            this.lblX.Text = "[X label]";
            // 
            // lblZ
            // 
            this.lblZ.AutoSize = true;
            this.lblZ.Font = new Font(FontFamily.GenericSansSerif, 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblZ.ForeColor = SystemColors.ControlDark;
            this.lblZ.Location = new Point(22, 100);
            this.lblZ.Name = "lblZ";
            this.lblZ.Size = new Size(27, 24);
            this.lblZ.TabIndex = 2;
            this.lblZ.Text = "[Z label]";
            // 
            // grpAngle
            // 
            this.grpAngle.Controls.Add(this.AngleTextBox);
            this.grpAngle.Font = new Font(FontFamily.GenericSansSerif, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.grpAngle.ForeColor = SystemColors.ControlText;
            this.grpAngle.Location = new Point(12, 220);
            this.grpAngle.Name = "grpAngle";
            this.grpAngle.Size = new Size(206, 60);
            this.grpAngle.TabIndex = 17;
            this.grpAngle.TabStop = false;
            this.grpAngle.Text = "[Angle]";
            // 
            // AngleTextBox
            // 
            this.AngleTextBox.Font = new Font(FontFamily.GenericSansSerif, 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.AngleTextBox.Location = new Point(24, 20);
            this.AngleTextBox.Name = "AngleTextBox";
            this.AngleTextBox.Size = new Size(158, 31);
            this.AngleTextBox.TabIndex = 6;
            this.AngleTextBox.Tag = "[angle tag]";
            this.AngleTextBox.Text = "[value]";
            this.AngleTextBox.Validating += new CancelEventHandler(this.AngleTextBox_Validating);
            // 
            // grpStart
            // 
            this.grpStart.Controls.Add(this.rbOriginal);
            this.grpStart.Controls.Add(this.rbCenter);
            this.grpStart.Font = new Font(FontFamily.GenericSansSerif, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.grpStart.Location = new Point(12, 154);
            this.grpStart.Name = "grpStart";
            this.grpStart.Size = new Size(206, 60);
            this.grpStart.TabIndex = 16;
            this.grpStart.TabStop = false;
            this.grpStart.Text = "[Rotate about]";
            // 
            // rbOriginal
            // 
            this.rbOriginal.Appearance = Appearance.Button;
            this.rbOriginal.Checked = true;
            this.rbOriginal.Font = new Font(FontFamily.GenericSansSerif, 12.75F);
            this.rbOriginal.Location = new Point(6, 20);
            this.rbOriginal.Name = "rbOriginal";
            this.rbOriginal.Size = new Size(94, 33);
            this.rbOriginal.TabIndex = 9;
            this.rbOriginal.TabStop = true;
            this.rbOriginal.Text = "[Original]";
            this.rbOriginal.TextAlign = ContentAlignment.MiddleCenter;
            this.rbOriginal.UseVisualStyleBackColor = true;
            // 
            // grpOffset
            // 
            this.grpOffset.Controls.Add(this.ZPoint);
            this.grpOffset.Controls.Add(this.XPoint);
            this.grpOffset.Controls.Add(this.YPoint);
            this.grpOffset.Controls.Add(this.lblY);
            this.grpOffset.Controls.Add(this.lblX);
            this.grpOffset.Controls.Add(this.lblZ);
            this.grpOffset.Font = new Font(FontFamily.GenericSansSerif, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.grpOffset.Location = new Point(12, 4);
            this.grpOffset.Name = "grpOffset";
            this.grpOffset.Size = new Size(206, 144);
            this.grpOffset.TabIndex = 15;
            this.grpOffset.TabStop = false;
            this.grpOffset.Text = "[Original]";
            // 
            // btnPreview
            // 
            this.btnPreview.Font = new Font(FontFamily.GenericSansSerif, 12.75F);
            this.btnPreview.Location = new Point(12, 286);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new Size(206, 33);
            this.btnPreview.TabIndex = 18;
            this.btnPreview.Text = "[Preview]";
            this.btnPreview.UseVisualStyleBackColor = true;
            this.btnPreview.Click += new EventHandler(this.btnPreview_Click);
            // 
            // DynRotate
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.AutoScroll = true;
            this.ClientSize = new Size(230, 419);
            this.ControlBox = false;
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpAngle);
            this.Controls.Add(this.grpStart);
            this.Controls.Add(this.grpOffset);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynRotate";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "[Rotate]";
            this.Load += new EventHandler(this.DynRotate_Load);
            ((ISupportInitialize)(this.ep)).EndInit();
            this.grpAngle.ResumeLayout(false);
            this.grpAngle.PerformLayout();
            this.grpStart.ResumeLayout(false);
            this.grpOffset.ResumeLayout(false);
            this.grpOffset.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
