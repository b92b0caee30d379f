using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Xml.Serialization;
using CaldaRen;
using CaldaRen.Barcode;
using CaldaRen.Collections.Generic;
using CaldaRen.Dxf;
using Xunit;

namespace Tests
{
    public class CaldaRenTests
    {
        // A small drawing as group code / value pairs: header, a LAYER table, and a line, an arc,
        // a circle, a light polyline and a polyline with two vertices.
        private static readonly string[] Drawing =
        {
            "0", "SECTION", "2", "HEADER", "9", "$ACADVER", "1", "AC1009", "9", "$INSUNITS", "70", "4", "0", "ENDSEC",
            "0", "SECTION", "2", "TABLES", "0", "TABLE", "2", "LAYER", "70", "2",
            "0", "LAYER", "2", "0", "70", "0", "62", "7",
            "0", "LAYER", "2", "CUT", "70", "0", "62", "1",
            "0", "ENDTAB", "0", "ENDSEC",
            "0", "SECTION", "2", "ENTITIES",
            "0", "LINE", "8", "CUT", "10", "0.0", "20", "0.0", "30", "0.0", "11", "10.0", "21", "5.0", "31", "0.0",
            "0", "ARC", "8", "0", "10", "5.0", "20", "5.0", "30", "0.0", "40", "2.5", "50", "0.0", "51", "90.0",
            "0", "CIRCLE", "8", "CUT", "10", "1.0", "20", "2.0", "30", "0.0", "40", "3.0",
            "0", "LWPOLYLINE", "8", "CUT", "90", "2", "70", "1", "10", "0.0", "20", "0.0", "10", "4.0", "20", "0.0",
            "0", "POLYLINE", "8", "CUT", "66", "1", "70", "1",
            "0", "VERTEX", "8", "CUT", "10", "1.0", "20", "1.0", "42", "0.5",
            "0", "VERTEX", "8", "CUT", "10", "2.0", "20", "1.0",
            "0", "SEQEND",
            "0", "ENDSEC", "0", "EOF"
        };

        private static string WriteDrawing(IEnumerable<string> lines)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dxf");
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void DxfReaderReadsEntitiesLayersAndHeader()
        {
            string path = WriteDrawing(Drawing);
            using (var reader = new DxfReader(path, new Dictionary<string, string>()))
            {
                reader.ParseDxfInput();
                Assert.Equal(new[] { "LINE", "ARC", "CIRCLE", "LWPOLYLINE", "POLYLINE", "VERTEX", "VERTEX", "SEQEND" },
                    reader.DxfEntities.Select(e => e.Type).ToArray());
                DxfEntity line = reader.DxfEntities[0];
                Assert.Equal("CUT", line["Layer"]);
                Assert.Equal(10.0, (double)line["X2"]);
                Assert.Equal(5.0, (double)line["Y2"]);
                DxfEntity arc = reader.DxfEntities[1];
                Assert.Equal(2.5, (double)arc["Radius"]);
                Assert.Equal(90.0, (double)arc["EndAngle"]);
                Assert.Equal(3.0, (double)reader.DxfEntities[2]["Radius"]);
                DxfEntity lw = reader.DxfEntities[3];
                Assert.Equal(1, lw["PolylineFlag"]);
                // Vertex pairs of a light polyline have no names: they stay as unknowns, in order.
                Assert.Equal(new[] { "0.0", "0.0", "4.0", "0.0" },
                    lw.Unknowns.Where(u => u.Key == 10 || u.Key == 20).Select(u => u.Value).ToArray());
                Assert.Equal(0.5, (double)reader.DxfEntities[5]["Bulge"]);
                Assert.Equal(2.0, (double)reader.DxfEntities[6]["X"]);

                Assert.Equal(new[] { "0", "CUT" }, reader.DxfTablesOfType("LAYER").Select(l => (string)l["LayerName"]).ToArray());
                Assert.Equal(1, reader.GetLayerTable(reader.DxfTablesOfType("LAYER"), "cut")["Color"]);
                Assert.Equal("4", reader.DxfHeaderSetting("$insunits").Values[0]);
                Assert.Equal("AC1009", reader.DxfHeaderSetting("$ACADVER").Values[0]);
            }
            File.Delete(path);
        }

