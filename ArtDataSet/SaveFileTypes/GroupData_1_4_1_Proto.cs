/*
 * protobuf-net version of group storage: a group is written under tag 1 as the ordered list of its
 * member entity IDs, and resolved back to entities through a caller-supplied lookup.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

// 组的实体列表可以是 List 的形式，和原来的 ArrayList 的 IList<Entity> 接口兼容
namespace ArtDataSet.SaveFileTypes
{
    [Serializable]
    [ProtoContract(UseProtoMembersOnly = true)]
    internal sealed partial class GroupData_1_4_1_Proto
    {
        [ProtoMember(1)]private List<int> entities = new List<int>();
        
        public GroupData_1_4_1_Proto(Group g)
        {
            foreach (Entity e in g.Entities)
            {
                this.entities.Add(e.EntityID);
            }
        }
                 
        /// <summary>
        /// Required by protobuf-net.
        /// </summary>
        public GroupData_1_4_1_Proto()
        {
        }

        /// <summary>
        /// Each stored ID must be a key of l, otherwise the indexer throws. Member order is
        /// preserved, and repeated IDs are kept as repeated entries.
        /// </summary>
        public IList<Entity> GetEntities(IDictionary<int, Entity> l)
        {
            List<Entity> list = new List<Entity>();
            foreach (int entityId in entities)
            {
                Entity entity = l[entityId];
                list.Add(entity);
            }
            return list;
        }        
    }
}
