// Stand-in for BM70UsbLibrary, the USB HID port component the BM70 class talks through (outside code that
// no registry serves): only the members BM70 calls, over HidSharp.
using System;
using System.Linq;
using System.Threading;
using HidSharp;

namespace Belrilin.DeviceCommunicator.BM70UsbLibrary
{
    public class DataRecievedEventArgs : EventArgs
    {
        /// <summary>
        /// The whole input report, its report ID first.
        /// </summary>
        public byte[] data;

        public DataRecievedEventArgs(byte[] data)
        {
            this.data = data;
        }
    }

    public delegate void DataRecievedEventHandler(object sender, DataRecievedEventArgs args);

    public class UsbHidPort
    {
        public int ProductId { get; set; }
        public int VendorId { get; set; }
        public HIDDevice SpecifiedDevice { get; private set; }

        /// <summary>
        /// Opens the first HID device with VendorId and ProductId as SpecifiedDevice.
        /// </summary>
        public bool ConnectWithDevice()
        {
            HidStream stream = null;
            HidSharp.HidDevice device = DeviceList.Local.GetHidDevices(VendorId, ProductId).FirstOrDefault();
            if (device == null || !device.TryOpen(out stream)) return false;
            SpecifiedDevice = new HIDDevice(stream);
            return true;
        }

        public bool CheckDevicePresent()
        {
            return DeviceList.Local.GetHidDevices(VendorId, ProductId).Any();
        }
    }

    public class HIDDevice
    {
        readonly HidStream stream;

        public event DataRecievedEventHandler DataRecieved;
        public event EventHandler OnDeviceRemoved;

        internal HIDDevice(HidStream stream)
        {
            this.stream = stream;
            stream.ReadTimeout = Timeout.Infinite;
            new Thread(ReadReports) { IsBackground = true }.Start();
        }

        public void SendData(byte[] data)
        {
            stream.Write(data);
        }

        /// <summary>
        /// Raises DataRecieved for every input report until the device goes away.
        /// </summary>
        void ReadReports()
        {
            try
            {
                while (true)
                {
                    // Read first: the handlers are those subscribed when the report arrives.
                    byte[] report = stream.Read();
                    DataRecieved?.Invoke(this, new DataRecievedEventArgs(report));
                }
            }
            catch (Exception)
            {
                stream.Dispose();
                OnDeviceRemoved?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
