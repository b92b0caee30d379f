/*
 * Keeps a library of layer settings in the LayerLibrary table of a typed data set and exposes it
 * three ways: to Windows Forms grids through a BindingSource, to other code through a second
 * unfiltered DataView, and as typed rows or Layer objects. Rows enter through DataSetAdd, NewRow
 * or the ICollection members. They are read or edited through DataTable.Select queries that share
 * one sort string and build their filters from upper-cased names with doubled quotes. Three table
 * event handlers turn inserts, deletes and changes into LayerAdded, LayerRemoved and LayerChanged
 * events that are raised asynchronously. Which of these reach subscribers depends on the
 * editingViaDataGridView and fireEvents flags, and on the handlers being detached and reattached
 * around bulk operations. Both constructors call Initialize first, because every other member uses
 * the objects it creates.
 */
namespace ArtDataSet {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;

    public partial class LayersLibrary : IEnumerable<SettingsData.ToolShopDataSet.LayerLibraryRow>, ICollection<Layer>, IDisposable {
        /// <summary>
        /// Owns the LayerLibrary table that every query, view and handler here works on; Dispose
        /// disposes it and sets it to null.
        /// </summary>
        SettingsData.ToolShopDataSet dataSet;
        /// <summary>
        /// Bound to the LayerLibrary member of dataSet and sorted by sortString. The int indexer,
        /// the row enumerator, the Allow properties and the job filter all go through it, so its
        /// filter changes what they see.
        /// </summary>
        BindingSource bindingSource;
        /// <summary>
        /// A second view over the same table, separate from bindingSource, so a filter on the
        /// grid's binding source does not hide rows from readers of AllLayersDataView.
        /// </summary>
        DataView dataView;
        /// <summary>
        /// Used only by DataSetAdd(Layer), to check whether the layer name is a key of its
        /// LayerSet.
        /// </summary>
        ArtTSDataBase ArtDatabase;
        /// <summary>
        /// Shared by the binding source, the view and every Select call, so all of them return rows
        /// in the same order.
        /// </summary>
        string sortString;
        /// <summary>
        /// Setting this to true detaches the table handlers; changedRowHandler raises nothing
        /// unless it is true.
        /// </summary>
        bool editingViaDataGridView;
        /// <summary>
        /// Set to true only for the length of FireNonATPLayersChangedEvent, or of an AcceptChanges
        /// or RejectChanges call asked to fire events, and set back to false afterwards.
        /// </summary>
        bool fireEvents;

        /// <summary>
        /// All three events are raised through BeginInvoke, so subscribers run on a thread-pool
        /// thread and not on the thread that changed the table.
        /// </summary>
        public event LayersChangedEventHandler LayerAdded;
        public event LayersChangedEventHandler LayerRemoved;
        public event LayersChangedEventHandler LayerChanged;

        /// <summary>
        /// Leaves the library empty, with all three handlers attached and both flags false.
        /// </summary>
        public LayersLibrary(ArtTSDataBase dbase) {
            ArtDatabase = dbase;
            Initialize();
        }

        /// <summary>
        /// Each layer goes through DataSetAdd(Layer), so names are stored upper-cased. No handler
        /// can be attached before the constructor returns, so these adds raise no LayerAdded
        /// events. A null list throws from the foreach.
        /// </summary>
        public LayersLibrary(ArtTSDataBase dbase, IList<Layer> layers) {
            ArtDatabase = dbase;
            Initialize();

            foreach (Layer l in layers) {
                DataSetAdd(l);
            }
        }