        [Fact]
        public void DxfReaderReplacesValuesAndSkipsABrokenSection()
        {
            // The unreadable radius of the circle abandons the rest of ENTITIES, but the entities
            // before it are kept; entitiesOnly passes over the header and the tables.
            string[] broken = (string[])Drawing.Clone();
            broken[Array.IndexOf(broken, "3.0")] = "three";
            string path = WriteDrawing(broken);
            var replacements = new Dictionary<string, string> { { "AC1009", "R12" } };
            using (var reader = new DxfReader(path, replacements))
            {
                reader.ParseDxfInput(true);
                Assert.Equal(new[] { "LINE", "ARC" }, reader.DxfEntities.Select(e => e.Type).ToArray());
                Assert.Empty(reader.DxfHeaderList);
                Assert.Empty(reader.DxfTables);
            }
            using (var reader = new DxfReader(path, replacements))
            {
                reader.ParseDxfInput();
                Assert.Equal("R12", reader.DxfHeaderSetting("$ACADVER").Values[0]);
            }
            File.Delete(path);
        }

        [Fact]
        public void DxfReaderReadsDotDecimalsUnderACommaCulture()
        {
            string path = WriteDrawing(Drawing);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (var reader = new DxfReader(path, new Dictionary<string, string>()))
                {
                    reader.ParseDxfInput();
                    Assert.Equal(10.0, (double)reader.DxfEntities[0]["X2"]);
                    Assert.Equal(2.5, (double)reader.DxfEntities[1]["Radius"]);
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(path);
            }
        }

        public static IEnumerable<object[]> Symbologies()
        {
            var texts = new Dictionary<BarcodeSymbology, string>
            {
                { BarcodeSymbology.Code39NC, "CODE39" }, { BarcodeSymbology.Code39C, "CODE39" }, { BarcodeSymbology.Code39, "CODE 39" },
                { BarcodeSymbology.Code39X, "Code39x!" }, { BarcodeSymbology.Code93, "CODE93" }, { BarcodeSymbology.Code93X, "Code93x" },
                { BarcodeSymbology.Code128, "AY123456789B" }, { BarcodeSymbology.Code128B, "AY123456789B" },
                { BarcodeSymbology.GS1_128_UCC128_EAN128, "0195012345678903" }, { BarcodeSymbology.GS1_128_UCC128_CCA, "0195012345678903" },
                { BarcodeSymbology.GS1_128_UCC128_CCB, "0195012345678903" }, { BarcodeSymbology.GS1_128_UCC128_CCC, "0195012345678903" },
                { BarcodeSymbology.Code11NC, "123-45" }, { BarcodeSymbology.Code11C, "123-45" },
                { BarcodeSymbology.CodeEan13, "590123412345" }, { BarcodeSymbology.EAN13, "012345678905" },
                { BarcodeSymbology.CodeEan8, "9638507" }, { BarcodeSymbology.EAN8, "96385074" },
                { BarcodeSymbology.UPCA, "012345678905" }, { BarcodeSymbology.UPCA_plus2, "03600029145212" },
                { BarcodeSymbology.UPCE, "425261" }, { BarcodeSymbology.UPCE_plus2, "42526112" },
                { BarcodeSymbology.UPCExtension2, "12" }, { BarcodeSymbology.UPCExtension5, "52495" },
                { BarcodeSymbology.Codabar, "40156" }, { BarcodeSymbology.ITF, "1234567890" },
                { BarcodeSymbology.Code25InterleavedNC, "12345" }, { BarcodeSymbology.Code25InterleavedC, "12345" },
                { BarcodeSymbology.Code25StandardNC, "12345" }, { BarcodeSymbology.Code25StandardC, "12345" },
                { BarcodeSymbology._1D_Code2Of5Industrial, "12345" },
            };
            // Every member but None (Unknown) is drawn.
            if (texts.Count != Enum.GetValues(typeof(BarcodeSymbology)).Cast<BarcodeSymbology>().Distinct().Count() - 1)
                throw new InvalidOperationException("A symbology has no test text.");
            return texts.Select(t => new object[] { t.Key, t.Value });
        }

