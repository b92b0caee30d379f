/*
 * Wraps a polyline, a line mesh or any other entity behind one Bounds property, remembers which
 * constructor was used, and forwards to that object's own Bounds.
 */
using System;
using CydeDor;

namespace ArtManagedLibrary.OldDXF {
    [System.CLSCompliant(false)]
    public class LocateableObject {

        /// <summary>
        /// Only the field that matches type is assigned; the other two stay null.
        /// </summary>
        public DXFEntity entity;
        public DXFPolyline polyline;
        public DXFLineMesh linemesh;

        private LocateableType type;

        /// <summary>
        /// The compiler picks the constructor by the argument's compile-time type. The argument
        /// must not be null, because Bounds reads through it.
        /// </summary>
        public LocateableObject(DXFEntity @object)
        {
            entity = @object;
            type = LocateableType.Other;
        }
        public LocateableObject(DXFPolyline @object)
        {
            polyline = @object;
            type = LocateableType.Polyline;
        }
        public LocateableObject(DXFLineMesh @object)
        {
            linemesh = @object;
            type = LocateableType.LineMesh;
        }
        public enum LocateableType
        {
            Polyline,
            LineMesh,
            Other
        }

        public LocateableType getType()
        {
            return type;
        }
        public Bounds Bounds
        {
            get
            {
                switch (type)
                {
                    case LocateableType.LineMesh:
                        return linemesh.Bounds;
                    case LocateableType.Polyline:
                        return polyline.Bounds;
                    case LocateableType.Other:
                        return entity.Bounds;
                }
                // Reached only if type holds a value outside the three listed cases; returns an
                // empty box at the origin.
                return new Bounds(0, 0, 0, 0, 0, 0);
            }
        }
    }
}
