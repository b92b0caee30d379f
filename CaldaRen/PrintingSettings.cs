/*
 * Holds printer and label-layout settings and writes them as attributes on a single XML element
 * through IXmlSerializable. The layout file is stored twice, set together by SetLayoutFilePath: as
 * an absolute path and as a path relative to XmlSerialization.ToolShopDir. LayoutFilePath turns
 * the pair back into a usable full path and records the result in LayoutFilePathCached. PrintSize
 * and PrintSource are excluded from automatic serialization, but WriteXml writes their height,
 * width, name and raw kinds explicitly. ReadXml rebuilds them and substitutes defaults for missing
 * attributes.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Drawing.Printing;
using CaldaRen.Barcode;

namespace CaldaRen
{
    [Serializable()]
    public class PrintingSettings : IXmlSerializable
    {
        /// <summary>
        /// Holds the last result returned by LayoutFilePath. It is overwritten on every read of
        /// that property and is null until the first read, or when no path could be built.
        /// </summary>
        public string LayoutFilePathCached = null;
        public string LayoutFileExtension;
        public string PrinterName;
        [XmlIgnore()]
        public PaperSize PrintSize;
        [XmlIgnore()]
        public PaperSource PrintSource;
        public bool PrintLandscape;
        /// <summary>
        /// Written to XML by its enum name and read back case-insensitively.
        /// </summary>
        public BarcodeSymbology LastBarcodeType;
        private string _layoutFileAbsPath;
        private string _layoutFileRelPath;

        /// <summary>
        /// ".btw" and an empty printer name are also what ReadXml uses for missing attributes.
        /// Landscape differs: it is true here, but a missing or invalid attribute in ReadXml leaves
        /// it false.
        /// </summary>
        public PrintingSettings()
        {
            this._layoutFileAbsPath = string.Empty;
            this._layoutFileRelPath = string.Empty;
            this.LayoutFileExtension = ".btw";
            this.PrinterName = string.Empty;
            this.PrintLandscape = true;

            this.PrintSize = new PaperSize();
            this.PrintSource = new PaperSource();
        }
        public string LayoutFileAbsPath  
        {
            get
            {
                return this._layoutFileAbsPath;
            }
        }
        /// <summary>
        /// Only SetLayoutFilePath and ReadXml write the two path fields.
        /// </summary>
        private void SetLayoutFileAbsPath(string AbsPath)
        {
            this._layoutFileAbsPath = AbsPath;
        }

        public string LayoutFileRelPath
        {
            get
            {
                return this._layoutFileRelPath;
            }
        }
        private void SetLayoutFileRelPath(string RelPath)
        {
            this._layoutFileRelPath = RelPath;
        }

        /// <summary>
        /// Resolution order: an empty relative path gives null even if an absolute path is stored.
        /// Otherwise an existing absolute file wins, then an existing relative file, then the
        /// relative path made absolute anyway. File.Exists and GetFullPath resolve the relative
        /// path against the process's current directory, not against ToolShopDir. For example,
        /// relative Layouts\a.btw with a missing absolute file yields the current directory plus
        /// Layouts\a.btw, whether or not that file exists.
        /// </summary>
        public string LayoutFilePath
        {
            get
            {
                if ((this.LayoutFileRelPath == null) || (this.LayoutFileRelPath.Length == 0))
                    return null;
                if (File.Exists(this.LayoutFileAbsPath))
                    return this.LayoutFilePathCached = this.LayoutFileAbsPath;
                if (File.Exists(this.LayoutFileRelPath))
                    return this.LayoutFilePathCached = Path.GetFullPath(this.LayoutFileRelPath);

                // Reached when neither file exists. GetFullPath still builds a path, and a path it
                // rejects makes the result and the cached value null.
                try
                {
                    return this.LayoutFilePathCached = Path.GetFullPath(this.LayoutFileRelPath);
                }
                catch
                {
                    return this.LayoutFilePathCached = null;
                }
            }
        }
        /// <summary>
        /// Sets LayoutFilePath, converting it from absolute to relative 
        /// and vice-versa if it belongs to ToolShop Dir.
        /// NOTE: The conversion to relative path will work only if the AbsPath 
        /// is indeed inside the ToolShop Dir or its subdirectories.
        /// </summary>
        /// <param name="FilePath"></param>
        public void SetLayoutFilePath(string FilePath)
        {
            // The input is normalized to a full path first. Any failure becomes an
            // ArgumentException, and the original exception is not kept.
            try
            {
                FilePath = Path.GetFullPath(FilePath);
            }
            catch (Exception)
            {
                throw new ArgumentException(
                    "Den angivne fil sti er ugyldig; kunne ikke oprette FullPath (endnu etiketten er sat)");
            }

            string CurDirPath = XmlSerialization.ToolShopDir;

            // MakeRelativeUri produces a forward-slash, percent-escaped relative URI, which
            // UnescapeDataString turns back into plain text (for example %20 becomes a space). The
            // base's last segment counts as a directory only when ToolShopDir ends in a separator.
            // A file on another drive yields an absolute URI string rather than a relative one.
            Uri ToolShopBaseUri = new Uri(CurDirPath);

            SetLayoutFileRelPath(Uri.UnescapeDataString(ToolShopBaseUri.MakeRelativeUri(new Uri(FilePath)).ToString()));
            SetLayoutFileAbsPath(Path.GetFullPath(FilePath));
        }

        #region IXmlSerializable Members
        /// <summary>
        /// Returns null, since
        /// "You do not typically implement this method when you are creating 
        /// classes that implement the IXmlSerializable interface."
        /// - http://msdn.microsoft.com/en-us/library/ms225979(VS.80).aspx
        /// </summary>
        /// <returns></returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            // Returns null; ReadXml and WriteXml rely on attribute names alone.
            return null;
        }

        /// <summary>
        /// Writes attributes onto the element that XmlSerializer has already opened. ReadXml reads
        /// every value by attribute name, so the order here does not matter.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteAttributeString("AbsLayoutFilePath", this.LayoutFileAbsPath);
            writer.WriteAttributeString("RelLayoutFilePath", this.LayoutFileRelPath);
            writer.WriteAttributeString("PrintLandscape", this.PrintLandscape.ToString());
            writer.WriteAttributeString("PrinterName", this.PrinterName);
            writer.WriteAttributeString("LayoutFileExtension", this.LayoutFileExtension);
            // A null PrintSize or PrintSource is replaced with a default object on this instance
            // before writing, so the property reads below do not hit null.
            if (this.PrintSize == null)
                this.PrintSize = new PaperSize();
            writer.WriteAttributeString("PaperSizeHeight", this.PrintSize.Height.ToString());
            writer.WriteAttributeString("PaperSizeWidth", this.PrintSize.Width.ToString());
            writer.WriteAttributeString("PaperName", this.PrintSize.PaperName);
            writer.WriteAttributeString("PaperSizeRawKind", this.PrintSize.RawKind.ToString());
            if (this.PrintSource == null)
                this.PrintSource = new System.Drawing.Printing.PaperSource();
            writer.WriteAttributeString("PaperSourceRawKind", this.PrintSource.RawKind.ToString());
            writer.WriteAttributeString("PaperSourceName", this.PrintSource.SourceName);
            writer.WriteAttributeString("LastBarcodeType", System.Enum.GetName(typeof(BarcodeSymbology), this.LastBarcodeType));
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Missing path attributes become empty strings. An empty relative path then makes
            // LayoutFilePath return null.
            this.SetLayoutFileAbsPath(reader.GetAttribute("AbsLayoutFilePath")??string.Empty);
            this.SetLayoutFileRelPath(reader.GetAttribute("RelLayoutFilePath")??string.Empty);
            // TryParse writes false on a missing or unparsable value, so landscape defaults to
            // false here.
            bool.TryParse(reader.GetAttribute("PrintLandscape"), out this.PrintLandscape);
            this.PrinterName = reader.GetAttribute("PrinterName")!=null?reader.GetAttribute("PrinterName"):string.Empty;
            this.LayoutFileExtension = reader.GetAttribute("LayoutFileExtension") != null ? reader.GetAttribute("LayoutFileExtension") : ".btw";
            // Fresh paper objects are created each time. Each numeric attribute is applied only if
            // it parses as an int; otherwise that property keeps the new object's default.
            this.PrintSize = new PaperSize();
            int n;
            if (int.TryParse(reader.GetAttribute("PaperSizeHeight"), out n))
                this.PrintSize.Height = n;
            if (int.TryParse(reader.GetAttribute("PaperSizeWidth"), out n))
                this.PrintSize.Width = n;
            if (int.TryParse(reader.GetAttribute("PaperSizeRawKind"), out n))
                this.PrintSize.RawKind = n;
            this.PrintSize.PaperName = reader.GetAttribute("PaperName")??string.Empty;
            this.PrintSource = new PaperSource();
            if (int.TryParse(reader.GetAttribute("PaperSourceRawKind"), out n))
                this.PrintSource.RawKind = n;
            this.PrintSource.SourceName = reader.GetAttribute("PaperSourceName")??string.Empty;
            // A missing attribute parses the name "code39", matched ignoring case. A name matching
            // no enum member makes Enum.Parse throw.
            this.LastBarcodeType =
                (BarcodeSymbology)
                Enum.Parse(typeof(BarcodeSymbology), reader.GetAttribute("LastBarcodeType") ?? "code39", true);
            // Moves the reader past the whole element, as XmlSerializer expects ReadXml to consume
            // it. Any child content is skipped unread.
            reader.Skip();
        }
        #endregion
    }
}
