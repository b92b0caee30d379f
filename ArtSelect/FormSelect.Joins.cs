using System;
using System.Collections.Generic;
using System.ComponentModel;
using ArtDataSet;
using SettingsData;

namespace ArtSelect
{
    public partial class FormSelect
    {
        /// <summary>What Load hangs on the job's worksheet events, so that Dispose can take it off.</summary>
        private EventHandler<SheetEventArgs> worksheetAddedOrDeleted;
        private EventHandler currentWorksheetDeleted;

        /// <summary>
        /// The worksheet manager and the machine event outlive this window; a disposed window
        /// leaves them, or they would call into it.
        /// </summary>
        private void DetachFromWorksheets()
        {
            SettingsData.Globals.WorksheetManager.WorksheetAddedOrDeleted -= worksheetAddedOrDeleted;
            SettingsData.Globals.WorksheetManager.CurrentWorksheetDeleted -= currentWorksheetDeleted;
            SettingsData.MachineConfiguration.MachineInstalled -= theSettings_MachineInstalled;
        }

        /// <summary>
        /// The worker of RotateSheet: turns the current worksheet a quarter turn in the direction
        /// passed as its argument. The sheet's width and height swap, and its shapes turn with it
        /// so that they stay on the sheet, all in one undo step. Clockwise maps (x, y) to
        /// (y, W - x) and anticlockwise to (H - y, x), W and H being the sheet's size before the
        /// turn: on a 100 by 60 sheet, clockwise takes (10, 5) to (5, 90).
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            RotateSheetDirection dir = (RotateSheetDirection)e.Argument;
            int sheet = SettingsData.Globals.WorkSheet;
            Material material = Globals.GetWorkSheetMaterial(sheet);

            // A snapshot, so that moving shapes cannot change the sequence being walked.
            List<Entity> entities = new List<Entity>(theDataBase.EntitiesOnSheetNumber(sheet));

            theDataBase.EnableMutipleUndo();
            foreach (Entity entity in entities)
            {
                if (dir == RotateSheetDirection.CW)
                {
                    theDataBase.Rotate(entity, 0.0, 0.0, -Math.PI / 2);
                    theDataBase.Move(entity, 0.0, material.Width, 0.0);
                }
                else
                {
                    theDataBase.Rotate(entity, 0.0, 0.0, Math.PI / 2);
                    theDataBase.Move(entity, material.Height, 0.0, 0.0);
                }
            }
            theDataBase.DisableMutipleUndo();

            Globals.SetWorkSheetMaterial(new Material(material.Id, material.Name, material.Thickness,
                material.Height, material.Width, material.IsRemnant));
        }
    }
}
