/*
 * Deserialized 1.5.0 save data that merges its layers, entities, groups, links and cut order into
 * an existing ArtTSDataBase. UpdateDatabase optionally applies sheet data first, then rebuilds
 * top-level entities and attaches children to their containing shapes. Groups, links and cut order
 * are resolved through one id table, and entities whose ids clash with the database are renumbered
 * before being added. Settings are not serialized and are assigned through the interface before
 * UpdateDatabase; null means sheet data is applied and orphans are restored. The warnings list is
 * created in the OnDeserializing hook, before fields are read.
 */
using ArtDataSet;
using ArtDataSet.SaveFileTypes;
using ArtDataSet.SaveFileTypes.Legacy;
using SettingsData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ArtDataSet.SaveFileTypes.Legacy
{
	[Serializable]
	public class SaveDatabaseFormat_1_5_0 : ISaveDatabaseFormat
	{
		private System.Collections.ArrayList entities;

		private System.Collections.ArrayList groups;

		/// <summary>
		/// Each item is a DictionaryEntry whose key is a saved entity id and whose value is an int
		/// paired with that entity for SetCutOrder.
		/// </summary>
		private System.Collections.ArrayList cutOrder;

		private System.Collections.ArrayList layers;

		[OptionalField]
		private System.Collections.ArrayList links;

		[OptionalField]
		private MaterialSetSaveData_1_5_0 sheets;

		[NonSerialized]
		private SaveDatabaseSettings_1_5_0 settings;

		[NonSerialized]
		private List<string> warningMessages;

		/// <summary>
		/// Returns a new list, so callers cannot change the stored messages.
		/// </summary>
		public IEnumerable<string> WarningMessages
		{
			get
			{
				return new List<string>(this.warningMessages);
			}
		}

		public SaveDatabaseFormat_1_5_0()
		{
			this.entities = new System.Collections.ArrayList();
			this.groups = new System.Collections.ArrayList();
			this.cutOrder = new System.Collections.ArrayList();
			this.layers = new System.Collections.ArrayList();
			this.links = new System.Collections.ArrayList();
		}

		SaveDatabaseSettings_1_5_0 ISaveDatabaseFormat.Settings
		{
			get
			{
				return this.settings;
			}
			set
			{
				this.settings = value;
			}
		}

		void ISaveDatabaseFormat.UpdateDatabase(ArtTSDataBase db)
		{
			// If sheet data is present and updating is allowed but Globals.SetWorkSheetData
			// returns false, the merge stops here and nothing is added to the database.
			if (this.sheets != null && (this.settings == null || this.settings.UpdateSheetData) && !Globals.SetWorkSheetData(this.sheets))
			{
				return;
			}
			try
			{
				foreach (object obj in this.layers)
				{
					Layer layer = (Layer)obj;
					// A layer whose name is already in the database is skipped, so the database's
					// existing layer is kept.
					if (db.LayerSetDictionary.ContainsKey(layer.Name))
					{
						continue;
					}
					db.LayerSetDictionary.Add(layer.Name, layer);
				}
				List<EntityData_1_4_1> entityData14s = new List<EntityData_1_4_1>();
				// Maps saved ids to rebuilt entities; groups, links and cut order are all resolved
				// through it.
				Dictionary<int, Entity> nums = new Dictionary<int, Entity>();
				foreach (object entityObject in this.entities)
				{
					EntityData_1_4_1 current = (EntityData_1_4_1)entityObject;
					// First pass builds entities with no containing shape and registers the holes
					// and contours nested in closed shapes. Children stored as separate records
					// wait for the second pass, when their parents are in the table.
					if (!current.GetHasContainingShape())
					{
						nums.Add(current.GetID(), current.CreateEntity());
						ClosedShape item = nums[current.GetID()] as ClosedShape;
						if (item == null)
						{
							continue;
						}
						foreach (ClosedShape closedShape in item.Holes)
						{
							nums.Add(closedShape.EntityID, closedShape);
						}
						foreach (OpenContour openContour in item.OpenContours)
						{
							nums.Add(openContour.EntityID, openContour);
						}
					}
					else
					{
						entityData14s.Add(current);
					}
				}
				// Second pass: a child whose parent id is not in the table is an orphan. With
				// RestoreOrphans (or null settings) it becomes a standalone entry; for example,
				// record 7 naming missing parent 3 is added under id 7. Otherwise loading fails.
				foreach (EntityData_1_4_1 entityDatum in entityData14s)
				{
					if (!nums.ContainsKey(entityDatum.GetContainingShape()))
					{
						if (this.settings == null || this.settings.RestoreOrphans)
						{
							nums.Add(entityDatum.GetID(), entityDatum.CreateEntity());
						}
						else
						{
							throw new InvalidOperationException("Unableto load sheet due to a corruption in the sheet file (orphaned shape parts).");
						}
					}
					else
					{
						// A child whose parent is present is attached to the parent's OpenContours
						// or Holes by its type but is not added to the table. If the parent is not
						// a ClosedShape, the cast throws InvalidCastException, which the catch
						// below wraps.
						Entity entity = entityDatum.CreateEntity();
						ClosedShape closedShape1 = entity as ClosedShape;
						if (closedShape1 == null)
						{
							((ClosedShape)nums[entityDatum.GetContainingShape()]).OpenContours.Add((OpenContour)entity);
						}
						else
						{
							((ClosedShape)nums[entityDatum.GetContainingShape()]).Holes.Add(closedShape1);
						}
					}
				}
				List<IList<Entity>> entities = new List<IList<Entity>>();
				foreach (object group in this.groups)
				{
					IList<Entity> entity1 = ((GroupData_1_4_1)group).CreateIDList(nums);
					// Groups that resolve to no entities are dropped.
					if (entity1.Count <= 0)
					{
						continue;
					}
					entities.Add(entity1);
				}
				List<LinkData> linkDatum = new List<LinkData>();
				if (this.links != null)
				{
					// Each link resolves both parent shapes and, when the id is not -1, a lead-out
					// and lead-in entity. A missing id drops only that link and records a warning
					// instead of failing the merge.
					foreach (object link in this.links)
					{
						try
						{
							LinkData_1_5_0 linkDatum1 = (LinkData_1_5_0)link;
							linkDatum.Add(linkDatum1.OriginalPositionToLinkData((ClosedShape)nums[linkDatum1.GetParent1ID()], (ClosedShape)nums[linkDatum1.GetParent2ID()], (linkDatum1.GetParent1LeadoutID() == -1 ? null : nums[linkDatum1.GetParent1LeadoutID()]), (linkDatum1.GetParent2LeadinID() == -1 ? null : nums[linkDatum1.GetParent2LeadinID()])));
						}
						catch (KeyNotFoundException)
						{
							this.warningMessages.Add("At least one link between shapes is corrupt and has been removed.");
						}
					}
				}
				List<KeyValuePair<Entity, int>> entities1 = new List<KeyValuePair<Entity, int>>();
				foreach (object obj1 in this.cutOrder)
				{
					DictionaryEntry dictionaryEntry = (DictionaryEntry)obj1;
					entities1.Add(new KeyValuePair<Entity, int>(nums[(int)dictionaryEntry.Key], (int)dictionaryEntry.Value));
				}
				foreach (Entity entity2 in nums.Values)
				{
					// Only top-level entities are added; nested holes and contours go into the
					// database with their parent.
					if (entity2.OutsideShape != null)
					{
						continue;
					}
					ClosedShape closedShape2 = entity2 as ClosedShape;
					if (closedShape2 != null)
					{
						foreach (ClosedShape hole in closedShape2.Holes)
						{
							// A nested child whose id already exists in the database gets a fresh
							// id before its parent is added.
							if (db[hole.EntityID] == null)
							{
								continue;
							}
							hole.AllocateNewID();
						}
						foreach (OpenContour openContour1 in closedShape2.OpenContours)
						{
							if (db[openContour1.EntityID] == null)
							{
								continue;
							}
							openContour1.AllocateNewID();
						}
					}
					// A non-null lookup means the id is taken, so the entity is renumbered before
					// db.Add.
					if (db[entity2.EntityID] != null)
					{
						entity2.AllocateNewID();
					}
					db.Add(entity2);
				}
				// Groups, links and cut order are applied only after every entity is in the
				// database, since they refer to those entities.
				foreach (IList<Entity> entities2 in entities)
				{
					db.Group(entities2);
				}
				foreach (LinkData linkDatum2 in linkDatum)
				{
					db.Link(linkDatum2);
				}
				db.SetCutOrder(entities1);
			}
			catch (Exception exception)
			{
				// SerializationException, InvalidOperationException and InvalidCastException are
				// wrapped in one InvalidOperationException carrying the original as inner
				// exception; other exception types propagate unchanged.
				if (!(exception is SerializationException) && !(exception is InvalidOperationException) && !(exception is InvalidCastException))
				{
					throw;
				}
				else
				{
					throw new InvalidOperationException("An error has occured deserializing and merging the requested file.", exception);
				}
			}
		}

		/// <summary>
		/// Runs before the formatter fills the fields, so each deserialized instance has a warnings
		/// list when UpdateDatabase adds to it.
		/// </summary>
		[OnDeserializing]
		private void OnDeserializing(StreamingContext context)
		{
			this.warningMessages = new List<string>();
		}
	}
}
