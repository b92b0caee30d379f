using System.Drawing;

namespace ArtControlLibrary
{
    /// <summary>
    /// The library's images. The art is not in the source, so each one is a blank 16x16
    /// placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static Image Alphabetical
        {
            get { return new Bitmap(16, 16); }
        }

        internal static Image MergeCase
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
