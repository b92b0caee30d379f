using System;
using System.Collections.Generic;
using System.Linq;
using CaldaRen;
using CydeDor;
using SettingsData;

namespace ArtDataSet
{
    public partial class ArtTSDataBase : IEnumerable<Entity>, IDisposable
    {
        #region Clean-up pass imports and exports

        /// <summary>
        /// Adds a <see cref="ToolPath"/> to an <see cref="Entity"/> to serve as a clean-up pass
        /// </summary>
        /// <param name="entity">The <see cref="Entity"/> to add the clean-up pass to</param>
        /// <param name="toolpath">The <see cref="ToolPath"/> being added as the clean-up pass</param>
        /// <param name="previousPass">The <see cref="ToolPath"/> which is to be cleaned up</param>
        public void AddCleanupPassToolPath(Entity entity, ToolPath toolpath, ToolPath previousPass)
        {
            // The record holds both the new path and previousPass, so the link between them is
            // part of the recorded change.
            ChangeRecord change = new ChangeRecord();
            change.SetHashedRoot(entity);
            change.AddToolpath(toolpath);
            change.AddPreviousPass(previousPass);
            change.AddCauseChange(ChangeType.AddCleanupToolpath);
            // RemoveToolPath and RemoveThreadMill read this flag to unlink other paths before this
            // one is deleted.
            toolpath.IsCleanupPass = true;

            OpenContour c = entity as OpenContour;
            if (c != null)
            {
                lock (c.ToolPathLockObject)
                {
                    previousPass.CleanupPass = toolpath;
                    // An open contour only takes a LinearToolPath. Any other type throws
                    // InvalidCastException at this cast, and no record is added.
                    c.AddRawLinearToolPath((LinearToolPath)toolpath);
                    c.ToolpathsNeedUpdate = true;
                    // The new path is taken to be the last one, at index count minus one, so it is
                    // appended to cutOrder.
                    cutOrder.Add(new KeyValuePair<Entity, int>(c, c.LinearToolPathCount() - 1));
                }
            }
            else
            {
                ClosedShape cs = entity as ClosedShape;
                // Only open contours and closed shapes can take a clean-up pass. Anything else
                // throws before a record is added.
                if (cs == null)
                    throw new NotImplementedException("not permitted");

                lock (cs.ToolPathLockObject)
                {
                    previousPass.CleanupPass = toolpath;
                    int index;
                    // Raw paths on a closed shape are laid out as closed paths, then fills, then
                    // thread mills. Every index below is counted against that layout.
                    if (toolpath is ClosedToolPath)
                    {
                        cs.AddClosedRawToolPath((ClosedToolPath)toolpath);
                        cs.ToolpathsNeedUpdate = true;
                        // With no fills and no thread mills, the new closed path is the last raw
                        // path, so appending its index to cutOrder is enough.
                        if (cs.FillCount() == 0 && cs.ThreadMillCount() == 0)
                        {
                            cutOrder.Add(new KeyValuePair<Entity, int>(cs, cs.ClosedToolPathCount() - 1));
                        }
                        else
                        {
                            // Otherwise the new path sits in front of the fills or thread mills.
                            // cutOrder is copied before ReOrder so the record keeps the order as it was.
                            // Worked: 2 closed paths (after adding) give index 1.
                            change.SetOldToolpathOrder(new List<KeyValuePair<Entity, int>>(cutOrder));
                            index = cs.ClosedToolPathCount() - 1;
                            ReOrder(cs, index);
                        }
                    }
                    else if (toolpath is Engraving)
                    {
                        cs.AddEngravingRawToolPath((Engraving)toolpath);
                        cs.ToolpathsNeedUpdate = true;
                        if (cs.ThreadMillCount() == 0)
                        {
                            // This index assumes the new engraving is counted in FillCount. With 2
                            // closed paths and 3 fills after adding, it is 2 + 3 - 1 = 4.
                            cutOrder.Add(new KeyValuePair<Entity, int>(cs, cs.ClosedToolPathCount() + cs.FillCount() - 1));
                        }
                        else
                        {
                            // Thread mills follow this block, so the same snapshot-then-ReOrder
                            // step is taken as for closed paths.
                            change.SetOldToolpathOrder(new List<KeyValuePair<Entity, int>>(cutOrder));
                            index = cs.ClosedToolPathCount() + cs.FillCount() - 1;

                            ReOrder(cs, index);
                        }
                    }
                    else
                    {
                        cs.AddThreadMillRawToolPath((ThreadMill)toolpath);
                        // Thread mills are the last block, so the new one is the last raw path.
                        // Worked: 2 closed paths, 1 fill and 2 thread mills give 2 + 1 + 2 - 1 =
                        // 4.
                        cutOrder.Add(new KeyValuePair<Entity, int>(cs, cs.ClosedToolPathCount() + cs.FillCount() + cs.ThreadMillCount() - 1));
                    }
                }
            }
            AddChangeRecord(change);
            ApplyChangeRecord(change);
        }

