/*
 * Writes a memory image file that SCSIMethods reads as the GL50's memory. The tests check the raw
 * decoding and the readings and error codes of GL50.ReadData. xUnit disposes each test's instance,
 * and Dispose deletes the file. With no file written, the device counts as not connected.
 */
using System;
using System.IO;
using System.Linq;
using Belrilin.DeviceCommunicator.SCSISupportLib;
using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodGlucose;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Xunit;

namespace HealthCoach.Tests.Usb
{
    // The GL50 is read through 003's SCSIMethods over the reader stand-in (stubs/ScsiDataTransferCPP),
    // whose device memory is the file the GL50MemoryImage setting names, beside the tests.
    public class GL50Tests : IDisposable
    {
        /// <summary>
        /// The file sits beside the test assembly, where the reader looks for it.
        /// </summary>
        private readonly string image = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GL50Memory.bin");

        public void Dispose() => File.Delete(image);

        [Fact]
        public void ScsiReader_ReadsHexDigitsAsDecimal_DividesEveryEighthValueBy64_AndStopsAtFF()
        {
            // Ordinary bytes are read as their hex digits taken as decimal, so 0x25 gives 25 and
            // 0x99 gives 99. Every eighth value is the raw byte divided by 64, so 0x80 gives 2 and
            // 0xC0 gives 3.
            File.WriteAllBytes(image, new byte[] { 0x01, 0x25, 0x1A, 0x99, 0x00, 0x10, 0x30, 0x80, 0x42, 0x05, 0x06, 0x07, 0x08, 0x09, 0x10, 0xC0, 0xFF, 0x12 });

            int[] data = new SCSIMethods().GL50DataTransfer();

            // The result always holds 4096 values, however short the memory is.
            Assert.Equal(4096, data.Length);
            // 0x1A has a hex letter and leaves its slot 0.
            Assert.Equal(new[] { 1, 25, 0, 99, 0, 10, 30, 2, 42, 5, 6, 7, 8, 9, 10, 3, 0xFF }, data.Take(17));
            // Reading stops at 0xFF, which is kept as 255. The 0x12 after it is never read, and
            // all later slots stay 0.
            Assert.All(data.Skip(17), value => Assert.Equal(0, value));
        }

        [Fact]
        public void ReadData_TurnsEachEightValueRecordIntoAReading()
        {
            // There are two eight-byte records. The first gives 1 and 25, which make 125, then the
            // year 24, month 03, day 15, 09:30, and then 0x80. The second gives 0 and 98, which
            // make 98, then 24, 12, 31, 23:59, and then 0xC0. 0xFF ends the memory.
            File.WriteAllBytes(image, new byte[] { 0x01, 0x25, 0x24, 0x03, 0x15, 0x09, 0x30, 0x80, 0x00, 0x98, 0x24, 0x12, 0x31, 0x23, 0x59, 0xC0, 0xFF });
            var gl50 = new GL50();

            Assert.True(gl50.CheckIfDeviceIsConnected());
            BloodGlucoseObservation observation = gl50.ReadData();

            Assert.Equal(General.ConnectionStatus.Success, observation.ConnectionStatus);
            // The readings are stored under key 1 of AllObservations.
            var readings = observation.AllObservations[1];
            Assert.Equal(new[] { 125, 98 }, readings.Select(r => r.SugarInmgdL));
            Assert.Equal(6.94m, readings[0].SugarInmmolL);
            Assert.Equal(new[] { new DateTime(2024, 3, 15, 9, 30, 0), new DateTime(2024, 12, 31, 23, 59, 0) }, readings.Select(r => r.Time));
            Assert.Equal(new DateTime(2024, 3, 15), readings[0].Date);
            // The two records' eighth values, 2 and 3, give these two measurement types.
            Assert.Equal(new[] { General.MeasurementType.After_Meal, General.MeasurementType.Sports }, readings.Select(r => r.MeasurementType).ToArray());
        }

        [Theory]
        [InlineData(null, General.ConnectionErrorCode.NoDeviceDetected)]
        [InlineData(new byte[] { 0xFF }, General.ConnectionErrorCode.NoDataFound)]
        [InlineData(new byte[] { 0x01, 0x25, 0x24, 0x13, 0x15, 0x09, 0x30, 0x80, 0xFF }, General.ConnectionErrorCode.FormateDataError)]
        public void ReadData_Fails_WithoutDevice_WithoutRecords_OrOnAnImpossibleDate(byte[] memory, General.ConnectionErrorCode expected)
        {
            // For the null case no file is written, so the device is absent.
            if (memory != null) File.WriteAllBytes(image, memory);
            var gl50 = new GL50();

            BloodGlucoseObservation observation = gl50.ReadData();

            // The connection check is made after ReadData and must still match whether a file
            // exists.
            Assert.Equal(memory != null, gl50.CheckIfDeviceIsConnected());
            Assert.Equal(General.ConnectionStatus.Failure, observation.ConnectionStatus);
            Assert.Equal(expected, observation.ConnectionErrorCode);
            // Whatever the failure, no observations are returned.
            Assert.Empty(observation.AllObservations);
        }
    }
}
