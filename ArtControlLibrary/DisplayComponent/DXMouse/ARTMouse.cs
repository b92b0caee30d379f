/*
 * Reads a DirectInput mouse bound to a control's window in non-exclusive, foreground,
 * absolute-axis mode and keeps its latest X, Y, Z and button state. Initialize creates and sets up
 * the device, registers an AutoResetEvent for change notification and acquires it. ProcessMouse
 * must only be called after Initialize has succeeded. Each call polls the device, tries to
 * reacquire it on two specific errors and, if that works, copies the current state into the
 * fields.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
using System.Windows.Forms;
using System.Threading;

using ArtControlLibrary.DisplayComponent.DXView;

namespace ArtControlLibrary.DisplayComponent.DXMouse
{
    public class ARTMouse : IDisposable
    {
        protected int m_X;
        protected int m_Y;
        protected int m_Z;
        /// <summary>
        /// Signalled by DirectInput when the mouse state changes, so a caller can wait on it before
        /// calling ProcessMouse. It is null before Initialize and after Dispose.
        /// </summary>
        public AutoResetEvent MouseUpdated;
        private ARTView m_ARTView;
        private Control m_View;

        private Device MouseDevice;
        /// <summary>
        /// Overwritten with the button bytes on each successful read in ProcessMouse.
        /// </summary>
        private byte[] m_MouseButtons;

        public ARTMouse(ARTView pClass, Control p)
        {
            m_ARTView = pClass;
            m_View = p;
            MouseDevice = null;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
        }

        public int X
        {
            get { return m_X; }
            set { m_X = value; }
        }

        public int Y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }

        public int Z
        {
            get { return m_Z; }
            set { m_Z = value; }
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Only the managed path releases the device and the event; each is nulled after release,
        /// so a repeated Dispose is harmless.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (MouseDevice != null)
                {
                    MouseDevice.Unacquire();
                    MouseDevice.Dispose();
                    MouseDevice = null;
                }

                if (MouseUpdated != null)
                {
                    MouseUpdated.Close();
                    MouseUpdated = null;
                }
            }
        }

        public bool Initialize()
        {
            try
            {
                MouseDevice = new Device(SystemGuid.Mouse);
            }
            catch (Exception e)
            {
                ArtMessageBox.MessageBoxEx.Show(e.Message);
                return false;
            }
            MouseDevice.SetDataFormat(DeviceDataFormat.Mouse);
            MouseDevice.SetCooperativeLevel(m_View.Handle,
                CooperativeLevelFlags.NonExclusive | CooperativeLevelFlags.Foreground);

            try
            {
                // In absolute mode X, Y and Z are accumulated positions, not movement since the
                // last read.
                MouseDevice.Properties.AxisModeAbsolute = true;
            }
            catch (Exception e)
            {
                ArtMessageBox.MessageBoxEx.Show(e.Message);
                return false;
            }

            // DirectInput accepts SetEventNotification only while the device is not acquired, so
            // the event is created and registered before Acquire.
            MouseUpdated = new AutoResetEvent(false);
            MouseDevice.SetEventNotification(MouseUpdated);

            try
            {
                MouseDevice.Acquire();
            }
            catch (InputException e)
            {
                ArtMessageBox.MessageBoxEx.Show(e.Message);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// MouseDevice is not checked for null here, so Initialize must have run first.
        /// </summary>
        public void ProcessMouse()
        {
            DirectXException directXException = null;
            bool success = false;

            try
            {
                MouseDevice.Poll();
                success = true;
            }
            catch (DirectXException dxException)
            {
                directXException = dxException;
                // Only these two error codes trigger a reacquire; any other DirectX error leaves
                // success false, so the fields keep their previous values.
                if ((directXException.ErrorCode == unchecked((int)0x8007000CL)) || (directXException.ErrorCode == -2147024866))
                {
                    try
                    {
                        MouseDevice.Acquire();
                        success = true;
                    }
                    catch (DirectXException e)
                    {
                        // This code also leaves success false for this call. Any other error from
                        // Acquire becomes a plain Exception that reaches the caller.
                        if (e.ErrorCode == -2147024891)
                        {
                            success = false;
                        }
                        else
                        {
                            throw new Exception("Unable to get the device back");
                        }
                    }
                }
            }

            // After a successful reacquire the state is read without polling again.
            if (success)
            {
                try
                {
                    MouseState MouseStates = MouseDevice.CurrentMouseState;
                    this.X = MouseStates.X;
                    this.Y = MouseStates.Y;
                    this.Z = MouseStates.Z;
                    this.m_MouseButtons = MouseStates.GetMouseButtons();
                }
                catch (DirectXException) { }
            }
        }
    }
}