        [Theory]
        [MemberData(nameof(Symbologies))]
        public void EachSymbologyDrawsABarcode(BarcodeSymbology symbology, string text)
        {
            using (var image = (Bitmap)BarcodeDrawFactory.GetSymbology(symbology).Draw(text, 30))
            {
                Assert.Equal(30, image.Height);
                int dark = 0;
                for (int x = 0; x < image.Width; x++)
                    if (image.GetPixel(x, 15).GetBrightness() < 0.5f)
                        dark++;
                Assert.InRange(dark, 5, image.Width - 20);
            }
            using (var fitted = BarcodeDrawFactory.GetSymbology(symbology).Draw(text, 40, 50, 160, 200))
            {
                Assert.Equal(50, fitted.Height);
                Assert.InRange(fitted.Width, 160, 200);
            }
        }

        [Fact]
        public void EanAndUpcFollowTheirRules()
        {
            bool[] ean = BarcodeDrawFactory.GetSymbology(BarcodeSymbology.EAN13).Encode("4006381333931");
            Assert.Equal(95, ean.Length);
            // Left guard 101, then the digit 0 from the odd set (0001101) under the parity LGLLGG of 4.
            Assert.Equal("1010001101", string.Concat(ean.Take(10).Select(b => b ? "1" : "0")));
            // UPC-A is EAN-13 with a leading 0; a wrong check digit is refused.
            Assert.Equal(BarcodeDrawFactory.GetSymbology(BarcodeSymbology.EAN13).Encode("0036000291452"),
                BarcodeDrawFactory.GetSymbology(BarcodeSymbology.UPCA).Encode("03600029145"));
            Assert.Throws<ArgumentException>(() => BarcodeDrawFactory.GetSymbology(BarcodeSymbology.EAN13).Encode("4006381333932"));
            Assert.Equal(67, BarcodeDrawFactory.GetSymbology(BarcodeSymbology.EAN8).Encode("9638507").Length);
            Assert.Equal(51, BarcodeDrawFactory.GetSymbology(BarcodeSymbology.UPCE).Encode("425261").Length);
            Assert.Throws<ArgumentException>(() => BarcodeDrawFactory.GetSymbology(BarcodeSymbology.Code39).Encode("a#b"));
            Assert.Throws<ArgumentException>(() => BarcodeDrawFactory.GetSymbology(BarcodeSymbology.None));
        }

        [Fact]
        public void CodabarTakesItsOwnStartAndStopLetters()
        {
            BarcodeDraw codabar = BarcodeDrawFactory.GetSymbology(BarcodeSymbology.Codabar);
            // A to D, in either case, each have their own bars; text without them goes between A and A.
            Assert.Equal(codabar.Encode("A40156B"), codabar.Encode("a40156b"));
            Assert.NotEqual(codabar.Encode("A40156B"), codabar.Encode("C40156D"));
            Assert.Equal(codabar.Encode("A40156A"), codabar.Encode("40156"));
        }

        [Fact]
        public void CodabarDrawsTheStandardBars()
        {
            // A, 4, 0, 1, 5, 6, A: 1 wide element (3 modules) per set bit of b s b s b s b, one space between.
            Assert.Equal("101110001000101011101000101010100011101010111000101110101000101000101011101011100010001",
                string.Concat(BarcodeDrawFactory.GetSymbology(BarcodeSymbology.Codabar).Encode("40156").Select(b => b ? "1" : "0")));
        }

