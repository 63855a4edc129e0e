namespace Belrilin.DeviceCommunicator.SupportLib.Devices.DiagnosticScale
{
	/// <summary>
	/// USB scale on the same HID interface and memory layout as the SBF48.
	/// </summary>
	public class BF100 : SBF48
	{
	}
}
