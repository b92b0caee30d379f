/*
 * Holds the printer, orientation, paper size and source, last barcode type and a layout file path,
 * and writes and reads them as XML attributes through IXmlSerializable. The layout path is kept
 * twice: SetLayoutFilePath records an absolute path and a path relative to
 * XmlSerialization.ToolShopDir, and LayoutFilePath later picks whichever one exists on disk and
 * caches it in LayoutFilePathCached. WriteXml and ReadXml use the same attribute names, and
 * ReadXml falls back to defaults when a value is missing or does not parse.
 */
using System;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Drawing.Printing;
using CaldaRen.Barcode;
using System.Xml;

namespace CaldaRen
{
    /// <summary>
    /// Serializer friendly class for storing printing settings.
    /// </summary>
    [Serializable]
    public class PrintingSettings : IXmlSerializable
    {
        ///<summary>Cached file path of the layout, set when the layout file path is resolved.</summary>
        public string LayoutFilePathCached;
        /// <summary>
        /// File pattern for the layout; it is "*.*" after construction and after ReadXml finds no
        /// such attribute.
        /// </summary>
        public string LayoutFileExtension;
        public string PrinterName;

        /// <summary>
        /// Not serialized as a field; WriteXml stores its height, width, paper name and raw kind as
        /// separate attributes, and ReadXml rebuilds a new PaperSize from them.
        /// </summary>
        [XmlIgnore] public PaperSize PrintSize;
        [XmlIgnore] public PaperSource PrintSource;
        public bool PrintLandscape;
        /// <summary>
        /// Written by enum name; ReadXml parses it ignoring case and uses EAN13 when the attribute
        /// is absent.
        /// </summary>
        public BarcodeSymbology LastBarcodeType;

        /// <summary>
        /// Both layout paths change only through the private setters, called from the constructor,
        /// SetLayoutFilePath and ReadXml.
        /// </summary>
        private string layoutFileAbsPath;
        private string layoutFileRelPath;

        /// <summary>
        /// Empty layout paths make LayoutFilePath return null until a path is set. Orientation
        /// starts as landscape.
        /// </summary>
        public PrintingSettings()
        {
            SetLayoutFileAbsPath(string.Empty);
            SetLayoutFileRelPath(string.Empty);
            LayoutFileExtension = "*.*";
            PrinterName          = string.Empty;

            PrintLandscape       = true;

            PrintSize            = new PaperSize();
            PrintSource          = new PaperSource();
        }

        /// <summary>Absolute file path to original layout</summary>
        public string LayoutFileAbsPath { get { return layoutFileAbsPath; } }
        private void SetLayoutFileAbsPath(string value) { layoutFileAbsPath = value; }

        /// <summary>Relative path to where layout can be found</summary>
        public string LayoutFileRelPath { get { return layoutFileRelPath; } }
        private void SetLayoutFileRelPath(string value) { layoutFileRelPath = value; }

        /// <summary>Checks the absolute path first, then the relative path.</summary>
        public string LayoutFilePath
        {
            get
            {
                // An empty relative path means no layout is set, so null is returned without
                // touching the cache, even when an absolute path is stored.
                if (string.IsNullOrEmpty(LayoutFileRelPath))
                    return null;

                // The absolute path wins whenever that file exists; each branch that returns a
                // path also stores it in LayoutFilePathCached.
                if (File.Exists(LayoutFileAbsPath))
                    return LayoutFilePathCached = LayoutFileAbsPath;

                // Path.GetFullPath resolves the relative path against the process's current
                // directory, not against ToolShopDir.
                if (File.Exists(LayoutFileRelPath))
                    return LayoutFilePathCached = Path.GetFullPath(LayoutFileRelPath);

                // When neither file exists, the full form of the relative path is still returned;
                // null comes back only when GetFullPath rejects the path.
                try
                {
                    return LayoutFilePathCached = Path.GetFullPath(LayoutFileRelPath);
                }
                catch
                {
                    return LayoutFilePathCached = null;
                }
            }
        }

