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
    }
}
