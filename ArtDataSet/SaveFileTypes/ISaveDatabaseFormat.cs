/*
 * Lets a save-file format, configured through Settings, update a target ArtTSDataBase.
 */
namespace ArtDataSet.SaveFileTypes
{
	public interface ISaveDatabaseFormat
	{
		SaveDatabaseSettings_1_5_0 Settings { get; set; }

		void UpdateDatabase( ArtTSDataBase target );
	}
}
