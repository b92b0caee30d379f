/*
 * Holds the core state of the entity database and answers queries over it. That state is made up
 * of top-level and child entities keyed by id, groups, selections, layers, and a cut order of
 * (entity, toolpath index) pairs. Changes reach OnNewDataChangeAvailable and are stored in an undo
 * buffer of steps, each step being a list of ChangeRecords. A caller brackets a multi-record
 * action with EnableMutipleUndo and DisableMutipleUndo so its records share one step, and the two
 * calls must alternate. Selection and cut-order queries use GetEntitys to expand shapes into their
 * holes, open contours and components, so the ids of nested parts count as selected. Add builds
 * new entities from imported line segments by chaining consecutive segments per layer and
 * converting each chain into a shape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using SettingsData;
using CaldaRen;
using CaldaRen.DelegateTypes;
using ArtCollections;
using ArtDataSet.DataSetInterfaces;
using CydeDor;
using CydeDor.Contours;
using CydeDor.Shapes;

namespace ArtDataSet
{
    /// <summary>
    /// This is the core class for use in providing functions for use with all entity-based data.
    /// </summary>
    public partial class ArtTSDataBase : IEnumerable<Entity>
    {
        #region Fields

            #region Private Members

                // General Private Members
                private bool isMultipleStepEnabled = false;
                private List<string> layerOriginalOrder;
                /// <summary>
                /// Set only while a multi-step action is open and its own step has reached
                /// undoBufferLength records. While it is set, OnNewDataChangeAvailable drops every
                /// new record, and DisableMutipleUndo resets it and calls ClearUndoBuffer().
                /// </summary>
                private bool undobufferFull = false;
                /// <summary>
                /// Cap compared against numUndoSteps. Reaching it leads to
                /// ClearUndoBuffer(undoBufferLength), a call that waits for DisableMutipleUndo
                /// while a multi-step action is open.
                /// </summary>
                private int undoBufferLength = 1000; // Defult is 1000 max undo steps
                /// <summary>
                /// Incremented once per recorded ChangeRecord, not once per step, so a single
                /// multi-step action of 300 records advances it by 300.
                /// </summary>
                private int numUndoSteps = 0;
                /// <summary>
                /// Each inner list is one undo step; records are inserted at the front, so a step
                /// lists its changes newest first.
                /// </summary>
                private List<List<ChangeRecord>> undoBuffer = new List<List<ChangeRecord>>();

                // Groups and Entities
                Dictionary<int, Group> groups = new Dictionary<int, Group>();
                /// <summary>
                /// Top-level entities by EntityID; Count, Bounds, Entities and the sheet queries
                /// read only this map.
                /// </summary>
                Dictionary<int, Entity> entities = new Dictionary<int, Entity>();
                /// <summary>
                /// Child entities by EntityID; the indexer falls back to this map when an id is not
                /// found among the top-level entities.
                /// </summary>
                Dictionary<int, Entity> childEntities = new Dictionary<int, Entity>();
                /// <summary>
                /// Machining sequence as (entity, toolpath index) pairs; list position is the cut
                /// position that GetCutorderIndexOf reports.
                /// </summary>
                private List<KeyValuePair<Entity, int>> cutOrder = new List<KeyValuePair<Entity, int>>();

                // Selections
                Dictionary<int, Entity> currentEntitySelection = new Dictionary<int, Entity>();
                /// <summary>
                /// Groups selected as a whole; together with currentEntitySelection they make up
                /// Selection, which expands each group into its entities.
                /// </summary>
                Dictionary<int, Group> currentGroupSelection = new Dictionary<int, Group>();

                // Layers
                private LayersLibrary layersLibrary;
                private MaterialTemplates materialTemplates;
                private string currentLayer;
                private List<Layer> layerList;
                /// <summary>
                /// Layers by name; SelectionAllLayers walks this map to decide which layers it
                /// reports and in what order.
                /// </summary>
                private IDictionary<string, Layer> layerSet = new Dictionary<string, Layer>();
                /// <summary>
                /// Per-layer index of entities, keyed first by layer name and then by EntityID.
                /// </summary>
                private Dictionary<string, Dictionary<int, Entity>> entitiesByLayer =
                    new Dictionary<string, Dictionary<int, Entity>>();

            #endregion
        #endregion

        #region Constructor

                /// <summary>
                /// Creates the layers library with a reference back to this database; the layer
                /// list, material templates and current layer are left unset here.
                /// </summary>
                public ArtTSDataBase()
                {
                    layersLibrary = new LayersLibrary(this);
                }

        #endregion

        #region Private Methods
        // General Methods

                private List<List<ChangeRecord>> UndoBuffer
                {
                    get { return undoBuffer; }
                    set { undoBuffer = value; }
                }
        
                /// <summary>
                /// Raises DataChanged with the record and a flag telling listeners whether to fold
                /// it into the previous change; with no subscribers nothing happens.
                /// </summary>
                private void OnDataChanged(ChangeRecord record, Boolean mergeWithLastChange)
                {
                    if (DataChanged != null)
                    {
                        DatabaseChangedEventArgs args = new DatabaseChangedEventArgs();
                        args.Record = record;
                        args.MergeWithLast = mergeWithLastChange;
                        DataChanged(this, args);
                    }
                }

                /// <summary>
                /// Public so callers outside the class can signal a refresh of the layer list combo
                /// box; the event carries only EventArgs.Empty.
                /// </summary>
                public void OnSelectionChangedForLayerListComboBox()
                {
                    if (this.SelectionChangedForLayerListComboBox != null)
                    {
                        this.SelectionChangedForLayerListComboBox(this, EventArgs.Empty);
                    }
                }

                /// <summary>
                /// Appends a record to the undo buffer. Outside a multi-step action every record
                /// opens its own step; inside one, records join the step that EnableMutipleUndo
                /// opened.
                /// </summary>
                private void OnNewDataChangeAvailable(ChangeRecord record)
                {
                    // Once the open multi-step action has overflowed, further records are
                    // discarded before any validation, until DisableMutipleUndo resets the flag.
                    if (undobufferFull)
                    {
                        return;
                    }
                    // Selection changes and empty records are not undoable and must never reach
                    // the buffer; passing one is treated as a programming error.
                    if (record.Type == ChangeType.SelectionChanged || record.Type == ChangeType.None)
                    {
                        throw new ArgumentException("ERROR: SelectionChanged is in the wrong place.");
                    }

                    // A new step is opened for every record outside a multi-step action. One is
                    // also opened when the buffer is empty, so the index below always has a list
                    // to write to.
                    if (!IsMultipleStepEnabled || this.undoBuffer.Count == 0)
                    {
                        this.UndoBuffer.Add(new List<ChangeRecord>());
                    }

                    // Inserting at index 0 keeps the newest change first, so walking a step front
                    // to back visits its changes in reverse order of recording.
                    this.UndoBuffer[this.UndoBuffer.Count - 1].Insert(0, record);

                    // Example with the default cap of 1000: after 999 recorded changes, the next
                    // one makes numUndoSteps 1000 and triggers the overflow handling.
                    if (++numUndoSteps >= undoBufferLength)
                    {
                        if (isMultipleStepEnabled) // Still is buit is used to mean End of mutliple step 
                        {
                            // During a multi-step action the buffer is not trimmed, so the open
                            // step stays whole. Only when that step alone holds 1000 or more
                            // records is the buffer marked full; any trimming waits for
                            // DisableMutipleUndo.
                            if (UndoBuffer[UndoBuffer.Count - 1].Count >= undoBufferLength) // There list is longer than the max undo length
                            {
                                undobufferFull = true;
                                return;
                            }
                        }
                        else
                        {
                            // Outside a multi-step action the overflow is handled at once, on the
                            // record that reached the cap.
                            ClearUndoBuffer(undoBufferLength);
                        }
                    }
                }

                /// <summary>
                /// Raised by EnableMutipleUndo once the new step has been opened and the flag set.
                /// </summary>
                private void OnUndoableActionStarted()
                {
                    if (this.UndoableActionStarted != null)
                    {
                        this.UndoableActionStarted(this, new System.EventArgs());
                    }
                }

                /// <summary>
                /// Raised by DisableMutipleUndo after the step is closed and before any overflow
                /// handling.
                /// </summary>
                private void OnUndoableActionFinished()
                {
                    if (this.UndoableActionFinished != null)
                    {
                        this.UndoableActionFinished(this, new System.EventArgs());
                    }
                }

                /// <summary>
                /// Notifies UndoBufferCleared subscribers with empty arguments; nothing happens
                /// without subscribers.
                /// </summary>
                private void OnUndoBufferCleared()
                {
                    if (this.UndoBufferCleared != null)
                    {
                        this.UndoBufferCleared(this, new System.EventArgs());
                    }
                }
                #endregion

            #region Events and Event Definitions

                /// <summary>
                /// Carries each ChangeRecord plus a merge flag, as built in OnDataChanged.
                /// </summary>
                public event EventHandler<DatabaseChangedEventArgs> DataChanged;

                /// <summary>
                /// Paired with UndoableActionFinished to bracket a multi-step undo action.
                /// Listeners see one finish per start as long as EnableMutipleUndo and
                /// DisableMutipleUndo alternate; ResetUndo ends an action without raising the
                /// finish event.
                /// </summary>
                public event EventHandler UndoableActionStarted;

                public event EventHandler UndoableActionFinished;

                public event EventHandler UndoBufferCleared;

                public event EventHandler SelectionChangedForLayerListComboBox;

                #endregion

            #region Publicly Accessable Methods
            #region Property Getters

                /// <summary>
                /// Enumerates all the Groups in the database.
                /// </summary>
                public IEnumerable<Group> Groups
                {
                    get
                    {
                        // Returns the dictionary's live value collection, not a copy, so it must
                        // not be enumerated while groups are added or removed.
                        return this.groups.Values;
                    }
                }

                public IList<Entity> Selection
                {
                    get
                    {
                        // Builds a fresh list on each call: individually selected entities first,
                        // then each selected group's entities. An entity selected both on its own
                        // and through a group appears twice, and SelectedCount counts both.
                        List<Entity> list = new List<Entity>(currentEntitySelection.Values);

                        foreach (Group group in currentGroupSelection.Values)
                        {
                            list.AddRange(group.Entities);
                        }

                        return list;
                    }
                }

                public IList<String> SelectionLayers
                {
                    get
                    {
                        List<String> list = new List<string>();

                        // Each layer is listed once, in the order in which its first selected
                        // entity appears in Selection.
                        foreach (Entity entity in Selection)
                        {

                            if (list.Contains(entity.Layer))
                            {
                                continue;
                            }
                            list.Add(entity.Layer);
                        }

                        return list;
                    }
                }

                public IList<String> SelectionAllLayers
                {
                    get
                    {
                        IList<String> list = new List<string>();

                        // The ids come from GetEntitys, so holes, open contours and components of
                        // selected shapes count as selected here even though Selection does not
                        // list them.
                        IList<int> selectionIDs = GetEntityIDs(Selection);

                        // Results follow the enumeration order of LayerSet, not the order of the
                        // selection; a layer with no entry in EntitiesByLayer is skipped.
                        foreach (KeyValuePair<string, Layer> layer in LayerSet)
                        {
                            if (EntitiesByLayer.ContainsKey(layer.Key))
                            {

                                foreach (Entity entity in this.EntitiesByLayer[layer.Key])
                                {
                                    if (selectionIDs.Contains(entity.EntityID))
                                    {
                                        if (!list.Contains(layer.Key))
                                        {
                                            list.Add(layer.Key);
                                            // One matching entity is enough to include a layer, so
                                            // the scan of that layer stops at the first hit.
                                            break; // Break Entity loop and continue to next Layer
                                        }
                                    }
                                }
                            }
                        }

                        return list;
                    }
                }

                public IList<Entity> SelectedIndividualEntities
                {
                    // Returns a copy, so changes to the returned list do not alter the selection.
                    get { return new List<Entity>(currentEntitySelection.Values); }
                }

                public IList<Group> SelectedGroups
                    {
                        // Also a copy; groups are not expanded into entities here, unlike in
                        // Selection.
                        get { return new List<Group>(currentGroupSelection.Values); }
                }

                /// <summary>
                /// Gets the number of ShatteredEntitys contained in the dataset
                /// </summary>
                public int Count
                    {
                        // Counts top-level entities only; child entities are not included.
                        get { return this.entities.Count; }
                }

                /// <summary>
                /// Gets the number of ShatteredEntitys currently selected in the dataset
                /// </summary>
                public int SelectedCount
                    {
                        // Builds the merged Selection list on every call just to count it.
                        get { return this.Selection.Count; }
                }

                /// <summary>
                /// Gets the minimum and maximum extents of all entities.
                /// </summary>
                public Bounds Bounds
                {
                    get
                    {
                        // Starts from Bounds.NoBounds and widens it with each top-level entity's
                        // bounds via Combine. The null branch takes the first entity's bounds
                        // unchanged when the running value is null. With no entities the result is
                        // Bounds.NoBounds.
                        Bounds b = Bounds.NoBounds;

                        foreach (Entity entity in this.Entities)
                        {
                            if (b == null)
                            {
                                b = entity.Bounds;
                            }
                            else
                            {
                                b = b.Combine(entity.Bounds);
                            }
                        }
                        return b;
                    }
                }

                /// <summary>
                /// Gets the minimum and maximum extents of all entities on the specified sheet.
                /// </summary>
                /// <param name="sheetNo">The sheet number on which to calc bounds.</param>
                /// <returns></returns>
                public Bounds GetBounds(int sheetNo)
                {
                    // Works like Bounds but merges with the + operator, and only over top-level
                    // entities whose first sheet number equals sheetNo.
                    Bounds b = Bounds.NoBounds;

                    foreach (Entity entity in this.EntitiesOnSheetNumber(sheetNo))
                    {
                        b = b + entity.Bounds;
                    }

                    return b;
                }


                /// <summary>
                /// Provides an indexer for retieving an Entity by its InternalKey;
                /// </summary>
                public Entity this[int entityID]
                    {
                        // Looks in top-level entities first, so an id present in both maps returns
                        // the top-level entity; returns null when the id is in neither.
                        get
                        {
                            if (entities.ContainsKey(entityID))
                            {
                                return this.entities[entityID];
                            }
                            if (childEntities.ContainsKey(entityID))
                            {
                                return this.childEntities[entityID];
                            }

                            return null;
                        }
                }

                /// <summary>
                /// Gets whether [multiple undos] is enabled.
                /// </summary>
                /// <value><c>true</c> if [multiple undos]; otherwise, <c>false</c>.</value>
                public Boolean IsMultipleStepEnabled
                    {
                        get { return isMultipleStepEnabled; }
                    }

                /// <summary>
                /// Private so the flag changes only through EnableMutipleUndo, DisableMutipleUndo
                /// and ResetUndo.
                /// </summary>
                private void SetMultipleStepEnabled(Boolean value)
                    {
                        isMultipleStepEnabled = value;
                    }

                /// <summary>
                /// Gets the number of separate Undo steps in the UndoBuffer.
                /// </summary>
                /// <value>The number of undo steps.</value>
                /// <exception cref="InvalidOperationException">If called when <c>[IsMultipleUndo == true]</c>.</exception>
                public int NumUndoableSteps
                    {
                        get
                        {
                            // While a multi-step action is open the last step is still being
                            // filled, so the count would include an unfinished step; the getter
                            // throws instead.
                            if (this.IsMultipleStepEnabled == true)
                            {
                                throw new InvalidOperationException();
                            }
                            return undoBuffer.Count;
                        }
                    }
                #endregion
            #region Undo Methods
                /// <summary>
                /// Opens one undo step that collects every record until DisableMutipleUndo. Nesting
                /// is not supported: calling it again before disabling throws a plain Exception.
                /// </summary>
                public void EnableMutipleUndo()
                    {
                        if (this.IsMultipleStepEnabled == true)
                        {
                            throw new Exception("All prevous changes have not yet been written to undo buffer. Possible missing a DisableMutipleUndo() call.");
                        }
                        // The empty step is added before the flag is set, so
                        // OnNewDataChangeAvailable writes into it rather than opening another.
                        this.UndoBuffer.Add(new List<ChangeRecord>());
                        SetMultipleStepEnabled(true);
                        OnUndoableActionStarted();
                    }

                /// <summary>
                /// Disables the multiple undo setting. Marks the end of what will be one undo step.
                /// </summary>
                /// <exception cref="InvalidOperationException">If called when <c>[IsMultipleUndo == false]</c></exception>
                public void DisableMutipleUndo()
                    {
                        // Throws a plain Exception when no action is open, so calls must pair
                        // one-to-one with EnableMutipleUndo.
                        if (this.IsMultipleStepEnabled == false)
                        {
                            throw new Exception("Multiple step undo is not enabled, therefore cannot disable.");
                        }
                        // An action that recorded nothing leaves an empty step; removing it keeps
                        // NumUndoableSteps from counting a step that would undo nothing.
                        if (this.UndoBuffer[this.UndoBuffer.Count - 1].Count == 0)
                        {
                            this.UndoBuffer.RemoveAt(this.UndoBuffer.Count - 1);
                        }
                        SetMultipleStepEnabled(false);
                        OnUndoableActionFinished();

                        // Overflow handling that was deferred during the action happens here. If
                        // the open step alone overflowed, the flag is reset and ClearUndoBuffer()
                        // is called. Otherwise, a record count at or above the cap leads to
                        // ClearUndoBuffer(undoBufferLength).
                        if (undobufferFull)
                        {
                            undobufferFull = false;
                            ClearUndoBuffer();
                        }
                        else if (numUndoSteps >= undoBufferLength)
                        {
                            ClearUndoBuffer(undoBufferLength);
                        }
                    }

                /// <summary>
                /// Checks if [multiple undo] is enabled, and throws an InvalidOperationException if not.
                /// </summary>
                /// <exception cref="InvalidOperationException">If called when <c>[IsMultipleUndo == false]</c></exception>
                public void CheckMultipleStepEnabled()
                    {
                        // Guard for operations that must run inside a multi-step action, so that
                        // their records land in one step.
                        if (IsMultipleStepEnabled == false)
                        {
                            throw new InvalidOperationException("You must be using Multiple Step Undo to make ShatteredEntity changes. You can call EnableMutipleUndo() to start it.");
                        }
                    }

                /// <summary>
                /// Ends any open action without raising UndoableActionFinished and without removing
                /// an empty last step, then calls ClearUndoBuffer().
                /// </summary>
                public void ResetUndo()
                    {
                        SetMultipleStepEnabled(false);
                        ClearUndoBuffer();
                    }

                #endregion
            #region Other Public Methods
            #region Cutorder Methods

                /// <summary>
                /// Gets the cutOrder Record that currently constitues cutting ShatteredEntities.
                /// The KeyValue pair is the ShatteredEntity, that contains the toolpath was was computed.
                /// The Value is the index to the toolpath that the operator used to compute the toolpath.
                /// </summary>
                public IEnumerable<KeyValuePair<Entity, int>> CutOrder
                {
                    get
                    {
                        // Returns the stored list itself, so it reflects later changes; modifying
                        // the cut order while a caller is enumerating it makes that enumeration
                        // throw.
                        return this.cutOrder;
                    }
                }


                /// <summary>
                /// Gets the cutOrder Record that currently constitues cutting ShatteredEntities on the specified sheetNumber.
                /// </summary>
                public IEnumerable<KeyValuePair<Entity, int>> CutOrderOnSheetNumber(int sheetNumber)
                {
                    // Keeps only records whose entity is visible and whose first sheet number
                    // equals sheetNumber, in cut order; hidden entities drop out even when they
                    // are on the right sheet.
                    return DelegateFunctions.Filter<KeyValuePair<Entity, int>>(this.CutOrder, delegate(KeyValuePair<Entity, int> kv) { return kv.Key.IsVisible && kv.Key.Sheets[0] == sheetNumber; });
                }

                /// <summary>
                /// Gets the cutOrder Records that are on the specified sheetNumber.
                /// </summary>
                public IList<KeyValuePair<Entity, int>> CutOrderOfSheet(int sheetNumber)
                {
                    // Copies the filtered records into a new list so callers get an indexable
                    // snapshot.
                    List<KeyValuePair<Entity, int>> cutOrderBySheet = new List<KeyValuePair<Entity, int>>();

                    foreach (KeyValuePair<Entity, int> record in this.CutOrderOnSheetNumber(sheetNumber))
                    {
                        cutOrderBySheet.Add(record);
                    }

                    return cutOrderBySheet;
                }

                /// <summary>
                /// The result follows cut order, not selection order. Because ids are expanded by
                /// GetEntityIDs, selecting a closed shape also picks up the records of its holes
                /// and open contours: shape 5 with hole 6 matches records for both 5 and 6.
                /// </summary>
                public IList<KeyValuePair<Entity, int>> CutOrderOfSelection(IList<Entity> selection)
                {
                    List<KeyValuePair<Entity, int>> orderedSelection = new List<KeyValuePair<Entity, int>>();

                    IList<int> ids = this.GetEntityIDs(selection);

                    foreach (KeyValuePair<Entity, int> kv in this.CutOrder)
                    {
                        if (ids.Contains(kv.Key.EntityID))
                        {
                            orderedSelection.Add(kv);
                        }
                    }

                    return orderedSelection;
                }

                /// <summary>
                /// Filters the given cut order, not the stored one, to records on any of the listed
                /// layers, keeping input order. Records whose entity has a null or empty layer name
                /// are always left out, even if layers contains an empty string.
                /// </summary>
                public IList<KeyValuePair<Entity, int>> CutOrderOfLayers(IList<KeyValuePair<Entity, int>> cutOrder, IList<String> layers)
                {
                    List<KeyValuePair<Entity, int>> orderedLayer = new List<KeyValuePair<Entity, int>>();

                    foreach (KeyValuePair<Entity, int> ShatteredEntity in cutOrder)
                    {
                        if (ShatteredEntity.Key.Layer == null)
                        {
                            continue;
                        }
                        if (ShatteredEntity.Key.Layer.Length > 0 && layers.Contains(ShatteredEntity.Key.Layer))
                        {
                            orderedLayer.Add(ShatteredEntity);
                        }
                    }

                    return orderedLayer;
                }

                /// <summary>
                /// Gets the index of the specified ShatteredEntity and toolpath in the CutOrder
                /// </summary>
                /// <param name="entity">The ShatteredEntity to locate.</param>
                /// <param name="toolpathIndex">Index of the toolpath.</param>
                /// <returns>The index of the record in CutOrder that contains the (ShatteredEntity, toolpath) combination, or -1 if it was not found.</returns>
                public int GetCutorderIndexOf(Entity entity, int toolpathIndex)
                {
                    int i = 0;
                    foreach (KeyValuePair<Entity, int> record in this.CutOrder)
                    {
                        if (record.Key.EntityID == entity.EntityID && record.Value == toolpathIndex)
                        {
                            return i;
                        }
                        i++;
                    }
                    return -1;
                }

                /// <summary>
                /// Gets the index of the specified indexRecord in the CutOrder
                /// </summary>
                /// <param name="indexRecord">The ShatteredEntity and toolpath index indexRecord.</param>
                /// <returns>The index of the record in CutOrder that contains the (ShatteredEntity, toolpath) combination, or -1 if it was not found.</returns>
                public int GetCutorderIndexOf(KeyValuePair<Entity, int> indexRecord)
                {
                    // Convenience overload that unpacks the pair and delegates to the (entity,
                    // toolpath index) version.
                    return GetCutorderIndexOf(indexRecord.Key, indexRecord.Value);
                }
            #endregion

                /// <summary>
                /// Converts a list of ShatteredEntity objects to their associated ShatteredEntity Ids in the database by comparing the entity by internal reference.
                /// </summary>
                /// <param name="selection">The selection.</param>
                /// <returns></returns>
                public List<int> GetEntityIDs(IList<Entity> selection)
                {
                    // Returns the ids of the selection plus every nested part that GetEntitys
                    // expands it into, each id once.
                    return GetEntitys(selection.ToArray()).Keys.ToList();
                }

                /// <summary>
                /// Gets a dictionary ShatteredEntity with the ShatteredEntity id as a key and all the ShatteredEntitys in it, down to their most basic ShatteredEntitys (expanding ShatteredEntitys all the way down).
                /// </summary>
                /// <param name="selection">The array ShatteredEntity with which to populate the dictionary.</param>
                /// <returns></returns>
                public Dictionary<int, Entity> GetEntitys(params Entity[] selection)
                {
                    Dictionary<int, Entity> selectedEntitys = new Dictionary<int, Entity>();

                    foreach (Entity entity in selection)
                    {
                        // ClosedShape is tested first, so an entity that is both a ClosedShape and
                        // an IComplexShape is expanded only as a closed shape; the holes' own
                        // holes are not followed.
                        if (entity is ClosedShape)
                        {
                            ClosedShape shape = (ClosedShape)entity;

                            if (!selectedEntitys.ContainsKey(shape.EntityID))
                            {
                                selectedEntitys.Add(shape.EntityID, shape);
                            }

                            foreach (ClosedShape hole in shape.Holes)
                            {
                                if (selectedEntitys.ContainsKey(hole.EntityID))
                                {
                                    continue;
                                }
                                selectedEntitys.Add(hole.EntityID, hole);
                            }

                            foreach (OpenContour contour in shape.OpenContours)
                            {
                                if (selectedEntitys.ContainsKey(contour.EntityID))
                                {
                                    continue;
                                }
                                selectedEntitys.Add(contour.EntityID, contour);
                            }

                            continue;
                        }

                        if (entity is OpenContour)
                        {
                            OpenContour contour = (OpenContour)entity;

                            if (selectedEntitys.ContainsKey(contour.EntityID))
                            {
                                continue;
                            }

                            selectedEntitys.Add(contour.EntityID, contour);
                            continue;
                        }

                        if (entity is IComplexShape)
                        {
                            if (!selectedEntitys.ContainsKey(entity.EntityID))
                            {
                                selectedEntitys.Add(entity.EntityID, entity);
                            }

                            // Nested complex shapes are queued here and expanded after the direct
                            // components, which keeps the walk iterative rather than recursive.
                            List<IComplexShape> complexShapeBuffer = new List<IComplexShape>();
                            foreach (Entity subEntity in ((IComplexShape)entity).ComponentShapes)
                            {
                                // In this first pass, a ClosedShape child is added only together
                                // with its holes and contours. Other non-complex kinds are added
                                // directly, and nested complex shapes when the buffer is drained.
                                if (subEntity is ClosedShape)
                                {
                                    if (!selectedEntitys.ContainsKey(subEntity.EntityID))
                                    {
                                        selectedEntitys.Add(subEntity.EntityID, subEntity);
                                    }

                                    ClosedShape subShape = (ClosedShape)subEntity;

                                    foreach (ClosedShape hole in subShape.Holes)
                                    {
                                        if (!selectedEntitys.ContainsKey(hole.EntityID))
                                        {
                                            selectedEntitys.Add(hole.EntityID, hole);
                                        }
                                    }

                                    foreach (OpenContour contour in subShape.OpenContours)
                                    {
                                        if (!selectedEntitys.ContainsKey(contour.EntityID))
                                        {
                                            selectedEntitys.Add(contour.EntityID, contour);
                                        }
                                    }

                                    continue;
                                }

                                if (subEntity is IComplexShape)
                                {
                                    // Queued rather than added; the shape itself is stored when it
                                    // is taken from the queue.
                                    complexShapeBuffer.Add((IComplexShape)subEntity);
                                }
                                else if (!selectedEntitys.ContainsKey(subEntity.EntityID))
                                {
                                    selectedEntitys.Add(subEntity.EntityID, subEntity);
                                }
                            }

                            // Drains the queue breadth-first. Example: a complex C whose
                            // components are a closed S with hole H and a complex D containing
                            // open contour O yields C, S and H in the first pass, then D and O
                            // here.
                            while (complexShapeBuffer.Count > 0)
                            {
                                IComplexShape shape = complexShapeBuffer[0];
                                complexShapeBuffer.RemoveAt(0);

                                if (!selectedEntitys.ContainsKey(((Entity)shape).EntityID))
                                {
                                    selectedEntitys.Add(((Entity)shape).EntityID, (Entity)shape);
                                }

                                foreach (Entity subEntity in shape.ComponentShapes)
                                {
                                    // Unlike the first pass, every component is stored before its
                                    // type is checked, so complex components are stored here as
                                    // well as queued.
                                    if (!selectedEntitys.ContainsKey(subEntity.EntityID))
                                    {
                                        selectedEntitys.Add(subEntity.EntityID, subEntity);
                                    }

                                    if (subEntity is ClosedShape)
                                    {
                                        ClosedShape subShape = (ClosedShape)subEntity;

                                        foreach (ClosedShape hole in subShape.Holes)
                                        {
                                            if (!selectedEntitys.ContainsKey(hole.EntityID))
                                            {
                                                selectedEntitys.Add(hole.EntityID, hole);
                                            }
                                        }

                                        foreach (OpenContour contour in subShape.OpenContours)
                                        {
                                            if (!selectedEntitys.ContainsKey(contour.EntityID))
                                            {
                                                selectedEntitys.Add(contour.EntityID, contour);
                                            }
                                        }

                                        continue;
                                    }

                                    if (subEntity is IComplexShape)
                                    {
                                        complexShapeBuffer.Add((IComplexShape)subEntity);
                                    }
                                }
                            }
                        }
                    }

                    return selectedEntitys;
                }
            #endregion
                #region Layer Convenience Methods

                // By ShatteredEntity stuff
                public IEnumerable<Entity> Entities
                {
                    // Live view of top-level entities, not a copy.
                    get
                    {
                        return this.entities.Values;
                    }
                }

                public IEnumerable<Entity> ChildEntities
                {
                    get
                    {
                        // Live view of child entities, which the indexer, Count and Bounds treat
                        // separately from top-level ones.
                        return this.childEntities.Values;
                    }
                }

                /// <summary>
                /// Filters the ShatteredEntitys with the given predicate.
                /// </summary>
                /// <param name="entityList">The list of ShatteredEntitys to filter.</param>
                public IEnumerable<Entity> EntitiesVisible(IEnumerable<Entity> entityList)
                {
                    // Keeps only entities whose IsVisible is true, in input order.
                    return DelegateFunctions.Filter<Entity>(entityList, delegate(Entity e) { return e.IsVisible == true; });
                }

                /// <summary>
                /// Filters the ShatteredEntitys with the given predicate.
                /// </summary>
                /// <param name="entityList">The list of ShatteredEntitys to filter.</param>
                public IEnumerable<Entity> EntitiesOnLayer(IEnumerable<Entity> entityList, String layer)
                {
                    // Compares layer names with ordinary string equality, so matching is exact and
                    // case-sensitive, and a null layer matches only a null name.
                    return DelegateFunctions.Filter<Entity>(entityList, delegate(Entity e) { return e.Layer == layer; });
                }

                /// <summary>
                /// Enumerates all the Groups in the dtabase on the specified sheet.
                /// </summary>
                /// <param name="sheetNumber">The number of the sheet.</param>
                public IEnumerable<Entity> EntitiesOnSheetNumber(int sheetNumber)
                {
                    // Copies the top-level entities first so the filter works on a snapshot. Only
                    // the first entry of Sheets is compared, so an entity on several sheets is
                    // found only by its first sheet.
                    List<Entity> entities = new List<Entity>(this.entities.Values);
                    return DelegateFunctions.Filter<Entity>(entities, delegate(Entity e) { return e.Sheets[0] == sheetNumber; });
                }

                /// <summary>
                /// Enumerates all the Groups in the dtabase on the specified sheet.
                /// </summary>
                /// <param name="sheetNumber">The number of the sheet.</param>
                public IEnumerable<Entity> ChildEntitiesOnSheetNumber(int sheetNumber)
                {
                    // Every child entity is cast to SimpleShape to read its sheets, so a child of
                    // any other kind throws InvalidCastException once the filter reaches it.
                    List<Entity> entities = new List<Entity>(this.childEntities.Values);
                    return DelegateFunctions.Filter<Entity>(entities, delegate(Entity e) { return ((SimpleShape)e).Sheets[0] == sheetNumber; });
                }

                #endregion

            // Add ShatteredEntitys from List
                /// <summary>
                /// Adds the specified list to the dataset.
                /// </summary>
                /// <param name="list">List of DSegment2D, string pairs representing the geometry to be added to the dataset, and the associated layer...</param>
                /// <param name="tolerance">Thickness tollerance of lines.</param>
                public IList<Entity> Add(IList<KeyValuePair<DSegment2D, String>> list, double tolerance)
                {
                    // Collects only the entities created by this call, each of which is also added
                    // to the database.
                    List<Entity> newChildren = new List<Entity>();

                    // When the global import cleanup switch is on, the input list is passed
                    // through StompDuplicateLines before grouping.
                    if (Globals.CleanUpOnImport)
                    {
                        this.StompDuplicateLines(list);
                    }

                    OrderedDictionary<String, List<DSegment2D>> segregatedSegmentsByLayer
                        = new OrderedDictionary<String, List<DSegment2D>>();

                    // Sort list of segments into layer segregated lists
                    foreach (KeyValuePair<DSegment2D, String> g in list)
                    {
                        // Segments are grouped by layer name, keeping their input order inside
                        // each group; that order decides which segments can chain below.
                        if (!segregatedSegmentsByLayer.ContainsKey(g.Value))
                        {
                            segregatedSegmentsByLayer.Add(g.Value, new List<DSegment2D>());
                        }
                        segregatedSegmentsByLayer[g.Value].Add(g.Key);
                    }

                    // Create one ShatteredEntity per layer from each layer-segregated list
                    foreach (KeyValuePair<String, List<DSegment2D>> segs in segregatedSegmentsByLayer)
                    {
                        // Each group is consumed from the front until empty; these lists were
                        // built here, so the grouping itself does not empty the caller's list.
                        while (segs.Value.Count > 0)
                        {
                            List<DSegment2D> contiguousSegments = new List<DSegment2D>();
                            contiguousSegments.Add(segs.Value[0]);
                            segs.Value.RemoveAt(0);
                            DPoint2D lastPoint = contiguousSegments[0].P2;
                            // A chain grows only while the next segment in list order starts
                            // within tolerance of the previous end; segments are neither searched
                            // for nor reversed. With tolerance 0.01, A (0,0)-(1,0), B (1,0)-(1,1),
                            // C (5,5)-(6,6), D (1,1)-(0,0) give chains [A,B], [C] and [D],
                            // although D would join B.
                            while (segs.Value.Count > 0 &&
                                lastPoint.IsWithinDistance(segs.Value[0].P1, tolerance))
                            {
                                contiguousSegments.Add(segs.Value[0]);
                                lastPoint = segs.Value[0].P2;
                                segs.Value.RemoveAt(0);
                            }
                            // A chain that the conversion cannot turn into an entity comes back as
                            // null and is dropped without being added.
                            Entity newChild = Entity.ConvertContigSegmentsToShapeIfPossible(contiguousSegments, tolerance);

                            if (newChild != null)
                            {
                                // The layer is set before Add(Entity), so the entity already
                                // carries its layer when it is stored.
                                newChild.Layer = segs.Key;
                                this.Add(newChild);
                                newChildren.Add(newChild);
                            }
                        }
                    }
                    return newChildren;
                }
        // End of Doc Methods
        #endregion
    }
}
