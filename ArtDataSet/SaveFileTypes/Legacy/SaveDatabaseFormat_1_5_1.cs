/*
 * Serializable snapshot classes that save an ArtTSDataBase drawing and later rebuild it.
 * SaveDatabaseFormat_1_5_1 copies entities, layers, groups and cut order into ArrayLists of plain
 * data when constructed. UpdateDatabase, reached through ISaveDatabaseFormat, rebuilds those into
 * a target database. Entities refer to one another by integer EntityID, resolved through a table
 * filled in two passes: entities without a root first, then holes and open contours attached to
 * their root. Groups, links and cut order are resolved to objects from that table before any
 * entity is added, so IDs can be reallocated afterwards without breaking those references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CydeDor;
using ArtCollections;
using SettingsData;

namespace ArtDataSet.SaveFileTypes.Legacy
{
	/// <summary>
	/// Older toolpath snapshot that, unlike LinearToolPathData_1_5_1, stores the path's segments
	/// itself.
	/// </summary>
	[Serializable]
    internal sealed class ToolPathData_1_4_1
    {
        /// <summary>
        /// A new ToolpathingStrategy is built from the path's strategy both on save and on restore,
        /// so neither the snapshot nor the restored path holds the live instance.
        /// </summary>
        SettingsData.Toolpathing.ToolpathingStrategy strategy;

        /// <summary>
        /// Null unless the saved path was a ClosedToolPath; Restore uses this to choose between a
        /// plain LinearToolPath and the closed-path restore.
        /// </summary>
        ClosedToolpathData_1_4_1 closedToolpathData;
        ArrayList segments = new ArrayList();
        ArrayList bridges = new ArrayList();
        public ToolPathData_1_4_1(LinearToolPath t, ArrayList entities)
        {
            // The path itself is enumerated as its segments; Restore later casts each element back
            // to DSegment2D.
            segments.AddRange(t);
            bridges.AddRange(t.Bridges);
            strategy = new SettingsData.Toolpathing.ToolpathingStrategy(t.Strategy);
            ClosedToolPath c = t as ClosedToolPath;
            if (c != null)
            {
                closedToolpathData = new ClosedToolpathData_1_4_1(c, entities);
            }
        }
        public ToolPathData_1_4_1()
        { }
        /// <summary>
        /// When closed-path data exists, parent must be a ClosedShape, otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        public LinearToolPath Restore(Entity parent)
        {
            LinearToolPath l;
            if (closedToolpathData == null)
            {
                l = new LinearToolPath();
            }
            else
            {
                l = closedToolpathData.Restore((ClosedShape)parent);
            }
            // Segments are appended after the closed-path restore, so they follow anything that
            // call already placed in the path.
            foreach (DSegment2D s in segments)
            {
                l.Add(s);
            }
            foreach (Bridge b in bridges)
            {
                l.Bridges.Add(b);
            }
            l.Strategy = new SettingsData.Toolpathing.ToolpathingStrategy(strategy);
            return l;
        }
    }
}
namespace ArtDataSet.SaveFileTypes
{
	/// <summary>
	/// Stores no segments, so a restored path holds only what ClosedToolpathData_1_5_1.Restore
	/// supplies, plus the bridges, strategy and reverse flag.
	/// </summary>
	[Serializable]
	internal sealed class LinearToolPathData_1_5_1
	{
		SettingsData.Toolpathing.ToolpathingStrategy strategy;

		/// <summary>
		/// Streams saved without this field deserialize it as false, so such paths come back not
		/// reversed.
		/// </summary>
		[OptionalField]
		bool isReverseDirection;

        ClosedToolpathData_1_5_1 closedToolpathData;
		ArrayList bridges = new ArrayList();
		public LinearToolPathData_1_5_1(LinearToolPath t, ArrayList entities)
		{
			bridges.AddRange(t.Bridges);
			strategy = new SettingsData.Toolpathing.ToolpathingStrategy(t.Strategy);
			isReverseDirection = t.IsVCutReversePath;
			ClosedToolPath c = t as ClosedToolPath;
			if (c != null)
			{
				closedToolpathData = new ClosedToolpathData_1_5_1(c, entities);
			}
		}
		public LinearToolPathData_1_5_1()
		{ }
		/// <summary>
		/// As with the legacy class, parent is cast to ClosedShape only when closed-path data was
		/// saved.
		/// </summary>
		public LinearToolPath Restore(Entity parent)
		{
			LinearToolPath l;
			if (closedToolpathData == null)
			{
				l = new LinearToolPath();
			}
			else
			{
				l = closedToolpathData.Restore((ClosedShape)parent);
			}
			foreach (Bridge b in bridges)
			{
				l.Bridges.Add(b);
			}
			l.Strategy = new SettingsData.Toolpathing.ToolpathingStrategy(strategy);
			l.IsVCutReversePath = isReverseDirection;
			return l;
		}
    }
}
namespace ArtDataSet.SaveFileTypes
{
	/// <summary>
	/// Represents a LinkData that can be serialized for ArtDataSet version 1.5.0
	/// </summary>
	[Serializable]
    internal sealed class LinkData_1_5_0
	{
        /// <summary>
        /// Source and destination shapes are kept as EntityIDs and resolved back to objects by the
        /// database restore.
        /// </summary>
        int previousEntity;
        int previousToolpathIndex;
        int nextEntity;
        int nextToolpathIndex;
        /// <summary>
        /// -1 means the end has no root entity.
        /// </summary>
        [OptionalField]
        int sourceRootEntity = -1;
        [OptionalField]
        int destinationRootEntity = -1;
        
        ArrayList segments = new ArrayList();
        /// <summary>
        /// l.Source and l.Destination are dereferenced, so both must be set; the roots may be null
        /// and are stored as -1.
        /// </summary>
        public LinkData_1_5_0(LinkData l)
        {
            foreach(DSegment2D s in l.Segments)
            {
                segments.Add(s);
            }
            previousEntity = l.Source.EntityID;
            previousToolpathIndex = l.SourceToolpathIndex;
            sourceRootEntity = l.SourceRootEntity == null ? -1 : l.SourceRootEntity.EntityID;
            nextEntity = l.Destination.EntityID;
            nextToolpathIndex = l.DestinationToolpathIndex;
            destinationRootEntity = l.DestinationRootEntity == null ? -1 : l.DestinationRootEntity.EntityID;
        }
        public LinkData_1_5_0()
        { }
        public int PreviousEntityID
        {
            get
            {
                return this.previousEntity;
            }
            
        }
        public int NextEntityID
        {
            get
            {
                return this.nextEntity;
            }
        }
        public int PreviousRootEntityID
        {
            get
            {
                return this.sourceRootEntity;
            }
        }
        public int NextRootEntityID
        {
            get
            {
                return this.destinationRootEntity;
            }
        }
        /// <summary>
        /// Field initializers do not run during deserialization, so this resets both root IDs to -1
        /// first; streams lacking the optional fields then read as no root rather than 0.
        /// </summary>
        [OnDeserializing]
        private void Restore(System.Runtime.Serialization.StreamingContext c)
        {
            this.sourceRootEntity = -1;
            this.destinationRootEntity = -1;
        }
        /// <summary>
        /// Restores this LinkData as its representative class.
        /// </summary>
        /// <returns></returns>
        public LinkData Restore(ClosedShape a, ClosedShape b, Entity aRoot, Entity bRoot)
        {
            // a and b are the shapes the caller looked up from PreviousEntityID and NextEntityID;
            // the segments go into a fresh list.
            LinkData l = new LinkData();
            l.Segments = new List<DSegment2D>();
            foreach (DSegment2D s in this.segments)
            {
                l.Segments.Add(s);
            }
            l.Source = a;
            l.SourceToolpathIndex = this.previousToolpathIndex;
            l.Destination = b;
            l.DestinationToolpathIndex = this.nextToolpathIndex;
            l.SourceRootEntity = aRoot;
            l.DestinationRootEntity = bRoot;
            return l;
        }
    }
	[Serializable]
	internal sealed class OpenContourData_1_5_1
	{
		/// <summary>
		/// Holds ToolPathData_1_5_1 entries in RawToolPaths order; the cleanup table below refers
		/// to paths by position in that order.
		/// </summary>
		ArrayList toolPaths = new ArrayList();

        //[Primary, Secondary]
        [OptionalField]
        Hashtable toolpathCleanupPassIndicies = new Hashtable();

        /// <summary>
        /// Each raw path is saved, and a path with a cleanup pass records its index mapped to the
        /// pass's index, e.g. paths [A, B] with A.CleanupPass = B gives {0: 1}.
        /// </summary>
        public OpenContourData_1_5_1(OpenContour o)
		{
			foreach (LinearToolPath p in o.RawToolPaths)
			{
				toolPaths.Add(new ToolPathData_1_5_1(p, null));
                // The if governs only the Add on the following line.
                if (p.CleanupPass != null)

                    toolpathCleanupPassIndicies.Add(o.RawToolPaths.IndexOf(p), o.RawToolPaths.IndexOf((LinearToolPath)p.CleanupPass));
			}
		}
		public OpenContourData_1_5_1()
		{ }
        /// <summary>
        /// Restores this data to its represnetative class.
        /// </summary>
        /// <returns></returns>
		public OpenContour Restore()
		{
			OpenContour o = new OpenContour();
			// Paths are restored in saved order with the new contour as parent, keeping the
			// indices in the cleanup table valid.
			foreach (object d in toolPaths)
			{
                // An entry stored as LinearToolPathData_1_5_1 ends restoration at once: the
                // contour is returned with only the paths restored before it and no cleanup-pass
                // links.
                if (d is LinearToolPathData_1_5_1)
                {
                    return o;
                }
                
                o.RawToolPaths.Add((LinearToolPath)((ToolPathData_1_5_1)d).Restore(o));
			}
            // Null when the stream lacked this optional field, since the initializer does not run
            // on deserialization.
            if (toolpathCleanupPassIndicies != null)
            foreach (DictionaryEntry i in toolpathCleanupPassIndicies)
            {
                // With {0: 1}, RawToolPaths[0].CleanupPass becomes RawToolPaths[1].
                o.RawToolPaths[(int)i.Key].CleanupPass = o.RawToolPaths[(int)i.Value];
            }
            return o;
		}
	}
	/// <summary>
	/// Represents a database for ArtDataSet version 1.5.1
	/// </summary>
	[Serializable]
    public class SaveDatabaseFormat_1_5_1 : ISaveDatabaseFormat
    {
        /// <summary>
        /// Worksheet data captured at save time; null for streams without it, in which case
        /// UpdateDatabase skips the worksheet step.
        /// </summary>
        [OptionalField]
        SettingsData.MaterialSetSaveData_1_5_0 sheets;
        /// <summary>
        /// The links list is handed to each EntityData_1_5_1 constructor during Copy.
        /// </summary>
        ArrayList entities = new ArrayList();
        ArrayList groups = new ArrayList();
        /// <summary>
        /// Each entry is a DictionaryEntry of EntityID to cut-order value.
        /// </summary>
        ArrayList cutOrder = new ArrayList();
        ArrayList layers = new ArrayList();
        [OptionalField]
        ArrayList links = new ArrayList();

        /// <summary>
        /// Not saved; set through the Settings property before UpdateDatabase. Null means sheets
        /// are updated and orphans restored.
        /// </summary>
        [NonSerialized]
        private SaveDatabaseSettings_1_5_0 ss;

        internal SaveDatabaseFormat_1_5_1(ArtTSDataBase dataBase)
        {
            sheets = SettingsData.Globals.GetWorkSheetSaveData();
            Copy(dataBase);
        }

        public SaveDatabaseFormat_1_5_1()
        { }
        #region SaveDatabaseFormat properties
        /// <summary>
        /// Not saved, so it would be null after deserialization; the OnDeserializing handler
        /// recreates it.
        /// </summary>
        [NonSerialized]
        private List<string> warnings = new List<string>(); 
        /// <summary>
        /// Returns a copy so callers cannot change the stored warnings.
        /// </summary>
        public IEnumerable<string> WarningMessages
        {
            get { return new List<string>(warnings); }
        }
        
        SaveDatabaseSettings_1_5_0 ISaveDatabaseFormat.Settings
        {
            get
            {
                return this.ss;
            }
            set
            {
                this.ss = value;
            }
        }
        #endregion
        /// <summary>
        /// Layers are stored as the Layer objects themselves, while entities, groups and cut order
        /// are converted to ID-based data.
        /// </summary>
        private void Copy(ArtTSDataBase dataBase)
        {
            foreach (Entity e in dataBase)
            {
                entities.Add(new EntityData_1_5_1(e, this.links));
            }
            foreach (Layer l in dataBase.LayerSetDictionary.Values)
            {
                layers.Add(l);
            }
            foreach (Group g in dataBase.Groups)
            {
                groups.Add(new GroupData_1_4_1(g));
            }
            foreach (KeyValuePair<Entity, int> k in dataBase.CutOrder)
            {
                cutOrder.Add(new DictionaryEntry(k.Key.EntityID, k.Value));
            }
        }
        void ISaveDatabaseFormat.UpdateDatabase(ArtTSDataBase dataBase)
        {
            //update worksheet data
            if (sheets != null)
                if (ss == null || ss.UpdateSheetData)
                    if (!SettingsData.Globals.SetWorkSheetData(sheets))
                    {
                        return;
                    }

            try
            {
                //update layers
                foreach (Layer l in this.layers)
                {
                    // A saved layer replaces any existing layer of the same name.
                    if (dataBase.LayerSetDictionary.ContainsKey(l.Name))
                    {
                        dataBase.LayerSetDictionary.Remove(l.Name);
                        dataBase.LayerSetDictionary.Add(l.Name, l);
                        continue;
                    }
                    dataBase.LayerSetDictionary.Add(l.Name, l);
                }
                //update entities
                List<EntityData_1_5_1> rootGroup = new List<EntityData_1_5_1>();
                // Maps each saved EntityID to its restored entity; a duplicate ID makes Add throw
                // ArgumentException, which is rethrown unchanged.
                Dictionary<int, Entity> idResolutionTable = new Dictionary<int, Entity>();
                foreach (EntityData_1_5_1 e in this.entities)
                {
                    // Entities with a root are deferred until every root has been restored.
                    if (e.HasRoot)
                    {
                        rootGroup.Add(e);
                        continue;
                    }
                    idResolutionTable.Add(e.EntityID, e.RestoreEntity());
                    ClosedShape c = idResolutionTable[e.EntityID] as ClosedShape;
                    if (c == null)
                        continue;
                    // Holes and open contours of a restored shape are registered too, so links and
                    // groups can find them by ID.
                    foreach (ClosedShape h in c.Holes)
                    {
                        idResolutionTable.Add(h.EntityID, h);
                    }
                    foreach (OpenContour h in c.OpenContours)
                    {
                        idResolutionTable.Add(h.EntityID, h);
                    }
                }
                // An entity whose root was restored is attached to that root as a hole or open
                // contour; if the root is not a ClosedShape, the cast fails and the file is
                // reported as corrupt.
                foreach (EntityData_1_5_1 e in rootGroup)
                {
                    if (idResolutionTable.ContainsKey(e.RootID))
                    {
                        Entity d = e.RestoreEntity();
                        ClosedShape co = d as ClosedShape;
                        if (co == null)
                            ((ClosedShape)idResolutionTable[e.RootID]).OpenContours.Add((OpenContour)d);
                        else
                            ((ClosedShape)idResolutionTable[e.RootID]).Holes.Add(co);
                        d.OutsideShape = idResolutionTable[e.RootID];
                        idResolutionTable.Add(e.EntityID, d);
                        continue;
                    }
                    else
                    {
                        // A child whose root is missing becomes a standalone entity when orphans
                        // are allowed; otherwise the thrown exception is rewrapped below as a
                        // corrupt-file error.
                        if (ss == null || ss.RestoreOrphans)
                        {
                            idResolutionTable.Add(e.EntityID, e.RestoreEntity());
                            continue;
                        }
                        else
                            throw new System.InvalidOperationException(Globals.EmbeddedStrings.ParentShapeNotSaved);
                    }
                }
                List<IList<Entity>> groups_ = new List<IList<Entity>>();
                foreach (GroupData_1_4_1 g in groups)
                {
                    IList<Entity> g_ = g.Restore(idResolutionTable);
                    // Groups whose members could not be resolved come back empty and are dropped.
                    if (g_.Count > 0)
                        groups_.Add(g_);
                }
                //do links
                List<LinkData> links_ = new List<LinkData>();
                // Null for streams without links; a link naming an absent ID is skipped with one
                // warning per link.
                if (this.links != null)
                    foreach (LinkData_1_5_0 ls in this.links)
                    {
                        try
                        {
                            links_.Add(ls.Restore((ClosedShape)idResolutionTable[ls.PreviousEntityID], (ClosedShape)idResolutionTable[ls.NextEntityID], ls.PreviousRootEntityID == -1 ? null : idResolutionTable[ls.PreviousRootEntityID], ls.NextRootEntityID == -1 ? null : idResolutionTable[ls.NextRootEntityID]));
                        }
                        catch (KeyNotFoundException)
                        {
                            warnings.Add(Globals.EmbeddedStrings.NoLongerExists);
                        }
                    }
                //do cut order
                List<KeyValuePair<Entity, int>> order = new List<KeyValuePair<Entity, int>>();
                // An unresolved ID here throws KeyNotFoundException, which is rethrown unchanged.
                foreach (DictionaryEntry dE in cutOrder)
                {
                    order.Add(new KeyValuePair<Entity, int>(idResolutionTable[(int)dE.Key], (int)dE.Value));
                }
                // Only top-level entities are added; an ID already in the target database, for the
                // entity or any of its holes or contours, gets a new one. Groups, links and cut
                // order already hold object references, so reallocation leaves them valid.
                foreach (Entity ent in idResolutionTable.Values)
                {
                    if (ent.OutsideShape != null)
                        continue;
                    ClosedShape c = ent as ClosedShape;
                    if (c != null)
                    {
                        foreach (ClosedShape h in c.Holes)
                        {
                            if (dataBase[h.EntityID] != null)
                                h.AllocateNewID();
                        }
                        foreach (OpenContour h in c.OpenContours)
                        {
                            if (dataBase[h.EntityID] != null)
                                h.AllocateNewID();
                        }
                    }
                    if (dataBase[ent.EntityID] != null)
                        ent.AllocateNewID();
                    dataBase.Add(ent);
                }
                //establish groups
                foreach (IList<Entity> g in groups_)
                {
                    // Groups, links and cut order are applied only after every entity has been
                    // added.
                    dataBase.Group(g);
                }
                //set links
                foreach (LinkData l in links_)
                {

                    dataBase.Link(l);
                }
                //establish cut order
                dataBase.SetCutOrder(order);
            }
            catch (Exception ex)
            {
                //supressed possible exceptions
                if (ex is System.Runtime.Serialization.SerializationException || ex is System.InvalidOperationException || ex is System.InvalidCastException)
                    throw new System.InvalidOperationException(Globals.EmbeddedStrings.CorruptFile, ex);
                //throw another exception if any other one is thrown
                throw;
            }
        }
        /// <summary>
        /// Recreates the non-serialized warnings list so UpdateDatabase can add to it.
        /// </summary>
        [OnDeserializing]
        private void Restore(System.Runtime.Serialization.StreamingContext c)
        {
            warnings = new List<string>();
        }
    }
}
