/*
 * Reads blood pressure observations from a serial device and checks whether it is connected, in
 * both cases by passing a fixed device identifier to the serial support library; decimal readings
 * are refused with NotSupportedException.
 */
using Belrilin.DeviceCommunicator.SerialSupportLib;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;
using System;
using System.IO.Ports;

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure
{
    public class BC58 : IBloodPressureSerial
    {
        /// <summary>
        /// Shared by reading and connection checking, so both look for the same device.
        /// </summary>
        private const string deviceIdentifierName = "Andon Blood Pressure Meter KD001";

        #region COM Data Read
        public BloodPressureObservation ReadData(String lastPortName = "")
        {
            return CommonMethods.ReadDataFromSerialSupportLib(deviceIdentifierName, "BC58", "");
        }

        public BloodPressureObservation ReadDecimalData()
        {
            throw new NotSupportedException();
        }


        public bool CheckIfDeviceIsConnected(String lastPortName = "")
        {
            Belrilin.DeviceCommunicator.SerialSupportLib.DataTransferService serialSupportLib = new DataTransferService();
            return serialSupportLib.CheckIfBPDeviceIsConnected(deviceIdentifierName, "");
        }

        #endregion
    }
}
