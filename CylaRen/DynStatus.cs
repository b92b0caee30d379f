#region File Description

/* Status */

#endregion

#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Art;

#endregion

namespace CylaRen
{
    public partial class DynStatus : Form, IControllerStatus
    {
        #region Private Vars

        #endregion

        #region Event Handlers

        public static DynStatus Instance;
        public Pendant pendant;

        public DynStatus()
        {
            // The last constructed form is the one setStatusText writes to.
            Instance = this;
            InitializeComponent();
            // Lets pending window messages be handled before the constructor returns.
            Application.DoEvents();
        }

        /// <summary>
        /// Matches pagesBoards' designer width of 230.
        /// </summary>
        public static int parentWidth = 230;

        /// <summary>
        /// Callable from any thread, since the text is set on the UI thread through Invoke. Needs a
        /// constructed Instance, and returns once the box is disposed.
        /// </summary>
        public static void setStatusText(string text)
        {
            if (Instance.txtNumLeadBoards.IsDisposed)
                return;

            // Invoke blocks the calling thread until the UI thread has run the delegate, so the
            // text is set by the time setStatusText returns.
            Instance.txtNumLeadBoards.Invoke((MethodInvoker)delegate()
            { Instance.txtNumLeadBoards.Text = text; });
        }

        private void DynStatus_Load(object sender, EventArgs e)
        {
            // Needs a Parent, so the form must be hosted inside another control.
            Parent.Width = parentWidth;
            // The pendant control is handed to MachController.I before Start is called on it.
            MachController.I.Pendant = pendantControl;
            pendantControl.Start();

            // Puts the buttons owned by AccessoryTab onto the Accessories tab page.
            ButtonManager.I.FillOwner(AccessoryButtonOwner.AccessoryTab, TabAccessories);
        }

        private void Pendant_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks until the settings dialog closes, with this form as its owner.
            DynPendantSettings dlg = new DynPendantSettings();
            dlg.ShowDialog(this);
        }

        private void TabPendant_Click(object sender, EventArgs e)
        {
        }

        private void treeViewInfo_NodeMouseClick(object sender, EventArgs e)
        {
        }

        public object Parse(string inString)
        {
            // Hands the string to Parser.Parse and returns its result unchanged.
            return Parser.Parse(inString);
        }

        #endregion

        #region Custom Methods

        /// <summary>
        /// Wired to pagesBoards.SizeChanged. It moves the host width one pixel toward the width
        /// that gives txtActiveFunctions its designer width of 178. Each change resizes the
        /// anchored pagesBoards and raises this event again, so it repeats until 178 is reached.
        /// </summary>
        private void tabControl1_SizeChanged(object sender, EventArgs e)
        {
            // Any exception, such as one from a missing Parent, is swallowed and the width stays
            // as it is.
            try
            {
                if (txtActiveFunctions.Width == 178)
                    return;

                // Example: at width 180 the host shrinks to 179; the anchored controls shrink with
                // it, txtActiveFunctions reads 179, and the next SizeChanged call brings it to
                // 178, where the loop stops.
                if (txtActiveFunctions.Width > 178)
                    Parent.Width -= 1;
                if (txtActiveFunctions.Width < 178)
                    Parent.Width += 1;
                // Processes pending messages so layout catches up with the new width.
                Application.DoEvents();
            }
            catch (Exception)
            { }
        }

