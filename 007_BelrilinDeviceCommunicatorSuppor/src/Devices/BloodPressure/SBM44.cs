/*
 * Blood-pressure meter adapter that reads through a model-specific serial helper and checks for
 * the meter by its identifier string, creating a new transfer service on each call. Decimal reads
 * throw NotSupportedException.
 */
using Belrilin.DeviceCommunicator.SerialSupportLib;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure
{
	public class SBM44 : IBloodPressureSerial
	{
		private const string deviceIdentifierName = "Andon Blood Pressure Meter KD001";

		/// <summary>
		/// Calls the SBM44-specific helper with the identifier, the model code and an empty port
		/// name, whatever lastPortName holds.
		/// </summary>
		public BloodPressureObservation ReadData(string lastPortName = "")
		{
			return CommonMethods.ReadDataFromSerialSupportLibForSBM44(deviceIdentifierName, "SBM44", "");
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
