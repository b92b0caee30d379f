/*
 * Names the three rotation axes, pitch, roll and yaw, numbered 0 to 2.
 */
namespace ArtControlLibrary.DisplayComponent.DXView
{
    public enum OrientationEnum : int
    {
        PITCH = 0,
        ROLL = 1,
        YAW = 2,
    }
}
