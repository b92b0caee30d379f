/*
 * Turns DirectInput keyboard input into camera commands on an ARTView. Initialize creates and
 * acquires a buffered keyboard device tied to the given control's window, and until it has created
 * the device ProcessKeys does nothing. Each ProcessKeys call drains the buffered events, tracks
 * held keys in m_PressedKeys, and passes each event to the KeyProcessor delegate. Keys held longer
 * than 300 ms are passed again on every call, which gives key repeat. By default the delegate is
 * ProcessKey, which maps key-down events to view presets, slides, orbits, rolls and yaw or pitch
 * moves.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Microsoft.DirectX.DirectInput;
using ArtControlLibrary.DisplayComponent.DXView;
using Microsoft.DirectX;
using ArtMessageBox;

namespace ArtControlLibrary.DisplayComponent.DXKeyboard
{
    public class ARTKeybrd : IDisposable
    {
        ARTView m_MyARTView;
        Control m_FormControl;
        /// <summary>
        /// Stays null until Initialize creates it, and Dispose sets it back to null.
        /// </summary>
        public Device KeyDevice;
        /// <summary>
        /// Called for every buffered event and for every held-key repeat. It defaults to
        /// ProcessKey; if it is set to null, keys are still tracked but nothing is called.
        /// </summary>
        public KeyProcessorEvent KeyProcessor;
        /// <summary>
        /// Holds the BufferedData of key-down events whose matching key-up has not yet been read.
        /// The list is emptied when reading the device fails.
        /// </summary>
        public ArrayList m_PressedKeys;

        
        public ARTKeybrd(ARTView pClass,Control p)
        {
            m_MyARTView = pClass;
            m_FormControl = p;
            KeyDevice = null;                                   // Okay, it's not a key, per-se 
            m_PressedKeys = new ArrayList();
            KeyProcessor = new KeyProcessorEvent(ProcessKey);
        }

        public void Dispose()
        {
            // Setting the field to null after release makes a second Dispose call do nothing.
            if (KeyDevice != null)
            {
                KeyDevice.Unacquire();
                KeyDevice.Dispose();
                KeyDevice = null;
            }
        }
        public bool Initialize()
        {

            try
            {
                // Each failure below shows the exception message and returns false instead of
                // throwing.
                KeyDevice = new Device(SystemGuid.Keyboard);
            }
            catch (Exception exc)
            {
                MessageBoxEx.Show(exc.Message);
                return false;
            }

            KeyDevice.SetDataFormat(DeviceDataFormat.Keyboard);
            // With non-exclusive, foreground access, input is only delivered while the control's
            // top-level window is active, and other applications can still use the keyboard.
            KeyDevice.SetCooperativeLevel(m_FormControl.Handle, CooperativeLevelFlags.NonExclusive |
                CooperativeLevelFlags.Foreground);
            try
            {
                // Buffered reads need a buffer size, and it has to be set before Acquire. Up to 8
                // events are held between reads.
                KeyDevice.Properties.BufferSize = 8;
            }
            catch (Exception exc)
            {
                MessageBoxEx.Show(exc.Message);
                return false;
            }

            try
            {
                KeyDevice.Acquire();
            }
            catch (InputException exc)
            {
                MessageBoxEx.Show(exc.Message);
                return false;
            }
            return true;
        }
       
        public void ProcessKeys()
        {
            InputException comException = null, stateException = null;
            BufferedDataCollection data = null;
            
            if (KeyDevice == null)                                  // If no key device exists, then just return.
                return;

            try
            {
                data = KeyDevice.GetBufferedData();             // Get the bufferd keyboard data
            }

            catch (InputException inputex)
            {
                comException = inputex;
                m_PressedKeys.Clear();                  // Clear the pressed keys collection
                try
                {
                    KeyDevice.Acquire();            // And reacquire the device
                }

                catch (InputLostException)                      // If the input is lost, then we'll simly return and 
                {                                               // try again on the next go-around
                    return;
                }

                catch(InputException ex)                 // If we couldn't reacquire for some reason, then report
                {                                               // Saving the exception first, though.
                    stateException = ex;
                }
                // After a successful reacquire, data is still null, so this call only runs the
                // held-key loop, which is now empty.
                if(stateException != null)                // return.
                    return;
            }

            if (data != null)                                       // Make sure some events has occured since the device 
            {                                                       // was last polled
                for (int i = 0; i < data.Count; i++)                // Run through the keys
                {
                    BufferedData key = data[i];                     // and get back the data at that location

                    // Bit 0x80 of Data is set for a key-down event and clear for a key-up event,
                    // as in the DirectInput keyboard data format.
                    if ((data[i].Data & 0x80) != 0)                 // if key is down, then add it to the pressed keys
                    {                                               // collection

                        m_PressedKeys.Add(key);

                    }
                    else
                    {                                               // If the key is up, remove it from the collection

                        // Every held entry with the same key Offset is removed, and j-- after
                        // RemoveAt stops the loop from skipping the entry that shifts into slot j.
                        // For example, with entries A, B, B, releasing B removes index 1; j drops
                        // back to 0 and then becomes 1, so the second B, now at index 1, is
                        // removed too.
                        for (int j = 0; j < m_PressedKeys.Count; j++)
                        {
                            if (((BufferedData)m_PressedKeys[j]).Offset == key.Offset)
                            {           
                                m_PressedKeys.RemoveAt(j--);
                            }
                        }
                    }
                    // Both down and up events are passed on, and ProcessKey itself ignores up
                    // events.
                    if (KeyProcessor != null)               // Call any key procesesing function that is hooked in.
                        KeyProcessor(key);
                }
            }

            for (int i = 0; i < m_PressedKeys.Count; i++)           // Run through remaining pressed keys
            {
                BufferedData key = (BufferedData)m_PressedKeys[i];  // Get the buffer at a particular slot.
                // If 300 ms have elapsed, and a key processing function exists, call it.
                if ((Environment.TickCount - key.TimeStamp) > 300 && KeyProcessor != null)
                {
                    KeyProcessor(key);
                }
            }
        }
        /// <summary>
        /// Acts only on key-down events and matches Offset against Key enumeration values; any key
        /// not listed is ignored.
        /// </summary>
        public void ProcessKey(BufferedData key)
        {
            if ((key.Data & 0x80) != 0)
            {
                Quaternion q;
                
                switch (key.Offset)
                {
                    // F1 through F10 select fixed view orientations.
                    case (int)Key.F1:
                        m_MyARTView.Look_WorldPlan();
                        break;
                    case (int)Key.F2:
                        m_MyARTView.Look_Left();
                        break;
                    case (int)Key.F3:
                        m_MyARTView.Look_Front();
                        break;
                    case (int)Key.F4:
                        m_MyARTView.Look_Bottom();
                        break;
                    case (int)Key.F5:
                        m_MyARTView.Look_Back();
                        break;
                    case (int)Key.F6:
                        m_MyARTView.Look_Right();
                        break;
                    case (int)Key.F7:
                        m_MyARTView.Look_Isometric_SE();
                        break;
                    case (int)Key.F8:
                        m_MyARTView.Look_Isometric_SW();
                        break;
                    case (int)Key.F9:
                        m_MyARTView.Look_Isometric_NE();
                        break;
                    case (int)Key.F10:
                        m_MyARTView.Look_Isometric_NW();
                        break;
     
                    // The roll, yaw and pitch keys pass a fixed step of 1.0, the slide and move
                    // keys use the view's CameraSlideIncrement, and the orbit keys pass 0.02.
                    case (int)Key.NumPad0:
                        m_MyARTView.RollLeft(1.0f);
                        break; 
                    case (int)Key.Decimal:
                        m_MyARTView.RollRight(1.0f);
                        break;

                    case (int)Key.Add:
                        m_MyARTView.MoveForwards(m_MyARTView.CameraSlideIncrement);
                        break;
                    case (int)Key.Subtract:
                        m_MyARTView.MoveBackwards(m_MyARTView.CameraSlideIncrement);
                        break;

                    case (int)Key.NumPad2:
                        m_MyARTView.SlideDown(m_MyARTView.CameraSlideIncrement);
                        break;

                    case (int)Key.NumPad4:
                        m_MyARTView.SlideLeft(m_MyARTView.CameraSlideIncrement);
                        break;

                    case (int)Key.NumPad8:
                        m_MyARTView.SlideUp(m_MyARTView.CameraSlideIncrement);
                        break;

                    case (int)Key.NumPad6:
                        m_MyARTView.SlideRight(m_MyARTView.CameraSlideIncrement);
                        break;

                    case (int)Key.Space:
                        // Builds a rotation with only a roll argument of 20 and hands it to the
                        // view's Slerp.
                        q = Quaternion.RotationYawPitchRoll(0.0f, 0.0f, 20.0f);
                        m_MyARTView.Slerp(q);
                        break;

                    case (int)Key.Insert:
                        m_MyARTView.OrbitLeft(0.02f);
                        break;

                    case (int)Key.PageUp:
                        m_MyARTView.OrbitRight(0.02f);
                        break;

                    case (int)Key.Home:
                        m_MyARTView.OrbitUp(0.02f);
                        break;

                    case (int)Key.End:
                        m_MyARTView.OrbitDown(0.02f);
                        break;

                    case (int)Key.LeftArrow:
                        m_MyARTView.YawLeft(1.0f);
                        break;

                    case (int)Key.RightArrow:
                        m_MyARTView.YawRight(1.0f);
                        break;

                    case (int)Key.UpArrow:
                        m_MyARTView.PitchUp(1.0f);
                        break;

                    case (int)Key.DownArrow:
                        m_MyARTView.PitchDown(1.0f);
                        break;

                }

            }
            return;
        }
    }
}
