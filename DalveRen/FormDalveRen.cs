/*
 * Runs a batch import of DXF files, chosen in a quantity dialog, into a drawing database, placing
 * each file's geometry on a worksheet matched by material and thickness and then optionally
 * applying layer-driven toolpathing, nesting and cut ordering. ATPStart2 copies the dialog's
 * options into fields, reserves or creates worksheets for the needed materials, and hands the file
 * list to a BackgroundWorker. worker_DoWork parses each file, collects the entities the database
 * reports as added (through dataBase_DataChanged into m_ChangeSet) and passes each file to
 * ApplyDefaultDxfSettings, which builds up m_EntitiesToNest for the finishing pass after the last
 * file. Calls into the MDI parent go through MethodInfo handles cached at construction or through
 * Globals.Execute command strings. worker_RunWorkerCompleted restores the UI, unhooks the handlers
 * and reports any conversion notifications.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CaldaRen;
using CaldaRen.Dxf;
using ArtDataSet;
using CydeDor;
using ArtManagedLibrary;
using ArtTouch;
using ArtMessageBox;
using SettingsData;
using DalveRen.Properties;
using DataTools;
using Methods = DataTools.Methods;

namespace DalveRen
{
    public class FormDalveRen : Form
    {
        /// <summary>
        /// Handles to public instance methods on the MDI parent, looked up by the names stored in
        /// the resource strings and invoked with Globals.MdiParent as the target. When no such
        /// method exists, GetMethod leaves the field null and the first Invoke through it throws a
        /// NullReferenceException.
        /// </summary>
        System.Reflection.MethodInfo GetDefaultPath;
        System.Reflection.MethodInfo SetDefaultPath;
        System.Reflection.MethodInfo WriteDefaultPath;
        System.Reflection.MethodInfo GetAnalyzePath;
        System.Reflection.MethodInfo SetAnalyzePath;
        /// <summary>
        /// Unlike its neighbours, this handle is looked up on Globals.MainInterface rather than on
        /// the parent's runtime type, but it is still invoked against Globals.MdiParent.
        /// </summary>
        System.Reflection.MethodInfo PerformShapeAnalysis;
        System.Reflection.MethodInfo OperationProgressBar;
        System.Reflection.MethodInfo ShowCancelProperty;
        System.Reflection.MethodInfo UseWaitCursorProperty;
        System.Reflection.MethodInfo DoGraphicsAutoSizing;
        System.Reflection.MethodInfo ResizeToolbars;
        System.Reflection.MethodInfo UpdateToolbars;
        System.Reflection.MethodInfo DoStatusUPdate;
        System.Reflection.MethodInfo UpdateScreenText;
        /// <summary>
        /// Set through SetDataBase; it is used without a null check by ATPStart2 and by every
        /// worker step, so it must be assigned before a batch starts.
        /// </summary>
        ArtTSDataBase m_Database;

        /// <summary>
        /// Filled by DynQuantityForm, which receives this list in its constructor; it is cleared at
        /// the start of each ATPStart2 call and then passed to the worker as its argument.
        /// </summary>
        List<ListFileDXF> m_FileList = new List<ListFileDXF>();
        string m_FileExtension;
        /// <summary>
        /// Parameter history from Execute; every non-empty command clears it again before Execute
        /// returns.
        /// </summary>
        List<string> m_Commands;

        BackgroundWorker worker;
        /// <summary>
        /// Holds the reader for the most recently parsed file only; each file replaces it, and
        /// Dispose releases whatever is held at the end.
        /// </summary>
        DxfReader dxf;
        DXFParserManaged dxfParser;
        /// <summary>
        /// Change records collected by dataBase_DataChanged while that handler is attached; readers
        /// set it back to null once they have consumed it, so the next collection starts from an
        /// empty list.
        /// </summary>
        List<ChangeRecord> m_ChangeSet;

        //Variables that need to be persisted from the dynATP dialog
        bool m_overRide;
        /// <summary>
        /// Options copied out of DynQuantityForm after it closes, because the worker thread reads
        /// them long after the dialog is gone.
        /// </summary>
        bool m_nest;
        string m_nestingTemplateComboText;
        /// <summary>
        /// Every entity that should take part in the finishing pass: selections after per-layer
        /// processing plus the copies added by the move macro; recreated empty in ATPStart2 before
        /// each batch.
        /// </summary>
        List<Entity> m_EntitiesToNest;
        /// <summary>
        /// Highest whole percentage reported so far; progress is only sent when the new percentage
        /// exceeds it.
        /// </summary>
        int m_BatchCountGlobal;
        /// <summary>
        /// Number of files in the running batch, the denominator of the progress percentage.
        /// </summary>
        int m_BatchTotalGlobal;
        /// <summary>
        /// Number of files visited so far, including skipped ones; reaching m_BatchTotalGlobal is
        /// what triggers the finishing block.
        /// </summary>
        int m_BatchProgress;

        //Inherited form info from the file intake dlg
        DynOtherSettings m_dynOtherSettings;
        /// <summary>
        /// Options from the intake dialog that feed the worker: layer handling, grouping, per-layer
        /// toolpaths, cut ordering and its mode text, the master ATP switch and writing an NC file
        /// after nesting.
        /// </summary>
        bool m_bAptDirEnabled;
        bool m_bAptGroupDirEnabled;
        bool m_bAptToolpathsEnabled;
        bool m_bAptCutOrderEnabled;
        bool m_bATPEnabled;
        string m_strAPTCutOrderComboText;
        bool m_bNestOutputNCFile;

        /// <summary>
        /// True when the batch was started as a machine intake import; worker_RunWorkerCompleted
        /// then reselects only the imported entities instead of the whole worksheet.
        /// </summary>
        bool m_bIsIntakeImport;

        /// <summary>
        /// Reads Globals.MdiParent while caching the MethodInfo handles, so the parent must be set
        /// before this form is constructed.
        /// </summary>
        public FormDalveRen()
        {
            InitializeComponent();

            // common initalization
            m_Commands = new List<string>();
            m_FileExtension = String.Empty;
            worker = null;
            dxf = null;
            dxfParser = null;

            // MDI parent properties
            CacheMDIParentMethodInfo();

            // Intake Dlg
            m_dynOtherSettings = null;
        }

        System.ComponentModel.IContainer components;

        #region CacheMDIParentMethodInfo

        /// <summary>
        /// All lookups ask for public instance members; the names come from resources, so renaming
        /// a method on the parent without updating the matching resource leaves its handle null.
        /// </summary>
        void CacheMDIParentMethodInfo()
        {
            Type objType = Globals.MdiParent.GetType();
            GetDefaultPath = objType.GetMethod(Properties.Resources._GetDefaultPath,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            SetDefaultPath = objType.GetMethod(Properties.Resources._SetDefaultPath,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            WriteDefaultPath = objType.GetMethod(Properties.Resources._WriteDefaultPath,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            GetAnalyzePath = objType.GetMethod(Properties.Resources._GetAnalyzePath,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            SetAnalyzePath = objType.GetMethod(Properties.Resources._SetAnalyzePath,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            PerformShapeAnalysis = Globals.MainInterface.GetMethod(Properties.Resources._PerformShapeAnalysis,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            OperationProgressBar = objType.GetMethod(Properties.Resources._OperationProgressBar,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            ShowCancelProperty = objType.GetMethod(Properties.Resources._ShowCancelProperty,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            UseWaitCursorProperty = objType.GetMethod(Properties.Resources._UseWaitCursorProperty,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            DoGraphicsAutoSizing = objType.GetMethod(Properties.Resources._DoGraphicsAutoSizing,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            ResizeToolbars = objType.GetMethod(Properties.Resources._ResizeToolbars,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            UpdateToolbars = objType.GetMethod(Properties.Resources._UpdateToolbars,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            DoStatusUPdate = objType.GetMethod(Properties.Resources._DoStatusUPdate,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            UpdateScreenText = objType.GetMethod(Properties.Resources._UpdateScreenText,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
        }

        #endregion CacheMDIParentMethodInfo

        #region SetDataBase

        /// <summary>
        /// Only stores the reference, so the database is shared with the parent and changes made
        /// here are visible there immediately.
        /// </summary>
        public void SetDataBase(ArtTSDataBase db)
        {
            // cache a reference to the parent's database
            m_Database = db;

        }

        #endregion SetDataBase

        #region ATPStart

        /// <summary>
        /// Same as ATPStart2 with no recent-file context: not from the recent list, a new default
        /// filter index and no file name.
        /// </summary>
        public DialogResult ATPStart(OpenFileDialogTouch dlg, bool import)
        {
            return ATPStart2(dlg, import, false, new FltIndex(), null);
        }

        /// <summary>
        /// The dialog and the batch only run when the file-open step did not cancel, produced at
        /// least one file and used filter index 2 or 4; in every other case the file-open result is
        /// returned and no worker is started. On OK, it resolves materials, chooses the start
        /// worksheet, disables the UI, shows a cancellable wait state and starts the background
        /// worker; the method returns before the import completes.
        /// Globals.SpecialLayerHandlingDuringATP is set here and cleared on dialog cancel, when
        /// layers are ignored, or in worker_RunWorkerCompleted.
        /// </summary>
        public DialogResult ATPStart2(OpenFileDialogTouch dlg, bool import, bool IsFromRecentFileList, FltIndex recentFilterIndex, string recentFileName)
        {
            m_bIsIntakeImport = import;    // is this a machine intake import

            Globals.SpecialLayerHandlingDuringATP = true;

            m_FileList.Clear();

            DynQuantityForm dqf = new DynQuantityForm(dlg, m_FileList, m_Database, import, IsFromRecentFileList, recentFilterIndex, recentFileName);
            // The DynQuantityForm constructor performs the file-open step itself; its outcome is
            // read here before the quantity dialog is shown.
            DialogResult result = dqf.openFileResult;

            if (result != DialogResult.Cancel)
            {
                if (m_FileList.Count > 0)
                {
                    if (dlg.FilterIndex == 2 || dlg.FilterIndex == 4)
                    {
                        // A dialog owned by a form on another thread would be a cross-thread call,
                        // so with no active form or one that needs invoking the dialog is shown
                        // without an owner.
                        if (Form.ActiveForm == null || Form.ActiveForm.InvokeRequired)
                        {
                            result = dqf.ShowDialog();
                        }
                        else
                        {
                            result = dqf.ShowDialog(Form.ActiveForm);
                        }
                        if (result == DialogResult.OK)
                        {
                            bool UseCurrentSheet = false;
                            // For an intake import, any entities already on the current worksheet
                            // mean that sheet is kept rather than replaced.
                            List<Entity> currSheet = new List<Entity>(m_Database.EntitiesOnSheetNumber(Globals.WorkSheet));
                            if (import)
                            {
                                if (currSheet.Count > 0)
                                {
                                    UseCurrentSheet = true;
                                }
                            }
                            SettingsData.Material sheetMaterial = Globals.GetWorkSheetMaterial(Globals.WorkSheet);
                            Dictionary<string, List<double>> materialDictionary = new Dictionary<string, List<double>>();
                            foreach (ListFileDXF file in dqf.DxfImportSettings)
                            {
                                if (import)
                                {
                                    if (!UseCurrentSheet)
                                    {
                                        // Material names are matched case-insensitively but
                                        // thicknesses must be exactly equal doubles; one matching
                                        // file is enough to keep the current sheet.
                                        if ((file.Material.ToUpper() == sheetMaterial.Name.ToUpper()) && (file.Thickness == sheetMaterial.Thickness))
                                        {
                                            UseCurrentSheet = true;
                                        }
                                    }
                                }
                                // Groups the distinct thicknesses by material name, using a
                                // case-sensitive key. For example, files (Steel, 2), (Steel, 1),
                                // (Steel, 2) and (Alu, 3) give Steel → [2, 1] and Alu → [3].
                                if (!materialDictionary.ContainsKey(file.Material))
                                {
                                    materialDictionary.Add(file.Material, new List<double>());
                                    materialDictionary[file.Material].Add(file.Thickness);
                                }
                                else
                                {
                                    if (!materialDictionary[file.Material].Contains(file.Thickness))
                                    {
                                        materialDictionary[file.Material].Add(file.Thickness);
                                    }
                                }
                            }
                            List<SettingsData.Material> materials = new List<SettingsData.Material>();
                            double value = 0.0d;
                            ToolShopDataSet.MaterialLibraryRow[] rows;
                            foreach (KeyValuePair<string, List<double>> entry in materialDictionary)
                            {
                                // Sorting makes the materials list ascending in thickness within
                                // each name, so Steel → [1, 2] in the example; a failed first
                                // lookup is retried with the flag set to false, and only the first
                                // matching library row is used.
                                entry.Value.Sort();
                                foreach (double thickness in entry.Value)
                                {
                                    value = (double)thickness;
                                    rows = SettingsData.MaterialLibrary.FindByMaterialAndThickness(entry.Key, value, true);
                                    if (rows.Length < 1)
                                    {
                                        rows = SettingsData.MaterialLibrary.FindByMaterialAndThickness(entry.Key, value, false);
                                    }
                                    if (rows.Length > 0)
                                    {
                                        materials.Add(new SettingsData.Material(rows[0]));
                                    }
                                }
                            }
                            // Captured now because the worker and ApplyDefaultDxfSettings read
                            // these fields after the dialog has gone; a missing cut-order
                            // selection falls back to the global cut order mode.
                            m_overRide = dqf.repositionOnImportCheckBox.Checked;
                            m_nest = dqf.nestCheckBox.Checked;
                            m_nestingTemplateComboText = dqf.nestingTemplateComboBox.SelectedItem != null ?
                                dqf.nestingTemplateComboBox.SelectedItem.ToString() : string.Empty;

                            m_bAptDirEnabled = dqf.ignoreLayersCheckBox.Checked;
                            m_bATPEnabled = dqf.enableATPCheckBox.Checked;
                            m_bAptGroupDirEnabled = dqf.groupCheckBox.Checked;
                            m_bAptToolpathsEnabled = dqf.toolpathCheckBox.Checked;
                            m_bAptCutOrderEnabled = dqf.cutOrderCheckBox.Checked;
                            m_strAPTCutOrderComboText = dqf.cutOrderComboBox.SelectedItem != null ?
                                                        dqf.cutOrderComboBox.SelectedItem.ToString() : Globals_ATP.CutOrderMode;
                            m_bNestOutputNCFile = dqf.outputNCFileCheckBox.Checked;

                            // Ignoring layers drops the imported layer list and ends special layer
                            // handling before parsing starts.
                            if (m_bAptDirEnabled)
                            {
                                m_Database.LayersImported = null;
                                Globals.SpecialLayerHandlingDuringATP = false;
                            }

                            // A fresh parser bound to the shared database and parent; the worker
                            // uses this one instance for every file in the batch.
                            dxfParser = new DXFParserManaged(m_Database, Globals.MdiParent);

                            // The analysis receives the first resolved material, which after the
                            // sort is the thinnest of the first material group, or the worksheet
                            // default when no material resolved.
                            PerformShapeAnalysis.Invoke(Globals.MdiParent, new object[] { import, materials.Count > 0 ? materials[0] :
                            Globals.GetWorkSheetMaterial() });

                            // Stays -1 until a worksheet is chosen; the first choice wins and
                            // later materials do not move it.
                            int tempWorksheet = -1;

                            if (import)
                            {
                                //if we are importing, we must reserve the current sheet
                                if (!UseCurrentSheet)
                                {
                                    // An intake import that cannot reuse the current sheet removes
                                    // it before worksheets are matched or added for the materials.
                                    Globals.DeleteWorkSheet();
                                }
                                else
                                {
                                    tempWorksheet = Globals.WorkSheet;
                                }
                            }

                            // Each material either reuses the first existing worksheet with the
                            // same case-insensitive name and exact thickness, or gets a new
                            // worksheet. Either way the start sheet is set only if it is still
                            // unset, taking the matched index or whatever Globals.WorkSheet holds
                            // after AddWorkSheet.
                            foreach (Material material in materials)
                            {
                                bool flag = false;
                                foreach (int worksheetIndex in Globals.GetWorkSheets())
                                {
                                    SettingsData.Material existingMaterial = Globals.GetWorkSheetMaterial(worksheetIndex);
                                    if (material.Name.ToUpper() == existingMaterial.Name.ToUpper())
                                    {
                                        if (material.Thickness == existingMaterial.Thickness)
                                        {
                                            if (tempWorksheet == -1)
                                            {
                                                tempWorksheet = worksheetIndex;
                                            }
                                            flag = true;
                                            break;
                                        }
                                    }
                                }
                                if (!flag)
                                {
                                    Globals.AddWorkSheet(material);
                                    if (import && !UseCurrentSheet)
                                    {
                                        if (tempWorksheet == -1)
                                        {
                                            tempWorksheet = Globals.WorkSheet;
                                        }
                                    }
                                    else if (tempWorksheet == -1)
                                    {
                                        tempWorksheet = Globals.WorkSheet;
                                    }
                                }
                            }
                            // From here on the UI is disabled and the mouse captured;
                            // worker_RunWorkerCompleted undoes each of these steps, so any step
                            // added here needs a matching reversal there.
                            UpdateScreenText.Invoke(Globals.MdiParent, new object[] { false });
                            Globals.IsUIDisabled = true;
                            Globals.WorkSheet = tempWorksheet;
                            m_EntitiesToNest = new List<Entity>();
                            DoStatusUPdate.Invoke(Globals.MdiParent, null);

                            string Text = string.Format(Properties.Resources.DynQty_Import_Status, Properties.Resources.DynQty_ATP);
                            UseWaitCursorProperty.Invoke(Globals.MdiParent, new object[] { Text });
                            ShowCancelProperty.Invoke(Globals.MdiParent, new object[] { true });

                            Globals.MdiParent.ActiveMdiChild.Cursor = Cursors.WaitCursor;
                            Globals.MdiParent.ActiveMdiChild.Capture = true;
                            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._CLSSELECTALL });
                            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._FITSCREEN });

                            // Runs the batch on m_FileList, the same list the dialog filled.
                            SetUpBackGroundWorker(m_FileList);
                        }
                        else
                        {
                            Globals.SpecialLayerHandlingDuringATP = false;
                        }
                    }
                }
            }
            return result;
        }
        #endregion ATPStart

        #region ATPOtherSettingsStart

        /// <summary>
        /// Adding the controls to the target page moves them there, since a WinForms control can
        /// belong to only one parent; the settings object is kept in a field so its state stays
        /// reachable.
        /// </summary>
        public void ATPOtherSettingsStart(TabPage targetPage)
        {
            m_dynOtherSettings = new DynOtherSettings();

            targetPage.Controls.Add(m_dynOtherSettings.enableATPcheckBox);
            targetPage.Controls.Add(m_dynOtherSettings.atpGroupBox);
            targetPage.Controls.Add(m_dynOtherSettings.ListFileGroupBox);
        }
        #endregion ATPOtherSettingsStart

        #region Command Execution
        /// <summary>
        /// Empty commands are ignored. Parameters are appended to the history, then the main
        /// parameter is upper-cased and trimmed, and an empty value or one of the three known
        /// command words is replaced by m_FileExtension. Every branch of the final comparison
        /// clears the history, so it only lives for the duration of this call; the cancel branch
        /// also resets m_FileExtension.
        /// </summary>
        public void Execute(string cmd)
        {
            if (cmd.Length > 0)
            {
                string func, param;
                string[] parameters;
                Methods.ProcessCommand(cmd, out func, out param, out parameters);

                //Update the parameter history
                for (int i = 0; i < parameters.Length; i++)
                {
                    m_Commands.Add(parameters[i]);
                }
                param = param.ToUpper();
                param = param.Trim();
                if (param.Length == 0)
                {
                    param = m_FileExtension;
                }
                if (String.Compare(param, CommandStrings._ATP) == 0)
                {
                    param = m_FileExtension;
                }
                else if (String.Compare(param, CommandStrings._DXF) == 0)
                {
                    param = m_FileExtension;
                }
                else if (String.Compare(param, CommandStrings._KEYB1) == 0)
                {
                    param = m_FileExtension;
                }
                // String.Compare here is case-sensitive, so the settings values must already be
                // upper-case to match the normalised parameter.
                if (String.Compare(param, Properties.Settings.Default.CommandATPDxf) == 0)
                {
                    m_Commands.Clear();
                }
                else if (String.Compare(param, Properties.Settings.Default.CommandKeyboard) == 0)
                {
                    m_Commands.Clear();
                }
                else if (String.Compare(param, Properties.Settings.Default.CommandCancel) == 0)
                {
                    m_FileExtension = String.Empty;
                    m_Commands.Clear();
                }
                else
                {
                    m_Commands.Clear();
                }
            }
        }
        #endregion Command Execution

        #region BackgroundWorker

        /// <summary>
        /// The worker object is kept and reused between batches, so the handlers added here are
        /// removed again in worker_RunWorkerCompleted; without that, a second batch would run each
        /// handler twice.
        /// </summary>
        private void SetUpBackGroundWorker(List<ListFileDXF> files)
        {
            if (worker == null)
            {
                worker = new BackgroundWorker();
            }
            if (worker != null)
            {
                worker.WorkerReportsProgress = true;
                worker.WorkerSupportsCancellation = true;
                // Links a progress window to the worker; ReportProgress calls from worker_DoWork
                // drive both this window and worker_ProgressChanged.
                IProgressReporter rpt = ProgressReporter.LinkToBW(Properties.Resources.DynATP_Title1, worker);
                rpt.SetWindowAsMainProgress(true);
                rpt.SetTitle(Properties.Resources.DynATP_Title1);
                rpt.SetDescription(Properties.Resources.DynATP_Title2);
                rpt.SetProgressText(Properties.Resources.DynATP_Running);
                worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
                worker.RunWorkerAsync(files);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the culture is set first and UI updates on the parent
        /// go through Invoke. Each file follows the same cycle: attach the change handler, parse
        /// into the database, move the recorded additions to the target sheet, then apply the
        /// layout and ATP steps. The finishing block runs inside the loop once the last file has
        /// been visited. A cancellation request is checked before every file and after each long
        /// macro; it returns early, leaving e.Result unset.
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {

            // Screen updates are stopped for the whole batch and restarted by the _STARTUPDATE
            // command in worker_RunWorkerCompleted.
            Globals.SetCulture();
            BackgroundWorker backgroundWorker = sender as BackgroundWorker;
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._STOPUPDATE });
            List<ListFileDXF> files = (List<ListFileDXF>)e.Argument;

            System.Collections.Generic.IEnumerator<ListFileDXF> fileEnumerator = (System.Collections.Generic.IEnumerator<ListFileDXF>)files.GetEnumerator();

            string FileName = string.Empty;
            int Quantity = 1;

            double MaxY = 0.0d;
            int percentComplete = 0;
            m_BatchCountGlobal = 0;
            m_BatchTotalGlobal = files.Count;
            m_BatchProgress = 0;

            //To handle # of quantity
            int BatchCount = 0;
            // The notification counters add up across files, and each show flag becomes true once
            // and stays true, so one file with splines, blocks or missing fonts is enough to show
            // that section.
            int polylineWithSplineCount = 0;
            bool polylineWithSplineShowNotification = false;
            int blockCount = 0;
            bool blockShowNotification = false;
            int fontMissingCount = 0;
            bool fontMissingShowNotification = false;

            List<String> missingFonts = new List<String>();
            int sheet = Globals.WorkSheet;
            while (fileEnumerator.MoveNext())
            {
                if (backgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                // The handler is attached before parsing so every entity the parser adds is
                // recorded in m_ChangeSet; each path below detaches it again before the next file.
                m_Database.UnSelectAll();
                m_Database.EnableMutipleUndo();
                m_Database.DataChanged += new EventHandler<DatabaseChangedEventArgs>(dataBase_DataChanged);
                FileName = fileEnumerator.Current.FileName;
                Quantity = fileEnumerator.Current.Quantity;
                // Picks the worksheet closest to the file's material and thickness, starting from
                // the current worksheet; -1 means no worksheet fits, and the file is then skipped.
                sheet = Globals.WorksheetManager.FindClosestWorkSheetByMaterialAndThickness(fileEnumerator.Current.Material,
                    fileEnumerator.Current.Thickness, Globals.WorkSheet);
                string progressFilename = string.Format(Properties.Resources.DynQty_Import_Status, FileName);
                // UseWaitCursorProperty touches parent controls, so it is marshalled to the UI
                // thread; Invoke blocks until that call has run.
                Globals.MdiParent.Invoke(new ThreadStart(
                    delegate
                    {
                        UseWaitCursorProperty.Invoke(Globals.MdiParent, new object[] { progressFilename });
                    }));                

                m_BatchProgress += 1;
                // Integer percentage of files visited, reported only when it rises. With 3 files
                // the reports are 33, 66 and 100; with 300 files the first file gives 0 and is not
                // reported, and the third gives 1.
                percentComplete = (int)((m_BatchProgress / (double)m_BatchTotalGlobal) * 100.0d);
                if (percentComplete > m_BatchCountGlobal)
                {
                    m_BatchCountGlobal = percentComplete;
                    worker.ReportProgress(m_BatchCountGlobal, progressFilename);
                    System.Windows.Forms.Application.DoEvents();
                }
                bool skipFile = Quantity == 0 || sheet == -1;
                // A skipped last file still falls through, unread, to the finishing block below.
                if (skipFile && m_BatchProgress < files.Count) //If the quantity is 0 or is assigned to none, then skip the file
                {
                    m_Database.DataChanged -= new EventHandler<DatabaseChangedEventArgs>(dataBase_DataChanged);
                    m_Database.DisableMutipleUndo();
                    continue;
                }

                if (!skipFile)
                {
                    // A new reader for every file, given the per-file properties dictionary chosen
                    // in the dialog.
                    dxf = new DxfReader(FileName, fileEnumerator.Current.PropertiesDictionary);
                }
                if (!skipFile && dxf != null)
                {
                    dxf.BackgroundWorker = null;
                    dxf.ParseDxfInput();
                    // Filling the data set adds the parsed entities to the database, which raises
                    // DataChanged and fills m_ChangeSet.
                    dxfParser.FillDataSet(dxf);
                    if (dxfParser.PolylineWithSplineShowNotification)
                    {
                        polylineWithSplineCount += dxfParser.PolylineWithSplineCount;
                        if (!polylineWithSplineShowNotification)
                        {
                            polylineWithSplineShowNotification = dxfParser.PolylineWithSplineShowNotification;
                        }
                    }
                    if (dxfParser.BlockNotification)
                    {
                        blockCount += dxfParser.BlockCount;
                        if (!blockShowNotification)
                        {
                            blockShowNotification = dxfParser.BlockNotification;
                        }
                    }
                    if (dxfParser.FontMissingNotification)
                    {
                        // Missing font names are kept once each across all files, while
                        // FontMissingCount is summed per file.
                        foreach (string missingFontName in dxfParser.FontErrorList)
                        {
                            if (!missingFonts.Contains(missingFontName))
                            {
                                missingFonts.Add(missingFontName);
                            }
                        }

                        fontMissingCount += dxfParser.FontMissingCount;
                        if (!fontMissingShowNotification)
                        {
                            fontMissingShowNotification = dxfParser.FontMissingNotification;
                        }
                    }

                    //If we found entities, re-position just the entities we found
                    List<Entity> currentEntities = new List<Entity>(m_Database.EntitiesOnSheetNumber(sheet));
                    // The bounds include the entities just parsed, so the next offset lies above
                    // everything on the sheet. For example a maximum Y of 120 gives a MaxY of 125;
                    // an empty sheet resets MaxY to 0, and a single-file batch keeps its previous
                    // value.
                    if (currentEntities.Count > 0)
                    {
                        if (files.Count > 1)
                        {
                            if (BatchCount <= files.Count - 1)
                            {
                                Bounds bnd = Methods.GetBounds(currentEntities);
                                if (bnd != null)
                                {
                                    MaxY = bnd.YMax + 5; //add 5mm spacing between each piece
                                }
                            }
                        }
                    }
                    else
                    {
                        MaxY = 0;
                    }

                    // The handler is detached before the change records are replayed, so the sheet
                    // and selection changes below are not recorded as new changes.
                    m_Database.DataChanged -= new EventHandler<DatabaseChangedEventArgs>(dataBase_DataChanged);

                    if (m_ChangeSet != null)
                    {
                        // Only Add records are used: each new entity is moved to the chosen sheet
                        // and selected.
                        foreach (ChangeRecord change in m_ChangeSet)
                        {
                            if (change.Type == ChangeType.Add)
                            {
                                m_Database.SetSheetNumber(change.Entity, sheet);
                                m_Database.SelectItem(change.Entity.EntityID);
                            }
                        }
                        Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._CLSSELECTNONE });

                        m_ChangeSet = null;
                    } 

                    // Each file starts at x 0 and at MaxY. The modify flag is true only for the
                    // first file actually processed, and reaches ApplyDefaultDxfSettings as
                    // overRide, which fills the True/False argument of the _APT macro.
                    int marketPartNumber = Quantity;
                    double xOffset = 0.0;
                    double yOffset = MaxY;
                    bool modify = BatchCount == 0;
                    ApplyDefaultDxfSettings(marketPartNumber, xOffset, yOffset, modify, fileEnumerator.Current);

                    BatchCount++;
                }
                else
                {
                    m_Database.DataChanged -= new EventHandler<DatabaseChangedEventArgs>(dataBase_DataChanged);
                }
                // Closes the multiple-undo span that was opened at the top of this file's pass.
                m_Database.DisableMutipleUndo();

                // This block runs once, after the last file, when m_BatchProgress reaches
                // files.Count. m_BatchProgress counts every file, including skipped ones
                // (quantity 0 or no matching sheet), so such a batch is still finished.
                if (m_BatchProgress == files.Count && m_bATPEnabled == true)
                {
                    //Finish ATP cycle
                    m_Database.EnableMutipleUndo();
                    // Reselects everything gathered for nesting across all files, so the nesting
                    // macro and later steps act on the whole batch.
                    foreach (Entity entity in m_EntitiesToNest)
                    {
                        m_Database.SelectItem(entity);
                    }

                    // only execute the macro when nesting
                    if (m_nest == true)
                    {
                        // The combo text chosen in the dialog is passed to the nesting macro as
                        // its template; an empty string is used when nothing was selected.
                        Globals.Execute.Invoke(Globals.MdiParent, new object[] { string.Format(Properties.Resources._NESTMACRO, m_nestingTemplateComboText) });

                        if (backgroundWorker.CancellationPending)
                        {
                            e.Cancel = true;
                            m_Database.DisableMutipleUndo();
                            return;
                        }
                    }

                    if (e.Cancel == false)
                    {
                        if (m_bAptCutOrderEnabled == true)
                        {
                            // Cut ordering visits every worksheet in turn, selecting all of that
                            // sheet's entities before running the optimiser that matches the
                            // chosen mode text. The current sheet is put back afterwards and also
                            // on cancellation.
                            int currSheet = Globals.WorkSheet;

                            foreach (int worksheetIndex in Globals.GetWorkSheets())
                            {
                                if (m_bAptCutOrderEnabled)
                                {
                                    m_Database.UnSelectAll();
                                    Globals.WorkSheet = worksheetIndex;
                                    m_Database.SelectAllOnSheet(worksheetIndex, false);

                                    if (m_strAPTCutOrderComboText == Properties.Resources.DynConfigLayers_ShortestPath)
                                    {
                                        Globals.Execute.Invoke(Globals.MdiParent, new object[] { string.Format(Properties.Resources._NCOPTIMIZEPATHS, 50) });
                                    }
                                    else if (m_strAPTCutOrderComboText == Properties.Resources.DynConfigLayers_SegmentAllCuts)
                                    {
                                        Globals.Execute.Invoke(Globals.MdiParent, new object[] { string.Format(Properties.Resources._NCOPTIMIZESEGMENTED, 50) });
                                    }

                                    if (backgroundWorker.CancellationPending)
                                    {
                                        e.Cancel = true;
                                        Globals.WorkSheet = currSheet;
                                        m_Database.DisableMutipleUndo();
                                        return;
                                    }
                                }
                            }
                            Globals.WorkSheet = currSheet;
                        }
                    }
                    if (e.Cancel == false)
                    {
                        // Each macro name in the settings collection is run in order, prefixed
                        // with the _USEMACRO command.
                        foreach (string macrosToRun in Properties.Settings.Default.MacrosToRun)
                        {
                            Globals.ExecuteMdiParent(Properties.Resources._USEMACRO + macrosToRun);
                        }
                    }
                    m_Database.DisableMutipleUndo();

                    // Restore layer attributes we changed..
                    foreach (string strLayer in m_Database.LayerSet.Keys)
                    {
                        ToolShopDataSet.LayerLibraryRow[] rows = m_Database.LayersLibrary.DataSetFindByLayer(strLayer);
                        if (rows.Length > 0)
                        {
                            if (m_Database.LayerSet.ContainsKey(strLayer))
                            {
                                m_Database.LayerSet[strLayer].Hierarchy = rows[0].Hierarchy;
                                m_Database.LayerSet[strLayer].Import = rows[0].Import;
                                m_Database.LayerSet[strLayer].InvertShapes = rows[0].InvertShapes;
                                m_Database.LayerSet[strLayer].Locked = rows[0].Locked;
                                m_Database.LayerSet[strLayer].ToolpathingTemplate = rows[0].ToolpathingTemplate;
                                m_Database.LayerSet[strLayer].Visible = rows[0].Visible;
                            }
                        }
                    }   
                }
            }
            // The result is only read when the run was neither cancelled nor failed, since
            // RunWorkerCompletedEventArgs.Result throws in those cases.
            e.Result = new ATPResult(polylineWithSplineCount, polylineWithSplineShowNotification, blockCount,
                blockShowNotification, fontMissingCount, fontMissingShowNotification, missingFonts);

        }

        void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressChanged is raised through the worker's synchronisation context, so this
            // normally runs on the thread that started the worker; it forwards the percentage to
            // the parent's progress bar.
            OperationProgressBar.Invoke(Globals.MdiParent, new object[] { e.ProgressPercentage });
        }

        void dataBase_DataChanged(object sender, DatabaseChangedEventArgs e)
        {
            // The list is created lazily on the first change after a reset, so a null m_ChangeSet
            // means no change has been recorded since it was last consumed.
            if (m_ChangeSet == null)
            {
                m_ChangeSet = new List<ChangeRecord>();
            }
            m_ChangeSet.Add(e.ChangeRecord);
        }

        /// <summary>
        /// Acts on the entities left selected after a file was imported and placed. First it copies
        /// the file's properties onto each of them. With ATP enabled it processes each selected,
        /// unlocked imported layer separately; otherwise it applies the global cleanup and
        /// hierarchy options to the whole selection. Both paths then run the optional array and
        /// centring macro and the move-closest plus move-by-quantity macro, and add the resulting
        /// entities to m_EntitiesToNest.
        /// </summary>
        private void ApplyDefaultDxfSettings(int quantity, double startX, double startY, bool overRide, ListFileDXF file)
        {
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._CLSSELECTNONE });

            // Copied first because property changes or commands could otherwise change the
            // selection while it is being enumerated.
            List<Entity> saveSelection = new List<Entity>(m_Database.Selection);

            foreach (Entity selectedEntity in saveSelection)
            {
                foreach (KeyValuePair<string, string> kvp in file.Properties)
                {
                    selectedEntity.AddPropertyValue(kvp.Key, kvp.Value);
                }
            }
            if (m_bATPEnabled == true)
            {
                // Snapshot of the whole file's selection, used to reselect each layer's entities
                // out of this set alone.
                List<Entity> data = new List<Entity>(m_Database.Selection);

                List<Entity> selectedEntities = null;

                foreach (string layerName in m_Database.SelectionLayers)
                {
                    // Imported layers are matched by name case-insensitively; a selection layer
                    // not found in LayersImported is skipped.
                    Predicate<Layer> armaComparer = delegate(Layer arma)
                    {
                        return arma.Name.ToUpper() == layerName.ToUpper();
                    };

                    int currIndex = m_Database.LayersImported.FindIndex(armaComparer);

                    if (currIndex != -1)
                    {
                        Layer currentLayer = m_Database.LayersImported[currIndex];
                        if (currentLayer != null && currentLayer.Locked == false)
                        {
                            m_Database.UnSelectAll();
                            // Per layer, only the entities from this file that are on the layer
                            // are selected, so the cleanup, arrange, inversion and toolpath
                            // commands below act on that layer alone.
                            m_Database.SelectAllOnLayer(data, currentLayer.Name);
                            if (m_Database.Selection.Count > 0)
                            {
                                if (Globals.CleanUpOnImport == true)
                                { // apply the cleanup settings on dxf import
                                    Globals.ExecuteMdiParent(Properties.Resources._CLSCLEANUP); 
                                }
                                if (currentLayer.Hierarchy)
                                {
                                    Globals.ExecuteMdiParent(Properties.Resources._CLSARRANGE);
                                }
                                // Each layer's own flags decide these steps; toolpathing also
                                // needs the dialog option and a non-empty template name.
                                if (currentLayer.InvertShapes)
                                {
                                    //check whether to invert the shapes in/out if this was set
                                    Globals.ExecuteMdiParent(Properties.Resources._SHAPESIO);
                                }
                                if (m_bAptToolpathsEnabled && currentLayer.ToolpathingTemplate != null && currentLayer.ToolpathingTemplate.Length > 0)
                                {
                                    Globals.ExecuteMdiParent(string.Format(Properties.Resources._APT, currentLayer.ToolpathingTemplate, overRide ? bool.TrueString : bool.FalseString));
                                }
                                // Collects the per-layer selections so they can all be reselected
                                // together once every layer is done.
                                if (selectedEntities != null)
                                {
                                    selectedEntities.AddRange(new List<Entity>(m_Database.Selection));
                                }
                                else
                                {
                                    selectedEntities = new List<Entity>(m_Database.Selection);
                                }
                            }
                        }
                    }
                }
                if (selectedEntities != null)
                {
                    m_Database.UnSelectAll();
                    foreach (Entity entity in selectedEntities)
                    {
                        m_Database.SelectItem(entity);
                    }
                    if (m_Database.Selection.Count > 0)
                    {
                        if (m_bAptGroupDirEnabled == true) //combine all the shapes together
                        {
                            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._CLSGROUP });
                        }
                        // With grouping on, the selection after _CLSGROUP is what is added for
                        // nesting.
                        m_EntitiesToNest.AddRange(new List<Entity>(m_Database.Selection));
                    }

                    m_Database.DisableMutipleUndo();

                    string tmpMacro = string.Empty;

                    // m_overRide, the dialog's reposition option, decides arraying and centring;
                    // the overRide parameter only feeds the _APT macro above.
                    if (m_overRide)
                    {
                        tmpMacro = string.Format(Properties.Resources._ARRAY, startX, startY, 0);
                        tmpMacro += string.Format(Properties.Resources._CENTER, 7);
                        Globals.Execute.Invoke(Globals.MdiParent, new object[] { tmpMacro });
                    }
                    // Change capture is active only around the move macro, so the copies it adds,
                    // as many as the quantity, are recorded and added to the nesting list after
                    // the selection added above.
                    m_Database.DataChanged += new EventHandler<DatabaseChangedEventArgs>(dataBase_DataChanged);
                    tmpMacro = string.Format(Properties.Resources._MOVECLOSEST, 5, 5, 0);
                    tmpMacro += string.Format(Properties.Resources._MOVE, quantity, 1, 0);
                    Globals.Execute.Invoke(Globals.MdiParent, new object[] { tmpMacro });

                    m_Database.EnableMutipleUndo();
                    m_Database.DataChanged -= new EventHandler<DatabaseChangedEventArgs>(dataBase_DataChanged);

                    //store a list of entities that can be nested
                    if (m_ChangeSet != null)
                    {
                        foreach (ChangeRecord change in m_ChangeSet)
                        {
                            if (change.Type == ChangeType.Add)
                            {
                                m_EntitiesToNest.Add(change.Entity);
                            }
                        }
                        m_ChangeSet = null;
                    }
                }
            }
            else
            {
                //apply the settings to the colleciton of entities that remain selected after import

                if (Globals.CleanUpOnImport == true) 
                { // apply the cleanup settings on dxf import
                    Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._CLSCLEANUP });
                }

                // Without ATP the global import options replace the per-layer flags, and no change
                // capture is done, so only the entities still selected after the move are added to
                // the nesting list.
                if (Globals.HierarchyOnImport == true)
                {
                    Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._CLSARRANGE });
                }

                m_Database.DisableMutipleUndo();

                string tmpMacro = string.Empty;

                if (m_overRide)
                {
                    tmpMacro = string.Format(Properties.Resources._ARRAY, startX, startY, 0);
                    tmpMacro += string.Format(Properties.Resources._CENTER, 7);
                    Globals.Execute.Invoke(Globals.MdiParent, new object[] { tmpMacro });
                }

                tmpMacro = string.Format(Properties.Resources._MOVECLOSEST, 5, 5, 0);
                tmpMacro += string.Format(Properties.Resources._MOVE, quantity, 1, 0);
                Globals.Execute.Invoke(Globals.MdiParent, new object[] { tmpMacro });

                m_Database.EnableMutipleUndo();
                if (m_Database.Selection.Count > 0)
                {
                    m_EntitiesToNest.AddRange(new List<Entity>(m_Database.Selection));
                }
            }
        }

        /// <summary>
        /// Runs after the worker ends by finishing, cancelling or throwing. It redraws, clears the
        /// special layer flag, resets undo, reruns the display commands and restarts screen
        /// updates, then reverses the UI locks set in ATPStart2. Errors are reported only after the
        /// UI is enabled again. On a clean finish it builds one message from the splines, blocks
        /// and missing-fonts sections, adding a blank line only between sections that are present.
        /// </summary>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            UpdateScreenText.Invoke(Globals.MdiParent, new object[] { true });

            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._REDRAWNOW });

            SettingsData.Globals.SpecialLayerHandlingDuringATP = false;

            if (e.Error == null)
            {
                if (m_bATPEnabled)
                {
                    // Writing the NC file needs ATP enabled, the output option set and a run that
                    // was not cancelled.
                    if (!e.Cancelled && m_bNestOutputNCFile)
                    {
                        Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._NCWRITE });
                    }
                }
                m_Database.UnSelectAll();


                // An intake import reselects only the entities gathered during this batch; an
                // ordinary import reselects everything on the current worksheet.
                if (m_bIsIntakeImport)
                {   // select all intake-imported data
                    foreach (Entity entity in m_EntitiesToNest)
                    {
                        m_Database.SelectItem(entity);
                    }
                }
                else
                {
                    m_Database.SelectAllOnSheet(Globals.WorkSheet, false);
                }

                Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._CLSSELECTNONE });
            }

            m_Database.ResetUndo();

            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._CLSFLASHPATTERNTOOL });
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._REGENALL });
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._FIRSTPAGE });
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._LDISPLAYONLY });
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._UPDATESHEETS });
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources._STARTUPDATE });

            // Auto-sizing touches parent controls, so it is marshalled to the parent's thread when
            // this handler is not already on it.
            if (Globals.MdiParent.InvokeRequired)
            {
                Globals.MdiParent.Invoke(new ThreadStart(delegate()
                    {
                        this.DoGraphicsAutoSizing.Invoke(Globals.MdiParent, null);
                    }));
            }
            else
            {
                this.DoGraphicsAutoSizing.Invoke(Globals.MdiParent, null);
            }

            this.ResizeToolbars.Invoke(Globals.MdiParent, null);
            this.UpdateToolbars.Invoke(Globals.MdiParent, null);

            // Detaching the data handler here covers runs that ended early with it still attached;
            // the imported layer list is cleared for the next batch.
            m_Database.DataChanged -= new EventHandler<DatabaseChangedEventArgs>(dataBase_DataChanged);
            m_Database.LayersImported = null;

            // Removes the handlers added in SetUpBackGroundWorker so that reusing the worker for
            // the next batch subscribes them only once.
            if (worker != null)
            {
                worker.DoWork -= new DoWorkEventHandler(worker_DoWork);
                worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                worker.ProgressChanged -= new ProgressChangedEventHandler(worker_ProgressChanged);
            }

            ShowCancelProperty.Invoke(Globals.MdiParent, new object[] { false });
            Globals.MdiParent.ActiveMdiChild.Capture = false;
            Globals.MdiParent.ActiveMdiChild.Cursor = Cursors.Default;
            Globals.IsUIDisabled = false;
            Application.DoEvents();
            if (e.Error != null)
            {
                Globals.ShowErrorFormWithException(Properties.Resources.ATP_Error1, Properties.Resources.FormTitle, e.Error);
                return;
            }
            // Cancelled is tested before Result because reading Result on a cancelled run throws;
            // a run that failed has already returned above.
            if (!e.Cancelled && e.Result != null && e.Result is ATPResult)
            {
                ATPResult result = e.Result as ATPResult;
                if (result != null && (result.PolylineWithSplineShowNotification ||
                    result.BlockNotification || result.MissingFontNotification))
                {
                    string message = string.Empty;
                    if (result.PolylineWithSplineShowNotification)
                    {
                        message += Properties.Resources.PolylineWithSplineNotificationText1 + Environment.NewLine +
                            Properties.Resources.CountText + result.PolylineWithSplineCount.ToString() + Properties.Resources.SplinesConvertedText +
                            Environment.NewLine + Environment.NewLine + Properties.Resources.PolylineWithSplineNotificationText2 +
                            Environment.NewLine + Properties.Resources.PolylineWithSplineNotificationText3 + Environment.NewLine +
                            Properties.Resources.PolylineWithSplineNotificationText4;
                        if (result.BlockNotification || result.MissingFontNotification)
                        {
                            message += Environment.NewLine + Environment.NewLine;
                        }
                    }
                    if (result.BlockNotification)
                    {
                        message += Properties.Resources.BlockModeNotificationText + Environment.NewLine +
                            Properties.Resources.CountText + result.BlockCount.ToString() + Properties.Resources.SplinesConvertedText +
                            Environment.NewLine + Environment.NewLine;
                        message += Properties.Resources.BlockModeNotificationText3;
                        if (result.MissingFontNotification)
                        {
                            message += Environment.NewLine + Environment.NewLine;
                        }
                    }
                    if (result.MissingFontNotification)
                    {
                        string missingFonts = string.Empty;
                        // Builds a block with a line break before the first name and between
                        // names, none after the last: Arial and Romans give a newline, Arial, a
                        // newline, Romans.
                        for (int i = 0; i < result.MissingFontList.Count; i++)
                        {
                            if (i == 0)
                            {
                                missingFonts += Environment.NewLine;
                            }
                            missingFonts += result.MissingFontList[i];
                            if (i + 1 < result.MissingFontList.Count)
                            {
                                missingFonts += Environment.NewLine;
                            }
                        }

                        message += Properties.Resources.FontMissingNotificationText1 +
                            missingFonts + Environment.NewLine + Properties.Resources.CountText +
                            result.MissingFontCount.ToString() + Properties.Resources.FontMissingNotificationText2 +
                            Environment.NewLine + Environment.NewLine + Properties.Resources.SubstitutedFontWarning;
                    }

                    MessageBoxEx.Show(Globals.MdiParent, message, Properties.Resources.NotificationTitle);

                }
            }
        }

        #endregion BackgroundWorker

        /// <summary>
        /// Releases the last reader and the parser whether or not the call comes from
        /// Dispose(true), since both are held in fields of this form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (dxf != null)
            {
                dxf.Dispose();
            }
            if (dxfParser != null)
            {
                dxfParser.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Disabled and given a manual position of 10000, 10000, so the form takes no input and on
        /// a normal desktop lies outside the visible area.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormDalveRen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Enabled = false;
            this.Location = new System.Drawing.Point(10000, 10000);
            this.Name = "FormDalveRen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FormDalveRen";
            this.ResumeLayout(false);
        }
    }
}
