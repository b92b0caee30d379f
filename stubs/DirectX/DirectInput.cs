// Stand-in for Managed DirectX 1.1, assembly Microsoft.DirectX.DirectInput.dll (namespace
// Microsoft.DirectX.DirectInput): the keyboard and mouse devices. DirectInput is Windows-only, so these are
// plain devices: the keyboard reports no buffered key events, the mouse reports the cursor position and the
// buttons that Windows Forms sees. Only the members the program calls are here.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
    public static class SystemGuid
    {
        public static readonly Guid Keyboard = new Guid("6F1D2B61-D5A0-11CF-BFC7-444553540000");
        public static readonly Guid Mouse = new Guid("6F1D2B60-D5A0-11CF-BFC7-444553540000");
    }

    public enum DeviceDataFormat
    {
        Keyboard = 1,
        Mouse = 2
    }

    [Flags]
    public enum CooperativeLevelFlags
    {
        NonExclusive = 0x02,
        Foreground = 0x04
    }

    public class DeviceProperties
    {
        public int BufferSize;
        public bool AxisModeAbsolute;
    }

    public struct BufferedData
    {
        public int Offset;
        public int Data;
        public int TimeStamp;
    }

    public class BufferedDataCollection
    {
        private readonly List<BufferedData> items = new List<BufferedData>();

        public int Count
        {
            get { return items.Count; }
        }

        public BufferedData this[int index]
        {
            get { return items[index]; }
        }
    }

    public struct MouseState
    {
        public int X;
        public int Y;
        public int Z;
        private byte[] buttons;

        internal MouseState(int x, int y, int z, byte[] buttons)
        {
            X = x;
            Y = y;
            Z = z;
            this.buttons = buttons;
        }

        /// <summary>One byte per button, 0x80 when pressed (left, right, middle, X1, X2).</summary>
        public byte[] GetMouseButtons()
        {
            return buttons;
        }
    }

    public class InputException : DirectXException
    {
    }

    public class InputLostException : InputException
    {
    }

    /// <summary>A DirectInput device (keyboard or mouse).</summary>
    public class Device : IDisposable
    {
        private readonly Guid deviceGuid;
        private readonly DeviceProperties properties = new DeviceProperties();
        private bool acquired;

        public Device(Guid deviceGuid)
        {
            if ((deviceGuid != SystemGuid.Keyboard) && (deviceGuid != SystemGuid.Mouse))
            {
                throw new InputException();
            }
            this.deviceGuid = deviceGuid;
        }

        public DeviceProperties Properties
        {
            get { return properties; }
        }

        public void SetDataFormat(DeviceDataFormat df)
        {
        }

        public void SetCooperativeLevel(IntPtr hwnd, CooperativeLevelFlags flags)
        {
        }

        public void SetEventNotification(WaitHandle deviceEvent)
        {
        }

        public void Acquire()
        {
            acquired = true;
        }

        public void Unacquire()
        {
            acquired = false;
        }

        public void Poll()
        {
            if (!acquired)
            {
                throw new InputException();
            }
        }

        /// <summary>The keyboard's key events since the last call: the stand-in keyboard has none.</summary>
        public BufferedDataCollection GetBufferedData()
        {
            if (!acquired)
            {
                throw new InputException();
            }
            return new BufferedDataCollection();
        }

        /// <summary>The mouse: the cursor's screen position (absolute axes) and the pressed buttons.</summary>
        public MouseState CurrentMouseState
        {
            get
            {
                if (!acquired || (deviceGuid != SystemGuid.Mouse))
                {
                    throw new InputException();
                }
                MouseButtons pressed = Control.MouseButtons;
                byte[] buttons = new byte[8];
                MouseButtons[] order = { MouseButtons.Left, MouseButtons.Right, MouseButtons.Middle, MouseButtons.XButton1, MouseButtons.XButton2 };
                for (int i = 0; i < order.Length; i++)
                {
                    buttons[i] = (byte) (((pressed & order[i]) != 0) ? 0x80 : 0);
                }
                return new MouseState(Cursor.Position.X, Cursor.Position.Y, 0, buttons);
            }
        }

        public void Dispose()
        {
            acquired = false;
        }
    }
}
