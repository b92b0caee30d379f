using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArtDataSet;
using SettingsData;

namespace ArtSelect
{
    /// <summary>
    /// Deletes the worksheet picked in its list together with its shapes. Sheet 1 is not offered;
    /// the list opens on the current sheet. When the current sheet goes, the worksheet manager
    /// makes the nearest one current.
    /// </summary>
    public class DynDeleteSheet : Form
    {
        private ArtTSDataBase theDataBase;
        private List<int> sheetNumbers = new List<int>();
        private Label sheetLabel;
        private ComboBox sheetComboBox;
        private Button okButton;
        private Button cancelButton;

        public DynDeleteSheet(ArtTSDataBase db)
        {
            InitializeComponent();
            theDataBase = db;
            foreach (KeyValuePair<int, string> sheet in Globals.GetWorkSheetEntries())
            {
                if (sheet.Key == 1)
                    continue;
                sheetNumbers.Add(sheet.Key);
                sheetComboBox.Items.Add(sheet.Value);
                if (sheet.Key == Globals.WorkSheet)
                    sheetComboBox.SelectedIndex = sheetComboBox.Items.Count - 1;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (sheetComboBox.SelectedIndex < 0)
            {
                return;
            }
            int sheetNumber = sheetNumbers[sheetComboBox.SelectedIndex];

            // The shapes are copied out first, so deleting them does not change the sequence
            // being walked.
            List<Entity> toRemove = new List<Entity>(theDataBase.EntitiesOnSheetNumber(sheetNumber));
            theDataBase.EnableMutipleUndo();
            foreach (Entity entity in toRemove)
            {
                theDataBase.Delete(entity);
            }
            theDataBase.DisableMutipleUndo();
            Globals.WorksheetManager.DeleteWorkSheet(sheetNumber);

            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.sheetLabel = new System.Windows.Forms.Label();
            this.sheetComboBox = new System.Windows.Forms.ComboBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // sheetLabel
            // 
            this.sheetLabel.AutoSize = true;
            this.sheetLabel.Location = new System.Drawing.Point(12, 15);
            this.sheetLabel.Name = "sheetLabel";
            this.sheetLabel.Size = new System.Drawing.Size(160, 13);
            this.sheetLabel.TabIndex = 0;
            this.sheetLabel.Text = "Delete the sheet and its shapes:";
            // 
            // sheetComboBox
            // 
            this.sheetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sheetComboBox.Location = new System.Drawing.Point(12, 34);
            this.sheetComboBox.Name = "sheetComboBox";
            this.sheetComboBox.Size = new System.Drawing.Size(260, 21);
            this.sheetComboBox.TabIndex = 1;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(116, 68);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "Delete";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(197, 68);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            // 
            // DynDeleteSheet
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(284, 103);
            this.Controls.Add(this.sheetLabel);
            this.Controls.Add(this.sheetComboBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynDeleteSheet";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Delete Sheet";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
