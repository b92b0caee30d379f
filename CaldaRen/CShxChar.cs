#region using
using System;
#endregion using

namespace CaldaRen
{
    [CLSCompliant(false)]
    public class CShxChar
    {
        public char Code;		// number of bytes needed to contain
        public int nPline;		// count of polylines making up character
        public short Width;		// character width
        public char[] szName;	// character name
        public CHARVER[] Ver = new CHARVER[0];	// vertex array
        public ushort[] PolyPnt = new ushort[0];	// number of vertexes in each polyline

        /// <summary>
        /// Sums the vertex counts of the first nPline polylines. Returns 0 while PolyPnt is empty,
        /// whatever nPline says.
        /// </summary>
        public int NumPoints()
        {
	        int lTotPnt = 0;
	        if (PolyPnt.Length > 0)
	        {
		        for (int i = 0; i < nPline; i++)
		        {
			        lTotPnt = lTotPnt + PolyPnt[(i)];
		        }
	        }
	        return lTotPnt;
        }

        /// <summary>
        /// An empty name leaves szName unchanged.
        /// </summary>
        public void SetName(string szName0)
        {
            int llen = szName0.Length;
            if (llen > 0)
            {
                szName = szName0.ToCharArray();
            }
        }
    }
}
