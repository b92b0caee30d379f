using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ArtDataSet;
using CaldaRen;
using ArtControlLibrary;
using SettingsData;

namespace ArtSelect
{
    public partial class DynLayerManager
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmExit = new System.Windows.Forms.Button();
            this.cmCancel = new System.Windows.Forms.Button();
            this.gbToolbar = new System.Windows.Forms.GroupBox();
            this.chkIsATP = new System.Windows.Forms.CheckBox();
            this.chkInvert = new System.Windows.Forms.CheckBox();
            this.butImport = new System.Windows.Forms.Button();
            this.butExport = new System.Windows.Forms.Button();
            this.cbBindJob = new System.Windows.Forms.CheckBox();
            this.cbAllLayersDef = new System.Windows.Forms.CheckBox();
            this.cbAllJobsDef = new System.Windows.Forms.Button();
            this.cbAllLayersImp = new System.Windows.Forms.Button();
            this.DataGridView_Dock_Style_Layer = new ArtControlLibrary.GroupDataGridView();
            this.gmlmboxTempMap = new System.Windows.Forms.BindingSource(this.components);
            this.gmlmboxLayerManager = new System.Windows.Forms.BindingSource(this.components);
            this.exButMakeCurrent = new System.Windows.Forms.Button();
            this.ctMgrNon = new System.Windows.Forms.TabControl();
            this.tpMgrJob = new System.Windows.Forms.TabPage();
            this.tpMgrLayer = new System.Windows.Forms.TabPage();
            this.tabPageATP = new System.Windows.Forms.TabPage();
            this.exButRflush = new System.Windows.Forms.Button();
            this.exButUpdate = new System.Windows.Forms.Button();
            this.ttLayers = new System.Windows.Forms.ToolTip(this.components);
            this.bsTemplateMap = new System.Windows.Forms.BindingSource(this.components);
            this.dgvColLayerName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvColLayerMaterial = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dgvColLayerThickness = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dgvColTemplateMap = new ArtControlLibrary.DataGridViewComboBoxCustomColumn();
            this.dgvColVisible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgvColLocked = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgvColImport = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgvColHierarchy = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgvColInvertShape = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.gbToolbar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridView_Dock_Style_Layer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gmlmboxTempMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gmlmboxLayerManager)).BeginInit();
            this.ctMgrNon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsTemplateMap)).BeginInit();
            this.SuspendLayout();
            // 
            // cmExit
            // 
            this.cmExit.DialogResult = DialogResult.OK;
            this.cmExit.Location = new System.Drawing.Point(457, 373);
            this.cmExit.Name = "cmExit";
            this.cmExit.Size = new System.Drawing.Size(75, 23);
            this.cmExit.TabIndex = 1;
            this.cmExit.Text = "E&xit";
            this.cmExit.UseVisualStyleBackColor = true;
            this.cmExit.Click += new System.EventHandler(this.cmExit_Click);
            // 
            // cmCancel
            // 
            this.cmCancel.CausesValidation = false;
            this.cmCancel.DialogResult = DialogResult.Cancel;
            this.cmCancel.Location = new System.Drawing.Point(538, 373);
            this.cmCancel.Name = "cmCancel";
            this.cmCancel.Size = new System.Drawing.Size(75, 23);
            this.cmCancel.TabIndex = 2;
            this.cmCancel.Text = "Cancel";
            this.cmCancel.UseVisualStyleBackColor = true;
            this.cmCancel.Click += new System.EventHandler(this.cmCancel_Click);
            // 
            // gbToolbar
            // 
            this.gbToolbar.Controls.Add(this.chkIsATP);
            this.gbToolbar.Controls.Add(this.chkInvert);
            this.gbToolbar.Controls.Add(this.butImport);
            this.gbToolbar.Controls.Add(this.butExport);
            this.gbToolbar.Controls.Add(this.cbBindJob);
            this.gbToolbar.Controls.Add(this.cbAllLayersDef);
            this.gbToolbar.Controls.Add(this.cbAllJobsDef);
            this.gbToolbar.Controls.Add(this.cbAllLayersImp);
            this.gbToolbar.Controls.Add(this.DataGridView_Dock_Style_Layer);
            this.gbToolbar.Controls.Add(this.exButMakeCurrent);
            this.gbToolbar.Controls.Add(this.ctMgrNon);
            this.gbToolbar.Controls.Add(this.exButRflush);
            this.gbToolbar.Controls.Add(this.exButUpdate);
            this.gbToolbar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbToolbar.Location = new System.Drawing.Point(12, 12);
            this.gbToolbar.Name = "gbToolbar";
            this.gbToolbar.Size = new System.Drawing.Size(1098, 355);
            this.gbToolbar.TabIndex = 0;
            this.gbToolbar.TabStop = false;
            // 
            // chkIsATP
            // 
            this.chkIsATP.AutoSize = true;
            this.chkIsATP.Location = new System.Drawing.Point(492, 20);
            this.chkIsATP.Name = "chkIsATP";
            this.chkIsATP.Size = new System.Drawing.Size(36, 17);
            this.chkIsATP.TabIndex = 12;
            this.chkIsATP.Text = "On";
            this.chkIsATP.UseVisualStyleBackColor = true;
            this.chkIsATP.CheckedChanged += new System.EventHandler(this.chkIsATP_CheckedChanged);
            // 
            // chkInvert
            // 
            this.chkInvert.AutoSize = true;
            this.chkInvert.Location = new System.Drawing.Point(358, 18);
            this.chkInvert.Name = "chkInvert";
            this.chkInvert.Size = new System.Drawing.Size(36, 17);
            this.chkInvert.TabIndex = 11;
            this.chkInvert.Text = "On";
            this.chkInvert.UseVisualStyleBackColor = true;
            this.chkInvert.CheckedChanged += new System.EventHandler(this.chkInvert_CheckedChanged);
            // 
            // butImport
            // 
            this.butImport.Location = new System.Drawing.Point(1006, 97);
            this.butImport.Name = "butImport";
            this.butImport.Size = new System.Drawing.Size(75, 42);
            this.butImport.TabIndex = 10;
            this.butImport.Text = "Import...";
            this.butImport.UseVisualStyleBackColor = true;
            this.butImport.Click += new System.EventHandler(this.butImport_Click);
            // 
            // butExport
            // 
            this.butExport.Location = new System.Drawing.Point(1006, 49);
            this.butExport.Name = "butExport";
            this.butExport.Size = new System.Drawing.Size(75, 42);
            this.butExport.TabIndex = 9;
            this.butExport.Text = "Export...";
            this.butExport.UseVisualStyleBackColor = true;
            this.butExport.Click += new System.EventHandler(this.butExport_Click);
            // 
            // cbBindJob
            // 
            this.cbBindJob.Location = new System.Drawing.Point(924, 300);
            this.cbBindJob.Name = "cbBindJob";
            this.cbBindJob.Size = new System.Drawing.Size(110, 49);
            this.cbBindJob.TabIndex = 8;
            this.cbBindJob.Text = "Job Specific Layers";
            this.cbBindJob.UseVisualStyleBackColor = true;
            this.cbBindJob.CheckedChanged += new System.EventHandler(this.cbAllJobsDef_CheckedChanged);
            // 
            // cbAllLayersDef
            // 
            this.cbAllLayersDef.Location = new System.Drawing.Point(244, 10);
            this.cbAllLayersDef.Name = "cbAllLayersDef";
            this.cbAllLayersDef.Size = new System.Drawing.Size(108, 32);
            this.cbAllLayersDef.TabIndex = 1;
            this.cbAllLayersDef.Text = "Show All Layers";
            this.cbAllLayersDef.UseVisualStyleBackColor = true;
            // 
            // cbAllJobsDef
            // 
            this.cbAllJobsDef.Location = new System.Drawing.Point(924, 241);
            this.cbAllJobsDef.Name = "cbAllJobsDef";
            this.cbAllJobsDef.Size = new System.Drawing.Size(75, 55);
            this.cbAllJobsDef.TabIndex = 7;
            this.cbAllJobsDef.Text = "&Reset Job Filter";
            this.cbAllJobsDef.UseVisualStyleBackColor = true;
            this.cbAllJobsDef.Click += new System.EventHandler(this.dataGridView_ColumnSelectionChanged);
            // 
            // cbAllLayersImp
            // 
            this.cbAllLayersImp.Location = new System.Drawing.Point(924, 193);
            this.cbAllLayersImp.Name = "cbAllLayersImp";
            this.cbAllLayersImp.Size = new System.Drawing.Size(75, 42);
            this.cbAllLayersImp.TabIndex = 6;
            this.cbAllLayersImp.Text = "R&eset Filter";
            this.cbAllLayersImp.UseVisualStyleBackColor = true;
            this.cbAllLayersImp.Click += new System.EventHandler(this.cmExecute_Click);
            // 
            // dataGridViewDockStyleLayer
            // 
            this.DataGridView_Dock_Style_Layer.AllowUserToResizeRows = false;
            this.DataGridView_Dock_Style_Layer.AutoGenerateColumns = false;
            this.DataGridView_Dock_Style_Layer.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridView_Dock_Style_Layer.Columns.AddRange(new DataGridViewColumn[] {
            this.dgvColLayerName,
            this.dgvColLayerMaterial,
            this.dgvColLayerThickness,
            this.dgvColTemplateMap,
            this.dgvColVisible,
            this.dgvColLocked,
            this.dgvColImport,
            this.dgvColHierarchy,
            this.dgvColInvertShape});
            this.DataGridView_Dock_Style_Layer.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.DataGridView_Dock_Style_Layer.GroupedView = false;
            this.DataGridView_Dock_Style_Layer.Location = new System.Drawing.Point(5, 46);
            this.DataGridView_Dock_Style_Layer.Margin = new System.Windows.Forms.Padding(1);
            this.DataGridView_Dock_Style_Layer.Name = "dgLayerManager";
            this.DataGridView_Dock_Style_Layer.RowsToGroup = new int[] {0};
            this.DataGridView_Dock_Style_Layer.Size = new System.Drawing.Size(915, 303);
            this.DataGridView_Dock_Style_Layer.TabIndex = 2;
            this.DataGridView_Dock_Style_Layer.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellClick);
            this.DataGridView_Dock_Style_Layer.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellContentClick);
            this.DataGridView_Dock_Style_Layer.CellErrorTextNeeded += new System.Windows.Forms.DataGridViewCellErrorTextNeededEventHandler(this.dataGridView_CellErrorTextNeeded);
            this.DataGridView_Dock_Style_Layer.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView_CellFormatting);
            this.DataGridView_Dock_Style_Layer.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellLeave);
            this.DataGridView_Dock_Style_Layer.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellValidated);
            this.DataGridView_Dock_Style_Layer.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridView_CellValidating);
            this.DataGridView_Dock_Style_Layer.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView_DataError);
            this.DataGridView_Dock_Style_Layer.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridView_EditingControlShowing);
            this.DataGridView_Dock_Style_Layer.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dataGridView_RowPostPaint);
            this.DataGridView_Dock_Style_Layer.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dataGridView_RowsAdded);
            this.DataGridView_Dock_Style_Layer.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dataGridView_RowsRemoved);
            this.DataGridView_Dock_Style_Layer.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_RowValidated);
            this.DataGridView_Dock_Style_Layer.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView_RowValidating);
            this.DataGridView_Dock_Style_Layer.KeyDown += new KeyEventHandler(this.DataGridView_Dock_Style_Layer_KeyDown);
            // 
            // gmlmboxTempMap
            //
            this.gmlmboxTempMap.AllowNew = true;
            this.gmlmboxTempMap.DataSource = typeof(ArtControlLibrary.TemplateMapItemWithStyle);
            this.gmlmboxTempMap.Filter = string.Empty;
            this.gmlmboxTempMap.Sort = "";
            this.gmlmboxTempMap.AddingNew += new AddingNewEventHandler(this.gmlmboxTempMap_AddingNew);
            //
            // gmlmboxLayerManager
            //
            this.gmlmboxLayerManager.AllowNew = true;
            this.gmlmboxLayerManager.DataSource = typeof(ArtDataSet.Layer);
            this.gmlmboxLayerManager.AddingNew += new AddingNewEventHandler(this.addModifyItem_AddingNew);
            // 
            // exButMakeCurrent
            // 
            this.exButMakeCurrent.Location = new System.Drawing.Point(924, 145);
            this.exButMakeCurrent.Name = "exButMakeCurrent";
            this.exButMakeCurrent.Size = new System.Drawing.Size(75, 42);
            this.exButMakeCurrent.TabIndex = 5;
            this.exButMakeCurrent.Text = "Re&move";
            this.exButMakeCurrent.UseVisualStyleBackColor = true;
            this.exButMakeCurrent.Click += new System.EventHandler(this.exButMakeCurrent_Click);
            // 
            // ctMgrNon
            // 
            this.ctMgrNon.Controls.Add(this.tpMgrJob);
            this.ctMgrNon.Controls.Add(this.tpMgrLayer);
            this.ctMgrNon.Controls.Add(this.tabPageATP);
            this.ctMgrNon.Location = new System.Drawing.Point(5, 20);
            this.ctMgrNon.Name = "ctMgrNon";
            this.ctMgrNon.SelectedIndex = 0;
            this.ctMgrNon.Size = new System.Drawing.Size(233, 22);
            this.ctMgrNon.TabIndex = 0;
            this.ctMgrNon.SelectedIndexChanged += new System.EventHandler(this.tabMgrNon_SelectedIndexChanged);
            // 
            // tpMgrJob
            // 
            this.tpMgrJob.Location = new System.Drawing.Point(4, 22);
            this.tpMgrJob.Name = "tpMgrJob";
            this.tpMgrJob.Size = new System.Drawing.Size(225, 0);
            this.tpMgrJob.TabIndex = 2;
            this.tpMgrJob.Text = "Job Layers";
            this.tpMgrJob.UseVisualStyleBackColor = true;
            // 
            // tpMgrLayer
            // 
            this.tpMgrLayer.Location = new System.Drawing.Point(4, 22);
            this.tpMgrLayer.Name = "tpMgrLayer";
            this.tpMgrLayer.Padding = new System.Windows.Forms.Padding(3);
            this.tpMgrLayer.Size = new System.Drawing.Size(225, 0);
            this.tpMgrLayer.TabIndex = 0;
            this.tpMgrLayer.Text = "Non-ATP Layer";
            this.tpMgrLayer.UseVisualStyleBackColor = true;
            // 
            // tabPageATP
            // 
            this.tabPageATP.Location = new System.Drawing.Point(4, 22);
            this.tabPageATP.Name = "tabPageATP";
            this.tabPageATP.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageATP.Size = new System.Drawing.Size(225, 0);
            this.tabPageATP.TabIndex = 1;
            this.tabPageATP.Text = "ATP Layer";
            this.tabPageATP.UseVisualStyleBackColor = true;
            // 
            // exButRflush
            // 
            this.exButRflush.Location = new System.Drawing.Point(924, 49);
            this.exButRflush.Name = "exButNew";
            this.exButRflush.Size = new System.Drawing.Size(75, 42);
            this.exButRflush.TabIndex = 3;
            this.exButRflush.Text = "&New";
            this.exButRflush.UseVisualStyleBackColor = true;
            this.exButRflush.Click += new System.EventHandler(this.exButNew_Click);
            // 
            // exButUpdate
            // 
            this.exButUpdate.CausesValidation = false;
            this.exButUpdate.Location = new System.Drawing.Point(924, 97);
            this.exButUpdate.Name = "exButUpdate";
            this.exButUpdate.Size = new System.Drawing.Size(75, 42);
            this.exButUpdate.TabIndex = 4;
            this.exButUpdate.Text = "&Cancel";
            this.exButUpdate.UseVisualStyleBackColor = true;
            this.exButUpdate.Click += new System.EventHandler(this.cmRemove_Click);
            // 
            // ttLayers
            // 
            this.ttLayers.ToolTipIcon = ToolTipIcon.Error;
            // 
            // bsTemplateMap
            // 
            this.bsTemplateMap.AllowNew = true;
            this.bsTemplateMap.DataSource = typeof(ArtControlLibrary.TemplateMapItemWithStyle);
            this.bsTemplateMap.Filter = string.Empty;
            this.bsTemplateMap.Sort = "";
            this.bsTemplateMap.AddingNew += new AddingNewEventHandler(this.gmlmboxTempMap_AddingNew);
            // 
            // dgvColLayerName
            // 
            this.dgvColLayerName.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.dgvColLayerName.DataPropertyName = "Name";
            this.dgvColLayerName.HeaderText = "Layer Name";
            this.dgvColLayerName.Name = "dgvColLayerName";
            this.dgvColLayerName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvColLayerName.ToolTipText = "The name of the layer";
            this.dgvColLayerName.Width = 89;
            // 
            // dgvColLayerMaterial
            // 
            this.dgvColLayerMaterial.DataPropertyName = "Material";
            this.dgvColLayerMaterial.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.dgvColLayerMaterial.HeaderText = "Material";
            this.dgvColLayerMaterial.Name = "dgvColLayerMaterial";
            this.dgvColLayerMaterial.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvColLayerMaterial.ToolTipText = "The Layer's material";
            this.dgvColLayerMaterial.Width = 50;
            // 
            // dgvColLayerThickness
            // 
            this.dgvColLayerThickness.DataPropertyName = "Thickness";
            this.dgvColLayerThickness.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.dgvColLayerThickness.HeaderText = "Thickness";
            this.dgvColLayerThickness.Name = "dgvColLayerThickness";
            this.dgvColLayerThickness.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvColLayerThickness.ToolTipText = "The Layer's thickness";
            this.dgvColLayerThickness.Width = 62;
            // 
            // dgvColTemplateMap
            //
            this.dgvColTemplateMap.DataPropertyName = "ToolpathingTemplate";
            this.dgvColTemplateMap.DataSource = this.gmlmboxTempMap;
            this.dgvColTemplateMap.DisplayMember = "Name";
            this.dgvColTemplateMap.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.dgvColTemplateMap.HeaderText = "ToolpathingTemplate";
            this.dgvColTemplateMap.Name = "dgvColTemplateMap";
            this.dgvColTemplateMap.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvColTemplateMap.ToolTipText = "The toolpathing template to use for the layer";
            this.dgvColTemplateMap.ValueMember = "Name";
            this.dgvColTemplateMap.Width = 113;
            // 
            // dgvColVisible
            // 
            this.dgvColVisible.DataPropertyName = "Visible";
            this.dgvColVisible.HeaderText = "Show";
            this.dgvColVisible.Name = "dgvColVisible";
            this.dgvColVisible.ToolTipText = "Is Layer Visible On Screen";
            this.dgvColVisible.Width = 72;
            // 
            // dgvColLocked
            // 
            this.dgvColLocked.DataPropertyName = "Locked";
            this.dgvColLocked.HeaderText = "Locked";
            this.dgvColLocked.Name = "dgvColLocked";
            this.dgvColLocked.ToolTipText = "Is Layer Locked";
            this.dgvColLocked.Width = 78;
            // 
            // dgvColImport
            // 
            this.dgvColImport.DataPropertyName = "Import";
            this.dgvColImport.HeaderText = "Import";
            this.dgvColImport.Name = "dgvColImport";
            this.dgvColImport.ToolTipText = "If checked - Artwork will be created";
            this.dgvColImport.Width = 71;
            // 
            // dgvColHierarchy
            // 
            this.dgvColHierarchy.DataPropertyName = "Hierarchy";
            this.dgvColHierarchy.HeaderText = "Hierarchical";
            this.dgvColHierarchy.Name = "dgvColHierarchy";
            this.dgvColHierarchy.ToolTipText = "If checked - artwork will be calculated according the the artwork hierarchy";
            this.dgvColHierarchy.Width = 83;
            // 
            // dgvColInvertShape
            // 
            this.dgvColInvertShape.DataPropertyName = "InvertShapes";
            this.dgvColInvertShape.HeaderText = "Invert";
            this.dgvColInvertShape.Name = "dgvColInvertShape";
            this.dgvColInvertShape.ToolTipText = "If checked - artwork will be created for the space with in the border";
            this.dgvColInvertShape.Width = 97;
            // 
            // DynLayerManager
            // 
            this.AcceptButton = this.cmExit;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.CancelButton = this.cmCancel;
            this.ClientSize = new System.Drawing.Size(1122, 408);
            this.ControlBox = false;
            this.Controls.Add(this.gbToolbar);
            this.Controls.Add(this.cmCancel);
            this.Controls.Add(this.cmExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "dynLayerManager";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Layers Manager";
            this.Load += new System.EventHandler(this.dynLayerManager_Load);
            this.HelpRequested += new HelpEventHandler(dynLayerManager_HelpRequested);
            this.gbToolbar.ResumeLayout(false);
            this.gbToolbar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridView_Dock_Style_Layer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gmlmboxTempMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gmlmboxLayerManager)).EndInit();
            this.ctMgrNon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bsTemplateMap)).EndInit();
            this.ResumeLayout(false);
        }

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

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button cmExit;
        private System.Windows.Forms.Button cmCancel;
        private System.Windows.Forms.GroupBox gbToolbar;
        private System.Windows.Forms.TabControl ctMgrNon;
        private System.Windows.Forms.TabPage tpMgrLayer;
        private System.Windows.Forms.TabPage tpMgrJob;
        private System.Windows.Forms.TabPage tabPageATP;
        private System.Windows.Forms.Button exButMakeCurrent;
        private GroupDataGridView DataGridView_Dock_Style_Layer;
        private System.Windows.Forms.Button exButRflush;
        private System.Windows.Forms.Button exButUpdate;
        private ToolTip ttLayers;
        private BindingSource gmlmboxLayerManager;
        private BindingSource bsTemplateMap;
        private BindingSource gmlmboxTempMap;
        private Button cbAllJobsDef;
        private Button cbAllLayersImp;
        private CheckBox cbAllLayersDef;
        private CheckBox cbBindJob;
        private Button butExport;
        private Button butImport;
        private DataGridViewTextBoxColumn dgvColLayerName;
        private DataGridViewComboBoxColumn dgvColLayerMaterial;
        private DataGridViewComboBoxColumn dgvColLayerThickness;
        private DataGridViewComboBoxCustomColumn dgvColTemplateMap;
        private DataGridViewCheckBoxColumn dgvColVisible;
        private DataGridViewCheckBoxColumn dgvColLocked;
        private DataGridViewCheckBoxColumn dgvColImport;
        private DataGridViewCheckBoxColumn dgvColHierarchy;
        private DataGridViewCheckBoxColumn dgvColInvertShape;
        private CheckBox chkInvert;
        private CheckBox chkIsATP;
    }
}
