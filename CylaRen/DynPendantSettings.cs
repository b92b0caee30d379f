/*
 * Edits the pendant menu tree held by the Pendant singleton. A TreeView shows the menu as a
 * hierarchy, and the text boxes on the right edit the selected item's fields. The form tracks the
 * selection twice: selectedPMI is the menu item, and selectedNode is its TreeNode. refreshTree
 * rebuilds every node from the data and re-finds selectedNode by matching selectedPMI, so any
 * structural change must call refreshTree before updateEditFields. Each TextChanged handler writes
 * its box straight into selectedNode.Tag. Only addNewItem and closing the form call
 * Pendant.SaveMenu.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ArtControlLibrary;
using CylaRen.Properties;
using ArtMessageBox;
using ArtTouch;
using DataTools;
using ArtXML;
using SettingsData;
using System.Runtime.InteropServices;

#endregion

namespace CylaRen
{
    public partial class DynPendantSettings : Form
    {

        #region DLL's

        /// <summary>
        /// Win32 scroll-bar calls used to keep the tree's scroll position across a rebuild; nBar 0
        /// is the horizontal bar and 1 the vertical bar.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetScrollPos(HandleRef hWnd, int nBar);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern int SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw);

        #endregion

        #region Variables

        /// <summary>
        /// Shared menu model taken from Pendant.Instance; every edit on this form mutates it
        /// directly.
        /// </summary>
        private Pendant Pendant = null;
        /// <summary>
        /// TreeNode of the current selection; it becomes stale after each tree rebuild and is
        /// reassigned inside refreshTree and makeBranch.
        /// </summary>
        private TreeNode selectedNode = null;
        /// <summary>
        /// The selected menu item itself, which survives tree rebuilds and is what refreshTree
        /// matches against to find the new selectedNode.
        /// </summary>
        private PendantMenuItem selectedPMI = null;

        #endregion

        #region Constructors

        public DynPendantSettings()
        {
            InitializeComponent();

            // The edit grid has 29 rows and is much taller than the 396-pixel panel, so it scrolls
            // vertically only.
            tlp.AutoScroll = true;
            tlp.HorizontalScroll.Enabled = false;
            tlp.VerticalScroll.Enabled = true;

            // Adding Right to each text box's anchor makes the boxes stretch with their column
            // span when the panel resizes; labels keep their right-only anchor.
            foreach (Control tb in tlp.Controls)
            {
                if (tb is TextBox)
                {
                    tb.Anchor |= ((System.Windows.Forms.AnchorStyles.Right));
                }
            }

            Pendant = Pendant.Instance;

        }

        #endregion

        #region Events

        private void DynPendantSettings_Load(object sender, EventArgs e)
        {
            // Passes the form's controls to FormCylaRen.EnableTouchKeyboard before the first tree
            // build.
            FormCylaRen.EnableTouchKeyboard(Controls);
            refreshTree();
        }

        private void butAddNew_Click(object sender, EventArgs e)
        {
            addNewItem(false);
        }

        private void butAddSub_Click(object sender, EventArgs e)
        {
            addNewItem(true);
        }

        private void butDelete_Click(object sender, EventArgs e)
        {
            // With nothing selected there is nothing to remove.
            if (selectedNode == null)
            {
                return;
            }

            if (MessageBoxEx.Show("Delete the selected item?", "Delete", MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }

            // A node whose parent carries a category in its Tag is removed from that category's
            // Items; otherwise removal is tried on the main menu's own Items. The change is
            // persisted only when the form closes.
            if (selectedNode.Parent != null &&
                selectedNode.Parent.Tag != null)
            {
                ((PendantCategory)selectedNode.Parent.Tag).Items.Remove(selectedPMI);
            }
            else
            {
                Pendant.MainMenu.Items.Remove(selectedPMI);
            }

            // Both selection fields are cleared so refreshTree finds no match and the edit fields
            // keep their old text, but no longer write to any item.
            selectedNode = null;
            selectedPMI = null;
            refreshTree();
        }

        /// <summary>
        /// Adds a new item to the pendant
        /// </summary>
        /// <param name="isSubItem"></param>
        public void addNewItem(bool isSubItem)
        {
            // The new item's name comes from the keyboard dialog's Value after it closes.
            DynKeyboard keyb = new DynKeyboard("Enter Name", false);
            keyb.ShowDialog();

            // Every item created here is a PendantCategory, so it can later receive sub-items
            // through the casts below.
            PendantMenuItem newItem = new PendantCategory(keyb.Value);
            int insertPos = 0;

            if (selectedNode != null)
            {
                // Inserting after the selected node. Example: the selected node has sibling index
                // 2 among 3 siblings, so insertPos is 3 and Math.Min(3, 3) appends it at the end.
                insertPos = selectedNode.Index + 1;
            }

            // With no selected item, the new entry goes to the main menu through addItem.
            if (selectedPMI == null)
            {
                Pendant.MainMenu.addItem(newItem);
            }
            else if (isSubItem == true)
            {
                ((PendantCategory)selectedPMI).Items.Insert(Math.Min(((PendantCategory)selectedPMI).Items.Count, insertPos), newItem);
            }
            else if (selectedNode != null &&
                selectedNode.Parent != null &&
                selectedNode.Parent.Tag != null)
            {
                ((PendantCategory)selectedNode.Parent.Tag).Items.Insert(Math.Min(((PendantCategory)selectedNode.Parent.Tag).Items.Count, insertPos), newItem);
            }
            else
            {
                Pendant.MainMenu.Items.Insert(Math.Min(Pendant.MainMenu.Items.Count, insertPos), newItem);
            }

            // Selecting the new item first lets refreshTree bind selectedNode to its freshly built
            // node. updateEditFields then fills the boxes from that node.
            selectedPMI = newItem;
            refreshTree();
            updateEditFields();
            Pendant.SaveMenu();
        }

        /// <summary>
        /// Copies every field of the selected item into its text box and highlights the node; does
        /// nothing when selectedNode is null.
        /// </summary>
        public void updateEditFields()
        {
            if (selectedNode != null)
            {
                selectedNode.BackColor = SystemColors.Highlight;
                selectedNode.ForeColor = SystemColors.HighlightText;
                // Each assignment raises the box's TextChanged handler, which writes the same
                // value back to the item. Identity is set before LCD7, so the node label briefly
                // shows the previous LCD7 until the next line relabels it.
                tbIdentity.Text = ((PendantMenuItem)selectedNode.Tag).Identity;
                tb_LCD7.Text = ((PendantMenuItem)selectedNode.Tag).LCD7;

                tb_LCD8.Text = ((PendantMenuItem)selectedNode.Tag).LCD8;
                tbShortcut1Down.Text = ((PendantMenuItem)selectedNode.Tag).Shortcut1Down;
                tbShortcut2Down.Text = ((PendantMenuItem)selectedNode.Tag).Shortcut2Down;
                tbShortcut3Down.Text = ((PendantMenuItem)selectedNode.Tag).Shortcut3Down;

                tb_UpXDown.Text = ((PendantMenuItem)selectedNode.Tag).XPosDown;
                tb_DownXDown.Text = ((PendantMenuItem)selectedNode.Tag).XNegDown;
                tb_UpYDown.Text = ((PendantMenuItem)selectedNode.Tag).YPosDown;
                tb_DownYDown.Text = ((PendantMenuItem)selectedNode.Tag).YNegDown;
                tb_UpZDown.Text = ((PendantMenuItem)selectedNode.Tag).ZPosDown;
                tb_DownZDown.Text = ((PendantMenuItem)selectedNode.Tag).ZNegDown;

                tb_OkDown.Text = ((PendantMenuItem)selectedNode.Tag).OkDown;
                tb_CancelDown.Text = ((PendantMenuItem)selectedNode.Tag).CancelDown;
                tbEtopDown.Text = ((PendantMenuItem)selectedNode.Tag).StopDown;
                tb_GoDown.Text = ((PendantMenuItem)selectedNode.Tag).GoDown;

                tb_Shortcut1Up.Text = ((PendantMenuItem)selectedNode.Tag).Shortcut1Up;
                tb_Shortcut2Up.Text = ((PendantMenuItem)selectedNode.Tag).Shortcut2Up;
                tb_Shortcut3Up.Text = ((PendantMenuItem)selectedNode.Tag).Shortcut3Up;

                tb_UpXUp.Text = ((PendantMenuItem)selectedNode.Tag).XPosUp;
                tb_DownXUp.Text = ((PendantMenuItem)selectedNode.Tag).XNegUp;
                tb_UpYUp.Text = ((PendantMenuItem)selectedNode.Tag).YPosUp;
                tb_DownYUp.Text = ((PendantMenuItem)selectedNode.Tag).YNegUp;
                tb_UpZUp.Text = ((PendantMenuItem)selectedNode.Tag).ZPosUp;
                tb_DownZUp.Text = ((PendantMenuItem)selectedNode.Tag).ZNegUp;

                tb_OkUp.Text = ((PendantMenuItem)selectedNode.Tag).OkUp;
                tb_CancelUp.Text = ((PendantMenuItem)selectedNode.Tag).CancelUp;
                tb_EtopUp.Text = ((PendantMenuItem)selectedNode.Tag).StopUp;
                tb_GoUp.Text = ((PendantMenuItem)selectedNode.Tag).GoUp;
                // Scrolls the tree so the selected node is in view after the fields are filled.
                selectedNode.EnsureVisible();
            }
        }

        /// <summary>
        /// Resolves the control's grid row and delegates to the row overload.
        /// </summary>
        private void showPanels(Control c, bool show)
        {
            showPanels(tlp.GetRow(c), show);
            
        }
        /// <summary>
        /// Shows or hides the control in each column of the given grid row.
        /// </summary>
        private void showPanels(int row, bool show)
        {
            for (int i = 0; i < tlp.ColumnCount; i++)
            {
                Control c = tlp.GetControlFromPosition(i, row);
                c.Visible = show;
            }
        }

        /// <summary>
        /// Updates the colours or pendant menu tree nodes
        /// </summary>
        /// <param name="nc"></param>
        private void updateColours(TreeNodeCollection nc)
        {
            // Categories that have children are drawn silver and all other nodes use the tree's
            // colours, recursing through the whole subtree.
            foreach (TreeNode n in nc)
            {
                if (n.Tag is PendantCategory &&
                    ((PendantCategory)n.Tag).Items.Count > 0)
                {
                    n.BackColor = Color.Silver;
                    n.ForeColor = SystemColors.ControlText;
                }
                else
                {
                    n.ForeColor = tv.ForeColor;
                    n.BackColor = tv.BackColor;
                }
                updateColours(n.Nodes);
            }

            // After recolouring, the selected node is highlighted again because the loop overwrote
            // its colours.
            selectedNode.BackColor = SystemColors.Highlight;
            selectedNode.ForeColor = SystemColors.HighlightText;
        }

        private void tb_LCD7_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).LCD7 = tb_LCD7.Text;
                // The node label format is LCD7 followed by ":(" Identity ")", matching what
                // refreshTree and makeBranch build.
                selectedNode.Text = tb_LCD7.Text + ":(" + tbIdentity.Text + ")";
            }
        }

        /// <summary>
        /// Stores LCD7 without relabeling the node.
        /// </summary>
        private void tb_LCD1_Leave(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).LCD7 = tb_LCD7.Text;
            }
        }

        private void tbIdentity_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).Identity = tbIdentity.Text;
                // Identity is part of the node label, so it is rebuilt here as in the LCD7
                // handler.
                selectedNode.Text = tb_LCD7.Text + ":(" + tbIdentity.Text + ")";
            }
        }

        private void tv_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // When no node is selected, the previous selection is kept.
            if (tv.SelectedNode != null)
            {
                selectedNode = tv.SelectedNode;
                selectedPMI = (PendantMenuItem)selectedNode.Tag;
            }
            updateColours(tv.Nodes);
            updateEditFields();
        }

        private void butDown_Click(object sender, EventArgs e)
        {
            // Passes -1, moving the item one position earlier among its siblings.
            moveItem(-1);
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            // Passes +1, moving the item one position later among its siblings.
            moveItem(1);
        }

        /// <summary>
        /// Swaps selected item with the one directly above/below it
        /// </summary>
        /// <param name="change">Number of positions to move by</param>
        private void moveItem(int change)
        {
            // The root node has no parent and cannot be moved.
            if (selectedNode == null ||
                selectedNode.Parent == null)
            {
                return;
            }

            // The target index is computed before removal, then clamped to the shortened list.
            // Example: for [A,B,C] with C selected and change +1, swapPos is 3, the count after
            // removal is 2, and C is reinserted at 2 (still last). For A with -1, the index clamps
            // to 0.
            int swapPos = ((PendantCategory)selectedNode.Parent.Tag).Items.IndexOf(selectedPMI) + change;

            ((PendantCategory)selectedNode.Parent.Tag).Items.Remove(selectedPMI);

            ((PendantCategory)selectedNode.Parent.Tag).Items.Insert(
                Math.Min(
                    Math.Max(0, swapPos),
                    ((PendantCategory)selectedNode.Parent.Tag).Items.Count),
                    selectedPMI);

            // Moves are not saved here; they persist when the form closes.
            refreshTree();
            updateEditFields();
        }

        /// <summary>
        /// Refreshes Tree with pendant items
        /// </summary>
        public void refreshTree()
        {
            tv.EndUpdate();
            tv.BeginUpdate();
            Application.DoEvents();
            // The scroll position is read before clearing, because clearing the nodes resets it.
            Point scroll = GetTreeViewScroll(tv);
            tv.Nodes.Clear();

            TreeNode newbie = new TreeNode();
            // The root node represents the main menu and is always drawn silver regardless of its
            // children.
            newbie.Text = Pendant.MainMenu.LCD7 + ":(" + Pendant.MainMenu.Identity + ")";
            newbie.Tag = Pendant.MainMenu;
            newbie.BackColor = Color.Silver;
            newbie.ForeColor = SystemColors.ControlText;
            tv.Nodes.Add(newbie);

            // Re-binds selectedNode when the main menu itself is the selection.
            if (Pendant.MainMenu == selectedPMI)
            {
                selectedNode = newbie;
                newbie.EnsureVisible();
            }

            // Builds the rest of the tree recursively under the root.
            makeBranch(newbie.Nodes, Pendant.MainMenu);

            tv.ExpandAll();

            // Restored after ExpandAll, because expanding changes the scroll range.
            SetTreeViewScroll(tv, scroll);
            Application.DoEvents();
            Application.DoEvents();
            tv.EndUpdate();
        }

        /// <summary>
        /// Makes branches for items in pendant category
        /// </summary>
        /// <param name="ParentNode"></param>
        /// <param name="Items"></param>
        public void makeBranch(TreeNodeCollection ParentNode, PendantCategory Items)
        {
            // Builds one node per item, recursing into categories depth first.
            foreach (PendantMenuItem p in Items.Items)
            {
                TreeNode newbie = new TreeNode();
                newbie.Text = p.LCD7 + ":(" + p.Identity + ")";
                newbie.Tag = p;
                // The item's Parent is reassigned on every rebuild, so parent links always match
                // the current list structure.
                p.Parent = Items;

                if (newbie.Tag is PendantCategory &&
                    ((PendantCategory)newbie.Tag).Items.Count > 0)
                {
                    newbie.BackColor = Color.Silver;
                    newbie.ForeColor = SystemColors.ControlText;
                }
                else
                {
                    newbie.ForeColor = tv.ForeColor;
                    newbie.BackColor = tv.BackColor;
                }

                // Children are built under the new node before it is attached to ParentNode.
                if (p is PendantCategory)
                {
                    makeBranch(newbie.Nodes, ((PendantCategory)p));
                }

                ParentNode.Add(newbie);

                // EnsureVisible is called only after the node has been added to the tree, which is
                // needed for it to take effect.
                if (p == selectedPMI)
                {
                    selectedNode = newbie;
                    newbie.EnsureVisible();
                }

            }
        }

        /// <summary>
        /// Reads the tree's horizontal and vertical scroll-bar positions.
        /// </summary>
        private Point GetTreeViewScroll(TreeView tree)
        {
            Point scrollpos = new Point();
            scrollpos.X = GetScrollPos(new HandleRef(tree, tree.Handle), 0);
            scrollpos.Y = GetScrollPos(new HandleRef(tree, tree.Handle), 1);
            return scrollpos;
        }

        /// <summary>
        /// Writes both positions back with redraw enabled; the horizontal result is captured but
        /// not used.
        /// </summary>
        private void SetTreeViewScroll(TreeView tree, Point scrollpos)
        {
            int result = SetScrollPos(tree.Handle, 0, scrollpos.X, true);// X
            SetScrollPos(tree.Handle, 1, scrollpos.Y, true);             // Y
        }

        #endregion

        private void DynPendantSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saving here persists deletes, moves and field edits made since the last save.
            Pendant.SaveMenu();

            // Resets the pendant's current view to the top menu after editing.
            Pendant.CurrentView = Pendant.MainMenu;
        }

        /// <summary>
        /// LCD8 is not part of the node label, so only the item is updated.
        /// </summary>
        private void ab_LCD8_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).LCD8 = tb_LCD8.Text;
            }
        }

        private void tbShortcut1Down_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).Shortcut1Down = tbShortcut1Down.Text;
            }
        }

        private void tbShortcut2Down_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).Shortcut2Down = tbShortcut2Down.Text;
            }
        }

        private void tbShortcut3Down_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).Shortcut3Down = tbShortcut3Down.Text;
            }
        }

        /// <summary>
        /// Boxes named "Up" axis map to the Pos properties and "Down" axis to the Neg properties;
        /// the trailing Down or Up in the name selects the pair.
        /// </summary>
        private void tb_UpYDown_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).YPosDown = tb_UpYDown.Text;
            }
        }

        private void tb_DownYDown_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).YNegDown = tb_DownYDown.Text;
            }
        }

        private void tb_UpXDown_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).XPosDown = tb_UpXDown.Text;
            }
        }

        private void tb_DownXDown_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).XNegDown = tb_DownXDown.Text;
            }
        }

        private void tb_UpZDown_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).ZPosDown = tb_UpZDown.Text;
            }
        }

        private void tb_DownZDown_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).ZNegDown = tb_DownZDown.Text;
            }
        }

        private void tb_OkDown_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).OkDown = tb_OkDown.Text;
            }
        }

        private void tb_CancelDown_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).CancelDown = tb_CancelDown.Text;
            }
        }

        private void tb_GoDown_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).GoDown = tb_GoDown.Text;
            }
        }

        /// <summary>
        /// The "Etop" boxes, labeled Stop, write the StopDown and StopUp properties.
        /// </summary>
        private void tbEtopDown_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).StopDown = tbEtopDown.Text;
            }
        }

        /// <summary>
        /// Handles clicks on the Cancel Down and Cancel Up labels; the body is empty.
        /// </summary>
        private void lbHelp_Click(object sender, EventArgs e)
        {

        }

        private void tb_Shortcut1Up_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).Shortcut1Up = tb_Shortcut1Up.Text;
            }
        }

        private void tb_Shortcut2Up_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).Shortcut2Up = tb_Shortcut2Up.Text;
            }
        }

        private void tb_Shortcut3Up_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).Shortcut3Up = tb_Shortcut3Up.Text;
            }
        }

        private void tb_UpYUp_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).YPosUp = tb_UpYUp.Text;
            }
        }

        private void tb_DownYUp_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).YNegUp = tb_DownYUp.Text;
            }
        }

        private void tb_UpXUp_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).XPosUp = tb_UpXUp.Text;
            }
        }

        private void tb_DownXUp_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).XNegUp = tb_DownXUp.Text;
            }
        }

        private void tb_UpZUp_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).ZPosUp = tb_UpZUp.Text;
            }
        }

        private void tb_DownZUp_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).ZNegUp = tb_DownZUp.Text;
            }
        }

        private void tb_OkUp_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).OkUp = tb_OkUp.Text;
            }
        }

        private void tb_CancelUp_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).CancelUp = tb_CancelUp.Text;
            }
        }

        private void tb_GoUp_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).GoUp = tb_GoUp.Text;
            }
        }

        /// <summary>
        /// Like every field handler, writes only while a node is selected, so typing with no
        /// selection changes nothing in the menu.
        /// </summary>
        private void tb_EtopUp_TextChanged(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                ((PendantMenuItem)selectedNode.Tag).StopUp = tb_EtopUp.Text;
            }
        }
    }
}
