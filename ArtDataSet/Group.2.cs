using System.Collections;
using System.Collections.Generic;

using CydeDor;
using System;

namespace ArtDataSet
{
    /// <summary>
    /// Membership is fixed once a constructor returns. AddEntity is private and only called there,
    /// so the dictionaries and per-layer lists never change afterwards.
    /// </summary>
    public class Group: IEnumerable<Entity>
    {
        #region Members
        
        // Construction order used to uniquely identify the group.
        private int groupId;
        private static int nextId;

        // Maintain a dictionary of lists of entities grouped on layer name.
        private Dictionary<string, List<Entity>> layerGroups = new Dictionary<string, List<Entity>>();

        // Maintain a secondary dictionary of entity Ids to entity object.  
        private Dictionary<int, Entity> entities = new Dictionary<int, Entity>();

        private object syncObject = new object();

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new Group from the groups layers and entities.
        /// </summary>
        /// <param name="entities">Entities of this Group</param>
        internal Group(IEnumerable<Entity> entities)
        {
            // The id is taken only after every entity is added, so a constructor that throws
            // part-way does not use up an id.
            if (entities == null) throw new ArgumentNullException("entities");

            // Add each entity to the group.  

            foreach (Entity entity in entities) { AddEntity(entity); }

            // Apply a group id.

            groupId = nextId++;
        }

        /// <summary>
        /// Create a new group with the same layers and entities as the specified group.
        /// </summary>
        /// <param name="other"></param>
        internal Group(Group other)
        {
            if (other == null) throw new ArgumentNullException("other");

            // Copy the entities to the new group.

            foreach (Entity entity in other.Entities) { AddEntity(entity); }

            // Apply a group id.

            groupId = nextId++;
        }

        /// <summary>
        /// Entities are keyed by EntityID. A later entity with an ID already present is ignored, so
        /// the first one wins and appears in only one layer list. The layer name is a dictionary
        /// key and must not be null.
        /// </summary>
        private void AddEntity(Entity entity)
        {
            // Is this entity already part of the group?  If so, just return with no change.
            if (entities.ContainsKey(entity.EntityID)) return;

            // Add the entity to the primary entity dictionary, indexed by its Id.

            entities.Add(entity.EntityID, entity);

            // Add the entity to the group's collection of entities based on the name of its layer.
            // When a new layer is encounted, create a new collection to add the entity to.

            List<Entity> entityCollection;          // List of entites corresponding to the entity's layer.
            if (layerGroups.ContainsKey(entity.Layer))
            {
                // Find the collection for the entity's layer (already created earlier).
                entityCollection = layerGroups[entity.Layer];
            }
            else
            {
                // Create a new collection of entities for the new layer.
                entityCollection = new List<Entity>();
                layerGroups.Add(entity.Layer, entityCollection);
            }

            // Add the entity to the collection for the existing or new layer.

            entityCollection.Add(entity);
        }
        #endregion

        #region IEnumerable<Entity> Members

        public IEnumerator<Entity> GetEnumerator()
        {
            return entities.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Numeric group ID.
        /// </summary>
        public int ID
        {
            get { return this.groupId; }
        }

        // Internal method used only during union operation.
        internal void SetId(int id)
        {
            this.groupId = id;
            // Keeps later ids above this one. For example, SetId(10) while nextId is 4 moves
            // nextId to 11, and an id below nextId leaves it unchanged.
            if (nextId <= groupId) nextId = groupId + 1;
        }

        /// <summary>
        /// List of entities in the group.
        /// </summary>
        public IList<Entity> Entities
        {
            // Builds a new list on every call, so changes to it do not affect the group.
            get { return new List<Entity>(entities.Values); }
        }

        /// <summary>
        /// Layers used by entities in this group.
        /// </summary>
        public IEnumerable<string> Layers
        {
            get { return layerGroups.Keys; }
        }

        /// <summary>
        /// Get the union of the bounds for each individual entity in the group.
        /// </summary>
        public Bounds Bounds
        {
            get
            {
                // An empty group returns null. With one entity, the result is that entity's
                // Bounds.
                Bounds rv = null;
                foreach (Entity entity in this.Entities)
                {
                    if (rv == null)
                        rv = entity.Bounds;
                    else
                        rv = rv.Combine(entity.Bounds);
                }
                return rv;
            }
        }
        #endregion

        #region Public Methods

        public IEnumerable<Entity> GetEntities(Layer layer)
        {
            // An unknown layer yields a new empty list. A known layer returns the group's own
            // list, not a copy. Matching is by Name, and layer must not be null.
            if (!layerGroups.ContainsKey(layer.Name)) return new List<Entity>();
            return layerGroups[layer.Name];
        }

        public bool Contains(Entity entity)
        {
            // A null entity is reported as absent. Otherwise matching is by EntityID, so a
            // different object with the same ID counts as contained.
            if (entity == null) 
                return false;
            
            // Only whether the entity appears in this group's own entities is checked.
            return entities.ContainsKey(entity.EntityID);
        }

        #endregion
    }
}