        #endregion

        #region deletion of tool paths

        /// <summary>
        /// Removes all tool paths assigned to an <see cref="Entity"/>
        /// </summary>
        /// <param name="entity">The <see cref="Entity"/> to be processed</param>
        /// <param name="includeChildren"><see langword="true"/> if children (e.g. the holes in a closed shape) are to have their <see cref="ToolPath"/>s removed too</param>
        public void RemoveToolPaths(Entity entity, bool includeChildren = true)
        {
            if (entity == null) throw new ArgumentNullException("entity");

            ChangeRecord change = new ChangeRecord();
            List<ToolPath> oldtoolpaths = null;
            if (entity is OpenContour)
            {
                OpenContour o = (OpenContour)entity;
                // Returns without a record when there is nothing to remove, so no empty change is
                // added.
                if (o.LinearToolPathCount() == 0) return;
                oldtoolpaths = new List<ToolPath>(o.GetRawToolPaths());
                if (oldtoolpaths.Count == 0) return;
            }
            else if (entity is ClosedShape)
            {
                ClosedShape c = (ClosedShape)entity;
                if (includeChildren)
                {
                    // Children are cleared first through this method, so each child gets its own
                    // record before the parent's.
                    foreach (ClosedShape child in c.Holes) this.RemoveToolPaths(child);
                    foreach (OpenContour child in c.OpenContours) this.RemoveToolPaths(child);
                }
                oldtoolpaths = new List<ToolPath>(c.GetRawToolPaths());
                if (oldtoolpaths.Count == 0) return;
            }
            else if (entity is IComplexShape)
            {
                IComplexShape c = entity as IComplexShape;
                // Each component is cleared through this method. The complex shape's own paths are
                // only its additional tool paths.
                foreach (Entity child in c.ComponentShapes) this.RemoveToolPaths(child);
                oldtoolpaths = new List<ToolPath>();
                foreach (ToolPath tp in c.RawAdditionalToolpaths) oldtoolpaths.Add(tp);
            }
            else
                throw new System.NotImplementedException();

            // cutOrder is snapshotted for the record, then every entry of this entity is dropped.
            // Walking backwards keeps RemoveAt from skipping the entry after a removed one.
            change.SetOldToolpathOrder(new List<KeyValuePair<Entity, int>>(cutOrder));
            for (int i = cutOrder.Count - 1; i >= 0; i--)
                if (cutOrder[i].Key.EntityID == entity.EntityID) cutOrder.RemoveAt(i);
            entity.RemoveToolPaths();
            change.SetHashedRoot(entity);
            change.AddCauseChange(ChangeType.RemoveToolPaths);
            change.AddToolpaths(oldtoolpaths);
            AddChangeRecord(change);
            ApplyChangeRecord(change);
        }

        /// <summary>
        /// Removes a <see cref="ToolPath"/> from an <see cref="Entity"/>
        /// </summary>
        public void RemoveToolPath(Entity entity, int toolpathIndex)
        {
            if (entity == null) throw new ArgumentNullException("entity");

            ToolPath tp = entity.GetRawToolPath(toolpathIndex);
            if (entity is ClosedShape)
            {
                // Engravings and thread mills on a closed shape have their own removal methods.
                // Passing their index here throws before anything changes.
                if (tp is Engraving) throw new InvalidOperationException("Cannot remove engravings with this method. Use RemoveEngraving instead!");
                if (tp is ThreadMill) throw new InvalidOperationException("Cannot remove thread mills with this method. Use RemoveThreadMill instead!");
            }

            // A path that has a clean-up pass has that pass removed first. Each removal makes its
            // own record.
            if (tp.CleanupPass != null)
            {
                IList<ToolPath> list = entity.GetRawToolPaths();
                this.RemoveToolPath(entity, list.IndexOf(list[toolpathIndex].CleanupPass));
            }

            // If this path is itself a clean-up pass, the paths pointing at it are unlinked before
            // it goes.
            if (tp.IsCleanupPass) RemoveCleanupPass(entity, toolpathIndex);

            ChangeRecord change = new ChangeRecord();
            // cutOrder is copied before RemoveTPO shifts indices, so the record keeps the order from
            // before the removal.
            change.SetOldToolpathOrder(new List<KeyValuePair<Entity, int>>(cutOrder));
            RemoveTPO(entity, toolpathIndex);
            entity.RemoveToolPath(toolpathIndex);
            change.SetHashedRoot(entity);
            change.AddCauseChange(ChangeType.RemoveToolPath);
            change.AddIndex(toolpathIndex);
            change.AddPreviousPass(tp);
            AddChangeRecord(change);
            ApplyChangeRecord(change);
        }

