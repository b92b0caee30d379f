/*
 * Applies edits to the entities of the ArtTSDataBase and records each edit: most public editing
 * methods change entities, the ck list of (entity, toolpath index) pairs or the layer
 * dictionaries, then build a ChangeRecord and pass it to AddChangeRecord and then EndChanges, in
 * that order. EnactChange turns a ChangeRequest into a call to one of these methods, chosen by its
 * Type. Link and DeLink follow PreviousLink references back to the first pair of a link chain and
 * reorder ck around that pair, and they also group or ungroup the entities involved. Private
 * helpers test whether segments lie within four planes and find the smallest distance from a point
 * to a list of segments.
 */
using CaldaRen;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;
using CydeDor;
using SettingsData;
using ArtCollections;

namespace ArtDataSet
{
	public partial class ArtTSDataBase : IEnumerable<Entity>
	{
		/// <summary>
		/// Looks up the index as a key in ch and returns null when the key is absent instead of
		/// throwing.
		/// </summary>
		public Group GetGroup(int index)
		{
			if (ch.ContainsKey(index))
				return ch[index];
			return null;
		}

		/// <summary>
		/// Scans Groups in order and returns the first group whose Contains accepts the entity, or
		/// null when no group does.
		/// </summary>
		public Group GetContainingGroup(Entity entity)
		{
			Group containingGroup = null;
			foreach (Group group in Groups)
				if (group.Contains(entity))
				{
					containingGroup = group;
					break;
				}
			return containingGroup;
		}


		/// <summary>
		/// Flips IsOutsideShape and records a Negate change. It refuses, returning false and
		/// recording nothing, only when the entity is a ClosedShape that is currently an outside
		/// shape and has entries in InboundLinks or Links. Every other entity is flipped.
		/// </summary>
		public bool Negate(Entity entity)
		{
			ClosedShape cs = entity as ClosedShape;
			if (cs != null && cs.IsOutsideShape && (cs.InboundLinks.Count > 0 || cs.Links.Count > 0))
				return false;
			entity.IsOutsideShape = !entity.IsOutsideShape;
			ChangeRecord change = new ChangeRecord();
			change.AddEntity(entity);
			change.Type = ChangeType.Negate;
			AddChangeRecord(change);
			EndChanges(change, false);
			return true;
		}

		/// <summary>
		/// Copies the path into a new list, so later edits to the caller's list do not reach the
		/// stored LinkData, and then calls the LinkData overload.
		/// </summary>
		public void Link(ClosedShape source, int sourceToolPathIndex, Entity sourceRootEntity, ClosedShape destination,
			int destinationToolpathIndex, Entity destinationRootEntity, IList<DSegment2D> path)
		{
			LinkData linkData = new LinkData();
			linkData.Source = source;
			linkData.SourceToolpathIndex = sourceToolPathIndex;
			linkData.SourceRootEntity= sourceRootEntity;
			linkData.Destination = destination;
			linkData.DestinationToolpathIndex = destinationToolpathIndex;
			linkData.DestinationRootEntity = destinationRootEntity;
			linkData.Path = new List<DSegment2D>(path);
			Link(linkData);
		}

