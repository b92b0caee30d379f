namespace ArtDataSet.SaveFileTypes
{
    /// <summary>
    /// The contract a save-file reader implements to load a file into an existing database.
    /// </summary>
    public interface ISaveDatabaseFormat
    {
        /// <summary>
        /// Settings are typed to the 1.5.0 layout whatever format implements this.
        /// </summary>
        SaveDatabaseSettings_1_5_0 Settings { get; set; }

        /// <summary>
        /// Opens this save file and merges it with the given ArtTSDataBase
        /// </summary>
        /// <param name="target">The database to merge the save file into</param>
        void UpdateDatabase(ArtTSDataBase target);
    }
}
