using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace CaldaRen.Dxf
{
    /// <summary>
    /// The section of a DXF file DxfReader is reading records from.
    /// </summary>
    internal enum DxfSection
    {
        HeaderSection,
        EntitySection,
        BlockSection,
        TableSection
    }

    /// <summary>
    /// One group code / value pair of a DXF file: Code() is the group code, Value() the value text.
    /// </summary>
    internal sealed class DxfCodePair
    {
        private readonly int code;
        private readonly string value;

        public DxfCodePair(int code, string value)
        {
            this.code = code;
            this.value = value;
        }

        public int Code()
        {
            return code;
        }

        public string Value()
        {
            return value;
        }
    }

    /// <summary>
    /// Reads a DXF file pair by pair with one pair of look-ahead. Advance() moves on: the pair that was
    /// ahead becomes the previous one (Previous()) and the next pair is read ahead (Peek(), null at the end
    /// of the file). Values are trimmed, and each key of the replacements found in a value is
    /// replaced by its text. CharsRead() is the count of characters read so far.
    /// </summary>
    internal sealed class DxfParser : IDisposable
    {
        private StreamReader reader;
        private readonly IDictionary<string, string> replacements;
        private DxfCodePair previous;
        private DxfCodePair current;
        private ulong charCount;

        public DxfParser(StreamReader reader, IDictionary<string, string> replacements)
        {
            this.reader = reader;
            this.replacements = replacements;
            current = ReadPair();
        }

        public ulong CharsRead()
        {
            return charCount;
        }

        public void Advance()
        {
            previous = current;
            current = ReadPair();
        }

        public DxfCodePair Previous()
        {
            return previous;
        }

        public DxfCodePair Peek()
        {
            return current;
        }

        /// <summary>
        /// Skips ahead until the pair ahead has the given group code (the start of the next
        /// record for 0), or the file ends.
        /// </summary>
        public void SkipTo(int code)
        {
            while (current != null && current.Code() != code)
                Advance();
        }

        /// <summary>
        /// Reads on until the previous pair is (code, value), e.g. (0, "ENDSEC"). False if the
        /// file ends first.
        /// </summary>
        public bool SkipPast(int code, string value)
        {
            while (previous == null || previous.Code() != code || !string.Equals(previous.Value(), value, StringComparison.OrdinalIgnoreCase))
            {
                if (current == null)
                    return false;
                Advance();
            }
            return true;
        }

        private DxfCodePair ReadPair()
        {
            if (reader == null)
                return null;
            string codeLine = ReadLine();
            while (codeLine != null && codeLine.Trim().Length == 0)
                codeLine = ReadLine();
            if (codeLine == null)
                return null;
            int code;
            if (!int.TryParse(codeLine.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
                throw new InvalidDataException("Group code expected, found \"" + codeLine + "\".");
            string value = ReadLine();
            if (value == null)
                throw new InvalidDataException("Value missing after group code " + code + ".");
            value = value.Trim();
            if (replacements != null)
                foreach (KeyValuePair<string, string> replacement in replacements)
                    if (!string.IsNullOrEmpty(replacement.Key) && value.Contains(replacement.Key))
                        value = value.Replace(replacement.Key, replacement.Value ?? string.Empty);
            return new DxfCodePair(code, value);
        }

        private string ReadLine()
        {
            string line = reader.ReadLine();
            if (line != null)
                charCount += (ulong)line.Length + 2;
            return line;
        }

        public void Dispose()
        {
            if (reader != null)
            {
                reader.Dispose();
                reader = null;
            }
        }
    }
}
