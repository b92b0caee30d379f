using System;
using System.Collections.Generic;
using CydeDor;
using ArtCollections;
using CaldaRen;

namespace LordeBex
{
    public partial class ArtTSDataBase : IEnumerable<Entity>
    {
        #region Geometry

        /// <summary>
        /// Keeps the first occurrence of each distinct segment per layer and drops later
        /// duplicates, preserving input order; the list is rewritten in place. Lines match on
        /// layer, start point and end point; arcs additionally on bulge, so two arcs between the
        /// same points with different bulges both survive. Reversed segments (P1 and P2 swapped)
        /// are not treated as duplicates.
        /// </summary>
        static void SeparateContiguousArcs(IList<KeyValuePair<DSegment2D, string>> list)
        {
            // again I need to iterate through all the segments, keeping track of those that
            // share a common starting point, since they are attached to the same line or arc.
            // Keep track of them using two Dictionaries, one that provides the value of any
            // distinct starting point, and one that stores the set of all the point that
            // begin segments, and which share a beginning with a key.  The data structure will be
            // something like a tree, where the base nodes are really long sets of other Dictionaries.
            // There won't be any need for dynamic typing or run-time reflection because every Generic
            // type is fully specified at compile time.
            Dictionary<DPoint3D, HashSet<DPoint3D>> group = new Dictionary<DPoint3D, HashSet<DPoint3D>>();
            // Lines and arcs are tracked in separate tables, so a line and an arc with the same
            // endpoints never suppress each other.
            Dictionary<string, Dictionary<DPoint3D, HashSet<DPoint3D>>> layerLines = new Dictionary<string, Dictionary<DPoint3D, HashSet<DPoint3D>>>();

            // this data structure correlates a value, where there is a set of hashes dependencies,
            // for the exact set of operations I need, where there are a set of distinct points, in which
            // the each of the distinct points have a set of values that correlate to it.
            Dictionary<string, Dictionary<DPoint3D, Dictionary<DPoint3D, HashSet<double>>>> layerArcs = new Dictionary<string, Dictionary<DPoint3D, Dictionary<DPoint3D, HashSet<double>>>>();
            List<KeyValuePair<DSegment2D, string>> subselection = new List<KeyValuePair<DSegment2D, string>>();

            foreach (KeyValuePair<DSegment2D, string> entry in list)
            {
                DArc2D arc = entry.Key as DArc2D;

                if (arc == null)
                {
                    // for lines (and any other yet to be accounted for instances)

                    if (layerLines.ContainsKey(entry.Value))
                    {
                        // The shared group variable is reassigned here, so its starting value only
                        // matters as a placeholder.
                        group = layerLines[entry.Value];

                        DPoint3D start = entry.Key.P13D;

                        if (group.ContainsKey(start))
                        {
                            HashSet<DPoint3D> secondPoints = group[start];

                            DPoint3D end = entry.Key.P23D;

                            // Same layer, start and end as an earlier line: the entry is a
                            // duplicate and is not copied to the subselection.
                            if (!secondPoints.Contains(end))
                            {
                                secondPoints.Add(end);
                                subselection.Add(entry);
                            }
                        }
                        else
                        {
                            HashSet<DPoint3D> secondPoints = new HashSet<DPoint3D>();
                            secondPoints.Add(entry.Key.P23D);
                            group.Add(start, secondPoints);
                            subselection.Add(entry);
                        }
                    }
                    else
                    {
                        group = new Dictionary<DPoint3D, HashSet<DPoint3D>>();
                        HashSet<DPoint3D> secondPoints = new HashSet<DPoint3D>();
                        secondPoints.Add(entry.Key.P23D);
                        group.Add(entry.Key.P13D, secondPoints);
                        layerLines.Add(entry.Value, group);
                        subselection.Add(entry);
                    }
                }
                else
                {


                    if (layerArcs.ContainsKey(entry.Value))
                    {
                        Dictionary<DPoint3D, Dictionary<DPoint3D, HashSet<double>>> temp = layerArcs[entry.Value];
                        DPoint3D start = arc.P13D;

                        if (temp.ContainsKey(start))
                        {
                            Dictionary<DPoint3D, HashSet<double>> secondPoints = temp[start];
                            DPoint3D end = arc.P23D;

                            if (secondPoints.ContainsKey(end))
                            {
                                HashSet<double> bulgeFactors = secondPoints[end];
                                double newBulge = arc.Bulge;

                                // Bulges are compared as exact doubles, so values that differ only
                                // by rounding count as distinct arcs.
                                if (!bulgeFactors.Contains(newBulge))
                                {
                                    bulgeFactors.Add(newBulge);
                                    subselection.Add(entry);
                                }
                            }
                            else
                            {
                                HashSet<double> bulgeFactors = new HashSet<double>();
                                bulgeFactors.Add(arc.Bulge);
                                secondPoints.Add(end, bulgeFactors);
                                subselection.Add(entry);
                            }
                        }
                        else
                        {
                            Dictionary<DPoint3D, HashSet<double>> secondPoints = new Dictionary<DPoint3D, HashSet<double>>();
                            HashSet<double> bulgeFactors = new HashSet<double>();
                            bulgeFactors.Add(arc.Bulge);
                            secondPoints.Add(arc.P23D, bulgeFactors);
                            temp.Add(start, secondPoints);
                            subselection.Add(entry);
                        }
                    }
                    else
                    {
                        Dictionary<DPoint3D, Dictionary<DPoint3D, HashSet<double>>> temp = new Dictionary<DPoint3D, Dictionary<DPoint3D, HashSet<double>>>();
                        Dictionary<DPoint3D, HashSet<double>> secondPoints = new Dictionary<DPoint3D, HashSet<double>>();
                        HashSet<double> bulgeFactors = new HashSet<double>();
                        bulgeFactors.Add(arc.Bulge);
                        secondPoints.Add(arc.P23D, bulgeFactors);
                        temp.Add(arc.P13D, secondPoints);
                        layerArcs.Add(entry.Value, temp);
                        subselection.Add(entry);
                    }
                }
            }

            // The caller's list is cleared and refilled rather than replaced, so any other
            // reference to the same list sees the result.
            list.Clear();

            foreach (var value in subselection)
            {
                list.Add(value);
            }
        }

