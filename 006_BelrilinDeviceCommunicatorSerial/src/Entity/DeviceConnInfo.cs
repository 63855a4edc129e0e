namespace Belrilin.DeviceCommunicator.SerialSupportLib.Entity
{
    /// <summary>
    /// Outcome of one step of a transfer (port search, count or content request).
    /// </summary>
    public class DeviceConnInfo
    {
        public Enums.Enums.ConnectionStatus connStatus { get; set; }
    }
}
