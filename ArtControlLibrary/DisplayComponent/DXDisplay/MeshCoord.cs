/*
 * Holds a mutable 3D coordinate as three floats, set together by the constructor and read or
 * changed one at a time through X, Y and Z.
 */
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public class MeshCoord
    {
        private float xc, yc, zc;

        public MeshCoord(float xc, float yc, float zc) 
        { 
            this.xc = xc;
            this.yc = yc;
            this.zc = zc;
        }

        public float X
        {
            get { return xc; }
            set { xc = value; }
        }

        public float Y
        {
            get { return yc; }
            set { yc = value; }
        }

        public float Z
        {
            get { return zc; }
            set { zc = value; }
        }
    }
}
