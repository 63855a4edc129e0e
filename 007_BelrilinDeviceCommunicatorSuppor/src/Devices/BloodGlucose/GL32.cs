/*
 * Blood-glucose meter adapter that passes every read to a shared serial helper, keyed by the model
 * code, and checks for the meter through a new transfer service on each call. Decimal reads are
 * not supported and throw.
 */
using Belrilin.DeviceCommunicator.SerialSupportLib;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.BloodGlucose
{
	public class GL32 : IBloodGlucose
	{
		private const string deviceIdentifierName = "test";

		public BloodGlucoseObservation ReadData()
		{
			return CommonMethods.ReadGlucoseDataFromSerialSupportLib("GL32");
		}

		public BloodGlucoseObservation ReadDecimalData()
		{
			throw new System.NotSupportedException();
		}

		public bool CheckIfDeviceIsConnected()
		{
			var dataTransferService = new DataTransferService();
			return dataTransferService.CheckIfGlucoseDeviceIsConnected();
		}
	}
}
