using System.Windows.Forms;
using ToolShop;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FormMainComesUpAsMdiContainer()
        {
            using (var main = new FormMain())
            {
                main.Show();
                Assert.True(main.IsMdiContainer);
                Assert.NotNull(main.GetUndoManager());
                Assert.Null(main.Execute("NOSUCHMODULE:REDRAW"));
            }
        }

        [Fact]
        public void TheMainWindowClosesAfterItsModules()
        {
            using (var main = new FormMain())
            {
                main.Show();
                bool displayClosing = false, closed = false;
                main.Modules["VIEW"].FormClosing += (s, e) => displayClosing = true;
                main.FormClosed += (s, e) => closed = true;
                // Mono validates the controls on closing, the unshown nesting window's empty gap box among them.
                main.Close();
                Assert.True(displayClosing);
                Assert.True(closed);
                Assert.True(main.IsDisposed);
            }
        }
    }
}
