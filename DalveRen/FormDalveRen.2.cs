/*
 * Runs a batch DXF import from an invisible host form. ATPStart shows the quantity dialog, copies
 * its options into fields, makes sure a worksheet exists for every material and thickness found in
 * the library, and disables the UI. It then calls StartImportThread, whose worker (bw_DoWork)
 * parses each file, moves the inserted entities onto a sheet and hands the selection to
 * OffsetImportedEntities. After the last file, an optional final pass runs nesting, start points,
 * cut order and macros. bw_RunWorkerCompleted restores the UI and reports notices. Host calls go
 * through MethodInfo fields resolved at construction, or through command strings sent with
 * Globals.Execute.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using ArtDataSet;
using CaldaRen;
using CaldaRen.Dxf;
using ArtControlLibrary;
using ArtManagedLibrary;
using ArtTouch;
using CydeDor;
using SettingsData;

namespace DalveRen
{
    /// <summary>
    /// A Form used as a host object rather than a visible window: InitializeComponent disables it
    /// and places it far off screen.
    /// </summary>
    public class FormDalveRen : Form
    {
        /// <summary>
        /// Handles to public instance methods on the type of Globals.MdiParent, resolved once in
        /// GetGlobalMethodInfos and always invoked with Globals.MdiParent as target. Type.GetMethod
        /// returns null for a name the type does not declare, so such a field would fail only when
        /// invoked.
        /// </summary>
        MethodInfo addWorkSheetItemMethodInfo;
        MethodInfo deleteWorkSheetItemMethodInfo;
        MethodInfo clearWorkSheetPageItemMethodInfo;
        MethodInfo setWorkspaceItemMethodInfo;
        MethodInfo clearWorkspacePageItemMethodInfo;
        MethodInfo setUIDisabledItemMethodInfo;
        MethodInfo clearWorksheetMethodInfo;
        MethodInfo zoomExtentsMethodInfo;
        MethodInfo setDrawnDataBaseMethodInfo;
        MethodInfo setCursorMethodInfo;
        MethodInfo updateScreenMethodInfo;
        MethodInfo updateMainNotifierMethodInfo;
        MethodInfo getEntityMethodInfo;
        MethodInfo getSelectionMethodInfo;
        /// <summary>
        /// Must be set through SetDataBase before ATPStart runs, because every step below
        /// dereferences it directly.
        /// </summary>
        private ArtTSDataBase drawnDataBase;
        /// <summary>
        /// Used only by Execute: an empty or ARTETCH/ARTSIGN/ARTENGRAVE ID falls back to this
        /// value, and only CLEARALL resets it.
        /// </summary>
        string currentCmd;
        List<string> cmds;
        /// <summary>
        /// Created on first import and reused afterwards. Its handlers are attached in
        /// StartImportThread and detached in bw_RunWorkerCompleted, so each run has exactly one
        /// set.
        /// </summary>
        BackgroundWorker bw;
        DxfReader dxfReader;
        DXFParserManaged dxfParser;
        /// <summary>
        /// Filled by OnDataChanged only while that handler is subscribed. It is null between uses.
        /// Readers walk it for Insert records and then set it back to null, so each batch of
        /// records is consumed once.
        /// </summary>
        List<ChangeRecord> changeRecords;
        /// <summary>
        /// Cleared at the start of every ATPStart and handed to DynQuantityForm. After that dialog,
        /// this same instance is the list passed to the worker.
        /// </summary>
        List<ListFileDXF> listFileDXF = new List<ListFileDXF>();
        bool enableImportClicked;
        /// <summary>
        /// Holds the state of the quantity form's nest check box. When it is true, the final pass
        /// in bw_DoWork issues the nesting command with nestingTemplate.
        /// </summary>
        bool enableImportMirrorOnX;
        string nestingTemplate;
        /// <summary>
        /// Collects, across all files of a run, the grouped imports and the copies made by the
        /// ROUTER command. The final pass selects them before nesting.
        /// </summary>
        List<Entity> nestedEntities;
        /// <summary>
        /// progressValue counts every file visited, skipped ones included. It also drives the "last
        /// file" test for the final pass. lastProgressValue holds the last percentage reported.
        /// </summary>
        int progressValue;
        int lastProgressValue;
        int totalFilesCount;
        DynOtherSettings dynOtherSettings;
        /// <summary>
        /// This and the flags below are copied from the quantity form in ATPStart, then read on the
        /// worker thread by bw_DoWork and OffsetImportedEntities.
        /// </summary>
        bool ignoreLayersClicked = false;
        bool enableATPClicked;
        bool groupClicked;
        bool toolpathClicked;
        bool cutOrderClicked;
        string cutOrder;
        bool moveStartpointsClicked;
        string moveStartpointsMode;
        bool outputNCFileClicked;
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Globals.MdiParent must already exist, because GetGlobalMethodInfos calls GetType on it
        /// and would throw a NullReferenceException otherwise.
        /// </summary>
        public FormDalveRen()
        {
            InitializeComponent();
            this.cmds = new List<string>();
            currentCmd = string.Empty;
            bw = null;
            dxfReader = null;
            dxfParser = null;
            GetGlobalMethodInfos();
            this.dynOtherSettings = null;
        }

       

        private void GetGlobalMethodInfos()
        {
            Type mdiParentType = Globals.MdiParent.GetType();
            addWorkSheetItemMethodInfo = mdiParentType.GetMethod("AddWorkSheet", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            deleteWorkSheetItemMethodInfo = mdiParentType.GetMethod("DeleteWorkSheet", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            clearWorkSheetPageItemMethodInfo = mdiParentType.GetMethod("ClearWorkSheetPage", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            // Unlike the other handles, SetWorkSpace is looked up on Globals.MainInterface.
            // ATPStart still invokes it with Globals.MdiParent as the target.
            setWorkspaceItemMethodInfo = Globals.MainInterface.GetMethod("SetWorkSpace", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            clearWorkspacePageItemMethodInfo = mdiParentType.GetMethod("ClearWorkSpacePage", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            setUIDisabledItemMethodInfo = mdiParentType.GetMethod("SetUIDisabledItem", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            clearWorksheetMethodInfo = mdiParentType.GetMethod("ClearWorkSheet", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            zoomExtentsMethodInfo = mdiParentType.GetMethod("ZoomExtents", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            setDrawnDataBaseMethodInfo = mdiParentType.GetMethod("SetDrawnDataBase", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            setCursorMethodInfo = mdiParentType.GetMethod("SetCursor", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            updateScreenMethodInfo = mdiParentType.GetMethod("UpdateScreen", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            updateMainNotifierMethodInfo = mdiParentType.GetMethod("UpdateMainNotifier", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            getEntityMethodInfo = mdiParentType.GetMethod("GetEntity", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            getSelectionMethodInfo = mdiParentType.GetMethod("GetSelection", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
        }

        public void SetDataBase(ArtTSDataBase db)
        {
            this.drawnDataBase = db;
        }

        /// <summary>
        /// Returns the result of the file dialog, or of the quantity dialog when it is shown. When
        /// an import starts, this method returns while the worker is still running; the UI is only
        /// restored in bw_RunWorkerCompleted.
        /// </summary>
        public DialogResult ATPStart(OpenFileDialogTouch dlg, bool import)
        {          
            listFileDXF.Clear();
            DynQuantityForm quantityForm = new DynQuantityForm(dlg, listFileDXF, drawnDataBase, import);
            
            // This is the file-open result captured when the quantity form was constructed, before
            // the form itself is shown. Cancel ends the method here.
            DialogResult dr = quantityForm.openFileResult;
                                               

            if (dr != DialogResult.Cancel)
            {
                if (listFileDXF.Count > 0)
                {
                    // Only filter indexes 2 and 4 go on to the quantity dialog. Any other index
                    // returns the file dialog result without importing anything.
                    if  (dlg.FilterIndex == 2 || dlg.FilterIndex == 4)
                    {
                            // The active form is used as owner only when one exists and belongs to
                            // this thread; otherwise the dialog gets no owner.
                            dr = quantityForm.ShowDialog(Form.ActiveForm == null || Form.ActiveForm.InvokeRequired ? null : Form.ActiveForm);
                            if (dr == DialogResult.OK)
                            {
                                bool sheetImported = false;

                                // In import mode, a current sheet that already holds entities
                                // counts as imported, so it is kept rather than deleted below.
                                List<Entity> l = new List<Entity>(drawnDataBase.EntitiesOnSheetNumber(Globals.WorkSheet));
                                if (import)
                                {
                                    if (l.Count > 0)
                                        sheetImported = true;
                                    
                                }

                                Material workSheetMaterial = Globals.GetWorkSheetMaterial(Globals.WorkSheet);

                                // Keys are material names exactly as given, while sheet matching
                                // upper-cases both sides. For files (Steel,2), (Steel,2),
                                // (Steel,3), (Alu,1) this yields Steel → [2,3] and Alu → [1].
                                Dictionary<string, List<double>> materialsAndThicknesses = new Dictionary<string, List<double>>();

                                foreach (ListFileDXF fileData in quantityForm.DxfImportSettings)
                                {
                                    // Also keeps the current sheet when any file matches its
                                    // material and thickness, ignoring case in the name.
                                    if (!sheetImported && import && fileData.Material.ToUpper() == workSheetMaterial.Name.ToUpper() && fileData.Thickness == workSheetMaterial.Thickness)
                                        sheetImported = true;

                                    if (!materialsAndThicknesses.ContainsKey(fileData.Material))
                                    {
                                        materialsAndThicknesses.Add(fileData.Material, new List<double>());
                                        materialsAndThicknesses[fileData.Material].Add(fileData.Thickness);
                                    }
                                    else if (!materialsAndThicknesses[fileData.Material].Contains(fileData.Thickness))
                                        materialsAndThicknesses[fileData.Material].Add(fileData.Thickness);                                    
                                }

                                List<Material> materials = new List<Material>();

                                foreach (KeyValuePair<string, List<double>> kvp in materialsAndThicknesses)
                                {
                                    // Sorting ascending puts the thinnest thickness of each
                                    // material first. With the example above, the first entry of
                                    // materials is Steel 2 when Steel was met first, and that
                                    // entry is what the workspace call below receives.
                                    kvp.Value.Sort();
                                    foreach (double th in kvp.Value)
                                    {
                                        double thickness = (double)th;

                                        //Try getting the material to the closest thickness
                                        ToolShopDataSet.MaterialLibraryRow[] rows = MaterialLibrary.FindByMaterialAndThickness(kvp.Key, thickness, true);

                                        //If not found, try exact thickness
                                        if (rows.Length < 1)
                                            rows = MaterialLibrary.FindByMaterialAndThickness(kvp.Key, thickness, false);

                                        // A material and thickness with no library row under
                                        // either lookup is dropped, so no worksheet is created for
                                        // it.
                                        if (rows.Length > 0)
                                            materials.Add(new Material(rows[0]));
                                    }
                                }

                                
                                enableImportClicked = quantityForm.repositionOnImportCheckBox.Checked;
                                enableImportMirrorOnX = quantityForm.nestCheckBox.Checked;
                                nestingTemplate = quantityForm.nestingTemplateComboBox.SelectedItem != null ? quantityForm.nestingTemplateComboBox.SelectedItem.ToString() : string.Empty;
                                ignoreLayersClicked = quantityForm.ignoreLayersCheckBox.Checked;

                                enableATPClicked = quantityForm.enableATPCheckBox.Checked;
                                groupClicked = quantityForm.groupCheckBox.Checked;
                                toolpathClicked = quantityForm.toolpathCheckBox.Checked;                              
                                cutOrderClicked = quantityForm.cutOrderCheckBox.Checked;                               
                                // When nothing is selected in the combo box, the value falls back
                                // to the Globals_ATP default. The same holds for the start point
                                // mode below.
                                cutOrder = quantityForm.cutOrderComboBox.SelectedItem != null ? quantityForm.cutOrderComboBox.SelectedItem.ToString() : Globals_ATP.CutOrderMode;
                                moveStartpointsClicked = quantityForm.moveStartpointsCheckBox.Checked;
                                moveStartpointsMode = quantityForm.moveStartPointsModeComboBox.SelectedItem != null ? quantityForm.moveStartPointsModeComboBox.SelectedItem.ToString() : Globals_ATP.MoveStartPointsMode;
                                outputNCFileClicked = quantityForm.outputNCFileCheckBox.Checked;

                                // Clearing the imported layer list makes the parser and
                                // OffsetImportedEntities work without the file's layer table for
                                // this run.
                                if (ignoreLayersClicked)
                                    drawnDataBase.LayersImported = null;

                                // A fresh parser is made per run and bound to the database it
                                // fills for every file.
                                dxfParser = new DXFParserManaged(drawnDataBase,Globals.MdiParent);

                                // Receives the import flag and the first found material. When the
                                // library matched nothing, it gets the current worksheet material
                                // instead.
                                setWorkspaceItemMethodInfo.Invoke(Globals.MdiParent, new object[] { import, materials.Count > 0 ? materials[0] : Globals.GetWorkSheetMaterial() });
                                
                                //Make sure we have the required work sheets
                                
                                int workSheet = -1;

                                if (import)
                                {
                                    if (!sheetImported)
                                    {
                                        // In import mode with no match, the current sheet is
                                        // removed. workSheet stays -1 until the material loop
                                        // below picks one.
                                        Globals.DeleteWorkSheet();
                                        
                                    }
                                    else
                                    {
                                        workSheet = Globals.WorkSheet;
                                    }

                                }

                                

                                // Ensures one sheet per material. For Steel 2 and Steel 3 with
                                // only a Steel 2 sheet present, the Steel 2 sheet becomes the
                                // target and one Steel 3 sheet is added.
                                foreach (Material m in materials)
                                {
                                    bool foundSheet = false;

                                    foreach (int sheet in Globals.GetWorkSheets())
                                    {
                                        Material mat = Globals.GetWorkSheetMaterial(sheet);

                                        if (m.Name.ToUpper() == mat.Name.ToUpper() && m.Thickness == mat.Thickness)
                                        {
                                            if (workSheet == -1)
                                                workSheet = sheet;
                                            
                                            foundSheet = true;
                                            break;
                                        }
                                    }
                                    if (!foundSheet)
                                    {
                                        // The code takes Globals.WorkSheet right after
                                        // AddWorkSheet as the sheet to use, and does so only when
                                        // no target was chosen earlier.
                                        Globals.AddWorkSheet(m);
                                        if (import && !sheetImported && workSheet == -1)
                                        {
                                            workSheet = Globals.WorkSheet;
                                        }
                                        else if (workSheet == -1)
                                        {
                                            workSheet = Globals.WorkSheet;
                                        }
                                    }
                                }

                                //Prepare the initial settings
                                setCursorMethodInfo.Invoke(Globals.MdiParent, new object[] { false });

                                Globals.IsUIDisabled = true;
                                Globals.WorkSheet = workSheet;
                                nestedEntities = new List<Entity>();
                                zoomExtentsMethodInfo.Invoke(Globals.MdiParent, null);
                                setDrawnDataBaseMethodInfo.Invoke(Globals.MdiParent,new object[]{String.Format("(WSP:{0})", Properties.Resources.ProgressText1)});
                                setUIDisabledItemMethodInfo.Invoke(Globals.MdiParent, new object[] { true });
                                Globals.MdiParent.ActiveMdiChild.Cursor = Cursors.WaitCursor;
                                Globals.MdiParent.ActiveMdiChild.Capture = true;
                                Globals.Execute.Invoke(Globals.MdiParent, new object[] { "Message [0,0]: SET STANDARDTOOLS OFF" });
                                Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources.Cmd_Refresh });
                                
                                // The worker starts last, so every option field and sheet is in
                                // place before bw_DoWork reads them.
                                StartImportThread(listFileDXF);
                            }
                    }
                }
            }

            return dr;
        }

        /// <summary>
        /// Adding the three controls to targetPage moves them there, because a WinForms control has
        /// a single parent.
        /// </summary>
        public void ATPOtherSettingsStart(TabPage targetPage)
        {
            dynOtherSettings = new DynOtherSettings();

            targetPage.Controls.Add(dynOtherSettings.enableATPcheckBox);
            targetPage.Controls.Add(dynOtherSettings.atpGroupBox);
            targetPage.Controls.Add(dynOtherSettings.ListFileGroupBox);
        }

        /// <summary>
        /// Splits the command into its parts and appends the parameters to cmds. Every branch then
        /// clears cmds, so parameters never carry over between calls. An empty string does nothing.
        /// </summary>
        public void Execute(string cmd)
        {
            if (cmd.Length > 0)
            {                
                string objCmd;
                string objID;
                string[] objParams;

                DataTools.Methods.ProcessCommand(cmd, out objCmd, out objID, out objParams);

                for (int i = 0; i < objParams.Length; i++)
                    this.cmds.Add(objParams[i]);

                // The comparisons below are case-sensitive, so the ID is upper-cased and trimmed
                // first.
                objID = objID.ToUpper();
                objID = objID.Trim();

                if (objID.Length == 0)
                    objID = currentCmd;

                if (String.Compare(objID, "ARTETCH") == 0)
                    objID = currentCmd;
                else if (String.Compare(objID, "ARTSIGN") == 0)
                    objID = currentCmd;
                else if (String.Compare(objID, "ARTENGRAVE") == 0)
                    objID = currentCmd;

                if (String.Compare(objID, "NEW") == 0)
                {                   
                    this.cmds.Clear();
                }
                else if (String.Compare(objID, "OPEN") == 0)
                {                    
                    this.cmds.Clear();                    
                }
                else if (String.Compare(objID, "CLEARALL") == 0)
                {                    
                    currentCmd = string.Empty;
                    this.cmds.Clear();                    
                }
                else
                {                    
                    this.cmds.Clear();                    
                }
                
            }
        }        

        /// <summary>
        /// Each call attaches the three handlers again; bw_RunWorkerCompleted detaches them, which
        /// keeps a reused worker from firing them twice.
        /// </summary>
        void StartImportThread(List<ListFileDXF> files)
        {
            if (bw == null)
                bw = new BackgroundWorker();

            if (bw != null)
            {
                bw.WorkerReportsProgress = true;
                bw.WorkerSupportsCancellation = true;

                //Standard function for linking the backgroundworker to the progress reporter
                IProgressReporter progress = ProgressReporter.LinkToBW(Properties.Resources.ImportClickName,bw);                
                progress.SetWindowAsMainProgress(true);                
                progress.SetTitle(Properties.Resources.ImportClickName);
                progress.SetDescription(Properties.Resources.ProgressText2);
                progress.SetProgressText(Properties.Resources.ProgressText3);                
                bw.DoWork += new DoWorkEventHandler(bw_DoWork);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
                // The list passed here is the same instance as listFileDXF, read on the worker
                // thread as e.Argument.
                bw.RunWorkerAsync(files);
            }
        }

        /// <summary>
        /// Runs on the worker thread. For each file it reads the DXF and moves the inserted
        /// entities onto the target sheet and into the selection, then calls
        /// OffsetImportedEntities. After the last file, when ATP is enabled, it runs the sheet-wide
        /// steps. Notice counts gathered from the parser go into e.Result.
        /// </summary>
        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            //Set the culture on this thread
            Globals.SetCulture();

            BackgroundWorker worker = (BackgroundWorker)sender;
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { "SET TP 0" });

            List<ListFileDXF> files = (List<ListFileDXF>)e.Argument;
            IEnumerator<ListFileDXF> enumerator = files.GetEnumerator();
            string file = string.Empty;
            int quantity = 1;
            // Y position of the next placed file: 5 above the top of what is already on its sheet,
            // or 0 for an empty sheet.
            double nextTop = 0;
            // Counts imported files only; skipped files are not counted. The first imported file
            // gets the center flag.
            int i = 0;
            lastProgressValue = 0;
            totalFilesCount = files.Count;
            progressValue = 0;
            int polylineWithSplineCount = 0;
            bool polylineWithSplineNotification = false;
            int blockCount = 0;
            bool blockNotification = false;
            int missingFontCount = 0;
            bool missingFontNotification = false;
            List<string> totalMissingFonts = new List<string>();

            while (enumerator.MoveNext())
            {
                // Checked at the start of each file. Returning here leaves e.Result unset, so the
                // completed handler shows no notices.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // Each file starts with an empty selection and undo turned on. The handler is
                // subscribed so that every record produced by parsing lands in changeRecords.
                drawnDataBase.UnSelectAll();
                drawnDataBase.EnableMutipleUndo();


                drawnDataBase.DataChanged += new EventHandler<DatabaseChangedEventArgs>(OnDataChanged);


                file = enumerator.Current.FileName;
                quantity = enumerator.Current.Quantity;

                //Set the worksheet
                int workSheet = Globals.WorksheetManager.FindClosestWorkSheetByMaterialAndThickness(enumerator.Current.Material, enumerator.Current.Thickness, Globals.WorkSheet);

                // The title update is marshalled to the UI thread through Invoke, which blocks
                // this thread until it finishes.
                Globals.MdiParent.Invoke(new ThreadStart(delegate { setDrawnDataBaseMethodInfo.Invoke(Globals.MdiParent,new object[]{string.Format(Properties.Resources.ProgressText1, file)}); }));

                progressValue++;
                
                // Integer percentage of files visited. With 3 files it reports 33, 66 and 100.
                // With 200 files the first gives 0 (0.5 truncated) and is not reported, and the
                // second gives 1.
                int newProgressValue = (int)((double)progressValue / (double)totalFilesCount * 100.0d);
                if (newProgressValue > lastProgressValue)
                {
                    lastProgressValue = newProgressValue;
                    worker.ReportProgress(lastProgressValue, string.Format(Properties.Resources.ProgressText1, file));
                    Application.DoEvents();
                }

                // A quantity of 0 or no matching sheet skips the file, but it still counts toward
                // progress. A skipped last file still falls through, unread, to the final pass.
                bool skipFile = quantity == 0 || workSheet == -1;
                if (skipFile && progressValue < files.Count)
                {
                    // The skip path undoes both setup steps made above, so subscriptions and undo
                    // stay balanced before continue.
                    drawnDataBase.DataChanged -= new EventHandler<DatabaseChangedEventArgs>(OnDataChanged);
                    drawnDataBase.DisableMutipleUndo();
                    continue;
                }
                else if (!skipFile)
                {
                    // Each file gets its own reader together with that file's property dictionary.
                    dxfReader = new DxfReader(file, enumerator.Current.PropertiesDictionary);

                    if (dxfReader != null)
                    {                           
                        dxfReader.BackgroundWorker = null; //Do not report progress for this

                        dxfReader.ParseDxfInput();

                        // Filling the data set adds the entities; the Insert records it raises are
                        // collected by OnDataChanged.
                        dxfParser.FillDataSet(dxfReader);

                        // Across files, counts are summed and each notice flag stays true once
                        // set. Missing font names are kept once each, while the font count is the
                        // plain per-file sum.
                        if (dxfParser.PolylineWithSplineShowNotification)
                        {
                            polylineWithSplineCount += dxfParser.PolylineWithSplineCount;
                            if (!polylineWithSplineNotification)
                                polylineWithSplineNotification = dxfParser.PolylineWithSplineShowNotification;
                        }

                        if (dxfParser.BlockNotification)
                        {
                            blockCount += dxfParser.BlockCount;
                            if (!blockNotification)
                                blockNotification = dxfParser.BlockNotification;
                        }

                        if (dxfParser.FontMissingNotification)
                        {
                            foreach (string s in dxfParser.FontErrorList)
                            {
                                if (!totalMissingFonts.Contains(s))
                                    totalMissingFonts.Add(s);
                            }

                            missingFontCount += dxfParser.FontMissingCount;
                            if (!missingFontNotification)
                                missingFontNotification = dxfParser.FontMissingNotification;
                        }

                        // Measured before this file's inserts are moved onto workSheet below. For
                        // entities with YMax 120, nextTop becomes 125.
                        List<Entity> ss = new List<Entity>(drawnDataBase.EntitiesOnSheetNumber(workSheet));

                        if (ss.Count > 0)
                        {
                            if (files.Count > 1 && i <= files.Count - 1)
                            {
                                Bounds bounds = DataTools.Methods.GetBounds(ss);
                                if (bounds != null)
                                    nextTop = bounds.YMax + 5;
                            }
                        }
                        else
                        {
                            nextTop = 0;
                        }

                        // Unsubscribing first keeps the commands below from adding their own
                        // records to the list being read.
                        drawnDataBase.DataChanged -= new EventHandler<DatabaseChangedEventArgs>(OnDataChanged);

                        if (changeRecords != null)
                        {
                            foreach (ChangeRecord curChangeRecord in changeRecords)
                            {
                                // Only Insert records matter: each new entity is moved to the
                                // target sheet and selected, and that selection is what
                                // OffsetImportedEntities works on.
                                if (curChangeRecord.Type == ChangeType.Insert)
                                {
                                    drawnDataBase.SetSheetNumber(curChangeRecord.Entity, workSheet);
                                    drawnDataBase.SelectItem(curChangeRecord.Entity.EntityID);
                                }
                            }

                            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources.Cmd_MergeSmallVectors });
                            changeRecords = null;
                        }

                        // Only the first file actually imported gets center = true, because i
                        // counts imported files only.
                        OffsetImportedEntities(quantity, 0, nextTop, i==0 ? true : false, enumerator.Current);
                        i++;
                    }
                }

                
                // Removing a handler that is not attached is a no-op in C#, so this is harmless
                // after the earlier unsubscribe.
                drawnDataBase.DataChanged -= new EventHandler<DatabaseChangedEventArgs>(OnDataChanged);
                drawnDataBase.DisableMutipleUndo();

                // Runs once, after the last file: progressValue counts every file, skipped ones
                // included, so a batch with a skipped file still gets nesting, start points, cut
                // order, macros and the layer reset.
                if (progressValue == files.Count && enableATPClicked)
                {
                    
                    drawnDataBase.EnableMutipleUndo();

                    // Selects every entity gathered from all files so the nesting command acts on
                    // the whole import.
                    foreach (Entity entity in nestedEntities)
                        drawnDataBase.SelectItem(entity);

                    if (enableImportMirrorOnX)
                    {
                        Globals.Execute.Invoke(Globals.MdiParent, new object[] { string.Format(Properties.Resources.ATP_NestSheets, nestingTemplate) });

                        // Cancellation is checked after each long command. Undo is turned off and
                        // e.Result stays unset on the way out.
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            drawnDataBase.DisableMutipleUndo();
                            return;
                        }
                    }

                    if (!e.Cancel)
                    {
                        if (moveStartpointsClicked || cutOrderClicked)
                        {
                            // The sheet loop switches Globals.WorkSheet, so the caller's sheet is
                            // restored on completion and on every cancel exit.
                            int oldWorkSheet = Globals.WorkSheet;

                            foreach (int sheet in Globals.GetWorkSheets())
                            {
                                if (moveStartpointsClicked)
                                {
                                    drawnDataBase.UnSelectAll();
                                    Globals.WorkSheet = sheet;
                                    drawnDataBase.SelectAllOnSheet(sheet);

                                    Globals.Execute.Invoke(Globals.MdiParent, new object[] { string.Format(Properties.Resources.ATP_MoveStartPoints, moveStartpointsMode) });

                                    if (worker.CancellationPending)
                                    {
                                        e.Cancel = true;

                                        Globals.WorkSheet = oldWorkSheet;
                                        drawnDataBase.DisableMutipleUndo();
                                        return;
                                    }
                                }

                                if (cutOrderClicked)
                                {
                                    drawnDataBase.UnSelectAll();
                                    Globals.WorkSheet = sheet;
                                    drawnDataBase.SelectAllOnSheet(sheet);

                                    // Only the two known modes send a command; any other cutOrder
                                    // value sends none for the sheet.
                                    if (cutOrder == Globals_ATP.InsideOut)
                                        Globals.Execute.Invoke(Globals.MdiParent, new object[] { string.Format(Properties.Resources.ATP_CutInside, 50) });
                                    else if (cutOrder == Globals_ATP.OutsideIn)
                                        Globals.Execute.Invoke(Globals.MdiParent, new object[] { string.Format(Properties.Resources.ATP_CutOutside, 50) });

                                    if (worker.CancellationPending)
                                    {
                                        e.Cancel = true;

                                        Globals.WorkSheet = oldWorkSheet;
                                        drawnDataBase.DisableMutipleUndo();
                                        return;
                                    }
                                }
                            }

                            Globals.WorkSheet = oldWorkSheet;
                        }
                        
                    }

                    if (!e.Cancel)
                    {
                        // Each configured macro name is sent with a "%" prefix. They run only when
                        // nothing was cancelled.
                        foreach (string s in Properties.Settings.Default.MacrosToRun)
                        {
                            Globals.ExecuteMdiParent("%" + s);
                        }
                    }

                    drawnDataBase.DisableMutipleUndo();

                    //Reset layer properties
                    foreach (KeyValuePair<string, Layer> kvp in drawnDataBase.LayerSetDictionary)
                    {
                        // Layers with a library row get its stored values back after this import.
                        // Layers without a row keep whatever the import set.
                        ToolShopDataSet.LayerLibraryRow[] rows = drawnDataBase.LayersLibrary.DataSetFindByLayer(kvp.Key);
                        if (rows.Length > 0)
                        {
                            kvp.Value.Hierarchy = rows[0].Hierarchy;
                            kvp.Value.Import = rows[0].Import;
                            kvp.Value.InvertShapes = rows[0].InvertShapes;
                            kvp.Value.Locked = rows[0].Locked;
                            kvp.Value.ToolpathingTemplate = rows[0].ToolpathingTemplate;
                            kvp.Value.Visible = rows[0].Visible;
                        }
                    }
                    
                }

            }


            // Reached after all files, including when ATP is off. The cancel paths return earlier
            // without setting it.
            e.Result = new ATPResult(polylineWithSplineCount,polylineWithSplineNotification, blockCount, blockNotification, missingFontCount, missingFontNotification, totalMissingFonts);
        }

        /// <summary>
        /// BackgroundWorker raises this on the context that started it. Only the percentage is
        /// passed on; the text given to ReportProgress is not used here.
        /// </summary>
        void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            updateMainNotifierMethodInfo.Invoke(Globals.MdiParent,new object[]{e.ProgressPercentage});
        }

        /// <summary>
        /// Creates the list lazily, so a null changeRecords means no change has been recorded since
        /// the last reset.
        /// </summary>
        void OnDataChanged(object sender, DatabaseChangedEventArgs e)
        {
            if (changeRecords == null)
                changeRecords = new List<ChangeRecord>();

            changeRecords.Add(e.ChangeRecord);
        }

        /// <summary>
        /// Works on the current selection, which bw_DoWork has just filled with this file's
        /// inserts. Every selected entity first gets the file's properties. In ATP mode each
        /// unlocked imported layer is processed separately; otherwise cleanup and hierarchy run on
        /// the whole selection. Both paths then move the selection and make the quantity copies.
        /// </summary>
        void OffsetImportedEntities(int quantity, double xOffset, double yOffset, bool center, ListFileDXF lfd)
        {
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources.Cmd_MergeSmallVectors });
            List<Entity> list = new List<Entity>(drawnDataBase.Selection);

            foreach (Entity ent in list)
            {
                foreach (KeyValuePair<string, string> kvp in lfd.Properties)
                    ent.AddPropertyValue(kvp.Key, kvp.Value);
            }

            if (enableATPClicked)
            {
                // A snapshot, because the selection is cleared and rebuilt for each layer inside
                // the loop.
                List<Entity> selection = new List<Entity>(drawnDataBase.Selection);
                List<Entity> totalImportedEntities = null;
                foreach (string layerName in drawnDataBase.SelectionLayers)
                {
                    int layerID = -1;

                    Predicate<Layer> match = delegate(Layer l)
                    {
                        return l.Name == layerName;
                    };

                    // Layers match by exact, case-sensitive name. A selection layer missing from
                    // LayersImported, or a locked one, gets none of the per-layer steps.
                    layerID = drawnDataBase.LayersImported.FindIndex(match);

                    if (layerID != -1)
                    {
                        Layer layer = drawnDataBase.LayersImported[layerID];
                        if (layer != null && !layer.Locked)
                        {
                            drawnDataBase.UnSelectAll();
                            // Restricted to the snapshot, so only this file's entities on that
                            // layer are selected, not older ones on the same layer.
                            drawnDataBase.SelectAllOnLayer(selection, layer.Name);

                            if (drawnDataBase.Selection.Count > 0)
                            {
                                if (Globals.CleanUpOnImport)
                                    Globals.ExecuteMdiParent(Properties.Resources.Cmd_Cleanup);

                                    
                                if (layer.Hierarchy)
                                    Globals.ExecuteMdiParent(Properties.Resources.Cmd_Hierarchy);

                                if (layer.InvertShapes)
                                    Globals.ExecuteMdiParent(Properties.Resources.Cmd_InvertShapes);

                                // Runs only when a toolpathing template is set. The center flag
                                // from bw_DoWork is passed as "True" or "False".
                                if (toolpathClicked  && layer.ToolpathingTemplate != null && layer.ToolpathingTemplate.Length > 0)
                                    Globals.ExecuteMdiParent(String.Format(Properties.Resources.Cmd_ToolpathLayer, layer.ToolpathingTemplate, (center ? bool.TrueString : bool.FalseString)));
                                

                                if (totalImportedEntities != null)
                                    totalImportedEntities.AddRange(new List<Entity>(drawnDataBase.Selection));
                                else
                                    totalImportedEntities = new List<Entity>(drawnDataBase.Selection);
                            }                            
                        }                        
                    }
                }

                // When no layer qualified, the ATP path neither groups, moves nor copies anything
                // for this file.
                if (totalImportedEntities != null)
                {
                    drawnDataBase.UnSelectAll();
                    foreach (Entity ent in totalImportedEntities)
                        drawnDataBase.SelectItem(ent);
                    
                    if (drawnDataBase.Selection.Count > 0)
                    {
                        if (groupClicked)
                            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources.Cmd_Group });

                        nestedEntities.AddRange(new List<Entity>(drawnDataBase.Selection));
                    }

                    drawnDataBase.DisableMutipleUndo();


                    string cmd = string.Empty;

                    if( enableImportClicked )
                    {
                        // With xOffset 0 and nextTop 125 this gives "MOVE CORNER
                        // 0.000000,125.000000 0", followed by the alignment text with 7.
                        cmd = string.Format( @"MOVE CORNER {0:F6},{1:F6} {2}", xOffset, yOffset, 0 );
                        cmd += string.Format( Properties.Resources.Cmd_MoveAlignment, 7 );

                        Globals.Execute.Invoke( Globals.MdiParent, new object[] { cmd } );
                    }

                    // Subscribed only around the ROUTER command, so the records collected are
                    // exactly the copies it inserts. Quantity is the only varying value.
                    drawnDataBase.DataChanged += new EventHandler<DatabaseChangedEventArgs>(OnDataChanged);

                    cmd = string.Format("ROUTER NEW REMOVAL {0} ROUGH {1} FINISH {2} SIMPLE", 5, 5, 0);
                    cmd += string.Format("ROUTER NAME {0} STEP {1} {2}", quantity, 1, 0);
                    Globals.Execute.Invoke(Globals.MdiParent, new object[] { cmd });

                    // Undo is turned back on and the handler is removed before the records are
                    // read.
                    drawnDataBase.EnableMutipleUndo();
                    drawnDataBase.DataChanged -= new EventHandler<DatabaseChangedEventArgs>(OnDataChanged);

                    if (changeRecords != null)
                    {
                        foreach (ChangeRecord curChangeRecord in changeRecords)
                        {
                            if (curChangeRecord.Type == ChangeType.Insert)
                            {
                                // The copies join nestedEntities, so the final nesting pass sees
                                // every instance and not just the original.
                                nestedEntities.Add(curChangeRecord.Entity);
                            }
                        }
                        changeRecords = null;
                    }
                }

                
            }
            else
            {
                // In this branch cleanup and hierarchy depend on global options, not on layer
                // settings, and the ROUTER copies are not tracked.
                if (Globals.CleanUpOnImport)
                {
                    Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources.Cmd_Cleanup });
                }
                if (Globals.HierarchyOnImport)
                    Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources.Cmd_Hierarchy });

                drawnDataBase.DisableMutipleUndo();

                string cmd = string.Empty;

                if (enableImportClicked)
                {
                    cmd = String.Format("MOVE CORNER {0:F6},{1:F6} {2}", xOffset, yOffset, 0);
                    cmd += String.Format(Properties.Resources.Cmd_MoveAlignment, 7);

                    Globals.Execute.Invoke(Globals.MdiParent, new object[] { cmd });                    
                }

                cmd = string.Format("ROUTER NEW REMOVAL {0} ROUGH {1} FINISH {2} SIMPLE", 5, 5, 0);
                cmd += String.Format("ROUTER NAME {0} STEP {1} {2}", quantity, 1, 0);
                Globals.Execute.Invoke(Globals.MdiParent, new object[] { cmd });

                drawnDataBase.EnableMutipleUndo();
            }
        }

        /// <summary>
        /// Runs after success, cancellation or an exception. The restore steps below always run,
        /// and only the NC output and the final selection depend on the outcome.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            setCursorMethodInfo.Invoke(Globals.MdiParent, new object[] { true });
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { "Show" });

            if (e.Error == null)
            {
                // NC and CSV output only follow a run that finished without error or cancellation,
                // with ATP and its output option on.
                if (!e.Cancelled && enableATPClicked && outputNCFileClicked)
                {
                    Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources.ATP_OutputNCAndCsvFiles });
                }

                drawnDataBase.UnSelectAll();
                drawnDataBase.SelectAllOnSheet(Globals.WorkSheet);
                Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources.Cmd_MergeSmallVectors });
            }

            // Undo history is cleared both in the database and in the host after an import.
            drawnDataBase.ResetUndo();
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources.Cmd_ResetUndo });
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources.Cmd_UnSelectAll });
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources.Cmd_RedrawToInvalid });
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { Properties.Resources.Cmd_Show });
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { "SET .ARTDRAW.STANDARDTOOLS ON" });
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { "REDRAW" });

            // Calls UpdateScreen directly on the UI thread, or marshals it there when this handler
            // runs elsewhere.
            if (!Globals.MdiParent.InvokeRequired)
                updateScreenMethodInfo.Invoke(Globals.MdiParent, null);
            else
                Globals.MdiParent.Invoke(new ThreadStart(delegate { updateScreenMethodInfo.Invoke(Globals.MdiParent, null); }));

            getEntityMethodInfo.Invoke(Globals.MdiParent, null);
            getSelectionMethodInfo.Invoke(Globals.MdiParent, null);
            // Removes the handler again in case the worker returned on a cancel path while it was
            // still attached.
            drawnDataBase.DataChanged -= new EventHandler<DatabaseChangedEventArgs>(OnDataChanged);
            drawnDataBase.LayersImported = null;

            if (bw != null)
            {
                // Detaching lets the next StartImportThread attach exactly one set to the reused
                // worker.
                bw.DoWork -= new DoWorkEventHandler(bw_DoWork);
                bw.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);                
                bw.ProgressChanged -= new ProgressChangedEventHandler(bw_ProgressChanged);
            }

            setUIDisabledItemMethodInfo.Invoke(Globals.MdiParent, new object[] { false });

            // Reverses the capture, cursor and disabled flag set in ATPStart.
            Globals.MdiParent.ActiveMdiChild.Capture = false;
            Globals.MdiParent.ActiveMdiChild.Cursor = Cursors.Default;
            Globals.IsUIDisabled = false;
            Application.DoEvents();

            if (e.Error != null)
            {
                // The exception is shown only after the UI has been restored.
                Globals.ShowErrorFormWithException("FormDalveRen -> bw_RunWorkerCompleted() -> File Import Failed", "Import Error", e.Error);                
            }
            else
            {
                if (!e.Cancelled)
                {
                    if (e.Result != null && e.Result is ATPResult)
                    {
                        ATPResult result = e.Result as ATPResult;

                        if (result != null && result.PolylineWithSplineShowNotification ||
                            result.BlockNotification ||
                            result.MissingFontNotification)
                        {
                            string message = string.Empty;

                            // Sections are separated by a blank line only when a later section
                            // follows. With splines and fonts but no blocks, the spline text is
                            // followed directly by the font section.
                            if (result.PolylineWithSplineShowNotification)
                            {
                                message += "INFO:" + Environment.NewLine + "Total polylines with splines are: " + result.PolylineWithSplineCount.ToString() + Environment.NewLine + Environment.NewLine + "These entities were tessellated in the following way:" + Environment.NewLine + "- closed splines were created by joining the end points" + Environment.NewLine + "- open splines were segment-ized in order to fit the machining resolution (0.1mm)";

                                if (result.BlockNotification || result.MissingFontNotification)
                                    message += Environment.NewLine + Environment.NewLine;
                            }

                            if (result.BlockNotification)
                            {
                                message += "INFO:" + Environment.NewLine + "Total blocks are: " + result.BlockCount.ToString() + Environment.NewLine + Environment.NewLine + "These blocks have been ignored.";

                                if (result.MissingFontNotification)
                                    message += Environment.NewLine + Environment.NewLine;
                            }

                            if (result.MissingFontNotification)
                            {
                                string missingFonts = string.Empty;

                                // For fonts A and B this builds a newline, then A, a newline, then
                                // B, so each name sits on its own line after "ERROR:".
                                for (int i = 0; i < result.MissingFontList.Count; i++)
                                {
                                    if (i == 0)
                                        missingFonts += Environment.NewLine;

                                    missingFonts += result.MissingFontList[i];

                                    if (i + 1 < result.MissingFontList.Count)
                                        missingFonts += Environment.NewLine;
                                }

                                message += "ERROR:" + missingFonts + Environment.NewLine + "Total missing fonts are: " + result.MissingFontCount.ToString() + Environment.NewLine + Environment.NewLine + "Please install the missing fonts or replace their usage with fonts that are currently available on your system.";
                            }

                            ArtMessageBox.MessageBoxEx.Show(Globals.MdiParent, message, "File Import Error");
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Disposes the designer container when it exists, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets a manual start position at 10000,10000 and disables the form, so it is never placed
        /// where a user would see or use it.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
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
