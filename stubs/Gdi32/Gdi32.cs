// Stands in for the gdi32.dll calls TrueTypeFont makes to turn a TrueType font into outlines
// (SelectObject, GetFontUnicodeRanges, GetGlyphOutline). On Windows each call goes to gdi32.
// Under Mono there is no gdi32: the font handle Font.ToHfont gives there is the libgdiplus font,
// so SelectObject keeps it for the device context, GetFontUnicodeRanges reports the Latin
// characters (U+0020..U+007E, U+00A0..U+017F), and GetGlyphOutline builds the glyph metrics and
// the GGO_NATIVE outline (line and quadratic spline records) from GraphicsPath.AddString, with
// 10000 units to the em as TrueTypeFont expects.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;

namespace CaldaRen
{
    internal static class Gdi32
    {
        private const float EmSize = 10000f;
        private const uint GGO_METRICS = 0;
        private const uint GGO_NATIVE = 2;
        private const ushort TT_PRIM_LINE = 1;
        private const ushort TT_PRIM_QSPLINE = 2;
        private const uint TT_POLYGON_TYPE = 24;

        private static readonly int[][] LatinRanges = { new[] { 0x20, 0x7E }, new[] { 0xA0, 0x17F } };
        private static readonly Dictionary<IntPtr, IntPtr> selected = new Dictionary<IntPtr, IntPtr>();

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        private static extern IntPtr NativeSelectObject(IntPtr hdc, IntPtr h);

        [DllImport("gdi32.dll", EntryPoint = "GetFontUnicodeRanges")]
        private static extern uint NativeGetFontUnicodeRanges(IntPtr hdc, IntPtr lpgs);

        [DllImport("gdi32.dll", EntryPoint = "GetGlyphOutline")]
        private static extern uint NativeGetGlyphOutline(IntPtr hdc, uint uChar, uint fuFormat, out Win32.GLYPHMETRICS lpgm,
            uint cjBuffer, IntPtr pvBuffer, ref Win32.MAT2 lpmat2);

        [DllImport("gdiplus.dll")]
        private static extern int GdipGetFamily(IntPtr font, out IntPtr family);

        [DllImport("gdiplus.dll", CharSet = CharSet.Unicode)]
        private static extern int GdipGetFamilyName(IntPtr family, StringBuilder name, int language);

        [DllImport("gdiplus.dll")]
        private static extern int GdipGetFontStyle(IntPtr font, out int style);

        public static IntPtr SelectObject(IntPtr hdc, IntPtr h)
        {
            if (IsWindows)
                return NativeSelectObject(hdc, h);
            IntPtr old;
            selected.TryGetValue(hdc, out old);
            selected[hdc] = h;
            return old;
        }

        public static uint GetFontUnicodeRanges(IntPtr hdc, IntPtr lpgs)
        {
            if (IsWindows)
                return NativeGetFontUnicodeRanges(hdc, lpgs);
            if (!selected.ContainsKey(hdc))
                return 0;
            uint size = (uint)(16 + 4 * LatinRanges.Length);
            if (lpgs != IntPtr.Zero)
            {
                int glyphs = 0;
                foreach (int[] range in LatinRanges)
                    glyphs += range[1] - range[0] + 1;
                Marshal.WriteInt32(lpgs, 0, (int)size);
                Marshal.WriteInt32(lpgs, 4, 0);
                Marshal.WriteInt32(lpgs, 8, glyphs);
                Marshal.WriteInt32(lpgs, 12, LatinRanges.Length);
                for (int i = 0; i < LatinRanges.Length; i++)
                {
                    Marshal.WriteInt16(lpgs, 16 + 4 * i, (short)LatinRanges[i][0]);
                    Marshal.WriteInt16(lpgs, 18 + 4 * i, (short)(LatinRanges[i][1] - LatinRanges[i][0] + 1));
                }
            }
            return size;
        }

