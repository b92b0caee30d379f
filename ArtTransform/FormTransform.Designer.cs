using Qios.DevSuite.Components;
using Qios.DevSuite.Components.Ribbon;

namespace ArtTransform
{
    partial class FormTransform
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTransform));
            this.transformToolStrip = new System.Windows.Forms.ToolStrip();
            this.extentsButton = new ArtControlLibrary.ToolStripButtonEx();
            this.rotateButton = new ArtControlLibrary.ToolStripButtonEx();
            this.linearCopyButton = new ArtControlLibrary.ToolStripButtonEx();
            this.arrayCopyButton = new ArtControlLibrary.ToolStripButtonEx();
            this.scaleButton = new ArtControlLibrary.ToolStripButtonEx();
            this.deleteButton = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.closedShapeCorrectButton = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.scaleToFeedrateButton = new ArtControlLibrary.ToolStripButtonEx();
            this.removeHierarchyButton = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.groupButton = new ArtControlLibrary.ToolStripButtonEx();
            this.ungroupButton = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.joinEntitiesButton = new ArtControlLibrary.ToolStripButtonEx();
            this.negateShapesButton = new ArtControlLibrary.ToolStripButtonEx();
            this.negateBelowButton = new ArtControlLibrary.ToolStripButtonEx();
            this.negateAboveButton = new ArtControlLibrary.ToolStripButtonEx();
            this.layerComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.sortToolStrip = new System.Windows.Forms.ToolStrip();
            this.btnSortEntities = new ArtControlLibrary.ToolStripButtonEx();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.transformToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.extentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rotateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.linearCopyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.arrayCopyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.closedShapeCorrectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.scaleToFeedrateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeHierarchyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.groupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ungroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.joinEntitiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.negateShapesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.negateBelowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.negateAboveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Ribbon = new Qios.DevSuite.Components.Ribbon.QRibbon();
            this.transformRibbonPage = new Qios.DevSuite.Components.Ribbon.QRibbonPage();
            this.transformRibbonPanel = new Qios.DevSuite.Components.Ribbon.QRibbonPanel();
            this.extentsItemGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
            this.extentsRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.copyItemGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
            this.linearCopyRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.arrayCopyRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.scaleRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.negateItemGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
            this.negateBelowRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.negateAboveRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.shapeItemGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
            this.negateShapesRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.joinEntitiesRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.ribbonSeparator1 = new Qios.DevSuite.Components.Ribbon.QRibbonSeparator();
            this.rotateItemGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
            this.rotateRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.rotateItemBar = new Qios.DevSuite.Components.Ribbon.QRibbonItemBar();
            this.rotateMinusRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.rotatePlusRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.ribbonSeparator2 = new Qios.DevSuite.Components.Ribbon.QRibbonSeparator();
            this.deleteRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.organizeRibbonPanel = new Qios.DevSuite.Components.Ribbon.QRibbonPanel();
            this.scaleToFeedrateRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.correctItemGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
            this.closedShapeCorrectRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.removeHierarchyRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.groupItemGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
            this.groupRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.ungroupRibbonItem = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.transformToolStrip.SuspendLayout();
            this.sortToolStrip.SuspendLayout();
            this.menuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Ribbon)).BeginInit();
            this.Ribbon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.transformRibbonPage)).BeginInit();
            this.SuspendLayout();
            // 
            // transformToolStrip
            // 
            this.transformToolStrip.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.transformToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.transformToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.extentsButton,
            this.rotateButton,
            this.linearCopyButton,
            this.arrayCopyButton,
            this.scaleButton,
            this.deleteButton,
            this.toolStripSeparator1,
            this.closedShapeCorrectButton,
            this.toolStripSeparator2,
            this.scaleToFeedrateButton,
            this.removeHierarchyButton,
            this.toolStripSeparator3,
            this.groupButton,
            this.ungroupButton,
            this.toolStripSeparator4,
            this.joinEntitiesButton,
            this.negateShapesButton,
            this.negateBelowButton,
            this.negateAboveButton,
            this.layerComboBox});
            this.transformToolStrip.Location = new System.Drawing.Point(312, 61);
            this.transformToolStrip.Name = "transformToolStrip";
            this.transformToolStrip.Size = new System.Drawing.Size(381, 25);
            this.transformToolStrip.TabIndex = 28;
            this.transformToolStrip.Text = "transformToolStrip";
            // 
            // extentsButton
            // 
            this.extentsButton.AutoRepeatDelay = 0;
            this.extentsButton.AutoRepeatInterval = 0;
            this.extentsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.extentsButton.IconSize = new System.Drawing.Size(0, 0);
            this.extentsButton.ImageLarge = Properties.Resources.ExtentsLarge;
            this.extentsButton.ImageSmall = Properties.Resources.ExtentsSmall;
            this.extentsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.extentsButton.Name = "extentsButton";
            this.extentsButton.Size = new System.Drawing.Size(23, 22);
            this.extentsButton.Text = "Extents";
            this.extentsButton.UseLargeImage = false;
            this.extentsButton.Click += new System.EventHandler(this.ExtentsButtonClicked);
            // 
            // rotateButton
            // 
            this.rotateButton.AutoRepeatDelay = 0;
            this.rotateButton.AutoRepeatInterval = 0;
            this.rotateButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.rotateButton.IconSize = new System.Drawing.Size(0, 0);
            this.rotateButton.ImageLarge = Properties.Resources.RotateLarge;
            this.rotateButton.ImageSmall = Properties.Resources.RotateSmall;
            this.rotateButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.rotateButton.Name = "rotateButton";
            this.rotateButton.Size = new System.Drawing.Size(23, 22);
            this.rotateButton.Text = "Rotate";
            this.rotateButton.UseLargeImage = false;
            this.rotateButton.Click += new System.EventHandler(this.RotationButtonClicked);
            // 
            // linearCopyButton
            // 
            this.linearCopyButton.AutoRepeatDelay = 0;
            this.linearCopyButton.AutoRepeatInterval = 0;
            this.linearCopyButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.linearCopyButton.IconSize = new System.Drawing.Size(0, 0);
            this.linearCopyButton.ImageLarge = Properties.Resources.LinearCopyLarge;
            this.linearCopyButton.ImageSmall = Properties.Resources.LinearCopySmall;
            this.linearCopyButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.linearCopyButton.Name = "linearCopyButton";
            this.linearCopyButton.Size = new System.Drawing.Size(23, 22);
            this.linearCopyButton.Text = "ArrayCopy";
            this.linearCopyButton.UseLargeImage = false;
            this.linearCopyButton.Click += new System.EventHandler(this.ArrayCopyButtonClicked);
            // 
            // arrayCopyButton
            // 
            this.arrayCopyButton.AutoRepeatDelay = 0;
            this.arrayCopyButton.AutoRepeatInterval = 0;
            this.arrayCopyButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.arrayCopyButton.IconSize = new System.Drawing.Size(0, 0);
            this.arrayCopyButton.ImageLarge = Properties.Resources.ArrayCopy;
            this.arrayCopyButton.ImageSmall = Properties.Resources.ArrayCopy;
            this.arrayCopyButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.arrayCopyButton.Name = "arrayCopyButton";
            this.arrayCopyButton.Size = new System.Drawing.Size(23, 22);
            this.arrayCopyButton.Text = "Array Copy";
            this.arrayCopyButton.UseLargeImage = false;
            this.arrayCopyButton.Click += new System.EventHandler(this.ArrayCopyDialogButtonClicked);
            // 
            // scaleButton
            // 
            this.scaleButton.AutoRepeatDelay = 0;
            this.scaleButton.AutoRepeatInterval = 0;
            this.scaleButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.scaleButton.IconSize = new System.Drawing.Size(0, 0);
            this.scaleButton.ImageLarge = Properties.Resources.ScaleLarge;
            this.scaleButton.ImageSmall = Properties.Resources.ScaleSmall;
            this.scaleButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.scaleButton.Name = "scaleButton";
            this.scaleButton.Size = new System.Drawing.Size(23, 22);
            this.scaleButton.Text = "Scale";
            this.scaleButton.UseLargeImage = false;
            this.scaleButton.Click += new System.EventHandler(this.ScaleButtonClicked);
            // 
            // deleteButton
            // 
            this.deleteButton.AutoRepeatDelay = 0;
            this.deleteButton.AutoRepeatInterval = 0;
            this.deleteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteButton.IconSize = new System.Drawing.Size(0, 0);
            this.deleteButton.ImageLarge = Properties.Resources.DeleteLarge;
            this.deleteButton.ImageSmall = Properties.Resources.DeleteSmall;
            this.deleteButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(23, 22);
            this.deleteButton.Text = "Delete";
            this.deleteButton.UseLargeImage = false;
            this.deleteButton.Click += new System.EventHandler(this.DeleteButtonClicked);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // closedShapeCorrectButton
            // 
            this.closedShapeCorrectButton.AutoRepeatDelay = 0;
            this.closedShapeCorrectButton.AutoRepeatInterval = 0;
            this.closedShapeCorrectButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.closedShapeCorrectButton.IconSize = new System.Drawing.Size(0, 0);
            this.closedShapeCorrectButton.ImageSmall = Properties.Resources.ClosedShapeCorrectSmall;
            this.closedShapeCorrectButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.closedShapeCorrectButton.Name = "closedShapeCorrectButton";
            this.closedShapeCorrectButton.Size = new System.Drawing.Size(23, 22);
            this.closedShapeCorrectButton.Text = "Closed Shape Correct";
            this.closedShapeCorrectButton.UseLargeImage = false;
            this.closedShapeCorrectButton.Click += new System.EventHandler(this.ClosedShapeCorrectButtonClicked);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // scaleToFeedrateButton
            // 
            this.scaleToFeedrateButton.AutoRepeatDelay = 0;
            this.scaleToFeedrateButton.AutoRepeatInterval = 0;
            this.scaleToFeedrateButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.scaleToFeedrateButton.IconSize = new System.Drawing.Size(0, 0);
            this.scaleToFeedrateButton.ImageSmall = Properties.Resources.ScaleToFeedrateSmall;
            this.scaleToFeedrateButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.scaleToFeedrateButton.Name = "scaleToFeedrateButton";
            this.scaleToFeedrateButton.Size = new System.Drawing.Size(23, 22);
            this.scaleToFeedrateButton.Text = "Scale To Feedrate";
            this.scaleToFeedrateButton.UseLargeImage = false;
            this.scaleToFeedrateButton.Click += new System.EventHandler(this.ScaleToFeedrateButtonClicked);
            // 
            // removeHierarchyButton
            // 
            this.removeHierarchyButton.AutoRepeatDelay = 0;
            this.removeHierarchyButton.AutoRepeatInterval = 0;
            this.removeHierarchyButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.removeHierarchyButton.IconSize = new System.Drawing.Size(0, 0);
            this.removeHierarchyButton.ImageSmall = Properties.Resources.RemoveHierarchySmall;
            this.removeHierarchyButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.removeHierarchyButton.Name = "removeHierarchyButton";
            this.removeHierarchyButton.Size = new System.Drawing.Size(23, 22);
            this.removeHierarchyButton.Text = "Remove Hierarchy";
            this.removeHierarchyButton.UseLargeImage = false;
            this.removeHierarchyButton.Click += new System.EventHandler(this.RemoveHierarchyButtonClicked);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // groupButton
            // 
            this.groupButton.AutoRepeatDelay = 0;
            this.groupButton.AutoRepeatInterval = 0;
            this.groupButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.groupButton.IconSize = new System.Drawing.Size(0, 0);
            this.groupButton.ImageLarge = Properties.Resources.GroupLarge;
            this.groupButton.ImageSmall = Properties.Resources.GroupSmall;
            this.groupButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.groupButton.Name = "groupButton";
            this.groupButton.Size = new System.Drawing.Size(23, 22);
            this.groupButton.Text = "Group Items";
            this.groupButton.UseLargeImage = false;
            this.groupButton.Click += new System.EventHandler(this.GroupItemsButtonClicked);
            // 
            // ungroupButton
            // 
            this.ungroupButton.AutoRepeatDelay = 0;
            this.ungroupButton.AutoRepeatInterval = 0;
            this.ungroupButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ungroupButton.IconSize = new System.Drawing.Size(0, 0);
            this.ungroupButton.ImageLarge = Properties.Resources.UngroupLarge;
            this.ungroupButton.ImageSmall = Properties.Resources.UngroupSmall;
            this.ungroupButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ungroupButton.Name = "ungroupButton";
            this.ungroupButton.Size = new System.Drawing.Size(23, 22);
            this.ungroupButton.Text = "Ungroup Items";
            this.ungroupButton.UseLargeImage = false;
            this.ungroupButton.Click += new System.EventHandler(this.UngroupItemsButtonClicked);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // joinEntitiesButton
            // 
            this.joinEntitiesButton.AutoRepeatDelay = 0;
            this.joinEntitiesButton.AutoRepeatInterval = 0;
            this.joinEntitiesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.joinEntitiesButton.IconSize = new System.Drawing.Size(0, 0);
            this.joinEntitiesButton.ImageSmall = Properties.Resources.JoinEntitiesSmall;
            this.joinEntitiesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.joinEntitiesButton.Name = "joinEntitiesButton";
            this.joinEntitiesButton.Size = new System.Drawing.Size(23, 22);
            this.joinEntitiesButton.Text = "Join Entities";
            this.joinEntitiesButton.UseLargeImage = false;
            this.joinEntitiesButton.Click += new System.EventHandler(this.JoinEntitiesButtonClicked);
            // 
            // negateShapesButton
            // 
            this.negateShapesButton.AutoRepeatDelay = 0;
            this.negateShapesButton.AutoRepeatInterval = 0;
            this.negateShapesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.negateShapesButton.IconSize = new System.Drawing.Size(0, 0);
            this.negateShapesButton.ImageLarge = Properties.Resources.NegateShapesLarge;
            this.negateShapesButton.ImageSmall = Properties.Resources.NegateShapesSmall;
            this.negateShapesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.negateShapesButton.Name = "negateShapesButton";
            this.negateShapesButton.Size = new System.Drawing.Size(23, 22);
            this.negateShapesButton.Text = "Negate Shapes";
            this.negateShapesButton.UseLargeImage = false;
            this.negateShapesButton.Click += new System.EventHandler(this.NegateShapesButtonClicked);
            // 
            // negateBelowButton
            // 
            this.negateBelowButton.AutoRepeatDelay = 0;
            this.negateBelowButton.AutoRepeatInterval = 0;
            this.negateBelowButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.negateBelowButton.IconSize = new System.Drawing.Size(0, 0);
            this.negateBelowButton.ImageLarge = Properties.Resources.NegateBelowLarge;
            this.negateBelowButton.ImageSmall = Properties.Resources.NegateBelowSmall;
            this.negateBelowButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.negateBelowButton.Name = "negateBelowButton";
            this.negateBelowButton.Size = new System.Drawing.Size(23, 22);
            this.negateBelowButton.Text = "negateshapes";
            this.negateBelowButton.UseLargeImage = false;
            this.negateBelowButton.Click += new System.EventHandler(this.NegateBelowButtonClicked);
            // 
            // negateAboveButton
            // 
            this.negateAboveButton.AutoRepeatDelay = 0;
            this.negateAboveButton.AutoRepeatInterval = 0;
            this.negateAboveButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.negateAboveButton.IconSize = new System.Drawing.Size(0, 0);
            this.negateAboveButton.ImageLarge = Properties.Resources.NegateAboveLarge;
            this.negateAboveButton.ImageSmall = Properties.Resources.NegateAboveSmall;
            this.negateAboveButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.negateAboveButton.Name = "negateAboveButton";
            this.negateAboveButton.Size = new System.Drawing.Size(23, 22);
            this.negateAboveButton.Text = "negateshapes";
            this.negateAboveButton.UseLargeImage = false;
            this.negateAboveButton.Click += new System.EventHandler(this.NegateAboveButtonClicked);
            // 
            // layerComboBox
            // 
            this.layerComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.layerComboBox.Name = "layerComboBox";
            this.layerComboBox.Size = new System.Drawing.Size(121, 25);
            this.layerComboBox.ToolTipText = "Layer";
            this.layerComboBox.Visible = false;
            this.layerComboBox.TextUpdate += new System.EventHandler(this.LayerComboBoxTextUpdate);
            // 
            // sortToolStrip
            // 
            this.sortToolStrip.Dock = System.Windows.Forms.DockStyle.Left;
            this.sortToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSortEntities});
            this.sortToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.sortToolStrip.Location = new System.Drawing.Point(0, 24);
            this.sortToolStrip.Name = "sortToolStrip";
            this.sortToolStrip.Size = new System.Drawing.Size(24, 321);
            this.sortToolStrip.TabIndex = 4;
            this.sortToolStrip.Text = "sortToolStrip";
            this.sortToolStrip.Visible = false;
            // 
            // btnSortEntities
            // 
            this.btnSortEntities.AutoRepeatDelay = 0;
            this.btnSortEntities.AutoRepeatInterval = 0;
            this.btnSortEntities.CheckOnClick = true;
            this.btnSortEntities.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSortEntities.IconSize = new System.Drawing.Size(0, 0);
            this.btnSortEntities.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSortEntities.Name = "btnSortEntities";
            this.btnSortEntities.Size = new System.Drawing.Size(21, 4);
            this.btnSortEntities.Text = "Sort Entities";
            this.btnSortEntities.UseLargeImage = false;
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.transformToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(851, 24);
            this.menuStrip.TabIndex = 3;
            this.menuStrip.Text = "menuStrip";
            // 
            // transformToolStripMenuItem
            // 
            this.transformToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.extentsToolStripMenuItem,
            this.rotateToolStripMenuItem,
            this.linearCopyToolStripMenuItem,
            this.arrayCopyToolStripMenuItem,
            this.scaleToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripMenuSeparator1,
            this.closedShapeCorrectToolStripMenuItem,
            this.toolStripMenuSeparator2,
            this.scaleToFeedrateToolStripMenuItem,
            this.removeHierarchyToolStripMenuItem,
            this.toolStripMenuSeparator3,
            this.groupToolStripMenuItem,
            this.ungroupToolStripMenuItem,
            this.toolStripMenuSeparator4,
            this.joinEntitiesToolStripMenuItem,
            this.negateShapesToolStripMenuItem,
            this.negateBelowToolStripMenuItem,
            this.negateAboveToolStripMenuItem});
            this.transformToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.transformToolStripMenuItem.MergeIndex = 3;
            this.transformToolStripMenuItem.Name = "transformToolStripMenuItem";
            this.transformToolStripMenuItem.Size = new System.Drawing.Size(74, 20);
            this.transformToolStripMenuItem.Text = "&Transform";
            // 
            // extentsToolStripMenuItem
            // 
            this.extentsToolStripMenuItem.Image = Properties.Resources.ExtentsSmall;
            this.extentsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.extentsToolStripMenuItem.Name = "extentsToolStripMenuItem";
            this.extentsToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.extentsToolStripMenuItem.Text = "&Extents...";
            this.extentsToolStripMenuItem.Click += new System.EventHandler(this.ExtentsButtonClicked);
            // 
            // rotateToolStripMenuItem
            // 
            this.rotateToolStripMenuItem.Image = Properties.Resources.RotateSmall;
            this.rotateToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.rotateToolStripMenuItem.Name = "rotateToolStripMenuItem";
            this.rotateToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.rotateToolStripMenuItem.Text = "&Rotate...";
            this.rotateToolStripMenuItem.Click += new System.EventHandler(this.RotationButtonClicked);
            // 
            // linearCopyToolStripMenuItem
            // 
            this.linearCopyToolStripMenuItem.Image = Properties.Resources.LinearCopySmall;
            this.linearCopyToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.linearCopyToolStripMenuItem.Name = "linearCopyToolStripMenuItem";
            this.linearCopyToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.linearCopyToolStripMenuItem.Text = "&Linear Copy...";
            this.linearCopyToolStripMenuItem.Click += new System.EventHandler(this.ArrayCopyButtonClicked);
            // 
            // arrayCopyToolStripMenuItem
            // 
            this.arrayCopyToolStripMenuItem.Image = Properties.Resources.ArrayCopy;
            this.arrayCopyToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.arrayCopyToolStripMenuItem.Name = "arrayCopyToolStripMenuItem";
            this.arrayCopyToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.arrayCopyToolStripMenuItem.Text = "&Array Copy...";
            this.arrayCopyToolStripMenuItem.Click += new System.EventHandler(this.ArrayCopyMenuItemClicked);
            // 
            // scaleToolStripMenuItem
            // 
            this.scaleToolStripMenuItem.Image = Properties.Resources.ScaleSmall;
            this.scaleToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.scaleToolStripMenuItem.Name = "scaleToolStripMenuItem";
            this.scaleToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.scaleToolStripMenuItem.Text = "&Scale...";
            this.scaleToolStripMenuItem.Click += new System.EventHandler(this.ScaleButtonClicked);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = Properties.Resources.DeleteSmall;
            this.deleteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.deleteToolStripMenuItem.Text = "&Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteButtonClicked);
            // 
            // toolStripMenuSeparator1
            // 
            this.toolStripMenuSeparator1.Name = "toolStripMenuSeparator1";
            this.toolStripMenuSeparator1.Size = new System.Drawing.Size(209, 6);
            // 
            // closedShapeCorrectToolStripMenuItem
            // 
            this.closedShapeCorrectToolStripMenuItem.Image = Properties.Resources.ClosedShapeCorrectSmall;
            this.closedShapeCorrectToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.closedShapeCorrectToolStripMenuItem.Name = "closedShapeCorrectToolStripMenuItem";
            this.closedShapeCorrectToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.closedShapeCorrectToolStripMenuItem.Text = "&Closed Shape Correct";
            this.closedShapeCorrectToolStripMenuItem.Click += new System.EventHandler(this.ClosedShapeCorrectButtonClicked);
            // 
            // toolStripMenuSeparator2
            // 
            this.toolStripMenuSeparator2.Name = "toolStripMenuSeparator2";
            this.toolStripMenuSeparator2.Size = new System.Drawing.Size(209, 6);
            // 
            // scaleToFeedrateToolStripMenuItem
            // 
            this.scaleToFeedrateToolStripMenuItem.Image = Properties.Resources.ScaleToFeedrateSmall;
            this.scaleToFeedrateToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.scaleToFeedrateToolStripMenuItem.Name = "scaleToFeedrateToolStripMenuItem";
            this.scaleToFeedrateToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
            this.scaleToFeedrateToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.scaleToFeedrateToolStripMenuItem.Text = "Scale To &Feedrate";
            this.scaleToFeedrateToolStripMenuItem.Click += new System.EventHandler(this.ScaleToFeedrateButtonClicked);
            // 
            // removeHierarchyToolStripMenuItem
            // 
            this.removeHierarchyToolStripMenuItem.Image = Properties.Resources.RemoveHierarchySmall;
            this.removeHierarchyToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.removeHierarchyToolStripMenuItem.Name = "removeHierarchyToolStripMenuItem";
            this.removeHierarchyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.K)));
            this.removeHierarchyToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.removeHierarchyToolStripMenuItem.Text = "Remove &Hierarchy";
            this.removeHierarchyToolStripMenuItem.Click += new System.EventHandler(this.RemoveHierarchyButtonClicked);
            // 
            // toolStripMenuSeparator3
            // 
            this.toolStripMenuSeparator3.Name = "toolStripMenuSeparator3";
            this.toolStripMenuSeparator3.Size = new System.Drawing.Size(209, 6);
            // 
            // groupToolStripMenuItem
            // 
            this.groupToolStripMenuItem.Image = Properties.Resources.GroupSmall;
            this.groupToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.groupToolStripMenuItem.Name = "groupToolStripMenuItem";
            this.groupToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.groupToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.groupToolStripMenuItem.Text = "&Group Items";
            this.groupToolStripMenuItem.Click += new System.EventHandler(this.GroupItemsButtonClicked);
            // 
            // ungroupToolStripMenuItem
            // 
            this.ungroupToolStripMenuItem.Image = Properties.Resources.UngroupSmall;
            this.ungroupToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ungroupToolStripMenuItem.Name = "ungroupToolStripMenuItem";
            this.ungroupToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.U)));
            this.ungroupToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.ungroupToolStripMenuItem.Text = "&Ungroup Items";
            this.ungroupToolStripMenuItem.Click += new System.EventHandler(this.UngroupItemsButtonClicked);
            // 
            // toolStripMenuSeparator4
            // 
            this.toolStripMenuSeparator4.Name = "toolStripMenuSeparator4";
            this.toolStripMenuSeparator4.Size = new System.Drawing.Size(209, 6);
            // 
            // joinEntitiesToolStripMenuItem
            // 
            this.joinEntitiesToolStripMenuItem.Image = Properties.Resources.JoinEntitiesSmall;
            this.joinEntitiesToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.joinEntitiesToolStripMenuItem.Name = "joinEntitiesToolStripMenuItem";
            this.joinEntitiesToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.joinEntitiesToolStripMenuItem.Text = "&Join Entities";
            this.joinEntitiesToolStripMenuItem.Click += new System.EventHandler(this.JoinEntitiesButtonClicked);
            // 
            // negateShapesToolStripMenuItem
            // 
            this.negateShapesToolStripMenuItem.Image = Properties.Resources.NegateShapesSmall;
            this.negateShapesToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.negateShapesToolStripMenuItem.Name = "negateShapesToolStripMenuItem";
            this.negateShapesToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.negateShapesToolStripMenuItem.Text = "&Negate Shapes";
            this.negateShapesToolStripMenuItem.Click += new System.EventHandler(this.NegateShapesButtonClicked);
            // 
            // negateBelowToolStripMenuItem
            // 
            this.negateBelowToolStripMenuItem.Image = Properties.Resources.NegateBelowSmall;
            this.negateBelowToolStripMenuItem.Name = "negateBelowToolStripMenuItem";
            this.negateBelowToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.negateBelowToolStripMenuItem.Text = "Negate &Below";
            this.negateBelowToolStripMenuItem.Click += new System.EventHandler(this.NegateBelowButtonClicked);
            // 
            // negateAboveToolStripMenuItem
            // 
            this.negateAboveToolStripMenuItem.Image = Properties.Resources.NegateAboveSmall;
            this.negateAboveToolStripMenuItem.Name = "negateAboveToolStripMenuItem";
            this.negateAboveToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.negateAboveToolStripMenuItem.Text = "Negate &Above";
            this.negateAboveToolStripMenuItem.Click += new System.EventHandler(this.NegateAboveButtonClicked);
            // 
            // Ribbon
            // 
            this.Ribbon.ActiveTabPage = this.transformRibbonPage;
            this.Ribbon.Controls.Add(this.transformRibbonPage);
            this.Ribbon.Cursor = System.Windows.Forms.Cursors.Default;
            this.Ribbon.Location = new System.Drawing.Point(12, 100);
            this.Ribbon.Name = "Ribbon";
            this.Ribbon.Size = new System.Drawing.Size(827, 134);
            this.Ribbon.TabIndex = 29;
            // 
            // transformRibbonPage
            // 
            this.transformRibbonPage.ButtonOrder = 0;
            this.transformRibbonPage.HotkeyText = "T";
            this.transformRibbonPage.Items.Add(this.transformRibbonPanel);
            this.transformRibbonPage.Items.Add(this.organizeRibbonPanel);
            this.transformRibbonPage.Location = new System.Drawing.Point(2, 31);
            this.transformRibbonPage.ManualSortIndex = -10;
            this.transformRibbonPage.Name = "transformRibbonPage";
            this.transformRibbonPage.Size = new System.Drawing.Size(821, 99);
            this.transformRibbonPage.Text = "Transform";
            this.transformRibbonPage.Activated += new System.EventHandler(this.RibbonPageActivated);
            // 
            // transformRibbonPanel
            // 
            this.transformRibbonPanel.Configuration.CaptionConfiguration.ShowDialogConfiguration.Visible = QTristateBool.False;
            this.transformRibbonPanel.Configuration.MinimumSize = new System.Drawing.Size(10, 10);
            this.transformRibbonPanel.Icon = ((System.Drawing.Icon)(resources.GetObject("transformRibbonPanel.Icon")));
            this.transformRibbonPanel.Items.Add(this.extentsItemGroup);
            this.transformRibbonPanel.Items.Add(this.copyItemGroup);
            this.transformRibbonPanel.Items.Add(this.negateItemGroup);
            this.transformRibbonPanel.Items.Add(this.shapeItemGroup);
            this.transformRibbonPanel.Items.Add(this.ribbonSeparator1);
            this.transformRibbonPanel.Items.Add(this.rotateItemGroup);
            this.transformRibbonPanel.Items.Add(this.ribbonSeparator2);
            this.transformRibbonPanel.Items.Add(this.deleteRibbonItem);
            this.transformRibbonPanel.Title = "Transform";
            this.transformRibbonPanel.ItemActivated += new QCompositeEventHandler(this.RibbonPanelItemActivated);
            // 
            // extentsItemGroup
            // 
            this.extentsItemGroup.Configuration.Direction = QPartDirection.Vertical;
            this.extentsItemGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.extentsItemGroup.Items.Add(this.extentsRibbonItem);
            // 
            // extentsRibbonItem
            // 
            this.extentsRibbonItem.Configuration.Direction = QPartDirection.Vertical;
            this.extentsRibbonItem.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.extentsRibbonItem.HotkeyText = "E";
            this.extentsRibbonItem.Title = "Extents";
            this.extentsRibbonItem.ToolTipText = "Extents";
            this.extentsRibbonItem.ItemActivated += new QCompositeEventHandler(this.extentsRibbonItem_ItemActivated);
            // 
            // copyItemGroup
            // 
            this.copyItemGroup.Configuration.Direction = QPartDirection.Vertical;
            this.copyItemGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.copyItemGroup.Items.Add(this.linearCopyRibbonItem);
            this.copyItemGroup.Items.Add(this.arrayCopyRibbonItem);
            this.copyItemGroup.Items.Add(this.scaleRibbonItem);
            // 
            // linearCopyRibbonItem
            // 
            this.linearCopyRibbonItem.HotkeyText = "L";
            this.linearCopyRibbonItem.Title = "ArrayCopy";
            this.linearCopyRibbonItem.ToolTipText = "ArrayCopy";
            this.linearCopyRibbonItem.ItemActivated += new QCompositeEventHandler(this.linearCopyRibbonItem_ItemActivated);
            // 
            // arrayCopyRibbonItem
            // 
            this.arrayCopyRibbonItem.HotkeyText = "A";
            this.arrayCopyRibbonItem.Title = "Array Copy";
            this.arrayCopyRibbonItem.ToolTipText = "Array Copy";
            this.arrayCopyRibbonItem.ItemActivated += new QCompositeEventHandler(this.arrayCopyRibbonItem_ItemActivated);
            // 
            // scaleRibbonItem
            // 
            this.scaleRibbonItem.HotkeyText = "S";
            this.scaleRibbonItem.Title = "Scale";
            this.scaleRibbonItem.ToolTipText = "Scale";
            this.scaleRibbonItem.ItemActivated += new QCompositeEventHandler(this.scaleRibbonItem_ItemActivated);
            // 
            // negateItemGroup
            // 
            this.negateItemGroup.Configuration.Direction = QPartDirection.Vertical;
            this.negateItemGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.negateItemGroup.Configuration.StretchVertical = true;
            this.negateItemGroup.Items.Add(this.negateBelowRibbonItem);
            this.negateItemGroup.Items.Add(this.negateAboveRibbonItem);
            // 
            // negateBelowRibbonItem
            // 
            this.negateBelowRibbonItem.Configuration.Margin = new QMargin(0, 6, 0, 0);
            this.negateBelowRibbonItem.HotkeyText = "B";
            this.negateBelowRibbonItem.Title = "Negate Below";
            this.negateBelowRibbonItem.ToolTipText = "Negate Below";
            this.negateBelowRibbonItem.ItemActivated += new QCompositeEventHandler(this.negateBelowRibbonItem_ItemActivated);
            // 
            // negateAboveRibbonItem
            // 
            this.negateAboveRibbonItem.Configuration.Margin = new QMargin(0, 6, 0, 0);
            this.negateAboveRibbonItem.HotkeyText = "V";
            this.negateAboveRibbonItem.Title = "Negate Above";
            this.negateAboveRibbonItem.ToolTipText = "Negate Above";
            this.negateAboveRibbonItem.ItemActivated += new QCompositeEventHandler(this.negateAboveRibbonItem_ItemActivated);
            // 
            // shapeItemGroup
            // 
            this.shapeItemGroup.Configuration.Direction = QPartDirection.Vertical;
            this.shapeItemGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.shapeItemGroup.Configuration.StretchVertical = true;
            this.shapeItemGroup.Items.Add(this.negateShapesRibbonItem);
            this.shapeItemGroup.Items.Add(this.joinEntitiesRibbonItem);
            // 
            // negateShapesRibbonItem
            // 
            this.negateShapesRibbonItem.Configuration.Margin = new QMargin(0, 6, 0, 0);
            this.negateShapesRibbonItem.HotkeyText = "N";
            this.negateShapesRibbonItem.Title = "Negate Shapes";
            this.negateShapesRibbonItem.ToolTipText = "Negate Shapes";
            this.negateShapesRibbonItem.ItemActivated += new QCompositeEventHandler(this.negateShapesRibbonItem_ItemActivated);
            // 
            // joinEntitiesRibbonItem
            // 
            this.joinEntitiesRibbonItem.Configuration.Margin = new QMargin(0, 6, 0, 0);
            this.joinEntitiesRibbonItem.HotkeyText = "J";
            this.joinEntitiesRibbonItem.Title = "Join Entities";
            this.joinEntitiesRibbonItem.ToolTipText = "Join Entities";
            this.joinEntitiesRibbonItem.ItemActivated += new QCompositeEventHandler(this.joinEntitiesRibbonItem_ItemActivated);
            // 
            // rotateItemGroup
            // 
            this.rotateItemGroup.Configuration.Direction = QPartDirection.Vertical;
            this.rotateItemGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.rotateItemGroup.Items.Add(this.rotateRibbonItem);
            this.rotateItemGroup.Items.Add(this.rotateItemBar);
            // 
            // rotateRibbonItem
            // 
            this.rotateRibbonItem.Configuration.Direction = QPartDirection.Vertical;
            this.rotateRibbonItem.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(24, 24);
            this.rotateRibbonItem.Configuration.MinimumSize = new System.Drawing.Size(67, 22);
            this.rotateRibbonItem.HotkeyText = "R";
            this.rotateRibbonItem.Title = "Rotate";
            this.rotateRibbonItem.ToolTipText = "Rotate";
            this.rotateRibbonItem.ItemActivated += new QCompositeEventHandler(this.rotateRibbonItem_ItemActivated);
            // 
            // rotateItemBar
            // 
            this.rotateItemBar.Items.Add(this.rotateMinusRibbonItem);
            this.rotateItemBar.Items.Add(this.rotatePlusRibbonItem);
            // 
            // rotateMinusRibbonItem
            // 
            this.rotateMinusRibbonItem.Configuration.Direction = QPartDirection.Vertical;
            this.rotateMinusRibbonItem.Configuration.MinimumSize = new System.Drawing.Size(24, 24);
            this.rotateMinusRibbonItem.HotkeyText = "1";
            this.rotateMinusRibbonItem.Title = "-45";
            this.rotateMinusRibbonItem.ToolTipText = "Rotate -45 degrees";
            this.rotateMinusRibbonItem.ItemActivated += new QCompositeEventHandler(this.rotateMinusRibbonItem_ItemActivated);
            // 
            // rotatePlusRibbonItem
            // 
            this.rotatePlusRibbonItem.Configuration.Direction = QPartDirection.Vertical;
            this.rotatePlusRibbonItem.Configuration.MinimumSize = new System.Drawing.Size(24, 24);
            this.rotatePlusRibbonItem.HotkeyText = "2";
            this.rotatePlusRibbonItem.Title = "+45";
            this.rotatePlusRibbonItem.ToolTipText = "Rotate +45 degrees";
            this.rotatePlusRibbonItem.ItemActivated += new QCompositeEventHandler(this.rotatePlusRibbonItem_ItemActivated);
            // 
            // deleteRibbonItem
            // 
            this.deleteRibbonItem.Configuration.Direction = QPartDirection.Vertical;
            this.deleteRibbonItem.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.deleteRibbonItem.Configuration.TitleConfiguration.ContentAlignmentHorizontal = QPartAlignment.Centered;
            this.deleteRibbonItem.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(60, 0);
            this.deleteRibbonItem.Configuration.TitleConfiguration.MinimumSize = new System.Drawing.Size(0, 35);
            this.deleteRibbonItem.Configuration.TitleConfiguration.WrapText = true;
            this.deleteRibbonItem.HotkeyText = "D";
            this.deleteRibbonItem.Shortcut = System.Windows.Forms.Shortcut.Del;
            this.deleteRibbonItem.Title = "Delete";
            this.deleteRibbonItem.ToolTipText = "Delete Selection";
            this.deleteRibbonItem.ItemActivated += new QCompositeEventHandler(this.deleteRibbonItem_ItemActivated);
            // 
            // organizeRibbonPanel
            // 
            this.organizeRibbonPanel.Icon = ((System.Drawing.Icon)(resources.GetObject("organizeRibbonPanel.Icon")));
            this.organizeRibbonPanel.Items.Add(this.scaleToFeedrateRibbonItem);
            this.organizeRibbonPanel.Items.Add(this.correctItemGroup);
            this.organizeRibbonPanel.Items.Add(this.groupItemGroup);
            this.organizeRibbonPanel.Title = "Organize";
            // 
            // scaleToFeedrateRibbonItem
            // 
            this.scaleToFeedrateRibbonItem.Configuration.Direction = QPartDirection.Vertical;
            this.scaleToFeedrateRibbonItem.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.scaleToFeedrateRibbonItem.Configuration.TitleConfiguration.ContentAlignmentHorizontal = QPartAlignment.Centered;
            this.scaleToFeedrateRibbonItem.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(60, 0);
            this.scaleToFeedrateRibbonItem.Configuration.TitleConfiguration.WrapText = true;
            this.scaleToFeedrateRibbonItem.HotkeyText = "F";
            this.scaleToFeedrateRibbonItem.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
            this.scaleToFeedrateRibbonItem.Title = "Scale To Feedrate";
            this.scaleToFeedrateRibbonItem.ToolTipText = "Scale To Feedrate (Ctrl+L)";
            this.scaleToFeedrateRibbonItem.ItemActivated += new QCompositeEventHandler(this.scaleToFeedrateRibbonItem_ItemActivated);
            // 
            // correctItemGroup
            // 
            this.correctItemGroup.Configuration.Direction = QPartDirection.Vertical;
            this.correctItemGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.correctItemGroup.Items.Add(this.closedShapeCorrectRibbonItem);
            this.correctItemGroup.Items.Add(this.removeHierarchyRibbonItem);
            // 
            // closedShapeCorrectRibbonItem
            // 
            this.closedShapeCorrectRibbonItem.Configuration.Margin = new QMargin(0, 6, 0, 0);
            this.closedShapeCorrectRibbonItem.HotkeyText = "C";
            this.closedShapeCorrectRibbonItem.Title = "Closed Shape Correct";
            this.closedShapeCorrectRibbonItem.ToolTipText = "Closed Shape Correct";
            this.closedShapeCorrectRibbonItem.ItemActivated += new QCompositeEventHandler(this.closedShapeCorrectRibbonItem_ItemActivated);
            // 
            // removeHierarchyRibbonItem
            // 
            this.removeHierarchyRibbonItem.Configuration.Margin = new QMargin(0, 6, 0, 0);
            this.removeHierarchyRibbonItem.HotkeyText = "H";
            this.removeHierarchyRibbonItem.Shortcut = System.Windows.Forms.Shortcut.CtrlK;
            this.removeHierarchyRibbonItem.Title = "Remove Hierarchy";
            this.removeHierarchyRibbonItem.ToolTipText = "Remove Hierarchy (Ctrl+K)";
            this.removeHierarchyRibbonItem.ItemActivated += new QCompositeEventHandler(this.removeHierarchyRibbonItem_ItemActivated);
            // 
            // groupItemGroup
            // 
            this.groupItemGroup.Configuration.Direction = QPartDirection.Vertical;
            this.groupItemGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.groupItemGroup.Items.Add(this.groupRibbonItem);
            this.groupItemGroup.Items.Add(this.ungroupRibbonItem);
            // 
            // groupRibbonItem
            // 
            this.groupRibbonItem.Configuration.Margin = new QMargin(0, 6, 0, 0);
            this.groupRibbonItem.HotkeyText = "G";
            this.groupRibbonItem.Shortcut = System.Windows.Forms.Shortcut.CtrlG;
            this.groupRibbonItem.Title = "Group Items";
            this.groupRibbonItem.ToolTipText = "Group Items (Ctrl+G)";
            this.groupRibbonItem.ItemActivated += new QCompositeEventHandler(this.groupRibbonItem_ItemActivated);
            // 
            // ungroupRibbonItem
            // 
            this.ungroupRibbonItem.Configuration.Margin = new QMargin(0, 6, 0, 0);
            this.ungroupRibbonItem.HotkeyText = "U";
            this.ungroupRibbonItem.Shortcut = System.Windows.Forms.Shortcut.CtrlU;
            this.ungroupRibbonItem.Title = "Ungroup Items";
            this.ungroupRibbonItem.ToolTipText = "Ungroup Items (Ctrl+U)";
            this.ungroupRibbonItem.ItemActivated += new QCompositeEventHandler(this.ungroupRibbonItem_ItemActivated);
            // 
            // FormTransform
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(851, 345);
            this.Controls.Add(this.Ribbon);
            this.Controls.Add(this.transformToolStrip);
            this.Controls.Add(this.sortToolStrip);
            this.Controls.Add(this.menuStrip);
            this.Enabled = false;
            this.Location = new System.Drawing.Point(10000, 10000);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "FormTransform";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FormTransform";
            this.Load += new System.EventHandler(this.FormTransform_Load);
            this.transformToolStrip.ResumeLayout(false);
            this.transformToolStrip.PerformLayout();
            this.sortToolStrip.ResumeLayout(false);
            this.sortToolStrip.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Ribbon)).EndInit();
            this.Ribbon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.transformRibbonPage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private ArtControlLibrary.ToolStripButtonEx linearCopyButton;
        private ArtControlLibrary.ToolStripButtonEx arrayCopyButton;
        private ArtControlLibrary.ToolStripButtonEx deleteButton;
        private ArtControlLibrary.ToolStripButtonEx rotateButton;
        private System.Windows.Forms.ToolStrip transformToolStrip;
        private ArtControlLibrary.ToolStripButtonEx extentsButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private ArtControlLibrary.ToolStripButtonEx closedShapeCorrectButton;
        private ArtControlLibrary.ToolStripButtonEx joinEntitiesButton;
        private ArtControlLibrary.ToolStripButtonEx scaleToFeedrateButton;
        private ArtControlLibrary.ToolStripButtonEx removeHierarchyButton;
        private System.Windows.Forms.ToolStrip sortToolStrip;
        private ArtControlLibrary.ToolStripButtonEx btnSortEntities;
        private System.Windows.Forms.ToolStripMenuItem rotateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem linearCopyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem arrayCopyToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem transformToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem extentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuSeparator1;
        private System.Windows.Forms.ToolStripMenuItem closedShapeCorrectToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuSeparator2;
        private System.Windows.Forms.ToolStripMenuItem scaleToFeedrateToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem groupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ungroupToolStripMenuItem;
        private System.Windows.Forms.ToolStripComboBox layerComboBox;
        private System.Windows.Forms.ToolStripMenuItem removeHierarchyToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuSeparator4;
        private System.Windows.Forms.ToolStripMenuItem joinEntitiesToolStripMenuItem;
        private ArtControlLibrary.ToolStripButtonEx groupButton;
        private ArtControlLibrary.ToolStripButtonEx ungroupButton;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem negateShapesToolStripMenuItem;
        private ArtControlLibrary.ToolStripButtonEx negateShapesButton;
        private ArtControlLibrary.ToolStripButtonEx negateBelowButton;
        private System.Windows.Forms.ToolStripMenuItem negateBelowToolStripMenuItem;
        private ArtControlLibrary.ToolStripButtonEx negateAboveButton;
        private System.Windows.Forms.ToolStripMenuItem negateAboveToolStripMenuItem;
        private ArtControlLibrary.ToolStripButtonEx scaleButton;
        private System.Windows.Forms.ToolStripMenuItem scaleToolStripMenuItem;
        private Qios.DevSuite.Components.Ribbon.QRibbon Ribbon;
        private Qios.DevSuite.Components.Ribbon.QRibbonPage transformRibbonPage;
        private Qios.DevSuite.Components.Ribbon.QRibbonPanel transformRibbonPanel;
        private Qios.DevSuite.Components.Ribbon.QRibbonItemGroup extentsItemGroup;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem extentsRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonItemGroup copyItemGroup;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem arrayCopyRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonItemGroup negateItemGroup;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem linearCopyRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonItemGroup rotateItemGroup;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem rotateRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonItemBar rotateItemBar;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem rotateMinusRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem rotatePlusRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonSeparator ribbonSeparator1;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem deleteRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonSeparator ribbonSeparator2;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem scaleRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem negateBelowRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem negateAboveRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonPanel organizeRibbonPanel;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem scaleToFeedrateRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonItemGroup correctItemGroup;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem closedShapeCorrectRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem removeHierarchyRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonItemGroup groupItemGroup;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem groupRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonItemGroup shapeItemGroup;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem negateShapesRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem joinEntitiesRibbonItem;
        private Qios.DevSuite.Components.Ribbon.QRibbonItem ungroupRibbonItem;
    }
}
