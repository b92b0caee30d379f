/*
 * Stores a screen position as two public float fields, both set by the constructor.
 */
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public struct MousePoint
    {
        public MousePoint(float X, float Y)
        {
            screenX = X;
            screenY = Y;
        }

        public float screenX;
        public float screenY;
    }
}
