using System;
using System.Collections.Generic;
using CydeDor;

namespace ArtDraw
{
    // Constructors of EnumerableSegment, its HookedList and DSpline2D, as their callers use them.

    public partial class EnumerableSegment
    {
        /// <summary>
        /// A segment with no midpoints yet. Its cached segment list starts empty, so enumerating
        /// it while generation is disabled gives no segments (and Bounds gives NoBounds).
        /// </summary>
        public EnumerableSegment()
        {
            MidPoints = new HookedList<DPoint3D>();
            SetCachedSegments(new List<DSegment2D>());
            segmentsHaveChanged = true;
            boundsHaveChanged = true;
        }

        public partial class HookedList<T>
        {
            public HookedList()
            {
            }

            /// <summary>
            /// A list holding the given items; no events are raised for them.
            /// </summary>
            public HookedList(IEnumerable<T> items)
                : base(items)
            {
            }
        }
    }

    public partial class DSpline2D
    {
        /// <summary>
        /// A spline with no points yet.
        /// </summary>
        public DSpline2D()
        {
        }

        /// <summary>
        /// A spline from start to end; the end is its first midpoint, and later points are added
        /// with ExtendTo.
        /// </summary>
        public DSpline2D(DPoint3D start, DPoint3D end)
            : this()
        {
            P13D = new DPoint3D(start);
            P23D = new DPoint3D(end);
        }
    }
}
