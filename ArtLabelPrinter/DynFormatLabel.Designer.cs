namespace ArtLabelPrinter
{
    partial class DynFormatLabel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynFormatLabel));
            this.layoutDataSet = new System.Data.DataSet();
            this.controlsTable = new System.Data.DataTable();
            this.colName = new System.Data.DataColumn();
            this.colLeft = new System.Data.DataColumn();
            this.colTop = new System.Data.DataColumn();
            this.colWidth = new System.Data.DataColumn();
            this.colHeight = new System.Data.DataColumn();
            this.colControlType = new System.Data.DataColumn();
            this.colForeColor = new System.Data.DataColumn();
            this.colBackColor = new System.Data.DataColumn();
            this.colFontName = new System.Data.DataColumn();
            this.colFontSize = new System.Data.DataColumn();
            this.colFontItalic = new System.Data.DataColumn();
            this.colFontBold = new System.Data.DataColumn();
            this.colFontUnderline = new System.Data.DataColumn();
            this.colItemText = new System.Data.DataColumn();
            this.colVisible = new System.Data.DataColumn();
            this.colText = new System.Data.DataColumn();
            this.colAlignment = new System.Data.DataColumn();
            this.colImageBlob = new System.Data.DataColumn();
            this.settingsTable = new System.Data.DataTable();
            this.colSettingsName = new System.Data.DataColumn();
            this.colSettingsWidth = new System.Data.DataColumn();
            this.colSettingsHeight = new System.Data.DataColumn();
            this.colSettingsLandscape = new System.Data.DataColumn();
            this.colSettingsValue1 = new System.Data.DataColumn();
            this.colSettingsValue2 = new System.Data.DataColumn();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.formatToolStrip = new System.Windows.Forms.ToolStrip();
            this.FontComboBox = new ArtControlLibrary.ToolStripFontComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.sizeComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBackColor = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBold = new System.Windows.Forms.ToolStripButton();
            this.toolUnderline = new System.Windows.Forms.ToolStripButton();
            this.toolItalic = new System.Windows.Forms.ToolStripButton();
            this.toolAlignLeft = new System.Windows.Forms.ToolStripButton();
            this.toolAlignCenter = new System.Windows.Forms.ToolStripButton();
            this.toolAlignRight = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolPrinterSetup = new System.Windows.Forms.ToolStripButton();
            this.toolPrintSize = new System.Windows.Forms.ToolStripComboBox();
            this.toolPrintLandscape = new ArtControlLibrary.ToolStripCheckBox();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.setupPrinterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertDrawingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.advancedPrintSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolArrow = new System.Windows.Forms.ToolStripButton();
            this.toolStaticText = new System.Windows.Forms.ToolStripButton();
            this.toolAddField = new System.Windows.Forms.ToolStripButton();
            this.toolAddImage = new System.Windows.Forms.ToolStripButton();
            this.toolSelectFields = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton17 = new System.Windows.Forms.ToolStripButton();
            this.toolFontReset = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonImage = new System.Windows.Forms.ToolStripButton();
            this.toolBarcode = new System.Windows.Forms.ToolStripButton();
            this.toolExtra1 = new System.Windows.Forms.ToolStripButton();
            this.toolExtra2 = new System.Windows.Forms.ToolStripButton();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.scrollPanel = new NonFocusingPanel();
            this.panel1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.layoutDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.controlsTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsTable)).BeginInit();
            this.formatToolStrip.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.scrollPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel1)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutDataSet
            // 
            this.layoutDataSet.DataSetName = StringTable.bv(-1867315651);
            this.layoutDataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.controlsTable,
            this.settingsTable});
            // 
            // controlsTable
            // 
            this.controlsTable.Columns.AddRange(new System.Data.DataColumn[] {
            this.colName,
            this.colLeft,
            this.colTop,
            this.colWidth,
            this.colHeight,
            this.colControlType,
            this.colForeColor,
            this.colBackColor,
            this.colFontName,
            this.colFontSize,
            this.colFontItalic,
            this.colFontBold,
            this.colFontUnderline,
            this.colItemText,
            this.colVisible,
            this.colText,
            this.colAlignment,
            this.colImageBlob});
            this.controlsTable.TableName = "DynFormatLabel_Controls";
            // 
            // colName
            // 
            this.colName.ColumnName = StringTable.bv(-1867314386);
            // 
            // colLeft
            // 
            this.colLeft.ColumnName = StringTable.bv(-1867314274);
            this.colLeft.DataType = typeof(float);
            // 
            // colTop
            // 
            this.colTop.Caption = StringTable.bv(-1867314266);
            this.colTop.ColumnName = StringTable.bv(-1867314266);
            this.colTop.DataType = typeof(float);
            // 
            // colWidth
            // 
            this.colWidth.ColumnName = StringTable.bv(-1867314258);
            this.colWidth.DataType = typeof(float);
            // 
            // colHeight
            // 
            this.colHeight.ColumnName = StringTable.bv(-1867314246);
            this.colHeight.DataType = typeof(float);
            // 
            // colControlType
            // 
            this.colControlType.ColumnName = StringTable.bv(-1867314599);
            // 
            // colForeColor
            // 
            this.colForeColor.ColumnName = StringTable.bv(-1867314588);
            this.colForeColor.DataType = typeof(float);
            // 
            // colBackColor
            // 
            this.colBackColor.ColumnName = StringTable.bv(-1867314572);
            this.colBackColor.DataType = typeof(float);
            // 
            // colFontName
            // 
            this.colFontName.ColumnName = StringTable.bv(-1867314233);
            // 
            // colFontSize
            // 
            this.colFontSize.ColumnName = StringTable.bv(-1867314187);
            this.colFontSize.DataType = typeof(float);
            // 
            // colFontItalic
            // 
            this.colFontItalic.ColumnName = StringTable.bv(-1867314201);
            this.colFontItalic.DataType = typeof(bool);
            // 
            // colFontBold
            // 
            this.colFontBold.ColumnName = StringTable.bv(-1867314217);
            this.colFontBold.DataType = typeof(bool);
            // 
            // colFontUnderline
            // 
            this.colFontUnderline.ColumnName = StringTable.bv(-1867314299);
            this.colFontUnderline.DataType = typeof(bool);
            // 
            // colItemText
            // 
            this.colItemText.ColumnName = StringTable.bv(-1867314606);
            // 
            // colVisible
            // 
            this.colVisible.ColumnName = StringTable.bv(-1867315502);
            this.colVisible.DataType = typeof(bool);
            // 
            // colText
            // 
            this.colText.ColumnName = StringTable.bv(-1867314617);
            // 
            // colAlignment
            // 
            this.colAlignment.ColumnName = StringTable.bv(-1867314684);
            // 
            // colImageBlob
            // 
            this.colImageBlob.ColumnName = StringTable.bv(-1867314668);
            this.colImageBlob.DataType = typeof(byte[]);
            // 
            // settingsTable
            // 
            this.settingsTable.Columns.AddRange(new System.Data.DataColumn[] {
            this.colSettingsName,
            this.colSettingsWidth,
            this.colSettingsHeight,
            this.colSettingsLandscape,
            this.colSettingsValue1,
            this.colSettingsValue2});
            this.settingsTable.TableName = StringTable.bv(-1867315492);
            // 
            // colSettingsName
            // 
            this.colSettingsName.ColumnName = StringTable.bv(-1867315465);
            // 
            // colSettingsWidth
            // 
            this.colSettingsWidth.ColumnName = StringTable.bv(-1867314258);
            this.colSettingsWidth.DataType = typeof(float);
            // 
            // colSettingsHeight
            // 
            this.colSettingsHeight.ColumnName = StringTable.bv(-1867314246);
            this.colSettingsHeight.DataType = typeof(float);
            // 
            // colSettingsLandscape
            // 
            this.colSettingsLandscape.ColumnName = StringTable.bv(-1867315580);
            this.colSettingsLandscape.DataType = typeof(bool);
            // 
            // colSettingsValue1
            // 
            this.colSettingsValue1.ColumnName = StringTable.bv(-1867315564);
            // 
            // colSettingsValue2
            // 
            this.colSettingsValue2.ColumnName = StringTable.bv(-1867315547);
            // 
            // formatToolStrip
            // 
            this.formatToolStrip.BackColor = System.Drawing.SystemColors.Control;
            this.formatToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FontComboBox,
            this.toolStripSeparator1,
            this.sizeComboBox,
            this.toolStripSeparator2,
            this.toolBackColor,
            this.toolStripSeparator3,
            this.toolBold,
            this.toolUnderline,
            this.toolItalic,
            this.toolAlignLeft,
            this.toolAlignCenter,
            this.toolAlignRight,
            this.toolStripSeparator4,
            this.toolDelete,
            this.toolStripSeparator5,
            this.toolPrinterSetup,
            this.toolPrintSize,
            this.toolPrintLandscape,
            this.toolStripSeparator6});
            this.formatToolStrip.Location = new System.Drawing.Point(0, 24);
            this.formatToolStrip.Name = StringTable.bv(-1867315528);
            this.formatToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.formatToolStrip.Size = new System.Drawing.Size(757, 25);
            this.formatToolStrip.TabIndex = 4;
            this.formatToolStrip.Text = StringTable.bv(-1867315528);
            // 
            // FontComboBox
            // 
            this.FontComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FontComboBox.DropDownWidth = 150;
            this.FontComboBox.Font = new System.Drawing.Font(StringTable.bv(-1867316123), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FontComboBox.MaxDropDownItems = 14;
            this.FontComboBox.Name = StringTable.bv(-1867316919);
            this.FontComboBox.Size = new System.Drawing.Size(121, 25);
            this.FontComboBox.SelectedIndexChanged += new System.EventHandler(this.FontComboBox_Changed);
            this.FontComboBox.TextChanged += new System.EventHandler(this.FontComboBox_Changed);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = StringTable.bv(-1867316891);
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // sizeComboBox
            // 
            this.sizeComboBox.AutoSize = false;
            this.sizeComboBox.Items.AddRange(new object[] {
            StringTable.bv(-1867316989),
            StringTable.bv(-1867316981),
            StringTable.bv(-1867316973),
            StringTable.bv(-1867316965),
            StringTable.bv(-1867316957),
            StringTable.bv(-1867316952),
            StringTable.bv(-1867316943),
            StringTable.bv(-1867316930),
            StringTable.bv(-1867316793),
            StringTable.bv(-1867316788),
            StringTable.bv(-1867316779),
            StringTable.bv(-1867316766),
            StringTable.bv(-1867316757),
            StringTable.bv(-1867316752),
            StringTable.bv(-1867316743),
            StringTable.bv(-1867316858),
            StringTable.bv(-1867316849),
            StringTable.bv(-1867316844),
            StringTable.bv(-1867316835),
            StringTable.bv(-1867316822)});
            this.sizeComboBox.Name = StringTable.bv(-1867316813);
            this.sizeComboBox.Size = new System.Drawing.Size(45, 23);
            this.sizeComboBox.Text = StringTable.bv(-1867316952);
            this.sizeComboBox.ToolTipText = StringTable.bv(-1867317165);
            this.sizeComboBox.TextChanged += new System.EventHandler(this.SizeComboBox_Changed);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = StringTable.bv(-1867317143);
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolBackColor
            // 
            this.toolBackColor.BackColor = System.Drawing.Color.Black;
            this.toolBackColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolBackColor.Image = CompassImages.dq();
            this.toolBackColor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBackColor.Name = StringTable.bv(-1867317241);
            this.toolBackColor.Size = new System.Drawing.Size(23, 22);
            this.toolBackColor.ToolTipText = StringTable.bv(-1867317210);
            this.toolBackColor.Click += new System.EventHandler(this.ColorToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = StringTable.bv(-1867317193);
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolBold
            // 
            this.toolBold.CheckOnClick = true;
            this.toolBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolBold.Font = new System.Drawing.Font(StringTable.bv(-1867316123), 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolBold.Image = CompassImages.dj();
            this.toolBold.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBold.Name = StringTable.bv(-1867317043);
            this.toolBold.Size = new System.Drawing.Size(23, 22);
            this.toolBold.Text = StringTable.bv(-1867317013);
            this.toolBold.ToolTipText = StringTable.bv(-1867317005);
            this.toolBold.CheckedChanged += new System.EventHandler(this.FontFormatting_CheckedChanged);
            // 
            // toolUnderline
            // 
            this.toolUnderline.CheckOnClick = true;
            this.toolUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolUnderline.Font = new System.Drawing.Font(StringTable.bv(-1867316123), 10F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
            this.toolUnderline.Image = CompassImages.el();
            this.toolUnderline.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolUnderline.Name = StringTable.bv(-1867317117);
            this.toolUnderline.Size = new System.Drawing.Size(23, 22);
            this.toolUnderline.Text = StringTable.bv(-1867317086);
            this.toolUnderline.ToolTipText = StringTable.bv(-1867317078);
            this.toolUnderline.CheckedChanged += new System.EventHandler(this.FontFormatting_CheckedChanged);
            // 
            // toolItalic
            // 
            this.toolItalic.CheckOnClick = true;
            this.toolItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolItalic.Font = new System.Drawing.Font(StringTable.bv(-1867316123), 10F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
            this.toolItalic.Image = CompassImages.dt();
            this.toolItalic.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolItalic.Name = StringTable.bv(-1867317057);
            this.toolItalic.Size = new System.Drawing.Size(23, 22);
            this.toolItalic.Text = StringTable.bv(-1867316389);
            this.toolItalic.ToolTipText = StringTable.bv(-1867316381);
            this.toolItalic.CheckedChanged += new System.EventHandler(this.FontFormatting_CheckedChanged);
            // 
            // toolAlignLeft
            // 
            this.toolAlignLeft.CheckOnClick = true;
            this.toolAlignLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolAlignLeft.Font = new System.Drawing.Font(StringTable.bv(-1867316123), 10F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
            this.toolAlignLeft.Image = CompassImages.ej();
            this.toolAlignLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolAlignLeft.Name = StringTable.bv(-1867316367);
            this.toolAlignLeft.Size = new System.Drawing.Size(23, 22);
            this.toolAlignLeft.Text = StringTable.bv(-1867316464);
            this.toolAlignLeft.ToolTipText = StringTable.bv(-1867316447);
            this.toolAlignLeft.CheckedChanged += new System.EventHandler(this.FontFormatting_CheckedChanged);
            // 
            // toolAlignCenter
            // 
            this.toolAlignCenter.CheckOnClick = true;
            this.toolAlignCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolAlignCenter.Font = new System.Drawing.Font(StringTable.bv(-1867316123), 10F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
            this.toolAlignCenter.Image = CompassImages.ei();
            this.toolAlignCenter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolAlignCenter.Name = StringTable.bv(-1867316421);
            this.toolAlignCenter.Size = new System.Drawing.Size(23, 22);
            this.toolAlignCenter.Text = StringTable.bv(-1867316264);
            this.toolAlignCenter.ToolTipText = StringTable.bv(-1867316241);
            this.toolAlignCenter.CheckedChanged += new System.EventHandler(this.FontFormatting_CheckedChanged);
            // 
            // toolAlignRight
            // 
            this.toolAlignRight.CheckOnClick = true;
            this.toolAlignRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolAlignRight.Font = new System.Drawing.Font(StringTable.bv(-1867316123), 10F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
            this.toolAlignRight.Image = CompassImages.ek();
            this.toolAlignRight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolAlignRight.Name = StringTable.bv(-1867316345);
            this.toolAlignRight.Size = new System.Drawing.Size(23, 22);
            this.toolAlignRight.Text = StringTable.bv(-1867316464);
            this.toolAlignRight.ToolTipText = StringTable.bv(-1867316313);
            this.toolAlignRight.CheckedChanged += new System.EventHandler(this.FontFormatting_CheckedChanged);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = StringTable.bv(-1867316290);
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolDelete
            // 
            this.toolDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolDelete.Image = CompassImages.dn();
            this.toolDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolDelete.Name = StringTable.bv(-1867316652);
            this.toolDelete.Size = new System.Drawing.Size(44, 22);
            this.toolDelete.Text = StringTable.bv(-1867316624);
            this.toolDelete.Click += new System.EventHandler(this.toolDelete_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = StringTable.bv(-1867316611);
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolPrinterSetup
            // 
            this.toolPrinterSetup.Image = CompassImages.ed();
            this.toolPrinterSetup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolPrinterSetup.Name = StringTable.bv(-1867316709);
            this.toolPrinterSetup.Size = new System.Drawing.Size(105, 22);
            this.toolPrinterSetup.Text = StringTable.bv(-1867316682);
            this.toolPrinterSetup.ToolTipText = StringTable.bv(-1867316530);
            this.toolPrinterSetup.Click += new System.EventHandler(this.setupPrinterToolStripMenuItem_Click);
            // 
            // toolPrintSize
            // 
            this.toolPrintSize.Name = StringTable.bv(-1867316510);
            this.toolPrintSize.Size = new System.Drawing.Size(121, 25);
            this.toolPrintSize.SelectedIndexChanged += new System.EventHandler(this.toolPrintSize_SelectedIndexChanged);
            // 
            // toolPrintLandscape
            // 
            this.toolPrintLandscape.Checked = false;
            this.toolPrintLandscape.Font = new System.Drawing.Font(StringTable.bv(-1867316486), 9F);
            this.toolPrintLandscape.Name = StringTable.bv(-1867316603);
            this.toolPrintLandscape.Size = new System.Drawing.Size(82, 22);
            this.toolPrintLandscape.Text = StringTable.bv(-1867315580);
            this.toolPrintLandscape.Click += new System.EventHandler(this.toolPrintLandscape_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = StringTable.bv(-1867316566);
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.insertDrawingMenuItem,
            this.advancedPrintSettingsToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = StringTable.bv(-1867309757);
            this.menuStrip1.Size = new System.Drawing.Size(757, 24);
            this.menuStrip1.TabIndex = 5;
            this.menuStrip1.Text = StringTable.bv(-1867309757);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.fileMenuSeparator1,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.fileMenuSeparator2,
            this.setupPrinterToolStripMenuItem,
            this.fileMenuSeparator3,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = StringTable.bv(-1867309744);
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = StringTable.bv(-1867309716);
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = StringTable.bv(-1867309704);
            this.newToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.newToolStripMenuItem.Text = StringTable.bv(-1867309807);
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = StringTable.bv(-1867309796);
            this.openToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.openToolStripMenuItem.Text = StringTable.bv(-1867309767);
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openFileMenuItem_Click);
            // 
            // fileMenuSeparator1
            // 
            this.fileMenuSeparator1.Name = StringTable.bv(-1867309627);
            this.fileMenuSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = StringTable.bv(-1867309598);
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.saveToolStripMenuItem.Text = StringTable.bv(-1867309570);
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = StringTable.bv(-1867309686);
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.saveAsToolStripMenuItem.Text = StringTable.bv(-1867309660);
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveFileMenuItem_Click);
            // 
            // fileMenuSeparator2
            // 
            this.fileMenuSeparator2.Name = StringTable.bv(-1867309638);
            this.fileMenuSeparator2.Size = new System.Drawing.Size(149, 6);
            // 
            // setupPrinterToolStripMenuItem
            // 
            this.setupPrinterToolStripMenuItem.Name = StringTable.bv(-1867309997);
            this.setupPrinterToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.setupPrinterToolStripMenuItem.Text = StringTable.bv(-1867309975);
            this.setupPrinterToolStripMenuItem.Click += new System.EventHandler(this.setupPrinterToolStripMenuItem_Click);
            // 
            // fileMenuSeparator3
            // 
            this.fileMenuSeparator3.Name = StringTable.bv(-1867310074);
            this.fileMenuSeparator3.Size = new System.Drawing.Size(149, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = StringTable.bv(-1867310052);
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.exitToolStripMenuItem.Text = StringTable.bv(-1867310023);
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitFileMenuItem_Click);
            // 
            // insertDrawingMenuItem
            // 
            this.insertDrawingMenuItem.Name = StringTable.bv(-1867309878);
            this.insertDrawingMenuItem.Size = new System.Drawing.Size(102, 20);
            this.insertDrawingMenuItem.Text = StringTable.bv(-1867309844);
            this.insertDrawingMenuItem.Click += new System.EventHandler(this.insertDrawingMenuItem_Click);
            // 
            // advancedPrintSettingsToolStripMenuItem
            // 
            this.advancedPrintSettingsToolStripMenuItem.Name = StringTable.bv(-1867309945);
            this.advancedPrintSettingsToolStripMenuItem.Size = new System.Drawing.Size(70, 20);
            this.advancedPrintSettingsToolStripMenuItem.Text = StringTable.bv(-1867309914);
            this.advancedPrintSettingsToolStripMenuItem.Click += new System.EventHandler(this.advancedPrintSettingsToolStripMenuItem_Click);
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
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.White;
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Left;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolArrow,
            this.toolStaticText,
            this.toolAddField,
            this.toolAddImage,
            this.toolSelectFields,
            this.toolStripButton17,
            this.toolFontReset,
            this.toolStripButtonImage,
            this.toolBarcode,
            this.toolExtra1,
            this.toolExtra2});
            this.toolStrip1.Location = new System.Drawing.Point(0, 49);
            this.toolStrip1.Name = StringTable.bv(-1867309897);
            this.toolStrip1.Size = new System.Drawing.Size(35, 403);
            this.toolStrip1.Stretch = true;
            this.toolStrip1.TabIndex = 7;
            this.toolStrip1.Text = StringTable.bv(-1867309897);
            // 
            // toolArrow
            // 
            this.toolArrow.AutoSize = false;
            this.toolArrow.Checked = true;
            this.toolArrow.CheckOnClick = true;
            this.toolArrow.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolArrow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolArrow.Image = ((System.Drawing.Image)(resources.GetObject(StringTable.bv(-1867309244))));
            this.toolArrow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolArrow.Name = StringTable.bv(-1867309206);
            this.toolArrow.Size = new System.Drawing.Size(34, 34);
            this.toolArrow.Tag = StringTable.bv(-1867309306);
            this.toolArrow.Text = StringTable.bv(-1867309293);
            this.toolArrow.ToolTipText = StringTable.bv(-1867309285);
            this.toolArrow.Click += new System.EventHandler(this.tsGeneralItemClicked);
            // 
            // toolStaticText
            // 
            this.toolStaticText.AutoSize = false;
            this.toolStaticText.CheckOnClick = true;
            this.toolStaticText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStaticText.Font = new System.Drawing.Font(StringTable.bv(-1867316486), 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStaticText.Image = CompassImages.eh();
            this.toolStaticText.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStaticText.Name = StringTable.bv(-1867309266);
            this.toolStaticText.Size = new System.Drawing.Size(34, 34);
            this.toolStaticText.Tag = StringTable.bv(-1867314617);
            this.toolStaticText.Text = StringTable.bv(-1867309293);
            this.toolStaticText.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.toolStaticText.ToolTipText = StringTable.bv(-1867309116);
            this.toolStaticText.Click += new System.EventHandler(this.tsGeneralItemClicked);
            // 
            // toolAddField
            // 
            this.toolAddField.AutoSize = false;
            this.toolAddField.CheckOnClick = true;
            this.toolAddField.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolAddField.Image = CompassImages.dp();
            this.toolAddField.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolAddField.Name = StringTable.bv(-1867309094);
            this.toolAddField.Size = new System.Drawing.Size(34, 34);
            this.toolAddField.Tag = StringTable.bv(-1867316210);
            this.toolAddField.ToolTipText = StringTable.bv(-1867309071);
            this.toolAddField.Click += new System.EventHandler(this.tsGeneralItemClicked);
            // 
            // toolAddImage
            // 
            this.toolAddImage.AutoSize = false;
            this.toolAddImage.CheckOnClick = true;
            this.toolAddImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolAddImage.Image = CompassImages.ds();
            this.toolAddImage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolAddImage.Name = StringTable.bv(-1867309180);
            this.toolAddImage.Size = new System.Drawing.Size(34, 34);
            this.toolAddImage.Tag = StringTable.bv(-1867314668);
            this.toolAddImage.ToolTipText = StringTable.bv(-1867309149);
            this.toolAddImage.Click += new System.EventHandler(this.tsGeneralItemClicked);
            // 
            // toolSelectFields
            // 
            this.toolSelectFields.AutoSize = false;
            this.toolSelectFields.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.toolSelectFields.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolSelectFields.Image = CompassImages.dy();
            this.toolSelectFields.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolSelectFields.Name = StringTable.bv(-1867309130);
            this.toolSelectFields.Size = new System.Drawing.Size(34, 34);
            this.toolSelectFields.Tag = "Part shape image";
            this.toolSelectFields.ToolTipText = StringTable.bv(-1867309492);
            this.toolSelectFields.Click += new System.EventHandler(this.tsGeneralItemClicked);
            // 
            // toolStripButton17
            // 
            this.toolStripButton17.AutoSize = false;
            this.toolStripButton17.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.toolStripButton17.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton17.Image = CompassImages.dw();
            this.toolStripButton17.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton17.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton17.Name = StringTable.bv(-1867309465);
            this.toolStripButton17.Size = new System.Drawing.Size(34, 34);
            this.toolStripButton17.Tag = "Nest Image";
            this.toolStripButton17.ToolTipText = StringTable.bv(-1867309443);
            this.toolStripButton17.Click += new System.EventHandler(this.tsGeneralItemClicked);
            // 
            // toolFontReset
            // 
            this.toolFontReset.AutoSize = false;
            this.toolFontReset.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.toolFontReset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolFontReset.Image = CompassImages.dm();
            this.toolFontReset.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolFontReset.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolFontReset.Name = StringTable.bv(-1867309548);
            this.toolFontReset.Size = new System.Drawing.Size(34, 34);
            this.toolFontReset.Tag = "Block Orientation";
            this.toolFontReset.ToolTipText = StringTable.bv(-1867309519);
            this.toolFontReset.Click += new System.EventHandler(this.tsGeneralItemClicked);
            // 
            // toolStripButtonImage
            // 
            this.toolStripButtonImage.AutoSize = false;
            this.toolStripButtonImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.toolStripButtonImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonImage.Image = CompassImages.ef();
            this.toolStripButtonImage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonImage.Name = StringTable.bv(-1867309368);
            this.toolStripButtonImage.Size = new System.Drawing.Size(34, 34);
            this.toolStripButtonImage.Tag = "sheet shape image";
            this.toolStripButtonImage.ToolTipText = StringTable.bv(-1867309336);
            this.toolStripButtonImage.Click += new System.EventHandler(this.tsGeneralItemClicked);
            // 
            // toolBarcode
            // 
            this.toolBarcode.AutoSize = false;
            this.toolBarcode.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.toolBarcode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBarcode.Image = CompassImages.di();
            this.toolBarcode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBarcode.Name = StringTable.bv(-1867309417);
            this.toolBarcode.Size = new System.Drawing.Size(34, 34);
            this.toolBarcode.Tag = StringTable.bv(-1867316198);
            this.toolBarcode.ToolTipText = StringTable.bv(-1867309392);
            this.toolBarcode.Click += new System.EventHandler(this.tsGeneralItemClicked);
            // 
            // toolExtra1
            // 
            this.toolExtra1.AutoSize = false;
            this.toolExtra1.CheckOnClick = true;
            this.toolExtra1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolExtra1.Image = CompassImages.dk();
            this.toolExtra1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolExtra1.Name = StringTable.bv(-1867310763);
            this.toolExtra1.Size = new System.Drawing.Size(34, 34);
            this.toolExtra1.Tag = StringTable.bv(-1867310735);
            this.toolExtra1.ToolTipText = StringTable.bv(-1867310846);
            this.toolExtra1.Visible = false;
            this.toolExtra1.Click += new System.EventHandler(this.tsGeneralItemClicked);
            // 
            // toolExtra2
            // 
            this.toolExtra2.AutoSize = false;
            this.toolExtra2.CheckOnClick = true;
            this.toolExtra2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolExtra2.Image = CompassImages.eb();
            this.toolExtra2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolExtra2.Name = StringTable.bv(-1867310832);
            this.toolExtra2.Size = new System.Drawing.Size(34, 34);
            this.toolExtra2.Tag = StringTable.bv(-1867310797);
            this.toolExtra2.ToolTipText = StringTable.bv(-1867310653);
            this.toolExtra2.Visible = false;
            this.toolExtra2.Click += new System.EventHandler(this.tsGeneralItemClicked);
            // 
            // treeView1
            // 
            this.treeView1.BackColor = System.Drawing.Color.White;
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Right;
            this.treeView1.Location = new System.Drawing.Point(558, 49);
            this.treeView1.Name = StringTable.bv(-1867310636);
            this.treeView1.Size = new System.Drawing.Size(199, 403);
            this.treeView1.TabIndex = 8;
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            // 
            // scrollPanel
            // 
            this.scrollPanel.AutoScroll = true;
            this.scrollPanel.Controls.Add(this.panel1);
            this.scrollPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scrollPanel.Location = new System.Drawing.Point(35, 49);
            this.scrollPanel.Name = StringTable.bv(-1867310620);
            this.scrollPanel.Size = new System.Drawing.Size(523, 403);
            this.scrollPanel.TabIndex = 9;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = StringTable.bv(-1867310607);
            this.panel1.Size = new System.Drawing.Size(473, 334);
            this.panel1.TabIndex = 1;
            this.panel1.TabStop = false;
            this.panel1.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.panel1_ControlAdded);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            // 
            // DynFormatLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(757, 452);
            this.Controls.Add(this.scrollPanel);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.formatToolStrip);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.MinimizeBox = false;
            this.Name = StringTable.bv(-1867310713);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = StringTable.bv(-1867310696);
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DynFormatLabel_Closing);
            this.Load += new System.EventHandler(this.DynFormatLabel_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynFormatLabel_HelpRequested);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Control_DeleteKeyPress);
            ((System.ComponentModel.ISupportInitialize)(this.layoutDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.controlsTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsTable)).EndInit();
            this.formatToolStrip.ResumeLayout(false);
            this.formatToolStrip.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.scrollPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panel1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Data.DataSet layoutDataSet;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.ToolStrip formatToolStrip;
        private System.Windows.Forms.ToolStripComboBox sizeComboBox;
        private System.Windows.Forms.ToolStripButton toolBackColor;
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.ToolStripButton toolBold;
        private System.Windows.Forms.ToolStripButton toolUnderline;
        private System.Windows.Forms.ToolStripButton toolItalic;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator fileMenuSeparator1;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator fileMenuSeparator2;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.PrintDialog printDialog1;
        private System.Data.DataTable controlsTable;
        private System.Windows.Forms.ImageList imageList1;
        private System.Data.DataColumn colName;
        private System.Data.DataColumn colLeft;
        private System.Data.DataColumn colTop;
        private System.Data.DataColumn colWidth;
        private System.Data.DataColumn colHeight;
        private System.Data.DataColumn colControlType;
        private System.Data.DataColumn colForeColor;
        private System.Data.DataColumn colBackColor;
        private System.Data.DataColumn colFontName;
        private System.Data.DataColumn colFontSize;
        private System.Data.DataColumn colFontItalic;
        private System.Data.DataColumn colFontBold;
        private System.Data.DataColumn colFontUnderline;
        private System.Data.DataColumn colItemText;
        private System.Data.DataColumn colVisible;
        private System.Data.DataColumn colText;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolArrow;
        private System.Windows.Forms.ToolStripButton toolAddField;
        private System.Windows.Forms.ToolStripButton toolAddImage;
        private System.Windows.Forms.ToolStripButton toolStaticText;
        private System.Windows.Forms.ToolStripButton toolExtra1;
        private System.Windows.Forms.ToolStripButton toolExtra2;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ToolStripButton toolDelete;
        private System.Windows.Forms.PageSetupDialog pageSetupDialog1;
        private System.Windows.Forms.ToolStripMenuItem setupPrinterToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator fileMenuSeparator3;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private System.Windows.Forms.ToolStripButton toolSelectFields;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton toolPrinterSetup;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Data.DataTable settingsTable;
        private System.Data.DataColumn colSettingsName;
        private System.Data.DataColumn colSettingsWidth;
        private System.Data.DataColumn colSettingsHeight;
        private System.Data.DataColumn colSettingsLandscape;
        private System.Data.DataColumn colSettingsValue1;
        private System.Data.DataColumn colSettingsValue2;
        private NonFocusingPanel scrollPanel;
        private System.Windows.Forms.PictureBox panel1;
        private ArtControlLibrary.ToolStripFontComboBox FontComboBox;
        private System.Windows.Forms.ToolStripMenuItem insertDrawingMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButton17;
        private System.Windows.Forms.ToolStripButton toolFontReset;
        private System.Windows.Forms.ToolStripMenuItem advancedPrintSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolBarcode;
        private System.Windows.Forms.ToolStripButton toolStripButtonImage;
        private System.Windows.Forms.ToolStripComboBox toolPrintSize;
        private ArtControlLibrary.ToolStripCheckBox toolPrintLandscape;
        private System.Windows.Forms.ToolStripButton toolAlignLeft;
        private System.Windows.Forms.ToolStripButton toolAlignRight;
        private System.Windows.Forms.ToolStripButton toolAlignCenter;
        private System.Data.DataColumn colAlignment;
        private System.Data.DataColumn colImageBlob;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
    }
}