        /// <summary>
        /// Add a set of new Geometries to the Data base.  The list of DSegments is interpreted as a
        /// sequential chain with the current DSegment's P2 being the same as the next DSegment's P1.
        /// There are 3 situations that need to be handled.  First, there could be a chain that includes
        /// both Arcs and lines, in which, one shape will come out of it.  Second, There could be 
        /// multiple separate lines, in which, separate shapes will come out of it.  And, Finally, 
        /// there could be multiple Arcs, which might be connected, but a DArc2D is not an IComplexShape.
        /// </summary>
        /// <param name="list">
        /// Can contain any combination of DArc2D and DSegment2D.
        /// </param>
        /// <param name="tolerance">
        /// In the same units as the geometry, used when checking whether chains are closed.  
        /// </param>
        /// <returns>
        /// A list of all the Entities generated, whether the are OpenContours or Closed Shapes.
        /// </returns>
        public IList<Entity> Add(IList<DSegment2D> list, double tolerance)
        {
            // Every segment is tagged with layer "0" before generation, so entities built here
            // start on that layer regardless of the current default layer.
            IList<Entity> ret = Entity.Generate(new List<KeyValuePair<DSegment2D, string>>(
                CaldaRen.DelegateTypes.DelegateFunctions.Map<DSegment2D, KeyValuePair<DSegment2D, string>>(list,
                delegate(DSegment2D line)
                {
                    return new KeyValuePair<DSegment2D, string>(line, "0");
                })), tolerance);

            // Each generated entity goes through Add(Entity), so each one gets its own undo record
            // and cut-order entries.
            foreach (Entity entity in ret)
            {
                this.Add(entity);
            }
            return ret;
        }

        /// <summary>
        /// Add a new Entity, all initialization work should be done before the Entity is initially
        /// added.
        /// </summary>
        public void Add(Entity entity)
        {
            Add(entity, null);
        }

