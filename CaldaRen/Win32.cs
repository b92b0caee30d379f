/*
 * Gathers the Win32 interop used by the program: user32 imports for window procedures, painting,
 * device contexts, cursor loading and synthetic mouse input, plus constants and marshalled layouts
 * for glyph outline extraction and a character-font record format. The static constructor builds
 * gUSubSet once, on first use of the type. Each entry pairs a Unicode code-point range with a
 * label string returned by ResourceStringDecoder.DecodeString. SetWindowLongPtr hides the
 * 32/64-bit split in user32, so a window procedure can be installed with GWL_WNDPROC through one
 * call. The previous procedure it returns is what CallWindowProc needs to forward messages.
 * LParamToPoint unpacks the signed 16-bit coordinates that mouse messages and GetMessagePos pack
 * into one value.
 */
using System;
using System.Runtime.InteropServices;
using System.Management;
using System.Drawing;
using System.Windows.Forms;

namespace CaldaRen
{
    /// <summary>
    /// Several public members use uint, which is not a CLS type, so the class has to opt out of CLS
    /// compliance.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class Win32
    {

        /// <summary>
        /// Index passed to SetWindowLongPtr to replace the window procedure, in which case the
        /// return value is the procedure that was in place before.
        /// </summary>
        public const int GWL_WNDPROC = -4;


        /// <summary>
        /// Format values in the GDI GetGlyphOutline convention: metrics only, 1-bit bitmap, native
        /// quadratic outline, and Bezier outline.
        /// </summary>
        public const uint GGO_METRICS = 0;
        public const uint GGO_BITMAP = 1;
        public const uint GGO_NATIVE = 2;
        public const uint GGO_BEZIER = 3;
        /// <summary>
        /// Values in the LOGFONT field conventions: normal weight, TrueType-only output precision,
        /// draft quality, and no pitch or family preference.
        /// </summary>
        public const int FW_NORMAL = 400;
        public const int DEFAULT_CHARSET = 1;
        public const int OUT_TT_ONLY_PRECIS = 7;
        public const int CLIP_DEFAULT_PRECIS = 0;
        public const int DRAFT_QUALITY = 1;
        public const int DEFAULT_PITCH = 0;
        public const int FF_DONTCARE = 0;
        /// <summary>
        /// GDI failure return, the all-ones 32-bit value, so results have to be compared as uint
        /// rather than int.
        /// </summary>
        public const uint GDI_ERROR = 0xFFFFFFFF;
        /// <summary>
        /// Values of TTPOLYCURVE.wType that say how a curve's points are read: straight segments,
        /// quadratic B-spline, or cubic curve.
        /// </summary>
        public const uint TT_PRIM_LINE = 1;
        public const uint TT_PRIM_QSPLINE = 2;
        public const uint TT_PRIM_CSPLINE = 3;
        public const int CHAR_BASE_SIZE = 1000;
        public const int VCF_CHAR_SIZE = 10000;
        public const int MAX_CHARPLINE = 200;
        public const int MAX_CHARVER = 2000;
        /// <summary>
        /// The two text flags are separate bits (2 and 4), so they can be combined with OR and
        /// tested with AND.
        /// </summary>
        public const int TEXT_GEN_BACKWARD = 2;      // 反向字体
        public const int TEXT_GEN_UPSIDEDOWN = 4;    // 颠倒字体
        public const int Compliant = 23;
        /// <summary>
        /// Matches LOGFONT.LF_FACESIZE; under ByValTStr marshalling the count includes the
        /// terminating null, so a face name keeps at most 31 characters.
        /// </summary>
        public const int LF_FACESIZE = 32;           // 字体名长度

        // Unicode 字符集合的个数
        public const uint gnUSubSets = 101;

        // Unicode 字符集合表
        public static USUBSET[] gUSubSet;

        /// <summary>
        /// Runs once, before the first use of gUSubSet or of any static method. If
        /// ResourceStringDecoder throws here, the runtime reports a TypeInitializationException,
        /// and the class stays unusable for the rest of the process.
        /// </summary>
        static Win32()
        {
            // Start and End are inclusive and rise with no overlaps: 65279..65279 covers a single
            // code point. Most ranges run into the next, but 1872..1919 and 65534..65535 fall in
            // no entry, so a lookup can find nothing. Several entries pass the same argument to
            // the decoder and so share one label. Used is 0 in every entry.
            gUSubSet = new USUBSET[]
            {
                new USUBSET(0, 127, 0, ResourceStringDecoder.DecodeString(-17851936)),
                new USUBSET(128, 255, 0, ResourceStringDecoder.DecodeString(-17851914)),
                new USUBSET(256, 383, 0, ResourceStringDecoder.DecodeString(-17851953)),
                new USUBSET(384, 591, 0, ResourceStringDecoder.DecodeString(-17851994)),
                new USUBSET(592, 687, 0, ResourceStringDecoder.DecodeString(-17851975)),
                new USUBSET(688, 767, 0, ResourceStringDecoder.DecodeString(-17852014)),
                new USUBSET(768, 879, 0, ResourceStringDecoder.DecodeString(-17850771)),
                new USUBSET(880, 1023, 0, ResourceStringDecoder.DecodeString(-17850807)),
                new USUBSET(1024, 1279, 0, ResourceStringDecoder.DecodeString(-17850795)),
                new USUBSET(1280, 1327, 0, ResourceStringDecoder.DecodeString(-17850844)),
                new USUBSET(1328, 1423, 0, ResourceStringDecoder.DecodeString(-17850826)),
                new USUBSET(1424, 1535, 0, ResourceStringDecoder.DecodeString(-17850879)),
                new USUBSET(1536, 1791, 0, ResourceStringDecoder.DecodeString(-17850862)),
                new USUBSET(1792, 1871, 0, ResourceStringDecoder.DecodeString(-17850849)),
                new USUBSET(1920, 1983, 0, ResourceStringDecoder.DecodeString(-17850648)),
                new USUBSET(1984, 2303, 0, ResourceStringDecoder.DecodeString(-17850844)),
                new USUBSET(2304, 2431, 0, ResourceStringDecoder.DecodeString(-17850635)),
                new USUBSET(2432, 2559, 0, ResourceStringDecoder.DecodeString(-17850678)),
                new USUBSET(2560, 2687, 0, ResourceStringDecoder.DecodeString(-17850668)),
                new USUBSET(2688, 2815, 0, ResourceStringDecoder.DecodeString(-17850713)),
                new USUBSET(2816, 2943, 0, ResourceStringDecoder.DecodeString(-17850698)),
                new USUBSET(2944, 3071, 0, ResourceStringDecoder.DecodeString(-17850750)),
                new USUBSET(3072, 3199, 0, ResourceStringDecoder.DecodeString(-17850738)),
                new USUBSET(3200, 3327, 0, ResourceStringDecoder.DecodeString(-17850725)),
                new USUBSET(3328, 3455, 0, ResourceStringDecoder.DecodeString(-17850523)),
                new USUBSET(3456, 3583, 0, ResourceStringDecoder.DecodeString(-17850507)),
                new USUBSET(3584, 3711, 0, ResourceStringDecoder.DecodeString(-17850553)),
                new USUBSET(3712, 3839, 0, ResourceStringDecoder.DecodeString(-17850542)),
                new USUBSET(3840, 4095, 0, ResourceStringDecoder.DecodeString(-17850536)),
                new USUBSET(4096, 4255, 0, ResourceStringDecoder.DecodeString(-17850582)),
                new USUBSET(4256, 4351, 0, ResourceStringDecoder.DecodeString(-17850572)),
                new USUBSET(4352, 4607, 0, ResourceStringDecoder.DecodeString(-17850617)),
                new USUBSET(4608, 4991, 0, ResourceStringDecoder.DecodeString(-17850603)),
                new USUBSET(4992, 5023, 0, ResourceStringDecoder.DecodeString(-17850844)),
                new USUBSET(5024, 5119, 0, ResourceStringDecoder.DecodeString(-17850396)),
                new USUBSET(5120, 5759, 0, ResourceStringDecoder.DecodeString(-17850377)),
                new USUBSET(5760, 5791, 0, ResourceStringDecoder.DecodeString(-17850461)),
                new USUBSET(5792, 5887, 0, ResourceStringDecoder.DecodeString(-17850449)),
                new USUBSET(5888, 6015, 0, ResourceStringDecoder.DecodeString(-17850844)),
                new USUBSET(6016, 6143, 0, ResourceStringDecoder.DecodeString(-17850437)),
                new USUBSET(6144, 6319, 0, ResourceStringDecoder.DecodeString(-17850489)),
                new USUBSET(6320, 7679, 0, ResourceStringDecoder.DecodeString(-17850844)),
                new USUBSET(7680, 7935, 0, ResourceStringDecoder.DecodeString(-17850473)),
                new USUBSET(7936, 8191, 0, ResourceStringDecoder.DecodeString(-17851273)),
                new USUBSET(8192, 8303, 0, ResourceStringDecoder.DecodeString(-17851320)),
                new USUBSET(8304, 8351, 0, ResourceStringDecoder.DecodeString(-17851354)),
                new USUBSET(8352, 8399, 0, ResourceStringDecoder.DecodeString(-17851388)),
                new USUBSET(8400, 8447, 0, ResourceStringDecoder.DecodeString(-17851361)),
                new USUBSET(8448, 8527, 0, ResourceStringDecoder.DecodeString(-17851191)),
                new USUBSET(8528, 8591, 0, ResourceStringDecoder.DecodeString(-17851226)),
                new USUBSET(8592, 8703, 0, ResourceStringDecoder.DecodeString(-17851211)),
                new USUBSET(8704, 8959, 0, ResourceStringDecoder.DecodeString(-17851258)),
                new USUBSET(8960, 9215, 0, ResourceStringDecoder.DecodeString(-17851243)),
                new USUBSET(9216, 9279, 0, ResourceStringDecoder.DecodeString(-17851031)),
                new USUBSET(9280, 9311, 0, ResourceStringDecoder.DecodeString(-17851072)),
                new USUBSET(9312, 9471, 0, ResourceStringDecoder.DecodeString(-17851100)),
                new USUBSET(9472, 9599, 0, ResourceStringDecoder.DecodeString(-17851135)),
                new USUBSET(9600, 9631, 0, ResourceStringDecoder.DecodeString(-17851113)),
                new USUBSET(9632, 9727, 0, ResourceStringDecoder.DecodeString(-17850904)),
                new USUBSET(9728, 9983, 0, ResourceStringDecoder.DecodeString(-17850941)),
                new USUBSET(9984, 10175, 0, ResourceStringDecoder.DecodeString(-17850913)),
                new USUBSET(10176, 10239, 0, ResourceStringDecoder.DecodeString(-17850844)),
                new USUBSET(10240, 10495, 0, ResourceStringDecoder.DecodeString(-17850962)),
                new USUBSET(10496, 11903, 0, ResourceStringDecoder.DecodeString(-17850844)),
                new USUBSET(11904, 12031, 0, ResourceStringDecoder.DecodeString(-17851007)),
                new USUBSET(12032, 12255, 0, ResourceStringDecoder.DecodeString(-17853853)),
                new USUBSET(12256, 12271, 0, ResourceStringDecoder.DecodeString(-17850844)),
                new USUBSET(12272, 12287, 0, ResourceStringDecoder.DecodeString(-17853835)),
                new USUBSET(12288, 12351, 0, ResourceStringDecoder.DecodeString(-17853918)),
                new USUBSET(12352, 12447, 0, ResourceStringDecoder.DecodeString(-17853952)),
                new USUBSET(12448, 12543, 0, ResourceStringDecoder.DecodeString(-17853933)),
                new USUBSET(12544, 12591, 0, ResourceStringDecoder.DecodeString(-17853726)),
                new USUBSET(12592, 12687, 0, ResourceStringDecoder.DecodeString(-17853715)),
                new USUBSET(12688, 12703, 0, ResourceStringDecoder.DecodeString(-17853747)),
                new USUBSET(12704, 12735, 0, ResourceStringDecoder.DecodeString(-17853730)),
                new USUBSET(12736, 12799, 0, ResourceStringDecoder.DecodeString(-17850844)),
                new USUBSET(12800, 13055, 0, ResourceStringDecoder.DecodeString(-17853770)),
                new USUBSET(13056, 13311, 0, ResourceStringDecoder.DecodeString(-17853800)),
                new USUBSET(13312, 19893, 0, ResourceStringDecoder.DecodeString(-17853584)),
                new USUBSET(19894, 19967, 0, ResourceStringDecoder.DecodeString(-17850844)),
                new USUBSET(19968, 40959, 0, ResourceStringDecoder.DecodeString(-17853607)),
                new USUBSET(40960, 42127, 0, ResourceStringDecoder.DecodeString(-17853638)),
                new USUBSET(42128, 42191, 0, ResourceStringDecoder.DecodeString(-17853687)),
                new USUBSET(42192, 44031, 0, ResourceStringDecoder.DecodeString(-17850844)),
                new USUBSET(44032, 55203, 0, ResourceStringDecoder.DecodeString(-17853665)),
                new USUBSET(55204, 55295, 0, ResourceStringDecoder.DecodeString(-17850844)),
                new USUBSET(55296, 56191, 0, ResourceStringDecoder.DecodeString(-17853450)),
                new USUBSET(56192, 56319, 0, ResourceStringDecoder.DecodeString(-17853496)),
                new USUBSET(56320, 57343, 0, ResourceStringDecoder.DecodeString(-17853522)),
                new USUBSET(57344, 63743, 0, ResourceStringDecoder.DecodeString(-17853565)),
                new USUBSET(63744, 64255, 0, ResourceStringDecoder.DecodeString(-17853542)),
                new USUBSET(64256, 64335, 0, ResourceStringDecoder.DecodeString(-17854343)),
                new USUBSET(64336, 65023, 0, ResourceStringDecoder.DecodeString(-17854371)),
                new USUBSET(65024, 65055, 0, ResourceStringDecoder.DecodeString(-17850844)),
                new USUBSET(65056, 65071, 0, ResourceStringDecoder.DecodeString(-17854461)),
                new USUBSET(65072, 65103, 0, ResourceStringDecoder.DecodeString(-17854434)),
                new USUBSET(65104, 65135, 0, ResourceStringDecoder.DecodeString(-17854216)),
                new USUBSET(65136, 65278, 0, ResourceStringDecoder.DecodeString(-17854250)),
                new USUBSET(65279, 65279, 0, ResourceStringDecoder.DecodeString(-17854284)),
                new USUBSET(65280, 65519, 0, ResourceStringDecoder.DecodeString(-17854316)),
                new USUBSET(65520, 65533, 0, ResourceStringDecoder.DecodeString(-17854088))
            };
        }

        /// <summary>
        /// Returns a cursor handle, or IntPtr.Zero if the file cannot be loaded as a cursor.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern IntPtr LoadCursorFromFile(string str);    // 调用本机光标文件

        /// <summary>
        /// The only entry point a 32-bit process can use, because 32-bit user32 does not export
        /// SetWindowLongPtr.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]        // 设置窗口变量
        private static extern int SetWindowLong32(HandleRef hWnd, int nIndex, int dwNewLong);    // 为了读取用于取所用操作系统的指针长度

        /// <summary>
        /// Exported only by 64-bit user32; calling it from a 32-bit process throws
        /// EntryPointNotFoundException, which is why SetWindowLongPtr below checks IntPtr.Size
        /// first.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]    // 设置窗口变量
        private static extern IntPtr SetWindowLongPtr64(HandleRef hWnd, int nIndex, IntPtr dwNewLong); // 为了读取用于取所用操作系统的指针长度

        /// <summary>
        /// Passes a message on to the procedure that SetWindowLongPtr returned when the new WndProc
        /// was installed, so the window keeps its earlier handling.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CallWindowProc")]
        public static extern IntPtr CallWindowProc(
            IntPtr lpPrevWndFunc,
            IntPtr hwnd,
            uint msg,
            IntPtr wParam,
            IntPtr lParam
        );

        /// <summary>
        /// Default handling for messages that neither the installed procedure nor the previous one
        /// takes care of.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "DefWindowProc")]
        public static extern IntPtr DefWindowProc(
            IntPtr hwnd,
            uint msg,
            IntPtr wParam,
            IntPtr lParam
        );




        /// <summary>
        /// Standard Windows message identifiers, compared against the msg argument of a WndProc.
        /// </summary>
        public const uint WM_CHAR = 0x0102;
        public const uint WM_PRINT = 0x0317;
        public const uint WM_PAINT = 0x000F;
        public const uint WM_ERASEBKGND = 0x0014;
        public const uint WM_KEYDOWN = 0x0100;
        public const uint WM_KEYUP = 0x0101;
        public const uint WM_MOUSEMOVE = 0x0200;
        public const uint WM_LBUTTONDOWN = 0x0201;
        public const uint WM_LBUTTONUP = 0x0202;
        public const uint WM_NOTIFY = 0x004E;              //	来自公共控件的通知的消息值:		

        public const uint WM_ACTIVATE = 0x0006;


        // General VIRTUAL KEY VALUES
        public const uint VK_SPACE = 0x20;
        /// <summary>
        /// Virtual-key codes, compared against wParam of WM_KEYDOWN and WM_KEYUP.
        /// </summary>
        public const uint VK_RETURN = 0x0D;           // enter key 

        // MOUSE FLAG 
        public const uint MOUSEEVENTF_LEFTDOWN = 0x0002;   // left button down 
        public const uint MOUSEEVENTF_LEFTUP = 0x0004;   // left button up 
        public const uint MOUSEEVENTF_MIDDLEDOWN = 0x0020;   // middle button down 
        public const uint MOUSEEVENTF_MIDDLEUP = 0x0040;   // middle button up 
        /// <summary>
        /// These flags are bits that combine with OR. Without MOUSEEVENTF_ABSOLUTE, dx and dy are
        /// relative motion; with it, they are normalized 0..65535 screen coordinates.
        /// </summary>
        public const uint MOUSEEVENTF_MOVE = 0x0001;   // mouse move 
        public const uint MOUSEEVENTF_ABSOLUTE = 0x8000;   // absolute move 
        public const uint MOUSEEVENTF_RIGHTDOWN = 0x0008;   // right button down 
        public const uint MOUSEEVENTF_RIGHTUP = 0x0010;   // right button up 

        /// <summary>
        /// Signature of a window procedure. A delegate passed to native code as a function pointer
        /// must stay referenced for as long as the window can call it, or the garbage collector can
        /// reclaim it.
        /// </summary>
        public delegate IntPtr WndProc(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns the screen position of the cursor at the time of the last retrieved message,
        /// with x in the low word and y in the high word. After an unchecked cast to int it can go
        /// through LParamToPoint.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetMessagePos")]
        public static extern uint GetMessagePos();




        // 接触win32界面函数


        [DllImport("user32.dll")]
        public static extern IntPtr BeginPaint(IntPtr hwnd, ref PAINTSTRUCT ps);

        /// <summary>
        /// Must follow BeginPaint with the same PAINTSTRUCT during WM_PAINT. Without it the update
        /// region stays invalid, and WM_PAINT keeps arriving.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool EndPaint(IntPtr hwnd, ref PAINTSTRUCT ps);

        /// <summary>
        /// Every DC obtained here has to be returned with ReleaseDC for the same window.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hwnd);

        /// <summary>
        /// Returns true when the DC was released; it must name the same hwnd that was passed to
        /// GetDC.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ReleaseDC(IntPtr hwnd, IntPtr hdc);

        /// <summary>
        /// The coordinates are uint, so negative relative motion has to be passed as an unchecked
        /// cast of the signed value.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void mouse_event(
            uint dwFlags,    // motion and click options  
            uint dx,    // horizontal position or change  
            uint dy,    // vertical position or change  
            uint dwData,    // wheel movement  
            IntPtr dwExtraInfo    // application-defined information  
        );

        // 设置灰度条的显示或消失
        [DllImport("user32.dll")]
        public static extern bool ShowScrollBar(IntPtr hWnd, int wBar, bool bShow);

        // 设置窗口名称
        [DllImport("User32")]
        public static extern void SetWindowText(int h, String s);




        /// <summary>
        /// Hides the split between 32-bit and 64-bit user32 behind one signature and returns the
        /// previous value at nIndex. With GWL_WNDPROC that value is the old procedure to keep for
        /// CallWindowProc. A zero result can mean failure or a previous value of zero.
        /// </summary>
        public static IntPtr SetWindowLongPtr(HandleRef hWnd, int nIndex, IntPtr dwNewLong) // 设置窗口变量
        {

            // IntPtr.Size tracks the process, not the OS, so a 32-bit process on 64-bit Windows
            // takes the 32-bit branch, where ToInt32 cannot overflow because the pointer is 32
            // bits.
            if (IntPtr.Size == 8)
                return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
            else
                return new IntPtr(SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));

        }


