using System;

namespace ArtManagedLibrary
{
    [Serializable]
    public enum ArcCenterType
    {
        /// <summary>
        /// Arc center coordinates relative to the point of origin.
        /// </summary>
        Absolute,                       // From point of origin
        VectorFromCenterToStart,        // From center to start
        VectorFromStartToCenter,        // From start to center 
        UnsignedVectorFromStartToCenter,
    }
}
