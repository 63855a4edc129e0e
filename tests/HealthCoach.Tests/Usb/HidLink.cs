using System;
using System.IO;
using HealthCoach.Tests.Serial;

namespace HealthCoach.Tests.Usb
{
    /// <summary>
    /// A HID device folder of its own, named for the HidSharp and SLABHIDtoUART stand-ins by HID_DEVICE_FOLDER;
    /// given a link name (vendor and product id) and the stand-in device's arguments, a socat pseudo-terminal
    /// pair with that link in the folder and the stand-in device answering on the other end.
    /// </summary>
    sealed class HidLink : IDisposable
    {
        readonly SerialLine line;
        readonly string folder;

        public HidLink(string link = null, params string[] deviceArgs)
        {
            folder = Path.Combine(Path.GetTempPath(), "hc-hid-" + SerialLine.Id());
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("HID_DEVICE_FOLDER", folder);
            if (link != null)
                line = new SerialLine(Path.Combine(folder, link), folder + "-device", deviceArgs);
        }

        public void Dispose()
        {
            line?.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
