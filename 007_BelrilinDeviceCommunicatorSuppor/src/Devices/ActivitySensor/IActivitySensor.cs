#region References

using Belrilin.DeviceCommunicator.SupportLib.Entity;

#endregion

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.ActivitySensor
{
    /// <summary>
    /// Activity sensor interface
    /// </summary>
    public interface IActivitySensor
    {
        /// <summary>
        /// Read data from the device
        /// </summary>
        ActivitySensorObservation ReadData();

        /// <summary>
        /// Returns the same observation type as ReadData, so one result handler can serve both
        /// calls.
        /// </summary>
        ActivitySensorObservation ReadDecimalData();


        /// <summary>
        /// Checks if device is connected or not
        /// </summary>
        bool CheckIfDeviceIsConnected();
    }
}
