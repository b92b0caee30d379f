/*
 * Carries the load options read by UpdateDatabase: whether worksheet data is applied and whether
 * dependent shapes with a missing outside shape are restored as standalone entities, plus a
 * layer-conflict flag. All three flags default to true.
 */
using System.Collections.Generic;
using ArtDataSet.SaveFileTypes;

namespace ArtDataSet.SaveFileTypes
{
    public class SaveDatabaseSettings_1_5_0
    {
        bool restoreOrphans = true;
        bool ignoreLayerConflicts = true;
        bool updateSheetData = true;
        List<string> warnings = new List<string>();

        public SaveDatabaseSettings_1_5_0()
        {
            
        }

        public bool UpdateSheetData
        {
            get { return updateSheetData; }
            set { updateSheetData = value; }
        }


        public bool IgnoreLayerConflicts
        {
            get { return ignoreLayerConflicts; }
            set { ignoreLayerConflicts = value; }
        }

        public bool RestoreOrphans
        {
            get { return restoreOrphans; }
            set { restoreOrphans = value; }
        }


        /// <summary>
        /// Exposes the live list, not a copy.
        /// </summary>
        public List<string> Warnings
        {
            get { return warnings; }
        }
    }
}
