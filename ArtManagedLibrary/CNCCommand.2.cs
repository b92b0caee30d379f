using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using CydeDor;
using System.Collections.Generic;

namespace ArtManagedLibrary
{
  /// <summary>
  /// Represents a CNC command, or part of a CNC command.  An arbitrary complete command can be parsed with the static ParseCNCCommand function,
  /// and custom commands can be created using the constructor.  Custom code letters can be specified with the CodeLetter member, though that code letter
  /// will be interpretted as GCode or MCode based on the value set in CommandType.
  /// </summary>
  public class CNCCommand
  {
    /// <summary>
    /// Items may be strings, doubles, nested CNCCommand objects or any other object; GetParams
    /// formats each kind differently.
    /// </summary>
    List<object> parameters = new List<object>();
    public CNCCommand() { }

    /// <summary>
    /// Copy constructor
    /// </summary>
    public CNCCommand(CNCCommand other)
    {
      if (other == null)
      {
        throw new ArgumentNullException(ErrorStr.CNC_Other_Null);
      }

      this.codeLetter = other.codeLetter;
      this.ctype = other.ctype;
      this.feedRate = other.feedRate;
      this.height = other.height;
      this.i = other.i;
      this.j = other.j;
      this.material = other.material;
      // Nested commands are deep-copied so that edits to the copy do not change the source; other
      // items are shared.
      foreach (object o in other.parameters)
      {
        if (o is CNCCommand)
        {
          parameters.Add(new CNCCommand((CNCCommand)o));
        }
        else
        {
          parameters.Add(o);
        }
      }
      this.primaryCodeNumber = other.primaryCodeNumber;
      this.Text = other.Text;
      this.thickness = other.thickness;
      this.width = other.width;
      this.x = other.x;
      this.y = other.y;
      this.z = other.z;
    }

    /// <summary>
    /// The CNCCommandType of this command.  Used to determine how to interpret the object and write the command string.
    /// </summary>
    public CNCCommandTypeEnum CommandType { get { return ctype; } set { ctype = value; } }
    CNCCommandTypeEnum ctype;


    /// <summary>
    /// Gets or sets the code letter character that will be used for this command (a 'general' command).
    /// The code letter is affected by other parameters - in particular, it will always be 'G' if the command
    /// type is GCode or 'M' if the command type is MCode.
    /// </summary>
    public string CodeLetter { get { return codeLetter; } set { codeLetter = value; } }
    string codeLetter;
    /// <summary>
    /// The number that is printed after the code letter.
    /// May be ignored if CommandType is not GCode or MCode. Can be set to null for no number.
    /// </summary>
    public string PrimaryCodeNumber { get { return primaryCodeNumber; } set { primaryCodeNumber = value; } }
    string primaryCodeNumber;
    /// <summary>
    /// This list's Add function is public and can be used to add parameters to the command (such as X and Y for a Z22 command).
    /// </summary>
    public IList<object> Parameters { get { return parameters; } }

    /// <summary>
    /// The Material, Thickness, Width and Height getters throw unless CommandType is the matching
    /// setting type. The setters never check it.
    /// </summary>
    public string Material
    {
      get
      {
        if (ctype != CNCCommandTypeEnum.MaterialSetting)
        {
          throw new ApplicationException(ErrorStr.CNC_Not_Sheet_Material);
        }
        return material;
      }
      set { material = value; }
    }
    string material;
    public double Thickness
    {
      get
      {
        if (ctype != CNCCommandTypeEnum.ThicknessSetting)
        {
          throw new ApplicationException(ErrorStr.CNC_Not_Sheet_Thickness);
        }
        return thickness;
      }
      set { thickness = value; }
    }
    double thickness;
    public double Width
    {
      get
      {
        if (ctype != CNCCommandTypeEnum.SheetSizeSetting)
        {
          throw new ApplicationException(ErrorStr.CNC_Not_SheetSize);
        }
        return width;
      }
      set { width = value; }
    }
    double width;
    public double Height
    {
      get
      {
        if (ctype != CNCCommandTypeEnum.SheetSizeSetting)
        {
          throw new ApplicationException(ErrorStr.CNC_Not_SheetSize);
        }
        return height;
      }
      set { height = value; }
    }
    double height;
    public string Text { get { return text; } set { text = value; } }
    string text;
    public double? X { get { return x; } set { x = value; } }
    double? x;
    public double? Y { get { return y; } set { y = value; } }
    double? y;
    public double? Z { get { return z; } set { z = value; } }
    double? z;
    public double? ArcOffsetI { get { return this.i; } set { i = value; } }
    double? i;
    public double? ArcOffsetJ { get { return j; } set { j = value; } }
    double? j;
    public double? FeedRate { get { return this.feedRate; } set { feedRate = value; } }
    double? feedRate;

