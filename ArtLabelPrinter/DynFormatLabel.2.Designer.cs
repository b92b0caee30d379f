using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Security.Permissions;
using ArtDataSet;
using CaldaRen;
using CaldaRen.Barcode;
using ArtMessageBox;
using ArtLabelPrinter.Properties;
using SettingsData;

namespace ArtLabelPrinter
{
    public partial class DynFormatLabel : Form
    {
        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Data.DataSet ds;
        private System.Windows.Forms.FontDialog fd;
        private System.Windows.Forms.ToolStrip tlMenu;
        private ToolStripComboBox tscbFontSize;
        private System.Windows.Forms.ToolStripButton tscbForeColor;
        private System.Windows.Forms.ColorDialog cd;
        private System.Windows.Forms.ToolStripButton tbBold;
        private System.Windows.Forms.ToolStripButton tbUnderLine;
        private System.Windows.Forms.ToolStripButton tbItalic;
        private System.Windows.Forms.ToolStripSeparator tsSep3;
        private System.Windows.Forms.ToolStripSeparator tsSep2;
        private System.Windows.Forms.ToolStripSeparator tsSep1;
        private System.Windows.Forms.ToolStripSeparator tsSep6;
        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator tsMnuSep1;
        private System.Windows.Forms.ToolStripMenuItem SaveAsMNI;
        private System.Windows.Forms.ToolStripSeparator tsMnuSep2;
        private System.Windows.Forms.ToolStripMenuItem CLoseToolStripMenuItem;
        private System.Windows.Forms.PrintDialog printDialog1;
        private System.Data.DataTable tControlData;
        private System.Windows.Forms.ImageList imageList1;
        private System.Data.DataColumn ctlName;
        private System.Data.DataColumn left;
        private System.Data.DataColumn top;
        private System.Data.DataColumn width;
        private System.Data.DataColumn height;
        private System.Data.DataColumn ctlType;
        private System.Data.DataColumn foreColor;
        private System.Data.DataColumn backColor;
        private System.Data.DataColumn fontName;
        private System.Data.DataColumn fontSize;
        private System.Data.DataColumn fontItalic;
        private System.Data.DataColumn fontBold;
        private System.Data.DataColumn fontUnderline;
        private System.Data.DataColumn itemTag;
        private System.Data.DataColumn visible;
        private System.Data.DataColumn text;
        private System.Windows.Forms.ToolStripMenuItem GetLayoutMNI;
        private System.Windows.Forms.ToolStrip tlSecondary;
        private System.Windows.Forms.ToolStripButton tbPointer;
        private System.Windows.Forms.ToolStripButton tbDataFields;
        private System.Windows.Forms.ToolStripButton tbPicture;
        private System.Windows.Forms.ToolStripButton tbText;
        private System.Windows.Forms.ToolStripButton tbRemnant;
        private System.Windows.Forms.ToolStripButton tbFields;
        private System.Windows.Forms.TreeView tvFields;
        private System.Windows.Forms.ToolStripButton tbPageSetup;
        private System.Windows.Forms.PageSetupDialog gobjPageSetupDialog;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem2;
        private System.Windows.Forms.ToolStripSeparator tsMnuSepPPS;
        private System.Drawing.Printing.PrintDocument gobjPrintDocument;
        private System.Windows.Forms.ToolStripButton tbShape;
        private System.Windows.Forms.ToolStripSeparator tsSep4;
        private System.Windows.Forms.ToolStripButton tbPrint;
        private System.Windows.Forms.ToolStripSeparator tsSep5;
        private System.Data.DataTable dtType;
        private System.Data.DataColumn DataColumn1;
        private System.Data.DataColumn DataColumn2;
        private System.Data.DataColumn DataColumn3;
        private System.Data.DataColumn DataColumn4;
        private System.Data.DataColumn DataColumn5;
        private System.Data.DataColumn DataColumn6;
        private NonFocusingPanel pnlForeground;
        private System.Windows.Forms.PictureBox pPanel;
        private ArtControlLibrary.ToolStripFontComboBox tsValueFontList;
        private System.Windows.Forms.ToolStripMenuItem rToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OpenMNI;
        private System.Windows.Forms.ToolStripButton tbNest;
        private System.Windows.Forms.ToolStripButton tbCompass;
        private System.Windows.Forms.ToolStripMenuItem reportSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton tbBarcode;
        private System.Windows.Forms.ToolStripButton tbSheetStock;
        private System.Windows.Forms.ToolStripComboBox cmbPaperSize;
        private ArtControlLibrary.ToolStripCheckBox chkLandscape;
        private System.Windows.Forms.ToolStripButton tbLeft;
        private System.Windows.Forms.ToolStripButton tbRight;
        private System.Windows.Forms.ToolStripButton tbCenter;
        private System.Data.DataColumn align;
        private System.Data.DataColumn picData;
        private System.Windows.Forms.ToolStripMenuItem SaveToolStripMenuItem;
        private ArtDataSet.ArtTSDataBase mds;

        #endregion

