/*
 * Drives an ECG device over a HID-to-UART bridge through the native HidUart calls, finding it by
 * vendor 10C4 and product EA80. Each public operation except CheckIfDeviceIsConnected starts with
 * InitializeConnection, which opens the first device that opens, sets and checks the UART
 * settings, and sends a 64-byte start packet. It then sends request packets built from the shared
 * usbRequest header, reads any reply, and closes the handle. The methods share the handle, the
 * last native status and the connection and error fields, so InitializeConnection must run first
 * and set Success before any request goes out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using static Belrilin.DeviceCommunicator.SerialSupportLib.Enums.Structures;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.SupportLib.Measure;
using Belrilin.DeviceCommunicator.UsbSupportLib;
using Belrilin.DeviceCommunicator.SerialSupportLib.Utility;
using General = Belrilin.DeviceCommunicator.SupportLib.Entity.General;

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.ECG
{
    using HelperMethods = Belrilin.DeviceCommunicator.SerialSupportLib.Utility.HelperMethods;

    /// <summary>
    /// Class to handle the ECG models 
    /// </summary>
    /// <seealso cref="Belrilin.DeviceCommunicator.SupportLib.Devices.ECG.IECG" />
    public partial class ME80 : IECG
    {
        /// <summary>
        /// Hex ID strings read only by CheckIfDeviceIsConnected; they must match vId and pId, which
        /// hold the same values for the native calls.
        /// </summary>
        readonly string productId = "EA80";
        readonly string vendorId = "10C4";

        ushort vId = Convert.ToUInt16("10C4", 16);
        ushort pId = Convert.ToUInt16("EA80", 16);
        /// <summary>
        /// Last native status. SendData and ReadUSBData do nothing while it equals
        /// HID_UART_INVALID_HANDLE, and SetUARTConfiguration builds on the value HidUart_Open left
        /// here.
        /// </summary>
        int resultStatus = 0;
        string errorMessage = string.Empty;
        string stackTrace = string.Empty;
        /// <summary>
        /// These UART values are passed to the driver as they are, then read back and compared one
        /// by one; any difference fails the connection.
        /// </summary>
        uint baudrate = 230400;
        byte data_Bits = 3;
        byte parity = 0;
        byte stop_Bits = 0;
        byte flow_Control = 0;
        /// <summary>
        /// Every SendData call in this class writes exactly this many bytes, which matches the
        /// 64-byte packets it sends.
        /// </summary>
        uint writeLength = 64;
        /// <summary>
        /// Doubled for the configuration read, so that read waits up to 4000 ms.
        /// </summary>
        uint deviceTimeOut = 2000;
        uint deviceReadTimeOut = 2000;
        uint deviceWriteTimeOut = 2000;
        General.ConnectionStatus connectionStatus;
        General.ConnectionErrorCode connectionErrorCode;
        /// <summary>
        /// IntPtr.Zero means no open handle; InitializeConnection enumerates devices only in that
        /// state, and every close sets the field back to zero.
        /// </summary>
        IntPtr devicePointer = IntPtr.Zero;
        /// <summary>
        /// Filled by HidUart_GetUartConfig so the settings the device accepted can be checked
        /// against the requested ones.
        /// </summary>
        uint outbaudrate;
        byte out_data_Bits;
        byte out_parity;
        byte out_stop_Bits;
        byte out_flow_Control;

        /// <summary>
        /// Request header shared by every command; each caller sets PacketSize, CommandCode,
        /// CommandZero and ReadWriteCmd before HelperMethods.ConvertRequestToBytes turns it into
        /// bytes.
        /// </summary>
        RequestData usbRequest;

        List<ECGMeasurement> ecgMeasurements = new List<ECGMeasurement>();

        /// <summary>
        /// Holds the last configuration read; ChangeDeviceSettings copies its DeviceID into the
        /// packet it writes.
        /// </summary>
        ECGConfigData ecgConfigurationData = null;

        /// <summary>
        /// Downloads the ME80 measurements.
        /// </summary>
        /// <returns>The downloaded measurements and the connection result.</returns>
        public ECGObservations Download()
        {
            // Starts from an empty list, so measurements from an earlier call are not returned
            // again.
            ecgMeasurements = new List<ECGMeasurement>();
            // InitializeConnection rethrows exceptions, so an exception leaves Download without a
            // returned observation object.
            InitializeConnection();

            // The configuration read, data download and stop command run only on success;
            // otherwise the result carries the failure status and an empty list.
            if (connectionStatus == General.ConnectionStatus.Success)
            {
                ecgConfigurationData = DownLoadConfigurationDataFromDevice();
                DownLoadDataFromDevice();
                StopDownload();
            }

            ECGObservations observations = new ECGObservations
            {
                ECGMeasurements = ecgMeasurements,
                ConnectionStatus = connectionStatus,
                ConnectionErrorCode = connectionErrorCode,
                ErrorMessage = errorMessage,
                StackTrace = stackTrace
            };
            HelperMethods.WriteIntoMemoryLog("Data transfer Status : " + connectionStatus.ToString());
            if (connectionStatus == General.ConnectionStatus.Failure)
                HelperMethods.WriteIntoMemoryLog("Error Code : " + connectionErrorCode.ToString());
            return observations;
        }

        /// <summary>
        /// Gets the device configuration settings.
        /// </summary>
        /// <returns>The configuration data read from the device.</returns>
        public ECGConfigData DownLoadConfigurationSettings()
        {
            // Returns null when the connection failed, because DownLoadConfigurationDataFromDevice
            // checks the status. The handle is closed after the read either way, so the next call
            // opens a new one.
            InitializeConnection();
            ECGConfigData config = DownLoadConfigurationDataFromDevice();
            HIDUARTNativeMethods.HidUart_Close(devicePointer);
            devicePointer = IntPtr.Zero;
            return config;
        }

        /// <summary>
        /// Checks if device is connected.
        /// </summary>
        /// <returns><c>true</c> if the device is connected; otherwise, <c>false</c>.</returns>
        public bool CheckIfDeviceIsConnected()
        {
            // Checks presence through HID enumeration, not the native HidUart API, and opens
            // nothing. It returns true when at least one device with this vendor and product
            // enumerates, and the using block disposes that device.
            int pid = int.Parse(productId, NumberStyles.HexNumber);
            int vid = int.Parse(vendorId, NumberStyles.HexNumber);
            using (var device = HidDevices.Enumerate(vid, pid).FirstOrDefault())
            {
                return (device != null);
            }
        }

        /// <summary>
        /// Changes the device settings.
        /// </summary>
        /// <param name="deviceSettings">The device settings.</param>
        public void ChangeDeviceSettings(ECGDeviceSettings deviceSettings)
        {
            InitializeConnection();
            // The configuration is read first because its DeviceID goes into bytes 15 to 18 of the
            // settings packet.
            ecgConfigurationData = DownLoadConfigurationDataFromDevice();
            if (connectionStatus == General.ConnectionStatus.Success)
            {
                usbRequest.PacketSize = 22;
                usbRequest.CommandCode = 33;
                usbRequest.CommandZero = 0;
                usbRequest.ReadWriteCmd = 87;

                // The new 64-byte array is replaced by the converted request. The header is then
                // copied into a separate 64-byte buffer so bytes 4 to 22 can be overwritten with
                // the settings payload.
                byte[] dataByte = new byte[64];
                dataByte = HelperMethods.ConvertRequestToBytes(usbRequest);

                byte[] configByte = new byte[64];
                Array.Copy(dataByte, configByte, 64);
                configByte[4] = 0x64;
                configByte[5] = 0x3C;
                configByte[6] = 0x02;
                configByte[7] = 0x01;
                configByte[8] = 0x00;
                // The year is sent as its remainder modulo 2000 and then cast to a byte, so only
                // years 2000 through 2255 give 0 to 255 without wrapping.
                configByte[9] = (byte)(deviceSettings.DeviceTime.Year % 2000);
                configByte[10] = (byte)deviceSettings.DeviceTime.Month;
                configByte[11] = (byte)deviceSettings.DeviceTime.Day;
                configByte[12] = (byte)deviceSettings.DeviceTime.Hour;
                configByte[13] = (byte)deviceSettings.DeviceTime.Minute;
                configByte[14] = (byte)deviceSettings.DeviceTime.Second;
                Array.Copy(ecgConfigurationData.DeviceID, 0, configByte, 15, 4);
                configByte[19] = Convert.ToByte(0x90);
                configByte[20] = Convert.ToByte(0x08);
                // Convert.ToByte throws OverflowException when a numeric value lies outside 0 to
                // 255.
                configByte[21] = Convert.ToByte(deviceSettings.BtnBeep);
                configByte[22] = Convert.ToByte(deviceSettings.HeartbeatBeep);
                // The written byte count is not checked; the handle is closed right after the
                // write.
                SendData(configByte, writeLength);
                HIDUARTNativeMethods.HidUart_Close(devicePointer);
                devicePointer = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Deletes the measurements from ECG device.
        /// </summary>
        public void DeleteMeasurementsFromDevice()
        {
            InitializeConnection();
            if (connectionStatus == General.ConnectionStatus.Success)
            {
                // A new RequestData clears the fields left by earlier requests before this header
                // and its single payload byte are set.
                usbRequest = new RequestData();
                usbRequest.PacketSize = 3;
                usbRequest.CommandCode = 17;
                usbRequest.CommandZero = 0;
                usbRequest.ReadWriteCmd = 87;
                unsafe
                {
                    // CommandData is a fixed-size buffer, so it must be pinned to write its first
                    // byte through a pointer.
                    fixed (byte* commandData = usbRequest.CommandData)
                    {
                        *commandData = 0x39;
                    }
                }

                byte[] configurationBuffer = new byte[64];
                configurationBuffer = HelperMethods.ConvertRequestToBytes(usbRequest);

                SendData(configurationBuffer, writeLength);
                HIDUARTNativeMethods.HidUart_Close(devicePointer);
                devicePointer = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Initializes the connection.
        /// </summary>
        private void InitializeConnection()
        {
            try
            {
                int iCounter = 0;
                uint uintDeviceCount = 0;

                // With a handle already open, enumeration is skipped and only the configuration
                // and start packet are repeated.
                if (devicePointer == IntPtr.Zero)
                {
                    if (HIDUARTNativeMethods.HidUart_GetNumDevices(ref uintDeviceCount, vId, pId) == (int)HIDUARTNativeMethods.HidUart_Status.HID_UART_SUCCESS)
                    {
                        if (devicePointer == IntPtr.Zero)
                        {
                            StringBuilder strbDeviceString = new StringBuilder(260);
                            // With no devices the loop below does not run, so the failure set here
                            // stands.
                            if (uintDeviceCount == 0)
                            {
                                HelperMethods.WriteIntoMemoryLog("Device not found");
                                connectionStatus = General.ConnectionStatus.Failure;
                                connectionErrorCode = General.ConnectionErrorCode.NoDeviceDetected;
                            }
                            // Tries each enumerated device in turn and stops at the first one that
                            // opens.
                            for (uint uintCounter = 0; uintCounter < uintDeviceCount; uintCounter++)
                            {
                                if (HIDUARTNativeMethods.HidUart_IsOpened(devicePointer, ref iCounter) != (int)HIDUARTNativeMethods.HidUart_Status.HID_UART_SUCCESS)
                                {
                                    // HidUart_Open fills devicePointer by reference. Its status
                                    // stays in resultStatus as the first link of the
                                    // SetUARTConfiguration chain.
                                    resultStatus = HIDUARTNativeMethods.HidUart_Open(ref devicePointer, uintCounter, vId, pId);
                                    if (resultStatus == (int)HIDUARTNativeMethods.HidUart_Status.HID_UART_SUCCESS)
                                    {
                                        connectionStatus = General.ConnectionStatus.Success;
                                        break;
                                    }
                                    else
                                    {
                                        HelperMethods.WriteIntoMemoryLog("Device not found");
                                        connectionStatus = General.ConnectionStatus.Failure;
                                        connectionErrorCode = General.ConnectionErrorCode.NoDeviceDetected;
                                    }
                                }
                            }
                        }
                    }
                }

                // The UART is configured before the start packet is sent, so the device receives
                // that packet at the settings just applied.
                if (connectionStatus == General.ConnectionStatus.Success)
                {
                    SetUARTConfiguration();
                    InitializeRead();
                }
            }
            catch (Exception ex)
            {
                // The failure is recorded in the fields before rethrowing, so callers can read it
                // after catching the exception.
                connectionStatus = General.ConnectionStatus.Failure;
                connectionErrorCode = General.ConnectionErrorCode.DataTransferFailure;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
                throw;
            }
        }

        /// <summary>
        /// Initializes the read.
        /// </summary>
        private void InitializeRead()
        {
            // The start packet holds the bytes 0 through 63 in order.
            byte[] sendBytes = new byte[64];

            for (int index = 0; index < sendBytes.Length; index++)
            {
                sendBytes[index] = (byte)index;
            }

            SendData(sendBytes, writeLength);
        }

        /// <summary>
        /// Sets the UART configuration.
        /// </summary>
        private void SetUARTConfiguration()
        {
            // Each step runs only if every earlier step succeeded, starting from the status
            // returned by HidUart_Open. Any failure closes the handle at the end and fails the
            // connection.
            if (resultStatus == (int)HIDUARTNativeMethods.HidUart_Status.HID_UART_SUCCESS)
                resultStatus = HIDUARTNativeMethods.HidUart_SetUartConfig(devicePointer, baudrate, data_Bits, parity, stop_Bits, flow_Control);

            if (resultStatus == (int)HIDUARTNativeMethods.HidUart_Status.HID_UART_SUCCESS)
            {
                resultStatus = HIDUARTNativeMethods.HidUart_GetUartConfig(devicePointer, ref outbaudrate, ref out_data_Bits, ref out_parity, ref out_stop_Bits, ref out_flow_Control);

                if (resultStatus == (int)HIDUARTNativeMethods.HidUart_Status.HID_UART_SUCCESS)
                {
                    if (outbaudrate != baudrate || out_data_Bits != data_Bits || out_parity != parity || out_stop_Bits != stop_Bits || out_flow_Control != flow_Control)
                    {
                        // A read-back mismatch is turned into a failing status, so the final check
                        // below closes the handle.
                        resultStatus = (int)HIDUARTNativeMethods.HidUart_Status.HID_UART_INVALID_PARAMETER;
                    }
                }
            }

            if (resultStatus == (int)HIDUARTNativeMethods.HidUart_Status.HID_UART_SUCCESS)
                resultStatus = HIDUARTNativeMethods.HidUart_SetTimeouts(devicePointer, deviceReadTimeOut, deviceWriteTimeOut);

            if (resultStatus != (int)HIDUARTNativeMethods.HidUart_Status.HID_UART_SUCCESS)
            {
                HIDUARTNativeMethods.HidUart_Close(devicePointer);
                devicePointer = IntPtr.Zero;
                connectionStatus = General.ConnectionStatus.Failure;
                connectionErrorCode = General.ConnectionErrorCode.DataTransferFailure;
            }
        }

        /// <summary>
        /// Reads the usb data.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="TimeOut">The time out.</param>
        private void ReadUSBData(byte[] buffer, uint TimeOut)
        {
            uint bytesRead = 0;
            // Reads are skipped only for the invalid-handle status; other earlier failures do not
            // stop the read.
            if (resultStatus == (int)HIDUARTNativeMethods.HidUart_Status.HID_UART_INVALID_HANDLE)
                return;

            // Pending I/O is cancelled, then the read timeout is set to the caller's value and the
            // write timeout to 500 ms, replacing the timeouts that SendData set.
            HIDUARTNativeMethods.HidUart_CancelIo(devicePointer);
            HIDUARTNativeMethods.HidUart_SetTimeouts(devicePointer, TimeOut, 500);

            uint length = (uint)buffer.Length;
            // Loops until the requested byte count has arrived, each chunk placed after the one
            // before. An error or a zero-byte read closes the handle and marks the connection as
            // failed.
            while (length > 0)
            {
                // Each pass reads up to the bytes still missing, at the offset after those already
                // received. For a 256-byte buffer, a first read of 64 bytes lands at offset 0 and
                // leaves 192 missing, so the next read goes in at offset 256 minus 192, which is
                // 64.
                byte[] chunk = new byte[length];
                int readStatus = HIDUARTNativeMethods.HidUart_Read(devicePointer, chunk, length, ref bytesRead);
                if (readStatus != (int)HIDUARTNativeMethods.HidUart_Status.HID_UART_SUCCESS || bytesRead == 0)
                {
                    // After an early return the rest of the buffer keeps its earlier contents, and
                    // callers still parse it.
                    HIDUARTNativeMethods.HidUart_Close(devicePointer);
                    devicePointer = IntPtr.Zero;
                    connectionStatus = General.ConnectionStatus.Failure;
                    return;
                }
                Array.Copy(chunk, 0, buffer, buffer.Length - length, bytesRead);
                length -= bytesRead;
            }
        }

        /// <summary>
        /// Sends the data.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="length">The length.</param>
        /// <returns>The number of bytes written.</returns>
        private uint SendData(byte[] buffer, uint length)
        {
            try
            {
                uint written = 0;

                if (resultStatus == (int)HIDUARTNativeMethods.HidUart_Status.HID_UART_INVALID_HANDLE)
                {
                    return 0;
                }

                // Both transmit and receive buffers are flushed before each write, so bytes still
                // waiting from an earlier exchange are dropped.
                HIDUARTNativeMethods.HidUart_FlushBuffers(devicePointer, 1, 1);
                // The read timeout is set to 0 and the write timeout to 2000 ms here; ReadUSBData
                // sets its own timeouts before reading.
                HIDUARTNativeMethods.HidUart_SetTimeouts(devicePointer, 0, deviceWriteTimeOut);
                if (HIDUARTNativeMethods.HidUart_Write(devicePointer, buffer, length, ref written) != (int)HIDUARTNativeMethods.HidUart_Status.HID_UART_SUCCESS)
                {
                    // A failed write returns 0 without changing the connection status; the callers
                    // in this class ignore the count.
                    return 0;
                }
                return written;
            }
            catch (Exception ex)
            {
                // Unlike InitializeConnection, this handler does not rethrow. It records the
                // failure and returns 0.
                HelperMethods.WriteIntoMemoryLog("Error occured while Sending data");
                HelperMethods.ErrorLog(ex);
                connectionStatus = General.ConnectionStatus.Failure;
                connectionErrorCode = General.ConnectionErrorCode.DataTransferFailure;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
                return 0;
            }
        }

        /// <summary>
        /// Retrieves configuration and status information from the meter via HID and
        /// converts the response to the configuration data
        /// </summary>
        /// <returns>The configuration data read from the device, or null when not connected.</returns>
        private ECGConfigData DownLoadConfigurationDataFromDevice()
        {
            // Returns null unless the connection succeeded.
            if (connectionStatus == General.ConnectionStatus.Success)
            {
                // Waits 500 ms before sending the read request.
                Thread.Sleep(500);
                usbRequest.PacketSize = 3;
                usbRequest.CommandCode = 32;
                usbRequest.CommandZero = 0;
                usbRequest.ReadWriteCmd = 82;

                byte[] configurationBuffer = new byte[64];
                configurationBuffer = HelperMethods.ConvertRequestToBytes(usbRequest);

                SendData(configurationBuffer, writeLength);
                // Expects exactly 256 reply bytes within 4000 ms and passes the raw buffer to the
                // ECGConfigData constructor for parsing.
                byte[] readBuffer = new byte[256];
                ReadUSBData(readBuffer, deviceTimeOut * 2);
                ECGConfigData configData = new ECGConfigData(readBuffer);
                return configData;
            }
            else
                return null;


        }

        /// <summary>
        /// Stops the download from device.
        /// </summary>
        private void StopDownload()
        {
            // A new header is built here, clearing earlier fields, with one payload byte set in
            // CommandData.
            usbRequest = new RequestData();
            usbRequest.PacketSize = 4;
            usbRequest.CommandCode = 25;
            usbRequest.CommandZero = 0;
            usbRequest.ReadWriteCmd = 82;
            unsafe
            {
                fixed (byte* commandData = usbRequest.CommandData)
                {
                    *commandData = 0x16;
                }
            }

            byte[] configurationBuffer = new byte[64];
            configurationBuffer = HelperMethods.ConvertRequestToBytes(usbRequest);

            SendData(configurationBuffer, writeLength);
            // The handle is always closed here, so a Download leaves no handle open, and the next
            // call opens a new one.
            HIDUARTNativeMethods.HidUart_Close(devicePointer);
            devicePointer = IntPtr.Zero;
        }
    }
}
