using System;

namespace CaldaRen
{
    /// <summary>
    /// <para>Abstract class for low level HID reports to be sent to or received from the device.
    /// The reports are strictly based on the device's specific report format, and Buffer
    /// is used to retrieve all bytes contained in the report.</para>
    /// <para>This class only holds a reference to a byte array, thus the data will not be
    /// copied unnecessarily.</para>
    /// </summary>
    [CLSCompliant(false)]
    public abstract class Report
    {
        private Byte[] dataBuffer;
        private int bufferLength;

        /// <summary>
        /// To be used when constructing the report data prior to transmission.
        /// </summary>
        /// <param name="arrBytes">Byte array which should contain all data to be transfered</param>
        protected void SetBuffer(Byte[] arrBytes)
        {
            // Derived classes must call this before Buffer is read. Until then Buffer is null and
            // BufferLength is zero.
            dataBuffer = arrBytes;
            // The length is captured here, and a null array throws at this point.
            bufferLength = dataBuffer.Length;
        }

        /// <summary>
        /// Used to retrieve report data from an IO operation.
        /// </summary>
        public Byte[] Buffer
        {
            get { return dataBuffer; }
        }

        /// <summary>
        /// Returns the length of the buffer.
        /// </summary>
        public int BufferLength
        {
            get { return bufferLength; }
        }
    }
}
