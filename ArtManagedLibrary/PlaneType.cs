/*
 * Working plane selection for arcs: XY, ZX or YZ, with XY as zero.
 */
using System;

namespace ArtManagedLibrary
{
    [Serializable]
    public enum PlaneType
    {
        XY = 0,
        ZX,
        YZ
    }
}