        /// <summary>
        /// The relative path comes from Uri.MakeRelativeUri with ToolShopDir as the base. With
        /// ToolShopDir C:\Tools\ and file C:\Tools\Layouts\a b.lbl, the URI gives
        /// Layouts/a%20b.lbl, which UnescapeDataString turns into Layouts/a b.lbl.
        /// </summary>
        public void SetLayoutFilePath(string FilePath)
        {
            try
            {
                FilePath = Path.GetFullPath(FilePath);
            }
            catch (Exception)
            {
                // Any path that GetFullPath rejects (empty, null, bad characters) surfaces to
                // callers as this ArgumentException.
                throw new ArgumentException("Invalid file path");
            }

            var exePath = XmlSerialization.ToolShopDir;
            // new Uri needs an absolute path here; a relative ToolShopDir makes this constructor
            // throw.
            Uri u1 = new Uri(exePath);

            this.SetLayoutFileRelPath(Uri.UnescapeDataString(u1.MakeRelativeUri(new Uri(FilePath)).ToString()));
            this.SetLayoutFileAbsPath(Path.GetFullPath(FilePath));
        }

        /// <summary>
        /// No schema is supplied; the format is defined only by WriteXml and ReadXml.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// All values go out as attributes of the current element with no child content, so ReadXml
        /// can read them from the start tag and then skip the element.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("LayoutFileAbsPath", LayoutFileAbsPath);
            writer.WriteAttributeString("LayoutFileRelPath", LayoutFileRelPath);
            writer.WriteAttributeString("PrintLandscape", PrintLandscape.ToString());
            writer.WriteAttributeString("PrinterName", PrinterName);

            writer.WriteAttributeString("LayoutFileExtension", LayoutFileExtension);

            // A null PrintSize is replaced with a blank PaperSize before its members are read, so
            // writing also changes the field. PrintSource gets the same treatment below.
            if (this.PrintSize == null) this.PrintSize = new PaperSize();
            writer.WriteAttributeString("PrintSize_Height", this.PrintSize.Height.ToString());
            writer.WriteAttributeString("PrintSize_Width", this.PrintSize.Width.ToString());
            writer.WriteAttributeString("PrintSize_PaperName", this.PrintSize.PaperName);
            writer.WriteAttributeString("PrintSize_RawKind", this.PrintSize.RawKind.ToString());


            if (this.PrintSource == null) this.PrintSource = new PaperSource();
            writer.WriteAttributeString("PrintSource_RawKind", this.PrintSource.RawKind.ToString());
            writer.WriteAttributeString("PrintSource_SourceName", this.PrintSource.SourceName);


            writer.WriteAttributeString("LastBarcodeType", Enum.GetName(typeof(BarcodeSymbology), this.LastBarcodeType));
        }

        public void ReadXml(XmlReader reader)
        {
            // GetAttribute returns null for a missing attribute; the ?? fallbacks then give the
            // same values the constructor uses.
            SetLayoutFileAbsPath(reader.GetAttribute("LayoutFileAbsPath") ?? string.Empty);
            SetLayoutFileRelPath(reader.GetAttribute("LayoutFileRelPath") ?? string.Empty);
            // When the attribute is missing or does not parse, TryParse sets PrintLandscape to
            // false, not to the constructor's true.
            bool.TryParse(reader.GetAttribute("PrintLandscape"), out this.PrintLandscape);

            this.PrinterName = reader.GetAttribute("PrinterName") ?? string.Empty;

            this.LayoutFileExtension = reader.GetAttribute("LayoutFileExtension") ?? "*.*";

            // A fresh PaperSize replaces the old one, and each number is assigned only when its
            // attribute parses, otherwise the PaperSize default stays.
            this.PrintSize = new PaperSize();
            int height;
            if (int.TryParse(reader.GetAttribute("PrintSize_Height"), out height))
                this.PrintSize.Height = height;

            int width;
            if (int.TryParse(reader.GetAttribute("PrintSize_Width"), out width))
                this.PrintSize.Width = width;

            int rawKind;
            if (int.TryParse(reader.GetAttribute("PrintSize_RawKind"), out rawKind))
                this.PrintSize.RawKind = rawKind;

            this.PrintSize.PaperName = reader.GetAttribute("PrintSize_PaperName") ?? string.Empty;


            this.PrintSource = new PaperSource();
            int sourceRawKind;
            if (int.TryParse(reader.GetAttribute("PrintSource_RawKind"), out sourceRawKind))
                this.PrintSource.RawKind = sourceRawKind;
            this.PrintSource.SourceName = reader.GetAttribute("PrintSource_SourceName") ?? string.Empty;


            // Enum.Parse ignores case and throws when the stored text is not a BarcodeSymbology
            // name.
            this.LastBarcodeType = (BarcodeSymbology)Enum.Parse(typeof(BarcodeSymbology), reader.GetAttribute("LastBarcodeType") ?? "EAN13", true);

            // Moves the reader past this whole element, which XmlSerializer expects ReadXml to
            // consume.
            reader.Skip();
        }
    }
}
