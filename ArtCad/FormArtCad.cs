/*
 * Sets up a Windows Forms window that hosts the VeCAD ActiveX drawing control along with its
 * menus, tool strips, status strip and a Qios ribbon, and declares the state that the rest of the
 * class shares. The constructor works in a fixed order. Designer setup creates the controls, then
 * a fresh ArtTSDataBase and empty lists replace the initial values. Next the VeCAD control gets
 * its registration and global parameters and the key handler is attached once. Last, the form's
 * ribbon is handed to the MDI parent through reflection. SetDataBase lets a caller swap in its own
 * data set after construction, while fields such as the active function, its parameter list, the
 * mouse positions and the snap modes are only declared and initialized in this file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.IO.IsolatedStorage;
using System.Windows.Forms;

using ArtDisplay;
using ArtDataSet;
using Qios.DevSuite.Components.Ribbon;
using SettingsData;

namespace ArtCad
{
    public partial class FormArtCad : Form
    {
        /// <summary>
        /// Holds the page name as a string; it is set to the empty string both here and in the
        /// constructor, so it is never null on a new form.
        /// </summary>
        private String pageName = "";
        

        #region Variables And Properties

        /// <summary>
        /// Private wrapper over modifyShapes with no logic of its own, so reading or writing it is
        /// the same as reading or writing the field directly.
        /// </summary>
        private bool ModifyShapes
        {
            // DebuggerStepThrough makes the debugger step over this accessor instead of into it,
            // which keeps single-stepping through callers short; it has no effect on runtime
            // behaviour.
            [DebuggerStepThrough]
            get { return modifyShapes; }
            [DebuggerStepThrough]
            set { modifyShapes = value; }
        }
        /// <summary>
        /// Backing field for ModifyShapes; it starts false and the constructor does not touch it,
        /// so a new form begins with it off.
        /// </summary>
        private bool modifyShapes = false;
        /// <summary>
        /// Data set the form works on. The initializer leaves it null, the constructor immediately
        /// assigns a new ArtTSDataBase, and SetDataBase can later replace that instance with one
        /// supplied by the caller.
        /// </summary>
        private ArtTSDataBase m_pdataSet = null;
        /// <summary>
        /// The following variables are used when control libraries are INDIRECTLY invoked by ArtCAD
        /// </summary>
        private System.Reflection.MethodInfo _ShowCommandInfo = null;
        /// <summary>
        /// Like _ShowCommandInfo, these reflection handles start null, and calling Invoke on one
        /// that is still null throws a NullReferenceException, so each must be looked up with
        /// GetMethod before it is used.
        /// </summary>
        private System.Reflection.MethodInfo _Execute = null;
        private System.Reflection.MethodInfo _GetModuleFunction = null;
        private System.Reflection.MethodInfo _GetModuleWindow = null;
        private System.Reflection.MethodInfo _ActivateModule = null;

        /// <summary>
        /// The following variable is used to merge the ribbon of ArtCAD into the ribbon of the parent window
        /// </summary>
        private System.Reflection.MethodInfo _MergeRibbon;

        // The next variables are used to comminicate activity between the ShapeManager and Toolbar handling parts of the software
        private String activeFunction = "";
        /// <summary>
        /// The @ prefix lets the C# keyword params serve as a field name; the list starts null and
        /// the constructor replaces it with an empty list.
        /// </summary>
        private List<String> @params;
        /// <summary>
        /// The constructor resets this to null, so code that uses the display window has to allow
        /// for null until one is assigned.
        /// </summary>
        private FormDisplay displayWindow = null;
        /// <summary>
        /// The constructor does not assign this, so it stays null on a new form until something
        /// sets it.
        /// </summary>
        private List<ArtDataSet.ChangeRecord> changeRecords = null;
        /// <summary>
        /// Cleared to false by the constructor as well as by this initializer.
        /// </summary>
        private bool forceClose = false;

        // variables for comboBox editing events of object properties toolstrip
        private int comboLayers = 0;
        /// <summary>
        /// Like comboLayers, each of these counters starts at zero and the constructor does not
        /// reset it.
        /// </summary>
        private int comboColours = 0;
        private int comboLineType = 0;
        private int comboLineWeight = 0;
        private int comboDimensionStyles = 0;

        // previous and current mouse coordinates 
        private double xMousePos = 0;
        /// <summary>
        /// Each current and previous coordinate is a double that is set to zero both here and in
        /// the constructor, so a new form starts with both positions at (0, 0, 0).
        /// </summary>
        private double yMousePos = 0;
        private double zMousePos = 0;
        private double xPrevMousePos = 0;
        private double yPrevMousePos = 0;
        private double zPrevMousePos = 0;

        // list of toolshop entities
        private List<ArtDataSet.Entity> toolShopEntities = new List<ArtDataSet.Entity>();
        /// <summary>
        /// These lists are created here and then created again in the constructor, so the instances
        /// built by the initializers are replaced before construction ends, and any default
        /// contents would have to be added after that point.
        /// </summary>
        private List<String> toolShopLayers = new List<String>();

        // list of introduced text entities
        private List<int> artCadTextEntities = new List<int>();

        // controls
        private MenuStrip mainMenuStripLarge;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem recentToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem printerSetupToolStripMenuItem;
        private ToolStripMenuItem printerPreviewToolStripMenuItem;
        private ToolStripMenuItem printToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem undoToolStripMenuItem;
        private ToolStripMenuItem redoToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem cutToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private ToolStripMenuItem attributesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripMenuItem copyObjectToolStripMenuItem;
        private ToolStripMenuItem eraseToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator14;
        private ToolStripMenuItem moveToolStripMenuItem;
        private ToolStripMenuItem rotateToolStripMenuItem;
        private ToolStripMenuItem scaleToolStripMenuItem;
        private ToolStripMenuItem mirrorToolStripMenuItem;
        private ToolStripMenuItem explodeToolStripMenuItem;
        private ToolStripMenuItem joinToolStripMenuItem;
        private ToolStripMenuItem trimToolStripMenuItem;
        private ToolStripMenuItem extentToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem zoomRealtimeToolStripMenuItem;
        private ToolStripMenuItem zoomPreviousToolStripMenuItem;
        private ToolStripMenuItem zoomWindowToolStripMenuItem;
        private ToolStripMenuItem zoomExtentsToolStripMenuItem;
        private ToolStripMenuItem zoomInToolStripMenuItem;
        private ToolStripMenuItem zoomOutToolStripMenuItem;
        private ToolStripMenuItem zoomSelectedObjectsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator15;
        private ToolStripMenuItem panRealtimeToolStripMenuItem;
        private ToolStripMenuItem panPointToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator16;
        private ToolStripMenuItem dViewsToolStripMenuItem;
        private ToolStripMenuItem topPToolStripMenuItem;
        private ToolStripMenuItem bottomToolStripMenuItem;
        private ToolStripMenuItem leftToolStripMenuItem;
        private ToolStripMenuItem rightToolStripMenuItem;
        private ToolStripMenuItem frontToolStripMenuItem;
        private ToolStripMenuItem backToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator29;
        private ToolStripMenuItem sWIsometricToolStripMenuItem;
        private ToolStripMenuItem sEIsometricToolStripMenuItem;
        private ToolStripMenuItem nWIsometricToolStripMenuItem;
        private ToolStripMenuItem nEIsometricToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator30;
        private ToolStripMenuItem viewpointPresetsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator17;
        private ToolStripMenuItem onlyCurrentLayerToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator18;
        private ToolStripMenuItem toolbarsToolStripMenuItem;
        private ToolStripMenuItem standardToolStripMenuItem;
        private ToolStripMenuItem objectPropertiesToolStripMenuItem;
        private ToolStripMenuItem drawtbToolStripMenuItem;
        private ToolStripMenuItem modifyToolStripMenuItem;
        private ToolStripMenuItem commandLineToolStripMenuItem;
        private ToolStripMenuItem objectSnaptbToolStripMenuItem;
        private ToolStripMenuItem magnifierToolStripMenuItem;
        private ToolStripMenuItem navigatoraerialViewToolStripMenuItem;
        private ToolStripMenuItem selectPageToolStripMenuItem;
        private ToolStripMenuItem formatToolStripMenuItem;
        private ToolStripMenuItem layersToolStripMenuItem;
        private ToolStripMenuItem layersOrderToolStripMenuItem;
        private ToolStripMenuItem colorsToolStripMenuItem;
        private ToolStripMenuItem lineTypesToolStripMenuItem;
        private ToolStripMenuItem lineWeightsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator19;
        private ToolStripMenuItem textStylesToolStripMenuItem;
        private ToolStripMenuItem dimensionStylesToolStripMenuItem;
        private ToolStripMenuItem pointStylesToolStripMenuItem;
        private ToolStripMenuItem multilineStylesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator20;
        private ToolStripMenuItem blocksToolStripMenuItem;
        private ToolStripMenuItem attributeManagerToolStripMenuItem;
        private ToolStripMenuItem xrefManagerToolStripMenuItem;
        private ToolStripMenuItem imageManagerToolStripMenuItem;
        private ToolStripMenuItem pagesToolStripMenuItem;
        private ToolStripMenuItem drawToolStripMenuItem;
        private ToolStripMenuItem lineToolStripMenuItem;
        private ToolStripMenuItem rayToolStripMenuItem;
        private ToolStripMenuItem constructionLineToolStripMenuItem;
        private ToolStripMenuItem multilineToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator21;
        private ToolStripMenuItem polylineToolStripMenuItem;
        private ToolStripMenuItem polygonToolStripMenuItem;
        private ToolStripMenuItem rectangleToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator22;
        private ToolStripMenuItem arcToolStripMenuItem;
        private ToolStripMenuItem pointsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator25;
        private ToolStripMenuItem startCenterEndToolStripMenuItem;
        private ToolStripMenuItem startCenterAngleToolStripMenuItem;
        private ToolStripMenuItem startCenterLengthToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator26;
        private ToolStripMenuItem startEndAngleToolStripMenuItem;
        private ToolStripMenuItem startEndDirectionToolStripMenuItem;
        private ToolStripMenuItem startEndRadiusToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator27;
        private ToolStripMenuItem centerStartEndToolStripMenuItem;
        private ToolStripMenuItem centerStartAngleToolStripMenuItem;
        private ToolStripMenuItem centerStartLengthToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator28;
        private ToolStripMenuItem continueToolStripMenuItem;
        private ToolStripMenuItem circleToolStripMenuItem;
        private ToolStripMenuItem centreRadiusToolStripMenuItem;
        private ToolStripMenuItem centreDiameterToolStripMenuItem;
        private ToolStripMenuItem pointsToolStripMenuItem1;
        private ToolStripMenuItem pointsToolStripMenuItem2;
        private ToolStripMenuItem splineToolStripMenuItem;
        private ToolStripMenuItem ellipseToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator23;
        private ToolStripMenuItem pointToolStripMenuItem;
        private ToolStripMenuItem textToolStripMenuItem;
        private ToolStripMenuItem multilineTextToolStripMenuItem;
        private ToolStripMenuItem singleLineTextToolStripMenuItem;
        private ToolStripMenuItem windowsTextToolStripMenuItem;
        private ToolStripMenuItem hatchToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator24;
        private ToolStripMenuItem createBlockToolStripMenuItem;
        private ToolStripMenuItem insertBlockToolStripMenuItem;
        private ToolStripMenuItem defineAttributesToolStripMenuItem;
        private ToolStripMenuItem dimensionToolStripMenuItem;
        private ToolStripMenuItem linearToolStripMenuItem;
        private ToolStripMenuItem alignedToolStripMenuItem;
        private ToolStripMenuItem ordinateToolStripMenuItem;
        private ToolStripMenuItem radiusToolStripMenuItem;
        private ToolStripMenuItem diameterToolStripMenuItem;
        private ToolStripMenuItem angularToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator31;
        private ToolStripMenuItem leaderToolStripMenuItem;
        private ToolStripMenuItem centreMarkToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator32;
        private ToolStripMenuItem stylesToolStripMenuItem;
        private ToolStripMenuItem insertToolStripMenuItem;
        private ToolStripMenuItem blockToolStripMenuItem;
        private ToolStripMenuItem externalReferenceToolStripMenuItem;
        private ToolStripMenuItem rasterImageToolStripMenuItem;
        private ToolStripMenuItem arcViewShapefileToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator33;
        private ToolStripMenuItem xrefManagerInsertToolStripMenuItem;
        private ToolStripMenuItem imageManagerInsertToolStripMenuItem;
        private ToolStripMenuItem selectToolStripMenuItem;
        private ToolStripMenuItem byIdentifierToolStripMenuItem;
        private ToolStripMenuItem byUserDataToolStripMenuItem;
        private ToolStripMenuItem byTextToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator34;
        private ToolStripMenuItem byPointToolStripMenuItem;
        private ToolStripMenuItem byRectangleToolStripMenuItem;
        private ToolStripMenuItem byPolygonToolStripMenuItem;
        private ToolStripMenuItem byPolylineToolStripMenuItem;
        private ToolStripMenuItem byDistanceToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator35;
        private ToolStripMenuItem currentLayerToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem distanceToolStripMenuItem;
        private ToolStripMenuItem distanceAlongPolylineToolStripMenuItem;
        private ToolStripMenuItem areaToolStripMenuItem;
        private ToolStripMenuItem areaByInnerPointToolStripMenuItem;
        private ToolStripMenuItem calibrateToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator36;
        private ToolStripMenuItem gridToolStripMenuItem;
        private ToolStripMenuItem polarTrackingToolStripMenuItem;
        private ToolStripMenuItem objectSnapToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator37;
        private ToolStripMenuItem convertTTFToVCFToolStripMenuItem;
        private ToolStripMenuItem convertSHXToVCFToolStripMenuItem;
        private ToolStripMenuItem installedArtCADFontsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator38;
        private ToolStripMenuItem draToolStripMenuItem;
        private ToolStripMenuItem makeRasterToolStripMenuItem;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem plugInsToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem contentsToolStripMenuItem;
        private ToolStripMenuItem tipOfTheDayToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator39;
        private ToolStripMenuItem aboutArtCADToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripMenuItem clearAllToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem toEndpointToolStripMenuItem;
        private ToolStripMenuItem toMidpointToolStripMenuItem;
        private ToolStripMenuItem toCentreToolStripMenuItem;
        private ToolStripMenuItem toNodeToolStripMenuItem;
        private ToolStripMenuItem toIntersectionToolStripMenuItem;
        private ToolStripMenuItem toPerpendicularToolStripMenuItem;
        private ToolStripMenuItem toTangentToolStripMenuItem;
        private ToolStripMenuItem toNearestToolStripMenuItem;
        private ToolStripMenuItem toGripToolStripMenuItem;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStrip standardToolStrip;
        private ToolStripButton newToolStripButton;
        private ToolStripButton OpenToolStripButton;
        private ToolStripButton recentToolStripButton;
        private ToolStripButton saveToolStripButton;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton printToolStripButton;
        private ToolStripButton printPreviewToolStripButton;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton panRealtimeToolStripButton;
        private ToolStripButton zoomRealtimeToolStripButton;
        private ToolStripButton zoomWindowToolStripButton;
        private ToolStripButton zoomExtentsToolStripButton;
        private ToolStripButton zoomPreviousToolStripButton;
        private ToolStripButton magnifierToolStripButton;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton cutToolStripButton;
        private ToolStripButton copyToolStripButton;
        private ToolStripButton pasteToolStripButton;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton undoToolStripButton;
        private ToolStripButton redoToolStripButton;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripButton measureDistanceToolStripButton;
        private ToolStripButton measureAreaToolStripButton;
        private ToolStripButton polygonAreaToolStripButton;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripButton helpToolStripButton;
        /// <summary>
        /// A ToolStripContainer provides docking panels on its four sides for tool strips, plus a
        /// central content panel.
        /// </summary>
        private ToolStripContainer mainContainer;
        private ToolStrip drawToolStrip;
        private ToolStripButton drawPointToolStripButton;
        private ToolStripButton drawLineToolStripButton;
        private ToolStripButton drawXLineToolStripButton;
        private ToolStripButton drawMLineToolStripButton;
        private ToolStripButton drawPolylineToolStripButton;
        private ToolStripButton drawPolygonToolStripButton;
        private ToolStripButton drawRectangleToolStripButton;
        private ToolStripButton drawSplineToolStripButton;
        private ToolStripButton drawCircleCentreRadiusToolStripButton;
        private ToolStripButton drawEllipseToolStripButton;
        private ToolStripButton drawArc3PointsToolStripButton;
        private ToolStripButton insertImageToolStripButton;
        private ToolStripButton drawTextToolStripButton;
        private ToolStripButton insertBlockToolStripButton;
        private ToolStripButton drawMakeBlockToolStripButton;
        private ToolStripButton drawHatchToolStripButton;
        private MenuStrip smallMenuStrip;
        private ToolStripMenuItem fileToolStripMenuItemSmall;
        private ToolStripMenuItem createShapesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator40;
        private ToolStrip editToolStrip;
        private ToolStripButton editPropertiesToolStripButton;
        private ToolStripButton eraseToolStripButton;
        private ToolStripButton editCopyToolStripButton;
        private ToolStripButton editMoveToolStripButton;
        private ToolStripButton editRotateToolStripButton;
        private ToolStripButton editScaleToolStripButton;
        private ToolStripButton editMirrorToolStripButton;
        private ToolStripButton editExplodeToolStripButton;
        private ToolStripButton editJoinToolStripButton;
        private ToolStripButton editTrimToolStripButton;
        private ToolStripButton editExtendToolStripButton;
        private StatusStrip mainStatusStrip;
        private ToolStripStatusLabel mainStatusLabel1;
        private ToolStripStatusLabel mainStatusLabel2;
        private ToolStrip commandToolStrip;
        private ToolStripProgressBar mainStatusProgressBar;
        private ToolStripStatusLabel mainStatusLabel0;
        private ToolStrip snapToolStrip;
        private ToolStripButton endPointToolStripButton;
        private ToolStripButton midPointToolStripButton;
        private ToolStripButton centreToolStripButton;
        private ToolStripButton pointToolStripButton;
        private ToolStripButton intersectionToolStripButton;
        private ToolStripButton perpendicularToolStripButton;
        private ToolStripButton tangentToolStripButton;
        private ToolStripButton nearestToolStripButton;
        private ToolStripButton gripToolStripButton;
        private ToolStripButton snapClearToolStripButton;
        private ToolStripButton snapSettingsToolStripButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton polarTrackingToolStripButton;
        private ToolStripButton coordGridToolStripButton;
        private ToolStrip acceptToolStrip;
        private ToolStripButton acceptToolStripButton;
        private ToolStripButton exitToolStripButton;
        private ToolStripSeparator toolStripSeparator41;
        private ToolStripMenuItem acceptPartToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStrip objectPropertiesToolStrip;
        private ToolStripButton layersToolStripButton;
        private ToolStripButton layersOrderToolStripButton;
        private OwnerToolStripLabel layersLabel;
        private OwnerToolStripLabel coloursLabel;
        private OwnerToolStripLabel linetypesLabel;
        private ToolStripButton lineTypesToolStripButton;
        private ToolStripButton lineWeightsToolStripButton;
        private OwnerToolStripLabel lineweightsLabel;
        private ToolStripSeparator toolStripSeparator42;
        private ToolStripSeparator toolStripSeparator43;
        private ToolStripSeparator toolStripSeparator44;
        private ToolStrip dimensionToolStrip;
        private ToolStripButton linearDimensionToolStripButton;
        private ToolStripButton alignedDimensionToolStripButton;
        private ToolStripButton ordinateDimensionToolStripButton;
        private ToolStripButton radiusDimensionToolStripButton;
        private ToolStripButton DiameterDimensionToolStripButton;
        private ToolStripButton AngularDimensionToolStripButton;
        private ToolStripSeparator toolStripSeparator45;
        private ToolStripButton quickLeaderToolStripButton;
        private ToolStripButton centreMarkToolStripButton;
        private ToolStripSeparator toolStripSeparator46;
        private OwnerToolStripLabel dimensionStylesLabel;
        private ToolStripButton dimensionStylesToolStripButton;
        private ToolStripMenuItem dimensionStyleToolStripMenuItem;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so its handler can touch the
        /// controls declared here without marshalling calls.
        /// </summary>
        private System.Windows.Forms.Timer mouseCoordinateUpdateTimer;
        private ToolStripMenuItem modifyShapesToolStripMenuItem;
        private ToolStripMenuItem filletToolStripMenuItem;
        /// <summary>
        /// ActiveX wrapper for the VeCAD control. Every CAD call in this file, including
        /// registration, parameters and key events, goes through this instance.
        /// </summary>
        private AxVECAD_OCXLib.AxVecad VeCAD;
        /// <summary>
        /// The ribbon owned by this form; the constructor passes this object to the MDI parent's
        /// MergeRibbon method.
        /// </summary>
        private QRibbon Ribbon;
        private QRibbonPage ribbonPageDrawing;
        private QRibbonPanel rbnPanelCad;
        private QRibbonItem rbnCreateShapes;
        private QRibbonItem rbnModifyShapes;

        // tip of the day and navigator settings
        private bool bShowTipAtStartup = false;
        /// <summary>
        /// tipIndex and the navigator position and size all start at zero, and the two show flags
        /// start false; the constructor leaves all of them unchanged.
        /// </summary>
        private int tipIndex = 0;
        private bool bShowNavigator = false;
        private int navX = 0;
        private int navY = 0;
        private int navHeight = 0;
        private int navWidth = 0;

        // settings for the Program
        private int fileExt = 1;
        private String cadProfile = "Default";
        private int charQuality = 15;

        // snap settings
        private int snapModeSaved = 0;
        /// <summary>
        /// snapModeActive and snapModeSaved both start at zero, and the constructor does not reset
        /// them.
        /// </summary>
        private int snapModeActive = 0; //snap mode active

        /// <summary>
        /// Starts at 1 as a double literal and is not reset by the constructor.
        /// </summary>
        private double scale = 1d;

        /// <summary>
        /// Container field used by the Windows Forms designer pattern; it starts null and is
        /// assigned, if at all, during InitializeComponent.
        /// </summary>
        private IContainer components = null;

        // registration code issued with the VeCAD licence
        private const int VeCadRegistrationCode = 0;
        #endregion

        #region Constructor

        /// <summary>
        /// Creating the form has effects beyond this object: it configures the VeCAD control and
        /// calls into SettingsData.Globals.MdiParent. That global must therefore already refer to
        /// the parent window before any FormArtCad is constructed, or GetType below throws a
        /// NullReferenceException.
        /// </summary>
        public FormArtCad()
        {
            // This must come first because the later steps use VeCAD and Ribbon, and in a
            // designer-generated partial class InitializeComponent is where such control fields
            // receive their instances.
            InitializeComponent();
            // Each form gets its own new data set here; a caller can replace it afterwards with
            // SetDataBase, which drops the reference to this instance.
            m_pdataSet = new ArtTSDataBase();
            // The assignments down to the list creations set the same values as the field
            // initializers. Because the constructor runs after the initializers, changing a
            // default only in an initializer has no effect.
            displayWindow = null;
            @params = new List<String>();
            activeFunction = "";
            pageName = "";
            forceClose = false;
            xMousePos = 0;
            yMousePos = 0;
            zMousePos = 0;
            xPrevMousePos = 0;
            yPrevMousePos = 0;
            zPrevMousePos = 0;
            // New lists replace the ones the initializers created, so each form starts with empty
            // entity, layer and text-entity lists.
            toolShopEntities = new List<ArtDataSet.Entity>();
            toolShopLayers = new List<String>();
            artCadTextEntities = new List<int>();
            // Runs after InitializeComponent and before the key handler is attached, so the VeCAD
            // control exists and is already registered and configured by the time keystrokes can
            // reach VeCAD_KeyDownEvent.
            InitializeArtCadEnvironment();
            // Removing the handler before adding it keeps a single subscription if
            // VeCAD_KeyDownEvent had already been attached, so each key press is handled once
            // rather than twice.
            VeCAD.KeyDownEvent -= new AxVECAD_OCXLib._DVecadEvents_KeyDownEventHandler(VeCAD_KeyDownEvent);
            VeCAD.KeyDownEvent += new AxVECAD_OCXLib._DVecadEvents_KeyDownEventHandler(VeCAD_KeyDownEvent);

            // merge the ribbon of this window into the ribbon of the MDI parent
            Type parentType = SettingsData.Globals.MdiParent.GetType();
            // The method is found by name on the parent's runtime type, so the parent type is not
            // referenced at compile time. The lookup needs a public instance method named
            // MergeRibbon. If there is none, GetMethod returns null and the Invoke below throws,
            // aborting construction; if the name is overloaded, GetMethod throws an
            // AmbiguousMatchException.
            _MergeRibbon = parentType.GetMethod("MergeRibbon", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            // Calls MergeRibbon on Globals.MdiParent with the form's Ribbon as the single
            // argument. The parameter must accept a QRibbon or Invoke throws an ArgumentException,
            // and any exception raised inside MergeRibbon arrives wrapped in a
            // TargetInvocationException.
            _MergeRibbon.Invoke(SettingsData.Globals.MdiParent, new object[] { Ribbon });
        }

        #endregion

        #region Private Methods

        #region Environment Initialization

        /*
         * Perform any neccessary initializations of the VeCAD control
         */
        private void InitializeArtCadEnvironment()
        {
            // Registration is the first call this method makes on the control and receives the
            // VeCadRegistrationCode constant; because it is a const, its value is compiled
            // directly into this call.
            VeCAD.Registration(VeCadRegistrationCode);
            VeCAD.AccelSetDefault();
            // These three SetParam calls write global control parameters identified by CadApi
            // constants, passing 1 for the first and 0 for the other two; how each value is
            // interpreted is decided by the control.
            VeCAD.SetParam(CadApi.CAD_GL_NOACADWARNING, 1);
            VeCAD.SetParam(CadApi.CAD_GL_ANGUNITS, 0);
            VeCAD.SetParam(CadApi.CAD_GL_ENUMDELENTS, 0);
        }

        /*
        * Set the dataset used by ArtCAD.
        */
        public void SetDataBase(ArtTSDataBase db)
        {
            // Stores the given reference as is, with no null check, so passing null leaves the
            // form without a data set. Calling this after construction discards the ArtTSDataBase
            // that the constructor created.
            m_pdataSet = db;
        }


        #endregion

        #endregion
    }
}
