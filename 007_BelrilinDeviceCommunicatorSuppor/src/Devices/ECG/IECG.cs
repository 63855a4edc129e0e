#region References

#endregion

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.ECG
{
    /// <summary>
    /// Interface for IECG device
    ///  </summary>
    public interface IECG
    {
        /// <summary>
        /// Checks if device is connected or not
        /// </summary>
        bool CheckIfDeviceIsConnected();
    }
}
