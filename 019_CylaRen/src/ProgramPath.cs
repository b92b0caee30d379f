namespace CylaRen
{
    /// <summary>
    /// Folders of the machine front end's files.
    /// </summary>
    public static class ProgramPath
    {
        /// <summary>
        /// The folder of CylaRen.xml: the program's own folder, with its separator.
        /// </summary>
        public static string ArtMach3Folder
        {
            get { return Settings.ExeDir; }
        }
    }
}
