/*
 * Holds an ECG device's clock time and its button and heartbeat beep switches.
 */
using System;

namespace Belrilin.DeviceCommunicator.SupportLib.Measure
{
    public class ECGDeviceSettings
    {
        public DateTime DeviceTime { get; set; }
        public bool BtnBeep { get; set; }
        public bool HeartbeatBeep { get; set; }
    }
}
