using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaldaRen
{
    /// <summary>
    /// The progress window ProgressReporter creates for each key: title, description, progress
    /// text and bar, and a Cancel button. Every member may be called from any thread; the work is
    /// done on the thread that owns the window.
    /// </summary>
    public class ProgressForm : Form, IProgressReporter
    {
        private readonly Label labelTitle = new Label();
        private readonly Label labelDescription = new Label();
        private readonly Label labelProgress = new Label();
        private readonly ProgressBar progressBar = new ProgressBar();
        private readonly Button buttonCancel = new Button();
        private readonly Timer showTimer = new Timer();
        private IProgressReporter subProgress;
        private bool canceled;
        private bool mainProgress;

        public event EventHandler OnCancel;

        public ProgressForm()
        {
            Text = string.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ControlBox = false;
            TopMost = true;
            ClientSize = new Size(400, 150);

            labelTitle.Font = new Font(Font, FontStyle.Bold);
            labelTitle.SetBounds(12, 10, 376, 20);
            labelDescription.SetBounds(12, 32, 376, 20);
            labelProgress.SetBounds(12, 54, 376, 20);
            progressBar.SetBounds(12, 78, 376, 22);
            buttonCancel.Text = "Cancel";
            buttonCancel.SetBounds(313, 112, 75, 25);
            buttonCancel.Enabled = false;
            buttonCancel.Click += (s, e) => Cancel();
            Controls.AddRange(new Control[] { labelTitle, labelDescription, labelProgress, progressBar, buttonCancel });

            showTimer.Tick += (s, e) =>
                {
                    showTimer.Stop();
                    if (!IsDisposed)
                        base.Show();
                };
            // Created on the reporter thread: the handle is made here so that calls from other
            // threads can be marshalled to it at once.
            CreateHandle();
        }

        private void OnOwner(Action action)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
                Invoke(action);
            else
                action();
        }

        public void SetProgressText(string latestProgress)
        {
            OnOwner(() => labelProgress.Text = latestProgress);
        }

        public void SetWindowText(string text)
        {
            OnOwner(() => Text = text);
        }

        public void SetTitle(string title)
        {
            OnOwner(() => labelTitle.Text = title);
        }

        public void SetDescription(string description)
        {
            OnOwner(() => labelDescription.Text = description);
        }

        public void SetProgress(int value)
        {
            SetProgress(value, null);
        }

        public void SetProgress(int value, int? maxValue)
        {
            OnOwner(() =>
                {
                    if (maxValue.HasValue)
                        progressBar.Maximum = Math.Max(progressBar.Minimum, maxValue.Value);
                    progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, value));
                });
        }

        public void SetProgressStyle(bool UseMarquee)
        {
            OnOwner(() => progressBar.Style = UseMarquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks);
        }

        public void IncrementProgress(int value)
        {
            OnOwner(() => progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, progressBar.Value + value)));
        }

        /// <summary>
        /// The main progress window of a job stays on top of the others.
        /// </summary>
        public void SetWindowAsMainProgress(bool value)
        {
            OnOwner(() =>
                {
                    mainProgress = value;
                    TopMost = value;
                });
        }

        public new void Show()
        {
            OnOwner(() =>
                {
                    showTimer.Stop();
                    base.Show();
                });
        }

        /// <summary>
        /// Shows the window after the delay, unless it is closed before; with
        /// ProgressReporter.DisableDelays it shows at once.
        /// </summary>
        public void Show(int millisecondsDelay)
        {
            if (millisecondsDelay <= 0 || ProgressReporter.DisableDelays)
            {
                Show();
                return;
            }
            OnOwner(() =>
                {
                    showTimer.Interval = millisecondsDelay;
                    showTimer.Start();
                });
        }

        public new void Hide()
        {
            OnOwner(() =>
                {
                    showTimer.Stop();
                    base.Hide();
                });
        }

        public new void Close()
        {
            OnOwner(() =>
                {
                    showTimer.Stop();
                    base.Close();
                    // A window never shown is not disposed by Close.
                    if (!IsDisposed)
                        Dispose();
                });
        }

        public IProgressReporter SubProgressR
        {
            get { return subProgress; }
        }

        public void AttachSubProgressR(IProgressReporter pr)
        {
            subProgress = pr;
        }

        public void DetachSubProgressR()
        {
            subProgress = null;
        }

        /// <summary>
        /// Marks the process cancelled, the attached sub-progress too, and raises OnCancel.
        /// </summary>
        public void Cancel()
        {
            canceled = true;
            if (subProgress != null)
                subProgress.Cancel();
            if (OnCancel != null)
                OnCancel(this, EventArgs.Empty);
        }

        public bool Canceled
        {
            get { return canceled; }
        }

        public bool CancelEnabled
        {
            get { return buttonCancel.Enabled; }
            set { OnOwner(() => buttonCancel.Enabled = value); }
        }

        public string ProgressText
        {
            get { return labelProgress.Text; }
        }

        public int Progress
        {
            get { return progressBar.Value; }
        }

        public int ProgressMax
        {
            get { return progressBar.Maximum; }
        }

        public string Description
        {
            get { return labelDescription.Text; }
        }

        public string Title
        {
            get { return labelTitle.Text; }
        }

        public string WindowText
        {
            get { return Text; }
        }

        public bool ProgressMarquee
        {
            get { return progressBar.Style == ProgressBarStyle.Marquee; }
        }
    }
}
