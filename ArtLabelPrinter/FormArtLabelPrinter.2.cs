/*
 * Hosts label printing for parts, nested parts, sheets and waste (remnant) sheets inside an MDI
 * parent window, which it reaches only through reflection. On Load, initSectionReferences resolves
 * the parent's public methods into MethodInfo fields and opens a display document. The hidden
 * form's toolbars and ribbon are then handed to the parent, and the stored printing settings are
 * migrated and given defaults. Commands arrive either as menu, toolbar and ribbon events or as
 * text through Execute, which keeps the parsed arguments in _ExecArgs until its branch finishes.
 * Most print and preview paths check the layout file with validate, build a part or sheet print
 * document over dataBase, and then invoke a delegate obtained from CaldaRen.LicenceSecurity; nest
 * labels are passed to non-public methods of the parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace ArtLabelPrinter
{
	public class FormArtLabelPrinter : Form
	{
		/// <summary>
		/// Dialog captions, also passed to validate and DynSelectPrintingRange as the printing
		/// object name; the part print title is built at compile time from
		/// LabelGlobals.ShopLabelText, so that member must be a constant.
		/// </summary>
		private const string PreviewPartLabelTitle = "Print Preview Part Label";
		private const string PrintPartLabelTitle = "Print " + LabelGlobals.ShopLabelText + " part label";
		private const string PreviewNestLabelTitle = "Print Preview Nest Label";
		private const string PrintNestLabelTitle = "Print Nest Label";
		private const string PrintSheetLabelTitle = "Print Sheet Label";
		private const string PrintWasteSheetLabelTitle = "Print Waste Sheet Label";
		private const string PreviewSheetLabelTitle = "Print Preview Sheet Label";
		private const string PreviewWasteSheetLabelTitle = "Print Preview Waste Sheet Label";

		/// <summary>
		/// Designer container; it is disposed in Dispose only when it is non-null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Methods and properties of the MDI parent's runtime type, filled by initSectionReferences
		/// during Load; every method here that invokes one of them depends on Load having run
		/// first.
		/// </summary>
		System.Reflection.MethodInfo add_DocumentWindows;
		System.Reflection.PropertyInfo[] props_document;
		System.Reflection.MethodInfo open_document;

		System.Reflection.MethodInfo InitializeToolbar;
		System.Reflection.MethodInfo InitializeMenus;
		System.Reflection.MethodInfo InitializeRibbon;

		System.Reflection.MethodInfo EnableToolbar;
		System.Reflection.MethodInfo EnableMenus;
		System.Reflection.MethodInfo DisableToolbar;
		System.Reflection.MethodInfo DisableMenus;

		System.Reflection.MethodInfo CheckButton;
		System.Reflection.MethodInfo ChangeActiveMenu;

		/// <summary>
		/// Progress and status methods of the parent, public so that other code holding this form
		/// can invoke them on the parent.
		/// </summary>
		public System.Reflection.MethodInfo
			_UpdateProgressBar,
			_ShowProgressBar,
			_ShowStatusText;

		private System.Reflection.MethodInfo AllowEvents;
		private System.Reflection.MethodInfo AllowMenuEvents;
		private System.Reflection.MethodInfo RemoveMenuItemText;
		private System.Reflection.MethodInfo UpdateToolbar;
		private System.Reflection.MethodInfo AddMenuItem;
		private System.Reflection.MethodInfo showExcludingTop;
		private System.Reflection.MethodInfo RemoveToolbar;

		/// <summary>
		/// Arguments of the command currently being run by Execute; they are appended rather than
		/// replaced, so every Execute branch clears the list when it finishes.
		/// </summary>
		private List<String> _ExecArgs;

		/// <summary>
		/// Display document opened through the parent's OpenDocument; it is opened at most once,
		/// because initSectionReferences skips the call while this is non-null.
		/// </summary>
		internal ArtDisplay.FormDisplay displayForm;
		/// <summary>
		/// Starts as an empty database of its own until SetDataBase supplies the shared one; every
		/// print document and GetBounds read from whichever instance is current.
		/// </summary>
		internal ArtDataSet.ArtTSDataBase dataBase = new ArtDataSet.ArtTSDataBase();

		/// <summary>
		/// The argument list is created after InitializeComponent, before any Load or Execute can
		/// use it.
		/// </summary>
		public FormArtLabelPrinter()
		{
			InitializeComponent();

			_ExecArgs = new List<string>();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on an explicit dispose, not during
			// finalization.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region User Interface

		/// <summary>
		/// Builds a form that starts disabled and is placed at (10000, 10000) with a manual start
		/// position, so it stays outside the usual screen area. Its disabled menu strip, its two
		/// hidden tool strips and the ribbon, whose Nesting panel is hidden, exist to be merged
		/// into or handed to the MDI parent. Menu items carry MergeAction and MergeIndex values for
		/// merging into the parent's menus.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.toolStrip2 = new System.Windows.Forms.ToolStrip();
			this.tlbbtnPreviewParts = new System.Windows.Forms.ToolStripButton();
			this.tlbbtnPreviewSheets = new System.Windows.Forms.ToolStripButton();
			this.menuPsheet = new System.Windows.Forms.MenuStrip();
			this.menuStripLabels = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSDesignLabels = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSDesignParts = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSDesignNestParts = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSDesignSheets = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSDesignWaste = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSPreviewLabels = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSPreviewParts = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSPreviewNestParts = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSPreviewSheets = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSPreviewWaste = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSPrintLabels = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSPrintParts = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSPrintNestLabels = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSPrintSheets = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSPrintWaste = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSeparator0 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.buttonLabel = new System.Windows.Forms.ToolStripButton();
			this.ribbonLayoutDesigner = new Qios.DevSuite.Components.Ribbon.QRibbon();
			this.ribbonPage1 = new Qios.DevSuite.Components.Ribbon.QRibbonPage();
			this.ribbonItemDesignerCaption = new Qios.DevSuite.Components.Ribbon.QRibbonPanel();
			this.ribbonItemDesignerCommand = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.ribbonDesignerItemGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
			this.ribbonItemPartsDesigner = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.ribbonItemSheetsDesigner = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.ribbonItemPreviewCaption = new Qios.DevSuite.Components.Ribbon.QRibbonPanel();
			this.ribbonItemPreviewCommand = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.ribbonPreviewItemGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
			this.ribbonItemPreviewParts = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.ribbonItemPreviewSheets = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.ribbonItemPrintingCaption = new Qios.DevSuite.Components.Ribbon.QRibbonPanel();
			this.ribbonItemPrintingCommand = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.ribbonPrintingItemGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
			this.ribbonItemPrintParts = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.ribbonItemPrintSheets = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.ribbonItemNestingCaption = new Qios.DevSuite.Components.Ribbon.QRibbonPanel();
			this.ribbonItemNestingCommand = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.ribbonItemNestingItemGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
			this.ribbonItemPreviewNesting = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.ribbonItemPrintNesting = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.toolStrip2.SuspendLayout();
			this.menuPsheet.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ribbonLayoutDesigner)).BeginInit();
			this.ribbonLayoutDesigner.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ribbonPage1)).BeginInit();
			this.SuspendLayout();
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(313, 249);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(74, 17);
			this.checkBox1.TabIndex = 0;
			this.checkBox1.Text = "checkBox1";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// toolStrip2
			// 
			this.toolStrip2.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.toolStrip2.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tlbbtnPreviewParts,
            this.tlbbtnPreviewSheets});
			this.toolStrip2.Location = new System.Drawing.Point(655, 24);
			this.toolStrip2.Name = "toolStrip2";
			this.toolStrip2.Size = new System.Drawing.Size(58, 25);
			this.toolStrip2.TabIndex = 12;
			this.toolStrip2.Text = "toolStrip2";
			this.toolStrip2.Visible = false;
			// 
			// tlbbtnPreviewParts
			// 
			this.tlbbtnPreviewParts.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tlbbtnPreviewParts.Image = (System.Drawing.Image)ImageResources.ArtToolBar_267_Preview_parts();
			this.tlbbtnPreviewParts.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tlbbtnPreviewParts.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tlbbtnPreviewParts.Name = "tlbbtnPreviewParts";
			this.tlbbtnPreviewParts.Size = new System.Drawing.Size(23, 22);
			this.tlbbtnPreviewParts.Text = "Preview parts";
			this.tlbbtnPreviewParts.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tlbbtnPreviewParts.Click += new System.EventHandler(this.tlbbtnPreviewParts_Click);
			// 
			// tlbbtnPreviewSheets
			// 
			this.tlbbtnPreviewSheets.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tlbbtnPreviewSheets.Image = (System.Drawing.Image)ImageResources.preview_sheets();
			this.tlbbtnPreviewSheets.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tlbbtnPreviewSheets.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tlbbtnPreviewSheets.Name = "tlbbtnPreviewSheets";
			this.tlbbtnPreviewSheets.Size = new System.Drawing.Size(23, 22);
			this.tlbbtnPreviewSheets.Text = "Preview sheets";
			this.tlbbtnPreviewSheets.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tlbbtnPreviewSheets.Click += new System.EventHandler(this.tlbbtnPreviewSheets_Click);
			// 
			// menuPsheet
			// 
			this.menuPsheet.Enabled = false;
			this.menuPsheet.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuStripLabels});
			this.menuPsheet.Location = new System.Drawing.Point(0, 0);
			this.menuPsheet.Name = "menuPsheet";
			this.menuPsheet.Size = new System.Drawing.Size(831, 24);
			this.menuPsheet.TabIndex = 30;
			this.menuPsheet.Text = "Shop labels";
			// 
			// menuStripLabels
			// 
			this.menuStripLabels.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuSDesignLabels,
            this.menuSPreviewLabels,
            this.menuSPrintLabels,
            this.menuSeparator0});
			this.menuStripLabels.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
			this.menuStripLabels.Name = "menuStripLabels";
			this.menuStripLabels.Size = new System.Drawing.Size(37, 20);
			this.menuStripLabels.Text = "Labels";
			this.menuStripLabels.Click += new System.EventHandler(this.menuStripLabels_Click);
			// 
			// menuSDesignLabels
			// 
			this.menuSDesignLabels.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuSDesignParts,
            this.menuSDesignNestParts,
            this.menuSDesignSheets,
            this.menuSDesignWaste});
			this.menuSDesignLabels.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.menuSDesignLabels.MergeIndex = 19;
			this.menuSDesignLabels.Name = "menuSDesignLabels";
			this.menuSDesignLabels.Size = new System.Drawing.Size(151, 22);
			this.menuSDesignLabels.Text = "Design";
			// 
			// menuSDesignParts
			// 
			this.menuSDesignParts.Image = (System.Drawing.Image)ImageResources.preview_sheets();
			this.menuSDesignParts.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuSDesignParts.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.menuSDesignParts.MergeIndex = 16;
			this.menuSDesignParts.Name = "menuSDesignParts";
			this.menuSDesignParts.Size = new System.Drawing.Size(254, 22);
			this.menuSDesignParts.Text = "Design part labels";
			this.menuSDesignParts.Click += new System.EventHandler(this.tlbbtnPreviewSheets_Click);
			// 
			// menuSDesignNestParts
			// 
			this.menuSDesignNestParts.Image = (System.Drawing.Image)ImageResources.preview_sheets();
			this.menuSDesignNestParts.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuSDesignNestParts.Name = "menuSDesignNestParts";
			this.menuSDesignNestParts.Size = new System.Drawing.Size(254, 22);
			this.menuSDesignNestParts.Text = "Design nest part labels";
			this.menuSDesignNestParts.Click += new System.EventHandler(this.btnPreview_Click);
			// 
			// menuSDesignSheets
			// 
			this.menuSDesignSheets.Image = (System.Drawing.Image)ImageResources.preview_sheets();
			this.menuSDesignSheets.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuSDesignSheets.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.menuSDesignSheets.MergeIndex = 16;
			this.menuSDesignSheets.Name = "menuSDesignSheets";
			this.menuSDesignSheets.Size = new System.Drawing.Size(254, 22);
			this.menuSDesignSheets.Text = "Design sheet labels";
			this.menuSDesignSheets.Click += new System.EventHandler(this.menuSDesignSheets_Click);
			// 
			// menuSDesignWaste
			// 
			this.menuSDesignWaste.Image = (System.Drawing.Image)ImageResources.preview_sheets();
			this.menuSDesignWaste.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuSDesignWaste.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.menuSDesignWaste.MergeIndex = 16;
			this.menuSDesignWaste.Name = "menuSDesignWaste";
			this.menuSDesignWaste.Size = new System.Drawing.Size(254, 22);
			this.menuSDesignWaste.Text = "Design waste sheet labels";
			this.menuSDesignWaste.Click += new System.EventHandler(this.menuSDesignWaste_Click);
			// 
			// menuSPreviewLabels
			// 
			this.menuSPreviewLabels.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuSPreviewParts,
            this.menuSPreviewNestParts,
            this.menuSPreviewSheets,
            this.menuSPreviewWaste});
			this.menuSPreviewLabels.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.menuSPreviewLabels.MergeIndex = 20;
			this.menuSPreviewLabels.Name = "menuSPreviewLabels";
			this.menuSPreviewLabels.Size = new System.Drawing.Size(151, 22);
			this.menuSPreviewLabels.Text = "Preview";
			// 
			// menuSPreviewParts
			// 
			this.menuSPreviewParts.Image = (System.Drawing.Image)ImageResources.ArtToolBar_267_Preview_parts();
			this.menuSPreviewParts.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuSPreviewParts.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.menuSPreviewParts.MergeIndex = 16;
			this.menuSPreviewParts.Name = "menuSPreviewParts";
			this.menuSPreviewParts.Size = new System.Drawing.Size(211, 22);
			this.menuSPreviewParts.Text = "Preview &part labels";
			this.menuSPreviewParts.Click += new System.EventHandler(this.tlbbtnPreviewParts_Click);
			// 
			// menuSPreviewNestParts
			// 
			this.menuSPreviewNestParts.Image = (System.Drawing.Image)ImageResources.ArtToolBar_267_Preview_parts();
			this.menuSPreviewNestParts.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuSPreviewNestParts.Name = "menuSPreviewNestParts";
			this.menuSPreviewNestParts.Size = new System.Drawing.Size(211, 22);
			this.menuSPreviewNestParts.Text = "Preview Nest Part Labels";
			this.menuSPreviewNestParts.Click += new System.EventHandler(this.menuSPreviewNestParts_Click);
			// 
			// menuSPreviewSheets
			// 
			this.menuSPreviewSheets.Image = (System.Drawing.Image)ImageResources.ArtToolBar_267_Preview_parts();
			this.menuSPreviewSheets.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuSPreviewSheets.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.menuSPreviewSheets.MergeIndex = 16;
			this.menuSPreviewSheets.Name = "menuSPreviewSheets";
			this.menuSPreviewSheets.Size = new System.Drawing.Size(211, 22);
			this.menuSPreviewSheets.Text = "Preview Sheet Labels";
			this.menuSPreviewSheets.Click += new System.EventHandler(this.menuSPreviewSheets_Click);
			// 
			// menuSPreviewWaste
			// 
			this.menuSPreviewWaste.Image = (System.Drawing.Image)ImageResources.ArtToolBar_267_Preview_parts();
			this.menuSPreviewWaste.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuSPreviewWaste.Name = "menuSPreviewWaste";
			this.menuSPreviewWaste.Size = new System.Drawing.Size(211, 22);
			this.menuSPreviewWaste.Text = "Preview Waste Labels";
			this.menuSPreviewWaste.Click += new System.EventHandler(this.menuSPreviewWaste_Click);
			// 
			// menuSPrintLabels
			// 
			this.menuSPrintLabels.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuSPrintParts,
            this.menuSPrintNestLabels,
            this.menuSPrintSheets,
            this.menuSPrintWaste});
			this.menuSPrintLabels.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.menuSPrintLabels.MergeIndex = 21;
			this.menuSPrintLabels.Name = "menuSPrintLabels";
			this.menuSPrintLabels.Size = new System.Drawing.Size(151, 22);
			this.menuSPrintLabels.Text = "Print";
			// 
			// menuSPrintParts
			// 
			this.menuSPrintParts.Image = (System.Drawing.Image)ImageResources.resulting_sheet_list();
			this.menuSPrintParts.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuSPrintParts.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.menuSPrintParts.MergeIndex = 16;
			this.menuSPrintParts.Name = "menuSPrintParts";
			this.menuSPrintParts.Size = new System.Drawing.Size(195, 22);
			this.menuSPrintParts.Text = "Print part labels";
			this.menuSPrintParts.Click += new System.EventHandler(this.printButton_Click);
			// 
			// menuSPrintNestLabels
			// 
			this.menuSPrintNestLabels.Image = (System.Drawing.Image)ImageResources.resulting_sheet_list();
			this.menuSPrintNestLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuSPrintNestLabels.Name = "menuSPrintNestLabels";
			this.menuSPrintNestLabels.Size = new System.Drawing.Size(195, 22);
			this.menuSPrintNestLabels.Text = "Print Nest Part Labels";
			this.menuSPrintNestLabels.Click += new System.EventHandler(this.menuSPrintNestParts_Click);
			// 
			// menuSPrintSheets
			// 
			this.menuSPrintSheets.Image = (System.Drawing.Image)ImageResources.resulting_sheet_list();
			this.menuSPrintSheets.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuSPrintSheets.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.menuSPrintSheets.MergeIndex = 16;
			this.menuSPrintSheets.Name = "menuSPrintSheets";
			this.menuSPrintSheets.Size = new System.Drawing.Size(195, 22);
			this.menuSPrintSheets.Text = "Print Sheet Labels";
			this.menuSPrintSheets.Click += new System.EventHandler(this.printSheetsButton_Click);
			// 
			// menuSPrintWaste
			// 
			this.menuSPrintWaste.Image = (System.Drawing.Image)ImageResources.resulting_sheet_list();
			this.menuSPrintWaste.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuSPrintWaste.Name = "menuSPrintWaste";
			this.menuSPrintWaste.Size = new System.Drawing.Size(195, 22);
			this.menuSPrintWaste.Text = "Print Waste Labels";
			this.menuSPrintWaste.Click += new System.EventHandler(this.btnPrintWaste_Click);
			// 
			// menuSeparator0
			// 
			this.menuSeparator0.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.menuSeparator0.MergeIndex = 22;
			this.menuSeparator0.Name = "menuSeparator0";
			this.menuSeparator0.Size = new System.Drawing.Size(148, 6);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Left;
			this.toolStrip1.Enabled = false;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonLabel});
			this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
			this.toolStrip1.Location = new System.Drawing.Point(0, 24);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(32, 254);
			this.toolStrip1.TabIndex = 32;
			this.toolStrip1.Text = "toolStrip1";
			this.toolStrip1.Visible = false;
			// 
			// buttonLabel
			// 
			this.buttonLabel.CheckOnClick = true;
			this.buttonLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonLabel.Image = (System.Drawing.Image)ImageResources.ArtToolBar_171_printer_label();
			this.buttonLabel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.buttonLabel.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonLabel.Name = "buttonLabel";
			this.buttonLabel.Size = new System.Drawing.Size(21, 20);
			this.buttonLabel.Text = "LBL";
			// 
			// ribbonLayoutDesigner
			// 
			this.ribbonLayoutDesigner.ActivateNextKey = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Tab | System.Windows.Forms.Keys.Control)));
			this.ribbonLayoutDesigner.ActivatePreviousKey = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Tab | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)));
			this.ribbonLayoutDesigner.ActiveTabPage = this.ribbonPage1;
			this.ribbonLayoutDesigner.BackgroundImageAlign = Qios.DevSuite.Components.QImageAlign.ScaleToInnerBounds;
			this.ribbonLayoutDesigner.ChildCompositeColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonLayoutDesigner.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonLayoutDesigner.Controls.Add(this.ribbonPage1);
			this.ribbonLayoutDesigner.FontScope = Qios.DevSuite.Components.QFontScope.Form;
			this.ribbonLayoutDesigner.Location = new System.Drawing.Point(66, 70);
			this.ribbonLayoutDesigner.Name = "ribbonLayoutDesigner";
			this.ribbonLayoutDesigner.PersistGuid = new System.Guid("68deaf87-bd42-45c6-8998-d302a7ad35b5");
			this.ribbonLayoutDesigner.ShortcutScope = Qios.DevSuite.Components.QShortcutScope.None;
			this.ribbonLayoutDesigner.Size = new System.Drawing.Size(600, 134);
			this.ribbonLayoutDesigner.TabIndex = 0;
			this.ribbonLayoutDesigner.TabPageCloseBehavior = Qios.DevSuite.Components.QTabPageCloseBehavior.None;
			// 
			// ribbonPage1
			// 
			this.ribbonPage1.BackgroundImageAlign = Qios.DevSuite.Components.QImageAlign.ScaleToInnerBounds;
			this.ribbonPage1.ButtonDockStyle = Qios.DevSuite.Components.QTabButtonDockStyle.Top;
			this.ribbonPage1.ButtonOrder = 0;
			this.ribbonPage1.ChildCompositeColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonPage1.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonPage1.FontScope = Qios.DevSuite.Components.QFontScope.Form;
			this.ribbonPage1.Items.Add(this.ribbonItemDesignerCaption);
			this.ribbonPage1.Items.Add(this.ribbonItemPreviewCaption);
			this.ribbonPage1.Items.Add(this.ribbonItemPrintingCaption);
			this.ribbonPage1.Items.Add(this.ribbonItemNestingCaption);
			this.ribbonPage1.Location = new System.Drawing.Point(2, 31);
			this.ribbonPage1.ManualSortIndex = 30;
			this.ribbonPage1.Name = "ribbonPage1";
			this.ribbonPage1.PersistGuid = new System.Guid("e6cccb1f-242c-48b8-8c8e-670b792b1110");
			this.ribbonPage1.Size = new System.Drawing.Size(594, 99);
			this.ribbonPage1.Text = "Designers";
			// 
			// ribbonItemDesignerCaption
			// 
			this.ribbonItemDesignerCaption.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemDesignerCaption.Configuration.CaptionConfiguration.ShowDialogConfiguration.Visible = Qios.DevSuite.Components.QTristateBool.True;
			this.ribbonItemDesignerCaption.IconResourceName = "ArtLabelPrinter.Resources.ArtToolBar_139_contents.png";
			this.ribbonItemDesignerCaption.Items.Add(this.ribbonItemDesignerCommand);
			this.ribbonItemDesignerCaption.Items.Add(this.ribbonDesignerItemGroup);
			this.ribbonItemDesignerCaption.Title = "Designers";
			// 
			// ribbonItemDesignerCommand
			// 
			this.ribbonItemDesignerCommand.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemDesignerCommand.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
			this.ribbonItemDesignerCommand.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
			this.ribbonItemDesignerCommand.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.IconWithText;
			this.ribbonItemDesignerCommand.IconResourceName = "ArtLabelPrinter.Resources.ArtToolBar_139_contents.png";
			this.ribbonItemDesignerCommand.Shortcut = System.Windows.Forms.Shortcut.None;
			this.ribbonItemDesignerCommand.Title = "Print";
			this.ribbonItemDesignerCommand.UserRightBehavior = Qios.DevSuite.Components.QCommandUserRightBehavior.UserLevel;
			this.ribbonItemDesignerCommand.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.ribbonItemDesignerCommandActivated);
			// 
			// ribbonDesignerItemGroup
			// 
			this.ribbonDesignerItemGroup.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonDesignerItemGroup.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
			this.ribbonDesignerItemGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
			this.ribbonDesignerItemGroup.Items.Add(this.ribbonItemPartsDesigner);
			this.ribbonDesignerItemGroup.Items.Add(this.ribbonItemSheetsDesigner);
			// 
			// ribbonItemPartsDesigner
			// 
			this.ribbonItemPartsDesigner.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemPartsDesigner.Configuration.Margin = new Qios.DevSuite.Components.QMargin(0, 3, 0, 0);
			this.ribbonItemPartsDesigner.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.IconWithText;
			this.ribbonItemPartsDesigner.IconResourceName = "ArtLabelPrinter.Resources.ArtToolBar_267_Preview_parts.png";
			this.ribbonItemPartsDesigner.Shortcut = System.Windows.Forms.Shortcut.None;
			this.ribbonItemPartsDesigner.Title = "Part &Labels";
			this.ribbonItemPartsDesigner.UserRightBehavior = Qios.DevSuite.Components.QCommandUserRightBehavior.UserLevel;
			this.ribbonItemPartsDesigner.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.ribbonItemPartsDesignerActivated);
			// 
			// ribbonItemSheetsDesigner
			// 
			this.ribbonItemSheetsDesigner.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemSheetsDesigner.Configuration.Margin = new Qios.DevSuite.Components.QMargin(0, 3, 0, 0);
			this.ribbonItemSheetsDesigner.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.IconWithText;
			this.ribbonItemSheetsDesigner.IconResourceName = "ArtLabelPrinter.Resources.preview_sheets.png";
			this.ribbonItemSheetsDesigner.Shortcut = System.Windows.Forms.Shortcut.None;
			this.ribbonItemSheetsDesigner.Title = "&Sheet Labels";
			this.ribbonItemSheetsDesigner.UserRightBehavior = Qios.DevSuite.Components.QCommandUserRightBehavior.UserLevel;
			this.ribbonItemSheetsDesigner.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.ribbonItemSheetsDesignerActivated);
			// 
			// ribbonItemPreviewCaption
			// 
			this.ribbonItemPreviewCaption.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemPreviewCaption.Configuration.CaptionConfiguration.ShowDialogConfiguration.Visible = Qios.DevSuite.Components.QTristateBool.True;
			this.ribbonItemPreviewCaption.IconResourceName = "ArtLabelPrinter.Resources.ArtToolBar_139_contents.png";
			this.ribbonItemPreviewCaption.Items.Add(this.ribbonItemPreviewCommand);
			this.ribbonItemPreviewCaption.Items.Add(this.ribbonPreviewItemGroup);
			this.ribbonItemPreviewCaption.Title = "Preview";
			// 
			// ribbonItemPreviewCommand
			// 
			this.ribbonItemPreviewCommand.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemPreviewCommand.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
			this.ribbonItemPreviewCommand.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
			this.ribbonItemPreviewCommand.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.IconWithText;
			this.ribbonItemPreviewCommand.IconResourceName = "ArtLabelPrinter.Resources.ArtToolBar_139_contents.png";
			this.ribbonItemPreviewCommand.Shortcut = System.Windows.Forms.Shortcut.None;
			this.ribbonItemPreviewCommand.Title = "Print";
			this.ribbonItemPreviewCommand.UserRightBehavior = Qios.DevSuite.Components.QCommandUserRightBehavior.UserLevel;
			this.ribbonItemPreviewCommand.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.ribbonItemPreviewCommandActivated);
			// 
			// ribbonPreviewItemGroup
			// 
			this.ribbonPreviewItemGroup.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonPreviewItemGroup.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
			this.ribbonPreviewItemGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
			this.ribbonPreviewItemGroup.Items.Add(this.ribbonItemPreviewParts);
			this.ribbonPreviewItemGroup.Items.Add(this.ribbonItemPreviewSheets);
			// 
			// ribbonItemPreviewParts
			// 
			this.ribbonItemPreviewParts.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemPreviewParts.Configuration.Margin = new Qios.DevSuite.Components.QMargin(0, 3, 0, 0);
			this.ribbonItemPreviewParts.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.IconWithText;
			this.ribbonItemPreviewParts.IconResourceName = "ArtLabelPrinter.Resources.ArtToolBar_267_Preview_parts.png";
			this.ribbonItemPreviewParts.Shortcut = System.Windows.Forms.Shortcut.None;
			this.ribbonItemPreviewParts.Title = "Part &Labels";
			this.ribbonItemPreviewParts.UserRightBehavior = Qios.DevSuite.Components.QCommandUserRightBehavior.UserLevel;
			this.ribbonItemPreviewParts.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.ribbonItemPreviewPartsActivated);
			// 
			// ribbonItemPreviewSheets
			// 
			this.ribbonItemPreviewSheets.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemPreviewSheets.Configuration.Margin = new Qios.DevSuite.Components.QMargin(0, 3, 0, 0);
			this.ribbonItemPreviewSheets.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.IconWithText;
			this.ribbonItemPreviewSheets.IconResourceName = "ArtLabelPrinter.Resources.preview_sheets.png";
			this.ribbonItemPreviewSheets.Shortcut = System.Windows.Forms.Shortcut.None;
			this.ribbonItemPreviewSheets.Title = "&Sheet Labels";
			this.ribbonItemPreviewSheets.UserRightBehavior = Qios.DevSuite.Components.QCommandUserRightBehavior.UserLevel;
			this.ribbonItemPreviewSheets.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.ribbonItemPreviewSheetsActivated);
			// 
			// ribbonItemPrintingCaption
			// 
			this.ribbonItemPrintingCaption.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemPrintingCaption.Configuration.CaptionConfiguration.ShowDialogConfiguration.Visible = Qios.DevSuite.Components.QTristateBool.True;
			this.ribbonItemPrintingCaption.IconResourceName = "ArtLabelPrinter.Resources.ArtToolBar_139_contents.png";
			this.ribbonItemPrintingCaption.Items.Add(this.ribbonItemPrintingCommand);
			this.ribbonItemPrintingCaption.Items.Add(this.ribbonPrintingItemGroup);
			this.ribbonItemPrintingCaption.Title = "Print";
			// 
			// ribbonItemPrintingCommand
			// 
			this.ribbonItemPrintingCommand.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemPrintingCommand.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
			this.ribbonItemPrintingCommand.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
			this.ribbonItemPrintingCommand.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.IconWithText;
			this.ribbonItemPrintingCommand.IconResourceName = "ArtLabelPrinter.Resources.ArtToolBar_139_contents.png";
			this.ribbonItemPrintingCommand.Shortcut = System.Windows.Forms.Shortcut.None;
			this.ribbonItemPrintingCommand.Title = "Print";
			this.ribbonItemPrintingCommand.UserRightBehavior = Qios.DevSuite.Components.QCommandUserRightBehavior.UserLevel;
			this.ribbonItemPrintingCommand.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.ribbonItemPrintingCommandActivated);
			// 
			// ribbonPrintingItemGroup
			// 
			this.ribbonPrintingItemGroup.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonPrintingItemGroup.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
			this.ribbonPrintingItemGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
			this.ribbonPrintingItemGroup.Items.Add(this.ribbonItemPrintParts);
			this.ribbonPrintingItemGroup.Items.Add(this.ribbonItemPrintSheets);
			// 
			// ribbonItemPrintParts
			// 
			this.ribbonItemPrintParts.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemPrintParts.Configuration.Margin = new Qios.DevSuite.Components.QMargin(0, 3, 0, 0);
			this.ribbonItemPrintParts.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.IconWithText;
			this.ribbonItemPrintParts.IconResourceName = "ArtLabelPrinter.Resources.ArtToolBar_267_Preview_parts.png";
			this.ribbonItemPrintParts.Shortcut = System.Windows.Forms.Shortcut.None;
			this.ribbonItemPrintParts.Title = "Part &Labels";
			this.ribbonItemPrintParts.UserRightBehavior = Qios.DevSuite.Components.QCommandUserRightBehavior.UserLevel;
			this.ribbonItemPrintParts.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.ribbonItemPrintPartsActivated);
			// 
			// ribbonItemPrintSheets
			// 
			this.ribbonItemPrintSheets.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemPrintSheets.Configuration.Margin = new Qios.DevSuite.Components.QMargin(0, 3, 0, 0);
			this.ribbonItemPrintSheets.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.IconWithText;
			this.ribbonItemPrintSheets.IconResourceName = "ArtLabelPrinter.Resources.preview_sheets.png";
			this.ribbonItemPrintSheets.Shortcut = System.Windows.Forms.Shortcut.None;
			this.ribbonItemPrintSheets.Title = "&Sheet Labels";
			this.ribbonItemPrintSheets.UserRightBehavior = Qios.DevSuite.Components.QCommandUserRightBehavior.UserLevel;
			this.ribbonItemPrintSheets.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.ribbonItemPrintSheetsActivated);
			// 
			// ribbonItemNestingCaption
			// 
			this.ribbonItemNestingCaption.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemNestingCaption.Items.Add(this.ribbonItemNestingCommand);
			this.ribbonItemNestingCaption.Items.Add(this.ribbonItemNestingItemGroup);
			this.ribbonItemNestingCaption.Title = "Nesting";
			this.ribbonItemNestingCaption.Visible = false;
			// 
			// ribbonItemNestingCommand
			// 
			this.ribbonItemNestingCommand.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemNestingCommand.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
			this.ribbonItemNestingCommand.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
			this.ribbonItemNestingCommand.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.IconWithText;
			this.ribbonItemNestingCommand.IconResourceName = "ArtLabelPrinter.Resources.ArtToolBar_139_contents.png";
			this.ribbonItemNestingCommand.Shortcut = System.Windows.Forms.Shortcut.None;
			this.ribbonItemNestingCommand.Title = "Print";
			this.ribbonItemNestingCommand.UserRightBehavior = Qios.DevSuite.Components.QCommandUserRightBehavior.UserLevel;
			this.ribbonItemNestingCommand.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.ribbonItemNestingCommandActivated);
			// 
			// ribbonItemNestingItemGroup
			// 
			this.ribbonItemNestingItemGroup.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemNestingItemGroup.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
			this.ribbonItemNestingItemGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
			this.ribbonItemNestingItemGroup.Items.Add(this.ribbonItemPreviewNesting);
			this.ribbonItemNestingItemGroup.Items.Add(this.ribbonItemPrintNesting);
			// 
			// ribbonItemPreviewNesting
			// 
			this.ribbonItemPreviewNesting.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemPreviewNesting.Configuration.Margin = new Qios.DevSuite.Components.QMargin(0, 3, 0, 0);
			this.ribbonItemPreviewNesting.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.IconWithText;
			this.ribbonItemPreviewNesting.IconResourceName = "ArtLabelPrinter.Resources.ArtToolBar_267_Preview_parts.png";
			this.ribbonItemPreviewNesting.Shortcut = System.Windows.Forms.Shortcut.None;
			this.ribbonItemPreviewNesting.Title = "Part &Labels";
			this.ribbonItemPreviewNesting.UserRightBehavior = Qios.DevSuite.Components.QCommandUserRightBehavior.UserLevel;
			this.ribbonItemPreviewNesting.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.ribbonItemPreviewNestingActivated);
			// 
			// ribbonItemPrintNesting
			// 
			this.ribbonItemPrintNesting.ColorScheme.Scope = Qios.DevSuite.Components.QColorSchemeScope.Default;
			this.ribbonItemPrintNesting.Configuration.Margin = new Qios.DevSuite.Components.QMargin(0, 3, 0, 0);
			this.ribbonItemPrintNesting.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.IconWithText;
			this.ribbonItemPrintNesting.IconResourceName = "ArtLabelPrinter.Resources.preview_sheets.png";
			this.ribbonItemPrintNesting.Shortcut = System.Windows.Forms.Shortcut.None;
			this.ribbonItemPrintNesting.Title = "&Sheet Labels";
			this.ribbonItemPrintNesting.UserRightBehavior = Qios.DevSuite.Components.QCommandUserRightBehavior.UserLevel;
			this.ribbonItemPrintNesting.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.ribbonItemPrintNestingActivated);
			// 
			// FormArtLabelPrinter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(831, 278);
			this.Controls.Add(this.ribbonLayoutDesigner);
			this.Controls.Add(this.toolStrip2);
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.menuPsheet);
			this.Controls.Add(this.checkBox1);
			this.Enabled = false;
			this.Location = new System.Drawing.Point(10000, 10000);
			this.MainMenuStrip = this.menuPsheet;
			this.Name = "FormArtLabelPrinter";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Art Label Printing v1.6.2 (64-Bit)";
			this.Load += new System.EventHandler(this.FormArtLabelPrinter_Load);
			this.toolStrip2.ResumeLayout(false);
			this.toolStrip2.PerformLayout();
			this.menuPsheet.ResumeLayout(false);
			this.menuPsheet.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ribbonLayoutDesigner)).EndInit();
			this.ribbonLayoutDesigner.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ribbonPage1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Reflection lookups use the runtime type of SettingsData.Globals.MdiParent. GetMethod
		/// returns null when no public instance method of that name exists, and a later Invoke on
		/// such a field then fails with a NullReferenceException. ChangeActiveMenu is looked up on
		/// SettingsData.Globals.MainInterface instead of the parent's type.
		/// </summary>
		private void initSectionReferences()
		{
			Type type_FormArtwork = SettingsData.Globals.MdiParent.GetType();
			AddMenuItem = type_FormArtwork.GetMethod("AddMenuItemComposit", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			add_DocumentWindows = type_FormArtwork.GetMethod("add_DocumentWindows", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);

			props_document = type_FormArtwork.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

			EnableToolbar = type_FormArtwork.GetMethod("EnableToolbar", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			EnableMenus = type_FormArtwork.GetMethod("EnableMenus", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			DisableToolbar = type_FormArtwork.GetMethod("DisableToolbar", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			open_document = type_FormArtwork.GetMethod("OpenDocument", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			UpdateToolbar = type_FormArtwork.GetMethod("UpdateToolbar", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			InitializeRibbon = type_FormArtwork.GetMethod("InitializeRibbon", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			DisableMenus = type_FormArtwork.GetMethod("DisableMenus", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			RemoveMenuItemText = type_FormArtwork.GetMethod("RemoveMenuItemText", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			InitializeToolbar = type_FormArtwork.GetMethod("InitializeToolbar", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			CheckButton = type_FormArtwork.GetMethod("CheckButton", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			ChangeActiveMenu = SettingsData.Globals.MainInterface.GetMethod("ChangeActiveMenu", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);

			_UpdateProgressBar = type_FormArtwork.GetMethod("_UpdateProgressBar", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			_ShowProgressBar = type_FormArtwork.GetMethod("_ShowProgressBar", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			_ShowStatusText = type_FormArtwork.GetMethod("_ShowStatusText", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);

			AllowEvents = type_FormArtwork.GetMethod("AllowEvents", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			AllowMenuEvents = type_FormArtwork.GetMethod("AllowMenuEvents", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			InitializeMenus = type_FormArtwork.GetMethod("InitializeMenus", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			showExcludingTop = type_FormArtwork.GetMethod("showExcludingTop", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
			RemoveToolbar = type_FormArtwork.GetMethod("RemoveToolbar", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);

			// Opens the "ArtAppInterface" document only on the first call, and casts the object
			// the parent returns to FormDisplay.
			if (displayForm == null)
			{
				object[] param = { "ArtAppInterface" };
				displayForm = (ArtDisplay.FormDisplay)open_document.Invoke(SettingsData.Globals.MdiParent, param);
			}
		}

		/// <summary>
		/// Replaces the database used by every later print, preview, designer and bounds call;
		/// documents that were already built keep the instance they were given.
		/// </summary>
		public void SetDataBase(ArtDataSet.ArtTSDataBase db)
		{
			dataBase = db;
		}

		/// <summary>
		/// The order of these calls is required: initSectionReferences fills the MethodInfo fields
		/// that initialize, addToolbar and InitializeRibbon invoke. The methods are invoked on this
		/// form's MdiParent, although they were resolved from SettingsData.Globals.MdiParent, so
		/// both must be of the same type.
		/// </summary>
		private void FormArtLabelPrinter_Load(object sender, EventArgs e)
		{
			initSectionReferences();
			initialize();
			addToolbar();

			InitializeRibbon.Invoke(MdiParent,
				new object[] { ribbonLayoutDesigner });

			// Settings migration runs on every load; it does no further work once the legacy
			// settings have been cleared by an earlier run.
			SanitiseAndUpdateSettings();
		}

		/// <summary>
		/// Ensures checkBox1 is checked before it is passed to the parent's CheckButton, so the
		/// parent always receives a checked box from this path.
		/// </summary>
		private void doToggle()
		{
			if (!checkBox1.Checked)
			{
				checkBox1.Checked = true;
			}
			object[] param = { checkBox1 };
			CheckButton.Invoke(MdiParent, param);
		}

		/// <summary>
		/// Unchecks checkBox1 after cancelling, which resets the state that doToggle sets.
		/// </summary>
		public void OnLoseActivation()
		{
			CancelAllFunctions();

			if (checkBox1.Checked)
				checkBox1.Checked = false;
		}

		public void CancelAllFunctions()
		{
		}

		public void cancelMoveDialog()
		{
		}

		/// <summary>
		/// Passes the vertical toolStrip1 to the parent's InitializeToolbar.
		/// </summary>
		private void initialize()
		{
			object[] param = { toolStrip1 };
			InitializeToolbar.Invoke(MdiParent, param);
		}

		// Sanitises an old installation in which the layout designer and UI were being used.
		public static void SanitiseAndUpdateSettings()
		{
			// Runs in four stages: rename legacy .lay layout files, create and type the four
			// PrintingSettings, move the old loose settings into PartsPrintingSettings, then fill
			// in default layout paths and save.
			string newLayoutFilePath;

			// Example: labelLayoutFile "C:\\L\\parts.lay" is renamed on disk to
			// "C:\\L\\parts.layt" and the setting is updated to the new path. The parts migration
			// below then picks up the .layt path and clears the setting, so this branch does not
			// run again.
			if (Properties.Settings.Default.labelLayoutFile != null
			&& Properties.Settings.Default.labelLayoutFile.EndsWith(@".lay"))
			{
				// Failures in the rename or the setting update are swallowed, leaving
				// labelLayoutFile at whatever value it reached.
				try
				{
					// rename the .lay file to .layt
					newLayoutFilePath = Path.ChangeExtension(Properties.Settings.Default.labelLayoutFile, ".layt");
					if (File.Exists(Properties.Settings.Default.labelLayoutFile))
						File.Move(Properties.Settings.Default.labelLayoutFile, newLayoutFilePath);

					// update the property's name
					Properties.Settings.Default.labelLayoutFile = newLayoutFilePath;
				}
				catch { }

				// rename any other .lay file
				foreach (String layFilePath in Directory.GetFiles(SettingsData.Globals.ToolShopDir, "*.lay", SearchOption.AllDirectories))
				{
					// Each file is renamed on its own, so one failed move does not stop the rest
					// of the loop.
					try
					{ File.Move(layFilePath, Path.ChangeExtension(layFilePath, ".layt")); }
					catch { }
				}
			}


			// Each settings object is created when missing before its extension is set. The
			// extensions set here are read again below when the default file names are composed,
			// so this stage must run before that one.
			if (ArtLabelPrinter.Properties.Settings.Default.NestLblPrintingSettings == null)
			{
				// need to allow for possible empty properties with null error
				ArtLabelPrinter.Properties.Settings.Default.NestLblPrintingSettings = new CaldaRen.PrintingSettings();
			}
			// Nest and parts layouts use .layt; sheet and remnant layouts keep .lay.
			ArtLabelPrinter.Properties.Settings.Default.NestLblPrintingSettings.LayoutFileExtension = ".layt";

			if (ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings == null)
			{
				// need to allow for possible empty properties with null error
				ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings = new CaldaRen.PrintingSettings();
			}
			ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings.LayoutFileExtension = ".lay";

			if (ArtLabelPrinter.Properties.Settings.Default.RemnantPrintingSettings == null)
			{
				// need to allow for possible empty properties with null error
				ArtLabelPrinter.Properties.Settings.Default.RemnantPrintingSettings = new CaldaRen.PrintingSettings();
			}
			ArtLabelPrinter.Properties.Settings.Default.RemnantPrintingSettings.LayoutFileExtension = ".lay";

			if (ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings == null)
			{
				// need to allow for possible empty properties with null error
				ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings = new CaldaRen.PrintingSettings();
			}
			ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.LayoutFileExtension = ".layt";

			// A legacy path longer than two characters is moved into PartsPrintingSettings. If
			// SetLayoutFilePath rejects it with ArgumentException, parts_medium.layt in
			// DesignerTemplatesDir is used instead. The legacy value is then set to empty, so
			// neither this branch nor the .lay rename above fires on later runs.
			if (Properties.Settings.Default.labelLayoutFile != null
			&& Properties.Settings.Default.labelLayoutFile.Length > 2)
			{
				// update the parts printing preferences based on the old app settings

				try
				{
					// this sets the file used for the PartsPrintingSettings
					ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.SetLayoutFilePath(
						Properties.Settings.Default.labelLayoutFile);
				}
				catch (ArgumentException)
				{
					// old setting not valid, use the default layout file
					ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.SetLayoutFilePath(
						Path.Combine(SettingsData.Globals.DesignerTemplatesDir, @"parts_medium.layt"));
				}

				// delete this setting
				Properties.Settings.Default.labelLayoutFile = String.Empty;
			}

			// The legacy printer name is moved only when it is non-empty, and it is emptied
			// afterwards so the move happens once.
			if (Properties.Settings.Default.PrinterName != null
			&& Properties.Settings.Default.PrinterName.Length > 0)
			{
				// update the parts printing preferences based on the old app settings

				// this sets the printer name used for the PartsPrintingSettings
				ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.PrinterName
					= Properties.Settings.Default.PrinterName;

				// delete this setting
				Properties.Settings.Default.PrinterName = String.Empty;
			}

			// PrintSize and PrintSource are moved when non-null and then nulled, which makes each
			// move one-time.
			if (Properties.Settings.Default.PrintSize != null)
			{
				// update the parts printing preferences based on the old app settings
				ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.PrintSize
					= Properties.Settings.Default.PrintSize;

				Properties.Settings.Default.PrintSize = null;
			}

			if (Properties.Settings.Default.PrintSource != null)
			{
				// update the parts printing preferences based on the old app settings
				ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.PrintSource
					= Properties.Settings.Default.PrintSource;

				Properties.Settings.Default.PrintSource = null;
			}

			// ensure the the settings exist in the app settings file
			{
				// Only settings whose LayoutFilePath is still null get a default. For example, the
				// remnant default becomes DesignerTemplatesDir\\remnant_layout.lay, using the
				// extension set above.
				String existingSettingsFile = String.Empty;
				// RemnantPrintingSettings

				if (ArtLabelPrinter.Properties.Settings.Default.RemnantPrintingSettings.LayoutFilePath == null)
				{
					existingSettingsFile
						= Path.Combine(SettingsData.Globals.DesignerTemplatesDir,
							@"remnant_layout" + ArtLabelPrinter.Properties.Settings.Default.RemnantPrintingSettings.LayoutFileExtension);
					ArtLabelPrinter.Properties.Settings.Default.RemnantPrintingSettings.SetLayoutFilePath(
						existingSettingsFile);
				}

				// NestLblPrintingSettings

				if (ArtLabelPrinter.Properties.Settings.Default.NestLblPrintingSettings.LayoutFilePath == null)
				{
					existingSettingsFile
						= Path.Combine(SettingsData.Globals.DesignerTemplatesDir,
							@"nest_part_layout" + ArtLabelPrinter.Properties.Settings.Default.NestLblPrintingSettings.LayoutFileExtension);
					ArtLabelPrinter.Properties.Settings.Default.NestLblPrintingSettings.SetLayoutFilePath(
						existingSettingsFile);
				}

				// SheetPrintingSettings

				if (ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings.LayoutFilePath == null)
				{
					existingSettingsFile
						= Path.Combine(SettingsData.Globals.DesignerTemplatesDir,
							@"sheet_lbl_layout" + ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings.LayoutFileExtension);
					ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings.SetLayoutFilePath(
						existingSettingsFile);
				}

				// PartsPrintingSettings

				if (ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.LayoutFilePath == null)
				{
					existingSettingsFile
						= Path.Combine(SettingsData.Globals.DesignerTemplatesDir,
							@"parts_medium" + ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.LayoutFileExtension);
					ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.SetLayoutFilePath(
					  existingSettingsFile);
				}

				// Saves every change from all stages, the renames and legacy clears included, in
				// one call.
				ArtLabelPrinter.Properties.Settings.Default.Save();
			}
		}

		/// <summary>
		/// Hands the hidden toolStrip2 to the parent's UpdateToolbar.
		/// </summary>
		private void addToolbar()
		{
			object[] param = { toolStrip2 };
			UpdateToolbar.Invoke(MdiParent, param);
		}

		/// <summary>
		/// An empty command does nothing. Otherwise ProcessCommand splits the text, the arguments
		/// are appended to _ExecArgs, and the command is upper-cased and trimmed before it is
		/// compared. Unknown commands only clear the arguments.
		/// </summary>
		public void Execute(string cmd)
		{
			if (cmd.Length > 0)
			{
				String instructions, command;
				String[] arguments;
				DataTools.Methods.ProcessCommand(cmd, out instructions, out command, out arguments);

				for (int i = 0; i < arguments.Length; i++)
				{
					_ExecArgs.Add(arguments[i]);
				}

				command = command.ToUpper();

				// The two settings dialogs and the four designer commands ignore any arguments and
				// only clear them afterwards.
				if (command.Trim() == "PRNLABELSETTINGS")
				{
					DynLabelSettings ds = new DynLabelSettings();
					ds.ShowDialog();
					_ExecArgs.Clear();
				}
				else if (command.Trim() == "PRNLAYERSELECTOR")
				{
					DynLayerSelector dyl = new DynLayerSelector(this);
					dyl.ShowDialog();
					_ExecArgs.Clear();
				}
				else if (command.Trim() == "LABELEDITOR")
				{
					OpenDesigner(SettingsData.PrintMode.Parts);
					_ExecArgs.Clear();
				}
				else if (command.Trim() == "SPRNEDITOR")
				{
					OpenDesigner(SettingsData.PrintMode.Sheet);
					_ExecArgs.Clear();
				}
				else if (command.Trim() == "WPRNEDITOR")
				{
					OpenDesigner(SettingsData.PrintMode.Waste);
					_ExecArgs.Clear();
				}
				else if (command.Trim() == "NPRNEDITOR")
				{
					OpenDesigner(SettingsData.PrintMode.SheetNesting);
					_ExecArgs.Clear();
				}
				else if (command.Trim() == "LABELNSTPRINT")
				{
					// With no arguments the nest print asks for a range in a dialog; with
					// arguments the first one is parsed as the range name.
					if (_ExecArgs.Count == 0)
						PrintNestLabels();
					else
					{
						PrintNestLabels(SelectPrintingRangeFromArgs(PrintNestLabelTitle));
					}
					_ExecArgs.Clear();
				}
				else if (command.Trim() == "LABELSTEPRINT")
				{
					if (_ExecArgs.Count == 0)
						PrintPartLabels();
					else
					{
						PrintPartLabels(SelectPrintingRangeFromArgs(PrintPartLabelTitle));
					}
					_ExecArgs.Clear();
				}
				else if (command.Trim() == "LABELSHTPRINT")
				{
					// Sheet commands first try a list of sheet IDs, for example "LABELSHTPRINT 12
					// 15". Only when the first argument is not an integer do they fall back to a
					// print range, which is turned into material IDs.
					ICollection<int> IDs = SelectSheetIDsFromArgs();
					if (IDs != null)
						PrintSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings, IDs, PrintSheetLabelTitle, SettingsData.PrintMode.Sheet);
					else if (_ExecArgs.Count == 0)
						PrintSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings, SettingsData.Globals.GetMaterialIDs(SelectPrintingRangeFromArgs(PrintSheetLabelTitle)), PrintSheetLabelTitle, SettingsData.PrintMode.Sheet);
					_ExecArgs.Clear();
				}
				else if (command.Trim() == "LABELWSTPRINT")
				{
					// For waste, a named range is first reduced to remnant materials by
					// GetMaterialRemnants and then turned into IDs. Sheet IDs given directly are
					// used without that filter.
					ICollection<int> IDs = SelectSheetIDsFromArgs();
					if (IDs != null)
						PrintSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings, IDs, PrintWasteSheetLabelTitle, SettingsData.PrintMode.Waste);
					else
						PrintSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings, SettingsData.Globals.GetMaterialIDs(SettingsData.Globals.GetMaterialRemnants(SelectPrintingRangeFromArgs(PrintWasteSheetLabelTitle))), PrintWasteSheetLabelTitle, SettingsData.PrintMode.Waste);
					_ExecArgs.Clear();
				}
				else if (command.Trim() == "LABELSHTPREVIEW")
				{
					ICollection<int> IDs = SelectSheetIDsFromArgs();
					if (IDs != null)
						PrintPreviewSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings, IDs, PreviewSheetLabelTitle, SettingsData.PrintMode.Sheet);
					else if (_ExecArgs.Count == 0)
						PrintPreviewSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings, SettingsData.Globals.GetMaterialIDs(SelectPrintingRangeFromArgs(PreviewSheetLabelTitle)), PreviewSheetLabelTitle, SettingsData.PrintMode.Sheet);
					_ExecArgs.Clear();
				}
				else if (command.Trim() == "LABELWSTPREVIEW")
				{
					ICollection<int> IDs = SelectSheetIDsFromArgs();
					if (IDs != null)
						PrintPreviewSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings, IDs, PreviewWasteSheetLabelTitle, SettingsData.PrintMode.Waste);
					else
						PrintPreviewSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings, SettingsData.Globals.GetMaterialIDs(SettingsData.Globals.GetMaterialRemnants(SelectPrintingRangeFromArgs(PreviewWasteSheetLabelTitle))), PreviewWasteSheetLabelTitle, SettingsData.PrintMode.Waste);
					_ExecArgs.Clear();
				}
				else if (command.Trim() == "LABELSTEPREVIEW")
				{
					// Part and nest previews always go through SelectPrintingRangeFromArgs, so
					// with no argument the user picks the range in a dialog.
					PrintPreviewPartLabels(SelectPrintingRangeFromArgs(PreviewPartLabelTitle));
					_ExecArgs.Clear();
				}
				else if (command.Trim() == "LABELNSTPREVIEW")
				{
					PrintPreviewNestLabels(SelectPrintingRangeFromArgs(PreviewNestLabelTitle));
					_ExecArgs.Clear();
				}
				else
				{
					_ExecArgs.Clear();
				}
			}
		}

		/// <summary>
		/// The first argument is parsed case-insensitively as a PrintRange name, so "allpages"
		/// gives AllPages. A name that is not defined makes Enum.Parse throw ArgumentException out
		/// to Execute's caller. With no arguments a range dialog opens, and cancelling it returns
		/// AllPages.
		/// </summary>
		private System.Drawing.Printing.PrintRange SelectPrintingRangeFromArgs(string printingObject)
		{
			if (_ExecArgs.Count > 0)
			{
				return (PrintRange)Enum.Parse(typeof(PrintRange), _ExecArgs[0], true);
			}
			else
			{
				DynSelectPrintingRange f = new DynSelectPrintingRange(printingObject);
				if (f.ShowDialog() == DialogResult.OK)
					return f.PrintRange;
				return PrintRange.AllPages;
			}
		}

		/// <summary>
		/// Returns null unless the first argument is an integer, which lets callers tell IDs apart
		/// from a range name. The non-integer arguments that follow are skipped; for example "12",
		/// "x", "15" gives {12, 15}.
		/// </summary>
		private ICollection<int> SelectSheetIDsFromArgs()
		{
			int selection;
			if (_ExecArgs.Count > 0 && int.TryParse(_ExecArgs[0], out selection))
			{
				ICollection<int> sheetIDs = new List<int>();
				int sheetID;
				foreach (String arg in _ExecArgs)
				{
					if (int.TryParse(arg, out sheetID))
						sheetIDs.Add(sheetID);
				}
				return sheetIDs;
			}
			else
				return null;
		}

		/// <summary>
		/// If constructing the designer for the mode throws, a warning naming the mode's
		/// description is shown and nothing opens. Otherwise the designer runs modally and is
		/// disposed when it closes.
		/// </summary>
		public void OpenDesigner(SettingsData.PrintMode printMode)
		{
			DynFormatLabel f = null;
			try
			{
				f = new DynFormatLabel(dataBase, printMode);
			}
			catch (Exception e)
			{
				ArtMessageBox.MessageBoxEx.Show(String.Format("Error in editing the {0} labels:", CaldaRen.Enum<SettingsData.PrintMode>.Description(printMode))
				+ System.Environment.NewLine + System.Environment.NewLine
				+ e.Message,
				LabelGlobals.ShopLabelText,
				MessageBoxButtons.OK,
				MessageBoxIcon.Warning);
				return;
			}
			f.ShowDialog();
			f.Dispose();
		}

		/// <summary>
		/// Asks the parent, through its Execute method, to refresh its selection contents.
		/// </summary>
		public void refreshSelection()
		{
			SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "SELECTIONCONTENTSUPDATE" });
		}

		/// <summary>
		/// Bounds are computed by DataTools over the current database's selection.
		/// </summary>
		public CydeDor.Bounds GetBounds()
		{
			return DataTools.Methods.GetBounds(this.dataBase.Selection);
		}

		#endregion User Interface

		#region Printing

		/// <summary>
		/// Previews only when the range dialog returns OK; cancelling does nothing.
		/// </summary>
		public void PrintPreviewPartLabels()
		{
			DynSelectPrintingRange f = new DynSelectPrintingRange(PreviewPartLabelTitle);

			if (f.ShowDialog() == DialogResult.OK)
				PrintPreviewPartLabels(f.PrintRange);
		}

		/// <summary>
		/// Returns at once, after validate has shown its own message, when no layout file can be
		/// found. The preview dialog is not shown directly: it is passed to GetScrambledDelegate,
		/// and the delegate returned, if any, is invoked. Only InvalidPrinterException and
		/// exceptions from that delegate are reported. Other exceptions propagate, and the dialog
		/// is disposed either way.
		/// </summary>
		public void PrintPreviewPartLabels(PrintRange printRange)
		{
			const string printObject = PreviewPartLabelTitle;
			string errMsg;
			CaldaRen.PrintingSettings pSett = ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings;

			if (!validate(pSett, printObject, SettingsData.PrintMode.Parts))
				return;

			using (PrintPreviewDialog dlg = new PrintPreviewDialog())
			{
				errMsg = null;
				try
				{
					PartLabelPrintDocument doc;

					doc = new PartLabelPrintDocument(dlg);
					doc.DataSet = dataBase;
					doc.PrinterSettings.PrintRange = printRange;
					dlg.Document = doc;
					dlg.UseAntiAlias = true;
					dlg.Text = "Preview " + LabelGlobals.ShopLabelText + " part label";
					// The dialog icon is read from the entry assembly's resources, so the entry
					// assembly must contain "icon_tickticket".
					System.Resources.ResourceManager SR = new System.Resources.ResourceManager
					("ArtLabelPrinter.Properties.Resources", System.Reflection.Assembly.GetEntryAssembly());
					object o = SR.GetObject("icon_tickticket");
					dlg.Icon = (System.Drawing.Icon)o;

					try
					{
						System.Delegate scrambleButton_Click = CaldaRen.LicenceSecurity.GetScrambledDelegate(
							"ButtonClick", dlg, "printPreviewControl2");
						if (scrambleButton_Click != null)
							scrambleButton_Click.DynamicInvoke(new Object[] { });
					}
					catch (Exception ex)
					{
						errMsg = ex.Message;
						// DynamicInvoke wraps exceptions from the invoked method in
						// TargetInvocationException, so the inner message is preferred when
						// present.
						if (ex.InnerException != null)
							errMsg = ex.InnerException.Message;
					}
				}
				catch (System.Drawing.Printing.InvalidPrinterException exc)
				{
					errMsg = exc.Message;
				}
				if (errMsg != null)
				{
					ArtMessageBox.MessageBoxEx.Show(
						LabelGlobals.ShopLabelText + " part label not able to print, check your printer settings or contact product support."
					+ System.Environment.NewLine + System.Environment.NewLine + errMsg,
					 LabelGlobals.ShopLabelText,
					 MessageBoxButtons.OK,
					 MessageBoxIcon.Warning);
				}
			}
		}

		public void PrintPreviewNestLabels()
		{
			DynSelectPrintingRange f = new DynSelectPrintingRange(PreviewNestLabelTitle);

			if (f.ShowDialog() == DialogResult.OK)
				PrintPreviewNestLabels(f.PrintRange);
		}

		private void menuSPreviewNestParts_Click(object sender, EventArgs e)
		{
			PrintPreviewNestLabels();
		}

		/// <summary>
		/// The parent's non-public PrintPreviewNestLabels is looked up again on every call and
		/// receives the nest settings, the range and SheetNesting mode.
		/// </summary>
		public void PrintPreviewNestLabels(PrintRange range)
		{
			System.Reflection.MethodInfo previewNestLabels = SettingsData.Globals.MdiParent.GetType().GetMethod("PrintPreviewNestLabels", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			previewNestLabels.Invoke(SettingsData.Globals.MdiParent, new object[] { ArtLabelPrinter.Properties.Settings.Default.NestLblPrintingSettings, range, SettingsData.PrintMode.SheetNesting });
		}

		public void PrintPreviewSheetLabels(CaldaRen.PrintingSettings psett, ICollection<int> MaterialIDs, String title, SettingsData.PrintMode mode)
		{
			string errMsg;
			// An empty ID list returns before validation, so no message is shown in that case.
			if (MaterialIDs.Count == 0) // number of selected sheets is zero
				return;

			if (!validate(psett, title, mode))
				return;

			using (PrintPreviewDialog dlg = new PrintPreviewDialog())
			{
				errMsg = null;
				try
				{
					SheetLabelPrintDocument doc;

					doc = new SheetLabelPrintDocument(psett, MaterialIDs, dlg, mode);
					doc.DataSet = dataBase;
					// The range is always AllPages; the document itself is limited to the given
					// material IDs.
					doc.PrinterSettings.PrintRange = PrintRange.AllPages; // this prints all selected sheets
					dlg.Document = doc;
					dlg.UseAntiAlias = true;
					dlg.Text = title;
					System.Resources.ResourceManager SR = new System.Resources.ResourceManager
					 ("ArtLabelPrinter.Properties.Resources", System.Reflection.Assembly.GetEntryAssembly());
					object o = SR.GetObject("icon_tickticket");
					dlg.Icon = (System.Drawing.Icon)o;

					try
					{
						// Same delegate pattern as the part preview, but it targets
						// "printPreviewControl1".
						System.Delegate scrambleButton_Click = CaldaRen.LicenceSecurity.GetScrambledDelegate(
							"ButtonClick", dlg, "printPreviewControl1");

						if (scrambleButton_Click != null)
							scrambleButton_Click.DynamicInvoke(new Object[] { });
					}
					catch (Exception ex)
					{
						errMsg = ex.Message;
						if (ex.InnerException != null)
							errMsg = ex.InnerException.Message;
					}
				}
				catch (System.Drawing.Printing.InvalidPrinterException exc)
				{
					errMsg = exc.Message;
				}
				if (errMsg != null)
				{
					ArtMessageBox.MessageBoxEx.Show(
						 String.Format("{0} not able to print, check your printer settings or contact product support.", title)
					+ System.Environment.NewLine + System.Environment.NewLine + errMsg,
					 LabelGlobals.ShopLabelText,
					 MessageBoxButtons.OK,
					 MessageBoxIcon.Warning);
				}
			}
		}

		private void printButton_Click(object sender, EventArgs e)
		{
			PrintPartLabels();
		}

		public void PrintPartLabels()
		{
			DynSelectPrintingRange f = new DynSelectPrintingRange(PrintPartLabelTitle);

			if (f.ShowDialog() == DialogResult.OK)
				PrintPartLabels(f.PrintRange);
		}

		/// <summary>
		/// Builds the dialog's page span from the worksheet numbers. For example, current worksheet
		/// 3 with worksheets {2, 5, 7} gives FromPage 2 and ToPage 7; with no worksheets both stay
		/// 3. On OK, StandardPrintController prints without the status dialog, Print runs, and then
		/// the scrambled delegate for the document is invoked.
		/// </summary>
		public void PrintPartLabels(PrintRange range)
		{
			if (!validate(ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings,
					PrintPartLabelTitle, SettingsData.PrintMode.Parts))
				return;

			using (System.Windows.Forms.PrintDialog dlg = new PrintDialog())
			{
				try
				{
					PartLabelPrintDocument doc;

					doc = new PartLabelPrintDocument();
					doc.DataSet = dataBase;
					dlg.Document = doc;

					dlg.AllowCurrentPage = true;
					dlg.AllowSelection = true;
					dlg.AllowSomePages = true;
					dlg.UseEXDialog = true;

					//If print all then also include nested sheets in the All range:
					ICollection<int> worksheets = SettingsData.Globals.GetWorkSheets();

					int FromPage = SettingsData.Globals.WorkSheet;
					int ToPage = FromPage;
					foreach (int worksheet in worksheets)
					{
						if (worksheet < FromPage)
							FromPage = worksheet;
						if (worksheet > ToPage)
							ToPage = worksheet;
					};

					dlg.PrinterSettings.PrintRange = range;
					dlg.PrinterSettings.FromPage = FromPage;
					dlg.PrinterSettings.ToPage = ToPage;

					// The title is set through Globals before ShowDialog so that it applies to the
					// dialog about to open.
					SettingsData.Globals.SetPrintDialogTitle(PrintPartLabelTitle);
					// if the printer settings is OK
					if (dlg.ShowDialog(SettingsData.Globals.MdiParent) == DialogResult.OK)
					{
						doc.PrintController = new StandardPrintController();
						doc.Print(); // no print preview
						System.Delegate scrambleButton_Click = CaldaRen.LicenceSecurity.GetScrambledDelegate(
							"ButtonClick", doc, "printPreviewControl2");
						if (scrambleButton_Click != null)
							scrambleButton_Click.DynamicInvoke(new Object[] { });
					}
				}
				catch (System.Drawing.Printing.InvalidPrinterException exc)
				{
					ArtMessageBox.MessageBoxEx.Show(exc.Message, PrintPartLabelTitle);
				}
			}
		}

		/// <summary>
		/// All range choices are disabled and the span is fixed at 1 through the ID count; for
		/// example, 4 IDs give pages 1 to 4. Unlike PrintPartLabels, Print is not called here: on
		/// OK only the delegate from GetScrambledDelegate for the document is invoked.
		/// </summary>
		public void PrintSheetLabels(CaldaRen.PrintingSettings psett, ICollection<int> MaterialIDs, String title, SettingsData.PrintMode mode)
		{
			if (!validate(psett, title, mode))
				return;

			using (System.Windows.Forms.PrintDialog dlg = new PrintDialog())
			{
				try
				{
					SheetLabelPrintDocument doc;

					doc = new SheetLabelPrintDocument(psett, MaterialIDs, null, mode);
					doc.DataSet = dataBase;

					dlg.Document = doc;

					dlg.AllowCurrentPage = false;
					dlg.AllowSelection = false;
					dlg.AllowSomePages = false;
					dlg.UseEXDialog = true;

					dlg.PrinterSettings.FromPage = 1;
					dlg.PrinterSettings.ToPage = MaterialIDs.Count;

					SettingsData.Globals.SetPrintDialogTitle(title);

					if (dlg.ShowDialog(SettingsData.Globals.MdiParent) == DialogResult.OK)
					{
						doc.PrintController = new StandardPrintController();

						System.Delegate scrambleButton_Click = CaldaRen.LicenceSecurity.GetScrambledDelegate(
							"ButtonClick", doc, "printPreviewControl1");
						if (scrambleButton_Click != null)
							scrambleButton_Click.DynamicInvoke(new Object[] { });
					}
				}
				catch (System.Drawing.Printing.InvalidPrinterException exc)
				{
					ArtMessageBox.MessageBoxEx.Show(exc.Message, title);
				}
			}
		}

		/// <summary>
		/// A cached path whose directory part is empty is treated as relative and resolved through
		/// Globals.GetFullPath. For example, "parts_medium.layt" is resolved, while "C:\\T\\a.layt"
		/// is checked as given. With no stored path, only Parts, Sheet and Waste fall back to a
		/// default template; other modes fail. On failure a message is shown, and its label text
		/// stays empty for other modes.
		/// </summary>
		private bool validate(CaldaRen.PrintingSettings a, String printObject, SettingsData.PrintMode printingMode)
		{
			bool validate = false;
			if (a.LayoutFilePath != null && a.LayoutFilePathCached.Length > 0)
			{
				String path = Path.GetDirectoryName(a.LayoutFilePath); // reads from the cache 
				if (path.Length > 0) // then property not relative
				{   // absolute path
					validate = File.Exists(a.LayoutFilePath);
				}
				else // property is relative
					validate = File.Exists(SettingsData.Globals.GetFullPath(a.LayoutFilePath));
			}
			else if (printingMode == SettingsData.PrintMode.Parts)
			{
				validate = File.Exists(Path.Combine(SettingsData.Globals.DesignerTemplatesDir, "parts_medium.layt"));
			}
			else if (printingMode == SettingsData.PrintMode.Sheet)
			{
				validate = File.Exists(Path.Combine(SettingsData.Globals.DesignerTemplatesDir, "sheet_lbl_layout.lay"));
			}
			else if (printingMode == SettingsData.PrintMode.Waste)
			{
				validate = File.Exists(Path.Combine(SettingsData.Globals.DesignerTemplatesDir, "sheet_lbl_layout.lay"));
			}

			if (!validate)
			{
				string LabelText = string.Empty;
				if (printingMode == SettingsData.PrintMode.Parts)
				{
					LabelText = LabelGlobals.ShopLayoutOfPartLabelText;
				}
				else if (printingMode == SettingsData.PrintMode.Sheet)
				{
					LabelText = LabelGlobals.ShopLayoutOfSheetLabelText;
				}
				else if (printingMode == SettingsData.PrintMode.Waste)
				{
					LabelText = LabelGlobals.ShopLayoutOfSheetLabelText;
				}
				ArtMessageBox.MessageBoxEx.Show(
					 String.Format("{0} printing can not continue, check your printer settings or contact product support.", LabelText)
				+ System.Environment.NewLine
				+ "The system could not locate the originally assigned layout file.",
				 printObject);
			}

			return validate;
		}

		private void tlbbtnPreviewSheets_Click(object sender, EventArgs e)
		{
			OpenDesigner(SettingsData.PrintMode.Parts);
		}

		private void menuSDesignSheets_Click(object sender, EventArgs e)
		{
			OpenDesigner(SettingsData.PrintMode.Sheet);
		}

		private void menuSDesignWaste_Click(object sender, EventArgs e)
		{
			OpenDesigner(SettingsData.PrintMode.Sheet);
		}

		private void btnPreview_Click(object sender, EventArgs e)
		{
			OpenDesigner(SettingsData.PrintMode.SheetNesting);
		}

		/// <summary>
		/// Collects the material of each worksheet that has one. When none is found,
		/// PrintPreviewSheetLabels returns without a message.
		/// </summary>
		private void menuSPreviewSheets_Click(object sender, EventArgs e)
		{
			IList<int> MaterialIDs = new List<int>();
			foreach (int worksheet in SettingsData.Globals.GetWorkSheets())
			{
				SettingsData.Material material = SettingsData.Globals.GetWorkSheetMaterial(worksheet);
				if (material != null)
					MaterialIDs.Add(material.Id);
			}
			PrintPreviewSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings, MaterialIDs, PreviewSheetLabelTitle, SettingsData.PrintMode.Sheet);
		}

		/// <summary>
		/// The range dialog opens on CurrentPage with selection disabled. CurrentPage prints the
		/// current worksheet's material and AllPages prints every material. Any other range matches
		/// no case, so nothing is printed.
		/// </summary>
		private void printSheetsButton_Click(object sender, EventArgs e)
		{
			const String title = PrintSheetLabelTitle;
			DynSelectPrintingRange f = new DynSelectPrintingRange(PrintRange.CurrentPage, title);
			f.SelectionText = "Selected sheet";
			f.AllowSelection = false;
			f.PrintingObject = LabelGlobals.ShopLabelText + " sheet label(s) to print";

			if (f.ShowDialog() == DialogResult.OK)
			{
				switch (f.PrintRange)
				{
					case PrintRange.CurrentPage:
						int[] MaterialIDs = new int[] { SettingsData.Globals.GetWorkSheetMaterial(SettingsData.Globals.WorkSheet).Id };
						PrintSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings, MaterialIDs, title, SettingsData.PrintMode.Sheet);
						break;
					case PrintRange.AllPages:
						PrintSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings,
							SettingsData.Globals.GetMaterialIDs(PrintRange.AllPages), title, SettingsData.PrintMode.Sheet);
						break;
				}
			}
		}

		/// <summary>
		/// Both ranges are reduced to remnant materials, and an empty result shows a message
		/// instead of printing. The AllPages branch builds the ID list a second time for the actual
		/// print call.
		/// </summary>
		private void btnPrintWaste_Click(object sender, EventArgs e)
		{

			const String title = PrintWasteSheetLabelTitle;
			DynSelectPrintingRange f = new DynSelectPrintingRange(PrintRange.CurrentPage, title);
			f.SelectionText = "Selected sheet";
			f.AllowSelection = false;
			f.PrintingObject = LabelGlobals.ShopLabelText + " waste sheet label(s) to print";

			if (f.ShowDialog() == DialogResult.OK)
			{
				switch (f.PrintRange)
				{
					case PrintRange.CurrentPage:
						ICollection<int> MaterialIDs = SettingsData.Globals.GetMaterialIDs(SettingsData.Globals.GetMaterialRemnants(PrintRange.CurrentPage));
						if (MaterialIDs.Count > 0)
							PrintSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings, MaterialIDs, title, SettingsData.PrintMode.Waste);
						else
							ArtMessageBox.MessageBoxEx.Show("Unable to print a waste sheet label: the current sheet does not have any waste.",
							title);
						break;
					case PrintRange.AllPages:
						ICollection<int> MaterialIDAll = SettingsData.Globals.GetMaterialIDs(SettingsData.Globals.GetMaterialRemnants(PrintRange.AllPages));
						if (MaterialIDAll.Count > 0)
							PrintSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings,
							SettingsData.Globals.GetMaterialIDs(SettingsData.Globals.GetMaterialRemnants(PrintRange.AllPages)), title, SettingsData.PrintMode.Waste);
						else
							ArtMessageBox.MessageBoxEx.Show("Unable to print any waste sheet labels: no waste sheets exist.",
							title);
						break;
				}
			}
		}

		/// <summary>
		/// Keeps only remnant materials from the worksheets, and shows a message instead of a
		/// preview when there are none.
		/// </summary>
		private void menuSPreviewWaste_Click(object sender, EventArgs e)
		{
			IList<int> MaterialIDs = new List<int>();
			foreach (int worksheet in SettingsData.Globals.GetWorkSheets())
			{
				SettingsData.Material material = SettingsData.Globals.GetWorkSheetMaterial(worksheet);
				if (material != null && material.IsRemnant)
					MaterialIDs.Add(material.Id);
			}
			if (MaterialIDs.Count > 0)
				PrintPreviewSheetLabels(ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings, MaterialIDs, PreviewWasteSheetLabelTitle, SettingsData.PrintMode.Waste);
			else
				ArtMessageBox.MessageBoxEx.Show("Unable to print any waste sheet labels: no waste sheets exist.",
					PreviewWasteSheetLabelTitle);
		}

		private void menuStripLabels_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The ribbon handlers below forward to the menu and toolbar handlers, passing the ribbon's
		/// sender and event arguments through.
		/// </summary>
		private void ribbonItemDesignerCommandActivated(object sender, Qios.DevSuite.Components.QCompositeEventArgs e)
		{
			printButton_Click(sender, e);
		}

		private void ribbonItemPartsDesignerActivated(object sender, Qios.DevSuite.Components.QCompositeEventArgs e)
		{
			tlbbtnPreviewParts_Click(sender, e);
		}

		private void ribbonItemSheetsDesignerActivated(object sender, Qios.DevSuite.Components.QCompositeEventArgs e)
		{
			tlbbtnPreviewSheets_Click(sender, e);
		}

		private void ribbonItemPreviewCommandActivated(object sender, Qios.DevSuite.Components.QCompositeEventArgs e)
		{
			menuSPrintNestParts_Click(sender, e);
		}

		private void ribbonItemPreviewPartsActivated(object sender, Qios.DevSuite.Components.QCompositeEventArgs e)
		{
			menuSPreviewNestParts_Click(sender, e);
		}

		private void ribbonItemPreviewSheetsActivated(object sender, Qios.DevSuite.Components.QCompositeEventArgs e)
		{
			btnPreview_Click(sender, e);
		}

		private void ribbonItemPrintingCommandActivated(object sender, Qios.DevSuite.Components.QCompositeEventArgs e)
		{
			printSheetsButton_Click(sender, e);
		}

		private void ribbonItemPrintPartsActivated(object sender, Qios.DevSuite.Components.QCompositeEventArgs e)
		{
			menuSPreviewSheets_Click(sender, e);
		}

		private void ribbonItemPrintSheetsActivated(object sender, Qios.DevSuite.Components.QCompositeEventArgs e)
		{
			menuSDesignSheets_Click(sender, e);
		}

		private void ribbonItemNestingCommandActivated(object sender, Qios.DevSuite.Components.QCompositeEventArgs e)
		{
			btnPrintWaste_Click(sender, e);
		}

		private void ribbonItemPreviewNestingActivated(object sender, Qios.DevSuite.Components.QCompositeEventArgs e)
		{
			menuSPreviewWaste_Click(sender, e);
		}

		private void ribbonItemPrintNestingActivated(object sender, Qios.DevSuite.Components.QCompositeEventArgs e)
		{
			menuSDesignWaste_Click(sender, e);
		}

		/// <summary>
		/// Opens the range dialog and previews part labels only when it returns OK.
		/// </summary>
		private void tlbbtnPreviewParts_Click(object sender, EventArgs e)
		{
			PrintPreviewPartLabels();
		}

		private void menuSPrintNestParts_Click(object sender, EventArgs e)
		{
			PrintNestLabels();
		}

		/// <summary>
		/// The range dialog is owned by the MDI parent; printing continues only on OK.
		/// </summary>
		public void PrintNestLabels()
		{
			DynSelectPrintingRange f = new DynSelectPrintingRange(PrintNestLabelTitle);

			if (f.ShowDialog(SettingsData.Globals.MdiParent) == DialogResult.OK)
				PrintNestLabels(f.PrintRange);
		}

		/// <summary>
		/// The parent's non-public PrintNestLabels is looked up on each call and receives the nest
		/// settings, the range, the print title and SheetNesting mode.
		/// </summary>
		public void PrintNestLabels(PrintRange range)
		{
			System.Reflection.MethodInfo printNestLabels = SettingsData.Globals.MdiParent.GetType().GetMethod("PrintNestLabels", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			printNestLabels.Invoke(SettingsData.Globals.MdiParent, new object[] { ArtLabelPrinter.Properties.Settings.Default.NestLblPrintingSettings, range, PrintNestLabelTitle, SettingsData.PrintMode.SheetNesting });
		}

		#endregion Printing

		/// <summary>
		/// Toggle state handed to the parent's CheckButton by doToggle and cleared by
		/// OnLoseActivation.
		/// </summary>
		private CheckBox checkBox1;

		private System.Windows.Forms.MenuStrip menuPsheet;
		private System.Windows.Forms.ToolStripMenuItem menuStripLabels;
		private System.Windows.Forms.ToolStripMenuItem menuSDesignLabels;
		private System.Windows.Forms.ToolStripMenuItem menuSDesignParts;
		private System.Windows.Forms.ToolStripMenuItem menuSDesignNestParts;
		private System.Windows.Forms.ToolStripMenuItem menuSDesignSheets;
		private System.Windows.Forms.ToolStripMenuItem menuSDesignWaste;
		private System.Windows.Forms.ToolStripMenuItem menuSPreviewLabels;
		private System.Windows.Forms.ToolStripMenuItem menuSPreviewParts;
		private System.Windows.Forms.ToolStripSeparator menuSeparator0;
		private System.Windows.Forms.ToolStrip toolStrip1;
		/// <summary>
		/// Public, unlike the other controls, so code outside the form can reach the label toolbar
		/// button.
		/// </summary>
		public System.Windows.Forms.ToolStripButton buttonLabel;
		private System.Windows.Forms.ToolStrip toolStrip2;
		private System.Windows.Forms.ToolStripButton tlbbtnPreviewParts;
		private System.Windows.Forms.ToolStripButton tlbbtnPreviewSheets;
		private Qios.DevSuite.Components.Ribbon.QRibbon ribbonLayoutDesigner;
		private Qios.DevSuite.Components.Ribbon.QRibbonPage ribbonPage1;
		private Qios.DevSuite.Components.Ribbon.QRibbonPanel ribbonItemDesignerCaption;
		private Qios.DevSuite.Components.Ribbon.QRibbonItem ribbonItemDesignerCommand;
		private Qios.DevSuite.Components.Ribbon.QRibbonItemGroup ribbonDesignerItemGroup;
		private Qios.DevSuite.Components.Ribbon.QRibbonItem ribbonItemPartsDesigner;
		private Qios.DevSuite.Components.Ribbon.QRibbonItem ribbonItemSheetsDesigner;
		private Qios.DevSuite.Components.Ribbon.QRibbonPanel ribbonItemPreviewCaption;
		private Qios.DevSuite.Components.Ribbon.QRibbonItem ribbonItemPreviewCommand;
		private Qios.DevSuite.Components.Ribbon.QRibbonItemGroup ribbonPreviewItemGroup;
		private Qios.DevSuite.Components.Ribbon.QRibbonItem ribbonItemPreviewParts;
		private Qios.DevSuite.Components.Ribbon.QRibbonItem ribbonItemPreviewSheets;
		private Qios.DevSuite.Components.Ribbon.QRibbonPanel ribbonItemPrintingCaption;
		private Qios.DevSuite.Components.Ribbon.QRibbonItem ribbonItemPrintingCommand;
		private Qios.DevSuite.Components.Ribbon.QRibbonItemGroup ribbonPrintingItemGroup;
		private Qios.DevSuite.Components.Ribbon.QRibbonItem ribbonItemPrintParts;
		private Qios.DevSuite.Components.Ribbon.QRibbonItem ribbonItemPrintSheets;
		private Qios.DevSuite.Components.Ribbon.QRibbonPanel ribbonItemNestingCaption;
		private Qios.DevSuite.Components.Ribbon.QRibbonItem ribbonItemNestingCommand;
		private ToolStripMenuItem menuSPreviewNestParts;
		private Qios.DevSuite.Components.Ribbon.QRibbonItemGroup ribbonItemNestingItemGroup;
		private Qios.DevSuite.Components.Ribbon.QRibbonItem ribbonItemPreviewNesting;
		private Qios.DevSuite.Components.Ribbon.QRibbonItem ribbonItemPrintNesting;
		private ToolStripMenuItem menuSPreviewSheets;
		private ToolStripMenuItem menuSPreviewWaste;
		private ToolStripMenuItem menuSPrintLabels;
		private ToolStripMenuItem menuSPrintParts;
		private ToolStripMenuItem menuSPrintNestLabels;
		private ToolStripMenuItem menuSPrintSheets;
		private ToolStripMenuItem menuSPrintWaste;
	}
}
