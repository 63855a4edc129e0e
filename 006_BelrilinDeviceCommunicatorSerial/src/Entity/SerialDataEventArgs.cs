using System;

namespace Belrilin.DeviceCommunicator.SerialSupportLib.Entity
{
    /// <summary>
    /// class for eventbus
    /// </summary>
    public class SerialDataEventArgs : EventArgs
    {
        // data sent from Device
        public byte[] Data;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="dataInByteArray">Response from device</param>
        public SerialDataEventArgs(byte[] dataInByteArray)
        {
            // Holds the caller's array itself, so later writes to that buffer show through here.
            Data = dataInByteArray;
        }
    }
}