        /// <summary>
        /// Splits a packed message parameter into screen or client coordinates, depending on the
        /// message it came from.
        /// </summary>
        public static Point LParamToPoint(int lParam)
        {
            // Reinterprets the bits as unsigned so that masking and shifting act on raw bits with
            // no sign extension.
            var l = unchecked((uint)lParam);
            // Casting the low word to short keeps negative positions. For example, 0x0032FFFB
            // gives x = -5 and y = 50, as happens on a monitor left of the primary one.
            int x = unchecked((short)(l & 0xffff));
            // The high 16 bits hold y and the low 16 bits hold x. Both are read as signed 16-bit
            // values, so the result is in -32768..32767. For example, 0x00640032 gives x = 50, y = 100.
            int y = unchecked((short)((l & 0xffff0000) >> 16));
            return new Point(x, y);

        }


        // 定义集合结构
        public struct USUBSET
        {

            // 构造函数
            public USUBSET(uint start, uint end, uint used ,string szdesc)
            {
                // Start and End bound an inclusive range of UTF-16 code units.
                Start = start;
                End = end;
                Used = used;
                // The array is as long as the label, not the 48 declared for marshalling, and a
                // null label throws here.
                szDesc = szdesc.ToCharArray();


            }

            public uint Start;
            public uint End;
            /// <summary>
            /// Every table entry starts at 0; any counting is left to callers.
            /// </summary>
            public uint Used;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
            public Char[] szDesc; // 经实测，中文环境下是48位，英文环境下是32位
        }

