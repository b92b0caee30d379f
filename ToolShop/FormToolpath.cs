using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ArtDataSet;
using ArtManagedLibrary;
using ArtToolPath;
using CydeDor;
using DataTools;
using SettingsData;
using SettingsData.Toolpathing;

namespace ToolShop
{
    /// <summary>
    /// The toolpath module ("Toolpath"), a host that is never shown: the selection's toolpaths by a
    /// template (APT), the cut order of the current sheet (OPTIMIZEPATHS, OPTIMIZESEGMENTED) and the
    /// job's machine output (NCWRITE), as the batch module sends them.
    /// </summary>
    public class FormToolpath : Form
    {
        private ArtTSDataBase dataBase;

        public void SetDataBase(ArtTSDataBase db)
        {
            dataBase = db;
        }

        /// <summary>
        /// "APT template,override", "OPTIMIZEPATHS n", "OPTIMIZESEGMENTED n" (n the height of a
        /// row), "NCWRITE".
        /// </summary>
        public void Execute(string cmd)
        {
            string module, command;
            string[] parameters;
            DataTools.Methods.ProcessCommand(cmd, out module, out command, out parameters);
            switch (command.ToUpper())
            {
                case "APT":
                    ToolpathSelection(StrategyMethods.FindToolpathingTemplateByName(parameters[0]), bool.Parse(parameters[1]));
                    break;
                case "OPTIMIZEPATHS":
                    OptimizeCutOrder(double.PositiveInfinity);
                    break;
                case "OPTIMIZESEGMENTED":
                    OptimizeCutOrder(double.Parse(parameters[0], CultureInfo.InvariantCulture));
                    break;
                case "NCWRITE":
                    // One file per sheet, named after the output file with the sheet's number; it is
                    // written in the background.
                    new MachineOutput(dataBase, null).WriteMachineOutput(SettingsData.Properties.Settings.Default.NCOutputFile,
                        SettingsData.Properties.Settings.Default.PostProcessorFile, ExportModeEnum.AllSheets, false);
                    break;
            }
        }

        /// <summary>
        /// The selection gets toolpaths with the strategy, none without one (a template name not
        /// found). With override the toolpaths it has are replaced; without, a shape that has
        /// toolpaths keeps them.
        /// </summary>
        private void ToolpathSelection(ToolpathingStrategy strategy, bool overRide)
        {
            List<Entity> selection = new List<Entity>(dataBase.Selection);
            foreach (Entity entity in selection)
            {
                if (overRide)
                    dataBase.RemoveToolPaths(entity);
                else if (entity.GetRawToolPaths().Count > 0)
                    dataBase.UnSelectItem(entity);
            }
            if (strategy != null)
                new ToolPathingTool(dataBase).ToolPathSelection(strategy);
            dataBase.SelectItems(selection);
        }

        /// <summary>
        /// The cuts of the selection on the current sheet take the places they hold in its cut order
        /// anew: row by row up from the sheet's origin (rows rowHeight high, by where a cut starts),
        /// and in a row the next cut is the one whose start is nearest the last one's end.
        /// </summary>
        private void OptimizeCutOrder(double rowHeight)
        {
            List<KeyValuePair<Entity, int>> order = new List<KeyValuePair<Entity, int>>(dataBase.CutOrderOfSheet(Globals.WorkSheet));
            List<KeyValuePair<Entity, int>> cuts = dataBase.CutOrderOfSelection(dataBase.Selection).Intersect(order).ToList();
            List<int> places = cuts.Select(cut => order.IndexOf(cut)).ToList();
            DPoint3D end = new DPoint3D(0, 0, 0);
            foreach (int place in places)
            {
                KeyValuePair<Entity, int> next = cuts.OrderBy(cut => Math.Floor(Start(cut).Y / rowHeight)).ThenBy(cut => DPoint3D.Distance(end, Start(cut))).First();
                order[place] = next;
                cuts.Remove(next);
                end = next.Key.GetToolPath(next.Value).EndPoint;
            }
            dataBase.SetNewCutOrder(order, Globals.WorkSheet);
        }

        private static DPoint3D Start(KeyValuePair<Entity, int> cut)
        {
            return cut.Key.GetToolPath(cut.Value).StartPoint;
        }
    }
}