        /// <summary>
        /// Clears the CleanupPass link on every path that points at the path at toolpathIndex, and
        /// records those paths as NonCleanupPaths. The path itself stays. An index at or past the
        /// end throws.
        /// </summary>
        void RemoveCleanupPass(Entity e, int toolpathIndex)
        {
            if (e == null) throw new ArgumentNullException("entity");

            IList<ToolPath> tps = e.GetRawToolPaths();
            if (toolpathIndex >= tps.Count) throw new ArgumentOutOfRangeException("toolpathIndex");

            ToolPath tp = tps[toolpathIndex];

            // ToList takes all matches before any link is cleared, so the loop does not change the
            // sequence it reads.
            List<ToolPath> others = tps.Where(t => (t.CleanupPass == tp)).ToList();
            foreach (ToolPath other in others) other.CleanupPass = null;
            ChangeRecord change = new ChangeRecord();
            change.AddCauseChange(ChangeType.RemoveCleanupLinks);
            change.NonCleanupPaths = others;
            change.AddToolpath(tp);
            change.SetHashedRoot(e);
            AddChangeRecord(change);
            ApplyChangeRecord(change);
        }
        #endregion

        #region Thread Milling
        /// <summary>
        /// Adds a <see cref="ThreadMill"/> node at the end of an <see cref="Entity"/>'s threadmilling <see cref="ToolPath"/> list.
        /// </summary>
        /// <param name="circle">The <see cref="ClosedShape"/> to add the threadmilling toolpath node to</param>
        /// <param name="threadMill">The <see cref="ThreadMill"/> to be added</param>
        public void AddThreadMill(ClosedShape circle, ThreadMill threadMill)
        {
            if (circle == null) throw new ArgumentNullException("circle");

            circle.AddThreadMillRawToolPath(threadMill);
            // Thread mills are the last block of raw paths, so the new one sits at the last raw
            // index.
            cutOrder.Add(new KeyValuePair<Entity, int>(circle, circle.GetRawToolPaths().Count - 1));
            ChangeRecord change = new ChangeRecord();
            change.SetHashedRoot(circle);
            change.AddToolpath(threadMill);
            change.AddCauseChange(ChangeType.AddThreadMill);
            AddChangeRecord(change);
            ApplyChangeRecord(change);
        }

        /// <summary>
        /// Removes one of a <see cref="ClosedShape"/>'s threadmill <see cref="ToolPath"/>s
        /// </summary>
        /// <param name="cs">The <see cref="ClosedShape"/> to remove the threadmilling from</param>
        /// <param name="toolpathIndex">The index of the thread mill to remove</param>
        public void RemoveThreadMill(ClosedShape cs, int toolpathIndex)
        {
            lock (cs.ToolPathLockObject)
            {
                // The index counts thread mills only, not raw paths; 0 is the first thread mill.
                if (toolpathIndex < 0 || toolpathIndex >= cs.ThreadMillCount()) throw new ArgumentOutOfRangeException("toolpathIndex");
                // Multiple undo is turned on only if it was off, and turned off in finally only by
                // the call that turned it on. The nested removals below then run inside one span,
                // and an outer caller's span is left open.
                bool hasMutli = isMultipleStepEnabled;
                if (!hasMutli) EnableMutipleUndo();

                try
                {
                    if (cs == null) throw new ArgumentNullException("the circle containing the thread mill");
                    ThreadMill tm = cs.GetThreadMill(toolpathIndex);
                    // A linked clean-up pass is removed first by a recursive call, which finds
                    // multiple undo already on and leaves it on.
                    if (tm.CleanupPass != null) this.RemoveThreadMill(cs, cs.GetThreadMillIndexOf((ThreadMill)tm.CleanupPass));
                    int index = cs.ClosedToolPathCount() + cs.FillCount() + toolpathIndex;
                    if (tm.IsCleanupPass) RemoveCleanupPass(cs, index);
                    // Prefills are removed from the highest index down, so each removal leaves the
                    // lower indices pointing at the same fills.
                    foreach (int i in tm.PrefillToolpathIndicies.OrderByDescending(x => x).ToList()) this.RemoveFill(cs, i);
                    // The raw index is worked out again because removing prefills lowered
                    // FillCount. Worked: 2 closed paths, 3 fills and thread mill 1 give 6 before;
                    // after 2 prefills go it is 2 + 1 + 1 = 4.
                    index = toolpathIndex + cs.ClosedToolPathCount() + cs.FillCount();
                    ChangeRecord change = new ChangeRecord();
                    change.SetOldToolpathOrder(new List<KeyValuePair<Entity, int>>(cutOrder));
                    RemoveTPO(cs, index);
                    cs.RemoveToolPath(index);
                    change.SetHashedRoot(cs);
                    change.AddCauseChange(ChangeType.RemoveThreadMill);
                    change.AddIndex(toolpathIndex);
                    change.AddPreviousPass(tm);
                    AddChangeRecord(change);
                    ApplyChangeRecord(change);
                }
                finally
                {
                    if (!hasMutli) DisableMutipleUndo();
                }
            }
        }

