using System;

namespace ArtDataSet
{
    /// <summary>Unit conversions used by the thread-mill lead-ins.</summary>
    internal static class Physics
    {
        /// <summary>Radians in one degree: degrees * Degrees2Radians gives radians.</summary>
        internal const double Degrees2Radians = Math.PI / 180.0;
    }
}
