/*
 * Names ten moves numbered 0 to 9: forward and back, four slides and four orbits. The mixed-case
 * members share those values, so ToString may return either name.
 */
namespace ArtControlLibrary.DisplayComponent.DXView
{
    public enum MovingDirection : int
    {
        FORWARDS = 0,
        BACKWARDS = 1,
        SLIDELEFT = 2,
        SLIDERIGHT = 3,
        SLIDEUP = 4,
        SLIDEDOWN = 5,
        ORBITLEFT = 6,
        ORBITRIGHT = 7,
        ORBITUP = 8,
        ORBITDOWN = 9,
        // The names FormDisplay uses for the same motions.
        Left = SLIDELEFT,
        Right = SLIDERIGHT,
        Up = SLIDEUP,
        Down = SLIDEDOWN,
        OrbitLeft = ORBITLEFT,
        OrbitRight = ORBITRIGHT,
        OrbitUp = ORBITUP,
        OrbitDown = ORBITDOWN,
    }
}
