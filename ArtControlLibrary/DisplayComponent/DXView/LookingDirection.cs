/*
 * Names the viewing directions, numbered from WORLDPLAN at zero upward, with EXTENTS, WORKSHEET
 * and NOTDEFINED given negative values below it.
 */
namespace ArtControlLibrary.DisplayComponent.DXView
{
    public enum LookingDirection : int
    {
        EXTENTS = -3,
        WORKSHEET = -2,
        NOTDEFINED = -1,
        WORLDPLAN = 0,
        LEFT = 1,
        FRONT = 2,
        BOTTOM = 3,
        BACK = 4,
        RIGHT = 5,
        ISOMETRIC_SE = 6,
        ISOMETRIC_SW = 7,
        ISOMETRIC_NE = 8,
        ISOMETRIC_NW = 9,
        ISOMETRIC_NEGSE = 10,
        ISOMETRIC_NEGSW = 11,
        ISOMETRIC_NEGNE = 12,
        ISOMETRIC_NEGNW = 13,
    }
}
