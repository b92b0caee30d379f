/*
 * Runs the transform commands (move, rotate, scale, mirror, copy, array copy, delete, group,
 * ungroup, remove hierarchy, cut-order correction) on the current selection of an ArtTSDataBase,
 * from a form kept hidden whose menu strip and ribbon are handed to the MDI parent. Toolbar
 * buttons, menu items and ribbon items route into the same private handlers, and text commands
 * arrive through Execute, which parses parameters onto InputStack and dispatches by command name.
 * Services of the parent form are reached by reflection: GatherMethodReferences, run from Load,
 * caches MethodInfo handles, so any path that invokes them needs Load to have run with MdiParent
 * set. RefreshExtents writes the selection extents and midpoint that MoveTo, the rotations and
 * ArrayCopy read. Multi-entity edits are bracketed by EnableMutipleUndo and DisableMutipleUndo.
 */
using System;
using System.Windows.Forms;
using ArtDataSet;
using CydeDor;
using ArtDisplay;
using System.Collections;
using System.Collections.Generic;
using ArtSelect;
using System.Reflection;
using SettingsData;
using Qios.DevSuite.Components;
using Qios.DevSuite.Components.Ribbon;
using CaldaRen;
using CaldaRen.DelegateTypes;

namespace ArtTransform
{
    public partial class FormTransform : Form
    {
        #region Private members

        /// <summary>
        /// Set only while RefreshLayerComboBox writes layerComboBox.Text, so
        /// LayerComboBoxTextUpdate does not push that programmatic text back onto the selection as
        /// a layer change.
        /// </summary>
        private bool in_layer_change;
        /// <summary>
        /// Last whole percentage sent to the parent's progress bar during copy loops; the bar is
        /// updated only when the new percentage is higher, which limits updates to one per whole
        /// percent.
        /// </summary>
        private int percentage_copied_moved;
        /// <summary>
        /// Database whose selection every operation reads and changes; SetDataBase replaces the
        /// instance the constructor creates.
        /// </summary>
        private ArtTSDataBase data_set;
        /// <summary>
        /// Handles to public instance methods of the MDI parent, looked up by name in
        /// GatherMethodReferences; they stay null until the form has loaded, and a name the parent
        /// lacks leaves its handle null.
        /// </summary>
        private MethodInfo _create_progress;
        private MethodInfo _activate_display_window;
        private MethodInfo _close_progress;
        private MethodInfo _enable_menu_strip;
        private MethodInfo _execute_other;
        private MethodInfo _get_progress_bar;
        private MethodInfo _get_child_form;
        private MethodInfo _check_button_is_checked;
        /// <summary>
        /// Sibling selection form fetched from the parent by type name; its RefreshSelection is
        /// called after deletes, copies, moves and ungrouping so its view matches the database.
        /// </summary>
        FormSelect select_window;
        /// <summary>
        /// Command name Execute falls back to when the incoming name trims to empty or is one of
        /// the keyboard modifiers M, CP, M1 or CP1; one-shot commands such as extents reset it to
        /// empty.
        /// </summary>
        private string current_command;
        /// <summary>
        /// Records the modifier token of the last Execute call, or empty when the call carried an
        /// ordinary command.
        /// </summary>
        private string on_keyboard_command;
        /// <summary>
        /// Parameter tokens gathered across Execute calls. Between commands it holds exactly one
        /// empty string as a trailing placeholder, which Execute removes before appending new
        /// parameters and then adds back, so parameters sent without a command pile up until a
        /// command consumes them.
        /// </summary>
        ArrayList InputStack;
        /// <summary>
        /// Midpoint of the selection bounds, set by RefreshExtents; the fixed-angle rotations in
        /// RotateSelected(angle, massRotate) turn the selection about this point.
        /// </summary>
        private double xSelMid;
        private double ySelMid;
        /// <summary>
        /// Union of BasicBounds, BoundsNoLeadins and FullBounds over the selection, built by
        /// RefreshExtents and passed to the DynMove dialog by MoveTo.
        /// </summary>
        private Bounds bounds_entities;
        private Bounds bounds_leadinentities;
        private Bounds fullBoundsObj;
        /// <summary>
        /// Created on first use by DisplayManagerDataChanged, which appends every change record it
        /// receives.
        /// </summary>
        private List<ChangeRecord> changeHistory;

        /// <summary>
        /// Built in SetDataBase over the same database; supplies ArrangeHierarchy for closed shape
        /// correction, SimpleCleanup and LabelGrouping.
        /// </summary>
        private SortingTool sorting_tool;
        /// <summary>
        /// Status and progress handles on the parent, looked up at the end of
        /// GatherMethodReferences and used by the linear and array copy loops to show a percentage.
        /// </summary>
        private MethodInfo _show_status;
        private MethodInfo _show_progress;
        private MethodInfo _update_progress;

        /// <summary>
        /// Entity IDs of holes and open contours detached during RemoveHierarchy, filled by
        /// data_set_DataChanged1 and reselected once the hierarchy removal finishes.
        /// </summary>
        private List<int> intContourIDs = new List<int>();


        #endregion

        #region Public members

        /// <summary>
        /// Display form whose Art3D control this form drives: FreezeCamera keeps the view still
        /// during edits, SuspendDisplayUpdate holds redraws during loops, and UpdateDisplay
        /// requests a redraw.
        /// </summary>
        public FormDisplay displayWindow;

        /// <summary>
        /// Selection extents written by RefreshExtents from the combined Bounds of the selected
        /// entities; MoveTo builds reference points from them, the rotate dialog receives them, and
        /// ArrayCopy derives its gap width and height from them.
        /// </summary>
        public double XSelMin;

        public double XSelMax;

        public double YSelMin;

        public double YSelMax;

        #endregion

        #region Constructors and disposer

        /// <summary>
        /// Leaves the reflection handles null; they are filled when the form loads and the MDI
        /// parent is known.
        /// </summary>
        public FormTransform()
        {
            InitializeComponent();            
            Visible = false;
            current_command = string.Empty;
            on_keyboard_command = string.Empty;
            // Gives data_set a value from construction, so the null checks elsewhere pass even
            // before SetDataBase supplies the shared database.
            data_set = new ArtTSDataBase();
            InputStack = new ArrayList();
            // Seeds the placeholder Execute removes first; with an empty list its first
            // RemoveAt(Count - 1) would throw ArgumentOutOfRangeException.
            InputStack.Add(string.Empty);
            select_window = null;
            percentage_copied_moved = 0;
            _show_status = null;
            _show_progress = null;
            _update_progress = null;
        }

        /// <summary>
        /// Disposes the designer components and then whichever database data_set holds, whether
        /// created here or passed in through SetDataBase.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (data_set != null)
            {
                data_set.Dispose();
                // Clearing the reference makes a repeated Dispose call skip the database.
                data_set = null;
            }
            base.Dispose(disposing);
        }

        #endregion
        
        /// <summary>
        /// Has no body, so OnLoseActivation, its only caller here, has no effect.
        /// </summary>
        public void CancelAllFunctions()
        {
        }

        /// <summary>
        /// Replaces the database, builds a new SortingTool over it and subscribes the empty
        /// DataChanged handler; a second call adds the handler to the new database as well, and the
        /// earlier database keeps its subscription.
        /// </summary>
        public void SetDataBase(ArtTSDataBase db)
        {
            data_set = db;
            sorting_tool = new SortingTool(db);
            data_set.DataChanged += new EventHandler<ArtDataSet.DatabaseChangedEventArgs>(data_set_DataChanged);
        }

        private void data_set_DataChanged(object sender, ArtDataSet.DatabaseChangedEventArgs e)
        {            
        }        

        /// <summary>
        /// Needs MdiParent set. Each GetMethod lookup returns null when the parent has no public
        /// instance method of that name, and the later Invoke on such a handle throws
        /// NullReferenceException.
        /// </summary>
        private void GatherMethodReferences()
        {
            Type parent_type = MdiParent.GetType();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod;
            _create_progress = parent_type.GetMethod("CreateProgress", flags);
            _close_progress = parent_type.GetMethod("CloseProgress", flags);
            _activate_display_window = parent_type.GetMethod("ActivateDisplayWindow", flags);
            _enable_menu_strip = parent_type.GetMethod("EnableMenuStrip", flags);
            _execute_other = parent_type.GetMethod("ExecuteOther", flags);
            _get_progress_bar = parent_type.GetMethod("GetProgressBar", flags);
            _get_child_form = parent_type.GetMethod("GetChildForm", flags);
            _check_button_is_checked = parent_type.GetMethod("CheckButtonIsChecked", flags);
            // displayWindow is public and may be assigned from outside; the parent is asked for
            // the display form only when it is still null, and the same holds for the selection
            // form below.
            if (displayWindow == null)
            {
                // GetChildForm is called with the form type name and its result is cast, so a
                // parent returning some other form throws InvalidCastException here.
                displayWindow = (FormDisplay)_get_child_form.Invoke(MdiParent, new object[] { "FormDisplay" });
            }
            if (select_window == null)
            {
                select_window = (FormSelect)_get_child_form.Invoke(MdiParent, new object[] { "FormSelect" });
            }
            _show_status = MdiParent.GetType().GetMethod("ShowStatus", flags);
            _show_progress = MdiParent.GetType().GetMethod("ShowProgress", flags);
            _update_progress = MdiParent.GetType().GetMethod("UpdateProgress", flags);
        }

        /// <summary>
        /// Order matters: the handles must be gathered before EnableMenuStrips and the
        /// ActivateDisplayWindow call, because both go through them.
        /// </summary>
        private void FormTransform_Load(object sender, EventArgs e)        
        {        
            // The Tag gives a reference back to this form on the sort button, the same button
            // CheckSortButton later hands to the parent.
            btnSortEntities.Tag = this;
            GatherMethodReferences();
            EnableMenuStrips();
            InitializeButtons();            
            // Hands the ribbon control to the parent as the argument of ActivateDisplayWindow.
            _activate_display_window.Invoke(MdiParent, new object[] { Ribbon });
        }        

        private void EnableMenuStrips()
        {
            // Passes the vertical sort strip, hidden in the designer, to the parent's
            // EnableMenuStrip.
            _enable_menu_strip.Invoke(MdiParent, new object[] { sortToolStrip });
        }
   
        /// <summary>
        /// Has no body; Load calls it after the menu strips are handed over.
        /// </summary>
        private void InitializeButtons()
        {         
        }

