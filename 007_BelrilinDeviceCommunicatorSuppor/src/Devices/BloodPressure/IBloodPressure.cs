#region References

using Belrilin.DeviceCommunicator.SupportLib.Entity;

#endregion

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure
{
    /// <summary>
    /// Blood Pressure monitor interface
    /// </summary>
    public interface IBloodPressure
    {
        /// <summary>
        /// Read data from the device
        /// </summary>
        BloodPressureObservation ReadData();

        /// <summary>
        /// Shares ReadData's return type, so callers can check both results through the same
        /// observation properties.
        /// </summary>
        BloodPressureObservation ReadDecimalData();


        /// <summary>
        /// Checks if device is connected or not
        /// </summary>
        bool CheckIfDeviceIsConnected();
    }
}
