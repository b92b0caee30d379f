/*
 * Reads a text file into a list of CNCCommand, one parsed command per line, and writes the list
 * back out one command per line, raising ProgressChanged as it goes. Both methods return false for
 * a missing name and show a message box and return false when an argument, format, security or IO
 * exception is caught. Read also returns false for a missing file. The finally block reports 100
 * on every path that enters the try.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace ArtManagedLibrary
{
	#region CNCFile
	public class CNCFile
	{
		#region Fields
		private string _fileName;
		/// <summary>
		/// Filled by ReadFromFile and cleared at the start of each successful read; exposed
		/// directly through CommandList.
		/// </summary>
		private List<CNCCommand> _commandList = new List<CNCCommand>();
		private int _percentComplete;
		private ProgressChangedEventHandler ProgressChangedEvent;
		#endregion Fields

		#region Constructor
		public CNCFile()
		{
		}

		public CNCFile(string fileName)
		{
			this._fileName = fileName;
		}

		#endregion Constructor

		#region Properties

		public int PercentageComplete
		{
			get
			{
				return this._percentComplete;
			}
		}

		public string FileName
		{
			get { return this._fileName; }
			set { this._fileName = value; }
		}

		public List<CNCCommand> CommandList
		{
			get { return this._commandList; }
		}
		#endregion Properties

		#region Methods

		public event ProgressChangedEventHandler ProgressChanged
		{
			add { this.ProgressChangedEvent += value; }
			remove { this.ProgressChangedEvent -= value; }
		}
		public bool ReadFromFile()
		{
			if (this._fileName == null || this._fileName == string.Empty)
				return false;
			if (!File.Exists(this._fileName))
				return false;
			// Cleared only after the name and file checks pass; an exception mid-read leaves the
			// lines parsed so far in the list.
			this._commandList.Clear();

			Exception error = null;
			try
			{
				this.ReportProgress(0, Art.UI.Language.Current.ConvertingToCnc);

				long textSoFar = 0L;
				FileInfo fileInfo = new FileInfo(this._fileName);
				long textLength = fileInfo.Length;
				//create a new FileStream
				//then create a BufferedStream from the previous
				//finally create the streamReader
				//and read away!
				using (FileStream fs = fileInfo.OpenRead())
				using (BufferedStream bs = new BufferedStream(fs))
				using (StreamReader sr = new StreamReader(bs))
				{
					string currentLine;
					while ((currentLine = sr.ReadLine()) != null)
					{
						this._commandList.Add(CNCCommand.ParseCNCCommand(currentLine));
						// Progress estimates bytes read as line length plus two, e.g. a
						// 38-character line in a 100-byte file gives 40%; with one-byte line
						// endings the estimate runs high, and ReportProgress caps it at 100.
						textSoFar += (long)(currentLine.Length + 2);//add two for end of line characters
						this.ReportProgress((int)((float)textSoFar / (float)textLength * 100f), Art.UI.Language.Current.ConvertingToCnc);
					}
				}
				return true;
			}
			catch (ArgumentException Ex)
			{
				error = Ex;
			}
			catch (NotSupportedException Ex)
			{
				error = Ex;
			}
			catch (System.Security.SecurityException Ex)
			{
				error = Ex;
			}
			catch (IOException Ex)
			{
				error = Ex;
			}
			finally
			{
				this.ReportProgress(100, Art.UI.Language.Current.ConvertingToCnc);
			}
			// Reached only through one of the four catches; any other exception type propagates
			// after the finally block has reported 100.
			ArtMessageBox.MessageBoxEx.Show(error.Message, Art.UI.Language.Current.Error);
			return false;
		}

		public bool WriteToFile()
		{
			if (this._fileName == null || this._fileName == string.Empty)
				return false;

			Exception error = null;
			try
			{
				this.ReportProgress(0, Art.UI.Language.Current.Saving);
				// FileMode.Create replaces any existing file.
				using (FileStream fileStream = new FileStream(this._fileName, FileMode.Create))
				using (BufferedStream bufferedStream = new BufferedStream(fileStream))
				using (StreamWriter textwriter = new StreamWriter(bufferedStream))
				{
					int Progress = 0;
					foreach (CNCCommand C in _commandList)
					{
						textwriter.WriteLine(C);
						// E.g. 4 commands report 25, 50, 75, 100; an empty list never enters the
						// loop, so there is no division by zero.
						this.ReportProgress(++Progress * 100 / _commandList.Count, Art.UI.Language.Current.Saving);
					}
				}
				return true;
			}
			catch (ArgumentException Ex)
			{
				error = Ex;
			}
			catch (NotSupportedException Ex)
			{
				error = Ex;
			}
			catch (System.Security.SecurityException Ex)
			{
				error = Ex;
			}
			catch (IOException Ex)
			{
				error = Ex;
			}
			finally
			{
				this.ReportProgress(100, Art.UI.Language.Current.Saving);
			}
			ArtMessageBox.MessageBoxEx.Show(error.Message, Art.UI.Language.Current.Error);
			return false;
		}

		private void ReportProgress(int progress, String userState)
		{
			// Stores the capped value first, so PercentageComplete matches what handlers receive.
			this._percentComplete = Math.Min(progress, 100);

			if (this.ProgressChangedEvent != null)
				this.ProgressChangedEvent(this, new ProgressChangedEventArgs(this._percentComplete, userState));
		}
		#endregion Methods
	}
	#endregion CNCFile
}