        /// <summary>
        /// ProcessCommand splits cmd into a command name and parameter strings. The parameters
        /// replace the trailing placeholder and a new placeholder follows, so if the parsed
        /// parameters are 5, 0 and 0 the stack becomes 5, 0, 0 and an empty string. A handler then
        /// keeps only its last N entries, placeholder included, and clears the stack whether or not
        /// it had enough.
        /// </summary>
        public void Execute(string cmd)
        {
            string command = string.Empty;
            string params_entered_by_user = string.Empty;
            string[] parameters;
            DataTools.Methods.ProcessCommand(cmd, out params_entered_by_user, out command, out parameters);
            
            InputStack.RemoveAt(InputStack.Count - 1);
            InputStack.AddRange(parameters);
            InputStack.Add(string.Empty);

            // With no command name, nothing runs and the parameters stay queued for a later call
            // that carries one.
            if (command.Length > 0)
            {
                if (((string)InputStack[InputStack.Count - 1]).Length > 0)
                {
                    InputStack.Add(string.Empty);
                }

                // The length test above runs before trimming, so a name made only of spaces
                // becomes empty here and is replaced by current_command.
                command = command.ToUpper();
                command = command.Trim();
                if (command.Length == 0) command = current_command;

                // The comparison is case-sensitive but the name is already upper case; each
                // modifier token is stored and the previous command runs again in its place.
                if (string.Compare(command, "M") == 0)
                {
                    on_keyboard_command = command;
                    command = current_command;
                }
                else if (string.Compare(command, "CP") == 0)
                {
                    on_keyboard_command = command;
                    command = current_command;
                }
                else if (string.Compare(command, "M1") == 0)
                {
                    on_keyboard_command = command;
                    command = current_command;
                }
                else if (string.Compare(command, "CP1") == 0)
                {
                    on_keyboard_command = command;
                    command = current_command;
                }
                else
                {
                    // Any ordinary command clears the modifier left by an earlier call.
                    on_keyboard_command = string.Empty;
                }

                #region "Move"

                // Expects three offsets and the placeholder; the offsets are added to every
                // selected entity's position.
                if (string.Compare(command, "moveselected", true) == 0)
                {
                    // Trimming from the front drops older queued tokens, so with a stack of 9, 1,
                    // 2, 3 and the placeholder the 9 is discarded and the move uses 1, 2, 3.
                    while (InputStack.Count > 4)
                    {
                        InputStack.RemoveAt(0);
                    }
                    // With fewer tokens nothing moves, but the clear below still discards the
                    // partial input.
                    if (InputStack.Count == 4)
                    {
                        double offsetX = Convert.ToDouble(InputStack[0]);
                        double offsetY = Convert.ToDouble(InputStack[1]);
                        double offsetZ = Convert.ToDouble(InputStack[2]);
                        MoveSelected(offsetX, offsetY, offsetZ);
                        displayWindow.Art3D.UpdateDisplay = true;
                    }
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "moveselectedleft", true) == 0)
                {
                    while (InputStack.Count > 2)
                    {
                        InputStack.RemoveAt(0);
                    }
                    if (InputStack.Count == 2)
                    {
                        // The first token is a flag: 0 moves by Globals.NudgeDistance, any other
                        // value by ten times that, so with a nudge distance of 1 an accelerated
                        // left move shifts X by -10.
                        int accelerated = Convert.ToInt32(InputStack[0]);
                        MoveSelected(accelerated == 0 ? -Globals.NudgeDistance : -Globals.NudgeDistance * 10, 0, 0);
                        displayWindow.Art3D.UpdateDisplay = true;
                    }
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "moveselectedup", true) == 0)
                {
                    while (InputStack.Count > 2)
                    {
                        InputStack.RemoveAt(0);
                    }
                    if (InputStack.Count == 2)
                    {
                        int accelerated = Convert.ToInt32(InputStack[0]);
                        // Up is positive Y and down, below, negative Y.
                        MoveSelected(0, accelerated == 0 ? Globals.NudgeDistance : Globals.NudgeDistance * 10, 0);
                        displayWindow.Art3D.UpdateDisplay = true;
                    }
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "moveselectedright", true) == 0)
                {
                    while (InputStack.Count > 2)
                    {
                        InputStack.RemoveAt(0);
                    }
                    if (InputStack.Count == 2)
                    {
                        int accelerated = Convert.ToInt32(InputStack[0]);
                        MoveSelected(accelerated == 0 ? Globals.NudgeDistance : Globals.NudgeDistance * 10, 0, 0);
                        displayWindow.Art3D.UpdateDisplay = true;
                    }
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "moveselecteddown", true) == 0)
                {
                    while (InputStack.Count > 2)
                    {
                        InputStack.RemoveAt(0);
                    }
                    if (InputStack.Count == 2)
                    {
                        int accelerated = Convert.ToInt32(InputStack[0]);
                        MoveSelected(0, accelerated == 0 ? -Globals.NudgeDistance : -Globals.NudgeDistance * 10, 0);
                        displayWindow.Art3D.UpdateDisplay = true;
                    }
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "rotateselectedcw", true) == 0)
                {
                    while (InputStack.Count > 2)
                    {
                        InputStack.RemoveAt(0);
                    }
                    if (InputStack.Count == 2)
                    {
                        int accelerated = Convert.ToInt32(InputStack[0]);

                        // Here the accelerated flag does not scale the angle; it selects
                        // massRotate, which asks the parent to accept the rotation before the
                        // selection turns by Globals.NudgeRotation.
                        RotateSelected(Globals.NudgeRotation, accelerated == 0 ? false : true);                        
                    }
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "rotateselectedccw", true) == 0)
                {
                    while (InputStack.Count > 2)
                    {
                        InputStack.RemoveAt(0);
                    }
                    if (InputStack.Count == 2)
                    {
                        int accelerated = Convert.ToInt32(InputStack[0]);

                        // Counter-clockwise passes the negated nudge angle through the same path.
                        RotateSelected(-Globals.NudgeRotation, accelerated == 0 ? false : true);
                    }
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "scale", true) == 0)
                {
                    // Expects X, Y, Z, a reference location index and the placeholder, and despite
                    // the name moves the selection: MoveTo places the chosen reference corner at
                    // X, Y. For a selection spanning X 10 to 30 and Y 5 to 15 with BottomLeft and
                    // target 0, 0 the offset is -10, -5, 0.
                    while (InputStack.Count > 5)
                    {
                        InputStack.RemoveAt(0);
                    }
                    if (InputStack.Count == 5)
                    {
                        double scaleX = Convert.ToDouble(InputStack[0]);
                        double scaleY = Convert.ToDouble(InputStack[1]);
                        double scaleZ = Convert.ToDouble(InputStack[2]);
                        int refloc = Convert.ToInt32(InputStack[3]);
                        MoveTo(scaleX, scaleY, scaleZ, refloc, true, false);
                        displayWindow.Art3D.UpdateDisplay = true;
                    }
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "selectedrotate", true) == 0)
                {
                    // Tokens are the rotation centre X, Y and an angle in degrees; RotateSelected
                    // converts the angle to radians.
                    while (InputStack.Count > 4)
                    {
                        InputStack.RemoveAt(0);
                    }
                    if (InputStack.Count == 4)
                    {
                        double rotationCentreX = Convert.ToDouble(InputStack[0]);
                        double rotationCentreY = Convert.ToDouble(InputStack[1]);
                        double rotationAngle = Convert.ToDouble(InputStack[2]);
                        RotateSelected(rotationCentreX, rotationCentreY, rotationAngle);
                        displayWindow.Art3D.UpdateDisplay = true;                        
                    }
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "selectedcopy", true) == 0)
                {
                    // Clones the selection, selects the clones and moves them by the three
                    // offsets, leaving the originals in place.
                    while (InputStack.Count > 4)
                    {
                        InputStack.RemoveAt(0);
                    }
                    if (InputStack.Count == 4)
                    {
                        double offsetX = Convert.ToDouble(InputStack[0]);
                        double offsetY = Convert.ToDouble(InputStack[1]);
                        double offsetZ = Convert.ToDouble(InputStack[2]);
                        CopySelected(offsetX, offsetY, offsetZ);
                    }
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "arraycopy", true) == 0)
                {
                    // Tokens are X, Y, Z offsets, rows, columns, a flag and the placeholder;
                    // use_gap is fixed at true, and the flag read as gap is passed as the
                    // show_progress argument.
                    while (InputStack.Count > 7)
                    {
                        InputStack.RemoveAt(0);
                    }
                    if (InputStack.Count == 7)
                    {
                        double offsetX = Convert.ToDouble(InputStack[0]);
                        double offsetY = Convert.ToDouble(InputStack[1]);
                        double offsetZ = Convert.ToDouble(InputStack[2]);
                        int rows = Convert.ToInt32(InputStack[3]);
                        int cols = Convert.ToInt32(InputStack[4]);
                        int gap = Convert.ToInt32(InputStack[5]);
                        ArrayCopy(offsetX, offsetY, offsetZ, cols, rows, true, false, (gap == 0) ? false : true);
                    }
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "extents", true) == 0)
                {
                    while (InputStack.Count > 2)
                    {
                        InputStack.RemoveAt(0);
                    }
                    if (InputStack.Count == 2)
                    {
                        // The flag chooses whether Extents first asks the parent if the
                        // duplicate's target position is free.
                        int onlyworksheet = Convert.ToInt32(InputStack[0]);

                        Extents((onlyworksheet == 0) ? false : true);
                    }
                    current_command = string.Empty;
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "refreshextents", true) == 0)
                {
                    // Recomputes the public selection extents without changing any geometry.
                    RefreshExtents();
                    current_command = string.Empty;
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "scaletoslope", true) == 0)
                {
                    // Same seven-token layout as arraycopy, but with use_gap false, so the offsets
                    // are whole steps rather than spacings added to the selection size.
                    while (InputStack.Count > 7)
                    {
                        InputStack.RemoveAt(0);
                    }
                    if (InputStack.Count == 7)
                    {
                        double offsetX = Convert.ToDouble(InputStack[0]);
                        double offsetY = Convert.ToDouble(InputStack[1]);
                        double offsetZ = Convert.ToDouble(InputStack[2]);
                        int rows = Convert.ToInt32(InputStack[3]);
                        int cols = Convert.ToInt32(InputStack[4]);
                        int gap = Convert.ToInt32(InputStack[5]);
                        ArrayCopy(offsetX, offsetY, offsetZ, cols, rows, false, false, (gap == 0) ? false : true);
                    }
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "scaletoslopecancel", true) == 0)
                {                    
                    // Only resets state; nothing in the data set changes.
                    current_command = string.Empty;
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "scaletofeedrate", true) == 0 || string.Compare(command, "copytofeedrate", true) == 0)
                {
                    // Both names run the cleanup and then refresh layer data, so layer lists
                    // reflect what the cleanup changed.
                    SimpleCleanup();
                    data_set.RefreshAllLayerData();
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "closedshapecorrect", true) == 0)
                {
                    ClosedShapeCorrect();
                    current_command = string.Empty;
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "joinentities", true) == 0)
                {
                    RemoveHierarchy();
                    current_command = string.Empty;
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "groupitems", true) == 0)
                {
                    GroupItems();
                    current_command = string.Empty;
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "ungroupitems", true) == 0)
                {                    
                    UngroupItems();                    
                    current_command = string.Empty;
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "negateshapes", true) == 0)
                {
                    // Reads the first token with no count check; without a parameter it is the
                    // empty placeholder and Convert.ToBoolean throws FormatException. True mirrors
                    // X, false mirrors Y.
                    bool all_shapes_below_plane = Convert.ToBoolean(InputStack[0]);
                    NegateShapes(all_shapes_below_plane, false);
                    current_command = string.Empty;
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "reversereferences", true) == 0)
                {
                    // Hands the work to the sorting tool's LabelGrouping with no parameters.
                    sorting_tool.LabelGrouping();
                    current_command = string.Empty;
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                // Sent by the CAD editor (016) after it hands shapes back and before it takes them.
                else if (string.Compare(command, "simplecleanup", true) == 0)
                {
                    SimpleCleanup();
                    current_command = string.Empty;
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                else if (string.Compare(command, "removehierarchy", true) == 0)
                {
                    // The layer list state is refreshed only when RemoveHierarchy went ahead
                    // rather than stopping at its group prompt.
                    if (RemoveHierarchy())
                    {
                        data_set.OnSelectionChangedForLayerListComboBox();
                    }
                    current_command = string.Empty;
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }

                #endregion                
                else
                {
                    // An unknown name discards every queued token.
                    InputStack.Clear();
                    InputStack.Add(string.Empty);
                }
            }
        }

        #region StateActions

        /// <summary>
        /// Opens the interactive move dialog; the reference location and zero target are ignored
        /// because MoveTo with dynamics takes its offsets from the dialog.
        /// </summary>
        private void ExtentsButtonClicked(object sender, EventArgs e)
        {            
            if (data_set != null && data_set.SelectedCount > 0)
            {
                if (data_set.IsSelectionValidForOperation(EntityOperationType.Move, true, "Extents"))
                {
                    MoveTo(0, 0, 0, (int)ReferenceLocation.BottomLeft, false, true);
                }
            }
            else
            {
                ArtMessageBox.MessageBoxEx.Show("You must select drawable geometry before you can rotate.", "Extents", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Moves the selection either by offsets from the DynMove dialog or, without dynamics, by
        /// offsets computed from a reference point on the selection extents. The camera is frozen
        /// while the dialog is open and unfrozen afterwards only if it was not frozen on entry.
        /// </summary>
        private void MoveTo(double positionX, double positionY, double positionZ, int reference_location, bool relative_to_reference, bool show_dynamics)
        {
            // Extents are refreshed first so the dialog bounds and the reference points below
            // describe the current selection.
            RefreshExtents();
            DynMove dyn_move_dlg = null;
            bool old_freeze = displayWindow.Art3D.m_CurrentView.FreezeCamera;
            if (show_dynamics)
            {
                dyn_move_dlg = new DynMove(this, bounds_entities, bounds_leadinentities, fullBoundsObj);
                displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                dyn_move_dlg.ShowDialog(this.Owner);
            }

            // The && binds tighter than ||, so this reads as: dialog shown and confirmed, or no
            // dialog at all.
            if (show_dynamics && dyn_move_dlg != null && dyn_move_dlg.DialogResult == DialogResult.OK || !show_dynamics)
            {
                if (show_dynamics)
                {
                    positionX = dyn_move_dlg.XOffset;
                    positionY = dyn_move_dlg.YOffset;
                    positionZ = dyn_move_dlg.ZOffset;
                }
                else
                {
                    RefPoint refpoint = null;
                    // An index outside the TopLeft to BottomRight integer range falls back to
                    // BottomLeft, so refpoint is always assigned before it is used.
                    if (reference_location < (int)ReferenceLocation.TopLeft || reference_location > (int)ReferenceLocation.BottomRight)
                    {
                        reference_location = (int)ReferenceLocation.BottomLeft;
                    }
                    if (reference_location == (int)ReferenceLocation.TopLeft)
                    {
                        refpoint = new RefPoint(XSelMin, YSelMax, 0);
                    }
                    else if (reference_location == (int)ReferenceLocation.TopCentre)
                    {
                        refpoint = new RefPoint(XSelMin + (XSelMax - XSelMin) / 2, YSelMax, 0);
                    }
                    else if (reference_location == (int)ReferenceLocation.TopRight)
                    {
                        refpoint = new RefPoint(XSelMax, YSelMax, 0);
                    }
                    else if (reference_location == (int)ReferenceLocation.MiddleLeft)
                    {
                        refpoint = new RefPoint(XSelMin, YSelMin + (YSelMax - YSelMin) / 2, 0);
                    }
                    else if (reference_location == (int)ReferenceLocation.Centre)
                    {
                        refpoint = new RefPoint(XSelMin + (XSelMax - XSelMin) / 2, YSelMin + (YSelMax - YSelMin) / 2, 0);
                    }
                    else if (reference_location == (int)ReferenceLocation.MiddleRight)
                    {
                        refpoint = new RefPoint(XSelMax, YSelMin + (YSelMax - YSelMin) / 2, 0);
                    }
                    else if (reference_location == (int)ReferenceLocation.BottomLeft)
                    {
                        refpoint = new RefPoint(XSelMin, YSelMin, 0);
                    }
                    else if (reference_location == (int)ReferenceLocation.BottomCentre)
                    {
                        refpoint = new RefPoint(XSelMin + (XSelMax - XSelMin) / 2, YSelMin, 0);
                    }
                    else if (reference_location == (int)ReferenceLocation.BottomRight)
                    {
                        refpoint = new RefPoint(XSelMax, YSelMin, 0);
                    }
                    // Turns an absolute target into an offset: with XSelMin 10, YSelMin 5,
                    // BottomLeft and target 100, 50 the move is 90, 45. Z is forced to 0 whatever
                    // was passed; without this flag the values are used as raw offsets.
                    if (relative_to_reference)
                    {
                        positionX -= refpoint.X;
                        positionY -= refpoint.Y;
                        positionZ = 0;
                    }
                }
                // All per-entity moves sit between one pair of multiple-undo calls, the pairing
                // this form uses around every multi-entity change.
                data_set.EnableMutipleUndo();
                MoveSelected(positionX, positionY, positionZ);
                data_set.DisableMutipleUndo();
                // Refreshed again so the public extents describe the moved selection.
                RefreshExtents();
            }

            if (show_dynamics && dyn_move_dlg != null)
            {
                dyn_move_dlg.Dispose();
            }
            displayWindow.Art3D.UpdateDisplay = true;
            if (!old_freeze)
            {
                displayWindow.Art3D.m_CurrentView.FreezeCamera = false;
            }
            // MoveSelected already reset the stack on the confirmed path; this covers a cancelled
            // dialog.
            InputStack.Clear();
            InputStack.Add(string.Empty);
        }

        /// <summary>
        /// Rotates about the centre and by the angle chosen in DynRotate, which is seeded with the
        /// current extents. Unlike MoveTo it unfreezes the camera on exit whatever its state was
        /// before.
        /// </summary>
        private void RotationButtonClicked(object sender, EventArgs e)
        {            
            if (data_set.SelectedCount > 0)
            {
                if (data_set.IsSelectionValidForOperation(EntityOperationType.Rotate, true, "Rotate"))
                {
                    RefreshExtents();
                    DynRotate dlg = new DynRotate(this, XSelMin, YSelMin, 0, XSelMax, YSelMax, 0);
                    displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                    // Multiple undo is enabled before the dialog opens and disabled after it
                    // closes, cancelled or not.
                    data_set.EnableMutipleUndo();
                    dlg.ShowDialog(this.Owner);
                    if (dlg.DialogResult == DialogResult.OK)
                    {
                        RotateSelected(dlg.XOffset, dlg.YOffset, dlg.Angle);
                    }                    
                    dlg.Dispose();
                    data_set.DisableMutipleUndo();                    
                    displayWindow.Art3D.UpdateDisplay = true;
                    displayWindow.Art3D.m_CurrentView.FreezeCamera = false;
                }
            }
            else
            {
                ArtMessageBox.MessageBoxEx.Show("You must select drawable geometry before you can rotate.", "Extents", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Each bounds field starts at NoBounds and grows by the + operator over every selected
        /// entity; only the plain Bounds feed the public extents and the midpoint. With an empty
        /// selection all fields keep the NoBounds values.
        /// </summary>
        public void RefreshExtents()
        {            
            if (data_set != null)
            {
                Bounds get_bounds = CydeDor.Bounds.NoBounds;
                bounds_entities = CydeDor.Bounds.NoBounds;
                bounds_leadinentities = CydeDor.Bounds.NoBounds;
                fullBoundsObj = CydeDor.Bounds.NoBounds;                

                foreach (Entity element in data_set.Selection)
                {                    
                    get_bounds += element.Bounds;
                    bounds_entities += element.BasicBounds;
                    bounds_leadinentities += element.BoundsNoLeadins;
                    fullBoundsObj += element.FullBounds;
                }

                XSelMin = get_bounds.XMin;
                XSelMax = get_bounds.XMax;
                // Example: XSelMin 10 and XSelMax 30 give a midpoint of 20.
                xSelMid = (XSelMin + XSelMax) / 2d;
                YSelMin = get_bounds.YMin;
                YSelMax = get_bounds.YMax;
                ySelMid = (YSelMin + YSelMax) / 2d;                
            }            
        }

        /// <summary>
        /// Deletes inside one undo bracket with the camera frozen, then updates the layer list
        /// state and the selection form, whose content the delete has changed.
        /// </summary>
        private void DeleteButtonClicked(object sender, EventArgs e)
        {            
            if (data_set.IsSelectionValidForOperation(EntityOperationType.Delete, true, "Delete"))
            {
                displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                data_set.EnableMutipleUndo();
                DeleteSelection();
                data_set.DisableMutipleUndo();
                displayWindow.Art3D.m_CurrentView.FreezeCamera = false;
                data_set.OnSelectionChangedForLayerListComboBox();
                select_window.RefreshSelection();
                displayWindow.Art3D.UpdateDisplay = true;
            }
        }

        private void DeleteSelection()
        {
            // The entities are removed first and only then does the parent get the clearselection
            // command, so its selection state never points at entities still being deleted.
            data_set.DeleteSelection();
            _execute_other.Invoke(MdiParent, new object[] { "clearselection" });
        }

        /// <summary>
        /// Runs the linear copy dialog: the selection is copied Quantity times, and because
        /// CopySelected selects each new copy, every copy steps from the previous one. Quantity 3
        /// with X offset 10 places copies at +10, +20 and +30.
        /// </summary>
        private void ArrayCopyButtonClicked(object sender, EventArgs e)
        {            
            if (data_set.SelectedCount > 0)
            {
                if (data_set.IsSelectionValidForOperation(EntityOperationType.Copy, true, "ArrayCopy"))
                {
                    RefreshExtents();
                    DynLinearCopy dlg = new DynLinearCopy(this);
                    dlg.ShowDialog(this.Owner);
                    if (dlg.DialogResult == DialogResult.OK)
                    {                        
                        _show_status.Invoke(MdiParent, new object[] { "Transforming - 0%" });
                        _show_progress.Invoke(MdiParent, new object[] { true });
       
                        // Lets the status text and progress bar paint before the copy loop holds
                        // the UI thread.
                        System.Windows.Forms.Application.DoEvents();
                        int progress = 0;
                        percentage_copied_moved = 0;
                        
                        data_set.EnableMutipleUndo();
                        for (uint ii = 0; ii < dlg.Quantity; ii++)
                        {
                            CopySelected(dlg.XOffset, dlg.YOffset, dlg.ZOffset);
                            RefreshExtents();
                            // Percentage of copies done: with Quantity 3 it reports 33, 66 and
                            // then 100. A quantity of 0 skips the loop, so this division is never
                            // reached.
                            progress = (int)(((ii + 1d) / dlg.Quantity) * 100);
                            if (progress > percentage_copied_moved)
                            {
                                percentage_copied_moved = progress;                            
                                _update_progress.Invoke(MdiParent, new object[] { percentage_copied_moved });
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        data_set.DisableMutipleUndo();

                        // Hides the progress bar; the status text set above is left for the parent
                        // to replace.
                        _show_progress.Invoke(MdiParent, new object[] { false });
                    }                    
                    dlg.Dispose();
                    displayWindow.Art3D.UpdateDisplay = true;
                }
            }
            else
            {
                ArtMessageBox.MessageBoxEx.Show("You must select drawable geometry before you can rotate.", "Array Copy", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Fills a columns by rows grid by repeated copying. Each CopySelected leaves the new copy
        /// selected, so every step is relative to the last copy and the path snakes: column 0
        /// climbs rows - 1 times, each later column starts with one sideways copy and then runs in
        /// the opposite Y direction. Columns 2, rows 3 and offset 5, 5 without gap give copies at Y
        /// +5, +10, then X +5 at Y +10, +5, +0, which is rows times columns minus one copies.
        /// </summary>
        private void ArrayCopy(double offsetX, double offsetY, double offsetZ, int columns, int rows, bool use_gap, bool show_dialog, bool show_progress)
        {
            RefreshExtents();
            DynArrayCopy dyn_array_dlg = null;
            bool old_suspend = displayWindow.Art3D.SuspendDisplayUpdate;
            if (show_dialog)
            {
                dyn_array_dlg = new DynArrayCopy(this);
                // Lets TooManySegments refuse a grid that is too large before the dialog closes.
                dyn_array_dlg.FormClosing += new FormClosingEventHandler(ArrayCopyDialogClosing);
                dyn_array_dlg.ShowDialog(this.Owner);
            }

            if (show_dialog && dyn_array_dlg != null && dyn_array_dlg.DialogResult == DialogResult.OK || !show_dialog)
            {
                if (show_dialog)
                {
                    offsetX = dyn_array_dlg.XOffset;
                    offsetY = dyn_array_dlg.YOffset;
                    offsetZ = dyn_array_dlg.ZOffset;
                    rows = dyn_array_dlg.Rows;
                    columns = dyn_array_dlg.Columns;
                    // The dialog's gap radio button overrides the use_gap argument.
                    use_gap = dyn_array_dlg.GapRadioButton.Checked;
                }
                System.Windows.Forms.Application.UseWaitCursor = true;
                if (show_progress)
                {
                    _show_status.Invoke(MdiParent, new object[] { "Transforming - 0%" });
                    _show_progress.Invoke(MdiParent, new object[] { true });
                }
                System.Windows.Forms.Application.DoEvents();
                int progress = 0;
                percentage_copied_moved = 0;
                double gap_x = 0;
                double gap_y = 0;
                bool even_column = false;
                double width = 0;
                double height = 0;
                // With the gap, offsets become spacing between copies: for a selection 20 wide and
                // X offset 5 each sideways step is 25.
                if (use_gap)
                {
                    width = XSelMax - XSelMin;
                    height = YSelMax - YSelMin;
                    // An offset of exactly 0 counts as positive, so the gap then points in the
                    // positive direction.
                    gap_x = (offsetX >= 0) ? width : -width;
                    gap_y = (offsetY >= 0) ? height : -height;
                }
                // Redraws are held for the loop; the earlier suspend state is restored after it,
                // so a caller that had already suspended keeps that state.
                displayWindow.Art3D.SuspendDisplayUpdate = true;
                double step_y = offsetY;
                data_set.EnableMutipleUndo();
                uint copies = 0;
                for (uint column = 0; column < columns; column++)
                {
                    if (column > 0)
                    {
                        copies++;
                        CopySelected(gap_x + offsetX, 0, offsetZ, true);
                        RefreshExtents();
                        // Even columns step by +offsetY and odd columns by -offsetY, so each
                        // column runs back over the Y range the previous one covered.
                        if (column % 2 == 0)
                        {
                            even_column = true;
                            step_y = offsetY;
                        }
                        else
                        {
                            even_column = false;
                            step_y = -offsetY;
                        }
                        if (use_gap)
                        {
                            if (step_y > 0)
                            {
                                gap_y = height;
                            }
                            else if (step_y < 0)
                            {
                                gap_y = -height;
                            }
                            else if (step_y == 0)
                            {
                                // With a zero Y offset the gap alone separates rows, so its sign
                                // alternates with the column parity to keep the snake pattern.
                                gap_y = even_column ? height : -height;
                            }
                        }
                    }
                    for (uint row = 1; row < rows; row++)
                    {
                        copies++;
                        CopySelected(0, gap_y + step_y, offsetZ, true);
                        RefreshExtents();
                    }
                    // Whole percentage of the grid copied: a 2 by 1 grid reports 50 after its only
                    // copy, because the original counts as one cell.
                    progress = (int)(copies / ((double)columns * (double)rows) * 100);
                    if (progress > percentage_copied_moved)
                    {
                        percentage_copied_moved = progress;
                        if (show_progress)
                        {
                            _update_progress.Invoke(MdiParent, new object[] { percentage_copied_moved });
                        }
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                data_set.DisableMutipleUndo();
                if (!old_suspend)
                {
                    displayWindow.Art3D.SuspendDisplayUpdate = false;
                }
                // After the loop the view zooms to the extents of the drawing.
                displayWindow.Art3D.m_CurrentView.Look_Extents();
                if (show_progress)
                {
                    _show_progress.Invoke(MdiParent, new object[] { false });
                }
            }

            if (show_dialog && dyn_array_dlg != null)
            {
                dyn_array_dlg.Dispose();
            }
            // Runs whether the dialog was confirmed or cancelled, as do the redraw request and the
            // stack reset below.
            select_window.RefreshSelection();
            displayWindow.Art3D.UpdateDisplay = true;
            System.Windows.Forms.Application.UseWaitCursor = false;
            InputStack.Clear();
            InputStack.Add(string.Empty);
        }

        /// <summary>
        /// Zero offsets and counts are placeholders that the dialog's values replace, since
        /// show_dialog is true.
        /// </summary>
        private void ArrayCopyDialogButtonClicked(object sender, EventArgs e)
        {
            if (data_set.SelectedCount > 0)
            {
                if (data_set.IsSelectionValidForOperation(EntityOperationType.CopyArray, true, "Array Copy"))
                {
                    ArrayCopy(0, 0, 0, 0, 0, false, true, true);
                }
            }
            else
            {
                ArtMessageBox.MessageBoxEx.Show("You must select drawable geometry before you can rotate.", "Array Copy", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Counts the segments of the selected individual entities, not those inside selected
        /// groups, and multiplies by the grid size: 1000 segments in a 30 by 30 grid gives 900000,
        /// over the 860000 limit, so a message is shown and true is returned.
        /// </summary>
        private bool TooManySegments(int columns, int rows)
        {
            int segment_count = 0;
            int total_segments = 0;
            foreach (Entity element in data_set.SelectedIndividualEntities)
            {
                segment_count += element.Segments.Count;
            }
            total_segments = segment_count * columns * rows;
            if (total_segments > 860000)
            {
                ArtMessageBox.MessageBoxEx.Show("The array copy would create too many segments. Reduce the number of rows or columns.", "Array Copy");
                return true;
            }
            return false;
        }

        private void ArrayCopyDialogClosing(object sender, FormClosingEventArgs e)
        {
            // FormClosing fires for every close of the dialog, so the segment check runs whichever
            // button closed it, and a true result keeps the dialog open.
            e.Cancel = TooManySegments(((DynArrayCopy)sender).Columns, ((DynArrayCopy)sender).Rows);
        }

        private void ArrayCopyMenuItemClicked(object sender, EventArgs e)
        {
            // Passes null sender and arguments, which the dialog button handler does not read.
            ArrayCopyDialogButtonClicked(null, null);
        }
        #endregion

        #region Rotation members

        /// <summary>
        /// Converts degrees to radians before rotating each selected entity about the same centre;
        /// 90 degrees becomes π/2.
        /// </summary>
        public void RotateSelected(double centreRotX, double centreRotY, double angleRotation)
        {            
            if (data_set != null)
            {
                foreach (Entity element in data_set.Selection)
                {
                    data_set.Rotate(element, centreRotX, centreRotY, (angleRotation / 180.0) * Math.PI);                    
                }                
                select_window.RefreshSelection();
                InputStack.Clear();
                InputStack.Add(string.Empty);
            }
        }
        #endregion

        #region Copy Main Routines
        /// <summary>
        /// Clones original_entity and adds the clone to the data set together with the cut-sequence entries
        /// copied from the original and its parts.
        /// </summary>
        private Entity Copy(Entity original_entity)
        {            
            Entity new_entity = Entity.Clone(original_entity);
            // The worksheet cut order is read for each copied entity, so a copy of many entities
            // reads it once per entity.
            IList<KeyValuePair<Entity, int>> cut_sequence = data_set.CutOrderOfSheet(Globals.WorkSheet);            
            // Builds cut-sequence entries for the clone and its parts at the places the original's
            // entries held.
            List<KeyValuePair<Entity, int>> datapair = GetSuccessorPredecessor(original_entity, new_entity, cut_sequence);            
            data_set.Add(new_entity, datapair);            
            return new_entity;
        }
            
        /// <summary>
        /// Drops the position keys from the nested result once it has been ordered, leaving only
        /// clone and sequence value pairs for data_set.Add.
        /// </summary>
        private static List<KeyValuePair<Entity, int>> GetSuccessorPredecessor(Entity original_entity, Entity new_entity, IList<KeyValuePair<Entity, int>> cut_sequence)
        {            
            List<KeyValuePair<int, KeyValuePair<Entity, int>>> datapairs_nested = GetSuccessorPredecessorNested(original_entity, new_entity, cut_sequence);
            List<KeyValuePair<Entity, int>> datapairs = new List<KeyValuePair<Entity, int>>();
            foreach (KeyValuePair<int, KeyValuePair<Entity, int>> keyvaluepair in datapairs_nested)
            {
                datapairs.Add(keyvaluepair.Value);
            }            
            return datapairs;
        }

        /// <summary>
        /// Walks the original and its clone in parallel, pairing holes, open contours and component
        /// shapes by index, so the clone must keep the original's structure and order. Each
        /// cut-sequence slot whose entity is the original yields one entry of slot position, clone
        /// and the slot's value. With a sequence of A, H, S where S owns hole H, the walk yields
        /// position 1 for H's copy and 2 for S's copy, and the sort keeps that order.
        /// </summary>
        private static List<KeyValuePair<int, KeyValuePair<Entity, int>>> GetSuccessorPredecessorNested(Entity original_entity, Entity new_entity, IList<KeyValuePair<Entity, int>> cut_sequence)
        {
            List<KeyValuePair<int, KeyValuePair<Entity, int>>> datapairs = new List<KeyValuePair<int, KeyValuePair<Entity, int>>>();
            // An open contour has no parts, so its entries come straight from the sequence scan,
            // already in ascending position order.
            OpenContour original_contour = original_entity as OpenContour;
            if (original_contour != null)
            {
                int count = 0;
                foreach (KeyValuePair<Entity, int> keyvaluepair in cut_sequence)
                {
                    if (keyvaluepair.Key == original_entity)
                    {
                        datapairs.Add(new KeyValuePair<int, KeyValuePair<Entity, int>>(count, new KeyValuePair<Entity, int>(new_entity, keyvaluepair.Value)));
                    }
                    count++;
                }
                return datapairs;
            }
            else
            {
                ClosedShape destination_shape = original_entity as ClosedShape;
                if (destination_shape != null)
                {
                    ClosedShape new_shape = (ClosedShape)new_entity;
                    for (int index = 0; index < destination_shape.Holes.Count; index++)
                    {
                        datapairs.AddRange(GetSuccessorPredecessorNested(destination_shape.Holes[index], new_shape.Holes[index], cut_sequence));
                    }
                    for (int index = 0; index < destination_shape.OpenContours.Count; index++)
                    {
                        datapairs.AddRange(GetSuccessorPredecessorNested(destination_shape.OpenContours[index], new_shape.OpenContours[index], cut_sequence));
                    }
                    int count = 0;
                    foreach (KeyValuePair<Entity, int> keyvaluepair in cut_sequence)
                    {
                        if (keyvaluepair.Key == original_entity)
                        {
                            datapairs.Add(new KeyValuePair<int, KeyValuePair<Entity, int>>(count, new KeyValuePair<Entity, int>(new_entity, keyvaluepair.Value)));
                        }
                        count++;
                    }
                    datapairs.Sort(CompareToKeys);
                    return datapairs;
                }
                else
                {
                    // Any entity that is neither an open contour nor a closed shape is cast
                    // directly to IComplexShape, so another type throws InvalidCastException here.
                    IComplexShape destination_shape2 = (IComplexShape)original_entity;
                    IComplexShape new_shape2 = (IComplexShape)new_entity;
                    for (int index = 0; index < destination_shape2.ComponentShapes.Count; index++)
                    {
                        datapairs.AddRange(GetSuccessorPredecessorNested(destination_shape2.ComponentShapes[index], new_shape2.ComponentShapes[index], cut_sequence));
                    }
                    int count = 0;
                    foreach (KeyValuePair<Entity, int> keyvaluepair in cut_sequence)
                    {
                        if (keyvaluepair.Key == original_entity)
                        {
                            datapairs.Add(new KeyValuePair<int, KeyValuePair<Entity, int>>(count, new KeyValuePair<Entity, int>(new_entity, keyvaluepair.Value)));
                        }
                        count++;
                    }
                    datapairs.Sort(CompareToKeys);
                    return datapairs;
                }
            }
        }

        /// <summary>
        /// Orders entries by their position in the cut sequence; the positions are distinct because
        /// each sequence slot names one entity.
        /// </summary>
        private static int CompareToKeys(KeyValuePair<int, KeyValuePair<Entity, int>> old_pair, KeyValuePair<int, KeyValuePair<Entity, int>> new_pair)
        {
            return old_pair.Key.CompareTo(new_pair.Key);
        }

        /// <summary>
        /// Copies a group together with the tool path links among its closed shapes. Links are
        /// snapshotted before cloning and retargeted afterwards by index, which requires the clone
        /// list to keep the order of the group's entities. A link whose source or destination is
        /// not a closed shape of this group gives IndexOf -1 and the indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private Group Copy(Group group_element)
        {
            Entity entity_element;
            List<ClosedShape> closed_shape_old_list = new List<ClosedShape>();
            List<LinkData> links_list = new List<LinkData>();
            //Collect all closed shapes and links within these closed shapes
            //Stage one
            foreach (Entity individualelement in group_element.Entities)
            {
                entity_element = individualelement;
                if (entity_element is ClosedShape)
                {
                    closed_shape_old_list.Add((ClosedShape)entity_element);
                    foreach (ClosedToolPath toolpath in ((ClosedShape)entity_element).GetClosedToolPaths())
                    {
                        if (toolpath.NextLink != null)
                        {
                            LinkData link = toolpath.NextLink;
                            // A new LinkData is built so that retargeting Source and Destination
                            // later does not alter the link still held by the original shape.
                            links_list.Add(new LinkData { Source = link.Source, Destination = link.Destination,
                                SourceToolpathIndex = link.SourceToolpathIndex, DestinationToolpathIndex = link.DestinationToolpathIndex,
                                SourceRootEntity = link.SourceRootEntity, DestinationRootEntity = link.DestinationRootEntity,
                                TransitionSegments = link.TransitionSegments });
                        }
                    }
                }
            }
            //Stage two
            List<Entity> entity_new_list = new List<Entity>(DelegateFunctions.Map<Entity, Entity>(group_element.Entities, new OneToOne<Entity, Entity>(datum => { return Copy(datum); })));
            List<ClosedShape> closed_shape_new_list = new List<ClosedShape>();
            foreach (Entity new_element in entity_new_list)
            {
                if (new_element is ClosedShape)
                {
                    closed_shape_new_list.Add((ClosedShape)new_element);
                }
            }            
            // The clones are grouped before the links are added, so the links are made between
            // entities already inside the new group.
            Group new_group = data_set.Group(entity_new_list);
            foreach (LinkData link in links_list)
            {
                link.Source = closed_shape_new_list[closed_shape_old_list.IndexOf(link.Source)];
                link.Destination = closed_shape_new_list[closed_shape_old_list.IndexOf(link.Destination)];
                data_set.Link(link);
            }
            return new_group;
        }
        #endregion

        #region CopySelected routines

        /// <summary>
        /// Keeps the selection form refreshed after the move, since massCopy is false.
        /// </summary>
        public void CopySelected(double offsetX, double offsetY, double offsetZ)
        {
            CopySelected(offsetX, offsetY, offsetZ, false);            
        }

        /// <summary>
        /// Snapshots the selected entities and groups before UnSelectAll, clones each one, selects
        /// only the clones and moves them. The selection therefore ends on the copies, which the
        /// copy loops rely on to step from copy to copy; massCopy skips the selection form refresh.
        /// </summary>
        public void CopySelected(double offsetX, double offsetY, double offsetZ, bool massCopy)
        {            
            if (data_set != null)
            {
                List<Entity> selected_individual_entities_copy = new List<Entity>(data_set.SelectedIndividualEntities);
                List<Group> selected_groups_copy = new List<Group>(data_set.SelectedGroups);
                data_set.UnSelectAll();
                List<Entity> selected_entities_clones = new List<Entity>();
                List<Group> selected_groups_clones = new List<Group>();
                foreach (Entity element in selected_individual_entities_copy)
                {
                    selected_entities_clones.Add(Copy(element));
                }
                foreach (Group element in selected_groups_copy)
                {
                    selected_groups_clones.Add(Copy(element));
                }
                foreach (Entity element in selected_entities_clones)
                {
                    data_set.SelectItem(element);
                }
                foreach (Group element in selected_groups_clones)
                {
                    data_set.SelectItem(element);
                }
                MoveSelected(offsetX, offsetY, offsetZ, massCopy);                                
                displayWindow.Art3D.UpdateDisplay = true;
            }
        }
        #endregion

        #region MoveSelected routines
        public void MoveSelected(double distX, double distY, double distZ)        
        {
            MoveSelected(distX, distY, distZ, false);                        
        }

        /// <summary>
        /// Moves every selected entity by the same offsets; massMove skips the selection form
        /// refresh for callers that do many moves. The stack reset here means Execute's move
        /// handlers clear it twice.
        /// </summary>
        public void MoveSelected(double distX, double distY, double distZ, bool massMove)
        {         
            if (data_set != null)
            {
                foreach (Entity element in data_set.Selection)
                {
                    data_set.Move(element, distX, distY, distZ);                    
                }                
                if (!massMove)
                {
                    select_window.RefreshSelection();
                }
                InputStack.Clear();
                InputStack.Add(string.Empty);
            }
        }
        #endregion

        public void OnLoseActivation()
        {
            CancelAllFunctions();
        }

        #region Rotate Selected events        

        /// <summary>
        /// Rotates about the selection midpoint without asking the parent first.
        /// </summary>
        private void RotateSelected(double angleRotation)
        {
            RotateSelected(angleRotation, false);
        }

        /// <summary>
        /// When massRotate is set, the parent receives a rotateselection command with the angle in
        /// radians, 45 degrees as about 0.785, and a false reply cancels. RotateSelected below
        /// still takes degrees.
        /// </summary>
        private void RotateSelected(double angleRotation, bool massRotate)
        {
            if (data_set.SelectedCount > 0)
            {
                if (data_set.IsSelectionValidForOperation(EntityOperationType.Rotate, true, "Rotate"))
                {
                    if (massRotate)
                    {
                        bool accepted = (bool)_execute_other.Invoke(MdiParent, new object[] { string.Format("rotateselection angle = {0}", angleRotation / 180.0 * Math.PI) });
                        if (!accepted)
                        {
                            return;
                        }
                    }
                    // Extents are refreshed so the midpoint used as the rotation centre matches
                    // the current selection.
                    RefreshExtents();
                    displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                    data_set.EnableMutipleUndo();
                    RotateSelected(xSelMid, ySelMid, angleRotation);
                    data_set.DisableMutipleUndo();
                    displayWindow.Art3D.UpdateDisplay = true;
                    displayWindow.Art3D.m_CurrentView.FreezeCamera = false;
                }
            }
            else
            {
                ArtMessageBox.MessageBoxEx.Show("You must select drawable geometry before you can rotate.", "Extents", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Turns the sort toggle on if needed and reports the button to the parent in either case.
        /// </summary>
        private void CheckSortButton()
        {
            if (!btnSortEntities.Checked)
            {
                btnSortEntities.Checked = true;
            }
            _check_button_is_checked.Invoke(MdiParent, new object[] { btnSortEntities });            
        }
        #endregion

        /// <summary>
        /// Routes through Execute so the same cleanup and layer refresh run as for the text
        /// command, inside one undo bracket with the camera frozen.
        /// </summary>
        private void ScaleToFeedrateButtonClicked(object sender, EventArgs e)
        {
            if (data_set.IsSelectionValidForOperation(EntityOperationType.CleanUp, true, "Scale To Feedrate"))
            {
                CheckSortButton();
                displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                data_set.EnableMutipleUndo();
                Execute("scaletofeedrate");
                data_set.DisableMutipleUndo();
                displayWindow.Art3D.m_CurrentView.FreezeCamera = false;
                data_set.OnSelectionChangedForLayerListComboBox();
                Globals.ActivateSelect.Invoke(MdiParent, null);
            }
        }

        private void ClosedShapeCorrectButtonClicked(object sender, EventArgs e)
        {
            if (data_set.IsSelectionValidForOperation(EntityOperationType.Hierarchy, true, "Closed Shape Correct"))
            {
                CheckSortButton();
                displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                data_set.EnableMutipleUndo();
                Execute("closedshapecorrect");
                data_set.DisableMutipleUndo();
                displayWindow.Art3D.m_CurrentView.FreezeCamera = false;
                Globals.ActivateSelect.Invoke(MdiParent, null);
            }
        }

        /// <summary>
        /// With selected groups, a Yes or No prompt appears if individual entities are also
        /// selected, and No cancels; with groups alone an OK message is shown and nothing changes.
        /// Otherwise the sorting tool's ArrangeHierarchy list is walked and each closed shape in it
        /// has its cut order corrected.
        /// </summary>
        private void ClosedShapeCorrect()
        {
            if (data_set.SelectedGroups.Count > 0)
            {
                if (data_set.SelectedIndividualEntities.Count > 0)
                {
                    if (ArtMessageBox.MessageBoxEx.Show("Closed shapes correct of groups and entities?" + Environment.NewLine + "Use No to only correct unselected entities.", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        return;
                    }
                }
                else
                {
                    ArtMessageBox.MessageBoxEx.Show("Closed shapes correct of groups and entities?", "Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            IList<ArtDataSet.Entity> post_order_sort = sorting_tool.ArrangeHierarchy();
            ClosedShape closed_shape;            
            foreach (Entity element in post_order_sort)
            {
                closed_shape = element as ClosedShape;
                if (closed_shape == null)
                {
                    continue;
                }
                ClosedShapeCorrect(closed_shape);
            }
            displayWindow.Art3D.UpdateDisplay = true;            
            Globals.ActivateSelect.Invoke(MdiParent, null);            
        }

        /// <summary>
        /// Moves a closed shape's cut-order entries to just after the last entry of any of its
        /// holes. Order S, H1, X, H2: the last hole is at index 3, S is inserted at 4 giving S, H1,
        /// X, H2, S, and removing index 0 leaves H1, X, H2, S.
        /// </summary>
        private void ClosedShapeCorrect(ClosedShape closed_shape)
        {
            if (closed_shape.Holes.Count == 0) return;
            List<Entity> hole_list = new List<Entity>();
            foreach (ClosedShape hole in closed_shape.Holes)
            {
                // Holes with no raw tool paths are left out, so they do not decide where the shape
                // moves.
                if (hole.GetRawToolPaths().Count <= 0) continue;
                hole_list.Add(hole);
            }
            if (hole_list.Count == 0) return;
            //Now we have a list of valid holes given which we must move shape at the original position in the cut order.
            int first_hole_index = -1;
            List<KeyValuePair<Entity, int>> cut_order = new List<KeyValuePair<Entity, int>>(data_set.CutOrderOfSheet(Globals.WorkSheet));
            // Scanning backwards finds the position of the hole that is cut last.
            for (int index = cut_order.Count - 1; index >= 0; index--)
            {
                if (hole_list.Contains(cut_order[index].Key))
                {
                    first_hole_index = index;
                    break;
                }
            }
            if (first_hole_index >= 0)
            {
                List<KeyValuePair<Entity, int>> remove_list = new List<KeyValuePair<Entity,int>>();
                List<int> indexes = new List<int>();
                for (int index = 0; index < first_hole_index; index++)
                {
                    if (cut_order[index].Key == closed_shape)
                    {
                        indexes.Add(index);
                        remove_list.Add(cut_order[index]);
                    }
                }                
                // Only entries before that hole are collected, so every removal index is below the
                // insertion point and stays valid after the insert; removing from the back keeps
                // earlier indexes valid too.
                cut_order.InsertRange(first_hole_index + 1, remove_list);
                for (int index = indexes.Count - 1; index >= 0; index--)
                {
                    cut_order.RemoveAt(indexes[index]);
                }
            }
            // The order is written back even when no hole entry was found and nothing moved.
            data_set.SetNewCutOrder(cut_order, Globals.WorkSheet);                        
        }        

        /// <summary>
        /// Uses the same group prompt as ClosedShapeCorrect, then runs the sorting tool's cleanup
        /// with redraws held, restoring the earlier suspend state afterwards.
        /// </summary>
        private void SimpleCleanup()
        {
            if (data_set.SelectedGroups.Count > 0)
            {
                if (data_set.SelectedIndividualEntities.Count > 0)
                {
                    if (ArtMessageBox.MessageBoxEx.Show("Cleanup of groups and entities?" + Environment.NewLine + "Use No to only correct unselected entities.", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        return;
                    }
                }
                else
                {
                    ArtMessageBox.MessageBoxEx.Show("Cleanup of groups and entities?", "Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }            
            bool old_suspend = displayWindow.Art3D.SuspendDisplayUpdate;
            displayWindow.Art3D.SuspendDisplayUpdate = true;
            sorting_tool.SimpleCleanup();
            if (!old_suspend)
            {
                displayWindow.Art3D.SuspendDisplayUpdate = false;
            }
            displayWindow.Art3D.UpdateDisplay = true;            
            Globals.ActivateSelect.Invoke(MdiParent, null);            
        }

        private void NegateShapes(bool all_shapes_below_plane)
        {
            NegateShapes(all_shapes_below_plane, false);
        }

        /// <summary>
        /// Mirrors the selection about its centre: true flips X by scaling it by -1, false flips Y.
        /// With install_command a progress window keyed negateshapes is shown and closed
        /// afterwards.
        /// </summary>
        private void NegateShapes(bool all_shapes_below_plane, bool install_command)
        {
            IProgressReporter reporter = null;
            if (install_command)
            {
                reporter = ProgressReporter.GetProgressByKey("negateshapes", true);
                reporter.SetWindowText("Transformation Operations");
                reporter.SetTitle(string.Format("Negate {0} Shapes", all_shapes_below_plane ? "Below" : "Above"));
                reporter.SetDescription("Compiling the affected shapes and preparing...");
                reporter.Show(1000);
            }

            if (all_shapes_below_plane)
            {
                Scale(-1.0, 1.0, 1.0, ReferenceLocation.Centre, false, reporter);
            }
            else
            {
                Scale(1.0, -1.0, 1.0, ReferenceLocation.Centre, false, reporter);
            }

            if (install_command && reporter != null)
            {
                reporter.Close();
            }
        }

        /// <summary>
        /// Applies the typed text as the layer of every selected entity within one undo bracket.
        /// </summary>
        private void LayerComboBoxTextUpdate(object sender, EventArgs e)
        {
            if (!in_layer_change)
            {
                data_set.EnableMutipleUndo();
                foreach (Entity element in data_set.Selection)
                {
                    data_set.SetLayer(element, layerComboBox.Text);
                }
                data_set.DisableMutipleUndo();
            }
        }

        /// <summary>
        /// Gathers the distinct layers of the selection as dictionary keys: layers A and A show A,
        /// layers A and B leave the box empty.
        /// </summary>
        private void RefreshLayerComboBox()
        {
            in_layer_change = true;
            Dictionary<string, string> layers = new Dictionary<string, string>();
            foreach (Entity element in data_set.Selection)
            {
                if (!layers.ContainsKey(element.Layer))
                {
                    layers.Add(element.Layer, null);
                }
            }
            if (layers.Count == 1)
            {
                Dictionary<string, string>.KeyCollection.Enumerator layer_enumerator = layers.Keys.GetEnumerator();
                layer_enumerator.MoveNext();
                layerComboBox.Text = layer_enumerator.Current;
            }
            else
            {
                layerComboBox.Text = string.Empty;
            }
            in_layer_change = false;
        }

        /// <summary>
        /// The button handlers show the progress window; the negateshapes text command does not.
        /// </summary>
        private void NegateBelowButtonClicked(object sender, EventArgs e)
        {
            NegateShapes(true, true);
        }

        private void NegateAboveButtonClicked(object sender, EventArgs e)
        {
            NegateShapes(false, true);
        }

        #region "New Scale Routines"
        /// <summary>
        /// Runs Scale without a progress reporter.
        /// </summary>
        private void Scale(double scaleX, double scaleY, double scaleZ, ReferenceLocation reference_location, bool show_dynamics)
        {
            Scale(scaleX, scaleY, scaleZ, reference_location, show_dynamics, null);
        }

        /// <summary>
        /// Scales every selected entity about one reference point. With dynamics the DynScale
        /// dialog supplies the factors and point, and they apply only on OK; without it the point
        /// comes from the selection bounds and reference_location. An empty selection returns at
        /// once, before any redraw or stack reset.
        /// </summary>
        private void Scale(double scaleX, double scaleY, double scaleZ, ReferenceLocation reference_location, bool show_dynamics, IProgressReporter reporter)
        {
            Bounds bounds = null;
            foreach (Entity selected_entity in data_set.Selection)
            {
                if (bounds == null)
                {
                    bounds = new Bounds(selected_entity.Bounds);
                    continue;
                }
                else
                {
                    bounds = bounds.Combine(selected_entity.Bounds);
                }
            }
            if (bounds == null)
            {
                return;
            }            
            else
            {
                // Selection bounds X 10 to 20 and Y 0 to 4 give a Centre reference point of 15, 2.
                Bounds selected_bb = new Bounds(bounds);

                DynScale dyn_scale_dlg = null;

                // Remembers whether the camera was already frozen, so the unfreeze below undoes
                // only this method's own freeze.
                bool old_suspend = displayWindow.Art3D.m_CurrentView.FreezeCamera;
                if (show_dynamics)
                {
                    dyn_scale_dlg = new DynScale(this, selected_bb.XMin, selected_bb.YMin, 0, selected_bb.XMax, selected_bb.YMax, 0);

                    displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                    dyn_scale_dlg.ShowDialog();

                    // The factors are read right after the dialog closes, but they are used only
                    // if it closed with OK.
                    scaleX = dyn_scale_dlg.ScaleX;
                    scaleY = dyn_scale_dlg.ScaleY;
                    scaleZ = dyn_scale_dlg.ScaleZ;
                }

                if (show_dynamics && dyn_scale_dlg != null && dyn_scale_dlg.DialogResult == DialogResult.OK || !show_dynamics)
                {
                    DPoint3D refpoint;
                    if (dyn_scale_dlg != null)
                    {                        
                        refpoint = new DPoint3D(dyn_scale_dlg.SelectedRefPoint.X, dyn_scale_dlg.SelectedRefPoint.Y, dyn_scale_dlg.SelectedRefPoint.Z);
                    }
                    else
                    {
                        // Starts from the bounds centre, so a location matching none of the
                        // branches below still scales about the centre.
                        refpoint = refpoint = new DPoint3D(selected_bb.XMin + (selected_bb.XMax - selected_bb.XMin) / 2, selected_bb.YMin + (selected_bb.YMax - selected_bb.YMin) / 2, 0);
                        if (reference_location == ReferenceLocation.TopLeft)
                        {
                            refpoint = new DPoint3D(selected_bb.XMin, selected_bb.YMax, 0);
                        }
                        else if (reference_location == ReferenceLocation.TopCentre)
                        {
                            refpoint = new DPoint3D(selected_bb.XMin + (selected_bb.XMax - selected_bb.XMin) / 2, selected_bb.YMax, 0);
                        }
                        else if (reference_location == ReferenceLocation.TopRight)
                        {
                            refpoint = new DPoint3D(selected_bb.XMax, selected_bb.YMax, 0);
                        }
                        else if (reference_location == ReferenceLocation.MiddleLeft)
                        {
                            refpoint = new DPoint3D(selected_bb.XMin, selected_bb.YMin + (selected_bb.YMax - selected_bb.YMin) / 2, 0);
                        }
                        else if (reference_location == ReferenceLocation.Centre)
                        {
                            refpoint = new DPoint3D(selected_bb.XMin + (selected_bb.XMax - selected_bb.XMin) / 2, selected_bb.YMin + (selected_bb.YMax - selected_bb.YMin) / 2, 0);
                        }
                        else if (reference_location == ReferenceLocation.MiddleRight)
                        {
                            refpoint = new DPoint3D(selected_bb.XMax, selected_bb.YMin + (selected_bb.YMax - selected_bb.YMin) / 2, 0);
                        }
                        else if (reference_location == ReferenceLocation.BottomLeft)
                        {
                            refpoint = new DPoint3D(selected_bb.XMin, selected_bb.YMin, 0);
                        }
                        else if (reference_location == ReferenceLocation.BottomCentre)
                        {
                            refpoint = new DPoint3D(selected_bb.XMin + (selected_bb.XMax - selected_bb.XMin) / 2, selected_bb.YMin, 0);
                        }
                        else if (reference_location == ReferenceLocation.BottomRight)
                        {
                            refpoint = new DPoint3D(selected_bb.XMax, selected_bb.YMin, 0);
                        }
                    }

                    data_set.EnableMutipleUndo();                    

                    IList<Entity> driver_list = data_set.Selection;
                    // The reporter advances only without dynamics, counting one step per selected
                    // entity.
                    if (!show_dynamics && reporter != null)
                    {
                        reporter.SetProgressStyle(true);
                        reporter.SetProgress(0, driver_list.Count);
                    }
                    int progress_index = 0;
                    foreach (Entity element in driver_list)
                    {
                        if (!show_dynamics && reporter != null)
                        {
                            progress_index++;
                            reporter.SetProgressText(string.Concat("Processing shape ", progress_index.ToString(), " of ", driver_list.Count.ToString(), ":"));
                            reporter.IncrementProgress(1);
                        }
                        data_set.ScaleEntity(element, new DPoint3D(scaleX, scaleY, scaleZ), refpoint);
                        // Tells the parent after each entity, passing its entity ID.
                        Globals.ExecuteMdiParent(string.Format("SetOperationStatusUpdated entityid = {0}", element.EntityID));
                    }
                    data_set.DisableMutipleUndo();
                }

                if (show_dynamics && dyn_scale_dlg != null)
                {
                    dyn_scale_dlg.Dispose();
                }

                if (!old_suspend)
                {
                    displayWindow.Art3D.m_CurrentView.FreezeCamera = false;
                }

                // Asks the parent for a count refresh and redraws, which also runs after a
                // cancelled dialog.
                Globals.Execute.Invoke(Globals.MdiParent, new object[] { "refreshcount" });
                displayWindow.Art3D.UpdateDisplayTraditional();
                InputStack.Clear();
                InputStack.Add(string.Empty);
            }
        }
        #endregion

        #region extent routines

        /// <summary>
        /// Opens the scale dialog with identity factors as its starting values.
        /// </summary>
        private void ScaleButtonClicked(object sender, EventArgs e)
        {
            if (data_set != null && data_set.SelectedCount > 0)
            {
                Scale(1.0, 1.0, 1.0, ReferenceLocation.Centre, true);
            }
            else
            {
                ArtMessageBox.MessageBoxEx.Show("You must select drawable geometry before you can rotate.", "Scale", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Appends each incoming change record, creating the history list on first use.
        /// </summary>
        private void DisplayManagerDataChanged(object sender, DatabaseChangedEventArgs e)
        {
            if (this.changeHistory == null)
            {
                this.changeHistory = new List<ChangeRecord>();
            }
            this.changeHistory.Add(e.ChangeRecord);
        }        

        /// <summary>
        /// Duplicates the selection once beside itself: ArrayCopy with two columns, one row and the
        /// gap shifts a copy right by the selection width plus Globals.DefaultDuplicateGap, so a
        /// width of 20 with a gap of 5 moves it 25.
        /// </summary>
        private void Extents(bool onlyworksheet)
        {
            if (data_set.Selection.Count > 0)
            {
                // If multiple-step undo is active it is switched off before the copy.
                if (data_set.IsMultipleStepEnabled)
                {
                    data_set.DisableMutipleUndo();
                }
                if (onlyworksheet)
                {
                    Bounds selection_bounds = DataTools.Methods.GetBounds(data_set.Selection);
                    double mid_x = (selection_bounds.XMax + selection_bounds.XMin) / 2d;
                    double mid_y = (selection_bounds.YMax + selection_bounds.YMin) / 2d;
                    // The parent is asked whether the spot right of the selection is free:
                    // midpoint 15, width 20 and gap 5 give a target X of 40, checked at the
                    // selection's mid Y.
                    double target_x = mid_x + selection_bounds.Width + Globals.DefaultDuplicateGap;
                    bool position_free = (bool)_execute_other.Invoke(MdiParent, new object[] { string.Format("checkposition x = {0} y = {1}", target_x, mid_y) });
                    if (position_free)
                    {
                        displayWindow.Art3D.SuspendDisplayUpdate = true;
                        displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                        ArrayCopy(Globals.DefaultDuplicateGap, Globals.DefaultDuplicateGap, 0, 2, 1, true, false, false);
                        displayWindow.Art3D.SuspendDisplayUpdate = false;
                        displayWindow.Art3D.UpdateDisplay = true;
                        displayWindow.Art3D.m_CurrentView.FreezeCameraOffDelayed();
                        // The parent updates its selection afterwards unless the first selected
                        // entity is an open contour.
                        if (data_set.Selection.Count > 0 && !(data_set.Selection[0] is OpenContour))
                        {
                            _execute_other.Invoke(MdiParent, new object[] { "updateselection" });
                        }
                    }
                }
                else
                {
                    displayWindow.Art3D.SuspendDisplayUpdate = true;
                    displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                    ArrayCopy(Globals.DefaultDuplicateGap, Globals.DefaultDuplicateGap, 0, 2, 1, true, false, false);
                    displayWindow.Art3D.SuspendDisplayUpdate = false;
                    displayWindow.Art3D.UpdateDisplay = true;
                    displayWindow.Art3D.m_CurrentView.FreezeCameraOffDelayed();
                }
                if (data_set.IsMultipleStepEnabled)
                {
                    data_set.EnableMutipleUndo();
                }
            }
        }

        #endregion      

        #region "Ribbon Events"

        /// <summary>
        /// The three handlers with empty bodies are wired to ribbon page and panel events but take
        /// no action.
        /// </summary>
        private void RibbonPageActivated(object sender, EventArgs e)
        {
        }

        private void GroupSelectedItemSelected(object sender, EventArgs e)
        {
        }

        private void RibbonPanelItemActivated(object sender, QCompositeEventArgs e)
        {
        }

        /// <summary>
        /// Each ribbon item forwards to the same handler as its toolbar button, so both paths share
        /// one behaviour.
        /// </summary>
        private void extentsRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            ExtentsButtonClicked(sender, e);
        }

        private void scaleRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            ScaleButtonClicked(sender, e);
        }

        private void linearCopyRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            ArrayCopyButtonClicked(sender, e);
        }

        private void arrayCopyRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            ArrayCopyDialogButtonClicked(sender, e);
        }

        private void deleteRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            DeleteButtonClicked(sender, e);
        }

        private void scaleToFeedrateRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            ScaleToFeedrateButtonClicked(sender, e);
        }

        private void removeHierarchyRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            RemoveHierarchyButtonClicked(sender, e);
        }

        private void closedShapeCorrectRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            ClosedShapeCorrectButtonClicked(sender, e);
        }

        private void groupRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            GroupItemsButtonClicked(sender, e);
        }

        private void ungroupRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            UngroupItemsButtonClicked(sender, e);
        }

        private void negateBelowRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            NegateBelowButtonClicked(sender, e);
        }

        private void negateAboveRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            NegateAboveButtonClicked(sender, e);
        }

        private void joinEntitiesRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            JoinEntitiesButtonClicked(sender, e);
        }

        private void negateShapesRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            NegateShapesButtonClicked(sender, e);
        }

        private void rotateRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            RotationButtonClicked(sender, e);
        }

        /// <summary>
        /// The ribbon rotation items turn the selection 45 degrees about its midpoint without
        /// asking the parent first.
        /// </summary>
        private void rotateMinusRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            RotateSelected(-45.0);
        }

        private void rotatePlusRibbonItem_ItemActivated(object sender, QCompositeEventArgs e)
        {
            RotateSelected(45.0);
        }

        #endregion

        /// <summary>
        /// Validity is checked as a ReverseOpenContours operation, matching what JoinEntities does
        /// to the selection.
        /// </summary>
        private void JoinEntitiesButtonClicked(object sender, EventArgs e)
        {
            if (data_set.IsSelectionValidForOperation(EntityOperationType.ReverseOpenContours, true, "Join Entities"))
            {
                JoinEntities();
            }
        }
        /// <summary>
        /// Reverses the direction of each selected open contour within one undo bracket while
        /// redraws are held. The contours are listed first, so the reversal loop does not walk
        /// data_set.Selection while entities change.
        /// </summary>
        private void JoinEntities()
        {
            Entity entity_element;
            List<OpenContour> contours = new List<OpenContour>();            
            foreach (Entity element in data_set.Selection)
            {                
                entity_element = element;
                if (entity_element is OpenContour)
                {
                    contours.Add((OpenContour)entity_element);
                }
            }

            data_set.EnableMutipleUndo();
            displayWindow.Art3D.SuspendDisplayUpdate = true;
            foreach (OpenContour elem in contours)
            {
                data_set.Reverse(elem);
            }
            data_set.DisableMutipleUndo();
            displayWindow.Art3D.SuspendDisplayUpdate = false;
            displayWindow.Art3D.UpdateDisplay = true;
        }

        /// <summary>
        /// Wraps the grouping in its own undo bracket; the groupitems text command runs GroupItems
        /// without one.
        /// </summary>
        private void GroupItemsButtonClicked(object sender, EventArgs e)
        {
            if (data_set.IsSelectionValidForOperation(EntityOperationType.Group, true, "Group Items"))
            {
                data_set.EnableMutipleUndo();
                GroupItems();
                data_set.DisableMutipleUndo();
            }
        }
        /// <summary>
        /// Puts selected groups first and then individual entities into one list, groups them, and
        /// selects the new group.
        /// </summary>
        private void GroupItems()
        {            
            List<object> entity_groups = new List<object>();
            foreach (Group group in data_set.SelectedGroups)
            {
                entity_groups.Add(group);
            }
            foreach (Entity entity in data_set.SelectedIndividualEntities)
            {
                entity_groups.Add(entity);
            }
            Group new_group = data_set.Group(entity_groups);
            data_set.SelectItem(new_group);
        }

        /// <summary>
        /// Refreshes the layer list state only after the ungroup has run.
        /// </summary>
        private void UngroupItemsButtonClicked(object sender, EventArgs e)
        {
            if (data_set.IsSelectionValidForOperation(EntityOperationType.Ungroup, true, "Ungroup Items"))
            {
                UngroupItems();
                data_set.OnSelectionChangedForLayerListComboBox();
            }
        }
        /// <summary>
        /// Ungroups each selected group inside one undo bracket, then flags changed data for the
        /// display so the ungrouped entities are redrawn.
        /// </summary>
        private void UngroupItems()
        {            
            Group group_element;
            data_set.EnableMutipleUndo();
            foreach(Group group in data_set.SelectedGroups)
            {
                group_element = group;
                data_set.Ungroup(group_element);
            }
            data_set.DisableMutipleUndo();
            select_window.RefreshSelection();
            displayWindow.Art3D.DataSetDataChanged = true;
            displayWindow.Art3D.UpdateDisplay = true;
        }

        #region BoundaryOrBlankEvents
        /// <summary>
        /// Hands the click to the selection form's negate shapes handler rather than to
        /// NegateShapes here.
        /// </summary>
        private void NegateShapesButtonClicked(object sender, EventArgs e)
        {
            select_window.negateShapesToolStripMenuItem_Click(sender, e);
        }
        
        #endregion

        /// <summary>
        /// Refreshes the layer list state only when RemoveHierarchy went ahead.
        /// </summary>
        private void RemoveHierarchyButtonClicked(object sender, EventArgs e)
        {
            if (data_set.IsSelectionValidForOperation(EntityOperationType.RemoveHierarchy, true, "Remove Hierarchy"))
            {
                if (RemoveHierarchy())
                {
                    data_set.OnSelectionChangedForLayerListComboBox();
                }
            }
        }

        /// <summary>
        /// Detaches holes and open contours from each selected individual closed shape, then
        /// selects what was detached and reselects the groups that were selected. Returns false
        /// when the group prompt stops it and true otherwise.
        /// </summary>
        private bool RemoveHierarchy()
        {
            if (data_set.SelectedGroups.Count > 0)
            {
                if (data_set.SelectedIndividualEntities.Count > 0)
                {
                    if (ArtMessageBox.MessageBoxEx.Show("Remove hierarchy of groups and entities?" + Environment.NewLine + "Use No to only correct unselected entities.", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        return false;
                    }
                }
                else
                {
                    ArtMessageBox.MessageBoxEx.Show("Remove hierarchy of groups and entities?", "Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            // Groups are copied before the removals, so the group list does not depend on how the
            // removals change the selection.
            List<Group> selected_groups = new List<Group>(data_set.SelectedGroups);
            List<ClosedShape> list_of_holes = new List<ClosedShape>();
            foreach (Entity element in data_set.SelectedIndividualEntities)
            {
                if (element is ClosedShape)
                {
                    list_of_holes.Add((ClosedShape)element);
                }
            }
            data_set.EnableMutipleUndo();
            displayWindow.Art3D.SuspendDisplayUpdate = true;
            // Cleared on each run, so only this run's detached parts get selected.
            intContourIDs.Clear();  
            // The handler is attached only for these calls; it records the IDs each removal
            // reports.
            data_set.DataChanged += new EventHandler<ArtDataSet.DatabaseChangedEventArgs>(data_set_DataChanged1);
            foreach (ClosedShape hole in list_of_holes)
            {
                data_set.RemoveHierarchy(hole);
            }
            // A new delegate for the same method and instance compares equal, so this removes the
            // handler added above.
            data_set.DataChanged -= new EventHandler<ArtDataSet.DatabaseChangedEventArgs>(data_set_DataChanged1);
            foreach (int id in intContourIDs)
            {
                data_set.SelectItem(id);
            }
            foreach (Group group in selected_groups)
            {
                data_set.SelectItem(group);
            }
            data_set.DisableMutipleUndo();
            displayWindow.Art3D.SuspendDisplayUpdate = false;
            displayWindow.Art3D.UpdateDisplay = true;
            return true;
        }

        /// <summary>
        /// Accepts only forward RemoveHierarchy change records; any other change or an undo while
        /// it is attached throws InvalidOperationException back through data_set.RemoveHierarchy.
        /// It records the entity IDs of the previous holes and open contours.
        /// </summary>
        private void data_set_DataChanged1(object sender, DatabaseChangedEventArgs e)
        {
            if (e.ChangeRecord.Type != ChangeType.RemoveHierarchy || e.IsUndo)
            {
                throw new InvalidOperationException("An impropper database call was made on the event data_set_DataChanged1");
            }
            foreach (ClosedShape closedEntity in e.ChangeRecord.PreviousHoles)
            {
                intContourIDs.Add(closedEntity.EntityID);
            }
            foreach (OpenContour openGroup in e.ChangeRecord.PreviousOpenContours)
            {
                intContourIDs.Add(openGroup.EntityID);
            }
        }
    }
}
