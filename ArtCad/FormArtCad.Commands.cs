/*
 * Connects the ArtCad form to its VeCAD drawing control and to the host MDI window. On load,
 * ReadArtCadSettings pushes stored settings into the control and into the snap toolbar and menu.
 * Host methods are then found by reflection, and combo boxes and a command window are built inside
 * toolstrips. SaveArtCadSettings later reads the same state back, persists it, saves the profile
 * and writes ArtCAD.vec. Snap state is kept as two masks: snapModeSaved holds the chosen modes,
 * and snapModeActive is what the control gets, which is 0 while snapping is off; F3 switches
 * between them. A string Execute parses commands using the shared @params list and activeFunction,
 * while many small wrappers forward CadApi command constants.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using DataTools;

namespace ArtCad {
	public partial class FormArtCad: Form { 

		#region Functions

    /// <summary>
    /// Looks up five public instance methods by name and keeps the MethodInfo values in fields, so
    /// other code can call the host without a compile-time reference to its type. GetMethod yields
    /// null for a name the host type lacks, and that field then stays null.
    /// </summary>
    private void GetRefsToExternalFunctions() {
      // Methods are searched on the run-time type of the host object, so any host class with these
      // public names is accepted.
      Type t = SettingsData.Globals.MdiParent.GetType();

      _ShowCommandInfo = t.GetMethod("ShowCommandInfo", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.Public);
      _Execute = t.GetMethod("Execute", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.Public);
      _GetModuleFunction = t.GetMethod("GetModuleFunction", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.Public);

      _GetModuleWindow = t.GetMethod("GetModuleWindow", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.Public);
      _ActivateModule = t.GetMethod("ActivateModule", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.Public);

      // The display window is fetched only while displayWindow is still null; a window already
      // held is kept. The host must expose GetModuleWindow, and what it returns for "VIEW" must be
      // an ArtDisplay.FormDisplay or null, otherwise the Invoke or the cast throws.
      if (displayWindow == null) {
        object[] args = { "VIEW" };
        displayWindow = (ArtDisplay.FormDisplay)_GetModuleWindow.Invoke((object)SettingsData.Globals.MdiParent, args);
      }
    }


    #endregion Functions

    #region Event Handlers

    /// <summary>
    /// Settings are read first, so the window state, snap, grid and polar values are already in the
    /// VeCAD control before the host lookups run and before the combo boxes and command window are
    /// created.
    /// </summary>
    private void FormArtCad_Load(object sender, EventArgs e) {
      forceClose = false;

      ReadArtCadSettings();

      GetRefsToExternalFunctions();

      // Each combo box is created by the VeCAD control as a child of the native handle of an
      // OwnerToolStripLabel. It is placed at that label's origin with the label's height and a
      // fixed width, and each box gets its own ID from 101 to 105. The handle is passed as an int
      // because CboxCreate takes one.
      comboLayers = VeCAD.CboxCreate(controlResourceID: 101,
                                                 parentHandle: ((OwnerToolStripLabel)objectPropertiesToolStrip.Items["layersLabel"]).Handle.ToInt32(),
                                                 xPos: 0,
                                                 yPos: 0,
                                                 width: 210,
                                                 height: layersLabel.Height,
                                                 items: 330);


      comboColours = VeCAD.CboxCreate(controlResourceID: 102,
                                                 parentHandle: ((OwnerToolStripLabel)objectPropertiesToolStrip.Items["coloursLabel"]).Handle.ToInt32(),
                                                 xPos: 0,
                                                 yPos: 0,
                                                 width: 100,
                                                 height: coloursLabel.Height,
                                                 items: 330);


      // Line-type box: ID 103 and 180 wide, hosted in the linetypesLabel item of
      // objectPropertiesToolStrip.
      comboLineType = VeCAD.CboxCreate(controlResourceID: 103,
                                                 parentHandle: ((OwnerToolStripLabel)objectPropertiesToolStrip.Items["linetypesLabel"]).Handle.ToInt32(),
                                                 xPos: 0,
                                                 yPos: 0,
                                                 width: 180,
                                                 height: linetypesLabel.Height,
                                                 items: 330);


      // Line-weight box: ID 104 and 110 wide, in the lineweightsLabel item.
      comboLineWeight = VeCAD.CboxCreate(controlResourceID: 104,
                                                 parentHandle: ((OwnerToolStripLabel)objectPropertiesToolStrip.Items["lineweightsLabel"]).Handle.ToInt32(),
                                                 xPos: 0,
                                                 yPos: 0,
                                                 width: 110,
                                                 height: lineweightsLabel.Height,
                                                 items: 330);


      // This is the only box hosted in dimensionToolStrip; the other four sit in
      // objectPropertiesToolStrip.
      comboDimensionStyles = VeCAD.CboxCreate(controlResourceID: 105,
                                                 parentHandle: ((OwnerToolStripLabel)dimensionToolStrip.Items["dimensionStylesLabel"]).Handle.ToInt32(),
                                                 xPos: 0,
                                                 yPos: 0,
                                                 width: 150,
                                                 height: dimensionStylesLabel.Height,
                                                 items: 330);

      VeCAD.Update();

      // The command window is sized to commandToolStrip's width and height as they are at load; it
      // is given these once here.
      VeCAD.CWCreate(commandToolStrip.Handle.ToInt32(), 0, 0, commandToolStrip.Width, commandToolStrip.Height);

      // The caption shows the control's short file name for whatever drawing it holds after load.
      OnSetCaptionText(VeCAD.GetShortFileName());

      // The drawing control's scroll bars are hidden through a Win32 wrapper, given the control's
      // handle.
      CaldaRen.Win32.ShowScrollBar(VeCAD.Handle, 3, false);

      // Focus goes to the drawing control last, so keyboard input, including the F3 handled in
      // VeCAD_KeyDownEvent, reaches it at once.
      VeCAD.WndSetFocus();
    }


    /// <summary>
    /// Handles only F3; other keys are left alone. Example: snapping is on, all items are enabled
    /// and snapModeSaved = endpoint|midpoint. F3 disables all items, calls SnapPutOn(0) and gives
    /// the control mode 0. A second F3 enables them, calls SnapPutOn(1) and restores
    /// endpoint|midpoint from snapModeSaved.
    /// </summary>
    private void VeCAD_KeyDownEvent(object sender, AxVECAD_OCXLib._DVecadEvents_KeyDownEvent e) {
      //This is to support key stroke object snaps (this is why I chose F3 - as followed by autocad) 
      if (e.virtKey == (int)System.Windows.Forms.Keys.F3) {//F3 changes object snapping on and off
        // The endpoint button's Enabled state is taken as the state of all eighteen items, so they
        // must stay in step. Of the items only Enabled changes here; Checked, and so the chosen
        // modes, stay as they were, and the control's snapping follows.
        bool LToolChecked = !endPointToolStripButton.Enabled;
        endPointToolStripButton.Enabled = LToolChecked;
        midPointToolStripButton.Enabled = LToolChecked;
        centreToolStripButton.Enabled = LToolChecked;
        pointToolStripButton.Enabled = LToolChecked;
        intersectionToolStripButton.Enabled = LToolChecked;
        perpendicularToolStripButton.Enabled = LToolChecked;
        tangentToolStripButton.Enabled = LToolChecked;
        nearestToolStripButton.Enabled = LToolChecked;
        gripToolStripButton.Enabled = LToolChecked;

        toEndpointToolStripMenuItem.Enabled = LToolChecked;
        toMidpointToolStripMenuItem.Enabled = LToolChecked;
        toCentreToolStripMenuItem.Enabled = LToolChecked;
        toNodeToolStripMenuItem.Enabled = LToolChecked;
        toIntersectionToolStripMenuItem.Enabled = LToolChecked;
        toPerpendicularToolStripMenuItem.Enabled = LToolChecked;
        toTangentToolStripMenuItem.Enabled = LToolChecked;
        toNearestToolStripMenuItem.Enabled = LToolChecked;
        toGripToolStripMenuItem.Enabled = LToolChecked;

        VeCAD.SnapPutOn(LToolChecked ? 1 : 0);
        // snapModeSaved is not changed here, so switching off keeps the chosen modes; only
        // snapModeActive, the value handed to the control, drops to 0.
        snapModeActive = LToolChecked ? snapModeSaved : 0;
        VeCAD.SnapPutMode(snapModeActive);

        // Gives keyboard focus back to the control so the next F3 also arrives here.
        VeCAD.WndSetFocus();
      }
    }

    /// <summary>
    /// Menu handlers only forward to the wrappers below, which hold the caption and recent-list
    /// updates.
    /// </summary>
    private void openToolStripMenuItem_Click(object sender, EventArgs e) {
      OnOpen();
    }

    private void newToolStripMenuItem_Click(object sender, EventArgs e) {
      OnFileNew();
    }

    private void recentToolStripMenuItem_Click(object sender, EventArgs e) {
      OnOpenRecent();
    }

    /// <summary>
    /// The standard toolbar's visibility follows the menu item's Checked state on every change, in
    /// both directions.
    /// </summary>
    private void standardToolStripMenuItem_CheckedChanged(object sender, EventArgs e) {
      standardToolStrip.Visible = standardToolStripMenuItem.Checked;
    }
    #endregion

    #region ArtCAD Settings

    /// <summary>
    /// Pushes persisted user settings into the form and the VeCAD control. It runs from
    /// FormArtCad_Load. SaveArtCadSettings is its mirror and writes the same settings back, so a
    /// setting added to one needs the matching step in the other.
    /// </summary>
    private void ReadArtCadSettings() {
      this.WindowState = ArtCad.Properties.Settings.Default.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;

      bShowTipAtStartup = ArtCad.Properties.Settings.Default.ShowTip;
      tipIndex = ArtCad.Properties.Settings.Default.CurrentTip;

      bShowNavigator = ArtCad.Properties.Settings.Default.ShowNavigator;
      navX = ArtCad.Properties.Settings.Default.NavigatorLeft;
      navY = ArtCad.Properties.Settings.Default.NavigatorTop;
      navHeight = ArtCad.Properties.Settings.Default.NavigatorHeight;
      navWidth = ArtCad.Properties.Settings.Default.NavigatorWidth;

      // Character quality defaults to 15. It is replaced by the control's own value only when a
      // non-empty profile name is set and ProfileLoad reports success. E.g. with no profile, 15 is
      // set below; with a loaded profile whose quality is 20, 20 is set again unchanged.
      cadProfile = ArtCad.Properties.Settings.Default.CadProfile;
      charQuality = 15;

      if (cadProfile.Length > 0) {
        bool loaded = System.Convert.ToBoolean(VeCAD.ProfileLoad(cadProfile));
        if (loaded) { //get current character quality
          charQuality = VeCAD.GetParam(CadApi.CAD_GL_CHARQUALITY);
        }
      }

      //restore character quality
      VeCAD.SetParam(CadApi.CAD_GL_CHARQUALITY, charQuality);

      // Default drawing extension
      fileExt = ArtCad.Properties.Settings.Default.DefaultFileExtension;
      // The default extension from settings is handed to the control as a parameter, and fileExt
      // keeps the same value for the form.
      VeCAD.SetParam(CadApi.CAD_GL_FILEEXT, fileExt);


      //with the new toolbar buttons, we need to set snapping modes separately, else it
      //Annoyingly permits you to set both endpoint and nearest for instance.


      VeCAD.SnapPutOn(ArtCad.Properties.Settings.Default.ObjectSnapOn ? 1 : 0);

      // Both masks start empty so the OR steps below build snapModeSaved only from the stored
      // flags. RemoveSnapCheckedEvents runs before any Checked is set and AddSnapCheckedEvents
      // after the last one, so whatever those two manage stays detached while the saved state is
      // restored.
      snapModeSaved = 0;
      snapModeActive = 0;

      //remove event handlers
      RemoveSnapCheckedEvents();


      // With ObjectSnapAll set, the individual flags are not read and the mask becomes 511. That
      // is the value SaveArtCadSettings compares against to store ObjectSnapAll, so the two
      // numbers must stay equal.
      if (ArtCad.Properties.Settings.Default.ObjectSnapAll) {
        snapModeSaved = 511;

        endPointToolStripButton.Checked = true;
        midPointToolStripButton.Checked = true;
        centreToolStripButton.Checked = true;
        pointToolStripButton.Checked = true;
        intersectionToolStripButton.Checked = true;
        perpendicularToolStripButton.Checked = true;
        tangentToolStripButton.Checked = true;
        nearestToolStripButton.Checked = true;
        gripToolStripButton.Checked = true;

        toEndpointToolStripMenuItem.Checked = true;
        toMidpointToolStripMenuItem.Checked = true;
        toCentreToolStripMenuItem.Checked = true;
        toNodeToolStripMenuItem.Checked = true;
        toIntersectionToolStripMenuItem.Checked = true;
        toPerpendicularToolStripMenuItem.Checked = true;
        toTangentToolStripMenuItem.Checked = true;
        toNearestToolStripMenuItem.Checked = true;
        toGripToolStripMenuItem.Checked = true;
      }
      else {
        // Each mode sets its bit in snapModeSaved and the same bool on both its toolbar button and
        // its menu item, keeping the pair in step. E.g. if only Endpoint and Nearest are stored,
        // snapModeSaved = CAD_SNAP_ENDPOINT | CAD_SNAP_NEAREST, and just those buttons and menu
        // items are checked.
        if (ArtCad.Properties.Settings.Default.ObjectSnapEndpoint) snapModeSaved |= CadApi.CAD_SNAP_ENDPOINT;
        endPointToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapEndpoint;
        toEndpointToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapEndpoint;

        if (ArtCad.Properties.Settings.Default.ObjectSnapMidpoint) snapModeSaved |= CadApi.CAD_SNAP_MIDPOINT;
        midPointToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapMidpoint;
        toMidpointToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapMidpoint;

        if (ArtCad.Properties.Settings.Default.ObjectSnapCentre) snapModeSaved |= CadApi.CAD_SNAP_CENTER;
        centreToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapCentre;
        toCentreToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapCentre;

        if (ArtCad.Properties.Settings.Default.ObjectSnapGrip) snapModeSaved |= CadApi.CAD_SNAP_GRIP;
        gripToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapGrip;
        toGripToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapGrip;

        if (ArtCad.Properties.Settings.Default.ObjectSnapIntersection) snapModeSaved |= CadApi.CAD_SNAP_INTER;
        intersectionToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapIntersection;
        toIntersectionToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapIntersection;

        if (ArtCad.Properties.Settings.Default.ObjectSnapNearest) snapModeSaved |= CadApi.CAD_SNAP_NEAREST;
        nearestToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapNearest;
        toNearestToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapNearest;

        if (ArtCad.Properties.Settings.Default.ObjectSnapNode) snapModeSaved |= CadApi.CAD_SNAP_NODE;
        pointToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapNode;
        toNodeToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapNode;

        if (ArtCad.Properties.Settings.Default.ObjectSnapPerpendicular) snapModeSaved |= CadApi.CAD_SNAP_PERPEND;
        perpendicularToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapPerpendicular;
        toPerpendicularToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapPerpendicular;

        if (ArtCad.Properties.Settings.Default.ObjectSnapTangent) snapModeSaved |= CadApi.CAD_SNAP_TANGENT;
        tangentToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapTangent;
        toTangentToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapTangent;
      }

      AddSnapCheckedEvents();

      // The active mode is the saved mask when ObjectSnapOn is true and 0 otherwise, the same rule
      // the F3 handler applies.
      if (ArtCad.Properties.Settings.Default.ObjectSnapOn) snapModeActive = snapModeSaved; else snapModeActive = 0;

      // Enabled on all eighteen items mirrors ObjectSnapOn. VeCAD_KeyDownEvent reads
      // endPointToolStripButton.Enabled as the current on/off state, so it must agree with the
      // SnapPutOn call made above.
      endPointToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      midPointToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      centreToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      pointToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      intersectionToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      perpendicularToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      tangentToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      nearestToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      gripToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;

      toEndpointToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      toMidpointToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      toCentreToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      toNodeToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      toIntersectionToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      toPerpendicularToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      toTangentToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      toNearestToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
      toGripToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;

      // The control receives the active mask only after every button and menu item has been set.
      VeCAD.SnapPutMode(snapModeActive);



      VeCAD.GridPutShow(ArtCad.Properties.Settings.Default.GridShow ? 1 : 0);

      VeCAD.GridPutSnap(ArtCad.Properties.Settings.Default.GridSnap ? 1 : 0);

      // Only a stored GridLevel of exactly 1 gives 1; any other stored number, such as 2, gives 0.
      VeCAD.GridPutLevel(ArtCad.Properties.Settings.Default.GridLevel == 1 ? 1 : 0);

      VeCAD.GridPutSize(ArtCad.Properties.Settings.Default.GridSizeX, ArtCad.Properties.Settings.Default.GridSizeY, ArtCad.Properties.Settings.Default.GridSizeZ);
      VeCAD.GridPutBoldStep(ArtCad.Properties.Settings.Default.GridBoldStepX, ArtCad.Properties.Settings.Default.GridBoldStepY, ArtCad.Properties.Settings.Default.GridBoldStepZ);

      // Index 0 takes the normal grid colour and type, and index 1 the bold ones;
      // SaveArtCadSettings reads the same indices back.
      VeCAD.GridPutColor(0, ArtCad.Properties.Settings.Default.GridColour);
      VeCAD.GridPutColor(1, ArtCad.Properties.Settings.Default.GridColourBold);

      VeCAD.GridPutType(0, ArtCad.Properties.Settings.Default.GridType);
      VeCAD.GridPutType(1, ArtCad.Properties.Settings.Default.GridTypeBold);

      // The polar on/off values are stored as bools and passed as 1 or 0; the distance and
      // increment angle pass through as stored.
      VeCAD.PolarPutOn(ArtCad.Properties.Settings.Default.PolarOn ? 1 : 0);
      VeCAD.PolarPutAbs(ArtCad.Properties.Settings.Default.PolarAbsoluteAngle ? 1 : 0);
      VeCAD.PolarPutDist(ArtCad.Properties.Settings.Default.PolarDistance);
      VeCAD.PolarPutDistOn(ArtCad.Properties.Settings.Default.PolarDistanceOn ? 1 : 0);
      VeCAD.PolarPutInc(ArtCad.Properties.Settings.Default.PolarIncrementAngle);
    }

    /// <summary>
    /// Reads the current state from the form and the VeCAD control into settings and persists them.
    /// It then saves the profile and writes the drawing to ArtCAD.vec at the path
    /// SettingsData.Globals.GetFullPath builds.
    /// </summary>
    private void SaveArtCadSettings() {
      ArtCad.Properties.Settings.Default.Maximized = this.WindowState == FormWindowState.Maximized ? true : false;

      ArtCad.Properties.Settings.Default.ShowTip = bShowTipAtStartup;
      ArtCad.Properties.Settings.Default.CurrentTip = tipIndex;

      ArtCad.Properties.Settings.Default.ShowNavigator = bShowNavigator;
      ArtCad.Properties.Settings.Default.NavigatorLeft = navX;
      ArtCad.Properties.Settings.Default.NavigatorTop = navY;
      ArtCad.Properties.Settings.Default.NavigatorHeight = navHeight;
      ArtCad.Properties.Settings.Default.NavigatorWidth = navWidth;

      //with the new toolbar buttons, we need to set snapping modes separately, else it
      //Annoyingly permits you to set both endpoint and nearest for instance.
      ArtCad.Properties.Settings.Default.ObjectSnapOn = System.Convert.ToBoolean(VeCAD.SnapGetOn());
      // ObjectSnapOn above comes from the control, not from snapModeActive. The modes come from
      // snapModeSaved, so modes switched off by F3 are still stored as chosen. When the mask is
      // 511, ObjectSnapAll is true and the nine flags are still written from their bits; on the
      // next read, the All branch takes precedence.
      ArtCad.Properties.Settings.Default.ObjectSnapAll = (snapModeSaved == 511);
      // Each flag is true only when all of its bits are present in the mask, tested as (mask &
      // flag) == flag.
      ArtCad.Properties.Settings.Default.ObjectSnapEndpoint = (snapModeSaved & CadApi.CAD_SNAP_ENDPOINT) == CadApi.CAD_SNAP_ENDPOINT;
      ArtCad.Properties.Settings.Default.ObjectSnapCentre = (snapModeSaved & CadApi.CAD_SNAP_CENTER) == CadApi.CAD_SNAP_CENTER;
      ArtCad.Properties.Settings.Default.ObjectSnapGrip = (snapModeSaved & CadApi.CAD_SNAP_GRIP) == CadApi.CAD_SNAP_GRIP;
      ArtCad.Properties.Settings.Default.ObjectSnapIntersection = (snapModeSaved & CadApi.CAD_SNAP_INTER) == CadApi.CAD_SNAP_INTER;
      ArtCad.Properties.Settings.Default.ObjectSnapMidpoint = (snapModeSaved & CadApi.CAD_SNAP_MIDPOINT) == CadApi.CAD_SNAP_MIDPOINT;
      ArtCad.Properties.Settings.Default.ObjectSnapNearest = (snapModeSaved & CadApi.CAD_SNAP_NEAREST) == CadApi.CAD_SNAP_NEAREST;
      ArtCad.Properties.Settings.Default.ObjectSnapNode = (snapModeSaved & CadApi.CAD_SNAP_NODE) == CadApi.CAD_SNAP_NODE;
      ArtCad.Properties.Settings.Default.ObjectSnapPerpendicular = (snapModeSaved & CadApi.CAD_SNAP_PERPEND) == CadApi.CAD_SNAP_PERPEND;
      ArtCad.Properties.Settings.Default.ObjectSnapTangent = (snapModeSaved & CadApi.CAD_SNAP_TANGENT) == CadApi.CAD_SNAP_TANGENT;

      ArtCad.Properties.Settings.Default.GridShow = System.Convert.ToBoolean(VeCAD.GridGetShow());
      ArtCad.Properties.Settings.Default.GridSnap = System.Convert.ToBoolean(VeCAD.GridGetSnap());
      // GridLevel is stored as the raw int the control returns; ReadArtCadSettings maps it back
      // with == 1.
      ArtCad.Properties.Settings.Default.GridLevel = VeCAD.GridGetLevel();

      // The ref arguments start at 0 and are filled by GridGetSize before being copied into the
      // three settings.
      double gridSizeX = 0.0;
      double gridSizeY = 0.0;
      double gridSizeZ = 0.0;
      VeCAD.GridGetSize(ref gridSizeX, ref gridSizeY, ref gridSizeZ);
      ArtCad.Properties.Settings.Default.GridSizeX = gridSizeX;
      ArtCad.Properties.Settings.Default.GridSizeY = gridSizeY;
      ArtCad.Properties.Settings.Default.GridSizeZ = gridSizeZ;

      int gridBoldStepX = 0;
      int gridBoldStepY = 0;
      int gridBoldStepZ = 0;
      VeCAD.GridGetBoldStep(ref gridBoldStepX, ref gridBoldStepY, ref gridBoldStepZ);
      ArtCad.Properties.Settings.Default.GridBoldStepX = gridBoldStepX;
      ArtCad.Properties.Settings.Default.GridBoldStepY = gridBoldStepY;
      ArtCad.Properties.Settings.Default.GridBoldStepZ = gridBoldStepZ;

      ArtCad.Properties.Settings.Default.GridColour = VeCAD.GridGetColor(0);
      ArtCad.Properties.Settings.Default.GridColourBold = VeCAD.GridGetColor(1);
      ArtCad.Properties.Settings.Default.GridType = VeCAD.GridGetType(0);
      ArtCad.Properties.Settings.Default.GridTypeBold = VeCAD.GridGetType(1);
      ArtCad.Properties.Settings.Default.PolarOn = System.Convert.ToBoolean(VeCAD.PolarGetOn());
      ArtCad.Properties.Settings.Default.PolarAbsoluteAngle = System.Convert.ToBoolean(VeCAD.PolarGetAbs());
      ArtCad.Properties.Settings.Default.PolarDistance = VeCAD.PolarGetDist();
      ArtCad.Properties.Settings.Default.PolarDistanceOn = System.Convert.ToBoolean(VeCAD.PolarGetDistOn());
      ArtCad.Properties.Settings.Default.PolarIncrementAngle = VeCAD.PolarGetInc();

      // Save runs before the profile, selection and file steps below, so the settings are already
      // written if any of those steps fails.
      ArtCad.Properties.Settings.Default.Save();


      //cache character quality
      charQuality = VeCAD.GetParam(CadApi.CAD_GL_CHARQUALITY);
      // Character quality is cached into charQuality just before this point. The profile is saved
      // only when a profile name is set, the same condition under which ReadArtCadSettings loads
      // it.
      if (cadProfile.Length > 0) {
        VeCAD.ProfileSave(cadProfile);
      }

      //cleanup selection
      VeCAD.SelectEntity(0, 1);
      // SelErase is called only when SelCount reports at least one selected entity after the
      // SelectEntity call.
      if (VeCAD.SelCount() > 0) {
        VeCAD.SelErase();
      }

      // Walks the text-style list from GetFirstTStyle through GetNextTStyle; a handle of 0 ends
      // the loop, so an empty list skips it entirely.
      int tstyle = VeCAD.GetFirstTStyle();
      while (tstyle != 0) {
        string tstyleName = VeCAD.TStyleGetName(tstyle);
        tstyle = VeCAD.GetNextTStyle(tstyle);
      }

      // The drawing is written last, to ArtCAD.vec at the path GetFullPath builds; the return
      // value of FileSaveAs is not checked.
      VeCAD.FileSaveAs(SettingsData.Globals.GetFullPath("ArtCAD.vec"));
    }

    #endregion

    #region Menu command wrappers

    /// <summary>
    /// Shows the control's tip dialog using TipOfDay.txt from GetFullPath. The bool and the index
    /// are copied into int locals because the call takes ints by ref. Afterwards, any non-zero show
    /// flag becomes true, and the index the dialog leaves is kept for SaveArtCadSettings.
    /// </summary>
    private void OnTipOfTheDay() {
      string lFilePath = SettingsData.Globals.GetFullPath("TipOfDay.txt");

      int lShowTip = bShowTipAtStartup ? 1 : 0;
      int lTipIndex = tipIndex;
      VeCAD.TipOfTheDay(VeCAD.Handle.ToInt32(), lFilePath, ref lShowTip, ref lTipIndex);
      bShowTipAtStartup = (lShowTip != 0);
      tipIndex = lTipIndex;
    }

    public void Execute(string cmd) {
      string MyCmd, Function;
      string[] Param;

      if (cmd.Length > 0)
      {
        DataTools.Methods.ProcessCommand(cmd, out MyCmd, out Function, out Param);
        for (int i = 0; i < Param.Length; i++) {
          @params.Add(Param[i]);
        }

        // The name is upper-cased and trimmed so the case-sensitive String.Compare checks match
        // any spelling; e.g. " mouseMove " becomes "MOUSEMOVE". An empty name, or any of the three
        // mouse events, is replaced by activeFunction.
        Function = Function.ToUpper();
        Function = Function.Trim();
        if (Function.Length == 0) Function = activeFunction;

        if (String.Compare(Function, "MOUSEDOWN") == 0) {
          Function = activeFunction;
        }
        else if (String.Compare(Function, "MOUSEUP") == 0) {
          Function = activeFunction;
        }
        else if (String.Compare(Function, "MOUSEMOVE") == 0) {
          Function = activeFunction;
        }

        if (String.Compare(Function, "REFRESHSELECTION") == 0) {
          @params.Clear();
        }
        else if (String.Compare(Function, "UNDO") == 0) {
          OnEditUndo();
          @params.Clear();
        }
        else if (String.Compare(Function, "ENTITYID") == 0) {
          @params.Clear();
        }
        else if (String.Compare(Function, "CANCEL") == 0) {
          activeFunction = "";
          @params.Clear();
        }
        else {
          @params.Clear();
        }
      }
    }

    protected void OnSetCaptionText(string captionText) {
      this.Text = captionText;
    }

    /// <summary>
    /// A file opened here is added to the control's recent list only when OnFileOpen reports true.
    /// OnFileOpen receives null as the name.
    /// </summary>
    public void OnOpen() {
      if (OnFileOpen(null)) {
        VeCAD.RecentAdd(VeCAD.GetFileName());
      }
    }

    /// <summary>
    /// recentIndex starts at 1 and is passed to the dialog by ref. When the dialog returns
    /// non-zero, a non-empty name is opened and an empty one starts a new drawing. Files opened
    /// this way are not passed to RecentAdd.
    /// </summary>
    public void OnOpenRecent() {
      int recentIndex = 1;
      if (System.Convert.ToBoolean(VeCAD.RecentDialog(this.Handle.ToInt32(), ref recentIndex))) {
        string fileName = VeCAD.RecentGetFileName();
        if (fileName.Length > 0) {
          OnFileOpen(fileName);
        }
        else {
          OnFileNew();
        }
      }
    }

    /// <summary>
    /// The int result of VeCAD.FileOpen is turned into a bool. Only a non-zero result updates the
    /// caption, and the bool is returned to callers such as OnOpen.
    /// </summary>
    protected bool OnFileOpen(string filename) {
      bool opened = System.Convert.ToBoolean(VeCAD.FileOpen(filename));
      if (opened) {
        OnSetCaptionText(VeCAD.GetShortFileName());
      }
      return opened;
    }

    /// <summary>
    /// A new drawing always refreshes the caption, since the result of FileNew is not checked.
    /// </summary>
    public void OnFileNew() {
      VeCAD.FileNew();
      OnSetCaptionText(VeCAD.GetShortFileName());
    }

    protected void OnRedraw() {
      VeCAD.WndRedraw();
    }

    protected void OnSetFocus() {
      VeCAD.WndSetFocus();
    }

    /// <summary>
    /// Each wrapper passes one CadApi command constant to the Execute overload that matches that
    /// constant's type, with no logic of its own.
    /// </summary>
    public void OnZoomExt() { Execute(CadApi.CAD_CMD_ZOOM_EXT); }
    protected void OnZoomIn() { Execute(CadApi.CAD_CMD_ZOOM_IN); }
    protected void OnZoomOut() { Execute(CadApi.CAD_CMD_ZOOM_OUT); }
    public void OnZoomPrev() { Execute(CadApi.CAD_CMD_ZOOM_PREV); }
    public void OnZoomWindow() { Execute(CadApi.CAD_CMD_ZOOM_WIN); }
    protected void OnZoomSel() { Execute(CadApi.CAD_CMD_ZOOM_SEL); }

    protected void On3dBack() { Execute(CadApi.CAD_CMD_VIEW_BACK); }
    protected void On3dBottom() { Execute(CadApi.CAD_CMD_VIEW_BOTTOM); }
    protected void On3dFront() { Execute(CadApi.CAD_CMD_VIEW_FRONT); }
    protected void On3dLeft() { Execute(CadApi.CAD_CMD_VIEW_LEFT); }
    protected void On3dNe() { Execute(CadApi.CAD_CMD_VIEW_NE); }
    protected void On3dNw() { Execute(CadApi.CAD_CMD_VIEW_NW); }
    protected void On3dRight() { Execute(CadApi.CAD_CMD_VIEW_RIGHT); }
    protected void On3dSe() { Execute(CadApi.CAD_CMD_VIEW_SE); }
    protected void On3dSw() { Execute(CadApi.CAD_CMD_VIEW_SW); }
    protected void On3dTop() { Execute(CadApi.CAD_CMD_VIEW_TOP); }
    protected void On3dVpoint() { Execute(CadApi.CAD_CMD_VIEW_VPOINT); }

    protected void OnPanPoint() { Execute(CadApi.CAD_CMD_PAN_POINT); }
    public void OnPanRtime() { Execute(CadApi.CAD_CMD_PAN_RTIME); }
    public void OnZoomRtime() { Execute(CadApi.CAD_CMD_ZOOM_RTIME); }

    /// <summary>
    /// A plain save leaves the caption as it is. OnFileSaveAs updates the caption only when
    /// FileSaveAs returns non-zero.
    /// </summary>
    public void OnFileSave() {
      VeCAD.FileSave();
    }

    protected void OnFileSaveAs() {
      if (System.Convert.ToBoolean(VeCAD.FileSaveAs(null))) {
        OnSetCaptionText(VeCAD.GetShortFileName());
      }
    }

    protected void OnFilePrintsetup() {
      VeCAD.PrintSetup();
    }

    protected void OnFilePrintpreview() { Execute(CadApi.CAD_CMD_PRINTPREVIEW); }
    public void OnFilePrint() { Execute(CadApi.CAD_CMD_PRINT); }
    protected void OnPreviewExit() { Execute(CadApi.CAD_CMD_PRINTPREVIEW_END); }
    public void OnPreviewPrint() { Execute(CadApi.CAD_CMD_PRINT_NODIALOG); }

    protected void OnToolsOptions() { Execute(CadApi.CAD_CMD_OPTIONS); }
    public void OnToolsArea() { Execute(CadApi.CAD_CMD_AREA); }
    public void OnToolAreaip() { Execute(CadApi.CAD_CMD_AREAIP); }
    public void OnToolsDistance() { Execute(CadApi.CAD_CMD_DISTANCE); }
    protected void OnToolDistalong() { Execute(CadApi.CAD_CMD_DISTPLINE); }
    protected void OnToolCalibrate() { Execute(CadApi.CAD_CMD_CALIBRATE); }
    protected void OnToolDwginfo() { Execute(CadApi.CAD_CMD_DWGINFO); }

    protected void OnFmtLayer() { Execute(CadApi.CAD_CMD_LAYER); }
    protected void OnLayersOrder() { Execute(CadApi.CAD_CMD_LAYERS_ORDER); }
    protected void OnFmtColor() { Execute(CadApi.CAD_CMD_COLOR); }
    protected void OnFmtLinetype() { Execute(CadApi.CAD_CMD_LINETYPE); }
    protected void OnFmtLineweight() { Execute(CadApi.CAD_CMD_LINEWEIGHT); }
    protected void OnFmtTextstyle() { Execute(CadApi.CAD_CMD_TEXTSTYLE); }
    protected void OnFmtDimstyle() { Execute(CadApi.CAD_CMD_DIMSTYLE); }
    protected void OnFmtPntstyle() { Execute(CadApi.CAD_CMD_PNTSTYLE); }
    protected void OnFmtMlinestyle() { Execute(CadApi.CAD_CMD_MLINESTYLE); }
    protected void OnFmtPage() { Execute(CadApi.CAD_CMD_PAGE); }
    protected void OnViewPage() { Execute(CadApi.CAD_CMD_PAGE_SELECT); }
    protected void OnViewBlock() { Execute(CadApi.CAD_CMD_BLOCK); }
    protected void OnFmtAttman() { Execute(CadApi.CAD_CMD_ATTMAN); }

    protected void OnDrawLine() { Execute(CadApi.CAD_CMD_DRAW_LINE); }
    protected void OnDrawRay() { Execute(CadApi.CAD_CMD_DRAW_RAY); }
    protected void OnDrawXline() { Execute(CadApi.CAD_CMD_DRAW_XLINE); }
    protected void OnDrawCircCr() { Execute(CadApi.CAD_CMD_DRAW_CIRC_CR); }
    protected void OnDrawCircCd() { Execute(CadApi.CAD_CMD_DRAW_CIRC_CD); }
    protected void OnDrawCirc2p() { Execute(CadApi.CAD_CMD_DRAW_CIRC_2P); }
    protected void OnDrawCirc3p() { Execute(CadApi.CAD_CMD_DRAW_CIRC_3P); }
    protected void OnDrawArc3p() { Execute(CadApi.CAD_CMD_DRAW_ARC_3P); }
    protected void OnDrawArcSca() { Execute(CadApi.CAD_CMD_DRAW_ARC_SCA); }
    protected void OnDrawArcSce() { Execute(CadApi.CAD_CMD_DRAW_ARC_SCE); }
    protected void OnDrawArcScl() { Execute(CadApi.CAD_CMD_DRAW_ARC_SCL); }
    protected void OnDrawArcSea() { Execute(CadApi.CAD_CMD_DRAW_ARC_SEA); }
    protected void OnDrawArcSed() { Execute(CadApi.CAD_CMD_DRAW_ARC_SED); }
    protected void OnDrawArcSer() { Execute(CadApi.CAD_CMD_DRAW_ARC_SER); }
    protected void OnDrawArcCsa() { Execute(CadApi.CAD_CMD_DRAW_ARC_CSA); }
    protected void OnDrawArcCse() { Execute(CadApi.CAD_CMD_DRAW_ARC_CSE); }
    protected void OnDrawArcCsl() { Execute(CadApi.CAD_CMD_DRAW_ARC_CSL); }
    protected void OnDrawArcContinue() { Execute(CadApi.CAD_CMD_DRAW_ARC_CONT); }
    protected void OnDrawEllipse() { Execute(CadApi.CAD_CMD_DRAW_ELLIPSE); }
    protected void OnDrawPolyline() { Execute(CadApi.CAD_CMD_DRAW_POLYLINE); }
    protected void OnDrawMline() { Execute(CadApi.CAD_CMD_DRAW_MLINE); }
    protected void OnDrawRect() { Execute(CadApi.CAD_CMD_DRAW_RECT); }
    protected void OnDrawPolygon() { Execute(CadApi.CAD_CMD_DRAW_POLYGON); }
    protected void OnDrawSpline() { Execute(CadApi.CAD_CMD_DRAW_SPLINE); }

    protected void OnInsImage() { Execute(CadApi.CAD_CMD_INSERT_IMAGE); }
    protected void OnInsImageManager() { Execute(CadApi.CAD_CMD_IMAGE_MANAGER); }
    protected void OnInsXref() { Execute(CadApi.CAD_CMD_INSERT_XREF); }
    protected void OnInsXrefManager() { Execute(CadApi.CAD_CMD_XREF_MANAGER); }

    protected void OnDrawText() { Execute(CadApi.CAD_CMD_DRAW_TEXT); }
    protected void OnDrawMtext() { Execute(CadApi.CAD_CMD_DRAW_MTEXT); }
    protected void OnDrawWintext() { Execute(CadApi.CAD_CMD_DRAW_WTEXT); }
    protected void OnDrawPointSingle() { Execute(CadApi.CAD_CMD_DRAW_POINT); }
    protected void OnDrawHatch() { Execute(CadApi.CAD_CMD_DRAW_HATCH); }

    protected void OnInsBlock() { Execute(CadApi.CAD_CMD_INSERT_BLOCK); }
    protected void OnCreateBlock() { Execute(CadApi.CAD_CMD_CREATE_BLOCK); }
    protected void OnInsAttdef() { Execute(CadApi.CAD_CMD_CREATE_ATTRIB); }

    public void OnEditUndo() { Execute(CadApi.CAD_CMD_UNDO); }
    public void OnEditRedo() { Execute(CadApi.CAD_CMD_REDO); }
    public void OnEditCut() { Execute(CadApi.CAD_CMD_CBCUT); }
    public void OnEditCbCopy() { Execute(CadApi.CAD_CMD_CBCOPY); }
    public void OnEditPaste() { Execute(CadApi.CAD_CMD_CBPASTE); }
    protected void OnEditErase() { Execute(CadApi.CAD_CMD_ERASE); }
    protected void OnEditCopy() { Execute(CadApi.CAD_CMD_COPY); }
    protected void OnEditMove() { Execute(CadApi.CAD_CMD_MOVE); }
    protected void OnEditRotate() { Execute(CadApi.CAD_CMD_ROTATE); }
    protected void OnEditScale() { Execute(CadApi.CAD_CMD_SCALE); }
    protected void OnEditMirror() { Execute(CadApi.CAD_CMD_MIRROR); }
    protected void OnEditExplode() { Execute(CadApi.CAD_CMD_EXPLODE); }
    protected void OnEditJoin() { Execute(CadApi.CAD_CMD_JOIN); }
    protected void OnEditTrim() { Execute(CadApi.CAD_CMD_TRIM); }
    protected void OnEditExtend() { Execute(CadApi.CAD_CMD_EXTEND); }
    protected void OnEditFillet() { Execute(CadApi.CAD_CMD_FILLET); }
    protected void OnEditUnselect() { Execute(CadApi.CAD_CMD_RESET); }
    protected void OnEditProp() { Execute(CadApi.CAD_CMD_ENTPROP); }
    protected void OnEditAttrib() { Execute(CadApi.CAD_CMD_ATTEDIT); }
    protected void OnRepeatLast() { Execute(CadApi.CAD_CMD_REPEAT); }

    protected void OnToolAids() { Execute(CadApi.CAD_CMD_DRAFT_AIDS); }
    protected void OnExportAvshp() { Execute(CadApi.CAD_CMD_EXPORT_AVSHP); }
    /// <summary>
    /// OnToolAvshpLat and OnToolConvert send the same CAD_CMD_LATLONG, and OnToolAvshpInsert and
    /// OnToolInsertAvshp both send CAD_CMD_IMPORT_AVSHP.
    /// </summary>
    protected void OnToolAvshpLat() { Execute(CadApi.CAD_CMD_LATLONG); }
    protected void OnToolAvshpInsert() { Execute(CadApi.CAD_CMD_IMPORT_AVSHP); }
    protected void OnToolConvert() { Execute(CadApi.CAD_CMD_LATLONG); }
    protected void OnToolInsertAvshp() { Execute(CadApi.CAD_CMD_IMPORT_AVSHP); }

    protected void OnSelectByhandler() { Execute(CadApi.CAD_CMD_SEL_BYHANDLER); }
    protected void OnSelectBykey() { Execute(CadApi.CAD_CMD_SEL_BYKEY); }
    protected void OnSelectBylayer() { Execute(CadApi.CAD_CMD_SEL_BYLAYER); }
    protected void OnSelectBytext() { Execute(CadApi.CAD_CMD_SEL_BYTEXT); }
    protected void OnSelectBypoint() { Execute(CadApi.CAD_CMD_SEL_BYPOINT); }
    protected void OnSelectByrect() { Execute(CadApi.CAD_CMD_SEL_BYRECT); }
    protected void OnSelectBydist() { Execute(CadApi.CAD_CMD_SEL_BYDIST); }
    protected void OnSelectBypolygon() { Execute(CadApi.CAD_CMD_SEL_BYPOLYGON); }
    protected void OnSelectBypolyline() { Execute(CadApi.CAD_CMD_SEL_BYPOLYLINE); }

    protected void OnToolRasterize() { Execute(CadApi.CAD_CMD_RASTERIZE); }
    protected void OnViewOnlycurlayer() { Execute(CadApi.CAD_CMD_SW_VIEW_CURLAYER); }

    protected void Execute(int Cmd) {
      VeCAD.Execute(Cmd);
    }

    #endregion


  }
}
