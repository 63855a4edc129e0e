/*
 * Adapts a serial blood pressure meter, identified by a fixed device name, to IBloodPressureSerial
 * by passing calls on to the shared serial helpers in CommonMethods and DataTransferService.
 */
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Linq;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;
using Belrilin.DeviceCommunicator.SupportLib.Measure;
using Belrilin.DeviceCommunicator.SerialSupportLib;
using SupportLib.Enums;
using Belrilin.DeviceCommunicator.SerialSupportLib.Utility;

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure
{
    public class BM47 : IBloodPressureSerial
    {
        private const string deviceIdentifierName = "Andon Blood Pressure Meter KD001";

        /// <summary>
        /// Reading the data from torso style of blood pressure machine (410 : BM47)
        /// </summary>
        /// <returns></returns>
        public BloodPressureObservation ReadData(string lastPortName = "")
        {
            // Forwards the device name, the enum name and the last port name unchanged; reading
            // and parsing happen in CommonMethods.
            return CommonMethods.ReadDataFromSerialSupportLib(deviceIdentifierName, DeviceNames.BM47.ToString(), lastPortName);
        }

        public BloodPressureObservation ReadDecimalData()
        {
            // Raw decimal output is not offered for this meter.
            throw new System.NotSupportedException();
        }

        public bool CheckIfDeviceIsConnected(string lastPortName = "")
        {
            DataTransferService serialCommunication = new DataTransferService();
            // Searches by device name only; lastPortName is not passed on, and an empty string is
            // sent instead.
            return serialCommunication.CheckIfBPDeviceIsConnected(deviceIdentifierName, string.Empty);
        }
    }
}
