/*
 * Models a closed outline together with its holes, open contours, closed toolpaths and engravings,
 * and caches data derived from them. Toolpaths and engravings are stored as given; the public
 * ToolPaths and Engravings properties return copies that UpdateToolPaths rebuilds from the current
 * DX, DY and DTheta, with cleanup-pass links remapped by list position. CalculateBounds fills the
 * bounds lazily. A rotation change or a Dangerous_Transform forces a full recompute, while pure
 * translations only add up in offsets_c and later shift the cached bounds. Offset, transform and
 * sheet-number changes go to the base class first, then to the holes returned by Holes and to the
 * open contours.
 */
using System;
using System.Collections.Generic;
using CydeDor;
using ArtTouch;

namespace ArtDataSet
{
    [Serializable]
    public class ClosedShape : Entity
    {
        private List<ClosedShape> holes = new List<ClosedShape>();
        private List<OpenContour> openContours = new List<OpenContour>();
        /// <summary>
        /// Untransformed closed toolpaths. Their positions line up with toolpathsIfNeeded, and
        /// UpdateToolPaths relies on that match.
        /// </summary>
        private IList<ClosedToolPath> toolpaths = new List<ClosedToolPath>();
        private IList<Engraving> engravings = new List<Engraving>();
        private bool boundsNeedUpdate = true;
        /// <summary>
        /// Transformed copies of toolpaths, built by UpdateToolPaths. The list is cleared and
        /// refilled in place, so a reference taken earlier sees the new contents.
        /// </summary>
        private List<ClosedToolPath> toolpathsIfNeeded;
        /// <summary>
        /// Transformed copies of engravings. This list is replaced on each UpdateToolPaths call,
        /// not refilled.
        /// </summary>
        private IList<Engraving> realTimeEngravings;
        private Bounds bounds = Bounds.NoBounds;
        private Bounds basicBounds = Bounds.NoBounds;
        private Bounds boundsNoLeadins = Bounds.NoBounds;
        /// <summary>
        /// Set when only translations happened since the last full bounds pass; offsets_c then
        /// holds the summed shift still to apply.
        /// </summary>
        private bool needOffsetBounds;
        private Vector3D offsets_c = Vector3D.Zero;

        public ClosedShape()
        {
        }

        /// <summary>
        /// Copies the segments into RawSegments and flags them for rebuilding. No holes, contours
        /// or toolpaths are added.
        /// </summary>
        public ClosedShape(IList<DSegment2D> segs)
        {
            foreach (DSegment2D seg in segs)
                this.RawSegments.Add(seg);
            this.SegmentsNeedUpdate = true;
        }

        public ClosedShape(ClosedShape other)
            : base(other)
        {
            // Each property of the other shape overwrites a same-named entry found through
            // PropertyGetValIfExist, or else is added as a new CProp.
            object prop = null;
            foreach (CProp otherProp in other.Properties.Values)
            {
                prop = this.PropertyGetValIfExist(otherProp.Name, true);
                if (prop != null)
                    this.Properties[otherProp.Name].Value = otherProp.Value;
                else
                    this.Properties.Add(otherProp.Name, new CProp(otherProp.Name, otherProp.Value));
            }
            // Toolpaths are deep-copied first so that cleanup links can be resolved by position.
            // If other.toolpaths[0].CleanupPass is other.toolpaths[2], the copy at 0 is pointed at
            // the copy at 2. A link to a pass outside the list is not remapped.
            foreach (ClosedToolPath otherTP in other.toolpaths)
                this.toolpaths.Add(new ClosedToolPath(otherTP));
            for (int i = other.toolpaths.Count - 1; i >= 0; --i)
            {
                ClosedToolPath ctp = other.toolpaths[i];
                if (ctp.CleanupPass != null)
                {
                    int index = other.toolpaths.IndexOf((ClosedToolPath)ctp.CleanupPass);
                    if (index >= 0)
                        this.toolpaths[i].CleanupPass = this.toolpaths[index];
                }
            }
            foreach (Engraving otherEng in other.engravings)
                this.engravings.Add(new Engraving(otherEng));
            for (int i = other.engravings.Count - 1; i >= 0; --i)
            {
                Engraving eng = other.engravings[i];
                if (eng.CleanupPass != null)
                {
                    int index = other.engravings.IndexOf((Engraving)eng.CleanupPass);
                    if (index >= 0)
                        this.engravings[i].CleanupPass = this.engravings[index];
                }
            }
            // Copied holes and open contours become inner shapes owned by this new shape.
            foreach (ClosedShape hole in other.holes)
            {
                ClosedShape ho = new ClosedShape(hole);
                ho.IsOutsideShape = false;
                ho.SetOutsideShape(this);
                this.holes.Add(ho);
            }
            foreach (OpenContour openContour in other.openContours)
            {
                OpenContour oc = new OpenContour(openContour);
                oc.IsOutsideShape = false;
                oc.SetOutsideShape(this);
                this.openContours.Add(oc);
            }
        }

