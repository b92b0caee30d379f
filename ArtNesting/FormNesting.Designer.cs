namespace ArtNesting
{
	partial class FormNesting
	{

		private void InitializeComponent()
		{
			this.components = new global::System.ComponentModel.Container();
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(global::ArtNesting.FormNesting));
			this.menuStrip = new global::System.Windows.Forms.MenuStrip();
			this.fileMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
			this.toolbarSeparator = new global::System.Windows.Forms.ToolStripSeparator();
			this.nestMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
			this.manualNestMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
			this.mainToolStrip = new global::System.Windows.Forms.ToolStrip();
			this.openButton = new global::System.Windows.Forms.ToolStripButton();
			this.manualNestButton = new global::System.Windows.Forms.ToolStripButton();
			this.fallbackInputBox = new global::System.Windows.Forms.ToolStripTextBox();
			this.statusLabel = new global::System.Windows.Forms.ToolStripLabel();
			this.leftButton = new global::System.Windows.Forms.ToolStripButton();
			this.rightButton = new global::System.Windows.Forms.ToolStripButton();
			this.copyButton = new global::System.Windows.Forms.ToolStripButton();
			this.downButton = new global::System.Windows.Forms.ToolStripButton();
			this.railCutToolButton = new global::System.Windows.Forms.ToolStripButton();
			this.nestingToolStrip = new global::System.Windows.Forms.ToolStrip();
			this.nestButton = new global::System.Windows.Forms.ToolStripButton();
			this.errorProvider = new global::System.Windows.Forms.ErrorProvider(this.components);
			this.ribbon = new global::Qios.DevSuite.Components.Ribbon.QRibbon();
			this.homePage = new global::Qios.DevSuite.Components.Ribbon.QRibbonPage();
			this.nestingPanel = new global::Qios.DevSuite.Components.Ribbon.QRibbonPanel();
			this.nestingItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.firstSeparator = new global::Qios.DevSuite.Components.Ribbon.QRibbonSeparator();
			this.gapGroup = new global::Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
			this.manualNestItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.optionsGroup = new global::Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
			this.gapLabel = new global::Qios.DevSuite.Components.QCompositeText();
			this.ribbonInputBox = new global::Qios.DevSuite.Components.Ribbon.QRibbonInputBoxItem();
			this.secondSeparator = new global::Qios.DevSuite.Components.Ribbon.QRibbonSeparator();
			this.sheetGroup = new global::Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
			this.optionsBar = new global::Qios.DevSuite.Components.Ribbon.QRibbonItemBar();
			this.rotateItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.copyItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.actionBar = new global::Qios.DevSuite.Components.Ribbon.QRibbonItemBar();
			this.padlockItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.undoItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.thirdSeparator = new global::Qios.DevSuite.Components.Ribbon.QRibbonSeparator();
			this.railCutItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.viewPage = new global::Qios.DevSuite.Components.Ribbon.QRibbonPage();
			this.viewPanel = new global::Qios.DevSuite.Components.Ribbon.QRibbonPanel();
			this.zoomGroup = new global::Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
			this.zoomBar = new global::Qios.DevSuite.Components.Ribbon.QRibbonItemBar();
			this.upItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.leftItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.fitItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.layoutBar = new global::Qios.DevSuite.Components.Ribbon.QRibbonItemBar();
			this.rotateLeftItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.firstCommandItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.alignBar = new global::Qios.DevSuite.Components.Ribbon.QRibbonItemBar();
			this.alignLeftItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.alignTopItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.alignCenterItem = new global::Qios.DevSuite.Components.Ribbon.QRibbonItem();
			this.menuStrip.SuspendLayout();
			this.mainToolStrip.SuspendLayout();
			this.nestingToolStrip.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
			this.ribbon.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)(this.homePage)).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)(this.viewPage)).BeginInit();
			this.SuspendLayout();
			//
			// menuStrip
			//
			this.menuStrip.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {this.fileMenuItem});
			this.menuStrip.Location = new global::System.Drawing.Point(0, 0);
			this.menuStrip.Name = "menuStrip";
			this.menuStrip.Size = new global::System.Drawing.Size(759, 24);
			this.menuStrip.TabIndex = 0;
			//
			// fileMenuItem
			//
			this.fileMenuItem.DropDownItems.AddRange(new global::System.Windows.Forms.ToolStripItem[] {this.toolbarSeparator, this.nestMenuItem, this.manualNestMenuItem});
			this.fileMenuItem.MergeAction = global::System.Windows.Forms.MergeAction.MatchOnly;
			this.fileMenuItem.MergeIndex = 60;
			this.fileMenuItem.Name = "fileToolStripMenuItem";
			this.fileMenuItem.Size = new global::System.Drawing.Size(76, 20);
			this.fileMenuItem.Text = global::AppImageAssets.GetFileMenuText();
			//
			// toolbarSeparator
			//
			this.toolbarSeparator.MergeAction = global::System.Windows.Forms.MergeAction.Insert;
			this.toolbarSeparator.MergeIndex = 17;
			this.toolbarSeparator.Name = "toolStripSeparator3";
			this.toolbarSeparator.Size = new global::System.Drawing.Size(155, 6);
			//
			// nestMenuItem
			//
			this.nestMenuItem.Image = (global::System.Drawing.Image)(global::AppImageAssets.GetOpenImage());
			this.nestMenuItem.ImageTransparentColor = global::System.Drawing.Color.Magenta;
			this.nestMenuItem.MergeAction = global::System.Windows.Forms.MergeAction.Insert;
			this.nestMenuItem.MergeIndex = 18;
			this.nestMenuItem.Name = "newToolStripMenuItem";
			this.nestMenuItem.ShortcutKeys = ((global::System.Windows.Forms.Keys)((global::System.Windows.Forms.Keys.N | global::System.Windows.Forms.Keys.Control)));
			this.nestMenuItem.Size = new global::System.Drawing.Size(158, 22);
			this.nestMenuItem.Text = "&New Run";
			this.nestMenuItem.Click += new global::System.EventHandler(this.OnSecondCommandClick);
			//
			// manualNestMenuItem
			//
			this.manualNestMenuItem.Image = (global::System.Drawing.Image)(global::AppImageAssets.GetManualNestImage());
			this.manualNestMenuItem.ImageTransparentColor = global::System.Drawing.Color.Magenta;
			this.manualNestMenuItem.MergeAction = global::System.Windows.Forms.MergeAction.Insert;
			this.manualNestMenuItem.MergeIndex = 19;
			this.manualNestMenuItem.Name = "startToolStripMenuItem";
			this.manualNestMenuItem.Size = new global::System.Drawing.Size(158, 22);
			this.manualNestMenuItem.Text = "Start Run";
			this.manualNestMenuItem.Click += new global::System.EventHandler(this.ToggleManualNesting);
			//
			// mainToolStrip
			//
			this.mainToolStrip.Anchor = global::System.Windows.Forms.AnchorStyles.None;
			this.mainToolStrip.Dock = global::System.Windows.Forms.DockStyle.None;
			this.mainToolStrip.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {this.openButton, this.manualNestButton, this.fallbackInputBox, this.statusLabel, this.leftButton, this.rightButton, this.copyButton, this.downButton, this.railCutToolButton});
			this.mainToolStrip.Location = new global::System.Drawing.Point(469, 25);
			this.mainToolStrip.Name = "toolStrip";
			this.mainToolStrip.Size = new global::System.Drawing.Size(241, 25);
			this.mainToolStrip.TabIndex = 24;
			this.mainToolStrip.Text = "toolStrip1";
			//
			// openButton
			//
			this.openButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.openButton.Image = (global::System.Drawing.Image)(global::AppImageAssets.GetOpenImage());
			this.openButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
			this.openButton.Name = "toolNew";
			this.openButton.Size = new global::System.Drawing.Size(23, 22);
			this.openButton.Text = global::AppImageAssets.GetOpenText();
			this.openButton.Click += new global::System.EventHandler(this.OnFirstCommandClick);
			//
			// manualNestButton
			//
			this.manualNestButton.CheckOnClick = true;
			this.manualNestButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.manualNestButton.Image = (global::System.Drawing.Image)(global::AppImageAssets.GetManualNestImage());
			this.manualNestButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
			this.manualNestButton.Name = "toolStart";
			this.manualNestButton.Size = new global::System.Drawing.Size(23, 22);
			this.manualNestButton.Text = "toolStart";
			this.manualNestButton.ToolTipText = "Start Run";
			this.manualNestButton.CheckedChanged += new global::System.EventHandler(delegate(global::System.Object sender, global::System.EventArgs e) {
				if (this.dataBase.Count > 0) {
					if (!IsDisplayPaused() && manualNestButton.Checked) {
						EnableMouseEditing();
						if (displayForm.Art3D.FullRefreshTime > 500.0)
							displayForm.Art3D.CancelDisplayWorkerAndUpdateCritical();
					}
					fallbackInputBox.Enabled = manualNestButton.Checked;
					ribbonInputBox.Enabled = manualNestButton.Checked;
					if (IsNestingEnabled()) {
						displayForm.Art3D.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.OnNestKeyDown);
						displayForm.Art3D.KeyUp += new global::System.Windows.Forms.KeyEventHandler(this.OnNestKeyUp);
						SettingsData.Globals.ContextMenuFinishText = "Finish";
						SettingsData.Globals.ContextMenuFinishCommand = "FINISH";
						SettingsData.Globals.ContextMenuCancelText = "Cancel";
						SettingsData.Globals.ContextMenuCancelCommand = "CANCEL";
						
						this.Execute("PICKPARTS");
						
					} else {
						CancelWrkrBumpNest();
						displayForm.Art3D.KeyDown -= new global::System.Windows.Forms.KeyEventHandler(this.OnNestKeyDown);
						displayForm.Art3D.KeyUp -= new global::System.Windows.Forms.KeyEventHandler(this.OnNestKeyUp);
						
						this.SetNestingActive(false);
						SettingsData.Globals.ActivateSelect.Invoke(this.MdiParent, null);
						
					}
				} else {
					manualNestButton.Checked = false;
					manualNestItem.Checked = false;
					SettingsData.Globals.IsManualNesting = false;
				}
				manualNestMenuItem.Checked = manualNestButton.Checked;
			});
			//
			// fallbackInputBox
			//
			this.fallbackInputBox.Enabled = false;
			this.fallbackInputBox.Name = "toolPiecename";
			this.fallbackInputBox.Size = new global::System.Drawing.Size(50, 25);
			this.fallbackInputBox.Text = "123456";
			this.fallbackInputBox.ToolTipText = "This part info";
			this.fallbackInputBox.Leave += new global::System.EventHandler(this.OnGapEnter);
			this.fallbackInputBox.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.OnGapKeyDown);
			//
			// statusLabel
			//
			this.statusLabel.AutoSize = false;
			this.statusLabel.Name = "toolQuantity";
			this.statusLabel.Size = new global::System.Drawing.Size(16, 22);
			//
			// leftButton
			//
			this.leftButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.leftButton.Image = (global::System.Drawing.Image)(global::AppImageAssets.GetLeftImage());
			this.leftButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
			this.leftButton.Name = "toolBlank";
			this.leftButton.Size = new global::System.Drawing.Size(23, 22);
			this.leftButton.Text = "Blank";
			this.leftButton.Click += new global::System.EventHandler(this.OnNestLeftClick);
			//
			// rightButton
			//
			this.rightButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.rightButton.Image = (global::System.Drawing.Image)(global::AppImageAssets.GetRightImage());
			this.rightButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
			this.rightButton.Name = "toolXRef";
			this.rightButton.Size = new global::System.Drawing.Size(23, 22);
			this.rightButton.Text = "XRef";
			this.rightButton.Click += new global::System.EventHandler(this.OnNestRightClick);
			//
			// copyButton
			//
			this.copyButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.copyButton.Image = (global::System.Drawing.Image)(global::AppImageAssets.GetCopyImage());
			this.copyButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
			this.copyButton.Name = "toolDefine";
			this.copyButton.Size = new global::System.Drawing.Size(23, 22);
			this.copyButton.Text = "Define";
			this.copyButton.Click += new global::System.EventHandler(this.OnNestUpClick);
			//
			// downButton
			//
			this.downButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.downButton.Image = (global::System.Drawing.Image)(global::AppImageAssets.GetDownImage());
			this.downButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
			this.downButton.Name = "toolDel";
			this.downButton.Size = new global::System.Drawing.Size(23, 22);
			this.downButton.Text = "Delete";
			this.downButton.Click += new global::System.EventHandler(this.OnNestDownClick);
			//
			// railCutToolButton
			//
			this.railCutToolButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.railCutToolButton.Image = (global::System.Drawing.Image)(global::AppImageAssets.GetRailCutImage());
			this.railCutToolButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
			this.railCutToolButton.Name = "toolUp";
			this.railCutToolButton.Size = new global::System.Drawing.Size(23, 22);
			this.railCutToolButton.Text = "Cancel";
			this.railCutToolButton.Click += new global::System.EventHandler(this.OnRailCutButtonClick);
			//
			// nestingToolStrip
			//
			this.nestingToolStrip.Anchor = global::System.Windows.Forms.AnchorStyles.Left;
			this.nestingToolStrip.Dock = global::System.Windows.Forms.DockStyle.None;
			this.nestingToolStrip.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {this.nestButton});
			this.nestingToolStrip.LayoutStyle = global::System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
			this.nestingToolStrip.Location = new global::System.Drawing.Point(0, 24);
			this.nestingToolStrip.Name = "toolStripAdv";
			this.nestingToolStrip.Size = new global::System.Drawing.Size(24, 34);
			this.nestingToolStrip.TabIndex = 2;
			this.nestingToolStrip.Text = "Start";
			//
			// nestButton
			//
			this.nestButton.CheckOnClick = true;
			this.nestButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.nestButton.Image = (global::System.Drawing.Image)(global::AppImageAssets.GetNestImage());
			this.nestButton.ImageTransparentColor = global::System.Drawing.Color.Magenta;
			this.nestButton.Name = "toolStripAdvButton";
			this.nestButton.Size = new global::System.Drawing.Size(22, 20);
			this.nestButton.Text = global::AppImageAssets.GetNestText();
			//
			// errorProvider
			//
			this.errorProvider.ContainerControl = this;
			//
			// ribbon
			//
			this.ribbon.ActiveTabPage = this.homePage;
			this.ribbon.Controls.Add(this.homePage);
			this.ribbon.Controls.Add(this.viewPage);
			this.ribbon.Cursor = global::System.Windows.Forms.Cursors.Default;
			this.ribbon.Location = new global::System.Drawing.Point(94, 85);
			this.ribbon.Name = "ribbon";
			this.ribbon.PersistGuid = new global::System.Guid("bed42f17-2399-4801-8d4e-dbd648090ef1");
			this.ribbon.Size = new global::System.Drawing.Size(534, 134);
			this.ribbon.TabIndex = 25;
			this.ribbon.Text = "qRibbon1";
			//
			// homePage
			//
			this.homePage.ButtonOrder = 1;
			this.homePage.HotkeyText = "N";
			this.homePage.Items.Add(this.nestingPanel);
			this.homePage.Location = new global::System.Drawing.Point(2, 31);
			this.homePage.ManualSortIndex = 20;
			this.homePage.Name = "ribbonPageNest";
			this.homePage.PersistGuid = new global::System.Guid("5ece8a0d-6da7-43d0-9ecb-ab277ae8ec6b");
			this.homePage.Size = new global::System.Drawing.Size(528, 99);
			this.homePage.Text = "qRibbonPage2";
			//
			// nestingPanel
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.nestingPanel.Configuration.CaptionConfiguration.ShowDialogConfiguration)).Visible = ((global::Qios.DevSuite.Components.QTristateBool)(1));
			this.nestingPanel.Icon = ((global::System.Drawing.Icon)(resources.GetObject("ribbonPanel1.Icon")));
			this.nestingPanel.IconResourceName = "ToolShop.Resources.Ribbon.arrangefolder_have.png";
			this.nestingPanel.Items.Add(this.nestingItem);
			this.nestingPanel.Items.Add(this.firstSeparator);
			this.nestingPanel.Items.Add(this.gapGroup);
			this.nestingPanel.Items.Add(this.secondSeparator);
			this.nestingPanel.Items.Add(this.sheetGroup);
			this.nestingPanel.Items.Add(this.thirdSeparator);
			this.nestingPanel.Items.Add(this.railCutItem);
			this.nestingPanel.Title = "Start";
			//
			// nestingItem
			//
			((global::Qios.DevSuite.Components.QGroupPartConfiguration)(this.nestingItem.Configuration)).Direction = ((global::Qios.DevSuite.Components.QPartDirection)(1));
			this.nestingItem.Configuration.IconConfiguration.IconSize = new global::System.Drawing.Size(32, 32);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.nestingItem.Configuration.TitleConfiguration)).ContentAlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(1));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.nestingItem.Configuration.TitleConfiguration)).MaximumSize = new global::System.Drawing.Size(55, 0);
			this.nestingItem.Configuration.TitleConfiguration.WrapText = true;
			this.nestingItem.HotkeyText = "N";
			this.nestingItem.IconResourceName = "ToolShop.Resources.Ribbon.arrangefolder_have.png";
			this.nestingItem.Shortcut = global::System.Windows.Forms.Shortcut.CtrlN;
			this.nestingItem.Title = "Start Run";
			this.nestingItem.ToolTipText = "Start Run";
			this.nestingItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnRibbonItemClick);
			//
			// gapGroup
			//
			((global::Qios.DevSuite.Components.QGroupPartConfiguration)(this.gapGroup.Configuration)).Direction = ((global::Qios.DevSuite.Components.QPartDirection)(1));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.gapGroup.Configuration)).MinimumSize = new global::System.Drawing.Size(6, 6);
			this.gapGroup.Items.Add(this.manualNestItem);
			this.gapGroup.Items.Add(this.optionsGroup);
			//
			// manualNestItem
			//
			((global::Qios.DevSuite.Components.QGroupPartConfiguration)(this.manualNestItem.Configuration)).Direction = ((global::Qios.DevSuite.Components.QPartDirection)(1));
			this.manualNestItem.Configuration.IconConfiguration.IconSize = new global::System.Drawing.Size(24, 24);
			this.manualNestItem.HotkeyText = "Y";
			this.manualNestItem.IconResourceName = "ToolShop.Resources.Ribbon.AddSeg.png";
			this.manualNestItem.Title = "Load Run";
			this.manualNestItem.ToolTipText = "Load Run";
			this.manualNestItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnManualNestRibbonClick);
			//
			// optionsGroup
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.optionsGroup.Configuration)).MinimumSize = new global::System.Drawing.Size(6, 6);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.optionsGroup.Configuration)).StretchHorizontal = true;
			this.optionsGroup.Items.Add(this.gapLabel);
			this.optionsGroup.Items.Add(this.ribbonInputBox);
			//
			// gapLabel
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.gapLabel.Configuration)).AlignmentVertical = ((global::Qios.DevSuite.Components.QPartAlignment)(1));
			this.gapLabel.Title = "Part #";
			//
			// ribbonInputBox
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.ribbonInputBox.Configuration.ControlConfiguration)).StretchHorizontal = true;
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.ribbonInputBox.Configuration)).Padding = new global::Qios.DevSuite.Components.QPadding(2, 0, 0, 2);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.ribbonInputBox.Configuration)).StretchHorizontal = true;
			this.ribbonInputBox.ControlSize = new global::System.Drawing.Size(30, 21);
			this.ribbonInputBox.Enabled = false;
			this.ribbonInputBox.HotkeyText = "I";
			this.ribbonInputBox.Title = "Qty";
			this.ribbonInputBox.ToolTipText = "Qty of this part bumped";
			this.ribbonInputBox.InputBox.Enabled = false;
			this.ribbonInputBox.InputBox.Location = new global::System.Drawing.Point(83, 54);
			this.ribbonInputBox.InputBox.Name = "";
			this.ribbonInputBox.InputBox.Size = new global::System.Drawing.Size(49, 21);
			this.ribbonInputBox.InputBox.TabIndex = 0;
			this.ribbonInputBox.InputBox.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.OnGapKeyDown);
			this.ribbonInputBox.InputBox.Leave += new global::System.EventHandler(this.OnGapEnter);
			this.ribbonInputBox.InputBox.Validating += new global::System.ComponentModel.CancelEventHandler(this.ValidateGapInput);
			this.ribbonInputBox.InputBox.Validated += new global::System.EventHandler(this.OnGapInputChanged);
			//
			// sheetGroup
			//
			((global::Qios.DevSuite.Components.QGroupPartConfiguration)(this.sheetGroup.Configuration)).Direction = ((global::Qios.DevSuite.Components.QPartDirection)(1));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.sheetGroup.Configuration)).MinimumSize = new global::System.Drawing.Size(6, 6);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.sheetGroup.Configuration)).StretchVertical = true;
			this.sheetGroup.Items.Add(this.optionsBar);
			this.sheetGroup.Items.Add(this.actionBar);
			//
			// optionsBar
			//
			this.optionsBar.Items.Add(this.rotateItem);
			this.optionsBar.Items.Add(this.copyItem);
			//
			// rotateItem
			//
			this.rotateItem.Configuration.IconConfiguration.IconSize = new global::System.Drawing.Size(24, 24);
			this.rotateItem.ContentType = ((global::Qios.DevSuite.Components.QCompositeMenuItemContentType)(1));
			this.rotateItem.HotkeyText = "A";
			this.rotateItem.IconResourceName = "ToolShop.Resources.Ribbon.RemoveSeg.png";
			this.rotateItem.ItemName = "tile";
			this.rotateItem.Title = "Accept";
			this.rotateItem.ToolTipText = "Accept";
			this.rotateItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnNestLeftRibbonClick);
			//
			// copyItem
			//
			this.copyItem.Configuration.IconConfiguration.IconSize = new global::System.Drawing.Size(24, 24);
			this.copyItem.ContentType = ((global::Qios.DevSuite.Components.QCompositeMenuItemContentType)(1));
			this.copyItem.HotkeyText = "R";
			this.copyItem.IconResourceName = "ToolShop.Resources.Ribbon.2DFlipping.png";
			this.copyItem.Title = "Reject";
			this.copyItem.ToolTipText = "Reject";
			this.copyItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnNestRightRibbonClick);
			//
			// actionBar
			//
			this.actionBar.Items.Add(this.padlockItem);
			this.actionBar.Items.Add(this.undoItem);
			//
			// padlockItem
			//
			this.padlockItem.Configuration.IconConfiguration.IconSize = new global::System.Drawing.Size(24, 24);
			this.padlockItem.ContentType = ((global::Qios.DevSuite.Components.QCompositeMenuItemContentType)(1));
			this.padlockItem.HotkeyText = "Z";
			this.padlockItem.IconResourceName = "ToolShop.Resources.Ribbon.left_skewing.png";
			this.padlockItem.Title = "Undo";
			this.padlockItem.ToolTipText = "Undo";
			this.padlockItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnNestDownRibbonClick);
			//
			// undoItem
			//
			this.undoItem.Configuration.IconConfiguration.IconSize = new global::System.Drawing.Size(24, 24);
			this.undoItem.ContentType = ((global::Qios.DevSuite.Components.QCompositeMenuItemContentType)(1));
			this.undoItem.HotkeyText = "U";
			this.undoItem.IconResourceName = "ToolShop.Resources.Ribbon.right_skewing.png";
			this.undoItem.Title = "Redo";
			this.undoItem.ToolTipText = "Redo";
			this.undoItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnNestUpRibbonClick);
			//
			// railCutItem
			//
			((global::Qios.DevSuite.Components.QGroupPartConfiguration)(this.railCutItem.Configuration)).Direction = ((global::Qios.DevSuite.Components.QPartDirection)(1));
			this.railCutItem.Configuration.IconConfiguration.IconSize = new global::System.Drawing.Size(32, 32);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.railCutItem.Configuration.TitleConfiguration)).ContentAlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(1));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.railCutItem.Configuration.TitleConfiguration)).MaximumSize = new global::System.Drawing.Size(55, 0);
			this.railCutItem.Configuration.TitleConfiguration.WrapText = true;
			this.railCutItem.HotkeyText = "C";
			this.railCutItem.IconResourceName = "ToolShop.Resources.Ribbon.RemoveSeg.png";
			this.railCutItem.Title = "Cancel";
			this.railCutItem.ToolTipText = "Cancel";
			this.railCutItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.HandleCompositeEvent);
			//
			// viewPage
			//
			this.viewPage.ButtonOrder = 0;
			this.viewPage.HotkeyText = "R";
			this.viewPage.Items.Add(this.viewPanel);
			this.viewPage.Location = new global::System.Drawing.Point(2, 31);
			this.viewPage.ManualSortIndex = 10;
			this.viewPage.Name = "ribbonPage1";
			this.viewPage.PersistGuid = new global::System.Guid("1a4e44fe-8d74-4ab3-aa3f-9a1edea62c63");
			this.viewPage.Size = new global::System.Drawing.Size(528, 99);
			this.viewPage.Text = "Edit";
			//
			// viewPanel
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.viewPanel.Configuration.CaptionConfiguration.ShowDialogConfiguration)).Visible = ((global::Qios.DevSuite.Components.QTristateBool)(1));
			this.viewPanel.Icon = ((global::System.Drawing.Icon)(resources.GetObject("ribbonPanel2.Icon")));
			this.viewPanel.IconResourceName = "ToolShop.Resources.Ribbon.arrangefolder_have.png";
			this.viewPanel.Items.Add(this.zoomGroup);
			this.viewPanel.ManualSortIndex = 5;
			this.viewPanel.Title = "Edit";
			//
			// zoomGroup
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.zoomGroup.Configuration)).AlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(1));
			((global::Qios.DevSuite.Components.QGroupPartConfiguration)(this.zoomGroup.Configuration)).Direction = ((global::Qios.DevSuite.Components.QPartDirection)(1));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.zoomGroup.Configuration)).MinimumSize = new global::System.Drawing.Size(6, 6);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.zoomGroup.Configuration)).StretchVertical = true;
			this.zoomGroup.Items.Add(this.zoomBar);
			this.zoomGroup.Items.Add(this.layoutBar);
			this.zoomGroup.Items.Add(this.alignBar);
			//
			// zoomBar
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.zoomBar.Configuration)).AlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(1));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.zoomBar.Configuration)).StretchHorizontal = true;
			this.zoomBar.Items.Add(this.upItem);
			this.zoomBar.Items.Add(this.leftItem);
			this.zoomBar.Items.Add(this.fitItem);
			//
			// upItem
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.upItem.Configuration)).Margin = new global::Qios.DevSuite.Components.QMargin(0, 0, 0, 0);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.upItem.Configuration)).MinimumSize = new global::System.Drawing.Size(22, 22);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.upItem.Configuration)).Padding = new global::Qios.DevSuite.Components.QPadding(4, 3, 3, 4);
			this.upItem.ContentType = ((global::Qios.DevSuite.Components.QCompositeMenuItemContentType)(1));
			this.upItem.HotkeyText = "A";
			this.upItem.IconResourceName = "ToolShop.Resources.Icons.anylocation_img_";
			this.upItem.ItemName = "anywhere";
			this.upItem.Title = "anywhere";
			this.upItem.ToolTipText = "Allow part to be anywhere";
			this.upItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnRibbonCommand);
			//
			// leftItem
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.leftItem.Configuration)).AlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(1));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.leftItem.Configuration.IconConfiguration)).ContentAlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(1));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.leftItem.Configuration)).Margin = new global::Qios.DevSuite.Components.QMargin(0, 0, 0, 0);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.leftItem.Configuration)).MinimumSize = new global::System.Drawing.Size(22, 22);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.leftItem.Configuration)).Padding = new global::Qios.DevSuite.Components.QPadding(4, 3, 3, 4);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.leftItem.Configuration.ShortcutConfiguration)).ContentAlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(1));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.leftItem.Configuration.TitleConfiguration)).ContentAlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(1));
			this.leftItem.ContentType = ((global::Qios.DevSuite.Components.QCompositeMenuItemContentType)(1));
			this.leftItem.HotkeyText = "O";
			this.leftItem.IconResourceName = "ToolShop.Resources.Icons.rotate_img_";
			this.leftItem.ItemName = "rotation";
			this.leftItem.Title = "rotation";
			this.leftItem.ToolTipText = "Allow part to be rotated at any angle";
			this.leftItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnRibbonCommand);
			//
			// fitItem
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.fitItem.Configuration)).AlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(2));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.fitItem.Configuration.IconConfiguration)).AlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(2));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.fitItem.Configuration.IconConfiguration)).ContentAlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(2));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.fitItem.Configuration)).Margin = new global::Qios.DevSuite.Components.QMargin(0, 0, 0, 0);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.fitItem.Configuration)).MinimumSize = new global::System.Drawing.Size(22, 22);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.fitItem.Configuration)).Padding = new global::Qios.DevSuite.Components.QPadding(4, 3, 3, 4);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.fitItem.Configuration.ShortcutConfiguration)).AlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(2));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.fitItem.Configuration.ShortcutConfiguration)).ContentAlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(2));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.fitItem.Configuration.TitleConfiguration)).AlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(2));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.fitItem.Configuration.TitleConfiguration)).ContentAlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(2));
			this.fitItem.ContentType = ((global::Qios.DevSuite.Components.QCompositeMenuItemContentType)(1));
			this.fitItem.HotkeyText = "Q";
			this.fitItem.IconResourceName = "ToolShop.Resources.Ribbon.piecemove.png";
			this.fitItem.ItemName = "movement";
			this.fitItem.Title = "movement";
			this.fitItem.ToolTipText = "Allow operator to move part";
			this.fitItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnRibbonCommand);
			//
			// layoutBar
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.layoutBar.Configuration)).AlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(1));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.layoutBar.Configuration)).StretchHorizontal = true;
			this.layoutBar.Items.Add(this.rotateLeftItem);
			this.layoutBar.Items.Add(this.firstCommandItem);
			//
			// rotateLeftItem
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.rotateLeftItem.Configuration)).Margin = new global::Qios.DevSuite.Components.QMargin(0, 0, 0, 0);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.rotateLeftItem.Configuration)).MinimumSize = new global::System.Drawing.Size(22, 22);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.rotateLeftItem.Configuration)).Padding = new global::Qios.DevSuite.Components.QPadding(4, 3, 3, 4);
			this.rotateLeftItem.ContentType = ((global::Qios.DevSuite.Components.QCompositeMenuItemContentType)(1));
			this.rotateLeftItem.HotkeyText = "M";
			this.rotateLeftItem.IconResourceName = "ToolShop.Resources.Icons.lwbasis_img";
			this.rotateLeftItem.ItemName = "axis";
			this.rotateLeftItem.Title = "axis";
			this.rotateLeftItem.ToolTipText = "Allow move only along X or Y axis";
			this.rotateLeftItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnRibbonCommand);
			//
			// firstCommandItem
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.firstCommandItem.Configuration)).AlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(2));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.firstCommandItem.Configuration)).Margin = new global::Qios.DevSuite.Components.QMargin(0, 0, 0, 0);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.firstCommandItem.Configuration)).MinimumSize = new global::System.Drawing.Size(22, 22);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.firstCommandItem.Configuration)).Padding = new global::Qios.DevSuite.Components.QPadding(4, 3, 3, 4);
			this.firstCommandItem.ContentType = ((global::Qios.DevSuite.Components.QCompositeMenuItemContentType)(1));
			this.firstCommandItem.HotkeyText = "F";
			this.firstCommandItem.IconResourceName = "ToolShop.Resources.Icons.flip_img";
			this.firstCommandItem.ItemName = "flip";
			this.firstCommandItem.Title = "flip";
			this.firstCommandItem.ToolTipText = "Allow part to flip up/down";
			this.firstCommandItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnRibbonCommand);
			//
			// alignBar
			//
			this.alignBar.Items.Add(this.alignLeftItem);
			this.alignBar.Items.Add(this.alignTopItem);
			this.alignBar.Items.Add(this.alignCenterItem);
			//
			// alignLeftItem
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.alignLeftItem.Configuration)).Margin = new global::Qios.DevSuite.Components.QMargin(0, 0, 0, 0);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.alignLeftItem.Configuration)).MinimumSize = new global::System.Drawing.Size(22, 22);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.alignLeftItem.Configuration)).Padding = new global::Qios.DevSuite.Components.QPadding(4, 3, 3, 4);
			this.alignLeftItem.ContentType = ((global::Qios.DevSuite.Components.QCompositeMenuItemContentType)(1));
			this.alignLeftItem.HotkeyText = "S";
			this.alignLeftItem.IconResourceName = "ToolShop.Resources.Ribbon.left.png";
			this.alignLeftItem.ItemName = "prev";
			this.alignLeftItem.Title = "prev";
			this.alignLeftItem.ToolTipText = "Previous Part";
			this.alignLeftItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnRibbonCommand);
			//
			// alignTopItem
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.alignTopItem.Configuration)).AlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(1));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.alignTopItem.Configuration)).Margin = new global::Qios.DevSuite.Components.QMargin(0, 0, 0, 0);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.alignTopItem.Configuration)).MinimumSize = new global::System.Drawing.Size(22, 22);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.alignTopItem.Configuration)).Padding = new global::Qios.DevSuite.Components.QPadding(4, 3, 3, 4);
			this.alignTopItem.ContentType = ((global::Qios.DevSuite.Components.QCompositeMenuItemContentType)(1));
			this.alignTopItem.HotkeyText = "D";
			this.alignTopItem.IconResourceName = "ToolShop.Resources.Ribbon.right.png";
			this.alignTopItem.ItemName = "next";
			this.alignTopItem.Title = "next";
			this.alignTopItem.ToolTipText = "Next Part";
			this.alignTopItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnRibbonCommand);
			//
			// alignCenterItem
			//
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.alignCenterItem.Configuration)).AlignmentHorizontal = ((global::Qios.DevSuite.Components.QPartAlignment)(2));
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.alignCenterItem.Configuration)).Margin = new global::Qios.DevSuite.Components.QMargin(0, 0, 0, 0);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.alignCenterItem.Configuration)).MinimumSize = new global::System.Drawing.Size(22, 22);
			((global::Qios.DevSuite.Components.QContentPartConfiguration)(this.alignCenterItem.Configuration)).Padding = new global::Qios.DevSuite.Components.QPadding(4, 3, 3, 4);
			this.alignCenterItem.ContentType = ((global::Qios.DevSuite.Components.QCompositeMenuItemContentType)(1));
			this.alignCenterItem.HotkeyText = "E";
			this.alignCenterItem.IconResourceName = "ToolShop.Resources.Ribbon.RemoveSeg.png";
			this.alignCenterItem.ItemName = "del";
			this.alignCenterItem.Title = "del";
			this.alignCenterItem.ToolTipText = "Delete from run";
			this.alignCenterItem.ItemActivated += new global::Qios.DevSuite.Components.QCompositeEventHandler(this.OnRibbonCommand);
			//
			// FormNesting
			//
			this.AutoScaleBaseSize = new global::System.Drawing.Size(5, 13);
			this.ClientSize = new global::System.Drawing.Size(759, 365);
			this.Controls.Add(this.ribbon);
			this.Controls.Add(this.nestingToolStrip);
			this.Controls.Add(this.mainToolStrip);
			this.Controls.Add(this.menuStrip);
			this.Enabled = false;
			this.Location = new global::System.Drawing.Point(10000, 10000);
			this.MainMenuStrip = this.menuStrip;
			this.Name = "FormNesting";
			this.StartPosition = global::System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Start";
			this.Load += new global::System.EventHandler(this.OnFormLoad);
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
			this.mainToolStrip.ResumeLayout(false);
			this.mainToolStrip.PerformLayout();
			this.nestingToolStrip.ResumeLayout(false);
			this.nestingToolStrip.PerformLayout();
			((global::System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((global::System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
			this.ribbon.ResumeLayout(false);
			((global::System.ComponentModel.ISupportInitialize)(this.homePage)).EndInit();
			((global::System.ComponentModel.ISupportInitialize)(this.viewPage)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}




		#region GEN
		private global::System.ComponentModel.IContainer components = null;
		private global::System.Windows.Forms.MenuStrip menuStrip;
		private global::System.Windows.Forms.ToolStripMenuItem fileMenuItem;
		private global::System.Windows.Forms.ToolStripSeparator toolbarSeparator;
		private global::System.Windows.Forms.ToolStripMenuItem nestMenuItem;
		private global::System.Windows.Forms.ToolStripMenuItem manualNestMenuItem;
		private global::System.Windows.Forms.ToolStrip mainToolStrip;
		private global::System.Windows.Forms.ToolStripButton openButton;
		private global::System.Windows.Forms.ToolStripButton manualNestButton;
		private global::System.Windows.Forms.ToolStripTextBox fallbackInputBox;
		private global::System.Windows.Forms.ToolStripButton leftButton;
		private global::System.Windows.Forms.ToolStripButton rightButton;
		private global::System.Windows.Forms.ToolStripButton copyButton;
		private global::System.Windows.Forms.ToolStripButton downButton;
		private global::System.Windows.Forms.ToolStripButton railCutToolButton;
		
		private global::System.Windows.Forms.ToolStrip nestingToolStrip;
		private global::System.Windows.Forms.ToolStripButton nestButton;

		private global::System.Windows.Forms.ErrorProvider errorProvider;
		private global::Qios.DevSuite.Components.Ribbon.QRibbon ribbon;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonPage homePage;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonPanel nestingPanel;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem nestingItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonSeparator firstSeparator;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItemGroup gapGroup;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem manualNestItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItemGroup optionsGroup;
		private global::Qios.DevSuite.Components.QCompositeText gapLabel;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonInputBoxItem ribbonInputBox;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonSeparator secondSeparator;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItemGroup sheetGroup;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItemBar optionsBar;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem rotateItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem copyItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItemBar actionBar;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem padlockItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem undoItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonSeparator thirdSeparator;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem railCutItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonPage viewPage;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonPanel viewPanel;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItemGroup zoomGroup;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItemBar zoomBar;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem upItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem leftItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem fitItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItemBar layoutBar;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem rotateLeftItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem firstCommandItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItemBar alignBar;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem alignLeftItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem alignTopItem;
		private global::Qios.DevSuite.Components.Ribbon.QRibbonItem alignCenterItem;
		#endregion
	}
}
