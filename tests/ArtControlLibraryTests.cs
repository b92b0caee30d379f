using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArtControlLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 005_ArtControlLibrary's controls (outside the display): the rules each one holds, worked
    /// through the control itself under Xvfb.
    /// </summary>
    public class ArtControlLibraryTests
    {
        private readonly List<Exception> errors = new List<Exception>();

        private static object Call(object target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args.Select(a => a.GetType()).ToArray(), null);
            return m.Invoke(target, args);
        }

        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>
        /// Runs act on the first visible form of type T once it shows; an assertion failing inside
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

        private static string[] Nodes(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().Select(n => n.Nodes.Count == 0 ? n.Text : n.Text + "[" + string.Join(",", Nodes(n.Nodes)) + "]").ToArray();
        }

        /// <summary>
        /// A click on the angle selector steps its snapping angle to the next larger one and from
        /// the largest (90) back to the smallest (5).
        /// </summary>
        [Fact]
        public void AngleSelectorClickStepsTheSnappingAngleAndWraps()
        {
            using (var selector = new AngleSelector())
            {
                var click = new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0);
                Assert.Equal(SnappingAngles.FortyFive, selector.showEveryDegrees);
                Call(selector, "OnMouseDown", click);
                Assert.Equal(SnappingAngles.Ninety, selector.showEveryDegrees);
                Call(selector, "OnMouseDown", click);
                Assert.Equal(SnappingAngles.Five, selector.showEveryDegrees);
                Call(selector, "OnMouseDown", click);
                Assert.Equal(SnappingAngles.Ten, selector.showEveryDegrees);
                selector.showEveryDegrees = SnappingAngles.Eighteen;
                Call(selector, "OnMouseDown", click);
                Assert.Equal(SnappingAngles.TwentyTwoPointFive, selector.showEveryDegrees);
            }
        }

        /// <summary>
        /// The angle of a point seen from the centre of a 100-pixel selector (centre 50,50):
        /// counter-clockwise from the right in degrees, in (-180, 180], truncated; a point on an
        /// axis through the centre gives -1.
        /// </summary>
        [Theory]
        [InlineData(60, 40, 45)]
        [InlineData(60, 33, 59)]
        [InlineData(40, 40, 135)]
        [InlineData(60, 60, -45)]
        [InlineData(40, 60, -135)]
        [InlineData(60, 50, -1)]
        [InlineData(50, 20, -1)]
        public void AngleSelectorAngleFromAPoint(int x, int y, int expected)
        {
            using (var form = new Form())
            using (var selector = new AngleSelector())
            {
                form.Controls.Add(selector);
                selector.Size = new Size(100, 100);
                Assert.Equal(expected, (int)Call(selector, "GetAngle", new Point(x, y)));
            }
        }
    
        /// <summary>
        /// The sorted list groups values under their categories, categories sorted and values
        /// sorted inside each (a value without a category under UnknownCategoryName), by the
        /// default string order or the comparisons the host gives; with categories off it is
        /// one flat sorted list.
        /// </summary>
        [Fact]
        public void SortedListControlKeepsItsValuesInOrder()
        {
            using (var list = new SortedListControl())
            {
                list.UnknownCategoryName = "Other";
                list.AddValue("pear", "fruit");
                list.AddValue("kale", "veg");
                list.AddValue("apple", "fruit");
                list.AddValue("zinc", null);
                TreeView tree = Field<TreeView>(list, "treeView");
                Assert.Equal(new[] { "Other[zinc]", "fruit[apple,pear]", "veg[kale]" }, Nodes(tree.Nodes));

                list.ValueSortOrder += (a, b) => string.CompareOrdinal(b, a);
                list.CategorySortOrder += (a, b) => string.CompareOrdinal(b, a);
                list.AddValue("fig", "fruit");
                Assert.Equal(new[] { "veg[kale]", "fruit[pear,fig,apple]", "Other[zinc]" }, Nodes(tree.Nodes));

                list.CategoriesButtonVisible = false;
                list.RemoveValue("kale");
                Assert.Equal(new[] { "zinc", "pear", "fig", "apple" }, Nodes(tree.Nodes));
            }
        }

        /// <summary>
        /// A tool-strip button's click passes its CheckClickAllowed gate first: a refusing gate
        /// stops the Click, and with several gates the last one decides. ClickRibbon is raised
        /// either way.
        /// </summary>
        [Fact]
        public void ToolStripButtonClickPassesTheCheckClickAllowedGate()
        {
            var button = new ToolStripButtonEx();
            int clicks = 0, ribbon = 0;
            button.Click += (s, e) => clicks++;
            button.ClickRibbon += (s, e) => ribbon++;

            Call(button, "OnClick", EventArgs.Empty);
            Assert.Equal(1, clicks);

            button.CheckClickAllowed += (s, e) => false;
            Call(button, "OnClick", EventArgs.Empty);
            Assert.Equal(1, clicks);

            button.CheckClickAllowed += (s, e) => true;
            Call(button, "OnClick", EventArgs.Empty);
            Assert.Equal(2, clicks);
            Assert.Equal(3, ribbon);
        }

        /// <summary>
        /// The post-processor key box matches the word after the last delimiter, so a keyword
        /// typed as a second word is found, and taking one keeps the delimiter before it.
        /// </summary>
        [Fact]
        public void PostProcessorKeyAutoCompleteWorksOnTheWordAfterADelimiter()
        {
            using (var box = new PostProcessorKeyAutoComplete())
            {
                box.Text = "G0 DR";
                box.SelectionStart = 5;
                Assert.Equal("DR", Call(box, "GetLastWordUpper"));
                Call(box, "AppleLastWord", "DRILL");
                Assert.Equal("G0 DRILL", box.Text);
                Assert.Equal(8, box.SelectionStart);
            }
        }

        public class Sample
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// The property editor list's Add asks for a name, makes a new element of ElementType,
        /// lets ElementCreated set it up and files it under the name; an empty or taken name adds
        /// nothing.
        /// </summary>
        [Fact]
        public void PropertyEditorListAddsANamedElement()
        {
            using (var editor = new DynPropertyEditorList())
            {
                editor.ElementType = typeof(Sample);
                editor.ElementCreated += (s, e) => ((Sample)e.Element).Name = e.Name;
                Button add = Field<Button>(editor, "addButton_");

                WhenShown<DynStringInput>(dialog =>
                {
                    dialog.Value = "first";
                    dialog.AcceptButton.PerformClick();
                });
                Call(add, "OnClick", EventArgs.Empty);
                Check();
                Assert.Equal(new[] { "first" }, editor.Table.Keys.ToArray());
                Assert.Equal("first", ((Sample)editor.Table["first"]).Name);

                WhenShown<DynStringInput>(dialog => dialog.CancelButton.PerformClick());
                Call(add, "OnClick", EventArgs.Empty);
                Check();
                Assert.Single(editor.Table);
            }
        }

        /// <summary>
        /// Tab in the tabbed property grid with every category collapsed and a category row
        /// selected has no row to move to: the key goes on to the grid and the row stays.
        /// </summary>
        [Fact]
        public void TabbedPropertyGridTabsPastCollapsedCategories()
        {
            using (var form = new Form())
            {
                var grid = new TabbedPropertyGrid { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                form.Show();
                grid.SelectedObject = new Sample { Name = "a" };
                GridItem root = grid.SelectedGridItem;
                while (root.Parent != null) root = root.Parent;
                GridItem category = root.GridItems[0];
                category.Expanded = false;
                grid.SelectedGridItem = category;
                MethodInfo key = typeof(TabbedPropertyGrid).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (Keys k in new[] { Keys.Tab, Keys.Tab | Keys.Shift })
                    key.Invoke(grid, new object[] { new Message(), k });
                Assert.Same(category, grid.SelectedGridItem);
            }
        }

        /// <summary>
        /// The barcode panel shows the text as a barcode of its symbology, its scroll size
        /// following the picture; no text (or no symbology) shows nothing.
        /// </summary>
        [Fact]
        public void BarcodePanelDrawsItsTextAsABarcode()
        {
            using (var panel = new BarcodePanel())
            {
                panel.Text = "AB12";
                Assert.Null(panel.BackgroundImage);
                panel.Symbology = CaldaRen.Barcode.BarcodeSymbology.Code128;
                Assert.NotNull(panel.BackgroundImage);
                Assert.True(panel.BackgroundImage.Width > 0);
                Assert.Equal(panel.BackgroundImage.Size, panel.AutoScrollMinSize);
                panel.Text = "";
                Assert.Null(panel.BackgroundImage);
                Assert.Equal(Size.Empty, panel.AutoScrollMinSize);
            }
        }

        /// <summary>
        /// The device listener turns a device-change message into its events after the message
        /// returns: arrival (0x8000) and completed removal (0x8004) only, other codes ignored.
        /// </summary>
        [Fact]
        public void DeviceListenerRaisesArrivalAndRemoval()
        {
            using (var listener = new DeviceListener())
            {
                listener.CreateControl();
                var seen = new List<string>();
                listener.OnDeviceArrived += (s, e) => seen.Add("arrived");
                listener.OnDeviceRemoved += (s, e) => seen.Add("removed");
                MethodInfo wndProc = typeof(DeviceListener).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (int code in new[] { 0x8000, 0x0007, 0x8004 })
                {
                    object[] args = { Message.Create(listener.Handle, 0x0219, new IntPtr(code), IntPtr.Zero) };
                    wndProc.Invoke(listener, args);
                }
                Assert.Empty(seen);
                for (int i = 0; i < 50 && seen.Count < 2; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                Assert.Equal(new[] { "arrived", "removed" }, seen);
            }
        }

        [Fact]
        public void ALayerClearedOfItsSegmentsTakesNewOnes()
        {
            var list = new ArtControlLibrary.DisplayComponent.VertexHandlers.LineSegmentList();
            Func<float, ArtControlLibrary.DisplayComponent.VertexHandlers.LineSegment> line = x => new ArtControlLibrary.DisplayComponent.VertexHandlers.LineSegment(
                ArtControlLibrary.DisplayComponent.VertexHandlers.VertexType.Absolute, new Microsoft.DirectX.Vector3(x, 0, 0), new Microsoft.DirectX.Vector3(x + 1, 0, 0), new Microsoft.DirectX.Vector3(), Color.White);
            list.Add("A", line(0), true);
            // The layer never began a region.
            list.ClearLayerSegments("A");
            Assert.Equal(0, list.Count);
            list.Add("A", line(5), true);
            Assert.Equal(1, list.Count);
            Assert.Equal(5, list["A"].Value2.SelectMany(b => b).Single().P1.X);
        }
    }
}
