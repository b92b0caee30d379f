/*
 * Two bias values, Left and Right, each with one alias name.
 */
namespace CydeDor.PathIntersection
{
    public enum BiasType
    {
        Left = 0,
        Right = 1,
        ToLeft = Left,
        LengthOnRight = Right
    }    
}
