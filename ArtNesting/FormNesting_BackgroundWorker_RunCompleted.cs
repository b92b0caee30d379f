/*
 * Finishes one background nesting pass and decides what happens next. It applies each placed
 * part's move, rotation and sheet number to its entity and removes that entity from the pending
 * `entitiesByMaterial` buckets. It then either stops, moves to another worksheet, adds a sheet, or
 * swaps the current sheet's material, and restarts nesting. Silent runs skip all dialogs and undo
 * grouping and return true to ask the caller to restart. Non-silent runs call `RunNesting`
 * themselves. When nesting ends without continuing, the parts of the last result go back to sheet
 * `nestCount` in a row above the sheet, and empty added sheets are deleted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CaldaRen;
using ArtControlLibrary;
using ArtDataSet;
using ArtDisplay;
using System.Linq;
using CydeDor;
using ArtMessageBox;
using SettingsData;
using ToolShop;

namespace ArtNesting
{
    public partial class FormNesting : Form
    {
        /// <summary>
        /// Returns true only for a silent run that should continue; every other path returns false.
        /// `sameMaterial` is set from the last-material fields just before a restart and forced to
        /// false on every path that returns false. The fields `entitiesByMaterial`, `cancelled`,
        /// `lastMaterialName`, `lastMaterialThickness`, `addedSheets`, `pendingEntityIds` and
        /// `nestCount` carry state between passes and are updated here.
        /// </summary>
        private bool HandleNestingCompleted(object sender, ref RunWorkerCompletedEventArgs e, ref bool sameMaterial)
        {
            bool wasCancelled = e.Cancelled;
            NestingResult result = null;
            // Reading Result on a cancelled or failed BackgroundWorker run throws, so it is only
            // read when the run was not cancelled and carries no error.
            if (!wasCancelled && e.Error == null)
            {
                result = e.Result as NestingResult;
                if (result != null)
                {
                    // Adds this pass's completed shapes to a running total kept on `NestingRun`,
                    // across passes.
                    NestingRun.CompletedShapeCount += result.GetCompletedShapeCount();
                }
            }
            // Silent mode needs a result, so a cancelled or failed run is always handled as
            // non-silent.
            bool silent = result != null ? result.IsSilent() : false;
            if (e.Error != null)
            {
                if (silent)
                {
                    throw e.Error;
                }
                // After the error form, processing goes on with a null result. Unless the run was
                // also cancelled, the null `placedParts` check below then restores the UI and
                // returns false.
                Globals.ShowErrorFormWithException(StringTable.Get(-939649216), StringTable.Get(-939649175), e.Error);
            }
            if (silent)
            {
                // For silent runs, `e.Cancelled` is replaced by the worker's pending-cancel flag.
                // A cancel requested after `DoWork` already produced a result is still honoured.
                wasCancelled = ((BackgroundWorker)sender).CancellationPending;
            }
            if (wasCancelled)
            {
                if (silent)
                {
                    // In a silent run the cancel is passed on to the keyed progress reporter, if
                    // one exists, instead of showing a message.
                    IProgressReporter progress = ProgressReporter.GetProgressByKey(StringTable.Get(-939649155), false);
                    if (progress != null)
                    {
                        progress.Cancel();
                    }
                }
                else
                {
                    // Restores the interface after a cancel: toolbar state, smooth camera, the
                    // global UI-disabled flag, the parent form's enabled state and the select
                    // tool. The same sequence appears on each exit below.
                    ResetToolbarState(true);
                    MessageBoxEx.Show(Globals.MdiParent, StringTable.Get(-939649165), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    displayForm.Art3D.m_CurrentView.PauseSmoothCamera = false;
                    Globals.IsUIDisabled = false;
                    SetEnabledMethod.Invoke(Globals.MdiParent, new object[1] { true });
                    Globals.ActivateSelect.Invoke(MdiParent, null);
                }
                sameMaterial = false;
                return false;
            }
            ICollection<NestedPart> placedParts = ((result != null) ? result.GetPlacedParts() : null);
            // Nothing can be applied without a result or without pending entities. An empty but
            // non-null `placedParts` does not stop here; it simply leaves the enumerator null.
            if (placedParts == null || entitiesByMaterial.Count == 0)
            {
                if (!silent)
                {
                    ResetToolbarState(true);
                    displayForm.Art3D.m_CurrentView.PauseSmoothCamera = false;
                    Globals.IsUIDisabled = false;
                    SetEnabledMethod.Invoke(Globals.MdiParent, new object[1] { true });
                    Globals.ActivateSelect.Invoke(MdiParent, null);
                }
                sameMaterial = false;
                return false;
            }
            if (!silent)
            {
                NestStartedMethod.Invoke(MdiParent, new object[1] { StringTable.Get(-939649129) });
                // Multiple-undo mode stays on while the parts below are transformed and is
                // switched off after the loop. Silent runs skip both calls.
                dataBase.EnableMutipleUndo();
            }
            List<int> placedIds = new List<int>();
            IEnumerator<NestedPart> enumerator = null;
            if (placedParts != null && placedParts.Count > 0)
            {
                enumerator = placedParts.GetEnumerator();
            }
            bool anyPlaced = false;
            // The sheet number is read once, so every part of this pass goes to the same sheet
            // even if `Globals.WorkSheet` changes later in the method.
            int workSheet = Globals.WorkSheet;
            while (enumerator != null && enumerator.MoveNext())
            {
                NestedPart part = enumerator.Current;
                // In multi-sheet nesting, parts flagged `Overflow` are skipped. They stay in
                // `entitiesByMaterial` and remain pending for a later sheet. Without multi-sheet
                // nesting, every part is applied.
                if (!part.Overflow || !GetStrategyMap().CurrentStrategy.MultiSheetNesting)
                {
                    // `anyPlaced` and the id are recorded before the entity lookup, so a part
                    // whose entity is missing still counts as placed.
                    anyPlaced = true;
                    placedIds.Add(part.EntityId);
                    dataBase.UnSelectAll();
                    Entity entity = dataBase[part.EntityId];
                    if (entity == null)
                    {
                        continue;
                    }
                    dataBase.SelectItem(entity);
                    dataBase.Move(entity, part.MoveX, part.MoveY, 0.0);
                    // The angle arrives in degrees and is converted to radians, e.g. 90 becomes
                    // π/2 ≈ 1.5708, about the point (`RotateX`, `RotateY`).
                    dataBase.Rotate(entity, part.RotateX, part.RotateY, part.Angle / 180.0 * Math.PI);
                    dataBase.SetSheetNumber(entity, workSheet);
                    string materialName = entity.PropertyGetValIfExist(StringTable.Get(-939650952), false) as string;
                    // An entity with an empty material property is matched against the current
                    // sheet's material name.
                    if (materialName == string.Empty)
                    {
                        materialName = Globals.GetWorkSheetMaterial(workSheet).Name;
                    }
                    // Removal search order: first the entity's material bucket, then the unnamed
                    // ("") bucket if the material is not a key. Within either, the steps are the
                    // entity's own thickness, then thickness 0.0, then any thickness. A full scan
                    // of all buckets follows if still not found. Each removal prunes emptied lists
                    // and emptied material dictionaries, so `entitiesByMaterial.Count` counts only
                    // materials that still have pending entities.
                    bool found = false;
                    if (entitiesByMaterial.ContainsKey(materialName))
                    {
                        // `TryParse` returns false for a missing (null) thickness property as well
                        // as for unparsable text, so both fall back to the sheet's thickness.
                        if (!double.TryParse(entity.PropertyGetValIfExist(StringTable.Get(-939650933), false) as string, out double thickness))
                        {
                            thickness = Globals.GetWorkSheetMaterial(workSheet).Thickness;
                        }
                        if (entitiesByMaterial[materialName].ContainsKey(thickness) && entitiesByMaterial[materialName][thickness].Contains(entity))
                        {
                            found = true;
                            entitiesByMaterial[materialName][thickness].Remove(entity);
                            if (entitiesByMaterial[materialName][thickness].Count == 0)
                            {
                                entitiesByMaterial[materialName].Remove(thickness);
                                if (entitiesByMaterial[materialName].Count == 0)
                                {
                                    entitiesByMaterial.Remove(materialName);
                                }
                            }
                        }
                        else if (entitiesByMaterial[materialName].ContainsKey(0.0) && entitiesByMaterial[materialName][0.0].Contains(entity))
                        {
                            found = true;
                            entitiesByMaterial[materialName][0.0].Remove(entity);
                            if (entitiesByMaterial[materialName][0.0].Count == 0)
                            {
                                entitiesByMaterial[materialName].Remove(0.0);
                                if (entitiesByMaterial[materialName].Count == 0)
                                {
                                    entitiesByMaterial.Remove(materialName);
                                }
                            }
                        }
                        else
                        {
                            found = false;
                            // The loop stops right after the first match. The dictionary being
                            // enumerated is never enumerated further once an entry has been
                            // removed from it.
                            foreach (double key in entitiesByMaterial[materialName].Keys)
                            {
                                double thicknessKey = key;
                                if (entitiesByMaterial[materialName][thicknessKey].Contains(entity))
                                {
                                    found = true;
                                    entitiesByMaterial[materialName][thicknessKey].Remove(entity);
                                    if (entitiesByMaterial[materialName][thicknessKey].Count != 0)
                                    {
                                        break;
                                    }
                                    entitiesByMaterial[materialName].Remove(thicknessKey);
                                    if (entitiesByMaterial[materialName].Count != 0)
                                    {
                                        break;
                                    }
                                    entitiesByMaterial.Remove(materialName);
                                    break;
                                }
                            }
                        }
                    }
                    else if (entitiesByMaterial.ContainsKey(string.Empty))
                    {
                        if (!double.TryParse(entity.PropertyGetValIfExist(StringTable.Get(-939650933), false) as string, out double defaultThickness))
                        {
                            defaultThickness = Globals.GetWorkSheetMaterial(workSheet).Thickness;
                        }
                        if (entitiesByMaterial[string.Empty].ContainsKey(defaultThickness) && entitiesByMaterial[string.Empty][defaultThickness].Contains(entity))
                        {
                            found = true;
                            entitiesByMaterial[string.Empty][defaultThickness].Remove(entity);
                            if (entitiesByMaterial[string.Empty][defaultThickness].Count == 0)
                            {
                                entitiesByMaterial[string.Empty].Remove(defaultThickness);
                                if (entitiesByMaterial[string.Empty].Count == 0)
                                {
                                    entitiesByMaterial.Remove(string.Empty);
                                }
                            }
                        }
                        else if (entitiesByMaterial[string.Empty].ContainsKey(0.0) && entitiesByMaterial[string.Empty][0.0].Contains(entity))
                        {
                            // Here `found` takes the return value of `Remove`, which is true
                            // because `Contains` was just checked.
                            found = entitiesByMaterial[string.Empty][0.0].Remove(entity);
                            if (entitiesByMaterial[string.Empty][0.0].Count == 0)
                            {
                                entitiesByMaterial[string.Empty].Remove(0.0);
                                if (entitiesByMaterial[string.Empty].Count == 0)
                                {
                                    entitiesByMaterial.Remove(string.Empty);
                                }
                            }
                        }
                        else
                        {
                            found = false;
                            foreach (double key in entitiesByMaterial[string.Empty].Keys)
                            {
                                double thicknessKey = key;
                                if (entitiesByMaterial[string.Empty][thicknessKey].Contains(entity))
                                {
                                    found = true;
                                    entitiesByMaterial[string.Empty][thicknessKey].Remove(entity);
                                    if (entitiesByMaterial[string.Empty][thicknessKey].Count != 0)
                                    {
                                        break;
                                    }
                                    entitiesByMaterial[string.Empty].Remove(thicknessKey);
                                    if (entitiesByMaterial[string.Empty].Count != 0)
                                    {
                                        break;
                                    }
                                    entitiesByMaterial.Remove(string.Empty);
                                    break;
                                }
                            }
                        }
                    }
                    if (found)
                    {
                        continue;
                    }
                    // Last resort: every material and thickness bucket is scanned. Both loops
                    // break immediately after a removal, because the removal may change the
                    // collections being enumerated.
                    foreach (KeyValuePair<string, Dictionary<double, List<Entity>>> materialEntry in entitiesByMaterial)
                    {
                        foreach (KeyValuePair<double, List<Entity>> thicknessEntry in materialEntry.Value)
                        {
                            if (thicknessEntry.Value.Contains(entity))
                            {
                                found = true;
                                thicknessEntry.Value.Remove(entity);
                                if (thicknessEntry.Value.Count == 0)
                                {
                                    materialEntry.Value.Remove(thicknessEntry.Key);
                                    if (materialEntry.Value.Count == 0)
                                    {
                                        entitiesByMaterial.Remove(materialEntry.Key);
                                    }
                                }
                                break;
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }
                }
            }
            if (placedIds.Count > 0)
            {
                // `result` is non-null here, because `placedIds` is only filled while enumerating
                // parts taken from a non-null result.
                SelectSheetItems(placedIds, result.GetStrategy().LeadinResetDirection);
            }
            if (!silent)
            {
                dataBase.DisableMutipleUndo();
            }
            RemoveMaterialEntries(workSheet);
            if (anyPlaced)
            {
                // `ApplyToolAction` gets all entities still pending, flattened across every
                // material and thickness. It runs only when this pass placed something.
                ApplyToolAction(result, workSheet, from byThickness in entitiesByMaterial.Values
                                                   from entities in byThickness.Values
                                                   from remaining in entities
                                                   select remaining);
            }
            UpdateRailCutEnabled(this, new EventArgs());
            dataBase.UnSelectAll();
            if (!anyPlaced)
            {
                // Nothing was placed even though entities of this sheet's material, or of no
                // material, are still pending. Unless sheets are added automatically in
                // multi-sheet mode, the user sees the sheet's material name, thickness and width ×
                // height.
                if (entitiesByMaterial.ContainsKey(string.Empty) || entitiesByMaterial.ContainsKey(Globals.GetWorkSheetMaterial(workSheet).Name))
                {
                    if (!GetStrategyMap().CurrentStrategy.MultiSheetNesting || !GetStrategyMap().CurrentStrategy.AutoAddSheets)
                    {
                        Material workSheetMaterial = Globals.GetWorkSheetMaterial(workSheet);
                        MessageBoxEx.Show(Globals.MdiParent, StringTable.Get(-939649096) + Environment.NewLine + Environment.NewLine + StringTable.Get(-939649025) + workSheetMaterial.Name + Environment.NewLine + StringTable.Get(-939653108) + Units.GetString(workSheetMaterial.Thickness) + Units.UnitPostfix + Environment.NewLine + StringTable.Get(-939653094) + Units.GetString(workSheetMaterial.Width) + StringTable.Get(-939653073) + Units.GetString(workSheetMaterial.Height) + Units.UnitPostfix + Environment.NewLine + Environment.NewLine + StringTable.Get(-939653083), StringTable.Get(-939650917), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            // Nesting stops here when the strategy is single-sheet or nothing is pending. The
            // placed parts are reselected and the UI restored. The status call before the UI
            // restore runs in silent mode too.
            if (!GetStrategyMap().CurrentStrategy.MultiSheetNesting || entitiesByMaterial.Count <= 0)
            {
                foreach (int id in placedIds)
                {
                    dataBase.SelectItem(id);
                }
                NestStartedMethod.Invoke(MdiParent, new object[1] { StringTable.Get(-939653029) });
                if (!silent)
                {
                    ResetToolbarState(true);
                    NestStartedMethod.Invoke(MdiParent, new object[1] { StringTable.Get(-939652998) });
                    displayForm.Art3D.m_CurrentView.FreezeCamera = false;
                    NestStartedMethod.Invoke(MdiParent, new object[1] { StringTable.Get(-939652422) });
                    displayForm.Cursor = Cursors.Default;
                    displayForm.Art3D.m_CurrentView.PauseSmoothCamera = false;
                    Globals.IsUIDisabled = false;
                    SetEnabledMethod.Invoke(Globals.MdiParent, new object[1] { true });
                    Globals.ActivateSelect.Invoke(MdiParent, null);
                }
                sameMaterial = false;
                return false;
            }
            if (!silent)
            {
                NestStartedMethod.Invoke(MdiParent, new object[1] { StringTable.Get(-939653029) });
                NestStartedMethod.Invoke(MdiParent, new object[1] { StringTable.Get(-939652998) });
                NestStartedMethod.Invoke(MdiParent, new object[1] { StringTable.Get(-939652964) });
                displayForm.Art3D.m_CurrentView.FreezeCamera = false;
            }
            // A different next sheet means an existing worksheet is used for the next pass. If it
            // equals the current one, no further sheet exists and the loop below picks or creates
            // one.
            int nextWorkSheet = Globals.GetNextWorkSheet(workSheet);
            bool continueNesting = true;
            if (nextWorkSheet != Globals.WorkSheet)
            {
                Globals.WorkSheet = nextWorkSheet;
            }
            else
            {
                bool sheetChosen = false;
                // `continueNesting` is set without asking when something was placed or sheets are
                // added automatically. Otherwise the user answers Yes/No. Choosing a material in
                // the dialog and pressing Cancel leaves `sheetChosen` false, so the question
                // repeats until the user picks a material or answers No.
                while (!sheetChosen)
                {
                    if (anyPlaced)
                    {
                        continueNesting = true;
                    }
                    else if (GetStrategyMap().CurrentStrategy.AutoAddSheets)
                    {
                        continueNesting = true;
                    }
                    else
                    {
                        string message = StringTable.Get(-939652938);
                        // The list of pending materials is added only when no earlier warning set
                        // `cancelled` and something besides the unnamed bucket remains.
                        if (!cancelled && (entitiesByMaterial.Count > 1 || !entitiesByMaterial.ContainsKey(string.Empty)))
                        {
                            message = message + Environment.NewLine + Environment.NewLine;
                            message = message + StringTable.Get(-939652880) + Environment.NewLine;
                            bool hasUnnamedMaterial = false;
                            List<string> materialNames = new List<string>();
                            foreach (string key in entitiesByMaterial.Keys)
                            {
                                if (key == string.Empty)
                                {
                                    hasUnnamedMaterial = true;
                                }
                                else
                                {
                                    materialNames.Add(key);
                                }
                            }
                            materialNames.Sort();
                            foreach (string name in materialNames)
                            {
                                message = message + name + StringTable.Get(-939649321);
                                // Thicknesses are listed in ascending order, e.g. keys {3, 1.5}
                                // give "1.5<unit><separator>3<unit>". Indexing the first element
                                // assumes the material still has at least one thickness key.
                                List<double> thicknesses = new List<double>(entitiesByMaterial[name].Keys);
                                thicknesses.Sort();
                                message += Units.GetString(thicknesses[0]);
                                for (int i = 1; i < thicknesses.Count; i++)
                                {
                                    message = message + Units.UnitPostfix + StringTable.Get(-939648007) + Units.GetString(thicknesses[i]);
                                }
                                message = message + Units.UnitPostfix + Environment.NewLine;
                            }
                            // The unnamed bucket gets one of two closing lines, depending on
                            // whether any named materials were listed before it.
                            if (hasUnnamedMaterial)
                            {
                                if (materialNames.Count == 0)
                                {
                                    message += StringTable.Get(-939652832);
                                }
                                else
                                {
                                    message += StringTable.Get(-939652785);
                                }
                                message += Environment.NewLine;
                            }
                        }
                        continueNesting = MessageBoxEx.Show(Globals.MdiParent, message, StringTable.Get(-939652783), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                    }
                    if (continueNesting)
                    {
                        if (anyPlaced)
                        {
                            if (GetStrategyMap().CurrentStrategy.AutoAddSheets)
                            {
                                // When parts were placed and sheets are added automatically, a new
                                // sheet with the next library material is created. If no further
                                // library row is found, nesting stops.
                                IProgressReporter sheetProgress = ProgressReporter.GetProgressByKey(StringTable.Get(-939650917), false);
                                if (sheetProgress != null)
                                {
                                    sheetProgress.SetDescription(StringTable.Get(-939649881));
                                }
                                Material currentMaterial = Globals.GetWorkSheetMaterial(workSheet);
                                SettingsData.ToolShopDataSet.MaterialLibraryRow nextMaterialRow = Globals.FindNextMaterialLibraryRow(currentMaterial, pendingEntityIds);
                                if (nextMaterialRow != null)
                                {
                                    // The new sheet number is one above the highest existing one,
                                    // e.g. sheets {1, 2, 5} give 6. With no sheets it is 1.
                                    int newSheet = 1;
                                    foreach (int existingSheet in Globals.GetWorkSheets())
                                    {
                                        if (existingSheet >= newSheet)
                                        {
                                            newSheet = existingSheet + 1;
                                        }
                                    }
                                    Globals.AddWorkSheet(newSheet, new Material(nextMaterialRow));
                                    // Every sheet created here goes into `addedSheets`, so it can
                                    // be deleted later if it ends up empty.
                                    addedSheets.Add(newSheet);
                                    Globals.WorkSheet = newSheet;
                                    sheetChosen = true;
                                    continue;
                                }
                                sheetChosen = true;
                                continueNesting = false;
                                continue;
                            }
                            // Without automatic sheets, a default worksheet is added. The value
                            // recorded is whatever `Globals.WorkSheet` is after the call.
                            Globals.AddWorkSheet();
                            addedSheets.Add(Globals.WorkSheet);
                            sheetChosen = true;
                            continue;
                        }
                        if (GetStrategyMap().CurrentStrategy.AutoAddSheets)
                        {
                            Material usedMaterial = Globals.GetWorkSheetMaterial(workSheet);
                            // When nothing fit, the current material's `Id` is added to
                            // `pendingEntityIds` before the lookup. The current sheet's material
                            // is then replaced in place rather than adding a sheet.
                            pendingEntityIds.Add(usedMaterial.Id);
                            SettingsData.ToolShopDataSet.MaterialLibraryRow replacementRow = Globals.FindNextMaterialLibraryRow(usedMaterial, pendingEntityIds);
                            if (replacementRow != null)
                            {
                                IProgressReporter materialProgress = ProgressReporter.GetProgressByKey(StringTable.Get(-939650917), false);
                                if (materialProgress != null)
                                {
                                    materialProgress.SetDescription(StringTable.Get(-939652744) + replacementRow.MaterialName + StringTable.Get(-939648007) + Units.GetString(replacementRow.MaterialThickness) + Units.UnitPostfix + StringTable.Get(-939648007) + Units.GetString(replacementRow.MaterialWidth) + StringTable.Get(-939652709) + Units.GetString(replacementRow.MaterialHeight) + Units.UnitPostfix);
                                }
                                Globals.SetWorkSheetMaterial(new Material(replacementRow));
                                sheetChosen = true;
                                continue;
                            }
                            sheetChosen = true;
                            continueNesting = false;
                            continue;
                        }
                        using (FormSelectMaterial formSelectMaterial = new FormSelectMaterial(true))
                        {
                            // The loop repeats only when the dialog is not confirmed with OK.
                            sheetChosen = formSelectMaterial.ShowDialog() == DialogResult.OK;
                        }
                        continue;
                    }
                    sheetChosen = true;
                }
            }
            // Entities for the next pass are those filed under the sheet's material at its exact
            // thickness, plus the unnamed material's 0.0 bucket.
            List<Entity> sheetEntities = new List<Entity>();
            string sheetMaterialName = Globals.GetWorkSheetMaterial().Name;
            double sheetThickness = Globals.WorkSheetThickness;
            if (entitiesByMaterial.ContainsKey(sheetMaterialName) && entitiesByMaterial[sheetMaterialName].ContainsKey(sheetThickness))
            {
                sheetEntities.AddRange(entitiesByMaterial[sheetMaterialName][sheetThickness]);
            }
            if (entitiesByMaterial.ContainsKey(string.Empty) && entitiesByMaterial[string.Empty].ContainsKey(0.0))
            {
                sheetEntities.AddRange(entitiesByMaterial[string.Empty][0.0]);
            }
            // If no pending entity matches the sheet, a warning is shown once while `cancelled` is
            // false. OK (or no dialog because `cancelled` is already true) assigns every pending
            // entity to the sheet; Cancel stops nesting.
            if (sheetEntities.Count == 0)
            {
                DialogResult dialogResult = DialogResult.OK;
                if (GetStrategyMap().CurrentStrategy.AutoAddSheets)
                {
                    if (!cancelled)
                    {
                        cancelled = true;
                        // lastMaterialName and lastMaterialThickness still hold the previous pass's sheet
                        // material and thickness here, because they are only updated at 511.
                        dialogResult = MessageBoxEx.Show(Globals.MdiParent, StringTable.Get(-939652717) + Environment.NewLine + Environment.NewLine + StringTable.Get(-939649025) + lastMaterialName + Environment.NewLine + StringTable.Get(-939653108) + Units.GetString(lastMaterialThickness) + Units.UnitPostfix + Environment.NewLine + Environment.NewLine + StringTable.Get(-939652642), StringTable.Get(-939650917), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                    }
                }
                else if (!cancelled)
                {
                    cancelled = true;
                    dialogResult = MessageBoxEx.Show(Globals.MdiParent, StringTable.Get(-939652578) + Environment.NewLine + Environment.NewLine + StringTable.Get(-939649025) + sheetMaterialName + Environment.NewLine + StringTable.Get(-939653108) + Units.GetString(sheetThickness) + Units.UnitPostfix + Environment.NewLine + Environment.NewLine + StringTable.Get(-939652518), StringTable.Get(-939650917), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                }
                if (dialogResult == DialogResult.OK)
                {
                    foreach (KeyValuePair<string, Dictionary<double, List<Entity>>> materialEntry in entitiesByMaterial)
                    {
                        foreach (List<Entity> entities in materialEntry.Value.Values)
                        {
                            sheetEntities.AddRange(entities);
                        }
                    }
                }
                else
                {
                    continueNesting = false;
                }
            }
            if (!silent)
            {
                dataBase.EnableMutipleUndo();
            }
            // Each chosen entity is selected and given the new sheet number, inside an undo group
            // for non-silent runs.
            foreach (Entity sheetEntity in sheetEntities)
            {
                dataBase.SelectItem(sheetEntity);
                dataBase.SetSheetNumber(sheetEntity, Globals.WorkSheet);
            }
            if (!silent)
            {
                dataBase.DisableMutipleUndo();
            }
            // `sameMaterial` is true when this sheet has the same material name and thickness as
            // the previous pass. The values are then stored for the next comparison.
            sameMaterial = lastMaterialName == sheetMaterialName && lastMaterialThickness == sheetThickness;
            lastMaterialName = sheetMaterialName;
            lastMaterialThickness = sheetThickness;
            if (!silent)
            {
                NestStartedMethod.Invoke(MdiParent, new object[1] { StringTable.Get(-939652449) });
                NestStartedMethod.Invoke(MdiParent, new object[1] { StringTable.Get(-939652422) });
                if (continueNesting)
                {
                    // The next pass starts with the previous result. With `continueNesting` true,
                    // the restore block below is skipped and false is returned.
                    RunNesting(false, result, sameMaterial);
                }
                else
                {
                    ResetToolbarState(true);
                    displayForm.Art3D.m_CurrentView.PauseSmoothCamera = false;
                    Globals.IsUIDisabled = false;
                    SetEnabledMethod.Invoke(Globals.MdiParent, new object[1] { true });
                    Globals.ActivateSelect.Invoke(MdiParent, null);
                }
            }
            else if (continueNesting)
            {
                // A silent run leaves the restart to its caller.
                return true;
            }
            // Reached when nesting ends, silent or not. The undo manager is found through
            // `Parent.Parent`, and the finally block switches its multiple-undo mode off even if a
            // step throws.
            if (!continueNesting)
            {
                ((IToolShop)Parent.Parent).GetUndoManager().EnableMutipleUndo();
                try
                {
                    List<Entity> restoredEntities = new List<Entity>();
                    // Every part of the last result, overflow parts included, goes back to sheet
                    // `nestCount`.
                    foreach (NestedPart placedPart in placedParts)
                    {
                        Entity restoredEntity = dataBase[placedPart.EntityId];
                        restoredEntities.Add(restoredEntity);
                        dataBase.SetSheetNumber(restoredEntity, nestCount);
                    }
                    // Added sheets are checked from the highest number down. Each one with no
                    // entities is deleted.
                    addedSheets.Sort();
                    for (int index = addedSheets.Count - 1; index >= 0; index--)
                    {
                        IEnumerator<Entity> sheetContents = dataBase.EntitiesOnSheetNumber(addedSheets[index]).GetEnumerator();
                        if (sheetContents == null || !sheetContents.MoveNext())
                        {
                            Globals.WorksheetManager.DeleteWorkSheet(addedSheets[index]);
                        }
                    }
                    if (!silent)
                    {
                        Execute(StringTable.Get(-939652411));
                    }
                    Globals.WorkSheet = nestCount;
                    double workSheetHeight = Globals.WorkSheetHeight;
                    List<Group> movedGroups = new List<Group>();
                    double offsetX = 0.0;
                    // Entities and groups are laid out left to right, each after a gap, with the
                    // bottom of their bounds at the sheet height. Example: gap 5, widths 20 and 30
                    // give x ranges 5–25 and 30–60.
                    double gap = result.GetStrategy().Gap;
                    foreach (Entity restoredEntity in restoredEntities)
                    {
                        Group containingGroup = dataBase.GetContainingGroup(restoredEntity);
                        if (containingGroup == null)
                        {
                            offsetX += gap;
                            Bounds bounds = restoredEntity.Bounds;
                            dataBase.Move(restoredEntity, offsetX - bounds.XMin, workSheetHeight - bounds.YMin, 0.0);
                            offsetX += bounds.Width;
                        }
                        else if (!movedGroups.Contains(containingGroup))
                        {
                            movedGroups.Add(containingGroup);
                            offsetX += gap;
                            Bounds groupBounds = containingGroup.Bounds;
                            foreach (Entity member in containingGroup)
                            {
                                dataBase.Move(member, offsetX - groupBounds.XMin, workSheetHeight - groupBounds.YMin, 0.0);
                            }
                            offsetX += groupBounds.Width;
                        }
                    }
                    foreach (Entity restoredEntity in restoredEntities)
                    {
                        dataBase.SelectItem(restoredEntity);
                    }
                    NestStartedMethod.Invoke(MdiParent, new object[1] { StringTable.Get(-939653029) });
                    if (!silent)
                    {
                        ResetToolbarState(true);
                        displayForm.Art3D.m_CurrentView.FreezeCamera = false;
                        displayForm.Cursor = Cursors.Default;
                        displayForm.Art3D.m_CurrentView.PauseSmoothCamera = false;
                        displayForm.Art3D.UpdateDisplayTraditional();
                        NestStartedMethod.Invoke(MdiParent, new object[1] { StringTable.Get(-939652382) });
                        NestStartedMethod.Invoke(MdiParent, new object[1] { StringTable.Get(-939653029) });
                        Globals.IsUIDisabled = false;
                        SetEnabledMethod.Invoke(Globals.MdiParent, new object[1] { true });
                        Globals.ActivateSelect.Invoke(MdiParent, null);
                    }
                }
                finally
                {
                    ((IToolShop)Parent.Parent).GetUndoManager().DisableMutipleUndo();
                }
            }
            // No restart is requested.
            sameMaterial = false;
            return false;
        }
    }
}