    /// <summary>
    /// Maximum number of decimals written by FormatNum, for example 2 gives 1.234 -&gt; "1.23" and
    /// 1.0 -&gt; "1". A negative value writes the full default ToString. This is shared by every
    /// instance.
    /// </summary>
    public static int NUMDIGITS = 2;

    public static CNCCommand None = new CNCCommand() { ctype = CNCCommandTypeEnum.None };

    public string GetCommandText()
    {
      switch (ctype)
      {
      case CNCCommandTypeEnum.None:
        return string.Empty;
      case CNCCommandTypeEnum.Comment:
        StringBuilder cbuilder = new StringBuilder("(");
        GetParams(cbuilder);
        cbuilder.Append(')');
        return cbuilder.ToString();
      case CNCCommandTypeEnum.GCode:
        StringBuilder gsb = new StringBuilder("G");
        gsb.Append(primaryCodeNumber);

        if (x.HasValue) gsb.Append(" X" + FormatNum(x.Value));
        if (y.HasValue) gsb.Append(" Y" + FormatNum(y.Value));
        if (z.HasValue) gsb.Append(" Z" + FormatNum(z.Value));
        if (i.HasValue) gsb.Append(" I" + FormatNum(i.Value));
        if (j.HasValue) gsb.Append(" J" + FormatNum(j.Value));
        // The feed rate is written without FormatNum, so it is not rounded to NUMDIGITS.
        if (feedRate.HasValue) gsb.Append(" F" + feedRate.Value.ToString(CultureInfo.InvariantCulture));
        return gsb.ToString();
      case CNCCommandTypeEnum.MCode:
        return GetCodeText("M");
      case CNCCommandTypeEnum.FCode:
        return GetCodeText("F");
      case CNCCommandTypeEnum.GeneralCode:
        return GetCodeText(CodeLetter);
      case CNCCommandTypeEnum.MaterialSetting:
        return "Z11 W\"" + material + "\"";
      case CNCCommandTypeEnum.ThicknessSetting:
        // The settings text ends with a quote, which ParseCNCCommand's V and W patterns allow for.
        return "Z10 V" + thickness + "\"";
      case CNCCommandTypeEnum.SheetSizeSetting:
        // The height goes after H and the width after W, as the parser reads them.
        return "Z3 H" + height + " W" + width + "\"";
      case CNCCommandTypeEnum.InvalidCommand:
        return text;
      default: throw new InvalidOperationException();
      }
    }

    string GetCodeText(string preCodeLetter)
    {
      StringBuilder sb = new StringBuilder(preCodeLetter);
      if (primaryCodeNumber != null)
      {
        sb.Append(primaryCodeNumber);
      }
      sb.Append(' ');
      GetParams(sb);
      return sb.ToString().Trim();
    }

    void GetParams(StringBuilder sb)
    {
      // Null items are removed from the stored list itself, so calling this changes Parameters.
      if (parameters.Count > 0)
      {
        //get rid of null parameters
        for (int i = parameters.Count - 1; i >= 0; i--)
        {
          if (parameters[i] == null)
          {
            parameters.RemoveAt(i);
          }
        }
        if (parameters.Count == 0)
        {
          return;
        }
        //begin for real
        if (parameters[0] is string)
        {
          sb.Append('\"');
          string s = (string)parameters[0];
          for (int i = 0; i < s.Length; i++)
          {
            char c = s[i];
            switch (c)
            {
            case '\"':
              sb.Append("\\\"");
              break;
            case '\\':
              sb.Append("\\\\");
              break;
            default:
              sb.Append(c);
              break;
            }
          }
          sb.Append('\"');
        }
        else if (parameters[0] is double)
        {
          sb.Append(FormatNum((double)parameters[0]));
        }
        else
        {
          sb.Append(parameters[0].ToString());
        }
        // A nested command is followed by a space, and any other item by ", ".
        bool previousCommand = parameters[0] is CNCCommand;
        for (int i = 1; i < parameters.Count; i++)
        {
          if (previousCommand)
          {
            sb.Append(' ');
          }
          else
          {
            sb.Append(", ");
          }
          if (parameters[i] is string)
          {
            sb.Append('\"');
            sb.Append(parameters[i]);
            sb.Append('\"');
          }
          else if (parameters[i] is double)
          {
            sb.Append(FormatNum((double)parameters[i]));
          }
          else
          {
            sb.Append(parameters[i].ToString());
          }
          previousCommand = parameters[i] is CNCCommand;
        }
      }
    }

