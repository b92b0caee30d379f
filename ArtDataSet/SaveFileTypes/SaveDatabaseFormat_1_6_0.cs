/*
 * Saves a drawing database as a serializable snapshot and merges such a snapshot back into a live
 * database. The internal constructor captures the worksheet data and turns entities, layers,
 * groups and cut order into storable records. Each entity record is handed the shared links list
 * to fill. On load, OnDeserializing creates the warnings list, a caller may assign Settings, and
 * UpdateDatabase rebuilds layers, entities, groups, links and cut order in that order. Recoverable
 * mismatches become warnings, while serialization, invalid-operation and cast failures are
 * rethrown as one file-corruption InvalidOperationException.
 */
using ArtCollections;
using ArtTouch;
using SettingsData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ArtDataSet.SaveFileTypes
{
    /// <summary>
    /// Fields without NonSerialized are written by the formatter. OptionalField lets older streams
    /// that lack sheets or links still load, leaving those fields null because field initializers
    /// do not run during deserialization.
    /// </summary>
    [Serializable]
    public class SaveDatabaseFormat_1_6_0 : ISaveDatabaseFormat
    {
        /// <summary>
        /// When this is null after loading, UpdateDatabase leaves the worksheet data untouched.
        /// </summary>
        [OptionalField]
        private MaterialSetSaveData_1_5_0 sheets;
        /// <summary>
        /// Not stored in the stream. It is supplied through the Settings property before
        /// UpdateDatabase runs. Null is treated as the defaults: sheet data is applied and
        /// parentless entities are restored.
        /// </summary>
        [NonSerialized]
        private SaveDatabaseSettings_1_5_0 settings;
        /// <summary>
        /// Created only in OnDeserializing, so it exists only on instances that were read from a
        /// stream.
        /// </summary>
        [NonSerialized]
        private List<string> warnings;
        /// <summary>
        /// Holds EntityData_1_6_0 records. UpdateDatabase casts every element to that type.
        /// </summary>
        private ArrayList entities = new ArrayList();
        private ArrayList groups = new ArrayList();
        /// <summary>
        /// Each element is a DictionaryEntry that maps an entity ID to an int. On load that int is
        /// compared against the entity's tool path count, so it acts as a tool path index.
        /// </summary>
        private ArrayList cutOrder = new ArrayList();
        /// <summary>
        /// Stores Layer objects directly. On load an element may be either a Layer_1_6_0 or a
        /// Layer.
        /// </summary>
        private ArrayList layers = new ArrayList();
        /// <summary>
        /// Filled by the EntityData_1_6_0 constructors during StoreDatabase. On load every element
        /// is cast to LinkData_1_5_0.
        /// </summary>
        [OptionalField]
        private ArrayList links = new ArrayList();

        /// <summary>
        /// Takes the current worksheet save data from the globals first, then snapshots the given
        /// database.
        /// </summary>
        internal SaveDatabaseFormat_1_6_0(ArtTSDataBase dataBase)
        {
            this.sheets = SettingsData.Globals.GetWorkSheetSaveData();
            this.StoreDatabase(dataBase);
        }

        /// <summary>
        /// Needed for deserialization and for callers that build an empty instance.
        /// </summary>
        public SaveDatabaseFormat_1_6_0()
        {
        }

        private void StoreDatabase(ArtTSDataBase dataBase)
        {
            foreach (Entity entity in dataBase)
            {
                // Passing this.links lets each entity record append the link records that belong
                // to it.
                this.entities.Add(new EntityData_1_6_0(entity, this.links));
            }

            foreach (Layer layer in dataBase.LayerSet.Values)
            {
                this.layers.Add(layer);
            }

            foreach (Group group in dataBase.Groups)
            {
                this.groups.Add(new GroupData_1_4_1(group));
            }

            foreach (KeyValuePair<Entity, int> kvp in dataBase.CutOrder)
            {
                // The cut order is stored by entity ID rather than by reference, so on load it is
                // looked up through the ID dictionary that is rebuilt from the entity records.
                this.cutOrder.Add(new DictionaryEntry(kvp.Key.EntityID, kvp.Value));
            }
        }

        #region ISaveFormat Members

        public IEnumerable<string> WarningMessages
        {
            // Returns a copy, so callers cannot change the internal list.
            get { return new List<string>(this.warnings); }
        }

        #endregion

        #region ISaveDatabaseFormat Members

        /// <summary>
        /// Merges the snapshot into dataBase without clearing what is already there. Any incoming
        /// entity whose ID clashes with an existing one gets a fresh ID. Groups, links and cut
        /// order are resolved against the rebuilt objects before they are applied.
        /// </summary>
        void ISaveDatabaseFormat.UpdateDatabase(ArtTSDataBase dataBase)
        {
            // The cast to object makes this a plain reference test, which ignores any == overload
            // on the type.
            if ((object)this.sheets != null)
            {
                if (this.settings == null || this.settings.UpdateSheetData)
                {
                    // If applying the worksheet data fails, the method returns before any layer or
                    // entity reaches the database.
                    if (!Globals.SetWorkSheetData(this.sheets))
                    {
                        return;
                    }
                }
            }

            try
            {
                // Read once. When it is true, every named layer is also mirrored into the layer
                // library.
                bool atpLayers = Globals.IsATPLoaded;
                Layer layer;

                foreach (object savedLayer in this.layers)
                {
                    layer = null;

                    if (savedLayer is Layer_1_6_0)
                    {
                        layer = new Layer((Layer_1_6_0)savedLayer);
                    }
                    else
                    {
                        // A stored element that is neither type throws InvalidCastException here,
                        // which the catch turns into the corruption error.
                        layer = (Layer)savedLayer;
                    }

                    // Layers with no name are skipped entirely.
                    if (!string.IsNullOrEmpty(layer.Name))
                    {
                        // When a layer with this name already exists, only its visibility and lock
                        // state are overwritten. Its other properties are kept.
                        if (dataBase.LayerSet.ContainsKey(layer.Name))
                        {
                            dataBase.LayerSet[layer.Name].Visible = layer.Visible;
                            dataBase.LayerSet[layer.Name].Locked = layer.Locked;
                        }
                        else
                        {
                            dataBase.LayerSet.Add(layer.Name, layer);
                        }

                        if (atpLayers)
                        {
                            // The library is searched by name, material and thickness. An empty
                            // material is searched under the "[No Material]" label.
                            ToolShopDataSet.LayerLibraryRow row = dataBase.LayersLibrary.DataSetFind(layer.Name, string.IsNullOrEmpty(layer.Material) ? "[No Material]" : layer.Material, layer.Thickness);
                            if (row == null)
                            {
                                // The new row starts from a fresh cutting layer and then receives
                                // each stored property. A null toolpathing template becomes an
                                // empty string.
                                row = dataBase.LayersLibrary.DataSetAdd(new Layer(layer.Name, LayerType.Cutting));
                                row.Material = layer.Material;
                                row.Thickness = layer.Thickness;
                                row.ToolpathingTemplate = layer.ToolpathingTemplate == null ? string.Empty : new string(layer.ToolpathingTemplate.ToCharArray());
                                row.Visible = layer.Visible;
                                row.Locked = layer.Locked;
                                row.InvertShapes = layer.InvertShapes;
                                row.Import = layer.Import;
                                row.Hierarchy = layer.Hierarchy;
                            }
                            else
                            {
                                row.Visible = layer.Visible;
                                row.Locked = layer.Locked;
                            }
                        }
                    }
                }

                // Collects records that sit inside another shape. They are attached only after
                // every top-level shape and all its descendants have been indexed, so their
                // parents can be found.
                List<EntityData_1_6_0> e_data = new List<EntityData_1_6_0>();
                
                // Maps an ID to its rebuilt entity at every depth: top-level shapes, holes, open
                // contours and nested component shapes. Groups, links and cut order are all
                // resolved through this map.
                Dictionary<int, Entity> dictionary = new Dictionary<int, Entity>();
                // The top-level entities that are later added to the database.
                List<Entity> shapes = new List<Entity>();

                foreach (EntityData_1_6_0 entity_data in this.entities)
                {
                    if (entity_data.HasContainingShape)
                    {
                        e_data.Add(entity_data);
                        continue;
                    }

                    Entity entity = entity_data.GetEntity();

                    // Only the first record with a given entity ID is kept. For example, a second
                    // record with ID 7 is dropped with the warning "Entity with duplicate ID
                    // discarded. ID:7".
                    if (dictionary.ContainsKey(entity.EntityID))
                    {
                        this.warnings.Add("Entity with duplicate ID discarded. ID:" + entity.EntityID);
                        continue;
                    }

                    shapes.Add(entity);
                    dictionary.Add(entity_data.ID, entity);

                    ClosedShape closedShape = entity as ClosedShape;
                    if (closedShape != null)
                    {
                        foreach (ClosedShape hole in closedShape.Holes)
                        {
                            // Add throws ArgumentException if this ID is already indexed. That
                            // exception type is not one the catch wraps, so it propagates
                            // unchanged.
                            dictionary.Add(hole.EntityID, hole);
                        }
                        foreach (OpenContour openContour in closedShape.OpenContours)
                        {
                            dictionary.Add(openContour.EntityID, openContour);
                        }

                        // A closed shape is fully indexed at this point, so the complex-shape
                        // branch is skipped.
                        continue;
                    }

                    IComplexShape complexShape = entity as IComplexShape;

                    if (complexShape != null)
                    {
                        // A breadth-first queue of complex shapes found below the top-level one,
                        // so nesting of any depth is indexed.
                        List<IComplexShape> complexShapes = new List<IComplexShape>();

                        foreach (Entity subShape in complexShape.ComponentShapes)
                        {
                            dictionary.Add(subShape.EntityID, subShape);

                            closedShape = subShape as ClosedShape;
                            if (closedShape != null)
                            {
                                foreach (ClosedShape hole in closedShape.Holes)
                                {
                                    dictionary.Add(hole.EntityID, hole);
                                }
                                foreach (OpenContour openContour in closedShape.OpenContours)
                                {
                                    dictionary.Add(openContour.EntityID, openContour);
                                }

                                continue;
                            }
                            else if (subShape is IComplexShape)
                            {
                                complexShapes.Add((IComplexShape)subShape);
                            }
                        }

                        // Each queued shape is indexed only if it is missing, because it was
                        // normally added when its parent was scanned. For example, with A
                        // containing B containing circle C, B is added at 187 and queued, and then
                        // this loop adds C.
                        while (complexShapes.Count > 0)
                        {
                            IComplexShape subShape = complexShapes[0];
                            complexShapes.RemoveAt(0);

                            if (!dictionary.ContainsKey(((Entity)subShape).EntityID))
                            {
                                dictionary.Add(((Entity)subShape).EntityID, (Entity)subShape);
                            }

                            foreach (Entity nextShape in subShape.ComponentShapes)
                            {
                                dictionary.Add(nextShape.EntityID, nextShape);

                                closedShape = nextShape as ClosedShape;
                                if (closedShape != null)
                                {
                                    foreach (ClosedShape hole in closedShape.Holes)
                                    {
                                        dictionary.Add(hole.EntityID, hole);
                                    }

                                    foreach (OpenContour openContour in closedShape.OpenContours)
                                    {
                                        dictionary.Add(openContour.EntityID, openContour);
                                    }

                                    continue;
                                }
                                else if (nextShape is IComplexShape)
                                {
                                    complexShapes.Add((IComplexShape)nextShape);
                                }
                            }
                        }
                    }
                }

                // Second pass: each deferred record is attached to its parent as either an open
                // contour or a hole.
                foreach (EntityData_1_6_0 entity_data in e_data)
                {
                    if (dictionary.ContainsKey(entity_data.ContainingShapeID))
                    {
                        Entity orphan = entity_data.GetEntity();
                        ClosedShape cs = orphan as ClosedShape;

                        if (cs == null)  // Open
                        {
                            ((ClosedShape)dictionary[entity_data.ContainingShapeID]).OpenContours.Add((OpenContour)orphan);
                        }
                        else // Closed
                        {
                            ((ClosedShape)dictionary[entity_data.ContainingShapeID]).Holes.Add(cs);
                        }
                    }
                    else
                    {
                        // A null settings object means the defaults, so a parentless entry is
                        // kept. The entry is indexed for groups, links and cut order, and added
                        // to shapes.
                        if (this.settings == null || this.settings.RestoreOrphans)
                        {
                            Entity orphan = entity_data.GetEntity();
                            dictionary.Add(entity_data.ID, orphan);
                            shapes.Add(orphan);
                        }
                        else
                        {
                            // Thrown inside the try, so callers receive it wrapped in the
                            // file-corruption exception.
                            throw new InvalidOperationException("Unparented entity encountered with no parent to attach to.");
                        }
                    }
                }

                // Each group is rebuilt from the ID map. Groups that resolve to no entities are
                // dropped.
                List<IList<Entity>> groups = new List<IList<Entity>>();
                foreach (GroupData_1_4_1 group_data in this.groups)
                {
                    IList<Entity> entities = group_data.GetEntities(dictionary);
                    if (entities.Count > 0)
                    {
                        groups.Add(entities);
                    }
                }

                List<LinkData> links = new List<LinkData>();

                // Null when the stream predates the links field.
                if (this.links != null)
                {
                    foreach (object savedLink in this.links)
                    {
                        try
                        {
                            LinkData_1_5_0 link_data = (LinkData_1_5_0)savedLink;
                            // Previous and next must be closed shapes, and a root ID of -1 means
                            // no root. A missing ID raises KeyNotFoundException, which drops only
                            // this link. A type mismatch is instead treated as corruption.
                            links.Add(link_data.ToMemoryData((ClosedShape)dictionary[link_data.PreviousEntity], (ClosedShape)dictionary[link_data.NextEntity], link_data.SourceRootEntity == -1 ? null : dictionary[link_data.SourceRootEntity], link_data.DestinationRootEntity == -1 ? null : dictionary[link_data.DestinationRootEntity]));
                        }
                        catch (KeyNotFoundException)
                        {
                             this.warnings.Add("Link with invalid members discarded.");
                        }
                    }
                }

                List<KeyValuePair<Entity, int>> cutOrderPairs = new List<KeyValuePair<Entity, int>>();

                // Built lazily and at most once, and only when some cut order ID is missing from
                // the main map.
                Dictionary<int, Entity> reCheckedDictionary = null;

                foreach (DictionaryEntry de in this.cutOrder)
                {
                    int key = (int)de.Key;

                    if (!dictionary.ContainsKey(key))
                    {
                        if (reCheckedDictionary == null)
                        {
                            reCheckedDictionary = RecheckIDs(dictionary);
                        }

                        if (reCheckedDictionary.ContainsKey(key))
                        {
                            cutOrderPairs.Add(new KeyValuePair<Entity, int>(reCheckedDictionary[key], (int)de.Value));
                        }
                        else
                        {
                            // An unresolved cut order entry is dropped with the same warning text
                            // as a broken link.
                            this.warnings.Add("Link with invalid members discarded.");
                        }
                    }
                    else
                    {
                        cutOrderPairs.Add(new KeyValuePair<Entity, int>(dictionary[key], (int)de.Value));
                    }
                }

                foreach (Entity entity in shapes)
                {
                    // Only entities with no outside shape are added to the database.
                    if (entity.OutsideShape == null)
                    {
                        ClosedShape cs = entity as ClosedShape;

                        if (cs != null)
                        {
                            foreach (ClosedShape hole in cs.Holes)
                            {
                                // A non-null lookup means the ID is already taken in the target
                                // database, so the hole is renumbered. Links and cut order pairs
                                // hold object references, so renumbering does not break them.
                                if (dataBase[hole.EntityID] != null)
                                {
                                    hole.AllocateNewID();
                                }
                            }

                            foreach (OpenContour openContour in cs.OpenContours)
                            {
                                if (dataBase[openContour.EntityID] != null)
                                {
                                    openContour.AllocateNewID();
                                }
                            }
                        }
                        else
                        {
                            IComplexShape complex = entity as IComplexShape;
                            // When a complex shape's own ID clashes, every component, hole and
                            // contour below it is renumbered, whether or not each one clashes
                            // individually.
                            if (complex != null && dataBase[entity.EntityID] != null)
                            {
                                List<IComplexShape> complexShapes = new List<IComplexShape>();
                                complexShapes.Add(complex);

                                while (complexShapes.Count > 0)
                                {
                                    foreach (Entity subShape in complexShapes[0].ComponentShapes)
                                    {
                                        subShape.AllocateNewID();
                                        IComplexShape complexSubShape = subShape as IComplexShape;
                                        if (complexSubShape != null)
                                        {
                                            complexShapes.Add(complexSubShape);
                                        }
                                        else
                                        {
                                            ClosedShape closedSubShape = subShape as ClosedShape;
                                            if (closedSubShape != null)
                                            {
                                                foreach (ClosedShape hole in closedSubShape.Holes)
                                                {
                                                    hole.AllocateNewID();
                                                }

                                                foreach (OpenContour openContour in closedSubShape.OpenContours)
                                                {
                                                    openContour.AllocateNewID();
                                                }
                                            }
                                        }
                                    }
                                    complexShapes.RemoveAt(0);
                                }
                            }
                        }

                        // Children are renumbered first, then the shape itself if its ID is taken,
                        // and only then is it added.
                        if (dataBase[entity.EntityID] != null)
                        {
                            entity.AllocateNewID();
                        }

                        dataBase.Add(entity);
                    }
                }

                // Groups and links are applied only after all their entities are in the database.
                foreach (IList<Entity> group in groups)
                {
                    dataBase.Group(group);
                }

                foreach (LinkData link in links)
                {
                    dataBase.Link(link);
                }

                // Cleanup there cutOrderPairs where the path types specified didn't 
                // match up to the existing paths, might throw the array index out of range in
                // EntityContainer<Entity>.SetCutOrder
                for (int i = cutOrderPairs.Count - 1; i >= 0; i--)
                {
                    if (cutOrderPairs[i].Key.GetToolPaths().Count <= cutOrderPairs[i].Value)
                    {
                        cutOrderPairs.RemoveAt(i);
                    }
                }

                dataBase.SetCutOrder(cutOrderPairs);
            }
            catch (Exception ex)
            {
                // Only these three exception types are treated as file corruption. Any other
                // exception is rethrown with its original stack.
                if (!(ex is SerializationException ||
                        ex is InvalidOperationException ||
                        ex is InvalidCastException))
                {
                    throw;
                }
                throw new InvalidOperationException("File corruption encountered during read operation.", ex);
            }
        }

        // Some old bad files ended up with reused IDs. This makes it so the CutOrder can find *anything*
        private static Dictionary<int, Entity> RecheckIDs(Dictionary<int, Entity> oldDictionary)
        {
            // Keys each entity by its current EntityID rather than by the key it was stored under.
            // The walk covers every value and all its descendants, and the first entity found for
            // an ID wins.
            Dictionary<int, Entity> newDictionary = new Dictionary<int, Entity>();
            List<Entity> todo = new List<Entity>(oldDictionary.Values);
            while (todo.Count > 0)
            {
                Entity entity = todo[0];
                todo.RemoveAt(0);
                // Values of the old map already include descendants, so many entities are reached
                // twice. Skipping known IDs also stops the walk from repeating work.
                if (newDictionary.ContainsKey(entity.EntityID))
                {
                    continue;
                }
                newDictionary.Add(entity.EntityID, entity);

                ClosedShape closedShape = entity as ClosedShape;
                IComplexShape complexShape;
                if (closedShape != null)
                {
                    foreach (ClosedShape hole in closedShape.Holes)
                    {
                        todo.Add(hole);
                    }

                    foreach (OpenContour openContour in closedShape.OpenContours)
                    {
                        todo.Add(openContour);
                    }
                }
                else
                {
                    complexShape = entity as IComplexShape;
                    if (complexShape != null)
                    {
                        todo.AddRange(complexShape.ComponentShapes);
                    }
                }
            }
            return newDictionary;
        }

        /// <summary>
        /// Set by the caller between deserialization and UpdateDatabase to choose how sheets and
        /// orphans are handled.
        /// </summary>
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

        #endregion

        [OnDeserializing]
        private void OnDeserializing(StreamingContext sc)
        {
            // Runs before the fields are populated. The list is not serialized, so it has to be
            // created here for UpdateDatabase and WarningMessages to use.
            this.warnings = new List<string>();
        }
    }
}
