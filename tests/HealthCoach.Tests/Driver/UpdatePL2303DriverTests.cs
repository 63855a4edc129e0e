/*
 * Runs the driver update program under mono in a fresh temporary copy of its files and checks what
 * it prints and what it logs. Run lays out the package folder, an optional inf file and an
 * optional database file. It then sets the environment variable the native library reads as the
 * present hardware id, and returns standard output after asserting exit code 0. xUnit makes a new
 * instance for each test, so every test gets its own folder, which Dispose deletes.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace HealthCoach.Tests.Driver
{
    // Runs UpdatePL2303Driver.exe under mono from a temporary copy of its build folder,
    // against the Newdev.dll stand-in (stubs/Newdev) that its config maps.
    public class UpdatePL2303DriverTests : IDisposable
    {
        /// <summary>
        /// The hardware id the updater targets; the success case only occurs when this id is
        /// reported as present.
        /// </summary>
        private const string PL2303 = @"USB\VID_067B&PID_2303";
        private readonly string dir = Path.Combine(Path.GetTempPath(), "driver-" + Guid.NewGuid().ToString("N"));

        public UpdatePL2303DriverTests()
        {
            Directory.CreateDirectory(dir);
            foreach (var file in new[] { "UpdatePL2303Driver.exe", "UpdatePL2303Driver.exe.config", "libnewdev.so" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(dir, file));
        }

        public void Dispose() => Directory.Delete(dir, true);

        private string Run(bool inf, string presentHardwareId, bool database)
        {
            // The package folder always exists; only the inf file inside it varies between cases.
            Directory.CreateDirectory(Path.Combine(dir, "PL2303 Package"));
            if (inf) File.WriteAllText(Path.Combine(dir, "PL2303 Package", "ser2pl.inf"), "[Version]\r\nSignature=\"$Windows NT$\"\r\n");
            if (database)
            {
                Directory.CreateDirectory(Path.Combine(dir, "Database"));
                File.WriteAllText(Path.Combine(dir, "Database", "Belrilin.mdb"), "");
            }
            var info = new ProcessStartInfo("mono", "UpdatePL2303Driver.exe")
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // Lets mono resolve the program's Windows-style paths, with backslashes and any letter
            // case.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Mono takes local application data from XDG_DATA_HOME, so when there is no database
            // file the logs land under dir/data.
            info.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(dir, "data");
            // Cleared first so that a value from the test runner's own environment can't make a
            // device appear present.
            info.EnvironmentVariables.Remove("NEWDEV_PRESENT_HWID");
            if (presentHardwareId != null) info.EnvironmentVariables["NEWDEV_PRESENT_HWID"] = presentHardwareId;
            using (var process = Process.Start(info))
            {
                // Standard output is read to the end before waiting, so a full pipe can't stall
                // the child process.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void InfPresent_DeviceConnected_PrintsDriverUpdated()
        {
            string output = Run(inf: true, presentHardwareId: PL2303, database: true);

            Assert.Equal("Driver updated successfully." + Environment.NewLine, output);
            Assert.False(Directory.Exists(Path.Combine(dir, "Logs")));
        }

        // The log goes under the program folder when Database\Belrilin.mdb is there, else under local app data.
        [Theory]
        [InlineData(false, PL2303, true, "Logs", "The path that was specified for FullInfPath does not exist.")]
        [InlineData(false, PL2303, false, "data/HealthCoach/Logs", "The path that was specified for FullInfPath does not exist.")]
        [InlineData(true, null, true, "Logs", "The value specified for HardwareId does not match any device on the system.")]
        [InlineData(true, @"USB\VID_1234&PID_5678", false, "data/HealthCoach/Logs", "The value specified for HardwareId does not match any device on the system.")]
        public void Failure_LogsTheReason(bool inf, string presentHardwareId, bool database, string logDir, string reason)
        {
            string output = Run(inf, presentHardwareId, database);

            // A failure prints nothing and still exits with 0; the reason goes only to the
            // four-line log.
            Assert.Equal("", output);
            string[] log = File.ReadAllLines(Path.Combine(dir, logDir, "ApplicationErrorLog.txt"));
            Assert.Equal(4, log.Length);
            Assert.Equal("Rollback PL-2303 Driver : ", log[1]);
            Assert.EndsWith(" : " + reason, log[2]);
        }
    }
}
