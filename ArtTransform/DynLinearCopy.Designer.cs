using System.Windows.Forms;

namespace ArtTransform
{
    public partial class DynLinearCopy
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.GroupBox grpOffsets;
        private System.Windows.Forms.MaskedTextBox msktxtXOffset;
        private System.Windows.Forms.MaskedTextBox msktxtYOffset;
        private System.Windows.Forms.MaskedTextBox msktxtZOffset;
        private System.Windows.Forms.Label txtXOffset;
        private System.Windows.Forms.Label txtYOffset;
        private System.Windows.Forms.Label txtZOffset;
        private System.Windows.Forms.ErrorProvider errMsg;
        private System.Windows.Forms.GroupBox grpQuantity;
        private System.Windows.Forms.TextBox txtQuantity;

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
            this.components = new System.ComponentModel.Container();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.grpOffsets = new System.Windows.Forms.GroupBox();
            this.msktxtZOffset = new System.Windows.Forms.MaskedTextBox();
            this.msktxtYOffset = new System.Windows.Forms.MaskedTextBox();
            this.msktxtXOffset = new System.Windows.Forms.MaskedTextBox();
            this.txtXOffset = new System.Windows.Forms.Label();
            this.txtYOffset = new System.Windows.Forms.Label();
            this.txtZOffset = new System.Windows.Forms.Label();
            this.errMsg = new System.Windows.Forms.ErrorProvider(this.components);
            this.txtQuantity = new System.Windows.Forms.TextBox();
            this.grpQuantity = new System.Windows.Forms.GroupBox();
            this.grpOffsets.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errMsg)).BeginInit();
            this.grpQuantity.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(83, 178);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(70, 22);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(6, 178);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(70, 22);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // grpOffsets
            // 
            this.grpOffsets.Controls.Add(this.msktxtZOffset);
            this.grpOffsets.Controls.Add(this.msktxtYOffset);
            this.grpOffsets.Controls.Add(this.msktxtXOffset);
            this.grpOffsets.Controls.Add(this.txtXOffset);
            this.grpOffsets.Controls.Add(this.txtYOffset);
            this.grpOffsets.Controls.Add(this.txtZOffset);
            this.grpOffsets.Location = new System.Drawing.Point(6, 4);
            this.grpOffsets.Name = "grpOffsets";
            this.grpOffsets.Size = new System.Drawing.Size(147, 103);
            this.grpOffsets.TabIndex = 0;
            this.grpOffsets.TabStop = false;
            this.grpOffsets.Text = "Offsets";
            // 
            // msktxtZOffset
            // 
            this.msktxtZOffset.BackColor = System.Drawing.SystemColors.ControlLight;
            this.msktxtZOffset.CausesValidation = false;
            this.msktxtZOffset.Enabled = false;
            this.msktxtZOffset.Location = new System.Drawing.Point(22, 76);
            this.msktxtZOffset.Name = "msktxtZOffset";
            this.msktxtZOffset.Size = new System.Drawing.Size(106, 20);
            this.msktxtZOffset.TabIndex = 5;
            this.msktxtZOffset.Enter += new System.EventHandler(this.msktxtZOffset_Enter);
            // 
            // msktxtYOffset
            // 
            this.msktxtYOffset.Location = new System.Drawing.Point(22, 47);
            this.msktxtYOffset.Name = "msktxtYOffset";
            this.msktxtYOffset.Size = new System.Drawing.Size(106, 20);
            this.msktxtYOffset.TabIndex = 3;
            this.msktxtYOffset.Enter += new System.EventHandler((sender, e) => msktxtYOffset.SelectAll());
            this.msktxtYOffset.Validating += new System.ComponentModel.CancelEventHandler(
                (sender, e) =>
                {
                    if (!double.TryParse(msktxtYOffset.Text, out YOffset))
                    {
                        e.Cancel = true;
                        msktxtYOffset.SelectAll();
                        errMsg.SetError(msktxtYOffset, Properties.Resources.ERR_INVALID_VALUE);
                        return;
                    }
                    YOffset = SettingsData.Units.toMM(YOffset);
                }
                );
            this.msktxtYOffset.Validated += new System.EventHandler((sender, e) => errMsg.SetError(sender as Control, string.Empty));
            // 
            // msktxtXOffset
            // 
            this.msktxtXOffset.Location = new System.Drawing.Point(22, 17);
            this.msktxtXOffset.Name = "msktxtXOffset";
            this.msktxtXOffset.Size = new System.Drawing.Size(106, 20);
            this.msktxtXOffset.TabIndex = 1;
            this.msktxtXOffset.Enter += new System.EventHandler(this.msktxtXOffset_Enter);
            this.msktxtXOffset.Validating += new System.ComponentModel.CancelEventHandler(
                (sender, e) =>
                {
                    if (!double.TryParse(msktxtXOffset.Text, out XOffset))
                    {
                        e.Cancel = true;
                        msktxtXOffset.SelectAll();
                        errMsg.SetError(msktxtXOffset, Properties.Resources.ERR_INVALID_VALUE);
                        return;
                    }
                    XOffset = SettingsData.Units.toMM(XOffset);
                }
                );
            this.msktxtXOffset.Validated += new System.EventHandler((sender, e) => errMsg.SetError(sender as Control, string.Empty));
            // 
            // txtXOffset
            // 
            this.txtXOffset.AutoSize = true;
            this.txtXOffset.Location = new System.Drawing.Point(3, 17);
            this.txtXOffset.Name = "txtXOffset";
            this.txtXOffset.Size = new System.Drawing.Size(17, 13);
            this.txtXOffset.TabIndex = 0;
            this.txtXOffset.Text = "X:";
            // 
            // txtYOffset
            // 
            this.txtYOffset.AutoSize = true;
            this.txtYOffset.Location = new System.Drawing.Point(3, 47);
            this.txtYOffset.Name = "txtYOffset";
            this.txtYOffset.Size = new System.Drawing.Size(17, 13);
            this.txtYOffset.TabIndex = 2;
            this.txtYOffset.Text = "Y:";
            // 
            // txtZOffset
            // 
            this.txtZOffset.AutoSize = true;
            this.txtZOffset.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.txtZOffset.Location = new System.Drawing.Point(3, 76);
            this.txtZOffset.Name = "txtZOffset";
            this.txtZOffset.Size = new System.Drawing.Size(17, 13);
            this.txtZOffset.TabIndex = 4;
            this.txtZOffset.Text = "Z:";
            // 
            // errMsg
            // 
            this.errMsg.ContainerControl = this;
            // 
            // txtQuantity
            // 
            this.txtQuantity.Location = new System.Drawing.Point(22, 18);
            this.txtQuantity.Name = "txtQuantity";
            this.txtQuantity.Size = new System.Drawing.Size(106, 20);
            this.txtQuantity.TabIndex = 0;
            this.txtQuantity.Enter += new System.EventHandler((sender, e) => txtQuantity.SelectAll());
            this.txtQuantity.Validating += new System.ComponentModel.CancelEventHandler(
                (sender, e) =>
                {
                    if (int.TryParse(txtQuantity.Text, out Quantity))
                    {
                        if (Quantity < 1)
                        {
                            e.Cancel = true;
                            txtQuantity.SelectAll();
                            errMsg.SetError(txtQuantity, Properties.Resources.ERR_LESS_THAN_ONE);
                        }
                            
                    }
                    else
                    {
                        e.Cancel = true;
                        txtQuantity.SelectAll();
                        errMsg.SetError(txtQuantity, Properties.Resources.ERR_VALUE_NOT_INTEGER);
                    }
                    
                }
                );
            this.txtQuantity.Validated += new System.EventHandler(txtQuantity_Validated);
            // 
            // grpQuantity
            // 
            this.grpQuantity.Controls.Add(this.txtQuantity);
            this.grpQuantity.Location = new System.Drawing.Point(6, 114);
            this.grpQuantity.Name = "grpQuantity";
            this.grpQuantity.Size = new System.Drawing.Size(147, 52);
            this.grpQuantity.TabIndex = 1;
            this.grpQuantity.TabStop = false;
            this.grpQuantity.Text = "Quantity";
            // 
            // DynLinearCopy
            // 
            this.AcceptButton = this.btnOk;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSize = true;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(161, 205);
            ControlBox = false;
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnOk);
            this.Controls.Add(grpOffsets);
            this.Controls.Add(grpQuantity);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynLinearCopy";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(
                ( sender, e ) => 
                {
                    Help.ShowHelp(this, Properties.Resources.HELPFILE_NAME,
                        HelpNavigator.KeywordIndex, Properties.Resources.HELPCTXT_DLG_DYN_LINEAR);
                    e.Handled = true; 
                } );
            this.Text = Properties.Resources.DLG_DYN_LINEAR;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(DynLinearCopy_FormClosed);
            this.Load += new System.EventHandler(DynLinearCopy_Load);
            this.grpOffsets.ResumeLayout(false);
            this.grpOffsets.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errMsg)).EndInit();
            this.grpQuantity.ResumeLayout(false);
            this.grpQuantity.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
