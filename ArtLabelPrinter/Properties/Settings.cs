/*
 * Holds this application's per-user printing and label-drawing preferences, exposed as typed
 * properties over the name-keyed store of ApplicationSettingsBase. Every property reads and writes
 * one entry through the base indexer, using the property's own name as the key, and casts the
 * stored object back to the declared type. Values set at run time stay in memory until Save is
 * called on the instance; user-scoped entries are then written to that user's configuration.
 * Callers share the single synchronized instance exposed by Default.
 */
namespace ArtLabelPrinter.Properties
{

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        
        /// <summary>
        /// Synchronized wraps the new instance so that reads and writes of its settings from
        /// several threads are serialized. Because the field is static and set at type
        /// initialization, every caller sees the same object and the same unsaved changes.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// Returns the shared instance, never a fresh copy, so a value set through one reference is
        /// visible through all others.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The "True" default is converted to a bool when no user value is stored, so a new user
        /// starts with landscape enabled.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PrintLandscape {
            get {
                // The key string must match the property name exactly; the base class builds its
                // entry list from the property names, and an unknown key throws instead of
                // returning null.
                return ((bool)(this["PrintLandscape"]));
            }
            set {
                this["PrintLandscape"] = value;
            }
        }
        
        /// <summary>
        /// There is no default value attribute here, so until a PaperSize has been stored the
        /// getter can yield null, and callers must check before reading its fields.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Drawing.Printing.PaperSize PrintSize {
            get {
                return ((global::System.Drawing.Printing.PaperSize)(this["PrintSize"]));
            }
            set {
                this["PrintSize"] = value;
            }
        }
        
        /// <summary>
        /// The default is an empty string rather than null, so an unset printer reads as "" and a
        /// caller can test with string.IsNullOrEmpty.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultPrinter {
            get {
                return ((string)(this["DefaultPrinter"]));
            }
            set {
                this["DefaultPrinter"] = value;
            }
        }
        
        /// <summary>
        /// Like PrintSize, this has no default, so reading it before any value is stored can give
        /// null.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Drawing.Printing.PaperSource PrintSource {
            get {
                return ((global::System.Drawing.Printing.PaperSource)(this["PrintSource"]));
            }
            set {
                this["PrintSource"] = value;
            }
        }
        
        /// <summary>
        /// Starts as an empty string until a value is assigned and saved.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrinterName {
            get {
                return ((string)(this["PrinterName"]));
            }
            set {
                this["PrinterName"] = value;
            }
        }
        
        /// <summary>
        /// The default is a serialized StringCollection holding one entry, TEXT, so a new user gets
        /// a collection with Count 1, not null. The getter returns the stored collection itself, so
        /// adding to it changes the setting in memory without calling the setter.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/" +
            "2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <strin" +
            "g>TEXT</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection LabelLayers {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["LabelLayers"]));
            }
            set {
                this["LabelLayers"] = value;
            }
        }
        
        /// <summary>
        /// The default is a bare file name with no directory, so it is resolved relative to
        /// whatever current directory the code that opens it uses.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LabelLayout.tsl")]
        public string labelLayoutFile {
            get {
                return ((string)(this["labelLayoutFile"]));
            }
            set {
                this["labelLayoutFile"] = value;
            }
        }
        
        /// <summary>
        /// Converted from "12" at first read; the unboxing cast to int needs the stored object to
        /// be an int, which holds because the entry's type is taken from this property.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public int nestHighlightWidth {
            get {
                return ((int)(this["nestHighlightWidth"]));
            }
            set {
                this["nestHighlightWidth"] = value;
            }
        }
        
        /// <summary>
        /// The default text Black is turned into a Color by the Color type converter, so it must
        /// stay a name or value that converter accepts.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Black")]
        public global::System.Drawing.Color nestHighlightColor {
            get {
                return ((global::System.Drawing.Color)(this["nestHighlightColor"]));
            }
            set {
                this["nestHighlightColor"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to 5, smaller than the highlight width of 12, when no user value is stored.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int nestNormalWidth {
            get {
                return ((int)(this["nestNormalWidth"]));
            }
            set {
                this["nestNormalWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Black")]
        public global::System.Drawing.Color nestNormalColor {
            get {
                return ((global::System.Drawing.Color)(this["nestNormalColor"]));
            }
            set {
                this["nestNormalColor"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to False, so until a user changes it, the getter returns false.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool useSimpleCompass {
            get {
                return ((bool)(this["useSimpleCompass"]));
            }
            set {
                this["useSimpleCompass"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to True, so until a user changes it, the getter returns true.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool drawEdgingSymbols {
            get {
                return ((bool)(this["drawEdgingSymbols"]));
            }
            set {
                this["drawEdgingSymbols"] = value;
            }
        }
        
        /// <summary>
        /// The four PrintingSettings entries share one type and carry no default, so each can read
        /// as null until it has been assigned; the stored object must be serializable for Save to
        /// write it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CaldaRen.PrintingSettings PartsPrintingSettings {
            get {
                return ((global::CaldaRen.PrintingSettings)(this["PartsPrintingSettings"]));
            }
            set {
                this["PartsPrintingSettings"] = value;
            }
        }
        
        /// <summary>
        /// A separate entry from PartsPrintingSettings, so changing one does not change the other
        /// unless both hold the same object.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CaldaRen.PrintingSettings SheetPrintingSettings {
            get {
                return ((global::CaldaRen.PrintingSettings)(this["SheetPrintingSettings"]));
            }
            set {
                this["SheetPrintingSettings"] = value;
            }
        }
        
        /// <summary>
        /// Stored and saved under its own key, independent of the sheet and parts entries.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CaldaRen.PrintingSettings RemnantPrintingSettings {
            get {
                return ((global::CaldaRen.PrintingSettings)(this["RemnantPrintingSettings"]));
            }
            set {
                this["RemnantPrintingSettings"] = value;
            }
        }
        
        /// <summary>
        /// The last PrintingSettings entry; like the others, it is null until it has been set.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CaldaRen.PrintingSettings NestLblPrintingSettings {
            get {
                return ((global::CaldaRen.PrintingSettings)(this["NestLblPrintingSettings"]));
            }
            set {
                this["NestLblPrintingSettings"] = value;
            }
        }
    }
}