		public void Link(LinkData linkData)
		{
			CheckMultipleStepEnabled();
			ChangeRecord change = new ChangeRecord();
			change.Type = ChangeType.Link;
			change.LinkData = linkData;
			// The copy is taken before ck is reordered below, so the record keeps the order from
			// before the link.
			change.CutOrder = new List<KeyValuePair<Entity, int>>(ck); //Save complete cut order before modifying it
			//Store link references in adjacent toolpaths.
			linkData.Source.ClosedToolPaths[linkData.SourceToolpathIndex].NextLink = linkData;
			// Both ends now refer to the same LinkData. The chain walks here and in DeLink rely on
			// these NextLink and PreviousLink references.
			linkData.Destination.ClosedToolPaths[linkData.DestinationToolpathIndex].PreviousLink = linkData;
			//Sort the cutorder, moving the entity specified in by the Destination and DestinationToolpathIndex
			//directly after the entity specified as the source.  If that entity has a link then that entity is moved
			//after the last entity in the link chain. Then it is further moved to the first position prior to entity/toolpath
			//pair from the last Link operation.
			//find the place we are going to add the destination
			int destinationIndex = ck.IndexOf(new KeyValuePair<Entity, int>(linkData.Destination, linkData.DestinationToolpathIndex));
			//Next find the last entity in that link chain, it will be the sources entity/index pair.
			ClosedShape chainEntity = (ClosedShape)linkData.Source;
			// Starts at the source pair and moves to the source of each PreviousLink until it
			// reaches a toolpath with no PreviousLink. Example: if A already links to B and B now
			// links to C, the walk from B stops at A, so A is the pair positioned in ck.
			int chainIndex = linkData.SourceToolpathIndex;
			LinkData ld = chainEntity.ClosedToolPaths[chainIndex].PreviousLink;
			while (ld != null)
			{
				chainEntity = ld.Source;
				chainIndex = ld.SourceToolpathIndex;
				ld = chainEntity.ClosedToolPaths[chainIndex].PreviousLink;
			}
			int chainSourceIndex = ck.IndexOf(new KeyValuePair<Entity, int>(chainEntity, chainIndex));
			// When the head pair is not in ck, the destination's entry is dropped if present and
			// the head pair is appended at the end.
			if (chainSourceIndex < 0)
			{
				if (destinationIndex >= 0)
					ck.RemoveAt(destinationIndex);
				ck.Add(new KeyValuePair<Entity, int>(chainEntity, chainIndex));
			}
			else if (destinationIndex >= 0)
			{
				// When both pairs are present, the destination's entry is removed. If the head
				// comes first, it moves into the destination's old slot. Example: for [A, X, C]
				// with head A and destination C, removal gives [A, X], the insert gives [A, X, A],
				// and removing index 0 leaves [X, A]. If the head comes after the destination,
				// only the destination's entry is removed.
				ck.RemoveAt(destinationIndex);
				if (chainSourceIndex < destinationIndex)
				{
					ck.Insert(destinationIndex, new KeyValuePair<Entity, int>(chainEntity, chainIndex));
					ck.RemoveAt(chainSourceIndex);
				}
			}
			//Invalidate toolpaths of entities linked.
			linkData.Source.ToolpathsNeedUpdate = true;
			linkData.Destination.ToolpathsNeedUpdate = true;

			// Grouping uses the root entities when they are given, and otherwise the linked shapes
			// themselves.
			Entity grouper1 = linkData.SourceRootEntity != null ? linkData.SourceRootEntity : linkData.Source;
			Group group1 = GetContainingGroup(grouper1);
			Entity grouper2 = linkData.DestinationRootEntity != null ? linkData.DestinationRootEntity : linkData.Destination;
			Group group2 = GetContainingGroup(grouper2);
			//Finally group the source and destination, but only if they don't share any common groups.
			if (group1 == null)
			{
				// If neither side is in a group, the two entities are grouped together. If only
				// one side is in a group, the other side is grouped with that group. If both are
				// in different groups, the two groups are grouped. If both share the same group,
				// nothing is regrouped.
				if (group2 == null)
					Group(grouper1, grouper2);
				else Group(grouper1, group2);
			}
			else
				if (group2 == null)
					Group(group1, grouper2);
				else if (group1 != group2)
					Group(group1, group2);
			AddChangeRecord(change);
			EndChanges(change, false);
		}

