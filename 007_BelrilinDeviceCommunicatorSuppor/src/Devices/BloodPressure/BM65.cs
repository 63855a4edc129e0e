/*
 * Reads a serial blood pressure monitor by handing this model's identifier name and the port it
 * last used to CommonMethods, and checks its connection through a new DataTransferService given
 * the same identifier and port.
 */
using Belrilin.DeviceCommunicator.SerialSupportLib;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure
{
	/// <summary>
	/// Serial blood pressure monitor, read like the SBM45.
	/// </summary>
	public class BM65 : IBloodPressureSerial
	{
		/// <summary>
		/// Shared by ReadData and CheckIfDeviceIsConnected, so both calls pass the same identifier.
		/// </summary>
		private const string deviceIdentifierName = "Andon Blood Pressure Meter KD001";

		public BloodPressureObservation ReadData(string lastPortName = "")
		{
			return CommonMethods.ReadDataFromSerialSupportLib(deviceIdentifierName, "BM65", lastPortName);
		}

		/// <summary>
		/// Always throws NotSupportedException. Callers must use ReadData.
		/// </summary>
		public BloodPressureObservation ReadDecimalData()
		{
			throw new System.NotSupportedException();
		}

		public bool CheckIfDeviceIsConnected(string lastPortName = "")
		{
			var dataTransferService = new DataTransferService();
			return dataTransferService.CheckIfBPDeviceIsConnected(deviceIdentifierName, lastPortName);
		}
	}
}
