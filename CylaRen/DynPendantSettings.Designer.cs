namespace CylaRen
{
    partial class DynPendantSettings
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

        private void InitializeComponent()
        {
            this.tv = new System.Windows.Forms.TreeView();
            this.butAddNew = new System.Windows.Forms.Button();
            this.butDelete = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.butDown = new System.Windows.Forms.Button();
            this.butAddSub = new System.Windows.Forms.Button();
            this.tb_LCD7 = new System.Windows.Forms.TextBox();
            this.tbIdentity = new System.Windows.Forms.TextBox();
            this.lbShortcut1Down = new System.Windows.Forms.Label();
            this.tb_OkDown = new System.Windows.Forms.TextBox();
            this.tbShortcut1Down = new System.Windows.Forms.TextBox();
            this.lbOkDown = new System.Windows.Forms.Label();
            this.lbShortcut2Down = new System.Windows.Forms.Label();
            this.tbShortcut2Down = new System.Windows.Forms.TextBox();
            this.lbShortcut3Down = new System.Windows.Forms.Label();
            this.lbIdentity = new System.Windows.Forms.Label();
            this.tlp = new System.Windows.Forms.TableLayoutPanel();
            this.tb_LCD8 = new System.Windows.Forms.TextBox();
            this.lbLCD7 = new System.Windows.Forms.Label();
            this.lbLCD8 = new System.Windows.Forms.Label();
            this.tbShortcut3Down = new System.Windows.Forms.TextBox();
            this.tb_UpYDown = new System.Windows.Forms.TextBox();
            this.tb_DownYDown = new System.Windows.Forms.TextBox();
            this.tb_UpXDown = new System.Windows.Forms.TextBox();
            this.tb_DownXDown = new System.Windows.Forms.TextBox();
            this.tb_UpZDown = new System.Windows.Forms.TextBox();
            this.tb_CancelDown = new System.Windows.Forms.TextBox();
            this.tb_GoDown = new System.Windows.Forms.TextBox();
            this.lbUpYDown = new System.Windows.Forms.Label();
            this.lbDownYDown = new System.Windows.Forms.Label();
            this.lbUpXDown = new System.Windows.Forms.Label();
            this.lbDownXDown = new System.Windows.Forms.Label();
            this.lbUpZDown = new System.Windows.Forms.Label();
            this.lbDownZDown = new System.Windows.Forms.Label();
            this.lbCancelDown = new System.Windows.Forms.Label();
            this.tbEtopDown = new System.Windows.Forms.TextBox();
            this.lbGoDown = new System.Windows.Forms.Label();
            this.lbEtopDown = new System.Windows.Forms.Label();
            this.tb_Shortcut1Up = new System.Windows.Forms.TextBox();
            this.tb_Shortcut2Up = new System.Windows.Forms.TextBox();
            this.lbShortcut1Up = new System.Windows.Forms.Label();
            this.lbShortcut2Up = new System.Windows.Forms.Label();
            this.tb_Shortcut3Up = new System.Windows.Forms.TextBox();
            this.lbShortcut3Up = new System.Windows.Forms.Label();
            this.tb_UpYUp = new System.Windows.Forms.TextBox();
            this.tb_DownYUp = new System.Windows.Forms.TextBox();
            this.tb_UpXUp = new System.Windows.Forms.TextBox();
            this.tb_DownXUp = new System.Windows.Forms.TextBox();
            this.tb_UpZUp = new System.Windows.Forms.TextBox();
            this.tb_DownZUp = new System.Windows.Forms.TextBox();
            this.tb_OkUp = new System.Windows.Forms.TextBox();
            this.tb_CancelUp = new System.Windows.Forms.TextBox();
            this.tb_GoUp = new System.Windows.Forms.TextBox();
            this.tb_EtopUp = new System.Windows.Forms.TextBox();
            this.lbGoUp = new System.Windows.Forms.Label();
            this.lbEtopUp = new System.Windows.Forms.Label();
            this.lbCancelUp = new System.Windows.Forms.Label();
            this.lbOkUp = new System.Windows.Forms.Label();
            this.lbDownZUp = new System.Windows.Forms.Label();
            this.lbUpZUp = new System.Windows.Forms.Label();
            this.tb_DownZDown = new System.Windows.Forms.TextBox();
            this.lbDownXUp = new System.Windows.Forms.Label();
            this.lbUpXUp = new System.Windows.Forms.Label();
            this.lbDownYUp = new System.Windows.Forms.Label();
            this.lbUpYUp = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tlp.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tv
            // 
            this.tv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.tv.Location = new System.Drawing.Point(12, 12);
            this.tv.Name = "tv";
            this.tv.Size = new System.Drawing.Size(250, 310);
            this.tv.TabIndex = 0;
            this.tv.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_AfterSelect);
            // 
            // butAddNew
            // 
            this.butAddNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butAddNew.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butAddNew.Location = new System.Drawing.Point(12, 328);
            this.butAddNew.Name = "butAddNew";
            this.butAddNew.Size = new System.Drawing.Size(122, 35);
            this.butAddNew.TabIndex = 1;
            this.butAddNew.Text = "Add New";
            this.butAddNew.UseVisualStyleBackColor = true;
            this.butAddNew.Click += new System.EventHandler(this.butAddNew_Click);
            // 
            // butDelete
            // 
            this.butDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butDelete.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butDelete.Location = new System.Drawing.Point(181, 328);
            this.butDelete.Name = "butDelete";
            this.butDelete.Size = new System.Drawing.Size(81, 35);
            this.butDelete.TabIndex = 2;
            this.butDelete.Text = "Delete";
            this.butDelete.UseVisualStyleBackColor = true;
            this.butDelete.Click += new System.EventHandler(this.butDelete_Click);
            // 
            // btnUp
            // 
            this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnUp.Location = new System.Drawing.Point(140, 369);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(35, 35);
            this.btnUp.TabIndex = 4;
            this.btnUp.Text = "\u25BC";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // butDown
            // 
            this.butDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butDown.Location = new System.Drawing.Point(140, 328);
            this.butDown.Name = "butDown";
            this.butDown.Size = new System.Drawing.Size(35, 35);
            this.butDown.TabIndex = 5;
            this.butDown.Text = "\u25B2";
            this.butDown.UseVisualStyleBackColor = true;
            this.butDown.Click += new System.EventHandler(this.butDown_Click);
            // 
            // butAddSub
            // 
            this.butAddSub.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butAddSub.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butAddSub.Location = new System.Drawing.Point(12, 369);
            this.butAddSub.Name = "butAddSub";
            this.butAddSub.Size = new System.Drawing.Size(122, 35);
            this.butAddSub.TabIndex = 6;
            this.butAddSub.Text = "Add Sub Item";
            this.butAddSub.UseVisualStyleBackColor = true;
            this.butAddSub.Click += new System.EventHandler(this.butAddSub_Click);
            // 
            // tb_LCD7
            // 
            this.tlp.SetColumnSpan(this.tb_LCD7, 2);
            this.tb_LCD7.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_LCD7.Location = new System.Drawing.Point(105, 41);
            this.tb_LCD7.Name = "tb_LCD7";
            this.tb_LCD7.Size = new System.Drawing.Size(422, 32);
            this.tb_LCD7.TabIndex = 23;
            this.tb_LCD7.TextChanged += new System.EventHandler(this.tb_LCD7_TextChanged);
            // 
            // tbIdentity
            // 
            this.tlp.SetColumnSpan(this.tbIdentity, 2);
            this.tbIdentity.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbIdentity.Location = new System.Drawing.Point(105, 3);
            this.tbIdentity.Name = "tbIdentity";
            this.tbIdentity.Size = new System.Drawing.Size(422, 32);
            this.tbIdentity.TabIndex = 13;
            this.tbIdentity.TextChanged += new System.EventHandler(this.tbIdentity_TextChanged);
            // 
            // lbShortcut1Down
            // 
            this.lbShortcut1Down.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbShortcut1Down.AutoSize = true;
            this.lbShortcut1Down.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbShortcut1Down.Location = new System.Drawing.Point(17, 116);
            this.lbShortcut1Down.Name = "lbShortcut1Down";
            this.lbShortcut1Down.Size = new System.Drawing.Size(82, 36);
            this.lbShortcut1Down.TabIndex = 14;
            this.lbShortcut1Down.Text = "Shortcut 1\r\nDown";
            // 
            // tb_OkDown
            // 
            this.tlp.SetColumnSpan(this.tb_OkDown, 2);
            this.tb_OkDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_OkDown.Location = new System.Drawing.Point(105, 855);
            this.tb_OkDown.Multiline = true;
            this.tb_OkDown.Name = "tb_OkDown";
            this.tb_OkDown.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_OkDown.Size = new System.Drawing.Size(422, 35);
            this.tb_OkDown.TabIndex = 11;
            this.tb_OkDown.TextChanged += new System.EventHandler(this.tb_OkDown_TextChanged);
            // 
            // tbShortcut1Down
            // 
            this.tlp.SetColumnSpan(this.tbShortcut1Down, 2);
            this.tbShortcut1Down.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbShortcut1Down.Location = new System.Drawing.Point(105, 117);
            this.tbShortcut1Down.Multiline = true;
            this.tbShortcut1Down.Name = "tbShortcut1Down";
            this.tbShortcut1Down.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbShortcut1Down.Size = new System.Drawing.Size(422, 35);
            this.tbShortcut1Down.TabIndex = 15;
            this.tbShortcut1Down.TextChanged += new System.EventHandler(this.tbShortcut1Down_TextChanged);
            // 
            // lbOkDown
            // 
            this.lbOkDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbOkDown.AutoSize = true;
            this.lbOkDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbOkDown.Location = new System.Drawing.Point(23, 863);
            this.lbOkDown.Name = "lbOkDown";
            this.lbOkDown.Size = new System.Drawing.Size(76, 18);
            this.lbOkDown.TabIndex = 10;
            this.lbOkDown.Text = "OK Down";
            // 
            // lbShortcut2Down
            // 
            this.lbShortcut2Down.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbShortcut2Down.AutoSize = true;
            this.lbShortcut2Down.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbShortcut2Down.Location = new System.Drawing.Point(17, 198);
            this.lbShortcut2Down.Name = "lbShortcut2Down";
            this.lbShortcut2Down.Size = new System.Drawing.Size(82, 36);
            this.lbShortcut2Down.TabIndex = 16;
            this.lbShortcut2Down.Text = "Shortcut 2\r\nDown";
            // 
            // tbShortcut2Down
            // 
            this.tlp.SetColumnSpan(this.tbShortcut2Down, 2);
            this.tbShortcut2Down.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbShortcut2Down.Location = new System.Drawing.Point(105, 199);
            this.tbShortcut2Down.Multiline = true;
            this.tbShortcut2Down.Name = "tbShortcut2Down";
            this.tbShortcut2Down.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbShortcut2Down.Size = new System.Drawing.Size(422, 35);
            this.tbShortcut2Down.TabIndex = 17;
            this.tbShortcut2Down.TextChanged += new System.EventHandler(this.tbShortcut2Down_TextChanged);
            // 
            // lbShortcut3Down
            // 
            this.lbShortcut3Down.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbShortcut3Down.AutoSize = true;
            this.lbShortcut3Down.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbShortcut3Down.Location = new System.Drawing.Point(17, 280);
            this.lbShortcut3Down.Name = "lbShortcut3Down";
            this.lbShortcut3Down.Size = new System.Drawing.Size(82, 36);
            this.lbShortcut3Down.TabIndex = 18;
            this.lbShortcut3Down.Text = "Shortcut 3\r\nDown";
            // 
            // lbIdentity
            // 
            this.lbIdentity.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbIdentity.AutoSize = true;
            this.lbIdentity.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbIdentity.Location = new System.Drawing.Point(39, 10);
            this.lbIdentity.Name = "lbIdentity";
            this.lbIdentity.Size = new System.Drawing.Size(60, 18);
            this.lbIdentity.TabIndex = 12;
            this.lbIdentity.Text = "Identity";
            // 
            // tlp
            // 
            this.tlp.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlp.AutoScroll = true;
            this.tlp.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlp.ColumnCount = 3;
            this.tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 17.59163F));
            this.tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32.94118F));
            this.tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 49.46719F));
            this.tlp.Controls.Add(this.tbIdentity, 1, 0);
            this.tlp.Controls.Add(this.lbIdentity, 0, 0);
            this.tlp.Controls.Add(this.tb_LCD7, 1, 1);
            this.tlp.Controls.Add(this.tb_LCD8, 1, 2);
            this.tlp.Controls.Add(this.lbLCD7, 0, 1);
            this.tlp.Controls.Add(this.lbLCD8, 0, 2);
            this.tlp.Controls.Add(this.tbShortcut1Down, 1, 3);
            this.tlp.Controls.Add(this.lbShortcut1Down, 0, 3);
            this.tlp.Controls.Add(this.lbShortcut2Down, 0, 5);
            this.tlp.Controls.Add(this.tbShortcut2Down, 1, 5);
            this.tlp.Controls.Add(this.lbShortcut3Down, 0, 7);
            this.tlp.Controls.Add(this.tbShortcut3Down, 1, 7);
            this.tlp.Controls.Add(this.tb_OkDown, 1, 21);
            this.tlp.Controls.Add(this.lbOkDown, 0, 21);
            this.tlp.Controls.Add(this.tb_UpYDown, 1, 9);
            this.tlp.Controls.Add(this.tb_DownYDown, 1, 11);
            this.tlp.Controls.Add(this.tb_UpXDown, 1, 13);
            this.tlp.Controls.Add(this.tb_DownXDown, 1, 15);
            this.tlp.Controls.Add(this.tb_UpZDown, 1, 17);
            this.tlp.Controls.Add(this.tb_CancelDown, 1, 23);
            this.tlp.Controls.Add(this.tb_GoDown, 1, 25);
            this.tlp.Controls.Add(this.lbUpYDown, 0, 9);
            this.tlp.Controls.Add(this.lbDownYDown, 0, 11);
            this.tlp.Controls.Add(this.lbUpXDown, 0, 13);
            this.tlp.Controls.Add(this.lbDownXDown, 0, 15);
            this.tlp.Controls.Add(this.lbUpZDown, 0, 17);
            this.tlp.Controls.Add(this.lbDownZDown, 0, 19);
            this.tlp.Controls.Add(this.lbCancelDown, 0, 23);
            this.tlp.Controls.Add(this.tbEtopDown, 1, 27);
            this.tlp.Controls.Add(this.lbGoDown, 0, 25);
            this.tlp.Controls.Add(this.lbEtopDown, 0, 27);
            this.tlp.Controls.Add(this.tb_Shortcut1Up, 1, 4);
            this.tlp.Controls.Add(this.tb_Shortcut2Up, 1, 6);
            this.tlp.Controls.Add(this.lbShortcut1Up, 0, 4);
            this.tlp.Controls.Add(this.lbShortcut2Up, 0, 6);
            this.tlp.Controls.Add(this.tb_Shortcut3Up, 1, 8);
            this.tlp.Controls.Add(this.lbShortcut3Up, 0, 8);
            this.tlp.Controls.Add(this.tb_UpYUp, 1, 10);
            this.tlp.Controls.Add(this.tb_DownYUp, 1, 12);
            this.tlp.Controls.Add(this.tb_UpXUp, 1, 14);
            this.tlp.Controls.Add(this.tb_DownXUp, 1, 16);
            this.tlp.Controls.Add(this.tb_UpZUp, 1, 18);
            this.tlp.Controls.Add(this.tb_DownZUp, 1, 20);
            this.tlp.Controls.Add(this.tb_OkUp, 1, 22);
            this.tlp.Controls.Add(this.tb_CancelUp, 1, 24);
            this.tlp.Controls.Add(this.tb_GoUp, 1, 26);
            this.tlp.Controls.Add(this.tb_EtopUp, 1, 28);
            this.tlp.Controls.Add(this.lbGoUp, 0, 26);
            this.tlp.Controls.Add(this.lbEtopUp, 0, 28);
            this.tlp.Controls.Add(this.lbCancelUp, 0, 24);
            this.tlp.Controls.Add(this.lbOkUp, 0, 22);
            this.tlp.Controls.Add(this.lbDownZUp, 0, 20);
            this.tlp.Controls.Add(this.lbUpZUp, 0, 18);
            this.tlp.Controls.Add(this.tb_DownZDown, 1, 19);
            this.tlp.Controls.Add(this.lbDownXUp, 0, 16);
            this.tlp.Controls.Add(this.lbUpXUp, 0, 14);
            this.tlp.Controls.Add(this.lbDownYUp, 0, 12);
            this.tlp.Controls.Add(this.lbUpYUp, 0, 10);
            this.tlp.Location = new System.Drawing.Point(268, 12);
            this.tlp.Name = "tlp";
            this.tlp.RowCount = 29;
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp.Size = new System.Drawing.Size(581, 396);
            this.tlp.TabIndex = 21;
            // 
            // tb_LCD8
            // 
            this.tlp.SetColumnSpan(this.tb_LCD8, 2);
            this.tb_LCD8.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_LCD8.Location = new System.Drawing.Point(105, 79);
            this.tb_LCD8.Name = "tb_LCD8";
            this.tb_LCD8.Size = new System.Drawing.Size(422, 32);
            this.tb_LCD8.TabIndex = 23;
            this.tb_LCD8.TextChanged += new System.EventHandler(this.ab_LCD8_TextChanged);
            // 
            // lbLCD7
            // 
            this.lbLCD7.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbLCD7.AutoSize = true;
            this.lbLCD7.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbLCD7.Location = new System.Drawing.Point(41, 48);
            this.lbLCD7.Name = "lbLCD7";
            this.lbLCD7.Size = new System.Drawing.Size(58, 18);
            this.lbLCD7.TabIndex = 22;
            this.lbLCD7.Text = "LCD 7";
            // 
            // lbLCD8
            // 
            this.lbLCD8.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbLCD8.AutoSize = true;
            this.lbLCD8.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbLCD8.Location = new System.Drawing.Point(41, 86);
            this.lbLCD8.Name = "lbLCD8";
            this.lbLCD8.Size = new System.Drawing.Size(58, 18);
            this.lbLCD8.TabIndex = 22;
            this.lbLCD8.Text = "LCD 8";
            // 
            // tbShortcut3Down
            // 
            this.tlp.SetColumnSpan(this.tbShortcut3Down, 2);
            this.tbShortcut3Down.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbShortcut3Down.Location = new System.Drawing.Point(105, 281);
            this.tbShortcut3Down.Multiline = true;
            this.tbShortcut3Down.Name = "tbShortcut3Down";
            this.tbShortcut3Down.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbShortcut3Down.Size = new System.Drawing.Size(422, 35);
            this.tbShortcut3Down.TabIndex = 19;
            this.tbShortcut3Down.TextChanged += new System.EventHandler(this.tbShortcut3Down_TextChanged);
            // 
            // tb_UpYDown
            // 
            this.tlp.SetColumnSpan(this.tb_UpYDown, 2);
            this.tb_UpYDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_UpYDown.Location = new System.Drawing.Point(105, 363);
            this.tb_UpYDown.Multiline = true;
            this.tb_UpYDown.Name = "tb_UpYDown";
            this.tb_UpYDown.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_UpYDown.Size = new System.Drawing.Size(422, 35);
            this.tb_UpYDown.TabIndex = 19;
            this.tb_UpYDown.TextChanged += new System.EventHandler(this.tb_UpYDown_TextChanged);
            // 
            // tb_DownYDown
            // 
            this.tlp.SetColumnSpan(this.tb_DownYDown, 2);
            this.tb_DownYDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_DownYDown.Location = new System.Drawing.Point(105, 445);
            this.tb_DownYDown.Multiline = true;
            this.tb_DownYDown.Name = "tb_DownYDown";
            this.tb_DownYDown.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_DownYDown.Size = new System.Drawing.Size(422, 35);
            this.tb_DownYDown.TabIndex = 19;
            this.tb_DownYDown.TextChanged += new System.EventHandler(this.tb_DownYDown_TextChanged);
            // 
            // tb_UpXDown
            // 
            this.tlp.SetColumnSpan(this.tb_UpXDown, 2);
            this.tb_UpXDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_UpXDown.Location = new System.Drawing.Point(105, 527);
            this.tb_UpXDown.Multiline = true;
            this.tb_UpXDown.Name = "tb_UpXDown";
            this.tb_UpXDown.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_UpXDown.Size = new System.Drawing.Size(422, 35);
            this.tb_UpXDown.TabIndex = 19;
            this.tb_UpXDown.TextChanged += new System.EventHandler(this.tb_UpXDown_TextChanged);
            // 
            // tb_DownXDown
            // 
            this.tlp.SetColumnSpan(this.tb_DownXDown, 2);
            this.tb_DownXDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_DownXDown.Location = new System.Drawing.Point(105, 609);
            this.tb_DownXDown.Multiline = true;
            this.tb_DownXDown.Name = "tb_DownXDown";
            this.tb_DownXDown.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_DownXDown.Size = new System.Drawing.Size(422, 35);
            this.tb_DownXDown.TabIndex = 19;
            this.tb_DownXDown.TextChanged += new System.EventHandler(this.tb_DownXDown_TextChanged);
            // 
            // tb_UpZDown
            // 
            this.tlp.SetColumnSpan(this.tb_UpZDown, 2);
            this.tb_UpZDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_UpZDown.Location = new System.Drawing.Point(105, 691);
            this.tb_UpZDown.Multiline = true;
            this.tb_UpZDown.Name = "tb_UpZDown";
            this.tb_UpZDown.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_UpZDown.Size = new System.Drawing.Size(422, 35);
            this.tb_UpZDown.TabIndex = 19;
            this.tb_UpZDown.TextChanged += new System.EventHandler(this.tb_UpZDown_TextChanged);
            // 
            // tb_CancelDown
            // 
            this.tlp.SetColumnSpan(this.tb_CancelDown, 2);
            this.tb_CancelDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_CancelDown.Location = new System.Drawing.Point(105, 937);
            this.tb_CancelDown.Multiline = true;
            this.tb_CancelDown.Name = "tb_CancelDown";
            this.tb_CancelDown.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_CancelDown.Size = new System.Drawing.Size(422, 35);
            this.tb_CancelDown.TabIndex = 19;
            this.tb_CancelDown.TextChanged += new System.EventHandler(this.tb_CancelDown_TextChanged);
            // 
            // tb_GoDown
            // 
            this.tlp.SetColumnSpan(this.tb_GoDown, 2);
            this.tb_GoDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_GoDown.Location = new System.Drawing.Point(105, 1019);
            this.tb_GoDown.Multiline = true;
            this.tb_GoDown.Name = "tb_GoDown";
            this.tb_GoDown.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_GoDown.Size = new System.Drawing.Size(422, 35);
            this.tb_GoDown.TabIndex = 19;
            this.tb_GoDown.TextChanged += new System.EventHandler(this.tb_GoDown_TextChanged);
            // 
            // lbUpYDown
            // 
            this.lbUpYDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbUpYDown.AutoSize = true;
            this.lbUpYDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbUpYDown.Location = new System.Drawing.Point(25, 371);
            this.lbUpYDown.Name = "lbUpYDown";
            this.lbUpYDown.Size = new System.Drawing.Size(74, 18);
            this.lbUpYDown.TabIndex = 18;
            this.lbUpYDown.Text = "Y+ Down";
            // 
            // lbDownYDown
            // 
            this.lbDownYDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbDownYDown.AutoSize = true;
            this.lbDownYDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDownYDown.Location = new System.Drawing.Point(30, 453);
            this.lbDownYDown.Name = "lbDownYDown";
            this.lbDownYDown.Size = new System.Drawing.Size(69, 18);
            this.lbDownYDown.TabIndex = 18;
            this.lbDownYDown.Text = "Y- Down";
            // 
            // lbUpXDown
            // 
            this.lbUpXDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbUpXDown.AutoSize = true;
            this.lbUpXDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbUpXDown.Location = new System.Drawing.Point(23, 535);
            this.lbUpXDown.Name = "lbUpXDown";
            this.lbUpXDown.Size = new System.Drawing.Size(76, 18);
            this.lbUpXDown.TabIndex = 18;
            this.lbUpXDown.Text = "X+ Down";
            // 
            // lbDownXDown
            // 
            this.lbDownXDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbDownXDown.AutoSize = true;
            this.lbDownXDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDownXDown.Location = new System.Drawing.Point(23, 617);
            this.lbDownXDown.Name = "lbDownXDown";
            this.lbDownXDown.Size = new System.Drawing.Size(76, 18);
            this.lbDownXDown.TabIndex = 18;
            this.lbDownXDown.Text = "X- Down";
            // 
            // lbUpZDown
            // 
            this.lbUpZDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbUpZDown.AutoSize = true;
            this.lbUpZDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbUpZDown.Location = new System.Drawing.Point(25, 699);
            this.lbUpZDown.Name = "lbUpZDown";
            this.lbUpZDown.Size = new System.Drawing.Size(74, 18);
            this.lbUpZDown.TabIndex = 18;
            this.lbUpZDown.Text = "Z+ Down";
            // 
            // lbDownZDown
            // 
            this.lbDownZDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbDownZDown.AutoSize = true;
            this.lbDownZDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDownZDown.Location = new System.Drawing.Point(29, 781);
            this.lbDownZDown.Name = "lbDownZDown";
            this.lbDownZDown.Size = new System.Drawing.Size(70, 18);
            this.lbDownZDown.TabIndex = 18;
            this.lbDownZDown.Text = "Z- Down";
            // 
            // lbCancelDown
            // 
            this.lbCancelDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbCancelDown.AutoSize = true;
            this.lbCancelDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCancelDown.Location = new System.Drawing.Point(38, 936);
            this.lbCancelDown.Name = "lbCancelDown";
            this.lbCancelDown.Size = new System.Drawing.Size(61, 36);
            this.lbCancelDown.TabIndex = 10;
            this.lbCancelDown.Text = "Cancel\r\nDown";
            this.lbCancelDown.Click += new System.EventHandler(this.lbHelp_Click);
            // 
            // tbEtopDown
            // 
            this.tlp.SetColumnSpan(this.tbEtopDown, 2);
            this.tbEtopDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbEtopDown.Location = new System.Drawing.Point(105, 1101);
            this.tbEtopDown.Multiline = true;
            this.tbEtopDown.Name = "tbEtopDown";
            this.tbEtopDown.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbEtopDown.Size = new System.Drawing.Size(422, 35);
            this.tbEtopDown.TabIndex = 19;
            this.tbEtopDown.TextChanged += new System.EventHandler(this.tbEtopDown_TextChanged);
            // 
            // lbGoDown
            // 
            this.lbGoDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbGoDown.AutoSize = true;
            this.lbGoDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbGoDown.Location = new System.Drawing.Point(22, 1027);
            this.lbGoDown.Name = "lbGoDown";
            this.lbGoDown.Size = new System.Drawing.Size(77, 18);
            this.lbGoDown.TabIndex = 10;
            this.lbGoDown.Text = "Go Down";
            // 
            // lbEtopDown
            // 
            this.lbEtopDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbEtopDown.AutoSize = true;
            this.lbEtopDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbEtopDown.Location = new System.Drawing.Point(10, 1109);
            this.lbEtopDown.Name = "lbEtopDown";
            this.lbEtopDown.Size = new System.Drawing.Size(89, 18);
            this.lbEtopDown.TabIndex = 10;
            this.lbEtopDown.Text = "Stop Down";
            // 
            // tb_Shortcut1Up
            // 
            this.tlp.SetColumnSpan(this.tb_Shortcut1Up, 2);
            this.tb_Shortcut1Up.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_Shortcut1Up.Location = new System.Drawing.Point(105, 158);
            this.tb_Shortcut1Up.Multiline = true;
            this.tb_Shortcut1Up.Name = "tb_Shortcut1Up";
            this.tb_Shortcut1Up.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_Shortcut1Up.Size = new System.Drawing.Size(422, 35);
            this.tb_Shortcut1Up.TabIndex = 15;
            this.tb_Shortcut1Up.TextChanged += new System.EventHandler(this.tb_Shortcut1Up_TextChanged);
            // 
            // tb_Shortcut2Up
            // 
            this.tlp.SetColumnSpan(this.tb_Shortcut2Up, 2);
            this.tb_Shortcut2Up.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_Shortcut2Up.Location = new System.Drawing.Point(105, 240);
            this.tb_Shortcut2Up.Multiline = true;
            this.tb_Shortcut2Up.Name = "tb_Shortcut2Up";
            this.tb_Shortcut2Up.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_Shortcut2Up.Size = new System.Drawing.Size(422, 35);
            this.tb_Shortcut2Up.TabIndex = 17;
            this.tb_Shortcut2Up.TextChanged += new System.EventHandler(this.tb_Shortcut2Up_TextChanged);
            // 
            // lbShortcut1Up
            // 
            this.lbShortcut1Up.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbShortcut1Up.AutoSize = true;
            this.lbShortcut1Up.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbShortcut1Up.Location = new System.Drawing.Point(17, 157);
            this.lbShortcut1Up.Name = "lbShortcut1Up";
            this.lbShortcut1Up.Size = new System.Drawing.Size(82, 36);
            this.lbShortcut1Up.TabIndex = 14;
            this.lbShortcut1Up.Text = "Shortcut 1\r\nUp";
            // 
            // lbShortcut2Up
            // 
            this.lbShortcut2Up.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbShortcut2Up.AutoSize = true;
            this.lbShortcut2Up.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbShortcut2Up.Location = new System.Drawing.Point(17, 239);
            this.lbShortcut2Up.Name = "lbShortcut2Up";
            this.lbShortcut2Up.Size = new System.Drawing.Size(82, 36);
            this.lbShortcut2Up.TabIndex = 16;
            this.lbShortcut2Up.Text = "Shortcut 2\r\nUp";
            // 
            // tb_Shortcut3Up
            // 
            this.tlp.SetColumnSpan(this.tb_Shortcut3Up, 2);
            this.tb_Shortcut3Up.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_Shortcut3Up.Location = new System.Drawing.Point(105, 322);
            this.tb_Shortcut3Up.Multiline = true;
            this.tb_Shortcut3Up.Name = "tb_Shortcut3Up";
            this.tb_Shortcut3Up.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_Shortcut3Up.Size = new System.Drawing.Size(422, 35);
            this.tb_Shortcut3Up.TabIndex = 19;
            this.tb_Shortcut3Up.TextChanged += new System.EventHandler(this.tb_Shortcut3Up_TextChanged);
            // 
            // lbShortcut3Up
            // 
            this.lbShortcut3Up.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbShortcut3Up.AutoSize = true;
            this.lbShortcut3Up.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbShortcut3Up.Location = new System.Drawing.Point(17, 321);
            this.lbShortcut3Up.Name = "lbShortcut3Up";
            this.lbShortcut3Up.Size = new System.Drawing.Size(82, 36);
            this.lbShortcut3Up.TabIndex = 18;
            this.lbShortcut3Up.Text = "Shortcut 3\r\nUp";
            // 
            // tb_UpYUp
            // 
            this.tlp.SetColumnSpan(this.tb_UpYUp, 2);
            this.tb_UpYUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_UpYUp.Location = new System.Drawing.Point(105, 404);
            this.tb_UpYUp.Multiline = true;
            this.tb_UpYUp.Name = "tb_UpYUp";
            this.tb_UpYUp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_UpYUp.Size = new System.Drawing.Size(422, 35);
            this.tb_UpYUp.TabIndex = 19;
            this.tb_UpYUp.TextChanged += new System.EventHandler(this.tb_UpYUp_TextChanged);
            // 
            // tb_DownYUp
            // 
            this.tlp.SetColumnSpan(this.tb_DownYUp, 2);
            this.tb_DownYUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_DownYUp.Location = new System.Drawing.Point(105, 486);
            this.tb_DownYUp.Multiline = true;
            this.tb_DownYUp.Name = "tb_DownYUp";
            this.tb_DownYUp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_DownYUp.Size = new System.Drawing.Size(422, 35);
            this.tb_DownYUp.TabIndex = 19;
            this.tb_DownYUp.TextChanged += new System.EventHandler(this.tb_DownYUp_TextChanged);
            // 
            // tb_UpXUp
            // 
            this.tlp.SetColumnSpan(this.tb_UpXUp, 2);
            this.tb_UpXUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_UpXUp.Location = new System.Drawing.Point(105, 568);
            this.tb_UpXUp.Multiline = true;
            this.tb_UpXUp.Name = "tb_UpXUp";
            this.tb_UpXUp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_UpXUp.Size = new System.Drawing.Size(422, 35);
            this.tb_UpXUp.TabIndex = 19;
            this.tb_UpXUp.TextChanged += new System.EventHandler(this.tb_UpXUp_TextChanged);
            // 
            // tb_DownXUp
            // 
            this.tlp.SetColumnSpan(this.tb_DownXUp, 2);
            this.tb_DownXUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_DownXUp.Location = new System.Drawing.Point(105, 650);
            this.tb_DownXUp.Multiline = true;
            this.tb_DownXUp.Name = "tb_DownXUp";
            this.tb_DownXUp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_DownXUp.Size = new System.Drawing.Size(422, 35);
            this.tb_DownXUp.TabIndex = 19;
            this.tb_DownXUp.TextChanged += new System.EventHandler(this.tb_DownXUp_TextChanged);
            // 
            // tb_UpZUp
            // 
            this.tlp.SetColumnSpan(this.tb_UpZUp, 2);
            this.tb_UpZUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_UpZUp.Location = new System.Drawing.Point(105, 732);
            this.tb_UpZUp.Multiline = true;
            this.tb_UpZUp.Name = "tb_UpZUp";
            this.tb_UpZUp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_UpZUp.Size = new System.Drawing.Size(422, 35);
            this.tb_UpZUp.TabIndex = 19;
            this.tb_UpZUp.TextChanged += new System.EventHandler(this.tb_UpZUp_TextChanged);
            // 
            // tb_DownZUp
            // 
            this.tlp.SetColumnSpan(this.tb_DownZUp, 2);
            this.tb_DownZUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_DownZUp.Location = new System.Drawing.Point(105, 814);
            this.tb_DownZUp.Multiline = true;
            this.tb_DownZUp.Name = "tb_DownZUp";
            this.tb_DownZUp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_DownZUp.Size = new System.Drawing.Size(422, 35);
            this.tb_DownZUp.TabIndex = 19;
            this.tb_DownZUp.TextChanged += new System.EventHandler(this.tb_DownZUp_TextChanged);
            // 
            // tb_OkUp
            // 
            this.tlp.SetColumnSpan(this.tb_OkUp, 2);
            this.tb_OkUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_OkUp.Location = new System.Drawing.Point(105, 896);
            this.tb_OkUp.Multiline = true;
            this.tb_OkUp.Name = "tb_OkUp";
            this.tb_OkUp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_OkUp.Size = new System.Drawing.Size(422, 35);
            this.tb_OkUp.TabIndex = 11;
            this.tb_OkUp.TextChanged += new System.EventHandler(this.tb_OkUp_TextChanged);
            // 
            // tb_CancelUp
            // 
            this.tlp.SetColumnSpan(this.tb_CancelUp, 2);
            this.tb_CancelUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_CancelUp.Location = new System.Drawing.Point(105, 978);
            this.tb_CancelUp.Multiline = true;
            this.tb_CancelUp.Name = "tb_CancelUp";
            this.tb_CancelUp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_CancelUp.Size = new System.Drawing.Size(422, 35);
            this.tb_CancelUp.TabIndex = 19;
            this.tb_CancelUp.TextChanged += new System.EventHandler(this.tb_CancelUp_TextChanged);
            // 
            // tb_GoUp
            // 
            this.tlp.SetColumnSpan(this.tb_GoUp, 2);
            this.tb_GoUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_GoUp.Location = new System.Drawing.Point(105, 1060);
            this.tb_GoUp.Multiline = true;
            this.tb_GoUp.Name = "tb_GoUp";
            this.tb_GoUp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_GoUp.Size = new System.Drawing.Size(422, 35);
            this.tb_GoUp.TabIndex = 19;
            this.tb_GoUp.TextChanged += new System.EventHandler(this.tb_GoUp_TextChanged);
            // 
            // tb_EtopUp
            // 
            this.tlp.SetColumnSpan(this.tb_EtopUp, 2);
            this.tb_EtopUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_EtopUp.Location = new System.Drawing.Point(105, 1142);
            this.tb_EtopUp.Multiline = true;
            this.tb_EtopUp.Name = "tb_EtopUp";
            this.tb_EtopUp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_EtopUp.Size = new System.Drawing.Size(422, 35);
            this.tb_EtopUp.TabIndex = 19;
            this.tb_EtopUp.TextChanged += new System.EventHandler(this.tb_EtopUp_TextChanged);
            // 
            // lbGoUp
            // 
            this.lbGoUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbGoUp.AutoSize = true;
            this.lbGoUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbGoUp.Location = new System.Drawing.Point(42, 1068);
            this.lbGoUp.Name = "lbGoUp";
            this.lbGoUp.Size = new System.Drawing.Size(57, 18);
            this.lbGoUp.TabIndex = 10;
            this.lbGoUp.Text = "Go Up";
            // 
            // lbEtopUp
            // 
            this.lbEtopUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbEtopUp.AutoSize = true;
            this.lbEtopUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbEtopUp.Location = new System.Drawing.Point(30, 1150);
            this.lbEtopUp.Name = "lbEtopUp";
            this.lbEtopUp.Size = new System.Drawing.Size(69, 18);
            this.lbEtopUp.TabIndex = 10;
            this.lbEtopUp.Text = "Stop Up";
            // 
            // lbCancelUp
            // 
            this.lbCancelUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbCancelUp.AutoSize = true;
            this.lbCancelUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCancelUp.Location = new System.Drawing.Point(14, 986);
            this.lbCancelUp.Name = "lbCancelUp";
            this.lbCancelUp.Size = new System.Drawing.Size(85, 18);
            this.lbCancelUp.TabIndex = 10;
            this.lbCancelUp.Text = "Cancel Up";
            this.lbCancelUp.Click += new System.EventHandler(this.lbHelp_Click);
            // 
            // lbOkUp
            // 
            this.lbOkUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbOkUp.AutoSize = true;
            this.lbOkUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbOkUp.Location = new System.Drawing.Point(43, 904);
            this.lbOkUp.Name = "lbOkUp";
            this.lbOkUp.Size = new System.Drawing.Size(56, 18);
            this.lbOkUp.TabIndex = 10;
            this.lbOkUp.Text = "OK Up";
            // 
            // lbDownZUp
            // 
            this.lbDownZUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbDownZUp.AutoSize = true;
            this.lbDownZUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDownZUp.Location = new System.Drawing.Point(49, 822);
            this.lbDownZUp.Name = "lbDownZUp";
            this.lbDownZUp.Size = new System.Drawing.Size(50, 18);
            this.lbDownZUp.TabIndex = 18;
            this.lbDownZUp.Text = "Z- Up";
            // 
            // lbUpZUp
            // 
            this.lbUpZUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbUpZUp.AutoSize = true;
            this.lbUpZUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbUpZUp.Location = new System.Drawing.Point(45, 740);
            this.lbUpZUp.Name = "lbUpZUp";
            this.lbUpZUp.Size = new System.Drawing.Size(54, 18);
            this.lbUpZUp.TabIndex = 18;
            this.lbUpZUp.Text = "Z+ Up";
            // 
            // tb_DownZDown
            // 
            this.tlp.SetColumnSpan(this.tb_DownZDown, 2);
            this.tb_DownZDown.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_DownZDown.Location = new System.Drawing.Point(105, 773);
            this.tb_DownZDown.Multiline = true;
            this.tb_DownZDown.Name = "tb_DownZDown";
            this.tb_DownZDown.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_DownZDown.Size = new System.Drawing.Size(422, 35);
            this.tb_DownZDown.TabIndex = 19;
            this.tb_DownZDown.TextChanged += new System.EventHandler(this.tb_DownZDown_TextChanged);
            // 
            // lbDownXUp
            // 
            this.lbDownXUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbDownXUp.AutoSize = true;
            this.lbDownXUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDownXUp.Location = new System.Drawing.Point(43, 658);
            this.lbDownXUp.Name = "lbDownXUp";
            this.lbDownXUp.Size = new System.Drawing.Size(56, 18);
            this.lbDownXUp.TabIndex = 18;
            this.lbDownXUp.Text = "X- Up";
            // 
            // lbUpXUp
            // 
            this.lbUpXUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbUpXUp.AutoSize = true;
            this.lbUpXUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbUpXUp.Location = new System.Drawing.Point(43, 576);
            this.lbUpXUp.Name = "lbUpXUp";
            this.lbUpXUp.Size = new System.Drawing.Size(56, 18);
            this.lbUpXUp.TabIndex = 18;
            this.lbUpXUp.Text = "X+ Up";
            // 
            // lbDownYUp
            // 
            this.lbDownYUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbDownYUp.AutoSize = true;
            this.lbDownYUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDownYUp.Location = new System.Drawing.Point(50, 494);
            this.lbDownYUp.Name = "lbDownYUp";
            this.lbDownYUp.Size = new System.Drawing.Size(49, 18);
            this.lbDownYUp.TabIndex = 18;
            this.lbDownYUp.Text = "Y- Up";
            // 
            // lbUpYUp
            // 
            this.lbUpYUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbUpYUp.AutoSize = true;
            this.lbUpYUp.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbUpYUp.Location = new System.Drawing.Point(45, 412);
            this.lbUpYUp.Name = "lbUpYUp";
            this.lbUpYUp.Size = new System.Drawing.Size(54, 18);
            this.lbUpYUp.TabIndex = 18;
            this.lbUpYUp.Text = "Y+ Up";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 19.67138F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30.96178F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 49.36684F));
            this.tableLayoutPanel1.Controls.Add(this.textBox1, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(200, 100);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // textBox1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.textBox1, 2);
            this.textBox1.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(42, 3);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(155, 32);
            this.textBox1.TabIndex = 13;
            this.textBox1.TextChanged += new System.EventHandler(this.tbIdentity_TextChanged);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(47, 351);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 18);
            this.label1.TabIndex = 12;
            this.label1.Text = "Identity";
            // 
            // DynPendantSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(861, 420);
            this.Controls.Add(this.tlp);
            this.Controls.Add(this.butAddSub);
            this.Controls.Add(this.butDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.butDelete);
            this.Controls.Add(this.butAddNew);
            this.Controls.Add(this.tv);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DynPendantSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Pendant Settings";
            this.Load += new System.EventHandler(this.DynPendantSettings_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DynPendantSettings_FormClosing);
            this.tlp.ResumeLayout(false);
            this.tlp.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TreeView tv;
        private System.Windows.Forms.Button butAddNew;
        private System.Windows.Forms.Button butDelete;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button butDown;
        private System.Windows.Forms.Button butAddSub;
        private System.Windows.Forms.TextBox tb_LCD7;
        private System.Windows.Forms.TableLayoutPanel tlp;
        private System.Windows.Forms.TextBox tbShortcut3Down;
        private System.Windows.Forms.Label lbIdentity;
        private System.Windows.Forms.Label lbShortcut3Down;
        private System.Windows.Forms.TextBox tbShortcut2Down;
        private System.Windows.Forms.Label lbShortcut2Down;
        private System.Windows.Forms.Label lbOkDown;
        private System.Windows.Forms.TextBox tbShortcut1Down;
        private System.Windows.Forms.TextBox tb_OkDown;
        private System.Windows.Forms.Label lbShortcut1Down;
        private System.Windows.Forms.TextBox tbIdentity;
        private System.Windows.Forms.TextBox tb_LCD8;
        private System.Windows.Forms.Label lbLCD7;
        private System.Windows.Forms.Label lbLCD8;
        private System.Windows.Forms.TextBox tb_UpYDown;
        private System.Windows.Forms.TextBox tb_DownYDown;
        private System.Windows.Forms.TextBox tb_UpXDown;
        private System.Windows.Forms.TextBox tb_DownXDown;
        private System.Windows.Forms.TextBox tb_UpZDown;
        private System.Windows.Forms.TextBox tb_DownZDown;
        private System.Windows.Forms.TextBox tb_CancelDown;
        private System.Windows.Forms.TextBox tb_GoDown;
        private System.Windows.Forms.Label lbUpYDown;
        private System.Windows.Forms.Label lbDownYDown;
        private System.Windows.Forms.Label lbUpXDown;
        private System.Windows.Forms.Label lbDownXDown;
        private System.Windows.Forms.Label lbUpZDown;
        private System.Windows.Forms.Label lbDownZDown;
        private System.Windows.Forms.Label lbCancelDown;
        private System.Windows.Forms.TextBox tbEtopDown;
        private System.Windows.Forms.Label lbGoDown;
        private System.Windows.Forms.Label lbEtopDown;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tb_Shortcut1Up;
        private System.Windows.Forms.TextBox tb_Shortcut2Up;
        private System.Windows.Forms.Label lbShortcut1Up;
        private System.Windows.Forms.Label lbShortcut2Up;
        private System.Windows.Forms.TextBox tb_Shortcut3Up;
        private System.Windows.Forms.Label lbShortcut3Up;
        private System.Windows.Forms.TextBox tb_UpYUp;
        private System.Windows.Forms.TextBox tb_DownYUp;
        private System.Windows.Forms.TextBox tb_UpXUp;
        private System.Windows.Forms.TextBox tb_DownXUp;
        private System.Windows.Forms.TextBox tb_UpZUp;
        private System.Windows.Forms.TextBox tb_DownZUp;
        private System.Windows.Forms.TextBox tb_OkUp;
        private System.Windows.Forms.TextBox tb_CancelUp;
        private System.Windows.Forms.TextBox tb_GoUp;
        private System.Windows.Forms.TextBox tb_EtopUp;
        private System.Windows.Forms.Label lbGoUp;
        private System.Windows.Forms.Label lbEtopUp;
        private System.Windows.Forms.Label lbCancelUp;
        private System.Windows.Forms.Label lbOkUp;
        private System.Windows.Forms.Label lbDownZUp;
        private System.Windows.Forms.Label lbUpZUp;
        private System.Windows.Forms.Label lbDownXUp;
        private System.Windows.Forms.Label lbUpXUp;
        private System.Windows.Forms.Label lbDownYUp;
        private System.Windows.Forms.Label lbUpYUp;
    }
}