        private void pagesBoards_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any tab change turns highlighting off.
            FormCylaRen.I.artDisplay.Art3D.ShowHighlightedPaths = false;
        }

        #endregion

        /// <summary>
        /// Disposes the designer components container when it exists, then lets the Form release
        /// its own resources.
        /// </summary>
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
        /// Builds the control tree with layout suspended. pagesBoards gets its size before its
        /// SizeChanged handler is attached, so the resize loop does not run during construction.
        /// VisibleChanged sets the host back to parentWidth each time the form becomes visible.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Digital Light Pen not found.");

            this.Pendant = new System.Windows.Forms.Button();
            this.pagesBoards = new System.Windows.Forms.TabControl();
            this.TabPendant = new System.Windows.Forms.TabPage();
            this.label9 = new System.Windows.Forms.Label();
            this.txtActiveFunctions = new System.Windows.Forms.TextBox();
            this.pendantControl = new CylaRen.Pendant();
            this.tabLeadBoards = new System.Windows.Forms.TabPage();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.TabPosition = new System.Windows.Forms.TabPage();
            this.treeViewInfo = new System.Windows.Forms.TreeView();
            this.TabPacket = new System.Windows.Forms.TabPage();
            this.txtNumLeadBoards = new System.Windows.Forms.TextBox();
            this.TabAccessories = new System.Windows.Forms.TabPage();
            this.TabTools = new System.Windows.Forms.TabPage();
            this.TabHelp = new System.Windows.Forms.TabPage();
            this.TabExtra = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.pagesBoards.SuspendLayout();
            this.TabPendant.SuspendLayout();
            this.tabLeadBoards.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.TabPosition.SuspendLayout();
            this.TabPacket.SuspendLayout();
            this.SuspendLayout();
            // 
            // Pendant
            // 
            this.Pendant.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.Pendant.Location = new System.Drawing.Point(36, 5);
            this.Pendant.Name = "Pendant";
            this.Pendant.Size = new System.Drawing.Size(194, 25);
            this.Pendant.TabIndex = 5;
            this.Pendant.Text = "Design for Light Pen";
            this.Pendant.UseVisualStyleBackColor = true;
            this.Pendant.Click += new System.EventHandler(this.Pendant_Click);
            // 
            // pagesBoards
            // 
            this.pagesBoards.Alignment = System.Windows.Forms.TabAlignment.Left;
            this.pagesBoards.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pagesBoards.Controls.Add(this.TabPendant);
            this.pagesBoards.Controls.Add(this.tabLeadBoards);
            this.pagesBoards.Controls.Add(this.TabAccessories);
            this.pagesBoards.Controls.Add(this.TabTools);
            this.pagesBoards.Controls.Add(this.TabHelp);
            this.pagesBoards.Controls.Add(this.TabExtra);
            this.pagesBoards.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pagesBoards.ItemSize = new System.Drawing.Size(75, 32);
            this.pagesBoards.Location = new System.Drawing.Point(0, 36);
            this.pagesBoards.Multiline = true;
            this.pagesBoards.Name = "pagesBoards";
            this.pagesBoards.Padding = new System.Drawing.Point(0, 0);
            this.pagesBoards.SelectedIndex = 0;
            this.pagesBoards.Size = new System.Drawing.Size(230, 519);
            this.pagesBoards.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.pagesBoards.TabIndex = 6;
            this.pagesBoards.SelectedIndexChanged += new System.EventHandler(this.pagesBoards_SelectedIndexChanged);
            this.pagesBoards.SizeChanged += new System.EventHandler(this.tabControl1_SizeChanged);
            // 
            // TabPendant
            // 
            this.TabPendant.BackColor = System.Drawing.Color.White;
            this.TabPendant.Controls.Add(this.label9);
            this.TabPendant.Controls.Add(this.txtActiveFunctions);
            this.TabPendant.Controls.Add(this.pendantControl);
            this.TabPendant.Location = new System.Drawing.Point(36, 4);
            this.TabPendant.Name = "TabPendant";
            this.TabPendant.Padding = new System.Windows.Forms.Padding(3);
            this.TabPendant.Size = new System.Drawing.Size(190, 511);
            this.TabPendant.TabIndex = 0;
            this.TabPendant.Text = "Light Pen";
            this.TabPendant.Click += new System.EventHandler(this.TabPendant_Click);
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Location = new System.Drawing.Point(3, 464);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(103, 15);
            this.label9.TabIndex = 4;
            this.label9.Text = "Active Functions:";
            // 
            // txtActiveFunctions
            // 
            this.txtActiveFunctions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtActiveFunctions.Location = new System.Drawing.Point(6, 482);
            this.txtActiveFunctions.Name = "txtActiveFunctions";
            this.txtActiveFunctions.Size = new System.Drawing.Size(178, 21);
            this.txtActiveFunctions.TabIndex = 3;
            this.txtActiveFunctions.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // pendantControl
            // 
            this.pendantControl.BackColor = System.Drawing.Color.Transparent;
            this.pendantControl.Location = new System.Drawing.Point(3, 3);
            this.pendantControl.Name = "pendant";
            this.pendantControl.Size = new System.Drawing.Size(185, 398);
            this.pendantControl.TabIndex = 2;
            // 
            // tabLeadBoards
            // 
            this.tabLeadBoards.Controls.Add(this.tabControl1);
            this.tabLeadBoards.Location = new System.Drawing.Point(36, 4);
            this.tabLeadBoards.Name = "tabLeadBoards";
            this.tabLeadBoards.Padding = new System.Windows.Forms.Padding(3);
            this.tabLeadBoards.Size = new System.Drawing.Size(190, 511);
            this.tabLeadBoards.TabIndex = 1;
            this.tabLeadBoards.Text = "Lead Boards";
            this.tabLeadBoards.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControl1.Controls.Add(this.TabPosition);
            this.tabControl1.Controls.Add(this.TabPacket);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.tabControl1.ItemSize = new System.Drawing.Size(102, 33);
            this.tabControl1.Location = new System.Drawing.Point(3, 3);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Padding = new System.Drawing.Point(11, 3);
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(184, 505);
            this.tabControl1.TabIndex = 1;
            // 
            // TabPosition
            // 
            this.TabPosition.Controls.Add(this.treeViewInfo);
            this.TabPosition.Location = new System.Drawing.Point(4, 4);
            this.TabPosition.Margin = new System.Windows.Forms.Padding(0);
            this.TabPosition.Name = "TabPosition";
            this.TabPosition.Size = new System.Drawing.Size(176, 464);
            this.TabPosition.TabIndex = 1;
            this.TabPosition.Text = "Board Info";
            this.TabPosition.UseVisualStyleBackColor = true;
            // 
            // treeViewInfo
            // 
            this.treeViewInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewInfo.Location = new System.Drawing.Point(0, 0);
            this.treeViewInfo.Margin = new System.Windows.Forms.Padding(0);
            this.treeViewInfo.Name = "treeViewInfo";
            treeNode1.Name = "nodePendantFail";
            treeNode1.Text = "Digital Light Pen not found.";
            this.treeViewInfo.Nodes.AddRange(new System.Windows.Forms.TreeNode[] { treeNode1 });
            this.treeViewInfo.Size = new System.Drawing.Size(176, 464);
            this.treeViewInfo.TabIndex = 0;

            // 
            // TabPacket
            // 
            this.TabPacket.Controls.Add(this.txtNumLeadBoards);
            this.TabPacket.Location = new System.Drawing.Point(4, 4);
            this.TabPacket.Name = "TabPacket";
            this.TabPacket.Padding = new System.Windows.Forms.Padding(3);
            this.TabPacket.Size = new System.Drawing.Size(176, 464);
            this.TabPacket.TabIndex = 0;
            this.TabPacket.Text = "Packet Info";
            this.TabPacket.UseVisualStyleBackColor = true;
            // 
            // txtNumLeadBoards
            // 
            this.txtNumLeadBoards.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtNumLeadBoards.Location = new System.Drawing.Point(3, 3);
            this.txtNumLeadBoards.Multiline = true;
            this.txtNumLeadBoards.Name = "txtNumLeadBoards";
            this.txtNumLeadBoards.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtNumLeadBoards.Size = new System.Drawing.Size(170, 458);
            this.txtNumLeadBoards.TabIndex = 0;
            this.txtNumLeadBoards.WordWrap = false;
            // 
            // TabAccessories
            // 
            this.TabAccessories.Location = new System.Drawing.Point(36, 4);
            this.TabAccessories.Name = "TabAccessories";
            this.TabAccessories.Padding = new System.Windows.Forms.Padding(3);
            this.TabAccessories.Size = new System.Drawing.Size(190, 511);
            this.TabAccessories.TabIndex = 2;
            this.TabAccessories.Text = "Accessories";
            this.TabAccessories.UseVisualStyleBackColor = true;
            // 
            // TabTools
            // 
            this.TabTools.Location = new System.Drawing.Point(36, 4);
            this.TabTools.Name = "TabTools";
            this.TabTools.Padding = new System.Windows.Forms.Padding(3);
            this.TabTools.Size = new System.Drawing.Size(190, 511);
            this.TabTools.TabIndex = 3;
            this.TabTools.Text = "Tools";
            this.TabTools.UseVisualStyleBackColor = true;
            // 
            // TabHelp
            // 
            this.TabHelp.Location = new System.Drawing.Point(36, 4);
            this.TabHelp.Name = "TabHelp";
            this.TabHelp.Padding = new System.Windows.Forms.Padding(3);
            this.TabHelp.Size = new System.Drawing.Size(190, 511);
            this.TabHelp.TabIndex = 4;
            this.TabHelp.Text = "Help";
            this.TabHelp.UseVisualStyleBackColor = true;
            // 
            // TabExtra
            // 
            this.TabExtra.Location = new System.Drawing.Point(36, 4);
            this.TabExtra.Name = "TabExtra";
            this.TabExtra.Padding = new System.Windows.Forms.Padding(3);
            this.TabExtra.Size = new System.Drawing.Size(190, 511);
            this.TabExtra.TabIndex = 5;
            this.TabExtra.Text = "Extra";
            this.TabExtra.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Segoe UI", 14.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 24);
            this.label1.TabIndex = 7;
            this.label1.Text = "Menu";
            // 
            // DynStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = false;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(231, 555);
            this.ControlBox = false;
            this.Controls.Add(this.Pendant);
            this.Controls.Add(this.pagesBoards);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DynStatus";
            this.ShowInTaskbar = false;
            this.Text = "DynStatus";
            this.Load += new System.EventHandler(this.DynStatus_Load);
            this.VisibleChanged += delegate(object sender, System.EventArgs e){
                   if(Visible){
                   Parent.Width = parentWidth;
                   }
            };
            this.ResizeEnd += delegate(object sender, System.EventArgs e)
            {
            };
            this.pagesBoards.ResumeLayout(false);
            this.TabPendant.ResumeLayout(false);
            this.TabPendant.PerformLayout();
            this.tabLeadBoards.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.TabPosition.ResumeLayout(false);
            this.TabPacket.ResumeLayout(false);
            this.TabPacket.PerformLayout();
            this.ResumeLayout(false);
            
        }

        #region Tab Pages and Status Text

        private System.Windows.Forms.Button Pendant;

        private System.Windows.Forms.TabControl pagesBoards;
        private System.Windows.Forms.TabPage TabPendant;
        private System.Windows.Forms.TabPage tabLeadBoards;
        private System.Windows.Forms.TabPage TabAccessories;
        private System.Windows.Forms.TabPage TabTools;
        private System.Windows.Forms.TabPage TabHelp;
        private System.Windows.Forms.TabPage TabExtra;

        private System.Windows.Forms.Label label1;
        #endregion

        private System.Windows.Forms.Label label9;
        /// <summary>
        /// The Pendant control that DynStatus_Load registers with MachController.I and starts.
        /// </summary>
        private Pendant pendantControl;
        #endregion //Windows Form Designer generated code

        /// <summary>
        /// Multiline, non-wrapping box on the Packet Info tab; setStatusText replaces its whole
        /// text.
        /// </summary>
        private System.Windows.Forms.TextBox txtNumLeadBoards;
        /// <summary>
        /// Its width is the value the SizeChanged loop steers toward 178.
        /// </summary>
        public System.Windows.Forms.TextBox txtActiveFunctions;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage TabPacket;
        /// <summary>
        /// Starts with a single node named nodePendantFail.
        /// </summary>
        public System.Windows.Forms.TreeView treeViewInfo;
        private System.Windows.Forms.TabPage TabPosition;
        /// <summary>
        /// InitializeComponent does not assign this, so it stays null unless other code sets it,
        /// and Dispose then skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;
    }
}
