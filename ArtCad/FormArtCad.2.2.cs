/*
 * Keeps the VeCAD engine's object-snap mode, the application settings and the snap toolbar buttons
 * and menu items in step, and routes menu clicks to the form's command methods. OnSnapDlg and
 * OnSnapClear write the mode into the engine, then copy each snap flag into Settings.Default and
 * into a toolbar button and its matching menu item. While they set Checked from code, they detach
 * the CheckedChanged handlers with RemoveSnapCheckedEvents and reattach them with
 * AddSnapCheckedEvents, so those assignments do not run the handlers. The fields snapModeSaved and
 * snapModeActive carry the snap mode between these methods. The other methods are thin wrappers
 * that pass a Commands value to Execute or call a VeCAD function, plus Click handlers that each
 * forward to one of them.
 */
namespace ArtCad
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using ArtCad.Drawing;

    using ArtCad.Properties;

    using CaldaRen;

    using ArtDataSet;

    using ArtDisplay;

    using ArtTouch;

    using DataTools;

    using SettingsData;

    public partial class FormArtCad : Form
    {
        /// <summary>
        /// Runs the snap settings command in the engine, then rebuilds all snap-related state from
        /// what the engine reports afterwards. The order matters. The saved mode goes into the
        /// engine first, the command runs, and only then are the mode and the on-flag read back.
        /// This way the toolbar, the menu and the settings follow the engine's state after the
        /// command, not what the form held before it.
        /// </summary>
        protected void OnSnapDlg()
        {
            // Pushing snapModeSaved rather than snapModeActive matters because snapModeActive is 0
            // when snapping is off. This gives the command the full set of flags chosen earlier
            // instead of an empty mode.
            VeCAD.SnapPutMode(this.snapModeSaved);
            this.Execute(Commands.SNAPDLG);
            // Whatever mode the engine holds after the command becomes the new saved mode. Every
            // flag test below reads this field, not the engine.
            this.snapModeSaved = VeCAD.SnapGetMode();
            // The on/off switch is read separately from the mode bits, so a mode with flags set
            // can still be inactive.
            Settings.Default.ObjectSnapOn = VeCAD.SnapGetOn();
            // All nine toolbar buttons and their nine menu items are enabled or disabled together
            // from this one on-flag. When snapping is off, the controls still get their Checked
            // state from the saved mode below but cannot be toggled.
            this.endPointToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
            this.midPointToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
            this.centreToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
            this.pointToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
            this.intersectionToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
            this.perpendicularToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
            this.tangentToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
            this.nearestToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
            this.gripToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
            this.toEndpointToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
            this.toMidpointToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
            this.toCentreToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
            this.toNodeToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
            this.toIntersectionToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
            this.toPerpendicularToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
            this.toTangentToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
            this.toNearestToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
            this.toGripToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
            // snapModeActive is the mode in effect: the saved flags when snapping is on, 0 when it
            // is off. For example, if the endpoint and midpoint flags are saved and snapping is
            // turned off, snapModeActive becomes 0 while snapModeSaved still holds both flags, so
            // neither flag is lost by switching snapping off.
            if (Settings.Default.ObjectSnapOn)
            {
                this.snapModeActive = this.snapModeSaved;
            }
            else
            {
                this.snapModeActive = 0;
            }

            // Handlers are detached before Checked is assigned. Otherwise each assignment that
            // changes a control's state would raise CheckedChanged and run the per-flag handler as
            // if the user had clicked it. Because a button and its menu item share one handler,
            // that handler could run twice for one flag.
            this.RemoveSnapCheckedEvents();
            // Each flag follows the same pattern: test its bit in snapModeSaved, store the result
            // in the matching setting, then copy that setting to the button and the menu item. For
            // example, a mode holding only the endpoint and tangent bits sets ObjectSnapEndpoint
            // and ObjectSnapTangent to true and the other seven settings to false.
            Settings.Default.ObjectSnapEndpoint = (this.snapModeSaved & SnapMode.SNAP_ENDPOINT) != 0;
            this.endPointToolStripButton.Checked = Settings.Default.ObjectSnapEndpoint;
            this.toEndpointToolStripMenuItem.Checked = Settings.Default.ObjectSnapEndpoint;

            Settings.Default.ObjectSnapMidpoint = (this.snapModeSaved & SnapMode.SNAP_MIDPOINT) != 0;
            this.midPointToolStripButton.Checked = Settings.Default.ObjectSnapMidpoint;
            this.toMidpointToolStripMenuItem.Checked = Settings.Default.ObjectSnapMidpoint;

            Settings.Default.ObjectSnapCentre = (this.snapModeSaved & SnapMode.SNAP_CENTRE) != 0;
            this.centreToolStripButton.Checked = Settings.Default.ObjectSnapCentre;
            this.toCentreToolStripMenuItem.Checked = Settings.Default.ObjectSnapCentre;

            // The grip flag is tested fourth here but comes last in the enable list above. The
            // order between flags has no effect, because each test and each assignment is
            // independent.
            Settings.Default.ObjectSnapGrip = (this.snapModeSaved & SnapMode.SNAP_GRIP) != 0;
            this.gripToolStripButton.Checked = Settings.Default.ObjectSnapGrip;
            this.toGripToolStripMenuItem.Checked = Settings.Default.ObjectSnapGrip;

            Settings.Default.ObjectSnapIntersection = (this.snapModeSaved & SnapMode.SNAP_INTER) != 0;
            this.intersectionToolStripButton.Checked = Settings.Default.ObjectSnapIntersection;
            this.toIntersectionToolStripMenuItem.Checked = Settings.Default.ObjectSnapIntersection;

            Settings.Default.ObjectSnapNearest = (this.snapModeSaved & SnapMode.SNAP_NEAR) != 0;
            this.nearestToolStripButton.Checked = Settings.Default.ObjectSnapNearest;
            this.toNearestToolStripMenuItem.Checked = Settings.Default.ObjectSnapNearest;

            // The node setting and the node menu item are driven by the SNAP_POINT bit and paired
            // with pointToolStripButton.
            Settings.Default.ObjectSnapNode = (this.snapModeSaved & SnapMode.SNAP_POINT) != 0;
            this.pointToolStripButton.Checked = Settings.Default.ObjectSnapNode;
            this.toNodeToolStripMenuItem.Checked = Settings.Default.ObjectSnapNode;

            Settings.Default.ObjectSnapPerpendicular = (this.snapModeSaved & SnapMode.SNAP_PERPEND) != 0;
            this.perpendicularToolStripButton.Checked = Settings.Default.ObjectSnapPerpendicular;
            this.toPerpendicularToolStripMenuItem.Checked = Settings.Default.ObjectSnapPerpendicular;

            Settings.Default.ObjectSnapTangent = (this.snapModeSaved & SnapMode.SNAP_TANGENT) != 0;
            this.tangentToolStripButton.Checked = Settings.Default.ObjectSnapTangent;
            this.toTangentToolStripMenuItem.Checked = Settings.Default.ObjectSnapTangent;

            // Reattaching here restores one subscription per control, matching the single removal
            // above.
            this.AddSnapCheckedEvents();
        }

        /// <summary>
        /// Subscribes the CheckedChanged handler for each snap flag on both its toolbar button and
        /// its menu item, so the two controls for one flag share one handler. Calls must alternate
        /// with RemoveSnapCheckedEvents. Calling this twice in a row subscribes each handler twice,
        /// and it would then run twice for each change.
        /// </summary>
        private void AddSnapCheckedEvents()
        {
            this.endPointToolStripButton.CheckedChanged += this.endPointToolStripButton_CheckedChanged;
            this.midPointToolStripButton.CheckedChanged += this.midPointToolStripButton_CheckedChanged;
            this.centreToolStripButton.CheckedChanged += this.centreToolStripButton_CheckedChanged;
            this.pointToolStripButton.CheckedChanged += this.pointToolStripButton_CheckedChanged;
            this.intersectionToolStripButton.CheckedChanged += this.intersectionToolStripButton_CheckedChanged;
            this.perpendicularToolStripButton.CheckedChanged += this.perpendicularToolStripButton_CheckedChanged;
            this.tangentToolStripButton.CheckedChanged += this.tangentToolStripButton_CheckedChanged;
            this.nearestToolStripButton.CheckedChanged += this.nearestToolStripButton_CheckedChanged;
            this.gripToolStripButton.CheckedChanged += this.gripToolStripButton_CheckedChanged;
            // The menu items reuse the toolbar buttons' handlers by flag. The node item is wired
            // to pointToolStripButton_CheckedChanged, matching the SNAP_POINT pairing in
            // OnSnapDlg.
            this.toEndpointToolStripMenuItem.CheckedChanged += this.endPointToolStripButton_CheckedChanged;
            this.toMidpointToolStripMenuItem.CheckedChanged += this.midPointToolStripButton_CheckedChanged;
            this.toCentreToolStripMenuItem.CheckedChanged += this.centreToolStripButton_CheckedChanged;
            this.toNodeToolStripMenuItem.CheckedChanged += this.pointToolStripButton_CheckedChanged;
            this.toIntersectionToolStripMenuItem.CheckedChanged += this.intersectionToolStripButton_CheckedChanged;
            this.toPerpendicularToolStripMenuItem.CheckedChanged += this.perpendicularToolStripButton_CheckedChanged;
            this.toTangentToolStripMenuItem.CheckedChanged += this.tangentToolStripButton_CheckedChanged;
            this.toNearestToolStripMenuItem.CheckedChanged += this.nearestToolStripButton_CheckedChanged;
            this.toGripToolStripMenuItem.CheckedChanged += this.gripToolStripButton_CheckedChanged;
        }

        /// <summary>
        /// Undoes AddSnapCheckedEvents one handler at a time. In .NET, removing a delegate that is
        /// not subscribed does nothing, so an extra call has no effect. However, every call here
        /// must be followed by AddSnapCheckedEvents, or the snap controls stop running their
        /// handlers when toggled.
        /// </summary>
        private void RemoveSnapCheckedEvents()
        {
            this.endPointToolStripButton.CheckedChanged -= this.endPointToolStripButton_CheckedChanged;
            this.midPointToolStripButton.CheckedChanged -= this.midPointToolStripButton_CheckedChanged;
            this.centreToolStripButton.CheckedChanged -= this.centreToolStripButton_CheckedChanged;
            this.pointToolStripButton.CheckedChanged -= this.pointToolStripButton_CheckedChanged;
            this.intersectionToolStripButton.CheckedChanged -= this.intersectionToolStripButton_CheckedChanged;
            this.perpendicularToolStripButton.CheckedChanged -= this.perpendicularToolStripButton_CheckedChanged;
            this.tangentToolStripButton.CheckedChanged -= this.tangentToolStripButton_CheckedChanged;
            this.nearestToolStripButton.CheckedChanged -= this.nearestToolStripButton_CheckedChanged;
            this.gripToolStripButton.CheckedChanged -= this.gripToolStripButton_CheckedChanged;
            this.toEndpointToolStripMenuItem.CheckedChanged -= this.endPointToolStripButton_CheckedChanged;
            this.toMidpointToolStripMenuItem.CheckedChanged -= this.midPointToolStripButton_CheckedChanged;
            this.toCentreToolStripMenuItem.CheckedChanged -= this.centreToolStripButton_CheckedChanged;
            this.toNodeToolStripMenuItem.CheckedChanged -= this.pointToolStripButton_CheckedChanged;
            this.toIntersectionToolStripMenuItem.CheckedChanged -= this.intersectionToolStripButton_CheckedChanged;
            this.toPerpendicularToolStripMenuItem.CheckedChanged -= this.perpendicularToolStripButton_CheckedChanged;
            this.toTangentToolStripMenuItem.CheckedChanged -= this.tangentToolStripButton_CheckedChanged;
            this.toNearestToolStripMenuItem.CheckedChanged -= this.nearestToolStripButton_CheckedChanged;
            this.toGripToolStripMenuItem.CheckedChanged -= this.gripToolStripButton_CheckedChanged;
        }

        /// <summary>
        /// Clears every snap flag. The saved mode becomes 0 and is written to the engine, then all
        /// eighteen snap controls are unchecked with their handlers detached. This method does not
        /// change snapModeActive, the on-flag, the Enabled state or the ObjectSnap settings;
        /// OnSnapDlg rebuilds those from the engine.
        /// </summary>
        protected void OnSnapClear()
        {
            this.snapModeSaved = 0;
            // The engine is updated before the controls, so the mode is already empty in the
            // engine while the checkboxes are being cleared.
            VeCAD.SnapPutMode(this.snapModeSaved);
            // Without detaching, each uncheck that changes a control's state would raise
            // CheckedChanged and run the shared per-flag handler, once for the button and once for
            // its menu item.
            this.RemoveSnapCheckedEvents();
            this.endPointToolStripButton.Checked = false;
            this.midPointToolStripButton.Checked = false;
            this.centreToolStripButton.Checked = false;
            this.pointToolStripButton.Checked = false;
            this.intersectionToolStripButton.Checked = false;
            this.perpendicularToolStripButton.Checked = false;
            this.tangentToolStripButton.Checked = false;
            this.nearestToolStripButton.Checked = false;
            this.gripToolStripButton.Checked = false;
            this.toEndpointToolStripMenuItem.Checked = false;
            this.toMidpointToolStripMenuItem.Checked = false;
            this.toCentreToolStripMenuItem.Checked = false;
            this.toNodeToolStripMenuItem.Checked = false;
            this.toIntersectionToolStripMenuItem.Checked = false;
            this.toPerpendicularToolStripMenuItem.Checked = false;
            this.toTangentToolStripMenuItem.Checked = false;
            this.toNearestToolStripMenuItem.Checked = false;
            this.toGripToolStripMenuItem.Checked = false;
            this.AddSnapCheckedEvents();
        }

        /// <summary>
        /// Each OnSnap method below passes one object-snap command constant to Execute. How that
        /// command changes the mode is decided by the command, and none of these methods updates
        /// snapModeSaved or the checked state of the controls.
        /// </summary>
        protected void OnSnapEndpoint()
        {
            this.Execute(Commands.SNAP_ENDPOINT);
        }

        protected void OnSnapGrip()
        {
            this.Execute(Commands.SNAP_GRIP);
        }

        protected void OnSnapInter()
        {
            this.Execute(Commands.SNAP_INTER);
        }

        protected void OnSnapMidpoint()
        {
            this.Execute(Commands.SNAP_MIDPOINT);
        }

        protected void OnSnapNear()
        {
            this.Execute(Commands.SNAP_NEAR);
        }

        protected void OnSnapPerpend()
        {
            this.Execute(Commands.SNAP_PERPEND);
        }

        protected void OnSnapTangent()
        {
            this.Execute(Commands.SNAP_TANGENT);
        }

        protected void OnSnapCenter()
        {
            this.Execute(Commands.SNAP_CENTRE);
        }

        protected void OnSnapPoint()
        {
            this.Execute(Commands.SNAP_POINT);
        }

        /// <summary>
        /// Grid and polar tracking settings are also run as commands through Execute rather than
        /// through direct VeCAD calls.
        /// </summary>
        protected void OnToolGrid()
        {
            this.Execute(Commands.TOOLGRID);
        }

        protected void OnToolPolar()
        {
            this.Execute(Commands.TOOLPOLAR);
        }

        /// <summary>
        /// Each dimension method starts one dimensioning command through Execute. None takes
        /// parameters or touches form state, so adding another dimension type follows the same
        /// one-line pattern.
        /// </summary>
        protected void OnDimLinear()
        {
            this.Execute(Commands.DIM_LINEAR);
        }

        protected void OnDimAligned()
        {
            this.Execute(Commands.DIM_ALIGNED);
        }

        protected void OnDimOrdinate()
        {
            this.Execute(Commands.DIM_ORDINATE);
        }

        protected void OnDimRadius()
        {
            this.Execute(Commands.DIM_RADIUS);
        }

        protected void OnDimDiam()
        {
            this.Execute(Commands.DIM_DIAM);
        }

        protected void OnDimAngular()
        {
            this.Execute(Commands.DIM_ANGULAR);
        }

        protected void OnDimLeader()
        {
            this.Execute(Commands.DIM_LEADER);
        }

        protected void OnDimCmark()
        {
            this.Execute(Commands.DIM_CMARK);
        }

        /// <summary>
        /// Toggles the magnifier. MagGetShow reports whether it is shown, and the opposite is
        /// written back as an int. For example, if the magnifier is shown, flag becomes 0 and the
        /// magnifier is hidden; if it is hidden, flag becomes 1. OnRedraw follows so the view
        /// reflects the change at once.
        /// </summary>
        public void OnViewMag()
        {
            int flag;

            flag = (VeCAD.MagGetShow()) ? 0 : 1;
            VeCAD.MagPutShow(flag);
            this.OnRedraw();
        }

        /// <summary>
        /// Creates the navigator by passing this form's window handle, the stored navX, navY,
        /// navWidth and navHeight for its position and size, and the AP_HIDE placement mask.
        /// </summary>
        protected void OnViewAview()
        {
            VeCAD.NavCreate(this.Handle.ToInt32(), this.navX, this.navY, this.navWidth, this.navHeight, AviewPlacementMask.AP_HIDE);
        }

        /// <summary>
        /// The font conversion tools, the font list and the plug-in dialog call VeCAD functions
        /// directly instead of going through Execute.
        /// </summary>
        protected void OnToolTtf2vcf()
        {
            VeCAD.TTF2VCF();
        }

        protected void OnToolShx2vcf()
        {
            VeCAD.SHX2VCF();
        }

        protected void OnToolFontlist()
        {
            VeCAD.FontsList();
        }

        protected void OnToolPlugins()
        {
            VeCAD.PlugInsDlg();
        }

        /// <summary>
        /// Help runs as an engine command through Execute, like the drawing commands.
        /// </summary>
        public void OnHelp()
        {
            this.Execute(Commands.HELP);
        }

        #region Control Events

        /// <summary>
        /// Each Click handler in this region forwards to one command method and adds no logic of
        /// its own. Several menu entries share a target, so changing a target method changes every
        /// entry that calls it.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFileSave();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFileSaveAs();
        }

        /// <summary>
        /// Close goes through the standard Windows Forms closing sequence, which raises
        /// FormClosing, where the close can be cancelled.
        /// </summary>
        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void printerSetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFilePrintsetup();
        }

        private void printerPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFilePrintpreview();
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFilePrint();
        }

        /// <summary>
        /// Collects every database change reported by the event. The list is created on first use,
        /// so it stays null until a change arrives. Records are appended in arrival order and
        /// duplicates are kept. For example, after three events the list holds three records,
        /// oldest first.
        /// </summary>
        private void SaveChangeRecords(object sender, DatabaseChangedEventArgs e)
        {
            // Because of this lazy creation, code that reads changeRecords must allow for null
            // when no change has been reported yet.
            if (this.changeRecords == null)
            {
                this.changeRecords = new List<ChangeRecord>();
            }

            this.changeRecords.Add(e.ChangeRecord);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditUndo();
        }

        private void redoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditRedo();
        }

        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditCut();
        }

        /// <summary>
        /// The plain Copy item goes to OnEditCbCopy, while Copy Object further down goes to
        /// OnEditCopy. The two targets are different methods and are wired separately.
        /// </summary>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditCbCopy();
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditPaste();
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditProp();
        }

        private void attributesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditAttrib();
        }

        private void copyObjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditCopy();
        }

        private void eraseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditErase();
        }

        private void moveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditMove();
        }

        private void rotateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditRotate();
        }

        private void scaleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditScale();
        }

        private void mirrorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditMirror();
        }

        private void explodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditExplode();
        }

        private void joinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditJoin();
        }

        private void trimToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditTrim();
        }

        /// <summary>
        /// The item named extent calls OnEditExtend.
        /// </summary>
        private void extentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditExtend();
        }

        private void filletToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnEditFillet();
        }

        private void zoomRealtimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnZoomRtime();
        }

        private void zoomPreviousToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnZoomPrev();
        }

        private void zoomWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnZoomWindow();
        }

        private void zoomExtentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnZoomExt();
        }

        private void zoomInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnZoomIn();
        }

        private void zoomOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnZoomOut();
        }

        private void zoomSelectedObjectsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnZoomSel();
        }

        private void panRealtimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnPanRtime();
        }

        private void panPointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnPanPoint();
        }

        /// <summary>
        /// Each view-direction item calls one On3d method. The four isometric items map SW, SE, NW
        /// and NE to On3dSw, On3dSe, On3dNw and On3dNe in the same order as their names.
        /// </summary>
        private void topPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.On3dTop();
        }

        private void bottomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.On3dBottom();
        }

        private void leftToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.On3dLeft();
        }

        private void rightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.On3dRight();
        }

        private void frontToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.On3dFront();
        }

        private void backToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.On3dBack();
        }

        private void sWIsometricToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.On3dSw();
        }

        private void sEIsometricToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.On3dSe();
        }

        private void nWIsometricToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.On3dNw();
        }

        private void nEIsometricToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.On3dNe();
        }

        private void viewpointPresetsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.On3dVpoint();
        }

        private void onlyCurrentLayerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnViewOnlycurlayer();
        }

        /// <summary>
        /// Goes through OnViewMag, so each click flips the magnifier state rather than setting it
        /// to a fixed value.
        /// </summary>
        private void magnifierToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnViewMag();
        }

        private void navigatoraerialViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnViewAview();
        }

        private void selectPageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnViewPage();
        }

        private void layersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFmtLayer();
        }

        private void layersOrderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnLayersOrder();
        }

        private void colorsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFmtColor();
        }

        private void lineTypesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFmtLinetype();
        }

        private void lineWeightsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFmtLineweight();
        }

        private void textStylesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFmtTextstyle();
        }

        private void dimensionStylesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFmtDimstyle();
        }

        private void pointStylesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFmtPntstyle();
        }

        private void multilineStylesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFmtMlinestyle();
        }

        /// <summary>
        /// The Blocks item calls OnViewBlock, while Create Block and Insert Block further down call
        /// OnCreateBlock and OnInsBlock.
        /// </summary>
        private void blocksToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnViewBlock();
        }

        private void attributeManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFmtAttman();
        }

        /// <summary>
        /// The Xref and image manager entries here and in the insert menu call the same two
        /// methods.
        /// </summary>
        private void xrefManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnInsXrefManager();
        }

        private void imageManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnInsImageManager();
        }

        private void pagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFmtPage();
        }

        private void lineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawLine();
        }

        private void rayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawRay();
        }

        private void constructionLineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawXline();
        }

        private void multilineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawMline();
        }

        private void polylineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawPolyline();
        }

        private void polygonToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawPolygon();
        }

        private void rectangleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawRect();
        }

        private void arc3PointsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawArc3p();
        }

        /// <summary>
        /// Each arc item maps to the OnDrawArc method whose suffix uses the initials of its name,
        /// for example start-center-end to OnDrawArcSce and center-start-angle to OnDrawArcCsa.
        /// </summary>
        private void startCenterEndToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawArcSce();
        }

        private void startCenterAngleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawArcSca();
        }

        private void startCenterLengthToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawArcScl();
        }

        private void startEndAngleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawArcSea();
        }

        private void startEndDirectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawArcSed();
        }

        private void startEndRadiusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawArcSer();
        }

        private void centerStartEndToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawArcCse();
        }

        private void centerStartAngleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawArcCsa();
        }

        private void centerStartLengthToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawArcCsl();
        }

        private void continueToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawArcContinue();
        }

        private void centreRadiusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawCircCr();
        }

        private void centreDiameterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawCircCd();
        }

        /// <summary>
        /// The two items with similar generated names differ: the first calls OnDrawCirc2p and the
        /// second calls OnDrawCirc3p, so check the numeric suffix when rewiring them.
        /// </summary>
        private void pointsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.OnDrawCirc2p();
        }

        private void pointsToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            this.OnDrawCirc3p();
        }

        private void splineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawSpline();
        }

        private void ellipseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawEllipse();
        }

        private void pointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawPointSingle();
        }

        private void multilineTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawMtext();
        }

        private void singleLineTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawText();
        }

        private void windowsTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawWintext();
        }

        private void hatchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDrawHatch();
        }

        private void createBlockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnCreateBlock();
        }

        private void insertBlockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnInsBlock();
        }

        private void defineAttributesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnInsAttdef();
        }

        private void linearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDimLinear();
        }

        private void alignedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDimAligned();
        }

        private void ordinateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDimOrdinate();
        }

        private void radiusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDimRadius();
        }

        private void diameterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDimDiam();
        }

        private void angularToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDimAngular();
        }

        private void leaderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDimLeader();
        }

        private void centreMarkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnDimCmark();
        }

        /// <summary>
        /// Calls OnFmtDimstyle, the same method as dimensionStylesToolStripMenuItem.
        /// </summary>
        private void stylesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnFmtDimstyle();
        }

        /// <summary>
        /// Calls OnInsBlock, the same method as insertBlockToolStripMenuItem.
        /// </summary>
        private void blockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnInsBlock();
        }

        private void externalReferenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnInsXref();
        }

        private void rasterImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnInsImage();
        }

        private void arcViewShapefileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolInsertAvshp();
        }

        private void xrefManagerInsertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnInsXrefManager();
        }

        private void imageManagerInsertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnInsImageManager();
        }

        private void byIdentifierToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSelectByhandler();
        }

        private void byUserDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSelectBykey();
        }

        private void byTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSelectBytext();
        }

        private void byPointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSelectBypoint();
        }

        private void byRectangleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSelectByrect();
        }

        private void byPolygonToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSelectBypolygon();
        }

        private void byPolylineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSelectBypolyline();
        }

        private void byDistanceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSelectBydist();
        }

        private void currentLayerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSelectBylayer();
        }

        private void distanceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolsDistance();
        }

        private void distanceAlongPolylineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolDistalong();
        }

        private void areaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolsArea();
        }

        private void areaByInnerPointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolAreaip();
        }

        private void calibrateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolCalibrate();
        }

        private void gridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolGrid();
        }

        private void polarTrackingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolPolar();
        }

        /// <summary>
        /// Goes through OnSnapDlg, which also rebuilds the Enabled and Checked state of every snap
        /// control from the engine.
        /// </summary>
        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSnapDlg();
        }

        /// <summary>
        /// Goes through OnSnapClear, which unchecks the snap controls without running their
        /// CheckedChanged handlers.
        /// </summary>
        private void clearAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSnapClear();
        }

        /// <summary>
        /// This menu item is also wired through CheckedChanged in AddSnapCheckedEvents. If a click
        /// also changes its Checked state, both this handler and the shared flag handler run.
        /// </summary>
        private void toEndpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSnapEndpoint();
        }

        private void toMidpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void toCentreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSnapCenter();
        }

        private void toNodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void toIntersectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSnapInter();
        }

        private void toPerpendicularToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void toTangentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSnapTangent();
        }

        private void toNearestToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void toGripToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnSnapGrip();
        }

        private void convertTTFToVCFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolTtf2vcf();
        }

        private void convertSHXToVCFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolShx2vcf();
        }

        private void installedArtCADFontsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolFontlist();
        }

        /// <summary>
        /// The item with the short generated name calls OnToolDwginfo.
        /// </summary>
        private void draToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolDwginfo();
        }

        private void makeRasterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolRasterize();
        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolsOptions();
        }

        private void plugInsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnToolPlugins();
        }

        private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnHelp();
        }

        /// <summary>
        /// Shows or hides the drawing toolbar to follow the menu item's checked state. The handler
        /// runs on any change, so checking the item from code has the same effect as a user click.
        /// </summary>
        private void drawtbToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            this.drawToolStrip.Visible = this.drawtbToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Clears ModifyShapes before anything else, so the flag is already false when the template
        /// file loads and when the form is shown or activated.
        /// </summary>
        private void createShapesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ModifyShapes = false;
            // The path is resolved by Globals.GetFullPath. FileOpen runs before the visibility
            // check, so the file is loaded whether the form then opens modally or is only
            // activated.
            VeCAD.FileOpen(Globals.GetFullPath("ArtCAD.vec"));
            // When the form is not yet visible, ShowDialog blocks until this form closes, so the
            // caller resumes only after template editing ends.
            if (!this.Visible)
            {
                this.ShowDialog();  // modal
            }
            else
            {
                // If the form is already on screen, it is only brought to the front; no second
                // modal loop starts.
                this.Activate();
            }
        }

        #endregion
    }
}
