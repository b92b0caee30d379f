/*
 * Hosts a 3D view control in an MDI child window and turns short text command lines, toolbar and
 * ribbon clicks, and mouse and keyboard input into camera moves, zooms and redraw requests.
 * Execute splits each line into numeric fields in m_forDisplayData and a command name, then
 * dispatches on the name; clicks mostly build such a line and call Execute, while the mouse
 * handlers drive the zoom-window, pan and orbit modes directly. Replies go to the MDI parent
 * through MethodInfo handles bound by name in CreateLocalCommandGroup, and to the command host
 * through m_cg_Main. Pending work is kept in m_perventativeCommand and m_historyVariable, so one
 * line can prompt for a value and a later line can complete it. FormDisplay_Load must bind the
 * parent methods and create the 3D device before any command, mouse action or mode change runs,
 * because most paths invoke those handles or m_cg_Main.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Qios.DevSuite.Components;
using Qios.DevSuite.Components.Ribbon;
using Microsoft.DirectX;
using SettingsData;
using CydeDor;

using ArtControlLibrary.DisplayComponent.DXDisplay;
using ArtControlLibrary.DisplayComponent.DXView;

using ArtDataSet;

namespace ArtDisplay
{
    /// <summary>
    /// Child window that hosts the ART3DX view. It reaches its MDI parent only through public
    /// methods looked up by name with reflection, and the command host only through
    /// m_cg_Main.Execute. Commands in both directions are short text lines ending in '\r'.
    /// </summary>
    public class FormDisplay : Form
    {
        /// <summary>
        /// Mode a ResetZooms call leaves running; every other active mode is stopped. The
        /// ResetZooms value stops them all.
        /// </summary>
        private enum eMultiAction
        {
            /// <summary>
            /// Passed by the parameterless ResetZooms, which OnLoseActivation and the ESCAPE
            /// command use, so no mode is spared.
            /// </summary>
            ResetZooms,
            /// <summary>
            /// Each of these is passed by the setter of the matching property when that mode is
            /// switched on, so ResetZooms stops only the other two.
            /// </summary>
            ZoomWindow,
            PanWindow,
            OrbitWindow
        }

        /// <summary>
        /// Filled in CreateLocalCommandGroup from public instance methods of the MDI parent's type.
        /// Each is null if the parent lacks that method, and invoking a null one throws.
        /// </summary>
        private MethodInfo Send_Text;
        /// <summary>
        /// Invoked by InitializeToolbars with m_viewToolStrip as its one argument.
        /// </summary>
        private MethodInfo DisableToolbar;
        /// <summary>
        /// Invoked once in FormDisplay_Load with m_qRibbon as its one argument.
        /// </summary>
        private MethodInfo EnableMenus;
        /// <summary>
        /// Invoked by EnableViewButtons with m_viewButtons as its one argument.
        /// </summary>
        private MethodInfo EnableToolbar;
        /// <summary>
        /// Every call in this class passes a single string: the Ctrl key messages, the mouse-wheel
        /// message, "zoomprev:\r" after a ReZoom following IMPORTCOMPLETE, and "zoomwin:\r" after a
        /// box zoom.
        /// </summary>
        private MethodInfo DisableMenus;
        /// <summary>
        /// Invoked only on the first CreateLocalCommandGroup, to obtain m_cg_Main. Its result is
        /// cast to ToolShop.FormMain, so any other return type throws InvalidCastException.
        /// </summary>
        private MethodInfo GetToolShopFormMainProerty;
        /// <summary>
        /// Invoked by ActivateView with m_viewButton, just before the zoom-window, pan or orbit
        /// mode starts.
        /// </summary>
        private MethodInfo Menu_WaitCursor;
        /// <summary>
        /// Null from construction until CreateLocalCommandGroup runs in FormDisplay_Load. The mode
        /// setters, the mouse-press handler and the plotting timer call it directly, so any of them
        /// running earlier throws NullReferenceException.
        /// </summary>
        private ToolShop.FormMain m_cg_Main;
        /// <summary>
        /// Command reused when a later line carries numbers but no name, e.g. PANBYYARDS waiting
        /// for its distance. It is cleared when that command completes, on ESCAPE and on an empty
        /// command.
        /// </summary>
        private string m_perventativeCommand;
        /// <summary>
        /// Name of the notification or zoom command seen by the last Execute (IMPORTCOMPLETE,
        /// SEGMENTCOMPLETE, SHEETSIZECHANGED, ZOOM, ZOOMIN, ZOOMOUT), or empty. ZoomScaled and
        /// ReZoom use it to decide whether stored values are screen or world coordinates.
        /// </summary>
        private string m_historyVariable;
        /// <summary>
        /// Backing field for ZoomWindow. The setter writes it only after its side effects, and
        /// Art3D_MouseUp clears it through the property when a box is completed.
        /// </summary>
        private bool m_zoomWindow;
        /// <summary>
        /// Backing field for PanWindow; Art3D_MouseUp switches pan off on the first release of any
        /// button over the view.
        /// </summary>
        private bool m_panWindow;
        /// <summary>
        /// True from a left press in pan mode until pan mode is switched off. While it is set, the
        /// pan button click is ignored.
        /// </summary>
        private bool m_bPanWindow;
        /// <summary>
        /// Backing field for OrbitWindow, set by the orbit button or ribbon item; the middle-button
        /// orbit uses m_orbitWindowWMouse instead.
        /// </summary>
        private bool m_orbitWindow;
        /// <summary>
        /// Numeric fields of the last command line in order, followed by one empty entry, so Count
        /// is the number of values plus one. Most entries are strings; ZoomScaled may store floats.
        /// </summary>
        private ArrayList m_forDisplayData;
        /// <summary>
        /// Previous drag position. It is reset to the press point in pictureBoxArt3D_MouseDown and
        /// moved to the latest point after each orbit or pan step, so each move uses only the
        /// motion since the one before.
        /// </summary>
        private MousePoint m_mouseMoveCoords;
        /// <summary>
        /// Press position, also sent to the host inside the "left:" or "right:" message.
        /// </summary>
        private MousePoint m_firstMouseCoordinates;
        /// <summary>
        /// Position from the latest MouseMove, handed to the 3D control as both the current and the
        /// end coordinates.
        /// </summary>
        private MousePoint m_currentMouseCoordinates;
        /// <summary>
        /// Release position written by pictureBoxArt3D_MouseUp and read by Art3D_MouseUp as the far
        /// corner of the zoom box.
        /// </summary>
        private MousePoint m_lastMouseCoordinates;
        /// <summary>
        /// Start corner for UPDATESELECTIONRECT; m_selectionEnd holds the opposite corner. Both are
        /// filled only from command fields, never from the mouse.
        /// </summary>
        private MousePoint m_selectionStart;
        /// <summary>
        /// KeyValue of the Ctrl key while it is held, otherwise 0.
        /// </summary>
        private int m_displayShiftKeyModifier;
        /// <summary>
        /// Screen corners of the zoom-window drag: 1 and 2 hold the press point, 3 and 4 the
        /// release point.
        /// </summary>
        private double m_selectionBox1;
        private double m_selectionBox2;
        private double m_selectionBox3;
        private double m_selectionBox4;
        /// <summary>
        /// Written only by UPDATESELECTIONRECT, together with m_selectionStart.
        /// </summary>
        private MousePoint m_selectionEnd;
        /// <summary>
        /// Built in the constructor from the ZoomWindowCursor resource bytes and shown while
        /// zoom-window mode is on; Dispose releases it.
        /// </summary>
        private Cursor m_cursorZoom;
        /// <summary>
        /// Built from the PanSmall bitmap and shown while pan mode is on; Dispose releases it.
        /// </summary>
        private Cursor m_cursorPan;
        /// <summary>
        /// Built from the OrbitSmall bitmap. Only OrbitWindow shows it; the middle-button orbit
        /// keeps whatever cursor is current.
        /// </summary>
        private Cursor m_cursorOrbit;
        private DateTime m_zoomStopTimerStart;
        /// <summary>
        /// Time of the latest zoom step. m_zoomStopTimer_Tick compares the clock against it, so
        /// each new step pushes the refresh back again.
        /// </summary>
        private DateTime m_updateTime;
        /// <summary>
        /// Set by each zoom step; the tick handler clears it once the quiet period has passed.
        /// </summary>
        private bool m_bZoomStopTimerRunning;
        /// <summary>
        /// Polls every 100 ms so that a full data refresh runs only after zooming has paused for
        /// more than 100 ms.
        /// </summary>
        private Timer m_zoomStopTimer;
        /// <summary>
        /// Backing field for OrbitWindowWMouse, set by a middle press and cleared by the next
        /// release of any button.
        /// </summary>
        private bool m_orbitWindowWMouse;
        /// <summary>
        /// Container that owns m_plottingTimer; Dispose releases it only on the disposing path.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ArtControlLibrary.ToolStripButtonEx m_zoomExtentsButton;
        private ArtControlLibrary.ToolStripButtonEx m_zoomSheetButton;
        private ArtControlLibrary.ToolStripButtonEx m_zoomWindowButton;
        private ArtControlLibrary.ToolStripButtonEx m_slideLeftButton;
        private ArtControlLibrary.ToolStripButtonEx m_slideDownButton;
        private ArtControlLibrary.ToolStripButtonEx m_slideUpButton;
        private ArtControlLibrary.ToolStripButtonEx m_slideRightButton;
        private ToolStripMenuItem m_aboutMenu;
        private ToolStripMenuItem m_aheadMenu;
        private ToolStripMenuItem m_backMenu;
        private ToolStripMenuItem m_allMenu;
        /// <summary>
        /// Its FiredClicks count sets the auto-repeat zoom-out strength in m_zoomOutButton_Click.
        /// </summary>
        private ArtControlLibrary.ToolStripButtonEx m_zoomOutButton;
        /// <summary>
        /// Its FiredClicks count sets the auto-repeat zoom-in strength in m_zoomInButton_Click.
        /// </summary>
        private ArtControlLibrary.ToolStripButtonEx m_zoomInButton;
        private ToolStripSeparator m_viewMenuSeparator;
        private ArtControlLibrary.ToolStripButtonEx m_orbitRightButton;
        private ArtControlLibrary.ToolStripButtonEx m_orbitLeftButton;
        private ToolStripSeparator m_separator2;
        private ArtControlLibrary.ToolStripButtonEx m_orbitUpButton;
        /// <summary>
        /// Ticks every 300 ms while enabled and reports the world position stored by the last mouse
        /// move to the host.
        /// </summary>
        private Timer m_plottingTimer;
        /// <summary>
        /// Checked by ActivateView and handed to the parent; FormDisplay_Load sets its Tag to this
        /// form.
        /// </summary>
        private ArtControlLibrary.ToolStripButtonEx m_viewButton;
        private ArtControlLibrary.ToolStripButtonEx m_orbitDownButton;
        private ToolStripSeparator m_separator1;
        private ArtControlLibrary.ToolStripButtonEx m_yawRightButton;
        private ArtControlLibrary.ToolStripButtonEx m_yawLeftButton;
        private ToolStripMenuItem m_isoNEMenu;
        /// <summary>
        /// Hidden by InitializeToolbars together with m_navigateToolStrip and m_panOrbitToolStrip.
        /// </summary>
        private ToolStrip m_toolStrip1;
        /// <summary>
        /// Holds only m_viewButton and is passed to the parent through EnableToolbar.
        /// </summary>
        private ToolStrip m_viewButtons;
        /// <summary>
        /// Holds the zoom buttons and is passed to the parent through DisableToolbar; its help
        /// request opens the 3DView help file.
        /// </summary>
        private ToolStrip m_viewToolStrip;
        private ToolStripMenuItem m_frontViewMenu;
        private ToolStripMenuItem m_leftViewMenu;
        private ToolStripMenuItem m_rightViewMenu;
        private ToolStripMenuItem m_isoSEMenu;
        private ToolStripMenuItem m_isoSWMenu;
        private ToolStripMenuItem m_backViewMenu;
        private ToolStripMenuItem m_isoNWMenu;
        private ToolStripMenuItem m_viewMenu;
        /// <summary>
        /// Its Checked state is the single perspective toggle read by both the menu click and the
        /// ribbon item; ADDPERSPECTIVE and REMOVEPERSPECTIVE in Execute also write it.
        /// </summary>
        private ToolStripMenuItem m_perspectiveMenu;
        private ToolStripMenuItem m_viewsMenu;
        private ToolStripMenuItem m_planViewMenu;
        private ToolStripMenuItem m_bottomViewMenu;
        private MenuStrip m_topMenu;
        private ToolStrip m_navigateToolStrip;
        /// <summary>
        /// Public field created in the constructor rather than in InitializeComponent; every camera
        /// and display call in this class goes through it.
        /// </summary>
        public ART3DX Art3D;
        private ArtControlLibrary.ToolStripButtonEx m_planViewButton;
        private ArtControlLibrary.ToolStripButtonEx m_bottomViewButton;
        private ArtControlLibrary.ToolStripButtonEx m_leftViewButton;
        private ArtControlLibrary.ToolStripButtonEx m_rightViewButton;
        private ArtControlLibrary.ToolStripButtonEx m_frontViewButton;
        private ArtControlLibrary.ToolStripButtonEx m_backViewButton;
        private ArtControlLibrary.ToolStripButtonEx m_isoNWButton;
        private ArtControlLibrary.ToolStripButtonEx m_isoSEButton;
        private ArtControlLibrary.ToolStripButtonEx m_isoSWButton;
        private ArtControlLibrary.ToolStripButtonEx m_isoNEButton;
        private ArtControlLibrary.ToolStripButtonEx m_backButton;
        private ArtControlLibrary.ToolStripButtonEx m_aheadButton;
        private ArtControlLibrary.ToolStripButtonEx m_aboutButton;
        private ArtControlLibrary.ToolStripButtonEx m_allButton;
        private ToolStripMenuItem m_zoomExtentsMenu;
        private ToolStripMenuItem m_zoomSelectionMenu;
        private ArtControlLibrary.ToolStripButtonEx m_zoomSelectionButton;
        private ToolStrip m_panOrbitToolStrip;
        /// <summary>
        /// Mirrors pan mode together with the ribbon item m_pan; its click is ignored while
        /// m_bPanWindow is set.
        /// </summary>
        private ArtControlLibrary.ToolStripButtonEx m_panButton;
        /// <summary>
        /// Mirrors both OrbitWindow and OrbitWindowWMouse together with the ribbon item m_orbit, so
        /// whichever of those setters ran last decides its check.
        /// </summary>
        private ArtControlLibrary.ToolStripButtonEx m_dynamicButton;
        /// <summary>
        /// Kept hidden on this form and passed to the parent through EnableMenus.
        /// </summary>
        private QRibbon m_qRibbon;
        private QRibbonPage m_qRibonPage;
        private QRibbonPanel m_activeViewPanel;
        private QRibbonItem m_zoomIn;
        private QRibbonItem m_zoomOut;
        private QRibbonItemGroup m_navigateGroup;
        private QRibbonItem m_zoomSelection;
        private QRibbonItem m_zoom;
        private QRibbonItem m_zoomSheet;
        private QRibbonItem m_zoomExtents;
        private QRibbonPanel m_viewPanel;
        private QRibbonItem m_worldPlanView;
        private QRibbonItemGroup m_orthogonalViewGroup;
        private QRibbonItem m_bottomView;
        private QRibbonItem m_rightView;
        private QRibbonItem m_leftView;
        private QRibbonItem m_NWIsoView;
        private QRibbonItemGroup m_isometricViewGroup;
        private QRibbonItem m_SWIsoView;
        private QRibbonItem m_SEIsoView;
        private QRibbonItem m_NEIsoView;
        private QRibbonPanel m_navigatePanel;
        private QRibbonItem m_pan;
        private QRibbonItem m_orbit;
        private QRibbonPanel m_ribbonPanel3;
        /// <summary>
        /// Ribbon toggle for perspective. It shows the same state as m_perspectiveMenu, and its
        /// click handler reads the menu item's check, not its own.
        /// </summary>
        private QRibbonItem m_viewport3D;

        /// <summary>
        /// Builds the controls and the 3D view but neither binds the parent methods nor creates the
        /// device; both happen in FormDisplay_Load, so commands and mode changes must wait until
        /// the form has loaded.
        /// </summary>
        public FormDisplay()
        {
            // Runs first so that m_viewToolStrip exists for the DPI adjustment below.
            InitializeComponent();

            // With touch mode off and above 96 DPI, the strip is pinned at its current width and
            // 28 px high so auto-sizing cannot change it.
            if (!ArtMessageBox.MessageBoxEx.useTouch && Globals.DPI > 96)
            {
                m_viewToolStrip.MinimumSize = m_viewToolStrip.Size;
                m_viewToolStrip.AutoSize = false;
                m_viewToolStrip.Height = 28;
            }

            // The 3D control is built here rather than in InitializeComponent. Its handlers are
            // wired now, except the second MouseUp handler, which is added only once the device
            // exists.
            this.Art3D = new ART3DX();
            this.Art3D.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Art3D.BackfaceCulling = true;
            this.Art3D.CameraPositionX = 0F;
            this.Art3D.CameraPositionY = 0F;
            this.Art3D.CameraPositionZ = 0F;
            this.Art3D.CameraTargetX = 0F;
            this.Art3D.CameraTargetY = 0F;
            this.Art3D.CameraTargetZ = 0F;
            this.Art3D.Lighting = true;
            // Location and size here are provisional; FormDisplay_Load resizes the control to the
            // client area once the device exists.
            this.Art3D.Location = new Point(39, 43);
            this.Art3D.Name = "Art3D";
            this.Art3D.Paused = false;
            this.Art3D.Size = new Size(986, 331);
            this.Art3D.TabIndex = 3;
            this.Art3D.WireFrame = false;
            this.Art3D.WorldAngleX = 0F;
            this.Art3D.WorldAngleY = 0F;
            this.Art3D.WorldAngleZ = 0F;
            this.Art3D.ZFarPlane = 10000F;
            this.Art3D.ZNearPlane = 0.001F;
            this.Art3D.MouseWheel += new MouseEventHandler(Art3D_MouseWheel);
            this.Art3D.MouseLeave += new EventHandler(Art3D_MouseLeave);
            // Every move publishes the world position under the cursor and drives orbit and pan
            // drags.
            this.Art3D.MouseMove += new MouseEventHandler(pictureBoxArt3D_MouseMove);
            this.Art3D.KeyUp += new KeyEventHandler(Art3D_KeyUp);
            // Records the press point, prepares the active mode and forwards the press to the host
            // through m_cg_Main.
            this.Art3D.MouseDown += new MouseEventHandler(pictureBoxArt3D_MouseDown);
            this.Art3D.MouseHover += new EventHandler(Art3D_MouseHover);
            // pictureBoxArt3D_MouseUp is subscribed here, before Art3D_MouseUp is added in
            // FormDisplay_Load. It therefore runs first on every release and stores the
            // m_lastMouseCoordinates that Art3D_MouseUp reads for the zoom window.
            this.Art3D.MouseUp += new MouseEventHandler(pictureBoxArt3D_MouseUp);
            this.Art3D.MouseEnter += new EventHandler(Art3D_MouseEnter);
            this.Art3D.KeyDown += new KeyEventHandler(Art3D_KeyDown);
            this.Controls.Add(this.Art3D);

            m_bZoomStopTimerRunning = false;
            m_zoomStopTimerStart = DateTime.Now;
            m_updateTime = DateTime.Now;
            // The zoom-stop timer starts disabled and is enabled by each zoom step in Execute.
            m_zoomStopTimer = new Timer();
            m_zoomStopTimer.Tick += new EventHandler(m_zoomStopTimer_Tick);
            // Matches the 100 ms quiet period checked in m_zoomStopTimer_Tick.
            m_zoomStopTimer.Interval = 100;

            m_perventativeCommand = string.Empty;
            m_historyVariable = string.Empty;
            m_forDisplayData = new ArrayList();
            // The list keeps at least one entry so index 0 can be read before any command arrives.
            m_forDisplayData.Add(string.Empty);
            // Assigned from the parent in CreateLocalCommandGroup during FormDisplay_Load.
            m_cg_Main = null;
            m_zoomWindow = false;
            m_displayShiftKeyModifier = 0;

            m_cursorZoom = null;
            // The zoom cursor is read from the resource bytes through a memory stream, which the
            // using block disposes once the Cursor has been built.
            using (MemoryStream ms = new MemoryStream(Properties.Resources.ZoomWindowCursor))
            {
                if (ms != null)
                {
                    m_cursorZoom = new Cursor(ms);
                }
            }
            // The pan and orbit cursors are built from icon handles of the small toolbar bitmaps.
            m_cursorPan = new Cursor(Properties.Resources.PanSmall.GetHicon());
            m_cursorOrbit = new Cursor(Properties.Resources.OrbitSmall.GetHicon());
        }

        /// <summary>
        /// Screen to world through the 3D control; ConvertToMouseCoordinates goes the other way.
        /// </summary>
        public VectorPair ConvertMouseCoordinates(MousePoint pt)
        {
            return Art3D.ConvertMouseCoordinates(pt);
        }

        public VectorPair ConvertToMouseCoordinates(VectorPair p)
        {
            // The result's xreal and yreal are screen x and y, which is how ZoomScaled,
            // ZoomEntities and ReZoom read them.
            return Art3D.ConvertToMouseCoordinates(p);

        }
        public void SetDataBase(ArtTSDataBase db)
        {
            // The database handed over here is what ZoomSelection later reads back through
            // GetDataBase.
            Art3D.SetDataBase(db);
        }
        [Bindable(true), Category("View"), Description("Zoom window.")]
        public bool ZoomWindow
        {
            get { return m_zoomWindow; }
            // Switching on first stops pan and orbit through ResetZooms, then takes over the
            // context menu's Finish and Cancel entries and swaps the cursor.
            set
            {
                if (value)
                {
                    // The ready message goes out before ResetZooms, so any GRTEXT 24 messages from
                    // modes being stopped follow it.
                    this.m_cg_Main.Execute("(GRTEXT 23 Ready)");
                    ResetZooms(eMultiAction.ZoomWindow);
                    // The context menu entries are set before the cursor is swapped; the cancel
                    // command set here is not cleared when the mode ends.
                    SettingsData.Globals.ContextMenuFinishText = "Finish";
                    SettingsData.Globals.ContextMenuFinishCommand = null;
                    SettingsData.Globals.ContextMenuCancelCommand = "Cancel";
                    (this.Art3D).Cursor = m_cursorZoom;
                }
                else
                {
                    // Cursor and Finish text are restored only when the mode was actually on. The
                    // GRTEXT 24 message is sent on every switch-off.
                    if (m_zoomWindow)
                    {
                        SettingsData.Globals.ContextMenuFinishText = "Finish";
                        SettingsData.Globals.ContextMenuFinishCommand = null;
                        (this.Art3D).Cursor = System.Windows.Forms.Cursors.Default;
                    }
                    // Sent even when the mode was already off; ResetZooms avoids that by reading
                    // the property before stopping a mode.
                    this.m_cg_Main.Execute("(GRTEXT 24 ''Command: \" +stick + \"'')");
                }

                 // The field is written last, so during ResetZooms and the restore above the
                 // getter still reports the previous state.
                 m_zoomWindow = value;
            }
        }

        [Bindable(true), Category("View"), Description("Pan Window")]
        public bool PanWindow
        {
            get { return m_panWindow; }
            set
            {
                // The toolbar button and the ribbon item both mirror the mode and are set again at
                // the end.
                m_panButton.Checked = value;
                m_pan.Checked = value;
                if (value)
                {
                    this.m_cg_Main.Execute("(GRTEXT 23 Ready)");
                    // A middle-button orbit is not stopped here, because ResetZooms checks
                    // OrbitWindow only.
                    ResetZooms(eMultiAction.PanWindow);
                    SettingsData.Globals.ContextMenuFinishText = "Finish";
                    SettingsData.Globals.ContextMenuFinishCommand = null;
                    SettingsData.Globals.ContextMenuCancelCommand = "Cancel";
                    (this.Art3D).Cursor = m_cursorPan;
                }
                else
                {
                    if (m_panWindow)
                    {
                        SettingsData.Globals.ContextMenuFinishText = "Finish";
                        SettingsData.Globals.ContextMenuFinishCommand = null;
                        (this.Art3D).Cursor = System.Windows.Forms.Cursors.Default;
                    }
                    // Clearing this lets the pan button start pan mode again.
                    m_bPanWindow = false;
                    // Sent on every switch-off, including the one Art3D_MouseUp makes at the end
                    // of a pan drag.
                    this.m_cg_Main.Execute("(GRTEXT 24 ''Command: \" +stick + \"'')");
                }
                m_panButton.Checked = value;
                m_pan.Checked = value;
                m_panWindow = value;
            }
        }
        [Category("View"), Description("Orbit Window"), Bindable(true)]
        public bool OrbitWindow
        {
            get { return m_orbitWindow; }
            set
            {
                // Smooth camera is paused for as long as the mode is on, and resumed on switch-off
                // only if the mode was on.
                if (value)
                {
                    this.m_cg_Main.Execute("(GRTEXT 23 Ready)");
                    // Stops zoom window and pan; a middle-button orbit keeps its own flag.
                    ResetZooms(eMultiAction.OrbitWindow);
                    SettingsData.Globals.ContextMenuFinishText = "Finish";
                    SettingsData.Globals.ContextMenuFinishCommand = null;
                    SettingsData.Globals.ContextMenuCancelCommand = "Cancel";
                    (this.Art3D).Cursor = m_cursorOrbit;
                    Art3D.m_CurrentView.PauseSmoothCamera = true;
                }
                else
                {
                    if (m_orbitWindow)
                    {
                        Art3D.m_CurrentView.PauseSmoothCamera = false;
                        SettingsData.Globals.ContextMenuFinishText = "Finish";
                        SettingsData.Globals.ContextMenuFinishCommand = null;
                        (this.Art3D).Cursor = System.Windows.Forms.Cursors.Default;
                    }
                   this.m_cg_Main.Execute("(GRTEXT 24 ''Command: \" +stick + \"'')");
                }
                // The orbit button and ribbon item are updated on both paths, after any host
                // message.
                m_dynamicButton.Checked = value;
                m_orbit.Checked = value;
                m_orbitWindow = value;
            }
        }

        [Category("View"), Bindable(true), Description("Orbit Window")]
        public bool OrbitWindowWMouse
        {
            get { return m_orbitWindowWMouse; }
            set
            {
                // Middle-button orbit sends no host messages and keeps the cursor. It only pauses
                // smooth camera and shares the orbit button checks with OrbitWindow.
                if (value)
                    Art3D.m_CurrentView.PauseSmoothCamera = true;
                else if (m_orbitWindowWMouse)
                    Art3D.m_CurrentView.PauseSmoothCamera = false;

                m_dynamicButton.Checked = value;
                m_orbit.Checked = value;
                m_orbitWindowWMouse = value;
            }
        }
        private void ResetZooms()
        {
            // Used by OnLoseActivation and by the ESCAPE command in Execute.
            ResetZooms(eMultiAction.ResetZooms);
        }

        /// <summary>
        /// Each stop goes through the property setter, so the host receives its GRTEXT message and
        /// the cursor is restored.
        /// </summary>
        private void ResetZooms(eMultiAction perform)
        {
            // Example: ResetZooms(PanWindow) while zoom window and orbit are on stops both and
            // leaves pan as it is. Only the three properties are read, so a middle-button orbit is
            // never stopped here.
            if (perform != eMultiAction.ZoomWindow && ZoomWindow)
                StopZoomWindow();
            if (perform != eMultiAction.PanWindow && PanWindow)
                StopPanWindow();
            if (perform != eMultiAction.OrbitWindow && OrbitWindow)
                StopOrbitWindow();
        }

        private void StopZoomWindow()
        {
            // Goes through the property so the setter restores the cursor and finish text and
            // sends the host message.
            this.ZoomWindow = false;
        }

        private void StopPanWindow()
        {
            this.PanWindow = false;
        }

        private void StopOrbitWindow()
        {
            this.OrbitWindow = false;
        }

        /// <summary>
        /// Requires MdiParent to be set. m_cg_Main is fetched once and kept across later calls.
        /// </summary>
        private void CreateLocalCommandGroup()
        {
            // MdiParent must be set; with no parent, GetType throws NullReferenceException.
            Type frmType = this.MdiParent.GetType();

            // GetMethod returns null when the parent has no public instance method of that name,
            // and throws AmbiguousMatchException when it has overloads of it.
            Send_Text = frmType.GetMethod("Send_Text",
                BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.InvokeMethod);

            DisableToolbar = frmType.GetMethod("DisableToolbar",
               BindingFlags.Instance | BindingFlags.Public
                   | BindingFlags.InvokeMethod);

            EnableMenus = frmType.GetMethod("EnableMenus",
                BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.InvokeMethod);

            EnableToolbar = frmType.GetMethod("EnableToolbar",
                BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.InvokeMethod);

            DisableMenus = frmType.GetMethod("DisableMenus",
                BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.InvokeMethod);

            GetToolShopFormMainProerty = frmType.GetMethod("GetToolShopFormMainProerty",
                    BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.InvokeMethod);

            Menu_WaitCursor = frmType.GetMethod("Menu_WaitCursor",
                BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.InvokeMethod);

            // The property name "cg_Main" is passed as the single argument.
            if (m_cg_Main == null)
                m_cg_Main = (ToolShop.FormMain)GetToolShopFormMainProerty.Invoke(this.MdiParent, new object[] { "cg_Main" });
        }

        /// <summary>
        /// Cancels any zoom, pan or orbit mode.
        /// </summary>
        public void OnLoseActivation()
        {
            ResetZooms();
        }
        /// <summary>
        /// Checks the 3D view button and passes it to the parent's Menu_WaitCursor.
        /// </summary>
        private void ActivateView()
        {
            if (!m_viewButton.Checked)
                 m_viewButton.Checked = true;
            object[] args = new object[] { m_viewButton };
            // The parent receives the button as its single argument.
            Menu_WaitCursor.Invoke(this.MdiParent, args);
        }

        /// <summary>
        /// CreateLocalCommandGroup must run before every later step, because each of them invokes a
        /// MethodInfo it fills. The view button's Tag carries this form, so whoever receives the
        /// button can reach the window.
        /// </summary>
        private void FormDisplay_Load(object sender, EventArgs e)
        {
            ((System.Windows.Forms.ToolStripItem)this.m_viewButton).Tag = this;
            // Binding the parent methods first is required: EnableViewButtons, InitializeToolbars
            // and the EnableMenus call below all invoke handles it fills.
            CreateLocalCommandGroup();
            EnableViewButtons();
            InitializeToolbars();

            object[] args = new object[] { m_qRibbon };

            // The ribbon itself is handed to the parent; on this form it stays hidden.
            EnableMenus.Invoke(this.MdiParent, args);

            // Opaque stops the form painting its own background; the 3D control is sized below to
            // cover the client area.
            this.SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);

            // On success the control is sized and display updates are switched on; on failure the
            // application exits.
            if (SetupDisplay())
            {
                WindowState = FormWindowState.Maximized;

                Rectangle bounds = new Rectangle();

                // The control takes the whole client rectangle, starting at its origin.
                bounds.Location = new Point(this.ClientRectangle.Left, this.ClientRectangle.Top);
                bounds.Width = this.ClientRectangle.Width;
                bounds.Height = this.ClientRectangle.Height;

                // A zero client size falls back to 116 x 116 so the control never gets an empty
                // area.
                if (bounds.Width == 0)
                    bounds.Width = 116;
                if (bounds.Height == 0)
                    bounds.Height = 116;

                this.Art3D.Left = bounds.Left;
                this.Art3D.Top = bounds.Top;
                this.Art3D.Width = bounds.Width;
                this.Art3D.Height = bounds.Height;

                // Display updates start only after the control has its final bounds.
                Art3D.SuspendDisplayUpdate = false;
                this.WindowState = System.Windows.Forms.FormWindowState.Maximized;

                // Added only when the device was created; it runs after pictureBoxArt3D_MouseUp.
                this.Art3D.MouseUp += new MouseEventHandler(Art3D_MouseUp);
            }
            else
            {
                // Without a 3D device the whole application exits, not just this window.
                System.Windows.Forms.Application.Exit();
            }
        }

        private bool SetupDisplay()
        {
            // A false result from Create3DDevice makes FormDisplay_Load exit the application.
            if (!Art3D.Create3DDevice(this.Art3D))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The local strips stay hidden; the view strip is handed to the parent's DisableToolbar
        /// instead.
        /// </summary>
        private void InitializeToolbars()
        {
            m_toolStrip1.Visible = false;
            m_navigateToolStrip.Visible = false;
            m_panOrbitToolStrip.Visible = false;

            object[] args = new object[] { m_viewToolStrip };
            DisableToolbar.Invoke(this.MdiParent, args);
        }

        private void EnableViewButtons()
        {
            object[] args = new object[] { m_viewButtons };
            EnableToolbar.Invoke(this.MdiParent, args);
        }

        /// <summary>
        /// Does nothing while smooth camera is on.
        /// </summary>
        private void RefreshDisplay()
        {
            // Camera commands call this after moving the camera; the two flags ask the control for
            // a data refresh and a redraw.
            if (!Art3D.m_CurrentView.SmoothCamera)
            {
                Art3D.DataSetDataChanged = true;
                Art3D.UpdateDisplay = true;
            }
        }

        /// <summary>
        /// Acts only when the global smooth-camera setting is off. Each zoom pushes m_updateTime
        /// forward, so the refresh waits for the first tick more than 100 ms after the last zoom.
        /// </summary>
        private void m_zoomStopTimer_Tick(object sender, EventArgs e)
        {
            // With the global smooth-camera setting on, ticks do nothing and the timer keeps
            // running.
            if (!SettingsData.Globals.UseSmoothCamera)
            {
                int interval = 100;
                if (m_bZoomStopTimerRunning)
                {
                    // Example: zoom steps at 0 ms and 80 ms with ticks at 100 ms and 200 ms: the
                    // first tick sees 20 ms and waits, the second sees 120 ms and refreshes.
                    if ((DateTime.Now - m_updateTime).TotalMilliseconds > interval)
                    {
                        // The timer stops before the check, so a refresh refused by
                        // IsItOKToRefreshData is not retried here.
                        m_zoomStopTimer.Enabled = false;
                        m_bZoomStopTimerRunning = false;
                        if (Art3D.IsItOKToRefreshData())
                        {
                            Art3D.DataSetDataChanged = true;
                            Art3D.UpdateDisplay = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses one command line and dispatches it. A line that does not end in '\r' or '\n' is
        /// ignored and null is returned. UIBUSINESS returns the busy flag; every other command
        /// returns null. Text for the host is gathered in args[0] and sent once at the end.
        /// </summary>
        public object Execute(string cmd)
        {
            // Example: "PLANVIEW\r" runs Look_WorldPlan, refreshes, sends "v:n\r" to the parent
            // through Send_Text and returns null.
            string tCurrentExecutionString = cmd;
            string s = null;
            char c = '\0';
            string sCommand = string.Empty;
            string sXYZ = string.Empty;
            int CommandsCount = 0;
            // Single argument array for Send_Text at the end; a branch that fills args[0] is what
            // makes anything get sent.
            object[] args = new object[1];
            // Every call starts from a fresh field list, so values carry over between calls only
            // through m_perventativeCommand.
            m_forDisplayData.Clear();
            m_forDisplayData.Add(string.Empty);
            args[0] = string.Empty;

            // An empty line returns null after resetting only the field list; the pending command
            // and history marker are untouched.
            if (tCurrentExecutionString.Length > 0)
            {
                // Only the last character is tested here, so "PLANVIEW" without a terminator is
                // ignored.
                s = tCurrentExecutionString.Substring(tCurrentExecutionString.Length - 1,
                    1);
                c = Convert.ToChar(s);
                if (c == '\n' || c == '\r')
                {
                    // Parsing stops at the first CR or LF. A ',' opens a new field; '+', '-', '.',
                    // '/' and digits go into the current field until a name has begun, then into
                    // the name (ZOOM_27, N/W_ISO_VIEW); ':' discards the name read so far;
                    // any other printable character goes into the name. Example: "30,ORBITLEFT\r"
                    // gives fields "30", "" and name ORBITLEFT, and "p:25\r" gives field "25" with
                    // an empty name. Values must be plain decimals written with '.'; an exponent
                    // letter such as 'E' would go into the name.
                    for (int tPos = 0; tPos < tCurrentExecutionString.Length; tPos++)
                    {
                        s = tCurrentExecutionString.Substring(tPos, 1);
                        c = Convert.ToChar(s);
                        // CommandsCount is the index of the field being filled, so it equals
                        // m_forDisplayData.Count - 1 throughout parsing. Example:
                        // "10,20,30,ZOOM_IN\r" gives fields "10", "20", "30" and the empty fourth
                        // opened by the last comma, with name ZOOM_IN.
                        if (c == ',')
                        {
                            // something new so set up a new entry
                            m_forDisplayData.Add(string.Empty);
                            CommandsCount++;
                        }
                        else if (c > '*' && c < ':' && sCommand.Length == 0)
                        {
                            // assumed a number
                            m_forDisplayData[CommandsCount] += s;
                        }
                        else if (c == ':')
                        {
                            sCommand = string.Empty;
                        }
                        else if (c > 31)
                        {
                            // letter
                            sCommand += s;
                        }
                        else if (c == '\n' || c == '\r')
                        {
                            break;
                        }
                    }
                    // Guarantees the trailing empty entry, e.g. "25\r" becomes "25", "" with Count
                    // 2.
                    if (((string)m_forDisplayData[m_forDisplayData.Count - 1]).Length > 0)
                    {
                        m_forDisplayData.Add(string.Empty);
                    }

                    // Upper-casing lets "planview\r" match PLANVIEW; the string.Compare calls
                    // below are case-sensitive.
                    sCommand = sCommand.ToUpper();
                    // Trim removes the outer spaces, so " zoom_in \r" becomes ZOOM_IN.
                    sCommand = sCommand.Trim();

                    // A line with numbers but no name continues the pending command, e.g. "25\r"
                    // after a PANBYYARDS prompt.
                    if (sCommand.Length == 0)
                        sCommand = m_perventativeCommand;

                    // First field as text; empty when the line had no numbers.
                    sXYZ = m_forDisplayData[0].ToString();

                    // These notifications record themselves in m_historyVariable and then rerun
                    // the pending command, which reads that marker.
                    if (string.Compare(sCommand, "IMPORTCOMPLETE") == 0)
                    {
                        // A notification with nothing pending leaves sCommand empty, which the
                        // empty-command branch below handles by clearing the fields.
                        m_historyVariable = sCommand;
                        sCommand = m_perventativeCommand;
                    }
                    else if (string.Compare(sCommand, "SEGMENTCOMPLETE") == 0)
                    {
                        m_historyVariable = sCommand;
                        sCommand = m_perventativeCommand;
                    }
                    else if (string.Compare(sCommand, "SHEETSIZECHANGED") == 0)
                    {
                        m_historyVariable = sCommand;
                        sCommand = m_perventativeCommand;
                    }
                    else if (string.Compare(sCommand, "ZOOM") == 0)
                    {
                        m_historyVariable = sCommand;
                        sCommand = m_perventativeCommand;
                        // Requires a numeric fourth field. A positive value zooms in; zero or a
                        // negative value zooms out. Example: "400,300,0,120,ZOOM\r" zooms in
                        // around screen point 400,300.
                        int tTest = Convert.ToInt32(m_forDisplayData[3]);
                        // Convert.ToInt32 turns "120" into 120; a decimal such as "120.5" or an
                        // empty field throws FormatException, and fewer than four entries throw
                        // ArgumentOutOfRangeException.
                        if (tTest > 0)
                        {
                            sCommand = "ZOOM_IN";
                        }
                        else
                            sCommand = "ZOOM_OUT";
                    }
                    else if (string.Compare(sCommand, "ZOOMIN") == 0)
                    {
                        m_historyVariable = sCommand;
                        sCommand = m_perventativeCommand;
                        // ZOOMIN and ZOOMOUT map straight to the fixed-step zoom, replacing the
                        // pending command just read.
                        sCommand = "ZOOM_IN";
                    }
                    else if (string.Compare(sCommand, "ZOOMOUT") == 0)
                    {
                        m_historyVariable = sCommand;
                        sCommand = m_perventativeCommand;
                        sCommand = "ZOOM_OUT";
                    }
                    else
                    {
                        // Any other command clears the marker, which makes ZoomScaled and ReZoom
                        // treat stored values as world coordinates.
                        m_historyVariable = string.Empty;
                    }

                    // Returns before anything is sent to the host.
                    if (string.Compare(sCommand, "ABORTWORK") == 0)
                    {
                        // Cancels the display worker and returns without sending anything; the
                        // pending command and history marker have already been updated above.
                        Art3D.AbortDisplayWorker();
                        return null;
                    }

                    if (string.Compare(sCommand, "UIBUSINESS") == 0)
                    {
                        // The only command with a non-null result, a boxed bool.
                        return Art3D.IsDisplayBusy;
                    }

                    if (string.Compare(sCommand, "DISPOSE") == 0)
                    {
                        if (Art3D != null)
                        {
                            Art3D.DisposeRender();
                        }
                    }
                    else if (string.Compare(sCommand, "ADDLISTENER") == 0)
                    {
                        Art3D.AddDisplayDataSetChangedEventHandler();
                    }
                    else if (string.Compare(sCommand, "REMOVELISTENER") == 0)
                    {
                        Art3D.RemoveDisplayDataSetChangedEventHandler();
                    }
                    else if (string.Compare(sCommand, "SUSPENDUPDATE") == 0)
                    {
                        // Stops display updates until RESUMEUPDATE; FormDisplay_Load also clears
                        // this flag once the device exists.
                        Art3D.SuspendDisplayUpdate = true;
                    }
                    else if (string.Compare(sCommand, "RESUMEUPDATE") == 0)
                    {
                        Art3D.SuspendDisplayUpdate = false;
                    }
                    else if (string.Compare(sCommand, "UPDATEDISPLAY") == 0)
                    {
                        Art3D.UpdateDisplay = true;
                    }
                    else if (string.Compare(sCommand, "UPDATEDISPLAYTRADITIONAL") == 0)
                    {
                        Art3D.UpdateDisplayTraditional();
                    }
                    else if (string.Compare(sCommand, "PAINTART3D") == 0)
                    {
                        // Paints at once through PaintDisplay instead of only flagging
                        // UpdateDisplay.
                        Art3D.PaintDisplay(new RenderingEventArgs(true, RenderEnum.Paint));
                    }
                    else if (string.Compare(sCommand, "UPDATEDISPLAYCRITICAL") == 0)
                    {
                        Art3D.UpdateDisplayCritical();
                    }
                    else if (string.Compare(sCommand, "DISABLEUI") == 0)
                    {
                        Art3D.DisableUI();
                    }
                    else if (string.Compare(sCommand, "ENABLEUI") == 0)
                    {
                        Art3D.EnableUI();
                    }
                    else if (string.Compare(sCommand, "RESETNEWDRAWINGFLAG") == 0)
                        Art3D.m_newDrawingLoaded = true;
                    else if (string.Compare(sCommand, "REMOVEDRAGLINE") == 0)
                    {
                        Art3D.DrawDragLine = false;
                        Art3D.UpdateDisplay = true;
                    }
                    else if (string.Compare(sCommand, "ADDDRAGLINE") == 0)
                    {
                        Art3D.DrawDragLine = true;
                        Art3D.UpdateDisplay = true;
                    }
                    else if (string.Compare(sCommand, "ADDHIGHLIGHTBOX") == 0)
                    {
                        Art3D.DrawDragBox = true;
                        Art3D.UpdateDisplay = true;
                    }
                    else if (string.Compare(sCommand, "REMOVEHIGHLIGHTBOX") == 0)
                    {
                        Art3D.DrawDragBox = false;
                        Art3D.UpdateDisplay = true;
                    }
                    else if (string.Compare(sCommand, "UPDATESELECTIONRECT") == 0)
                    {
                        // Needs exactly four values, as in "x1,y1,x2,y2,UPDATESELECTIONRECT\r".
                        // Any other count leaves the box unchanged.
                        if (m_forDisplayData.Count == 5)
                        {
                            // Convert.ToSingle parses each string field with the current culture.
                            m_selectionStart.screenX = Convert.ToSingle(m_forDisplayData[0]);
                            m_selectionStart.screenY = Convert.ToSingle(m_forDisplayData[1]);
                            m_selectionEnd.screenX = Convert.ToSingle(m_forDisplayData[2]);
                            m_selectionEnd.screenY = Convert.ToSingle(m_forDisplayData[3]);
                            Art3D.StoreSelectionStartCoordinates(m_selectionStart);
                            Art3D.StoreSelectionEndCoordinates(m_selectionEnd);
                            // The box stays drawn until REMOVESELECTIONRECT.
                            Art3D.DrawSelectionBox = true;
                            Art3D.UpdateDisplay = true;
                        }
                    }
                    else if (string.Compare(sCommand, "REMOVESELECTIONRECT") == 0)
                    {
                        Art3D.DrawSelectionBox = false;
                        Art3D.UpdateDisplay = true;
                    }
                    else if (string.Compare(sCommand, "ADDSELECTIONRECT") == 0)
                    {
                        Art3D.DrawSelectionBox = true;
                        Art3D.UpdateDisplay = true;
                    }
                    else if (string.Compare(sCommand, "ADDPERSPECTIVE") == 0)
                    {
                        // ADDPERSPECTIVE turns Perspective off, clears both toggles and reports
                        // "r:\r"; REMOVEPERSPECTIVE below does the reverse and reports "p:\r".
                        args[0] = "r:\r";
                        this.m_perspectiveMenu.Checked = false;
                        this.m_viewport3D.Checked = false;
                        Art3D.m_CurrentView.Perspective = false;
                        Art3D.UpdateDisplay = true;
                    }
                    else if (string.Compare(sCommand, "REMOVEPERSPECTIVE") == 0)
                    {
                        args[0] = "p:\r";
                        this.m_perspectiveMenu.Checked = true;
                        this.m_viewport3D.Checked = true;
                        Art3D.m_CurrentView.Perspective = true;
                        Art3D.UpdateDisplay = true;
                    }
                    else if (string.Compare(sCommand, "ADDSMOOTHCAMERA") == 0)
                    {
                        // With smooth camera on, RefreshDisplay and the shallow redraws after zoom
                        // steps do nothing.
                        Art3D.m_CurrentView.SmoothCamera = true;
                    }
                    else if (string.Compare(sCommand, "REMOVESMOOTHCAMERA") == 0)
                    {
                        Art3D.m_CurrentView.SmoothCamera = false;
                    }
                    else if (string.Compare(sCommand, "ZOOM_IN") == 0)
                    {
                        // The running display worker is cancelled and only a shallow redraw is
                        // done now. The zoom-stop timer runs the full data refresh once zooming
                        // pauses.
                        m_updateTime = System.DateTime.Now;
                        Art3D.CancelDisplayWorker();
                        // Fixed strength 10. ZoomScaled takes its point from the fields, or from
                        // the view centre when the line had none.
                        ZoomScaled(1, 10F);
                        if (!Art3D.m_CurrentView.SmoothCamera)
                        {
                            Art3D.UpdateDisplayShallow();
                        }
                        m_bZoomStopTimerRunning = true;
                        m_zoomStopTimer.Enabled = true;
                        m_zoomStopTimerStart = m_updateTime;
                    }
                    else if (string.Compare(sCommand, "ZOOM_OUT") == 0)
                    {
                        m_updateTime = System.DateTime.Now;
                        Art3D.CancelDisplayWorker();
                        ZoomScaled(2, 10F);
                        if (!Art3D.m_CurrentView.SmoothCamera)
                        {
                            Art3D.UpdateDisplayShallow();
                        }
                        m_bZoomStopTimerRunning = true;
                        m_zoomStopTimer.Enabled = true;
                        m_zoomStopTimerStart = System.DateTime.Now;
                    }
                    else if (string.Compare(sCommand, "ZOOM_SCALED") == 0)
                    {
                        sCommand = "ZOOM_IN";
                        m_updateTime = System.DateTime.Now;
                        Art3D.CancelDisplayWorker();
                        // The strength field is truncated to a whole number: 2.6 zooms by 2, and
                        // anything below 1 becomes 0, for which ZoomScaled does nothing.
                        ZoomScaled(1,
                            (int)Convert.ToDouble(m_forDisplayData[3].ToString()));
                        if (!Art3D.m_CurrentView.SmoothCamera)
                        {
                            Art3D.UpdateDisplayShallow();
                        }
                        m_bZoomStopTimerRunning = true;
                        m_zoomStopTimer.Enabled = true;
                        m_zoomStopTimerStart = System.DateTime.Now;
                    }
                    else if (string.Compare(sCommand, "ZOOM_SCALED_OUT") == 0)
                    {
                        sCommand = "ZOOM_OUT";
                        m_updateTime = System.DateTime.Now;
                        Art3D.CancelDisplayWorker();
                        ZoomScaled(2,
                            (int)Convert.ToDouble(m_forDisplayData[3].ToString()));
                        if (!Art3D.m_CurrentView.SmoothCamera)
                        {
                            Art3D.UpdateDisplayShallow();
                        }
                        m_bZoomStopTimerRunning = true;
                        m_zoomStopTimer.Enabled = true;
                        m_zoomStopTimerStart = System.DateTime.Now;
                    }
                    else if (string.Compare(sCommand, "ZOOM_RE") == 0)
                    {
                        // Example: "ZOOM_RE\r" with no fields asks the host for zoom extents,
                        // while "x1,y1,x2,y2,ZOOM_RE\r" zooms to that box read as world
                        // coordinates, because ZOOM_RE leaves the marker empty.
                        ReZoom();
                    }
                    else if (string.Compare(sCommand, "ZOOM_SEL") == 0)
                    {
                        ZoomSelection();
                    }
                    else if (string.Compare(sCommand, "ZOOM_EXT") == 0)
                    {
                        // Extents and sheet zooms are set by the view object and then refreshed.
                        ZoomExtents();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "ZOOM_27") == 0)
                    {
                        ZoomTo27Sheet();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "ZOOM_WINDOW") == 0)
                    {
                        // Moves the given screen point to the view centre. Needs two numeric
                        // fields.
                        MouseWindowFactor(float.Parse(m_forDisplayData[0].ToString()),
                            float.Parse(m_forDisplayData[1].ToString()));
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "SHOWCUTORDER") == 0)
                    {
                        Art3D.ShowCutOrder = true;
                        Art3D.UpdateDisplay = true;
                    }
                    else if (string.Compare(sCommand, "HIDECUTORDER") == 0)
                    {
                        Art3D.ShowCutOrder = false;
                        Art3D.UpdateDisplay = true;
                    }
                    else if (string.Compare(sCommand, "ADDCUTORDER") == 0)
                    {
                        // The delayed and internal variants are handled entirely by the control.
                        Art3D.ShowCutOrderOnDelayed();
                    }
                    else if (string.Compare(sCommand, "REMOVECUTORDER") == 0)
                    {
                        Art3D.ShowCutOrderOffDelayed();
                    }
                    else if (string.Compare(sCommand, "ADDCUTORDERINTERNAL") == 0)
                    {
                        Art3D.ShowCutOrderOnInternal();
                    }
                    else if (string.Compare(sCommand, "REMOVECUTORDERINTERNAL") == 0)
                    {
                        Art3D.ShowCutOrderOffInternal();
                    }
                    else if (string.Compare(sCommand, "ADDCUTPATH") == 0)
                    {
                        Art3D.ShowCutOrderPath = true;
                        Art3D.UpdateDisplay = true;
                    }
                    else if (string.Compare(sCommand, "REMOVECUTPATH") == 0)
                    {
                        Art3D.ShowCutOrderPath = false;
                        Art3D.UpdateDisplay = true;
                    }
                    else if (string.Compare(sCommand, "ADDFREEZECAMERA") == 0)
                        Art3D.m_CurrentView.FreezeCamera = true;
                    else if (string.Compare(sCommand, "REMOVEFREEZECAMERA") == 0)
                        Art3D.m_CurrentView.FreezeCamera = false;
                    else if (string.Compare(sCommand, "REMOVEFREEZECAMERA_LATER") == 0)
                        Art3D.m_CurrentView.FreezeCameraOffDelayed();
                    else if (string.Compare(sCommand, "REMOVEFREEZECAMERA_INTERNAL") == 0)
                        Art3D.m_CurrentView.FreezeCameraOffInternal();
                    else if (string.Compare(sCommand, "PLANVIEW") == 0)
                    {
                        // Each view command moves the camera and also reports the chosen view to
                        // the host.
                        args[0] = "v:n\r";
                        Art3D.m_CurrentView.Look_WorldPlan();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "BOWLVIEW") == 0)
                    {
                        args[0] = "v:p\r";
                        Art3D.m_CurrentView.Look_Bottom();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "LEFTVIEW") == 0)
                    {
                        args[0] = "v:l\r";
                        Art3D.m_CurrentView.Look_Left();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "RIGHTVIEW") == 0)
                    {
                        args[0] = "v:r\r";
                        Art3D.m_CurrentView.Look_Right();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "FRONTVIEW") == 0)
                    {
                        args[0] = "v:f\r";
                        Art3D.m_CurrentView.Look_Front();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "BACKVIEW") == 0)
                    {
                        args[0] = "v:b\r";
                        Art3D.m_CurrentView.Look_Back();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "N/W_ISO_VIEW") == 0)
                    {
                        args[0] = "v:n/w\r";
                        Art3D.m_CurrentView.Look_Isometric_SE();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "S/E_ISO_VIEW") == 0)
                    {
                        args[0] = "v:s/e\r";
                        Art3D.m_CurrentView.Look_Isometric_SW();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "S/W_ISO_VIEW") == 0)
                    {
                        args[0] = "v:s/w\r";
                        Art3D.m_CurrentView.Look_Isometric_NE();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "N/E_ISO_VIEW") == 0)
                    {
                        args[0] = "v:n/e\r";
                        Art3D.m_CurrentView.Look_Isometric_NW();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "_N/W_ISO_VIEW") == 0)
                    {
                        args[0] = "v:_n/w\r";
                        Art3D.m_CurrentView.Look_Isometric_NegSE();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "_S/E_ISO_VIEW") == 0)
                    {
                        args[0] = "v:_s/e\r";
                        Art3D.m_CurrentView.Look_Isometric_NegSW();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "_S/W_ISO_VIEW") == 0)
                    {
                        args[0] = "v:_s/w\r";
                        Art3D.m_CurrentView.Look_Isometric_NegNE();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "_N/E_ISO_VIEW") == 0)
                    {
                        args[0] = "v:_n/e\r";
                        Art3D.m_CurrentView.Look_Isometric_NegNW();
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "PANBYYARDS") == 0)
                    {
                        // Without a distance, the command stays pending and the host is prompted
                        // with "p:\r0,r?\r". A later "25\r" moves the camera forward by 25, sends
                        // "p:25,r\r" and clears the pending state.
                        m_perventativeCommand = "PANBYYARDS";
                        args[0] = "p:\r";
                        if (sXYZ.Length > 0)
                        {
                            // Only the first field is used, so "25,40\r" moves by 25.
                            Art3D.m_CurrentView.MoveForwards(Convert.ToSingle(sXYZ));
                            args[0] = "p:" + sXYZ;
                            args[0] = (string)args[0] + ",r\r";
                            m_perventativeCommand = string.Empty;
                            RefreshDisplay();
                        }
                        else
                            args[0] = (string)args[0] + "0,r?\r";
                    }
                    else if (string.Compare(sCommand, "ZOOMINYARDS") == 0)
                    {
                        // Same prompt-and-continue pattern as PANBYYARDS, moving backwards and
                        // replying with "z:".
                        m_perventativeCommand = "ZOOMINYARDS";
                        args[0] = "z:\r";
                        if (sXYZ.Length > 0)
                        {
                            Art3D.m_CurrentView.MoveBackwards(Convert.ToSingle(sXYZ));
                            args[0] = "z:" + sXYZ;
                            args[0] = (string)args[0] + ",r\r";
                            m_perventativeCommand = string.Empty;
                            RefreshDisplay();
                        }
                        else
                            args[0] = (string)args[0] + "0,r?\r";
                    }
                    else if (string.Compare(sCommand, "SLIDELEFT") == 0)
                    {
                        // Slide and orbit commands send their own reply inside SlideCamera and
                        // SwivelCamera, so args[0] stays empty here and nothing more is sent.
                        SlideCamera(MovingDirection.Left);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "SLIDERIGHT") == 0)
                    {
                        SlideCamera(MovingDirection.Right);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "SLIDEUP") == 0)
                    {
                        SlideCamera(MovingDirection.Up);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "SLIDEDOWN") == 0)
                    {
                        SlideCamera(MovingDirection.Down);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "YAWLEFT") == 0)
                    {
                        // Fixed step of 1.0 per call.
                        args[0] = "yl:\r";
                        Art3D.m_CurrentView.YawLeft(1.0F);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "YAWRIGHT") == 0)
                    {
                        args[0] = "yr:\r";
                        Art3D.m_CurrentView.YawRight(1.0F);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "PITCHUP") == 0)
                    {
                        args[0] = "pu:\r";
                        Art3D.m_CurrentView.PitchUp(1.0F);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "PITCHDOWN") == 0)
                    {
                        args[0] = "pd:\r";
                        Art3D.m_CurrentView.PitchDown(1.0F);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "ROLLLEFT") == 0)
                    {
                        args[0] = "rl:\r";
                        Art3D.m_CurrentView.RollLeft(1.0F);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "ROLLRIGHT") == 0)
                    {
                        args[0] = "rr:\r";
                        Art3D.m_CurrentView.RollRight(1.0F);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "ORBITLEFT") == 0)
                    {
                        SwivelCamera(MovingDirection.OrbitLeft);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "ORBITRIGHT") == 0)
                    {
                        SwivelCamera(MovingDirection.OrbitRight);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "ORBITUP") == 0)
                    {
                        SwivelCamera(MovingDirection.OrbitUp);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "ORBITDOWN") == 0)
                    {
                        SwivelCamera(MovingDirection.OrbitDown);
                        RefreshDisplay();
                    }
                    else if (string.Compare(sCommand, "ESCAPE") == 0)
                    {
                        // Cancels every mode and drops the pending command and all fields.
                        ResetZooms();
                        m_perventativeCommand = string.Empty;
                        m_forDisplayData.Clear();
                        m_forDisplayData.Add(string.Empty);
                    }
                    else if (string.Compare(sCommand, string.Empty) == 0)
                    {
                        // Reached only when the line had no name and nothing was pending, e.g.
                        // "25\r" with no prompt open; the values are dropped.
                        m_perventativeCommand = string.Empty;
                        m_forDisplayData.Clear();
                        m_forDisplayData.Add(string.Empty);
                    }
                    else
                    {
                        // An unrecognised name clears the fields but keeps the pending command.
                        m_forDisplayData.Clear();
                        m_forDisplayData.Add(string.Empty);
                    }

                    // Most branches leave args[0] empty and send nothing.
                    if (args[0].ToString().Length > 0)
                    {
                        // Send_Text gets the array as its argument list, so the parent method
                        // receives the text as one string parameter.
                        Send_Text.Invoke(this.MdiParent, args);
                    }
                }
            }
            return null;
        }

        #region MAIN WINDOW HANDLER LISTEN FOR USER ACTIONS

        void Art3D_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Starts pan mode through the pan button's click handler, so its guard against a pan
            // drag in progress applies.
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.Space)
            {
                this.m_panButton.PerformClick();
            }
            if (e.KeyCode == System.Windows.Forms.Keys.ControlKey)
            {
                m_displayShiftKeyModifier = e.KeyValue;

                // The host gets the Ctrl key's KeyValue ("shft_modval:17\r" for Keys.ControlKey)
                // and the negated value on release.
                object[] args = new object[1] { String.Format("shft_modval:{0}\r", e.KeyValue) };
                // The message goes to the parent through DisableMenus, not Send_Text.
                this.DisableMenus.Invoke(this.MdiParent, args);
            }
        }

        private void Art3D_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.ControlKey)
            {
                m_displayShiftKeyModifier = 0;

                // Example: releasing Ctrl sends "shft_modval:-17\r".
                object[] args = new object[1] { String.Format("shft_modval:-{0}\r", e.KeyValue) };
                this.DisableMenus.Invoke(this.MdiParent, args);
            }
        }

        /// <summary>
        /// While enabled, the plotting timer reports the mouse's world position to the host every
        /// 300 ms.
        /// </summary>
        private void Art3D_MouseEnter(object sender, System.EventArgs e)
        {
            this.m_plottingTimer.Enabled = true;
        }

        private void Art3D_MouseLeave(object sender, System.EventArgs e)
        {
            // Reports stop when the cursor leaves the view.
            this.m_plottingTimer.Enabled = false;
        }

        /// <summary>
        /// Euclidean distance: (3,4,0) to (0,0,0) is 5.
        /// </summary>
        private float DistanceThreeD(Vector3 V1, Vector3 V2)
        {

            Vector3 Distance;

            Distance.X = V1.X - V2.X;
            Distance.Y = V1.Y - V2.Y;
            Distance.Z = V1.Z - V2.Z;

            return (float)Math.Sqrt(Distance.X * Distance.X + Distance.Y * Distance.Y + Distance.Z * Distance.Z);
        }

        private void Art3D_MouseHover(object sender, System.EventArgs e)
        {
            // Hovering stops the reports; the next move re-enables them.
            this.m_plottingTimer.Enabled = false;
        }

        /// <summary>
        /// Tick handler of m_plottingTimer. Sends the last world position stored by the mouse-move
        /// handler.
        /// </summary>
        private void delayTimer_Tick(object sender, System.EventArgs e)
        {
            // Reads the globals written by pictureBoxArt3D_MouseMove, so each tick reports the
            // latest move rather than converting a new point.
            this.m_cg_Main.ShowMouseCoordinates(Globals.MouseWorldXCoordinate,
                Globals.MouseWorldYCoordinate, Globals.MouseWorldZCoordinate);
        }

        private void pictureBoxArt3D_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A move restarts the reports that MouseHover stopped.
            if (!m_plottingTimer.Enabled)
            {
                m_plottingTimer.Enabled = true;
            }
            m_currentMouseCoordinates.screenX = e.X;
            m_currentMouseCoordinates.screenY = e.Y;

            // World coordinates are published on every move, whatever mode is active.
            VectorPair newMouseCoords = Art3D.ConvertMouseCoordinates(m_currentMouseCoordinates);
            Art3D.MouseCurrentCoordinates = m_currentMouseCoordinates;
            Art3D.MouseEndCoordinates = m_currentMouseCoordinates;

            Globals.MouseWorldXCoordinate = newMouseCoords.xreal;
            Globals.MouseWorldYCoordinate = newMouseCoords.yreal;
            Globals.MouseWorldZCoordinate = newMouseCoords.zreal;

            if (OrbitWindow || OrbitWindowWMouse)
            {
                // In OrbitWindow mode a left drag orbits too; a middle drag orbits in either orbit
                // mode.
                if (e.Button == MouseButtons.Middle || e.Button == MouseButtons.Left)
                {
                    // Delta is the new position minus the previous one. m_mouseMoveCoords is reset
                    // on each press, so the first move measures from the press point.
                    Vector3 positionDelta = new Vector3(m_mouseMoveCoords.screenX,
                        m_mouseMoveCoords.screenY, 0) - new Vector3((float)e.X, (float)e.Y, 0);

                    // Example: previous point (100,100), new (110,95): (100 - 110, 100 - 95) =
                    // (-10, 5), negated to (10, -5); after the 0.35 scale below this calls
                    // OrbitLeft(-3.5) and OrbitUp(-1.75).
                    positionDelta *= -1;

                    m_mouseMoveCoords.screenX = e.X;
                    m_mouseMoveCoords.screenY = e.Y;

                    // The radius is measured to the look-at point dropped onto Z = 0.
                    Vector3 WorldXY = Art3D.m_CurrentView.m_CameraLookAtPoint;
                    WorldXY.Z = 0;
                    // ViewRadius is recomputed on every step from the current camera position, so
                    // it follows all earlier moves.
                    Art3D.m_CurrentView.ViewRadius = DistanceThreeD(Art3D.m_CurrentView.CameraPosition, WorldXY);

                    // 0.35 per pixel: a 10 px drag orbits by 3.5.
                    positionDelta.Scale(0.35F);

                    // Rendering is paused while the camera changes and resumed before the redraw
                    // is flagged.
                    Art3D.Paused = true;

                    // Holding Ctrl locks the horizontal orbit; holding Shift locks the vertical
                    // one.
                    if ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) != Keys.Control)
                    {
                        Art3D.m_CurrentView.OrbitLeft(-positionDelta.X);
                    }
                    if ((System.Windows.Forms.Control.ModifierKeys & Keys.Shift) != Keys.Shift)
                    {
                        Art3D.m_CurrentView.OrbitUp(positionDelta.Y);
                    }
                    // The view is updated once, after both orbit calls.
                    Art3D.m_CurrentView.Update();
                    Art3D.Paused = false;
                    Art3D.UpdateDisplay = true;
                }
            }
            else if (PanWindow)
            {

                // Only left drags pan.
                if (e.Button == MouseButtons.Left)
                {
                    // Same delta as the orbit branch: new point minus previous.
                    Vector3 positionDelta = new Vector3(m_mouseMoveCoords.screenX,
                            m_mouseMoveCoords.screenY, 0) - new Vector3((float)e.X, (float)e.Y, 0);

                    positionDelta *= -1;

                    m_mouseMoveCoords.screenX = e.X;
                    m_mouseMoveCoords.screenY = e.Y;

                    // 10 px becomes 0.725, then scaled by SelRectNodeScaleFactor; with a factor of
                    // 2 the camera slides 1.45.
                    positionDelta *= 0.0725F;
                    positionDelta *= Art3D.m_CurrentView.SelRectNodeScaleFactor;
                    // The camera slides against the horizontal drag and with the vertical delta,
                    // so a drag to the right calls SlideRight with a negative distance.
                    Art3D.m_CurrentView.SlideRight(-positionDelta.X);
                    Art3D.m_CurrentView.SlideUp(positionDelta.Y);
                    Art3D.UpdateDisplay = true;
                }
            }
            else if (ZoomWindow)
            {
                // Redraw so the drag box follows the cursor.
                Art3D.UpdateDisplay = true;
            }
        }

        private void pictureBoxArt3D_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Every press, of any button and in any mode, restarts the drag deltas from here.
            m_firstMouseCoordinates.screenX = e.X;
            m_firstMouseCoordinates.screenY = e.Y;
            m_mouseMoveCoords = m_firstMouseCoordinates;
            if (e.Button == MouseButtons.Left)
            {
                if (ZoomWindow)
                {
                    // Start of the zoom box; the end is taken in Art3D_MouseUp.
                    Art3D.MouseStartCoordinates = m_firstMouseCoordinates;
                    if (e.Button == MouseButtons.Left)
                    {
                        m_selectionBox1 = m_firstMouseCoordinates.screenX;
                        m_selectionBox2 = m_firstMouseCoordinates.screenY;
                        // The drag box is drawn from here until the release.
                        Art3D.DrawDragBox = true;
                        Art3D.UpdateDisplay = true;
                    }
                }
                else if (PanWindow)
                {
                    Art3D.MouseStartCoordinates = m_firstMouseCoordinates;
                    if (e.Button == MouseButtons.Left)
                    {
                        // Smooth camera stays paused for the drag and is resumed in Art3D_MouseUp.
                        Art3D.m_CurrentView.PauseSmoothCamera = true;
                        // Marks a pan drag as started; the PanWindow setter clears it when pan
                        // mode ends.
                        m_bPanWindow = true;
                        m_selectionBox1 = m_firstMouseCoordinates.screenX;
                        m_selectionBox2 = m_firstMouseCoordinates.screenY;

                        Art3D.UpdateDisplay = true;
                        // A left press in pan mode is the only press not forwarded to the host.
                        return;
                    }
                }
                else if (OrbitWindow)
                {
                    // The clicked point becomes the orbit centre before any drag.
                    VectorPair newLookAtPoint = Art3D.ConvertMouseCoordinates(m_firstMouseCoordinates);
                    Vector3 selectedLocation = new Vector3(newLookAtPoint.xreal,
                        newLookAtPoint.yreal, newLookAtPoint.zreal);

                    // The orbit centre is clamped onto the work sheet. With a width of 100, a
                    // click at X = -5 uses 0 and a click at X = 130 uses 100.
                    selectedLocation.X = (float)Math.Max(0, Math.Min(selectedLocation.X, 
                        SettingsData.Globals.WorkSheetWidth));
                    selectedLocation.Y = (float)Math.Max(0, Math.Min(selectedLocation.Y, 
                        SettingsData.Globals.WorkSheetHeight));

                    Art3D.m_CurrentView.m_CameraLookAtPoint = selectedLocation;
                }
            }
            else if (e.Button == MouseButtons.Middle)
            {
                // A middle press starts a mouse orbit whatever mode is active.
                OrbitWindowWMouse = true;

                // Same conversion and clamp as the left-button orbit branch.
                VectorPair newLookAtPoint = Art3D.ConvertMouseCoordinates(m_firstMouseCoordinates);
                Vector3 selectedLocation = new Vector3(newLookAtPoint.xreal,
                   newLookAtPoint.yreal, newLookAtPoint.zreal);

                selectedLocation.X = (float)Math.Max(0, Math.Min(selectedLocation.X, 
                        SettingsData.Globals.WorkSheetWidth));
                selectedLocation.Y = (float)Math.Max(0, Math.Min(selectedLocation.Y, 
                        SettingsData.Globals.WorkSheetHeight));
                Art3D.m_CurrentView.m_CameraLookAtPoint = selectedLocation;
            }

            // Presses are forwarded in screen coordinates; middle and other buttons send
            // "unknown:\r -1,-1".
            switch (e.Button)
            {
                case System.Windows.Forms.MouseButtons.Left:
                    // Sent through m_cg_Main.Execute as the name, a carriage return, then "x,y"; a
                    // press at (120, 45) sends "left:\r120,45".
                    this.m_cg_Main.Execute(string.Format("left:\r{0},{1}", m_firstMouseCoordinates.screenX, m_firstMouseCoordinates.screenY));
                    break;
                case System.Windows.Forms.MouseButtons.Right:
                    this.m_cg_Main.Execute(string.Format("right:\r{0},{1}", m_firstMouseCoordinates.screenX, m_firstMouseCoordinates.screenY));
                    break;
                default:
                    this.m_cg_Main.Execute("unknown:\r -1,-1");
                    break;
            }
        }

        private void pictureBoxArt3D_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Stored before the early returns below, so Art3D_MouseUp, which runs next, always
            // sees the release point.
            m_lastMouseCoordinates.screenX = e.X;
            m_lastMouseCoordinates.screenY = e.Y;
            Art3D.MouseEndCoordinates = m_lastMouseCoordinates;

            // While a mode is on, the release belongs to that mode and is not forwarded.
            if (ZoomWindow)
                return;
            if (PanWindow)
                return;
            if (OrbitWindow)
                return;

            switch (e.Button)
            {
                case System.Windows.Forms.MouseButtons.Left:
                    // Same layout as the press message; releases are forwarded only when no mode
                    // is on.
                    this.m_cg_Main.Execute(string.Format("left:\r{0},{1}", m_lastMouseCoordinates.screenX, m_lastMouseCoordinates.screenY));
                    break;
                case System.Windows.Forms.MouseButtons.Right:
                    this.m_cg_Main.Execute(string.Format("right:\r{0},{1}", m_lastMouseCoordinates.screenX, m_lastMouseCoordinates.screenY));
                    // The context menu opens at the release point, converted to screen
                    // coordinates.
                    SettingsData.Globals.ShowContextMenu(((Control)Art3D).PointToScreen(e.Location));
                    break;
                default:
                    // Middle and other releases send nothing.
                    return;
            }
        }

        /// <summary>
        /// Pan ends on the release of any button, and the host is switched back to selection.
        /// </summary>
        private void Art3D_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Any release ends pan mode; the setter clears m_bPanWindow, restores the cursor and
            // sends GRTEXT 24.
            if (PanWindow)
            {
              PanWindow = false;
              // ActivateSelect is invoked on the parent with no arguments.
              SettingsData.Globals.ActivateSelect.Invoke(this.MdiParent, null);
              Art3D.m_CurrentView.PauseSmoothCamera = false;
              Art3D.UpdateDisplay = true;
              return;
            }
            if (ZoomWindow)
            {
                // Only a left release completes the box; any other release leaves the mode on.
                if (e.Button == MouseButtons.Left)
                {
                    // m_lastMouseCoordinates was stored by pictureBoxArt3D_MouseUp, which runs
                    // first.
                    m_selectionBox3 = m_lastMouseCoordinates.screenX;
                    m_selectionBox4 = m_lastMouseCoordinates.screenY;
                    // A click without a drag only hides the drag box; zoom-window mode stays on
                    // for another try.
                    if (m_selectionBox1 == m_selectionBox3 &&
                        m_selectionBox2 == m_selectionBox4)
                    {
                        Art3D.DrawDragBox = false;
                        Art3D.UpdateDisplay = true;
                        return;
                    }
                    // Leaving the mode first restores cursor and prompt. The fields are then laid
                    // out as four screen values plus the empty entry, and SEGMENTCOMPLETE makes
                    // ReZoom read them as screen coordinates.
                    ZoomWindow = false;
                    Art3D.DrawDragBox = false;
                    m_forDisplayData.Clear();
                    m_forDisplayData.Add(m_selectionBox1.ToString());
                    m_forDisplayData.Add(m_selectionBox2.ToString());
                    m_forDisplayData.Add(m_selectionBox3.ToString());
                    m_forDisplayData.Add(m_selectionBox4.ToString());
                    m_forDisplayData.Add(string.Empty);
                    m_historyVariable = "SEGMENTCOMPLETE";
                    // Example: a drag from (100,50) to (300,150) in a 1000 x 500 view gives a 200
                    // x 100 box centred at (200,100); ReZoom re-centres there and moves the camera
                    // 80% of the way in.
                    ReZoom();
                    SettingsData.Globals.ActivateSelect.Invoke(this.MdiParent, null);
                }
            }
            else if (OrbitWindow || OrbitWindowWMouse)
            {
                // Any release ends a middle-button orbit. A button-started orbit also ends here
                // and returns the host to selection.
                OrbitWindowWMouse = false;

                if (OrbitWindow)
                {
                    OrbitWindow = false;
                    SettingsData.Globals.ActivateSelect.Invoke(this.MdiParent, null);
                }

                Art3D.UpdateDisplay = true;
            }
        }

        /// <summary>
        /// Slides the camera so the given screen point ends up at the view centre. World width is
        /// measured along the middle row, and height follows from the aspect ratio. Example: 1000 x
        /// 500 px showing 200 units across, ppiX 750 slides right (750 - 500) / 1000 * 200 = 50,
        /// and ppiY 375 slides down (375 - 250) / 500 * 100 = 25.
        /// </summary>
        private void MouseWindowFactor(float ppiX, float ppiY)
        {
            MousePoint ViewCentreAsMousePt;
            // Integer division: a width of 1001 gives a centre of 500.
            ViewCentreAsMousePt.screenX = Art3D.Width / 2;
            ViewCentreAsMousePt.screenY = Art3D.Height / 2;
            MousePoint Left;
            Left.screenX = 0;
            Left.screenY = Art3D.Height / 2;
            MousePoint Right;
            Right.screenX = Art3D.Width;
            Right.screenY = Art3D.Height / 2;

            // Both edge points lie on the middle row, so the distance between their world points
            // is taken as the visible width.
            VectorPair Left3d = Art3D.ConvertMouseCoordinates(Left);
            VectorPair Right3d = Art3D.ConvertMouseCoordinates(Right);

            Vector3 VLeft = new Vector3(Left3d.xreal, Left3d.yreal, Left3d.zreal);
            Vector3 VRight = new Vector3(Right3d.xreal, Right3d.yreal, Right3d.zreal);

            float distanceXAvailable = Art3D.GetDistanceIn3D(VLeft, VRight);
            float distanceYAvailable = distanceXAvailable * ((float)Art3D.Height / (float)Art3D.Width);

            float distanceX = (ppiX - ViewCentreAsMousePt.screenX) / Art3D.Width * distanceXAvailable;
            float distanceY = (ppiY - ViewCentreAsMousePt.screenY) / Art3D.Height * distanceYAvailable;

            Art3D.m_CurrentView.SlideRight(distanceX);
            // Positive distances slide right and down; a point left of or above the centre gives
            // negative values.
            Art3D.m_CurrentView.SlideDown(distanceY);
        }

        /// <summary>
        /// Centres on the screen point, then moves the camera by strength percent of
        /// ActiveWorkCentreRadius times CameraSlideIncrement. Example: strength 10 and radius 50
        /// give 5 times the increment. Zero strength returns before any centring.
        /// </summary>
        private void ZoomResize(int ZoomCode, float ppiX, float ppiY, float xStrength)
        {
            if (xStrength == 0)
                return;

            MouseWindowFactor(ppiX, ppiY);

            float ViewWindowZoom = 1.0f;

            // Both codes compute the same amount; ZoomCode only picks the direction below.
            if (ZoomCode == 1)
            {
                ViewWindowZoom =
                    (xStrength / 100) * Art3D.m_CurrentView.ActiveWorkCentreRadius;
            }
            else
            {
                ViewWindowZoom =
                    (xStrength / 100) * Art3D.m_CurrentView.ActiveWorkCentreRadius;
            }
            float CameraSlideDist;

            // In perspective the camera moves along its axis, and OrthoZoomFactor is stepped in
            // this branch too.
            if (Art3D.m_CurrentView.Perspective == true)
            {
                // In this branch CameraSlideDist starts from OrthoZoomFactor and is written back
                // to it at the end.
                CameraSlideDist = Art3D.m_CurrentView.OrthoZoomFactor;
                if (ZoomCode == 1)
                {
                    // Each step in multiplies OrthoZoomFactor by 0.91 and each step out divides by
                    // it: 1.0 becomes 0.91 or about 1.099, and one step each way returns to the
                    // start.
                    CameraSlideDist = CameraSlideDist * 0.91f;
                    // Example: strength 10, radius 50 and increment 2 move the camera forward by
                    // 0.1 * 50 * 2 = 10.
                    Art3D.m_CurrentView.MoveForwards(ViewWindowZoom *
                        Art3D.m_CurrentView.CameraSlideIncrement);
                }
                else
                {
                    CameraSlideDist = CameraSlideDist / 0.91f;
                    Art3D.m_CurrentView.MoveBackwards(ViewWindowZoom *
                        Art3D.m_CurrentView.CameraSlideIncrement);
                }
                Art3D.m_CurrentView.OrthoZoomFactor = CameraSlideDist;
                return;
            }

            // Orthographic projection uses the Ortho move methods with the same 0.91 factor.
            float CameraZoomFactor;
            CameraZoomFactor = Art3D.m_CurrentView.OrthoZoomFactor;
            if (ZoomCode == 1)
            {
                CameraZoomFactor = CameraZoomFactor * 0.91f;
                Art3D.m_CurrentView.OrthoMoveForwards(ViewWindowZoom *
                    Art3D.m_CurrentView.CameraSlideIncrement);

            }
            else
            {
                CameraZoomFactor = CameraZoomFactor / 0.91f;
                Art3D.m_CurrentView.OrthoMoveBackwards(ViewWindowZoom *
                    Art3D.m_CurrentView.CameraSlideIncrement);
            }
            Art3D.m_CurrentView.OrthoZoomFactor = CameraZoomFactor;
        }

        /// <summary>
        /// Zooms by one step around a point. The point comes from the fields (x, y, z, then
        /// optional strength) or, when there are none, from the world point under the view centre.
        /// The zoom runs only when the history marker is empty or a ZOOM command. Otherwise nothing
        /// moves, and ZOOM_IN or ZOOM_OUT stays pending for the next line without a name.
        /// </summary>
        private void ZoomScaled(int ZoomCode, float strength)
        {
            object[] args = new object[1];

            // Zero strength returns before the pending command is set.
            if (strength == 0)
                return;

            if (ZoomCode == 1)
            {
                args[0] = "zoom_in:\r";
                // Stays pending until the zoom below completes.
                m_perventativeCommand = "ZOOM_IN";
            }
            else if (ZoomCode == 2)
            {
                args[0] = "zoom_out:\r";
                m_perventativeCommand = "ZOOM_OUT";
            }

            // No values: the view centre converted to world gives four entries (x, y, z, empty).
            if (m_forDisplayData.Count == 1)
            {
                MousePoint movePoint;
                movePoint.screenX = Art3D.Width / 2;
                movePoint.screenY = Art3D.Height / 2;

                VectorPair newLookAtPoint = Art3D.ConvertMouseCoordinates(movePoint);

                // A new list replaces the field list, and its first three entries are floats
                // rather than strings; Convert.ToSingle reads both kinds.
                m_forDisplayData = new ArrayList();
                m_forDisplayData.Add(newLookAtPoint.xreal);
                m_forDisplayData.Add(newLookAtPoint.yreal);
                m_forDisplayData.Add(newLookAtPoint.zreal);
                m_forDisplayData.Add(string.Empty);
            }
            // Four or five entries are x, y, z and an optional strength or delta before the empty
            // one. Any other count skips the zoom.
            if (m_forDisplayData.Count == 4 || m_forDisplayData.Count == 5)
            {
                if (string.Compare(m_historyVariable, "ZOOM") == 0 ||
                    string.Compare(m_historyVariable, "ZOOMIN") == 0 ||
                    string.Compare(m_historyVariable, "ZOOMOUT") == 0 ||
                    m_historyVariable.Length == 0)
                {
                    float x = Convert.ToSingle(m_forDisplayData[0]);
                    float y = Convert.ToSingle(m_forDisplayData[1]);
                    float z = Convert.ToSingle(m_forDisplayData[2]);

                    // x and y are already screen values only after a mouse-wheel ZOOM. In every
                    // other case they are world values and are converted to screen here.
                    if (m_historyVariable.Length <= 0 || string.Compare(m_historyVariable, "ZOOM") != 0)
                    {
                        if (m_historyVariable.Length == 0)
                        {
                            // Only with an empty marker is the host sent the zoom_in/zoom_out
                            // prefix followed by a GRTEXT message carrying the point.
                            args[0] = args[0].ToString() + string.Format("(GRTEXT 32 \"RE ajust on: c:({0},{1})\\n\")", x, y, z);

                            Send_Text.Invoke(this.MdiParent, args);
                        }
                        VectorPair tNewDataPair = new VectorPair();

                        tNewDataPair.xreal = x;
                        tNewDataPair.yreal = y;
                        tNewDataPair.zreal = z;

                        // Only x and y of the converted point are used; z stays the world value.
                        VectorPair tNewMousePair = this.Art3D.ConvertToMouseCoordinates(tNewDataPair);

                        x = tNewMousePair.xreal;
                        y = tNewMousePair.yreal;
                    }

                    // The float strength is passed on unchanged.
                    ZoomResize(ZoomCode, x, y, strength);

                    MousePoint centrePoint;
                    centrePoint.screenX = Art3D.Width / 2;
                    centrePoint.screenY = Art3D.Height / 2;

                    // After a wheel zoom the point has been moved to the view centre, so the
                    // cursor is moved there to stay over it.
                    if (string.Compare(m_historyVariable, "ZOOM") == 0)
                    {
                        Point newPoint = new Point();
                        newPoint.X = (int)centrePoint.screenX;
                        newPoint.Y = (int)centrePoint.screenY;
                        // The cursor is placed from this form's client coordinates while the
                        // centre was measured on the 3D control; the two agree because
                        // FormDisplay_Load puts the control at the client origin.
                        Cursor.Position = this.PointToScreen(newPoint);
                    }

                    // The pending command and fields are cleared only when the zoom ran.
                    m_perventativeCommand = string.Empty;
                    m_forDisplayData.Clear();
                    m_forDisplayData.Add(string.Empty);
                }
            }
        }

        /// <summary>
        /// Falls back to extents when there is no database or nothing is selected.
        /// </summary>
        private void ZoomSelection()
        {
            ArtTSDataBase db = Art3D.GetDataBase();
            // A missing database and an empty selection both fall back to ZoomExtents.
            if (db != null && db.SelectedCount > 0)
            {
                ZoomEntities(db.Selection);
                RefreshDisplay();
                return;
            }
            ZoomExtents();
        }

        /// <summary>
        /// Fits the camera to the combined bounds of the entities; an empty list returns unchanged.
        /// Example: bounds 0..10 by 0..10 at Z = 0 give centre (5,5,0), corner (10,10,0) and a
        /// corner distance of about 7.07. The target camera distance is then 2.613 * 7.07, about
        /// 18.48.
        /// </summary>
        public void ZoomEntities(IList<Entity> entities)
        {
            double xMin = 0, xMax = 0, yMin = 0, yMax = 0, zMin = 0, zMax = 0;
            Bounds bounds = null;

            // Returning here also means bounds, which stays null for an empty list, is never read.
            if (entities.Count == 0)
                return;

            foreach (Entity e in entities)
            {
                // The first entity's bounds seed the union; Combine adds the rest.
                if (bounds == null)
                    bounds = e.Bounds;
                else
                    bounds = bounds.Combine(e.Bounds);
            }

            xMin = bounds.XMin;
            xMax = bounds.XMax;
            yMin = bounds.YMin;
            yMax = bounds.YMax;
            zMin = bounds.ZMin;
            zMax = bounds.ZMax;

            //calculate the center.
            Vector3 C;
            // Centre of the box as the midpoint on each axis.
            C.X = (float)xMin + ((float)xMax - (float)xMin) / 2;
            C.Y = (float)yMin + ((float)yMax - (float)yMin) / 2;
            C.Z = (float)zMin + ((float)zMax - (float)zMin) / 2;

            //calculate the extents corner point.
            Vector3 R;
            // R is the maximum corner, so the distance from C to R is half the box diagonal.
            R.X = (float)xMax;
            R.Y = (float)yMax;
            R.Z = (float)zMax;

            float DistFromCenter2Corner = Art3D.GetDistanceIn3D(C, R);
            float fDistance = 2.613f * DistFromCenter2Corner;

            //get pixel per world measure unit
            VectorPair WorldDis1 = new VectorPair();
            WorldDis1.xreal = C.X;
            WorldDis1.yreal = C.Y;
            WorldDis1.zreal = C.Z;

            // The box centre on screen, later passed to MouseWindowFactor to bring it to the view
            // centre.
            VectorPair Mouse1 = Art3D.ConvertToMouseCoordinates(WorldDis1);

            WorldDis1.xreal = (float)xMin;
            WorldDis1.yreal = (float)yMax;
            WorldDis1.zreal = (float)zMax;

            // Two opposite corners at zMax give the on-screen span of the box.
            VectorPair Mouse0 = Art3D.ConvertToMouseCoordinates(WorldDis1);

            WorldDis1.xreal = (float)xMax;
            WorldDis1.yreal = (float)yMin;
            WorldDis1.zreal = (float)zMax;

            VectorPair Mouse2 = Art3D.ConvertToMouseCoordinates(WorldDis1);

            // Screen span between (xMin, yMax, zMax) and (xMax, yMin, zMax) as a fraction of the
            // control; the larger fraction scales OrthoZoomFactor. Example: 250 of 1000 px and 100
            // of 500 px give 0.25 and 0.2, so 0.25 is used.
            float scaleX = (Mouse2.xreal - Mouse0.xreal) / Art3D.Width;
            float scaleY = (Mouse2.yreal - Mouse0.yreal) / Art3D.Height;
            float scaleXY = 1.0f;
            if (scaleX > scaleY)
                scaleXY = scaleX;
            else
                scaleXY = scaleY;

            // Centres the box before the camera distance is measured.
            MouseWindowFactor(Mouse1.xreal, Mouse1.yreal);
            float viewport_zoom = Art3D.m_CurrentView.OrthoZoomFactor;

            viewport_zoom *= scaleXY;

            Art3D.m_CurrentView.OrthoZoomFactor = viewport_zoom;

            // Measured after the re-centring above, so it reflects the slide.
            float distCam2Center = Art3D.GetDistanceIn3D(Art3D.m_CurrentView.CameraPosition, C);

            // A positive difference moves the camera back and a negative one forward; zero leaves
            // it.
            float changeInDistance = fDistance - distCam2Center;
            if (Math.Abs(changeInDistance) != 0)
            {
                if (changeInDistance > 0)
                {
                    Art3D.m_CurrentView.MoveBackwards(changeInDistance);
                }
                else
                {
                    Art3D.m_CurrentView.MoveForwards(Math.Abs(changeInDistance));
                }
            }
        }

        private void ZoomExtents()
        {
            this.Art3D.m_CurrentView.Look_Extents();
        }

        private void ZoomTo27Sheet()
        {
            this.Art3D.m_CurrentView.Look_WorldPlanSheet();
        }

        /// <summary>
        /// Acts on the field count. No values: zoom extents through the host, then "r:\r". Two
        /// values: a position message. Four values: zoom to a box, which needs the marker
        /// SEGMENTCOMPLETE (screen points) or an empty marker (world points on Z = 0, converted
        /// first). Any other combination only sets the pending command and refreshes.
        /// </summary>
        private void ReZoom()
        {
            object[] args = new object[1];
            args[0] = "ZOOM_EXT\r";

            // Every call leaves ZOOM_RE pending unless a box zoom completes, so a later line with
            // numbers and no name runs ReZoom again.
            m_perventativeCommand = "ZOOM_RE";

            // Example: "ZOOM_RE\r" sends "ZOOM_EXT\r" and then "r:\r" to the parent.
            if (m_forDisplayData.Count == 1)
            {
                Send_Text.Invoke(this.MdiParent, args);
                args[0] = "r:\r";
                Send_Text.Invoke(this.MdiParent, args);
            }
            else if (m_forDisplayData.Count == 3)
            {
                // After an import the two values are screen points; they are sent as world
                // coordinates, and the host also gets zoomprev.
                if (string.Compare(m_historyVariable, "IMPORTCOMPLETE") == 0)
                {
                    MousePoint pt;
                    pt.screenX = Convert.ToSingle(m_forDisplayData[0]);
                    pt.screenY = Convert.ToSingle(m_forDisplayData[1]);

                    VectorPair WPT = Art3D.ConvertMouseCoordinates(pt);

                    // Example: after IMPORTCOMPLETE with fields "300" and "200", the screen point
                    // (300,200) is converted to world and sent in the edtn Pos text.
                    args[0] = string.Format("$(edtn Pos:,0,p:{0},{1}\"r\")", WPT.xreal, WPT.yreal);
                    Send_Text.Invoke(this.MdiParent, args);
                    args[0] = "redraw:\r";
                    Send_Text.Invoke(this.MdiParent, args);
                    args[0] = "zoomprev:\r";
                    // zoomprev goes through DisableMenus, like the other non-command messages.
                    DisableMenus.Invoke(this.MdiParent, args);
                }
                else if (m_historyVariable.Length == 0)
                {
                    // With no marker the two values are passed on as given.
                    args[0] = string.Format("$(edtn Pos:,0,p:{0},{1}\"r\")", m_forDisplayData[0], m_forDisplayData[1]);
                    Send_Text.Invoke(this.MdiParent, args);
                    args[0] = "redraw:\r";
                    Send_Text.Invoke(this.MdiParent, args);
                }
            }
            else if (m_forDisplayData.Count == 5)
            {
                if (string.Compare(m_historyVariable, "SEGMENTCOMPLETE") == 0 || m_historyVariable.Length == 0)
                {
                    float x1 = Convert.ToSingle(m_forDisplayData[0]);
                    float y1 = Convert.ToSingle(m_forDisplayData[1]);
                    float x2 = Convert.ToSingle(m_forDisplayData[2]);
                    float y2 = Convert.ToSingle(m_forDisplayData[3]);

                    // A non-empty marker here can only be SEGMENTCOMPLETE, so the four values are
                    // screen points and only the end point is converted, for the host message.
                    if (m_historyVariable.Length > 0)
                    {
                        MousePoint endPoint;
                        endPoint.screenX = x2;
                        endPoint.screenY = y2;
                        VectorPair endWorld = Art3D.ConvertMouseCoordinates(endPoint);
                        args[0] = string.Format("$(edtn Z:,0,z:{0},{1}\"r\")", endWorld.xreal, endWorld.yreal);
                        Send_Text.Invoke(this.MdiParent, args);
                    }
                    else
                    {
                        // With an empty marker the values are world points; they are sent as given
                        // and then converted to screen for the zoom below.
                        args[0] = string.Format("$(edtn Z:,0,z:{0},{1}\"r\")", x2, y2);
                        Send_Text.Invoke(this.MdiParent, args);

                        VectorPair worldPoint = new VectorPair();
                        worldPoint.xreal = x1;
                        worldPoint.yreal = y1;
                        worldPoint.zreal = 0;
                        VectorPair screenPoint = Art3D.ConvertToMouseCoordinates(worldPoint);
                        x1 = screenPoint.xreal;
                        y1 = screenPoint.yreal;

                        worldPoint.xreal = x2;
                        worldPoint.yreal = y2;
                        worldPoint.zreal = 0;
                        screenPoint = Art3D.ConvertToMouseCoordinates(worldPoint);
                        x2 = screenPoint.xreal;
                        y2 = screenPoint.yreal;
                    }

                    // Corners may arrive in any order; min and max are sorted per axis.
                    float xMin, xMax, yMin, yMax;
                    if (x1 > x2)
                    {
                        xMin = x2;
                        xMax = x1;
                    }
                    else
                    {
                        xMin = x1;
                        xMax = x2;
                    }
                    if (y1 > y2)
                    {
                        yMin = y2;
                        yMax = y1;
                    }
                    else
                    {
                        yMin = y1;
                        yMax = y2;
                    }

                    float centreX = xMin + (xMax - xMin) / 2;
                    float centreY = yMin + (yMax - yMin) / 2;

                    MousePoint centrePoint;
                    centrePoint.screenX = centreX;
                    centrePoint.screenY = centreY;
                    VectorPair centreWorld = Art3D.ConvertMouseCoordinates(centrePoint);

                    Vector3 centre;
                    centre.X = centreWorld.xreal;
                    centre.Y = centreWorld.yreal;
                    centre.Z = centreWorld.zreal;

                    // The distance is measured before the view is re-centred.
                    float distCam2Center = Art3D.GetDistanceIn3D(Art3D.m_CurrentView.CameraPosition, centre);

                    // The larger of the box's width and height fractions is used. Example: 200 x
                    // 100 px in a 1000 x 500 view gives 0.2, so the camera moves 80% of its
                    // distance to the box centre and OrthoZoomFactor is multiplied by 0.2.
                    float scaleX = (xMax - xMin) / Art3D.Width;
                    float scaleY = (yMax - yMin) / Art3D.Height;
                    float scaleXY = 1.0f;
                    if (scaleX > scaleY)
                        scaleXY = scaleX;
                    else
                        scaleXY = scaleY;

                    MouseWindowFactor(centreX, centreY);

                    float moveFactor = 1.0f - scaleXY;
                    Art3D.m_CurrentView.MoveForwards(distCam2Center * moveFactor);

                    float viewport_zoom = Art3D.m_CurrentView.OrthoZoomFactor;
                    viewport_zoom *= scaleXY;
                    Art3D.m_CurrentView.OrthoZoomFactor = viewport_zoom;

                    // Sent only after the camera and zoom factor have been set.
                    args[0] = "zoomwin:\r";
                    DisableMenus.Invoke(this.MdiParent, args);

                    // The pending command and fields are cleared only after a box zoom.
                    m_perventativeCommand = string.Empty;
                    m_forDisplayData.Clear();
                    m_forDisplayData.Add(string.Empty);
                }
            }
            // Runs on every path, including those that did nothing else.
            RefreshDisplay();
        }

        /// <summary>
        /// Shift scrolls sideways and Ctrl vertically, by 50 times SelRectLineScaleFactor. The test
        /// compares the exact modifier set, so Ctrl+Shift or no modifier falls through to the wheel
        /// message. That message is "wheel:x,y,0,delta\r", with the delta negated when
        /// InverseZooming is set, so 120 becomes -120.
        /// </summary>
        private void Art3D_MouseWheel(object sender, MouseEventArgs e)
        {
            if (Control.ModifierKeys == Keys.Shift && e.Delta > 0)
            {
                Art3D.m_CurrentView.SlideLeft(50F * Art3D.m_CurrentView.SelRectLineScaleFactor);
                return;
            }
            if (Control.ModifierKeys == Keys.Shift && e.Delta < 0)
            {
                Art3D.m_CurrentView.SlideRight(50F * Art3D.m_CurrentView.SelRectLineScaleFactor);
                return;
            }
            if (Control.ModifierKeys == Keys.Control && e.Delta > 0)
            {
                Art3D.m_CurrentView.SlideUp(50F * Art3D.m_CurrentView.SelRectLineScaleFactor);
                return;
            }
            if (Control.ModifierKeys == Keys.Control && e.Delta < 0)
            {
                Art3D.m_CurrentView.SlideDown(50F * Art3D.m_CurrentView.SelRectLineScaleFactor);
                return;
            }

            object[] args = new object[1];
            // Example: with no modifier, a wheel step of 120 at (400,300) sends
            // "wheel:400,300,0,120\r".
            args[0] = string.Format("wheel:{0},{1},{2},", e.X, e.Y, 0F);
            int delta = SettingsData.Globals.InverseZooming ? -e.Delta : e.Delta;
            args[0] = args[0] + string.Format("{0}\r", delta);
            DisableMenus.Invoke(this.MdiParent, args);
        }

        private void m_planView_Click(object sender, EventArgs e)
        {
            // Menu item, toolbar button and ribbon item all build the same command line, so the
            // host gets the same reply from each.
            Execute("PLANVIEW\r");
        }

        private void m_bottomView_Click(object sender, EventArgs e)
        {
            Execute("BOWLVIEW\r");
        }

        private void m_leftView_Click(object sender, EventArgs e)
        {
            Execute("LEFTVIEW\r");
        }

        private void m_rightView_Click(object sender, EventArgs e)
        {
            Execute("RIGHTVIEW\r");
        }

        private void m_frontView_Click(object sender, EventArgs e)
        {
            Execute("FRONTVIEW\r");
        }

        private void m_backView_Click(object sender, EventArgs e)
        {
            Execute("BACKVIEW\r");
        }

        private void m_isoNWView_Click(object sender, EventArgs e)
        {
            Execute("N/W_ISO_VIEW\r");
        }

        private void m_isoSEView_Click(object sender, EventArgs e)
        {
            Execute("S/E_ISO_VIEW\r");
        }

        private void m_isoSWView_Click(object sender, EventArgs e)
        {
            Execute("S/W_ISO_VIEW\r");
        }

        private void m_isoNEView_Click(object sender, EventArgs e)
        {
            Execute("N/E_ISO_VIEW\r");
        }

        /// <summary>
        /// Runs the _N/W_ISO_VIEW command for both this menu item and m_backButton; both start
        /// hidden.
        /// </summary>
        private void m_backMenu_Click(object sender, EventArgs e)
        {
            Execute("_N/W_ISO_VIEW\r");
        }

        /// <summary>
        /// Runs _S/E_ISO_VIEW for this menu item and m_aheadButton; both start hidden.
        /// </summary>
        private void m_aheadMenu_Click(object sender, EventArgs e)
        {
            Execute("_S/E_ISO_VIEW\r");
        }

        /// <summary>
        /// Runs _S/W_ISO_VIEW for this menu item and m_aboutButton; both start hidden.
        /// </summary>
        private void m_aboutMenu_Click(object sender, EventArgs e)
        {
            Execute("_S/W_ISO_VIEW\r");
        }

        /// <summary>
        /// Runs _N/E_ISO_VIEW for this menu item and m_allButton; both start hidden.
        /// </summary>
        private void m_allMenu_Click(object sender, EventArgs e)
        {
            Execute("_N/E_ISO_VIEW\r");
        }

        /// <summary>
        /// The menu's check flips before the command runs. Starting from unchecked, the camera is
        /// first placed at GetCameraOrthoPos.
        /// </summary>
        private void m_perspectiveMenu_Click(object sender, EventArgs e)
        {
            if (((ToolStripMenuItem)sender).Checked)
            {
                ((ToolStripMenuItem)sender).Checked = false;
                // ADDPERSPECTIVE also clears the ribbon toggle and turns Perspective off.
                Execute("ADDPERSPECTIVE\r");
                return;
            }
            Art3D.m_CurrentView.CameraPosition = Art3D.m_CurrentView.GetCameraOrthoPos();
            ((ToolStripMenuItem)sender).Checked = true;
            Execute("REMOVEPERSPECTIVE\r");
        }

        private void m_slideLeftButton_Click(object sender, EventArgs e)
        {
            Execute("SLIDELEFT\r");
        }

        private void m_slideRightButton_Click(object sender, EventArgs e)
        {
            Execute("SLIDERIGHT\r");
        }

        private void m_slideUpButton_Click(object sender, EventArgs e)
        {
            Execute("SLIDEUP\r");
        }

        private void m_slideDownButton_Click(object sender, EventArgs e)
        {
            Execute("SLIDEDOWN\r");
        }

        private void m_yawLeftButton_Click(object sender, EventArgs e)
        {
            Execute("YAWLEFT\r");
        }

        private void m_yawRightButton_Click(object sender, EventArgs e)
        {
            Execute("YAWRIGHT\r");
        }

        /// <summary>
        /// Auto-repeat clicks arrive as AutoRepeatArgs and zoom around the world point at the view
        /// centre with strength FiredClicks * 0.2. Execute truncates that strength: 4 clicks (0.8)
        /// give 0 and no zoom, while 12 give 2. A plain click uses the fixed step of 10.
        /// </summary>
        private void m_zoomInButton_Click(object sender, EventArgs e)
        {
            if (e is ArtControlLibrary.AutoRepeatArgs)
            {
                MousePoint centre;
                centre.screenX = Art3D.Width / 2f;
                centre.screenY = Art3D.Height / 2f;
                VectorPair world = Art3D.ConvertMouseCoordinates(centre);
                // Example: a centre world point (50, 25, 0) after 12 clicks sends
                // "50,25,0,2.4,ZOOM_SCALED\r"; Execute truncates 2.4 to 2, and ZoomScaled converts
                // the point back to screen and sends the zoom_in message because the marker is
                // empty.
                Execute(string.Format("{0},{1},{2},{3},ZOOM_SCALED\r", world.xreal, world.yreal, world.zreal,
                    m_zoomInButton.FiredClicks * 0.2f));
                return;
            }
            Execute("ZOOM_IN\r");
        }

        private void m_zoomOutButton_Click(object sender, EventArgs e)
        {
            if (e is ArtControlLibrary.AutoRepeatArgs)
            {
                MousePoint centre;
                centre.screenX = Art3D.Width / 2f;
                centre.screenY = Art3D.Height / 2f;
                VectorPair world = Art3D.ConvertMouseCoordinates(centre);
                Execute(string.Format("{0},{1},{2},{3},ZOOM_SCALED_OUT\r", world.xreal, world.yreal, world.zreal,
                    m_zoomOutButton.FiredClicks * 0.2f));
                return;
            }
            Execute("ZOOM_OUT\r");
        }

        private void m_orbitLeftButton_Click(object sender, EventArgs e)
        {
            Execute("ORBITLEFT\r");
        }

        private void m_orbitRightButton_Click(object sender, EventArgs e)
        {
            Execute("ORBITRIGHT\r");
        }

        private void m_orbitUpButton_Click(object sender, EventArgs e)
        {
            Execute("ORBITUP\r");
        }

        private void m_orbitDownButton_Click(object sender, EventArgs e)
        {
            Execute("ORBITDOWN\r");
        }

        /// <summary>
        /// Orbit step is CameraOrbitIncrement unless the line carried exactly one value, e.g.
        /// "30,ORBITLEFT\r" orbits by 30. The step reported to the host is the one used.
        /// </summary>
        private void SwivelCamera(MovingDirection dir)
        {
            object[] args = new object[1] { string.Empty };
            float CameraAngle = Art3D.m_CurrentView.CameraOrbitIncrement;
            if (m_forDisplayData.Count == 2)
            {
                CameraAngle = Convert.ToSingle(m_forDisplayData[0]);
            }
            switch (dir)
            {
                case MovingDirection.OrbitLeft:
                    // Example: "30,ORBITLEFT\r" orbits left by 30 and sends "om:l,30\r".
                    args[0] = string.Format("om:l,{0}\r", CameraAngle);
                    Art3D.m_CurrentView.OrbitLeft(CameraAngle);
                    break;
                case MovingDirection.OrbitRight:
                    args[0] = string.Format("om:r,{0}\r", CameraAngle);
                    Art3D.m_CurrentView.OrbitRight(CameraAngle);
                    break;
                case MovingDirection.OrbitUp:
                    args[0] = string.Format("om:u,{0}\r", CameraAngle);
                    Art3D.m_CurrentView.OrbitUp(CameraAngle);
                    break;
                case MovingDirection.OrbitDown:
                    args[0] = string.Format("om:d,{0}\r", CameraAngle);
                    Art3D.m_CurrentView.OrbitDown(CameraAngle);
                    break;
                default:
                    break;
            }
            if (args[0].ToString().Length > 0)
            {
                Send_Text.Invoke(this.MdiParent, args);
            }
        }

        /// <summary>
        /// Default step is 10% of ActiveWorkCentreRadius times CameraSlideIncrement. In
        /// orthographic projection the step is instead based on 10% of the world width across the
        /// primary screen's width at mid-height: 400 units gives 40 times the increment. A single
        /// value on the line replaces the final step outright.
        /// </summary>
        private void SlideCamera(MovingDirection dir)
        {
            object[] args = new object[1] { string.Empty };
            // Example: radius 50 and increment 2 give a step of 0.1 * 50 * 2 = 10 in perspective.
            float CameraSlideDist = 0.1f * Art3D.m_CurrentView.ActiveWorkCentreRadius;

            float CameraSweepInc = CameraSlideDist *
                Art3D.m_CurrentView.CameraSlideIncrement;

            if (Art3D.m_CurrentView.Perspective == false)
            {
                MousePoint WorldMin;
                WorldMin.screenX = 0;
                // The span is measured across the primary screen's width at half its height,
                // whatever the control's size.
                System.Drawing.Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                WorldMin.screenY = bounds.Height / 2f;
                MousePoint WorldMax;
                bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                WorldMax.screenX = bounds.Width;
                WorldMax.screenY = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / 2f;

                VectorPair tP = Art3D.ConvertMouseCoordinates(WorldMin);
                VectorPair tP1 = Art3D.ConvertMouseCoordinates(WorldMax);
                CameraSlideDist = Math.Abs(tP1.xreal - tP.xreal) * 0.1f;
                CameraSweepInc = CameraSlideDist * Art3D.m_CurrentView.CameraSlideIncrement;
            }

            if (m_forDisplayData.Count == 2)
            {
                CameraSweepInc = Convert.ToSingle(m_forDisplayData[0]);
            }

            switch (dir)
            {
                case MovingDirection.Left:
                    // Example: a step of 10 sends "sm:l,10\r".
                    args[0] = string.Format("sm:l,{0}\r", CameraSweepInc);
                    Art3D.m_CurrentView.SlideLeft(CameraSweepInc);
                    break;
                case MovingDirection.Right:
                    args[0] = string.Format("sm:r,{0}\r", CameraSweepInc);
                    Art3D.m_CurrentView.SlideRight(CameraSweepInc);
                    break;
                case MovingDirection.Up:
                    args[0] = string.Format("sm:u,{0}\r", CameraSweepInc);
                    Art3D.m_CurrentView.SlideUp(CameraSweepInc);
                    break;
                case MovingDirection.Down:
                    args[0] = string.Format("sm:d,{0}\r", CameraSweepInc);
                    Art3D.m_CurrentView.SlideDown(CameraSweepInc);
                    break;
                default:
                    break;
            }
            if (args[0].ToString().Length > 0)
            {
                Send_Text.Invoke(this.MdiParent, args);
            }
        }

        /// <summary>
        /// Checks the 3D view button and hands it to the host before zoom-window mode starts.
        /// </summary>
        private void m_zoomButton_Click(object sender, System.EventArgs e)
        {
            this.ActivateView();
            ZoomWindow = true;
        }

        private void m_zoomSheetButton_Click(object sender, EventArgs e)
        {
            Execute("ZOOM_27\r");
        }

        private void m_zoomExtentsButton_Click(object sender, EventArgs e)
        {
            Execute("ZOOM_EXT\r");
        }

        private void m_zoomExtentsMenu_Click(object sender, EventArgs e)
        {
            Execute("ZOOM_EXT\r");
        }

        private void m_zoomSelectionMenu_Click(object sender, EventArgs e)
        {
            Execute("ZOOM_SEL\r");
        }

        private void m_zoomSelectionButton_Click(object sender, EventArgs e)
        {
            Execute("ZOOM_SEL\r");
        }

        private void m_panButton_Click(object sender, System.EventArgs e)
        {
            // Ignored while a pan drag is in progress.
            if (m_bPanWindow)
                return;
            this.ActivateView();
            PanWindow = true;
        }

        private void m_dynamicButton_Click(object sender, System.EventArgs e)
        {
            // Checks the view button, then starts orbit mode, which stops zoom window and pan.
            this.ActivateView();
            OrbitWindow = true;
        }

        private void m_qRibonPage_Activated(object sender, EventArgs e)
        {
        }

        private void m_zoomIn_ItemActivated(object sender, QCompositeEventArgs e)
        {
            // Ribbon items pass QCompositeEventArgs, which is not AutoRepeatArgs, so they always
            // take the fixed step of 10.
            m_zoomInButton_Click(sender, e);
        }

        private void m_zoomOut_ItemActivated(object sender, QCompositeEventArgs e)
        {
            m_zoomOutButton_Click(sender, e);
        }

        private void m_zoom_ItemActivated(object sender, QCompositeEventArgs e)
        {
            // Forwards to the zoom-window button handler, so ribbon and toolbar start the mode the
            // same way.
            m_zoomButton_Click(sender, e);
        }

        private void m_zoomSelection_ItemActivated(object sender, QCompositeEventArgs e)
        {
            m_zoomSelectionButton_Click(sender, e);
        }

        private void m_zoomSheet_ItemActivated(object sender, QCompositeEventArgs e)
        {
            m_zoomSheetButton_Click(sender, e);
        }

        private void m_zoomExtents_ItemActivated(object sender, QCompositeEventArgs e)
        {
            m_zoomExtentsButton_Click(sender, e);
        }

        private void m_pan_ItemActivated(object sender, QCompositeEventArgs e)
        {
            m_panButton_Click(sender, e);
        }

        private void m_orbit_ItemActivated(object sender, QCompositeEventArgs e)
        {
            m_dynamicButton_Click(sender, e);
        }

        private void m_worldPlanView_ItemActivated(object sender, QCompositeEventArgs e)
        {
            Execute("PLANVIEW\r");
        }

        private void m_bottomView_ItemActivated(object sender, QCompositeEventArgs e)
        {
            Execute("BOWLVIEW\r");
        }

        private void m_leftView_ItemActivated(object sender, QCompositeEventArgs e)
        {
            Execute("LEFTVIEW\r");
        }

        private void m_rightView_ItemActivated(object sender, QCompositeEventArgs e)
        {
            Execute("RIGHTVIEW\r");
        }

        private void m_NWIsoView_ItemActivated(object sender, QCompositeEventArgs e)
        {
            Execute("N/W_ISO_VIEW\r");
        }

        private void m_SEIsoView_ItemActivated(object sender, QCompositeEventArgs e)
        {
            Execute("S/E_ISO_VIEW\r");
        }

        private void m_SWIsoView_ItemActivated(object sender, QCompositeEventArgs e)
        {
            Execute("S/W_ISO_VIEW\r");
        }

        private void m_NEIsoView_ItemActivated(object sender, QCompositeEventArgs e)
        {
            Execute("N/E_ISO_VIEW\r");
        }

        /// <summary>
        /// Reads m_perspectiveMenu's check, so the menu and ribbon share one toggle state.
        /// </summary>
        private void m_viewport3D_ItemActivated(object sender, QCompositeEventArgs e)
        {
            if (this.m_perspectiveMenu.Checked)
            {
                // The check is flipped by the command itself: ADDPERSPECTIVE clears it and
                // REMOVEPERSPECTIVE sets it.
                Execute("ADDPERSPECTIVE\r");
                return;
            }
            Art3D.m_CurrentView.CameraPosition = Art3D.m_CurrentView.GetCameraOrthoPos();
            Execute("REMOVEPERSPECTIVE\r");
        }

        private void m_viewToolStrip_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
           // The help file is looked up by a relative name.
           System.Windows.Forms.Help.ShowHelp((Control)sender, "3DView.chm",
                HelpNavigator.KeywordIndex, "3DView Control Help");
        }
        #endregion

        /// <summary>
        /// Cursors are released on both the disposing and finalizer paths and set to null, so a
        /// second call skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_cursorZoom != null)
            {
                m_cursorZoom.Dispose();
                m_cursorZoom = null;
            }
            if (m_cursorPan != null)
            {
                m_cursorPan.Dispose();
                m_cursorPan = null;
            }
            if (m_cursorOrbit != null)
            {
                m_cursorOrbit.Dispose();
                m_cursorOrbit = null;
            }
            // components holds m_plottingTimer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
 
        /// <summary>
        /// Creates the tool strips, menus and ribbon, sets their images, texts and shortcut keys,
        /// and wires each item to its Click or ItemActivated handler. The slide, yaw, orbit and
        /// zoom in and out buttons get AutoRepeat with AutoRepeatDelay 10, AutoRepeatInterval 300
        /// and AutoRepeatDecay 0.7, while the view and zoom-window buttons do not repeat.
        /// m_plottingTimer receives its 300 ms interval and tick handler here, and the Load handler
        /// is attached last. The top menu, the view-button strip, the ribbon and several menu items
        /// and buttons start hidden. Art3D is not built here; the constructor creates and adds it
        /// afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDisplay));
            this.m_zoomExtentsButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_zoomSheetButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_zoomWindowButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_slideLeftButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_slideDownButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_slideUpButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_slideRightButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_aboutMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_aheadMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_backMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_allMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_zoomOutButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_zoomInButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_viewMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_orbitRightButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_orbitLeftButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_separator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_orbitUpButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_plottingTimer = new System.Windows.Forms.Timer(this.components);
            this.m_viewButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_orbitDownButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_separator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_yawRightButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_yawLeftButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_isoNEMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.m_planViewButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_bottomViewButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_leftViewButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_rightViewButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_frontViewButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_backViewButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_isoNWButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_isoSEButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_isoSWButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_isoNEButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_backButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_aheadButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_aboutButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_allButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_viewButtons = new System.Windows.Forms.ToolStrip();
            this.m_viewToolStrip = new System.Windows.Forms.ToolStrip();
            this.m_zoomSelectionButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_panOrbitToolStrip = new System.Windows.Forms.ToolStrip();
            this.m_panButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_dynamicButton = new ArtControlLibrary.ToolStripButtonEx();
            this.m_frontViewMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_leftViewMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_rightViewMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_isoSEMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_isoSWMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_backViewMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_isoNWMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_viewMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_perspectiveMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_viewsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_planViewMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_bottomViewMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_zoomSelectionMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_zoomExtentsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_topMenu = new System.Windows.Forms.MenuStrip();
            this.m_navigateToolStrip = new System.Windows.Forms.ToolStrip();
            this.m_qRibbon = new Qios.DevSuite.Components.Ribbon.QRibbon();
            this.m_qRibonPage = new Qios.DevSuite.Components.Ribbon.QRibbonPage();
            this.m_activeViewPanel = new Qios.DevSuite.Components.Ribbon.QRibbonPanel();
            this.m_zoomIn = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_zoomOut = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_zoom = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_navigateGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
            this.m_zoomSelection = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_zoomSheet = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_zoomExtents = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_navigatePanel = new Qios.DevSuite.Components.Ribbon.QRibbonPanel();
            this.m_pan = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_orbit = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_viewPanel = new Qios.DevSuite.Components.Ribbon.QRibbonPanel();
            this.m_worldPlanView = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_orthogonalViewGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
            this.m_bottomView = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_rightView = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_leftView = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_NWIsoView = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_isometricViewGroup = new Qios.DevSuite.Components.Ribbon.QRibbonItemGroup();
            this.m_SWIsoView = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_SEIsoView = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_NEIsoView = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_ribbonPanel3 = new Qios.DevSuite.Components.Ribbon.QRibbonPanel();
            this.m_viewport3D = new Qios.DevSuite.Components.Ribbon.QRibbonItem();
            this.m_toolStrip1.SuspendLayout();
            this.m_viewButtons.SuspendLayout();
            this.m_viewToolStrip.SuspendLayout();
            this.m_panOrbitToolStrip.SuspendLayout();
            this.m_topMenu.SuspendLayout();
            this.m_navigateToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_qRibbon)).BeginInit();
            this.m_qRibbon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_qRibonPage)).BeginInit();
            this.SuspendLayout();
            // 
            // m_zoomExtentsButton
            // 
            this.m_zoomExtentsButton.AutoRepeatDelay = 0;
            this.m_zoomExtentsButton.AutoRepeatInterval = 0;
            this.m_zoomExtentsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_zoomExtentsButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_zoomExtentsButton.ImageLarge = Properties.Resources.ZoomExtentsLarge;
            this.m_zoomExtentsButton.ImageSmall = Properties.Resources.ZoomExtentsSmall;
            this.m_zoomExtentsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_zoomExtentsButton.Name = "m_zoomExtentsButton";
            this.m_zoomExtentsButton.Size = new System.Drawing.Size(23, 22);
            this.m_zoomExtentsButton.Text = "Spin to view the extents in the current viewport.";
            this.m_zoomExtentsButton.UseLargeImage = false;
            this.m_zoomExtentsButton.Click += new System.EventHandler(this.m_zoomExtentsButton_Click);
            // 
            // m_zoomSheetButton
            // 
            this.m_zoomSheetButton.AutoRepeatDelay = 0;
            this.m_zoomSheetButton.AutoRepeatInterval = 0;
            this.m_zoomSheetButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_zoomSheetButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_zoomSheetButton.ImageLarge = Properties.Resources.ZoomSheetLarge;
            this.m_zoomSheetButton.ImageSmall = Properties.Resources.ZoomSheetSmall;
            this.m_zoomSheetButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_zoomSheetButton.Name = "m_zoomSheetButton";
            this.m_zoomSheetButton.Size = new System.Drawing.Size(23, 22);
            this.m_zoomSheetButton.Text = "Zoom Sheet";
            this.m_zoomSheetButton.UseLargeImage = false;
            this.m_zoomSheetButton.Click += new System.EventHandler(this.m_zoomSheetButton_Click);
            // 
            // m_zoomWindowButton
            // 
            this.m_zoomWindowButton.AutoRepeatDelay = 0;
            this.m_zoomWindowButton.AutoRepeatInterval = 0;
            this.m_zoomWindowButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_zoomWindowButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_zoomWindowButton.ImageLarge = Properties.Resources.ZoomWindowLarge;
            this.m_zoomWindowButton.ImageSmall = Properties.Resources.ZoomWindowSmall;
            this.m_zoomWindowButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_zoomWindowButton.Name = "m_zoomWindowButton";
            this.m_zoomWindowButton.Size = new System.Drawing.Size(23, 22);
            this.m_zoomWindowButton.Text = "Zoom Window";
            this.m_zoomWindowButton.UseLargeImage = false;
            this.m_zoomWindowButton.Click += new System.EventHandler(this.m_zoomButton_Click);
            // 
            // m_slideLeftButton
            // 
            this.m_slideLeftButton.AutoRepeat = true;
            this.m_slideLeftButton.AutoRepeatDecay = 0.7F;
            this.m_slideLeftButton.AutoRepeatDelay = 10;
            this.m_slideLeftButton.AutoRepeatInterval = 300;
            this.m_slideLeftButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_slideLeftButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_slideLeftButton.ImageLarge = Properties.Resources.SlideLeftLarge;
            this.m_slideLeftButton.ImageSmall = Properties.Resources.SlideLeftSmall;
            this.m_slideLeftButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_slideLeftButton.Name = "m_slideLeftButton";
            this.m_slideLeftButton.Size = new System.Drawing.Size(23, 22);
            this.m_slideLeftButton.Text = "Slide Left";
            this.m_slideLeftButton.UseLargeImage = false;
            this.m_slideLeftButton.Click += new System.EventHandler(this.m_slideLeftButton_Click);
            // 
            // m_slideDownButton
            // 
            this.m_slideDownButton.AutoRepeat = true;
            this.m_slideDownButton.AutoRepeatDecay = 0.7F;
            this.m_slideDownButton.AutoRepeatDelay = 10;
            this.m_slideDownButton.AutoRepeatInterval = 300;
            this.m_slideDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_slideDownButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_slideDownButton.ImageLarge = Properties.Resources.SlideDownLarge;
            this.m_slideDownButton.ImageSmall = Properties.Resources.SlideDownSmall;
            this.m_slideDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_slideDownButton.Name = "m_slideDownButton";
            this.m_slideDownButton.Size = new System.Drawing.Size(23, 22);
            this.m_slideDownButton.Text = "Slide Down";
            this.m_slideDownButton.UseLargeImage = false;
            this.m_slideDownButton.Click += new System.EventHandler(this.m_slideDownButton_Click);
            // 
            // m_slideUpButton
            // 
            this.m_slideUpButton.AutoRepeat = true;
            this.m_slideUpButton.AutoRepeatDecay = 0.7F;
            this.m_slideUpButton.AutoRepeatDelay = 10;
            this.m_slideUpButton.AutoRepeatInterval = 300;
            this.m_slideUpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_slideUpButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_slideUpButton.ImageLarge = Properties.Resources.SlideUpLarge;
            this.m_slideUpButton.ImageSmall = Properties.Resources.SlideUpSmall;
            this.m_slideUpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_slideUpButton.Name = "m_slideUpButton";
            this.m_slideUpButton.Size = new System.Drawing.Size(23, 22);
            this.m_slideUpButton.Text = "Slide Up";
            this.m_slideUpButton.UseLargeImage = false;
            this.m_slideUpButton.Click += new System.EventHandler(this.m_slideUpButton_Click);
            // 
            // m_slideRightButton
            // 
            this.m_slideRightButton.AutoRepeat = true;
            this.m_slideRightButton.AutoRepeatDecay = 0.7F;
            this.m_slideRightButton.AutoRepeatDelay = 10;
            this.m_slideRightButton.AutoRepeatInterval = 300;
            this.m_slideRightButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_slideRightButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_slideRightButton.ImageLarge = Properties.Resources.SlideRightLarge;
            this.m_slideRightButton.ImageSmall = Properties.Resources.SlideRightSmall;
            this.m_slideRightButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_slideRightButton.Name = "m_slideRightButton";
            this.m_slideRightButton.Size = new System.Drawing.Size(23, 22);
            this.m_slideRightButton.Text = "Slide Right";
            this.m_slideRightButton.UseLargeImage = false;
            this.m_slideRightButton.Click += new System.EventHandler(this.m_slideRightButton_Click);
            // 
            // m_aboutMenu
            // 
            this.m_aboutMenu.Image = Properties.Resources.IsoSWSmall;
            this.m_aboutMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_aboutMenu.Name = "m_aboutMenu";
            this.m_aboutMenu.Size = new System.Drawing.Size(171, 22);
            this.m_aboutMenu.Text = "About 3D View";
            this.m_aboutMenu.Visible = false;
            this.m_aboutMenu.Click += new System.EventHandler(this.m_aboutMenu_Click);
            // 
            // m_aheadMenu
            // 
            this.m_aheadMenu.Image = Properties.Resources.IsoSESmall;
            this.m_aheadMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_aheadMenu.Name = "m_aheadMenu";
            this.m_aheadMenu.Size = new System.Drawing.Size(171, 22);
            this.m_aheadMenu.Text = "Fi&x";
            this.m_aheadMenu.Visible = false;
            this.m_aheadMenu.Click += new System.EventHandler(this.m_aheadMenu_Click);
            // 
            // m_backMenu
            // 
            this.m_backMenu.Image = Properties.Resources.IsoNWSmall;
            this.m_backMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_backMenu.Name = "m_backMenu";
            this.m_backMenu.Size = new System.Drawing.Size(171, 22);
            this.m_backMenu.Text = "Re&ZOOM";
            this.m_backMenu.Visible = false;
            this.m_backMenu.Click += new System.EventHandler(this.m_backMenu_Click);
            // 
            // m_allMenu
            // 
            this.m_allMenu.Image = Properties.Resources.IsoNESmall;
            this.m_allMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_allMenu.Name = "m_allMenu";
            this.m_allMenu.Size = new System.Drawing.Size(171, 22);
            this.m_allMenu.Text = "Show &All";
            this.m_allMenu.Visible = false;
            this.m_allMenu.Click += new System.EventHandler(this.m_allMenu_Click);
            // 
            // m_zoomOutButton
            // 
            this.m_zoomOutButton.AutoRepeat = true;
            this.m_zoomOutButton.AutoRepeatDecay = 0.7F;
            this.m_zoomOutButton.AutoRepeatDelay = 10;
            this.m_zoomOutButton.AutoRepeatInterval = 300;
            this.m_zoomOutButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_zoomOutButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_zoomOutButton.ImageLarge = Properties.Resources.ZoomOutLarge;
            this.m_zoomOutButton.ImageSmall = Properties.Resources.ZoomOutSmall;
            this.m_zoomOutButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_zoomOutButton.Name = "m_zoomOutButton";
            this.m_zoomOutButton.Size = new System.Drawing.Size(23, 22);
            this.m_zoomOutButton.Text = "Zoom Out";
            this.m_zoomOutButton.UseLargeImage = false;
            this.m_zoomOutButton.Click += new System.EventHandler(this.m_zoomOutButton_Click);
            // 
            // m_zoomInButton
            // 
            this.m_zoomInButton.AutoRepeat = true;
            this.m_zoomInButton.AutoRepeatDecay = 0.7F;
            this.m_zoomInButton.AutoRepeatDelay = 10;
            this.m_zoomInButton.AutoRepeatInterval = 300;
            this.m_zoomInButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_zoomInButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_zoomInButton.ImageLarge = Properties.Resources.ZoomInLarge;
            this.m_zoomInButton.ImageSmall = Properties.Resources.ZoomInSmall;
            this.m_zoomInButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_zoomInButton.Name = "m_zoomInButton";
            this.m_zoomInButton.Size = new System.Drawing.Size(23, 22);
            this.m_zoomInButton.Text = "Zoom In";
            this.m_zoomInButton.UseLargeImage = false;
            this.m_zoomInButton.Click += new System.EventHandler(this.m_zoomInButton_Click);
            // 
            // m_viewMenuSeparator
            // 
            this.m_viewMenuSeparator.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_viewMenuSeparator.MergeIndex = 2;
            this.m_viewMenuSeparator.Name = "m_viewMenuSeparator";
            this.m_viewMenuSeparator.Size = new System.Drawing.Size(162, 6);
            // 
            // m_orbitRightButton
            // 
            this.m_orbitRightButton.AutoRepeat = true;
            this.m_orbitRightButton.AutoRepeatDecay = 0.7F;
            this.m_orbitRightButton.AutoRepeatDelay = 10;
            this.m_orbitRightButton.AutoRepeatInterval = 300;
            this.m_orbitRightButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_orbitRightButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_orbitRightButton.ImageLarge = Properties.Resources.OrbitRightLarge;
            this.m_orbitRightButton.ImageSmall = Properties.Resources.OrbitRightSmall;
            this.m_orbitRightButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_orbitRightButton.Name = "m_orbitRightButton";
            this.m_orbitRightButton.Size = new System.Drawing.Size(23, 22);
            this.m_orbitRightButton.Text = "Orbit Right";
            this.m_orbitRightButton.UseLargeImage = false;
            this.m_orbitRightButton.Click += new System.EventHandler(this.m_orbitRightButton_Click);
            // 
            // m_orbitLeftButton
            // 
            this.m_orbitLeftButton.AutoRepeat = true;
            this.m_orbitLeftButton.AutoRepeatDecay = 0.7F;
            this.m_orbitLeftButton.AutoRepeatDelay = 10;
            this.m_orbitLeftButton.AutoRepeatInterval = 300;
            this.m_orbitLeftButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_orbitLeftButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_orbitLeftButton.ImageLarge = Properties.Resources.OrbitLeftLarge;
            this.m_orbitLeftButton.ImageSmall = Properties.Resources.OrbitLeftSmall;
            this.m_orbitLeftButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_orbitLeftButton.Name = "m_orbitLeftButton";
            this.m_orbitLeftButton.Size = new System.Drawing.Size(23, 22);
            this.m_orbitLeftButton.Text = "Orbit Left";
            this.m_orbitLeftButton.UseLargeImage = false;
            this.m_orbitLeftButton.Click += new System.EventHandler(this.m_orbitLeftButton_Click);
            // 
            // m_separator2
            // 
            this.m_separator2.Name = "m_separator2";
            this.m_separator2.Size = new System.Drawing.Size(6, 25);
            // 
            // m_orbitUpButton
            // 
            this.m_orbitUpButton.AutoRepeat = true;
            this.m_orbitUpButton.AutoRepeatDecay = 0.7F;
            this.m_orbitUpButton.AutoRepeatDelay = 10;
            this.m_orbitUpButton.AutoRepeatInterval = 300;
            this.m_orbitUpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_orbitUpButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_orbitUpButton.ImageLarge = Properties.Resources.OrbitUpLarge;
            this.m_orbitUpButton.ImageSmall = Properties.Resources.OrbitUpSmall;
            this.m_orbitUpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_orbitUpButton.Name = "m_orbitUpButton";
            this.m_orbitUpButton.Size = new System.Drawing.Size(23, 22);
            this.m_orbitUpButton.Text = "Orbit Up";
            this.m_orbitUpButton.UseLargeImage = false;
            this.m_orbitUpButton.Click += new System.EventHandler(this.m_orbitUpButton_Click);
            // 
            // m_plottingTimer
            // 
            this.m_plottingTimer.Interval = 300;
            this.m_plottingTimer.Tick += new System.EventHandler(this.delayTimer_Tick);
            // 
            // m_viewButton
            // 
            this.m_viewButton.AutoRepeatDelay = 0;
            this.m_viewButton.AutoRepeatInterval = 0;
            ((System.Windows.Forms.ToolStripButton)(this.m_viewButton)).CheckOnClick = true;
            this.m_viewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_viewButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_viewButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.m_viewButton.ImageTransparentColor = System.Drawing.Color.White;
            this.m_viewButton.Name = "m_viewButton";
            this.m_viewButton.Size = new System.Drawing.Size(21, 4);
            this.m_viewButton.Text = "3D";
            this.m_viewButton.UseLargeImage = false;
            // 
            // m_orbitDownButton
            // 
            this.m_orbitDownButton.AutoRepeat = true;
            this.m_orbitDownButton.AutoRepeatDecay = 0.7F;
            this.m_orbitDownButton.AutoRepeatDelay = 10;
            this.m_orbitDownButton.AutoRepeatInterval = 300;
            this.m_orbitDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_orbitDownButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_orbitDownButton.ImageLarge = Properties.Resources.OrbitDownLarge;
            this.m_orbitDownButton.ImageSmall = Properties.Resources.OrbitDownSmall;
            this.m_orbitDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_orbitDownButton.Name = "m_orbitDownButton";
            this.m_orbitDownButton.Size = new System.Drawing.Size(23, 22);
            this.m_orbitDownButton.Text = "Orbit Down";
            this.m_orbitDownButton.UseLargeImage = false;
            this.m_orbitDownButton.Click += new System.EventHandler(this.m_orbitDownButton_Click);
            // 
            // m_separator1
            // 
            this.m_separator1.Name = "m_separator1";
            this.m_separator1.Size = new System.Drawing.Size(6, 25);
            // 
            // m_yawRightButton
            // 
            this.m_yawRightButton.AutoRepeat = true;
            this.m_yawRightButton.AutoRepeatDecay = 0.7F;
            this.m_yawRightButton.AutoRepeatDelay = 10;
            this.m_yawRightButton.AutoRepeatInterval = 300;
            this.m_yawRightButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_yawRightButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_yawRightButton.ImageLarge = Properties.Resources.YawRightLarge;
            this.m_yawRightButton.ImageSmall = Properties.Resources.YawRightSmall;
            this.m_yawRightButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_yawRightButton.Name = "m_yawRightButton";
            this.m_yawRightButton.Size = new System.Drawing.Size(23, 22);
            this.m_yawRightButton.Text = "Yaw Right";
            this.m_yawRightButton.UseLargeImage = false;
            this.m_yawRightButton.Click += new System.EventHandler(this.m_yawRightButton_Click);
            // 
            // m_yawLeftButton
            // 
            this.m_yawLeftButton.AutoRepeat = true;
            this.m_yawLeftButton.AutoRepeatDecay = 0.7F;
            this.m_yawLeftButton.AutoRepeatDelay = 10;
            this.m_yawLeftButton.AutoRepeatInterval = 300;
            this.m_yawLeftButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_yawLeftButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_yawLeftButton.ImageLarge = Properties.Resources.YawLeftLarge;
            this.m_yawLeftButton.ImageSmall = Properties.Resources.YawLeftSmall;
            this.m_yawLeftButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_yawLeftButton.Name = "m_yawLeftButton";
            this.m_yawLeftButton.Size = new System.Drawing.Size(23, 22);
            this.m_yawLeftButton.Text = "Yaw Left";
            this.m_yawLeftButton.UseLargeImage = false;
            this.m_yawLeftButton.Click += new System.EventHandler(this.m_yawLeftButton_Click);
            // 
            // m_isoNEMenu
            // 
            this.m_isoNEMenu.Image = Properties.Resources.IsoNESmall;
            this.m_isoNEMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_isoNEMenu.Name = "m_isoNEMenu";
            this.m_isoNEMenu.ShortcutKeys = System.Windows.Forms.Keys.F11;
            this.m_isoNEMenu.Size = new System.Drawing.Size(171, 22);
            this.m_isoNEMenu.Text = "Isometric North-East";
            this.m_isoNEMenu.Click += new System.EventHandler(this.m_isoNEView_Click);
            // 
            // m_toolStrip1
            // 
            this.m_toolStrip1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.m_toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_planViewButton,
            this.m_bottomViewButton,
            this.m_leftViewButton,
            this.m_rightViewButton,
            this.m_frontViewButton,
            this.m_backViewButton,
            this.m_isoNWButton,
            this.m_isoSEButton,
            this.m_isoSWButton,
            this.m_isoNEButton,
            this.m_backButton,
            this.m_aheadButton,
            this.m_aboutButton,
            this.m_allButton});
            this.m_toolStrip1.Location = new System.Drawing.Point(826, 0);
            this.m_toolStrip1.Name = "m_toolStrip1";
            this.m_toolStrip1.Size = new System.Drawing.Size(242, 25);
            this.m_toolStrip1.TabIndex = 14;
            this.m_toolStrip1.Text = "Views";
            // 
            // m_planViewButton
            // 
            this.m_planViewButton.AutoRepeatDelay = 0;
            this.m_planViewButton.AutoRepeatInterval = 0;
            this.m_planViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_planViewButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_planViewButton.ImageLarge = Properties.Resources.PlanViewLarge;
            this.m_planViewButton.ImageSmall = Properties.Resources.PlanViewSmall;
            this.m_planViewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_planViewButton.Name = "m_planViewButton";
            this.m_planViewButton.Size = new System.Drawing.Size(23, 22);
            this.m_planViewButton.ToolTipText = "Looks into orthogonal top view of model";
            this.m_planViewButton.UseLargeImage = false;
            this.m_planViewButton.Click += new System.EventHandler(this.m_planView_Click);
            // 
            // m_bottomViewButton
            // 
            this.m_bottomViewButton.AutoRepeatDelay = 0;
            this.m_bottomViewButton.AutoRepeatInterval = 0;
            ((System.Windows.Forms.ToolStripButton)(this.m_bottomViewButton)).AutoToolTip = false;
            this.m_bottomViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_bottomViewButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_bottomViewButton.ImageLarge = Properties.Resources.BottomViewLarge;
            this.m_bottomViewButton.ImageSmall = Properties.Resources.BottomViewSmall;
            this.m_bottomViewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_bottomViewButton.Name = "m_bottomViewButton";
            this.m_bottomViewButton.Size = new System.Drawing.Size(23, 22);
            this.m_bottomViewButton.ToolTipText = "Looks into orthogonal bottom view of model";
            this.m_bottomViewButton.UseLargeImage = false;
            this.m_bottomViewButton.Click += new System.EventHandler(this.m_bottomView_Click);
            // 
            // m_leftViewButton
            // 
            this.m_leftViewButton.AutoRepeatDelay = 0;
            this.m_leftViewButton.AutoRepeatInterval = 0;
            this.m_leftViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_leftViewButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_leftViewButton.ImageLarge = Properties.Resources.LeftViewLarge;
            this.m_leftViewButton.ImageSmall = Properties.Resources.LeftViewSmall;
            this.m_leftViewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_leftViewButton.Name = "m_leftViewButton";
            this.m_leftViewButton.Size = new System.Drawing.Size(23, 22);
            this.m_leftViewButton.ToolTipText = "Looks into orthogonal left view of model";
            this.m_leftViewButton.UseLargeImage = false;
            this.m_leftViewButton.Click += new System.EventHandler(this.m_leftView_Click);
            // 
            // m_rightViewButton
            // 
            this.m_rightViewButton.AutoRepeatDelay = 0;
            this.m_rightViewButton.AutoRepeatInterval = 0;
            this.m_rightViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_rightViewButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_rightViewButton.ImageLarge = Properties.Resources.RightViewLarge;
            this.m_rightViewButton.ImageSmall = Properties.Resources.RightViewSmall;
            this.m_rightViewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_rightViewButton.Name = "m_rightViewButton";
            this.m_rightViewButton.Size = new System.Drawing.Size(23, 22);
            this.m_rightViewButton.ToolTipText = "Looks into orthogonal right view of model";
            this.m_rightViewButton.UseLargeImage = false;
            this.m_rightViewButton.Click += new System.EventHandler(this.m_rightView_Click);
            // 
            // m_frontViewButton
            // 
            this.m_frontViewButton.AutoRepeatDelay = 0;
            this.m_frontViewButton.AutoRepeatInterval = 0;
            this.m_frontViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_frontViewButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_frontViewButton.ImageLarge = Properties.Resources.FrontViewLarge;
            this.m_frontViewButton.ImageSmall = Properties.Resources.FrontViewSmall;
            this.m_frontViewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_frontViewButton.Name = "m_frontViewButton";
            this.m_frontViewButton.Size = new System.Drawing.Size(23, 22);
            this.m_frontViewButton.ToolTipText = "Looks into orthogonal front view of model";
            this.m_frontViewButton.UseLargeImage = false;
            this.m_frontViewButton.Click += new System.EventHandler(this.m_frontView_Click);
            // 
            // m_backViewButton
            // 
            this.m_backViewButton.AutoRepeatDelay = 0;
            this.m_backViewButton.AutoRepeatInterval = 0;
            this.m_backViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_backViewButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_backViewButton.ImageLarge = Properties.Resources.BackViewLarge;
            this.m_backViewButton.ImageSmall = Properties.Resources.BackViewSmall;
            this.m_backViewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_backViewButton.Name = "m_backViewButton";
            this.m_backViewButton.Size = new System.Drawing.Size(23, 22);
            this.m_backViewButton.ToolTipText = "Looks into orthogonal rear view of model";
            this.m_backViewButton.UseLargeImage = false;
            this.m_backViewButton.Click += new System.EventHandler(this.m_backView_Click);
            // 
            // m_isoNWButton
            // 
            this.m_isoNWButton.AutoRepeatDelay = 0;
            this.m_isoNWButton.AutoRepeatInterval = 0;
            this.m_isoNWButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_isoNWButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_isoNWButton.ImageLarge = Properties.Resources.IsoNWLarge;
            this.m_isoNWButton.ImageSmall = Properties.Resources.IsoNWSmall;
            this.m_isoNWButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_isoNWButton.Name = "m_isoNWButton";
            this.m_isoNWButton.Size = new System.Drawing.Size(23, 22);
            this.m_isoNWButton.ToolTipText = "N/W Isometric View";
            this.m_isoNWButton.UseLargeImage = false;
            this.m_isoNWButton.Click += new System.EventHandler(this.m_isoNWView_Click);
            // 
            // m_isoSEButton
            // 
            this.m_isoSEButton.AutoRepeatDelay = 0;
            this.m_isoSEButton.AutoRepeatInterval = 0;
            this.m_isoSEButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_isoSEButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_isoSEButton.ImageLarge = Properties.Resources.IsoSELarge;
            this.m_isoSEButton.ImageSmall = Properties.Resources.IsoSESmall;
            this.m_isoSEButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_isoSEButton.Name = "m_isoSEButton";
            this.m_isoSEButton.Size = new System.Drawing.Size(23, 22);
            this.m_isoSEButton.ToolTipText = "S/E Isometric View";
            this.m_isoSEButton.UseLargeImage = false;
            this.m_isoSEButton.Click += new System.EventHandler(this.m_isoSEView_Click);
            // 
            // m_isoSWButton
            // 
            this.m_isoSWButton.AutoRepeatDelay = 0;
            this.m_isoSWButton.AutoRepeatInterval = 0;
            this.m_isoSWButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_isoSWButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_isoSWButton.ImageLarge = Properties.Resources.IsoSWLarge;
            this.m_isoSWButton.ImageSmall = Properties.Resources.IsoSWSmall;
            this.m_isoSWButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_isoSWButton.Name = "m_isoSWButton";
            this.m_isoSWButton.Size = new System.Drawing.Size(23, 22);
            this.m_isoSWButton.ToolTipText = "S/W Isometric View";
            this.m_isoSWButton.UseLargeImage = false;
            this.m_isoSWButton.Click += new System.EventHandler(this.m_isoSWView_Click);
            // 
            // m_isoNEButton
            // 
            this.m_isoNEButton.AutoRepeatDelay = 0;
            this.m_isoNEButton.AutoRepeatInterval = 0;
            this.m_isoNEButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_isoNEButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_isoNEButton.ImageLarge = Properties.Resources.IsoNELarge;
            this.m_isoNEButton.ImageSmall = Properties.Resources.IsoNESmall;
            this.m_isoNEButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_isoNEButton.Name = "m_isoNEButton";
            this.m_isoNEButton.Size = new System.Drawing.Size(23, 22);
            this.m_isoNEButton.ToolTipText = "N/E Isometric View";
            this.m_isoNEButton.UseLargeImage = false;
            this.m_isoNEButton.Click += new System.EventHandler(this.m_isoNEView_Click);
            // 
            // m_backButton
            // 
            this.m_backButton.AutoRepeatDelay = 0;
            this.m_backButton.AutoRepeatInterval = 0;
            this.m_backButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_backButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_backButton.ImageTransparentColor = System.Drawing.Color.Silver;
            this.m_backButton.Name = "m_backButton";
            this.m_backButton.Size = new System.Drawing.Size(23, 22);
            this.m_backButton.ToolTipText = "Re&ZOOM";
            this.m_backButton.UseLargeImage = false;
            this.m_backButton.Visible = false;
            this.m_backButton.Click += new System.EventHandler(this.m_backMenu_Click);
            // 
            // m_aheadButton
            // 
            this.m_aheadButton.AutoRepeatDelay = 0;
            this.m_aheadButton.AutoRepeatInterval = 0;
            this.m_aheadButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_aheadButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_aheadButton.ImageTransparentColor = System.Drawing.Color.Silver;
            this.m_aheadButton.Name = "m_aheadButton";
            this.m_aheadButton.Size = new System.Drawing.Size(23, 22);
            this.m_aheadButton.ToolTipText = "Fi&x";
            this.m_aheadButton.UseLargeImage = false;
            this.m_aheadButton.Visible = false;
            this.m_aheadButton.Click += new System.EventHandler(this.m_aheadMenu_Click);
            // 
            // m_aboutButton
            // 
            this.m_aboutButton.AutoRepeatDelay = 0;
            this.m_aboutButton.AutoRepeatInterval = 0;
            this.m_aboutButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_aboutButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_aboutButton.ImageTransparentColor = System.Drawing.Color.Silver;
            this.m_aboutButton.Name = "m_aboutButton";
            this.m_aboutButton.Size = new System.Drawing.Size(23, 22);
            this.m_aboutButton.ToolTipText = "About 3D View";
            this.m_aboutButton.UseLargeImage = false;
            this.m_aboutButton.Visible = false;
            this.m_aboutButton.Click += new System.EventHandler(this.m_aboutMenu_Click);
            // 
            // m_allButton
            // 
            this.m_allButton.AutoRepeatDelay = 0;
            this.m_allButton.AutoRepeatInterval = 0;
            this.m_allButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_allButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_allButton.ImageTransparentColor = System.Drawing.Color.Silver;
            this.m_allButton.Name = "m_allButton";
            this.m_allButton.Size = new System.Drawing.Size(23, 22);
            this.m_allButton.ToolTipText = "Show &All";
            this.m_allButton.UseLargeImage = false;
            this.m_allButton.Visible = false;
            this.m_allButton.Click += new System.EventHandler(this.m_allMenu_Click);
            // 
            // m_viewButtons
            // 
            this.m_viewButtons.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_viewButtons.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_viewButton});
            this.m_viewButtons.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.m_viewButtons.Location = new System.Drawing.Point(0, 0);
            this.m_viewButtons.Name = "m_viewButtons";
            this.m_viewButtons.Size = new System.Drawing.Size(32, 351);
            this.m_viewButtons.TabIndex = 13;
            this.m_viewButtons.Text = "View";
            this.m_viewButtons.Visible = false;
            // 
            // m_viewToolStrip
            // 
            this.m_viewToolStrip.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_viewToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.m_viewToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_zoomInButton,
            this.m_zoomOutButton,
            this.m_zoomWindowButton,
            this.m_zoomSheetButton,
            this.m_zoomSelectionButton,
            this.m_zoomExtentsButton});
            this.m_viewToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.m_viewToolStrip.Location = new System.Drawing.Point(421, 0);
            this.m_viewToolStrip.Name = "m_viewToolStrip";
            this.m_viewToolStrip.Size = new System.Drawing.Size(181, 25);
            this.m_viewToolStrip.TabIndex = 16;
            this.m_viewToolStrip.Text = "Navigate View";
            this.m_viewToolStrip.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.m_viewToolStrip_HelpRequested);
            // 
            // m_zoomSelectionButton
            // 
            this.m_zoomSelectionButton.AutoRepeatDelay = 0;
            this.m_zoomSelectionButton.AutoRepeatInterval = 0;
            this.m_zoomSelectionButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_zoomSelectionButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_zoomSelectionButton.ImageLarge = Properties.Resources.ZoomSelectionLarge;
            this.m_zoomSelectionButton.ImageSmall = Properties.Resources.ZoomSelectionSmall;
            this.m_zoomSelectionButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_zoomSelectionButton.Name = "m_zoomSelectionButton";
            this.m_zoomSelectionButton.Size = new System.Drawing.Size(23, 22);
            this.m_zoomSelectionButton.Text = "Zoom Selection";
            this.m_zoomSelectionButton.UseLargeImage = false;
            this.m_zoomSelectionButton.Click += new System.EventHandler(this.m_zoomSelectionButton_Click);
            // 
            // m_panOrbitToolStrip
            // 
            this.m_panOrbitToolStrip.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_panOrbitToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.m_panOrbitToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_panButton,
            this.m_dynamicButton});
            this.m_panOrbitToolStrip.Location = new System.Drawing.Point(1068, 0);
            this.m_panOrbitToolStrip.Name = "m_panOrbitToolStrip";
            this.m_panOrbitToolStrip.Size = new System.Drawing.Size(58, 25);
            this.m_panOrbitToolStrip.TabIndex = 13;
            this.m_panOrbitToolStrip.Text = "Pan and Orbit";
            // 
            // m_panButton
            // 
            this.m_panButton.AutoRepeatDelay = 0;
            this.m_panButton.AutoRepeatInterval = 0;
            this.m_panButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_panButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_panButton.ImageLarge = Properties.Resources.PanLarge;
            this.m_panButton.ImageSmall = Properties.Resources.PanSmall;
            this.m_panButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_panButton.Name = "m_panButton";
            this.m_panButton.Size = new System.Drawing.Size(23, 22);
            this.m_panButton.Text = "Pan View";
            this.m_panButton.UseLargeImage = false;
            this.m_panButton.Click += new System.EventHandler(this.m_panButton_Click);
            // 
            // m_dynamicButton
            // 
            this.m_dynamicButton.AutoRepeatDelay = 0;
            this.m_dynamicButton.AutoRepeatInterval = 0;
            this.m_dynamicButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_dynamicButton.IconSize = new System.Drawing.Size(0, 0);
            this.m_dynamicButton.ImageLarge = Properties.Resources.OrbitLarge;
            this.m_dynamicButton.ImageSmall = Properties.Resources.OrbitSmall;
            this.m_dynamicButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_dynamicButton.Name = "m_dynamicButton";
            this.m_dynamicButton.Size = new System.Drawing.Size(23, 22);
            this.m_dynamicButton.Text = "Dynamic Rotation";
            this.m_dynamicButton.UseLargeImage = false;
            this.m_dynamicButton.Click += new System.EventHandler(this.m_dynamicButton_Click);
            // 
            // m_frontViewMenu
            // 
            this.m_frontViewMenu.Image = Properties.Resources.FrontViewSmall;
            this.m_frontViewMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_frontViewMenu.Name = "m_frontViewMenu";
            this.m_frontViewMenu.ShortcutKeys = System.Windows.Forms.Keys.F6;
            this.m_frontViewMenu.Size = new System.Drawing.Size(171, 22);
            this.m_frontViewMenu.Text = "Front View";
            this.m_frontViewMenu.Click += new System.EventHandler(this.m_frontView_Click);
            // 
            // m_leftViewMenu
            // 
            this.m_leftViewMenu.Image = Properties.Resources.LeftViewSmall;
            this.m_leftViewMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_leftViewMenu.Name = "m_leftViewMenu";
            this.m_leftViewMenu.ShortcutKeys = System.Windows.Forms.Keys.F4;
            this.m_leftViewMenu.Size = new System.Drawing.Size(171, 22);
            this.m_leftViewMenu.Text = "Left View";
            this.m_leftViewMenu.Click += new System.EventHandler(this.m_leftView_Click);
            // 
            // m_rightViewMenu
            // 
            this.m_rightViewMenu.Image = Properties.Resources.RightViewSmall;
            this.m_rightViewMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_rightViewMenu.Name = "m_rightViewMenu";
            this.m_rightViewMenu.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.m_rightViewMenu.Size = new System.Drawing.Size(171, 22);
            this.m_rightViewMenu.Text = "Right View";
            this.m_rightViewMenu.Click += new System.EventHandler(this.m_rightView_Click);
            // 
            // m_isoSEMenu
            // 
            this.m_isoSEMenu.Image = Properties.Resources.IsoSESmall;
            this.m_isoSEMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_isoSEMenu.Name = "m_isoSEMenu";
            this.m_isoSEMenu.ShortcutKeys = System.Windows.Forms.Keys.F9;
            this.m_isoSEMenu.Size = new System.Drawing.Size(171, 22);
            this.m_isoSEMenu.Text = "Isometric South-East";
            this.m_isoSEMenu.Click += new System.EventHandler(this.m_isoSEView_Click);
            // 
            // m_isoSWMenu
            // 
            this.m_isoSWMenu.Image = Properties.Resources.IsoSWSmall;
            this.m_isoSWMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_isoSWMenu.Name = "m_isoSWMenu";
            this.m_isoSWMenu.ShortcutKeys = System.Windows.Forms.Keys.F10;
            this.m_isoSWMenu.Size = new System.Drawing.Size(171, 22);
            this.m_isoSWMenu.Text = "Isometric South-West";
            this.m_isoSWMenu.Click += new System.EventHandler(this.m_isoSWView_Click);
            // 
            // m_backViewMenu
            // 
            this.m_backViewMenu.Image = Properties.Resources.BackViewSmall;
            this.m_backViewMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_backViewMenu.Name = "m_backViewMenu";
            this.m_backViewMenu.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.m_backViewMenu.Size = new System.Drawing.Size(171, 22);
            this.m_backViewMenu.Text = "Back View";
            this.m_backViewMenu.Click += new System.EventHandler(this.m_backView_Click);
            // 
            // m_isoNWMenu
            // 
            this.m_isoNWMenu.Image = Properties.Resources.IsoNWSmall;
            this.m_isoNWMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_isoNWMenu.Name = "m_isoNWMenu";
            this.m_isoNWMenu.ShortcutKeys = System.Windows.Forms.Keys.F8;
            this.m_isoNWMenu.Size = new System.Drawing.Size(171, 22);
            this.m_isoNWMenu.Text = "Isometric North-West";
            this.m_isoNWMenu.Click += new System.EventHandler(this.m_isoNWView_Click);
            // 
            // m_viewMenu
            // 
            this.m_viewMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_perspectiveMenu,
            this.m_viewsMenu,
            this.m_viewMenuSeparator,
            this.m_zoomSelectionMenu,
            this.m_zoomExtentsMenu});
            this.m_viewMenu.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.m_viewMenu.MergeIndex = 1;
            this.m_viewMenu.Name = "m_viewMenu";
            this.m_viewMenu.Size = new System.Drawing.Size(44, 20);
            this.m_viewMenu.Text = "&View";
            // 
            // m_perspectiveMenu
            // 
            this.m_perspectiveMenu.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_perspectiveMenu.MergeIndex = 0;
            this.m_perspectiveMenu.Name = "m_perspectiveMenu";
            this.m_perspectiveMenu.Size = new System.Drawing.Size(165, 22);
            this.m_perspectiveMenu.Text = "Perspective View";
            this.m_perspectiveMenu.Click += new System.EventHandler(this.m_perspectiveMenu_Click);
            // 
            // m_viewsMenu
            // 
            this.m_viewsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_planViewMenu,
            this.m_bottomViewMenu,
            this.m_leftViewMenu,
            this.m_rightViewMenu,
            this.m_frontViewMenu,
            this.m_backViewMenu,
            this.m_isoNWMenu,
            this.m_isoSEMenu,
            this.m_isoSWMenu,
            this.m_isoNEMenu,
            this.m_backMenu,
            this.m_aheadMenu,
            this.m_aboutMenu,
            this.m_allMenu});
            this.m_viewsMenu.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_viewsMenu.MergeIndex = 1;
            this.m_viewsMenu.Name = "m_viewsMenu";
            this.m_viewsMenu.Size = new System.Drawing.Size(165, 22);
            this.m_viewsMenu.Text = "Views";
            // 
            // m_planViewMenu
            // 
            this.m_planViewMenu.Image = Properties.Resources.PlanViewSmall;
            this.m_planViewMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_planViewMenu.Name = "m_planViewMenu";
            this.m_planViewMenu.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.m_planViewMenu.Size = new System.Drawing.Size(171, 22);
            this.m_planViewMenu.Text = "World Plan View";
            this.m_planViewMenu.Click += new System.EventHandler(this.m_planView_Click);
            // 
            // m_bottomViewMenu
            // 
            this.m_bottomViewMenu.Image = Properties.Resources.BottomViewSmall;
            this.m_bottomViewMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_bottomViewMenu.Name = "m_bottomViewMenu";
            this.m_bottomViewMenu.ShortcutKeys = System.Windows.Forms.Keys.F3;
            this.m_bottomViewMenu.Size = new System.Drawing.Size(171, 22);
            this.m_bottomViewMenu.Text = "Bottom View";
            this.m_bottomViewMenu.Click += new System.EventHandler(this.m_bottomView_Click);
            // 
            // m_zoomSelectionMenu
            // 
            this.m_zoomSelectionMenu.Image = Properties.Resources.ZoomSelectionSmall;
            this.m_zoomSelectionMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_zoomSelectionMenu.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_zoomSelectionMenu.MergeIndex = 3;
            this.m_zoomSelectionMenu.Name = "m_zoomSelectionMenu";
            this.m_zoomSelectionMenu.Size = new System.Drawing.Size(165, 22);
            this.m_zoomSelectionMenu.Text = "Zoom &Selection";
            this.m_zoomSelectionMenu.Click += new System.EventHandler(this.m_zoomSelectionMenu_Click);
            // 
            // m_zoomExtentsMenu
            // 
            this.m_zoomExtentsMenu.Image = Properties.Resources.ZoomExtentsSmall;
            this.m_zoomExtentsMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_zoomExtentsMenu.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_zoomExtentsMenu.MergeIndex = 4;
            this.m_zoomExtentsMenu.Name = "m_zoomExtentsMenu";
            this.m_zoomExtentsMenu.Size = new System.Drawing.Size(165, 22);
            this.m_zoomExtentsMenu.Text = "Zoom &Extents";
            this.m_zoomExtentsMenu.Click += new System.EventHandler(this.m_zoomExtentsMenu_Click);
            // 
            // m_topMenu
            // 
            this.m_topMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_viewMenu});
            this.m_topMenu.Location = new System.Drawing.Point(0, 0);
            this.m_topMenu.Name = "m_topMenu";
            this.m_topMenu.Size = new System.Drawing.Size(712, 24);
            this.m_topMenu.TabIndex = 10;
            this.m_topMenu.Visible = false;
            // 
            // m_navigateToolStrip
            // 
            this.m_navigateToolStrip.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_navigateToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.m_navigateToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_slideLeftButton,
            this.m_slideRightButton,
            this.m_slideUpButton,
            this.m_slideDownButton,
            this.m_separator1,
            this.m_yawLeftButton,
            this.m_yawRightButton,
            this.m_separator2,
            this.m_orbitLeftButton,
            this.m_orbitRightButton,
            this.m_orbitUpButton,
            this.m_orbitDownButton});
            this.m_navigateToolStrip.Location = new System.Drawing.Point(572, 0);
            this.m_navigateToolStrip.Name = "m_navigateToolStrip";
            this.m_navigateToolStrip.Size = new System.Drawing.Size(254, 25);
            this.m_navigateToolStrip.TabIndex = 15;
            this.m_navigateToolStrip.Text = "Navigate";
            // 
            // m_qRibbon
            // 
            this.m_qRibbon.ActiveTabPage = this.m_qRibonPage;
            this.m_qRibbon.Controls.Add(this.m_qRibonPage);
            this.m_qRibbon.LocalFont = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_qRibbon.Location = new System.Drawing.Point(39, 38);
            this.m_qRibbon.Name = "m_qRibbon";
            this.m_qRibbon.PersistGuid = new System.Guid("def12cfa-1961-47ad-8398-ef16224f9525");
            this.m_qRibbon.Size = new System.Drawing.Size(741, 134);
            this.m_qRibbon.TabIndex = 17;
            this.m_qRibbon.Text = "m_qRibbon";
            this.m_qRibbon.Visible = false;
            // 
            // m_qRibonPage
            // 
            this.m_qRibonPage.ButtonOrder = 0;
            this.m_qRibonPage.HotkeyText = "V";
            this.m_qRibonPage.Items.Add(this.m_activeViewPanel);
            this.m_qRibonPage.Items.Add(this.m_navigatePanel);
            this.m_qRibonPage.Items.Add(this.m_viewPanel);
            this.m_qRibonPage.Items.Add(this.m_ribbonPanel3);
            this.m_qRibonPage.Location = new System.Drawing.Point(2, 31);
            this.m_qRibonPage.ManualSortIndex = -100;
            this.m_qRibonPage.Name = "m_qRibonPage";
            this.m_qRibonPage.PersistGuid = new System.Guid("5acb0dd3-e272-4a9d-98c9-0c6f4bb224d6");
            this.m_qRibonPage.Size = new System.Drawing.Size(735, 99);
            this.m_qRibonPage.Text = "3D";
            this.m_qRibonPage.Activated += new System.EventHandler(this.m_qRibonPage_Activated);
            // 
            // m_activeViewPanel
            // 
            this.m_activeViewPanel.Configuration.CaptionConfiguration.ShowDialogConfiguration.Visible = Qios.DevSuite.Components.QTristateBool.False;
            this.m_activeViewPanel.Icon = ((System.Drawing.Icon)(resources.GetObject("m_activeViewPanel.Icon")));
            this.m_activeViewPanel.IconResourceName = "Embedded_Images.IsometricSmall.ico";
            this.m_activeViewPanel.Items.Add(this.m_zoomIn);
            this.m_activeViewPanel.Items.Add(this.m_zoomOut);
            this.m_activeViewPanel.Items.Add(this.m_zoom);
            this.m_activeViewPanel.Items.Add(this.m_navigateGroup);
            this.m_activeViewPanel.Title = "Navigate View";
            // 
            // m_zoomIn
            // 
            this.m_zoomIn.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.m_zoomIn.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.m_zoomIn.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qios.DevSuite.Components.QPartAlignment.Middle;
            this.m_zoomIn.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(45, 0);
            this.m_zoomIn.Configuration.TitleConfiguration.WrapText = true;
            this.m_zoomIn.HotkeyText = "Z, I";
            this.m_zoomIn.IconResourceName = "Embedded_Images.ZoomIn.ico";
            this.m_zoomIn.Title = "Zoom In";
            this.m_zoomIn.ToolTipText = "Zoom In";
            this.m_zoomIn.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_zoomIn_ItemActivated);
            // 
            // m_zoomOut
            // 
            this.m_zoomOut.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.m_zoomOut.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.m_zoomOut.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qios.DevSuite.Components.QPartAlignment.Middle;
            this.m_zoomOut.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(43, 0);
            this.m_zoomOut.Configuration.TitleConfiguration.WrapText = true;
            this.m_zoomOut.HotkeyText = "Z, O";
            this.m_zoomOut.IconResourceName = "Embedded_Images.ZoomOut.ico";
            this.m_zoomOut.Title = "Zoom Out";
            this.m_zoomOut.ToolTipText = "Zoom Out";
            this.m_zoomOut.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_zoomOut_ItemActivated);
            // 
            // m_zoom
            // 
            this.m_zoom.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.m_zoom.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.m_zoom.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qios.DevSuite.Components.QPartAlignment.Middle;
            this.m_zoom.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(50, 0);
            this.m_zoom.Configuration.TitleConfiguration.WrapText = true;
            this.m_zoom.HotkeyText = "V, M";
            this.m_zoom.IconResourceName = "Embedded_Images.IsometricSmall.ico";
            this.m_zoom.Title = "Zoom Window";
            this.m_zoom.ToolTipText = "Zoom Window";
            this.m_zoom.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_zoom_ItemActivated);
            // 
            // m_navigateGroup
            // 
            this.m_navigateGroup.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.m_navigateGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.m_navigateGroup.Items.Add(this.m_zoomSelection);
            this.m_navigateGroup.Items.Add(this.m_zoomSheet);
            this.m_navigateGroup.Items.Add(this.m_zoomExtents);
            // 
            // m_zoomSelection
            // 
            this.m_zoomSelection.HotkeyText = "Z, S";
            this.m_zoomSelection.IconResourceName = "Embedded_Images.ZoomSelection.ico";
            this.m_zoomSelection.Title = "Zoom Selection";
            this.m_zoomSelection.ToolTipText = "Zooms to the selected entities";
            this.m_zoomSelection.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_zoomSelection_ItemActivated);
            // 
            // m_zoomSheet
            // 
            this.m_zoomSheet.HotkeyText = "Z, W";
            this.m_zoomSheet.IconResourceName = "Embedded_Images.ZoomSheet.ico";
            this.m_zoomSheet.Title = "Zoom Sheet";
            this.m_zoomSheet.ToolTipText = "Zooms to the work sheet";
            this.m_zoomSheet.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_zoomSheet_ItemActivated);
            // 
            // m_zoomExtents
            // 
            this.m_zoomExtents.HotkeyText = "Z, E";
            this.m_zoomExtents.IconResourceName = "Embedded_Images.ZoomExtents.ico";
            this.m_zoomExtents.Title = "Zoom Extents";
            this.m_zoomExtents.ToolTipText = "Zooms to the drawing extents";
            this.m_zoomExtents.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_zoomExtents_ItemActivated);
            // 
            // m_navigatePanel
            // 
            this.m_navigatePanel.Configuration.CaptionConfiguration.ShowDialogConfiguration.Visible = Qios.DevSuite.Components.QTristateBool.False;
            this.m_navigatePanel.Icon = ((System.Drawing.Icon)(resources.GetObject("m_selectPanel1.Icon")));
            this.m_navigatePanel.IconResourceName = "Embedded_Images.Pan.ico";
            this.m_navigatePanel.Items.Add(this.m_pan);
            this.m_navigatePanel.Items.Add(this.m_orbit);
            this.m_navigatePanel.Title = "Navigate";
            // 
            // m_pan
            // 
            this.m_pan.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.m_pan.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.m_pan.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qios.DevSuite.Components.QPartAlignment.Middle;
            this.m_pan.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(43, 0);
            this.m_pan.Configuration.TitleConfiguration.WrapText = true;
            this.m_pan.HotkeyText = "V, P";
            this.m_pan.IconResourceName = "Embedded_Images.Pan.ico";
            this.m_pan.Title = "Pan";
            this.m_pan.ToolTipText = "Pan";
            this.m_pan.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_pan_ItemActivated);
            // 
            // m_orbit
            // 
            this.m_orbit.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.m_orbit.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.m_orbit.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qios.DevSuite.Components.QPartAlignment.Middle;
            this.m_orbit.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(43, 0);
            this.m_orbit.Configuration.TitleConfiguration.WrapText = true;
            this.m_orbit.HotkeyText = "V, O";
            this.m_orbit.IconResourceName = "Embedded_Images.Orbit.ico";
            this.m_orbit.Title = "Orbit";
            this.m_orbit.ToolTipText = "Orbit";
            this.m_orbit.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_orbit_ItemActivated);
            // 
            // m_viewPanel
            // 
            this.m_viewPanel.Configuration.CaptionConfiguration.ShowDialogConfiguration.Visible = Qios.DevSuite.Components.QTristateBool.False;
            this.m_viewPanel.Icon = ((System.Drawing.Icon)(resources.GetObject("m_viewPanel.Icon")));
            this.m_viewPanel.IconResourceName = "Embedded_Images.Worldplan.ico";
            this.m_viewPanel.Items.Add(this.m_worldPlanView);
            this.m_viewPanel.Items.Add(this.m_orthogonalViewGroup);
            this.m_viewPanel.Items.Add(this.m_NWIsoView);
            this.m_viewPanel.Items.Add(this.m_isometricViewGroup);
            this.m_viewPanel.Title = "Views";
            // 
            // m_worldPlanView
            // 
            this.m_worldPlanView.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.m_worldPlanView.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.m_worldPlanView.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qios.DevSuite.Components.QPartAlignment.Middle;
            this.m_worldPlanView.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(43, 0);
            this.m_worldPlanView.Configuration.TitleConfiguration.WrapText = true;
            this.m_worldPlanView.HotkeyText = "v, p";
            this.m_worldPlanView.IconResourceName = "Embedded_Images.Worldplan.ico";
            this.m_worldPlanView.Shortcut = System.Windows.Forms.Shortcut.F2;
            this.m_worldPlanView.Title = "World Plan";
            this.m_worldPlanView.ToolTipText = "World plan view";
            this.m_worldPlanView.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_worldPlanView_ItemActivated);
            // 
            // m_orthogonalViewGroup
            // 
            this.m_orthogonalViewGroup.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.m_orthogonalViewGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.m_orthogonalViewGroup.Items.Add(this.m_bottomView);
            this.m_orthogonalViewGroup.Items.Add(this.m_rightView);
            this.m_orthogonalViewGroup.Items.Add(this.m_leftView);
            // 
            // m_bottomView
            // 
            this.m_bottomView.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.TitleOnly;
            this.m_bottomView.HotkeyText = "v, j";
            this.m_bottomView.IconResourceName = "Embedded_Images.View_Bottom.ico";
            this.m_bottomView.Shortcut = System.Windows.Forms.Shortcut.F3;
            this.m_bottomView.Title = "Bottom View";
            this.m_bottomView.ToolTipText = "Bottom view";
            this.m_bottomView.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_bottomView_ItemActivated);
            // 
            // m_rightView
            // 
            this.m_rightView.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.TitleOnly;
            this.m_rightView.HotkeyText = "v, h";
            this.m_rightView.IconResourceName = "Embedded_Images.View_Right.ico";
            this.m_rightView.Shortcut = System.Windows.Forms.Shortcut.F5;
            this.m_rightView.Title = "Right View";
            this.m_rightView.ToolTipText = "Right view";
            this.m_rightView.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_rightView_ItemActivated);
            // 
            // m_leftView
            // 
            this.m_leftView.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.TitleOnly;
            this.m_leftView.HotkeyText = "v, l";
            this.m_leftView.IconResourceName = "Embedded_Images.View_Left.ico";
            this.m_leftView.Shortcut = System.Windows.Forms.Shortcut.F4;
            this.m_leftView.Title = "Left View";
            this.m_leftView.ToolTipText = "Left view";
            this.m_leftView.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_leftView_ItemActivated);
            // 
            // m_NWIsoView
            // 
            this.m_NWIsoView.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.m_NWIsoView.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.m_NWIsoView.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qios.DevSuite.Components.QPartAlignment.Middle;
            this.m_NWIsoView.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(43, 0);
            this.m_NWIsoView.Configuration.TitleConfiguration.WrapText = true;
            this.m_NWIsoView.HotkeyText = "N/W_ISO_VIEW";
            this.m_NWIsoView.IconResourceName = "Embedded_Images.View_Isometric_NW.ico";
            this.m_NWIsoView.Shortcut = System.Windows.Forms.Shortcut.F8;
            this.m_NWIsoView.Title = "Isometric NW";
            this.m_NWIsoView.ToolTipText = "Isometric NW view";
            this.m_NWIsoView.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_NWIsoView_ItemActivated);
            // 
            // m_isometricViewGroup
            // 
            this.m_isometricViewGroup.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.m_isometricViewGroup.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.m_isometricViewGroup.Items.Add(this.m_SWIsoView);
            this.m_isometricViewGroup.Items.Add(this.m_SEIsoView);
            this.m_isometricViewGroup.Items.Add(this.m_NEIsoView);
            // 
            // m_SWIsoView
            // 
            this.m_SWIsoView.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.TitleOnly;
            this.m_SWIsoView.HotkeyText = "S/W_ISO_VIEW";
            this.m_SWIsoView.IconResourceName = "Embedded_Images.View_Isometric_SW.ico";
            this.m_SWIsoView.Shortcut = System.Windows.Forms.Shortcut.F10;
            this.m_SWIsoView.Title = "Isometric SW";
            this.m_SWIsoView.ToolTipText = "Isometric SW view";
            this.m_SWIsoView.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_SWIsoView_ItemActivated);
            // 
            // m_SEIsoView
            // 
            this.m_SEIsoView.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.TitleOnly;
            this.m_SEIsoView.HotkeyText = "S/E_ISO_VIEW";
            this.m_SEIsoView.IconResourceName = "Embedded_Images.View_Isometric_SE.ico";
            this.m_SEIsoView.Shortcut = System.Windows.Forms.Shortcut.F9;
            this.m_SEIsoView.Title = "Isometric SE";
            this.m_SEIsoView.ToolTipText = "Isometric SE view";
            this.m_SEIsoView.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_SEIsoView_ItemActivated);
            // 
            // m_NEIsoView
            // 
            this.m_NEIsoView.ContentType = Qios.DevSuite.Components.QCompositeMenuItemContentType.TitleOnly;
            this.m_NEIsoView.HotkeyText = "N/E_ISO_VIEW";
            this.m_NEIsoView.IconResourceName = "Embedded_Images.View_Isometric_NE.ico";
            this.m_NEIsoView.Shortcut = System.Windows.Forms.Shortcut.F11;
            this.m_NEIsoView.Title = "Isometric NE";
            this.m_NEIsoView.ToolTipText = "Isometric NE view";
            this.m_NEIsoView.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_NEIsoView_ItemActivated);
            // 
            // m_ribbonPanel3
            // 
            this.m_ribbonPanel3.Configuration.CaptionConfiguration.ShowDialogConfiguration.Visible = Qios.DevSuite.Components.QTristateBool.False;
            this.m_ribbonPanel3.Icon = ((System.Drawing.Icon)(resources.GetObject("m_ribbonPanel3.Icon")));
            this.m_ribbonPanel3.IconResourceName = "Embedded_Images.Perspective.ico";
            this.m_ribbonPanel3.Items.Add(this.m_viewport3D);
            this.m_ribbonPanel3.Title = "3D";
            // 
            // m_viewport3D
            // 
            this.m_viewport3D.CheckedIconResourceName = "Embedded_Images.AttackPerspective.ico";
            this.m_viewport3D.Configuration.Direction = Qios.DevSuite.Components.QPartDirection.Vertical;
            this.m_viewport3D.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.m_viewport3D.DisabledIconResourceName = "";
            this.m_viewport3D.HotkeyText = "v, z";
            this.m_viewport3D.IconResourceName = "Embedded_Images.Perspective.ico";
            this.m_viewport3D.Title = "Orthogonal Projection";
            this.m_viewport3D.ToolTipText = "Toggles orthogonal projection on/off";
            this.m_viewport3D.ItemActivated += new Qios.DevSuite.Components.QCompositeEventHandler(this.m_viewport3D_ItemActivated);
            // 
            // FormDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1122, 377);
            this.ControlBox = false;
            this.Controls.Add(this.m_qRibbon);
            this.Controls.Add(this.m_panOrbitToolStrip);
            this.Controls.Add(this.m_toolStrip1);
            this.Controls.Add(this.m_viewToolStrip);
            this.Controls.Add(this.m_navigateToolStrip);
            this.Controls.Add(this.m_viewButtons);
            this.Controls.Add(this.m_topMenu);
            this.MainMenuStrip = this.m_topMenu;
            this.Name = "FormDisplay";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.FormDisplay_Load);
            this.m_toolStrip1.ResumeLayout(false);
            this.m_toolStrip1.PerformLayout();
            this.m_viewButtons.ResumeLayout(false);
            this.m_viewButtons.PerformLayout();
            this.m_viewToolStrip.ResumeLayout(false);
            this.m_viewToolStrip.PerformLayout();
            this.m_panOrbitToolStrip.ResumeLayout(false);
            this.m_panOrbitToolStrip.PerformLayout();
            this.m_topMenu.ResumeLayout(false);
            this.m_topMenu.PerformLayout();
            this.m_navigateToolStrip.ResumeLayout(false);
            this.m_navigateToolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_qRibbon)).EndInit();
            this.m_qRibbon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_qRibonPage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
