using System;
using System.Collections.Generic;
using CydeDor;

namespace ArtDataSet
{
    /// <summary>
    /// The names under which the database and the save-file readers reach the entity's internal
    /// setters. They lead to the hooks of Entity.cs, so each subclass's overrides take part.
    /// </summary>
    public abstract partial class Entity
    {
        /// <summary>Puts the entity back at an absolute position and angle (undo of a move).</summary>
        internal void Adjust(double dx, double dy, double dz, double dtheta) { RawTranslate(dx, dy, dz, dtheta); }
        internal void UpdateCoordinatesNoNotify(double dx, double dy, double dz, double dtheta) { RawTranslate(dx, dy, dz, dtheta); }
        internal void _setTransformValues(double dx, double dy, double dz, double dtheta) { RawTranslate(dx, dy, dz, dtheta); }
        internal void _setSheetNumber(int sheetNumber) { setSheetNumberSilently(sheetNumber); }

        /// <summary>A loaded entity keeps the ID it was saved with.</summary>
        internal void setOriginalEntityID(int id) { SetID(id); }
        internal void AllocateNewID(int id) { SetID(id); }

        internal Entity ParentShape
        {
            get { return OutsideShape; }
            set { setOutsideSilently(value); }
        }
        internal void SetParent(Entity parent) { setOutsideSilently(parent); }
        internal void SetOutsideShape(Entity parent) { setOutsideSilently(parent); }
        internal void setOutsideShape(Entity parent) { setOutsideSilently(parent); }

        internal void SetRawSegments(IList<DSegment2D> segments) { setSegmentsSilently(segments); }
        internal void SetSegmentsInternal(IList<DSegment2D> segments)
        {
            setSegmentsSilently(segments);
            BoundsNeedUpdate = true;
        }

        internal static Entity MakeNew(IList<DSegment2D> segments, double tolerance) { return GenerateEntity(segments, tolerance); }

        /// <summary>
        /// A shape entering the database has its fill and thread-mill paths rebuilt from the raw
        /// ones at its own position, its holes' too.
        /// </summary>
        internal static void RenameFillAndThreadingPaths(Entity entity)
        {
            ClosedShape shape = entity as ClosedShape;
            if (shape == null)
                return;
            shape.ToolpathsNeedUpdate = true;
            foreach (ClosedShape hole in shape.Holes)
                RenameFillAndThreadingPaths(hole);
        }
    }
}