    static string FormatNum(double num)
    {
      if (NUMDIGITS < 0)
      {
        return num.ToString(CultureInfo.InvariantCulture);
      }
      return string.Format(CultureInfo.InvariantCulture, "{0:0." + new String('#', NUMDIGITS) + "}", num);
    }

    /// <summary>
    /// Given an absolute coordinate (usually the CNCHead's current position), this returns the absolute position moved to by this command.
    /// </summary>
    internal DPoint3D ResolvePoint3D(DPoint3D current, bool isRelative, bool isInches)
    {
      double resultX, resultY, resultZ;
      if (this.X.HasValue)
      {
        resultX = this.X.Value;
        if (isInches)
        {
          resultX *= 25.4;
        }
        if (isRelative)
        {
          resultX += current.X;
        }
      }
      else
      {
        resultX = current.X;
      }
      if (this.Y.HasValue)
      {
        resultY = this.Y.Value;
        if (isInches)
        {
          resultY *= 25.4;
        }
        if (isRelative)
        {
          resultY += current.Y;
        }
      }
      else
      {
        resultY = current.Y;
      }
      if (this.Z.HasValue)
      {
        resultZ = this.Z.Value;
        if (isInches)
        {
          resultZ *= 25.4;
        }
        if (isRelative)
        {
          resultZ += current.Z;
        }
      }
      else
      {
        resultZ = current.Z;
      }
      return new DPoint3D(resultX, resultY, resultZ);
    }
    internal DPoint2D ResolvePoint2D(DPoint3D current, bool isRelative, bool isInches)
    {
      double resultX, resultY;
      if (this.ArcOffsetI.HasValue)
      {
        resultX = this.ArcOffsetI.Value;
        if (isInches)
        {
          resultX *= 25.4;
        }
        if (isRelative)
        {
          resultX += current.X;
        }
      }
      else
      {
        resultX = current.X;
      }
      if (this.ArcOffsetJ.HasValue)
      {
        resultY = this.ArcOffsetJ.Value;
        if (isInches)
        {
          resultY *= 25.4;
        }
        if (isRelative)
        {
          resultY += current.Y;
        }
      }
      else
      {
        resultY = current.Y;
      }
      return new DPoint2D(resultX, resultY);
    }

    public override string ToString()
    {
      if (ctype == CNCCommandTypeEnum.InvalidCommand)
      {
        // An invalid command prints a prefix followed by its stored text.
        return "INVALID: " + text;
      }
      return GetCommandText();
    }

    public override bool Equals(object obj)
    {
      CNCCommand c = obj as CNCCommand;
      if (c != null)
      {
        // Two commands are equal when their written text matches, so values that round to the same
        // digits under NUMDIGITS count as equal.
        return this.ToString() == c.ToString();
      }
      return base.Equals(obj);
    }

    public override int GetHashCode()
    {
      string s = this.ToString();
      if (s != null)
        return s.GetHashCode();
      return string.Empty.GetHashCode();
    }

