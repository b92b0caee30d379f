/*
 * Identifies which modal output value is meant: an axis coordinate, arc parameter, feedrate or
 * spindle.
 */
namespace ArtManagedLibrary
{
    public enum ModalNumberType
    {
       None = 0,
        MotionX,
        MotionY,
        MotionZ,
        ArcI,
        ArcJ,
        ArcK,
        ArcR,
        ArcB,
        AxisMotion,
        Feedrate,
        FeedrateZ,
        Spindle
    }
}
