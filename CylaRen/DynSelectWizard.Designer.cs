using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CylaRen.Properties;

namespace CylaRen
{
    public class DynSelectWizard : System.Windows.Forms.Form
    {
        private FormCylaRen parentForm;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageSize;
        private System.Windows.Forms.TabPage tabPagePosition;
        private System.Windows.Forms.TabPage tabPageDepth;
        private System.Windows.Forms.TabPage tabPageApply;
        private System.Windows.Forms.TabPage tabPageClose;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.TabPage tabPageTools;
        private System.Windows.Forms.GroupBox groupBoxSize;
        private System.Windows.Forms.CheckBox checkBoxSize1;
        private System.Windows.Forms.GroupBox groupBoxSize1;
        private System.Windows.Forms.Label labelSize1Min;
        private System.Windows.Forms.TextBox textBoxSize1Min;
        private System.Windows.Forms.TextBox textBoxSize1Max;
        private System.Windows.Forms.Label labelSize1Max;
        private System.Windows.Forms.GroupBox groupBoxSize3;
        private System.Windows.Forms.TextBox textBoxSize3Max;
        private System.Windows.Forms.Label labelSize3Max;
        private System.Windows.Forms.TextBox textBoxSize3Min;
        private System.Windows.Forms.Label labelSize3Min;
        private System.Windows.Forms.GroupBox groupBoxSize2;
        private System.Windows.Forms.TextBox textBoxSize2Max;
        private System.Windows.Forms.Label labelSize2Max;
        private System.Windows.Forms.TextBox textBoxSize2Min;
        private System.Windows.Forms.Label labelSize2Min;
        private System.Windows.Forms.CheckBox checkBoxSize3;
        private System.Windows.Forms.CheckBox checkBoxSize2;
        private System.Windows.Forms.GroupBox groupBoxPosition;
        private System.Windows.Forms.GroupBox groupBoxReferencePoint;
        private System.Windows.Forms.RadioButton radioButtonTopRight;
        private System.Windows.Forms.RadioButton radioButtonTopCenter;
        private System.Windows.Forms.RadioButton radioButtonTopLeft;
        private System.Windows.Forms.RadioButton radioButtonDefault;
        private System.Windows.Forms.GroupBox groupBoxPositionY;
        private System.Windows.Forms.TextBox textBoxPositionYMax;
        private System.Windows.Forms.Label labelPositionYMax;
        private System.Windows.Forms.TextBox textBoxPositionYMin;
        private System.Windows.Forms.Label labelPositionYMin;
        private System.Windows.Forms.CheckBox checkBoxPositionY;
        private System.Windows.Forms.GroupBox groupBoxPositionX;
        private System.Windows.Forms.TextBox textBoxPositionXMax;
        private System.Windows.Forms.Label labelPositionXMax;
        private System.Windows.Forms.TextBox textBoxPositionXMin;
        private System.Windows.Forms.Label labelPositionXMin;
        private System.Windows.Forms.CheckBox checkBoxPositionX;
        private System.Windows.Forms.RadioButton radioButtonBottomRight;
        private System.Windows.Forms.RadioButton radioButtonBottomCenter;
        private System.Windows.Forms.RadioButton radioButtonBottomLeft;
        private System.Windows.Forms.RadioButton radioButtonMiddleRight;
        private System.Windows.Forms.RadioButton radioButtonMiddleCenter;
        private System.Windows.Forms.RadioButton radioButtonMiddleLeft;
        private System.Windows.Forms.Label labelReferenceFrame;
        private System.Windows.Forms.Label labelReferenceSeparator;
        private System.Windows.Forms.GroupBox groupBoxDepth;
        private System.Windows.Forms.GroupBox groupBoxDepthRange;
        private System.Windows.Forms.TextBox textBoxDepthMax;
        private System.Windows.Forms.Label labelDepthMax;
        private System.Windows.Forms.TextBox textBoxDepthMin;
        private System.Windows.Forms.Label labelDepthMin;
        private System.Windows.Forms.CheckBox checkBoxDepth;
        private System.Windows.Forms.GroupBox groupBoxReferencePointAlt;
        private System.Windows.Forms.Label labelReferenceSeparatorAlt;
        private System.Windows.Forms.CheckBox checkBoxBottomRightAlt;
        private System.Windows.Forms.CheckBox checkBoxBottomCenterAlt;
        private System.Windows.Forms.CheckBox checkBoxBottomLeftAlt;
        private System.Windows.Forms.CheckBox checkBoxMiddleRightAlt;
        private System.Windows.Forms.CheckBox checkBoxMiddleCenterAlt;
        private System.Windows.Forms.CheckBox checkBoxMiddleLeftAlt;
        private System.Windows.Forms.CheckBox checkBoxTopRightAlt;
        private System.Windows.Forms.CheckBox checkBoxTopCenterAlt;
        private System.Windows.Forms.CheckBox checkBoxTopLeftAlt;
        private System.Windows.Forms.CheckBox checkBoxDefaultAlt;
        private System.Windows.Forms.Label labelReferenceFrameAlt;
        private System.Windows.Forms.GroupBox groupBoxPositionYAlt;
        private System.Windows.Forms.TextBox textBoxPositionYMaxAlt;
        private System.Windows.Forms.Label labelPositionYMaxAlt;
        private System.Windows.Forms.TextBox textBoxPositionYMinAlt;
        private System.Windows.Forms.Label labelPositionYMinAlt;
        private System.Windows.Forms.RadioButton radioButtonPositionYAlt;
        private System.Windows.Forms.GroupBox groupBoxPositionXAlt;
        private System.Windows.Forms.TextBox textBoxPositionXMaxAlt;
        private System.Windows.Forms.Label labelPositionXMaxAlt;
        private System.Windows.Forms.TextBox textBoxPositionXMinAlt;
        private System.Windows.Forms.Label labelPositionXMinAlt;
        private System.Windows.Forms.RadioButton radioButtonPositionXAlt;
        private ArtControlLibrary.ToolStripButtonEx buttonTools;
        private ArtControlLibrary.ToolStripButtonEx buttonSize;
        private ArtControlLibrary.ToolStripButtonEx buttonPosition;
        private ArtControlLibrary.ToolStripButtonEx buttonDepth;
        private ArtControlLibrary.ToolStripButtonEx buttonApply;
        private ArtControlLibrary.ToolStripButtonEx buttonClose;
        private System.Windows.Forms.GroupBox groupBoxTools;
        private System.Windows.Forms.CheckBox checkBoxTools;
        private System.Windows.Forms.DataGridView dataGridViewTools;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnToolNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnToolName;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnToolType;

        public DynSelectWizard(FormCylaRen Parent)
        {
            this.InitializeComponent();
            this.parentForm = Parent;
        }

        private void DynSelectWizard_Load(object sender, EventArgs e)
        {
            this.tabControl.Region = new Region(new RectangleF(this.tabPageTools.Left, this.tabPageTools.Top, this.tabPageTools.Width, this.tabPageTools.Height));
            this.tabPageTools.Top = this.toolStrip.Bottom;
            this.tabPageTools.Left = 0;
            this.tabPageTools.Width = this.Width;
            this.tabPageTools.Height = this.Height - this.toolStrip.Bottom;
            this.labelReferenceFrame.Left = this.radioButtonTopLeft.Left + this.radioButtonTopLeft.Width / 2;
            this.labelReferenceFrame.Top = this.radioButtonTopLeft.Top + this.radioButtonTopLeft.Width / 2;
            this.labelReferenceFrame.Height = this.radioButtonBottomRight.Top + this.radioButtonBottomRight.Width / 2 - this.labelReferenceFrame.Top;
            this.labelReferenceFrame.Width = this.radioButtonBottomRight.Left + this.radioButtonBottomRight.Width / 2 - this.labelReferenceFrame.Left;
            List<int> toolNumbersInEntitites = DataTools.Methods.GetToolNumbersInEntitites(new List<ArtDataSet.Entity>(FormCylaRen.I.dataSet.EntitiesOnSheetNumber(SettingsData.Globals.WorkSheet)));
            IDictionary<int, SettingsData.Toolpathing.ToolChangerType> toolChanger = SettingsData.Toolpathing.ToolChangerType.GetToolChanger();
            foreach (int toolNumber in toolNumbersInEntitites)
            {
                if (!toolChanger.ContainsKey(toolNumber))
                    continue;
                CylaRen.Tools.Tool tool = ToolLibrary.I.GetTool(toolChanger[toolNumber].ToolName, SettingsData.Globals.WorkSheetThickness, SettingsData.Globals.CurrentMaterial.Name);
                string toolType = tool == null ? string.Empty : tool.Type.ToString();
                string[] items = new string[3]
                {
                    toolNumber.ToString(),
                    toolChanger[toolNumber].ToolName,
                    toolType
                };
                this.dataGridViewTools.Rows.Add((object[])items);
            }
            this.dataGridViewTools.AllowUserToAddRows = false;
            this.dataGridViewTools.AllowUserToDeleteRows = false;
            this.dataGridViewTools.AllowUserToResizeRows = false;
            this.dataGridViewTools.Columns[0].Width = 60;
            this.dataGridViewTools.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            FormCylaRen.EnableTouchKeyboard(this.Controls);
        }

        public void UncheckMenu()
        {
            foreach (ToolStripItem item in this.toolStrip.Items)
            {
                ToolStripButton button = item as ToolStripButton;
                if (button != null)
                    button.Checked = false;
            }
        }

        private void tabPageSize_Click(object sender, EventArgs e)
        {
        }

        private void buttonTools_Click(object sender, EventArgs e)
        {
            this.tabControl.SelectedTab = this.tabPageTools;
        }

        private void buttonSize_Click(object sender, EventArgs e)
        {
            this.tabControl.SelectedTab = this.tabPageSize;
        }

