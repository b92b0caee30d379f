using System;
using System.Drawing;

namespace CylaRen
{
    // Readers of strings and images the code hides. Nothing is decoded: a string is its id as
    // text, an image a blank placeholder.

    public static class DecompileLiterals
    {
        public static string lu(int id)
        {
            return id.ToString();
        }

        public static string GetString_1(Type type, int id)
        {
            return id.ToString();
        }
    }

    public static class aa
    {
        public static string lu(int id)
        {
            return id.ToString();
        }
    }

    /// <summary>
    /// The pendant window's two corner images.
    /// </summary>
    public static class g
    {
        private static Bitmap left = new Bitmap(16, 16);
        private static Bitmap right = new Bitmap(16, 16);

        public static Bitmap hh()
        {
            return left;
        }

        public static Bitmap jh()
        {
            return right;
        }
    }
}
