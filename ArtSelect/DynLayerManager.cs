/*
 * A dialog for viewing and editing layer settings in a grid bound through gmlmboxLayerManager. The
 * constructor picks one of three modes from Globals.IsATPLoaded and showImportOnly. With ATP
 * loaded and import-only set, rows are copies of _Database.LayersImported held in _LayersList.
 * With ATP loaded for editing, rows come from the layers library's binding source. Without ATP,
 * rows are copies of _Database.LayerSet held in _DefaultLayerList. dynLayerManager_Load fills the
 * material, thickness and template choice lists, then EnableOrDisableControlsToolbar binds the
 * grid and sets button states; that method runs again after a tab change, a merge toggle or an
 * external command. Grid handlers write checkbox edits straight into the library and LayerSet and
 * validate new or renamed rows. Exit commits through SaveChanges, while Cancel restores from the
 * library or from the _currentLayers snapshot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ArtDataSet;
using System.Drawing.Printing;
using System.Reflection;
using CaldaRen;
using System.IO;
using SettingsData;
using ArtMessageBox;
using ArtControlLibrary;

namespace ArtSelect
{
    public partial class DynLayerManager : Form
    {
        #region Variables

        /// <summary>
        /// refrence to FormSelect
        /// </summary>
        private FormSelect _Parent = null;

        /// <summary>
        /// refrence to dataset
        /// </summary>
        private ArtTSDataBase _Database;

        /// <summary>
        /// Copy of the current layers so we can cancel the dialog
        /// </summary>
        private Dictionary<string, Layer> _currentLayers = new Dictionary<string, Layer>();

        /// <summary>
        /// Layers that need to be deleted
        /// </summary>
        private List<string> _LayersToDelete = new List<string>();

        /// <summary>
        /// Starts true and is overwritten with the constructor's showImportOnly argument. When
        /// true, the tabPageATP view is used, the New and Remove buttons stay disabled, and
        /// dataGridView_RowValidating skips all of its checks.
        /// </summary>
        private bool _IsImportOnly = true;

        /// <summary>
        /// Backing list for the tabPageATP grid. EnableOrDisableControlsToolbar refills it with
        /// copies of every layer in LayersImported. SaveChanges, cmExecute_Click,
        /// cbAllJobsDef_CheckedChanged and import mode 2 read the edited copies back from it.
        /// </summary>
        private SortableSearchableList<Layer> _LayersList = new SortableSearchableList<Layer>();
        /// <summary>
        /// Backing list for the grid when ATP is not loaded, holding one copy per LayerSet entry.
        /// SaveChanges tells a rename from an unchanged layer by comparing each item's Name with
        /// its OriginalName.
        /// </summary>
        private SortableSearchableList<Layer> _DefaultLayerList = new SortableSearchableList<Layer>();
        /// <summary>
        /// Full list of template choices. It is bound through gmlmboxTempMap to the template combo
        /// column and is searched by name wherever a template has to be found.
        /// </summary>
        private SortableSearchableList<TemplateMapItemWithStyle> _MachinePathTemplateList = new SortableSearchableList<TemplateMapItemWithStyle>();
        /// <summary>
        /// Holds the same item instances as _MachinePathTemplateList but is bound through
        /// bsTemplateMap. This lets cbo_ToolingColumnCombo filter the dropdown without changing the
        /// main list.
        /// </summary>
        private SortableSearchableList<TemplateMapItemWithStyle> _MachinePathTemplateFilterList = new SortableSearchableList<TemplateMapItemWithStyle>();

        /// <summary>
        /// Built in the constructor from the grid's default cell font and colour. Each selectable
        /// template entry gets its own ItemCustomStyle copied from this one.
        /// </summary>
        private ItemCustomStyle _defaultItemCustomStyle = null;
        /// <summary>
        /// Same as the default style but bold. Category header entries in the template lists copy
        /// it.
        /// </summary>
        private ItemCustomStyle _sectionHeaderCustomStyle = null;

        /// <summary>
        /// Scratch item shared with gmlmboxTempMap_AddingNew. That handler copies whatever
        /// _sectionNone holds into the new list entry, so each caller sets it immediately before
        /// calling AddNew on a template binding source. After LoadTemplateMapLibrary it holds the
        /// last entry built.
        /// </summary>
        private TemplateMapItemWithStyle _sectionNone = new TemplateMapItemWithStyle();
        /// <summary>
        /// Scratch layer read by addModifyItem_AddingNew, which copies it and then sets it to null.
        /// Every loop that adds rows therefore assigns it just before each AddNew; an AddNew with
        /// nothing assigned produces a blank Layer.
        /// </summary>
        private Layer _newlayeritem = new Layer();

        /// <summary>
        /// The template list from the last rebuild. LoadTemplateMapLibrary compares its count with
        /// a fresh load to decide whether to rebuild, and FindByName searches it when working out
        /// cell error text.
        /// </summary>
        private List<TemplateMapItem> _machinePathTemplates = new List<TemplateMapItem>();

        /// <summary>
        /// Choices for the Material combo column. LoadMaterialLibrary puts "UNDEF" first, followed
        /// by the library's distinct names. The library-tab load adds any material found on a row,
        /// and the list is then sorted.
        /// </summary>
        private List<MaterialItem> _listMaterialItems = new List<MaterialItem>();
        /// <summary>
        /// Material library table filled by MaterialLibrary.DatasetFill.
        /// dataGridView_EditingControlShowing uses it again to list only the thicknesses that
        /// belong to the row's material.
        /// </summary>
        private ToolShopDataSet.MaterialLibraryDataTable _listMachineMaterials = new ToolShopDataSet.MaterialLibraryDataTable();
        /// <summary>
        /// Choices for the Thickness combo column. It starts with 0, which the formatting and
        /// messages show as UNDEF, followed by the library's thicknesses in ascending order.
        /// </summary>
        private List<ThicknessItem> _listThicknessItems = new List<ThicknessItem>();
        /// <summary>
        /// Rebuilt each time a thickness cell opens for editing. It holds 0 plus the thicknesses
        /// for that row's material and becomes the editing combo's data source.
        /// </summary>
        private List<ThicknessItem> _filterListThicknessItems = new List<ThicknessItem>();

        /// <summary>
        /// Read once when the form is created. Changing Globals.IsATPLoaded afterwards has no
        /// effect on an open dialog.
        /// </summary>
        private bool _isATPLoaded = SettingsData.Globals.IsATPLoaded;
        /// <summary>
        /// Whether imported layers are merged into the default layer. The constructor loads it from
        /// Globals, cbBindJob toggles it, and cmExit_Click writes it back in import-only mode.
        /// EnableOrDisableControlsToolbar uses it to add or remove the merged rows, and the
        /// formatting and painting handlers use it to bold or grey out rows.
        /// </summary>
        private bool _mergeToDefaultLayer;
        /// <summary>
        /// Name of the default layer. It is replaced by Globals.DefaultLayer when ATP is loaded.
        /// CellFormatting compares it with the upper-cased row name.
        /// </summary>
        private string _defaultLayer = "DEFAULT";
        /// <summary>
        /// Name carried by the merged rows. With Globals.DefaultLayer "BASE" it becomes
        /// "MERGED-BASE"; CellFormatting displays such a row as "BASE (Merged From)", and
        /// SaveChanges renames it back to "BASE".
        /// </summary>
        private string _mergedDefaultLayer = "MERGED-DEFAULT";

        /// <summary>
        /// Merged default layers taken out of the imported layers
        /// </summary>
        private List<Layer> _removedMergedLayers = new List<Layer>();

        /// <summary>
        /// Machined material and thickness pairs from Globals.GetMaterials. They decide whether a
        /// library row counts as part of the current job and whether a new layer's material and
        /// thickness are acceptable.
        /// </summary>
        private List<Material> _machinedMaterials = new List<Material>();

        /// <summary>
        /// Gets/Sets whether the LayerName should be made read-only.
        /// </summary>
        public bool LayerReadOnly
        {
            // Reads the column-level ReadOnly flag of the name column. A cell-level ReadOnly set
            // by dataGridView_CellClick is separate from this flag.
            get { return this.DataGridView_Dock_Style_Layer.Columns["dgvColLayerName"].ReadOnly; }
            set
            {
                // Writes only when the value changes, so repeated sets from the many handlers
                // leave the column untouched.
                if (value != this.DataGridView_Dock_Style_Layer.Columns["dgvColLayerName"].ReadOnly)
                {
                    this.DataGridView_Dock_Style_Layer.Columns["dgvColLayerName"].ReadOnly = value;
                }
            }
        }

        /// <summary>
        /// Set by exButNew_Click while a new row is being entered. It widens row validation and
        /// name editing, and dataGridView_RowValidated clears it.
        /// </summary>
        private bool _inAddOrEdit = false;
        /// <summary>
        /// Set by exButMakeCurrent_Click while the current row's name is being edited in place.
        /// dataGridView_CellLeave clears it.
        /// </summary>
        private bool _inRemove = false;
        /// <summary>
        /// True when LayersImported has a layer whose name differs from the default layer (compared
        /// in upper case). Only together with _mergeToDefaultLayer does it switch on the merged
        /// bold and grey display.
        /// </summary>
        private bool _layerExists = false;

        #endregion

        #region constructors & destructors

        /// <summary>
        /// Stores the parent form and database, builds the designer controls, then removes tab
        /// pages to match the mode, so later code can tell the mode by which tab is selected.
        /// </summary>
        public DynLayerManager(FormSelect parent, ArtTSDataBase dataset, bool showImportOnly)
        {
            _Parent = parent;
            _Database = dataset;

            // _IsImportOnly still holds its initial value true here because showImportOnly is
            // stored only further down. As a result the merge settings are read from Globals
            // whenever ATP is loaded.
            if (_isATPLoaded)
            {
                if (_IsImportOnly)
                {
                    _mergeToDefaultLayer = SettingsData.Globals.MergeToDefaultLayer;
                    _defaultLayer = SettingsData.Globals.DefaultLayer;
                    _mergedDefaultLayer = "MERGED-" + SettingsData.Globals.DefaultLayer;
                }
            }

            // Runs after the merge fields are set and before any line that touches a control,
            // because the controls exist only once this returns.
            this.InitializeComponent();

            // Overrides the designer's header border with the style chosen from the system message
            // box font.
            this.DataGridView_Dock_Style_Layer.ColumnHeadersBorderStyle = GetDataGridViewHeaderBorderStyle();

            // Column auto-sizing is repeated here and row auto-sizing is switched off, so row
            // heights stay fixed once the grid is bound.
            this.DataGridView_Dock_Style_Layer.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.DataGridView_Dock_Style_Layer.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;

            _IsImportOnly = showImportOnly;

            // Both styles take the grid's font after InitializeComponent. The header style wraps
            // the same font in a new bold Font.
            _defaultItemCustomStyle = new ItemCustomStyle(DataGridView_Dock_Style_Layer.DefaultCellStyle.Font, DataGridView_Dock_Style_Layer.DefaultCellStyle.ForeColor);
            _sectionHeaderCustomStyle = new ItemCustomStyle(new Font(DataGridView_Dock_Style_Layer.DefaultCellStyle.Font, FontStyle.Bold), DataGridView_Dock_Style_Layer.DefaultCellStyle.ForeColor);

            // ATP with import-only leaves only tabPageATP. ATP for editing leaves the job and
            // library tabs. Without ATP only the job tab remains. Each Contains check makes the
            // Remove or Add a no-op when the page is already in the wanted state.
            if (_isATPLoaded)
            {
                if (_IsImportOnly)
                {
                    if (ctMgrNon.TabPages.Contains(tpMgrLayer))
                    {
                        ctMgrNon.TabPages.Remove(tpMgrLayer);
                    }

                    if (ctMgrNon.TabPages.Contains(tpMgrJob))
                    {
                        ctMgrNon.TabPages.Remove(tpMgrJob);
                    }
                }
                else
                {
                    if (ctMgrNon.TabPages.Contains(tabPageATP))
                    {
                        ctMgrNon.TabPages.Remove(tabPageATP);
                    }

                    if (!ctMgrNon.TabPages.Contains(tpMgrJob))
                    {
                        ctMgrNon.TabPages.Add(tpMgrJob);
                    }

                    if (!ctMgrNon.TabPages.Contains(tpMgrLayer))
                    {
                        ctMgrNon.TabPages.Add(tpMgrLayer);
                    }

                    // The snapshot is taken only in the editing modes. The ATP branch of
                    // cmCancel_Click restores from the library instead of from this snapshot.
                    this.CopyCurrentLayersDictionary(_Database.LayerSet);
                }
            }
            else
            {
                if (ctMgrNon.TabPages.Contains(tpMgrLayer))
                {
                    ctMgrNon.TabPages.Remove(tpMgrLayer);
                }

                if (ctMgrNon.TabPages.Contains(tabPageATP))
                {
                    ctMgrNon.TabPages.Remove(tabPageATP);
                }

                if (!ctMgrNon.TabPages.Contains(tpMgrJob))
                {
                    ctMgrNon.TabPages.Add(tpMgrJob);
                }

                // Without ATP, cmCancel_Click restores LayerSet from this snapshot, so it must be
                // taken before the grid can change anything.
                this.CopyCurrentLayersDictionary(_Database.LayerSet);
            }
        }

        #endregion

        #region private Methods

        /// <summary>
        /// Used to support both Win 7 and Win XP.  Since XP supports only raised borders, this function
        /// introduces some backward compatabilities.
        /// </summary>
        /// <returns></returns>
        private static DataGridViewHeaderBorderStyle GetDataGridViewHeaderBorderStyle()
        {
            // Raised headers are returned for every system message box font except this one, which
            // gets none.
            if (SystemFonts.MessageBoxFont.Name == "MS UI Gothic")
            {
                return DataGridViewHeaderBorderStyle.None;
            }
            else
            {
                return DataGridViewHeaderBorderStyle.Raised;
            }
        }

        /// <summary>
        /// Rebuilds both choice lists from scratch on every call. Materials and thicknesses that
        /// the library-tab load added from rows are therefore dropped until the next full reload.
        /// </summary>
        private void LoadMaterialLibrary()
        {
            MaterialLibrary.DatasetFill(_listMachineMaterials);
            _listMaterialItems = new List<MaterialItem>();
            // "UNDEF" matches the material column's DataSourceNullValue and the value that empty
            // library materials are rewritten to, so it is always a valid choice.
            _listMaterialItems.Add(new MaterialItem("UNDEF"));
            _listThicknessItems = new List<ThicknessItem>();
            // Thickness 0 stands for an undefined thickness throughout the form. For example,
            // messages print it as "UNDEF" and the in-job tests treat it as a wildcard.
            _listThicknessItems.Add(new ThicknessItem(0));

            // With an empty material library, both lists keep only their sentinel entries.
            if (_listMachineMaterials.Count > 0)
            {
                // Distinct names are sorted before they are appended, so only the "UNDEF" entry
                // sits ahead of the alphabetical run.
                List<string> listMaterialNames = MaterialLibrary.DatasetDistinctMaterials(_listMachineMaterials);
                listMaterialNames.Sort();
                // text & value are the same
                foreach (string item in listMaterialNames)
                {
                    _listMaterialItems.Add(new MaterialItem(item));
                }

                // null is passed as the material, the same argument EditingControlShowing uses for
                // "UNDEF", so this collects thicknesses without restricting them to one material.
                List<double> listMaterialThickness = MaterialLibrary.DatasetGetMaterialThicknesses(_listMachineMaterials, null);
                listMaterialThickness.Sort();

                foreach (double item in listMaterialThickness)
                {
                    _listThicknessItems.Add(new ThicknessItem(item));
                }
            }
        }

        /// <summary>
        /// Binds both template sources to their lists on every call, but rebuilds the lists only
        /// when the master template count differs from the last load. For example, 12 templates
        /// before and 12 after leaves the lists untouched even if names changed. If the very first
        /// load finds 0 templates, the lists stay empty with no fixed entries.
        /// </summary>
        private void LoadTemplateMapLibrary()
        {
            this.gmlmboxTempMap.DataSource = this._MachinePathTemplateList;
            this.bsTemplateMap.DataSource = this._MachinePathTemplateFilterList;
            // Loaded fresh on every call; the result is used only when the count comparison below
            // asks for a rebuild.
            IList<TemplateMapItem> templateMap = AllTemplates.LoadMasterTemplates().GetMachiningTemplates();

            bool reload = templateMap.Count != _machinePathTemplates.Count;

            if (reload)
            {
                // Set on both lists for the whole rebuild and cleared at the end, so the Clear and
                // the long run of Add calls count as one bulk load.
                this._MachinePathTemplateList.MassLoading = true;
                this._MachinePathTemplateFilterList.MassLoading = true;
                this._MachinePathTemplateList.Clear();
                this._MachinePathTemplateFilterList.Clear();
                // The cast needs the returned IList to be a List, otherwise it throws
                // InvalidCastException.
                _machinePathTemplates = (List<TemplateMapItem>)templateMap;

                // Every rebuild starts with the same three entries: the none value, an upper-case
                // bold header for unknown templates, and an entry for the empty category.
                _sectionNone = new TemplateMapItemWithStyle(null, TemplateCategories.NoneValueDescription, string.Empty, TemplateCategoryDisplay.NoneCategory, null);
                this._MachinePathTemplateList.Add(_sectionNone);
                this._MachinePathTemplateFilterList.Add(_sectionNone);

                _sectionNone = new TemplateMapItemWithStyle(null, TemplateCategories.UnknownValueDescription.ToUpper(), string.Empty, TemplateCategoryDisplay.DefaultCategory1000, new ItemCustomStyle(_sectionHeaderCustomStyle));
                this._MachinePathTemplateList.Add(_sectionNone);
                this._MachinePathTemplateFilterList.Add(_sectionNone);

                _sectionNone = new TemplateMapItemWithStyle(null, Enum<TemplateCategoryDisplay>.Description(TemplateCategoryDisplay.EmptyCategory1002), string.Empty, TemplateCategoryDisplay.EmptyCategory1002, new ItemCustomStyle(_defaultItemCustomStyle));
                this._MachinePathTemplateList.Add(_sectionNone);
                this._MachinePathTemplateFilterList.Add(_sectionNone);

                // Each item goes into both lists as the same instance. A template item becomes one
                // selectable entry. Any other item counts as a category and expands into four
                // entries: a bold upper-case header followed by the new, default and empty entries
                // derived from it by TemplateCategories.
                for (int ctr = 0; ctr < _machinePathTemplates.Count; ctr++)
                {
                    TemplateMapItem item = _machinePathTemplates[ctr];

                    // Template entries keep the item itself, its categorised name and its
                    // category, so later lookups by Name find them.
                    if (TemplateCategories.IsTemplateItem(item))
                    {
                        _sectionNone = new TemplateMapItemWithStyle(item, item.Name, item.CategorizedName, item.Category, new ItemCustomStyle(_defaultItemCustomStyle));
                        this._MachinePathTemplateList.Add(_sectionNone);
                        this._MachinePathTemplateFilterList.Add(_sectionNone);
                    }
                    else
                    {
                        // Category entries carry no template, only a display category and its
                        // description. This is how later code tells them apart from real
                        // templates.
                        TemplateCategoryDisplay newCategory = TemplateCategories.GetDisplayCategoryFromCategory(item.Category);

                        _sectionNone = new TemplateMapItemWithStyle(null, Enum<TemplateCategoryDisplay>.Description(newCategory).ToUpper(), string.Empty, newCategory, new ItemCustomStyle(_sectionHeaderCustomStyle));
                        this._MachinePathTemplateList.Add(_sectionNone);
                        this._MachinePathTemplateFilterList.Add(_sectionNone);

                        // The new entry is the one that cbo_ToolingColumnComboupdate answers by
                        // launching template creation.
                        newCategory = TemplateCategories.GetNewCategoryFromCategory(item.Category);
                        _sectionNone = new TemplateMapItemWithStyle(null, Enum<TemplateCategoryDisplay>.Description(newCategory), string.Empty, newCategory, new ItemCustomStyle(_defaultItemCustomStyle));
                        this._MachinePathTemplateList.Add(_sectionNone);
                        this._MachinePathTemplateFilterList.Add(_sectionNone);

                        newCategory = TemplateCategories.GetDefaultCategoryFromCategory(item.Category);
                        _sectionNone = new TemplateMapItemWithStyle(null, Enum<TemplateCategoryDisplay>.Description(newCategory), string.Empty, newCategory, new ItemCustomStyle(_defaultItemCustomStyle));
                        this._MachinePathTemplateList.Add(_sectionNone);
                        this._MachinePathTemplateFilterList.Add(_sectionNone);

                        newCategory = TemplateCategories.GetEmptyCategoryFromCategory(item.Category);
                        _sectionNone = new TemplateMapItemWithStyle(null, Enum<TemplateCategoryDisplay>.Description(newCategory), string.Empty, newCategory, new ItemCustomStyle(_defaultItemCustomStyle));
                        this._MachinePathTemplateList.Add(_sectionNone);
                        this._MachinePathTemplateFilterList.Add(_sectionNone);
                    }
                }

                this._MachinePathTemplateList.MassLoading = false;
                this._MachinePathTemplateFilterList.MassLoading = false;
            }
        }

        /// <summary>
        /// Sets visibility and enabled state for the mode before the grid is bound. The last state
        /// depends on row count and is settled at the end of EnableOrDisableControlsToolbar.
        /// </summary>
        private void InitializeToolbarControls()
        {
            // With ATP loaded, the Show All Layers box and the import header box are shown and the
            // grid's context menu is cleared.
            if (_isATPLoaded)
            {
                cbAllLayersDef.Visible = true;
                chkIsATP.Visible = true;
                this.DataGridView_Dock_Style_Layer.ContextMenuStrip = null;

                if (_IsImportOnly)
                {
                    ctMgrNon.SelectedTab = tabPageATP;
                    exButRflush.Enabled = false;
                    exButUpdate.Enabled = false;
                    exButMakeCurrent.Enabled = false;
                    cbAllJobsDef.Enabled = true;
                    cbBindJob.Enabled = true;
                    // The handler is detached while Checked is set, so loading the saved merge
                    // flag does not run cbAllJobsDef_CheckedChanged and reload the grid during
                    // setup.
                    cbBindJob.CheckedChanged -= this.cbAllJobsDef_CheckedChanged;
                    cbBindJob.Checked = _mergeToDefaultLayer;
                    cbBindJob.CheckedChanged += this.cbAllJobsDef_CheckedChanged;
                }
                else
                {
                    ctMgrNon.SelectedTab = tpMgrJob;
                    exButRflush.Enabled = true;
                    exButUpdate.Enabled = true;
                    cbAllJobsDef.Enabled = true;
                    exButMakeCurrent.Enabled = true;
                    // In ATP editing mode the merge box is disabled and unchecked, again with its
                    // handler detached so nothing reloads.
                    cbBindJob.CheckedChanged -= this.cbAllJobsDef_CheckedChanged;
                    cbBindJob.Enabled = false;
                    cbBindJob.Checked = false;
                    cbBindJob.CheckedChanged += this.cbAllJobsDef_CheckedChanged;
                }

                butExport.Enabled = true;
                butImport.Enabled = true;
            }
            else
            {
                cbAllLayersDef.Visible = false;
                chkIsATP.Visible = false;
                this.DataGridView_Dock_Style_Layer.ContextMenuStrip = null;
                ctMgrNon.SelectedTab = tpMgrJob;
                // Without ATP, the merge box, Export and Import are all switched off; the handler
                // is detached around the change for the same reason.
                cbBindJob.CheckedChanged -= this.cbAllJobsDef_CheckedChanged;
                cbBindJob.Enabled = false;
                cbBindJob.Checked = false;
                cbBindJob.CheckedChanged += this.cbAllJobsDef_CheckedChanged;
                butExport.Enabled = false;
                butImport.Enabled = false;
            }
        }

        /// <summary>
        /// Values written to the data source when a cell is cleared. Each matches the sentinel used
        /// elsewhere: "UNDEF" for material, 0 for thickness, "Set ToolPathing" for template, and
        /// false for the flags.
        /// </summary>
        private void SetColumnNullValues()
        {
            this.DataGridView_Dock_Style_Layer.AllowUserToOrderColumns = false;
            this.DataGridView_Dock_Style_Layer.Columns["dgvColLayerName"].DefaultCellStyle.DataSourceNullValue = string.Empty;
            this.DataGridView_Dock_Style_Layer.Columns["dgvColVisible"].DefaultCellStyle.DataSourceNullValue = false;
            this.DataGridView_Dock_Style_Layer.Columns["dgvColLocked"].DefaultCellStyle.DataSourceNullValue = false;
            this.DataGridView_Dock_Style_Layer.Columns["dgvColImport"].DefaultCellStyle.DataSourceNullValue = false;
            this.DataGridView_Dock_Style_Layer.Columns["dgvColHierarchy"].DefaultCellStyle.DataSourceNullValue = false;
            this.DataGridView_Dock_Style_Layer.Columns["dgvColInvertShape"].DefaultCellStyle.DataSourceNullValue = false;
            this.DataGridView_Dock_Style_Layer.Columns["dgvColLayerMaterial"].DefaultCellStyle.DataSourceNullValue = "UNDEF";
            this.DataGridView_Dock_Style_Layer.Columns["dgvColLayerThickness"].DefaultCellStyle.DataSourceNullValue = 0;
            // "Set ToolPathing" is the text the library load, CellValidating and
            // ColumnSelectionChanged treat as no template chosen.
            this.DataGridView_Dock_Style_Layer.Columns["dgvColTemplateMap"].DefaultCellStyle.DataSourceNullValue = "Set ToolPathing";
        }

        /// <summary>
        /// Replaces _currentLayers with a new dictionary holding one Layer built from each LayerSet
        /// entry, keyed by the same name. The entries are read from _Database.LayerSet.
        /// </summary>
        private void CopyCurrentLayersDictionary(CaldaRen.SafeDictionary<string, Layer> layerSet)
        {
            string layerName;
            Layer layer;

            // get a copy of the current layers
            _currentLayers = new Dictionary<string, Layer>();

            // A key whose value cannot be fetched at lookup is skipped rather than stored as null.
            foreach (string i in _Database.LayerSet.Keys)
            {
                layerName = i;

                if (!_Database.LayerSet.TryGetValue(layerName, out layer))
                {
                    continue;
                }

                _currentLayers.Add(layerName, new Layer(layer));
            }
        }

        /// <summary>
        /// Shared by both template binding sources. AddNew on either makes a copy of _sectionNone,
        /// so setting _sectionNone first decides what the added entry holds. With _sectionNone
        /// null, a blank entry is added.
        /// </summary>
        private void gmlmboxTempMap_AddingNew(object sender, AddingNewEventArgs e)
        {
            if (_sectionNone != null)
            {
                e.NewObject = new TemplateMapItemWithStyle(_sectionNone);
            }
            else
            {
                e.NewObject = new TemplateMapItemWithStyle();
            }
        }

        /// <summary>
        /// Creates the object for AddNew on the layer source. A library-backed source gets a
        /// library row and returns immediately; any other source gets a copy of _newlayeritem.
        /// exButNew_Click also calls this directly for library sources.
        /// </summary>
        private void addModifyItem_AddingNew(object sender, AddingNewEventArgs e)
        {
            BindingSource bindingSource = (BindingSource)sender;

            // The source's List is itself a BindingSource only when it is bound to
            // LayersLibrary.BindingSource, whose own List must be a DataView for the cast below.
            if (bindingSource.List.GetType() == typeof(BindingSource))
            {
                DataView dataView = (DataView)((BindingSource)bindingSource.List).List;

                // A non-empty RowFilter (the job tab's filter) makes NewRow get false as its first
                // argument; an unfiltered view gets true.
                if (dataView.RowFilter.Length > 0)
                {
                    e.NewObject = _Database.LayersLibrary.NewRow(false, new Layer());
                    return;
                }

                e.NewObject = _Database.LayersLibrary.NewRow(true, new Layer());
                return;
            }

            // _newlayeritem is used once and then set to null, so every caller has to set it again
            // before each AddNew.
            if (_newlayeritem != null)
            {
                e.NewObject = new Layer(_newlayeritem);
            }
            else
            {
                e.NewObject = new Layer();
            }

            _newlayeritem = null;
        }

        /// <summary>
        /// Binds the grid and sets control states for the selected tab. With reloadData true, it
        /// rebuilds the row source and the combo lists; with false (a tab change), it only
        /// reapplies flags, button texts and the binding. It ends with the shared row-count rules
        /// and a PositionCheckBox call.
        /// </summary>
        private void EnableOrDisableControlsToolbar(bool reloadData)
        {
            // Names are locked and Remove disabled at the start; the row-count checks at the end
            // enable Remove again where allowed.
            LayerReadOnly = true;
            exButMakeCurrent.Enabled = false;

            if (_isATPLoaded)
            {
                // The combo columns are rebound to the current lists so entries added since the
                // last load appear. Clearing the bsTemplateMap filter undoes any narrowing left by
                // the Show All Layers dropdown.
                if (reloadData)
                {
                    dgvColLayerMaterial.DataSource = _listMaterialItems;
                    dgvColLayerMaterial.DisplayMember = "MaterialValue";
                    dgvColLayerMaterial.ValueMember = "MaterialValue";

                    dgvColLayerThickness.DataSource = _listThicknessItems;
                    dgvColLayerThickness.DisplayMember = "ThicknessValue";
                    dgvColLayerThickness.ValueMember = "ThicknessValue";

                    this.bsTemplateMap.RemoveFilter();
                }

                // The tabPageATP view edits the _LayersList copies, not library rows, so the
                // library's grid-editing flag is switched off.
                if (ctMgrNon.SelectedTab == tabPageATP)
                {
                    this._Database.LayersLibrary.EditingViaDataGridView = false;
                    this.DataGridView_Dock_Style_Layer.GroupedView = true;

                    if (reloadData)
                    {
                        // AllowNew is switched on only so the AddNew calls below work; it is
                        // switched off again once the rows are built. Clear empties _LayersList
                        // before it is refilled.
                        this.gmlmboxLayerManager.AllowNew = true;
                        this.gmlmboxLayerManager.DataSource = this._LayersList;
                        BindingList<Layer> _ATPlist = (BindingList<Layer>)gmlmboxLayerManager.List;
                        BindingList<TemplateMapItemWithStyle> tempListMap = (BindingList<TemplateMapItemWithStyle>)(this.gmlmboxTempMap.List);
                        BindingList<TemplateMapItemWithStyle> tempListMapFilter = (BindingList<TemplateMapItemWithStyle>)(this.bsTemplateMap.List);
                        _ATPlist.AllowEdit = true;
                        _ATPlist.AllowRemove = false;
                        this.gmlmboxLayerManager.Clear();

                        // Before copying, the merged rows are put back into or taken out of
                        // LayersImported to match the merge flag, so the grid follows the
                        // checkbox.
                        if (_mergeToDefaultLayer)
                        {
                            AddMergedDefaultLayers();
                        }
                        else
                        {
                            DeleteMergedDefaultLayers();
                        }

                        // Each imported layer becomes a new Layer copy in the order of
                        // LayersImported. Edits in the grid therefore change only the copies until
                        // SaveChanges or UpdateCurrentLayerList pushes them back.
                        foreach (Layer tmpLayer in _Database.LayersImported)
                        {
                            _newlayeritem = new Layer(tmpLayer.Name, tmpLayer.LayerType, tmpLayer.Visible,
                            tmpLayer.Locked, tmpLayer.Import, tmpLayer.Hierarchy, tmpLayer.InvertShapes, tmpLayer.ToolpathingTemplate,
                            tmpLayer.Material, tmpLayer.Thickness);

                            // AddNew asks addModifyItem_AddingNew for a copy of _newlayeritem, and
                            // EndNew at that item's index commits it to the list.
                            _ATPlist.EndNew(_ATPlist.IndexOf((Layer)gmlmboxLayerManager.AddNew()));

                            if (tmpLayer.ToolpathingTemplate == null)
                            {
                                continue;
                            }

                            // A template name that is not among the choices gets an entry under
                            // TemplateCategory, appended to both lists, so the combo can show the
                            // stored value. The description is the category name, a backslash,
                            // then the template name.
                            if (this.gmlmboxTempMap.Find("Name", tmpLayer.ToolpathingTemplate) == -1)
                            {
                                TemplateCategoryDisplay categoryName = TemplateCategoryDisplay.TemplateCategory;
                                string description = AllTemplates.CategoryName(categoryName) + "\\" + tmpLayer.ToolpathingTemplate;

                                _sectionNone = new TemplateMapItemWithStyle(null, tmpLayer.ToolpathingTemplate, description, categoryName, new ItemCustomStyle(this.Font, Color.Black));

                                tempListMap.EndNew(tempListMap.IndexOf((TemplateMapItemWithStyle)gmlmboxTempMap.AddNew()));
                                tempListMapFilter.EndNew(tempListMapFilter.IndexOf((TemplateMapItemWithStyle)bsTemplateMap.AddNew()));
                            }
                        }
                        // Rows can no longer be added to _LayersList from the grid.
                        this.gmlmboxLayerManager.AllowNew = false;
                    }

                    // The grid shows no new-row line on this tab, so users cannot add layers here.
                    this.DataGridView_Dock_Style_Layer.AllowUserToAddRows = false;
                }
                else if (ctMgrNon.SelectedTab == tpMgrLayer || ctMgrNon.SelectedTab == tpMgrJob)
                {
                    // The job and library tabs edit library rows directly through the grid. The
                    // job filter starts off here and is switched on again below when the job tab
                    // is selected.
                    this._Database.LayersLibrary.EditingViaDataGridView = true;
                    this.DataGridView_Dock_Style_Layer.GroupedView = true;
                    this._Database.LayersLibrary.BindingSourceJobFilter = false;

                    if (reloadData)
                    {
                        // The layer source wraps the library's BindingSource. From here on,
                        // addModifyItem_AddingNew and the grid's DataRowView checks take their
                        // library-row paths.
                        this.gmlmboxLayerManager.DataSource = this._Database.LayersLibrary.BindingSource;
                        BindingList<TemplateMapItemWithStyle> tempListMap = (BindingList<TemplateMapItemWithStyle>)(this.gmlmboxTempMap.List);
                        BindingList<TemplateMapItemWithStyle> tempListMapFilter = (BindingList<TemplateMapItemWithStyle>)(this.bsTemplateMap.List);

                        this._Database.LayersLibrary.BindingSourceAllowEdit = true;

                        // Every library row is visited; null asks DataSetGetRows for no filtering.
                        ToolShopDataSet.LayerLibraryRow[] layersLibraryRows = _Database.LayersLibrary.DataSetGetRows(null);

                        for (int rowIndex = 0; rowIndex < layersLibraryRows.Length; rowIndex++)
                        {
                            ToolShopDataSet.LayerLibraryRow row = layersLibraryRows[rowIndex];
                            bool inJob = false;

                            // An empty or null material is normalised to "UNDEF" so it matches the
                            // combo's first choice. Because this is a write to the row, the change
                            // is part of what DataSetAcceptChanges in the Load handler later makes
                            // the baseline.
                            if (row.Material == null || (row.Material != null && row.Material == string.Empty))
                            {
                                row.Material = "UNDEF";
                            }

                            // CurrentJob is worked out only for rows whose name has no other row
                            // in the job; a row that fails _InLayerImportOut stays out of the job.
                            if (this._InLayerImportOut(row) == false)
                            {
                                // Four tests, tried in turn, need the name to pass
                                // LayerSet.ContainsKeyInCapital and need a machined material that
                                // matches. Example: a row named CUT with STEEL and thickness 0
                                // fails the exact test against a machined STEEL of 3, then passes
                                // the test where the row's thickness is 0.
                                inJob = this._Database.LayerSet.ContainsKeyInCapital(row.Name) && _machinedMaterials.Exists(m => m.Name == row.Material && m.Thickness == row.Thickness);

                                if (!inJob)
                                {
                                    inJob = this._Database.LayerSet.ContainsKeyInCapital(row.Name) && _machinedMaterials.Exists(m => m.Name == row.Material && row.Thickness == 0);

                                    if (!inJob)
                                    {
                                        // A row with material "UNDEF" counts when any machined
                                        // material has its thickness. The last test accepts an
                                        // "UNDEF" row with thickness 0 whenever the machined list
                                        // is non-empty.
                                        inJob = this._Database.LayerSet.ContainsKeyInCapital(row.Name) && _machinedMaterials.Exists(m => row.Material == "UNDEF" && m.Thickness == row.Thickness);
                                    }

                                    if (!inJob)
                                    {
                                        inJob = this._Database.LayerSet.ContainsKeyInCapital(row.Name) && _machinedMaterials.Exists(m => row.Material == "UNDEF" && row.Thickness == 0);
                                    }
                                }
                            }

                            // CurrentJob is written only when it differs from the computed value,
                            // so rows whose state already matches are left unchanged.
                            if (row.CurrentJob != inJob)
                            {
                                row.CurrentJob = inJob;
                            }

                            // Values found on rows are added to the combo choices so every stored
                            // material and thickness can be shown; both lists are sorted after the
                            // loop.
                            if (!_listMaterialItems.Exists(m => m.MaterialValue == row.Material))
                            {
                                _listMaterialItems.Add(new MaterialItem(row.Material));
                            }

                            if (!_listThicknessItems.Exists(m => m.ThicknessValue == row.Thickness))
                            {
                                _listThicknessItems.Add(new ThicknessItem(row.Thickness));
                            }

                            // A null or empty template is stored as "Set ToolPathing". A row that
                            // already holds that text is not rewritten.
                            if (row.ToolpathingTemplate == null || (row.ToolpathingTemplate != null && (row.ToolpathingTemplate == string.Empty || row.ToolpathingTemplate == "Set ToolPathing")))
                            {
                                if (row.ToolpathingTemplate != "Set ToolPathing")
                                {
                                    row.ToolpathingTemplate = "Set ToolPathing";
                                }
                            }
                            else if (this.gmlmboxTempMap.Find("Name", row.ToolpathingTemplate) == -1)
                            {
                                // Any other template name missing from the choices is appended to
                                // both lists as a TemplateCategory entry, the same way as on the
                                // tabPageATP branch.
                                TemplateCategoryDisplay categoryName = TemplateCategoryDisplay.TemplateCategory;
                                string description = AllTemplates.CategoryName(categoryName) + "\\" + row.ToolpathingTemplate;

                                _sectionNone = new TemplateMapItemWithStyle(null, row.ToolpathingTemplate == string.Empty ? "Set ToolPathing" : row.ToolpathingTemplate, description, categoryName, new ItemCustomStyle(this.Font, Color.Black));
                                tempListMap.EndNew(tempListMap.IndexOf((TemplateMapItemWithStyle)gmlmboxTempMap.AddNew()));
                                tempListMapFilter.EndNew(tempListMapFilter.IndexOf((TemplateMapItemWithStyle)bsTemplateMap.AddNew()));
                            }
                        }

                        // Materials are ordered by string CompareTo, which is culture-aware, and
                        // thicknesses numerically, so added values land in place among the library
                        // ones.
                        _listMaterialItems.Sort(delegate(MaterialItem a, MaterialItem b)
                        {
                            return a.MaterialValue.CompareTo(b.MaterialValue);
                        });

                        _listThicknessItems.Sort(delegate(ThicknessItem a, ThicknessItem b)
                        {
                            return a.ThicknessValue.CompareTo(b.ThicknessValue);
                        });
                    }

                    // The library tab labels the buttons New and Cancel and allows remove, add and
                    // edit on the library source.
                    if (ctMgrNon.SelectedTab == tpMgrLayer)
                    {
                        exButRflush.Text = "&New";
                        exButUpdate.Text = "&Cancel";

                        this._Database.LayersLibrary.BindingSourceAllowRemove = true;
                        this._Database.LayersLibrary.BindingSourceAllowNew = true;
                        this._Database.LayersLibrary.BindingSourceAllowEdit = true;
                    }
                    // The job tab relabels the same two buttons and turns on the library's job
                    // filter. That filter is what addModifyItem_AddingNew detects through the
                    // DataView's RowFilter.
                    if (ctMgrNon.SelectedTab == tpMgrJob)
                    {
                        exButRflush.Text = "Job";
                        exButUpdate.Text = "Execute Nesting";

                        this._Database.LayersLibrary.BindingSourceJobFilter = true;
                        this._Database.LayersLibrary.BindingSourceAllowRemove = true;
                        this._Database.LayersLibrary.BindingSourceAllowNew = true;
                        this._Database.LayersLibrary.BindingSourceAllowEdit = true;
                    }

                    // Both library tabs show the new-row line, unlike the tabPageATP view.
                    this.DataGridView_Dock_Style_Layer.AllowUserToAddRows = true;
                }
            }
            else
            {
                // Without ATP, the grid edits copies of LayerSet entries and is never grouped.
                this._Database.LayersLibrary.EditingViaDataGridView = true;
                exButRflush.Text = "Job";
                exButUpdate.Text = "Execute Nesting";
                this.DataGridView_Dock_Style_Layer.GroupedView = false;

                // Only the job tab exists in this mode, so the rows are built only when it is
                // selected and a reload was asked for.
                if (ctMgrNon.SelectedTab == tpMgrJob)
                {
                    if (reloadData)
                    {
                        this.gmlmboxLayerManager.AllowNew = true;
                        this.gmlmboxLayerManager.DataSource = this._DefaultLayerList;
                        BindingList<Layer> layerList = (BindingList<Layer>)gmlmboxLayerManager.List;
                        layerList.AllowEdit = true;
                        layerList.AllowRemove = true;
                        this.gmlmboxLayerManager.Clear();

                        foreach (string layerName in _Database.LayerSet.Keys)
                        {
                            Layer layer;

                            if (_Database.LayerSet.TryGetValue(layerName, out layer))
                            {
                                // Each copy keeps the name, type, visibility and lock state but
                                // gets false flags, an empty template and material, and thickness
                                // 0. SaveChanges copies the flags and the template from these
                                // copies back into LayerSet on exit.
                                _newlayeritem = new Layer(layerName, layer.LayerType, layer.Visible, layer.Locked, false, false, false, string.Empty, string.Empty, 0);
                                layerList.EndNew(layerList.IndexOf((Layer)gmlmboxLayerManager.AddNew()));
                            }
                        }
                    }
                }

                // Material, thickness, template and the three flag columns are hidden, along with
                // the two reset buttons.
                cbAllLayersImp.Visible = false;
                cbAllJobsDef.Visible = false;
                DataGridView_Dock_Style_Layer.Columns["dgvColImport"].Visible = false;
                DataGridView_Dock_Style_Layer.Columns["dgvColHierarchy"].Visible = false;
                DataGridView_Dock_Style_Layer.Columns["dgvColInvertShape"].Visible = false;
                DataGridView_Dock_Style_Layer.Columns["dgvColLayerMaterial"].Visible = false;
                DataGridView_Dock_Style_Layer.Columns["dgvColLayerThickness"].Visible = false;
                DataGridView_Dock_Style_Layer.Columns["dgvColTemplateMap"].Visible = false;
            }

            // The sort string is handed to the bound list. In ATP mode, in-job rows are grouped by
            // the CurrentJob key before name, material and thickness.
            if (_isATPLoaded)
            {
                gmlmboxLayerManager.Sort = "CurrentJob, Name, MaterialValue, ThicknessValue";
            }
            else
            {
                gmlmboxLayerManager.Sort = "Name, Material, Thickness";
            }

            // The move to the first row is made only when there is more than one row.
            if (gmlmboxLayerManager.Count > 1)
            {
                gmlmboxLayerManager.MoveFirst();
            }

            // The grid is bound only once the binding source holds its list: Mono's grid matches
            // its columns to the list's properties when its data source is set.
            DataGridView_Dock_Style_Layer.DataSource = gmlmboxLayerManager;
            ((BindingSource)DataGridView_Dock_Style_Layer.DataSource).AllowNew = false;

            // A grid with rows enables Remove and the exButUpdate button, unless in import-only
            // mode, and enables Export, Import and the job-filter button when ATP is loaded.
            if (DataGridView_Dock_Style_Layer.Rows.Count > 0)
            {
                if (_IsImportOnly == false)
                {
                    exButMakeCurrent.Enabled = true;
                    exButUpdate.Enabled = true;
                }

                if (_isATPLoaded)
                {
                    cbAllJobsDef.Enabled = true;
                    butExport.Enabled = true;
                    butImport.Enabled = true;
                }
            }
            else
            {
                // An empty grid disables everything that acts on rows. Import stays available only
                // on the ATP library tab, where there is something to import into.
                exButUpdate.Enabled = false;
                exButMakeCurrent.Enabled = false;
                cbAllJobsDef.Enabled = false;
                butExport.Enabled = false;

                if (_isATPLoaded)
                {
                    if (_IsImportOnly == true || ctMgrNon.SelectedTab == tpMgrJob)
                    {
                        butImport.Enabled = false;
                    }
                    else
                    {
                        butImport.Enabled = true;
                    }
                }
                else
                {
                    butImport.Enabled = false;
                }
            }

            // Runs after binding so the header checkboxes line up with the freshly sized columns.
            this.PositionCheckBox();
        }

        /// <summary>
        /// Returns true when the library holds a job row with the same name but a different ID. For
        /// example, rows 4 and 7 both named CUT make this true for row 4 if row 7 is returned.
        /// </summary>
        private bool _InLayerImportOut(ToolShopDataSet.LayerLibraryRow a)
        {
            ToolShopDataSet.LayerLibraryRow[] rows = _Database.LayersLibrary.DataSetFindByLayerInJob(a.Name);
            bool returnBool = false;
            foreach (ToolShopDataSet.LayerLibraryRow rowItem in rows)
            {
                // Any single match with another ID is enough, so the loop stops at the first one.
                if (rowItem.ID != a.ID)
                {
                    returnBool = true;
                    break;
                }
            }

            return returnBool;
        }

        /// <summary>
        /// Copies the editable fields from a grid copy onto the first layer in LayersImported with
        /// the same name, material and thickness. The name is not copied. When no layer matches,
        /// nothing changes.
        /// </summary>
        private void UpdateCurrentLayerList(Layer updateme)
        {
            Predicate<Layer> p;

            p = delegate(Layer l)
            {
                // Name and material are compared in upper case and thickness exactly. A grid row
                // whose material or thickness was changed therefore no longer finds its original
                // layer.
                return l.Name.ToUpper() == updateme.Name.ToUpper()
                    && l.Material.ToUpper() == updateme.Material.ToUpper()
                    && l.Thickness == updateme.Thickness;
            };

            int index = _Database.LayersImported.FindIndex(p);

            if (index != -1)
            {
                _Database.LayersImported[index].Visible = updateme.Visible;
                _Database.LayersImported[index].Locked = updateme.Locked;
                _Database.LayersImported[index].Import = updateme.Import;
                _Database.LayersImported[index].Hierarchy = updateme.Hierarchy;
                _Database.LayersImported[index].InvertShapes = updateme.InvertShapes;
                _Database.LayersImported[index].ToolpathingTemplate = updateme.ToolpathingTemplate;
                _Database.LayersImported[index].Material = updateme.Material;
                _Database.LayersImported[index].Thickness = updateme.Thickness;
            }
        }

        /// <summary>
        /// Exact, case-sensitive name search. A null template list returns null, the same result as
        /// no match.
        /// </summary>
        private TemplateMapItem FindByName(List<TemplateMapItem> templates, string name)
        {
            TemplateMapItem found = null;

            if (templates != null)
            {
                found = templates.Find(t => t.Name == name);
            }

            return found;
        }

        /// <summary>
        /// Merged layers are collected first and removed afterwards, because removing from
        /// LayersImported inside its own foreach would throw InvalidOperationException. The match
        /// against _mergedDefaultLayer is exact and case-sensitive. Removed layers are added to
        /// the stash, which keeps earlier entries.
        /// </summary>
        private void DeleteMergedDefaultLayers()
        {
            List<Layer> removed = new List<Layer>();

            foreach (Layer layer in _Database.LayersImported)
            {
                if (layer.Name == _mergedDefaultLayer)
                {
                    removed.Add(layer);
                }
            }

            foreach (Layer layer in removed)
            {
                _Database.LayersImported.Remove(layer);

                if (!_removedMergedLayers.Contains(layer))
                {
                    _removedMergedLayers.Add(layer);
                }
            }
        }

        /// <summary>
        /// Puts each stashed merged layer back into LayersImported unless a layer with the same
        /// name, material and thickness (name and material compared in upper case) is already
        /// there. The stash is kept, so toggling the merge box reuses the same objects.
        /// </summary>
        private void AddMergedDefaultLayers()
        {
            foreach (Layer mergedLayer in _removedMergedLayers)
            {
                int index = _Database.LayersImported.FindIndex(l => l.Name.ToUpper() == mergedLayer.Name.ToUpper()
                    && l.Material.ToUpper() == mergedLayer.Material.ToUpper()
                    && l.Thickness == mergedLayer.Thickness);

                if (index == -1)
                {
                    _Database.LayersImported.Add(mergedLayer);
                }
            }
        }

        /// <summary>
        /// Attaches the three row handlers that must not run while rows are added or removed in
        /// code. It is always paired with RemoveGridViewEventHandlers, and together they keep
        /// exactly one subscription, matching the designer's.
        /// </summary>
        private void AddGridViewEventHandlers()
        {
            this.DataGridView_Dock_Style_Layer.RowValidating += new DataGridViewCellCancelEventHandler(this.dataGridView_RowValidating);
            this.DataGridView_Dock_Style_Layer.RowValidated += new DataGridViewCellEventHandler(this.dataGridView_RowValidated);
            this.DataGridView_Dock_Style_Layer.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.dataGridView_RowsRemoved);
        }

        /// <summary>
        /// Removal with a fresh delegate works because delegates compare equal on target and
        /// method. Removing when no handler is attached does nothing.
        /// </summary>
        private void RemoveGridViewEventHandlers()
        {
            this.DataGridView_Dock_Style_Layer.RowValidating -= new DataGridViewCellCancelEventHandler(this.dataGridView_RowValidating);
            this.DataGridView_Dock_Style_Layer.RowValidated -= new DataGridViewCellEventHandler(this.dataGridView_RowValidated);
            this.DataGridView_Dock_Style_Layer.RowsRemoved -= new DataGridViewRowsRemovedEventHandler(this.dataGridView_RowsRemoved);
        }

        #endregion

        #region General Form Events

        /// <summary>
        /// Row handlers are detached while controls are set up, the ATP lists loaded and the grid
        /// bound, then attached again, so binding does not raise row validation.
        /// </summary>
        private void dynLayerManager_Load(object sender, System.EventArgs e)
        {
            Predicate<Layer> p;

            // The wait cursor and mouse capture are set for the duration of the load and reset at
            // the end.
            this.Cursor = Cursors.WaitCursor;
            this.Capture = true;
            RemoveGridViewEventHandlers();
            InitializeToolbarControls();
            SetColumnNullValues();

            if (_isATPLoaded)
            {
                // The machined materials are read before the library load, because the in-job
                // tests in EnableOrDisableControlsToolbar depend on them.
                _machinedMaterials = new List<Material>(SettingsData.Globals.GetMaterials(PrintRange.AllPages));
                LoadMaterialLibrary();
                LoadTemplateMapLibrary();

                // The merge box is enabled only when at least one imported layer is not the
                // default layer; otherwise there is nothing to merge.
                p = (Layer l) => { return l.Name.ToUpper() != this._defaultLayer.ToUpper(); };

                if (_Database.LayersImported != null && _Database.LayersImported.FindIndex(p) != -1)
                {
                    _layerExists = true;
                    cbBindJob.Enabled = true;
                }
                else
                {
                    _layerExists = false;
                    cbBindJob.Enabled = false;
                }
            }

            EnableOrDisableControlsToolbar(true);

            // Accepting changes after binding makes the values written during the load, such as
            // the UNDEF material, CurrentJob and "Set ToolPathing", the baseline.
            // DataSetRejectChanges in cmCancel_Click then restores exactly this state.
            this._Database.LayersLibrary.DataSetAcceptChanges(false);

            AddGridViewEventHandlers();

            this.Cursor = Cursors.Default;
            this.Capture = false;
        }

        /// <summary>
        /// Opens a different help keyword depending on whether ATP is loaded.
        /// </summary>
        private void dynLayerManager_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs e)
        {
            if (_isATPLoaded)
            {
                System.Windows.Forms.Help.ShowHelp(this, "Belsavia", System.Windows.Forms.HelpNavigator.KeywordIndex, "Sheet_Layer_Manager");
            }
            else
            {
                System.Windows.Forms.Help.ShowHelp(this, "Belsavia", System.Windows.Forms.HelpNavigator.KeywordIndex, "Sheet_Layer_Manager_Non_ATP");
            }
        }

        /// <summary>
        /// Save changes & exit.
        /// </summary>
        private void cmExit_Click(object sender, System.EventArgs e)
        {
            // The row handlers are detached for good here, so committing and closing do not raise
            // row validation.
            RemoveGridViewEventHandlers();
            // The row being edited is committed first: .NET's grid commits it when Exit takes the
            // focus, Mono's does not.
            gmlmboxLayerManager.EndEdit();
            // SaveChanges writes grid state into the library, LayerSet or LayersImported and saves
            // the layer settings; the parent is told only after that has finished.
            SaveChanges();

            // The merge flag is stored back to Globals only in import-only mode, the only mode in
            // which the box can change it.
            if (_isATPLoaded)
            {
                if (_IsImportOnly)
                {
                    SettingsData.Globals.MergeToDefaultLayer = _mergeToDefaultLayer;
                }
            }

            // The library's grid-editing flag is cleared before the parent reacts to the change.
            this._Database.LayersLibrary.EditingViaDataGridView = false;
            this._Parent.HandleLayersChanged(this, null);
            this.Close();
        }

        /// <summary>
        /// No reload happens here, so the current binding is reused and only flags, button texts
        /// and the job filter follow the new tab.
        /// </summary>
        private void tabMgrNon_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.EnableOrDisableControlsToolbar(false);
        }

        /// <summary>
        /// The cancel button.  Does not save the changes!
        /// </summary>
        private void cmCancel_Click(object sender, System.EventArgs e)
        {
            // Drops an uncommitted row edit before anything is restored.
            gmlmboxLayerManager.CancelEdit();

            // Checkbox clicks already wrote straight into LayerSet. With ATP, the library is
            // rolled back to the baseline from the Load handler and its values are copied back
            // over the matching LayerSet entries.
            if (_isATPLoaded)
            {
                _Database.LayersLibrary.DataSetRejectChanges(false);

                foreach (Layer oldRow in _Database.LayersLibrary.DataSetGetLayers())
                {
                    string update = _Database.LayerSet.FindKeyInCapital(oldRow.Name);
                    // Layers that are not in LayerSet are skipped; FindKeyInCapital returns null
                    // for them.
                    if (update == null) { continue; }
                    _Database.LayerSet[update].Visible = oldRow.Visible;
                    _Database.LayerSet[update].Locked = oldRow.Locked;
                    _Database.LayerSet[update].Import = oldRow.Import;
                    _Database.LayerSet[update].Hierarchy = oldRow.Hierarchy;
                    _Database.LayerSet[update].InvertShapes = oldRow.InvertShapes;
                    _Database.LayerSet[update].ToolpathingTemplate = oldRow.ToolpathingTemplate;
                    _Database.LayerSet[update].Material = oldRow.Material;
                    _Database.LayerSet[update].Thickness = oldRow.Thickness;
                }
            }
            else
            {
                // Without ATP, each LayerSet entry still present gets the values from the snapshot
                // taken in the constructor. Layers added since then are not removed here.
                foreach (KeyValuePair<string, Layer> oldRow in _currentLayers)
                {
                    string update = _Database.LayerSet.FindKeyInCapital(oldRow.Key);
                    if (update == null) { continue; }
                    _Database.LayerSet[update].Visible = oldRow.Value.Visible;
                    _Database.LayerSet[update].Locked = oldRow.Value.Locked;
                    _Database.LayerSet[update].Import = oldRow.Value.Import;
                    _Database.LayerSet[update].Hierarchy = oldRow.Value.Hierarchy;
                    _Database.LayerSet[update].InvertShapes = oldRow.Value.InvertShapes;
                    _Database.LayerSet[update].ToolpathingTemplate = oldRow.Value.ToolpathingTemplate;
                    _Database.LayerSet[update].Material = oldRow.Value.Material;
                    _Database.LayerSet[update].Thickness = oldRow.Value.Thickness;
                }
            }

            // The form closes afterwards because cmCancel's DialogResult is Cancel.
            this._Database.LayersLibrary.EditingViaDataGridView = false;
        }

        /// <summary>
        /// Delete an item.
        /// </summary>
        private void cmRemove_Click(object sender, System.EventArgs e)
        {
            // Runs from the exButUpdate button. It deletes the selected rows after confirmation,
            // refusing the whole batch when any of them still holds entities. On the ATP job tab,
            // rows are taken out of the job instead of deleted.
            this.gmlmboxLayerManager.CancelEdit();

            // Every row that has a selected cell is turned into a full row selection, so a click
            // on a single cell is enough to remove its row.
            if (DataGridView_Dock_Style_Layer.SelectedCells.Count > 0)
            {
                foreach (DataGridViewCell cellItem in DataGridView_Dock_Style_Layer.SelectedCells)
                {
                    DataGridView_Dock_Style_Layer.Rows[cellItem.RowIndex].Selected = true;
                }

                if (DataGridView_Dock_Style_Layer.SelectedRows.Count > 0)
                {
                    string spacer = string.Empty;
                    // On the job tab and with ATP loaded, the confirmation text is the job
                    // wording; on the library tab it is the library wording.
                    bool jobSpecificLayers = ctMgrNon.SelectedTab == tpMgrJob;

                    if (jobSpecificLayers)
                    {
                        spacer = "Are you sure you wish to remove these items and set off to job clear?";
                    }
                    else if (_isATPLoaded)
                    {
                        spacer = "Are you sure you wish to remove these items from the machine manager?";
                    }

                    if (ArtMessageBox.MessageBoxEx.Show(spacer, "Layers Manager", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        List<string> errorList = new List<string>();
                        List<object> deleteBindList = new List<object>();

                        foreach (DataGridViewRow rowItem in DataGridView_Dock_Style_Layer.SelectedRows)
                        {
                            string deleteString = string.Empty;
                            object deleteObject = null;

                            // Library sources give DataRowView items and list sources give Layer
                            // items; the name is taken from whichever type is bound.
                            if (rowItem.DataBoundItem.GetType() == typeof(DataRowView))
                            {
                                DataRowView dataRowView = (DataRowView)rowItem.DataBoundItem;
                                deleteString = dataRowView["Name"].ToString();
                                deleteObject = dataRowView;
                            }
                            else
                            {
                                Layer dataRowView = (Layer)rowItem.DataBoundItem;
                                deleteString = dataRowView.Name;
                                deleteObject = dataRowView;
                            }

                            // A row whose layer exists in EntitiesByLayer and still has entities
                            // goes on the error list. Such a layer with no entities is queued for
                            // removal from the binding and from LayerSet.
                            if (deleteString.Length > 0)
                            {
                                string tmp = _Database.EntitiesByLayer.FindKeyInCapital(deleteString);
                                if (tmp != null)
                                {
                                    if (_Database.EntitiesByLayer[tmp].Count > 0)
                                    {
                                        if (errorList.Contains(deleteString) == false)
                                        { errorList.Add(deleteString); }
                                    }
                                    else
                                    {
                                        deleteBindList.Add(deleteObject);

                                        if (!this._LayersToDelete.Contains(deleteString))
                                        {
                                            this._LayersToDelete.Add(deleteString);
                                        }
                                    }
                                }
                                else
                                {
                                    // A name with no entity entry is removed from the binding
                                    // either way; it is queued for LayerSet removal only when the
                                    // opening snapshot holds it, compared in upper case.
                                    bool found = false;
                                    foreach (KeyValuePair<string, Layer> r in _currentLayers)
                                    {
                                        if (r.Key.ToString().ToUpper() == deleteString.ToUpper())
                                        {
                                            found = true;
                                            break;
                                        }
                                    }

                                    if (found == true && !this._LayersToDelete.Contains(deleteString))
                                    {
                                        this._LayersToDelete.Add(deleteString);
                                    }

                                    deleteBindList.Add(deleteObject);
                                }
                            }
                            else
                            {
                                // A row with an empty name is only removed from the binding.
                                deleteBindList.Add(deleteObject);
                            }
                        }

                        // Any error cancels every removal in the batch. Names already queued in
                        // _LayersToDelete by this pass stay queued.
                        if (errorList.Count > 0)
                        {
                            string lists = string.Empty;
                            foreach (string item in errorList)
                            {
                                lists = lists + "\t" + item + "\t" + System.Environment.NewLine;
                            }

                            ArtMessageBox.MessageBoxEx.Show("The following layers contained artwork and entities from the active job." +
                                System.Environment.NewLine + lists + System.Environment.NewLine +
                                "Please delete the artwork and/or change the entities to a different layer prior to removing the layer.", "Layers Manager");
                        }
                        else
                        {
                            foreach (object rowView in deleteBindList)
                            {
                                // On the ATP job tab, a row is only marked out of the current job
                                // by name, material and thickness, and stays in the library. The
                                // cast expects library rows, which is what that tab binds.
                                if (_isATPLoaded && jobSpecificLayers)
                                {
                                    DataRowView rowItem = (DataRowView)rowView;

                                    string removeName = rowItem["Name"].ToString();
                                    string removeMaterial = rowItem[ToolShopDataSet.LayerLibraryTable.MaterialColumn.ColumnName].ToString();
                                    double removeThickness = (double)rowItem[ToolShopDataSet.LayerLibraryTable.ThicknessColumn.ColumnName];

                                    _Database.LayersLibrary.DataSetSetLayerCurrentJob(removeName, removeMaterial, removeThickness, false);
                                }
                                else
                                {
                                    // In every other case the item is removed from the binding
                                    // source. For library rows that removes the row from the
                                    // library.
                                    this.gmlmboxLayerManager.Remove(rowView);
                                }
                            }
                        }
                    }
                }
            }

            // Runs even when the user answered No, so the header checkboxes follow any column
            // width change.
            PositionCheckBox();
        }

        /// <summary>
        /// Runs from the Reset Filter button. In import-only mode it first commits grid edits into
        /// LayersImported. It then runs an external command through reflection and reloads the
        /// material library and the grid.
        /// </summary>
        private void cmExecute_Click(object sender, System.EventArgs e)
        {
            // When merging, only the layer named exactly Globals.DefaultLayer is pushed back.
            // Otherwise every copy is pushed back.
            if (_IsImportOnly == true)
            {
                gmlmboxLayerManager.EndEdit();

                foreach (Layer l in _LayersList)
                {
                    if (_mergeToDefaultLayer == false || l.Name == SettingsData.Globals.DefaultLayer)
                    {
                        UpdateCurrentLayerList(l);
                    }
                }
            }

            // execute Machine manager
            MethodInfo mi = SettingsData.Globals.Execute;
            // The command string is passed unchanged to Globals.Execute; its return value is not
            // used.
            object[] objects = { "TSEMLE2.tsEMLE2SelectBatchMachinePath" };
            // Invoke runs synchronously, so the reload below sees whatever the command changed.
            mi.Invoke(SettingsData.Globals.MdiParent, objects);

            // The material list is rebuilt before the grid reload so new materials appear in the
            // combo.
            LoadMaterialLibrary();
            EnableOrDisableControlsToolbar(true);
        }

        /// <summary>
        /// Writes the rows of the current binding to an XML file. The start folder is UserDir,
        /// created when missing; ToolShopDir is used if that fails with an access or IO error;
        /// LayerSnapshotDirectory wins whenever it is non-empty.
        /// </summary>
        private void butExport_Click(object sender, EventArgs e)
        {
            string filepath = null;

            // Only UnauthorizedAccessException and IOException are caught; any other exception
            // still leaves the method after the finally block runs.
            try
            {
                if (!System.IO.Directory.Exists(SettingsData.Globals.UserDir))
                {
                    System.IO.Directory.CreateDirectory(SettingsData.Globals.UserDir);
                }

                filepath = SettingsData.Globals.UserDir;
            }
            catch (UnauthorizedAccessException)
            { }
            catch (IOException)
            { }
            finally
            {
                if (filepath == null)
                {
                    filepath = SettingsData.Globals.ToolShopDir;
                }

                if (SettingsData.Globals.LayerSnapshotDirectory.Length > 0)
                {
                    filepath = SettingsData.Globals.LayerSnapshotDirectory;
                }
            }

            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.InitialDirectory = filepath;
                dialog.Filter = "Xml File (*.xml)|*.xml|All Files (*.*)|*.*";
                dialog.RestoreDirectory = true;
                dialog.CheckPathExists = true;
                dialog.AddExtension = true;
                dialog.Title = "Export Layers";
                dialog.OverwritePrompt = true;
                // EndEdit commits the row being edited so it is exported with its latest values.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    gmlmboxLayerManager.EndEdit();
                    List<Layer> _exportLayers = null;

                    // A library-backed binding is converted to Layer objects, one column at a
                    // time. Other bindings already hold Layer items and are copied as they are.
                    if (gmlmboxLayerManager.List.GetType() == typeof(BindingSource))
                    {
                        BindingSource tmp = (BindingSource)gmlmboxLayerManager.List;

                        // CopyTo fills a DataRowView array, which needs every item of the inner
                        // binding to be a DataRowView.
                        DataRowView[] ar = new DataRowView[tmp.Count];
                        tmp.CopyTo(ar, 0);
                        _exportLayers = new List<Layer>();

                        foreach (DataRowView item in ar)
                        {
                            _exportLayers.Add(new Layer(item[ToolShopDataSet.LayerLibraryTable.NameColumn.ColumnName].ToString(),
                                (ArtDataSet.LayerType)item[ToolShopDataSet.LayerLibraryTable.LayerTypeColumn.ColumnName],
                                (bool)item[ToolShopDataSet.LayerLibraryTable.VisibleColumn.ColumnName],
                                (bool)item[ToolShopDataSet.LayerLibraryTable.LockedColumn.ColumnName],
                                (bool)item[ToolShopDataSet.LayerLibraryTable.ImportColumn.ColumnName],
                                (bool)item[ToolShopDataSet.LayerLibraryTable.HierarchyColumn.ColumnName],
                                (bool)item[ToolShopDataSet.LayerLibraryTable.InvertShapesColumn.ColumnName],
                                item[ToolShopDataSet.LayerLibraryTable.ToolpathingTemplateColumn.ColumnName].ToString(),
                                item[ToolShopDataSet.LayerLibraryTable.MaterialColumn.ColumnName].ToString(),
                                (double)item[ToolShopDataSet.LayerLibraryTable.ThicknessColumn.ColumnName]));
                        }
                    }
                    else
                    {
                        _exportLayers = new List<Layer>((IEnumerable<Layer>)gmlmboxLayerManager.List);
                    }

                    string sTitle = string.Empty;
                    if (ctMgrNon.SelectedTab == tpMgrLayer)
                    {
                        sTitle = "Job layers";
                    }
                    else if (ctMgrNon.SelectedTab == tabPageATP)
                    {
                        sTitle = "Machine Manager Layers";
                    }
                    else if (ctMgrNon.SelectedTab == tpMgrJob)
                    {
                        sTitle = "Machine Manager Layers";
                    }

                    // On success, the full path of the chosen file is stored in
                    // LayerSnapshotDirectory and the properties are saved. A false result shows a
                    // failure message. Only IOException is caught.
                    try
                    {
                        if (XmlSerialization.SerializeObjXml(_exportLayers, dialog.FileName) == true)
                        {
                            ArtMessageBox.MessageBoxEx.Show(this, string.Format(@"{0} saved to {1}.", sTitle, dialog.FileName), "Export Layers", MessageBoxButtons.OK);

                            SettingsData.Globals.LayerSnapshotDirectory = System.IO.Path.GetFullPath(dialog.FileName);

                            SettingsData.Globals.SaveToolShopProperties();
                        }
                        else
                        {
                            ArtMessageBox.MessageBoxEx.Show(this, string.Format(@"Unable to save {0} to {1}", sTitle, dialog.FileName), "Export Layers", MessageBoxButtons.OK);
                        }
                    }
                    catch (IOException ioException)
                    {
                        ArtMessageBox.MessageBoxEx.Show(this, string.Format(@"Unable to save {0}.", dialog.FileName) +
                            System.Environment.NewLine +
                            System.Environment.NewLine +
                                ioException.Message + " in the \"" + ioException.GetType().ToString() + "\" column.", "Export Layers", MessageBoxButtons.OK);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a List of Layer from XML and applies it according to the selected tab. Mode 0
        /// (library tab) and mode 1 (job tab) go to the library's snapshot import; mode 2
        /// (tabPageATP) updates matching _LayersList rows in place. The start folder is chosen as
        /// in butExport_Click.
        /// </summary>
        private void butImport_Click(object sender, EventArgs e)
        {
            string filepath = null;

            try
            {
                if (!System.IO.Directory.Exists(SettingsData.Globals.UserDir))
                {
                    System.IO.Directory.CreateDirectory(SettingsData.Globals.UserDir);
                }

                filepath = SettingsData.Globals.UserDir;
            }
            catch (UnauthorizedAccessException)
            { }
            catch (IOException)
            { }
            finally
            {
                if (filepath == null)
                {
                    filepath = SettingsData.Globals.ToolShopDir;
                }

                if (SettingsData.Globals.LayerSnapshotDirectory.Length > 0)
                {
                    filepath = SettingsData.Globals.LayerSnapshotDirectory;
                }
            }

            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.InitialDirectory = filepath;
                dialog.Filter = "Xml File (*.xml)|*.xml|All Files (*.*)|*.*";
                dialog.CheckFileExists = true;
                dialog.CheckPathExists = true;
                dialog.RestoreDirectory = true;
                dialog.Title = "Import Layers";
                dialog.FileOk += new System.ComponentModel.CancelEventHandler(this.importLayers_FileOK);

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    gmlmboxLayerManager.EndEdit();

                    string currentTab = string.Empty;
                    // mode stays 0 on the library tab; the job tab sets 1 and tabPageATP sets 2.
                    int mode = 0;

                    if (ctMgrNon.SelectedTab == tpMgrLayer)
                    {
                        currentTab = "Job layers";
                    }
                    else if (ctMgrNon.SelectedTab == tpMgrJob)
                    {
                        currentTab = "Machine Manager layers";
                        mode = 1;
                    }
                    else if (ctMgrNon.SelectedTab == tabPageATP)
                    {
                        currentTab = "Machine Manager layers";
                        mode = 2;
                    }

                    try
                    {
                        // Deserialisation runs only after importLayers_FileOK has confirmed,
                        // because a cancelled FileOk keeps the dialog from returning OK.
                        List<Layer> deserializedSnapshot = XmlSerialization.DeserializeObjXml<List<Layer>>(dialog.FileName);

                        int imported = 0;
                        int available = deserializedSnapshot.Count;

                        // The library import receives true for mode 0 and false for mode 1, and
                        // reports the matched count through imported.
                        if (mode == 0 || mode == 1)
                        {
                            this._Database.LayersLibrary.DataSetImportFromSnapshot(mode == 0, ref imported, deserializedSnapshot);
                        }
                        else
                        {
                            int index = -1;

                            foreach (Layer l in deserializedSnapshot)
                            {
                                // Rows are matched on name, material and thickness together. The
                                // index found is used for both _LayersList and
                                // gmlmboxLayerManager, which wraps that list.
                                index = _LayersList.Find(
                                 new string[] { "Name", "Material", "Thickness" },
                                 new object[] { l.Name, l.Material, l.Thickness });

                                if (index != -1)
                                {
                                    imported += 1;
                                    // Only the flags, type and template are copied; material and
                                    // thickness already match by construction.
                                    Layer wasfound = (Layer)gmlmboxLayerManager[index];

                                    if (wasfound != null)
                                    {
                                        wasfound.Hierarchy = l.Hierarchy;
                                        wasfound.Import = l.Import;
                                        wasfound.InvertShapes = l.InvertShapes;
                                        wasfound.LayerType = l.LayerType;
                                        wasfound.Locked = l.Locked;
                                        wasfound.ToolpathingTemplate = l.ToolpathingTemplate;
                                        wasfound.Visible = l.Visible;
                                    }

                                    // ResetItem refreshes only the row that changed.
                                    gmlmboxLayerManager.ResetItem(index);
                                }
                            }
                        }

                        // On the job and ATP tabs, zero matches brings up the explanatory warning;
                        // every other outcome rebinds the grid and reports imported out of
                        // available.
                        if ((mode == 1 || mode == 2) && imported == 0)
                        {
                            ArtMessageBox.MessageBoxEx.Show(this, string.Format(@"A total of {0} of {1} layers were loaded form {2} into the {3}.
There were no Material and/or Thickness settings matching those in the user's MCal/Machine Manager.", imported, available, dialog.FileName, currentTab) +
System.Environment.NewLine +
"Please check the Machine Manager tab for layer corrections.", "Import Layers", MessageBoxButtons.OK);
                        }
                        else
                        {
                            // ResetBindings(false) refreshes values without a metadata change, so
                            // the columns stay as they are.
                            gmlmboxLayerManager.ResetBindings(false);

                            ArtMessageBox.MessageBoxEx.Show(this, string.Format(@"A total of {0} of {1} layers were loaded form {2} into the {3}.", imported, available, dialog.FileName, currentTab), "Import Layers", MessageBoxButtons.OK);
                        }
                    }
                    catch (IOException ioException)
                    {
                        ArtMessageBox.MessageBoxEx.Show(this, string.Format(@"Unable to import Snapshot Screen Config using {0}.", dialog.FileName) +
                            System.Environment.NewLine +
                            System.Environment.NewLine +
                                ioException.Message + " in the \"" + ioException.GetType().ToString() + "\" column.", "Import Layers", MessageBoxButtons.OK);
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation inside the file dialog. Cancelling keeps the dialog open for
        /// another choice. On the library tab the prompt adds that layer settings with matching
        /// names will be replaced.
        /// </summary>
        private void importLayers_FileOK(object sender, CancelEventArgs e)
        {
            OpenFileDialog dialog = (OpenFileDialog)sender;
            string target = string.Empty;
            string extra = string.Empty;

            if (ctMgrNon.SelectedTab == tpMgrLayer)
            {
                target = "Job layers";
                extra = System.Environment.NewLine + System.Environment.NewLine + "Layer settings with matching names will be replaced.";
            }
            else if (ctMgrNon.SelectedTab == tabPageATP)
            {
                target = "Machine Manager layers";
            }
            else if (ctMgrNon.SelectedTab == tpMgrJob)
            {
                target = "Machine Manager layers";
            }

            if (ArtMessageBox.MessageBoxEx.Show(this, string.Format("Import layers from {0} into the {1}?", dialog.FileName, target) + extra, "Import Layers", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Lines up three header checkboxes with their columns' display rectangles: cbAllLayersDef
        /// over the template column (ATP only), chkInvert over the Visible column, and chkIsATP
        /// over the Import column. A column that is not displayed gives an empty rectangle, which
        /// moves its box to the left edge.
        /// </summary>
        void PositionCheckBox()
        {
            if (_isATPLoaded)
            {
                Rectangle rect = this.DataGridView_Dock_Style_Layer.GetColumnDisplayRectangle(dgvColTemplateMap.Index, true);
                this.cbAllLayersDef.Left = rect.Left;
            }

            Rectangle rect1 = this.DataGridView_Dock_Style_Layer.GetColumnDisplayRectangle(dgvColVisible.Index, true);
            this.chkInvert.Left = rect1.Left;

            Rectangle rect2 = this.DataGridView_Dock_Style_Layer.GetColumnDisplayRectangle(dgvColImport.Index, true);
            this.chkIsATP.Left = rect2.Left;
        }

        /// <summary>
        /// Runs when cbBindJob changes. Grid edits are first pushed into LayersImported, because
        /// the reload rebuilds _LayersList from LayersImported and would otherwise drop them.
        /// </summary>
        private void cbAllJobsDef_CheckedChanged(object sender, EventArgs e)
        {
            _mergeToDefaultLayer = ((CheckBox)sender).Checked;

            foreach (Layer l in _LayersList)
            {
                UpdateCurrentLayerList(l);
            }

            // The reload adds or removes the merged rows, and Invalidate repaints every row so
            // dataGridView_RowPostPaint reapplies the grey, locked state.
            EnableOrDisableControlsToolbar(true);
            this.DataGridView_Dock_Style_Layer.Invalidate();
        }

        /// <summary>
        /// Sets the Visible cell of every row to the box's state. On the job tab it also updates
        /// the library once for each run of consecutive rows with the same name. For example, rows
        /// CUT, CUT, ETCH make two library calls.
        /// </summary>
        private void chkInvert_CheckedChanged(object sender, EventArgs e)
        {
            string lastName = string.Empty;
            // The pending edit is committed first so the loop does not overwrite a half-edited
            // row.
            gmlmboxLayerManager.EndEdit();

            foreach (DataGridViewRow row in this.DataGridView_Dock_Style_Layer.Rows)
            {
                row.Cells["dgvColVisible"].Value = chkInvert.Checked;

                if (ctMgrNon.SelectedTab != tpMgrJob)
                {
                    continue;
                }

                if (row.Cells["dgvColLayerName"].Value != null && row.Cells["dgvColLayerName"].Value.ToString() != lastName)
                {
                    lastName = row.Cells["dgvColLayerName"].Value.ToString();
                    _Database.LayersLibrary.DataSetSetLayerVisible(lastName, chkInvert.Checked);
                }
            }
        }

        /// <summary>
        /// Sets only the grid's Import cells; the values reach the data through the binding and
        /// SaveChanges.
        /// </summary>
        private void chkIsATP_CheckedChanged(object sender, EventArgs e)
        {
            gmlmboxLayerManager.EndEdit();

            foreach (DataGridViewRow row in this.DataGridView_Dock_Style_Layer.Rows)
            {
                row.Cells["dgvColImport"].Value = chkIsATP.Checked;
            }
        }

        #endregion

        #region Grid Events

        /// <summary>
        /// A click on a name cell starts editing straight away when that cell is editable. While
        /// adding or renaming, the clicked cell is unlocked first, even though the column stays
        /// read-only.
        /// </summary>
        private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e != null && e.RowIndex != -1 && e.ColumnIndex != -1)
            {
                if (this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColLayerName")
                {
                    if (_inAddOrEdit || _inRemove)
                    {
                        this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].ReadOnly = false;
                    }

                    if (this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].ReadOnly == false)
                    {
                        this.DataGridView_Dock_Style_Layer.BeginEdit(true);
                    }
                }
            }
        }

        /// <summary>
        /// Handles checkbox clicks. The new state is pushed straight into the library and the
        /// matching LayerSet entry, before the grid commits the cell. The layer is identified from
        /// the binding source's Current item, not from e.RowIndex.
        /// </summary>
        private void dataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e != null && e.RowIndex != -1 && e.ColumnIndex != -1 && this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].Cells["dgvColLayerName"].Value != null)
            {
                String layerName = string.Empty;
                String layerMaterial = string.Empty;
                Double layerThickness = 0;

                // Library rows give name, material and thickness from their columns; Layer copies
                // give OriginalName, so a row renamed but not yet saved still points at its
                // LayerSet entry.
                if (gmlmboxLayerManager.Current.GetType() == typeof(DataRowView))
                {
                    layerName = ((DataRowView)gmlmboxLayerManager.Current)[ToolShopDataSet.LayerLibraryTable.NameColumn.ColumnName].ToString();
                    layerMaterial = ((DataRowView)gmlmboxLayerManager.Current)[ToolShopDataSet.LayerLibraryTable.MaterialColumn.ColumnName].ToString();
                    layerThickness = (double)((DataRowView)gmlmboxLayerManager.Current)[ToolShopDataSet.LayerLibraryTable.ThicknessColumn.ColumnName];
                }
                else
                {
                    layerName = ((Layer)gmlmboxLayerManager.Current).OriginalName;
                    layerMaterial = ((Layer)gmlmboxLayerManager.Current).Material;
                    layerThickness = ((Layer)gmlmboxLayerManager.Current).Thickness;
                }

                // null when LayerSet has no such layer; in that case only the library is updated.
                String layerNameInCapital = _Database.LayerSet.FindKeyInCapital(layerName);

                if (this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColVisible")
                {
                    DataGridViewCheckBoxCell CheckCell = this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].Cells["dgvColVisible"] as DataGridViewCheckBoxCell;
                    // EditingCellFormattedValue holds the state the click is producing, while
                    // Value still holds the old one. Its text goes through Convert.ToBoolean, and
                    // null counts as false.
                    Boolean checkState = Convert.ToBoolean(CheckCell.EditingCellFormattedValue == null ? false.ToString() : CheckCell.EditingCellFormattedValue.ToString());

                    _Database.LayersLibrary.DataSetSetLayerVisible(layerName, checkState);

                    // The camera is frozen while visibility changes, and the display is flagged
                    // for an update only when LayerSet actually changes.
                    _Parent.displayWindow.Art3D.m_CurrentView.FreezeCamera = true;

                    if (layerNameInCapital != null && checkState != _Database.LayerSet[layerNameInCapital].Visible)
                    {
                        _Database.LayerSet[layerNameInCapital].Visible = checkState;
                        _Parent.displayWindow.Art3D.DataSetDataChanged = true;
                        _Parent.displayWindow.Art3D.UpdateDisplay = true;
                    }

                    _Parent.displayWindow.Art3D.m_CurrentView.FreezeCamera = false;
                }
                else if (this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColLocked")
                {
                    DataGridViewCheckBoxCell checkCell = this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].Cells["dgvColLocked"] as DataGridViewCheckBoxCell;
                    Boolean checkState = Convert.ToBoolean(checkCell.EditingCellFormattedValue == null ? false.ToString() : checkCell.EditingCellFormattedValue.ToString());

                    // Locked and Visible are set on the library by name alone. Import, Hierarchy
                    // and InvertShapes also take material and thickness.
                    _Database.LayersLibrary.DataSetSetLayerLocked(layerName, checkState);

                    if (layerNameInCapital != null && checkState != _Database.LayerSet[layerNameInCapital].Locked)
                    {
                        _Database.LayerSet[layerNameInCapital].Locked = checkState;
                    }
                }
                else if (this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColImport")
                {
                    DataGridViewCheckBoxCell CheckCell = this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].Cells["dgvColImport"] as DataGridViewCheckBoxCell;
                    Boolean checkState = Convert.ToBoolean(CheckCell.EditingCellFormattedValue == null ? false.ToString() : CheckCell.EditingCellFormattedValue.ToString());

                    _Database.LayersLibrary.DataSetSetLayerImport(layerName, layerMaterial, layerThickness, checkState);

                    if (layerNameInCapital != null && checkState != _Database.LayerSet[layerNameInCapital].Import)
                    {
                        _Database.LayerSet[layerNameInCapital].Import = checkState;
                    }
                }
                else if (this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColHierarchy")
                {
                    // Hierarchy and InvertShapes cannot both be on. For example, checking
                    // Hierarchy on a row whose InvertShapes is true turns InvertShapes off in the
                    // library, in the grid cell and in LayerSet.
                    DataGridViewCheckBoxCell CheckCellH = this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].Cells["dgvColHierarchy"] as DataGridViewCheckBoxCell;
                    DataGridViewCheckBoxCell CheckCellIS = this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].Cells["dgvColInvertShape"] as DataGridViewCheckBoxCell;

                    Boolean checkStateH = Convert.ToBoolean(CheckCellH.EditingCellFormattedValue == null ? false.ToString() : CheckCellH.EditingCellFormattedValue.ToString());
                    // The other column's committed Value is read, because only the clicked cell is
                    // in edit.
                    Boolean checkStateIS = Convert.ToBoolean(CheckCellIS.Value == null ? false.ToString() : CheckCellIS.Value.ToString());

                    _Database.LayersLibrary.DataSetSetLayerHierarchy(layerName, layerMaterial, layerThickness, checkStateH);

                    if (checkStateH == true)
                    {
                        if (checkStateIS == true)
                        {
                            _Database.LayersLibrary.DataSetSetLayerInvertShapes(layerName, layerMaterial, layerThickness, !checkStateH);
                            // The grid cell is changed by moving CurrentCell to it, setting Value
                            // and moving back, so the focus ends up on the clicked cell.
                            this.DataGridView_Dock_Style_Layer.CurrentCell = this.DataGridView_Dock_Style_Layer[this.DataGridView_Dock_Style_Layer.Columns["dgvColInvertShape"].Index, e.RowIndex];
                            this.DataGridView_Dock_Style_Layer.CurrentCell.Value = !checkStateH;
                            this.DataGridView_Dock_Style_Layer.CurrentCell = this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex];
                        }
                    }

                    // LayerSet follows the same rule, and Hierarchy is written only when it
                    // differs.
                    if (layerNameInCapital != null)
                    {
                        if (checkStateH != _Database.LayerSet[layerNameInCapital].Hierarchy)
                        {
                            _Database.LayerSet[layerNameInCapital].Hierarchy = checkStateH;
                        }

                        if (checkStateH == true)
                        {
                            if (checkStateIS == true)
                            {
                                _Database.LayerSet[layerNameInCapital].InvertShapes = !checkStateH;
                            }
                        }
                    }
                }
                else if (this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColInvertShape")
                {
                    // Mirror of the Hierarchy branch: checking InvertShapes clears Hierarchy when
                    // it was on.
                    DataGridViewCheckBoxCell CheckCellIS = this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].Cells["dgvColInvertShape"] as DataGridViewCheckBoxCell;
                    DataGridViewCheckBoxCell CheckCellH = this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].Cells["dgvColHierarchy"] as DataGridViewCheckBoxCell;

                    Boolean checkStateIS = Convert.ToBoolean(CheckCellIS.EditingCellFormattedValue == null ? false.ToString() : CheckCellIS.EditingCellFormattedValue.ToString());
                    Boolean checkStateH = Convert.ToBoolean(CheckCellH.Value == null ? false.ToString() : CheckCellH.Value.ToString());

                    _Database.LayersLibrary.DataSetSetLayerInvertShapes(layerName, layerMaterial, layerThickness, checkStateIS);

                    if (checkStateIS == true)
                    {
                        if (checkStateH == true)
                        {
                            _Database.LayersLibrary.DataSetSetLayerHierarchy(layerName, layerMaterial, layerThickness, !checkStateIS);
                            this.DataGridView_Dock_Style_Layer.CurrentCell = this.DataGridView_Dock_Style_Layer[this.DataGridView_Dock_Style_Layer.Columns["dgvColHierarchy"].Index, e.RowIndex];
                            this.DataGridView_Dock_Style_Layer.CurrentCell.Value = !checkStateIS;
                            this.DataGridView_Dock_Style_Layer.CurrentCell = this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex];
                        }
                    }

                    if (layerNameInCapital != null)
                    {
                        if (checkStateIS != _Database.LayerSet[layerNameInCapital].InvertShapes)
                        {
                            _Database.LayerSet[layerNameInCapital].InvertShapes = checkStateIS;
                        }

                        if (checkStateIS == true)
                        {
                            if (checkStateH == true)
                            {
                                _Database.LayerSet[layerNameInCapital].Hierarchy = !checkStateIS;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Supplies the template cell's error text with ATP loaded. An empty value or "Set
        /// ToolPathing" gives no error. A default entry whose material and thickness resolve to no
        /// template, or to a file not in _machinePathTemplates, gets an error. So does a template
        /// entry whose name is not in _machinePathTemplates.
        /// </summary>
        private void dataGridView_CellErrorTextNeeded(object sender, DataGridViewCellErrorTextNeededEventArgs e)
        {
            if (this._isATPLoaded && e.RowIndex != -1 && e.ColumnIndex != -1 && this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColTemplateMap")
            {
                string templateString = this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Value != null ?
                    this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Value.ToString().Trim() : string.Empty;

                // Names that are not among the choices skip every check and fall through to empty
                // error text.
                if (templateString.Length > 0 && templateString != "Set ToolPathing")
                {
                    int tempIndex = this.gmlmboxTempMap.Find("Name", templateString);

                    if (tempIndex != -1)
                    {
                        TemplateMapItemDisplay tempPathTemplate = (TemplateMapItemDisplay)gmlmboxTempMap[tempIndex];

                        // A default entry is resolved through the row's material and thickness to
                        // a concrete template file for its category.
                        if (TemplateCategories.IsDefaultItem(tempPathTemplate) == true)
                        {
                            String layerMaterial = this.DataGridView_Dock_Style_Layer["dgvColLayerMaterial", e.RowIndex].Value.ToString();
                            Double layerThickness = (double)this.DataGridView_Dock_Style_Layer["dgvColLayerThickness", e.RowIndex].Value;

                            string defFileName = string.Empty;
                            string tempFileName = _Database.MaterialTemplates.DatasetGetTemplateByMaterialAndThickness(layerMaterial, layerThickness, TemplateCategories.GetCategoryFromDefaultDisplayCategory(tempPathTemplate.Category), out defFileName);
                            // A thickness of 0 is printed as "UNDEF" in the message; any other
                            // value is formatted with the unit postfix.
                            string thicknessStr = (layerThickness != 0 ? SettingsData.Units.GetString(layerThickness) + SettingsData.Units.UnitPostfix : "UNDEF");

                            // No template for this material and thickness returns straight away,
                            // leaving this error in place.
                            if (tempFileName == null)
                            {
                                e.ErrorText = string.Format("Mater/Thick: {0}/{1} in {2} could not be found in material database.  Please update and restart.   OR Please set a new Material/Thickness association in the 'MATERIALS' tab.", layerMaterial, thicknessStr, defFileName);
                                return;
                            }

                            // The resolved file name must also exist among the loaded templates.
                            TemplateMapItem templateMapItem = FindByName(this._machinePathTemplates, tempFileName);

                            if (templateMapItem == null)
                            {
                                e.ErrorText = string.Format("Mater/Thick: {0}/{1} is set to MachiningTemplate filename {2} which could not be found in material database.  ",
                                    layerMaterial, thicknessStr, defFileName + "  in " + tempFileName);
                                return;
                            }
                        }
                        else if (TemplateCategories.IsTemplateItem(tempPathTemplate))
                        {
                            // Entries appended at load time for unknown stored names fail this
                            // lookup, so those rows show this error.
                            TemplateMapItem templateMapItem = FindByName(this._machinePathTemplates, templateString);

                            if (templateMapItem == null)
                            {
                                e.ErrorText = string.Format("The machine template {0} specified here has not been defined yet.  Please create and map this specific setup template via the 'Machine Manager...'", templateString);
                                return;
                            }
                        }
                    }
                }

                // Reached only when no check failed; it clears any earlier error on the cell.
                e.ErrorText = string.Empty;
            }
        }

        /// <summary>
        /// Formats display values only; the bound data is unchanged. Names and materials are shown
        /// in upper case. Default and merged default rows are bold while merging is active. A
        /// default-category template gets the resolved template file appended.
        /// </summary>
        private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex != -1)
            {
                if (this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColLayerName")
                {
                    if (e.Value != null)
                    {
                        // The name is upper-cased before the comparisons below, so a stored
                        // "merged-default" matches "MERGED-DEFAULT".
                        e.Value = e.Value.ToString().ToUpper();

                        // With merging active and other layers present, the default row shows "
                        // (Merged From)" after its name, and a merged row shows the default name
                        // with the same suffix.
                        if (e.Value.ToString() == _defaultLayer && _mergeToDefaultLayer && _layerExists)
                        {
                            e.Value += " (Merged From)";
                            this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Style.Font = new Font(this.DataGridView_Dock_Style_Layer.Font, FontStyle.Bold);
                        }
                        else if (e.Value.ToString() == _mergedDefaultLayer && _mergeToDefaultLayer && _layerExists)
                        {
                            e.Value = _defaultLayer + " (Merged From)";
                            this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Style.Font = new Font(this.DataGridView_Dock_Style_Layer.Font, FontStyle.Bold);
                        }
                        else
                        {
                            this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Style.Font = new Font(this.DataGridView_Dock_Style_Layer.Font, FontStyle.Regular);
                        }

                        e.FormattingApplied = true;
                    }
                }
                else if (this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColLayerMaterial")
                {
                    if (e.Value != null)
                    {
                        // The material, thickness and template branches compare the raw name cell
                        // with the two default names exactly, without upper-casing.
                        e.Value = e.Value.ToString().ToUpper();

                        if (this.DataGridView_Dock_Style_Layer[("dgvColLayerName"), e.RowIndex].Value.ToString() == _defaultLayer ||
                           this.DataGridView_Dock_Style_Layer[("dgvColLayerName"), e.RowIndex].Value.ToString() == _mergedDefaultLayer)
                        {
                            if (_mergeToDefaultLayer && _layerExists)
                            {
                                this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Style.Font = new Font(this.DataGridView_Dock_Style_Layer.Font, FontStyle.Bold);
                            }
                            else
                            {
                                this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Style.Font = new Font(this.DataGridView_Dock_Style_Layer.Font, FontStyle.Regular);
                            }
                        }
                        else
                        {
                            this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Style.Font = new Font(this.DataGridView_Dock_Style_Layer.Font, FontStyle.Regular);
                        }

                        e.FormattingApplied = true;
                    }
                }
                else if (this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColLayerThickness")
                {
                    if (e.Value != null)
                    {
                        if (this.DataGridView_Dock_Style_Layer[("dgvColLayerName"), e.RowIndex].Value.ToString() == _defaultLayer ||
                                this.DataGridView_Dock_Style_Layer[("dgvColLayerName"), e.RowIndex].Value.ToString() == _mergedDefaultLayer)
                        {
                            if (_mergeToDefaultLayer && _layerExists)
                            {
                                this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Style.Font = new Font(this.DataGridView_Dock_Style_Layer.Font, FontStyle.Bold);
                            }
                            else
                            {
                                this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Style.Font = new Font(this.DataGridView_Dock_Style_Layer.Font, FontStyle.Regular);
                            }
                        }
                        else
                        {
                            this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Style.Font = new Font(this.DataGridView_Dock_Style_Layer.Font, FontStyle.Regular);
                        }

                        e.FormattingApplied = true;
                    }
                }
                else if (this._isATPLoaded == true && this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColTemplateMap" && e.Value != null)
                {
                    // The displayed text is matched against the descriptions of the six auto-calc
                    // default categories; any other value keeps TemplatePath and is not extended.
                    TemplateCategory tcat = TemplateCategory.TemplatePath;

                    if (e.Value.ToString() == Enum<TemplateCategoryDisplay>.Description(TemplateCategoryDisplay.DefaultAutoCalc))
                    {
                        tcat = TemplateCategory.DefaultAutoCalc;
                    }
                    else if (e.Value.ToString() == Enum<TemplateCategoryDisplay>.Description(TemplateCategoryDisplay.DefaultAutoCalcMLE))
                    {
                        tcat = TemplateCategory.DefaultAutoCalcMLE;
                    }
                    else if (e.Value.ToString() == Enum<TemplateCategoryDisplay>.Description(TemplateCategoryDisplay.DefaultAutoCalcPlasma))
                    {
                        tcat = TemplateCategory.DefaultAutoCalcPlasma;
                    }
                    else if (e.Value.ToString() == Enum<TemplateCategoryDisplay>.Description(TemplateCategoryDisplay.DefaultAutoCalcPlasmaMLE))
                    {
                        tcat = TemplateCategory.DefaultAutoCalcPlasmaMLE;
                    }
                    else if (e.Value.ToString() == Enum<TemplateCategoryDisplay>.Description(TemplateCategoryDisplay.DefaultAutoCalcOxyFuel))
                    {
                        tcat = TemplateCategory.DefaultAutoCalcOxyFuel;
                    }
                    else if (e.Value.ToString() == Enum<TemplateCategoryDisplay>.Description(TemplateCategoryDisplay.DefaultAutoCalcOxyFuelMLE))
                    {
                        tcat = TemplateCategory.DefaultAutoCalcOxyFuelMLE;
                    }

                    if (tcat != TemplateCategory.TemplatePath)
                    {
                        string material = this.DataGridView_Dock_Style_Layer["dgvColLayerMaterial", e.RowIndex].Value.ToString();
                        double thicknessDouble = (double)this.DataGridView_Dock_Style_Layer["dgvColLayerThickness", e.RowIndex].Value;
                        string name = string.Empty;

                        // A resolved file is shown after a slash, as description/file. When
                        // nothing resolves, the description is shown alone.
                        string sManagerFile = _Database.MaterialTemplates.DatasetGetTemplateByMaterialAndThickness(material, thicknessDouble, tcat, out name);

                        if (sManagerFile != null)
                        {
                            e.Value = e.Value + "/" + sManagerFile;
                        }
                    }

                    if (this.DataGridView_Dock_Style_Layer[("dgvColLayerName"), e.RowIndex].Value.ToString() == _defaultLayer ||
                        this.DataGridView_Dock_Style_Layer[("dgvColLayerName"), e.RowIndex].Value.ToString() == _mergedDefaultLayer)
                    {
                        if (_mergeToDefaultLayer && _layerExists)
                        {
                            this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Style.Font = new Font(this.DataGridView_Dock_Style_Layer.Font, FontStyle.Bold);
                        }
                        else
                        {
                            this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Style.Font = new Font(this.DataGridView_Dock_Style_Layer.Font, FontStyle.Regular);
                        }
                    }
                    else
                    {
                        this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Style.Font = new Font(this.DataGridView_Dock_Style_Layer.Font, FontStyle.Regular);
                    }

                    e.FormattingApplied = true;
                }
            }
        }

        /// <summary>
        /// Adjusts the editing control before it appears. Text editors force upper case. The
        /// thickness combo is narrowed to the row's material. The template combo gets the dropdown
        /// handlers and is positioned on the current value.
        /// </summary>
        private void dataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            TextBox txtbox = e.Control as TextBox;

            if (txtbox != null)
            {
                // Applies to any text-box column, which in this grid is the name column.
                txtbox.CharacterCasing = CharacterCasing.Upper;
            }

            ComboBox cb1 = e.Control as ComboBox;

            if (cb1 != null && this.DataGridView_Dock_Style_Layer.Columns[this.DataGridView_Dock_Style_Layer.CurrentCell.ColumnIndex].Name == "dgvColLayerThickness")
            {
                DataGridViewComboBoxCell value = (DataGridViewComboBoxCell)this.DataGridView_Dock_Style_Layer.CurrentCell;

                String layerMaterial = this.DataGridView_Dock_Style_Layer["dgvColLayerMaterial", this.DataGridView_Dock_Style_Layer.CurrentCell.RowIndex].Value.ToString().Trim();
                // An empty material leaves the thickness combo with no data source.
                if (layerMaterial.Length > 0)
                {
                    _filterListThicknessItems.Clear();
                    // "UNDEF" asks for thicknesses of any material by passing null. 0 is put first
                    // so an undefined thickness stays selectable.
                    List<double> listMachineThickness = MaterialLibrary.DatasetGetMaterialThicknesses(_listMachineMaterials, layerMaterial == "UNDEF" ? null : layerMaterial);
                    listMachineThickness.Sort();
                    _filterListThicknessItems.Add(new ThicknessItem(0));

                    foreach (double item in listMachineThickness)
                    {
                        _filterListThicknessItems.Add(new ThicknessItem(item));
                    }

                    cb1.DataSource = _filterListThicknessItems;
                    cb1.DisplayMember = "ThicknessValue";
                    cb1.ValueMember = "ThicknessValue";
                }
                else
                {
                    cb1.DataSource = null;
                }

                // The cell's value is reselected after the data source is swapped.
                cb1.SelectedItem = value.Value;
                return;
            }

            ComboBox cb = e.Control as ComboBox;
            if (cb != null && this.DataGridView_Dock_Style_Layer.Columns[this.DataGridView_Dock_Style_Layer.CurrentCell.ColumnIndex].Name == "dgvColTemplateMap" && cb.DataSource != null)
            {
                DataGridViewComboBoxCell value = (DataGridViewComboBoxCell)this.DataGridView_Dock_Style_Layer.CurrentCell;

                // The editing combo is reused between edits, so each handler is detached before it
                // is attached, keeping one subscription.
                cb.DropDown -= this.cbo_ToolingColumnCombo;
                cb.DropDown += this.cbo_ToolingColumnCombo;
                cb.DropDownClosed -= this.cbo_ToolingColumnComboClose;
                cb.DropDownClosed += this.cbo_ToolingColumnComboClose;
                cb.SelectionChangeCommitted -= this.cbo_ToolingColumnComboupdate;
                cb.SelectionChangeCommitted += this.cbo_ToolingColumnComboupdate;

                // The cell's value is looked up by Name in its binding source. The index is
                // applied only when it falls inside the cell's item count.
                int idex = ((BindingSource)cb.DataSource).Find("Name", value.Value);

                if (idex != -1 && idex < value.Items.Count)
                {
                    cb.SelectedIndex = idex;
                }
            }
        }

        /// <summary>
        /// Runs when the template dropdown opens with Show All Layers checked. It applies a filter
        /// built from the row's name, material, thickness and template to bsTemplateMap and points
        /// the cell at that source. The current template is then reselected.
        /// </summary>
        private void cbo_ToolingColumnCombo(object sender, EventArgs e)
        {
            if (cbAllLayersDef.Checked == true)
            {
                ComboBox cbo = sender as ComboBox;

                String layerName = this.DataGridView_Dock_Style_Layer["dgvColLayerName", this.DataGridView_Dock_Style_Layer.CurrentCell.RowIndex].Value.ToString();
                String layerMaterial = this.DataGridView_Dock_Style_Layer["dgvColLayerMaterial", this.DataGridView_Dock_Style_Layer.CurrentCell.RowIndex].Value.ToString();
                Double jobThickness = (double)this.DataGridView_Dock_Style_Layer["dgvColLayerThickness", this.DataGridView_Dock_Style_Layer.CurrentCell.RowIndex].Value;
                String toolingFileName = this.DataGridView_Dock_Style_Layer["dgvColTemplateMap", this.DataGridView_Dock_Style_Layer.CurrentCell.RowIndex].Value.ToString();

                // The old filter is removed before the new one is set.
                this.bsTemplateMap.RemoveFilter();
                this.bsTemplateMap.Filter = String.Format("Category=<>{0} and Category=<>{1} and Category=<>{2} and Category=<>{3}",
                    layerName,
                    layerMaterial,
                    jobThickness,
                    toolingFileName);

                ((DataGridViewComboBoxCell)this.DataGridView_Dock_Style_Layer.CurrentCell).DataSource = bsTemplateMap;

                int idex = bsTemplateMap.Find("Name", toolingFileName);

                if (idex != -1)
                {
                    cbo.SelectedIndex = idex;
                }
            }
        }

        /// <summary>
        /// When the filtered dropdown closes, the cell is pointed back at the full list and the
        /// editor text is set to the chosen name.
        /// </summary>
        private void cbo_ToolingColumnComboClose(object sender, EventArgs e)
        {
            if (cbAllLayersDef.Checked == true)
            {
                ComboBox cbo = sender as ComboBox;

                if (cbo.SelectedItem != null)
                {
                    // The choice is copied before the data source is swapped, because the swap
                    // changes the combo's items.
                    TemplateMapItemWithStyle cell = new TemplateMapItemWithStyle((TemplateMapItemWithStyle)cbo.SelectedItem);
                    ((DataGridViewComboBoxCell)this.DataGridView_Dock_Style_Layer.CurrentCell).DataSource = this.gmlmboxTempMap;
                    this.DataGridView_Dock_Style_Layer.EditingControl.Text = cell.Name;
                }
            }
        }

        /// <summary>
        /// When the chosen entry is a new category entry, template creation is launched for the
        /// row's name, material and thickness. The edit is then cancelled so the new entry is never
        /// stored.
        /// </summary>
        private void cbo_ToolingColumnComboupdate(object sender, EventArgs e)
        {
            ComboBox cbo = sender as ComboBox;

            if (cbo == null || cbo.SelectedItem == null)
            {
                return;
            }

            TemplateMapItemWithStyle cell = (TemplateMapItemWithStyle)cbo.SelectedItem;

            // Only new category entries launch anything; picking any other entry is left to normal
            // editing.
            if (TemplateCategories.IsNewItem(cell))
            {
                String layerName = this.DataGridView_Dock_Style_Layer["dgvColLayerName", this.DataGridView_Dock_Style_Layer.CurrentCell.RowIndex].Value.ToString();
                String layerMaterial = this.DataGridView_Dock_Style_Layer["dgvColLayerMaterial", this.DataGridView_Dock_Style_Layer.CurrentCell.RowIndex].Value.ToString();
                Double jobThickness = (double)this.DataGridView_Dock_Style_Layer["dgvColLayerThickness", this.DataGridView_Dock_Style_Layer.CurrentCell.RowIndex].Value;

                TemplateCategory category = TemplateCategories.GetCategoryFromNewDisplayCategory(cell.Category);

                MethodInfo mi = SettingsData.Globals.Execute;
                // The category is passed as its integer value and the words are joined with
                // spaces.
                mi.Invoke(SettingsData.Globals.MdiParent, new object[] {
                    string.Format("TSSHSetup.tsSHCreateTemplateWithMaterial {0} {1} {2} {3}", (int)category, layerName, layerMaterial, jobThickness) });

                this.DataGridView_Dock_Style_Layer.CancelEdit();
                this.DataGridView_Dock_Style_Layer.EndEdit();

                // The template list is reloaded afterwards. It rebuilds only when the template
                // count has changed since the last load.
                this.LoadTemplateMapLibrary();
            }
        }

        /// <summary>
        /// Runs while a cell is in edit. Typed material text is trimmed and stored. An auto-calc
        /// category header chosen in the template column cancels validation and restores the old
        /// value. An empty template becomes "Set ToolPathing".
        /// </summary>
        private void dataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (this.DataGridView_Dock_Style_Layer.IsCurrentCellInEditMode)
            {
                if (this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColLayerMaterial")
                {
                    this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Value = this.DataGridView_Dock_Style_Layer.EditingControl.Text.Trim();
                }
                else if (this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColTemplateMap")
                {
                    string templateText = this.DataGridView_Dock_Style_Layer.EditingControl.Text.Trim();

                    if (templateText.Length > 0)
                    {
                        // The check reads gmlmboxTempMap.Current, the position of the binding
                        // source behind the combo. Category headers carry no template, which is
                        // what the null test picks out.
                        TemplateMapItemWithStyle current = (TemplateMapItemWithStyle)gmlmboxTempMap.Current;

                        if (current != null && current.Template == null &&
                            (current.Category == TemplateCategoryDisplay.AutoCalcCategory
                            || current.Category == TemplateCategoryDisplay.AutoCalcPlasmaMLECategory
                            || current.Category == TemplateCategoryDisplay.AutoCalcMLECategory
                            || current.Category == TemplateCategoryDisplay.AutoCalcPlasmaCategory
                            || current.Category == TemplateCategoryDisplay.AutoCalcOxyFuelCategory
                            || current.Category == TemplateCategoryDisplay.AutoCalcOxyFuelMLECategory))
                        {
                            // Cancelling keeps the cell in edit, and the editor shows the stored
                            // value again.
                            e.Cancel = true;
                            templateText = this.DataGridView_Dock_Style_Layer[e.ColumnIndex, e.RowIndex].Value.ToString();
                            this.DataGridView_Dock_Style_Layer.EditingControl.Text = templateText;
                        }
                    }
                    else
                    {
                        this.DataGridView_Dock_Style_Layer.EditingControl.Text = "Set ToolPathing";
                    }
                }
            }
        }

        /// <summary>
        /// Hides the name-error tooltip when leaving a name cell in edit, clears the row's error
        /// text and realigns the header checkboxes.
        /// </summary>
        private void dataGridView_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (this.DataGridView_Dock_Style_Layer.IsCurrentCellInEditMode && this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColLayerName")
            {
                this.ttLayers.Hide(this.DataGridView_Dock_Style_Layer.EditingControl);
            }

            this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].ErrorText = string.Empty;
            PositionCheckBox();
        }

        /// <summary>
        /// Handles grid data errors itself. The grid neither throws nor shows its own dialog, and
        /// the message goes into the row's error text.
        /// </summary>
        private void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.Cancel = true;
            e.ThrowException = false;

            // An existing row error is kept when the grid gives no exception.
            if (this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].ErrorText != string.Empty && e.Exception == null)
            {
                return;
            }

            string s;

            if (e.Exception == null)
            {
                s = "An unknown program error ocurred";
            }
            else
            {
                s = e.Exception.Message;

                // A FormatException wrapped in TargetInvocationException gets the numeric-value
                // message. Other exceptions show their own message.
                if (e.Exception is System.Reflection.TargetInvocationException)
                {
                    if (e.Exception.InnerException is System.FormatException)
                    {
                        s = "Please enter a numeric value greater than 0.";
                    }
                }
            }

            // The column header is appended. For example, a bad thickness gives: Please enter a
            // numeric value greater than 0. in the "Thickness" column.
            s += " in the \"" + this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].HeaderText + "\" column.";
            this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].ErrorText = s;
        }

        /// <summary>
        /// Runs only in the editing modes, and only when the row is dirty or being added. It
        /// rejects empty names and combinations that already exist, showing a tooltip, and on the
        /// job tab it can swap a new row for an existing library row. Every rejection sets e.Cancel
        /// so focus stays on the row.
        /// </summary>
        private void dataGridView_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (_IsImportOnly == false)
            {
                if (this.DataGridView_Dock_Style_Layer.IsCurrentRowDirty || this._inAddOrEdit)
                {
                    // name is empty
                    if (this.DataGridView_Dock_Style_Layer["dgvColLayerName", e.RowIndex].Value != null && this.DataGridView_Dock_Style_Layer["dgvColLayerName", e.RowIndex].Value.ToString().Trim().Length < 1)
                    {
                        // Only a non-null, blank name is rejected. Validation continues so the
                        // later checks can still run.
                        this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].ErrorText = "A value is required for this layer name";
                        e.Cancel = true;
                    }

                    // With ATP loaded, rows are library rows identified by name, material and
                    // thickness together.
                    if (_isATPLoaded)
                    {
                        // Blank material with a non-empty thickness cancels with its own message
                        // and stops here.
                        if (this.DataGridView_Dock_Style_Layer["dgvColLayerMaterial", e.RowIndex].Value != null && this.DataGridView_Dock_Style_Layer["dgvColLayerMaterial", e.RowIndex].Value.ToString().Trim().Length < 1
                            && this.DataGridView_Dock_Style_Layer["dgvColLayerThickness", e.RowIndex].Value != null && this.DataGridView_Dock_Style_Layer["dgvColLayerThickness", e.RowIndex].Value.ToString().Length > 0)
                        {
                            this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].ErrorText = "A name is required is you enter a matching template.";
                            e.Cancel = true;

                            return;
                        }

                        if (this.DataGridView_Dock_Style_Layer["dgvColLayerName", e.RowIndex].Value != null && this.DataGridView_Dock_Style_Layer["dgvColLayerName", e.RowIndex].Value.ToString().Trim().Length > 0)
                        {
                            bool jobSpecificLayers = ctMgrNon.SelectedTab == tpMgrJob;

                            string layerName = this.DataGridView_Dock_Style_Layer["dgvColLayerName", e.RowIndex].Value.ToString();
                            string layerMaterial = this.DataGridView_Dock_Style_Layer["dgvColLayerMaterial", e.RowIndex].Value.ToString();
                            double layerThickness = (double)this.DataGridView_Dock_Style_Layer["dgvColLayerThickness", e.RowIndex].Value;

                            // The current item is a DataRowView over a library row. Its ID lets an
                            // unchanged row match itself without counting as a duplicate.
                            int currentId = ((ToolShopDataSet.LayerLibraryRow)((DataRowView)gmlmboxLayerManager.Current).Row).ID;

                            ToolShopDataSet.LayerLibraryRow row = _Database.LayersLibrary.DataSetFind(layerName, layerMaterial, layerThickness);

                            // A different row with the same name, material and thickness is a
                            // duplicate, with one exception handled just below.
                            if (row != null && currentId != row.ID)
                            {
                                bool onJob = row.CurrentJob;

                                // On the job tab, a new row that matches a library row not yet in
                                // the job, with a material the machine knows, is dropped. The
                                // existing library row is put into the job instead.
                                if (jobSpecificLayers && _inAddOrEdit && onJob == false)
                                {
                                    // "UNDEF" material or thickness 0 on the new row matches any
                                    // machined value. For example, UNDEF with 0 passes whenever
                                    // the machined list is non-empty.
                                    if (_machinedMaterials.Exists(p => (p.Name == row.Material || layerMaterial == "UNDEF") && (p.Thickness == row.Thickness || layerThickness == 0)))
                                    {
                                        // Handlers are detached while the new row is removed, so
                                        // the removal does not start another validation.
                                        RemoveGridViewEventHandlers();
                                        gmlmboxLayerManager.RemoveCurrent();
                                        AddGridViewEventHandlers();
                                        this._Database.LayersLibrary.DataSetSetLayerCurrentJob(row.Name, row.Material, row.Thickness, true);
                                        return;
                                    }

                                    this.ttLayers.Active = true;
                                    this.ttLayers.Show(string.Format("The layer name '{0}' is not defined in the material database.  Please do not add a layer unless you also add its material and thickness.", layerName),
                                        this,
                                        this.DataGridView_Dock_Style_Layer.Width / 2,
                                        this.DataGridView_Dock_Style_Layer.Height / 2,
                                        5000);

                                    this.exButMakeCurrent.Enabled = false;
                                    LayerReadOnly = false;
                                    e.Cancel = true;
                                    return;
                                }

                                // The duplicate message prints a thickness of 0 as "UNDEF".
                                string infoString = string.Empty;

                                if (layerThickness > 0)
                                {
                                    infoString = SettingsData.Units.GetNumberString(layerThickness, null) + SettingsData.Units.UnitPostfix;
                                }
                                else
                                {
                                    infoString = "UNDEF";
                                }

                                this.ttLayers.Active = true;
                                this.ttLayers.Show(string.Format("Layer '{0}' with Material '{1}' and  Thickness '{2}' is already defined.  Please set a new name, material or thickness.", layerName, layerMaterial, infoString),
                                    this,
                                    this.DataGridView_Dock_Style_Layer.Width / 2,
                                    this.DataGridView_Dock_Style_Layer.Height / 2,
                                    5000);

                                this.exButMakeCurrent.Enabled = false;
                                LayerReadOnly = false;
                                e.Cancel = true;
                                return;
                            }

                            // A new combination. When adding, the typed name is written into the
                            // row. On the job tab, the material and thickness must then be known
                            // to the machine.
                            if (row == null)
                            {
                                bool reset = false;

                                if (this._inAddOrEdit)
                                {
                                    ((DataRowView)gmlmboxLayerManager.Current)[ToolShopDataSet.LayerLibraryTable.NameColumn.ColumnName] = layerName;

                                    // A name already in the job for this material and thickness is
                                    // refused. Otherwise the material check below runs.
                                    if (jobSpecificLayers)
                                    {
                                        ToolShopDataSet.LayerLibraryRow currentOnJob = _Database.LayersLibrary.DataSetFind(layerName, layerMaterial, layerThickness);

                                        if (currentOnJob != null && currentOnJob.CurrentJob)
                                        {
                                            this.ttLayers.Active = true;
                                            this.ttLayers.Show(string.Format("The name '{0}' is already defined for this material and thickness.  Please create a unique new one. 'currentOnJob' is true.", layerName), this,
                                                this.DataGridView_Dock_Style_Layer.Width / 2,
                                                this.DataGridView_Dock_Style_Layer.Height / 2,
                                                5000);

                                            this.exButMakeCurrent.Enabled = false;
                                            LayerReadOnly = false;
                                            e.Cancel = true;
                                        }
                                        else
                                        {
                                            reset = true;
                                        }
                                    }
                                }
                                else if (jobSpecificLayers)
                                {
                                    // Editing an existing row's combination on the job tab also
                                    // requires a known material and thickness.
                                    reset = true;
                                }

                                if (reset == true)
                                {
                                    // The same wildcard rule as above applies: "UNDEF" or 0 on the
                                    // edited row matches any machined value.
                                    if (!_machinedMaterials.Exists(p => (p.Name == layerMaterial || layerMaterial == "UNDEF") && (p.Thickness == layerThickness || layerThickness == 0)))
                                    {
                                        this.ttLayers.Active = true;
                                        this.ttLayers.Show(string.Format("The layer name '{0}' is not defined in the material database.  Please do not add a layer unless you also add its material and thickness.", layerName), this,
                                            this.DataGridView_Dock_Style_Layer.Width / 2,
                                            this.DataGridView_Dock_Style_Layer.Height / 2,
                                            5000);

                                        this.exButMakeCurrent.Enabled = false;
                                        LayerReadOnly = false;
                                        e.Cancel = true;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    else if (this.DataGridView_Dock_Style_Layer["dgvColLayerName", e.RowIndex].Value != null)
                    {
                        // Without ATP, names must be unique in the binding. A match at another
                        // position is refused.
                        string currentLayerName = this.DataGridView_Dock_Style_Layer["dgvColLayerName", e.RowIndex].Value.ToString();
                        int layerByName = this.gmlmboxLayerManager.Find("Name", currentLayerName);

                        if (layerByName != -1 && layerByName != this.gmlmboxLayerManager.Position)
                        {
                            this.ttLayers.Show(string.Format("The name '{0}' is already defined in the Layer Library.  Please create a unique new one and/or use the modify function to edit it.", currentLayerName), this,
                                this.DataGridView_Dock_Style_Layer.Width / 2,
                                this.DataGridView_Dock_Style_Layer.Height / 2,
                                5000);

                            this.exButMakeCurrent.Enabled = false;
                            LayerReadOnly = false;
                            e.Cancel = true;
                            return;
                        }

                        // A new layer gets OriginalName equal to its name, so SaveChanges treats
                        // it as an addition, not as a rename of some other layer.
                        if (_inAddOrEdit)
                        {
                            ((Layer)gmlmboxLayerManager.Current).OriginalName = currentLayerName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after a row passes validation. It locks names, re-enables the buttons that adding
        /// or renaming disabled, and ends add mode.
        /// </summary>
        private void dataGridView_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            LayerReadOnly = true;

            BindingSource bs = (BindingSource)DataGridView_Dock_Style_Layer.DataSource;

            // While renaming, the last row of _DefaultLayerList is committed with EndNew.
            if (bs.DataSource.GetType() != typeof(System.Data.DataView))
            {
                if (_inRemove)
                {
                    this._DefaultLayerList.EndNew(this.DataGridView_Dock_Style_Layer.Rows.Count - 1);
                }
            }

            // New and Remove come back only in the editing modes.
            if (_IsImportOnly == false)
            {
                this.exButRflush.Enabled = true;
                this.exButMakeCurrent.Enabled = true;
            }

            if (_isATPLoaded == true)
            {
                this.cbAllLayersImp.Enabled = true;
                this.cbAllJobsDef.Enabled = true;
            }

            _inAddOrEdit = false;
        }

        /// <summary>
        /// Adding rows enables the row buttons in the editing modes, and Export and Import as well
        /// with ATP loaded.
        /// </summary>
        private void dataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            if (this.DataGridView_Dock_Style_Layer.Rows.Count > 0 && _IsImportOnly == false)
            {
                this.exButUpdate.Enabled = true;

                if (_isATPLoaded == true)
                {
                    this.cbAllJobsDef.Enabled = true;
                    this.butExport.Enabled = true;
                    this.butImport.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Applies the same empty-grid rules as EnableOrDisableControlsToolbar when the last row is
        /// removed. It also re-enables New and Reset Filter if a removal ends an add in progress.
        /// </summary>
        private void dataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            if (this.DataGridView_Dock_Style_Layer.Rows.Count == 0)
            {
                this.exButMakeCurrent.Enabled = false;
                this.exButUpdate.Enabled = false;
                this.cbAllJobsDef.Enabled = false;
                this.butExport.Enabled = false;

                if (_isATPLoaded == false)
                {
                    this.butImport.Enabled = false;
                }
                else
                {
                    if (_IsImportOnly == true || ctMgrNon.SelectedTab == tpMgrJob)
                    {
                        this.butImport.Enabled = false;
                    }
                    else
                    {
                        this.butImport.Enabled = true;
                    }
                }
            }

            if (_inAddOrEdit == true)
            {
                this.exButRflush.Enabled = true;
                this.cbAllLayersImp.Enabled = true;
            }
        }

        /// <summary>
        /// Runs from the Reset Job Filter button. It moves to the current row's template cell and,
        /// when that cell has a real value and no error, opens the template in the external setup
        /// command. The templates are then reloaded and the cell is updated with the result.
        /// </summary>
        private void dataGridView_ColumnSelectionChanged(object sender, EventArgs e)
        {
            if (this.DataGridView_Dock_Style_Layer.CurrentRow != null)
            {
                this.DataGridView_Dock_Style_Layer.ClearSelection();
                // Any previous selection is cleared, so only the template cell stays selected.
                this.DataGridView_Dock_Style_Layer.CurrentCell = this.DataGridView_Dock_Style_Layer["dgvColTemplateMap", this.DataGridView_Dock_Style_Layer.CurrentRow.Index];
                this.DataGridView_Dock_Style_Layer.CurrentCell.Selected = true;

                // Cells showing an error, empty values and "Set ToolPathing" end here with nothing
                // launched.
                if (this.DataGridView_Dock_Style_Layer.CurrentCell.ErrorText.Length < 1)
                {
                    string val = this.DataGridView_Dock_Style_Layer.CurrentCell.Value.ToString();

                    if (val.Length > 0)
                    {
                        if (val != "Set ToolPathing")
                        {
                            DataGridViewComboBoxCell combo = ((DataGridViewComboBoxCell)this.DataGridView_Dock_Style_Layer.CurrentCell);

                            this.DataGridView_Dock_Style_Layer.BeginEdit(true);
                            // The item is the Current of the cell's binding source, either the
                            // full list or the filtered one.
                            TemplateMapItemDisplay templateMapItemFix = (TemplateMapItemDisplay)((BindingSource)combo.DataSource).Current;

                            if (TemplateCategories.IsNewItem(templateMapItemFix) == false)
                            {
                                String layerName = this.DataGridView_Dock_Style_Layer["dgvColLayerName", combo.RowIndex].Value.ToString();
                                String layerMaterial = this.DataGridView_Dock_Style_Layer["dgvColLayerMaterial", combo.RowIndex].Value.ToString();
                                Double jobThickness = (double)this.DataGridView_Dock_Style_Layer["dgvColLayerThickness", combo.RowIndex].Value;

                                // A default entry is first resolved through the row's material and
                                // thickness to its template file. The file is passed on when
                                // found; otherwise the displayed value is passed.
                                bool IsDefaultItem = TemplateCategories.IsDefaultItem(templateMapItemFix);

                                if (IsDefaultItem)
                                {
                                    string defFileName = string.Empty;
                                    string str = _Database.MaterialTemplates.DatasetGetTemplateByMaterialAndThickness(layerMaterial, jobThickness, TemplateCategories.GetCategoryFromDefaultDisplayCategory(templateMapItemFix.Category), out defFileName);
                                    if (str != null) { val = str; }
                                }

                                MethodInfo mi = SettingsData.Globals.Execute;
                                object[] objt1 = new object[1];
                                // The arguments are the template, True, the layer name, the
                                // material and the thickness, separated by spaces.
                                objt1[0] = string.Format("TSSHSetup.tsSHSetupMaterialAuto {0} {1} {2} {3} {4}", val, bool.TrueString, layerName, layerMaterial, jobThickness);

                                // The command's result is read as a string and may be null.
                                string templateString = (string)mi.Invoke(SettingsData.Globals.MdiParent, objt1);

                                this.LoadTemplateMapLibrary();

                                this.DataGridView_Dock_Style_Layer.Refresh();

                                // For a concrete template, the lists are rebound. The cell falls
                                // back to "Set ToolPathing" when the template has disappeared, and
                                // takes the command's returned name when there is one.
                                if (IsDefaultItem == false)
                                {
                                    this.gmlmboxTempMap.ResetBindings(false);
                                    this.bsTemplateMap.ResetBindings(false);

                                    int idex = ((BindingSource)combo.DataSource).Find("Name", templateMapItemFix.Name);

                                    if (idex == -1)
                                    {
                                        this.DataGridView_Dock_Style_Layer.CurrentCell.Value = "Set ToolPathing";
                                    }

                                    if (templateString != null)
                                    {
                                        this.DataGridView_Dock_Style_Layer.CurrentCell.Value = templateString;
                                    }
                                }
                            }
                            else
                            {
                                // New entries are not opened; the edit is cancelled.
                                this.DataGridView_Dock_Style_Layer.CancelEdit();
                            }

                            // Validate commits the edit through the usual validation events.
                            this.Validate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In ATP import-only mode, repaints the lock state on every row paint. While merging with
        /// other layers present, every cell except Import on ordinary rows is greyed and read-only,
        /// and on default or merged rows only Visible and Locked are. Otherwise those cells are
        /// restored.
        /// </summary>
        private void dataGridView_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            if (_isATPLoaded == true && _IsImportOnly == true)
            {
                // The row name is compared as stored, without upper-casing.
                if (this.DataGridView_Dock_Style_Layer[("dgvColLayerName"), e.RowIndex].Value.ToString() != _defaultLayer &&
                    this.DataGridView_Dock_Style_Layer[("dgvColLayerName"), e.RowIndex].Value.ToString() != _mergedDefaultLayer)
                {
                    foreach (DataGridViewCell cell in this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].Cells)
                    {
                        if (this.DataGridView_Dock_Style_Layer.Columns[cell.ColumnIndex].Name != "dgvColImport")
                        {
                            if (_mergeToDefaultLayer && _layerExists)
                            {
                                cell.Style.ForeColor = Color.DarkGray;
                                cell.ReadOnly = true;
                                // Greyed checkboxes get the flat style; restored ones go back to
                                // standard.
                                if (cell is DataGridViewCheckBoxCell)
                                {
                                    ((DataGridViewCheckBoxCell)cell).FlatStyle = FlatStyle.Flat;
                                }
                            }
                            else
                            {
                                cell.Style.ForeColor = Color.Black;
                                cell.ReadOnly = false;
                                if (cell is DataGridViewCheckBoxCell)
                                {
                                    ((DataGridViewCheckBoxCell)cell).FlatStyle = FlatStyle.Standard;
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (DataGridViewCell cell in this.DataGridView_Dock_Style_Layer.Rows[e.RowIndex].Cells)
                    {
                        if (this.DataGridView_Dock_Style_Layer.Columns[cell.ColumnIndex].Name == "dgvColVisible" ||
                            this.DataGridView_Dock_Style_Layer.Columns[cell.ColumnIndex].Name == "dgvColLocked")
                        {
                            if (_mergeToDefaultLayer && _layerExists)
                            {
                                cell.Style.ForeColor = Color.DarkGray;
                                cell.ReadOnly = true;
                                if (cell is DataGridViewCheckBoxCell)
                                {
                                    ((DataGridViewCheckBoxCell)cell).FlatStyle = FlatStyle.Flat;
                                }
                            }
                            else
                            {
                                cell.Style.ForeColor = Color.Black;
                                cell.ReadOnly = false;
                                if (cell is DataGridViewCheckBoxCell)
                                {
                                    ((DataGridViewCheckBoxCell)cell).FlatStyle = FlatStyle.Standard;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region toolbar Events

        /// <summary>
        /// Runs from exButRflush. It appends a new row, moves to it and starts editing its name,
        /// with the other buttons disabled until dataGridView_RowValidated re-enables them.
        /// </summary>
        private void exButNew_Click(object sender, EventArgs e)
        {
            // Handlers are detached so appending and moving rows does not validate the row being
            // left.
            RemoveGridViewEventHandlers();

            BindingSource bsDataSource = (BindingSource)(this.DataGridView_Dock_Style_Layer.DataSource);

            // A library row is made by addModifyItem_AddingNew alone, with new rows left off:
            // Mono's AddNew adds the row the handler made to the list a second time, which the
            // library's DataView refuses, and Mono's grid adds a row of its own to an empty list
            // while new rows are allowed.
            if (bsDataSource.List is BindingSource)
            {
                addModifyItem_AddingNew(bsDataSource, new AddingNewEventArgs());
            }
            else
            {
                bsDataSource.AllowNew = true;
                bsDataSource.AddNew();
                bsDataSource.AllowNew = false;
            }

            // Moves to the last position. For example, 5 rows select position 4, and an empty
            // source stays at 0.
            bsDataSource.Position = bsDataSource.Count > 0 ? bsDataSource.Count - 1 : 0;

            // Unlocks the name column and opens the current cell for typing.
            LayerReadOnly = false;
            this.DataGridView_Dock_Style_Layer.BeginEdit(true);

            this.exButRflush.Enabled = false;
            this.exButMakeCurrent.Enabled = false;
            this.cbAllLayersImp.Enabled = false;
            this.cbAllJobsDef.Enabled = false;

            // Set last, so the row validation and click handlers treat the row as new from here
            // on.
            this._inAddOrEdit = true;

            this.AddGridViewEventHandlers();
        }

        /// <summary>
        /// Runs from the Remove button. It puts the current row's name into in-place editing and
        /// marks _inRemove, which dataGridView_CellLeave clears when the cell is left.
        /// </summary>
        private void exButMakeCurrent_Click(object sender, EventArgs e)
        {
            this._inRemove = true;
            this.exButMakeCurrent.Enabled = false;
            LayerReadOnly = false;
            this.DataGridView_Dock_Style_Layer.CurrentCell = this.DataGridView_Dock_Style_Layer[("dgvColLayerName"), DataGridView_Dock_Style_Layer.CurrentRow.Index];
            this.DataGridView_Dock_Style_Layer.BeginEdit(true);
        }

        /// <summary>
        /// Ends name editing. Without ATP this happens when leaving the name cell; with ATP, when
        /// _inRemove is set or when leaving the thickness cell. Names are then locked, buttons
        /// re-enabled and the form validated so the edit commits.
        /// </summary>
        private void dataGridView_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            if ((!this._isATPLoaded && this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColLayerName")
                || (this._isATPLoaded && (this._inRemove || this.DataGridView_Dock_Style_Layer.Columns[e.ColumnIndex].Name == "dgvColLayerThickness")))
            {
                LayerReadOnly = true;

                if (_IsImportOnly == false)
                {
                    this.exButRflush.Enabled = true;
                    this.exButMakeCurrent.Enabled = true;
                }

                this._inRemove = false;
                this.Validate();
            }
        }

        #endregion

        #region update Import Out status

        /// <summary>
        /// Writes the dialog's state back and then saves the layer settings in every mode.
        /// Import-only mode updates library rows and LayersImported from _LayersList. ATP editing
        /// mode copies library rows into LayerSet and moves entities for renamed rows. Non-ATP mode
        /// applies _DefaultLayerList, the deletions and the additions to LayerSet.
        /// </summary>
        private void SaveChanges()
        {
            if (_isATPLoaded == true)
            {
                if (_IsImportOnly == true)
                {
                    string previousName = string.Empty;

                    foreach (Layer l in _LayersList)
                    {
                        // Merged rows get the default name back before the lookup, so they update
                        // or create the default layer's row. The list item itself is renamed.
                        if (l.Name == "MERGED-" + SettingsData.Globals.DefaultLayer)
                        {
                            l.Name = SettingsData.Globals.DefaultLayer;
                        }

                        ToolShopDataSet.LayerLibraryRow row = _Database.LayersLibrary.DataSetFind(l.Name, l.Material, l.Thickness);

                        // A combination missing from the library is added as a new row. An
                        // existing row gets only its flags and template, since material and
                        // thickness are the key.
                        if (row == null)
                        {
                            _Database.LayersLibrary.DataSetAdd(new Layer(l.Name, l.LayerType, l.Visible, l.Locked, l.Import, l.Hierarchy, l.InvertShapes, l.ToolpathingTemplate, l.Material, l.Thickness));
                        }
                        else
                        {
                            row.Visible = l.Visible;
                            row.Locked = l.Locked;
                            row.Import = l.Import;
                            row.Hierarchy = l.Hierarchy;
                            row.InvertShapes = l.InvertShapes;
                            row.ToolpathingTemplate = l.ToolpathingTemplate;
                        }

                        // Visible and Locked are set library-wide once for each run of consecutive
                        // rows with the same name.
                        if (previousName != l.Name)
                        {
                            previousName = l.Name;
                            _Database.LayersLibrary.DataSetSetLayerVisible(previousName, l.Visible);
                            _Database.LayersLibrary.DataSetSetLayerLocked(previousName, l.Locked);
                        }

                        // LayersImported is updated last; the lookup uses the restored name.
                        this.UpdateCurrentLayerList(l);
                    }
                }
                else
                {
                    // The filter is removed and changes accepted, so every library row is visited
                    // with its saved values.
                    gmlmboxLayerManager.RemoveFilter();
                    _Database.LayersLibrary.DataSetAcceptChanges(false);

                    string previousName = string.Empty;

                    foreach (ToolShopDataSet.LayerLibraryRow row in _Database.LayersLibrary.DataSetGetRows(null))
                    {
                        // Each name is handled once, at the first of a run of consecutive rows
                        // with that name.
                        if (previousName == string.Empty || previousName != string.Empty && row.Name != previousName)
                        {
                            previousName = row.Name;

                            // An unrenamed in-job row missing from LayerSet is added as a cutting
                            // layer. All its fields are then copied onto the LayerSet entry.
                            if (row.Name == row.OriginalName)
                            {
                                if (row.CurrentJob && !_Database.LayerSet.ContainsKeyInCapital(row.Name))
                                {
                                    _Database.LayerSet.Add(new KeyValuePair<string, Layer>(row.Name, new Layer(row.Name, LayerType.Cutting)));
                                }

                                string currentName = _Database.LayerSet.FindKeyInCapital(row.Name);
                                if (currentName != null)
                                {
                                    _Database.LayerSet[currentName].Visible = row.Visible;
                                    _Database.LayerSet[currentName].Locked = row.Locked;
                                    _Database.LayerSet[currentName].Import = row.Import;
                                    _Database.LayerSet[currentName].Hierarchy = row.Hierarchy;
                                    _Database.LayerSet[currentName].InvertShapes = row.InvertShapes;
                                    _Database.LayerSet[currentName].ToolpathingTemplate = row.ToolpathingTemplate;
                                    _Database.LayerSet[currentName].Material = row.Material;
                                    _Database.LayerSet[currentName].Thickness = row.Thickness;
                                }
                            }
                            else
                            {
                                // A renamed row moves every entity from the old layer to the new
                                // name. The move is grouped for undo and the layer data is
                                // refreshed afterwards.
                                string currentName = _Database.EntitiesByLayer.FindKeyInCapital(row.OriginalName);
                                if (currentName != null)
                                {
                                    _Database.EnableMutipleUndo();
                                    // The entities are copied to a list first, so the loop does
                                    // not enumerate the collection that SetLayer works on.
                                    List<Entity> entities = new List<Entity>(_Database.EntitiesByLayer[currentName].Values);

                                    foreach (Entity entity in entities)
                                    {
                                        _Database.SetLayer(entity, row.Name);
                                    }

                                    _Database.DisableMutipleUndo();
                                    _Database.RefreshAllLayerData();
                                }
                            }
                        }
                    }

                    // The layer combo is notified once, after all rows are processed.
                    _Database.OnSelectionChangedForLayerListComboBox();
                }
            }
            else
            {
                // Unrenamed layers are added to LayerSet when missing and their flags and template
                // copied. Material and thickness are not copied in this mode.
                foreach (Layer layerItem in _DefaultLayerList)
                {
                    if (layerItem.Name == layerItem.OriginalName)
                    {
                        if (!this._Database.LayerSet.ContainsKeyInCapital(layerItem.Name))
                        {
                            this._Database.LayerSet.Add(new KeyValuePair<string, Layer>(layerItem.Name, new Layer(layerItem.Name, LayerType.Cutting)));
                        }

                        string currentName = this._Database.LayerSet.FindKeyInCapital(layerItem.Name);
                        if (currentName != null)
                        {
                            this._Database.LayerSet[currentName].Visible = layerItem.Visible;
                            this._Database.LayerSet[currentName].Locked = layerItem.Locked;
                            this._Database.LayerSet[currentName].Import = layerItem.Import;
                            this._Database.LayerSet[currentName].Hierarchy = layerItem.Hierarchy;
                            this._Database.LayerSet[currentName].InvertShapes = layerItem.InvertShapes;
                            this._Database.LayerSet[currentName].ToolpathingTemplate = layerItem.ToolpathingTemplate;
                        }
                    }
                    else
                    {
                        // A renamed layer moves its entities as in the ATP path, then replaces its
                        // LayerSet entry with a new Layer under the new name.
                        string currentName = this._Database.EntitiesByLayer.FindKeyInCapital(layerItem.OriginalName);
                        if (currentName != null)
                        {
                            this._Database.EnableMutipleUndo();
                            List<Entity> entities = new List<Entity>(this._Database.EntitiesByLayer[currentName].Values);

                            foreach (Entity entity in entities)
                            {
                                this._Database.SetLayer(entity, layerItem.Name);
                            }

                            this._Database.DisableMutipleUndo();
                            this._Database.RefreshAllLayerData();
                        }

                        currentName = this._Database.LayerSet.FindKeyInCapital(layerItem.OriginalName);
                        if (currentName != null)
                        {
                            Layer newLayer = new Layer(layerItem.Name,
                                layerItem.LayerType,
                                layerItem.Visible,
                                layerItem.Locked,
                                layerItem.Import,
                                layerItem.Hierarchy,
                                layerItem.InvertShapes,
                                layerItem.ToolpathingTemplate,
                                layerItem.Material,
                                layerItem.Thickness);

                            this._Database.LayerSet.Remove(currentName);
                            this._Database.LayerSet.Add(layerItem.Name, newLayer);
                        }
                    }
                }

                // delete layer
                foreach (string delItem in this._LayersToDelete)
                {
                    // Deletions run after the rename pass; names that LayerSet does not hold are
                    // ignored.
                    string currentName = this._Database.LayerSet.FindKeyInCapital(delItem);
                    if (currentName != null)
                    {
                        this._Database.LayerSet.Remove(currentName);
                    }
                }

                // add a new layer
                foreach (Layer newLayerItem in _DefaultLayerList)
                {
                    // Any list name still missing from LayerSet is added. A layer removed in the
                    // grid is no longer in _DefaultLayerList, so this pass does not bring it back.
                    if (!this._Database.LayerSet.ContainsKeyInCapital(newLayerItem.Name))
                    {
                        Layer newLayer = new Layer(newLayerItem.Name, LayerType.Cutting);
                        newLayer.Visible = newLayerItem.Visible;
                        newLayer.Locked = newLayerItem.Locked;
                        newLayer.Import = newLayerItem.Import;
                        newLayer.Hierarchy = newLayerItem.Hierarchy;
                        newLayer.InvertShapes = newLayerItem.InvertShapes;
                        newLayer.ToolpathingTemplate = newLayerItem.ToolpathingTemplate;
                        this._Database.LayerSet.Add(new KeyValuePair<string, Layer>(newLayerItem.Name, newLayer));
                    }
                }

                // Listeners are told about the non-ATP change and the layer combo is refreshed.
                this._Database.LayersLibrary.FireNonATPLayersChangedEvent();

                this._Database.OnSelectionChangedForLayerListComboBox();
            }

            // Runs in every mode, after all changes above.
            Layer.SaveLayerSettings(this._Database.LayersLibraryCollection);
        }

        #endregion

        /// <summary>
        /// Enter on the InvertShapes column commits the row and moves to the next row's name cell
        /// when the grid did not move on its own.
        /// </summary>
        private void DataGridView_Dock_Style_Layer_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (this.DataGridView_Dock_Style_Layer.Columns[this.DataGridView_Dock_Style_Layer.CurrentCell.ColumnIndex].Name == "dgvColInvertShape")
                {
                    int Row = this.DataGridView_Dock_Style_Layer.CurrentCell.RowIndex;
                    int Col = this.DataGridView_Dock_Style_Layer.CurrentCell.ColumnIndex;

                    // Moving focus to a button and back commits the cell being edited.
                    exButRflush.Select();
                    this.DataGridView_Dock_Style_Layer.Select();

                    // Moves only if the current cell is still the same one and a next row exists;
                    // the last row stays where it is.
                    if (this.DataGridView_Dock_Style_Layer.CurrentCell.RowIndex == Row)
                    {
                        if (this.DataGridView_Dock_Style_Layer.CurrentCell.ColumnIndex == Col)
                        {
                            if (this.DataGridView_Dock_Style_Layer.Rows.Count > (Row + 1))
                            {
                                Row += 1;
                                this.DataGridView_Dock_Style_Layer.CurrentCell = this.DataGridView_Dock_Style_Layer["dgvColLayerName", Row];
                            }
                        }
                    }

                    // Whichever cell is current afterwards is selected.
                    this.DataGridView_Dock_Style_Layer.CurrentCell.Selected = true;
                }
            }
        }
    }
}