        #region  // 字库生成用到的结构体和函数定义   ·



        /// <summary>
        /// A 16.16 fixed-point number with the value value + fract / 65536, so 1.5 is value 1 with
        /// fract 32768. The field order matches the GDI layout, fraction first.
        /// </summary>
        public struct FIXED
        {
            public UInt16 fract;
            public short value;
        }

        /// <summary>
        /// Glyph box size and origin, and the advance (gmCellIncX, gmCellIncY) to the next
        /// character cell, as filled in by GetGlyphOutline.
        /// </summary>
        public struct GLYPHMETRICS
        {
            public uint gmBlackBoxX;
            public uint gmBlackBoxY;
            [MarshalAs(UnmanagedType.Struct)]
            public POINT gmptGlyphOrigin;
            public Int16 gmCellIncX;
            public Int16 gmCellIncY;
        }

        /// <summary>
        /// cRanges gives the number of WCRANGE records, and cGlyphsSupported the total code points
        /// they cover.
        /// </summary>
        public struct GLYPHSET
        {
            public uint cbThis;             // sizeof struct 
            public uint flAccel;            // see flags 
            public uint cGlyphsSupported;   // total possible glyphs (for sbcs, 256) 
            public uint cRanges;            // number of WCRANGE following 
            public IntPtr ranges;           // the ranges array. 
        };

