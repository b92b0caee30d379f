using System;

namespace CylaRen
{
    /// <summary>
    /// One line of the pendant's display: the text shown, and the text and time last sent to the
    /// pendant, so only changed lines are sent again.
    /// </summary>
    public class LCDLine
    {
        private string text = string.Empty;

        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; }
        }

        public string lastSentString = string.Empty;

        public DateTime lastSent = DateTime.MinValue;
    }
}
