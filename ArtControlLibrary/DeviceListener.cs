/*
 * Turns Windows device-change messages into .NET events on a Windows Forms control. Once the
 * window handle exists, the control registers it for HID device notifications through Win32Usb and
 * keeps the returned handle so it can unregister when the window is destroyed. WndProc picks
 * arrival and removal notifications out of WM_DEVICECHANGE and posts DeviceArrived or
 * DeviceRemoved, which raise the matching events.
 */
using System;
using System.Windows.Forms;
using CaldaRen;
using Microsoft.Win32.SafeHandles;

namespace ArtControlLibrary
{
    public class DeviceListener : Control
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        public event EventHandler OnDeviceArrived;
        public event EventHandler OnDeviceRemoved;
        private IntPtr mDeviceNotificationHandle;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Registration is tied to handle creation, so a recreated window registers again with
            // its new handle.
            mDeviceNotificationHandle = Win32Usb.RegisterForUsbEvents(Handle, Win32Usb.HIDGuid);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            Win32Usb.UnregisterForUsbEvents(mDeviceNotificationHandle);
            base.OnHandleDestroyed(e);
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_DEVICECHANGE)
            {
                switch (m.WParam.ToInt32())
                {
                    case DBT_DEVICEARRIVAL:
                        // Posting with BeginInvoke runs subscribers after this message returns
                        // instead of inside WndProc.
                        BeginInvoke(new Action(DeviceArrived));
                        break;
                    case DBT_DEVICEREMOVECOMPLETE:
                        BeginInvoke(new Action(DeviceRemoved));
                        break;
                }
            }
            // Every message, device changes included, still reaches the base handler.
            base.WndProc(ref m);
        }

        public virtual void DeviceArrived()
        {
            if (OnDeviceArrived != null)
                OnDeviceArrived(this, EventArgs.Empty);
        }

        public virtual void DeviceRemoved()
        {
            if (OnDeviceRemoved != null)
                OnDeviceRemoved(this, EventArgs.Empty);
        }
    }
}