        internal IList<ClosedShape> Holes_internal
        {
            get
            {
                return this.holes;
            }
        }

        internal IList<OpenContour> OpenContours_internal
        {
            get
            {
                return this.openContours;
            }
        }

        internal IList<ClosedToolPath> ToolPaths_internal
        {
            get
            {
                return this.toolpaths;
            }

            set
            {
                this.toolpaths = value;
            }
        }

        internal IList<Engraving> Engravings_internal
        {
            get
            {
                return this.engravings;
            }

            set
            {
                this.engravings = value;
            }
        }

        /// <summary>
        /// An inner shape returns a fresh empty list. Items added to it are lost, and callers that
        /// loop over Holes skip the nested holes of inner shapes.
        /// </summary>
        public IList<ClosedShape> Holes
        {
            get
            {
                if (!this.IsOutsideShape)
                    return new List<ClosedShape>();

                return this.holes;
            }
        }

        public IList<ClosedToolPath> ToolPaths
        {
            get
            {
                // Locking on the raw list serializes this getter with UpdateToolPaths, which takes
                // the same lock. The cache is created before it is first returned, so the result
                // is never null.
                lock (this.toolpaths)
                {
                    if (this.toolpathsIfNeeded == null)
                        this.toolpathsIfNeeded = new List<ClosedToolPath>();
                    if (this.ToolpathsNeedUpdate)
                        this.UpdateToolPaths();
                    return this.toolpathsIfNeeded;
                }
            }
        }

        public IList<Engraving> Engravings
        {
            get
            {
                // This takes a different lock from ToolPaths. The result is whatever list the last
                // UpdateToolPaths call stored.
                lock (this.engravings)
                {
                    if (this.ToolpathsNeedUpdate)
                        this.UpdateToolPaths();
                    return this.realTimeEngravings;
                }
            }
        }

