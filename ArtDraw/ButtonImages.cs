using System.Drawing;
using System.IO;

namespace ArtDraw
{
    /// <summary>
    /// The button images and cursors of the drawing tools. Their art is not in the tree, so each
    /// image is a blank placeholder of its size and each cursor a blank 32 x 32 cursor file.
    /// </summary>
    internal static class ButtonImages
    {
        // Tool window buttons (DynDrawingTools).
        public static Image arc1 { get { return Blank(16); } }
        public static Image cancel1 { get { return Blank(16); } }
        public static Image circle1 { get { return Blank(16); } }
        public static Image halt32 { get { return Blank(32); } }
        public static Image join2 { get { return Blank(16); } }
        public static Image line1 { get { return Blank(16); } }
        public static Image percent1 { get { return Blank(16); } }
        public static Image spline1 { get { return Blank(16); } }

        // Tool strip of FormDraw.
        public static Image DrawShapeImage() { return Blank(32); }
        public static Image PellShapeImage() { return Blank(16); }
        public static Image ContourShapeImage() { return Blank(32); }
        public static Image ShapeMixingImage() { return Blank(16); }
        public static Image OffsetShapeImage() { return Blank(16); }

        // Shape mixing (DynBooleanTools).
        public static Image SwapIcon() { return Blank(16); }
        public static Image Union() { return Blank(32); }
        public static Image Difference() { return Blank(32); }
        public static Image Exclude() { return Blank(32); }
        public static Image Intersection() { return Blank(32); }

        // Node editing (DynEditingTools).
        public static Image Add() { return Blank(24); }
        public static Image Arc() { return Blank(24); }
        public static Image Break() { return Blank(24); }
        public static Image Chamfer() { return Blank(24); }
        public static Image Connect() { return Blank(24); }
        public static Image Delete() { return Blank(24); }
        public static Image Fillet() { return Blank(24); }
        public static Image Join() { return Blank(24); }
        public static Image Line() { return Blank(24); }
        public static Image Move() { return Blank(24); }
        public static Image SelectShape() { return Blank(24); }
        public static Image Shape() { return Blank(24); }

        // Offset settings (DynOffsetPathSettings): round, sharp, internal and external corners.
        public static Image ay() { return Blank(32); }
        public static Image az() { return Blank(32); }
        public static Image bb() { return Blank(32); }
        public static Image bu() { return Blank(32); }

        // Cursors, as the bytes of a cursor file.
        public static byte[] FreehandCursor() { return BlankCursor(0, 31); }
        public static byte[] LineLengthCursor() { return BlankCursor(0, 0); }
        public static byte[] ArcRadiusCursor() { return BlankCursor(0, 0); }
        public static byte[] JoinCursor() { return BlankCursor(0, 0); }
        public static byte[] SelMouse() { return BlankCursor(0, 0); }
        public static byte[] Default() { return BlankCursor(0, 0); }

        private static Image Blank(int size)
        {
            return new Bitmap(size, size);
        }

        /// <summary>
        /// A 32 x 32 monochrome cursor file whose AND mask is all set, so every pixel shows the
        /// screen behind it.
        /// </summary>
        private static byte[] BlankCursor(short hotX, short hotY)
        {
            const int size = 32;
            const int maskBytes = size * size / 8;
            const int imageBytes = 40 + 8 + maskBytes + maskBytes;
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(stream))
            {
                // File header: reserved, type 2 (cursor), one image.
                w.Write((short)0); w.Write((short)2); w.Write((short)1);
                // Directory entry: width, height, colours, reserved, hot spot, size, offset.
                w.Write((byte)size); w.Write((byte)size); w.Write((byte)0); w.Write((byte)0);
                w.Write(hotX); w.Write(hotY);
                w.Write(imageBytes); w.Write(22);
                // Bitmap header: the height counts the XOR and the AND mask.
                w.Write(40); w.Write(size); w.Write(size * 2); w.Write((short)1); w.Write((short)1);
                w.Write(0); w.Write(maskBytes * 2); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
                // Palette: black and white.
                w.Write(0); w.Write(0x00FFFFFF);
                // XOR mask all clear, AND mask all set.
                w.Write(new byte[maskBytes]);
                byte[] andMask = new byte[maskBytes];
                for (int i = 0; i < andMask.Length; i++) andMask[i] = 0xFF;
                w.Write(andMask);
                w.Flush();
                return stream.ToArray();
            }
        }
    }
}
