/*
 * Implements a dialog that edits a named collection of objects: a ListBox, or alternatively a
 * TreeView, lists the dictionary keys, and a PropertyGrid shows the object for the selected key.
 * Elements are added by prompting for a unique name and calling the parameterless constructor of
 * ElementType. They are removed by button or by the Delete and Backspace keys. Each add or list
 * removal changes Table directly, and adds then rebuild both views through SortList. Every change
 * of the displayed object first raises SelectedObjectChanging with the element shown so far, and a
 * handler that sets Cancel keeps the grid on that element. On Load the table is copied, and
 * closing after Cancel swaps that copy back in as Table, so callers should read Table only after
 * the form has closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CaldaRen.DelegateTypes;
using ArtMessageBox;

namespace ArtControlLibrary
{
    /// <summary>
    /// A form used to add, remove, and edit an arbitrary number of objects.
    /// </summary>
    public class DynPropertyEditorList : Form
    {
        private System.ComponentModel.IContainer components = null;
        private ListBox workingList;
        private PropertyGrid propertyGrid;
        private Button addButton;
        private Button removeButton;
        private Button okButton;
        private Button cancelButton;
        private GroupBox groupBox;
        private ToolStrip sortToolStrip;
        private ToolStripButton cbSortBySpecified;
        private ToolStripButton cbSortByName;
        private TreeView workingTree;

        /// <summary>
        /// Type whose parameterless constructor creates new elements; the ElementType setter sets
        /// it together with ci.
        /// </summary>
        private Type elementType;
        /// <summary>
        /// Cached parameterless constructor of elementType; Add does nothing while it is null.
        /// </summary>
        private ConstructorInfo ci;
        /// <summary>
        /// Working name-to-element map that Add and Remove edit in place and Table exposes; a
        /// cancelled close replaces it with the snapshot.
        /// </summary>
        private Dictionary<string, object> elementTable = new Dictionary<string, object>();
        /// <summary>
        /// Copy of elementTable taken on Load; it holds the same element objects, so restoring it
        /// brings back the set of names and their entries but not property values edited in the
        /// grid.
        /// </summary>
        private Dictionary<string, object> originalElementTable;
        /// <summary>
        /// Text used for category nodes whose category key is null or empty; exposed as
        /// UnknownCategoryName.
        /// </summary>
        private string actualText = "Unknown";
        /// <summary>
        /// Set by Cancel and cleared by OK and Load; read when the form closes to decide whether to
        /// restore the snapshot.
        /// </summary>
        private bool cancelPressed;
        private bool categoriesButtonVisible;
        private bool categoryNamesVisible;
        /// <summary>
        /// Element last shown in the grid, kept untransformed even when ObjectDisplayTranformation
        /// replaced what the grid displays; SelectedObjectChanging handlers receive it as the value
        /// being left.
        /// </summary>
        private object oldValue;
        /// <summary>
        /// These private delegate fields back the events below through explicit add and remove
        /// accessors, so code in this class invokes them directly after checking for null.
        /// </summary>
        private EventHandler<ElementCreatedEventArgs> ElementCreatedEvent;
        private EventHandler<CancelEventArgs> AddButtonPressedEvent;
        private OneToOne ObjectDisplayTranformationEvent;
        private Comparison<string> ValueSortOrderEvent;
        private Comparison<string> CategorySortOrderEvent;
        private OneToOne<string, string> CategoryNameEvent;
        private EventHandler<ValueChangingEventArgs> SelectedObjectChangingEvent;
        private Action<TreeNode> LeafNodeContextMenuPopupEvent;
        private Action<TreeNode> CategoryNodeContextMenuPopupEvent;

        #region Members

        /// <summary>
        /// Sets the text of the main group box.
        /// </summary>
        [Browsable(true)]
        public string GroupBoxText {
            get { return groupBox.Text; }
            set { groupBox.Text = value; }
        }

        /// <summary>
        /// Gets or sets whether the item names are specified by separate categories in a TreeView control instead of a ListBox.
        /// </summary>
        [Browsable(true), Description("This causes the items to be displayed in a TreeView instead of a ListBox")]
        public bool CategoryNamesVisible {
            get { return categoryNamesVisible; }
            set {
                // SortList always fills both views; this only swaps which one is visible, while
                // removal acts on whichever view has a selection.
                categoryNamesVisible = value;
                workingTree.Visible = value;
                workingList.Visible = !value;
            }
        }

        /// <summary>
        /// Gets or sets whether the sorting buttons are visible.
        /// </summary>
        [Browsable(true)]
        public bool CategoriesButtonVisible {
            get { return categoriesButtonVisible; }
            set {
                // Only the change from hidden to shown moves both views down by 17 pixels and
                // grows the group box by 17 to make room for the sort buttons, e.g. the list top
                // moves from 38 to 55; setting the same value twice changes nothing.
                if (!categoriesButtonVisible && value == true) {
                    workingList.Location = new Point(workingList.Location.X, workingList.Location.Y + 17);
                    workingTree.Location = new Point(workingTree.Location.X, workingTree.Location.Y + 17);
                    groupBox.Size = new Size(groupBox.Size.Width, groupBox.Size.Height + 17);
                }
                // The reverse change undoes exactly that 17-pixel shift.
                if (categoriesButtonVisible && value == false) {
                    workingList.Location = new Point(workingList.Location.X, workingList.Location.Y - 17);
                    workingTree.Location = new Point(workingTree.Location.X, workingTree.Location.Y - 17);
                    groupBox.Size = new Size(groupBox.Size.Width, groupBox.Size.Height - 17);
                }
                categoriesButtonVisible = value;
                sortToolStrip.Visible = value;
            }
        }

        /// <summary>
        /// Gets or Sets what category name will be displayed when an object can not be categorized.
        /// </summary>
        [Browsable(true), Description("The designation of any objects not belonging to any known category")]
        public string UnknownCategoryName {
            get { return actualText; }
            set { actualText = value; }
        }

        /// <summary>
        /// The type to use when adding a new element.
        /// </summary>
        public Type ElementType {
            get { return elementType; }
            set {
                // elementType is stored before the check, so after a rejected type ElementType
                // still reports that type while ci is null and Add does nothing.
                elementType = value;
                // Type.EmptyTypes asks for the public constructor that takes no arguments.
                ci = elementType.GetConstructor(Type.EmptyTypes);
                if (ci == null) {
                    throw new ArgumentException("The ElementType must have a default constructor", "ElementType");
                }
            }
        }
        /// <summary>
        /// The dictionary containing all the key (text) value (object) pairs.
        /// </summary>
        public IDictionary<string, object> Table {
            // Returns the live working dictionary, not a copy; after a cancelled close it is the
            // restored snapshot.
            get { return elementTable; }
        }

        /// <summary>
        /// Gets a value indicating whether the Cancel button was pressed.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool CancelPressed {
            get { return cancelPressed; }
        }
        #endregion

        private Dictionary<string, object> OriginalElementTable {
            get { return originalElementTable; }
        }

        #region EventHandlers
        /// <summary>
        /// Occurs after a new element has been created.
        /// </summary>
        public event EventHandler<ElementCreatedEventArgs> ElementCreated {
            add {
                ElementCreatedEvent += value;
            }
            remove {
                ElementCreatedEvent -= value;
            }
        }
        /// <summary>
        /// Occurs when the add button has been clicked.
        /// </summary>
        public event EventHandler<CancelEventArgs> AddButtonPressed {
            add {
                AddButtonPressedEvent += value;
            }
            remove {
                AddButtonPressedEvent -= value;
            }
        }
        /// <summary>
        /// Occurs whenever a property is to be displayed in the PropertyGrid.
        /// </summary>
        public event OneToOne ObjectDisplayTranformation {
            // Subscribers receive the raw element and return the object the grid shows instead;
            // with several subscribers only the last return value is used.
            add {
                ObjectDisplayTranformationEvent += value;
            }
            remove {
                ObjectDisplayTranformationEvent -= value;
            }
        }
        /// <summary>
        /// Occurs when specifying the sorting order of the value names.
        /// </summary>
        public event Comparison<string> ValueSortOrder {
            // Used by RefreshList, Add and the sort-by-specified button; while it has no
            // subscribers, keys fall back to the default string sort.
            add {
                ValueSortOrderEvent += value;
            }
            remove {
                ValueSortOrderEvent -= value;
            }
        }
        /// <summary>
        /// Occurs when specifying the sorting order of the category names.
        /// </summary>
        public event Comparison<string> CategorySortOrder {
            add {
                CategorySortOrderEvent += value;
            }
            remove {
                CategorySortOrderEvent -= value;
            }
        }
        /// <summary>
        /// Occurs when specifying the category names.
        /// </summary>
        public event OneToOne<string, string> CategoryName {
            // Having any subscriber switches the tree into category mode in SortList, unless sort
            // by name is checked.
            add {
                CategoryNameEvent += value;
            }
            remove {
                CategoryNameEvent -= value;
            }
        }
        /// <summary>
        /// Occurs when a new element is being displayed in the PropertyGrid, such that the last element can be validated and saved.
        /// </summary>
        protected event EventHandler<ValueChangingEventArgs> SelectedObjectChanging {
            // Derived classes subscribe to validate or save the element being left; setting Cancel
            // keeps that element displayed.
            add {
                SelectedObjectChangingEvent += value;
            }
            remove {
                SelectedObjectChangingEvent -= value;
            }
        }
        /// <summary>
        /// Occurs when your program should determine whether to add context menu items to the nodes.
        /// </summary>
        protected event Action<TreeNode> LeafNodeContextMenuPopup {
            // Raised for nodes that name elements, both in the flat tree and under categories,
            // with the node as argument.
            add {
                LeafNodeContextMenuPopupEvent += value;
            }
            remove {
                LeafNodeContextMenuPopupEvent -= value;
            }
        }
        /// <summary>
        /// Occurs when your program should determine whether to add context menu items to the nodes.
        /// </summary>
        protected event Action<TreeNode> CategoryNodeContextMenuPopup {
            // Raised only for category nodes, which exist only in category mode.
            add {
                CategoryNodeContextMenuPopupEvent += value;
            }
            remove {
                CategoryNodeContextMenuPopupEvent -= value;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Creates an instance of the DynPropertyEditorList form.
        /// </summary>
        public DynPropertyEditorList() {
            InitializeComponent();
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Places the list and the tree at the same spot over the group box, with the tree hidden
        /// and the sort tool strip hidden; OK and Cancel carry dialog results for modal use.
        /// </summary>
        private void InitializeComponent() {
            this.workingList = new ListBox();
            this.propertyGrid = new PropertyGrid();
            this.addButton = new Button();
            this.removeButton = new Button();
            this.okButton = new Button();
            this.groupBox = new GroupBox();
            this.sortToolStrip = new ToolStrip();
            this.cbSortBySpecified = new ToolStripButton();
            this.cbSortByName = new ToolStripButton();
            this.cancelButton = new Button();
            this.workingTree = new TreeView();
            this.groupBox.SuspendLayout();
            this.sortToolStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // workingList
            //
            this.workingList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.workingList.FormattingEnabled = true;
            this.workingList.Location = new Point(17, 38);
            this.workingList.Name = "workingList";
            this.workingList.Size = new Size(192, 251);
            this.workingList.TabIndex = 1;
            this.workingList.SelectedIndexChanged += new EventHandler(this.workingList_SelectedIndexChanged);
            this.workingList.KeyDown += new KeyEventHandler(this.workingList_KeyDown);
            //
            // propertyGrid
            //
            this.propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.propertyGrid.Location = new Point(236, 12);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new Size(377, 324);
            this.propertyGrid.TabIndex = 3;
            //
            // addButton
            //
            this.addButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.addButton.Location = new Point(19, 294);
            this.addButton.Name = "addButton";
            this.addButton.Size = new Size(80, 22);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "Add";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new EventHandler(this.addButton_Click);
            //
            // removeButton
            //
            this.removeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.removeButton.Location = new Point(106, 294);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new Size(80, 22);
            this.removeButton.TabIndex = 1;
            this.removeButton.Text = "Remove";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new EventHandler(this.removeButton_Click);
            //
            // okButton
            //
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(446, 350);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(80, 22);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            //
            // groupBox
            //
            this.groupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.groupBox.Controls.Add(this.sortToolStrip);
            this.groupBox.Controls.Add(this.addButton);
            this.groupBox.Controls.Add(this.removeButton);
            this.groupBox.Location = new Point(13, 7);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new Size(205, 326);
            this.groupBox.TabIndex = 0;
            this.groupBox.TabStop = false;
            //
            // sortToolStrip
            //
            this.sortToolStrip.AllowMerge = false;
            this.sortToolStrip.AutoSize = false;
            this.sortToolStrip.CanOverflow = false;
            this.sortToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.sortToolStrip.Items.AddRange(new ToolStripItem[] {
                this.cbSortBySpecified,
                this.cbSortByName});
            this.sortToolStrip.Location = new Point(3, 16);
            this.sortToolStrip.Name = "sortToolStrip";
            this.sortToolStrip.RenderMode = ToolStripRenderMode.System;
            this.sortToolStrip.Size = new Size(198, 25);
            this.sortToolStrip.TabIndex = 2;
            this.sortToolStrip.Text = "sortToolStrip";
            this.sortToolStrip.Visible = false;
            //
            // cbSortBySpecified
            //
            this.cbSortBySpecified.Checked = true;
            this.cbSortBySpecified.CheckOnClick = true;
            this.cbSortBySpecified.CheckState = CheckState.Checked;
            this.cbSortBySpecified.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.cbSortBySpecified.Image = Properties.Resources.SortBySpecified;
            this.cbSortBySpecified.ImageScaling = ToolStripItemImageScaling.None;
            this.cbSortBySpecified.ImageTransparentColor = Color.Magenta;
            this.cbSortBySpecified.Name = "cbSortBySpecified";
            this.cbSortBySpecified.Size = new Size(23, 22);
            this.cbSortBySpecified.ToolTipText = "Sort by specified order";
            this.cbSortBySpecified.Click += new EventHandler(this.cbSortBySpecified_Click);
            //
            // cbSortByName
            //
            this.cbSortByName.CheckOnClick = true;
            this.cbSortByName.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.cbSortByName.Image = Properties.Resources.SortByName;
            this.cbSortByName.ImageScaling = ToolStripItemImageScaling.None;
            this.cbSortByName.ImageTransparentColor = Color.Magenta;
            this.cbSortByName.Name = "cbSortByName";
            this.cbSortByName.Size = new Size(23, 22);
            this.cbSortByName.ToolTipText = "Sort by name";
            this.cbSortByName.Click += new EventHandler(this.cbSortByName_Click);
            //
            // cancelButton
            //
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(532, 350);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(80, 22);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.CancelButton_Click);
            //
            // workingTree
            //
            this.workingTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.workingTree.HideSelection = false;
            this.workingTree.Location = new Point(17, 38);
            this.workingTree.Name = "workingTree";
            this.workingTree.Size = new Size(192, 260);
            this.workingTree.TabIndex = 1;
            this.workingTree.Visible = false;
            this.workingTree.AfterSelect += new TreeViewEventHandler(this.workingTree_AfterSelect);
            //
            // DynPropertyEditorList
            //
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(625, 384);
            this.ControlBox = false;
            this.Controls.Add(this.workingTree);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.workingList);
            this.Controls.Add(this.groupBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynPropertyEditorList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "DynPropertyEditorList";
            this.Load += new EventHandler(this.DynPropertyEditorList_Load);
            this.FormClosed += new FormClosedEventHandler(this.DynPropertyEditorList_FormClosed);
            this.FormClosing += new FormClosingEventHandler(this.DynPropertyEditorList_FormClosing);
            this.groupBox.ResumeLayout(false);
            this.sortToolStrip.ResumeLayout(false);
            this.sortToolStrip.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Dispose the form.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sorts the list box of names.
        /// </summary>
        /// <param name="comparisonFunction">The defintion of the sorting order.</param>
        public void SortList(Comparison<string> comparisonFunction) {
            #region List View
            //sorts out the list view
            workingList.BeginUpdate();
            // The list is rebuilt from scratch, so any selection in it is lost.
            workingList.Items.Clear();
            // The key copy is sorted once and reused for both views.
            List<string> keys = new List<string>(Table.Keys);
            // A null comparison falls back to the default string comparer of List.Sort.
            if (comparisonFunction == null) {
                keys.Sort();
            }
            else {
                keys.Sort(comparisonFunction);
            }
            workingList.Items.AddRange(keys.ToArray());
            workingList.EndUpdate();
            #endregion
            #region Tree View
            //sorts out the tree view
            workingTree.BeginUpdate();
            workingTree.Nodes.Clear();
            // Flat tree when there is no CategoryName subscriber or when sort by name is checked:
            // each key becomes a top-level node whose Text and Name are the key.
            if (CategoryNameEvent == null || cbSortByName.Checked) {
                foreach (string key in keys) {
                    TreeNode node = new TreeNode(key);
                    node.Name = key;
                    // Each node gets its own context menu tagged with the node, so the shared
                    // popup handler can recover the clicked node from the sender.
                    node.ContextMenu = new ContextMenu();
                    node.ContextMenu.Tag = node;
                    node.ContextMenu.Popup += new EventHandler(node_ContextMenuPopup);
                    workingTree.Nodes.Add(node);
                }
                workingTree.ShowLines = false;
            }
            else {
                // Categorize groups the sorted keys through the CategoryName delegate; its entries
                // are copied into a dictionary of the type SortDictionary takes, and
                // SortDictionary is given the category comparison and the value comparison.
                Dictionary<string, IEnumerable<string>> values = new Dictionary<string, IEnumerable<string>>();
                foreach (KeyValuePair<string, IList<string>> entry in DelegateFunctions.Categorize<string, string>(keys, CategoryNameEvent)) {
                    values.Add(entry.Key, entry.Value);
                }
                foreach (KeyValuePair<string, IList<string>> entry in DelegateFunctions.SortDictionary<string, string>(values, CategorySortOrderEvent, comparisonFunction)) {
                    TreeNode node = new TreeNode();
                    // A null or empty category is labelled with UnknownCategoryName, e.g.
                    // "Unknown" by default.
                    if (entry.Key == null || entry.Key == string.Empty) {
                        node.Text = actualText;
                        node.Name = node.Text;
                    }
                    else {
                        node.Text = entry.Key;
                        node.Name = entry.Key;
                    }
                    node.ContextMenu = new ContextMenu();
                    node.ContextMenu.Tag = node;
                    // Category menus raise CategoryNodeContextMenuPopup instead of the leaf event,
                    // reading the node from the menu's Tag.
                    node.ContextMenu.Popup += new EventHandler(delegate(object sender, EventArgs e) {
                        if (null != this.CategoryNodeContextMenuPopupEvent) {
                            this.CategoryNodeContextMenuPopupEvent((TreeNode)((ContextMenu)sender).Tag);
                        }
                    });
                    workingTree.Nodes.Add(node);
                    foreach (string subKey in entry.Value) {
                        // Leaf nodes under a category follow the same text, name and popup-handler
                        // rule as flat nodes.
                        TreeNode subNode = new TreeNode(subKey);
                        subNode.Name = subKey;
                        subNode.ContextMenu = new ContextMenu();
                        subNode.ContextMenu.Tag = subNode;
                        subNode.ContextMenu.Popup += new EventHandler(node_ContextMenuPopup);
                        node.Nodes.Add(subNode);
                    }
                }
                // Lines and expanders are shown only for the two-level tree.
                workingTree.ShowLines = true;
                workingTree.ShowPlusMinus = true;
            }
            workingTree.EndUpdate();
            #endregion
        }

        /// <summary>
        /// Sorts the list using the previously specified sorting method.
        /// </summary>
        public void RefreshList() {
            // Always passes ValueSortOrder, even when sort by name is checked; in that case the
            // tree stays flat but follows ValueSortOrder.
            SortList(ValueSortOrderEvent);
        }

        /// <summary>
        /// Refreshes the PropertyGrid.
        /// </summary>
        public void RefreshPropertyGrid() {
            // Reassigning the same object makes the grid read its property values again; nothing
            // happens when no object is shown.
            if (this.propertyGrid.SelectedObject != null) {
                this.propertyGrid.SelectedObject = this.propertyGrid.SelectedObject;
            }
        }

        /// <summary>
        /// Shows an object in the PropertyGrid by setting the PropertyGrid selected object.
        /// </summary>
        /// <param name="newElement"></param>
        protected void SetPropertyGridObject(object newElement) {
            this.propertyGrid.SelectedObject = newElement;
        }

        /// <summary>
        /// Occurs when a contextMenu is popped up.
        /// </summary>
        /// <param name="sender">Who initiated the event.</param>
        /// <param name="e">Contains any other useful information.</param>
        private void node_ContextMenuPopup(object sender, EventArgs e) {
            // Forwards only when a subscriber exists; the node comes from the Tag set in SortList.
            if (this.LeafNodeContextMenuPopupEvent != null) {
                this.LeafNodeContextMenuPopupEvent((TreeNode)((ContextMenu)sender).Tag);
            }
        }

        /// <summary>
        /// Occurs when the user wishes to remove elements from the list.
        /// </summary>
        /// <param name="sender">Who initiated the event.</param>
        /// <param name="e">Contains any other useful information.</param>
        private void removeButton_Click(object sender, EventArgs e) {
            // List path: the entry is dropped from Table first, then the visible item is removed.
            if (this.workingList.SelectedItem != null) {
                Table.Remove((string)this.workingList.SelectedItem);
                this.workingList.Items.RemoveAt(this.workingList.SelectedIndex);
            }
            // This also runs after the list path; a key it already removed is skipped by the
            // ContainsKey check in DoRemoveAction.
            if (this.workingTree.SelectedNode != null) {
                DoRemoveAction(this.workingTree.SelectedNode);
                this.workingTree.SelectedNode.Remove();
                // TreeNode.Remove can leave no selection; AfterSelect is then called with a null
                // node so the grid is cleared once the change is confirmed.
                if (this.workingTree.SelectedNode == null) {
                    workingTree_AfterSelect(sender, new TreeViewEventArgs(null));
                }
            }
        }

        /// <summary>
        /// Removes from Table the entry of a node without children, or recursively the entries of
        /// every descendant leaf, so removing a category node deletes all elements under it; the
        /// node text is the key, and texts not in Table are ignored.
        /// </summary>
        private void DoRemoveAction(TreeNode node) {
            if (node.Nodes == null || node.Nodes.Count <= 0) {
                if (Table.ContainsKey(node.Text)) {
                    Table.Remove(node.Text);
                }
            }
            else {
                foreach (TreeNode subNode in node.Nodes) {
                    DoRemoveAction(subNode);
                }
            }
        }

        /// <summary>
        /// Handles key press events.
        /// </summary>
        /// <param name="sender">Who initiated the event.</param>
        /// <param name="e">Contains any other useful information.</param>
        private void workingList_KeyDown(object sender, KeyEventArgs e) {
            // Delete and Backspace act like the Remove button.
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back) {
                removeButton_Click(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the Form is closing.
        /// </summary>
        /// <param name="sender">Who initiated the event.</param>
        /// <param name="e">Contains any other useful information.</param>
        private void DynPropertyEditorList_FormClosing(object sender, FormClosingEventArgs e) {
            // Gives SelectedObjectChanging handlers a last chance to save the shown element; the
            // result is ignored, so a handler cannot keep the form open here.
            ConfirmSelectedObjectChange();
            if (cancelPressed) {
                // Swaps the Load snapshot in as the working table, so Table returns it from now
                // on.
                elementTable = originalElementTable;
            }
        }

        /// <summary>
        /// Occurs when the form is closed.
        /// </summary>
        /// <param name="sender">Who initiated the event.</param>
        /// <param name="e">Contains any other useful information.</param>
        private void DynPropertyEditorList_FormClosed(object sender, FormClosedEventArgs e) {
        }

        /// <summary>
        /// Raises the SelectedObjectChanging event for the currently displayed element.
        /// </summary>
        /// <returns>True if the displayed element may be changed.</returns>
        private bool ConfirmSelectedObjectChange() {
            // Value is the raw element last displayed, or null when nothing is shown.
            ValueChangingEventArgs args = new ValueChangingEventArgs();
            args.Value = oldValue;
            if (SelectedObjectChangingEvent != null) {
                SelectedObjectChangingEvent(this, args);
            }
            // True when there is no handler or none left Cancel set; all handlers share one args
            // object, so the last one to write Cancel decides.
            return !args.Cancel;
        }

        /// <summary>
        /// Occurs when the user wishes to add a new element.
        /// </summary>
        /// <param name="sender">Who initiated the event.</param>
        /// <param name="e">Contains any other useful information.</param>
        private void addButton_Click(object sender, EventArgs e) {
            // AddButtonPressed subscribers can set Cancel to stop the add before the name prompt
            // appears.
            CancelEventArgs cea = new CancelEventArgs(false);
            if (AddButtonPressedEvent != null) {
                AddButtonPressedEvent(this, cea);
            }
            if (!cea.Cancel) {
                // Without a valid ElementType there is no constructor to call, so the click does
                // nothing.
                if (ci == null) {
                    return;
                }
                using (DynStringInput input = new DynStringInput()) {
                    input.Text = "Enter name for the new element";
                    if (input.ShowDialog() == DialogResult.OK) {
                        // Null, empty and duplicate names are rejected with a message, e.g.
                        // entering an existing key "A" leaves Table unchanged.
                        if (input.Value == null || input.Value == string.Empty || Table.ContainsKey(input.Value)) {
                            MessageBoxEx.Show(
                                "The specified name is invalid. The name should be unique and non-empty.",
                                "Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                        }
                        else {
                            // The new element is built with no arguments, and ElementCreated
                            // handlers see it before it is added to Table.
                            object newElement = ci.Invoke(new object[] { });
                            if (ElementCreatedEvent != null) {
                                ElementCreatedEvent(this, new ElementCreatedEventArgs(input.Value, newElement));
                            }
                            Table.Add(input.Value, newElement);
                            // If the current element may be left, the new one is shown directly,
                            // without ObjectDisplayTranformation.
                            if (ConfirmSelectedObjectChange()) {
                                this.oldValue = newElement;
                                propertyGrid.SelectedObject = newElement;
                            }
                            // Rebuilds both views so the new name appears, ordered by
                            // ValueSortOrder.
                            RefreshList();
                        }
                    }
                }
            }
        }

        private void okButton_Click(object sender, EventArgs e) {
            // Clearing the flag before Close keeps FormClosing from restoring the snapshot.
            cancelPressed = false;
            this.Close();
        }

        private void workingTree_AfterSelect(object sender, TreeViewEventArgs e) {
            // A category node's text is not a key, so selecting one, or losing the selection,
            // clears the grid when the change is allowed; if the change is refused, the tree
            // selection has still moved while the grid keeps the previous element.
            if (e.Node == null || !Table.ContainsKey(e.Node.Text)) {
                if (ConfirmSelectedObjectChange()) {
                    oldValue = null;
                    propertyGrid.SelectedObject = null;
                }
            }
            else if (ConfirmSelectedObjectChange()) {
                // oldValue keeps the raw element while the grid may show the transformed object.
                object newValue = elementTable[e.Node.Text];
                oldValue = newValue;
                if (ObjectDisplayTranformationEvent == null) {
                    propertyGrid.SelectedObject = newValue;
                    return;
                }
                propertyGrid.SelectedObject = ObjectDisplayTranformationEvent(newValue);
            }
        }

        private void workingList_SelectedIndexChanged(object sender, EventArgs e) {
            // Same flow as the tree: a selected key shows its element, possibly transformed, no
            // selection clears the grid, and a refused change leaves the grid as it was.
            if (workingList.SelectedItem != null) {
                if (ConfirmSelectedObjectChange()) {
                    object newValue = elementTable[(string)workingList.SelectedItem];
                    oldValue = newValue;
                    if (ObjectDisplayTranformationEvent == null) {
                        propertyGrid.SelectedObject = newValue;
                        return;
                    }
                    propertyGrid.SelectedObject = ObjectDisplayTranformationEvent(newValue);
                }
            }
            else if (ConfirmSelectedObjectChange()) {
                oldValue = null;
                propertyGrid.SelectedObject = null;
            }
        }

        private void CancelButton_Click(object sender, EventArgs e) {
            // Pressing Cancel a second time during one showing throws, because cancelPressed is
            // cleared only by OK and when the form loads.
            if (cancelPressed) {
                throw new InvalidOperationException("The cancel button has already been pressed.");
            }
            // FormClosing reads this flag to restore the snapshot taken on Load.
            cancelPressed = true;
            Close();
        }

        private void cbSortBySpecified_Click(object sender, EventArgs e) {
            // Both buttons are set explicitly so exactly one stays checked, whatever CheckOnClick
            // did to the clicked one.
            cbSortBySpecified.Checked = true;
            cbSortByName.Checked = false;
            SortList(ValueSortOrderEvent);
        }

        private void cbSortByName_Click(object sender, EventArgs e) {
            cbSortByName.Checked = true;
            cbSortBySpecified.Checked = false;
            // Sorting by name forces the flat tree and orders keys with string.Compare.
            SortList(string.Compare);
        }

        private void DynPropertyEditorList_Load(object sender, EventArgs e) {
            // The snapshot must be taken before any edit in this showing so Cancel can return to
            // it.
            originalElementTable = new Dictionary<string, object>(elementTable);
            cancelPressed = false;
        }
        #endregion
    }
}
