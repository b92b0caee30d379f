/*
 * Small dialog that asks for a cleanup tolerance; the public cleanupTolBox holds the entered text,
 * which starts at 0.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ArtTransform
{
    public class DynCleanupDialog : System.Windows.Forms.Form
    {
        private IContainer components;
        private Button cancelButton;
        private Button acceptButton;
        public TextBox cleanupTolBox;

        /// <summary>
        /// OK is enabled only while the text parses as a double of at least 0. For example, "0.05"
        /// enables it, while "-1" or "abc" disables it.
        /// </summary>
        void cleanupTolBox_TextChanged(object sender, System.EventArgs e)
        {
            double tolInput;
            this.acceptButton.Enabled = (double.TryParse(this.cleanupTolBox.Text, out tolInput) && (tolInput >= 0));
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cancelButton = new System.Windows.Forms.Button();
            this.acceptButton = new System.Windows.Forms.Button();
            this.cleanupTolBox = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(244, 107);
            label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(128, 17);
            label1.TabIndex = 22;
            label1.Text = "Enter tol in .mm";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(323, 192);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 28);
            this.cancelButton.TabIndex = 24;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // acceptButton
            // 
            this.acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.acceptButton.Location = new System.Drawing.Point(176, 193);
            this.acceptButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new System.Drawing.Size(100, 28);
            this.acceptButton.TabIndex = 23;
            this.acceptButton.Text = "OK";
            this.acceptButton.UseVisualStyleBackColor = true;
            // 
            // cleanupTolBox
            // 
            this.cleanupTolBox.Location = new System.Drawing.Point(248, 144);
            this.cleanupTolBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.cleanupTolBox.Name = "cleanupTolBox";
            this.cleanupTolBox.Size = new System.Drawing.Size(124, 22);
            this.cleanupTolBox.TabIndex = 21;
            this.cleanupTolBox.Text = "0";
            this.cleanupTolBox.TextChanged += new System.EventHandler(this.cleanupTolBox_TextChanged);
            AcceptButton = this.acceptButton;
            AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = this.cancelButton;
            ClientSize = new System.Drawing.Size(597, 327);
            Controls.Add(this.cancelButton);
            Controls.Add(this.acceptButton);
            Controls.Add(this.cleanupTolBox);
            Controls.Add(label1);
            Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            Name = "DynCleanupDialog";
            Text = "DynCleanupDialog";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
