using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArtControlLibrary;
using SettingsData.Toolpathing;
using ToolShop;
using Xunit;

namespace Tests
{
    public class ToolTypeEditorTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "tooltypes" + Guid.NewGuid().ToString("N"));
        private readonly string oldToolShopDir = SettingsData.Properties.Settings.Default.ToolShopDir;

        public ToolTypeEditorTests()
        {
            Directory.CreateDirectory(folder);
            SettingsData.Properties.Settings.Default.ToolShopDir = folder;
        }

        public void Dispose()
        {
            SettingsData.Properties.Settings.Default.ToolShopDir = oldToolShopDir;
            Directory.Delete(folder, true);
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void EachKindOfToolTypeIsAddedAndReadBack()
        {
            string[] kinds = { "Plasma Cutting", "Laser Cutting", "Waterjet Cutting", "Roundhouse Cutting", "Text Engraving", "Thread Milling" };
            int added = 0;
            using (FormMain main = new FormMain())
            using (Timer timer = new Timer { Interval = 100 })
            {
                main.Show();
                // Each tick answers the newest dialog: the editor's Add, the kind chooser, the
                // parameter editor, any warning, then the name of the new type. The answer is
                // posted, so the next dialog's loop runs outside the tick.
                timer.Tick += (s, e) => main.BeginInvoke((Action)(() =>
                {
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                    if (top is ToolTypeEditor)
                        Find<Button>(top, added < kinds.Length ? "addButton_" : "doneButton_").PerformClick();
                    else if (top is DynListInput)
                    {
                        ListBox list = ((DynListInput)top).ListBoxMember;
                        list.SelectedItem = kinds[added];
                        Find<Button>(top, "buttonOK").PerformClick();
                    }
                    else if (top is DynPropertyEditorList)
                        Find<Button>(top, "doneButton_").PerformClick();
                    else if (top is DynStringInput)
                    {
                        ((DynStringInput)top).Value = kinds[added++];
                        Find<Button>(top, "buttonOK").PerformClick();
                    }
                    else if (top != null)
                        top.DialogResult = DialogResult.OK;
                }));
                timer.Start();
                main.EditToolTypes();
                timer.Stop();
            }

            IDictionary<string, IList<ToolParameter>> types = ToolTypeBuilder.GetToolTypes().CurrentToolTypes;
            Assert.Equal(kinds.OrderBy(k => k), types.Keys.OrderBy(k => k));
            // Each kind keeps its own parameters: name and number, then the kind's own.
            Assert.Equal(12, types["Plasma Cutting"].Count);
            Assert.Equal(18, types["Laser Cutting"].Count);
            Assert.Equal("Single-Line Overburn", types["Laser Cutting"][11].DisplayName);
            Assert.Equal("Kerf Width", types["Waterjet Cutting"][2].DisplayName);
            Assert.Equal(3, types["Roundhouse Cutting"][2].DefaultD);
            Assert.Equal(2, types["Text Engraving"].Count);
            Assert.Equal(ToolParameter.IsThreadMillingTool.Name, types["Thread Milling"].Last().Name);
        }
    }
}
