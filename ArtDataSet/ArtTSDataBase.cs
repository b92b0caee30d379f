/*
 * Holds a drawing's entities, groups, layers, selection and cut order, and keeps an undo buffer of
 * change records. Top-level entities live in one ID-keyed map and nested ones in a second, and the
 * indexer searches both in that order. Each undoable step is a list of change records:
 * Utility_RecordChange adds to the newest step, and EnableMutipleUndo and DisableMutipleUndo
 * bracket a batch so that many records form one step. Selection queries merge individually
 * selected entities with the members of selected groups. GetEntitys expands shapes into their
 * holes, open contours and components, so ID filters such as SelectionAllLayers and
 * CutOrderOfSelection also match nested parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaRen;
using ArtTouch;
using CydeDor;
using DelegateFunctions = CaldaRen.DelegateTypes.DelegateFunctions;
using SettingsData;

namespace ArtDataSet
{
    public partial class ArtTSDataBase : IEnumerable<Entity>, IDisposable
    {
        #region declarations
        #region Undo Variables
        /// <summary>
        /// Threshold compared with consecutiveChanges in Utility_RecordChange and
        /// DisableMutipleUndo; reaching it either clears the buffer through ClearUndoBuffer or,
        /// inside a batch, defers that work.
        /// </summary>
        private int undoBufferSize = 1000;
        /// <summary>
        /// One inner list per undoable step, oldest step first; inside a step the newest record
        /// sits at index 0.
        /// </summary>
        private List<List<ChangeRecord>> undoBuffer = new List<List<ChangeRecord>>();
        /// <summary>
        /// True between EnableMutipleUndo and DisableMutipleUndo, while every recorded change is
        /// appended to the same last step instead of opening a new one.
        /// </summary>
        private bool isMultipleStepEnabled;
        private List<string> undoBufferPartiallyCleared;
        /// <summary>
        /// Set when a batch grows to undoBufferSize records; while it is true Utility_RecordChange
        /// stores nothing, and DisableMutipleUndo resets it and clears the buffer.
        /// </summary>
        private bool undoBufferPartiallyClearToBeDone;
        /// <summary>
        /// Running count of recorded changes, incremented once per Utility_RecordChange call that
        /// gets past the early return.
        /// </summary>
        private int consecutiveChanges;
        #endregion

        private Dictionary<int, Group> groups = new Dictionary<int, Group>();
        /// <summary>
        /// Top-level entities by ID; Count, Entities and IsTopLevelShape read only this map, not
        /// childEntities.
        /// </summary>
        private SafeDictionary<int, Entity> entities = new SafeDictionary<int, Entity>();
        /// <summary>
        /// Nested entities by ID, searched by the indexer only after the top-level map misses.
        /// </summary>
        private Dictionary<int, Entity> childEntities = new Dictionary<int, Entity>();
        /// <summary>
        /// Ordered pairs of an entity and an integer that GetCutorderIndexOf matches against a
        /// toolpath index; list position is the cut position.
        /// </summary>
        private List<KeyValuePair<Entity, int>> cutOrder = new List<KeyValuePair<Entity, int>>();
        /// <summary>
        /// The two selection maps together make up Selection: entities picked one by one plus every
        /// member of each selected group.
        /// </summary>
        private Dictionary<int, Entity> selectedIndividualEntities = new Dictionary<int, Entity>();
        private Dictionary<int, Group> selectedGroups = new Dictionary<int, Group>();

        private SafeLayersLibrary _safeLayers;
        private MaterialTemplates materialTemplates;
        private string selectedTemplateName;
        private List<Layer> nextLayersOrder;
        #endregion

        #region Events
        public event EventHandler<DatabaseChangedEventArgs> DataChanged;

        /// <summary>
        /// The second argument is passed straight to SetIsUndo on the event arguments, so handlers
        /// see it as the undo flag for this record.
        /// </summary>
        private void Raise_OnDataChanged(ChangeRecord changeRecord, bool apply)
        {
            // Only builds the event arguments when at least one handler is attached.
            if (DataChanged != null)
            {
                DatabaseChangedEventArgs e = new DatabaseChangedEventArgs();
                e.SetChangeRecord(changeRecord);
                e.SetIsUndo(apply);
                DataChanged.Invoke(this, e);
            }
        }

        public event EventHandler UndoableActionStarted;

        public event EventHandler UndoableActionFinished;

        public event EventHandler UndoBufferFullyCleared;

        public event EventHandler UndoBufferPartiallyCleared;

        public event EventHandler SelectionChangedForLayerListComboBox;

        //Called when the selection changes
        public void OnSelectionChangedForLayerListComboBox()
        {
            if (SelectionChangedForLayerListComboBox != null)
            {
                SelectionChangedForLayerListComboBox.Invoke(this, System.EventArgs.Empty);
            }
        }
        #region Raise Event notifiers


        //Utility functions that record the required collection modification in the change log as well as adding the modification to the appropriate undo or redo buffer
        //Call this after an operation is performed so that the operation can be undone by performing the operation in the undo buffer.
        private void Utility_RecordChange(ChangeRecord cr)
        {
            #region Error Checking
            // Once a batch has filled the buffer, further records are dropped here until
            // DisableMutipleUndo handles the deferred clear.
            if (this.undoBufferPartiallyClearToBeDone)
                return;
            // Selection changes and empty records are not undoable, so they are rejected rather
            // than stored.
            if (cr.Type == ChangeType.SelectionChanged || cr.Type == ChangeType.None)
                throw new ArgumentException("Attempted to access utility collection-editing function with invalid parameter eventType.");
            #endregion

            #region Add the collection modification to the undo buffer
            // Outside a batch every record starts its own step; inside a batch a new step is only
            // made if the buffer is empty, otherwise the step opened by EnableMutipleUndo is
            // reused.
            if (!this.IsMultipleStepEnabled || this.undoBuffer.Count == 0)
                this.UndoBuffer.Add(new List<ChangeRecord>());

            List<ChangeRecord> thisUndoableStep = this.UndoBuffer[this.UndoBuffer.Count - 1]; //get reference to the current undoable step

            // Inserting at the front keeps the step newest-first, so walking the step from index 0
            // visits changes in the reverse of the order they were made.
            thisUndoableStep.Insert(0, cr); //undoable operation in progress, record data in the undo buffer

            int numberOfActions = ++this.consecutiveChanges;

            // Example with size 1000: the 1000th counted record outside a batch calls
            // ClearUndoBuffer(1000, true); inside a batch, once the last step holds 1000 records
            // the flag is set and record 1001 onward returns at the top of this method.
            if (numberOfActions >= this.undoBufferSize) //if the buffer is full
            {
                if (this.isMultipleStepEnabled)
                {
                    if (this.undoBuffer[this.undoBuffer.Count - 1].Count >= this.undoBufferSize)
                    {
                        this.undoBufferPartiallyClearToBeDone = true;
                    }
                }
                else
                {
                    this.ClearUndoBuffer(this.undoBufferSize, true);
                }
            }
            #endregion
        }

        /// <summary>
        /// Raised by EnableMutipleUndo when a batch opens.
        /// </summary>
        private void Raise_UndoableActionStarted()
        {
            if (UndoableActionStarted != null)
                UndoableActionStarted.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Raised by DisableMutipleUndo once the batch flag is cleared and before any buffer
        /// clearing it triggers.
        /// </summary>
        private void Raise_UndoableActionFinished()
        {
            if (UndoableActionFinished != null)
                UndoableActionFinished.Invoke(this, new EventArgs());
        }

        private void Raise_UndoBufferCleared()
        {
            if (UndoBufferFullyCleared != null)
                UndoBufferFullyCleared.Invoke(this, new EventArgs());
        }

        private void Raise_UndoBufferPartiallyCleared()
        {
            if (UndoBufferPartiallyCleared != null)
                UndoBufferPartiallyCleared.Invoke(this, new EventArgs());
        }

        #endregion
        #endregion

        SafeDictionary<string, Layer> _layerSet = new SafeDictionary<string, Layer>();

        SafeDictionary<string, SafeDictionary<int, Entity>> _entitiesByLayer = new SafeDictionary<string, SafeDictionary<int, Entity>>();

        public ArtTSDataBase()
        {
            // The safe layers library is built with a reference back to this database.
            _safeLayers = new SafeLayersLibrary(this);
        }

        private List<List<ChangeRecord>> UndoBuffer
        {
            get { return undoBuffer; }
            set { undoBuffer = value; }
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) releases the layer-related objects, so the finalizer call is
            // suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each field is nulled after disposal, so a second call finds nulls and does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_safeLayers != null)
                {
                    this._safeLayers.Dispose();
                    this._safeLayers = null;
                }
                if (_layerSet != null)
                {
                    this._layerSet.Dispose();
                    this._layerSet = null;
                }
                if (_entitiesByLayer != null)
                {
                    this._entitiesByLayer.Dispose();
                    this._entitiesByLayer = null;
                }
            }
        }

        #endregion

        #region Entity Store Accessors

        public IEnumerable<Group> Groups
        {
            get { return groups.Values; }
        }

        /// <summary>
        /// Builds a new list on every read; nothing removes duplicates, so an entity both picked
        /// individually and in a selected group appears twice.
        /// </summary>
        public IList<Entity> Selection
        {
            get
            {
                List<Entity> selectedEntities = new List<Entity>(selectedIndividualEntities.Values);

                foreach (Group g in selectedGroups.Values)
                {
                    selectedEntities.AddRange(g.Entities);
                }
                return selectedEntities;
            }
        }

        /// <summary>
        /// Distinct layer names of the selection in first-seen order; the Contains check makes this
        /// quadratic in the number of layers found.
        /// </summary>
        public IList<string> SelectionLayers
        {
            get
            {
                List<string> retval = new List<string>();
                foreach (Entity ntty in Selection)
                {
                    if (retval.Contains(ntty.Layer))
                        continue;
                    retval.Add(ntty.Layer);
                }
                return retval;
            }
        }

        /// <summary>
        /// Walks every layer and reports it when any entity stored under it has an ID in the
        /// expanded selection, so a layer holding only a hole or contour of a selected shape is
        /// reported too.
        /// </summary>
        public IList<string> SelectionAllLayers
        {
            get
            {
                List<string> retval = new List<string>();
                List<int> selentities = GetEntityIDs(Selection);//It is the IDs of the parent shapes.
                foreach (string s in LayerSet.Keys)
                {
                    // Layers with no entry in the per-layer map are skipped to avoid a missing-key
                    // lookup.
                    if (!EntitiesByLayer.ContainsKey(s)) continue;
                    foreach (Entity ent in EntitiesByLayer[s].Values)
                    {
                         if (selentities.Contains(ent.EntityID))
                         {
                             if (!retval.Contains(s))
                             {
                                 retval.Add(s);
                                 // One match is enough for a layer, so the inner loop stops and
                                 // the next layer is tested.
                                 break;
                             }
                         }
                    }
                }
                return retval;
            }
        }

        public IList<Entity> SelectedIndividualEntities
        {
            // Returns a copy, so callers can change the list without touching the selection maps.
            get { return new List<Entity>(selectedIndividualEntities.Values); }
        }

        public IList<Group> SelectedGroups
        {
            get { return new List<Group>(selectedGroups.Values); }
        }

        /// <summary>
        /// Counts top-level entities only; child entities are not included.
        /// </summary>
        public int Count
        {
            get { return entities.Count; }
        }

        public int SelectedCount
        {
            // Rebuilds the Selection list to count it, so duplicates from group overlap are
            // counted too.
            get { return Selection.Count; }
        }

        /// <summary>
        /// Folds the bounds of every top-level entity together, starting from Bounds.NoBounds and
        /// using Combine for each entity.
        /// </summary>
        public Bounds Bounds
        {
            get
            {
                Bounds global = Bounds.NoBounds;
                foreach (Entity ntty in this.Entities)
                {
                    if (global == null)
                    {
                        global = ntty.Bounds;
                    }
                    else
                    {
                        global = global.Combine(ntty.Bounds);
                    }
                }
                return global;
            }
        }

        /// <summary>
        /// Same fold restricted to one sheet, using the Bounds addition operator instead of
        /// Combine.
        /// </summary>
        public Bounds GetBounds(int sheetNo)
        {
            Bounds global = Bounds.NoBounds;
            foreach (Entity ntty in this.EntitiesOnSheetNumber(sheetNo))
            {
                global += ntty.Bounds;
            }
            return global;
        }

        /// <summary>
        /// Looks in the top-level map first, then in the child map, and returns null when the ID is
        /// in neither.
        /// </summary>
        public Entity this[int entityID]
        {
            get
            {
                if (entities.ContainsKey(entityID))
                {
                    return entities[entityID];
                }
                else
                {
                    if (childEntities.ContainsKey(entityID))
                    {
                        return childEntities[entityID];
                    }
                    return null;
                }
            }
        }

        #endregion

        #region Closed Shape Helpers

        /// <summary>
        /// A null entity yields false; an entity whose ID is in the top-level map yields true.
        /// </summary>
        public bool IsTopLevelShape(Entity entity)
        {
            if (entity == null)
                return false;
            if (entities.ContainsKey(entity.EntityID))
                return true;
            return ((entity.OutsideShape != null) && false);
        }

        #endregion

        #region Multiple Undo

        public bool IsMultipleStepEnabled
        {
            get { return this.isMultipleStepEnabled; }
            private set { this.isMultipleStepEnabled = value; }
        }

        /// <summary>
        /// Throws while a batch is open; otherwise the result is the number of steps currently held
        /// in the buffer.
        /// </summary>
        public int NumUndoableSteps
        {
            get
            {
                if (this.IsMultipleStepEnabled)
                {
                    throw new InvalidOperationException();
                }
                else
                {
                    int result = this.undoBuffer.Count;
                    if (this.undoBuffer.Count > 0)
                    {
                        if (this.isMultipleStepEnabled && this.undoBuffer[this.undoBuffer.Count - 1].Count == 0)
                        {
                            result--;
                        }
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Opens a batch by pushing an empty step that later records fill; calling it twice without
        /// disabling throws.
        /// </summary>
        public void EnableMutipleUndo()
        {
            if (this.IsMultipleStepEnabled)
                throw new Exception("Multiple undo already enabled.");
            else
            {
                this.UndoBuffer.Add(new List<ChangeRecord>());
                this.IsMultipleStepEnabled = true;
                Raise_UndoableActionStarted();
            }

        }

        /// <summary>
        /// Throws if no batch is open, so every disable must pair with an earlier enable.
        /// </summary>
        public void DisableMutipleUndo()
        {
            if (!this.IsMultipleStepEnabled)
                throw new Exception("Multiple undo not enabled, cannot disable.");

            // If the batch recorded nothing, its empty step is dropped so it does not count as an
            // undoable step.
            if (this.UndoBuffer.Count > 0 && this.UndoBuffer[this.UndoBuffer.Count - 1].Count == 0)
            {
                //if this is the first undoable action since we enabled them
                this.UndoBuffer.RemoveAt(this.UndoBuffer.Count - 1);
            }

            this.IsMultipleStepEnabled = false;
            Raise_UndoableActionFinished();

            // A clear deferred while the batch was running is done now, after the batch is closed;
            // otherwise a large change count still triggers the size-limited clear.
            if (this.undoBufferPartiallyClearToBeDone)
            {
                this.undoBufferPartiallyClearToBeDone = false;
                this.ClearUndoBuffer(true);
            }
            else if (this.consecutiveChanges >= this.undoBufferSize)
            {
                this.ClearUndoBuffer(this.undoBufferSize, true);
            }
        }

        /// <summary>
        /// Guard for code that must only create records inside an open batch.
        /// </summary>
        public void CheckMultipleStepEnabled()
        {
            if (!this.IsMultipleStepEnabled)
                throw new InvalidOperationException
                    ("This record must be created within a multiple undo batch.");
        }

        /// <summary>
        /// Closes any open batch without raising UndoableActionFinished, then clears the buffer
        /// through ClearUndoBuffer.
        /// </summary>
        public void ResetUndo()
        {
            this.IsMultipleStepEnabled = false;
            this.ClearUndoBuffer(true);
        }

        #endregion

        #region LastCut

        public IEnumerable<KeyValuePair<Entity, int>> CutOrder
        {
            get
            {
                return this.cutOrder;
            }
        }

        ///sheetwise cutorder
        public IEnumerable<KeyValuePair<Entity, int>> CutOrderOnSheetNumber(int sheetNumber)
        {
            // Lazy filter: the sheet test runs as the result is enumerated, in cut order.
            return DelegateFunctions.Filter(this.CutOrder, delegate(KeyValuePair<Entity, int> k) { return k.Key.SheetNumber == sheetNumber; });
        }

        //Listed sheetwise
        public IList<KeyValuePair<Entity, int>> CutOrderOfSheet(int sheetNumber)
        {
            List<KeyValuePair<Entity, int>> result = new List<KeyValuePair<Entity, int>>();
            foreach (KeyValuePair<Entity, int> item in this.CutOrderOnSheetNumber(sheetNumber))
            {
                result.Add(item);
            }

            return result;
        }


        /// <summary>
        /// Selection is first expanded with GetEntityIDs, so cut entries for holes, contours and
        /// components of selected shapes are included, in cut order.
        /// </summary>
        public IList<KeyValuePair<Entity, int>> CutOrderOfSelection(IList<Entity> selection)
        {
            List<KeyValuePair<Entity, int>> retval = new List<KeyValuePair<Entity, int>>();

            List<int> tmplist = GetEntityIDs(selection);

            foreach (KeyValuePair<Entity, int> item in this.CutOrder)
            {
                if (tmplist.Contains(item.Key.EntityID))
                {
                    retval.Add(item);
                }
            }

            return retval;
        }

        /// <summary>
        /// This gets the cutorder of LayerSelection and the sheetnumber specified (normally say you select a layer and do a "Save layer cutorder"). Returns a List<KeyValuePair<Entity, int>>.
        /// </summary>
        public IList<KeyValuePair<Entity, int>> CutOrderOfLayers(IList<KeyValuePair<Entity, int>> cutOrder, IList<string> layers)
        {
            List<KeyValuePair<Entity, int>> retval = new List<KeyValuePair<Entity, int>>();

            foreach (KeyValuePair<Entity, int> item in cutOrder)
            {
                if (item.Key.Layer == null) continue;
                if ((item.Key.Layer.Length > 0 && layers.Contains(item.Key.Layer)))
                {
                    retval.Add(item);
                }
            }

            return retval;
        }

        /// <summary>
        /// Returns the zero-based position of the first entry with the same entity ID and toolpath
        /// index, or -1 when none matches.
        /// </summary>
        public int GetCutorderIndexOf(Entity entity, int toolpathIndex)
        {
            int i = 0;
            foreach (KeyValuePair<Entity, int> item in this.CutOrder)
            {
                if (item.Key.EntityID == entity.EntityID && item.Value == toolpathIndex)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        public int GetCutorderIndexOf(KeyValuePair<Entity, int> indexRecord)
        {
            return this.GetCutorderIndexOf(indexRecord.Key, indexRecord.Value);
        }
        #endregion

        /// <summary>
        /// IDs of the selection after GetEntitys expansion, in dictionary enumeration order.
        /// </summary>
        public List<int> GetEntityIDs(IList<Entity> selection)
        {
            return GetEntitys(selection.ToArray()).Keys.ToList();
        }

        /// <summary>
        /// Flattens the given entities into an ID-keyed map; each ContainsKey check keeps the first
        /// entity stored for an ID, so repeated or shared parts appear once.
        /// </summary>
        public Dictionary<int, Entity> GetEntitys(params Entity[] selection)
        {
            Dictionary<int, Entity> result = new Dictionary<int, Entity>();
            foreach (Entity entity in selection)
            {
                // A closed shape adds itself plus its holes and open contours, but not anything
                // nested further inside them.
                ClosedShape closedShapeEnt = entity as ClosedShape;
                if (closedShapeEnt != null)
                {
                    #region Handle ClosedShape
                    if (!result.ContainsKey(closedShapeEnt.EntityID))
                    {
                        result.Add(closedShapeEnt.EntityID, closedShapeEnt);
                    }
                    foreach (ClosedShape hole in closedShapeEnt.Holes)
                    {
                        if (!result.ContainsKey(hole.EntityID))
                        {
                            result.Add(hole.EntityID, hole);
                        }
                    }
                    foreach (OpenContour contour in closedShapeEnt.OpenContours)
                    {
                        if (!result.ContainsKey(contour.EntityID))
                        {
                            result.Add(contour.EntityID, contour);
                        }
                    }
                    continue;
                    #endregion
                }
                // An open contour adds only itself.
                OpenContour contourEnt = entity as OpenContour;
                if (contourEnt != null)
                {
                    #region Handle OpenContour
                    if (!result.ContainsKey(contourEnt.EntityID))
                    {
                        result.Add(contourEnt.EntityID, contourEnt);
                    }
                    continue;
                    #endregion
                }
                // An entity that is none of these three kinds adds nothing to the result.
                IComplexShape complexShapeEnt = entity as IComplexShape;
                if (complexShapeEnt != null)
                {
                    #region Handle IComplexShape
                    if (!result.ContainsKey(entity.EntityID))
                    {
                        result.Add(entity.EntityID, entity);
                    }
                    // Nested complex shapes found among the components are queued here and
                    // expanded below, breadth first.
                    List<IComplexShape> complexShapeList = new List<IComplexShape>();
                    foreach (Entity e in complexShapeEnt.ComponentShapes)
                    {
                        if (e is ClosedShape)
                        {
                            if (!result.ContainsKey(e.EntityID))
                            {
                                result.Add(e.EntityID, e);
                            }
                            ClosedShape closedShape = (ClosedShape)e;
                            foreach (ClosedShape hole in closedShape.Holes)
                            {
                                if (!result.ContainsKey(hole.EntityID))
                                {
                                    result.Add(hole.EntityID, hole);
                                }
                            }
                            foreach (OpenContour contour in closedShape.OpenContours)
                            {
                                if (!result.ContainsKey(contour.EntityID))
                                {
                                    result.Add(contour.EntityID, contour);
                                }
                            }
                            continue;
                        }
                        // Components that are neither closed nor complex are added directly;
                        // complex ones are left for the queue, which adds them itself.
                        if (e is IComplexShape)
                        {
                            complexShapeList.Add((IComplexShape)e);
                        }
                        else if (!result.ContainsKey(e.EntityID))
                        {
                            result.Add(e.EntityID, e);
                        }
                    }
                    // Example: a complex shape whose components are a closed shape with one hole
                    // and a nested complex shape containing an open contour yields the outer
                    // shape, the closed shape, its hole, the nested shape and the contour.
                    while (complexShapeList.Count > 0)
                    {
                        IComplexShape cs = complexShapeList[0];
                        complexShapeList.RemoveAt(0);
                        if (!result.ContainsKey(((Entity)cs).EntityID))
                        {
                            result.Add(((Entity)cs).EntityID, (Entity)cs);
                        }
                        foreach (Entity e in cs.ComponentShapes)
                        {
                            // In the queue every component is added before its kind is checked,
                            // unlike the first level, and closed components again contribute their
                            // holes and open contours.
                            if (!result.ContainsKey(e.EntityID))
                            {
                                result.Add(e.EntityID, e);
                            }
                            if (e is ClosedShape)
                            {
                                ClosedShape closedShape = (ClosedShape)e;
                                foreach (ClosedShape hole in closedShape.Holes)
                                {
                                    if (!result.ContainsKey(hole.EntityID))
                                    {
                                        result.Add(hole.EntityID, hole);
                                    }
                                }
                                foreach (OpenContour contour in closedShape.OpenContours)
                                {
                                    if (!result.ContainsKey(contour.EntityID))
                                    {
                                        result.Add(contour.EntityID, contour);
                                    }
                                }
                                continue;
                            }
                            if (e is IComplexShape)
                            {
                                complexShapeList.Add((IComplexShape)e);
                            }
                        }
                    }
                    #endregion
                }
            }
            return result;
        }

        /// <summary>
        /// Live view of the top-level map's values, not a copy.
        /// </summary>
        public IEnumerable<Entity> Entities
        {
            get { return entities.Values; }
        }

        /// <summary>
        /// Live view of the nested entities, which Entities does not include.
        /// </summary>
        public IEnumerable<Entity> ChildEntities
        {
            get { return this.childEntities.Values; }
        }

    }
}
