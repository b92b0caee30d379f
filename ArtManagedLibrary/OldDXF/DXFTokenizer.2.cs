/*
 * Reads a DXF stream one line per token with one line of lookahead. cur holds the next unread line
 * and prev holds the line most recently consumed. nextToken advances both, counting lines and
 * characters. The assertion and read methods each consume one line and then check or convert prev.
 * The constructor already reads the first line, so the reader must be positioned at the start of
 * the data.
 */
using System;
using System.IO;

namespace ArtManagedLibrary.OldDXF {
	[CLSCompliant(false)]
	public class DXFTokenizer {
		private StreamReader dxfFile;
		private string cur;
		private string prev;
		/// <summary>
		/// Counts consumed lines, so after the first nextToken it is 1 and refers to the line now
		/// in prev.
		/// </summary>
		private int lineno;
		/// <summary>
		/// The sum of consumed line lengths, excluding line endings.
		/// </summary>
		private UInt64 character;

		public DXFTokenizer(StreamReader dxfFile) {
			this.dxfFile = dxfFile;
			prev = null;
			lineno = 0;
			cur = dxfFile.ReadLine();
			character = 0;
		}

		public void throwErrorLastToken() {
			String msg = "Error at Line {0} {1}";
			throw new System.Exception(String.Format(msg, this.lineno, this.prev));
		}

		/// <summary>
		/// Consumes one line and compares it exactly, with whitespace included, so " 0" does not
		/// match "0".
		/// </summary>
		public void sassert(string str) {
			string tok = nextToken();
			if (String.Compare(this.prev, str) != 0) {
				String msg = "Assertion Error {0} expected at Line {1} {2} ";
				throw new System.Exception(String.Format(msg, str, this.lineno, this.prev));
			}
		}
		/// <summary>
		/// Trims both sides before comparing and reports end of file separately. At end of file,
		/// nextToken leaves prev unchanged.
		/// </summary>
		public void wassert(string str) {
			string tok = nextToken();
			if (this.prev == null) {
				String msg = "Assertion Error end of File encountered {0} expected at Line {1}";
				throw new System.Exception(String.Format(msg, str, this.lineno));
			}
			if (String.Compare(this.prev.Trim(), str.Trim()) != 0) {
				String msg = "Assertion Error {0} expected at Line {1} {2}";
				throw new System.Exception(String.Format(msg, str, this.lineno, this.prev));
			}
		}
		/// <summary>
		/// When no line remains, returns 0 without consuming anything. Otherwise it consumes a line
		/// and converts it with Convert.ToInt32.
		/// </summary>
		public int readInt() {
			if (this.cur == null) {
				return 0;
			}
			string tok = nextToken();
			return Convert.ToInt32(this.prev);
		}
		public double readDouble() {
			if (this.cur == null) {
				return 0.0;
			}
			string tok = nextToken();
			return Convert.ToDouble(this.prev, System.Globalization.CultureInfo.InvariantCulture);
		}
		public bool ignoreUntilIncluding(string str) {
			String target = str;
			if (ignoreUntil(target)) {
				nextToken();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stops with the matching line still in cur rather than consumed. Returns false if the
		/// stream ran out first.
		/// </summary>
		public bool ignoreUntil(string str) {
			while (this.cur != null) {
				if (String.Compare(this.cur.Trim(), str.Trim()) == 0)
					break;
				nextToken();
			}
			if (this.cur != null)
				return true;
			return false;
		}
		public bool peekNextIs(string str) {
			string tok = str.Trim();
			return String.Compare(tok, this.cur.Trim()) == 0;
		}
		public int lastLineno() {
			return this.lineno;
		}
		public String peek() {
			return this.cur;
		}

		/// <summary>
		/// At end of input it returns null and leaves prev, lineno and the character count
		/// untouched.
		/// </summary>
		public string nextToken() {
			if (this.cur == null) {
				return null;
			}
			this.lineno++;
			this.prev = this.cur;
			cur = dxfFile.ReadLine();
			this.character += (System.UInt64)this.prev.Length;
			return this.prev;
		}

		public System.UInt64 CharacterCount {
			get {
				return character;
			}
		}
	}
}
