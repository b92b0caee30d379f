// Stands in for Win32Usb of the USB HID component (hid.dll / user32 RegisterDeviceNotification),
// which 005's DeviceListener uses for USB arrive/remove notices. On Windows it registers the window
// for device interface notices of the HID class; elsewhere (Mono on Linux) there is no such message,
// so nothing is registered and the handle is IntPtr.Zero.
using System;
using System.Runtime.InteropServices;

namespace CaldaRen
{
    public class Win32Usb
    {
        /// <summary>The device interface class of HID devices.</summary>
        public static readonly Guid HIDGuid = new Guid("4d1e55b2-f16f-11cf-88cb-001111000030");

        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public short dbcc_name;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, ref DEV_BROADCAST_DEVICEINTERFACE filter, int flags);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterDeviceNotification(IntPtr handle);

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public static IntPtr RegisterForUsbEvents(IntPtr hWnd, Guid classGuid)
        {
            if (!IsWindows)
                return IntPtr.Zero;
            DEV_BROADCAST_DEVICEINTERFACE filter = new DEV_BROADCAST_DEVICEINTERFACE();
            filter.dbcc_size = Marshal.SizeOf(filter);
            filter.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
            filter.dbcc_classguid = classGuid;
            return RegisterDeviceNotification(hWnd, ref filter, DEVICE_NOTIFY_WINDOW_HANDLE);
        }

        public static bool UnregisterForUsbEvents(IntPtr hHandle)
        {
            if (hHandle == IntPtr.Zero)
                return false;
            return UnregisterDeviceNotification(hHandle);
        }
    }
}
