using System;
using System.Collections.Generic;
using System.Linq;
using CaldaRen;
using CydeDor;
using ArtCollections;
using System.Windows.Forms;

namespace ArtDataSet
{
    /// <summary>
    /// Represents a picking and cutting database, it is always associated with a given job.
    /// </summary>
    public partial class ArtTSDataBase : IEnumerable<Entity>, IDisposable
    {
        /// <summary>
        /// Finds the nearest to segments within the maxDistance given, returns null if none are found
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="maxDistance"></param>
        /// <returns></returns>
        public object[] FindNearestTwo(double x, double y, double maxDistance, int sheetNumber, Dictionary<object, IList<DSegment2D>> allSegments)
        {
            // bestEntity and bestDist hold the runner-up, while bestEntity2 and bestDist2 hold the
            // nearest. The returned array puts the nearest first.
            object bestEntity = null;
            double? bestDist = null;

            object bestEntity2 = null;
            double? bestDist2 = null;

            foreach (var entity in allSegments.Keys)
            {
                var segmentSet = allSegments[entity];
                var dist = MinimumDistanceFromSegments(segmentSet, x, y);
                if (dist != null && dist.Value < maxDistance)
                {
                    // A closer hit demotes the current nearest to runner-up. With maxDistance 5
                    // and distances 3, 1, 2 in turn, the result is the entity at 1, then the one
                    // at 2. A tie with the nearest can only replace the runner-up.
                    if (bestDist2 == null || dist < bestDist2)
                    {
                        bestEntity = bestEntity2;
                        bestDist = bestDist2;
                        bestEntity2 = entity;
                        bestDist2 = dist;
                    }
                    else
                    {
                        if (bestDist == null || dist < bestDist)
                        {
                            bestEntity = entity;
                            bestDist = dist;
                        }
                    }
                }
            }

            // A slot is null when fewer entities than that lie strictly within maxDistance; the
            // array itself is never null.
            return new object[] {bestEntity2, bestEntity};
        }

        public Entity FindNearestTo(double x, double y, double maxDistance, int sheetNumber)
        {
            return FindNearestTo(x, y, maxDistance, EntitiesOnSheetNumber(sheetNumber));
        }

        public Entity FindNearestTo(double x, double y, double maxDistance, IEnumerable<Entity> entities)
        {
            Entity bestEntity = null;
            double? bestDist = null;
            foreach (var entity in entities)
            {
                // Entities with no measurable distance are skipped. Only hits strictly under
                // maxDistance count, and on equal distances the first one found is kept.
                var dist = MinimumDistanceFromSegments(entity, x, y);
                if (dist == null)
                    continue;
                if (dist.Value < maxDistance)
                {
                    if (bestDist == null || dist < bestDist)
                    {
                        bestEntity = entity;
                        bestDist = dist;
                    }
                }
            }
            return bestEntity;
        }

        /// <summary>
        /// Selects the nearest <see cref="Entity"/> of type <see cref="EntityType.OutsideShape"/> to the point specified by (x, y).
        /// You can also modify the current selection or simply add this item to the selection if you want.
        /// </summary>
        /// <param name="x">The X coordinate of a point near an item you want to select. It should be in units of inches</param>
        /// <param name="y">The Y coordinate of a point near an item you want to select. It should be in units of inches</param>
        /// <param name="modifySelection">If true, then the items current "Selected" property will simply be inverted (so un-selecting the entity if it is currently selected)</param>
        /// <param name="maxDistance">The maximum distance away from the given (x, y). This is given so
        /// clients can limit the scope of selected entities. Generally this can be set based on the
        /// magnification of the image when the point was picked.</param>
        /// <param name="sheetNumber">The sheet on which to perform the operation. This is usually the Current worksheet.</param>
        public Entity SelectNearestTo(double x, double y, bool modifySelection, double maxDistance, int sheetNumber)
        {
            Entity bestEntity = null;
            double? bestDist = null;
            foreach (var entity in EntitiesOnSheetNumber(sheetNumber))
            {
                if (!IsEntityValidForOperation(entity, EntityOperationType.SelectFromPoint)) continue;
                var dist = MinimumDistanceFromSegments(entity, x, y);
                if (dist == null)
                    continue;
                if (dist.Value < maxDistance)
                {
                    if (bestDist == null || dist < bestDist)
                    {
                        bestEntity = entity;
                        bestDist = dist;
                    }
                }
            }

            // This fallback pass runs only when no top-level entity was in range, so bestDist is
            // still null here. A hit on a child shape selects its outside shape, but the distance
            // compared is the child's own.
            if (bestEntity == null)
            {
                foreach (var entity in ChildEntitiesOnSheetNumber(sheetNumber))
                {
                    if (IsEntityValidForOperation(entity, EntityOperationType.SelectFromPoint))
                    {
                        var dist = MinimumDistanceFromSegments(entity, x, y);
                        if (dist != null && dist < maxDistance)
                        {
                            if (bestDist == null || dist < bestDist)
                            {
                                bestEntity = entity.OutsideShape;
                                bestDist = dist;
                            }
                        }
                    }
                }
            }


            //Only do this after we've checked EVERY entity, so we know we're using the best one to select/unselect
            if (bestEntity == null)
                return null;
            // Toggling affects only the picked entity. Otherwise the whole selection is cleared
            // first, which logs its own SelectionChanged record before the one from SelectItem.
            if (modifySelection)
            {
                if (IsSelected(bestEntity))
                    UnSelectItem(bestEntity);
                else
                    SelectItem(bestEntity);
            }
            else
            {
                UnSelectAll();
                SelectItem(bestEntity);
            }
            return bestEntity;
        }

