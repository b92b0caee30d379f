/*
 * Prints part labels, one label per page, for part entities taken from the drawing data set and
 * laid out by a designer layout file read into a DataSet. OnPrintPage drives the job: on the first
 * page it loads the layout, and whenever its queue of entities is empty it asks the range
 * collector (all sheets, current sheet, selection or a page range) to fill it from the next sheet
 * and sorts it. DrawLabel then renders the front entity's label and that entity is dropped from
 * the queue. DrawLabel walks the layout rows and draws text, static text, scaled part geometry, a
 * sheet overview bitmap, a rotated compass, barcodes or pictures, resolving macro strings through
 * ConvertDataField. Geometry goes through DrawEntity, DrawEntity2 and DrawDegenerateSegmentsPath,
 * which flip drawing Y coordinates into page coordinates using the shared m_nHeight and
 * m_scaleFactor fields that each caller sets first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using System.Data;
using ArtDataSet;
using CaldaRen.Exceptions;
using CydeDor;
using System.IO;
using CaldaRen;
using System.Windows.Forms;
using SettingsData;
using CaldaRen.Exceptions.Labels;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace ArtLabelPrinter
{
    /// <summary>
    /// A PrintDocument whose page events each consume one entity from m_lCurrentPage.
    /// m_lCurrentPage must already exist (SetParameters creates it) and DataSet must be set before
    /// printing starts, because OnPrintPage reads both directly.
    /// </summary>
    public class PartLabelPrintDocument : PrintDocument
    {
        /// <summary>
        /// Part printing settings: LayoutFilePath selects the label layout, and the other members
        /// supply paper size, orientation, printer and paper source in SetParameters.
        /// </summary>
        private PrintingSettings m_tsSettings;
        /// <summary>
        /// Incremented at the start of every page event, so it is 1 while the first page is built;
        /// OnPrintPage uses it to show the no-selection message only on the first page.
        /// </summary>
        private int m_iPageNumber;
        private int m_leftMargin;
        private int m_topMargin;
        private int m_workSheetHeight;        // to determine the scale factor
        private int m_workSheetWidth;         // to determine the scale factor
        /// <summary>
        /// Set from the page size in each page event and overwritten by DrawLabel for each geometry
        /// graphic. DrawDegenerateSegmentsPath halves it and passes it to Methods.ToLines, so it
        /// must hold the value meant for the graphic being drawn.
        /// </summary>
        private double m_scaleFactor;
        /// <summary>
        /// Queue of entities still to label. Index 0 is the entity whose label is being drawn, and
        /// ConvertDataField and DrawLabel read that element.
        /// </summary>
        private List<Entity> m_lCurrentPage;
        /// <summary>
        /// Copy of the data set's groups, taken on the first page.
        /// </summary>
        private List<Group> m_lGroups;
        /// <summary>
        /// Material of the sheet last taken by a range collector; used for the worksheet file
        /// macros and for sizing the sheet overview bitmap.
        /// </summary>
        private Material m_workSheetMaterial;
        /// <summary>
        /// Sheet numbers still to visit. Null means the range collector has not run yet in this
        /// job, and an empty list means no further sheets. OnEndPrint resets it to null so the next
        /// job collects again.
        /// </summary>
        private List<int> m_lWorkSheets;
        /// <summary>
        /// Reference height for Y flipping in DrawDegenerateSegmentsPath, where a point's Y becomes
        /// m_nHeight minus its scaled offset; each caller sets it before drawing.
        /// </summary>
        private int m_nHeight;
        /// <summary>
        /// Rendering of the whole current sheet at one pixel per drawing unit, built once per sheet
        /// and reused for each label on it. It is cleared when a collector moves to another sheet
        /// and when printing ends.
        /// </summary>
        private Image m_iNestedBitmap;
        /// <summary>
        /// Page rectangle the cached sheet bitmap is drawn into, computed together with the bitmap.
        /// </summary>
        private Rectangle m_rSheetBitmapBounds;
        /// <summary>
        /// Preview dialog whose caption receives the layout path on the first page; may be null.
        /// </summary>
        private PrintPreviewDialog m_dPrintPreview;
        private ArtTSDataBase m_dbDataSet;
        /// <summary>
        /// Layout loaded on the first page. Its Layout table holds one row per label element, with
        /// columns such as elementType, dataSource, x, y, width and height.
        /// </summary>
        private DataSet m_designerData;

        #region Public Properties

        /// <summary>
        /// Drawing data the labels are printed from. It supplies groups, entities per sheet and
        /// layer, the selection and layer visibility, so it must be set before printing starts.
        /// </summary>
        public ArtTSDataBase DataSet
        {
            get { return m_dbDataSet; }
            set { m_dbDataSet = value; }
        }

        #endregion

        #region Event Raiser Overrides
        #region OnBeginPrint

        /// <summary>
        /// Adds nothing to the base behaviour; per-job state is set up on demand in OnPrintPage
        /// instead.
        /// </summary>
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
        }

        #endregion
        #region OnEndPrint

        /// <summary>
        /// Nulling m_lWorkSheets makes the range collectors rebuild their sheet list in the next
        /// job, and nulling the bitmap forces the sheet overview to be drawn again.
        /// </summary>
        protected override void OnEndPrint(PrintEventArgs e)
        {
            m_lWorkSheets = null;
            m_iNestedBitmap = null;
            base.OnEndPrint(e);
        }

        #endregion
        #region OnPrintPage


        /// <summary>
        /// Prints exactly one label per call. Example with AllPages and two sheets holding 3 and 0
        /// label entities: call 1 takes sheet one, queues 3 entities and prints the first; calls 2
        /// and 3 print the rest, and call 3 asks for another page because sheet two is still
        /// queued; call 4 takes sheet two, finds nothing, leaves HasMorePages false and draws no
        /// label.
        /// </summary>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            // The layout is read only once per document instance; later pages reuse it.
            if (m_designerData == null)
            {
                m_designerData = new DataSet();
                if (m_tsSettings.LayoutFilePath != null && m_tsSettings.LayoutFilePath.Length > 0)
                {
                    string sDir = Path.GetDirectoryName(m_tsSettings.LayoutFilePath);
                    // A path with a directory part is read as given, and a bare file name is
                    // resolved through Globals.GetFullPath. No path at all falls back to the
                    // default parts layout in the designer templates directory.
                    if (sDir.Length > 0)
                    {
                        m_designerData.ReadXml(m_tsSettings.LayoutFilePath);
                    }
                    else
                    {
                        m_designerData.ReadXml(Globals.GetFullPath(m_tsSettings.LayoutFilePath));
                    }
                }
                else
                {
                    m_designerData.ReadXml(Path.Combine(Globals.DesignerTemplatesDir, "User-Created-Layouts@DefaultParts.layt"));
                }
                if (m_dPrintPreview != null)
                {
                    // Appends the layout path to the preview caption once, because this block only
                    // runs while m_designerData is still null.
                    m_dPrintPreview.Text += " - Printing Layout (" + m_tsSettings.LayoutFilePath + ")";
                }
            }
            ++m_iPageNumber;
            if (m_lGroups == null)
            {
                // Taken once; later pages keep the first copy.
                m_lGroups = new List<Group>(m_dbDataSet.Groups);
            }
            Graphics g = e.Graphics;
            // Margin bounds come in hundredths of an inch, as PrintPageEventArgs reports them, and
            // are refreshed on every page.
            m_leftMargin = e.MarginBounds.Left;
            m_topMargin = e.MarginBounds.Top;
            m_workSheetHeight = e.MarginBounds.Height;
            m_workSheetWidth = e.MarginBounds.Width;
            // Takes the smaller of the two worksheet-to-printable-area ratios. DrawLabel replaces
            // it for each geometry graphic, so this value holds only until a graphic is drawn.
            m_scaleFactor = Math.Min(Globals.WorkSheetHeight / m_workSheetHeight, Globals.WorkSheetWidth / m_workSheetWidth);


            // the entities of the previous sheet are all processed, so the next ones have to be collected
            if (m_lCurrentPage.Count <= 0)
            {
                // Runs only when the queue is empty. The chosen range collector appends the
                // entities of its next sheet, or for CurrentPage and Selection its single batch on
                // the first call, and the result is sorted into label order.
                switch (PrinterSettings.PrintRange)
                {
                    case PrintRange.AllPages:
                        PrintAllPages(e, g);
                        break;
                    case PrintRange.CurrentPage:
                        PrintCurrentPage(e, g);
                        break;
                    case PrintRange.Selection:
                        PrintSelectionArea(e, g);
                        break;
                    case PrintRange.SomePages:
                        PrintSomePages(e, g);
                        break;
                }
                // SortEntities sorts the list in place and returns it.
                m_lCurrentPage = SortEntities(m_lCurrentPage); 
            }

            // This check comes after collection, so when the job is cancelled for lack of label
            // layers the range collector has already run and advanced the sheet queue.
            if (Properties.Settings.Default.LabelLayers.Count == 0)
            {
                ArtMessageBox.MessageBoxEx.Show("There is no Layer Specified for printing labels!!!" + System.Environment.NewLine +
                "Please specify at least one Layer for Printing Labels by " + System.Environment.NewLine + "using the Print Settings (found in the File --> Print menu).");
                e.HasMorePages = false;
                e.Cancel = true;
                return;
            }


            // Reported only on the first page with nothing queued and no sheets left; a later
            // empty sheet ends the job without a message.
            if (m_lCurrentPage.Count == 0 && m_iPageNumber <= 1 && m_lWorkSheets.Count == 0)
            {
                ArtMessageBox.MessageBoxEx.Show("There were no seletions found for printing labels!!!" + System.Environment.NewLine +
                    "Please specify the document sheet that contains selleted parts by " + System.Environment.NewLine + "using the Print Settings (found in the File --> Print menu).");
                e.HasMorePages = false;
                e.Cancel = true;
                return;
            }
            if (m_lCurrentPage.Count > 0)
            {
                // DrawLabel may also remove other members of the front entity's group from the
                // queue, so the queue can shrink by more than one per page.
                DrawLabel(g);
                m_lCurrentPage.RemoveAt(0);
                // More pages are requested while either entities or unvisited sheets remain.
                if (m_lCurrentPage.Count > 0 || m_lWorkSheets.Count > 0)
                {
                    e.HasMorePages = true;
                }
                else
                {
                    e.HasMorePages = false;
                }
            }
            else if (m_lWorkSheets.Count > 0)
            {
                // The queue is empty but sheets remain, so this page carries no label and the next
                // call collects the next sheet.
                e.HasMorePages = true;
            }

        }

        #endregion
        #endregion
        #region Public Methods
        #region SortEntities

        /// <summary>
        /// Sorts in place, ascending by the absolute value of Bounds.XMin, then descending by
        /// Bounds.YMin when those are equal. Example: XMin -300 and 200 compare as 3 against 2, so
        /// the entity at 200 comes first; two entities at XMin 50 with YMin 10 and 40 are ordered
        /// 40, then 10.
        /// </summary>
        private List<Entity> SortEntities(List<Entity> lEntities)
        {
            lEntities.Sort(delegate(Entity a, Entity e)
            {
                if (Math.Abs(a.Bounds.XMin / 100.0) < Math.Abs(e.Bounds.XMin / 100.0))
                    return -1;
                else if (Math.Abs(a.Bounds.XMin / 100.0) > Math.Abs(e.Bounds.XMin / 100.0))
                    return 1;
                else
                {
                    if (a.Bounds.YMin < e.Bounds.YMin)
                        return 1;
                    else if (a.Bounds.YMin > e.Bounds.YMin)
                        return -1;
                    else
                        return 0;
                }
            });
            return lEntities;
        }

        #endregion
        #region MacroString Replacements
        #region ConvertDataField

        /// <summary>
        /// Converts a given datastring (Macro String) into its corresponding value for the current entity. 
        /// </summary>
        /// <param name="dataString">The data string.</param>
        /// <param name="TargetGroup">The group containing the current entity.</param>
        /// <returns>Converted value.</returns>
        public string ConvertDataField(string dataString, Group TargetGroup)
        {
            // Keys match case-insensitively because of this upper-casing. The default branch
            // instead strips -PROPERTY- and -INTERNAL- from the original string with
            // case-sensitive Replace.
            string lookupstr = dataString.ToUpper();
            string strValue = string.Empty;

            switch (lookupstr)
            {
                #region Part Label Print
                case "-MAIN-PART-NUMBER-":
                    // Falls back to the literal text PartNumber when the entity has no such
                    // property or its value is not a string.
                    strValue = (m_lCurrentPage[0].PropertyGetValIfExist("PartNumber") as string) ?? "PartNumber";
                    break;
                case "-WORKSHEET-FILE-NAME-":
                    // Uses the material of the sheet last taken by a range collector, not the
                    // sheet of the current entity.
                    strValue = Path.GetFileName(m_workSheetMaterial.OutputFileName) ?? "SheetFilename";
                    break;
                case "-WORKSHEET-FILE-PATH-":
                    strValue = m_workSheetMaterial.OutputFileName ?? "SheetFilepath";
                    break;
                case "-PART-WIDTH-":
                    // Size macros use the bounds of the containing group when the entity belongs
                    // to one, so all parts of a group report the group's overall size; otherwise
                    // they use the entity's own bounds.
                    if (TargetGroup != null)
                    {
                        strValue = Units.GetString(TargetGroup.Bounds.Width) + Units.UnitPostfix;
                    }
                    else
                    {
                        strValue = Units.GetString(m_lCurrentPage[0].Bounds.Width) + Units.UnitPostfix;
                    }
                    break;
                case "-PART-HEIGHT-":
                    if (TargetGroup != null)
                    {
                        strValue = Units.GetString(TargetGroup.Bounds.Height) + Units.UnitPostfix;
                    }
                    else
                    {
                        strValue = Units.GetString(m_lCurrentPage[0].Bounds.Height) + Units.UnitPostfix;
                    }
                    break;
                case "-PART-AREA-":
                    if (TargetGroup != null)
                    {
                        // The area value gets the unit postfix followed by a superscript two.
                        strValue = Units.GetString(TargetGroup.Bounds.Area) + Units.UnitPostfix + '\u00B2';
                    }
                    else
                    {
                        strValue = Units.GetString(m_lCurrentPage[0].Bounds.Area) + Units.UnitPostfix + '\u00B2';
                    }
                    break;
                // Both spellings give the current entity's sheet number.
                case "-WORKSHEET-NO-":
                case "-WORKSHEET-NUMBER-":
                    int iValue = m_lCurrentPage[0].SheetNumber;
                    strValue = iValue.ToString();
                    break;
                case "-MATERIAL-DIMENSIONS-":
                    // Material macros look up the material of the current entity's own sheet
                    // through the worksheet manager, unlike the worksheet file macros.
                    Material temp = Globals.WorksheetManager.GetWorkSheetMaterial(m_lCurrentPage[0].SheetNumber);
                    strValue = Units.GetString(temp.Width) + " x " + Units.GetString(temp.Height) + Units.UnitPostfix;
                    break;
                case "-MATERIAL-WIDTH-":
                    strValue = Units.GetString(Globals.WorksheetManager.GetWorkSheetMaterial(m_lCurrentPage[0].SheetNumber).Width) + Units.UnitPostfix;
                    break;
                case "-MATERIAL-LENGTH-":
                    strValue = Units.GetString(Globals.WorksheetManager.GetWorkSheetMaterial(m_lCurrentPage[0].SheetNumber).Height) + Units.UnitPostfix;
                    break;
                case "-MATERIAL-THICKNESS-":
                    strValue = Units.GetString(Globals.WorksheetManager.GetWorkSheetMaterial(m_lCurrentPage[0].SheetNumber).Thickness) + Units.UnitPostfix;
                    break;
                case "-MATERIAL-NAME-":
                    strValue = Globals.WorksheetManager.GetWorkSheetMaterial(m_lCurrentPage[0].SheetNumber).Name;
                    break;
                case "-MATERIAL-ID-":
                    strValue = Globals.WorksheetManager.GetWorkSheetMaterial(m_lCurrentPage[0].SheetNumber).Id.ToString();
                    break;
                #endregion
                #region Contact Info
                case "-CONTACT-BUSINESS-NAME-":
                    strValue = Globals.ContactBusinessName;
                    break;
                case "-CONTACT-EMAIL-ADDRESS-":
                    strValue = Globals.ContactEmailAddress;
                    break;
                case "-CONTACT-EMPLOYEE-NAME-":
                    strValue = Globals.ContactEmployeeName;
                    break;
                case "-CONTACT-FAX-NUMBER-":
                    strValue = Globals.ContactFaxNumber;
                    break;
                case "-CONTACT-PHONE-NUMBER-":
                    strValue = Globals.ContactPhoneNumber;
                    break;
                case "-CONTACT-POSTAL-ADDRESS-":
                    strValue = Globals.ContactPostalAddress;
                    break;
                case "-CONTACT-WEBSITE-":
                    strValue = Globals.ContactWebsiteURL;
                    break;
                #endregion
                #region Time & Date
                // Date macros format the clock time at the moment each label is drawn.
                case "-DATE-MM-DD-YY-":
                    strValue = string.Format("{0:MM/dd/yy}", DateTime.Now);
                    break;
                case "-DATE-MM-DD-YYYY-":
                    strValue = string.Format("{0:MM/dd/yyyy}", DateTime.Now);
                    break;
                case "-DATE-DD-MM-YY-":
                    strValue = string.Format("{0:dd/MM/yy}", DateTime.Now);
                    break;
                case "-DATE-DD-MM-YYYY-":
                    strValue = string.Format("{0:dd/MM/yyyy}", DateTime.Now);
                    break;
                    #endregion

                default:
                    // Any other key reads an entity property. Example: -PROPERTY-Color becomes the
                    // lookup name Color. A value that is missing or not a string yields null.
                    strValue = m_lCurrentPage[0].PropertyGetValIfExist(dataString.Replace("-PROPERTY-", string.Empty).Replace("-INTERNAL-", string.Empty)) as string;
                    break;
            }
            return strValue;
        }

        #endregion
        #region MacroStringReplacements

        /// <summary>
        /// Draws the label for m_lCurrentPage[0] by walking every row of the layout's Layout table
        /// in order, so later rows paint over earlier ones. Rows are told apart by elementType
        /// (TextField, StaticText, LineGraphic) and, for LineGraphic, by dataSource. Without a
        /// Layout table nothing is drawn.
        /// </summary>
        private void DrawLabel(Graphics g)
        {
            // dtr = designer temporary row
            Group grpTargetGroup = m_dbDataSet.GetContainingGroup(m_lCurrentPage[0]);
            if (m_designerData.Tables["Layout"] != null)
            {
                foreach (DataRow dtr in m_designerData.Tables["Layout"].Rows)
                {
                    if (dtr["elementType"].ToString() == "TextField")
                    {
                        // here where the work is done (Draw the Label on the PrintPage-Event!)
                        string strDrawText = ConvertDataField(dtr["dataSource"].ToString(), grpTargetGroup);
                        // Zero is FontStyle.Regular; each enabled flag is OR-ed in.
                        FontStyle tempStyle = 0;
                        if (Convert.ToBoolean(dtr["fontBold"]))
                        {
                            tempStyle = (tempStyle | FontStyle.Bold);
                        }
                        if (Convert.ToBoolean(dtr["fontItalic"]))
                        {
                            tempStyle = (tempStyle | FontStyle.Italic); 
                        }
                        if (Convert.ToBoolean(dtr["fontUnderline"]))
                        {
                            tempStyle = (tempStyle | FontStyle.Underline); 
                        }
                        // Column names such as fontFamiliy are read exactly as the layout file
                        // spells them; the size is in points.
                        Font dFnt = new Font(dtr["fontFamiliy"].ToString(), Convert.ToSingle(dtr["fontSize"]), tempStyle, GraphicsUnit.Point);    

                        // The color column holds a packed 32-bit ARGB value.
                        SolidBrush dBush = new SolidBrush(Color.FromArgb(Convert.ToInt32(dtr["color"])));
                        int x = int.Parse(dtr["x"].ToString());
                        StringFormat Sf = new StringFormat();
                        // Text drawn from a point has its anchor x moved with the alignment. With
                        // x 100 and width 80, Middle centres the text on x 140 and Bottom
                        // right-aligns it at x 180. Layouts without an alignment column keep near
                        // alignment at x.
                        if (dtr.Table.Columns.Contains("alignment"))
                        {
                            if (dtr["alignment"].ToString().Contains("Middle"))
                            {
                                Sf.Alignment = StringAlignment.Center;
                                x += int.Parse(dtr["width"].ToString()) / 2;
                            }
                            else if (dtr["alignment"].ToString().Contains("Bottom"))
                            {
                                Sf.Alignment = StringAlignment.Far;
                                x += int.Parse(dtr["width"].ToString());
                            }
                        }
                        // The macro text is drawn from a point, so it is not clipped or wrapped to
                        // the element's box.
                        g.DrawString(strDrawText, dFnt, dBush, x, int.Parse(dtr["y"].ToString()), Sf);
                    }
                    else if (dtr["elementType"].ToString() == "StaticText")
                    {
                        FontStyle tempStyle = FontStyle.Regular;
                        if (Convert.ToBoolean(dtr["fontBold"]))
                        {
                            tempStyle |= FontStyle.Bold;
                        }
                        if (Convert.ToBoolean(dtr["fontItalic"]))
                        {
                            tempStyle |= FontStyle.Italic;
                        }
                        if (Convert.ToBoolean(dtr["fontUnderline"]))
                        {
                            tempStyle |= FontStyle.Underline;
                        }
                        Font dFnt = new Font(dtr["fontFamiliy"].ToString(), Convert.ToSingle(dtr["fontSize"]), tempStyle, GraphicsUnit.Point);
                        SolidBrush dBush = new SolidBrush(Color.FromArgb(Convert.ToInt32(dtr["color"])));
                        StringFormat Sf = new StringFormat();
                        // Static text is laid out inside its box, so alignment needs only the
                        // StringFormat and x stays unchanged.
                        if (dtr.Table.Columns.Contains("alignment"))
                        {
                            if (dtr["alignment"].ToString().Contains("Middle"))
                            {
                                Sf.Alignment = StringAlignment.Center;
                            }
                            else if (dtr["alignment"].ToString().Contains("Bottom"))
                            {
                                Sf.Alignment = StringAlignment.Far;
                            }
                        }
                        // Draws the literal text column without macro conversion, wrapped inside
                        // the x, y, width, height rectangle.
                        g.DrawString(dtr["text"].ToString(), dFnt, dBush,
                            new RectangleF(Convert.ToSingle(dtr["x"]),
                                Convert.ToSingle(dtr["y"]),
                                Convert.ToSingle(dtr["width"]),
                                Convert.ToSingle(dtr["height"])),
                            Sf);
                    }
                    else if (dtr["elementType"].ToString() == "LineGraphic")
                    {
                        // Draws the part outline fitted into the element box given by the width
                        // and height columns, keeping the part's aspect ratio.
                        if (dtr["dataSource"].ToString().ToLower() == "-2d-main-entity")
                        {
                            int dWidth = Convert.ToInt32(dtr["width"].ToString());
                            int dHeight = Convert.ToInt32(dtr["height"].ToString());
                            Entity mEnt = m_lCurrentPage[0];

                            // A grouped entity draws the whole group instead of itself. The
                            // group's other members are then taken out of the queue, so they get
                            // no label of their own.
                            if (grpTargetGroup != null)
                            {
                                m_nHeight = m_workSheetHeight;
                                double tempWidth = grpTargetGroup.Bounds.Width;
                                double tempHeight = grpTargetGroup.Bounds.Height;
                                // Fit to box: scale to the box width first, then shrink again if
                                // the height overflows. Example: a group 200 by 100 in a 50 by 40
                                // box gives 50 by 25, which fits, so tempScale is 0.25.
                                tempHeight *= (double)((double)dWidth / (double)tempWidth);
                                tempWidth *= (double)((double)dWidth / (double)tempWidth);
                                if (tempHeight > dHeight)
                                {
                                    tempWidth *= (double)((double)dHeight / (double)tempHeight);
                                    tempHeight *= (double)((double)dHeight / (double)tempHeight);
                                }
                                double tempScale = tempWidth / grpTargetGroup.Bounds.Width;
                                // The flattening value becomes the smaller of the part-to-box
                                // ratios; in the example above, min(100/40, 200/50) is 2.5.
                                m_scaleFactor = Math.Min((double)((double)grpTargetGroup.Bounds.Height / (double)dHeight), (double)((double)grpTargetGroup.Bounds.Width / (double)dWidth));


                                // Maps the group's top-right corner (XMax, YMax) onto the
                                // top-right of the fitted area, centred in the box. Subtracting
                                // m_nHeight here cancels the m_nHeight added in
                                // DrawDegenerateSegmentsPath. In the example, x becomes x + 50 and
                                // the vertical padding (40 - 25) / 2 = 7.5 is truncated to 7 by
                                // the int cast.
                                Vector2D tempCornerOne = new Vector2D(grpTargetGroup.Bounds.XMax, grpTargetGroup.Bounds.YMax);
                                Vector2D tempCornerTwo = new Vector2D(
                                    (int)(Convert.ToInt32(dtr["x"].ToString()) + dWidth - ((dWidth - tempWidth) / 2)),
                                    (int)(Convert.ToInt32(dtr["y"].ToString()) + ((dHeight - tempHeight) / 2)) - m_nHeight);
                                Pen penPrint = new Pen(Color.Black, 1);
                                foreach (Entity ent in grpTargetGroup)
                                {
                                    DrawEntity(g, ent, tempScale, tempCornerOne, tempCornerTwo, penPrint, false);
                                    // IndexOf above zero leaves the front entity for OnPrintPage
                                    // to remove and skips members that are not queued.
                                    if (m_lCurrentPage.IndexOf(ent) > 0)
                                    {
                                        m_lCurrentPage.Remove(ent);
                                    }
                                }
                                // Skips the single-entity drawing below and moves on to the next
                                // layout row.
                                continue;
                            }

                            
                            
                            // Same fit-to-box and corner mapping as the group branch, applied to
                            // the entity's own bounds.
                            m_nHeight = m_workSheetHeight;
                            double dEntityWidth = mEnt.Bounds.Width;
                            double dEntityHeight = mEnt.Bounds.Height;
                            dEntityHeight *= (double)((double)dWidth / (double)dEntityWidth);
                            dEntityWidth *= (double)((double)dWidth / (double)dEntityWidth);
                            if (dEntityHeight > dHeight)
                            {
                                dEntityWidth *= (double)((double)dHeight / (double)dEntityHeight);
                                dEntityHeight *= (double)((double)dHeight / (double)dEntityHeight);
                            }
                            double dScale = dEntityWidth / mEnt.Bounds.Width;
                            m_scaleFactor = Math.Min((double)((double)mEnt.Bounds.Height / (double)dHeight), (double)((double)mEnt.Bounds.Width / (double)dWidth));


                            Vector2D vCornerOne = new Vector2D(mEnt.Bounds.XMax, mEnt.Bounds.YMax);
                            Vector2D vCornerTwo = new Vector2D(
                                (int)(Convert.ToInt32(dtr["x"].ToString()) + dWidth - ((dWidth - dEntityWidth) / 2)),
                                (int)(Convert.ToInt32(dtr["y"].ToString()) + ((dHeight - dEntityHeight) / 2)) - m_nHeight);
                            Pen pen = new Pen(Color.Black, 1);
                            DrawEntity(g, mEnt, dScale, vCornerOne, vCornerTwo, pen, false);
                        }
                        else if (dtr["dataSource"].ToString().ToLower() == "-2d-work-sheet-all-entities")
                        {
                            // The highlight pen outlines the sheet border baked into the cached
                            // bitmap and fills the current part on each label's copy.
                            Pen penHighlight = new Pen(Properties.Settings.Default.nestHighlightColor, (float)Properties.Settings.Default.nestHighlightWidth) { StartCap = LineCap.Round };
                            // Built once per sheet: every entity on the current entity's sheet is
                            // drawn into a bitmap the size of the material, at one pixel per
                            // drawing unit, with m_scaleFactor at 1.
                            if (m_iNestedBitmap == null)
                            {
                                int dWidth = Convert.ToInt32(dtr["width"].ToString());
                                int dHeight = Convert.ToInt32(dtr["height"].ToString());

                                m_scaleFactor = Math.Min(m_workSheetMaterial.Height / dHeight, m_workSheetMaterial.Width / dWidth);

                                Vector2D vCorner = Vector2D.Zero;
                                Pen penPrint = new Pen(Properties.Settings.Default.nestNormalColor, (float)Properties.Settings.Default.nestNormalWidth) { StartCap = LineCap.Round, EndCap = LineCap.Round, DashStyle = DashStyle.Solid };
                                m_scaleFactor = 1;
                                // The material dimensions are truncated to whole pixels.
                                Bitmap bm = new Bitmap((int)m_workSheetMaterial.Width, (int)m_workSheetMaterial.Height, PixelFormat.Format32bppArgb);
                                Graphics bg = Graphics.FromImage(bm);
                                // With scale 1 and zero corners, a point at Y maps to bitmap
                                // height minus Y, so a 600-pixel bitmap puts Y 50 at row 550.
                                m_nHeight = bm.Height;
                                foreach (Entity entity in m_dbDataSet.EntitiesOnSheetNumber(m_lCurrentPage[0].SheetNumber))
                                {
                                    DrawEntity(bg, entity, 1, vCorner, vCorner, penPrint, false);
                                }

                                // Same fit-to-box as the part graphic. Example: a 2400 by 1200
                                // sheet in a 300 by 200 box becomes 300 by 150, centred with 25
                                // units of vertical padding.
                                float tempWidth = bm.Width;
                                float tempHeight = bm.Height;
                                tempHeight *= (float)((float)dWidth / (float)tempWidth);
                                tempWidth *= (float)((float)dWidth / (float)tempWidth);
                                if (tempHeight > dHeight)
                                {
                                    tempWidth *= (float)((float)dHeight / (float)tempHeight);
                                    tempHeight *= (float)((float)dHeight / (float)tempHeight);
                                }
                                m_rSheetBitmapBounds = new Rectangle(
                                    (Convert.ToInt32(dtr["x"]) + (int)((dWidth - tempWidth) / 2)),
                                    (Convert.ToInt32(dtr["y"]) + (int)((dHeight - tempHeight) / 2)),
                                    (int)tempWidth,
                                    (int)tempHeight);

                                // Outlines the whole material in the highlight pen, so the sheet
                                // border shows on every label.
                                bg.DrawRectangle(penHighlight, new Rectangle(0, 0, (int)m_workSheetMaterial.Width, (int)m_workSheetMaterial.Height));


                                // Keeps a clone, then disposes the original bitmap and its
                                // Graphics.
                                m_iNestedBitmap = (Image)bm.Clone();
                                bm.Dispose();
                                bg.Dispose();
                            }

                            // Each label draws on its own clone, so highlighted parts do not build
                            // up in the cache from label to label.
                            using (Image dImg = (Image)m_iNestedBitmap.Clone())
                            using (Graphics dGraph = Graphics.FromImage(dImg))
                            {
                                m_nHeight = dImg.Height;
                                penHighlight.Color = Properties.Settings.Default.nestHighlightColor;
                                penHighlight.Width = (float)Properties.Settings.Default.nestHighlightWidth;
                                // Highlight is true, so a closed part is filled with the pen's
                                // brush rather than outlined; open contours are still stroked.
                                DrawEntity(dGraph, m_lCurrentPage[0], 1, Vector2D.Zero, Vector2D.Zero, penHighlight, true);

                                g.DrawImage(dImg, m_rSheetBitmapBounds);
                            }
                        }
                        else if (dtr["dataSource"].ToString().ToLower() == "-compass-")
                        {
                            // The compass is composed on a fixed 780 by 780 canvas, rotated about
                            // its centre, then scaled into the element box.
                            Bitmap compass = new Bitmap(780, 780, PixelFormat.Format32bppArgb);
                            Graphics grfx = Graphics.FromImage(compass);
                            // DTheta is converted from radians to degrees and negated; for a
                            // DTheta of π/2 the canvas turns by -90 degrees, which GDI+ applies
                            // counter-clockwise on the page.
                            double theta = -m_lCurrentPage[0].DTheta * 180.0 / Math.PI;
                            // Translating, rotating and translating back turns later drawing about
                            // the canvas centre rather than its top-left corner.
                            grfx.TranslateTransform(compass.Width / 2, compass.Height / 2);
                            grfx.RotateTransform((float)theta);
                            grfx.TranslateTransform(-compass.Width / 2, -compass.Height / 2);
                            grfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                            // The chosen compass image is centred on the canvas at its own size.
                            if (Properties.Settings.Default.useSimpleCompass)
                            {
                                grfx.DrawImage(CompassImages.SimpleCompass(), (compass.Width - CompassImages.SimpleCompass().Width) / 2, (compass.Height - CompassImages.SimpleCompass().Height) / 2, CompassImages.SimpleCompass().Width, CompassImages.SimpleCompass().Height);
                            }
                            else
                            {
                                grfx.DrawImage(CompassImages.EdgeCompass(), (compass.Width - CompassImages.EdgeCompass().Width) / 2, (compass.Height - CompassImages.EdgeCompass().Height) / 2, CompassImages.EdgeCompass().Width, CompassImages.EdgeCompass().Height);
                            }

                            // The font is 100 pixels on the 780-pixel canvas and shrinks with the
                            // canvas when it is fitted into the box.
                            Font compassFont = new Font("Consolas", 100, FontStyle.Regular, GraphicsUnit.Pixel);
                            if (Properties.Settings.Default.drawEdgingSymbols)
                            {
                                string strValue;
                                #region German

                                // Eight property values are written at fixed canvas positions:
                                // top, right, bottom, left and the four diagonals. Because the
                                // rotation is already set, they turn with the compass. Missing
                                // properties give null and are skipped.
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("KDM", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(340, 5));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("KDL", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(655, 333));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("KDO", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(340, 658));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("KDR", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(35, 333));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("KDLU", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(129, 130));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("KDRU", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(533, 130));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("KDLD", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(129, 536));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("KDRD", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(533, 536));
                                }
                            #endregion

                            #region  English
                                // The second set of property names is drawn at the same eight
                                // positions as the first, so an entity that has both gets this
                                // text drawn over the earlier text.
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("MaterialC", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(340, 5));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("MaterialE", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(655, 333));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("MaterialD", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(340, 658));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("MaterialF", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(35, 333));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("MaterialA", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(129, 130));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("MaterialG", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(533, 130));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("MaterialB", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(129, 536));
                                }
                                if ((strValue = (string)m_lCurrentPage[0].PropertyGetValIfExist("MaterialH", true)) != null)
                                {
                                    grfx.DrawString(strValue, compassFont, Brushes.Black, new Point(533, 536));
                                }
                            }
                            #endregion
                            // Fit-to-box on the square canvas. With a 120 by 80 box, 780 by 780
                            // first scales to 120 by 120, which overflows, so it shrinks to 80 by
                            // 80 and is centred with 20 units of left padding.
                            int dWidth = Convert.ToInt32(dtr["width"].ToString());
                            int dHeight = Convert.ToInt32(dtr["height"].ToString());
                            float tempWidth = compass.Width;
                            float tempHeight = compass.Height;
                            tempHeight *= (float)((float)dWidth / (float)tempWidth);
                            tempWidth *= (float)((float)dWidth / (float)tempWidth);
                            if (tempHeight > dHeight)
                            {
                                tempWidth *= (float)((float)dHeight / (float)tempHeight);
                                tempHeight *= (float)((float)dHeight / (float)tempHeight);
                            }
                            float tempscale = tempWidth / compass.Width;
                            Vector2D vCornerTwo = new Vector2D((int)((dWidth - tempWidth) / 2), (int)((dHeight - tempHeight) / 2));
                            g.DrawImage(compass,
                                (Convert.ToInt32(dtr["x"].ToString())) + (int)vCornerTwo.X,
                                (Convert.ToInt32(dtr["y"].ToString())) + (int)vCornerTwo.Y,
                                    (float)tempWidth, (float)tempHeight);
                            compass.Dispose();
                            grfx.Dispose();
                        }
                        else if (dtr["dataSource"].ToString().ToLower().StartsWith("-barcodes-"))
                        {
                            // A data source such as -barcodes-X--PART-WIDTH- loses its leading
                            // dash and splits into at most three parts: barcodes, X and
                            // -PART-WIDTH-. The third part keeps its own dashes and is resolved as
                            // a macro.
                            string[] barcodeParams = dtr["dataSource"].ToString().Substring(1).Split(new char[] { '-' }, 3);                                
                            if (barcodeParams.Length >= 3)
                            {
                                string barcodeData = ConvertDataField(barcodeParams[2], grpTargetGroup);
                                // The symbology name is parsed case-insensitively before the try
                                // block, so only failures while drawing the barcode are swallowed.
                                CaldaRen.Barcode.BarcodeSymbology barcodeType = (CaldaRen.Barcode.BarcodeSymbology)Enum.Parse(typeof(CaldaRen.Barcode.BarcodeSymbology), barcodeParams[1], true);
                                // The symbology is passed 80 percent and the full value of both
                                // the height and the width, and the image is then drawn into the
                                // element box; any failure here leaves the element blank.
                                try
                                { 
                                    // print the barcode symbol
                                    Image barcodeImage = CaldaRen.Barcode.BarcodeDrawFactory.GetSymbology(barcodeType).Draw(barcodeData, (int)(Convert.ToInt32(dtr["height"]) * 0.8), Convert.ToInt32(dtr["height"]), (int)(Convert.ToInt32(dtr["width"]) * 0.8), Convert.ToInt32(dtr["width"]));
                                    g.DrawImage(barcodeImage,
                                        Convert.ToInt32(dtr["x"]),
                                        Convert.ToInt32(dtr["y"]),
                                        Convert.ToInt32(dtr["width"]),
                                        Convert.ToInt32(dtr["height"]));
                                }
                                catch (Exception) { }
                            }
                        }
                        else
                        {
                            // this is for the other pictures
                            try
                            {
                                // Any other LineGraphic is a picture. It is first read as base64
                                // image bytes from the imageData column; if that fails for any
                                // reason, dataSource is tried as an image file path, and if both
                                // fail the element is skipped.
                                using (MemoryStream imageStream = new MemoryStream(Convert.FromBase64String(dtr["imageData"].ToString())))
                                using (BufferedStream bufImg = new BufferedStream(imageStream))
                                {
                                    g.DrawImage(Image.FromStream(bufImg), Convert.ToInt32(dtr["x"]), Convert.ToInt32(dtr["y"]), Convert.ToInt32(dtr["width"]), Convert.ToInt32(dtr["height"]));
                                }
                            }
                            catch
                            {
                                try
                                {
                                    g.DrawImage(Image.FromFile(dtr["dataSource"].ToString()), Convert.ToInt32(dtr["x"]), Convert.ToInt32(dtr["y"]), Convert.ToInt32(dtr["width"]), Convert.ToInt32(dtr["height"]));
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
        #endregion
        #region Private Methods
        #region Print Range Dependent Functions
        /// <summary>Prints all pages in the workspace that contain geometry that lies on the specified layer.</summary>
        private void PrintAllPages(PrintPageEventArgs ev, Graphics g)
        {
            // The sheet list is built on the first call of a job; each later call with an empty
            // queue takes the next sheet from the front.
            if (m_lWorkSheets == null)
            {
                // Record all pages that need to be printed
                m_lWorkSheets = new List<int>();
                m_lWorkSheets.AddRange(Globals.GetWorkSheets());
            }
            if (m_lWorkSheets.Count > 0)
            {
                // Checks that the sheet still exists before collecting; the material is taken and
                // the sheet removed from the queue either way.
                if (Globals.GetWorkSheets().Contains(m_lWorkSheets[0]))
                {
                    List<Entity> lEnts = new List<Entity>();
                    lEnts.AddRange(m_dbDataSet.EntitiesOnSheetNumber(m_lWorkSheets[0]));
                    List<Entity> printEnts = new List<Entity>();
                    // Entities are gathered layer by layer in the order of the LabelLayers
                    // setting, so the queue holds only parts on label layers before it is sorted.
                    foreach (string strLayer in Properties.Settings.Default.LabelLayers)
                    {
                        printEnts.AddRange(m_dbDataSet.EntitiesOnLayer(lEnts, strLayer));
                    }
                    m_lCurrentPage.AddRange(printEnts);
                }
                m_workSheetMaterial = Globals.GetWorkSheetMaterial(m_lWorkSheets[0]);
                m_lWorkSheets.RemoveAt(0);
                // A new sheet invalidates the cached overview bitmap.
                m_iNestedBitmap = null;
            }
        }


        /// <summary>
        /// Collects only on the first call and leaves the sheet list empty, so the job ends once
        /// this sheet's labels are printed.
        /// </summary>
        private void PrintCurrentPage(PrintPageEventArgs ev, Graphics g)
        {
            if (m_lWorkSheets == null)
            {
                // Record the current page so that it can be printed
                m_lWorkSheets = new List<int>();
                List<Entity> lEnts = new List<Entity>();
                lEnts.AddRange(m_dbDataSet.EntitiesOnSheetNumber(Globals.WorkSheet));
                List<Entity> printEnts = new List<Entity>();
                foreach (string strLayer in Properties.Settings.Default.LabelLayers)
                {
                    printEnts.AddRange(m_dbDataSet.EntitiesOnLayer(lEnts, strLayer));
                }
                m_lCurrentPage.AddRange(printEnts);

                m_workSheetMaterial = Globals.GetWorkSheetMaterial(Globals.WorkSheet);
            }
        }

        /// <summary>
        /// Like PrintCurrentPage but starts from the data set's selection filtered to label layers;
        /// the material always comes from the current sheet.
        /// </summary>
        private void PrintSelectionArea(PrintPageEventArgs ev, Graphics g)
        {
            if (m_lWorkSheets == null)
            {
                // Record the current selection entities so that they can be printed
                m_lWorkSheets = new List<int>();
                List<Entity> lEnts = new List<Entity>();
                lEnts.AddRange(m_dbDataSet.Selection);
                List<Entity> printEnts = new List<Entity>();
                foreach (string strLayer in Properties.Settings.Default.LabelLayers)
                {
                    printEnts.AddRange(m_dbDataSet.EntitiesOnLayer(lEnts, strLayer));
                }
                m_workSheetMaterial = Globals.GetWorkSheetMaterial(Globals.WorkSheet);
                m_lCurrentPage.AddRange(printEnts);
            }
        }

        /// <summary>
        /// Keeps the requested page numbers that are existing sheets, in ascending order. Example:
        /// pages 2 to 5 with sheets 1, 3 and 4 queue 3, then 4. Later calls take sheets from the
        /// front as PrintAllPages does.
        /// </summary>
        private void PrintSomePages(PrintPageEventArgs e, Graphics g)
        {
            if (m_lWorkSheets == null)
            {
                // Record the pages of the chosen range that need to be printed
                m_lWorkSheets = new List<int>();
                for (int i = PrinterSettings.FromPage; i <= PrinterSettings.ToPage; i++)
                {
                    if (Globals.GetWorkSheets().Contains(i))
                    {
                        m_lWorkSheets.Add(i);
                    }
                }
            }
            if (m_lWorkSheets.Count > 0)
            {
                if (Globals.GetWorkSheets().Contains(m_lWorkSheets[0]))
                {
                    List<Entity> lEnts = new List<Entity>();
                    lEnts.AddRange(m_dbDataSet.EntitiesOnSheetNumber(m_lWorkSheets[0]));
                    List<Entity> printEnts = new List<Entity>();
                    foreach (string strLayer in Properties.Settings.Default.LabelLayers)
                    {
                        printEnts.AddRange(m_dbDataSet.EntitiesOnLayer(lEnts, strLayer));
                    }
                    m_lCurrentPage.AddRange(printEnts);
                }
                m_workSheetMaterial = Globals.GetWorkSheetMaterial(m_lWorkSheets[0]);
                m_lWorkSheets.RemoveAt(0);
                m_iNestedBitmap = null;
            }
        }

        #endregion

        #region ManopulatePrintDocument

        /// <summary>
        /// Configures the document from the saved part printing settings and creates the entity
        /// queue. Margins are zeroed. Paper size, printer name and paper source come from the
        /// settings when present, and otherwise from a new PrinterSettings describing the default
        /// printer.
        /// </summary>
        private void SetParameters(PrintPreviewDialog pv)
        {
            m_dPrintPreview = pv;
            m_tsSettings = Properties.Settings.Default.PartsPrintingSettings;
            m_lCurrentPage = new List<Entity>();

            PrinterSettings psSettings = new PrinterSettings();

            this.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);

            // If reading the default paper size throws, the stored size is cleared and the
            // document keeps its current one.
            if (m_tsSettings.PrintSize != null)
            {
                this.DefaultPageSettings.PaperSize = m_tsSettings.PrintSize;
            }
            else
            {
                try
                {
                    this.DefaultPageSettings.PaperSize = psSettings.DefaultPageSettings.PaperSize;
                }
                catch (Exception)
                {
                    m_tsSettings.PrintSize = null;
                }
            }
            this.DefaultPageSettings.Landscape = m_tsSettings.PrintLandscape;

            // An empty or missing printer name falls back to the default printer, or to an empty
            // name if that lookup throws.
            if (m_tsSettings.PrinterName != null && m_tsSettings.PrinterName.Length > 0)
            {
                this.PrinterSettings.PrinterName = m_tsSettings.PrinterName;
            }
            else
            {
                try
                {
                    this.PrinterSettings.PrinterName = psSettings.PrinterName;
                }
                catch (Exception)
                {
                    this.PrinterSettings.PrinterName = string.Empty;
                }
                finally
                {
                    psSettings = null;
                }
            }
            // If the fallback paper source cannot be read, the stored source is cleared and the
            // document keeps its current one.
            if (m_tsSettings.PrintSource != null)
            {
                this.DefaultPageSettings.PaperSource = m_tsSettings.PrintSource;
            }
            else
            {
                try
                {
                    this.DefaultPageSettings.PaperSource = psSettings.DefaultPageSettings.PaperSource;
                }
                catch (Exception)
                {
                    m_tsSettings.PrintSource = null;
                }
            }
        }

        #endregion

        #region DrawEntity

        /// <summary>
        /// Collects the entity's visible outlines into one GraphicsPath through DrawEntity2, then
        /// fills or strokes it. Alternate fill mode keeps holes nested inside a closed shape empty
        /// when the path is filled.
        /// </summary>
        private void DrawEntity(Graphics graphics, Entity entity, double scale, Vector2D oldCorner, Vector2D newCorner, Pen pPen, bool highlight)
        {
            // Draw geometry
            GraphicsPath gPath = new GraphicsPath();
            DrawEntity2(entity, scale, oldCorner, newCorner, pPen, highlight, ref gPath);
            gPath.FillMode = FillMode.Alternate;
            // Only closed geometry is filled for highlighting; an open contour has no inside, so
            // it is stroked.
            if (highlight && !(entity is OpenContour))
            {
                graphics.FillPath(pPen.Brush, gPath);
            }
            else
            {
                graphics.DrawPath(pPen, gPath);
            }
        }

        /// <summary>
        /// Recursively adds an entity's segments to the shared path, one figure per contour. Open
        /// contours become open polylines, closed shapes become a closed figure followed by their
        /// holes and attached open contours, and complex shapes add their components. Each piece is
        /// added only when its own layer is visible, so a closed shape on a hidden layer can still
        /// contribute visible holes. Other entity types add nothing.
        /// </summary>
        private void DrawEntity2(Entity entity, double scale, Vector2D oldCorner, Vector2D newCorner, Pen pPen, bool highlight, ref GraphicsPath gPath)
        {
            OpenContour oContour = entity as OpenContour;
            ClosedShape cShape;
            if (oContour != null)
            {
                if (this.m_dbDataSet.LayerSet[entity.Layer].Visible)
                {
                    DrawDegenerateSegmentsPath(ref gPath, entity.Segments, scale, oldCorner, newCorner);
                }
            }
            else if ((cShape = entity as ClosedShape) != null)
            {
                if (this.m_dbDataSet.LayerSet[cShape.Layer].Visible)
                {
                    DrawDegenerateSegmentsPath(ref gPath, entity.Segments, scale, oldCorner, newCorner);
                    // Closing the outer figure turns the shape into a region that can be filled.
                    gPath.CloseFigure();
                }
                foreach (ClosedShape hole in cShape.Holes)
                {
                    Entity holeEntity = hole;
                    if (this.m_dbDataSet.LayerSet[holeEntity.Layer].Visible)
                    {
                        DrawEntity2(holeEntity, scale, oldCorner, newCorner, pPen, highlight, ref gPath);
                    }
                }
                foreach (Entity item in cShape.OpenContours)
                {
                    Entity openContourEntity = item;
                    if (this.m_dbDataSet.LayerSet[item.Layer].Visible)
                    {
                        DrawEntity2(openContourEntity, scale, oldCorner, newCorner, pPen, highlight, ref gPath);
                    }
                }
            }
            else
            {
                IComplexShape complexEntity = entity as IComplexShape;
                if (complexEntity != null)
                {
                    foreach (Entity item2 in complexEntity.ComponentShapes)
                    {
                        Entity curEntity = item2;
                        if (this.m_dbDataSet.LayerSet[curEntity.Layer].Visible)
                        {
                            DrawEntity2(curEntity, scale, oldCorner, newCorner, pPen, highlight, ref gPath);
                        }
                    }
                }
            }
        }

        #endregion

        #region DrawToolPath

        /// <summary>
        /// Builds a path from a tool path's segments and, for a closed tool path, from its lead-in
        /// and lead-out segments, each closed as its own figure.
        /// </summary>
        private void DrawToolPath(Graphics graphics, ToolPath toolPath, double scale, Vector2D oldCorner, Vector2D newCorner, Pen pPen)
        {
            ClosedToolPath closedToolPath = toolPath as ClosedToolPath;
            GraphicsPath gPath = new GraphicsPath();
            DrawDegenerateSegmentsPath(ref gPath, (IList<DSegment2D>)toolPath, scale, oldCorner, newCorner);
            if (closedToolPath != null)
            {
                IList<DSegment2D> leadInSegments = closedToolPath.LeadinSegments;
                if (leadInSegments != null)
                {
                    DrawDegenerateSegmentsPath(ref gPath, leadInSegments, scale, oldCorner, newCorner);
                    gPath.CloseFigure();
                }
                IList<DSegment2D> leadOutSegments = closedToolPath.LeadoutSegments;
                if (leadOutSegments != null)
                {
                    DrawDegenerateSegmentsPath(ref gPath, (IList<DSegment2D>)leadOutSegments, scale, oldCorner, newCorner);
                    gPath.CloseFigure();
                }
            }

        }

        #endregion

        #region DrawDegenerateSegmentsPath

        /// <summary>
        /// Flattens the segments into lines and appends them as one new figure. Each point maps as
        /// x' = (x - oldCorner.X) * scale + newCorner.X and y' = m_nHeight - (y - oldCorner.Y) *
        /// scale + newCorner.Y, which flips Y. Example with scale 1, zero corners and m_nHeight
        /// 600: (10, 50) becomes (10, 550).
        /// </summary>
        private void DrawDegenerateSegmentsPath(ref GraphicsPath graphicsPath, IList<DSegment2D> segments, double scale, Vector2D oldCorner, Vector2D newCorner)
        {
            var pointList = new List<PointF>();
            // Half of m_scaleFactor and an angle of 9 degrees in radians are passed to
            // Methods.ToLines, so callers set m_scaleFactor before drawing.
            foreach (DLine2D curSeg in Methods.ToLines(segments, m_scaleFactor / 2, 9 * Math.PI / 180))
            {
                float endX = (float)((curSeg.P2.X - oldCorner.X) * scale + newCorner.X);
                float endY = (float)((m_nHeight - (curSeg.P2.Y - oldCorner.Y) * scale) + newCorner.Y);
                // Only the first line adds its start point; every later line adds just its end
                // point, which joins the lines into one polyline.
                if (pointList.Count == 0)
                {
                    float beginX = (float)((curSeg.P1.X - oldCorner.X) * scale + newCorner.X);
                    float beginY = (float)((m_nHeight - (curSeg.P1.Y - oldCorner.Y) * scale) + newCorner.Y);
                    pointList.Add(new PointF(beginX, beginY));
                }
                pointList.Add(new PointF(endX, endY));
            }
            // StartFigure keeps this polyline separate from earlier figures in the same path.
            graphicsPath.StartFigure();
            graphicsPath.AddLines(pointList.ToArray());
        }

        #endregion
        #endregion
        #region Other Methods

        /// <summary>
        /// Measures the display bounds of a string.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        public static RectangleF MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
        {
            // Measures one character range spanning the whole text inside a 1000 by 1000 layout
            // box, so longer text wraps at that width. The bounds are returned one unit wider and
            // one unit higher; for example, bounds 57.3 wide and 14 high come back as 58.3 by 15.
            StringFormat format = new StringFormat();
            RectangleF rect = new RectangleF(0, 0, 1000, 1000);
            CharacterRange[] ranges = { new CharacterRange(0, text.Length) };

            Region[] regions = new Region[1];

            format.SetMeasurableCharacterRanges(ranges);

            regions = graphics.MeasureCharacterRanges(text, font, rect, format);
            rect = regions[0].GetBounds(graphics);

            return new RectangleF(rect.X, rect.Y, rect.Width + 1, rect.Height + 1);
        }
        #endregion
    }
}
