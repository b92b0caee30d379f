/*
 * Reads a CNC text file line by line into a list of parsed commands, and writes such a list back
 * out one command per line. Both operations report progress through a lock-free event and end with
 * a 100% report on success or on a caught error. For the file errors they catch, they show a
 * message box and return false instead of throwing. FileName must be set, by the constructor or
 * the property, before either call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ArtMessageBox;

namespace ArtManagedLibrary
{
	public class CNCFile
	{
		#region Data members

		private string file_name;

		/// <summary>
		/// Collection of CNCCommands in the input CNC file.
		/// </summary>
		private List<CNCCommand> cnc_command_list = new List<CNCCommand>();


		/// <summary>
		/// Last reported value, capped at 100 by reportProgress.
		/// </summary>
		private int percentageComplete;

		#endregion // Data members

		#region Constructor

		public CNCFile()
			: base()
		{

		}

		public CNCFile(string fileName)
		{
			this.file_name = fileName;
		}

		#endregion // Constructor

		#region Public Properties

		#region pulic int PercentageComplete

		public int PercentageComplete
		{
			get
			{
				return percentageComplete;
			}
		}

		#endregion // pulic void PercentageComplete

		#region public string FileName

		public string FileName
		{
			get
			{
				return this.file_name;
			}
			set
			{
				this.file_name = value;
			}
		}

		#endregion // public string FileName

		#region public List<CNCCommand> CommandList

		public List<CNCCommand> CommandList
		{
			get { return cnc_command_list; }
		}

		#endregion

		#endregion // Public Properties

		#region IO Progress Reporting

		private System.ComponentModel.ProgressChangedEventHandler progressChanged = null;
		public event System.ComponentModel.ProgressChangedEventHandler ProgressChanged
		{
			// Combines the handler with a snapshot of the field and retries if another thread
			// changed the field before CompareExchange stored the result; remove works the same
			// way.
			add
			{
				System.ComponentModel.ProgressChangedEventHandler old;
				System.ComponentModel.ProgressChangedEventHandler @new;
				do
				{
					old = progressChanged;
#pragma warning disable 183
					@new = (System.ComponentModel.ProgressChangedEventHandler)System.Delegate.Combine(old, value);
#pragma warning restore 183
				}
				while(
#pragma warning disable 420
				old != System.Threading.Interlocked.CompareExchange<System.ComponentModel.ProgressChangedEventHandler>(ref progressChanged, @new, old)
#pragma warning restore 420
					);
			}
			remove
			{
				System.ComponentModel.ProgressChangedEventHandler old;
				System.ComponentModel.ProgressChangedEventHandler @new;
				do
				{
					old = progressChanged;
#pragma warning disable 183
					@new = (System.ComponentModel.ProgressChangedEventHandler)System.Delegate.Remove(old, value);
#pragma warning restore 183
				}
				while(
#pragma warning disable 420
				old != System.Threading.Interlocked.CompareExchange<System.ComponentModel.ProgressChangedEventHandler>(ref progressChanged, @new, old)
#pragma warning restore 420
					);
			}
		}

		void reportProgress(int value, string description)
		{
			// Caps at 100 because the byte estimate in ReadFromFile can overshoot the file length.
			percentageComplete = Math.Min(value, 100);
			if(progressChanged != null)
				progressChanged(this, new System.ComponentModel.ProgressChangedEventArgs(percentageComplete, description));
		}

		#endregion

		#region Input/Output Methods

		#region public bool ReadFromFile()

		/// <summary>
		/// Populates cnc_command_list with all of the CNC data from the input file.
		/// </summary>
		/// <returns></returns>
		public bool ReadFromFile()
		{
			// Returns false quietly, with no message or progress, when the name is missing or the
			// file does not exist.
			if ((file_name == null) || (file_name == String.Empty) || !File.Exists(file_name))
			{
				return false; // No file name specified, or the specific file doesn't exist.
			}

			// Cleared before opening, so a failed read leaves the list empty or only partly
			// filled.
			this.cnc_command_list.Clear();

			Exception error;
			try
			{
				reportProgress(0, "Reading file");

				long position = 0; // Position within the file - used for progress reporting.
				FileInfo input_file_info = new FileInfo(file_name);
				long total_length_of_file_in_bytes = input_file_info.Length; // Used for progress reporting.
				using(FileStream fs = input_file_info.OpenRead())
				{
					using(BufferedStream bs = new BufferedStream(fs))
					{
						using(StreamReader sr = new StreamReader(bs))
						{
							string ASCII_line_from_file; // A single ASCII text line read from the cnc input file.
							while((ASCII_line_from_file = sr.ReadLine()) != null)
							{
								this.cnc_command_list.Add(CNCCommand.ParseCNCCommand(ASCII_line_from_file));
								// ReadLine strips the line ending, so two bytes per line are added
								// back. The count is an estimate: a 98-character line in a
								// 1,000-byte file reports 10.
								position += (long) (ASCII_line_from_file.Length + 2); // Increment position...  '+ 2' for carriage return and line feed.
								reportProgress(
									(int) (((float) position / (float) total_length_of_file_in_bytes) * 100.0f), "Reading file");
							}
						}
					}
				}

				return true; // File operation was successful.
			}
			catch(ArgumentException e)
			{
				error = e;
			}
			catch(NotSupportedException e)
			{
				error = e;
			}
			catch(System.Security.SecurityException e)
			{
				error = e;
			}
			catch(IOException e)
			{
				error = e;
			}
			finally
			{
				// Runs on success and on failure, so listeners see 100 in either case; exceptions
				// of other types still propagate after it.
				reportProgress(100, "Reading file");
			}

			// Reached only through one of the catch blocks above, each of which sets error.
			MessageBoxEx.Show(error.Message, "CNCFile Error");
			return false; // File operation was not successful.
		}

		#endregion // public bool ReadFromFile()

		#region public bool WriteToFile()

		/// <summary>
		/// Writes the CNC data in cnc_command_list to a file.
		/// </summary>
		/// <returns></returns>
		public bool WriteToFile()
		{
			if ((file_name == null) || (file_name == String.Empty))
			{
				return false; // No file name specified.
			}

			Exception error;
			try
			{
				reportProgress(0, "Writing file");

				// FileMode.Create replaces any existing file.
				using(FileStream fs = new FileStream(file_name, FileMode.Create))
				{
					using(BufferedStream bs = new BufferedStream(fs))
					{
						using(StreamWriter sw = new StreamWriter(bs))
						{
							int ccProg = 0;
							foreach(CNCCommand cc in cnc_command_list)
							{
								sw.WriteLine(cc);
								// Each line adds its share, so 4 commands report 25, 50, 75 and
								// 100. An empty list never reaches the division.
								reportProgress(((++ccProg) * 100) / cnc_command_list.Count, "Writing file");
							}
						}
					}
				}

				return true; // File operation was successful.
			}
			catch(ArgumentException e)
			{
				error = e;
			}
			catch(NotSupportedException e)
			{
				error = e;
			}
			catch(System.Security.SecurityException e)
			{
				error = e;
			}
			catch(IOException e)
			{
				error = e;
			}
			finally
			{
				reportProgress(100, "Writing file");
			}

			MessageBoxEx.Show(error.Message, "CNCFile Error");
			return false; // File operation was not successful.
		}

		#endregion // public bool WriteToFile()

		#endregion // Input/Output Methods
	}
}