        public void Add(Entity entity, IList<KeyValuePair<Entity, int>> additionalCutOrder)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            // EntityID is the identity key; adding an entity whose ID is already present throws
            // rather than replacing it.
            if (!entities.ContainsKey(entity.EntityID))
            {
                // Layer must be set before SetFullGeometryLayerDictionary, which keys the layer
                // tables by entity.Layer.
                if (entity.Layer == null || entity.Layer == string.Empty)
                {
                    entity.Layer = CurrentDefaultLayer;
                }

                entities.Add(entity.EntityID, entity);

                SetFullGeometryLayerDictionary(entity);

                ChangeRecord record = new ChangeRecord();
                ClosedShape shape = entity as ClosedShape;
                if (shape != null)
                {
                    foreach (OpenContour contour in shape.OpenContours)
                    {
                        // Child IDs may collide with geometries already stored; new IDs are
                        // allocated until one is free, so geometries.Add below cannot throw on a
                        // duplicate key.
                        while (geometries.ContainsKey(contour.EntityID))
                        {
                            contour.AllocateNewID();
                        }

                        SetFullGeometryLayerDictionary(contour);
                        geometries.Add(contour.EntityID, contour);
                    }

                    foreach (ClosedShape hole in shape.Holes)
                    {
                        while (geometries.ContainsKey(hole.EntityID))
                        {
                            hole.AllocateNewID();
                        }

                        SetFullGeometryLayerDictionary(hole);
                        geometries.Add(hole.EntityID, hole);
                    }
                }
                else
                {
                    SimpleText text = entity as SimpleText;

                    if (text != null)
                    {
                        // Only letters that are ClosedShapes have their contours and holes
                        // registered; the letters themselves are not added to geometries.
                        foreach (Entity letter in text.LetterShapes)
                        {
                            ClosedShape letterShape = letter as ClosedShape;
                            if (letterShape != null)
                            {
                                foreach (OpenContour contourShape in letterShape.OpenContours)
                                {
                                    while (geometries.ContainsKey(contourShape.EntityID))
                                    {
                                        contourShape.AllocateNewID();
                                    }

                                    SetFullGeometryLayerDictionary(contourShape);
                                    geometries.Add(contourShape.EntityID, contourShape);
                                }

                                foreach (ClosedShape holeShape in letterShape.Holes)
                                {
                                    while (geometries.ContainsKey(holeShape.EntityID))
                                    {
                                        holeShape.AllocateNewID();
                                    }

                                    SetFullGeometryLayerDictionary(holeShape);
                                    geometries.Add(holeShape.EntityID, holeShape);
                                }
                            }
                        }
                    }
                }

                // Raised before the change record is staged and committed.
                ClosedShape.HasChanged(entity);

                record.RecordType = ChangeType.Add;
                record.Add(entity);
                Stage(record);
                Commit(record, false);
                
                // A caller-supplied cut order, for example one saved for an undo, takes precedence
                // over a freshly generated order.
                var cutOrderRecord = additionalCutOrder ?? GenerateNewEntityCutOrder(entity);
                AddToCornerRemovalList(cutOrderRecord);
            }
            else
            {
                throw new ArgumentException("Cannot add the same entity twice", "entity");
            }
        }