		/// <summary>
		/// Removes the NextLink of the given source toolpath. The link's data is read without a
		/// null check, so that toolpath is expected to have a NextLink.
		/// </summary>
		public void DeLink(ClosedShape source, int sourceToolPathIndex)
		{
			CheckMultipleStepEnabled();
			ChangeRecord change = new ChangeRecord();
			change.Type = ChangeType.DeLink;
			change.CutOrder = new List<KeyValuePair<Entity, int>>(ck); //Save complete cut order before modifying it
			LinkData linkData = source.ClosedToolPaths[sourceToolPathIndex].NextLink;
			change.LinkData = linkData;
			Entity sourceRoot = linkData.SourceRootEntity;
			if (sourceRoot == null)
				sourceRoot = source;
			Entity destinationRoot = linkData.DestinationRootEntity;
			if (destinationRoot == null)
				destinationRoot = linkData.Destination;
			//Determine if entities are also grouped and need to be ungrouped after the delinking, by settings
			//the following flag to the number of Entities in the Group
			int sourceGroupedDegree = -1;
			// Roots that share an EntityID are never ungrouped. Otherwise the FindLinks count of
			// the source root is saved before anything changes, so it can be compared with the
			// group's size after delinking.
			bool doNotUngroup = sourceRoot.EntityID == destinationRoot.EntityID;
			if (!doNotUngroup)
				sourceGroupedDegree = FindLinks(sourceRoot).Count;
			//First find the last entity in that link chain, it will be the sources entity/index pair.
			ClosedShape chainEntity = source;
			// Same backward walk as in Link: it follows PreviousLink from the source pair to the
			// head of its chain.
			int chainIndex = sourceToolPathIndex;
			LinkData ld = chainEntity.ClosedToolPaths[chainIndex].PreviousLink;
			while (ld != null)
			{
				chainEntity = ld.Source;
				chainIndex = ld.SourceToolpathIndex;
				ld = chainEntity.ClosedToolPaths[chainIndex].PreviousLink;
			}
			int chainSourceIndex = ck.IndexOf(new KeyValuePair<Entity, int>(chainEntity, chainIndex));
			// Puts the destination pair back into ck directly after the head pair. If the head is
			// not in ck, the destination is not reinserted.
			if (chainSourceIndex >= 0)
				ck.Insert(chainSourceIndex + 1, new KeyValuePair<Entity, int>(linkData.Destination, linkData.DestinationToolpathIndex));
			// Clears both ends of the link so that neither toolpath still points at the removed
			// LinkData.
			linkData.Destination.ClosedToolPaths[linkData.DestinationToolpathIndex].PreviousLink = null;
			source.ClosedToolPaths[sourceToolPathIndex].NextLink = null;
			source.ToolpathsNeedUpdate = true;
			linkData.Destination.ToolpathsNeedUpdate = true;

			// The change is recorded before any ungrouping, so a group change that follows is
			// handled separately.
			AddChangeRecord(change);
			EndChanges(change, false);
			//If nothing is linked to the original source, then remove any grouping associated with that root entitie if appropriate
			if (!doNotUngroup && !FindLinks(sourceRoot).ContainsKey(destinationRoot.EntityID))
			{
				// Ungroups only when the group's entity count still equals the count saved
				// earlier. Example: a saved count of 3 and a group of 3 is ungrouped, while a
				// group of 4 is kept.
				Group containingGroup = GetContainingGroup(sourceRoot);
				//We need to also check that the number of entities in the group is the same as it was at the start of the operation
				//in case the user intended to keep the two pieces grouped.
				if (containingGroup != null && sourceGroupedDegree == containingGroup.Entities.Count)
					Ungroup(containingGroup);
			}
		}

