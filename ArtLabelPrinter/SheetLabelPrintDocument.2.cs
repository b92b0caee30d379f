/*
 * Prints sheet-material labels, one per page, by drawing a designer layout read from an XML
 * DataSet onto each page the print system asks for. The constructor sets paper size, orientation,
 * printer and paper source from the saved printing settings. Any of those settings that is missing
 * falls back to the default printer's value. On each OnPrintPage call the layout is loaded once,
 * and on the first page the queue of materials is filled according to the requested print range.
 * The head material is then drawn through PrintLabels and dropped, and HasMorePages stays true
 * while the queue is not empty. PrintLabels reads each ControlData row and, for label text and
 * barcodes, uses ParsePrintString to turn a keyword into a value of the current material;
 * OnEndPrint clears the queue so the next print run rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using SettingsData;
using CaldaRen;
using CaldaRen.Barcode;
using ArtDataSet;
using System.Drawing.Printing;
using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ArtLabelPrinter
{
    /// <summary>
    /// Kinds of label item. Nothing shown uses it; PrintLabels dispatches on the "ctlType" column (the
    /// designer's Label, TextBox and PictureBox) instead.
    /// </summary>
    enum LabelItemType
    {
        Image,
        Field,
        Text, 
        Barcode,
        Compass,
        SheetShape,
        Nest,
        PartShape
    }
    /// <summary>
    /// A PrintDocument that prints one label per page; while a page is drawn, m_mtl and
    /// m_mIDToPrint describe the material at the head of m_tobePrintedMaterials.
    /// </summary>
    public class SheetLabelPrintDocument : PrintDocument
    {

        private PrintingSettings m_printsettings;
        /// <summary>
        /// Counts the OnPrintPage calls made on this object; it is incremented on each call and
        /// never reset.
        /// </summary>
        private int m_page = 0;
        /// <summary>
        /// m_x, m_y, m_height and m_width hold the margin bounds of the current page; with the zero
        /// margins set in the constructor these cover the whole page.
        /// </summary>
        private int m_x = 0;
        private int m_y = 0;
        private int m_height = 0;
        private int m_width = 0;
        /// <summary>
        /// The material whose values ParsePrintString and the sheet shape drawing read; the Load
        /// methods set it, and it is set again after each printed page.
        /// </summary>
        private Material m_mtl;
        /// <summary>
        /// Id of m_mtl; the NUMBER keyword prints it, so in this code NUMBER and ID print the same
        /// value.
        /// </summary>
        private int m_mIDToPrint;
        /// <summary>
        /// Queue of materials still to print, head first; null means the queue has not yet been
        /// built for this print run.
        /// </summary>
        private List<Material> m_tobePrintedMaterials;
        /// <summary>
        /// Copy of the caller's IDs in the caller's order, so later changes to the passed
        /// collection do not change what prints; the AllPages and SomePages ranges read from it.
        /// </summary>
        private List<int> m_tobePrintedIDs;
        /// <summary>
        /// Preview dialog, which may be null; when it is given, the layout path is appended to its
        /// title on the first page.
        /// </summary>
        private PrintPreviewDialog dlg;
        /// <summary>
        /// Picks the built-in template when no layout file path is set.
        /// </summary>
        private PrintMode m_printmode;

        private ArtTSDataBase m_DataSet;

        //The label layout loaded from the layout file.
        private DataSet m_labelLayout;

        //The data set that is passed to us if the print desinger is being called
        //from within another dada driven assembly.
        public ArtTSDataBase DataSet
        {
            get
            {
                return m_DataSet;
            }
            set
            {
                m_DataSet = value;
            }
        }

        /// <summary>
        /// Each page or printer setting in printSettings that is null or empty is replaced by the
        /// default printer's value, read through a fresh PrinterSettings.
        /// </summary>
        public SheetLabelPrintDocument(PrintingSettings printSettings,
            ICollection<int> MaterialIDsToPrint, PrintPreviewDialog dlg, SettingsData.PrintMode mode)
        {
            m_printsettings = printSettings;
            m_tobePrintedIDs = new List<int>(MaterialIDsToPrint);

            this.dlg = dlg;
            m_printmode = mode;

            // A new PrinterSettings describes the system default printer, which supplies the
            // fallback values below.
            PrinterSettings printerSettings = new PrinterSettings();

            // Zero margins make MarginBounds in OnPrintPage equal to the page, so layout
            // coordinates are not pushed inward by a margin.
            this.DefaultPageSettings.Margins =
                new Margins(0, 0, 0, 0);
            if (m_printsettings.PrintSize != null)
            {
                this.DefaultPageSettings.PaperSize = m_printsettings.PrintSize;
            }
            else
            {
                // Reading the default printer's paper size can throw; the page then keeps the
                // paper size it already has.
                try
                {
                    this.DefaultPageSettings.PaperSize =
                        printerSettings.DefaultPageSettings.PaperSize;
                }
                catch (System.Exception)
                {
                    m_printsettings.PrintSize = null;
                }
            }
            // Orientation is always taken from the settings, with no fallback.
            this.DefaultPageSettings.Landscape = m_printsettings.PrintLandscape;
            // An empty printer name is treated the same as null and selects the default printer's
            // name.
            if (m_printsettings.PrinterName != null
                && m_printsettings.PrinterName.Length > 0)
            {
                this.PrinterSettings.PrinterName = m_printsettings.PrinterName;
            }
            else
            {
                try
                {
                    this.PrinterSettings.PrinterName = printerSettings.PrinterName;
                }
                catch (System.Exception)
                {
                    this.PrinterSettings.PrinterName = string.Empty;
                }
                finally
                {
                    printerSettings = null;
                }
            }
            // Paper source follows the same fallback rule as paper size.
            if (m_printsettings.PrintSource != null)
            {
                this.DefaultPageSettings.PaperSource = m_printsettings.PrintSource;
            }
            else
            {
                try
                {
                    this.DefaultPageSettings.PaperSource =
                     printerSettings.DefaultPageSettings.PaperSource;
                }
                catch (System.Exception)
                {
                    m_printsettings.PrintSource = null;
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour; the print queue is built lazily in OnPrintPage.
        /// </summary>
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
        }

        /// <summary>
        /// Setting the queue to null makes the next print run, such as a preview followed by a real
        /// print, call the Load methods again; the loaded layout is kept.
        /// </summary>
        protected override void OnEndPrint(PrintEventArgs e)
        {
            m_tobePrintedMaterials = null;
            base.OnEndPrint(e);
        }

        //Print out all the hlabels necessary based on the settings.
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);

            // The layout is read once per document object and cached in m_labelLayout for later
            // pages and later print runs.
            if (m_labelLayout == null)
            {
                m_labelLayout = new DataSet();
                //First see if this object was given a current filename for loading.
                if (m_printsettings.LayoutFilePath != null &&
                    m_printsettings.LayoutFilePath.Length > 0)
                {
                    // A bare file name has an empty directory part and is resolved through
                    // Globals.GetFullPath; "Sheet.xml" goes through GetFullPath, while
                    // "Labels\Sheet.xml" is read as given.
                    string dir = Path.GetDirectoryName(m_printsettings.LayoutFilePath);
                    if (dir.Length > 0)
                        m_labelLayout.ReadXml(m_printsettings.LayoutFilePath);
                    else m_labelLayout.ReadXml(Globals.GetFullPath(m_printsettings.LayoutFilePath));
                }
                else if (m_printmode == PrintMode.Sheet)
                {
                    // Sheet and SheetRouteText use the same template; any other mode without a
                    // layout path leaves m_labelLayout empty, so PrintLabels draws a blank page.
                    m_labelLayout.ReadXml(Path.Combine(Globals.DesignerTemplatesDir, "RectangleSheetLabel.xml"));
                }
                else if (m_printmode == PrintMode.SheetRouteText)
                {
                    m_labelLayout.ReadXml(Path.Combine(Globals.DesignerTemplatesDir, "RectangleSheetLabel.xml"));
                }
                if (dlg != null)
                {
                    dlg.Text += (": " + m_printsettings.LayoutFilePath + "]");
                }
            }

            //find the positions where the page is printed.
            m_page++;

            Graphics g = e.Graphics;
            m_x = e.MarginBounds.Left;
            m_y = e.MarginBounds.Top;
            m_height = e.MarginBounds.Height;
            m_width = e.MarginBounds.Width;

            //if this is the first page, calc the label items to print.
            if ((m_tobePrintedMaterials == null)
                || (m_tobePrintedMaterials.Count <= 0))
            {
                // The queue is built only when it is null or empty, and each Load method fills it
                // only when it is null; this switch covers all four PrintRange values.
                switch (PrinterSettings.PrintRange)
                {
                    case PrintRange.AllPages:
                        // AllPages turns every stored ID into a material.
                        LoadAllPrintedItems(e, g);
                        break;
                    case PrintRange.CurrentPage:
                        // CurrentPage and Selection put only the work sheet material in the list,
                        // so one label prints for them.
                        LoadCurrentPrintedItem(e, g);
                        break;
                    case PrintRange.Selection:
                        LoadSelection(e, g);
                        break;
                    case PrintRange.SomePages:
                        // SomePages uses the dialog's From and To page numbers as positions in the
                        // ID list.
                        LoadSelectedPages(e, g);
                        break;
                }
            }

            // The queue can be empty here when no ID matched a library row; nothing is drawn,
            // HasMorePages keeps its default of false, and the job ends after one blank page.
            if (m_tobePrintedMaterials.Count > 0)
            {
                //print out the labels.
                PrintLabels(g);

                //remove the printed one from the list
                m_tobePrintedMaterials.RemoveAt(0);        //remove the printed one from the list
                // After the printed head is removed, the next material becomes m_mtl before
                // HasMorePages asks for another page, so the next call skips loading and draws it.
                // Three materials give three pages, and the third call empties the list and ends
                // the job.
                if (m_tobePrintedMaterials.Count > 0)       //more pages to print.
                {
                    m_mtl = m_tobePrintedMaterials[0];
                    m_mIDToPrint = m_tobePrintedMaterials[0].Id;
                    e.HasMorePages = true;
                }
                else
                {
                    e.HasMorePages = false;
                }
            }
        }

        #region Load label parameter functions
        //Replaces all the keywords in the label strings with label data.
        private string ParsePrintString(string strval)
        {
            // The whole string is matched as one keyword, case-insensitively through ToUpper, so
            // "name" and "Name" both print the file name, while "Name: NAME" matches nothing and
            // gives an empty string. Material keywords need m_mtl to be set first.
            string strout = string.Empty;
            String s2 = strval.ToUpper();
            switch (s2)
            {
                case "NAME":
                    // NAME keeps only the file part of OutputFileName; a null file name prints as
                    // empty.
                    strout = System.IO.Path.GetFileName(m_mtl.OutputFileName ?? "");
                    break;
                case "NAMEPATH":
                    strout = m_mtl.OutputFileName ?? "";
                    break;
                case "SIZE":
                    // SIZE prints the width, an apostrophe, " x ", then the height, with the unit
                    // suffix only after the height.
                    strout = Units.GetString(m_mtl.Width) + "' x " + Units.GetString(m_mtl.Height) + Units.UnitPostfix; //:::::units:::::
                    break;
                case "WIDTH":
                    strout = Units.GetString(m_mtl.Width) + Units.UnitPostfix; //:::::units:::::
                    break;
                case "HEIGHT":
                    strout = Units.GetString(m_mtl.Height) + Units.UnitPostfix; //:::::units:::::
                    break;
                case "SHEET_NAME":
                    strout = m_mtl.Name;
                    break;
                case "THICKNESS":
                    strout = Units.GetString(m_mtl.Thickness) + Units.UnitPostfix; //:::::units:::::
                    break;
                case "NUMBER":
                    strout = m_mIDToPrint.ToString();
                    break;
                case "ID":
                    strout = m_mtl.Id.ToString();
                    break;
                case "REMNANT":
                    // REMNANT prints one of two fixed words chosen by the IsRemnant flag.
                    strout = m_mtl.IsRemnant ? "Remnant" : "Sheet";
                    break;
                case "BUSINESS_NAME":
                    // Contact keywords print the Globals values as stored.
                    strout = Globals.ContactBusinessName;
                    break;
                case "EMAIL":
                    strout = Globals.ContactEmailAddress;
                    break;
                case "EMPLOYEE":
                    strout = Globals.ContactEmployeeName;
                    break;
                case "FAX":
                    strout = Globals.ContactFaxNumber;
                    break;
                case "PHONE":
                    strout = Globals.ContactPhoneNumber;
                    break;
                case "ADDRESS":
                    strout = Globals.ContactPostalAddress;
                    break;
                case "WEBSITE":
                    strout = Globals.ContactWebsiteURL;
                    break;
                case "DATE": //::::::dates:::::::
                    // Date and time keywords use the current culture: short date, short time, the
                    // "D" long date pattern, and "g" short date with short time.
                    strout = System.DateTime.Now.ToShortDateString();
                    break;
                case "TIME":
                    strout = System.DateTime.Now.ToShortTimeString();
                    break;
                case "LONG_DATE":
                    strout = string.Format("{0:D}", System.DateTime.Now);
                    break;
                case "DATE_TIME":
                    strout = string.Format("{0:g}", System.DateTime.Now);
                    break;
                default:
                    strout = string.Empty;
                    break;
            }
            return strout;
        }

        /// <summary>
        /// Draws every ControlData row of the layout at its stored left, top, width and height;
        /// rows whose ctlType is none of the three designer types are ignored.
        /// </summary>
        private void PrintLabels(Graphics g)
        {
            // A layout without a ControlData table prints a blank label.
            if (m_labelLayout.Tables["ControlData"] != null)
            {
                foreach (DataRow var in m_labelLayout.Tables["ControlData"].Rows)
                {
                    //if it is a text item.
                    if (var["ctlType"].ToString() == "System.Windows.Forms.Label")
                    {
                        // Label items run their text through ParsePrintString, so only a
                        // whole-string keyword prints; TextBox items below print their text as
                        // stored.
                        string strdata = ParsePrintString(var["Text"].ToString());

                        // Style flags are combined with OR, so bold, italic and underline can all
                        // be set together.
                        FontStyle fs = FontStyle.Regular;
                        if (System.Convert.ToBoolean(var["fontBold"]))
                        {
                            fs |= FontStyle.Bold;
                        }
                        if (System.Convert.ToBoolean(var["fontItalic"]))
                        {
                            fs |= FontStyle.Italic;
                        }
                        if (System.Convert.ToBoolean(var["fontUnderline"]))
                        {
                            fs |= FontStyle.Underline;
                        }
                        // The font size is read in points, whatever the page unit of the Graphics
                        // is.
                        Font font = new Font(var["FontName"].ToString(), System.Convert.ToSingle(var["FontSize"]), fs, GraphicsUnit.Point);
                        // foreColor is read as a packed 32-bit ARGB integer.
                        SolidBrush textbrush =
                            new SolidBrush(Color.FromArgb(System.Convert.ToInt32(var["foreColor"])));

                        StringFormat strfmt = new StringFormat();
                        // Label text is drawn from a point rather than a box, so for Center or
                        // Right alignment the point is moved to the middle or right edge of the
                        // item. With left 10 and width 100, x becomes 60 for Center and 110 for
                        // Right; without the shift the text would centre on, or end at, the left
                        // edge.
                        int x = Int32.Parse(var["left"].ToString());

                        // Layouts without an Align column draw left-aligned text.
                        if (var.Table.Columns.Contains("Align"))
                        {
                            if (var["Align"].ToString().Contains("Center"))
                            {
                                strfmt.Alignment = StringAlignment.Center;
                                x += Int32.Parse(var["width"].ToString()) / 2;
                            }
                            else if (var["Align"].ToString().Contains("Right"))
                            {
                                strfmt.Alignment = StringAlignment.Far;
                                x += Int32.Parse(var["width"].ToString());
                            }
                        }

                        
                        // No box size is given, so the text is neither wrapped nor clipped to the
                        // item's width and height.
                        g.DrawString(strdata, font, textbrush, x,
                            Int32.Parse(var["top"].ToString()),
                            strfmt);
                        
                    }
                    //if it is a field to print
                    else if (var["ctlType"].ToString() == "System.Windows.Forms.TextBox")
                    {
                        // TextBox rows print their stored text unchanged, inside the item's
                        // rectangle.
                        FontStyle fs = FontStyle.Regular;
                        if (System.Convert.ToBoolean(var["fontBold"]))
                        {
                            fs |= FontStyle.Bold;
                        }
                        if (System.Convert.ToBoolean(var["fontItalic"]))
                        {
                            fs |= FontStyle.Italic;
                        }
                        if (System.Convert.ToBoolean(var["fontUnderline"]))
                        {
                            fs |= FontStyle.Underline;
                        }
                        Font font = new Font(var["FontName"].ToString(), System.Convert.ToSingle(var["FontSize"]), fs, GraphicsUnit.Point);
                        SolidBrush textbrush =
                            new SolidBrush(Color.FromArgb(System.Convert.ToInt32(var["foreColor"])));
                        StringFormat strfmt = new StringFormat();
                        if (var.Table.Columns.Contains("Align"))
                        {
                            if (var["Align"].ToString().Contains("Center"))
                            {
                                strfmt.Alignment = StringAlignment.Center;
                            }
                            else if (var["Align"].ToString().Contains("Right"))
                            {
                                strfmt.Alignment = StringAlignment.Far;
                            }

                        }

                        // Drawing into a RectangleF lets the alignment act on the rectangle
                        // itself, so no x shift is needed; text wraps and is clipped at the
                        // rectangle's edges.
                        g.DrawString(var["Text"].ToString(),
                            font,
                            textbrush,
                            new RectangleF(Convert.ToSingle(var["left"]), 
                            Convert.ToSingle(var["top"]),
                            Convert.ToSingle(var["width"]),
                            Convert.ToSingle(var["height"])),
                            strfmt);
                    }

                        //Print a picture.
                    else if (var["ctlType"].ToString() == "System.Windows.Forms.PictureBox")
                    {
                        #region Printing an image

                            //Draw the material shaspe preview
                                if (var["itemTag"].ToString().ToLower() == "sheetstock")
                                {
                                    // The sheet outline is scaled to fit the w by h box while
                                    // keeping its aspect: it is first fitted to the width, then
                                    // both sides shrink if the height overflows. A 96 by 48 sheet
                                    // in a 200 by 80 box becomes 200 by 100, then 160 by 80.
                                    int w = Convert.ToInt32(var["width"]);
                                    int h = Convert.ToInt32(var["height"]);
                                    float ow = (float)m_mtl.Width;
                                    float or = (float)m_mtl.Height;
                                    // or is scaled before ow because the factor w / ow needs the
                                    // original ow; swapping these two lines would make the second
                                    // factor 1. The same order holds in the height step below.
                                    or *= w / ow;
                                    ow *= w / ow;
                                    if (or > h)
                                    {
                                        ow *= h / or;
                                        or *= h / or;
                                    }

                                    // arc is the drawing scale per material unit; in the example
                                    // it is 160 / 96, about 1.67.
                                    float arc = ow / (float)m_mtl.Width;

                                    //The image for the shape
                                    System.Drawing.Bitmap ig = new Bitmap((int)ow + 4, (int)or + 4);
                                    Graphics shapeG = Graphics.FromImage(ig);

                                    Pen shapePen = new Pen(Color.Black, 2);
                                    shapePen.StartCap = LineCap.Round;
                                    shapePen.DashStyle = DashStyle.Solid;

                                    // _origin centres the scaled shape in the item box; in the
                                    // example it is (20, 0).
                                    PointF _origin = new PointF((int)((w - ow) / 2), (int)((h - or) / 2));

                                    GraphicsPath shape = new GraphicsPath();
                                    shape.StartFigure();

                                    System.Collections.Generic.IList<double[]> pts = m_mtl.GetSheetShape();
                                    double[] prev = null;
                                    // Each point is scaled and shifted in place in the arrays
                                    // returned by GetSheetShape, and consecutive points are joined
                                    // with straight lines.
                                    foreach (double[] p in pts)
                                    {
                                        p[0] = (p[0] * arc) + 2;
                                        p[1] = (p[1] * arc) + 2;
                                        if (prev != null)
                                        {
                                            shape.AddLine((int)prev[0], (int)prev[1], (int)p[0], (int)p[1]);
                                        }

                                        prev = p;
                                    }
                                    //complete the shape
                                    shape.AddLine((int)prev[0], (int)prev[1], (int)pts[0][0], (int)pts[0][1]);

                                    shape.CloseFigure();

                                    //This is a stupid hack for the bad transformation that
                                    //occurs when the image is inserted to the label
                                    shapeG.DrawPath(shapePen, shape);
                                    // Rotate180FlipX mirrors the bitmap top to bottom, so points
                                    // with larger y end up higher on the label.
                                    ig.RotateFlip(RotateFlipType.Rotate180FlipX);

                                    // Nearest-neighbour sampling keeps the outline's pixels hard
                                    // when the (ow+4) by (or+4) bitmap is drawn into an ow by or
                                    // area.
                                    g.InterpolationMode = InterpolationMode.NearestNeighbor;
                                    g.DrawImage(ig, System.Convert.ToInt32(var["left"]) + (int)_origin.X,
                                        System.Convert.ToInt32(var["top"]) + (int)_origin.Y,
                                        ow, or);

                                    shapeG.Dispose();
                                    ig.Dispose();
                                }
                                else if(var["itemTag"].ToString().ToLower().StartsWith("barcode")) {
                                    // A barcode itemTag reads "barcode-<symbology>-<keyword>";
                                    // splitting into at most three parts keeps any further hyphens
                                    // in the keyword. The symbology name is parsed
                                    // case-insensitively, the keyword goes through
                                    // ParsePrintString, and a tag with fewer than three parts
                                    // draws nothing.
                                    string barcodeValue = var["itemTag"].ToString();

                                    string[] tokenSplit = barcodeValue.Split(new char[] { '-' }, 3);
                                    if(tokenSplit.Length >= 3) {
                                        string printValue = ParsePrintString(tokenSplit[2]);
                                        BarcodeSymbology symbology =
                                        (BarcodeSymbology)Enum.Parse(typeof(BarcodeSymbology), tokenSplit[1], true);

                                        try {
                                            // Draw receives 80% and 100% of the item's height and
                                            // of its width, so a height of 50 gives 40 and 50. Any
                                            // exception while drawing the barcode is swallowed and
                                            // the item is left blank.
                                            System.Drawing.Image ig = BarcodeDrawFactory.GetSymbology(symbology).Draw(
                                                printValue,
                                                (int)(Convert.ToInt32(var["height"]) * 0.8), Convert.ToInt32(var["height"]),
                                                (int)(Convert.ToInt32(var["width"]) * 0.8), Convert.ToInt32(var["width"])
                                                );

                                            g.DrawImage(ig,
                                                Convert.ToInt32(var["left"]),
                                                Convert.ToInt32(var["top"]),
                                                Convert.ToInt32(var["width"]),
                                                Convert.ToInt32(var["height"]));
                                        }
                                        catch { }
                                    }
                                }

                                //Default code for printing images
                                else
                                {
                                    // First tries the base64 image in the picData column; if it is
                                    // missing or bad, the itemTag column is used as an image file
                                    // path.
                                    try
                                    {
                                        //uses the image that is embedded in the database
                                        using (System.IO.MemoryStream ms = new System.IO.MemoryStream(
                                            Convert.FromBase64String(var["picData"].ToString())))
                                        using (System.IO.BufferedStream stream = new System.IO.BufferedStream(ms))
                                        {
                                            // The image is drawn while both streams are still
                                            // open, as Image.FromStream requires.
                                            g.DrawImage(Image.FromStream(stream),
                                                Convert.ToInt32(var["left"]),
                                                Convert.ToInt32(var["top"]),
                                                Convert.ToInt32(var["width"]),
                                                Convert.ToInt32(var["height"]));
                                        }

                                    }
                                    catch
                                    {
                                        //uses the data as a link to a picture file
                                        try
                                        {
                                            // If the file is missing or cannot be read as an
                                            // image, the item is skipped silently.
                                            g.DrawImage(Image.FromFile(var["itemTag"].ToString()),
                                                    Convert.ToInt32(var["left"]),
                                                    Convert.ToInt32(var["top"]),
                                                    Convert.ToInt32(var["width"]),
                                                    Convert.ToInt32(var["height"]));

                                        }
                                        catch
                                        {
                                        }
                                    }
                                }                        
                        #endregion
                            
                    }
                }
            }
        }


        /// <summary>
        /// Loads the materials of the selected page range.
        /// </summary>
        private void LoadSelectedPages(PrintPageEventArgs e, Graphics g)
        {
            // FromPage is 1-based and becomes a 0-based index, and ToPage is clamped to the ID
            // count. With 10 IDs, From 2 To 4 reads indices 1 to 3, and To 20 stops at index 9.
            // IDs with no library row are skipped, so fewer labels print than the range counts.
            if (m_tobePrintedMaterials == null)
            {
                m_tobePrintedMaterials = new List<Material>();
                int lastPage = Math.Min(PrinterSettings.ToPage, m_tobePrintedIDs.Count);
                for (int i = Math.Max(0, PrinterSettings.FromPage - 1); i < lastPage; i++)
                {
                    ToolShopDataSet.MaterialLibraryRow mrow
                        = MaterialLibrary.FindByMaterialID(m_tobePrintedIDs[i]);
                    if (mrow != null)
                        m_tobePrintedMaterials.Add(new Material(mrow));
                }
            }

            // The head becomes m_mtl so the first page has a material to draw.
            if (m_tobePrintedMaterials.Count > 0)
            {
                m_mtl = m_tobePrintedMaterials[0];
                m_mIDToPrint = m_tobePrintedMaterials[0].Id;
            }
        }

        /// <summary>
        /// Takes the material of the current work sheet.
        /// </summary>
        private void LoadCurrentPrintedItem(PrintPageEventArgs e, Graphics g)
        {

            // As in the other Load methods, the list is built only once per print run, when it is
            // null.
            if (m_tobePrintedMaterials == null)
            {
                m_tobePrintedMaterials = new List<Material>();
                // The list holds only the work sheet material, so OnPrintPage draws one label in
                // this mode.
                this.m_mtl = Globals.GetWorkSheetMaterial(Globals.WorkSheet);
                m_mIDToPrint = m_mtl.Id;
                m_tobePrintedMaterials.Add(m_mtl);
            }

        }

        private void LoadAllPrintedItems(PrintPageEventArgs e, Graphics g)
        {
            // The caller's ID order is kept; IDs that MaterialLibrary.FindByMaterialID cannot find
            // are skipped, so missing materials produce no page.
            if (m_tobePrintedMaterials == null)
            {
                m_tobePrintedMaterials = new List<Material>();
                foreach (int id in m_tobePrintedIDs)
                {
                    ToolShopDataSet.MaterialLibraryRow mrow
                        = MaterialLibrary.FindByMaterialID(id);
                    if (mrow == null)
                    {
                        continue;
                    }
                    m_tobePrintedMaterials.Add(new Material(mrow));
                }
            }
            // If every ID is missing, the list stays empty and m_mtl keeps its earlier value;
            // OnPrintPage then draws nothing.
            if (m_tobePrintedMaterials.Count > 0)
            {
                m_mtl = m_tobePrintedMaterials[0];
                m_mIDToPrint = m_tobePrintedMaterials[0].Id;
            }
        }

        private void LoadSelection(PrintPageEventArgs e, Graphics g)
        {
            // Selection and CurrentPage take the same path, so both ignore m_tobePrintedIDs.
            if (m_tobePrintedMaterials == null)
            {
                m_tobePrintedMaterials = new List<Material>();

                // Same as LoadCurrentPrintedItem: the list holds the work sheet material only.
                this.m_mtl = Globals.GetWorkSheetMaterial(Globals.WorkSheet);
                m_mIDToPrint = m_mtl.Id;
                m_tobePrintedMaterials.Add(m_mtl);
            }

        }

        #endregion

        /// <summary>
        /// Mesasures the width of a string based on the current graphics settings
        /// When the current font is plugged in.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <returns></returns>
        public static RectangleF MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
        {
            //Adds one so that things line up correctly - This does make an assumption that the font is placed on a box
            //One pixel bigger than the the text - a function applied elsewhere.
            System.Drawing.StringFormat format = new StringFormat();
            // The 1000 by 1000 layout box limits the measurement; longer text wraps inside it, and
            // the bounds cover the wrapped lines.
            RectangleF rect = new RectangleF(0f, 0f, 1000f, 1000f);
            // A single range covering the whole text yields a single region, which is read back at
            // index 0.
            CharacterRange[] ranges = { new CharacterRange(0, text.Length) };

            Region[] regions = new Region[1];

            format.SetMeasurableCharacterRanges(ranges);

            regions = graphics.MeasureCharacterRanges(text, font, rect, format);
            rect = regions[0].GetBounds(graphics);

            // Bounds of 52.3 by 14 come back as 53.3 by 15, with the same X and Y.
            return new RectangleF(rect.X, rect.Y, rect.Width + 1f, rect.Height + 1f);
        }

    }
}
