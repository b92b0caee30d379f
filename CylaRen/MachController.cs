/*
 * Owns the link to a motion controller on a serial port and turns jog, stop, homing, offset and
 * status requests into text commands for it. The constructor loads settings, cells, motor
 * configurations and toolheads, and falls back to defaults for any that are missing. The Listner
 * loop runs on a background thread: it reconnects the port, reads each status packet and decodes
 * motor positions and flags into the Motor objects and the status bar. UI-side routines send
 * commands through SendCommand or SendCode, then poll StatusCount, MachStop and abort while
 * pumping DoEvents. The count in ActiveFunctions serves as the busy lock, and it also decides when
 * a raised abort flag resets itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO.Ports;
using System.IO;
using System.Drawing;
using System.Diagnostics;

namespace CylaRen
{
    public class MachController
    {
        //Setup Controller Thread Components
        SerialPort sp;
        /// <summary>
        /// Points to the most recently constructed controller. The constructor sets it first, so
        /// code reached later in the constructor can already use it.
        /// </summary>
        public static MachController I;
        public Thread StatusChecker;
        /// <summary>
        /// Starts as a zero-filled 1000-byte buffer. Each status packet that the listener accepts
        /// replaces the whole array, so a packet is always 87 or 174 bytes long.
        /// </summary>
        public byte[] StatusBits = new byte[1000];
        /// <summary>
        /// Set for the length of each serial write. SendCommand, SendCode and the listener all spin
        /// on it, so that only one of them writes to the port at a time.
        /// </summary>
        private bool outgoingmessagewaiting = false;
        /// <summary>
        /// A WinForms timer. Its Tick runs on the UI thread once a second and lowers Countdown.
        /// </summary>
        public System.Windows.Forms.Timer countdownTimer = new System.Windows.Forms.Timer();
        public DateTime machineLastMoved = DateTime.Today;
        /// <summary>
        /// Set in the first-line-of-code constructor? No: this flag is declared here, and none of
        /// the methods below read or write it.
        /// </summary>
        public bool gettingStatus = false;
        /// <summary>
        /// Holds the last value that GETCURRENTSEGMENT decoded from the status bytes.
        /// </summary>
        public int SEG = 0;
        public string stat1 = "";
        public string stat2 = "";
        public string stat3 = "";
        public string stat4 = "";
        public Settings settings = new Settings();
        /// <summary>
        /// Demo (simulation) mode starts on. ConnectController clears it only after the port really
        /// opens. While it is set, the send methods log commands but write nothing, and the status
        /// checks return fixed answers.
        /// </summary>
        public bool Demo = true;
        /// <summary>
        /// While set, sent commands are written to the log, and the callers that raise and lower
        /// ActiveFunctions are tracked in activelog.
        /// </summary>
        public bool testing = true;
        /// <summary>
        /// Tracks which of the two prefixed send modes was used last. SendCode sets it, while
        /// SendCommand and each listener poll clear it. A send that finds the other mode prefixes
        /// its line to switch.
        /// </summary>
        public bool BUFFEROPEN = false;
        /// <summary>
        /// Copied from bit 0 of status byte 53 on every accepted packet. SendCode stalls while it
        /// is set.
        /// </summary>
        public bool RotaryBufferFull = false;
        private bool _abort = false;
        /// <summary>
        /// Counts status polls still to be awaited. Waiting code sets it, for example to 3, and the
        /// listener lowers it by one per poll. Reaching zero therefore means that many fresh
        /// packets have been decoded since the wait began.
        /// </summary>
        public int StatusCount = 0;
        /// <summary>
        /// Seconds left on a timed wait. countdownTick lowers it by one per tick and never lets it
        /// go below zero.
        /// </summary>
        public int Countdown = 0;
        public bool abort
        {
            get
            {
                // An abort resets itself on the first read after every busy routine has finished.
                // So abortAll with nothing running has no lasting effect, while a running routine
                // sees the flag until it lowers ActiveFunctions to zero.
                if (this._abort && this.ActiveFunctions <= 0)
                {
                    this._abort = false;
                }
                return this._abort;
            }
            set
            {
                this._abort = value;
            }
        }
        /// <summary>
        /// Backing store for the busy count. ISBUSY treats any value above zero as busy.
        /// </summary>
        private int _ActiveFunctions;
        /// <summary>
        /// When testing, holds the names of methods that raised the busy count and have not yet
        /// lowered it. This helps find an increment that has no matching decrement.
        /// </summary>
        private List<string> activelog = new List<string>();
        public int ActiveFunctions
        {
            get { return this._ActiveFunctions; }
            set
            {
                if (this.testing)
                {
                    // An increment records the calling method's name, taken from stack frame 1. A
                    // decrement removes one entry with that name, so the calls must pair up in the
                    // same method.
                    if (value > this._ActiveFunctions)
                        this.activelog.Add(new StackTrace().GetFrame(1).GetMethod().Name);
                    else
                        this.activelog.Remove(new StackTrace().GetFrame(1).GetMethod().Name);
                }
                this._ActiveFunctions = value;
                // Writes the count straight to a status form text box from whichever thread
                // changed the value.
                DynStatus.Instance.txtActiveFunctions.Text = value.ToString();
            }
        }
        /// <summary>
        /// AutoHome waits while this is true, unless in demo mode or aborted.
        /// </summary>
        public bool MachinePhasing = false;

        
        public Pendant Pendant;

        /// <summary>
        /// Replaced in the constructor from MotorConfigurations.xml. It always holds at least one
        /// entry afterwards, so CurrentMotorConfig is set.
        /// </summary>
        public List<MotorConfiguration> MotorConfigurations = new List<MotorConfiguration>();

        public ToolLibrary ToolLibrary;

        public List<Toolhead> Toolheads = new List<Toolhead>();

        public AccessoryManager AccessoryManager = new AccessoryManager();

        public ButtonManager ButtonManager;

        public MotorConfiguration CurrentMotorConfig;

        public Toolhead CurrentToolhead;

        public ToolChanger ToolChanger;

        /// <summary>
        /// Filled in the constructor with seven cells, numbered 0 to 6.
        /// </summary>
        public List<Cell> Cells = new List<Cell>();

        /// <summary>
        /// The active work cell. Equalize and park routines write their offsets into it, and
        /// getPrimaryCell reassigns it.
        /// </summary>
        public Cell SelectedCell;

        /// <summary>
        /// Ten entries, one for each axis index that ApplySettings walks through as an AxisType.
        /// </summary>
        public List<AxisSetting> AxisSettings = new List<AxisSetting>();
        /// <summary>
        /// The last log line written, after control characters are escaped. It is compared with
        /// each new line so that consecutive repeats collapse into a count, and its empty starting
        /// value marks the first write, which deletes the old log.
        /// </summary>
        private string logLastLine = string.Empty;
        int logLastLineCount = 0;

        // -------------------------------------------
        // ARTMACH3 CONTROLLER BASE CLASS TO INITIALIZE
        // -------------------------------------------
        public MachController()
        {
            // Set before anything else, so objects built below can already reach the controller
            // through I.
            I = this;

            // Loads saved settings if the file exists. Save then runs in every case, so a first
            // run writes the defaults to disk.
            if (System.IO.File.Exists(ProgramPath.ArtMach3Folder + Settings.SaveFile))
            {
                this.settings = Settings.Deserialize();
            }

            this.settings.Save();
            System.Windows.Forms.Application.DoEvents();

            // The listener thread is created here at lowest priority and as a background thread,
            // so it does not keep the process alive. The constructor does not start it.
            this.StatusChecker = new Thread(new ThreadStart(this.Listner));
            this.StatusChecker.Priority = System.Threading.ThreadPriority.Lowest;
            this.StatusChecker.IsBackground = true;

            // The list is empty at this point, so seven cells are always created.
            // settings.ActiveWorkcell must be 0–6 for the indexer on the next lines.
            if (this.Cells.Count == 0)
            {
                for (int i = 0; i < 7; i++)
                {
                    this.Cells.Add(new Cell(i));
                }
            }
            this.SelectedCell = this.Cells[this.settings.ActiveWorkcell];

            this.ToolLibrary = new ToolLibrary(true);

            this.ButtonManager = new ButtonManager(true);

            this.ToolChanger = new ToolChanger();

            this.AccessoryManager = new AccessoryManager(true);

            // Returns null or an empty list when the XML is missing or unreadable. Both cases are
            // replaced by a single default configuration numbered 1.
            this.MotorConfigurations = Functions.DeserializeObjXml<List<MotorConfiguration>>("MotorConfigurations.xml");
            if (this.MotorConfigurations == null)
            {
                this.MotorConfigurations = new List<MotorConfiguration>();
            }
            if (this.MotorConfigurations.Count == 0)
            {
                MotorConfiguration motorConfiguration = new MotorConfiguration();
                motorConfiguration.Number = 1;
                this.MotorConfigurations.Add(motorConfiguration);
            }
            this.CurrentMotorConfig = this.MotorConfigurations.FirstOrDefault();

            // Same fallback as for motor configurations. A missing or empty toolhead list becomes
            // one default toolhead numbered 1.
            this.Toolheads = Functions.DeserializeObjXml<List<Toolhead>>("Toolheads.xml");
            if (this.Toolheads == null)
            {
                this.Toolheads = new List<Toolhead>();
            }
            if (this.Toolheads.Count == 0)
            {
                Toolhead toolhead = new Toolhead();
                toolhead.Number = 1;
                this.Toolheads.Add(toolhead);
            }
            this.CurrentToolhead = this.Toolheads.FirstOrDefault();

            // One AxisSetting per axis index 0–9, to match the loop in ApplySettings.
            for(int i = 0; i < 10; i++)
            {
                this.AxisSettings.Add(new AxisSetting());
            }

            // Replaces the timer from the field initializer with a fresh one. It ticks every 1000
            // ms and drives countdownTick.
            this.countdownTimer = new System.Windows.Forms.Timer();
            this.countdownTimer.Interval = 1000;
            this.countdownTimer.Enabled = true; // Enable the timer
            this.countdownTimer.Tick += new EventHandler(this.countdownTick);
            this.countdownTimer.Start();
            System.Windows.Forms.Application.DoEvents();
        }

        



        /// <summary>
        /// Reopens the port named by settings.ControllerPort. The method leaves demo mode only when
        /// Open succeeds. Both failure messages begin with "COM" and the success message does not,
        /// and the listener relies on this to decide whether to show a message.
        /// </summary>
        public string ConnectController()
        {
            Demo = true;
            string[] portNames = System.IO.Ports.SerialPort.GetPortNames();
            // Checks that the bare name, for example COM3, is listed before opening. The open
            // itself uses the \\.\COM device-path form that Windows accepts for any port number.
            if (!portNames.Contains<string>(@"COM" + settings.ControllerPort.ToString()))
            {
                sp = null;
                return @"COM Does not Exist";
            }
            try
            {
                sp = new SerialPort(@"\\.\COM" + settings.ControllerPort.ToString(), settings.ControllerBaud, Parity.None, 8, StopBits.One);
                sp.Open();
            }
            catch (Exception f)
            {
                sp = null;
                return @"COM Error Opening Port, Sim Mode Enabled, " + f.Message;
            }
            Demo = false;
            return @"Connected COM";
        }

        /// <summary>
        /// True only when a port object exists and is open. After a read error the listener closes
        /// the port, so this becomes false and the next poll reconnects.
        /// </summary>
        public bool IsControllerConnect()
        {
            if (sp == null)
                return false;
            if (!this.sp.IsOpen)
                return false;
            else
                return true;
        }

        public void countdownTick(object source, System.EventArgs e)
        {
            // Counts down to zero and clamps any negative value that was set by hand back to zero.
            if (this.Countdown > 0)
            {
                this.Countdown--;
            }
            if (this.Countdown < 0)
            {
                this.Countdown = 0;
            }
        }

        #region "Jog Commands"

        /// <summary>
        /// The A-prefixed single-axis helpers forward with useAbsolute set to true. The plain ones
        /// leave it false, so the motor's MasterOffset is added before the limit clamp.
        /// </summary>
        public void AJogZto(double Z, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null)
        {
            AJogAxisto(Z, AxisType.Z, Accel, Jogfeed, ignorelimits, WaitTarget);
        }

        public void AJogYto(double Y, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null)
        {
            AJogAxisto(Y, AxisType.Y, Accel, Jogfeed, ignorelimits, WaitTarget);
        }

        public void AJogXto(double X, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null)
        {
            AJogAxisto(X, AxisType.X, Accel, Jogfeed, ignorelimits, WaitTarget);
        }

        /// <summary>
        /// Sends X and Y as a single batched move in absolute mode. See JogAxesTo.
        /// </summary>
        public void AJogXYto(double X, double Y, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null)
        {
            JogAxesTo(new double[] { X, Y }, new AxisType[] { AxisType.X, AxisType.Y }, Accel, Jogfeed, ignorelimits, WaitTarget, true);
        }

        public void AJogXYZto(double X, double Y, double Z, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null)
        {
            JogAxesTo(new double[] { X, Y, Z }, new AxisType[] { AxisType.X, AxisType.Y, AxisType.Z }, Accel, Jogfeed, ignorelimits, WaitTarget, true);
        }

        public void JogZto(double Z, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null)
        {
            JogAxisto(Z, AxisType.Z, Accel, Jogfeed, ignorelimits, WaitTarget);
        }

        public void JogYto(double Y, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null)
        {
            JogAxisto(Y, AxisType.Y, Accel, Jogfeed, ignorelimits, WaitTarget);
        }

        public void JogXto(double X, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null)
        {
            JogAxisto(X, AxisType.X, Accel, Jogfeed, ignorelimits, WaitTarget);
        }

        public void JogXYto(double X, double Y, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null)
        {
            JogAxesTo(new double[] { X, Y }, new AxisType[] { AxisType.X, AxisType.Y }, Accel, Jogfeed, ignorelimits, WaitTarget, false);
        }

        public void JogXYZto(double X, double Y, double Z, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null)
        {
            JogAxesTo(new double[] { X, Y, Z }, new AxisType[] { AxisType.X, AxisType.Y, AxisType.Z }, Accel, Jogfeed, ignorelimits, WaitTarget, false);
        }

        public void AJogAxisto(double Position, AxisType Axis, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null)
        {
            JogAxisto(Position, Axis, Accel, Jogfeed, ignorelimits, WaitTarget, true);
        }

        /// <summary>
        /// Builds two command strings for every motor mapped to the axis. cmds[0] sets acceleration
        /// and jog speed, and cmds[1] holds the absolute jog targets. With sendCommand false it
        /// only returns them, so JogAxesTo can combine several axes into one motion line.
        /// </summary>
        public string[] JogAxisto(double Position, AxisType Axis, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null, bool useAbsolute = false, bool sendCommand = true)
        {
            string[] cmds = { "", "" };
            List<Motor> motors = this.getMotorsByAxis(Axis);
            foreach (Motor motor in motors)
            {
                // Relative mode adds MasterOffset, clamps, then subtracts it again. Take offset
                // 10, limits 0–100 and input 95: 95 becomes 105, is clamped to 100, and ends as 90
                // before scaling. Absolute mode skips the add, so 95 is clamped as is and ends as
                // 85.
                if (!useAbsolute)
                {
                    Position = Position + motor.MasterOffset;
                }

                // A null acceleration or feed is replaced by the first motor's value. Because the
                // nullable itself is overwritten, later motors on the same axis reuse that first
                // motor's default.
                if (Accel == null)
                    Accel = motor.MaximumAcceleration;

                if (Jogfeed == null)
                    Jogfeed = motor.MaximumFeed;

                // The requested feed is capped at the motor's MaximumFeed.
                if (Jogfeed > motor.MaximumFeed && Jogfeed != null)
                    Jogfeed = motor.MaximumFeed;

                if (ignorelimits == null)
                    ignorelimits = false;

                if (ignorelimits == false)
                {
                    if (Position < motor.MinimumPosition)
                        Position = motor.MinimumPosition;

                    if (Position > motor.MaximumPosition)
                        Position = motor.MaximumPosition;
                }
                Position = Position - motor.MasterOffset;

                // Commands for all motors are joined with no separator, so each string goes out as
                // one line. Feed is divided by 60000 and multiplied by Scale: feed 6000 with Scale
                // 1000 gives JOG(n)=100.000.
                cmds[0] += "ACC" + "(" + motor.Number + ")=" + Accel.Value.ToString("0.000");
                cmds[0] += "JOG" + "(" + motor.Number + ")=" + (Jogfeed.Value / 60000 * motor.Scale).ToString("0.000");
                // The target is sent in scaled units, Position × Scale, using default number
                // formatting.
                cmds[1] += "AJOG" + motor.Number + "," + Position * motor.Scale;
            }
            if (sendCommand)
            {
                this.SendCommand(cmds[0]);
                this.SendCommand(cmds[1]);
            }
            return cmds;
        }

        /// <summary>
        /// Sends each axis's setup line at once but collects the motion parts and sends them
        /// together afterwards, so the axes start from one command. With WaitTarget true, it then
        /// polls until every axis's primary motor is within 0.1 of the requested position, or until
        /// abort.
        /// </summary>
        public void JogAxesTo(double[] Positions, AxisType[] Axes, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null, bool useAbsolute = false)
        {
            List<KeyValuePair<Motor, double>> waitingfor = new List<KeyValuePair<Motor, double>>();
            string[] cmds = { "", "" };
            for (int i = 0; i < Math.Max(Positions.Count(), Axes.Count()); i++)
            {
                // Relies on Positions and Axes having the same length, since both are indexed by
                // i.
                string[] AxisMotorCommands = JogAxisto(Positions[i], Axes[i], Accel, Jogfeed, ignorelimits, WaitTarget, useAbsolute, false);
                this.SendCommand(AxisMotorCommands[0]);
                cmds[1] += AxisMotorCommands[1];
                if (WaitTarget == true)
                {
                    // The wait compares against the value that was requested, not the clamped one.
                    waitingfor.Add(new KeyValuePair<Motor, double>(getPrimaryMotorByAxis(Axes[i]), Positions[i]));
                }
            }
            SendCommand(cmds[1]);
            int WaitCount = waitingfor.Count;

            // WaitCount is recounted on every pass. The loop ends only when all tracked motors are
            // in range at the same time.
            while (WaitCount != 0 && WaitTarget == true && !this.abort)
            {
                WaitCount = waitingfor.Count;
                foreach (KeyValuePair<Motor, double> waitkvp in waitingfor)
                {
                    if (Math.Abs(waitkvp.Key.Position - waitkvp.Value) < 0.1)
                        WaitCount--;
                }
                // Pumps messages so the UI stays responsive while this loop blocks the calling
                // thread.
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public void JogXstop()
        {
            JogAxisStop(AxisType.X);
        }

        public void JogYstop()
        {
            JogAxisStop(AxisType.Y);
        }

        public void JogZstop()
        {
            JogAxisStop(AxisType.Z);
        }

        /// <summary>
        /// Sets each motor on the axis to its maximum acceleration and then sends one line of STOP
        /// commands for all of them, so they decelerate together.
        /// </summary>
        public void JogAxisStop(AxisType Axis)
        {
            List<Motor> motors = getMotorsByAxis(Axis);
            string[] stopcmd = { "", "" };
            foreach (Motor motor in motors)
            {
                stopcmd[0] += "ACC" + "(" + motor.Number + ")=" + motor.MaximumAcceleration.ToString("0.000");
                stopcmd[1] += "STOP" + motor.Number.ToString() + "ATA";
            }

            this.SendCommand(stopcmd[0]);
            this.SendCommand(stopcmd[1]);
        }

        #endregion


        #region "Jog Motor Commands"
        /// <summary>
        /// Raises Z to absolute 0 using the Z primary motor's jog acceleration and feed. It then
        /// waits for three status polls, so the flags reflect the new move, and after that for
        /// MachStop. Demo mode skips everything.
        /// </summary>
        public void LiftTop()
        {
            if (this.Demo)
                return;
            this.ActiveFunctions++;
            addTroubleShootLog("Lifted to top");
            var zmotor = getPrimaryMotorByAxis(AxisType.Z);
            AJogZto(0, zmotor.JogAcceleration, zmotor.JogFeed);

            // Waiting for three polls first keeps MachStop from reading stale "stopped" flags from
            // before the move began.
            this.StatusCount = 3;
            while (this.StatusCount > 0 && !this.abort)
            {
                Thread.Sleep(5);
                System.Windows.Forms.Application.DoEvents();
            }

            while (!this.MachStop())
            {
                Thread.Sleep(5);
                System.Windows.Forms.Application.DoEvents();
                if (this.abort)
                    break;
                // Exits the application if the main form is gone, because this loop would
                // otherwise spin with nothing left to drive it.
                if (FormCylaRen.I.IsDisposed)
                    System.Windows.Forms.Application.Exit();
            }
            this.ActiveFunctions--;
        }

        /// <summary>
        /// Forwards with useAbsolute set to true, so no MasterOffset is added before the clamp.
        /// </summary>
        public double AjogMotorTo(int MNUM, double Position, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null)
        {
            return JogMotorTo(MNUM, Position, Accel, Jogfeed, ignorelimits, WaitTarget, true);
        }

        /// <summary>
        /// Single-motor version of JogAxisto. It uses the same offset, clamp and feed rules and
        /// sends at once. It returns the final unscaled target, with MasterOffset already
        /// subtracted. An unknown motor number returns the input unchanged and sends nothing.
        /// </summary>
        public double JogMotorTo(int MNUM, double Position, double? Accel = null, double? Jogfeed = null, bool? ignorelimits = null, bool? WaitTarget = null, bool? useAbsolute = null)
        {
            string[] cmds = new string[2];
            cmds[0] = string.Empty;
            cmds[1] = string.Empty;

            Motor motor = this.CurrentMotorConfig.Motors.FirstOrDefault(a => a.Number == MNUM);
            if (motor == null)
            {
                return Position;
            }

            if (useAbsolute == null || useAbsolute == false)
            {
                Position = Position + motor.MasterOffset;
            }

            if (Accel == null)
                Accel = motor.MaximumAcceleration;

            if (Jogfeed == null)
                Jogfeed = motor.MaximumFeed;

            if (Jogfeed > motor.MaximumFeed && Jogfeed != null)
                Jogfeed = motor.MaximumFeed;

            if (ignorelimits == null)
                ignorelimits = false;

            if (ignorelimits == false)
            {
                if (Position < motor.MinimumPosition)
                    Position = motor.MinimumPosition;

                if (Position > motor.MaximumPosition)
                    Position = motor.MaximumPosition;
            }
            Position = Position - motor.MasterOffset;

            cmds[0] += "ACC" + "(" + motor.Number + ")=" + Accel.Value.ToString("0.000");
            cmds[0] += "JOG" + "(" + motor.Number + ")=" + (Jogfeed.Value / 60000 * motor.Scale).ToString("0.000");
            cmds[1] += "AJOG" + motor.Number + "," + Position * motor.Scale;

            this.SendCommand(cmds[0]);
            this.SendCommand(cmds[1]);
            return Position;
        }

        /// <summary>
        /// Builds one acceleration line and one STOP…ATM line covering every listed motor number
        /// that exists in the current configuration. Unknown numbers are skipped.
        /// </summary>
        public void JogMstop(params int[] MotorsToStop)
        {
            string[] motorstopCmds = { "", "" };
            foreach (var mnum in MotorsToStop)
            {
                var motor = this.CurrentMotorConfig.Motors.FirstOrDefault(a => a.Number == mnum);
                if (motor != null)
                {
                    motorstopCmds[0] += "ACC(" + mnum + ")=" + motor.MaximumAcceleration.ToString("0.000") + "000";
                    motorstopCmds[1] += "STOP" + mnum.ToString() + "ATM";
                }
            }

            this.SendCommand(motorstopCmds[0]);
            this.SendCommand(motorstopCmds[1]);
        }

        #endregion

        #region "Equalization Functions"
        public void Xequ0()
        {
            Axisequ0(AxisType.X);
        }
        public void Yequ0()
        {
            Axisequ0(AxisType.Y);
        }
        public void Zequ0()
        {
            Axisequ0(AxisType.Z);
        }
        public void XYequ0()
        {
            Axisequ0(new AxisType[] { AxisType.X, AxisType.Y });
        }

        public void XYZequ0()
        {
            Axisequ0(new AxisType[] { AxisType.X, AxisType.Y, AxisType.Z });
        }

        public void Axisequ0(AxisType Axis)
        {
            Axisequ0(new AxisType[] { Axis });
        }

        /// <summary>
        /// Zeroes each axis in the selected cell. The offset stored is the primary motor's position
        /// minus the material size for that offset slot, when UseMaterialOffset is set. For
        /// example, position 12.5 with size 2.0 stores 10.5. The method does nothing while another
        /// routine is busy.
        /// </summary>
        public void Axisequ0(AxisType[] Axes)
        {
            if (this.ISBUSY())
                return;

            this.ActiveFunctions++;
            foreach (AxisType axis in Axes)
            {
                Motor MainMotor = this.getPrimaryMotorByAxis(axis);
                double offset = 0;
                if (MainMotor.UseMaterialOffset)
                {
                    offset += SelectedCell.Size[MainMotor.OffsetNumber];
                }
                // The tool offset term currently adds 0.
                if (MainMotor.UseToolOffset)
                {
                    offset += 0;
                }
                this.SelectedCell.setOffset(MainMotor.OffsetNumber, MainMotor.Position - offset);
            }
            this.ActiveFunctions--;
        }

        #endregion

        #region "Serial Port Commands"

        /// <summary>
        /// Sends one command line. While not connected and not in demo mode it returns silently. In
        /// demo mode it logs the line and then returns without writing.
        /// </summary>
        public void SendCommand(string OUTSTRING)
        {
            if (!IsControllerConnect() && !this.Demo)
                return;
            
            if (this.testing)
            {
                addTroubleShootLog("CMD = " + OUTSTRING);
            }
            
            if (this.Demo)
                return;
            
            // The last send went through SendCode, so this line is prefixed to switch modes, and
            // the flag is cleared.
            if (this.BUFFEROPEN)
            {
                OUTSTRING = "&$1O" + OUTSTRING;
                this.BUFFEROPEN = false;
            }

            // Waits while more than 100 bytes are still queued for output or another write is in
            // flight. Messages are pumped meanwhile.
            while (sp.BytesToWrite > 100 || outgoingmessagewaiting)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(1);
            }
            try
            {
                this.outgoingmessagewaiting = true;

                // Uses the port's NewLine, which the listener sets to "\r". Write errors are
                // swallowed, and the finally clause always releases the in-flight flag.
                sp.WriteLine(OUTSTRING);
                

            }
            catch
            {
            }
            finally
            {
                this.outgoingmessagewaiting = false;
            }
        }

        /// <summary>
        /// Sends the "&amp;&amp;" code only when the buffered mode is not already active. In
        /// SendCode that code skips the buffer-full wait and sets BUFFEROPEN.
        /// </summary>
        public void openBuffer()
        {
            if (!this.BUFFEROPEN)
            {
                this.SendCode("&&");
            }
        }

        /// <summary>
        /// Sends through the buffered path. It waits while the rotary buffer status bit says the
        /// buffer is full, prefixes the line when switching into this mode, and waits for any
        /// in-flight write. An abort ends the full-buffer wait early, and the code is still sent.
        /// </summary>
        public void SendCode(string OUTcode)
        {
            if (!IsControllerConnect() && !this.Demo)
                return;
            
            if (this.testing)
            {
                addTroubleShootLog("CODE = " + OUTcode);
            }
            
            if (this.Demo)
                return;

            // "&&" is exempt from the wait so that openBuffer can be sent while the buffer is
            // full.
            while (OUTcode != "&&" && CSRotaryFull())
            {
                try
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                catch (Exception) { }
                // On roughly half of the waiting passes, chosen at random, it calls openBuffer.
                // That call sends only if a listener poll has cleared BUFFEROPEN in the meantime.
                if (new Random().Next(0, 100) > 50)
                    this.openBuffer();
                if (this.abort)
                    break;
                Thread.Sleep(1);

            }

            if (this.BUFFEROPEN == false)
            {
                OUTcode = "&$2O" + OUTcode;
                this.BUFFEROPEN = true;
            }

            while (outgoingmessagewaiting)
            {
                Thread.Sleep(1);
            }
            try
            {
                this.outgoingmessagewaiting = true;
                sp.WriteLine(OUTcode);
                

            }
            catch
            {
            }
            finally
            {
                this.outgoingmessagewaiting = false;
            }
        }

        #endregion


        /// <summary>
        /// Appends a timestamped line to CylaRen.log when testing is on. Control characters 0–31
        /// are written as markers, so a carriage return (13) appears as "CHR"13"CHR". A run of
        /// identical lines is stored once and followed by a repeat count.
        /// </summary>
        public void addTroubleShootLog(string newline)
        {
            // The escaping runs before the testing check, so the comparison below always sees the
            // escaped text.
            for (int i = 0; i < 32; i++)
                newline = newline.Replace(((char)i).ToString(), @"""CHR""" + i + @"""CHR""");

            if (!this.testing)
                return;

            string loglastLineNew = string.Empty;
            // The first logged line of a run deletes the previous log file.
            if (this.logLastLine == string.Empty)
            {
                System.IO.File.Delete(@"CylaRen.log");
            }

            // Repeats are counted and not written. When a different line arrives, the count is
            // written first: three identical lines give count 2 and then "Previous Line x3".
            if (this.logLastLine == newline)
            {
                this.logLastLineCount++;
                return;
            }
            else
            {
                if (this.logLastLineCount > 0)
                    loglastLineNew = "Previous Line x" + (this.logLastLineCount + 1);
            }
                        
            this.logLastLineCount = 0;
            this.logLastLine = newline;
            // Each entry starts with a line break. Milliseconds are added as five digits, for
            // example 00042.
            newline = loglastLineNew + Environment.NewLine + System.DateTime.Now.ToString() + " " + System.DateTime.Now.Millisecond.ToString("00000") + "\t" + newline;

            StreamWriter writer = null;
            try
            {
                writer = System.IO.File.AppendText(@"CylaRen.log");
                writer.Write(newline);
            }
            catch { }
            finally
            {
                // Close is wrapped in its own try, because writer is still null if AppendText
                // threw.
                try
                {
                    writer.Close();
                    writer.Dispose();
                }
                catch { }
            }
        }
        /// <summary>
        /// Background poll loop. Each pass reconnects if needed, reads every byte waiting on the
        /// port, sends the next status request, decodes the bytes if they form a valid packet,
        /// lowers StatusCount and sleeps. A pass therefore reads the reply to the request sent on
        /// the previous pass.
        /// </summary>
        private void Listner()
        {
            bool oneTimeMsgSent = false;

            // Starts in the buffered-mode state and waits a second before the first poll.
            this.BUFFEROPEN = true;
            Thread.Sleep(1000);
            while (true)
            {
                if (!this.IsControllerConnect())
                {
                    var connectStatus = this.ConnectController();
                    if (!this.IsControllerConnect())
                    {
                        // Shows a connection failure only once per disconnected stretch, with the
                        // prefix stripped, and retries every two seconds. Success resets the flag
                        // on the next line.
                        if (!oneTimeMsgSent && connectStatus.StartsWith(@"COM"))
                        {
                            ArtMessageBox.MessageBoxEx.Show(connectStatus.Replace(@"COM Error Opening Port, Sim Mode Enabled, ", string.Empty));
                        }
                        oneTimeMsgSent = true;
                        System.Threading.Thread.Sleep(2000);
                        continue;
                    }
                }
                oneTimeMsgSent = false;

                DateTime StartTime = System.DateTime.Now;
                string debug = string.Empty;
                byte[] checkresult;
                try
                {
                    checkresult = new byte[this.sp.BytesToRead];
                    this.sp.Read(checkresult, 0, checkresult.Length);
                }
                catch (Exception ex)
                {
                    addTroubleShootLog("Status read error ### " + ex.Message);
                    // Closes the port after a read failure, so the next pass reconnects.
                    try { this.sp.Close(); } catch { }
                    continue;
                }

                // Clearing the flag here makes the next SendCommand or SendCode prefix its line
                // again.
                this.BUFFEROPEN = false;
                while (outgoingmessagewaiting)
                {
                    Thread.Sleep(1);
                }
                try
                {
                    outgoingmessagewaiting = true;
                    // Sets the line terminator to "\r" for this and every later WriteLine on the
                    // port, including those in SendCommand and SendCode.
                    sp.NewLine = "\r";
                    sp.WriteLine(("\f\x05").ToString());
                }
                catch
                {
                }
                finally
                {
                    outgoingmessagewaiting = false;
                }


                // Only packets of 87 or 174 bytes are decoded. Anything else, including an empty
                // read, is logged and ignored, and the previous status stays in place.
                if (checkresult.Length - 1 != 86 && checkresult.Length - 1 != 173)
                {
                    addTroubleShootLog("Can't module 6 - Status Bits Ignored - Interupt Comms? ### " + debug);
                }
                else
                {
                    this.StatusBits = checkresult;

                    this.RotaryBufferFull = Convert.ToBoolean(this.StatusBits[53] & 1);
                        
                    updateMotors();
                }


                // Every pass lowers StatusCount, whether or not its packet was valid.
                if (StatusCount > 0)
                    StatusCount--;
             

                debug = (DateTime.Now - StartTime).TotalMilliseconds.ToString() + Environment.NewLine + debug;

                var totaltime = (DateTime.Now - StartTime).TotalMilliseconds;
                System.Windows.Forms.Application.DoEvents();
                // Keeps each cycle at about 100 ms and never sleeps less than 50. Work that took
                // 30 ms sleeps 70; work that took 80 ms sleeps 50.
                int waittime = Math.Max(50, Math.Min(100, 100 - (int)totaltime));

                Thread.Sleep(waittime);
            }
        }
        /// <summary>
        /// Decodes each motor's position and flags from StatusBits into the Motor objects. It then
        /// updates the main form's position status bar through Invoke, because this runs on the
        /// listener thread. Motor i uses a 6-byte block, bytes 6i−6 to 6i−1: flags in the first
        /// three bytes and position in the last three.
        /// </summary>
        public void updateMotors()
        {
            CydeDor.Vector3D machinePos = new CydeDor.Vector3D();
            bool posupdated = false;
            // j points at the most significant position byte of motor 1, which is byte 5. It
            // advances by 6 for each motor index.
            int j = 5;
            int MachinePosCtr = 0;
            bool MachinePosStatusBarEnabled = Convert.ToBoolean(FormCylaRen.I.MachinePosStatusBar.Tag);
            for (int i = 1; i <= this.CurrentMotorConfig.Motors.Count; i++)
            {
                Motor motor = this.CurrentMotorConfig.Motors.Find(a => a.Number == i);
                if (motor != null)
                {
                    // Builds a 24-bit value with byte j as the high byte and byte j−2 as the low
                    // byte. Values above 8388607 are shifted to negative, and the result is
                    // multiplied by 10 to give PositionCounts.
                    double countvalue = this.StatusBits[j];
                    countvalue *= 256;
                    countvalue += this.StatusBits[j - 1];
                    countvalue *= 256;
                    countvalue += this.StatusBits[j - 2];
                    if (countvalue > 8388607)
                        countvalue = countvalue - 16777215;

                    // Each shown motor takes two status bar items, one for machine position and
                    // one for user position. That total sets the item width below.
                    if (motor.Show)
                        MachinePosCtr += 2;

                    double motorcounts = countvalue * 10;

                    motor.PositionCounts = motorcounts;
                    // Updated on every decoded packet that contains at least one configured motor,
                    // whether or not the motor actually moved.
                    machineLastMoved = DateTime.Now;
                    posupdated = true;
                    motor.MotorActive = Convert.ToBoolean(Math.Sign(this.StatusBits[-4 + motor.Number * 6] & 0x80));
                    motor.MotorOpenLoop = Convert.ToBoolean(Math.Sign(this.StatusBits[-4 + motor.Number * 6] & 0x04));
                    motor.MotorRunningProg = Convert.ToBoolean(Math.Sign(this.StatusBits[-4 + motor.Number * 6] & 0x02));

                    motor.MotorDwell = Convert.ToBoolean(Math.Sign(this.StatusBits[-5 + motor.Number * 6] & 0x80));
                    motor.MotorAmpEnabled = Convert.ToBoolean(Math.Sign(this.StatusBits[-5 + motor.Number * 6] & 0x40));
                    motor.MotorStopped = Convert.ToBoolean(Math.Sign(this.StatusBits[-5 + motor.Number * 6] & 0x20));
                    motor.MotorOnLimit = Convert.ToBoolean(Math.Sign(this.StatusBits[-5 + motor.Number * 6] & 0x08));
                    motor.MotorHomeComplete = Convert.ToBoolean(Math.Sign(this.StatusBits[-5 + motor.Number * 6] & 0x04));
                    motor.MotorHoming = Convert.ToBoolean(Math.Sign(this.StatusBits[-5 + motor.Number * 6] & 0x02));

                    motor.MotorTriggerMove = Convert.ToBoolean(Math.Sign(this.StatusBits[-6 + motor.Number * 6] & 0x80));
                    motor.MotorI2TAmpFault = Convert.ToBoolean(Math.Sign(this.StatusBits[-6 + motor.Number * 6] & 0x20));
                    motor.MotorAmpFault = Convert.ToBoolean(Math.Sign(this.StatusBits[-6 + motor.Number * 6] & 0x08));
                    motor.MotorFatalFollow = Convert.ToBoolean(Math.Sign(this.StatusBits[-6 + motor.Number * 6] & 0x04));
                    motor.MotorWarningFollow = Convert.ToBoolean(Math.Sign(this.StatusBits[-6 + motor.Number * 6] & 0x02));
                    motor.MotorInPosition = Convert.ToBoolean(Math.Sign(this.StatusBits[-6 + motor.Number * 6] & 0x01));

                    // The primary motor of X, Y and Z supplies machinePos, which is passed to the
                    // form after the loop.
                    if (motor.AxisDefinition == AxisType.X && motor.AxisPrimary)
                        machinePos.X = motor.Position;
                    if (motor.AxisDefinition == AxisType.Y && motor.AxisPrimary)
                        machinePos.Y = motor.Position;
                    if (motor.AxisDefinition == AxisType.Z && motor.AxisPrimary)
                        machinePos.Z = motor.Position;

                    if (FormCylaRen.I != null && !FormCylaRen.I.IsDisposed)
                    {
                        FormCylaRen.I.Invoke(
                            new System.Windows.Forms.MethodInvoker(delegate
                            {
                                // Item i−1 shows the machine position on white and item i+7 shows
                                // the user position on yellow. The status bar is therefore
                                // expected to hold at least 16 items.
                                FormCylaRen.I.MachinePosStatusBar.Items[i - 1].BackColor = Color.White;
                                FormCylaRen.I.MachinePosStatusBar.Items[(i - 1) + 8].BackColor = Color.Yellow;

                                FormCylaRen.I.MachinePosStatusBar.Items[i - 1].Visible = motor.Show;
                                FormCylaRen.I.MachinePosStatusBar.Items[(i - 1) + 8].Visible = motor.Show;

                                FormCylaRen.I.MachinePosStatusBar.Items[i - 1].MergeIndex = motor.DisplayPosition;
                                FormCylaRen.I.MachinePosStatusBar.Items[(i - 1) + 8].MergeIndex = motor.DisplayPosition;

                                FormCylaRen.I.MachinePosStatusBar.Items[i - 1].Text = motor.DisplayAs + ": " + motor.Position.ToString("#,##0.000");
                                FormCylaRen.I.MachinePosStatusBar.Items[(i - 1) + 8].Text = motor.DisplayAs + ": " + motor.UserPosition.ToString("#,##0.000");
                            }));
                    }
                }
                else
                {
                    FormCylaRen.I.MachinePosStatusBar.Items[i].Visible = false;
                }
                j = j + 6;
            }

            if (MachinePosCtr > 0)
            {
                System.Windows.Forms.MethodInvoker ns_Invoker = delegate
                {
                    foreach (System.Windows.Forms.ToolStripItem stripItem in FormCylaRen.I.MachinePosStatusBar.Items)
                    {
                        stripItem.AutoSize = false;
                        // Splits the bar width, less 20, evenly across the shown items. With a
                        // width of 820 and three shown motors there are six items of 133 each.
                        stripItem.Width = (FormCylaRen.I.MachinePosStatusBar.Width - 20) / MachinePosCtr;
                    }
                };
                FormCylaRen.I.Invoke(ns_Invoker);
            }

            if (posupdated)
                FormCylaRen.I.setMachinePos(machinePos);


        }

        /// <summary>
        /// Stores the current Z user position as the lift height, but only when a real tool is
        /// loaded (ToolNumber not 0). In either case it then lifts to the top.
        /// </summary>
        public void ZequLift()
        {
            if (this.ISBUSY())
                return;
            this.ActiveFunctions = this.ActiveFunctions + 1;
            if (this.CurrentToolhead.CurrentTool.ToolNumber == 0)
            {
                ArtMessageBox.MessageBoxEx.Show("To Ensure this is the correct Tool Length please perform a tool change.", "Equalize", System.Windows.Forms.MessageBoxButtons.OK);
            }
            else
            {
                this.settings.ZLiftHeight = this.getPrimaryMotorByAxis(AxisType.Z).UserPosition;
            }
            this.LiftTop();

            this.ActiveFunctions--;
        }
        /// <summary>
        /// Stores the current Z machine position as the selected cell's Z offset when a tool is
        /// loaded, and then lifts to the top.
        /// </summary>
        public void ZequBottom()
        {
            if (this.ISBUSY())
                return;
            this.ActiveFunctions = this.ActiveFunctions + 1;
            if (this.CurrentToolhead.CurrentTool.ToolNumber == 0)
            {
                ArtMessageBox.MessageBoxEx.Show("To Ensure this is the correct Tool Length please perform a tool change.", "Equalize", System.Windows.Forms.MessageBoxButtons.OK);
            }
            else
            {
                Motor zMotor = this.getPrimaryMotorByAxis(AxisType.Z);
                this.SelectedCell.setOffset(zMotor.OffsetNumber, zMotor.Position);
            }

            this.LiftTop();
            this.ActiveFunctions--;
        }

        /// <summary>
        /// Records the X and Y park positions. The busy count is lowered before LiftTop, which
        /// raises and lowers it again by itself.
        /// </summary>
        public void XYequPark()
        {
            if (this.ISBUSY())
                return;
            this.ActiveFunctions = this.ActiveFunctions + 1;
            this.SetAxisPark(AxisType.X);
            this.SetAxisPark(AxisType.Y);
            this.ActiveFunctions--;
            this.LiftTop();
        }
        public void XYZequPark()
        {
            if (this.ISBUSY())
                return;
            this.ActiveFunctions = this.ActiveFunctions + 1;
            this.SetAxisPark(AxisType.X);
            this.SetAxisPark(AxisType.Y);
            this.SetAxisPark(AxisType.Z);
            this.ActiveFunctions--;
            this.LiftTop();
        }

        /// <summary>
        /// Saves the primary motor's current machine position into the selected cell's Park slot
        /// for that axis's offset number.
        /// </summary>
        public void SetAxisPark(AxisType Axis)
        {
            Motor motor = getPrimaryMotorByAxis(Axis);
            this.SelectedCell.Park[motor.OffsetNumber] = motor.Position;
        }

        #region "Hotkeys"
        /// <summary>
        /// Asks for confirmation, then clears abort before AutoHome. The busy count is above zero
        /// here, so abort would not reset itself.
        /// </summary>
        public void AskAutoHome()
        {
            if (this.ISBUSY())
                return;
            this.ActiveFunctions = this.ActiveFunctions + 1;
            if (ArtMessageBox.MessageBoxEx.Show("Please Confirm you want to recover the machine position. The machine position will be determined by homing the machine. Jumping cuts may occur if already homed.", "Please confirm...", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                this.abort = false;
                this.AutoHome();
            }
            this.ActiveFunctions--;
        }
        public bool ISBUSY()
        {
            return this.ActiveFunctions > 0;
        }
        

        /// <summary>
        /// For each of the ten axis indices, sets the axis MinPos and MaxPos to cover every motor's
        /// limits minus its MasterOffset. Motors [0,100] with offset 10 and [−5,90] with offset 0
        /// give −10 to 90. It also sends each motor's scaled MasterOffset to the controller.
        /// </summary>
        public void ApplySettings()
        {
            System.Windows.Forms.Application.DoEvents();
            // Also reassigns SelectedCell. If no cell matches the active work cell, it reports
            // this and stops.
            Cell cell = this.getPrimaryCell();
            if (cell == null)
            {
                ArtMessageBox.MessageBoxEx.Show(@"No Cell Present");
                return;
            }
            //Ten offsets for ten possible axes
            for (int i = 0; i < 10; i++)
            {


                List<Motor> motors = getMotorsByAxis((AxisType)i);
                if (motors.Count() > 0)
                {
                    AxisSettings[i].MaxPos = motors.First().MaximumPosition - motors.First().MasterOffset;
                    AxisSettings[i].MinPos = motors.First().MinimumPosition - motors.First().MasterOffset;
                    foreach (Motor motor in motors)
                    {
                        AxisSettings[i].MinPos = Math.Min(AxisSettings[i].MinPos, motor.MinimumPosition - motor.MasterOffset);
                        AxisSettings[i].MaxPos = Math.Max(AxisSettings[i].MaxPos, motor.MaximumPosition - motor.MasterOffset);
                        SendCommand("SCLA" + "(" + motor.Number.ToString() + ")" + "=" + (motor.MasterOffset * motor.Scale).ToString("0.0000000") + "HOMEOFS" + motor.Number.ToString() + "0;");
                    }
                }


            }


        }

        /// <summary>
        /// Waits for pending status polls and any phasing to finish, then sends the homing command
        /// sequence and shows a message on the pendant. It ends by waiting on Countdown, which is
        /// set to 1, so it holds until the next timer tick, less than about a second later.
        /// </summary>
        public void AutoHome()
        {
            this.ActiveFunctions += 1;
            System.Windows.Forms.Application.DoEvents();
            while (this.StatusCount > 0 && !this.abort) //Wait for Any Outstanding Moves to Finish
            {
                Thread.Sleep(5);
                System.Windows.Forms.Application.DoEvents();
                if (this.Demo)
                    break;
            }
            while (this.MachinePhasing) //Wait for Any Outstanding Moves to Finish
            {
                if (this.Demo)
                    break;
                if (this.abort)
                {
                    this.ActiveFunctions -= 1;
                    return;
                }
                Thread.Sleep(5);
                System.Windows.Forms.Application.DoEvents();
            }

            char j = '\u0001';
            SendCommand(j.ToString());
            // This one-second pause ignores abort.
            Wait(1.0);
            SendCommand("HTXY");
            SendCommand("EXECUTEHOMINGPROG");

            char k = '\u0001';
            SendCommand(k.ToString());
            this.Pendant.setLCD(7, "AUTOMATED HOMING");
            this.Pendant.setLCD(8, "STAND BY");

            this.Countdown = 1;

            // The loop pumps messages so that the UI-thread timer can tick and lower Countdown.
            while (this.Countdown > 0 && !this.abort)
            {
                Thread.Sleep(5);
                System.Windows.Forms.Application.DoEvents();
            }
            this.ActiveFunctions -= 1;
        }

        /// <summary>
        /// Lifts Z, waits five status polls, jogs XY to 0,0 in relative mode so MasterOffset is
        /// applied, waits three more polls, and then waits until every motor reports stopped. Any
        /// step is skipped or cut short once abort is set.
        /// </summary>
        public void GoHome()
        {
            //Move XY to Zero 0, 0
            if (this.abort)
                return;
            this.ActiveFunctions += 1;

            this.LiftTop();

            this.StatusCount = 5;
            while (this.StatusCount > 0 && !this.abort)
            {
                Thread.Sleep(5);
                System.Windows.Forms.Application.DoEvents();
            }

            if (!this.abort)
                this.JogXYto(0, 0);

            this.StatusCount = 3;
            while (this.StatusCount > 0 && !this.abort)
            {
                Thread.Sleep(5);
                System.Windows.Forms.Application.DoEvents();
            }

            while (!this.MachStop())
            {
                Thread.Sleep(5);
                System.Windows.Forms.Application.DoEvents();
                if (this.abort)
                    break;
            }

            this.ActiveFunctions -= 1;
        }

        /// <summary>
        /// Lifts Z and waits for the machine to stop. It then jogs XY to 0,0 and returns without
        /// waiting for that move to finish.
        /// </summary>
        public void GoPark()
        {
            if (this.abort)
                return;
            this.ActiveFunctions += 1;

            this.LiftTop();

            this.StatusCount = 3;
            while (this.StatusCount > 0 && !this.abort)
            {
                Thread.Sleep(5);
                System.Windows.Forms.Application.DoEvents();
            }

            while (!this.MachStop())
            {
                Thread.Sleep(5);
                System.Windows.Forms.Application.DoEvents();
                if (this.abort)
                    break;
            }
            this.JogXYto(0, 0);
            this.ActiveFunctions -= 1;
        }
        #endregion

        #region "Misc"

        public void Wait(double SecondsToWait)
        {
            Wait(SecondsToWait, false);
        }

        /// <summary>
        /// Waits for wall-clock time while pumping messages every 5 ms. It returns early on abort
        /// only when AcceptAbort is true.
        /// </summary>
        public void Wait(double SecondsToWait, bool AcceptAbort)
        {
            DateTime StartTime = DateTime.Now;
            while ((DateTime.Now - StartTime).TotalSeconds < SecondsToWait)
            {
                if (AcceptAbort && this.abort)
                {
                    return;
                }
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Adds StatusNumber to the pending poll count. It returns true if the listener drains the
        /// count, or an abort stops the wait, within 100 ms, and false on timeout. Demo mode
        /// returns true at once.
        /// </summary>
        public bool WaitForStatus(int StatusNumber)
        {
            bool result = false;
            if (this.Demo)
                return true;
            this.ActiveFunctions += 1;
            this.StatusCount += StatusNumber;
            DateTime startTime = DateTime.Now;

            while (this.StatusCount > 0 && !this.abort)
            {
                Thread.Sleep(5);
                System.Windows.Forms.Application.DoEvents();
                if ((DateTime.Now - startTime).TotalMilliseconds > 100)
                {
                    this.ActiveFunctions -= 1;
                    return result;
                }
            }

            result = true;
            this.ActiveFunctions -= 1;
            return result;
        }

        public void SetMotorOffset(Motor motor)
        {
            motor.calculateMasterOffset();
        }

        public List<Motor> getMotorsByOffsetNumber(int OffsetNumber)
        {
            return this.CurrentMotorConfig.Motors.FindAll(a => a.OffsetNumber == OffsetNumber).ToList();
        }

        public List<Motor> getMotorsByAxis(AxisType Type)
        {
            return this.CurrentMotorConfig.Motors.FindAll(a => a.AxisDefinition == Type).ToList();
        }

        /// <summary>
        /// Prefers the motor marked AxisPrimary. Otherwise it uses the first motor on the axis, and
        /// it returns null when the axis has no motors.
        /// </summary>
        public Motor getPrimaryMotorByAxis(AxisType Type)
        {
            Motor motor = this.CurrentMotorConfig.Motors.FirstOrDefault(a => a.AxisDefinition == Type && a.AxisPrimary);
            if (motor == null)
                motor = this.CurrentMotorConfig.Motors.FirstOrDefault(a => a.AxisDefinition == Type);
            return motor;
        }

        public Motor getMotorByNumber(int MNUM)
        {
            return this.CurrentMotorConfig.Motors.FirstOrDefault(a => a.Number == MNUM);
        }

        public Cell getPrimaryCell()
        {
            // Looks up the cell by Number, not by list index, and assigns the result, which may be
            // null, to SelectedCell.
            return this.SelectedCell = this.Cells.Find(a => a.Number == this.settings.ActiveWorkcell);
        }

        public void STOPAUTOHOME()
        {
            char j = '\u0001';
            SendCommand(j.ToString());
            SendCommand("ATHM5");
            SendCommand("ATHM5");
        }

        /// <summary>
        /// Same commands as STOPAUTOHOME, preceded by raising abort so that waiting loops exit. The
        /// flag resets itself once the busy count reaches zero.
        /// </summary>
        public void abortAll()
        {
            char j = '\u0001';
            this.abort = true;
            SendCommand(j.ToString());
            SendCommand("ATHM5");
            SendCommand("ATHM5");
        }

        /// <summary>
        /// True when every active motor reports stopped or is in open loop. Inactive motors are
        /// ignored, and demo mode always returns true.
        /// </summary>
        public bool MachStop()
        {
            //Check Axes Stop, Last Check
            bool stop = true;
            if (this.Demo)
                return true;
            foreach (Motor motor in this.CurrentMotorConfig.Motors)
            {
                if (motor.Active)
                {
                    if (!motor.MotorStopped && !motor.MotorOpenLoop)
                        stop = false;
                }
            }
            return stop;
        }

        bool waitingForStop = false;
        /// <summary>
        /// Waits three status polls and then until MachStop. A call that arrives while another
        /// WaitStop is waiting, through DoEvents re-entry, clears the flag and returns false at
        /// once. It also returns false on abort and in demo mode.
        /// </summary>
        public bool WaitStop()
        {
            if (this.Demo)
                return false;

            bool isstopped = false;

            if (waitingForStop)
            {
                waitingForStop = false;
                return false;
            }

            waitingForStop = true;
            isstopped = false;
            this.StatusCount = 3;
            while (this.StatusCount > 0 && !this.abort)
            {
                Thread.Sleep(5);
                System.Windows.Forms.Application.DoEvents();
            }

            while (!this.MachStop())
            {
                if (this.abort)
                {
                    waitingForStop = false;
                    return isstopped;
                }
                
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(5);
            }
            isstopped = true;

            waitingForStop = false;
            return isstopped;
        }

        public bool CSRotaryFull()
        {
            //Check in status bits how many messages left
            if (this.Demo)
            {
                return false;
            }
            return this.RotaryBufferFull;
        }
        public bool MACHINECUTTING()
        {
            bool? nul = null;
            return MACHINECUTTING(nul);
        }
        /// <summary>
        /// With OnOff set, it sends the on or off command. In demo mode the result follows the
        /// request, and a null request gives false. Otherwise the result is bit 2 (value 4) of
        /// status byte 48.
        /// </summary>
        public bool MACHINECUTTING(bool? OnOff)
        {
            bool isCutting = false;
            if (OnOff != null)
            {
                if (OnOff == true)
                {
                    SendCommand("ACLB1E=");
                    if (this.Demo)
                        isCutting = true;
                }
                else
                {
                    SendCommand("ACLB1F=");
                    if (this.Demo)
                        isCutting = false;
                }
            }
            if (!this.Demo)
            {
                if ((this.StatusBits[48] & 4) != 0)
                    isCutting = true;
                else
                    isCutting = false;
            }
            return isCutting;
        }
        /// <summary>
        /// Reads a 24-bit value from status bytes 54 (low) to 56 (high) and converts values above
        /// 8388608 to negative. For example, 16777215 becomes −1. The result is stored in SEG.
        /// </summary>
        public int GETCURRENTSEGMENT()
        {
            int nseg;

            nseg = this.StatusBits[56];
            nseg *= 256;
            nseg += this.StatusBits[55];
            nseg *= 256;
            nseg += this.StatusBits[54];
            if (nseg > 8388608)
            {
                nseg = 0 - (16777216 - nseg);
            }

            this.SEG = nseg;
            return this.SEG;
        }
        /// <summary>
        /// Forward cuts use the direct command path. Otherwise the number is appended as text to
        /// the buffered code, so segment 5 becomes "ACLB0=1805".
        /// </summary>
        public void SETCURRENTSEGMENT(int SegmentNumber)
        {
            if (DynAuto.cutdirection == Direction.Forward)
            {
                SendCommand("ACLB1D=" + SegmentNumber);
            }
            else 
            {                
                SendCode("ACLB0=180" + SegmentNumber);
            }
        }

        public bool ToolInJob
        {
            [DebuggerStepThrough]
            get
            {
                // Status 401 is bit 1 (value 2) of byte 50, since 401 / 8 = 50 and 401 % 8 = 1.
                if (this.GetStatus(null, 401, 1) == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }
            [DebuggerStepThrough]
            set
            {
                this.SetToolInJob(value, false);
            }
        }

        /// <summary>
        /// Forward direction, or ForceCmd, sends SETTOOL1 or SETTOOL0 directly. Otherwise it sends
        /// the I410 assignment as buffered code, placed between two identical codes.
        /// </summary>
        public void SetToolInJob(bool value, bool ForceCmd)
        {
            if (DynAuto.cutdirection == Direction.Forward || ForceCmd)
            {
                this.SendCommand("SETTOOL" + (value == true ? 1 : 0));
            }
            else
            {
                this.SendCode("&XWHAT");
                this.SendCode("I410=" + (value == true ? 1 : 0));
                this.SendCode("&XWHAT");
            }
        }
        /// <summary>
        /// Number n tests bit n % 8 of byte n / 8. A positive n returns 1 when the bit is set, a
        /// negative n returns 1 when it is clear, and zero returns DesiredState or 0. A name is
        /// read as its number, e.g. "-401". Returns -1 when both name and number are null.
        /// </summary>
        public int GetStatus(string StatusName, int? StatusNumber, int? DesiredState)
        {
            int result = 0;
            int offset = 0;
            int statusvaluetotest = 0;
            int bitvalue = 0;
            if (StatusName != null || StatusNumber != null)
            {
                // Pumps messages before reading, so StatusBits may be replaced by a newer packet
                // first.
                System.Windows.Forms.Application.DoEvents();
                StatusNumber = StatusNumber ?? Convert.ToInt32(StatusName);
                statusvaluetotest = Math.Abs(StatusNumber.Value) / 8;
                offset = Math.Abs(StatusNumber.Value) % 8;
                bitvalue = 1 << offset;
                switch (Math.Sign(StatusNumber.Value))
                {
                    case 1:
                        result = 1;
                        if ((StatusBits[statusvaluetotest] & bitvalue) == 0)
                            result = 0;
                        break;
                    case -1:
                        result = 1;
                        if ((StatusBits[statusvaluetotest] & bitvalue) != 0)
                            result = 0;
                        break;
                    case 0:
                        if (DesiredState != null)
                            result = DesiredState.Value;
                        break;
                }
            }
            else
            {
                result = -1;
            }
            return result;
        }
        /// <summary>
        /// Demo mode returns the desired state, and null counts as true. In live mode the sign of
        /// the status number decides polarity. DesiredState only changes the result for status 0,
        /// where GetStatus returns the value passed in.
        /// </summary>
        public bool CheckAStatus(string StatusString, bool? DesiredState)
        {
            bool found = true;
            if (this.Demo)
            {
                if (DesiredState == null)
                    return true;
                return DesiredState.Value;

            }
            if (DesiredState == null)
                DesiredState = true;

            if (DesiredState.Value)
            {
                if (this.GetStatus(StatusString, null, 1) != 1)
                    found = false;
            }
            else
            {
                if (this.GetStatus(StatusString, null, 0) != 1)
                    found = false;
            }

            return found;

        }

        /// <summary>
        /// Raises abort, stops the listener thread with Thread.Abort, and then saves everything as
        /// a closing save.
        /// </summary>
        public void Closing()
        {
            this.abort = true;
            this.StatusChecker.Abort();
            this.SaveSettings(true);
        }

        /// <summary>
        /// Saves tool changer positions, toolheads, motor configurations, accessories, the tool
        /// library, buttons and settings, in that order. The serializer results are stored but not
        /// checked.
        /// </summary>
        public void SaveSettings(bool isClosing)
        {
            this.ToolChanger.SaveTCPositions();
            bool tmp1 = Functions.SerializeObjXml(this.Toolheads, @"Toolheads.xml");
            tmp1 = Functions.SerializeObjXml(this.MotorConfigurations, @"MotorConfigurations.xml");
            this.AccessoryManager.SaveAccessories();

            this.ToolLibrary.Save(isClosing);
            this.ButtonManager.Save(isClosing);
            this.settings.Save();
        }

        /// <summary>
        /// Writes the motor configurations to a backup name created from the normal file name.
        /// </summary>
        public void BackupMotorConfig()
        {
            bool tmp2 = Functions.SerializeObjXml(this.MotorConfigurations, Functions.CreateBackupFileName(@"MotorConfigurations.xml"));
        }
        public void BackupToolHeads()
        {
            bool tmp1 = Functions.SerializeObjXml(this.Toolheads, Functions.CreateBackupFileName(@"Toolheads.xml"));
        }

        #endregion
    }
}
