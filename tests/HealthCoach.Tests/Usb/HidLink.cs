using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace HealthCoach.Tests.Usb
{
    /// <summary>
    /// A HID device folder of its own, named for the HidSharp and SLABHIDtoUART stand-ins by HID_DEVICE_FOLDER;
    /// given a link name (vendor and product id) and the stand-in device's arguments, a socat pseudo-terminal
    /// pair with that link in the folder and the stand-in device answering on the other end.
    /// </summary>
    sealed class HidLink : IDisposable
    {
        static int count;
        readonly Process socat, device;
        readonly string folder;

        public HidLink(string link = null, params string[] deviceArgs)
        {
            folder = Path.Combine(Path.GetTempPath(), "hc-hid-" + Process.GetCurrentProcess().Id + "x" + Interlocked.Increment(ref count));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("HID_DEVICE_FOLDER", folder);
            if (link == null)
                return;
            string port = Path.Combine(folder, link), end = folder + "-device";
            socat = Start("socat", "pty,raw,echo=0,link=" + port + " pty,raw,echo=0,link=" + end);
            for (int i = 0; i < 100 && !(File.Exists(port) && File.Exists(end)); i++)
                Thread.Sleep(50);
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StubDevice.exe");
            device = Start("mono", string.Join(" ", new[] { exe, end }.Concat(deviceArgs).Select(a => "\"" + a + "\"")));
            device.StandardOutput.ReadLine();
        }

        static Process Start(string file, string arguments)
        {
            return Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
        }

        public void Dispose()
        {
            foreach (Process process in new[] { device, socat }.Where(p => p != null))
            {
                process.Kill();
                process.WaitForExit();
            }
            File.Delete(folder + "-device");
            Directory.Delete(folder, true);
        }
    }
}
