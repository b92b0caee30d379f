/*
 * Chooses whether a twips measurement is horizontal or vertical.
 */
#pragma warning disable 1591

namespace CylaRen
{
    public enum TwipsMeasureDirection
    {
        Horizontal,
        Vertical,
    }
}
