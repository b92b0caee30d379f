/*
 * Keeps progress windows under string keys, building them from a type loaded by reflection from an
 * executable beside the entry assembly. Every window is created on one background thread that runs
 * a hidden host form. GetProgressByKey starts that thread once, waits for the host, then uses the
 * host's Invoke to create the reporter on it. The setters only look up an existing reporter and
 * forward the call, while Show and LinkToBW create one when needed. The shared Reporters
 * dictionary loses an entry when that reporter's FormClosing handler runs.
 */
using System;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

namespace CaldaRen
{
    public static class ProgressReporter
    {
        /// <summary>
        /// Assigned once inside the lock and never reset, so the host thread is started at most
        /// once per process.
        /// </summary>
        private static Thread progressThread;
        /// <summary>
        /// Set on the host thread inside ShowHost; other threads poll it until it is non-null and
        /// then reach that thread through its Invoke.
        /// </summary>
        public static Form ProgressHost;
        private static bool DisableDelaysOverride;
        /// <summary>
        /// Stamped by each reporter's FormClosing handler; DisableDelays measures its one-minute
        /// window from here.
        /// </summary>
        public static DateTime LastReporterClosed;
        private static Type ReporterType = null;
        private static Dictionary<string, IProgressReporter> Reporters = new Dictionary<string, IProgressReporter>();

        /// <summary>
        /// A true override lasts only while the last close was within a minute: set true with the
        /// last close 30 s ago, it reads true; at 90 s the getter resets it and returns false.
        /// Before any reporter has closed, LastReporterClosed is DateTime.MinValue and the getter
        /// always returns false.
        /// </summary>
        public static bool DisableDelays
        {
            get
            {
                if ((DateTime.Now - LastReporterClosed).TotalMinutes > 1)
                {
                    DisableDelaysOverride = false;
                }

                return DisableDelaysOverride;
            }
            set
            {
                DisableDelaysOverride = value;
            }
        }

        /// <summary>
        /// Loads the assembly on the first call and caches the type. The method either returns true
        /// or throws: LoadFile throws for a missing file, and GetType with throwOnError true throws
        /// for a missing type. The type lookup ignores case.
        /// </summary>
        public static bool RetrieveReporterType()
        {
            if (ReporterType == null)
            {
                var directory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + Path.DirectorySeparatorChar;
                var assPath = Path.Combine(directory, "Art.ApplyUpdate.exe");
                var ass = Assembly.LoadFile(assPath);
                ReporterType = ass.GetType("ApplyUpdate.ProgressReporter", true, true);
            }

            return ReporterType != null;
        }

        /// <summary>
        /// Runs on progressThread. Application.Run gives that thread the message loop every
        /// reporter window relies on, and it blocks until the host form closes.
        /// </summary>
        private static void ShowHost()
        {
            // setup a hidden host that lives in its own thread and is good till the app closes. Little overkill, but so simple
            ProgressHost                 = new Form();
            ProgressHost.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ProgressHost.ShowInTaskbar   = false;
            ProgressHost.StartPosition   = FormStartPosition.Manual;
            // Placed off-screen at 1×1 so nothing shows before the Load handler hides and
            // minimizes it.
            ProgressHost.Location        = new System.Drawing.Point(-2000, -2000);
            ProgressHost.Size            = new System.Drawing.Size(1, 1);
            ProgressHost.Load           += new EventHandler((sender, e) =>
                                                            {
                                                                ProgressHost.Hide();
                                                                ProgressHost.WindowState = FormWindowState.Minimized;
                                                            } // delegate
                                                            ); // event

            // Needs at least one form already open; the first one in OpenForms gets the handler.
            // The host is closed through Invoke because it belongs to the host thread.
            Application.OpenForms[0].FormClosed += (a, e) =>
                                                    {
                                                        // if the app is closing and the ProgressHost is still alive, close it, otherwise you have an orphaned application
                                                        if (ProgressHost.IsHandleCreated && !ProgressHost.IsDisposed && !ProgressHost.Disposing)
                                                            ProgressHost.Invoke(new Action(() => ProgressHost.Close()));
                                                    };

            Application.Run(ProgressHost);
        }

