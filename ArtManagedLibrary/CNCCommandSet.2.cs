/*
 * Splits a flat list of CNC commands into program subsets, each holding preset commands and a
 * toolpath, and records the material, thickness and sheet-size settings found along the way.
 * ProcessCommands walks the input once and hands each ordinary command to sort_Command, which uses
 * the current subset's enabled flag to choose between the toolpath and its pre-settings. A running
 * list, allCommands, keeps the latest command of each equivalent kind across all subsets. When one
 * of the two job-end codes arrives while a subset is enabled, a new subset is started, so a job's
 * trailing commands open the next program. Progress is reported through the ProgressChanged event
 * while this runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ArtManagedLibrary
{
	/// <summary>
	/// ProcessCommands fills the settings and Programs from the list passed to the constructor;
	/// until it has finished, those properties keep whatever was set on them.
	/// </summary>
	public class CNCCommandSet
	{
		private CNCCommand _materialSetting;
		private CNCCommand _thicknessSetting;
		private CNCCommand _sheetSizeSetting;
		private List<CNCCommandSubset> _programs = new List<CNCCommandSubset>();

		/// <summary>
		/// Holds the last clamped value passed to setPercentageComplete, so it stays within 0 to
		/// 100 once processing starts.
		/// </summary>
		private int _percentageComplete;
		private IList<CNCCommand> _initialProgram;
		/// <summary>
		/// Set only at the very end of ProcessCommands, so a run that throws part-way leaves it
		/// false, while the subsets already added stay in _programs.
		/// </summary>
		private bool _processed;

		private ProgressChangedEventHandler _ProgressChanged;

		public CNCCommandSet(IList<CNCCommand> initialProgram)
		{
			_initialProgram = initialProgram;
		}

		public int PercentageComplete
		{
			get
			{
				return _percentageComplete;
			}
		}

		public CNCCommand MaterialSetting
		{
			get
			{
				return _materialSetting;
			}
			set
			{
				_materialSetting = value;
			}
		}

		public CNCCommand ThicknessSetting
		{
			get
			{
				return _thicknessSetting;
			}
			set
			{
				_thicknessSetting = value;
			}
		}

		public CNCCommand SheetSizeSetting
		{
			get
			{
				return _sheetSizeSetting;
			}
			set
			{
				_sheetSizeSetting = value;
			}
		}

		public List<CNCCommandSubset> Programs
		{
			get
			{
				return _programs;
			}
			set
			{
				_programs = value;
			}
		}

		public event ProgressChangedEventHandler ProgressChanged
		{
			// The Synchronized attribute locks the instance during add and remove, so handlers can
			// subscribe from other threads without racing on the delegate field.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				_ProgressChanged += value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				_ProgressChanged -= value;
			}
		}

		private static Boolean isJobEndCode(String codeNum)
		{
			// Compares against two code strings fetched from StringResources by their numeric
			// keys; either one marks the end of a job.
			return codeNum == StringResources.GetString(866430674) || codeNum == StringResources.GetString(866430634);
		}

		/// <summary>
		/// Routes a non-setting command into the current subset using its enabled flag. A job-end
		/// code goes to the toolpath and clears the flag. The spindle and subprogram codes listed
		/// below go to the toolpath and set the flag. Every other code is treated as a setting.
		/// Setting and invalid command types throw, because ProcessCommands handles those itself.
		/// </summary>
		private static void sort_Command(CNCCommand command, CNCCommandSubset programToUse, List<CNCCommand> allCommands)
		{
			switch (command.CommandType)
			{
				case CNCCommandTypeEnum.None:
				case CNCCommandTypeEnum.Comment:
				case CNCCommandTypeEnum.MCode:
				case CNCCommandTypeEnum.FCode:
				case CNCCommandTypeEnum.GeneralCode:
					if (programToUse.IsEnabled())
					{
						addNewCommand_OutsideJob(command, programToUse, allCommands);
					}
					else
					{
						addNewCommand_InsideSetting(command, programToUse, allCommands);
					}
					break;

				case CNCCommandTypeEnum.GCode:
					String codeNum = command.PrimaryCodeNumber;
					if (codeNum != null)
					{
						//Machine commands outside of toolpaths:
						if (isJobEndCode(codeNum))
						{
							if (programToUse.IsEnabled())
							{
								addNewCommand_OutsideJob(command, programToUse, allCommands);
								programToUse.SetEnabled(false);
							}
							else
							{
								addNewCommand_OutsideJob(command, programToUse, allCommands);
							}
						}
						else
						{
							switch (codeNum)
							{
								//Machine commands inside toolpaths:
								case "M03":
								case "M03c":
								case "M04":
								case "M04c":
								case "M98":
								case "M99":
									addNewCommand_OutsideJob(command, programToUse, allCommands);
									programToUse.SetEnabled(true);
									break;

								default:
									addNewCommand_InsideSetting(command, programToUse, allCommands);
									break;
							}
						}
					}
					else
					{
						addNewCommand_InsideSetting(command, programToUse, allCommands);
					}
					break;

				default:
				case CNCCommandTypeEnum.MaterialSetting:
				case CNCCommandTypeEnum.ThicknessSetting:
				case CNCCommandTypeEnum.SheetSizeSetting:
				case CNCCommandTypeEnum.InvalidCommand:
					throw new ArgumentException("Unexpected sort command: " + command.GetCommandText(), "command");
			}

		}

		/// <summary>
		/// When the subset is enabled the command goes straight to the toolpath. Otherwise it
		/// replaces the newest equivalent pre-setting, so F100 followed by F200 leaves only F200,
		/// now at the end. In both cases allCommands drops its newest equivalent entry and appends
		/// this command, keeping one current value per kind.
		/// </summary>
		private static void addNewCommand_InsideSetting(CNCCommand command, CNCCommandSubset programToUse, List<CNCCommand> allCommands)
		{
			if (programToUse.IsEnabled())
			{
				programToUse.Toolpath.Add(command);
			}
			else
			{
				for (int i = programToUse.PreSettings.Count - 1; i >= 0; i--)
				{
					if (are_CommandsEquivalent(programToUse.PreSettings[i], command))
					{
						programToUse.PreSettings.RemoveAt(i);
						break;
					}
				}
				programToUse.PreSettings.Add(command);
			}

			// Only the last match is removed, so any older duplicates that were already in the
			// list stay.
			for (int i = allCommands.Count - 1; i >= 0; i--)
			{
				if (are_CommandsEquivalent(allCommands[i], command))
				{
					allCommands.RemoveAt(i);
					break;
				}
			}
			allCommands.Add(command);
		}

		/// <summary>
		/// Decides whether a later command overrides an earlier one. Both must share type and code
		/// letter. G0/G00, G1/G01 and G2/G02 pair up. Any two F codes match, and general codes
		/// match only for the letters S, T, X, Y and Z. M codes never match.
		/// </summary>
		private static Boolean are_CommandsEquivalent(CNCCommand primaryCommand, CNCCommand secondaryCommand)
		{
			if (primaryCommand.CommandType != secondaryCommand.CommandType)
			{
				return false;
			}
			else if (primaryCommand.CodeLetter != secondaryCommand.CodeLetter)
			{
				return false;
			}

			switch (primaryCommand.CommandType)
			{
				default:
					break;
				case CNCCommandTypeEnum.GCode:
					if (primaryCommand.PrimaryCodeNumber == "G00" || primaryCommand.PrimaryCodeNumber == "G0")
					{
						if (secondaryCommand.PrimaryCodeNumber == "G00" || secondaryCommand.PrimaryCodeNumber == "G0")
						{
							return true;
						}
					}
					if (primaryCommand.PrimaryCodeNumber == "G01" || primaryCommand.PrimaryCodeNumber == "G1")
					{
						if (secondaryCommand.PrimaryCodeNumber == "G01" || secondaryCommand.PrimaryCodeNumber == "G1")
						{
							return true;
						}
					}
					if (primaryCommand.PrimaryCodeNumber == "G02" || primaryCommand.PrimaryCodeNumber == "G2")
					{
						if (secondaryCommand.PrimaryCodeNumber == "G02" || secondaryCommand.PrimaryCodeNumber == "G2")
						{
							return true;
						}
					}
					return false;

				case CNCCommandTypeEnum.MCode:
					return false;

				case CNCCommandTypeEnum.FCode:
					return true;

				case CNCCommandTypeEnum.GeneralCode:
					switch (primaryCommand.CodeLetter)
					{
						case "S":
						case "T":
						case "X":
						case "Y":
						case "Z":
							return true;
					}
					return false;
			}
			return false;
		}

		/// <summary>
		/// A command that starts motion or changes a modal value enables the subset, and is then
		/// added through addNewCommand_InsideSetting, which now puts it in the toolpath and updates
		/// allCommands. Any other command is added to the toolpath alone, so allCommands does not
		/// see it.
		/// </summary>
		private static void addNewCommand_OutsideJob(CNCCommand command, CNCCommandSubset programToUse, List<CNCCommand> allCommands)
		{
			if (commandBeginsNewProgram(command))
			{
				programToUse.SetEnabled(true);
				addNewCommand_InsideSetting(command, programToUse, allCommands);
			}
			else
			{
				programToUse.Toolpath.Add(command);
			}
		}

		/// <summary>
		/// True for the G0, G1 and G2 motion codes (with or without a leading zero), for feed and
		/// general codes, and for the three setting types. False for M codes, G codes with no
		/// number, and every other type.
		/// </summary>
		private static Boolean commandBeginsNewProgram(CNCCommand command)
		{
			switch (command.CommandType)
			{
				default:
					break;

				case CNCCommandTypeEnum.GCode:
					String codeNum = command.PrimaryCodeNumber;
					if (codeNum != null)
					{
						switch (codeNum)
						{
							case "G00":
							case "G0":
							case "G01":
							case "G1":
							case "G02":
							case "G2":
								return true;
						}
					}
					return false;

				case CNCCommandTypeEnum.MCode:
					return false;

				case CNCCommandTypeEnum.FCode:
				case CNCCommandTypeEnum.GeneralCode:
				case CNCCommandTypeEnum.MaterialSetting:
				case CNCCommandTypeEnum.ThicknessSetting:
				case CNCCommandTypeEnum.SheetSizeSetting:
					return true;
			}
			return false;
		}

		private void setPercentageComplete(int percentageComplete, String userState)
		{
			// Clamps to 100, but values below zero are passed through unchanged.
			_percentageComplete = Math.Min(percentageComplete, 100);

			if (_ProgressChanged != null)
			{
				_ProgressChanged(this, new ProgressChangedEventArgs(_percentageComplete, userState));
			}
		}


		public void ProcessCommands()
		{
			if (_processed)
			{
				return;
			}

			// Returning early on a second call keeps Programs from gaining duplicate subsets.
			setPercentageComplete(0, "ProcessCommands");

			List<CNCCommand> allCommands = new List<CNCCommand>();
			CNCCommandSubset currProgram = new CNCCommandSubset();
			_programs.Add(currProgram);
			int commandIndex = 0;
			HashSet<String> invalidCommands = new HashSet<String>();
			foreach (CNCCommand command in _initialProgram)
			{
				// Reported before the command is handled. With 4 commands this gives 0, 25, 50 and
				// 75, and the final 100 comes after the loop. An empty list never runs this
				// division.
				setPercentageComplete(100 * commandIndex / _initialProgram.Count, "ProcessCommands");
				commandIndex++;

				switch (command.CommandType)
				{
					case CNCCommandTypeEnum.None:
					case CNCCommandTypeEnum.Comment:
					case CNCCommandTypeEnum.MCode:
					case CNCCommandTypeEnum.FCode:
					case CNCCommandTypeEnum.GeneralCode:
						sort_Command(command, currProgram, allCommands);
						break;

					case CNCCommandTypeEnum.GCode:
						string codeNum = command.PrimaryCodeNumber;
						if (codeNum != null && isJobEndCode(codeNum))
						{
							// The job-end command closes the current subset. A copy of it is then
							// sorted into a new subset built with allCommands, so that program
							// starts from the current modal state.
							if (currProgram.IsEnabled())
							{
								sort_Command(command, currProgram, allCommands);
								CNCCommandSubset newShutdownProgram = new CNCCommandSubset(allCommands);
								currProgram = newShutdownProgram;
								_programs.Add(currProgram);
								sort_Command(new CNCCommand(command), currProgram, allCommands);
							}
							else
							{
								sort_Command(command, currProgram, allCommands);
							}
						}
						else
						{
							sort_Command(command, currProgram, allCommands);
						}
						break;

					case CNCCommandTypeEnum.MaterialSetting:
						// The first setting is kept, and later ones with identical text are
						// ignored. Different text throws, leaving the set unprocessed.
						if (_materialSetting == null)
						{
							_materialSetting = command;
						}
						else if (_materialSetting.GetCommandText() != command.GetCommandText())
						{
							throw new ArgumentException("Multiple Material commands sent to CNCCommandSet\r\nCommand 1: " + _materialSetting.GetCommandText() + " - Command 2: " + command.GetCommandText());
						}
						break;

					case CNCCommandTypeEnum.ThicknessSetting:
						if (_thicknessSetting == null)
						{
							_thicknessSetting = command;
						}
						else if (_thicknessSetting.GetCommandText() != command.GetCommandText())
						{
							throw new ArgumentException("Multiple Thickness commands sent to CNCCommandSet\r\nCommand 1: " + _thicknessSetting.GetCommandText() + " - Command 2: " + command.GetCommandText());
						}
						break;

					case CNCCommandTypeEnum.SheetSizeSetting:
						if (_sheetSizeSetting == null)
						{
							_sheetSizeSetting = command;
						}
						else if (_sheetSizeSetting.GetCommandText() != command.GetCommandText())
						{
							throw new ArgumentException("Multiple Sheet Size commands sent to CNCCommandSet\r\nCommand 1: " + _sheetSizeSetting.GetCommandText() + " - Command 2: " + command.GetCommandText());
						}
						break;

					default:
					case CNCCommandTypeEnum.InvalidCommand:
						String invCom = command.GetCommandText();
						// The set already discards duplicates, so each distinct invalid line is
						// listed only once.
						if (!invalidCommands.Contains(invCom))
						{
							invalidCommands.Add(invCom);
						}
						break;
				}
			}

			if (invalidCommands.Count > 0)
			{
				int runForPrint = 0;
				String finalString = String.Empty;
				foreach (String com in invalidCommands)
				{
					finalString += com + Environment.NewLine;
					// The check runs after a line is appended. With 30 invalid lines, 21 are
					// listed and then the total is added.
					if (runForPrint++ > 19 && invalidCommands.Count > 20)
					{
						finalString += "...and " + invalidCommands.Count + " invalid commands total.";
						break;
					}
				}
				ArtMessageBox.MessageBoxEx.Show(Application.OpenForms[0], "The following command lines have not been imported:" + Environment.NewLine + finalString, "Invalid Commands");
			}

			// Drops the trailing subset if nothing was sorted into it, for example when the input
			// ended right after a job-end split or held only settings.
			if (currProgram.PreSettings.Count == 0 && currProgram.Toolpath.Count == 0)
			{
				_programs.RemoveAt(_programs.Count - 1);
			}

			setPercentageComplete(100, "ProcessCommands");

			_processed = true;
		}
	}
}
