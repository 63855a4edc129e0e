/*
 * Links two pseudo-terminals with socat. One end sits at a /dev/ttyUSB-style path that the device
 * classes will find as a serial port, the other in the temp folder, where the scripted device can
 * optionally run under mono. The constructor waits for both links, and for the device's first
 * output line, before it returns. Dispose kills the device first, then socat, and then removes
 * both links.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace HealthCoach.Tests.Serial
{
    /// <summary>
    /// A socat pseudo-terminal pair. The device classes find Port among the machine's serial ports
    /// (a /dev/ttyUSB name); the stand-in device, when given arguments, answers on the other end.
    /// </summary>
    sealed class SerialLine : IDisposable
    {
        public const string MonitorName = "Andon Blood Pressure Meter KD001";
        /// <summary>
        /// Together with the process id, this counter keeps names unique across instances and
        /// across parallel test processes.
        /// </summary>
        static int count;
        readonly Process socat, device;
        readonly string end;
        public readonly string Port;

        public SerialLine(params string[] deviceArgs)
            : this(Id(), deviceArgs)
        {
        }

        SerialLine(string id, string[] deviceArgs)
            : this("/dev/ttyUSBhc" + id, Path.Combine(Path.GetTempPath(), "hc-device-" + id), deviceArgs)
        {
        }

        public SerialLine(string port, string end, string[] deviceArgs)
        {
            Port = port;
            this.end = end;
            socat = Start("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + end);
            // Polls up to 100 times at 50 ms, about five seconds in all, and carries on even if
            // the links never appear.
            for (int i = 0; i < 100 && !(File.Exists(Port) && File.Exists(end)); i++)
                Thread.Sleep(50);
            if (deviceArgs.Length == 0)
                return;
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StubDevice.exe");
            // Each argument is wrapped in double quotes, so one with spaces, such as the monitor
            // name, stays a single argument.
            device = Start("mono", string.Join(" ", new[] { exe, end }.Concat(deviceArgs).Select(a => "\"" + a + "\"")));
            // Waits for the device's first printed line before any test reads the port.
            device.StandardOutput.ReadLine();
        }

        public static string Id()
        {
            return Process.GetCurrentProcess().Id + "x" + Interlocked.Increment(ref count);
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
            File.Delete(Port);
            File.Delete(end);
        }
    }
}
