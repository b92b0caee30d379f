/*
 * Declares the Win32 DestroyIcon function from User32.dll, which frees icon handles.
 */
using System;
using System.Runtime.InteropServices;

namespace ArtTouch
{
    public class User32
    {
        [DllImport("User32.dll", EntryPoint = "DestroyIcon")]
        public static extern int DestroyIcon(IntPtr hIcon);
    }
}
