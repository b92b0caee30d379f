using System;
using System.Threading;
using System.Windows.Forms;
using SettingsData;
using ArtDataSet;

namespace ArtSelect
{
    partial class FormSelect
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSelect));
            this.toolStripCenter = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonMarquee = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonSelectAll = new ArtControlLibrary.ToolStripButtonEx();
            this.InverseSelect = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonSelection = new ArtControlLibrary.ToolStripButtonEx();
            this.encapsulatingToolStrip = new System.Windows.Forms.ToolStrip();
            this.buttonSelect = new ArtControlLibrary.ToolStripButtonEx();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorSC1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemCancelSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSelectByLayer = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorSC3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemInvertSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.shapesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addSheetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeSheetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorSC2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectByDynamicLayerManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripSeparatorSC4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemSelComList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSheetNumberBTN = new System.Windows.Forms.ToolStripMenuItem();
            this.moveShapesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorSC5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemNegateShapes = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripEnd = new System.Windows.Forms.ToolStrip();
            this.selMulti = new System.Windows.Forms.ToolStripButton();
            this.comboBoxSheetNumber = new System.Windows.Forms.ToolStripComboBox();
            this.tsbAddSheet = new ArtControlLibrary.ToolStripButtonEx();
            this.tsbDeleteSheet = new ArtControlLibrary.ToolStripButtonEx();
            this.tsbRotCCW = new ArtControlLibrary.ToolStripButtonEx();
            this.tsbRotCW = new ArtControlLibrary.ToolStripButtonEx();
            this.secondToolStrip = new System.Windows.Forms.ToolStrip();
            this.layerMgrStrip = new ArtControlLibrary.ToolStripButtonEx();
            this.comboBoxSelectedLayers = new System.Windows.Forms.ToolStripComboBox();
            this.ribbon1 = new Qios.DevSuite.Components.Ribbon.QRibbon();
            this.page1 = new Qios.DevSuite.Components.Ribbon.QRibbonPage();
            this.panel1 = new Qios.DevSuite.Components.Ribbon.QRibbonPanel();
            this.itemSelect = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.itemGroupSelectMethod = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
            this.itemSelectByLayer = new Qios.DevSuite.Components.QCompositeMenuItem();
            this.itemCancelSelect = new Qios.DevSuite.Components.QCompositeMenuItem();
            this.itemSelectAll = new Qios.DevSuite.Components.QCompositeMenuItem();
            this.page2 = new Qios.DevSuite.Components.Ribbon.QRibbonPage();
            this.panel2 = new Qios.DevSuite.Components.Ribbon.QRibbonPanel();
            this.itemLayerManager = new Qios.DevSuite.Components.QCompositeMenuItem();
            this.selectMultipleToolStrip = new System.Windows.Forms.ToolStrip();
            this.selectMultipleButton = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripCenter.SuspendLayout();
            this.encapsulatingToolStrip.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.toolStripEnd.SuspendLayout();
            this.secondToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon1)).BeginInit();
            this.ribbon1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.page1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.page2)).BeginInit();
            this.selectMultipleToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripCenter
            // 
            this.toolStripCenter.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.toolStripCenter.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripCenter.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonMarquee,
            this.toolStripButtonSelectAll,
            this.InverseSelect,
            this.toolStripButtonSelection});
            this.toolStripCenter.Location = new System.Drawing.Point(41, 24);
            this.toolStripCenter.Name = "toolStripCenter";
            this.toolStripCenter.Size = new System.Drawing.Size(135, 25);
            this.toolStripCenter.TabIndex = 29;
            this.toolStripCenter.Text = "toolStrip2";
            // 
            // toolStripButtonMarquee
            // 
            this.toolStripButtonMarquee.AutoRepeatDelay = 0;
            this.toolStripButtonMarquee.AutoRepeatInterval = 0;
            this.toolStripButtonMarquee.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonMarquee.IconSize = new System.Drawing.Size(0, 0);
            this.toolStripButtonMarquee.ImageLarge = global::ArtSelect.Properties.Resources.SELECT;
            this.toolStripButtonMarquee.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonMarquee.ImageSmall = global::ArtSelect.Properties.Resources.SELECT;
            this.toolStripButtonMarquee.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMarquee.Name = "toolStripButtonMarquee";
            this.toolStripButtonMarquee.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonMarquee.Text = "Marquee";
            this.toolStripButtonMarquee.UseLargeImage = false;
            this.toolStripButtonMarquee.Click += new System.EventHandler(this.CheckSelect_Click);
            // 
            // toolStripButtonSelectAll
            // 
            this.toolStripButtonSelectAll.AutoRepeatDelay = 0;
            this.toolStripButtonSelectAll.AutoRepeatInterval = 0;
            this.toolStripButtonSelectAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSelectAll.IconSize = new System.Drawing.Size(0, 0);
            this.toolStripButtonSelectAll.ImageLarge = global::ArtSelect.Properties.Resources.SELECTALL48;
            this.toolStripButtonSelectAll.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonSelectAll.ImageSmall = global::ArtSelect.Properties.Resources.SELECTALL;
            this.toolStripButtonSelectAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSelectAll.Name = "toolStripButtonSelectAll";
            this.toolStripButtonSelectAll.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSelectAll.Text = "Select All";
            this.toolStripButtonSelectAll.ToolTipText = "Select All Entities";
            this.toolStripButtonSelectAll.UseLargeImage = false;
            this.toolStripButtonSelectAll.Click += new System.EventHandler(this.toolStripButtonSelectAll_Click);
            // 
            // InverseSelect
            // 
            this.InverseSelect.AutoRepeatDelay = 0;
            this.InverseSelect.AutoRepeatInterval = 0;
            this.InverseSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.InverseSelect.IconSize = new System.Drawing.Size(0, 0);
            this.InverseSelect.ImageLarge = global::ArtSelect.Properties.Resources.SELECTNONE48;
            this.InverseSelect.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.InverseSelect.ImageSmall = global::ArtSelect.Properties.Resources.SELECTNONE;
            this.InverseSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.InverseSelect.Name = "InverseSelect";
            this.InverseSelect.Size = new System.Drawing.Size(23, 22);
            this.InverseSelect.Text = "Inverse Selection";
            this.InverseSelect.UseLargeImage = false;
            this.InverseSelect.Click += new System.EventHandler(this.toolStripMenuItemCancelSelect_Click);
            // 
            // toolStripButtonSelection
            // 
            this.toolStripButtonSelection.AutoRepeatDelay = 0;
            this.toolStripButtonSelection.AutoRepeatInterval = 0;
            this.toolStripButtonSelection.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSelection.IconSize = new System.Drawing.Size(0, 0);
            this.toolStripButtonSelection.ImageLarge = global::ArtSelect.Properties.Resources.SelectByLayer48;
            this.toolStripButtonSelection.ImageSmall = global::ArtSelect.Properties.Resources.SelectByLayer;
            this.toolStripButtonSelection.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSelection.Name = "toolStripButtonSelection";
            this.toolStripButtonSelection.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSelection.Text = "Select By Layer";
            this.toolStripButtonSelection.ToolTipText = "Select By Layer Manager";
            this.toolStripButtonSelection.UseLargeImage = false;
            this.toolStripButtonSelection.Click += new System.EventHandler(this.selectLayersToolStripButton_Click);
            // 
            // encapsulatingToolStrip
            // 
            this.encapsulatingToolStrip.Dock = System.Windows.Forms.DockStyle.Left;
            this.encapsulatingToolStrip.Enabled = false;
            this.encapsulatingToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonSelect});
            this.encapsulatingToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.encapsulatingToolStrip.Location = new System.Drawing.Point(0, 24);
            this.encapsulatingToolStrip.Name = "encapsulatingToolStrip";
            this.encapsulatingToolStrip.Size = new System.Drawing.Size(32, 209);
            this.encapsulatingToolStrip.TabIndex = 5;
            this.encapsulatingToolStrip.Text = "toolStrip1";
            this.encapsulatingToolStrip.Visible = false;
            // 
            // buttonSelect
            // 
            this.buttonSelect.AutoRepeatDelay = 0;
            this.buttonSelect.AutoRepeatInterval = 0;
            this.buttonSelect.CheckOnClick = true;
            this.buttonSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonSelect.IconSize = new System.Drawing.Size(0, 0);
            this.buttonSelect.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.buttonSelect.ImageSmall = global::ArtSelect.Properties.Resources.SELECT;
            this.buttonSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(21, 20);
            this.buttonSelect.Text = "Select";
            this.buttonSelect.UseLargeImage = false;
            this.buttonSelect.CheckedChanged += new System.EventHandler(this.CheckSelect_CheckedChanged);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparatorSC1,
            this.toolStripMenuItemSelect,
            this.toolStripMenuItemSelectAll,
            this.toolStripMenuItemCancelSelect,
            this.toolStripMenuItemSelectByLayer,
            this.toolStripSeparatorSC3,
            this.toolStripMenuItemInvertSelect});
            this.editToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.editToolStripMenuItem.MergeIndex = 0;
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "Edit";
            // 
            // toolStripSeparatorSC1
            // 
            this.toolStripSeparatorSC1.Name = "toolStripSeparatorSC1";
            this.toolStripSeparatorSC1.Size = new System.Drawing.Size(198, 6);
            // 
            // toolStripMenuItemSelect
            // 
            this.toolStripMenuItemSelect.CheckOnClick = true;
            this.toolStripMenuItemSelect.Image = global::ArtSelect.Properties.Resources.SELECT;
            this.toolStripMenuItemSelect.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItemSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripMenuItemSelect.Name = "toolStripMenuItemSelect";
            this.toolStripMenuItemSelect.Size = new System.Drawing.Size(201, 22);
            this.toolStripMenuItemSelect.Text = "S&elect";
            this.toolStripMenuItemSelect.Click += new System.EventHandler(this.CancelSelect_Click);
            // 
            // toolStripMenuItemSelectAll
            // 
            this.toolStripMenuItemSelectAll.Image = global::ArtSelect.Properties.Resources.SELECTALL;
            this.toolStripMenuItemSelectAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripMenuItemSelectAll.Name = "toolStripMenuItemSelectAll";
            this.toolStripMenuItemSelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.toolStripMenuItemSelectAll.Size = new System.Drawing.Size(201, 22);
            this.toolStripMenuItemSelectAll.Text = "Select &All";
            this.toolStripMenuItemSelectAll.Click += new System.EventHandler(this.toolStripMenuItemSelectAll_Click);
            // 
            // toolStripMenuItemCancelSelect
            // 
            this.toolStripMenuItemCancelSelect.Image = global::ArtSelect.Properties.Resources.SELECTNONE;
            this.toolStripMenuItemCancelSelect.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItemCancelSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripMenuItemCancelSelect.Name = "toolStripMenuItemCancelSelect";
            this.toolStripMenuItemCancelSelect.Size = new System.Drawing.Size(201, 22);
            this.toolStripMenuItemCancelSelect.Text = "&Cancel Select";
            this.toolStripMenuItemCancelSelect.Click += new System.EventHandler(this.toolStripMenuItemCancelSelect_Click);
            // 
            // toolStripMenuItemSelectByLayer
            // 
            this.toolStripMenuItemSelectByLayer.Image = global::ArtSelect.Properties.Resources.SelectByLayer;
            this.toolStripMenuItemSelectByLayer.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItemSelectByLayer.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripMenuItemSelectByLayer.Name = "toolStripMenuItemSelectByLayer";
            this.toolStripMenuItemSelectByLayer.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
            this.toolStripMenuItemSelectByLayer.Size = new System.Drawing.Size(201, 22);
            this.toolStripMenuItemSelectByLayer.Text = "Select By &Layer";
            this.toolStripMenuItemSelectByLayer.Click += new System.EventHandler(this.selectLayersToolStripButton_Click);
            // 
            // toolStripSeparatorSC3
            // 
            this.toolStripSeparatorSC3.Name = "toolStripSeparatorSC3";
            this.toolStripSeparatorSC3.Size = new System.Drawing.Size(198, 6);
            // 
            // toolStripMenuItemInvertSelect
            // 
            this.toolStripMenuItemInvertSelect.Name = "toolStripMenuItemInvertSelect";
            this.toolStripMenuItemInvertSelect.Size = new System.Drawing.Size(201, 22);
            this.toolStripMenuItemInvertSelect.Text = "In&verse Selection";
            this.toolStripMenuItemInvertSelect.Click += new System.EventHandler(this.toolStripMenuItemMoveShapes_Click);
            // 
            // menuStrip
            // 
            this.menuStrip.Enabled = false;
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripMenuItem,
            this.shapesToolStripMenuItem,
            this.toolsToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(871, 24);
            this.menuStrip.TabIndex = 3;
            this.menuStrip.Text = "menuStrip1";
            // 
            // shapesToolStripMenuItem
            // 
            this.shapesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addSheetToolStripMenuItem,
            this.removeSheetToolStripMenuItem,
            this.toolStripSeparatorSC2});
            this.shapesToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.shapesToolStripMenuItem.Name = "shapesToolStripMenuItem";
            this.shapesToolStripMenuItem.Size = new System.Drawing.Size(76, 20);
            this.shapesToolStripMenuItem.Text = "Worksheet";
            // 
            // addSheetToolStripMenuItem
            // 
            this.addSheetToolStripMenuItem.Image = global::ArtSelect.Properties.Resources.AddSheet;
            this.addSheetToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addSheetToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.addSheetToolStripMenuItem.MergeIndex = 3;
            this.addSheetToolStripMenuItem.Name = "addSheetToolStripMenuItem";
            this.addSheetToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.addSheetToolStripMenuItem.Text = "Add Worksheet";
            this.addSheetToolStripMenuItem.Click += new System.EventHandler(this.addWorksheetStripButton_Click);
            // 
            // removeSheetToolStripMenuItem
            // 
            this.removeSheetToolStripMenuItem.Image = global::ArtSelect.Properties.Resources.DeleteSheet;
            this.removeSheetToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.removeSheetToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.removeSheetToolStripMenuItem.MergeIndex = 4;
            this.removeSheetToolStripMenuItem.Name = "removeSheetToolStripMenuItem";
            this.removeSheetToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.removeSheetToolStripMenuItem.Text = "Remove Worksheet";
            this.removeSheetToolStripMenuItem.Click += new System.EventHandler(this.deleteWorksheetStripButton_Click);
            // 
            // toolStripSeparatorSC2
            // 
            this.toolStripSeparatorSC2.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparatorSC2.MergeIndex = 5;
            this.toolStripSeparatorSC2.Name = "toolStripSeparatorSC2";
            this.toolStripSeparatorSC2.Size = new System.Drawing.Size(136, 6);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectByDynamicLayerManagerToolStripMenuItem});
            this.toolsToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.toolsToolStripMenuItem.MergeIndex = 0;
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.toolsToolStripMenuItem.Text = "Tools |";
            // 
            // selectByDynamicLayerManagerToolStripMenuItem
            // 
            this.selectByDynamicLayerManagerToolStripMenuItem.Image = global::ArtSelect.Properties.Resources.LayerManager;
            this.selectByDynamicLayerManagerToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.selectByDynamicLayerManagerToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.selectByDynamicLayerManagerToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.selectByDynamicLayerManagerToolStripMenuItem.MergeIndex = 6;
            this.selectByDynamicLayerManagerToolStripMenuItem.Name = "selectByDynamicLayerManagerToolStripMenuItem";
            this.selectByDynamicLayerManagerToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.selectByDynamicLayerManagerToolStripMenuItem.Text = "Layer Manager";
            this.selectByDynamicLayerManagerToolStripMenuItem.Click += new System.EventHandler(this.selectLayersToolStripMenuItem_Click);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparatorSC4,
            this.toolStripMenuItemSelComList,
            this.moveShapesToolStripMenuItem,
            this.toolStripSeparatorSC5,
            this.toolStripMenuItemNegateShapes,
            this.toolStripMenuItemProperties});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(173, 104);
            // 
            // toolStripSeparatorSC4
            // 
            this.toolStripSeparatorSC4.Name = "toolStripSeparatorSC4";
            this.toolStripSeparatorSC4.Size = new System.Drawing.Size(169, 6);
            // 
            // toolStripMenuItemSelComList
            // 
            this.toolStripMenuItemSelComList.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemSheetNumberBTN});
            this.toolStripMenuItemSelComList.Name = "toolStripMenuItemSelComList";
            this.toolStripMenuItemSelComList.Size = new System.Drawing.Size(172, 22);
            this.toolStripMenuItemSelComList.Text = "Material Selection List";
            // 
            // toolStripMenuItemSheetNumberBTN
            // 
            this.toolStripMenuItemSheetNumberBTN.Name = "toolStripMenuItemSheetNumberBTN";
            this.toolStripMenuItemSheetNumberBTN.Size = new System.Drawing.Size(93, 22);
            this.toolStripMenuItemSheetNumberBTN.Text = "Properties";
            // 
            // moveShapesToolStripMenuItem
            // 
            this.moveShapesToolStripMenuItem.Name = "moveShapesToolStripMenuItem";
            this.moveShapesToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.moveShapesToolStripMenuItem.Text = "Change Layer";
            this.moveShapesToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonMove_Click);
            // 
            // toolStripSeparatorSC5
            // 
            this.toolStripSeparatorSC5.Name = "toolStripSeparatorSC5";
            this.toolStripSeparatorSC5.Size = new System.Drawing.Size(169, 6);
            // 
            // toolStripMenuItemNegateShapes
            // 
            this.toolStripMenuItemNegateShapes.Name = "toolStripMenuItemNegateShapes";
            this.toolStripMenuItemNegateShapes.Size = new System.Drawing.Size(172, 22);
            this.toolStripMenuItemNegateShapes.Text = "Negate Shape(s)";
            this.toolStripMenuItemNegateShapes.Click += new System.EventHandler(this.negateShapesToolStripMenuItem_Click);
            // 
            // toolStripMenuItemProperties
            // 
            this.toolStripMenuItemProperties.Name = "toolStripMenuItemProperties";
            this.toolStripMenuItemProperties.Size = new System.Drawing.Size(172, 22);
            this.toolStripMenuItemProperties.Text = "Edit Properties";
            this.toolStripMenuItemProperties.Click += new System.EventHandler(this.toolStripMenuItemProperties_Click);
            // 
            // toolStripEnd
            // 
            this.toolStripEnd.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.toolStripEnd.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripEnd.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selMulti,
            this.comboBoxSheetNumber,
            this.tsbAddSheet,
            this.tsbDeleteSheet,
            this.tsbRotCCW,
            this.tsbRotCW});
            this.toolStripEnd.Location = new System.Drawing.Point(145, 24);
            this.toolStripEnd.Name = "toolStripEnd";
            this.toolStripEnd.Size = new System.Drawing.Size(379, 25);
            this.toolStripEnd.TabIndex = 22;
            this.toolStripEnd.Text = "Select Multiple";
            // 
            // selMulti
            // 
            this.selMulti.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.selMulti.Image = ((System.Drawing.Image)(resources.GetObject("selMulti.Image")));
            this.selMulti.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.selMulti.Name = "selMulti";
            this.selMulti.Size = new System.Drawing.Size(23, 22);
            this.selMulti.Text = "ctrl";
            this.selMulti.Click += new System.EventHandler(this.selMulti_Click);
            // 
            // comboBoxSheetNumber
            // 
            this.comboBoxSheetNumber.AutoSize = false;
            this.comboBoxSheetNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSheetNumber.DropDownWidth = 350;
            this.comboBoxSheetNumber.Name = "comboBoxSheetNumber";
            this.comboBoxSheetNumber.Size = new System.Drawing.Size(250, 23);
            this.comboBoxSheetNumber.SelectedIndexChanged += new System.EventHandler(this.comboBoxSheetNumber_SelectedIndexChanged);
            // 
            // tsbAddSheet
            // 
            this.tsbAddSheet.AutoRepeatDelay = 0;
            this.tsbAddSheet.AutoRepeatInterval = 0;
            this.tsbAddSheet.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddSheet.IconSize = new System.Drawing.Size(0, 0);
            this.tsbAddSheet.ImageSmall = global::ArtSelect.Properties.Resources.AddSheet;
            this.tsbAddSheet.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddSheet.Name = "tsbAddSheet";
            this.tsbAddSheet.Size = new System.Drawing.Size(23, 22);
            this.tsbAddSheet.Text = "Add Worksheet";
            this.tsbAddSheet.UseLargeImage = false;
            this.tsbAddSheet.Click += new System.EventHandler(this.addWorksheetStripButton_Click);
            // 
            // tsbDeleteSheet
            // 
            this.tsbDeleteSheet.AutoRepeatDelay = 0;
            this.tsbDeleteSheet.AutoRepeatInterval = 0;
            this.tsbDeleteSheet.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDeleteSheet.IconSize = new System.Drawing.Size(0, 0);
            this.tsbDeleteSheet.ImageSmall = global::ArtSelect.Properties.Resources.DeleteSheet;
            this.tsbDeleteSheet.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDeleteSheet.Name = "tsbDeleteSheet";
            this.tsbDeleteSheet.Size = new System.Drawing.Size(23, 22);
            this.tsbDeleteSheet.Text = "Remove Worksheet";
            this.tsbDeleteSheet.UseLargeImage = false;
            this.tsbDeleteSheet.Click += new System.EventHandler(this.deleteWorksheetStripButton_Click);
            // 
            // tsbRotCCW
            // 
            this.tsbRotCCW.AutoRepeatDelay = 0;
            this.tsbRotCCW.AutoRepeatInterval = 0;
            this.tsbRotCCW.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRotCCW.IconSize = new System.Drawing.Size(0, 0);
            this.tsbRotCCW.ImageSmall = global::ArtSelect.Properties.Resources.Rotate_CCW;
            this.tsbRotCCW.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRotCCW.Name = "tsbRotCCW";
            this.tsbRotCCW.Size = new System.Drawing.Size(23, 22);
            this.tsbRotCCW.Text = "Rotate CounterClockwise.";
            this.tsbRotCCW.UseLargeImage = false;
            this.tsbRotCCW.Click += new System.EventHandler(this.tsbRotCCW_Click);
            // 
            // tsbRotCW
            // 
            this.tsbRotCW.AutoRepeatDelay = 0;
            this.tsbRotCW.AutoRepeatInterval = 0;
            this.tsbRotCW.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRotCW.IconSize = new System.Drawing.Size(0, 0);
            this.tsbRotCW.ImageSmall = global::ArtSelect.Properties.Resources.Rotate_CW;
            this.tsbRotCW.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRotCW.Name = "tsbRotCW";
            this.tsbRotCW.Size = new System.Drawing.Size(23, 22);
            this.tsbRotCW.Text = "Rotate Clockwise.";
            this.tsbRotCW.UseLargeImage = false;
            this.tsbRotCW.Click += new System.EventHandler(this.tsbRotCW_Click);
            // 
            // secondToolStrip
            // 
            this.secondToolStrip.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.secondToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.secondToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.layerMgrStrip,
            this.comboBoxSelectedLayers});
            this.secondToolStrip.Location = new System.Drawing.Point(591, 25);
            this.secondToolStrip.Name = "secondToolStrip";
            this.secondToolStrip.Size = new System.Drawing.Size(187, 25);
            this.secondToolStrip.TabIndex = 21;
            // 
            // layerMgrStrip
            // 
            this.layerMgrStrip.AutoRepeatDelay = 0;
            this.layerMgrStrip.AutoRepeatInterval = 0;
            this.layerMgrStrip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.layerMgrStrip.IconSize = new System.Drawing.Size(0, 0);
            this.layerMgrStrip.ImageLarge = global::ArtSelect.Properties.Resources.LayerManager48;
            this.layerMgrStrip.ImageSmall = global::ArtSelect.Properties.Resources.LayerManager;
            this.layerMgrStrip.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.layerMgrStrip.Name = "layerMgrStrip";
            this.layerMgrStrip.Size = new System.Drawing.Size(23, 22);
            this.layerMgrStrip.Text = "Layer Manager";
            this.layerMgrStrip.UseLargeImage = false;
            this.layerMgrStrip.Click += new System.EventHandler(this.selectLayersToolStripMenuItem_Click);
            // 
            // comboBoxSelectedLayers
            // 
            this.comboBoxSelectedLayers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSelectedLayers.Name = "comboBoxSelectedLayers";
            this.comboBoxSelectedLayers.Size = new System.Drawing.Size(150, 25);
            this.comboBoxSelectedLayers.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSelLayerList_SelectedIndexChanged);
            // 
            // ribbon1
            // 
            this.ribbon1.ActiveTabPage = this.page1;
            this.ribbon1.Controls.Add(this.page1);
            this.ribbon1.Controls.Add(this.page2);
            this.ribbon1.DefaultPageConfiguration.DefaultPanelConfiguration.Margin = new Qios.DevSuite.Components.QMargin(1, 0, 0, 1);
            this.ribbon1.Location = new System.Drawing.Point(12, 98);
            this.ribbon1.Name = "ribbon1";
            this.ribbon1.PersistGuid = new System.Guid("9e9cfbe5-4199-4bb2-8f16-d7097dd972e4");
            this.ribbon1.Size = new System.Drawing.Size(562, 134);
            this.ribbon1.TabIndex = 30;
            this.ribbon1.Text = "ribbon1";
            // 
            // page1
            // 
            this.page1.ButtonOrder = 0;
            this.page1.HotkeyText = "F";
            this.page1.Items.Add(this.panel1);
            this.page1.Location = new System.Drawing.Point(2, 31);
            this.page1.ManualSortIndex = -10;
            this.page1.Name = "page1";
            this.page1.PersistGuid = new System.Guid("a757f0f9-e025-44d0-8b49-c6c203e4d99b");
            this.page1.Size = new System.Drawing.Size(556, 99);
            this.page1.Text = "Shapes";
            this.page1.Activated += new System.EventHandler(this.ribbonPage1_Activated);
            // 
            // panel1
            // 
            this.panel1.Icon = ((System.Drawing.Icon)(resources.GetObject("panel1.Icon")));
            this.panel1.IconResourceName = "ART";
            this.panel1.ItemName = "Select";
            this.panel1.Items.Add(this.itemSelect);
            this.panel1.Items.Add(this.itemGroupSelectMethod);
            this.panel1.ManualSortIndex = -10;
            this.panel1.Title = "Select";
            // 
            // itemSelect
            // 
            this.itemSelect.CheckedIconResourceName = "ART";
            this.itemSelect.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.itemSelect.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.itemSelect.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qios.DevSuite.Components.QPartAlignment.Center;
            this.itemSelect.HotkeyText = "F";
            this.itemSelect.IconResourceName = "ART";
            this.itemSelect.Title = "Select";
            this.itemSelect.ToolTipText = "Select";
            this.itemSelect.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.ribbonButton1_ItemActivate);
            // 
            // itemGroupSelectMethod
            // 
            this.itemGroupSelectMethod.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.itemGroupSelectMethod.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.itemGroupSelectMethod.Items.Add(this.itemSelectByLayer);
            this.itemGroupSelectMethod.Items.Add(this.itemCancelSelect);
            this.itemGroupSelectMethod.Items.Add(this.itemSelectAll);
            // 
            // itemSelectByLayer
            // 
            this.itemSelectByLayer.Configuration.ShortcutConfiguration.Visible = Qios.DevSuite.Components.QTristateBool.True;
            this.itemSelectByLayer.HotkeyText = "M";
            this.itemSelectByLayer.IconResourceName = "SELECTNONE";
            this.itemSelectByLayer.Shortcut = System.Windows.Forms.Shortcut.CtrlM;
            this.itemSelectByLayer.Title = "Select By Layer";
            this.itemSelectByLayer.ToolTipText = "Select By Layer Manager";
            this.itemSelectByLayer.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.itemSelectByLayer_ItemActivate);
            // 
            // itemCancelSelect
            // 
            this.itemCancelSelect.HotkeyText = "M";
            this.itemCancelSelect.IconResourceName = "layer";
            this.itemCancelSelect.Title = "Change Layer";
            this.itemCancelSelect.ToolTipText = "Change Layer";
            this.itemCancelSelect.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.itemCancelSelect_ItemActivate);
            // 
            // itemSelectAll
            // 
            this.itemSelectAll.Configuration.ShortcutConfiguration.Visible = Qios.DevSuite.Components.QTristateBool.True;
            this.itemSelectAll.HotkeyText = "A";
            this.itemSelectAll.IconResourceName = "SELECTALL";
            this.itemSelectAll.ItemName = "Select All";
            this.itemSelectAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
            this.itemSelectAll.Title = "Select All";
            this.itemSelectAll.ToolTipText = "Select All Entities";
            this.itemSelectAll.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.itemSelectAll_ItemActivate);
            // 
            // page2
            // 
            this.page2.ButtonOrder = 1;
            this.page2.HotkeyText = "L";
            this.page2.Items.Add(this.panel2);
            this.page2.Location = new System.Drawing.Point(2, 31);
            this.page2.Name = "page2";
            this.page2.PersistGuid = new System.Guid("21631e85-2f4d-4dfe-8869-373fb0f402d6");
            this.page2.Size = new System.Drawing.Size(556, 99);
            this.page2.Text = "Layers";
            this.page2.Activated += new System.EventHandler(this.page2_Activated);
            // 
            // panel2
            // 
            this.panel2.Icon = ((System.Drawing.Icon)(resources.GetObject("panel2.Icon")));
            this.panel2.IconResourceName = "ART";
            this.panel2.Items.Add(this.itemLayerManager);
            this.panel2.Title = "Layers";
            // 
            // itemLayerManager
            // 
            this.itemLayerManager.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.itemLayerManager.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.itemLayerManager.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qios.DevSuite.Components.QPartAlignment.Center;
            this.itemLayerManager.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(55, 0);
            this.itemLayerManager.Configuration.TitleConfiguration.WrapText = true;
            this.itemLayerManager.HotkeyText = "L";
            this.itemLayerManager.IconResourceName = "ART";
            this.itemLayerManager.Title = "Layer Manager";
            this.itemLayerManager.ToolTipText = "Layer Manager";
            this.itemLayerManager.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.itemLayerManager_ItemActivate);
            // 
            // selectMultipleToolStrip
            // 
            this.selectMultipleToolStrip.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.selectMultipleToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.selectMultipleToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectMultipleButton});
            this.selectMultipleToolStrip.Location = new System.Drawing.Point(41, 49);
            this.selectMultipleToolStrip.Name = "selectMultipleToolStrip";
            this.selectMultipleToolStrip.Size = new System.Drawing.Size(35, 25);
            this.selectMultipleToolStrip.TabIndex = 29;
            this.selectMultipleToolStrip.Text = "toolStrip2";
            // 
            // selectMultipleButton
            // 
            this.selectMultipleButton.AutoRepeatDelay = 0;
            this.selectMultipleButton.AutoRepeatInterval = 0;
            this.selectMultipleButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.selectMultipleButton.IconSize = new System.Drawing.Size(0, 0);
            this.selectMultipleButton.ImageLarge = global::ArtSelect.Properties.Resources.addselect48;
            this.selectMultipleButton.ImageSmall = global::ArtSelect.Properties.Resources.addselect48;
            this.selectMultipleButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.selectMultipleButton.Name = "selectMultipleButton";
            this.selectMultipleButton.Size = new System.Drawing.Size(23, 22);
            this.selectMultipleButton.Text = "Select Multiple";
            this.selectMultipleButton.UseLargeImage = false;
            this.selectMultipleButton.CheckedChanged += new System.EventHandler(this.MultipleShapesCheckChanged_CheckedChanged);
            this.selectMultipleButton.Click += new System.EventHandler(this.SelectMultiple_Click);
            // 
            // FormSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(871, 233);
            this.Controls.Add(this.ribbon1);
            this.Controls.Add(this.toolStripCenter);
            this.Controls.Add(this.selectMultipleToolStrip);
            this.Controls.Add(this.toolStripEnd);
            this.Controls.Add(this.secondToolStrip);
            this.Controls.Add(this.encapsulatingToolStrip);
            this.Controls.Add(this.menuStrip);
            this.Enabled = false;
            this.Location = new System.Drawing.Point(10000, 10000);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "FormSelect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FormSelect";
            this.Load += new System.EventHandler(this.FormSelectLoad);
            this.toolStripCenter.ResumeLayout(false);
            this.toolStripCenter.PerformLayout();
            this.encapsulatingToolStrip.ResumeLayout(false);
            this.encapsulatingToolStrip.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.contextMenuStrip.ResumeLayout(false);
            this.toolStripEnd.ResumeLayout(false);
            this.toolStripEnd.PerformLayout();
            this.secondToolStrip.ResumeLayout(false);
            this.secondToolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon1)).EndInit();
            this.ribbon1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.page1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.page2)).EndInit();
            this.selectMultipleToolStrip.ResumeLayout(false);
            this.selectMultipleToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Initialization

        /// <summary>
        /// Loads the form for the first time and intializes the following.
        /// 1. The FormCore methods and the display window events.
        /// 2. The toolstrips in the main form.
        /// 3. The combo box of worksheets.
        /// 4. The event handlers for machine, layer and worksheet changes.
        /// </summary>
        private void FormSelectLoad(object sender, EventArgs e)
        {
            this.buttonSelect.Tag = this;
            InitializeSelectOperations();

            InitializeEncapsulatingToolstrip();

            InitializeToolstrips();

            UpdateSheetComboBox(1);
            SettingsData.MachineConfiguration.MachineInstalled +=
                new EventHandler(theSettings_MachineInstalled);
            formCoreAddRibbon.Invoke(MdiParent, new object[] { ribbon1 });
            SettingsData.Globals.WorksheetManager.WorksheetAddedOrDeleted += worksheetAddedOrDeleted = new EventHandler<SheetEventArgs>(
                (o, a) =>
                {
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new ThreadStart(() => UpdateSheetComboBox(-1)));
                    }
                    else
                    {
                        UpdateSheetComboBox(-1);
                    }
                }
                );
            SettingsData.Globals.WorksheetManager.CurrentWorksheetDeleted += currentWorksheetDeleted = new EventHandler((o, a) =>
                {
                    Execute("REFRESH");

                    formCoreExecute.Invoke(MdiParent, new object[] { "Layer" });

                    formCoreExecute.Invoke(MdiParent, new object[] { "Material" });
                });
        }

        /// <summary>
        /// Called if the machine is installed, so that the layer list
        /// follows the layers of the database.
        /// </summary>
        private void theSettings_MachineInstalled(object sender, EventArgs e)
        {
            this.theDataBase.LayersLibrary.LayerAdded -= HandleLayersChanged;
            this.theDataBase.LayersLibrary.LayerRemoved -= HandleLayersChanged;
            this.theDataBase.LayersLibrary.LayerChanged -= HandleLayersChanged;

            this.theDataBase.LayersLibrary.LayerAdded += HandleLayersChanged;
            this.theDataBase.LayersLibrary.LayerRemoved += HandleLayersChanged;
            this.theDataBase.LayersLibrary.LayerChanged += HandleLayersChanged;

            this.HandleLayersChanged(this, new ArtDataSet.LayersLibrary.LayersChangedEventArgs(SettingsData.Globals.DefaultLayer));
        }

        /// <summary>
        /// Initialize toolbars.
        /// </summary>
        private void InitializeToolstrips()
        {
            object[] parentMethodEventArgs = new object[1];

            parentMethodEventArgs[0] = toolStripCenter;
            formCoreAddToolStrip.Invoke(MdiParent, parentMethodEventArgs);
            parentMethodEventArgs[0] = toolStripEnd;
            formCoreAddToolStrip.Invoke(MdiParent, parentMethodEventArgs);
            parentMethodEventArgs[0] = secondToolStrip;
            formCoreAddToolStrip.Invoke(MdiParent, parentMethodEventArgs);
            if (SettingsData.Globals.ModuleExists(Constants.SLOTCUT_MODULE_LICENSE_ID))
            {
                parentMethodEventArgs[0] = selectMultipleToolStrip;
                formCoreAddToolStrip.Invoke(MdiParent, parentMethodEventArgs);
            }
        }

        /// <summary>
        /// Hands the toolstrip with the Select button to the main form.
        /// </summary>
        private void InitializeEncapsulatingToolstrip()
        {
            object[] parentMethodEventArgs = new object[1];

            parentMethodEventArgs[0] = encapsulatingToolStrip;
            formCoreAddMenuStrip.Invoke(MdiParent, parentMethodEventArgs);
        }

        /// <summary>
        /// Fills the layer combo box with the current layers.
        /// </summary>
        private void LayersListChanged()
        {
            if (displayWindow.Art3D.Paused || displayWindow.Art3D.SuspendDisplayUpdate || Globals.IsUIDisabled) return;

            comboBoxSelectedLayers.Items.Clear();

            if (SettingsData.Globals.IsATPLoaded)
            {
                foreach (Layer l in theDataBase.LayersLibrary.DataSetGetLayers())
                {
                    string thisLayer = string.Empty;
                    thisLayer = l.Name.ToUpper();

                    if (thisLayer.Length > 0)
                    {
                        if (!comboBoxSelectedLayers.Items.Contains(thisLayer))
                        {
                            comboBoxSelectedLayers.Items.Add(thisLayer);
                        }
                    }
                }
            }
            else
            {
                foreach (string oneLayer in theDataBase.LayerSet.Keys)
                {
                    string thisLayer = oneLayer.ToUpper();

                    if (thisLayer.Length > 0 && !comboBoxSelectedLayers.Items.Contains(thisLayer))
                    {
                        comboBoxSelectedLayers.Items.Add(thisLayer);
                    }
                }
            }
        }
        #endregion

        #region Normal operations
        /// <summary>
        /// Select all entities on the current worksheet.
        /// </summary>
        private void SelectAll()
        {
            XSelMin = 0;
            XSelMax = 0;
            YSelMin = 0;
            YSelMax = 0;

            Xsel1 = null;
            Ysel1 = null;
            Xsel2 = null;
            Ysel2 = null;

            object[] parms = new object[] { "CLONESCREENSTARTCOORDINATES" };
            formCoreProcessCommand.Invoke(MdiParent, parms);

            if (theDataBase.Count > 0)
            {
                this.displayWindow.Art3D.SuspendDisplayUpdate = true;
                theDataBase.SelectAllOnSheet(SettingsData.Globals.WorkSheet, false);
                RefreshSelection();
                this.displayWindow.Art3D.SuspendDisplayUpdate = false;
            }

            mSrcFormPoints.Clear();
        }

        /// <summary>
        /// Negate the selection.
        /// </summary>
        private void NegateSelected()
        {
            foreach (Entity entity in theDataBase.Selection)
            {
                theDataBase.Negate(entity);
            }
        }
        #endregion

        private System.Windows.Forms.ToolStrip toolStripCenter;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonSelectAll;
        private System.Windows.Forms.ToolStrip encapsulatingToolStrip;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSC1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSelect;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSelectAll;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemCancelSelect;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSelectByLayer;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSC3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemInvertSelect;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem shapesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addSheetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeSheetToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSC2;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectByDynamicLayerManagerToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSC4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSelComList;
        private System.Windows.Forms.ToolStripMenuItem moveShapesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSC5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemNegateShapes;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemProperties;
        private System.Windows.Forms.ToolStrip toolStripEnd;
        private System.Windows.Forms.ToolStripButton selMulti;
        private System.Windows.Forms.ToolStripComboBox comboBoxSheetNumber;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSheetNumberBTN;
        private ArtControlLibrary.ToolStripButtonEx tsbRotCCW;
        private ArtControlLibrary.ToolStripButtonEx tsbRotCW;
        private ArtControlLibrary.ToolStripButtonEx tsbAddSheet;
        private ArtControlLibrary.ToolStripButtonEx tsbDeleteSheet;
        private System.Windows.Forms.ToolStrip secondToolStrip;
        private ArtControlLibrary.ToolStripButtonEx layerMgrStrip;
        private System.Windows.Forms.ToolStripComboBox comboBoxSelectedLayers;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonMarquee;
        private ArtControlLibrary.ToolStripButtonEx InverseSelect;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonSelection;
        public ArtControlLibrary.ToolStripButtonEx buttonSelect;

        private Qios.DevSuite.Components.Ribbon.QRibbon ribbon1;
        private Qios.DevSuite.Components.Ribbon.QRibbonPage page1;
        private Qios.DevSuite.Components.Ribbon.QRibbonPanel panel1;
        private Qios.DevSuite.Components.Ribbon.QRibbonPage page2;
        private Qios.DevSuite.Components.Ribbon.QRibbonPanel panel2;
        private Qios.DevSuite.Components.QCompositeMenuItem itemLayerManager;
        private Qios.DevSuite.Components.Ribbon.QRibbonItemGroup itemGroupSelectMethod;
        private Qios.DevSuite.Components.QCompositeMenuItem itemSelectByLayer;
        private Qios.DevSuite.Components.QCompositeMenuItem itemCancelSelect;
        private Qios.DevSuite.Components.QCompositeMenuItem itemSelectAll;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem itemSelect;
        private System.Windows.Forms.ToolStrip selectMultipleToolStrip;
        private ArtControlLibrary.ToolStripButtonEx selectMultipleButton;
    }
}
