using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArtDataSet;
using SettingsData;

namespace ArtSelect
{
    /// <summary>
    /// Lists the job's layers with a tick box each; after OK, SelectedLayers holds the ticked
    /// ones in list order.
    /// </summary>
    public class DynSelectByLayer : Form
    {
        private CheckedListBox layerList;
        private Button okButton;
        private Button cancelButton;

        public DynSelectByLayer(ArtTSDataBase db)
        {
            InitializeComponent();
            foreach (string layer in LayerNames(db))
            {
                layerList.Items.Add(layer);
            }
        }

        /// <summary>The ticked layers.</summary>
        public IEnumerable<string> SelectedLayers
        {
            get
            {
                List<string> layers = new List<string>();
                foreach (object item in layerList.CheckedItems)
                {
                    layers.Add((string)item);
                }
                return layers;
            }
        }

        /// <summary>
        /// The layer names the select module's layer box shows: those of the layer library while
        /// the automatic processing module is loaded, else the job's layers, each once.
        /// </summary>
        internal static List<string> LayerNames(ArtTSDataBase db)
        {
            List<string> names = new List<string>();
            if (Globals.IsATPLoaded)
            {
                foreach (Layer l in db.LayersLibrary.DataSetGetLayers())
                {
                    if (l.Name.Length > 0 && !names.Contains(l.Name))
                        names.Add(l.Name);
                }
            }
            else
            {
                foreach (string layer in db.LayerSet.Keys)
                {
                    if (layer.Length > 0 && !names.Contains(layer))
                        names.Add(layer);
                }
            }
            return names;
        }

        private void InitializeComponent()
        {
            this.layerList = new System.Windows.Forms.CheckedListBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // layerList
            // 
            this.layerList.CheckOnClick = true;
            this.layerList.Location = new System.Drawing.Point(12, 12);
            this.layerList.Name = "layerList";
            this.layerList.Size = new System.Drawing.Size(260, 214);
            this.layerList.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(116, 236);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(197, 236);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            // 
            // DynSelectByLayer
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(284, 271);
            this.Controls.Add(this.layerList);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynSelectByLayer";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select By Layer";
            this.ResumeLayout(false);
        }
    }
}
