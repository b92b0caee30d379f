/*
 * Expands a line-based macro script into a list of output lines, with variables, conditional
 * blocks, jumps, and inline arithmetic and function calls. ParseStringCollection walks the lines
 * with an index it can move. IF lines are evaluated by IF and may jump ahead through
 * FindMatchingNotIf, and GOTO lines jump through FindLineOfGoto. $SET and $[ lines store values in
 * GlobalVars, $ADD and $CAT build output, and other lines are copied out. Text taken from a line
 * passes through an attached BeforeLineRead handler, then PreProcessVariables, and values also
 * pass through DoQuerySequences: DoParenthesis and DoOperation resolve #NAME(...) calls, then
 * DoMaths reduces brackets and the /, *, +, - chains through DoSum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Management;
 
namespace CaldaRen
{
    /// <summary>
    /// Holds the variable dictionary and the two handlers for one macro run. Parsing and variable
    /// substitution use the instance, while the evaluation methods are static and share no state.
    /// </summary>
    public class MacroHelper
    {

        #region Members

        delegate double operation(double p0, double p1);
        public MacroHelper()
        {
            GlobalVars = new Dictionary<string, string>();
        }
        /// <summary>
        /// Uses the caller's dictionary object itself, so its entries are substituted into lines
        /// and values stored by $SET lines are visible to the caller afterwards.
        /// </summary>
        public MacroHelper(ref Dictionary<string,string> vars)
        {
            GlobalVars = vars;
        }
        /// <summary>
        /// Keys are stored upper-case in brackets, such as "[COUNT]", and substitution replaces
        /// exactly that text, case-sensitively, with the value.
        /// </summary>
        public Dictionary<string, string> GlobalVars;
        #endregion
        #region Python OP-codes
        /// <summary>
        /// Returning true tells ParseStringCollection the handler took the value, so GlobalVars is
        /// left unchanged; returning false lets the dictionary store it.
        /// </summary>
        public delegate bool MacroSetVarEventhandler(string variable, string value);
        private MacroSetVarEventhandler _OnSetVariable;

        /// <summary>
        /// Handlers get a line's text, or only the value part for $SET, and return the text to use
        /// instead. isPreview is false only for a plain line headed for output; it is true for
        /// conditions, jump targets, $SET values and $ADD/$CAT text.
        /// </summary>
        public delegate string PreprocessLineEventHandler(string Line, bool isPreview);
        private PreprocessLineEventHandler _BeforeLineRead;
        public event PreprocessLineEventHandler BeforeLineRead
        {
            add
            {
                PreprocessLineEventHandler previousHandler;

                // Lock-free add: read the current delegate, combine it with the new one, and swap
                // it in only if no other thread changed the field in the meantime, otherwise
                // retry.
                do
                {
                    previousHandler = _BeforeLineRead;
                }
                while (System.Threading.Interlocked.CompareExchange(
                           ref _BeforeLineRead, previousHandler +
                           value, previousHandler) != previousHandler);
            }

            remove
            {
                PreprocessLineEventHandler previousHandler;

                // Same retry loop as add, removing the handler instead.
                do
                {
                    previousHandler = _BeforeLineRead;
                }
                while (System.Threading.Interlocked.CompareExchange(
                           ref _BeforeLineRead, previousHandler -
                           value, previousHandler) != previousHandler);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap add and remove as BeforeLineRead.
        /// </summary>
        public event MacroSetVarEventhandler OnSetVariable
        {
            add
            {
                MacroSetVarEventhandler previousHandler;

                do
                {
                    previousHandler = _OnSetVariable;
                }
                while (System.Threading.Interlocked.CompareExchange(
                           ref _OnSetVariable, previousHandler +
                           value, previousHandler) != previousHandler);
            }

            remove
            {
                MacroSetVarEventhandler previousHandler;

                do
                {
                    previousHandler = _OnSetVariable;
                }
                while (System.Threading.Interlocked.CompareExchange(
                           ref _OnSetVariable, previousHandler -
                           value, previousHandler) != previousHandler);
            }
        }
        /// <summary>
        /// Each call gets a fresh, empty variable set, so values from one call do not carry over to
        /// the next.
        /// </summary>
        public static IList<string> ParseStringArray(string[] lines)
        {
            var macro = new MacroHelper();
            return macro.ParseStringCollection(lines);

        }
        /// <summary>
        /// $SET results are written into the caller's dictionary.
        /// </summary>
        public static IList<string> ParseStringArray(string[] lines, ref Dictionary<string,string> vars)
        {
            var macro = new MacroHelper(ref vars);
            
            return macro.ParseStringCollection(lines);

        }
        public IList<string> ParseMultilineString(string lines)
        {
            
            // Splitting on both CR and LF with empty entries removed means a CRLF pair yields no
            // blank line, and blank lines in the input never reach the output.
            return ParseStringCollection(lines.Split(new char[]{'\r','\n'},StringSplitOptions.RemoveEmptyEntries));
        }
        /// <summary>
        /// Each branch leaves i on the line just before where execution continues, because the
        /// loop's i++ follows. IF, IF NOT, GOTO, $SET and ENDIF lines produce no output themselves.
        /// </summary>
        public IList<string> ParseStringCollection(string[] lines)
        {
          
            IList<string> list = new List<string>();

            if (lines.Length == 0)
            {
                return list;
            }


            for (int i = 0; i < lines.Length; i++)
            {
                string cline = lines[i];
                // Keywords are matched on this upper-cased, left-trimmed copy, while cline keeps
                // the original text and case for output.
                string Line = lines[i].TrimStart();
                Line = Line.ToUpper();


                // If the condition holds, the following lines run up to the matching IF NOT line,
                // which then skips to its ENDIF. If it fails, control moves to that IF NOT or
                // ENDIF and continues after it, so IF NOT acts as the else marker.
                if (Line.StartsWith("IF ") && !Line.StartsWith("IF NOT "))
                {
                    if (_BeforeLineRead != null)
                    {
                        cline = _BeforeLineRead(cline, true);
                    }

                    cline = PreProcessVariables(cline);



                    // The condition is the text after "IF ". A false result jumps i to the
                    // matching IF NOT or ENDIF, and the loop re-tests the line found there.
                    // Example: with "[N]" = "3", "IF [N]>2" becomes "IF 3>2", and IF("3>2") gives
                    // true.
                    while (cline.TrimStart().ToUpper().StartsWith("IF ") && !cline.TrimStart().ToUpper().StartsWith("IF NOT ") && !IF(cline.Trim().ToUpper() == "IF NOT" ? cline : cline.TrimStart().Substring(3)))
                    {
                        i = FindMatchingNotIf(i, ref lines);
                        // With no matching IF NOT or ENDIF, i equals lines.Length and the for loop
                        // ends.
                        if (i >= lines.Length)
                        {
                            break;
                        }

                        cline = lines[i];


                        if (_BeforeLineRead != null)
                        {
                            cline = _BeforeLineRead(cline, true);
                        }
                        cline = PreProcessVariables(cline);
                    }

                }
                else if (Line.StartsWith("IF NOT "))
                {
                    if (_BeforeLineRead != null)
                    {
                        cline = _BeforeLineRead(cline, true);
                    }

                    cline = PreProcessVariables(cline);

                    // Skips from here to the matching ENDIF and passes over nested IF NOT lines.
                    // As a result, the else part runs only when a false IF jumped to this line.
                    i = FindMatchingNotIf(i, ref lines, true);
                }


                else if (Line.StartsWith("GOTO"))
                {


                    if (_BeforeLineRead != null)
                    {
                        cline = _BeforeLineRead(cline, true);
                    }
                    cline = PreProcessVariables(cline);

                    // Substring(5) drops "GOTO " and the rest is the label. Example: "GOTO END"
                    // searches for a line starting "GOTOEND:". i becomes that line's index, so the
                    // line after it runs next, or i stays put when no label matches. Label lines
                    // also start with GOTO, so reaching one in sequence lands here and outputs
                    // nothing.
                    i = FindLineOfGoto((cline.Trim().ToUpper()).Substring(5), i, ref lines);
                }

                else if (Line.StartsWith("$SET") || Line.StartsWith("$["))
                {
                    // Remove drops "$SET", or the "$" of "$[", and only the first '=' splits, so
                    // "$SET X = A=B" stores "A=B". A line without '=' sets nothing and is not output.
                    var args = cline.Trim().Remove(0, Line.StartsWith("$SET") ? 4 : 1).Split(new char[] { '=' }, 2);

                    if (args.Length > 1)
                    {
                        //[Var1] = VAR1 + VAR2
                        args[0] = args[0].ToUpper().Trim();

                        // Example: "$SET count = 4" gives key "[COUNT]", and "$[count]=4" already
                        // has the bracket and gives the same key.
                        if (args[0][0] != '[') //Add [varName] if it does not exist
                            args[0] = "[" + args[0] + "]";

                        var value = (args.ElementAtOrDefault(1) ?? string.Empty);


                        if (_BeforeLineRead != null)
                        {
                            value = _BeforeLineRead(value, true);
                        }
                        value = PreProcessVariables(value);

                        // The value is evaluated before storing, so "$SET X = 2*3" stores "6" and
                        // "$SET X = #MAX(1,4)" stores "4".
                        value = DoQuerySequences(value).Trim();

                        // A handler returning true consumes the value. With several handlers
                        // attached, only the last one's return value counts.
                        if (_OnSetVariable == null || !_OnSetVariable(args[0],value))
                        {
                            if (GlobalVars.ContainsKey(args[0]))
                            {
                                GlobalVars[args[0]] = value;
                            }
                            else
                            {
                                GlobalVars.Add(args[0], (value));
                            }
                        }
                    }


                }

                else if (Line.StartsWith("$ADD"))
                {

                    // Up to seven characters are cut from the trimmed line, which fits "$ADD = text"
                    // and leaves "text".
                    cline = cline.TrimStart();
                    cline = cline.Substring(Math.Min(7, cline.Length));

                    if (_BeforeLineRead != null)
                    {
                        cline = _BeforeLineRead(cline, true);
                    }

                    cline = PreProcessVariables(cline);

                    cline = DoQuerySequences(cline);

                    list.Add(cline);
                }
                else if (Line.StartsWith("$CAT"))
                {

                    cline = cline.TrimStart();
                    // Five characters fit "$CAT " followed by the text.
                    cline = cline.Substring(Math.Min(5, cline.Length));

                    if (_BeforeLineRead != null)
                    {
                        cline = _BeforeLineRead(cline, true);
                    }
                    cline = PreProcessVariables(cline);

                    cline = DoQuerySequences(cline).Trim();

                    // $CAT appends to the last output line with no separator, so "abc" followed by
                    // "$CAT def" leaves "abcdef". When nothing has been output yet, it starts a
                    // new line.
                    if (list.Count == 0)
                    {
                        list.Add(cline);
                    }
                    else
                    {
                        list[list.Count - 1] = list[list.Count - 1] + cline;
                    }

                }


                else if (!Line.StartsWith("ENDIF"))
                {


                    // ENDIF lines fall through every branch and are dropped. Here the handler sees
                    // isPreview false. Because PreProcessVariables skips substitution whenever a
                    // handler is attached, the handler's text is used exactly as returned.
                    if (_BeforeLineRead != null)
                    {
                        cline = _BeforeLineRead(cline, false);
                    }

                    cline = PreProcessVariables(cline);

                    list.Add(cline);
                }
            }

            return list;
        }

        /// <summary>
        /// Replaces each #NAME(...) call with its result, taking the leftmost, outermost call
        /// first. The argument text goes to DoOperation, which evaluates any calls nested inside it
        /// before applying NAME. Example: "#MAX(#MIN(5,9),2)" passes "#MIN(5,9),2", which reduces
        /// to "5,2", and the call becomes "5". Scanning stops when no call remains, or when a '#'
        /// has no '(' or no matching ')' after it.
        /// </summary>
        private static string DoParenthesis(string Query)
        {
            int charOffset = 0;
            while (Regex.IsMatch(Query, @"#\w+\("))
            {
                int beginningOfOperator = Query.IndexOf('#',charOffset);
                if (beginningOfOperator == -1)
                {
                    break;
                }
                // Searching resumes after this '#', so a name skipped by the NOT test below is not
                // picked up again.
                charOffset = beginningOfOperator +1;
                var bracketCharAt = Query.IndexOf('(', beginningOfOperator);

                if (bracketCharAt == -1)
                {
                    break;
                }
                string Operator = Query.Substring(beginningOfOperator, bracketCharAt - beginningOfOperator);

                // Text between '#' and '(' that contains NOT followed by whitespace is not treated
                // as a call and stays in the query.
                if (Regex.Match(Operator.Substring(1), @"NOT\s+").Success)
                {
                    continue;
                }
                
                
                // Depth starts at 1 for the opening bracket. The first position where it returns
                // to 0 is the matching ')'.
                int closeBracket = 1;
                int BraketMatchAt = -1;
               
              
                for (int k = bracketCharAt + 1; k < Query.Length; k++)
                {
                    char character = Query[k];
                    if (character == '(')
                        closeBracket++;
                    else if (character == ')')
                        closeBracket--;
                    if (closeBracket == 0)
                    {
                        BraketMatchAt = k;
                        break;
                    }
                }

                if (BraketMatchAt == -1)
                {
                    break;
                }
                bracketCharAt++;
                var args = Query.Substring(bracketCharAt, BraketMatchAt - bracketCharAt);
                Query = Query.Remove(beginningOfOperator, BraketMatchAt - beginningOfOperator + 1);
                // The whole call, from '#' through ')', is replaced by the result text, which is
                // empty for an unknown name.
                Query = Query.Insert(beginningOfOperator, DoOperation(Operator, args));


            }
            return Query;
        }
        /// <summary>
        /// Evaluates the argument text first, then splits it into tokens: double- or single-quoted
        /// text, or a word or number with an optional minus before a digit and one optional
        /// '.part', so "2.5" and "-3" stay whole. Any character outside a token, such as a comma,
        /// only separates tokens. String functions answer "True" or "False", math functions run
        /// through a delegate, and an unknown name returns an empty string.
        /// </summary>
        private static string DoOperation(string Operator, string args)
        {
            string doargs = DoQuerySequences(args);
            var arguments = new List<string>();
            foreach (Match arg in Regex.Matches(doargs, @"(?:\""[^\""]+\"")|(?:\'[^\']+\')|(?:(?:-(?=\d))?\w+(?:\.\w+)?)"))
            {
                // Double quotes are removed only from a double-quoted token that contains a comma;
                // single-quoted tokens keep their quotes.
                if (arg.Value.Contains(','))
                {
                    if (arg.Value.Trim().StartsWith("\"") && arg.Value.Trim().EndsWith("\""))
                    {
                        arguments.Add(arg.Value.Trim().Trim(new char[] { '\"' }));
                        continue;
                    }
                }


                arguments.Add(arg.Value);
            }

            Delegate result = null;
            #region switch for operator
            switch (Operator)
            {
                case "#MIN":
                    result = new Func<double, double, double>(Math.Min);
                    break;
                case "#MAX": result = new Func<double, double, double>(Math.Max); break;
                case "#FLOOR": result = new Func<double, double>(Math.Floor); break;
                case "#CEILING": result = new Func<double, double>(Math.Ceiling); break;
                case "#ROUND":
                    // One argument selects Math.Round(double) and two select Math.Round(double,
                    // int), so "#ROUND(2.567,2)" gives "2.57".
                    if (arguments.Count == 1)
                    {
                        result = new Func<double, double>(Math.Round);
                    }
                    else
                    {
                        result = new Func<double, int, double>(Math.Round);
                    }
                    break;


                case "#SIN": result = new Func<double, double>(Math.Sin); break;
                case "#COS": result = new Func<double, double>(Math.Cos); break;
                case "#ATAN": result = new Func<double, double>(Math.Atan); break;
                case "#ASIN": result = new Func<double, double>(Math.Asin); break;
                case "#ACOS": result = new Func<double, double>(Math.Acos); break;
                case "#ABS": result = new Func<double, double>(Math.Abs); break;
                case "#SQRT": result = new Func<double, double>(Math.Sqrt); break;
                case "#POW": result = new Func<double, double, double>(Math.Pow); break;
                case "#TAN": result = new Func<double, double>(Math.Tan); break;
                case "#EXP": result = new Func<double, double>(Math.Exp); break;

                case "#CONTAINS":
                    // Compares lower-cased text, so "#CONTAINS(abc,B)" gives True. Fewer than two
                    // tokens makes the list indexer throw.
                    if (arguments[0].ToLower().Contains(arguments[1].ToLower()))
                    {
                        return bool.TrueString;
                    }
                    else
                    {
                        return bool.FalseString;
                    }

                case "#STARTWITH":
                    if (arguments[0].ToLower().StartsWith(arguments[1].ToLower()))
                    {
                        return bool.TrueString;
                    }
                    else
                    {
                        return bool.FalseString;
                    }

                case "#ENDWITH":
                    if (arguments[0].ToLower().EndsWith(arguments[1].ToLower()))
                    {
                        return bool.TrueString;
                    }
                    else
                    {
                        return bool.FalseString;
                    }

                case "#REGEX":
                    {
                        // Arguments are input, pattern and replacement, in that order, and
                        // matching ignores case.
                        return Regex.Replace(arguments[0], arguments[1], arguments[2], RegexOptions.IgnoreCase);
                    }
            }
            #endregion

            if (result != null)
            {
                List<object> objs = new List<object>();

                var methodParams = result.Method.GetParameters();
                // Two-parameter functions take the first two tokens, converted to the parameter
                // types. Extra tokens are ignored, and fewer than two throw.
                if (methodParams.Length == 2)
                {
                    doargs = DoQuerySequences(args);
                    if (arguments.Count < methodParams.Length)
                    {
                        throw new TargetParameterCountException("Method indicated (" + Operator + ") can only have " + methodParams.Length + " parameters.");
                    }
                    for (int i = 0; i < methodParams.Length; i++)
                    {
                        // Convert.ChangeType parses with the invariant culture.
                        objs.Add(Convert.ChangeType(arguments[i], methodParams[i].ParameterType, CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    
                    // One-parameter functions take the whole evaluated argument text rather than a
                    // token, so "#SQRT(9+7)" converts "16" and returns "4".
                    var subQuery = DoQuerySequences(args);
                    objs.Add(Convert.ChangeType(subQuery, methodParams[0].ParameterType, CultureInfo.InvariantCulture));
                }

                // Invariant formatting keeps '.' as the decimal mark, so DoMaths and
                // CompareNumericals can parse the result again.
                return Convert.ToString(result.DynamicInvoke(objs.ToArray()), CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }
        /// <summary>
        /// Resolves #NAME(...) calls first, then the arithmetic. Example: "#MAX(2,5)+1" becomes
        /// "5+1" and then "6".
        /// </summary>
        public static string DoQuerySequences(string Query)
        {
            string query = Query;

            while (true)
            {
                return DoMaths(DoParenthesis(query));

            }
           
        }


        /// <summary>
        /// Always substitutes as a non-preview call, so with a BeforeLineRead handler attached it
        /// returns the line unchanged.
        /// </summary>
        string PreProcessVariables(string Line)
        {
            while (true)
            {
                string tmp = Line;
                return PreProcessVariables(tmp,false);
            }
        }

    

        /// <summary>
        /// Replaces each key's text with its value in dictionary enumeration order, so a value
        /// containing a key handled later is replaced too. Example: with "[N]" = "3", "Count [N]"
        /// becomes "Count 3", while "[n]" is left alone because Replace is case-sensitive.
        /// </summary>
        string PreProcessVariables(string Line, bool isPreview)
        {
            if (_BeforeLineRead != null && !isPreview)
            {
                return Line;
            }

            foreach (string variable in GlobalVars.Keys)
            {
                var variableValue = Line.Replace(variable, GlobalVars[variable]);
                Line = variableValue;
            }

            return Line;
        }

        /// <summary>
        /// Reduces calls and arithmetic, turns numeric comparisons into True or False, and then
        /// reads the text as terms. A term is True or False, otherwise an = comparison of its
        /// trimmed sides as text, otherwise false. Example: "2+1&gt;2 AND ABC=ABC" reduces to "True
        /// AND ABC=ABC" and gives true.
        /// </summary>
        public static bool IF(string IF)
        { 
            // A bare "IF NOT" counts as true.
            if (IF.ToUpper().Trim() == "IF NOT")
            {
                return true;
            }


            IF = DoQuerySequences(IF);

            // Runs after the arithmetic, so "1+2=3" is compared as "3=3".
            IF = CompareNumericals(IF);


            bool? lastMatch = null;
            string lastOp = "AND";

            // Each match is one term: an optional NOT, then atoms (quoted text, or a word with an
            // optional '.part'), each followed by at most one operator character. This keeps "A=B"
            // and "X.Y=2" whole.
            foreach (Match m in Regex.Matches(IF, @"(NOT)*\s*((?:(?:(?:\""[^\""]+\"")|(?:\'[^\']+\')|(?:\w+(?:\.\w+)?))(?:[=\+\-\*\\<>\?\&])?)+)\s*(?:\s+(AND|OR))?", RegexOptions.IgnoreCase))
            {


                var item = m.Groups[2].Value;
                var IsTrue = false;

                if (m.Groups[1].Value.Length == 0 && (item.ToUpper() == "AND" || item.ToUpper() == "OR"))
                {
                    lastOp = item.ToUpper();
                    continue;
                }

                // TryParse accepts True or False in any case, which covers the text produced by
                // CompareNumericals and the string functions. On failure it leaves IsTrue false.
                if (!bool.TryParse(item, out IsTrue))
                {


                    var logicSplit = item.Split(new string[] { "!=", "=" }, StringSplitOptions.None);

                    if (logicSplit.Length > 1)
                    {
                        IsTrue = logicSplit[0].Trim() == logicSplit[1].Trim();
                        if (item.Contains("!="))
                        {
                            IsTrue = !IsTrue;
                        }

                    }


                }
                // A term marked NOT is negated, and the first term sets the result. A later term
                // after OR makes the result true when that term is true, and any other later term
                // makes it false when that term is false.
                if (m.Groups[1].Value.Trim().ToUpper() == "NOT")
                {
                    IsTrue = !IsTrue;
                }
                if (!lastMatch.HasValue)
                {
                    lastMatch = IsTrue;
                }
                else if (lastOp == "OR")
                {
                    lastMatch = IsTrue ? true : lastMatch;
                }
                else
                {
                    lastMatch = IsTrue ? lastMatch : false;
                }
                lastOp = "AND";
            }



            // If no term is found, for example in empty text, the result is false.
            if (!lastMatch.HasValue)
            {
                return false;
            }
            return lastMatch.Value;
        }
        #endregion
        #region Maths Functions
        /// <summary>
        /// Reduces arithmetic in the text and leaves everything else as it is. Innermost bracket
        /// groups are evaluated recursively until a pass changes nothing, and then the operator
        /// passes run. Numbers must sit right next to their operators, because the chain pattern in
        /// DoSum allows no spaces: "2 + 3" stays as written.
        /// </summary>
        public static string DoMaths(string Query)
        {
            Query = RemoveTextAndSpaces(Query);



            while (Query.Contains('(') || Query.Contains(')'))
            {
                // Remove all the paranthesis

                string Query2 = Query;

                // Example: "(2+3)*4" matches "(2+3)", which evaluates to "5", giving "5*4" and
                // later "20".
                Query = Regex.Replace(Query, @"\([^\(]+?\)+", new MatchEvaluator(paraNthesisMatchEvaluator));


                // Stopping when a pass changes nothing, as with an unmatched bracket, keeps the
                // loop from spinning.
                if (Query == Query2)
                {
                    break;
                }

            }


            // Do * sum
            if (Query.Contains('/'))
            {
                // Operators are applied in the order /, *, +, -, each one over the whole string
                // before the next. So 6/2*3 becomes 3*3 and then 9, and 8-2+1 becomes 8-1 and then
                // 7.
                Query = DoSum(Query, @"\/", new Func<double, double, double>(DivideOp));
            }

            if (Query.Contains('*'))
            {
                Query = DoSum(Query, @"\*", new Func<double, double, double>(MultiplyOp));
            }

            if (Query.Contains('+'))
            {
                Query = DoSum(Query, @"\+", new Func<double, double, double>(AddOp));
            }

            if (Query.Contains('-'))
            {
                Query = DoSum(Query, @"\-", new Func<double, double, double>(SubstractOp));
            }


            return Query;
        }

        /// <summary>
        /// Strips every leading '(' and trailing ')' from the match and reduces what is left.
        /// </summary>
        private static string paraNthesisMatchEvaluator(Match m)
        {
            return DoMaths(m.Value.Trim(new char[] { '(', ')' }));
        }

        private static string RemoveTextAndSpaces(string query)
        {
            string query2 = query;

            var regex = @"'[^']+'";

            Regex.Replace(query2, regex, removeTextAndSpacesMatchEval);

            return query;
        }

        /// <summary>
        /// Replaces each "number operator number" with True or False, with spaces allowed around
        /// the operator. Example: "3 &gt; 2 AND 1=4" becomes "True AND False".
        /// </summary>
        public static string CompareNumericals(string Query)
        {

            string pattern = string.Format(@"([\d\.]+)\s*([=><!]+)\s*({0})", @"[\d\.]+");


            Regex r = new Regex(pattern);
            return r.Replace(Query, new MatchEvaluator(CompareNumericals));
        }

        /// <summary>
        /// Any operator text outside the listed cases, such as "==", gives False.
        /// </summary>
        public static string CompareNumericals(Match m)
        {
            // Parsing uses the invariant culture.
            double firstSymbol = double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);

            string Operator = m.Groups[2].Value;

            double SecondSymbol = double.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);

            switch (Operator)
            {
                case "<":
                    {
                        if (!ValueIsBelow(firstSymbol, SecondSymbol))
                        {
                            return bool.FalseString;
                        }
                        else
                        {
                            return bool.TrueString;
                        }
                    }
                case ">":
                    {
                        if (!ValueIsBiggerThan(firstSymbol, SecondSymbol))
                        {
                            return bool.FalseString;
                        }
                        else
                        {
                            return bool.TrueString;
                        }
                    }
                case "=":
                    {
                        if (!ValueIsEqual(firstSymbol, SecondSymbol))
                        {
                            return bool.FalseString;
                        }
                        else
                        {
                            return bool.TrueString;
                        }

                    }

                case "=>":
                    {
                        if (!ValueIsBelow(firstSymbol, SecondSymbol) && !ValueIsEqual(firstSymbol, SecondSymbol))
                        {
                            return bool.FalseString;
                        }
                        else
                        {
                            return bool.TrueString;
                        }

                    }

                case "=<":
                    {
                        if (!ValueIsBiggerThan(firstSymbol, SecondSymbol) && !ValueIsEqual(firstSymbol, SecondSymbol))
                        {
                            return bool.FalseString;
                        }
                        else
                        {
                            return bool.TrueString;
                        }

                    }

                case "!=":
                    {
                        if (ValueIsEqual(firstSymbol, SecondSymbol))
                        {
                            return bool.FalseString;
                        }
                        else
                        {
                            return bool.TrueString;
                        }

                    }

            }
            return bool.FalseString;


        }

        internal static bool ValueIsBelow(double firstSymbol, double SecondSymbol)
        {
            return firstSymbol < SecondSymbol;
        }

        internal static bool ValueIsBiggerThan(double firstSymbol, double SecondSymbol)
        {
            return firstSymbol > SecondSymbol;
        }

        internal static bool ValueIsEqual(double firstSymbol, double SecondSymbol)
        {
            return firstSymbol == SecondSymbol;
        }

        internal static double AddOp(double p0, double p1)
        {
            return p0 + p1;
        }

        internal static double MultiplyOp(double p0, double p1)
        {
            return p0 * p1;
        }

        internal static double DivideOp(double p0, double p1)
        {
            return p0 / p1;
        }

        internal static double SubstractOp(double p0, double p1)
        {
            return p0 - p1;
        }

        /// <summary>
        /// Evaluates chains of one operator from left to right: the first number starts the total,
        /// and each later number is combined with it by method. Operator is a regex fragment.
        /// Example with "+": "1+2+3" matches as one chain, with 1 in group 1 and 2 and 3 captured
        /// in group 3, giving "6". Each number may carry its own sign, so "4*-2" gives "-8".
        /// </summary>
        public static string DoSum(string Query, string Operator, Delegate method)
        {
            Regex Ops = new Regex(@"((?:[+\-])?[\d.]+)(?:(" + Operator + @")((?:[+\-])?[\d.]+))+");

            MatchCollection Matches = Ops.Matches(Query);
            while (Matches.Count > 0)
            {
                foreach (Match CurrentMatch in Matches)
                {
                    double M1 = double.Parse(CurrentMatch.Groups[1].Value, CultureInfo.InvariantCulture);

                    for (int i = 0; i < CurrentMatch.Groups[3].Captures.Count; i++)
                    {
                        double M2 = double.Parse(CurrentMatch.Groups[3].Captures[i].Value, CultureInfo.InvariantCulture);
                        M1 = (double)method.DynamicInvoke(new object[] { M1, M2 });
                    }
                    // Only this chain is replaced, at its own position, and the outer loop
                    // rescans until no chain remains. A leading sign after a digit becomes '+' for a
                    // result that is not negative, so it still joins the number before it.
                    string M1Text = M1.ToString(CultureInfo.InvariantCulture);
                    // Example: in the + pass, "4-2+5" matches "-2+5" right after the digit 4. The
                    // result 3 is written as "+3", giving "4+3", and the next scan makes "7".
                    if (CurrentMatch.Index > 0 && char.IsDigit(Query[CurrentMatch.Index - 1]) && "+-".Contains(CurrentMatch.Groups[1].Value[0]) && M1 >= 0)
                    {
                        M1Text = "+" + M1Text;
                    }
                    Query = Query.Remove(CurrentMatch.Index, CurrentMatch.Length).Insert(CurrentMatch.Index, M1Text);
                    // After each replacement, brackets left around a single number, such as "(6)",
                    // are dropped.
                    Query = RemovePointlessParanthesis(Query);
                    break;
                }
                Matches = Ops.Matches(Query);
            }
            return Query;
        }

        /// <summary>
        /// Example: "(-2.5)*2" becomes "-2.5*2".
        /// </summary>
        public static string RemovePointlessParanthesis(string Query)
        {
            Regex RegexParanthesis = new Regex(@"\(([-+]?[\d.]+)\)");
            return RegexParanthesis.Replace(Query, "$1");
        }

        #endregion

        #region public methods
        /// <summary>
        /// Label lines start with GOTO, the label and a colon, compared after trimming and ignoring
        /// case, and the first such line wins. Example: label "end:" matches a line "gotoEnd:". If
        /// no label exists it returns currentLine, so the caller simply moves on.
        /// </summary>
        public static int FindLineOfGoto(string Goto, int currentLine, ref string[] lines)
        {
            var label = Goto.ToUpper().Trim().TrimEnd(new char[] { ':' });
            var labelLine = lines.FirstOrDefault((line) => line.Trim().ToUpper().StartsWith("GOTO" + label + ":"));
            // IndexOf returns the first element equal to that text, which is the line
            // FirstOrDefault found, since both search from the start.
            if (labelLine != null)

                return Array.IndexOf(lines, labelLine);


            return currentLine;
        }

        /// <summary>
        /// Finds the else or end of a block: the next IF NOT or ENDIF at the same nesting level.
        /// </summary>
        public static int FindMatchingNotIf(int currentLine, ref string[] lines)
        {
            var prevLine = currentLine;

            return FindMatchingNotIf(prevLine, ref lines, false);
        }
        public static int FindMatchingNotIf(int currentLine, ref string[] lines, bool onlyEndIf)
        {

            currentLine++;
            int nested = 0;

            for (; currentLine < lines.Length; currentLine++)
            {
                var stoc = lines[currentLine].TrimStart();
                stoc = stoc.ToUpper();

                if (stoc.StartsWith("IF ") && !stoc.StartsWith("IF NOT "))
                {
                    nested++;
                }
                else if ((!onlyEndIf && stoc.StartsWith("IF NOT ")) || stoc.StartsWith("ENDIF"))
                {

                    if (nested <= 0)
                    {
                        return currentLine;
                    }
                    else
                    {
                        if (stoc.StartsWith("ENDIF"))
                        {
                            nested--;
                        }
                    }
                }
            }

            return currentLine;
        }
        #endregion
        #region private matchEvaluators

        private static string removeTextAndSpacesMatchEval(Match m)
        {
            var m2 = m;
            if ((m2.Length & 1) > 0) //REMOVE TEXT
                return "-";
            else
                return string.Empty;

        }
        #endregion


    }
}
