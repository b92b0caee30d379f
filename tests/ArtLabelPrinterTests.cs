using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArtDataSet;
using ArtLabelPrinter;
using CaldaRen;
using CaldaRen.Barcode;
using CydeDor;
using SettingsData;
using Xunit;
using LabelSettings = ArtLabelPrinter.Properties.Settings;

namespace Tests
{
    /// <summary>
    /// The label printer (013): part and sheet label documents printed to a preview from layouts
    /// in the designer's table, and a label layout saved in the designer and read back. Preview
    /// and print through the label printer pass the licence gate, which refuses here, so these
    /// begin at the print documents; the part preview from the ribbon runs up to the gate.
    /// </summary>
    public class ArtLabelPrinterTests : IDisposable
    {
        private const int PageWidth = 300;
        private const int PageHeight = 150;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ArtLabelPrinterTests_" + Guid.NewGuid().ToString("N"));
        private readonly string oldToolShopDir;

        public ArtLabelPrinterTests()
        {
            Directory.CreateDirectory(folder);
            oldToolShopDir = SettingsData.Properties.Settings.Default.ToolShopDir;
            SettingsData.Properties.Settings.Default.ToolShopDir = folder;
            MaterialLibrary.Reload();
            // The old single layout setting is moved into the part settings once; done here so
            // it does not override the layouts the tests set.
            LabelSettings.Default.labelLayoutFile = string.Empty;
            if (Globals.GetWorkSheets().Count == 0)
                Globals.AddWorkSheet();
        }

        public void Dispose()
        {
            SettingsData.Properties.Settings.Default.ToolShopDir = oldToolShopDir;
            MaterialLibrary.Reload();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Prints a document page by page onto white bitmaps, as the preview does. Print() would
        /// send the pages to the printer, so the page events are raised here.
        /// </summary>
        private static List<Bitmap> PrintToPreview(PrintDocument document)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            MethodInfo begin = typeof(PrintDocument).GetMethod("OnBeginPrint", flags);
            MethodInfo page = typeof(PrintDocument).GetMethod("OnPrintPage", flags);
            MethodInfo end = typeof(PrintDocument).GetMethod("OnEndPrint", flags);
            List<Bitmap> pages = new List<Bitmap>();
            Rectangle bounds = new Rectangle(0, 0, PageWidth, PageHeight);
            begin.Invoke(document, new object[] { new PrintEventArgs() });
            PrintPageEventArgs e;
            do
            {
                Bitmap bitmap = new Bitmap(PageWidth, PageHeight);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    e = new PrintPageEventArgs(g, bounds, bounds, document.DefaultPageSettings);
                    page.Invoke(document, new object[] { e });
                }
                pages.Add(bitmap);
            }
            while (e.HasMorePages && !e.Cancel && pages.Count < 20);
            end.Invoke(document, new object[] { new PrintEventArgs() });
            return pages;
        }

