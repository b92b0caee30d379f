using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaldaRen.EventManagers
{
    /// <summary>
    /// mouse_event is called with zero dx and dy and no move flag, so each press or release lands
    /// where the cursor was just placed.
    /// </summary>
    public static class MouseSimulator
    {
        public static void SendMouseDown(MouseSimulatorButtons button, Point location)
        {
            Cursor.Position = location;
            // Buttons other than Left, Middle and Right only move the cursor; no button event is
            // sent.
            switch (button)
            {
                case MouseSimulatorButtons.Left:
                    CaldaRen.Win32.mouse_event(CaldaRen.Win32.MOUSEEVENTF_LEFTDOWN, 0, 0, 0, IntPtr.Zero);
                    break;
                case MouseSimulatorButtons.Middle:
                    CaldaRen.Win32.mouse_event(CaldaRen.Win32.MOUSEEVENTF_MIDDLEDOWN, 0, 0, 0, IntPtr.Zero);
                    break;
                case MouseSimulatorButtons.Right:
                    CaldaRen.Win32.mouse_event(CaldaRen.Win32.MOUSEEVENTF_RIGHTDOWN, 0, 0, 0, IntPtr.Zero);
                    break;
            }

        }

        public static void SendMouseUp(MouseSimulatorButtons button, Point location)
        {
            Cursor.Position = location;
            switch (button)
            {
                case MouseSimulatorButtons.Left:
                    CaldaRen.Win32.mouse_event(CaldaRen.Win32.MOUSEEVENTF_LEFTUP, 0, 0, 0, IntPtr.Zero);
                    break;
                case MouseSimulatorButtons.Middle:
                    CaldaRen.Win32.mouse_event(CaldaRen.Win32.MOUSEEVENTF_MIDDLEUP, 0, 0, 0, IntPtr.Zero);
                    break;
                case MouseSimulatorButtons.Right:
                    CaldaRen.Win32.mouse_event(CaldaRen.Win32.MOUSEEVENTF_RIGHTUP, 0, 0, 0, IntPtr.Zero);
                    break;
            }
        }

        public static void SendMouseClick(MouseSimulatorButtons button, Point location)
        {
            Cursor.Position = location;
            switch (button)
            {
                case MouseSimulatorButtons.Left:
                    // Down and up are sent back to back at the same point with no delay between
                    // them.
                    CaldaRen.Win32.mouse_event(CaldaRen.Win32.MOUSEEVENTF_LEFTDOWN, 0, 0, 0, IntPtr.Zero);
                    CaldaRen.Win32.mouse_event(CaldaRen.Win32.MOUSEEVENTF_LEFTUP, 0, 0, 0, IntPtr.Zero);
                    break;
                case MouseSimulatorButtons.Middle:
                    CaldaRen.Win32.mouse_event(CaldaRen.Win32.MOUSEEVENTF_MIDDLEDOWN, 0, 0, 0, IntPtr.Zero);
                    CaldaRen.Win32.mouse_event(CaldaRen.Win32.MOUSEEVENTF_MIDDLEUP, 0, 0, 0, IntPtr.Zero);
                    break;
                case MouseSimulatorButtons.Right:
                    CaldaRen.Win32.mouse_event(CaldaRen.Win32.MOUSEEVENTF_RIGHTDOWN, 0, 0, 0, IntPtr.Zero);
                    CaldaRen.Win32.mouse_event(CaldaRen.Win32.MOUSEEVENTF_RIGHTUP, 0, 0, 0, IntPtr.Zero);
                    break;
            }
        }

        public static void SetCursorPosition(Point pt)
        {
            Point _pt = Point.Empty;

            _pt = pt;

            Cursor.Position = _pt;
        }

        public static void RefreshCursor()
        {
            Point ptpoint = Cursor.Position;
            // The cursor is moved one pixel right and back, so it ends where it was.
            ptpoint.X++;
            Cursor.Position = ptpoint;
            ptpoint.X--;
            Cursor.Position = ptpoint;
            return;
        }
    }
}
