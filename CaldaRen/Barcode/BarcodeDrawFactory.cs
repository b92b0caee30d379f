namespace CaldaRen.Barcode
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;

    /// <summary>
    /// Draws a barcode of one symbology: Encode turns the text into modules (true = bar), Draw
    /// paints them with a quiet zone on both sides.
    /// </summary>
    public abstract class BarcodeDraw
    {
        private const int QuietZone = 10;

        /// <summary>
        /// The modules of text, left to right; throws ArgumentException for text the symbology
        /// cannot hold.
        /// </summary>
        public abstract bool[] Encode(string text);

        /// <summary>
        /// One pixel a module, bars maxBarHeight high.
        /// </summary>
        public Image Draw(string text, int maxBarHeight)
        {
            bool[] modules = Encode(text);
            return Paint(modules, 1, Math.Max(1, maxBarHeight));
        }

        /// <summary>
        /// Fits the barcode into minWidth..maxWidth by minHeight..maxHeight: whole pixels a module
        /// as wide as maxWidth allows, stretched to maxWidth when that lies outside the range.
        /// </summary>
        public Image Draw(string text, int minHeight, int maxHeight, int minWidth, int maxWidth)
        {
            bool[] modules = Encode(text);
            int total = modules.Length + 2 * QuietZone;
            int scale = Math.Max(1, maxWidth / total);
            int height = Math.Max(1, Math.Max(minHeight, maxHeight));
            Bitmap image = Paint(modules, scale, height);
            if (maxWidth > 0 && (image.Width < minWidth || image.Width > maxWidth))
            {
                Bitmap fitted = new Bitmap(maxWidth, height);
                using (Graphics g = Graphics.FromImage(fitted))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                    g.DrawImage(image, new Rectangle(0, 0, maxWidth, height));
                }
                image.Dispose();
                return fitted;
            }
            return image;
        }

        private static Bitmap Paint(bool[] modules, int scale, int height)
        {
            Bitmap image = new Bitmap((modules.Length + 2 * QuietZone) * scale, height);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                for (int i = 0; i < modules.Length; i++)
                {
                    if (modules[i])
                    {
                        g.FillRectangle(Brushes.Black, (QuietZone + i) * scale, 0, scale, height);
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Appends elements of the given widths, alternating bar and space, starting with a bar.
        /// </summary>
        protected static void AddWidths(List<bool> modules, IEnumerable<int> widths)
        {
            bool bar = true;
            foreach (int width in widths)
            {
                for (int i = 0; i < width; i++)
                {
                    modules.Add(bar);
                }
                bar = !bar;
            }
        }

        /// <summary>
        /// Appends the lowest count bits of pattern, most significant first, 1 = bar.
        /// </summary>
        protected static void AddBits(List<bool> modules, int pattern, int count)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                modules.Add(((pattern >> i) & 1) == 1);
            }
        }

        /// <summary>
        /// Appends count elements, alternating bar and space from a bar, each wide (wide modules)
        /// where its bit in wideBits is set, most significant first.
        /// </summary>
        protected static void AddWideNarrow(List<bool> modules, int wideBits, int count, int wide)
        {
            int[] widths = new int[count];
            for (int i = 0; i < count; i++)
            {
                widths[i] = ((wideBits >> (count - 1 - i)) & 1) == 1 ? wide : 1;
            }
            AddWidths(modules, widths);
        }

        protected static int[] Digits(string text)
        {
            int[] digits = new int[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] < '0' || text[i] > '9')
                {
                    throw new ArgumentException("Only digits can be encoded: " + text, "text");
                }
                digits[i] = text[i] - '0';
            }
            return digits;
        }

        /// <summary>
        /// The mod 10 check digit of EAN/UPC and 2 of 5: weights 3 and 1 from the right.
        /// </summary>
        protected static int Mod10Check(int[] digits)
        {
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                sum += digits[digits.Length - 1 - i] * (i % 2 == 0 ? 3 : 1);
            }
            return (10 - sum % 10) % 10;
        }
    }

    /// <summary>
    /// Hands out the drawer of each symbology.
    /// </summary>
    public static class BarcodeDrawFactory
    {
        public static BarcodeDraw GetSymbology(BarcodeSymbology symbology)
        {
            switch (symbology)
            {
                case BarcodeSymbology.Code39NC:
                case BarcodeSymbology.Code39:
                    return new Code39Draw(false, false);
                case BarcodeSymbology.Code39C:
                    return new Code39Draw(false, true);
                case BarcodeSymbology.Code39X:
                    return new Code39Draw(true, false);
                case BarcodeSymbology.Code93:
                    return new Code93Draw(false);
                case BarcodeSymbology.Code93X:
                    return new Code93Draw(true);
                case BarcodeSymbology.Code128:
                case BarcodeSymbology.Code128B:
                    return new Code128Draw(false);
                case BarcodeSymbology.GS1_128_UCC128_EAN128:
                case BarcodeSymbology.GS1_128_UCC128_CCA:
                case BarcodeSymbology.GS1_128_UCC128_CCB:
                case BarcodeSymbology.GS1_128_UCC128_CCC:
                    // The composite (CC-A/B/C) part is a 2D stack not drawn here: the linear
                    // GS1-128 part carries the data.
                    return new Code128Draw(true);
                case BarcodeSymbology.Code11NC:
                    return new Code11Draw(false);
                case BarcodeSymbology.Code11C:
                    return new Code11Draw(true);
                case BarcodeSymbology.CodeEan13:
                case BarcodeSymbology.EAN13:
                    return new EanUpcDraw(EanUpcDraw.Kind.Ean13, 0);
                case BarcodeSymbology.CodeEan8:
                case BarcodeSymbology.EAN8:
                    return new EanUpcDraw(EanUpcDraw.Kind.Ean8, 0);
                case BarcodeSymbology.UPCA:
                    return new EanUpcDraw(EanUpcDraw.Kind.UpcA, 0);
                case BarcodeSymbology.UPCA_plus2:
                    return new EanUpcDraw(EanUpcDraw.Kind.UpcA, 2);
                case BarcodeSymbology.UPCE:
                    return new EanUpcDraw(EanUpcDraw.Kind.UpcE, 0);
                case BarcodeSymbology.UPCE_plus2:
                    return new EanUpcDraw(EanUpcDraw.Kind.UpcE, 2);
                case BarcodeSymbology.UPCExtension2:
                    return new EanUpcDraw(EanUpcDraw.Kind.Extension, 2);
                case BarcodeSymbology.UPCExtension5:
                    return new EanUpcDraw(EanUpcDraw.Kind.Extension, 5);
                case BarcodeSymbology.Codabar:
                    return new CodabarDraw();
                case BarcodeSymbology.Code25InterleavedNC:
                case BarcodeSymbology.ITF:
                    return new TwoOfFiveDraw(true, false);
                case BarcodeSymbology.Code25InterleavedC:
                    return new TwoOfFiveDraw(true, true);
                case BarcodeSymbology.Code25StandardNC:
                case BarcodeSymbology._1D_Code2Of5Industrial:
                    return new TwoOfFiveDraw(false, false);
                case BarcodeSymbology.Code25StandardC:
                    return new TwoOfFiveDraw(false, true);
                default:
                    throw new ArgumentException("No barcode drawer for " + symbology + ".", "symbology");
            }
        }

        /// <summary>
        /// Code 39 (optionally full ASCII, optionally with the mod 43 check character).
        /// </summary>
        private sealed class Code39Draw : BarcodeDraw
        {
            internal const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
            private static readonly int[] Encodings =
            {
                0x034, 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064,
                0x109, 0x049, 0x148, 0x019, 0x118, 0x058, 0x00D, 0x10C, 0x04C, 0x01C,
                0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016,
                0x181, 0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x0A8,
                0x0A2, 0x08A, 0x02A
            };
            private const int Asterisk = 0x094;
            private readonly bool fullAscii;
            private readonly bool check;

            public Code39Draw(bool fullAscii, bool check)
            {
                this.fullAscii = fullAscii;
                this.check = check;
            }

            public override bool[] Encode(string text)
            {
                string data = fullAscii ? FullAscii(text, "$%/+") : text.ToUpperInvariant();
                List<bool> modules = new List<bool>();
                AddChar(modules, Asterisk);
                int sum = 0;
                foreach (char c in data)
                {
                    int index = Alphabet.IndexOf(c);
                    if (index < 0)
                    {
                        throw new ArgumentException("Code 39 cannot hold '" + c + "'.", "text");
                    }
                    sum += index;
                    AddChar(modules, Encodings[index]);
                }
                if (check)
                {
                    AddChar(modules, Encodings[sum % 43]);
                }
                AddWideNarrow(modules, Asterisk, 9, 3);
                return modules.ToArray();
            }

            private static void AddChar(List<bool> modules, int encoding)
            {
                AddWideNarrow(modules, encoding, 9, 3);
                modules.Add(false);
            }

            /// <summary>
            /// Full ASCII: characters outside the alphabet become a shift character ($ % / +, in
            /// the order given by shifts) and a letter.
            /// </summary>
            internal static string FullAscii(string text, string shifts)
            {
                char dollar = shifts[0], percent = shifts[1], slash = shifts[2], plus = shifts[3];
                StringBuilder sb = new StringBuilder();
                foreach (char c in text)
                {
                    if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || c == ' ' || c == '-' || c == '.')
                        sb.Append(c);
                    else if (c == 0)
                        sb.Append(percent).Append('U');
                    else if (c >= 1 && c <= 26)
                        sb.Append(dollar).Append((char)('A' + c - 1));
                    else if (c >= 27 && c <= 31)
                        sb.Append(percent).Append((char)('A' + c - 27));
                    else if ((c >= '!' && c <= ',') || c == '/' || c == ':')
                        sb.Append(slash).Append(c == ':' ? 'Z' : (char)('A' + c - '!'));
                    else if (c >= ';' && c <= '?')
                        sb.Append(percent).Append((char)('F' + c - ';'));
                    else if (c == '@')
                        sb.Append(percent).Append('V');
                    else if (c >= '[' && c <= '_')
                        sb.Append(percent).Append((char)('K' + c - '['));
                    else if (c == '`')
                        sb.Append(percent).Append('W');
                    else if (c >= 'a' && c <= 'z')
                        sb.Append(plus).Append((char)('A' + c - 'a'));
                    else if (c >= '{' && c <= 127)
                        sb.Append(percent).Append((char)('P' + c - '{'));
                    else
                        throw new ArgumentException("Full ASCII cannot hold '" + c + "'.", "text");
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Code 93 with its two check characters C and K (optionally full ASCII).
        /// </summary>
        private sealed class Code93Draw : BarcodeDraw
        {
            // a, b, c, d are the shift characters ($) (%) (/) (+); '*' is start/stop.
            private const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%abcd*";
            private static readonly int[] Encodings =
            {
                0x114, 0x148, 0x144, 0x142, 0x128, 0x124, 0x122, 0x150, 0x112, 0x10A,
                0x1A8, 0x1A4, 0x1A2, 0x194, 0x192, 0x18A, 0x168, 0x164, 0x162, 0x134,
                0x11A, 0x158, 0x14C, 0x146, 0x12C, 0x116, 0x1B4, 0x1B2, 0x1AC, 0x1A6,
                0x196, 0x19A, 0x16C, 0x166, 0x136, 0x13A, 0x12E, 0x1D4, 0x1D2, 0x1CA,
                0x16E, 0x176, 0x1AE, 0x126, 0x1DA, 0x1D6, 0x132, 0x15E
            };
            private readonly bool fullAscii;

            public Code93Draw(bool fullAscii)
            {
                this.fullAscii = fullAscii;
            }

            public override bool[] Encode(string text)
            {
                string data = fullAscii ? Code39Draw.FullAscii(text, "abcd") : text.ToUpperInvariant();
                List<int> values = new List<int>();
                foreach (char c in data)
                {
                    int index = Alphabet.IndexOf(c);
                    if (index < 0 || index > 46)
                    {
                        throw new ArgumentException("Code 93 cannot hold '" + c + "'.", "text");
                    }
                    values.Add(index);
                }
                values.Add(CheckValue(values, 20));
                values.Add(CheckValue(values, 15));
                List<bool> modules = new List<bool>();
                AddBits(modules, Encodings[47], 9);
                foreach (int value in values)
                {
                    AddBits(modules, Encodings[value], 9);
                }
                AddBits(modules, Encodings[47], 9);
                modules.Add(true);
                return modules.ToArray();
            }

            private static int CheckValue(List<int> values, int maxWeight)
            {
                int sum = 0;
                for (int i = 0; i < values.Count; i++)
                {
                    sum += values[values.Count - 1 - i] * (i % maxWeight + 1);
                }
                return sum % 47;
            }
        }

        /// <summary>
        /// Code 128 in code set B; as GS1-128 it starts with FNC1.
        /// </summary>
        private sealed class Code128Draw : BarcodeDraw
        {
            private static readonly string[] Patterns =
            {
                "212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213",
                "221312", "231212", "112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132",
                "221231", "213212", "223112", "312131", "311222", "321122", "321221", "312212", "322112", "322211",
                "212123", "212321", "232121", "111323", "131123", "131321", "112313", "132113", "132311", "211313",
                "231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121", "313121", "211331",
                "231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111",
                "314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214",
                "112412", "122114", "122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111",
                "111242", "121142", "121241", "114212", "124112", "124211", "411212", "421112", "421211", "212141",
                "214121", "412121", "111143", "111341", "131141", "114113", "114311", "411113", "411311", "113141",
                "114131", "311141", "411131", "211412", "211214", "211232", "2331112"
            };
            private const int StartB = 104;
            private const int Fnc1 = 102;
            private const int Stop = 106;
            private readonly bool gs1;

            public Code128Draw(bool gs1)
            {
                this.gs1 = gs1;
            }

            public override bool[] Encode(string text)
            {
                List<int> values = new List<int>();
                values.Add(StartB);
                if (gs1)
                {
                    values.Add(Fnc1);
                }
                foreach (char c in text)
                {
                    if (c < ' ' || c > 127)
                    {
                        throw new ArgumentException("Code 128 B cannot hold '" + c + "'.", "text");
                    }
                    values.Add(c - ' ');
                }
                int sum = values[0];
                for (int i = 1; i < values.Count; i++)
                {
                    sum += values[i] * i;
                }
                values.Add(sum % 103);
                values.Add(Stop);
                List<bool> modules = new List<bool>();
                foreach (int value in values)
                {
                    List<int> widths = new List<int>();
                    foreach (char w in Patterns[value])
                    {
                        widths.Add(w - '0');
                    }
                    AddWidths(modules, widths);
                }
                return modules.ToArray();
            }
        }

        /// <summary>
        /// Code 11, optionally with its C check character.
        /// </summary>
        private sealed class Code11Draw : BarcodeDraw
        {
            private const string Alphabet = "0123456789-";
            private static readonly int[] Encodings = { 0x01, 0x11, 0x09, 0x18, 0x05, 0x14, 0x0C, 0x03, 0x12, 0x10, 0x04 };
            private const int StartStop = 0x06;
            private readonly bool check;

            public Code11Draw(bool check)
            {
                this.check = check;
            }

            public override bool[] Encode(string text)
            {
                List<int> values = new List<int>();
                foreach (char c in text)
                {
                    int index = Alphabet.IndexOf(c);
                    if (index < 0)
                    {
                        throw new ArgumentException("Code 11 cannot hold '" + c + "'.", "text");
                    }
                    values.Add(index);
                }
                if (check)
                {
                    int sum = 0;
                    for (int i = 0; i < values.Count; i++)
                    {
                        sum += values[values.Count - 1 - i] * (i % 10 + 1);
                    }
                    values.Add(sum % 11);
                }
                List<bool> modules = new List<bool>();
                AddWideNarrow(modules, StartStop, 5, 2);
                modules.Add(false);
                foreach (int value in values)
                {
                    AddWideNarrow(modules, Encodings[value], 5, 2);
                    modules.Add(false);
                }
                AddWideNarrow(modules, StartStop, 5, 2);
                return modules.ToArray();
            }
        }

        /// <summary>
        /// Codabar from the glyphs of CodabarGlyphFactory; text without its own start/stop
        /// characters gets the factory's 'T' at both ends.
        /// </summary>
        private sealed class CodabarDraw : BarcodeDraw
        {
            public override bool[] Encode(string text)
            {
                CodabarGlyphFactory factory = CodabarGlyphFactory.Instance;
                if (!factory.IsLegalString(text))
                {
                    throw new ArgumentException("Codabar cannot hold " + text, "text");
                }
                string data = text.Length > 0 && "ABCDabcd".IndexOf(text[0]) >= 0 ? text : "T" + text + "T";
                List<bool> modules = new List<bool>();
                foreach (Glyph glyph in factory.GetGlyphs(data, false))
                {
                    VaryLengthGlyph bars = (VaryLengthGlyph)glyph;
                    if (modules.Count > 0)
                    {
                        modules.Add(false);
                    }
                    AddWideNarrow(modules, bars.BitEncoding, bars.BitEncodingWidth, 3);
                }
                return modules.ToArray();
            }
        }

        /// <summary>
        /// EAN-13, EAN-8, UPC-A, UPC-E and the 2/5 digit add-ons, from the left (odd) and right
        /// glyph sets of CodeEan8GlyphFactory; the even set is the right set read backwards.
        /// </summary>
        private sealed class EanUpcDraw : BarcodeDraw
        {
            internal enum Kind { Ean13, Ean8, UpcA, UpcE, Extension }

            private static readonly string[] Ean13Parity =
                { "LLLLLL", "LLGLGG", "LLGGLG", "LLGGGL", "LGLLGG", "LGGLLG", "LGGGLL", "LGLGLG", "LGLGGL", "LGGLGL" };
            private static readonly string[] UpcEParity =
                { "GGGLLL", "GGLGLL", "GGLLGL", "GGLLLG", "GLGGLL", "GLLGGL", "GLLLGG", "GLGLGL", "GLGLLG", "GLLGLG" };
            private static readonly string[] Ext2Parity = { "LL", "LG", "GL", "GG" };
            private static readonly string[] Ext5Parity =
                { "GGLLL", "GLGLL", "GLLGL", "GLLLG", "LGGLL", "LLGGL", "LLLGG", "LGLGL", "LGLLG", "LLGLG" };

            private readonly Kind kind;
            private readonly int addOn;

            public EanUpcDraw(Kind kind, int addOn)
            {
                this.kind = kind;
                this.addOn = addOn;
            }

            public override bool[] Encode(string text)
            {
                List<bool> modules = new List<bool>();
                string main = text;
                string extra = null;
                if (kind == Kind.Extension)
                {
                    AddExtension(modules, Digits(text));
                    return modules.ToArray();
                }
                if (addOn > 0)
                {
                    if (text.Length <= addOn)
                    {
                        throw new ArgumentException("The text has no room for the add-on: " + text, "text");
                    }
                    main = text.Substring(0, text.Length - addOn);
                    extra = text.Substring(text.Length - addOn);
                }
                int[] digits = Digits(main);
                switch (kind)
                {
                    case Kind.Ean13:
                        AddEan13(modules, WithCheck(digits, 12));
                        break;
                    case Kind.UpcA:
                        int[] ean = new int[13];
                        Array.Copy(WithCheck(digits, 11), 0, ean, 1, 12);
                        AddEan13(modules, ean);
                        break;
                    case Kind.Ean8:
                        AddEan8(modules, WithCheck(digits, 7));
                        break;
                    case Kind.UpcE:
                        AddUpcE(modules, digits);
                        break;
                }
                if (extra != null)
                {
                    for (int i = 0; i < 9; i++)
                    {
                        modules.Add(false);
                    }
                    AddExtension(modules, Digits(extra));
                }
                return modules.ToArray();
            }

            /// <summary>
            /// The digits with their check digit: length digits get it appended, length + 1
            /// digits must already end in it.
            /// </summary>
            private static int[] WithCheck(int[] digits, int length)
            {
                int[] result = new int[length + 1];
                if (digits.Length == length)
                {
                    Array.Copy(digits, result, length);
                    result[length] = Mod10Check(digits);
                    return result;
                }
                if (digits.Length == length + 1)
                {
                    int[] body = new int[length];
                    Array.Copy(digits, body, length);
                    if (Mod10Check(body) != digits[length])
                    {
                        throw new ArgumentException("Wrong check digit.", "text");
                    }
                    return digits;
                }
                throw new ArgumentException("Expected " + length + " or " + (length + 1) + " digits.", "text");
            }

            private static void AddDigit(List<bool> modules, int digit, char set)
            {
                CompositeGlyph glyph = (CompositeGlyph)CodeEan8GlyphFactory.Instance.GetGlyphs((char)('0' + digit), true)[0];
                if (set == 'L')
                {
                    AddBits(modules, glyph.First.BitEncoding, 7);
                }
                else if (set == 'R')
                {
                    AddBits(modules, glyph.Second.BitEncoding, 7);
                }
                else
                {
                    int reversed = 0;
                    for (int i = 0; i < 7; i++)
                    {
                        reversed |= ((glyph.Second.BitEncoding >> i) & 1) << (6 - i);
                    }
                    AddBits(modules, reversed, 7);
                }
            }

            private static void AddGuard(List<bool> modules, char guard)
            {
                VaryLengthGlyph glyph = (VaryLengthGlyph)CodeEan8GlyphFactory.Instance.GetGlyphs(guard, false)[0];
                AddBits(modules, glyph.BitEncoding, glyph.BitEncodingWidth);
            }

            private static void AddEan13(List<bool> modules, int[] digits)
            {
                string parity = Ean13Parity[digits[0]];
                AddGuard(modules, '*');
                for (int i = 1; i <= 6; i++)
                {
                    AddDigit(modules, digits[i], parity[i - 1]);
                }
                AddGuard(modules, '|');
                for (int i = 7; i <= 12; i++)
                {
                    AddDigit(modules, digits[i], 'R');
                }
                AddGuard(modules, '*');
            }

            private static void AddEan8(List<bool> modules, int[] digits)
            {
                AddGuard(modules, '*');
                for (int i = 0; i < 4; i++)
                {
                    AddDigit(modules, digits[i], 'L');
                }
                AddGuard(modules, '|');
                for (int i = 4; i < 8; i++)
                {
                    AddDigit(modules, digits[i], 'R');
                }
                AddGuard(modules, '*');
            }

            /// <summary>
            /// UPC-E of number system 0: six digits (seven with the check digit of the expanded
            /// UPC-A, or eight with the leading 0 too).
            /// </summary>
            private static void AddUpcE(List<bool> modules, int[] digits)
            {
                int[] six = new int[6];
                int offset = digits.Length == 8 ? 1 : 0;
                if (digits.Length < 6 || digits.Length > 8 || (offset == 1 && digits[0] != 0))
                {
                    throw new ArgumentException("UPC-E takes 6 digits of number system 0.", "text");
                }
                Array.Copy(digits, offset, six, 0, 6);
                int check = Mod10Check(ExpandUpcE(six));
                if (digits.Length > 6 && digits[digits.Length - 1] != check)
                {
                    throw new ArgumentException("Wrong check digit.", "text");
                }
                string parity = UpcEParity[check];
                AddGuard(modules, '*');
                for (int i = 0; i < 6; i++)
                {
                    AddDigit(modules, six[i], parity[i]);
                }
                AddBits(modules, 0x15, 6);
            }

            /// <summary>
            /// The 11 digits of the UPC-A a UPC-E stands for.
            /// </summary>
            private static int[] ExpandUpcE(int[] d)
            {
                string s;
                switch (d[5])
                {
                    case 0:
                    case 1:
                    case 2:
                        s = "0" + d[0] + d[1] + d[5] + "0000" + d[2] + d[3] + d[4];
                        break;
                    case 3:
                        s = "0" + d[0] + d[1] + d[2] + "00000" + d[3] + d[4];
                        break;
                    case 4:
                        s = "0" + d[0] + d[1] + d[2] + d[3] + "00000" + d[4];
                        break;
                    default:
                        s = "0" + d[0] + d[1] + d[2] + d[3] + d[4] + "0000" + d[5];
                        break;
                }
                return Digits(s);
            }

            private static void AddExtension(List<bool> modules, int[] digits)
            {
                string parity;
                if (digits.Length == 2)
                {
                    parity = Ext2Parity[(digits[0] * 10 + digits[1]) % 4];
                }
                else if (digits.Length == 5)
                {
                    int sum = 3 * (digits[0] + digits[2] + digits[4]) + 9 * (digits[1] + digits[3]);
                    parity = Ext5Parity[sum % 10];
                }
                else
                {
                    throw new ArgumentException("An add-on has 2 or 5 digits.", "text");
                }
                AddBits(modules, 0xB, 4);
                for (int i = 0; i < digits.Length; i++)
                {
                    if (i > 0)
                    {
                        AddBits(modules, 0x1, 2);
                    }
                    AddDigit(modules, digits[i], parity[i]);
                }
            }
        }

        /// <summary>
        /// Interleaved 2 of 5 (ITF) and Industrial (standard) 2 of 5, optionally with the mod 10
        /// check digit.
        /// </summary>
        private sealed class TwoOfFiveDraw : BarcodeDraw
        {
            private static readonly int[] Encodings = { 0x06, 0x11, 0x09, 0x18, 0x05, 0x14, 0x0C, 0x03, 0x12, 0x0A };
            private readonly bool interleaved;
            private readonly bool check;

            public TwoOfFiveDraw(bool interleaved, bool check)
            {
                this.interleaved = interleaved;
                this.check = check;
            }

            public override bool[] Encode(string text)
            {
                List<int> digits = new List<int>(Digits(text));
                if (check)
                {
                    digits.Add(Mod10Check(digits.ToArray()));
                }
                List<bool> modules = new List<bool>();
                if (interleaved)
                {
                    if (digits.Count % 2 == 1)
                    {
                        digits.Insert(0, 0);
                    }
                    AddWidths(modules, new[] { 1, 1, 1, 1 });
                    for (int i = 0; i < digits.Count; i += 2)
                    {
                        int[] widths = new int[10];
                        for (int j = 0; j < 5; j++)
                        {
                            widths[2 * j] = ((Encodings[digits[i]] >> (4 - j)) & 1) == 1 ? 3 : 1;
                            widths[2 * j + 1] = ((Encodings[digits[i + 1]] >> (4 - j)) & 1) == 1 ? 3 : 1;
                        }
                        AddWidths(modules, widths);
                    }
                    AddWidths(modules, new[] { 3, 1, 1 });
                }
                else
                {
                    AddWidths(modules, new[] { 3, 1, 3, 1, 1, 1 });
                    foreach (int digit in digits)
                    {
                        for (int j = 0; j < 5; j++)
                        {
                            AddWidths(modules, new[] { ((Encodings[digit] >> (4 - j)) & 1) == 1 ? 3 : 1, 1 });
                        }
                    }
                    AddWidths(modules, new[] { 3, 1, 1, 1, 3 });
                }
                return modules.ToArray();
            }
        }
    }
}