        /// <summary>
        /// Removes the cutOrder entry for path toolpathIndex of e and moves later entries of e down by
        /// one, each keeping its place in cutOrder. Other entities are untouched. Worked: entries for e
        /// at 0, 2 and 3, with toolpathIndex 2, become 0 and 2.
        /// </summary>
        void RemoveTPO(Entity e, int toolpathIndex)
        {
            for (int i = cutOrder.Count - 1; i >= 0; i--)
            {
                KeyValuePair<Entity, int> p = cutOrder[i];
                if (p.Key.EntityID != e.EntityID) continue;
                if (p.Value < toolpathIndex) continue;
                if (p.Value == toolpathIndex) cutOrder.RemoveAt(i);
                else
                {
                    cutOrder.RemoveAt(i);
                    // KeyValuePair is immutable, so the lowered entry is a new pair put back at
                    // the same position.
                    KeyValuePair<Entity, int> q = new KeyValuePair<Entity, int>(p.Key, p.Value - 1);
                    cutOrder.Insert(i, q);
                }
            }
        }

        #endregion

        #region Changing Cut Orders

        /// <summary>
        /// Replace the <see cref="ToolPath"/> cutting order for a sheet
        /// </summary>
        /// <param name="newCutOrder">The new cutting order</param>
        /// <param name="sheetNumber">The sheet to be changed</param>
        public void SetNewCutOrder(IEnumerable<KeyValuePair<Entity, int>> newCutOrder, int sheetNumber)
        {
            ChangeRecord change = new ChangeRecord();
            change.AddCauseChange(ChangeType.ChangeCutOrder);
            // The current list goes to the record and cutOrder becomes a copy, so the removals below do
            // not touch the list the record was given.
            change.SetOldToolpathOrder(cutOrder);

            cutOrder = new List<KeyValuePair<Entity, int>>(cutOrder);
            for (int i = cutOrder.Count - 1; i >= 0; i--)
            {
                Entity e = cutOrder[i].Key;
                // An entry is kept only when it is on another sheet and its entity, or the outside
                // shape it sits in, is still in Entities. Entries for this sheet and for entities
                // no longer present are dropped.
                if (e.SheetNumber != sheetNumber)
                {
                    bool isStillPresent = this.Entities.Contains(e.OutsideShape ?? e);

                    if (isStillPresent) continue;
                }
                cutOrder.RemoveAt(i);
            }
            // The new order for the sheet goes after all kept entries.
            cutOrder.AddRange(newCutOrder);
            AddChangeRecord(change);
            ApplyChangeRecord(change);
        }

        internal void SetCutOrderNoChange(IEnumerable<KeyValuePair<Entity, int>> newCutOrder)
        {
            ChangeRecord change = new ChangeRecord();
            change.AddCauseChange(ChangeType.ChangeCutOrder);
            change.SetOldToolpathOrder(cutOrder);
            // cutOrder becomes a new list, so neither the caller's sequence nor the list given to the
            // record is shared with it.
            cutOrder = new List<KeyValuePair<Entity, int>>(newCutOrder);
            AddChangeRecord(change);
            ApplyChangeRecord(change);
        }


        internal void AppendCutOrderNoChange(IEnumerable<KeyValuePair<Entity, int>> part)
        {
            // Null or empty input adds no record. The record is given the appended part, not the
            // whole of cutOrder.
            if (part == null || part.Count() == 0) return;
            ChangeRecord change = new ChangeRecord();
            change.AddCauseChange(ChangeType.AppendToCutOrder);
            change.SetOldToolpathOrder(part);
            cutOrder.AddRange(part);
            AddChangeRecord(change);
            ApplyChangeRecord(change);
        }
        #endregion

        #region replacement of lead-ins

