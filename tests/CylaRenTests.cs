using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArtControlLibrary;
using ArtDataSet;
using CydeDor;
using SettingsData;
using SettingsData.Toolpathing;
using ArtMessageBox;
using ArtTouch;
using CylaRen;
using CylaRen.Tools;
using ToolShop;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 019_CylaRen, the machine front end, driven from the main window. The machine controller and
    /// the pendant are serial devices that are not here, so the controller runs in its demo mode
    /// and its testing log (CylaRen.log) shows each command it sends. Each test runs in its own
    /// folder, where the front end keeps its settings files, with a machine of three motors and
    /// fresh settings. Modal dialogs are answered by a timer that works their own buttons.
    /// </summary>
    public class CylaRenTests : IDisposable
    {
        private readonly List<Exception> errors = new List<Exception>();
        private readonly string dir;
        private readonly string startDir;
        private FormMain main;

        public CylaRenTests()
        {
            startDir = Environment.CurrentDirectory;
            DeleteToolLibrary();
            dir = Path.Combine(Path.GetTempPath(), "cylaren" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;

            // The machine: motor n drives axis X, Y or Z, 1000 counts per unit, 0 to 1000.
            var config = new MotorConfiguration { Number = 1 };
            foreach (var axis in new[] { AxisType.X, AxisType.Y, AxisType.Z })
                config.Motors.Add(new Motor
                {
                    Number = (int)axis,
                    AxisDefinition = axis,
                    AxisPrimary = true,
                    Scale = 1000,
                    MinimumPosition = 0,
                    MaximumPosition = 1000,
                    MaximumFeed = 6000,
                    MaximumAcceleration = 2000,
                    JogFeed = 3000,
                    Active = true,
                });
            Functions.SerializeObjXml(new List<MotorConfiguration> { config }, "MotorConfigurations.xml");
        }

        public void Dispose()
        {
            if (main != null)
            {
                main.Close();
                main.Dispose();
            }
            DeleteToolLibrary();
            MessageBoxEx.useTouch = DynFileDialog.useTouch = false;
            Environment.CurrentDirectory = startDir;
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// The tool library lives beside the program, in its three copies; the user accounts and
        /// permissions have a copy each under the system's root.
        /// </summary>
        private static void DeleteToolLibrary()
        {
            foreach (string file in new[] { @"Settings/ToolLibrary.xml", @"Temp/ToolLibraryTemp.xml", @"Toolbits/ToolLibrary.xml" })
                File.Delete(Path.Combine(CylaRen.Settings.ExeDir, file));
            foreach (string file in new[] { "UserAccounts.xml", "Permissions.xml" })
                File.Delete(Path.Combine(Path.GetPathRoot(Path.GetTempPath()), "ProgramData", "AutoReject", file));
        }

        /// <summary>
        /// Runs act on the first visible form of type T once it shows (a form already shown is not
        /// waited for); gives up quietly when none shows. An assertion failing inside closes the form
        /// and is rethrown by Check.
        /// </summary>
        private void WhenShown<T>(Action<T> act, int maxTicks = 100, Func<T, bool> which = null) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.Modal && (which == null || which(f)));
                if (form == null && ++ticks < maxTicks) return;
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

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).First();
        }

        private static void ClickButton(Control parent, string text)
        {
            Button button = parent.Controls.OfType<Button>().Concat(parent.Controls.OfType<Control>().SelectMany(c => c.Controls.OfType<Button>()))
                .First(b => b.Text == text);
            button.PerformClick();
        }

        /// <summary>Types text on the touch keyboard and presses OK.</summary>
        private static void Type(DynKeyboard keyboard, string text)
        {
            foreach (char c in text)
                ClickButton(keyboard, char.ToLower(c).ToString());
            ClickButton(keyboard, "OK");
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        private static void Press(Control control, MouseButtons button, bool down)
        {
            var args = new MouseEventArgs(button, 1, 1, 1, 0);
            typeof(Control).GetMethod(down ? "OnMouseDown" : "OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { args });
        }

        /// <summary>
        /// The main window and File, Machine: the machine front end in its touch layout. With no
        /// user accounts yet it asks for the first-run word ("admin") and makes its own accounts.
        /// </summary>
        private FormCylaRen StartFrontEnd()
        {
            WhenShown<DynKeyboard>(k => Type(k, "admin"), 40, k => k.Text.StartsWith("No account data"));
            main = new FormMain();
            main.Show();
            main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().First(m => m.Text == "&File").DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "&Machine").PerformClick();
            Application.DoEvents();
            FormCylaRen cylaRen = (FormCylaRen)main.Modules["CylaRen"];
            Assert.Same(FormCylaRen.I, cylaRen);
            Assert.True(CloseConnectionMessage());
            Check();
            return cylaRen;
        }

        /// <summary>The front end, with the user logged in through its accounts.</summary>
        private FormCylaRen StartLoggedIn(string user, string password)
        {
            FormCylaRen cylaRen = StartFrontEnd();
            Assert.True(cylaRen.UAC.Login(user, password));
            return cylaRen;
        }

        /// <summary>
        /// With no controller port the controller's own thread says so once in a message box (a
        /// touch one once the touch layout is up), then runs in demo mode; the box is answered here
        /// so that thread's message loop ends.
        /// </summary>
        private static bool CloseConnectionMessage()
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < end)
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.InvokeRequired);
                if (box != null)
                {
                    box.Invoke(new MethodInvoker(box.Close));
                    return true;
                }
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return false;
        }

        private List<string> Log()
        {
            // Each entry is "date time ms<TAB>text"; control characters are written as "CHR"n"CHR".
            return File.ReadAllLines(Path.Combine(dir, "CylaRen.log")).Where(l => l.Contains("\t")).Select(l => l.Substring(l.IndexOf('\t') + 1)).ToList();
        }

        [Fact]
        public void FileMachineAsksForALoginThatOpensTheFrontEnd()
        {
            FormCylaRen cylaRen = StartFrontEnd();
            Assert.True(MessageBoxEx.useTouch && DynFileDialog.useTouch);

            // The first button pressed asks who is there: a first-run account.
            WhenShown<DynLogin>(login =>
            {
                Find<TextBox>(login, "txtUser").Text = "Operator";
                Find<TextBox>(login, "txtPassword").Text = "123";
                Find<Button>(login, "btnLogin").PerformClick();
            });
            Field<ToolStripButtonEx>(cylaRen, "toolStripButtonMachine").PerformClick();
            Check();

            Assert.Equal("OPERATOR", cylaRen.UAC.CurrentUser.Username);
            Assert.True(cylaRen.DynOrigin.Visible);
        }

        [Fact]
        public void JogXByTenAndHomeAreSentToTheController()
        {
            FormCylaRen cylaRen = StartLoggedIn("Operator", "123");
            Assert.True(cylaRen.Controller.Demo);

            Field<ToolStripButtonEx>(cylaRen, "toolStripButtonMachine").PerformClick();
            Assert.True(cylaRen.DynOrigin.Visible);

            ctlJogPad pad = cylaRen.DynOrigin.ctlJogPad1;
            pad.Step = "10";
            Button xPlus = Find<Button>(pad, "btnJogX+");
            Press(xPlus, MouseButtons.Left, true);
            Press(xPlus, MouseButtons.Left, false);
            // Approach (homing) is on the Options page.
            Find<Button>(cylaRen.DynOrigin, "btnStart").PerformClick();
            Find<Button>(cylaRen.DynOrigin, "btnDegreeApproach").PerformClick();

            List<string> log = Log();
            int jog = log.IndexOf("CMD = AJOG1,10000");
            Assert.True(jog > 0, string.Join(Environment.NewLine, log));
            Assert.Equal("CMD = ACC(1)=2000.000JOG(1)=100.000", log[jog - 1]);
            int home = log.IndexOf("CMD = HTXY");
            Assert.True(home > jog);
            Assert.Equal("CMD = \"CHR\"1\"CHR\"", log[home - 1]);
            Assert.Equal("CMD = EXECUTEHOMINGPROG", log[home + 1]);
        }

        [Fact]
        public void ATypedCommandIsParsedAndSent()
        {
            FormCylaRen cylaRen = StartLoggedIn("Operator", "123");

            object sent = ((ICylaRen)cylaRen).Parse("JOGTO Y 250\nSTOP Y");

            Assert.Equal("ACC(2)=2000.000JOG(2)=100.000AJOG2,250000", sent);
            List<string> log = Log();
            int jog = log.IndexOf("CMD = AJOG2,250000");
            Assert.True(jog > 0);
            Assert.Equal("CMD = STOP2ATA", log[jog + 2]);
        }

        [Fact]
        public void AnAxisMaximumAccelerationKeywordIsSentAsTheMotorsMaximumAcceleration()
        {
            FormCylaRen cylaRen = StartLoggedIn("Operator", "123");
            // A fourth motor, on no axis (the one "G01" reads as), at rest at 0.
            cylaRen.Controller.CurrentMotorConfig.Motors.Add(new Motor { Number = 4, AxisDefinition = AxisType.None, Scale = 1000, MaximumAcceleration = 500, Active = true });

            object sent = ((ICylaRen)cylaRen).Parse("G01.MAXACCEL");

            Assert.Equal("500.000", sent);
            Assert.Contains("CMD = 500.000", Log());
        }

        [Fact]
        public void TheStatusPanelsButtonOpensThePendantSettings()
        {
            FormCylaRen cylaRen = StartLoggedIn("Operator", "123");

            // "Design for Light Pen" opens the settings of the pendant's menu, its tree read in.
            TreeView tree = null;
            WhenShown<DynPendantSettings>(settings =>
            {
                tree = Find<TreeView>(settings, "tv");
                settings.Close();
            });
            Find<Button>(cylaRen.DynStatus, "Pendant").PerformClick();
            Check();

            Assert.NotNull(tree);
            Assert.NotEmpty(tree.Nodes);
        }

        [Fact]
        public void AShortcutsUpCommandsTypedInThePendantSettingsAreKept()
        {
            FormCylaRen cylaRen = StartLoggedIn("Operator", "123");

            // The main menu: its three shortcut Up commands typed in.
            PendantMenuItem item = null;
            WhenShown<DynPendantSettings>(settings =>
            {
                TreeView tree = Find<TreeView>(settings, "tv");
                tree.SelectedNode = tree.Nodes[0];
                item = (PendantMenuItem)tree.SelectedNode.Tag;
                Find<TextBox>(settings, "tb_Shortcut1Up").Text = "STOP X";
                Find<TextBox>(settings, "tb_Shortcut2Up").Text = "STOP Y";
                Find<TextBox>(settings, "tb_Shortcut3Up").Text = "STOP Z";
                settings.Close();
            }, 100, settings => Find<TreeView>(settings, "tv").Nodes.Count > 0);
            Find<Button>(cylaRen.DynStatus, "Pendant").PerformClick();
            Check();

            Assert.Equal(new[] { "STOP X", "STOP Y", "STOP Z" }, new[] { item.Shortcut1Up, item.Shortcut2Up, item.Shortcut3Up });
        }

        /// <summary>
        /// Reference -> Global Settings -> the section -> New, then Close, which saves the
        /// settings; answer is set up just before New, for the dialogs New opens.
        /// </summary>
        private void NewInSettings(FormCylaRen cylaRen, string section, Action answer = null)
        {
            WhenShown<DynMessageBox>(box => ClickButton(box, "Global Settings"));
            WhenShown<DynGeneralSettings>(settings =>
            {
                ComboBox sections = Find<ComboBox>(settings, "SettingsTypeCombo");
                sections.SelectedIndex = sections.FindStringExact(section);
                answer?.Invoke();
                Find<Button>(settings, "NewObjectButton").PerformClick();
                Find<Button>(settings, "CloseButton").PerformClick();
            }, 200);
            Field<ToolStripButtonEx>(cylaRen, "toolStripButtonModesButton10").PerformClick();
            Check();
        }

        [Fact]
        public void AToolAddedInTheSettingsIsReadBackFromTheLibrary()
        {
            FormCylaRen cylaRen = StartLoggedIn("Supervisor", "AS235Se96rt");

            // A V cutter named "vee".
            NewInSettings(cylaRen, "Tool Library", () => WhenShown<DynListInput>(list =>
            {
                list.ListBoxMember.SelectedItem = "Router V Cutter";
                ClickButton(list, "OK");
                WhenShown<DynKeyboard>(k => Type(k, "vee"));
            }));

            var library = new ToolLibrary(false);
            library.Load();
            Tool tool = library.Items.Single(t => t.Name == "vee");
            Assert.IsType<RouterVTool>(tool);
            Assert.Equal(ToolbitType.RouterVTool, tool.Type);
        }

        [Fact]
        public void AToolAddedToTheChangerIsReadBackAfterARestart()
        {
            FormCylaRen cylaRen = StartLoggedIn("Supervisor", "AS235Se96rt");

            NewInSettings(cylaRen, "Toolchanger Positions");

            // The changer a restart makes reads its positions back: tool 0 and the new tool 1.
            Assert.Equal(new[] { 0, 1 }, new ToolChanger().PositionInstructions.Keys.OrderBy(k => k));
        }

        [Fact]
        public void TheToolChangerManagerShowsTheChosenToolAndDropsARemovedOne()
        {
            FormCylaRen cylaRen = StartLoggedIn("Supervisor", "AS235Se96rt");
            cylaRen.Controller.ToolChanger.PositionInstructions.Add(1, new TCPositions(1));

            // Reference -> Tool Changer Manager: choose tool 1, then Remove it.
            object shown = null;
            int[] listed = null;
            WhenShown<DynMessageBox>(box => ClickButton(box, "Tool Changer Manager"));
            WhenShown<DynToolChangerManager>(manager =>
            {
                ComboBox tools = Find<ComboBox>(manager, "cb_Gantry");
                tools.SelectedIndex = 1;
                shown = Find<PropertyGridTouch>(manager, "pg_GantryDetail").SelectedObject;
                Find<Button>(manager, "but_Remove").PerformClick();
                listed = tools.Items.Cast<KeyValuePair<int, TCPositions>>().Select(kv => kv.Key).ToArray();
                Find<Button>(manager, "but_Close").PerformClick();
            }, 200);
            Field<ToolStripButtonEx>(cylaRen, "toolStripButtonModesButton10").PerformClick();
            Check();

            Assert.Equal(1, Assert.IsType<TCPositions>(shown).ToolNumber);
            Assert.Equal(new[] { 0 }, listed);
        }

        [Fact]
        public void AnAccessorysCommandForTheJobsEndIsSent()
        {
            FormCylaRen cylaRen = StartLoggedIn("Operator", "123");
            cylaRen.Controller.AccessoryManager.Accessories.Add(new Accessory
            {
                Name = "Dust extraction",
                Enabled = true,
                Mode = AccessoryMode.On,
                EndJob = new AccessoryModes { On = "STOP Y" },
            });

            cylaRen.Controller.AccessoryManager.triggerEvent(JobEvent.EndJob);

            Assert.Contains("CMD = STOP2ATA", Log());
        }

        [Fact]
        public void TwoChangerPositionsGivenOneToolNumberAreKeptOnRebuild()
        {
            var changer = new ToolChanger();
            changer.PositionInstructions.Add(1, new TCPositions(1));
            changer.PositionInstructions.Add(2, new TCPositions(1));

            Assert.Throws<ArgumentException>(() => changer.RebuildKeysFromToolNumbers());
            Assert.Equal(new[] { 0, 1, 2 }, changer.PositionInstructions.Keys.OrderBy(k => k));
        }

        [Fact]
        public void AUserMadeInTheSettingsIsSavedWithThePermissions()
        {
            FormCylaRen cylaRen = StartLoggedIn("Supervisor", "AS235Se96rt");

            NewInSettings(cylaRen, "Users");
            Assert.Equal(5, cylaRen.UAC.Users.Count);

            // Closing the program closes its window and saves the accounts and the permissions the buttons asked for.
            main.Close();
            Assert.True(main.IsDisposed);
            main.Dispose();
            main = null;
            var accounts = new UserAccountControl(true);
            Assert.Equal(5, accounts.Users.Count);
            Assert.Contains(accounts.Permissions, p => p.FunctionName == "Reference");
        }

        [Fact]
        public void AButtonMapMadeInTheSettingsIsAnAccessoryButton()
        {
            FormCylaRen cylaRen = StartLoggedIn("Supervisor", "AS235Se96rt");
            int count = cylaRen.Controller.ButtonManager.Items.Count;

            NewInSettings(cylaRen, "Button Maps");

            Assert.Equal(count + 1, cylaRen.Controller.ButtonManager.Items.Count);
        }

        [Fact]
        public void AToolInStatusGivenByItsBitNumberIsReadFromTheStatusBits()
        {
            FormCylaRen cylaRen = StartLoggedIn("Operator", "123");
            // Off demo, with bit 401 (byte 50, bit 1) set.
            cylaRen.Controller.Demo = false;
            cylaRen.Controller.StatusBits[50] |= 2;
            cylaRen.Controller.CurrentToolhead.ToolIn = "401";
            try
            {
                Assert.True(cylaRen.Controller.CurrentToolhead.IsToolIn(null));
            }
            finally
            {
                cylaRen.Controller.Demo = true;
            }
        }

        [Fact]
        public void NextDifferentFromANewUserWithNoNameGoesToANamedUser()
        {
            FormCylaRen cylaRen = StartLoggedIn("Supervisor", "AS235Se96rt");

            // Users, New (an account with no name yet, shown last), then "< to >".
            object shown = null;
            WhenShown<DynMessageBox>(box => ClickButton(box, "Global Settings"));
            WhenShown<DynGeneralSettings>(settings =>
            {
                ComboBox sections = Find<ComboBox>(settings, "SettingsTypeCombo");
                sections.SelectedIndex = sections.FindStringExact("Users");
                Find<Button>(settings, "NewObjectButton").PerformClick();
                Find<Button>(settings, "NextDifferentButton").PerformClick();
                shown = Find<PropertyGridTouch>(settings, "SettingsGrid").SelectedObject;
                Find<Button>(settings, "CloseButton").PerformClick();
            }, 200);
            Field<ToolStripButtonEx>(cylaRen, "toolStripButtonModesButton10").PerformClick();
            Check();

            Assert.NotNull(Assert.IsType<UserLogin>(shown).Username);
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

        [Fact]
        public void AJobOfTwoShapesIsSentToTheControllerSegmentBySegment()
        {
            FormCylaRen cylaRen = StartLoggedIn("Operator", "123");

            // Two 10 squares, each cut along a path 1 outside it by tool 0, the one in the head.
            Type toolType = ToolTypeBuilder.GenerateToolType(new List<ToolParameter> { ToolParameter.ToolName, ToolParameter.ToolNumber, ToolParameter.CutWidth, ToolParameter.Depth, ToolParameter.XYFeedRate }, 1);
            object tool = Activator.CreateInstance(toolType);
            toolType.GetProperty(ToolParameter.CutWidth.Name).SetValue(tool, 2.0);
            toolType.GetProperty(ToolParameter.Depth.Name).SetValue(tool, 6.0);
            toolType.GetProperty(ToolParameter.XYFeedRate.Name).SetValue(tool, 5000.0);
            ArtTSDataBase db = main.DataBase;
            foreach (double x in new[] { 0.0, 30.0 })
            {
                ClosedShape shape = new ClosedShape(Square(x, 0, 10)) { Layer = "CUT", SheetNumber = Globals.WorkSheet };
                db.Add(shape);
                var path = new ClosedToolPath(Square(x - 1, -1, 12), shape, new LeadinParameters(), new LeadoutParameters(), 0, 0, false) { Strategy = new ToolpathingStrategy { MainTool = tool } };
                db.AddToolPath(path, shape);
            }

            // The machine: its tool-in-job status (byte 50, bit 1) follows the last SETTOOL sent.
            var machine = new Timer { Interval = 20 };
            machine.Tick += (s, e) =>
            {
                if (!File.Exists(Path.Combine(dir, "CylaRen.log"))) return;
                string last = Log().LastOrDefault(l => l.StartsWith("CMD = SETTOOL"));
                if (last == "CMD = SETTOOL1") cylaRen.Controller.StatusBits[50] |= 2;
                else cylaRen.Controller.StatusBits[50] &= unchecked((byte)~2);
            };
            machine.Start();
            // Auto, TEST, on the fresh settings (no Controller Type was ever set).
            Field<ToolStripButtonEx>(cylaRen, "toolStripButtonAuto").PerformClick();
            Assert.True(cylaRen.DynAuto.Visible);
            Find<Button>(cylaRen.DynAuto, "btnRePlay").PerformClick();
            machine.Stop();

            // Per shape: rapid to the start, down to the safe height, plunge, the four sides, lift.
            List<string> code = Log().Where(l => l.StartsWith("CODE = G0")).Select(l => l.Substring(7)).ToList();
            Assert.Equal(16, code.Count);
            double first = code[0].StartsWith("G00X-1.000") ? -1 : 29;
            for (int i = 0; i < 2; i++)
            {
                List<string> shape = code.Skip(i * 8).Take(8).ToList();
                double x = i == 0 ? first : 28 - first;
                Assert.Equal(string.Format("G00X{0:F3}Y-1.000F5000", x), shape[0]);
                Assert.StartsWith("G00Z", shape[1]);
                Assert.Equal(string.Format("G01X{0:F3}Y-1.000Z-6.000F6000", x), shape[2]);
                Assert.Equal(string.Format("G01X{0:F3}Y-1.000Z-6.000F6000", x + 12), shape[3]);
                Assert.Equal(string.Format("G01X{0:F3}Y11.000Z-6.000F6000", x + 12), shape[4]);
                Assert.Equal(string.Format("G01X{0:F3}Y11.000Z-6.000F6000", x), shape[5]);
                Assert.Equal(string.Format("G01X{0:F3}Y-1.000Z-6.000F6000", x), shape[6]);
                Assert.Equal("G00Z0.000F3000", shape[7]);
            }
            Assert.Equal(0, cylaRen.DynAuto.currentShape);
        }

        [Fact]
        public void MotionCommandsKeepADecimalPointUnderACommaLocale()
        {
            FormCylaRen cylaRen = StartLoggedIn("Operator", "123");
            Tool tool = cylaRen.Controller.CurrentToolhead.CurrentTool;
            ArtManagedLibraryTests.UnderACommaCulture(() =>
            {
                Assert.Equal("G00X1.500Y2.250F1000.5", tool.CutRapid(1.5, 2.25, null, 1000.5, true));
                tool.CutSegment(new DLine2D(0, 0, 1.5, 2.25));
            });
            Assert.Contains("CODE = G01X1.500Y2.250Z0.000F6000", Log());
        }
    }
}
