using System;
using System.Collections;
using System.Collections.Generic;
using CydeDor;
using System.Linq;

namespace ArtDraw
{
    /// <summary>
    /// An extension to DLine2D that can have a bunch of DPoint Within it, and when these change,
    /// also change, or you can inquire about all the DSegment2Ds that it is formed of.
    /// </summary>
    [Serializable]
    public partial class EnumerableSegment : DLine2D, IEnumerable<DSegment2D>
    {
        /// <summary>
        /// Just used internally
        /// </summary>        
        internal bool segmentsHaveChanged = false;
        /// <summary>
        /// Just used internally
        /// </summary>        
        internal bool boundsHaveChanged = false;
        /// <summary>
        /// Prevents segmentGeneration from occuring until after this initialization is complete.
        /// </summary>        
        internal bool segmentGenerationDisabled = false;

        /// <summary>
        /// Used internally by bounds.
        /// </summary>        
        private Bounds _bounds;
        /// <summary>
        ///  Used internally by the segments property.
        /// </summary>        
        private IList<DSegment2D> _segments;
        /// <summary>
        ///  Used internally by the segments property.
        /// </summary>
        /// <returns></returns>
        internal IList<DSegment2D> GetCachedSegments()
        {
            return _segments;
        }
        /// <summary>
        /// Used internally by the segments property.
        /// </summary>
        /// <param name="value"></param>        
        internal void SetCachedSegments(IList<DSegment2D> value)
        {
            _segments = value;
        }

        #region addition of midpoints/control points and recomputing of looks

        /// <summary>
        /// This hooks those events on changes so as to know when things have changed that would invalidate 
        /// our segments and bounds.
        /// </summary>        
        HookedList<DPoint3D> _midPoints;

        /// <summary>
        /// Typically segments layout like P1->P2, but we could make them have control points in the middle, like:
        /// P1->C1->P2
        /// or several in the middle:
        /// P1->C1->C2->C3->P2        
        /// In CydeDor the C2...CN are called MidPoints.  This can be used to track extra points we put in.
        /// This list requires a special HookedList kind of list, because if you change this list, we want to 
        /// know.
        /// </summary>
        public new HookedList<DPoint3D> MidPoints
        {
            get { return _midPoints; }
            set
            {
                if (value != null)
                {
                    // Removing the handler first means assigning the same list again leaves it
                    // attached only once. A null list is stored without hooking.
                    value.OnChange -= OnMidPointsChanged; // just in case it got hooked several times, first unhook
                    value.OnChange += OnMidPointsChanged;
                }
                _midPoints = value;
            }
        }

        #endregion

        #region IEnumerable implementations

        /// <summary>
        /// Creates the segment enumeration on demand. Can be overridden to add decorations to all the segments.
        /// The variable segmentsHaveChanged is true when we need to recompute this.
        /// </summary>
        /// <returns></returns>
        public virtual IList<DSegment2D> GenerateSegments()
        {
            // With no midpoints the path is the single line P13D->P23D, so Count is 1.
            if (MidPoints.Count == 0)
            {
                var list2 = new List<DSegment2D>();
                list2.Add(new DLine3D(this.P13D, this.P23D));
                return list2;
            }
            // Chains from P13D through each midpoint in order. The last midpoint is P23D, so the
            // chain needs no closing segment. For example, midpoints [A, B] give P1->A and A->B,
            // which is 2 segments.
            var list = new List<DSegment2D>();
            DPoint3D startPoint = this.P13D;
            foreach (var segPoint in MidPoints)
            {
                list.Add(new DLine3D(startPoint, segPoint));
                startPoint = segPoint;
            }
            return list;
        }

        /// <summary>
        /// Creates the segment one-ended distance line enumeration on demand, and iterates over these.
        /// Can be overridden to add decorations to all the segments.
        /// The variable segmentsHaveChanged is true when we need to recompute this.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<DSegment2D> GetEnumerator()
        {
            // Segments are regenerated only when marked changed and generation is not disabled.
            // Otherwise the cached list is returned as it stands.
            if (segmentsHaveChanged && !segmentGenerationDisabled)
            {
                SetCachedSegments(GenerateSegments());
            }
            return GetCachedSegments().GetEnumerator();
        }        

        /// <summary>
        /// Super common extension, just moves the stopping point (and midpoints) to a new location.
        /// </summary>
        /// <param name="newPoint"></param>
        public void ExtendTo(DPoint2D newPoint) { MidPoints.Add(new DPoint3D(newPoint)); P2 = newPoint; }
        /// <summary>
        /// Super common extension, just moves the stopping point (and midpoints) to a new location.
        /// </summary>
        /// <param name="newPoint"></param>
        public void ExtendTo(DPoint3D newPoint) { MidPoints.Add(new DPoint3D(newPoint)); P23D = newPoint; }

        #endregion                

        #region Inherited overrides and implementations

