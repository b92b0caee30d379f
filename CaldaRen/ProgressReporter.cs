/*
 * Keeps named progress windows in a static dictionary, one per caller-chosen key. The windows are
 * created on a dedicated background thread that runs its own message loop around a hidden,
 * off-screen host form. GetProgressByKey starts that thread on demand and waits for the host's
 * window handle. It then re-invokes itself on the host thread, so each reporter is created there.
 * A reporter's FormClosing handler removes its key and stamps LastReporterClosed, which
 * DisableDelays reads. The Set and Increment helpers only act on an existing reporter, while Show
 * and LinkToBW create one when needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;

namespace CaldaRen
{
    public static class ProgressReporter
    {
        /// <summary>
        /// The thread running RunMessageLoop. It is replaced whenever it is null or no longer
        /// alive.
        /// </summary>
        private static System.Threading.Thread UIThread = null;
        /// <summary>
        /// The host form owned by UIThread. Other threads use its handle and Invoke to run reporter
        /// creation on that thread.
        /// </summary>
        public static Form ProgressHost = null;
        private static bool FDisableDelays;
        /// <summary>
        /// The flag is cleared on read once more than a minute has passed since the last reporter
        /// closed. Example: set to true, it reads true 30 seconds after a close but false 90
        /// seconds after. With LastReporterClosed still at MinValue, a read always returns false.
        /// </summary>
        public static bool DisableDelays {
            get
            {
                if ((DateTime.Now - LastReporterClosed).TotalMinutes > 1)
                    FDisableDelays = false;
                return FDisableDelays;
            }
            set { FDisableDelays = value; }
        }
        public static DateTime LastReporterClosed = DateTime.MinValue;
        static Type ReporterType = null;
        /// <summary>
        /// At most one reporter per key. Entries are added during creation on the host thread and
        /// removed by each reporter's FormClosing handler.
        /// </summary>
        private static Dictionary<string, IProgressReporter> FAllReporters = 
            new Dictionary<string, IProgressReporter>();
        /// <summary>
        /// The progress window type, the program's own ProgressForm, cached on first use.
        /// </summary>
        public static bool RetrieveReporterType()
        {
            if (ReporterType == null)
            {
                ReporterType = typeof(ProgressForm);
                return ReporterType != null;
            }
            return true;
        }

        /// <summary>
        /// Runs on UIThread. It creates a 1x1 host placed off-screen and hides and minimizes it
        /// once loaded. It then runs a message loop until the host closes. It needs at least one
        /// entry in Application.OpenForms, and the host closes when that first open form closes.
        /// </summary>
        static private void RunMessageLoop()
        {
            ProgressHost = new Form();
            ProgressHost.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ProgressHost.ShowInTaskbar = false;
            ProgressHost.StartPosition = FormStartPosition.Manual;
            ProgressHost.Location = new System.Drawing.Point(-2000, -2000);
            ProgressHost.Size = new System.Drawing.Size(1, 1);
            ProgressHost.Load += (a, e) =>
                {
                    ProgressHost.Hide();
                    ProgressHost.WindowState = FormWindowState.Minimized;
                };
            Application.OpenForms[0].FormClosed += (a, e) =>
                {
                    if (ProgressHost.IsHandleCreated && !ProgressHost.IsDisposed && !ProgressHost.Disposing)
                    {
                        // The FormClosed handler runs on the main form's thread, so closing the
                        // host is marshalled to the host's own thread.
                        ProgressHost.Invoke(new Action(ProgressHost.Close));
                    }
                };
            Application.Run(ProgressHost);
        }

        /// <summary>
        /// A live stored reporter is returned as is. With create false, a missing key gives null,
        /// and a stored reporter is returned even if disposed. With create true, a missing or
        /// disposed one is replaced by a new window.
        /// </summary>
        public static IProgressReporter GetProgressByKey(string key, bool create)
        {
            IProgressReporter result = null;
            if (FAllReporters.ContainsKey(key))
                result = FAllReporters[key];
            if ((result == null) || result.IsDisposed)
            {
                if (create && RetrieveReporterType())
                {
                    // Serializes the check-and-start of the message-loop thread, so concurrent
                    // callers start it at most once.
                    lock ("ProgressReporter")
                    {
                        // The loop ends when the first open form closes; a later reporter
                        // starts a new one.
                        if (UIThread == null || !UIThread.IsAlive)
                        {
                            // Cleared so the waits below look for the new thread's host rather
                            // than an earlier, closed one.
                            ProgressHost = null;
                            UIThread = new System.Threading.Thread(RunMessageLoop);
                            UIThread.Name = "TitularProgressReporterThread";
                            UIThread.IsBackground = true;
                            if (!UIThread.IsAlive)
                                UIThread.Start();
                            // Polls ten times at 100 ms, about one second, for the host's handle.
                            // Join on the current thread just waits out each interval.
                            for (int i = 0; i < 10; i++) //wait up to 1s for Windows Form handle creation
                            {
                                if ((ProgressHost != null) && ProgressHost.IsHandleCreated)
                                    break;
                                System.Threading.Thread.CurrentThread.Join(100);
                            }
                        }
                    }

                    while (ProgressHost == null || !ProgressHost.IsHandleCreated) System.Threading.Thread.Sleep(1);
                    // From any other thread, the call is repeated on the host thread, which
                    // rechecks the dictionary and creates the form there. That form then belongs
                    // to the host's message loop.
                    if (ProgressHost.InvokeRequired)
                        return ProgressHost.Invoke(new Func<string, bool, IProgressReporter>(GetProgressByKey), key, create) as IProgressReporter;

                    result =  Activator.CreateInstance(ReporterType) as IProgressReporter;
                    // Closing forgets the key, so the next call with create true builds a fresh
                    // window. It also records the time for DisableDelays.
                    result.FormClosing += (a, e) =>
                        {
                            if (ProgressReporter.FAllReporters.ContainsKey(key))
                                ProgressReporter.FAllReporters.Remove(key);
                            LastReporterClosed = DateTime.Now;
                        };
                    // Overwrites a disposed entry left under the same key.
                    if (FAllReporters.ContainsKey(key))
                        FAllReporters[key] = result;
                    else
                        FAllReporters.Add(key, result);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Never creates a window; it does nothing and returns null when the key has no reporter.
        /// The other setters below follow the same pattern.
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
            if (reporter != null) 
                reporter.SetTitle(title);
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
            if (reporter != null)
                reporter.SetDescription(title);
            return reporter;
        }
        public static IProgressReporter SetProgress(string key, int value)
        {
            return SetProgress(key, value, null);
        }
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
        /// Does not touch the dictionary itself; the entry is removed by the reporter's FormClosing
        /// handler. A missing key returns null.
        /// </summary>
        public static IProgressReporter Close(string key)
        {
            if (FAllReporters.ContainsKey(key))
            {
                IProgressReporter reporter = FAllReporters[key];
                if (reporter != null)
                   reporter.Close();
                return reporter;
            }
            else return null;
        }
        public static void CloseAll()
        {
            // Iterates over a copy, because each Close can fire FormClosing, which removes entries
            // from the dictionary.
            foreach (var p in FAllReporters.Values.ToList())
            {
                p.Close();
            }
        }
        public static IProgressReporter Show(string key, string title, string description)
        {
            var reporter = GetProgressByKey(key, true);
            if (reporter != null) {
                reporter.SetTitle(title);
                reporter.SetDescription(description);
                reporter.Show();
            }
            return reporter;
        }
        public static IProgressReporter Show(string key)
        {
            var reporter = GetProgressByKey(key, true);
            return Show(reporter);
        }
        /// <summary>
        /// The delay is passed to the reporter's own Show overload unchanged.
        /// </summary>
        public static IProgressReporter Show(string key, int millisecondsDelay)
        {
            var reporter = GetProgressByKey(key, true);
            if (reporter != null) reporter.Show(millisecondsDelay);
            return reporter;
        }
        public static IProgressReporter Show(IProgressReporter reporter)
        {
            if (reporter != null)
            {
                reporter.Show();
            }
            return reporter;
        }
        public static IProgressReporter Show(IProgressReporter reporter, int millisecondsDelay)
        {
            if (reporter != null)
            {
                reporter.Show(millisecondsDelay);
            }
            return reporter;
        }
        public static IProgressReporter LinkToBW(string key, System.ComponentModel.BackgroundWorker backgroundWorker)
        {
            return ProgressReporter.LinkToBW(key, backgroundWorker, false, false);
        }
        /// <summary>
        /// Handlers are attached on every call, so linking the same worker twice attaches them
        /// twice. Cancel is wired only when the worker supports cancellation, since CancelAsync
        /// throws otherwise. Progress percentages are shown against a maximum of 100, and only
        /// string UserState values become progress text. Show runs inside DoWork on the worker's
        /// background thread, and Close runs from RunWorkerCompleted.
        /// </summary>
        public static IProgressReporter LinkToBW(string key, System.ComponentModel.BackgroundWorker backgroundWorker, 
            bool dontShow, bool dontClose)
        {
            IProgressReporter reporter = GetProgressByKey(key, true);
            if (reporter != null)
            {
                if (backgroundWorker.WorkerSupportsCancellation)
                    reporter.OnCancel += (a, e) =>
                        {
                            backgroundWorker.CancelAsync();
                        };

                backgroundWorker.ProgressChanged += (a, e) =>
                    {
                        reporter.SetProgress(e.ProgressPercentage, 100);
                        if (e.UserState != null)
                            if (e.UserState is string)
                                reporter.SetProgressText(e.UserState.ToString());
                    };

                if (!dontShow)
                    backgroundWorker.DoWork += (a, e) =>
                        {
                            reporter.Show();
                        };

                if (!dontClose)
                    backgroundWorker.RunWorkerCompleted += (a, e) =>
                        {
                            reporter.Close();
                        };
            }
            return reporter;
        }
    }
}
