/*
 * Stores a group as the ids of its member entities and turns them back into entities through an id
 * table.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ArtDataSet.SaveFileTypes
{
	[Serializable]
	internal sealed class GroupData_1_4_1
	{
		private ArrayList entities;

		public GroupData_1_4_1(Group group)
		{
			this.entities = new ArrayList();
			foreach (Entity entity in group.Entities)
			{
				this.entities.Add(entity.EntityID);
			}
		}

		public GroupData_1_4_1()
		{
			this.entities = new ArrayList();
		}

		/// <summary>
		/// Each stored id is looked up in order, so an id missing from the table makes the indexer
		/// throw. A group saved with no members yields an empty list, which
		/// SaveDatabaseFormat_1_5_0 skips.
		/// </summary>
		public IList<Entity> CreateIDList(IDictionary<int, Entity> idTable)
		{
			List<Entity> entity = new List<Entity>();
			foreach (object entity1 in this.entities)
			{
				int num = (int)entity1;
				Entity item = idTable[num];
				entity.Add(item);
			}
			return entity;
		}
	}
}
