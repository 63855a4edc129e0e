// Stand-in for the maker's update-check server: serves 004's IUpdateCheck contract (basicHttpBinding)
// on 127.0.0.1. Usage: UpdateServer.exe <port> <latest version> <download address>
using System;
using System.ServiceModel;
using System.Threading;
using Belrilin.HealthCoach.ServiceRef.UpdateCheckService;

class UpdateCheck : IUpdateCheck
{
    internal static Version Latest;
    internal static string DownloadUrl;

    public UpdateCheckResult CheckUpdate(string CurrentApplicationVersion)
    {
        Version current;
        if (!Version.TryParse(CurrentApplicationVersion, out current))
            return new UpdateCheckResult { UpdateResult = EnumerationUpdateCheckStatus.ServerError, ErrorString = "Cannot read the version '" + CurrentApplicationVersion + "'." };
        if (current < Latest)
            return new UpdateCheckResult { UpdateResult = EnumerationUpdateCheckStatus.UpdatedVersionAvailable, DownloadUrl = DownloadUrl };
        return new UpdateCheckResult { UpdateResult = EnumerationUpdateCheckStatus.AlreadyOnCurrentUpdate };
    }
}

static class Program
{
    static void Main(string[] args)
    {
        UpdateCheck.Latest = Version.Parse(args[1]);
        UpdateCheck.DownloadUrl = args[2];
        var host = new ServiceHost(typeof(UpdateCheck), new Uri("http://127.0.0.1:" + args[0] + "/UpdateCheck.svc"));
        host.AddServiceEndpoint(typeof(IUpdateCheck), new BasicHttpBinding(), "");
        host.Open();
        Console.WriteLine("Listening on " + host.BaseAddresses[0]);
        Thread.Sleep(Timeout.Infinite);
    }
}
