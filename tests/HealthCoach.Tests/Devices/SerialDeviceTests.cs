/*
 * Drives the blood pressure and glucose device classes against scripted devices on pseudo-terminal
 * pairs made by SerialLine. The tests check that readings are grouped by user number, that they
 * come back in the expected order with their status values, and that glucose is converted between
 * units. They also check the Failure status and its error code when a device has no readings,
 * stays silent or reports another name. Read sends a kind string to the matching class, and Text
 * flattens a reading so it can be compared.
 */
using System;
using System.Linq;
using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodGlucose;
using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Xunit;
using ConnectionErrorCode = Belrilin.DeviceCommunicator.SupportLib.Entity.General.ConnectionErrorCode;
using ConnectionStatus = Belrilin.DeviceCommunicator.SupportLib.Entity.General.ConnectionStatus;

namespace HealthCoach.Tests.Serial
{
    // The device classes read a stand-in device over a pseudo-terminal, as the client calls them.
    // Timeouts come from App.config (shake 500 ms, replies 1000 ms).
    [Collection("Serial devices")]
    public class SerialDeviceTests
    {
        [Fact]
        public void BloodPressureMonitorGivesEachUsersReadings()
        {
            // Each reading argument lists user number, time, systolic, diastolic and pulse, as
            // Text later shows; before the readings, the device gets the monitor name it answers
            // with.
            using (var line = new SerialLine("bp", SerialLine.MonitorName,
                "1,2024-03-05T08:30,120,80,70", "2,2024-03-06T19:05,135,88,64", "1,2024-03-07T07:15,118,76,72"))
            {
                BloodPressureObservation result = new SBM45().ReadData(line.Port);

                Assert.Equal(ConnectionStatus.Success, result.ConnectionStatus);
                Assert.Equal(line.Port, result.dataTransferPort);
                // The keys are user numbers, sorted because dictionary order is not part of the
                // check.
                Assert.Equal(new[] { 1, 2 }, result.AllObservations.Keys.OrderBy(k => k));
                // User 1's two readings come back in the order the device sent them, and user 2's
                // reading does not appear between them.
                Assert.Equal(new[] { "2024-03-05 08:30 120/80 70", "2024-03-07 07:15 118/76 72" }, result.AllObservations[1].Select(Text));
                Assert.Equal(new[] { "2024-03-06 19:05 135/88 64" }, result.AllObservations[2].Select(Text));
                // Date holds only the day of the reading, with the time of day dropped.
                Assert.Equal(new DateTime(2024, 3, 6), result.AllObservations[2][0].Date);
            }
        }

        [Fact]
        public void SBM44GivesEachUsersReadingsWithTheirStatus()
        {
            using (var line = new SerialLine("sbm44", SerialLine.MonitorName,
                "1,2023-12-31T23:59,141,92,80,1", "2,2024-01-01T06:00,110,70,58,0", "2,2024-01-02T06:10,112,71,60,2"))
            {
                BloodPressureObservation result = new SBM44().ReadData(line.Port);

                Assert.Equal(ConnectionStatus.Success, result.ConnectionStatus);
                Assert.Equal(new[] { "2023-12-31 23:59 141/92 80" }, result.AllObservations[1].Select(Text));
                Assert.Equal(new[] { "2024-01-01 06:00 110/70 58", "2024-01-02 06:10 112/71 60" }, result.AllObservations[2].Select(Text));
                // Flattening the users in key order gives user 1's reading and then user 2's two,
                // so the sixth field of each argument appears as 1, 0, 2.
                Assert.Equal(new[] { 1, 0, 2 }, result.AllObservations.OrderBy(u => u.Key).SelectMany(u => u.Value).Select(m => m.Status));
            }
        }