        /// <summary>
        /// First point.
        /// </summary>
        public override CydeDor.DPoint2D P1
        {
            get { return base.P1; }
            set
            {
                base.P1 = value;
                // The first segment starts at P1, so both the segments and the bounds are marked
                // as changed.
                segmentsHaveChanged = true;
                boundsHaveChanged = true;
            }
        }
        /// <summary>
        /// The segment layout forms a many ended polyline. This is gives the final segment segments.
        /// </summary>
        public override CydeDor.DPoint2D P2
        {
            get 
            { 
                // Once midpoints exist, the last midpoint is the end point, and base.P2 is no
                // longer read.
                var lastPt = MidPoints.LastOrDefault();
                if (lastPt!= null) return (DPoint2D)lastPt;
                return base.P2; 
            }
            set
            {
                if (MidPoints.Count > 0)
                {
                    // Builds a new point that keeps the old end's Z, so setting the 2D end point
                    // never changes its height. The indexer setter raises OnChange, which marks
                    // segments and bounds as changed.
                    MidPoints[MidPoints.Count - 1] = new DPoint3D(value.X, value.Y, MidPoints[MidPoints.Count - 1].Z);
                }
                else
                {
                    // With an empty list, the end point becomes the first midpoint, so the P2 and
                    // P23D getters return it from then on.
                    MidPoints.Add(new DPoint3D(value));
                    //Z Points are always last (except if there are midpoints.
                    base.P2 = value;
                }

                segmentsHaveChanged = true;
                boundsHaveChanged = true;
            }
        }
        /// <summary>
        /// Z value for the first point.
        /// </summary>
        public override double Z1
        {
            get { return base.Z1; }
            set
            {
                base.Z1 = value;
                segmentsHaveChanged = true;
                boundsHaveChanged = true;
            }
        }

        /// <summary>
        /// Z value for the last point.
        /// </summary>
        public override double Z2
        {
            get
            {
                var lastPt = MidPoints.LastOrDefault();
                if (lastPt != null) return lastPt.Z;
                return base.Z2;
            }
            set
            {
                if (MidPoints.Count > 0)
                {
                    // Changes the Z of the stored point object in place. The list's indexer setter
                    // is not used, so OnChange is not raised; the flags set below are what mark
                    // the change.
                    MidPoints[MidPoints.Count - 1].Z = value;
                }
                else
                {
                    base.Z2 = value;
                    //Z Points are always last (except if there are midpoints.
                }
                segmentsHaveChanged = true;
                boundsHaveChanged = true;
            }
        }

        /// <summary>
        /// First point.
        /// </summary>
        public override DPoint3D P13D
        {
            get { return base.P13D; }
            set
            {
                base.P13D = value;
                segmentsHaveChanged = true;
                boundsHaveChanged = true;
            }
        }

        /// <summary>
        /// Last point.
        /// </summary>
        public override DPoint3D P23D
        {
            get {
                var lastPt = MidPoints.LastOrDefault();
                // Returns a new DPoint3D built from the last midpoint, not the stored object
                // itself.
                return lastPt == null ? base.P23D : new DPoint3D(lastPt);
            }
            set
            {
                if (MidPoints.Count > 0)
                {
                    MidPoints[MidPoints.Count - 1] = new DPoint3D(value);
                }
                else
                {
                    MidPoints.Add(new DPoint3D(value));
                    //Z Points are always last (except if there are midpoints.
                    base.P23D = value;
                }
                segmentsHaveChanged = true;
                boundsHaveChanged = true;
            }
        }

        /// <summary>
        /// Used internally to mark changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        internal void OnMidPointsChanged(object sender, EventArgs args)
        {
            // Raised by HookedList on add, insert, remove or index set; marks the cached segments
            // and bounds as changed.
            boundsHaveChanged = true;
            segmentsHaveChanged = true;
        }

        /// <summary>
        /// Frequently used routine to compute bounds of a list of segments.
        /// </summary>
        /// <returns></returns>
        public override Bounds Bounds
        {
            get
            {
                // Bounds are recomputed only when a change is flagged; otherwise the stored value
                // is returned.
                if (boundsHaveChanged)
                {
                    _bounds = CydeDor.Bounds.GetBounds(this);
                }
                return _bounds;
            }
        }

        /// <summary>
        /// Makes a new copy of this segment.
        /// </summary>
        /// <returns></returns>
        public override DSegment2D Duplicate()
        {
            var outVal = new EnumerableSegment();
            // Assigning through the property hooks the new list's OnChange to the copy, not to
            // this instance.
            outVal.MidPoints = new HookedList<DPoint3D>(this.MidPoints.Select(p => new DPoint3D(p)));
            return outVal;
        }
        #endregion

