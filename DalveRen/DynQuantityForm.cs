/*
 * Shows a table of quantity, file name, material and thickness for files picked in a file dialog.
 * When the user confirms, it feeds those choices into the shared import-settings list and into the
 * dataset's imported layers and layer library. The constructor hooks OnOpenOk to the dialog's
 * FileOk, or calls it directly for a recent file; OnOpenOk builds ListFileDXF entries, reading
 * list files through genProcessFromList for filter index 4, and AddListFileLine adds one table row
 * per entry while appending it to importSettings. Because rows and entries are appended together,
 * the combo handlers and the OK click use a control's table row as the index into importSettings.
 * UpdateComboBoxes keeps each row's material and thickness boxes consistent, SetLayers resolves
 * every file layer against the layer library, and FormClosing validates materials, templates and
 * tools only after OK. Check-box handlers write straight into Globals_ATP and Globals, so some
 * paths detach them before setting boxes from code.
 */
#region Using Directives

using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Runtime.Serialization;
using System.Xml;

using ArtDataSet;
using SettingsData;
using ArtManagedLibrary;
using DataTools;
using CaldaRen;
using ArtTouch;
using ArtMessageBox;

#endregion // Using Directives

namespace DalveRen {
    public class DynQuantityForm : System.Windows.Forms.Form {

        #region Fields

        /// <summary>
        /// Dataset whose LayersLibrary, LayersImported and MaterialTemplates are read and rewritten
        /// by SetLayers, the OK click and the closing checks; the cancel handler rejects pending
        /// layer-library changes on it.
        /// </summary>
        private ArtTSDataBase dataSet;
        /// <summary>
        /// The caller's list, exposed unchanged through DxfImportSettings; AddListFileLine appends
        /// one entry per table row, and the row handlers index it by table row number.
        /// </summary>
        private System.Collections.Generic.List<ListFileDXF> importSettings;
        /// <summary>
        /// Nesting template names from Globals_ATP; reread after the template editor returns a
        /// name.
        /// </summary>
        private System.Collections.Generic.List<string> nestingTemplates;
        /// <summary>
        /// True only after the OK click; FormClosing runs its validation only when set, and Load
        /// and the cancel handler clear it.
        /// </summary>
        private bool okPressed;
        /// <summary>
        /// Dialog supplied by the caller; its FileOk stays hooked to OnOpenOk, so reopening it
        /// through Layer Defaults adds more rows.
        /// </summary>
        private OpenFileDialogTouch openFileDialog;
        private bool isImport;
        /// <summary>
        /// rowCount is the next free row of listLayoutPanel; okButtonTop and initialHeight are
        /// captured right after InitializeComponent so the advanced check box can restore the
        /// button position or shrink the form to 70% of its first height.
        /// </summary>
        private int rowCount, okButtonTop, initialHeight;
        /// <summary>
        /// When true, the constructor never shows the dialog and OnOpenOk uses recentFile instead
        /// of the dialog's selection.
        /// </summary>
        private bool isRecentFileList;
        private string recentFile;

        #endregion // Fields 

        #region Properties (1) 

        /// <summary>
        /// Same list object passed to the constructor, with accepted entries appended and edited in
        /// place.
        /// </summary>
        public System.Collections.Generic.List<ListFileDXF> DxfImportSettings {
            get { return this.importSettings; }
        }

        #endregion Properties 

        #region Constructors (1) 

        /// <summary>
        /// Fields must be set before OnOpenOk runs, because it runs inside this constructor, either
        /// directly for a recent file or from FileOk while ShowDialog blocks; the dialog's result
        /// is kept in openFileResult.
        /// </summary>
        public DynQuantityForm(OpenFileDialogTouch dlg, System.Collections.Generic.List<ListFileDXF> settings, ArtTSDataBase dataset, bool import, bool isRecentFileList, FltIndex recentFilterIndex, string recentFile) {
            this.importSettings = settings;
            this.isImport = import;
            this.isRecentFileList = isRecentFileList;
            this.recentFile = recentFile;
            this.dataSet = dataset;
            // Must precede the reads of Height and okButton.Top below and the rows OnOpenOk adds
            // to listLayoutPanel.
            this.InitializeComponent();

            this.initialHeight = Height;
            this.okButtonTop = this.okButton.Top;
            this.nestingTemplates = Globals_ATP.ReadNestingSettings();
            
            // AutoSize follows EnableATP so the form grows to include the advanced group box when
            // it is visible.
            if (Globals_ATP.EnableATP) {
                AutoSize = true;
            }
            else {
                AutoSize = false;
            }

            // The designer leaves this box checked, so CheckedChanged fires here only when
            // EnableATP is false, and its handler then hides atpGroupBox and shrinks the form to
            // 70% of initialHeight.
            this.enableATPCheckBox.Checked = Globals_ATP.EnableATP;
            this.openFileDialog = dlg;
            // Lets filter index 2 take several files; OnOpenOk rejects more than one file for the
            // other filters.
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.FileOk += this.OnOpenOk;

            if (this.isRecentFileList) {
                // No dialog is shown for a recent file, so the result is set to OK by hand and the
                // saved filter index is restored before OnOpenOk runs with null arguments.
                openFileResult = System.Windows.Forms.DialogResult.OK;
                this.openFileDialog.FilterIndex = (int)recentFilterIndex;
                OnOpenOk(openFileDialog, null);
            }
            else {
                // FileOk fires inside this call, so rows are built before ShowDialog returns; a
                // cancelled dialog adds no rows.
                this.openFileResult = this.openFileDialog.ShowDialog(ActiveForm);
            }
        }

        #endregion Constructors 

        #region Methods

        /// <summary>
        /// Asks DXFParserManaged.GetDXFLayers to process the entries and report indices to drop,
        /// removes those, then builds one four-column row per remaining entry: quantity, name,
        /// material and thickness. The starting selections come from UpdateComboBoxes and are
        /// copied back into the entry before it is appended to importSettings, so each entry
        /// matches its row from the start. A null or empty list does nothing.
        /// </summary>
        private void AddListFileLine(ref System.Collections.Generic.List<ListFileDXF> files) {
            if(files != null && files.Count > 0) {
                System.Collections.Generic.List<int> removedIndices = new System.Collections.Generic.List<int>();

                DXFParserManaged.GetDXFLayers(ref files, ref removedIndices);

                // Each reported index is looked up through findListFileDXF and that entry removed
                // before any rows are built.
                foreach(int index in removedIndices) {
                    ListFileDXF removed = ListFileDXF.findListFileDXF(files, index);

                    if (removed != null) {
                        files.Remove(removed);
                    }
                }

                // A set, so a name found both in the material library and among the worksheet
                // materials appears once in each material box.
                System.Collections.Generic.HashSet<string> materialNames = new System.Collections.Generic.HashSet<string>();

                foreach (SettingsData.ToolShopDataSet.MaterialLibraryRow row in MaterialLibrary.GetRows()) {
                    if (row != null && row.MaterialName != null) {
                        materialNames.Add(row.MaterialName);
                    }
                }

                foreach (Material material in Globals.WorksheetManager.GetWorkSheetMaterials()) {
                    if (material != null && material.Name != null) {
                        materialNames.Add(material.Name);
                    }
                }

                foreach (ListFileDXF file in files) {

                    NumericUpDown quantityUpDown = new NumericUpDown();
                    // Maximum is raised before Value is set because the default range is 0 to 100,
                    // so a quantity of 500 would make the Value setter throw; quantities outside 0
                    // to 100000 still throw.
                    quantityUpDown.Maximum = 100000;
                    quantityUpDown.Value = file.Quantity;
                    quantityUpDown.Dock = DockStyle.Fill;

                    Label fileLabel = new Label();
                    fileLabel.Text = file.FileName;
                    // Keeps an ampersand in a file name from being read as an access-key marker.
                    fileLabel.UseMnemonic = false;
                    fileLabel.Dock = DockStyle.Fill;
                    fileLabel.Margin = new System.Windows.Forms.Padding(2,2,2,2);

                    ComboBox materialBox = new ComboBox();
                    materialBox.Dock = DockStyle.Fill;
                    materialBox.Margin = new System.Windows.Forms.Padding(2,2,2,2);
                    materialBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    // Hooked before the first fill; UpdateComboBoxes unhooks both handlers while
                    // it sets selections, so the starting selection does not call back into them.
                    materialBox.SelectedIndexChanged += this.OnComboMaterialChanged;
                    materialBox.Items.Clear();

                    foreach (string m in materialNames) {
                        materialBox.Items.Add(m);
                    }

                    ComboBox thicknessBox = new ComboBox();
                    thicknessBox.Dock = DockStyle.Fill;
                    thicknessBox.Margin = new System.Windows.Forms.Padding(2,2,2,2);
                    thicknessBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    thicknessBox.SelectedIndexChanged += this.OnComboThicknessChanged;

                    // Null material and thickness tell UpdateComboBoxes to choose starting values
                    // from the entry or the worksheet material.
                    this.UpdateComboBoxes(materialBox, null, thicknessBox, null, file);

                    // Rows use columns 0 to 3; the change handlers find a row's partner box by
                    // stepping one column left or right in the same row.
                    this.listLayoutPanel.Controls.Add(quantityUpDown, 0, this.rowCount);
                    this.listLayoutPanel.SetColumnSpan(quantityUpDown, 1);
                    this.listLayoutPanel.Controls.Add(fileLabel, 1, this.rowCount);
                    this.listLayoutPanel.SetRowSpan(fileLabel, 1);
                    this.listLayoutPanel.Controls.Add(materialBox, 2, this.rowCount);
                    this.listLayoutPanel.SetRowSpan(materialBox, 1);
                    this.listLayoutPanel.Controls.Add(thicknessBox, 3, this.rowCount);
                    this.listLayoutPanel.SetRowSpan(thicknessBox, 1);
                    this.rowCount++;

                    // Copies the chosen material and thickness into the entry, since
                    // UpdateComboBoxes may have picked defaults that differ from what the entry
                    // held.
                    file.Material = materialBox.SelectedItem.ToString();
                    file.Thickness = ((ThicknessItem)thicknessBox.SelectedItem).ThicknessValue;
                    this.importSettings.Add(file);
                }
            }
        }

