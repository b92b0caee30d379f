/*
 * Holds a mutable three-component float coordinate. The constructor sets X, Y and Z, and each
 * property reads or writes its backing field with no validation or conversion.
 */
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public class MeshCoord
    {
        public MeshCoord(float xc, float yc, float zc)
        {
            x = xc;
            y = yc;
            z = zc;
        }

        public float X
        {
            get { return x; }
            set { x = value; }
        }

        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        public float Z
        {
            get { return z; }
            set { z = value; }
        }

        private float x;
        private float y;
        private float z;
    }
}
