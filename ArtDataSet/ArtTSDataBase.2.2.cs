/*
 * Reverses recorded edits, trims the undo history, finds entities near a point and keeps selection
 * state for a drawing database of entities, tool paths, groups and layers. Undo takes the newest
 * compound step from dg() and hands each of its ChangeRecords to UndoChange, which rebuilds the
 * collections that record touched and then passes the record to di with true. The selection
 * methods edit cl and cm and pass a SelectionChanged record to di with false, and Clear does the
 * same with a Clear record. The hit-test methods take distances from ep or eq and keep the
 * smallest one below maxDistance, with ties keeping the first found.
 */
namespace ArtDataSet {
    using CaldaRen;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public partial class ArtTSDataBase : IEnumerable<Entity>, IEnumerable {
        /// <summary>
        /// Gets the tool paths that feed a cleanup chain. From the path at index it walks back
        /// through a chain of cleanup passes, where each pass is found as the CleanupPass of some
        /// earlier path, until it reaches a path that is not a cleanup pass. It then returns every
        /// path before the last pass visited whose CleanupPass is that pass. Example: A.CleanupPass
        /// = B and B.CleanupPass = C, with B and C cleanup passes at 1 and 2. With index 2 the walk
        /// goes C to B to A and returns [A].
        /// </summary>
        private IList<ToolPath> GetCleanedToolPaths(Entity entity, int index) {
            ToolPath path = entity.GetRawToolPath(index);
            // If the starting path is not a cleanup pass the loop never runs, so the result is the
            // earlier paths whose CleanupPass is the starting path itself.
            ToolPath cleanupPass = path;
            int cleanupIndex = index;
            int pathIndex = index;
            while (path.IsCleanupPass) {
                cleanupPass = path;
                cleanupIndex = pathIndex;
                if (cleanupIndex == 0) {
                    return new List<ToolPath>();
                }
                // Only paths before the current one are searched, so each step moves strictly
                // toward index 0 and the walk ends.
                for (int i = cleanupIndex - 1; i >= 0; i--) {
                    ToolPath rawToolPath = entity.GetRawToolPath(i);
                    if (rawToolPath.CleanupPass == path) {
                        path = rawToolPath;
                        pathIndex = i;
                        break;
                    }
                    // Nothing from cleanupIndex - 1 down to 0 points at this cleanup pass, so the
                    // chain is broken and nothing is returned. When cleanupIndex is 0 this loop
                    // would not run, so that case returns before it.
                    if (i == 0) {
                        return new List<ToolPath>();
                    }
                }
            }
            // Only indices below cleanupIndex are scanned, so later paths that point at the same
            // pass are not returned.
            List<ToolPath> list = new List<ToolPath>();
            for (int j = 0; j < cleanupIndex; j++) {
                ToolPath item = entity.GetRawToolPath(j);
                if (item.CleanupPass == cleanupPass) {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Undo is refused while IsMultipleStepEnabled is set, and also when dg() holds no steps.
        /// </summary>
        public void Undo() {
            if (this.IsMultipleStepEnabled) {
                throw new ApplicationException("Cannot undo when in compound-statement recording mode.");
            }
            if (this.dg().Count <= 0) {
                throw new ApplicationException("There are no previous operations to undo.");
            }
            // The records of the newest step are undone in the order they are stored, and the step
            // is removed only after all of them succeed. If any record throws, the records before
            // it stay undone and the step stays in dg().
            foreach (ChangeRecord record in this.dg()[this.dg().Count - 1]) {
                this.UndoChange(record);
            }
            this.dg().RemoveAt(this.dg().Count - 1);
        }

        /// <summary>
        /// Puts the database back to how it was before one ChangeRecord. Most cases reverse an
        /// append by removing the last element and reverse a removal by inserting at the stored
        /// index, so records must be undone while those lists still have the shape the edit left
        /// them in.
        /// </summary>
        private void UndoChange(ChangeRecord record) {
            switch (record.Type) {
                // The added tool path is taken to be the last one in the entity's list, and the
                // last entry of ck is dropped with it. An unsupported entity type throws before ck
                // is changed.
                case ChangeType.AddToolPath: {
                    if (record.Entity is OpenContour) {
                        OpenContour entity = (OpenContour) record.Entity;
                        entity.RawToolPaths.RemoveAt(entity.RawToolPaths.Count - 1);
                        record.Entity.ToolpathsNeedUpdate = true;
                    }
                    else if (record.Entity is ClosedShape) {
                        ClosedShape shape3 = (ClosedShape) record.Entity;
                        shape3.ky().RemoveAt(shape3.ky().Count - 1);
                        record.Entity.ToolpathsNeedUpdate = true;
                    }
                    else if (record.Entity is SimpleText) {
                        SimpleText text = (SimpleText) record.Entity;
                        text.RawTextToolPaths.RemoveAt(text.RawTextToolPaths.Count - 1);
                        // SimpleText calls uj(true) here instead of setting ToolpathsNeedUpdate.
                        text.uj(true);
                    }
                    else {
                        throw new NotSupportedException();
                    }
                    this.ck.RemoveAt(this.ck.Count - 1);
                    break;
                }
                // The removed paths are appended at the end of each list, not put back at their
                // old positions. For OpenContour and SimpleText every path must be a
                // LinearToolPath, or the cast throws. For ClosedShape, ClosedToolPaths go to ky()
                // and anything else is cast to Engraving and goes to la().
                case ChangeType.RemoveToolPaths: {
                    if (record.Entity is OpenContour) {
                        OpenContour contour = record.Entity as OpenContour;
                        foreach (ToolPath path in record.PreviousToolPaths) {
                            contour.RawToolPaths.Add((LinearToolPath) path);
                        }
                    }
                    else if (record.Entity is ClosedShape) {
                        ClosedShape shape = record.Entity as ClosedShape;
                        foreach (ToolPath path2 in record.PreviousToolPaths) {
                            ClosedToolPath item = path2 as ClosedToolPath;
                            if (item != null) {
                                shape.ky().Add(item);
                            }
                            else {
                                shape.la().Add((Engraving) path2);
                            }
                        }
                    }
                    else if (record.Entity is SimpleText) {
                        SimpleText text = record.Entity as SimpleText;
                        foreach (ToolPath path3 in record.PreviousToolPaths) {
                            text.RawTextToolPaths.Add((LinearToolPath) path3);
                        }
                    }
                    else {
                        throw new NotSupportedException();
                    }
                    // ck is rebuilt from the record's saved cut order, not edited entry by entry.
                    this.RestoreCutOrder(record.PreviousCutOrder);
                    record.Entity.ToolpathsNeedUpdate = true;
                    break;
                }
                // This is the single-path form and inserts at PreviousToolpathIndex. Any entity
                // that is neither OpenContour nor ClosedShape is cast to SimpleText, so another
                // type throws InvalidCastException.
                case ChangeType.RemoveToolPath: {
                    if (record.Entity is OpenContour) {
                        ((OpenContour) record.Entity).RawToolPaths.Insert(record.PreviousToolpathIndex, (LinearToolPath) record.PreviousToolPath);
                    }
                    else if (record.Entity is ClosedShape) {
                        ((ClosedShape) record.Entity).ky().Insert(record.PreviousToolpathIndex, (ClosedToolPath) record.PreviousToolPath);
                    }
                    else {
                        ((SimpleText) record.Entity).RawTextToolPaths.Insert(record.PreviousToolpathIndex, (LinearToolPath) record.PreviousToolPath);
                    }
                    this.RestoreCutOrder(record.PreviousCutOrder);
                    record.Entity.ToolpathsNeedUpdate = true;
                    break;
                }
                case ChangeType.ChangeCutOrder: {
                    // ck becomes a new list copied from the record, so later edits to ck do not
                    // change the stored cut order.
                    this.ck = new List<KeyValuePair<Entity, int>>(record.PreviousCutOrder);
                    break;
                }
                // Only the number of entries in PreviousCutOrder is used. Example: ck holds 5
                // entries and the record holds 2, so entries 3 and 4 are removed from the end.
                case ChangeType.AppendToCutOrder: {
                    int count = record.PreviousCutOrder.Count<KeyValuePair<Entity, int>>();
                    this.ck.RemoveRange(this.ck.Count - count, count);
                    break;
                }
                case ChangeType.ReplaceLeadin: {
                    // Restores where the closed path starts and hands the saved lead-in and
                    // lead-out parameters to ml and mm.
                    ClosedToolPath path4 = (ClosedToolPath) record.ToolPath;
                    path4.StartSegmentNumber = record.PreviousSegmentIndex;
                    path4.StartPositionOnSegment = record.PreviousPositionOnSegment;
                    path4.ml(record.PreviousLeadinParameters);
                    path4.mm(record.PreviousLeadoutParameters);
                    record.Entity.ToolpathsNeedUpdate = true;
                    break;
                }
                // The bridge goes back at BridgeIndex, so the bridges after it move up one place.
                case ChangeType.RemoveBridge: {
                    ((LinearToolPath) record.ToolPath).Bridges.Insert(record.BridgeIndex, record.Bridge);
                    record.Entity.ToolpathsNeedUpdate = true;
                    break;
                }
                case ChangeType.AddBridge: {
                    ((LinearToolPath) record.ToolPath).Bridges.Remove(record.Bridge);
                    record.Entity.OnBridgeRemoved(record.ToolpathIndex, record.BridgeIndex);
                    break;
                }
                case ChangeType.AddBridgeLink: {
                    // CleanupBridgeIndicies and CleanupToolpathIndicies are edited in step, so
                    // each position in one list matches the same position in the other. Undoing an
                    // added link drops the last pair.
                    record.Bridge.CleanupBridgeIndicies.RemoveAt(record.Bridge.CleanupBridgeIndicies.Count - 1);
                    record.Bridge.CleanupToolpathIndicies.RemoveAt(record.Bridge.CleanupToolpathIndicies.Count - 1);
                    break;
                }
                case ChangeType.RemoveBridgeLink: {
                    // Puts the pair back at PreviousIndex in both lists so they stay aligned.
                    record.Bridge.CleanupBridgeIndicies.Insert(record.PreviousIndex, record.BridgeIndex);
                    record.Bridge.CleanupToolpathIndicies.Insert(record.PreviousIndex, record.PreviousToolpathIndex);
                    break;
                }
                // These records cannot be reversed. A throw here stops Undo partway through a
                // step.
                case ChangeType.None:
                case ChangeType.SelectionChanged: {
                    throw new InvalidOperationException("Cannot Undo that operation.");
                }
                case ChangeType.Clear: {
                    throw new NotSupportedException();
                }
                // Re-attaches each saved hole and open contour to its parent: IsOutsideShape is
                // set to false and oe gets the parent. Its ID moves from ci to cj, and it is
                // removed from cl if it is there.
                case ChangeType.RemoveHierarchy: {
                    ClosedShape parentClosed = (ClosedShape) record.Entity;
                    foreach (ClosedShape shape2 in record.PreviousHoles) {
                        parentClosed.kw().Add(shape2);
                        shape2.IsOutsideShape = false;
                        shape2.oe(parentClosed);
                        this.ci.Remove(shape2.EntityID);
                        this.cj.Add(shape2.EntityID, shape2);
                        if (this.cl.ContainsKey(shape2.EntityID)) {
                            this.cl.Remove(shape2.EntityID);
                        }
                    }
                    foreach (OpenContour contour2 in record.PreviousOpenContours) {
                        parentClosed.kx().Add(contour2);
                        contour2.IsOutsideShape = false;
                        contour2.oe(parentClosed);
                        this.ci.Remove(contour2.EntityID);
                        this.cj.Add(contour2.EntityID, contour2);
                        if (this.cl.ContainsKey(contour2.EntityID)) {
                            this.cl.Remove(contour2.EntityID);
                        }
                    }
                    break;
                }
                // The child is removed from kx() or kw() depending on its type, oe is given null,
                // and its ID moves from cj back to ci.
                case ChangeType.AddChildElement: {
                    if (record.ChildEntity is OpenContour) {
                        ((ClosedShape) record.Entity).kx().Remove((OpenContour) record.ChildEntity);
                    }
                    else {
                        ((ClosedShape) record.Entity).kw().Remove((ClosedShape) record.ChildEntity);
                    }
                    record.ChildEntity.oe(null);
                    this.ci.Add(record.ChildEntity.EntityID, record.ChildEntity);
                    this.cj.Remove(record.ChildEntity.EntityID);
                    break;
                }
                case ChangeType.DeleteChildElement: {
                    // The child goes back at PreviousIndex in OpenContours or Holes, and its ID is
                    // added to cj.
                    if (record.ChildEntity is OpenContour) {
                        ((ClosedShape) record.Entity).OpenContours.Insert(record.PreviousIndex, (OpenContour) record.ChildEntity);
                    }
                    else {
                        ((ClosedShape) record.Entity).Holes.Insert(record.PreviousIndex, (ClosedShape) record.ChildEntity);
                    }
                    this.cj.Add(record.ChildEntity.EntityID, record.ChildEntity);
                    break;
                }
                case ChangeType.Negate: {
                    // Negation is its own inverse, so undoing it flips the flag again.
                    record.Entity.IsOutsideShape = !record.Entity.IsOutsideShape;
                    break;
                }
                // Undoing an Add of an entity that sits in a group throws. Otherwise the entity
                // leaves ci, cl (if present) and the dc entry for its layer. A ClosedShape's holes
                // and open contours also leave cj and the dc entries for their own layers.
                case ChangeType.Add: {
                    if (this.GetContainingGroup(record.Entity) != null) {
                        throw new ApplicationException("No code to handle adding invidividual entities from a group");
                    }
                    this.ci.Remove(record.Entity.EntityID);
                    if (this.cl.ContainsKey(record.Entity.EntityID)) {
                        this.cl.Remove(record.Entity.EntityID);
                    }
                    this.dc[record.Entity.Layer].Remove(record.Entity.EntityID);
                    ClosedShape addedShape = record.Entity as ClosedShape;
                    if (addedShape != null) {
                        foreach (ClosedShape shape6 in addedShape.Holes) {
                            this.cj.Remove(shape6.EntityID);
                            this.dc[shape6.Layer].Remove(shape6.EntityID);
                        }
                        foreach (OpenContour contour in addedShape.OpenContours) {
                            this.cj.Remove(contour.EntityID);
                            this.dc[contour.Layer].Remove(contour.EntityID);
                        }
                    }
                    break;
                }
                case ChangeType.Delete: {
                    // This mirrors the Add case: the entity and, for a ClosedShape, each hole and
                    // open contour are added back. An ID that is already present may make Add
                    // throw, depending on the collection type.
                    this.ci.Add(record.Entity.EntityID, record.Entity);
                    this.dc[record.Entity.Layer].Add(record.Entity.EntityID, record.Entity);
                    ClosedShape deletedShape = record.Entity as ClosedShape;
                    if (deletedShape != null) {
                        foreach (ClosedShape shape7 in deletedShape.Holes) {
                            this.cj.Add(shape7.EntityID, shape7);
                            this.dc[shape7.Layer].Add(shape7.EntityID, shape7);
                        }
                        foreach (OpenContour contour4 in deletedShape.OpenContours) {
                            this.cj.Add(contour4.EntityID, contour4);
                            this.dc[contour4.Layer].Add(contour4.EntityID, contour4);
                        }
                    }
                    break;
                }
                case ChangeType.Join: {
                    // Only the first two entries of PreviousEntities are restored, and the joined
                    // entity is removed from ci.
                    this.ci.Remove(record.Entity.EntityID);
                    this.ci.Add(record.PreviousEntities[0].EntityID, record.PreviousEntities[0]);
                    this.ci.Add(record.PreviousEntities[1].EntityID, record.PreviousEntities[1]);
                    break;
                }
                case ChangeType.Reverse: {
                    ((OpenContour) record.Entity).rl();
                    break;
                }
                case ChangeType.Move:
                case ChangeType.Rotate: {
                    // The entity gets the saved deltas first. For a ClosedShape the per-child
                    // arrays list the holes first and then the open contours. Example: with 2
                    // holes and 3 open contours the holes use entries 0 and 1 and the open
                    // contours use entries 2, 3 and 4.
                    record.Entity.__n67e6b69613d624bbf70624f3(record.PreviousDX, record.PreviousDY, record.PreviousDZ, record.PreviousDTheta);
                    record.Entity.SegmentsNeedUpdate = true;
                    ClosedShape movedShape = record.Entity as ClosedShape;
                    if (movedShape != null) {
                        int index;
                        // The loops index into copies of Holes and OpenContours taken before any
                        // child is moved.
                        List<ClosedShape> holes = new List<ClosedShape>(movedShape.Holes);
                        List<OpenContour> openContours = new List<OpenContour>(movedShape.OpenContours);
                        for (index = 0; index < holes.Count; index++) {
                            holes[index].__n67e6b69613d624bbf70624f3(record.PreviousDXs[index], record.PreviousDYs[index], record.PreviousDZs[index], record.PreviousDThetas[index]);
                            holes[index].SegmentsNeedUpdate = true;
                        }
                        index = 0;
                        int offsetIndex = holes.Count;
                        while (index < openContours.Count) {
                            openContours[index].__n67e6b69613d624bbf70624f3(record.PreviousDXs[offsetIndex], record.PreviousDYs[offsetIndex], record.PreviousDZs[offsetIndex], record.PreviousDThetas[offsetIndex]);
                            openContours[index].SegmentsNeedUpdate = true;
                            index++;
                            offsetIndex++;
                        }
                    }
                    break;
                }
                case ChangeType.Group: {
                    // Removes the group from ch, and from cm if it is there.
                    this.ch.Remove(record.CurrentGroup.ID);
                    if (this.cm.ContainsKey(record.CurrentGroup.ID)) {
                        this.cm.Remove(record.CurrentGroup.ID);
                    }
                    break;
                }
                case ChangeType.Ungroup: {
                    // Adds the group back to ch and removes each of its members from cl, so a
                    // member is no longer held there on its own.
                    this.ch.Add(record.PreviousGroup.ID, record.PreviousGroup);
                    foreach (Entity entity2 in record.PreviousGroup.Entities) {
                        if (this.cl.ContainsKey(entity2.EntityID)) {
                            this.cl.Remove(entity2.EntityID);
                        }
                    }
                    break;
                }
                case ChangeType.LayerChange: {
                    // The entity is removed from dc under its current layer before Layer is
                    // changed, because the key is read from Layer. It is then added under the
                    // restored layer.
                    this.dc[record.Entity.Layer].Remove(record.Entity.EntityID);
                    record.Entity.Layer = record.PreviousLayer;
                    this.dc[record.Entity.Layer].Add(record.Entity.EntityID, record.Entity);
                    break;
                }
                case ChangeType.ChangeSheetNumber: {
                    record.Entity.__n7c0aa55f680e5db33f27bf5d(record.PreviousSheetNumber);
                    break;
                }
                case ChangeType.Link: {
                    // Restores ck, then clears the link on both ends by passing null to mp on the
                    // source path and to mo on the destination path. The paths are looked up by
                    // the stored indices in ky().
                    this.ck = new List<KeyValuePair<Entity, int>>(record.PreviousCutOrder);
                    record.LinkData.Source.ky()[record.LinkData.SourceToolpathIndex].mp(null);
                    record.LinkData.Source.ToolpathsNeedUpdate = true;
                    record.LinkData.Destination.ky()[record.LinkData.DestinationToolpathIndex].mo(null);
                    record.LinkData.Destination.ToolpathsNeedUpdate = true;
                    break;
                }
                case ChangeType.DeLink: {
                    // The reverse of Link: restores ck and gives the same LinkData back to both
                    // ends.
                    this.ck = new List<KeyValuePair<Entity, int>>(record.PreviousCutOrder);
                    record.LinkData.Source.ky()[record.LinkData.SourceToolpathIndex].mp(record.LinkData);
                    record.LinkData.Source.ToolpathsNeedUpdate = true;
                    record.LinkData.Destination.ky()[record.LinkData.DestinationToolpathIndex].mo(record.LinkData);
                    record.LinkData.Destination.ToolpathsNeedUpdate = true;
                    break;
                }
                case ChangeType.AddEngraving: {
                    // The added engraving is taken to be the last in la(), and the last ck entry
                    // is dropped with it.
                    ClosedShape shape4 = (ClosedShape) record.Entity;
                    shape4.la().RemoveAt(shape4.la().Count - 1);
                    this.ck.RemoveAt(this.ck.Count - 1);
                    record.Entity.ToolpathsNeedUpdate = true;
                    break;
                }
                case ChangeType.RemoveEngraving: {
                    ((ClosedShape) record.Entity).la().Insert(record.PreviousToolpathIndex, (Engraving) record.PreviousToolPath);
                    this.RestoreCutOrder(record.PreviousCutOrder);
                    record.Entity.ToolpathsNeedUpdate = true;
                    break;
                }
                case ChangeType.ModifyShape: {
                    // The segment list is emptied and refilled in the saved order. Both
                    // SegmentsNeedUpdate and BoundsNeedUpdate are then set, because the shape's
                    // geometry changed.
                    record.Entity.RawSegments.Clear();
                    foreach (CydeDor.DSegment2D segmentd in record.PreviousSegments) {
                        record.Entity.RawSegments.Add(segmentd);
                    }
                    record.Entity.SegmentsNeedUpdate = true;
                    record.Entity.BoundsNeedUpdate = true;
                    break;
                }
                case ChangeType.AddCleanupToolpath: {
                    // The added cleanup path is taken to be the last in la() if the record's
                    // ToolPath is an Engraving, and otherwise the last in ky(). For an OpenContour
                    // it is the last raw path, and any other entity type throws.
                    if (record.Entity is ClosedShape) {
                        ClosedShape shape5 = record.Entity as ClosedShape;
                        if (record.ToolPath is Engraving) {
                            shape5.la().RemoveAt(shape5.la().Count - 1);
                        }
                        else {
                            shape5.ky().RemoveAt(shape5.ky().Count - 1);
                        }
                    }
                    else {
                        if (!(record.Entity is OpenContour)) {
                            throw new InvalidOperationException("Invalid cleanup operation.");
                        }
                        OpenContour contour3 = (OpenContour) record.Entity;
                        contour3.RawToolPaths.RemoveAt(contour3.RawToolPaths.Count - 1);
                    }
                    // The paths listed in PreviousToolPaths no longer point at any cleanup pass,
                    // and the last ck entry is dropped.
                    foreach (ToolPath path5 in record.PreviousToolPaths) {
                        path5.CleanupPass = null;
                    }
                    this.ck.RemoveAt(this.ck.Count - 1);
                    record.Entity.ToolpathsNeedUpdate = true;
                    break;
                }
                case ChangeType.DecrementCleanupBridgeIndex: {
                    IList<int> cleanupBridgeIndicies = record.Bridge.CleanupBridgeIndicies;
                    // Reverses a decrement by adding 1 back. Example: a stored value of 3 becomes
                    // 4.
                    cleanupBridgeIndicies[record.BridgeIndex] = cleanupBridgeIndicies[record.BridgeIndex] + 1;
                    break;
                }
                case ChangeType.RemoveCleanupLinks: {
                    // Points each listed path back at the record's ToolPath.
                    foreach (ToolPath path6 in record.NonCleanupPaths) {
                        path6.CleanupPass = record.ToolPath;
                    }
                    break;
                }
                default: {
                    throw new NotSupportedException();
                }
            }
            // Every record that is undone without a throw reaches di with true.
            this.di(record, true);
        }

        /// <summary>
        /// Builds a new list from cutOrder, so ck does not share the record's collection.
        /// </summary>
        private void RestoreCutOrder(IEnumerable<KeyValuePair<Entity, int>> cutOrder) {
            this.ck = new List<KeyValuePair<Entity, int>>(cutOrder);
        }

        /// <summary>
        /// Empties dg(), sets cp to 0 and then calls dm().
        /// </summary>
        public void ClearUndoBuffer() {
            this.dg().Clear();
            this.cp = 0;
            this.dm();
        }

        /// <summary>
        /// Keeps the newest steps of cf whose total record count fits in maxRemainingSize and drops
        /// the rest from the start of dg(). The walk stops at the first step that does not fit,
        /// even if older, smaller steps would fit. Example: counts [4, 2, 3] with a limit of 5 keep
        /// the last two steps (3 + 2 = 5), remove one step and set cp to 5.
        /// </summary>
        public void ClearUndoBuffer(int maxRemainingSize) {
            int keptSteps = 0;
            int keptSize = 0;
            for (int i = this.cf.Count - 1; i >= 0; i--) {
                if ((keptSize + this.cf[i].Count) > maxRemainingSize) {
                    break;
                }
                keptSteps++;
                keptSize += this.cf[i].Count;
            }
            this.dg().RemoveRange(0, this.cf.Count - keptSteps);
            this.cp = keptSize;
            this.dm();
        }

        public void ClearUndoBufferMaxCompoundSteps(int maxSteps) {
            // Nothing changes unless there are more steps than maxSteps. Otherwise the oldest
            // steps are removed and cp is recounted as the sum of the record counts in cf.
            // Example: 5 steps with maxSteps 3 removes the first 2.
            if (maxSteps < this.cf.Count) {
                this.dg().RemoveRange(0, this.cf.Count - maxSteps);
                this.cp = 0;
                foreach (List<ChangeRecord> list in this.cf) {
                    this.cp += list.Count;
                }
                this.dm();
            }
        }

        public void Clear() {
            // Empties every collection listed here, then the undo buffer. Only after that is a
            // Clear record built and passed to di with false.
            this.ci.Clear();
            this.cj.Clear();
            this.ck.Clear();
            this.cl.Clear();
            this.cm.Clear();
            this.dc.Clear();
            this.db.Clear();
            this.ch.Clear();
            this.ClearUndoBuffer();
            ChangeRecord record = new ChangeRecord();
            record.jd(ChangeType.Clear);
            this.di(record, false);
        }

        /// <summary>
        /// Searches all children on the sheet, with no parent filter and no parent candidate.
        /// </summary>
        public Entity FindNearestChildTo(double x, double y, double maxDistance, int sheetNumber) =>
            this.FindNearestChildTo(x, y, maxDistance, sheetNumber, null, false);

        /// <summary>
        /// Returns the nearest child on the sheet that is valid for SelectFromPoint, lies strictly
        /// within maxDistance and, if parent is given, has parent as its OutsideShape. A null
        /// distance from ep skips the entity.
        /// </summary>
        public Entity FindNearestChildTo(double x, double y, double maxDistance, int sheetNumber, Entity parent, bool includeParentInSearch) {
            Entity nearest = null;
            double? nearestDistance = null;
            foreach (Entity entity in this.ChildEntitiesOnSheetNumber(sheetNumber)) {
                if ((parent == null) || (entity.OutsideShape == parent)) {
                    if (this.IsEntityValidForOperation(entity, EntityOperationType.SelectFromPoint)) {
                        double? distance = this.ep(entity, x, y);
                        if (distance.HasValue && (distance.Value < maxDistance) && (!nearestDistance.HasValue || (distance.Value < nearestDistance.Value))) {
                            nearest = entity;
                            nearestDistance = distance;
                        }
                    }
                }
            }
            if (parent != null) {
                // The parent is not checked with IsEntityValidForOperation. It wins if no child
                // was found and it is within maxDistance, or if it is strictly closer than the
                // child found. Example: child at 3.0 and parent at 2.5 returns the parent. No
                // child and a parent at 6 with a limit of 5 returns null.
                if (includeParentInSearch) {
                    double? parentDistance = this.ep(parent, x, y);
                    bool closeEnough = (nearest == null) && parentDistance.HasValue && (parentDistance.Value < maxDistance);
                    bool closer = parentDistance.HasValue && nearestDistance.HasValue && (parentDistance.Value < nearestDistance.Value);
                    if (closeEnough || closer) {
                        nearest = parent;
                        nearestDistance = parentDistance;
                    }
                }
            }
            return nearest;
        }

        /// <summary>
        /// Returns the keys of the two closest segment lists within maxDistance, nearest first.
        /// Either entry is null if too few qualify. A new nearest pushes the old one to second.
        /// Example: A at 4, B at 2 and C at 3 give [B, C].
        /// </summary>
        public object[] FindNearestTwo(double x, double y, double maxDistance, int sheetNumber, Dictionary<object, IList<CydeDor.DSegment2D>> allSegments) {
            object second = null;
            double? secondDistance = null;
            object nearest = null;
            double? nearestDistance = null;
            foreach (object key in allSegments.Keys) {
                IList<CydeDor.DSegment2D> list = allSegments[key];
                double? distance = this.eq(list, x, y);
                if (distance.HasValue && (distance.Value < maxDistance)) {
                    if (!nearestDistance.HasValue || (distance.Value < nearestDistance.Value)) {
                        second = nearest;
                        secondDistance = nearestDistance;
                        nearest = key;
                        nearestDistance = distance;
                    }
                    else if (!secondDistance.HasValue || (distance.Value < secondDistance.Value)) {
                        second = key;
                        secondDistance = distance;
                    }
                }
            }
            return new object[] { nearest, second };
        }

        /// <summary>
        /// Searches the entities from EntitiesOnSheetNumber.
        /// </summary>
        public Entity FindNearestTo(double x, double y, double maxDistance, int sheetNumber) =>
            this.FindNearestTo(x, y, maxDistance, this.EntitiesOnSheetNumber(sheetNumber));

        /// <summary>
        /// No validity check is made here: every entity given is measured, and the closest one
        /// strictly below maxDistance is returned.
        /// </summary>
        public Entity FindNearestTo(double x, double y, double maxDistance, IEnumerable<Entity> entities) {
            Entity nearest = null;
            double? nearestDistance = null;
            foreach (Entity entity in entities) {
                double? distance = this.ep(entity, x, y);
                if (!distance.HasValue || (distance.Value >= maxDistance)) continue;
                if (!nearestDistance.HasValue || (distance.Value < nearestDistance.Value)) {
                    nearest = entity;
                    nearestDistance = distance;
                }
            }
            return nearest;
        }

        /// <summary>
        /// Entities from EntitiesOnSheetNumber are tried first. Children are searched only if none
        /// of those is in range, and a child hit selects its OutsideShape.
        /// </summary>
        public Entity SelectNearestTo(double x, double y, bool modifySelection, double maxDistance, int sheetNumber) {
            double? nearestDistance = null;
            Entity entity = null;
            foreach (Entity entity2 in this.EntitiesOnSheetNumber(sheetNumber)) {
                if (!this.IsEntityValidForOperation(entity2, EntityOperationType.SelectFromPoint)) continue;
                double? distance = this.ep(entity2, x, y);
                if (!distance.HasValue || (distance.Value >= maxDistance)) continue;
                if (!nearestDistance.HasValue || (distance.Value < nearestDistance.Value)) {
                    entity = entity2;
                    nearestDistance = distance;
                }
            }
            if (entity == null) {
                foreach (Entity current in this.ChildEntitiesOnSheetNumber(sheetNumber)) {
                    if (!this.IsEntityValidForOperation(current, EntityOperationType.SelectFromPoint)) continue;
                    double? childDistance = this.ep(current, x, y);
                    if (childDistance.HasValue && (childDistance.Value < maxDistance)) {
                        if (!nearestDistance.HasValue || (childDistance.Value < nearestDistance.Value)) {
                            entity = current.OutsideShape;
                            nearestDistance = childDistance;
                        }
                    }
                }
            }
            if (entity == null) {
                return null;
            }
            // Without modifySelection the selection is replaced by the hit. With it the hit is
            // toggled. The hit is returned either way, even when it has just been unselected.
            if (!modifySelection) {
                this.UnSelectAll();
                this.SelectItem(entity);
            }
            else if (this.IsSelected(entity)) {
                this.UnSelectItem(entity);
            }
            else {
                this.SelectItem(entity);
            }

            return entity;
        }

        /// <summary>
        /// An index that is not a key in ci is ignored.
        /// </summary>
        public void SelectItem(int index) {
            if (this.ci.ContainsKey(index)) {
                this.SelectItem(this.ci[index]);
            }
        }

        public void UnSelectItem(int index) {
            if (this.ci.ContainsKey(index)) {
                this.UnSelectItem(this.ci[index]);
            }
        }

        /// <summary>
        /// An entity inside a group selects the group instead. An entity already in cl produces no
        /// record, so repeat calls do not raise extra SelectionChanged records.
        /// </summary>
        public void SelectItem(Entity entity) {
            Group containingGroup = this.GetContainingGroup(entity);
            if (containingGroup != null) {
                this.SelectItem(containingGroup);
            }
            else if (!this.cl.ContainsKey(entity.EntityID)) {
                this.cl.Add(entity.EntityID, entity);
                ChangeRecord record = new ChangeRecord();
                record.jd(ChangeType.SelectionChanged);
                record.je(entity);
                this.di(record, false);
            }
        }

        public void SelectItems(IEnumerable<Entity> entities) {
            foreach (Entity entity in entities) {
                this.SelectItem(entity);
            }
        }

        /// <summary>
        /// Unlike the entity form, the record here names no entity.
        /// </summary>
        public void SelectItem(Group group) {
            if (!this.cm.ContainsKey(group.ID)) {
                this.cm.Add(group.ID, group);
                ChangeRecord record = new ChangeRecord();
                record.jd(ChangeType.SelectionChanged);
                this.di(record, false);
            }
        }

        /// <summary>
        /// Mirrors SelectItem: a grouped entity unselects its group, and an entity not in cl
        /// produces no record.
        /// </summary>
        public void UnSelectItem(Entity entity) {
            Group containingGroup = this.GetContainingGroup(entity);
            if (containingGroup != null) {
                this.UnSelectItem(containingGroup);
            }
            else if (this.cl.ContainsKey(entity.EntityID)) {
                this.cl.Remove(entity.EntityID);
                ChangeRecord record = new ChangeRecord();
                record.jd(ChangeType.SelectionChanged);
                record.je(entity);
                this.di(record, false);
            }
        }

        public void UnSelectItems(IEnumerable<Entity> entities) {
            foreach (Entity entity in entities) {
                this.UnSelectItem(entity);
            }
        }

        public void UnSelectItem(Group group) {
            if (this.cm.ContainsKey(group.ID)) {
                this.cm.Remove(group.ID);
                ChangeRecord record = new ChangeRecord();
                record.jd(ChangeType.SelectionChanged);
                this.di(record, false);
            }
        }

        /// <summary>
        /// For a grouped entity the select and unselect calls act on the group, so the group's
        /// selection is what gets toggled.
        /// </summary>
        public void ToggleSelection(Entity entity) {
            if (this.IsSelected(entity)) {
                this.UnSelectItem(entity);
            }
            else {
                this.SelectItem(entity);
            }
        }

        public void ToggleSelection(Group group) {
            if (this.IsSelected(group)) {
                this.UnSelectItem(group);
            }
            else {
                this.SelectItem(group);
            }
        }
    }
}
