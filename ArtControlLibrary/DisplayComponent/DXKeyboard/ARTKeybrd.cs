/*
 * Reads a DirectInput keyboard bound to a control's window and turns key events into camera moves
 * on an ARTView. Initialize must succeed before ProcessKeys does anything. Each call to
 * ProcessKeys drains the device buffer, keeps a list of keys that are still held and passes every
 * event to the KeyProcessor delegate. It also passes again any held key pressed more than 300 ms
 * earlier, so holding a key repeats its action. By default the delegate is ProcessKey, which
 * ignores releases and maps each key offset to one ARTView method.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
using System.Windows.Forms;
using System.Collections;

using ArtControlLibrary.DisplayComponent.DXView;

namespace ArtControlLibrary.DisplayComponent.DXKeyboard
{
    public class ARTKeybrd : IDisposable
    {
        /// <summary>
        /// Null until Initialize creates it and again after Dispose; ProcessKeys does nothing while
        /// it is null.
        /// </summary>
        public Device KeyDevice;
        /// <summary>
        /// Set to ProcessKey by the constructor. If it is replaced, the new handler gets the same
        /// events; if it is set to null, the held-key list is still kept but nothing is dispatched.
        /// </summary>
        public KeyProcessorEvent KeyProcessor;
        /// <summary>
        /// Holds the BufferedData of each press not yet matched by a release with the same Offset;
        /// its TimeStamp drives the repeat in ProcessKeys.
        /// </summary>
        public ArrayList m_PressedKeys;

        private Control m_View;
        private ARTView m_ARTView;

        public ARTKeybrd(ARTView pClass, Control p)
        {
            m_View = p;
            m_ARTView = pClass;
            KeyDevice = null;
            this.m_PressedKeys = new ArrayList();
            this.KeyProcessor = new KeyProcessorEvent(this.ProcessKey);
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// The device is released only on the managed path; a call with false does nothing.
        /// Unacquire runs before Dispose, and the field is nulled so a second Dispose skips it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (KeyDevice != null)
                {
                    KeyDevice.Unacquire();
                    KeyDevice.Dispose();
                    KeyDevice = null;
                }
            }
        }

        /// <summary>
        /// Returns false after showing the message if creating the device, setting the buffer size
        /// or acquiring fails; SetDataFormat and SetCooperativeLevel are not wrapped, so their
        /// exceptions reach the caller.
        /// </summary>
        public bool Initialize()
        {
            try
            {
                KeyDevice = new Device(SystemGuid.Keyboard);
            }
            catch (Exception e)
            {
                ArtMessageBox.MessageBoxEx.Show(e.Message);
                return false;
            }

            KeyDevice.SetDataFormat(DeviceDataFormat.Keyboard);
            // Needs the control's window handle. Non-exclusive foreground access only delivers
            // input while that window is in front.
            KeyDevice.SetCooperativeLevel(m_View.Handle,
                CooperativeLevelFlags.NonExclusive | CooperativeLevelFlags.Foreground);
            try
            {
                // GetBufferedData only returns events once a buffer size is set; this one holds up
                // to eight events between calls.
                KeyDevice.Properties.BufferSize = 8;
            }
            catch (Exception e)
            {
                ArtMessageBox.MessageBoxEx.Show(e.Message);
                return false;
            }
            try
            {
                KeyDevice.Acquire();
            }
            catch (InputException e)
            {
                ArtMessageBox.MessageBoxEx.Show(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The early return covers a device that Initialize never created.
        /// </summary>
        public void ProcessKeys()
        {
            InputException ieException = null;
            BufferedDataCollection data = null;

            if (KeyDevice == null)
                return;

            try
            {
                data = KeyDevice.GetBufferedData();
            }
            catch (InputException iException)
            {
                ieException = iException;

                // Clears held keys because releases may have been missed while the device was
                // unavailable; without this a lost key could repeat forever.
                m_PressedKeys.Clear();

                try
                {
                    KeyDevice.Acquire();
                }
                catch (InputLostException)
                {
                    return;
                }
                catch (InputException iExceptions)
                {
                    ieException = iExceptions;
                }
                // ieException still holds the first read error even when Acquire succeeds, so
                // every path through the catch returns here and the buffer is read again on the
                // next call.
                if (ieException != null)
                    return;
            }

            // Process data.
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    BufferedData foo = data[i];

                    // If the key is pressed.
                    if ((data[i].Data & 0x80) != 0)
                    {
                        m_PressedKeys.Add(foo);
                    }
                    else
                    {
                        for (int j = 0; j < m_PressedKeys.Count; j++)
                        {
                            if (((BufferedData)m_PressedKeys[j]).Offset == foo.Offset)
                            {
                                // Every entry with the same Offset is removed, and the j-- offsets
                                // the shift caused by RemoveAt, so duplicate presses of one key
                                // are all cleared.
                                m_PressedKeys.RemoveAt(j--);
                            }
                        }
                    }

                    // Presses and releases are both passed on; ProcessKey returns early for
                    // releases.
                    if (this.KeyProcessor != null)
                        this.KeyProcessor(foo);
                }
            }
            // Repeats held keys. For a key stamped at tick 1000, a call at tick 1250 gives a
            // difference of 250 and does nothing; a call at 1350 gives 350 and dispatches it
            // again, as does every later call until it is released. A key pressed in this same
            // call is usually too new to repeat.
            for (int i = 0; i < m_PressedKeys.Count; i++)
            {
                BufferedData foo = (BufferedData)m_PressedKeys[i];
                int tick_difference = Environment.TickCount - foo.TimeStamp;

                if (tick_difference > 300 && this.KeyProcessor != null)
                {
                    this.KeyProcessor(foo);
                }
            }
        }

        /// <summary>
        /// Offsets not listed in the switch are ignored. The fixed-view cases take no amount; roll,
        /// yaw and pitch use 1.0, orbits use 0.02, and slides and moves use the view's
        /// CameraSlideIncrement, read at the moment of the key press.
        /// </summary>
        public void ProcessKey(BufferedData key)
        {
            Quaternion qt;

            if((key.Data & 0x80) == 0)
                return; // Return unless it is a key press

            switch (key.Offset)
            {
                case 0x3b:
                    m_ARTView.Look_WorldPlan();
                    break;
                case 0x3c:
                    m_ARTView.Look_Left();
                    break;
                case 0x3d:
                    m_ARTView.Look_Front();
                    break;
                case 0x3e:
                    m_ARTView.Look_Bottom();
                    break;
                case 0x3f:
                    m_ARTView.Look_Back();
                    break;
                case 0x40:
                    m_ARTView.Look_Right();
                    break;
                case 0x41:
                    m_ARTView.Look_Isometric_SE();
                    break;
                case 0x42:
                    m_ARTView.Look_Isometric_SW();
                    break;
                case 0x43:
                    m_ARTView.Look_Isometric_NE();
                    break;
                case 0x44:
                    m_ARTView.Look_Isometric_NW();
                    break;
                case 0x52:
                    m_ARTView.RollLeft(1.0f);
                    break;
                case 0x53:
                    m_ARTView.RollRight(1.0f);
                    break;
                case 0x4e:
                    m_ARTView.MoveForwards(m_ARTView.CameraSlideIncrement);
                    break;
                case 0x4a:
                    m_ARTView.MoveBackwards(m_ARTView.CameraSlideIncrement);
                    break;
                case 0x50:
                    m_ARTView.SlideDown(m_ARTView.CameraSlideIncrement);
                    break;
                case 0x4b:
                    m_ARTView.SlideLeft(m_ARTView.CameraSlideIncrement);
                    break;
                case 0x48:
                    m_ARTView.SlideUp(m_ARTView.CameraSlideIncrement);
                    break;
                case 0x4d:
                    m_ARTView.SlideRight(m_ARTView.CameraSlideIncrement);
                    break;
                case 0x39:
                    // Builds a rotation with zero yaw and pitch and a roll of 20, then hands it to
                    // the view's Slerp.
                    qt = Quaternion.RotationYawPitchRoll(0, 0, 20);
                    m_ARTView.Slerp(qt);
                    break;
                case 0xd2:
                    m_ARTView.OrbitLeft(0.02f);
                    break;
                case 0xc7:
                    m_ARTView.OrbitUp(0.02f);
                    break;
                case 0xcb:
                    m_ARTView.YawLeft(1.0f);
                    break;
                case 0xcd:
                    m_ARTView.YawRight(1.0f);
                    break;
                case 0xc9:
                    m_ARTView.OrbitRight(0.02f);
                    break;
                case 0xcf:
                    m_ARTView.OrbitDown(0.02f);
                    break;
                case 0xc8:
                    m_ARTView.PitchUp(1.0f);
                    break;
                case 0xd0:
                    m_ARTView.PitchDown(1.0f);
                    break;
            }
        }
    }
}
