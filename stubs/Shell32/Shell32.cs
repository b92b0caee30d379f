// Stand-in for the shell32.dll SHGetFileInfo P/Invoke class (Shell32) that 011's IconReader calls
// for file and folder icons. There is no shell on Mono: the icon is made with System.Drawing, from
// Icon.ExtractAssociatedIcon for a file that exists, else a blank placeholder of the asked size.
// The handle given back is a real icon handle (Bitmap.GetHicon); IconReader frees it through
// User32.DestroyIcon, which stubs/User32/App.config maps onto libgdiplus.
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace ArtTouch
{
    public class Shell32
    {
        public const uint SHGFI_ICON = 0x000000100;
        public const uint SHGFI_LINKOVERLAY = 0x000008000;
        public const uint SHGFI_LARGEICON = 0x000000000;
        public const uint SHGFI_SMALLICON = 0x000000001;
        public const uint SHGFI_OPENICON = 0x000000002;
        public const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;

        public const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;
        public const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        /// <summary>
        /// Fills hIcon when SHGFI_ICON is asked for: 16 pixels with SHGFI_SMALLICON, else 32.
        /// Returns zero when no icon was asked for.
        /// </summary>
        public static IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags)
        {
            if ((uFlags & SHGFI_ICON) == 0)
                return IntPtr.Zero;

            int size = (uFlags & SHGFI_SMALLICON) != 0 ? 16 : 32;
            Bitmap image = null;
            if ((dwFileAttributes & FILE_ATTRIBUTE_DIRECTORY) == 0 && !string.IsNullOrEmpty(pszPath) && File.Exists(pszPath))
            {
                using (Icon associated = Icon.ExtractAssociatedIcon(pszPath))
                using (Bitmap bitmap = associated.ToBitmap())
                    image = new Bitmap(bitmap, size, size);
            }
            if (image == null)
                image = new Bitmap(size, size);

            using (image)
                psfi.hIcon = image.GetHicon();
            psfi.dwAttributes = dwFileAttributes;
            psfi.szDisplayName = Path.GetFileName(pszPath ?? string.Empty);
            return new IntPtr(1);
        }
    }
}
