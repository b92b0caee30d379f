namespace ArtLabelPrinter.Properties
{
    /// <summary>
    /// The label designer's messages, captions and default file name (DynFormatLabel).
    /// </summary>
    internal static class Resources
    {
        internal static string CannotOpenPreferences { get { return "The layout file '{0}' can not be opened."; } }
        internal static string CannotOverwritePreferences { get { return "The layout file '{0}' can not be overwritten."; } }
        internal static string ConfirmOverwritePreferences { get { return "Save the changes to the layout file '{0}'?"; } }
        internal static string DefaultFileName_Nest { get { return "nest_report_layout.xml"; } }
        internal static string Fields_Text_Data { get { return "Data"; } }
        internal static string Fields_Text_Image { get { return "Images"; } }
        internal static string Fields_Text_Text { get { return "Text"; } }
        internal static string OpenLayout { get { return "Open Layout"; } }
        internal static string UseSaveAsPreferences { get { return "Use Save As to keep the changes in another file."; } }
        internal static string UseSaveVALRIVIAPreferences { get { return "The installed layouts are read only: use Save As to keep the changes in another file."; } }
        internal static string WarningUnintendedEffects { get { return "Every label printed with this layout will change."; } }
    }
}
