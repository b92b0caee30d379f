/*
 * Holds a set of entities indexed two ways: by EntityID, and by layer name to the list of entities
 * on that layer. Only Insert fills both indexes, and it is called only from the two constructors.
 * Each new group takes its ID from a static counter shared by all groups.
 */
using System;
using System.Collections.Generic;
using CydeDor;

namespace ArtDataSet
{
	public class Group : IEnumerable<Entity>
	{
		int id;
		static int count = 0;

		// maps from layers to lists of entities within those layers
		Dictionary<string, List<Entity>> layers = new Dictionary<string, List<Entity>>();

		// contains all the entities, indexed by their ID
		Dictionary<int, Entity> entityHash = new Dictionary<int, Entity>();

		// sync object for thread-safety
		object syncStuff = new object();

		internal Group(IEnumerable<Entity> e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}

			foreach (Entity entity in e)
			{
				Insert(entity);
			}

			// Post-increment: the first group gets 0 and the next gets 1.
			id = count++;
		}

		internal Group(Group e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}

			foreach (Entity entity in e.Entities)
			{
				Insert(entity);
			}

			id = count++;
		}

		private void Insert(Entity e)
		{
			// An entity whose EntityID is already present is skipped, so duplicates appear once in
			// both indexes.
			if (!entityHash.ContainsKey(e.EntityID))
			{
				entityHash.Add(e.EntityID, e);

				List<Entity> layerList;

				if (layers.ContainsKey(e.Layer))
				{
					layerList = layers[e.Layer];
				}
				else
				{
					layerList = new List<Entity>();
					layers.Add(e.Layer, layerList);
				}
				layerList.Add(e);
			}
		}

		#region IEnumerable<Entity> Members

		public IEnumerator<Entity> GetEnumerator()
		{
			return entityHash.Values.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion

		public int ID
		{
			get { return id; }
		}

		internal void SetID(int newID)
		{
			id = newID;
			// Keeps the counter past any explicit ID. With count 3, SetID(7) sets count to 8;
			// SetID(1) leaves it at 3.
			if (count <= id)
			{
				count = id + 1;
			}
		}

		public IList<Entity> Entities
		{
			// Returns a new list, so changes made by callers don't reach the group.
			get { return new List<Entity>(entityHash.Values); }
		}

		public IEnumerable<string> Layers
		{
			get { return layers.Keys; }
		}

		public Bounds Bounds
		{
			get
			{
				Entity c = null;
				// Folds each entity's bounds into the running total with Combine. An empty group
				// returns null.
				Bounds b = null;

				foreach (Entity e in this.Entities)
				{
					c = e;
					if (b == null)
					{
						b = c.Bounds;
					}
					else
					{
						b = b.Combine(c.Bounds);
					}
				}

				return b;
			}
		}

		public IEnumerable<Entity> GetEntities(Layer layer)
		{
			// Matches on the layer's name only. An unknown name yields an empty list.
			if (!layers.ContainsKey(layer.Name))
			{
				return new List<Entity>();
			}
			else
			{
				return layers[layer.Name];
			}
		}

		public bool Contains(Entity entity)
		{
			if (entity == null)
			{
				return false;
			}
			else
			{
				return entityHash.ContainsKey(entity.EntityID);
			}
		}
	}
}