        [Fact]
        public void SerializableDictionaryRoundTrips()
        {
            var dictionary = new SerializableDictionary<int, string>(new Dictionary<int, string> { { 1, "one" }, { 7, "seven" } });
            var serializer = new XmlSerializer(typeof(SerializableDictionary<int, string>));
            var xml = new StringWriter();
            serializer.Serialize(xml, dictionary);
            var back = (SerializableDictionary<int, string>)serializer.Deserialize(new StringReader(xml.ToString()));
            Assert.Equal(dictionary.OrderBy(p => p.Key), back.OrderBy(p => p.Key));

            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, dictionary);
            stream.Position = 0;
            var binary = (SerializableDictionary<int, string>)new BinaryFormatter().Deserialize(stream);
            Assert.Equal("seven", binary[7]);
        }

        [Fact]
        public void BinarySerializationStringRoundTrips()
        {
            var dictionary = new SerializableDictionary<int, string>(new Dictionary<int, string> { { 1, "one" }, { 7, "seven" } });
            string text = BinarySerialization.SerializeObj((object)dictionary);
            Assert.Equal("seven", BinarySerialization.DeserializeString<SerializableDictionary<int, string>>(text)[7]);
        }

        [Fact]
        public void MacroHelperFollowsConditionsAndOperatorOrder()
        {
            Assert.Equal("7", MacroHelper.DoQuerySequences("1+2*3"));
            Assert.Equal("10", MacroHelper.DoQuerySequences("8-5+7"));
            Assert.Equal("X5", MacroHelper.DoQuerySequences("X-5+10"));
            Assert.True(MacroHelper.IF("A=B OR B=B"));
            var vars = new Dictionary<string, string> { { "[T]", "5" } };
            var lines = new[] { "IF [T]=5", "five", "IF NOT [T]=5", "other", "ENDIF", "IF [T]=6", "six", "IF NOT [T]=6", "not six", "ENDIF" };
            Assert.Equal(new[] { "five", "not six" }, MacroHelper.ParseStringArray(lines, ref vars).ToArray());
        }

        [Fact]
        public void CGmGeometryHandlesNullAndCollinearLines()
        {
            CGmPoint point = new CGmPoint(1, 2, 0);
            Assert.False(point == null);
            Assert.True(point != null);
            var a = new CGmLine();
            a.Set(0, 0, 0, 4, 0, 0);
            var b = new CGmLine();
            b.Set(2, 0, 0, 6, 0, 0);
            var crossing = new CGmPoint();
            Assert.Equal(EnIntersec.GM_COLLINEAR, a.GetIntersection(ref b, ref crossing));
        }

        [Fact]
        public void LicenceGateRefusesWithoutALicence()
        {
            using (var dialog = new PrintPreviewDialog())
                Assert.Null(LicenceSecurity.GetScrambledDelegate("ButtonClick", dialog, "printPreviewControl2"));
        }

        [Fact]
        public void PartiallyOrderedSetKeepsItsMinimumsAndRefusesCycles()
        {
            var set = new PartiallyOrderedSet<string>();
            foreach (var item in new[] { "a", "b", "c", "d" })
                set.Add(item);
            set.AddConnection("a", "b");
            set.AddConnection("b", "c");
            set.AddConnection("a", "c"); // already implied
            Assert.Equal(new[] { "a", "d" }, set.MinimumValues.OrderBy(v => v));
            Assert.Throws<ArgumentException>(() => set.AddConnection("c", "a"));
            Assert.Throws<ArgumentException>(() => set.Add("a"));
            Assert.Throws<ArgumentException>(() => set.Remove("b"));
            Assert.True(set.Remove("a"));
            Assert.Equal(new[] { "b", "d" }, set.MinimumValues.OrderBy(v => v));
        }