        public void Dispose() {
            Dispose(true);

            // Take yourself off the finalization queue
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases only the managed objects, and only when disposing is true. The fields are set
        /// to null so a second call does nothing, but most other members dereference them and will
        /// throw after disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                if (dataSet != null) {
                    dataSet.Dispose();
                    dataSet = null;
                }
                if (bindingSource != null) {
                    bindingSource.Dispose();
                    bindingSource = null;
                }
                if (dataView != null) {
                    dataView.Dispose();
                    dataView = null;
                }
            }
        }

        /// <summary>
        /// Switching from false to true detaches all three table handlers, so edits made through a
        /// grid raise no events by themselves. Switching from true to false reattaches them,
        /// removing each one first so that no handler is ever attached twice. Setting the current
        /// value again only reassigns the flag.
        /// </summary>
        public bool EditingViaDataGridView {
            get { return editingViaDataGridView; }
            set {
                if (false == editingViaDataGridView && true == value) {
                    this.dataSet.LayerLibrary.TableNewRow -= this.newRowHandler1;
                    this.dataSet.LayerLibrary.RowDeleted -= this.deletedRowHandler;
                    this.dataSet.LayerLibrary.RowChanged -= this.changedRowHandler;
                }
                else if (true == editingViaDataGridView && false == value) {
                    this.dataSet.LayerLibrary.TableNewRow -= this.newRowHandler1;
                    this.dataSet.LayerLibrary.RowDeleted -= this.deletedRowHandler;
                    this.dataSet.LayerLibrary.RowChanged -= this.changedRowHandler;
                    this.dataSet.LayerLibrary.TableNewRow += this.newRowHandler1;
                    this.dataSet.LayerLibrary.RowDeleted += this.deletedRowHandler;
                    this.dataSet.LayerLibrary.RowChanged += this.changedRowHandler;
                }

                editingViaDataGridView = value;
            }
        }

        public DataView AllLayersDataView {
            get {
                // The filter is cleared on every read, so a filter one caller set on the returned
                // view is dropped the next time anyone reads this property.
                this.dataView.RowFilter = string.Empty;
                return dataView;
            }
        }

        public BindingSource BindingSource {
            get { return bindingSource; }
        }

        /// <summary>
        /// The setter writes the flag of the underlying DataView, and the BindingSource getter
        /// reflects that value. The cast relies on the list being a DataView, which it is when the
        /// binding source is bound to a data set table.
        /// </summary>
        public bool BindingSourceAllowEdit {
            get {
                return this.bindingSource.AllowEdit;
            }

            set {
                ((DataView)this.bindingSource.List).AllowEdit = value;
            }
        }

        /// <summary>
        /// Same pattern as BindingSourceAllowEdit, using DataView.AllowDelete.
        /// </summary>
        public bool BindingSourceAllowRemove {
            get {
                return this.bindingSource.AllowRemove;
            }

            set {
                ((DataView)this.bindingSource.List).AllowDelete = value;
            }
        }

        /// <summary>
        /// Same pattern as BindingSourceAllowEdit, using DataView.AllowNew.
        /// </summary>
        public bool BindingSourceAllowNew {
            get {
                return this.bindingSource.AllowNew;
            }

            set {
                ((DataView)this.bindingSource.List).AllowNew = value;
            }
        }

        public bool BindingSourceJobFilter {
            get {
                // Returns true for any non-empty filter, not only for the job filter set below.
                if (null == this.bindingSource.Filter || 0 == this.bindingSource.Filter.Length) {
                    return false;
                }

                return true;
            }

            set {
                if (true == value) {
                    try {
                        // Shows only rows with OLD false and CURRENTJOB true, the same condition
                        // that DataSetGetRowsForJob uses.
                        this.bindingSource.Filter = "OLD=FALSE AND CURRENTJOB=TRUE";
                    }
                    catch (NullReferenceException) {
                        // this happens when the bindingsource has not yet been attached to the datagrid
                        // after it is attached, the filterstring will be set
                        return;
                    }
                }
                else {
                    // RemoveFilter clears whatever filter is set, including one that was not set
                    // by this property.
                    bindingSource.RemoveFilter();
                }
            }
        }

        /// <summary>
        /// Read-only; the binding source and the view received this value in Initialize, while each
        /// Select call reads the field itself.
        /// </summary>
        public string SortString {
            get { return sortString; }
        }

        private void Initialize() {
            dataSet = new SettingsData.ToolShopDataSet();

            // Rows are ordered by name, then material, then thickness; for one name and material,
            // a thickness of 3 comes before 6.
            this.sortString = "NAME ASC, MATERIAL ASC, THICKNESS ASC";
            bindingSource = new BindingSource(dataSet, "LayerLibrary");
            bindingSource.Sort = this.sortString;
            // CurrentRows hides deleted rows and shows the current values of added and modified
            // rows.
            this.dataView = new DataView(this.dataSet.LayerLibrary, string.Empty, this.sortString, DataViewRowState.CurrentRows);

            // Removing each handler before adding it keeps it attached only once, even if this
            // code runs again.
            this.dataSet.LayerLibrary.TableNewRow -= this.newRowHandler1;
            this.dataSet.LayerLibrary.RowDeleted -= this.deletedRowHandler;
            this.dataSet.LayerLibrary.RowChanged -= this.changedRowHandler;
            this.dataSet.LayerLibrary.TableNewRow += this.newRowHandler1;
            this.dataSet.LayerLibrary.RowDeleted += this.deletedRowHandler;
            this.dataSet.LayerLibrary.RowChanged += this.changedRowHandler;
            // These flags start false, so table inserts and deletes raise LayerAdded and
            // LayerRemoved directly, and row changes raise nothing.
            this.editingViaDataGridView = false;
            this.fireEvents = false;
        }

        /// <summary>
        /// Has an effect only while editingViaDataGridView is true, because changedRowHandler
        /// checks that flag first. Subscribers receive a null sender and a null layer name, and
        /// fireEvents ends false whatever it was before.
        /// </summary>
        public void FireNonATPLayersChangedEvent() {
            this.fireEvents = true;
            changedRowHandler(null, null);
            this.fireEvents = false;
        }

        /// <summary>
        /// Raises LayerChanged only when both flags are true, whether it was reached through the
        /// table event or through FireNonATPLayersChangedEvent.
        /// </summary>
        private void changedRowHandler(object sender, DataRowChangeEventArgs e) {
            if (true == this.editingViaDataGridView) {
                if (this.fireEvents) {
                    if (this.LayerChanged != null) {
                        string affectedLayer = null;
                        if (e != null) {
                            try {
                                // Reading Name from a typed row can throw, for example when the
                                // column holds DBNull; the empty catch then leaves the name null,
                                // and the event is still raised.
                                affectedLayer = ((SettingsData.ToolShopDataSet.LayerLibraryRow)e.Row).Name;
                            }
                            catch { }
                        }
                        // Each subscriber in the invocation list gets its own BeginInvoke call.
                        foreach (LayersChangedEventHandler handler in this.LayerChanged.GetInvocationList()) {
                            handler.BeginInvoke(sender, new LayersChangedEventArgs(affectedLayer), null, null);
                        }
                    }
                }
            }
        }

        private void newRowHandler1(object sender, DataTableNewRowEventArgs e) {
            // Outside grid editing every add is reported; during grid editing, adds are reported
            // only while fireEvents is set.
            if ((true == this.editingViaDataGridView && true == this.fireEvents) || false == this.editingViaDataGridView) {
                if (this.LayerAdded != null) {
                    string affectedLayer = null;
                    if (e != null) {
                        try {
                            // TableNewRow fires for a row before its values are filled in, so its
                            // name may not be readable yet. Such calls end up raising nothing,
                            // which is why DataSetAdd calls this method itself once the row holds
                            // its values.
                            affectedLayer = ((SettingsData.ToolShopDataSet.LayerLibraryRow)e.Row).Name;
                        }
                        catch { }

                        // With event arguments, LayerAdded is raised only for a non-empty name;
                        // with null arguments it is raised with a null name.
                        if (null != affectedLayer && 0 < affectedLayer.Length) {
                            this.LayerAdded.BeginInvoke(sender, new LayersChangedEventArgs(affectedLayer), null, null);
                        }
                    }
                    else {
                        this.LayerAdded.BeginInvoke(sender, new LayersChangedEventArgs(affectedLayer), null, null);
                    }
                }
            }
        }

        private void deletedRowHandler(object sender, DataRowChangeEventArgs e) {
            // Same gate as newRowHandler1, but LayerRemoved is raised even when no name could be
            // read.
            if ((true == this.editingViaDataGridView && true == this.fireEvents) || false == this.editingViaDataGridView) {
                if (this.LayerRemoved != null) {
                    string affectedLayer = null;
                    if (e != null) {
                        try {
                            // For a row left in the Deleted state, reading a column throws, so the
                            // catch leaves the name null.
                            affectedLayer = ((SettingsData.ToolShopDataSet.LayerLibraryRow)e.Row).Name;
                        }
                        catch { }
                    }
                    this.LayerRemoved.BeginInvoke(sender, new LayersChangedEventArgs(affectedLayer), null, null);
                }
            }
        }

        /// <summary>
        /// Detaches the TableNewRow and RowChanged handlers so the add itself raises neither event.
        /// It reports the add once by calling newRowHandler1 directly with the filled row, then
        /// attaches both handlers again whether or not they were attached before. A row that
        /// already belongs to a table cannot be added.
        /// </summary>
        public void DataSetAdd(SettingsData.ToolShopDataSet.LayerLibraryRow row) {
            this.dataSet.LayerLibrary.TableNewRow -= this.newRowHandler1;
            this.dataSet.LayerLibrary.RowChanged -= this.changedRowHandler;
            this.dataSet.LayerLibrary.AddLayerLibraryRow(row);
            this.newRowHandler1(this,
                new DataTableNewRowEventArgs(row));

            this.dataSet.LayerLibrary.TableNewRow += this.newRowHandler1;
            this.dataSet.LayerLibrary.RowChanged += this.changedRowHandler;
        }

        /// <summary>
        /// Builds the row from a Layer. The upper-cased name goes into the first two columns, the
        /// layer type is stored as its int value, and the last column records whether the
        /// database's LayerSet has the name as given, in its original case. The detach, report and
        /// reattach order matches the other overload, and the new row is returned.
        /// </summary>
        public SettingsData.ToolShopDataSet.LayerLibraryRow DataSetAdd(Layer l) {
            this.dataSet.LayerLibrary.TableNewRow -= this.newRowHandler1;
            this.dataSet.LayerLibrary.RowChanged -= this.changedRowHandler;
            SettingsData.ToolShopDataSet.LayerLibraryRow row = dataSet.LayerLibrary.AddLayerLibraryRow(
                    l.Name.ToUpper(),
                    l.Name.ToUpper(),
                    (int)l.LayerType,
                    l.Locked,
                    l.Visible,
                    l.Import,
                    l.Hierarchy,
                    l.InvertShapes,
                    l.ToolpathingTemplate,
                    l.Material,
                    l.Thickness,
                    this.ArtDatabase.LayerSet.ContainsKey(l.Name));
            this.newRowHandler1(this,
                new DataTableNewRowEventArgs(row));
            this.dataSet.LayerLibrary.TableNewRow += this.newRowHandler1;
            this.dataSet.LayerLibrary.RowChanged += this.changedRowHandler;
            return row;
        }

        public DataRowView NewRow(bool allView, Layer l) {
            // AddNew creates a pending row that shows in a bound grid but stays uncommitted until
            // the edit is ended. Unlike DataSetAdd, the name is stored without upper-casing, with
            // the original name kept in its own column.
            DataRowView row = (DataRowView)this.bindingSource.AddNew();
            row["NAME"] = l.Name;
            row["ORIGINAL_NAME"] = l.OriginalName;
            row["LAYER_TYPE"] = l.LayerType;
            row["LOCKED"] = l.Locked;
            row["VISIBLE"] = l.Visible;
            row["IMPORT"] = l.Import;
            row["HIERARCHY"] = l.Hierarchy;
            row["INVERT_SHAPES"] = l.InvertShapes;
            row["TEMPLATEFILEPATH"] = l.ToolpathingTemplate;
            row["MATERIAL"] = l.Material;
            row["THICKNESS"] = l.Thickness;
            // NewRow(true, l) stores OLD as false, and NewRow(false, l) stores it as true.
            row["OLD"] = allView ? false : true;

            return row;
        }

        /// <summary>
        /// The parameter shadows the field. With true, the field is set only for the duration of
        /// AcceptChanges, so that grid-mode handlers report what is committed, and it ends false.
        /// With false, all three handlers are detached during the commit so nothing is reported,
        /// and then they are attached again.
        /// </summary>
        public void DataSetAcceptChanges(bool fireEvents) {
            if (true == fireEvents) {
                this.fireEvents = true;
            }
            else {
                this.dataSet.LayerLibrary.TableNewRow -= this.newRowHandler1;
                this.dataSet.LayerLibrary.RowDeleted -= this.deletedRowHandler;
                this.dataSet.LayerLibrary.RowChanged -= this.changedRowHandler;
            }

            this.dataSet.LayerLibrary.AcceptChanges();

            if (true == fireEvents) {
                this.fireEvents = false;
            }
            else {
                this.dataSet.LayerLibrary.TableNewRow += this.newRowHandler1;
                this.dataSet.LayerLibrary.RowDeleted += this.deletedRowHandler;
                this.dataSet.LayerLibrary.RowChanged += this.changedRowHandler;
            }
        }

        /// <summary>
        /// Works the same way as DataSetAcceptChanges, but rolls every row back to its last
        /// accepted values; rows added since then are removed.
        /// </summary>
        public void DataSetRejectChanges(bool fireEvents) {
            if (true == fireEvents) {
                this.fireEvents = true;
            }
            else {
                this.dataSet.LayerLibrary.TableNewRow -= this.newRowHandler1;
                this.dataSet.LayerLibrary.RowDeleted -= this.deletedRowHandler;
                this.dataSet.LayerLibrary.RowChanged -= this.changedRowHandler;
            }

            this.dataSet.LayerLibrary.RejectChanges();

            if (true == fireEvents) {
                this.fireEvents = false;
            }
            else {
                this.dataSet.LayerLibrary.TableNewRow += this.newRowHandler1;
                this.dataSet.LayerLibrary.RowDeleted += this.deletedRowHandler;
                this.dataSet.LayerLibrary.RowChanged += this.changedRowHandler;
            }
        }

        public int Count {
            // Counts every row in the table, including rows marked deleted and rows hidden by the
            // binding source filter, so it can exceed the range that the int indexer and the
            // enumerator use.
            get { return this.dataSet.LayerLibrary.Rows.Count; }
        }

        public SettingsData.ToolShopDataSet.LayerLibraryRow this[int index] {
            get {
                // Positions follow the binding source's sort and filter; an index out of range
                // returns null instead of throwing.
                if (0 <= index && index < this.bindingSource.Count) {
                    return (SettingsData.ToolShopDataSet.LayerLibraryRow)((DataRowView)this.bindingSource.List[index]).Row;
                }

                return null;
            }
        }

        public SettingsData.ToolShopDataSet.LayerLibraryRow this[string layerName] {
            get {
                // Returns the first row in sortString order whose LAYER matches and whose OLD is
                // false, or null if there is none; a null name throws inside DataSetFindByLayer.
                SettingsData.ToolShopDataSet.LayerLibraryRow[] found = this.DataSetFindByLayer(layerName);
                if (0 < found.Length) {
                    return found[0];
                }

                return null;
            }
        }

        public DataRowCollection DataSetRows {
            get {
                // The table's live row collection, including deleted rows.
                return this.dataSet.LayerLibrary.Rows;
            }
        }

        IEnumerator<SettingsData.ToolShopDataSet.LayerLibraryRow> IEnumerable<SettingsData.ToolShopDataSet.LayerLibraryRow>.GetEnumerator() {
            return this.DataSetGetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this.DataSetGetEnumerator();
        }

        public IEnumerator<SettingsData.ToolShopDataSet.LayerLibraryRow> DataSetGetEnumerator() {
            // Walks the binding source positions, so only rows that pass its filter are returned,
            // in its sort order.
            for (int i = 0; i < this.bindingSource.Count; i++)
                yield return this[i];
        }

        public IEnumerable<Layer> DataSetGetLayers() {
            // A null layer means no filter, so every current row is returned, OLD rows included,
            // sorted by sortString. The method runs lazily, so the rows are selected only when
            // iteration begins.
            SettingsData.ToolShopDataSet.LayerLibraryRow[] rows = this.DataSetGetRows(null);
            foreach (SettingsData.ToolShopDataSet.LayerLibraryRow r in rows) {
                // The typed properties can throw on a DBNull column, unlike the IEnumerable<Layer>
                // enumerator, which skips such rows. Visible is passed before Locked, the same
                // order that enumerator uses.
                Layer l = new Layer(r.Name.ToString(),
                    (LayerType)r.LayerType,
                    r.Visible,
                    r.Locked,
                    r.Import,
                    r.Hierarchy,
                    r.InvertShapes,
                    r.ToolpathingTemplate,
                    r.Material,
                    (double)r.Thickness);
                yield return l;
            }
        }

        /// <summary>
        /// The two-argument setters change every non-OLD row of the layer through
        /// DataSetSetBooleanColumnValue. The overloads with material and thickness change only the
        /// single row that DataSetFind returns.
        /// </summary>
        public void DataSetSetLayerVisible(string layer, bool isOn) {
            this.DataSetSetBooleanColumnValue(layer, "VISIBLE", isOn);
        }

        public void DataSetSetLayerLocked(string layer, bool isOn) {
            this.DataSetSetBooleanColumnValue(layer, "LOCKED", isOn);
        }

        public void DataSetSetLayerImport(string layer, bool isOn) {
            this.DataSetSetBooleanColumnValue(layer, "IMPORT", isOn);
        }

        public void DataSetSetLayerImport(string layer, string material, double thickness, bool isOn) {
            this.DataSetSetLayerColumnValueByMaterial(layer, material, thickness, "IMPORT", isOn);
        }

        public void DataSetSetLayerHierarchy(string layer, bool isOn) {
            this.DataSetSetBooleanColumnValue(layer, "HIERARCHY", isOn);
        }

        public void DataSetSetLayerHierarchy(string layer, string material, double thickness, bool isOn) {
            this.DataSetSetLayerColumnValueByMaterial(layer, material, thickness, "HIERARCHY", isOn);
        }

        public void DataSetSetLayerInvertShapes(string layer, bool isOn) {
            this.DataSetSetBooleanColumnValue(layer, "INVERT_SHAPES", isOn);
        }

        public void DataSetSetLayerInvertShapes(string layer, string material, double thickness, bool isOn) {
            this.DataSetSetLayerColumnValueByMaterial(layer, material, thickness, "INVERT_SHAPES", isOn);
        }

        public void DataSetSetLayerCurrentJob(string layer, bool isOn) {
            this.DataSetSetBooleanColumnValue(layer, "CURRENTJOB", isOn);
        }

        public void DataSetSetLayerCurrentJob(string layer, string material, double thickness, bool isOn) {
            this.DataSetSetLayerColumnValueByMaterial(layer, material, thickness, "CURRENTJOB", isOn);
        }

        public void DataSetSetBooleanColumnValue(string layer, string columnName, bool isOn) {
            bool changed = false;
            // A null layer selects every current row, including OLD ones, so every row in the
            // table is updated.
            SettingsData.ToolShopDataSet.LayerLibraryRow[] rows = this.DataSetGetRows(layer);
            if (0 < rows.Length) {
                foreach (SettingsData.ToolShopDataSet.LayerLibraryRow row in rows) {
                    row.BeginEdit();
                    // Rows whose table lacks the column, or where the column is not of type bool,
                    // are left unchanged.
                    if (row.Table.Columns.Contains(columnName) &&
                        row.Table.Columns[columnName].DataType == typeof(bool)) {
                        // Writes only when the value is DBNull or differs. For example, with two
                        // rows for CUT whose VISIBLE values are true and false, setting true
                        // writes only the second row.
                        if (row[columnName].GetType() == typeof(System.DBNull) ||
                            (bool)row[columnName] != isOn) {
                            row[columnName] = isOn;
                            changed = true;
                        }
                    }
                    row.EndEdit();

                    if (true == changed) {
                        // Ends any pending edit on the binding source, once for each row that
                        // changed; changed is reset so that later rows are judged on their own.
                        this.bindingSource.EndEdit();
                        changed = false;
                    }
                }
            }
        }

        private void DataSetSetLayerColumnValueByMaterial(string layer, string material, double thickness, string columnName, bool isOn) {
            bool changed = false;
            // DataSetFind does not exclude OLD rows, and a null layer or material throws from
            // ToUpper.
            SettingsData.ToolShopDataSet.LayerLibraryRow row = this.DataSetFind(layer, material, thickness);
            if (null != row) {
                row.BeginEdit();
                if (row.Table.Columns.Contains(columnName) &&
                    row.Table.Columns[columnName].DataType == typeof(bool)) {
                    if (row[columnName].GetType() == typeof(System.DBNull) ||
                        (bool)row[columnName] != isOn) {
                        row[columnName] = isOn;
                        changed = true;
                    }
                }
                row.EndEdit();

                if (true == changed) {
                    this.bindingSource.EndEdit();
                    changed = false;
                }
            }
        }

        public SettingsData.ToolShopDataSet.LayerLibraryRow[] DataSetGetRows(string layer) {
            string filterString = string.Empty;

            if (null == layer) {
                filterString = string.Empty;
            }
            else {
                // Names are upper-cased and single quotes are doubled for the filter syntax; for
                // example, cut's becomes LAYER = 'CUT''S' AND OLD = FALSE.
                filterString = "LAYER = '" + layer.ToUpper().Replace("'", "''") + "' AND OLD = FALSE";
            }

            return (SettingsData.ToolShopDataSet.LayerLibraryRow[])this.dataSet.LayerLibrary.Select(filterString, this.sortString);
        }

        public SettingsData.ToolShopDataSet.LayerLibraryRow[] DataSetGetRowsForJob() {
            string filterString = "OLD=FALSE AND CURRENTJOB=TRUE";

            return (SettingsData.ToolShopDataSet.LayerLibraryRow[])this.dataSet.LayerLibrary.Select(filterString, this.sortString);
        }

        public SettingsData.ToolShopDataSet.LayerLibraryRow DataSetFind(string layername, string material, double thickness) {
            SettingsData.ToolShopDataSet.LayerLibraryRow[] rows = null;
            // With layer cut, material mdf and thickness 3, the filter is LAYER = 'CUT' AND
            // MATERIAL = 'MDF' AND (THICKNESS = 3 OR THICKNESS = 3). OLD is not part of it, and
            // the first row in sort order is returned.
            string filterString = "LAYER = '" + layername.ToUpper().Replace("'", "''") + "' AND MATERIAL = '" +
                material.ToUpper().Replace("'", "''") + "' AND (THICKNESS = " + thickness.ToString() +
                " OR THICKNESS = " + thickness.ToString() + ")";

            rows = (SettingsData.ToolShopDataSet.LayerLibraryRow[])this.dataSet.LayerLibrary.Select(filterString, this.sortString);

            if (0 < rows.Length) {
                return rows[0];
            }

            return null;
        }

        public SettingsData.ToolShopDataSet.LayerLibraryRow[] DataSetFindByLayer(string layername) {
            // Returns every non-OLD row for the layer, sorted by sortString; the result is empty
            // when there is none.
            string filterString = "LAYER = '" + layername.ToUpper().Replace("'", "''") + "' AND OLD = FALSE";

            return (SettingsData.ToolShopDataSet.LayerLibraryRow[])this.dataSet.LayerLibrary.Select(filterString, this.sortString);
        }

        public SettingsData.ToolShopDataSet.LayerLibraryRow[] DataSetFindByLayerInJob(string layername) {
            // Like DataSetFindByLayer, but also requires CURRENTJOB to be true.
            string filterString = "LAYER = '" + layername.ToUpper().Replace("'", "''") + "' AND OLD = FALSE AND CURRENTJOB = TRUE";

            return (SettingsData.ToolShopDataSet.LayerLibraryRow[])this.dataSet.LayerLibrary.Select(filterString, this.sortString);
        }

        /// <summary>
        /// Picks the best non-OLD row for the layer and stops early on an exact material and
        /// thickness match. For example, with target MDF at 6 and rows ACRYLIC 3, MDF 3 and MDF 6,
        /// ACRYLIC 3 is taken first and then replaced by MDF 3 because its material matches. MDF 6
        /// then replaces it and ends the loop because its thickness also matches. No rows gives
        /// null, with isExactMatch false.
        /// </summary>
        public SettingsData.ToolShopDataSet.LayerLibraryRow DataSetFindMostAppropriateRow(string layerName, string materialName, double materialThickness, out bool isExactMatch) {
            isExactMatch = false;
            SettingsData.ToolShopDataSet.LayerLibraryRow[] rows = DataSetFindByLayer(layerName);
            SettingsData.ToolShopDataSet.LayerLibraryRow bestFit = null;

            foreach (SettingsData.ToolShopDataSet.LayerLibraryRow row in rows) {
                if (null == bestFit) {
                    // use this if we haven't assigned anything to avoid null
                    // pointers later
                    bestFit = row;

                    if (!bestFit.IsMaterialNull() &&
                        bestFit.Material == materialName &&
                        !bestFit.IsThicknessNull() &&
                        bestFit.Thickness == materialThickness)
                        break;
                }
                else {
                    // A row with an empty material replaces a best fit that also has an empty
                    // material when its thickness is better. It also replaces a best fit with a
                    // wrong material, because an empty material is preferred over a wrong one.
                    if (row.IsMaterialNull() || row.Material == string.Empty) {
                        // if bestFit's built-in material is already empty or null too
                        // then we just have to check their thickness
                        if (bestFit.IsMaterialNull() || bestFit.Material == string.Empty) {
                            // A null thickness is preferred over a set thickness that does not
                            // match, and an exact thickness always wins.
                            if (row.IsThicknessNull()) {
                                if (!bestFit.IsThicknessNull() &&
                                    bestFit.Thickness != materialThickness) {
                                    bestFit = row;
                                }
                            }
                            else if (row.Thickness == materialThickness) {
                                bestFit = row;
                            }
                        }
                        else if (bestFit.Material != materialName) {
                            // prefer the row whose material matches materialName
                            bestFit = row;
                        }
                        else {
                            // do nothing, bestFit has the best combination of material and thickness
                            continue;
                        }
                    }
                    else if (row.Material != materialName) {
                        // current material not same as materialName
                        if (!bestFit.IsMaterialNull() &&
                            bestFit.Material != string.Empty &&
                            bestFit.Material != materialName) {
                            // neither material matches, so prefer the better thickness
                            if (row.IsThicknessNull()) {
                                // When both materials are wrong, thickness decides: a null
                                // thickness beats a wrong one, and an exact thickness beats one
                                // that is null or wrong.
                                if (!bestFit.IsThicknessNull() &&
                                    bestFit.Thickness != materialThickness) {
                                    bestFit = row;
                                }
                            }
                            else if (row.Thickness == materialThickness &&
                                    (bestFit.IsThicknessNull() ||
                                    bestFit.Thickness != materialThickness)) {
                                bestFit = row;
                            }
                        }
                    }
                    else if (row.Material == materialName) {
                        // current row's material is the same as the materialName
                        if (bestFit.IsMaterialNull() || bestFit.Material != materialName) {
                            // A matching material always replaces a best fit whose material does
                            // not match, and the loop ends if the thickness also matches.
                            bestFit = row;

                            if (!bestFit.IsThicknessNull() &&
                                bestFit.Thickness == materialThickness)
                                break;
                        }
                        else if (bestFit.IsThicknessNull()) {
                            // if current row's thickness is the same as the materialThickness
                            // then we should make it the bestFit
                            if (row.IsThicknessNull() ||
                                row.Thickness != materialThickness)
                                continue;
                            // Here the best fit already matches the material but has a null
                            // thickness, so only an exact thickness replaces it.
                            bestFit = row;
                            break;
                        }
                        else if (row.IsThicknessNull()) {
                            // Reaching this branch means the best fit has the matching material
                            // and a set thickness that does not match, so a null thickness is
                            // preferred.
                            bestFit = row;
                        }
                        else if (row.Thickness == materialThickness) {
                            // if current row's thickness is the same as the materialThickness
                            // then we should make it the bestFit
                            bestFit = row;
                            break;
                        }
                    }
                }
            }

            if (null != bestFit) {
                // Material and thickness were compared case-sensitively in the loop, but this
                // check ignores case. A row with no material and a null or zero thickness counts
                // as exact for any target.
                if (bestFit.Name.ToUpper() == layerName.ToUpper()) {
                    if (bestFit.IsMaterialNull() ||
                        bestFit.Material.ToUpper() == materialName.ToUpper() ||
                        bestFit.Material == string.Empty) {
                        if (bestFit.IsThicknessNull() ||
                            bestFit.Thickness == materialThickness ||
                            0 == bestFit.Thickness) {
                            // the match is a 100% match
                            isExactMatch = true;
                        }
                    }
                }
            }

            return bestFit;
        }

        public SettingsData.ToolShopDataSet.LayerLibraryRow FindInJob(string layername, string material, double thickness) {
            SettingsData.ToolShopDataSet.LayerLibraryRow[] rows = null;
            // Matches layer, material and thickness as DataSetFind does, but also requires OLD to
            // be false; it returns the first row in sort order, or null.
            string filterString = "LAYER = '" + layername.ToUpper().Replace("'", "''") + "' AND MATERIAL = '" +
                material.ToUpper().Replace("'", "''") + "' AND (THICKNESS = " + thickness.ToString() +
                " OR THICKNESS = " + thickness.ToString() + ") AND OLD = FALSE";

            rows = (SettingsData.ToolShopDataSet.LayerLibraryRow[])this.dataSet.LayerLibrary.Select(filterString, this.sortString);

            if (0 < rows.Length) {
                return rows[0];
            }

            return null;
        }

        #region ICollection<Layer> Members

        void ICollection<Layer>.Add(Layer item) {
            // The name is stored upper-cased, and LayerAdded is reported once.
            this.DataSetAdd(item);
        }

        public void Clear() {
            // Clears through the binding source's list rather than through the table itself.
            this.bindingSource.Clear();
        }

        public bool Contains(Layer item) {
            // Matches through DataSetFind, so OLD rows count; a null name or material throws.
            SettingsData.ToolShopDataSet.LayerLibraryRow found = this.DataSetFind(item.Name, item.Material, item.Thickness);
            if (null != found) {
                return true;
            }
            return false;
        }

        public void CopyTo(Layer[] array, int arrayIndex) {
            // Uses the IEnumerable<Layer> enumerator, which skips rows with any DBNull column, so
            // fewer than Count items may be written; there is no bounds check beyond the array's
            // own.
            foreach (Layer l in (IEnumerable<Layer>)this) {
                array.SetValue(l, arrayIndex++);
            }
        }

        public bool IsReadOnly {
            get { return false; }
        }

        /// <summary>
        /// Removes only the first row found; bound grids update through the view.
        /// </summary>
        public bool Remove(Layer item) {
            SettingsData.ToolShopDataSet.LayerLibraryRow found = this.DataSetFind(item.Name, item.Material, item.Thickness);
            if (null != found) {
                // Delete removes a row still in the Added state outright and marks any other row
                // as Deleted until AcceptChanges; the matched row may be an OLD one.
                found.Delete();
                return true;
            }
            return false;
        }
        #endregion

        #region IEnumerable<Layer> Members
        IEnumerator<Layer> IEnumerable<Layer>.GetEnumerator() {
            // Reading AllLayersDataView clears its filter, and ToTable copies the ten listed
            // columns in the view's sort order, keeping duplicate rows.
            DataTable layers =
                this.AllLayersDataView.ToTable(false,
                new string[]{
                    "NAME",
                    "LAYER_TYPE",
                    "LOCKED",
                    "VISIBLE",
                    "IMPORT",
                    "HIERARCHY",
                    "INVERT_SHAPES",
                    "TEMPLATEFILEPATH",
                    "MATERIAL",
                    "THICKNESS"
                });
            foreach (DataRow row in layers.Rows) {
                if (null != row) {
                    // A row with DBNull in any of the ten columns is skipped rather than
                    // converted.
                    if (row[0].GetType() != typeof(System.DBNull) &&
                        row[1].GetType() != typeof(System.DBNull) &&
                        row[2].GetType() != typeof(System.DBNull) &&
                        row[3].GetType() != typeof(System.DBNull) &&
                        row[4].GetType() != typeof(System.DBNull) &&
                        row[5].GetType() != typeof(System.DBNull) &&
                        row[6].GetType() != typeof(System.DBNull) &&
                        row[7].GetType() != typeof(System.DBNull) &&
                        row[8].GetType() != typeof(System.DBNull) &&
                        row[9].GetType() != typeof(System.DBNull)) {
                        // LOCKED is at index 2 and VISIBLE at index 3, so row[3] is passed before
                        // row[2] to keep Visible ahead of Locked.
                        yield return new Layer(
                            row[0].ToString(),
                            (LayerType)row[1],
                            (bool)row[3],
                            (bool)row[2],
                            (bool)row[4],
                            (bool)row[5],
                            (bool)row[6],
                            row[7].ToString(),
                            row[8].ToString(),
                            (double)row[9]);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Carries the affected layer name, which is null when a handler could not read it or was
        /// called without row data.
        /// </summary>
        public class LayersChangedEventArgs : EventArgs {
            private string layerAffected;

            public LayersChangedEventArgs(string layerAffected) {
                this.layerAffected = layerAffected;
            }

            public string LayerAffected {
                get { return layerAffected; }
            }
        }

        public delegate void LayersChangedEventHandler(object sender, LayersChangedEventArgs e);
    }
}
