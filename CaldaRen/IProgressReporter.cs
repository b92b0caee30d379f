/*
 * Contract for a Windows Forms progress display that shows a title, description, text and a bar,
 * switches to marquee style, raises events on cancel and on form closing, and can be shown,
 * hidden, closed and cancelled. Each setter pairs with a read-only property, and CancelEnabled is
 * the one readable and writable setting.
 */
using System;
using System.Windows.Forms;

namespace CaldaRen
{
  public interface IProgressReporter
  {
    event EventHandler OnCancel;
    event FormClosingEventHandler FormClosing;
    void SetProgressText(string latestProgress);
    void SetWindowText(string text);
    void SetTitle(string title);
    void SetDescription(string description);
    void SetProgress(Int32 value);
    void SetProgress(Int32 value, int? maxValue);
    void SetProgressStyle(bool UseMarquee);
    void IncrementProgress(Int32 value);
    void Show();
    void Show(int millisecondsDelay);
    void Hide();
    void Close();
    bool IsDisposed { get; }
    void Cancel();
    bool Canceled { get; }
    bool CancelEnabled { get; set; }
    string ProgressText { get; }
    Int32 Progress { get; }
    Int32 ProgressMax { get; }
    string Description { get; }
    string Title { get; }
    string WindowText { get; }
    bool ProgressMarquee { get; }
    void SetWindowAsMainProgress(bool value);
  }
}
