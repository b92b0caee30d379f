using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using ArtMessageBox;

namespace CylaRen
{
    /// <summary>
    /// The command language of the pendant's keys, the accessories, the tool heads and the tool
    /// changer. A command text holds one statement per line; a line starts with a keyword
    /// (below) or is sent to the controller as it stands, after ConvertKeyWords.
    /// </summary>
    public static partial class Parser
    {
        /// <summary>
        /// The keywords, as GETCOMMANDS lists them.
        /// </summary>
        public static readonly string[] Commands =
        {
            "JOG axis distance    move an axis by a distance",
            "JOGTO axis position  move an axis to a position",
            "STOP [axis]          stop an axis, or every motion",
            "ZERO axis            make the axis position the work zero",
            "HOME                 home the machine",
            "GOHOME               lift and go to the work zero",
            "PARK                 lift and go to the park place",
            "WAIT seconds         wait",
            "LCD line text        write a pendant display line",
            "MENU id              show a pendant menu",
            "REPEAT commands      run the commands again and again while held",
            "ENDREPEAT            stop repeating",
            "MP + byte lines      send the bytes as one controller message",
            ArtMacro.CodeBlock.Trim() + " text          send text to the program buffer",
            "GETCOMMANDS          this list",
        };

        /// <summary>
        /// Runs the statements of inString in order and returns the result of the last one: the
        /// text sent to the controller, or the command list for GETCOMMANDS. A REPEAT line hands
        /// the rest of the text to the repeat thread; the repeat thread itself parses with
        /// ignoreRepeat, so it runs the repeated commands instead.
        /// </summary>
        public static object Parse(string inString, bool ignoreRepeat)
        {
            if (string.IsNullOrEmpty(inString))
                return null;

            object result = null;
            string[] lines = inString.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0)
                    continue;
                string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                string keyword = words[0].ToUpperInvariant();
                MachController mc = MachController.I;

                switch (keyword)
                {
                    case "REPEAT":
                        string repeated = line.Substring(words[0].Length).Trim();
                        for (int j = i + 1; j < lines.Length; j++)
                            repeated += Environment.NewLine + lines[j];
                        if (ignoreRepeat)
                            return Parse(repeated, true);
                        StartRepeat();
                        repeatCommands = repeated;
                        return Parse(repeated, true);
                    case "ENDREPEAT":
                        repeatCommands = string.Empty;
                        break;
                    case "GETCOMMANDS":
                        result = string.Join(Environment.NewLine, Commands);
                        if (!ignoreRepeat)
                            MessageBoxEx.Show((string)result, "GETCOMMANDS");
                        break;
                    case "MP":
                        // The following lines up to the first that is no byte value are one message.
                        StringBuilder packet = new StringBuilder();
                        int value;
                        while (i + 1 < lines.Length && int.TryParse(lines[i + 1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) && value >= 0 && value < 256)
                        {
                            packet.Append((char)value);
                            i++;
                        }
                        if (mc != null)
                            mc.SendCommand(packet.ToString());
                        result = packet.ToString();
                        break;
                    case "JOG":
                    case "JOGTO":
                        if (mc == null || words.Length < 3)
                            break;
                        AxisType axis = Functions.StringToAxis(words[1]);
                        double distance = Number(words[2]);
                        if (keyword == "JOG")
                        {
                            Motor motor = mc.getPrimaryMotorByAxis(axis);
                            if (motor == null)
                                break;
                            distance += motor.UserPosition;
                        }
                        result = string.Join(string.Empty, mc.JogAxisto(distance, axis));
                        break;
                    case "STOP":
                        if (mc == null)
                            break;
                        if (words.Length > 1)
                            mc.JogAxisStop(Functions.StringToAxis(words[1]));
                        else
                            mc.abortAll();
                        break;
                    case "ZERO":
                        if (mc != null && words.Length > 1)
                            mc.Axisequ0(Functions.StringToAxis(words[1]));
                        break;
                    case "HOME":
                        if (mc != null)
                            mc.AutoHome();
                        break;
                    case "GOHOME":
                        if (mc != null)
                            mc.GoHome();
                        break;
                    case "PARK":
                        if (mc != null)
                            mc.GoPark();
                        break;
                    case "WAIT":
                        if (mc != null && words.Length > 1)
                            mc.Wait(Number(words[1]), true);
                        break;
                    case "LCD":
                        if (Pendant.Instance != null && words.Length > 1)
                        {
                            string text = line.Substring(line.IndexOf(words[1], words[0].Length) + words[1].Length).Trim();
                            Pendant.Instance.setLCD((int)Number(words[1]), ConvertKeyWords(text));
                        }
                        break;
                    case "MENU":
                        if (Pendant.Instance != null && words.Length > 1)
                            Pendant.Instance.goToMenuID(words[1]);
                        break;
                    default:
                        if (line.StartsWith(ArtMacro.CodeBlock, StringComparison.OrdinalIgnoreCase))
                        {
                            result = ConvertKeyWords(line.Substring(ArtMacro.CodeBlock.Length).Trim());
                            if (mc != null)
                                mc.SendCode((string)result);
                        }
                        else
                        {
                            result = ConvertKeyWords(line);
                            if (mc != null)
                                mc.SendCommand((string)result);
                        }
                        break;
                }
            }
            return result;
        }

        private static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Starts the repeat thread the first time a command repeats.
        /// </summary>
        private static void StartRepeat()
        {
            if (repeatTimer != null)
                return;
            repeatTimer = new Thread(new ThreadStart(repeatTimerAction));
            repeatTimer.IsBackground = true;
            repeatTimer.Start();
        }
    }
}