        protected internal override void UpdateToolPaths()
        {
            lock (this.toolpaths)
            {
                if (this.toolpathsIfNeeded == null)
                    this.toolpathsIfNeeded = new List<ClosedToolPath>();
                // The raw list is snapshotted, and each entry is passed to
                // Entity.UpdatedClosedToolPath with DX, DY, a zero Z offset and DTheta. The
                // results are added in the same order, so index i in the cache matches index i in
                // toolpaths.
                lock (this.toolpathsIfNeeded)
                {
                    this.toolpathsIfNeeded.Clear();
                    foreach (ClosedToolPath otp in new List<ClosedToolPath>(this.toolpaths))
                    {
                        ClosedToolPath newtp = Entity.UpdatedClosedToolPath(otp, this, this.DX, this.DY, 0, this.DTheta);
                        this.toolpathsIfNeeded.Add(newtp);
                    }

                    for (int i = 0; i < this.toolpaths.Count; ++i)
                    {
                        // Cleanup links are remapped by index. If raw [A, B] has A.CleanupPass ==
                        // B, index is 1 and cache[0].CleanupPass becomes cache[1], so links never
                        // point back into the raw list.
                        int index = this.toolpaths[i].CleanupPass != null ? this.toolpaths.IndexOf((ClosedToolPath)this.toolpaths[i].CleanupPass) : -1;
                        if (index >= 0)
                            this.toolpathsIfNeeded[i].CleanupPass = this.toolpathsIfNeeded[index];
                    }

                    this.realTimeEngravings = new List<Engraving>();
                    foreach (Engraving oe in this.engravings)
                    {
                        Engraving newe = Entity.UpdatedEngraving(oe, this.DX, this.DY, 0, this.DTheta);
                        this.realTimeEngravings.Add(newe);
                    }

                    for (int i = 0; i < this.engravings.Count; ++i)
                    {
                        int index = this.engravings[i].CleanupPass != null ? this.engravings.IndexOf((Engraving)this.engravings[i].CleanupPass) : -1;
                        if (index >= 0)
                            this.realTimeEngravings[i].CleanupPass = this.realTimeEngravings[index];
                    }
                    // The flag is cleared only after both caches are rebuilt. A getter running
                    // before this point would trigger another rebuild.
                    this.ToolpathsNeedUpdate = false;
                }
            }
        }

        internal override void Dangerous_UpdateBackingTransforms(double dx, double dy, double dz, double dtheta)
        {
            // The new values are compared with the current ones before the base call overwrites
            // them. If both rotation and translation change, only the full-recompute flag is set,
            // and the full pass discards offsets_c anyway.
            if (dtheta != this.DTheta)
                this.boundsNeedUpdate = true;
            else if (dx != this.DX || dy != this.DY || dz != this.DZ)
            {
                this.needOffsetBounds = true;
                // Only the difference is accumulated. For example, DX going from 10 to 15 with DY
                // and DZ unchanged adds (5, 0, 0).
                this.offsets_c += new Vector3D(dx - this.DX, dy - this.DY, dz - this.DZ);
            }
            base.Dangerous_UpdateBackingTransforms(dx, dy, dz, dtheta);
        }

        public IList<OpenContour> OpenContours
        {
            get { return this.openContours; }
        }

        public override void RemoveToolPaths()
        {
            this.toolpaths.Clear();
            this.engravings.Clear();
            this.ToolpathsNeedUpdate = true;
        }

        /// <summary>
        /// Uses a combined index in which closed toolpaths come first and engravings follow. With 3
        /// toolpaths, index 4 removes engravings[1].
        /// </summary>
        public override void RemoveToolPath(int toolpathIndex)
        {
            if (toolpathIndex < this.toolpaths.Count)
                this.toolpaths.RemoveAt(toolpathIndex);
            else
                this.engravings.RemoveAt(toolpathIndex - this.toolpaths.Count);
            this.ToolpathsNeedUpdate = true;
        }

        public override ToolPath GetToolPath(int toolpathIndex)
        {
            // The count of the raw list sets the split point. After an update the cache has the
            // same length, so the same index picks matching entries.
            if (toolpathIndex < this.toolpaths.Count)
                return this.ToolPaths[toolpathIndex];
            return this.Engravings[toolpathIndex - this.toolpaths.Count];
        }

        public override ToolPath GetRawToolPath(int toolpathIndex)
        {
            if (toolpathIndex < this.toolpaths.Count)
                return this.ToolPaths_internal[toolpathIndex];
            return this.Engravings_internal[toolpathIndex - this.toolpaths.Count];
        }

        /// <summary>
        /// Checks the raw lists first, then the transformed caches, so either form of the same
        /// toolpath maps to one combined index. Returns -1 for other types or when nothing matches.
        /// </summary>
        public override int GetIndexOf(ToolPath toolpath)
        {
            ClosedToolPath ctp = toolpath as ClosedToolPath;
            if (ctp != null)
            {
                int ind = this.toolpaths.IndexOf(ctp);
                if (ind >= 0)
                    return ind;
                // Reading ToolPaths here can trigger UpdateToolPaths.
                return this.ToolPaths.IndexOf(ctp);
            }

            Engraving eng = toolpath as Engraving;
            if (eng != null)
            {
                int ind = this.Engravings_internal.IndexOf(eng);
                if (ind >= 0)
                    return this.toolpaths.Count + ind;

                ind = this.Engravings.IndexOf(eng);
                if (ind >= 0)
                    return this.toolpaths.Count + ind;
            }

            return -1;
        }

