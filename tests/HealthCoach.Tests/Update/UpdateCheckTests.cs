/*
 * Starts UpdateServer.exe under mono, giving it a port, the current version 1.3 and a download
 * URL. It then calls the UpdateCheckClient and checks the returned status, URL and error string
 * for an older, an equal and an unreadable version. Without a running server, the same call throws
 * EndpointNotFoundException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using Belrilin.HealthCoach.ServiceRef.UpdateCheckService;
using Xunit;

namespace HealthCoach.Tests.Update
{
    // The client takes its endpoint from App.config (127.0.0.1:47810); the stand-in server is started on that port.
    public class UpdateCheckTests
    {
        const string DownloadUrl = "http://127.0.0.1/HealthCoach-1.3.exe";

        [Theory]
        [InlineData("1.2", EnumerationUpdateCheckStatus.UpdatedVersionAvailable, DownloadUrl, null)]
        [InlineData("1.3", EnumerationUpdateCheckStatus.AlreadyOnCurrentUpdate, null, null)]
        [InlineData("1.x", EnumerationUpdateCheckStatus.ServerError, null, "Cannot read the version '1.x'.")]
        public void ClientReadsTheServersAnswer(string version, EnumerationUpdateCheckStatus status, string url, string error)
        {
            // The server takes the port, the current version and the download URL as arguments.
            // The path is quoted so spaces in it do not split the arguments.
            var server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateServer.exe") + "\" 47810 1.3 " + DownloadUrl)
                { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                // Reading one line blocks until the server writes its first output, and the update
                // check is made only after that.
                server.StandardOutput.ReadLine();
                UpdateCheckResult result = new UpdateCheckClient().CheckUpdate(version);
                Assert.Equal(status, result.UpdateResult);
                // Only the older version gets a download URL, and the other cases expect null.
                Assert.Equal(url, result.DownloadUrl);
                Assert.Equal(error, result.ErrorString);
            }
            finally
            {
                // The server is killed and waited for in finally, so the port is free again for
                // the next theory case.
                server.Kill();
                server.WaitForExit();
            }
        }

        [Fact]
        public void ClientFailsWhenNoServerAnswers()
        {
            // No server is started here, so nothing listens on the configured endpoint.
            Assert.Throws<EndpointNotFoundException>(() => new UpdateCheckClient().CheckUpdate("1.2"));
        }
    }
}
