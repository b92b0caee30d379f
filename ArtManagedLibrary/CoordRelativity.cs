/*
 * Selects whether coordinates are absolute or relative between start and end points.
 */
using System;

namespace ArtManagedLibrary
{
    [Serializable]
    public enum CoordRelativity
    {
        Absolute,
        StartToEnd,
        EndToStart,
        UnsignedStartToEnd
    }
}
