/*
 * Drives the nesting form from command strings and from mouse input on the 3D display. Execute
 * splits a command into a top-level name, a sub-command and arguments, hands any foreign top-level
 * command to the MDI parent and dispatches the nesting sub-commands itself. The NEST sub-command
 * calls RunNesting once in preprocessing mode and then again without preprocessing for as long as
 * it returns true. Each pass hands the previous NestingResult and the allow-no-part flag to the
 * next by ref, along with the remnant id lists kept in fields. EnableMouseEditing and
 * OnLoseActivation attach and detach the display mouse handlers as a pair, guarded by the
 * display-paused flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using ArtDataSet;
using CydeDor;
using ArtDisplay;
using ArtControlLibrary.DisplayComponent;
using DataTools;
using SettingsData;
using System.Linq;
using Qios.DevSuite.Components;
using RalbeTec;
using Microsoft.DirectX;
using CaldaRen;
using ArtMessageBox;
using ArtToolPath;

namespace ArtNesting
{
    public partial class FormNesting : Form
    {
        /// <summary>
        /// Writes the template map through SettingsData.AllTemplates. Only serialization and IO
        /// failures are turned into an error box that names the full path of the templates file.
        /// Any other exception is rethrown with a bare throw, so the caller still sees the original
        /// stack trace.
        /// </summary>
        static void SaveTemplates(NestingStrategyMap templatesToSave)
        {
            try
            {
                SettingsData.AllTemplates.SaveNestingTemplates(templatesToSave);
            }
            catch (Exception e)
            {
                // Two exception types are handled here, and everything else goes to the else
                // branch's rethrow.
                if (e is System.Runtime.Serialization.SerializationException || e is System.IO.IOException)
                {
                    MessageBoxEx.Show("Failed to save the"
                        + Environment.NewLine
                        + SettingsData.Globals.GetFullPath("NestingTemplates.xml")
                        + Environment.NewLine
                        + "onto your computer."
                        + Environment.NewLine
                        + Environment.NewLine
                        + "An exception occured of type"
                        + e.GetType().ToString()
                        + Environment.NewLine
                        + e.Message, "Error Occured When Writing File", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                else
                    throw;
            }
        }

        #region Ribbon Commands

        /// <summary>
        /// Sets the ribbon tab up for the Nesting control.
        /// </summary>
        private void EnableMouseEditing()
        {
            // The paused flag works as a guard against subscribing twice: handlers are added only
            // while it is false, and it is set to true afterwards. OnLoseActivation removes the
            // same three handlers only when the flag is true, then clears it again.
            if (!IsDisplayPaused())
            {
                nestButton.Checked = true;
                // The MDI parent is told through a stored method object which ribbon button is now
                // checked, after the button itself has been marked checked.
                this.buttonCheckedMethod.Invoke(this.MdiParent, new Object[] { nestButton });
                // Removing a handler later with a new delegate instance works because delegates
                // compare equal when they have the same target and method.
                this.displayForm.Art3D.MouseMove += new MouseEventHandler(HandleMouseMove);
                this.displayForm.Art3D.MouseUp += new MouseEventHandler(HandleMouseUp);
                this.displayForm.Art3D.MouseDown += new MouseEventHandler(OnDisplayMouseDown);
                SetDisplayPaused(true);
            }
        }

        /// <summary>
        /// Passes this control's tool strip to the mdi parent.
        /// </summary>
        private void ShowToolStrip()
        {
            // The tool strip is handed to the MDI parent by invoking the stored method on it.
            this.mdiStopMethod.Invoke(MdiParent, new Object[] { this.nestingToolStrip });
        }

        /// <summary>
        /// Runs one nesting pass and returns whether the caller should run another. It returns
        /// false when the named template is missing, when the thickness check is cancelled, or when
        /// ProcessCompletion says so. With preprocess true it resets the per-run id lists and shows
        /// the reporter. Later passes depend on those lists, so the preprocessing pass must come
        /// first.
        /// </summary>
        bool RunNesting(string nestingTemplate, bool preprocess,
            System.ComponentModel.BackgroundWorker bw, IProgressReporter reporter, 
            ref NestingResult afterNestModifications, ref bool bAllowNoPartPlaced)
        {
            #region Determine which nesting template to use to nest

            // The template name is matched exactly and case-sensitively against the map keys. The
            // first match becomes the map's current strategy.
            bool bStrategyFound = false;
            foreach (KeyValuePair<string, SearchStrategy> kvp in GetStrategyMap().Strategies)
            {
                if (kvp.Key == nestingTemplate)
                {
                    bStrategyFound = true;
                    GetStrategyMap().CurrentStrategy = kvp.Value;
                    break;
                }
            }
            #endregion

            #region Preprocessing for running the nesting strategy.
            if (bStrategyFound)
            {
                //Run the preprocessing for this option
                if (preprocess)
                {
                    // The list is created empty here. Non-preprocessing passes exclude any remnant
                    // whose id it holds, so they need this pass to have run first.
                    pendingEntityIds = new List<int>();
                    // Control.Invoke blocks until the delegate has run on the UI thread and hands
                    // back its boxed result, which is cast back to bool.
                    bool bInvoked = (bool)SettingsData.Globals.MdiParent.Invoke(new Func<bool>(delegate
                        {
                            //Need to run this on the main thread to avoid thread exceptions when excuting this prodecure.
                            return ResolveThicknessMismatches();
                        }));

                    //User cancelled the run
                    if (!bInvoked)
                        return false;

                    //Store the worksheet because after the first nest will be operating on a remnant
                    nestCount = SettingsData.Globals.WorkSheet;
                }
                
                //Store the search strategy used to determine what kind of nesting jobs to
                //create a nested part with.
                this.currentTemplateName = nestingTemplate;
                // The sheet size starts as the global worksheet size. It is replaced below by the
                // remnant's shape extents when the worksheet material is a remnant.
                SettingsObject settings = new SettingsObject();
                settings.Height = (float)SettingsData.Globals.WorkSheetHeight;
                settings.Width = (float)SettingsData.Globals.WorkSheetWidth;
                settings.Strategy = GetStrategyMap().CurrentStrategy;
                // The assigned-id list is rebuilt only in the preprocessing pass, so it keeps its
                // contents across the later passes of the same run.
                if (preprocess)
                    assignedMaterialIds = new List<int>();

                //Pick the smallest remnant of the current material when the strategy uses remnants first.
                if (settings.Strategy.UseRemnantsFirst && !SettingsData.Globals.CurrentMaterial.IsRemnant)
                {
                    // In the preprocessing pass the chosen remnant's id is recorded in
                    // assignedMaterialIds. The later passes below skip those ids, so they fall
                    // back to the next-smallest remnant.
                    if (preprocess)
                    {
                        List<ToolShopDataSet.MaterialLibraryRow> remnantRows = new List<ToolShopDataSet.MaterialLibraryRow>();
                        foreach (ToolShopDataSet.MaterialLibraryRow row in SettingsData.MaterialLibrary.GetRows())
                        {
                            // A row qualifies only if it is a remnant, has the same name and
                            // thickness as the current material, and has at least one in stock.
                            if (row.Remnant
                                && row.MaterialName == SettingsData.Globals.CurrentMaterial.Name
                                && row.MaterialThickness == SettingsData.Globals.CurrentMaterial.Thickness
                                && row.Quantity >= 1)
                                remnantRows.Add(row);
                        }

                        if (remnantRows.Count > 0)
                        {
                            // The sort is ascending by GetSheetSize, so index 0 is the smallest
                            // sheet. A single candidate needs no sort.
                            if (remnantRows.Count > 1)
                                remnantRows.Sort((first, second) => new SettingsData.Material(first).GetSheetSize().CompareTo(new SettingsData.Material(second).GetSheetSize()));

                            assignedMaterialIds.Add(remnantRows[0].MaterialID);
                            // If no remnant qualifies, the worksheet material is left unchanged.
                            SettingsData.Globals.SetWorkSheetMaterial(new SettingsData.Material(remnantRows[0]));
                        }
                    }
                    else
                    {
                        List<ToolShopDataSet.MaterialLibraryRow> remnantRows = new List<ToolShopDataSet.MaterialLibraryRow>();
                        foreach (ToolShopDataSet.MaterialLibraryRow row in SettingsData.MaterialLibrary.GetRows())
                        {
                            if (row.Remnant
                                && row.MaterialName == SettingsData.Globals.CurrentMaterial.Name
                                && row.MaterialThickness == SettingsData.Globals.CurrentMaterial.Thickness
                                && row.Quantity >= 1
                                && !pendingEntityIds.Contains(row.MaterialID))
                                remnantRows.Add(row);
                        }

                        // The loop runs backwards so that RemoveAt does not shift the indexes
                        // still to be visited.
                        for (int i = remnantRows.Count - 1; i >= 0; i--)
                        {
                            if (assignedMaterialIds.Contains(remnantRows[i].MaterialID))
                                remnantRows.RemoveAt(i);
                        }

                        if (remnantRows.Count > 0)
                        {
                            if (remnantRows.Count > 1)
                                remnantRows.Sort((first, second) => new SettingsData.Material(first).GetSheetSize().CompareTo(new SettingsData.Material(second).GetSheetSize()));

                            // Unlike the preprocessing branch, the choice made here is not added
                            // to assignedMaterialIds.
                            SettingsData.Globals.SetWorkSheetMaterial(new SettingsData.Material(remnantRows[0]));
                        }
                    }
                }

                //A remnant keeps its own sheet shape, so the nest is sized from the extents of that shape.
                if (SettingsData.Globals.GetWorkSheetMaterial().IsRemnant)
                {
                    IList<double[]> dbObjShape = SettingsData.Globals.GetWorkSheetMaterial().GetSheetShape();

                    // Extents start at 0, so only coordinates above zero raise them. For points
                    // (0,0), (48,0), (48,30) and (0,30), Width becomes 48 and Height 30.
                    double highX = 0;
                    double highY = 0;
                    foreach (double[] dPoint in dbObjShape)
                    {
                        // Points with fewer than two values are skipped, because index 1 would be
                        // out of range.
                        if (dPoint == null || dPoint.Length <= 1)
                            continue;

                        if (dPoint[0] > highX)
                            highX = dPoint[0];

                        if (dPoint[1] > highY)
                            highY = dPoint[1];                            
                    }
                    settings.Height = (float)highY;
                    settings.Width = (float)highX;
                }
                
                if (preprocess)
                {
                    // The reporter is set up and shown only once, in the preprocessing pass.
                    // Execute closes it after the last pass.
                    reporter.SetTitle("Nesting Parts");
                    reporter.SetDescription("Nest preprocessing..");
                    reporter.Show();
                }

                NestingRun afterNestJobCreator;
                List<ClosedShape> csListSelectedClosedShapes;
                List<IComplexShape> ciListSelectedIComplexShapes;
                List<Group> glListSelectedGroup;
                List<ClosedShape> listClosedShapes;
                List<IComplexShape> listIComplexShapes;
                List<Group> listGroup;

                // The previous result is reused only on a later pass, only when it holds at least
                // one nested part, and only when bAllowNoPartPlaced is true.
                bool bUsePreviousResult = false;
                if ((!preprocess) && (afterNestModifications != null) && (afterNestModifications.NestedParts != null) && (afterNestModifications.NestedParts.Count > 0))
                    bUsePreviousResult = bAllowNoPartPlaced;

                //Check to see what information should be used to create the nest job.
                if (bUsePreviousResult)
                {
                    // When reusing the previous result, only shapes the database does not report
                    // as selected are passed along with it.
                    CollectSheetShapes(out listClosedShapes, out listIComplexShapes, out listGroup);

                    afterNestJobCreator = new NestingRun(settings,
                                                                          afterNestModifications,
                                                                          listClosedShapes.Where(IsUnselectedClosedShape).ToList(),
                                                                          listGroup.Where(X => (!this.dataBase.IsSelected(X))).ToList(),
                                                                          listIComplexShapes.Where(X => (!this.dataBase.IsSelected((Entity)X))).ToList(),
                                                                          this.dataBase.LayerSet, this.dataBase, bw, true, reporter,
                                                                          preprocess);
                }
                else
                {
                    // With no previous result to reuse, the run is built from everything
                    // CollectSheetShapes returns, without filtering by selection.
                    CollectSheetShapes(out csListSelectedClosedShapes, out ciListSelectedIComplexShapes, out glListSelectedGroup);
                    //Just going to pass in all the shapes of the database everytime here.
                    afterNestJobCreator = new NestingRun(settings, csListSelectedClosedShapes, glListSelectedGroup, ciListSelectedIComplexShapes, this.dataBase.LayerSet, this.dataBase, bw, true, reporter, preprocess);
                }
                // If the run set no result, an empty NestingResult for the current strategy is put
                // in its place. This keeps the cast and ProcessCompletion from receiving null.
                if (afterNestJobCreator.doWorkArgs.Result == null)
                    afterNestJobCreator.doWorkArgs.Result = new NestingResult(new List<NestedPart>(), true, GetStrategyMap().CurrentStrategy, 0);

                // The result is written back through the ref parameter, so the next pass can reuse
                // it.
                afterNestModifications = (NestingResult)afterNestJobCreator.doWorkArgs.Result;
                // A completed-event argument is built by hand with no error and not cancelled.
                // ProcessCompletion can then be given it as if the worker had finished.
                RunWorkerCompletedEventArgs evnt = new RunWorkerCompletedEventArgs(afterNestModifications, null, false);
                return ProcessCompletion(bw, ref evnt, ref bAllowNoPartPlaced);
            }
            else
                return false;

            #endregion
        }

        /// <summary>
        /// Brings up the dialog that allows the user to edit the current list of 
        /// saved nesting templates.
        /// </summary>
        /// <param name="nestingTemplate">
        /// If this is a valid nesting strategy the first strategy in the list of nesting templates
        /// will be set to have this nesting template.
        /// </param>
        public string EditNestingTemplates(string nestingTemplate)
        {
            // A null template returns null without showing the dialog. An empty string opens the
            // dialog without changing the current strategy. A non-empty name opens it only if it
            // matches a key. The dialog's chosen template name is returned.
            string sReturn = null;
            bool bStrategyFound = false;
            if (nestingTemplate != null)
            {
                // There is no break here, so if several keys matched, the last one would stay
                // current.
                foreach (KeyValuePair<string, SearchStrategy> kvp in GetStrategyMap().Strategies)
                {
                    if (kvp.Key == nestingTemplate)
                    {
                        bStrategyFound = true;
                        GetStrategyMap().CurrentStrategy = kvp.Value;
                    }
                }
            }

            if (nestingTemplate == string.Empty || (nestingTemplate != null && bStrategyFound != false))
            {
                // The using block disposes the modal editor once its template name has been read.
                using (StrategyEditorForm formEditNestingTemplates = new StrategyEditorForm(this, dataBase, NestingDialogType.EditTemplates, nestingTemplate))
                {
                    formEditNestingTemplates.ShowDialog(Form.ActiveForm);
                    sReturn = formEditNestingTemplates.GetTemplateName();
                }
            }
            return sReturn;

        }
        /// <summary>
        /// Provides an exteranl hook into the run command process for this
        /// class which allows other classes to run this commands while keeping
        /// the state flag set into this class.
        /// </summary>
        /// <param name="cmd">
        /// The command to run.
        /// </param>
        public object Execute(string cmd)
        {
            #region Declarations

            //Parse the cmd into the top level cmd the execteString and its parameters.
            string cmd1;
            // Execute returns null for most commands. ROTATE and MOVE return a boxed bool,
            // SHOWEDIT returns the edited template name, and foreign top-level commands return
            // whatever the parent's method returns.
            string executeString;
            // The context targets this form, and ProcessCommand fills its Arguments. The block at
            // the end of the method can then call context.InvokeTarget.
            CommandContext context = new CommandContext();
            context.Target = this;
            DataTools.Methods.ProcessCommand(cmd, out cmd1,
                out executeString, out context.Arguments);
            #endregion

            #region Top Level Commands
            // The sub-command is compared in upper case using invariant culture, so for example
            // "nest" and "NEST" select the same case below.
            executeString = executeString.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            executeString = executeString.Trim();

            // A null top-level name is treated as empty, so a bare sub-command is handled here as
            // a nesting command.
            string ncmd = (cmd1 ?? string.Empty).ToUpper(System.Globalization.CultureInfo.InvariantCulture);

            switch (ncmd)
            {
                case "":
                case "NESTING":
                case "NEST":
                    break;
                default:
                    // Any other top-level command is passed whole, in its original text, to the
                    // MDI parent's handler, and that handler's result is returned.
                    return this.NestStartedMethod.Invoke(this.MdiParent, new Object[] { cmd });
            }
            #endregion
            #region Run Commands
            switch (executeString)
            {
                // The camera is frozen and smooth camera movement paused before nesting starts,
                // and the cancelled flag is cleared.
                case "CLEAREXTENTS":
                    //If the number of selected items is zero, do not proceed
                    if (dataBase.SelectedCount <= 0)
                        break;
                    this.displayForm.Art3D.m_CurrentView.FreezeCamera = true;
                    this.displayForm.Art3D.m_CurrentView.PauseSmoothCamera = true;
                    this.cancelled = false;
                    StartNesting();
                    break;
                case "SETSTATE":
                    if(context.Arguments.Length!=1)
                        break;
                    // Convert.ToInt32 throws on text that is not a whole number. Any non-zero
                    // value means true. The same pattern is used by the three toggle cases that
                    // follow.
                    int viewNestRemnant = Convert.ToInt32(context.Arguments[0]);
                    NestLeft( viewNestRemnant==0 ? false : true);
                    break;
                case "TOOLPATHTOGGLE":
                    if (context.Arguments.Length != 1)
                        break;
                    int togglestate = Convert.ToInt32(context.Arguments[0]);
                    NestUp(togglestate == 0 ? false : true);                    
                    break;
                case "LABELTOGGLE":
                    if (context.Arguments.Length != 1)
                        break;
                    int showLabelFlag = Convert.ToInt32(context.Arguments[0]);
                    NestRight(showLabelFlag == 0 ? false : true);
                    break;
                case "PREVIEWTOGGLE":
                    if (context.Arguments.Length != 1)
                        break;
                    int previewFlag = Convert.ToInt32(context.Arguments[0]);
                    NestDown(previewFlag == 0 ? false : true);
                    break;
                case "ROTATE": //Rotate the current selected parts by the angle
                    if (context.Arguments.Length != 1)
                        break;
                    double dDeltaRotate = Convert.ToDouble(context.Arguments[0]);

                    #region Determine the nest center for rotation
                    // The rotation center is the midpoint of the selection bounds. For example, X
                    // from 10 to 30 and Y from 0 to 8 gives (20, 4).
                    CydeDor.Bounds bnds = DataTools.Methods.GetBounds(this.dataBase.Selection);
                    centerPoint2D = new DPoint2D((bnds.XMax + bnds.XMin) / 2.0, (bnds.YMax + bnds.YMin) / 2.0);

                    #endregion

                    // The boxed result of IsRotationAllowed is returned straight away, so the
                    // InvokeTarget step at the end is skipped.
                    return IsRotationAllowed(dDeltaRotate);
                case "MOVE": //Move the current selected parts to the x Y location specified.
                    if (context.Arguments.Length != 2)
                        break;

                    float newX = Convert.ToSingle(context.Arguments[0]);
                    float newY = Convert.ToSingle(context.Arguments[1]);

                    CydeDor.Bounds stBounds = DataTools.Methods.GetBounds(this.dataBase.Selection);
                    // The center of the selection is used both as the drag origin and as the
                    // reference point for the move.
                    dragPoint = centerPoint3D = new Vector3(Convert.ToSingle((stBounds.XMax + stBounds.XMin) / 2.0),Convert.ToSingle((stBounds.YMax + stBounds.YMin) / 2.0),0);
                    bool bMoved = false;
                    Vector3 vec3NewPosition = new Vector3(newX, newY, 0);
                    // The check receives the offset, not the target. A center of (20,15) moved to
                    // (50,15) checks the offset (30,0). dragPoint moves to the target only if the
                    // check passes.
                    if (IsPlacementAllowed(vec3NewPosition - centerPoint3D))
                    {
                        dragPoint = vec3NewPosition;
                        bMoved = true;
                    }
                    return bMoved;
                case "BRINGPARTTOFRONT":
                    // Open contours are filtered out. If nothing else is selected, the entity list
                    // is left as it was.
                    List<Entity> lEntity = new List<Entity>(this.dataBase.Selection);
                    List<Entity> groupList = new List<Entity>();
                    foreach (Entity entity in lEntity)
                    {
                        if (!(entity is ArtDataSet.OpenContour))
                        {
                            groupList.Add(entity);
                        }
                    }
                    if (groupList.Count <= 0)
                        break;

                    SetEntities(groupList);
                    break;
                case "NEST": //Create the nest based upon the nesting strategy in the parameters.
                    if (context.Arguments.Length != 1)
                        break;

                    string strategyNestingTemplate = context.Arguments[0];

                    #region Preprocessing for running the nesting strategy.
                    cancelled = false;

                    // The worker is never started with RunWorkerAsync. The passes run directly on
                    // the calling thread, and the worker is handed on for the progress events
                    // wired up here and for the reporter.
                    BackgroundWorker bwNestPartsBackgroundThread = new BackgroundWorker();
                    bwNestPartsBackgroundThread.WorkerReportsProgress = true;
                    bwNestPartsBackgroundThread.WorkerSupportsCancellation = true;
                    bwNestPartsBackgroundThread.ProgressChanged += new ProgressChangedEventHandler(OnProgressChanged);

                    // The reporter is tied to the worker's progress. It is closed in the finally
                    // block even if a pass throws.
                    IProgressReporter reporter = CaldaRen.ProgressReporter.LinkToBW("Nesting Parts", bwNestPartsBackgroundThread, true, true);

                    NestingResult findParts = null;
                    bool bAllowNoPartPlaced = false;

                    bool bndRet = false;

                    try
                    {
                        //First bool is whether this is the chance to do the preprocessing.
                        bndRet = RunNesting(strategyNestingTemplate, true, bwNestPartsBackgroundThread, reporter, ref findParts, ref bAllowNoPartPlaced);

                        // Later passes repeat while RunNesting returns true. findParts and
                        // bAllowNoPartPlaced carry each pass's outcome into the next.
                        while (bndRet)
                        {
                            bndRet = RunNesting(strategyNestingTemplate, false, bwNestPartsBackgroundThread, reporter, ref findParts, ref bAllowNoPartPlaced);

                        }
                    }
                    finally
                    {
                        reporter.Close();
                    }
                    #endregion

                    bwNestPartsBackgroundThread.Dispose();

                    break;
                case "SHOWEDIT": //Brings up the edit nesting templates form. 
                    // The command accepts no argument or exactly one. With no argument an empty
                    // name is passed on, which opens the editor without selecting a template.
                    if (context.Arguments.Length != 0 && context.Arguments.Length != 1)
                        break;

                    string nestingTemplate = string.Empty;
                    if (context.Arguments.Length == 1)
                        nestingTemplate = context.Arguments[0];

                    return EditNestingTemplates(nestingTemplate);
                case "RESETRAILTSS":
                    ResetRailCutButton();  
                    break;
                case "SETSHEETRECT":
                    // Double.Parse throws if the fallback box does not hold a number. The value is
                    // reformatted through SettingsData.Units into the ribbon box.
                    this.ribbonInputBox.InputBox.Text = SettingsData.Units.GetString(Double.Parse(this.fallbackInputBox.Text));
                    break;
                default: //Normal Command
                    break;
            }
            #endregion 

            #region FormNesting Commands
            // The context target is called on the MDI parent's thread only when the first argument
            // is non-empty. Cases that returned earlier never reach this step.
            if (context.Arguments.Length > 0 && context.Arguments[0] != null && context.Arguments[0].ToString().Length > 0)
                this.MdiParent.Invoke(new ThreadStart(context.InvokeTarget));
            #endregion
            return null;
        }

        /// <summary>
        /// Sets the database containing the entities to display.
        /// </summary>
        /// <param name="db"></param>
        public void SetDataBase(ArtTSDataBase db)
        {
            // The mouse handler returns early while no database has been set.
            dataBase = db;
        }

        #endregion

        #region Display Related Commands
        #region Moving the Display
        /// <summary>
        /// Occurs when a button over the form is pressed down.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnDisplayMouseDown(object sender, MouseEventArgs e)
        {
            // Any running bump-nest worker is cancelled on every press, before the button or
            // nesting state is checked.
            if (dataBase == null)
                return;

            CancelWrkrBumpNest();
            if (IsNestingEnabled() && e.Button == MouseButtons.Left)
            {
                this.displayForm.Art3D.CancelDisplayWorker();
                // The press is projected onto the work plane, giving the model-space start for a
                // drag.
                Vector3 vec3Mouse = this.displayForm.Art3D.UnProjectWorkPlane(e.Location);

                // Pressing over a rotate or move handle starts a transform. Otherwise the press
                // either shows the rotate cursor or starts a rubber-band selection box.
                if (this.displayForm.Art3D.IntersectsSelectionNode((int)SelectionNode.Rotate, e.Location) ||
                    this.displayForm.Art3D.IntersectsSelectionNode((int)SelectionNode.Move, e.Location))
                {
                    if (object.ReferenceEquals(GetEntities(), null))
                        return;

                    // If the selection cannot be rotated or moved, a cursor override is set and no
                    // drag begins.
                    if (this.displayForm.Art3D.IntersectsSelectionNode((int)SelectionNode.Rotate, e.Location)
                        && !dataBase.IsSelectionValidForOperation(EntityOperationType.Rotate))
                    {
                        SetCursorOverride(true);
                        return;
                    }

                    if (this.displayForm.Art3D.IntersectsSelectionNode((int)SelectionNode.Move, e.Location)
                        && !dataBase.IsSelectionValidForOperation(EntityOperationType.Move))
                    {
                        SetCursorOverride(true);
                        return;
                    }

                    SetDragLineShown(true);
                    dragCurrentPoint = new DPoint2D(vec3Mouse.X, vec3Mouse.Y);
                    Bounds bndNestExtents = GetSelectionBounds();
                    centerPoint2D = new DPoint2D((bndNestExtents.XMax + bndNestExtents.XMin) / 2.0,
                        (bndNestExtents.YMax + bndNestExtents.YMin) / 2.0);
                    // The moving-selection flag records whether the rotate handle was hit. The
                    // dragging flag is set, from the move-handle test, only when that flag is
                    // false.
                    SetMovingSelection(this.displayForm.Art3D.IntersectsSelectionNode((int)SelectionNode.Rotate, new Point(e.X, e.Y)));
                    if (!IsMovingSelection())
                        SetDragging(this.displayForm.Art3D.IntersectsSelectionNode((int)SelectionNode.Move, new Point(e.X, e.Y)));

                    // The drag point and the 3D center both start at the selection's center, and
                    // the accumulated drag offset is reset to zero.
                    centerPoint3D = dragPoint
                        = new Vector3((float)((bndNestExtents.XMax + bndNestExtents.XMin) / 2.0),
                        (float)((bndNestExtents.YMax + bndNestExtents.YMin) / 2.0), 0);
                    dragOffset = 0.0;
                    return;
                }

                if (IsDragging() && GetEntities() != null)
                {
                    this.displayForm.Art3D.Cursor = rotateCursor;
                    return;
                }

                ArtControlLibrary.DisplayComponent.DXDisplay.MousePoint stMousePoint;
                stMousePoint.screenX = e.X;
                stMousePoint.screenY = e.Y;
                // The start and end of the box begin at the same point, so the box has no size
                // until the mouse moves.
                dragStartX = System.Convert.ToDouble(e.X);
                dragStartY = System.Convert.ToDouble(e.Y);
                dragEndX = dragStartX;
                dragEndY = dragStartY;
                this.displayForm.Art3D.Store3DMouseStartCoordinates(stMousePoint);
                this.displayForm.Art3D.DrawDragBox = true;
            }
        }

        /// <summary>
        /// Gets the current nested set extents.
        /// </summary>
        /// <returns></returns>
        private Bounds GetSelectionBounds()
        {
            // Returns null when there are no entities.
            if (GetEntities() == null)
                return null;

            // Each entity's bounds are folded in with Combine, starting from NoBounds. The null
            // check takes the first entity's bounds directly if the running value is null. With an
            // empty list the starting value is returned.
            Bounds b = CydeDor.Bounds.NoBounds;

            foreach (Entity entity in GetEntities())
            {
                if (b == null)
                    b = entity.Bounds;
                else
                    b = b.Combine(entity.Bounds);
            }

            return b;
        }

        #endregion
        #endregion

        #region Event Overrides
        /// <summary>
        /// Determines what should occur when the nesting dialog loses focus.
        /// </summary>
        public void OnLoseActivation()
        {
            // Nesting is switched off and the mouse handlers added by EnableMouseEditing are
            // removed, but only while the paused flag shows they are attached.
            if (this.IsDisplayPaused())
            {
                if (this.IsNestingEnabled())
                    this.SetNestingEnabled(false);

                this.displayForm.Art3D.MouseMove -= new MouseEventHandler(HandleMouseMove);
                this.displayForm.Art3D.MouseUp -= new MouseEventHandler(HandleMouseUp);
                this.displayForm.Art3D.MouseDown -= new MouseEventHandler(OnDisplayMouseDown);
                this.SetDisplayPaused(false);
            }
        }
        #endregion
    }
}
