namespace CylaRen
{
	partial class DynGeneralSettings
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.PreviousDifferentButton = new System.Windows.Forms.Button();
			this.NextDifferentButton = new System.Windows.Forms.Button();
			this.StepForwardButton = new System.Windows.Forms.Button();
			this.LastObjectButton = new System.Windows.Forms.Button();
			this.StepBackButton = new System.Windows.Forms.Button();
			this.FirstObjectButton = new System.Windows.Forms.Button();
			this.StepBackFarButton = new System.Windows.Forms.Button();
			this.StepForwardFarButton = new System.Windows.Forms.Button();
			this.NewObjectButton = new System.Windows.Forms.Button();
			this.DeleteButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.ShowObjectButton = new System.Windows.Forms.Button();
			this.EditButton = new System.Windows.Forms.Button();
			this.SpareButton = new System.Windows.Forms.Button();
			this.NextTypeButton = new System.Windows.Forms.Button();
			this.PreviousTypeButton = new System.Windows.Forms.Button();
			this.NavigationPanel = new System.Windows.Forms.Panel();
			this.ObjectPanel = new System.Windows.Forms.Panel();
			this.ObjectInfoLabel = new System.Windows.Forms.Label();
			this.FilteredIndexLabel = new System.Windows.Forms.Label();
			this.SettingsTypeCombo = new ArtControlLibrary.SeparatorComboBox();
			this.SettingsGrid = new ArtTouch.PropertyGridTouch();
			this.MoveCheckTimer = new System.Windows.Forms.Timer(this.components);
			this.NavigationPanel.SuspendLayout();
			this.ObjectPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// PreviousDifferentButton
			// 
			this.PreviousDifferentButton.Location = new System.Drawing.Point(252, 3);
			this.PreviousDifferentButton.Name = "PreviousDifferentButton";
			this.PreviousDifferentButton.Size = new System.Drawing.Size(57, 39);
			this.PreviousDifferentButton.TabIndex = 2;
			this.PreviousDifferentButton.Text = "> to <";
			this.PreviousDifferentButton.UseVisualStyleBackColor = true;
			this.PreviousDifferentButton.Click += new System.EventHandler(this.NextObjectButtonClick);
			// 
			// NextDifferentButton
			// 
			this.NextDifferentButton.Location = new System.Drawing.Point(188, 3);
			this.NextDifferentButton.Name = "NextDifferentButton";
			this.NextDifferentButton.Size = new System.Drawing.Size(57, 39);
			this.NextDifferentButton.TabIndex = 2;
			this.NextDifferentButton.Text = "< to >";
			this.NextDifferentButton.UseVisualStyleBackColor = true;
			this.NextDifferentButton.Click += new System.EventHandler(this.NextObjectButtonClick);
			// 
			// StepForwardButton
			// 
			this.StepForwardButton.Location = new System.Drawing.Point(314, 3);
			this.StepForwardButton.Name = "StepForwardButton";
			this.StepForwardButton.Size = new System.Drawing.Size(57, 39);
			this.StepForwardButton.TabIndex = 2;
			this.StepForwardButton.Text = "+1";
			this.StepForwardButton.UseVisualStyleBackColor = true;
			this.StepForwardButton.Click += new System.EventHandler(this.NextObjectButtonClick);
			// 
			// LastObjectButton
			// 
			this.LastObjectButton.Location = new System.Drawing.Point(440, 3);
			this.LastObjectButton.Name = "LastObjectButton";
			this.LastObjectButton.Size = new System.Drawing.Size(57, 39);
			this.LastObjectButton.TabIndex = 2;
			this.LastObjectButton.Text = "> to >";
			this.LastObjectButton.UseVisualStyleBackColor = true;
			this.LastObjectButton.Click += new System.EventHandler(this.NextObjectButtonClick);
			// 
			// StepBackButton
			// 
			this.StepBackButton.Location = new System.Drawing.Point(126, 3);
			this.StepBackButton.Name = "StepBackButton";
			this.StepBackButton.Size = new System.Drawing.Size(57, 39);
			this.StepBackButton.TabIndex = 2;
			this.StepBackButton.Text = "-1";
			this.StepBackButton.UseVisualStyleBackColor = true;
			this.StepBackButton.Click += new System.EventHandler(this.NextObjectButtonClick);
			// 
			// FirstObjectButton
			// 
			this.FirstObjectButton.Location = new System.Drawing.Point(0, 3);
			this.FirstObjectButton.Name = "FirstObjectButton";
			this.FirstObjectButton.Size = new System.Drawing.Size(57, 39);
			this.FirstObjectButton.TabIndex = 2;
			this.FirstObjectButton.Text = "< to <";
			this.FirstObjectButton.UseVisualStyleBackColor = true;
			this.FirstObjectButton.Click += new System.EventHandler(this.NextObjectButtonClick);
			// 
			// StepBackFarButton
			// 
			this.StepBackFarButton.Location = new System.Drawing.Point(62, 3);
			this.StepBackFarButton.Name = "StepBackFarButton";
			this.StepBackFarButton.Size = new System.Drawing.Size(57, 39);
			this.StepBackFarButton.TabIndex = 2;
			this.StepBackFarButton.Text = "-10";
			this.StepBackFarButton.UseVisualStyleBackColor = true;
			this.StepBackFarButton.Click += new System.EventHandler(this.NextObjectButtonClick);
			// 
			// StepForwardFarButton
			// 
			this.StepForwardFarButton.Location = new System.Drawing.Point(378, 3);
			this.StepForwardFarButton.Name = "StepForwardFarButton";
			this.StepForwardFarButton.Size = new System.Drawing.Size(57, 39);
			this.StepForwardFarButton.TabIndex = 2;
			this.StepForwardFarButton.Text = "+10";
			this.StepForwardFarButton.UseVisualStyleBackColor = true;
			this.StepForwardFarButton.Click += new System.EventHandler(this.NextObjectButtonClick);
			// 
			// NewObjectButton
			// 
			this.NewObjectButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.NewObjectButton.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.NewObjectButton.Location = new System.Drawing.Point(0, 0);
			this.NewObjectButton.Name = "NewObjectButton";
			this.NewObjectButton.Size = new System.Drawing.Size(128, 33);
			this.NewObjectButton.TabIndex = 3;
			this.NewObjectButton.Text = "New";
			this.NewObjectButton.UseVisualStyleBackColor = true;
			this.NewObjectButton.Paint += new System.Windows.Forms.PaintEventHandler(this.Horizontal_Paint);
			this.NewObjectButton.Click += new System.EventHandler(this.NewObjectButtonClick);
			// 
			// DeleteButton
			// 
			this.DeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.DeleteButton.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DeleteButton.Location = new System.Drawing.Point(0, 39);
			this.DeleteButton.Name = "DeleteButton";
			this.DeleteButton.Size = new System.Drawing.Size(128, 33);
			this.DeleteButton.TabIndex = 3;
			this.DeleteButton.Text = "Delete";
			this.DeleteButton.UseVisualStyleBackColor = true;
			this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
			// 
			// CloseButton
			// 
			this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CloseButton.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CloseButton.Location = new System.Drawing.Point(522, 398);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(128, 33);
			this.CloseButton.TabIndex = 3;
			this.CloseButton.Text = "Close";
			this.CloseButton.UseVisualStyleBackColor = true;
			this.CloseButton.Click += new System.EventHandler(this.CloseButtonClick);
			// 
			// ShowObjectButton
			// 
			this.ShowObjectButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.ShowObjectButton.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ShowObjectButton.Location = new System.Drawing.Point(0, 100);
			this.ShowObjectButton.Margin = new System.Windows.Forms.Padding(3, 25, 3, 3);
			this.ShowObjectButton.Name = "ShowObjectButton";
			this.ShowObjectButton.Size = new System.Drawing.Size(128, 33);
			this.ShowObjectButton.TabIndex = 3;
			this.ShowObjectButton.Text = "Show Object";
			this.ShowObjectButton.UseVisualStyleBackColor = true;
			this.ShowObjectButton.Click += new System.EventHandler(this.ShowObjectButton_Click);
			// 
			// EditButton
			// 
			this.EditButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.EditButton.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.EditButton.Location = new System.Drawing.Point(0, 139);
			this.EditButton.Name = "EditButton";
			this.EditButton.Size = new System.Drawing.Size(128, 33);
			this.EditButton.TabIndex = 3;
			this.EditButton.Text = "Apply";
			this.EditButton.UseVisualStyleBackColor = true;
			this.EditButton.Click += new System.EventHandler(this.EditButton_Click);
			// 
			// SpareButton
			// 
			this.SpareButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.SpareButton.Enabled = false;
			this.SpareButton.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.SpareButton.Location = new System.Drawing.Point(522, 292);
			this.SpareButton.Margin = new System.Windows.Forms.Padding(3, 25, 3, 3);
			this.SpareButton.Name = "SpareButton";
			this.SpareButton.Size = new System.Drawing.Size(128, 33);
			this.SpareButton.TabIndex = 3;
			this.SpareButton.Text = "Spare";
			this.SpareButton.UseVisualStyleBackColor = true;
			// 
			// NextTypeButton
			// 
			this.NextTypeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.NextTypeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.NextTypeButton.Location = new System.Drawing.Point(589, 10);
			this.NextTypeButton.Name = "NextTypeButton";
			this.NextTypeButton.Size = new System.Drawing.Size(61, 33);
			this.NextTypeButton.TabIndex = 5;
			this.NextTypeButton.Text = ">";
			this.NextTypeButton.UseVisualStyleBackColor = true;
			this.NextTypeButton.Click += new System.EventHandler(this.HorizontalButtonNavClick);
			// 
			// PreviousTypeButton
			// 
			this.PreviousTypeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PreviousTypeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PreviousTypeButton.Location = new System.Drawing.Point(522, 10);
			this.PreviousTypeButton.Name = "PreviousTypeButton";
			this.PreviousTypeButton.Size = new System.Drawing.Size(61, 33);
			this.PreviousTypeButton.TabIndex = 4;
			this.PreviousTypeButton.Text = "<";
			this.PreviousTypeButton.UseVisualStyleBackColor = true;
			this.PreviousTypeButton.Click += new System.EventHandler(this.HorizontalButtonNavClick);
			// 
			// NavigationPanel
			// 
			this.NavigationPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.NavigationPanel.Controls.Add(this.FirstObjectButton);
			this.NavigationPanel.Controls.Add(this.PreviousDifferentButton);
			this.NavigationPanel.Controls.Add(this.StepForwardButton);
			this.NavigationPanel.Controls.Add(this.StepBackButton);
			this.NavigationPanel.Controls.Add(this.StepBackFarButton);
			this.NavigationPanel.Controls.Add(this.StepForwardFarButton);
			this.NavigationPanel.Controls.Add(this.LastObjectButton);
			this.NavigationPanel.Controls.Add(this.NextDifferentButton);
			this.NavigationPanel.Location = new System.Drawing.Point(12, 434);
			this.NavigationPanel.Name = "NavigationPanel";
			this.NavigationPanel.Size = new System.Drawing.Size(498, 49);
			this.NavigationPanel.TabIndex = 6;
			// 
			// ObjectPanel
			// 
			this.ObjectPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ObjectPanel.Controls.Add(this.ObjectInfoLabel);
			this.ObjectPanel.Controls.Add(this.NewObjectButton);
			this.ObjectPanel.Controls.Add(this.DeleteButton);
			this.ObjectPanel.Controls.Add(this.ShowObjectButton);
			this.ObjectPanel.Controls.Add(this.EditButton);
			this.ObjectPanel.Location = new System.Drawing.Point(522, 91);
			this.ObjectPanel.Name = "ObjectPanel";
			this.ObjectPanel.Size = new System.Drawing.Size(128, 172);
			this.ObjectPanel.TabIndex = 7;
			// 
			// ObjectInfoLabel
			// 
			this.ObjectInfoLabel.Font = new System.Drawing.Font("Arial", 6F);
			this.ObjectInfoLabel.Location = new System.Drawing.Point(3, 75);
			this.ObjectInfoLabel.Name = "ObjectInfoLabel";
			this.ObjectInfoLabel.Size = new System.Drawing.Size(122, 22);
			this.ObjectInfoLabel.TabIndex = 4;
			this.ObjectInfoLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// FilteredIndexLabel
			// 
			this.FilteredIndexLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.FilteredIndexLabel.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FilteredIndexLabel.Location = new System.Drawing.Point(12, 437);
			this.FilteredIndexLabel.Name = "FilteredIndexLabel";
			this.FilteredIndexLabel.Size = new System.Drawing.Size(638, 46);
			this.FilteredIndexLabel.TabIndex = 8;
			this.FilteredIndexLabel.Text = "No Values";
			this.FilteredIndexLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// SettingsTypeCombo
			// 
			this.SettingsTypeCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.SettingsTypeCombo.AutoAdjustItemHeight = false;
			this.SettingsTypeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.SettingsTypeCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.SettingsTypeCombo.FormattingEnabled = true;
			this.SettingsTypeCombo.Location = new System.Drawing.Point(12, 12);
			this.SettingsTypeCombo.Name = "SettingsTypeCombo";
			this.SettingsTypeCombo.SeparatorColor = System.Drawing.Color.Black;
			this.SettingsTypeCombo.SeparatorMargin = 1;
			this.SettingsTypeCombo.SeparatorStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			this.SettingsTypeCombo.SeparatorWidth = 1;
			this.SettingsTypeCombo.Size = new System.Drawing.Size(498, 31);
			this.SettingsTypeCombo.TabIndex = 1;
			this.SettingsTypeCombo.SelectedIndexChanged += new System.EventHandler(this.DropDown_SelectedIndexChanged);
			// 
			// SettingsGrid
			// 
			this.SettingsGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.SettingsGrid.LargeButtons = true;
			this.SettingsGrid.Location = new System.Drawing.Point(12, 51);
			this.SettingsGrid.Name = "SettingsGrid";
			this.SettingsGrid.Size = new System.Drawing.Size(498, 380);
			this.SettingsGrid.TabIndex = 0;
			this.SettingsGrid.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.SettingsGrid_SelectedGridItemChanged);
			// 
			// MoveCheckTimer
			// 
			this.MoveCheckTimer.Tick += new System.EventHandler(this.MoveCheckTimer_Tick);
			// 
			// DynGeneralSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(662, 492);
			this.Controls.Add(this.NextTypeButton);
			this.Controls.Add(this.PreviousTypeButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.SpareButton);
			this.Controls.Add(this.SettingsTypeCombo);
			this.Controls.Add(this.SettingsGrid);
			this.Controls.Add(this.NavigationPanel);
			this.Controls.Add(this.ObjectPanel);
			this.Controls.Add(this.FilteredIndexLabel);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(678, 461);
			this.Name = "DynGeneralSettings";
			this.ShowIcon = false;
			this.Text = "General Settings";
			this.Load += new System.EventHandler(this.DynGeneralSettings_Load);
			this.SizeChanged += new System.EventHandler(this.DynGeneralSettings_SizeChanged);
			this.Move += new System.EventHandler(this.DynGeneralSettings_Move);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Settings_FormClosing);
			this.NavigationPanel.ResumeLayout(false);
			this.ObjectPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private ArtTouch.PropertyGridTouch SettingsGrid;
		private ArtControlLibrary.SeparatorComboBox SettingsTypeCombo;
		private System.Windows.Forms.Button PreviousDifferentButton;
		private System.Windows.Forms.Button NextDifferentButton;
		private System.Windows.Forms.Button StepForwardButton;
		private System.Windows.Forms.Button LastObjectButton;
		private System.Windows.Forms.Button StepBackButton;
		private System.Windows.Forms.Button FirstObjectButton;
		private System.Windows.Forms.Button StepBackFarButton;
		private System.Windows.Forms.Button StepForwardFarButton;
		private System.Windows.Forms.Button NewObjectButton;
		private System.Windows.Forms.Button DeleteButton;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.Button ShowObjectButton;
		private System.Windows.Forms.Button EditButton;
		private System.Windows.Forms.Button SpareButton;
		private System.Windows.Forms.Button NextTypeButton;
		private System.Windows.Forms.Button PreviousTypeButton;
		private System.Windows.Forms.Panel NavigationPanel;
		private System.Windows.Forms.Panel ObjectPanel;
		private System.Windows.Forms.Label FilteredIndexLabel;
		private System.Windows.Forms.Label ObjectInfoLabel;
		private System.Windows.Forms.Timer MoveCheckTimer;
	}
}
