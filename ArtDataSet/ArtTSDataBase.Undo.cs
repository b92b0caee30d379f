/*
 * Records and reverts edits to the drawing database. Each public edit changes entities, toolpaths,
 * bridges or the cut order, builds a ChangeRecord holding what was there before, and passes it to
 * db_change and db_undoAdd. Undo takes the newest compound step from the list db_undo() returns
 * and feeds each of its records to the private db_undo switch, which reverses the change by type.
 * Master bridges keep parallel lists that link them to bridges on cleanup toolpaths, so removing
 * bridges cascades through helpers that keep those indices consistent and record each adjustment.
 * The remaining methods trim the undo buffer, clear the database and find the nearest child entity
 * to a point.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using CydeDor;
using CaldaRen;

namespace ArtDataSet
{
	public partial class ArtTSDataBase : IEnumerable<Entity>, IDisposable
	{
		public void Reverse(OpenContour contour)
		{
			if (contour == null)
				throw new ArgumentNullException("contour");
			// Only entities in entities are accepted, so a contour held as the child of a shape in
			// childEntities is rejected.
			if (!this.entities.ContainsKey(contour.EntityID))
				throw new ArgumentException("Cannot reverse contour not in this database", "contour");

			contour.ReverseRawSegments();
			ChangeRecord change = new ChangeRecord();
			change.SetType(ChangeType.Reverse);
			change.SetEntity(contour);
			this.db_change(change);
			this.db_undoAdd(change, false);
		}

		/// <summary>
		/// Appends bridge to the toolpath at toolPathIndex, which must be a LinearToolPath, and
		/// returns the new bridge's position. The record keeps the entity, path, toolpath index,
		/// bridge and position, so undo can remove the bridge and tell the entity which slot
		/// disappeared.
		/// </summary>
		public int AddBridge(Entity entity, int toolPathIndex, SettingsData.Bridge bridge)
		{
			LinearToolPath path = entity.GetRawToolPath(toolPathIndex) as LinearToolPath;

			// The count before the add is the new bridge's position: a path holding three bridges
			// returns 3.
			int index = path.Bridges.Count;

			path.Bridges.Add(bridge);
			entity.ToolpathsNeedUpdate = true;

			ChangeRecord change = new ChangeRecord();
			change.SetType(ChangeType.AddBridge);
			change.SetEntity(entity);
			change.SetToolPath(path);
			change.SetToolpathIndex(toolPathIndex);
			change.SetBridge(bridge);
			change.BridgeIndex = index;
			this.db_change(change);
			this.db_undoAdd(change, false);
			return index;
		}

		/// <summary>
		/// Links a master bridge to a cleanup bridge by appending one entry to each of two parallel
		/// lists. Position i pairs a cleanup toolpath index with a bridge index inside that
		/// toolpath. Undo drops the last entry of both lists, so it restores the earlier state only
		/// while this link is still the last one.
		/// </summary>
		public void AddBridgeLink(Entity entity, int originalToolpathIndex, int originalBridgeIndex, int cleanupToolpathIndex, int cleanupBridgeIndex)
		{
			this.CheckMultipleStepEnabled();
			SettingsData.Bridge bridge = (entity.GetRawToolPath(originalToolpathIndex) as LinearToolPath).Bridges[originalBridgeIndex];
			bridge.CleanupToolpathIndicies.Add(cleanupToolpathIndex);
			bridge.CleanupBridgeIndicies.Add(cleanupBridgeIndex);

			ChangeRecord change = new ChangeRecord();
			change.SetType(ChangeType.AddBridgeLink);
			change.SetBridge(bridge);
			this.db_change(change);
			this.db_undoAdd(change, false);
		}

		/// <summary>
		/// Removes link number index from a master bridge. The record keeps that position in
		/// PreviousIndex, the linked cleanup bridge index in BridgeIndex and its toolpath index as
		/// the previous toolpath index, so undo can put the pair back at the same place in both
		/// lists.
		/// </summary>
		private void db_RemoveBridgeLinkFromMaster(Entity entity, int originalToolpathIndex, int originalBridgeIndex, int index)
		{
			this.CheckMultipleStepEnabled();
			SettingsData.Bridge bridge = (entity.GetRawToolPath(originalToolpathIndex) as LinearToolPath).Bridges[originalBridgeIndex];
			if (index < 0 || index >= bridge.CleanupBridgeIndicies.Count)
				throw new ArgumentOutOfRangeException("index");
			ChangeRecord change = new ChangeRecord();
			change.SetType(ChangeType.RemoveBridgeLink);
			change.SetBridge(bridge);
			change.PreviousIndex = index;
			change.BridgeIndex = bridge.CleanupBridgeIndicies[index];
			change.SetPreviousToolpathIndex(bridge.CleanupToolpathIndicies[index]);
			bridge.CleanupToolpathIndicies.RemoveAt(index);
			bridge.CleanupBridgeIndicies.RemoveAt(index);
			this.db_change(change);
			this.db_undoAdd(change, false);
		}

		/// <summary>
		/// Cleanup toolpaths are refused because their bridges are reached through links from a
		/// master bridge. A master bridge with links has its linked cleanup bridges removed first,
		/// and then the master itself is removed at the unchanged bridgeIndex.
		/// </summary>
		public void RemoveBridge(Entity entity, int toolPathIndex, int bridgeIndex)
		{
			LinearToolPath path = entity.GetRawToolPath(toolPathIndex) as LinearToolPath;
			if (path.IsCleanupPass)
				throw new InvalidOperationException("Linked bridges may not be removed from cleanup toolpaths; remove the associated master bridge.");

			SettingsData.Bridge bridge = path.Bridges[bridgeIndex];
			if (bridge.HasCleanupBridges)
			{
				db_RemoveMasterBridge(entity, toolPathIndex, bridgeIndex);
			}
			db_RemoveBridge(entity, toolPathIndex, bridgeIndex);
		}

		/// <summary>
		/// Removes one bridge. When the toolpath is a cleanup pass, every master link that points
		/// past the bridge in this toolpath is first lowered by one, because RemoveAt moves later
		/// bridges down a slot. Example: removing bridge 1 turns a link to bridge 3 into a link to
		/// 2. A link equal to bridgeIndex is left alone; on the master-removal path that link has
		/// already been removed.
		/// </summary>
		private void db_RemoveBridge(Entity entity, int toolPathIndex, int bridgeIndex)
		{
			LinearToolPath path = entity.GetRawToolPath(toolPathIndex) as LinearToolPath;

			// update any bridge links
			if (path.IsCleanupPass)
			{
				IList<ToolPath> toolpaths = db_GetAllMasterToolPaths(entity, toolPathIndex);
				foreach (ToolPath toolpath in toolpaths)
				{
					foreach (SettingsData.Bridge b in (toolpath as LinearToolPath).Bridges)
					{
						for (int i = 0; i < b.CleanupBridgeIndicies.Count; i++)
						{
							if (b.CleanupToolpathIndicies[i] == toolPathIndex)
							{
								if (b.CleanupBridgeIndicies[i] > bridgeIndex)
								{
									this.db_DecrementCleanupBridgeIndex(b, i);
								}
							}
						}
					}
				}
			}

			// The bridge is captured before RemoveAt so that undo can reinsert this same object at
			// bridgeIndex.
			SettingsData.Bridge oldBridge = path.Bridges[bridgeIndex];
			path.Bridges.RemoveAt(bridgeIndex);
			entity.OnBridgeRemoved(toolPathIndex, bridgeIndex);

			// record undo information
			ChangeRecord change = new ChangeRecord();
			change.SetType(ChangeType.RemoveBridge);
			change.SetEntity(entity);
			change.SetToolPath(path);
			change.SetBridge(oldBridge);
			change.BridgeIndex = bridgeIndex;
			this.db_change(change);
			this.db_undoAdd(change, false);
		}

		/// <summary>
		/// Walks the link lists from the last entry to the first, so removing entry count never
		/// shifts an entry still to be visited. Each pair is read before its link is removed.
		/// Removing the cleanup bridge then also lowers any remaining links into that toolpath that
		/// point past it. Example: links to bridges 2 and 5 of one cleanup toolpath remove bridge 5
		/// first and then bridge 2.
		/// </summary>
		private void db_RemoveMasterBridge(Entity entity, int toolPathIndex, int bridgeIndex)
		{
			this.CheckMultipleStepEnabled();
			SettingsData.Bridge bridge = (entity.GetRawToolPath(toolPathIndex) as LinearToolPath).Bridges[bridgeIndex];
			int count = bridge.CleanupBridgeIndicies.Count - 1;
			while (count >= 0)
			{
				int paIndex = bridge.CleanupToolpathIndicies[count];
				int bIndex = bridge.CleanupBridgeIndicies[count];
				this.db_RemoveBridgeLinkFromMaster(entity, toolPathIndex, bridgeIndex, count);
				this.db_RemoveBridge(entity, paIndex, bIndex);
				count--;
			}
		}

		/// <summary>
		/// goodIndex is a position in the link lists, not a bridge index. The record stores it in
		/// BridgeIndex, and undo adds one back at that position.
		/// </summary>
		private void db_DecrementCleanupBridgeIndex(SettingsData.Bridge bridge, int goodIndex)
		{
			this.CheckMultipleStepEnabled();
			IList<int> links = bridge.CleanupBridgeIndicies;
			links[goodIndex] = links[goodIndex] - 1;
			ChangeRecord change = new ChangeRecord();
			change.SetBridge(bridge);
			change.BridgeIndex = goodIndex;
			change.SetType(ChangeType.DecrementCleanupBridgeIndex);
			this.db_change(change);
			this.db_undoAdd(change, false);
		}

		/// <summary>
		/// Finds the toolpaths whose bridges can link into a cleanup toolpath. It climbs the chain
		/// from cleanupToolpathIndex by searching lower indices for the toolpath whose CleanupPass
		/// is the current one, and stops at the first toolpath that is not a cleanup pass. It then
		/// returns every earlier toolpath that names the topmost cleanup pass as its CleanupPass.
		/// Example: 0 is a master with cleanup 1, and 1 has cleanup 2; a call with 2 climbs 2, 1, 0
		/// and returns toolpath 0. The list is empty when a search reaches index 0 without a match.
		/// </summary>
		private IList<ToolPath> db_GetAllMasterToolPaths(Entity entity, int cleanupToolpathIndex)
		{
			ToolPath path = entity.GetRawToolPath(cleanupToolpathIndex), lastPath = path;

			int previousIndex = cleanupToolpathIndex, previousIndex2 = cleanupToolpathIndex;
			while (path.IsCleanupPass)
			{
				lastPath = path;
				previousIndex = previousIndex2;
				if (previousIndex == 0)
					return new List<ToolPath>();
				for (int i = previousIndex - 1; i >= 0; i--)
				{
					ToolPath p = entity.GetRawToolPath(i);
					if (p.CleanupPass == path)
					{
						path = p;
						previousIndex2 = i;
						break;
					}
					else if (i == 0)
						return new List<ToolPath>();
				}
			}

			// previousIndex now holds the index of lastPath, so only toolpaths before it are
			// scanned.
			List<ToolPath> paths = new List<ToolPath>();

			for (int i = 0; i < previousIndex; i++)
			{
				ToolPath p = entity.GetRawToolPath(i);
				if (p.CleanupPass == lastPath)
					paths.Add(p);
			}
			return paths;
		}

		/// <summary>
		/// Reverts the newest compound step as a unit. Its records are reverted through db_undo in
		/// the order they were recorded. The step is removed only after every record has run, so an
		/// exception from one record leaves the step in the buffer. Undo is refused while
		/// multiple-step mode is on and throws when the buffer is empty.
		/// </summary>
		public void Undo()
		{
			if (this.IsMultipleStepEnabled)
				throw new ApplicationException(App.ExceptionMessages.Database_NoUndoWhileMultiStepEnabled);
			if (this.db_undo().Count > 0)
			{
				ChangeRecord lastChange = null;
				foreach (ChangeRecord change in this.db_undo()[this.db_undo().Count - 1])
				{
					lastChange = change;
					this.db_undo(lastChange);
				}
				this.db_undo().RemoveAt(this.db_undo().Count - 1);
				return;
			}
			throw new ApplicationException(App.ExceptionMessages.ChangeRecord_NothingToUndo);
		}

		/// <summary>
		/// Reverses one record according to its type, using the previous values the editing method
		/// stored in it. Cases that throw never reach db_undoAdd; every other case ends by passing
		/// the record to db_undoAdd with true.
		/// </summary>
		private void db_undo(ChangeRecord change)
		{
			switch (change.Type)
			{
			case ChangeType.RemoveBridge:
				(change.ToolPath as LinearToolPath).Bridges.Insert(change.BridgeIndex, change.Bridge);
				change.Entity.ToolpathsNeedUpdate = true;
				break;
			case ChangeType.AddBridge  :
				(change.ToolPath as LinearToolPath).Bridges.Remove(change.Bridge);
				change.Entity.OnBridgeRemoved(change.ToolpathIndex, change.BridgeIndex);
				break;
			case ChangeType.AddBridgeLink:
				// Relies on the link added by AddBridgeLink still being the last entry in both
				// parallel lists.
				change.Bridge.CleanupBridgeIndicies.RemoveAt(change.Bridge.CleanupBridgeIndicies.Count - 1);
				change.Bridge.CleanupToolpathIndicies.RemoveAt(change.Bridge.CleanupToolpathIndicies.Count - 1);
				break;
			case ChangeType.RemoveBridgeLink:
				// For this type BridgeIndex holds the cleanup bridge index, and PreviousIndex
				// holds the slot it came from in the link lists.
				change.Bridge.CleanupBridgeIndicies.Insert(change.PreviousIndex, change.BridgeIndex);
				change.Bridge.CleanupToolpathIndicies.Insert(change.PreviousIndex, change.PreviousToolpathIndex);
				break;
			case ChangeType.Add:
				// Undoing an add is refused while the entity belongs to a group. Otherwise the
				// entity leaves the top-level map, the selection and its layer map. A ClosedShape
				// also takes its holes and open contours out of childEntities and out of their
				// layer maps.
				if (this.GetContainingGroup(change.Entity) != null)
					throw new ApplicationException(App.ExceptionMessages.Group_RemoveEntityFromGroup);
				this.entities.Remove(change.Entity.EntityID);
				if (this.selectedIndividualEntities.ContainsKey(change.Entity.EntityID))
					this.selectedIndividualEntities.Remove(change.Entity.EntityID);
				this.EntitiesByLayer[change.Entity.Layer].Remove(change.Entity.EntityID);
				ClosedShape shape1 = change.Entity as ClosedShape;
				if (shape1 != null)
				{
					foreach (ClosedShape hole in shape1.Holes)
					{
						this.childEntities.Remove(hole.EntityID);
						this.EntitiesByLayer[hole.Layer].Remove(hole.EntityID);
					}
					foreach (OpenContour contour in shape1.OpenContours)
					{
						this.childEntities.Remove(contour.EntityID);
						this.EntitiesByLayer[contour.Layer].Remove(contour.EntityID);
					}
				}
				break;
			case ChangeType.Delete:
				// Mirrors the Add case: the entity, and for a ClosedShape its holes and open
				// contours, go back into the same maps.
				this.entities.Add(change.Entity.EntityID, change.Entity);
				this.EntitiesByLayer[change.Entity.Layer].Add(change.Entity.EntityID, change.Entity);
				ClosedShape shape2 = change.Entity as ClosedShape;
				if (shape2 != null)
				{
					foreach (ClosedShape hole2 in shape2.Holes)
					{
						this.childEntities.Add(hole2.EntityID, hole2);
						this.EntitiesByLayer[hole2.Layer].Add(hole2.EntityID, hole2);
					}
					foreach (OpenContour contour2 in shape2.OpenContours)
					{
						this.childEntities.Add(contour2.EntityID, contour2);
						this.EntitiesByLayer[contour2.Layer].Add(contour2.EntityID, contour2);
					}
				}
				break;
			case ChangeType.Join:
				// A join record holds exactly two source entities in PreviousEntities, and they
				// replace the joined result.
				this.entities.Remove(change.Entity.EntityID);
				this.entities.Add(change.PreviousEntities[0].EntityID, change.PreviousEntities[0]);
				this.entities.Add(change.PreviousEntities[1].EntityID, change.PreviousEntities[1]);
				break;
			case ChangeType.Reverse:
				(change.Entity as OpenContour).ReverseRawSegments();
				break;
			case ChangeType.AddToolPath:
				// The added toolpath is taken to be the last of its kind, so the last one is
				// removed. A null PreviousCutOrder means the add appended a single cut-order
				// entry, which is dropped from the end; otherwise the stored order replaces the
				// current one.
				if (change.Entity is OpenContour)
				{
					OpenContour contour = change.Entity as OpenContour;
					contour.RemoveRawLinearToolPath(contour.LinearToolPathCount() - 1);
					change.Entity.ToolpathsNeedUpdate = true;
				}
				else if (change.Entity is ClosedShape)
				{
					ClosedShape shape = change.Entity as ClosedShape;
					shape.RemoveClosedToolPath(shape.ClosedToolPathCount() - 1);
				}
				else if (change.Entity is SimpleText)
				{
					SimpleText text = change.Entity as SimpleText;
					text.RawTextToolPaths.RemoveAt(text.RawTextToolPaths.Count - 1);
					text.ZeroOrigin(true);
				}
				else throw new NotSupportedException();
				if (change.PreviousCutOrder == null)
					this.cutOrder.RemoveAt(this.cutOrder.Count - 1);
				else
					this.db_SetCutOrder(change.PreviousCutOrder);
				break;
			case ChangeType.RemoveToolPaths:
				// The toolpaths are re-added at the end of the entity's lists while its toolpath
				// lock is held. For a ClosedShape each one is dispatched by runtime type: a
				// ClosedToolPath, then an Engraving as a fill, and anything else as a ThreadMill.
				// The cut order is restored from the snapshot.
				if (change.Entity is OpenContour)
				{
					OpenContour contour = change.Entity as OpenContour;
					lock (contour.ToolPathLockObject)
					{
						foreach (ToolPath toolPath in change.PreviousToolPaths)
							contour.AddRawLinearToolPath(toolPath as LinearToolPath);
					}
				}
				else if (change.Entity is ClosedShape)
				{
					ClosedShape shape = change.Entity as ClosedShape;
					lock (shape.ToolPathLockObject)
					{
						foreach (ToolPath toolPath in change.PreviousToolPaths)
						{
							ClosedToolPath closedToolPath = toolPath as ClosedToolPath;
							if (closedToolPath != null)
								shape.AddClosedToolPath(closedToolPath);
							else
							{
								Engraving engraving = toolPath as Engraving;
								if (engraving != null)
									shape.AddFill(engraving);
								else
									shape.AddThreadMill(toolPath as ThreadMill);
							}
						}
					}
				}
				else if (change.Entity is SimpleText)
				{
					SimpleText text = change.Entity as SimpleText;
					foreach (ToolPath toolPath in change.PreviousToolPaths)
						text.RawTextToolPaths.Add(toolPath as LinearToolPath);
				}
				else throw new NotSupportedException();
				this.db_SetCutOrder(change.PreviousCutOrder);
				change.Entity.ToolpathsNeedUpdate = true;
				break;
			case ChangeType.RemoveToolPath:
				// The toolpath is inserted back at PreviousToolpathIndex. An entity that is
				// neither an OpenContour nor a ClosedShape is treated as SimpleText.
				if (change.Entity is OpenContour)
					(change.Entity as OpenContour).InsertRawLinearToolPath(change.PreviousToolpathIndex, change.PreviousToolPath as LinearToolPath);
				else if (change.Entity is ClosedShape)
					(change.Entity as ClosedShape).InsertClosedToolPath(change.PreviousToolpathIndex, change.PreviousToolPath as ClosedToolPath);
				else
					(change.Entity as SimpleText).RawTextToolPaths.Insert(change.PreviousToolpathIndex, change.PreviousToolPath as LinearToolPath);
				this.db_SetCutOrder(change.PreviousCutOrder);
				change.Entity.ToolpathsNeedUpdate = true;
				break;
			case ChangeType.ChangeCutOrder:
				// The snapshot is copied into a new list, so later edits to cutOrder leave the
				// record's list unchanged.
				this.cutOrder = new List<KeyValuePair<Entity, int>>(change.PreviousCutOrder);
				break;
			case ChangeType.AppendToCutOrder:
				// Here PreviousCutOrder holds the entries that were appended, and that many are
				// cut from the end. Example: with 7 entries after appending 2, RemoveRange(5, 2)
				// removes those two.
				int count = change.PreviousCutOrder.Count<KeyValuePair<Entity, int>>();
				this.cutOrder.RemoveRange(this.cutOrder.Count - count, count);
				break;
			case ChangeType.ReplaceLeadin:
				// Restores where the closed toolpath starts, both the segment and the position on
				// it, along with its lead-in and lead-out parameters.
				ClosedToolPath path = change.ToolPath as ClosedToolPath;
				path.StartSegmentNumber = change.PreviousSegmentIndex;
				path.StartPositionOnSegment = change.PreviousPositionOnSegment;
				path.SetLeadin(change.PreviousLeadinParameters);
				path.SetLeadout(change.PreviousLeadoutParameters);
				change.Entity.ToolpathsNeedUpdate = true;
				break;
			case ChangeType.None:
			case ChangeType.SelectionChanged:
				throw new InvalidOperationException(App.ExceptionMessages.ChangeRecord_NotValid);
			case ChangeType.RemoveHierarchy:
				// Reattaches each stored hole and open contour to the shape as an inside child,
				// with the shape as its parent, and drops it from the individual selection.
				ClosedShape shapeWithHierarchy = change.Entity as ClosedShape;
				foreach (ClosedShape hole in change.PreviousHoles)
				{
					shapeWithHierarchy.Holes.Add(hole);
					hole.IsOutsideShape = false;
					hole.SetParent(shapeWithHierarchy);
					// Restored holes move from the top-level map entities back into the child map
					// childEntities.
					this.entities.Remove(hole.EntityID);
					this.childEntities.Add(hole.EntityID, hole);
					if (this.selectedIndividualEntities.ContainsKey(hole.EntityID))
						this.selectedIndividualEntities.Remove(hole.EntityID);
				}
				foreach (OpenContour contour in change.PreviousOpenContours)
				{
					shapeWithHierarchy.OpenContours.Add(contour);
					contour.IsOutsideShape = false;
					contour.SetParent(shapeWithHierarchy);
					this.entities.Remove(contour.EntityID);
					this.childEntities.Add(contour.EntityID, contour);
					if (this.selectedIndividualEntities.ContainsKey(contour.EntityID))
						this.selectedIndividualEntities.Remove(contour.EntityID);
				}
				break;
			case ChangeType.AddChildElement:
				// Detaches the child from the shape, clears its parent and moves it from
				// childEntities back to the top-level map.
				if (change.ChildEntity is OpenContour)
					(change.Entity as ClosedShape).OpenContours.Remove(change.ChildEntity as OpenContour);
				else
					(change.Entity as ClosedShape).Holes.Remove(change.ChildEntity as ClosedShape);
				change.ChildEntity.SetParent(null);
				this.entities.Add(change.ChildEntity.EntityID, change.ChildEntity);
				this.childEntities.Remove(change.ChildEntity.EntityID);
				break;
			case ChangeType.DeleteChildElement:
				// The child goes back at PreviousIndex in the shape's list and into childEntities.
				// Its parent link is not changed here.
				if (change.ChildEntity is OpenContour)
					(change.Entity as ClosedShape).OpenContours.Insert(change.PreviousIndex, change.ChildEntity as OpenContour);
				else
					(change.Entity as ClosedShape).Holes.Insert(change.PreviousIndex, change.ChildEntity as ClosedShape);
				this.childEntities.Add(change.ChildEntity.EntityID, change.ChildEntity);
				break;
			case ChangeType.Move:
			case ChangeType.Rotate:
				// Adjust is applied with the stored previous deltas. For a ClosedShape the
				// per-child arrays list the holes first and then the open contours. With 2 holes
				// and 3 contours, the holes use slots 0 and 1 and the contours use slots 2 to 4.
				change.Entity.Adjust(change.PreviousDX, change.PreviousDY, change.PreviousDZ, change.PreviousDTheta);
				change.Entity.SegmentsNeedUpdate = true;
				ClosedShape shape3 = change.Entity as ClosedShape;
				if (shape3 != null)
				{
					List<ClosedShape> holes = new List<ClosedShape>(shape3.Holes);
					List<OpenContour> contours = new List<OpenContour>(shape3.OpenContours);

					for (int i = 0; i < holes.Count; i++)
					{
						holes[i].Adjust(change.PreviousDXs[i], change.PreviousDYs[i], change.PreviousDZs[i], change.PreviousDThetas[i]);
						holes[i].SegmentsNeedUpdate = true;
					}
					for (int i = 0, j = holes.Count; i < contours.Count; i++, j++)
					{
						contours[i].Adjust(change.PreviousDXs[j], change.PreviousDYs[j], change.PreviousDZs[j], change.PreviousDThetas[j]);
						contours[i].SegmentsNeedUpdate = true;
					}
				}
				break;
			case ChangeType.Group:
				// Undoing a grouping removes the group and deselects it. The member entities stay
				// in the database.
				this.groups.Remove(change.CurrentGroup.ID);
				if (this.selectedGroups.ContainsKey(change.CurrentGroup.ID))
					this.selectedGroups.Remove(change.CurrentGroup.ID);
				break;
			case ChangeType.Ungroup:
				// The group comes back, and its members are dropped from the individual selection.
				this.groups.Add(change.PreviousGroup.ID, change.PreviousGroup);
				foreach (Entity entity in change.PreviousGroup.Entities)
				{
					if (this.selectedIndividualEntities.ContainsKey(entity.EntityID))
						this.selectedIndividualEntities.Remove(entity.EntityID);
				}
				break;
			case ChangeType.LayerChange:
				// The entity must leave its current layer's map before Layer changes; otherwise
				// the old map would keep it.
				this.EntitiesByLayer[change.Entity.Layer].Remove(change.Entity.EntityID);
				change.Entity.Layer = change.PreviousLayer;
				this.EntitiesByLayer[change.Entity.Layer].Add(change.Entity.EntityID, change.Entity);
				break;
			case ChangeType.ChangeSheetNumber:
				change.Entity.setSheetNumberSilently(change.PreviousSheetNumber);
				break;
			case ChangeType.Negate:
				// Negation is a toggle, so flipping it once more restores the previous state.
				change.Entity.IsOutsideShape = !change.Entity.IsOutsideShape;
				break;
			case ChangeType.Link:
				// Restores the cut order, then clears the link on the source toolpath and the
				// delink on the destination toolpath. The locks are taken source first, in the
				// same order as in the DeLink case.
				this.cutOrder = new List<KeyValuePair<Entity, int>>(change.PreviousCutOrder);
				lock (change.LinkData.Source.ToolPathLockObject)
				{
					lock (change.LinkData.Destination.ToolPathLockObject)
					{
						change.LinkData.Source.GetLinearToolPath(change.LinkData.SourceToolpathIndex).SetLink(null);
						change.LinkData.Source.ToolpathsNeedUpdate = true;
						change.LinkData.Destination.GetLinearToolPath(change.LinkData.DestinationToolpathIndex).SetDelink(null);
						change.LinkData.Destination.ToolpathsNeedUpdate = true;
					}
				}
				break;
			case ChangeType.DeLink:
				// The inverse of the Link case: the stored LinkData is set back on both ends.
				this.cutOrder = new List<KeyValuePair<Entity, int>>(change.PreviousCutOrder);
				lock (change.LinkData.Source.ToolPathLockObject)
				{
					lock (change.LinkData.Destination.ToolPathLockObject)
					{
						change.LinkData.Source.GetLinearToolPath(change.LinkData.SourceToolpathIndex).SetLink(change.LinkData);
						change.LinkData.Source.ToolpathsNeedUpdate = true;
						change.LinkData.Destination.GetLinearToolPath(change.LinkData.DestinationToolpathIndex).SetDelink(change.LinkData);
						change.LinkData.Destination.ToolpathsNeedUpdate = true;
					}
				}
				break;
			case ChangeType.AddFill:
				(change.Entity as ClosedShape).RemoveFill((change.Entity as ClosedShape).FillCount() - 1);
				if (change.PreviousCutOrder == null)
					this.cutOrder.RemoveAt(this.cutOrder.Count - 1);
				else
					this.db_SetCutOrder(change.PreviousCutOrder);
				break;
			case ChangeType.RemoveFill:
				(change.Entity as ClosedShape).InsertFill(change.ToolpathIndex, change.ToolPath as Engraving);
				this.db_SetCutOrder(change.PreviousCutOrder);
				break;
			case ChangeType.AddThreadMill:
				ClosedShape shape4 = change.Entity as ClosedShape;
				shape4.RemoveThreadMill(shape4.ThreadMillCount() - 1);
				if (change.PreviousCutOrder == null)
					this.cutOrder.RemoveAt(this.cutOrder.Count - 1);
				else
					this.db_SetCutOrder(change.PreviousCutOrder);
				break;
			case ChangeType.RemoveThreadMill:
				(change.Entity as ClosedShape).InsertThreadMill(change.PreviousToolpathIndex, change.PreviousToolPath as ThreadMill);
				this.db_SetCutOrder(change.PreviousCutOrder);
				change.Entity.ToolpathsNeedUpdate = true;
				break;
			case ChangeType.UpdateThreadMillPrefillIndicies:
				(change.ToolPath as ThreadMill).setPrefillToolpathIndicies(change.PreviousPrefillIndicies);
				change.Entity.ToolpathsNeedUpdate = true;
				break;
			case ChangeType.ModifyShape:
				// The current segments are discarded and the stored ones are added back in order.
				// Segments and bounds are then flagged for recomputation.
				change.Entity.RawSegments.Clear();
				foreach (DSegment2D segment in change.PreviousSegments)
				{
					change.Entity.RawSegments.Add(segment);
				}
				change.Entity.SegmentsNeedUpdate = true;
				change.Entity.BoundsNeedUpdate = true;
				break;
			case ChangeType.AddCleanupToolpath:
				// Removes the newest toolpath of the kind given by the record's ToolPath and
				// clears CleanupPass on every stored toolpath that pointed to it. The cut order is
				// rolled back with the same null rule as AddToolPath. For a ClosedShape this runs
				// under the shape's toolpath lock; entity types other than ClosedShape and
				// OpenContour throw.
				if (change.Entity is ClosedShape)
				{
					ClosedShape shape = change.Entity as ClosedShape;
					lock (shape.ToolPathLockObject)
					{
						if (change.ToolPath is Engraving)
							shape.RemoveFill(shape.FillCount() - 1);
						else if (change.ToolPath is ThreadMill)
							shape.RemoveThreadMill(shape.ThreadMillCount() - 1);
						else
							shape.RemoveClosedToolPath(shape.ClosedToolPathCount() - 1);

						if (change.PreviousToolPaths != null)
						{
							foreach (ToolPath toolPath in change.PreviousToolPaths)
							{
								toolPath.CleanupPass = null;
							}
						}
						change.Entity.ToolpathsNeedUpdate = true;
						if (change.PreviousCutOrder == null)
							this.cutOrder.RemoveAt(this.cutOrder.Count - 1);
						else
							this.db_SetCutOrder(change.PreviousCutOrder);
					}
				}
				else if (change.Entity is OpenContour)
				{
					OpenContour contour = change.Entity as OpenContour;
					contour.RemoveRawLinearToolPath(contour.LinearToolPathCount() - 1);
					if (change.PreviousToolPaths != null)
					{
						foreach (ToolPath toolPath in change.PreviousToolPaths)
						{
							toolPath.CleanupPass = null;
						}
					}
					if (change.PreviousCutOrder == null)
						this.cutOrder.RemoveAt(this.cutOrder.Count - 1);
					else
						this.db_SetCutOrder(change.PreviousCutOrder);
					change.Entity.ToolpathsNeedUpdate = true;
				}
				else throw new InvalidOperationException(App.ExceptionMessages.ChangeRecord_InvalidUndoForType);

				break;
			case ChangeType.DecrementCleanupBridgeIndex:
				{
					// Reverses db_DecrementCleanupBridgeIndex: BridgeIndex is the link-list
					// position, and the bridge index stored there goes up by one.
					IList<int> links = change.Bridge.CleanupBridgeIndicies;
					int index = change.BridgeIndex;
					links[index] = links[index] + 1;
					break;
				}
			case ChangeType.RemoveCleanupLinks:
				// Points each stored non-cleanup toolpath back at the record's ToolPath as its
				// cleanup pass.
				foreach (ToolPath lpath in change.NonCleanupPaths)
				{
					lpath.CleanupPass = change.ToolPath;
				}
				break;
			// A Clear record, as added by Clear, cannot be reverted; reaching one throws.
			case ChangeType.Clear:
			default:
				throw new NotSupportedException();
			}
			this.db_undoAdd(change, true);
		}

		/// <summary>
		/// Stores a copy of the given sequence, so the live cut order never shares a list with a
		/// record's snapshot.
		/// </summary>
		private void db_SetCutOrder(IEnumerable<KeyValuePair<Entity, int>> cutOrder)
		{
			this.cutOrder = new List<KeyValuePair<Entity, int>>(cutOrder);
		}

		/// <summary>
		/// Empties the undo buffer and resets consecutiveChanges, which the other trimming methods
		/// set to the total record count left.
		/// </summary>
		public void ClearUndoBuffer(bool raiseEvent = true)
		{
			this.db_undo().Clear();
			this.consecutiveChanges = 0;
			if (raiseEvent)
				this.db_raiseUndoBufferSizeChangedEvent();
		}

		/// <summary>
		/// Keeps the newest compound steps whose record counts fit within maxRemainingSize and
		/// removes all older ones. Example: steps of 3, 2 and 4 records, oldest to newest, with a
		/// limit of 6 keep the 4 and the 2 (total 6), stop at the 3, remove the oldest step and set
		/// consecutiveChanges to 6. A newest step larger than the limit empties the buffer on its
		/// own.
		/// </summary>
		public void ClearUndoBuffer(int maxRemainingSize, bool raiseEvent = true)
		{
			int resultRecords = 0;
			int resultSize = 0;

			for (int i = this.undoBuffer.Count - 1; i >= 0; i--)
			{
				if (resultSize + this.undoBuffer[i].Count > maxRemainingSize)
					break;
				resultRecords++;
				resultSize += this.undoBuffer[i].Count;
			}
			this.db_undo().RemoveRange(0, this.undoBuffer.Count - resultRecords);
			this.consecutiveChanges = resultSize;
			if (raiseEvent)
				this.db_raiseUndoBufferSizeChangedEventNoCancel();
		}

		/// <summary>
		/// Keeps at most maxSteps of the newest compound steps and recomputes consecutiveChanges as
		/// the total record count left. Example: 10 steps with maxSteps 4 remove the 6 oldest. If
		/// multiple-step mode is on and the newest step is empty, only 5 are removed, so the empty
		/// step is not counted among the 4. Nothing happens unless maxSteps is below the step
		/// count.
		/// </summary>
		public void ClearUndoBufferMaxCompoundSteps(int maxSteps, bool raiseEvent = true)
		{
			if (maxSteps < this.undoBuffer.Count)
			{
				int index = this.undoBuffer.Count - maxSteps;
				if (this.isMultipleStepEnabled)
				{
					// have to remove the extra empty compound step that we create
					if (this.undoBuffer.Count > 0 && this.undoBuffer[this.undoBuffer.Count - 1].Count == 0)
						index--;
				}
				this.db_undo().RemoveRange(0, index);
				this.consecutiveChanges = 0;
				foreach (List<ChangeRecord> records in this.undoBuffer)
				{
					this.consecutiveChanges += records.Count;
				}
				if (raiseEvent)
					this.db_raiseUndoBufferSizeChangedEventNoCancel();
			}
		}

		/// <summary>
		/// Empties every entity, selection, layer, group and cut-order collection, then empties the
		/// undo buffer and passes a Clear record to db_undoAdd, which db_undo refuses to revert.
		/// </summary>
		public void Clear()
		{
			this.entities.Clear();
			this.childEntities.Clear();
			this.cutOrder.Clear();
			this.selectedIndividualEntities.Clear();
			this.selectedGroups.Clear();
			this.EntitiesByLayer.Clear();
			this.LayerSet.Clear();
			this.groups.Clear();

			this.ClearUndoBuffer(true);
			ChangeRecord change = new ChangeRecord();
			change.SetType(ChangeType.Clear);
			this.db_undoAdd(change, false);
		}

		/// <summary>
		/// Searches the whole sheet with no parent filter.
		/// </summary>
		public Entity FindNearestChildTo(double x, double y, double maxDistance, int sheetNumber)
		{
			return this.FindNearestChildTo(x, y, maxDistance, sheetNumber, null, false);
		}

		/// <summary>
		/// Returns the child entity on sheetNumber closest to (x, y) within maxDistance, or null.
		/// With a parent, only children whose OutsideShape is that parent are considered. Only a
		/// strictly smaller distance replaces the best, so on a tie the first entity enumerated
		/// wins. Entities for which db_dist gives null are skipped.
		/// </summary>
		public Entity FindNearestChildTo(double x, double y, double maxDistance, int sheetNumber, Entity parent, bool includeParentInSearch)
		{
			Entity nearestEntity = null;
			double? nearestDist = null;
			foreach (Entity entity in this.ChildEntitiesOnSheetNumber(sheetNumber))
			{
				if (parent != null)
				{
					Entity shapeParent = entity.OutsideShape;
					if (shapeParent != parent)
						continue;
				}
				if (this.IsEntityValidForOperation(entity, EntityOperationType.SelectFromPoint))
				{
					double? tempDist = this.db_dist(entity, x, y);
					if (tempDist != null && tempDist < maxDistance)
					{
						if (nearestDist != null && tempDist >= nearestDist)
							continue;

						nearestEntity = entity;
						nearestDist = tempDist;
					}
				}
			}
			if (parent != null)
			{
				if (includeParentInSearch)
				{
					double? tempDistParent = this.db_dist(parent, x, y);
					// && binds tighter than ||, so the parent wins when no child was found and the
					// parent is within maxDistance, or when it is strictly closer than the best
					// child. A null distance makes both comparisons false. Example: with the best
					// child at 2.0 and the parent at 1.5, the parent is selected.
					if (nearestEntity == null && tempDistParent < maxDistance || tempDistParent < nearestDist)
					{
						nearestEntity = parent;
						nearestDist = tempDistParent;
					}
				}
			}
			return nearestEntity;
		}
	}
}