        public override double DX
        {
            get { return base.DX; }
        }

        public override double DY
        {
            get { return base.DY; }
        }

        public override double DZ
        {
            get { return base.DZ; }
        }

        public override double DTheta
        {
            get { return base.DTheta; }
        }

        protected internal override bool BoundsNeedUpdate
        {
            get
            {
                if (this.boundsNeedUpdate)
                    return true;
                return this.needOffsetBounds;
            }
            // The assigned value is ignored, and any assignment, false included, requests a full
            // recompute.
            set
            {
                this.boundsNeedUpdate = true;
            }
        }

        public override string Layer
        {
            get
            {
                return base.Layer;
            }
            set
            {
                string layer = value;
                base.Layer = layer;
            }
        }

        internal override void Dangerous_Offset(double xOffset, double yOffset, double zOffset)
        {
            // Moves the shape and its children at once. Bounds are not recomputed; the shift is
            // stored in offsets_c and applied on the next bounds read.
            base.Dangerous_Offset(xOffset, yOffset, zOffset);
            foreach (ClosedShape hole in this.Holes)
                hole.Dangerous_Offset(xOffset, yOffset, zOffset);
            foreach (OpenContour openContour in this.OpenContours)
                openContour.Dangerous_Offset(xOffset, yOffset, zOffset);
            this.offsets_c += new Vector3D(xOffset, yOffset, zOffset);
            this.needOffsetBounds = true;
        }

        internal override void Dangerous_Transform(double x, double y, double z)
        {
            base.Dangerous_Transform(x, y, z);
            foreach (ClosedShape hole in this.Holes)
                hole.Dangerous_Transform(x, y, z);
            foreach (OpenContour openContour in this.OpenContours)
                openContour.Dangerous_Transform(x, y, z);
            // A general transform can change extents in ways a shift cannot express, so the next
            // read recomputes everything.
            this.boundsNeedUpdate = true;
        }

        public override int SheetNumber
        {
            get { return base.SheetNumber; }
        }

        internal override void Dangerous_ModifySheetNum(int newSheetNum)
        {
            base.Dangerous_ModifySheetNum(newSheetNum);
            // Children receive this.SheetNumber as read after the base call, not newSheetNum
            // directly.
            foreach (ClosedShape hole in this.Holes)
                hole.Dangerous_ModifySheetNum(this.SheetNumber);
            foreach (OpenContour openContour in this.OpenContours)
                openContour.Dangerous_ModifySheetNum(this.SheetNumber);
        }

        public override Bounds Bounds
        {
            get
            {
                this.CalculateBounds();
                return this.bounds;
            }
        }

        public override Bounds BasicBounds
        {
            get
            {
                this.CalculateBounds();
                return this.basicBounds;
            }
        }

        public override Bounds BoundsNoLeadins
        {
            get
            {
                this.CalculateBounds();
                return this.boundsNoLeadins;
            }
        }

        public override Bounds FullBounds
        {
            get
            {
                return this.Bounds;//Bounds is the full bounds of a closed shape
            }
        }



        #region private functions

