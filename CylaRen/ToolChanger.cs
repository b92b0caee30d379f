/*
 * Manages tool changes on a machine: it stores per-tool changer positions and commands in an XML
 * file and uses them to move the active toolhead from its current tool to a requested one.
 * ChangeToTool drives the sequence. It stops cutting, waits for the machine to halt, and lifts the
 * head. It then calls MachTC, which jogs to the load position, engages the changer, releases the
 * tool and prompts the operator, and finally marks the new tool as loaded. Each step polls the
 * controller's abort flag and DynAuto.cutdirection while pumping the UI message loop, so a stop
 * from the interface ends the sequence early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CaldaRen;
using CylaRen.Tools;
using ArtMessageBox;
using ArtTouch;
using SettingsData.Toolpathing;

namespace CylaRen
{
    public class ToolChanger
    {
        /// <summary>
        /// Loads the saved positions and always leaves at least one entry: a missing or unreadable
        /// file gives an empty dictionary, and an empty dictionary gets a default entry for tool 0.
        /// </summary>
        public ToolChanger()
        {
            PositionInstructions = Functions.DeserializeObjXml<SerializableDictionary<int,TCPositions>>("PS_ToolChangerPositions.xml");
            if (PositionInstructions == null)
            {
                PositionInstructions = new SerializableDictionary<int,TCPositions>();
            }

            if (PositionInstructions.Count == 0)
            {
                TCPositions tempPos = new TCPositions(0);
                PositionInstructions.Add(tempPos.ToolNumber,tempPos);
            }
        }

        FormCylaRen MyMain
        {
            get { return FormCylaRen.I; }
        }
        MachController MyMachController
        {
            get { return MachController.I; }
        }
        /// <summary>
        /// Reads and writes the controller's current toolhead tool on every access, so whatever the
        /// controller holds is the tool this class treats as loaded.
        /// </summary>
        Tool TEMPCURRENTTOOL
        {
            get
            {
                return MachController.I.CurrentToolhead.CurrentTool;
            }
            set
            {
                MachController.I.CurrentToolhead.CurrentTool = value;
            }
        }
        IDictionary<int, ToolChangerType> _toolchangers;
        private SerializableDictionary<int, TCPositions> positionInstructions;

        /// <summary>
        /// Built on first access and cached for the life of this instance, so later changes to the
        /// source are not picked up.
        /// </summary>
        IDictionary<int, ToolChangerType> ToolChangers
        {
            get
            {
                if (_toolchangers == null)
                {
                    _toolchangers = ToolChangerType.GetToolChanger();
                }
                return _toolchangers;
            }
        }
        /// <summary>
        /// Builds a new tool from the changer's defaults on each call, so callers never share an
        /// instance; an unknown number gives null.
        /// </summary>
        public object GetToolByNumber(int ToolNumber)
        {
            if (ToolChangers.ContainsKey(ToolNumber))
            {
                return ToolTypeBuilder.GenerateTool(ToolChangers[ToolNumber].ToolDefaults, false);
            }
            return null;
        }
        public SerializableDictionary<int,TCPositions> PositionInstructions
        {
            get
            {
                return positionInstructions;
            }
            set
            {
                positionInstructions = value;
            }
        }
        /// <summary>
        /// Looked up from the current tool each time, so its value switches once EngageMentToolHead
        /// installs a new tool; null when the current tool number has no saved entry.
        /// </summary>
        public TCPositions PosInstructionsCurrentTool
        {
            get
            {
                if (PositionInstructions.ContainsKey(TEMPCURRENTTOOL.ToolNumber))
                {
                    return PositionInstructions[TEMPCURRENTTOOL.ToolNumber];
                }
                return null;
            }
        }
        public void SaveTCPositions()
        {
            bool result = Functions.SerializeObjXml(PositionInstructions, "PS_ToolChangerPositions.xml");
        }
        /// <summary>
        /// Brackets its work with ActiveFunctions increment and decrement, and always runs the
        /// trailing halt wait, including when the requested tool is already loaded.
        /// </summary>
        public void ChangeToTool(int ToolNumber)
        {
            MyMachController.ActiveFunctions ++;
            Tool CurTool = Tool.FromObj(GetToolByNumber(ToolNumber));
            // A request for the tool already in the head skips the whole change sequence.
            if (TEMPCURRENTTOOL.ToolNumber != CurTool.ToolNumber)
            {
                // True when the sequence either finished or was cut short by a stop or abort; it
                // stays false only on a failure, which triggers the failure message below.
                bool PostChange = false;
                if (!PositionInstructions.ContainsKey(CurTool.ToolNumber))
                {
                    DynAuto.Instance.btnStop.PerformClick();
                    ArtMessageBox.MessageBoxEx.Show("Tool " + CurTool.ToolNumber + " doesn't have a set position." +
                        Environment.NewLine + "Press Stop & abort parsing.");
                }
                else
                {
                    // With no saved entry for the current tool, the source is taken as Manual, so
                    // a change is flagged only when the new tool's GetFrom is something other than
                    // Manual.
                    MachTCType CurrentGetFrom = MachTCType.Manual;
                    if (PosInstructionsCurrentTool != null)
                    {
                        CurrentGetFrom = PosInstructionsCurrentTool.GetFrom;
                    }
                    TCPositions NewPosition = PositionInstructions[CurTool.ToolNumber];
                    bool GetFromChanged = NewPosition.GetFrom != CurrentGetFrom;
                    MyMachController.addTroubleShootLog(DecompileLiterals.lu(-1509294311) + ToolNumber +
                        (GetFromChanged ? DecompileLiterals.lu(-1509294288) : DecompileLiterals.lu(-1509294303)) +
                        DecompileLiterals.lu(-1509294133));
                    MyMachController.MACHINECUTTING(false);
                    MyMachController.SendCode(DecompileLiterals.lu(-1509309568));
                    // A stop from the interface sets cutdirection to Still; breaking out here with
                    // PostChange set skips the rest of the change without reporting a failure.
                    while (MyMachController.MACHINECUTTING())
                    {
                        Application.DoEvents();
                        if (DynAuto.cutdirection == Direction.Still)
                        {
                            PostChange = true;
                            break;
                        }
                    }
                    if (!PostChange)
                    {
                        MyMachController.SendCommand(DecompileLiterals.lu(-1509322663));
                        MyMachController.Wait(0.3, true);
                        // Polls until the controller reports the machine stopped; an abort ends
                        // the wait and also skips the remaining steps.
                        while (!MyMachController.MachStop())
                        {
                            Application.DoEvents();
                            if (MyMachController.abort)
                            {
                                PostChange = true;
                                break;
                            }
                        }
                    }
                    if (!PostChange)
                    {
                        MyMachController.SendCommand(DecompileLiterals.lu(-1509321825));
                        MyMachController.SendCommand(DecompileLiterals.lu(-1509322312));
                        MyMachController.SendCode(DecompileLiterals.lu(-1509322675));
                        MyMachController.LiftTop();
                        // Re-checks after the lift, because a stop pressed while the lift runs
                        // must also cancel the change.
                        PostChange = DynAuto.cutdirection == Direction.Still;
                    }
                    if (!PostChange)
                    {
                        // Cutting is flagged on before the change so the wait loop further down
                        // can detect when it resumes.
                        MyMachController.MACHINECUTTING(true);
                        bool Changed = MachTC(GetFromChanged);
                        // The new tool is only recorded as loaded when MachTC succeeded and no
                        // abort arrived meanwhile.
                        if (Changed && !MyMachController.abort)
                        {
                            EngageMentToolHead(CurTool);
                            if (!MyMachController.abort)
                            {
                                // Holds the sequence until cutting resumes, the user stops, or
                                // demo mode is active, which would otherwise never set the cutting
                                // flag.
                                while (!MyMachController.MACHINECUTTING() && DynAuto.cutdirection != Direction.Still && !MyMachController.Demo)
                                {
                                    Application.DoEvents();
                                }
                                PostChange = true;
                            }
                        }
                    }
                }
                // Reached when MachTC failed or an abort came during it; cutdirection is then set
                // to Still to stop the run.
                if (!PostChange)
                {
                    ArtMessageBox.MessageBoxEx.Show(DecompileLiterals.lu(-1509294103) + Environment.NewLine + DecompileLiterals.lu(-1509294201),
                        DecompileLiterals.lu(-1509294166), MessageBoxButtons.OK);
                    DynAuto.cutdirection = Direction.Still;
                }
            }
            MyMachController.Wait(0.3, true);
            while (!MyMachController.MachStop())
            {
                Application.DoEvents();
                if (MyMachController.abort)
                {
                    break;
                }
            }
            MyMachController.Wait(0.5, true);
            if (DynAuto.cutdirection != Direction.Still)
            {
                // Sends the single control character command only when the run was not stopped.
                MyMachController.SendCommand("\u0012");
            }
            MyMachController.ActiveFunctions --;
        }
        /// <summary>
        /// Accepts either a Tool or an object that Tool.FromObj can convert, installs it as the
        /// current tool and calls its LoadedTool hook.
        /// </summary>
        void EngageMentToolHead(object tool)
        {
            MyMachController.addTroubleShootLog("EngageMentToolHead (a).");
            if (tool is Tool)
            {
                TEMPCURRENTTOOL = (Tool)tool;
            }
            else
            {
                TEMPCURRENTTOOL = Tool.FromObj(tool);
            }
            TEMPCURRENTTOOL.LoadedTool();
        }
        /// <summary>
        /// Returns true only when every step completed; on any abort or operator cancel it still
        /// lifts the head and, when the source changed, disengages the changer before returning
        /// false.
        /// </summary>
        bool MachTC(bool getFromChanged)
        {
            MyMachController.addTroubleShootLog("MachTC (a).");
            bool Proceed = true;
            bool JogToLoad = true;
            // Indexed by motor number, so every Z and Y motor number must be below 9.
            double[] MotorMoveRecord = new double[9];
            if (MyMachController.abort)
            {
                return false;
            }
            MyMachController.ActiveFunctions += 1;
            // Only asks when no tool is sensed in the head and the current tool is not 0. Choosing
            // OK keeps the jog to the load position; Cancel then Yes skips the jog, and Cancel
            // then No abandons the change.
            if (!MyMachController.CurrentToolhead.IsToolIn(null) && TEMPCURRENTTOOL.ToolNumber != 0 &&
                ArtMessageBox.MessageBoxEx.Show("Do you wish to place the tool back in before the tool change?" +
                    Environment.NewLine + "Press Cancel to continue tool change.", "In-between Tool Change", MessageBoxButtons.OKCancel) ==
                DialogResult.Cancel)
            {
                if (ArtMessageBox.MessageBoxEx.Show("This may eject the tool from the tool holder." +
                        Environment.NewLine + "Continue with tool change?", "Warning.", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    JogToLoad = false;
                }
                else
                {
                    Proceed = false;
                }
            }
            if (Proceed)
            {
                // Unknown is used when the current tool has no saved entry; unlike in ChangeToTool
                // this skips the jog but still performs the engage and release below.
                MachTCType CurrentAcHeight = MachTCType.Unknown;
                if (PosInstructionsCurrentTool != null)
                {
                    CurrentAcHeight = PosInstructionsCurrentTool.GetFrom;
                }
                if (CurrentAcHeight == MachTCType.Manual)
                {
                    Application.DoEvents();
                    if (MyMachController.abort)
                    {
                        Proceed = false;
                    }
                    if (Proceed && JogToLoad)
                    {
                        MyMachController.LiftTop();
                        List<Motor> ZMotors = MyMachController.getMotorsByAxis(AxisType.Z);

                        foreach (Motor aMotor in ZMotors)
                        {
                            // The jog call returns the target it actually uses, which replaces the
                            // stored load position so the wait below compares against the real
                            // destination.
                            MotorMoveRecord[aMotor.Number] = PosInstructionsCurrentTool.MLoad[aMotor.Number];
                            MotorMoveRecord[aMotor.Number] = MyMachController.AjogMotorTo(aMotor.Number, MotorMoveRecord[aMotor.Number], null, null, true, null);
                        }
                        for (int i = 0; i < ZMotors.Count && Proceed; i++)
                        {
                            Motor Z = ZMotors[i];
                            // Waits until each Z motor is within 0.2 of its target; for example, a
                            // target of 50.0 is reached once the position lies between 49.8 and
                            // 50.2. Z is finished before Y starts so the head is raised before
                            // moving sideways.
                            while (Math.Abs(Z.Position - MotorMoveRecord[Z.Number]) > 0.2)
                            {
                                Application.DoEvents();
                                if (MyMachController.Demo) break;
                                if (MyMachController.abort)
                                {
                                    Proceed = false;
                                    break;
                                }
                            }
                        }
                    }
                    if (Proceed && JogToLoad)
                    {
                        List<Motor> YMotors = MyMachController.getMotorsByAxis(AxisType.Y);
                        foreach (Motor aMotor in YMotors)
                        {
                            // Same table entry as PosInstructionsCurrentTool, read straight from
                            // the dictionary; it is present here because this branch is only taken
                            // when that entry exists.
                            MotorMoveRecord[aMotor.Number] = PositionInstructions[TEMPCURRENTTOOL.ToolNumber].MLoad[aMotor.Number];
                            MotorMoveRecord[aMotor.Number] = MyMachController.AjogMotorTo(aMotor.Number, MotorMoveRecord[aMotor.Number], null, null, true, null);
                        }
                        for (int i = 0; i < YMotors.Count && Proceed; i++)
                        {
                            Motor Y = YMotors[i];
                            while (Math.Abs(Y.Position - MotorMoveRecord[Y.Number]) > 0.2)
                            {
                                Application.DoEvents();
                                if (MyMachController.Demo) break;
                                if (MyMachController.abort)
                                {
                                    Proceed = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (Proceed && (CurrentAcHeight == MachTCType.Manual || CurrentAcHeight == MachTCType.Unknown))
                {
                    // The changer is engaged before the tool is released so the head lets go only
                    // once the changer holds it.
                    EngageTC();
                    MyMachController.CurrentToolhead.ReleaseTool();
                    if (MyMachController.abort)
                    {
                        Proceed = false;
                    }
                    else if (ArtMessageBox.MessageBoxEx.Show("Insert " + TEMPCURRENTTOOL.ToolNumber + " tool, then click \"OK\" to continue.\r\n" + TEMPCURRENTTOOL.Name, "Tool Change " + TEMPCURRENTTOOL.ToolNumber, MessageBoxButtons.OKCancel) !=
                        DialogResult.OK)
                    {
                        if (DynAuto.Instance != null)
                        {
                            DynAuto.Instance.btnStop.PerformClick();
                        }
                        // On cancel the run is stopped and the head grabs the tool again rather
                        // than being left open.
                        MyMachController.CurrentToolhead.GrabTool();
                        Proceed = false;
                    }
                    else
                    {
                        // When the new tool comes from a different source, the changer is
                        // disengaged before waiting for the controller to go idle.
                        if (getFromChanged)
                        {
                            DisengageTC();
                        }
                        MyMachController.WaitForStatus(MachStatus.IDLE);
                    }
                }
            }
            bool Success = Proceed;
            MyMachController.LiftTop();
            Application.DoEvents();
            // A disengage also runs on the failure paths, so the changer is not left engaged when
            // the sequence ends early.
            if (getFromChanged)
            {
                DisengageTC();
                Application.DoEvents();
            }
            MyMachController.ActiveFunctions --;
            if (Success)
            {
                return true;
            }

            return false;
        }
        public void EngageTC()
        {
            MyMachController.addTroubleShootLog(DecompileLiterals.GetString_1(GetType(), 1048766));
            // An empty engage command means there is nothing to do. A current tool with no
            // saved positions is treated the same way.
            if (this.PosInstructionsCurrentTool == null || this.PosInstructionsCurrentTool.EngageTCCommand == string.Empty)
            {
                return;
            }
            Parser.Parse(this.PosInstructionsCurrentTool.EngageTCCommand);
            // The delay has two roles: with no status check configured it is a fixed wait, and
            // with one it is the timeout for the retry loop below.
            double EngageTCDelay = this.PosInstructionsCurrentTool.EngageTCDelay;
            DateTime TriedstartTime = DateTime.Now;
            // With no status to poll, this waits out the delay in a loop that still reacts to an
            // abort.
            if (this.PosInstructionsCurrentTool.EngageTCStatus == string.Empty)
            {
                while ((DateTime.Now - TriedstartTime).TotalSeconds < EngageTCDelay)
                {
                    Application.DoEvents();
                    if (MyMachController.abort)
                    {
                        return;
                    }
                }
            }
            else
            {
                int Tries = 0;
                // Only three consecutive successful status checks end the loop, because any failed
                // check resets the count to zero. The engage command is re-sent on each pass, and
                // once the delay has passed the abort flag is set, so the next pass returns.
                while (Tries < 3)
                {
                    Tries++;
                    if (!this.TCEngaged(new bool?(true)))
                    {
                        Tries = 0;
                    }
                    MyMachController.WaitForStatus(MachStatus.IDLE);
                    Parser.Parse(this.PosInstructionsCurrentTool.EngageTCCommand);
                    if (MyMachController.abort)
                    {
                        return;
                    }
                    if ((DateTime.Now - TriedstartTime).TotalSeconds > EngageTCDelay)
                    {
                        MyMachController.abort = true;
                        MessageBoxEx.Show("Failed To engage tool." + Environment.NewLine + "Aborting function call.", "Failure!", MessageBoxButtons.OK);
                    }
                }
            }
        }
        public void DisengageTC()
        {
            MyMachController.addTroubleShootLog(DecompileLiterals.GetString_1(GetType(), 1048800));
            // Exits without doing anything when the current tool has no entry or no disengage
            // command; unlike EngageTC this also accepts a null command.
            if (PosInstructionsCurrentTool == null || Functions.IsNullOrEmpty(PosInstructionsCurrentTool.DisengageTCCommand))
            {
                return;
            }
            Parser.Parse(PosInstructionsCurrentTool.DisengageTCCommand);
            double DelayWait = PosInstructionsCurrentTool.DisengageTCDelay;
            // With no status check configured, the delay is waited out through the controller's
            // Wait instead of a polling loop.
            if (PosInstructionsCurrentTool.DisengageTCStatus == string.Empty)
            {
                MyMachController.Wait(DelayWait, true);
            }
            else
            {
                DateTime TriedstartTime = DateTime.Now;
                int Tries = 0;
                // Follows the same rule as EngageTC: three consecutive disengaged readings end the
                // loop, and a timeout shows the failure and sets abort, so the next pass returns.
                while (Tries < 3)
                {
                    Tries++;
                    if (!TCDisengaged(new bool?(true)))
                    {
                        Tries = 0;
                    }
                    MyMachController.WaitForStatus(MachStatus.IDLE);
                    Parser.Parse(PosInstructionsCurrentTool.DisengageTCCommand);
                    if (MyMachController.abort)
                    {
                        return;
                    }
                    if ((DateTime.Now - TriedstartTime).TotalSeconds > DelayWait)
                    {
                        MessageBoxEx.Show("Failed To disengage tool." + Environment.NewLine + "Aborting function call.", "Failure!", MessageBoxButtons.OK);
                        MyMachController.abort = true;
                    }
                }
            }
        }
        /// <summary>
        /// Assumes the current tool has a saved entry, since the lookup is not null-checked here;
        /// the engage and disengage methods check this before calling.
        /// </summary>
        public bool TCEngaged(bool? DesiredState)
        {
            return MyMachController.CheckAStatus(PosInstructionsCurrentTool.EngageTCStatus, DesiredState);
        }
        public bool TCDisengaged(bool? DesiredState)
        {
            return MyMachController.CheckAStatus(PosInstructionsCurrentTool.DisengageTCStatus, DesiredState);
        }
        /// <summary>
        /// Re-keys the dictionary by each entry's ToolNumber after those numbers have been edited,
        /// inserting entries in ascending order. For example, {1: tool 3, 2: tool 1} becomes {1:
        /// tool 1, 3: tool 3}.
        /// </summary>
        public void RebuildKeysFromToolNumbers()
        {
            List<TCPositions> temp = PositionInstructions.Values.ToList();
            temp =
                temp.OrderBy(position => position.ToolNumber)
                    .ThenBy(position => position.ToolNumber).ToList();
            // The duplicate check runs before Clear, so a duplicate throws while the dictionary is
            // still unchanged.
            if (temp.Select(position => position.ToolNumber).Distinct().Count() != temp.Count)
            {
                throw new ArgumentException("Tool numbers must be unique.");
            }
            PositionInstructions.Clear();
            foreach (TCPositions item in temp)
            {
                PositionInstructions.Add(item.ToolNumber, item);
            }
        }
        /// <summary>
        /// Returns the tool number that was added, or null when the operator cancels.
        /// </summary>
        public int? AddNewToolPosition(bool askNumber)
        {
            int toolNumber = 1;
            // Suggests the lowest free number from 1 upward; for example, with keys 0, 1 and 2
            // present it suggests 3.
            while (this.PositionInstructions.ContainsKey(toolNumber))
            {
                toolNumber++;
            }
            DynNumericKeypad dynNumericKeypad = new DynNumericKeypad(toolNumber, "Please enter the Tool Number.");
            // When askNumber is false the keypad is never shown and its Value is read directly.
            if (!askNumber || dynNumericKeypad.ShowDialog() == DialogResult.OK)
            {
                if (int.TryParse(dynNumericKeypad.Value, out toolNumber))
                {
                    if (this.PositionInstructions.ContainsKey(toolNumber))
                    {
                        if (MessageBoxEx.Show("The entered tool number already exists.", "Existing ToolNumber.", MessageBoxButtons.RetryCancel) == DialogResult.Retry)
                        {
                            // Retrying after a duplicate always shows the keypad again, whatever
                            // askNumber was.
                            return this.AddNewToolPosition(true);
                        }
                    }
                    else
                    {
                        // Only a number not already in use gets a new default entry.
                        TCPositions tcPosition = new TCPositions(toolNumber);
                        this.PositionInstructions.Add(toolNumber, tcPosition);
                        return toolNumber;
                    }
                }
                else if (MessageBoxEx.Show("The entered tool number is not valid" + Environment.NewLine + "Please enter a number between 0-255.", "Invalid Tool Number.", MessageBoxButtons.RetryCancel) == DialogResult.Retry)
                {
                    return this.AddNewToolPosition(askNumber);
                }
            }
            return null;
        }
    }
}