        /// <summary>What a label with this text at (10, 10) and its Code 128 barcode in (10, 60, 200, 50) looks like.</summary>
        private static Bitmap ExpectedLabel(string text, string barcode)
        {
            Bitmap bitmap = new Bitmap(PageWidth, PageHeight);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Point))
            {
                g.Clear(Color.White);
                g.DrawString(text, font, new SolidBrush(Color.FromArgb(Color.Black.ToArgb())), 10, 10, new StringFormat());
                g.DrawImage(BarcodeDrawFactory.GetSymbology(BarcodeSymbology.Code128).Draw(barcode, 40, 50, 160, 200), 10, 60, 200, 50);
            }
            return bitmap;
        }

        private static void AssertSameImage(Bitmap expected, Bitmap actual)
        {
            Assert.Equal(expected.Size, actual.Size);
            int differences = 0;
            for (int y = 0; y < expected.Height; y++)
                for (int x = 0; x < expected.Width; x++)
                    if (expected.GetPixel(x, y).ToArgb() != actual.GetPixel(x, y).ToArgb())
                        differences++;
            Assert.Equal(0, differences);
        }

        private static bool IsBlank(Bitmap bitmap)
        {
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = 0; x < bitmap.Width; x++)
                    if (bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
                        return false;
            return true;
        }

        /// <summary>
        /// Runs act while the message boxes it raises are closed, and gives their captions. The
        /// plain message box is used (not the touch one other tests wait for), so no other test's
        /// timer answers them first.
        /// </summary>
        private static List<string> AnsweringMessageBoxes(Action act)
        {
            List<string> shown = new List<string>();
            ArtMessageBox.MessageBoxEx.useTouch = false;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return;
                shown.Add(box.Text);
                box.Close();
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                timer.Dispose();
            }
            return shown;
        }

        private static List<DSegment2D> Square(double x, double y, double size)
        {
            return new List<DSegment2D>
            {
                new DLine2D(x, y, x + size, y),
                new DLine2D(x + size, y, x + size, y + size),
                new DLine2D(x + size, y + size, x, y + size),
                new DLine2D(x, y + size, x, y),
            };
        }

        /// <summary>A layout with one text and one barcode item, in the designer's table and columns.</summary>
        private string WriteLayout(string[] columns, object[] text, object[] barcode, string fileName)
        {
            DataSet layout = new DataSet("DynDesigner");
            DataTable items = layout.Tables.Add("ControlData");
            foreach (string column in columns)
                items.Columns.Add(column);
            items.Rows.Add(text);
            items.Rows.Add(barcode);
            string path = Path.Combine(folder, fileName);
            layout.WriteXml(path);
            return path;
        }

        private static PrintingSettings LabelSettingsFor(string layoutPath)
        {
            PrintingSettings settings = new PrintingSettings();
            settings.PrintSize = new PaperSize("Label", PageWidth, PageHeight);
            settings.PrintLandscape = false;
            settings.SetLayoutFilePath(layoutPath);
            return settings;
        }

        /// <summary>
        /// Opens the part label designer from the main window (LABELEDITOR) and, once it is up,
        /// puts the part's field at (10, 10) in Arial 12 and its Code 128 barcode in (10, 60, 200,
        /// 50), saves the layout and closes the designer.
        /// </summary>
        private static void MakeALayoutInTheDesigner(ToolShop.FormMain main)
        {
            Exception failure = null;
            System.Threading.Thread thread = System.Threading.Thread.CurrentThread;
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                DynFormatLabel designer = Application.OpenForms.OfType<DynFormatLabel>().FirstOrDefault(f => f.Visible);
                if (System.Threading.Thread.CurrentThread != thread || designer == null)
                    return;
                Application.Idle -= idle;
                try
                {
                    Control field = designer.AddControl("System.Windows.Forms.Label", "", "FIELD.CUSTOM", "", null);
                    field.Font = new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Point);
                    field.ForeColor = Color.Black;
                    field.Location = new Point(10, 10);
                    designer.AddControl("System.Windows.Forms.PictureBox", "", "", "Barcode-Code128-FIELD.CUSTOM", null).Bounds = new Rectangle(10, 60, 200, 50);
                    AllControls(designer).OfType<MenuStrip>().SelectMany(m => m.Items.OfType<ToolStripMenuItem>())
                        .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).First(i => i.Text == "Save").PerformClick();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                designer.Close();
            };
            Application.Idle += idle;
            try
            {
                main.Execute("LABELPRINTER:LABELEDITOR");
            }
            finally
            {
                Application.Idle -= idle;
            }
            if (failure != null)
                throw failure;
        }

        [Fact]
        public void ALayoutMadeInTheDesignerIsTheOneThePartLabelsOfThreePartsDraw()
        {
            string layout = Path.Combine(folder, "parts.layt");
            new DataSet("DynDesigner").WriteXml(layout);
            PrintingSettings settings = LabelSettingsFor(layout);
            // The designer reads the paper sizes of its printer: CUPS's PDF printer (.ci/run).
            settings.PrinterName = "PDF";
            LabelSettings.Default.PartsPrintingSettings = settings;
            LabelSettings.Default.LabelLayers = new StringCollection { "LABELS" };
            string[] names = { "P-100", "P-200", "P-300" };
            using (ToolShop.FormMain main = new ToolShop.FormMain())
            {
                main.Show();
                for (int i = 0; i < names.Length; i++)
                {
                    ClosedShape part = new ClosedShape(Square(i * 20, 0, 10));
                    part.Layer = "LABELS";
                    main.DataBase.Add(part);
                    main.DataBase.SetSheetNumber(part, Globals.WorkSheet);
                    part.Properties["CustomData"] = new CProp("CustomData", names[i]);
                }
                // A shape on another layer gets no label.
                ClosedShape other = new ClosedShape(Square(100, 0, 10));
                other.Layer = "CUT";
                main.DataBase.Add(other);
                main.DataBase.SetSheetNumber(other, Globals.WorkSheet);

                Assert.Empty(AnsweringMessageBoxes(() => MakeALayoutInTheDesigner(main)));

                PartLabelPrintDocument document = new PartLabelPrintDocument();
                document.DataSet = main.DataBase;
                // The current sheet, as a range of one page.
                document.PrinterSettings.PrintRange = PrintRange.SomePages;
                document.PrinterSettings.FromPage = Globals.WorkSheet;
                document.PrinterSettings.ToPage = Globals.WorkSheet;
                List<Bitmap> pages = PrintToPreview(document);

                Assert.Equal(3, pages.Count);
                for (int i = 0; i < names.Length; i++)
                    AssertSameImage(ExpectedLabel(names[i], names[i]), pages[i]);
            }
        }

        [Fact]
        public void PartLabelsWithNoLabelLayerPrintNothing()
        {
            ArtTSDataBase db = new ArtTSDataBase();
            ClosedShape part = new ClosedShape(Square(0, 0, 10));
            part.Layer = "LABELS";
            db.Add(part);
            db.SetSheetNumber(part, Globals.WorkSheet);
            string[] columns = { "ctlType", "itemTag", "left", "top", "width", "height" };
            string layout = WriteLayout(columns,
                new object[] { "System.Windows.Forms.PictureBox", "Barcode-Code128-FIELD.CUSTOM", "10", "60", "200", "50" },
                new object[] { "System.Windows.Forms.PictureBox", "CutShape", "10", "10", "100", "40" },
                "parts.layt");
            LabelSettings.Default.PartsPrintingSettings = LabelSettingsFor(layout);
            LabelSettings.Default.LabelLayers = new StringCollection();

            PartLabelPrintDocument document = new PartLabelPrintDocument();
            document.DataSet = db;
            // The current sheet, as a range of one page.
            document.PrinterSettings.PrintRange = PrintRange.SomePages;
            document.PrinterSettings.FromPage = Globals.WorkSheet;
            document.PrinterSettings.ToPage = Globals.WorkSheet;
            List<Bitmap> pages = null;
            List<string> messages = AnsweringMessageBoxes(() => pages = PrintToPreview(document));

            Assert.Single(messages);
            Assert.Single(pages);
            Assert.True(IsBlank(pages[0]));
        }

        [Fact]
        public void PartLabelsOfAllSheetsGoOnPastASheetWithoutParts()
        {
            int first = Globals.WorkSheet;
            Globals.AddWorkSheet();
            int second = Globals.WorkSheet;
            Globals.WorkSheet = first;
            try
            {
                // The part is on the second sheet only.
                ArtTSDataBase db = new ArtTSDataBase();
                ClosedShape part = new ClosedShape(Square(0, 0, 10));
                part.Layer = "LABELS";
                db.Add(part);
                db.SetSheetNumber(part, second);
                part.Properties["CustomData"] = new CProp("CustomData", "P-100");
                string black = Color.Black.ToArgb().ToString();
                string[] columns = { "ctlType", "text", "itemTag", "left", "top", "width", "height", "fontName", "fontSize", "fontBold", "fontItalic", "fontUnderline", "foreColor" };
                string layout = WriteLayout(columns,
                    new object[] { "System.Windows.Forms.Label", "FIELD.CUSTOM", "", "10", "10", "200", "30", "Arial", "12", "False", "False", "False", black },
                    new object[] { "System.Windows.Forms.PictureBox", "", "Barcode-Code128-FIELD.CUSTOM", "10", "60", "200", "50", "Arial", "12", "False", "False", "False", black },
                    "parts.layt");
                LabelSettings.Default.PartsPrintingSettings = LabelSettingsFor(layout);
                LabelSettings.Default.LabelLayers = new StringCollection { "LABELS" };

                PartLabelPrintDocument document = new PartLabelPrintDocument();
                document.DataSet = db;
                document.PrinterSettings.PrintRange = PrintRange.AllPages;
                List<Bitmap> pages = null;
                Assert.Empty(AnsweringMessageBoxes(() => pages = PrintToPreview(document)));

                AssertSameImage(ExpectedLabel("P-100", "P-100"), Assert.Single(pages));
            }
            finally
            {
                Globals.WorkSheet = second;
                Globals.DeleteWorkSheet();
                Globals.WorkSheet = first;
            }
        }

        [Fact]
        public void SheetLabelsPrintOnePageForEachSheetOfTheLibraryWithItsKeywordsAndBarcode()
        {
            ToolShopDataSet.MaterialLibraryDataTable library = new ToolShopDataSet.MaterialLibraryDataTable();
            library.AddMaterialLibraryRow("MDF", 18, 2440, 1220, 5, false);
            library.AddMaterialLibraryRow("MDF", 18, 1200, 800, 1, true);
            library.WriteXml(Path.Combine(folder, "MaterialLibrary.xml"), XmlWriteMode.WriteSchema);
            MaterialLibrary.Reload();

            string black = Color.Black.ToArgb().ToString();
            string[] columns = { "ctlType", "text", "itemTag", "left", "top", "width", "height", "fontName", "fontSize", "fontBold", "fontItalic", "fontUnderline", "foreColor" };
            string layout = WriteLayout(columns,
                new object[] { "System.Windows.Forms.Label", "REMNANT", "REMNANT", "10", "10", "200", "30", "Arial", "12", "False", "False", "False", black },
                new object[] { "System.Windows.Forms.PictureBox", "", "Barcode-Code128-ID", "10", "60", "200", "50", "Arial", "12", "False", "False", "False", black },
                "sheets.lay");

            // Ids without a library row are left out.
            SheetLabelPrintDocument document = new SheetLabelPrintDocument(LabelSettingsFor(layout), new[] { 1, 7, 2 }, null, PrintMode.Sheet);
            document.DataSet = new ArtTSDataBase();
            document.PrinterSettings.PrintRange = PrintRange.AllPages;
            List<Bitmap> pages = PrintToPreview(document);

            Assert.Equal(2, pages.Count);
            AssertSameImage(ExpectedLabel("Sheet", "1"), pages[0]);
            AssertSameImage(ExpectedLabel("Remnant", "2"), pages[1]);
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        [Fact]
        public void ALabelLayoutSavedInTheDesignerIsReadBack()
        {
            string layout = Path.Combine(folder, "parts_medium.layt");
            new DataSet("DynDesigner").WriteXml(layout);
            LabelSettings.Default.PartsPrintingSettings = LabelSettingsFor(layout);
            ArtTSDataBase db = new ArtTSDataBase();

            // The part label designer, as the label printer's LABELEDITOR opens it.
            using (DynFormatLabel designer = new DynFormatLabel(db, PrintMode.Parts))
            {
                Control field = designer.AddControl("System.Windows.Forms.Label", "", "FIELD.CUSTOM", "", null);
                field.Left = 30;
                field.Top = 20;
                designer.AddControl("System.Windows.Forms.PictureBox", "", "", "Barcode-Code128-FIELD.CUSTOM", null);
                ToolStripMenuItem save = AllControls(designer).OfType<MenuStrip>().SelectMany(m => m.Items.OfType<ToolStripMenuItem>())
                    .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).First(i => i.Text == "Save");
                save.PerformClick();
            }

            using (DynFormatLabel designer = new DynFormatLabel(db, PrintMode.Parts))
            {
                Label field = AllControls(designer).OfType<Label>().Single(l => l.Text == "FIELD.CUSTOM");
                Assert.Equal(new Point(30, 20), field.Location);
                PictureBox barcode = AllControls(designer).OfType<PictureBox>().Single(b => b.Tag is LabelItemInfo);
                Assert.Equal("Barcode-Code128-FIELD.CUSTOM", ((LabelItemInfo)barcode.Tag).GetText());
            }
        }

        /// <summary>
        /// The part preview from the ribbon of ToolShop.exe. The preview reads its window's icon
        /// from the entry assembly, which under the test runner is none, so the program runs in a
        /// domain of its own from its own Main. Once its main window is up, the ribbon's
        /// Designers, Part Labels runs the preview; the range dialog is answered OK, and the
        /// preview goes on to the licence gate, which refuses (README).
        /// </summary>
        [Fact]
        public void ThePartPreviewRunsFromTheRibbonOfToolShopExe()
        {
            string layout = Path.Combine(folder, "parts.layt");
            new DataSet("DynDesigner").WriteXml(layout);
            AppDomain program = AppDomain.CreateDomain("ToolShop.exe", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                program.SetData("layout", layout);
                program.DoCallBack(PreviewPartLabelsOnceTheMainWindowIsUp);
                program.ExecuteAssembly(typeof(ToolShop.FormMain).Assembly.Location);
                Assert.Null(program.GetData("failure"));
                Assert.Equal(new[] { "Print Preview Part Label" }, (string[])program.GetData("dialogs"));
            }
            finally
            {
                AppDomain.Unload(program);
            }
        }

        /// <summary>Runs in the program's domain: the ribbon command once the main window is up, then ends it.</summary>
        private static void PreviewPartLabelsOnceTheMainWindowIsUp()
        {
            System.Threading.Thread thread = System.Threading.Thread.CurrentThread;
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                ToolShop.FormMain main = Application.OpenForms.OfType<ToolShop.FormMain>().FirstOrDefault(f => f.Visible);
                if (System.Threading.Thread.CurrentThread != thread || main == null)
                    return;
                Application.Idle -= idle;
                List<string> dialogs = new List<string>();
                ArtMessageBox.MessageBoxEx.useTouch = false;
                Timer timer = new Timer { Interval = 50 };
                timer.Tick += (s, a) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && (f is DynSelectPrintingRange || f.GetType().Name == "MessageBoxForm"));
                    if (dialog == null)
                        return;
                    dialogs.Add(dialog.Text);
                    if (dialog is DynSelectPrintingRange)
                        dialog.DialogResult = DialogResult.OK;
                    else
                        dialog.Close();
                };
                timer.Start();
                try
                {
                    LabelSettings.Default.PartsPrintingSettings = LabelSettingsFor((string)AppDomain.CurrentDomain.GetData("layout"));
                    FieldInfo partLabels = typeof(FormArtLabelPrinter).GetField("ribbonItemPartsDesigner", BindingFlags.Instance | BindingFlags.NonPublic);
                    ((Qios.DevSuite.Components.Ribbon.QRibbonItem)partLabels.GetValue(main.Modules["LABELPRINTER"])).PerformActivate();
                }
                catch (Exception ex)
                {
                    AppDomain.CurrentDomain.SetData("failure", ex.ToString());
                }
                timer.Dispose();
                AppDomain.CurrentDomain.SetData("dialogs", dialogs.ToArray());
                // Disposed, as the other tests leave the main window: a control of the never-shown
                // nesting window fails validation, which cancels a Close.
                main.Dispose();
            };
            Application.Idle += idle;
        }

        [Fact]
        public void TheMainWindowHoldsTheLabelPrinterAndServesItsNestLabelPrinting()
        {
            using (ToolShop.FormMain main = new ToolShop.FormMain())
            {
                main.Show();
                FormArtLabelPrinter printer = Assert.IsType<FormArtLabelPrinter>(main.Modules["LABELPRINTER"]);
                Assert.Same(main, printer.MdiParent);
                Assert.Same(main.DataBase, printer.dataBase);
                Assert.IsType<ArtDisplay.FormDisplay>(printer.displayForm);
                Assert.Same(main.GetChildForm("VIEW"), printer.displayForm);
                // Its ribbon page and tool strips are in the main window.
                Assert.Contains(AllControls(main).OfType<Qios.DevSuite.Components.Ribbon.QRibbonPage>(), p => p.Text == "Designers");
                Assert.Contains(AllControls(main).OfType<ToolStrip>(), t => t.Items.OfType<ToolStripItem>().Any(i => i.Text == "Preview parts") && t.Visible);

                // Without a layout file each print is refused under its own title: nest labels
                // go through the main window, waste sheet labels print (not design) on LABELWSTPRINT.
                LabelSettings.Default.NestLblPrintingSettings = LabelSettingsFor(Path.Combine(folder, "missing_nest.layt"));
                LabelSettings.Default.SheetPrintingSettings = LabelSettingsFor(Path.Combine(folder, "missing_sheet.lay"));
                List<string> messages = AnsweringMessageBoxes(() =>
                {
                    main.Execute("LABELPRINTER:LABELNSTPRINT AllPages");
                    main.Execute("LABELPRINTER:LABELNSTPREVIEW AllPages");
                    main.Execute("LABELPRINTER:LABELWSTPRINT 5");
                });
                Assert.Equal(new[] { "Print Nest Label", "Print Preview Nest Label", "Print Waste Sheet Label" }, messages);
            }
        }
    }
}
