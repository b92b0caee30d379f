/*
 * Expands placeholder keywords in command text with live values from the machine controller, the
 * newest message box and the file dialog, and runs a loop that keeps re-parsing a stored command
 * string. Setting repeatCommands resets the loop's delay to 1000 ms, and repeatTimerAction then
 * parses that string with ignoreRepeat set to true, halving the delay after each pass down to a
 * floor of 50 ms. While the string is empty the loop idles. ConvertKeyWords expands at most one
 * keyword family per call, picked in a fixed order of priority.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CydeDor;
using System.Text.RegularExpressions;
using ArtTouch;
using ArtMessageBox;
using System.Threading;
using ArtDC;
using ArtXML;
using System.IO;

namespace CylaRen
{
	public static partial class Parser
	{
		#region MachController Variables

		// Variables for interface commands
        public static Thread repeatTimer;
        /// <summary>
        /// Any assignment, even of the same text, restarts the delay at 1000 ms, so a newly set
        /// repeat starts slowly again.
        /// </summary>
        public static string repeatCommands { get { return repeatCommandsVar; } set { repeatCommandsVar = value; repeatTimerTimeVar = 1000; } }
        private static string repeatCommandsVar = string.Empty;
        private static int repeatTimerTimeVar = 1000;

		#endregion // End of MachController Variables

        #region Parser Commands

        /// <summary>
        /// These overloads all end in Parse(string, bool), and ignoreRepeat is false unless given.
        /// </summary>
        public static object Parse(pstring inString) { return Parse((string)inString); }
		public static object Parse(pstring inString, bool ignoreRepeat) { return Parse((string)inString, ignoreRepeat); }
		public static object Parse(string inString) { return Parse(inString, false); }

		public static string ConvertKeyWords(string inString)
		{
            // With no controller the text comes back unchanged, even if it holds message box or
            // dialog keywords.
            if (MachController.I == null) return inString;
			string replacement = string.Empty;
			string interStr = inString;
			// The uppercase copy is used only to detect keywords, and each replacement runs on the
			// original text with IgnoreCase.
			string unitStr = inString.ToUpper();
			// For "g01.maxaccel", group 1 is "G01", which picks the axis; a maximum acceleration
			// of 2.5 is written as "2.500".
			MatchCollection m = Regex.Matches(unitStr, "(G\\d\\d).MAXACCEL");
			// If any axis token matches, the message box and dialog branches are skipped for this
			// call.
			if(m.Count > 0)
			{
				foreach(Match x in m)
				{
					AxisType axisType = Functions.StringToAxis(x.Groups[1].Value);
                    Motor plotterMotor = MachController.I.getPrimaryMotorByAxis(axisType);
					// Replaced with the primary motor's maximum acceleration, to three decimals.
					interStr = Regex.Replace(interStr, x.Groups[0].Value, plotterMotor.MaximumAcceleration.ToString("f3"), RegexOptions.IgnoreCase);
				}
			}
            else if (unitStr.Contains("MBMESSAGE"))
            {
                // The keyword is only replaced when at least one message box instance exists, and
                // the newest one is used.
                if (MessageBoxEx.Instances.Count == 0) return interStr;
                DynMessageBox MB = MessageBoxEx.Instances.Last();
                replacement = MB.Message;
                interStr = Regex.Replace(inString, "MBMESSAGE", replacement, RegexOptions.IgnoreCase);
            }
            else if(unitStr.Contains("MBBUTTONS"))
            {
                if (MessageBoxEx.Instances.Count == 0) return interStr;
                DynMessageBox MB = MessageBoxEx.Instances.Last();
                // With more than three buttons the replacement stays empty, so the keyword is
                // removed.
                if (MB.ButtonText.Length == 0) replacement = "undefined";
                else if (MB.ButtonText.Length == 1) replacement = MB.ButtonText[0];
                else if (MB.ButtonText.Length == 2) replacement = Pendant.Instance.MakeCombinedLine(MB.ButtonText[0], MB.ButtonText[1], string.Empty);
                else if (MB.ButtonText.Length == 3) replacement = Pendant.Instance.MakeCombinedLine(MB.ButtonText[0], MB.ButtonText[1], MB.ButtonText[2]);
                interStr = Regex.Replace(inString, "MBBUTTONS", replacement, RegexOptions.IgnoreCase);
            }
            else if(unitStr.Contains("DFERROR"))
            {
                // With no dialog or file info, the keyword is replaced with an empty string.
                if (DynFileDialog.Instance != null && DynFileDialog.Instance.FileInfo != null)
                    replacement = DynFileDialog.Instance.FileInfo.ShortFileName;
                interStr = Regex.Replace(inString, "DFERROR", replacement, RegexOptions.IgnoreCase);
            }
            else if (unitStr.Contains("DFFOLDER"))
            {
                if (DynFileDialog.Instance != null)
                {
                    string folder = DynFileDialog.Instance.SelectedDirectory;
                    // This drops the last path segment, so "C:\Jobs\Part" becomes "C:\Jobs".
                    folder = folder.Substring(0, folder.LastIndexOfAny(new char[] { '\\', '/' }));
                    folder = folder.Trim(new char[] { '\\', '/' });
                    interStr = folder;
                    // With a width of 10, "C:\Jobs\Customer" (16 characters) has a last segment of
                    // 8, which fits, so the right-most 10 characters "s\Customer" are shown.
                    if (folder.Length > Pendant.Instance.CharactersWide)
                    {
                        string[] split = folder.Split(new char[] { '\\', '/' });
                        if (split.Last().Length > Pendant.Instance.CharactersWide)
                            interStr = split.Last().Substring(0, Pendant.Instance.CharactersWide);
                        else
                            interStr = folder.Substring(folder.Length - Pendant.Instance.CharactersWide, Pendant.Instance.CharactersWide);
                    }
                    replacement = interStr;
                }
                interStr = Regex.Replace(inString, "DFFOLDER", replacement, RegexOptions.IgnoreCase);
            }
            else if (unitStr.Contains("DFDRIVE"))
            {
                if(DynFileDialog.Instance != null)
                    replacement = DynFileDialog.Instance.SelectedDrive;
                interStr = Regex.Replace(inString, "DFDRIVE", replacement, RegexOptions.IgnoreCase);
            }
            else if (unitStr.Contains("DFFILTER"))
            {
                if (DynFileDialog.Instance != null)
                    replacement = DynFileDialog.Instance.SelectedFilterKey;
                interStr = Regex.Replace(inString, "DFFILTER", replacement, RegexOptions.IgnoreCase);
            }

			return interStr;
		}

        /// <summary>
        /// This loop never returns.
        /// </summary>
        public static void repeatTimerAction()
        {
            while (true)
            {
                if (repeatCommands == string.Empty)
                {
                    // The delay is reset while idle, so the next commands start at 1000 ms.
                    repeatTimerTimeVar = 1000;
                    while (repeatCommands == string.Empty) Thread.Sleep(300);
                }
                else
                {
                    Parse(repeatCommands, true);

                    // The sleeps after each parse run 500, 250, 125, 62, 50 and then stay at 50
                    // ms.
                    repeatTimerTimeVar = Math.Max(50, (int)(repeatTimerTimeVar * 0.5));
                }
                Thread.Sleep(repeatTimerTimeVar);
            }
        }

        #endregion // End of Parser Commands

	}
}
