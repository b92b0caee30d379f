/*
 * Exports the toolpaths of one or all worksheets as CNC machine-code files, driven by a
 * post-processor settings file, on a BackgroundWorker. WriteMachineOutput starts the worker.
 * ExportRunWorker then loads the post-processor, sets up auto-incremented file names, asks before
 * reusing sheets already output, writes one file per sheet, advances the file counter and
 * optionally commits the sheets. Generation is a pipeline: cut-order entries become
 * AnnotatedToolpath items, then AnnotatedGeometricData with pre-piercing passes and cleaned-up
 * segments, then groups sorted by tool, shape or layer, then tool changes, plunges, cuts and
 * retracts. Each of those steps expands a post-processor event block through MacroHelper. The line
 * generators are lazy iterators that change currentPP, lastGCode, outputObject and hasExportedTC
 * as each line is consumed, so blocks see state in the order the lines are written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using SettingsData;
using DataTools;
using System.IO;
using ArtDataSet;
using CydeDor;
using System.Windows.Forms;
using CaldaRen;
using ArtMessageBox;

namespace ArtManagedLibrary
{
	#region MachineOutput
	/// <summary>
	/// Holds one export's working state in instance fields (the loaded post-processor, macro
	/// helper, file-increment bookkeeping and the last emitted G-code), which the generator methods
	/// below read and change while output lines are being enumerated.
	/// </summary>
	public class MachineOutput : IDisposable
	{
		#region Members & Constructors
		/// <summary>
		/// ExportMachineCodeData appends each output path here, in write order, before writing it;
		/// the completion handler opens every listed path in Notepad when PreviewOnExport is set.
		/// </summary>
		public List<string> ExportedFilenames = new List<string>();
		/// <summary>
		/// Built by LoadPostProcessor; it expands post-processor blocks, converts block keys on
		/// each line through BeforeLineRead, and routes macro variable assignments to
		/// ExportMachSetVariable.
		/// </summary>
		private MacroHelper macroHelper;
		/// <summary>
		/// Replaced on every export by LoadPostProcessor; holds the previous and next positions,
		/// G-code mode, feedrates, replacement variables and the auto-increment file counter that
		/// every generator method updates.
		/// </summary>
		private PostProcessorSettings currentPP;
		/// <summary>
		/// -1 means no per-sheet offset has been computed. GetSheetOutputFilename raises it to the
		/// largest sheetNumber * IncFileIncrementBy it has used, and ExportRunWorker then advances
		/// the counter by this value. Example: increment 1 and sheets 1 to 3 give 3.
		/// </summary>
		private int autoIncFileIncrementBy = -1;

		/// <summary>
		/// False until the first tool change is emitted; ToolpathsMachineCode uses it to pick the
		/// First or Subsequent tool-change events, and FilterToolParameters uses it to pick the
		/// first-tool macro.
		/// </summary>
		public bool hasExportedTC;
		/// <summary>
		/// Set by ExportRunWorker when the chosen file name matches the post-processor's
		/// prefix/postfix pattern; it makes GetSheetOutputFilename build names from NextFilename
		/// instead of appending sheet numbers.
		/// </summary>
		private bool haveUsedAutoInc;
		/// <summary>
		/// Tool object of the datum currently being generated; _ToolpathMachineCode(PPExportEvents)
		/// passes it to GetToolType to choose which tool type's event blocks are expanded.
		/// </summary>
		private object outputObject;
		private SettingsData.Toolpathing.ToolTypes toolManager;
		/// <summary>
		/// Default parameter sets keyed by tool name; GetToolType compares these against the
		/// tool-type templates in toolManager.
		/// </summary>
		private IDictionary<string, SettingsData.Toolpathing.ToolDefaults> toolDefaults;
		/// <summary>
		/// Cache from tool name to resolved tool-type key, created on first use; an empty value
		/// records a name that matched no type, so its warning is shown only once.
		/// </summary>
		private Dictionary<string, string> toolTypes;
		private object dlgExportDialog;
		public bool PreviewOnExport = false;

		/// <summary>
		/// Handlers subscribed through the public events are kept here and attached to each new
		/// worker in WriteMachineOutput, so subscriptions made before an export carry over to its
		/// worker.
		/// </summary>
		private ProgressChangedEventHandler m_ProgressChanged;
		private System.ComponentModel.RunWorkerCompletedEventHandler m_RunWorkCompleted;

		private BackgroundWorker bgwExportMachineOut;
		private ArtTSDataBase dataSet;
		/// <summary>
		/// Last G-code that _ToolpathMachineCode(PPExportEvents) saw; comparing against it lets a
		/// Subsequent event be promoted to its First form when the motion mode changes. It starts
		/// as null, which IsCutState treats as not cutting.
		/// </summary>
		private string lastGCode;
		
		/// <summary>
		/// Only stores its arguments; no post-processor is loaded until an export runs, so the
		/// generator methods cannot be used before then.
		/// </summary>
		public MachineOutput(ArtTSDataBase dataSet, object dlgExportDialog)
		{
			this.dataSet = dataSet;
			this.bgwExportMachineOut = null;
			this.m_RunWorkCompleted = null;
			this.m_ProgressChanged = null;
			this.dlgExportDialog = dlgExportDialog;
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Implement IDisposable
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Only managed cleanup is done and there is no finalizer, so a call with disposing false
		/// does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (bgwExportMachineOut != null)
				{
					bgwExportMachineOut.Dispose();
					bgwExportMachineOut = null;
				}
			}
		}
		#endregion

		#region WriteMachineOutput
		/// <summary>
		/// Returns right after starting the worker; the export itself runs in ExportRunWorker on a
		/// thread-pool thread. Handlers for ProgressChanged and RunWorkerCompleted must be
		/// subscribed before this call, because they are copied onto the new worker here.
		/// </summary>
		public void WriteMachineOutput(string cncFileName, string postProcessorFile, ExportModeEnum exportMode, bool commitToOutput)
		{
			// A previous worker is disposed before being replaced, and its subscriptions are
			// dropped with it.
			if (bgwExportMachineOut != null)
				bgwExportMachineOut.Dispose();
			bgwExportMachineOut = new BackgroundWorker();
			if (bgwExportMachineOut != null)
			{
				// hook up event handlers
				bgwExportMachineOut.DoWork += new DoWorkEventHandler(ExportRunWorker);
				
				// Subscribed before the stored external handlers, so the error form and the
				// Notepad preview come before those handlers run. The preview runs only on success
				// without cancellation, and any failure to start Notepad is swallowed.
				bgwExportMachineOut.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
				{
					if (e.Error != null)
					{
						Globals.ShowErrorFormWithException(e.Error.Message, "Export Error", e.Error);
					}
					if (e.Error == null && !e.Cancelled && PreviewOnExport)
					{
						try
						{
						foreach (string file in ExportedFilenames)
						{
							Process.Start("Notepad.exe", file);
						}
						}
						catch { }
					}
				};
				
				if (m_RunWorkCompleted != null)
				{
					this.bgwExportMachineOut.RunWorkerCompleted += this.m_RunWorkCompleted;
				}
				if (m_ProgressChanged != null)
				{
					this.bgwExportMachineOut.ProgressChanged += this.m_ProgressChanged;
				}

				// Enabled so that handlers attached from m_ProgressChanged may receive progress
				// reports from the worker.
				bgwExportMachineOut.WorkerReportsProgress = true;
				// All export arguments travel to the worker thread as this single RunWorkerAsync
				// argument and are read back from DoWorkEventArgs.Argument in ExportRunWorker.
				ExportEntry ep = new ExportEntry(cncFileName, postProcessorFile, exportMode, commitToOutput, dlgExportDialog);
				bgwExportMachineOut.RunWorkerAsync(ep);
			}
		}

		/// <summary>
		/// The custom accessors store handlers in a field instead of on the worker, so they survive
		/// the worker being recreated on every export.
		/// </summary>
		public event ProgressChangedEventHandler ProgressChanged
		{
			add { m_ProgressChanged += value; }
			remove { m_ProgressChanged -= value; }
		}

		public event RunWorkerCompletedEventHandler RunWorkerCompleted
		{
			add { m_RunWorkCompleted += value; }
			remove { m_RunWorkCompleted -= value; }
		}

		/// <summary>
		/// Callback for MacroHelper.OnSetVariable: a macro assignment to one of the listed names
		/// updates the post-processor's machine state, and any other name returns false. A value
		/// that does not parse leaves val at 0. Positions go through OutputTomm, while I/J,
		/// feedrate and spindle values are passed unchanged. GCODE uses the raw string. Example:
		/// ("XPOSITION_NEXT", "12.5") calls SetNextXYZ(OutputTomm(12.5), null, null).
		/// </summary>
		bool ExportMachSetVariable(string name, string value)
		{
			double val;
			double.TryParse(value, out val);

			switch (name)
			{
				case "XPOSITION_NEXT":
					{
						currentPP.SetNextXYZ(currentPP.OutputTomm(val), null, null);
						return true;
					}
				case "YPOSITION_NEXT":
					{
						currentPP.SetNextXYZ(null, currentPP.OutputTomm(val), null);
						return true;
					}
				case "ZPOSITION_NEXT":
					{
						currentPP.SetNextXYZ(null, null, currentPP.OutputTomm(val));
						return true;
					}
				case "XPOSITION_PREV":
					{
						currentPP.SetPrevXYZ(currentPP.OutputTomm(val), null, null);
						return true;
					}
				case "YPOSITION_PREV":
					{
						currentPP.SetPrevXYZ(null, currentPP.OutputTomm(val), null);
						return true;
					}
				case "ZPOSITION_PREV":
					{
						currentPP.SetPrevXYZ(null, null, currentPP.OutputTomm(val));
						return true;
					}
				case "XPOSITION_ARC_NEXT":
					{
						currentPP.SetNextIJKRB(
							currentPP.OutputTomm(val), null, null, null, null);
						return true;
					}
				case "YPOSITION_ARC_NEXT":
					{
						currentPP.SetNextIJKRB(
							null, currentPP.OutputTomm(val), null, null, null);
						return true;
					}
				case "ZPOSITION_ARC_NEXT":
					{
						currentPP.SetNextIJKRB(
							null, null, currentPP.OutputTomm(val), null, null);
						return true;
					}
				case "IPOSITION_ARC_NEXT":
					{
						currentPP.SetNextIJKRB(
							null, null, null, val, null);
						return true;
					}
				case "JPOSITION_ARC_NEXT":
					{
						currentPP.SetNextIJKRB(
							null, null, null, null, val);
						return true;
					}
				case "FEEDRATE_XY":
					{
						currentPP.SetFeedrateXY(val);
						return true;
					}
				case "GCODE":
					{
						currentPP.SetGCode(value);
						return true;
					}
				case "SPINDLENUMBER":
					{
						currentPP.SetSpindleSpeed(val, false);
						return true;
					}
				// The ARC_PREV position names go to the same SetPrevXYZ call as the plain PREV
				// names.
				case "XPOSITION_ARC_PREV":
					{
						currentPP.SetPrevXYZ(currentPP.OutputTomm(val), null, null);
						return true;
					}
				case "YPOSITION_ARC_PREV":
					{
						currentPP.SetPrevXYZ(null, currentPP.OutputTomm(val), null);
						return true;
					}
				case "ZPOSITION_ARC_PREV":
					{
						currentPP.SetPrevXYZ(null, null, currentPP.OutputTomm(val));
						return true;
					}
				case "IPOSITION_ARC_PREV":
					{
						currentPP.SetNextIJKRB(
							null, null, null, val, null);
						return true;
					}
				case "JPOSITION_ARC_PREV":
					{
						currentPP.SetNextIJKRB(
							null, null, null, null, val);
						return true;
					}
			}

			return false;
		}

		/// <summary>
		/// Loads the settings file and wires a fresh MacroHelper to it: the helper shares the
		/// post-processor's ReplacementList, converts block keys on each line before reading (with
		/// the flag inverted from Outputting), and reports variable assignments to
		/// ExportMachSetVariable. If loading tool types or tool defaults throws, an empty
		/// collection is used instead, so GetToolType then finds no match and warns once per tool
		/// name.
		/// </summary>
		public void LoadPostProcessor(string ppFile)
		{
			currentPP = PostProcessorSettings.FromFile(ppFile);
			Dictionary<string, string> replacementList = currentPP.ReplacementList;
			macroHelper = new MacroHelper(ref replacementList);
			macroHelper.BeforeLineRead += delegate(string Line, bool Outputting)
			{
				return currentPP.ConvertBlockKeysToValues(Line, !Outputting);
			};
			macroHelper.OnSetVariable += ExportMachSetVariable;

			// Load tool data
			try
			{
				toolManager = SettingsData.Toolpathing.ToolTypeBuilder.GetToolTypes();
			}
			catch
			{
				toolManager = new SettingsData.Toolpathing.ToolTypes();
			}

			try
			{
				toolDefaults = SettingsData.Toolpathing.ToolDefaults.GetDefaults();
			}
			catch
			{
				toolDefaults = new Dictionary<string, SettingsData.Toolpathing.ToolDefaults>();
			}
		}
		#endregion
		
		#region Whole Process Functions

		/// <summary>
		/// Worker body; it runs these steps in order: culture, post-processor load, auto-increment
		/// detection, reuse prompt, export, counter advance and save, then optional commit.
		/// Exceptions escaping here reach the completion handler as e.Error.
		/// </summary>
		[Bindable(true)]
		[Category("Machine Output")]
		private void ExportRunWorker(object sender, DoWorkEventArgs args)
		{
			// first enforce US style decimals
			Globals.SetCulture();
			
			ExportEntry ep = (ExportEntry)args.Argument;

			// The entry's Alias() value is the post-processor file path, and Name() is the chosen
			// output file path.
			LoadPostProcessor(ep.Alias());
			// Reset on every run so naming state from a previous export does not carry over.
			haveUsedAutoInc = false;
			autoIncFileIncrementBy = -1;

			// get AutoInc ready if used
			if (currentPP.IncFileEnabled)
			{
				// The file name counts as auto-incremented when it starts with the prefix and ends
				// with the postfix. Unless it already equals the next generated name, the text
				// between them is parsed as the counter. Example: prefix "P", postfix "X", name
				// "P12X" gives "12", which becomes IncFileCurrent if 12 <= IncFileEnd.
				string FileName = Path.GetFileNameWithoutExtension(ep.Name());
				if (FileName.StartsWith(currentPP.IncFilePrefix))
				{
					if (FileName.EndsWith(currentPP.IncFilePostfix))
					{
						if (FileName != Path.GetFileNameWithoutExtension(currentPP.NextFilename()))
						{
						    string strID = FileName.Substring(
							currentPP.IncFilePrefix.Length,
							FileName.Length - currentPP.IncFilePostfix.Length - currentPP.IncFilePrefix.Length);
						    int inCounter;
						    if (int.TryParse(strID, out inCounter))
						    {
							if (inCounter <= currentPP.IncFileEnd)
							    currentPP.IncFileCurrent = inCounter;
						    }
						}
						// Set whenever the prefix and postfix match, including when the name
						// already equals the next generated name or its middle part does not
						// parse.
						haveUsedAutoInc = true;
					}
				}
			}

			// Ask User if Files Ok to Delete
			List<int> worksheetsToOutput = new List<int>();
			// Only sheets whose material reports AlreadyOutputted are collected; any other export
			// mode, such as Selection, leaves the list empty and skips the prompt.
			switch (ep.ExportMode())
			{
				case ExportModeEnum.CurrentSheet:
					{
						if (Globals.GetWorkSheetMaterial().AlreadyOutputted)
							worksheetsToOutput.Add(Globals.WorkSheet);
						break;
					}
				case ExportModeEnum.AllSheets:
					{
						foreach (int sheetnum in Globals.GetWorkSheets())
						{
							if (!Globals.GetWorkSheetMaterial(sheetnum).AlreadyOutputted)
								continue;
							worksheetsToOutput.Add(sheetnum);
						}
						break;
					}
			}
			if (worksheetsToOutput.Count > 0)
			{
				string strMsg;
				// Builds a readable list of sheet numbers. Example: [1, 2, 3] gives "Sheets 1, 2
				// and 3", and [1, 2] gives "Sheets 1 and 2" because the middle loop does not run.
				if (worksheetsToOutput.Count > 1)
				{
					strMsg = "The current output files for Sheets " + worksheetsToOutput[0];
					for (int index = 1; index < worksheetsToOutput.Count - 1; index++)
					{
				    strMsg += ", " + worksheetsToOutput[index];
					}
					strMsg += " and " + worksheetsToOutput[worksheetsToOutput.Count - 1];
					strMsg += Environment.NewLine;
					strMsg += "have already been Used. They Should not be used again." + System.Environment.NewLine;
					strMsg += "Do you wish to clear these parts and re-export? ";
				}
				else
				{
					strMsg = "The current output file for Sheet " + worksheetsToOutput[0];
					strMsg += Environment.NewLine;
					strMsg += "has already been Used. It should not be used again." + System.Environment.NewLine;
					strMsg += "Do you wish to clear this part and re-export? ";
				}

				// Yes deletes each affected sheet's existing output file, ignoring deletion
				// failures. No shows a notice and returns before args.Result is set, so nothing is
				// exported, the counter is not advanced and nothing is committed.
				DialogResult result = MessageBoxEx.Show(Globals.MdiParent, strMsg, "Part Already Used", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				switch (result)
				{
					case DialogResult.Yes:
						{
							foreach (int sheetnum in worksheetsToOutput)
							{
								// Uses the same naming as the export, so with auto-increment this
								// already records the per-sheet offset in autoIncFileIncrementBy.
								string outFileName = GetSheetOutputFilename(ep.Name(), ep.ExportMode(), sheetnum);
								try
								{
									if (File.Exists(outFileName))
										File.Delete(outFileName);
								}
								catch { }
							}
							break;
						}
					case DialogResult.No:
						{
							MessageBoxEx.Show(Globals.MdiParent, "Please Enter new Sheet Thicknesses for Parts already cut.", "Process Cancelled by User");
							return;
						}
				}
			}

			// Do Actual Export

			args.Result = new ResultParameters(ExportMachineCodeData(ep.Name(), ep.ExportMode()), ep.Tag());
			// Get if written to Output ok - good or bad
			if (autoIncFileIncrementBy != -1)
				currentPP.IncFileCurrent += autoIncFileIncrementBy;
			else
				currentPP.IncFileCurrent += currentPP.IncFileIncrementBy;
			// Saved only after the counter has been advanced, so the stored settings hold the
			// counter for the next export.
			currentPP.Save();
			// With IsEnabled() true, each exported sheet's material is committed to its output
			// file name. In CurrentSheet mode the sheet number 0 passed here is ignored by
			// GetSheetOutputFilename.
			if (ep.IsEnabled())
			{
				switch (ep.ExportMode())
				{
					case ExportModeEnum.CurrentSheet:
						{
							Material sheet = Globals.GetWorkSheetMaterial();
							sheet.CommitToOutput(GetSheetOutputFilename(ep.Name(), ExportModeEnum.CurrentSheet, 0));
							break;
						}
					case ExportModeEnum.AllSheets:
						{
							foreach (int sheetnum in Globals.GetWorkSheets())
							{
								Material sheet = Globals.GetWorkSheetMaterial(sheetnum);
								sheet.CommitToOutput(GetSheetOutputFilename(ep.Name(), ExportModeEnum.AllSheets, sheetnum));
							}
							break;
						}
				}
			}
		}
		/// <summary>
		/// Keeps only the entities of the cut order, dropping toolpath indices; a shape with
		/// several toolpaths appears once per toolpath.
		/// </summary>
		private ICollection<Entity> GetEntityList(IList<KeyValuePair<Entity, int>> toolpaths)
		{
			return toolpaths.Select(kvp => kvp.Key).ToList();
		}
		/// <summary>
		/// Writes one file per sheet: every worksheet in AllSheets mode, otherwise only the current
		/// one. Selection mode takes its cut order from the dataset selection, and the layer filter
		/// is applied afterwards when enabled. Results are combined with &amp;=, so one failed
		/// sheet makes the result false while the remaining sheets are still written. A null
		/// dataset writes nothing and returns true.
		/// </summary>
		private bool ExportMachineCodeData(string fileName, ExportModeEnum exportMode)
		{
			bool exportOk = true; // assume ok until know otherwise
			if (dataSet != null)
			{
				IList<KeyValuePair<Entity, int>> cutOrder = null;
				List<int> sheetsToExport = new List<int>();
				if (exportMode == ExportModeEnum.AllSheets)
					sheetsToExport = new List<int>(Globals.GetWorkSheets());
				else
					sheetsToExport.Add(Globals.WorkSheet);
				foreach (int sheetNo in sheetsToExport)
				{
				    if (exportMode == ExportModeEnum.Selection)
					cutOrder = dataSet.CutOrderOfSelection(
							       dataSet.Selection);
				    else
					cutOrder = dataSet.CutOrderOfSheet(sheetNo);

				    if (Ordering.OutputSpecificLayers)
					cutOrder = dataSet.CutOrderOfLayers(cutOrder, Ordering.OutputLayerList);

				    string outFileName = GetSheetOutputFilename(fileName, exportMode, sheetNo);
				    exportOk &= ExportMachineCodeData(outFileName, cutOrder, sheetNo);
				}
			}
			
			return exportOk;
		}

		/// <summary>
		/// Generates the body into a MemoryStream first, then creates the file and writes the start
		/// character and the program start block before copying the body in. This order means the
		/// start block is expanded after the body, so replacement values set during generation,
		/// such as the path count, are already in place. Only InvalidCastException is caught, shown
		/// and turned into false; any other exception propagates to the worker and its completion
		/// handler.
		/// </summary>
		private bool ExportMachineCodeData(string fileName, IList<KeyValuePair<Entity, int>> cutOrder, int sheetNumber)
		{
			System.IO.StreamWriter sw;
			string mtlName;
			Material sheet;

			try
			{
				// Temporary variables are reset before each file, and the macro helper's globals
				// are pointed at the current replacement list so the new file starts from this
				// state.
				currentPP.ResetTempVariables();
				macroHelper.GlobalVars = currentPP.ReplacementList;
				mtlName = fileName;

				sheet = Globals.WorksheetManager.GetWorkSheetMaterial(sheetNumber);
				sheet.SetOutputFile(mtlName);

				MemoryStream MemStream = new MemoryStream();
				sw = new System.IO.StreamWriter(MemStream);				

				try
				{
					// Recorded before anything is written, so a file whose generation fails
					// partway is still listed.
					ExportedFilenames.Add(mtlName);

					currentPP.CurrentFilename = mtlName;
					//Before the start of each file it resets the sequencenumber to the value given in preferences.
					currentPP.SeqncCurrently = currentPP.SeqncStartVal;
					currentPP.SetCurrentMaterial(sheet);

					// The bounds of all cut-order entities are passed to the post-processor before
					// any block is expanded for this file.
					Bounds bnds = DataTools.Methods.GetBounds((IList<Entity>)GetEntityList(cutOrder));
					currentPP.SetNestBounds(bnds);

					if (currentPP.ProgramStartBlock != string.Empty)
					{
						macroHelper.ParseMultilineString(currentPP.ProgramStartBlock);
					}
					// Enumerating this sequence is what drives generation; every line passes
					// through WriteLineToStream, which trims it, splits it, filters comments and
					// adds sequence numbers.
					foreach (string pp_line in _ToolpathMachineCode(cutOrder, sheetNumber))
					{
						WriteLineToStream(sw, pp_line);
					}
					if (currentPP.ProgramEndBlock != string.Empty)
					{
						foreach (string pp_line in macroHelper.ParseMultilineString(currentPP.ProgramEndBlock))
						{
							WriteLineToStream(sw, pp_line);
						}
					}

					// Write dummy end of file if used
					if (currentPP.FileStopReadChar.Trim() != string.Empty)
						sw.WriteLine(currentPP.FileStopReadChar);
					// StreamWriter(path) creates or overwrites the output file.
					using (StreamWriter sw2 = new StreamWriter(mtlName))
					{
						// Write dummy start of file if used
						if (currentPP.FileStartReadChar.Trim() != string.Empty)
							sw2.WriteLine(currentPP.FileStartReadChar);

						// Write any other add on blocks
						if (currentPP.ProgramStartBlock != string.Empty)
						{
							foreach (string pp_line in macroHelper.ParseMultilineString(currentPP.ProgramStartBlock))
							{
								WriteLineToStream(sw2, pp_line);
							}
						}
						
						//Copy stream to out file
						sw2.Flush();
						sw.Flush();								
						sw.BaseStream.Position = 0;
						byte[] buffer = new byte[65536];
						int bytesRead;
						// Copies in 64 KiB chunks until Read returns 0; the last pass writes zero
						// bytes.
						do
						{
							bytesRead = sw.BaseStream.Read(buffer, 0, buffer.Length);
							sw2.BaseStream.Write(buffer, 0, bytesRead);
						}
						while (bytesRead != 0);
						sw2.Flush();
					}
				}
				finally{
					// Disposing the writer also closes the MemoryStream it wraps.
					sw.Dispose();
				}			
			}
			catch (InvalidCastException Ex)
			{
				Globals.ShowErrorFormWithException(Ex.Message, "Invalid data Type", Ex);
				return false;
			}

			return true;
		}
		#endregion

		#region Toolpath Export functions

		/// <summary>
		/// Example: with comment characters "(" and ")", "tool 1" becomes "(tool 1)". When comments
		/// are disabled it returns an empty string, which WriteLineToStream then drops.
		/// </summary>
		private string GenerateCommentBlock(string comment)
		{
			if (!currentPP.UseComnt)
				return "";
			return currentPP.ComntStartChar + comment + currentPP.ComntEndChar;
		}

		/// <summary>
		/// Every call uses up one sequence number. Example: prefix "N", current 10, four digits
		/// with leading zeros gives "N0010 ", and the current value then becomes 10 plus
		/// SeqncIncrement. The trailing space separates the number from the block text.
		/// </summary>
		private string GenerateSequenceNumber()
		{
			if (!currentPP.UseSeqnc)
				return "";
			string SeqncPrefix = currentPP.SeqncPrefix;
			//Insert the currently visible sequence, add leading zeroes if you want
			if (currentPP.SeqncShowLeadingZ)
				SeqncPrefix += currentPP.SeqncCurrently.ToString("D" + currentPP.SeqncNumDigits);
			else
				SeqncPrefix += currentPP.SeqncCurrently.ToString();
			//Increase the currently visible seq. So next time will output the current+ the increment value.
			currentPP.SeqncCurrently += currentPP.SeqncIncrement;
			return SeqncPrefix + " ";
		}

		/// <summary>
		/// Splits on the {br} marker and on line breaks, drops empty pieces, and wraps each piece
		/// as a comment block, one at a time as the caller enumerates.
		/// </summary>
		private IEnumerable<string> ParseCommentString(string strComment)
		{
			string[] strSplit = { "{br}", "\r\n", "\n" };
			string[] Comments = strComment.Split(strSplit, StringSplitOptions.RemoveEmptyEntries);
			foreach (string comment in Comments)
			{
				yield return GenerateCommentBlock(comment);
			}
		}

		/// <summary>
		/// Forces comment handling, so the text is dropped entirely when the post-processor has
		/// comments turned off.
		/// </summary>
		public void WriteCommentToStream(StreamWriter sw, string comment)
		{
			WriteLineToStream(sw, GenerateCommentBlock(comment), true);
		}

		public void WriteLineToStream(StreamWriter sw, string line)
		{
			WriteLineToStream(sw, line, false);
		}

		/// <summary>
		/// Null or blank lines produce no output. A line containing a newline is split on {br},
		/// CRLF and LF, and each part is written recursively with the same flag. A line that starts
		/// with the comment start characters and contains the end characters counts as a comment.
		/// Comments are dropped when comments are off, and they get a sequence number only when
		/// ComntUseSequence and UseSeqnc are both set. Code lines are numbered whenever UseSeqnc is
		/// set. BlockEndChar ends every written line.
		/// </summary>
		public void WriteLineToStream(StreamWriter sw, string line, bool isComment)
		{
			if (null == line) return;
			line = line.Trim();
			if (line == string.Empty) return;

			if (line.IndexOf('\n') >= 0)
			{
				string[] strSplit = { "{br}", "\r\n", "\n" };
				string[] SubLines = line.Split(strSplit, StringSplitOptions.RemoveEmptyEntries);
				foreach (string subLine in SubLines)
					WriteLineToStream(sw, subLine, isComment);
				return;
			}
			if (line.StartsWith(currentPP.ComntStartChar) && line.Contains(currentPP.ComntEndChar))
				isComment = true;

			if (isComment && !currentPP.UseComnt)
				return; // NO COMMENTS
			//Have Sequance number if using, and if we report this in the comment style, and if we roport any comments or if writing a real neural gcode block
			if ((isComment && currentPP.ComntUseSequence && currentPP.UseSeqnc) ||
				(!isComment && currentPP.UseSeqnc))
				line = GenerateSequenceNumber() + line;
			sw.WriteLine(line + currentPP.BlockEndChar);
		}

		private string AppendLineEnd(string line)
		{
			return line;
		}

		#region Output File stuff
		/// <summary>
		/// Only AllSheets mode changes the name. Without auto-increment, the sheet number is
		/// appended to the base name, so C:\out\job.nc for sheet 2 becomes C:\out\job2.nc. With
		/// auto-increment, the name comes from NextFilename offset by sheetNumber *
		/// IncFileIncrementBy and keeps the original extension. The prompt, the export and the
		/// commit all call this for the same sheets; Math.Max keeps the recorded offset stable
		/// across those calls.
		/// </summary>
		private string GetSheetOutputFilename(string fileName, ExportModeEnum exportMode, int sheetNumber)
		{
			string outDir = Path.GetDirectoryName(fileName);
			if (outDir[outDir.Length - 1] != '\\')
				outDir += '\\';

			string outFileName = fileName;
			if (exportMode == ExportModeEnum.AllSheets)
			{
				if (haveUsedAutoInc)
				{
					autoIncFileIncrementBy = Math.Max(
						sheetNumber * currentPP.IncFileIncrementBy,
						autoIncFileIncrementBy);

					return currentPP.NextFilename(
						sheetNumber * currentPP.IncFileIncrementBy) +
						Path.GetExtension(fileName);
				}
				else
					outFileName = outDir
						+ Path.GetFileNameWithoutExtension(fileName)
						+ sheetNumber.ToString() + Path.GetExtension(fileName);
			}
			return outFileName;
		}
		#endregion

		#endregion

		#region Toolpath Machine-Code Generation functions

		/// <summary>
		/// For each toolpath that qualifies, a pre-piercing datum is yielded just before the main
		/// datum: it must be linear, not a cleanup pass, and have a strategy with HasPrePiercing.
		/// The sequence is lazy, so nothing is built until it is enumerated.
		/// </summary>
		public static IEnumerable<AnnotatedGeometricData> GenerateGeometricData(IEnumerable<AnnotatedToolpath> data, double materialThickness)
		{
			foreach (AnnotatedToolpath annotatedToolpath in data)
			{
				LinearToolPath linearToolpath = annotatedToolpath.ToolPath as LinearToolPath;

				if (linearToolpath != null && !linearToolpath.IsCleanupPass && linearToolpath.Strategy.HasPrePiercing)
				{
					yield return GeneratePrePiercingData(annotatedToolpath, linearToolpath);
				}

				yield return GenerateToolpathData(annotatedToolpath, materialThickness);
			}
		}

		/// <summary>
		/// Builds a single-subpath datum from the pre-piercing geometry, marked
		/// IsPrepiercingToolpath so Tool and ToolNumber select the pre-piercing tool. ToolpathIndex
		/// is not set here, and the layer name is copied into a new string.
		/// </summary>
		private static AnnotatedGeometricData GeneratePrePiercingData(AnnotatedToolpath annotatedToolpath, LinearToolPath linearToolpath)
		{
			AnnotatedGeometricData data = new AnnotatedGeometricData()
			{
				ExternalShapeID = annotatedToolpath.ExternalShapeID,
				IsExternal = annotatedToolpath.IsExternal,
				IsPrepiercingToolpath = true,
				Path = new IList<DSegment2D>[] { DataTools.Methods.GetPrePiercingData(linearToolpath) }
			};
			ChangePointsToLineSegments(data.Path[0]);
			data.ShapeID = annotatedToolpath.ShapeID;
			data.ToolpathingStrategy = linearToolpath.Strategy;
			data.LayerName = new string(annotatedToolpath.LayerName.ToCharArray());
			return data;
		}

		/// <summary>
		/// Converts a toolpath into output subpaths for the given material thickness and cleans
		/// each one. Exactly one strategy is set: ToolpathingStrategy for linear toolpaths,
		/// EngravingStrategy for engravings. Tool and ToolNumber depend on which one is set. Any
		/// other toolpath type throws InvalidOperationException.
		/// </summary>
		private static AnnotatedGeometricData GenerateToolpathData(AnnotatedToolpath annotatedToolpath, double materialThickness)
		{
			AnnotatedGeometricData data;

			data = new AnnotatedGeometricData()
			{
				ExternalShapeID = annotatedToolpath.ExternalShapeID,
				IsExternal = annotatedToolpath.IsExternal,
				IsPrepiercingToolpath = false,
				Path = DataTools.Methods.GetToolpathOutputData(annotatedToolpath.ToolPath, materialThickness),
				ShapeID = annotatedToolpath.ShapeID,
				ToolpathIndex = annotatedToolpath.ToolpathIndex,
				LayerName = new string( annotatedToolpath.LayerName.ToCharArray() )
			};
			foreach (IList<DSegment2D> linearPath in data.Path)
			{
				ChangePointsToLineSegments(linearPath);
			}
			LinearToolPath linearToolpath = annotatedToolpath.ToolPath as LinearToolPath;
			ArtDataSet.Engraving engravingPath;
			if (linearToolpath == null)
			{
				engravingPath = annotatedToolpath.ToolPath as ArtDataSet.Engraving;
				if (engravingPath == null)
				{
					throw new InvalidOperationException("Unsupported toolpath type encountered while compiling output.");
				}
				data.EngravingStrategy = engravingPath.Strategy;
			}
			else
			{
				data.ToolpathingStrategy = linearToolpath.Strategy;
			}

			return data;
		}

		/// <summary>
		/// Two passes edit the list in place. The first replaces near-flat arcs with lines. The
		/// second finds runs of consecutive segments shorter than MinimumSegmentLength whose ends
		/// join within ToolpathingTolerance, and merges them into neighbouring segments or into
		/// fewer longer ones. Example: long line A, a tiny segment b and long line C all joined
		/// give the run (1, 1); when A ends where b starts, A's end moves to b's end and b is
		/// removed.
		/// </summary>
		private static void ChangePointsToLineSegments(IList<DSegment2D> linearPath)
		{
			//Convert Very Small Arcs to lines
			for (int index = linearPath.Count - 1; index >= 0; index--)
			{
				DArc2D arc = linearPath[index] as DArc2D;
				// An arc's sagitta-like measure, |bulge| times its chord, decides flatness.
				// Example: bulge 0.001 over a chord of 2 gives 0.002, which becomes a line if that
				// is below the tolerance. A 3D arc becomes a 3D line so its Z values are kept.
				if (arc != null && Math.Abs(arc.Bulge) * DPoint2D.Distance(arc.P1, arc.P2) < Globals.ToolpathingTolerance)
				{
					DSegment2D line;
					if (arc is DArc3D)
						line = new DLine3D(arc);
					else
						line = new DLine2D(arc);
					linearPath.RemoveAt(index);
					linearPath.Insert(index, line);//Or could be a 3D line
				}
			}

			//Convert Very small Lines to Points
			List<KeyValuePair<int, int>> asCloseAsTol = new List<KeyValuePair<int, int>>();
			// Scans backwards. On finding a short segment, it extends the run towards lower
			// indices while the earlier segment is also short and touches it. It then jumps the
			// index to the run's start, so each run is recorded once as (start index, count).
			for (int index = linearPath.Count -1; index >= 0; index--)
			{
				if (CydeDor.Methods.Length3D(linearPath[index]) < Globals.MinimumSegmentLength)
				{
					int count = 1;
					int oldIndex = index;
					// look back to see if we need more points
					while (oldIndex > 0
						&& CydeDor.Methods.Length3D(linearPath[oldIndex - 1]) < Globals.MinimumSegmentLength
						&& DPoint3D.Distance(linearPath[oldIndex - 1].P23D, linearPath[oldIndex].P13D) < Globals.ToolpathingTolerance)
					{
						oldIndex--;
						count++;
					}
					index = oldIndex;
					asCloseAsTol.Add(new KeyValuePair<int, int>(oldIndex, count));
				}
			}
			// The runs were recorded from the end of the path towards the start, so they are
			// handled in descending index order. Edits to one run therefore never shift the
			// indices of runs still waiting. In this order "next" is the run at lower indices and
			// "previous" the one at higher indices, which is why the neighbour checks compare
			// against them.
			if (asCloseAsTol.Count != 0)
			{
				KeyValuePair<int, int>? previous = null;
				KeyValuePair<int, int>? current = null;
				KeyValuePair<int, int>? next = asCloseAsTol[0];
				for (int asCount = 0; asCount < asCloseAsTol.Count; asCount++)
				{
					previous = current;
					current = next;
					next = ((asCount >= asCloseAsTol.Count - 1) ? null : new KeyValuePair<int, int>?(asCloseAsTol[asCount + 1]));

					int count = current.Value.Value;
					int oldIndex = current.Value.Key;
					int lastIndex = oldIndex + count - 1;
					// A run may be absorbed into the segment before it only if that segment
					// touches it and does not belong to the neighbouring run. The same rule
					// applies to the segment after it.
					bool startingSegOk = (oldIndex > 0 && DPoint3D.Distance(linearPath[oldIndex - 1].P23D, linearPath[oldIndex].P13D) < Globals.ToolpathingTolerance)
						&& (!next.HasValue || (next.Value.Key + next.Value.Value < oldIndex));
					bool endongSegOk = lastIndex < linearPath.Count - 1 && DPoint3D.Distance(linearPath[lastIndex].P23D, linearPath[lastIndex + 1].P13D) < Globals.ToolpathingTolerance
						&& (!previous.HasValue || (oldIndex + count < previous.Value.Key));

					//find a new line
					if (count > 1)
					{
						// Get New Pts
						List<DSegment2D> newPts = new List<DSegment2D>();
						for (int index = oldIndex; index <= lastIndex; index++)
							newPts.Add(linearPath[index]);
						for (int index = newPts.Count - 1; index > 0; index--)
						{
							if (CydeDor.Methods.Length3D(newPts[index]) < Globals.MinimumSegmentLength)
							{
								DSegment2D line = new DLine3D(newPts[index - 1].P13D, newPts[index].P23D);
								newPts.RemoveAt(index);
								newPts.RemoveAt(index - 1);
								newPts.Insert(index - 1, line);//Or could be a 3D line
							}
						}
						if (newPts.Count > 1 && CydeDor.Methods.Length3D(newPts[0]) < Globals.MinimumSegmentLength)
						{
							DSegment2D line = new DLine3D(newPts[0].P13D, newPts[1].P23D);//Or could be a 3D line
							newPts.RemoveAt(0);
							newPts.RemoveAt(0);
							newPts.Insert(0, line);
						}

						// remove points
						if (newPts.Count == 1)
						{
							if (CydeDor.Methods.Length3D(newPts[0]) < Globals.MinimumSegmentLength)
							{
								if (startingSegOk)
								{
									if (linearPath[oldIndex - 1] is DLine2D)
									{
										linearPath[oldIndex - 1].P23D = newPts[0].P23D;
										for (int spanZero = 0; spanZero < count; spanZero++)
											linearPath.RemoveAt(oldIndex);
									}
									else
									{
										DArc2D arc = (DArc2D)linearPath[oldIndex - 1];
										DArc2D newSeg = new DArc3D(arc.P1, newPts[0].P2, arc.Bulge, arc.Z1);
										for (int spanZero = 0; spanZero < count; spanZero++)
											linearPath.RemoveAt(oldIndex);
										linearPath.RemoveAt(oldIndex - 1);
										linearPath.Insert(oldIndex - 1, newSeg);
									}
								}
								else if (endongSegOk)
								{
									if (linearPath[lastIndex + 1] is DLine2D)
									{
										linearPath[lastIndex + 1].P13D = newPts[0].P13D;
										for (int spanZero = 0; spanZero < count; spanZero++)
											linearPath.RemoveAt(oldIndex);
									}
									else
									{
										DArc2D arc = (DArc2D)linearPath[lastIndex + 1];
										DArc2D newSeg = new DArc3D(newPts[0].P1, arc.P2, arc.Bulge, arc.Z1);
										for (int spanZero = 0; spanZero < count; spanZero++)
											linearPath.RemoveAt(oldIndex);
										linearPath.RemoveAt(oldIndex);
										linearPath.Insert(oldIndex, newSeg);
									}
								}
								else
								{
									for (int spanZero = 0; spanZero < count; spanZero++)
										linearPath.RemoveAt(oldIndex);
									linearPath.Insert(oldIndex, newPts[0]);
								}
							}
							else
							{
								for (int spanZero = 0; spanZero < count; spanZero++)
									linearPath.RemoveAt(oldIndex);
								linearPath.Insert(oldIndex, newPts[0]);
							}
						}
						else
						{
							// Instert new points
							for (int spanZero = 0; spanZero < count; spanZero++)
								linearPath.RemoveAt(oldIndex);
							for (int index = newPts.Count - 1; index >= 0; index--)
								linearPath.Insert(oldIndex, newPts[index]);
						}
					}
					else
					{
						if (startingSegOk)
						{
							if (linearPath[oldIndex - 1] is DLine2D)
							{
								linearPath[oldIndex - 1].P23D = linearPath[oldIndex].P23D;
								linearPath.RemoveAt(oldIndex);
							}
							else
							{
								DArc2D arc = (DArc2D)linearPath[oldIndex - 1];
								DArc2D newSeg = new DArc3D(arc.P1, linearPath[oldIndex].P2, arc.Bulge, arc.Z1);
								linearPath.RemoveAt(oldIndex);
								linearPath.RemoveAt(oldIndex - 1);
								linearPath.Insert(oldIndex - 1, newSeg);
							}
						}
						else if (endongSegOk)
						{
							if (linearPath[lastIndex + 1] is DLine2D)
							{
								linearPath[lastIndex + 1].P13D = linearPath[lastIndex].P13D;
								linearPath.RemoveAt(lastIndex);
							}
							else
							{
								DArc2D arc = (DArc2D)linearPath[lastIndex + 1];
								DArc2D newSeg = new DArc3D(linearPath[lastIndex].P1, arc.P2, arc.Bulge, arc.Z1);
								linearPath.RemoveAt(lastIndex);
								linearPath.RemoveAt(lastIndex);
								linearPath.Insert(lastIndex, newSeg);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts with all data in one group. Each ordering criterion, in sequence, splits every
		/// current group into subgroups, so later criteria only reorder within the groups made by
		/// earlier ones, and the first NoOrdering stops the process. The built-in default array
		/// starts with NoOrdering, so without OverrideCutOrder the input order is returned
		/// unchanged. Groups are processed from the end so InsertRange does not move groups that
		/// are still waiting.
		/// </summary>
		public static IEnumerable<AnnotatedGeometricData> SortData(IEnumerable<AnnotatedGeometricData> data)
		{
			List<List<AnnotatedGeometricData>> ordering = new List<List<AnnotatedGeometricData>>();
			ordering.Add(new List<AnnotatedGeometricData>(data));

			SettingsData.OutputOrderingEnum[] outputOrdering = null;

			if (SettingsData.Ordering.OverrideCutOrder)
				outputOrdering = SettingsData.Ordering.OuputOrderingPreferences;
			else
				outputOrdering = new SettingsData.OutputOrderingEnum[]{
					SettingsData.OutputOrderingEnum.NoOrdering,
					SettingsData.OutputOrderingEnum.ToolOrdering,
					SettingsData.OutputOrderingEnum.ShapeOrdering,
					SettingsData.OutputOrderingEnum.LayerNameOrdering
				};

			for (int orderingIndex = 0; orderingIndex < outputOrdering.Length; orderingIndex++)
			{
				if (outputOrdering[orderingIndex] == SettingsData.OutputOrderingEnum.NoOrdering)
					break;

				switch (outputOrdering[orderingIndex])
				{
					case SettingsData.OutputOrderingEnum.ToolOrdering:
						{
							for (int i = ordering.Count - 1; i >= 0; i--)
							{
								List<AnnotatedGeometricData> subElement = ordering[i];
								ordering.RemoveAt(i);
								ordering.InsertRange(i, PartitionUsingToolOrder(subElement));
							}
							break;
						}
					case SettingsData.OutputOrderingEnum.ShapeOrdering:
						{
							for (int i = ordering.Count - 1; i >= 0; i--)
							{
								List<AnnotatedGeometricData> subElement = ordering[i];
								ordering.RemoveAt(i);
								ordering.InsertRange(i, PartitionUsingShapeOrder(subElement));
							}
							break;
						}
					case SettingsData.OutputOrderingEnum.LayerNameOrdering:
						{
							for (int i = ordering.Count - 1; i >= 0; i--)
							{
								List<AnnotatedGeometricData> subElement = ordering[i];
								ordering.RemoveAt(i);
								ordering.InsertRange(i, PartitionUsingLayerOrder(subElement));
							}
							break;
						}
				}
			}

			List<AnnotatedGeometricData> orderedList = new List<AnnotatedGeometricData>();
			foreach (List<AnnotatedGeometricData> list in ordering)
				orderedList.AddRange(list);

			return orderedList;
		}
		/// <summary>
		/// Groups data by ShapeID. The groups are ordered by where each shape ID last occurs in the
		/// input, because the duplicate pass removes earlier copies. Example: IDs [5, 7, 5] reduce
		/// to [7, 5], so shape 7's group comes first.
		/// </summary>
		private static IEnumerable<List<AnnotatedGeometricData>> PartitionUsingShapeOrder(List<AnnotatedGeometricData> data)
		{
			// Put All shapes into different lists
			int currentShapeID = 0;
			List<int> shapeOrderReqd = new List<int>();
			foreach (AnnotatedGeometricData datum in data)
			{
				currentShapeID = datum.ShapeID;
				shapeOrderReqd.Add(currentShapeID);
			}

			// extract duplicates
			for(int indexLarger = shapeOrderReqd.Count - 1; indexLarger >= 0; indexLarger--)
				for(int indexSmaller = indexLarger-1; indexSmaller >= 0; indexSmaller--)
					if (shapeOrderReqd[indexLarger] == shapeOrderReqd[indexSmaller])
					{
						shapeOrderReqd.RemoveAt(indexSmaller);
						indexLarger--;
					}


			// Do Ordering
			Dictionary<int, List<AnnotatedGeometricData>> shapeOrders = new Dictionary<int, List<AnnotatedGeometricData>>();
			foreach (AnnotatedGeometricData datum in data)
			{
				if (!shapeOrders.ContainsKey(datum.ShapeID))
					shapeOrders.Add(datum.ShapeID, new List<AnnotatedGeometricData>());
				shapeOrders[datum.ShapeID].Add(datum);
			}

			List<List<AnnotatedGeometricData>> sortedList = new List<List<AnnotatedGeometricData>>();
			foreach (int shapeNo in shapeOrderReqd)
			{
				if (shapeOrders.ContainsKey(shapeNo))
				{
					sortedList.Add(shapeOrders[shapeNo]);
					shapeOrders.Remove(shapeNo);
				}
			}
			// If any are left, not part of the user defined shapeorder setting. 
			// So add them on the end for safety
			if (shapeOrders.Count != 0)
				sortedList.AddRange(shapeOrders.Values);

			// Ensure all Pre-pironting is done seperately
			RefineLayerAndShapeOrdering(sortedList);

			return sortedList;
		}

		/// <summary>
		/// Groups by exact layer name, then takes groups in the order of Ordering.LayerOrdering,
		/// matching names without regard to case. Layers not in that list are appended afterwards
		/// in the order the dictionary enumerates them.
		/// </summary>
		private static IEnumerable<List<AnnotatedGeometricData>> PartitionUsingLayerOrder(List<AnnotatedGeometricData> data)
		{
			// Put All shapes into different lists
			string currentLayerName = null;
			Dictionary<string, List<AnnotatedGeometricData>> layerOrders = new Dictionary<string, List<AnnotatedGeometricData>>();
			foreach (AnnotatedGeometricData datum in data)
			{
				currentLayerName = datum.LayerName;

				if (!layerOrders.ContainsKey(currentLayerName))
					layerOrders.Add(currentLayerName, new List<AnnotatedGeometricData>());
				layerOrders[currentLayerName].Add(datum);
			}

			List<List<AnnotatedGeometricData>> sortedList = new List<List<AnnotatedGeometricData>>();
			foreach (string layer in Ordering.LayerOrdering)
			{
				string matchLayer = null;
				foreach (KeyValuePair<string, List<AnnotatedGeometricData>> storedLayer in layerOrders)
				{
					if (storedLayer.Key.ToUpper() == layer.ToUpper())
					{
						matchLayer = storedLayer.Key;
						break;
					}
				}
				if (matchLayer != null)
				{
					sortedList.Add(layerOrders[matchLayer]);
					layerOrders.Remove(matchLayer);
				}
			}
			// If any are left, not part of the user defined LayerNameorder setting. 
			// So add them on the end for safety
			if (layerOrders.Count != 0)
				sortedList.AddRange(layerOrders.Values);

			// Ensure all Pre-pironting is done seperately
			RefineLayerAndShapeOrdering(sortedList);

			return sortedList;
		}

		/// <summary>
		/// Groups by ToolNumber and orders the groups by Ordering.ToolNumberOrdering; tool numbers
		/// not listed are appended afterwards in dictionary enumeration order.
		/// </summary>
		private static List<List<AnnotatedGeometricData>> PartitionUsingToolOrder(List<AnnotatedGeometricData> data)
		{
			int currentToolNo = 0;
			Dictionary<int, List<AnnotatedGeometricData>> toolOrders = new Dictionary<int, List<AnnotatedGeometricData>>();
			foreach (AnnotatedGeometricData datum in data)
			{
				currentToolNo = datum.ToolNumber;

				if (!toolOrders.ContainsKey(currentToolNo))
					toolOrders.Add(currentToolNo, new List<AnnotatedGeometricData>());
				toolOrders[currentToolNo].Add(datum);
			}

			// Do ordering

			List<List<AnnotatedGeometricData>> sortedList = new List<List<AnnotatedGeometricData>>();
			foreach (int toolNo in Ordering.ToolNumberOrdering)
			{
				if (toolOrders.ContainsKey(toolNo))
				{
					sortedList.Add(toolOrders[toolNo]);
					toolOrders.Remove(toolNo);
				}
			}
			// If any are left, not part of the user defined tool order setting. 
			// So add them on the end for safety
			if (toolOrders.Count != 0)
				sortedList.AddRange(toolOrders.Values);

			// Ensure all Pre-pironting is done seperately
			RefineLayerAndShapeOrdering(sortedList);

			return sortedList;

		}

		/// <summary>
		/// Repositions each pre-piercing datum against the datum with the same ShapeID and
		/// ToolpathIndex. If that datum comes later in the same group or in a later group, nothing
		/// moves. If it comes earlier in the same group, the pre-piercing datum is moved to just
		/// before it. If it is in an earlier group, the pre-piercing datum is moved into a new
		/// one-item group placed just before that group.
		/// </summary>
		private static void RefineLayerAndShapeOrdering(List<List<AnnotatedGeometricData>> sortedList)
		{
			for (int index = sortedList.Count - 1; index >= 0; index--)
			{
				for (int subListInd = sortedList[index].Count - 1; subListInd >= 0; subListInd--)
				{
					if (!sortedList[index][subListInd].IsPrepiercingToolpath)
						continue;

					AnnotatedGeometricData current = sortedList[index][subListInd];
					bool handled = false;

					//Is Any Data after it with same ID AND the same Toolpath
					for (int subSubListIndex = subListInd + 1; !handled && subSubListIndex < sortedList[index].Count; subSubListIndex++)
						if (sortedList[index][subSubListIndex].ShapeID == current.ShapeID &&
							sortedList[index][subSubListIndex].ToolpathIndex == current.ToolpathIndex)
							handled = true;
					if (handled)
						continue;

					//Any Anywhere else (front or back already handleled) after it with same ID AND the same Toolpath
					for (int tempIndex = index + 1; !handled && tempIndex < sortedList.Count; tempIndex++)
					{
						for (int subListIndex = 0; !handled && subListIndex < sortedList[tempIndex].Count; subListIndex++)
							if (sortedList[tempIndex][subListIndex].ShapeID == current.ShapeID &&
								sortedList[tempIndex][subListIndex].ToolpathIndex == current.ToolpathIndex)
								handled = true;
					}
					if (handled)
						continue;

					//Is There any data in the overall list before it with the same ID AND the same Toolpath
					for (int subSubListIndex = subListInd - 1; subSubListIndex >= 0; subSubListIndex--)
						if (sortedList[index][subSubListIndex].ShapeID == current.ShapeID &&
							sortedList[index][subSubListIndex].ToolpathIndex == current.ToolpathIndex)
						{
							sortedList[index].RemoveAt(subListInd);
							sortedList[index].Insert(subSubListIndex, current);
							// After the remove and insert, the slot at subListInd holds the
							// element that used to be one before it; incrementing here cancels the
							// loop's decrement so that element is still examined.
							subListInd++;
							handled = true;
							break;
						}
					if (handled)
						continue;

					// Else Move it in sorted List to where it needs to be
					for (int tempIndex = index - 1; !handled && tempIndex >= 0; tempIndex--)
					{
						for (int subListIndex = 0; subListIndex < sortedList[tempIndex].Count; subListIndex++)
							if (sortedList[tempIndex][subListIndex].ShapeID == current.ShapeID &&
								sortedList[tempIndex][subListIndex].ToolpathIndex == current.ToolpathIndex)
							{
								sortedList[index].RemoveAt(subListInd);
								sortedList.Insert(tempIndex, new List<AnnotatedGeometricData>());
								sortedList[tempIndex].Add(current);
								// The new group was inserted before this index, so the index is moved
								// up to keep the outer loop on the original group.
								index++;
								handled = true;
								break;
							}
					}
				}
			}
		}

		/// <summary>
		/// Puts the post-processor into linear mode and targets only Z at zStart, with the Z feed
		/// applied when one is given. The caller then expands a SubsequentCutMoveLine block to emit
		/// the move.
		/// </summary>
		private void SetCutStartState(double zStart, double? feedrateZ)
		{
			currentPP.SetGCode(currentPP.GCLinear);
			if (feedrateZ.HasValue)
			{
				currentPP.SetFeedrateZ(feedrateZ.Value);
				currentPP.SetPrevXYZ();
				currentPP.SetNextXYZ(null, null, zStart);
			}
			else
			{
				currentPP.SetPrevXYZ();
				currentPP.SetNextXYZ(null, null, zStart);
			}
		}

		private bool IsCutState(string str)
		{
			if (str == currentPP.GCLinear || str == currentPP.GCArcCW || str == currentPP.GCArcCCW)
				return true;
			return false;
		}

		/// <summary>
		/// Lazy sequence of retract lines. Unless exactStart is set, it first feeds up in linear
		/// mode to max(zEnd, zSafe). It then emits the AfterLastCutMove block and any extra lines,
		/// and finishes with a rapid to travelZ, or to the retract height when travelZ is null.
		/// Example: zEnd 0, zSafe 5 and no travelZ gives a feed to Z5 and then a rapid to Z5. The
		/// setters run only as the caller enumerates, so each block sees the state set just before
		/// it.
		/// </summary>
		private IEnumerable<string> Retract(double? travelZ, double? feedrateZ, double? rapidFeedrateZ, IEnumerable<string> extraLines, double zEnd, double zSafe, bool exactStart)
		{
			currentPP.SetGCode(currentPP.GCLinear);
			double retractZ = Math.Max(zEnd, zSafe);
			if (!exactStart)
			{
				if (feedrateZ.HasValue)
				{
					currentPP.SetFeedrateZ(feedrateZ.Value);
					currentPP.SetPrevXYZ();
					currentPP.SetNextXYZ(null, null, retractZ);
					foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentCutMoveLine))
						yield return pp_line;
				}
				else
				{
					currentPP.SetPrevXYZ();
					currentPP.SetNextXYZ(null, null, retractZ);
					foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentCutMoveLine))
						yield return pp_line;
				}
			}
			foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.AfterLastCutMove))
				yield return pp_line;
			if (extraLines != null)
			{
				foreach (string pp_line in extraLines)
					yield return pp_line;
			}
			currentPP.SetGCode(currentPP.GCRapid);
			if (rapidFeedrateZ.HasValue)
				currentPP.SetFeedrateZ(rapidFeedrateZ.Value);
			currentPP.SetPrevXYZ();
			currentPP.SetNextXYZ(null, null, travelZ.HasValue ? travelZ.Value : retractZ);
			foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentRapid))
				yield return pp_line;
		}

		private IEnumerable<string> SplitLines(string text)
		{
			string[] strSplit = { "{br}", "\n", "\r\n" };
			string[] lines = text.Split(strSplit, StringSplitOptions.RemoveEmptyEntries);
			foreach (string line in lines)
				yield return line;
		}

		/// <summary>
		/// Lazy sequence of approach lines, all in rapid mode. It optionally rises to hoverZ, then
		/// moves in XY to the start point, then moves Z to max(zStart, zSafe). Example: hoverZ 20,
		/// start (10, 5), zStart 0 and zSafe 3 give Z20, then X10 Y5, then Z3. Every block is
		/// expanded as SubsequentRapid, and _ToolpathMachineCode promotes the first one after a
		/// mode change to FirstRapid.
		/// </summary>
		private IEnumerable<string> Plunge(DPoint2D start, double? feedrateZE, double? feedrateXY, double? hoverZ, double zSafe, double zStart, bool exactStart)
		{
			currentPP.SetGCode(currentPP.GCRapid);
			if (hoverZ.HasValue){
				if (feedrateZE.HasValue){
					currentPP.SetFeedrateZ(feedrateZE.Value);
					currentPP.SetPrevXYZ();
					currentPP.SetNextXYZ(null, null, hoverZ.Value);
					foreach(string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentRapid))
						yield return pp_line;
				}else{
					currentPP.SetPrevXYZ();
					currentPP.SetNextXYZ(null, null, hoverZ.Value);
					foreach(string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentRapid))
						yield return pp_line;
				}
			}
			if (feedrateXY.HasValue){
				currentPP.SetFeedrateXY(feedrateXY.Value);
				currentPP.SetPrevXYZ();
				currentPP.SetNextXYZ(start.X, start.Y, null);
				foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentRapid))
					yield return pp_line;
			}else{
				currentPP.SetPrevXYZ();
				currentPP.SetNextXYZ(start.X, start.Y, null);
				foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentRapid))
					yield return pp_line;
			}
			if (exactStart) {
				double plungeZ = Math.Max(zStart, zSafe);
				if (feedrateZE.HasValue)
				{
					currentPP.SetFeedrateZ(feedrateZE.Value);
					currentPP.SetPrevXYZ();
					currentPP.SetNextXYZ(null, null, plungeZ);
					foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentRapid))
						yield return pp_line;
				}
				else
				{
					currentPP.SetPrevXYZ();
					currentPP.SetNextXYZ(null, null, plungeZ);
					foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentRapid))
						yield return pp_line;
				}
			}
			else {
				double plungeZ = Math.Max(zStart, zSafe);
				if (feedrateZE.HasValue)
				{
					currentPP.SetFeedrateZ(feedrateZE.Value);
					currentPP.SetPrevXYZ();
					currentPP.SetNextXYZ(null, null, plungeZ);
					foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentRapid))
						yield return pp_line;
				}
				else
				{
					currentPP.SetPrevXYZ();
					currentPP.SetNextXYZ(null, null, plungeZ);
					foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentRapid))
						yield return pp_line;
				}
			}
		}

		/// <summary>
		/// Emits one segment. When a Z feed is known, the segment's slope angle atan(|dZ| /
		/// length2D) picks the feed: angles up to maxXYAngle use the XY feed and steeper ones the Z
		/// feed. Example: dZ 1 over a length of 10 gives about 0.0997 and uses the XY feed. A
		/// purely vertical move divides by zero, giving an infinite ratio or NaN, and both take the
		/// Z feed.
		/// </summary>
		private IEnumerable<string> CutSegment(DSegment2D segment, double? feedrateZ, double? feedrateXY)
		{
			double maxXYAngle = 0.7871434926494426;
			if (!feedrateZ.HasValue)
			{
				if (feedrateXY.HasValue)
					currentPP.SetFeedrateXY(feedrateXY.Value);
			}
			else
			{
				double angle = Math.Atan(Math.Abs(segment.Z2 - segment.Z1) / CydeDor.Methods.Length2D(segment));
				if (angle <= maxXYAngle)
				{
					if (feedrateXY.HasValue)
						currentPP.SetFeedrateXY(feedrateXY.Value);
				}
				else
				{
					currentPP.SetFeedrateZ(feedrateZ.Value);
				}
			}

			// Lines, and arcs whose bulge is within PrecisionTolerance, are output as a single
			// linear move.
			if (segment is DLine2D || (segment is DArc2D && Math.Abs(((DArc2D)segment).Bulge) < DataTools.Methods.PrecisionTolerance))
			{
				DPoint3D startPt = segment.P13D;
				DPoint3D endPt = segment.P23D;
				currentPP.SetGCode(currentPP.GCLinear);
				currentPP.SetPrevXYZ(startPt.X, startPt.Y, startPt.Z);
				currentPP.SetNextXYZ(endPt.X, endPt.Y, endPt.Z);
				foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentCutMoveLine))
					yield return pp_line;
			}
			else if (segment is DArc2D && !currentPP.ArcDoesOutput)
			{
				DArc2D arc = (DArc2D)segment;
				IList<DLine3D> lines = CydeDor.Methods.ToLines3D(arc, 0.01, 0.04);
				foreach (DLine3D line in lines)
				{
					DPoint3D startPt = line.P13D;
					DPoint3D endPt = line.P23D;
					currentPP.SetGCode(currentPP.GCLinear);
					currentPP.SetPrevXYZ(startPt.X, startPt.Y, startPt.Z);
					currentPP.SetNextXYZ(endPt.X, endPt.Y, endPt.Z);
					foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentCutMoveLine))
						yield return pp_line;
				}
			}
			else if (segment is DArc2D)
			{
				DArc2D arc = (DArc2D)segment;
				List<DArc2D> arcs = new List<DArc2D>();
				// An arc is split only when angle limiting is on, ArcMaxAngle is non-zero and the
				// arc exceeds it. Example: 200 degrees with a 90-degree limit gives ceil(200/90) =
				// 3 pieces of about 66.7 degrees. The loop builds the first two pieces, and the
				// last runs from the end of the second to the arc's own end angle, so rounding
				// does not move the final point.
				if (!currentPP.ArcLimitAngle || Math.Abs(arc.IncludedAngleInDegrees) <= currentPP.ArcMaxAngle || currentPP.ArcMaxAngle == 0f)
				{
					arcs.Add(arc);
				}
				else
				{
					double maxAngle = currentPP.ArcMaxAngle * Math.PI / 180d;
					int pieces = (int)Math.Ceiling(Math.Abs(arc.IncludedAngleInRadians) / maxAngle);
					double step = arc.IncludedAngleInRadians / pieces;
					bool counterClockwise = arc.IncludedAngleInDegrees > 0d;
					double startAngle = 0d;
					double endAngle = 0d;
					for (int piece = 0; piece < pieces - 1; piece++)
					{
						startAngle = arc.StartAngleInRadians + step * piece;
						endAngle = startAngle + step;
						arcs.Add(new DArc2D(arc.Centre, arc.Radius, startAngle, endAngle, counterClockwise));
					}
					arcs.Add(new DArc2D(arc.Centre, arc.Radius, endAngle, arc.EndAngleInRadians, counterClockwise));
				}

				foreach (DArc2D arcPiece in arcs)
				{
					DPoint3D startPt = arcPiece.P13D;
					DPoint3D endPt = arcPiece.P23D;
					DPoint3D centre = new DPoint3D(arcPiece.Centre);
					double radius = arcPiece.Radius;
					// Unsigned mode makes the radius negative for included angles under 180
					// degrees, which includes all clockwise arcs. Signed mode uses the sign of the
					// included angle. Example: 270 degrees unsigned gives +r, and -90 degrees
					// gives -r in both modes.
					if (!currentPP.ArcSignedRad)
					{
						if (arcPiece.IncludedAngleInDegrees < 180d)
							radius = -arcPiece.Radius;
					}
					else
					{
						radius = arcPiece.Radius * Math.Sign(arcPiece.IncludedAngleInDegrees);
					}
					currentPP.SetPrevXYZ(startPt.X, startPt.Y, startPt.Z);
					currentPP.SetNextXYZ(endPt.X, endPt.Y, endPt.Z);
					currentPP.SetNextIJKRB(centre.X, centre.Y, centre.Z, radius, arcPiece.Bulge);
					// Ends closer than 0.001 are output as a linear move, and so are included
					// angles within plus or minus 0.01 degrees; otherwise the sign of the angle
					// selects counter-clockwise or clockwise.
					if (arcPiece.P13D.IsWithinDistance(arcPiece.P23D, 0.001))
						currentPP.SetGCode(currentPP.GCLinear);
					else if (arcPiece.IncludedAngleInDegrees > 0.01)
						currentPP.SetGCode(currentPP.GCArcCCW);
					else if (arcPiece.IncludedAngleInDegrees < -0.01)
						currentPP.SetGCode(currentPP.GCArcCW);
					else
						currentPP.SetGCode(currentPP.GCLinear);
					foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentCutMoveArc))
						yield return pp_line;
				}
			}
			else
			{
				// Reached for segment types that are neither lines nor arcs. Thrown during
				// enumeration, it is caught by the per-sheet export, which shows it and returns
				// false.
				throw new InvalidCastException(StringDecryptor.ResolveString(-417045919));
			}
		}

		/// <summary>
		/// With clearExisting set, every replacement key that starts with the property prefix is
		/// removed first, so properties from the previous shape do not remain. Each property is
		/// then added as prefix + name + suffix, with a null value stored as an empty string. Add
		/// throws if that key is already present.
		/// </summary>
		private static void SetShapePropertyVariables(PostProcessorSettings postProcessor, bool clearExisting, Dictionary<string, CProp> properties)
		{
			if (clearExisting)
			{
				List<string> propertyKeys = postProcessor.ReplacementList.Keys
					.Where(key => key.StartsWith(StringDecryptor.ResolveString(-417038711))).ToList();
				foreach (string key in propertyKeys)
					postProcessor.ReplacementList.Remove(key);
			}
			if (properties != null)
			{
				foreach (KeyValuePair<string, CProp> property in properties)
				{
					postProcessor.ReplacementList.Add(
						StringDecryptor.ResolveString(-417038711) + property.Value.Name + StringDecryptor.ResolveString(-417046099),
						(property.Value.Value ?? (object)string.Empty).ToString());
				}
			}
		}

		/// <summary>
		/// Emits all lines for one datum. Empty subpaths are removed from data.Path first, and
		/// nothing is yielded if none remain. Before any motion it sets the toolpath-type,
		/// shape-property, layer, bounds and outside-shape replacement variables, using zero values
		/// when the shape is not in the dataset, so the event blocks expanded for this shape can
		/// use them.
		/// </summary>
		private IEnumerable<string> ShapeMachineCode(AnnotatedGeometricData data)
		{
			for (int pathIndex = data.Path.Count - 1; pathIndex >= 0; pathIndex--)
			{
				if (data.Path[pathIndex].Count == 0)
					data.Path.RemoveAt(pathIndex);
			}
			if (data.Path.Count == 0)
				yield break;

			string toolpathTypeKey = StringDecryptor.ResolveString(-417046016);
			if (data.EngravingStrategy != null)
			{
				if (data.EngravingStrategy.EngravingPattern == SettingsData.Engraving.EngravingPattern.Raster)
					currentPP.ReplacementList[toolpathTypeKey] = StringDecryptor.ResolveString(-417046000);
				else if (data.EngravingStrategy.EngravingPattern == SettingsData.Engraving.EngravingPattern.Offset)
					currentPP.ReplacementList[toolpathTypeKey] = StringDecryptor.ResolveString(-417045981);
				if (data.EngravingStrategy.EngravingType == SettingsData.Engraving.EngravingType.VCarve)
					currentPP.ReplacementList[toolpathTypeKey] = StringDecryptor.ResolveString(-417045966) + currentPP.ReplacementList[toolpathTypeKey];
			}
			else if (data.ToolpathingStrategy != null)
			{
				if (data.ToolpathingStrategy.DrillPointToolPathing)
					currentPP.ReplacementList[toolpathTypeKey] = StringDecryptor.ResolveString(-417045824);
				else if (data.ToolpathingStrategy.CentreLineEngraving)
					currentPP.ReplacementList[toolpathTypeKey] = StringDecryptor.ResolveString(-417045804);
				else if (data.ToolpathingStrategy.TextToolPathing)
					currentPP.ReplacementList[toolpathTypeKey] = StringDecryptor.ResolveString(-417045785);
				else if (data.ToolpathingStrategy.ThreadMilling)
					currentPP.ReplacementList[toolpathTypeKey] = StringDecryptor.ResolveString(-417045776);
				else
					currentPP.ReplacementList[toolpathTypeKey] = StringDecryptor.ResolveString(-417045876);
			}

			Entity shape = dataSet[data.ShapeID];
			if (shape != null)
			{
				SetShapePropertyVariables(currentPP, true, shape.Properties);
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417045869)] = shape.Layer ?? string.Empty;
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417045841)] = Units.GetString(shape.Bounds.XMin);
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417045832)] = Units.GetString(shape.Bounds.YMin);
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417039019)] = Units.GetString(shape.Bounds.XMax);
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417039002)] = Units.GetString(shape.Bounds.YMax);
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417038989)] = Units.GetString(shape.Bounds.Center.X);
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417039092)] = Units.GetString(shape.Bounds.Center.Y);
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417039079)] = Units.GetString(shape.Bounds.Width);
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417039051)] = Units.GetString(shape.Bounds.Height);
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417038912)] = shape.IsOutsideShape.ToString();
			}
			else
			{
				SetShapePropertyVariables(currentPP, true, null);
				string zeroValue = StringDecryptor.ResolveString(-417043035);
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417045869)] = string.Empty;
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417045841)] = zeroValue;
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417045832)] = zeroValue;
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417039019)] = zeroValue;
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417039002)] = zeroValue;
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417038989)] = zeroValue;
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417039092)] = zeroValue;
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417039079)] = zeroValue;
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417039051)] = zeroValue;
				currentPP.ReplacementList[StringDecryptor.ResolveString(-417038912)] = bool.FalseString;
			}

			bool exactStart = false;
			Type nullableDouble = typeof(double?);
			object tool = data.Tool;
			double? feedrateZ = (double?)SettingsData.Toolpathing.ToolParameter.GetPropertyValue(tool, SettingsData.Toolpathing.ToolParameter.ZFeedRate.Name, nullableDouble);
			double? maxFeedrateZ = (double?)SettingsData.Toolpathing.ToolParameter.GetPropertyValue(tool, SettingsData.Toolpathing.ToolParameter.MaxZFeedRate.Name, nullableDouble);
			// Comparisons with a null nullable are false, so a feed is capped only when both
			// values exist: the Z feed by the tool's maximum Z feed, and the XY feed by the
			// default travel speed.
			if (feedrateZ > maxFeedrateZ)
				feedrateZ = maxFeedrateZ;
			double? feedrateXY = (double?)SettingsData.Toolpathing.ToolParameter.GetPropertyValue(tool, SettingsData.Toolpathing.ToolParameter.XYFeedRate.Name, nullableDouble);
			double? travelSpeed = Globals.DefaultTravellingSpeed;
			if (feedrateXY > travelSpeed)
				feedrateXY = travelSpeed;
			double? travelHeight = Globals.DefaultTravellingHeight;
			double plungeStartHeight = Globals.DefaultPlungeStartHeight;
			double tolerance = Globals.ToolpathingTolerance;
			// A zero global tolerance falls back to half the tool's cut width. Example: a cut
			// width of 6 gives a gap tolerance of 3, or 0 when the tool has no cut width.
			if (tolerance == 0d)
			{
				double cutWidth = 0d;
				object cutWidthValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(tool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
				if (cutWidthValue != null)
					cutWidth = (double)cutWidthValue;
				tolerance = cutWidth / 2d;
			}
			// exactStart depends only on whether the tool's type has an ExactStart property, not
			// on that property's value.
			PropertyInfo exactStartProperty = tool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.ExactStart.Name);
			if (exactStartProperty != null)
				exactStart = true;

			string shapeCounterKey = StringDecryptor.ResolveString(-417038887);
			// The shape counter variable must already hold an integer, or int.Parse throws; it is
			// incremented once per shape that has geometry.
			currentPP.ReplacementList[shapeCounterKey] = (int.Parse(currentPP.ReplacementList[shapeCounterKey]) + 1).ToString();

			// The approach uses the maximum Z feed and the travel speed. The cut state then starts
			// at the first segment's Z with the possibly capped Z feed.
			foreach (string pp_line in Plunge(data.Path[0][0].P1, maxFeedrateZ, travelSpeed, travelHeight, plungeStartHeight, data.Path[0][0].Z1, exactStart))
				yield return pp_line;
			foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.BeforeFirstCutMove))
				yield return pp_line;
			SetCutStartState(data.Path[0][0].Z1, feedrateZ);
			foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentCutMoveLine))
				yield return pp_line;

			DSegment2D previousSegment = null;
			for (int pathIndex = 0; pathIndex < data.Path.Count; pathIndex++)
			{
				// Reconstructed toolpaths are cut segment by segment with no gap checks. Otherwise
				// a gap wider than tolerance between consecutive segments, even across subpaths,
				// triggers a retract to max(0, previous end Z) and a new plunge. Example:
				// tolerance 0.05 with the previous end at (10, 0) and the next start at (10.2, 0)
				// gives a retract and re-plunge.
				if (data.ToolpathingStrategy != null && data.ToolpathingStrategy.IsReconstructed)
				{
					previousSegment = null;
					foreach (DSegment2D segment in data.Path[pathIndex])
					{
						foreach (string pp_line in CutSegment(segment, feedrateZ, feedrateXY))
							yield return pp_line;
						previousSegment = segment;
					}
				}
				else
				{
					foreach (DSegment2D segment in data.Path[pathIndex])
					{
						if (previousSegment != null && !previousSegment.P2.IsWithinDistance(segment.P1, tolerance))
						{
							double retractZ = Math.Max(0d, previousSegment.Z2);
							foreach (string pp_line in Retract(travelHeight, feedrateZ, maxFeedrateZ, null, retractZ, plungeStartHeight, exactStart))
								yield return pp_line;
							foreach (string pp_line in Plunge(segment.P1, maxFeedrateZ, travelSpeed, travelHeight, plungeStartHeight, segment.Z1, exactStart))
								yield return pp_line;
							SetCutStartState(segment.Z1, feedrateZ);
							foreach (string pp_line in _ToolpathMachineCode(PPExportEvents.SubsequentCutMoveLine))
								yield return pp_line;
						}
						foreach (string pp_line in CutSegment(segment, feedrateZ, feedrateXY))
							yield return pp_line;
						previousSegment = segment;
					}
				}
			}

			// The final retract starts from the last cut segment's end Z, floored at 0.
			double endZ = previousSegment != null ? Math.Max(0d, previousSegment.Z2) : 0d;
			foreach (string pp_line in Retract(travelHeight, feedrateZ, maxFeedrateZ, null, endZ, plungeStartHeight, exactStart))
				yield return pp_line;
		}

		/// <summary>
		/// Emits a tool change only when a datum's tool number differs from the previous datum's,
		/// so groups that share a tool run without changes between them. outputObject is updated
		/// for every datum so later event blocks use that datum's tool type. Because hasExportedTC
		/// is a field, a later sheet file in the same run starts with the Subsequent tool-change
		/// events.
		/// </summary>
		private IEnumerable<string> ToolpathsMachineCode(IEnumerable<AnnotatedGeometricData> data)
		{
			int? currentToolNumber = null;
			foreach (AnnotatedGeometricData datum in data)
			{
				int toolNumber = datum.ToolNumber;
				outputObject = datum.Tool;
				if (!currentToolNumber.HasValue || currentToolNumber.Value != toolNumber)
				{
					currentToolNumber = toolNumber;
					foreach (string pp_line in _ToolpathMachineCode(hasExportedTC ? PPExportEvents.BeforeSubsequentToolChange : PPExportEvents.BeforeFirstToolChange))
						yield return pp_line;
					currentPP.SetTNumber(toolNumber);
					currentPP.SetToolParameters(outputObject);
					foreach (string pp_line in _ToolpathMachineCode(hasExportedTC ? PPExportEvents.SubsequentToolChange : PPExportEvents.FirstToolChange))
						yield return pp_line;
					hasExportedTC = true;
				}
				foreach (string pp_line in ShapeMachineCode(datum))
					yield return pp_line;
			}
		}

		/// <summary>
		/// Not an iterator: sorting and geometry processing happen immediately, and the path-count
		/// variable is set before any line is produced. The count includes empty subpaths, which
		/// ShapeMachineCode removes later. The returned sequence is lazy.
		/// </summary>
		private IEnumerable<string> _ToolpathMachineCode(IList<KeyValuePair<Entity, int>> cutOrder, int sheetNumber)
		{
			IList<AnnotatedGeometricData> data = SortAndProcessCutOrder(cutOrder, sheetNumber);
			int pathCount = 0;
			foreach (AnnotatedGeometricData datum in data)
				pathCount += datum.Path.Count;
			currentPP.ReplacementList[StringDecryptor.ResolveString(-417038702)] = pathCount.ToString();
			return ToolpathsMachineCode(data);
		}

		public static IList<AnnotatedGeometricData> SortAndProcessCutOrder(IList<KeyValuePair<Entity, int>> cutOrderList, int sheetNumber)
		{
			IEnumerable<AnnotatedToolpath> toolpaths = ExtractOutputData(cutOrderList);
			// Sheet thickness is read from the given sheet's material and passed into geometry
			// generation.
			return new List<AnnotatedGeometricData>(SortData(GenerateGeometricData(toolpaths, Globals.GetWorkSheetMaterial(sheetNumber).Thickness)));
		}

		/// <summary>
		/// A toolpath counts as external when its entity is an outside shape or has no outside
		/// shape; only internal ones get ExternalShapeID. Layer names are stored in upper case, so
		/// layer grouping is effectively case-insensitive.
		/// </summary>
		public static IEnumerable<AnnotatedToolpath> ExtractOutputData(IList<KeyValuePair<Entity, int>> cutOrderList)
		{
			foreach (KeyValuePair<Entity, int> item in cutOrderList)
			{
				AnnotatedToolpath toolpath = new AnnotatedToolpath();
				toolpath.IsExternal = item.Key.IsOutsideShape || item.Key.OutsideShape == null;
				if (!toolpath.IsExternal)
					toolpath.ExternalShapeID = item.Key.OutsideShape.EntityID;
				toolpath.ShapeID = item.Key.EntityID;
				toolpath.ToolPath = item.Key.GetToolPath(item.Value);
				toolpath.ToolpathIndex = item.Value;
				toolpath.LayerName = new string(item.Key.Layer.ToUpper().ToCharArray());
				yield return toolpath;
			}
		}

		/// <summary>
		/// Promotes the event when the next G-code differs from the last one seen. A change to
		/// rapid turns SubsequentRapid into FirstRapid, and entering a cut mode from a non-cut mode
		/// turns Subsequent cut events into First ones. Example: from GCLinear to GCRapid with
		/// SubsequentRapid gives FirstRapid, while GCLinear to GCArcCW keeps SubsequentCutMoveArc
		/// since both are cut states. The block for the current tool's type and event is then
		/// expanded by the macro helper.
		/// </summary>
		private IEnumerable<string> _ToolpathMachineCode(PPExportEvents postEvent)
		{
			if (currentPP.mdlGCode.Next != lastGCode)
			{
				if (currentPP.mdlGCode.Next == currentPP.GCRapid && postEvent == PPExportEvents.SubsequentRapid)
				{
					postEvent = PPExportEvents.FirstRapid;
				}
				else if (IsCutState(currentPP.mdlGCode.Next) && !IsCutState(lastGCode))
				{
					if (postEvent == PPExportEvents.SubsequentCutMoveLine)
						postEvent = PPExportEvents.FirstCutMoveLine;
					else if (postEvent == PPExportEvents.SubsequentCutMoveArc)
						postEvent = PPExportEvents.FirstCutMoveArc;
				}
				lastGCode = currentPP.mdlGCode.Next;
			}
			return macroHelper.ParseMultilineString(currentPP.ToolSeqEvents.GetCodeBlock(GetToolType(outputObject), postEvent));
		}

		/// <summary>
		/// Resolves a tool's type key by name: cached results return at once, otherwise the tool's
		/// default parameters are matched against each tool-type template with EquivalentTemplates.
		/// A name with no match shows a warning and is cached as empty, so the warning appears once
		/// per name and that tool's blocks come out empty. A null tool gives an empty key without
		/// caching.
		/// </summary>
		public string GetToolType(object ToolObject)
		{
			if (ToolObject == null)
				return string.Empty;

			if (toolTypes == null)
				toolTypes = new Dictionary<string, string>();
			string toolname = string.Concat(SettingsData.Toolpathing.ToolParameter.GetPropertyValue(
				ToolObject, SettingsData.Toolpathing.ToolParameter.ToolName.Name, typeof(string)));

			if (toolTypes.ContainsKey(toolname))
				return toolTypes[toolname];
			if (toolDefaults.ContainsKey(toolname))
			{
				IList<SettingsData.Toolpathing.ToolParameter> toolParams = toolDefaults[toolname].Parameters;
				foreach (KeyValuePair<string, IList<SettingsData.Toolpathing.ToolParameter>> toolType in toolManager.CurrentToolTypes)
				{
					if (SettingsData.Toolpathing.ToolTypeBuilder.EquivalentTemplates(toolParams, toolType.Value))
					{
						toolTypes.Add(toolname, toolType.Key);
						return toolType.Key;
					}
				}
			}
			MessageBoxEx.Show("Your settings don't specify a tool type for " + toolname + "."
				+ Environment.NewLine + Environment.NewLine + "That path will not output to machine.",
				"Error Using Tool");
			
			toolTypes.Add(toolname, string.Empty);
			return string.Empty;
		}
		
		/// <summary>
		/// Turns a tool's parameters into output lines. A null key yields the value's text. A
		/// spindle parameter sets the speed and yields the expanded spindle block. A tool-number
		/// parameter sets T, yields the first-tool macro the first time if one is defined and the
		/// regular tool-change macro otherwise, then the cutter-compensation-off block. Any other
		/// key yields "V.key=value" with the key's original case. Unparseable spindle or tool
		/// values yield nothing.
		/// </summary>
		public IEnumerable<string> FilterToolParameters(List<KeyValuePair<string, object>> ToolParameters)
		{
			string value;
			foreach (KeyValuePair<string, object> keyValPair in ToolParameters)
			{
				if (keyValPair.Key == null)
				{
					yield return keyValPair.Value.ToString();
					continue;
				}
				string strKey = keyValPair.Key.ToUpper();

				// Do Special Filtering
				if (strKey == SettingsData.Toolpathing.ToolParameter.Spindle.Name)
				{
					double? spindleSpeed = ConvertObjectToDouble(keyValPair.Value);

					if (spindleSpeed != null)
					{
						currentPP.SetSpindleSpeed(spindleSpeed.Value, false);
						value = currentPP.ConvertBlockKeysToValues(currentPP.SpindleBlock, true);
						yield return value;
					}
					continue;
				}

				// Do Special Filtering
				if (strKey == SettingsData.Toolpathing.ToolParameter.ToolNumber.Name)
				{
					int? toolNumber = ConvertObjectToInt(keyValPair.Value);

					if (toolNumber != null)
					{
						currentPP.SetTNumber(toolNumber.Value);
						if (!hasExportedTC && currentPP.TCFirstToolMacro.Trim() != string.Empty)
						{
							hasExportedTC = true;
							foreach (string line in macroHelper.ParseMultilineString(currentPP.TCFirstToolMacro))
							{
								value = currentPP.ConvertBlockKeysToValues(line, true);
								yield return value;
							}
						}
						else
						{
							foreach (string line in macroHelper.ParseMultilineString(currentPP.TCMacro))
							{
								value = currentPP.ConvertBlockKeysToValues(line, true);
								yield return value;
							}
						}
						value = currentPP.ConvertBlockKeysToValues(currentPP.TCCutterCompOff, true);
						yield return value;
					}
					continue;
				}

				// Set the Variable

				value = string.Format("V.{0}={1}", keyValPair.Key, keyValPair.Value);
				yield return value;
			}
		}
		#endregion

		#region Conversion Functions
		/// <summary>
		/// Numeric values and parseable strings are truncated toward zero. Example: 3.9 gives 3 and
		/// "-2.5" gives -2. Other text gives null.
		/// </summary>
		private static int? ConvertObjectToInt(object value)
		{
			if (value is int || value is double || value is float)
				return (int)Convert.ToDouble(value);
			double toDouble;
			if (double.TryParse(value.ToString(), out toDouble))
				return (int)toDouble;
			return null;
		}

		private static double? ConvertObjectToDouble(object value)
		{
			if (value is int || value is double || value is float)
				return Convert.ToDouble(value);
			double toDouble;
			if (double.TryParse(value.ToString(), out toDouble))
				return toDouble;
			return null;
		}
		#endregion

		#region Nested types
		private sealed class IndexPair
		{
			private int first;
			private int second;

			public int First
			{
				get { return first; }
				set { first = value; }
			}

			public int Second
			{
				get { return second; }
				set { second = value; }
			}
		}

		/// <summary>
		/// Geometry, tool strategy and identity for one output pass; ShapeID plus ToolpathIndex
		/// link a pre-piercing datum to its main toolpath during ordering. ID takes the next value
		/// of a static counter at construction.
		/// </summary>
		public class AnnotatedGeometricData
		{
			private static int nextID;
			private readonly int id;

			public AnnotatedGeometricData()
			{
				id = nextID++;
			}

			public int ToolpathIndex { get; set; }

			public int ID
			{
				get { return id; }
			}

			public bool IsPrepiercingToolpath { get; set; }

			public int ShapeID { get; set; }

			public bool IsExternal { get; set; }

			public int ExternalShapeID { get; set; }

			public IList<IList<DSegment2D>> Path { get; set; }

			public string LayerName { get; set; }

			public SettingsData.Toolpathing.ToolpathingStrategy ToolpathingStrategy { get; set; }

			public SettingsData.Engraving.EngravingStrategy EngravingStrategy { get; set; }

			/// <summary>
			/// Engraving data, which has no toolpathing strategy, uses the engraving tool;
			/// otherwise pre-piercing data uses the pre-piercing tool and the rest use the main
			/// tool. ToolNumber below makes the same choice.
			/// </summary>
			public object Tool
			{
				get
				{
					if (ToolpathingStrategy == null)
						return EngravingStrategy.Tool;
					if (IsPrepiercingToolpath)
						return ToolpathingStrategy.PrepiercingTool;
					return ToolpathingStrategy.MainTool;
				}
			}

			public int ToolNumber
			{
				get
				{
					if (ToolpathingStrategy == null)
						return EngravingStrategy.ToolChangerNumber;
					if (IsPrepiercingToolpath)
						return ToolpathingStrategy.PrepiercingToolChangerNumber;
					return ToolpathingStrategy.MainToolChangerNumber;
				}
			}
		}

		/// <summary>
		/// Intermediate record built from one cut-order entry by ExtractOutputData, before it is
		/// turned into output geometry.
		/// </summary>
		public class AnnotatedToolpath
		{
			public int ToolpathIndex { get; set; }

			public int ShapeID { get; set; }

			public bool IsExternal { get; set; }

			public int ExternalShapeID { get; set; }

			public ArtDataSet.ToolPath ToolPath { get; set; }

			public string LayerName { get; set; }
		}
		#endregion
	}
	#endregion
}
