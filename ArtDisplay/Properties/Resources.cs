using System.Drawing;
using System.IO;

namespace ArtDisplay.Properties
{
    /// <summary>
    /// FormDisplay's images and the zoom-window cursor. The art is not in the tree: each image is a
    /// blank placeholder of its size (Large 32x32, Small 16x16) and the cursor a blank 32x32 cursor.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Blank(int size)
        {
            return new Bitmap(size, size);
        }

        internal static Bitmap BackViewLarge { get { return Blank(32); } }
        internal static Bitmap BackViewSmall { get { return Blank(16); } }
        internal static Bitmap BottomViewLarge { get { return Blank(32); } }
        internal static Bitmap BottomViewSmall { get { return Blank(16); } }
        internal static Bitmap FrontViewLarge { get { return Blank(32); } }
        internal static Bitmap FrontViewSmall { get { return Blank(16); } }
        internal static Bitmap IsoNELarge { get { return Blank(32); } }
        internal static Bitmap IsoNESmall { get { return Blank(16); } }
        internal static Bitmap IsoNWLarge { get { return Blank(32); } }
        internal static Bitmap IsoNWSmall { get { return Blank(16); } }
        internal static Bitmap IsoSELarge { get { return Blank(32); } }
        internal static Bitmap IsoSESmall { get { return Blank(16); } }
        internal static Bitmap IsoSWLarge { get { return Blank(32); } }
        internal static Bitmap IsoSWSmall { get { return Blank(16); } }
        internal static Bitmap LeftViewLarge { get { return Blank(32); } }
        internal static Bitmap LeftViewSmall { get { return Blank(16); } }
        internal static Bitmap OrbitDownLarge { get { return Blank(32); } }
        internal static Bitmap OrbitDownSmall { get { return Blank(16); } }
        internal static Bitmap OrbitLarge { get { return Blank(32); } }
        internal static Bitmap OrbitLeftLarge { get { return Blank(32); } }
        internal static Bitmap OrbitLeftSmall { get { return Blank(16); } }
        internal static Bitmap OrbitRightLarge { get { return Blank(32); } }
        internal static Bitmap OrbitRightSmall { get { return Blank(16); } }
        internal static Bitmap OrbitSmall { get { return Blank(16); } }
        internal static Bitmap OrbitUpLarge { get { return Blank(32); } }
        internal static Bitmap OrbitUpSmall { get { return Blank(16); } }
        internal static Bitmap PanLarge { get { return Blank(32); } }
        internal static Bitmap PanSmall { get { return Blank(16); } }
        internal static Bitmap PlanViewLarge { get { return Blank(32); } }
        internal static Bitmap PlanViewSmall { get { return Blank(16); } }
        internal static Bitmap RightViewLarge { get { return Blank(32); } }
        internal static Bitmap RightViewSmall { get { return Blank(16); } }
        internal static Bitmap SlideDownLarge { get { return Blank(32); } }
        internal static Bitmap SlideDownSmall { get { return Blank(16); } }
        internal static Bitmap SlideLeftLarge { get { return Blank(32); } }
        internal static Bitmap SlideLeftSmall { get { return Blank(16); } }
        internal static Bitmap SlideRightLarge { get { return Blank(32); } }
        internal static Bitmap SlideRightSmall { get { return Blank(16); } }
        internal static Bitmap SlideUpLarge { get { return Blank(32); } }
        internal static Bitmap SlideUpSmall { get { return Blank(16); } }
        internal static Bitmap YawLeftLarge { get { return Blank(32); } }
        internal static Bitmap YawLeftSmall { get { return Blank(16); } }
        internal static Bitmap YawRightLarge { get { return Blank(32); } }
        internal static Bitmap YawRightSmall { get { return Blank(16); } }
        internal static Bitmap ZoomExtentsLarge { get { return Blank(32); } }
        internal static Bitmap ZoomExtentsSmall { get { return Blank(16); } }
        internal static Bitmap ZoomInLarge { get { return Blank(32); } }
        internal static Bitmap ZoomInSmall { get { return Blank(16); } }
        internal static Bitmap ZoomOutLarge { get { return Blank(32); } }
        internal static Bitmap ZoomOutSmall { get { return Blank(16); } }
        internal static Bitmap ZoomSelectionLarge { get { return Blank(32); } }
        internal static Bitmap ZoomSelectionSmall { get { return Blank(16); } }
        internal static Bitmap ZoomSheetLarge { get { return Blank(32); } }
        internal static Bitmap ZoomSheetSmall { get { return Blank(16); } }
        internal static Bitmap ZoomWindowLarge { get { return Blank(32); } }
        internal static Bitmap ZoomWindowSmall { get { return Blank(16); } }

        /// <summary>A blank cursor file: 32x32, one bit per pixel, every pixel transparent.</summary>
        internal static byte[] ZoomWindowCursor
        {
            get
            {
                const int size = 32;
                const int rowBytes = size / 8;
                int maskBytes = rowBytes * size;
                int imageBytes = 40 + 8 + 2 * maskBytes;
                using (MemoryStream ms = new MemoryStream())
                using (BinaryWriter w = new BinaryWriter(ms))
                {
                    // The file header: reserved, type 2 (cursor), one image.
                    w.Write((short)0); w.Write((short)2); w.Write((short)1);
                    // The image entry: size, colours, hot spot (0,0), bytes, offset.
                    w.Write((byte)size); w.Write((byte)size); w.Write((byte)0); w.Write((byte)0);
                    w.Write((short)0); w.Write((short)0); w.Write(imageBytes); w.Write(22);
                    // The bitmap header: the height counts the colour and the transparency masks.
                    w.Write(40); w.Write(size); w.Write(size * 2); w.Write((short)1); w.Write((short)1);
                    w.Write(0); w.Write(2 * maskBytes); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
                    // Two palette entries, black and white.
                    w.Write(0); w.Write(0x00FFFFFF);
                    // The colour mask all black, the transparency mask all set.
                    w.Write(new byte[maskBytes]);
                    byte[] and = new byte[maskBytes];
                    for (int i = 0; i < and.Length; i++)
                        and[i] = 0xFF;
                    w.Write(and);
                    w.Flush();
                    return ms.ToArray();
                }
            }
        }
    }
}
