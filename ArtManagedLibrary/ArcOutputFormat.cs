/*
 * Selects how arc moves are written: I, J, K and R together, IJK only, or R only.
 */
using System;

namespace ArtManagedLibrary
{
    [Serializable]
    public enum ArcOutputFormat
    {
        IJKR = 0,
        IJK,
        R
    }
}
