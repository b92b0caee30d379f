using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ArtDataSet;
using ArtManagedLibrary;
using CydeDor;
using DalveRen;
using SettingsData;
using SettingsData.Toolpathing;
using ToolShop;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 014_DalveRen: a parts list (a spreadsheet naming DXF drawings with quantities) imported from the main
    /// window through the batch module: the quantities dialog, the drawings read onto the sheet of their
    /// material, and the batch's commands carried out by the program's modules (cleanup, hierarchy and copies by
    /// quantity in the transform module, toolpaths by the layer's template in the toolpath module). A recording
    /// module stands where no module serves the command from the main window: nesting (FormNesting's NEST calls
    /// the main window's methods it looks up under hidden names, README). The toolpath module's cut order and
    /// machine output are sent from the main window as the batch sends them.
    /// </summary>
    public class DalveRenTests : IDisposable
    {
        private const string NestingTemplate = "Parts";
        private readonly string dir;
        private readonly string oldToolShopDir;
        private readonly string oldCurrentDirectory = Environment.CurrentDirectory;

        public DalveRenTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "dalveren" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            oldToolShopDir = SettingsData.Properties.Settings.Default.ToolShopDir;
            // The material library the list's material is looked up in.
            var library = new ToolShopDataSet.MaterialLibraryDataTable();
            library.AddMaterialLibraryRow("MDF", 18, 2440, 1220, 5, false);
            library.WriteXml(Path.Combine(dir, MaterialLibrary.FileName), XmlWriteMode.WriteSchema);
            SettingsData.Properties.Settings.Default.ToolShopDir = dir;
            MaterialLibrary.Reload();
            // The nesting templates: the current one and the one the batch nests with, without rail cuts.
            ArtNesting.NestingStrategyMap templates = new ArtNesting.NestingStrategyMap { CurrentStrategy = new ArtNesting.SearchStrategy() };
            templates.Strategies[NestingTemplate] = new ArtNesting.SearchStrategy();
            AllTemplates.SaveNestingTemplates(templates);
            Globals_ATP.NestingTemplate = NestingTemplate;
            // The batch: placed and nested, without toolpath templates (their layers would need a template
            // library) and without machine output.
            Globals_ATP.EnableATP = true;
            Globals_ATP.Toolpath = false;
            Globals_ATP.Group = false;
            Globals_ATP.Nest = true;
            Globals_ATP.CutOrder = false;
            Globals_ATP.OutputNC = false;
            DalveRen.Properties.Settings.Default.UseDefaultListFileDXF = false;
            Globals.IgnoreLayersOnImport = false;
            Globals.RepositionOnImport = false;
            Globals.CleanUpOnImport = true;
            Globals.DXFFileUnits = "mm";
        }

        public void Dispose()
        {
            SettingsData.Properties.Settings.Default.ToolShopDir = oldToolShopDir;
            MaterialLibrary.Reload();
            // Opening a list makes the data folder current.
            Environment.CurrentDirectory = oldCurrentDirectory;
            Directory.Delete(dir, true);
        }

        /// <summary>Stands in for a module the program does not serve: keeps the commands the main window hands it.</summary>
        private class RecordingModule : Form
        {
            public readonly List<string> Commands = new List<string>();

            public void Execute(string cmd)
            {
                lock (Commands)
                    Commands.Add(cmd.TrimEnd('\r', '\n'));
            }
        }

        private static string[] Line(double x1, double y1, double x2, double y2)
        {
            return new[] { "0", "LINE", "8", "PARTS", "10", x1.ToString(), "20", y1.ToString(), "30", "0", "11", x2.ToString(), "21", y2.ToString(), "31", "0" };
        }

        // A width x height outline of four lines on layer PARTS.
        private string WriteDrawing(string name, double width, double height)
        {
            List<string> lines = new List<string> { "0", "SECTION", "2", "ENTITIES" };
            lines.AddRange(Line(0, 0, width, 0));
            lines.AddRange(Line(width, 0, width, height));
            lines.AddRange(Line(width, height, 0, height));
            lines.AddRange(Line(0, height, 0, 0));
            lines.AddRange(new[] { "0", "ENDSEC", "0", "EOF" });
            string path = Path.Combine(dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        private static string Cell(string column, int row, object value)
        {
            string reference = column + row;
            if (value is string)
                return "<c r=\"" + reference + "\" t=\"inlineStr\"><is><t>" + value + "</t></is></c>";
            return "<c r=\"" + reference + "\"><v>" + value + "</v></c>";
        }

        // An .xlsx workbook of one sheet: a header row, then one row per entry (file, quantity, material, thickness).
        private string WriteList(string name, params object[][] rows)
        {
            string[] columns = { "A", "B", "C", "D" };
            StringBuilder sheet = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            object[][] all = new[] { new object[] { "Filename", "Occurs", "Material", "Thickness" } }.Concat(rows).ToArray();
            for (int r = 0; r < all.Length; r++)
            {
                sheet.Append("<row r=\"" + (r + 1) + "\">");
                for (int c = 0; c < all[r].Length; c++)
                    sheet.Append(Cell(columns[c], r + 1, all[r][c]));
                sheet.Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");
            var parts = new Dictionary<string, string>
            {
                { "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>" },
                { "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>" },
                { "xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Parts\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>" },
                { "xl/_rels/workbook.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>" },
                { "xl/worksheets/sheet1.xml", sheet.ToString() },
            };
            string path = Path.Combine(dir, name);
            using (FileStream stream = File.Create(path))
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                foreach (KeyValuePair<string, string> part in parts)
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(part.Key).Open()))
                        writer.Write(part.Value);
            }
            return path;
        }

        /// <summary>
        /// Imports the list from the main window: the quantities dialog is confirmed as it comes up with the
        /// files it lists noted, any other dialog (a message) is noted and closed; then waits for the batch.
        /// </summary>
        private static DialogResult Import(FormMain main, string list, List<string> listed, List<string> messages, FltIndex filter = FltIndex.DXT)
        {
            Timer clicker = new Timer { Interval = 100 };
            clicker.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form is DynQuantityForm && form.Visible)
                    {
                        listed.AddRange(((DynQuantityForm)form).DxfImportSettings.Select(f => Path.GetFileName(f.FileName.Replace('\\', '/'))));
                        form.AcceptButton.PerformClick();
                    }
                    else if (form.Modal && !(form is DynQuantityForm))
                    {
                        messages.Add(form.Text + ": " + MessageText(form));
                        form.Close();
                    }
                }
            };
            clicker.Start();
            try
            {
                DialogResult result = main.ImportFile(list, filter);
                DateTime end = DateTime.Now.AddSeconds(60);
                while (Globals.IsUIDisabled && DateTime.Now < end)
                    Application.DoEvents();
                Assert.False(Globals.IsUIDisabled);
                return result;
            }
            finally
            {
                clicker.Stop();
            }
        }

        // The text of a message: the touch message box's, or (Mono's message box draws its text) the field it keeps it in.
        private static string MessageText(Form form)
        {
            if (form is ArtMessageBox.DynMessageBox)
                return ((ArtMessageBox.DynMessageBox)form).Message;
            System.Reflection.FieldInfo text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return text == null ? string.Empty : (string)text.GetValue(form);
        }

        private static RecordingModule Record(FormMain main, string key)
        {
            RecordingModule module = new RecordingModule();
            main.Modules[key] = module;
            return module;
        }

        private static string Occurs(Entity shape)
        {
            return (string)shape.PropertyGetValIfExist("OCCURS");
        }

        // The toolpathing template "Cut": a tool with a name, a cut width and a depth.
        private static void AddCutTemplate()
        {
            Type toolType = ToolTypeBuilder.GenerateToolType(new List<ToolParameter> { ToolParameter.ToolName, ToolParameter.CutWidth, ToolParameter.Depth }, 1);
            AllTemplates.LoadToolpathingTemplates().Templates["Cut"] = new ToolpathingStrategy { MainTool = Activator.CreateInstance(toolType) };
        }

        // A size x size square on the current sheet, its outline starting at its corner (x, y).
        private static ClosedShape AddSquare(FormMain main, double x, double y, double size)
        {
            ClosedShape square = new ClosedShape(new List<DSegment2D>
            {
                new DLine2D(x, y, x + size, y), new DLine2D(x + size, y, x + size, y + size),
                new DLine2D(x + size, y + size, x, y + size), new DLine2D(x, y + size, x, y),
            }) { Layer = "PARTS" };
            main.DataBase.Add(square);
            main.DataBase.SetSheetNumber(square, Globals.WorkSheet);
            return square;
        }

        [Fact]
        public void PartsListIsImportedToolpathedCopiedByQuantityAndNested()
        {
            WriteDrawing("PART1.DXF", 50, 30);
            WriteDrawing("PART2.DXF", 20, 20);
            string list = WriteList("parts.xlsx", new object[] { "part1.dxf", 2, "MDF", 18 }, new object[] { "part2.dxf", 3, "MDF", 18 });
            // Cleaned up, arranged into its hierarchy and toolpathed by the layer's template, with the cut order by
            // shortest path over each sheet.
            Globals_ATP.Toolpath = true;
            Globals_ATP.CutOrder = true;
            Globals_ATP.CutOrderMode = "Global";
            AddCutTemplate();
            using (FormMain main = new FormMain())
            {
                main.DataBase.LayersLibrary.DataSetAdd(new Layer("PARTS", LayerType.Cutting, true, false, true, true, false, "Cut", "MDF", 18));
                main.Show();
                Form nestingModule = main.Modules["NESTING"];
                RecordingModule nesting = Record(main, "NESTING");
                List<string> listed = new List<string>(), messages = new List<string>();

                Assert.Equal(DialogResult.OK, Import(main, list, listed, messages));

                Assert.True(messages.Count == 0, string.Join(Environment.NewLine, messages));
                Assert.Equal(new[] { "PART1.DXF", "PART2.DXF" }, listed);
                // Each part is arrayed into its quantity on a sheet of the list's material, the copies
                // carrying the list's values.
                List<ClosedShape> parts = main.DataBase.OfType<ClosedShape>().ToList();
                Assert.Equal(new[] { "2", "2", "3", "3", "3" }, parts.Select(Occurs).OrderBy(o => o));
                Assert.Equal(new[] { 50.0, 50.0, 20.0, 20.0, 20.0 }, parts.Select(p => Math.Round(p.Bounds.Width, 6)).OrderByDescending(w => w));
                Material sheet = Globals.GetWorkSheetMaterial(Assert.Single(parts.Select(p => p.SheetNumber).Distinct()));
                Assert.Equal("MDF", sheet.Name);
                Assert.Equal(18, sheet.Thickness);
                // Each drawing's layer is toolpathed by its template before the copies are made: every part is cut
                // round its outline with the template's tool.
                Type tool = AllTemplates.LoadToolpathingTemplates().Templates["Cut"].MainTool.GetType();
                Assert.All(parts, p => Assert.IsType(tool, Assert.Single(p.GetClosedToolPaths()).Strategy.MainTool));
                // Then all are nested by the template the batch dialog offers from the saved ones.
                Assert.Equal(new[] { "NEST " + NestingTemplate }, nesting.Commands);
                // Closed, not only disposed: closing the first open window ends the progress windows' loop.
                main.Close();
                // The nesting window, never shown, goes with the main window only while it holds it.
                nestingModule.Dispose();
            }
        }

        [Fact]
        public void CutOrderOfASheetTakesNextTheNearestStart()
        {
            AddCutTemplate();
            using (FormMain main = new FormMain())
            {
                main.Show();
                // Added far, farther, near: from the sheet's origin the near one is nearest, from it the far one.
                ClosedShape far = AddSquare(main, 200, 0, 20), farther = AddSquare(main, 0, 150, 20), near = AddSquare(main, 100, 0, 20);
                main.DataBase.SelectAllOnSheet(Globals.WorkSheet, false);
                main.Execute("Toolpath:APT Cut,True\r\n");
                Assert.Equal(new Entity[] { far, farther, near }, main.DataBase.CutOrderOfSheet(Globals.WorkSheet).Select(c => c.Key));

                main.Execute("Toolpath:OPTIMIZEPATHS 50\r\n");

                Assert.Equal(new Entity[] { near, far, farther }, main.DataBase.CutOrderOfSheet(Globals.WorkSheet).Select(c => c.Key));
                main.Close();
            }
        }

        /// <summary>
        /// A first start (no data folder yet, the batch dialog's defaults, toolpaths as given) and a DXF of a closed
        /// 40 x 30 polyline on layer PARTS with the given entities after it.
        /// </summary>
        private string FirstStartDrawing(bool toolpath, params string[] entities)
        {
            SettingsData.Properties.Settings.Default.ToolShopDir = Path.Combine(dir, "ToolShop");
            MaterialLibrary.Reload();
            DalveRen.Properties.Settings.Default.Reset();
            Globals_ATP.Toolpath = toolpath;
            string drawing = Path.Combine(dir, "parts.dxf");
            File.WriteAllLines(drawing, new[] { "0", "SECTION", "2", "ENTITIES", "0", "LWPOLYLINE", "8", "PARTS", "90", "4", "70", "1",
                "10", "0", "20", "0", "10", "40", "20", "0", "10", "40", "20", "30", "10", "0", "20", "30" }
                .Concat(entities).Concat(new[] { "0", "ENDSEC", "0", "EOF" }));
            return drawing;
        }

        [Fact]
        public void ClosedPolylineImportsAsOneClosedShapeOnAFirstStart()
        {
            // The batch dialog's own defaults but toolpaths (no template to ask about).
            string drawing = FirstStartDrawing(false);
            using (FormMain main = new FormMain())
            {
                main.Show();
                Record(main, "NESTING");
                List<string> listed = new List<string>(), messages = new List<string>();

                Assert.Equal(DialogResult.OK, Import(main, drawing, listed, messages, FltIndex.DXF));

                Assert.True(messages.Count == 0, string.Join(Environment.NewLine, messages));
                Assert.Equal(40, Assert.Single(main.DataBase.OfType<ClosedShape>()).Bounds.Width, 6);
                Assert.Empty(main.DataBase.OfType<OpenContour>());
                main.Close();
            }
        }

        [Fact]
        public void LayerTemplateTheLibraryDoesNotHoldGivesNoToolpathsAndTheJobSaves()
        {
            // The drawing's layer takes the default template, which is not a saved one.
            string drawing = FirstStartDrawing(true, Line(60, 0, 90, 0));
            string file = Path.Combine(dir, "job.tslr");
            using (FormMain main = new FormMain())
            {
                main.Show();
                Record(main, "NESTING");
                List<string> listed = new List<string>(), messages = new List<string>();

                // The question about the layers missing templates comes while the import's clicker confirms the
                // quantity window: a timer of its own answers it Yes.
                Timer answer = new Timer { Interval = 100 };
                answer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal && MessageText(f).Contains("missing templates"))
                    .SelectMany(f => f.Controls.OfType<Button>().Where(b => b.Text.Replace("&", "") == "Yes")).ToList().ForEach(b => b.PerformClick());
                answer.Start();
                Assert.Equal(DialogResult.OK, Import(main, drawing, listed, messages, FltIndex.DXF));
                answer.Stop();

                Assert.True(messages.Count == 0, string.Join(Environment.NewLine, messages));
                main.SaveJob(file);
                main.NewJob();
                main.OpenJob(file);
                Assert.Equal(40, Assert.Single(main.DataBase.OfType<ClosedShape>()).Bounds.Width, 6);
                Assert.Equal(30, Assert.Single(main.DataBase.OfType<OpenContour>()).Bounds.Width, 6);
                Assert.All(main.DataBase, e => Assert.Empty(e.GetRawToolPaths()));
                main.Close();
            }
        }

        [Fact]
        public void NcWriteWritesTheJobThroughThePostProcessorTheSettingsName()
        {
            PostProcessorSettings definition = new PostProcessorSettings { FileStartReadChar = "%", ProgramStartBlock = "O1", ProgramEndBlock = "M30" };
            string post = Path.Combine(dir, "mill.tspost");
            definition.SaveToFile(ref post);
            SettingsData.Properties.Settings settings = SettingsData.Properties.Settings.Default;
            string oldPost = settings.PostProcessorFile, oldOutput = settings.NCOutputFile;
            settings.PostProcessorFile = post;
            settings.NCOutputFile = Path.Combine(dir, "job.nc");
            try
            {
                using (FormMain main = new FormMain())
                {
                    main.Show();
                    DateTime saved = File.GetLastWriteTimeUtc(post);
                    main.Execute("Toolpath:NCWRITE\r\n");

                    // Written in the background, a file per sheet named with the sheet's number; the export ends by
                    // saving the definition's file counter. Its time is watched, not its text: a read that holds the
                    // file open would make the export's rewrite fail.
                    DateTime end = DateTime.Now.AddSeconds(60);
                    while (DateTime.Now < end && File.GetLastWriteTimeUtc(post) == saved)
                        Application.DoEvents();
                    Assert.Equal(new[] { "%", "O1", "M30" }, File.ReadAllLines(Path.Combine(dir, "job" + Globals.WorkSheet + ".nc")));
                    main.Close();
                }
            }
            finally
            {
                settings.PostProcessorFile = oldPost;
                settings.NCOutputFile = oldOutput;
            }
        }

        [Fact]
        public void ABatchWithAnEntryOfQuantityZeroIsStillNested()
        {
            WriteDrawing("PART1.DXF", 50, 30);
            WriteDrawing("PART2.DXF", 20, 20);
            string list = WriteList("parts.xlsx", new object[] { "part1.dxf", 2, "MDF", 18 }, new object[] { "part2.dxf", 0, "MDF", 18 });
            using (FormMain main = new FormMain())
            {
                main.Show();
                RecordingModule nesting = Record(main, "NESTING");
                List<string> listed = new List<string>(), messages = new List<string>();

                Assert.Equal(DialogResult.OK, Import(main, list, listed, messages));

                // The entry of quantity 0 is left out; the batch is still finished by its nesting.
                Assert.Equal(new[] { "2", "2" }, main.DataBase.OfType<ClosedShape>().Select(Occurs));
                Assert.Equal(new[] { "NEST " + NestingTemplate }, nesting.Commands);
                main.Close();
            }
        }

        [Fact]
        public void ListEntryWithoutItsDrawingIsLeftOutAndTheRestGoOn()
        {
            WriteDrawing("PART1.DXF", 50, 30);
            string list = WriteList("parts.xlsx", new object[] { "missing.dxf", 4, "MDF", 18 }, new object[] { "part1.dxf", 2, "MDF", 18 });
            Globals_ATP.Nest = false;
            using (FormMain main = new FormMain())
            {
                main.Show();
                List<string> listed = new List<string>(), messages = new List<string>();

                Assert.Equal(DialogResult.OK, Import(main, list, listed, messages));

                Assert.Equal(new[] { "PART1.DXF" }, listed);
                Assert.Equal(new[] { "2", "2" }, main.DataBase.OfType<ClosedShape>().Select(Occurs));
                main.Close();
            }
        }

        [Fact]
        public void APathTypedIntoTheListFileBoxIsStored()
        {
            string list = WriteList("typed.xlsx", new object[] { "part1.dxf", 1, "MDF", 18 });
            string old = DalveRen.Properties.Settings.Default.DefaultListFileDXF;
            try
            {
                using (DynOtherSettings settings = new DynOtherSettings { errorProvider = new ErrorProvider() })
                using (Form host = new Form())
                {
                    // The host's page holds the list file box, as ATPOtherSettingsStart puts it.
                    host.Controls.Add(settings.ListFileGroupBox);
                    host.Show();
                    settings.ListFileGroupBox.Controls.OfType<TextBox>().Single().Text = list;
                    host.ValidateChildren();
                }
                Assert.Equal(list, DalveRen.Properties.Settings.Default.DefaultListFileDXF);
            }
            finally
            {
                DalveRen.Properties.Settings.Default.DefaultListFileDXF = old;
            }
        }
    }
}