        public void SelectItem(int index)
        {
            // An index not in entities is ignored.
            if (entities.ContainsKey(index))
                SelectItem(entities[index]);
        }

        public void UnSelectItem(int index)
        {
            if (entities.ContainsKey(index))
                UnSelectItem(entities[index]);
        }

        public void SelectItem(Entity entity)
        {
            //If the entity is in a group, then we should select the group instead
            var groupInEntity = GetContainingGroup(entity);
            if (groupInEntity != null)
                SelectItem(groupInEntity);
            else
            {
                // An entity that is already selected is left alone and no change is logged.
                if (!selectedIndividualEntities.ContainsKey(entity.EntityID))
                {
                    selectedIndividualEntities.Add(entity.EntityID, entity);

                    ChangeRecord cr = new ChangeRecord();
                    cr.SetType(ChangeType.SelectionChanged);
                    cr.AddChange(entity);
                    LogChange(cr, false);
                }
            }
        }

        public void SelectItems(IEnumerable<Entity> entities)
        {
            foreach (Entity entity in entities)
            {
                SelectItem(entity);
            }
        }

        //No real need to deal with the ShapeInGroup option here, since you can't select a part of a group anyway
        public void SelectItem(Group group)
        {
            if (!selectedGroups.ContainsKey(group.ID))
            {
                selectedGroups.Add(group.ID, group);

                // The record for a group selection carries only the change type, with no entity
                // attached.
                ChangeRecord cr = new ChangeRecord();
                cr.SetType(ChangeType.SelectionChanged);
                LogChange(cr, false);
            }
        }

        public void UnSelectItem(Entity entity)
        {
            //If the entity is in a group, then we should un-select the group instead
            var groupInEntity = GetContainingGroup(entity);
            if (groupInEntity != null)
                UnSelectItem(groupInEntity);
            else
            {
                if (selectedIndividualEntities.ContainsKey(entity.EntityID))
                {
                    selectedIndividualEntities.Remove(entity.EntityID);

                    ChangeRecord cr = new ChangeRecord();
                    cr.SetType(ChangeType.SelectionChanged);
                    cr.AddChange(entity);
                    LogChange(cr, false);
                }
            }
        }

        public void UnSelectItems(IEnumerable<Entity> entities)
        {
            foreach (Entity entity in entities)
            {
                UnSelectItem(entity);
            }
        }

        public void UnSelectItem(Group group)
        {
            //remove the item from seleciton
            if (selectedGroups.ContainsKey(group.ID))
            {
                selectedGroups.Remove(group.ID);

                ChangeRecord cr = new ChangeRecord();
                cr.SetType(ChangeType.SelectionChanged);
                LogChange(cr, false);
            }
        }

        public void ToggleSelection(Entity entity)
        {
            if (IsSelected(entity))
                UnSelectItem(entity);
            else
                SelectItem(entity);
        }