		/// <summary>
		/// toolpathIndex counts within Engravings. In ck, engraving i appears with the combined
		/// value ClosedToolPaths.Count + i, which is why the closed toolpath count is added
		/// throughout this method.
		/// </summary>
		public void RemoveEngraving(ClosedShape cs, int toolpathIndex)
		{
			if (cs == null)
				throw new ArgumentNullException("entity");
			Engraving engraving = (Engraving)cs.Engravings[toolpathIndex];
			if (engraving.CleanupPass != null)
				RemoveToolPath(cs, cs.Engravings.IndexOf((Engraving)engraving.CleanupPass));
			if (engraving.IsCleanupPass)
				RemoveCleanupLinks(cs, toolpathIndex + cs.ClosedToolPaths.Count);

			//Record the change, then perform it...
			ChangeRecord change = new ChangeRecord();
			change.CutOrder = new List<KeyValuePair<Entity, int>>(ck); //Save complete cut order before modifying it
			int?[] cutOrderIndices = null;
			ToolPath[] toolPaths = null;
			if (toolpathIndex < 0 || toolpathIndex >= cs.Engravings.Count)
				throw new ArgumentOutOfRangeException("toolpathIndex");
			// For each engraving, records the position of its pair in ck, or null when the
			// engraving has no entry.
			cutOrderIndices = new int?[cs.Engravings.Count];
			toolPaths = new ToolPath[cs.Engravings.Count];
			for (int i = 0; i < cs.Engravings.Count; ++i)
			{
				toolPaths[i] = cs.Engravings[i];
				cutOrderIndices[i] = null;
				for (int j = 0; j < ck.Count; ++j)
					if (ck[j].Key.EntityID == cs.EntityID && ck[j].Value == cs.ClosedToolPaths.Count + i)
					{
						cutOrderIndices[i] = j; //Record in the linear toolpath array, what the index into the cut order list is.
						break;
					}
			}
			ToolPath removingToolPath = toolPaths[toolpathIndex];
			// Sorting puts the nulls first and the positions in ascending order. The reverse loop
			// therefore handles the latest ck positions first, so earlier positions stay valid
			// while entries are removed and reinserted, and it meets the nulls last and skips
			// them.
			Array.Sort(cutOrderIndices);
			for (int i = cutOrderIndices.Length - 1; i >= 0; --i)
			{
				if (cutOrderIndices[i] == null)
					continue;
				// Entries for earlier engravings stay as they are. The removed engraving's entry
				// is deleted, and later entries are reinserted at the same place with the value
				// lowered by one. Example: with 2 closed toolpaths, removing engraving 1 (combined
				// 3) keeps 2, deletes 3 and turns 4 into 3.
				int engIndex = ck[cutOrderIndices[i].Value].Value;
				if (engIndex < toolpathIndex + cs.ClosedToolPaths.Count)
					continue;
				ck.RemoveAt(cutOrderIndices[i].Value);
				if (engIndex != toolpathIndex + cs.ClosedToolPaths.Count)
					ck.Insert(cutOrderIndices[i].Value, new KeyValuePair<Entity, int>(cs, engIndex - 1));
			}
			// The shape's own RemoveToolPath takes the combined index, not the index within
			// Engravings.
			cs.RemoveToolPath(cs.ClosedToolPaths.Count + toolpathIndex);
			change.AddEntity(cs);
			change.Type = ChangeType.RemoveEngraving;
			change.ToolpathIndex = toolpathIndex;
			// The record keeps the removed toolpath and its index within Engravings, together with
			// the ck copy taken before the removal.
			change.ToolPath = removingToolPath;
			AddChangeRecord(change);
			EndChanges(change, false);
		}

		/// <summary>
		/// Appends the engraving and adds its ck entry at the end with the combined index. Example:
		/// with 2 closed toolpaths and now 3 engravings, the new entry's value is 4.
		/// </summary>
		public void AddEngraving(ClosedShape shape, Engraving engraving)
		{
			if (shape == null)
				throw new ArgumentNullException("shape");
			if (engraving == null)
				throw new ArgumentNullException("engraving");
			shape.Engravings.Add(engraving);
			shape.ToolpathsNeedUpdate = true;
			ck.Add(new KeyValuePair<Entity, int>(shape, shape.ClosedToolPaths.Count + shape.Engravings.Count - 1));
			ChangeRecord change = new ChangeRecord();
			change.AddEntity(shape);
			change.Engraving = engraving;
			change.Type = ChangeType.AddEngraving;
			AddChangeRecord(change);
			EndChanges(change, false);
		}

		/// <summary>
		/// The old segments are copied into change.Path first, because RawSegments is then cleared
		/// and refilled in place as the same list.
		/// </summary>
		public void ModifySegments(Entity entity, IList<DSegment2D> newPath)
		{
			if (entity == null)
				throw new ArgumentNullException("entity");
			if (newPath == null)
				throw new ArgumentNullException("newPath");
			ChangeRecord change = new ChangeRecord();
			change.Path = new List<DSegment2D>(entity.RawSegments);
			entity.RawSegments.Clear();
			foreach (DSegment2D seg in newPath)
				entity.RawSegments.Add(seg);
			change.AddEntity(entity);
			change.Type = ChangeType.ModifyShape;
			// Flags are set before EndChanges, so listeners notified there see the new segments
			// and bounds.
			entity.SegmentsNeedUpdate = true;
			entity.BoundsNeedUpdate = true;
			AddChangeRecord(change);
			EndChanges(change, false);
		}

