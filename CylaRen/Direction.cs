/*
 * Signed values around Still at zero, with RV and FFD at magnitude two.
 */
#pragma warning disable 1591

namespace CylaRen
{
    public enum Direction
    {
        RV = -2,
        Backward = -1,
        Still = 0,
        Forward = 1,
        FFD = 2,
    }
}
