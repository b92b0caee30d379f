/*
 * A modal dialog for editing a dictionary of named objects of one element type. The names appear
 * either in a flat ListBox or in a TreeView grouped by category, and the PropertyGrid edits
 * whichever object is selected. Add asks for a name, builds an instance through the type's
 * parameterless constructor and stores it. Remove deletes entries from the dictionary and from the
 * visible view. SortList rebuilds both views from the dictionary keys. Load takes a copy of the
 * table, and closing through Cancel swaps that copy back in, while the selection handlers first
 * raise SelectedObjectChanging so a subscriber can veto the change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using CaldaRen.DelegateTypes;
using ArtMessageBox;
namespace ArtControlLibrary
{
	/// <summary>
	/// A dialog with the ability to handle lists of arbitrary objects
	/// having arbitrary properties manipulatable through a property grid
	/// </summary>
#pragma warning disable 0169
#pragma warning disable 0649
#pragma warning disable 0108
    public class DynPropertyEditorList: Form
    {
        #region Constructors
        /// <summary>Instantiates a new DynPropertyEditorList</summary>
        public DynPropertyEditorList()
        {
            // Builds every child control and wires its events; until ElementType is set,
            // elementConstructor_ stays null and the Add button does nothing.
            InitializeComponent();
        }
        #endregion
				/// <summary> 
				/// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
				private void InitializeComponent()
				{
					System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArtControlLibrary.DynPropertyEditorList));
					this.listBox_ = new System.Windows.Forms.ListBox();
					this.propertyGrid_ = new System.Windows.Forms.PropertyGrid();
					this.addButton_ = new System.Windows.Forms.Button();
					this.removeButton_ = new System.Windows.Forms.Button();
					this.doneButton_ = new System.Windows.Forms.Button();
					this.elementGroupBox = new System.Windows.Forms.GroupBox();
					this.categoryButtons = new System.Windows.Forms.ToolStrip();
					this.alphabeticalButton = new System.Windows.Forms.ToolStripButton();
					this.mergeCaseButton = new System.Windows.Forms.ToolStripButton();
					this.cancelButton_ = new System.Windows.Forms.Button();
					this.treeView_ = new System.Windows.Forms.TreeView();
					this.elementGroupBox.SuspendLayout();
					this.categoryButtons.SuspendLayout();
					this.SuspendLayout();
					// 
					// listBox_
					// 
					this.listBox_.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
					this.listBox_.FormattingEnabled = true;
					this.listBox_.Location = new System.Drawing.Point(17, 38);
					this.listBox_.Name = "listBox_";
					this.listBox_.Size = new System.Drawing.Size(192, 251);
					this.listBox_.TabIndex = 1;
					this.listBox_.SelectedIndexChanged += new System.EventHandler(this.HandleSelectedIndexChanged);
					this.listBox_.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleListBoxKeyDown);
					// 
					// propertyGrid_
					// 
					this.propertyGrid_.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left
			| System.Windows.Forms.AnchorStyles.Right;
					this.propertyGrid_.Location = new System.Drawing.Point(236, 12);
					this.propertyGrid_.Name = "propertyGrid_";
					this.propertyGrid_.Size = new System.Drawing.Size(377, 324);
					this.propertyGrid_.TabIndex = 3;
					// 
					// addButton_
					// 
					this.addButton_.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
					this.addButton_.Location = new System.Drawing.Point(19, 294);
					this.addButton_.Name = "addButton_";
					this.addButton_.Size = new System.Drawing.Size(80, 22);
					this.addButton_.TabIndex = 0;
					this.addButton_.Text = "&Add";
					this.addButton_.UseVisualStyleBackColor = true;
					this.addButton_.Click += new System.EventHandler(this.HandleAddButtonClick);
					// 
					// removeButton_
					// 
					this.removeButton_.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
					this.removeButton_.Location = new System.Drawing.Point(106, 294);
					this.removeButton_.Name = "removeButton_";
					this.removeButton_.Size = new System.Drawing.Size(80, 22);
					this.removeButton_.TabIndex = 1;
					this.removeButton_.Text = "&Remove";
					this.removeButton_.UseVisualStyleBackColor = true;
					this.removeButton_.Click += new System.EventHandler(this.HandleRemoveButtonClick);
					// 
					// doneButton_
					// 
					this.doneButton_.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
					this.doneButton_.DialogResult = System.Windows.Forms.DialogResult.OK;
					this.doneButton_.Location = new System.Drawing.Point(446, 350);
					this.doneButton_.Name = "doneButton_";
					this.doneButton_.Size = new System.Drawing.Size(80, 22);
					this.doneButton_.TabIndex = 4;
					this.doneButton_.Text = "&OK";
					this.doneButton_.UseVisualStyleBackColor = true;
					this.doneButton_.Click += delegate(object sender, EventArgs e)
					{
						cancelPressed = false;
						this.Close();
					};
					// 
					// elementGroupBox
					// 
					this.elementGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
					this.elementGroupBox.Controls.Add(this.categoryButtons);
					this.elementGroupBox.Controls.Add(this.addButton_);
					this.elementGroupBox.Controls.Add(this.removeButton_);
					this.elementGroupBox.Location = new System.Drawing.Point(13, 7);
					this.elementGroupBox.Name = "elementGroupBox";
					this.elementGroupBox.Size = new System.Drawing.Size(205, 326);
					this.elementGroupBox.TabIndex = 0;
					this.elementGroupBox.TabStop = false;
					// 
					// categoryButtons
					// 
					this.categoryButtons.AllowMerge = false;
					this.categoryButtons.AutoSize = false;
					this.categoryButtons.CanOverflow = false;
					this.categoryButtons.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
					this.categoryButtons.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.alphabeticalButton,
			this.mergeCaseButton});
					this.categoryButtons.Location = new System.Drawing.Point(3, 16);
					this.categoryButtons.Name = "categoryButtons";
					this.categoryButtons.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
					this.categoryButtons.Size = new System.Drawing.Size(198, 25);
					this.categoryButtons.TabIndex = 2;
					this.categoryButtons.Text = "toolStrip1";
					this.categoryButtons.Visible = false;
					// 
					// alphabeticalButton
					// 
					this.alphabeticalButton.Checked = true;
					this.alphabeticalButton.CheckOnClick = true;
					this.alphabeticalButton.CheckState = System.Windows.Forms.CheckState.Checked;
					this.alphabeticalButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
					this.alphabeticalButton.Image = global::ArtControlLibrary.Resources.Alphabetical;
					this.alphabeticalButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
					this.alphabeticalButton.ImageTransparentColor = System.Drawing.Color.Magenta;
					this.alphabeticalButton.Name = "alphabeticalButton";
					this.alphabeticalButton.Size = new System.Drawing.Size(23, 22);
					this.alphabeticalButton.ToolTipText = "Group categories first";
					this.alphabeticalButton.Click += delegate(object sender, EventArgs e)
					{
						this.alphabeticalButton.Checked = true;
						this.mergeCaseButton.Checked = false;
						this.SortList(valueSortOrder);
					};
					// 
					// mergeCaseButton
					// 
					this.mergeCaseButton.CheckOnClick = true;
					this.mergeCaseButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
					this.mergeCaseButton.Image = global::ArtControlLibrary.Resources.MergeCase;
					this.mergeCaseButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
					this.mergeCaseButton.ImageTransparentColor = System.Drawing.Color.Magenta;
					this.mergeCaseButton.Name = "mergeCaseButton";
					this.mergeCaseButton.Size = new System.Drawing.Size(23, 22);
					this.mergeCaseButton.ToolTipText = "Merge categories";
					this.mergeCaseButton.Click += delegate(object sender, EventArgs e)
					{
						this.mergeCaseButton.Checked = true;
						this.alphabeticalButton.Checked = false;
						this.SortList(String.Compare);
					};
					// 
					// cancelButton_
					// 
					this.cancelButton_.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
					this.cancelButton_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
					this.cancelButton_.Location = new System.Drawing.Point(532, 350);
					this.cancelButton_.Name = "cancelButton_";
					this.cancelButton_.Size = new System.Drawing.Size(80, 22);
					this.cancelButton_.TabIndex = 5;
					this.cancelButton_.Text = "&Cancel";
					this.cancelButton_.UseVisualStyleBackColor = true;
					this.cancelButton_.Click += delegate(object sender, EventArgs e)
					{
						if (cancelPressed)
						{
							throw new InvalidOperationException("Cancel was already pressed");
						}
						cancelPressed = true;
						this.Close();
					};
					// 
					// treeView_
					// 
					this.treeView_.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
					this.treeView_.HideSelection = false;
					this.treeView_.Location = new System.Drawing.Point(17, 38);
					this.treeView_.Name = "treeView_";
					this.treeView_.Size = new System.Drawing.Size(192, 260);
					this.treeView_.TabIndex = 1;
					this.treeView_.Visible = false;
					this.treeView_.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.HandleTreeViewSelectedIndexChanged);
					// 
					// DynPropertyEditorList
					// 
					this.AcceptButton = this.doneButton_;
					this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
					this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
					this.ClientSize = new System.Drawing.Size(625, 384);
					this.ControlBox = false;
					this.Controls.Add(this.treeView_);
					this.Controls.Add(this.cancelButton_);
					this.Controls.Add(this.doneButton_);
					this.Controls.Add(this.propertyGrid_);
					this.Controls.Add(this.listBox_);
					this.Controls.Add(this.elementGroupBox);
					this.MaximizeBox = false;
					this.MinimizeBox = false;
					this.Name = "DynPropertyEditorList";
					this.ShowIcon = false;
					this.ShowInTaskbar = false;
					this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
					this.Text = "DynPropertyEditorList";
					this.Load += delegate(object sender, EventArgs e)
					{
						cancelPressed = false;
						cancelResult = new Dictionary<string, object>(resultTable);
					};
					this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.HandleFormClosed);
					this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HandleFormClosing);
					this.elementGroupBox.ResumeLayout(false);
					this.categoryButtons.ResumeLayout(false);
					this.categoryButtons.PerformLayout();
					this.ResumeLayout(false);
	
				}
			
			#endregion
		#region Properties
		/// <summary>The text of the group box containing the list-handling buttons</summary>
        [Browsable(true)]
        public string GroupBoxText
        {
            [DebuggerStepThrough]
            get
            {
                return elementGroupBox.Text;
            }
            [DebuggerStepThrough]
            set
            {
                elementGroupBox.Text = value;
            }
        }

        /// <summary>
        /// This causes the items to be displayed in a TreeView instead of a ListBox
        /// </summary>
        [Browsable(true)]
        [Description("This causes the items to be displayed in a TreeView instead of a ListBox")]
        public bool CategoryNamesVisible
        {
            [DebuggerStepThrough]
            get
            {
                return isTreelistVisible;
            }
            set
            {
                // Only toggles which of the two views is shown; SortList always fills both, so
                // switching needs no rebuild.
                isTreelistVisible = value;
                treeView_.Visible = value;
                listBox_.Visible = !value;
            }
        }
        /// <summary>
        /// Whether or not the sort buttons are visible
        /// </summary>
        [Browsable(true)]
        public bool CategoriesButtonVisible
        {
            [DebuggerStepThrough]
            get
            {
                return isCategoryButtonVisible;
            }
            set
            {
                // The guards apply the 17-pixel shift only on a real change, so setting the same
                // value twice does not move anything again. Showing the strip moves the list from
                // Y=38 to Y=55 and grows the group box from 326 to 343; hiding it reverses both.
                if (!isCategoryButtonVisible && value)
                {
                    listBox_.Location = new System.Drawing.Point(listBox_.Location.X, listBox_.Location.Y + 17);
                    treeView_.Location = new System.Drawing.Point(treeView_.Location.X, treeView_.Location.Y + 17);
                    elementGroupBox.Size = new System.Drawing.Size(elementGroupBox.Size.Width, elementGroupBox.Size.Height + 17);
                }
                else if (isCategoryButtonVisible && (!value))
                {
                    listBox_.Location = new System.Drawing.Point(listBox_.Location.X, listBox_.Location.Y - 17);
                    treeView_.Location = new System.Drawing.Point(treeView_.Location.X, treeView_.Location.Y - 17);
                    elementGroupBox.Size = new System.Drawing.Size(elementGroupBox.Size.Width, elementGroupBox.Size.Height - 17);
                }
                isCategoryButtonVisible = value;
                categoryButtons.Visible = value;
            }
        }

        /// <summary>The designation of any objects not belonging to any known category</summary>
        [Browsable(true)]
        [Description("The designation of any objects not belonging to any known category")]
        public string UnknownCategoryName
        {
            get
            {
                return unknownCategoryName_;
            }
            set
            {
                // SortList uses this text for category nodes whose key is null or empty; it
                // defaults to "Uncategorized".
                unknownCategoryName_ = value;
            }
        }
        /// <summary>The type of objects to be listed. Note that listing multiple
        /// objects that point to/derive from one underlying C# class is not supported. </summary>
        public Type ElementType
        {
            [DebuggerStepThrough]
            get
            {
                return elementType_;
            }
            set
            {
                elementType_ = value;
                // GetConstructor with Type.EmptyTypes finds a public parameterless instance
                // constructor. The type is stored before the check, so after the exception
                // elementConstructor_ is null and Add returns early.
                elementConstructor_ = elementType_.GetConstructor(Type.EmptyTypes);
                if (elementConstructor_ == null)
                {
                    throw new ArgumentException("Class must have parameterless constructor", "elementType");
                }
            }
        }

        /// <summary>The table of associations between key names
        /// and objects in the list</summary>
        public IDictionary<string, object> Table
        {
            [DebuggerStepThrough]
            get
            {
                // Returns the live dictionary. When the dialog closes through Cancel, resultTable
                // is replaced by the Load snapshot, so read Table after the dialog closes instead
                // of keeping a reference taken earlier.
                return resultTable;
            }
        }

        /// <summary>True if the user hit cancel, false otherwise</summary>
        [Browsable(false)]
        public bool CancelPressed
        {
            [DebuggerStepThrough]
            get
            {
                // Load and OK reset this to false; only the Cancel button sets it to true.
                return cancelPressed;
            }
        }
        #endregion
        #region Events
        /// <summary>Fires when a new element is created</summary>
        public event EventHandler<ElementCreatedEventArgs> ElementCreated
        {
            // Handlers run after the new instance is constructed and before it is stored under its
            // name, so they can initialise it first.
            add
            {
                elementCreated += value;
            }
            remove
            {
                elementCreated -= value;
            }
        }
        /// <summary>Fires when the add button is pressed</summary>
        public event EventHandler<CancelEventArgs> AddButtonPressed
        {
            // Handlers receive a CancelEventArgs that starts as false; setting Cancel stops the
            // add before the name prompt appears.
            add
            {
                buttonPressed += value;
            }
            remove
            {
                buttonPressed -= value;
            }
        }

        /// <summary>
        /// Transform the object displayed in the property grid
        /// </summary>
        public event OneToOne ObjectDisplayTranformation
        {
            // When attached, the PropertyGrid edits the delegate's result, while selectedObject_
            // and the veto handlers still see the untransformed object from the table.
            add
            {
                objectDisplayTransformation += value;
            }
            remove
            {
                objectDisplayTransformation -= value;
            }
        }
        
        /// <summary>
        /// How to sort the list of element names.
        /// If no handler is attached, the names
        /// are sorted in default order.
        /// </summary>
        public event Comparison<string> ValueSortOrder
        {
            // RefreshList and the first toolbar button sort with this delegate; if it is null,
            // SortList falls back to the default string sort.
            add
            {
                valueSortOrder += value;
            }
            remove
            {
                valueSortOrder -= value;
            }
        }
        
        /// <summary>
        /// How to sort the list of category names.
        /// </summary>
        public event Comparison<string> CategorySortOrder
        {
            // Passed to SortDictionary to order the category nodes in grouped mode.
            add
            {
                categorySortOrder += value;
            }
            remove
            {
                categorySortOrder -= value;
            }
        }
        
        /// <summary>
        /// Returns the category associated with an object name
        /// </summary>
        public event OneToOne<string, string> CategoryName
        {
            // Maps an element name to its category name; while this is null the tree is built
            // flat.
            add
            {
                categoryName += value;
            }
            remove
            {
                categoryName -= value;
            }
        }
        
        /// <summary>
        /// Occurs when the selected object is changing
        /// </summary>
		protected event EventHandler<ValueChangingEventArgs> SelectedObjectChanging
		{
            // Value holds the object that is currently selected; setting Cancel keeps that
            // selection and leaves the grid as it is.
            add
            {
                selectedObjectChanging += value;
            }
            remove
            {
                selectedObjectChanging -= value;
            }
        }
        /// <summary>
        /// Occurs when a leaf node context menu is being popped up
        /// </summary>
		protected event Action<TreeNode> LeafNodeContextMenuPopup
		{
            // Receives the element node whose own context menu is opening.
            add
            {
                leafNodeContextMenuPopup += value;
            }
            remove
            {
                leafNodeContextMenuPopup -= value;
            }
        }
        /// <summary>
        /// Occurs when the node is being popped up
        /// </summary>
		protected event Action<TreeNode> CategoryNodeContextMenuPopup
		{
            // Receives the category node whose context menu is opening.
            add
            {
                categoryNodeContextMenuPopup += value;
            }
            remove
            {
                categoryNodeContextMenuPopup -= value;
            }
        }
        #endregion
        #region Exposed methods

        /// <summary>
        /// Sort the list of objects according to a comparison routine applied
        /// to sample names
        /// </summary>
        /// <param name="comparisonFunction">The comparison routine to use.
        /// Providing null leaves the list in default ordering</param>
        public void SortList(Comparison<string> comparisonFunction)
        {

            // Suspend updates until we're done
            listBox_.BeginUpdate();
            // Both views are rebuilt from Table.Keys on every call, so the previous selection is
            // not kept.
            listBox_.Items.Clear();
            // The keys are copied into a list so that sorting never touches the dictionary.
            List<string> nameList = new List<string>(Table.Keys);

            if (comparisonFunction == null)
            {
                // With no comparison the list's default string sort is used, so "beta" and "Alpha"
                // end up as Alpha, beta.
                nameList.Sort();
            }
            else
            {
                nameList.Sort(comparisonFunction);
            }
            listBox_.Items.AddRange(nameList.ToArray());
            // Resume updates
            listBox_.EndUpdate();

            // Now build the treeview
            treeView_.BeginUpdate();
            treeView_.Nodes.Clear();
            // The tree is flat when no category delegate is attached or the merge button is
            // checked. The merge button sets its Checked state before calling SortList, so
            // clicking it always gives a flat tree.
            if (categoryName == null || mergeCaseButton.Checked)
            {
                foreach (string s in nameList)
                {
                    TreeNode node = new TreeNode(s);
                    node.Name = s;
                    // Each node gets its own context menu whose Tag points back to the node, which
                    // is how HandleContextMenuPopup finds the node that was clicked.
                    node.ContextMenu = new ContextMenu();
                    node.ContextMenu.Tag = node;
                    node.ContextMenu.Popup += new EventHandler(this.HandleContextMenuPopup);
                    treeView_.Nodes.Add(node);
                }
                treeView_.ShowLines = false;
            }
            else
            {
                Dictionary<string, IEnumerable<string>> dictionary_ =	new Dictionary<string, IEnumerable<string>>();
				// Categorize groups the names by the categoryName result; the groups are copied
				// into a dictionary with IEnumerable values, the form SortDictionary takes.
				foreach (KeyValuePair<string, IList<string>> item in DelegateFunctions.Categorize<string, string>(nameList, categoryName))
				{
					dictionary_.Add(item.Key, item.Value);
				}
				// SortDictionary orders the categories with categorySortOrder and the names inside
				// each category with comparisonFunction.
				foreach (KeyValuePair<string, IList<string>> item2 in  DelegateFunctions.SortDictionary<string, string>(dictionary_, categorySortOrder, comparisonFunction))
                {
                    TreeNode category_ = new TreeNode();
                    // Null or empty category keys are shown under UnknownCategoryName and take it
                    // as their node name too.
                    if ((item2.Key == null) || (item2.Key == String.Empty))
                    {
                        category_.Text = UnknownCategoryName;
                        category_.Name = category_.Text;
                    }
                    else
                    {
                        category_.Text = item2.Key;
                        category_.Name = item2.Key;
                    }
                    category_.ContextMenu = new ContextMenu();
                    category_.ContextMenu.Tag = category_;
                    // Category menus raise categoryNodeContextMenuPopup rather than the leaf event
                    // that element nodes use.
                    category_.ContextMenu.Popup += (a, e) =>
                    {
                        if (categoryNodeContextMenuPopup != null)
                        {
                            categoryNodeContextMenuPopup((TreeNode)((ContextMenu)a).Tag);
                        }
                    };
                    treeView_.Nodes.Add(category_);
                    foreach (string s in item2.Value)
                    {
                        TreeNode node = new TreeNode(s);
                        node.Name = s;
                        node.ContextMenu = new ContextMenu();
                        node.ContextMenu.Tag = node;
                        node.ContextMenu.Popup += new EventHandler(this.HandleContextMenuPopup);
                        category_.Nodes.Add(node);
                    }
                }
                // Lines and plus/minus boxes are switched on only in grouped mode; the flat branch
                // turns lines off.
                treeView_.ShowLines = true;
                treeView_.ShowPlusMinus = true;
            }
            treeView_.EndUpdate();
        }

        /// <summary>
        /// Refresh the list
        /// </summary>
        public void RefreshList()
        {
            // Always sorts with valueSortOrder. The flat or grouped layout still follows
            // mergeCaseButton.Checked, so the current toolbar toggle is kept.
            this.SortList(valueSortOrder);
        }

        /// <summary>
        /// Refresh the propertygrid
        /// </summary>
        public void RefreshPropertyGrid()
        {
            if (this.propertyGrid_.SelectedObject != null)
            {
                // Assigning the same object again makes the grid reload its displayed values;
                // nothing happens when the grid is empty.
                this.propertyGrid_.SelectedObject = this.propertyGrid_.SelectedObject;
            }
        }
        #endregion
        #region Protected methods
        /// <summary>
        /// Sets the new element and refreshes the property grid
        /// </summary>
        /// <param name="newElement">The new element</param>
        protected void SetPropertyGridObject(object newElement)
        {
            // Skips SelectedObjectChanging and leaves selectedObject_ unchanged, so veto handlers
            // still see the earlier selection.
            this.propertyGrid_.SelectedObject = newElement;
        }
        #endregion
        #region Handlers
        private void HandleContextMenuPopup(object sender, EventArgs e)
        {
            if (leafNodeContextMenuPopup != null)
            {
                // The Tag is cast with as, so a menu without a node Tag passes null to the
                // handlers.
                leafNodeContextMenuPopup(((ContextMenu)sender).Tag as TreeNode);
            }
        }
        private void HandleAddButtonClick(object sender, EventArgs e)
        {
            CancelEventArgs args_ = new CancelEventArgs(false);
            if (buttonPressed != null)
            {
                buttonPressed(this, args_);
            }
            // The add stops if a handler cancelled it or no element type with a usable constructor
            // has been set.
            if (args_.Cancel || elementConstructor_ == null)
            {
                return;
            }
            DynStringInput input = new DynStringInput();
            input.Text = "New element";
            if (input.ShowDialog() == DialogResult.OK)
            {
                // Names must be non-empty and not yet used; a duplicate would otherwise make
                // resultTable.Add throw.
                if ((input.Value == null) || (input.Value == String.Empty) || resultTable.ContainsKey(input.Value))
                {
                    MessageBoxEx.Show("The name is empty or already in use", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    // An empty argument array calls the parameterless constructor found by
                    // ElementType.
                    object newElement = elementConstructor_.Invoke(new object[0]);
                    if (elementCreated != null)
                    {
                        elementCreated(this, new ElementCreatedEventArgs(input.Value, newElement));
                    }
                    resultTable.Add(input.Value, newElement);
                    // The new element is selected only if no handler vetoes the change, and unlike
                    // list or tree selections it is shown without objectDisplayTransformation.
                    if (this.OnSelectedObjectChanging())
                    {
                        selectedObject_ = newElement;
                        propertyGrid_.SelectedObject = newElement;
                    }
                    // The views are rebuilt so the new name appears in sorted position.
                    this.RefreshList();
                }
            }
            // The input dialog is disposed whether the user confirmed or not.
            input.Dispose();
        }
        private void HandleSelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBox_.SelectedItem != null)
            {
                if (this.OnSelectedObjectChanging())
                {
                    // List items are the dictionary keys themselves, so the selected text looks up
                    // the object directly.
                    object value = resultTable[(string)listBox_.SelectedItem];
                    selectedObject_ = value;
                    if (objectDisplayTransformation == null)
                    {
                        propertyGrid_.SelectedObject = value;
                    }
                    else
                    {
                        propertyGrid_.SelectedObject = objectDisplayTransformation(value);
                    }
                }
            }
            else
            {
                // With nothing selected the grid is cleared, but still only if no handler vetoes
                // it.
                if (this.OnSelectedObjectChanging())
                {
                    selectedObject_ = null;
                    propertyGrid_.SelectedObject = null;
                }
            }
        }
        private void HandleRemoveButtonClick(object sender, EventArgs e)
        {
            if (listBox_.SelectedItem != null)
            {
                // The list path removes just the selected key. When a category node is selected in
                // the tree, every element under it is removed from the table.
                resultTable.Remove((string)listBox_.SelectedItem);
                listBox_.Items.RemoveAt(listBox_.SelectedIndex);
            }
            if (treeView_.SelectedNode != null)
            {
                this.RemoveFromResultTable(treeView_.SelectedNode);
                treeView_.SelectedNode.Remove();
                // After the node is removed, if the tree has no selection left, the tree handler
                // is called with a null node so the grid is cleared.
                if (treeView_.SelectedNode == null)
                {
                    this.HandleTreeViewSelectedIndexChanged(sender, new TreeViewEventArgs(null));
                }
            }
        }
        private void RemoveFromResultTable(TreeNode node)
        {
            // Category nodes recurse into their children, and leaf nodes are removed by their
            // Text. A category's own name is never looked up as a key.
            if ((node.Nodes != null) && (node.Nodes.Count > 0))
            {
                foreach (TreeNode subNode in node.Nodes)
                {
                    this.RemoveFromResultTable(subNode);
                }
            }
            else if (resultTable.ContainsKey(node.Text))
            {
                resultTable.Remove(node.Text);
            }
        }
        private void HandleListBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Delete or Backspace in the list box acts like the Remove button.
            if ((e.KeyCode == Keys.Delete) || (e.KeyCode == Keys.Back))
            {
                this.HandleRemoveButtonClick(this, EventArgs.Empty);
            }
        }
        private void HandleFormClosing(object sender, FormClosingEventArgs e)
        {
            // Raised once more so handlers can react to the selection going away; its result is
            // ignored and closing goes on.
            this.OnSelectedObjectChanging();
            if (cancelPressed)
            {
                // Restores the Load snapshot by swapping the dictionary reference. The copy holds
                // the same element references, so for reference-type elements Cancel undoes adds
                // and removes, but not property edits made in the grid.
                resultTable = cancelResult;
            }
        }
        private void HandleFormClosed(object sender, FormClosedEventArgs e)
        {}
        private void HandleTreeViewSelectedIndexChanged(object sender, TreeViewEventArgs e)
        {
            // A null node or a node whose text is not a key, such as a category node, clears the
            // grid, subject to the veto.
            if ((e.Node == null) || (!resultTable.ContainsKey(e.Node.Text)))
            {
                if (this.OnSelectedObjectChanging())
                {
                    selectedObject_ = null;
                    propertyGrid_.SelectedObject = null;
                }
            }
            else
            {
                if (this.OnSelectedObjectChanging())
                {
                    // Leaf nodes are named and labelled with their key, so e.Node.Text is the
                    // lookup key.
                    object subObject = resultTable[e.Node.Text];
                    selectedObject_ = subObject;
                    if (objectDisplayTransformation == null)
                    {
                        propertyGrid_.SelectedObject = subObject;
                    }
                    else
                    {
                        propertyGrid_.SelectedObject = objectDisplayTransformation(subObject);
                    }
                }
            }
        }
        private bool OnSelectedObjectChanging()
        {
            ValueChangingEventArgs args_ = new ValueChangingEventArgs();
            // Handlers receive the outgoing selection, not the incoming one.
            args_.Value = selectedObject_;
            if (this.selectedObjectChanging != null)
            {
                this.selectedObjectChanging(this, args_);
            }
            // True means no handler set Cancel and the caller may change the selection.
            return !args_.Cancel;
        }
        #endregion
        #region Private fields
        private Type elementType_;
        private ConstructorInfo elementConstructor_;
        /// <summary>
        /// Keyed by element name; every view and every removal works on these keys.
        /// </summary>
        private Dictionary<string, object> resultTable = new Dictionary<string, object>();
        /// <summary>
        /// Shallow copy of resultTable taken on Load, swapped back in when the dialog closes
        /// through Cancel.
        /// </summary>
        private Dictionary<string, object> cancelResult;
        private bool cancelPressed;
        private bool isCategoryButtonVisible;
        private bool isTreelistVisible;
        private string unknownCategoryName_ = "Uncategorized";
        /// <summary>
        /// Always the object from the table, never the transformed display object.
        /// </summary>
        private object selectedObject_;
        private EventHandler<ElementCreatedEventArgs> elementCreated;
        private EventHandler<CancelEventArgs> buttonPressed;
        private OneToOne objectDisplayTransformation;
        private Comparison<string> valueSortOrder;
        private Comparison<string> categorySortOrder;
        private OneToOne<string, string> categoryName;
        private EventHandler<ValueChangingEventArgs> selectedObjectChanging;
        private Action<TreeNode> leafNodeContextMenuPopup;
        private Action<TreeNode> categoryNodeContextMenuPopup;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListBox listBox_;
        private System.Windows.Forms.PropertyGrid propertyGrid_;
        private System.Windows.Forms.Button addButton_;
        private System.Windows.Forms.Button removeButton_;
        private System.Windows.Forms.Button doneButton_;
        private System.Windows.Forms.Button cancelButton_;
        private System.Windows.Forms.GroupBox elementGroupBox;
        private System.Windows.Forms.ToolStrip categoryButtons;
        private System.Windows.Forms.ToolStripButton alphabeticalButton;
        private System.Windows.Forms.ToolStripButton mergeCaseButton;
        private System.Windows.Forms.TreeView treeView_;
        #endregion
    }
}
#pragma warning restore 0169
#pragma warning restore 0108
#pragma warning restore 0649
