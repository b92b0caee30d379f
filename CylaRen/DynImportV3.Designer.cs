namespace CylaRen
{
    partial class DynImportV3
    {
        private System.ComponentModel.IContainer components = null;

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
            this.btnImport = new System.Windows.Forms.Button();
            this.btnMachDB = new System.Windows.Forms.Button();
            this.comboBoxMachDB = new System.Windows.Forms.TextBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelMachDB = new System.Windows.Forms.Label();
            this.cbToolBits = new System.Windows.Forms.CheckBox();
            this.cbOption1 = new System.Windows.Forms.CheckBox();
            this.rbMachinist = new System.Windows.Forms.RadioButton();
            this.rbStandard = new System.Windows.Forms.RadioButton();
            this.panelTools = new System.Windows.Forms.Panel();
            this.cbAccessories = new System.Windows.Forms.CheckBox();
            this.cbMotors = new System.Windows.Forms.CheckBox();
            this.cbOption2 = new System.Windows.Forms.CheckBox();
            this.cbSettings = new System.Windows.Forms.CheckBox();
            this.cbWorkCells = new System.Windows.Forms.CheckBox();
            this.cbAccButtons = new System.Windows.Forms.CheckBox();
            this.cbOption3 = new System.Windows.Forms.CheckBox();
            this.cbPendant = new System.Windows.Forms.CheckBox();
            this.cbOption4 = new System.Windows.Forms.CheckBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.btnToolDB = new System.Windows.Forms.Button();
            this.comboBoxToolDB = new System.Windows.Forms.TextBox();
            this.labelToolDB = new System.Windows.Forms.Label();
            this.panelTools.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnImport
            // 
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImport.Enabled = false;
            this.btnImport.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImport.Location = new System.Drawing.Point(12, 366);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(389, 46);
            this.btnImport.TabIndex = 0;
            this.btnImport.Text = "Import";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.Import);
            // 
            // btnMachDB
            // 
            this.btnMachDB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMachDB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnMachDB.Location = new System.Drawing.Point(335, 56);
            this.btnMachDB.Name = "btnMachDB";
            this.btnMachDB.Size = new System.Drawing.Size(66, 31);
            this.btnMachDB.TabIndex = 1;
            this.btnMachDB.Text = "Browse";
            this.btnMachDB.UseVisualStyleBackColor = true;
            this.btnMachDB.Click += new System.EventHandler(this.buttonDBSearch_Click);
            // 
            // comboBoxMachDB
            // 
            this.comboBoxMachDB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxMachDB.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxMachDB.Location = new System.Drawing.Point(12, 57);
            this.comboBoxMachDB.Name = "comboBoxMachDB";
            this.comboBoxMachDB.Size = new System.Drawing.Size(317, 30);
            this.comboBoxMachDB.TabIndex = 2;
            this.comboBoxMachDB.TextChanged += new System.EventHandler(this.comboBoxDB_TextChanged);
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.Location = new System.Drawing.Point(12, 9);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(273, 25);
            this.labelTitle.TabIndex = 3;
            this.labelTitle.Text = "Import Machine Database";
            // 
            // labelMachDB
            // 
            this.labelMachDB.AutoSize = true;
            this.labelMachDB.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMachDB.Location = new System.Drawing.Point(9, 36);
            this.labelMachDB.Name = "labelMachDB";
            this.labelMachDB.Size = new System.Drawing.Size(259, 18);
            this.labelMachDB.TabIndex = 3;
            this.labelMachDB.Text = "Machine database file (machsnap.mdb)";
            // 
            // cbToolBits
            // 
            this.cbToolBits.AutoSize = true;
            this.cbToolBits.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbToolBits.Location = new System.Drawing.Point(12, -1);
            this.cbToolBits.Name = "cbToolBits";
            this.cbToolBits.Size = new System.Drawing.Size(125, 24);
            this.cbToolBits.TabIndex = 4;
            this.cbToolBits.Text = "Tool Bits";
            this.cbToolBits.UseVisualStyleBackColor = true;
            this.cbToolBits.CheckedChanged += new System.EventHandler(this.cbToolBits_CheckedChanged);
            // 
            // cbOption1
            // 
            this.cbOption1.AutoSize = true;
            this.cbOption1.Enabled = false;
            this.cbOption1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbOption1.Location = new System.Drawing.Point(12, 303);
            this.cbOption1.Name = "cbOption1";
            this.cbOption1.Size = new System.Drawing.Size(147, 24);
            this.cbOption1.TabIndex = 4;
            this.cbOption1.Text = "Option 1";
            this.cbOption1.UseVisualStyleBackColor = true;
            // 
            // rbMachinist
            // 
            this.rbMachinist.AutoSize = true;
            this.rbMachinist.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbMachinist.Location = new System.Drawing.Point(143, -1);
            this.rbMachinist.Name = "rbMachinist";
            this.rbMachinist.Size = new System.Drawing.Size(122, 24);
            this.rbMachinist.TabIndex = 5;
            this.rbMachinist.Text = "Machinist";
            this.rbMachinist.UseVisualStyleBackColor = true;
            // 
            // rbStandard
            // 
            this.rbStandard.AutoSize = true;
            this.rbStandard.Checked = true;
            this.rbStandard.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbStandard.Location = new System.Drawing.Point(271, -1);
            this.rbStandard.Name = "rbStandard";
            this.rbStandard.Size = new System.Drawing.Size(108, 24);
            this.rbStandard.TabIndex = 5;
            this.rbStandard.TabStop = true;
            this.rbStandard.Text = "Standard";
            this.rbStandard.UseVisualStyleBackColor = true;
            // 
            // panelTools
            // 
            this.panelTools.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTools.Controls.Add(this.cbToolBits);
            this.panelTools.Controls.Add(this.rbStandard);
            this.panelTools.Controls.Add(this.rbMachinist);
            this.panelTools.Location = new System.Drawing.Point(0, 152);
            this.panelTools.Name = "panelTools";
            this.panelTools.Size = new System.Drawing.Size(411, 31);
            this.panelTools.TabIndex = 6;
            // 
            // cbAccessories
            // 
            this.cbAccessories.AutoSize = true;
            this.cbAccessories.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbAccessories.Location = new System.Drawing.Point(12, 183);
            this.cbAccessories.Name = "cbAccessories";
            this.cbAccessories.Size = new System.Drawing.Size(164, 24);
            this.cbAccessories.TabIndex = 4;
            this.cbAccessories.Text = "Accessories";
            this.cbAccessories.UseVisualStyleBackColor = true;
            // 
            // cbMotors
            // 
            this.cbMotors.AutoSize = true;
            this.cbMotors.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbMotors.Location = new System.Drawing.Point(12, 213);
            this.cbMotors.Name = "cbMotors";
            this.cbMotors.Size = new System.Drawing.Size(127, 24);
            this.cbMotors.TabIndex = 4;
            this.cbMotors.Text = "Motors";
            this.cbMotors.UseVisualStyleBackColor = true;
            // 
            // cbOption2
            // 
            this.cbOption2.AutoSize = true;
            this.cbOption2.Enabled = false;
            this.cbOption2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbOption2.Location = new System.Drawing.Point(12, 243);
            this.cbOption2.Name = "cbOption2";
            this.cbOption2.Size = new System.Drawing.Size(128, 24);
            this.cbOption2.TabIndex = 4;
            this.cbOption2.Text = "Option 2";
            this.cbOption2.UseVisualStyleBackColor = true;
            // 
            // cbSettings
            // 
            this.cbSettings.AutoSize = true;
            this.cbSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbSettings.Location = new System.Drawing.Point(12, 273);
            this.cbSettings.Name = "cbSettings";
            this.cbSettings.Size = new System.Drawing.Size(198, 24);
            this.cbSettings.TabIndex = 4;
            this.cbSettings.Text = "Settings";
            this.cbSettings.UseVisualStyleBackColor = true;
            // 
            // cbWorkCells
            // 
            this.cbWorkCells.AutoSize = true;
            this.cbWorkCells.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbWorkCells.Location = new System.Drawing.Point(12, 333);
            this.cbWorkCells.Name = "cbWorkCells";
            this.cbWorkCells.Size = new System.Drawing.Size(112, 24);
            this.cbWorkCells.TabIndex = 4;
            this.cbWorkCells.Text = "Work Cells";
            this.cbWorkCells.UseVisualStyleBackColor = true;
            // 
            // cbAccButtons
            // 
            this.cbAccButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAccButtons.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbAccButtons.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbAccButtons.Location = new System.Drawing.Point(223, 183);
            this.cbAccButtons.Name = "cbAccButtons";
            this.cbAccButtons.Size = new System.Drawing.Size(178, 24);
            this.cbAccButtons.TabIndex = 4;
            this.cbAccButtons.Text = "Accessory Buttons";
            this.cbAccButtons.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbAccButtons.UseVisualStyleBackColor = true;
            // 
            // cbOption3
            // 
            this.cbOption3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOption3.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbOption3.Enabled = false;
            this.cbOption3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbOption3.Location = new System.Drawing.Point(223, 213);
            this.cbOption3.Name = "cbOption3";
            this.cbOption3.Size = new System.Drawing.Size(178, 24);
            this.cbOption3.TabIndex = 4;
            this.cbOption3.Text = "Option 3";
            this.cbOption3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbOption3.UseVisualStyleBackColor = true;
            // 
            // cbPendant
            // 
            this.cbPendant.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbPendant.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbPendant.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbPendant.Location = new System.Drawing.Point(223, 243);
            this.cbPendant.Name = "cbPendant";
            this.cbPendant.Size = new System.Drawing.Size(178, 24);
            this.cbPendant.TabIndex = 4;
            this.cbPendant.Text = "Pendant Users";
            this.cbPendant.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbPendant.UseVisualStyleBackColor = true;
            this.cbPendant.CheckedChanged += new System.EventHandler(this.tbMachDB_TextChanged);
            // 
            // cbOption4
            // 
            this.cbOption4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOption4.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbOption4.Enabled = false;
            this.cbOption4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbOption4.Location = new System.Drawing.Point(223, 273);
            this.cbOption4.Name = "cbOption4";
            this.cbOption4.Size = new System.Drawing.Size(178, 24);
            this.cbOption4.TabIndex = 4;
            this.cbOption4.Text = "Option 4";
            this.cbOption4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbOption4.UseVisualStyleBackColor = true;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "Access database (*.mdb)|*.mdb";
            // 
            // btnToolDB
            // 
            this.btnToolDB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnToolDB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnToolDB.Location = new System.Drawing.Point(335, 110);
            this.btnToolDB.Name = "btnToolDB";
            this.btnToolDB.Size = new System.Drawing.Size(66, 31);
            this.btnToolDB.TabIndex = 1;
            this.btnToolDB.Text = "Browse";
            this.btnToolDB.UseVisualStyleBackColor = true;
            this.btnToolDB.Click += new System.EventHandler(this.buttonDBSearch_Click);
            // 
            // comboBoxToolDB
            // 
            this.comboBoxToolDB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxToolDB.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxToolDB.Location = new System.Drawing.Point(12, 111);
            this.comboBoxToolDB.Name = "comboBoxToolDB";
            this.comboBoxToolDB.Size = new System.Drawing.Size(317, 30);
            this.comboBoxToolDB.TabIndex = 2;
            this.comboBoxToolDB.TextChanged += new System.EventHandler(this.comboBoxDB_TextChanged);
            // 
            // labelToolDB
            // 
            this.labelToolDB.AutoSize = true;
            this.labelToolDB.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelToolDB.Location = new System.Drawing.Point(9, 90);
            this.labelToolDB.Name = "labelToolDB";
            this.labelToolDB.Size = new System.Drawing.Size(241, 18);
            this.labelToolDB.TabIndex = 3;
            this.labelToolDB.Text = "Tool database file (toolbit.mdb)";
            // 
            // DynImportV3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(413, 424);
            this.Controls.Add(this.panelTools);
            this.Controls.Add(this.cbAccessories);
            this.Controls.Add(this.cbSettings);
            this.Controls.Add(this.cbOption2);
            this.Controls.Add(this.cbMotors);
            this.Controls.Add(this.cbOption4);
            this.Controls.Add(this.cbPendant);
            this.Controls.Add(this.cbOption3);
            this.Controls.Add(this.cbAccButtons);
            this.Controls.Add(this.cbWorkCells);
            this.Controls.Add(this.cbOption1);
            this.Controls.Add(this.labelToolDB);
            this.Controls.Add(this.labelMachDB);
            this.Controls.Add(this.comboBoxToolDB);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.btnToolDB);
            this.Controls.Add(this.comboBoxMachDB);
            this.Controls.Add(this.btnMachDB);
            this.Controls.Add(this.btnImport);
            this.MinimumSize = new System.Drawing.Size(429, 409);
            this.Name = "DynImportV3";
            this.Text = "Import Machine Database";
            this.Load += new System.EventHandler(this.DynImportV3_Load);
            this.panelTools.ResumeLayout(false);
            this.panelTools.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnMachDB;
        private System.Windows.Forms.TextBox comboBoxMachDB;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelMachDB;
        private System.Windows.Forms.CheckBox cbToolBits;
        private System.Windows.Forms.CheckBox cbOption1;
        private System.Windows.Forms.RadioButton rbMachinist;
        private System.Windows.Forms.RadioButton rbStandard;
        private System.Windows.Forms.Panel panelTools;
        private System.Windows.Forms.CheckBox cbAccessories;
        private System.Windows.Forms.CheckBox cbMotors;
        private System.Windows.Forms.CheckBox cbOption2;
        private System.Windows.Forms.CheckBox cbSettings;
        private System.Windows.Forms.CheckBox cbWorkCells;
        private System.Windows.Forms.CheckBox cbAccButtons;
        private System.Windows.Forms.CheckBox cbOption3;
        private System.Windows.Forms.CheckBox cbPendant;
        private System.Windows.Forms.CheckBox cbOption4;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button btnToolDB;
        private System.Windows.Forms.TextBox comboBoxToolDB;
        private System.Windows.Forms.Label labelToolDB;
    }
}
