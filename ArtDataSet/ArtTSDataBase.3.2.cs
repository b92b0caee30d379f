/*
 * Answers selection queries, selects entities in bulk or inside a window, decides whether entities
 * may take part in an operation, and builds and breaks groups. Every validity check funnels into
 * IsEntityValidForOperation, which applies layer visibility, layer lock, rail-cut or hierarchy
 * rules according to the operation type and then asks the entity itself. Sheet, selection and
 * group checks stop at the first entity that fails. Grouping first unselects the inputs and
 * dissolves any input groups through UngroupIgnoreLinks, and each change is recorded through
 * AddChangeElement. Ungroup flattens a group and then regroups the entities joined by tool-path
 * links that FindLinks finds.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using ArtCollections;
using ArtCollections.ReadOnly;
using CaldaRen;
using CydeDor;

namespace ArtDataSet
{
	public partial class ArtTSDataBase : IEnumerable<Entity>
	{
		#region Methods

		#region Selection
		/// <summary>
		/// An entity counts as selected when its own ID is a key of cl, or when it belongs to a
		/// group whose ID is a key of cm. The last call resolves to the Group overload, so it does
		/// not recurse.
		/// </summary>
		public bool IsSelected(Entity entity)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			if (cl.ContainsKey(entity.EntityID))
			{
				return true;
			}

			Group containingGroup = GetContainingGroup(entity);
			if (containingGroup == null)
			{
				return false;
			}
			return IsSelected(containingGroup);
		}

		/// <summary>
		/// Only checks cm by group ID; it does not look at the members' own entries in cl.
		/// </summary>
		public bool IsSelected(Group group)
		{
			if (group == null)
			{
				throw new ArgumentNullException("group");
			}

			return cm.ContainsKey(group.ID);
		}

		#region Select all Methods
		/// <summary>
		/// Adds to the current selection without clearing it and without any validity check. Only
		/// the entities of entityList that EntitiesOnLayer keeps for the layer are selected.
		/// </summary>
		public void SelectAllOnLayer(List<Entity> entityList, string layer)
		{
			foreach (Entity entity in EntitiesOnLayer(entityList, layer))
			{
				SelectItem(entity);
			}
		}
		/// <summary>
		/// Like SelectAllOnLayer, this adds to the existing selection and skips validity checks.
		/// </summary>
		public void SelectAllOnSheet(int sheetNumber)
		{
			foreach (Entity entity in EntitiesOnSheetNumber(sheetNumber))
			{
				SelectItem(entity);
			}
		}

		/// <summary>
		/// Selects every entity in Entities whatever its sheet number, adding to any existing
		/// selection.
		/// </summary>
		public void SelectAllOnAllSheets()
		{
			foreach (Entity entity in Entities)
			{
				SelectItem(entity);
			}
		}
		#endregion

		#region IsValidForOperation Methods

		/// <summary>
		/// Checks if current visible sheet is valid for an operation
		/// </summary>
		/// <param name="opType">Operation Type as it will apply to entities which are its current values</param>
		/// <returns>bool validity</returns>
		public bool IsSheetValidForOperation(EntityOperationType opType)
		{
			return this.IsSheetValidForOperation(SettingsData.Globals.WorkSheet, opType, false, string.Empty);
		}
		/// <summary>
		/// Checks if current visible sheet is valid for an operation
		/// </summary>
		/// <param name="opType">Operation Type as it will apply to entities which are its current values</param>
		/// <param name="showMsg">bool that if true will display a message stating why the item is not valid</param>
		/// <param name="msgCaption">string value to be used to pre-pend message box title text</param>
		/// <returns>bool validity</returns>
		public bool IsSheetValidForOperation(EntityOperationType opType, bool showMsg, string msgCaption)
		{
			return this.IsSheetValidForOperation(SettingsData.Globals.WorkSheet, opType, showMsg, msgCaption);
		}

		/// <summary>
		/// Returns true for a sheet with no entities. Checking stops at the first failing entity,
		/// so at most one message is shown when showMsg is true.
		/// </summary>
		public bool IsSheetValidForOperation(int workSheet, EntityOperationType opType, bool showMsg, string msgCaption)
		{
			bool isSheetValid = true;

			Entity entity = null;
			foreach (Entity currentEntity in this.EntitiesOnSheetNumber(workSheet))
			{
				entity = currentEntity;
				if (!this.IsEntityValidForOperation(entity, opType, showMsg, msgCaption))
				{
					isSheetValid = false;
					break;
				}
			}

			return isSheetValid;
		}

		/// <summary>
		/// Checks the current Selection without showing any message.
		/// </summary>
		public bool IsSelectionValidForOperation(EntityOperationType opType)
		{
			return this.IsSelectionValidForOperation(opType, false, string.Empty);
		}
		public bool IsSelectionValidForOperation(EntityOperationType opType, bool showMsg, string msgCaption)
		{
			return this.IsSelectionValidForOperation(opType, showMsg, msgCaption, this.Selection);
		}
		/// <summary>
		/// An empty list is valid. Entities are checked in list order and the loop breaks at the
		/// first failure, so later entities are never checked and raise no further message.
		/// </summary>
		public bool IsSelectionValidForOperation(EntityOperationType opType, bool showMsg, string msgCaption, IList<Entity> items)
		{
			bool isSelectionValid = true;

			Entity entity = null;
			foreach (Entity currentEntity in items)
			{
				entity = currentEntity;
				if (!this.IsEntityValidForOperation(entity, opType, showMsg, msgCaption))
				{
					isSelectionValid = false;
					break;
				}
			}

			return isSelectionValid;
		}



		/// <summary>
		/// Only the group's member entities are checked, one by one through the list overload; an
		/// empty group is valid.
		/// </summary>
		public bool IsGroupValidForOperation(Group group, EntityOperationType opType, bool showMsg, string msgCaption)
		{
			if (group == null)
			{
				throw new ArgumentNullException("group");
			}

			return this.IsSelectionValidForOperation(opType, showMsg, msgCaption, group.Entities);
		}

		/// <summary>
		/// Checks without showing any message.
		/// </summary>
		public bool IsEntityValidForOperation(Entity entity, EntityOperationType opType)
		{
			return this.IsEntityValidForOperation(entity, opType, false, string.Empty);
		}
		/// <summary>
		/// The switch picks which layer and rail-cut rules apply. Point selection checks only the
		/// entity's own layer visibility. Window selection checks visibility through inside shapes,
		/// components and group members, then rail cuts. The hierarchy operation rejects shapes
		/// that are part of an inside/outside hierarchy. The cut-order and start-point operations
		/// check locks only, and the long editing list checks rail cuts and then locks. Operation
		/// types that are not listed go straight to the entity's own IsValidForOperation, which
		/// runs only when the earlier rules passed.
		/// </summary>
		public bool IsEntityValidForOperation(Entity entity, EntityOperationType opType, bool showMsg, string msgCaption)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			bool isEntityValid = true;
			string msg = string.Empty;

			switch (opType)
			{
				// Ensure that visibility can pass:
				case EntityOperationType.SelectFromPoint:
					// Can't select an entity if its layer is turned off
					if (this.LayerSet.ContainsKey(entity.Layer) && !this.LayerSet[entity.Layer].Visible)
					{
						// This is reached only when the layer is in LayerSet and hidden; a layer
						// missing from LayerSet counts as visible here.
						isEntityValid = false;
						msg = string.Format("Layer {0} is not showing.", entity.Layer);
					}
					break;

				case EntityOperationType.SelectWindow:
					// Visibility is checked before rail cuts, so a hidden-layer message takes
					// precedence over the rail-cut message.
					isEntityValid = IsVisibleValidForOperation(entity, ref msg);
					if (isEntityValid)
					{
						isEntityValid = IsRailCutValidForOperation(entity, ref msg);
					}
					break;


				case EntityOperationType.ModifyShapesWithHierarchy:
					bool hasHierarchy = false;

					// An inside shape whose outside shape is set, or a top-level closed shape with
					// closed or open inside shapes, counts as hierarchied. A top-level closed
					// shape with neither passes.
					if (!entity.IsOutsideShape && entity.OutsideShape != null)
					{
						hasHierarchy = true;
					}
					else if (entity.IsOutsideShape && entity.OutsideShape == null)
					{
						// An outside shape that is not a ClosedShape is never treated as
						// hierarchied.
						ClosedShape outsideShape = entity as ClosedShape;
						if (outsideShape != null)
						{
							if (outsideShape.InsideShapes.Count > 0 || outsideShape.OpenInsideShapes.Count > 0)
							{
								hasHierarchy = true;
							}
						}
					}

					if (hasHierarchy)
					{
						isEntityValid = false;
						msg = string.Format("This operation does not work on hierarchied shapes.");
					}
					break;

				// Ensure that lock can pass:
				case EntityOperationType.MoveStartPointsAndLeadins:
				case EntityOperationType.CutOrder:
				case EntityOperationType.AutomaticCutOrderRows:
				case EntityOperationType.AutomaticCutOrderColumns:
					isEntityValid = IsNotLockedValidForOperation(entity, ref msg);
					break;


				// Ensure that entity is not a rail cut or locked.
				case EntityOperationType.Move:
				case EntityOperationType.Rotate:
				case EntityOperationType.Copy:
				case EntityOperationType.CopyArray:
				case EntityOperationType.Negate:
				case EntityOperationType.ReverseOpenContours:

				case EntityOperationType.Group:
				case EntityOperationType.Ungroup:

				case EntityOperationType.Delete:
				case EntityOperationType.AddToolpath:
				case EntityOperationType.AddPrintHeadToolpath:
				case EntityOperationType.DeleteToolpath:
				case EntityOperationType.EditToolpath:
				case EntityOperationType.Fills:

				case EntityOperationType.LinkCutting:
				case EntityOperationType.Bridges:
				case EntityOperationType.MoveToSheet:
				case EntityOperationType.ManualNest:
				case EntityOperationType.CleanUp:
				case EntityOperationType.Hierarchy:
				case EntityOperationType.RemoveHierarchy:
				case EntityOperationType.MoveToLayer:

					// Rail cut is checked first. The lock check, which walks inside shapes,
					// components and group members, runs only when the entity is not a rail cut.
					isEntityValid = IsRailCutValidForOperation(entity, ref msg);
					if (isEntityValid)
					{
						isEntityValid = IsNotLockedValidForOperation(entity, ref msg);
					}
					break;
			}

			if (isEntityValid)
			{
				// Will check if the entity itself is valid.
				isEntityValid &= entity.IsValidForOperation(opType, showMsg, msgCaption);
			}

			if (!isEntityValid)
			{
				// A message box appears only when showMsg is true; the result is returned either
				// way.
				if (showMsg)
				{
					ArtMessageBox.MessageBoxEx.Show(msg + " can not perform this operation.", msgCaption, MessageBoxButtons.OK);
				}
			}
			return isEntityValid;
		}

		/// <summary>
		/// Writes msg only on failure, so any earlier text stays in place when the entity is not a
		/// rail cut.
		/// </summary>
		private bool IsRailCutValidForOperation(Entity entity, ref string msg)
		{
			if (entity.IsRailCut)
			{
				msg = "Rail Cuts can not perform this operation.";
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns at the first rail cut found, and false for an empty sheet.
		/// </summary>
		public bool HasRailCutOnSheetNumber(int sheetNumber)
		{
			foreach (Entity entity in EntitiesOnSheetNumber(sheetNumber))
			{
				if (entity.IsRailCut)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs the predicate and the message builder over the entity's own tree first, then over
		/// every member of each group that holds the entity. A layer missing from LayerSet counts
		/// as visible.
		/// </summary>
		private bool IsVisibleValidForOperation(Entity entity, ref string msg)
		{
			Predicate<Entity> checkVisibility =
				delegate(Entity x)
				{
					if (!this.LayerSet.ContainsKey(x.Layer) || this.LayerSet[x.Layer].Visible)
					{
						return true;
					}
					return false;
				};

			Func<Entity, string> createVisibleErrMsg =
				delegate(Entity x)
				{
					return string.Format("Layer {0} is not showing.", x.Layer);
				};

			if (!EntityCanPerform(entity, checkVisibility, createVisibleErrMsg, ref msg))
			{
				return false;
			}
			return GroupCanPerform(entity, checkVisibility, createVisibleErrMsg, ref msg);
		}


		/// <summary>
		/// Uses the same pattern as IsVisibleValidForOperation. Here the predicate held in
		/// checkVisibility passes when the layer is missing from LayerSet or is not locked, and
		/// failures report the locked layer.
		/// </summary>
		private bool IsNotLockedValidForOperation(Entity entity, ref string msg)
		{
			Predicate<Entity> checkVisibility =
				delegate(Entity x)
				{
					if (!this.LayerSet.ContainsKey(x.Layer) || !this.LayerSet[x.Layer].Locked)
					{
						return true;
					}
					return false;
				};

			Func<Entity, string> createLockedErrMsg =
				delegate(Entity x)
				{
					return string.Format("Layer {0} is locked.", x.Layer);
				};

			if (!EntityCanPerform(entity, checkVisibility, createLockedErrMsg, ref msg))
			{
				return false;
			}
			return GroupCanPerform(entity, checkVisibility, createLockedErrMsg, ref msg);
		}


		/// <summary>
		/// Checks the entity, then works depth-first through each closed inside shape, each open
		/// inside contour and, for an IComplexShape, each component. The first failure stops the
		/// walk and leaves its message in msg. An entity that is both a ClosedShape and an
		/// IComplexShape gets both walks.
		/// </summary>
		private bool EntityCanPerform(Entity entity, Predicate<Entity> entityChecker, Func<Entity, string> errorHandler, ref string msg)
		{
			if (!entityChecker(entity))
			{
				msg = errorHandler(entity);
				return false;
			}

			ClosedShape closedShape = entity as ClosedShape;
			if (closedShape != null)
			{
				foreach (ClosedShape inside in closedShape.InsideShapes)
				{
					if (!EntityCanPerform(inside, entityChecker, errorHandler, ref msg))
					{
						return false;
					}
				}
				foreach (OpenContour contour in closedShape.OpenInsideShapes)
				{
					if (!EntityCanPerform(contour, entityChecker, errorHandler, ref msg))
					{
						// For a failing open contour, the message is rebuilt from the enclosing
						// entity, so it names that entity's layer.
						msg = errorHandler(entity);
						return false;
					}
				}
			}

			IComplexShape complexSHape = entity as IComplexShape;
			if (complexSHape != null)
			{
				foreach (Entity component in complexSHape.ComponentShapes)
				{
					if (!EntityCanPerform(component, entityChecker, errorHandler, ref msg))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Scans all of Groups, so an entity in several groups has each of them checked. Every
		/// member, including the entity itself, is walked with EntityCanPerform. An entity that is
		/// in no group passes.
		/// </summary>
		private bool GroupCanPerform(Entity entity, Predicate<Entity> entityChecker, Func<Entity, string> errorHandler, ref string msg)
		{
			foreach (Group group in this.Groups)
			{
				if (!group.Contains(entity))
				{
					continue;
				}

				foreach(Entity currentEntity in group.Entities)
				{
					if (!EntityCanPerform(currentEntity, entityChecker, errorHandler, ref msg))
					{
						return false;
					}
				}
			}
			return true;
		}

		#endregion

		/// <summary>
		/// Works only on the current WorkSheet; a layer with no key in dc does nothing. The first
		/// pass throws InvalidOperationException, with the layer name as its message, before
		/// anything is selected if any entity there is part of a shape hierarchy. Selection is
		/// therefore all or nothing.
		/// </summary>
		public void SelectByLayer(string layer)
		{
			if (layer == null)
			{
				throw new ArgumentNullException("layer");
			}


			if(this.dc.ContainsKey(layer))
			{
				// Ensure the shapes in the layer don't have a hierarchied entity that should also be chosen
				ClosedShape closedShape;
				foreach (Entity entity in this.dc[layer].Values)
				{
					if (entity.SheetNumber != SettingsData.Globals.WorkSheet)
					{
						continue;
					}

					if (!entity.IsOutsideShape && entity.OutsideShape != null)
					{
						throw new InvalidOperationException(layer);
					}
					if (entity.IsOutsideShape && entity.OutsideShape == null)
					{
						closedShape = entity as ClosedShape;
						if (closedShape != null)
						{
							if (closedShape.InsideShapes.Count > 0 || closedShape.OpenInsideShapes.Count > 0)
							{
								throw new InvalidOperationException(layer);
							}
						}
					}
				}

				// Select all the entities on the work sheet.
				foreach (Entity item in this.dc[layer].Values)
				{
					if (item.SheetNumber != SettingsData.Globals.WorkSheet)
					{
						continue;
					}
					SelectItem(item);
				}
			}
		}

		/// <summary>
		/// Clears both cl and cm and records a SelectionChanged change.
		/// </summary>
		public void UnSelectAll()
		{
			cl.Clear();
			cm.Clear();
			ChangeRecord record = new ChangeRecord();
			record.First = ChangeType.SelectionChanged;
			AddChangeElement(record, false);
		}
		#endregion

		#region Grouping

		/// <summary>
		/// Takes a group of objects and organizes them into a group data model object.
		/// </summary>
		/// <param name="elements">objects to be put in a group.  They can be individual entities and other groups.</param>
		/// <returns></returns>
		public Group Group(IEnumerable elements)
		{
			if (elements == null)
			{
				throw new ArgumentNullException("elements");
			}

			// A generic sequence of reference types passes this cast through covariance. A
			// non-generic sequence is copied into a List<object> so that it can reach the
			// IEnumerable<object> overload.
			IEnumerable<object> newEnumerable = elements as IEnumerable<object>;
			if (newEnumerable == null)
			{
				List<object> newList = new List<object>();
				foreach (object item in elements)
				{
					newList.Add(item);
				}
				newEnumerable = newList;
			}
			return Group(newEnumerable);
		}


		/// <summary>
		/// Checks every element's type before any state changes; a null element is neither an
		/// Entity nor a Group, so it throws. The sequence is then copied into an array for the
		/// params overload.
		/// </summary>
		public Group Group(IEnumerable<object> elements)
		{
			foreach (object obj in elements)
			{
				if (!(obj is Entity) && !(obj is Group))
				{
					throw new ArgumentException("Can't Group items that are not of the Entity or the Group type", "elements");
				}
			}

			return Group(new List<object>(elements).ToArray());
		}

		/// <summary>
		/// The first loop only sorts elements into entity and group lists. An entity already in a
		/// group, or an element of another type, throws before any selection or group state
		/// changes. After that, the inputs are unselected, each input group is dissolved through
		/// UngroupIgnoreLinks with its members merged in, and the new group is registered in ch
		/// under its ID. Each dissolved group adds its own Ungroup record before this Group record
		/// is added.
		/// </summary>
		public Group Group(params object[] elements)
		{
			List<Group> groupsToBeGrouped = new List<Group>();
			List<Entity> entitiesToBeGrouped = new List<Entity>();

			foreach (object element in elements)
			{
				// determine if it is an Entity or a Group
				Entity entity = element as Entity;
				if (entity != null)
				{
					if (this.GetContainingGroup(entity) != null)
					{
						throw new ArgumentException("an input element is currently part of another group", "elements");
					}
					entitiesToBeGrouped.Add(entity);
				}
				else
				{
					Group group = element as Group;
					if (group == null)
					{
						throw new ArgumentException("element is neither an Entity nor currentGroup", "elements");
					}
					else
					{
						groupsToBeGrouped.Add(group);
					}
				}
			}

			ChangeRecord record = new ChangeRecord();
			// The array is a snapshot taken before the merge below, so Atoms lists only the loose
			// input entities and not the members taken from dissolved groups.
			record.Atoms = entitiesToBeGrouped.ToArray();
			record.Groups = groupsToBeGrouped.ToArray();
			record.First = ChangeType.Group;

			// Remove what is in the existing group already from the selection.
			foreach(Entity entity in entitiesToBeGrouped)
			{
				UnSelectItem(entity);
			}

			foreach (Group group in new List<Group>(groupsToBeGrouped))
			{
				UnSelectItem(group);
				entitiesToBeGrouped.AddRange(UngroupIgnoreLinks(group));
			}

			Group newGroup = new Group(entitiesToBeGrouped);
			ch.Add(newGroup.ID, newGroup);

			record.NewGroup = newGroup;


			AddChangeElement(record);

			return newGroup;
		}

		/// <summary>
		/// Ungroups all the atomic elements in the group.  Then it Regroups any entity links that are connected.
		/// </summary>
		/// <param name="group">the group to ungroup</param>
		public IList<object> Ungroup(Group group)
		{
			this.CheckMultipleStepEnabled();

			List<object> returnList = new List<object>();

			// flatten the group, so we don't lose links.
			IList<Entity> entities = this.UngroupIgnoreLinks(group);

			List<Dictionary<int, Entity>> linkedEntities = new List<Dictionary<int, Entity>>();

			// Example: for a group of A, B, C and D in which A's tool path links to B, the result
			// is C, D, then a new group of A and B. Single entities are added as they are found,
			// and linked clusters are grouped only after the loop. The entity itself is always in
			// its own FindLinks result, so each pass removes at least that entity and the loop
			// ends.
			while (entities.Count > 0)
			{
				// Get the next entity.
				Entity entity = entities[0];
				// Get the list of links for the inspected entity.
				Dictionary<int, Entity> links = this.FindLinks(entity);
				// Remove all those links from the current list.
				foreach (Entity linkedEntity in links.Values)
				{
					entities.Remove(linkedEntity);
				}

				// if only 1, its by itself
				if (links.Count == 1)
				{
					returnList.Add(entity);
				}
				else
				{
					// if more than 1 then add the entities for re-grouping.
					linkedEntities.Add(links);
				}
			}

			// take the lists of linked entities and put them into different groups.
			foreach (Dictionary<int, Entity> values in linkedEntities)
			{
				// Each cluster becomes a new group through the Group overloads, which add their
				// own change record.
				returnList.Add(Group(values.Values));
			}

			return returnList;
		}

		/// <summary>
		/// This method finds any entity that is connected through links and puts them in a dictionary for returning.
		/// </summary>
		/// <param name="entity">the initial entity to check for links.</param>
		/// <returns>Dictionary of the entities that are linked to the entity.</returns>
		public Dictionary<int, Entity> FindLinks(Entity entity)
		{
			// Seeding the result with the start entity means an unlinked entity returns a count of
			// 1, which Ungroup reads as standing alone.
			Dictionary<int, Entity> returnList = new Dictionary<int, Entity>();
			returnList.Add(entity.EntityID, entity);
			this.FindLinks(entity, returnList);
			return returnList;
		}
		/// <summary>
		/// Follows each closed tool path's previous link to its source and its next link to its
		/// destination, preferring the root entity and falling back to the direct endpoint. Every
		/// newly found entity is added by EntityID and then searched in turn. The ID check stops
		/// cycles: with A next-linked to B and B next-linked to C, FindLinks(A) returns A, B and C,
		/// and B's previous link back to A is skipped.
		/// </summary>
		private void FindLinks(Entity entity, Dictionary<int, Entity> foundLinks)
		{
			ClosedShape closedShape = entity as ClosedShape;
			if (closedShape != null)
			{
				// Check ToolPath links:
				foreach (ClosedToolPath toolPath in closedShape.ToolPaths)
				{

					// Check previous link
					if (toolPath.PreviousLink != null)
					{
						Entity linkedEntity = toolPath.PreviousLink.SourceRootEntity;
						if (linkedEntity == null)
						{
							linkedEntity = toolPath.PreviousLink.Source;
						}
						if (!foundLinks.ContainsKey(linkedEntity.EntityID))
						{
							foundLinks.Add(linkedEntity.EntityID, linkedEntity);
							FindLinks(linkedEntity, foundLinks);
						}
					}

					// Check Next link
					if (toolPath.NextLink != null)
					{
						Entity linkedEntity = toolPath.NextLink.DestinationRootEntity;
						if (linkedEntity == null)
						{
							linkedEntity = toolPath.NextLink.Destination;
						}
						if (!foundLinks.ContainsKey(linkedEntity.EntityID))
						{
							foundLinks.Add(linkedEntity.EntityID, linkedEntity);
							FindLinks(linkedEntity, foundLinks);
						}
					}
				}
			}
			else
			{
				// Only entities that are not a ClosedShape reach this branch. Their additional
				// tool paths are searched the same way when they are ClosedToolPath. Component
				// shapes are searched as well but are not added themselves.
				IComplexShape shape = entity as IComplexShape;
				if (shape != null)
				{
					foreach (ToolPath toolPath in shape.AdditionalToolpaths)
					{
						ClosedToolPath newToolPath = toolPath as ClosedToolPath;
						if (newToolPath != null)
						{
							if (newToolPath.PreviousLink != null)
							{
								Entity linkedEntity = newToolPath.PreviousLink.SourceRootEntity;
								if (linkedEntity == null)
								{
									linkedEntity = newToolPath.PreviousLink.Source as Entity;
								}
								if (!foundLinks.ContainsKey(linkedEntity.EntityID))
								{
									foundLinks.Add(linkedEntity.EntityID, linkedEntity);
									FindLinks(linkedEntity, foundLinks);
								}
							}

							if (newToolPath.NextLink != null)
							{
								Entity linkedEntity = newToolPath.NextLink.DestinationRootEntity;
								if (linkedEntity == null)
								{
									linkedEntity = newToolPath.NextLink.Destination as Entity;
								}
								if (!foundLinks.ContainsKey(linkedEntity.EntityID))
								{
									foundLinks.Add(linkedEntity.EntityID, linkedEntity);
									FindLinks(linkedEntity, foundLinks);
								}
							}
						}
					}
					foreach (Entity currentEntity in shape.ComponentShapes)
					{
						FindLinks(currentEntity, foundLinks);
					}
				}
			}
		}


		/// <summary>
		/// Dissolves the group without regard to links. The group must be registered in ch; it is
		/// removed from ch and from cm, an Ungroup change is recorded, and group.Entities is
		/// returned.
		/// </summary>
		public IList<Entity> UngroupIgnoreLinks(Group group)
		{
			if (group == null)
			{
				throw new ArgumentNullException("group");
			}

			if (!this.ch.ContainsKey(group.ID))
			{
				throw new ArgumentException("Group is not part of this data base", "group");
			}

			ChangeRecord record = new ChangeRecord();
			record.First = ChangeType.Ungroup;
			record.OldGroups.Add(group);

			this.ch.Remove(group.ID);

			if (this.cm.ContainsKey(group.ID))
			{
				this.cm.Remove(group.ID);
			}

			AddChangeElement(record);

			return group.Entities;
		}

		#endregion


		#region Frustrum Selection

		#region SelectFrustrum - 24 doubles
		/// <summary>
		/// Reads the eight corners as consecutive x, y, z triples in the order ftl, ftr, fbl, fbr,
		/// rtl, rtr, rbl, rbr, so points[3] to points[5] form ftr. An array of any length other
		/// than 24 is ignored.
		/// </summary>
		public void SelectFrustrum(double[] points, bool modifySelection, int sheetNumber)
		{
			if (points.Length == 24)
			{
				this.SelectFrustrum(points[0],
					points[1],
					points[2],
					points[3],
					points[4],
					points[5],
					points[6],
					points[7],
					points[8],
					points[9],
					points[10],
					points[11],
					points[12],
					points[13],
					points[14],
					points[15],
					points[16],
					points[17],
					points[18],
					points[19],
					points[20],
					points[21],
					points[22],
					points[23],
					modifySelection,
					sheetNumber);
			}
		}

		/// <summary>
		/// Packs each coordinate triple into a DPoint3D and forwards to the eight-point overload.
		/// </summary>
		public void SelectFrustrum(
			double ftlx, double ftly, double ftlz,
			double ftrx, double ftry, double ftrz,
			double fblx, double fbly, double fblz,
			double fbrx, double fbry, double fbrz,
			double rtlx, double rtly, double rtlz,
			double rtrx, double rtry, double rtrz,
			double rblx, double rbly, double rblz,
			double rbrx, double rbry, double rbrz,
			bool modifySelection, int sheetNumber)
		{
			this.SelectFrustrum(new DPoint3D(ftlx, ftly, ftlz), new DPoint3D(ftrx, ftry, ftrz), new DPoint3D(fblx, fbly, fblz), new DPoint3D(fbrx, fbry, fbrz),
				new DPoint3D(rtlx, rtly, rtlz), new DPoint3D(rtrx, rtry, rtrz), new DPoint3D(rblx, rbly, rblz), new DPoint3D(rbrx, rbry, rbrz),
				modifySelection, sheetNumber);
		}
		#endregion

		#region SelectFrustrum - 8 3D Points

		/// <summary>
		/// Without modifySelection, the selection is cleared and hits are selected. With it, hits
		/// are toggled, so a second window over the same items deselects them. Only the four planes
		/// built below are passed to IsWithin, each made from three of the corners.
		/// </summary>
		public void SelectFrustrum(DPoint3D ftl, DPoint3D ftr, DPoint3D fbl, DPoint3D fbr, DPoint3D rtl, DPoint3D rtr, DPoint3D rbl, DPoint3D rbr, bool modifySelection, int sheetNumber)
		{
			if (!modifySelection)
			{
				this.UnSelectAll();
			}

			// Convert the values to 3D vectors
			Vector3D ftlv = ftl.ToVector3D();
			Vector3D ftrv = ftr.ToVector3D();
			Vector3D fblv = fbl.ToVector3D();
			Vector3D fbrv = fbr.ToVector3D();

			Vector3D rtlv = rtl.ToVector3D();
			Vector3D rtrv = rtr.ToVector3D();
			Vector3D rblv = rbl.ToVector3D();
			Vector3D rbrv = rbr.ToVector3D();

			// Create the top, right, bottom, and left planes
			DPlane3D tplane = new DPlane3D(ftlv, ftrv, rtrv);
			DPlane3D rplane = new DPlane3D(ftrv, fbrv, rbrv);
			DPlane3D bplane = new DPlane3D(fbrv, fblv, rblv);
			DPlane3D lplane = new DPlane3D(fblv, ftlv, rtlv);


			Group currentGroup = null;
			HashSet<Group> handledGroups = new HashSet<Group>();
			foreach (Entity currentEntity in this.EntitiesOnSheetNumber(sheetNumber))
			{
				// A grouped entity is tested through its whole group. The group is tested only
				// once, however many of its members are on the sheet.
				currentGroup = this.GetContainingGroup(currentEntity);
				// A grouped entity is selected or toggled as its whole group. This happens only
				// when every member lies within the planes and the group passes the SelectWindow
				// check.
				if (currentGroup != null)
				{
					if (handledGroups.Add(currentGroup) && this.IsWithin(currentGroup, tplane, rplane, bplane, lplane))
					{
						// If it is within, check to see if the currentGroup is valid and select it.
						if (this.IsGroupValidForOperation(currentGroup, EntityOperationType.SelectWindow, false, string.Empty))
						{
							if (modifySelection)
							{
								ToggleSelection(currentGroup);
							}
							else
							{
								SelectItem(currentGroup);
							}
						}
					}
				}
				else if (this.IsWithin(currentEntity, tplane, rplane, bplane, lplane))
				{
					// An ungrouped entity is tested on its own against the planes and the
					// SelectWindow rules.
					if (this.IsEntityValidForOperation(currentEntity, EntityOperationType.SelectWindow))
					{
						if (modifySelection)
						{
							ToggleSelection(currentEntity);
						}
						else
						{
							SelectItem(currentEntity);
						}
					}
				}
			}
		}

		/// <summary>
		/// An empty group is never within. Otherwise every member must pass, and the loop stops at
		/// the first member outside.
		/// </summary>
		public bool IsWithin(Group group, DPlane3D tface, DPlane3D rface, DPlane3D bface, DPlane3D lface)
		{
			if (group.Entities.Count > 0)
			{
				bool returnBool = false;
				foreach (Entity entity in group.Entities)
				{
					returnBool = this.IsWithin(entity, tface, rface, bface, lface);
					if (!returnBool)
					{
						break;
					}
				}
				return returnBool;
			}
			return false;
		}

		/// <summary>
		/// An entity with no segments is never within. Each segment goes to CheckSegment with the
		/// four planes, and one failing segment rejects the entity.
		/// </summary>
		public bool IsWithin(Entity entity, DPlane3D tface, DPlane3D rface, DPlane3D bface, DPlane3D lface)
		{
			DSegment2D test = null;

			// Check each segment of the shape
			if (entity.Segments.Count > 0)
			{
				foreach (DSegment2D currentSeg in entity.Segments)
				{
					test = currentSeg;
					if (!this.CheckSegment(test, tface, rface, bface, lface))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}
		#endregion
		#endregion

		#endregion
	}
	

}
