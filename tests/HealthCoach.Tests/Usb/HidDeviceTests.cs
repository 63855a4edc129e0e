using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodGlucose;
using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure;
using Belrilin.DeviceCommunicator.SupportLib.Devices.DiagnosticScale;
using Belrilin.DeviceCommunicator.SupportLib.Devices.ECG;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Xunit;

namespace HealthCoach.Tests.Usb
{
    // No USB HID device is attached here: the device classes enumerate through HidSharp and find none.
    public class HidDeviceTests
    {
        [Fact]
        public void CheckIfDeviceIsConnected_IsFalse_WhenNoDeviceIsPresent()
        {
            Assert.False(new GL44().CheckIfDeviceIsConnected());
            Assert.False(new BG64().CheckIfDeviceIsConnected());
            Assert.False(new SBF48().CheckIfDeviceIsConnected());
            Assert.False(new ME80().CheckIfDeviceIsConnected());
            Assert.False(new BM70().CheckIfDeviceIsConnected());
        }

        [Fact]
        public void ReadData_ReportsNoDeviceDetected_WhenNoDeviceIsPresent()
        {
            BloodGlucoseObservation glucose = new GL44().ReadData();
            BloodPressureObservation pressure = new BM70().ReadData();

            Assert.Equal(General.ConnectionStatus.Failure, glucose.ConnectionStatus);
            Assert.Equal(General.ConnectionErrorCode.NoDeviceDetected, glucose.ConnectionErrorCode);
            Assert.Empty(glucose.AllObservations);
            Assert.Equal(General.ConnectionStatus.Failure, pressure.ConnectionStatus);
            Assert.Equal(General.ConnectionErrorCode.NoDeviceDetected, pressure.ConnectionErrorCode);
            Assert.Empty(pressure.AllObservations);
        }
    }
}
