using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ArtTouch
{
	public class IconReader
	{
		#region icon reader enumerations

		public enum FolderType
		{
			Open,
			Closed
		}

		public enum IconSize
		{
			Large,
			Small
		}
		#endregion

		public static Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
		{
			Shell32.SHFILEINFO shfi = new Shell32.SHFILEINFO();
			uint flags = Shell32.SHGFI_ICON | Shell32.SHGFI_USEFILEATTRIBUTES;

			if (true == linkOverlay) flags += Shell32.SHGFI_LINKOVERLAY;
			
			// Check the size specified for return. 
			if (IconSize.Small == size)
			{flags += Shell32.SHGFI_SMALLICON;}
			else
			{flags += Shell32.SHGFI_LARGEICON;}

			// With SHGFI_USEFILEATTRIBUTES the shell chooses the icon by name and extension alone,
			// so the file need not exist.
			Shell32.SHGetFileInfo(name, Shell32.FILE_ATTRIBUTE_NORMAL, ref shfi,
				(uint) Marshal.SizeOf(shfi), flags);

			
			// Copy (clone) the returned icon to a new object, thus allowing us to clean-up properly
			Icon icon = (Icon) Icon.FromHandle(shfi.hIcon).Clone();
			// The shell handle must be destroyed after cloning, or every call leaks a GDI icon
			// handle.
			User32.DestroyIcon( shfi.hIcon );		// Cleanup
			return icon;
		}

		//Provides a large or small icon for a given folder. Folders have two 
		//states (open/closed), either of which can be provided.

		public static Icon GetFolderIcon(IconSize size, FolderType folderType)
		{
			uint flags = Shell32.SHGFI_ICON | Shell32.SHGFI_USEFILEATTRIBUTES;

			if (FolderType.Open == folderType)
			{
				flags += Shell32.SHGFI_OPENICON;
				flags += Shell32.SHGFI_SELECTED;
			}

			if (IconReader.IconSize.Small == size)
			{
				flags += Shell32.SHGFI_SMALLICON;
			}
			else
			{
				flags += Shell32.SHGFI_LARGEICON;
			}
			// Get the folder icon
			Shell32.SHFILEINFO shfi = new Shell32.SHFILEINFO();
			// Any existing folder would do; Program Files is used only as a path that gives the
			// standard folder icon.
			Shell32.SHGetFileInfo(
				Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
				Shell32.FILE_ATTRIBUTE_DIRECTORY , 
				ref shfi,
				(uint) Marshal.SizeOf(shfi), 
				flags);	
			Icon.FromHandle(shfi.hIcon);
			// Now clone the icon, so that it can be successfully stored in an ImageList
			Icon icon = (Icon) Icon.FromHandle(shfi.hIcon).Clone();
			User32.DestroyIcon( shfi.hIcon );		// Cleanup
			return icon;
		}
	}
}