        private void buttonDepth_Click(object sender, EventArgs e)
        {
            this.tabControl.SelectedTab = this.tabPageDepth;
        }

        private void toolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        private void checkBoxDepth_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void dataGridViewTools_SelectionChanged(object sender, EventArgs e)
        {
            this.dataGridViewTools.ClearSelection();
        }

        private void dataGridViewTools_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                this.dataGridViewTools.Refresh();
            }
            else
            {
                DataGridViewRow dataGridViewRow = this.dataGridViewTools.Rows[e.RowIndex];
                if (dataGridViewRow.DefaultCellStyle.BackColor.ToArgb() != 0 &&
                    dataGridViewRow.DefaultCellStyle.BackColor != this.dataGridViewTools.DefaultCellStyle.BackColor)
                {
                    dataGridViewRow.DefaultCellStyle.BackColor = this.dataGridViewTools.DefaultCellStyle.BackColor;
                    dataGridViewRow.DefaultCellStyle.ForeColor = this.dataGridViewTools.DefaultCellStyle.ForeColor;
                }
                else
                {
                    dataGridViewRow.DefaultCellStyle.BackColor = Color.Blue;
                    dataGridViewRow.DefaultCellStyle.ForeColor = Color.White;
                }

                this.dataGridViewTools.ClearSelection();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabControl = new TabControl();
            this.tabPageTools = new TabPage();
            this.groupBoxTools = new GroupBox();
            this.dataGridViewTools = new DataGridView();
            this.columnToolNumber = new DataGridViewTextBoxColumn();
            this.columnToolName = new DataGridViewTextBoxColumn();
            this.columnToolType = new DataGridViewTextBoxColumn();
            this.checkBoxTools = new CheckBox();
            this.tabPageSize = new TabPage();
            this.groupBoxSize = new GroupBox();
            this.groupBoxSize3 = new GroupBox();
            this.textBoxSize3Max = new TextBox();
            this.labelSize3Max = new Label();
            this.textBoxSize3Min = new TextBox();
            this.labelSize3Min = new Label();
            this.groupBoxSize2 = new GroupBox();
            this.textBoxSize2Max = new TextBox();
            this.labelSize2Max = new Label();
            this.textBoxSize2Min = new TextBox();
            this.labelSize2Min = new Label();
            this.checkBoxSize3 = new CheckBox();
            this.checkBoxSize2 = new CheckBox();
            this.groupBoxSize1 = new GroupBox();
            this.textBoxSize1Max = new TextBox();
            this.labelSize1Max = new Label();
            this.textBoxSize1Min = new TextBox();
            this.labelSize1Min = new Label();
            this.checkBoxSize1 = new CheckBox();
            this.tabPagePosition = new TabPage();
            this.groupBoxPosition = new GroupBox();
            this.groupBoxReferencePoint = new GroupBox();
            this.labelReferenceSeparator = new Label();
            this.radioButtonBottomRight = new RadioButton();
            this.radioButtonBottomCenter = new RadioButton();
            this.radioButtonBottomLeft = new RadioButton();
            this.radioButtonMiddleRight = new RadioButton();
            this.radioButtonMiddleCenter = new RadioButton();
            this.radioButtonMiddleLeft = new RadioButton();
            this.radioButtonTopRight = new RadioButton();
            this.radioButtonTopCenter = new RadioButton();
            this.radioButtonTopLeft = new RadioButton();
            this.radioButtonDefault = new RadioButton();
            this.labelReferenceFrame = new Label();
            this.groupBoxPositionY = new GroupBox();
            this.textBoxPositionYMax = new TextBox();
            this.labelPositionYMax = new Label();
            this.textBoxPositionYMin = new TextBox();
            this.labelPositionYMin = new Label();
            this.checkBoxPositionY = new CheckBox();
            this.groupBoxPositionX = new GroupBox();
            this.textBoxPositionXMax = new TextBox();
            this.labelPositionXMax = new Label();
            this.textBoxPositionXMin = new TextBox();
            this.labelPositionXMin = new Label();
            this.checkBoxPositionX = new CheckBox();
            this.tabPageDepth = new TabPage();
            this.groupBoxDepth = new GroupBox();
            this.groupBoxDepthRange = new GroupBox();
            this.textBoxDepthMax = new TextBox();
            this.labelDepthMax = new Label();
            this.textBoxDepthMin = new TextBox();
            this.labelDepthMin = new Label();
            this.checkBoxDepth = new CheckBox();
            this.tabPageApply = new TabPage();
            this.tabPageClose = new TabPage();
            this.toolStrip = new ToolStrip();
            this.buttonTools = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.buttonSize = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.buttonPosition = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.buttonDepth = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.buttonApply = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.buttonClose = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.groupBoxReferencePointAlt = new GroupBox();
            this.labelReferenceSeparatorAlt = new Label();
            this.checkBoxBottomRightAlt = new CheckBox();
            this.checkBoxBottomCenterAlt = new CheckBox();
            this.checkBoxBottomLeftAlt = new CheckBox();
            this.checkBoxMiddleRightAlt = new CheckBox();
            this.checkBoxMiddleCenterAlt = new CheckBox();
            this.checkBoxMiddleLeftAlt = new CheckBox();
            this.checkBoxTopRightAlt = new CheckBox();
            this.checkBoxTopCenterAlt = new CheckBox();
            this.checkBoxTopLeftAlt = new CheckBox();
            this.checkBoxDefaultAlt = new CheckBox();
            this.labelReferenceFrameAlt = new Label();
            this.groupBoxPositionYAlt = new GroupBox();
            this.textBoxPositionYMaxAlt = new TextBox();
            this.labelPositionYMaxAlt = new Label();
            this.textBoxPositionYMinAlt = new TextBox();
            this.labelPositionYMinAlt = new Label();
            this.radioButtonPositionYAlt = new RadioButton();
            this.groupBoxPositionXAlt = new GroupBox();
            this.textBoxPositionXMaxAlt = new TextBox();
            this.labelPositionXMaxAlt = new Label();
            this.textBoxPositionXMinAlt = new TextBox();
            this.labelPositionXMinAlt = new Label();
            this.radioButtonPositionXAlt = new RadioButton();
            this.tabControl.SuspendLayout();
            this.tabPageTools.SuspendLayout();
            this.groupBoxTools.SuspendLayout();
            ((ISupportInitialize)this.dataGridViewTools).BeginInit();
            this.tabPageSize.SuspendLayout();
            this.groupBoxSize.SuspendLayout();
            this.groupBoxSize3.SuspendLayout();
            this.groupBoxSize2.SuspendLayout();
            this.groupBoxSize1.SuspendLayout();
            this.tabPagePosition.SuspendLayout();
            this.groupBoxPosition.SuspendLayout();
            this.groupBoxReferencePoint.SuspendLayout();
            this.groupBoxPositionY.SuspendLayout();
            this.groupBoxPositionX.SuspendLayout();
            this.tabPageDepth.SuspendLayout();
            this.groupBoxDepth.SuspendLayout();
            this.groupBoxDepthRange.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.groupBoxReferencePointAlt.SuspendLayout();
            this.groupBoxPositionYAlt.SuspendLayout();
            this.groupBoxPositionXAlt.SuspendLayout();
            this.SuspendLayout();
            this.tabControl.Controls.Add(this.tabPageTools);
            this.tabControl.Controls.Add(this.tabPageSize);
            this.tabControl.Controls.Add(this.tabPagePosition);
            this.tabControl.Controls.Add(this.tabPageDepth);
            this.tabControl.Controls.Add(this.tabPageApply);
            this.tabControl.Controls.Add(this.tabPageClose);
            this.tabControl.Dock = DockStyle.Bottom;
            this.tabControl.HotTrack = true;
            this.tabControl.Location = new Point(0, 73);
            this.tabControl.Name = aa.lu(-1509313649);
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(520, 317);
            this.tabControl.TabIndex = 1;
            this.tabPageTools.BackColor = SystemColors.Control;
            this.tabPageTools.Controls.Add(this.groupBoxTools);
            this.tabPageTools.Location = new Point(4, 22);
            this.tabPageTools.Name = aa.lu(-1509314915);
            this.tabPageTools.Size = new Size(512, 291);
            this.tabPageTools.TabIndex = 6;
            this.tabPageTools.Text = aa.lu(-1509314899);
            this.groupBoxTools.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBoxTools.Controls.Add(this.dataGridViewTools);
            this.groupBoxTools.Controls.Add(this.checkBoxTools);
            this.groupBoxTools.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxTools.Location = new Point(5, 7);
            this.groupBoxTools.Name = aa.lu(-1509314069);
            this.groupBoxTools.Size = new Size(503, 281);
            this.groupBoxTools.TabIndex = 2;
            this.groupBoxTools.TabStop = false;
            this.groupBoxTools.Text = aa.lu(-1509314911);
            this.dataGridViewTools.ColumnHeadersHeight = 33;
            this.dataGridViewTools.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewTools.Columns.AddRange(new DataGridViewColumn[3]
            {
                this.columnToolNumber,
                this.columnToolName,
                this.columnToolType
            });
            this.dataGridViewTools.Location = new Point(6, 63);
            this.dataGridViewTools.Name = aa.lu(-1509315252);
            this.dataGridViewTools.RowHeadersVisible = false;
            this.dataGridViewTools.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dataGridViewTools.RowTemplate.Height = 33;
            this.dataGridViewTools.RowTemplate.ReadOnly = true;
            this.dataGridViewTools.RowTemplate.Resizable = DataGridViewTriState.False;
            this.dataGridViewTools.Size = new Size(491, 212);
            this.dataGridViewTools.TabIndex = 3;
            this.dataGridViewTools.CellMouseDown += new DataGridViewCellMouseEventHandler(this.dataGridViewTools_CellMouseDown);
            this.dataGridViewTools.SelectionChanged += new EventHandler(this.dataGridViewTools_SelectionChanged);
            this.columnToolNumber.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.columnToolNumber.HeaderText = aa.lu(-1509315240);
            this.columnToolNumber.Name = aa.lu(-1509321451);
            this.columnToolName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.columnToolName.HeaderText = aa.lu(-1509320778);
            this.columnToolName.Name = aa.lu(-1509320778);
            this.columnToolType.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.columnToolType.HeaderText = aa.lu(-1509322907);
            this.columnToolType.Name = aa.lu(-1509322907);
            this.checkBoxTools.Appearance = Appearance.Button;
            this.checkBoxTools.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxTools.Location = new Point(6, 24);
            this.checkBoxTools.Name = aa.lu(-1509315246);
            this.checkBoxTools.Size = new Size(150, 33);
            this.checkBoxTools.TabIndex = 1;
            this.checkBoxTools.Text = aa.lu(-1509315229);
            this.checkBoxTools.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxTools.UseVisualStyleBackColor = true;
            this.tabPageSize.BackColor = SystemColors.Control;
            this.tabPageSize.Controls.Add(this.groupBoxSize);
            this.tabPageSize.Location = new Point(4, 22);
            this.tabPageSize.Name = aa.lu(-1509315213);
            this.tabPageSize.Padding = new Padding(3);
            this.tabPageSize.Size = new Size(512, 291);
            this.tabPageSize.TabIndex = 1;
            this.tabPageSize.Text = aa.lu(-1509315326);
            this.tabPageSize.Click += new EventHandler(this.tabPageSize_Click);
            this.groupBoxSize.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBoxSize.Controls.Add(this.groupBoxSize3);
            this.groupBoxSize.Controls.Add(this.groupBoxSize2);
            this.groupBoxSize.Controls.Add(this.checkBoxSize3);
            this.groupBoxSize.Controls.Add(this.checkBoxSize2);
            this.groupBoxSize.Controls.Add(this.groupBoxSize1);
            this.groupBoxSize.Controls.Add(this.checkBoxSize1);
            this.groupBoxSize.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxSize.Location = new Point(5, 7);
            this.groupBoxSize.Name = aa.lu(-1509322748);
            this.groupBoxSize.Size = new Size(503, 281);
            this.groupBoxSize.TabIndex = 1;
            this.groupBoxSize.TabStop = false;
            this.groupBoxSize.Text = aa.lu(-1509315307);
            this.groupBoxSize3.Controls.Add(this.textBoxSize3Max);
            this.groupBoxSize3.Controls.Add(this.labelSize3Max);
            this.groupBoxSize3.Controls.Add(this.textBoxSize3Min);
            this.groupBoxSize3.Controls.Add(this.labelSize3Min);
            this.groupBoxSize3.Font = new Font(aa.lu(-1509320688), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxSize3.Location = new Point(318, 63);
            this.groupBoxSize3.Name = aa.lu(-1509315271);
            this.groupBoxSize3.Size = new Size(150, 180);
            this.groupBoxSize3.TabIndex = 5;
            this.groupBoxSize3.TabStop = false;
            this.groupBoxSize3.Text = aa.lu(-1509315127);
            this.textBoxSize3Max.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxSize3Max.Location = new Point(15, 130);
            this.textBoxSize3Max.Name = aa.lu(-1509315108);
            this.textBoxSize3Max.Size = new Size(120, 31);
            this.textBoxSize3Max.TabIndex = 3;
            this.textBoxSize3Max.Text = aa.lu(-1509315091);
            this.textBoxSize3Max.TextAlign = HorizontalAlignment.Right;
            this.labelSize3Max.AutoSize = true;
            this.labelSize3Max.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelSize3Max.Location = new Point(13, 101);
            this.labelSize3Max.Name = aa.lu(-1509322519);
            this.labelSize3Max.Size = new Size(93, 24);
            this.labelSize3Max.TabIndex = 2;
            this.labelSize3Max.Text = aa.lu(-1509315103);
            this.textBoxSize3Min.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxSize3Min.Location = new Point(13, 56);
            this.textBoxSize3Min.Name = aa.lu(-1509315081);
            this.textBoxSize3Min.Size = new Size(120, 31);
            this.textBoxSize3Min.TabIndex = 1;
            this.textBoxSize3Min.Text = aa.lu(-1509320680);
            this.textBoxSize3Min.TextAlign = HorizontalAlignment.Right;
            this.labelSize3Min.AutoSize = true;
            this.labelSize3Min.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelSize3Min.Location = new Point(11, 27);
            this.labelSize3Min.Name = aa.lu(-1509322560);
            this.labelSize3Min.Size = new Size(88, 24);
            this.labelSize3Min.TabIndex = 0;
            this.labelSize3Min.Text = aa.lu(-1509315200);
            this.groupBoxSize2.Controls.Add(this.textBoxSize2Max);
            this.groupBoxSize2.Controls.Add(this.labelSize2Max);
            this.groupBoxSize2.Controls.Add(this.textBoxSize2Min);
            this.groupBoxSize2.Controls.Add(this.labelSize2Min);
            this.groupBoxSize2.Font = new Font(aa.lu(-1509320688), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxSize2.Location = new Point(162, 63);
            this.groupBoxSize2.Name = aa.lu(-1509315178);
            this.groupBoxSize2.Size = new Size(150, 180);
            this.groupBoxSize2.TabIndex = 4;
            this.groupBoxSize2.TabStop = false;
            this.groupBoxSize2.Text = aa.lu(-1509315168);
            this.textBoxSize2Max.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxSize2Max.Location = new Point(15, 130);
            this.textBoxSize2Max.Name = aa.lu(-1509315147);
            this.textBoxSize2Max.Size = new Size(120, 31);
            this.textBoxSize2Max.TabIndex = 3;
            this.textBoxSize2Max.Text = aa.lu(-1509315091);
            this.textBoxSize2Max.TextAlign = HorizontalAlignment.Right;
            this.labelSize2Max.AutoSize = true;
            this.labelSize2Max.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelSize2Max.Location = new Point(13, 101);
            this.labelSize2Max.Name = aa.lu(-1509322600);
            this.labelSize2Max.Size = new Size(93, 24);
            this.labelSize2Max.TabIndex = 2;
            this.labelSize2Max.Text = aa.lu(-1509315103);
            this.textBoxSize2Min.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxSize2Min.Location = new Point(13, 56);
            this.textBoxSize2Min.Name = aa.lu(-1509315520);
            this.textBoxSize2Min.Size = new Size(120, 31);
            this.textBoxSize2Min.TabIndex = 1;
            this.textBoxSize2Min.Text = aa.lu(-1509320680);
            this.textBoxSize2Min.TextAlign = HorizontalAlignment.Right;
            this.textBoxSize2Min.TextChanged += (sender, e) =>
            {
            };
            this.labelSize2Min.AutoSize = true;
            this.labelSize2Min.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelSize2Min.Location = new Point(11, 27);
            this.labelSize2Min.Name = aa.lu(-1509322512);
            this.labelSize2Min.Size = new Size(88, 24);
            this.labelSize2Min.TabIndex = 0;
            this.labelSize2Min.Text = aa.lu(-1509315200);
            this.checkBoxSize3.Appearance = Appearance.Button;
            this.checkBoxSize3.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxSize3.Location = new Point(318, 24);
            this.checkBoxSize3.Name = aa.lu(-1509315501);
            this.checkBoxSize3.Size = new Size(150, 33);
            this.checkBoxSize3.TabIndex = 4;
            this.checkBoxSize3.Text = aa.lu(-1509315485);
            this.checkBoxSize3.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxSize3.UseVisualStyleBackColor = true;
            this.checkBoxSize2.Appearance = Appearance.Button;
            this.checkBoxSize2.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxSize2.Location = new Point(162, 24);
            this.checkBoxSize2.Name = aa.lu(-1509315470);
            this.checkBoxSize2.Size = new Size(150, 33);
            this.checkBoxSize2.TabIndex = 3;
            this.checkBoxSize2.Text = aa.lu(-1509315556);
            this.checkBoxSize2.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxSize2.UseVisualStyleBackColor = true;
            this.groupBoxSize1.Controls.Add(this.textBoxSize1Max);
            this.groupBoxSize1.Controls.Add(this.labelSize1Max);
            this.groupBoxSize1.Controls.Add(this.textBoxSize1Min);
            this.groupBoxSize1.Controls.Add(this.labelSize1Min);
            this.groupBoxSize1.Font = new Font(aa.lu(-1509320688), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxSize1.Location = new Point(6, 63);
            this.groupBoxSize1.Name = aa.lu(-1509315539);
            this.groupBoxSize1.Size = new Size(150, 180);
            this.groupBoxSize1.TabIndex = 2;
            this.groupBoxSize1.TabStop = false;
            this.groupBoxSize1.Text = aa.lu(-1509323441);
            this.textBoxSize1Max.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxSize1Max.Location = new Point(15, 130);
            this.textBoxSize1Max.Name = aa.lu(-1509315522);
            this.textBoxSize1Max.Size = new Size(120, 31);
            this.textBoxSize1Max.TabIndex = 3;
            this.textBoxSize1Max.Text = aa.lu(-1509315091);
            this.textBoxSize1Max.TextAlign = HorizontalAlignment.Right;
            this.labelSize1Max.AutoSize = true;
            this.labelSize1Max.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelSize1Max.Location = new Point(13, 101);
            this.labelSize1Max.Name = aa.lu(-1509318693);
            this.labelSize1Max.Size = new Size(93, 24);
            this.labelSize1Max.TabIndex = 2;
            this.labelSize1Max.Text = aa.lu(-1509315103);
            this.textBoxSize1Min.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxSize1Min.Location = new Point(13, 56);
            this.textBoxSize1Min.Name = aa.lu(-1509315384);
            this.textBoxSize1Min.Size = new Size(120, 31);
            this.textBoxSize1Min.TabIndex = 1;
            this.textBoxSize1Min.Text = aa.lu(-1509320680);
            this.textBoxSize1Min.TextAlign = HorizontalAlignment.Right;
            this.labelSize1Min.AutoSize = true;
            this.labelSize1Min.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelSize1Min.Location = new Point(11, 27);
            this.labelSize1Min.Name = aa.lu(-1509318832);
            this.labelSize1Min.Size = new Size(88, 24);
            this.labelSize1Min.TabIndex = 0;
            this.labelSize1Min.Text = aa.lu(-1509315200);
            this.checkBoxSize1.Appearance = Appearance.Button;
            this.checkBoxSize1.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxSize1.Location = new Point(6, 24);
            this.checkBoxSize1.Name = aa.lu(-1509315366);
            this.checkBoxSize1.Size = new Size(150, 33);
            this.checkBoxSize1.TabIndex = 1;
            this.checkBoxSize1.Text = aa.lu(-1509315349);
            this.checkBoxSize1.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxSize1.UseVisualStyleBackColor = true;
            this.tabPagePosition.BackColor = SystemColors.Control;
            this.tabPagePosition.Controls.Add(this.groupBoxPosition);
            this.tabPagePosition.Location = new Point(4, 22);
            this.tabPagePosition.Name = aa.lu(-1509315333);
            this.tabPagePosition.Size = new Size(512, 291);
            this.tabPagePosition.TabIndex = 2;
            this.tabPagePosition.Text = aa.lu(-1509325918);
            this.groupBoxPosition.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBoxPosition.Controls.Add(this.groupBoxReferencePoint);
            this.groupBoxPosition.Controls.Add(this.groupBoxPositionY);
            this.groupBoxPosition.Controls.Add(this.checkBoxPositionY);
            this.groupBoxPosition.Controls.Add(this.groupBoxPositionX);
            this.groupBoxPosition.Controls.Add(this.checkBoxPositionX);
            this.groupBoxPosition.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxPosition.Location = new Point(5, 7);
            this.groupBoxPosition.Name = aa.lu(-1509314537);
            this.groupBoxPosition.Size = new Size(503, 281);
            this.groupBoxPosition.TabIndex = 2;
            this.groupBoxPosition.TabStop = false;
            this.groupBoxPosition.Text = aa.lu(-1509315450);
            this.groupBoxReferencePoint.Controls.Add(this.labelReferenceSeparator);
            this.groupBoxReferencePoint.Controls.Add(this.radioButtonBottomRight);
            this.groupBoxReferencePoint.Controls.Add(this.radioButtonBottomCenter);
            this.groupBoxReferencePoint.Controls.Add(this.radioButtonBottomLeft);
            this.groupBoxReferencePoint.Controls.Add(this.radioButtonMiddleRight);
            this.groupBoxReferencePoint.Controls.Add(this.radioButtonMiddleCenter);
            this.groupBoxReferencePoint.Controls.Add(this.radioButtonMiddleLeft);
            this.groupBoxReferencePoint.Controls.Add(this.radioButtonTopRight);
            this.groupBoxReferencePoint.Controls.Add(this.radioButtonTopCenter);
            this.groupBoxReferencePoint.Controls.Add(this.radioButtonTopLeft);
            this.groupBoxReferencePoint.Controls.Add(this.radioButtonDefault);
            this.groupBoxReferencePoint.Controls.Add(this.labelReferenceFrame);
            this.groupBoxReferencePoint.Font = new Font(aa.lu(-1509320688), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxReferencePoint.Location = new Point(318, 63);
            this.groupBoxReferencePoint.Name = aa.lu(-1509315418);
            this.groupBoxReferencePoint.Size = new Size(150, 180);
            this.groupBoxReferencePoint.TabIndex = 5;
            this.groupBoxReferencePoint.TabStop = false;
            this.groupBoxReferencePoint.Text = aa.lu(-1509315406);
            this.labelReferenceSeparator.BackColor = Color.Transparent;
            this.labelReferenceSeparator.BorderStyle = BorderStyle.Fixed3D;
            this.labelReferenceSeparator.Location = new Point(34, 68);
            this.labelReferenceSeparator.Name = aa.lu(-1509316143);
            this.labelReferenceSeparator.Size = new Size(82, 2);
            this.labelReferenceSeparator.TabIndex = 15;
            this.radioButtonBottomRight.Appearance = Appearance.Button;
            this.radioButtonBottomRight.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.radioButtonBottomRight.Location = new Point(107, 152);
            this.radioButtonBottomRight.Name = aa.lu(-1509317822);
            this.radioButtonBottomRight.Size = new Size(17, 17);
            this.radioButtonBottomRight.TabIndex = 13;
            this.radioButtonBottomRight.TextAlign = ContentAlignment.MiddleCenter;
            this.radioButtonBottomRight.UseVisualStyleBackColor = true;
            this.radioButtonBottomCenter.Appearance = Appearance.Button;
            this.radioButtonBottomCenter.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.radioButtonBottomCenter.Location = new Point(67, 152);
            this.radioButtonBottomCenter.Name = aa.lu(-1509317808);
            this.radioButtonBottomCenter.Size = new Size(17, 17);
            this.radioButtonBottomCenter.TabIndex = 12;
            this.radioButtonBottomCenter.TextAlign = ContentAlignment.MiddleCenter;
            this.radioButtonBottomCenter.UseVisualStyleBackColor = true;
            this.radioButtonBottomLeft.Appearance = Appearance.Button;
            this.radioButtonBottomLeft.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.radioButtonBottomLeft.Location = new Point(27, 152);
            this.radioButtonBottomLeft.Name = aa.lu(-1509317786);
            this.radioButtonBottomLeft.Size = new Size(17, 17);
            this.radioButtonBottomLeft.TabIndex = 11;
            this.radioButtonBottomLeft.TextAlign = ContentAlignment.MiddleCenter;
            this.radioButtonBottomLeft.UseVisualStyleBackColor = true;
            this.radioButtonMiddleRight.Appearance = Appearance.Button;
            this.radioButtonMiddleRight.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.radioButtonMiddleRight.Location = new Point(107, 116);
            this.radioButtonMiddleRight.Name = aa.lu(-1509317772);
            this.radioButtonMiddleRight.Size = new Size(17, 17);
            this.radioButtonMiddleRight.TabIndex = 10;
            this.radioButtonMiddleRight.TextAlign = ContentAlignment.MiddleCenter;
            this.radioButtonMiddleRight.UseVisualStyleBackColor = true;
            this.radioButtonMiddleCenter.Appearance = Appearance.Button;
            this.radioButtonMiddleCenter.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.radioButtonMiddleCenter.Location = new Point(67, 116);
            this.radioButtonMiddleCenter.Name = aa.lu(-1509317878);
            this.radioButtonMiddleCenter.Size = new Size(17, 17);
            this.radioButtonMiddleCenter.TabIndex = 9;
            this.radioButtonMiddleCenter.TextAlign = ContentAlignment.MiddleCenter;
            this.radioButtonMiddleCenter.UseVisualStyleBackColor = true;
            this.radioButtonMiddleLeft.Appearance = Appearance.Button;
            this.radioButtonMiddleLeft.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.radioButtonMiddleLeft.Location = new Point(27, 116);
            this.radioButtonMiddleLeft.Name = aa.lu(-1509317864);
            this.radioButtonMiddleLeft.Size = new Size(17, 17);
            this.radioButtonMiddleLeft.TabIndex = 8;
            this.radioButtonMiddleLeft.TextAlign = ContentAlignment.MiddleCenter;
            this.radioButtonMiddleLeft.UseVisualStyleBackColor = true;
            this.radioButtonTopRight.Appearance = Appearance.Button;
            this.radioButtonTopRight.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.radioButtonTopRight.Location = new Point(107, 80);
            this.radioButtonTopRight.Name = aa.lu(-1509317842);
            this.radioButtonTopRight.Size = new Size(17, 17);
            this.radioButtonTopRight.TabIndex = 7;
            this.radioButtonTopRight.TextAlign = ContentAlignment.MiddleCenter;
            this.radioButtonTopRight.UseVisualStyleBackColor = true;
            this.radioButtonTopCenter.Appearance = Appearance.Button;
            this.radioButtonTopCenter.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.radioButtonTopCenter.Location = new Point(67, 80);
            this.radioButtonTopCenter.Name = aa.lu(-1509317828);
            this.radioButtonTopCenter.Size = new Size(17, 17);
            this.radioButtonTopCenter.TabIndex = 6;
            this.radioButtonTopCenter.TextAlign = ContentAlignment.MiddleCenter;
            this.radioButtonTopCenter.UseVisualStyleBackColor = true;
            this.radioButtonTopLeft.Appearance = Appearance.Button;
            this.radioButtonTopLeft.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.radioButtonTopLeft.Location = new Point(27, 80);
            this.radioButtonTopLeft.Name = aa.lu(-1509317838);
            this.radioButtonTopLeft.Size = new Size(17, 17);
            this.radioButtonTopLeft.TabIndex = 5;
            this.radioButtonTopLeft.TextAlign = ContentAlignment.MiddleCenter;
            this.radioButtonTopLeft.UseVisualStyleBackColor = true;
            this.radioButtonDefault.Appearance = Appearance.Button;
            this.radioButtonDefault.Checked = true;
            this.radioButtonDefault.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.radioButtonDefault.Location = new Point(27, 27);
            this.radioButtonDefault.Name = aa.lu(-1509317696);
            this.radioButtonDefault.Size = new Size(97, 33);
            this.radioButtonDefault.TabIndex = 4;
            this.radioButtonDefault.TabStop = true;
            this.radioButtonDefault.Text = aa.lu(-1509317652);
            this.radioButtonDefault.TextAlign = ContentAlignment.MiddleCenter;
            this.radioButtonDefault.UseVisualStyleBackColor = true;
            this.labelReferenceFrame.BackColor = Color.Transparent;
            this.labelReferenceFrame.BorderStyle = BorderStyle.FixedSingle;
            this.labelReferenceFrame.Location = new Point(34, 89);
            this.labelReferenceFrame.Name = aa.lu(-1509313673);
            this.labelReferenceFrame.Size = new Size(82, 75);
            this.labelReferenceFrame.TabIndex = 14;
            this.groupBoxPositionY.Controls.Add(this.textBoxPositionYMax);
            this.groupBoxPositionY.Controls.Add(this.labelPositionYMax);
            this.groupBoxPositionY.Controls.Add(this.textBoxPositionYMin);
            this.groupBoxPositionY.Controls.Add(this.labelPositionYMin);
            this.groupBoxPositionY.Font = new Font(aa.lu(-1509320688), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxPositionY.Location = new Point(162, 63);
            this.groupBoxPositionY.Name = aa.lu(-1509317661);
            this.groupBoxPositionY.Size = new Size(150, 180);
            this.groupBoxPositionY.TabIndex = 4;
            this.groupBoxPositionY.TabStop = false;
            this.groupBoxPositionY.Text = aa.lu(-1509317648);
            this.textBoxPositionYMax.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxPositionYMax.Location = new Point(15, 130);
            this.textBoxPositionYMax.Name = aa.lu(-1509317759);
            this.textBoxPositionYMax.Size = new Size(120, 31);
            this.textBoxPositionYMax.TabIndex = 3;
            this.textBoxPositionYMax.Text = aa.lu(-1509315091);
            this.textBoxPositionYMax.TextAlign = HorizontalAlignment.Right;
            this.labelPositionYMax.AutoSize = true;
            this.labelPositionYMax.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelPositionYMax.Location = new Point(13, 101);
            this.labelPositionYMax.Name = aa.lu(-1509313436);
            this.labelPositionYMax.Size = new Size(93, 24);
            this.labelPositionYMax.TabIndex = 2;
            this.labelPositionYMax.Text = aa.lu(-1509315103);
            this.textBoxPositionYMin.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxPositionYMin.Location = new Point(13, 56);
            this.textBoxPositionYMin.Name = aa.lu(-1509317737);
            this.textBoxPositionYMin.Size = new Size(120, 31);
            this.textBoxPositionYMin.TabIndex = 1;
            this.textBoxPositionYMin.Text = aa.lu(-1509320680);
            this.textBoxPositionYMin.TextAlign = HorizontalAlignment.Right;
            this.labelPositionYMin.AutoSize = true;
            this.labelPositionYMin.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelPositionYMin.Location = new Point(11, 27);
            this.labelPositionYMin.Name = aa.lu(-1509313527);
            this.labelPositionYMin.Size = new Size(88, 24);
            this.labelPositionYMin.TabIndex = 0;
            this.labelPositionYMin.Text = aa.lu(-1509315200);
            this.checkBoxPositionY.Appearance = Appearance.Button;
            this.checkBoxPositionY.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxPositionY.Location = new Point(162, 24);
            this.checkBoxPositionY.Name = aa.lu(-1509317723);
            this.checkBoxPositionY.Size = new Size(150, 33);
            this.checkBoxPositionY.TabIndex = 3;
            this.checkBoxPositionY.Text = aa.lu(-1509317702);
            this.checkBoxPositionY.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxPositionY.UseVisualStyleBackColor = true;
            this.groupBoxPositionX.Controls.Add(this.textBoxPositionXMax);
            this.groupBoxPositionX.Controls.Add(this.labelPositionXMax);
            this.groupBoxPositionX.Controls.Add(this.textBoxPositionXMin);
            this.groupBoxPositionX.Controls.Add(this.labelPositionXMin);
            this.groupBoxPositionX.Font = new Font(aa.lu(-1509320688), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxPositionX.Location = new Point(6, 63);
            this.groupBoxPositionX.Name = aa.lu(-1509318070);
            this.groupBoxPositionX.Size = new Size(150, 180);
            this.groupBoxPositionX.TabIndex = 2;
            this.groupBoxPositionX.TabStop = false;
            this.groupBoxPositionX.Text = aa.lu(-1509318049);
            this.textBoxPositionXMax.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxPositionXMax.Location = new Point(15, 130);
            this.textBoxPositionXMax.Name = aa.lu(-1509318040);
            this.textBoxPositionXMax.Size = new Size(120, 31);
            this.textBoxPositionXMax.TabIndex = 3;
            this.textBoxPositionXMax.Text = aa.lu(-1509315091);
            this.textBoxPositionXMax.TextAlign = HorizontalAlignment.Right;
            this.labelPositionXMax.AutoSize = true;
            this.labelPositionXMax.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelPositionXMax.Location = new Point(13, 101);
            this.labelPositionXMax.Name = aa.lu(-1509322696);
            this.labelPositionXMax.Size = new Size(93, 24);
            this.labelPositionXMax.TabIndex = 2;
            this.labelPositionXMax.Text = aa.lu(-1509315103);
            this.textBoxPositionXMin.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxPositionXMin.Location = new Point(13, 56);
            this.textBoxPositionXMin.Name = aa.lu(-1509318018);
            this.textBoxPositionXMin.Size = new Size(120, 31);
            this.textBoxPositionXMin.TabIndex = 1;
            this.textBoxPositionXMin.Text = aa.lu(-1509320680);
            this.textBoxPositionXMin.TextAlign = HorizontalAlignment.Right;
            this.labelPositionXMin.AutoSize = true;
            this.labelPositionXMin.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelPositionXMin.Location = new Point(11, 27);
            this.labelPositionXMin.Name = aa.lu(-1509313239);
            this.labelPositionXMin.Size = new Size(88, 24);
            this.labelPositionXMin.TabIndex = 0;
            this.labelPositionXMin.Text = aa.lu(-1509315200);
            this.checkBoxPositionX.Appearance = Appearance.Button;
            this.checkBoxPositionX.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxPositionX.Location = new Point(6, 24);
            this.checkBoxPositionX.Name = aa.lu(-1509318132);
            this.checkBoxPositionX.Size = new Size(150, 33);
            this.checkBoxPositionX.TabIndex = 1;
            this.checkBoxPositionX.Text = aa.lu(-1509318143);
            this.checkBoxPositionX.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxPositionX.UseVisualStyleBackColor = true;
            this.tabPageDepth.BackColor = SystemColors.Control;
            this.tabPageDepth.Controls.Add(this.groupBoxDepth);
            this.tabPageDepth.Location = new Point(4, 22);
            this.tabPageDepth.Name = aa.lu(-1509318127);
            this.tabPageDepth.Size = new Size(512, 291);
            this.tabPageDepth.TabIndex = 3;
            this.tabPageDepth.Text = aa.lu(-1509318111);
            this.groupBoxDepth.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBoxDepth.Controls.Add(this.groupBoxDepthRange);
            this.groupBoxDepth.Controls.Add(this.checkBoxDepth);
            this.groupBoxDepth.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxDepth.Location = new Point(5, 7);
            this.groupBoxDepth.Name = aa.lu(-1509322712);
            this.groupBoxDepth.Size = new Size(503, 281);
            this.groupBoxDepth.TabIndex = 3;
            this.groupBoxDepth.TabStop = false;
            this.groupBoxDepth.Text = aa.lu(-1509318091);
            this.groupBoxDepthRange.Controls.Add(this.textBoxDepthMax);
            this.groupBoxDepthRange.Controls.Add(this.labelDepthMax);
            this.groupBoxDepthRange.Controls.Add(this.textBoxDepthMin);
            this.groupBoxDepthRange.Controls.Add(this.labelDepthMin);
            this.groupBoxDepthRange.Font = new Font(aa.lu(-1509320688), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxDepthRange.Location = new Point(6, 63);
            this.groupBoxDepthRange.Name = aa.lu(-1509313627);
            this.groupBoxDepthRange.Size = new Size(150, 180);
            this.groupBoxDepthRange.TabIndex = 2;
            this.groupBoxDepthRange.TabStop = false;
            this.groupBoxDepthRange.Text = aa.lu(-1509317926);
            this.textBoxDepthMax.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxDepthMax.Location = new Point(15, 130);
            this.textBoxDepthMax.Name = aa.lu(-1509317915);
            this.textBoxDepthMax.Size = new Size(120, 31);
            this.textBoxDepthMax.TabIndex = 3;
            this.textBoxDepthMax.Text = aa.lu(-1509317893);
            this.textBoxDepthMax.TextAlign = HorizontalAlignment.Right;
            this.labelDepthMax.AutoSize = true;
            this.labelDepthMax.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelDepthMax.Location = new Point(13, 101);
            this.labelDepthMax.Name = aa.lu(-1509316063);
            this.labelDepthMax.Size = new Size(93, 24);
            this.labelDepthMax.TabIndex = 2;
            this.labelDepthMax.Text = aa.lu(-1509315103);
            this.textBoxDepthMin.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxDepthMin.Location = new Point(13, 56);
            this.textBoxDepthMin.Name = aa.lu(-1509318002);
            this.textBoxDepthMin.Size = new Size(120, 31);
            this.textBoxDepthMin.TabIndex = 1;
            this.textBoxDepthMin.Text = aa.lu(-1509320680);
            this.textBoxDepthMin.TextAlign = HorizontalAlignment.Right;
            this.labelDepthMin.AutoSize = true;
            this.labelDepthMin.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelDepthMin.Location = new Point(11, 27);
            this.labelDepthMin.Name = aa.lu(-1509315898);
            this.labelDepthMin.Size = new Size(88, 24);
            this.labelDepthMin.TabIndex = 0;
            this.labelDepthMin.Text = aa.lu(-1509315200);
            this.checkBoxDepth.Appearance = Appearance.Button;
            this.checkBoxDepth.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxDepth.Location = new Point(6, 24);
            this.checkBoxDepth.Name = aa.lu(-1509317988);
            this.checkBoxDepth.Size = new Size(150, 33);
            this.checkBoxDepth.TabIndex = 1;
            this.checkBoxDepth.Text = aa.lu(-1509317971);
            this.checkBoxDepth.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxDepth.UseVisualStyleBackColor = true;
            this.checkBoxDepth.CheckedChanged += new EventHandler(this.checkBoxDepth_CheckedChanged);
            this.tabPageApply.BackColor = SystemColors.Control;
            this.tabPageApply.Location = new Point(4, 22);
            this.tabPageApply.Name = aa.lu(-1509317955);
            this.tabPageApply.Size = new Size(512, 291);
            this.tabPageApply.TabIndex = 4;
            this.tabPageApply.Text = aa.lu(-1509318322);
            this.tabPageClose.BackColor = SystemColors.Control;
            this.tabPageClose.Location = new Point(4, 22);
            this.tabPageClose.Name = aa.lu(-1509318333);
            this.tabPageClose.Size = new Size(512, 291);
            this.tabPageClose.TabIndex = 5;
            this.tabPageClose.Text = aa.lu(-1509320052);
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[12]
            {
                this.buttonTools,
                this.toolStripSeparator1,
                this.buttonSize,
                this.toolStripSeparator2,
                this.buttonPosition,
                this.toolStripSeparator3,
                this.buttonDepth,
                this.toolStripSeparator4,
                this.buttonApply,
                this.toolStripSeparator5,
                this.buttonClose,
                this.toolStripSeparator6
            });
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = aa.lu(-1509318317);
            this.toolStrip.Size = new Size(520, 70);
            this.toolStrip.TabIndex = 2;
            this.toolStrip.Text = aa.lu(-1509318276);
            this.toolStrip.ItemClicked += new ToolStripItemClickedEventHandler(this.toolStrip_ItemClicked);
            this.buttonTools.AutoRepeatDelay = 0;
            this.buttonTools.AutoRepeatInterval = 0;
            this.buttonTools.Image = (Image)Resources.jl();
            this.buttonTools.ImageLarge = null;
            this.buttonTools.ImageScaling = ToolStripItemImageScaling.None;
            this.buttonTools.ImageSmall = (Image)Resources.jl();
            this.buttonTools.ImageTransparentColor = Color.Magenta;
            this.buttonTools.Name = aa.lu(-1509318400);
            this.buttonTools.Size = new Size(52, 67);
            this.buttonTools.Text = aa.lu(-1509314899);
            this.buttonTools.TextImageRelation = TextImageRelation.ImageAboveText;
            this.buttonTools.UseLargeImage = false;
            this.buttonTools.Click += new EventHandler(this.buttonTools_Click);
            this.toolStripSeparator1.Name = aa.lu(-1509318384);
            this.toolStripSeparator1.Size = new Size(6, 70);
            this.buttonSize.AutoRepeatDelay = 0;
            this.buttonSize.AutoRepeatInterval = 0;
            this.buttonSize.Image = (Image)Resources.ji();
            this.buttonSize.ImageLarge = null;
            this.buttonSize.ImageScaling = ToolStripItemImageScaling.None;
            this.buttonSize.ImageSmall = (Image)Resources.ji();
            this.buttonSize.ImageTransparentColor = Color.Magenta;
            this.buttonSize.Name = aa.lu(-1509318342);
            this.buttonSize.Size = new Size(52, 67);
            this.buttonSize.Text = aa.lu(-1509315326);
            this.buttonSize.TextImageRelation = TextImageRelation.ImageAboveText;
            this.buttonSize.UseLargeImage = false;
            this.buttonSize.Click += new EventHandler(this.buttonSize_Click);
            this.toolStripSeparator2.Name = aa.lu(-1509318199);
            this.toolStripSeparator2.Size = new Size(6, 70);
            this.buttonPosition.AutoRepeatDelay = 0;
            this.buttonPosition.AutoRepeatInterval = 0;
            this.buttonPosition.Image = (Image)Resources.iv();
            this.buttonPosition.ImageLarge = null;
            this.buttonPosition.ImageScaling = ToolStripItemImageScaling.None;
            this.buttonPosition.ImageSmall = (Image)Resources.iv();
            this.buttonPosition.ImageTransparentColor = Color.Magenta;
            this.buttonPosition.Name = aa.lu(-1509318189);
            this.buttonPosition.Size = new Size(54, 67);
            this.buttonPosition.Text = aa.lu(-1509325918);
            this.buttonPosition.TextImageRelation = TextImageRelation.ImageAboveText;
            this.buttonPosition.UseLargeImage = false;
            this.buttonPosition.Click += (sender, e) =>
            {
                this.tabControl.SelectedTab = this.tabPagePosition;
            };
            this.toolStripSeparator3.Name = aa.lu(-1509318146);
            this.toolStripSeparator3.Size = new Size(6, 70);
            this.buttonDepth.AutoRepeatDelay = 0;
            this.buttonDepth.AutoRepeatInterval = 0;
            this.buttonDepth.Image = (Image)Resources.hm();
            this.buttonDepth.ImageLarge = null;
            this.buttonDepth.ImageScaling = ToolStripItemImageScaling.None;
            this.buttonDepth.ImageSmall = (Image)Resources.hm();
            this.buttonDepth.ImageTransparentColor = Color.Magenta;
            this.buttonDepth.Name = aa.lu(-1509318272);
            this.buttonDepth.Size = new Size(52, 67);
            this.buttonDepth.Text = aa.lu(-1509318111);
            this.buttonDepth.TextImageRelation = TextImageRelation.ImageAboveText;
            this.buttonDepth.UseLargeImage = false;
            this.buttonDepth.Click += new EventHandler(this.buttonDepth_Click);
            this.toolStripSeparator4.Name = aa.lu(-1509318256);
            this.toolStripSeparator4.Size = new Size(6, 70);
            this.buttonApply.AutoRepeatDelay = 0;
            this.buttonApply.AutoRepeatInterval = 0;
            this.buttonApply.Image = (Image)Resources.jk();
            this.buttonApply.ImageLarge = null;
            this.buttonApply.ImageScaling = ToolStripItemImageScaling.None;
            this.buttonApply.ImageSmall = (Image)Resources.jk();
            this.buttonApply.ImageTransparentColor = Color.Magenta;
            this.buttonApply.Name = aa.lu(-1509318214);
            this.buttonApply.Size = new Size(52, 67);
            this.buttonApply.Text = aa.lu(-1509318322);
            this.buttonApply.TextImageRelation = TextImageRelation.ImageAboveText;
            this.buttonApply.UseLargeImage = false;
            this.buttonApply.Click += (sender, e) =>
            {
                this.parentForm.dataSet.EnableMutipleUndo();
                this.parentForm.SelectAllOnSheet();
                if (this.checkBoxTools.Checked)
                {
                    List<int> toolNumbers = new List<int>();
                    foreach (DataGridViewRow row in this.dataGridViewTools.Rows)
                    {
                        if (row.DefaultCellStyle.BackColor == Color.Blue)
                            toolNumbers.Add(Convert.ToInt32(row.Cells[0].Value));
                    }
                    this.parentForm.dataSet.UnSelectItems((IEnumerable<ArtDataSet.Entity>)DataTools.Methods.RemoveEntitiesByToolNumbers(this.parentForm.dataSet.SelectedIndividualEntities, (IList<int>)toolNumbers, true));
                }
                if (this.checkBoxSize1.Checked)
                {
                    this.parentForm.unselectByParam(aa.lu(-1509311526), '>', this.textBoxSize1Max.Text);
                    this.parentForm.unselectByParam(aa.lu(-1509311526), '<', this.textBoxSize1Min.Text);
                }
                if (this.checkBoxSize2.Checked)
                {
                    this.parentForm.unselectByParam(aa.lu(-1509311506), '>', this.textBoxSize2Max.Text);
                    this.parentForm.unselectByParam(aa.lu(-1509311506), '<', this.textBoxSize2Min.Text);
                }
                if (this.checkBoxSize3.Checked)
                {
                    this.parentForm.unselectByParam(aa.lu(-1509314876), '>', this.textBoxSize3Max.Text);
                    this.parentForm.unselectByParam(aa.lu(-1509314876), '<', this.textBoxSize3Min.Text);
                }
                if (this.checkBoxDepth.Checked)
                {
                    this.parentForm.unselectByParam(aa.lu(-1509314849), '>', this.textBoxDepthMax.Text);
                    this.parentForm.unselectByParam(aa.lu(-1509314849), '<', this.textBoxDepthMin.Text);
                }
                if (this.checkBoxPositionX.Checked)
                {
                    string xPosition = aa.lu(-1509314861);
                    if (this.radioButtonTopLeft.Checked || this.radioButtonMiddleLeft.Checked || this.radioButtonBottomLeft.Checked)
                        xPosition = aa.lu(-1509314861);
                    else if (this.radioButtonTopCenter.Checked || this.radioButtonMiddleCenter.Checked || this.radioButtonBottomCenter.Checked)
                        xPosition = aa.lu(-1509322071);
                    else if (this.radioButtonTopRight.Checked || this.radioButtonMiddleRight.Checked || this.radioButtonBottomRight.Checked)
                        xPosition = aa.lu(-1509314837);
                    this.parentForm.unselectByParam(aa.lu(-1509314845) + xPosition, '>', this.textBoxPositionXMax.Text);
                    this.parentForm.unselectByParam(aa.lu(-1509314845) + xPosition, '<', this.textBoxPositionXMin.Text);
                }
                if (this.checkBoxPositionY.Checked)
                {
                    string yPosition = aa.lu(-1509314828);
                    if (this.radioButtonTopLeft.Checked || this.radioButtonTopCenter.Checked || this.radioButtonTopRight.Checked)
                        yPosition = aa.lu(-1509314932);
                    else if (this.radioButtonMiddleLeft.Checked || this.radioButtonMiddleCenter.Checked || this.radioButtonMiddleRight.Checked)
                        yPosition = aa.lu(-1509322071);
                    else if (this.radioButtonBottomLeft.Checked || this.radioButtonBottomCenter.Checked || this.radioButtonBottomRight.Checked)
                        yPosition = aa.lu(-1509314828);
                    this.parentForm.unselectByParam(aa.lu(-1509314940) + yPosition, '>', this.textBoxPositionYMax.Text);
                    this.parentForm.unselectByParam(aa.lu(-1509314940) + yPosition, '<', this.textBoxPositionYMin.Text);
                }
                this.parentForm.dataSet.DisableMutipleUndo();
                this.parentForm.refreshSelection();
                this.parentForm.aud.Art3D.m_CurrentView.Look_Extents();
            };
            this.toolStripSeparator5.Name = aa.lu(-1509318577);
            this.toolStripSeparator5.Size = new Size(6, 70);
            this.buttonClose.AutoRepeatDelay = 0;
            this.buttonClose.AutoRepeatInterval = 0;
            this.buttonClose.Image = (Image)Resources.hj();
            this.buttonClose.ImageLarge = null;
            this.buttonClose.ImageScaling = ToolStripItemImageScaling.None;
            this.buttonClose.ImageSmall = (Image)Resources.hj();
            this.buttonClose.ImageTransparentColor = Color.Magenta;
            this.buttonClose.Name = aa.lu(-1509318575);
            this.buttonClose.Size = new Size(52, 67);
            this.buttonClose.Text = aa.lu(-1509320052);
            this.buttonClose.TextImageRelation = TextImageRelation.ImageAboveText;
            this.buttonClose.UseLargeImage = false;
            this.buttonClose.Click += (sender, e) =>
            {
                this.Close();
            };
            this.toolStripSeparator6.Name = aa.lu(-1509318559);
            this.toolStripSeparator6.Size = new Size(6, 70);
            this.groupBoxReferencePointAlt.Controls.Add(this.labelReferenceSeparatorAlt);
            this.groupBoxReferencePointAlt.Controls.Add(this.checkBoxBottomRightAlt);
            this.groupBoxReferencePointAlt.Controls.Add(this.checkBoxBottomCenterAlt);
            this.groupBoxReferencePointAlt.Controls.Add(this.checkBoxBottomLeftAlt);
            this.groupBoxReferencePointAlt.Controls.Add(this.checkBoxMiddleRightAlt);
            this.groupBoxReferencePointAlt.Controls.Add(this.checkBoxMiddleCenterAlt);
            this.groupBoxReferencePointAlt.Controls.Add(this.checkBoxMiddleLeftAlt);
            this.groupBoxReferencePointAlt.Controls.Add(this.checkBoxTopRightAlt);
            this.groupBoxReferencePointAlt.Controls.Add(this.checkBoxTopCenterAlt);
            this.groupBoxReferencePointAlt.Controls.Add(this.checkBoxTopLeftAlt);
            this.groupBoxReferencePointAlt.Controls.Add(this.checkBoxDefaultAlt);
            this.groupBoxReferencePointAlt.Controls.Add(this.labelReferenceFrameAlt);
            this.groupBoxReferencePointAlt.Font = new Font(aa.lu(-1509320688), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxReferencePointAlt.Location = new Point(318, 63);
            this.groupBoxReferencePointAlt.Name = aa.lu(-1509314351);
            this.groupBoxReferencePointAlt.Size = new Size(150, 180);
            this.groupBoxReferencePointAlt.TabIndex = 5;
            this.groupBoxReferencePointAlt.TabStop = false;
            this.groupBoxReferencePointAlt.Text = aa.lu(-1509315406);
            this.labelReferenceSeparatorAlt.BackColor = Color.Transparent;
            this.labelReferenceSeparatorAlt.BorderStyle = BorderStyle.Fixed3D;
            this.labelReferenceSeparatorAlt.Location = new Point(34, 68);
            this.labelReferenceSeparatorAlt.Name = aa.lu(-1509313465);
            this.labelReferenceSeparatorAlt.Size = new Size(82, 2);
            this.labelReferenceSeparatorAlt.TabIndex = 15;
            this.checkBoxBottomRightAlt.Appearance = Appearance.Button;
            this.checkBoxBottomRightAlt.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxBottomRightAlt.Location = new Point(107, 152);
            this.checkBoxBottomRightAlt.Name = aa.lu(-1509318645);
            this.checkBoxBottomRightAlt.Size = new Size(17, 17);
            this.checkBoxBottomRightAlt.TabIndex = 13;
            this.checkBoxBottomRightAlt.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxBottomRightAlt.UseVisualStyleBackColor = true;
            this.checkBoxBottomCenterAlt.Appearance = Appearance.Button;
            this.checkBoxBottomCenterAlt.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxBottomCenterAlt.Location = new Point(67, 152);
            this.checkBoxBottomCenterAlt.Name = aa.lu(-1509318634);
            this.checkBoxBottomCenterAlt.Size = new Size(17, 17);
            this.checkBoxBottomCenterAlt.TabIndex = 12;
            this.checkBoxBottomCenterAlt.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxBottomCenterAlt.UseVisualStyleBackColor = true;
            this.checkBoxBottomLeftAlt.Appearance = Appearance.Button;
            this.checkBoxBottomLeftAlt.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxBottomLeftAlt.Location = new Point(27, 152);
            this.checkBoxBottomLeftAlt.Name = aa.lu(-1509318623);
            this.checkBoxBottomLeftAlt.Size = new Size(17, 17);
            this.checkBoxBottomLeftAlt.TabIndex = 11;
            this.checkBoxBottomLeftAlt.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxBottomLeftAlt.UseVisualStyleBackColor = true;
            this.checkBoxMiddleRightAlt.Appearance = Appearance.Button;
            this.checkBoxMiddleRightAlt.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxMiddleRightAlt.Location = new Point(107, 116);
            this.checkBoxMiddleRightAlt.Name = aa.lu(-1509318452);
            this.checkBoxMiddleRightAlt.Size = new Size(17, 17);
            this.checkBoxMiddleRightAlt.TabIndex = 10;
            this.checkBoxMiddleRightAlt.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxMiddleRightAlt.UseVisualStyleBackColor = true;
            this.checkBoxMiddleCenterAlt.Appearance = Appearance.Button;
            this.checkBoxMiddleCenterAlt.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxMiddleCenterAlt.Location = new Point(67, 116);
            this.checkBoxMiddleCenterAlt.Name = aa.lu(-1509318433);
            this.checkBoxMiddleCenterAlt.Size = new Size(17, 17);
            this.checkBoxMiddleCenterAlt.TabIndex = 9;
            this.checkBoxMiddleCenterAlt.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxMiddleCenterAlt.UseVisualStyleBackColor = true;
            this.checkBoxMiddleLeftAlt.Appearance = Appearance.Button;
            this.checkBoxMiddleLeftAlt.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxMiddleLeftAlt.Location = new Point(27, 116);
            this.checkBoxMiddleLeftAlt.Name = aa.lu(-1509318422);
            this.checkBoxMiddleLeftAlt.Size = new Size(17, 17);
            this.checkBoxMiddleLeftAlt.TabIndex = 8;
            this.checkBoxMiddleLeftAlt.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxMiddleLeftAlt.UseVisualStyleBackColor = true;
            this.checkBoxTopRightAlt.Appearance = Appearance.Button;
            this.checkBoxTopRightAlt.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxTopRightAlt.Location = new Point(107, 80);
            this.checkBoxTopRightAlt.Name = aa.lu(-1509318411);
            this.checkBoxTopRightAlt.Size = new Size(17, 17);
            this.checkBoxTopRightAlt.TabIndex = 7;
            this.checkBoxTopRightAlt.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxTopRightAlt.UseVisualStyleBackColor = true;
            this.checkBoxTopCenterAlt.Appearance = Appearance.Button;
            this.checkBoxTopCenterAlt.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxTopCenterAlt.Location = new Point(67, 80);
            this.checkBoxTopCenterAlt.Name = aa.lu(-1509318528);
            this.checkBoxTopCenterAlt.Size = new Size(17, 17);
            this.checkBoxTopCenterAlt.TabIndex = 6;
            this.checkBoxTopCenterAlt.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxTopCenterAlt.UseVisualStyleBackColor = true;
            this.checkBoxTopLeftAlt.Appearance = Appearance.Button;
            this.checkBoxTopLeftAlt.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxTopLeftAlt.Location = new Point(27, 80);
            this.checkBoxTopLeftAlt.Name = aa.lu(-1509318509);
            this.checkBoxTopLeftAlt.Size = new Size(17, 17);
            this.checkBoxTopLeftAlt.TabIndex = 5;
            this.checkBoxTopLeftAlt.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxTopLeftAlt.UseVisualStyleBackColor = true;
            this.checkBoxDefaultAlt.Appearance = Appearance.Button;
            this.checkBoxDefaultAlt.Checked = true;
            this.checkBoxDefaultAlt.CheckState = CheckState.Checked;
            this.checkBoxDefaultAlt.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.checkBoxDefaultAlt.Location = new Point(27, 27);
            this.checkBoxDefaultAlt.Name = aa.lu(-1509318466);
            this.checkBoxDefaultAlt.Size = new Size(97, 33);
            this.checkBoxDefaultAlt.TabIndex = 4;
            this.checkBoxDefaultAlt.Text = aa.lu(-1509317652);
            this.checkBoxDefaultAlt.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxDefaultAlt.UseVisualStyleBackColor = true;
            this.labelReferenceFrameAlt.BackColor = Color.Transparent;
            this.labelReferenceFrameAlt.BorderStyle = BorderStyle.FixedSingle;
            this.labelReferenceFrameAlt.Location = new Point(34, 89);
            this.labelReferenceFrameAlt.Name = aa.lu(-1509313489);
            this.labelReferenceFrameAlt.Size = new Size(82, 75);
            this.labelReferenceFrameAlt.TabIndex = 14;
            this.groupBoxPositionYAlt.Controls.Add(this.textBoxPositionYMaxAlt);
            this.groupBoxPositionYAlt.Controls.Add(this.labelPositionYMaxAlt);
            this.groupBoxPositionYAlt.Controls.Add(this.textBoxPositionYMinAlt);
            this.groupBoxPositionYAlt.Controls.Add(this.labelPositionYMinAlt);
            this.groupBoxPositionYAlt.Font = new Font(aa.lu(-1509320688), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxPositionYAlt.Location = new Point(162, 63);
            this.groupBoxPositionYAlt.Name = aa.lu(-1509312751);
            this.groupBoxPositionYAlt.Size = new Size(150, 180);
            this.groupBoxPositionYAlt.TabIndex = 4;
            this.groupBoxPositionYAlt.TabStop = false;
            this.groupBoxPositionYAlt.Text = aa.lu(-1509317648);
            this.textBoxPositionYMaxAlt.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxPositionYMaxAlt.Location = new Point(15, 130);
            this.textBoxPositionYMaxAlt.Name = aa.lu(-1509318847);
            this.textBoxPositionYMaxAlt.Size = new Size(120, 31);
            this.textBoxPositionYMaxAlt.TabIndex = 3;
            this.textBoxPositionYMaxAlt.Text = aa.lu(-1509315091);
            this.textBoxPositionYMaxAlt.TextAlign = HorizontalAlignment.Right;
            this.labelPositionYMaxAlt.AutoSize = true;
            this.labelPositionYMaxAlt.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelPositionYMaxAlt.Location = new Point(13, 101);
            this.labelPositionYMaxAlt.Name = aa.lu(-1509313332);
            this.labelPositionYMaxAlt.Size = new Size(93, 24);
            this.labelPositionYMaxAlt.TabIndex = 2;
            this.labelPositionYMaxAlt.Text = aa.lu(-1509315103);
            this.textBoxPositionYMinAlt.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxPositionYMinAlt.Location = new Point(13, 56);
            this.textBoxPositionYMinAlt.Name = aa.lu(-1509316790);
            this.textBoxPositionYMinAlt.Size = new Size(120, 31);
            this.textBoxPositionYMinAlt.TabIndex = 1;
            this.textBoxPositionYMinAlt.Text = aa.lu(-1509320680);
            this.textBoxPositionYMinAlt.TextAlign = HorizontalAlignment.Right;
            this.labelPositionYMinAlt.AutoSize = true;
            this.labelPositionYMinAlt.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelPositionYMinAlt.Location = new Point(11, 27);
            this.labelPositionYMinAlt.Name = aa.lu(-1509313327);
            this.labelPositionYMinAlt.Size = new Size(88, 24);
            this.labelPositionYMinAlt.TabIndex = 0;
            this.labelPositionYMinAlt.Text = aa.lu(-1509315200);
            this.radioButtonPositionYAlt.Appearance = Appearance.Button;
            this.radioButtonPositionYAlt.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.radioButtonPositionYAlt.Location = new Point(162, 24);
            this.radioButtonPositionYAlt.Name = aa.lu(-1509316775);
            this.radioButtonPositionYAlt.Size = new Size(150, 33);
            this.radioButtonPositionYAlt.TabIndex = 3;
            this.radioButtonPositionYAlt.Text = aa.lu(-1509317702);
            this.radioButtonPositionYAlt.TextAlign = ContentAlignment.MiddleCenter;
            this.radioButtonPositionYAlt.UseVisualStyleBackColor = true;
            this.groupBoxPositionXAlt.Controls.Add(this.textBoxPositionXMaxAlt);
            this.groupBoxPositionXAlt.Controls.Add(this.labelPositionXMaxAlt);
            this.groupBoxPositionXAlt.Controls.Add(this.textBoxPositionXMinAlt);
            this.groupBoxPositionXAlt.Controls.Add(this.labelPositionXMinAlt);
            this.groupBoxPositionXAlt.Font = new Font(aa.lu(-1509320688), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.groupBoxPositionXAlt.Location = new Point(6, 63);
            this.groupBoxPositionXAlt.Name = aa.lu(-1509312688);
            this.groupBoxPositionXAlt.Size = new Size(150, 180);
            this.groupBoxPositionXAlt.TabIndex = 2;
            this.groupBoxPositionXAlt.TabStop = false;
            this.groupBoxPositionXAlt.Text = aa.lu(-1509318049);
            this.textBoxPositionXMaxAlt.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxPositionXMaxAlt.Location = new Point(15, 130);
            this.textBoxPositionXMaxAlt.Name = aa.lu(-1509316763);
            this.textBoxPositionXMaxAlt.Size = new Size(120, 31);
            this.textBoxPositionXMaxAlt.TabIndex = 3;
            this.textBoxPositionXMaxAlt.Text = aa.lu(-1509315091);
            this.textBoxPositionXMaxAlt.TextAlign = HorizontalAlignment.Right;
            this.labelPositionXMaxAlt.AutoSize = true;
            this.labelPositionXMaxAlt.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelPositionXMaxAlt.Location = new Point(13, 101);
            this.labelPositionXMaxAlt.Name = aa.lu(-1509313380);
            this.labelPositionXMaxAlt.Size = new Size(93, 24);
            this.labelPositionXMaxAlt.TabIndex = 2;
            this.labelPositionXMaxAlt.Text = aa.lu(-1509315103);
            this.textBoxPositionXMinAlt.Font = new Font(aa.lu(-1509320688), 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxPositionXMinAlt.Location = new Point(13, 56);
            this.textBoxPositionXMinAlt.Name = aa.lu(-1509316748);
            this.textBoxPositionXMinAlt.Size = new Size(120, 31);
            this.textBoxPositionXMinAlt.TabIndex = 1;
            this.textBoxPositionXMinAlt.Text = aa.lu(-1509320680);
            this.textBoxPositionXMinAlt.TextAlign = HorizontalAlignment.Right;
            this.labelPositionXMinAlt.AutoSize = true;
            this.labelPositionXMinAlt.Font = new Font(aa.lu(-1509320688), 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelPositionXMinAlt.Location = new Point(11, 27);
            this.labelPositionXMinAlt.Name = aa.lu(-1509313375);
            this.labelPositionXMinAlt.Size = new Size(88, 24);
            this.labelPositionXMinAlt.TabIndex = 0;
            this.labelPositionXMinAlt.Text = aa.lu(-1509315200);
            this.radioButtonPositionXAlt.Appearance = Appearance.Button;
            this.radioButtonPositionXAlt.Checked = true;
            this.radioButtonPositionXAlt.Font = new Font(aa.lu(-1509320688), 12.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.radioButtonPositionXAlt.Location = new Point(6, 24);
            this.radioButtonPositionXAlt.Name = aa.lu(-1509316853);
            this.radioButtonPositionXAlt.Size = new Size(150, 33);
            this.radioButtonPositionXAlt.TabIndex = 1;
            this.radioButtonPositionXAlt.TabStop = true;
            this.radioButtonPositionXAlt.Text = aa.lu(-1509318143);
            this.radioButtonPositionXAlt.TextAlign = ContentAlignment.MiddleCenter;
            this.radioButtonPositionXAlt.UseVisualStyleBackColor = true;
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.ClientSize = new Size(520, 390);
            this.ControlBox = false;
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = aa.lu(-1509316841);
            this.ShowInTaskbar = false;
            this.Text = aa.lu(-1509316803);
            this.Load += new EventHandler(this.DynSelectWizard_Load);
            this.tabControl.ResumeLayout(false);
            this.tabPageTools.ResumeLayout(false);
            this.groupBoxTools.ResumeLayout(false);
            ((ISupportInitialize)this.dataGridViewTools).EndInit();
            this.tabPageSize.ResumeLayout(false);
            this.groupBoxSize.ResumeLayout(false);
            this.groupBoxSize3.ResumeLayout(false);
            this.groupBoxSize3.PerformLayout();
            this.groupBoxSize2.ResumeLayout(false);
            this.groupBoxSize2.PerformLayout();
            this.groupBoxSize1.ResumeLayout(false);
            this.groupBoxSize1.PerformLayout();
            this.tabPagePosition.ResumeLayout(false);
            this.groupBoxPosition.ResumeLayout(false);
            this.groupBoxReferencePoint.ResumeLayout(false);
            this.groupBoxPositionY.ResumeLayout(false);
            this.groupBoxPositionY.PerformLayout();
            this.groupBoxPositionX.ResumeLayout(false);
            this.groupBoxPositionX.PerformLayout();
            this.tabPageDepth.ResumeLayout(false);
            this.groupBoxDepth.ResumeLayout(false);
            this.groupBoxDepthRange.ResumeLayout(false);
            this.groupBoxDepthRange.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.groupBoxReferencePointAlt.ResumeLayout(false);
            this.groupBoxPositionYAlt.ResumeLayout(false);
            this.groupBoxPositionYAlt.PerformLayout();
            this.groupBoxPositionXAlt.ResumeLayout(false);
            this.groupBoxPositionXAlt.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