        [Fact]
        public void ProximityNetLayersNodesByHops()
        {
            var net = new ProximityNet<string>();
            var names = new[] { "c", "1a", "1b", "2", "3" };
            var nodes = names.ToDictionary(v => v, v => new ProximityNet<string>.Node { Value = v });
            nodes["c"].ConnectTo(nodes["1a"]);
            nodes["c"].ConnectTo(nodes["1b"]);
            nodes["1a"].ConnectTo(nodes["2"]);
            nodes["1b"].ConnectTo(nodes["2"]);
            nodes["2"].ConnectTo(nodes["3"]);
            nodes["3"].ConnectTo(nodes["c"]);
            nodes["c"].ConnectTo(nodes["1a"]); // already linked: no second entry
            net.Centre = nodes["c"];
            net.CalculateDistances();
            Assert.Equal(new int?[] { 0, 1, 1, 2, 1 }, names.Select(n => nodes[n].Distance).ToArray());
            Assert.Equal(3, nodes["c"].Siblings.Count);
            Assert.Equal(5, net.GetAllNodes().Count);
            net.ClearDistances();
            Assert.All(nodes.Values, n => Assert.Null(n.Distance));
        }

        [Fact]
        public void TrueTypeTextBecomesClosedOutlines()
        {
            string substitute = string.Empty;
            double length;
            List<CydeDor.DSegment2D> outline = TrueTypeFont.GetTextOutLine("L", "DejaVu Sans", FontStyle.Regular,
                0, 0, 0, 0, 10, ReferenceLocation.BL, ref substitute, out length);
            // The L is one closed contour of six lines standing on the baseline, as tall as the T.
            Assert.Equal(6, outline.Count);
            for (int i = 0; i < outline.Count; i++)
            {
                CydeDor.DSegment2D next = outline[(i + 1) % outline.Count];
                Assert.Equal(outline[i].P2.X, next.P1.X, 6);
                Assert.Equal(outline[i].P2.Y, next.P1.Y, 6);
            }
            Assert.Equal(0, outline.Min(s => s.P1.Y), 1);
            Assert.Equal(10, outline.Max(s => s.P1.Y), 1);
            Assert.InRange(length, outline.Max(s => s.P1.X), 10);

            // Aligned top right, the text hangs left of and below the insertion point.
            List<CydeDor.DSegment2D> topRight = TrueTypeFont.GetTextOutLine("LO", "DejaVu Sans", FontStyle.Regular,
                0, 0, 0, 0, 10, ReferenceLocation.TR, ref substitute, out length);
            Assert.InRange(topRight.Max(s => s.P1.X), -1.5, 0);
            Assert.InRange(topRight.Min(s => s.P1.Y), -10.3, -10); // the O dips below the baseline
            Assert.True(topRight.Count > 20); // the O's curves come out as many short lines
        }

        // An SHX shapes file: shape 0 names the font (above 10, below 2), L and T are drawn with
        // pen up/down, an (x, y) move and length/direction vectors.
        private static byte[] ShapesFile()
        {
            var shapes = new List<KeyValuePair<ushort, byte[]>>
            {
                new KeyValuePair<ushort, byte[]>(0, new byte[] { (byte)'T', 0, 10, 2, 0, 0 }),
                new KeyValuePair<ushort, byte[]>('L', new byte[] { 0, 2, 8, 0, 10, 1, 0xAC, 0x60, 2, 0x20, 0 }),
                new KeyValuePair<ushort, byte[]>('T', new byte[] { 0, 2, 8, 0, 10, 1, 0x80, 2, 0x48, 1, 0xAC, 2, 0x60, 0 }),
            };
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(System.Text.Encoding.ASCII.GetBytes("AutoCAD-86 shapes 1.0\r\n\x1A"));
            writer.Write((ushort)0);
            writer.Write((ushort)'T');
            writer.Write((ushort)shapes.Count);
            foreach (var shape in shapes)
            {
                writer.Write(shape.Key);
                writer.Write((ushort)shape.Value.Length);
            }
            foreach (var shape in shapes)
                writer.Write(shape.Value);
            return stream.ToArray();
        }

