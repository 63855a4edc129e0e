// Stand-in for System.IO.Ports.SerialPort of the .NET Framework, compiled into 006 when it is built
// off Windows. Mono's SerialPort sets the DTR and RTS lines by ioctl when it opens a port, which a
// pseudo-terminal refuses, and never raises DataReceived. This one opens the port's device file,
// reads it on a thread and raises DataReceived for what arrives, with the members 006 calls.
// Line settings (baud rate, parity, bits) are not applied: a pseudo-terminal has none.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.IO.Ports
{
    public delegate void SerialDataReceivedEventHandler(object sender, SerialDataReceivedEventArgs e);

    public class SerialDataReceivedEventArgs : EventArgs
    {
    }

    public class SerialPort : IDisposable
    {
        const int O_RDWR = 2, O_NOCTTY = 0x100, O_NONBLOCK = 0x800;
        const short POLLIN = 1;

        [StructLayout(LayoutKind.Sequential)]
        struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc")] static extern int close(int fd);
        [DllImport("libc")] static extern int poll(ref PollFd fds, uint count, int timeout);
        [DllImport("libc", SetLastError = true)] static extern int read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern int write(int fd, byte[] buffer, IntPtr count);

        int fd = -1;
        Thread reader;
        readonly List<byte> received = new List<byte>();

        public SerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            PortName = portName;
        }

        public event SerialDataReceivedEventHandler DataReceived;

        public string PortName { get; }

        public bool IsOpen => fd >= 0;

        public int BytesToRead
        {
            get { lock (received) return received.Count; }
        }

        /// <summary>The framework's own list of the machine's serial ports.</summary>
        public static string[] GetPortNames()
        {
            return (string[])Type.GetType("System.IO.Ports.SerialPort, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")
                .GetMethod("GetPortNames").Invoke(null, null);
        }

        public void Open()
        {
            int opened = open(PortName, O_RDWR | O_NOCTTY | O_NONBLOCK);
            if (opened < 0)
                throw new IOException(PortName + ": cannot open (errno " + Marshal.GetLastWin32Error() + ")");
            fd = opened;
            reader = new Thread(() => Listen(opened)) { IsBackground = true };
            reader.Start();
        }

        void Listen(int port)
        {
            byte[] buffer = new byte[256];
            PollFd poller = new PollFd { fd = port, events = POLLIN };
            while (fd == port)
            {
                if (poll(ref poller, 1, 50) <= 0)
                    continue;
                int count = read(port, buffer, (IntPtr)buffer.Length);
                if (count <= 0)
                {
                    // A hung-up terminal stays readable; wait instead of spinning.
                    Thread.Sleep(50);
                    continue;
                }
                lock (received)
                    received.AddRange(new ArraySegment<byte>(buffer, 0, count));
                DataReceived?.Invoke(this, new SerialDataReceivedEventArgs());
            }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (received)
            {
                count = Math.Min(count, received.Count);
                received.CopyTo(0, buffer, offset, count);
                received.RemoveRange(0, count);
                return count;
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            byte[] data = new byte[count];
            Array.Copy(buffer, offset, data, 0, count);
            if (!IsOpen || write(fd, data, (IntPtr)count) != count)
                throw new IOException(PortName + ": write failed (errno " + Marshal.GetLastWin32Error() + ")");
        }

        public void Close()
        {
            int port = fd;
            if (port < 0)
                return;
            fd = -1;
            if (Thread.CurrentThread != reader)
                reader.Join();
            close(port);
        }

        public void Dispose()
        {
            Close();
        }
    }
}
