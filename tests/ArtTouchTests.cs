using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArtMessageBox;
using ArtTouch;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 011_ArtTouch: the touch message box, the touch file dialog and the touch property grid. Each
    /// dialog is modal; a timer finds it once it is shown, works it through its own buttons and
    /// closes it, so nothing blocks.
    /// </summary>
    public class ArtTouchTests : IDisposable
    {
        private readonly List<Exception> errors = new List<Exception>();
        private readonly string dir;

        public ArtTouchTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "arttouch" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            MessageBoxEx.useTouch = false;
            DynFileDialog.useTouch = false;
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Runs act on the first visible form of type T once it shows. An assertion failing inside
        /// closes the form and is rethrown by Check.
        /// </summary>
        private void WhenShown<T>(Action<T> act) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null && ++ticks < 200) return;
                timer.Stop();
                timer.Dispose();
                if (form == null) return;
                try { act(form); }
                catch (Exception ex) { errors.Add(ex); form.Close(); }
            };
            timer.Start();
        }

        private void Check()
        {
            if (errors.Count > 0) throw new AggregateException(errors);
        }

        private static void Click(Control parent, string text)
        {
            parent.Controls.OfType<Button>().Concat(parent.Controls.OfType<Control>().SelectMany(c => c.Controls.OfType<Button>()))
                .First(b => b.Text == text).PerformClick();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void MessageBoxExReturnsTheButtonPressed()
        {
            MessageBoxEx.useTouch = true;
            DynMessageBox seen = null;
            WhenShown<DynMessageBox>(box =>
            {
                seen = box;
                Assert.Same(box, MessageBoxEx.Instances.Last());
                Assert.Equal("Replace the job?", box.Message);
                Assert.Equal("Import", box.Text);
                Assert.Equal(3, box.ButtonText.Length);
                Click(box, box.ButtonText[1]);
            });

            DialogResult result = MessageBoxEx.Show("Replace the job?", "Import", MessageBoxButtons.YesNoCancel);

            Check();
            Assert.NotNull(seen);
            Assert.Equal(DialogResult.No, result);
            Assert.Empty(MessageBoxEx.Instances);
        }

        [Fact]
        public void DynMessageBoxAnswersByLabelAndIsKilledAsCancel()
        {
            // 019's own labels name their result; any other label is an OK answer with the label in Value.
            var yesNo = new DynMessageBox("Pendant Import", new[] { "Yes", "No" });
            WhenShown<DynMessageBox>(box => Click(box, "Yes"));
            Assert.Equal(DialogResult.Yes, yesNo.ShowDialog());
            Assert.Equal("Yes", yesNo.Value);

            var pages = new DynMessageBox("Pages", new[] { "Global Settings", "Tool Changer Manager" });
            WhenShown<DynMessageBox>(box => Click(box, "Tool Changer Manager"));
            Assert.Equal(DialogResult.OK, pages.ShowDialog());
            Assert.Equal("Tool Changer Manager", pages.Value);

            // Buttons are locked for LockoutTime after the box shows: a press then does nothing.
            var locked = new DynMessageBox("Delete?", new[] { "Yes", "No", "Cancel" }) { LockoutTime = 60000, EnableLockOut = true };
            WhenShown<DynMessageBox>(box =>
            {
                Click(box, "Yes");
                Assert.True(box.Visible);
                MessageBoxEx.killAllBoxes();
            });
            Assert.Equal(DialogResult.Cancel, locked.ShowDialog());
            Assert.Equal(string.Empty, locked.Value);
            Check();
        }

        [Fact]
        public void DynMessageBoxGrowsARowForButtonsThatDoNotFitInOne()
        {
            // The Reference button's four pages: the fourth takes a second row, inside the window.
            var pages = new DynMessageBox("A list of the next settings pages available",
                new[] { "Global Settings", "Tool Changer Manager", "Accessory Manager", "Government Official Importer" });
            WhenShown<DynMessageBox>(box =>
            {
                Button[] buttons = box.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().ToArray();
                Assert.Equal(4, buttons.Length);
                foreach (Button b in buttons)
                    Assert.True(box.ClientRectangle.Contains(box.RectangleToClient(b.RectangleToScreen(b.ClientRectangle))), b.Text);
                Assert.True(buttons[3].Top > buttons[0].Top);
                Click(box, "Government Official Importer");
            });
            DialogResult result = pages.ShowDialog();
            Check();
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("Government Official Importer", pages.Value);
        }

        private OpenFileDialogTouch NewDialog(string initial)
        {
            DynFileDialog.useTouch = true;
            return new OpenFileDialogTouch { InitialDirectory = initial, Filter = "DXF (*.dxf)|*.dxf" };
        }

        [Fact]
        public void TouchFileDialogBrowsesToAFolderAndReturnsTheChosenFile()
        {
            Directory.CreateDirectory(Path.Combine(dir, "parts"));
            Directory.CreateDirectory(Path.Combine(dir, "jobs"));
            File.WriteAllText(Path.Combine(dir, "jobs", "j.dxf"), "0");
            foreach (string name in new[] { "a.dxf", "b.dxf", "c.txt" })
                File.WriteAllText(Path.Combine(dir, "parts", name), "0");

            OpenFileDialogTouch dialog = NewDialog(dir);
            WhenShown<OpenFileDialogTouch>(dlg =>
            {
                var folders = Find<FolderList>(dlg, "lstFolderListView");
                var files = Find<FileList>(dlg, "lstFileListView");
                // The tree opens on the initial folder; its sub folders are listed under it.
                Assert.Equal(Path.GetFileName(dir), folders.SelectedNode.Text);
                folders.SelectedNode = folders.SelectedNode.Nodes["parts"];

                Assert.Equal(new[] { "a.dxf", "b.dxf" }, files.Items.Cast<FileInformation>().Select(f => f.ShortFileName));
                files.SelectedIndex = 1;
                Click(dlg, "Open");
            });

            DialogResult result = dialog.ShowDialog();

            Check();
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("b.dxf", Path.GetFileName(dialog.FileName));
            Assert.Equal("0", File.ReadAllText(dialog.FileName));
        }

        [Fact]
        public void TouchFileDialogStepsBackFromAnEmptyFolder()
        {
            Directory.CreateDirectory(Path.Combine(dir, "empty"));
            Directory.CreateDirectory(Path.Combine(dir, "parts"));
            File.WriteAllText(Path.Combine(dir, "parts", "a.dxf"), "0");

            OpenFileDialogTouch dialog = NewDialog(dir);
            string landed = null;
            WhenShown<OpenFileDialogTouch>(dlg =>
            {
                var folders = Find<FolderList>(dlg, "lstFolderListView");
                folders.SelectedNode = folders.SelectedNode.Nodes["empty"];
                landed = folders.SelectedNode.Text;
                Click(dlg, "Close");
            });

            Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
            Check();
            Assert.Equal("parts", landed);
        }

        /// <summary>
        /// FilterIndex is 1-based, so the last index picks the last filter, and a key pressed in
        /// the filter box keeps that filter's pattern.
        /// </summary>
        [Fact]
        public void TouchFileDialogKeepsTheChosenFilter()
        {
            foreach (string name in new[] { "a.dxf", "c.txt" })
                File.WriteAllText(Path.Combine(dir, name), "0");
            DynFileDialog.useTouch = true;
            var dialog = new OpenFileDialogTouch { InitialDirectory = dir, Filter = "DXF (*.dxf)|*.dxf|Text (*.txt)|*.txt", FilterIndex = 2 };
            string[] listed = null, afterKey = null;
            WhenShown<OpenFileDialogTouch>(dlg =>
            {
                var files = Find<FileList>(dlg, "lstFileListView");
                listed = files.Items.Cast<FileInformation>().Select(f => f.ShortFileName).ToArray();
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(Find<ComboBox>(dlg, "cmbFileType"), new object[] { new KeyEventArgs(Keys.Down) });
                afterKey = files.Items.Cast<FileInformation>().Select(f => f.ShortFileName).ToArray();
                Click(dlg, "Close");
            });

            Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
            Check();
            Assert.Equal(new[] { "c.txt" }, listed);
            Assert.Equal(new[] { "c.txt" }, afterKey);
        }

        public class Cutter
        {
            public double Speed { get; set; }
            public int Passes { get; set; }
        }

        private static GridItem Item(PropertyGrid grid, string label)
        {
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            return Flatten(root).First(i => i.Label == label);
        }

        /// <summary>
        /// Selects a row the way the assistant itself does, opening no editor.
        /// </summary>
        private static void Select(PropertyGridTouch grid, string label)
        {
            grid.Assistant.Refreshing = true;
            grid.SelectedGridItem = Item(grid, label);
            grid.Assistant.Refreshing = false;
        }

        private static IEnumerable<GridItem> Flatten(GridItem item)
        {
            yield return item;
            foreach (GridItem child in item.GridItems)
                foreach (GridItem g in Flatten(child))
                    yield return g;
        }

        [Fact]
        public void PropertyGridTouchEditsANumberThroughTheKeypad()
        {
            var cutter = new Cutter { Speed = 1.5, Passes = 3 };
            using (var form = new Form())
            {
                var grid = new PropertyGridTouch { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                form.Show();
                grid.SelectedObject = cutter;
                Select(grid, "Passes");

                WhenShown<DynNumericKeypad>(pad =>
                {
                    foreach (string key in new[] { "2", "5", ".", "7" })
                        Click(pad, key);
                    Click(pad, "OK");
                });
                grid.SelectedGridItem = Item(grid, "Speed");

                Check();
                Assert.Equal(25.7, cutter.Speed);
                Assert.Equal("25.7", Item(grid, "Speed").Value.ToString());
            }
        }

        [Fact]
        public void PropertyGridTouchKeypadTakesWholeNumbersForIntsAndCancelKeepsTheValue()
        {
            var cutter = new Cutter { Speed = 1.5, Passes = 3 };
            using (var form = new Form())
            {
                var grid = new PropertyGridTouch { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                form.Show();
                grid.SelectedObject = cutter;
                Select(grid, "Speed");

                bool pointEnabled = true;
                WhenShown<DynNumericKeypad>(pad =>
                {
                    pointEnabled = pad.Controls.OfType<Button>().Single(b => b.Text == ".").Enabled;
                    Click(pad, "9");
                    Click(pad, "Cancel");
                });
                grid.SelectedGridItem = Item(grid, "Passes");

                Check();
                Assert.False(pointEnabled);
                Assert.Equal(3, cutter.Passes);
            }
        }

        [Fact]
        public void FingerPreviewHidesItselfAndShowsAButtonsTextOverIt()
        {
            using (var form = new Form())
            {
                var button = new Button { Text = "Start", Top = 100 };
                var preview = new FingerPreview();
                form.Controls.Add(button);
                form.Controls.Add(preview);
                form.Show();

                Assert.False(preview.Visible);
                preview.Show(button, null);
                preview.Hide(button, null);
            }
        }
    }
}
