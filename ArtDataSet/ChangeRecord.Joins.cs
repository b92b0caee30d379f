using System;
using System.Collections.Generic;
using CydeDor;

namespace ArtDataSet
{
    /// <summary>
    /// The names under which the database files fill a ChangeRecord. Each one sets the field that
    /// the undo code (ArtTSDataBase.Undo.cs) reads back for the record's ChangeType.
    /// </summary>
    public partial class ChangeRecord
    {
        internal ChangeType ChangeType
        {
            get { return this.Type; }
            set { this.SetType(value); }
        }
        internal void SetChangeType(ChangeType inputType) { this.SetType(inputType); }
        internal void AddCauseChange(ChangeType inputType) { this.SetType(inputType); }

        internal void AddEntity(Entity inputEntity) { this.SetEntity(inputEntity); }
        internal void SetHashedRoot(Entity inputEntity) { this.SetEntity(inputEntity); }
        internal void AddChangedEntity(Entity inputChild) { this.SetChildEntity(inputChild); }
        internal void AddChildEntity(Entity inputChild) { this.SetChildEntity(inputChild); }
        internal void AddPreviousEntities(Entity[] inputEntities) { this.SetPreviousEntities(inputEntities); }

        /// <summary>Selection: the entity; Group: the loose entities, the dissolved groups and the new group.</summary>
        internal void AddChange(Entity inputEntity) { this.SetEntity(inputEntity); }
        internal void AddChange(Entity[] inputEntities) { this.SetPreviousEntities(inputEntities); }
        internal void AddChange(Group[] inputGroups) { this.SetPreviousGroups(inputGroups); }
        internal void AddChange(Group inputGroup) { this.SetCurrentGroup(inputGroup); }
        internal void AddRemovedGroup(Group inputGroup) { this.SetPreviousGroup(inputGroup); }

        internal void AddToolPath(ToolPath inputToolpath) { this.SetToolPath(inputToolpath); }
        internal void AddToolpath(ToolPath inputToolpath) { this.SetToolPath(inputToolpath); }
        internal void SetFill(Engraving inputFill) { this.SetToolPath(inputFill); }
        internal void SetToolPathIndex(int inputToolpathIndex) { this.SetToolpathIndex(inputToolpathIndex); }
        internal void AddToolpaths(IEnumerable<ToolPath> inputToolpaths) { this.SetPreviousToolpaths(inputToolpaths); }
        internal void AddIndex(int inputToolpathIndex) { this.SetPreviousToolpathIndex(inputToolpathIndex); }

        /// <summary>
        /// The pass a change leaves behind: read as PreviousToolPath when a path is removed, and as
        /// PreviousToolPaths when a clean-up pass is added to it.
        /// </summary>
        internal void AddPreviousPass(ToolPath inputToolpath)
        {
            this.SetPreviousToolpath(inputToolpath);
            this.SetPreviousToolpaths(new ToolPath[] { inputToolpath });
        }

        internal void SetCutOrder(IEnumerable<KeyValuePair<Entity, int>> inputCutOrder) { this.SetPreviousCutOrder(inputCutOrder); }
        internal void SetOldToolpathOrder(IEnumerable<KeyValuePair<Entity, int>> inputCutOrder) { this.SetPreviousCutOrder(inputCutOrder); }
        internal void SetPreviousOutputOrder(IEnumerable<KeyValuePair<Entity, int>> inputCutOrder) { this.SetPreviousCutOrder(inputCutOrder); }

        internal void SetLinkData(LinkData inputData) { this.SetPreviousLinkData(inputData); }

        internal void AddPreviousDx(double[] inputDxs) { this.SetPreviousDXs(inputDxs); }
        internal void AddPreviousDy(double[] inputDys) { this.SetPreviousDYs(inputDys); }
        internal void AddPreviousDz(double[] inputDzs) { this.SetPreviousDZs(inputDzs); }
        internal void AddPreviousDTheta(double[] inputDThetas) { this.SetPreviousDThetas(inputDThetas); }

        internal void AddRawSegmentsChange(IList<DSegment2D> inputSegments) { this.SetPreviousSegments(inputSegments); }
        internal void SetOriginalSegments(IList<DSegment2D> inputSegments) { this.SetPreviousSegments(inputSegments); }
        internal void SetOriginalSheetNumber(int inputSheetNumber) { this.SetPreviousSheetNumber(inputSheetNumber); }
        internal void SetOriginalLayerValue(string inputLayer) { this.SetPreviousLayer(inputLayer); }

        internal void AddPreviousOpenContours(IEnumerable<OpenContour> inputOpenContours) { this.SetPreviousOpenContours(inputOpenContours); }
        internal void AddPreviousHoles(IEnumerable<ClosedShape> inputHoles) { this.SetPreviousHoles(inputHoles); }
    }
}
