/*
 * Sorts the entities chosen for nesting into buckets by material name and then thickness, held in
 * the shared entitiesByMaterial field, and checks each pair against the material library and the
 * worksheet materials. AddEntityToMaterial decides which bucket an entity goes into.
 * ResolveThicknessMismatches refills the buckets and then asks the user to remap, drop or cancel
 * any unknown pairs. CollectSheetShapes gathers the ungrouped cutting shapes and the groups on the
 * current worksheet. The worker handlers report progress and pass the completion result back
 * through the MDI parent, so HandleNestingCompleted runs on that form's thread.
 */
namespace ArtNesting
{
    using CaldaRen;
    using ArtDataSet;
    using ArtDisplay;
    using CydeDor;
    using ArtToolPath;
    using ArtControlLibrary;
    using ArtMessageBox;
    using ArtTouch;
    using DataTools;
    using Microsoft.DirectX;
    using Qios.DevSuite.Components;
    using ArtSelect;
    using SettingsData;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;

    public partial class FormNesting : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns false only when the user picks Cancel. Every other path, including having no
        /// mismatches, returns true. When it returns true, entitiesByMaterial holds only pairs that
        /// were already known or have been remapped, or shapes moved into the empty-name bucket.
        /// </summary>
        private bool ResolveThicknessMismatches()
        {
            // The map is rebuilt on every call, so buckets from an earlier run never carry over.
            this.entitiesByMaterial = new Dictionary<string, Dictionary<double, List<Entity>>>();
            foreach (Entity entity in this.dataBase.Selection)
            {
                // An entity is skipped only when it has zero width and zero height, has no
                // toolpaths and belongs to no group. Any one of those conditions is enough to keep
                // it.
                if (((entity.Bounds.Width != 0.0) || (entity.Bounds.Height != 0.0)) || ((entity.GetToolPaths().Count != 0) || (this.dataBase.GetContainingGroup(entity) != null)))
                {
                    this.AddEntityToMaterial(entity);
                }
            }
            Dictionary<string, List<double>> mismatches = new Dictionary<string, List<double>>();
            // Maps each material name to its distinct thicknesses. The names are stored exactly as
            // the library and worksheets give them, and lookups below compare keys exactly.
            Dictionary<string, List<double>> knownThicknesses = new Dictionary<string, List<double>>();
            foreach (SettingsData.ToolShopDataSet.MaterialLibraryRow row in SettingsData.MaterialLibrary.GetRows())
            {
                if (!knownThicknesses.ContainsKey(row.MaterialName))
                {
                    knownThicknesses.Add(row.MaterialName, new List<double>());
                }
                if (!knownThicknesses[row.MaterialName].Contains(row.MaterialThickness))
                {
                    knownThicknesses[row.MaterialName].Add(row.MaterialThickness);
                }
            }
            foreach (int sheet in SettingsData.Globals.GetWorkSheets())
            {
                SettingsData.Material workSheetMaterial = SettingsData.Globals.GetWorkSheetMaterial(sheet);
                if (!knownThicknesses.ContainsKey(workSheetMaterial.Name))
                {
                    knownThicknesses.Add(workSheetMaterial.Name, new List<double>());
                }
                if (!knownThicknesses[workSheetMaterial.Name].Contains(workSheetMaterial.Thickness))
                {
                    knownThicknesses[workSheetMaterial.Name].Add(workSheetMaterial.Thickness);
                }
            }
            foreach (List<double> thicknesses in knownThicknesses.Values)
            {
                // The lists are sorted ascending. The nearest-thickness search breaks ties by
                // keeping the earlier entry, so an exact tie goes to the thinner sheet.
                thicknesses.Sort();
            }
            foreach (KeyValuePair<string, Dictionary<double, List<Entity>>> materialEntry in this.entitiesByMaterial)
            {
                // The empty-name bucket is never checked. The Yes branch uses that bucket for
                // shapes whose material is unknown.
                if (((materialEntry.Key != string.Empty) && (materialEntry.Value.Count != 0)))
                {
                    string materialName = materialEntry.Key;
                    Dictionary<double, List<Entity>> byThickness = materialEntry.Value;
                    using (Dictionary<double, List<Entity>>.Enumerator thicknessEnumerator = byThickness.GetEnumerator())
                    {
                        while (thicknessEnumerator.MoveNext())
                        {
                            KeyValuePair<double, List<Entity>> thicknessEntry = thicknessEnumerator.Current;
                            if (thicknessEntry.Value.Count != 0)
                            {
                                // If the library and worksheets have no entry for this material,
                                // every non-empty thickness bucket of it is flagged.
                                if (!knownThicknesses.ContainsKey(materialName))
                                {
                                    if (!mismatches.ContainsKey(materialName))
                                    {
                                        mismatches.Add(materialName, new List<double>());
                                    }
                                    mismatches[materialName].Add(thicknessEntry.Key);
                                }
                                else if (!knownThicknesses[materialName].Contains(thicknessEntry.Key))
                                {
                                    // Here the material is known but this thickness is not among
                                    // its known values.
                                    if (!mismatches.ContainsKey(materialName))
                                    {
                                        mismatches.Add(materialName, new List<double>());
                                    }
                                    mismatches[materialName].Add(thicknessEntry.Key);
                                }
                            }
                        }
                    }
                }
            }
            if (mismatches.Count > 0)
            {
                // Each flagged material gets its own block in the dialog text, listing its
                // thicknesses in ascending order.
                string text = "There are material/thickness combinations that should be verified." + Environment.NewLine;
                foreach (KeyValuePair<string, List<double>> mismatch in mismatches)
                {
                    int i;
                    mismatch.Value.Sort();
                    text = (text + "\nMaterial: " + mismatch.Key + "\nThicknesses: ");
                    // The loop stops before the last value so commas fall only between items. With
                    // [2, 3], "2" gets the unit and a comma, and "3" is appended afterwards.
                    for (i = 0; i < (mismatch.Value.Count - 1); i++)
                    {
                        text = text + SettingsData.Units.GetString(mismatch.Value[i]) + SettingsData.Units.UnitPostfix + ", ";
                    }
                    text = text + mismatch.Value[mismatch.Value.Count - 1];
                    text = text + SettingsData.Units.UnitPostfix + Environment.NewLine;
                }
                text = text + "\nPush yes to automatically pick a thickness.\nChoose no to not pull in those shapes.\nCancel to stop nesting.";
                // Yes remaps the flagged thicknesses, No unselects the flagged shapes, and Cancel
                // aborts. Any other result leaves the buckets unchanged and returns true.
                switch (ArtMessageBox.MessageBoxEx.Show(text, "Verify Material Thickness", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Exclamation))
                {
                    case System.Windows.Forms.DialogResult.Yes:
                        {
                            foreach (KeyValuePair<string, List<double>> mismatch in mismatches)
                            {
                                string materialName = mismatch.Key;
                                // A known material always has at least one thickness, because a
                                // list is only created alongside an Add. That makes index 0 below
                                // valid.
                                if (knownThicknesses.ContainsKey(materialName))
                                {
                                    List<double> replaced = new List<double>();
                                    foreach (double thickness in mismatch.Value)
                                    {
                                        double nearest = knownThicknesses[materialName][0];
                                        double bestDistance = Math.Abs((double) (thickness - knownThicknesses[materialName][0]));
                                        for (int j = 1; j < knownThicknesses[materialName].Count; j++)
                                        {
                                            double distance = Math.Abs((double) (thickness - knownThicknesses[materialName][j]));
                                            // Strict less-than keeps the first minimum. Known [3,
                                            // 5] and thickness 4 give a distance of 1 for both,
                                            // and 3 is chosen.
                                            if (distance < bestDistance)
                                            {
                                                bestDistance = distance;
                                                nearest = knownThicknesses[materialName][j];
                                            }
                                        }
                                        // The nearest thickness is always a known one, so it can
                                        // never equal a flagged key. Adding into it therefore
                                        // never empties the list that is being read.
                                        if (!this.entitiesByMaterial[materialName].ContainsKey(nearest))
                                        {
                                            this.entitiesByMaterial[materialName].Add(nearest, new List<Entity>());
                                        }
                                        this.entitiesByMaterial[materialName][nearest].AddRange(this.entitiesByMaterial[materialName][thickness]);
                                        this.entitiesByMaterial[materialName][thickness].Clear();
                                        replaced.Add(thickness);
                                    }
                                    // The emptied keys are removed after the loop. Iteration runs
                                    // over the mismatch list rather than the dictionary, so
                                    // removing inside the loop would also work; deferring it
                                    // simply keeps the order of steps clear.
                                    foreach (double oldThickness in replaced)
                                    {
                                        this.entitiesByMaterial[materialName].Remove(oldThickness);
                                    }
                                    // This skips the unknown-material handling below, which
                                    // applies only when no known thickness exists to snap to.
                                    continue;
                                }
                                // For an unknown material, every non-empty thickness was flagged.
                                // All of its entities are moved into the empty-name bucket at
                                // thickness 0, and the material entry is then deleted.
                                foreach (double thickness in mismatch.Value)
                                {
                                    if (!this.entitiesByMaterial.ContainsKey(string.Empty))
                                    {
                                        this.entitiesByMaterial.Add(string.Empty, new Dictionary<double, List<Entity>>());
                                    }
                                    if (!this.entitiesByMaterial[string.Empty].ContainsKey(0.0))
                                    {
                                        this.entitiesByMaterial[string.Empty].Add(0.0, new List<Entity>());
                                    }
                                    this.entitiesByMaterial[string.Empty][0.0].AddRange(this.entitiesByMaterial[materialName][thickness]);
                                    this.entitiesByMaterial[materialName][thickness].Clear();
                                }
                                this.entitiesByMaterial[materialName].Clear();
                                this.entitiesByMaterial.Remove(materialName);
                            }
                            break;
                        }
                    case System.Windows.Forms.DialogResult.No:
                    {
                        // The flagged buckets are emptied and removed. A material left with no
                        // buckets is removed too. The affected entities are collected so they can
                        // be unselected afterwards.
                        List<Entity> removedEntities = new List<Entity>();
                        List<string> emptyMaterials = new List<string>();
                        foreach (KeyValuePair<string, List<double>> mismatch in mismatches)
                        {
                            Dictionary<double, List<Entity>> byThickness = this.entitiesByMaterial[mismatch.Key];
                            List<double> removedThicknesses = new List<double>();
                            foreach (KeyValuePair<double, List<Entity>> thicknessEntry in byThickness)
                            {
                                if (mismatch.Value.Contains(thicknessEntry.Key))
                                {
                                    foreach (Entity entity in thicknessEntry.Value)
                                    {
                                        removedEntities.Add(entity);
                                    }
                                    thicknessEntry.Value.Clear();
                                    removedThicknesses.Add(thicknessEntry.Key);
                                }
                            }
                            // The keys are removed after the foreach has finished, because
                            // removing from byThickness while enumerating it would throw
                            // InvalidOperationException.
                            foreach (double removedThickness in removedThicknesses)
                            {
                                double thicknessKey = removedThickness;
                                byThickness.Remove(thicknessKey);
                            }
                            // A material can still keep its known-thickness buckets here. Only a
                            // material with nothing left is removed.
                            if (byThickness.Count == 0)
                            {
                                emptyMaterials.Add(mismatch.Key);
                            }
                        }
                        foreach (string materialName in emptyMaterials)
                        {
                            this.entitiesByMaterial.Remove(materialName);
                        }
                        // Unselecting runs after all the dictionary work, so those entities are no
                        // longer part of the database selection on a later pass.
                        foreach (Entity entity in removedEntities)
                        {
                            this.dataBase.UnSelectItem(entity);
                        }
                        break;
                    }
                    case System.Windows.Forms.DialogResult.Cancel:
                        // This is the only path that returns false.
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Every out list is created fresh. The shape lists hold only entities on the current
        /// worksheet that are in no group. An entity is included when it has no layer set, its
        /// layer is not in the layer set, or its layer type is Cutting.
        /// </summary>
        private void CollectSheetShapes(out List<ClosedShape> closedShapesMaybeOpened, out List<IComplexShape> openShapesMaybeClosed, out List<Group> groups)
        {
            closedShapesMaybeOpened = new List<ClosedShape>();
            openShapesMaybeClosed = new List<IComplexShape>();
            foreach (Entity entity in this.dataBase.EntitiesOnSheetNumber(SettingsData.Globals.WorkSheet))
            {
                if (this.dataBase.GetContainingGroup(entity) == null)
                {
                    if (((this.dataBase.LayerSet == null) || !this.dataBase.LayerSet.ContainsKey(entity.Layer)) || (this.dataBase.LayerSet[entity.Layer].LayerType == LayerType.Cutting))
                    {
                        ClosedShape closedShape = entity as ClosedShape;
                        if (closedShape != null)
                        {
                            closedShapesMaybeOpened.Add(closedShape);
                            // The continue makes sure an entity that is both a ClosedShape and an
                            // IComplexShape goes only into the closed list.
                            continue;
                        }
                        IComplexShape complexShape = entity as IComplexShape;
                        if (complexShape != null)
                        {
                            openShapesMaybeClosed.Add(complexShape);
                        }
                    }
                }
            }
            groups = new List<Group>();
            foreach (Group group in this.dataBase.Groups)
            {
                // A group counts as being on this worksheet only by its first entity's sheet
                // number. Empty groups are never collected.
                if ((group.Entities.Count > 0) && (group.Entities[0].SheetNumber == SettingsData.Globals.WorkSheet))
                {
                    groups.Add(group);
                }
            }
        }

        /// <summary>
        /// The name comes from the MATERIAL_NAME property when it is present and non-empty;
        /// otherwise it comes from the entity's worksheet material. The thickness comes from
        /// MATERIAL_THICKNESS when that parses, and otherwise from the fallbacks below. The entity
        /// is added into nested buckets, which are created as needed.
        /// </summary>
        private void AddEntityToMaterial(Entity entity)
        {
            string materialName;
            double thickness;
            // With no properties at all, both name and thickness come from the material of the
            // sheet the entity sits on.
            if (entity.Properties == null)
            {
                materialName = SettingsData.Globals.GetWorkSheetMaterial(entity.SheetNumber).Name;
                thickness = SettingsData.Globals.GetWorkSheetMaterial(entity.SheetNumber).Thickness;
            }
            else if (entity.Properties.ContainsKey(ToolpathProperties.MATERIAL_NAME) && ((string) entity.Properties[ToolpathProperties.MATERIAL_NAME].Value != string.Empty))
            {
                // Property names are upper-cased, so "steel" and "STEEL" land in the same bucket.
                materialName = ((string) entity.Properties[ToolpathProperties.MATERIAL_NAME].Value).ToUpper();
                if (entity.Properties.ContainsKey(ToolpathProperties.MATERIAL_THICKNESS))
                {
                    try
                    {
                        // double.Parse(string) uses the current culture, so a value like "0,5"
                        // parses differently depending on locale settings.
                        thickness = double.Parse((string) entity.Properties[ToolpathProperties.MATERIAL_THICKNESS].Value);
                    }
                    catch (Exception exception)
                    {
                        // Only parse failures fall back to the worksheet thickness: argument,
                        // format and overflow exceptions, including ArgumentNullException for a
                        // null value. Any other exception is rethrown.
                        if ((!(exception is ArgumentException) && !(exception is FormatException)) && !(exception is OverflowException))
                        {
                            throw;
                        }
                        thickness = SettingsData.Globals.GetWorkSheetMaterial(entity.SheetNumber).Thickness;
                    }
                }
                else if (materialName == SettingsData.Globals.GetWorkSheetMaterial(entity.SheetNumber).Name)
                {
                    // With no thickness property, a name that matches the worksheet material takes
                    // the worksheet thickness.
                    thickness = SettingsData.Globals.GetWorkSheetMaterial(entity.SheetNumber).Thickness;
                }
                else
                {
                    // A foreign name with no thickness gets 0. ResolveThicknessMismatches then
                    // flags it unless 0 is a known thickness for that material.
                    thickness = 0;
                }
            }
            else
            {
                // The name is missing or empty, so the worksheet name is used, but an explicit
                // thickness property is still honoured.
                materialName = SettingsData.Globals.GetWorkSheetMaterial(entity.SheetNumber).Name;
                if (entity.Properties.ContainsKey(ToolpathProperties.MATERIAL_THICKNESS))
                {
                    try
                    {
                        thickness = double.Parse((string) entity.Properties[ToolpathProperties.MATERIAL_THICKNESS].Value);
                    }
                    catch (Exception exception2)
                    {
                        if ((!(exception2 is ArgumentException) && !(exception2 is FormatException)) && !(exception2 is OverflowException))
                        {
                            throw;
                        }
                        thickness = SettingsData.Globals.GetWorkSheetMaterial(entity.SheetNumber).Thickness;
                    }
                }
                else
                {
                    thickness = SettingsData.Globals.GetWorkSheetMaterial(entity.SheetNumber).Thickness;
                }
            }
            // Missing buckets are created on first use, so repeated entities with the same name
            // and thickness share one list.
            if (!this.entitiesByMaterial.ContainsKey(materialName))
            {
                this.entitiesByMaterial.Add(materialName, new Dictionary<double, List<Entity>>());
            }
            if (!this.entitiesByMaterial[materialName].ContainsKey(thickness))
            {
                this.entitiesByMaterial[materialName].Add(thickness, new List<Entity>());
            }
            this.entitiesByMaterial[materialName][thickness].Add(entity);
        }

        /// <summary>
        /// The percentage is passed to mdiCloseMethod, which is invoked against the MDI parent. The
        /// text update waits until at least one shape has completed.
        /// </summary>
        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.mdiCloseMethod.Invoke(this.MdiParent, new object[] { e.ProgressPercentage });
            if (NestingRun.CompletedShapeCount > 0)
            {
                CaldaRen.ProgressReporter.SetProgressText("Reading/Verifying Shapes", "Shape progress = " + NestingRun.CompletedShapeCount.ToString() + " out of " + NestingRun.TotalShapeCount + "\nLayer progress = ");
            }
        }

        /// <summary>
        /// The handled flag set by the callback is discarded here. ProcessCompletion is the variant
        /// that returns the result.
        /// </summary>
        private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool handled = false;
            this.InvokeOnUiThread(sender, ref e, ref handled);
        }

        /// <summary>
        /// This gives the same behaviour as OnWorkerCompleted, but the caller receives the
        /// callback's bool result and its handled flag.
        /// </summary>
        private bool ProcessCompletion(object sender, ref RunWorkerCompletedEventArgs e, ref bool handled)
        {
            return this.InvokeOnUiThread(sender, ref e, ref handled);
        }

        /// <summary>
        /// Control.Invoke blocks until HandleNestingCompleted has run on the MDI parent's thread.
        /// The ref arguments travel in an object array, and only the handled value is copied back
        /// from slot 2 afterwards.
        /// </summary>
        private bool InvokeOnUiThread(object sender, ref RunWorkerCompletedEventArgs e, ref bool handled)
        {
            bool result = false;
            object[] parameters = new object[] { sender, e, handled };
            try
            {
                // The delegate's by-ref handled parameter is written back into parameters[2] by
                // the invoke, which is why it is read from there.
                result = (bool) SettingsData.Globals.MdiParent.Invoke(new FormNesting.WorkerCompletedCallback(this.HandleNestingCompleted), parameters);
                handled = (bool) parameters[2];
            }
            catch (ApplicationException applicationException1)
            {
                // Only an exception whose exact type is ApplicationException is shown to the user,
                // and the result then stays false. Derived exception types are rethrown.
                if (applicationException1.GetType() != typeof(ApplicationException))
                {
                    throw;
                }
                ArtMessageBox.MessageBoxEx.Show(applicationException1.Message, "Error in Nesting", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            return result;
        }
    }
}