        [Fact]
        public void ShxTextBecomesStrokes()
        {
            // The SHX folder under the program is a hidden string; with the id as text the file
            // is looked for at the program folder + "-17852185" + the font name.
            string path = Path.GetDirectoryName(Application.ExecutablePath) + "-17852185" + "cadtest.shx";
            File.WriteAllBytes(path, ShapesFile());
            try
            {
                string substitute = string.Empty;
                double length;
                List<CydeDor.DSegment2D> strokes = TrueTypeFont.GetTextOutLine("LL", "cadtest.shx", FontStyle.Regular,
                    0, 0, 0, 0, 10, ReferenceLocation.BL, ref substitute, out length);
                Assert.Equal(16, length, 6);
                Assert.Equal(new[] { "0,10-0,0", "0,0-6,0", "8,10-8,0", "8,0-14,0" },
                    strokes.Select(s => s.P1.X + "," + s.P1.Y + "-" + s.P2.X + "," + s.P2.Y).ToArray());
                Assert.Throws<FileNotFoundException>(() => TrueTypeFont.GetTextOutLine("L", "missing.shx", FontStyle.Regular,
                    0, 0, 0, 0, 10, ReferenceLocation.BL, ref substitute, out length));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ProgressReporterFollowsABackgroundWorker()
        {
            using (var owner = new Form())
            {
                owner.Show();
                var worker = new BackgroundWorker { WorkerReportsProgress = true };
                IProgressReporter reporter = ProgressReporter.LinkToBW("CaldaRenTests", worker, true, true);
                Assert.Same(reporter, ProgressReporter.GetProgressByKey("CaldaRenTests", false));
                worker.DoWork += (s, e) => worker.ReportProgress(40, "Reading");
                worker.RunWorkerAsync();
                for (int i = 0; i < 100 && reporter.Progress != 40; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.Equal(40, reporter.Progress);
                Assert.Equal("Reading", reporter.ProgressText);
                ProgressReporter.Close("CaldaRenTests");
                Assert.True(reporter.IsDisposed);
                Assert.Null(ProgressReporter.GetProgressByKey("CaldaRenTests", false));
                // Closing the first open form ends the reporters' thread.
                owner.Close();
            }
        }

        [Fact]
        public void ProgressReporterCloseAllClosesEveryWindow()
        {
            using (var owner = new Form())
            {
                owner.Show();
                IProgressReporter first = ProgressReporter.GetProgressByKey("CaldaRenTests1", true);
                IProgressReporter second = ProgressReporter.GetProgressByKey("CaldaRenTests2", true);
                ProgressReporter.CloseAll();
                Assert.True(first.IsDisposed);
                Assert.True(second.IsDisposed);
                Assert.Null(ProgressReporter.GetProgressByKey("CaldaRenTests2", false));
                owner.Close();
            }
        }

        [Fact]
        public void MouseSimulatorRefreshCursorLeavesTheCursorWhereItWas()
        {
            CaldaRen.EventManagers.MouseSimulator.SetCursorPosition(new Point(100, 100));
            CaldaRen.EventManagers.MouseSimulator.RefreshCursor();
            CaldaRen.EventManagers.MouseSimulator.RefreshCursor();
            Assert.Equal(new Point(100, 100), Cursor.Position);
        }

        [Fact]
        public void XmlSerializationReadsBackPrintingSettings()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                var list = new List<PrintingSettings> { new PrintingSettings(), new PrintingSettings() };
                list[0].PrinterName = "First";
                list[1].PrinterName = "Second";
                XmlSerialization.SerializeObj(list, path);
                List<PrintingSettings> read = XmlSerialization.DeserializeObj<List<PrintingSettings>>(path);
                Assert.Equal(new[] { "First", "Second" }, read.Select(p => p.PrinterName).ToArray());
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