        /// <summary>
        /// Replaces the <see cref="LeadinParameters">lead-in</see> and <see cref="LeadoutParameters">lead-out</see> of a <see cref="ClosedToolPath"/>
        /// </summary>
        /// <param name="entity">The <see cref="Entity"/> with the <see cref="ClosedToolPath"/> to be changed</param>
        /// <param name="toolPathIndex">The index of the <see cref="ClosedToolPath"/> to change</param>
        /// <param name="newSegmentIndex">The new starting segment</param>
        /// <param name="newPositionOnSegment">The new, fractional position on the starting segment</param>
        /// <param name="leadinParams">The new <see cref="LeadinParameters"/></param>
        /// <param name="leadoutParams">The new <see cref="LeadoutParameters"/></param>
        public void ReplaceLeadin(Entity entity, int toolPathIndex, int newSegmentIndex, double newPositionOnSegment, SettingsData.Toolpathing.LeadinParameters leadinParams, SettingsData.Toolpathing.LeadoutParameters leadoutParams)
        {
            lock (entity)
            {
                ChangeRecord change = new ChangeRecord();
                // Only a ClosedToolPath has a lead-in to replace. Any other path type throws
                // before a record is added.
                ClosedToolPath tp = entity.GetRawToolPaths()[toolPathIndex] as ClosedToolPath;
                if (tp == null) throw new ArgumentException("Cannot replace leadin for a non-closedtoolpath!", "entity");
                change.AddToolpath(tp);
                change.SetHashedRoot(entity);
                // The previous start point, lead-in and lead-out are captured, and the record is
                // added, before they are overwritten below.
                change.SetPreviousSegmentIndex(tp.StartSegmentNumber);
                change.SetPreviousPositionOnSegment(tp.StartPositionOnSegment);
                change.PreviousLeadinParameters = tp.Leadin;
                change.PreviousLeadoutParameters = tp.Leadout;
                change.AddCauseChange(ChangeType.ReplaceLeadin);
                AddChangeRecord(change);
                tp.StartSegmentNumber = newSegmentIndex;
                tp.StartPositionOnSegment = newPositionOnSegment;
                // New parameter objects are built from the arguments, so the path does not hold
                // the caller's instances.
                tp.SetLeadin(new SettingsData.Toolpathing.LeadinParameters(leadinParams));
                tp.SetLeadout(new SettingsData.Toolpathing.LeadoutParameters(leadoutParams));
                entity.ToolpathsNeedUpdate = true;
                ApplyChangeRecord(change);
            }
        }
        #endregion

        #region Move, scale and rotate

        /// <summary>
        /// XYZ Move
        /// </summary>
        public void Move(Entity entity, double dx, double dy, double dz)
        {
            if (entity == null) throw new ArgumentNullException("entity");

            // Records are generated before MoveInternal, so they hold the offsets from before the
            // move.
            ChangeRecord change = GenerateChangeRecord(entity);
            AddChangeRecord(change);

            List<ChangeRecord> processedChanges = new List<ChangeRecord>();
            if (entity is IComplexShape)
            {
                // Breadth-first walk: nested complex shapes are expanded, not recorded. Only
                // non-complex components get a record.
                List<Entity> components = new List<Entity>(((IComplexShape)entity).ComponentShapes);

                while (components.Count > 0)
                {
                    Entity e = components[0];
                    components.RemoveAt(0);
                    if (e is IComplexShape)
                        components.AddRange(((IComplexShape)e).ComponentShapes);
                    else
                    {
                        ChangeRecord chgrcd = GenerateChangeRecord(e);
                        AddChangeRecord(chgrcd);
                        processedChanges.Add(chgrcd);
                    }

                }
            }

            entity.RawMove(dx, dy, dz);

            // Component records are applied before the root's.
            foreach (ChangeRecord chgrcd in processedChanges)
                ApplyChangeRecord(chgrcd);

            ApplyChangeRecord(change);

        }

        /// <summary>
        /// Move entities to target layer
        /// </summary>
        public bool MoveEntitesToLayer(IList<Entity> entites, string targetLayer, bool showMsg)
        {
            // With IsATPLoaded, the layer is looked up in LayersLibrary directly. Otherwise a
            // layer missing from LayerSet counts as not locked.
            if (
                ((SettingsData.Globals.IsATPLoaded == true) && (LayersLibrary[targetLayer].Locked == true))
                || ((SettingsData.Globals.IsATPLoaded == false) && (LayerSet.ContainsKey(targetLayer) == true) && (LayerSet[targetLayer].Locked == true))
                )
            {
                if (showMsg)
                    ArtMessageBox.MessageBoxEx.Show(String.Format(Localization.GetStringEx("IDS_LAYER_N_LOCKED", "The layer \"{0}\" is locked."), targetLayer) + Localization.GetString("IDS_MOVE_LAYER_NOT_SUCCEED"), Localization.GetString("IDS_WARNING"), System.Windows.Forms.MessageBoxButtons.OK);
                return false;
            }

            // Multiple undo is turned on only if it was off, and turned off only by this call, so
            // an outer caller's span stays open.
            bool turnedOnHere = !this.IsMultipleStepEnabled;
            if (turnedOnHere) this.EnableMutipleUndo();
            foreach (Entity e in entites)
                this.SetLayer(e, targetLayer);
            if (turnedOnHere) this.DisableMutipleUndo();

            return true;
        }