        [Fact]
        public void GL32GivesItsReadingsNewestFirst()
        {
            // This class takes no port, so it has to find the line among the serial ports by
            // itself; the glucose device also takes no name argument.
            using (new SerialLine("gl32", "2024-05-01T07:00,100", "2024-05-01T12:30,180", "2024-05-02T21:45,95"))
            {
                BloodGlucoseObservation result = new GL32().ReadData();

                Assert.Equal(ConnectionStatus.Success, result.ConnectionStatus);
                // All glucose readings sit under a single key.
                var readings = Assert.Single(result.AllObservations.Values);
                Assert.Equal(new[] { "2024-05-02 21:45 95", "2024-05-01 12:30 180", "2024-05-01 07:00 100" },
                    readings.Select(g => g.Time.ToString("yyyy-MM-dd HH:mm") + " " + g.SugarInmgdL));
                // Matched against the reversed device order, 95, 180 and 100 mg/dL come out as
                // 5.27, 9.99 and 5.55 mmol/L.
                Assert.Equal(new[] { 5.27m, 9.99m, 5.55m }, readings.Select(g => g.SugarInmmolL));
            }
        }

        [Theory]
        [InlineData("bp")]
        [InlineData("sbm44")]
        [InlineData("gl32")]
        public void DeviceWithoutReadingsReportsNoData(string kind)
        {
            // Only the monitors get a name; no reading arguments follow, so each device answers
            // but has nothing to give.
            using (var line = kind == "gl32" ? new SerialLine(kind) : new SerialLine(kind, SerialLine.MonitorName))
            {
                var (status, code) = Read(kind, line.Port);

                Assert.Equal(ConnectionStatus.Failure, status);
                Assert.Equal(ConnectionErrorCode.NoDataFound, code);
            }
        }

        // Nothing answers on the line (no device, or the shake and requests time out), or a
        // monitor answers with another name.
        [Theory]
        [InlineData("bp", false)]
        [InlineData("sbm44", false)]
        [InlineData("gl32", false)]
        [InlineData("bp", true)]
        public void DeviceNotAnsweringIsNotDetected(string kind, bool otherMonitor)
        {
            // With no arguments, SerialLine starts no device process, so nothing answers at all.
            using (var line = otherMonitor ? new SerialLine(kind, "Other Meter", "1,2024-03-05T08:30,120,80,70") : new SerialLine())
            {
                var (status, code) = Read(kind, line.Port);

                Assert.Equal(ConnectionStatus.Failure, status);
                Assert.Equal(ConnectionErrorCode.NoDeviceDetected, code);
                // Detection uses BM65, not the class that did the read, and it must also report
                // false.
                Assert.False(kind == "gl32" ? new GL32().CheckIfDeviceIsConnected() : new BM65().CheckIfDeviceIsConnected(line.Port));
            }
        }

        [Theory]
        [InlineData("bp")]
        [InlineData("gl32")]
        public void AnsweringDeviceIsDetected(string kind)
        {
            using (var line = kind == "gl32" ? new SerialLine(kind, "2024-05-01T07:00,100") : new SerialLine(kind, SerialLine.MonitorName))
            {
                Assert.True(kind == "gl32" ? new GL32().CheckIfDeviceIsConnected() : new BM47().CheckIfDeviceIsConnected(line.Port));
                // After detection, the shared static port must be closed again so that the next
                // read can open it.
                Assert.False(Belrilin.DeviceCommunicator.SerialSupportLib.Utility.GeneralDeclaration.SpManager._serialPort.IsOpen);
            }
        }

        /// <summary>
        /// "bp" maps to SBM45, and any other kind except "gl32" maps to SBM44; only the glucose
        /// class ignores the port.
        /// </summary>
        static (ConnectionStatus, ConnectionErrorCode) Read(string kind, string port)
        {
            if (kind == "gl32")
            {
                BloodGlucoseObservation glucose = new GL32().ReadData();
                return (glucose.ConnectionStatus, glucose.ConnectionErrorCode);
            }
            BloodPressureObservation pressure = kind == "bp" ? new SBM45().ReadData(port) : new SBM44().ReadData(port);
            return (pressure.ConnectionStatus, pressure.ConnectionErrorCode);
        }

        /// <summary>
        /// Produces "yyyy-MM-dd HH:mm systolic/diastolic pulse", the form the expected strings use.
        /// </summary>
        static string Text(Belrilin.DeviceCommunicator.SupportLib.Measure.BloodPressure m)
        {
            return m.Time.ToString("yyyy-MM-dd HH:mm") + " " + m.Systolic + "/" + m.Diastolic + " " + m.Pulse;
        }
    }
}
