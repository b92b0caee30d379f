namespace ArtTransform
{
    /// <summary>
    /// Where the help of the rotate dialog is; the other dialogs of the module name the same file.
    /// </summary>
    internal static class globalresources
    {
        internal const string ResourceHelpPath = "Help.chm";
    }
}
