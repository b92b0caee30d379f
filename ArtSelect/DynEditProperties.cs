/*
 * Shows the attributes of the items in artTSDataBase.Selection as grid rows of tick box, name and
 * value, and writes them back. On Load the grid loses its context menu and its columns are fixed
 * in order. ReadDataSetAndFillView then merges the items' attributes by name into rows, hiding
 * values that differ between items. Starting to edit a row ticks it and makes its text visible.
 * The save button runs SaveValues, which copies ticked rows into every selected item and strips
 * attributes whose names have no row, then closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ArtDataSet;

namespace ArtSelect
{
    /// <summary>
    /// Edits the attributes shared by the items in artTSDataBase.Selection. Rows are filled on
    /// Load, and only the save button writes them back.
    /// </summary>
    public class DynEditProperties : Form
    {
        private ArtDataSet.ArtTSDataBase artTSDataBase;

        private FormSelect parentForm;

        private IContainer components;
        private Button btnCancel;
        private Button btnOK;
        private ToolTip tooltip;
        private ContextMenuStrip contextMenuStripAddAttribute;
        private ToolStripMenuItem addAttributeUnderCursor;
        private DataGridView dataGridView1;
        private DataGridViewCheckBoxColumn modified;
        private DataGridViewTextBoxColumn attributeName;
        private DataGridViewTextBoxColumn attributeValue;

        /// <summary>
        /// Gets one name/value pair per merged attribute each time ReadDataSetAndFillView runs,
        /// including values that get no row; it is never cleared.
        /// </summary>
        List<CProp> copy = new List<CProp>();

        /// <summary>
        /// Only stores the arguments; Selection is read later, on Load.
        /// </summary>
        public DynEditProperties(FormSelect parent, ArtDataSet.ArtTSDataBase dataset)
        {
            parentForm = parent;
            artTSDataBase = dataset;
            this.InitializeComponent();
            // Columns and rows keep their designer sizes instead of resizing to content.
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            this.dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
        }

        /// <summary>
        /// The layout steps run before the fill, so rows are added to columns already in their
        /// final order.
        /// </summary>
        private void _Load(object sender, EventArgs e)
        {
            this.SetContextMenuStripToNull();
            this.SetForView();
            this.ReadDataSetAndFillView();
        }

        /// <summary>
        /// Detaches the menu that InitializeComponent attached, so right-clicking the grid opens
        /// nothing.
        /// </summary>
        private void SetContextMenuStripToNull()
        {
            this.dataGridView1.ContextMenuStrip = null;
        }

        private void SetForView()
        {
            this.dataGridView1.AllowUserToOrderColumns = false;
            this.dataGridView1.Columns["attributeName"].DisplayIndex = 0;
            // An emptied cell stores an empty string rather than DBNull.
            this.dataGridView1.Columns["attributeName"].DefaultCellStyle.DataSourceNullValue = string.Empty;
            this.dataGridView1.Columns["attributeValue"].DisplayIndex = 1;
            this.dataGridView1.Columns["attributeValue"].DefaultCellStyle.DataSourceNullValue = string.Empty;
        }

        /// <summary>
        /// Merges attributes by name across the selection. The first value seen for a name stays in
        /// propsTotal, and later values that differ are gathered per name in propsMixed. Example:
        /// if A has COLOR=red and B has COLOR=blue, COLOR shows red and propsMixed holds COLOR with
        /// [blue]. A null value counts as none: a later value fills it, and a later null is skipped.
        /// </summary>
        private void ReadDataSetAndFillView()
        {
            IList<Entity> selection = this.artTSDataBase.Selection;
            List<CProp> propsTotal = new List<CProp>();
            List<CProp> propsMixed = new List<CProp>();
            foreach (Entity e in selection)
            {
                foreach (CProp value in e.Properties.Values)
                {

                    if (value == null) continue;
                    CProp cProp1 = null;
                    if (propsTotal.Count > 0)
                      cProp1 = propsTotal.Find(a => a.Name == value.Name);
                    if (cProp1 == null) propsTotal.Add(new CProp(value.Name, value.Value));
                    else if (cProp1.Value == null) cProp1.Value = value.Value;
                    else if (value.Value != null && value.Value.ToString() != cProp1.Value.ToString())
                    {
                        bool isFirstDifference = false;
                        CProp cProp2 = null;
                        if (propsMixed.Count > 0)
                        {
                            cProp2 = propsMixed.Find(a => a.Name == value.Name);
                            if (cProp2 == null) isFirstDifference = true;
                        }
                        else
                            isFirstDifference = true;

                        // Every differing value is appended, duplicates included: for COLOR values
                        // red, blue, blue the row shows red and propsMixed holds [blue, blue].
                        if (isFirstDifference)
                        {
                            cProp2 = new CProp(value.Name, new List<object>());
                            propsMixed.Add(cProp2);

                        }

                       int index= propsMixed.IndexOf(cProp2);
                       if (propsMixed[index].Value == null)
                           propsMixed[index].Value = new  List<object>(); 
                          ((List<object>)propsMixed[index].Value).Add(value.Value);
                    }
                }
            }


            
            // Value text is transparent by default. Only names absent from propsMixed get visible
            // text, so a value that differs between items stays hidden until its row is edited.
            this.dataGridView1.Columns["attributeValue"].DefaultCellStyle.ForeColor = Color.Transparent;
     
            // Rows follow the order in which names were first met across the selection.
            foreach (CProp cProp3 in propsTotal)
            {
                 CProp cProp = propsMixed.Find(a => a.Name == cProp3.Name);

                // Attributes whose value is not a string get no row.
                if (cProp3.Value is string)
                {
                      // New rows start unticked (false), so saving skips them unless an edit ticks
                      // them.
                      int index = this.dataGridView1.Rows.Add(false,cProp3.Name, cProp3.Value);
                      if (cProp == null)
                        this.dataGridView1.Rows[index].DefaultCellStyle.ForeColor = SystemColors.ControlText;
                }

                // Sets the whole grid's back colour, not this row's. The row's own style stays
                // unset, which CellBeginEdit reads as not yet edited.
                this.dataGridView1.DefaultCellStyle.BackColor = SystemColors.ControlLight;
                this.copy.Add(new CProp(cProp3.Name, cProp3.Value));

            }


        }


        /// <summary>
        /// Writes the ticked rows to every selected item, then removes from each item every
        /// attribute whose name has no row.
        /// </summary>
        private void SaveValues()
        {
            string attributeName;
            IList<Entity> selection = this.artTSDataBase.Selection;
            Dictionary<string, CProp> dictionary = new Dictionary<string, CProp>();
            List<string> stringList = new List<string>();
            for (int index = 0; index < this.dataGridView1.Rows.Count; ++index)
            {
                attributeName = this.dataGridView1.Rows[index].Cells["attributeName"].Value as string;
                // The blank new-row line has no name and is skipped.
                if (attributeName == null) continue;
                // Names are compared upper-cased; a ticked row is written under its own name. Of two
                // ticked rows with the same upper-cased name, the later one is written.
                attributeName = attributeName.ToUpper();
                // An untouched check box cell holds null, not false.
                if (this.dataGridView1.Rows[index].Cells["modified"].Value != null && (bool)this.dataGridView1.Rows[index].Cells["modified"].Value)
                    dictionary[(attributeName).ToString()] = new CProp(this.dataGridView1.Rows[index].Cells["attributeName"].Value as string, this.dataGridView1.Rows[index].Cells["attributeValue"].Value);
                // Every named row, ticked or not, is listed here, so an unticked row leaves its
                // attribute as it is. Example: COLOR is ticked with green, SIZE is unticked, and
                // the item also holds an attribute with no row. COLOR becomes green, SIZE stays,
                // and the third attribute is removed.
                stringList.Add((attributeName));
            }
            foreach (Entity entity in selection)
            {
                Dictionary<string, CProp> properties = entity.Properties;
                foreach (CProp prop in dictionary.Values)
                {
                    // The key is the row's name as typed. An attribute the item already holds has
                    // its CProp value replaced in place; otherwise a new CProp is added.
                    if (properties.ContainsKey(prop.Name))
                       properties[prop.Name].Value = prop.Value;
                    else
                      properties.Add(prop.Name, new CProp(prop.Name, prop.Value));
                }
                // The item gets a new dictionary, so the removals below do not change the
                // dictionary being enumerated.
                entity.Properties = new Dictionary<string, CProp>(properties);
                foreach (CProp prop in properties.Values)
                {
                    // Upper-casing both sides makes this check ignore case, unlike the key lookup
                    // above.
                    if (!stringList.Contains(prop.Name.ToUpper()))
                        entity.Properties.Remove(prop.Name);
                }
            }
        }

        /// <summary>
        /// SaveValues runs only from here, so any other way of closing leaves the selection
        /// unchanged.
        /// </summary>
        private void _btnOKClick(object sender, EventArgs e)
        {
            this.SaveValues();
            Close();
        }

        private void _btnCancelClick(object sender, EventArgs e)
        {
            // Adds the merged rows again without clearing the grid, so existing rows remain and
            // the new ones follow them.
            this.ReadDataSetAndFillView();
        }

        private void dataGridView1_EditingControlShowing(
          object sender,
          DataGridViewEditingControlShowingEventArgs e)
        {
        }

        private void AddRow_Click(object sender, EventArgs e)
        {
            // Puts the current cell into edit mode with its text selected, which raises
            // CellBeginEdit and so ticks the row.
            this.dataGridView1.BeginEdit(true);
        }

        private void dataGridView1_CellErrorTextNeeded(
          object sender,
          DataGridViewCellErrorTextNeededEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the dialog and wires the grid's handlers. The menu item is enabled only while the
        /// cursor is over a selected cell of the modified column. CellBeginEdit ticks a row and
        /// turns it white with visible text the first time it is edited, because only then is its
        /// back colour not white. DataError suppresses the exception and puts a message into the
        /// row's ErrorText, keeping existing text when no exception came. CellValidated clears that
        /// text. Cancel only aborts the current edit; as CancelButton with DialogResult Cancel, it
        /// closes a modal dialog without saving.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle gridViewCellStyle = new DataGridViewCellStyle();
            this.contextMenuStripAddAttribute = new ContextMenuStrip(this.components);
            this.addAttributeUnderCursor = new ToolStripMenuItem();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.tooltip = new ToolTip(this.components);
            this.dataGridView1 = new DataGridView();
            this.modified = new DataGridViewCheckBoxColumn();
            this.attributeName = new DataGridViewTextBoxColumn();
            this.attributeValue = new DataGridViewTextBoxColumn();
            this.contextMenuStripAddAttribute.SuspendLayout();
            ((ISupportInitialize)this.dataGridView1).BeginInit();
            this.SuspendLayout();
            ToolStripItemCollection items = this.contextMenuStripAddAttribute.Items;
            ToolStripItem[] toolStripItemArray = new ToolStripItem[1];
            ToolStripMenuItem toolStripMenuItem = this.addAttributeUnderCursor;
            toolStripItemArray[0] = toolStripMenuItem;
            items.AddRange(toolStripItemArray);
            this.contextMenuStripAddAttribute.Name = "contextMenuStripAddAttribute";
            this.contextMenuStripAddAttribute.Size = new Size(166, 26);
            this.contextMenuStripAddAttribute.Opening += new CancelEventHandler(
                (object a, CancelEventArgs e) =>
               {

                   this.addAttributeUnderCursor.Enabled = false;
                   Point point = this.dataGridView1.PointToClient(Cursor.Position);
                   DataGridView.HitTestInfo info = this.dataGridView1.HitTest(point.X, point.Y);

                   if (info != null)
                       if((info.RowIndex != -1 && info.ColumnIndex != -1) &&this.dataGridView1.Columns[info.ColumnIndex].Name == "modified" )
                          this.addAttributeUnderCursor.Enabled = dataGridView1[info.ColumnIndex, info.RowIndex].Selected;

               });
            this.addAttributeUnderCursor.Name = "addAttributeUnderCursor";
            this.addAttributeUnderCursor.Size = new Size(165, 22);
            this.addAttributeUnderCursor.Text = "Не изменять";
            this.addAttributeUnderCursor.Click += new EventHandler(this.AddRow_Click);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(252, 302);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(118, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "Сохранить";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this._btnOKClick);
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(376, 302);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler((object a, EventArgs e) =>
                {
                    this.dataGridView1.CancelEdit();
                });
            this.tooltip.ToolTipIcon = ToolTipIcon.Error;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataGridViewColumnCollection columns = this.dataGridView1.Columns;
            DataGridViewColumn[] dataGridViewColumnArray = new DataGridViewColumn[3];
            dataGridViewColumnArray[0] = this.modified;
            DataGridViewTextBoxColumn viewTextBoxColumn1 = this.attributeName;
            dataGridViewColumnArray[1] = viewTextBoxColumn1;
            DataGridViewTextBoxColumn viewTextBoxColumn2 = this.attributeValue;
            dataGridViewColumnArray[2] = viewTextBoxColumn2;
            columns.AddRange(dataGridViewColumnArray);
            this.dataGridView1.ContextMenuStrip = this.contextMenuStripAddAttribute;
            gridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            gridViewCellStyle.BackColor = SystemColors.ControlLight;
            gridViewCellStyle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            gridViewCellStyle.ForeColor = SystemColors.ControlText;
            gridViewCellStyle.SelectionBackColor = SystemColors.Highlight;
            gridViewCellStyle.SelectionForeColor = SystemColors.HighlightText;
            gridViewCellStyle.WrapMode = DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = gridViewCellStyle;
            this.dataGridView1.Location = new Point(10, 10);
            this.dataGridView1.Margin = new Padding(1);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new Size(486, 278);
            this.dataGridView1.TabIndex = 4;
            this.dataGridView1.CellBeginEdit += new DataGridViewCellCancelEventHandler(
                        delegate(
                        object a, DataGridViewCellCancelEventArgs e)
                    {

                        if (this.dataGridView1.CurrentRow.DefaultCellStyle.BackColor != Color.White)
                        {
                            this.dataGridView1.CurrentRow.Cells["modified"].Value = true;
                            this.dataGridView1.CurrentRow.DefaultCellStyle.BackColor = Color.White;

                            dataGridView1.CurrentRow.DefaultCellStyle.ForeColor = SystemColors.ControlText;
                        }
                    }
                    );
            this.dataGridView1.CellValidated += new DataGridViewCellEventHandler(
                (object sender, DataGridViewCellEventArgs e) =>
                {
                    if (this.dataGridView1.IsCurrentCellInEditMode && this.dataGridView1.Columns[e.ColumnIndex].Name == "modified")
                        this.tooltip.Hide((IWin32Window)this.dataGridView1.EditingControl);

                    this.dataGridView1.Rows[e.RowIndex].ErrorText = string.Empty;
                }
                );
            this.dataGridView1.DataError += new DataGridViewDataErrorEventHandler(

                (object a, DataGridViewDataErrorEventArgs e) =>
                {

                    e.Cancel = true;
                    e.ThrowException = false;

                    if (this.dataGridView1.Rows[e.RowIndex].ErrorText != string.Empty && e.Exception == null)
                        return;

                    string str;
                    if (e.Exception == null)
                    {
                        str = "Не введено значение атрибута";
                    }
                    else
                    {
                        str = e.Exception.Message;
                        if (e.Exception is System.Reflection.TargetInvocationException &&
                            e.Exception.InnerException is FormatException)
                            str = "Неправильный формат значения атрибута";
                    }
                    this.dataGridView1.Rows[e.RowIndex].ErrorText = str;
                }
                );
            this.dataGridView1.CellErrorTextNeeded += new DataGridViewCellErrorTextNeededEventHandler(this.dataGridView1_CellErrorTextNeeded);
            this.dataGridView1.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dataGridView1_EditingControlShowing);

            this.modified.HeaderText = "Изменить";
            this.modified.Name = "modified";
            this.modified.Resizable = DataGridViewTriState.True;
            this.modified.SortMode = DataGridViewColumnSortMode.Automatic;
            this.modified.Width = 50;
            this.attributeName.HeaderText = "Атрибут";
            this.attributeName.Name = "attributeName";
            this.attributeName.Width = 120;
            this.attributeValue.HeaderText = "Значение";
            this.attributeValue.Name = "attributeValue";
            this.attributeValue.Width = 250;
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(506, 337);
            this.ControlBox = false;
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "DynEditProp";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "DynEditProp";
            this.TopMost = true;
            this.Load += new EventHandler(this._Load);
            this.contextMenuStripAddAttribute.ResumeLayout(false);
            ((ISupportInitialize)this.dataGridView1).EndInit();
            this.ResumeLayout(false);
        }
    }
}
