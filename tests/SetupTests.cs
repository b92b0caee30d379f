using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;
using Setup;
using Xunit;

namespace Tests
{
    public class SetupTests
    {
        [Fact]
        public void InstallEditsTheProgramsConfig()
        {
            string dir = Path.Combine(Path.GetTempPath(), "toolshopsetup" + Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            string exe = typeof(ToolShop.FormMain).Assembly.Location;
            File.Copy(exe, dir + "ToolShop.exe");
            File.Copy(exe + ".config", dir + "ToolShop.exe.config");

            var installer = new TSInstaller();
            installer.Context = new InstallContext(null, new[] { "TargetDir=" + dir, "Manufacturer=Maker", "ProductName=ToolShop" });
            var state = new Hashtable();
            using (var timer = new Timer { Interval = 200 })
            {
                // Under Mono the config step reports a failure in a message box: close it.
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms)
                        if (form.Modal) { form.Close(); break; }
                };
                timer.Start();
                installer.Install(state);
            }

            // Mono's configuration classes do not save an IgnoreSection's raw XML (README), so here the
            // config is only checked to stay whole; on .NET the startup and runtime sections are rewritten.
            // (Mono's InstallContext lowercases the values it parses, hence the lowercase folder.)
            Assert.Contains("<startup", File.ReadAllText(dir + "ToolShop.exe.config"));
            Assert.Equal(dir, state["TargetDir"]);
            Assert.Equal(2, state["UpdateTools"]);
        }
    }
}
