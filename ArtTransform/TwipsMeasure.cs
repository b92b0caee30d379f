/*
 * Converts between twips and screen pixels using the screen's logical DPI, which is read again on
 * every conversion. Each conversion calls dpi, which gets the screen device context, reads the
 * horizontal or vertical pixels per inch, and releases the context before returning.
 */
using System;
using System.Runtime.InteropServices;
using CylaRen;

namespace ArtTransform
{
    internal static class TwipsMeasure
    {
        private const double TwipsPerInch = 1440;

        public static int ConvertTwipsToPixels(int twips, TwipsMeasureDirection Dir)
        {
            double val = twips;
            double pixelsPerInch = dpi(Dir);
            // 1440 twips at 96 dpi gives 96 pixels; the int cast truncates, so 14 twips at 96 dpi
            // (0.93) gives 0.
            return (int)((val * pixelsPerInch) / TwipsPerInch);
        }
        
        public static int ConvertPixelsToTwips(int pixels, TwipsMeasureDirection Dir)
        {
            double val = pixels;
            val = val * TwipsPerInch;
            // 96 pixels at 96 dpi gives 1440 twips.
            return (int)(val / dpi(Dir));			
        }
 
        [DllImport("user32.dll")]
        static extern IntPtr GetDC(IntPtr hwnd);
        [DllImport("user32.dll")]
        static extern bool ReleaseDC(IntPtr hwnd, IntPtr hdc);
        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int index);
     
        public static int dpi(TwipsMeasureDirection direction)
        {
            int retVal;

            IntPtr hDC = GetDC(System.IntPtr.Zero); // get the screen dc
            // Any direction other than Horizontal reads the vertical DPI.
            if (direction == TwipsMeasureDirection.Horizontal)
                retVal = GetDeviceCaps(hDC, 88);      // LOGPIXELSX
            else
                retVal = GetDeviceCaps(hDC, 90);      // LOGPIXELSY
            // The context is released within the same call, so no handle stays open between
            // conversions.
            ReleaseDC(System.IntPtr.Zero, hDC);     // release the screen dc

            return retVal;
        }
    }
}
