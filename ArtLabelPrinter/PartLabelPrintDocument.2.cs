/*
 * Prints one label per part. On each page it takes the first entity from a queue of parts on label
 * layers and draws that part's label from a layout that is read from XML into a DataSet. On the
 * first OnPrintPage it loads the layout. It then fills the queue through one of four Collect
 * methods, chosen by PrinterSettings.PrintRange: AllPages and SomePages feed it one worksheet at a
 * time from pendingSheets, while CurrentPage and Selection fill it once. DrawLabel walks the
 * layout's ControlData rows and renders several kinds of item: data fields resolved by
 * ConvertDataField, literal text, the part outline, a sheet overview with the part highlighted, a
 * rotated compass, barcodes and images. Geometry goes through DrawEntity, AddEntityToPath and
 * AddSegmentsToPath, which share the tolerance and drawingHeight fields, so each caller sets those
 * first. OnEndPrint clears the sheet queue and the cached sheet image so the next job collects
 * again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Linq;

using CaldaRen;
using CaldaRen.Barcode;
using ArtDataSet;

using CydeDor;
using SettingsData;
using ArtMessageBox;
using System.Data;

namespace ArtLabelPrinter
{
    /// <summary>
    /// The constructor applies paper, orientation, printer and source through InitializeSettings.
    /// Part data comes from the DataSet property, and the per-job state lives in the fields below,
    /// which OnPrintPage fills and consumes at one label per page.
    /// </summary>
    public class PartLabelPrintDocument : PrintDocument
    {
        /// <summary>
        /// Saved part-label printing settings. They supply the layout file path, paper size,
        /// orientation, printer name and paper source.
        /// </summary>
        PrintingSettings printSettings;
        /// <summary>
        /// Counts OnPrintPage calls on this instance. The "no matching parts" message is shown only
        /// while it is at most 1, so an empty queue on a later page ends the job without a message.
        /// </summary>
        int pageCount = 0;
        /// <summary>
        /// Copied from e.MarginBounds on every page. InitializeSettings sets all margins to zero,
        /// so these span the whole page; marginHeight also becomes drawingHeight for the cut shape.
        /// </summary>
        int marginLeft;
        int marginTop;
        int marginHeight;
        int marginWidth;
        /// <summary>
        /// Flattening tolerance, passed halved to Methods.ToLines in AddSegmentsToPath. It is set
        /// from the margin size on each page, reset for each cut shape and set to 1 for the sheet
        /// image, so it must be assigned before each DrawEntity call.
        /// </summary>
        double tolerance;
        /// <summary>
        /// Queue of parts still to label. Index 0 is the part for the current page: DrawLabel and
        /// ConvertDataField read it, and OnPrintPage removes it after drawing.
        /// </summary>
        List<Entity> labelEntities;
        List<Group> groups;
        /// <summary>
        /// Material of the sheet collected most recently. It feeds the FIELD.FILE tokens and sets
        /// the pixel size of the sheet overview image.
        /// </summary>
        Material sheetMaterial;
        /// <summary>
        /// Worksheet numbers not yet collected. Null means collection has not started for this job.
        /// An empty list means every sheet has been taken, which stops the refill loop in
        /// OnPrintPage.
        /// </summary>
        List<int> pendingSheets;
        /// <summary>
        /// Height that AddSegmentsToPath uses to flip model Y (up) into drawing Y (down). Every
        /// DrawLabel branch sets it before calling DrawEntity.
        /// </summary>
        int drawingHeight;
        /// <summary>
        /// Cached overview of the current sheet at one pixel per unit, drawn without the highlight.
        /// It is cleared when a new sheet is collected and at the end of a job.
        /// </summary>
        Image sheetImage;
        /// <summary>
        /// Page rectangle into which the cached overview is fitted inside the nest box. It is
        /// computed together with sheetImage and reused with it.
        /// </summary>
        Rectangle sheetImageBounds;
        /// <summary>
        /// Optional preview window whose title gets the layout path appended.
        /// </summary>
        PrintPreviewDialog previewDialog;

        /// <summary>
        /// Creates the document without a preview dialog, so no title is updated.
        /// </summary>
        public PartLabelPrintDocument() : this(null)
        {
        }

        /// <summary>
        /// All setup runs through InitializeSettings, which reads the saved printing settings and
        /// applies paper, orientation, printer and source.
        /// </summary>
        public PartLabelPrintDocument(PrintPreviewDialog previewDialog)
        {
            InitializeSettings(previewDialog);
        }

        /// <summary>
        /// Source of entities, groups, layers and the selection. It has no default and OnPrintPage
        /// dereferences it, so it must be assigned before printing or previewing starts.
        /// </summary>
        public ArtTSDataBase DataSet
        {
            get
            {
                return dataBase;
            }
            set
            {
                dataBase = value;
            }
        }

        private ArtTSDataBase dataBase;

        protected override void OnBeginPrint(PrintEventArgs e)
        {

            try
            {
                base.OnBeginPrint(e);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Clearing pendingSheets makes the next job's first page rebuild the sheet queue from the
        /// print range. Clearing sheetImage forces the overview to be rendered again.
        /// </summary>
        protected override void OnEndPrint(PrintEventArgs e)
        {
            pendingSheets = null;
            sheetImage = null;
            base.OnEndPrint(e);
        }
        /// <summary>
        /// Label layout read from XML. It is loaded on the first page and kept for the life of this
        /// instance, so a changed layout file takes effect only in a new document.
        /// </summary>
        System.Data.DataSet layoutData = null;
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            if (layoutData == null)
            {
                layoutData = new System.Data.DataSet();
                // The layout path is resolved in three ways. A path with a directory part, such as
                // "C:\Labels\Part.xml", is read as given. A bare file name such as "Part.xml" has
                // an empty directory name and is resolved through Globals.GetFullPath. No path at
                // all falls back to PartLabel.xml in the designer templates directory.
                if ((printSettings.LayoutFilePath != null) && (printSettings.LayoutFilePath.Length > 0))
                {
                    string directoryName = Path.GetDirectoryName(printSettings.LayoutFilePath);
                    if (directoryName.Length > 0)
                    {
                        layoutData.ReadXml(printSettings.LayoutFilePath);
                    }
                    else
                    {
                        layoutData.ReadXml(Globals.GetFullPath(printSettings.LayoutFilePath));
                    }
                }
                else
                {
                    layoutData.ReadXml(Path.Combine(Globals.DesignerTemplatesDir, @"PartLabel.xml"));
                }

                if (previewDialog != null)
                {
                    // Because the layout loads only once per instance, this suffix is added to the
                    // title only once.
                    previewDialog.Text = previewDialog.Text + "  Label Layout:[" + printSettings.LayoutFilePath + "]";
                }
            }
            pageCount++;
            if (groups == null)
            {
                groups = new List<ArtDataSet.Group>(dataBase.Groups);
            }
            Graphics graphics = e.Graphics;
            marginTop = (int)e.MarginBounds.Top;
            marginLeft = (int)e.MarginBounds.Left;
            marginHeight = e.MarginBounds.Height;
            marginWidth = e.MarginBounds.Width;
            // Starting tolerance for this page: the smaller of the worksheet-to-margin ratios for
            // height and width. Each DrawLabel branch replaces it before drawing geometry.
            tolerance = Math.Min((Globals.WorkSheetHeight) / marginHeight, (Globals.WorkSheetWidth) / marginWidth);
            // Refill loop. AllPages and SomePages take one sheet per call, so sheets with no
            // entity on a label layer are passed over until a label turns up or pendingSheets is
            // empty. CurrentPage and Selection fill the queue on their first call and leave
            // pendingSheets empty, so for them the loop runs only once per job.
            while ((labelEntities.Count <= 0) && ((pendingSheets == null) || (pendingSheets.Count > 0)))
            {
                switch (PrinterSettings.PrintRange)
                {
                    case (PrintRange.AllPages):
                    {
                        CollectAllPages(e, graphics);
                        break;
                    }

                    case (PrintRange.CurrentPage):
                    {
                        CollectCurrentPage(e, graphics);
                        break;
                    }

                    case (PrintRange.Selection):
                    {
                        CollectSelection(e, graphics);
                        break;
                    }

                    case (PrintRange.SomePages):
                    {
                        CollectSomePages(e, graphics);
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
                // Sorting after each refill puts the newly added sheet's labels, together with any
                // left over, in CompareEntities order.
                labelEntities = SortEntities(labelEntities);
            }
            // This check runs after collection, so with no label layers the loop has already run
            // and found nothing. The job is then cancelled with a message.
            if (Properties.Settings.Default.LabelLayers.Count == 0)
            {
                ArtMessageBox.MessageBoxEx.Show("Could not find any Labels to print." + Environment.NewLine + "Please make sure that at lease one label layer is defined in your label printing settings.");
                e.HasMorePages = false;
                e.Cancel = true;
                return;
            }
            // An empty queue on the first page means no part lies on a label layer. On later pages
            // an empty queue ends printing without a message.
            if ((labelEntities.Count == 0) && (pageCount <= 1))
            {
                ArtMessageBox.MessageBoxEx.Show("Could not find any matching parts to print the labels for." + Environment.NewLine + "Please make sure that all your labels are on a defined label layer .");
                e.HasMorePages = false;
                e.Cancel = true;
                return;
            }
            // One label per page: the part at index 0 is drawn and then dropped.
            if (labelEntities.Count > 0)
            {
                DrawLabel(graphics);
                labelEntities.RemoveAt(0);
                // More pages follow while labels remain queued or sheets are still waiting to be
                // collected.
                if ((labelEntities.Count > 0) || (pendingSheets.Count > 0))
                {
                    e.HasMorePages = true;
                }
                else
                {
                    e.HasMorePages = false;
                }
            }
            else if (pendingSheets.Count > 0)
            {
                e.HasMorePages = true;
            }
        }

        /// <summary>
        /// Sorts in place and returns the same list instance, so assigning the result back to
        /// labelEntities keeps the same list.
        /// </summary>
        private List<ArtDataSet.Entity> SortEntities(List<ArtDataSet.Entity> list)
        {
            list.Sort(new System.Comparison<ArtDataSet.Entity>(CompareEntities));
            return list;
        }


        /// <summary>
        /// Turns a layout token into text for the current part, labelEntities[0]. Matching ignores
        /// case because the token is upper-cased first. The size tokens use the containing group's
        /// bounds when TargetGroup is not null, so every member of a group shows the group's
        /// overall size.
        /// </summary>
        public string ConvertDataField(string dataString, ArtDataSet.Group TargetGroup)
        {
            string fieldName = Convert.ToString(dataString).ToUpper();
            switch (fieldName)
            {
                case "FIELD.CUSTOM":
                    {
                        return labelEntities[0].PropertyGetValIfExist("CustomData") as string;
                    }
                case "FIELD.FILE.NAME":
                    {
                        return Path.GetFileName(sheetMaterial.OutputFileName ?? "");
                    }
                case "FIELD.FILE.PATH":
                    {
                        return sheetMaterial.OutputFileName ?? "";
                    }
                case "FIELD.SIZE.WIDTH":
                    {
                        if (TargetGroup != null)
                        {
                            // Units.GetString formats the number and UnitPostfix appends the unit
                            // name.
                            return (Units.GetString(TargetGroup.Bounds.Width) + Units.UnitPostfix);
                        }
                        return (Units.GetString(labelEntities[0].Bounds.Width) + Units.UnitPostfix);
                    }
                case "FIELD.SIZE.HEIGHT":
                    {
                        if (TargetGroup != null)
                        {
                            return (Units.GetString(TargetGroup.Bounds.Height) + Units.UnitPostfix);
                        }
                        return (Units.GetString(labelEntities[0].Bounds.Height) + Units.UnitPostfix);
                    }
                case "FIELD.SIZE.AREA":
                    {
                        if (TargetGroup != null)
                        {
                            // A "2" is written after the unit postfix to mark a squared unit.
                            return (Units.GetString(TargetGroup.Bounds.Area) + Units.UnitPostfix + "2");
                        }
                        return (Units.GetString(labelEntities[0].Bounds.Area) + Units.UnitPostfix + "2");
                    }
                case "FIELD.LOCATION.SHEET":
                // Both tokens give the sheet number of the current part.
                case "FIELD.LOCATION.WORKSHEET":
                    {
                        return (labelEntities[0].SheetNumber).ToString();
                    }
                case "FIELD.LOCATION.SHEETSIZE":
                    {
                        // Sheet data here comes from the part's own sheet through the worksheet
                        // manager, not from sheetMaterial. It therefore follows the part even in
                        // Selection mode, where sheetMaterial belongs to the current worksheet.
                        Material workSheetMaterial = Globals.WorksheetManager.GetWorkSheetMaterial(labelEntities[0].SheetNumber);
                        return (Units.GetString(workSheetMaterial.Width) + "x" + Units.GetString(workSheetMaterial.Height) + Units.UnitPostfix);
                    }
                case "FIELD.LOCATION.SHEETWIDTH":
                    {
                        return (Units.GetString(Globals.WorksheetManager.GetWorkSheetMaterial(labelEntities[0].SheetNumber).Width) + Units.UnitPostfix);
                    }
                case "FIELD.LOCATION.SHEETHEIGHT":
                    {
                        return (Units.GetString(Globals.WorksheetManager.GetWorkSheetMaterial(labelEntities[0].SheetNumber).Height) + Units.UnitPostfix);
                    }
                case "FIELD.LOCATION.SHEETTHICKNESS":
                    {
                        return (Units.GetString(Globals.WorksheetManager.GetWorkSheetMaterial(labelEntities[0].SheetNumber).Thickness) + Units.UnitPostfix);
                    }
                case "FIELD.LOCATION.MATERIALNAME":
                    {
                        return Globals.WorksheetManager.GetWorkSheetMaterial(labelEntities[0].SheetNumber).Name;
                    }
                case "FIELD.LOCATION.MATERIALID":
                    {
                        return Globals.WorksheetManager.GetWorkSheetMaterial(labelEntities[0].SheetNumber).Id.ToString();
                    }
                case "FIELD.CONTACT.COMPANY":
                    {
                        return Globals.ContactBusinessName;
                    }
                case "FIELD.CONTACT.EMAIL":
                    {
                        return Globals.ContactEmailAddress;
                    }
                case "FIELD.CONTACT.CONTACT":
                    {
                        return Globals.ContactEmployeeName;
                    }
                case "FIELD.CONTACT.FAX":
                    {
                        return Globals.ContactFaxNumber;
                    }
                case "FIELD.CONTACT.PHONE":
                    {
                        return Globals.ContactPhoneNumber;
                    }
                case "FIELD.CONTACT.ADDRESS":
                    {
                        return Globals.ContactPostalAddress;
                    }
                case "FIELD.CONTACT.WEBADDRESS":
                    {
                        return Globals.ContactWebsiteURL;
                    }
                // These use .NET standard formats for the current culture: "d" is the short date,
                // "f" the full date with short time, "F" the full date with long time and "s" the
                // sortable date-time pattern.
                case "FIELD.DATE.SHORT":
                    {
                        return string.Format("{0:d}", DateTime.Now);
                    }
                case "FIELD.DATE.LONG":
                    {
                        return string.Format("{0:f}", DateTime.Now);
                    }
                case "FIELD.DATE.FULLDATETIME":
                    {
                        return string.Format("{0:F}", DateTime.Now);
                    }
                case "FIELD.DATE.FULLDATETIMESORTABLE":
                    {
                        return string.Format("{0:s}", DateTime.Now);
                    }
            }
            // Any other token is used as a property name. The prefix and "]" are removed from the
            // original, not upper-cased, text, so "ADVANCED.FIELD.PROPERTY[PartName]" looks up
            // "PartName". Plain label text such as "Qty" is looked up as a property named "Qty".
            // The result is cast to string, so a property holding another type throws
            // InvalidCastException.
            return (string)labelEntities[0].PropertyGetValIfExist(dataString.Replace("ADVANCED.FIELD.PROPERTY[", string.Empty).Replace("]", string.Empty));
        }

        /// <summary>
        /// Renders the label for labelEntities[0] by walking the layout's ControlData rows in table
        /// order, each row drawing one item at its Left, Top, Width and Height. The containing
        /// group is looked up once and used for the size fields, the barcodes and the cut shape.
        /// Without a ControlData table nothing is drawn.
        /// </summary>
        void DrawLabel(Graphics graphics)
        {
            Font font;
            SolidBrush brush;
            ArtDataSet.Group group = dataBase.GetContainingGroup(labelEntities[0]);

            if (layoutData.Tables["ControlData"] != null)
            {
                DataRow dataRow = null;

                foreach (DataRow row in layoutData.Tables["ControlData"].Rows)
                {
                    dataRow = row;
                    // Label rows hold data tokens, so their text goes through ConvertDataField
                    // before drawing.
                    if (row["ctlType"].ToString() == (@"System.Windows.Forms.Label"))
                    {
                        string s = ConvertDataField(dataRow["text"].ToString(), group);
                        string name = null;

                        name = s;

                        FontStyle style = FontStyle.Regular;
                        if (Convert.ToBoolean(dataRow["fontBold"]))
                        {
                            style |= FontStyle.Bold;
                        }
                        if (Convert.ToBoolean(dataRow["fontItalic"]))
                        {
                            style |= FontStyle.Italic;
                        }
                        if (Convert.ToBoolean(dataRow["fontUnderline"]))
                        {
                            style |= FontStyle.Underline;
                        }
                        font = new Font(dataRow["FontName"].ToString(), Convert.ToSingle(dataRow["FontSize"]), style, GraphicsUnit.Point);
                        // foreColor holds a packed ARGB integer.
                        brush = new SolidBrush(Color.FromArgb(Convert.ToInt32(dataRow["foreColor"])));

                        // x is the anchor point for DrawString at a point. For example, with Left
                        // 20 and Width 100, left text starts at 20, Center anchors at 70 with
                        // centred text, and Right anchors at 120 with StringAlignment.Far, so the
                        // text ends there. Text drawn at a point does not wrap to Width.
                        int x = int.Parse(dataRow["Left"].ToString());
                        StringFormat format = new StringFormat();
                        if (dataRow.Table.Columns.Contains("align"))
                        {
                            if (dataRow["align"].ToString().Contains(@"Center"))
                            {
                                format.Alignment = StringAlignment.Center;
                                x += int.Parse(dataRow["Width"].ToString()) / 2;
                            }
                            else if (dataRow["align"].ToString().Contains(@"Right"))
                            {
                                format.Alignment = StringAlignment.Far;
                                x += int.Parse(dataRow["Width"].ToString());
                            }
                        }

                        graphics.DrawString(name, font, brush, x, int.Parse(dataRow["Top"].ToString()), format);

                    }
                    else if (row["ctlType"].ToString() == (@"System.Windows.Forms.TextBox"))
                    {
                        // Font style and colour are built the same way as for Label rows.
                        FontStyle style2 = FontStyle.Regular;
                        if (Convert.ToBoolean(dataRow["fontBold"]))
                        {
                            style2 |= FontStyle.Bold;
                        }
                        if (Convert.ToBoolean(dataRow["fontItalic"]))
                        {
                            style2 |= FontStyle.Italic;
                        }
                        if (Convert.ToBoolean(dataRow["fontUnderline"]))
                        {
                            style2 |= FontStyle.Underline;
                        }
                        Font font2 = new Font(dataRow["FontName"].ToString(), Convert.ToSingle(dataRow["FontSize"]), style2, GraphicsUnit.Point);
                        Brush brush2 = new SolidBrush(Color.FromArgb(Convert.ToInt32(dataRow["foreColor"])));

                        // Alignment here applies inside the layout rectangle, so unlike Label rows
                        // no anchor shift is needed.
                        StringFormat format2 = new StringFormat();
                        if (dataRow.Table.Columns.Contains("align"))
                        {
                            if (dataRow["align"].ToString().Contains(@"Center"))
                            {
                                format2.Alignment = StringAlignment.Center;
                            }
                            else if (dataRow["align"].ToString().Contains(@"Right"))
                            {
                                format2.Alignment = StringAlignment.Far;
                            }
                        }

                        // TextBox items print their literal text column inside the box without
                        // field conversion.
                        graphics.DrawString(dataRow["Text"].ToString(), font2, brush2, new RectangleF(Convert.ToSingle(dataRow["Left"]), Convert.ToSingle(dataRow["Top"]), Convert.ToSingle(dataRow["Width"]), Convert.ToSingle(dataRow["Height"])), format2);
                    }
                    else if (row["ctlType"].ToString() == (@"System.Windows.Forms.PictureBox"))
                    {
                        // Picture boxes are dispatched on the lower-cased itemTag: cutshape, nest,
                        // compass, a barcode prefix, or anything else as an image.
                        if (dataRow["itemTag"].ToString().ToLower() == (@"cutshape"))
                        {
                            int width = Convert.ToInt32(dataRow["Width"].ToString());
                            int height = Convert.ToInt32(dataRow["Height"].ToString());
                            Entity entity = labelEntities[0];
                            // A part inside a group draws the whole group's outline fitted to the
                            // box; a part outside any group draws alone.
                            if (group != null)
                            {
                                // drawingHeight is set to marginHeight and targetOrigin.Y
                                // subtracts marginHeight, so the two cancel in AddSegmentsToPath
                                // and a point at YMax lands on the top edge of the fitted area.
                                drawingHeight = marginHeight;
                                double fittedWidth = group.Bounds.Width;
                                double fittedHeight = group.Bounds.Height;
                                // Fits while keeping the aspect ratio: it scales to the box width,
                                // then shrinks to the box height if still too tall. For example,
                                // bounds of 200 x 400 in a 100 x 80 box become 100 x 200 after the
                                // width step. Since 200 > 80, both sides then scale by 80/200 to
                                // 40 x 80, and scale = 40/200 = 0.2.
                                fittedHeight *= ((double)width) / fittedWidth;
                                fittedWidth *= ((double)width) / fittedWidth;
                                if (fittedHeight > height)
                                {
                                    fittedWidth *= ((double)height) / fittedHeight;
                                    fittedHeight *= ((double)height) / fittedHeight;
                                }
                                double scale = fittedWidth / group.Bounds.Width;
                                // Model units per box unit. Since this is never more than 1/scale,
                                // the flattening error, halved in AddSegmentsToPath, stays at or
                                // below half a box unit after scaling.
                                tolerance = Math.Min((group.Bounds.Height) / height, (group.Bounds.Width) / width);
                                // Maps the bounds' top-right corner to the top-right of the fitted
                                // area, centred in the box. For example, with Left 10, width 100
                                // and fittedWidth 40, X = 10 + 100 - 30 = 80. Points with smaller
                                // model X or Y then move left and down.
                                var sourceOrigin = new Vector2D(group.Bounds.XMax, group.Bounds.YMax);
                                var targetOrigin = new Vector2D((int)(Convert.ToInt32(dataRow["Left"].ToString()) + width - ((width - fittedWidth) / 2d)), (int)(Convert.ToInt32(dataRow["Top"].ToString()) + ((height - fittedHeight) / 2d)) - marginHeight);
                                Pen pen = new Pen(Color.Black, 1f);

                                // Each member is drawn with the group's scale and origins, so the
                                // members keep their positions relative to one another.
                                foreach (Entity member in group)
                                {
                                    DrawEntity(graphics, member, scale, sourceOrigin, targetOrigin, pen, false);
                                    // Other members of the same group are dropped so a group
                                    // prints one label only. Index 0 is kept because OnPrintPage
                                    // removes the current label itself after DrawLabel returns.
                                    // This only happens when the layout has a CutShape box.
                                    if (labelEntities.IndexOf(member) > 0) { labelEntities.Remove(member); }
                                }
                            }
                            else
                            {
                                // Same fit and mapping as the group case, using the part's own
                                // bounds.
                                drawingHeight = marginHeight;
                                double fittedWidth = entity.Bounds.Width;
                                double fittedHeight = entity.Bounds.Height;
                                fittedHeight *= ((double)width) / fittedWidth;
                                fittedWidth *= ((double)width) / fittedWidth;
                                if (fittedHeight > height)
                                {
                                    fittedWidth *= ((double)height) / fittedHeight;
                                    fittedHeight *= ((double)height) / fittedHeight;
                                }
                                double scale = fittedWidth / entity.Bounds.Width;
                                tolerance = Math.Min((entity.Bounds.Height) / height, (entity.Bounds.Width) / width);
                                var sourceOrigin = new Vector2D(entity.Bounds.XMax, entity.Bounds.YMax);
                                var targetOrigin = new Vector2D((int)(Convert.ToInt32(dataRow["Left"].ToString()) + width - ((width - fittedWidth) / 2d)), (int)(Convert.ToInt32(dataRow["Top"].ToString()) + ((height - fittedHeight) / 2d)) - marginHeight);
                                Pen pen = new Pen(Color.Black, 1f);
                                DrawEntity(graphics, entity, scale, sourceOrigin, targetOrigin, pen, false);
                            }
                        }
                        else if (dataRow["itemTag"].ToString().ToLower() == (@"nest"))
                        {
                            // Highlight pen for the current part. Because DrawEntity is called
                            // with process set to true, its brush also fills the part.
                            Pen outline = new Pen(Properties.Settings.Default.nestHighlightColor, (float)Properties.Settings.Default.nestHighlightWidth)
                            {
                                StartCap = global::System.Drawing.Drawing2D.LineCap.Round
                            };
                            // The sheet overview is rendered once per sheet and reused for each
                            // label on it. CollectAllPages and CollectSomePages clear it when they
                            // move to the next sheet, and OnEndPrint at the end of a job.
                            if (sheetImage == null)
                            {
                                int boxWidth = Convert.ToInt32(dataRow["Width"].ToString());
                                int boxHeight = Convert.ToInt32(dataRow["Height"].ToString());
                                tolerance = Math.Min((sheetMaterial.Height) / boxHeight, (sheetMaterial.Width) / boxWidth);
                                Vector2D zero = Vector2D.Zero;
                                Pen sheetPen = new Pen(Properties.Settings.Default.nestNormalColor, (float)Properties.Settings.Default.nestNormalWidth)
                                {
                                    StartCap = global::System.Drawing.Drawing2D.LineCap.Round,
                                    EndCap = global::System.Drawing.Drawing2D.LineCap.Round,
                                    DashStyle = global::System.Drawing.Drawing2D.DashStyle.Solid,
                                };
                                // The overview is drawn at scale 1, one unit per pixel, so a fixed
                                // tolerance of 1 is used for flattening.
                                tolerance = 1;


                                // The bitmap has one pixel per sheet unit, so a 2440 x 1220 sheet
                                // gives a 2440 x 1220 pixel image. Width and Height are truncated
                                // to int.
                                Bitmap image = new Bitmap((int)sheetMaterial.Width, (int)sheetMaterial.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                                Graphics g = Graphics.FromImage(image);

                                // Setting drawingHeight to the image height flips Y, so sheet Y of
                                // 0 falls on the bottom row of the image.
                                drawingHeight = image.Height;


                                // Every entity on the current part's sheet is drawn with the
                                // normal pen, the part included; the highlight is added separately
                                // for each label.
                                foreach (ArtDataSet.Entity sheetEntity in dataBase.EntitiesOnSheetNumber(labelEntities[0].SheetNumber))
                                {
                                    DrawEntity(g, sheetEntity, 1d, zero, zero, sheetPen, false);
                                }
                                // Worked example: a 2440 x 1220 image fitted into a 200 x 150 box
                                // becomes 200 x 100. Since 100 ≤ 150, sheetImageBounds is Left +
                                // 0, Top + 25, 200 x 100.
                                float fittedWidth = image.Width;
                                float fittedHeight = image.Height;
                                fittedHeight *= ((float)boxWidth) / fittedWidth;
                                fittedWidth *= ((float)boxWidth) / fittedWidth;
                                if (fittedHeight > boxHeight)
                                {
                                    fittedWidth *= ((float)boxHeight) / fittedHeight;
                                    fittedHeight *= ((float)boxHeight) / fittedHeight;
                                }
                                sheetImageBounds = new Rectangle(Convert.ToInt32(dataRow["Left"]) + ((int)((boxWidth - fittedWidth) / 2f)), Convert.ToInt32(dataRow["Top"]) + ((int)((boxHeight - fittedHeight) / 2f)), (int)fittedWidth, (int)fittedHeight);
                                // The sheet border is drawn with the highlight pen around the full
                                // image.
                                g.DrawRectangle(outline, new Rectangle(0, 0, (int)sheetMaterial.Width, (int)sheetMaterial.Height));
                                // The clone is kept in the cache, while the drawing bitmap and its
                                // Graphics are disposed.
                                sheetImage = (Bitmap)image.Clone();
                                image.Dispose();
                                g.Dispose();
                            }
                            // Drawing on a copy keeps this label's highlight out of the cached
                            // image used for the next label on the same sheet.
                            using (Image labelImage = (Image)sheetImage.Clone())
                            using (Graphics labelGraphics = Graphics.FromImage(labelImage))
                            {
                                drawingHeight = labelImage.Height;
                                outline.Color = Properties.Settings.Default.nestHighlightColor;
                                outline.Width = (float)Properties.Settings.Default.nestHighlightWidth;
                                // With process set to true, closed shapes are filled in the
                                // highlight colour and open contours are stroked.
                                DrawEntity(labelGraphics, labelEntities[0], 1.0, Vector2D.Zero, Vector2D.Zero, outline, true);
                                graphics.DrawImage(labelImage, sheetImageBounds);
                            }
                        }
                        else if (dataRow["itemTag"].ToString().ToLower() == (@"compass"))
                        {
                            // Fixed 780-pixel square canvas. The rotation is made about its centre
                            // by translating there and back, so the rotated background stays
                            // centred.
                            Bitmap compassImage = new Bitmap(780, 780, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                            Graphics compassGraphics = Graphics.FromImage(compassImage);
                            // DTheta is negated and multiplied by 57.29577951308232, the number of
                            // degrees per radian, because RotateTransform takes degrees.
                            double angle = (0.0 - labelEntities[0].DTheta) * 57.29577951308232;
                            compassGraphics.TranslateTransform((float)compassImage.Width / 2, (float)compassImage.Height / 2);
                            compassGraphics.RotateTransform((float)angle);
                            compassGraphics.TranslateTransform(-(float)compassImage.Width / 2, -(float)compassImage.Height / 2);
                            compassGraphics.TextRenderingHint = global::System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                            // The background is centred on the canvas. For example, a
                            // 600-pixel-wide background is drawn at x = (780 - 600) / 2 = 90.
                            if (Properties.Settings.Default.useSimpleCompass)
                            {
                                compassGraphics.DrawImage(ImageResources.CompassBackground_Simple(), (compassImage.Width - ImageResources.CompassBackground_Simple().Width) / 2, (compassImage.Height - ImageResources.CompassBackground_Simple().Height) / 2, ImageResources.CompassBackground_Simple().Width, ImageResources.CompassBackground_Simple().Height);
                            }
                            else
                            {
                                compassGraphics.DrawImage(ImageResources.CompassBackground(), (compassImage.Width - ImageResources.CompassBackground().Width) / 2, (compassImage.Height - ImageResources.CompassBackground().Height) / 2, ImageResources.CompassBackground().Width, ImageResources.CompassBackground().Height);
                            }
                            Font symbolFont = new Font(@"Microsoft Sans Serif", 100f, FontStyle.Regular, GraphicsUnit.Pixel);
                            // Symbols are drawn after the rotation is set, so they turn with the
                            // compass. Each property that exists is drawn at a fixed point.
                            // Symbols 9 to 16 use the same points as 1 to 8, so a later one draws
                            // over an earlier one at the same point.
                            if (Properties.Settings.Default.drawEdgingSymbols)
                            {
                                string symbol = null;
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol1", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(340, 5));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol2", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(655, 333));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol3", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(340, 658));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol4", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(035, 333));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol5", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(129, 130));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol6", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(533, 130));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol7", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(129, 536));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol8", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(533, 536));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol9", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(340, 5));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol10", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(655, 333));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol11", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(340, 658));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol12", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(035, 333));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol13", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(129, 130));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol14", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(533, 130));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol15", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(129, 536));
                                }
                                if ((symbol = (string)labelEntities[0].PropertyGetValIfExist(@"IsEdgingSymbol16", true)) != null)
                                {
                                    compassGraphics.DrawString(symbol, symbolFont, Brushes.Black, (PointF)new Point(533, 536));
                                }
                            }

                            // The compass image is square, so it ends up min(boxWidth, boxHeight)
                            // on each side. For example, in a 120 x 90 box the 120 x 120 first
                            // step is too tall, so the image becomes 90 x 90 with an offset of
                            // (15, 0).
                            int boxWidth = Convert.ToInt32(dataRow["Width"].ToString());
                            int boxHeight = Convert.ToInt32(dataRow["Height"].ToString());
                            float fittedWidth = compassImage.Width;
                            float fittedHeight = compassImage.Height;
                            fittedHeight *= ((float)boxWidth) / fittedWidth;
                            fittedWidth *= ((float)boxWidth) / fittedWidth;
                            if (fittedHeight > boxHeight)
                            {
                                fittedWidth *= ((float)boxHeight) / fittedHeight;
                                fittedHeight *= ((float)boxHeight) / fittedHeight;
                            }
                            Vector2D offset = new Vector2D((double)((int)((boxWidth - fittedWidth) / 2f)), (double)((int)((boxHeight - fittedHeight) / 2f)));
                            graphics.DrawImage(compassImage, (float)(Convert.ToInt32(dataRow["Left"].ToString()) + ((int)offset.X)), (float)(Convert.ToInt32(dataRow["Top"].ToString()) + ((int)offset.Y)), fittedWidth, fittedHeight);
                            compassImage.Dispose();
                            compassGraphics.Dispose();
                        }
                        else if (dataRow["itemTag"].ToString().ToLower().StartsWith("Barcode".ToLower()))
                        {
                            string txt = dataRow["itemTag"].ToString();
                            // The expected form is Barcode-Symbology-Field. The limit of 3
                            // keeps any '-' inside the field text in the last part.
                            string[] parts = txt.Split(new char[] { '-' }, 3);
                            if (parts.Length >= 3)
                            {
                                // The field part is resolved like label text, so it may be a FIELD
                                // token or a property name.
                                string st = ConvertDataField(parts[2], group);
                                // Enum.Parse ignores case here. An unknown symbology name throws
                                // at this point, outside the try below.
                                BarcodeSymbology symbology = (BarcodeSymbology)Enum.Parse(typeof(BarcodeSymbology), parts[1], true);
                                try
                                {
                                    // Draw receives 80% and all of the box height, then 80% and
                                    // all of its width. The image is then stretched to the full
                                    // box, and any exception leaves the box empty.
                                    Image barcodeimage = BarcodeDrawFactory.GetSymbology(symbology).Draw(
                                        st,
                                        (int)(Convert.ToInt32(dataRow["Height"]) * 0.8),
                                        Convert.ToInt32(dataRow["Height"]),
                                        (int)(Convert.ToInt32(dataRow["Width"]) * 0.8),
                                        Convert.ToInt32(dataRow["Width"]));

                                    graphics.DrawImage(barcodeimage, Convert.ToInt32(dataRow["Left"]), Convert.ToInt32(dataRow["Top"]),
                                        Convert.ToInt32(dataRow["Width"]), Convert.ToInt32(dataRow["Height"]));
                                }
                                catch
                                {

                                }
                            }

                        } 
                        else
                        {
                            try
                            {
                                // The picData column is read as base64 first. If that fails,
                                // itemTag is tried as a file path. If both fail, nothing is drawn
                                // for the item.
                                using (System.IO.MemoryStream imageStream = new System.IO.MemoryStream(Convert.FromBase64String(dataRow["picData"].ToString())))
                                using (System.IO.BufferedStream bs = new BufferedStream(imageStream))
                                {
                                    graphics.DrawImage(Image.FromStream(bs), Convert.ToInt32(dataRow["Left"]), Convert.ToInt32(dataRow["Top"]),
                                        Convert.ToInt32(dataRow["Width"]), Convert.ToInt32(dataRow["Height"]));
                                }
                            }
                            catch
                            {
                                try {
                                    graphics.DrawImage(Image.FromFile(dataRow["itemTag"].ToString()), Convert.ToInt32(dataRow["Left"]), Convert.ToInt32(dataRow["Top"]),
                                        Convert.ToInt32(dataRow["Width"]), Convert.ToInt32(dataRow["Height"]));
                                } catch
                                {

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each call moves one sheet from pendingSheets into labelEntities. On the first call the
        /// queue is built from FromPage to ToPage, keeping only existing worksheet numbers. For
        /// example, FromPage 2, ToPage 5 and worksheets 1, 2 and 4 give a queue of 2, 4.
        /// </summary>
        void CollectSomePages(PrintPageEventArgs e, Graphics graph)
        {
            if (pendingSheets == null)
            {
                pendingSheets = new List<int>();
                int sheetNumber = PrinterSettings.FromPage;
                while (sheetNumber <= PrinterSettings.ToPage)
                {
                    if (Globals.GetWorkSheets().Contains(sheetNumber))
                    {
                        pendingSheets.Add(sheetNumber);
                    }
                    sheetNumber++;
                }
            }
            if (pendingSheets.Count > 0)
            {
                // The sheet's existence is checked again. A sheet that is gone adds no labels but
                // is still taken off the queue.
                if (Globals.GetWorkSheets().Contains(pendingSheets[0]))
                {
                    List<Entity> sheetEntities = new List<ArtDataSet.Entity>();
                    sheetEntities.AddRange(dataBase.EntitiesOnSheetNumber(pendingSheets[0]));

                    List<Entity> entList = new List<ArtDataSet.Entity>();
                    // Entities are filtered per label layer and appended in the order of
                    // LabelLayers.
                    foreach (string lName in Properties.Settings.Default.LabelLayers)
                    {
                        entList.AddRange(dataBase.EntitiesOnLayer(sheetEntities, lName));
                    }

                    labelEntities.AddRange(entList);
                }
                // sheetMaterial follows the sheet just taken, and sheetImage is cleared so the
                // overview is drawn again for that sheet.
                sheetMaterial = Globals.GetWorkSheetMaterial(pendingSheets[0]);
                pendingSheets.RemoveAt(0);
                sheetImage = null;
            }
        }
        /// <summary>
        /// Fills the queue once, from the current worksheet. The empty pendingSheets left behind
        /// marks collection as done, so later calls do nothing.
        /// </summary>
        void CollectCurrentPage(PrintPageEventArgs e, Graphics graph)
        {
            if (pendingSheets == null)
            {
                pendingSheets = new List<int>();
                List<Entity> sheetEntities = new List<Entity>();
                sheetEntities.AddRange(dataBase.EntitiesOnSheetNumber(Globals.WorkSheet));

                List<Entity> entList = new List<ArtDataSet.Entity>();
                foreach (string lName in Properties.Settings.Default.LabelLayers)
                {
                    entList.AddRange(dataBase.EntitiesOnLayer(sheetEntities, lName));
                }

                labelEntities.AddRange(entList);
                sheetMaterial = Globals.GetWorkSheetMaterial(Globals.WorkSheet);
            }
        }
        /// <summary>
        /// Works like CollectSomePages, but the first call queues every worksheet.
        /// </summary>
        void CollectAllPages(PrintPageEventArgs e, Graphics graph)
        {
            if (pendingSheets == null)
            {
                pendingSheets = new List<int>();
                pendingSheets.AddRange(Globals.GetWorkSheets());
            }
            if (pendingSheets.Count > 0)
            {
                if (Globals.GetWorkSheets().Contains(pendingSheets[0]))
                {
                    List<Entity> sheetEntities = new List<Entity>();
                    sheetEntities.AddRange(dataBase.EntitiesOnSheetNumber(pendingSheets[0]));

                    List<Entity> entList = new List<ArtDataSet.Entity>();
                    foreach (string lName in Properties.Settings.Default.LabelLayers)
                    {
                        entList.AddRange(dataBase.EntitiesOnLayer(sheetEntities, lName));
                    }

                    labelEntities.AddRange(entList);
                }
                sheetMaterial = Globals.GetWorkSheetMaterial(pendingSheets[0]);
                pendingSheets.RemoveAt(0);
                sheetImage = null;
            }
        }
        /// <summary>
        /// Takes the data set's current selection, filtered to label layers, on the first call
        /// only. sheetMaterial is the current worksheet's, whichever sheets the selected parts lie
        /// on.
        /// </summary>
        void CollectSelection(PrintPageEventArgs e, Graphics graph)
        {
            if (pendingSheets == null)
            {
                pendingSheets = new List<int>();

                List<Entity> selectedEntities = new List<Entity>();
                selectedEntities.AddRange(dataBase.Selection.Cast<Entity>());

                List<Entity> entList = new List<ArtDataSet.Entity>();
                foreach (string lName in Properties.Settings.Default.LabelLayers)
                {
                    entList.AddRange(dataBase.EntitiesOnLayer(selectedEntities, lName));
                }

                sheetMaterial = Globals.GetWorkSheetMaterial(Globals.WorkSheet);
                labelEntities.AddRange(entList);
            }
        }

        /// <summary>
        /// Builds one path for the entity with its holes and open contours, then either fills or
        /// strokes it. With process set to true, closed shapes are filled with the pen's brush, and
        /// Alternate fill mode leaves the holes in the same path unfilled; otherwise the outline is
        /// stroked.
        /// </summary>
        void DrawEntity(Graphics graphics, Entity entity, double scale, Vector2D Translation, Vector2D Translation1, Pen outline, bool process)
        {
            GraphicsPath path = new GraphicsPath();
            AddEntityToPath(entity, scale, Translation, Translation1, outline, process, ref path);
            path.FillMode = global::System.Drawing.Drawing2D.FillMode.Alternate;
            if (process && !(entity is ArtDataSet.OpenContour))
            {
                graphics.FillPath(outline.Brush, path);
            }
            else
            {
                graphics.DrawPath(outline, path);
            }
        }
        void AddEntityToPath(Entity entity, double scale, Vector2D Translation, Vector2D Translation1, Pen pen, bool process, ref GraphicsPath path)
        {
            // Handles open contours, closed shapes and complex shapes, in that order; other entity
            // types add nothing. Parts on hidden layers are skipped.
            OpenContour openContour = entity as OpenContour;
            if (openContour != null)
            {
                if (dataBase.LayerSet[entity.Layer].Visible)
                {
                    AddSegmentsToPath(ref path, entity.Segments, scale, Translation, Translation1);
                }
                return;
            }
            var closedShape = entity as ClosedShape;
            if (closedShape != null)
            {
                // The outer boundary is added only when its own layer is visible. Holes and open
                // contours are checked against their own layers, so they can appear without it.
                // CloseFigure joins the last point back to the first.
                if (dataBase.LayerSet[((ArtDataSet.Entity)closedShape).Layer].Visible)
                {
                    AddSegmentsToPath(ref path, entity.Segments, scale, Translation, Translation1);
                    path.CloseFigure();
                }
                // Holes are added by recursion, so a hole that is itself a closed shape adds its
                // own holes too.
                foreach (var hole in closedShape.Holes)
                {
                    Entity item = hole;
                    if (dataBase.LayerSet[item.Layer].Visible)
                    {
                        AddEntityToPath(item, scale, Translation, Translation1, pen, process, ref path);
                    }
                }
                foreach (Entity ent in closedShape.OpenContours)
                {
                    if (dataBase.LayerSet[ent.Layer].Visible)
                    {
                        AddEntityToPath(ent, scale, Translation, Translation1, pen, process, ref path);
                    }
                }
                return;
            }
            var complexShape = entity as ArtDataSet.IComplexShape;
            if (complexShape != null)
            {
                // A complex shape contributes each component on a visible layer.
                foreach (Entity cent in complexShape.ComponentShapes)
                {
                    if (dataBase.LayerSet[cent.Layer].Visible)
                    {
                        AddEntityToPath(cent, scale, Translation, Translation1, pen, process, ref path);
                    }
                }
            }
        }
        void DrawToolPath(Graphics graphics, ToolPath toolpath, double scale, Vector2D Translation, Vector2D Translation1, Pen outline)
        {
            GraphicsPath path = new GraphicsPath();
            AddSegmentsToPath(ref path, toolpath, scale, Translation, Translation1);
            var closedToolPath = toolpath as ClosedToolPath;
            if (closedToolPath != null)
            {
                var leadinSegments = closedToolPath.LeadinSegments;
                if (leadinSegments != null)
                {
                    AddSegmentsToPath(ref path, leadinSegments, scale, Translation, Translation1);
                    path.CloseFigure();
                }
                var leadoutSegments = closedToolPath.LeadoutSegments;
                if (leadoutSegments != null)
                {
                    AddSegmentsToPath(ref path, leadoutSegments, scale, Translation, Translation1);
                    path.CloseFigure();
                }
            }
        }
        /// <summary>
        /// Flattens segments into lines with Methods.ToLines and appends them as one new figure.
        /// The mapping is x = (P.X - Translation.X) * scale + Translation1.X and y = drawingHeight
        /// - (P.Y - Translation.Y) * scale + Translation1.Y. For example, with scale 1, zero
        /// translations and drawingHeight 1220, model point (100, 200) becomes (100, 1020).
        /// </summary>
        void AddSegmentsToPath(ref GraphicsPath graphicsPath, IList<DSegment2D> segments, double scale, Vector2D Translation, Vector2D Translation1)
        {
            DSegment2D item;
            var pPointList = new List<PointF>();
            var ienum = Methods.ToLines(segments, tolerance / 2,
                0.15707963267948966);
            foreach (var line in ienum)
            {
                item = line;
                float endX = (float)(((item.P2.X - Translation.X) * scale) + Translation1.X);
                float endY = (float)((drawingHeight - ((item.P2.Y - Translation.Y) * scale)) + Translation1.Y);
                // Only the first line adds its start point; later lines add only their end points,
                // so consecutive lines are treated as joined end to start.
                if (pPointList.Count == 0)
                {
                    float startX = (float)(((item.P1.X - Translation.X) * scale) + Translation1.X);
                    float startY = (float)((drawingHeight - ((item.P1.Y - Translation.Y) * scale)) + Translation1.Y);
                    pPointList.Add(new PointF(startX, startY));
                }
                pPointList.Add(new PointF(endX, endY));
            }
            graphicsPath.StartFigure();
            graphicsPath.AddLines(pPointList.ToArray<PointF>());
        }

        /// <summary>
        /// Applies the saved settings to this document. Zero margins make MarginBounds cover the
        /// whole page. Each setting falls back to the default printer's value when none is saved,
        /// and a failed lookup clears the saved value.
        /// </summary>
        void InitializeSettings(PrintPreviewDialog printPreviewForm1)
        {
            previewDialog = printPreviewForm1;
            printSettings = ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings;
            labelEntities = new List<ArtDataSet.Entity>();
            PrinterSettings settings = new PrinterSettings();
            DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);

            if (printSettings.PrintSize != null)
            {
                DefaultPageSettings.PaperSize = printSettings.PrintSize;
            }
            else
            {
                try
                {
                    DefaultPageSettings.PaperSize = settings.DefaultPageSettings.PaperSize;
                }
                catch (Exception)
                {
                    // If reading the default paper size throws, PrintSize is cleared in the saved
                    // settings object and the document keeps the paper size it already had.
                    printSettings.PrintSize = null;
                }
            }
            DefaultPageSettings.Landscape = printSettings.PrintLandscape;
            if ((printSettings.PrinterName != null) && (printSettings.PrinterName.Length > 0))
            {
                PrinterSettings.PrinterName = printSettings.PrinterName;
            }
            else
            {
                try
                {
                    PrinterSettings.PrinterName = settings.PrinterName;
                }
                catch (Exception)
                {
                    // If the default printer's name cannot be read, the name is set to empty.
                    PrinterSettings.PrinterName = string.Empty;
                }
                finally
                {
                    settings = null;
                }
            }
            // A saved paper source is applied and ends setup here.
            if (printSettings.PrintSource != null)
            {
                DefaultPageSettings.PaperSource = printSettings.PrintSource;
                return;
            }
            try
            {
                DefaultPageSettings.PaperSource = settings.DefaultPageSettings.PaperSource;
            }
            catch (Exception)
            {
                printSettings.PrintSource = null;
            }
        }

        /// <summary>
        /// Measures the text with MeasureCharacterRanges, using one range that covers the whole
        /// string inside a 1000 x 1000 layout box. It returns those bounds grown by 1 in width and
        /// height, so a 40 x 12 measurement comes back as 41 x 13.
        /// </summary>
        public static RectangleF MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
        {
            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0F, 0F, 1000F, 1000F);
            System.Drawing.CharacterRange[] ranges = {
        new System.Drawing.CharacterRange(0, text.Length)
    };
            System.Drawing.Region[] regions = new System.Drawing.Region[1];

            format.SetMeasurableCharacterRanges(ranges);

            regions = graphics.MeasureCharacterRanges(text, font, rect, format);
            rect = regions[0].GetBounds(graphics);

            return new RectangleF(rect.X, rect.Y, rect.Width + 1, rect.Height + 1);
        }

        /// <summary>
        /// Orders labels by column, then row: a smaller absolute XMin / 100 comes first, and on a
        /// tie the larger YMin comes first. For example, A at XMin 50, YMin 10 and B at XMin 50,
        /// YMin 300 tie on X, so B sorts before A.
        /// </summary>
        private static int CompareEntities(ArtDataSet.Entity a, ArtDataSet.Entity b)
        {
            if (Math.Abs(a.Bounds.XMin / 100) < Math.Abs(b.Bounds.XMin / 100))
            {
                return -1;
            }
            
            if (Math.Abs(a.Bounds.XMin / 100) > Math.Abs(b.Bounds.XMin / 100))
            {
                return 1;
            }
            
            // The Y test is reversed, so within a column the parts higher up in model Y, which is
            // the top of the printed sheet, come first.
            if (a.Bounds.YMin < b.Bounds.YMin)
            {
                return 1;
            }
            
            if (a.Bounds.YMin > b.Bounds.YMin)
            {
                return -1;
            }
            return 0;
        }

    }
}
