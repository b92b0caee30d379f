using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using ArtDataSet;
using ArtManagedLibrary;
using CydeDor;
using SettingsData;
using ToolShop;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 003_ArtManagedLibrary: CNC programs imported into the job from the main window, a DXF drawing read into the
    /// job and written back out, and a job written through a post-processor definition. Nothing in the program starts
    /// the last two yet; each is a library call on the main window's job, run on the library's own background worker
    /// (its progress window needs the main window open), and the tests wait for its completion event.
    /// </summary>
    public class ArtManagedLibraryTests : IDisposable
    {
        private readonly string dir;

        public ArtManagedLibraryTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "artmanaged" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string WriteFile(string name, params string[] lines)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        // The main window, open while a job runs. It is closed, not only disposed, after: closing the first
        // open window ends the message loop of the progress windows, so none is left running.
        private sealed class Shown : IDisposable
        {
            private readonly FormMain main;

            public Shown(FormMain main)
            {
                this.main = main;
                main.Show();
            }

            public void Dispose()
            {
                main.Close();
            }
        }

        // The worker reports its completion through the main window's message queue, so the queue is
        // pumped while waiting.
        private static RunWorkerCompletedEventArgs Wait(ManualResetEvent done, Func<RunWorkerCompletedEventArgs> result)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!done.WaitOne(20) && DateTime.Now < end)
                System.Windows.Forms.Application.DoEvents();
            RunWorkerCompletedEventArgs e = result();
            Assert.NotNull(e);
            Assert.Null(e.Error);
            return e;
        }

        // A program in the controller's own notation: settings, a feed, a tool, then moves. The arc (G2)
        // switches cutting on, and the straight move after it closes the first program; the second
        // program starts with that move again and inherits the feed and the tool.
        private static readonly string[] Program =
        {
            "Mat <Steel>",
            "Thick <3>",
            "<F 200>",
            "T5",
            "<G0 <X 0 <Y 0>",
            "<G1 <X 10 <Y 0>",
            "<G2 <X 20 <Y 0 <I 15 <J 0>",
            "<G1 <X 20 <Y 10>",
            "<G1 <X 0 <Y 10 <F 300>",
        };

        [Fact]
        public void CncProgramImportedFromTheMainWindowLandsInTheJobOneContourPerProgram()
        {
            using (FormMain main = new FormMain())
            using (new Shown(main))
            {
                Assert.Equal(System.Windows.Forms.DialogResult.OK, main.ImportFile(WriteFile("job.cnc", Program), DalveRen.FltIndex.CNC));
                DateTime end = DateTime.Now.AddSeconds(60);
                while (main.DataBase.OfType<OpenContour>().Count() < 2 && DateTime.Now < end)
                    System.Windows.Forms.Application.DoEvents();

                List<OpenContour> contours = main.DataBase.OfType<OpenContour>().ToList();
                Assert.Equal(2, contours.Count);
                IList<DSegment2D> first = contours[0].Segments;
                Assert.Equal(4, first.Count);
                Assert.IsType<DArc3D>(first[2]);
                Assert.True(first[3].P2.IsWithinDistance(new DPoint2D(20, 10), 1e-9));
                // The second program starts where the first ended.
                Assert.True(contours[1].Segments.First().P1.IsWithinDistance(new DPoint2D(20, 10), 1e-9));
                Assert.True(contours[1].Segments.Last().P2.IsWithinDistance(new DPoint2D(0, 10), 1e-9));
            }
        }

        [Fact]
        public void CommandSetCarriesTheModalSettingsIntoTheNextProgram()
        {
            List<CNCCommand> commands = Program.Select(CNCCommand.ParseCNCCommand).ToList();
            CNCCommandSet set = new CNCCommandSet(commands);
            set.ProcessCommands();

            Assert.Equal("Steel", set.MaterialSetting.Material);
            Assert.Equal(3, set.ThicknessSetting.Thickness);
            Assert.Equal(2, set.Programs.Count);
            CNCCommandSubset second = set.Programs[1];
            Assert.Equal(new[] { "F200", "T5" }, second.PreSettings.Select(c => c.GetCommandText()));
            // The move that closed the first program opens the second.
            Assert.Equal(set.Programs[0].Toolpath.Last(), second.Toolpath.First());
            Assert.Equal(300, second.Toolpath.Last().FeedRate);
        }

        [Fact]
        public void CommandTextReadsBackToTheSameCommand()
        {
            foreach (string line in new[] { "<G2 <X 20.00 <Y 0.00 <I 15.00 <J 0.00", "F200", "T5", "M30", "Size <1000:500>" })
            {
                CNCCommand command = CNCCommand.ParseCNCCommand(line);
                Assert.NotEqual(CNCCommandTypeEnum.InvalidCommand, command.CommandType);
                Assert.Equal(line, command.GetCommandText());
            }
            CNCCommand arc = CNCCommand.ParseCNCCommand("&G2 <X 20 <Y 0 (centre follows) <I 15 <J 0");
            Assert.Equal("2", arc.PrimaryCodeNumber);
            Assert.Equal(15, arc.ArcCenterI);
            Assert.Equal(CNCCommandTypeEnum.InvalidCommand, CNCCommand.ParseCNCCommand("G01 X5 Y5").CommandType);
            Assert.Equal(CNCCommandTypeEnum.InvalidCommand, CNCCommand.ParseCNCCommand("Thick <thin>").CommandType);
        }

        [Fact]
        public void CommentTextReadsBackAsAComment()
        {
            CNCCommand comment = new CNCCommand();
            comment.CommandType = CNCCommandTypeEnum.Comment;
            comment.Parameters.Add("part 1");
            Assert.Equal("(\"part 1\")", comment.GetCommandText());
            Assert.Same(CNCCommand.None, CNCCommand.ParseCNCCommand(comment.GetCommandText()));
        }

        /// <summary>Runs the work as a user whose culture writes 2,5, then puts the culture back.</summary>
        internal static void UnderACommaCulture(Action work)
        {
            System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("de-DE");
            try
            {
                work();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GCodeCoordinatesReadAndWriteTheSameUnderACommaCulture()
        {
            // A user whose culture writes 2,5: the program's dots are still decimal points, read and written.
            CNCCommand arc = null, feed = null;
            string text = null;
            UnderACommaCulture(() =>
            {
                arc = CNCCommand.ParseCNCCommand("<G2 <X 1.5 <Y -2.25 <Z 0.5 <I 0.75 <J 0 <F 12.5>");
                feed = CNCCommand.ParseCNCCommand("<F 12.5>");
                text = CNCCommand.ParseCNCCommand("<G1 <X 1.5 <Y -2.25 <F 12.5").GetCommandText();
            });
            Assert.Equal(new double?[] { 1.5, -2.25, 0.5, 0.75, 0, 12.5 }, new[] { arc.X, arc.Y, arc.Z, arc.ArcCenterI, arc.ArcCenterJ, arc.FeedRate });
            Assert.Equal(12.5, feed.FeedRate);
            Assert.Equal("<G1 <X 1.50 <Y -2.25 <F12.5", text);
        }

        [Fact]
        public void ConflictingMaterialSettingsStopTheProgram()
        {
            List<CNCCommand> commands = new[] { "Mat <Steel>", "<F 200>", "Mat <Steel>", "Mat <Brass>" }.Select(CNCCommand.ParseCNCCommand).ToList();
            Assert.Throws<ArgumentException>(() => new CNCCommandSet(commands).ProcessCommands());
        }

        private static string[] Line(string layer, double x1, double y1, double x2, double y2)
        {
            return new[] { "0", "LINE", "8", layer, "10", x1.ToString(), "20", y1.ToString(), "30", "0", "11", x2.ToString(), "21", y2.ToString(), "31", "0" };
        }

        // A 50 x 30 outline of four lines on layer PARTS, and a lone line on layer MARK.
        private string WriteDrawing(string name)
        {
            List<string> lines = new List<string> { "0", "SECTION", "2", "ENTITIES" };
            lines.AddRange(Line("PARTS", 0, 0, 50, 0));
            lines.AddRange(Line("PARTS", 50, 0, 50, 30));
            lines.AddRange(Line("PARTS", 50, 30, 0, 30));
            lines.AddRange(Line("PARTS", 0, 30, 0, 0));
            lines.AddRange(Line("MARK", 10, 10, 20, 10));
            lines.AddRange(new[] { "0", "ENDSEC", "0", "EOF" });
            return WriteFile(name, lines.ToArray());
        }

        private static void ReadDrawing(FormMain main, string file)
        {
            RunWorkerCompletedEventArgs result = null;
            ManualResetEvent done = new ManualResetEvent(false);
            using (DXFParserManaged parser = new DXFParserManaged(main.DataBase, main))
            {
                parser.ParsingCompleted = (s, e) => { result = e; done.Set(); };
                Assert.True(parser.parseDXFInput(file, null));
                Assert.True((bool)Wait(done, () => result).Result);
            }
        }

        [Fact]
        public void DxfDrawingIsReadIntoTheJob()
        {
            using (FormMain main = new FormMain())
            using (new Shown(main))
            {
                ReadDrawing(main, WriteDrawing("plan.dxf"));

                ClosedShape outline = main.DataBase.OfType<ClosedShape>().Single();
                Assert.Equal("PARTS", outline.Layer);
                Assert.Equal(50, outline.Bounds.Width, 6);
                Assert.Equal(30, outline.Bounds.Height, 6);
                OpenContour mark = main.DataBase.OfType<OpenContour>().Single();
                Assert.Equal("MARK", mark.Layer);
            }
        }

        [Fact]
        public void DxfLineOnTiltedObjectAxesKeepsItsLength()
        {
            using (FormMain main = new FormMain())
            using (new Shown(main))
            {
                // Extrusion (0.6, 0, 0.8): the object X axis is world Y, at full length.
                List<string> lines = new List<string> { "0", "SECTION", "2", "ENTITIES" };
                lines.AddRange(Line("MARK", 0, 0, 10, 0));
                lines.AddRange(new[] { "210", "0.6", "220", "0", "230", "0.8", "0", "ENDSEC", "0", "EOF" });
                ReadDrawing(main, WriteFile("tilted.dxf", lines.ToArray()));

                DSegment2D line = main.DataBase.OfType<OpenContour>().Single().Segments.Single();
                Assert.Equal(10, DPoint3D.Distance(line.P13D, line.P23D), 6);
            }
        }

        [Fact]
        public void JobIsWrittenToDxfAndReadBack()
        {
            using (FormMain main = new FormMain())
            using (new Shown(main))
            {
                ReadDrawing(main, WriteDrawing("plan.dxf"));
                // The writer writes a file per worksheet: the shapes go on the current one.
                foreach (Entity shape in main.DataBase.ToList())
                    main.DataBase.SetSheetNumber(shape, Globals.WorkSheet);
                // The writer takes the folder up to the last backslash, as on Windows; Mono reads the
                // backslash as a folder separator.
                DXFParserManaged.WriteToDXF(main.DataBase, dir + "\\copy.dxf", false, 1.0);

                main.NewJob();
                ReadDrawing(main, Path.Combine(dir, "copy.dxf"));
                Assert.Equal("PARTS", main.DataBase.OfType<ClosedShape>().Single().Layer);
                Assert.Equal("MARK", main.DataBase.OfType<OpenContour>().Single().Layer);
            }
        }

        [Fact]
        public void JobWrittenToDxfUnderACommaCultureReadsBackAtItsSize()
        {
            using (FormMain main = new FormMain())
            using (new Shown(main))
            {
                List<string> lines = new List<string> { "0", "SECTION", "2", "ENTITIES" };
                lines.AddRange(Line("PARTS", 0, 0, 12.5, 0));
                lines.AddRange(Line("PARTS", 12.5, 0, 12.5, 7.5));
                lines.AddRange(Line("PARTS", 12.5, 7.5, 0, 7.5));
                lines.AddRange(Line("PARTS", 0, 7.5, 0, 0));
                lines.AddRange(new[] { "0", "ENDSEC", "0", "EOF" });
                ReadDrawing(main, WriteFile("plan.dxf", lines.ToArray()));
                foreach (Entity shape in main.DataBase.ToList())
                    main.DataBase.SetSheetNumber(shape, Globals.WorkSheet);

                // A user whose culture writes 2,5: the file still holds 12.5, as do an arc's and a face's values.
                string arc = null, face = null;
                UnderACommaCulture(() =>
                {
                    DXFParserManaged.WriteToDXF(main.DataBase, dir + "\\copy.dxf", false, 1.0);
                    ArtManagedLibrary.OldDXF.DXFArc dxfArc = new ArtManagedLibrary.OldDXF.DXFArc();
                    dxfArc.setRadius(2.5);
                    arc = dxfArc.getDXF();
                    ArtManagedLibrary.OldDXF.DXF3DFace dxfFace = new ArtManagedLibrary.OldDXF.DXF3DFace();
                    dxfFace.setX1(2.5);
                    face = dxfFace.getDXF();
                });
                Assert.Contains(Environment.NewLine + "2.5" + Environment.NewLine, arc);
                Assert.Contains(Environment.NewLine + "2.5" + Environment.NewLine, face);

                main.NewJob();
                ReadDrawing(main, Path.Combine(dir, "copy.dxf"));
                ClosedShape outline = main.DataBase.OfType<ClosedShape>().Single();
                Assert.Equal(12.5, outline.Bounds.Width, 6);
                Assert.Equal(7.5, outline.Bounds.Height, 6);
            }
        }

        [Fact]
        public void JobIsWrittenThroughAPostProcessorDefinition()
        {
            using (FormMain main = new FormMain())
            using (new Shown(main))
            {
                // The definition: a start-of-file character, a start block naming the sheet's material
                // and the job's own variable, and an end block.
                PostProcessorSettings definition = new PostProcessorSettings();
                definition.FileStartReadChar = "%";
                definition.ProgramStartBlock = "(<MATERIAL_NAME>)\nO<JOB>";
                definition.ProgramEndBlock = "M30";
                definition.GlobalVariableDefinitions.Add(new PostProcessorVariable { Name = "JOB", Value = "1234" });
                string post = Path.Combine(dir, "mill.tspost");
                definition.SaveToFile(ref post);

                string output = Path.Combine(dir, "job.nc");
                RunWorkerCompletedEventArgs result = null;
                ManualResetEvent done = new ManualResetEvent(false);
                using (MachineOutput machine = new MachineOutput(main.DataBase, null))
                {
                    machine.RunWorkerCompleted += (s, e) => { result = e; done.Set(); };
                    machine.WriteMachineOutput(output, post, ExportModeEnum.CurrentSheet, false);
                    Assert.True(((ResultParameters)Wait(done, () => result).Result).RetVal);
                    Assert.Equal(new[] { output }, machine.ExportedFilenames);
                }

                string material = Globals.GetWorkSheetMaterial(Globals.WorkSheet).Name;
                Assert.Equal(new[] { "%", "(" + material + ")", "O1234", "M30" }, File.ReadAllLines(output));
            }
        }

        [Fact]
        public void SpindleSpeedIsWrittenInRpmForAnInchPost()
        {
            PostProcessorSettings definition = new PostProcessorSettings();
            definition.UseImperial = true;
            definition.ResetTempVariables();
            definition.SetSpindleSpeed(18000, false);
            Assert.Equal("S18000", definition.ConvertBlockKeysToValues("S<[MIN_SPINDLE_SPEED]>", true).Trim());
        }

        [Fact]
        public void ModalCoordinatesAreWrittenOnlyWhenTheyChange()
        {
            PostProcessorSettings definition = new PostProcessorSettings();
            definition.ModalCoordinate = true;
            definition.BlockDelimiterIndex = BlockDelimiterEnum.Space;
            definition.ResetTempVariables();
            const string block = "G01 <X_POSITION> <Y_POSITION>";

            definition.SetNextXYZ(10, 20, null);
            Assert.Equal("G01 X10 Y20", definition.ConvertBlockKeysToValues(block, true).Trim());
            definition.SetNextXYZ(10, 35, null);
            Assert.Equal("G01 Y35", definition.ConvertBlockKeysToValues(block, true).Trim());
            // A preview shows the values in force without taking them as written.
            Assert.Equal("G01 X10 Y35", definition.ConvertBlockKeysToValues(block, false).Trim());
        }

        [Fact]
        public void AUserDefinedDelimiterIsWrittenAsTyped()
        {
            PostProcessorSettings definition = new PostProcessorSettings();
            definition.BlockDelimiterIndex = BlockDelimiterEnum.UserDef;
            definition.BlockDelimiterDefined = ".";
            definition.ResetTempVariables();
            definition.SetNextXYZ(10, 20, null);
            Assert.Equal("G01.X10.Y20", definition.ConvertBlockKeysToValues("G01..<X_POSITION>.<Y_POSITION>").Trim());
            definition.BlockDelimiterDefined = string.Empty;
            Assert.Equal("G01X10Y20", definition.ConvertBlockKeysToValues("G01<X_POSITION><Y_POSITION>").Trim());
        }

        [Fact]
        public void NestBoundsAreWrittenUnderTheirOwnKeys()
        {
            PostProcessorSettings definition = new PostProcessorSettings();
            definition.BlockDelimiterIndex = BlockDelimiterEnum.Space;
            definition.ResetTempVariables();
            definition.SetNestBounds(new Bounds(10, 20, 0, 110, 70, 0));
            Assert.Equal("X10 Y20 X110 Y70", definition.ConvertBlockKeysToValues("X<NEST_X_MIN> Y<NEST_Y_MIN> X<NEST_X_MAX> Y<NEST_Y_MAX>").Trim());
        }

        [Fact]
        public void AToolsPropertiesAndOptionsAreWrittenByTheirNames()
        {
            PostProcessorSettings definition = new PostProcessorSettings();
            definition.BlockDelimiterIndex = BlockDelimiterEnum.Space;
            definition.ResetTempVariables();
            definition.SetToolParameters(new System.Drawing.Size(6, 4));
            Assert.Equal("T1 D6 H4", definition.ConvertBlockKeysToValues("T1 D<SP_WIDTH> H<OP_HEIGHT>").Trim());
        }

        [Fact]
        public void AMacroSettingThePreviousArcPositionChangesThePreviousPosition()
        {
            Func<string, PostProcessorSettings, PostProcessorSettings> setByMacro = (variable, definition) =>
            {
                MachineOutput machine = new MachineOutput(null, null);
                typeof(MachineOutput).GetField("currentPP", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(machine, definition);
                typeof(MachineOutput).GetMethod("ExportMachSetVariable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(machine, new object[] { variable, "5" });
                return definition;
            };
            PostProcessorSettings x = new PostProcessorSettings();
            x.BlockDelimiterIndex = BlockDelimiterEnum.Space;
            x.ResetTempVariables();
            x.SetPrevXYZ(1, 0, 0);
            x.SetNextXYZ(10, 0, 0);
            Assert.Equal("X10 X5", setByMacro("XPOSITION_ARC_PREV", x).ConvertBlockKeysToValues("X<F_POS> X<N_POS>").Trim());

            // The previous Z, and not the previous X.
            PostProcessorSettings z = new PostProcessorSettings();
            z.BlockDelimiterIndex = BlockDelimiterEnum.Space;
            z.ResetTempVariables();
            z.SetNextXYZ(1, 0, 2);
            Assert.Equal("X1 Z5", setByMacro("ZPOSITION_ARC_PREV", z).ConvertBlockKeysToValues("X<N_POS> Z<Nt_POS>").Trim());
        }

        [Fact]
        public void NumbersAreWrittenWithADotUnderACommaCulture()
        {
            // A user whose culture writes 2,5: the controller still reads 10.5, an arc centre measured from the
            // last point written keeps its fraction, and a material size asked with 3 decimals keeps its value.
            UnderACommaCulture(() =>
            {
                PostProcessorSettings definition = new PostProcessorSettings();
                definition.BlockDelimiterIndex = BlockDelimiterEnum.Space;
                definition.ArcCenterIJK = ArcCenterType.VectorFromStartToCenter;
                definition.ArcI = "I";
                definition.ResetTempVariables();
                var library = new ToolShopDataSet.MaterialLibraryDataTable();
                definition.SetCurrentMaterial(new Material(library.AddMaterialLibraryRow("MDF", 12.5, 2440, 1220, 5, false)));

                definition.SetPrevXYZ(10.5, 0, 0);
                definition.SetNextXYZ(20.25, 0, 0);
                definition.SetNextIJKRB(15.5, 0, 0, 5, 0);
                Assert.Equal("G02 X20.25 I5 (12.500)",
                    definition.ConvertBlockKeysToValues("G02 <X_POSITION> <I_RELATIVE_MIN> (<MATERIAL_THICK:3>)", true).Trim());
            });
        }

        [Fact]
        public void SettingsNumbersAreWrittenWithADotUnderACommaCulture()
        {
            // The old block form names the scale factors and offsets of the settings: a controller still reads 2.5.
            UnderACommaCulture(() =>
            {
                PostProcessorSettings definition = new PostProcessorSettings();
                definition.OffsetX = 2.5f;
                definition.MotionScaleFactorY = 0.5f;
                definition.ResetTempVariables();
                Assert.Equal("G92 X2.5 (0.5) 0",
                    definition.ConvertBlockKeysToValuesOld("G92 X[MOTION_OFFSET_X] ([MOTION_SCALE_FACTOR_Y]) <RESERVED_1>").Trim());
            });
        }
    }
}
