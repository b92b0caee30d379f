/*
 * Adds undoable editing operations to the entity database: removing toolpaths and their cleanup
 * links, replacing the cut order, changing leadins, moving, scaling and rotating, changing
 * parent/child hierarchy, joining and reversing contours, and adding or removing bridges and their
 * links. Most operations build a ChangeRecord holding the state needed to reverse them, pass it to
 * AddUndoRecord and then call NotifyChange(rec, false). The shared cut-order list ck pairs an
 * entity with one of its toolpath indices. The maps ci and cj, keyed by EntityID, split entities
 * between those without a parent shape (ci) and children of a shape (cj). Several bridge methods
 * call CheckMultipleStepEnabled before they change anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;


using CaldaRen;
using CydeDor;
using ArtCollections;
using ArtMessageBox;
using SettingsData;

namespace ArtDataSet
{
    /// <summary>
    /// Contains all the structures pertinent to a Art file.
    /// </summary>
    public partial class ArtTSDataBase : IEnumerable<Entity>
    {
        #region "ArtTSDataBase Editing methods to remove ToolPaths"
        /// <summary>
        /// Removes one toolpath from an entity and keeps the cut order consistent. A toolpath's own
        /// cleanup pass is removed first, by a recursive call that finds its position in the raw
        /// list. If the toolpath is itself a cleanup pass, the links other paths hold to it are
        /// cleared. Next, every cut-order entry for this entity is renumbered. The entity's
        /// toolpath is removed last, and one RemoveToolPath record is added.
        /// </summary>
        public void RemoveToolPath(Entity entity, int toolpathIndex)
        {
            if (entity == null)
                throw new ArgumentNullException("Entity may not be null");

            ToolPath toolpath = entity.GetToolPath(toolpathIndex);
            if (toolpath is Engraving)
                throw new InvalidOperationException("Engravings cannot be deleted");

            if (toolpath.CleanupPass != null)
            {
                var raws = entity.GetRawToolPaths();
                RemoveToolPath(entity, raws.IndexOf(raws[toolpathIndex].CleanupPass));
            }

            if (toolpath.IsCleanupPass)
                RemoveCleanupPathLinks(entity, toolpathIndex);

            ChangeRecord rec = new ChangeRecord();
            // The cut order is copied, so the snapshot stays as it was while ck is edited in place
            // below.
            rec.PreviousCutOrder = new List<KeyValuePair<Entity, int>>(ck);

            // movedIndicies[i] will hold the position in ck of the cut-order entry for toolpath i
            // of this entity, or null when that toolpath is not in the cut order.
            int?[] movedIndicies = null;
            ToolPath[] toolpaths = null;
            // Each entity kind keeps its toolpaths in a different list; the three branches apply
            // the same scan to the matching list. Any other entity type is rejected.
            if (entity is OpenContour)
            {
                OpenContour contour = (OpenContour)entity;
                if (toolpathIndex < 0 || toolpathIndex >= contour.RawToolPaths.Count)
                    throw new ArgumentOutOfRangeException(
                        "Index out of range, toolpath index");
                movedIndicies = new int?[contour.RawToolPaths.Count];
                toolpaths = new ToolPath[contour.RawToolPaths.Count];
                for (int i = 0; i < contour.RawToolPaths.Count; i++)
                {
                    toolpaths[i] = contour.RawToolPaths[i];
                    movedIndicies[i] = null;
                    for (int p = 0; p < ck.Count; p++)
                    {
                        // Entries are matched by EntityID and toolpath index, and only the first
                        // match is kept for each toolpath.
                        if (ck[p].Key.EntityID == contour.EntityID && ck[p].Value == i)
                        {
                            movedIndicies[i] = p;
                            break;
                        }
                    }
                }
            }
            else if (entity is ClosedShape)
            {
                ClosedShape shape = (ClosedShape)entity;
                if (toolpathIndex < 0 || toolpathIndex >= shape.RawToolPaths.Count)
                    throw new ArgumentOutOfRangeException(
                        "Index out of range, toolpath index");
                movedIndicies = new int?[shape.RawToolPaths.Count];
                toolpaths = new ToolPath[shape.RawToolPaths.Count];
                for (int i = 0; i < shape.RawToolPaths.Count; i++)
                {
                    toolpaths[i] = shape.RawToolPaths[i];
                    movedIndicies[i] = null;
                    for (int p = 0; p < ck.Count; p++)
                    {
                        if (ck[p].Key.EntityID == shape.EntityID && ck[p].Value == i)
                        {
                            movedIndicies[i] = p;
                            break;
                        }
                    }
                }
            }
            else if (entity is IComplexShape)
            {
                IComplexShape complex = (IComplexShape)entity;
                if (toolpathIndex < 0 || toolpathIndex >= complex.RawAdditionalToolpaths.Count)
                    throw new ArgumentOutOfRangeException(
                        "Index out of range, toolpath index");
                movedIndicies = new int?[complex.RawAdditionalToolpaths.Count];
                toolpaths = new ToolPath[complex.RawAdditionalToolpaths.Count];
                for (int i = 0; i < complex.RawAdditionalToolpaths.Count; i++)
                {
                    toolpaths[i] = complex.RawAdditionalToolpaths[i];
                    movedIndicies[i] = null;
                    for (int p = 0; p < ck.Count; p++)
                    {
                        if (ck[p].Key.EntityID == entity.EntityID && ck[p].Value == i)
                        {
                            movedIndicies[i] = p;
                            break;
                        }
                    }
                }
            }
            else
            {
                throw new ArgumentException("Incompatable Entity type in toolpath deletion", "entity");
            }

            // The removed toolpath is kept so the undo record can restore it at the same index.
            ToolPath tool = toolpaths[toolpathIndex];

            // Sorting int? places the nulls first. The loop below then works from the largest ck
            // position down, so a RemoveAt never shifts an entry that is still to be visited. For
            // example, remove toolpath 1 where toolpaths 0, 1 and 2 sit at ck positions 5, 2 and
            // 7. Position 7 holds index 2, so it is reinserted as 1. Position 5 holds index 0 and
            // is left alone. Position 2 holds index 1 and is dropped.
            Array.Sort(movedIndicies);
            for (int i = movedIndicies.Length - 1; i >= 0; i--)
            {
                if (movedIndicies[i].HasValue)
                {
                    int changedToolpathIndex = ck[movedIndicies[i].Value].Value;
                    // Entries for toolpaths before the removed one keep their index.
                    if (changedToolpathIndex >= toolpathIndex)
                    {
                        ck.RemoveAt(movedIndicies[i].Value);
                        // Later toolpaths shift down by one when the entity drops this toolpath.
                        // Each keeps its place in the cut order but gets the index one lower.
                        if (changedToolpathIndex != toolpathIndex)
                            ck.Insert(movedIndicies[i].Value, new KeyValuePair<Entity, int>(entity, changedToolpathIndex - 1));
                    }
                }
            }
            // The cut order is fixed before this call, because the scan above uses the indices
            // from before the removal.
            entity.RemoveToolPath(toolpathIndex);

            rec.Entity = entity;
            rec.ChangeType = ChangeType.RemoveToolPath;
            rec.PreviousToolPathIndex = toolpathIndex;
            rec.PreviousToolPath = tool;
            AddUndoRecord(rec);
            NotifyChange(rec, false);
        }

        /// <summary>
        /// 	<para>Removes a cleanup path, and its links. Because of Bridges can
        ///     remove, or invalidate several other toolpaths as well.
        ///     however, this method only fixes INTERNAL links. OUTSIDE
        ///     link are not considered
        ///     If you need to use this in a Multiple Change step, there
        ///     will be serious problems. You really need two step operations
        ///     in order to use this method.</para>
        /// 	<para>This is not intended as user-interaction method. Rather
        ///     it is inteded as a workhorse routine for other methods that should
        ///     do the "Right Thing" with regards to modifying toolpaths.</para>
        /// </summary>
        /// <exception cref="ArgumentException">Thrown for an incompatible entity type</exception>
        /// <param name="entity">
        ///     The entity toolpath to be removed
        /// </param>
        /// <param name="toolpathIndex">
        /// 	<para>The "Super index" to the toolpath - the toolpath index
        ///     returned by GetToolPath(toolpathIndex) - not the index inte
        ///     the raw toolpaths list</para>
        /// </param>
        private void RemoveCleanupPathLinks(Entity entity, int toolpathIndex)
        {
            if (entity == null)
                throw new ArgumentNullException("entity may not be null");
            ToolPath toolpath;
            // links collects every toolpath on the same entity whose CleanupPass refers to the
            // toolpath being removed.
            List<ToolPath> links = new List<ToolPath>();
            if (entity is OpenContour)
            {
                IList<ToolPath> toolPaths = entity.GetRawToolPaths();
                toolpath = toolPaths[toolpathIndex];
                foreach (ToolPath link in toolPaths)
                    if (link.CleanupPass == toolpath)
                        links.Add(link);
            }
            else if (entity is ClosedShape)
            {
                IList<ToolPath> toolPaths = entity.GetRawToolPaths();
                // On a ClosedShape, an index past the raw toolpaths addresses the engravings. With
                // 3 raw toolpaths, index 4 selects engravings[4 - 3] = engravings[1], and only
                // engravings are searched for links.
                if (toolpathIndex < toolPaths.Count)
                {
                    toolpath = toolPaths[toolpathIndex];
                    foreach (ToolPath link in toolPaths)
                        if (link.CleanupPass == toolpath)
                            links.Add(link);
                }
                else
                {

                    IList<Engraving> engravings = ((ClosedShape)entity).RawEngravings;
                    toolpath = engravings[toolpathIndex - toolPaths.Count];
                    foreach (ToolPath link in engravings)
                        if (link.CleanupPass == toolpath)
                            links.Add(link);
                }
            }

            else if (entity is IComplexShape)
            {
                IList<ToolPath> toolPaths = ((IComplexShape)entity).RawAdditionalToolpaths;
                toolpath = toolPaths[toolpathIndex];
                foreach (ToolPath link in toolPaths)
                    if (link.CleanupPass == toolpath)
                        links.Add(link);
            }
            else
                throw new ArgumentException("Incompatable entity type",
                    "entity");

            // Only the links are cleared here; the cleanup toolpath itself is left in its list.
            foreach (ToolPath link in links)
                link.CleanupPass = null;

            {
                // The record keeps both the unlinked paths and the cleanup path, so undo can point
                // each one back at it.
                ChangeRecord cleanupRecord = new ChangeRecord();
                cleanupRecord.ChangeType = ChangeType.RemoveCleanupLinks;
                cleanupRecord.NonCleanupPaths = links;
                cleanupRecord.ToolPath = toolpath;
                AddUndoRecord(cleanupRecord);
                NotifyChange(cleanupRecord, false);
            }
        }
        #endregion

        /// <summary>
        /// Sets the newCutOrder based on a newlly reordered enumeration of cut orders
        /// </summary>
        /// <param name="newCutOrder"></param>
        /// <param name="sheetNumber">the sheet that was modified</param>
        public void SetNewCutOrder(
            IEnumerable<KeyValuePair<Entity, int>> newCutOrder, int sheetNumber)
        {
            // Replaces the cut-order entries of one sheet and leaves those of other sheets where
            // they are.
            ChangeRecord rec = new ChangeRecord();
            rec.ChangeType = ChangeType.ChangeCutOrder;
            // The current list object is stored as the previous order. It stays unchanged because
            // ck is replaced by a new copy on the next line rather than edited.
            rec.PreviousCutOrder = ck;

            ck = new List<KeyValuePair<Entity, int>>(ck);
            // The loop runs backwards so that RemoveAt does not skip the entry that slides into
            // the freed position.
            for (int i = ck.Count - 1; i >= 0; i--)
                if (ck[i].Key.SheetNumber == sheetNumber)
                    ck.RemoveAt(i);
            // The new entries go at the end of the list. A sheet's cuts that were in the middle of
            // the order therefore end up after the cuts of every other sheet.
            ck.AddRange(newCutOrder);

            AddUndoRecord(rec);
            NotifyChange(rec, false);
        }

        /// <summary>
        /// When creating a new file from an existing file, the Cuts need to be completly replaced. 
        /// </summary>
        /// <param name="cuts"></param>
        internal void SetCuts(IEnumerable<KeyValuePair<Entity, int>> cuts)
        {
            // The old list is stored for undo and a new list is built from cuts, so the old list
            // is never modified here.
            ChangeRecord rec = new ChangeRecord();
            rec.ChangeType = ChangeType.ChangeCutOrder;
            rec.PreviousCutOrder = ck;
            ck = new List<KeyValuePair<Entity, int>>(cuts);
            AddUndoRecord(rec);
            NotifyChange(rec, false);
        }

        /// <summary>
        /// Appends a list of to the back of the cutlist. Used in the generation
        /// of mulitple sheets on a file.
        /// </summary>
        /// <param name="newItems">A sheet worth of items</param>
        internal void AppendToCuts(IEnumerable<KeyValuePair<Entity, int>> newItems)
        {
            // A null or empty sequence returns before any record is made, so no empty undo step is
            // added. Count() enumerates newItems once here and AddRange enumerates it again.
            if (newItems == null || newItems.Count() == 0)
                return;

            ChangeRecord rec = new ChangeRecord();
            rec.ChangeType = ChangeType.AppendToCutOrder;
            // For an append, PreviousCutOrder holds the appended items rather than the earlier
            // order; the AppendToCutOrder change type tells the two apart.
            rec.PreviousCutOrder = newItems;
            // Unlike SetNewCutOrder, ck is extended in place.
            ck.AddRange(newItems);
            AddUndoRecord(rec);
            NotifyChange(rec, false);
        }
        #region leadin methods
        /// <summary>
        /// Replaces the start point, leadin and leadout of the closed toolpath at the specified index
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="toolPathIndex"></param>
        /// <param name="newSegmentIndex"></param>
        /// <param name="newPositionOnSegment"></param>
        /// <param name="leadinParams"></param>
        /// <param name="leadoutParams"></param>
        public void ReplaceLeadin(Entity entity, int toolPathIndex, int newSegmentIndex, double newPositionOnSegment,
            SettingsData.Toolpathing.LeadinParameters leadinParams, SettingsData.Toolpathing.LeadoutParameters leadoutParams)
        {
            // The lock on the entity covers reading the old values, writing the new ones and the
            // notification, so other code locking the same entity never sees a half-updated
            // leadin.
            ChangeRecord rec;
            lock (entity)
            {

                rec = new ChangeRecord();
                // toolPathIndex indexes the raw toolpath list. A toolpath that is not a
                // ClosedToolPath becomes null with as, and is rejected.
                ClosedToolPath tool = entity.GetRawToolPaths()[toolPathIndex] as ClosedToolPath;
                if (tool == null)
                    throw new ArgumentException(
                        "Cannot replace linear toolpaths", "toolPathIndex");

                rec.ToolPath = tool;
                rec.ChangeType = ChangeType.ReplaceLeadin;
                rec.Entity = entity;

                // The old start segment, start position, leadin and leadout are captured before
                // anything is assigned.
                rec.PreviousStartSegmentNumber = tool.StartSegmentNumber;
                rec.PreviousStartPositionOnSegment = tool.StartPositionOnSegment;
                rec.PreviousLeadinParameters = tool.Leadin;
                rec.PreviousLeadoutParameters = tool.Leadout;


                AddUndoRecord(rec);


                tool.StartSegmentNumber = newSegmentIndex;
                tool.StartPositionOnSegment = newPositionOnSegment;
                // New parameter objects are built from the arguments instead of storing the
                // caller's instances on the toolpath.
                tool.Leadin = new SettingsData.Toolpathing.LeadinParameters(leadinParams);
                tool.Leadout = new SettingsData.Toolpathing.LeadoutParameters(leadoutParams);
                // Marks the entity so its toolpaths are regenerated with the new start point.
                entity.ToolpathsNeedUpdate = true;
                NotifyChange(rec, false);
            }
        }
        #endregion

        #region manipulation methods

        /// <summary>
        /// Translates an entity as one undoable step. The records are created before Translate, so
        /// they hold the offsets from before the move.
        /// </summary>
        public void Move(Entity entity, double dx, double dy, double dz)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");

            ChangeRecord mainRecord;
            mainRecord = CreateMoveRecord(entity);
            AddUndoRecord(mainRecord);

            List<ChangeRecord> changes = new List<ChangeRecord>();
            // For SimpleText, a record is also made for each letter shape, so the letters'
            // previous offsets can be restored too. The letter notifications go out before the one
            // for the text itself.
            if (entity is SimpleText)
                foreach (Entity e in ((SimpleText)entity).LetterShapes)
                {
                    ChangeRecord rec = CreateMoveRecord(e);
                    AddUndoRecord(rec);
                    changes.Add(rec);
                }
            entity.Translate(dx, dy, dz);
            foreach (ChangeRecord rec in changes)
                NotifyChange(rec, false);
            NotifyChange(mainRecord, false);
        }

        /// <summary>
        /// Moves a group of entites to a specificed layer. Preserves the
        /// child or sibling structure. If a parent shape is moved to another
        /// layer, its child shapes are moved as well.
        /// </summary>
        /// <param name="entites"></param>
        /// <param name="targetLayer">The name of what the new layer's name</param>
        /// <param name="showMsg">Whether to tell the user that the layer is locked</param>
        /// <returns>True, if succesfull
        /// <para>False, if the target layer is locked</para>
        /// </returns>
        public bool MoveEntitesToLayer(IList<Entity> entites, string targetLayer, bool showMsg)
        {
            // With IsATPLoaded, the lock flag comes from LayersLibrary. Otherwise it comes from
            // LayerSet, and a layer name missing from LayerSet counts as unlocked.
            if ((SettingsData.Globals.IsATPLoaded && this.LayersLibrary[targetLayer].Locked) ||
                (!SettingsData.Globals.IsATPLoaded && LayerSet.ContainsKey(targetLayer)
                && LayerSet[targetLayer].Locked))
            {
                if (showMsg)
                {
                    string str = String.Format("Layer \"{0}\" is locked", targetLayer);
                    MessageBoxEx.Show(str
                        + "\n\nPlease unlock this layer.", "Layer Locked", MessageBoxButtons.OK);
                }
                // A locked target layer leaves every entity unchanged.
                return false;
            }

            // we'll need to see if we just turned it on, and if so we'll turn it off
            bool disable = !IsMultipleStepEnabled;

            // The SetLayer calls are grouped into one multiple-step undo only when no such step is
            // already open. A caller's own step is then neither restarted nor closed here.
            if (disable)
                EnableMutipleUndo();

            // The loop goes over the entites argument.
            foreach (Entity e in entites)
                SetLayer(e, targetLayer);

            if (disable)
                DisableMutipleUndo();
            return true;
        }
        /// <summary>
        /// Snapshots DX, DY, DZ and DTheta of an entity. For a ClosedShape it also snapshots them
        /// for its children, in parallel arrays with the holes first and then the open contours.
        /// With 2 holes and 1 contour, positions 0 and 1 are the holes and position 2 is the
        /// contour.
        /// </summary>
        private static ChangeRecord CreateMoveRecord(Entity entity)
        {
            ChangeRecord rec = new ChangeRecord();
            rec.ChangeType = ChangeType.Move;
            rec.PreviousDX = entity.DX;
            rec.PreviousDY = entity.DY;
            rec.PreviousDZ = entity.DZ;
            rec.PreviousDTheta = entity.DTheta;
            rec.Entity = entity;

            ClosedShape shape = entity as ClosedShape;
            if (shape != null)
            {
                // The child collections are copied to lists so both loops below see the same
                // counts and order.
                List<ClosedShape> holes = new List<ClosedShape>(shape.Holes);
                List<OpenContour> contours = new List<OpenContour>(shape.OpenContours);

                int childCount = holes.Count + contours.Count;
                rec.PreviousDXs = new double[childCount];
                rec.PreviousDYs = new double[childCount];
                rec.PreviousDZs = new double[childCount];
                rec.PreviousDThetas = new double[childCount];

                for (int i = 0; i < holes.Count; i++)
                {
                    rec.PreviousDXs[i] = holes[i].DX;
                    rec.PreviousDYs[i] = holes[i].DY;
                    rec.PreviousDZs[i] = holes[i].DZ;
                    rec.PreviousDThetas[i] = holes[i].DTheta;
                }

                for (int i = 0, j = holes.Count; i < contours.Count; i++, j++)
                {
                    rec.PreviousDXs[j] = contours[i].DX;
                    rec.PreviousDYs[j] = contours[i].DY;
                    rec.PreviousDZs[j] = contours[i].DZ;
                    rec.PreviousDThetas[j] = contours[i].DTheta;
                }
            }
            return rec;
        }
        /// <summary>
        /// Scales about the centre of the bounding box in X and Y, but at the lowest Z, so the
        /// entity's base stays at the same height.
        /// </summary>
        public void ScaleEntity(Entity entity, DPoint3D scale)
        {
            Bounds b = new Bounds(entity.Bounds);
            DPoint3D center = b.Center;
            center.Z = b.ZMin;
            ScaleEntity(entity, scale, center);
        }
        /// <summary>
        /// Scales an entity about a given centre and records its old segments for undo. For a
        /// ClosedShape, the holes and open contours are captured before the parent is scaled. Each
        /// child is then scaled by its own recursive call with the same centre, so each gets its
        /// own ModifyShape record. Nested children are handled by the same recursion.
        /// </summary>
        public void ScaleEntity(Entity entity, DPoint3D scale, DPoint3D center)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");

            IList<OpenContour> contours = new List<OpenContour>();
            IList<ClosedShape> holes = new List<ClosedShape>();

            ClosedShape shape = entity as ClosedShape;
            if (shape != null)
            {
                contours = new List<OpenContour>(shape.OpenContours);
                holes = new List<ClosedShape>(shape.Holes);
            }

            ChangeRecord rec = new ChangeRecord();
            // The segments are stored on the record before Scale runs, so the record refers to the
            // geometry from before scaling.
            rec.Segments = entity.RawSegments;
            rec.Entity = entity;
            rec.ChangeType = ChangeType.ModifyShape;
            AddUndoRecord(rec);
            entity.Scale(center, scale);
            NotifyChange(rec, false);
            IList<DSegment2D> xform = entity.Segments;

            if (shape != null)
            {
                foreach (OpenContour contour in contours)
                    ScaleEntity(contour, scale, center);
                foreach (ClosedShape hole in holes)
                    ScaleEntity(hole, scale, center);
            }
        }
        /// <summary>
        /// Follows the same pattern as Move: records for the entity, and for each letter of
        /// SimpleText, are taken before the rotation so undo has the prior offsets and angle.
        /// </summary>
        public void Rotate(Entity entity, double xCentre, double yCentre, double radians)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");

            ChangeRecord mainRecord = CreateMoveRecord(entity);
            AddUndoRecord(mainRecord);

            List<ChangeRecord> changes = new List<ChangeRecord>();
            if (entity is SimpleText)
                foreach (Entity e in ((SimpleText)entity).LetterShapes)
                {
                    ChangeRecord rec = CreateMoveRecord(e);
                    AddUndoRecord(rec);
                    changes.Add(rec);
                }
            entity.Rotate(xCentre, yCentre, radians);
            foreach (ChangeRecord rec in changes)
                NotifyChange(rec, false);
            NotifyChange(mainRecord, false);
        }
        #endregion 

        #region Editing methods
        /// <summary>
        /// Detaches every hole and open contour from a shape and makes each a top-level entity.
        /// Shapes inside a group are rejected. A shape with no children returns without making an
        /// undo record.
        /// </summary>
        public void RemoveHierarchy(ClosedShape entity)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");
            if (GetContainingGroup(entity) != null)
                throw new ArgumentException(
                    "Entity is part of a group", "entity");
            if (entity.OpenContours.Count <= 0 && entity.Holes.Count <= 0)
                return;
            ChangeRecord rec = new ChangeRecord();
            rec.ChangeType = ChangeType.RemoveHierarchy;
            // The child lists are copied before they are cleared, so the record still holds the
            // children for undo.
            rec.PreviousOpenContours = new List<OpenContour>(entity.OpenContours);
            rec.PreviousHoles = new List<ClosedShape>(entity.Holes);
            rec.Entity = entity;
            AddUndoRecord(rec);
            entity.Holes.Clear();
            entity.OpenContours.Clear();
            foreach (ClosedShape hole in rec.PreviousHoles)
            {
                // Each child moves from the child map cj to the top-level map ci. ci.Add throws if
                // the EntityID is already a key there.
                ci.Add(hole.EntityID, hole);
                cj.Remove(hole.EntityID);
                hole.IsOutsideShape = true;
                hole.ParentShape = null;
            }
            foreach (OpenContour contour in rec.PreviousOpenContours)
            {
                ci.Add(contour.EntityID, contour);
                cj.Remove(contour.EntityID);
                contour.IsOutsideShape = true;
                contour.ParentShape = null;
            }
            NotifyChange(rec, false);

        }
        /// <summary>
        /// Makes inside a child of outside. The parent is made an outside shape if needed. The
        /// child is unselected, and if it is a closed shape its own children are detached. It is
        /// then made an inner shape if needed and added to Holes or OpenContours. Any entity that
        /// is not a ClosedShape must be an OpenContour, or the cast throws. The Negate and
        /// RemoveHierarchy calls may add their own records before this AddChildElement record.
        /// </summary>
        public void AddChildElement(ClosedShape outside, Entity inside)
        {
            if (outside == null)
                throw new ArgumentNullException("parent");
            if (inside == null)
                throw new ArgumentNullException("child");
            if (GetContainingGroup(inside) != null)
                throw new ArgumentException(
                    "Entity is part of a group", "child");

            if (!outside.IsOutsideShape)
                Negate(outside);

            // maintain selection functionality //
            if (IsSelected(inside))
                UnSelectItem(inside);

            ClosedShape hole = inside as ClosedShape;
            if (hole != null)
                RemoveHierarchy(hole);

            if (inside.IsOutsideShape)
                Negate(inside);

            if (hole != null)
                outside.Holes.Add(hole);
            else
                outside.OpenContours.Add((OpenContour)inside);


            ChangeRecord rec = new ChangeRecord();
            rec.ChangeType = ChangeType.AddChildElement;
            rec.Entity = outside;
            rec.PreviousEntity = inside;

            // The child moves from the top-level map ci to the child map cj, the reverse of
            // RemoveHierarchy.
            ci.Remove(inside.EntityID);
            cj.Add(inside.EntityID, inside);
            inside.ParentShape = outside;
            AddUndoRecord(rec);
            NotifyChange(rec, false);
        }

        /// <summary>
        /// Joins Contours at endpoints
        /// </summary>
        /// <param name="contour1">The contour to join on the end</param>
        /// <param name="contour2">The contour to append</param>
        /// <param name="tolerance">How coincident the endpoints must be to join</param>
        /// <returns>The new contour</returns>
        public Entity Join(OpenContour contour1, OpenContour contour2, double tolerance)
        {
            if (contour1 == null)
                throw new ArgumentNullException("contour1");
            if (contour2 == null)
                throw new ArgumentNullException("contour2");
            if (contour1.Layer != contour2.Layer)
                throw new ArgumentException(
                    "All joined contours must be on the same layer as previous contour",
                    "contour2");
            if (contour1.Segments.Count == 0)
                throw new ArgumentException(
                    "Contour didn't have any geometry to join", "contour1");
            if (contour2.Segments.Count == 0)
                throw new ArgumentException(
                    "Contour didn't have any geometry to join", "contour2");
            if (!ci.ContainsKey(contour1.EntityID))
                throw new ArgumentException("Entity1 was not in this set", "contour1");
            if (!ci.ContainsKey(contour2.EntityID))
                throw new ArgumentException("Entity2 was not in this set", "contour2");
            // Only the end of contour1 to the start of contour2 is checked; the reverse direction
            // is not tried.
            if (!contour1.Segments[contour1.Segments.Count - 1].P23D.IsWithinDistance(
                contour2.Segments[0].P13D, tolerance))
                throw new ArgumentException("Contour did not contain coincident endpoints",
                    "contour1");

            // Both contours must be in the same group, or both in none.
            Group grp = GetContainingGroup(contour1);
            if (grp != GetContainingGroup(contour2))
                throw new ArgumentException(
                    "Cannot join across hierarchical boundaries", "contour1");

            IList<Entity> bag = null;
            if (grp != null)
            {
                // The group is broken up and the two originals are dropped from its members, so
                // the joined entity can be regrouped with the rest below.
                bag = UngroupIgnoreLinks(grp);
                bag = new List<Entity>(bag.Where(x => x != contour1 && x != contour2));
            }

            ChangeRecord rec = new ChangeRecord();
            rec.PreviousEntities = new Entity[2];
            rec.PreviousEntities[0] = contour1;
            rec.PreviousEntities[1] = contour2;
            rec.ChangeType = ChangeType.Join;

            // If contour2 also ends where contour1 starts, the joined result forms a loop and
            // becomes a ClosedShape; otherwise it is an OpenContour.
            if (contour2.Segments[contour2.Segments.Count - 1].P23D.IsWithinDistance(
                contour1.Segments[0].P13D, tolerance))
                rec.Entity = new ClosedShape();
            else
                rec.Entity = new OpenContour();

            // contour1's segments are duplicated, so snapping endpoints below does not move
            // contour1's own geometry.
            rec.Entity.RawSegments = new List<DSegment2D>(DSegment2D.Duplicate(contour1.Segments));

            /////////// Match geometries //////////
            ////////////////////////////////////////
            {
                // The last segment's end is snapped exactly onto contour2's start to remove any
                // gap within the tolerance. For an arc, the bulge is read before moving P2 and
                // written back afterwards, keeping its curvature.
                DArc2D a1 = rec.Entity.RawSegments[rec.Entity.RawSegments.Count - 1] as DArc2D;
                if (a1 != null)
                {
                    double bulge = a1.Bulge;
                    a1.P2 = contour2.Segments[0].P1;
                    a1.Bulge = bulge;
                }
                else
                    rec.Entity.RawSegments[rec.Entity.RawSegments.Count - 1].P2 = contour2.Segments[0].P1;
            }

            DArc2D a2;
            // contour2's segment objects are appended as they are, without duplication.
            foreach (DSegment2D seg in contour2.Segments)
                rec.Entity.RawSegments.Add(seg);

            // For a closed result, the first segment's start is snapped onto the last segment's
            // end, with the same bulge handling for arcs.
            if (rec.Entity is ClosedShape)
            {
                a2 = rec.Entity.RawSegments[0] as DArc2D;
                if (a2 != null)
                {

                    double bulge = a2.Bulge;
                    a2.P1 = rec.Entity.RawSegments[rec.Entity.RawSegments.Count - 1].P2;
                    a2.Bulge = bulge;
                }
                else
                    rec.Entity.RawSegments[0].P1 = rec.Entity.RawSegments[rec.Entity.RawSegments.Count - 1].P2;
            }
            ////////////////////////////////////////

            rec.Entity.Layer = contour1.Layer;
            rec.Entity.SheetNumber = contour1.SheetNumber;
            // contour1's properties are carried over. A key the new entity already has gets a new
            // CProp built from the name and value, while a new key is added with contour1's CProp
            // instance itself.
            if (contour1.Properties != null)
                foreach (KeyValuePair<string, CProp> pKeyVal in contour1.Properties)
                    if (rec.Entity.Properties.ContainsKey(pKeyVal.Key))
                        rec.Entity.Properties[pKeyVal.Key] =
                            new CProp(pKeyVal.Value.Name, pKeyVal.Value.Value);
                    else
                        rec.Entity.Properties.Add(pKeyVal.Key, pKeyVal.Value);

            // remove children from containing map //
            ci.Remove(contour1.EntityID);
            ci.Remove(contour2.EntityID);
            // Entries in cl for either original are dropped, if present.
            if (cl.ContainsKey(contour1.EntityID))
                cl.Remove(contour1.EntityID);
            if (cl.ContainsKey(contour2.EntityID))
                cl.Remove(contour2.EntityID);
            // add child to containing map //
            ci.Add(rec.Entity.EntityID, rec.Entity);

            AddUndoRecord(rec);
            NotifyChange(rec, false);

            // The regrouping happens after the Join record is added, so it becomes a later undo
            // step.
            if (grp != null)
            {
                bag.Add(rec.Entity);
                Group(bag);
            }

            return rec.Entity;
        }

        /// <summary>
        /// The contour is reversed before the record is made; the record needs no old data, since
        /// reversing again undoes it.
        /// </summary>
        public void Reverse(OpenContour contour)
        {
            if (contour == null)
                throw new ArgumentNullException("contour");
            if (!ci.ContainsKey(contour.EntityID))
                throw new ArgumentException("Entity was not in this set", "contour");
            contour.Reverse();
            ChangeRecord rec = new ChangeRecord();
            rec.ChangeType = ChangeType.Reverse;
            rec.Entity = contour;
            AddUndoRecord(rec);
            NotifyChange(rec, false);
        }
        #endregion

        #region Bridge Modification methods

        /// <summary>
        /// The toolpath must be a LinearToolPath or the cast throws. The bridge is appended, so its
        /// index is the old count, and that index is returned.
        /// </summary>
        public int AddBridge(Entity entity, int toolPathIndex, SettingsData.Bridge bridge)
        {
            LinearToolPath original = (LinearToolPath)entity.GetRawToolPath(toolPathIndex);
            int index = original.Bridges.Count;
            original.Bridges.Add(bridge);
            entity.ToolpathsNeedUpdate = true;

            ChangeRecord rec = new ChangeRecord();
            rec.ChangeType = ChangeType.AddBridge;
            rec.Entity = entity;
            rec.ToolPath = original;
            rec.ToolPathIndex = toolPathIndex;
            rec.Bridge = bridge;
            rec.BridgeIndex = index;
            AddUndoRecord(rec);
            NotifyChange(rec, false);
            return index;
        }

        /// <summary>
        /// Links a bridge to a bridge on its cleanup path.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="originalToolpathIndex"></param>
        /// <param name="originalBridgeIndex"></param>
        /// <param name="cleanupToolpathIndex"></param>
        /// <param name="cleanupBridgeIndex"></param>
        public void AddBridgeLink(Entity entity, int originalToolpathIndex,
            int originalBridgeIndex, int cleanupToolpathIndex, int cleanupBridgeIndex)
        {
            // A link is one position shared by two parallel lists on the original bridge: the
            // cleanup toolpath index and the bridge index on that toolpath. Both are appended
            // together so the lists stay the same length.
            CheckMultipleStepEnabled();
            SettingsData.Bridge original =
                ((LinearToolPath)entity.GetRawToolPath(originalToolpathIndex)).Bridges[
                    originalBridgeIndex];
            original.CleanupToolpathIndicies.Add(cleanupToolpathIndex);
            original.CleanupBridgeIndicies.Add(cleanupBridgeIndex);

            ChangeRecord rec = new ChangeRecord();
            rec.ChangeType = ChangeType.AddBridgeLink;
            rec.Bridge = original;
            AddUndoRecord(rec);
            NotifyChange(rec, false);
        }

        /// <summary>
        /// Removes a link between a bridge and a bridge on its cleanup path.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="originalToolpathIndex"></param>
        /// <param name="originalBridgeIndex"></param>
        /// <param name="cleanupIndex">
        /// The index to the Cleanup pair - not the actual
        /// index into the cleanup path.
        /// </param>
        private void RemoveBridgeLink(Entity entity, int originalToolpathIndex,
            int originalBridgeIndex, int cleanupIndex)
        {
            // cleanupIndex selects a pair in the parallel lists. The pair's toolpath and bridge
            // indices are saved in the record before both entries are removed.
            CheckMultipleStepEnabled();
            SettingsData.Bridge bridge = ((LinearToolPath)entity.GetRawToolPath(originalToolpathIndex)).Bridges[originalBridgeIndex];

            if (cleanupIndex < 0 || cleanupIndex >= bridge.CleanupBridgeIndicies.Count)
                throw new ArgumentOutOfRangeException("Index out of range");

            ChangeRecord rec = new ChangeRecord();
            rec.ChangeType = ChangeType.RemoveBridgeLink;
            rec.Bridge = bridge;
            rec.PreviousIndex = cleanupIndex;
            rec.BridgeIndex = bridge.CleanupBridgeIndicies[cleanupIndex];
            rec.PreviousToolPathIndex = bridge.CleanupToolpathIndicies[cleanupIndex];

            bridge.CleanupToolpathIndicies.RemoveAt(cleanupIndex);
            bridge.CleanupBridgeIndicies.RemoveAt(cleanupIndex);

            AddUndoRecord(rec);
            NotifyChange(rec, false);
        }

        /// <summary>
        /// Bridges on a cleanup pass cannot be removed directly. For a normal toolpath, the linked
        /// cleanup bridges are removed first, through RemoveBridgeLinks, and then the bridge
        /// itself.
        /// </summary>
        public void RemoveBridge(Entity entity, int toolPathIndex, int bridgeIndex)
        {
            LinearToolPath original = (LinearToolPath)entity.GetRawToolPath(toolPathIndex);
            if (original.IsCleanupPass)
                throw new InvalidOperationException("This TOOLPATH is a cleanup pass");

            SettingsData.Bridge clean = original.Bridges[bridgeIndex];
            if (clean.HasCleanupBridges)
                RemoveBridgeLinks(entity, toolPathIndex, bridgeIndex);
            RemoveBridgeBase(entity, toolPathIndex, bridgeIndex);
        }

        /// <summary>
        /// Removes one bridge and records it. When the toolpath is a cleanup pass, links into it
        /// that point past the removed bridge are first decremented. For example, removing bridge 2
        /// on cleanup toolpath 3 turns a link (3, 4) into (3, 3) and leaves (3, 1) alone.
        /// </summary>
        private void RemoveBridgeBase(Entity entity, int toolPathIndex, int bridgeIndex)
        {
            LinearToolPath original = (LinearToolPath)entity.GetRawToolPath(toolPathIndex);

            if (original.IsCleanupPass)
            {
                IList<ToolPath> changedToolpaths = GetCleanupPasses(entity, toolPathIndex);
                foreach (ToolPath tool in changedToolpaths)
                    foreach (SettingsData.Bridge bridge in ((LinearToolPath)tool).Bridges)
                        for (int i = 0; i < bridge.CleanupBridgeIndicies.Count; i++)
                            if (bridge.CleanupToolpathIndicies[i] == toolPathIndex &&
                                bridge.CleanupBridgeIndicies[i] > bridgeIndex)
                                DecrementCleanupIndex(bridge, i);
            }

            SettingsData.Bridge orig = original.Bridges[bridgeIndex];
            original.Bridges.RemoveAt(bridgeIndex);
            // The entity is told which bridge went, after the list has already shrunk.
            entity.OnBridgeRemoved(toolPathIndex, bridgeIndex);

            ChangeRecord rec = new ChangeRecord();
            rec.ChangeType = ChangeType.RemoveBridge;
            rec.Entity = entity;
            rec.ToolPath = original;
            rec.Bridge = orig;
            rec.BridgeIndex = bridgeIndex;
            AddUndoRecord(rec);
            NotifyChange(rec, false);
        }

        /// <summary>
        /// Walks the links from last to first, because each RemoveBridgeLink removes position i
        /// from the parallel lists. The toolpath and bridge indices are read first because the link
        /// removal deletes them. The linked cleanup bridge is then removed, which renumbers links
        /// to later bridges on that cleanup toolpath.
        /// </summary>
        private void RemoveBridgeLinks(Entity entity, int toolPathIndex, int bridgeIndex)
        {
            CheckMultipleStepEnabled();
            SettingsData.Bridge clean =
                ((LinearToolPath)entity.GetRawToolPath(toolPathIndex)).Bridges[
                    bridgeIndex];
            for (int i = clean.CleanupBridgeIndicies.Count - 1; i >= 0; i--)
            {
                int index = clean.CleanupToolpathIndicies[i];
                int index2 = clean.CleanupBridgeIndicies[i];
                RemoveBridgeLink(entity, toolPathIndex, bridgeIndex, i);
                RemoveBridgeBase(entity, index, index2);
            }
        }

        /// <summary>
        /// Lowers one cleanup bridge index by one. The record's BridgeIndex holds the pair
        /// position, not a bridge index, so undo knows which entry to raise again.
        /// </summary>
        void DecrementCleanupIndex(SettingsData.Bridge bridge, int index)
        {
            CheckMultipleStepEnabled();
            IList<int> indecies = bridge.CleanupBridgeIndicies;
            indecies[index] = indecies[index] - 1;
            ChangeRecord rec = new ChangeRecord();
            rec.Bridge = bridge;
            rec.BridgeIndex = index;

            rec.ChangeType = ChangeType.DecrementCleanupBridgeIndex;
            AddUndoRecord(rec);
            NotifyChange(rec, false);
        }
        #endregion
    }
}
