using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Windows.Forms;
using ArtDataSet;
using CaldaRen;
using CydeDor;
using SettingsData.Toolpathing;
using ToolShop;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The job database (012) through the main window's File commands: a job saved and opened
    /// again in each format, an older file read, an undone change, the layer library's lookups.
    /// </summary>
    public class ArtDataSetTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ArtDataSetTests_" + Guid.NewGuid().ToString("N"));

        public ArtDataSetTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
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

        private static ClosedShape Shape(double x, double y, string layer)
        {
            ClosedShape shape = new ClosedShape(Square(x, y, 10));
            shape.Layer = layer;
            return shape;
        }

        /// <summary>
        /// Shapes on two layers (one moved), a group of two, a text of two letters and a profile
        /// tool path on the first shape.
        /// </summary>
        private static void BuildJob(ArtTSDataBase db, bool withText = true)
        {
            ClosedShape first = Shape(0, 0, "CUT");
            db.Add(first);
            db.Move(first, 2, 3, 0);
            ClosedShape second = Shape(20, 0, "MARK");
            ClosedShape third = Shape(40, 0, "CUT");
            db.Add(second);
            db.Add(third);
            db.Group(second, third);

            List<DSegment2D> letters = Square(60, 0, 4).Concat(Square(66, 0, 4)).ToList();
            if (withText)
                db.Add(new SimpleText("AB", "Arial", FontStyle.Regular, "TEXT", letters, 0, 0, 1, 4, 10, new DPoint2D(60, 0), ReferenceLocation.BL));

            ClosedToolPath path = new ClosedToolPath(first);
            path.AddRange(Square(-1, -1, 12));
            path.Strategy = new ToolpathingStrategy();
            db.AddToolPath(path, first);
        }

        private static void AssertSameJob(ArtTSDataBase expected, ArtTSDataBase actual)
        {
            Assert.Equal(expected.Count(), actual.Count());
            Assert.Equal(expected.LayerSet.Keys.OrderBy(k => k), actual.LayerSet.Keys.OrderBy(k => k));
            foreach (Entity e in expected)
            {
                Entity a = actual.Single(x => x.EntityID == e.EntityID);
                Assert.Equal(e.GetType(), a.GetType());
                Assert.Equal(e.Layer, a.Layer);
                Assert.Equal(e.DX, a.DX);
                Assert.Equal(e.DY, a.DY);
                Assert.Equal(e.RawSegments.Count, a.RawSegments.Count);
                Assert.Equal(e.Bounds.XMin, a.Bounds.XMin, 6);
                Assert.Equal(e.Bounds.YMax, a.Bounds.YMax, 6);
                Assert.Equal(e.GetRawToolPaths().Count, a.GetRawToolPaths().Count);
                for (int i = 0; i < e.GetRawToolPaths().Count; i++)
                    Assert.Equal(e.GetRawToolPaths()[i].Count, a.GetRawToolPaths()[i].Count);
            }
            Group group = Assert.Single(actual.Groups);
            Assert.Equal(expected.Groups.Single().Entities.Select(x => x.EntityID).OrderBy(x => x), group.Entities.Select(x => x.EntityID).OrderBy(x => x));
            SimpleText text = actual.OfType<SimpleText>().Single();
            Assert.Equal("AB", text.Text);
            Assert.Equal(2, text.LetterShapes.Count);
            Assert.Equal(expected.CutOrder.Count(), actual.CutOrder.Count());
        }

        [Theory]
        [InlineData("job.tslr")]   // protobuf
        [InlineData("job.tsl")]    // BinaryFormatter
        public void SavedJobOpensWhole(string name)
        {
            using (FormMain main = new FormMain())
            {
                ArtTSDataBase db = main.DataBase;
                BuildJob(db);
                string file = Path.Combine(folder, name);
                main.SaveJob(file);

                using (FormMain other = new FormMain())
                {
                    other.OpenJob(file);
                    AssertSameJob(db, other.DataBase);
                }

                int count = db.Count();
                main.NewJob();
                Assert.Empty(db);
                main.OpenJob(file);
                Assert.Equal(count, db.Count());
            }
        }

        [Fact]
        public void SoapJobOpensWhole()
        {
            using (FormMain main = new FormMain())
            using (FormMain other = new FormMain())
            {
                BuildJob(main.DataBase);
                string file = Path.Combine(folder, "job.xml");
                using (FileStream stream = File.Create(file))
                    SoapFormatter().Serialize(stream, SaveData("ArtDataSet.SaveFileTypes.SaveDatabaseFormat_1_6_0", main.DataBase));

                other.OpenJob(file);
                AssertSameJob(main.DataBase, other.DataBase);
                Assert.All(SettingsData.Globals.GetWorkSheets(), n => Assert.NotNull(SettingsData.Globals.GetWorkSheetMaterial(n)));
            }
        }

        [Fact]
        public void OlderJobFileIsRead()
        {
            using (FormMain main = new FormMain())
            using (FormMain other = new FormMain())
            {
                // The 1.5.1 format has no texts.
                BuildJob(main.DataBase, false);
                string file = Path.Combine(folder, "old.tsl");
                using (FileStream stream = File.Create(file))
                using (GZipStream zip = new GZipStream(stream, CompressionMode.Compress))
                    new BinaryFormatter().Serialize(zip, SaveData("ArtDataSet.SaveFileTypes.SaveDatabaseFormat_1_5_1", main.DataBase));

                other.OpenJob(file);
                Assert.Equal(main.DataBase.Count(), other.DataBase.Count());
                ClosedShape moved = other.DataBase.OfType<ClosedShape>().Single(e => e.DX == 2);
                Assert.Equal(3, moved.DY);
                Assert.Single(moved.GetClosedToolPaths());
                Assert.Single(other.DataBase.Groups);
            }
        }

        [Fact]
        public void DamagedJobFileOnOpenLeavesTheJobAsItWas()
        {
            using (FormMain main = new FormMain())
            {
                BuildJob(main.DataBase);
                int count = main.DataBase.Count();
                string file = Path.Combine(folder, "job.tslr");
                main.SaveJob(file);
                byte[] saved = File.ReadAllBytes(file);
                File.WriteAllBytes(file, saved.Take(saved.Length / 2).ToArray());
                // The message the open shows is closed, its caption noted.
                List<string> messages = new List<string>();
                Timer closer = new Timer { Interval = 100 };
                closer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => { messages.Add(f.Text); f.Close(); });
                closer.Start();

                main.OpenJob(file);

                closer.Stop();
                Assert.Equal(new[] { "Open" }, messages);
                Assert.Equal(count, main.DataBase.Count());
            }
        }

        [Fact]
        public void FailedProtobufSaveKeepsTheFileSavedBefore()
        {
            using (FormMain main = new FormMain())
            {
                BuildJob(main.DataBase);
                string file = Path.Combine(folder, "job.tslr");
                main.SaveJob(file);
                byte[] saved = File.ReadAllBytes(file);
                // A colour the protobuf format has no contract for: this save fails.
                main.DataBase.First().AddPropertyValue("Colour", Color.Red);

                Assert.Throws<SerializationException>(() => main.SaveJob(file));
                Assert.Equal(saved, File.ReadAllBytes(file));
            }
        }

        /// <summary>The SOAP formatter the database reads with (its assembly is not referenced by the tests).</summary>
        private static IFormatter SoapFormatter()
        {
            return (IFormatter)Activator.CreateInstance(Type.GetType("System.Runtime.Serialization.Formatters.Soap.SoapFormatter, System.Runtime.Serialization.Formatters.Soap, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", true));
        }

        /// <summary>The save formats are built by the database itself (internal constructors).</summary>
        private static object SaveData(string typeName, ArtTSDataBase db)
        {
            Type type = typeof(ArtTSDataBase).Assembly.GetType(typeName, true);
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(ArtTSDataBase) }, null).Invoke(new object[] { db });
        }

        [Fact]
        public void UndoPutsBackMovedAndRelayeredEntities()
        {
            using (FormMain main = new FormMain())
            {
                ArtTSDataBase db = main.DataBase;
                ClosedShape shape = Shape(0, 0, "CUT");
                db.Add(shape);
                List<DatabaseChangedEventArgs> events = new List<DatabaseChangedEventArgs>();
                db.DataChanged += (s, e) => events.Add(e);

                db.Move(shape, 5, -2, 0);
                Assert.Equal(5, shape.Bounds.XMin, 6);
                db.SetLayer(shape, "MARK");
                Assert.Equal("MARK", shape.Layer);

                db.Undo();
                Assert.Equal("CUT", shape.Layer);
                db.Undo();
                Assert.Equal(0, shape.DX);
                Assert.Equal(0, shape.Bounds.XMin, 6);
                Assert.Contains(events, e => e.IsUndo && e.ChangeRecord.Type == ChangeType.Move);
                db.Undo();
                Assert.Empty(db);
                Assert.Throws<ApplicationException>(() => db.Undo());
            }
        }

        [Fact]
        public void UndoOfRotatedShapeTurnsItsHoleBack()
        {
            using (FormMain main = new FormMain())
            {
                ArtTSDataBase db = main.DataBase;
                ClosedShape outer = new ClosedShape(Square(0, 0, 20)) { Layer = "CUT" };
                ClosedShape hole = new ClosedShape(Square(5, 5, 4)) { Layer = "CUT", IsOutsideShape = false };
                outer.Holes.Add(hole);
                hole.ParentShape = outer;
                db.Add(outer);

                db.Rotate(outer, 0, 0, Math.PI / 2);
                Assert.Equal(-9, hole.Bounds.XMin, 6);
                db.Undo();
                Assert.Equal(5, hole.Bounds.XMin, 6);
                Assert.Equal(0, outer.DTheta);
            }
        }

        [Fact]
        public void ScaleTellsListenersTheScaledBounds()
        {
            using (FormMain main = new FormMain())
            {
                ArtTSDataBase db = main.DataBase;
                ClosedShape shape = Shape(0, 0, "CUT");
                db.Add(shape);
                List<double> seen = new List<double>();
                db.DataChanged += (s, e) => seen.Add(shape.Bounds.XMax);

                db.ScaleEntity(shape, new DPoint3D(2, 2, 1));
                Assert.Equal(15, shape.Bounds.XMax, 6);
                Assert.Equal(15, seen.Last(), 6);
            }
        }

        [Fact]
        public void LayerChangingHandlerCanRefuseTheNewLayer()
        {
            ClosedShape shape = Shape(0, 0, "CUT");
            object asked = null;
            shape.LayerChanging += (s, e) => { asked = e.Value; e.Cancel = true; };

            shape.Layer = "MARK";
            Assert.Equal("MARK", asked);
            Assert.Equal("CUT", shape.Layer);
        }

        [Fact]
        public void WindowSelectionTogglesAGroupOfTwo()
        {
            using (FormMain main = new FormMain())
            {
                ArtTSDataBase db = main.DataBase;
                ClosedShape first = Shape(0, 0, "CUT");
                ClosedShape second = Shape(20, 0, "CUT");
                db.Add(first);
                db.Add(second);
                Group group = db.Group(first, second);
                db.UnSelectAll();

                // A box round both shapes, seen from above, added to the selection.
                db.SelectFrustrum(
                    new DPoint3D(-10, 20, 10), new DPoint3D(40, 20, 10), new DPoint3D(-10, -10, 10), new DPoint3D(40, -10, 10),
                    new DPoint3D(-10, 20, -10), new DPoint3D(40, 20, -10), new DPoint3D(-10, -10, -10), new DPoint3D(40, -10, -10),
                    true, first.SheetNumber);
                Assert.True(db.IsSelected(group));
            }
        }

        [Fact]
        public void ToolPathWithoutLeadoutOrToolGivesItsLeadinAndEnd()
        {
            using (FormMain main = new FormMain())
            {
                ClosedShape shape = Shape(0, 0, "CUT");
                // Made without lead-out parameters: the lead-in is worked out, with no lead-out.
                Type type = ToolTypeBuilder.GenerateToolType(new List<ToolParameter> { ToolParameter.ToolName, ToolParameter.CutWidth, ToolParameter.HasLeadin, ToolParameter.HasLeadout }, 1);
                object tool = Activator.CreateInstance(type);
                type.GetProperty(ToolParameter.CutWidth.Name).SetValue(tool, 2.0);
                ClosedToolPath path = new ClosedToolPath(Square(-1, -1, 12), shape, new LeadinParameters { Type = LeadinType.LineTangent, Length = 5, Angle = 90 }, 0, 6, false) { Strategy = new ToolpathingStrategy { MainTool = tool } };
                Assert.Single(path.LeadinSegments);
                Assert.Null(path.LeadoutSegments);

                // No main tool: no overburn, so the cut ends where it starts.
                ClosedToolPath plain = new ClosedToolPath(Square(-1, -1, 12), shape, new LeadinParameters(), 0, 6, false) { Strategy = new ToolpathingStrategy() };
                Assert.Equal(5, plain.EndPoint.X, 6);
                Assert.Equal(-1, plain.EndPoint.Y, 6);
            }
        }

        [Fact]
        public void ToolPathLengthFollowsItsSegments()
        {
            ClosedToolPath path = new ClosedToolPath(Shape(0, 0, "CUT"));
            path.AddRange(Square(0, 0, 10));
            Assert.Equal(40, path.Length2D, 6);
            path.AddRange(Square(0, 0, 5));
            Assert.Equal(60, path.Length2D, 6);
            path.RemoveRange(0, 4);
            Assert.Equal(20, path.Length2D, 6);
        }

        [Fact]
        public void LayerLibraryRowSetsNewLayerAndCurrentJob()
        {
            using (FormMain main = new FormMain())
            {
                ArtTSDataBase db = main.DataBase;
                SafeLayersLibrary library = db.LayersLibrary;
                // Unlocked, shapes inverted.
                library.DataSetAdd(new Layer("INV", LayerType.Cutting, true, false, true, false, true, "", "STEEL", 3));
                db.Add(Shape(0, 0, "INV"));
                Assert.True(db.LayerSet["INV"].InvertShapes);
                Assert.False(db.LayerSet["INV"].Locked);

                library.DataSetSetLayerCurrentJob("INV", "STEEL", 3, true);
                Assert.True(library.DataSetFind("INV", "STEEL", 3).CurrentJob);
            }
        }

        [Fact]
        public void LayerLibraryFindsLayersByNameMaterialAndThickness()
        {
            using (FormMain main = new FormMain())
            {
                SafeLayersLibrary library = main.DataBase.LayersLibrary;
                library.DataSetAdd(new Layer("Cut", LayerType.Cutting, true, false, true, false, false, "", "STEEL", 3));
                library.DataSetAdd(new Layer("Cut", LayerType.Cutting, true, false, true, false, false, "", "", 5));
                library.DataSetAdd(new Layer("Cut", LayerType.Cutting, true, false, true, false, false, "", "WOOD", 5));

                Assert.Equal(3, library.DataSetFindByLayer("cut").Length);
                Assert.NotNull(library.DataSetFind("cut", "steel", 3));
                Assert.Null(library.DataSetFind("cut", "steel", 5));

                bool exact;
                Assert.Equal("WOOD", library.DataSetFindMostAppropriateRow("Cut", "WOOD", 5, out exact).Material);
                // No row for aluminium: the row without a material wins over other materials.
                Assert.Equal("", library.DataSetFindMostAppropriateRow("Cut", "ALUMINIUM", 5, out exact).Material);
                Assert.Null(library.DataSetFindMostAppropriateRow("Engrave", "WOOD", 5, out exact));
            }
        }
    }
}
