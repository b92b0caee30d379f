/*
 * Runs a floating shape-editing window whose toolbar buttons switch modes or run commands on the
 * shared FormDraw.Instance, with a Move panel for typed coordinates. A layout timer calls
 * MonitorLayout, which shows or parks the Move panel depending on the selection and steps the
 * client height toward the stacked panels. The same tick hands focus between this window and the
 * MDI parent as the pointer leaves or enters. A second timer copies the primary node's center
 * point into the X and Y boxes while the panel is shown in Exact mode, caching the last point in
 * the panel's Tag. Move parses both boxes with Units and passes them through Units.toMM to
 * MoveSelectedNodes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CaldaRen;
using ArtControlLibrary;
using ArtDataSet;
using ArtDisplay;
using CydeDor;
using ArtMessageBox;
using ArtTouch;
using SettingsData;

namespace ArtDraw
{
	public class DynEditingTools : Form
	{
        #region Field Definitions

        #region TagInformation
        /// <summary>
        /// Focus handoff counter for MonitorLayout: outside the window it rises toward 1 while the
        /// MDI parent gets focus, and inside it falls toward -1 while this window takes focus.
        /// </summary>
        private int focusState = 0;
        #endregion
        #region ControlsAndComponents
        /// <summary>
        /// Holds the two timers and the error provider, so disposing this container releases them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip;
        public ToolStripButton btnJoin;
        public ToolStripButton btnSelect;
        public ToolStripButton btnMove;
        public ToolStripButton btnSubtract;
        public ToolStripButton btnAdd;
        public ToolStripButton btnBreak;
        public ToolStripButton btnToArc;
        public ToolStripButton btnConnect;
        public ToolStripButton btnToLine;
        public ToolStripButton btnShape;
        private GroupBox moveGroup;
        private Label label3;
        private Label label2;
        private TextBox txtY;
        /// <summary>
        /// Ticks OnTickMoveTimer. It is enabled when the Move panel's visibility changes, when
        /// Exact changes and after a move, and it turns itself off in Relative mode or when the
        /// panel is hidden.
        /// </summary>
        private Timer timerYieldFocus;
        /// <summary>
        /// Ticks MonitorLayout, whose interval switches between 10 ms while resizing and 100 ms
        /// once the height is reached.
        /// </summary>
        private Timer timerMonitorPosition;
        /// <summary>
        /// Labelled "Relative"; checking it writes 0 into both boxes, and while it is checked the
        /// coordinate refresh stays off.
        /// </summary>
        private RadioButton radioNodeLocation;
        /// <summary>
        /// Labelled "Exact" and checked at start; any change to it re-enables the coordinate
        /// refresh.
        /// </summary>
        private RadioButton radioDrawingLocation;
        private ErrorProvider errorProvider;
        private TextBox txtX;
        private Button btnMove2;
        public ToolStripButton btnChamfer;
        public ToolStripButton btnFillet;
        #endregion
        #endregion
        public DynEditingTools()
		{
            InitializeComponent();
            this.ShowInTaskbar = false;
            Size sz = this.ClientSize;
            // The window starts with only the tool strip; MonitorLayout then grows it to fit the
            // visible groups.
            this.ClientSize = new Size(sz.Width, toolStrip.Height);
            // toolSize is static, so each new instance overwrites the value shared by all of them.
            toolSize = this.Size;
            this.Size = toolSize;
        }
        /// <summary>
        /// This starting value is replaced as soon as the constructor runs.
        /// </summary>
        private static Size toolSize = new Size(463, 76);
        /// <summary>
        /// Looked up through ResourceStrings on every access and used as the help file for every
        /// help call in this window.
        /// </summary>
        private static string WebHelpFile { get { return ResourceStrings.LookupString(25866413); } }
        private void MonitorLayout(object sender, EventArgs e)
        {
            // Hiding stops the timer, but the rest of this tick still runs.
            if (!Visible) timerMonitorPosition.Enabled = false;
            // With no drawing form there is no selection to test, so the layout is left as it is.
            if (FormDraw.Instance == null) return;
            List<GroupBox> visibleGroups = new List<GroupBox>();
            List<GroupBox> hiddenGroups = new List<GroupBox>();
            int controlTop = 0;
            // The move panel is shown only while the primary selected node is also in the selected
            // set.
            if (FormDraw.Instance.SelectedDrawingNode != null && FormDraw.Instance.SelectedNodes.Contains(FormDraw.Instance.SelectedDrawingNode))
                visibleGroups.Add(moveGroup);
            else hiddenGroups.Add(moveGroup);

            int controlTopOffset = toolStrip.Bottom;
            // Hidden groups are parked past the right edge (for example, a width of 463 gives 509)
            // as well as being hidden.
            int offLeft = (int)(Width * 1.1f);

            foreach (GroupBox group in visibleGroups)
            {
                if (group.Visible && group.Left == 12 && group.Top == controlTop) continue;
                // Groups stack from the tool strip's bottom at x = 12, and each adds its height
                // plus a 10-pixel gap, so the 85-pixel Move panel advances controlTop to 95.
                group.Top = controlTop + controlTopOffset;
                group.Left = 12;
                controlTop += group.Height + 10;
                group.Visible = true;
            }

            foreach (GroupBox group in hiddenGroups)
            {
                // A group is rehidden only if it is visible or not yet parked, so steady ticks
                // leave hidden groups untouched.
                if (group.Visible || group.Left != offLeft)
                {
                    group.Visible = false;
                    group.Left = offLeft;
                }
            }

            // The target client height is the stacked visible groups plus the tool strip.
            controlTop += toolStrip.Height;

            // With the Move panel shown the target is 95 plus the tool strip height; with no
            // visible group it is just the tool strip height, the same height the constructor
            // starts with.
            if (ClientSize.Height != controlTop)
            {
                // AutoSize, switched on in InitializeComponent, is turned off before the height is
                // changed by hand.
                this.AutoSize = false;
                double delta = controlTop - ClientSize.Height;
                if (controlTop > ClientSize.Height) ClientSize = new Size(ClientSize.Width, ClientSize.Height + (int)Math.Max(1, delta / 5));
                else if (controlTop < ClientSize.Height) ClientSize = new Size(ClientSize.Width, ClientSize.Height + (int)Math.Min(-1, delta / 5));
                // Each resize step is a fifth of the remaining gap, at least one pixel, and this
                // faster tick animates the window toward its target height. For example, growing
                // from 80 to 180 gives a delta of 100 and a step of 20, while a gap of 3 still
                // moves by 1.
                timerMonitorPosition.Interval = 10; // update faster while resizing window to current layout
                // Update repaints at once, so each animation step is drawn before the next tick.
                Update();
            }
            else timerMonitorPosition.Interval = 100; // update slower while window already at correct height

            if (!Bounds.Contains(Control.MousePosition))
            {
                // focusState stays within -1..1, so focus is not requested on every tick. Each
                // time the pointer crosses the window edge, focus is set twice, on two consecutive
                // ticks, and then left alone.
                if (focusState < 1)
                {
                    SettingsData.Globals.MdiParent.Focus();
                    focusState++;
                }
            }
            else
            {
                if (focusState > -1)
                {
                    Focus();
                    focusState--;
                }
            }
        }
        #region ButtonEvents
        /// <summary>
        /// Each handler ignores clicks while FormDraw.Instance is null. Select and Move flip a mode
        /// flag, while Delete, Join and Break act on the current selection at once.
        /// </summary>
        private void OnClickSelect(object sender, EventArgs e) { if (FormDraw.Instance == null) return; FormDraw.Instance.SelectingNodes = !FormDraw.Instance.SelectingNodes; }
        private void OnClickMove(object sender, EventArgs e) { if (FormDraw.Instance == null) return; FormDraw.Instance.MovingNodes = !FormDraw.Instance.MovingNodes; }
        private void OnClickDelete(object sender, EventArgs e) { if (FormDraw.Instance == null) return; FormDraw.Instance.DeleteSelectedNodes(true); }
        private void OnCLickJoin(object sender, EventArgs e) { if (FormDraw.Instance == null) return; FormDraw.Instance.JoinSelectedNodes(FormDraw.NodeJoinMode.MergeCenter, true); }
        private void OnClickBreak(object sender, EventArgs e) { if (FormDraw.Instance == null) return; FormDraw.Instance.BreakSelectedNode(true); }

        /// <summary>
        /// The coordinate refresh runs only while the move panel is visible.
        /// </summary>
        private void OnCheckedMoveGroup(object sender, EventArgs e) { timerYieldFocus.Enabled = moveGroup.Visible; }

        /// <summary>
        /// Returns with the timer unchanged when there is no drawing form or no primary node, so
        /// the refresh resumes once a node is selected.
        /// </summary>
        private void OnTickMoveTimer(object sender, EventArgs e)
        {
            DPoint3D loc;
            if (FormDraw.Instance == null || FormDraw.Instance.SelectedDrawingNode == null) return;
            // With "Relative" checked the boxes keep user input, so the refresh stops and the cache
            // is cleared. The next refresh will then rewrite the boxes.
            if (!moveGroup.Visible || radioNodeLocation.Checked)
            {
                timerYieldFocus.Enabled = false;
                moveGroup.Tag = null;
                return;
            }
            // Tag caches the last location written to the text boxes, so typed values are
            // overwritten only when the node actually moves.
            DPoint3D lastLocation = moveGroup.Tag as DPoint3D;
            // With no cached point the second test is skipped; otherwise Equals compares the fresh
            // center point with the one already shown.
            if (lastLocation != null && (loc = FormDraw.Instance.SelectedDrawingNode.CenterPoint).Equals(lastLocation)) return;
            // The cache and loc both take the fresh point, so the next tick compares against what
            // the boxes now show.
            moveGroup.Tag = loc = FormDraw.Instance.SelectedDrawingNode.CenterPoint;
            txtX.Text = Units.GetString(loc.X);
            txtY.Text = Units.GetString(loc.Y);
        }

        protected override void SetVisibleCore(bool value)
        {
            // The layout timer runs only while the window is shown; MonitorLayout also stops it
            // once the window is hidden.
            timerMonitorPosition.Enabled = value;
            base.SetVisibleCore(value);
        }

        private void OnValidatingTextInput(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            // Hidden boxes are not validated, so hiding the move panel cannot trap focus in an
            // invalid box.
            if (!txt.Visible) return;
            bool isValid = false;
            double val = 0;
            // This check uses double.TryParse with the current culture, while the Move button
            // parses again with Units.TryParse.
            isValid = double.TryParse(txt.Text, out val);
            if (!isValid)
            {
                // Cancelling keeps focus in the box until its text parses as a number.
                e.Cancel = true;
                txt.SelectAll();
                errorProvider.SetError(txt, "Value must be numeric.");
            }
        }

        private void OnValidatedTextInput(object sender, EventArgs e)
        {
            // Clears the error marks on both boxes, not just the sender.
            errorProvider.Clear();
        }

        private void OnClickMove2(object sender, EventArgs e)
        {
            if (FormDraw.Instance == null) return;
            double x, y;
            // Both boxes must parse; otherwise a message box is shown and nothing moves.
            if (Units.TryParse(txtX.Text, out x) && Units.TryParse(txtY.Text, out y))
            {
                // "Exact" moves the nodes to the typed point; "Relative" passes the values as an
                // offset.
                bool relative = radioNodeLocation.Checked;
                FormDraw.Instance.MoveSelectedNodes(new DPoint2D(Units.toMM(x), Units.toMM(y)), relative);
                // Restarts the refresh so the boxes show the node's position after the move.
                timerYieldFocus.Enabled = true;
            }
            else ArtMessageBox.MessageBoxEx.Show("Could not parse given values into numbers.");
        }

        private void OnClickChamfer(object sender, EventArgs e)
        {
            if (FormDraw.Instance == null) return;
            // The dialog is shown without an owner, unlike the Fillet dialog built in
            // InitializeComponent.
            DynNumberInput tip = new DynNumberInput(1);
            // The value must be positive; zero or less cannot be entered.
            tip.numericUpDown.Minimum = 0.0001M;
            tip.Text = "Chamfer";
            // The dialog copies this window's TopMost setting so it stacks the same way.
            tip.TopMost = this.TopMost;
            tip.HelpRequested += delegate(object s, HelpEventArgs hlpevent)
            {
                Help.ShowHelp(s as Control, WebHelpFile, HelpNavigator.KeywordIndex, "Chamfer");
                hlpevent.Handled = true;
            };
            // On OK the value's text is appended after a space to the command passed to Execute;
            // Cancel sends nothing.
            if (tip.ShowDialog() == DialogResult.OK)
                FormDraw.Instance.Execute("FLATFILLET " + tip.Value);
        }

        #endregion

        private void OnHelpRequested(object sender, HelpEventArgs e)
        {
            // Selection help takes priority over the other modes while Select is on and there is
            // no primary node or no selected nodes.
            if (this.btnSelect.Checked &&
                (FormDraw.Instance.SelectedDrawingNode == null || 
                (FormDraw.Instance.SelectedDrawingNode != null && FormDraw.Instance.SelectedNodes.Count == 0)))
            {
                Help.ShowHelp(this, WebHelpFile, HelpNavigator.KeywordIndex, "Closed_Shape_Selection");
            }
            else if (this.btnShape.Checked)
            {
                Help.ShowHelp(this, WebHelpFile, HelpNavigator.KeywordIndex, "Closed_Shape_Creation");
            }
            else if (this.btnSelect.Checked)
            {
                // The topic name for selection comes from ResourceStrings by id rather than from a
                // literal.
                Help.ShowHelp(this, WebHelpFile, HelpNavigator.KeywordIndex, ResourceStrings.LookupString(25867805));
            }
            else if (this.btnMove.Checked)
            {
                Help.ShowHelp(this, WebHelpFile, HelpNavigator.KeywordIndex, "Move_Nodes");
            }
            else if (this.btnAdd.Checked)
            {
                Help.ShowHelp(this, WebHelpFile, HelpNavigator.KeywordIndex, "Add_Node");
            }
            else if (this.btnSubtract.Checked)
            {
                Help.ShowHelp(this, WebHelpFile, HelpNavigator.KeywordIndex, "Delete_Selected_Nodes");
            }
            else if (this.btnJoin.Checked)
            {
                Help.ShowHelp(this, WebHelpFile, HelpNavigator.KeywordIndex, "Join_Nodes");
            }
            else if (this.btnBreak.Checked)
            {
                Help.ShowHelp(this, WebHelpFile, HelpNavigator.KeywordIndex, "Break_Node");
            }
            else if (this.btnConnect.Checked)
            {
                Help.ShowHelp(this, WebHelpFile, HelpNavigator.KeywordIndex, "Connect_Nodes");
            }
            else if (this.btnToArc.Checked)
            {
                Help.ShowHelp(this, WebHelpFile, HelpNavigator.KeywordIndex, "Convert_to_Arc");
            }
            else if (this.btnToLine.Checked)
            {
                Help.ShowHelp(this, WebHelpFile, HelpNavigator.KeywordIndex, "Convert_to_Line");
            }
            else if (this.btnChamfer.Checked)
            {
                Help.ShowHelp(this, WebHelpFile, HelpNavigator.KeywordIndex, "Chamfer");
            }
            else if (this.btnFillet.Checked)
            {
                Help.ShowHelp(this, WebHelpFile, HelpNavigator.KeywordIndex, "Fillet");
            }

            // The request is marked handled even when no tool is checked and no topic is shown.
            e.Handled = true;
        }

        /// <summary>
        /// Only the components container is disposed here; base.Dispose handles the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar and Move panel and wires the handlers, several of them inline. Shape
        /// and Add flip mode flags, Connect joins in Connect mode, and To Arc and To Line only set
        /// their flags to true. Fillet mirrors Chamfer but sends ROUNDFILLET and passes this window
        /// as owner. Load starts the layout timer, and closing stops it before invoking
        /// Globals.ActivateSelect on the MDI parent. The 348x206 client size set here is cut down
        /// to the tool strip by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip = new ToolStrip();
            this.btnShape = new ToolStripButton();
            this.btnSelect = new ToolStripButton();
            this.btnMove = new ToolStripButton();
            this.btnAdd = new ToolStripButton();
            this.btnSubtract = new ToolStripButton();
            this.btnJoin = new ToolStripButton();
            this.btnBreak = new ToolStripButton();
            this.btnConnect = new ToolStripButton();
            this.btnToArc = new ToolStripButton();
            this.btnToLine = new ToolStripButton();
            this.btnChamfer = new ToolStripButton();
            this.btnFillet = new ToolStripButton();
            this.moveGroup = new GroupBox();
            this.txtX = new TextBox();
            this.radioNodeLocation = new RadioButton();
            this.radioDrawingLocation = new RadioButton();
            this.btnMove2 = new Button();
            this.label3 = new Label();
            this.txtY = new TextBox();
            this.label2 = new Label();


            this.timerYieldFocus = new Timer(components);
            this.timerMonitorPosition = new Timer(components);
            this.errorProvider = new ErrorProvider(components);


            this.toolStrip.SuspendLayout();
            this.moveGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnShape, this.btnSelect, this.btnMove, this.btnAdd, this.btnSubtract, this.btnJoin,
            this.btnBreak, this.btnConnect, this.btnToArc, this.btnToLine, btnChamfer, btnFillet});
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(348, 106);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip1";
            // 
            // btnShape
            // 
            this.btnShape.AutoSize = false;
            this.btnShape.Image = ButtonImages.Shape();
            this.btnShape.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnShape.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnShape.Name = "btnShape";
            this.btnShape.Size = new System.Drawing.Size(40, 50);
            this.btnShape.Text = "Shape";
            this.btnShape.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnShape.Click += delegate(object sender, EventArgs e) 
            {
                if (FormDraw.Instance == null) return;
                FormDraw.Instance.SelectingShape = !FormDraw.Instance.SelectingShape;
            };
            // 
            // btnSelect
            // 
            this.btnSelect.AutoSize = false;
            this.btnSelect.Image = ButtonImages.SelectShape();
            this.btnSelect.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(40, 50);
            this.btnSelect.Text = "Select";
            this.btnSelect.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnSelect.Click += new System.EventHandler(this.OnClickSelect);
            // 
            // btnMove
            // 
            this.btnMove.AutoSize = false;
            this.btnMove.Image = ButtonImages.Move();
            this.btnMove.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnMove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnMove.Name = "btnMove";
            this.btnMove.Size = new System.Drawing.Size(40, 50);
            this.btnMove.Text = "Move";
            this.btnMove.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnMove.Click += new System.EventHandler(this.OnClickMove);
            // 
            // btnAdd
            // 
            this.btnAdd.AutoSize = false;
            this.btnAdd.Image = ButtonImages.Add();
            this.btnAdd.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(40, 50);
            this.btnAdd.Text = "Add";
            this.btnAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnAdd.Click += delegate(object sender, EventArgs e)
            {
                if (FormDraw.Instance == null) return;
                FormDraw.Instance.AddingNodes = !FormDraw.Instance.AddingNodes;
            };
            // 
            // btnSubtract
            // 
            this.btnSubtract.AutoSize = false;
            this.btnSubtract.Image = ButtonImages.Delete();
            this.btnSubtract.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnSubtract.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSubtract.Name = "btnSubtract";
            this.btnSubtract.Size = new System.Drawing.Size(50, 50);
            this.btnSubtract.Text = "Delete";
            this.btnSubtract.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnSubtract.Click += new System.EventHandler(this.OnClickDelete);
            // 
            // btnJoin
            // 
            this.btnJoin.AutoSize = false;
            this.btnJoin.Image = ButtonImages.Join();
            this.btnJoin.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnJoin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnJoin.Name = "btnJoin";
            this.btnJoin.Size = new System.Drawing.Size(40, 50);
            this.btnJoin.Text = "Join";
            this.btnJoin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnJoin.Click += new System.EventHandler(this.OnCLickJoin);
            // 
            // btnBreak
            // 
            this.btnBreak.AutoSize = false;
            this.btnBreak.Image = ButtonImages.Break();
            this.btnBreak.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnBreak.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBreak.Name = "btnBreak";
            this.btnBreak.Size = new System.Drawing.Size(40, 50);
            this.btnBreak.Text = "Break";
            this.btnBreak.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnBreak.Click += new System.EventHandler(this.OnClickBreak);
            // 
            // btnConnect
            // 
            this.btnConnect.AutoSize = false;
            this.btnConnect.Image = ButtonImages.Connect();
            this.btnConnect.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnConnect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(55, 50);
            this.btnConnect.Text = "Connect";
            this.btnConnect.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnConnect.Click += delegate(object sender, EventArgs e)
            {
                if (FormDraw.Instance == null) return;
                FormDraw.Instance.JoinSelectedNodes(FormDraw.NodeJoinMode.Connect, true);
            };
            // 
            // btnToArc
            // 
            this.btnToArc.AutoSize = false;
            this.btnToArc.Image = ButtonImages.Arc();
            this.btnToArc.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnToArc.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnToArc.Name = "btnToArc";
            this.btnToArc.Size = new System.Drawing.Size(45, 50);
            this.btnToArc.Text = "To Arc";
            this.btnToArc.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnToArc.Click += delegate(object sender, EventArgs e)
            {
                if (FormDraw.Instance == null) return;
                FormDraw.Instance.ConvertingToArc = true;
            };
            // 
            // btnToLine
            // 
            this.btnToLine.AutoSize = false;
            this.btnToLine.Image = ButtonImages.Line();
            this.btnToLine.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnToLine.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnToLine.Name = "btnToLine";
            this.btnToLine.Size = new System.Drawing.Size(45, 50);
            this.btnToLine.Text = "To Line";
            this.btnToLine.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnToLine.Click += delegate(object sender, EventArgs e)
            {
                if (FormDraw.Instance == null) return;
                FormDraw.Instance.ConvertingToLine = true;
            };
            // 
            // btnChamfer
            // 
            this.btnChamfer.AutoSize = false;
            this.btnChamfer.Image = ButtonImages.Chamfer();
            this.btnChamfer.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnChamfer.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnChamfer.Name = "btnChamfer";
            this.btnChamfer.Size = new System.Drawing.Size(52, 50);
            this.btnChamfer.Text = "Chamfer";
            this.btnChamfer.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnChamfer.Click += new System.EventHandler(this.OnClickChamfer);
            // 
            // btnFillet
            // 
            this.btnFillet.AutoSize = false;
            this.btnFillet.Image = ButtonImages.Fillet();
            this.btnFillet.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnFillet.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFillet.Name = "btnFillet";
            this.btnFillet.Size = new System.Drawing.Size(48, 50);
            this.btnFillet.Text = "Fillet";
            this.btnFillet.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnFillet.Click += delegate(object sender, EventArgs e)
            {
                if (FormDraw.Instance == null) return;
                DynNumberInput tip = new DynNumberInput(1);
                tip.numericUpDown.Minimum = 0.0001M;
                tip.Text = "Fillet";
                tip.TopMost = this.TopMost;
                tip.HelpRequested += delegate(object s, HelpEventArgs hlpevent) 
                {
                    Help.ShowHelp(s as Control, WebHelpFile, HelpNavigator.KeywordIndex, "Fillet");
                    hlpevent.Handled = true;
                };
                if (tip.ShowDialog(this) == DialogResult.OK)
                    FormDraw.Instance.Execute("ROUNDFILLET " + tip.Value);
            };
            // 
            // moveGroup
            // 
            this.moveGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.moveGroup.Controls.Add(this.txtX);
            this.moveGroup.Controls.Add(this.radioNodeLocation);
            this.moveGroup.Controls.Add(this.radioDrawingLocation);
            this.moveGroup.Controls.Add(this.btnMove2);
            this.moveGroup.Controls.Add(this.label3);
            this.moveGroup.Controls.Add(this.txtY);
            this.moveGroup.Controls.Add(this.label2);
            this.moveGroup.Location = new System.Drawing.Point(12, 109);
            this.moveGroup.Name = "Move";
            this.moveGroup.Size = new System.Drawing.Size(324, 85);
            this.moveGroup.TabIndex = 1;
            this.moveGroup.TabStop = false;
            this.moveGroup.Text = "Move";
            this.moveGroup.VisibleChanged += new System.EventHandler(this.OnCheckedMoveGroup);
            // 
            // txtX
            // 
            this.txtX.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtX.Location = new System.Drawing.Point(39, 19);
            this.txtX.Name = "txtX";
            this.txtX.Size = new System.Drawing.Size(115, 24);
            this.txtX.TabIndex = 7;
            this.txtX.Validating += new System.ComponentModel.CancelEventHandler(OnValidatingTextInput);
            this.txtX.Validated += new EventHandler(OnValidatedTextInput);
            // 
            // radioNodeLocation
            // 
            this.radioNodeLocation.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioNodeLocation.Location = new System.Drawing.Point(160, 19);
            this.radioNodeLocation.Name = "radioNodeLocation";
            this.radioNodeLocation.Size = new System.Drawing.Size(78, 24);
            this.radioNodeLocation.TabIndex = 6;
            this.radioNodeLocation.Text = "Relative";
            this.radioNodeLocation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioNodeLocation.UseVisualStyleBackColor = true;
            this.radioNodeLocation.CheckedChanged += delegate(object sender, EventArgs e) 
            {
                if (this.radioNodeLocation.Checked)
                {
                    this.txtX.Text = "0";
                    this.txtY.Text = "0";
                }
            };
            // 
            // radioDrawingLocation
            // 
            this.radioDrawingLocation.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioDrawingLocation.Checked = true;
            this.radioDrawingLocation.Location = new System.Drawing.Point(160, 46);
            this.radioDrawingLocation.Name = "radioDrawingLocation";
            this.radioDrawingLocation.Size = new System.Drawing.Size(78, 25);
            this.radioDrawingLocation.TabIndex = 5;
            this.radioDrawingLocation.TabStop = true;
            this.radioDrawingLocation.Text = "Exact";
            this.radioDrawingLocation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioDrawingLocation.UseVisualStyleBackColor = true;
            this.radioDrawingLocation.CheckedChanged += delegate(object sender, EventArgs e)
            {
                this.timerYieldFocus.Enabled = true;
            };
            // 
            // btnMove2
            // 
            this.btnMove2.Location = new System.Drawing.Point(244, 19);
            this.btnMove2.Name = "btnMove2";
            this.btnMove2.Size = new System.Drawing.Size(74, 52);
            this.btnMove2.TabIndex = 4;
            this.btnMove2.Text = "Move";
            this.btnMove2.UseVisualStyleBackColor = true;
            this.btnMove2.Click += new System.EventHandler(this.OnClickMove2);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(20, 52);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(21, 18);
            this.label3.TabIndex = 3;
            this.label3.Text = "Y:";
            // 
            // txtY
            // 
            this.txtY.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtY.Location = new System.Drawing.Point(39, 49);
            this.txtY.Name = "txtY";
            this.txtY.Size = new System.Drawing.Size(115, 24);
            this.txtY.TabIndex = 2;
            this.txtY.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidatingTextInput);
            this.txtY.Validated += new EventHandler(this.OnValidatedTextInput);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(20, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(22, 18);
            this.label2.TabIndex = 1;
            this.label2.Text = "X:";
            // 
            // timerYieldFocus
            // 
            this.timerYieldFocus.Tick += new System.EventHandler(this.OnTickMoveTimer);
            // 
            // timerMonitorPosition
            // 
            this.timerMonitorPosition.Enabled = true;
            this.timerMonitorPosition.Tick += new System.EventHandler(this.MonitorLayout);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // DynEditingTools
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(348, 206);
            this.Controls.Add(this.moveGroup);
            this.Controls.Add(this.toolStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "DynEditingTools";
            this.Text = "Shape Editing Tools";
            this.FormClosing += delegate(object sender, FormClosingEventArgs e) 
            {
                this.timerMonitorPosition.Enabled = false;
                Globals.ActivateSelect.Invoke(Globals.MdiParent, null);
            };
            this.Load += delegate(object sender, EventArgs e) 
            {
                this.timerMonitorPosition.Enabled = true;
            };
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.moveGroup.ResumeLayout(false);
            this.moveGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
