using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using QIOS=Qios.DevSuite.Components;

namespace ArtTransform
{
    partial class DynMove
    {
        private IContainer components;
        private System.Windows.Forms.MaskedTextBox currentX;
        private MaskedTextBox currentY;
        private MaskedTextBox currentZ;
        private Button NE;
        private Button N;
        private Button NW;
        private Button W;
        private Button C;
        private Label label1;
        private ErrorProvider errorProvider1;
        private Button OK;
        private Button Close;
        private GroupBox gbCurrentMove;
        private Button E;
        private Button S;
        private Button SE;
        private Button SW;
        private GroupBox gbTopLeft;
        private GroupBox gbBottom;
        private GroupBox gbMove;
        private RadioButton rbOffset;
        private RadioButton rbAbsolute;
        private Label label4;
        private Label label2;
        private CheckBox cbIncludeLeadins;
        private CheckBox cbIncludeToolpaths;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.currentX = new System.Windows.Forms.MaskedTextBox();
            this.currentY = new System.Windows.Forms.MaskedTextBox();
            this.currentZ = new System.Windows.Forms.MaskedTextBox();
            this.NW = new System.Windows.Forms.Button();
            this.N = new System.Windows.Forms.Button();
            this.NE = new System.Windows.Forms.Button();
            this.W = new System.Windows.Forms.Button();
            this.E = new System.Windows.Forms.Button();
            this.SW = new System.Windows.Forms.Button();
            this.S = new System.Windows.Forms.Button();
            this.SE = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.C = new System.Windows.Forms.Button();
            this.gbTopLeft = new System.Windows.Forms.GroupBox();
            this.OK = new System.Windows.Forms.Button();
            this.rbOffset = new System.Windows.Forms.RadioButton();
            this.Close = new System.Windows.Forms.Button();
            this.rbAbsolute = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.gbCurrentMove = new System.Windows.Forms.GroupBox();
            this.gbBottom = new System.Windows.Forms.GroupBox();
            this.gbMove = new System.Windows.Forms.GroupBox();
            this.cbIncludeLeadins = new System.Windows.Forms.CheckBox();
            this.cbIncludeToolpaths = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.gbBottom.SuspendLayout();
            this.gbMove.SuspendLayout();
            this.gbCurrentMove.SuspendLayout();
            this.SuspendLayout();
            // 
            // currentX
            // 
            this.currentX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.currentX.Location = new System.Drawing.Point(22, 17);
            this.currentX.Name = "currentX";
            this.currentX.Size = new System.Drawing.Size(125, 20);
            this.currentX.TabIndex = 1;
            this.currentX.Enter += new System.EventHandler(this.currentX_Enter);
            this.currentX.Validating += new System.ComponentModel.CancelEventHandler(this.currentX_Validating);
            this.currentX.Validated += new System.EventHandler(this.currentX_Validated);
            // 
            // currentY
            // 
            this.currentY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.currentY.Location = new System.Drawing.Point(22, 47);
            this.currentY.Name = "currentY";
            this.currentY.Size = new System.Drawing.Size(125, 20);
            this.currentY.TabIndex = 3;
            this.currentY.Enter += new System.EventHandler(this.currentY_Enter);
            this.currentY.Validating += new System.ComponentModel.CancelEventHandler(this.currentY_Validating);
            this.currentY.Validated += new System.EventHandler(this.currentY_Validated);
            // 
            // currentZ
            // 
            this.currentZ.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.currentZ.BackColor = System.Drawing.SystemColors.ControlLight;
            this.currentZ.CausesValidation = false;
            this.currentZ.Enabled = false;
            this.currentZ.Location = new System.Drawing.Point(22, 76);
            this.currentZ.Name = "currentZ";
            this.currentZ.Size = new System.Drawing.Size(125, 20);
            this.currentZ.TabIndex = 5;
            this.currentZ.Enter += new System.EventHandler(this.currentZ_Enter);
            // 
            // NW
            // 
            this.NW.BackColor = System.Drawing.SystemColors.ControlDark;
            this.NW.Enabled = false;
            this.NW.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.NW.FlatAppearance.BorderSize = 0;
            this.NW.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.NW.ForeColor = System.Drawing.SystemColors.Control;
            this.NW.Location = new System.Drawing.Point(12, 21);
            this.NW.Name = "NW";
            this.NW.Size = new System.Drawing.Size(10, 9);
            this.NW.TabIndex = 1;
            this.NW.UseVisualStyleBackColor = false;
            this.NW.Click += new System.EventHandler(this.NW_Click);
            // 
            // N
            // 
            this.N.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.N.BackColor = System.Drawing.SystemColors.ControlDark;
            this.N.Enabled = false;
            this.N.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.N.FlatAppearance.BorderSize = 0;
            this.N.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.N.Location = new System.Drawing.Point(77, 21);
            this.N.Name = "N";
            this.N.Size = new System.Drawing.Size(10, 9);
            this.N.TabIndex = 2;
            this.N.UseVisualStyleBackColor = false;
            this.N.Click += new System.EventHandler(this.N_Click);
            // 
            // NE
            // 
            this.NE.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.NE.BackColor = System.Drawing.SystemColors.ControlDark;
            this.NE.Enabled = false;
            this.NE.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.NE.FlatAppearance.BorderSize = 0;
            this.NE.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.NE.Location = new System.Drawing.Point(143, 21);
            this.NE.Name = "NE";
            this.NE.Size = new System.Drawing.Size(10, 9);
            this.NE.TabIndex = 3;
            this.NE.UseVisualStyleBackColor = false;
            this.NE.Click += new System.EventHandler(this.NE_Click);
            // 
            // W
            // 
            this.W.BackColor = System.Drawing.SystemColors.ControlDark;
            this.W.Enabled = false;
            this.W.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.W.FlatAppearance.BorderSize = 0;
            this.W.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.W.Location = new System.Drawing.Point(12, 43);
            this.W.Name = "W";
            this.W.Size = new System.Drawing.Size(10, 9);
            this.W.TabIndex = 4;
            this.W.UseVisualStyleBackColor = false;
            this.W.Click += new System.EventHandler(this.W_Click);
            // 
            // E
            // 
            this.E.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.E.BackColor = System.Drawing.SystemColors.ControlDark;
            this.E.Enabled = false;
            this.E.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.E.FlatAppearance.BorderSize = 0;
            this.E.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.E.Location = new System.Drawing.Point(143, 43);
            this.E.Name = "E";
            this.E.Size = new System.Drawing.Size(10, 9);
            this.E.TabIndex = 6;
            this.E.UseVisualStyleBackColor = false;
            this.E.Click += new System.EventHandler(this.E_Click);
            // 
            // SW
            // 
            this.SW.BackColor = System.Drawing.SystemColors.ControlDark;
            this.SW.Enabled = false;
            this.SW.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.SW.FlatAppearance.BorderSize = 0;
            this.SW.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SW.Location = new System.Drawing.Point(12, 66);
            this.SW.Name = "SW";
            this.SW.Size = new System.Drawing.Size(10, 9);
            this.SW.TabIndex = 7;
            this.SW.UseVisualStyleBackColor = false;
            this.SW.Click += new System.EventHandler(this.SW_Click);
            // 
            // S
            // 
            this.S.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.S.BackColor = System.Drawing.SystemColors.ControlDark;
            this.S.Enabled = false;
            this.S.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.S.FlatAppearance.BorderSize = 0;
            this.S.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.S.Location = new System.Drawing.Point(77, 66);
            this.S.Name = "S";
            this.S.Size = new System.Drawing.Size(10, 9);
            this.S.TabIndex = 8;
            this.S.UseVisualStyleBackColor = false;
            this.S.Click += new System.EventHandler(this.S_Click);
            // 
            // SE
            // 
            this.SE.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.SE.BackColor = System.Drawing.SystemColors.ControlDark;
            this.SE.Enabled = false;
            this.SE.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.SE.FlatAppearance.BorderSize = 0;
            this.SE.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SE.Location = new System.Drawing.Point(143, 66);
            this.SE.Name = "SE";
            this.SE.Size = new System.Drawing.Size(10, 9);
            this.SE.TabIndex = 9;
            this.SE.UseVisualStyleBackColor = false;
            this.SE.Click += new System.EventHandler(this.SE_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "X:";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // C
            // 
            this.C.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.C.BackColor = System.Drawing.SystemColors.ControlDark;
            this.C.Enabled = false;
            this.C.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.C.FlatAppearance.BorderSize = 0;
            this.C.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.C.Location = new System.Drawing.Point(77, 43);
            this.C.Name = "C";
            this.C.Size = new System.Drawing.Size(10, 9);
            this.C.TabIndex = 5;
            this.C.UseVisualStyleBackColor = false;
            this.C.Click += new System.EventHandler(this.C_Click);
            // 
            // gbTopLeft
            // 
            this.gbTopLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbTopLeft.Location = new System.Drawing.Point(16, 18);
            this.gbTopLeft.Name = "gbTopLeft";
            this.gbTopLeft.Size = new System.Drawing.Size(132, 52);
            this.gbTopLeft.TabIndex = 0;
            this.gbTopLeft.TabStop = false;
            // 
            // OK
            // 
            this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK.Location = new System.Drawing.Point(7, 299);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(70, 22);
            this.OK.TabIndex = 3;
            this.OK.Text = "&OK";
            this.OK.UseVisualStyleBackColor = true;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // rbOffset
            // 
            this.rbOffset.AutoSize = true;
            this.rbOffset.Location = new System.Drawing.Point(67, 17);
            this.rbOffset.Name = "rbOffset";
            this.rbOffset.Size = new System.Drawing.Size(66, 17);
            this.rbOffset.TabIndex = 1;
            this.rbOffset.Text = "Offset";
            this.rbOffset.UseVisualStyleBackColor = true;
            this.rbOffset.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // Close
            // 
            this.Close.CausesValidation = false;
            this.Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close.Location = new System.Drawing.Point(103, 299);
            this.Close.Name = "Close";
            this.Close.Size = new System.Drawing.Size(70, 22);
            this.Close.TabIndex = 4;
            this.Close.Text = "&Cancel";
            this.Close.UseVisualStyleBackColor = true;
            this.Close.Click += new System.EventHandler(this.Close_Click);
            // 
            // rbAbsolute
            // 
            this.rbAbsolute.AutoSize = true;
            this.rbAbsolute.Checked = true;
            this.rbAbsolute.Location = new System.Drawing.Point(9, 17);
            this.rbAbsolute.Name = "rbAbsolute";
            this.rbAbsolute.Size = new System.Drawing.Size(53, 17);
            this.rbAbsolute.TabIndex = 0;
            this.rbAbsolute.TabStop = true;
            this.rbAbsolute.Text = "Move";
            this.rbAbsolute.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Y:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label4.Location = new System.Drawing.Point(3, 76);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(17, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Z:";
            // 
            // gbCurrentMove
            // 
            this.gbCurrentMove.Controls.Add(this.currentZ);
            this.gbCurrentMove.Controls.Add(this.currentY);
            this.gbCurrentMove.Controls.Add(this.currentX);
            this.gbCurrentMove.Controls.Add(this.label2);
            this.gbCurrentMove.Controls.Add(this.label1);
            this.gbCurrentMove.Controls.Add(this.label4);
            this.gbCurrentMove.Location = new System.Drawing.Point(7, 4);
            this.gbCurrentMove.Name = "gbCurrentMove";
            this.gbCurrentMove.Size = new System.Drawing.Size(166, 103);
            this.gbCurrentMove.TabIndex = 0;
            this.gbCurrentMove.TabStop = false;
            this.gbCurrentMove.Text = "Dynamic Move Coordinates";
            // 
            // gbBottom
            // 
            this.gbBottom.Controls.Add(this.SE);
            this.gbBottom.Controls.Add(this.S);
            this.gbBottom.Controls.Add(this.SW);
            this.gbBottom.Controls.Add(this.E);
            this.gbBottom.Controls.Add(this.C);
            this.gbBottom.Controls.Add(this.W);
            this.gbBottom.Controls.Add(this.NE);
            this.gbBottom.Controls.Add(this.N);
            this.gbBottom.Controls.Add(this.NW);
            this.gbBottom.Controls.Add(this.gbTopLeft);
            this.gbBottom.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.gbBottom.Location = new System.Drawing.Point(7, 206);
            this.gbBottom.Name = "gbBottom";
            this.gbBottom.Size = new System.Drawing.Size(166, 84);
            this.gbBottom.TabIndex = 2;
            this.gbBottom.TabStop = false;
            this.gbBottom.Text = "Dynamic Move Origin";
            // 
            // gbMove
            // 
            this.gbMove.Controls.Add(this.cbIncludeLeadins);
            this.gbMove.Controls.Add(this.cbIncludeToolpaths);
            this.gbMove.Controls.Add(this.rbAbsolute);
            this.gbMove.Controls.Add(this.rbOffset);
            this.gbMove.Location = new System.Drawing.Point(7, 114);
            this.gbMove.Name = "gbMove";
            this.gbMove.Size = new System.Drawing.Size(166, 87);
            this.gbMove.TabIndex = 1;
            this.gbMove.TabStop = false;
            this.gbMove.Text = "Settings";
            // 
            // cbIncludeLeadins
            // 
            this.cbIncludeLeadins.AutoSize = true;
            this.cbIncludeLeadins.Enabled = false;
            this.cbIncludeLeadins.Location = new System.Drawing.Point(9, 63);
            this.cbIncludeLeadins.Name = "cbIncludeLeadins";
            this.cbIncludeLeadins.Size = new System.Drawing.Size(156, 17);
            this.cbIncludeLeadins.TabIndex = 6;
            this.cbIncludeLeadins.Text = "Include Lead-Ins";
            this.cbIncludeLeadins.UseVisualStyleBackColor = true;
            this.cbIncludeLeadins.CheckedChanged += new System.EventHandler(this.cbIncludeLeadins_CheckedChanged);
            // 
            // cbIncludeToolpaths
            // 
            this.cbIncludeToolpaths.AutoSize = true;
            this.cbIncludeToolpaths.Enabled = false;
            this.cbIncludeToolpaths.Location = new System.Drawing.Point(9, 40);
            this.cbIncludeToolpaths.Name = "cbIncludeToolpaths";
            this.cbIncludeToolpaths.Size = new System.Drawing.Size(117, 17);
            this.cbIncludeToolpaths.TabIndex = 5;
            this.cbIncludeToolpaths.Text = "Operate On Selected";
            this.cbIncludeToolpaths.UseVisualStyleBackColor = true;
            this.cbIncludeToolpaths.CheckedChanged += new System.EventHandler(this.cbIncludeToolpaths_CheckedChanged);
            this.cbIncludeToolpaths.EnabledChanged += new System.EventHandler(this.cbIncludeToolpaths_EnabledChanged);
            // 
            // DynMove
            // 
            this.AcceptButton = this.OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.CancelButton = this.Close;
            this.ClientSize = new System.Drawing.Size(182, 326);
            this.ControlBox = false;
            this.Controls.Add(this.Close);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.gbBottom);
            this.Controls.Add(this.gbMove);
            this.Controls.Add(this.gbCurrentMove);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynMove";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Dynamic Move";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DynMove_FormClosed);
            this.Load += new System.EventHandler(this.DynMove_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynMove_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.gbBottom.ResumeLayout(false);
            this.gbMove.ResumeLayout(false);
            this.gbMove.PerformLayout();
            this.gbCurrentMove.ResumeLayout(false);
            this.gbCurrentMove.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
