namespace SettingsData.Properties {
    
    
    /// <summary>
    /// The user settings of the settings library: each has its default here, and all are
    /// written by Globals.SaveToolShopProperties.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Magenta")]
        public global::System.Drawing.Color ColorBridges {
            get {
                return ((global::System.Drawing.Color)(this["ColorBridges"]));
            }
            set {
                this["ColorBridges"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Cyan")]
        public global::System.Drawing.Color ColorComplexShape {
            get {
                return ((global::System.Drawing.Color)(this["ColorComplexShape"]));
            }
            set {
                this["ColorComplexShape"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Blue")]
        public global::System.Drawing.Color ColorEditingNode {
            get {
                return ((global::System.Drawing.Color)(this["ColorEditingNode"]));
            }
            set {
                this["ColorEditingNode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Red")]
        public global::System.Drawing.Color ColorEditingNodeSelected {
            get {
                return ((global::System.Drawing.Color)(this["ColorEditingNodeSelected"]));
            }
            set {
                this["ColorEditingNodeSelected"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Black")]
        public global::System.Drawing.Color ColorExternalShape {
            get {
                return ((global::System.Drawing.Color)(this["ColorExternalShape"]));
            }
            set {
                this["ColorExternalShape"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LightGray")]
        public global::System.Drawing.Color ColorGrid {
            get {
                return ((global::System.Drawing.Color)(this["ColorGrid"]));
            }
            set {
                this["ColorGrid"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DimGray")]
        public global::System.Drawing.Color ColorInternalShape {
            get {
                return ((global::System.Drawing.Color)(this["ColorInternalShape"]));
            }
            set {
                this["ColorInternalShape"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SaddleBrown")]
        public global::System.Drawing.Color ColorMaterialBounds {
            get {
                return ((global::System.Drawing.Color)(this["ColorMaterialBounds"]));
            }
            set {
                this["ColorMaterialBounds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DarkOrange")]
        public global::System.Drawing.Color ColorOpenCountour {
            get {
                return ((global::System.Drawing.Color)(this["ColorOpenCountour"]));
            }
            set {
                this["ColorOpenCountour"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Red")]
        public global::System.Drawing.Color ColorSelectedExternalShape {
            get {
                return ((global::System.Drawing.Color)(this["ColorSelectedExternalShape"]));
            }
            set {
                this["ColorSelectedExternalShape"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("OrangeRed")]
        public global::System.Drawing.Color ColorSelectedInternalShape {
            get {
                return ((global::System.Drawing.Color)(this["ColorSelectedInternalShape"]));
            }
            set {
                this["ColorSelectedInternalShape"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LimeGreen")]
        public global::System.Drawing.Color ColorSnapPoints {
            get {
                return ((global::System.Drawing.Color)(this["ColorSnapPoints"]));
            }
            set {
                this["ColorSnapPoints"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Green")]
        public global::System.Drawing.Color ColorToolPath {
            get {
                return ((global::System.Drawing.Color)(this["ColorToolPath"]));
            }
            set {
                this["ColorToolPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("White")]
        public global::System.Drawing.Color ColorWindowBackground {
            get {
                return ((global::System.Drawing.Color)(this["ColorWindowBackground"]));
            }
            set {
                this["ColorWindowBackground"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SnapsEnabled {
            get {
                return ((bool)(this["SnapsEnabled"]));
            }
            set {
                this["SnapsEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SnapToArcCentre {
            get {
                return ((bool)(this["SnapToArcCentre"]));
            }
            set {
                this["SnapToArcCentre"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SnapToEdge {
            get {
                return ((bool)(this["SnapToEdge"]));
            }
            set {
                this["SnapToEdge"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SnapToEndPoint {
            get {
                return ((bool)(this["SnapToEndPoint"]));
            }
            set {
                this["SnapToEndPoint"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SnapToGrid {
            get {
                return ((bool)(this["SnapToGrid"]));
            }
            set {
                this["SnapToGrid"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SnapToIntersection {
            get {
                return ((bool)(this["SnapToIntersection"]));
            }
            set {
                this["SnapToIntersection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SnapToMidpoint {
            get {
                return ((bool)(this["SnapToMidpoint"]));
            }
            set {
                this["SnapToMidpoint"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SnapToPerpendicular {
            get {
                return ((bool)(this["SnapToPerpendicular"]));
            }
            set {
                this["SnapToPerpendicular"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SnapToTangent {
            get {
                return ((bool)(this["SnapToTangent"]));
            }
            set {
                this["SnapToTangent"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public float GridSizeX {
            get {
                return ((float)(this["GridSizeX"]));
            }
            set {
                this["GridSizeX"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public float GridSizeY {
            get {
                return ((float)(this["GridSizeY"]));
            }
            set {
                this["GridSizeY"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowGrid {
            get {
                return ((bool)(this["ShowGrid"]));
            }
            set {
                this["ShowGrid"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("15")]
        public double PolarAngleIncrement {
            get {
                return ((double)(this["PolarAngleIncrement"]));
            }
            set {
                this["PolarAngleIncrement"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double NudgeDistance {
            get {
                return ((double)(this["NudgeDistance"]));
            }
            set {
                this["NudgeDistance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double NudgeRotation {
            get {
                return ((double)(this["NudgeRotation"]));
            }
            set {
                this["NudgeRotation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public double DefaultDuplicateGap {
            get {
                return ((double)(this["DefaultDuplicateGap"]));
            }
            set {
                this["DefaultDuplicateGap"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool InverseZooming {
            get {
                return ((bool)(this["InverseZooming"]));
            }
            set {
                this["InverseZooming"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseSmoothCamera {
            get {
                return ((bool)(this["UseSmoothCamera"]));
            }
            set {
                this["UseSmoothCamera"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Millimeters")]
        public global::SettingsData.UnitType UIUnits {
            get {
                return ((global::SettingsData.UnitType)(this["UIUnits"]));
            }
            set {
                this["UIUnits"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int UIUnitsDecimals {
            get {
                return ((int)(this["UIUnitsDecimals"]));
            }
            set {
                this["UIUnitsDecimals"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ToolShopDir {
            get {
                return ((string)(this["ToolShopDir"]));
            }
            set {
                this["ToolShopDir"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LayerSnapshotDirectory {
            get {
                return ((string)(this["LayerSnapshotDirectory"]));
            }
            set {
                this["LayerSnapshotDirectory"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.01")]
        public double ToolpathingTolerance {
            get {
                return ((double)(this["ToolpathingTolerance"]));
            }
            set {
                this["ToolpathingTolerance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.01")]
        public double CleanUpTolerance {
            get {
                return ((double)(this["CleanUpTolerance"]));
            }
            set {
                this["CleanUpTolerance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.01")]
        public double ArcCleanupTolerance {
            get {
                return ((double)(this["ArcCleanupTolerance"]));
            }
            set {
                this["ArcCleanupTolerance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("90")]
        public double ArcAngleGeneralCleanupLimit {
            get {
                return ((double)(this["ArcAngleGeneralCleanupLimit"]));
            }
            set {
                this["ArcAngleGeneralCleanupLimit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.001")]
        public double MinimumSegmentLength {
            get {
                return ((double)(this["MinimumSegmentLength"]));
            }
            set {
                this["MinimumSegmentLength"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.01")]
        public double OutputArcThreshold {
            get {
                return ((double)(this["OutputArcThreshold"]));
            }
            set {
                this["OutputArcThreshold"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PostProcessorFile {
            get {
                return ((string)(this["PostProcessorFile"]));
            }
            set {
                this["PostProcessorFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string NCOutputFile {
            get {
                return ((string)(this["NCOutputFile"]));
            }
            set {
                this["NCOutputFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public double DefaultPlungeStartHeight {
            get {
                return ((double)(this["DefaultPlungeStartHeight"]));
            }
            set {
                this["DefaultPlungeStartHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public double DefaultRedrawHeight {
            get {
                return ((double)(this["DefaultRedrawHeight"]));
            }
            set {
                this["DefaultRedrawHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double DefaultTravellingHeight {
            get {
                return ((double)(this["DefaultTravellingHeight"]));
            }
            set {
                this["DefaultTravellingHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5000")]
        public double DefaultTravellingSpeed {
            get {
                return ((double)(this["DefaultTravellingSpeed"]));
            }
            set {
                this["DefaultTravellingSpeed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string DefaultLayer {
            get {
                return ((string)(this["DefaultLayer"]));
            }
            set {
                this["DefaultLayer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MergeToDefaultLayer {
            get {
                return ((bool)(this["MergeToDefaultLayer"]));
            }
            set {
                this["MergeToDefaultLayer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CleanUpOnImport {
            get {
                return ((bool)(this["CleanUpOnImport"]));
            }
            set {
                this["CleanUpOnImport"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IgnoreLayersOnImport {
            get {
                return ((bool)(this["IgnoreLayersOnImport"]));
            }
            set {
                this["IgnoreLayersOnImport"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool HierarchyOnImport {
            get {
                return ((bool)(this["HierarchyOnImport"]));
            }
            set {
                this["HierarchyOnImport"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RepositionOnImport {
            get {
                return ((bool)(this["RepositionOnImport"]));
            }
            set {
                this["RepositionOnImport"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Force2DImport {
            get {
                return ((bool)(this["Force2DImport"]));
            }
            set {
                this["Force2DImport"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("mm")]
        public string DXFFileUnits {
            get {
                return ((string)(this["DXFFileUnits"]));
            }
            set {
                this["DXFFileUnits"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ListMissingTools {
            get {
                return ((bool)(this["ListMissingTools"]));
            }
            set {
                this["ListMissingTools"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SpecialLayerHandlingDuringATP {
            get {
                return ((bool)(this["SpecialLayerHandlingDuringATP"]));
            }
            set {
                this["SpecialLayerHandlingDuringATP"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ContactBusinessName {
            get {
                return ((string)(this["ContactBusinessName"]));
            }
            set {
                this["ContactBusinessName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ContactEmailAddress {
            get {
                return ((string)(this["ContactEmailAddress"]));
            }
            set {
                this["ContactEmailAddress"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ContactEmployeeName {
            get {
                return ((string)(this["ContactEmployeeName"]));
            }
            set {
                this["ContactEmployeeName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ContactFaxNumber {
            get {
                return ((string)(this["ContactFaxNumber"]));
            }
            set {
                this["ContactFaxNumber"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ContactPhoneNumber {
            get {
                return ((string)(this["ContactPhoneNumber"]));
            }
            set {
                this["ContactPhoneNumber"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ContactPostalAddress {
            get {
                return ((string)(this["ContactPostalAddress"]));
            }
            set {
                this["ContactPostalAddress"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ContactWebsiteURL {
            get {
                return ((string)(this["ContactWebsiteURL"]));
            }
            set {
                this["ContactWebsiteURL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool NstRptLandScape {
            get {
                return ((bool)(this["NstRptLandScape"]));
            }
            set {
                this["NstRptLandScape"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Black")]
        public global::System.Drawing.Color NstRptLineColor {
            get {
                return ((global::System.Drawing.Color)(this["NstRptLineColor"]));
            }
            set {
                this["NstRptLineColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int NstRptLineWidth {
            get {
                return ((int)(this["NstRptLineWidth"]));
            }
            set {
                this["NstRptLineWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string NstRptPrinterName {
            get {
                return ((string)(this["NstRptPrinterName"]));
            }
            set {
                this["NstRptPrinterName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Printing.PaperSize NstRptPrintSize {
            get {
                return ((global::System.Drawing.Printing.PaperSize)(this["NstRptPrintSize"]));
            }
            set {
                this["NstRptPrintSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Printing.PaperSource NstRptPrintSource {
            get {
                return ((global::System.Drawing.Printing.PaperSource)(this["NstRptPrintSource"]));
            }
            set {
                this["NstRptPrintSource"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string NstRptSaveFile {
            get {
                return ((string)(this["NstRptSaveFile"]));
            }
            set {
                this["NstRptSaveFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool NstRptShowPartFilenames {
            get {
                return ((bool)(this["NstRptShowPartFilenames"]));
            }
            set {
                this["NstRptShowPartFilenames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int DisplayWorkSheetCount {
            get {
                return ((int)(this["DisplayWorkSheetCount"]));
            }
            set {
                this["DisplayWorkSheetCount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public double DisplayWorkSheetGap {
            get {
                return ((double)(this["DisplayWorkSheetGap"]));
            }
            set {
                this["DisplayWorkSheetGap"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2440")]
        public double DefaultSheetWidth {
            get {
                return ((double)(this["DefaultSheetWidth"]));
            }
            set {
                this["DefaultSheetWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1220")]
        public double DefaultSheetHeight {
            get {
                return ((double)(this["DefaultSheetHeight"]));
            }
            set {
                this["DefaultSheetHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("18")]
        public double DefaultSheetThickness {
            get {
                return ((double)(this["DefaultSheetThickness"]));
            }
            set {
                this["DefaultSheetThickness"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MDF")]
        public string DefaultSheetMaterial {
            get {
                return ((string)(this["DefaultSheetMaterial"]));
            }
            set {
                this["DefaultSheetMaterial"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool OverrideCutOrder {
            get {
                return ((bool)(this["OverrideCutOrder"]));
            }
            set {
                this["OverrideCutOrder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool OutputSpecificLayers {
            get {
                return ((bool)(this["OutputSpecificLayers"]));
            }
            set {
                this["OutputSpecificLayers"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LayerOrdering {
            get {
                return ((string)(this["LayerOrdering"]));
            }
            set {
                this["LayerOrdering"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OutputLayerList {
            get {
                return ((string)(this["OutputLayerList"]));
            }
            set {
                this["OutputLayerList"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ToolNumberOrdering {
            get {
                return ((string)(this["ToolNumberOrdering"]));
            }
            set {
                this["ToolNumberOrdering"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ToolOrdering,ShapeOrdering,LayerNameOrdering,NoOrdering")]
        public string OutputOrderingPreferences {
            get {
                return ((string)(this["OutputOrderingPreferences"]));
            }
            set {
                this["OutputOrderingPreferences"] = value;
            }
        }
    }
}
