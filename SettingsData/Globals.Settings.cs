namespace SettingsData
{
    /// <summary>
    /// The user settings the modules read, each kept in Properties.Settings with its default.
    /// </summary>
    public static partial class Globals
    {
        public static System.Drawing.Color ColorBridges
        {
            get { return Properties.Settings.Default.ColorBridges; }
            set { Properties.Settings.Default.ColorBridges = value; }
        }

        public static System.Drawing.Color ColorComplexShape
        {
            get { return Properties.Settings.Default.ColorComplexShape; }
            set { Properties.Settings.Default.ColorComplexShape = value; }
        }

        public static System.Drawing.Color ColorEditingNode
        {
            get { return Properties.Settings.Default.ColorEditingNode; }
            set { Properties.Settings.Default.ColorEditingNode = value; }
        }

        public static System.Drawing.Color ColorEditingNodeSelected
        {
            get { return Properties.Settings.Default.ColorEditingNodeSelected; }
            set { Properties.Settings.Default.ColorEditingNodeSelected = value; }
        }

        public static System.Drawing.Color ColorExternalShape
        {
            get { return Properties.Settings.Default.ColorExternalShape; }
            set { Properties.Settings.Default.ColorExternalShape = value; }
        }

        public static System.Drawing.Color ColorGrid
        {
            get { return Properties.Settings.Default.ColorGrid; }
            set { Properties.Settings.Default.ColorGrid = value; }
        }

        public static System.Drawing.Color ColorInternalShape
        {
            get { return Properties.Settings.Default.ColorInternalShape; }
            set { Properties.Settings.Default.ColorInternalShape = value; }
        }

        public static System.Drawing.Color ColorMaterialBounds
        {
            get { return Properties.Settings.Default.ColorMaterialBounds; }
            set { Properties.Settings.Default.ColorMaterialBounds = value; }
        }

        public static System.Drawing.Color ColorOpenCountour
        {
            get { return Properties.Settings.Default.ColorOpenCountour; }
            set { Properties.Settings.Default.ColorOpenCountour = value; }
        }

        public static System.Drawing.Color ColorSelectedExternalShape
        {
            get { return Properties.Settings.Default.ColorSelectedExternalShape; }
            set { Properties.Settings.Default.ColorSelectedExternalShape = value; }
        }

        public static System.Drawing.Color ColorSelectedInternalShape
        {
            get { return Properties.Settings.Default.ColorSelectedInternalShape; }
            set { Properties.Settings.Default.ColorSelectedInternalShape = value; }
        }

        public static System.Drawing.Color ColorSnapPoints
        {
            get { return Properties.Settings.Default.ColorSnapPoints; }
            set { Properties.Settings.Default.ColorSnapPoints = value; }
        }

        public static System.Drawing.Color ColorToolPath
        {
            get { return Properties.Settings.Default.ColorToolPath; }
            set { Properties.Settings.Default.ColorToolPath = value; }
        }

        public static System.Drawing.Color ColorWindowBackground
        {
            get { return Properties.Settings.Default.ColorWindowBackground; }
            set { Properties.Settings.Default.ColorWindowBackground = value; }
        }

        public static bool SnapsEnabled
        {
            get { return Properties.Settings.Default.SnapsEnabled; }
            set { Properties.Settings.Default.SnapsEnabled = value; }
        }

        public static bool SnapToArcCentre
        {
            get { return Properties.Settings.Default.SnapToArcCentre; }
            set { Properties.Settings.Default.SnapToArcCentre = value; }
        }

        public static bool SnapToEdge
        {
            get { return Properties.Settings.Default.SnapToEdge; }
            set { Properties.Settings.Default.SnapToEdge = value; }
        }

        public static bool SnapToEndPoint
        {
            get { return Properties.Settings.Default.SnapToEndPoint; }
            set { Properties.Settings.Default.SnapToEndPoint = value; }
        }

        public static bool SnapToGrid
        {
            get { return Properties.Settings.Default.SnapToGrid; }
            set { Properties.Settings.Default.SnapToGrid = value; }
        }

        public static bool SnapToIntersection
        {
            get { return Properties.Settings.Default.SnapToIntersection; }
            set { Properties.Settings.Default.SnapToIntersection = value; }
        }

        public static bool SnapToMidpoint
        {
            get { return Properties.Settings.Default.SnapToMidpoint; }
            set { Properties.Settings.Default.SnapToMidpoint = value; }
        }

        public static bool SnapToPerpendicular
        {
            get { return Properties.Settings.Default.SnapToPerpendicular; }
            set { Properties.Settings.Default.SnapToPerpendicular = value; }
        }

        public static bool SnapToTangent
        {
            get { return Properties.Settings.Default.SnapToTangent; }
            set { Properties.Settings.Default.SnapToTangent = value; }
        }

        public static float GridSizeX
        {
            get { return Properties.Settings.Default.GridSizeX; }
            set { Properties.Settings.Default.GridSizeX = value; }
        }

        public static float GridSizeY
        {
            get { return Properties.Settings.Default.GridSizeY; }
            set { Properties.Settings.Default.GridSizeY = value; }
        }

        public static bool ShowGrid
        {
            get { return Properties.Settings.Default.ShowGrid; }
            set { Properties.Settings.Default.ShowGrid = value; }
        }

        public static double PolarAngleIncrement
        {
            get { return Properties.Settings.Default.PolarAngleIncrement; }
            set { Properties.Settings.Default.PolarAngleIncrement = value; }
        }

        public static double NudgeDistance
        {
            get { return Properties.Settings.Default.NudgeDistance; }
            set { Properties.Settings.Default.NudgeDistance = value; }
        }

        public static double NudgeRotation
        {
            get { return Properties.Settings.Default.NudgeRotation; }
            set { Properties.Settings.Default.NudgeRotation = value; }
        }

        public static double DefaultDuplicateGap
        {
            get { return Properties.Settings.Default.DefaultDuplicateGap; }
            set { Properties.Settings.Default.DefaultDuplicateGap = value; }
        }

        public static bool InverseZooming
        {
            get { return Properties.Settings.Default.InverseZooming; }
            set { Properties.Settings.Default.InverseZooming = value; }
        }

        public static bool UseSmoothCamera
        {
            get { return Properties.Settings.Default.UseSmoothCamera; }
            set { Properties.Settings.Default.UseSmoothCamera = value; }
        }

        public static double ToolpathingTolerance
        {
            get { return Properties.Settings.Default.ToolpathingTolerance; }
            set { Properties.Settings.Default.ToolpathingTolerance = value; }
        }

        public static double CleanUpTolerance
        {
            get { return Properties.Settings.Default.CleanUpTolerance; }
            set { Properties.Settings.Default.CleanUpTolerance = value; }
        }

        public static double ArcCleanupTolerance
        {
            get { return Properties.Settings.Default.ArcCleanupTolerance; }
            set { Properties.Settings.Default.ArcCleanupTolerance = value; }
        }

        public static double ArcAngleGeneralCleanupLimit
        {
            get { return Properties.Settings.Default.ArcAngleGeneralCleanupLimit; }
            set { Properties.Settings.Default.ArcAngleGeneralCleanupLimit = value; }
        }

        public static double MinimumSegmentLength
        {
            get { return Properties.Settings.Default.MinimumSegmentLength; }
            set { Properties.Settings.Default.MinimumSegmentLength = value; }
        }

        public static double OutputArcThreshold
        {
            get { return Properties.Settings.Default.OutputArcThreshold; }
            set { Properties.Settings.Default.OutputArcThreshold = value; }
        }

        public static double DefaultPlungeStartHeight
        {
            get { return Properties.Settings.Default.DefaultPlungeStartHeight; }
            set { Properties.Settings.Default.DefaultPlungeStartHeight = value; }
        }

        public static double DefaultRedrawHeight
        {
            get { return Properties.Settings.Default.DefaultRedrawHeight; }
            set { Properties.Settings.Default.DefaultRedrawHeight = value; }
        }

        public static double DefaultTravellingHeight
        {
            get { return Properties.Settings.Default.DefaultTravellingHeight; }
            set { Properties.Settings.Default.DefaultTravellingHeight = value; }
        }

        public static double DefaultTravellingSpeed
        {
            get { return Properties.Settings.Default.DefaultTravellingSpeed; }
            set { Properties.Settings.Default.DefaultTravellingSpeed = value; }
        }

        public static string DefaultLayer
        {
            get { return Properties.Settings.Default.DefaultLayer; }
            set { Properties.Settings.Default.DefaultLayer = value; }
        }

        public static bool MergeToDefaultLayer
        {
            get { return Properties.Settings.Default.MergeToDefaultLayer; }
            set { Properties.Settings.Default.MergeToDefaultLayer = value; }
        }

        public static bool CleanUpOnImport
        {
            get { return Properties.Settings.Default.CleanUpOnImport; }
            set { Properties.Settings.Default.CleanUpOnImport = value; }
        }

        public static bool IgnoreLayersOnImport
        {
            get { return Properties.Settings.Default.IgnoreLayersOnImport; }
            set { Properties.Settings.Default.IgnoreLayersOnImport = value; }
        }

        public static bool HierarchyOnImport
        {
            get { return Properties.Settings.Default.HierarchyOnImport; }
            set { Properties.Settings.Default.HierarchyOnImport = value; }
        }

        public static bool RepositionOnImport
        {
            get { return Properties.Settings.Default.RepositionOnImport; }
            set { Properties.Settings.Default.RepositionOnImport = value; }
        }

        public static bool Force2DImport
        {
            get { return Properties.Settings.Default.Force2DImport; }
            set { Properties.Settings.Default.Force2DImport = value; }
        }

        public static string DXFFileUnits
        {
            get { return Properties.Settings.Default.DXFFileUnits; }
            set { Properties.Settings.Default.DXFFileUnits = value; }
        }

        public static bool ListMissingTools
        {
            get { return Properties.Settings.Default.ListMissingTools; }
            set { Properties.Settings.Default.ListMissingTools = value; }
        }

        public static bool SpecialLayerHandlingDuringATP
        {
            get { return Properties.Settings.Default.SpecialLayerHandlingDuringATP; }
            set { Properties.Settings.Default.SpecialLayerHandlingDuringATP = value; }
        }

        public static string ContactBusinessName
        {
            get { return Properties.Settings.Default.ContactBusinessName; }
            set { Properties.Settings.Default.ContactBusinessName = value; }
        }

        public static string ContactEmailAddress
        {
            get { return Properties.Settings.Default.ContactEmailAddress; }
            set { Properties.Settings.Default.ContactEmailAddress = value; }
        }

        public static string ContactEmployeeName
        {
            get { return Properties.Settings.Default.ContactEmployeeName; }
            set { Properties.Settings.Default.ContactEmployeeName = value; }
        }

        public static string ContactFaxNumber
        {
            get { return Properties.Settings.Default.ContactFaxNumber; }
            set { Properties.Settings.Default.ContactFaxNumber = value; }
        }

        public static string ContactPhoneNumber
        {
            get { return Properties.Settings.Default.ContactPhoneNumber; }
            set { Properties.Settings.Default.ContactPhoneNumber = value; }
        }

        public static string ContactPostalAddress
        {
            get { return Properties.Settings.Default.ContactPostalAddress; }
            set { Properties.Settings.Default.ContactPostalAddress = value; }
        }

        public static string ContactWebsiteURL
        {
            get { return Properties.Settings.Default.ContactWebsiteURL; }
            set { Properties.Settings.Default.ContactWebsiteURL = value; }
        }

        public static bool NstRptLandScape
        {
            get { return Properties.Settings.Default.NstRptLandScape; }
            set { Properties.Settings.Default.NstRptLandScape = value; }
        }

        public static System.Drawing.Color NstRptLineColor
        {
            get { return Properties.Settings.Default.NstRptLineColor; }
            set { Properties.Settings.Default.NstRptLineColor = value; }
        }

        public static int NstRptLineWidth
        {
            get { return Properties.Settings.Default.NstRptLineWidth; }
            set { Properties.Settings.Default.NstRptLineWidth = value; }
        }

        public static string NstRptPrinterName
        {
            get { return Properties.Settings.Default.NstRptPrinterName; }
            set { Properties.Settings.Default.NstRptPrinterName = value; }
        }

        public static System.Drawing.Printing.PaperSize NstRptPrintSize
        {
            get { return Properties.Settings.Default.NstRptPrintSize; }
            set { Properties.Settings.Default.NstRptPrintSize = value; }
        }

        public static System.Drawing.Printing.PaperSource NstRptPrintSource
        {
            get { return Properties.Settings.Default.NstRptPrintSource; }
            set { Properties.Settings.Default.NstRptPrintSource = value; }
        }

        public static string NstRptSaveFile
        {
            get { return Properties.Settings.Default.NstRptSaveFile; }
            set { Properties.Settings.Default.NstRptSaveFile = value; }
        }

        public static bool NstRptShowPartFilenames
        {
            get { return Properties.Settings.Default.NstRptShowPartFilenames; }
            set { Properties.Settings.Default.NstRptShowPartFilenames = value; }
        }

        public static int DisplayWorkSheetCount
        {
            get { return Properties.Settings.Default.DisplayWorkSheetCount; }
            set { Properties.Settings.Default.DisplayWorkSheetCount = value; }
        }

        public static double DisplayWorkSheetGap
        {
            get { return Properties.Settings.Default.DisplayWorkSheetGap; }
            set { Properties.Settings.Default.DisplayWorkSheetGap = value; }
        }
    }
}
