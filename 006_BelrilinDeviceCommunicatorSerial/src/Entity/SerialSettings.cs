namespace Belrilin.DeviceCommunicator.SerialSupportLib.Entity
{
    /// <summary>
    /// Port settings of a SerialPortManager: the ports found, the one in use and its baud rate.
    /// </summary>
    public class SerialSettings
    {
        public string[] PortNameCollection { get; set; }

        public string PortName { get; set; }

        public int BaudRate { get; set; }
    }
}
