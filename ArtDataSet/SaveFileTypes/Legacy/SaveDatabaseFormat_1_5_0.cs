/*
 * Loads a 1.5.0 save file into an ArtTSDataBase. UpdateDatabase optionally applies saved sheet
 * data and merges layers. It then rebuilds entities from their records, attaches nested ones to
 * their containers, and resolves groups, links and cut order to object references. Only after that
 * does it add the top-level entities to the database, giving new IDs to any that clash. Settings,
 * assigned through the interface before the call, control sheet updating and orphan handling; when
 * none are set, both default to on.
 */
namespace ArtDataSet.SaveFileTypes.Legacy
{
    using SettingsData;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    public class SaveDatabaseFormat_1_5_0 : ISaveDatabaseFormat
    {
        // 1_2_X 需要非参数构造函数
        public SaveDatabaseFormat_1_5_0()
        {
        }

        /// <summary>
        /// Not serialized. It is created in OnDeserializing, and WarningMessages hands out a copy
        /// so callers cannot change it.
        /// </summary>
        [NonSerialized]
        private List<string> warningMessages;

        [NonSerialized]
        private SaveDatabaseSettings_1_5_0 saveDatabaseSettings;
        private ArrayList entities = new ArrayList();
        private ArrayList groups = new ArrayList();
        /// <summary>
        /// Holds DictionaryEntry items that map an entity ID to its cut-order value.
        /// </summary>
        private ArrayList cutOrder = new ArrayList();

        private ArrayList layers = new ArrayList();

        /// <summary>
        /// Optional so that streams written before links were stored still load. The field is then
        /// null, which UpdateDatabase checks for.
        /// </summary>
        [OptionalField]
        private ArrayList links = new ArrayList();

        /// <remarks>
        /// Added to ver 1.5.0
        /// </remarks>
        [OptionalField]
        private MaterialSetSaveData_1_5_0 sheets;

        public IEnumerable<string> WarningMessages
        {
            get
            {
                return new List<string>(this.warningMessages);
            }
        }

        SaveDatabaseSettings_1_5_0 ISaveDatabaseFormat.Settings
        {
            get
            {
                return this.saveDatabaseSettings;
            }
            set
            {
                this.saveDatabaseSettings = value;
            }
        }

        void ISaveDatabaseFormat.UpdateDatabase(ArtTSDataBase m)
        {
            // Sheet data is applied only when it is present and the settings are absent or ask for
            // it. If applying it fails, the method returns before anything in the database
            // changes.
            if (this.sheets != null
                && (this.saveDatabaseSettings == null|| this.saveDatabaseSettings.UpdateSheetData))
            {
                if (!Globals.SetWorkSheetData(this.sheets))
                {
                    return;
                }
            }
            try
            {
                foreach (object x in layers)
                {
                    Layer layer = (Layer)x;
                    // Layers without a name are skipped. An existing layer keeps its object and
                    // takes only the saved Visible and Locked flags, so no other saved layer
                    // settings reach it. A new name adds the saved layer itself.
                    if (string.IsNullOrEmpty(layer.Name))
                    {
                        continue;
                    }
                    else
                    {
                        if (m.LayerSet.ContainsKey(layer.Name))
                        {
                            m.LayerSet[layer.Name].Visible = layer.Visible;
                            m.LayerSet[layer.Name].Locked = layer.Locked;
                        }
                        else
                        {
                            m.LayerSet.Add(layer.Name, layer);
                        }
                    }
                }
                // First pass: records without a container are rebuilt at once, and a closed
                // shape's nested holes and open contours are also indexed by ID. Records that have
                // a container are deferred, since their container may not have been rebuilt yet. A
                // repeated ID makes Dictionary.Add throw ArgumentException, which the catch below
                // does not wrap.
                List<EntityData_1_4_1> orphans = new List<EntityData_1_4_1>();
                Dictionary<int, Entity> models = new Dictionary<int, Entity>();

                foreach (object x in entities)
                {
                    EntityData_1_4_1 entity = (EntityData_1_4_1)x;
                    if (!entity.HasContainingShape)
                    {
                        models.Add(entity.ID, entity.GetEntity());

                        ClosedShape closedShapeModel = models[entity.ID] as ClosedShape;
                        if (closedShapeModel != null)
                        {
                            foreach (ClosedShape h in closedShapeModel.Holes)
                            {
                                models.Add(h.EntityID, h);
                            }
                            foreach (OpenContour o in closedShapeModel.OpenContours)
                            {
                                models.Add(o.EntityID, o);
                            }
                        }
                    }
                    else
                    {
                        orphans.Add(entity);
                    }
                }
                // Second pass: a deferred record whose container is in models is added to that
                // container as a hole if it rebuilds as a ClosedShape, and otherwise as an open
                // contour. The container must come from the first pass or from an earlier deferred
                // record. Otherwise the record is restored standalone, or, if the settings forbid
                // orphans, the load fails.
                foreach (EntityData_1_4_1 e in orphans)
                {
                    if (models.ContainsKey(e.ContainingShapeID))
                    {
                        Entity model = e.GetEntity();
                        ClosedShape containingShape = model as ClosedShape;
                        if (containingShape == null)
                        {
                            ((ClosedShape)models[e.ContainingShapeID]).OpenContours.Add((OpenContour)model);
                        }
                        else
                        {
                            ((ClosedShape)models[e.ContainingShapeID]).Holes.Add(containingShape);
                        }
                        // Pointed at its container, so the loop below does not add it on its own too.
                        model.OutsideShape = models[e.ContainingShapeID];
                        models.Add(e.ID, model);
                    }
                    else if (saveDatabaseSettings == null || saveDatabaseSettings.RestoreOrphans)
                    {
                        models.Add(e.ID, e.GetEntity());
                    }
                    else
                    {
                        throw new InvalidOperationException("Orphan entity found.");
                    }
                }

                // Groups are resolved to entity lists before any IDs can change, and groups with
                // no members are dropped.
                List<IList<Entity>> groupsContent = new List<IList<Entity>>();
                foreach (object x in groups)
                {
                    IList<Entity> entities = ((GroupData_1_4_1)x).GetEntities(models);
                    if (entities.Count > 0)
                    {
                        groupsContent.Add(entities);
                    }
                }
                List<LinkData> linksContent = new List<LinkData>();
                if (links != null)
                {
                    // A sub-path ID of -1 means there is none. If any referenced ID is missing,
                    // the link is skipped with a warning. An end that is not a ClosedShape throws
                    // InvalidCastException, which fails the whole load.
                    foreach (object x in links)
                    {
                        try
                        {
                            LinkData_1_5_0 link = (LinkData_1_5_0)x;
                            linksContent.Add(
                                link.GetLinkData(
                                    (ClosedShape)models[link.PreviousEntityID], (ClosedShape)models[link.NextEntityID],
                                    link.PreviousSubPathID == -1 ? null : models[link.PreviousSubPathID],
                                    link.NextSubPathID == -1 ? null : models[link.NextSubPathID]));
                        }
                        catch (KeyNotFoundException)
                        {
                            this.warningMessages.Add("Can't find one end of link item.");
                        }
                    }
                }
                List<KeyValuePair<Entity, int>> entityOrderContent
                    = new List<KeyValuePair<Entity, int>>();

                // Every cut-order ID must be in models. A missing one throws KeyNotFoundException,
                // which the catch below does not wrap.
                foreach (object x in cutOrder)
                {
                    DictionaryEntry entry = (DictionaryEntry)x;
                    entityOrderContent.Add(new KeyValuePair<Entity, int>(
                        models[(int)entry.Key], (int)entry.Value));
                }

                // Only top-level entities are added; nested ones travel inside their container.
                // Before adding, any ID already present in m is replaced by a new one, checking
                // the entity and its direct holes and open contours. This works because groups,
                // links and cut order already hold object references rather than IDs.
                foreach (Entity x in models.Values)
                {
                    if (x.OutsideShape == null)
                    {
                        ClosedShape containingShape = x as ClosedShape;
                        if (containingShape != null)
                        {
                            foreach (ClosedShape h in containingShape.Holes)
                            {
                                if (m[h.EntityID] != null)
                                {
                                    h.AllocateNewID();
                                }
                            }
                            foreach (OpenContour o in containingShape.OpenContours)
                            {
                                if (m[o.EntityID] != null)
                                {
                                    o.AllocateNewID();
                                }
                            }
                        }
                        if (m[x.EntityID] != null)
                        {
                            x.AllocateNewID();
                        }
                        m.Add(x);
                    }
                }

                // Grouping, linking and cut order are applied only after every entity has been
                // added to m.
                foreach (IList<Entity> entities in groupsContent)
                {
                    m.Group(entities);
                }
                foreach (LinkData link in linksContent)
                {
                    m.Link(link);
                }
                m.SetCutOrder(entityOrderContent);
            }
            catch (Exception ex)
            {
                // Only serialization, invalid-operation and invalid-cast failures are reported as
                // an unsupported file, with the original exception kept as the inner exception.
                // Any other exception is rethrown unchanged.
                if (!(ex is SerializationException)
                    && !(ex is InvalidOperationException)
                    && !(ex is InvalidCastException))
                {
                    throw;
                }
                throw new InvalidOperationException("Data set save file is unsupported.", ex);
            }
        }

        /// <summary>
        /// Formatter deserialization does not run constructors or field initializers, so the
        /// non-serialized warning list is created here, before UpdateDatabase can add to it.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext ctx)
        {
            this.warningMessages = new List<string>();
        }
    }
}
