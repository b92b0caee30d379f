/*
 * Closes dialog windows that belong to the current process by asking Win32 EnumThreadWindows to
 * walk each thread's top-level windows and sending WM_CLOSE to every window whose class is the
 * standard dialog class "#32770". CloseAll does this for every thread of the process.
 * CloseThreadBoxes does it for one thread id, which GetThreadId can supply for the calling thread.
 * Both use CheckWindow as the callback.
 */
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace CylaRen
{
    public class MessageBoxCloser
    {
        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(int threadId, EnumThreadProc pfnEnum, System.IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetClassName(System.IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
        [DllImport("user32.dll")]
        private static extern System.IntPtr SendMessage(System.IntPtr hWnd, int Msg, System.IntPtr wParam, System.IntPtr lParam);
        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();
        private delegate bool EnumThreadProc(System.IntPtr hWnd, System.IntPtr lParam);
        public static void CloseAll()
        {
            foreach (ProcessThread pT in Process.GetCurrentProcess().Threads)
                EnumThreadWindows(pT.Id, new EnumThreadProc(CheckWindow), System.IntPtr.Zero);
        }
        public static int GetThreadId()
        {
            return GetCurrentThreadId();
        }
        public static bool CloseThreadBoxes(int threadId)
        {
            // The result is what EnumThreadWindows returns for that thread.
            return EnumThreadWindows(threadId, new EnumThreadProc(CheckWindow), System.IntPtr.Zero);
        }
        private static bool CheckWindow(System.IntPtr hWnd, System.IntPtr lParam)
        {
            // 256 characters is longer than the class name being compared, and GetClassName
            // truncates anything longer to fit the buffer.
            System.Text.StringBuilder str = new System.Text.StringBuilder(256);
            GetClassName(
			hWnd,
			str,
			str.Capacity);

            if(str.ToString()!="#32770")//"Message Box class name
                return true;

            // SendMessage waits until the window's own thread has handled WM_CLOSE. Returning true
            // keeps the enumeration going, so every matching window on the thread is closed.
            SendMessage(hWnd, 0x10, System.IntPtr.Zero, System.IntPtr.Zero);//Close
            return true;
        }
    }
}
