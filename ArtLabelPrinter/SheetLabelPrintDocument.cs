/*
 * Prints one sheet label page per material through System.Drawing printing, using a label layout
 * read from an XML file into a DataSet. The constructor copies paper size, orientation, printer
 * name and paper source from the stored settings, and falls back to the system default printer
 * where a setting is missing. On the first page of a run, OnPrintPage loads the layout once and
 * builds a queue of materials for the print range: either the chosen ids looked up in the material
 * library, or the worksheet's material. Each page draws the head of the queue with DrawLabel,
 * which expands macros in text items through RelaceMacros, then removes that material and asks for
 * another page while the queue is not empty. OnEndPrint drops the queue so a later run rebuilds
 * it, but the loaded layout is kept.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Text;
using System.Data;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;
using SettingsData;
using CaldaRen;
using CaldaRen.Barcode;
using ArtDataSet;

namespace ArtLabelPrinter
{
    /// <summary>
    /// Define the custom print document that will be send to the printer driver that will manage the printing process.
    /// </summary>
    public class SheetLabelPrintDocument : PrintDocument
    {
        /// <summary>
        /// Define the custom printing settings instance.
        /// </summary>
        private PrintingSettings printSettings;

        /// <summary>
        /// Define the available printing width for the current printing material.
        /// No declaration it's an obvious one.
        /// </summary>
        private int availablePrintingWidth;

        /// <summary>
        /// Define the available printing left position on the X axis for the current printing material.
        /// No declaration it's an obvious one.
        /// </summary>
        private int availablePrintingLeft;

        /// <summary>
        /// Define the available printing top position on the Y axis for the current printing material.
        /// No declaration it's an obvious one.
        /// </summary>
        private int availablePrintingTop;

        /// <summary>
        /// Define the available printing height for the current printing material.
        /// No declaration it's an obvious one.
        /// </summary>
        private int availablePrintingHeight;

        /// <summary>
        /// Define the count of printed labels.
        /// No declaration it's an obvious one.
        /// </summary>
        private int printLabelCount;

        /// <summary>
        /// Define the current printing material.
        /// No declaration it's an obvious one.
        /// </summary>
        private Material printMaterial;

        /// <summary>
        /// Define the current printing material id.
        /// No declaration it's an obvious one.
        /// </summary>
        private int printMaterialId;

        /// <summary>
        /// Define the list of printing materials.
        /// No declaration it's an obvious one.
        /// </summary>
        private List<Material> printMaterials;

        /// <summary>
        /// Define the list of printing materials id's.
        /// No declaration it's an obvious one.
        /// </summary>
        private List<int> printingMaterialsIds;

        /// <summary>
        /// Define the preview window reference, we can access to title bar etc.
        /// No declaration it's an obvious one.
        /// </summary>
        private PrintPreviewDialog printPreview;

        /// <summary>
        /// Define the current operational mode selected by the user in the Designer.
        /// No declaration it's an obvious one.
        /// </summary>
        private PrintMode printMode;

        /// <summary>
        /// Define the current operational mode data set.
        /// No declaration it's an obvious one.
        /// </summary>
        private ArtTSDataBase currPrintDataSet;

        /// <summary>
        /// Define the current operational mode data set.
        /// No declaration it's an obvious one.
        /// </summary>
        private DataSet dataSet;

        /// <summary>
        /// Unique constructor.
        /// </summary>
        /// <param name="printSettings">Printing settings</param>
        /// <param name="MaterialIDsToPrint">List of material Id's to be printed</param>
        /// <param name="dlg">PrintPreviewDialog window instance</param>
        /// <param name="mode">Current mode</param>
        public SheetLabelPrintDocument(PrintingSettings printSettings,
                                        System.Collections.Generic.ICollection<int> MaterialIDsToPrint,
                                        PrintPreviewDialog dlg, PrintMode mode)
        {
            this.printSettings = printSettings;
            // The ids are copied into a new list, so later changes to the caller's collection do
            // not change what prints. Their order sets the page order for the all-pages and
            // some-pages ranges.
            this.printingMaterialsIds = new List<int>(MaterialIDsToPrint);
            this.printPreview = dlg;
            this.printMode = mode;
            // A new PrinterSettings describes the system default printer. Its paper size, name and
            // paper source are used wherever the stored settings leave a value unset.
            PrinterSettings printerSettings = new PrinterSettings();
            // Zero margins make the margin bounds read in OnPrintPage span the whole paper area.
            DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);

            if (printSettings.PrintSize != null)
            {
                DefaultPageSettings.PaperSize = printSettings.PrintSize;
            }
            else
            {
                // If reading the default printer's paper size throws, the stored size is set to
                // null and the document keeps its current paper size.
                try
                {
                    DefaultPageSettings.PaperSize = printerSettings.DefaultPageSettings.PaperSize;
                }
                catch (Exception)
                {
                    printSettings.PrintSize = null;
                }
            }

            DefaultPageSettings.Landscape = printSettings.PrintLandscape;

            // An empty printer name counts as unset, the same as null.
            if (printSettings.PrinterName != null && printSettings.PrinterName.Length > 0)
            {
                PrinterSettings.PrinterName = printSettings.PrinterName;
            }
            else
            {
                // A default printer name that cannot be read is replaced by an empty string.
                // printerSettings is set to null in the finally block once this step ends.
                try
                {
                    try
                    {
                        PrinterSettings.PrinterName = printerSettings.PrinterName;
                    }
                    catch (Exception)
                    {
                        PrinterSettings.PrinterName = string.Empty;
                    }                    
                }
                finally
                {
                    printerSettings = null;
                }
            }

            if (printSettings.PrintSource != null)
            {
                DefaultPageSettings.PaperSource = printSettings.PrintSource;
            }
            else
            {
                // Any exception while reading the default paper source is caught. The stored
                // source is then set to null and the document's current paper source stays in
                // place.
                try
                {
                    DefaultPageSettings.PaperSource = printerSettings.DefaultPageSettings.PaperSource;
                }
                catch (Exception)
                {
                    printSettings.PrintSource = null;
                }
            }
        }

        /// <summary>
        /// Define the current operational mode data set.
        /// No declaration it's an obvious one.
        /// </summary>
        public ArtTSDataBase DataSet
        {
            // Holds the ArtTSDataBase given by the caller. It is separate from the private layout
            // DataSet named dataSet that DrawLabel reads.
            get { return this.currPrintDataSet; }
            set { this.currPrintDataSet = value; }
        }

        /// <summary>
        /// Trigger an event on prior to printing operation.
        /// </summary>
        /// <param name="e">System event argument</param>
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
        }

        /// <summary>
        /// Trigger an event on after to printing operation.
        /// </summary>
        /// <param name="e">System event argument</param>
        protected override void OnEndPrint(PrintEventArgs e)
        {
            // Dropping the material queue makes the next run of this document rebuild it from the
            // print range then in force. The layout already loaded into dataSet is kept and
            // reused.
            this.printMaterials = null;

            base.OnEndPrint(e);
        }

        /// <summary>
        /// Default printing algorithm.
        /// </summary>
        /// <param name="e">System event argument</param>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            // The base call raises the PrintPage event before this document draws its own label.
            base.OnPrintPage(e);

            // The layout is loaded only on the first page of the document's first run; every later
            // page and run reuses the same DataSet.
            if (this.dataSet == null)
            {
                this.dataSet = new System.Data.DataSet();

                if (this.printSettings.LayoutFilePath != null &&
                   this.printSettings.LayoutFilePath.Length > 0)
                {
                    // GetDirectoryName returns an empty string for a bare file name, which is then
                    // resolved through Globals.GetFullPath. A path with a directory part is read
                    // as given.
                    string xml = Path.GetDirectoryName(this.printSettings.LayoutFilePath);
                    if (xml.Length > 0)
                    {
                        this.dataSet.ReadXml(this.printSettings.LayoutFilePath);
                    }
                    else
                    {
                        this.dataSet.ReadXml(Globals.GetFullPath(this.printSettings.LayoutFilePath));
                    }
                }
                else
                {
                    // Without a layout file, both the sheet cutting and nesting exchange modes
                    // read SheetLabelTemplate.xml from the designer templates folder. Any other
                    // mode leaves the DataSet empty, so DrawLabel finds no item table and draws
                    // nothing.
                    if (this.printMode == PrintMode.SheetCutting)
                    {
                        this.dataSet.ReadXml(System.IO.Path.Combine(Globals.DesignerTemplatesDir, "SheetLabelTemplate.xml"));
                    }
                    else if (this.printMode == PrintMode.NestingExchange)
                    {
                        this.dataSet.ReadXml(System.IO.Path.Combine(Globals.DesignerTemplatesDir, "SheetLabelTemplate.xml"));
                    }
                }

                if (this.printPreview != null)
                {
                    // The layout path is appended to the preview title only once, because this
                    // block runs only while the layout is first loaded.
                    this.printPreview.Text += " - " + this.printSettings.LayoutFilePath + " ";
                }
            }

            // Counts every page call over the document's lifetime; OnEndPrint does not reset it.
            this.printLabelCount++;

            Graphics graphics = e.Graphics;

            this.availablePrintingLeft = e.MarginBounds.Left;
            this.availablePrintingTop = e.MarginBounds.Top;
            this.availablePrintingHeight = e.MarginBounds.Height;
            this.availablePrintingWidth = e.MarginBounds.Width;

            // The material queue is built on the first page of a run, while OnEndPrint has left it
            // null. Each builder also makes its first entry the current material.
            if (this.printMaterials == null || this.printMaterials.Count <= 0)
            {
                // AllPages and SomePages look up the constructor's ids in the material library.
                // CurrentPage and Selection use only the worksheet's material.
                switch (this.PrinterSettings.PrintRange)
                {
                    case PrintRange.AllPages:
                        {
                            this.PrintLabel_AllPages(e, graphics);
                            break;
                        }
                    case PrintRange.CurrentPage:
                        {
                            this.PrintLabel_CurrentPage(e, graphics);
                            break;
                        }
                    case PrintRange.Selection:
                        {
                            this.PrintLabel_Selections(e, graphics);
                            break;
                        }
                    case PrintRange.SomePages:
                        {
                            this.PrintLabel_SomePages(e, graphics);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            // Each page draws the current material, removes it and promotes the next one. Example:
            // with A, B and C queued, page 1 draws A and sets HasMorePages, page 2 draws B, and
            // page 3 draws C and ends the job because the list is then empty. If no material was
            // found, the page stays blank and HasMorePages keeps its default of false.
            if (this.printMaterials.Count > 0)
            {
                this.DrawLabel(graphics);

                this.printMaterials.RemoveAt(0);

                if (this.printMaterials.Count > 0)
                {
                    this.printMaterial = this.printMaterials[0];

                    this.printMaterialId = this.printMaterials[0].Id;

                    e.HasMorePages = true;
                }
                else
                {
                    e.HasMorePages = false;
                }
            }
        }

        /// <summary>
        /// Replace macros defined in Template files of the product.
        /// </summary>
        /// <param name="field">A string that contain a list of macros commands to be replaced</param>
        /// <returns>Return the field string with the replaced value.</returns>
        private string RelaceMacros(string field)
        {
            // Macro names are compared after upper-casing, and the dictionary compares keys
            // case-sensitively. So only Constants keys written in upper case can match.
            string newMacro = field.ToUpper();
            string fieldRetVal = string.Empty;

            // The name-to-number table is rebuilt on each call and maps each macro to a branch of
            // the switch below. Duplicate values among these constants would throw while the table
            // is built.
            Dictionary<string, int> nameToInt = new Dictionary<string, int>
            {
                { Constants.fldMaterial, 0 },
                { Constants.strLabelNameField, 1 },
                { Constants.strWidthPlusThicknessField, 2 },
                { Constants.strWidthField, 3 },
                { Constants.strHeightField, 4 },
                { Constants.strMaterialNameField, 5 },
                { Constants.strThicknessField, 6 },
                { Constants.strSheetIdField, 7 },
                { Constants.strMaterialIdField, 8 },
                { Constants.strIsRemnantField, 9 },
                { Constants.strComapnyNameField, 10 },
                { Constants.strComapnyEmailField, 11 },
                { Constants.strComapnyContactField, 12 },
                { Constants.strComapnyFaxField, 13 },
                { Constants.strComapnyPhoneField, 14 },
                { Constants.strComapnyAddressField, 15 },
                { Constants.strComapnyWWWField, 16},
                { Constants.strDateField, 17},
                { Constants.strDateTimeField, 18},
                { Constants.strTimeField, 19},
                { Constants.strShortTimeField, 20}
            };

            // An unknown macro name yields an empty string rather than the raw text.
            if (nameToInt.TryGetValue(newMacro, out int retInt))
            {
                switch (retInt)
                {
                    case 0:
                        // Case 0 keeps only the file name part of the output file name, while case
                        // 1 returns the full value. Both give "n.a." when there is none.
                        fieldRetVal = System.IO.Path.GetFileName(this.printMaterial.OutputFileName ?? "n.a.");
                        break;
                    case 1:
                        fieldRetVal = this.printMaterial.OutputFileName ?? "n.a.";
                        break;
                    case 2:
                        // Width and height each go through Units.GetString, with the unit postfix
                        // added only once, after the height.
                        fieldRetVal = Units.GetString(this.printMaterial.Width) + " x " + Units.GetString(this.printMaterial.Height) + Units.UnitPostfix;
                        break;
                    case 3:
                        fieldRetVal = Units.GetString(this.printMaterial.Width) + Units.UnitPostfix;
                        break;
                    case 4:
                        fieldRetVal = Units.GetString(this.printMaterial.Height) + Units.UnitPostfix;
                        break;
                    case 5:
                        fieldRetVal = this.printMaterial.Name;
                        break;
                    case 6:
                        fieldRetVal = Units.GetString(this.printMaterial.Thickness) + Units.UnitPostfix;
                        break;
                    case 7:
                        // printMaterialId is set from the current material's Id whenever the queue
                        // advances, so cases 7 and 8 give the same number for the material being
                        // printed.
                        fieldRetVal = this.printMaterialId.ToString();
                        break;
                    case 8:
                        fieldRetVal = this.printMaterial.Id.ToString();
                        break;
                    case 9:
                        fieldRetVal = this.printMaterial.IsRemnant ? "Remnant" : "Sheet";
                        break;
                    case 10:
                        // Cases 10 to 16 return the contact details held in Globals unchanged.
                        fieldRetVal = Globals.ContactBusinessName;
                        break;
                    case 11:
                        fieldRetVal = Globals.ContactEmailAddress;
                        break;
                    case 12:
                        fieldRetVal = Globals.ContactEmployeeName;
                        break;
                    case 13:
                        fieldRetVal = Globals.ContactFaxNumber;
                        break;
                    case 14:
                        fieldRetVal = Globals.ContactPhoneNumber;
                        break;
                    case 15:
                        fieldRetVal = Globals.ContactPostalAddress;
                        break;
                    case 16:
                        fieldRetVal = Globals.ContactWebsiteURL;
                        break;
                    case 17:
                        // Dates and times use the current culture and are read when the page is
                        // drawn: d is the short date, G the short date with long time, t the short
                        // time and T the long time.
                        fieldRetVal = string.Format("{0:d}", DateTime.Now);
                        break;
                    case 18:
                        fieldRetVal = string.Format("{0:G}", DateTime.Now);
                        break;
                    case 19:
                        fieldRetVal = string.Format("{0:t}", DateTime.Now);
                        break;
                    case 20:
                        fieldRetVal = string.Format("{0:T}", DateTime.Now);
                        break;
                }
            }
            else
            {
                fieldRetVal = string.Empty;
            }

            return fieldRetVal;
        }

        /// <summary>
        /// Draw the labels on previaw or realtime print.
        /// </summary>
        /// <param name="graphics">To the graphic context where to draw</param>
        private void DrawLabel(Graphics graphics)
        {
            // Only the label item table is used. Each row is one item, drawn over the earlier
            // ones, and a row whose item type matches none of the text, field or image values is
            // skipped.
            if (this.dataSet.Tables[Constants.strLabelItemTable] != null)
            {
                foreach (DataRow row in this.dataSet.Tables[Constants.strLabelItemTable].Rows)
                {
                    if (row[Constants.strItemTypeField].ToString() == Constants.strTextValue)
                    {
                        // The whole Value goes through RelaceMacros, so a value that is not
                        // exactly one known macro name prints as an empty string.
                        string text = this.RelaceMacros(row[Constants.strValueField].ToString());

                        FontStyle fontStyle;
                        fontStyle = FontStyle.Regular;
                        // The bold, italic and underline flags combine, so a row with all three
                        // set gets every style.
                        if (Convert.ToBoolean(row[Constants.strIsBoldField]))
                        {
                            fontStyle |= FontStyle.Bold;
                        }
                        if (Convert.ToBoolean(row[Constants.strIsItalicField]))
                        {
                            fontStyle |= FontStyle.Italic;
                        }
                        if (Convert.ToBoolean(row[Constants.strIsUnderlinedField]))
                        {
                            fontStyle |= FontStyle.Underline;
                        }

                        // Font size is in points, and the color column holds a 32-bit ARGB value.
                        Font font = new Font(row[Constants.strFontField].ToString(), Convert.ToSingle(row[Constants.strFontSizeField]), fontStyle, GraphicsUnit.Point);
                        SolidBrush brush = new SolidBrush(Color.FromArgb(Convert.ToInt32(row[Constants.strColorField])));

                        // Text is drawn at a point, so for center or right alignment the anchor is
                        // moved inside the item's box. Example: an X of 100 and a Width of 80 give
                        // 140 for centered text and 180 for right-aligned text; integer division
                        // drops an odd half.
                        int textX = int.Parse(row[Constants.strLocationXField].ToString());

                        StringFormat format = new StringFormat();
                        // A layout without an alignment column, or with an alignment matching
                        // neither constant, draws the text left-aligned from X.
                        if (row.Table.Columns.Contains(Constants.strAlignmentField))
                        {
                            if (row[Constants.strAlignmentField].ToString().Contains(Constants.strMidleAlignment))
                            {
                                format.Alignment = StringAlignment.Center;
                                textX += int.Parse(row[Constants.strWidthField].ToString()) / 2;
                            }
                            else if (row[Constants.strAlignmentField].ToString().Contains(Constants.strRightAlignment))
                            {
                                format.Alignment = StringAlignment.Far;
                                textX += int.Parse(row[Constants.strWidthField].ToString());
                            }
                        }

                        // Y is the top of the text, and the text is not clipped to the item's
                        // height.
                        graphics.DrawString(text, font, brush, textX, int.Parse(row[Constants.strLocationYField].ToString()), format);
                    }
                    else if (row[Constants.strItemTypeField].ToString() == Constants.strFieldValue)
                    {
                        // Field items are styled like text items but draw the field name column as
                        // it stands, without macro replacement.
                        FontStyle fontStyle;
                        fontStyle = FontStyle.Regular;
                        if (Convert.ToBoolean(row[Constants.strIsBoldField]))
                        {
                            fontStyle |= FontStyle.Bold;
                        }
                        if (Convert.ToBoolean(row[Constants.strIsItalicField]))
                        {
                            fontStyle |= FontStyle.Italic;
                        }
                        if (Convert.ToBoolean(row[Constants.strIsUnderlinedField]))
                        {
                            fontStyle |= FontStyle.Underline;
                        }

                        Font font = new Font(row[Constants.strFontField].ToString(), Convert.ToSingle(row[Constants.strFontSizeField]), fontStyle, GraphicsUnit.Point);
                        SolidBrush brush = new SolidBrush(Color.FromArgb(Convert.ToInt32(row[Constants.strColorField])));

                        StringFormat format = new StringFormat();
                        if (row.Table.Columns.Contains(Constants.strAlignmentField))
                        {
                            if (row[Constants.strAlignmentField].ToString().Contains(Constants.strMidleAlignment))
                            {
                                format.Alignment = StringAlignment.Center;
                            }
                            else if (row[Constants.strAlignmentField].ToString().Contains(Constants.strRightAlignment))
                            {
                                format.Alignment = StringAlignment.Far;
                            }
                        }

                        // The rectangle form wraps and aligns the text inside the item's box, so
                        // no X shift is needed as it is for text items.
                        graphics.DrawString(row[Constants.strFieldNameField].ToString(),
                                            font,
                                            brush,
                                            new RectangleF(Convert.ToSingle(row[Constants.strLocationXField]),
                                                                Convert.ToSingle(row[Constants.strLocationYField]),
                                                                Convert.ToSingle(row[Constants.strWidthField]),
                                                                Convert.ToSingle(row[Constants.strHeightField])),
                                            format);
                    }
                    else if (row[Constants.strItemTypeField].ToString() == Constants.strImageValue)
                    {
                        // Values are lower-cased before comparison, so the sheet shape and barcode
                        // constants can only match if they are in lower case.
                        if (row[Constants.strValueField].ToString().ToLower() == Constants.strSheetShape)
                        {
                            int width = Convert.ToInt32(row[Constants.strWidthField]);
                            int height = Convert.ToInt32(row[Constants.strHeightField]);

                            // The sheet's width is first fitted to the box width. Only if the
                            // resulting height exceeds the box is the whole shape shrunk to the
                            // box height, keeping its aspect ratio.
                            float scale1 = (float)this.printMaterial.Width;
                            float scale2 = (float)this.printMaterial.Height;

                            // scale2 must be updated before scale1, because both steps divide by
                            // the original width still in scale1; the height step below keeps the
                            // same order. Example: in a 200 by 150 box, a 2000 by 1000 sheet gives
                            // 200 by 100, and a 1000 by 2000 sheet gives 200 by 400 and then 75 by
                            // 150.
                            scale2 *= width / scale1;
                            scale1 *= width / scale1;

                            if (scale2 > height)
                            {
                                scale1 *= height / scale2;
                                scale2 *= height / scale2;
                            }

                            // factor converts sheet units to pixels, for example 200/2000 = 0.1
                            // and 75/1000 = 0.075 in the two cases above.
                            float factor = scale1 / (float)this.printMaterial.Width;

                            // The bitmap is 4 pixels larger than the scaled shape, and each point
                            // is shifted by 2. This leaves room for the 2-pixel pen on every side.
                            Bitmap bitmap = new Bitmap((int)(scale1 + 4f), (int)(scale2 + 4f));
                            Graphics image = Graphics.FromImage(bitmap);
                            Pen pen = new Pen(Color.Black, 2f);

                            pen.StartCap = LineCap.Round;
                            pen.DashStyle = DashStyle.Solid;

                            // pointF centers the shape in the item's box, truncated to whole
                            // pixels: 200 by 100 in a 200 by 150 box gives an offset of 0, 25.
                            PointF pointF = new PointF((float)((int)((width - scale1) / 2f)), (float)((int)((height - scale2) / 2f)));
                            GraphicsPath graphicsPath = new GraphicsPath();

                            graphicsPath.StartFigure();

                            // The outline points are scaled in place inside the returned arrays,
                            // and each point is joined to the previous one. The last point is
                            // joined back to the first, so at least one point is needed.
                            IList<double[]> numArrays = this.printMaterial.GetSheetShape();
                            double[] numArray = null;

                            foreach (double[] numArray1 in numArrays)
                            {
                                numArray1[0] = numArray1[0] * factor + 2d;

                                numArray1[1] = numArray1[1] * factor + 2d;

                                if (numArray != null)
                                {
                                    graphicsPath.AddLine((int)numArray[0], (int)numArray[1], (int)numArray1[0], (int)numArray1[1]);
                                }
                                numArray = numArray1;
                            }
                            graphicsPath.AddLine((int)numArray[0], (int)numArray[1], (int)numArrays[0][0], (int)numArrays[0][1]);

                            graphicsPath.CloseFigure();

                            image.DrawPath(pen, graphicsPath);

                            // Rotate180FlipX amounts to a vertical flip, mirroring the outline top
                            // to bottom before it is placed on the label.
                            bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);

                            // The bitmap is drawn at scale1 by scale2, 4 pixels smaller than its
                            // own size. The nearest-neighbor mode stays set on the page graphics
                            // for the items drawn after it.
                            graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                            graphics.DrawImage(bitmap, (float)(Convert.ToInt32(row[Constants.strLocationXField]) + (int)pointF.X), (float)(Convert.ToInt32(row[Constants.strLocationYField]) + (int)pointF.Y), scale1, scale2);
                            image.Dispose();
                            bitmap.Dispose();
                        }
                        else if (row[Constants.strValueField].ToString().ToLower().StartsWith(Constants.strBarcodeImage))
                        {
                            // The value is split on '-' into at most three parts: a prefix, the
                            // symbology name and the macro, so a macro containing '-' stays whole.
                            // A value with fewer than three parts draws nothing.
                            string[] textArray = row[Constants.strValueField].ToString().Split(new char[] { '-' }, 3);
                            if (textArray.Length >= 3)
                            {
                                string str = this.RelaceMacros(textArray[2]);

                                // Enum.Parse ignores case but runs outside the try below, so a
                                // name that is not in BarcodeSymbology throws out of DrawLabel.
                                BarcodeSymbology barcodeSymbology = (BarcodeSymbology)Enum.Parse(typeof(BarcodeSymbology), textArray[1], true);

                                try
                                {
                                    // The symbology drawer gets 80 percent of the item height and
                                    // width as well as the full values; a 50 by 200 item passes
                                    // 40, 50, 160 and 200. Any failure while drawing is swallowed,
                                    // leaving the barcode blank.
                                    Image image1 = BarcodeDrawFactory.GetSymbology(barcodeSymbology).Draw(str, (int)(Convert.ToInt32(row[Constants.strHeightField]) * 0.8), Convert.ToInt32(row[Constants.strHeightField]), (int)(Convert.ToInt32(row[Constants.strWidthField]) * 0.8), Convert.ToInt32(row[Constants.strWidthField]));
                                    
                                    graphics.DrawImage(image1, Convert.ToInt32(row[Constants.strLocationXField]), Convert.ToInt32(row[Constants.strLocationYField]), Convert.ToInt32(row[Constants.strWidthField]), Convert.ToInt32(row[Constants.strHeightField]));
                                }
                                catch
                                {
                                }
                            }
                        }
                        else
                        {
                            // Any other image value is first read as base64 image data. If
                            // decoding or loading fails, the same text is tried as an image file
                            // path, and a second failure leaves the item undrawn.
                            try
                            {
                                using (MemoryStream memoryString = new MemoryStream(Convert.FromBase64String(row[Constants.strValueField].ToString())))
                                {
                                    using (BufferedStream bufferedString = new BufferedStream(memoryString))
                                    {
                                        graphics.DrawImage(Image.FromStream(bufferedString), Convert.ToInt32(row[Constants.strLocationXField]), Convert.ToInt32(row[Constants.strLocationYField]), Convert.ToInt32(row[Constants.strWidthField]), Convert.ToInt32(row[Constants.strHeightField]));
                                    }
                                }
                            }
                            catch
                            {
                                try
                                {
                                    graphics.DrawImage(Image.FromFile(row[Constants.strValueField].ToString()), Convert.ToInt32(row[Constants.strLocationXField]), Convert.ToInt32(row[Constants.strLocationYField]), Convert.ToInt32(row[Constants.strWidthField]), Convert.ToInt32(row[Constants.strHeightField]));
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Print Multiple Pages algorithm.
        /// </summary>
        /// <param name="e">System event argument</param>
        /// <param name="graphics">To the graphic context where to draw</param>
        private void PrintLabel_SomePages(PrintPageEventArgs e, Graphics graphics)
        {
            if (this.printMaterials == null)
            {
                this.printMaterials = new List<Material>();

                // FromPage and ToPage are both inclusive and 1-based, limited to the id list.
                // Example: 1 to 3 prints ids[0], ids[1] and ids[2].
                for (int i = Math.Max(0, this.PrinterSettings.FromPage - 1); i < Math.Min(this.PrinterSettings.ToPage, this.printingMaterialsIds.Count); i++)
                {
                    ToolShopDataSet.MaterialLibraryRow row = MaterialLibrary.FindByMaterialID(this.printingMaterialsIds[i]);

                    // Ids not found in the material library are skipped, so fewer pages than the
                    // range asks for may print.
                    if (row != null)
                    {
                        this.printMaterials.Add(new Material(row));
                    }
                }
            }

            if (this.printMaterials.Count > 0)
            {
                // The first queued material becomes current for the first page; OnPrintPage moves
                // on to the later ones.
                this.printMaterial = this.printMaterials[0];

                this.printMaterialId = this.printMaterials[0].Id;
            }
        }

        /// <summary>
        /// Print Current Nel Graphic User Interface algorithm.
        /// </summary>
        /// <param name="e">System event argument</param>
        /// <param name="graphics">To the graphic context where to draw</param>
        private void PrintLabel_CurrentPage(PrintPageEventArgs e, Graphics graphics)
        {
            // The current worksheet's material becomes current and is the only entry in printMaterials.
            if (this.printMaterials == null)
            {
                this.printMaterials = new List<Material>();

                this.printMaterial = Globals.GetWorkSheetMaterial(Globals.WorkSheet);

                this.printMaterialId = this.printMaterial.Id;

                this.printMaterials.Add(this.printMaterial);
            }
        }

        /// <summary>
        /// Print All user selected algorithm.
        /// </summary>
        /// <param name="e">System event argument</param>
        /// <param name="graphics">To the graphic context where to draw</param>
        private void PrintLabel_AllPages(PrintPageEventArgs e, Graphics graphics)
        {
            int id;

            if (this.printMaterials == null)
            {
                this.printMaterials = new List<Material>();

                // Ids keep the constructor's order, and an id missing from the library gets no
                // page.
                foreach (int id1 in this.printingMaterialsIds)
                {
                    id = id1;

                    ToolShopDataSet.MaterialLibraryRow row = MaterialLibrary.FindByMaterialID(id);

                    if (row == null)
                    {
                        continue;
                    }

                    this.printMaterials.Add(new Material(row));
                }
            }

            if (this.printMaterials.Count > 0)
            {
                this.printMaterial = this.printMaterials[0];

                this.printMaterialId = this.printMaterials[0].Id;
            }
        }

        /// <summary>
        /// Print user selected table selection algorithm.
        /// </summary>
        /// <param name="e">System event argument</param>
        /// <param name="graphics">To the graphic context where to draw</param>
        private void PrintLabel_Selections(PrintPageEventArgs e, Graphics graphics)
        {
            // Like the current page case: the worksheet material is current and is the only
            // entry in printMaterials.
            if (this.printMaterials == null)
            {
                this.printMaterials = new List<Material>();

                this.printMaterial = Globals.GetWorkSheetMaterial(Globals.WorkSheet);

                this.printMaterialId = this.printMaterial.Id;

                this.printMaterials.Add(this.printMaterial);
            }

        }

        /// <summary>
        /// Measure the size of a string as if it would be drawn to the printer.
        /// </summary>
        /// <param name="graphics">Handles to the drawing environment</param>
        /// <param name="text">The string with whom we want to test the width</param>
        /// <param name="font">The font which we want to use to print the string with</param>
        /// <returns>Return the rectangle which represents the bounds enclosed by the rectangle.</returns>
        public static RectangleF MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
        {
            // One character range covers the whole string, measured inside a 1000 by 1000 layout
            // box, so longer text is measured as it is laid out within that box.
            StringFormat format = new StringFormat();
            RectangleF bounds = new RectangleF(0, 0, 1000.0f, 1000.0f);
            CharacterRange[] charRanges = { new CharacterRange(0, text.Length) };
            Region[] chars = new Region[1];

            format.SetMeasurableCharacterRanges(charRanges);
            chars = graphics.MeasureCharacterRanges(text, font, bounds, format);
            bounds = chars[0].GetBounds(graphics);

            // One unit is added to the width and height of the measured bounds; for example,
            // bounds of 52.3 by 14.1 return 53.3 by 15.1.
            return new RectangleF(bounds.X, bounds.Y, bounds.Width + 1, bounds.Height + 1);
        }
    }
}
