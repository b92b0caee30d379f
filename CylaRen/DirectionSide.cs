/*
 * Three sides, Left, Centre and Right, numbered zero to two.
 */
#pragma warning disable 1591

namespace CylaRen
{
    public enum DirectionSide
    {
        Left,
        Centre,
        Right,
    }
}
