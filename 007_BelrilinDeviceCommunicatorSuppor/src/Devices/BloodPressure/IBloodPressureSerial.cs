#region References

using Belrilin.DeviceCommunicator.SupportLib.Entity;

#endregion

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure
{
    /// <summary>
    ///  Interface for BP700SerialLib
    /// </summary>
    public interface IBloodPressureSerial
    {
        /// <summary>
        /// Read BP700 data from the device
        /// </summary>
        BloodPressureObservation ReadData(string lastTriedPortName);

        /// <summary>
        /// Unlike ReadData, this takes no last-tried port name, so no port hint reaches this call.
        /// </summary>
        BloodPressureObservation ReadDecimalData();

        /// <summary>
        /// Checks if device is connected or not
        /// </summary>
        bool CheckIfDeviceIsConnected(string lastPortName ="");
    }
}
