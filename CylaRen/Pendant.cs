/*
 * A Windows Forms control that shows an eight-row character display with a keypad and drives
 * matching hardware over a serial port. Start loads the menu tree from menu.xml, selects the main
 * menu, opens the port and starts a background thread that runs pollLCD. Menu navigation changes
 * CurrentView and itemIndex, which pick CurrentItem, and that item's LCD7 and LCD8 text is written
 * into the last two rows through setLCD. The polling thread compares each row with what it last
 * sent and writes changed rows, plus one row in rotation, as framed text through LCD_Output. Key
 * presses, whether mouse events or bytes from the port, pass one of CurrentItem's command strings
 * to Parser.Parse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace CylaRen
{
    /// <summary>
    /// The UI thread, the serial event thread and the polling thread all read and write LCDLines
    /// and the menu state held by this control.
    /// </summary>
    public class Pendant : UserControl
    {
        /// <summary>
        /// Start assigns this, so it points at whichever Pendant was started last.
        /// </summary>
        public static Pendant Instance;

        public int Version;
        private PictureBox pictureBox1;
        private Button button1;
        private Button button2;
        private Button button3;
        private Button button4;
        private Button button5;
        private Button button6;
        private Button button7;
        private Button button8;
        private Button button9;
        private Button button10;
        private Button button11;
        private Button button12;
        private Button button13;
        private Button button14;

        /// <summary>
        /// Sets the frame width, the paint grid and the layout in MakeCombinedLine. With the
        /// 184-pixel display, 184 / 16 in integer math gives 11-pixel columns.
        /// </summary>
        public int CharactersWide = 16;

        /// <summary>
        /// Reads MachController.I on every access, so it always reflects the current controller.
        /// </summary>
        private MachController mach { get { return MachController.I; } }

        /// <summary>
        /// Null until initSerialPort runs. After that it is always a SerialPort object, which may
        /// be closed.
        /// </summary>
        private SerialPort plugin;
        /// <summary>
        /// Milliseconds left in pollLCD's wait. setLCD zeroes it to cut the wait short.
        /// </summary>
        private int sendLCDTimer = 0;
        private Thread polling;
        /// <summary>
        /// Frames built by LCD_Output that are still waiting for the 50 ms gate.
        /// </summary>
        private string lcdSentString = string.Empty;
        /// <summary>
        /// Starts at MinValue, so the first LCD_Output call passes the 50 ms gate.
        /// </summary>
        private DateTime lcdSendTime = DateTime.MinValue;

        /// <summary>
        /// Eight display rows. Row 0 is overwritten with Version on every paint and pollLCD never
        /// sends it.
        /// </summary>
        private LCDLine[] LCDLines;

        /// <summary>
        /// Every row is created here, so later code can index LCDLines[0] to LCDLines[7] without
        /// null checks.
        /// </summary>
        public Pendant()
        {
            InitializeComponent();

            LCDLines = new LCDLine[8];
            for (int i = 0; i < LCDLines.Length; i++)
                LCDLines[i] = new LCDLine();
        }

        /// <summary>
        /// Line is 1-based here (1 to 8), unlike getLCD, which takes the 0-based array index.
        /// </summary>
        public void setLCD(int Line, string Value)
        {
            LCDLines[Line - 1].Text = Value;
            pictureBox1.Invalidate();
            // Ends pollLCD's current wait, so the changed row goes out on the next pass instead of
            // after up to 100 ms.
            sendLCDTimer = 0;
        }
        /// <summary>
        /// No offset is applied here, so getLCD(6) returns the row that setLCD(7, …) writes.
        /// </summary>
        public LCDLine getLCD(int Line)
        {
            return this.LCDLines[Line];
        }

        #region Menu vars
        PendantCategory lookIn;
        PendantCategory _currentView;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PendantCategory CurrentView { get { return this._currentView; } set { this._currentView = value; this.itemIndex = 0; this.reloadLCD(value); } }
        PendantCategory _mainmenu;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PendantCategory MainMenu { get { return this._mainmenu; } set { this._mainmenu = value; this.CurrentView = value; this.itemIndex = 0; } }
        /// <summary>
        /// May hold the category itself when reloadLCD finds it empty. It keeps its old value when
        /// itemIndex is set past the end.
        /// </summary>
        public PendantMenuItem CurrentItem;
        private int _itemIndex;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int itemIndex { get { return this._itemIndex; } set { this._itemIndex = value; if (value + 1 <= this.CurrentView.Items.Count) CurrentItem = this.CurrentView.Items[value]; } }
        /// <summary>
        /// The index that goToMenuID saved, which goUpMenu restores when it jumps back.
        /// </summary>
        int lookInItemIndex;
        #endregion


        /// <summary>
        /// Only the exact, case-sensitive strings "freeze" and "stop" do anything. Each shows a
        /// message box, and any other identifier is ignored.
        /// </summary>
        public void MainHandler(string Identifier)
        {
            switch (Identifier)
            {
                case "freeze":
                    MessageBox.Show("Shortcut Freeze");
                    break;
                case "stop":
                    MessageBox.Show("Shortcut Stop");
                    break;
            }
        }

        public void ResetPendant()
        {
        }


        /// <summary>
        /// Indexes are zero-based rows from 0 to 7. Nothing is built or sent unless the port is
        /// open.
        /// </summary>
        public void LCD_Output(int[] Indexes)
        {

            if (plugin != null && plugin.IsOpen)
            {
                foreach (int x in Indexes)
                {
                    // A line counts as sent as soon as its frame is queued, even when the 50 ms
                    // gate below holds the buffer back.
                    LCDLines[x].lastSentString = LCDLines[x].Text;

                    string str = LCDLines[x].Text;
                    // Longer text is cut to the width first, so padding only ever adds characters.
                    if (str.Length > CharactersWide)
                        str = str.Substring(0, CharactersWide);
                    str = Functions.padWithSpaces(str, CharactersWide);

                    // Frame per line: ESC, 'N', the zero-based index as decimal text, exactly
                    // CharactersWide characters, then byte 4. With width 16, index 6 and "Run"
                    // give ESC N 6 "Run", then 13 spaces, then byte 4.
                    lcdSentString += (char)27 + "N" + x + "" + str + (char)4;
                }
                // At most one write per 50 ms. Frames built inside that window stay in
                // lcdSentString and go out with the first call after it.
                if ((DateTime.Now - lcdSendTime).TotalMilliseconds > 50)
                {
                    lcdSendTime = DateTime.Now;
                    lcdSend(lcdSentString);
                    lcdSentString = string.Empty;
                }
            }
        }
        /// <summary>
        /// Wraps a single row in an array, so it still goes through the 50 ms gate.
        /// </summary>
        public void LCD_Output(int Index)
        {
            int[] x = { Index };
            this.LCD_Output(x);
        }
        /// <summary>
        /// Write errors are swallowed, so a frame lost to an error is not resent unless its row
        /// changes again. Text is encoded as ASCII, as initSerialPort sets when it opens the
        /// configured port.
        /// </summary>
        private void lcdSend(string str)
        {
            if (this.plugin != null)
                if (this.plugin.IsOpen)
                    try { this.plugin.Write(str); } catch { }
        }

        /// <summary>
        /// Runs forever on the polling thread. Each pass queues every row whose text differs from
        /// what was last sent, and at most one more row in rotation, so unchanged rows are still
        /// resent now and then. With no changes and lastSentIndex at 0, the passes send row 1, then
        /// 2, and so on up to 7, then start again at 1. Row 0 is never queued.
        /// </summary>
        public void pollLCD()
        {
            int lastSentIndex = 0;
            while (true)
            {
                List<int> indexesToSend = new List<int>();
                // Limits the rotation to one extra row per pass.
                bool oneSent = false;

                for (int i = 0; i < LCDLines.Length; i++)
                {
                    if (i == 0)
                    {
                        // When the rotation has reached index 7, (7 + 1) % 8 is 0, so the rotation
                        // restarts and index 1 is the next one refreshed.
                        if ((lastSentIndex + 1) % 8 == 0)
                            lastSentIndex = i;
                    }
                    else
                    {
                        TimeSpan preSpan = DateTime.Now - LCDLines[i].lastSent;
                        if (LCDLines[i].lastSentString != LCDLines[i].Text)
                        {
                            indexesToSend.Add(i);
                            // A changed line that is also next in the rotation advances the
                            // rotation, so the check below does not queue it a second time.
                            if (!oneSent && (i == lastSentIndex + 1))
                                lastSentIndex = (lastSentIndex + 1) % 8;
                        }
                        // Trace: lastSentIndex is 2 and only row 3 changed. At i = 3 the row is
                        // queued and the rotation moves to 3, then at i = 4 row 4 is queued as the
                        // rotation row, so rows 3 and 4 go out together.
                        if (!oneSent && i == ((lastSentIndex + 1) % 8))
                        {
                            oneSent = true;
                            lastSentIndex = i;
                            indexesToSend.Add(i);
                        }

                    }
                }

                // An empty list skips the call entirely, so lcdSentString is not touched on quiet
                // passes.
                if (indexesToSend.Count > 0)
                    this.LCD_Output(indexesToSend.ToArray());

                // Waits about 100 ms in 10 ms steps. setLCD sets the counter to 0, which ends the
                // wait early so a change goes out on the next pass.
                while (sendLCDTimer > 0)
                {
                    sendLCDTimer -= 10;
                    Thread.Sleep(10);
                }

                // Restarts the countdown at 100 ms for the next pass.
                if (sendLCDTimer <= 0)
                    sendLCDTimer = 100;
            }
        }

        /// <summary>
        /// Bytes 200 to 212 are presses and 220 to 232 the matching releases, 20 apart in the same
        /// order. Every other byte is read and dropped.
        /// </summary>
        public void Serial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the serial port's event thread, so the Parser.Parse calls below run there
            // too. The loop drains every byte that is waiting and handles each one in order.
            while (plugin.BytesToRead > 0)
            {
                int i = plugin.ReadByte();
                switch (i)
                {
                    case 200:
                        this.button1_MouseDown(this, null);
                        break;
                    case 201:
                        this.button2_MouseDown(this, null);
                        break;
                    case 202:
                        this.button5_MouseDown(this, null);
                        break;
                    case 203:
                        this.button3_MouseDown(this, null);
                        break;
                    case 204:
                        this.button13_MouseDown(this, null);
                        break;
                    case 205:
                        this.button8_MouseDown(this, null);
                        break;
                    case 206:
                        this.button12_MouseDown(this, null);
                        break;
                    case 207:
                        this.button7_MouseDown(this, null);
                        break;
                    case 208:
                        this.button9_MouseDown(this, null);
                        break;
                    case 209:
                        this.button10_MouseDown(this, null);
                        break;
                    case 210:
                        this.button11_MouseDown(this, null);
                        break;
                    case 211:
                        this.button4_MouseDown(this, null);
                        break;
                    case 212:
                        this.button6_MouseDown(this, null);
                        break;

                    case 220:
                        this.button1_MouseUp(this, null);
                        break;
                    case 221:
                        this.button2_MouseUp(this, null);
                        break;
                    case 222:
                        this.button5_MouseUp(this, null);
                        break;
                    case 223:
                        this.button3_MouseUp(this, null);
                        break;
                    case 224:
                        this.button13_MouseUp(this, null);
                        break;
                    case 225:
                        this.button8_MouseUp(this, null);
                        break;
                    case 226:
                        this.button12_MouseUp(this, null);
                        break;
                    case 227:
                        this.button7_MouseUp(this, null);
                        break;
                    case 228:
                        this.button9_MouseUp(this, null);
                        break;
                    case 229:
                        this.button10_MouseUp(this, null);
                        break;
                    case 230:
                        this.button11_MouseUp(this, null);
                        break;
                    case 231:
                        this.button4_MouseUp(this, null);
                        break;
                    case 232:
                        this.button6_MouseUp(this, null);
                        break;

                    case 213:
                    case 214:
                    case 215:
                    case 216:
                    case 217:
                    case 218:
                    case 219:
                    case 233:
                        break;
                }
            }
        }


        /// <summary>
        /// The menu is loaded before the port opens, since incoming bytes act on CurrentItem. The
        /// polling thread starts last and is a background thread, so it does not keep the process
        /// alive.
        /// </summary>
        public void Start()
        {
            // Set before anything else, so the menu loading below can already reach this instance.
            Pendant.Instance = this;

            this.LoadMenu();

            this.CurrentView = this.MainMenu;

            // If the configured port cannot be opened, SerialPort.Open throws and the exception
            // leaves Start before the polling thread is created.
            this.initSerialPort();



            this.polling = new Thread(pollLCD);
            // The thread only refreshes the display, so the lowest priority is used to keep it
            // from competing with other threads.
            this.polling.Priority = ThreadPriority.Lowest;
            this.polling.IsBackground = true;
            this.polling.Start();

        }

        /// <summary>
        /// Leaves plugin as a closed SerialPort with no port set when there are no settings, no
        /// port number or no such COM port. After this runs, IsOpen checks need no null test.
        /// </summary>
        public void initSerialPort()
        {
            // The placeholder port is replaced below only when every check passes.
            this.plugin = new SerialPort();
            if (this.mach.settings != null)
                if (Settings.I.PendantPort > 0)
                    if (SerialPort.GetPortNames().Contains("COM" + this.mach.settings.PendantPort))
                    {
                        // Opens the configured COM port at the configured baud rate with 8 data
                        // bits, no parity and one stop bit.
                        this.plugin = new SerialPort("COM" + this.mach.settings.PendantPort, this.mach.settings.PendantBaud, Parity.None, 8, StopBits.One);
                        // One byte is enough to raise DataReceived, so each button code is handled
                        // as it arrives.
                        this.plugin.ReceivedBytesThreshold = 1;
                        this.plugin.Handshake = Handshake.None;
                        this.plugin.Encoding = Encoding.ASCII;
                        this.plugin.Open();
                        // The handler is attached only after Open succeeds, so a failed open
                        // leaves no handler behind.
                        this.plugin.DataReceived += new SerialDataReceivedEventHandler(this.Serial_DataReceived);
                    }
        }


        /// <summary>
        /// Handler numbers follow the serial codes and menu item fields, not the control names: the
        /// designer wires each on-screen button to a handler with another number. Every handler
        /// does nothing while CurrentItem is null. The serial path passes null event args, which
        /// none of them read.
        /// </summary>
        private void button9_MouseDown(object sender, MouseEventArgs e)
        {
            // Runs the Shortcut1 commands. Serial codes 208 and 228 reach it, as does the
            // on-screen button5, labelled "2".
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.Shortcut1Down);
        }
        private void button9_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.Shortcut1Up);
        }


        /// <summary>
        /// Shortcut2 commands: serial 209 and 229, and the on-screen button6, labelled "3".
        /// </summary>
        private void button10_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.Shortcut2Down);
        }
        private void button10_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.Shortcut2Up);
        }


        /// <summary>
        /// Shortcut3 commands: serial 210 and 230, and the on-screen button7, labelled "4".
        /// </summary>
        private void button11_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.Shortcut3Down);
        }
        private void button11_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.Shortcut3Up);
        }


        /// <summary>
        /// YPos commands: serial 200 and 220, and the on-screen button3, labelled "X".
        /// </summary>
        private void button1_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.YPosDown);
        }
        private void button1_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.YPosUp);
        }


        /// <summary>
        /// YNeg commands: serial 201 and 221, and the on-screen button4, labelled "Y".
        /// </summary>
        private void button2_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.YNegDown);
        }
        private void button2_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.YNegUp);
        }


        /// <summary>
        /// XNeg commands: serial 202 and 222, and the on-screen button2, labelled "5".
        /// </summary>
        private void button5_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.XNegDown);
        }
        private void button5_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.XNegUp);
        }


        /// <summary>
        /// XPos commands: serial 203 and 223, and the on-screen button1, labelled "1".
        /// </summary>
        private void button3_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.XPosDown);
        }
        private void button3_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.XPosUp);
        }


        /// <summary>
        /// ZPos commands: serial 211 and 231, and the on-screen button9, labelled "X".
        /// </summary>
        private void button4_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.ZPosDown);
        }
        private void button4_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.ZPosUp);
        }


        /// <summary>
        /// ZNeg commands: serial 212 and 232, and the on-screen button8, labelled "Y".
        /// </summary>
        private void button6_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.ZNegDown);
        }
        private void button6_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.ZNegUp);
        }


        /// <summary>
        /// Cancel commands: serial 205 and 225, and the on-screen "Cancel" button.
        /// </summary>
        private void button8_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.CancelDown);
        }
        private void button8_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.CancelUp);
        }

        /// <summary>
        /// Ok commands: serial 204 and 224, and the on-screen "Ok" button.
        /// </summary>
        private void button13_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.OkDown);
        }
        private void button13_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.OkUp);
        }

        /// <summary>
        /// Stop commands: serial 207 and 227, and the on-screen "Stop" button.
        /// </summary>
        private void button7_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.StopDown);
        }
        private void button7_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.StopUp);
        }

        /// <summary>
        /// Go commands: serial 206 and 226, and the on-screen button12, labelled "1".
        /// </summary>
        private void button12_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.GoDown);
        }
        private void button12_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CurrentItem != null)
                Parser.Parse(this.CurrentItem.GoUp);
        }

        /// <summary>
        /// Wired to the "Settings" button. It opens the settings dialog modally, owned by this
        /// control.
        /// </summary>
        private void button15_Click(object sender, EventArgs e)
        {
            DynPendantSettings p = new DynPendantSettings();
            p.ShowDialog(this);
        }

        /// <summary>
        /// Clicking the display retries opening the port. plugin must already exist, which Start
        /// ensures.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            this.pictureBox1.Refresh();
            if (!this.plugin.IsOpen)
                this.initSerialPort();
        }

        /// <summary>
        /// Invoke runs the repaint on the UI thread, since this is also reached from the serial
        /// port's event thread. Exceptions, such as a missing window handle, are swallowed.
        /// </summary>
        public void refreshLCD()
        {
            try
            {
                this.pictureBox1.Invalidate();
                // Invoke blocks the calling thread until the UI thread has finished the repaint.
                this.pictureBox1.Invoke(new MethodInvoker(() => this.pictureBox1.Refresh()));
            }
            catch { }
        }
        public void reloadLCD()
        {
            this.reloadLCD(this.CurrentView);
        }
        /// <summary>
        /// A null or empty category becomes CurrentItem itself, so its own LCD7 and LCD8 are shown.
        /// Otherwise CurrentItem stays as the itemIndex setter last chose it. A null category
        /// leaves CurrentItem null, and the next line then throws.
        /// </summary>
        public void reloadLCD(PendantCategory category)
        {
            if (category == null || category.Items.Count == 0)
                this.CurrentItem = category;

            // Rows 7 and 8 are array indices 6 and 7.
            setLCD(7, CurrentItem.LCD7);
            setLCD(8, CurrentItem.LCD8);
            refreshLCD();
        }


        /// <summary>
        /// Lays three parts across one display line: a1 left, a2 centred, a3 right. Null parts
        /// count as empty. With width 16 and "ab", "cd", "ef", 10 spaces split 5 and 5 give "ab
        /// cd     ef". When the parts plus two spaces exceed the width, any part over 16 / 3 - 1 =
        /// 4 characters goes through CropString with (16 - 1) / 3 = 5.
        /// </summary>
        public string MakeCombinedLine(string a1, string a2, string a3)
        {
            if (a1 == null)
                a1 = string.Empty;
            if (a2 == null)
                a2 = string.Empty;
            if (a3 == null)
                a3 = string.Empty;
            string str = new string(' ', CharactersWide);

            int aLength = a1.Length + a2.Length + a3.Length;

            if (aLength + 2 > CharactersWide)
            {
                if (a1.Length > CharactersWide / 3 - 1)
                    a1 = Functions.CropString(a1, (CharactersWide - 1) / 3);

                if (a2.Length > CharactersWide / 3 - 1)
                    a2 = Functions.CropString(a2, (CharactersWide - 1) / 3);

                if (a3.Length > CharactersWide / 3 - 1)
                    a3 = Functions.CropString(a3, (CharactersWide - 1) / 3);

                // The total is recounted so the two gaps below are computed from the cropped
                // lengths.
                aLength = a1.Length + a2.Length + a3.Length;
            }

            str = a1;
            // An odd leftover goes to the right gap: with 3 characters in total, 13 spaces split
            // as 6 then 7.
            str += new string(' ', (int)Math.Floor(((float)CharactersWide - (float)aLength) / 2));
            str += a2;
            str += new string(' ', (int)Math.Ceiling(((float)CharactersWide - (float)aLength) / 2));
            str += a3;
            return str;
        }


        /// <summary>
        /// Clears any pending jump-back, so a later goUpMenu moves to a parent.
        /// </summary>
        public void goToMainMenu()
        {
            this.lookIn = null;
            this.CurrentView = this.MainMenu;
        }

        public void goIntoMenu()
        {
            // Entering a submenu drops any pending jump-back, so a later goUpMenu goes to the
            // parent.
            this.lookIn = null;
            if (this.CurrentItem != null)
                if (this.CurrentItem is PendantCategory)
                    this.CurrentView = (PendantCategory)this.CurrentItem;
        }

        /// <summary>
        /// A jump back through lookIn happens once. After that, or when lookIn is unset or is the
        /// current view, going up moves to the parent, and stays put at the top.
        /// </summary>
        public void goUpMenu()
        {
            if (this.lookIn != null && this.lookIn.Identity != this.CurrentView.Identity)
            {
                // The setter has already redrawn the display for item 0, so after the saved index
                // is restored the display is drawn again.
                this.CurrentView = this.lookIn;
                // The CurrentView setter reset the index to 0, so the index is restored afterwards
                // and the LCD is redrawn for that item.
                this.itemIndex = this.lookInItemIndex;
                this.reloadLCD();
                this.lookIn = null;
            }
            else
            {
                // With no current view, going up falls back to the main menu.
                if (this.CurrentView != null)
                {
                    if (this.CurrentView.Parent != null)
                        this.CurrentView = (PendantCategory)this.CurrentView.Parent;
                }
                else
                    this.CurrentView = this.MainMenu;
            }
        }

        /// <summary>
        /// Wraps in both directions. C# % keeps the sign, so with 3 items, index 0 and direction -1
        /// give -1, which is corrected to 2.
        /// </summary>
        public void scrollMenu(int direction)
        {
            // An empty view, or one where itemIndex has not moved, leaves the display untouched.
            // CurrentView must not be null.
            if (this.CurrentView.Items.Count == 0)
                return;
            // Example with 4 items: index 3 and direction +1 give 4 % 4 = 0, so scrolling wraps to
            // the first item.
            int newIndex = (this.itemIndex + direction) % this.CurrentView.Items.Count;
            if (newIndex < 0)
                newIndex += this.CurrentView.Items.Count;
            this.itemIndex = newIndex;

            if (this.CurrentItem == null)
                return;
            // Items whose Identity starts with '!' are skipped by moving again in the same
            // direction.
            if (this.CurrentItem.Identity != string.Empty && this.CurrentItem.Identity[0] == '!')
            {
                // Recursing with the same direction skips runs of hidden items. With items A, !B
                // and C, scrolling down from A lands on C.
                this.scrollMenu(direction);
                return;
            }


            this.setLCD(7, this.CurrentItem.LCD7);
            this.setLCD(8, this.CurrentItem.LCD8);
            this.refreshLCD();
        }

        /// <summary>
        /// Remembers the current view and item before jumping, so goUpMenu can return there instead
        /// of going to the found item's parent. The index must be saved before CurrentView is set,
        /// because the setter resets it to 0.
        /// </summary>
        public void goToMenuID(string ID)
        {
            PendantMenuItem Item = this.findMenuItem(ID);
            if (Item != null)
                if (Item.Identity.ToUpper() == ID.ToUpper())
                {
                    this.lookIn = this.CurrentView;
                    this.lookInItemIndex = this.itemIndex;
                    // The found item's Parent must be a PendantCategory, since the next line reads
                    // its Items.
                    this.CurrentView = Item.Parent as PendantCategory;
                    this.itemIndex = this.CurrentView.Items.IndexOf(Item);
                    this.reloadLCD();
                }
        }


        public PendantMenuItem findMenuItem(string ID)
        {
            // The search starts at the main menu's children, so the main menu itself is never
            // returned.
            return this.findMenuItem(ID, this.MainMenu);
        }
        /// <summary>
        /// Depth-first and case-insensitive through ToUpper. Items at one level are checked in
        /// order, and a category's subtree is searched before its later siblings. Returns the first
        /// match, or null.
        /// </summary>
        public PendantMenuItem findMenuItem(string ID, PendantCategory subCategory)
        {
            PendantMenuItem output = null;
            PendantMenuItem checkItem;

            foreach (PendantMenuItem item in subCategory.Items)
            {
                PendantMenuItem itemDeref = item;
                if (itemDeref.Identity.ToUpper() == ID.ToUpper())
                {
                    output = itemDeref;
                    return output;
                }
                else
                {
                    if (itemDeref is PendantCategory)
                    {
                        checkItem = this.findMenuItem(ID, (PendantCategory)itemDeref);
                        if (checkItem != null)
                            if (checkItem.Identity.ToUpper() == ID.ToUpper())
                            {
                                output = checkItem;
                                // Leaving the loop here falls through to the return below, so the
                                // subtree match is returned without checking later siblings.
                                break;
                            }
                    }
                }
            }
            return output;
        }

        public static void SerializeMenu(PendantCategory ToSerialize, string FilePath)
        {
            XmlSerializer mySerializer = null;
            Stream mystream = null;
            try
            {
                // The file is deleted first, after clearing attributes such as read-only, because
                // OpenWrite does not truncate. A shorter menu would otherwise leave old bytes
                // after the new XML.
                if (File.Exists(FilePath))
                {
                    File.SetAttributes(FilePath, FileAttributes.Normal);
                    File.Delete(FilePath);
                }

                FileStream pp = System.IO.File.OpenWrite(FilePath);
                mystream = pp;


                // The serializer is built for the runtime type of ToSerialize, so a subclass is
                // written with its own fields.
                XmlSerializer SerializerObj = new XmlSerializer(ToSerialize.GetType());
                mySerializer = SerializerObj;
                mystream.Position = 0;
                mySerializer.Serialize(mystream, ToSerialize);
            }
            catch (Exception expt)
            {
                // Failures are shown in a message box and not thrown, so the caller cannot tell
                // whether the save succeeded.
                MessageBox.Show(expt.Message);
            }
            finally
            {
                if (mystream != null)
                    mystream.Close();
            }
        }

        /// <summary>
        /// On an unreadable file, a root the serializer does not accept, or a parse error, the
        /// fresh PendantCategory created here is returned.
        /// </summary>
        private static PendantCategory DeSerializeObject(string FilePath)
        {
            PendantCategory objectOut = new PendantCategory();
            Stream streamIn = null;
            XmlReader reader = null;
            try
            {
                streamIn = new FileStream(FilePath, FileMode.Open);
                XmlTextReader textReader = new XmlTextReader(streamIn);
                // DTDs are refused and no resolver is set, so the file cannot pull in external
                // entities.
                textReader.DtdProcessing = DtdProcessing.Prohibit;
                textReader.XmlResolver = null;
                reader = textReader;
                XmlSerializer serializer = new XmlSerializer(objectOut.GetType());

                // A root element that does not match PendantCategory skips deserializing, and the
                // fresh, empty category is returned.
                if (serializer.CanDeserialize(reader))
                    try { objectOut = serializer.Deserialize(reader) as PendantCategory; }
                    catch (Exception e) { MessageBox.Show(e.Message); }

                streamIn.Close();
                reader.Close();

            }
            catch (Exception) { return objectOut; }
            finally
            {
                if (streamIn != null)
                {
                    streamIn.Close();
                    streamIn.Dispose();
                }
                if (reader != null)
                    reader.Close();
            }

            return objectOut;
        }


        public void SaveMenu()
        {
            SerializeMenu(this.MainMenu, "menu.xml");
        }

        /// <summary>
        /// The path is relative, so menu.xml is read and written in the current working directory.
        /// A missing file, or a loaded menu whose Identity is empty, gets a default "Main Menu"
        /// saved in its place.
        /// </summary>
        public void LoadMenu()
        {
            // Pending UI messages are processed before the file work blocks the thread.
            Application.DoEvents();
            bool menuFileExists = File.Exists("menu.xml");
            if (menuFileExists)
            {
                // The setter also makes the loaded menu the current view.
                this.MainMenu = DeSerializeObject("menu.xml");
            }
            if (this.MainMenu == null || this.MainMenu.Identity == string.Empty)
            {
                this.MainMenu = new PendantCategory("Main Menu");
                this.SaveMenu();
            }
            else if (!menuFileExists)
            {
                this.SaveMenu();
            }
            // Parent links are rebuilt after every load, since goUpMenu and goToMenuID follow
            // Parent.
            this.MainMenu.reloadParents();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Blackbox

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Builds the display box and fourteen buttons. The Paint handler overwrites row 0 with
        /// Version, then draws up to CharactersWide characters of each row one at a time on a grid.
        /// With the 184 by 91 box, 184 / 16 and 91 / 8 in integer math give 11-pixel cells, and the
        /// font is 91 / 7 = 13 pixels high. Each button's MouseDown and MouseUp go to the handler
        /// pair numbered after the serial codes, not after that button.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.button7 = new System.Windows.Forms.Button();
            this.button8 = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.button10 = new System.Windows.Forms.Button();
            this.button11 = new System.Windows.Forms.Button();
            this.button12 = new System.Windows.Forms.Button();
            this.button13 = new System.Windows.Forms.Button();
            this.button14 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.YellowGreen;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(184, 91);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(delegate(object sender, PaintEventArgs e)
            {
                e.Graphics.DrawRectangle(new Pen(pictureBox1.BackColor), e.ClipRectangle);

                if (!DesignMode)
                {
                    LCDLines[0].Text = Version.ToString();
                    Font LCDFont = new Font("Arial", pictureBox1.Height / 7, FontStyle.Bold, GraphicsUnit.Pixel);
                    float x = this.pictureBox1.Width / this.CharactersWide;
                    float y = this.pictureBox1.Height / 8;
                    for (int i = 0; i < this.LCDLines.Length; i++)
                        if (this.LCDLines[i] != null)
                        {
                            for (int k = 0; k < Math.Min(this.CharactersWide, this.LCDLines[i].Text.Length); k++)
                                e.Graphics.DrawString(this.LCDLines[i].Text[k].ToString(), LCDFont, System.Drawing.Brushes.Black, x * k + x / 4, y * i);
                        }

                    float scale = y / g.hh().Height;

                    e.Graphics.DrawImage(g.hh(), new Rectangle(0, (int)y / 4, (int)(g.hh().Width * scale), (int)(g.hh().Height * scale)));

                    e.Graphics.DrawImage(g.jh(), new Rectangle(pictureBox1.Width - (int)(g.jh().Width * scale) - 4, (int)y / 4, (int)(g.jh().Width * scale), (int)(g.jh().Height * scale)));
                }
            });

            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.button1.Location = new System.Drawing.Point(96, 181);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(39, 34);
            this.button1.TabIndex = 1;
            this.button1.Text = "1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button3_MouseDown);
            this.button1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button3_MouseUp);
            // 
            // button2
            // 
            this.button2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.button2.Location = new System.Drawing.Point(6, 181);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(39, 34);
            this.button2.TabIndex = 2;
            this.button2.Text = "5";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button5_MouseDown);
            this.button2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button5_MouseUp);
            // 
            // button3
            // 
            this.button3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button3.Location = new System.Drawing.Point(51, 139);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(39, 34);
            this.button3.TabIndex = 3;
            this.button3.Text = "X";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button1_MouseDown);
            this.button3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button1_MouseUp);
            // 
            // button4
            // 
            this.button4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button4.Location = new System.Drawing.Point(51, 223);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(39, 34);
            this.button4.TabIndex = 4;
            this.button4.Text = "Y";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button2_MouseDown);
            this.button4.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button2_MouseUp);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(3, 97);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(39, 34);
            this.button5.TabIndex = 5;
            this.button5.Text = "2";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button9_MouseDown);
            this.button5.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button9_MouseUp);
            // 
            // button6
            // 
            this.button6.Location = new System.Drawing.Point(73, 97);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(39, 34);
            this.button6.TabIndex = 6;
            this.button6.Text = "3";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button10_MouseDown);
            this.button6.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button10_MouseUp);
            // 
            // button7
            // 
            this.button7.Location = new System.Drawing.Point(143, 97);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(39, 34);
            this.button7.TabIndex = 7;
            this.button7.Text = "4";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button11_MouseDown);
            this.button7.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button11_MouseUp);
            // 
            // button8
            // 
            this.button8.Location = new System.Drawing.Point(143, 204);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(39, 34);
            this.button8.TabIndex = 9;
            this.button8.Text = "Y";
            this.button8.UseVisualStyleBackColor = true;
            this.button8.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button6_MouseDown);
            this.button8.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button6_MouseUp);
            // 
            // button9
            // 
            this.button9.Location = new System.Drawing.Point(143, 164);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(39, 34);
            this.button9.TabIndex = 8;
            this.button9.Text = "X";
            this.button9.UseVisualStyleBackColor = true;
            this.button9.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button4_MouseDown);
            this.button9.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button4_MouseUp);
            // 
            // button10
            // 
            this.button10.Location = new System.Drawing.Point(15, 275);
            this.button10.Name = "button10";
            this.button10.Size = new System.Drawing.Size(75, 37);
            this.button10.TabIndex = 10;
            this.button10.Text = "Cancel";
            this.button10.UseVisualStyleBackColor = true;
            this.button10.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button8_MouseDown);
            this.button10.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button8_MouseUp);
            // 
            // button11
            // 
            this.button11.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button11.Location = new System.Drawing.Point(96, 275);
            this.button11.Name = "button11";
            this.button11.Size = new System.Drawing.Size(75, 37);
            this.button11.TabIndex = 11;
            this.button11.Text = "Ok";
            this.button11.UseVisualStyleBackColor = true;
            this.button11.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button13_MouseDown);
            this.button11.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button13_MouseUp);
            // 
            // button12
            // 
            this.button12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.button12.Location = new System.Drawing.Point(96, 318);
            this.button12.Name = "button12";
            this.button12.Size = new System.Drawing.Size(75, 37);
            this.button12.TabIndex = 13;
            this.button12.Text = "1";
            this.button12.UseVisualStyleBackColor = true;
            this.button12.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button12_MouseDown);
            this.button12.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button12_MouseUp);
            // 
            // button13
            // 
            this.button13.Location = new System.Drawing.Point(15, 318);
            this.button13.Name = "button13";
            this.button13.Size = new System.Drawing.Size(75, 37);
            this.button13.TabIndex = 12;
            this.button13.Text = "Stop";
            this.button13.UseVisualStyleBackColor = true;
            this.button13.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button7_MouseDown);
            this.button13.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button7_MouseUp);
            // 
            // button14
            // 
            this.button14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button14.Location = new System.Drawing.Point(51, 372);
            this.button14.Name = "button14";
            this.button14.Size = new System.Drawing.Size(75, 23);
            this.button14.TabIndex = 14;
            this.button14.Text = "Settings";
            this.button14.UseVisualStyleBackColor = true;
            this.button14.Click += new System.EventHandler(this.button15_Click);
            // 
            // Pendant
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.button14);
            this.Controls.Add(this.button12);
            this.Controls.Add(this.button13);
            this.Controls.Add(this.button11);
            this.Controls.Add(this.button10);
            this.Controls.Add(this.button8);
            this.Controls.Add(this.button9);
            this.Controls.Add(this.button7);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.pictureBox1);
            this.Name = "Pendant";
            this.Size = new System.Drawing.Size(185, 398);
            this.Load += new System.EventHandler(delegate(object sender, EventArgs e)
            {
            });
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
