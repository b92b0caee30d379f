/*
 * Loads a CNC file on a background thread and adds its contours to a dataset. ParseCNCInput checks
 * that the file opens, then starts a BackgroundWorker. The worker reads the file with CNCFile,
 * groups the commands with CNCCommandSet, and turns each program into an OpenContour via
 * CNCCommandSubset.GetEntity, starting each program where the previous one ended. Progress is
 * mapped to 0–10 for reading, 10–20 for command processing and 20–100 for the programs. Callers
 * attach completion and progress handlers through the public fields before starting a parse.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.IO;
using SettingsData;
using CydeDor;
using System.Drawing.Drawing2D;
using CaldaRen;
using RalbeTec;
using DataTools;
using ArtDataSet;
using ArtMessageBox;

namespace ArtManagedLibrary
{
    /// <summary>
    /// Processes/parses NC data files
    /// </summary>
    public class CNCParser : IDisposable
    {
        #region Constructor
        /// <summary>
        /// Creates a new CNCParser
        /// </summary>
        /// <param name="dataSet"></param>
        public CNCParser(ArtTSDataBase dataSet)
            : base()
        {
            this.m_dataSet = dataSet;
            m_backgroundWorker = null;
            this.runWorkerCompleted = null;
            this.progressChanged = null;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Release any resources allocated by the current <see cref="CNCParser"/>
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Release resources here
                if (this.m_backgroundWorker != null)
				{
                    this.m_backgroundWorker.Dispose();
					this.m_backgroundWorker = null;
				}
            }
        }
        #endregion

        #region method ParseCNCInput
        /// <summary>
        /// Parse a CNC file
        /// </summary>
        /// <param name="cncFileName">The CNC file to parse</param>
        /// <returns>
        /// <strong>true</strong> if the file parsed successfully
        /// <strong>false</strong> if the file could not be parsed
        /// </returns>
        public bool ParseCNCInput(string cncFileName)
        {
			StreamReader sr = null;
			try
			{
				// The file is opened only to test access. An IOException is shown and returns
				// false, other exceptions are rethrown, and the reader is closed at once.
				sr = new StreamReader(cncFileName, System.Text.Encoding.ASCII);
			}
			catch(Exception e)
			{
				if(e is IOException)
				{
					MessageBoxEx.Show(e.Message, "CNCFile Error");
					return false;
				}
				throw;
			}

			if(sr != null)
				sr.Close();

			if(this.m_backgroundWorker == null)
            {
                this.m_backgroundWorker = new BackgroundWorker();
            }
			// Only one parse runs at a time; a second call while busy returns false without
			// starting anything.
			if(this.m_backgroundWorker.IsBusy)
			{
				return false;
			}

			CaldaRen.IProgressReporter progressForm;
			if(m_backgroundWorker != null)
			{
				this.m_backgroundWorker.WorkerReportsProgress = true;
				this.m_backgroundWorker.WorkerSupportsCancellation = true;
				progressForm = ProgressReporter.LinkToBW("CNCParserOLD", m_backgroundWorker);
				progressForm.SetTitle("Loading CNC Input ...");
				progressForm.SetDescription(cncFileName);
				// Removing before adding keeps a single subscription when the same worker is
				// reused for several parses.
				this.m_backgroundWorker.DoWork -= new System.ComponentModel.DoWorkEventHandler(m_backgroundWorker_DoWork);
				this.m_backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(m_backgroundWorker_DoWork);
				// The fields are read at each call, so handlers assigned after a parse starts are
				// attached only on the next call.
				if(this.runWorkerCompleted != null)
				{
					this.m_backgroundWorker.RunWorkerCompleted -= this.runWorkerCompleted;
					this.m_backgroundWorker.RunWorkerCompleted += this.runWorkerCompleted;
				}
				if(this.progressChanged != null)
				{
					this.m_backgroundWorker.ProgressChanged -= this.progressChanged;
					this.m_backgroundWorker.ProgressChanged += this.progressChanged;
				}
				this.m_backgroundWorker.RunWorkerAsync(cncFileName);
			}

            // True means the parse was started, not that it succeeded; the outcome is the worker's
            // result, set in m_backgroundWorker_DoWork.
            return true;
        }
		#endregion

		#region public string LastFileOpened
		string m_lastFileOpened;
		public string LastFileOpened
		{
			get { return m_lastFileOpened; }
		}
		private void setLastFileOpened(string path)
		{
			m_lastFileOpened = path;
		}
		#endregion

		#region Main Thread handler
        private void m_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Called on the worker thread before any reading.
            SettingsData.Globals.SetCulture();

            string fileName = System.Convert.ToString(e.Argument);
            e.Result = this.dxfFileLoad(fileName);
        }

		/// <summary>
		/// Returns false when the file cannot be read. Contours are added to m_dataSet from the
		/// worker thread as each program is processed.
		/// </summary>
		private bool dxfFileLoad(string fileName)
		{
            setLastFileOpened(fileName);

			CNCFile cncFile = new CNCFile(fileName);
			cncFile.ProgressChanged += new ProgressChangedEventHandler(cncFile_ProgressChanged);

            if(cncFile.ReadFromFile())
            {
                CNCCommandSet ccs = new CNCCommandSet(cncFile.CommandList);
				ProgressChangedEventHandler del = new ProgressChangedEventHandler(ccs_ProgressChanged);
				ccs.ProgressChanged += del;
                ccs.ProcessCommands();
				this.m_backgroundWorker.ReportProgress(20);

				int progress = 0;
				// Starts at the origin; GetEntity returns each program's end point into loc, which
				// becomes the next program's InitialLocation.
				DPoint3D loc = new DPoint3D(0,0,0);
				foreach(CNCCommandSubset ccss in ccs.Programs)
				{
					ccss.InitialLocation = loc;
					OpenContour oc = ccss.GetEntity(out loc);
					if(oc != null)
					{
						this.m_dataSet.Add(oc);
					}
					progress++;
					// With 4 programs this reports 40, 60, 80 and 100; with none, the loop and its
					// division are skipped.
					this.m_backgroundWorker.ReportProgress(20 + progress * 80 / ccs.Programs.Count);
				}

				this.m_backgroundWorker.ReportProgress(100);

                return true;
            }

            return false;
		}

		void cncFile_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Scales the file reader's 0–100 into 0–10.
			this.m_backgroundWorker.ReportProgress((e.ProgressPercentage / 10));
		}
		void ccs_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Scales command processing into 10–20.
			this.m_backgroundWorker.ReportProgress(10 + (e.ProgressPercentage / 10));
		}

		#endregion
        
		#region private ArtTSDataBase m_dataSet
        /// <summary>
        /// The dataset to populate
        /// </summary>
        private ArtTSDataBase m_dataSet;
        #endregion

        #region private BackgroundWorker m_backgroundWorker
        /// <summary>
        /// Background thread
        /// </summary>
        private BackgroundWorker m_backgroundWorker;
        #endregion

		#region public RunWorkerCompletedEventHandler RunWorkerCompleted
		/// <summary>
		/// Attached to the worker by ParseCNCInput when not null.
		/// </summary>
		public RunWorkerCompletedEventHandler runWorkerCompleted;
		#endregion // public RunWorkerCompletedEventHandler RunWorkerCompleted

		#region public ProgressChangedEventHandler ProgressChanged
		public ProgressChangedEventHandler progressChanged;
		#endregion // public ProgressChangedEventHandler ProgressChanged
	}
}
