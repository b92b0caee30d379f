using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CaldaRen
{
	/// <summary>
	/// Contract for a progress window that can host one nested reporter and record a cancel request
	/// from the user.
	/// </summary>
	public interface IProgressReporter
	{
		// Events
		event EventHandler OnCancel;
		event FormClosingEventHandler FormClosing;
        
		// Methods
        void SetProgressText(string latestProgress);
        void SetWindowText(string text);
        void SetTitle(string title); // Set title of the progress window
        void SetDescription(string description); // Description on the progress window
		void SetProgress(int value);
		void SetProgress(int value, int? maxValue);
		void SetProgressStyle(bool UseMarquee);
		void IncrementProgress(int value);
        void SetWindowAsMainProgress(bool value);
        
		void Show();
		void Show(int millisecondsDelay); // Auto shown after a delay
		void Hide();
		void Close();

        /// <summary>
        /// DetachSubProgressR takes no argument, so it removes whichever reporter is attached.
        /// </summary>
        IProgressReporter SubProgressR { get; }
        void AttachSubProgressR(IProgressReporter pr);
        void DetachSubProgressR();

		// Properties
		bool IsDisposed { get; }

		/// <summary>
		/// This only sets a flag; long-running work has to poll Canceled itself to stop.
		/// </summary>
		void Cancel(); // Mark the process as cancelled
		bool Canceled { get; } // Get the mark whether a process has been cancelled or not
		bool CancelEnabled { get; set; } // Enable the ability to cancel the process
        
        string ProgressText { get; } // The progress text that's displayed in the window
		int Progress { get; } // Progress bar current value
		int ProgressMax { get; } // Progress bar maximum value
		string Description { get; }
		string Title { get; } // Title of the window
		string WindowText { get; } // Text that's displayed on the window as window label
		bool ProgressMarquee { get; } // Enable Marquee style in the progress bar
	}
}



namespace CaldaRen
{
	// Interface
    public interface IReadOnlyIndexedCollection<TKey,TValue>
    {
        // Indexer :
		TValue this[TKey key] { get; }
        // Properties
        int Count { get; }

        // Methods
        System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey, TValue>> GetEnumerator();
        bool ContainsKey(TKey key);
        bool ContainsKeyInCapital(TKey key);
        System.Collections.Generic.ICollection<TKey> Keys { get; }
        string FindKeyInCapital(TKey key);
    }
}
