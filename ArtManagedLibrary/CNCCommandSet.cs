/*
 * Splits a flat list of CNC commands into an ordered series of command subsets, each with
 * pre-settings and a toolpath, by walking the list once in ProcessCommands. Each command is routed
 * through ProcessCommand, which uses AddToolpathCommand and AddCommand and flips the current
 * subset's enabled flag. A running remainParameters list keeps the latest command of each kind,
 * and it seeds every new subset when a "0" or "1" G code ends an enabled one. Material, thickness
 * and sheet-size commands are captured once each and must not conflict. Invalid commands are shown
 * together in a message box, and progress is raised through ProgressChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ArtManagedLibrary
{
	public class CNCCommandSet
	{
		private CNCCommand materialSetting;

		private CNCCommand thicknessSetting;

		private CNCCommand sheetSizeSetting;

		/// <summary>
		/// Last value sent by ReportProgress, capped at 100.
		/// </summary>
		private int percentageComplete;

		private IList<CNCCommand> initialProgram;

		/// <summary>
		/// Set only after a full pass, so later ProcessCommands calls return without appending
		/// duplicate subsets.
		/// </summary>
		private bool isProcessed;

		/// <summary>
		/// Filled by ProcessCommands in input order; the last subset is dropped if it stays empty.
		/// </summary>
		private List<CNCCommandSubset> programs = new List<CNCCommandSubset>();

		public event ProgressChangedEventHandler ProgressChanged;

		public int PercentageComplete
		{
			get
			{
				return percentageComplete;
			}
		}

		public CNCCommand MaterialSetting
		{
			get
			{
				return materialSetting;
			}
			set
			{
				materialSetting = value;
			}
		}

		public CNCCommand ThicknessSetting
		{
			get
			{
				return thicknessSetting;
			}
			set
			{
				thicknessSetting = value;
			}
		}

		public CNCCommand SheetSizeSetting
		{
			get
			{
				return sheetSizeSetting;
			}
			set
			{
				sheetSizeSetting = value;
			}
		}

		public List<CNCCommandSubset> Programs
		{
			get
			{
				return programs;
			}
			set
			{
				programs = value;
			}
		}

		public CNCCommandSet(IList<CNCCommand> initialProgram)
		{
			this.initialProgram = initialProgram;
		}

		/// <summary>
		/// Setting and invalid commands throw here; ProcessCommands handles those types itself and
		/// never passes them in.
		/// </summary>
		private static void ProcessCommand(CNCCommand command, CNCCommandSubset substate, List<CNCCommand> remainParameters)
		{
			switch (command.CommandType)
			{
			default:
			case CNCCommandTypeEnum.MaterialSetting:
			case CNCCommandTypeEnum.ThicknessSetting:
			case CNCCommandTypeEnum.SheetSizeSetting:
			case CNCCommandTypeEnum.InvalidCommand:
				throw new ArgumentException("command.GetCommandText() = " + command.GetCommandText(), "Not implemented");
			case CNCCommandTypeEnum.None:
			case CNCCommandTypeEnum.Comment:
			case CNCCommandTypeEnum.MCode:
			case CNCCommandTypeEnum.FCode:
			case CNCCommandTypeEnum.GeneralCode:
				if (substate.GetEnabled())
				{
					AddToolpathCommand(command, substate, remainParameters);
				}
				else
				{
					AddCommand(command, substate, remainParameters);
				}
				break;
			// "02", "03", "32", "33" and unlisted G codes fall out of the inner switch to
			// AddCommand.
			case CNCCommandTypeEnum.GCode:
				{
					string primaryCodeNumber = command.PrimaryCodeNumber;
					switch (primaryCodeNumber)
					{
					case "02":
					case "03":
					case "32":
					case "33":
						break;
					case "0":
					case "1":
						// Both branches append the command (AddToolpathCommand sends "0"/"1"
						// straight to Toolpath); an enabled subset is then closed by clearing the
						// flag, which ProcessCommands checks beforehand to start a new subset.
						if (substate.GetEnabled())
						{
							AddToolpathCommand(command, substate, remainParameters);
							substate.SetEnabled(false);
						}
						else
						{
							AddToolpathCommand(command, substate, remainParameters);
						}
						return;
					case "2":
					case "3":
					case "4":
					case "5":
					case "6":
					case "7":
						// Codes "2" to "7" turn the subset on after being appended, so commands
						// that follow go to Toolpath.
						AddToolpathCommand(command, substate, remainParameters);
						substate.SetEnabled(true);
						return;
					}
					AddCommand(command, substate, remainParameters);
					break;
				}
			}
		}

		/// <summary>
		/// Disabled subsets collect setting-like commands in PreSettings; enabled ones append them
		/// to Toolpath.
		/// </summary>
		private static void AddCommand(CNCCommand command, CNCCommandSubset substate, List<CNCCommand> remainParameters)
		{
			if (substate.GetEnabled())
			{
				substate.Toolpath.Add(command);
			}
			else
			{
				// Drops only the latest earlier command IsSameCommand matches, so PreSettings
				// keeps one entry per kind, e.g. an F code replaces the previous F code and moves
				// to the end.
				for (int i = substate.PreSettings.Count - 1; i >= 0; i--)
				{
					if (IsSameCommand(substate.PreSettings[i], command))
					{
						substate.PreSettings.RemoveAt(i);
						break;
					}
				}
				substate.PreSettings.Add(command);
			}
			// Done in both states, so remainParameters always ends with the newest command of each
			// matched kind, ready to seed the next subset.
			for (int j = remainParameters.Count - 1; j >= 0; j--)
			{
				if (IsSameCommand(remainParameters[j], command))
				{
					remainParameters.RemoveAt(j);
					break;
				}
			}
			remainParameters.Add(command);
		}

		/// <summary>
		/// Commands of the same kind replace one another; M codes and unlisted types never match,
		/// so they accumulate.
		/// </summary>
		private static bool IsSameCommand(CNCCommand first, CNCCommand second)
		{
			if (first.CommandType != second.CommandType)
			{
				return false;
			}
			if (first.CodeLetter != second.CodeLetter)
			{
				return false;
			}
			switch (first.CommandType)
			{
			default:
				return false;
			case CNCCommandTypeEnum.GCode:
				// "02" and "03" count as one kind, so a "03" replaces an earlier "02".
				if (first.PrimaryCodeNumber == "02" || first.PrimaryCodeNumber == "03")
				{
					if (second.PrimaryCodeNumber == "02" || second.PrimaryCodeNumber == "03")
					{
						return true;
					}
				}
				if (first.PrimaryCodeNumber == "32" || first.PrimaryCodeNumber == "032")
				{
					if (second.PrimaryCodeNumber == "32" || second.PrimaryCodeNumber == "032")
					{
						return true;
					}
				}
				if (first.PrimaryCodeNumber == "33" || first.PrimaryCodeNumber == "033")
				{
					if (second.PrimaryCodeNumber == "33" || second.PrimaryCodeNumber == "033")
					{
						return true;
					}
				}
				return false;
			case CNCCommandTypeEnum.MCode:
				return false;
			case CNCCommandTypeEnum.FCode:
				// Any two F codes match once their types and letters agree.
				return true;
			case CNCCommandTypeEnum.GeneralCode:
				{
					string codeLetter = first.CodeLetter;
					if (codeLetter != null)
					{
						if (codeLetter == "@" || codeLetter == "A" || codeLetter == "B" || codeLetter == "C" || codeLetter == "D")
						{
							return true;
						}
					}
					return false;
				}
			}
		}

		/// <summary>
		/// Toolpath-kind commands also enable the subset and go through AddCommand, so they update
		/// remainParameters; other commands are only appended to Toolpath.
		/// </summary>
		private static void AddToolpathCommand(CNCCommand command, CNCCommandSubset substate, List<CNCCommand> remainParameters)
		{
			if (IsToolpathCommand(command))
			{
				substate.SetEnabled(true);
				AddCommand(command, substate, remainParameters);
				return;
			}
			substate.Toolpath.Add(command);
		}

		/// <summary>
		/// M codes, comments, None and the "0"–"7" G codes return false.
		/// </summary>
		private static bool IsToolpathCommand(CNCCommand command)
		{
			switch (command.CommandType)
			{
			default:
				return false;
			case CNCCommandTypeEnum.GCode:
				switch (command.PrimaryCodeNumber)
				{
				case "02":
				case "03":
				case "32":
				case "33":
				case "032":
				case "033":
					return true;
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
		}

		private void ReportProgress(int percentage, string userState)
		{
			// Values above 100 are clamped before being stored and raised.
			percentageComplete = Math.Min(percentage, 100);
			if (ProgressChanged != null)
			{
				ProgressChanged(this, new ProgressChangedEventArgs(percentageComplete, userState));
			}
		}

		public void ProcessCommands()
		{
			if (isProcessed)
			{
				return;
			}
			// Starts with one empty subset so commands before the first split have somewhere to
			// go.
			ReportProgress(0, "CNCCommandSet.ProcessCommands()");
			CNCCommandSubset currentSubset = new CNCCommandSubset();
			programs.Add(currentSubset);
			int index = 0;
			List<CNCCommand> remainParameters = new List<CNCCommand>();
			HashSet<string> invalidCommands = new HashSet<string>();
			foreach (CNCCommand item in initialProgram)
			{
				// Integer division before the command is handled; e.g. index 5 of 20 gives 25. An
				// empty input skips the loop, so Count is never a zero divisor.
				ReportProgress(100 * index++ / initialProgram.Count, "CNCCommandSet.ProcessCommands()");
				switch (item.CommandType)
				{
				case CNCCommandTypeEnum.None:
				case CNCCommandTypeEnum.Comment:
				case CNCCommandTypeEnum.MCode:
				case CNCCommandTypeEnum.FCode:
				case CNCCommandTypeEnum.GeneralCode:
					ProcessCommand(item, currentSubset, remainParameters);
					continue;
				case CNCCommandTypeEnum.GCode:
				{
					string primaryCodeNumber = item.PrimaryCodeNumber;
					switch (primaryCodeNumber)
					{
					case "02":
					case "03":
					case "32":
					case "33":
						break;
					case "0":
					case "1":
						// Closing an enabled subset: the command is appended to the old subset,
						// then a new subset built from remainParameters receives a copy of the
						// same command, so both subsets share this boundary move.
						if (currentSubset.GetEnabled())
						{
							ProcessCommand(item, currentSubset, remainParameters);
							CNCCommandSubset nextSubset = new CNCCommandSubset(remainParameters);
							currentSubset = nextSubset;
							programs.Add(currentSubset);
							ProcessCommand(new CNCCommand(item), currentSubset, remainParameters);
						}
						else
						{
							ProcessCommand(item, currentSubset, remainParameters);
						}
						continue;
					case "2":
					case "3":
					case "4":
					case "5":
					case "6":
					case "7":
						ProcessCommand(item, currentSubset, remainParameters);
						continue;
					}
					ProcessCommand(item, currentSubset, remainParameters);
					continue;
				}
				case CNCCommandTypeEnum.MaterialSetting:
					// The first setting wins; a repeat with identical text is ignored and any
					// different text throws.
					if (materialSetting == null)
					{
						materialSetting = item;
					}
					else
					{
						if (materialSetting.GetCommandText() == item.GetCommandText())
						{
							continue;
						}
						throw new ArgumentException("Material Setting CNCCommand " + materialSetting.GetCommandText() + " conflicts with command.GetCommandText() = " + item.GetCommandText());
					}
					continue;
				case CNCCommandTypeEnum.ThicknessSetting:
					if (thicknessSetting == null)
					{
						thicknessSetting = item;
					}
					else
					{
						if (thicknessSetting.GetCommandText() == item.GetCommandText())
						{
							continue;
						}
						throw new ArgumentException("Thickness Setting CNCCommand " + thicknessSetting.GetCommandText() + " conflicts with command.GetCommandText() = " + item.GetCommandText());
					}
					continue;
				case CNCCommandTypeEnum.SheetSizeSetting:
					if (sheetSizeSetting == null)
					{
						sheetSizeSetting = item;
					}
					else
					{
						if (sheetSizeSetting.GetCommandText() == item.GetCommandText())
						{
							continue;
						}
						throw new ArgumentException("Sheet Size Setting CNCCommand " + sheetSizeSetting.GetCommandText() + " conflicts with command.GetCommandText() = " + item.GetCommandText());
					}
					continue;
				case CNCCommandTypeEnum.InvalidCommand:
					break;
				}
				// Reached only for InvalidCommand; the set keeps each distinct text once.
				string commandText = item.GetCommandText();
				if (!invalidCommands.Contains(commandText))
				{
					invalidCommands.Add(commandText);
				}
			}
			if (invalidCommands.Count > 0)
			{
				int count = 0;
				string invalidList = string.Empty;
				foreach (string invalidCommand in invalidCommands)
				{
					invalidList = invalidList + invalidCommand + Environment.NewLine;
					// After the twenty-first entry is appended, and only if more than twenty
					// exist, a note quoting the total set count is added and the listing stops.
					if (count++ > 19 && invalidCommands.Count > 20)
					{
						invalidList = invalidList + "(There are " + invalidCommands.Count + " more Invalid Gcodes, but first 20 should be enough to fix the problem)";
						break;
					}
				}
				ArtMessageBox.MessageBoxEx.Show(Application.OpenForms[0], "There are Invalid Gcodes, since they are not supported by ProcessAsRouting " + Environment.NewLine + invalidList, "ProcessAsRouting");
			}
			// A last subset with neither pre-settings nor toolpath entries is removed, e.g. the
			// starting one when the input is empty.
			if (currentSubset.PreSettings.Count == 0 && currentSubset.Toolpath.Count == 0)
			{
				programs.RemoveAt(programs.Count - 1);
			}
			ReportProgress(100, "CNCCommandSet.ProcessCommands()");
			isProcessed = true;
		}
	}
}
