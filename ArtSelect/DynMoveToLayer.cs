using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArtDataSet;

namespace ArtSelect
{
    /// <summary>
    /// Moves the selected shapes to the layer picked in its list. The list opens on the layer
    /// given (the one the select module's layer box shows) when the job has it.
    /// </summary>
    public class DynMoveToLayer : Form
    {
        private ArtTSDataBase theDataBase;
        private Label layerLabel;
        private ComboBox layerComboBox;
        private Button okButton;
        private Button cancelButton;

        public DynMoveToLayer(ArtTSDataBase db, string currentLayer)
        {
            InitializeComponent();
            theDataBase = db;
            foreach (string layer in DynSelectByLayer.LayerNames(db))
            {
                layerComboBox.Items.Add(layer);
            }
            // The select module's box shows layers upper case.
            foreach (string layer in layerComboBox.Items)
            {
                if (currentLayer != null && string.Compare(layer, currentLayer, true) == 0)
                {
                    layerComboBox.SelectedItem = layer;
                    break;
                }
            }
        }

        /// <summary>
        /// Moves the selection to the picked layer; a locked layer keeps the dialog open.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            string target = layerComboBox.SelectedItem as string;
            if (target == null)
            {
                return;
            }
            if (theDataBase.MoveEntitesToLayer(new List<Entity>(theDataBase.Selection), target, true))
            {
                theDataBase.OnSelectionChangedForLayerListComboBox();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void InitializeComponent()
        {
            this.layerLabel = new System.Windows.Forms.Label();
            this.layerComboBox = new System.Windows.Forms.ComboBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // layerLabel
            // 
            this.layerLabel.AutoSize = true;
            this.layerLabel.Location = new System.Drawing.Point(12, 15);
            this.layerLabel.Name = "layerLabel";
            this.layerLabel.Size = new System.Drawing.Size(80, 13);
            this.layerLabel.TabIndex = 0;
            this.layerLabel.Text = "Move to layer:";
            // 
            // layerComboBox
            // 
            this.layerComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.layerComboBox.Location = new System.Drawing.Point(100, 12);
            this.layerComboBox.Name = "layerComboBox";
            this.layerComboBox.Size = new System.Drawing.Size(172, 21);
            this.layerComboBox.TabIndex = 1;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(116, 48);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(197, 48);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            // 
            // DynMoveToLayer
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(284, 83);
            this.Controls.Add(this.layerLabel);
            this.Controls.Add(this.layerComboBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynMoveToLayer";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Move to Another Layer";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
