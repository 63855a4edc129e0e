// Belrilin.DeviceCommunicator.UsbSupportLib's HID classes (the project's own library, not shipped): the
// members the device classes call, handing the HID work to HidSharp.
using System;
using System.Collections.Generic;
using System.Linq;
using HidSharp;

namespace Belrilin.DeviceCommunicator.UsbSupportLib
{
    public static class HidDevices
    {
        public static IEnumerable<HidDevice> Enumerate(int vendorId, int productId)
        {
            return DeviceList.Local.GetHidDevices(vendorId, productId).Select(device => new HidDevice(device));
        }
    }

    public class HidReport
    {
        /// <summary>
        /// The report without its report ID byte.
        /// </summary>
        public byte[] Data { get; set; }
    }

    public class HidDevice : IDisposable
    {
        readonly HidSharp.HidDevice device;
        HidStream stream;
        bool monitorDeviceEvents;
        bool present = true;

        public event Action Inserted;
        public event Action Removed;

        internal HidDevice(HidSharp.HidDevice device)
        {
            this.device = device;
        }

        public bool OpenDevice()
        {
            return device.TryOpen(out stream);
        }

        public void CloseDevice()
        {
            stream?.Dispose();
            stream = null;
        }

        public void Dispose()
        {
            MonitorDeviceEvents = false;
            CloseDevice();
        }

        /// <summary>
        /// While true, Inserted and Removed are raised when the device comes and goes.
        /// </summary>
        public bool MonitorDeviceEvents
        {
            get { return monitorDeviceEvents; }
            set
            {
                if (value == monitorDeviceEvents) return;
                monitorDeviceEvents = value;
                if (value) DeviceList.Local.Changed += OnDeviceListChanged;
                else DeviceList.Local.Changed -= OnDeviceListChanged;
            }
        }

        void OnDeviceListChanged(object sender, DeviceListChangedEventArgs e)
        {
            bool nowPresent = DeviceList.Local.GetHidDevices().Any(d => d.DevicePath == device.DevicePath);
            if (nowPresent == present) return;
            present = nowPresent;
            (present ? Inserted : Removed)?.Invoke();
        }

        public HidReport ReadReport()
        {
            return new HidReport { Data = stream.Read().Skip(1).ToArray() };
        }

        public void SetFeature(ref byte[] data)
        {
            stream.SetFeature(data);
        }

        public void SetOutputReport(ref byte[] data)
        {
            stream.Write(data);
        }

        /// <summary>
        /// Fills data with the next input report whose report ID is data[0] (HidSharp sends no
        /// GET_REPORT request, so the report is taken from the device's input stream).
        /// </summary>
        public void GetInputReport(ref byte[] data)
        {
            byte[] report;
            do report = stream.Read(); while (report[0] != data[0]);
            Array.Copy(report, data, Math.Min(report.Length, data.Length));
        }
    }
}
