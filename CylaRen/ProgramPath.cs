namespace CylaRen
{
    /// <summary>
    /// Folders of the machine front end's files.
    /// </summary>
    public static class ProgramPath
    {
        /// <summary>
        /// The folder of the machine settings file: the working folder, where Settings writes it
        /// and the front end keeps its other settings files.
        /// </summary>
        public static string ArtMach3Folder
        {
            get { return string.Empty; }
        }
    }
}
