using System;
using System.Drawing;

namespace ArtTouch
{
    /// <summary>
    /// One file of the FileList: its path, the text shown for it and its icon.
    /// </summary>
    public class FileInformation
    {
        string _sPath = String.Empty;
        string _sText = String.Empty;
        Icon _ico = null;

        public FileInformation() { }

        /// <summary>
        /// Full path of the file.
        /// </summary>
        public string FilePath
        {
            get { return _sPath; }
            set { _sPath = value; }
        }

        /// <summary>
        /// The file name with its extension, without the folder.
        /// </summary>
        public string ShortFileName
        {
            get { return System.IO.Path.GetFileName(_sPath); }
        }

        /// <summary>
        /// The extension with its dot, e.g. ".dxf".
        /// </summary>
        public string FileExtension
        {
            get { return System.IO.Path.GetExtension(_sPath); }
        }

        public string Text
        {
            get { return _sText; }
            set { _sText = value; }
        }

        /// <summary>
        /// The icon the list draws for the file.
        /// </summary>
        public Icon DisplayIcon
        {
            get { return _ico; }
            set { _ico = value; }
        }

        /// <summary>
        /// The large shell icon of the file's type.
        /// </summary>
        public Icon AssociatedLargeIcon
        {
            get { return IconReader.GetFileIcon(_sPath, IconReader.IconSize.Large, false); }
        }

        /// <summary>
        /// The list box shows and searches an item by this text.
        /// </summary>
        public override string ToString()
        {
            return _sText;
        }
    }
}