        /// <summary>
        /// As a class rather than a struct, it reaches native calls by reference without ref. Its
        /// field order has to stay exactly as in the native LOGFONT.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]

        public class LOGFONT
        {
            public const int LF_FACESIZE = 32;
            public int lfHeight;
            public int lfWidth;
            public int lfEscapement;
            public int lfOrientation;
            public int lfWeight;
            public byte lfItalic;
            public byte lfUnderline;
            public byte lfStrikeOut;
            public byte lfCharSet;
            public byte lfOutPrecision;
            public byte lfClipPrecision;
            public byte lfQuality;
            public byte lfPitchAndFamily;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Win32.LOGFONT.LF_FACESIZE)]
            public string lfFaceName;


        }

        /// <summary>
        /// Transform applied to each glyph outline. The identity has eM11 and eM22 set to value 1
        /// and fract 0, with the other two zero. A default-initialized MAT2 is all zeros, which is
        /// not the identity.
        /// </summary>
        public struct MAT2
        {
            [MarshalAs(UnmanagedType.Struct)]
            public FIXED eM11;
            [MarshalAs(UnmanagedType.Struct)]
            public FIXED eM12;
            [MarshalAs(UnmanagedType.Struct)]
            public FIXED eM21;
            [MarshalAs(UnmanagedType.Struct)]
            public FIXED eM22;
        }

        /// <summary>
        /// Filled in by BeginPaint and passed unchanged to EndPaint; hdc is valid only between
        /// those two calls.
        /// </summary>
        public struct PAINTSTRUCT
        {
            public IntPtr hdc;
            /// <summary>
            /// Each bool field marshals as a 4-byte Win32 BOOL by default, which keeps the later
            /// fields at their native offsets.
            /// </summary>
            public bool fErase;
            public Rectangle rcPaint;
            public bool fRestore;
            public bool fIncUpdate;

            /// <summary>
            /// Bytes reserved for the system; the fixed size of 32 keeps the structure at its
            /// native length.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] rgbReserved;
        }
        [StructLayout(LayoutKind.Sequential)]

        public struct POINT
        {
            public Int32 x;
            public Int32 y;
        }

        /// <summary>
        /// A point whose coordinates are each 16.16 fixed-point, 8 bytes in all.
        /// </summary>
        public struct POINTFX
        {
            [MarshalAs(UnmanagedType.Struct)]
            public FIXED x;
            [MarshalAs(UnmanagedType.Struct)]
            public FIXED y;
        }

        // tag TTPOLYCURVE
        public struct TTPOLYCURVE
        {
            /// <summary>
            /// Holds one of the TT_PRIM_* values above; cpfx counts the POINTFX entries that make
            /// up the curve.
            /// </summary>
            public UInt16 wType;
            public UInt16 cpfx;
            public IntPtr apfx;// POINTFX[1]
        }

        // tag TTPOLYCURVEHEADER
        public struct TTPOLYCURVEHEADER
        {
            public UInt16 wType;
            public UInt16 cpfx;
        }

        // tag TTPOLYGONHEADER
        public struct TTPOLYGONHEADER
        {
            public uint cb;
            public uint dwType;
            [MarshalAs(UnmanagedType.Struct)]
            public POINTFX pfxStart;
        }

        // Wide Character Range 
        public struct UNICODERANGE
        {
            public char cFrom;
            public char cTo;

        }

        // 单个字符的字模结构信息
        [StructLayout(LayoutKind.Sequential)]
        public struct VCF_CHAR
        {
            public char CharCode;           // 字码
            public double W1;                 // 字宽1 字开始坐标
            public double W2;                 // 字宽2 字结束坐标
            public double H;                  // 字高
            public Byte nPL;                 // 多义线个数
            public Byte NameLen;             // 字模数据长度
            /// <summary>
            /// nPL and NameLen are single bytes, so each counts to at most 255.
            /// </summary>
            public ushort[] plineSizes;      // 多义线的控制点个数数组    
            public VCF_POINT[] ver;          // 顶点数据数组
        }

        public struct VCF_CHARBUF
        {
            public uint size;
            public IntPtr buf;
        }

        // 字码-索引结构
        public struct VCF_INDEX
        {
            public UInt16 CharCode;          // 字码
            public uint Offset;               // 在字模文件中的偏移量
        }

        /// <summary>
        /// With sequential layout and default packing, the two doubles and a byte pad out to 24
        /// bytes in unmanaged memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct VCF_POINT
        {
            public double x;
            public double y;
            public Byte bFix; // 控制点类型
        }


        /// <summary>
        /// Describes cGlyphs consecutive code points starting at wcLow: wcLow 0x20 with cGlyphs 95
        /// covers 0x20 through 0x7E.
        /// </summary>
        public struct WCRANGE
        {
            public char wcLow;
            public UInt16 cGlyphs;
        }

        #endregion

    }
}