        /// <summary>
        /// Runs on every bounds read and does work only when a flag is set. A full pass takes
        /// priority over a pending shift.
        /// </summary>
        private void CalculateBounds()
        {
            if (this.boundsNeedUpdate)
            {
                // All three results start from the outline's own segments. Holes and open contours
                // add their full, basic and no-leadin bounds to the matching result.
                Bounds localBounds = Bounds.GetBounds(this.Segments);
                Bounds localBasicBounds = localBounds;
                Bounds localBoundsNoLeadins = localBounds;

                // Iterating over a copy lets the nested bounds reads run without holding the live
                // collections.
                foreach (ClosedShape holes in new List<ClosedShape>(this.Holes))
                {
                    localBounds += holes.FullBounds;
                    localBasicBounds += holes.BasicBounds;
                    localBoundsNoLeadins += holes.BoundsNoLeadins;
                }
                foreach (OpenContour openContour in new List<OpenContour>(this.OpenContours))
                {
                    localBounds += openContour.FullBounds;
                    localBasicBounds += openContour.BasicBounds;
                    localBoundsNoLeadins += openContour.BoundsNoLeadins;
                }
                // Toolpaths widen Bounds and BoundsNoLeadins but not BasicBounds, so BasicBounds
                // covers geometry only. Reading ToolPaths can first rebuild the transformed
                // toolpaths.
                foreach (ClosedToolPath toolPath in new List<ClosedToolPath>(this.ToolPaths))
                {
                    localBounds += toolPath.Bounds;
                    localBoundsNoLeadins += toolPath.BoundsNoLeadins;
                }
                this.bounds = localBounds;
                this.basicBounds = localBasicBounds;
                this.boundsNoLeadins = localBoundsNoLeadins;
                this.boundsNeedUpdate = false;
                this.needOffsetBounds = false;
                // A fresh pass already reflects the current position, so any translation waiting
                // in offsets_c is dropped.
                this.offsets_c = Vector3D.Zero;
            }
            else if (this.needOffsetBounds)
            {
                // The bounds are shifted by the summed translation. Two offsets of (2, 0, 0) and
                // (3, 1, 0) shift by (5, 1, 0) once.
                this.bounds = this.bounds.Shift(offsets_c);
                this.basicBounds = this.basicBounds.Shift(offsets_c);
                this.boundsNoLeadins = this.boundsNoLeadins.Shift(offsets_c);
                this.needOffsetBounds = false;
                this.offsets_c = Vector3D.Zero;
            }
        }

        #endregion

        /// <summary>
        /// Transformed closed toolpaths come first, then engravings. This order matches the
        /// combined index used by GetToolPath and RemoveToolPath.
        /// </summary>
        public override IList<ToolPath> GetToolPaths()
        {
            List<ToolPath> tps = new List<ToolPath>();
            foreach (ClosedToolPath tp in this.ToolPaths)
                tps.Add(tp);
            foreach (Engraving eng in this.Engravings)
                tps.Add(eng);
            return tps;
        }

        /// <summary>
        /// Same order as GetToolPaths but uses the untransformed lists, so no update is triggered.
        /// </summary>
        public override IList<ToolPath> GetRawToolPaths()
        {
            List<ToolPath> tps = new List<ToolPath>();
            foreach (ClosedToolPath tp in this.ToolPaths_internal)
                tps.Add(tp);
            foreach (Engraving eng in this.Engravings_internal)
                tps.Add(eng);
            return tps;
        }

        /// <summary>
        /// Builds an open contour from the same outline, position, sheet and owner. Toolpaths,
        /// engravings, holes and open contours are not carried over. The three flags make the new
        /// contour rebuild its segments, toolpaths and bounds on next use.
        /// </summary>
        public static OpenContour ConvertToOpenContour(ClosedShape cs)
        {
            OpenContour ret = new OpenContour(cs.Segments);
            ret.IsOutsideShape = cs.IsOutsideShape;
            ret.Layer = cs.Layer; //Not a copy
            ret.SetOutsideShape(cs.OutsideShape);
            // Because the Properties collection is shared, property edits on either object show up
            // on the other.
            ret.Properties = cs.Properties; //The same actual object
            ret.Dangerous_ModifySheetNum(cs.SheetNumber);
            ret.SegmentsNeedUpdate = true;
            ret.ToolpathsNeedUpdate = true;
            ret.BoundsNeedUpdate = true;
            return ret;
        }
    }
}
