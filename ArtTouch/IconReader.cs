using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace ArtTouch
{
    /// <summary>
    /// Reads shell icons. The returned Icon objects belong to the caller.
    /// </summary>
    public class IconReader
    {
        public enum IconSize { Large = 0, Small = 1 }
        public enum FolderType { Open = 0, Closed = 1 }

        public static System.Drawing.Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
        {
            Shell32.SHFILEINFO shfi = new Shell32.SHFILEINFO();
            // With SHGFI_USEFILEATTRIBUTES the shell does not open the file, so only the extension
            // of the name matters and the file need not exist.
            uint flags = Shell32.SHGFI_ICON | Shell32.SHGFI_USEFILEATTRIBUTES;

            // Flags are combined by addition, which acts like OR only while each flag is added
            // once.
            if (true == linkOverlay)
                flags += Shell32.SHGFI_LINKOVERLAY;

            /* Check the size specified for return. */
            if (IconSize.Small == size)
                flags += Shell32.SHGFI_SMALLICON;
            else
                flags += Shell32.SHGFI_LARGEICON;

            Shell32.SHGetFileInfo(
                name,
                Shell32.FILE_ATTRIBUTE_NORMAL,
                ref shfi,
                (uint)Marshal.SizeOf(shfi),
                flags
            );

            // Copy (clone) the returned icon to a new object, thus allowing us to clean-up properly
            System.Drawing.Icon icon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(shfi.hIcon).Clone();
            // The clone keeps its own copy, so the shell's handle must be destroyed here;
            // SHGFI_ICON hands that handle to the caller.
            User32.DestroyIcon(shfi.hIcon);    // Cleanup

            return icon;
        }

        public static System.Drawing.Icon GetFolderIcon(IconSize size, FolderType folderType)
        {
            uint flags = Shell32.SHGFI_ICON | Shell32.SHGFI_USEFILEATTRIBUTES;

            if (FolderType.Open == folderType)
            {
                flags += Shell32.SHGFI_OPENICON;
                flags += 0x10000;    // SHGFI_SELECTED
            }

            /* Check the size specified for return. */
            if (IconSize.Small == size)
                flags += Shell32.SHGFI_SMALLICON;
            else
                flags += Shell32.SHGFI_LARGEICON;

            // Get the folder icon
            Shell32.SHFILEINFO shfi = new Shell32.SHFILEINFO();
            // The Program Files path serves only as a folder name. With the directory attribute
            // and SHGFI_USEFILEATTRIBUTES, the generic folder icon is returned.
            Shell32.SHGetFileInfo(
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles),
                Shell32.FILE_ATTRIBUTE_DIRECTORY,
                ref shfi,
                (uint)Marshal.SizeOf(shfi),
                flags
            );

            System.Drawing.Icon.FromHandle(shfi.hIcon);    // Load the icon from an HICON handle

            // Now clone the icon, so that it can be successfully stored in an ImageList
            System.Drawing.Icon icon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(shfi.hIcon).Clone();
            // The handle is destroyed only after cloning, because the ImageList keeps the clone.
            User32.DestroyIcon(shfi.hIcon);             // Cleanup
            return icon;
        }
    }
}