        /// <summary>
        /// Returns the stored reporter unless it is missing or disposed. With create false nothing
        /// is built: an unknown key gives null, and a disposed entry is returned as it is.
        /// </summary>
        public static IProgressReporter GetProgressByKey(string key, bool create)
        {
            IProgressReporter reporter = null;

            if (Reporters.ContainsKey(key))
                reporter = Reporters[key];

            if (reporter == null || reporter.IsDisposed)
            {
                if (create && RetrieveReporterType())
                {
                    // Only the first caller finds progressThread null and starts the host; it then
                    // waits up to ten rounds of 100 ms for the host's window handle.
                    lock ("createProgressReporter")
                        if (progressThread == null)
                        {
                            progressThread = new Thread(ShowHost);
                            progressThread.Name = "ProgressHost";
                            if (!progressThread.IsAlive)
                                progressThread.Start();

                            // wait for up to 1 second to make sure the ProgressHost is ready to be Invoked on
                            for (int i = 0; i < 10; i++)
                            {
                                if (ProgressHost != null)
                                    if (ProgressHost.IsHandleCreated)
                                        break;
                                // Join with a timeout on the current thread simply blocks it for
                                // 100 ms before the next check.
                                Thread.CurrentThread.Join(100);
                            }
                        } // lock

                    // wait for the form variable to get set in the ShowHost thread
                    while (ProgressHost == null) 
                        Thread.Sleep(1);

                    // use the Host forms's invoke to create the progressReporter
                    if (ProgressHost.InvokeRequired)
                        return ProgressHost.Invoke(new Func<string, bool, IProgressReporter>(GetProgressByKey), key,
                                                   create) as IProgressReporter;

                    // Reached only on the host thread. A call from any other thread re-enters this
                    // method there through Invoke with the same arguments and returns that result,
                    // so the form belongs to the host's message loop.
                    reporter             = Activator.CreateInstance(ReporterType) as IProgressReporter;
                    // On close the entry is removed and LastReporterClosed is stamped, which
                    // starts the DisableDelays minute again.
                    reporter.FormClosing += new FormClosingEventHandler((sender, e) =>
                                                                        {
                                                                            if (Reporters.ContainsKey(key))
                                                                                Reporters.Remove(key);

                                                                            LastReporterClosed = DateTime.Now;
                                                                        } // delegate
                                                                        ); // form closing event

                    // A disposed reporter still stored under the same key is overwritten here.
                    if (Reporters.ContainsKey(key))
                        Reporters[key] = reporter;
                    else
                        Reporters.Add(key, reporter);
                }
            }

            return reporter;
        }

        /// <summary>
        /// This setter and the ones below pass create as false, so they never start the host or
        /// build a reporter. Each returns null for an unknown key and otherwise the reporter it
        /// forwarded to.
        /// </summary>
        public static IProgressReporter SetProgressText(string key, string latestProgress)
        {
            var reporter = GetProgressByKey(key, false);
            if (reporter != null) reporter.SetProgressText(latestProgress);
            return reporter;
        }

        public static IProgressReporter SetTitle(string key, string title)
        {
            var reporter = GetProgressByKey(key, false);
            if (reporter != null) reporter.SetTitle(title);
            return reporter;
        }

        public static IProgressReporter SetWindowText(string key, string value)
        {
            var reporter = GetProgressByKey(key, false);
            if (reporter != null) reporter.SetWindowText(value);
            return reporter;
        }

        public static IProgressReporter SetWindowAsMainProgress(string key, bool value)
        {
            var reporter = GetProgressByKey(key, false);
            if (reporter != null) reporter.SetWindowAsMainProgress(value);
            return reporter;
        }

        public static IProgressReporter SetDescription(string key, string title)
        {
            var reporter = GetProgressByKey(key, false);
            if (reporter != null) reporter.SetDescription(title);
            return reporter;
        }

        public static IProgressReporter SetProgress(string key, int value)
        {
            return SetProgress(key, value, null);
        }

        /// <summary>
        /// maxValue is passed to the reporter unchanged, including null.
        /// </summary>
        public static IProgressReporter SetProgress(string key, int value, int? maxValue)
        {
            var reporter = GetProgressByKey(key, false);
            if (reporter != null) reporter.SetProgress(value, maxValue);
            return reporter;
        }

