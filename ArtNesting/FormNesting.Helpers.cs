using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using SettingsData;
using ArtDataSet;

namespace ArtNesting
{
    public partial class FormNesting : Form
    {
        private bool ComputeNestingResult()
        {
            return ResolveThicknessMismatches();
        }

        #region Sorting

        private static int CompareMaterialsBySheetSize(ToolShopDataSet.MaterialLibraryRow a, ToolShopDataSet.MaterialLibraryRow b)
        {
            Material ma = new Material(a);
            Material mb = new Material(b);
            // Sorts ascending by sheet size, building a fresh Material for each row on every
            // comparison.
            return (ma.GetSheetSize()).CompareTo(mb.GetSheetSize());
        }
        private static int CompareMaterialRowsBySheetSize(ToolShopDataSet.MaterialLibraryRow a, ToolShopDataSet.MaterialLibraryRow b)
        {
            Material ma = new Material(a);
            Material mb = new Material(b);
            return (ma.GetSheetSize()).CompareTo(mb.GetSheetSize());
        }

        #endregion

        /// <summary>
        /// verify if a shape is not selected
        /// </summary>
        /// <param name="s">shape to check</param>
        /// <returns>true if shape is not selected</returns>
        private bool IsUnselectedClosedShape(ClosedShape s)
        {
            return !dataBase.IsSelected((Entity)s);
        }

        /// <summary>
        /// verify if a group is not selected
        /// </summary>
        /// <param name="s">group to check</param>
        /// <returns>true if group is not selected</returns>
        private bool IsUnselectedGroup(ArtDataSet.Group s)
        {
            return !dataBase.IsSelected(s);
        }

        private bool IsUnselectedComplexShape(IComplexShape s)
        {
            // The cast to Entity throws InvalidCastException for any IComplexShape implementation
            // that is not an Entity.
            return !dataBase.IsSelected((Entity)s);
        }

        private bool IsUnselectedComplexShapeItem(IComplexShape s)
        {
            // The same cast rule applies here: the item must be an Entity.
            return !dataBase.IsSelected((Entity)s);
        }

        private static IEnumerable<List<Entity>> GetGroupValues(Dictionary<double, List<Entity>> groups)
        {
            // The keys are thicknesses, but Dictionary gives no defined order, so flattened groups
            // come out in no guaranteed thickness order.
            return groups.Values;
        }

        private static IEnumerable<Entity> AsEntityEnumerable(List<Entity> entities)
        {
            return entities;
        }

        /// <summary>
        /// Bundles target and arguments so forwarding can run as a parameterless call.
        /// </summary>
        private sealed class CommandContext
        {
            public string[] Arguments;
            public FormNesting Target;

            public void InvokeTarget()
            {
                // Only the first argument is forwarded to the parent window, so Arguments must
                // hold at least one element or the indexing throws.
                Target.mdiPrepareMethod.Invoke(Target.MdiParent, new object[] { Arguments[0] });
            }
        }

        /// <summary>
        /// method passed as delegate to make worker thread more general
        /// </summary>
        /// <param name="e">RunWorkerCompletedEventArgs for whole worker thread</param>
        /// <param name="saved">output true if layout saved</param>
        private delegate bool WorkerCompletedCallback(object a, ref System.ComponentModel.RunWorkerCompletedEventArgs e, ref bool saved);
    }
}
