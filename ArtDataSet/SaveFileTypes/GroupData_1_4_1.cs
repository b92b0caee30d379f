/*
 * Persists a group as the list of its members' entity IDs. On load, it turns those IDs back into
 * entities through an ID-to-entity lookup built by the caller.
 */
namespace ArtDataSet.SaveFileTypes
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    internal sealed partial class GroupData_1_4_1
    {
        private ArrayList entities = new ArrayList();

        public GroupData_1_4_1()
        {
        }

        public GroupData_1_4_1(Group g)
        {
            foreach (Entity e in g.Entities)
            {
                this.entities.Add(e.EntityID);
            }
        }

        /// <summary>
        /// Keeps the saved member order, and an empty group yields an empty list. An ID absent from
        /// l throws from the dictionary indexer instead of being skipped.
        /// </summary>
        public IList<Entity> GetEntities(IDictionary<int, Entity> l)
        {
            List<Entity> list = new List<Entity>();
            foreach (object x in entities)
            {
                int entityId = (int)x;
                Entity entity = l[entityId];
                list.Add(entity);
            }
            return list;
        }
    }
}