        public static uint GetGlyphOutline(IntPtr hdc, uint uChar, uint fuFormat, out Win32.GLYPHMETRICS lpgm,
            uint cjBuffer, IntPtr pvBuffer, ref Win32.MAT2 lpmat2)
        {
            if (IsWindows)
                return NativeGetGlyphOutline(hdc, uChar, fuFormat, out lpgm, cjBuffer, pvBuffer, ref lpmat2);
            lpgm = new Win32.GLYPHMETRICS();
            IntPtr font;
            if (!selected.TryGetValue(hdc, out font) || font == IntPtr.Zero)
                return uint.MaxValue;
            if (fuFormat != GGO_METRICS && fuFormat != GGO_NATIVE)
                return uint.MaxValue;

            using (FontFamily family = FamilyOf(font))
            using (GraphicsPath path = new GraphicsPath())
            {
                FontStyle style = StyleOf(font, family);
                string text = char.ConvertFromUtf32((int)uChar);
                path.AddString(text, family, (int)style, EmSize, PointF.Empty, StringFormat.GenericTypographic);
                float ascent = Baseline(family, style);
                PointF[] points = path.PointCount > 0 ? path.PathPoints : new PointF[0];
                byte[] types = path.PointCount > 0 ? path.PathTypes : new byte[0];
                for (int i = 0; i < points.Length; i++)
                    points[i] = new PointF(points[i].X, ascent - points[i].Y);

                lpgm = Metrics(text, family, style, points);
                if (fuFormat == GGO_METRICS)
                    return 0;

                byte[] outline = NativeOutline(points, types);
                if (pvBuffer != IntPtr.Zero && cjBuffer > 0)
                    Marshal.Copy(outline, 0, pvBuffer, (int)Math.Min(cjBuffer, (uint)outline.Length));
                return (uint)outline.Length;
            }
        }

