// Stands in for 009_ArtSelect's Properties.Resources (its cursors), which FormNesting (021) loads in its
// constructor, until 009 comes into the build: drop this file when 009's Resources.Designer.cs is compiled.
// The cursors are blank 16x16 placeholders.
using System.Drawing;
using System.IO;

namespace ArtSelect.Properties
{
    internal static class Resources
    {
        public static byte[] RotateCursor { get { return BlankCursor(); } }
        public static byte[] AddToSelectionCursor { get { return BlankCursor(); } }
        public static byte[] CopySelectionCursor { get { return BlankCursor(); } }
        public static Bitmap PadlockCursor { get { return new Bitmap(16, 16); } }

        /// <summary>A 16x16 monochrome .cur file, all transparent, hot spot in the middle.</summary>
        private static byte[] BlankCursor()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            w.Write((short)0); w.Write((short)2); w.Write((short)1);
            w.Write((byte)16); w.Write((byte)16); w.Write((byte)2); w.Write((byte)0);
            w.Write((short)8); w.Write((short)8);
            w.Write(40 + 8 + 64 + 64); w.Write(22);
            w.Write(40); w.Write(16); w.Write(32); w.Write((short)1); w.Write((short)1);
            w.Write(0); w.Write(64 + 64); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
            w.Write(0); w.Write(0x00FFFFFF);
            for (int i = 0; i < 64; i++) w.Write((byte)0);
            for (int i = 0; i < 64; i++) w.Write((byte)0xFF);
            w.Flush();
            return stream.ToArray();
        }
    }
}
