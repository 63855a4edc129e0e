/*
 * Blood-pressure meter adapter that reads through the general serial helper, keyed by the same
 * identifier string as SBM44, and checks for the meter with a new transfer service on each call.
 * Decimal reads throw.
 */
using Belrilin.DeviceCommunicator.SerialSupportLib;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure
{
	public class SBM45 : IBloodPressureSerial
	{
		private const string deviceIdentifierName = "Andon Blood Pressure Meter KD001";

		/// <summary>
		/// Forwards lastPortName to the helper, while the connection check below always passes an
		/// empty port name.
		/// </summary>
		public BloodPressureObservation ReadData(string lastPortName = "")
		{
			return CommonMethods.ReadDataFromSerialSupportLib(deviceIdentifierName, "SBM45", lastPortName);
		}

		public BloodPressureObservation ReadDecimalData()
		{
			throw new System.NotSupportedException();
		}

		public bool CheckIfDeviceIsConnected(string lastPortName = "")
		{
			var dataTransferService = new DataTransferService();
			return dataTransferService.CheckIfBPDeviceIsConnected(deviceIdentifierName, "");
		}
	}
}
