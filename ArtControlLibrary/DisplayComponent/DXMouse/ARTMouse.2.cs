using System;
using System.Windows.Forms;
using System.Threading;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
using ArtControlLibrary.DisplayComponent.DXView;
using ArtMessageBox;

namespace ArtControlLibrary.DisplayComponent.DXMouse
{
    /// <summary>
    /// Polls the mouse through DirectInput and keeps its last absolute axis values and button
    /// states.
    /// </summary>
    public class ARTMouse : IDisposable
    {         
        /// <summary>
        /// These are HRESULT codes compared against DirectXException.ErrorCode; unchecked is needed
        /// because their values do not fit a positive int.
        /// </summary>
        private const int NotAcquiredError = unchecked((int)0x8007000C);
        private const int InputLostError = unchecked((int)0x8007001E);
        private const int OtherAppHasPriorityError = unchecked((int)0x80070005);

        public AutoResetEvent MouseUpdated;
        protected int m_X;              // Mouse state
        protected int m_Y;              // Mouse state
        protected int m_Z;              // Mouse state

        ARTView m_MyARTView;
        Control m_FormControl;
        Device m_MouseDevice;
        byte[] m_MouseButtons;
        public ARTMouse(ARTView pClass, Control p)
        {
            m_MyARTView = pClass;
            m_FormControl = p;
            m_MouseDevice = null;
            X = 0;
            Y= 0;
            Z = 0;
        }

        /// <summary>
        /// X value on x-axis.
        /// </summary>
        /// <remarks>Callers must issue a call to Update to refresh the value</remarks>
        public int X
        {
            get { return m_X; }
            set { m_X = value; }
        }

        /// <summary>
        /// Y value on y-axis.
        /// </summary>
        /// <remarks>Callers must issue a call to Update to refresh the value</remarks>
        public int Y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }

        /// <summary>
        /// Z vakue on z-axis.
        /// </summary>
        /// <remarks>Callers must issue a call to Update to refresh the value</remarks>
        public int Z
        {
            get { return m_Z; }
            set { m_Z = value; }
        }
 
        public void Dispose()
        {
            if (m_MouseDevice != null)
            {
                m_MouseDevice.Unacquire();
                m_MouseDevice.Dispose();
                m_MouseDevice = null;
            }
        }

        /// <summary>
        /// Sets the mouse into its initial state. This also acquires the device and
        /// places it into the proper cooperative mode. The mouse may have many
        /// default settings when queried.
        /// </summary>
        public bool Initialize()
        {
            try
            {
                // On failure m_MouseDevice stays null, yet ProcessMouse calls Poll on it without a
                // check, so it should only run after Initialize has returned true.
                m_MouseDevice = new Device(SystemGuid.Mouse);
            }
             catch (Exception exc)
            {
                MessageBoxEx.Show(exc.Message);
                return false;
            }
            m_MouseDevice.SetDataFormat(DeviceDataFormat.Mouse);
            m_MouseDevice.SetCooperativeLevel(m_FormControl.Handle, CooperativeLevelFlags.NonExclusive | CooperativeLevelFlags.Foreground);
            try
            {
                // With absolute mode the axes read as running totals, not deltas since the last
                // read.
                m_MouseDevice.Properties.AxisModeAbsolute = true;
            }
                
            catch (Exception exc)
            {
                MessageBoxEx.Show(exc.Message);
                return false;
            }

            MouseUpdated = new AutoResetEvent(false);
            
            // The event is signalled by DirectInput when mouse state changes, so a consumer can
            // wait on MouseUpdated instead of polling blindly.
            m_MouseDevice.SetEventNotification(MouseUpdated);           

            try
            {
                m_MouseDevice.Acquire();                // Acquire the device to get the mouse data.
            }
                catch (InputException exc)
            {
                MessageBoxEx.Show(exc.Message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Checks the state of the mouse.
        /// </summary>
        public void ProcessMouse()
        {
            bool result = false;

            try
            {
                // Poll first
                m_MouseDevice.Poll();
                result = true;
            }
            catch (DirectXException directxException)
            {
                // Check whether the device is not acquired or the input was lost
                if ((directxException.ErrorCode == NotAcquiredError) || (directxException.ErrorCode == InputLostError))
                {
                    // Let's re-acquire
                    try
                    {
                        m_MouseDevice.Acquire();
                        result = true;
                    }
                    catch (DirectXException acquireException)
                    {
                        // Losing focus to another application is treated as a normal skip; any
                        // other acquire failure is raised as an exception.
                        if (acquireException.ErrorCode != OtherAppHasPriorityError)
                            throw new Exception("The mouse device could not be acquired.");
                        // Failed to re-acquire.
                        result = false;
                    }
                }
            }
            // Check that the result from the poll or re-acquire is TRUE
            if (result)
            {
                // Getting data from mouse
                try
                {
                    // X, Y, Z and the buttons are updated only when a poll or reacquire succeeded;
                    // otherwise the previous values are kept.
                    MouseState state = m_MouseDevice.CurrentMouseState;
                    
                    // Store in member variables
                    
                    X = state.X;
                    Y = state.Y;
                    Z = state.Z;
                    m_MouseButtons = state.GetMouseButtons();
                }
                catch (DirectXException)
                {
                }
            }
        }
    }               
}