        /// <summary>
        /// Generates a key-value pairs from all the lines and toolpaths in the provided entity
        /// to be added to the cutOrder list.  This is considered a "new" entity having no manual link
        /// positioning, so everything is added without considering endpoints.
        /// </summary>
        private static List<KeyValuePair<Entity, int>> GenerateNewEntityCutOrder(Entity entity)
        {
            // Each pair is (owner, toolpath index within that owner).
            List<KeyValuePair<Entity, int>> newEntityCutOrder = new List<KeyValuePair<Entity, int>>();

            // no need to resort since they're new entries.
            ClosedShape closedEntity = entity as ClosedShape;
            if (closedEntity != null)
            {
                foreach (OpenContour contour in closedEntity.OpenContours)
                {
                    int i = 0;
                    for (; i < contour.ToolPaths.Count; i++)
                    {
                        newEntityCutOrder.Add(new KeyValuePair<Entity, int>(contour, i));
                    }
                }

                foreach (ClosedShape hole in closedEntity.Holes)
                {
                    // Engraving indices follow the closed toolpaths, so with 2 toolpaths and 3
                    // engravings the engravings are 2, 3 and 4. Engravings are queued before the
                    // hole's own toolpaths 0 and 1.
                    int firstToolPathOffset = hole.GetToolPaths().Count;

                    for (int i = 0; i < hole.Engravings.Count; i++)
                    {
                        newEntityCutOrder.Add(new KeyValuePair<Entity, int>(hole, i + firstToolPathOffset));
                    }

                    for (int i = 0; i < firstToolPathOffset; i++)
                    {
                        newEntityCutOrder.Add(new KeyValuePair<Entity, int>(hole, i));
                    }
                }

                // The parent's own toolpaths come after all open contours and holes, so inner
                // features are cut first.
                for (int i = 0; i < closedEntity.GetRawToolPaths().Count; i++)
                {
                    newEntityCutOrder.Add(new KeyValuePair<Entity, int>(closedEntity, i));
                }
            }
            else
            {
                OpenContour openEntity = entity as OpenContour;
                if (openEntity != null)
                {
                    for (int i = 0; i < openEntity.ToolPaths.Count; i++)
                    {
                        newEntityCutOrder.Add(new KeyValuePair<Entity, int>(openEntity, i));
                    }
                }
                else
                {
                    IComplexShape complexEntity = entity as IComplexShape;
                    if (complexEntity != null)
                    {
                        // Component shapes are visited recursively, and the complex shape's extra
                        // toolpaths are appended after all of them.
                        foreach (Entity subEntity in complexEntity.ComponentShapes)
                        {
                            newEntityCutOrder.AddRange(GenerateNewEntityCutOrder(subEntity));
                        }

                        for (int i = 0; i < complexEntity.RawAdditionalToolpaths.Count; i++)
                        {
                            newEntityCutOrder.Add(new KeyValuePair<Entity, int>(entity, i));
                        }
                    }
                }
            }

            return newEntityCutOrder;
        }