		/// <summary>
		/// Passes each request type to its editing method. Some cases check the entity type and
		/// throw ArgumentException, while others use direct casts that throw InvalidCastException
		/// when the type is wrong.
		/// </summary>
		public void EnactChange(ChangeRequest cr)
		{
			if (cr == null)
				throw new ArgumentNullException("cr");

			switch (cr.Type)
			{
				case (ChangeType.Add):
					Add(cr.Entity);
					break;
				case (ChangeType.AddBridge):
					AddBridge(cr.Entity, cr.ToolpathIndex, cr.Bridge);
					break;
				case (ChangeType.AddChildElement):
					ClosedShape rootEntity = cr.Entity as ClosedShape;
					if (rootEntity == null)
						throw new ArgumentException("Only closed shapes are able to have child elements, include a closed shape in this change request.", "cr");
					AddChildElement(rootEntity, cr.ChildEntity);
					break;
				case (ChangeType.AddEngraving):
					ClosedShape cs = cr.Entity as ClosedShape;
					if (cs == null)
						throw new ArgumentException("Only closed shapes are able to have Engraving toolpaths, include a closed shape in this change request.", "cr");
					Engraving engravingToAdd = cr.ToolPath as Engraving;
					if (engravingToAdd == null)
						throw new ArgumentException("This Change Request must include a ToolPath field", "cr");
					AddEngraving(cs, engravingToAdd);
					break;
				case (ChangeType.AddToolPath):
					ClosedShape closedShape = cr.Entity as ClosedShape;
					if (closedShape == null)
					{
						OpenContour openContour = cr.Entity as OpenContour;
						if (openContour == null)
							throw new ArgumentException("This Change Request must include an entity, since the change may leave the entity in an invalid state otherwise", "cr");
						AddToolPath((LinearToolPath)cr.ToolPath, openContour);
					}
					else
					{
						ClosedToolPath ctp = cr.ToolPath as ClosedToolPath;
						if (ctp == null)
							throw new ArgumentException("This Change Request must include a Closed ToolPath field", "cr");
						AddToolPath(ctp, closedShape);
					}
					break;
				case (ChangeType.ChangeCutOrder):
					SetNewCutOrder(cr.CutOrder, cr.SheetNumber);
					break;
				case (ChangeType.AppendToCutOrder):
					AppendToCutOrder(cr.CutOrder);
					break;
				case (ChangeType.ChangeSheetNumber):
					SetSheetNumber(cr.Entity, cr.SheetNumber);
					break;
				case (ChangeType.Clear):
					Clear();
					break;
				case (ChangeType.Delete):
					Delete(cr.Entity);
					break;
				case (ChangeType.DeleteChildElement):
					DeleteChildElement((ClosedShape)cr.Entity, cr.ChildEntity);
					break;
				case (ChangeType.DeLink):
					DeLink((ClosedShape)cr.Entity, cr.ToolpathIndex);
					break;
				case (ChangeType.Group):
					// Entities and groups are combined into one object list for Group.
					// List.AddRange throws if either array is null.
					List<object> combined = new List<object>();
					combined.AddRange(cr.Entities);
					combined.AddRange(cr.Groups);
					Group(combined);
					break;
				case ChangeType.Join:
					if (cr.Entities == null)
						throw new ArgumentException("This Change Request must include the entities to join");
					// Every entity must be an OpenContour. The joins run from left to right, and
					// each result replaces the next slot: [A, B, C] becomes A+B, then (A+B)+C.
					OpenContour[] contours = new OpenContour[cr.Entities.Length];
					for (int i = 0; i < cr.Entities.Length; i++)
					{
						contours[i] = cr.Entities[i] as OpenContour;
						if (contours[i] == null)
							throw new ArgumentException("Only open contours can be joined", "cr");
					}
					for (int i = 0; i < contours.Length - 1; i++)
					{
						if (contours[i] == null)
							throw new ArgumentException("The entities to join must not be null", "cr");
						// If Join returns something other than an OpenContour, the slot becomes
						// null, and the next pass throws for it.
						contours[i + 1] = Join(contours[i], contours[i + 1], cr.Tolerance) as OpenContour;
					}
					break;
				case ChangeType.LayerChange:
					SetLayer(cr.Entity, cr.Layer);
					break;
				case (ChangeType.Link):
					// Requests always link without root entities, so Link groups the shapes
					// themselves.
					Link((ClosedShape)cr.Entity, cr.ToolpathIndex, null, (ClosedShape)cr.Destination, cr.DestinationToolpathIndex, null, cr.Path);
					break;
				case (ChangeType.Move):
					Move(cr.Entity, cr.DX, cr.DY, cr.DZ);
					break;
				case (ChangeType.Negate):
					Negate(cr.Entity);
					break;
				case (ChangeType.RemoveBridge):
					RemoveBridge(cr.Entity, cr.ToolpathIndex, cr.BridgeIndex);
					break;
				case (ChangeType.RemoveEngraving):
					{
						ClosedShape rc = cr.Entity as ClosedShape;
						if (rc == null)
							throw new ArgumentException("This Change Request must include an entity, since the change may leave the entity in an invalid state otherwise", "cr");
						RemoveEngraving(rc, cr.ToolpathIndex);
						break;
					}
				case (ChangeType.RemoveHierarchy):
					{
						ClosedShape re = cr.Entity as ClosedShape;
						if (re == null)
							throw new ArgumentException("This Change Request must include an entity, since the change may leave the entity in an invalid state otherwise", "cr");
						RemoveHierarchy(re);
						break;
					}
				case (ChangeType.RemoveToolPath):
					RemoveToolPath(cr.Entity, cr.ToolpathIndex);
					break;
				case (ChangeType.RemoveToolPaths):
					RemoveToolPaths(cr.Entity);
					break;
				case (ChangeType.ReplaceLeadin):
					{
						ClosedShape rl = cr.Entity as ClosedShape;
						if (rl == null)
							throw new ArgumentException("This Change Request must include an entity, since the change may leave the entity in an invalid state otherwise", "cr");
						ReplaceLeadin(rl, cr.ToolpathIndex, cr.SegmentIndex, cr.PositionOnSegment, cr.LeadinParameters, cr.LeadoutParameters);
						break;
					}
				case (ChangeType.Reverse):
					{
						OpenContour rv = cr.Entity as OpenContour;
						if (rv == null)
							throw new ArgumentException("This Change Request must include an openContour", "cr");
						Reverse(rv);
						break;
					}
				case (ChangeType.Rotate):
					Rotate(cr.Entity, cr.CentreX, cr.CentreY, cr.Radians);
					break;
				case (ChangeType.Ungroup):
					Ungroup(cr.Group);
					break;
				case (ChangeType.ModifyShape):
					ModifySegments(cr.Entity, cr.Path);
					break;
				// These types are rejected in the same way as any unknown type.
				case (ChangeType.None):
				case (ChangeType.SelectionChanged):
				case (ChangeType.AddBridgeLink):
				case (ChangeType.RemoveBridgeLink):
				case (ChangeType.AddCleanupToolpath):
				case (ChangeType.DecrementCleanupBridgeIndex):
				case (ChangeType.RemoveCleanupLinks):
				default:
					throw new ArgumentException("This Change Request type shouldn't be used", "cr");
			}
		}

