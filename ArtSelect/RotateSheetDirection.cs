/*
 * Two-value enum with explicit numbers 0 and 1.
 */
namespace ArtSelect
{
    public enum RotateSheetDirection
    {
        /// <summary>
        /// Being zero, this is the enum's default value.
        /// </summary>
        CCW = 0,
        CW = 1
    }
}
