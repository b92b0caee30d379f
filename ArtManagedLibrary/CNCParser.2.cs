/*
 * Starts parsing a CNC file on a BackgroundWorker and adds the resulting open contours to the data
 * set given to the constructor. ParseCNCInput checks that the file opens, creates the worker once,
 * links a progress reporter and the caller's handlers, and starts the run. SpawnBackgroundParser
 * reads the file with CNCFile, groups commands with CNCCommandSet, then turns each program subset
 * into a contour. Progress is spread as 0–10 while reading, 10–20 while processing commands, and
 * 20–100 while building contours.
 */
using System;
using System.Text;
using CydeDor;
using System.ComponentModel;
using System.IO;
using ArtDataSet;
using CaldaRen;

namespace ArtManagedLibrary
{
	public class CNCParser
	{
		#region Fields
		public ProgressChangedEventHandler progressChanged;
		public RunWorkerCompletedEventHandler runWorkerCompleted;
		private BackgroundWorker backgroundWorker;
		private ArtTSDataBase ds;

		#endregion Fields

		#region Constructors
		public CNCParser(ArtTSDataBase dataSet)
		{
			this.ds = dataSet;
			this.backgroundWorker = null;
			this.runWorkerCompleted = null;
			this.progressChanged = null;
		}
		#endregion Constructors

		#region Methods

		public Boolean ParseCNCInput(String cncFileName)
		{
			try
			{
				// The file is opened and closed only to test access; an IOException is shown and
				// returns false, and any other exception is rethrown.
				StreamReader inputStream = new StreamReader(cncFileName, Encoding.ASCII);
				inputStream.Close();
			}
			catch (Exception e)
			{
				if (e is IOException)
				{
					ArtMessageBox.MessageBoxEx.Show(e.Message, Art.UI.Language.Current.Error);
					return false;
				}
				else
				{
					throw;
				}
			}
			// A busy worker makes the call return false; the new file is not queued.
			if (this.backgroundWorker == null)
			{
				this.backgroundWorker = new BackgroundWorker();
				// DoWork is added once, when the worker is created.
				this.backgroundWorker.DoWork += delegate(object sender, DoWorkEventArgs e)
				{
					SettingsData.Globals.SetCulture();
					String filename = Convert.ToString(e.Argument);
					e.Result = SpawnBackgroundParser(filename);
				};
			}
			else if (this.backgroundWorker.IsBusy)
				return false;

			if (this.backgroundWorker != null)
			{
				this.backgroundWorker.WorkerReportsProgress = true;

				IProgressReporter progressReporter = ProgressReporter.LinkToBW(Art.UI.Language.Current.ConvertingToCnc, backgroundWorker);
				progressReporter.SetTitle(Art.UI.Language.Current.ConvertingToCnc);
				progressReporter.SetDescription(cncFileName);

				// The completion and progress handlers are removed before being added, so a
				// second call on the same parser does not add them again.
				if (this.runWorkerCompleted != null)
				{
					this.backgroundWorker.RunWorkerCompleted -= runWorkerCompleted;
					this.backgroundWorker.RunWorkerCompleted += runWorkerCompleted;
				}
				if (this.progressChanged != null)
				{
					this.backgroundWorker.ProgressChanged -= progressChanged;
					this.backgroundWorker.ProgressChanged += progressChanged;
				}
				this.backgroundWorker.RunWorkerAsync(cncFileName);
			}

			return true;
		}

		private Boolean SpawnBackgroundParser(String filename)
		{
			CNCFile cncFile = new CNCFile(filename);
			cncFile.ProgressChanged += new ProgressChangedEventHandler(CNCParser_ProgressChanged);
			if (cncFile.ReadFromFile())
			{
				CNCCommandSet cncSet = new CNCCommandSet(cncFile.CommandList);
				ProgressChangedEventHandler ParseProgressChangedDelegate = delegate(Object o, ProgressChangedEventArgs e)
					{
						// Maps command processing 0–100 onto 10–20, e.g. 50 becomes 15.
						backgroundWorker.ReportProgress(10 + e.ProgressPercentage / 10);
					};
				cncSet.ProgressChanged += ParseProgressChangedDelegate;
				cncSet.ProcessCommands();
				backgroundWorker.ReportProgress(20);

				int prgInt = 0;
				// Each program starts where the previous one ended, beginning at the origin;
				// GetEntity sets CurrentLoc even when it returns null.
				DPoint3D CurrentLoc = new DPoint3D(0, 0, 0);
				foreach (CNCCommandSubset programs in cncSet.Programs)
				{
					programs.InitialLocation = CurrentLoc;

					OpenContour newContour = programs.GetEntity(out CurrentLoc);
					if (newContour != null)
						this.ds.Add(newContour);

					//handle progress bar
					backgroundWorker.ReportProgress(20 + ++prgInt * 80 / cncSet.Programs.Count);
				}
				backgroundWorker.ReportProgress(100);

				return true;
			}
			else
			{
				return false;
			}
		}

		void CNCParser_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Maps file reading 0–100 onto 0–10.
			backgroundWorker.ReportProgress(e.ProgressPercentage / 10);
		}
		#endregion Methods
	}
}
