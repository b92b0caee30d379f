namespace ArtManagedLibrary.OldDXF
{
    using System;
    using System.IO;

    /**
     * A DXF tokenizer: returns one token per line (not including newlines in the token)
     */
    [CLSCompliant(false)]
    public class DXFTokenizer
    {

        /// <summary>
        /// The first line is read at once as lookahead. Tokens are whole lines without their line
        /// terminator.
        /// </summary>
        public DXFTokenizer(System.IO.StreamReader dxfFile)
        {
            dxffile = dxfFile;
            lastTokenRead = null;
            lineNo = 0;
            // nextTokenLast always holds the next unconsumed line, and null there means the input
            // is exhausted.
            nextTokenLast = dxfFile.ReadLine();
            charsRead = 0;
        }

        /**
         * Throw an exception giving info about the last token read.
         */
        public void throwErrorLastToken()
        {
            throw new Exception(String.Format("Error at line {0}, after token <{1}>.",
                        lastLineno().ToString(), lastTokenRead));
        }

        /**
         * Assert that the next token is as specified.
         */
        public void sassert(String str)
        {
            nextToken();
            // This compares exactly, with no trimming, so a padded line such as "  0" does not
            // match "0".
            if (String.Compare(lastTokenRead, str) != 0)
                throw new Exception(String.Format("Expected token <{0}> before line {1}, got instead <{2}>.",
                                    str, lineNo.ToString(), lastTokenRead));
        }

        /**
         * Tokenized assert; the token must be present and match the argument.
         */
        public void wassert(String str)
        {
            nextToken();
            if (lastTokenRead == null)
                throw new Exception(String.Format("Expected token <{0}> before line {1}; nullptr instead.",
                    str, lineNo.ToString()));
            // Both sides are trimmed before comparing, so "  0" matches "0".
            if (String.Compare(lastTokenRead.Trim(), str.Trim()) != 0)
                throw new Exception(String.Format("Expected token <{0}> before line {1}, got instead <{2}>.",
                                    str, lineNo.ToString(), lastTokenRead));
        }

        /**
         * Read an Integer from the stream (returns 0 if no token is left).
         */
        public int readInt()
        {
            // At end of input this returns 0 without consuming anything, so the caller cannot tell
            // it apart from a literal 0.
            if (nextTokenLast == null)
                return 0;
            nextToken();
            return Convert.ToInt32(lastTokenRead);
        }

        /**
         * Read a Double from the stream (returns 0 if no token is left).
         */
        public double readDouble()
        {
            if (nextTokenLast == null)
                return 0;
            nextToken();
            // Parsed with the invariant culture's number format.
            return Convert.ToDouble(lastTokenRead, System.Globalization.CultureInfo.InvariantCulture);
        }

        /**
         * Ignore tokens until one is found starting with str (recognizes no overlaps).
         * The token is also ignored.
         * Returns true if the token is found, false if EOF is reached without finding it.
         */
        public bool ignoreUntilIncluding(String str)
        {
            // This loop runs at most once. On a match, the marker token is consumed and true is
            // returned.
            while (ignoreUntil(str))
            {
                nextToken();
                return true;
            }
            return false;
        }

        /**
         * Ignore tokens until one is found starting with str (recognizes no overlaps).
         * Returns true if the token is found, false if EOF is reached without finding it.
         */
        public bool ignoreUntil(String str)
        {
            // This is whole-token equality after trimming, not a prefix test. It stops with the
            // matching token still unconsumed.
            while (peek() != null && String.Compare(peek().Trim(), str.Trim()) != 0)
                nextToken();

            return (peek() != null);
        }

        /**
         * Check if the next token starts with str (without removing it).
         */
        public bool peekNextIs(String str)
        {
            // This requires a token to be left, since peek() is null at end of input.
            return String.Compare(str.Trim(), peek().Trim()) == 0;
        }

        /**
         * Number of lines read.
         */
        public int lastLineno()
        {
            return lineNo;
        }

        /**
         * Return the peeked at token.
         */
        public String peek()
        {
            return nextTokenLast;
        }

        /**
         * Read the next token.
         */
        public String nextToken()
        {
            if (nextTokenLast == null)
                return null;
            lineNo++;
            lastTokenRead = nextTokenLast;
            nextTokenLast = dxffile.ReadLine();
            // This counts token characters without line terminators. The pair "  0" and "TEXT"
            // adds 7.
            charsRead += (ulong)lastTokenRead.Length;
            return lastTokenRead;
        }

        ulong charsRead;
        public ulong CharacterCount
        {
            get { return charsRead; }
        }

        private string nextTokenLast;
        private string lastTokenRead;
        private int lineNo;
        private StreamReader dxffile;
    }
}
