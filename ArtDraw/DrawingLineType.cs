/*
 * Names four line segment kinds, each with a fixed integer value.
 */
namespace ArtDraw
{
    public enum DrawingLineType : int
    {
        Line = 0,
        ArcMidPoint = 1,
        ArcEndPoint = 2,
        Spline = 3
    }
}
