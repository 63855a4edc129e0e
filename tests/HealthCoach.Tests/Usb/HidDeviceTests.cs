/*
 * Runs the USB device classes against an empty HID device folder. A HidLink made without a link
 * name creates that folder and points HID_DEVICE_FOLDER at it. Each class must then report not
 * connected, and ReadData or Download must fail with NoDeviceDetected and return no readings.
 * Dispose deletes the folder.
 */
using System;
using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodGlucose;
using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure;
using Belrilin.DeviceCommunicator.SupportLib.Devices.DiagnosticScale;
using Belrilin.DeviceCommunicator.SupportLib.Devices.ECG;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Xunit;

namespace HealthCoach.Tests.Usb
{
    // No USB HID device is attached: the device classes enumerate an empty HID device folder and find none.
    public class HidDeviceTests : IDisposable
    {
        /// <summary>
        /// A field initializer runs for each test instance, so every test gets a fresh, empty
        /// folder before any device class is created.
        /// </summary>
        readonly HidLink noDevice = new HidLink();

        public void Dispose() => noDevice.Dispose();

        [Fact]
        public void CheckIfDeviceIsConnected_IsFalse_WhenNoDeviceIsPresent()
        {
            // Each device class in turn must find no device.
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
            // ME80 is read through Download, which returns its measurements in ECGMeasurements.
            ECGObservations ecg = new ME80().Download();

            Assert.Equal(General.ConnectionStatus.Failure, glucose.ConnectionStatus);
            Assert.Equal(General.ConnectionErrorCode.NoDeviceDetected, glucose.ConnectionErrorCode);
            Assert.Empty(glucose.AllObservations);
            Assert.Equal(General.ConnectionStatus.Failure, pressure.ConnectionStatus);
            Assert.Equal(General.ConnectionErrorCode.NoDeviceDetected, pressure.ConnectionErrorCode);
            Assert.Empty(pressure.AllObservations);
            // ECG results carry the same status and error code as the other observations.
            Assert.Equal((General.ConnectionStatus.Failure, General.ConnectionErrorCode.NoDeviceDetected), (ecg.ConnectionStatus, ecg.ConnectionErrorCode));
            Assert.Empty(ecg.ECGMeasurements);
        }
    }
}