        public void ToggleSelection(Group group)
        {
            if (IsSelected(group))
                UnSelectItem(group);
            else
                SelectItem(group);
        }

        public bool IsSelected(Entity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (selectedIndividualEntities.ContainsKey(entity.EntityID))
                return true;
            // A grouped entity counts as selected when its group is, even though the entity itself
            // is not in selectedIndividualEntities.
            var groupInEntity = GetContainingGroup(entity);
            if (groupInEntity == null)
                return false;
            return IsSelected(groupInEntity);
        }

        public bool IsSelected(Group group)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }
            return (selectedGroups.ContainsKey(group.ID));
        }

        public void SelectAllOnLayer(List<Entity> entityList, string layer)
        {
            foreach (Entity entity in EntitiesOnLayer(entityList, layer))
            {
                SelectItem(entity);
            }
        }

        /// <summary>
        /// Selects everything on the Current Worksheet. Nothing is selected on any other worksheet.
        /// </summary>
        /// <param name="includeRailcuts">If true then Railcuts will be selected, If false then they are not selected.</param>
        public void SelectAllOnSheet(int sheetNumber, bool includeRailcuts = false)
        {
            if (includeRailcuts)
            {
                foreach (Entity entity in EntitiesOnSheetNumber(sheetNumber))
                {
                    SelectItem(entity);
                }
            }
            else
            {
                foreach (Entity entity in EntitiesOnSheetNumber(sheetNumber))
                {
                    // Rail cuts are left out unless includeRailcuts is true.
                    if (!entity.IsRailCut)
                        SelectItem(entity);
                }
            }
        }

        public void SelectAllOnAllSheets()
        {
            foreach (Entity entity in Entities)
            {
                SelectItem(entity);
            }
        }

        /// <summary>
        /// This Overrides ALL other checking, so just checks if a sheet is valid for an operation
        /// </summary>
        /// <param name="opType"></param>
        /// <returns></returns>
        public bool IsSheetValidForOperation(EntityOperationType opType)
        {
            return IsSheetValidForOperation(SettingsData.Globals.WorkSheet, opType, false, string.Empty);
        }

        /// <summary>
        /// This Overrides ALL other checking, so just checks if a sheet is valid for an operation
        /// </summary>
        /// <param name="opType"></param>
        /// <param name="showMsg"></param>
        /// <param name="msgCaption"></param>
        /// <returns></returns>
        public bool IsSheetValidForOperation(EntityOperationType opType, bool showMsg, string msgCaption)
        {
            return IsSheetValidForOperation(SettingsData.Globals.WorkSheet, opType, showMsg, msgCaption);
        }

        /// <summary>
        /// This Overrides ALL other checking, so just checks if a sheet is valid for an operation
        /// </summary>
        /// <param name="workSheet"></param>
        /// <param name="opType"></param>
        /// <param name="showMsg"></param>
        /// <param name="msgCaption"></param>
        /// <returns></returns>
        public bool IsSheetValidForOperation(int workSheet, EntityOperationType opType, bool showMsg, string msgCaption)
        {
            Entity entity = null;
            bool valid = true;
            // Stops at the first failing entity, so at most one message box is shown. A sheet with
            // no entities counts as valid.
            foreach (Entity item in EntitiesOnSheetNumber(workSheet))
            {
                entity = item;
                if (!IsEntityValidForOperation(entity, opType, showMsg, msgCaption))
                {
                    valid = false;
                    break;
                }
            }
            return valid;
        }

        /// <summary>
        /// Checks if the current selection is valid for an opperation
        /// </summary>
        /// <param name="opType"></param>
        /// <returns></returns>
        public bool IsSelectionValidForOperation(EntityOperationType opType)
        {
            return IsSelectionValidForOperation(opType, false, string.Empty);
        }

        /// <summary>
        /// Checks if the current selection is valid for an opperation
        /// </summary>
        /// <param name="opType"></param>
        /// <param name="showMsg"></param>
        /// <param name="msgCaption"></param>
        /// <returns></returns>
        public bool IsSelectionValidForOperation(EntityOperationType opType, bool showMsg, string msgCaption)
        {
            return IsSelectionValidForOperation(opType, showMsg, msgCaption, Selection);
        }

        /// <summary>
        /// Checks if a specified set of items is valid for an operation
        /// </summary>
        /// <param name="opType"></param>
        /// <param name="showMsg"></param>
        /// <param name="msgCaption"></param>
        /// <returns></returns>
        public bool IsSelectionValidForOperation(EntityOperationType opType, bool showMsg, string msgCaption, IList<Entity> items)
        {
            Entity entity = null;
            bool valid = true;
            // Stops at the first failing item, so at most one message box is shown. An empty list
            // counts as valid.
            foreach (Entity item in items)
            {
                entity = item;
                if (!IsEntityValidForOperation(entity, opType, showMsg, msgCaption))
                {
                    valid = false;
                    break;
                }
            }
            return valid;
        }

        /// <summary>
        /// Checks if a specified set of items in a group is valid for an operation
        /// </summary>
        /// <param name="group"></param>
        /// <param name="opType"></param>
        /// <param name="showMsg"></param>
        /// <param name="msgCaption"></param>
        /// <returns></returns>
        public bool IsGroupValidForOperation(Group group, EntityOperationType opType, bool showMsg, string msgCaption)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }
            return IsSelectionValidForOperation(opType, showMsg, msgCaption, group.Entities);
        }

        /// <summary>
        /// Checks if the specified Entity is valid for the specified operation
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="opType"></param>
        /// <returns></returns>
        public bool IsEntityValidForOperation(Entity entity, EntityOperationType opType)
        {
            return IsEntityValidForOperation(entity, opType, false, string.Empty);
        }

        /// <summary>
        /// Checks if the specified Entity is valid for the specified operation
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="opType"></param>
        /// <param name="showMsg"></param>
        /// <param name="msgCaption"></param>
        /// <returns></returns>
        public bool IsEntityValidForOperation(Entity entity, EntityOperationType opType, bool showMsg, string msgCaption)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            bool valid = true;
            string item = string.Empty;
            switch (opType)
            {
                // Operation types not listed here pass this switch and depend only on the entity's
                // own check below.
                default:
                    break;
                case EntityOperationType.SelectFromPoint:
                    // Only the entity's own layer is tested, and a layer missing from LayerSet
                    // counts as visible. Children and group members are not checked for a point
                    // pick.
                    if (LayerSet.ContainsKey(entity.Layer) && !LayerSet[entity.Layer].Visible)
                    {
                        valid = false;
                        item = string.Format(CaldaRen.Properties.Resources.TSDKLayerNotVisible, entity.Layer);

                    }
                    break;
                case EntityOperationType.SelectWindow:
                    {
                        // Layer visibility is checked across children and fellow group members
                        // first, then rail cut status.
                        valid = CheckLayerVisibility(entity, ref item);
                        if (valid)
                            valid = CheckVisibility(entity, ref item);
                    }
                    break;
                case EntityOperationType.ModifyShapesWithHierarchy:
                    bool error = false;
                    // Fails for a child shape and for a top-level closed shape that still owns
                    // shells or open contours, so only shapes without hierarchy pass.
                    if (!entity.IsOutsideShape && entity.OutsideShape != null)
                    {
                        error = true;
                    }
                    else if (entity.IsOutsideShape && entity.OutsideShape == null)
                    {
                        var c = entity as ClosedShape;
                        if (c != null && (c.Shells.Count > 0 || c.OpenContours.Count > 0))
                        {
                            error = true;
                        }
                    }
                    if (error)
                    {
                        valid = false;
                        item = string.Format(CaldaRen.Properties.Resources.TSDKHierarchyNotBroken);
                    }
                    break;
                case EntityOperationType.MoveStartPointsAndLeadins:
                case EntityOperationType.CutOrder:
                case EntityOperationType.AutomaticCutOrderRows: //valid
                case EntityOperationType.AutomaticCutOrderColumns: //valid
                    valid = CheckLockStatus(entity, ref item);
                    break;
                //Visible + unlocked is valid
                case EntityOperationType.Move:
                case EntityOperationType.Rotate:
                case EntityOperationType.Copy:
                case EntityOperationType.CopyArray:
                case EntityOperationType.Negate:
                case EntityOperationType.ReverseOpenContours:
                case EntityOperationType.Group: //valid
                case EntityOperationType.Ungroup:
                case EntityOperationType.Delete:
                case EntityOperationType.AddToolpath: //valid
                case EntityOperationType.AddPrintHeadToolpath: //valid
                case EntityOperationType.DeleteToolpath: //valid
                case EntityOperationType.EditToolpath: //valid
                case EntityOperationType.Fills:
                case EntityOperationType.LinkCutting: //valid
                case EntityOperationType.Bridges:
                case EntityOperationType.MoveToSheet:
                case EntityOperationType.ManualNest:
                case EntityOperationType.CleanUp:
                case EntityOperationType.Hierarchy:
                case EntityOperationType.RemoveHierarchy:
                    {
                        // For these operations CheckVisibility rejects only rail cuts. Layer
                        // visibility is not tested here, only layer locks.
                        valid = CheckVisibility(entity, ref item);
                        if (valid)
                            valid = CheckLockStatus(entity, ref item);
                    }
                    break;
            }
            // The entity's own check runs only when the checks above passed. When it alone fails,
            // item stays empty and the message holds just the right-click text.
            if (valid)
                valid &= entity.IsValidForOperation(opType, showMsg, msgCaption);
            if (!valid)
            {
                if (showMsg)
                {
                    // The message box appears only on failure, and only when showMsg is true.
                    ArtMessageBox.MessageBoxEx.Show(item + CaldaRen.Properties.Resources.TSDKRightClickItem, msgCaption, MessageBoxButtons.OK);
                }
            }
            return valid;
        }

        /// <summary>
        /// Rejects rail cuts only; layer visibility is tested by CheckLayerVisibility.
        /// </summary>
        private bool CheckVisibility(Entity e, ref string m)
        {
            if (e.IsRailCut)
            {
                m = CaldaRen.Properties.Resources.TSDKRailCut;
                return false;
            }
            return true;
        }

        public bool HasRailCutOnSheetNumber(int sheetNumber)
        {
            foreach (Entity item in EntitiesOnSheetNumber(sheetNumber))
            {
                if (item.IsRailCut)
                {
                    return true;
                }
            }
            return false;
        }

        private bool CheckLayerVisibility(Entity e, ref string m)
        {
            Predicate<Entity> isVisible = (Entity entity) =>
            {
                if (LayerSet.ContainsKey(entity.Layer))
                    return LayerSet[entity.Layer].Visible;
                return true;
            };
            Func<Entity, string> message = (Entity en) =>
            {
                return string.Format(CaldaRen.Properties.Resources.TSDKLayerNotVisible, en.Layer);
            };
            // CheckEntityAndChildren covers the entity and all its descendants, then
            // CheckGroupMembers covers every member of each group holding the entity. The first
            // failure stops the check and sets m.
            if (!CheckEntityAndChildren(e, isVisible, message, ref m))
                return false;
            return CheckGroupMembers(e, isVisible, message, ref m);
        }

        private bool CheckLockStatus(Entity e, ref string m)
        {
            Predicate<Entity> isUnlocked = (Entity entity) =>
            {
                // Layers missing from LayerSet count as unlocked.
                if (LayerSet.ContainsKey(entity.Layer))
                    return !LayerSet[entity.Layer].Locked;
                return true;
            };
            Func<Entity, string> message = (Entity en) =>
            {
                return string.Format(CaldaRen.Properties.Resources.TSDKLayerLocked, en.Layer);
            };
            if (!CheckEntityAndChildren(e, isUnlocked, message, ref m))
                return false;
            return CheckGroupMembers(e, isUnlocked, message, ref m);
        }

        /// <summary>
        /// Checks depth-first: the entity itself, then its shells, open contours and component
        /// shapes. The first failure returns false with message set.
        /// </summary>
        private bool CheckEntityAndChildren(Entity e, Predicate<Entity> checkValidityFunc, Func<Entity, string> messageFunc, ref string message)
        {
            if (!checkValidityFunc(e))
            
            {
                message = messageFunc(e);
                return false;
            }
            //Check for child entities
            if (e as ClosedShape != null)
            {
                foreach (ClosedShape shape in (e as ClosedShape).Shells)
                {
                    if (!CheckEntityAndChildren(shape, checkValidityFunc, messageFunc, ref message))
                        return false;
                }
                foreach (OpenContour cont in (e as ClosedShape).OpenContours)
                {
                    if (!CheckEntityAndChildren(cont, checkValidityFunc, messageFunc, ref message))
                    {
                        // A failing open contour reports the parent's layer, while a failing shell
                        // keeps the message for the shell's own layer.
                        message = messageFunc(e);
                        return false;
                    }
                }
            }
            if (e as IComplexShape != null)
            {
                foreach (Entity child in (e as IComplexShape).ComponentShapes)
                {
                    if (!CheckEntityAndChildren(child, checkValidityFunc, messageFunc, ref message))
                        return false;
                }
            }
            return true;
        }

        private bool CheckGroupMembers(Entity e, Predicate<Entity> checkValidityFunc, Func<Entity, string> messageFunc, ref string message)
        {
            // An entity in several groups has the members of all of them checked, and the entity
            // itself is checked again as a member.
            foreach (Group g in Groups)
            {
                if (g.Contains(e))
                {
                    foreach (Entity en in g.Entities)
                    {
                        if (!CheckEntityAndChildren(en, checkValidityFunc, messageFunc, ref message))
                            return false;
                    }
                }
            }
            return true;
        }

        public void SelectByLayer(string layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }
            if (EntitiesByLayer.ContainsKey(layer))
            {
                foreach (Entity entity in EntitiesByLayer[layer].Values)
                {
                    // Only entities on the current worksheet are checked and selected; entities of
                    // this layer on other sheets are ignored.
                    if (entity.SheetNumber != SettingsData.Globals.WorkSheet) continue;
                    //Entities can't be child entities, and belong to a group at the same time.
                    if (!entity.IsOutsideShape && entity.OutsideShape != null)
                    {
                        // Throws for a child shape, or for a top-level closed shape that still
                        // holds shells or open contours. The exception message is the layer name.
                        throw new System.InvalidOperationException(layer);
                    }
                    else if (entity.IsOutsideShape && entity.OutsideShape == null)
                    {
                        var c = entity as ClosedShape;
                        if (c != null && (c.Shells.Count > 0 || c.OpenContours.Count > 0))
                        {
                            throw new System.InvalidOperationException(layer);
                        }
                    }
                }
                // Selection starts only after every entity on the worksheet passed the check
                // above, so a throw never leaves part of the layer selected.
                foreach (Entity entity in EntitiesByLayer[layer].Values)
                {
                    if (entity.SheetNumber == SettingsData.Globals.WorkSheet)
                        SelectItem(entity);
                }
            }
        }

        public void UnSelectAll()
        {
            // Clears entity and group selection together and always logs a change, even when
            // nothing was selected.
            selectedIndividualEntities.Clear();
            selectedGroups.Clear();

            ChangeRecord cr = new ChangeRecord();
            cr.SetType(ChangeType.SelectionChanged);
            LogChange(cr, false);
        }

        /// <summary>
        /// Creates a group containing each of the objects in the specified enumerable list.
        /// If an element of the specified enumerable list is already 
        /// contained in a group, or is not a DataBaseEntity, this method
        /// will throw a <see cref="System.ArgumentException"/>
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Group Group(System.Collections.IEnumerable elements)
        {
            if (elements == null)
            {
                throw new ArgumentNullException("elements");
            }
            // A sequence of reference types converts here through covariance. Any other sequence
            // is copied into a list so the call below reaches the IEnumerable<object> overload
            // rather than this one.
            IEnumerable<object> list = elements as IEnumerable<object>;
            if (list == null)
            {
                List<object> objList = new List<object>();
                foreach (object obj in elements)
                {
                    objList.Add(obj);
                }
                list = objList;
            }
            return Group(list);
        }

        /// <summary>
        /// Creates a group containing each of the objects in the specified enumerable list.
        /// If an element of the specified enumerable list is already 
        /// contained in a group, or is not a <see cref="Entity"/>, this method
        /// will throw a <see cref="System.ArgumentException"/>
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Group Group(IEnumerable<object> elements)
        {
            // Every element is type-checked before anything changes, so a bad element throws with
            // no group touched.
            foreach (object obj in elements)
            {
                if (!(obj is Entity || obj is Group))
                {
                    throw new ArgumentException(CaldaRen.Properties.Resources.TSDKOnlyEntitiesandGroups, "elements");
                }
            }
            return Group(new List<object>(elements).ToArray());
        }

        /// <summary>
        /// Creates a group containing each of the objects in the specified enumerable list.
        /// If an element of the specified enumerable list is already 
        /// contained in a group, or is not a <see cref="Entity"/>, this method
        /// will throw a <see cref="System.ArgumentException"/>
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Group Group(params object[] elements)
        {
            List<Group> objectGroups = new List<Group>();
            List<Entity> objectEntities = new List<Entity>();
            foreach (object obj in elements)
            {
                var entity = obj as Entity;
                if (entity != null)
                {
                    // An entity already in a group throws here, before anything changes. A group
                    // passed in is instead dissolved and its members absorbed.
                    if (GetContainingGroup(entity) != null)
                        throw new ArgumentException(CaldaRen.Properties.Resources.TSDKMemberofAnotherGroup, "elements");
                    objectEntities.Add(entity);
                }
                else
                {
                    var group = obj as Group;
                    if (group == null)
                        throw new ArgumentException(CaldaRen.Properties.Resources.TSDKOnlyEntitiesandGroups, "elements");
                    objectGroups.Add(group);
                }
            }
            ChangeRecord cr = new ChangeRecord();
            // The arrays are taken before members of dissolved groups are merged in, so the record
            // lists the loose entities and groups as they were passed.
            cr.AddChange(objectEntities.ToArray());
            cr.AddChange(objectGroups.ToArray());
            cr.SetType(ChangeType.Group);
            foreach (Entity entity in objectEntities)
            {
                // Loose entities are unselected first, because once grouped they can only be
                // selected through the new group. The new group starts unselected.
                UnSelectItem(entity);
            }
            foreach (Group group in new List<Group>(objectGroups))
            {
                UnSelectItem(group);
                // Each dissolved group logs its own Ungroup record before the Group record below.
                objectEntities.AddRange(UngroupIgnoreLinks(group));
            }
            Group newGroup = new Group(objectEntities);
            groups.Add(newGroup.ID, newGroup);
            cr.AddChange(newGroup);
            LogChange(cr);
            return newGroup;
        }
        //Ignores links, creates a kind of linkless group
        public IList<Entity> UngroupIgnoreLinks(Group group)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }
            if (!groups.ContainsKey(group.ID))
            {
                // Only groups registered in cl can be dissolved.
                throw new ArgumentException(CaldaRen.Properties.Resources.TSDKGroupBelongstoAnother, "group");
            }
            ChangeRecord cr = new ChangeRecord();
            cr.SetType(ChangeType.Ungroup);
            cr.AddRemovedGroup(group);
            groups.Remove(group.ID);
            // Dropping the group from cq keeps the selection from naming a group that no longer
            // exists.
            if (selectedGroups.ContainsKey(group.ID))
            {
                selectedGroups.Remove(group.ID);
            }
            LogChange(cr);
            return group.Entities;
        }

        public IList<object> Ungroup(Group group)
        {
            CheckMultipleStepEnabled();
            List<object> data = new List<object>();
            List<Dictionary<int, Entity>> linkGroups = new List<Dictionary<int, Entity>>();
            var ungroupedEntities = UngroupIgnoreLinks(group);
            // Splits the dissolved group by links. Entities linked to one another become a new
            // group, and an entity linked to nothing comes back on its own. For members A, B, C, D
            // with only A and B linked, the result is C, D, then a new group of A and B, because
            // new groups are appended after the loop.
            while (ungroupedEntities.Count > 0)
            {
                var firstEntity = ungroupedEntities[0];
                var linkDictionary = FindLinks(firstEntity);
                foreach (var l in linkDictionary.Values)
                {
                    ungroupedEntities.Remove(l);
                }
                if (linkDictionary.Count == 1)
                {
                    data.Add(firstEntity);
                }
                else
                {
                    linkGroups.Add(linkDictionary);
                }
            }
            foreach (var list in linkGroups)
            {
                data.Add(Group(list.Values));
            }
            return data;
        }

        public Dictionary<int, Entity> FindLinks(Entity entity)
        {
            // Keyed by EntityID, so each linked entity appears once in the result.
            Dictionary<int, Entity> dictionary = new Dictionary<int, Entity>();
            // Seeding the result with the entity itself means Ungroup always removes at least that
            // entity from its working list on each pass, so its loop ends. An entity with no links
            // yields a count of one.
            dictionary.Add(entity.EntityID, entity);
            FindLinks(entity, dictionary);
            return dictionary;
        }
    }
}
