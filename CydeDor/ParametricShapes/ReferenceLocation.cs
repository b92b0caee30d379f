namespace CydeDor.ParametricShapes
{
    /// <summary>
    /// Specifies the point within a <see cref="Shape"/> that is located at a given
    /// coordinate.
    /// </summary>
    public enum ReferenceLocation
    {
        /// <summary>
        /// The top left corner of the <see cref="Shape"/> is located at the specified 
        /// coordinate.
        /// </summary>
        TL = 1,
        /// <summary>
        /// The centre of the top edge of the <see cref="Shape"/> is located at the specified 
        /// coordinate.
        /// </summary>
        TC = 2,
        /// <summary>
        /// The top right corner of the <see cref="Shape"/> is located at the specified 
        /// coordinate.
        /// </summary>
        TR = 3,
        /// <summary>
        /// The centre of the left edge of the <see cref="Shape"/> is located at the specified 
        /// coordinate.
        /// </summary>
        CL = 4,
        /// <summary>
        /// The centre point of the <see cref="Shape"/> is located at the specified 
        /// coordinate.
        /// </summary>
        CC = 5,
        /// <summary>
        /// The centre of the right edge of the <see cref="Shape"/> is located at the specified 
        /// coordinate.
        /// </summary>
        CR = 6,
        /// <summary>
        /// The lower left corner of the <see cref="Shape"/> is located at the specified 
        /// coordinate.
        /// </summary>
        BL = 7,
        /// <summary>
        /// The centre of the bottom edge of the <see cref="Shape"/> is located at the specified 
        /// coordinate.
        /// </summary>
        BC = 8,
        /// <summary>
        /// The lower right corner of the <see cref="Shape"/> is located at the specified 
        /// coordinate.
        /// </summary>
        BR = 9,
        /// <summary>The same as <see cref="TL"/>.</summary>
        TopLeft = TL,
        /// <summary>The same as <see cref="TC"/>.</summary>
        TopCenter = TC,
        /// <summary>The same as <see cref="TR"/>.</summary>
        TopRight = TR,
        /// <summary>The same as <see cref="CL"/>.</summary>
        MiddleLeft = CL,
        /// <summary>The same as <see cref="CC"/>.</summary>
        Center = CC,
        /// <summary>The same as <see cref="CR"/>.</summary>
        MiddleRight = CR,
        /// <summary>The same as <see cref="BL"/>.</summary>
        LowerLeft = BL,
        /// <summary>The same as <see cref="BC"/>.</summary>
        LowerCenter = BC,
        /// <summary>The same as <see cref="BR"/>.</summary>
        LowerRight = BR
    }

    /// <summary>
    /// The two-letter names of the reference locations. Each location has two names (TL and
    /// TopLeft), so the shapes read the two-letter one here rather than through ToString.
    /// </summary>
    public static class ReferenceLocationNames
    {
        private static readonly string[] codes = { "TL", "TC", "TR", "CL", "CC", "CR", "BL", "BC", "BR" };

        /// <summary>
        /// Gets the two-letter name of the location: T, C or B, then L, C or R.
        /// </summary>
        public static string Code(this ReferenceLocation location)
        {
            return codes[(int)location - 1];
        }
    }
}
