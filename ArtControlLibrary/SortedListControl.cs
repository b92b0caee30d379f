/*
 * A WinForms user control that keeps a set of unique string values, each with an optional
 * category, and shows them in a TreeView either as a flat sorted list or grouped under category
 * nodes. The itemCategories dictionary is the only store: each public add or remove updates it,
 * and RefreshTree then clears the tree and rebuilds it, reselecting a node by its text. The Add
 * and Delete buttons run a chain of cancellable events so a host can veto or observe each step.
 * Sort orders, category lookup and context menu contents come from the host through delegate-typed
 * events, and the single-category toggle and CategoriesButtonVisible choose the layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using CaldaRen.DelegateTypes;
using System.Windows.Forms;
using ArtMessageBox;

namespace ArtControlLibrary
{
    public class SortedListControl : System.Windows.Forms.UserControl
    {
        // public events
        public event EventHandler<System.ComponentModel.CancelEventArgs> AddButtonPressed;
        /// <summary>
        /// Raised with the typed-in value just before a button-driven add; setting Cancel leaves
        /// the list unchanged and suppresses ValueAdded.
        /// </summary>
        public event EventHandler<CaldaRen.DelegateTypes.ValueChangingEventArgs<string>> AddingValue;
        public event EventHandler ValueAdded;
        public event EventHandler<System.ComponentModel.CancelEventArgs> DeleteButtonPressed;
        /// <summary>
        /// Raised once per value during a button-driven delete, including once for each child of a
        /// deleted category; setting Cancel keeps that value in both the dictionary and the tree.
        /// </summary>
        public event EventHandler<CaldaRen.DelegateTypes.ValueChangingEventArgs<string>> DeletingValue;
        public event EventHandler ValueDeleted;
        /// <summary>
        /// Raised after every Delete button press that was not cancelled by DeleteButtonPressed,
        /// whether or not any value was actually removed.
        /// </summary>
        public event EventHandler DeletionSequenceFinished;
        /// <summary>
        /// Used as a comparison delegate rather than a notification: when no handler is attached,
        /// the flat layout falls back to List.Sort's default string ordering.
        /// </summary>
        public event Comparison<string> ValueSortOrder;
        public event Comparison<string> CategorySortOrder;
        /// <summary>
        /// Maps a value to its category name for adds that give no explicit category; with no
        /// handler the category is null, and the value is grouped under UnknownCategoryName.
        /// </summary>
        public event OneToOne<string, string> CategoryName;
        /// <summary>
        /// Receives the clicked node's text and its freshly created, empty ContextMenu, so the
        /// handler can fill in items just before the menu opens.
        /// </summary>
        public event Action<KeyValuePair<string, System.Windows.Forms.ContextMenu>> ValueContextMenuPopup;
        public event Action<KeyValuePair<string, System.Windows.Forms.ContextMenu>> CategoryContextMenuPopup;
        /// <summary>
        /// Receives the selected node's text and whether it is a category node; after a delete
        /// leaves nothing selected it receives (null, false).
        /// </summary>
        public event Action<KeyValuePair<string, bool>> AfterSelect;

        // private fields
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton showCategoriesButton;
        private System.Windows.Forms.ToolStripButton singleCategoryButton;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.TreeView treeView;
        /// <summary>
        /// Mirrors the tool strip's visibility; while false the tree is always flat, whatever the
        /// single-category button says.
        /// </summary>
        private bool categoriesButtonVisible = true;
        private string unknownCategoryName = string.Empty;
        private string stringInputDialogText = string.Empty;
        /// <summary>
        /// Maps each value to its category and is the only source the tree is built from; the keys
        /// are unique, so a value can sit in only one category.
        /// </summary>
        private Dictionary<string, string> itemCategories = new Dictionary<string, string>();

        public SortedListControl()
        {
            InitializeComponent();
            this.treeView.HideSelection = false;
            // Switching layout rebuilds the tree and passes the old selection's text as the value
            // to reselect; a category node's text will match no value node in the flat layout
            // unless a value has the same text, so the selection may be cleared.
            this.singleCategoryButton.CheckedChanged += new System.EventHandler((object sender, System.EventArgs e) =>
            {
                RefreshTree(this.treeView.SelectedNode == null ? null : this.treeView.SelectedNode.Text);
            });
            this.treeView.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler((object sender, System.Windows.Forms.DrawTreeNodeEventArgs e) =>
            {
                // Falls back to the tree's font and fore colour when the node has none of its own,
                // so owner-drawn text looks like default text.
                System.Drawing.Font font = e.Node.NodeFont ?? e.Node.TreeView.Font;
                System.Drawing.Color color = e.Node.ForeColor;
                if (color == System.Drawing.Color.Empty)
                    color = e.Node.TreeView.ForeColor;
                // The selected node is drawn with system highlight colours; HideSelection is
                // false, so the highlight stays visible when the tree loses focus.
                if (e.Node == e.Node.TreeView.SelectedNode)
                {
                    color = System.Drawing.SystemColors.HighlightText;
                    e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Highlight, e.Bounds);
                }
                else
                {
                    e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Window, e.Bounds);
                }
                System.Windows.Forms.TextRenderer.DrawText(e.Graphics, e.Node.Text, font, e.Bounds, color, System.Windows.Forms.TextFormatFlags.Default);
            });
        }

        // public properties
        [System.ComponentModel.Browsable(true)]
        public string GroupBoxText
        {
            get
            {
                return groupBox.Text;
            }
            set
            {
                this.groupBox.Text = value;
            }
        }
        [System.ComponentModel.Browsable(true)]
        public bool CategoriesButtonVisible
        {
            get
            {
                return categoriesButtonVisible;
            }
            set
            {
                // The tree is moved up by 17 pixels and made 17 pixels taller when the tool strip
                // is hidden, and shifted back when it is shown, so its bottom edge stays put. Only
                // a real change between true and false moves it; setting the same value twice does
                // nothing to the layout.
                if (categoriesButtonVisible == false)
                {
                    if (value == true)
                    {
                        treeView.Location = new System.Drawing.Point(treeView.Location.X, treeView.Location.Y + 17);
                        treeView.Size = new System.Drawing.Size(treeView.Size.Width, treeView.Size.Height - 17);
                    }
                }
                else
                {
                    if (value == false)
                    {
                        treeView.Location = new System.Drawing.Point(treeView.Location.X, treeView.Location.Y - 17);
                        treeView.Size = new System.Drawing.Size(treeView.Size.Width, treeView.Size.Height + 17);
                    }
                }
                categoriesButtonVisible = value;
                this.toolStrip.Visible = value;
            }
        }
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("The designation of any objects not belonging to any known category")]
        public string UnknownCategoryName
        {
            get
            {
                return this.unknownCategoryName;
            }
            set
            {
                // Read only while the tree is being rebuilt, so a new name shows up on the next
                // RefreshTree, not straight away.
                this.unknownCategoryName = value;
            }
        }
        [System.ComponentModel.Browsable(true)]
        public string StringInputDialogText
        {
            get
            {
                return this.stringInputDialogText;
            }
            set
            {
                // Used as the caption of the input dialog opened by the Add button.
                this.stringInputDialogText = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public IDictionary<string, string> ItemAndCategoryTable
        {
            get
            {
                // Returns a new dictionary filled from the internal one, so changes a caller makes
                // to it do not affect the control or its tree.
                return new Dictionary<string, string>(this.itemCategories);
            }
        }

        // public methods
        /// <summary>
        /// Determines whether any node matches the passed value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool ContainsNode(string value)
        {
            if (value == null)
                throw new ArgumentNullException("Value must not be null.");
            // ContainsKey looks only at the top-level nodes' Name, so in the grouped layout it
            // matches category names, not values.
            return treeView.Nodes.ContainsKey(value);
        }

        /// <summary>
        /// Selects the first node, if any, to the match the passed value.
        /// </summary>
        /// <param name="value"></param>
        public void SelectNode(string value)
        {
            if (value == null)
                throw new ArgumentNullException("Value must not be null.");
            // Does nothing when no top-level node has this name, leaving the current selection as
            // it is.
            if (treeView.Nodes.ContainsKey(value) == true)
                treeView.SelectedNode = treeView.Nodes[treeView.Nodes.IndexOfKey(value)];
        }

        /// <summary>
        /// Selects the node at the given location, within the treeview's node collection.
        /// </summary>
        /// <param name="index"></param>
        public void SelectNode(int index)
        {
            // Any index above the last node throws; for an empty tree Count - 1 is -1, so even
            // index 0 throws.
            if (index > treeView.Nodes.Count - 1)
                throw new ArgumentOutOfRangeException("Arguement must be within the range of the existing index values.");
            treeView.SelectedNode = treeView.Nodes[index];
        }

        /// <summary>
        /// Makes the currently selected node, if any, visible.
        /// </summary>
        public void EnsureSelectedNodeVisible()
        {
            if (treeView.SelectedNode != null)
                treeView.SelectedNode.EnsureVisible();
        }

        public int Count
        {
            get
            {
                // Counts top-level nodes only: with values in three categories in the grouped
                // layout this returns 3, whatever the number of values.
                return treeView.Nodes.Count;
            }
        }

        /// <summary>
        /// Adds a value to the dynamic list.
        /// </summary>
        /// <param name="value"></param>
        public void AddValue(string value)
        {
            if (value == null)
                throw new ArgumentNullException("Value must not be null.");
            // Asks the CategoryName handler for the category, then goes through the two-argument
            // overload.
            AddValue(value, GetCategoryName(value));
        }

        /// <summary>
        /// Adds a value to the list with the passed category.
        /// </summary>
        /// <param name="value">The value string.</param>
        /// <param name="category">The catergory designation of the passed value.</param>
        public void AddValue(string value, string category)
        {
            if (value == null)
                throw new ArgumentNullException("Value must not be null.");
            // Dictionary.Add throws ArgumentException for a value that is already present, so the
            // tree is not rebuilt in that case. A null category is allowed and ends up in the
            // unknown group.
            this.itemCategories.Add(value, category);
            // Rebuilds the tree and selects the new value. No AddingValue or ValueAdded event is
            // raised here; those come only from the Add button.
            RefreshTree(value);
        }

        /// <summary>
        /// Removes the specified value and it's designated category from the list.
        /// </summary>
        /// <param name="value"></param>
        public void RemoveValue(string value)
        {
            if(value == null)
                throw new ArgumentNullException("Value must not be null.");
            // Removing a value that is not present does nothing. The rebuild with null clears any
            // selection.
            this.itemCategories.Remove(value);
            RefreshTree(null);
        }

        /// <summary>
        /// Clears both the value and category list.
        /// </summary>
        public void RemoveAll()
        {
            this.itemCategories.Clear();
            RefreshTree(null);
        }

        /// <summary>
        /// Enables or disables the ability to add new values.
        /// </summary>
        public bool AddButtonEnabled
        {
            get
            {
                return addButton.Enabled;
            }
            set
            {
                addButton.Enabled = value;
            }
        }

        /// <summary>
        /// Enables or disables the ability to delete values.
        /// </summary>
        public bool DeleteButtonEnabled
        {
            get
            {
                return deleteButton.Enabled;
            }
            set
            {
                deleteButton.Enabled = value;
            }
        }

        // private methods
        private void AddButton_Click(object sender, System.EventArgs e)
        {
            // The host can cancel the whole add before the dialog is shown by setting Cancel in
            // AddButtonPressed.
            System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs(false);
            if (AddButtonPressed != null)
                AddButtonPressed(this, args);
            if (args.Cancel == false)
            {
                DynStringInput input = new DynStringInput();
                input.Text = this.stringInputDialogText;
                 // If the dialog is dismissed without OK, nothing changes and no further events
                 // are raised.
                 if (input.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // Checks run in order (empty text, existing value, then the AddingValue
                        // veto), so the host's handler sees only new, non-empty values.
                        if (input.Value == null || input.Value == string.Empty)
                            ArtMessageBox.MessageBoxEx.Show("Value Aborted: Value Cannot Be Null Or Empty String.", "Aborted", System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Hand);
                        else if (this.itemCategories.ContainsKey(input.Value) == true)
                            ArtMessageBox.MessageBoxEx.Show("Value Aborted: Value Already Exists In Collection.", "Aborted", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        else if (OnAddingValue(input.Value) == true)
                            {
                                // The category comes from the CategoryName handler, as in the
                                // one-argument AddValue.
                                this.itemCategories.Add(input.Value, GetCategoryName(input.Value));
                                RefreshTree(input.Value);
                                OnValueAdded();
                            }
                    }
                    // Disposed after either outcome, because a form shown with ShowDialog is not
                    // disposed when it closes.
                    input.Dispose();
            }
        }

        /// <summary>
        /// Removes the value from the dictionary but leaves the tree alone. It returns true only
        /// when DeletingValue did not cancel, so the Delete button handler knows whether to remove
        /// the node itself; it removes a category node only when all of its children were deleted.
        /// </summary>
        private bool DeleteValue(string value)
        {
            if (OnDeletingValue(value) == true)
            {
                this.itemCategories.Remove(value);
                OnValueDeleted();
                return true;
            }
            return false;
        }

        private void TreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (this.AfterSelect != null)
            {
                // The Delete button handler calls this with a null node after the selection has
                // gone, which is why a null node is handled here.
                if (e.Node == null)
                    this.AfterSelect(new KeyValuePair<string,bool>(null, false));
                else
                    this.AfterSelect(new KeyValuePair<string,bool>(e.Node.Text, IsCategoryNode(e.Node)));
            }
        }

        private bool IsCategoryNode(System.Windows.Forms.TreeNode node)
        {
            // Uses the same test as RefreshTree's layout choice: only in the grouped layout are
            // level 0 nodes categories, and in the flat layout every node is a value.
            if (CategoriesButtonVisible == true && this.singleCategoryButton.Checked == false && node.Level == 0)
                return true;
            return false;
        }

        private bool OnAddingValue(string value)
        {
            ValueChangingEventArgs<string> args = new ValueChangingEventArgs<string>();
            args.Value = value;
            if (this.AddingValue != null)
                this.AddingValue(this, args);
            // With no handler attached Cancel stays false, so the add goes ahead.
            return !args.Cancel;
        }

        private void OnValueAdded()
        {
            if (this.ValueAdded != null)
                this.ValueAdded(this, EventArgs.Empty);
        }

        private bool OnDeletingValue(string value)
        {
            ValueChangingEventArgs<string> args = new ValueChangingEventArgs<string>();
            args.Value = value;
            if (this.DeletingValue != null)
                this.DeletingValue(this, args);
            // Same as OnAddingValue: with no handler attached the deletion is allowed.
            return !args.Cancel;
        }

        private void OnValueDeleted()
        {
            if (this.ValueDeleted != null)
                this.ValueDeleted(this, EventArgs.Empty);
        }

        private void OnDeletionSequenceFinished()
        {
            if (this.DeletionSequenceFinished != null)
                this.DeletionSequenceFinished(this, EventArgs.Empty);
        }

        private string GetCategoryName(string value)
        {
            if (this.CategoryName == null)
                return null;
            // A handler may return null, which GetCategory later treats the same as an empty
            // category.
            return this.CategoryName(value);
        }

        private string GetCategory(string value)
        {
            // Turns a null category into an empty string, so the category keys added to the
            // categories dictionary are never null (a null key would make Dictionary.Add throw).
            // Empty and null categories therefore fall into one group labelled with
            // UnknownCategoryName.
            return this.itemCategories[value] ?? string.Empty;
        }

        private void RefreshTree(string selectedValue)
        {
            // On a worker thread the rebuild is handed to FillTree on the UI thread through
            // Invoke, which waits until it finishes. FillTree builds the same tree as the branch
            // below.
            if (treeView.InvokeRequired)
            {
                treeView.Invoke(new Action<string>(FillTree), new object[] { selectedValue });
            }
            else
            {
                // BeginUpdate and EndUpdate hold back repainting while every node is cleared and
                // re-added.
                this.treeView.BeginUpdate();
                this.treeView.Nodes.Clear();

                // Clearing the tree discards the old nodes, so the node to select is found again
                // by comparing each new node's text with selectedValue; if nothing matches, the
                // selection ends up null.
                System.Windows.Forms.TreeNode selectedNode = null;  // used to copy search node (rebuilding the treeview orphans nodes)

                // Flat layout when the tool strip is hidden or single-category mode is on;
                // otherwise values are grouped under category nodes.
                if (this.categoriesButtonVisible == false || this.singleCategoryButton.Checked == true)
                {
                    List<string> values = new List<string>(this.itemCategories.Keys);
                    if (this.ValueSortOrder == null)
                        values.Sort();
                    else
                        values.Sort(this.ValueSortOrder);
                    foreach (string value in values)
                    {
                        System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(value);
                        // Setting Name to the text lets ContainsKey and IndexOfKey find the node
                        // by its value.
                        node.Name = value;
                        node.ContextMenu = new System.Windows.Forms.ContextMenu();
                        // The menu's Tag points back to its node, so the Popup handler can get the
                        // node's text from the menu alone.
                        node.ContextMenu.Tag = node;
                        node.ContextMenu.Popup += new System.EventHandler(this.ValueContextMenu_Popup);
                        this.treeView.Nodes.Add(node);
                        if (value == selectedValue)
                            selectedNode = node;
                    }
                    this.treeView.ShowLines = false;
                }
                else
                {
                    Dictionary<string, IEnumerable<string>> categories = new Dictionary<string, IEnumerable<string>>();
                    // Categorize groups the keys by GetCategory, and each group is copied into a
                    // dictionary keyed by category so SortDictionary can order both the categories
                    // and the values inside each one.
                    foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IList<string>> category in
                        CaldaRen.DelegateTypes.DelegateFunctions.Categorize<string, string>(this.itemCategories.Keys, new OneToOne<string, string>(this.GetCategory)))
                    {
                        categories.Add(category.Key, category.Value);
                    }
                    foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IList<string>> category in 
                        CaldaRen.DelegateTypes.DelegateFunctions.SortDictionary<string, string>(categories, this.CategorySortOrder, this.ValueSortOrder))
                    {
                        System.Windows.Forms.TreeNode categoryNode = new System.Windows.Forms.TreeNode();
                        // A null or empty category key is shown with UnknownCategoryName as both
                        // its text and its Name.
                        if (category.Key == null || category.Key == string.Empty)
                        {
                            categoryNode.Text = this.unknownCategoryName;
                            categoryNode.Name = categoryNode.Text;
                        }
                        else
                        {
                            categoryNode.Text = category.Key;
                            categoryNode.Name = category.Key;
                        }
                        categoryNode.ContextMenu = new System.Windows.Forms.ContextMenu();
                        categoryNode.ContextMenu.Tag = categoryNode;
                        categoryNode.ContextMenu.Popup += new System.EventHandler(this.CategoryContextMenu_Popup);
                        this.treeView.Nodes.Add(categoryNode);
                        foreach (string value in category.Value)
                        {
                            System.Windows.Forms.TreeNode valueNode = new System.Windows.Forms.TreeNode(value);
                            valueNode.Name = value;
                            valueNode.ContextMenu = new System.Windows.Forms.ContextMenu();
                            valueNode.ContextMenu.Tag = valueNode;
                            valueNode.ContextMenu.Popup += new System.EventHandler(this.ValueContextMenu_Popup);
                            categoryNode.Nodes.Add(valueNode);
                            // Only value nodes are checked, so a category name passed as
                            // selectedValue selects nothing in this layout.
                            if (value == selectedValue)
                                selectedNode = valueNode;
                        }
                    }
                    this.treeView.ShowLines = true;
                    this.treeView.ShowPlusMinus = true;
                }
                this.treeView.SelectedNode = selectedNode;
                this.treeView.EndUpdate();
            }
        }

        private void ValueContextMenu_Popup(object sender, System.EventArgs e)
        {
            // Popup hands over the ContextMenu itself, and its Tag gives the node whose text is
            // passed on together with the menu.
            System.Windows.Forms.ContextMenu menu = (System.Windows.Forms.ContextMenu)sender;
            if (this.ValueContextMenuPopup != null)
                this.ValueContextMenuPopup(new KeyValuePair<string, System.Windows.Forms.ContextMenu>(((System.Windows.Forms.TreeNode)menu.Tag).Text, menu));
        }

        private void CategoryContextMenu_Popup(object sender, System.EventArgs e)
        {
            System.Windows.Forms.ContextMenu menu = (System.Windows.Forms.ContextMenu)sender;
            if (this.CategoryContextMenuPopup != null)
                this.CategoryContextMenuPopup(new KeyValuePair<string, System.Windows.Forms.ContextMenu>(((System.Windows.Forms.TreeNode)menu.Tag).Text, menu));
        }

        private void FillTree(string selectedValue)
        {
            // Runs on the UI thread when RefreshTree is called from another thread, and builds the
            // tree the same way as RefreshTree's own branch.
            this.treeView.BeginUpdate();
            this.treeView.Nodes.Clear();

            System.Windows.Forms.TreeNode selectedNode = null;  // used to copy search node (rebuilding the treeview orphans nodes)

            // The layout is chosen just as in RefreshTree: flat when the tool strip is hidden or
            // single-category mode is on.
            if (this.categoriesButtonVisible == false || this.singleCategoryButton.Checked == true)
            {
                List<string> values = new List<string>(this.itemCategories.Keys);
                if (this.ValueSortOrder == null)
                    values.Sort();
                else
                    values.Sort(this.ValueSortOrder);
                foreach (string value in values)
                {
                    System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(value);
                    node.Name = value;
                    node.ContextMenu = new System.Windows.Forms.ContextMenu();
                    node.ContextMenu.Tag = node;
                    node.ContextMenu.Popup += new System.EventHandler(this.ValueContextMenu_Popup);
                    this.treeView.Nodes.Add(node);
                    if (value == selectedValue)
                        selectedNode = node;
                }
                this.treeView.ShowLines = false;
            }
            else
            {
                // Values are grouped by GetCategory, so null and empty categories share the
                // unknown group, and then ordered by SortDictionary using the two sort-order
                // events.
                Dictionary<string, IEnumerable<string>> categories = new Dictionary<string, IEnumerable<string>>();
                foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IList<string>> category in
                    CaldaRen.DelegateTypes.DelegateFunctions.Categorize<string, string>(this.itemCategories.Keys, new OneToOne<string, string>(this.GetCategory)))
                {
                    categories.Add(category.Key, category.Value);
                }
                foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IList<string>> category in
                    CaldaRen.DelegateTypes.DelegateFunctions.SortDictionary<string, string>(categories, this.CategorySortOrder, this.ValueSortOrder))
                {
                    System.Windows.Forms.TreeNode categoryNode = new System.Windows.Forms.TreeNode();
                    if (category.Key == null || category.Key == string.Empty)
                    {
                        categoryNode.Text = this.unknownCategoryName;
                        categoryNode.Name = categoryNode.Text;
                    }
                    else
                    {
                        categoryNode.Text = category.Key;
                        categoryNode.Name = category.Key;
                    }
                    categoryNode.ContextMenu = new System.Windows.Forms.ContextMenu();
                    categoryNode.ContextMenu.Tag = categoryNode;
                    categoryNode.ContextMenu.Popup += new System.EventHandler(this.CategoryContextMenu_Popup);
                    this.treeView.Nodes.Add(categoryNode);
                    foreach (string value in category.Value)
                    {
                        System.Windows.Forms.TreeNode valueNode = new System.Windows.Forms.TreeNode(value);
                        valueNode.Name = value;
                        valueNode.ContextMenu = new System.Windows.Forms.ContextMenu();
                        valueNode.ContextMenu.Tag = valueNode;
                        valueNode.ContextMenu.Popup += new System.EventHandler(this.ValueContextMenu_Popup);
                        categoryNode.Nodes.Add(valueNode);
                        if (value == selectedValue)
                            selectedNode = valueNode;
                    }
                }
                this.treeView.ShowLines = true;
                this.treeView.ShowPlusMinus = true;
            }
            // Sets the selection to the node found by text, or to null if no value node matched
            // selectedValue.
            this.treeView.SelectedNode = selectedNode;
            this.treeView.EndUpdate();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container only when called from Dispose rather
            // than from a finalizer; the base class then disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SortedListControl));
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.treeView = new System.Windows.Forms.TreeView();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.showCategoriesButton = new System.Windows.Forms.ToolStripButton();
            this.singleCategoryButton = new System.Windows.Forms.ToolStripButton();
            this.addButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.groupBox.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox.Controls.Add(this.treeView);
            this.groupBox.Controls.Add(this.toolStrip);
            this.groupBox.Controls.Add(this.addButton);
            this.groupBox.Controls.Add(this.deleteButton);
            this.groupBox.Location = new System.Drawing.Point(0, 0);
            this.groupBox.Name = "groupBox1";
            this.groupBox.Size = new System.Drawing.Size(205, 326);
            this.groupBox.TabIndex = 0;
            this.groupBox.TabStop = false;
            // 
            // treeView1
            // 
            this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView.HideSelection = false;
            this.treeView.Location = new System.Drawing.Point(6, 43);
            this.treeView.Name = "treeView1";
            this.treeView.Size = new System.Drawing.Size(192, 244);
            this.treeView.TabIndex = 1;
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
            // 
            // toolStrip1
            // 
            this.toolStrip.AllowMerge = false;
            this.toolStrip.AutoSize = false;
            this.toolStrip.CanOverflow = false;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showCategoriesButton,
            this.singleCategoryButton});
            this.toolStrip.Location = new System.Drawing.Point(3, 16);
            this.toolStrip.Name = "toolStrip1";
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip.Size = new System.Drawing.Size(199, 25);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip1";
            // 
            // toolStripButton1
            // 
            this.showCategoriesButton.Checked = true;
            this.showCategoriesButton.CheckOnClick = true;
            this.showCategoriesButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showCategoriesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.showCategoriesButton.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.showCategoriesButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.showCategoriesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.showCategoriesButton.Name = "toolStripButton1";
            this.showCategoriesButton.Size = new System.Drawing.Size(23, 22);
            this.showCategoriesButton.ToolTipText = "Toggle Showing Categories On Or Off";
            // 
            // toolStripButton2
            // 
            this.singleCategoryButton.CheckOnClick = true;
            this.singleCategoryButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.singleCategoryButton.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
            this.singleCategoryButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.singleCategoryButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.singleCategoryButton.Name = "toolStripButton2";
            this.singleCategoryButton.Size = new System.Drawing.Size(23, 22);
            this.singleCategoryButton.ToolTipText = "Toggle Category Display Between Unrestricted And Single Only";
            // 
            // button1
            // 
            this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.addButton.Location = new System.Drawing.Point(19, 294);
            this.addButton.Name = "button1";
            this.addButton.Size = new System.Drawing.Size(80, 22);
            this.addButton.TabIndex = 2;
            this.addButton.Text = "Add Value";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // button2
            // 
            this.deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.deleteButton.Location = new System.Drawing.Point(106, 294);
            this.deleteButton.Name = "button2";
            this.deleteButton.Size = new System.Drawing.Size(80, 22);
            this.deleteButton.TabIndex = 3;
            this.deleteButton.Text = "Delete Value";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler((object sender, System.EventArgs e) =>
            {
                System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs(false);
                if (this.DeleteButtonPressed != null)
                    this.DeleteButtonPressed(this, args);
                if (args.Cancel == true)
                    return;
                if (this.treeView.SelectedNode != null)
                {
                    if (this.IsCategoryNode(this.treeView.SelectedNode) == true)
                    {
                        bool keptAny = false;
                        System.Windows.Forms.TreeNode[] children = new System.Windows.Forms.TreeNode[this.treeView.SelectedNode.Nodes.Count];
                        this.treeView.SelectedNode.Nodes.CopyTo(children, 0);
                        foreach (System.Windows.Forms.TreeNode child in children)
                        {
                            if (this.DeleteValue(child.Text) == true)
                                child.Remove();
                            else
                                keptAny = true;
                        }
                        if (keptAny == false)
                            this.treeView.SelectedNode.Remove();
                    }
                    else
                    {
                        if (this.DeleteValue(this.treeView.SelectedNode.Text) == true)
                            this.treeView.SelectedNode.Remove();
                    }
                    if (this.treeView.SelectedNode == null)
                        this.TreeView_AfterSelect(sender, new System.Windows.Forms.TreeViewEventArgs(null));
                }
                this.OnDeletionSequenceFinished();
            });
            // 
            // UserControl1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.groupBox);
            this.Name = "UserControl1";
            this.Size = new System.Drawing.Size(205, 326);
            this.groupBox.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
