namespace ArtCad.Properties {
    
    
    /// <summary>
    /// The CAD editor's user settings: window, tip of the day, navigator, profile, default file type, grid,
    /// polar tracking and object snaps. FormArtCad reads them on load and saves them on close. The profile
    /// name and the default file type start as FormArtCad's own fields do; the rest start empty.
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
        [global::System.Configuration.DefaultSettingValueAttribute("Default")]
        public string CadProfile {
            get {
                return ((string)(this["CadProfile"]));
            }
            set {
                this["CadProfile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int CurrentTip {
            get {
                return ((int)(this["CurrentTip"]));
            }
            set {
                this["CurrentTip"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int DefaultFileExtension {
            get {
                return ((int)(this["DefaultFileExtension"]));
            }
            set {
                this["DefaultFileExtension"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int GridBoldStepX {
            get {
                return ((int)(this["GridBoldStepX"]));
            }
            set {
                this["GridBoldStepX"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int GridBoldStepY {
            get {
                return ((int)(this["GridBoldStepY"]));
            }
            set {
                this["GridBoldStepY"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int GridBoldStepZ {
            get {
                return ((int)(this["GridBoldStepZ"]));
            }
            set {
                this["GridBoldStepZ"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int GridColour {
            get {
                return ((int)(this["GridColour"]));
            }
            set {
                this["GridColour"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int GridColourBold {
            get {
                return ((int)(this["GridColourBold"]));
            }
            set {
                this["GridColourBold"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int GridLevel {
            get {
                return ((int)(this["GridLevel"]));
            }
            set {
                this["GridLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool GridShow {
            get {
                return ((bool)(this["GridShow"]));
            }
            set {
                this["GridShow"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double GridSizeX {
            get {
                return ((double)(this["GridSizeX"]));
            }
            set {
                this["GridSizeX"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double GridSizeY {
            get {
                return ((double)(this["GridSizeY"]));
            }
            set {
                this["GridSizeY"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double GridSizeZ {
            get {
                return ((double)(this["GridSizeZ"]));
            }
            set {
                this["GridSizeZ"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool GridSnap {
            get {
                return ((bool)(this["GridSnap"]));
            }
            set {
                this["GridSnap"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int GridType {
            get {
                return ((int)(this["GridType"]));
            }
            set {
                this["GridType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int GridTypeBold {
            get {
                return ((int)(this["GridTypeBold"]));
            }
            set {
                this["GridTypeBold"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Maximized {
            get {
                return ((bool)(this["Maximized"]));
            }
            set {
                this["Maximized"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NavigatorHeight {
            get {
                return ((int)(this["NavigatorHeight"]));
            }
            set {
                this["NavigatorHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NavigatorLeft {
            get {
                return ((int)(this["NavigatorLeft"]));
            }
            set {
                this["NavigatorLeft"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NavigatorTop {
            get {
                return ((int)(this["NavigatorTop"]));
            }
            set {
                this["NavigatorTop"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NavigatorWidth {
            get {
                return ((int)(this["NavigatorWidth"]));
            }
            set {
                this["NavigatorWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ObjectSnapAll {
            get {
                return ((bool)(this["ObjectSnapAll"]));
            }
            set {
                this["ObjectSnapAll"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ObjectSnapCentre {
            get {
                return ((bool)(this["ObjectSnapCentre"]));
            }
            set {
                this["ObjectSnapCentre"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ObjectSnapEndpoint {
            get {
                return ((bool)(this["ObjectSnapEndpoint"]));
            }
            set {
                this["ObjectSnapEndpoint"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ObjectSnapGrip {
            get {
                return ((bool)(this["ObjectSnapGrip"]));
            }
            set {
                this["ObjectSnapGrip"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ObjectSnapIntersection {
            get {
                return ((bool)(this["ObjectSnapIntersection"]));
            }
            set {
                this["ObjectSnapIntersection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ObjectSnapMidpoint {
            get {
                return ((bool)(this["ObjectSnapMidpoint"]));
            }
            set {
                this["ObjectSnapMidpoint"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ObjectSnapNearest {
            get {
                return ((bool)(this["ObjectSnapNearest"]));
            }
            set {
                this["ObjectSnapNearest"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ObjectSnapNode {
            get {
                return ((bool)(this["ObjectSnapNode"]));
            }
            set {
                this["ObjectSnapNode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ObjectSnapOn {
            get {
                return ((bool)(this["ObjectSnapOn"]));
            }
            set {
                this["ObjectSnapOn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ObjectSnapPerpendicular {
            get {
                return ((bool)(this["ObjectSnapPerpendicular"]));
            }
            set {
                this["ObjectSnapPerpendicular"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ObjectSnapTangent {
            get {
                return ((bool)(this["ObjectSnapTangent"]));
            }
            set {
                this["ObjectSnapTangent"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PolarAbsoluteAngle {
            get {
                return ((bool)(this["PolarAbsoluteAngle"]));
            }
            set {
                this["PolarAbsoluteAngle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double PolarDistance {
            get {
                return ((double)(this["PolarDistance"]));
            }
            set {
                this["PolarDistance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PolarDistanceOn {
            get {
                return ((bool)(this["PolarDistanceOn"]));
            }
            set {
                this["PolarDistanceOn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double PolarIncrementAngle {
            get {
                return ((double)(this["PolarIncrementAngle"]));
            }
            set {
                this["PolarIncrementAngle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PolarOn {
            get {
                return ((bool)(this["PolarOn"]));
            }
            set {
                this["PolarOn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowNavigator {
            get {
                return ((bool)(this["ShowNavigator"]));
            }
            set {
                this["ShowNavigator"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowTip {
            get {
                return ((bool)(this["ShowTip"]));
            }
            set {
                this["ShowTip"] = value;
            }
        }
    }
}
