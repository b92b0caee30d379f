using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ArtDataSet;
using ArtSelect;
using ArtTransform;
using CydeDor;
using SettingsData;
using ToolShop;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The select module (009) and the transform module (022) as the main window runs them: its
    /// "SELECT:" and "TRANSFORM:" commands, the ribbon items, and the commands FormSelect hands
    /// back to the main window.
    /// </summary>
    public class SelectTransformTests
    {
        private FormMain main;
        private ArtTSDataBase db;

        /// <summary>
        /// The main window with its modules, made on the test's own thread: FormSelect marshals
        /// layer changes to the window's thread and waits for them.
        /// </summary>
        private IDisposable Start()
        {
            main = new FormMain();
            main.Show();
            // A display of a working size: picking turns world points into its pixels and back.
            Form display = main.Modules["VIEW"];
            display.WindowState = FormWindowState.Normal;
            display.Size = new System.Drawing.Size(800, 600);
            // The camera moves at once, not over the smooth-camera timer's ticks.
            main.Execute("VIEW:REMOVESMOOTHCAMERA\r");
            Application.DoEvents();
            db = main.DataBase;
            return new Closing(main);
        }

        /// <summary>Closes the main window (which also ends the progress windows' thread) and disposes it.</summary>
        private sealed class Closing : IDisposable
        {
            private readonly Form form;

            public Closing(Form form)
            {
                this.form = form;
            }

            public void Dispose()
            {
                form.Close();
                form.Dispose();
            }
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

        private ClosedShape AddSquare(double x, double y, double size)
        {
            ClosedShape shape = new ClosedShape(Square(x, y, size));
            db.Add(shape);
            db.SetSheetNumber(shape, Globals.WorkSheet);
            return shape;
        }

        private Bounds SelectionBounds()
        {
            Bounds bounds = null;
            foreach (Entity entity in db.Selection)
                bounds = bounds == null ? new Bounds(entity.Bounds) : bounds.Combine(entity.Bounds);
            return bounds;
        }

        private static void AssertBounds(Bounds b, double xMin, double yMin, double xMax, double yMax)
        {
            Assert.Equal(xMin, b.XMin, 6);
            Assert.Equal(yMin, b.YMin, 6);
            Assert.Equal(xMax, b.XMax, 6);
            Assert.Equal(yMax, b.YMax, 6);
        }

        /// <summary>
        /// Runs a modal dialog's work: when a dialog of type T opens, fill is called on it from
        /// the dialog's own message loop.
        /// </summary>
        private static void WhenDialogOpens<T>(Action<T> fill, Action open) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog != null)
                {
                    timer.Stop();
                    fill(dialog);
                }
            };
            timer.Start();
            try
            {
                open();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        /// <summary>A control of a module's form or dialog, by its field name.</summary>
        private static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
        }

        [Fact]
        public void BoxSelectsTwoShapesAndInvertsThem()
        {
            using (Start())
            {
                ClosedShape a = AddSquare(0, 0, 10);
                ClosedShape b = AddSquare(20, 0, 10);
                ClosedShape far = AddSquare(100, 100, 10);

                main.Execute("SELECT:" + Constants.SELECT_POINTS + " -5,-5,35,15");

                Assert.Equal(new[] { a, b }.OrderBy(e => e.EntityID), db.Selection.OrderBy(e => e.EntityID));

                main.Execute("SELECT:" + Constants.INVERSE_DRAWING);

                Assert.False(a.IsOutsideShape);
                Assert.False(b.IsOutsideShape);
                Assert.True(far.IsOutsideShape);
            }
        }

        [Fact]
        public void SavedPropertiesKeepTheAttributesInTheirOwnCase()
        {
            using (Start())
            {
                ClosedShape shape = AddSquare(0, 0, 10);
                main.Execute("SELECT:" + Constants.SELECT_ALL);

                // Edit Properties, saved as it opens.
                WhenDialogOpens<DynEditProperties>(dialog => Field<Button>(dialog, "btnOK").PerformClick(),
                    () => Field<ToolStripMenuItem>(main.Modules["SELECT"], "toolStripMenuItemProperties").PerformClick());

                Assert.Equal(new[] { "DefaultProperty1", "DefaultProperty2", "DefaultProperty3" }, shape.Properties.Keys.OrderBy(k => k));
            }
        }

        [Fact]
        public void OpeningEditPropertiesLeavesTheFirstItemsEmptyAttributeEmpty()
        {
            using (Start())
            {
                AddSquare(0, 0, 10);
                AddSquare(20, 0, 10);
                main.Execute("SELECT:" + Constants.SELECT_ALL);
                Entity first = db.Selection[0];
                first.AddPropertyValue("TAG", null);
                db.Selection[1].AddPropertyValue("TAG", "B");

                // Edit Properties, cancelled as it opens.
                WhenDialogOpens<DynEditProperties>(dialog => Field<Button>(dialog, "btnCancel").PerformClick(),
                    () => Field<ToolStripMenuItem>(main.Modules["SELECT"], "toolStripMenuItemProperties").PerformClick());

                Assert.Null(first.Properties["TAG"].Value);
            }
        }

        [Fact]
        public void EditPropertiesListsAnAttributeALaterItemHasNoValueFor()
        {
            using (Start())
            {
                AddSquare(0, 0, 10);
                AddSquare(20, 0, 10);
                main.Execute("SELECT:" + Constants.SELECT_ALL);
                db.Selection[0].AddPropertyValue("TAG", "A");
                db.Selection[1].AddPropertyValue("TAG", null);

                List<string> names = new List<string>();
                WhenDialogOpens<DynEditProperties>(dialog =>
                    {
                        foreach (DataGridViewRow row in Field<DataGridView>(dialog, "dataGridView1").Rows)
                            names.Add(row.Cells["attributeName"].Value as string);
                        Field<Button>(dialog, "btnCancel").PerformClick();
                    },
                    () => Field<ToolStripMenuItem>(main.Modules["SELECT"], "toolStripMenuItemProperties").PerformClick());

                Assert.Contains("TAG", names);
            }
        }

        [Fact]
        public void AnAttributeEditedInEditPropertiesKeepsItsName()
        {
            using (Start())
            {
                ClosedShape shape = AddSquare(0, 0, 10);
                main.Execute("SELECT:" + Constants.SELECT_ALL);

                WhenDialogOpens<DynEditProperties>(dialog =>
                    {
                        foreach (DataGridViewRow row in Field<DataGridView>(dialog, "dataGridView1").Rows)
                            if ((row.Cells["attributeName"].Value as string) == "DefaultProperty1")
                            {
                                row.Cells["modified"].Value = true;
                                row.Cells["attributeValue"].Value = "X";
                            }
                            else if ((row.Cells["attributeName"].Value as string) == "DefaultProperty2")
                                row.Cells["modified"].Value = true;
                        // A new ticked row repeating a ticked name: the later row is written.
                        Field<DataGridView>(dialog, "dataGridView1").Rows.Add(true, "DefaultProperty2", "Y");
                        Field<Button>(dialog, "btnOK").PerformClick();
                    },
                    () => Field<ToolStripMenuItem>(main.Modules["SELECT"], "toolStripMenuItemProperties").PerformClick());

                Assert.Equal("X", shape.Properties["DefaultProperty1"].Value);
                Assert.Equal("Y", shape.Properties["DefaultProperty2"].Value);
                Assert.Equal(3, shape.Properties.Count);
            }
        }

        [Fact]
        public void SelectionMovesRotatesAboutItsCentreAndScales()
        {
            using (Start())
            {
                AddSquare(0, 0, 10);
                AddSquare(20, 0, 10);
                main.Execute("SELECT:" + Constants.SELECT_ALL);

                main.Execute("TRANSFORM:moveselected 10,20,0");
                AssertBounds(SelectionBounds(), 10, 20, 40, 30);

                // A quarter turn about the centre (25, 25) stands the 30 by 10 box upright.
                Globals.NudgeRotation = 90;
                main.Execute("TRANSFORM:rotateselectedcw 0");
                AssertBounds(SelectionBounds(), 20, 10, 30, 40);

                // The scale dialog, at 200 % about its default centre point.
                WhenDialogOpens<DynScale>(dialog =>
                {
                    Field<ComboBox>(dialog, "methodComboBox").SelectedIndex = 0;
                    Field<MaskedTextBox>(dialog, "txtWidth").Text = "200";
                    Field<MaskedTextBox>(dialog, "txtHeight").Text = "200";
                    Field<Button>(dialog, "OKbtn").PerformClick();
                }, () => RibbonItem("scaleRibbonItem").PerformActivate());
                AssertBounds(SelectionBounds(), 15, -5, 35, 55);
            }
        }

        [Fact]
        public void TheTransformMenusScaleOpensTheScaleDialog()
        {
            using (Start())
            {
                AddSquare(0, 0, 10);
                main.Execute("SELECT:" + Constants.SELECT_ALL);

                // Transform, Scale... at 50 % about the dialog's default centre point.
                WhenDialogOpens<DynScale>(dialog =>
                {
                    Field<ComboBox>(dialog, "methodComboBox").SelectedIndex = 0;
                    Field<MaskedTextBox>(dialog, "txtWidth").Text = "50";
                    Field<MaskedTextBox>(dialog, "txtHeight").Text = "50";
                    Field<Button>(dialog, "OKbtn").PerformClick();
                }, () => Field<ToolStripMenuItem>(main.Modules["TRANSFORM"], "scaleToolStripMenuItem").PerformClick());
                AssertBounds(SelectionBounds(), 2.5, 2.5, 7.5, 7.5);
            }
        }

        [Fact]
        public void ARotateByFortyFiveInOffsetModeKeepsTheShapesCentre()
        {
            using (Start())
            {
                AddSquare(20, 20, 10);
                main.Execute("SELECT:" + Constants.SELECT_ALL);

                // The rotate dialog: offset 0,0 from the selection's centre, 45 degrees.
                WhenDialogOpens<DynRotate>(dialog =>
                {
                    Field<RadioButton>(dialog, "offsetRadioButton").Checked = true;
                    Field<MaskedTextBox>(dialog, "xTextBox").Text = "0";
                    Field<MaskedTextBox>(dialog, "yTextBox").Text = "0";
                    Field<TextBox>(dialog, "angleTextBox").Text = "45";
                    Field<Button>(dialog, "okButton").PerformClick();
                }, () => RibbonItem("rotateRibbonItem").PerformActivate());

                // The square turned on its corner about its centre (25, 25).
                double half = 5 * Math.Sqrt(2);
                AssertBounds(SelectionBounds(), 25 - half, 25 - half, 25 + half, 25 + half);
            }
        }

        [Fact]
        public void TheEndOfADragMovesOrCopiesThroughTheTransformModule()
        {
            using (Start())
            {
                AddSquare(0, 0, 10);
                main.Execute("SELECT:" + Constants.SELECT_ALL);

                // What FormSelect hands the main window when a move drag and then a copy drag end.
                main.ProcessStringMessage(Constants.EXMOVE + " DIST 5,0,0");
                AssertBounds(SelectionBounds(), 5, 0, 15, 10);
                main.ProcessStringMessage(Constants.COPYMOVE + " 0,20,0");

                Assert.Equal(new[] { 0.0, 20.0 }, db.EntitiesOnSheetNumber(Globals.WorkSheet).Select(e => Math.Round(e.Bounds.YMin, 6)).OrderBy(y => y));
                Assert.All(db.EntitiesOnSheetNumber(Globals.WorkSheet), e => Assert.Equal(5, e.Bounds.XMin, 6));
            }
        }

        [Fact]
        public void ArrayCopyMakesTwoByThreeWithGaps()
        {
            using (Start())
            {
                AddSquare(0, 0, 10);
                main.Execute("SELECT:" + Constants.SELECT_ALL);

                // Gaps of 5 and 2 between the copies: the pitch is the shape's size plus the gap. Two rows of three columns.
                main.Execute("TRANSFORM:arraycopy 5,2,0,2,3,0");

                List<Bounds> shapes = db.EntitiesOnSheetNumber(Globals.WorkSheet).Select(e => e.Bounds).ToList();
                Assert.Equal(6, shapes.Count);
                HashSet<string> corners = new HashSet<string>(shapes.Select(b => Math.Round(b.XMin, 6) + "," + Math.Round(b.YMin, 6)));
                Assert.Equal(6, corners.Count);
                Assert.Contains("0,0", corners);
                Assert.Equal(new[] { 0.0, 15.0, 30.0 }, shapes.Select(b => Math.Round(b.XMin, 6)).Distinct().OrderBy(x => x));
                Assert.Equal(new[] { 0.0, 12.0 }, shapes.Select(b => Math.Round(b.YMin, 6)).Distinct().OrderBy(y => y));
            }
        }

        [Fact]
        public void CleanupJoinsTwoNearEnds()
        {
            using (Start())
            {
                OpenContour first = new OpenContour(new List<DSegment2D> { new DLine2D(0, 0, 10, 0) });
                OpenContour second = new OpenContour(new List<DSegment2D> { new DLine2D(10.0001, 0, 20, 0) });
                db.Add(first);
                db.Add(second);
                db.SetSheetNumber(first, Globals.WorkSheet);
                db.SetSheetNumber(second, Globals.WorkSheet);
                main.Execute("SELECT:" + Constants.SELECT_ALL);

                // As the CAD editor (016) sends it.
                main.Execute("Transform:SimpleCleanup\n");

                Entity joined = Assert.Single(db.EntitiesOnSheetNumber(Globals.WorkSheet));
                Assert.Equal(0, joined.Bounds.XMin, 6);
                Assert.Equal(20, joined.Bounds.XMax, 6);
            }
        }

        [Fact]
        public void TheLayerBoxListsTheJobsLayersAfterTheStart()
        {
            using (Start())
            {
                ToolStripComboBox layers = Field<ToolStripComboBox>(main.Modules["SELECT"], "comboBoxSelectedLayers");
                // A job of shapes on two layers, saved and opened again after the start.
                db.SetLayer(AddSquare(0, 0, 10), "HOLES");
                db.SetLayer(AddSquare(20, 0, 10), "SLOTS");
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".tslr");
                main.SaveJob(file);
                main.OpenJob(file);
                System.IO.File.Delete(file);

                // The layer library tells the select module of the new layers from other threads.
                DateTime end = DateTime.Now.AddSeconds(10);
                while (layers.Items.Count < db.LayerSet.Count && DateTime.Now < end)
                    Application.DoEvents();
                Assert.Contains("HOLES", db.LayerSet.Keys);
                Assert.Equal(db.LayerSet.Keys.Select(name => name.ToUpper()).OrderBy(name => name), layers.Items.Cast<string>().OrderBy(name => name));
            }
        }

        /// <summary>
        /// Opens the layer manager from the select module's ribbon, shows its Layer tab (the whole
        /// library), runs edit on its grid and clicks Exit, which saves the changes to the job.
        /// </summary>
        private void InLayerManager(Action<DynLayerManager, DataGridView> edit)
        {
            // The data folder, where Exit saves the layer settings.
            System.IO.Directory.CreateDirectory(Globals.ToolShopDir);
            WhenDialogOpens<DynLayerManager>(dialog =>
            {
                Field<TabControl>(dialog, "ctMgrNon").SelectedTab = Field<TabPage>(dialog, "tpMgrLayer");
                edit(dialog, Field<DataGridView>(dialog, "DataGridView_Dock_Style_Layer"));
                // A click on Exit takes the focus from the grid first.
                Button exit = Field<Button>(dialog, "cmExit");
                exit.Focus();
                exit.PerformClick();
            }, () => Field<Qios.DevSuite.Components.QCompositeMenuItem>(main.Modules["SELECT"], "itemLayerManager").PerformActivate());
        }

        [Fact]
        public void TheLayerManagerOpensFromTheRibbonAndMakesALayer()
        {
            using (Start())
            {
                // New adds a row to the empty library; its name cell is clicked and the name typed.
                InLayerManager((dialog, grid) =>
                {
                    Field<Button>(dialog, "exButRflush").PerformClick();
                    grid.CurrentCell = grid.Rows[grid.Rows.Count - 1].Cells["dgvColLayerName"];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = "HOLES";
                });

                Assert.Contains("HOLES", db.LayersLibrary.DataSetGetRows(null).Select(row => row.Name));
            }
        }

        [Fact]
        public void ALayerIsRenamedInTheLayerManagerAndMadeCurrent()
        {
            using (Start())
            {
                ClosedShape shape = AddSquare(0, 0, 10);
                ToolStripComboBox layers = Field<ToolStripComboBox>(main.Modules["SELECT"], "comboBoxSelectedLayers");
                // A layer of the job, with a shape on it, in the library.
                db.LayersLibrary.DataSetAdd(new Layer("HOLES", LayerType.Cutting));
                db.SetLayer(shape, "HOLES");

                // Renamed: its row picked, the rename button clicked and the new name typed; the
                // shapes on the layer move to the new name.
                InLayerManager((dialog, grid) =>
                {
                    grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(row => (string)row.Cells["dgvColLayerName"].Value == "HOLES").Cells["dgvColLayerName"];
                    Field<Button>(dialog, "exButMakeCurrent").PerformClick();
                    grid.EditingControl.Text = "SLOTS";
                });
                Assert.Equal("SLOTS", shape.Layer);
                Assert.False(db.LayerSet.ContainsKey("HOLES"));
                Assert.Contains("SLOTS", layers.Items.Cast<string>());

                // Made current: picked in the select module's layer box with nothing selected; a
                // new shape is drawn on it.
                main.Execute("SELECT:" + Constants.CLEAR_SELECTIONS);
                layers.SelectedItem = "SLOTS";
                Assert.Equal("SLOTS", db.CurrentDefaultLayer);
                Assert.Equal("SLOTS", AddSquare(20, 0, 10).Layer);
            }
        }

        private Qios.DevSuite.Components.Ribbon.QRibbonItem RibbonItem(string name)
        {
            return Field<Qios.DevSuite.Components.Ribbon.QRibbonItem>(main.Modules["TRANSFORM"], name);
        }
    }
}
