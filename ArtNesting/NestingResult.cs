using System;
using System.Collections.Generic;
using ArtDataSet;

namespace ArtNesting
{
    /// <summary>
    /// What a nest run gives back: where each part goes, the strategy it ran with and, when parts
    /// did not fit, the groups left over so a follow-up run can nest them.
    /// </summary>
    public class NestingResult
    {
        private readonly ICollection<NestedPart> nestedParts;
        private readonly bool silent;
        private readonly SearchStrategy strategy;
        private readonly int completedShapeCount;
        private IDictionary<PolygonGroup, IList<Entity>> shapeMap;
        private IList<PolygonGroup> unfittedShapes;

        /// <param name="nestedParts">Every part of the run, placed and unfitted.</param>
        /// <param name="silent">Set for a run with no dialogs (a script or a follow-up pass).</param>
        /// <param name="strategy">The strategy the run used.</param>
        /// <param name="completedShapeCount">How many groups were placed.</param>
        public NestingResult(ICollection<NestedPart> nestedParts, bool silent, SearchStrategy strategy, int completedShapeCount)
        {
            this.nestedParts = nestedParts;
            this.silent = silent;
            this.strategy = strategy;
            this.completedShapeCount = completedShapeCount;
        }

        public ICollection<NestedPart> NestedParts
        {
            get { return nestedParts; }
        }

        /// <summary>
        /// The parts that fit on the sheet.
        /// </summary>
        public IList<NestedPart> PartOnSheetList
        {
            get
            {
                List<NestedPart> onSheet = new List<NestedPart>();
                foreach (NestedPart part in nestedParts)
                {
                    if (!part.Overflow)
                        onSheet.Add(part);
                }
                return onSheet;
            }
        }

        /// <summary>
        /// The strategy's sheet settings, the rail cut among them.
        /// </summary>
        public SearchStrategy MaterialThickness
        {
            get { return strategy; }
        }

        public IDictionary<PolygonGroup, IList<Entity>> ShapeMap
        {
            get { return shapeMap; }
            set { shapeMap = value; }
        }

        public IList<PolygonGroup> UnfittedShapes
        {
            get { return unfittedShapes; }
            set { unfittedShapes = value; }
        }

        public ICollection<NestedPart> GetPlacedParts()
        {
            return nestedParts;
        }

        public SearchStrategy GetStrategy()
        {
            return strategy;
        }

        public int GetCompletedShapeCount()
        {
            return completedShapeCount;
        }

        public bool IsSilent()
        {
            return silent;
        }
    }
}
