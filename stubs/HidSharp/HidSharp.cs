// Stand-in for the HidSharp package (the USB HID library under 007's UsbSupportLib and stubs/BM70UsbLibrary),
// built in its place off Windows, where there is no HID device and no hidraw or uhid to make one. Its devices
// are pseudo-terminal links in one folder, the one the environment variable HID_DEVICE_FOLDER names (/tmp/hid
// when unset), each named by the device's vendor and product id in hex, VVVV-PPPP (04D9-8010), with the device
// (stubs/devices, StubDevice) on the other end. A report crosses the link as its length in one byte, then the
// report, report ID first; a feature report goes the same way. No link means no device.
// Only the members the code calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace HidSharp
{
    public class DeviceListChangedEventArgs : EventArgs
    {
    }

    public class DeviceList
    {
        public static DeviceList Local { get; } = new DeviceList();

        EventHandler<DeviceListChangedEventArgs> changed;
        Timer watcher;
        string seen;

        /// <summary>
        /// Raised, from a timer thread, when a device link comes or goes.
        /// </summary>
        public event EventHandler<DeviceListChangedEventArgs> Changed
        {
            add
            {
                lock (this)
                {
                    changed += value;
                    if (watcher != null) return;
                    seen = Paths();
                    watcher = new Timer(Watch, null, 500, 500);
                }
            }
            remove
            {
                lock (this)
                {
                    changed -= value;
                    if (changed != null || watcher == null) return;
                    watcher.Dispose();
                    watcher = null;
                }
            }
        }

        /// <summary>
        /// The devices whose links lead to a terminal, of the vendor and product given.
        /// </summary>
        public IEnumerable<HidDevice> GetHidDevices(int? vendorID = null, int? productID = null)
        {
            string folder = Environment.GetEnvironmentVariable("HID_DEVICE_FOLDER") ?? "/tmp/hid";
            if (!Directory.Exists(folder))
                return new HidDevice[0];
            return Directory.GetFileSystemEntries(folder).Where(File.Exists).Select(path => HidDevice.FromLink(path))
                .Where(d => d != null && (vendorID == null || d.VendorID == vendorID) && (productID == null || d.ProductID == productID)).ToList();
        }

        string Paths()
        {
            return string.Join("\n", GetHidDevices().Select(d => d.DevicePath).OrderBy(p => p));
        }

        void Watch(object state)
        {
            EventHandler<DeviceListChangedEventArgs> handlers;
            lock (this)
            {
                string now = Paths();
                if (now == seen) return;
                seen = now;
                handlers = changed;
            }
            handlers?.Invoke(this, new DeviceListChangedEventArgs());
        }
    }

    public class HidDevice
    {
        internal int VendorID, ProductID;

        public string DevicePath { get; private set; }

        internal static HidDevice FromLink(string path)
        {
            string[] ids = Path.GetFileName(path).Split('-');
            int vendor = 0, product = 0;
            if (ids.Length != 2 || !int.TryParse(ids[0], NumberStyles.HexNumber, null, out vendor) || !int.TryParse(ids[1], NumberStyles.HexNumber, null, out product))
                return null;
            return new HidDevice { DevicePath = path, VendorID = vendor, ProductID = product };
        }

        public bool TryOpen(out HidStream stream)
        {
            int fd = HidStream.open(DevicePath, HidStream.O_RDWR | HidStream.O_NOCTTY);
            stream = fd < 0 ? null : new HidStream(fd);
            return stream != null;
        }
    }

    public class HidStream : IDisposable
    {
        internal const int O_RDWR = 2, O_NOCTTY = 0x100;
        const short POLLIN = 1;

        [StructLayout(LayoutKind.Sequential)]
        struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)] internal static extern int open(string path, int flags);
        [DllImport("libc")] static extern int close(int fd);
        [DllImport("libc")] static extern int poll(ref PollFd fds, uint count, int timeout);
        [DllImport("libc", SetLastError = true)] static extern int read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern int write(int fd, byte[] buffer, IntPtr count);

        int fd;

        internal HidStream(int fd)
        {
            this.fd = fd;
        }

        /// <summary>
        /// Milliseconds a Read waits for a report (Timeout.Infinite: no limit); 3000 as in HidSharp.
        /// </summary>
        public int ReadTimeout { get; set; } = 3000;

        /// <summary>
        /// The next input report, report ID first.
        /// </summary>
        public byte[] Read()
        {
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(ReadTimeout);
            return Receive(Receive(1, deadline)[0], deadline);
        }

        byte[] Receive(int count, DateTime deadline)
        {
            byte[] buffer = new byte[count], part = new byte[count];
            for (int done = 0; done < count; )
            {
                PollFd poller = new PollFd { fd = fd, events = POLLIN };
                int wait = ReadTimeout == Timeout.Infinite ? -1 : Math.Max(0, (int)(deadline - DateTime.UtcNow).TotalMilliseconds);
                int ready = poll(ref poller, 1, wait);
                if (ready < 0)
                    continue; // interrupted by a signal
                if (ready == 0)
                    throw new TimeoutException("The device sent no report in time.");
                int n = read(fd, part, (IntPtr)(count - done));
                if (n <= 0)
                    throw new IOException("The device is gone (errno " + Marshal.GetLastWin32Error() + ").");
                Array.Copy(part, 0, buffer, done, n);
                done += n;
            }
            return buffer;
        }

        /// <summary>
        /// Sends an output report, report ID first.
        /// </summary>
        public void Write(byte[] buffer)
        {
            byte[] frame = new byte[buffer.Length + 1];
            frame[0] = (byte)buffer.Length;
            buffer.CopyTo(frame, 1);
            if (write(fd, frame, (IntPtr)frame.Length) != frame.Length)
                throw new IOException("The device is gone (errno " + Marshal.GetLastWin32Error() + ").");
        }

        /// <summary>
        /// Sends a feature report, report ID first.
        /// </summary>
        public void SetFeature(byte[] buffer)
        {
            Write(buffer);
        }

        public void Dispose()
        {
            if (fd >= 0)
                close(fd);
            fd = -1;
        }
    }
}
