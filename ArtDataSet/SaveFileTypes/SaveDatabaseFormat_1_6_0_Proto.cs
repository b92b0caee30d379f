/*
 * Converts a drawing database to and from a protobuf-net save record. The internal constructor
 * copies entities, layers, groups, cut order and worksheet data into serializable lists, and
 * UpdateDatabase merges a deserialized record back into a live database. Loading runs in a fixed
 * order: sheet data, then layers and layer-library rows, then entities, then dependent holes and
 * contours, then groups, links and cut order, because each later step resolves saved IDs through
 * the lookup built from the entities. Top-level entities and their nested parts that reuse an ID
 * already in the target database get new IDs before being added. Recoverable problems become
 * warnings, while serialization, cast and invalid-operation failures are rethrown as one
 * corrupt-file error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ProtoBuf;
using SettingsData;
using SettingsData.Engraving;
using SettingsData.Toolpathing;

namespace ArtDataSet.SaveFileTypes
{
    /// <summary>
    /// Only members tagged ProtoMember are written by protobuf-net, so settings and warningMessages
    /// are not part of the record.
    /// </summary>
    [Serializable]
    [ProtoContract(UseProtoMembersOnly = true)]
    public class SaveDatabaseFormat_1_6_0_Proto:ISaveDatabaseFormat
    {

        /// <summary>
        /// Holds one EntityData_1_6_0_Proto per top-level entity. AsReference keeps shared objects
        /// shared across the stream, and DynamicType records each item's runtime type, which the
        /// untyped ArrayList needs.
        /// </summary>
        [ProtoMember(1, AsReference = true, DynamicType = true)]
        public ArrayList entities_proto = new ArrayList();
        /// <summary>
        /// Holds GroupData_1_4_1_Proto items, which are resolved against the entity ID lookup on
        /// load.
        /// </summary>
        [ProtoMember(2, AsReference = true, DynamicType = true)]
        private ArrayList groups_proto = new ArrayList();
        /// <summary>
        /// Pairs of a saved EntityID and an index; on load, the index is checked against that
        /// entity's toolpath count.
        /// </summary>
        [ProtoMember(3)]
        private List<KeyValuePair<int, int>> cutOrder_proto
            = new List<KeyValuePair<int, int>>();
        /// <summary>
        /// Holds Layer objects as saved, but may also contain Layer_1_6_0 items, which
        /// UpdateDatabase converts.
        /// </summary>
        [ProtoMember(4,AsReference = true,DynamicType = true)]
        private ArrayList layers_proto = new ArrayList();
        /// <summary>
        /// Filled while entities are wrapped, since each EntityData constructor receives this list.
        /// OptionalField lets BinaryFormatter read streams that lack this field.
        /// </summary>
        [ProtoMember(5, AsReference = true, DynamicType = true, IsRequired = false)]
        [OptionalField]
        private ArrayList links_proto = new ArrayList();
        /// <summary>
        /// Worksheet material data captured at save time. When it is null, sheet data is left
        /// untouched on load.
        /// </summary>
        [ProtoMember(6, AsReference = true, IsRequired = false)]
        [OptionalField]
        private MaterialSetSaveData_1_5_0_Proto sheets;

        /// <summary>
        /// Not serialized; it is set through ISaveDatabaseFormat.Settings before UpdateDatabase.
        /// When it is null, the load behaves as if UpdateSheetData and RestoreOrphans were true.
        /// </summary>
        private SaveDatabaseSettings_1_5_0 settings;
        /// <summary>
        /// Created only by InitWarnings, which protobuf-net calls before filling this instance.
        /// </summary>
        private List<string> warningMessages;
        /// <summary>
        /// Returns a copy, so callers cannot change the internal list.
        /// </summary>
        public IEnumerable<string> WarningMessages { get { return new List<string>(warningMessages); } }

        /// <summary>
        /// Captures worksheet data first, then the database contents.
        /// </summary>
        internal SaveDatabaseFormat_1_6_0_Proto(ArtTSDataBase database)
        {
            sheets = Globals.GetWorkSheetSaveDataProto();
            GenerateSaveData(database);
        }


        public SaveDatabaseFormat_1_6_0_Proto()
        {
        }

        SaveDatabaseSettings_1_5_0 ISaveDatabaseFormat.Settings { get { return settings; } set { settings = value; } }

        /// <summary>
        /// Cut order is stored by EntityID rather than by Entity, so it can be matched to rebuilt
        /// entities on load. Links are gathered into links_proto as a side effect of wrapping each
        /// entity.
        /// </summary>
        private void GenerateSaveData(ArtTSDataBase database)
        {
            foreach (Entity i in database)
                entities_proto.Add(new EntityData_1_6_0_Proto(i, links_proto));

            foreach (Layer i in database.LayerSet.Values)
                layers_proto.Add(i);

            foreach (Group i in database.Groups)
                groups_proto.Add(new GroupData_1_4_1_Proto(i));

            foreach (KeyValuePair<Entity, int> i in database.CutOrder)
                cutOrder_proto.Add(new KeyValuePair<int, int>(i.Key.EntityID, i.Value));
        }

        void ISaveDatabaseFormat.UpdateDatabase(ArtTSDataBase database)
        {
            // Sheet data is applied only when it is present and either no settings were given or
            // UpdateSheetData is set. If applying it fails, the load stops here and the database
            // is left unchanged.
            if (sheets!=null)
            if (settings == null || settings.UpdateSheetData)
            {
                if (!Globals.SetWorkSheetData(sheets))
                {   return;  }
            }

            try
            {
                // Read once; layer-library rows are only looked up or created when this is true.
                bool hasLoadRights = Globals.IsATPLoaded;


                foreach (object o in layers_proto)
                {
                    Layer l = null;

                    // Layer_1_6_0 items are converted to Layer. Anything else must already be a
                    // Layer, or the cast throws InvalidCastException, which is reported below as a
                    // corrupt file.
                    if (o is Layer_1_6_0)
                        l = new Layer((Layer_1_6_0)o);
                    else
                        l = (Layer)o;

                    // Layers without a name are skipped entirely, for both the layer set and the
                    // library.
                    if (!string.IsNullOrEmpty(l.Name))
                    {
                        //handle cross-database conflicts by taking the new version
                        if (database.LayerSet.ContainsKey(l.Name))
                        {
                            // Only visibility and lock state are copied onto an existing layer of
                            // the same name; its other settings stay as they were.
                            database.LayerSet[l.Name].Visible = l.Visible;
                            database.LayerSet[l.Name].Locked = l.Locked;
                        }
                        else
                            database.LayerSet.Add(l.Name, l);

                        if (hasLoadRights)
                        {
                            // Library rows are matched on name, material and thickness, and a null
                            // or empty material is searched as "Shop Default".
                            SettingsData.ToolShopDataSet.LayerLibraryRow library =
                                database.LayersLibrary.DataSetFind(l.Name,
                                    (l.Material == null || (l.Material != null && l.Material == string.Empty)) ?
                                        "Shop Default" :
                                            l.Material, l.Thickness);
                            if (library == null)
                            {
                                //this is silly, but the business object my simply update won't let it be passed by ref
                                SettingsData.ToolShopDataSet.LayerLibraryRow r
                                    = database.LayersLibrary.DataSetAdd(new Layer(l.Name, LayerType.Cutting));
                                r.Material = l.Material;
                                r.Thickness = l.Thickness;

                                // Stores a separate copy of the template string, or an empty
                                // string when the layer has none.
                                r.ToolpathingTemplate = (l.ToolpathingTemplate == null) ?
                                    string.Empty : new string(l.ToolpathingTemplate.ToCharArray());
                                r.Visible = l.Visible;
                                r.Locked = l.Locked;
                                r.InvertShapes = l.InvertShapes;
                                r.Import = l.Import;
                                r.Hierarchy = l.Hierarchy;
                            }
                            else
                            {
                                // A matching row takes only the saved visibility and lock state.
                                library.Visible = l.Visible;
                                library.Locked = l.Locked;
                            }
                        }
                    }
                }

                // Entities that belong to an outside shape are held back until every independent
                // entity and all its nested parts are in the lookup, so their parent can be found.
                List<EntityData_1_6_0_Proto> dependentShapes = new List<EntityData_1_6_0_Proto>();

                // Maps saved EntityIDs to rebuilt entities, including holes, open contours and the
                // components of complex shapes. Groups, links and cut order are all resolved
                // through this map.
                Dictionary<int, Entity> newIDEntitiesLookup = new Dictionary<int, Entity>();
                // Collects independent entities and restored orphans, which are later added to the
                // database.
                List<Entity> orphanedEntities = new List<Entity>();
                foreach (EntityData_1_6_0_Proto i in entities_proto)
                    if (i.IsDependent())
                        dependentShapes.Add(i);
                    else
                    {
                        Entity ent = i.ToEntity();


                        // A second entity with an ID already seen is rebuilt but dropped with a
                        // warning, so the first one kept wins.
                        if (newIDEntitiesLookup.ContainsKey(ent.EntityID))
                            warningMessages.Add("skipping entity with redundant EntityID value. ID=" + ent.EntityID);
                        else
                        {
                            orphanedEntities.Add(ent);
                            newIDEntitiesLookup.Add(i.GetEntityID(), ent);

                            ClosedShape shape = ent as ClosedShape;
                            if (shape != null)
                            {
                                // Holes and open contours are registered with Add. A nested ID
                                // that repeats one already in the lookup therefore throws
                                // ArgumentException, which is not among the types turned into the
                                // corrupt-file error.
                                foreach (ClosedShape j in shape.Holes)
                                    newIDEntitiesLookup.Add(j.EntityID, j);
                                foreach (OpenContour j in shape.OpenContours)
                                    newIDEntitiesLookup.Add(j.EntityID, j);
                            }
                            else
                            {
                                IComplexShape complex = ent as IComplexShape;
                                if (complex != null)
                                {
                                    // Component shapes that are themselves complex are queued and
                                    // expanded breadth first, so nesting of any depth is
                                    // registered.
                                    List<IComplexShape> toConsider = new List<IComplexShape>();

                                    foreach (Entity j in complex.ComponentShapes)
                                    {
                                        newIDEntitiesLookup.Add(j.EntityID, j);

                                        if (j is ClosedShape)
                                        {
                                            ClosedShape closedShape = (ClosedShape)j;

                                            foreach (ClosedShape jj in closedShape.Holes)
                                                newIDEntitiesLookup.Add(jj.EntityID, jj);
                                            foreach (OpenContour jj in closedShape.OpenContours)
                                                newIDEntitiesLookup.Add(jj.EntityID, jj);
                                        }
                                        else
                                            if (j is IComplexShape)
                                                toConsider.Add((IComplexShape)j);
                                    }

                                    while (toConsider.Count > 0)
                                    {
                                        IComplexShape a = toConsider[0];
                                        toConsider.RemoveAt(0);

                                        // The queued shape was already added as a component, so
                                        // the indexer is used here instead of Add.
                                        newIDEntitiesLookup[((Entity)a).EntityID] = (Entity)a;

                                        foreach (Entity j in a.ComponentShapes)
                                        {
                                            newIDEntitiesLookup.Add(j.EntityID, j);

                                            if (j is ClosedShape)
                                            {
                                                ClosedShape closedShape = (ClosedShape)j;

                                                foreach (ClosedShape jj in closedShape.Holes)
                                                    newIDEntitiesLookup.Add(jj.EntityID, jj);
                                                foreach (OpenContour jj in closedShape.OpenContours)
                                                    newIDEntitiesLookup.Add(jj.EntityID, jj);
                                            }
                                            else
                                                if (j is IComplexShape)
                                                    toConsider.Add((IComplexShape)j);
                                        }
                                    }
                                }
                            }
                        }
                    }

                // A dependent shape is attached to its outside shape's holes or open contours. The
                // outside entity is cast to ClosedShape, so any other type raises
                // InvalidCastException and the load is reported as corrupt.
                foreach (EntityData_1_6_0_Proto i in dependentShapes)
                    if (newIDEntitiesLookup.ContainsKey(i.GetOutsideShapeID()))
                    {
                        Entity temp = i.ToEntity();
                        ClosedShape tempClosedShape = temp as ClosedShape;
                        if (tempClosedShape != null)
                            ((ClosedShape)newIDEntitiesLookup[i.GetOutsideShapeID()]).GetHoles().Add(tempClosedShape);
                        else
                            ((ClosedShape)newIDEntitiesLookup[i.GetOutsideShapeID()]).GetOpenContours().Add((OpenContour)temp);
                    }
                    else if (settings == null || settings.RestoreOrphans)
                    {
                        // With no settings, or with RestoreOrphans set, a dependent shape whose
                        // outside shape is missing becomes a standalone entity. Otherwise the
                        // InvalidOperationException below ends the load as corrupt.
                        Entity restored = i.ToEntity();
                        newIDEntitiesLookup.Add(i.GetEntityID(), restored);
                        orphanedEntities.Add(restored);
                    }
                    else
                        throw new InvalidOperationException("Orphaned dependent entities");

                List<IList<Entity>> groups = new List<IList<Entity>>();
                foreach (object o in groups_proto)
                {
                    // Groups are rebuilt from the lookup, and groups that come back empty are
                    // dropped.
                    IList<Entity> tempGroup = ((GroupData_1_4_1_Proto)o).ToEntities(newIDEntitiesLookup);
                    if (tempGroup.Count > 0)
                        groups.Add(tempGroup);
                }

                List<LinkData> links = new List<LinkData>();
                if (links_proto != null)
                    foreach (object o in links_proto)
                    {
                        try
                        {
                            // Each link is restored on its own, so a link with a missing shape
                            // only adds a warning. An entity ID of -1 means the link has no entity
                            // on that side.
                            LinkData_1_5_0 l = (LinkData_1_5_0)o;
                            // Both shape IDs must resolve to ClosedShape entities. A different
                            // type throws InvalidCastException, which this catch does not handle.
                            links.Add(l.ToLinkData((ClosedShape)newIDEntitiesLookup[l.GetFirstShapeID()],
                                (ClosedShape)newIDEntitiesLookup[l.GetSecondShapeID()],
                                l.GetFirstEntityID() == -1 ? null : newIDEntitiesLookup[l.GetFirstEntityID()],
                                l.GetSecondEntityID() == -1 ? null : newIDEntitiesLookup[l.GetSecondEntityID()]));
                        }
                        catch (KeyNotFoundException)
                        {
                            warningMessages.Add("Unable to restore links. At least one of the shapes that is linked could not be found.");
                        }
                    }

                List<KeyValuePair<Entity, int>> cutOrder = new List<KeyValuePair<Entity, int>>();
                // Built lazily, only the first time a cut-order ID is missing from the top-level
                // lookup, and then reused for the remaining entries.
                Dictionary<int, Entity> deepNewIDEntityLookup = null;

                foreach (KeyValuePair<int, int> i in cutOrder_proto)
                {
                    //force the key to an int for the sake of consistancy, if we have more than a 2billion something entities we have other problems
                    int key = i.Key;
                    //if I couldn't find the shape in the top level of the dictionary, have to look through that ugly deep list
                    if (!newIDEntitiesLookup.ContainsKey(key))
                    {
                        if (deepNewIDEntityLookup == null)
                            deepNewIDEntityLookup = GenerateDeepEntityLookup(newIDEntitiesLookup);

                        // IDs found in neither lookup are skipped with a warning.
                        if (deepNewIDEntityLookup.ContainsKey(key))
                            cutOrder.Add(new KeyValuePair<Entity, int>(deepNewIDEntityLookup[key], i.Value));
                        else
                            warningMessages.Add("Unable to restore links. At least one of the shapes that is linked could not be found.");
                    }
                    else
                        cutOrder.Add(new KeyValuePair<Entity, int>(newIDEntitiesLookup[key], i.Value));
                }

                //Go through all of the orderless entities and make sure that I give them unique, new entity IDs.
                foreach (Entity i in orphanedEntities)
                {
                    // Only entities without an outside shape are added. Any of their IDs already
                    // used in the target database are replaced, including those of holes, open
                    // contours and nested components. For example, a loaded entity with ID 5 gets
                    // a new ID when the database already holds 5, while ID 6 is kept if free.
                    if (i.OutsideShape == null)
                    {
                        if (i is ClosedShape)
                        {
                            ClosedShape closedShape = (ClosedShape)i;

                            foreach (ClosedShape j in closedShape.Holes)
                                if (database[j.EntityID] != null)
                                    j.AllocateNewID();

                            foreach (OpenContour j in closedShape.OpenContours)
                                if (database[j.EntityID] != null)
                                    j.AllocateNewID();
                        }
                        else
                            if (i is IComplexShape)
                            {
                                // The shape itself seeds the queue. Each pass renumbers the first
                                // queued shape's components, queues the complex ones, and then
                                // removes that shape.
                                List<IComplexShape> toConsider = new List<IComplexShape>();
                                toConsider.Add((IComplexShape)i);
                                while (toConsider.Count > 0)
                                {
                                    foreach (Entity j in toConsider[0].ComponentShapes)
                                    {
                                        if (database[j.EntityID] != null)
                                            j.AllocateNewID();

                                        if (j is IComplexShape)
                                            toConsider.Add((IComplexShape)j);
                                        else
                                            if (j is ClosedShape)
                                            {
                                                ClosedShape closedShape = (ClosedShape)j;

                                                foreach (ClosedShape k in closedShape.Holes)
                                                    if (database[k.EntityID] != null)
                                                        k.AllocateNewID();

                                                foreach (OpenContour k in closedShape.OpenContours)
                                                    if (database[k.EntityID] != null)
                                                        k.AllocateNewID();
                                            }
                                    }
                                    toConsider.RemoveAt(0);
                                }
                            }

                        // The entity's own ID is checked after its nested parts have been
                        // renumbered.
                        if (database[i.EntityID] != null)
                            i.AllocateNewID();

                        database.Add(i);
                    }
                }

                // Groups and links are applied only after all entities are in the database, since
                // they refer to those entity objects.
                foreach (IList<Entity> i in groups)
                    database.Group(i);

                foreach (LinkData i in links)
                    database.Link(i);

                {
                    //verify that there are actually paths in the scrap shapes before I set any cut error data
                    for (int i = cutOrder.Count - 1; i >= 0; i--)
                        if (cutOrder[i].Key.GetToolPaths().Count <= cutOrder[i].Value)
                            cutOrder.RemoveAt(i);

                    // Receives only the entries that passed the backward check above. For example,
                    // with 3 toolpaths, an entry with index 3 was removed and one with index 2
                    // kept; walking backwards keeps RemoveAt from shifting entries not yet
                    // visited.
                    database.SetCutOrder(cutOrder);
                }
            }
            catch (Exception ex)
            {
                // Serialization, invalid-operation and invalid-cast failures, including the orphan
                // error above, are wrapped in one InvalidOperationException with the original as
                // the inner exception. Anything else is rethrown unchanged, keeping its stack
                // trace.
                if (ex is SerializationException || ex is InvalidOperationException || ex is InvalidCastException)
                    throw new InvalidOperationException("This save file or at least one of its contents seems to be corrupt.", ex);
                else
                    throw;
            }
        }

        /// <summary>
        /// Walks breadth first from every top-level entity through holes, open contours and complex
        /// components, flattening them into one ID map. The indexer is used, so an ID met twice
        /// keeps the entity seen last.
        /// </summary>
        private static Dictionary<int, Entity> GenerateDeepEntityLookup(Dictionary<int, Entity> rootEntities)
        {
            Dictionary<int, Entity> entitiesLookup = new Dictionary<int, Entity>();

            List<Entity> openList = new List<Entity>(rootEntities.Values);
            while (openList.Count > 0)
            {
                Entity i = openList[0];
                openList.RemoveAt(0);

                entitiesLookup[i.EntityID] = i;
                ClosedShape shape = i as ClosedShape;
                if (shape != null)
                {
                    foreach (ClosedShape j in shape.Holes)
                        openList.Add(j);
                    foreach (OpenContour k in shape.OpenContours)
                        openList.Add(k);
                }
                else
                {
                    IComplexShape complex = i as IComplexShape;
                    if (complex != null)
                        openList.AddRange(complex.ComponentShapes);
                }
            }

            return entitiesLookup;
        }

        /// <summary>
        /// protobuf-net calls this before reading into the instance, so the warning list exists
        /// before UpdateDatabase adds to it.
        /// </summary>
        [ProtoBeforeDeserialization]
        private void InitWarnings()
        {
            warningMessages = new List<string>();
        }
    }
}
