using System;
using System.Collections.Generic;
using CaldaRen;
using CydeDor;

namespace ArtDataSet
{
    /// <summary>
    /// The names under which the newer database files call the undo log, the change event and the
    /// cut order. Each file of the class names them its own way; they all lead to the one
    /// implementation in ArtTSDataBase.cs, .Undo.cs, .FrustumLinks.cs and .ApplyChanges.cs.
    /// </summary>
    public partial class ArtTSDataBase
    {
        private string currentDefaultLayer;
        private List<Layer> layersImported;
        /// <summary>Warnings collected while a file is loaded; handed to the load settings at the end.</summary>
        private List<string> loadWarnings;

        #region Undo log and change event
        // One argument: the record goes into the undo buffer. Record and flag: DataChanged is raised,
        // the flag telling whether the change was undone.
        private void db_change(ChangeRecord change) { Utility_RecordChange(change); }
        private void db_undoAdd(ChangeRecord change, bool isUndo) { Raise_OnDataChanged(change, isUndo); }
        private void RecordChange(ChangeRecord change) { Utility_RecordChange(change); }
        private void RecordRegistryChange(ChangeRecord change, bool isUndo) { Raise_OnDataChanged(change, isUndo); }
        private void OnDataChanged(ChangeRecord change) { Utility_RecordChange(change); }
        private void OnDataChanged(ChangeRecord change, bool isUndo) { Raise_OnDataChanged(change, isUndo); }
        private void Record(ChangeRecord change) { Utility_RecordChange(change); }
        private void FireUndoAvailable(ChangeRecord change, bool isUndo) { Raise_OnDataChanged(change, isUndo); }
        private void AddChangeRecord(ChangeRecord change) { Utility_RecordChange(change); }
        private void ApplyChangeRecord(ChangeRecord change) { Raise_OnDataChanged(change, false); }
        private void LogChange(ChangeRecord change, bool isUndo) { Raise_OnDataChanged(change, isUndo); }

        /// <summary>Group and Ungroup log their record once: it is kept for undo and announced.</summary>
        private void LogChange(ChangeRecord change)
        {
            Utility_RecordChange(change);
            Raise_OnDataChanged(change, false);
        }

        private List<List<ChangeRecord>> db_undo() { return this.undoBuffer; }
        private void db_raiseUndoBufferSizeChangedEvent() { Raise_UndoBufferCleared(); }
        private void db_raiseUndoBufferSizeChangedEventNoCancel() { Raise_UndoBufferPartiallyCleared(); }
        #endregion

        #region Cut order
        internal void SetCutOrder(IEnumerable<KeyValuePair<Entity, int>> newCutOrder) { db_SetCutOrder(newCutOrder); }
        private void AssignCuttingPositions(IEnumerable<KeyValuePair<Entity, int>> pairs) { this.cutOrder.AddRange(pairs); }
        private void AppendToCutOrder(IEnumerable<KeyValuePair<Entity, int>> part) { AppendCutOrderNoChange(part); }
        private void PlaceToolPath(ClosedShape shape, int toolpathIndex) { InsertFillFromOutputOrder(shape, toolpathIndex); }
        private void ReOrder(ClosedShape shape, int toolpathIndex) { InsertFillFromOutputOrder(shape, toolpathIndex); }
        private void RemoveFillFromOutputOrder(ClosedShape shape, int toolpathIndex) { RemoveTPO(shape, toolpathIndex); }
        private void RemoveCleanUpFromShape(ClosedShape shape, int toolpathIndex) { RemoveCleanupPass(shape, toolpathIndex); }
        #endregion

        /// <summary>The layers of the job by name (the older name of LayerSet).</summary>
        public SafeDictionary<string, Layer> LayerSetDictionary
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.LayerSet; }
        }

        #region Links
        /// <summary>
        /// Adds to foundLinks every entity reached from entity through the links of its closed tool
        /// paths, and through its components' links for a complex shape (carried over from the
        /// older copy, ArtTSDataBase.3.2.cs).
        /// </summary>
        private void FindLinks(Entity entity, Dictionary<int, Entity> foundLinks)
        {
            ClosedShape closedShape = entity as ClosedShape;
            if (closedShape != null)
            {
                foreach (ClosedToolPath toolPath in closedShape.GetClosedToolPaths())
                    FindLinks(toolPath, foundLinks);
            }
            else
            {
                IComplexShape shape = entity as IComplexShape;
                if (shape != null)
                {
                    foreach (ToolPath toolPath in shape.AdditionalToolpaths)
                    {
                        ClosedToolPath newToolPath = toolPath as ClosedToolPath;
                        if (newToolPath != null)
                            FindLinks(newToolPath, foundLinks);
                    }
                    foreach (Entity currentEntity in shape.ComponentShapes)
                        FindLinks(currentEntity, foundLinks);
                }
            }
        }

        /// <summary>A link leads to its root entity when it has one, else to the shape it ends on.</summary>
        private void FindLinks(ClosedToolPath toolPath, Dictionary<int, Entity> foundLinks)
        {
            if (toolPath.PreviousLink != null)
            {
                Entity linkedEntity = toolPath.PreviousLink.SourceRootEntity ?? toolPath.PreviousLink.Source;
                if (!foundLinks.ContainsKey(linkedEntity.EntityID))
                {
                    foundLinks.Add(linkedEntity.EntityID, linkedEntity);
                    FindLinks(linkedEntity, foundLinks);
                }
            }
            if (toolPath.NextLink != null)
            {
                Entity linkedEntity = toolPath.NextLink.DestinationRootEntity ?? toolPath.NextLink.Destination;
                if (!foundLinks.ContainsKey(linkedEntity.EntityID))
                {
                    foundLinks.Add(linkedEntity.EntityID, linkedEntity);
                    FindLinks(linkedEntity, foundLinks);
                }
            }
        }
        #endregion

        #region Picking
        /// <summary>
        /// The distance in the XY plane from (x, y) to the nearest of the entity's segments, or null
        /// when it has none.
        /// </summary>
        private static double? MinimumDistanceFromSegments(Entity entity, double x, double y)
        {
            return MinimumDistanceFromSegments(entity.Segments, x, y);
        }

        private static double? MinimumDistanceFromSegments(IList<DSegment2D> segments, double x, double y)
        {
            if (segments == null || segments.Count == 0)
                return null;
            return CydeDor.Methods.MinDistance2D(segments, new DPoint2D(x, y));
        }

        private double? db_dist(Entity entity, double x, double y) { return MinimumDistanceFromSegments(entity, x, y); }
        #endregion
    }
}