        public static IProgressReporter SetProgressStyle(string key, bool UseMarquee)
        {
            var reporter = GetProgressByKey(key, false);
            if (reporter != null) reporter.SetProgressStyle(UseMarquee);
            return reporter;
        }

        public static IProgressReporter IncrementProgress(string key, int value)
        {
            var reporter = GetProgressByKey(key, false);
            if (reporter != null) reporter.IncrementProgress(value);
            return reporter;
        }

        /// <summary>
        /// Reads Reporters directly, so it never creates anything; the entry is removed later by
        /// the reporter's own FormClosing handler.
        /// </summary>
        public static IProgressReporter Close(string key)
        {
            if (Reporters.ContainsKey(key))
            {
                var reporter = Reporters[key];
                if (reporter != null) reporter.Close();
                return reporter;
            }
            return null;
        }

        /// <summary>
        /// Each Close removes its entry from Reporters through FormClosing, so this loop
        /// enumerates a copy of it.
        /// </summary>
        public static void CloseAll()
        {
            IProgressReporter reporter;
            foreach (var pr in new List<IProgressReporter>(Reporters.Values))
            {
                reporter = pr;
                reporter.Close();
            }
        }

        /// <summary>
        /// May start the host thread and create the reporter; title and description are set before
        /// the window is shown.
        /// </summary>
        public static IProgressReporter Show(string key, string title, string description)
        {
            var reporter = GetProgressByKey(key, true);
            if (reporter != null) { reporter.SetTitle(title); reporter.SetDescription(description); reporter.Show(); }
            return reporter;
        }

        public static IProgressReporter Show(string key)
        {
            var reporter = GetProgressByKey(key, true);
            return Show(reporter);
        }

        public static IProgressReporter Show(string key, int millisecondsDelay)
        {
            var reporter = GetProgressByKey(key, true);
            if (reporter != null) reporter.Show(millisecondsDelay);
            return reporter;
        }

        public static IProgressReporter Show(IProgressReporter reporter)
        {
            if (reporter != null) reporter.Show();
            return reporter;
        }

        public static IProgressReporter Show(IProgressReporter reporter, int millisecondsDelay)
        {
            if (reporter != null) reporter.Show(millisecondsDelay);
            return reporter;
        }


        /// <summary>
        /// Defaults: the reporter shows when the work starts and closes when it completes.
        /// </summary>
        public static IProgressReporter LinkToBW(string key, BackgroundWorker backgroundWorker)
        {
            return LinkToBW(key, backgroundWorker, false, false);
        }

        public static IProgressReporter LinkToBW(string key, BackgroundWorker backgroundWorker, bool dontShow, bool dontClose)
        {
            var reporter = GetProgressByKey(key, true);
            if (reporter != null)
            {
                // A cancel handler is attached only when the worker allows cancellation; it calls
                // CancelAsync.
                if (backgroundWorker.WorkerSupportsCancellation)
                    reporter.OnCancel += new EventHandler((sender, e) => backgroundWorker.CancelAsync());

                backgroundWorker.ProgressChanged += new ProgressChangedEventHandler((sender, e) =>
                                                                                     {
                                                                                         // ProgressPercentage is read as a value out of 100;
                                                                                         // ReportProgress(40, "Copying") sets progress to 40
                                                                                         // of 100 and the text to Copying.
                                                                                         reporter.SetProgress(e.ProgressPercentage, 100);

                                                                                         if (e.UserState != null)
                                                                                             // this has to be specifically used of a string ONLY otherwise
                                                                                             // the .ToString might return some other "description" than the actual string it holds
                                                                                             // some strings return "{}" for description, but are valid. .ToString returns the string's description instead.
                                                                                             if (e.UserState is string)
                                                                                                 reporter.SetProgressText(e.UserState.ToString());
                                                                                     } // method
                                                                                     ); // event

                if (!dontShow)
                    backgroundWorker.DoWork += new DoWorkEventHandler((sender, e) =>
                                                                      {
                                                                          reporter.Show();
                                                                      }

                                                                    ); // event

                if (!dontClose)
                    backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((sender, e) =>
                                                                                              {
                                                                                                  // Closing fires FormClosing, which drops the entry,
                                                                                                  // so a later call with the same key builds a new
                                                                                                  // reporter.
                                                                                                  reporter.Close();
                                                                                              }
                                                                                            ); // event
            }
            return reporter;
        }
    }
}
