#region References

using Belrilin.DeviceCommunicator.SupportLib.Entity;

#endregion

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.BloodGlucose
{
    /// <summary>
    /// Blood Glucose monitor interface
    /// </summary>
    public interface IBloodGlucose
    {
        /// <summary>
        /// Read data from the device
        /// </summary>
        BloodGlucoseObservation ReadData();

        /// <summary>
        /// Returns the same observation type as ReadData, so callers can handle both results the
        /// same way.
        /// </summary>
        BloodGlucoseObservation ReadDecimalData();


        /// <summary>
        /// Checks if device is connected or not
        /// </summary>
        bool CheckIfDeviceIsConnected();
    }
}
