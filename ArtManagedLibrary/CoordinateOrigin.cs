using System;

namespace ArtManagedLibrary
{
    /// <summary>
    /// The low bit selects the Z reference: 0 is the top and 1 is the bottom. For example, NEBottom
    /// is 7, which is 6 + 1.
    /// </summary>
    [Serializable]
    /// <summary>
    /// Odd values (1, 3, 5,...) are the bottom of a block
    /// Even values (0, 2, 4,...) are the top of a block
    /// </summary>
    public enum CoordinateOrigin
    {
        SWTop           = 0,
        NWTop           = 2,
        SETop           = 4,
        NETop           = 6,
        CenterTop       = 8,
        SWBottom        = 1,
        NWBottom        = 3,
        SEBottom        = 5,
        NEBottom        = 7,
        CenterBottom    = 9
    }
}