    public static CNCCommand ParseCNCCommand(string command)
    {
      // Each pattern below is tried in turn and the first match wins, so the order matters: the
      // Z11, Z10 and Z3 settings must be checked before the comment stripping and the G and
      // general patterns, which would otherwise take them as ordinary codes.
      string originalCommand = command;

      //Look for (3) format pattern: Z11 W"<MATERIAL>"
      Regex materialSettingRegex = new Regex(@"[zZ]11 [wW]""(?<MATERIALSTRING>.+)""");
      if (materialSettingRegex.IsMatch(command))
      {
        string material = materialSettingRegex.Match(command).Groups["MATERIALSTRING"].Value;
        return new CNCCommand() { ctype = CNCCommandTypeEnum.MaterialSetting, material = material };
      }

      //Look for (4) format pattern: Z10 V<THICKNESS>
      Regex thicknessSettingRegex = new Regex(@"[zZ]10 [vV](?<THICKNESS>[^""]+)");
      if (thicknessSettingRegex.IsMatch(command))
      {
        string thicknessString = thicknessSettingRegex.Match(command).Groups["THICKNESS"].Value;
        double thickness;
        if (double.TryParse(thicknessString, out thickness))
        {
          return new CNCCommand() { ctype = CNCCommandTypeEnum.ThicknessSetting, thickness = thickness };
        }
        return InvalidCommand(command);
      }

      //Look for (5) format pattern: Z3 H<HEIGHT> W<WIDTH>
      Regex sheetSizeSettingRegex = new Regex(@"[zZ]0?3 Hd*(?<HEIGHT>[0-9.-]+) Wd*(?<WIDTH>[0-9.-]+)");
      if (sheetSizeSettingRegex.IsMatch(command))
      {
        Match m = sheetSizeSettingRegex.Match(command);
        string widthString = m.Groups["WIDTH"].Value;
        string heightString = m.Groups["HEIGHT"].Value;
        double width, height;
        // Both numbers have to parse. The pattern allows text such as "1.2.3" or "--", so a failed
        // parse makes the whole line an InvalidCommand instead of throwing.
        if (double.TryParse(widthString, out width) && double.TryParse(heightString, out height))
        {
          return new CNCCommand() { ctype = CNCCommandTypeEnum.SheetSizeSetting, width = width, height = height };
        }
        return InvalidCommand(command);
      }
      #region Comments
      //Look for (7) format pattern: (<comment text>)
      //We search for comments brute-force...
      int comLevel = 0, maxLevel = 0;
      // The comment scan runs on the raw text, but blanking happens in this copy so that character
      // positions in sb stay the same as in command until the loop ends.
      StringBuilder sb = new StringBuilder(command);
      int startLoc = 0;
      bool quote = false;
      for (int i = 0; i < command.Length; i++)
      {
        switch (command[i])
        {
        // Quotes switch only outside a comment, so a quote inside parentheses does not start a
        // string; a parenthesis inside a string is not treated as a comment.
        case '\"':
          if (comLevel <= 0)
          {
            quote = !quote;
          }
          break;
        case '\\':
          // A backslash outside a comment skips the next character, so an escaped quote does not
          // toggle the quote state. A backslash in the last position is left alone so the index
          // stays in range.
          if (comLevel <= 0 && (i + 1 != command.Length))
          {
            i++;
          }
          break;
        case '(':
          if (!quote)
          {
            comLevel++;
            if (comLevel == 1)
            {
              startLoc = i;
            }
            if (comLevel > maxLevel)
            {
              maxLevel = comLevel;
            }
          }
          break;
        case ')':
          if (!quote)
          {
            comLevel--;
            if (comLevel == 0)
            {
              // A top-level comment, including any nested ones, is blanked with spaces rather than
              // removed, so startLoc and i still point at the same characters for later comments.
              for (int j = startLoc; j <= i; j++)
              {
                sb[j] = ' ';
              }
            }
            else if (comLevel < 0)
            {
              //error - there should not be more end parentheses than start parentheses
              return new CNCCommand() { ctype = CNCCommandTypeEnum.InvalidCommand, text = originalCommand };
            }
          }
          break;
        }
      }
      if (sb != null)
      {
        if (comLevel > 0)
        {
          // An unclosed comment runs to the end of the line, so everything from its opening
          // parenthesis onward is cut off.
          sb.Length = startLoc;
        }
        // Runs of spaces left by blanked comments shrink to one, because the G pattern below
        // expects exactly one space between fields. The loop stops at index 1, so a leading space
        // is left for Trim.
        for (int i = sb.Length - 1; i > 0; i--)
        {
          if (sb[i] == ' ' && sb[i - 1] == ' ')
          {
            sb.Remove(i, 1);
          }
        }
        command = sb.ToString().Trim();
      }
      // An empty line with no parentheses is reported as a Comment holding the original text, and
      // a line that was nothing but comments becomes the shared None instance. Callers compare
      // against None, so it must not be changed.
      if (command == string.Empty)
      {
        if (maxLevel == 0)
        {
          return new CNCCommand() { ctype = CNCCommandTypeEnum.Comment, text = originalCommand };
        }
        return None;
      }
      #endregion
      #region G Code Matching
      //Look for (8) format pattern: G codes with X, Y, Z, I, J and F parameters
      string DIGORDEC = @"[0-9]+(\.[0-9]+)?|\.[0-9]+";
      string DIGORNEG = @"(\+|-){0,1}" + DIGORDEC;
      // Each of G0/G1, X, Y, Z, I, J and F is optional but must appear in that order, so a G line
      // with only some axes fills in the fields it has and leaves the others null.
      Regex gRegex = new Regex(
        @"[gG](?<XCODE>" + DIGORNEG + @") (?<PARAMETERS>(" +
          @"((" +
        @"?<LINETYPE>[gG][01]) )?" +
        @"([xX](?<XNUM>" + DIGORNEG + @") ?)?" +
        @"([yY](?<YNUM>" + DIGORNEG + @") ?)?" +
        @"([zZ](?<ZNUM>" + DIGORNEG + @") ?)?" +
        @"([iI](?<INUM>" + DIGORNEG + @") ?)?" +
        @"([jJ](?<JNUM>" + DIGORNEG + @") ?)?" +
        @"([fF](?<FNUM>" + DIGORNEG + @"))?" +
          ")" +
        @")"
        );
      if (gRegex.IsMatch(command))
      {
        CNCCommand cmd = new CNCCommand();
        cmd.ctype = CNCCommandTypeEnum.GCode;
        Match m = gRegex.Match(command);
        // Only named groups are handled. The numbered groups from DIGORNEG fall through the
        // switch.
        foreach (string groupName in gRegex.GetGroupNames())
        {
          var group = m.Groups[groupName];
          if (group.Success)
          {
            switch (groupName)
            {
            case "XCODE":
              cmd.primaryCodeNumber = group.Value;
              break;
            case "XNUM":
              // The numbers are parsed with the invariant culture, so a dot is always the decimal
              // separator.
              cmd.x = double.Parse(group.Value, CultureInfo.InvariantCulture);
              break;
            case "YNUM":
              cmd.y = double.Parse(group.Value, CultureInfo.InvariantCulture);
              break;
            case "ZNUM":
              cmd.z = double.Parse(group.Value, CultureInfo.InvariantCulture);
              break;
            case "INUM":
              cmd.i = double.Parse(group.Value, CultureInfo.InvariantCulture);
              break;
            case "JNUM":
              cmd.j = double.Parse(group.Value, CultureInfo.InvariantCulture);
              break;
            case "FNUM":
              cmd.feedRate = double.Parse(group.Value, CultureInfo.InvariantCulture);
              break;
            }
          }
        }
        cmd.text = originalCommand;
        return cmd;
      }
      #endregion
      #region F Code Matching
      // This pattern is not anchored, so any F followed by a number anywhere in the line matches,
      // and the rest of the line is thrown away.
      Regex fRegex = new Regex(@"[fF](?<FNUM>((\+|-){0,1}(\d+(\.\d*)?|\.\d+)))");
      if (fRegex.IsMatch(command))
      {
        Match m = fRegex.Match(command);
        return new CNCCommand() { ctype = CNCCommandTypeEnum.FCode, feedRate = double.Parse(m.Groups["FNUM"].Value, CultureInfo.InvariantCulture), primaryCodeNumber = m.Groups["FNUM"].Value };
      }
      #endregion

      #region General Code Matching
      //Look for (10) format pattern: <code letter><number> <parameters>
      string PARAMETERSTRING = @".+";
      string generalCodeString = @"^(?<Command>[a-zA-Z])[ ]*(?<Num>" + DIGORNEG + @")?[ ]*(?<Parameters>" + PARAMETERSTRING + @")?$";
      Regex generalCodeRegex = new Regex(generalCodeString);
      if (generalCodeRegex.IsMatch(command))
      {
        CNCCommand c = new CNCCommand();
        c.ctype = CNCCommandTypeEnum.GeneralCode;
        Match m = generalCodeRegex.Match(command);
        foreach (string groupName in generalCodeRegex.GetGroupNames())
        {
          var group = m.Groups[groupName];
          if (group.Success)
          {
            switch (groupName)
            {
            case "Command":
              c.codeLetter = group.Value;
              // Only an upper-case M becomes MCode. A lower-case m stays a GeneralCode with
              // codeLetter "m".
              if (c.codeLetter == "M")
              {
                c.ctype = CNCCommandTypeEnum.MCode;
              }
              break;
            case "Num":
              c.primaryCodeNumber = group.Value;
              break;
            case "Parameters":
              // The whole parameter tail is stored as one string. GetParams writes it back quoted,
              // so the text does not round-trip to its original form.
              c.parameters.Add(group.Value);
              break;
            }
          }
        }
        c.text = originalCommand;
        return c;
      }
      #endregion

      //Unrecognized command
      return InvalidCommand(originalCommand);
    }

    public static CNCCommand InvalidCommand(string text)
    {
      return new CNCCommand() { ctype = CNCCommandTypeEnum.InvalidCommand, text = text };
    }
  }
}
