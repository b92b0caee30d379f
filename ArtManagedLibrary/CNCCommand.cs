/*
 * Turns one line of CNC program text into a typed command object, writes it back as text, and
 * works out the points a motion command moves to. ParseCNCCommand first checks for material,
 * thickness and sheet size settings. It then blanks out parenthesized comments and tries the G
 * code pattern, then a feed-only pattern, then a general letter-and-number pattern. GetCommandText
 * rebuilds text from the typed fields, and ToString, Equals and GetHashCode all depend on that
 * text. Two statics are shared by every instance: NUMDIGITS, which sets the number of decimals
 * written, and lastCode, which each G code parse updates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using CydeDor;

namespace ArtManagedLibrary {
	public class CNCCommand {
		/// <summary>
		/// Changing this at runtime changes the text of every command, so two commands that used to
		/// be Equal can stop being equal, and their hash codes change as well.
		/// </summary>
		public static int NUMDIGITS = 2;
		// Returns a text representation of the command that can be restored with CNCCommand.ParseCNCCommand(text);
		public string GetCommandText() {
			// The output uses the same markers that ParseCNCCommand's patterns look for, such as
			// "<" before each axis and "Mat <...>", so the text can be parsed back.
			switch (CommandType) {
				case CNCCommandTypeEnum.None:
					return string.Empty;
				case CNCCommandTypeEnum.Comment:
				{
					StringBuilder sb = new StringBuilder("(");
					AppendParameterText(sb);
					sb.Append(')');
					return sb.ToString();
				}
				case CNCCommandTypeEnum.GCode:
				{
					// For example, G 1 with X=5 and F=100 gives "<G1 <X 5.00 <F100". Axes are
					// written in the fixed X, Y, Z, I, J, F order that the G code pattern
					// requires.
					StringBuilder sb = new StringBuilder("<G");
					sb.Append(PrimaryCodeNumber);
					if (X.HasValue) sb.Append(" <X " + ConvertDoubleToCode(X.Value));
					if (Y.HasValue) sb.Append(" <Y " + ConvertDoubleToCode(Y.Value));
					if (Z.HasValue) sb.Append(" <Z " + ConvertDoubleToCode(Z.Value));
					if (ArcCenterI.HasValue) sb.Append(" <I " + ConvertDoubleToCode(ArcCenterI.Value));
					if (ArcCenterJ.HasValue) sb.Append(" <J " + ConvertDoubleToCode(ArcCenterJ.Value));
					// The feed rate is written with full invariant-culture precision and is not
					// rounded to NUMDIGITS.
					if (FeedRate.HasValue) sb.Append(" <F" + FeedRate.Value.ToString(CultureInfo.InvariantCulture));
					return sb.ToString();
				}
				case CNCCommandTypeEnum.MCode:
					return GetCommandText("M");
				case CNCCommandTypeEnum.FCode:
					return GetCommandText("F");
				case CNCCommandTypeEnum.GeneralCode:
					return GetCommandText(CodeLetter);
				case CNCCommandTypeEnum.MaterialSetting:
					return "Mat <" + Material + ">";
				case CNCCommandTypeEnum.ThicknessSetting:
					return "Thick <" + Thickness + ">";
				case CNCCommandTypeEnum.SheetSizeSetting:
					// String concatenation formats these doubles with the current culture, which
					// matches the current-culture TryParse that reads them back.
					return "Size <" + Width + ":" + Height + ">";
				case CNCCommandTypeEnum.InvalidCommand:
					return Text;
				default:
					throw new NotImplementedException();
			}
		}

		// Returns a string representation of a command with the text 'codeLetter' and the parameters of this command.
		private string GetCommandText(string codeLetter) {
			// For example, letter "M" with number "30" and no parameters builds "M30 ", and Trim
			// reduces it to "M30". A null number writes only the letter.
			StringBuilder sb = new StringBuilder(codeLetter);
			if (PrimaryCodeNumber != null)
				sb.Append(PrimaryCodeNumber);
			sb.Append(' ');
			AppendParameterText(sb);
			return sb.ToString().Trim();
		}

		// Appends a string representation of the parameters separated by ' ' to the provided StringBuilder.
		private void AppendParameterText(StringBuilder sb) {
			// Null entries are removed from the Parameters list itself, so calling this method
			// changes the command.
			if (Parameters.Count > 0) {
				for (int i = Parameters.Count - 1; i >= 0; --i)
					if (Parameters[i] == null)
						Parameters.RemoveAt(i);
				if (Parameters.Count == 0)
					return;
				// Only the first parameter gets backslash and quote escaping, which matches the
				// escape handling in the ParseCNCCommand scanner.
				if (Parameters[0] is string) {
					sb.Append('\"');
					foreach(char c in (string)Parameters[0])
						switch (c) {
							case '\\': sb.Append(@"\\"); break;
							case '\"': sb.Append("\\\""); break;
							default: sb.Append(c); break;
						}
					sb.Append('\"');
				} else if (Parameters[0] is double)
					sb.Append(ConvertDoubleToCode((double)Parameters[0]));
				else
					sb.Append(Parameters[0].ToString());
				// A nested CNCCommand is followed by a single space, and every other parameter by
				// ", ". For example, ["a", 1.5] with NUMDIGITS 2 gives "\"a\", 1.50".
				bool lastWasCNCCommand = Parameters[0] is CNCCommand;
				for (int i = 1; i < Parameters.Count; ++i) {
					if (lastWasCNCCommand)
						sb.Append(' ');
					else
						sb.Append(", ");
					if (Parameters[i] is string) {
						sb.Append('\"');
						sb.Append(Parameters[i]);
						sb.Append('\"');
					} else if (Parameters[i] is double)
						sb.Append(ConvertDoubleToCode((double)Parameters[i]));
					else
						sb.Append(Parameters[i].ToString());
					lastWasCNCCommand = Parameters[i] is CNCCommand;
				}
			}
		}

		// Converts a double to the string representation that it will have after being round tripped (including the appropriate number of rounding digits).
		static string ConvertDoubleToCode(double value) {
			// A negative NUMDIGITS writes the default double text. Otherwise a fixed number of
			// decimals is written: with 2, 3.14159 becomes "3.14" and 2 becomes "2.00". This uses the
			// invariant culture, as ParseCNCCommand reads G code and feed values with it.
			if (NUMDIGITS < 0)
				return value.ToString(CultureInfo.InvariantCulture);
			return string.Format(CultureInfo.InvariantCulture, "{0:F" + NUMDIGITS + "}", value);
		}

		/// <summary>
		/// For each axis, a missing value keeps the current position. A given value is first
		/// multiplied by 25.4 when inches is set, then added to pos when relative is set. For
		/// example, pos.X=10 and X=1 in inches with relative set gives 35.4.
		/// </summary>
		internal DPoint3D GetTargetPoint(DPoint3D pos, bool relative, bool inches) {
			double x, y, z;
			if (this.X.HasValue) {
				x = this.X.Value;
				if (inches)
					x *= 25.4;
				if (relative)
					x += pos.X;
			} else
				x = pos.X;
			if (this.Y.HasValue) {
				y = this.Y.Value;
				if (inches)
					y *= 25.4;
				if (relative)
					y += pos.Y;
			} else
				y = pos.Y;
			if (this.Z.HasValue) {
				z = this.Z.Value;
				if (inches)
					z *= 25.4;
				if (relative)
					z += pos.Z;
			} else
				z = pos.Z;
			return new DPoint3D(x, y, z);
		}

		internal DPoint2D GetTargetPoint2D(DPoint3D pos, bool relative, bool inches) {
			double i, j;
			if (this.ArcCenterI.HasValue) {
				i = this.ArcCenterI.Value;
				if (inches)
					i *= 25.4;
				if (relative)
					i += pos.X;
			} else
				i = pos.X;
			if (this.ArcCenterJ.HasValue) {
				j = this.ArcCenterJ.Value;
				if (inches)
					j *= 25.4;
				if (relative)
					j += pos.Y;
			} else
				j = pos.Y;
			return new DPoint2D(i, j);
		}

		/// <summary>
		/// An invalid command returns a backslash followed by its stored text, which Equals and
		/// GetHashCode both go through.
		/// </summary>
		public override string ToString() {
			if (CommandType == CNCCommandTypeEnum.InvalidCommand) {
				return @"\" + Text;
			} else {
				return GetCommandText();
			}
		}

		/// <summary>
		/// Two commands are equal when their text forms match, so fields that the text leaves out,
		/// or rounds, do not count. For example, with NUMDIGITS 2, X values of 1.001 and 1.004 are
		/// equal.
		/// </summary>
		public override bool Equals(object obj) {
			CNCCommand other = obj as CNCCommand;
			if (other == null) {
				return base.Equals(obj);
			} else {
				return ToString() == other.ToString();
			}
		}

		/// <summary>
		/// The hash comes from the same text as Equals, so it stays consistent with it. The hash
		/// follows the current fields and changes when they change.
		/// </summary>
		public override int GetHashCode() {
			string text = ToString();
			if (text != null) {
				return text.GetHashCode();
			} else {
				return string.Empty.GetHashCode();
			}
		}

		/// <summary>
		/// The setting patterns are tried on the raw line, before comments are removed, and they
		/// are not anchored, so a match anywhere in the line wins.
		/// </summary>
		public static CNCCommand ParseCNCCommand(string command)
		{
			string originalCommand = command;

			// The greedy group keeps trailing spaces: "Mat < Steel >" gives Material "Steel ".
			Regex rexMat = new Regex(@"Mat\s*<\s*(?<Material>.*)\s*>");
			if (rexMat.IsMatch(command))
			{
				string material = rexMat.Match(command).Groups["Material"].Value;
				CNCCommand result = new CNCCommand();
				result.CommandType = CNCCommandTypeEnum.MaterialSetting;
				result.Material = material;
				return result;
			}

			Regex rexThick = new Regex(@"Thick\s*<\s*(?<thick>.*)\s*>");
			if(rexThick.IsMatch(command))
			{
				string thickness = rexThick.Match(command).Groups["thick"].Value;
				double thicknessd;
				// Uses the current culture, unlike the invariant culture used for the G code
				// values further down.
				if(double.TryParse(thickness,out thicknessd))
				{
					CNCCommand result = new CNCCommand();
					result.CommandType = CNCCommandTypeEnum.ThicknessSetting;
					result.Thickness = thicknessd;
					return result;
				}
				else
				{
					return InvalidCommand(command);
				}
			}

			// Both groups are greedy, so width runs to the last ':' before the last '>'.
			Regex sizeRex = new Regex(@"Size\s*<\s*(?<width>.*):(?<height>.*)\s*>");
			if(sizeRex.IsMatch(command))
			{
				Match match = sizeRex.Match(command);
				string width = match.Groups["width"].Value;
				string height = match.Groups["height"].Value;
				double widthnum,heightnum;
				if(double.TryParse(width,out widthnum) && double.TryParse(height,out heightnum))
				{
					CNCCommand result = new CNCCommand();
					result.CommandType = CNCCommandTypeEnum.SheetSizeSetting;
					result.Width = widthnum;
					result.Height = heightnum;
					return result;
				}
				else
				{
					return InvalidCommand(command);
				}
			}

			// Scans the line, tracking the comment nesting depth and whether the scan is inside
			// quotes. Parentheses inside quotes are not counted, and quotes inside a comment do
			// not toggle. maxComments records whether any comment was seen.
			int comments = 0, maxComments = 0;
			StringBuilder commandBuilder = new StringBuilder(command);
			int commentStart = 0;
			bool withinQuotes = false;
			for (int i = 0; i < command.Length; ++i)
				switch (command[i]) {
					case '\"':
						if (comments <= 0)
							withinQuotes = !withinQuotes;
						break;
					// Outside comments, a backslash skips the next character, so an escaped quote
					// does not toggle withinQuotes.
					case '\\':
						if (comments <= 0 && i + 1 < command.Length)
							++i;
						break;
					case '(':
						if (!withinQuotes) {
							++comments;
							if (comments == 1)
								commentStart = i;
							if (comments > maxComments)
								maxComments = comments;
						}
						break;
					case ')':
						if (!withinQuotes) {
							--comments;
							if (comments == 0) {
								// When the outermost comment closes, its whole span, including the
								// parentheses, is overwritten with spaces. Positions in command
								// and commandBuilder stay aligned because nothing is removed
								// during the scan.
								for (int j = commentStart; j <= i; ++j)
									commandBuilder[j] = ' ';
							} else if (comments < 0) {
								// A ')' with no open '(' makes the whole line invalid, and the
								// original text is kept.
								CNCCommand result = new CNCCommand();
								result.CommandType = CNCCommandTypeEnum.InvalidCommand;
								result.Text = originalCommand;
								return result;
							}
						}
						break;
			}
			if (commandBuilder != null) {
				// An unclosed '(' drops everything from that point to the end of the line.
				if (comments > 0)
					commandBuilder.Length = commentStart;
				// Walks backwards so that a removal does not shift the characters still to be
				// checked. Runs of spaces collapse to one: "<G1 <X 5 (move)" becomes "<G1 <X 5".
				for (int i = commandBuilder.Length - 1; i > 0; --i)
					if (commandBuilder[i] == ' ' && commandBuilder[i - 1] == ' ')
						commandBuilder.Remove(i, 1);
				command = commandBuilder.ToString().Trim();
			}

			// A blank line with no comments becomes a Comment carrying the original text. A line
			// that held only comments returns the shared None instance.
			if (command == string.Empty) {
				if (maxComments == 0) {
					CNCCommand result = new CNCCommand();
					result.CommandType = CNCCommandTypeEnum.Comment;
					result.Text = originalCommand;
					return result;
				} else
					return None;
			}

			// A number needs a leading digit: "-1.5" and "5." match, but ".5" does not.
			string val = @"-?(\d+(\.\d*)?)";
			string axisX = @"X\s*(?<X>" + val + @"\s*)";
			string axisY = @"Y\s*(?<Y>" + val + @"\s*)";
			string axisZ = @"Z\s*(?<Z>" + val + @"\s*)";
			string gCodeX = @"(<\s*" + axisX + @")?";
			string gCodeY = @"(<\s*" + axisY + @")?";
			string gCodeZ = @"(<\s*" + axisZ + @")?";
			string gCodeI = @"(<\s*I\s*(?<I>" + val + @"\s*))?";
			string gCodeJ = @"(<\s*J\s*(?<J>" + val + @"\s*))?";
			string feed = @"(<\s*F\s*(?<F>" + val + @"\s*))?";
			string gCode = @"G(?<gCode>\d+(\.\d+)?)";

			// Match a G code command string into subgroups labeled with the names gCode, X, Y, Z, I, J, and F.
			string gCodeCommand = @"^\s*(&|<\s*)?" + gCode + @"\s*" + gCodeX + gCodeY + gCodeZ + gCodeI + gCodeJ + feed + @"(>)?\s*$";
			// Every axis term must start with '<', and the terms must come in the order X, Y, Z,
			// I, J, F. "<G2 <X 10 <Y 0 <I 5" matches; "G1 X5" does not, and is then tried against
			// the later patterns.
			Regex gCodeStringRegex = new Regex(gCodeCommand);
			// Match a feed rate setting on its own.
			string feedRate = @"F\s*(?<F>" + val + @"\s*)";
			string otherCommands = @"^\s*(&|<\s*)?" + feedRate + @"(>)?\s*$";
			Regex otherCommandsRegex = new Regex(otherCommands);
			// Match code with anything within parenthesis following it.
			string generalCommands = @"^\s*(&|<\s*)?(?<code>" + @"([^\(<& \d\.-]*)" + @")(?<pCodeLetter>-?\d+(\.\d*)?)?((\(\s*(?<data>([^\(\)]|(\(\))|(\(Data\)))*)\s*\))\s*)*(>)?\s*$";
			// The code group is the run of characters before the first '(', '<', '&', space,
			// digit, '.' or '-'. It can be followed by a signed number and by parenthesized data
			// groups.
			Regex generalCommandsRegex = new Regex(generalCommands);

			if (gCodeStringRegex.IsMatch(command)) {
				CNCCommand result = new CNCCommand();
				result.CommandType = CNCCommandTypeEnum.GCode;
				Match match = gCodeStringRegex.Match(command);
				// This starts from the shared lastCode, then the required gCode group replaces it,
				// and that value becomes the new lastCode for later parses.
				result.PrimaryCodeNumber = lastCode;
				foreach (string name in gCodeStringRegex.GetGroupNames()) {
					Group val2 = match.Groups[name];
					if (!val2.Success) {
						continue;
					}
					switch (name) {
						case "gCode":
							result.PrimaryCodeNumber = val2.Value;
							lastCode = val2.Value;
							break;
						case "X":
							// The captured values can end in spaces, which double.Parse's default
							// number style accepts.
							result.X = double.Parse(val2.Value, CultureInfo.InvariantCulture);
							break;
						case "Y":
							result.Y = double.Parse(val2.Value, CultureInfo.InvariantCulture);
							break;
						case "Z":
							result.Z = double.Parse(val2.Value, CultureInfo.InvariantCulture);
							break;
						case "I":
							result.ArcCenterI = double.Parse(val2.Value, CultureInfo.InvariantCulture);
							break;
						case "J":
							result.ArcCenterJ = double.Parse(val2.Value, CultureInfo.InvariantCulture);
							break;
						case "F":
							result.FeedRate = double.Parse(val2.Value, CultureInfo.InvariantCulture);
							break;
					}
				}
				result.Text = originalCommand;
				return result;
			} else if (otherCommandsRegex.IsMatch(command)) {
				CNCCommand result = new CNCCommand();
				result.CommandType = CNCCommandTypeEnum.FCode;
				Match match = otherCommandsRegex.Match(command);
				result.FeedRate = double.Parse(match.Groups["F"].Value, CultureInfo.InvariantCulture);
				// The number is kept as trimmed text so that GetCommandText("F") writes it back
				// unchanged, for example "F100".
				result.PrimaryCodeNumber = match.Groups["F"].Value.Trim();
				return result;
			} else if (generalCommandsRegex.IsMatch(command)) {
				CNCCommand result = new CNCCommand();
				result.CommandType = CNCCommandTypeEnum.GeneralCode;
				Match match = generalCommandsRegex.Match(command);
				foreach (string name in generalCommandsRegex.GetGroupNames()) {
					Group val2 = match.Groups[name];
					if (!val2.Success) {
						continue;
					}
					switch (name) {
						case "code":
							result.CodeLetter = val2.Value;
							// Only a code that is exactly "M" becomes MCode. "M30" is an
							// MCode with number "30"; "MX30" stays GeneralCode "MX".
							if (result.CodeLetter == "M")
								result.CommandType = CNCCommandTypeEnum.MCode;
							break;
						case "pCodeLetter":
							result.PrimaryCodeNumber = val2.Value;
							break;
						case "data":
							result.Parameters.Add(val2.Value);
							break;
					}
				}
				result.Text = originalCommand;
				return result;
			} else {
				return InvalidCommand(originalCommand);
			}
		}

		/// <summary>
		/// GetCommandText returns this text unchanged, and ToString puts a backslash in front of
		/// it.
		/// </summary>
		public static CNCCommand InvalidCommand(string text) {
			CNCCommand result = new CNCCommand();
			result.CommandType = CNCCommandTypeEnum.InvalidCommand;
			result.Text = text;
			return result;
		}

		public CNCCommand() {
		}
		/// <summary>
		/// The fields are copied directly, rather than through the Material, Thickness, Width and
		/// Height properties, because those getters throw when the command type does not match.
		/// </summary>
		public CNCCommand(CNCCommand other) {
			if (other == null)
				throw new ArgumentNullException();
			CommandType = other.CommandType;
			CodeLetter = other.CodeLetter;
			PrimaryCodeNumber = other.PrimaryCodeNumber;
			FeedRate = other.FeedRate;
			X = other.X;
			Y = other.Y;
			Z = other.Z;
			ArcCenterI = other.ArcCenterI;
			ArcCenterJ = other.ArcCenterJ;
			// Nested commands are copied in full. Other parameters, such as strings and boxed
			// doubles, are added as the same objects.
			foreach (object o in other.Parameters)
				if (o is CNCCommand)
					Parameters.Add(new CNCCommand((CNCCommand)o));
				else
					Parameters.Add(o);
			material = other.material;
			Text = other.Text;
			thickness = other.thickness;
			width = other.width;
			height = other.height;
		}

		private CNCCommandTypeEnum commandType;
		private string codeLetter;
		private string code;
		/// <summary>
		/// Holds strings, doubles and nested commands, in the order GetCommandText writes them.
		/// </summary>
		private List<object> parameters = new List<object>();

		private string material;
		private string text;
		private double thickness, width, height;

		/// <summary>
		/// Null means the axis or value was not given. A missing axis keeps the current position in
		/// GetTargetPoint.
		/// </summary>
		private double? x, y, z, i, j, f;

		public CNCCommandTypeEnum CommandType { get { return commandType; } set { commandType = value; } } // type of code
		public string CodeLetter { get { return codeLetter; } set { codeLetter = value; } }
		/// <summary>
		/// Shared by every parse on every thread and updated on each G code match.
		/// </summary>
		private static string lastCode = "G1"; // the last used G code that is used to use as a default when none is specified.
		public string PrimaryCodeNumber { get { return code; } set { code = value; } }
		public IList<object> Parameters { get { return parameters; } }

		/// <summary>
		/// These getters throw unless CommandType is the matching setting type. The setters never
		/// check the type, so the type should be set before these values are read.
		/// </summary>
		public string Material { get { if (CommandType != CNCCommandTypeEnum.MaterialSetting) throw new ApplicationException("This command is not a material setting command and does not contain material information."); return material; } set { material = value; } }
		public double Thickness { get { if (CommandType != CNCCommandTypeEnum.ThicknessSetting) throw new ApplicationException("This command is not a thickness setting command and does not contain thickness information."); return thickness; } set { thickness = value; } }
		public double Width { get { if (CommandType != CNCCommandTypeEnum.SheetSizeSetting) throw new ApplicationException("This command is not a sheet size setting command."); return width; } set { width = value; } }
		public double Height { get { if (CommandType != CNCCommandTypeEnum.SheetSizeSetting) throw new ApplicationException("This command is not a sheet size setting command."); return height; } set { height = value; } }

		public string Text { get { return text; } set { text = value; } }
		public double? X { get { return x; } set { x = value; } }
		public double? Y { get { return y; } set { y = value; } }
		public double? Z { get { return z; } set { z = value; } }
		public double? ArcCenterI { get { return i; } set { i = value; } }
		public double? ArcCenterJ { get { return j; } set { j = value; } }
		public double? FeedRate { get { return f; } set { f = value; } }
		/// <summary>
		/// ParseCNCCommand returns this same instance for every comment-only line, so any change to
		/// it shows up for all of those results.
		/// </summary>
		public static CNCCommand None = new CNCCommand() { CommandType = CNCCommandTypeEnum.None };
	}
}