		/// <summary>
		/// Enumerates the entities through the Values of ci.
		/// </summary>
		IEnumerator<Entity> IEnumerable<Entity>.GetEnumerator()
		{
			return ci.Values.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<Entity>)this).GetEnumerator();
		}

		/// <summary>
		/// Does nothing when the sheet number is unchanged. Otherwise the old number is stored in
		/// the record before the new one is set.
		/// </summary>
		public void SetSheetNumber(Entity entity, int newSheetNumber)
		{
			if (entity.SheetNumber != newSheetNumber)
			{
				ChangeRecord change = new ChangeRecord();
				change.AddEntity(entity);
				change.SheetNumber = entity.SheetNumber;
				change.Type = ChangeType.ChangeSheetNumber;
				entity.SetSheetNumber(newSheetNumber);
				this.AddChangeRecord(change);
				this.EndChanges(change, false);
			}
		}

		/// <summary>
		/// Does nothing when the layer is unchanged. An unknown layer is created with the LayerType
		/// of the entity's current layer, and its settings are copied from the first LayersLibrary
		/// row that matches, if there is one.
		/// </summary>
		public void SetLayer(Entity entity, string layerName)
		{
			if (layerName != entity.Layer)
			{
				if (!db.ContainsKey(layerName))
				{
					db.Add(layerName, new Layer(layerName, LayerSet[entity.Layer].LayerType));
					SettingsData.ToolShopDataSet.LayerLibraryRow[] rows = LayersLibrary.DataSetFindByLayer(layerName);
					if (rows.Length > 0)
					{
						db[layerName].Hierarchy = rows[0].Hierarchy;
						db[layerName].Import = rows[0].Import;
						db[layerName].InvertShapes = rows[0].InvertShapes;
						db[layerName].Locked = rows[0].Locked;
						db[layerName].ToolpathingTemplate = rows[0].ToolpathingTemplate;
						db[layerName].Visible = rows[0].Visible;
					}
				}
				ChangeRecord change = new ChangeRecord();
				// The old layer name is saved, and the entity is removed from dc under that name
				// before entity.Layer changes, because afterwards the old key can no longer be
				// found from the entity.
				change.Layer = entity.Layer;
				//Remove from old layer before modifying...
				dc[entity.Layer].Remove(entity.EntityID);
				//Set layer attribute
				entity.Layer = layerName;
				//Add to new layer now that it has been modified...
				if (!dc.ContainsKey(layerName))
					dc.Add(layerName, new Dictionary<int, Entity>());
				// Dictionary.Add throws if the target layer already holds this EntityID.
				dc[layerName].Add(entity.EntityID, entity);
				change.AddEntity(entity);
				change.Type = ChangeType.LayerChange;
				AddChangeRecord(change);
				EndChanges(change, false);
			}
		}

		/// <summary>
		/// When IsATPLoaded is set, both collections are read from XML files whose paths come from
		/// Globals.GetFullPath. Otherwise they are built by constructors that take no settings. The
		/// layers library always receives this instance.
		/// </summary>
		public void ReadSavedDataCollections()
		{
			if (SettingsData.Globals.IsATPLoaded)
			{
				MaterialTemplates = new MaterialTemplates(MaterialTemplate.ReadSettings(Globals.GetFullPath("MaterialTemplates.xml")));
				LayersLibrary = new LayersLibrary(this, Layer.ReadLayerSettings(Globals.GetFullPath("Layers.xml")));
			}
			else
			{
				MaterialTemplates = new MaterialTemplates();
				LayersLibrary = new LayersLibrary(this);
			}
		}

		public LayersLibrary LayersLibrary
		{
			get
			{
				return cx;
			}
			set
			{
				cx = value;
			}
		}

		public MaterialTemplates MaterialTemplates
		{
			get
			{
				return cy;
			}
			set
			{
				cy = value;
			}
		}

		/// <summary>
		/// A null value falls back to Globals.DefaultLayer, so setting null brings the fallback
		/// back.
		/// </summary>
		public string CurrentDefaultLayer
		{
			get
			{
				return cz ?? SettingsData.Globals.DefaultLayer;
			}
			set
			{
				cz = value;
			}
		}

		/// <summary>
		/// Returns the same object as LayersLibrary, typed as ICollection&lt;Layer&gt;.
		/// </summary>
		public ICollection<Layer> LayersLibraryCollection
		{
			get
			{
				return cx;
			}
		}

		public List<Layer> LayersImported
		{
			get
			{
				return da;
			}
			set
			{
				da = value;
			}
		}

		/// <summary>
		/// Each get builds a new ReadOnlyIndexedCollectionWrapper over db. SetLayer indexes it by
		/// the entity's current layer name.
		/// </summary>
		public IReadOnlyIndexedCollection<string, Layer> LayerSet
		{
			get
			{
				return new ReadOnlyIndexedCollectionWrapper<string, Layer>(db);
			}
		}

		/// <summary>
		/// Returns true when every point tested passes CheckPointInside. Lines test both endpoints,
		/// with 2D lines at z 0. Arcs test both endpoints at the arc's height (0 for a 2D arc) and
		/// then one point per degree along the arc. Any other segment type returns false.
		/// </summary>
		private bool CheckEntityPath(DSegment2D l, DPlane3D minPlane, DPlane3D maxPlane, DPlane3D invMin, DPlane3D invMax)
		{
			if (l is DLine3D)
				return CheckPointInside(((DLine3D)l).P13D, minPlane, maxPlane, invMin, invMax) &&
					CheckPointInside(((DLine3D)l).P23D, minPlane, maxPlane, invMin, invMax);
			else if (l is DLine2D)
				return CheckPointInside(new DPoint3D(l.P1.X, l.P1.Y, 0), minPlane, maxPlane, invMin, invMax) &&
					CheckPointInside(new DPoint3D(l.P2.X, l.P2.Y, 0), minPlane, maxPlane, invMin, invMax);
			else if (l is DArc2D)
			{
				double height = (l is DArc3D) ? ((DArc3D)l).Height : 0;
				DArc2D a = (DArc2D)l;
				if (!CheckPointInside(new DPoint3D(a.P1.X, a.P1.Y, height), minPlane, maxPlane, invMin, invMax) ||
					!CheckPointInside(new DPoint3D(a.P2.X, a.P2.Y, height), minPlane, maxPlane, invMin, invMax))
					return false;
				double startAngle = a.StartAngleInDegrees, endAngle = a.EndAngleInDegrees, segmentLength = 1;
				DPoint2D centre = a.Centre;
				// For a positive included angle, the start is shifted by whole turns into the
				// range (end - 360, end] and then stepped upward. Example: start 350 and end 10
				// becomes start -10, giving the samples -10 through 9.
				if (a.IncludedAngleInDegrees > 0)
				{
					while (startAngle < endAngle)
						startAngle += 360;
					while (startAngle > endAngle)
						startAngle -= 360;
					double radius = a.Radius;
					while (startAngle < endAngle)
					{
						double x = centre.X + radius * Math.Cos(startAngle * Math.PI / 180);
						double y = centre.Y + radius * Math.Sin(startAngle * Math.PI / 180);
						if (!CheckPointInside(new DPoint3D(x, y, height), minPlane, maxPlane, invMin, invMax))
							return false;
						startAngle += segmentLength;
					}
				}
				else
				{
					// For a negative angle, the start is shifted into [end, end + 360) and stepped
					// downward. Example: start 10 and end 350 becomes 370, giving the samples 370
					// down to 351.
					while (startAngle > endAngle)
						startAngle -= 360;
					while (startAngle < endAngle)
						startAngle += 360;
					double radius = a.Radius;
					while (startAngle > endAngle)
					{
						double x = centre.X + radius * Math.Cos(startAngle * Math.PI / 180);
						double y = centre.Y + radius * Math.Sin(startAngle * Math.PI / 180);
						if (!CheckPointInside(new DPoint3D(x, y, height), minPlane, maxPlane, invMin, invMax))
							return false;
						startAngle -= segmentLength;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// A point is inside only when all four planes report it as below the plane.
		/// </summary>
		private bool CheckPointInside(DPoint3D l, DPlane3D minPlane, DPlane3D maxPlane, DPlane3D invMin, DPlane3D invMax)
		{
			if (minPlane.IsBelowPlane(l) && maxPlane.IsBelowPlane(l))
				return invMin.IsBelowPlane(l) && invMax.IsBelowPlane(l);
			return false;
		}

		private static double? GetDistance(Entity e, double x, double y)
		{
			return GetDistance(e.Segments, x, y);
		}

		/// <summary>
		/// Returns the smallest distance over all segments, or null for an empty list.
		/// </summary>
		private static double? GetDistance(IList<DSegment2D> l, double x, double y)
		{
			double? dist = null;
			foreach (DSegment2D seg in l)
			{
				double d = GetDistance(seg, x, y);
				if (dist == null || d < dist.Value)
					dist = d;
			}
			return dist;
		}

		/// <summary>
		/// Measures only lines and arcs and throws ArgumentException for any other segment type.
		/// </summary>
		private static double GetDistance(DSegment2D l, double x, double y)
		{
			if (l is DLine2D)
				return Intersections.Distance((DLine2D)l, new DPoint2D(x, y));
			else if (l is DArc2D)
				return Intersections.Distance((DArc2D)l, new DPoint2D(x, y));
			throw new ArgumentException("unknown segment in check-in");
		}
	}
}
