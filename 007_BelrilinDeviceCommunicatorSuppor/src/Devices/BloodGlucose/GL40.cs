/*
 * Serial glucose meter: ReadData goes through the shared serial reader under the model name
 * "GL40", the connection check asks DataTransferService for a glucose device, and ReadDecimalData
 * always throws NotSupportedException.
 */
using Belrilin.DeviceCommunicator.SerialSupportLib;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.BloodGlucose
{
	/// <summary>
	/// Serial glucose meter, read like the GL32.
	/// </summary>
	public class GL40 : IBloodGlucose
	{
		public BloodGlucoseObservation ReadData()
		{
			return CommonMethods.ReadGlucoseDataFromSerialSupportLib("GL40");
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