        /// <summary>
        /// Where the layout puts the baseline: the foot of a laid-out "H". The font's cell ascent
        /// is not always where libgdiplus puts the glyphs (Nimbus Sans: 10750 against 7290).
        /// </summary>
        private static float Baseline(FontFamily family, FontStyle style)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddString("H", family, (int)style, EmSize, PointF.Empty, StringFormat.GenericTypographic);
                return path.GetBounds().Bottom;
            }
        }

        private static FontFamily FamilyOf(IntPtr font)
        {
            IntPtr family;
            StringBuilder name = new StringBuilder(32);
            if (GdipGetFamily(font, out family) != 0 || GdipGetFamilyName(family, name, 0) != 0)
                return new FontFamily(System.Drawing.Text.GenericFontFamilies.SansSerif);
            return new FontFamily(name.ToString());
        }

        private static FontStyle StyleOf(IntPtr font, FontFamily family)
        {
            int style;
            if (GdipGetFontStyle(font, out style) != 0 || !family.IsStyleAvailable((FontStyle)style))
                return FontStyle.Regular;
            return (FontStyle)style;
        }

        /// <summary>
        /// Black box and origin from the outline (y up from the baseline), the advance from the
        /// typographic width of the character.
        /// </summary>
        private static Win32.GLYPHMETRICS Metrics(string text, FontFamily family, FontStyle style, PointF[] points)
        {
            Win32.GLYPHMETRICS gm = new Win32.GLYPHMETRICS();
            if (points.Length > 0)
            {
                float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
                foreach (PointF p in points)
                {
                    minX = Math.Min(minX, p.X);
                    maxX = Math.Max(maxX, p.X);
                    minY = Math.Min(minY, p.Y);
                    maxY = Math.Max(maxY, p.Y);
                }
                gm.gmBlackBoxX = (uint)Math.Ceiling(maxX - minX);
                gm.gmBlackBoxY = (uint)Math.Ceiling(maxY - minY);
                gm.gmptGlyphOrigin.x = (int)Math.Floor(minX);
                gm.gmptGlyphOrigin.y = (int)Math.Ceiling(maxY);
            }
            else
            {
                gm.gmBlackBoxX = 1;
                gm.gmBlackBoxY = 1;
            }
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(family, EmSize, style, GraphicsUnit.Pixel))
            using (StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone())
            {
                g.PageUnit = GraphicsUnit.Pixel;
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                gm.gmCellIncX = (short)Math.Min(short.MaxValue, Math.Round(g.MeasureString(text, font, PointF.Empty, format).Width));
            }
            return gm;
        }

        /// <summary>
        /// GGO_NATIVE layout: per figure a TTPOLYGONHEADER (cb, dwType, start point) and its curve
        /// records (wType, cpfx, points), all points 16.16 fixed. Lines become TT_PRIM_LINE
        /// records; each cubic Bezier is split in two and each half becomes a TT_PRIM_QSPLINE
        /// record of its control point and end point.
        /// </summary>
        private static byte[] NativeOutline(PointF[] points, byte[] types)
        {
            List<byte> buffer = new List<byte>();
            int i = 0;
            while (i < points.Length)
            {
                int header = buffer.Count;
                PointF start = points[i];
                Put(buffer, 0u);
                Put(buffer, TT_POLYGON_TYPE);
                Put(buffer, start);
                PointF current = start;
                bool closed = (types[i] & 0x80) != 0;
                i++;
                List<PointF> lines = new List<PointF>();
                while (i < points.Length && !closed && (types[i] & 0x07) != 0)
                {
                    if ((types[i] & 0x07) == 3 && i + 2 < points.Length)
                    {
                        FlushLines(buffer, lines);
                        PointF p1 = points[i], p2 = points[i + 1], p3 = points[i + 2];
                        PointF m01 = Mid(current, p1), m12 = Mid(p1, p2), m23 = Mid(p2, p3);
                        PointF m012 = Mid(m01, m12), m123 = Mid(m12, m23), half = Mid(m012, m123);
                        PutSpline(buffer, current, m01, m012, half);
                        PutSpline(buffer, half, m123, m23, p3);
                        current = p3;
                        closed = (types[i + 2] & 0x80) != 0;
                        i += 3;
                    }
                    else
                    {
                        lines.Add(points[i]);
                        current = points[i];
                        closed = (types[i] & 0x80) != 0;
                        i++;
                    }
                }
                FlushLines(buffer, lines);
                byte[] cb = BitConverter.GetBytes((uint)(buffer.Count - header));
                for (int k = 0; k < 4; k++)
                    buffer[header + k] = cb[k];
            }
            return buffer.ToArray();
        }

        private static void FlushLines(List<byte> buffer, List<PointF> lines)
        {
            if (lines.Count == 0)
                return;
            Put(buffer, TT_PRIM_LINE);
            Put(buffer, (ushort)lines.Count);
            foreach (PointF p in lines)
                Put(buffer, p);
            lines.Clear();
        }

        /// <summary>
        /// The quadratic closest to the cubic p0..p3: control point (3(p1 + p2) - p0 - p3) / 4.
        /// </summary>
        private static void PutSpline(List<byte> buffer, PointF p0, PointF p1, PointF p2, PointF p3)
        {
            PointF control = new PointF((3 * (p1.X + p2.X) - p0.X - p3.X) / 4, (3 * (p1.Y + p2.Y) - p0.Y - p3.Y) / 4);
            Put(buffer, TT_PRIM_QSPLINE);
            Put(buffer, (ushort)2);
            Put(buffer, control);
            Put(buffer, p3);
        }

        private static PointF Mid(PointF a, PointF b)
        {
            return new PointF((a.X + b.X) / 2, (a.Y + b.Y) / 2);
        }

        private static void Put(List<byte> buffer, uint value)
        {
            buffer.AddRange(BitConverter.GetBytes(value));
        }

        private static void Put(List<byte> buffer, ushort value)
        {
            buffer.AddRange(BitConverter.GetBytes(value));
        }

        private static void Put(List<byte> buffer, PointF p)
        {
            PutFixed(buffer, p.X);
            PutFixed(buffer, p.Y);
        }

        /// <summary>
        /// 16.16 fixed: the fraction (ushort) first, then the integer part (short).
        /// </summary>
        private static void PutFixed(List<byte> buffer, double v)
        {
            double whole = Math.Floor(v);
            int fract = (int)Math.Round((v - whole) * 65536.0);
            if (fract > 65535)
            {
                fract = 0;
                whole += 1;
            }
            buffer.AddRange(BitConverter.GetBytes((ushort)fract));
            buffer.AddRange(BitConverter.GetBytes((short)whole));
        }
    }
}
