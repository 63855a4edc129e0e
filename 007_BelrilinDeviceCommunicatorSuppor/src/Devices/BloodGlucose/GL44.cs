/*
 * Reads stored blood glucose records from a HID meter found by fixed vendor and product IDs.
 * ReadData and ReadDecimalData both open the device through Initialize and run SendData, which
 * requests a header packet and then further data packets. Each packet is appended to a decimal
 * text log and passed to FormateReceivedData, which fills the allData string buffer; ReadData then
 * has GetGeneratedData cut that buffer into eight-entry records. The steps share connectionStatus,
 * the error fields and the buffer counters as instance state: every step but Initialize records a
 * failure there instead of throwing, and the callers check connectionStatus before running the
 * next step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Belrilin.DeviceCommunicator.SerialSupportLib.Utility;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;
using Belrilin.DeviceCommunicator.SupportLib.Measure;
using Belrilin.DeviceCommunicator.UsbSupportLib;

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.BloodGlucose
{
    using HelperMethods = Belrilin.DeviceCommunicator.SerialSupportLib.Utility.HelperMethods;
    using BloodGlucose = Belrilin.DeviceCommunicator.SupportLib.Measure.BloodGlucose;

    public class GL44 : IBloodGlucose
    {
        /// <summary>
        /// Output reports sent to the meter: SendData sends the first once to ask for the header
        /// packet and the second before every later data packet.
        /// </summary>
        byte[] byteSignal0C45 = { 12, 69, 00, 00, 00, 00, 00, 00 };
        byte[] byteSignal0C61 = { 12, 97, 00, 00, 00, 00, 00, 00 };
        /// <summary>
        /// Decimal text of every packet read, one line per packet, built by UpdateRecievedMessage
        /// and returned as DecimalMessage; it only grows within this class.
        /// </summary>
        string recievedMessage = string.Empty;
        const string productId = "F095";
        const string vendorId = "04D9";
        /// <summary>
        /// One text entry per received data byte; FormateReceivedData replaces it with an array
        /// sized from the header count, and GetGeneratedData reads it in groups of eight.
        /// </summary>
        string[] allData = new string[5000];
        /// <summary>
        /// Record count decoded from the header packet.
        /// </summary>
        private int totalObservationCount = 0;
        /// <summary>
        /// Next free slot in allData; it keeps counting across the header and every later packet
        /// and also drives the loop in SendData.
        /// </summary>
        private int currentDataIndex = 0;
        /// <summary>
        /// Set to eight entries per record; SendData keeps asking for packets until
        /// currentDataIndex reaches it.
        /// </summary>
        private int totalDataBytes = 0; // Storing number of data bytes to go through while getting data
        private const int sleepTimeBeforeHeaderData = 150; // Time before sending message for Header component
        private const int sleepTimeBetweenRemainingData = 300; // Time between two subsequent calls to send data and recieve response
        string errorMessage = string.Empty;
        string stackTrace = string.Empty;
        /// <summary>
        /// Starts as Success and is only ever set to Failure in this class; ReadData and
        /// ReadDecimalData test it between steps to skip the rest.
        /// </summary>
        General.ConnectionStatus connectionStatus = General.ConnectionStatus.Success;
        /// <summary>
        /// Keeps its default value until a failing step sets it, so it is meaningful only when
        /// connectionStatus is Failure.
        /// </summary>
        General.ConnectionErrorCode connectionErrorCode;

        /// <summary>
        /// Formates the data into the included properties
        /// </summary>
        /// <returns></returns>
        public BloodGlucoseObservation ReadData()
        {
            // Stays empty unless both the transfer and the parsing succeed, so a failed read still
            // returns an observation carrying the status and error details.
            Dictionary<int, List<BloodGlucose>> allMeasurements = new Dictionary<int, List<BloodGlucose>>();
            // A null device from Initialize (no meter found) is allowed by using; an exception
            // from Initialize leaves this method without a result.
            using (HidDevice device = Initialize())
            {
                if (connectionStatus == General.ConnectionStatus.Success)
                {
                    SendData(device);
                    if (connectionStatus == General.ConnectionStatus.Success)
                    {
                        allMeasurements = GetGeneratedData();
                    }
                    // Only reached after a successful open; a device that failed to open is just
                    // disposed when the using block ends.
                    device.CloseDevice();
                }

                BloodGlucoseObservation observations = new BloodGlucoseObservation()
                {
                    AllObservations = allMeasurements,
                    ConnectionStatus = connectionStatus,
                    ConnectionErrorCode = connectionErrorCode,
                    ErrorMessage = errorMessage,
                    StackTrace = stackTrace,
                    DecimalMessage = recievedMessage
                };
                HelperMethods.WriteIntoMemoryLog("Data transfer Status : " + connectionStatus.ToString());
                
                // The error code is logged only on failure, the only case in which it has been
                // set.
                if(connectionStatus == General.ConnectionStatus.Failure)
                    HelperMethods.WriteIntoMemoryLog("Error Code : " + connectionErrorCode.ToString());
                
                return observations;
            }
        }

        /// <summary>
        /// Get all the bytes revcieved from the stream
        /// </summary>
        /// <returns></returns>
        public BloodGlucoseObservation ReadDecimalData()
        {
            // Same sequence as ReadData without GetGeneratedData: allData is still filled, but
            // only the raw decimal text and the status are returned.
            using (HidDevice device = Initialize())
            {
                if (connectionStatus == General.ConnectionStatus.Success)
                {
                    SendData(device);
                    device.CloseDevice();
                }

                BloodGlucoseObservation observations = new BloodGlucoseObservation()
                {
                    ConnectionStatus = connectionStatus,
                    ConnectionErrorCode = connectionErrorCode,
                    ErrorMessage = errorMessage,
                    StackTrace = stackTrace,
                    DecimalMessage = recievedMessage
                };
                HelperMethods.WriteIntoMemoryLog("Data transfer Status : " + connectionStatus.ToString());

                if (connectionStatus == General.ConnectionStatus.Failure)
                    HelperMethods.WriteIntoMemoryLog("Error Code : " + connectionErrorCode.ToString());

                return observations;
            }
        }

        public bool CheckIfDeviceIsConnected()
        {
            // Both IDs are stored as hexadecimal text and parsed with NumberStyles.HexNumber here,
            // whereas Initialize passes the strings to CommonMethods.
            int PID = int.Parse(productId, NumberStyles.HexNumber);
            int VID = int.Parse(vendorId, NumberStyles.HexNumber);
            // Only asks whether any matching HID device exists; it is not opened, and using
            // accepts the null from FirstOrDefault.
            using (HidDevice device = HidDevices.Enumerate(VID, PID).FirstOrDefault())
            {
                return device != null;
            }
        }

        private void DeviceAttachedHandler()
        {
            // No action as of now
        }

        private static void DeviceRemovedHandler()
        {
            // No action as of now
        }

        /// <summary>
        /// Finds and opens the device
        /// </summary>
        /// <returns></returns>
        public HidDevice Initialize()
        {
            try
            {
                HelperMethods.WriteIntoMemoryLog("GL44 : Initialization : Start");
                // A null result is reported through NoDeviceDetected rather than thrown.
                HidDevice device = CommonMethods.EnumrateHIDDevice(vendorId, productId);

                if (device == null)
                {
                    HelperMethods.WriteIntoMemoryLog("Device not found");
                    connectionStatus = General.ConnectionStatus.Failure;
                    connectionErrorCode = General.ConnectionErrorCode.NoDeviceDetected;
                }
                else
                {
                    HelperMethods.WriteIntoMemoryLog("Device found and trying to open device to read data");
                    bool deviceOpen = device.OpenDevice();
                    if (deviceOpen)
                    {
                        // Handlers and event monitoring are hooked up only after a successful
                        // open; both handlers do nothing.
                        device.Inserted += DeviceAttachedHandler;
                        device.Removed += DeviceRemovedHandler;
                        device.MonitorDeviceEvents = true;
                    }
                    else
                    {
                        connectionStatus = General.ConnectionStatus.Failure;
                        connectionErrorCode = General.ConnectionErrorCode.DeviceNeedsToBeDetectedAgain;
                    }
                }
                // The device is returned even when opening failed, so the caller must check
                // connectionStatus before using it.
                return device;
            }
            catch (Exception ex)
            {
                // Failure details are stored before rethrowing; ReadData and ReadDecimalData have
                // no catch, so the exception reaches their caller and no observation object is
                // built.
                connectionStatus = General.ConnectionStatus.Failure;
                connectionErrorCode = General.ConnectionErrorCode.DataTransferFailure;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
                throw;
            }
        }

        /// <summary>
        /// Formates the received data to proper format
        /// </summary>
        /// <param name="data">Data received from the device</param>
        /// <param name="isFirstRecord">True if the data is First(Header) bytes received</param>
        private void FormateReceivedData(byte[] data, bool isFirstRecord)
        {
            // Turns one input report into text entries appended at currentDataIndex. The header
            // packet also sets the record count, resizes allData and sets totalDataBytes, and its
            // payload starts at index 13; later packets start at index 8, so with SendData's
            // 40-byte buffers the header adds 27 entries and each later packet 32.
            try
            {
                if (data != null)
                {
                    int startIndex;
                    if(isFirstRecord)
                    {
                        HelperMethods.WriteIntoMemoryLog("Header response received");
                        // The count is built from text: byte1 is the first character of data[10]'s
                        // text, or "0" when that text has one character, and byte2 is data[9]'s
                        // text padded to two characters; texts "12" and "5" give "1"+"05", a count
                        // of 105.
                        string byte1 = ConversionMethods.ConvertToString(data[10]).Length == 1 ? "0" : ConversionMethods.ConvertToString(data[10]).Substring(0, 1);
                        string byte2 = ConversionMethods.ConvertToString(data[9]).Length == 1 ? "0" + ConversionMethods.ConvertToString(data[9]) : ConversionMethods.ConvertToString(data[9]);
                        totalObservationCount = ConversionMethods.ConvertToInt32(byte1 + byte2); // we need to add "0" as first character in case of 1 character

                        // Total data value received is Total observation count + 5 (size of Unit, DateTime, and min, sec details)
                        // Now this dataset contains total data + 2(number of observation) + 4 (Date + monthscyc number) + 1(Cmd)
                        // Each data set is stored in 8 bytes
                        allData = new string[(totalObservationCount + 5) * 8];
                        startIndex = 13;
                        // With a count of 10 this is 80 entries, while the buffer above holds
                        // (10+5)*8 = 120.
                        totalDataBytes = totalObservationCount * 8;
                    }
                    else
                    {
                        startIndex = 8;
                    }

                    for (int i = startIndex; i < data.Length; i++)
                    {
                        // Each byte is first written in hex; when the hex has only digits it is
                        // kept as is, so 0x19 is stored as "19", while a byte with a letter digit
                        // such as 0x2A is stored as ConversionMethods' text for it instead.
                        string res = data[i].ToString("X");
                        if (res.ToLower().Contains('a') || res.ToLower().Contains('b') || res.ToLower().Contains('c')
                            || res.ToLower().Contains('d') || res.ToLower().Contains('e') || res.ToLower().Contains('f'))
                        {
                            res = ConversionMethods.ConvertToString(data[i]);
                        }
                        allData[currentDataIndex] = res;
                        currentDataIndex += 1;
                    }
                }
            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Error occured while formatting data");
                HelperMethods.ErrorLog(ex);
                // A parse failure marks the transfer failed but does not stop SendData, whose loop
                // only compares currentDataIndex with totalDataBytes.
                connectionStatus = General.ConnectionStatus.Failure;
                connectionErrorCode = General.ConnectionErrorCode.FormateDataError;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
            }
        }

        /// <summary>
        /// Send commands to get result from device
        /// </summary>
        /// <param name="device"></param>
        private void SendData(HidDevice device)
        {
            // Runs the exchange: a read, the header command, polling until byte 1 of the reply is
            // 1, then the same read, command and poll cycle with the second command until enough
            // entries are collected. Each reply is logged as decimal text before it is parsed.
            try
            {
                byte[] receiveOutput = new byte[40]; 
                receiveOutput[0] = 10;
                device.GetInputReport(ref receiveOutput);

                device.SetOutputReport(ref byteSignal0C45); // Send signal to receive header
                Thread.Sleep(sleepTimeBeforeHeaderData);

                byte[] receiveInput = new byte[40];
                // Unlike the poll in the loop below, this one has no pause between reads.
                do
                {
                    receiveInput[0] = 11;
                    device.GetInputReport(ref receiveInput);
                }
                while (receiveInput[1] != 1);
                UpdateRecievedMessage(receiveInput);

                //Parse and format the data and write in the memory log
                FormateReceivedData(receiveInput, true);
                Thread.Sleep(sleepTimeBetweenRemainingData);

                // With 10 records (80 entries) the header gives 27, then packets bring the index
                // to 59 and 91, so two more packets are requested; with 3 records (24 entries) the
                // header alone is enough.
                while (currentDataIndex < totalDataBytes)
                {
                    // Fresh buffers each pass, so nothing from the previous packet is left in
                    // them.
                    receiveInput = new byte[40];
                    //Inner do while loop is to check if the status is busy(value: 0) or Ready to share the data(value : 1)
                    // If the device is busy then we need to get status again 
                    receiveOutput = new byte[40];
                    receiveOutput[0] = 10;
                    device.GetInputReport(ref receiveOutput);

                    device.SetOutputReport(ref byteSignal0C61);

                    // Each poll waits 300 ms first, so together with the pause after it a packet
                    // takes at least 600 ms.
                    do
                    {
                        Thread.Sleep(sleepTimeBetweenRemainingData);
                        receiveInput[0] = 11;
                        device.GetInputReport(ref receiveInput);
                    }
                    while (receiveInput[1] != 1);
                    Thread.Sleep(sleepTimeBetweenRemainingData);
                    UpdateRecievedMessage(receiveInput);
                    FormateReceivedData(receiveInput, false);
                }
            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Error occured while Sending data");
                HelperMethods.ErrorLog(ex);
                // Any exception from the HID calls ends the exchange; entries already parsed stay
                // in allData, and ReadData skips GetGeneratedData because the status is now
                // Failure.
                connectionStatus = General.ConnectionStatus.Failure;
                connectionErrorCode = General.ConnectionErrorCode.DataTransferFailure;             
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
            }
        }

        /// <summary>
        /// Update the message recieved from Device
        /// </summary>
        /// <param name="data"></param>
        private void UpdateRecievedMessage(IEnumerable<byte> data)
        {
            // Writes each byte in decimal, left-padded with zeros to three digits and followed by
            // a space, so 5 gives "005 ", 69 gives "069 " and 255 gives "255 "; the packet's line
            // ends with CR LF and is appended to recievedMessage.
            string val = string.Empty;
            foreach (var res in data)
            {
                if (res.ToString().Length == 1)
                {
                    val += "00";
                }
                if (res.ToString().Length == 2)
                {
                    val += "0";
                }
                val = val + res.ToString() + " ";
            }
            recievedMessage = recievedMessage + val + "\r\n";
        }

        /// <summary>
        /// Get the generated data as per 
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, List<BloodGlucose>> GetGeneratedData()
        {
            // Reads allData in groups of eight entries, one record per group: two for the glucose
            // value, then year, month, day, hour, minute and a measurement-type value. All records
            // go in one list under key 1; any exception, such as an impossible date, leaves the
            // dictionary empty and sets FormateDataError.
            var generatedData = new Dictionary<int, List<BloodGlucose>>();
            var observations = new List<BloodGlucose>();
            try
            {
                if (totalDataBytes > 0)
                {
                    for (int i = 0; i < totalDataBytes; i += 8)
                    {
                        BloodGlucose bloodGlucose = new BloodGlucose();
                        // The second entry is padded to two characters before joining: "1" and "5"
                        // give 105, "1" and "23" give 123.
                        bloodGlucose.SugarInmgdL = ConversionMethods.ConvertToInt32(allData[i] + ((allData[i + 1].Length == 1) ? "0" + allData[i + 1] : allData[i + 1]));
                        if (bloodGlucose.SugarInmgdL < 20) // Device is not able to capture the value lesss than 20
                        {
                            bloodGlucose.SugarInmgdL = 20;
                        }
                        // Computed after clamping, so a clamped reading of 20 gives 20 / 18.02 =
                        // 1.11.
                        bloodGlucose.SugarInmmolL = General.GetSugarInmmolL(ConversionMethods.ConvertToString(bloodGlucose.SugarInmgdL));

                        // Not able to find the conversion logic to get a perfect formate of date, hence writing this logic
                        int year = ConversionMethods.ConvertToInt32(allData[i + 2]);
                        // The year entry is an offset added to 2000.
                        int addedYear = 2000 + year;

                        int month = ConversionMethods.ConvertToInt32(allData[i + 3]);
                        int day = ConversionMethods.ConvertToInt32(allData[i + 4]);
                        // Invalid month or day values throw here and are handled by the catch
                        // below.
                        bloodGlucose.Date = new DateTime(addedYear, month, day);

                        int hour = ConversionMethods.ConvertToInt32(allData[i + 5]);
                        int min = ConversionMethods.ConvertToInt32(allData[i + 6]);
                        // Time repeats the date and adds hour and minute; seconds are always zero.
                        bloodGlucose.Time = new DateTime(addedYear, month, day, hour, min, 00);
                        // The eighth entry picks the type by range, e.g. 45 gives Before_Meal.
                        bloodGlucose.MeasurementType = GetMeasurementType(ConversionMethods.ConvertToInt32(allData[i + 7]));
                        observations.Add(bloodGlucose);
                    }
                    // Added only after every record parsed, so a failure anywhere drops all
                    // records.
                    generatedData.Add(1, observations);
                }
                else
                {
                    // A header count of zero, or a header that never got parsed, ends here as
                    // NoDataFound.
                    connectionStatus = General.ConnectionStatus.Failure;
                    connectionErrorCode = General.ConnectionErrorCode.NoDataFound;
                }
            }
            catch(Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Error occured while formatting data");
                HelperMethods.ErrorLog(ex);
                connectionStatus = General.ConnectionStatus.Failure;
                connectionErrorCode = General.ConnectionErrorCode.FormateDataError;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
            }
            return generatedData;
        }

        /// <summary>
        /// Get the measurement type
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private General.MeasurementType GetMeasurementType(int p)
        {
            // Below 40 is None, 40-69 Before_Meal, 70-99 After_Meal, and 100 or more Sports.
            if (p < 40) return General.MeasurementType.None;
            else if (p < 70) return General.MeasurementType.Before_Meal;
            else if (p < 100) return General.MeasurementType.After_Meal;
            else return General.MeasurementType.Sports;
        }
    }
}
