/*
 * Names nine axis letters, with None as the zero default.
 */
#pragma warning disable 1591

namespace CylaRen
{
    public enum AxisType
    {
        None,
        X, Y, Z,
        A, B, C,
        U, V, W,
    }
}