        /// <summary>
        /// Snapshots DX, DY, DZ and DTheta of e. For a closed shape it also snapshots each child,
        /// holes first, then open contours. Worked: 2 holes and 3 open contours give arrays of 5,
        /// with the contours at 2, 3 and 4.
        /// </summary>
        static ChangeRecord GenerateChangeRecord(Entity e)
        {
            ChangeRecord change = new ChangeRecord();
            change.AddCauseChange(ChangeType.Move);
            change.SetPreviousDX(e.DX);
            change.SetPreviousDY(e.DY);
            change.SetPreviousDZ(e.DZ);
            change.SetPreviousDTheta(e.DTheta);
            change.SetHashedRoot(e);
            ClosedShape theClosedShape = e as ClosedShape;
            if (theClosedShape != null)
            {
                List<ClosedShape> holes = new List<ClosedShape>(theClosedShape.Holes);
                List<OpenContour> ocombines = new List<OpenContour>(theClosedShape.OpenContours);
                int count = holes.Count + ocombines.Count;
                change.AddPreviousDx(new double[count]);
                change.AddPreviousDy(new double[count]);
                change.AddPreviousDz(new double[count]);
                change.AddPreviousDTheta(new double[count]);
                for (int i = 0; i < holes.Count; i++)
                {
                    change.PreviousDXs[i] = holes[i].DX;
                    change.PreviousDYs[i] = holes[i].DY;
                    change.PreviousDZs[i] = holes[i].DZ;
                    change.PreviousDThetas[i] = holes[i].DTheta;
                }

                int j = 0;
                for (int i = holes.Count; i < count; i++)
                {
                    change.PreviousDXs[i] = ocombines[j].DX;
                    change.PreviousDYs[i] = ocombines[j].DY;
                    change.PreviousDZs[i] = ocombines[j].DZ;
                    change.PreviousDThetas[i] = ocombines[j].DTheta;
                    j++;
                }
            }
            return change;
        }

        /// <summary>
        /// Scale entity to by move between X/Y/Z with scale ratio 
        /// </summary> 
        /// <param name="entity">The entity to scale</param>
        /// <param name="scale">scale ratio</param>
        public void ScaleEntity(Entity entity, DPoint3D scale)
        {
            // Scales about the bounds centre in X and Y but at ZMin, so the bottom stays at its
            // height. Worked: ZMin 0, ZMax 10 and a Z scale of 2 give 0 to 20.
            Bounds bounds = new Bounds(entity.Bounds);
            DPoint3D center = bounds.Center;
            center.Z = bounds.ZMin;
            this.ScaleEntity(entity, scale, center);
        }

        /// <summary>
        /// Scale entity to by move between X/Y/Z with scale ratio 
        /// </summary> 
        /// <param name="entity">The entity to scale</param>
        /// <param name="scale">scale ratio</param>
        /// <param name="center">scale center</param>
        public void ScaleEntity(Entity entity, DPoint3D scale, DPoint3D center)
        {
            if (entity == null) throw new ArgumentNullException("entity");

            // The children are copied before scaling. Here holes holds the open contours and
            // combines holds the closed holes.
            IList<OpenContour> holes = new List<OpenContour>();
            IList<ClosedShape> combines = new List<ClosedShape>();
            ClosedShape theClosedShape = entity as ClosedShape;
            if (theClosedShape != null)
            {
                holes = new List<OpenContour>(theClosedShape.OpenContours);
                combines = new List<ClosedShape>(theClosedShape.Holes);
            }

            // The raw segments are recorded before ScaleInternal changes them.
            ChangeRecord change = new ChangeRecord();
            change.AddRawSegmentsChange(entity.RawSegments);
            change.SetHashedRoot(entity);
            change.AddCauseChange(ChangeType.ModifyShape);
            AddChangeRecord(change);

            entity.RawScaleFrom(center, scale);
            ApplyChangeRecord(change);

            IList<DSegment2D> tt = entity.Segments;
            if (theClosedShape != null)
            {
                // Children are scaled about the same centre as the parent, so they keep their
                // place inside it. Each child gets its own record.
                foreach (OpenContour hole in holes)
                    this.ScaleEntity(hole, scale, center);

                foreach (ClosedShape combine in combines)
                    this.ScaleEntity(combine, scale, center);

            }
        }

        /// <summary>
        /// Rotate entity
        /// </summary>
        public void Rotate(Entity entity, double xCentre, double yCentre, double radians)
        {
            if (entity == null) throw new ArgumentNullException("entity");

            // As in Move, records are taken before RotateInternal, and component records are
            // applied before the root's.
            ChangeRecord change = GenerateChangeRecord(entity);
            AddChangeRecord(change);
            List<ChangeRecord> processedChanges = new List<ChangeRecord>();
            if (entity is IComplexShape)
            {
                List<Entity> components = new List<Entity>(((IComplexShape)entity).ComponentShapes);

                while (components.Count > 0)
                {
                    Entity e = components[0];
                    components.RemoveAt(0);
                    if (e is IComplexShape)
                        components.AddRange(((IComplexShape)e).ComponentShapes);
                    else
                    {
                        ChangeRecord chgrcd = GenerateChangeRecord(e);
                        AddChangeRecord(chgrcd);
                        processedChanges.Add(chgrcd);
                    }

                }
            }

            entity.RawRotate(xCentre, yCentre, radians);

            foreach (ChangeRecord chgrcd in processedChanges)
                ApplyChangeRecord(chgrcd);

            ApplyChangeRecord(change);
        }

