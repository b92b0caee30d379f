using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ArtCad;
using ArtDataSet;
using AxVECAD_OCXLib;
using CydeDor;
using Qios.DevSuite.Components.Ribbon;
using ToolShop;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The CAD editor (016) on the VeCAD control's stand-in, reached from the main window's ribbon.
    /// </summary>
    public class ArtCadTests
    {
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

        /// <summary>The main window's ribbon item the editor merged into it.</summary>
        private static QRibbonItem RibbonItem(FormMain main, string title)
        {
            return main.Controls.OfType<QRibbon>().Single().Controls.OfType<QRibbonPage>()
                .SelectMany(page => page.Items.OfType<QRibbonPanel>())
                .SelectMany(panel => panel.Items.OfType<QRibbonItem>())
                .First(item => item.Title == title);
        }

        /// <summary>
        /// Runs the ribbon command; once the editor is up, does what the user does there, on the
        /// editor and its CAD control. A failure there empties the drawing and closes the editor,
        /// so that the modal editor does not stay open, and is thrown when the command returns.
        /// Mono raises Idle on the progress window's thread too: only this thread's loop acts.
        /// </summary>
        private static void RunInEditor(FormMain main, string title, Action<FormArtCad, AxVecad> inEditor)
        {
            Exception failure = null;
            System.Threading.Thread thread = System.Threading.Thread.CurrentThread;
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                if (System.Threading.Thread.CurrentThread != thread)
                    return;
                FormArtCad editor = Application.OpenForms.OfType<FormArtCad>().FirstOrDefault(form => form.Visible);
                if (editor == null)
                    return;
                Application.Idle -= idle;
                AxVecad cad = (AxVecad)editor.Controls.Find("VeCAD", true)[0];
                try
                {
                    inEditor(editor, cad);
                }
                catch (Exception ex)
                {
                    failure = ex;
                    cad.SelectEntity(0, 1);
                    cad.SelErase();
                    editor.Close();
                }
            };
            Application.Idle += idle;
            main.Activate();
            try
            {
                RibbonItem(main, title).PerformActivate();
            }
            finally
            {
                Application.Idle -= idle;
            }
            if (failure != null)
                throw new Exception("In the editor: " + failure.Message, failure);
        }

        private static void AcceptParts(FormArtCad editor)
        {
            ((ToolStrip)editor.Controls.Find("acceptToolStrip", true)[0]).Items["acceptToolStripButton"].PerformClick();
        }

        [Fact]
        public void ModifyShapesLoadsTheSelectionAndAcceptPartsBringsBackALineAddedThere()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                ArtTSDataBase job = main.DataBase;
                ClosedShape first = new ClosedShape(Square(0, 0, 10));
                ClosedShape second = new ClosedShape(Square(20, 0, 10));
                job.Add(first);
                job.Add(second);
                job.SelectItem(first);
                job.SelectItem(second);

                int linesLoaded = 0;
                RunInEditor(main, "Modify Shapes", (editor, cad) =>
                {
                    linesLoaded = cad.CountEntities();
                    cad.AddLine(40, 0, 0, 50, 5, 0);
                    AcceptParts(editor);
                });

                Assert.Equal(8, linesLoaded);
                Assert.Equal(3, job.Count);
                Assert.DoesNotContain(first, job.Entities);
                Entity line = job.Entities.Single(entity => entity.Segments.Count == 1);
                Assert.Equal(40, line.Segments[0].P1.X, 6);
                Assert.Equal(50, line.Segments[0].P2.X, 6);
                Assert.Equal(5, line.Segments[0].P2.Y, 6);
            }
        }

        [Fact]
        public void CreateShapesAddsAnArcDrawnThereAndKeepsTheJob()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                ArtTSDataBase job = main.DataBase;
                ClosedShape shape = new ClosedShape(Square(0, 0, 10));
                job.Add(shape);
                job.SelectItem(shape);

                RunInEditor(main, "Create Shapes", (editor, cad) =>
                {
                    cad.AddArc(50, 20, 0, 5, 30, 90);
                    AcceptParts(editor);
                });

                Assert.Equal(2, job.Count);
                Assert.Contains(shape, job.Entities);
                DArc2D arc = Assert.IsAssignableFrom<DArc2D>(job.Entities.Single(entity => entity != shape).Segments.Single());
                Assert.Equal(50, arc.Centre.X, 6);
                Assert.Equal(20, arc.Centre.Y, 6);
                Assert.Equal(5, arc.Radius, 6);
                Assert.Equal(30, arc.StartAngleInDegrees, 6);
                Assert.Equal(90, arc.IncludedAngleInDegrees, 6);
            }
        }
    }
}
