using System;

namespace CaldaRen
{

    /// <summary>
    /// Base class for elements sent to or from a device.
    /// </summary>
    [CLSCompliant(false)]
    public abstract class Report
    {
        /// <summary>
        /// Array containing report data.
        /// </summary>
        public byte[] Buffer
        {
            // The array itself is returned, so writing into it changes the report's data.
            get { return this.buffer; }
        }

        /// <summary>
        /// Length of the internal 'report' buffer for receiving or sending reports (includes
        /// the first byte containing the report ID).
        /// </summary>
        public int BufferLength
        {
            get { return this.bufferLength; }
        }

        /// <summary>
        /// For advances scenarios only.
        /// </summary>
        /// <remarks>
        /// Sets the internal <see cref="Buffer"/> array to be a certain size. 
        /// The Report object does not duplicate the buffer. It
        /// instead assigns it to its internal reference.
        /// </remarks>
        protected void SetBuffer(byte[] arrBytes)
        {
            buffer = arrBytes;
            // The length is taken once here; it stays in step with the buffer because only
            // SetBuffer replaces the array.
            bufferLength = arrBytes.Length;
        }

        private byte[] buffer;
        private Int32 bufferLength;
    }
}