        #endregion

        #region Hierarchy

        /// <summary>
        /// Detaches all holes and open contours from a <see cref="ClosedShape"/> and makes them top-level outside shapes
        /// </summary>
        /// <param name="entity">The <see cref="ClosedShape"/> whose children are released</param>
        public void RemoveHierarchy(ClosedShape entity)
        {
            if (entity == null) throw new ArgumentNullException("entity");
            // Grouped entities are rejected before anything changes.
            if (GetContainingGroup(entity) != null) throw new ArgumentException("The entity belongs to a group.", "entity");

            // Nothing is recorded when there are no children.
            if (entity.InternalOpenContours().Count > 0 || entity.InternalHoles().Count > 0)
            {
                ChangeRecord change = new ChangeRecord();
                change.AddCauseChange(ChangeType.RemoveHierarchy);
                // Copies of the child lists go into the record before the internal lists are
                // cleared. The loops below read those copies.
                change.AddPreviousOpenContours(new List<OpenContour>(entity.OpenContours));
                change.AddPreviousHoles(new List<ClosedShape>(entity.Holes));
                change.SetHashedRoot(entity);
                AddChangeRecord(change);
                entity.InternalHoles().Clear();
                entity.InternalOpenContours().Clear();
                foreach (ClosedShape hole in change.PreviousHoles)
                {
                    entities.Add(hole.EntityID, hole);
                    childEntities.Remove(hole.EntityID);
                    // Each released child becomes an outside shape with no parent. Its ID moves
                    // from childEntities to entities, the reverse of AddChildElement.
                    hole.IsOutsideShape = true;
                    hole.SetOutsideShape(null);
                }
                foreach (OpenContour contour in change.PreviousOpenContours)
                {
                    entities.Add(contour.EntityID, contour);
                    childEntities.Remove(contour.EntityID);
                    contour.IsOutsideShape = true;
                    contour.SetOutsideShape(null);
                }
                ApplyChangeRecord(change);
            }
        }

        /// <summary>
        /// Places an <see cref="Entity"/> inside an outside <see cref="ClosedShape"/> as one of its children
        /// </summary>
        /// <param name="outside">The outside <see cref="ClosedShape"/></param>
        /// <param name="inside">The <see cref="Entity"/> to become a child</param>
        public void AddChildElement(ClosedShape outside, Entity inside)
        {
            if (outside == null) throw new ArgumentNullException("outside");
            if (inside == null) throw new ArgumentNullException("inside");
            if (GetContainingGroup(inside) != null) throw new ArgumentException("The entity belongs to a group.", "inside");

            if (!outside.IsOutsideShape) Negate(outside);
            if (IsSelected(inside)) UnSelectItem(inside);

            ClosedShape hole = inside as ClosedShape;
            // A closed shape being nested first releases its own holes and open contours to top
            // level, so it enters with no children.
            if (hole != null) RemoveHierarchy(hole);
            if (inside.IsOutsideShape) Negate(inside);

            if (hole != null)
                outside.InternalHoles().Add(hole);
            else
                outside.InternalOpenContours().Add((OpenContour)inside);

            ChangeRecord change = new ChangeRecord();
            change.AddCauseChange(ChangeType.AddChildElement);
            change.SetHashedRoot(outside);
            change.AddChildEntity(inside);
            // The child's ID moves from entities to childEntities, the reverse of RemoveHierarchy.
            entities.Remove(inside.EntityID);
            childEntities.Add(inside.EntityID, inside);
            inside.SetOutsideShape(outside);
            AddChangeRecord(change);
            ApplyChangeRecord(change);
        }

        #endregion

        #region Joining

