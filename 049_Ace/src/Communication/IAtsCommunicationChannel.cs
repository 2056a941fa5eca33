using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Ace.Communication
{
    /// <summary>
    /// Specifies the COM interface for communication with EBS.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("DB444A1E-2C41-4660-8D33-2D23DC70C7C4")]
    internal interface IAtsCommunicationChannel
    {
        /// <summary>
        /// Reads BytesToReceive bytes from the device.
        /// </summary>
        /// <param name="count">Specifies the number of bytes to read.</param>
        /// <param name="buffer">Specifies the buffer in which to read data.</param>
        /// <param name="read">Returns the number of bytes read.</param>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "This is defintion of the COM interface.")]
        void Receive(
            [In] int count, 
            [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 0)] byte[] buffer, 
            out int read);

        /// <summary>
        /// Writes BytesToSend bytes to the device.
        /// </summary>
        /// <param name="count">Specifies the number of bytes to send.</param>
        /// <param name="buffer">Specifies the buffer in which data exist to send.</param>
        /// <param name="written">Returns the number of bytes actually being sent.</param>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "This is defintion of the COM interface.")]
        void Send(
            [In] int count, 
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 0)] byte[] buffer, 
            out int written);

        /// <summary>
        /// Returns whether or not the device is determined to be online.
        /// </summary>
        /// <param name="open">Returns true if on-line.</param>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "OnLine", Justification = "This is definition of the COM interface.")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "This is defintion of the COM interface.")]
        void OnLine(out int open);

        /// <summary>
        /// Sets up a callback.
        /// </summary>
        /// <param name="eventName">The name of the event.</param>
        void Setup([In, MarshalAs(UnmanagedType.BStr)] string eventName);

        /// <summary>
        /// Tears down the communication channel.
        /// </summary>
        void Cleanup();
    }
}