        /// <summary>
        /// FileOk handler, also called directly for a recent file with e null. It remembers the
        /// chosen folder, makes Globals.ToolShopDir the current directory, rejects several files
        /// unless filter index 2 is active, and for filter indices 2 and 4 builds entries and
        /// passes them to AddListFileLine; other filter indices add no rows here.
        /// </summary>
        private void OnOpenOk(Object source, System.ComponentModel.CancelEventArgs e) {
            OpenFileDialogTouch dialog = (OpenFileDialogTouch)source;
            if(dialog != null) {
                // Points the next opening of the dialog at the folder of the first chosen file.
                if(!String.IsNullOrWhiteSpace(dialog.FileName) && System.IO.File.Exists(dialog.FileName)) {
                    dialog.InitialDirectory = System.IO.Path.GetDirectoryName(dialog.FileName);
                }
            }

            bool fromDXT = false;
            System.Collections.Generic.List<ListFileDXF> fileList = new System.Collections.Generic.List<ListFileDXF>();
            Directory.CreateDirectory(Globals.ToolShopDir);
            // The directory is created first so SetCurrentDirectory does not fail; relative paths
            // checked later resolve against this folder.
            Directory.SetCurrentDirectory(Globals.ToolShopDir);

            if (dialog.FilterIndex == 4) {
                fromDXT = true;
            }

            // Skipped for a recent file, where e is null and only one name is used; cancelling
            // keeps the dialog open for a new choice.
            if (!isRecentFileList && dialog.FilterIndex != 2 && dialog.FileNames.Length > 1) {
                String actionString = isImport ? "Importing" : "Opening";
                MessageBoxEx.Show(String.Format("You may only select one file at a time when {0} in Quantity Edit Mode", actionString), "File Open Selection Error", MessageBoxButtons.OK, MessageBoxIcon.None);
                e.Cancel = true;
                return;
            }

            //if either DXF table or another DXF is selected
            if (dialog.FilterIndex == 2 || dialog.FilterIndex == 4) {

                string[] fileNames = isRecentFileList ? new string[] { recentFile } : dialog.FileNames;

                // Filter index 4 reads each chosen file as a list file; on failure the exception
                // is shown, the dialog is kept open when an event exists, and fileList stays empty
                // so no rows are added.
                if (fromDXT) {
                    try {
                        fileList = this.genProcessFromList(fileNames, fromDXT);
                    }
                    catch (Exception ex) {
                        String actionString = isImport ? "Import" : "open";
                        MessageBoxEx.Show(String.Format("An error occurred while attempting to {0} the files." + Environment.NewLine + Environment.NewLine + "Exception Type=" + ex.GetType().ToString() + " ,Message=" + ex.Message, actionString.ToLower()), actionString, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        if (e != null) {
                            e.Cancel = true;
                        }
                    }
                }
                else {

                    foreach (string name in fileNames) {
                        // Filter index 2 takes each chosen file as a drawing with quantity 1;
                        // material and thickness are chosen later by UpdateComboBoxes.
                        fileList.Add(new ListFileDXF(name, 1));
                    }
                }

                this.AddListFileLine(ref fileList);
            }
        }

        /// <summary>
        /// Reads list files that describe drawings and returns one entry for each described drawing
        /// found on disk. XML, XLS, XLSX, XLM and CSV files become properties keyed by upper-case
        /// names; other extensions add nothing. A second pass turns QUANTITY, MATERIAL and
        /// THICKNESS properties into fields. Parsing exceptions reach the caller, where OnOpenOk
        /// catches them.
        /// </summary>
        public System.Collections.Generic.List<ListFileDXF> genProcessFromList(string[] files, bool fromDXT) {
            System.Collections.Generic.List<ListFileDXF> ret = new System.Collections.Generic.List<ListFileDXF>();

            foreach (string file in files) {
                // get the rest of the properties from the list file
                string dir = System.IO.Path.GetDirectoryName(file) + @"\";
                string fileExt = System.IO.Path.GetExtension(file).ToUpper();

                switch (fileExt) {
                    //if this file is an XML file
                    case ".XML":
                        XmlDocument dataSheetXML = new XmlDocument();
                        // A null resolver keeps the load from fetching external DTDs or entities.
                        dataSheetXML.XmlResolver = null;
                        dataSheetXML.Load(file);
                        // Each PDXML element describes one drawing, and each of its children must
                        // hold Name and Value elements.
                        XmlNodeList docNodes = dataSheetXML.GetElementsByTagName("PDXML");
                        foreach (XmlNode docNode in docNodes) {
                            // create a new file description
                            ListFileDXF fd = new ListFileDXF(fromDXT);
                            
                            //for each child node
                            foreach (XmlNode subNode in docNode) {
                                if (subNode["Name"].InnerText.ToUpper() == "FILENAME") {
                                    fd.FileName = subNode["Value"].InnerText;
                                    // Only a name with no backslash gets the list file's folder,
                                    // so inside C:\jobs\list.xml the name part1.dxf becomes
                                    // C:\jobs\part1.dxf, while sub\part1.dxf stays relative to the
                                    // current directory. XML names keep their case; spreadsheet
                                    // and CSV names are upper-cased.
                                    if (!fd.FileName.Contains(@":\") && !fd.FileName.Contains(@"\")) {
                                        fd.FileName = dir + fd.FileName;
                                    }
                                }
                                else {
                                    // Other names become upper-case property keys, matched later
                                    // against ListFileDXF.QUANTITY, MATERIAL and THICKNESS.
                                    fd.AddProperty(subNode["Name"].InnerText.ToUpper(), subNode["Value"].InnerText);
                                }
                            }

                            // add the new file description to the list
                            ret.Add(fd);
                        }
                        break;

                    //if this file is a spreadsheet file
                    case ".XLSX":
                    case ".XLS":
                    case ".XLM":
                        KExcel.IWorkbook wBook = null;
                        // XLSX uses the 2007 reader; XLS and XLM use the BIFF reader.
                        if (fileExt == ".XLSX") {
                            wBook = KExcel.WorkbookFactory.GetExcel2007Reader(file);
                        }
                        else {
                            wBook = KExcel.WorkbookFactory.GetExcelBIFFReader(file);
                        }
                        KExcel.IWorksheet wSheet = null;
                        // Tries sheet indices 0 to 9 and keeps the first that loads without
                        // throwing; if all ten throw, wSheet stays null and the file is skipped
                        // after a message.
                        for (int i = 0; i < 10; i++) {
                            try {
                                wSheet = wBook.Worksheets.GetWorksheetByIndex(i);
                            }
                            catch {
                                continue;
                            }
                            break;
                        }
                        
                        if (wSheet == null) {
                            MessageBoxEx.Show("Unable to retrieve the first sheet in the file.", "File Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // continue moves the outer foreach on to the next list file.
                            continue;
                        }

                        System.Collections.Generic.List<string> headerStringList = new System.Collections.Generic.List<string>();
                        // The header is the first row whose cells, read from FirstCol up to a
                        // missing or empty cell, number at least two; a title row holding only
                        // Parts is passed over and a following FILENAME, QUANTITY row becomes the
                        // header. If no row qualifies, rowI ends past LastRow and no data rows are
                        // read.
                        uint rowI = wSheet.FirstRow;

                        // find the header row
                        for (rowI = wSheet.FirstRow; rowI <= wSheet.LastRow; rowI++) {
                            
                            KExcel.IRow curRow = wSheet.Rows.GetRow(rowI);
                            headerStringList.Clear();
                            for (uint iColumn = wSheet.FirstCol; iColumn <= wSheet.LastCol; iColumn++) {
                                KExcel.ICell curCell = curRow.GetCell(iColumn);
                                if (curCell == null) {
                                    break;
                                }
                                string cellString = curCell.GetFormattedValue();
                                if (string.IsNullOrEmpty(cellString)) {
                                    break;
                                }
                                headerStringList.Add(cellString.ToUpper());
                            }
                            if (headerStringList.Count > 1) {
                                break;
                            }
                        }

                        // parse cell info
                        for (uint iRow = rowI + 1; iRow <= wSheet.LastRow; iRow++) {
                            // Data rows run from just below the header until the first missing row
                            // or a row whose first-column cell is empty.
                            KExcel.IRow curRow = wSheet.Rows.GetRow(iRow);
                            if (curRow == null) {
                                break;
                            }
                            
                            KExcel.ICell curCell = curRow.GetCell(wSheet.FirstCol);
                            if (curCell == null || string.IsNullOrEmpty(curCell.GetFormattedValue())) {
                                break;
                            }
                            
                            // create a new file description
                            ListFileDXF fd = new ListFileDXF(fromDXT);
                            
                            // fill file description with cell info
                            for (uint iColumn = wSheet.FirstCol; iColumn <= wSheet.LastCol && iColumn < headerStringList.Count + wSheet.FirstCol; iColumn++) {
                                // Columns are read only while a header exists for them, so with
                                // FirstCol 1 and three headers, columns 1 to 3 map to header
                                // indices 0 to 2; missing cells are skipped.
                                KExcel.ICell curCell2 = curRow.GetCell(iColumn);
                                if (curCell2 == null) {
                                    continue;
                                }
                                string headerString = headerStringList[(int)(iColumn - wSheet.FirstCol)].ToUpper();
                                string cellString = curCell2.GetFormattedValue();

                                if (headerString == "FILENAME") {
                                    // Spreadsheet file names are upper-cased before the folder is
                                    // added.
                                    fd.FileName = cellString.ToUpper();
                                    if (!fd.FileName.Contains(@":\") && !fd.FileName.Contains(@"\")) {
                                        fd.FileName = dir + fd.FileName;
                                    }
                                }
                                else {
                                    fd.AddProperty(headerString, cellString);
                                }
                            }

                            // add the new file description to the list
                            ret.Add(fd);
                        }
                        break;

                    //if this file is a CSV file
                    case ".CSV":
                        // Row 0 of the parsed CSV is the header, so a file with fewer than two
                        // rows gives no entries.
                        System.Collections.Generic.List<System.Collections.Generic.List<string>> strings = TextFunctions.ParseCSV(file);
                        if (strings.Count < 2) {
                            break;
                        }

                        // parse cell info
                        for (int iRow = 1; iRow < strings.Count; iRow++) {
                            System.Collections.Generic.List<string> curRow = strings[iRow];

                            // create a new file description
                            ListFileDXF fd = new ListFileDXF(fromDXT);

                            // fill file description with cell info
                            for (int iColumn = 0; iColumn < curRow.Count && iColumn < strings[0].Count; iColumn++ ) {
                                // Stops at the shorter of the header and the row, so extra cells
                                // and missing trailing cells are ignored.
                                string headerString = strings[0][iColumn].ToUpper();
                                String cellString = curRow[iColumn];

                                if (headerString == "FILENAME") {
                                    fd.FileName = cellString.ToUpper();
                                    if (!fd.FileName.Contains(@":\") && !fd.FileName.Contains(@"\")) {
                                        fd.FileName = dir + fd.FileName;
                                    }
                                }
                                else {
                                    fd.AddProperty(headerString, cellString);
                                }
                            }

                            // add the new file description to the list
                            ret.Add(fd);
                        }
                        break;
                    default:
                        break;
                }
            }

            System.Collections.Generic.List<ListFileDXF> finalList = new System.Collections.Generic.List<ListFileDXF>();

            // Maps known properties onto fields: QUANTITY is parsed as a double and truncated, so
            // 2.7 gives 2; MATERIAL is upper-cased; THICKNESS is parsed as a double. A value that
            // fails to parse leaves the field unchanged.
            foreach (ListFileDXF fd in ret) {
                foreach (var kvp in fd.Properties) {
                    if (kvp.Key == ListFileDXF.QUANTITY) {
                        double qRet = 0.0;
                        if (double.TryParse(kvp.Value, out qRet)) {
                            fd.Quantity = (int)qRet;
                        }
                    }
                    else if (kvp.Key == ListFileDXF.MATERIAL) {
                        fd.Material = kvp.Value.ToUpper();
                    }
                    else if (kvp.Key == ListFileDXF.THICKNESS) {
                        double tRet = 0.0;
                        if (double.TryParse(kvp.Value, out tRet)) {
                            fd.Thickness = tRet;
                        }
                    }
                }

                // An entry with no file name, or whose file does not exist, takes the default
                // drawing from settings when that option is on and the file exists; otherwise it
                // is dropped.
                if (string.IsNullOrEmpty(fd.FileName) || !File.Exists(fd.FileName)) {
                    if (Properties.Settings.Default.UseDefaultListFileDXF && File.Exists(Properties.Settings.Default.DefaultListFileDXF)) {
                        fd.FileName = Properties.Settings.Default.DefaultListFileDXF;
                    }
                    else {
                        continue;
                    }
                }

                finalList.Add(fd);
            }

            return finalList;
        }

        /// <summary>
        /// Fills a row's thickness box for the chosen material and selects a material and a
        /// thickness. On the first fill, with mat and thick both null, an IsFromDXT entry supplies
        /// its own material and thickness when it has both (thickness not -1); otherwise the
        /// worksheet material is used. Entries that are not IsFromDXT return untouched when the
        /// material library is empty. Both change handlers are unhooked while selections are set,
        /// so this method does not re-enter itself.
        /// </summary>
        private void UpdateComboBoxes(ComboBox matBox, string mat,
            ComboBox thickBox, ThicknessItem thick, ListFileDXF file) {
            bool overrideMaterial = false;
            if (file.IsFromDXT) {
                if (mat == null && thick == null) {
                    if (file.Material.Length > 0) {
                        mat = file.Material;
                        if(file.Thickness != -1) {
                            thick = new ThicknessItem(file.Thickness);
                            // Marks that the entry's own material and thickness must be added to
                            // the boxes even if the library lacks them.
                            overrideMaterial = true;
                        }
                        else {
                            mat = null;
                            thick = null;
                        }
                    }
                    else {
                        mat = null;
                        thick = null;
                    }
                    // A missing value on the entry makes both fall back to the worksheet material
                    // and its thickness.
                    if (mat == null && thick == null) {
                        mat = Globals.GetWorkSheetMaterial().Name;
                        thick = new ThicknessItem
                            (Globals.GetWorkSheetMaterial().Thickness);
                    }
                }
            }
            else {
                // With no material rows there is nothing to offer, so the boxes are left as they
                // are.
                if (MaterialLibrary.Count < 1) {
                    return;
                }

                if (mat == null && thick == null) {
                    mat = Globals.GetWorkSheetMaterial().Name;
                    thick = new ThicknessItem
                            (Globals.GetWorkSheetMaterial().Thickness);
                }
            }

            //if a material is already selected, rebuild the list of materials
            if(matBox.SelectedIndex != -1) {
                // A selection exists only on calls from the change handlers; the first fill uses
                // the items AddListFileLine added.
                System.Collections.Generic.HashSet<string> mats = new System.Collections.Generic.HashSet<string>();

                foreach (SettingsData.ToolShopDataSet.MaterialLibraryRow mb in MaterialLibrary.GetRows()) {
                    if (mb != null) {
                        mats.Add(mb.MaterialName);
                    }
                }

                foreach (Material ws in Globals.WorksheetManager.GetWorkSheetMaterials()) {
                    if (ws != null) {
                        mats.Add(ws.Name);
                    }
                }

                matBox.Items.Clear();
                foreach (var m in mats) {
                    matBox.Items.Add(m);
                }
            }

            bool foundMat = true;
            bool foundThick = true;

            thickBox.Items.Clear();
            // With no material chosen, the first listed one is taken and foundMat is cleared,
            // which later forces the first thickness to be selected.
            if (mat == null && matBox.Items.Count > 0) {
                foundMat = false;
                mat = matBox.Items[0].ToString();
            }

            //if the material is specified, find all the thicknesses
            foreach (SettingsData.ToolShopDataSet.MaterialLibraryRow row
                in SettingsData.MaterialLibrary.GetRows(mat)) {
                
                // Each library row for the material adds its thickness once, judged by display
                // text; when no thickness was requested, the first row's thickness becomes the
                // target and foundThick is cleared.
                ThicknessItem thicknessItem =
                    new ThicknessItem(row.MaterialThickness);

                if (thick == null) {
                    foundThick = false;
                    thick = thicknessItem;
                }

                if(thickBox.FindString(thicknessItem.ToString()) < 0) {
                    thickBox.Items.Add(thicknessItem);
                }
            }

            //if isnt in the material table, create a unique item
            if (file.IsFromDXT) {
                // Adds the entry's own material and thickness so that values absent from the
                // library can still be selected.
                if (overrideMaterial) {
                    if (!matBox.Items.Contains(file.Material)) {
                        matBox.Items.Add(file.Material);
                    }
                    ThicknessItem thicknessItem = new ThicknessItem(file.Thickness);
                    if (thickBox.FindString(thicknessItem.ToString()) < 0) {
                        thickBox.Items.Add(thicknessItem);
                    }
                }                
            }

            //unhook the material box
            matBox.SelectedIndexChanged -= this.OnComboMaterialChanged;

            //unhook the thickness box
            thickBox.SelectedIndexChanged -= this.OnComboThicknessChanged;

            //select the material and the thickness
            matBox.SelectedIndex = mat != null ? matBox.Items.IndexOf(mat) : matBox.Items.Count > 0 ? 0 : -1;
            // The material line above selects mat by its position in the items, giving -1 when it
            // is not listed. The requested thickness is kept only when neither value had to be
            // defaulted and the box lists it; otherwise the first thickness is selected, or none
            // when the box is empty.
            if (foundMat) {
                if(foundThick && thick != null && thickBox.FindString(thick.ThicknessString) >= 0) {
                    thickBox.SelectedIndex = thickBox.FindString(thick.ThicknessString);
                }
                else if (thickBox.Items.Count > 0) {
                    thickBox.SelectedIndex = 0;
                }
            }
            else if (thickBox.Items.Count > 0) {
                thickBox.SelectedIndex = 0;
            }

            //rehook the material
            matBox.SelectedIndexChanged += this.OnComboMaterialChanged;

            //rehook the thickness
            thickBox.SelectedIndexChanged += this.OnComboThicknessChanged;
        }

        /// <summary>
        /// Runs when a row's material changes: finds the thickness box one column to the right,
        /// refreshes it for the new material with no thickness requested, so the first thickness is
        /// selected, and writes both values to importSettings at that row index.
        /// </summary>
        private void OnComboMaterialChanged(object sender, System.EventArgs e) {
            ComboBox matBox = (ComboBox)sender;
            TableLayoutPanelCellPosition pos =
                this.listLayoutPanel.GetCellPosition(matBox);
            ComboBox thickBox = (ComboBox)
                this.listLayoutPanel.GetControlFromPosition(pos.Column + 1, pos.Row);
            string mat = matBox.SelectedItem.ToString();

            this.UpdateComboBoxes(matBox, mat, thickBox, null, importSettings[pos.Row]);
            ThicknessItem thick = thickBox.SelectedItem as ThicknessItem;
            importSettings[pos.Row].Material = mat;
            if (thick != null) {
                importSettings[pos.Row].Thickness = thick.ThicknessValue;
            }
        }

        /// <summary>
        /// Runs when a row's thickness changes: finds the material box one column to the left, lets
        /// UpdateComboBoxes rebuild and reselect with the chosen thickness, and stores both values
        /// in the entry for that row.
        /// </summary>
        private void OnComboThicknessChanged(object sender, System.EventArgs e) {
            ComboBox thickBox = (ComboBox)sender;
            TableLayoutPanelCellPosition pos =
                this.listLayoutPanel.GetCellPosition(thickBox);
            ComboBox matBox = (ComboBox)
                this.listLayoutPanel.GetControlFromPosition(pos.Column - 1, pos.Row);
            string mat = matBox.SelectedItem.ToString();

            ThicknessItem thick = thickBox.SelectedItem as ThicknessItem;

            this.UpdateComboBoxes(matBox, mat, thickBox, thick, importSettings[pos.Row]);
            importSettings[pos.Row].Material = mat;
            importSettings[pos.Row].Thickness = thick.ThicknessValue;
        }

        /// <summary>
        /// Cancel button handler: clearing okPressed makes FormClosing skip validation, and the
        /// layer library is told to reject its pending changes.
        /// </summary>
        private void OnLayerManagerOk(object sender, System.EventArgs e) {
            this.okPressed = false;
            this.dataSet.LayersLibrary.DataSetRejectChanges(false);
        }

        /// <summary>
        /// Selects Globals_ATP.NestingTemplate only when it is listed, otherwise nothing. Load
        /// calls this before hooking OnNestingTemplateChanged, so the starting selection is not
        /// written back.
        /// </summary>
        private void LoadNestingTemplatesList() {
            foreach (string s in this.nestingTemplates) {
                this.nestingTemplateComboBox.Items.Add(s);
            }

            if (this.nestingTemplates.Contains(Globals_ATP.NestingTemplate)) {
                this.nestingTemplateComboBox.SelectedItem = Globals_ATP.NestingTemplate;
            }
        }

        /// <summary>
        /// Rebuilds dataSet.LayersImported from every entry's layers, then adds default layers per
        /// material and thickness. Each layer takes settings from the first layer-library row found
        /// by name, material and thickness, then by name, material and 0.0, then by name with
        /// &lt;BROWSE&gt; and 0.0; for layer CUT on STEEL 2.0, a row holding &lt;BROWSE&gt; and 0.0
        /// leaves it on STEEL and 2.0. With resetSelectedIndex true, layers not forced visible by
        /// merging take visibility and lock from the previous list.
        /// </summary>
        private void SetLayers(bool resetSelectedIndex) {
            System.Collections.Generic.List<ArtDataSet.Layer> oldSystemVisualizable = null;
            if (dataSet.LayersImported != null) {
                // Snapshot taken before the list is cleared, so visibility and lock can carry over
                // to the rebuilt layers.
                oldSystemVisualizable = new System.Collections.Generic.List<ArtDataSet.Layer>(dataSet.LayersImported);
            }

            dataSet.LayersImported = null;
            string thickStr = string.Empty;
            foreach (ListFileDXF fd in importSettings) {
                foreach (ArtDataSet.Layer layer in fd.Layers) {
                    //DataSetFind will send the found layer to localLayerLibrary
                    SettingsData.ToolShopDataSet.LayerLibraryRow localLayerLibrary =
                        dataSet.LayersLibrary.DataSetFind(layer.Name, fd.Material, fd.Thickness);

                    if (localLayerLibrary == null) { //if not find matching layer, use 0.0 thickness layer library values.
                        //try by name and material only
                        localLayerLibrary = dataSet.LayersLibrary.DataSetFind(layer.Name, fd.Material, 0.0);
                        if (localLayerLibrary == null) {
                            //final attempt, try just by layer name
                            localLayerLibrary = dataSet.LayersLibrary.DataSetFind(layer.Name, "<BROWSE>", 0.0);
                        }
                    }
                    if (localLayerLibrary != null) {
                        layer.Hierarchy = localLayerLibrary.Hierarchy;
                        layer.Import = localLayerLibrary.Import;
                        layer.InvertShapes = localLayerLibrary.InvertShapes;
                        // A layer never keeps InvertShapes together with Hierarchy; Hierarchy
                        // wins.
                        if (layer.Hierarchy && layer.InvertShapes) {
                            layer.InvertShapes = false;
                        }
                        layer.Locked = localLayerLibrary.Locked;
                        layer.ToolpathingTemplate = localLayerLibrary.ToolpathingTemplate;
                        if (localLayerLibrary.Material != "<BROWSE>") { //user might have entered a new thickness only and not registered a material.
                            layer.Material = localLayerLibrary.Material;
                        }
                        else {
                            layer.Material = fd.Material;
                        }
                        if (localLayerLibrary.Thickness != 0.0) { //user might have entered a new thickness only.
                            layer.Thickness = localLayerLibrary.Thickness;
                        }
                        else {
                            layer.Thickness = fd.Thickness;
                        }
                    }
                    else { //if layer doesn't exist in library, use the drawing's material and thickness.
                        layer.Material = fd.Material;
                        layer.Thickness = fd.Thickness;
                    }
                    if (Globals.MergeToDefaultLayer && layer.Import) {
                        layer.Visible = true;
                    }
                    else if (resetSelectedIndex) {
                        if (oldSystemVisualizable != null) {
                            // Matches on name and material ignoring case plus exact thickness;
                            // layers with no earlier match keep the values set above.
                            int oldLayerIndex = oldSystemVisualizable.FindIndex(delegate(ArtDataSet.Layer ln) { return ln.Name.ToUpper() == layer.Name.ToUpper() && ln.Material.ToUpper() == layer.Material.ToUpper() && ln.Thickness == layer.Thickness; });
                            if (oldLayerIndex != -1) {
                                layer.Visible = oldSystemVisualizable[oldLayerIndex].Visible;
                                layer.Locked = oldSystemVisualizable[oldLayerIndex].Locked;
                            }
                        }
                    }
                    else {
                        layer.Visible = true;
                    }
                    // An empty or <DEFAULT> template is replaced by the Toolpath category's
                    // default item only when the material templates hold a template for this
                    // material and thickness.
                    if (layer.ToolpathingTemplate == null || layer.ToolpathingTemplate == string.Empty || layer.ToolpathingTemplate == "<DEFAULT>") {
                        //is there a default template for this material and thickness?
                        thickStr = string.Empty;
                        string calcTemplate = dataSet.MaterialTemplates.DatasetGetTemplateByMaterialAndThickness(fd.Material, fd.Thickness, TemplateCategory.Toolpath, out thickStr);
                        if (calcTemplate == null) {
                            calcTemplate = string.Empty;
                        }
                        if (calcTemplate.Length > 0) {
                            layer.ToolpathingTemplate = TemplateCategories.GetDefaultItemFromCategory(TemplateCategory.Toolpath);
                        }
                    }
                    //put the Layer into the Layer Manager dataset if it is not there already.
                    if (dataSet.LayersImported == null) {
                        dataSet.LayersImported = new System.Collections.Generic.List<Layer>();
                    }
                    // Layers with the same name and material ignoring case and the same thickness
                    // are added once; the first one seen wins.
                    int index = this.dataSet.LayersImported.FindIndex(delegate(ArtDataSet.Layer linq) { return linq.Name.ToUpper() == layer.Name.ToUpper() && linq.Material.ToUpper() == layer.Material.ToUpper() && linq.Thickness == layer.Thickness; });
                    if (index == -1) {
                        this.dataSet.LayersImported.Add(layer);
                    }
                }
            }

            // Per entry, looks for an entry named exactly Globals.DefaultLayer with that material
            // and thickness. When none exists and either merging is on or this is the Layer
            // Manager call, a cutting layer whose name adds a leading underscore is built with the
            // same library lookup, forced to import and visible, and added. The callers rename it
            // to Globals.DefaultLayer afterwards. A found entry is marked for import.
            foreach (ListFileDXF fd in importSettings) {
                //put the Layer into the Layer Manager dataset if it is not there already.
                if (dataSet.LayersImported == null) {
                    dataSet.LayersImported = new System.Collections.Generic.List<Layer>();
                }
                int index = this.dataSet.LayersImported.FindIndex(delegate(ArtDataSet.Layer linq) { return linq.Name == Globals.DefaultLayer && linq.Material.ToUpper() == fd.Material.ToUpper() && linq.Thickness == fd.Thickness; });
                if (index == -1) {
                    if (!resetSelectedIndex || (resetSelectedIndex && Globals.MergeToDefaultLayer)) {
                        ArtDataSet.Layer layer = new ArtDataSet.Layer("_" + Globals.DefaultLayer, ArtDataSet.LayerType.Cutting);
                        //DataSetFind will send the found layer to localLayerLibrary
                        SettingsData.ToolShopDataSet.LayerLibraryRow localLayerLibrary = dataSet.LayersLibrary.DataSetFind(Globals.DefaultLayer, fd.Material, fd.Thickness);
                        if (localLayerLibrary == null) { //if not find matching layer, use 0.0 thickness layer library values.
                            localLayerLibrary = dataSet.LayersLibrary.DataSetFind(Globals.DefaultLayer, fd.Material, 0.0);
                            if (localLayerLibrary == null) { //try just by layer name
                                localLayerLibrary = dataSet.LayersLibrary.DataSetFind(Globals.DefaultLayer, "<BROWSE>", 0.0);
                            }
                        }
                        if (localLayerLibrary != null) {
                            layer.Hierarchy = localLayerLibrary.Hierarchy;
                            layer.Import = true;
                            layer.InvertShapes = localLayerLibrary.InvertShapes;
                            if (layer.Hierarchy && layer.InvertShapes) {
                                layer.InvertShapes = false;
                            }
                            layer.Locked = localLayerLibrary.Locked;
                            layer.ToolpathingTemplate = localLayerLibrary.ToolpathingTemplate;
                            layer.Visible = true;
                            if (localLayerLibrary.Material != "<BROWSE>") { //user might have entered a new thickness only and not registered a material.
                                layer.Material = localLayerLibrary.Material;
                            }
                            else {
                                layer.Material = fd.Material;
                            }
                            if (localLayerLibrary.Thickness != 0.0) { //user might have entered a new thickness only.
                                layer.Thickness = localLayerLibrary.Thickness;
                            }
                            else {
                                layer.Thickness = fd.Thickness;
                            }
                        }
                        else { //if layer doesn't exist in library, use the drawing's material and thickness.
                            layer.Material = fd.Material;
                            layer.Thickness = fd.Thickness;
                        }
                        if (layer.ToolpathingTemplate == null || layer.ToolpathingTemplate == string.Empty || layer.ToolpathingTemplate == "<DEFAULT>") {
                            //is there a default template for this material and thickness?
                            thickStr = string.Empty;
                            string calcTemplate = dataSet.MaterialTemplates.DatasetGetTemplateByMaterialAndThickness(fd.Material, fd.Thickness, TemplateCategory.Toolpath, out thickStr);
                            if (calcTemplate == null) {
                                calcTemplate = string.Empty;
                            }
                            if (calcTemplate.Length > 0) {
                                layer.ToolpathingTemplate = TemplateCategories.GetDefaultItemFromCategory(TemplateCategory.Toolpath);
                            }
                        }

                        this.dataSet.LayersImported.Add(layer);
                    }
                }
                else { //The dataset knew about this layer already but not this material and thickness combination.
                    this.dataSet.LayersImported[index].Import = true;
                }
            }
        }

        /// <summary>
        /// Enables the template box along with the check box and stores the choice in
        /// Globals_ATP.Nest.
        /// </summary>
        private void OnNestCheckChanged(Object source, System.EventArgs e) {
            CheckBox checkBox = (CheckBox)source;
            nestingTemplateComboBox.Enabled = checkBox.Checked;
            Globals_ATP.Nest = checkBox.Checked;
        }

        /// <summary>
        /// Enables the cut-order mode box along with the check box and stores the choice in
        /// Globals_ATP.CutOrder.
        /// </summary>
        private void OnCutOrderCheckChanged(Object source, System.EventArgs e) {
            CheckBox checkBox = (CheckBox)source;
            this.cutOrderComboBox.Enabled = checkBox.Checked;
            Globals_ATP.CutOrder = checkBox.Checked;
        }

        //checkbox that says "Toolpath", needs to update all the decendant checkboxes
        private void OnMasterToolpathCheckChanged(Object source, System.EventArgs e) {
            // Checking restores the child boxes from Globals_ATP. Unchecking detaches every option
            // handler first, so forcing Cut Order and Output .nc off does not write false into
            // Globals_ATP.CutOrder and OutputNC, and the stored choices come back the next time
            // Toolpath is checked.
            CheckBox checkBox = (CheckBox)source;

            if (checkBox.Checked) {
                this.cutOrderCheckBox.Enabled = true;
                this.cutOrderCheckBox.Checked = Globals_ATP.CutOrder;
                this.cutOrderComboBox.Enabled = this.cutOrderCheckBox.Checked;
                this.cutOrderComboBox.SelectedItem = Globals_ATP.CutOrderMode;

                this.outputNCFileCheckBox.Enabled = true;
                this.outputNCFileCheckBox.Checked = Globals_ATP.OutputNC;
            }
            else {
                this.toolpathCheckBox.CheckedChanged -= OnMasterToolpathCheckChanged;
                this.nestCheckBox.CheckedChanged -= OnNestCheckChanged;
                this.cutOrderCheckBox.CheckedChanged -= OnCutOrderCheckChanged;
                this.outputNCFileCheckBox.CheckedChanged -= OnOutputNCCheckChanged;
                this.cutOrderComboBox.SelectedIndexChanged -= OnCutDirectionChanged;
                this.nestingTemplateComboBox.SelectedIndexChanged -= OnNestingTemplateChanged;

                this.cutOrderCheckBox.Checked = false;
                this.cutOrderCheckBox.Enabled = false;
                this.cutOrderComboBox.Enabled = this.cutOrderCheckBox.Checked;
                this.cutOrderComboBox.SelectedItem = Globals_ATP.CutOrderMode;

                this.outputNCFileCheckBox.Checked = false;
                this.outputNCFileCheckBox.Enabled = false;

                this.toolpathCheckBox.CheckedChanged += OnMasterToolpathCheckChanged;
                this.nestCheckBox.CheckedChanged += OnNestCheckChanged;
                this.cutOrderCheckBox.CheckedChanged += OnCutOrderCheckChanged;
                this.outputNCFileCheckBox.CheckedChanged += OnOutputNCCheckChanged;
                this.cutOrderComboBox.SelectedIndexChanged += OnCutDirectionChanged;
                this.nestingTemplateComboBox.SelectedIndexChanged += OnNestingTemplateChanged;
            }

            Globals_ATP.Toolpath = checkBox.Checked;
        }

        //this tells to output the .nc file
        private void OnOutputNCCheckChanged(Object source, System.EventArgs e) {
            CheckBox checkBox = (CheckBox)source;
            Globals_ATP.OutputNC = checkBox.Checked;
        }

        //which nesting template to use
        private void OnNestingTemplateChanged(Object source, System.EventArgs e) {
            ComboBox comboBox = (ComboBox)source;

            // Hooked in Load only after LoadNestingTemplatesList has set the starting selection.
            Globals_ATP.NestingTemplate = comboBox.SelectedItem.ToString();
        }

        //defines the cut order mode
        private void OnCutDirectionChanged(Object source, System.EventArgs e) {
            ComboBox comboBox = (ComboBox)source;
            Globals_ATP.CutOrderMode = comboBox.SelectedItem.ToString();
        }

        /// <summary>
        /// Returns the first template whose Name equals qry exactly, or null when the list is null
        /// or has no match; the closing checks treat null as a layer missing its template.
        /// </summary>
        private TemplateMapItem genericFind(System.Collections.Generic.List<TemplateMapItem> tlst, string qry) {
            TemplateMapItem result = null;
            if (tlst != null) {
                result = tlst.Find(delegate(TemplateMapItem thisTemp) { return thisTemp.Name == qry; });
            }
            return result;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires most behavior inline. Layer Defaults reopens the file
        /// dialog, whose FileOk handler adds rows for newly chosen files. The OK click copies each
        /// row's values into importSettings by table row, runs SetLayers(true), updates or adds
        /// layer-library rows, saves settings and sets DialogResult last. FormClosing, after OK
        /// only, cancels on materials missing from the library and, with advanced options on, on no
        /// usable layer, missing tools, a throwing nesting lookup, or missing templates unless
        /// accepted. Load restores check boxes with handlers detached and fills units and macros.
        /// </summary>
        private void InitializeComponent() {
            this.existingGroupBox = new System.Windows.Forms.GroupBox();
            this.unitsComboBox = new System.Windows.Forms.ComboBox();
            this.layerDefaultsButton = new System.Windows.Forms.Button();
            this.matThkLabel = new System.Windows.Forms.Label();
            this.compLabel = new System.Windows.Forms.Label();
            this.ignoreLayersCheckBox = new System.Windows.Forms.CheckBox();
            this.layerManagerButton = new System.Windows.Forms.Button();
            this.enableATPCheckBox = new System.Windows.Forms.CheckBox();
            this.listLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.repositionOnImportCheckBox = new System.Windows.Forms.CheckBox();
            this.qtyLabel = new System.Windows.Forms.Label();
            this.fileNamesLabel = new System.Windows.Forms.Label();
            this.nestingTemplateComboBox = new System.Windows.Forms.ComboBox();
            this.nestCheckBox = new System.Windows.Forms.CheckBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.outputNCFileCheckBox = new System.Windows.Forms.CheckBox();
            this.atpGroupBox = new System.Windows.Forms.GroupBox();
            this.macrosGroupBox = new System.Windows.Forms.GroupBox();
            this.macrosCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.atpLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.toolpathCheckBox = new System.Windows.Forms.CheckBox();
            this.groupCheckBox = new System.Windows.Forms.CheckBox();
            this.cutOrderCheckBox = new System.Windows.Forms.CheckBox();
            this.cutOrderComboBox = new System.Windows.Forms.ComboBox();
            this.templatesButton = new System.Windows.Forms.Button();
            this.existingGroupBox.SuspendLayout();
            this.atpGroupBox.SuspendLayout();
            this.macrosGroupBox.SuspendLayout();
            this.atpLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // existingGroupBox
            // 
            this.existingGroupBox.Controls.Add(this.unitsComboBox);
            this.existingGroupBox.Controls.Add(this.layerDefaultsButton);
            this.existingGroupBox.Controls.Add(this.matThkLabel);
            this.existingGroupBox.Controls.Add(this.compLabel);
            this.existingGroupBox.Controls.Add(this.ignoreLayersCheckBox);
            this.existingGroupBox.Controls.Add(this.layerManagerButton);
            this.existingGroupBox.Controls.Add(this.enableATPCheckBox);
            this.existingGroupBox.Controls.Add(this.listLayoutPanel);
            this.existingGroupBox.Controls.Add(this.repositionOnImportCheckBox);
            this.existingGroupBox.Controls.Add(this.qtyLabel);
            this.existingGroupBox.Controls.Add(this.fileNamesLabel);
            this.existingGroupBox.Location = new System.Drawing.Point(13, 13);
            this.existingGroupBox.Name = "existingGroupBox";
            this.existingGroupBox.Size = new System.Drawing.Size(798, 290);
            this.existingGroupBox.TabIndex = 0;
            this.existingGroupBox.TabStop = false;
            this.existingGroupBox.Text = "Imported Files";
            // 
            // dropDownComboBox1
            // 
            this.unitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.unitsComboBox.FormattingEnabled = true;
            this.unitsComboBox.Location = new System.Drawing.Point(321, 256);
            this.unitsComboBox.Name = "dropDownComboBox1";
            this.unitsComboBox.Size = new System.Drawing.Size(102, 21);
            this.unitsComboBox.TabIndex = 4;
            // 
            // layerDefaultsButton
            // 
            this.layerDefaultsButton.Location = new System.Drawing.Point(208, 256);
            this.layerDefaultsButton.Name = "dropDownLabel";
            this.layerDefaultsButton.Size = new System.Drawing.Size(107, 23);
            this.layerDefaultsButton.TabIndex = 7;
            this.layerDefaultsButton.Text = "Layer Defaults...";
            this.layerDefaultsButton.UseVisualStyleBackColor = true;
            this.layerDefaultsButton.Click += new System.EventHandler(delegate(Object source, System.EventArgs ea) { this.openFileDialog.ShowDialog(ActiveForm); });
            // 
            // dropDownLabel
            // 
            this.matThkLabel.AutoSize = true;
            this.matThkLabel.Location = new System.Drawing.Point(700, 22);
            this.matThkLabel.Name = "dropDownLabel";
            this.matThkLabel.Size = new System.Drawing.Size(56, 13);
            this.matThkLabel.TabIndex = 3;
            this.matThkLabel.Text = "Mat / Thk";
            // 
            // compLabel
            // 
            this.compLabel.AutoSize = true;
            this.compLabel.Location = new System.Drawing.Point(526, 22);
            this.compLabel.Name = "compLabel";
            this.compLabel.Size = new System.Drawing.Size(44, 13);
            this.compLabel.TabIndex = 2;
            this.compLabel.Text = "Compare";
            // 
            // dummyLayerCheckBox
            // 
            this.ignoreLayersCheckBox.AutoSize = true;
            this.ignoreLayersCheckBox.Location = new System.Drawing.Point(593, 261);
            this.ignoreLayersCheckBox.Name = "dummyLayerCheckBox";
            this.ignoreLayersCheckBox.Size = new System.Drawing.Size(86, 17);
            this.ignoreLayersCheckBox.TabIndex = 8;
            this.ignoreLayersCheckBox.Text = "Ignore Layers";
            this.ignoreLayersCheckBox.UseVisualStyleBackColor = true;
            this.ignoreLayersCheckBox.CheckedChanged += new System.EventHandler(delegate(Object source, System.EventArgs ea) {
                CheckBox checkBox = (CheckBox)source;
                this.layerManagerButton.Enabled = !checkBox.Checked;
                Globals.IgnoreLayersOnImport = checkBox.Checked;
            });
            // 
            // layerManagerButton
            // 
            this.layerManagerButton.Location = new System.Drawing.Point(684, 257);
            this.layerManagerButton.Name = "layerManagerButton";
            this.layerManagerButton.Size = new System.Drawing.Size(108, 23);
            this.layerManagerButton.TabIndex = 9;
            this.layerManagerButton.Text = "Layer Manager...";
            this.layerManagerButton.UseVisualStyleBackColor = true;
            this.layerManagerButton.Click += new System.EventHandler(delegate(Object source, System.EventArgs ea) {
                this.SetLayers(false);
                Globals.ShowLayerManager(true);
                if (dataSet.LayersImported != null) {
                    foreach (ArtDataSet.Layer lr in dataSet.LayersImported) {
                        if (lr.Name == "_" + Globals.DefaultLayer) {
                            lr.Name = Globals.DefaultLayer;
                        }
                    }
                }
            });
            // 
            // enableATPCheckBox
            // 
            this.enableATPCheckBox.AutoSize = true;
            this.enableATPCheckBox.Checked = true;
            this.enableATPCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.enableATPCheckBox.Location = new System.Drawing.Point(10, 260);
            this.enableATPCheckBox.Name = "enableAdvancedToolpathsCheckBox";
            this.enableATPCheckBox.Size = new System.Drawing.Size(83, 17);
            this.enableATPCheckBox.TabIndex = 5;
            this.enableATPCheckBox.Text = "Advanced...";
            this.enableATPCheckBox.UseVisualStyleBackColor = true;
            this.enableATPCheckBox.CheckedChanged += new System.EventHandler(delegate(Object source, System.EventArgs ea) {
                CheckBox checkBox = (CheckBox)source;
                Globals_ATP.EnableATP = checkBox.Checked;
                this.atpGroupBox.Visible = checkBox.Checked;
                this.ignoreLayersCheckBox.Enabled = !checkBox.Checked;

                if (this.atpGroupBox.Visible) {
                    this.okButton.Top = this.okButtonTop;
                    this.okButton.Anchor = AnchorStyles.Top;
                    this.cancelButton.Top = this.okButtonTop;
                    this.cancelButton.Anchor = AnchorStyles.Top;
                    this.AutoSize = true;
                    this.PerformAutoScale();
                    this.ignoreLayersCheckBox.Checked = !checkBox.Checked;
                }
                else {
                    this.AutoSize = false;
                    this.okButton.Anchor = AnchorStyles.None;
                    this.cancelButton.Anchor = AnchorStyles.None;
                    this.Height = (int)(initialHeight * .7f);
                    okButton.Top = existingGroupBox.Top + existingGroupBox.Height + (int)(okButton.Height / 5.0F);
                    cancelButton.Top = existingGroupBox.Top + existingGroupBox.Height + (int)(cancelButton.Height / 5.0F);
                }
            });
            // 
            // listFlowLayoutPanel
            // 
            this.listLayoutPanel.AutoScroll = true;
            this.listLayoutPanel.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.listLayoutPanel.ColumnCount = 4;
            this.listLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.listLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 56F));
            this.listLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22F));
            this.listLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12F));
            this.listLayoutPanel.Location = new System.Drawing.Point(9, 38);
            this.listLayoutPanel.Name = "listFlowLayoutPanel";
            this.listLayoutPanel.RowCount = 1;
            this.listLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.listLayoutPanel.Size = new System.Drawing.Size(783, 206);
            this.listLayoutPanel.TabIndex = 4;
            // 
            // matchDXFCheckBox
            // 
            this.repositionOnImportCheckBox.AutoSize = true;
            this.repositionOnImportCheckBox.Location = new System.Drawing.Point(110, 260);
            this.repositionOnImportCheckBox.Name = "repositionOnImportCheckBox";
            this.repositionOnImportCheckBox.Size = new System.Drawing.Size(76, 17);
            this.repositionOnImportCheckBox.TabIndex = 6;
            this.repositionOnImportCheckBox.Text = "Preserve...";
            this.repositionOnImportCheckBox.UseVisualStyleBackColor = true;
            this.repositionOnImportCheckBox.CheckedChanged += new System.EventHandler(delegate(Object source, System.EventArgs ea) {
                CheckBox checkBox = (CheckBox)source;
                Globals.RepositionOnImport = checkBox.Checked;
            });
            // 
            // qtyLabel
            // 
            this.qtyLabel.AutoSize = true;
            this.qtyLabel.Location = new System.Drawing.Point(90, 22);
            this.qtyLabel.Name = "qtyLabel";
            this.qtyLabel.Size = new System.Drawing.Size(52, 13);
            this.qtyLabel.TabIndex = 1;
            this.qtyLabel.Text = "Quantities";
            // 
            // fileNamesLabel
            // 
            this.fileNamesLabel.AutoSize = true;
            this.fileNamesLabel.Location = new System.Drawing.Point(6, 22);
            this.fileNamesLabel.Name = "fileNamesLabel";
            this.fileNamesLabel.Size = new System.Drawing.Size(26, 13);
            this.fileNamesLabel.TabIndex = 0;
            this.fileNamesLabel.Text = "File Names";
            // 
            // nestingComboBox
            // 
            this.nestingTemplateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.nestingTemplateComboBox.FormattingEnabled = true;
            this.nestingTemplateComboBox.Location = new System.Drawing.Point(101, 49);
            this.nestingTemplateComboBox.Name = "nestingComboBox";
            this.nestingTemplateComboBox.Size = new System.Drawing.Size(258, 21);
            this.nestingTemplateComboBox.TabIndex = 3;
            // 
            // nestCheckBox
            // 
            this.nestCheckBox.AutoSize = true;
            this.nestCheckBox.Location = new System.Drawing.Point(3, 49);
            this.nestCheckBox.Name = "nestCheckBox";
            this.nestCheckBox.Size = new System.Drawing.Size(48, 17);
            this.nestCheckBox.TabIndex = 2;
            this.nestCheckBox.Text = "Align";
            this.nestCheckBox.UseVisualStyleBackColor = true;
            this.nestCheckBox.CheckedChanged += new System.EventHandler(this.OnNestCheckChanged);
            // 
            // okButton
            // 
            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.okButton.Location = new System.Drawing.Point(655, 499);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(delegate(Object source, System.EventArgs ea) {
                this.okPressed = true;

                int tableRow = 0;
                foreach (Control control in this.listLayoutPanel.Controls) {
                    if (this.listLayoutPanel.GetRow(control) != tableRow) {
                        tableRow = this.listLayoutPanel.GetRow(control);
                    }

                    if (control is NumericUpDown && this.listLayoutPanel.GetColumn(control) == 0) {
                        NumericUpDown nd = (NumericUpDown)control;
                        this.importSettings[tableRow].Quantity =
                            decimal.ToInt32(nd.Value);
                    }

                    if (control is ComboBox && this.listLayoutPanel.GetColumn(control) == 2) {
                        ComboBox cb = (ComboBox)control;
                        this.importSettings[tableRow].Material = cb.SelectedItem.ToString();
                    }

                    if (control is ComboBox && this.listLayoutPanel.GetColumn(control) == 3) {
                        ComboBox cb = (ComboBox)control;
                        if (cb.SelectedItem != null) {
                            importSettings[tableRow].Thickness =
                                ((ThicknessItem)cb.SelectedItem).ThicknessValue;
                        }
                    }
                }

                SetLayers(true);

                if (this.dataSet.LayersImported != null) {
                    string lastVisLayer = string.Empty;
                    foreach(ArtDataSet.Layer viz in this.dataSet.LayersImported) {
                        if (Globals.MergeToDefaultLayer) {
                            if (viz.Name != Globals.DefaultLayer && viz.Name != "_" + Globals.DefaultLayer) {
                                continue;
                            }
                            else if (viz.Name == "_" + Globals.DefaultLayer) {
                                viz.Name = Globals.DefaultLayer;
                            }
                        }
                        else if (viz.Name == "_" + Globals.DefaultLayer) {
                            continue;
                        }
                        SettingsData.ToolShopDataSet.LayerLibraryRow tsrow = this.dataSet.LayersLibrary.DataSetFind(viz.Name, viz.Material, viz.Thickness);
                        if (tsrow != null) {
                            if (viz.Name != lastVisLayer) {
                                lastVisLayer = viz.Name;
                                this.dataSet.LayersLibrary.DataSetSetLayerVisible(lastVisLayer, viz.Visible);
                                this.dataSet.LayersLibrary.DataSetSetLayerLocked(lastVisLayer, viz.Locked);
                            }
                        }
                        else {
                            tsrow = this.dataSet.LayersLibrary.DataSetAdd(new ArtDataSet.Layer(viz.Name, ArtDataSet.LayerType.Cutting));
                            tsrow.Material = viz.Material;
                            tsrow.Thickness = viz.Thickness;
                            tsrow.ToolpathingTemplate = viz.ToolpathingTemplate != null ? new string(viz.ToolpathingTemplate.ToCharArray()) : string.Empty;
                            tsrow.Visible = viz.Visible;
                            tsrow.Locked = viz.Locked;
                            tsrow.InvertShapes = viz.InvertShapes;
                            tsrow.Import = viz.Import;
                            tsrow.Hierarchy = viz.Hierarchy;
                        }
                    }
                }

                Properties.Settings.Default.Save();
                // The result is set here, after the settings above: Mono raises FormClosing as soon as a modal
                // form's DialogResult is set, which a DialogResult on the button would do before this handler.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            });
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(736, 499);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.OnLayerManagerOk);
            // 
            // outputNCFileCheckBox
            // 
            this.outputNCFileCheckBox.AutoSize = true;
            this.outputNCFileCheckBox.Location = new System.Drawing.Point(3, 105);
            this.outputNCFileCheckBox.Name = "outputNCFileCheckBox";
            this.outputNCFileCheckBox.Size = new System.Drawing.Size(92, 17);
            this.outputNCFileCheckBox.TabIndex = 9;
            this.outputNCFileCheckBox.Text = "Output .nc File";
            this.outputNCFileCheckBox.UseVisualStyleBackColor = true;
            this.outputNCFileCheckBox.CheckedChanged += new System.EventHandler(this.OnOutputNCCheckChanged);
            // 
            // atpGroupBox
            // 
            this.atpGroupBox.Controls.Add(this.macrosGroupBox);
            this.atpGroupBox.Controls.Add(this.atpLayoutPanel);
            this.atpGroupBox.Location = new System.Drawing.Point(12, 310);
            this.atpGroupBox.Name = "atpGroupBox";
            this.atpGroupBox.Size = new System.Drawing.Size(799, 183);
            this.atpGroupBox.TabIndex = 1;
            this.atpGroupBox.TabStop = false;
            this.atpGroupBox.Text = "Advanced Toolpathing Options";
            // 
            // groupBox2
            // 
            this.macrosGroupBox.Controls.Add(this.macrosCheckedListBox);
            this.macrosGroupBox.Location = new System.Drawing.Point(623, 19);
            this.macrosGroupBox.Name = "groupBox2";
            this.macrosGroupBox.Size = new System.Drawing.Size(170, 154);
            this.macrosGroupBox.TabIndex = 1;
            this.macrosGroupBox.TabStop = false;
            this.macrosGroupBox.Text = "OL";
            this.macrosGroupBox.Visible = false;
            // 
            // checkedListBox1
            // 
            this.macrosCheckedListBox.FormattingEnabled = true;
            this.macrosCheckedListBox.IntegralHeight = false;
            this.macrosCheckedListBox.Location = new System.Drawing.Point(6, 19);
            this.macrosCheckedListBox.Name = "checkedListBox1";
            this.macrosCheckedListBox.Size = new System.Drawing.Size(158, 129);
            this.macrosCheckedListBox.TabIndex = 0;
            // 
            // tableLayoutPanel
            // 
            this.atpLayoutPanel.ColumnCount = 3;
            this.atpLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.atpLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.atpLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 407F));
            this.atpLayoutPanel.Controls.Add(this.toolpathCheckBox, 0, 3);
            this.atpLayoutPanel.Controls.Add(this.groupCheckBox, 0, 4);
            this.atpLayoutPanel.Controls.Add(this.nestCheckBox, 0, 5);
            this.atpLayoutPanel.Controls.Add(this.outputNCFileCheckBox, 0, 8);
            this.atpLayoutPanel.Controls.Add(this.nestingTemplateComboBox, 1, 5);
            this.atpLayoutPanel.Controls.Add(this.cutOrderCheckBox, 0, 7);
            this.atpLayoutPanel.Controls.Add(this.cutOrderComboBox, 1, 7);
            this.atpLayoutPanel.Controls.Add(this.templatesButton, 2, 5);
            this.atpLayoutPanel.Location = new System.Drawing.Point(10, 20);
            this.atpLayoutPanel.Name = "tableLayoutPanel";
            this.atpLayoutPanel.RowCount = 9;
            this.atpLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.atpLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.atpLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.atpLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.atpLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.atpLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.atpLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.atpLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.atpLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.atpLayoutPanel.Size = new System.Drawing.Size(607, 153);
            this.atpLayoutPanel.TabIndex = 0;
            // 
            // toolpathCheckBox
            // 
            this.toolpathCheckBox.AutoSize = true;
            this.toolpathCheckBox.Location = new System.Drawing.Point(3, 3);
            this.toolpathCheckBox.Name = "toolpathCheckBox";
            this.toolpathCheckBox.Size = new System.Drawing.Size(68, 17);
            this.toolpathCheckBox.TabIndex = 0;
            this.toolpathCheckBox.Text = "Toolpath";
            this.toolpathCheckBox.UseVisualStyleBackColor = true;
            this.toolpathCheckBox.CheckedChanged += new System.EventHandler(this.OnMasterToolpathCheckChanged);
            // 
            // groupCheckBox
            // 
            this.groupCheckBox.AutoSize = true;
            this.groupCheckBox.Location = new System.Drawing.Point(3, 26);
            this.groupCheckBox.Name = "groupCheckBox";
            this.groupCheckBox.Size = new System.Drawing.Size(55, 17);
            this.groupCheckBox.TabIndex = 1;
            this.groupCheckBox.Text = "Group";
            this.groupCheckBox.UseVisualStyleBackColor = true;
            this.groupCheckBox.CheckedChanged += new System.EventHandler(delegate(Object source, System.EventArgs ea) {
                CheckBox checkBox = (CheckBox)source;
                Globals_ATP.Group = checkBox.Checked;
            });
            // 
            // cutOrderCheckBox
            // 
            this.cutOrderCheckBox.AutoSize = true;
            this.cutOrderCheckBox.Location = new System.Drawing.Point(3, 78);
            this.cutOrderCheckBox.Name = "cutOrderCheckBox";
            this.cutOrderCheckBox.Size = new System.Drawing.Size(71, 17);
            this.cutOrderCheckBox.TabIndex = 7;
            this.cutOrderCheckBox.Text = "Cut Order";
            this.cutOrderCheckBox.UseVisualStyleBackColor = true;
            this.cutOrderCheckBox.CheckedChanged += new System.EventHandler(this.OnCutOrderCheckChanged);
            // 
            // cutOrderComboBox
            // 
            this.cutOrderComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cutOrderComboBox.FormattingEnabled = true;
            this.cutOrderComboBox.Items.AddRange(new object[] {
            "Global",
            "Local"});
            this.cutOrderComboBox.Location = new System.Drawing.Point(101, 78);
            this.cutOrderComboBox.Name = "cutOrderComboBox";
            this.cutOrderComboBox.Size = new System.Drawing.Size(258, 21);
            this.cutOrderComboBox.TabIndex = 8;
            // 
            // templatesButton
            // 
            this.templatesButton.Location = new System.Drawing.Point(365, 49);
            this.templatesButton.Name = "templatesButton";
            this.templatesButton.Size = new System.Drawing.Size(140, 23);
            this.templatesButton.TabIndex = 4;
            this.templatesButton.Text = "Edit Templates...";
            this.templatesButton.UseVisualStyleBackColor = true;
            this.templatesButton.Click += new System.EventHandler(delegate(Object source, System.EventArgs ea) {
                string templ = this.nestingTemplateComboBox.SelectedItem != null ? this.nestingTemplateComboBox.SelectedItem.ToString() : string.Empty;
                if (templ.Length < 1) {
                    templ = null;
                }
                MethodInfo execute = Globals.Execute;
                Form mdiParent = Globals.MdiParent;
                object[] val = new object[1];
                val[0] = string.Format("edit nestingtemplate{0}", templ);
                string nestTempRet = (string)execute.Invoke(mdiParent, val);
                if (nestTempRet != null) {
                    this.nestingTemplates = Globals_ATP.ReadNestingSettings();
                    this.nestingTemplateComboBox.Items.Clear();
                    foreach (string nestingTemplate in nestingTemplates) {
                        this.nestingTemplateComboBox.Items.Add(nestingTemplate);
                    }
                    if (nestingTemplates.Contains(nestTempRet)) {
                        this.nestingTemplateComboBox.SelectedItem = nestTempRet;
                    }
                }
            });
            // 
            // DynQuantityForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(823, 532);
            this.ControlBox = false;
            this.Controls.Add(this.atpGroupBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.existingGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DynamicQuantityProgram";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Import";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(delegate(Object source, System.Windows.Forms.FormClosingEventArgs e) {
                if (okPressed) {

                    // dictionary of materials, with all thicknesses on file
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<double>> masterMatDict =
                        new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<double>>();
                    string errorStr = string.Empty;

                    foreach (ListFileDXF fd in this.importSettings) {
                        if (!masterMatDict.ContainsKey(fd.Material) ||
                            (masterMatDict[fd.Material] != null &&
                            !masterMatDict[fd.Material].Contains(fd.Thickness))) {

                            // all matches w/ thickness
                            SettingsData.ToolShopDataSet.MaterialLibraryRow[] rows =
                                MaterialLibrary.FindByMaterialAndThickness(fd.Material.ToUpper(), fd.Thickness, true);
                            // all matches w/o thickness
                            if (rows.Length < 1) {
                                rows = MaterialLibrary.FindByMaterialAndThickness(fd.Material.ToUpper(), fd.Thickness, false);
                            }
                            // not found
                            if (rows.Length < 1) {
                                errorStr = errorStr
                                    + fd.Material.ToUpper() + "\tT:" + SettingsData.Units.GetNumberString(fd.Thickness, Globals.NumNoThousands) +
                                    SettingsData.Units.UnitPostfix + Environment.NewLine;
                            }

                            // add the material to the dictionary of materials found on file
                            if (!masterMatDict.ContainsKey(fd.Material.ToUpper())) {
                                masterMatDict.Add(fd.Material.ToUpper(), new System.Collections.Generic.List<double>());
                            }

                            // add the thickness to the dictionary of materials thicknesses found on file
                            if (!masterMatDict[fd.Material.ToUpper()].Contains(fd.Thickness)) {
                                masterMatDict[fd.Material.ToUpper()].Add(fd.Thickness);
                            }
                        }
                    }

                    if (errorStr.Length > 0) {
                        MessageBoxEx.Show(this, "This file contains materials that are not in your Material Library:"
                            + Environment.NewLine + errorStr + Environment.NewLine + "Please add them and try again.",
                            "Import",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        e.Cancel = true;
                    }

                    if (!e.Cancel && enableATPCheckBox.Checked && toolpathCheckBox.Checked) {
                        bool sysVizFound = false;
                        bool defLayerVis = false;
                        System.Collections.Generic.List<Layer> targetsVisualizable = new System.Collections.Generic.List<Layer>();
                        foreach (Layer lr in dataSet.LayersImported) {
                            if (Globals.MergeToDefaultLayer) {
                                if (lr.Name == Globals.DefaultLayer) {
                                    if (lr.ToolpathingTemplate.Length > 0) {
                                        sysVizFound = true;
                                        targetsVisualizable.Add(lr);
                                    }
                                    defLayerVis = lr.Import;
                                }
                            }
                            else {
                                if (lr.Name != "_" + Globals.DefaultLayer && lr.Import && lr.ToolpathingTemplate.Length > 0) {
                                    sysVizFound = true;
                                    targetsVisualizable.Add(lr);
                                }
                            }
                        }
                        if (Globals.MergeToDefaultLayer && !defLayerVis) {
                            MessageBoxEx.Show(this, "You need to select the Import checkbox on at least one line in the Layer Manager.",
                                "Import", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            Globals.ShowLayerManager(true);
                            e.Cancel = true;
                        }
                        if (!e.Cancel) {
                            if (sysVizFound) {
                                System.Collections.Generic.List<TemplateMapItem> mtemps = (System.Collections.Generic.List<TemplateMapItem>)AllTemplates.LoadMasterTemplates().GetMachiningTemplates();
                                System.Collections.Generic.SortedDictionary<int, string> noToolsDefined = new System.Collections.Generic.SortedDictionary<int, string>();
                                System.Collections.Generic.List<Layer> checkedList = new System.Collections.Generic.List<ArtDataSet.Layer>();
                                if (mtemps != null) {

                                    foreach (ArtDataSet.Layer ce in targetsVisualizable) {
                                        ArtDataSet.Layer contains = ce;
                                        TemplateCategory userCategory = TemplateCategory.None;
                                        string layerTemplate = ce.ToolpathingTemplate;
                                        if (TemplateCategories.IsDefaultItem(layerTemplate, out userCategory)) {
                                            string thickStr = string.Empty;
                                            string calcTemplate = dataSet.MaterialTemplates.DatasetGetTemplateByMaterialAndThickness(ce.Material, ce.Thickness, userCategory, out thickStr);
                                            if (calcTemplate != null) {
                                                layerTemplate = calcTemplate;
                                            }
                                        }
                                        TemplateMapItem templateCheck = genericFind(mtemps, layerTemplate);
                                        if (templateCheck != null) {
                                            object oi = null;
                                            MemberInfo[] infos = null;
                                            FieldInfo info = null;
                                            SerializationInfo root = null;
                                            if (templateCheck.Category == TemplateCategory.Toolpath ||
                                                templateCheck.Category == TemplateCategory.Contour ||
                                                templateCheck.Category == TemplateCategory.Drill ||
                                                templateCheck.Category == TemplateCategory.Stripper ||
                                                templateCheck.Category == TemplateCategory.Tube) {
                                                string prefix = "MAIN_";
                                                string prefix2 = "PREPIERCE_";

                                                SettingsData.Toolpathing.ToolpathingStrategy tpStrat =
                                                    (SettingsData.Toolpathing.ToolpathingStrategy)templateCheck.Template;

                                                infos = tpStrat.GetType().GetMember("Info", BindingFlags.IgnoreCase
                                                    | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);

                                                info = (FieldInfo)infos[0];
                                                root = (SerializationInfo)info.GetValue(tpStrat);

                                                bool mainToolDefined = (tpStrat.MainTool != null) ? true : false;
                                                bool prepToolDefined = (!tpStrat.HasPrePiercing || tpStrat.PrepiercingTool != null) ? true : false;

                                                if (!mainToolDefined) {

                                                    try {
                                                        oi = root.GetValue(prefix + SettingsData.Toolpathing.ToolParameter.ToolName.Name,
                                                            typeof(string));
                                                    }
                                                    catch (SerializationException) {
                                                    }

                                                    if (!noToolsDefined.ContainsKey(tpStrat.MainToolChangerNumber)) {
                                                        noToolsDefined.Add(tpStrat.MainToolChangerNumber, oi != null ? oi.ToString() : string.Empty);
                                                    }
                                                }
                                                if (!prepToolDefined) {
                                                    try {
                                                        oi = root.GetValue(prefix2 + SettingsData.Toolpathing.ToolParameter.ToolName.Name,
                                                            typeof(string));
                                                    }
                                                    catch (SerializationException) {
                                                    }
                                                    if (!noToolsDefined.ContainsKey(tpStrat.PrepiercingToolChangerNumber)) {
                                                        noToolsDefined.Add(tpStrat.PrepiercingToolChangerNumber, oi != null ? oi.ToString() : string.Empty);
                                                    }
                                                }
                                            }
                                            else if (templateCheck.Category == TemplateCategory.Engrave ||
                                                templateCheck.Category == TemplateCategory.Tappress) {
                                                string prefix = "TOOL_";

                                                SettingsData.Engraving.EngravingStrategy tpStrat =
                                                    (SettingsData.Engraving.EngravingStrategy)templateCheck.Template;

                                                infos = tpStrat.GetType().GetMember("Info", BindingFlags.IgnoreCase
                                                    | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);

                                                info = (FieldInfo)infos[0];
                                                root = (SerializationInfo)info.GetValue(tpStrat);

                                                bool mainToolDefined = (tpStrat.Tool != null) ? true : false;

                                                if (!mainToolDefined) {

                                                    try {
                                                        oi = root.GetValue(prefix + SettingsData.Toolpathing.ToolParameter.ToolName.Name,
                                                            typeof(string));
                                                    }
                                                    catch (SerializationException) {
                                                    }

                                                    if (!noToolsDefined.ContainsKey(tpStrat.ToolChangerNumber)) {
                                                        noToolsDefined.Add(tpStrat.ToolChangerNumber, oi != null ? oi.ToString() : string.Empty);
                                                    }
                                                }
                                            }
                                        }
                                        else {
                                            if (!checkedList.Exists(delegate(ArtDataSet.Layer lx)
                                                { return lx.Name == contains.Name && lx.Material == contains.Material && lx.Thickness == contains.Thickness; })) {
                                                checkedList.Add(contains);
                                            }
                                        }
                                    }

                                    if (checkedList.Count > 0) {
                                        String noOtherTemplatesFound = "Other Templates are missing their associations, you must check the layer manager, and set these Templates." + Environment.NewLine
                                             + "These layers are missing templates: " + Environment.NewLine + Environment.NewLine;
                                        String missingLayersString = string.Empty;
                                        String missingOtherTemplates = Environment.NewLine + "Cancel and \"Layer Defaults\" to see defined values.";
                                        foreach (Layer badLayer in checkedList) {
                                            missingLayersString = missingLayersString + badLayer.Name + "\t\tM:" + badLayer.Material + "\tT:" +
                                               SettingsData.Units.GetString(badLayer.Thickness) + SettingsData.Units.UnitPostfix + "\tTEMPLATE:" +
                                               badLayer.ToolpathingTemplate + Environment.NewLine;
                                        }
                                        if (MessageBoxEx.Show(this, noOtherTemplatesFound + missingLayersString +
                                            missingOtherTemplates, "Import", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) {
                                            Globals.ShowLayerManager(true);
                                            e.Cancel = true;
                                        }
                                    }
                                    else if (noToolsDefined.Count > 0) {
                                        String noToolsFound = "Some tools not assigned to template, no ATP operations for these:" + Environment.NewLine +
                                            "Pierce Index\tTool Name" + Environment.NewLine + Environment.NewLine;
                                        String missingPierceIndex = string.Empty;
                                        String missingLayerNames = Environment.NewLine + "Cancel, fix Templates, and go back to \"Edit Templates\" to see defined values.";
                                        foreach (System.Collections.Generic.KeyValuePair<int, string> kv in noToolsDefined) {
                                            missingPierceIndex = missingPierceIndex + (kv.Key.ToString() + " : " + kv.Value + Environment.NewLine);
                                        }
                                        MessageBoxEx.Show(this, noToolsFound + missingPierceIndex + missingLayerNames, "Import",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        e.Cancel = true;
                                    }
                                }
                            }
                            else {
                                MessageBoxEx.Show(this, "You need to select at least one Import type layer to Toolpath." + Environment.NewLine + "Only layers selected as Imported can be toolpathed.",
                                    "Import", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                e.Cancel = true;
                            }
                        }
                    }
                    if (!e.Cancel && enableATPCheckBox.Checked && nestCheckBox.Checked) {
                        try {
                            foreach (ListFileDXF fd in this.importSettings) {

                                string def = nestingTemplateComboBox.Text;

                                SettingsData.Toolpathing.ToolpathingStrategy railCutTemplate = DataTools.StrategyMethods.GetRailCutTemplate(def,
                                    fd.Material, fd.Thickness, dataSet.LayersLibrary, dataSet);
                            }
                        }
                        catch (ApplicationException ae) {
                            MessageBoxEx.Show(this, ae.Message, "Nest",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            e.Cancel = true;
                        }
                    }
                    if (!e.Cancel && enableATPCheckBox.Checked)	{

						Properties.Settings.Default.MacrosToRun = new System.Collections.Specialized.StringCollection();

						foreach (DynQuantityForm.MacroItem macro in this.macrosCheckedListBox.CheckedItems) {
							Properties.Settings.Default.MacrosToRun.Add(macro.FileName);
						}
					}

                    if (!e.Cancel) {
                        Globals.DXFFileUnits = (string)this.unitsComboBox.SelectedValue;
                    }
                }
            });
            this.Load += new System.EventHandler(delegate(Object source, System.EventArgs ea) {
                foreach (UnitType ut in Enum.GetValues(typeof(UnitType))) {
                    this.unitItems.Add(new UnitItem(ut));
                }

                this.toolpathCheckBox.CheckedChanged -= OnMasterToolpathCheckChanged;
                this.nestCheckBox.CheckedChanged -= OnNestCheckChanged;
                this.cutOrderCheckBox.CheckedChanged -= OnCutOrderCheckChanged;
                this.outputNCFileCheckBox.CheckedChanged -= OnOutputNCCheckChanged;

                this.ignoreLayersCheckBox.Checked = Globals.IgnoreLayersOnImport;
                this.layerManagerButton.Enabled = !Globals.IgnoreLayersOnImport;

				this.enableATPCheckBox.Checked = Globals_ATP.EnableATP;
                if (this.enableATPCheckBox.Checked) {
                    this.ignoreLayersCheckBox.Checked = false;
                    this.ignoreLayersCheckBox.Enabled = false;
                }

                this.repositionOnImportCheckBox.Checked = Globals.RepositionOnImport;
                this.toolpathCheckBox.Checked = Globals_ATP.Toolpath;
                this.groupCheckBox.Checked = Globals_ATP.Group;
                this.nestCheckBox.Checked = Globals_ATP.Nest;
                this.nestingTemplateComboBox.Enabled = this.nestCheckBox.Checked;

                if (this.toolpathCheckBox.Checked) {
                    this.cutOrderCheckBox.Enabled = true;
                    this.cutOrderCheckBox.Checked = Globals_ATP.CutOrder;
                    this.cutOrderComboBox.Enabled = this.cutOrderCheckBox.Checked;
                    this.cutOrderComboBox.SelectedItem = Globals_ATP.CutOrderMode;

                    this.outputNCFileCheckBox.Enabled = true;
                    this.outputNCFileCheckBox.Checked = Globals_ATP.OutputNC;
                }
                else {
                    this.cutOrderCheckBox.Enabled = false;
                    this.cutOrderCheckBox.Checked = false;
                    this.cutOrderComboBox.Enabled = this.cutOrderCheckBox.Checked;
                    this.cutOrderComboBox.SelectedItem = Globals_ATP.CutOrderMode;

                    this.outputNCFileCheckBox.Enabled = false;
                    this.outputNCFileCheckBox.Checked = false;
                }

                this.LoadNestingTemplatesList();

                this.toolpathCheckBox.CheckedChanged += OnMasterToolpathCheckChanged;
                this.nestCheckBox.CheckedChanged += OnNestCheckChanged;
                this.cutOrderCheckBox.CheckedChanged += OnCutOrderCheckChanged;
                this.outputNCFileCheckBox.CheckedChanged += OnOutputNCCheckChanged;
                this.cutOrderComboBox.SelectedIndexChanged += OnCutDirectionChanged;
                this.nestingTemplateComboBox.SelectedIndexChanged += OnNestingTemplateChanged;

                this.okPressed = false;

                //fill the units box
                this.unitsComboBox.DataSource = this.unitItems;
                this.unitsComboBox.ValueMember = "UnitPostFix";
                this.unitsComboBox.DisplayMember = "UnitName";
                this.unitsComboBox.SelectedValue = Globals.DXFFileUnits;

                if (DynQuantityForm.macroFiles == null) {
                    DynQuantityForm.macroFiles = new System.Collections.Generic.Dictionary<string, string>();

                    string dir = System.IO.Path.Combine(Globals.ToolShopDir, "OL");
                    if (Directory.Exists(dir)) {
                        string[] fileList =
                            Directory.GetFiles(dir, "*.ol");
                        if (fileList.Length > 0) {
                            MethodInfo mi =
                                 Globals.MainInterface.GetMethod(
                                 "MenuReadScriptGetInfo");
                            foreach (string s in fileList) {
                                string name = null;
                                bool runnable = false;
                                System.Collections.Generic.IEnumerable<KeyValuePair<string, string>> ie =
                                    mi.Invoke(Globals.MdiParent, new object[] { s }) as System.Collections.Generic.IEnumerable<KeyValuePair<string, string>>;

                                foreach (KeyValuePair<string, string> kvp in ie) {
                                    string key = kvp.Key.Trim().ToUpper();
                                    string value = kvp.Value.Trim().ToUpper();

                                    if (key == "RANGE") {
                                        if (value == "ALL" || value == "SINGLE") {
                                            runnable = true;
                                            continue;
                                        }
                                    }
                                    else if (key == "NAME") {
                                        name = kvp.Value.Trim();
                                    }
                                }
                                if (runnable) {
                                    DynQuantityForm.macroFiles.Add(s, name ?? Path.GetFileNameWithoutExtension(s));
                                }
                            }
                        }
                    }
                }
                //fill with macros
                if (DynQuantityForm.macroFiles.Count > 0) {
                    if (Properties.Settings.Default.MacrosToRun == null) {
                        Properties.Settings.Default.MacrosToRun = new System.Collections.Specialized.StringCollection();
                    }

                    this.macrosCheckedListBox.BeginUpdate();
                    this.macrosCheckedListBox.Items.Clear();
                    foreach (KeyValuePair<string, string> kvp in DynQuantityForm.macroFiles) {
                        if (File.Exists(kvp.Key)) {
                            DynQuantityForm.MacroItem item = new DynQuantityForm.MacroItem(kvp.Key, kvp.Value);
                            this.macrosCheckedListBox.Items.Add(item, Properties.Settings.Default.MacrosToRun.Contains(kvp.Key));
                        }
                    }

                    this.macrosCheckedListBox.EndUpdate();
                    this.macrosGroupBox.Visible = true;
                }
            });
            this.existingGroupBox.ResumeLayout(false);
            this.existingGroupBox.PerformLayout();
            this.atpGroupBox.ResumeLayout(false);
            this.macrosGroupBox.ResumeLayout(false);
            this.atpLayoutPanel.ResumeLayout(false);
            this.atpLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Result of the file dialog, or OK set by hand for a recent file; assigned in the
        /// constructor.
        /// </summary>
        public DialogResult openFileResult;

        /// <summary>
        /// Macro list entry: ToString gives the display name shown in the checked list, and
        /// FileName is the path saved to MacrosToRun when the form closes after a validated OK with
        /// the advanced options on.
        /// </summary>
        private sealed class MacroItem {
			public string FileName;
			public string DisplayName;

			public MacroItem(string fileName, string displayName) {
				FileName = fileName;
				DisplayName = displayName;
			}
            public override string ToString() {
                return this.DisplayName;
            }
        }

        #endregion Methods 
        #region Fields

        /// <summary>
        /// Static and shared by every instance, so the scan of the OL folder under
        /// Globals.ToolShopDir runs only on the first Load. Each .ol script whose RANGE is ALL or
        /// SINGLE is kept, keyed by path and named by its NAME entry or its file name; later forms
        /// list only paths that still exist.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> macroFiles;
        /// <summary>
        /// DataSource of the units box; Load appends one UnitItem per UnitType value, and the
        /// selected UnitPostFix becomes Globals.DXFFileUnits after a validated OK.
        /// </summary>
        private System.Collections.Generic.List<UnitItem> unitItems = new System.Collections.Generic.List<UnitItem>();
        private ComboBox unitsComboBox;
        private System.ComponentModel.IContainer components;
        public CheckBox ignoreLayersCheckBox;
        private CheckedListBox macrosCheckedListBox;
        public CheckBox cutOrderCheckBox;
        public ComboBox cutOrderComboBox;
        private Button cancelButton;
        private Button okButton;
        private Button layerDefaultsButton;
        private Button layerManagerButton;
        public CheckBox repositionOnImportCheckBox;
        public CheckBox outputNCFileCheckBox;
        public CheckBox nestCheckBox;
        public CheckBox groupCheckBox;
        public CheckBox toolpathCheckBox;
        /// <summary>
        /// Read by FormClosing, whose toolpath, nesting and macro steps run only while it is
        /// checked.
        /// </summary>
        public CheckBox enableATPCheckBox;
        private Label qtyLabel;
        private Label fileNamesLabel;
        private Label matThkLabel;
        private Label compLabel;
        private GroupBox macrosGroupBox;
        private GroupBox existingGroupBox, atpGroupBox;
        private TableLayoutPanel listLayoutPanel, atpLayoutPanel;
        public ComboBox nestingTemplateComboBox;
        private Button templatesButton;

        #endregion Fields 
    }
}
