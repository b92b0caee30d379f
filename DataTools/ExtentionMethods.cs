/*
 * Flattens a tree of shape entities into a lazy sequence, walking each root breadth-first: a
 * closed shape adds its holes and then its open contours, and a complex shape adds its component
 * shapes. The single-entity overloads wrap the entity in a one-element array and hand it to the
 * collection overloads. The second pair of methods does the same walk but pairs each entity with
 * the chain of entity IDs from its root down to itself, held in the nested EntityWithIDSequence
 * class.
 */
using System.Collections.Generic;
using ArtDataSet;
using System.Linq;

namespace DataTools
{
    public static class ExtentionMethods
    {
        public static IEnumerable<Entity> AllIndividualEntities(this Entity entity)
        {
            return AllIndividualEntities(new Entity[] { entity });
        }

        /// <summary>
        /// This extention method is used when entities are in non-closed entities such as OpenContour or ComplexShape and 
        /// for geometric obeject tree repairment tools having star ed list of nonclosed entities is inevitable 
        /// </summary>
        public static IEnumerable<Entity> AllIndividualEntities(this IEnumerable<Entity> entityCollection)
        {
            // Each root gets its own work list, so roots are walked one after another, and an
            // entity listed twice in the input is yielded twice along with its subtree.
            foreach (var currentEntity in entityCollection)
            {
                List<Entity> unProcessedEntityList = new List<Entity>();
                unProcessedEntityList.Add(currentEntity);
                while (unProcessedEntityList.Count > 0)
                {
                    // Taking from the front and appending children at the back makes the walk
                    // breadth-first: for a closed shape 1 with holes 2 and 3, the output is 1, 2,
                    // 3, then the children of 2 and then of 3.
                    Entity unProcessedEntity = unProcessedEntityList[0];
                    unProcessedEntityList.RemoveAt(0);
                    // The parent is yielded before its children are queued, and since the method
                    // is lazy, a shape's children are read only when the caller asks for the next
                    // item.
                    yield return unProcessedEntity;
                    // The closed-shape test comes first, so an entity that is both a ClosedShape
                    // and an IComplexShape has only its holes and open contours visited.
                    ClosedShape closedShape = unProcessedEntity as ClosedShape;
                    // A null entry fails both casts, so it is yielded and nothing is queued after
                    // it.
                    if (closedShape != null)
                    {
                        unProcessedEntityList.AddRange(closedShape.Holes.Cast<Entity>());
                        unProcessedEntityList.AddRange(closedShape.OpenContours.Cast<Entity>());
                    }
                    else
                    {
                        IComplexShape complexShape = unProcessedEntity as IComplexShape;
                        if (complexShape != null)
                            unProcessedEntityList.AddRange(complexShape.ComponentShapes);
                    }
                }
            }
        }

        public static IEnumerable<EntityWithIDSequence> AllIndividualEntitiesWithIDSequence(this Entity entity)
        {
            return AllIndividualEntitiesWithIDSequence(new Entity[] { entity });
        }

        /// <summary>
        /// This extention method is used when entities are in non-closed entities such as OpenContour or ComplexShape and 
        /// for geometric obeject tree repairment tools having star ed list of nonclosed entities is inevitable 
        /// </summary>
        public static IEnumerable<EntityWithIDSequence> AllIndividualEntitiesWithIDSequence(this IEnumerable<Entity> entityCollection)
        {
            foreach (var currentEntity in entityCollection)
            {
                List<EntityWithIDSequence> unProcessedEntityList = new List<EntityWithIDSequence>();
                // The root's sequence holds just its own ID; reading EntityID here means a null
                // root throws during enumeration, unlike in the plain walk.
                unProcessedEntityList.Add(new EntityWithIDSequence { Entity = currentEntity, IDSequence = new List<int> { currentEntity.EntityID } });
                while (unProcessedEntityList.Count > 0)
                {
                    EntityWithIDSequence unProcessedEntity = unProcessedEntityList[0];
                    unProcessedEntityList.RemoveAt(0);
                    yield return unProcessedEntity;
                    ClosedShape closedShape = unProcessedEntity.Entity as ClosedShape;
                    if (closedShape != null)
                    {
                        foreach(var h in closedShape.Holes)
                        {
                            // Each child gets a copy of its parent's list, so siblings never share
                            // one list; with root 1 and hole 2, the hole's sequence becomes [1,
                            // 2].
                            unProcessedEntityList.Add(new EntityWithIDSequence { Entity = h, IDSequence = new List<int>(unProcessedEntity.IDSequence) });
                            // Last() is the entry added just above, so the ID goes only into this
                            // child's copy.
                            unProcessedEntityList.Last().IDSequence.Add(h.EntityID);
                        }
                        foreach (var oc in closedShape.OpenContours)
                        {
                            unProcessedEntityList.Add(new EntityWithIDSequence { Entity = oc, IDSequence = new List<int>(unProcessedEntity.IDSequence) });
                            unProcessedEntityList.Last().IDSequence.Add(oc.EntityID);
                        }
                    }
                    else
                    {
                        IComplexShape complexShape = unProcessedEntity.Entity as IComplexShape;
                        if (complexShape != null)
                            foreach (var cs in complexShape.ComponentShapes)
                            {
                                unProcessedEntityList.Add(new EntityWithIDSequence { Entity = cs, IDSequence = new List<int>(unProcessedEntity.IDSequence) });
                                unProcessedEntityList.Last().IDSequence.Add(cs.EntityID);
                            }
                    }
                }
            }
        }

        /// <summary>
        /// The last item of IDSequence is the ID of Entity itself, and the first is the ID of the
        /// root the walk started from.
        /// </summary>
        public class EntityWithIDSequence
        {
            public Entity Entity { get; set; }
            public List<int> IDSequence { get;  set; }
        }
    }
}
