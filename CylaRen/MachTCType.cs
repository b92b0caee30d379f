/*
 * Serializable machine types with gaps; Unknown is -1, so a zero default is Manual.
 */
using System;

namespace CylaRen
{
    [Serializable()]
    public enum MachTCType
    {
        Unknown = -1,
        Manual = 0,
        Fixed = 2,
        Rotary = 3,
        RackSwinging = 4,
        RackStatic = 5,
        ToolLifter = 6,
        Special1 = 10,
        Special2 = 11,
        Special3 = 12
    }
}
