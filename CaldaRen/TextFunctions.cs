using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ArtMessageBox;

namespace CaldaRen
{
    public static class TextFunctions
    {
        /// <summary>   Slices the given source start. </summary>
        ///
        /// <param name="source">   Source for the. </param>
        /// <param name="start">    The start. </param>
        /// <param name="end">      The end. </param>

        public static string Slice(this string source, int start, int end)
        {

            // A negative end counts back from the string's end: on "abcdef", Slice(1, -2) turns
            // end into 4 and returns "bcd".
            if (end < 0) // Keep this for negative end support
            {
                end = source.Length + end;
            }

            // end is exclusive, so the result holds the characters from start through end - 1.
            int len = end - start; // Calculate length
            return source.Substring(start, len); // Return Substring of length characters

        }

        /// <summary>   Parse csv. </summary>
        ///
        /// <param name="path"> Full pathname of the file. </param>
        ///
        /// <returns>   A List&lt;List&lt;string&gt;&gt; </returns>

        public static List<List<string>> ParseCSV(string path)
        {
            return ParseCSV(path, ',');
        }

        /// <summary>   Parse csv. </summary>
        ///
        /// <param name="path">         Full pathname of the file. </param>
        /// <param name="delimiter">    The delimiter. </param>
        ///
        /// <returns>   A List&lt;List&lt;string&gt;&gt; </returns>

        public static List<List<string>> ParseCSV(string path, char delimiter)
        {
            List<List<string>> rows = new List<List<string>>();
            try
            {
                using (StreamReader sr = new StreamReader(path))
                {
                    bool isInit = false;
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Empty lines produce no row.
                        if (line.Length > 0)
                        {
                            // A "sep=" line is skipped only before the first data row. After that,
                            // such a line is parsed as data.
                            if (!(isInit) && line.StartsWith("sep="))
                                continue;
                            else
                                isInit = true;
                            // Each line is parsed on its own, so a quoted field cannot continue
                            // onto the next line.
                            List<string> row = new List<string>();
                            StringBuilder curValue = new StringBuilder(line.Length);
                            bool inQuotes = false;

                            int iMax = line.Length;
                            for (int i = 0; i < iMax; i++)
                            {
                                char c = line[i];

                                if (c == '"')
                                {
                                    // A quote toggles quoting only at the start of a field, at the
                                    // end of the line, or just before a delimiter. A doubled quote
                                    // elsewhere adds one quote, and any other quote is kept as
                                    // text.
                                    if (curValue.Length == 0 || i + 1 >= iMax || line[i + 1] == delimiter)
                                    {
                                        inQuotes = !inQuotes;
                                        continue;

                                    }
                                    else if (line[i + 1] == '"')
                                    {
                                        i++;
                                    }
                                }
                                else if (c == delimiter && !inQuotes)
                                {

                                    // Delimiters inside quotes stay part of the value.
                                    row.Add(curValue.ToString());
                                    curValue = new StringBuilder(line.Length);
                                    continue;
                                }
                                curValue.Append(c);
                            }
                            row.Add(curValue.ToString());
                            rows.Add(row);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A read error is shown to the user, and the rows parsed before it are still
                // returned.
                MessageBoxEx.Show(e.Message);
            }
            return rows;
        }
    }
}
