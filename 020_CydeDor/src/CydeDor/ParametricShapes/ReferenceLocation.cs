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
        BR = 9
    }
}
