/*
 * A WinForms user control that keeps a dictionary of string values mapped to category strings and
 * shows it in a TreeView, either as a flat sorted list or grouped under category nodes while the
 * categories toolbar button is visible and checked. Adding, removing, clearing and switching view
 * all rebuild the tree from the dictionary through ReInitializeTreeView, which also reselects a
 * named value. The Add and Delete buttons instead run a cancelable chain of events (button
 * pressed, per-value changing, value changed), so host code can veto each step. Categories, sort
 * orders and context menu contents are supplied by subscribers to the control's events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using CaldaRen;
using CaldaRen.DelegateTypes;
using ArtMessageBox;

namespace ArtControlLibrary
{
    public class SortedListControl : UserControl
    {
        //Designer Fields ----------------------------------------------
        #region Designer Fields

        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBox1;
        private ToolStrip linkButtonPanel;
        private ToolStripButton btnList;
        private ToolStripButton btnCategories;
        private Button btnAdd;
        private Button btnDelete;
        private TreeView ItemTree;

        #endregion

        //Constructor & Methods ---------------------------------------
        #region Constructor & Methods

        private bool categoriesButtonVisible = true;
        /// <summary>
        /// Caption used for category nodes whose category is null or empty, so uncategorized values
        /// still get a parent node.
        /// </summary>
        private string unknownCategoryName = "[Unknown]";
        private string stringInputDialogText = "Enter a string";
        /// <summary>
        /// Key is the registered value, value is its category (possibly null); keys are unique, so
        /// a value can be registered only once.
        /// </summary>
        private Dictionary<string, string> itemAndCategoryTable = new Dictionary<string, string>();

        public SortedListControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.ItemTree = new TreeView();
            this.linkButtonPanel = new ToolStrip();
            this.btnList = new ToolStripButton();
            this.btnCategories = new ToolStripButton();
            this.btnAdd = new Button();
            this.btnDelete = new Button();
            this.groupBox1.SuspendLayout();
            this.linkButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.groupBox1.Controls.Add(this.ItemTree);
            this.groupBox1.Controls.Add(this.linkButtonPanel);
            this.groupBox1.Controls.Add(this.btnAdd);
            this.groupBox1.Controls.Add(this.btnDelete);
            this.groupBox1.Location = new Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(205, 326);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // ItemTree
            // 
            this.ItemTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ItemTree.HideSelection = false;
            this.ItemTree.Location = new Point(6, 43);
            this.ItemTree.Name = "ItemTree";
            this.ItemTree.Size = new Size(192, 244);
            this.ItemTree.TabIndex = 1;
            this.ItemTree.AfterSelect += new TreeViewEventHandler(this.ItemTree_AfterSelect);
            // 
            // linkButtonPanel
            // 
            this.linkButtonPanel.AllowMerge = false;
            this.linkButtonPanel.AutoSize = false;
            this.linkButtonPanel.CanOverflow = false;
            this.linkButtonPanel.GripStyle = ToolStripGripStyle.Hidden;
            this.linkButtonPanel.Items.AddRange(new ToolStripItem[] {
            this.btnList,
            this.btnCategories});
            this.linkButtonPanel.Location = new Point(3, 16);
            this.linkButtonPanel.Name = "linkButtonPanel";
            this.linkButtonPanel.RenderMode = ToolStripRenderMode.System;
            this.linkButtonPanel.Size = new Size(199, 25);
            this.linkButtonPanel.TabIndex = 0;
            this.linkButtonPanel.Text = "linkButtonPanel";
            // 
            // btnList
            // 
            this.btnList.Checked = true;
            this.btnList.CheckOnClick = true;
            this.btnList.CheckState = CheckState.Checked;
            this.btnList.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnList.Image = Properties.Resources.ListIcon;
            this.btnList.ImageScaling = ToolStripItemImageScaling.None;
            this.btnList.ImageTransparentColor = Color.Magenta;
            this.btnList.Name = "btnList";
            this.btnList.Size = new Size(23, 22);
            this.btnList.ToolTipText = "List";
            // 
            // btnCategories
            // 
            this.btnCategories.CheckOnClick = true;
            this.btnCategories.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnCategories.Image = Properties.Resources.CategoriesIcon;
            this.btnCategories.ImageScaling = ToolStripItemImageScaling.None;
            this.btnCategories.ImageTransparentColor = Color.Magenta;
            this.btnCategories.Name = "btnCategories";
            this.btnCategories.Size = new Size(23, 22);
            this.btnCategories.ToolTipText = "Categories";
            this.btnCategories.CheckedChanged += delegate { ReInitializeTreeView(ItemTree.SelectedNode == null ? null : ItemTree.SelectedNode.Text); };
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnAdd.Location = new Point(19, 294);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(80, 22);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnDelete.Location = new Point(106, 294);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(80, 22);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // SortedListControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.groupBox1);
            this.Name = "SortedListControl";
            this.Size = new Size(205, 326);
            this.groupBox1.ResumeLayout(false);
            this.linkButtonPanel.ResumeLayout(false);
            this.linkButtonPanel.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
        //Public Accessors ---------------------------------------------
        #region Public Accessors

        [Browsable(true)]
        public string GroupBoxText
        {
            get { return groupBox1.Text; }
            set { groupBox1.Text = value; }
        }
        [Browsable(true)]
        public bool CategoriesButtonVisible
        {
            get { return categoriesButtonVisible; }
            // The tree is shifted by 17 pixels only when visibility actually changes, so setting
            // the same value twice does not move it again; hiding moves the tree from Y 43 to 26
            // and grows it from 244 to 261 high. The tree is not rebuilt here, so the
            // list/category mode it shows changes on the next rebuild.
            set
            {
                if (!categoriesButtonVisible)
                {
                    if (value)
                    {
                        ItemTree.Location = new Point(ItemTree.Location.X, ItemTree.Location.Y + 17);
                        ItemTree.Size = new Size(ItemTree.Size.Width, ItemTree.Size.Height - 17);
                    }
                }
                else if (!value)
                {
                    ItemTree.Location = new Point(ItemTree.Location.X, ItemTree.Location.Y - 17);
                    ItemTree.Size = new Size(ItemTree.Size.Width, ItemTree.Size.Height + 17);
                }
                categoriesButtonVisible = value;
                linkButtonPanel.Visible = value;
            }
        }
        [Browsable(true)]
        [Description("The designation of any objects not belonging to any known category")]
        public string UnknownCategoryName{get { return unknownCategoryName; } set { unknownCategoryName = value; }}
        [Browsable(true)]
        public string StringInputDialogText{get { return stringInputDialogText; }set { stringInputDialogText = value; }}
        [Browsable(false)]
        public IDictionary<string, string> ItemAndCategoryTable { get { return new Dictionary<string, string>(itemAndCategoryTable); } }

        #region EventHandlers

        /// <summary>
        /// Backing delegates for the events below; the raise helpers check them for null before
        /// invoking.
        /// </summary>
        private EventHandler<CancelEventArgs> addButtonPressed,
                deleteButtonPressed;
        private EventHandler<ValueChangingEventArgs<string>> addingValue,
                deletingValue;
        private EventHandler valueAdded, 
                valueDeleted,
                deletionSequenceFinished;

        public event EventHandler<CancelEventArgs> AddButtonPressed { add { addButtonPressed += value; } remove { addButtonPressed -= value; } }
        public event EventHandler<ValueChangingEventArgs<string>> AddingValue { add { addingValue += value; } remove { addingValue -= value; } }
        public event EventHandler ValueAdded { add { valueAdded += value; } remove { valueAdded -= value; } }
        public event EventHandler<CancelEventArgs> DeleteButtonPressed { add { deleteButtonPressed += value; } remove { deleteButtonPressed -= value; } }
        public event EventHandler<ValueChangingEventArgs<string>> DeletingValue { add { deletingValue += value; } remove { deletingValue -= value; } }
        public event EventHandler ValueDeleted { add { valueDeleted += value; } remove { valueDeleted -= value; } }
        public event EventHandler DeletionSequenceFinished { add { deletionSequenceFinished += value; } remove { deletionSequenceFinished -= value; } }

        /// <summary>
        /// Used as sort comparisons; when null the built-in default ordering is used instead, and
        /// with several subscribers a multicast delegate returns only the last one's result.
        /// </summary>
        private Comparison<string> valueSortOrder, categorySortOrder;

        public event Comparison<string> ValueSortOrder { add { valueSortOrder += value; } remove { valueSortOrder -= value; } }
        public event Comparison<string> CategorySortOrder { add { categorySortOrder += value; } remove { categorySortOrder -= value; } }

        /// <summary>
        /// Asked for a category whenever a value is added without one; with no subscriber the
        /// category is null.
        /// </summary>
        public event OneToOne<string, string> CategoryName;

        /// <summary>
        /// Handlers receive the node text and its menu on popup, so they can fill the menu for that
        /// node.
        /// </summary>
        private Action<KeyValuePair<string, ContextMenu>> valueContextMenuPopup, categoryContextMenuPopup;

        public event Action<KeyValuePair<string, ContextMenu>> ValueContextMenuPopup { add { valueContextMenuPopup += value; } remove { valueContextMenuPopup -= value; } }
        public event Action<KeyValuePair<string, ContextMenu>> CategoryContextMenuPopup { add { categoryContextMenuPopup += value; } remove { categoryContextMenuPopup -= value; } }

        #region AfterSelect

        //trueOrFalse stores information about whether the destination node is a category
        //key ==== destinationNodeValue
        private Action<KeyValuePair<string, bool>> afterSelect;
        /// <summary>
        /// The key is the selected node's text and the flag tells whether it is a category; after a
        /// deletion leaves nothing selected the pair is (null, false).
        /// </summary>
        public event Action<KeyValuePair<string, bool>> AfterSelect { add { afterSelect += value; } remove { afterSelect -= value; } } 
        #endregion               

        #endregion

        #endregion

        //Selection---------------------------------------------------
        #region Selection

        public bool ContainsNode(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            // Only top-level nodes are searched, by Name; in category view these are the
            // categories, so a value nested under one is not found.
            return ItemTree.Nodes.ContainsKey(value);
        }
        public void SelectNode(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            // An unknown key is ignored and leaves the selection unchanged.
            if (ItemTree.Nodes.ContainsKey(value))
                ItemTree.SelectedNode = ItemTree.Nodes[ItemTree.Nodes.IndexOfKey(value)];
        }
        public void SelectNode(int index)
        {
            // Only the upper bound is checked here: with 3 nodes, index 3 throws.
            if (index > ItemTree.Nodes.Count - 1)
                throw new ArgumentOutOfRangeException("index");

            ItemTree.SelectedNode = ItemTree.Nodes[index];
        }
        public void EnsureSelectedNodeVisible()
        {
            if (ItemTree.SelectedNode != null)
                ItemTree.SelectedNode.EnsureVisible();
        }
        /// <summary>
        /// Counts top-level nodes only, which are the categories rather than the values while
        /// category view is shown.
        /// </summary>
        public int Count { get { return ItemTree.Nodes.Count; } }

        #endregion

        //Registration  -------------------------------------------------
        #region Registration

        public void AddValue(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            AddValue(value, GetCategory(value));
        }
        public void AddValue(string value, string category)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            // Dictionary.Add throws on a duplicate value before the tree is touched; on success
            // the rebuild selects the new value. No add events are raised on this path.
            itemAndCategoryTable.Add(value, category);
            ReInitializeTreeView(value);
        }

        public void RemoveValue(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            // Removing an absent value does nothing to the table; the rebuild with null clears the
            // selection. No delete events are raised here.
            itemAndCategoryTable.Remove(value);
            ReInitializeTreeView(null);
        }
        public void RemoveAll() { itemAndCategoryTable.Clear(); ReInitializeTreeView(null); }
        public bool AddButtonEnabled { get { return btnAdd.Enabled; } set { btnAdd.Enabled = value; } }
        public bool DeleteButtonEnabled { get { return btnDelete.Enabled; } set { btnDelete.Enabled = value; } }

        #endregion

        //Add, Delete Button + Buttons enabled property --------------
        #region Add, Delete, and Buttons

        #region Add, Delete

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Starts uncanceled so that, with no subscriber, the input dialog is shown.
            CancelEventArgs arg = new CancelEventArgs(false);
            if (addButtonPressed != null) { addButtonPressed(this, arg); }

            if (!arg.Cancel)
            {
                DynStringInput stringeingInputDialog = new DynStringInput();
                stringeingInputDialog.Text = StringInputDialogText;
                if (stringeingInputDialog.ShowDialog() == DialogResult.OK)
                {
                    // Empty and duplicate input are rejected before AddingValue is raised, so
                    // subscribers only ever see a new, non-empty value.
                    if (stringeingInputDialog.Value == null || stringeingInputDialog.Value == string.Empty)
                        MessageBoxEx.Show("You have entered no value", "Registry Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else if (itemAndCategoryTable.ContainsKey(stringeingInputDialog.Value))
                        MessageBoxEx.Show("This value is already registered", "Registry Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else if (RaiseAddingValue(stringeingInputDialog.Value))
                    {
                        // Stored first, then the tree is rebuilt with the new value selected, and
                        // only then ValueAdded is raised, so handlers see the value already
                        // present and selected.
                        itemAndCategoryTable.Add(stringeingInputDialog.Value, GetCategory(stringeingInputDialog.Value));
                        ReInitializeTreeView(stringeingInputDialog.Value);
                        RaiseValueAdded();
                    }
                }
                // Reached whether the dialog was confirmed or not.
                stringeingInputDialog.Dispose();
            }
        }

        /// <summary>
        /// Unlike RemoveValue, this removes tree nodes directly instead of rebuilding, and each
        /// value can be vetoed through DeletingValue.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            CancelEventArgs arg = new CancelEventArgs(false);

            if (deleteButtonPressed != null) { deleteButtonPressed(this, arg); }
            if (!arg.Cancel)
            {
                if (ItemTree.SelectedNode != null)
                {
                    if (IsSelectionCategory(ItemTree.SelectedNode))
                    {
                        bool nonEmpty = false;
                        // The children are copied into an array first because nodes are removed
                        // from the live collection inside the loop.
                        TreeNode[] childNodes = new TreeNode[ItemTree.SelectedNode.Nodes.Count];
                        ItemTree.SelectedNode.Nodes.CopyTo(childNodes, 0);
                        foreach (TreeNode node in childNodes)
                        {
                            // Each child is deleted on its own; a vetoed child stays, and the
                            // category node is removed only if none was vetoed.
                            if (DeleteNode(node.Text))
                                node.Remove();
                            else
                                nonEmpty = true;
                        }
                        if (!nonEmpty)
                            ItemTree.SelectedNode.Remove();
                    }
                    else if (DeleteNode(ItemTree.SelectedNode.Text))
                        ItemTree.SelectedNode.Remove();

                    // When the removal left nothing selected, AfterSelect subscribers are notified
                    // with a null node.
                    if(ItemTree.SelectedNode == null)
                        ItemTree_AfterSelect(sender, new TreeViewEventArgs(null));
                }
                // Raised whenever the button press was not canceled, even if nothing was selected
                // or every deletion was vetoed.
                RaiseDeletionSequenceFinished();
            }
        }
        /// <summary>
        /// Removes the value from the table and raises ValueDeleted only when no subscriber
        /// canceled; the caller removes the tree node when this returns true.
        /// </summary>
        private bool DeleteNode(string nodeText)
        {
            if (RaiseDeletingValue(nodeText))
            {
                itemAndCategoryTable.Remove(nodeText);
                RaiseValueDeleted();
                return true;
            }
            return false;
        }

        #region RaiseEvents
        /// <summary>
        /// Also called directly from the delete handler with a null node.
        /// </summary>
        private void ItemTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (afterSelect != null)
                if (e.Node == null)
                    afterSelect(new KeyValuePair<string, bool>(null, false));
                else
                    afterSelect(new KeyValuePair<string, bool>(e.Node.Text, IsSelectionCategory(e.Node)));
        }

        /// <summary>
        /// In list view every node is at level 0 yet is a value, so the view checks are needed
        /// before the level test.
        /// </summary>
        private bool IsSelectionCategory(TreeNode node)
        {
            return CategoriesButtonVisible  // if this is not the case - we can be sure that this is not so
                && btnCategories.Checked
                && node.Level == 0;         
        }

        /// <summary>
        /// Returns true when there are no subscribers or none set Cancel; the same pattern is used
        /// for deletion below.
        /// </summary>
        private bool RaiseAddingValue(string value)
        {
            ValueChangingEventArgs<string> arg = new ValueChangingEventArgs<string>();
            arg.Value = value;
            if (addingValue != null)
                addingValue(this, arg);
            return !arg.Cancel;
        }
        private void RaiseValueAdded()
        {
            if (valueAdded != null)
                valueAdded(this, EventArgs.Empty);
        }

        private bool RaiseDeletingValue(string value)
        {
            ValueChangingEventArgs<string> arg = new ValueChangingEventArgs<string>();
            arg.Value = value;
            if (deletingValue!= null)
                deletingValue(this, arg);
            return !arg.Cancel;
        }
        private void RaiseValueDeleted()
        {
            if (valueDeleted != null)
                valueDeleted(this, EventArgs.Empty);
        }
        private void RaiseDeletionSequenceFinished()
        {
            if (deletionSequenceFinished != null)
                deletionSequenceFinished(this, EventArgs.Empty);
        }
        #endregion
        #endregion

        #region Refreshing the TreeView

        //This function is used when adding a value to get the category of the value
        private string GetCategory(string value)
        {
            // A null result is stored as the category and later shown under the unknown category
            // name.
            if (CategoryName == null)
                return null;
            return CategoryName(value);
        }

        //This function is used by the void ReInitializeTreeView() to get the category of the item
        private string GetItemCategory(string item)
        {
            // Called only with keys taken from the table, so the indexer finds them; a null
            // category becomes an empty string for grouping.
            string category = itemAndCategoryTable[item];
            if (category != null)
                return category;
            return string.Empty;
        }
        private void ReInitializeTreeView(string newValue)
        {
            // Marshals the rebuild to the tree's UI thread; the Action<int> takes a dummy 0
            // argument and Invoke blocks until the rebuild finishes.
            if (ItemTree.InvokeRequired)
            {
                ItemTree.Invoke(new Action<int>(delegate
                {
                    ReInitializeTreeView(newValue);
                }), 0);
                return;
            }
            
            // Updates are suspended so the full clear and refill repaints once, at EndUpdate.
            ItemTree.BeginUpdate();
            ItemTree.Nodes.Clear();
            TreeNode nodeToBeSelected = null;
            // Flat list mode is used when the categories button is hidden or unchecked.
            if (!CategoriesButtonVisible || !btnCategories.Checked)
            {
                List<string> sortedItems = new List<string>(itemAndCategoryTable.Keys);
                if (valueSortOrder == null) sortedItems.Sort();
                else sortedItems.Sort(valueSortOrder);

                foreach (string item in sortedItems)
                {
                    TreeNode node = new TreeNode(item);
                    // Name is set to the value so Nodes.ContainsKey and IndexOfKey can find nodes
                    // by value.
                    node.Name = item;
                    //creating the context menu for the node
                    node.ContextMenu = new ContextMenu();
                    // The Tag points back to the node so the popup handler can recover the node
                    // text from the menu alone.
                    node.ContextMenu.Tag = node;
                    node.ContextMenu.Popup += NodeContextMenuPopup;
                    
                    //adding the node
                    ItemTree.Nodes.Add(node);
                    // If newValue is null or not registered, no node is chosen and the selection
                    // ends up cleared.
                    if (item == newValue)
                        nodeToBeSelected = node;
                }
                ItemTree.ShowLines = false;
            }
            else
            {
                Dictionary<string, IEnumerable<string>> sortedItemPairs = new Dictionary<string,IEnumerable<string>>();

                // Groups all registered values by their category string and copies the groups into
                // a dictionary for sorting.
                foreach (KeyValuePair<string,IList<string>> itemPair in DelegateFunctions.Categorize(itemAndCategoryTable.Keys, GetItemCategory))
                    sortedItemPairs.Add(itemPair.Key, itemPair.Value);

                // Sorts categories with categorySortOrder and values within each category with
                // valueSortOrder; either may be null.
                foreach( KeyValuePair<string,IList<string>> catPair in DelegateFunctions.SortDictionary<string, string>(sortedItemPairs, categorySortOrder, valueSortOrder))
                {
                    TreeNode category = new TreeNode();
                    // Both null and empty category strings end up under the unknown category node.
                    if (catPair.Key == null || catPair.Key == string.Empty)
                    {
                        category.Text = unknownCategoryName;
                        category.Name = category.Text;
                    }
                    else
                    {
                        category.Text = catPair.Key;
                        category.Name = catPair.Key;
                    }
                    category.ContextMenu = new ContextMenu();
                    //tag is used as sender object for ContextMenu clicks
                    category.ContextMenu.Tag = category;
                    category.ContextMenu.Popup += CategoryNodeContextMenuPopup;

                    ItemTree.Nodes.Add(category);
                    foreach (string item in catPair.Value)
                    {
                        TreeNode node = new TreeNode(item);
                        node.Name = item;
                        //creating the context menu for the node
                        //tag is used as sender object for ContextMenu clicks
                        node.ContextMenu = new ContextMenu();
                        node.ContextMenu.Tag = node;
                        node.ContextMenu.Popup += NodeContextMenuPopup;
                        
                        //adding the node
                        category.Nodes.Add(node);
                        if (item == newValue)
                            nodeToBeSelected = node;
                    }
                }
                // Lines and plus/minus signs are shown only in category view, where nodes are
                // nested.
                ItemTree.ShowLines = true;
                ItemTree.ShowPlusMinus = true;
            }
            //selecting the value that has just been created
            ItemTree.SelectedNode = nodeToBeSelected;
            ItemTree.EndUpdate();
        }

        #region ContextMenuHandling

        /// <summary>
        /// The sender is the ContextMenu created during the rebuild, whose Tag holds its TreeNode.
        /// </summary>
        private void NodeContextMenuPopup(object sender, EventArgs e)
        {
            if (valueContextMenuPopup != null)
            {
                ContextMenu contextMenu = (ContextMenu)sender;
                valueContextMenuPopup(new KeyValuePair<string, ContextMenu>(((TreeNode)contextMenu.Tag).Text, contextMenu));
            }
        }
        /// <summary>
        /// Same as the value handler, but routed to category subscribers for category nodes.
        /// </summary>
        private void CategoryNodeContextMenuPopup(object sender, EventArgs e)
        {
            if (categoryContextMenuPopup != null)
            {
                ContextMenu contextMenu= (ContextMenu)sender;
                categoryContextMenuPopup(new KeyValuePair<string, ContextMenu>(((TreeNode)contextMenu.Tag).Text, contextMenu));
            }
        }

        #endregion
        #endregion
        #endregion
    }
}