        /// <summary>
        /// Rebuilds both layer tables from scratch. Only top-level entities and their direct holes
        /// and contours are registered; text letters and complex components are not.
        /// </summary>
        public void RefreshAllLayerData()
        {
            fullGeometryLayers.Clear();
            fullGeometryDictionaries.Clear();

            foreach (Entity entity in Entities)
            {
                SetFullGeometryLayerDictionary(entity);

                ClosedShape shape = entity as ClosedShape;
                if (shape != null)
                {
                    foreach (ClosedShape hole in shape.Holes)
                    {
                        SetFullGeometryLayerDictionary(hole);
                    }

                    foreach (OpenContour contour in shape.OpenContours)
                    {
                        SetFullGeometryLayerDictionary(contour);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an entity to the fullGeometryLayers and fullGeometryDictionaries objects.
        /// </summary>
        private void SetFullGeometryLayerDictionary(Entity entity)
        {
            if (!fullGeometryLayers.ContainsKey(entity.Layer))
            {
                // A layer not yet known is created as a Cutting layer, then takes its settings
                // from the first matching row of the layer library, if there is one.
                fullGeometryLayers.Add(entity.Layer, new Layer(entity.Layer, LayerType.Cutting));

                SettingsData.ToolShopDataSet.LayerLibraryRow[] rows = currentLayerLibrary.DataSetFindByLayer(entity.Layer);
                if (rows.Length > 0)
                {
                    fullGeometryLayers[entity.Layer].Visible = rows[0].Visible;
                    fullGeometryLayers[entity.Layer].Locked = rows[0].Locked;
                    fullGeometryLayers[entity.Layer].Hierarchy = rows[0].Hierarchy;
                    // InvertShapes is filled from the library's InvertShapes column.
                    fullGeometryLayers[entity.Layer].InvertShapes = rows[0].InvertShapes;
                    // The template string is copied into a new string instance rather than shared.
                    fullGeometryLayers[entity.Layer].ToolpathingTemplate = new string(rows[0].ToolpathingTemplate.ToCharArray());
                }
            }

            if (!fullGeometryDictionaries.ContainsKey(entity.Layer))
            {
                fullGeometryDictionaries.Add(entity.Layer, new Dictionary<int, Entity>());
            }

            // Dictionary.Add throws if this ID is already registered on this layer.
            fullGeometryDictionaries[entity.Layer].Add(entity.EntityID, entity);
        }

        /// <summary>
        /// Remove an Entity from it's containing group.  This function exists to be a reversal of
        /// an Add action that contained it's own Ungroup action.
        /// </summary>
        public void RemoveFromContainingGroup(Entity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            else
            {
                ClosedShape shape = entity as ClosedShape;
                if (shape != null)
                {
                    foreach (ClosedToolPath tool in shape.ToolPaths)
                    {
                        // Linked toolpaths would be broken by the regroup below, so the operation
                        // is refused.
                        if (tool.PreviousLink != null || tool.NextLink != null)
                        {
                            throw new InvalidOperationException("Cannot attempt to add a shape to a group if it is part of a link toolpath");
                        }
                    }
                }

                Group containingGroup = GetContainingGroup(entity);

                if (containingGroup != null)
                {
                    // this operation can take place be removed from a group on an Undo operation.
                    IList<Entity> ungroupedGeometries = UngroupIgnoreLinks(containingGroup);
                    Group(CaldaRen.DelegateTypes.DelegateFunctions.Filter<Entity>(ungroupedGeometries, delegate(Entity ent)
                    {
                        return ent.EntityID != entity.EntityID;
                    }));
                }
            }
        }

        /// <summary>
        /// Delete an Entity.  Make sure point where an Entity is deleted is not pointed to
        /// by an entity Link in another part of the DataBase.  This function erases all of the toolpathing
        /// for the entity as well.
        /// </summary>
        public void Delete(Entity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            else if (GetContainingGroup(entity) != null)
            {
                throw new ArgumentException("Ungroup this object before deleting it.", "entity");
            }

            // Toolpaths are removed, with their own undo record, before the membership check
            // below. An entity that is not in this data base therefore still has its toolpaths
            // stripped before the exception is thrown.
            RemoveToolPaths(entity);

            if (entities.ContainsKey(entity.EntityID))
            {
                // Delete records are committed only after the entity and its children are gone
                // from every lookup table.
                RemoveFromFullGeometryLayerDictionary(entity);

                ChangeRecord record = new ChangeRecord();
                record.RecordType = ChangeType.Delete;
                record.Add(entity);
                Stage(record);
                Commit(record, false);
            }
            else
            {
                throw new ArgumentException("entity must be contained in this Data base", "entity");
            }
        }

        /// <summary>
        /// deletes just a hole/shape or OpenContour from a parent shape.  Important to update references
        /// in the fullGeometryLayers and fullGeometryDictionaries.
        /// </summary>
        public void DeleteChildElement(ClosedShape parentEntity, Entity childEntity)
        {
            if (parentEntity == null)
            {
                throw new ArgumentNullException("parentEntity");
            }
            else if (childEntity == null)
            {
                throw new ArgumentNullException("childEntity");
            }
            else if (GetContainingGroup(parentEntity) != null)
            {
                throw new ArgumentException("Ungroup this object before deleting it.", "parentEntity");
            }

            // The OpenContour test runs first, so a child is treated as a hole only when it is not
            // an open contour.
            OpenContour openContour = childEntity as OpenContour;
            ClosedShape closedContour = null;
            if (openContour != null)
            {
                closedContour = null;
            }
            else
            {
                closedContour = childEntity as ClosedShape;
            }

            int index = -1;

            if (closedContour != null)
            {
                for (int i = 0; i < parentEntity.Holes.Count; i++)
                {
                    if (parentEntity.Holes[i].EntityID == childEntity.EntityID)
                    {
                        index = i;
                        break;
                    }
                }
            }
            else if (openContour != null)
            {
                for (int i = 0; i < parentEntity.OpenContours.Count; i++)
                {
                    if (parentEntity.OpenContours[i].EntityID == childEntity.EntityID)
                    {
                        index = i;
                        break;
                    }
                }
            }
            else
            {
                throw new ArgumentException("Not a valid entity for this function", "childEntity");
            }

            // A child of the right type that does not belong to this parent is rejected before
            // anything is changed.
            if (index < 0)
            {
                throw new ArgumentException("Entity is not contained in Entity", "childEntity");
            }

            // The child's toolpaths are removed and recorded separately before the child itself is
            // detached.
            RemoveToolPaths(childEntity);

            // The child is removed from geometries and from fullGeometryDictionaries.
            RemoveFromFullGeometryLayerDictionary(childEntity);
            if (openContour != null)
            {
                parentEntity.OpenContours.RemoveAt(index);
            }
            else
            {
                parentEntity.Holes.RemoveAt(index);
            }

            ChangeRecord record = new ChangeRecord();
            record.RecordType = ChangeType.DeleteChildElement;
            record.Add(parentEntity);
            record.ChildTarget = childEntity;
            // The original position is stored so an undo can reinsert the child at the same index.
            record.PreviousIndex = index;
            Stage(record);
            Commit(record, false);
        }

        /// <summary>
        /// Replaces the target Entity in its containing group with the provided replacements.
        /// Nothing happens if the target is not part of a group.
        /// </summary>
        public void ReplaceEntityInGroup(Entity target, params Entity[] replacements)
        {
            Group containingGroup = GetContainingGroup(target);
            if (containingGroup != null)
            {
                // Ungroup returns the members as objects; the target is matched by reference when
                // it is removed.
                IList<object> groupMembers = Ungroup(containingGroup);
                groupMembers.Remove(target);
                foreach (Entity replacement in replacements)
                {
                    groupMembers.Add(replacement);
                }
                // The group is rebuilt with the replacements appended after the remaining members,
                // not at the target's old position.
                Group(groupMembers);
            }
        }

        /// <summary>
        /// Updates the entities dictionary and the corresponding layer library.
        /// </summary>
        private void RemoveFromFullGeometryLayerDictionary(Entity entity)
        {
            // Every removal is guarded by a key check, so this can run repeatedly and can run on
            // children that were never registered.
            if (deletionEffects.ContainsKey(entity.EntityID))
            {
                deletionEffects.Remove(entity.EntityID);
            }

            if (entities.ContainsKey(entity.EntityID))
            {
                entities.Remove(entity.EntityID);
            }

            if (fullGeometryDictionaries.ContainsKey(entity.Layer))
            {
                Dictionary<int, Entity> currentLayerDictionary = fullGeometryDictionaries[entity.Layer];
                if (currentLayerDictionary.ContainsKey(entity.EntityID))
                {
                    currentLayerDictionary.Remove(entity.EntityID);
                }
            }

            if (geometries.ContainsKey(entity.EntityID))
            {
                geometries.Remove(entity.EntityID);
            }

            // Removal recurses through holes, open contours and complex components, so a deleted
            // parent leaves no child entries behind.
            ClosedShape shape = entity as ClosedShape;
            if (shape != null)
            {
                foreach (OpenContour contour in shape.OpenContours)
                {
                    RemoveFromFullGeometryLayerDictionary(contour);
                }
                foreach (ClosedShape hole in shape.Holes)
                {
                    RemoveFromFullGeometryLayerDictionary(hole);
                }
            }
            else
            {
                IComplexShape complexShape = entity as IComplexShape;
                if (complexShape != null)
                {
                    foreach (Entity componentEntity in complexShape.ComponentShapes)
                    {
                        RemoveFromFullGeometryLayerDictionary(componentEntity);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes all entities in the current Selection.  Groups are first ungrouped
        /// since there seem to be a number of problems deleting Groups, due to the fact that
        /// all entities contained within the selection need to be both encapsulated and contain the
        /// encapsulation.
        /// </summary>
        public void DeleteSelection()
        {
            // Called before anything is deleted; each Delete below still commits its own record.
            CheckMultipleStepEnabled();

            List<Entity> entityList = new List<Entity>(SelectedIndividualEntities);
            List<Group> groupList = new List<Group>(SelectedGroups);

            // Groups are ungrouped first because Delete throws for entities that are still inside
            // a group.
            foreach (Group group in groupList)
            {
                entityList.AddRange(UngroupIgnoreLinks(group));
            }

            foreach (Entity entity in entityList)
            {
                this.Delete(entity);
            }
        }

        /// <summary>
        /// Add the provided toolPath to the provided shape and delta display list.
        /// The even that this function is being called from must call ToolPath.Initialize on the
        /// toolPath before calling this function.  NOTE: no convienence methods, too complex.
        /// *****It is possible to use this function without calling ToolPath.Initialize on the
        /// provided tool path.  This could cause problems later but is safe to do if one is using just
        /// the data base and is able to call ToolPath.Initialize in the GetDeltaPixelArray function
        /// (you can check to see if it needs to be done).
        /// </summary>
        public void AddToolPath(LinearToolPath toolPath, OpenContour contour)
        {
            if (contour == null)
            {
                throw new ArgumentNullException("Cannot add a toolpath to a null shape");
            }

            contour.RawToolPaths.Add(toolPath);
            contour.ToolpathsNeedUpdate = true;
            // The new toolpath's cut-order index is its position in RawToolPaths, which is the
            // last slot just after the Add.
            cutOrder.Add(new KeyValuePair<Entity, int>(contour, contour.RawToolPaths.Count - 1));

            ChangeRecord record = new ChangeRecord();
            record.Add(contour);
            record.Add(toolPath);
            record.RecordType = ChangeType.AddToolPath;
            Stage(record);
            Commit(record, false);
        }

        /// <summary>
        /// Add the provided toolPath to the provided shape and delta display list.
        /// </summary>
        public void AddToolPath(ClosedToolPath toolPath, ClosedShape shape)
        {
            if (shape == null)
            {
                throw new ArgumentNullException("Cannot add a toolpath to a null shape");
            }

            shape.RawToolPaths.Add(toolPath);
            shape.ToolpathsNeedUpdate = true;
            // Index Count - 1 is the toolpath just appended. Closed toolpaths take the low indices
            // and engravings are numbered after them.
            cutOrder.Add(new KeyValuePair<Entity, int>(shape, shape.RawToolPaths.Count - 1));

            ChangeRecord record = new ChangeRecord();
            record.Add(shape);
            record.Add(toolPath);
            record.RecordType = ChangeType.AddToolPath;
            Stage(record);
            Commit(record, false);
        }

        public void AddTextToolpath(LinearToolPath toolPath, SimpleText textObject)
        {
            if (textObject == null)
            {
                throw new ArgumentNullException("The target text object cannot be null");
            }

            textObject.RawTextToolPaths.Add(toolPath);
            textObject.ToolpathsNeedUpdate = true;
            // The index refers to RawTextToolPaths, not to any shape toolpath list.
            cutOrder.Add(new KeyValuePair<Entity, int>(textObject, textObject.RawTextToolPaths.Count - 1));

            ChangeRecord record = new ChangeRecord();
            record.Add(textObject);
            record.Add(toolPath);
            record.RecordType = ChangeType.AddToolPath;
            Stage(record);
            Commit(record, false);
        }

        /// <summary>
        /// used by the cleanup pass algorithms to add a cleanup pass to a shape.
        /// This implies that there should not be any other cleanup passes on the target ToolPath.
        /// </summary>
        public void AddCleanupPassToolPath(Entity entity, ToolPath toolpath, List<ToolPath> previousPasses)
        {
            ChangeRecord record = new ChangeRecord();
            record.Add(entity);
            record.Add(toolpath);
            // The passes this one supersedes are stored in the record so an undo can clear their
            // CleanupPass links.
            record.AdditionalToolPaths = previousPasses;
            record.RecordType = ChangeType.AddCleanupToolpath;

            // Every earlier pass is pointed at the new pass before the new pass is attached to the
            // entity.
            toolpath.IsCleanupPass = true;
            foreach (ToolPath previousCleanupPass in previousPasses)
            {
                previousCleanupPass.CleanupPass = toolpath;
            }


            OpenContour openEntity = entity as OpenContour;
            if (openEntity != null)
            {
                // An OpenContour only takes LinearToolPath, so any other toolpath type throws an
                // InvalidCastException after the earlier passes have already been relinked.
                openEntity.RawToolPaths.Add((LinearToolPath)toolpath);
                openEntity.ToolpathsNeedUpdate = true;
                cutOrder.Add(new KeyValuePair<Entity, int>(openEntity, openEntity.RawToolPaths.Count - 1));
            }
            else
            {
                ClosedShape shape = entity as ClosedShape;
                if (shape != null)
                {
                    if (toolpath is ClosedToolPath)
                    {
                        shape.RawToolPaths.Add((ClosedToolPath)toolpath);
                        shape.ToolpathsNeedUpdate = true;
                        cutOrder.Add(new KeyValuePair<Entity, int>(shape, shape.RawToolPaths.Count - 1));
                    }
                    else
                    {
                        shape.RawEngravings.Add((Engraving)toolpath);
                        shape.ToolpathsNeedUpdate = true;
                        // Engraving indices are offset by the closed toolpath count: with 3
                        // toolpaths and 2 engravings the new engraving is index 4.
                        cutOrder.Add(new KeyValuePair<Entity, int>(shape, shape.RawToolPaths.Count + shape.RawEngravings.Count - 1));
                    }
                }
                else
                {
                    // Reached after the earlier passes were relinked, so that relinking stays in
                    // place when this throws.
                    throw new NotImplementedException(
                        "Cannot add cleanup passes to entities other than ClosedShapes and OpenContours");
                }
            }

            Stage(record);
            Commit(record, false);
        }

        /// <summary>
        /// Prepare the target entity and Remove the specified index for the undo queue after
        /// removing it from the data base.
        /// </summary>
        public void RemoveToolPaths(Entity entity)
        {
            RemoveToolPaths(entity, true);
        }

        public void RemoveToolPaths(Entity entity, bool includeChildren)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            int i;
            ChangeRecord record = new ChangeRecord();
            List<ToolPath> removed = null;

            if (entity is OpenContour)
            {
                OpenContour contour = (OpenContour)entity;
                if (contour.RawToolPaths.Count == 0)
                {
                    // No record is committed when nothing is removed, so the undo history gets no
                    // empty entries.
                    return;
                }

                removed = new List<ToolPath>();
                foreach (LinearToolPath toolPath in contour.RawToolPaths)
                {
                    removed.Add(toolPath);
                }
            }
            else if (entity is ClosedShape)
            {
                ClosedShape shape = (ClosedShape)entity;

                // since closed contours are shared, it's sometimes advantageous to not
                // remove the shape's children's toolpaths, but to simply only remove the top
                // level's contour's toolpaths.
                if (includeChildren)
                {
                    foreach (ClosedShape hole in shape.Holes)
                    {
                        // Children are handled first, each with its own record, before the shape's
                        // own early return; a shape with no toolpaths still clears its children.
                        RemoveToolPaths(hole);
                    }

                    foreach (OpenContour contour in shape.OpenContours)
                    {
                        RemoveToolPaths(contour);
                    }
                }

                // Both lists must be empty to skip, because engravings are removed together with
                // toolpaths.
                if (shape.RawToolPaths.Count == 0 && shape.RawEngravings.Count == 0)
                {
                    return;
                }

                removed = new List<ToolPath>();
                foreach (ToolPath toolPath in shape.RawToolPaths)
                {
                    removed.Add(toolPath);
                }
                foreach (ToolPath engraving in shape.RawEngravings)
                {
                    removed.Add(engraving);
                }
            }
            else if (entity is IComplexShape)
            {
                IComplexShape complexShape = entity as IComplexShape;
                foreach (Entity childEntity in complexShape.ComponentShapes)
                {
                    // Components are always cleared here, even when includeChildren is false.
                    RemoveToolPaths(childEntity);
                }

                removed = new List<ToolPath>();
                foreach (ToolPath tp in complexShape.RawAdditionalToolpaths)
                {
                    removed.Add(tp);
                }
            }
            else
            {
                // Any entity type not handled above, SimpleText included, throws here.
                throw new NotImplementedException();
            }

            // save old cutOrder sequence to determine added values.
            record.PreviousCutOrder = new List<KeyValuePair<Entity, int>>(cutOrder);
            // Runs backwards so RemoveAt does not shift entries that have not been checked yet.
            // Only entries owned by this entity are dropped; children's entries were removed by
            // their own calls.
            for (i = cutOrder.Count - 1; i >= 0; i--)
            {
                if (cutOrder[i].Key.EntityID == entity.EntityID)
                {
                    cutOrder.RemoveAt(i);
                }
            }

            // Cut-order entries are cleared before the entity's toolpaths, so none of them points
            // at a missing toolpath.
            entity.RemoveToolPaths();

            record.Add(entity);
            record.RecordType = ChangeType.RemoveToolPaths;
            // The full prior cut order and the removed toolpaths are both kept so an undo can
            // restore the exact sequence.
            record.AdditionalToolPaths = removed;

            Stage(record);
            Commit(record, false);
        }
        #endregion
    }
}