        /// <summary>
        /// Joins two <see cref="OpenContour"/>s end to start into a single <see cref="Entity"/>
        /// </summary>
        /// <param name="contour1">The first contour; its end must meet the start of <paramref name="contour2"/></param>
        /// <param name="contour2">The second contour</param>
        /// <param name="tolerance">The largest distance at which end points count as meeting</param>
        /// <returns>The joined <see cref="Entity"/>, a <see cref="ClosedShape"/> if the result closes</returns>
        public Entity Join(OpenContour contour1, OpenContour contour2, double tolerance)
        {
            if (contour1 == null) throw new ArgumentNullException("contour1");
            if (contour2 == null) throw new ArgumentNullException("contour2");
            // Both contours must be non-empty, on the same layer and keys of entities. The last point of
            // contour1 must lie within tolerance of the first point of contour2. Any failure
            // throws before anything changes. Worked: with tolerance 0.01, an end at (10, 0) and a
            // start at (10, 0.005) meet.
            if (contour1.Layer != contour2.Layer) throw new ArgumentException("The contours are on different layers.", "contour2");
            if (contour1.Segments.Count == 0) throw new ArgumentException("The contour has no segments.", "contour1");
            if (contour2.Segments.Count == 0) throw new ArgumentException("The contour has no segments.", "contour2");
            if (!entities.ContainsKey(contour1.EntityID)) throw new ArgumentException("The contour is not a top-level entity.", "contour1");
            if (!entities.ContainsKey(contour2.EntityID)) throw new ArgumentException("The contour is not a top-level entity.", "contour2");
            if (!contour1.Segments[contour1.Segments.Count - 1].P23D.IsWithinDistance(contour2.Segments[0].P13D, tolerance))
                throw new ArgumentException("The end of the contour does not meet the start of the other contour.", "contour1");

            Group group = GetContainingGroup(contour1);
            // Both contours must share one group or be in none; two nulls compare equal.
            if (!ReferenceEquals(group, GetContainingGroup(contour2))) throw new ArgumentException("The contours belong to different groups.", "contour1");

            IList<Entity> groupMembers = null;
            if (group != null)
            {
                // The group is broken up first and rebuilt at the end without the two contours.
                groupMembers = UngroupIgnoreLinks(group);
                groupMembers = new List<Entity>(CaldaRen.DelegateTypes.DelegateFunctions.Filter<Entity>(groupMembers, e => e != contour1 && e != contour2));
            }

            ChangeRecord change = new ChangeRecord();
            change.AddPreviousEntities(new Entity[2]);
            change.PreviousEntities[0] = contour1;
            change.PreviousEntities[1] = contour2;
            change.AddCauseChange(ChangeType.Join);
            // The result is a ClosedShape only when the end of contour2 also comes back within
            // tolerance of the start of contour1.
            if (contour2.Segments[contour2.Segments.Count - 1].P23D.IsWithinDistance(contour1.Segments[0].P13D, tolerance))
                change.SetHashedRoot(new ClosedShape());
            else
                change.SetHashedRoot(new OpenContour());

            // contour1's segments are duplicated, so the contour1 kept in PreviousEntities is not
            // edited by the snapping below.
            change.Entity.SetSegmentsInternal(new List<DSegment2D>(DSegment2D.Duplicate(contour1.Segments)));

            // The last segment's end is set exactly onto contour2's start, closing the gap the
            // tolerance allowed. For an arc, the bulge is read before and written back after, so
            // the arc keeps its bulge.
            DArc2D lastArc = change.Entity.RawSegments[change.Entity.RawSegments.Count - 1] as DArc2D;
            if (!ReferenceEquals(lastArc, null))
            {
                double bulge = lastArc.Bulge;
                lastArc.P2 = contour2.Segments[0].P1;
                lastArc.Bulge = bulge;
            }
            else
                change.Entity.RawSegments[change.Entity.RawSegments.Count - 1].P2 = contour2.Segments[0].P1;

            foreach (DSegment2D segment in contour2.Segments)
                change.Entity.RawSegments.Add(segment);

            if (change.Entity is ClosedShape)
            {
                DArc2D firstArc = change.Entity.RawSegments[0] as DArc2D;
                if (!ReferenceEquals(firstArc, null))
                {
                    double bulge = firstArc.Bulge;
                    firstArc.P1 = change.Entity.RawSegments[change.Entity.RawSegments.Count - 1].P2;
                    firstArc.Bulge = bulge;
                }
                else
                    change.Entity.RawSegments[0].P1 = change.Entity.RawSegments[change.Entity.RawSegments.Count - 1].P2;
            }

            // Layer, sheet and properties come from contour1 only. The layers are equal by the
            // check above.
            change.Entity.Layer = contour1.Layer;
            change.Entity.setSheetNumberSilently(contour1.SheetNumber);
            if (contour1.Properties != null)
            {
                foreach (KeyValuePair<string, CProp> property in contour1.Properties)
                {
                    // An existing key gets a new CProp built from contour1's name and value. A new
                    // key takes contour1's CProp instance.
                    if (change.Entity.Properties.ContainsKey(property.Key))
                        change.Entity.Properties[property.Key] = new CProp(property.Value.Name, property.Value.Value);
                    else
                        change.Entity.Properties.Add(property.Key, property.Value);
                }
            }

            // Both contours leave entities and selectedIndividualEntities, and the joined entity is
            // added to entities before the record is added.
            entities.Remove(contour1.EntityID);
            entities.Remove(contour2.EntityID);
            if (selectedIndividualEntities.ContainsKey(contour1.EntityID)) selectedIndividualEntities.Remove(contour1.EntityID);
            if (selectedIndividualEntities.ContainsKey(contour2.EntityID)) selectedIndividualEntities.Remove(contour2.EntityID);
            entities.Add(change.Entity.EntityID, change.Entity);
            AddChangeRecord(change);
            ApplyChangeRecord(change);

            if (group != null)
            {
                // The joined entity takes the place of the two contours in the rebuilt group.
                groupMembers.Add(change.Entity);
                this.Group(groupMembers);
            }
            return change.Entity;
        }

        #endregion
    }
}