        #region variable declaration
        private bool gblnAllowPrintingNext;
        public System.Windows.Forms.Control selectedControl;
        public Point pnt = new Point(0, 0);
        public float ratio = 1;
        private string gstrPrintingMessage = string.Empty;
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynFormatLabel));
            this.ds = new System.Data.DataSet();
            this.tControlData = new System.Data.DataTable();
            this.ctlName = new System.Data.DataColumn();
            this.left = new System.Data.DataColumn();
            this.top = new System.Data.DataColumn();
            this.width = new System.Data.DataColumn();
            this.height = new System.Data.DataColumn();
            this.ctlType = new System.Data.DataColumn();
            this.foreColor = new System.Data.DataColumn();
            this.backColor = new System.Data.DataColumn();
            this.fontName = new System.Data.DataColumn();
            this.fontSize = new System.Data.DataColumn();
            this.fontItalic = new System.Data.DataColumn();
            this.fontBold = new System.Data.DataColumn();
            this.fontUnderline = new System.Data.DataColumn();
            this.itemTag = new System.Data.DataColumn();
            this.visible = new System.Data.DataColumn();
            this.text = new System.Data.DataColumn();
            this.align = new System.Data.DataColumn();
            this.picData = new System.Data.DataColumn();
            this.dtType = new System.Data.DataTable();
            this.DataColumn1 = new System.Data.DataColumn();
            this.DataColumn2 = new System.Data.DataColumn();
            this.DataColumn3 = new System.Data.DataColumn();
            this.DataColumn4 = new System.Data.DataColumn();
            this.DataColumn5 = new System.Data.DataColumn();
            this.DataColumn6 = new System.Data.DataColumn();
            this.fd = new System.Windows.Forms.FontDialog();
            this.tlMenu = new System.Windows.Forms.ToolStrip();
            this.tsValueFontList = new ArtControlLibrary.ToolStripFontComboBox();
            this.tsSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.tscbFontSize = new System.Windows.Forms.ToolStripComboBox();
            this.tsSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.tscbForeColor = new System.Windows.Forms.ToolStripButton();
            this.tsSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.tbBold = new System.Windows.Forms.ToolStripButton();
            this.tbUnderLine = new System.Windows.Forms.ToolStripButton();
            this.tbItalic = new System.Windows.Forms.ToolStripButton();
            this.tbLeft = new System.Windows.Forms.ToolStripButton();
            this.tbCenter = new System.Windows.Forms.ToolStripButton();
            this.tbRight = new System.Windows.Forms.ToolStripButton();
            this.tsSep6 = new System.Windows.Forms.ToolStripSeparator();
            this.tbPageSetup = new System.Windows.Forms.ToolStripButton();
            this.tsSep4 = new System.Windows.Forms.ToolStripSeparator();
            this.tbPrint = new System.Windows.Forms.ToolStripButton();
            this.cmbPaperSize = new System.Windows.Forms.ToolStripComboBox();
            this.chkLandscape = new ArtControlLibrary.ToolStripCheckBox();
            this.tsSep5 = new System.Windows.Forms.ToolStripSeparator();
            this.cd = new System.Windows.Forms.ColorDialog();
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.GetLayoutMNI = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenMNI = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMnuSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.SaveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveAsMNI = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMnuSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMnuSepPPS = new System.Windows.Forms.ToolStripSeparator();
            this.CLoseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reportSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tlSecondary = new System.Windows.Forms.ToolStrip();
            this.tbPointer = new System.Windows.Forms.ToolStripButton();
            this.tbText = new System.Windows.Forms.ToolStripButton();
            this.tbDataFields = new System.Windows.Forms.ToolStripButton();
            this.tbPicture = new System.Windows.Forms.ToolStripButton();
            this.tbShape = new System.Windows.Forms.ToolStripButton();
            this.tbNest = new System.Windows.Forms.ToolStripButton();
            this.tbCompass = new System.Windows.Forms.ToolStripButton();
            this.tbSheetStock = new System.Windows.Forms.ToolStripButton();
            this.tbBarcode = new System.Windows.Forms.ToolStripButton();
            this.tbRemnant = new System.Windows.Forms.ToolStripButton();
            this.tbFields = new System.Windows.Forms.ToolStripButton();
            this.tvFields = new System.Windows.Forms.TreeView();
            this.gobjPageSetupDialog = new System.Windows.Forms.PageSetupDialog();
            this.gobjPrintDocument = new System.Drawing.Printing.PrintDocument();
            this.pnlForeground = new NonFocusingPanel();
            this.pPanel = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.ds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tControlData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtType)).BeginInit();
            this.tlMenu.SuspendLayout();
            this.mnuMain.SuspendLayout();
            this.tlSecondary.SuspendLayout();
            this.pnlForeground.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // ds
            // 
            this.ds.DataSetName = "DynDesigner";
            this.ds.Tables.AddRange(new System.Data.DataTable[] {
            this.tControlData,
            this.dtType});
            // 
            // tControlData
            // 
            this.tControlData.Columns.AddRange(new System.Data.DataColumn[] {
            this.ctlName,
            this.left,
            this.top,
            this.width,
            this.height,
            this.ctlType,
            this.foreColor,
            this.backColor,
            this.fontName,
            this.fontSize,
            this.fontItalic,
            this.fontBold,
            this.fontUnderline,
            this.itemTag,
            this.visible,
            this.text,
            this.align,
            this.picData});
            this.tControlData.TableName = "ControlData";
            // 
            // ctlName
            // 
            this.ctlName.ColumnName = "ctlName";
            // 
            // left
            // 
            this.left.ColumnName = "left";
            this.left.DataType = typeof(float);
            // 
            // top
            // 
            this.top.Caption = "top";
            this.top.ColumnName = "top";
            this.top.DataType = typeof(float);
            // 
            // width
            // 
            this.width.ColumnName = "width";
            this.width.DataType = typeof(float);
            // 
            // height
            // 
            this.height.ColumnName = "height";
            this.height.DataType = typeof(float);
            // 
            // ctlType
            // 
            this.ctlType.ColumnName = "ctlType";
            // 
            // foreColor
            // 
            this.foreColor.ColumnName = "foreColor";
            this.foreColor.DataType = typeof(float);
            // 
            // backColor
            // 
            this.backColor.ColumnName = "backColor";
            this.backColor.DataType = typeof(float);
            // 
            // fontName
            // 
            this.fontName.ColumnName = "fontName";
            // 
            // fontSize
            // 
            this.fontSize.ColumnName = "fontSize";
            this.fontSize.DataType = typeof(float);
            // 
            // fontItalic
            // 
            this.fontItalic.ColumnName = "fontItalic";
            this.fontItalic.DataType = typeof(bool);
            // 
            // fontBold
            // 
            this.fontBold.ColumnName = "fontBold";
            this.fontBold.DataType = typeof(bool);
            // 
            // fontUnderline
            // 
            this.fontUnderline.ColumnName = "fontUnderline";
            this.fontUnderline.DataType = typeof(bool);
            // 
            // itemTag
            // 
            this.itemTag.ColumnName = "itemTag";
            // 
            // visible
            // 
            this.visible.ColumnName = "visible";
            this.visible.DataType = typeof(bool);
            // 
            // text
            // 
            this.text.ColumnName = "text";
            // 
            // align
            // 
            this.align.ColumnName = "align";
            // 
            // picData
            // 
            this.picData.ColumnName = "picData";
            this.picData.DataType = typeof(byte[]);
            // 
            // dtType
            // 
            this.dtType.Columns.AddRange(new System.Data.DataColumn[] {
            this.DataColumn1,
            this.DataColumn2,
            this.DataColumn3,
            this.DataColumn4,
            this.DataColumn5,
            this.DataColumn6});
            this.dtType.TableName = "AddTypes";
            // 
            // DataColumn1
            // 
            this.DataColumn1.ColumnName = "ctlName";
            // 
            // DataColumn2
            // 
            this.DataColumn2.ColumnName = "width";
            this.DataColumn2.DataType = typeof(float);
            // 
            // DataColumn3
            // 
            this.DataColumn3.ColumnName = "height";
            this.DataColumn3.DataType = typeof(float);
            // 
            // DataColumn4
            // 
            this.DataColumn4.ColumnName = "Landscape";
            this.DataColumn4.DataType = typeof(bool);
            // 
            // DataColumn5
            // 
            this.DataColumn5.ColumnName = "fontUnderline";
            // 
            // DataColumn6
            // 
            this.DataColumn6.ColumnName = "itemTag";
            // 
            // tlMenu
            // 
            this.tlMenu.BackColor = System.Drawing.SystemColors.Control;
            this.tlMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsValueFontList,
            this.tsSep3,
            this.tscbFontSize,
            this.tsSep2,
            this.tscbForeColor,
            this.tsSep1,
            this.tbBold,
            this.tbUnderLine,
            this.tbItalic,
            this.tbLeft,
            this.tbCenter,
            this.tbRight,
            this.tsSep6,
            this.tbPageSetup,
            this.tsSep4,
            this.tbPrint,
            this.cmbPaperSize,
            this.chkLandscape,
            this.tsSep5});
            this.tlMenu.Location = new System.Drawing.Point(0, 24);
            this.tlMenu.Name = "tlMenu";
            this.tlMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.tlMenu.Size = new System.Drawing.Size(757, 25);
            this.tlMenu.TabIndex = 4;
            this.tlMenu.Text = "tlMenu";
            this.tlMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(mnuMain_ItemClicked);
            // 
            // tsValueFontList
            // 
            this.tsValueFontList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsValueFontList.DropDownWidth = 150;
            this.tsValueFontList.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsValueFontList.MaxDropDownItems = 14;
            this.tsValueFontList.Name = "tsValueFontList";
            this.tsValueFontList.Size = new System.Drawing.Size(121, 25);
            this.tsValueFontList.SelectedIndexChanged += new System.EventHandler(tsValueFontList_SelectedIndexChanged);
            this.tsValueFontList.TextChanged += new System.EventHandler(tsValueFontList_SelectedIndexChanged);
            this.tsValueFontList.Click += new System.EventHandler((sender, e) => { return; });
            // 
            // tsSep3
            // 
            this.tsSep3.Name = "tsSep3";
            this.tsSep3.Size = new System.Drawing.Size(6, 25);
            // 
            // tscbFontSize
            // 
            this.tscbFontSize.AutoSize = false;
            this.tscbFontSize.Items.AddRange(new object[] {
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24",
            "26",
            "28",
            "32",
            "36",
            "48"});
            this.tscbFontSize.Name = "tscbFontSize";
            this.tscbFontSize.Size = new System.Drawing.Size(45, 23);
            this.tscbFontSize.Text = "9";
            this.tscbFontSize.ToolTipText = "Font Size";
            this.tscbFontSize.TextChanged += new System.EventHandler(cmbFontSize_TextChanged);
            // 
            // tsSep2
            // 
            this.tsSep2.Name = "tsSep2";
            this.tsSep2.Size = new System.Drawing.Size(6, 25);
            // 
            // tscbForeColor
            // 
            this.tscbForeColor.BackColor = System.Drawing.Color.Black;
            this.tscbForeColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tscbForeColor.Image = ImageResources.FontColor();
            this.tscbForeColor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tscbForeColor.Name = "tscbForeColor";
            this.tscbForeColor.Size = new System.Drawing.Size(23, 22);
            this.tscbForeColor.ToolTipText = "Font Color";
            this.tscbForeColor.Click += new System.EventHandler((object sender, System.EventArgs e) => {
                if (this.selectedControl == null)
                {
                    return;
                }
                this.cd.AllowFullOpen = false;
                this.cd.AnyColor = false;
                this.cd.SolidColorOnly = false;
                this.cd.ShowHelp = true;
                if (this.cd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                SetHasUnsavedChanges(true);
                this.selectedControl.ForeColor = this.cd.Color;
                this.tscbForeColor.BackColor = this.selectedControl.ForeColor;
            });
            // 
            // tsSep1
            // 
            this.tsSep1.Name = "tsSep1";
            this.tsSep1.Size = new System.Drawing.Size(6, 25);
            // 
            // tbBold
            // 
            this.tbBold.CheckOnClick = true;
            this.tbBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbBold.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbBold.Image = ImageResources.Bold();
            this.tbBold.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbBold.Name = "tbBold";
            this.tbBold.Size = new System.Drawing.Size(23, 22);
            this.tbBold.Text = "B";
            this.tbBold.ToolTipText = "Bold";
            this.tbBold.CheckedChanged += new System.EventHandler(SelectedControl_ChangeFontStyle);
            // 
            // tbUnderLine
            // 
            this.tbUnderLine.CheckOnClick = true;
            this.tbUnderLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbUnderLine.Font = new System.Drawing.Font("Arial", 10F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
            this.tbUnderLine.Image = ImageResources.Underline();
            this.tbUnderLine.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbUnderLine.Name = "tbUnderLine";
            this.tbUnderLine.Size = new System.Drawing.Size(23, 22);
            this.tbUnderLine.Text = "U";
            this.tbUnderLine.ToolTipText = "Underline";
            this.tbUnderLine.CheckedChanged += new System.EventHandler(SelectedControl_ChangeFontStyle);
            // 
            // tbItalic
            // 
            this.tbItalic.CheckOnClick = true;
            this.tbItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbItalic.Font = new System.Drawing.Font("Arial", 10F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))));
            this.tbItalic.Image = ImageResources.Italic();
            this.tbItalic.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbItalic.Name = "tbItalic";
            this.tbItalic.Size = new System.Drawing.Size(23, 22);
            this.tbItalic.Text = "I";
            this.tbItalic.ToolTipText = "Italic";
            this.tbItalic.CheckedChanged += new System.EventHandler(SelectedControl_ChangeFontStyle);
            // 
            // tbLeft
            // 
            this.tbLeft.CheckOnClick = true;
            this.tbLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbLeft.Font = new System.Drawing.Font("Arial", 10F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))));
            this.tbLeft.Image = ImageResources.AlignLeft();
            this.tbLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbLeft.Name = "tbLeft";
            this.tbLeft.Size = new System.Drawing.Size(23, 22);
            this.tbLeft.Text = "I";
            this.tbLeft.ToolTipText = "Align left";
            this.tbLeft.CheckedChanged += new System.EventHandler(SelectedControl_ChangeFontStyle);
            // 
            // tbCenter
            // 
            this.tbCenter.CheckOnClick = true;
            this.tbCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbCenter.Font = new System.Drawing.Font("Arial", 10F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))));
            this.tbCenter.Image = ImageResources.AlignCenter();
            this.tbCenter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbCenter.Name = "tbCenter";
            this.tbCenter.Size = new System.Drawing.Size(23, 22);
            this.tbCenter.Text = "I";
            this.tbCenter.ToolTipText = "Align center";
            this.tbCenter.CheckedChanged += new System.EventHandler(SelectedControl_ChangeFontStyle);
            // 
            // tbRight
            // 
            this.tbRight.CheckOnClick = true;
            this.tbRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbRight.Font = new System.Drawing.Font("Arial", 10F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))));
            this.tbRight.Image = ImageResources.AlignRight();
            this.tbRight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbRight.Name = "tbRight";
            this.tbRight.Size = new System.Drawing.Size(23, 22);
            this.tbRight.Text = "I";
            this.tbRight.ToolTipText = "Align right";
            this.tbRight.CheckedChanged += new System.EventHandler(SelectedControl_ChangeFontStyle);
            // 
            // tsSep6
            // 
            this.tsSep6.Name = "tsSep6";
            this.tsSep6.Size = new System.Drawing.Size(6, 25);
            // 
            // tbPageSetup
            // 
            this.tbPageSetup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbPageSetup.Image = ImageResources.PageSetup();
            this.tbPageSetup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbPageSetup.Name = "tbPageSetup";
            this.tbPageSetup.Size = new System.Drawing.Size(44, 22);
            this.tbPageSetup.Text = "Setup";
            this.tbPageSetup.Click += new System.EventHandler((object sender, System.EventArgs e) =>
            {
                this.gobjPageSetupDialog.Document = this.gobjPrintDocument;
                this.gobjPageSetupDialog.ShowDialog();
            });
            // 
            // tsSep4
            // 
            this.tsSep4.Name = "tsSep4";
            this.tsSep4.Size = new System.Drawing.Size(6, 25);
            // 
            // tbPrint
            // 
            this.tbPrint.Image = ImageResources.Printer();
            this.tbPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbPrint.Name = "tbPrint";
            this.tbPrint.Size = new System.Drawing.Size(105, 22);
            this.tbPrint.Text = "Change Printer";
            this.tbPrint.ToolTipText = "Select a printer";
            this.tbPrint.Click += new System.EventHandler(tbPrint_Click);
            // 
            // cmbPaperSize
            // 
            this.cmbPaperSize.Name = "cmbPaperSize";
            this.cmbPaperSize.Size = new System.Drawing.Size(121, 25);
            this.cmbPaperSize.SelectedIndexChanged += new System.EventHandler(cmbPaperSize_SelectedIndexChanged);
            // 
            // chkLandscape
            // 
            this.chkLandscape.Checked = false;
            this.chkLandscape.Font = new System.Drawing.Font("Verdana", 9F);
            this.chkLandscape.Name = "chkLandscape";
            this.chkLandscape.Size = new System.Drawing.Size(82, 22);
            this.chkLandscape.Text = "Landscape";
            this.chkLandscape.Click += new System.EventHandler((object sender, System.EventArgs e) =>
            {
                this.mpsett.PrintLandscape = this.chkLandscape.Checked;
                SetDown_pPanel(this.mpsett.PrintSize);
                SetPSett(this.mpsett);
                Settings.Default.Save();
                this.gobjPrintDialog.PrinterSettings.DefaultPageSettings.Landscape = this.mpsett.PrintLandscape;
            });
            // 
            // tsSep5
            // 
            this.tsSep5.Name = "tsSep5";
            this.tsSep5.Size = new System.Drawing.Size(6, 25);
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem1,
            this.rToolStripMenuItem,
            this.reportSettingsToolStripMenuItem});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Size = new System.Drawing.Size(757, 24);
            this.mnuMain.TabIndex = 5;
            this.mnuMain.Text = "mnuMain";
            // 
            // ToolStripMenuItem1
            // 
            this.ToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.GetLayoutMNI,
            this.OpenMNI,
            this.tsMnuSep1,
            this.SaveToolStripMenuItem,
            this.SaveAsMNI,
            this.tsMnuSep2,
            this.ToolStripMenuItem2,
            this.tsMnuSepPPS,
            this.CLoseToolStripMenuItem});
            this.ToolStripMenuItem1.Name = "ToolStripMenuItem1";
            this.ToolStripMenuItem1.Size = new System.Drawing.Size(37, 20);
            this.ToolStripMenuItem1.Text = "File";
            // 
            // GetLayoutMNI
            // 
            this.GetLayoutMNI.Name = "GetLayoutMNI";
            this.GetLayoutMNI.Size = new System.Drawing.Size(152, 22);
            this.GetLayoutMNI.Text = "New";
            this.GetLayoutMNI.Click += new System.EventHandler(GetLayoutMNI_Click);
            // 
            // OpenMNI
            // 
            this.OpenMNI.Name = "OpenMNI";
            this.OpenMNI.Size = new System.Drawing.Size(152, 22);
            this.OpenMNI.Text = "Open";
            this.OpenMNI.Click += new System.EventHandler((object sender, EventArgs e) =>
            {
                string tmpOpenFrom = string.Empty;
                string fileOptions = string.Empty;
                bool canceled = false;
                if (HasUnsavedChanges)
                {
                    DialogResult result = MessageBoxEx.Show(string.Format(Resources.ConfirmOverwritePreferences, mpsett.LayoutFilePath), mstrFieldName, MessageBoxButtons.YesNoCancel);
                    if (result == DialogResult.Yes)
                    {
                        if (File.Exists(mpsett.LayoutFilePath))
                        {
                            if (System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("MAINTENANCE") | System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("ARTHRMDEL") | System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("ARTPSC") | System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("ART VALRIVIA") | System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("ALPHARET"))
                            {
                                MessageBoxEx.Show(string.Format(Resources.CannotOverwritePreferences, mpsett.LayoutFilePath) + Environment.NewLine + Resources.UseSaveVALRIVIAPreferences, mstrFieldName, MessageBoxButtons.OK);
                                return;
                            }
                        }
                        try
                        {
                            Save();
                            ds.WriteXml(mpsett.LayoutFilePath);
                        }
                        catch (Exception ex)
                        {
                            MessageBoxEx.Show(string.Format(Resources.CannotOverwritePreferences, mpsett.LayoutFilePath) + Environment.NewLine + Environment.NewLine + ex.Message, mstrFieldName, MessageBoxButtons.OK);
                            canceled = true;
                        }
                        if (canceled) { return; }
                        SetPSett(mpsett);
                        Settings.Default.Save();
                        SetHasUnsavedChanges(false);
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                }
                tmpOpenFrom = mpsett.LayoutFilePath;
                fileOptions = string.Format("{0} files (*.{1})|*.{1}|All files (*.*)|*.*", mstrFieldName, mpsett.LayoutFileExtension);
                OpenFileDialog dialog = new OpenFileDialog();
                try
                {
                    dialog.InitialDirectory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(tmpOpenFrom));
                }
                catch
                { }

                dialog.Filter = fileOptions;
                dialog.FilterIndex = 0;
                dialog.Multiselect = false;
                dialog.RestoreDirectory = true;
                dialog.Title = Resources.OpenLayout;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    ds.AcceptChanges();
                    //Now clear existing Dataset
                    ds.Tables["ControlData"].Rows.Clear();
                    //Now read XML file into DataSet
                    canceled = false;
                    try
                    {
                        ds.ReadXml(dialog.FileName);
                    }
                    catch (Exception ex)
                    {
                        canceled = true;
                        ds.RejectChanges();
                        MessageBoxEx.Show(string.Format(Resources.CannotOpenPreferences, dialog.FileName) + Environment.NewLine + Environment.NewLine + ex.Message, dialog.Title, MessageBoxButtons.OK);
                    }
                    if (!canceled)
                    {
                        SetTitle(dialog.FileName);
                        mpsett.SetLayoutFilePath(FilepathOpenFrom);
                        while (pPanel.Controls.Count > 0)
                        {
                            Control ctrl = pPanel.Controls[0];
                            pPanel.Controls.Remove(ctrl);
                            ctrl.Dispose();
                        }
                        CreateControlHandles();
                        ShowControlHandles(false);
                        SetFormatForType();
                        ClearFormAddDefaults();
                        ReloadFonts();
                        CreateControlHandles();
                        SetPSett(mpsett);
                        Settings.Default.Save();
                        SetHasUnsavedChanges(false);
                    }
                }
            });
            // 
            // tsMnuSep1
            // 
            this.tsMnuSep1.Name = "tsMnuSep1";
            this.tsMnuSep1.Size = new System.Drawing.Size(149, 6);
            // 
            // SaveToolStripMenuItem
            // 
            this.SaveToolStripMenuItem.Name = "SaveToolStripMenuItem";
            this.SaveToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.SaveToolStripMenuItem.Text = "Save";
            this.SaveToolStripMenuItem.Click += new System.EventHandler((object sender, EventArgs e) =>
            {
                if (System.IO.File.Exists(mpsett.LayoutFilePath))
                {
                    if (System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("MAINTENANCE") | System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("ARTHRMDEL") | System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("ARTPSC") | System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("ART VALRIVIA") | System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("ALPHARET"))
                    {
                        MessageBoxEx.Show(string.Format(Resources.CannotOverwritePreferences, mpsett.LayoutFilePath) + Environment.NewLine + Resources.UseSaveAsPreferences, mstrFieldName, MessageBoxButtons.OK);
                        return;
                    }
                }

                try
                {
                    Save();
                    ds.WriteXml(mpsett.LayoutFilePath);
                }
                catch (Exception ex)
                {
                    MessageBoxEx.Show(string.Format(Resources.CannotOverwritePreferences, mpsett.LayoutFilePath) + Environment.NewLine + Environment.NewLine + ex.Message, mstrFieldName, MessageBoxButtons.OK);
                    return;
                }
                SetPSett(mpsett);
                Settings.Default.Save();
                SetHasUnsavedChanges(false);
            });
            // 
            // SaveAsMNI
            // 
            this.SaveAsMNI.Name = "SaveMNI";
            this.SaveAsMNI.Size = new System.Drawing.Size(152, 22);
            this.SaveAsMNI.Text = "Save As";
            this.SaveAsMNI.Click += new System.EventHandler((object sender, EventArgs e) =>
            {
                SaveFileDialog dialog = new SaveFileDialog();
                try
                {
                    dialog.InitialDirectory = Globals.DesignerTemplatesDir;
                }
                catch
                { }
                dialog.FileName = System.IO.Path.GetFileName(mpsett.LayoutFilePath);

                dialog.Filter = string.Format("{0} files (*.{1})|*.{1}|All files (*.*)|*.*", mstrFieldName, mpsett.LayoutFileExtension);
                dialog.FilterIndex = 0;
                dialog.OverwritePrompt = false;
                dialog.RestoreDirectory = true;
                dialog.FileOk += new System.ComponentModel.CancelEventHandler((object sender2, System.ComponentModel.CancelEventArgs e2) => {
                    SaveFileDialog dlgSender = (SaveFileDialog)sender2;
                        if (System.IO.File.Exists(dlgSender.FileName))
                        {
                            if (System.IO.Path.GetFullPath(dlgSender.FileName).ToUpper().Contains("MAINTENANCE") | System.IO.Path.GetFullPath(dlgSender.FileName).ToUpper().Contains("ARTHRMDEL") | System.IO.Path.GetFullPath(dlgSender.FileName).ToUpper().Contains("ARTPSC") | System.IO.Path.GetFullPath(dlgSender.FileName).ToUpper().Contains("ART VALRIVIA") | System.IO.Path.GetFullPath(dlgSender.FileName).ToUpper().Contains("ALPHARET"))
                            {
                                MessageBoxEx.Show(string.Format(Resources.CannotOverwritePreferences, dlgSender.FileName) + Environment.NewLine + Resources.UseSaveAsPreferences, dlgSender.Title, MessageBoxButtons.OKCancel);
                                e2.Cancel = true;
                                return;
                            }
                            DialogResult result = MessageBoxEx.Show(string.Format(Resources.ConfirmOverwritePreferences, dlgSender.FileName) + Environment.NewLine + Resources.WarningUnintendedEffects, dlgSender.Title, MessageBoxButtons.OKCancel);
                            if (result == DialogResult.Cancel)
                            {
                                e2.Cancel = true;
                            }
                        }


                });
                dialog.Title = "Save";

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    bool canceled = false;
                    try
                    {
                        Save();
                        ds.WriteXml(dialog.FileName);
                    }
                    catch (Exception ex)
                    {
                        MessageBoxEx.Show(string.Format(Resources.CannotOverwritePreferences, dialog.FileName) + Environment.NewLine + ex.Message, dialog.Title, MessageBoxButtons.OK);
                        canceled = true;
                    }
                    if (!canceled)
                    {
                        SetTitle(dialog.FileName);
                        mpsett.SetLayoutFilePath(FilepathOpenFrom);
                        SetPSett(mpsett);
                        Settings.Default.Save();
                        SetHasUnsavedChanges(false);
                    }

                }
            });
            // 
            // tsMnuSep2
            // 
            this.tsMnuSep2.Name = "tsMnuSep2";
            this.tsMnuSep2.Size = new System.Drawing.Size(149, 6);
            // 
            // ToolStripMenuItem2
            // 
            this.ToolStripMenuItem2.Name = "ToolStripMenuItem2";
            this.ToolStripMenuItem2.Size = new System.Drawing.Size(152, 22);
            this.ToolStripMenuItem2.Text = "Printer Setup";
            this.ToolStripMenuItem2.Click += new System.EventHandler(tbPrint_Click);
            // 
            // tsMnuSepPPS
            // 
            this.tsMnuSepPPS.Name = "tsMnuSepPPS";
            this.tsMnuSepPPS.Size = new System.Drawing.Size(149, 6);
            // 
            // CLoseToolStripMenuItem
            // 
            this.CLoseToolStripMenuItem.Name = "CLoseToolStripMenuItem";
            this.CLoseToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.CLoseToolStripMenuItem.Text = "Close";
            this.CLoseToolStripMenuItem.Click += new System.EventHandler((object sender, EventArgs e) => {
                this.Close();

            });
            // 
            // rToolStripMenuItem
            // 
            this.rToolStripMenuItem.Name = "rToolStripMenuItem";
            this.rToolStripMenuItem.Size = new System.Drawing.Size(102, 20);
            this.rToolStripMenuItem.Text = "Report Manager";
            this.rToolStripMenuItem.Click += new System.EventHandler((object sender, EventArgs e) =>
            {
                Globals.Execute.Invoke(Globals.MdiParent, new object[] { "mnuRptManager" });

            });
            // 
            // reportSettingsToolStripMenuItem
            // 
            this.reportSettingsToolStripMenuItem.Name = "reportSettingsToolStripMenuItem";
            this.reportSettingsToolStripMenuItem.Size = new System.Drawing.Size(70, 20);
            this.reportSettingsToolStripMenuItem.Text = "Settings";
            this.reportSettingsToolStripMenuItem.Click += new System.EventHandler(reportSettingsToolStripMenuItem_Click);
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth16Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // tlSecondary
            // 
            this.tlSecondary.BackColor = System.Drawing.Color.White;
            this.tlSecondary.Dock = System.Windows.Forms.DockStyle.Left;
            this.tlSecondary.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.tlSecondary.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbPointer,
            this.tbText,
            this.tbDataFields,
            this.tbPicture,
            this.tbShape,
            this.tbNest,
            this.tbCompass,
            this.tbSheetStock,
            this.tbBarcode,
            this.tbRemnant,
            this.tbFields});
            this.tlSecondary.Location = new System.Drawing.Point(0, 49);
            this.tlSecondary.Name = "tlSecondary";
            this.tlSecondary.Size = new System.Drawing.Size(35, 403);
            this.tlSecondary.Stretch = true;
            this.tlSecondary.TabIndex = 7;
            this.tlSecondary.Text = "tlSecondary";
            // 
            // tbPointer
            // 
            this.tbPointer.AutoSize = false;
            this.tbPointer.Checked = true;
            this.tbPointer.CheckOnClick = true;
            this.tbPointer.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tbPointer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbPointer.Image = ((System.Drawing.Image)(resources.GetObject("tbPointer.Image")));
            this.tbPointer.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbPointer.Name = "ctlSelect";
            this.tbPointer.Size = new System.Drawing.Size(34, 34);
            this.tbPointer.Tag = "select";
            this.tbPointer.Text = "R";
            this.tbPointer.ToolTipText = "Pointer";
            this.tbPointer.Click += new System.EventHandler(tbNewItem_Click);
            // 
            // tbText
            // 
            this.tbText.AutoSize = false;
            this.tbText.CheckOnClick = true;
            this.tbText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbText.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbText.Image = ImageResources.TextTool();
            this.tbText.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbText.Name = "ctlText";
            this.tbText.Size = new System.Drawing.Size(34, 34);
            this.tbText.Tag = "text";
            this.tbText.Text = "R";
            this.tbText.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.tbText.ToolTipText = "Inserts a text box control.";
            this.tbText.Click += new System.EventHandler(tbNewItem_Click);
            // 
            // tbDataFields
            // 
            this.tbDataFields.AutoSize = false;
            this.tbDataFields.CheckOnClick = true;
            this.tbDataFields.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbDataFields.Image = ImageResources.DataFields();
            this.tbDataFields.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbDataFields.Name = "ctlData";
            this.tbDataFields.Size = new System.Drawing.Size(34, 34);
            this.tbDataFields.Tag = "Data";
            this.tbDataFields.ToolTipText = "Insert data fields";
            this.tbDataFields.Click += new System.EventHandler(tbNewItem_Click);
            // 
            // tbPicture
            // 
            this.tbPicture.AutoSize = false;
            this.tbPicture.CheckOnClick = true;
            this.tbPicture.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbPicture.Image = ImageResources.Picture();
            this.tbPicture.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbPicture.Name = "ctlPicture";
            this.tbPicture.Size = new System.Drawing.Size(34, 34);
            this.tbPicture.Tag = "picData";
            this.tbPicture.ToolTipText = "Select a Picture";
            this.tbPicture.Click += new System.EventHandler(tbNewItem_Click);
            // 
            // tbShape
            // 
            this.tbShape.AutoSize = false;
            this.tbShape.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tbShape.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbShape.Image = ImageResources.PartShape();
            this.tbShape.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbShape.Name = "ctlShape";
            this.tbShape.Size = new System.Drawing.Size(34, 34);
            this.tbShape.Tag = "CutShape";
            this.tbShape.ToolTipText = "Part Shape";
            this.tbShape.Click += new System.EventHandler(tbNewItem_Click);
            // 
            // tbNest
            // 
            this.tbNest.AutoSize = false;
            this.tbNest.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tbNest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbNest.Image = ImageResources.Nest();
            this.tbNest.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbNest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbNest.Name = "ctlNest";
            this.tbNest.Size = new System.Drawing.Size(34, 34);
            this.tbNest.Tag = "Nest";
            this.tbNest.ToolTipText = "Nest Shape";
            this.tbNest.Click += new System.EventHandler(tbNewItem_Click);
            // 
            // tbCompass
            // 
            this.tbCompass.AutoSize = false;
            this.tbCompass.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tbCompass.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbCompass.Image = ImageResources.Compass();
            this.tbCompass.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbCompass.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbCompass.Name = "ctlCompass";
            this.tbCompass.Size = new System.Drawing.Size(34, 34);
            this.tbCompass.Tag = "Compass";
            this.tbCompass.ToolTipText = "Compass";
            this.tbCompass.Click += new System.EventHandler(tbNewItem_Click);
            // 
            // tbSheetStock
            // 
            this.tbSheetStock.AutoSize = false;
            this.tbSheetStock.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tbSheetStock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbSheetStock.Image = ImageResources.SheetStock();
            this.tbSheetStock.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbSheetStock.Name = "ctlSS";
            this.tbSheetStock.Size = new System.Drawing.Size(34, 34);
            this.tbSheetStock.Tag = "SheetStock";
            this.tbSheetStock.ToolTipText = "Sheet Stock";
            this.tbSheetStock.Click += new System.EventHandler(tbNewItem_Click);
            // 
            // tbBarcode
            // 
            this.tbBarcode.AutoSize = false;
            this.tbBarcode.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tbBarcode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbBarcode.Image = ImageResources.Barcode();
            this.tbBarcode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbBarcode.Name = "ctlBarcode";
            this.tbBarcode.Size = new System.Drawing.Size(34, 34);
            this.tbBarcode.Tag = "Barcode";
            this.tbBarcode.ToolTipText = "Barcode";
            this.tbBarcode.Click += new System.EventHandler(tbNewItem_Click);
            // 
            // tbRemnant
            // 
            this.tbRemnant.AutoSize = false;
            this.tbRemnant.CheckOnClick = true;
            this.tbRemnant.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbRemnant.Image = ImageResources.Remnant();
            this.tbRemnant.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbRemnant.Name = "ctlRemnant";
            this.tbRemnant.Size = new System.Drawing.Size(34, 34);
            this.tbRemnant.Tag = "Remnant";
            this.tbRemnant.ToolTipText = "Piece Contour";
            this.tbRemnant.Visible = false;
            this.tbRemnant.Click += new System.EventHandler(tbNewItem_Click);
            // 
            // tbFields
            // 
            this.tbFields.AutoSize = false;
            this.tbFields.CheckOnClick = true;
            this.tbFields.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbFields.Image = ImageResources.Fields();
            this.tbFields.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbFields.Name = "ctlFields";
            this.tbFields.Size = new System.Drawing.Size(34, 34);
            this.tbFields.Tag = "Fields";
            this.tbFields.ToolTipText = "Fields";
            this.tbFields.Visible = false;
            this.tbFields.Click += new System.EventHandler(tbNewItem_Click);
            // 
            // tvFields
            // 
            this.tvFields.BackColor = System.Drawing.Color.White;
            this.tvFields.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvFields.Dock = System.Windows.Forms.DockStyle.Right;
            this.tvFields.Location = new System.Drawing.Point(558, 49);
            this.tvFields.Name = "tvFields";
            this.tvFields.Size = new System.Drawing.Size(199, 403);
            this.tvFields.TabIndex = 8;
            this.tvFields.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(treeView2_AfterSelect);
            this.tvFields.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(treeView2_NodeMouseClick);
            // 
            // pnlForeground
            // 
            this.pnlForeground.AutoScroll = true;
            this.pnlForeground.Controls.Add(this.pPanel);
            this.pnlForeground.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlForeground.Location = new System.Drawing.Point(35, 49);
            this.pnlForeground.Name = "pnlForeground";
            this.pnlForeground.Size = new System.Drawing.Size(523, 403);
            this.pnlForeground.TabIndex = 9;
            this.pnlForeground.Paint += new System.Windows.Forms.PaintEventHandler(pPanel_Paint);
            // 
            // pPanel
            // 
            this.pPanel.BackColor = System.Drawing.Color.White;
            this.pPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pPanel.Location = new System.Drawing.Point(3, 3);
            this.pPanel.Name = "pPanel";
            this.pPanel.Size = new System.Drawing.Size(473, 334);
            this.pPanel.TabIndex = 1;
            this.pPanel.TabStop = false;
            this.pPanel.Click += new System.EventHandler((object sender, EventArgs e) => {
                return;
            });
            this.pPanel.ControlAdded += new System.Windows.Forms.ControlEventHandler(PaintEventCtrl_ControlAdded);
            this.pPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(pPanel_MouseDown);
            // 
            // DynFormatLabel
            // 

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(757, 452);
            this.Controls.Add(this.pnlForeground);
            this.Controls.Add(this.tvFields);
            this.Controls.Add(this.tlSecondary);
            this.Controls.Add(this.tlMenu);
            this.Controls.Add(this.mnuMain);
            this.MainMenuStrip = this.mnuMain;
            this.MinimizeBox = false;
            this.Name = "DynFormatLabel";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Dynamic Label Designer";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(FormArtLabelPrinter_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(pPanel_KeyUp);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(DynFormatLabel_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.ds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tControlData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtType)).EndInit();
            this.tlMenu.ResumeLayout(false);
            this.tlMenu.PerformLayout();
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.tlSecondary.ResumeLayout(false);
            this.tlSecondary.PerformLayout();
            this.pnlForeground.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pPanel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