        #region Boring extensions to lists to track change in segments
        /// <summary>
        /// Typically segments layout like P1->P2, but we could make them have control points in the middle, like:
        /// P1->C1->P2
        /// or several in the middle:
        /// P1->C1->C2->C3->P2        
        /// In CydeDor the C2...CN are called MidPoints.  This is used so if you change a midpoint, 
        /// someone knows to recompute the segments.        
        /// </summary>
        /// <typeparam name="T"></typeparam>
        [Serializable]
        public partial class HookedList<T> : List<T>
        {
            /// <summary>
            /// Whenever a point is added to the list, this will be called, so that someone can 
            /// recompute the segments or whatever. Note that the new point will NOT be added until after 
            /// the function is called, so you can tell what it was before..
            /// </summary>
            public event EventHandler OnAdd;
            /// <summary>
            /// Whenever a point is removed to the list, this will be called, so that someone can 
            /// recompute the segments or whatever. Note that the new point will NOT be removed until after 
            /// the function is called, so you can tell what it was before..
            /// </summary>            
            public event EventHandler OnRemove;
            /// <summary>
            /// Whenever a point is added or removed or set to the list, this will be called, 
            /// so that someone can recompute the segments or whatever.
            /// </summary>
            public event EventHandler OnChange;
            /// <summary>
            /// Add item to the list, calling any relevant events.
            /// </summary>
            /// <param name="item"></param>
            public new void Add(T item)
            {
                // Handlers run before the item is added, so they still see the list as it was.
                // Only Add, Insert, Remove and the indexer setter raise events. Calls made through
                // a List<T> or IList<T> reference, and members such as AddRange, RemoveAt or
                // Clear, change the list silently, because these members hide the base ones rather
                // than override them.
                if (OnAdd != null) OnAdd(this, null);
                if (OnChange != null) OnChange(this, null);
                base.Add(item);
            }

            /// <summary>
            /// Insert item into the list, calling any relevant events.
            /// </summary>
            /// <param name="index"></param>
            /// <param name="item"></param>
            public new void Insert(int index, T item)
            {
                if (OnAdd != null) OnAdd(this, null);
                if (OnChange != null) OnChange(this, null);
                base.Insert(index, item);
            }

            /// <summary>
            /// Remove item from the list, calling any relevant events.
            /// </summary>
            /// <param name="item"></param>
            public new void Remove(T item)
            {
                // Fires even when the item is not in the list and nothing is removed.
                if (OnRemove != null) OnRemove(this, null);
                if (OnChange != null) OnChange(this, null);
                base.Remove(item);
            }

            /// <summary>
            /// Set an index in the list
            /// </summary>
            /// <param name="value"></param>
            /// <param name="index"></param>
            /// <returns></returns>
            public new T this[int index]
            {
                get { return base[index]; }
                set
                {
                    // Unlike Add, OnChange fires after the assignment, so handlers see the new
                    // value.
                    base[index] = value;
                    if (OnChange != null) OnChange(this, null);
                }
            }
        }

        #endregion


        #region The rest of IEnumerable

        /// <summary>
        /// Creates the segment one-ended distance line enumeration on demand, and iterates over these.
        /// Can be overridden to add decorations to all the segments.
        /// The variable segmentsHaveChanged is true when we need to recompute this.
        /// </summary>
        /// <returns></returns>
        IEnumerator<DSegment2D> IEnumerable<DSegment2D>.GetEnumerator()
        {
            if (segmentsHaveChanged && !segmentGenerationDisabled)
            {
                SetCachedSegments(GenerateSegments());
            }
            return GetCachedSegments().GetEnumerator();
        }        

        /// <summary>
        /// Creates the segment one-ended distance line enumeration on demand, and iterates over these.
        /// Can be overridden to add decorations to all the segments.
        /// The variable segmentsHaveChanged is true when we need to recompute this.
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            if (segmentsHaveChanged && !segmentGenerationDisabled)
            {
                SetCachedSegments(GenerateSegments());
            }
            return GetCachedSegments().GetEnumerator();
        }        
        #endregion

        /// <summary>
        /// Returns the location of the element in the list.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndexOf(DSegment2D item)
        {
            // Reads the cached list as it stands, without regenerating it first.
            return GetCachedSegments().IndexOf(item);
        }
        /// <summary>
        /// Returns the segment at the given index.
        /// </summary>
        /// <param name="index"></param>
        public DSegment2D this[int index]
        {
            get
            {
                if (segmentsHaveChanged && !segmentGenerationDisabled)
                {
                    SetCachedSegments(GenerateSegments());
                }
                return GetCachedSegments()[index];
            }
        }
        /// <summary>
        /// Returns if the list contains a given segment
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(DSegment2D item)
        {
            // Reads the cached list as it stands, without regenerating it first.
            return GetCachedSegments().Contains(item);
        }
        /// <summary>
        /// Copies this over the array starting at the begin-index
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(DSegment2D[] array, int arrayIndex)
        {
            if (segmentsHaveChanged && !segmentGenerationDisabled)
            {
                SetCachedSegments(GenerateSegments());
            }
            GetCachedSegments().CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// Number of segs we have.
        /// </summary>
        public int Count
        {
            get
            {
                // Regenerates first, so Count is 1 with no midpoints and otherwise equals the
                // number of midpoints.
                if (segmentsHaveChanged && !segmentGenerationDisabled)
                {
                    SetCachedSegments(GenerateSegments());
                }
                return GetCachedSegments().Count;
            }
        }
        /// <summary>
        /// Returns if we are read only or not.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // Reports on the cached list, not on the midpoint list.
                return GetCachedSegments().IsReadOnly;
            }
        }
    }
}
