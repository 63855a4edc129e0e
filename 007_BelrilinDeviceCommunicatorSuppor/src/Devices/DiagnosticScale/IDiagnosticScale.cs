#region References

using System.Linq;
using Belrilin.DeviceCommunicator.SupportLib.Entity;


#endregion
namespace Belrilin.DeviceCommunicator.SupportLib.Devices.DiagnosticScale
{
    /// <summary>
    /// Interface for Diagnostic Scale device
    ///  </summary>
    public interface IDiagnosticScale
    {
        /// <summary>
        /// Read data from the device
        /// </summary>
        DiagnosticScaleObservation ReadData();
        /// <summary>
        /// BG64 implements this as the same USB transfer as ReadData, returning the raw rows as
        /// text without building observations.
        /// </summary>
        DiagnosticScaleObservation ReadDecimalData();

        /// <summary>
        /// Checks if device is connected or not
        /// </summary>
        bool CheckIfDeviceIsConnected();
    }
}
