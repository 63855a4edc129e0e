/*
 * Reads the stored blood-pressure readings from a USB HID meter, found by fixed vendor and product
 * ids through the shared port held in GeneralDeclaration. ReadData resets the per-read state and
 * calls Initialize to find the device and attach handlers. SendData then sends a 0x5A frame and
 * keeps sending 0xFF frames; meanwhile usb_OnDataRecieved, raised by the device, appends reply
 * values into one buffer and counts empty replies. GetGeneratedData splits that buffer into two
 * memory zones of 8-value records and builds BloodPressure lists keyed 1 and 2. Apart from
 * Initialize, which rethrows, each stage records its status, error code, message and stack trace
 * in instance fields that the caller gets back in a BloodPressureObservation.
 */
using System;
using System.Collections.Generic;
using Belrilin.DeviceCommunicator.SerialSupportLib.Utility;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using static Belrilin.DeviceCommunicator.SupportLib.Entity.General;
using Belrilin.DeviceCommunicator.SupportLib.Measure;
using Belrilin.DeviceCommunicator.BM70UsbLibrary;
using System.Threading;

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure
{
    using BloodPressure = Belrilin.DeviceCommunicator.SupportLib.Measure.BloodPressure;
    using HelperMethods = Belrilin.DeviceCommunicator.SerialSupportLib.Utility.HelperMethods;

    /// <summary>
    /// Implementation for BM70
    /// </summary>
    public class BM70 : IBloodPressure
    {
        /// <summary>
        /// Both ids are parsed with Convert.ToInt32, so they are read as the decimal numbers 9001
        /// and 2828.
        /// </summary>
        const string productId = "9001";
        const string vendorId = "2828";
        /// <summary>
        /// Milliseconds passed to Thread.Sleep before the first and the last 0x5A frame; the poll
        /// loop in SendData uses its own literal 16.
        /// </summary>
        const int sleepInterval = 16;

        /// <summary>
        /// Zone arrays are sized to record count times 8, using the counts read from buffer
        /// positions 1 and 2 in SeparateMemoryZoneData.
        /// </summary>
        int[] dataOfMemoryZone1;
        int[] dataOfMemoryZone2;
        int noOfRecordsInMemoryZone1;
        int noOfRecordsInMemoryZone2;

        /// <summary>
        /// Holds every reply as space-separated three-digit decimal byte values, one line per
        /// reply; it is returned as DecimalMessage and logged when a read fails.
        /// </summary>
        string recievedMessage = string.Empty;

        string errorMessage = string.Empty;
        string stackTrace = string.Empty;
        private ConnectionErrorCode connectionErrorCode;

        private ConnectionStatus connectionStatus = ConnectionStatus.Success;
        /// <summary>
        /// Counts consecutive replies whose count byte is not 1 to 7; any data reply sets it back
        /// to 0, and SendData stops polling when it reaches 25.
        /// </summary>
        private int additionalZeroSignals;
        /// <summary>
        /// Next write position in dataOfBothMemoryZone; it keeps advancing across replies, so the
        /// values of all replies end up contiguous.
        /// </summary>
        int currentIndex;
        /// <summary>
        /// Holds the header values followed by the records of both zones; a write past its 5000
        /// entries throws inside usb_OnDataRecieved and is caught there.
        /// </summary>
        private readonly int[] dataOfBothMemoryZone = new int[5000];

        /// <summary>
        /// Both frames are 9 bytes with 0x00 first; only the second byte differs between them.
        /// </summary>
        private readonly byte[] byteSignal5A = new byte[9] { 0x00, 0x5A, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private readonly byte[] byteSignalFF = new byte[9] { 0x00, 0xFF, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// Filled by SeparateMemoryZoneData and copied into the returned dictionary by
        /// GetGeneratedData.
        /// </summary>
        private readonly List<BloodPressure> ObservationOfMemoryZone1 = new List<BloodPressure>();
        private readonly List<BloodPressure> ObservationOfMemoryZone2 = new List<BloodPressure>();

        /// <summary>
        /// Method to Read Data from BP Device 
        /// </summary>
        /// <returns></returns>
        public BloodPressureObservation ReadData()
        {
            // Stays empty when connecting or polling fails, so AllObservations is an empty
            // dictionary rather than null.
            Dictionary<int, List<BloodPressure>> observation = new Dictionary<int, List<BloodPressure>>();
            // The fields outlive each call. Without these resets a previous read that ended with
            // 25 empty replies would stop the next poll at once, and leftover buffer values from a
            // longer earlier read would be parsed as records.
            additionalZeroSignals = 0;
            currentIndex = 0;
            Array.Clear(dataOfBothMemoryZone, 0, dataOfBothMemoryZone.Length);
            ObservationOfMemoryZone1.Clear();
            ObservationOfMemoryZone2.Clear();
            connectionStatus = ConnectionStatus.Success;
            connectionErrorCode = default(ConnectionErrorCode);
            recievedMessage = string.Empty;
            errorMessage = string.Empty;
            stackTrace = string.Empty;
            // Initialize rethrows its exceptions, so a failure there leaves ReadData by exception
            // instead of returning an observation.
            Initialize();
            if (connectionStatus == ConnectionStatus.Success)
            {
                SendData();
                if (connectionStatus == ConnectionStatus.Success)
                {
                    // Parsing runs only when both connecting and polling ended with Success.
                    observation = GetGeneratedData();
                }
            }

            BloodPressureObservation bloodPressureObservation = new BloodPressureObservation()
            {
                AllObservations = observation,
                ConnectionStatus = connectionStatus,
                ConnectionErrorCode = connectionErrorCode,
                ErrorMessage = errorMessage,
                StackTrace = stackTrace,
                DecimalMessage = recievedMessage
            };

            HelperMethods.WriteIntoMemoryLog("Data transfer Status : " + connectionStatus.ToString());
            if (connectionStatus == ConnectionStatus.Failure)
            {
                HelperMethods.WriteIntoMemoryLog("Error Code : " + connectionErrorCode.ToString());
                HelperMethods.WriteIntoMemoryLog("Received Data : " + recievedMessage);
            }

            return bloodPressureObservation;
        }
        /// <summary>
        /// Return data in decimal string
        /// </summary>
        /// <returns></returns>
        public BloodPressureObservation ReadDecimalData()
        {
            // Runs the same connect and poll steps but never parses, so AllObservations is always
            // empty and the reply text in DecimalMessage is the useful output.
            Dictionary<int, List<BloodPressure>> observation = new Dictionary<int, List<BloodPressure>>();
            Initialize();
            if (connectionStatus == ConnectionStatus.Success)
            {
                SendData();
                if (connectionStatus == ConnectionStatus.Success)
                {
                }
            }

            BloodPressureObservation bloodPressureObservation = new BloodPressureObservation()
            {
                AllObservations = observation,
                ConnectionStatus = connectionStatus,
                ConnectionErrorCode = connectionErrorCode,
                ErrorMessage = errorMessage,
                StackTrace = stackTrace,
                DecimalMessage = recievedMessage
            };

            HelperMethods.WriteIntoMemoryLog("Data transfer Status : " + connectionStatus.ToString());
            if (connectionStatus == ConnectionStatus.Failure)
            {
                HelperMethods.WriteIntoMemoryLog("Error Code : " + connectionErrorCode.ToString());
                HelperMethods.WriteIntoMemoryLog("Received Data : " + recievedMessage);
            }

            return bloodPressureObservation;
        }
        /// <summary>
        ///Check if device is connected or not.
        /// </summary>
        public bool CheckIfDeviceIsConnected()
        {
            // A null SpecifiedDevice means no device is bound yet, so a new port is built with the
            // ids and ConnectWithDevice is tried; otherwise only the bound device's presence is
            // checked.
            if (GeneralDeclaration.usb.SpecifiedDevice == null)
            {
                GeneralDeclaration.usb = new UsbHidPort();
                GeneralDeclaration.usb.ProductId = Convert.ToInt32(productId);
                GeneralDeclaration.usb.VendorId = Convert.ToInt32(vendorId);
                if (GeneralDeclaration.usb.ConnectWithDevice())
                    return true;
                else
                    return false;

            }
            else
            {
                if (GeneralDeclaration.usb.CheckDevicePresent())
                    return true;
                else
                    return false;

            }
        }

        /// <summary>
        /// Event occurs when device is attached 
        /// </summary>
        private void usb_OnDeviceArrived(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Event occurs when device is removed 
        /// </summary>
        private void usb_OnDeviceRemoved(object sender, EventArgs e)
        {
        }
        private void usb_OnSpecifiedDeviceArrived(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Event Occurs when specified device is removed.
        /// </summary>
        private void usb_OnSpecifiedDeviceRemoved(object sender, EventArgs e)
        {
            // Replaces the shared port with a fresh unbound one, so the next
            // CheckIfDeviceIsConnected takes the null branch and connects again.
            GeneralDeclaration.usb = new UsbHidPort();
            GeneralDeclaration.usb.ProductId = Convert.ToInt32(productId);
            GeneralDeclaration.usb.VendorId = Convert.ToInt32(vendorId);
        }
        /// <summary>
        /// Event Occurs when specified device has sent data 
        /// </summary>
        private void usb_OnDataRecieved(object sender, DataRecievedEventArgs args)
        {
            try
            {
                string rawData = string.Empty;
                // Pads each byte to three digits before the space: 7 becomes "007 ", 42 becomes
                // "042 ", 200 stays "200 ".
                foreach (byte b in args.data)
                {
                    if (b.ToString().Length == 1)
                    {
                        rawData += "00";
                    }
                    if (b.ToString().Length == 2)
                    {
                        rawData += "0";
                    }
                    rawData += b + " ";
                }
                recievedMessage = recievedMessage + rawData + "\r\n";
                // Byte 1 of a reply holds how many values follow from byte 2. With data[1] = 3,
                // data[2], data[3] and data[4] go to buffer positions currentIndex to currentIndex
                // + 2, and currentIndex then advances by 3.
                int dataCount = args.data[1];
                // A count of 0, or of 8 or more, copies nothing and counts as an empty reply.
                if (dataCount > 0 && dataCount < 8)
                {
                    additionalZeroSignals = 0;
                    for (int i = 0; i < dataCount; i++, currentIndex++)
                    {
                        dataOfBothMemoryZone[currentIndex] = args.data[i + 2];
                    }
                }
                else
                {
                    additionalZeroSignals++;
                }
            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Error occured while reading data");
                HelperMethods.ErrorLog(ex);
                connectionErrorCode = ConnectionErrorCode.DataTransferFailure;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
            }
        }
        /// <summary>
        /// Event Occurs when data is sent to specified device.
        /// </summary>
        private void usb_OnDataSend(object sender, EventArgs e)
        {
        }

        /// <summary>
        ///1. First find the device connected
        ///all devices, match with VID and pID mentioned as parameter. If matched, 
        ///2. then try connecting with the device
        /// </summary>
        public void Initialize()
        {
            try
            {
                HelperMethods.WriteIntoMemoryLog("Data transfer started for BM70");
                if (CheckIfDeviceIsConnected())
                {
                    HelperMethods.WriteIntoMemoryLog("Device found and trying to read data");
                    ((HIDDevice)(GeneralDeclaration.usb.SpecifiedDevice)).OnDeviceRemoved -= new EventHandler(usb_OnSpecifiedDeviceRemoved);
                    GeneralDeclaration.usb.SpecifiedDevice.DataRecieved -= new DataRecievedEventHandler(usb_OnDataRecieved);
                    ((HIDDevice)(GeneralDeclaration.usb.SpecifiedDevice)).OnDeviceRemoved += new EventHandler(usb_OnSpecifiedDeviceRemoved);
                    GeneralDeclaration.usb.SpecifiedDevice.DataRecieved += new DataRecievedEventHandler(usb_OnDataRecieved);
                }
                else
                {
                    HelperMethods.WriteIntoMemoryLog("Device not found");
                    connectionStatus = ConnectionStatus.Failure;
                    connectionErrorCode = ConnectionErrorCode.NoDeviceDetected;

                }
            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Error occured while opening device");
                HelperMethods.ErrorLog(ex);
                connectionStatus = ConnectionStatus.Failure;
                connectionErrorCode = ConnectionErrorCode.DataTransferFailure;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
                // Rethrown after the failure fields are set, so the exception reaches the caller
                // of ReadData or ReadDecimalData.
                throw;
            }
        }

        /// <summary>
        /// Send Data to HIDDevice
        /// </summary>
        private void SendData()
        {
            try
            {
                // Send 0x5A signal to initialize connection
                Thread.Sleep(sleepInterval);
                HelperMethods.WriteIntoMemoryLog("Sending 5A Signal");
                // Send 5A signal
                SendMessage(byteSignal5A);
                HelperMethods.WriteIntoMemoryLog("5A Signal Sent and Sending FF signal till all data received");

                // The poll ends after 25 empty replies in a row, or once a send fails. The data
                // handler updates the counter on the device's event thread, and any data reply
                // resets it to zero.
                while (additionalZeroSignals < 25 && connectionStatus == ConnectionStatus.Success)
                {

                    // Waits 16 ms between 0xFF frames by spinning on DateTime.Now, so the thread
                    // stays busy instead of sleeping.
                    DateTime timeToStop = DateTime.Now;
                    while (timeToStop.AddMilliseconds(16) > DateTime.Now)
                    {
                    }
                    // Each frame sent here is followed by replies that arrive through
                    // usb_OnDataRecieved and move the empty-reply counter.
                    SendMessage(byteSignalFF);
                }

                HelperMethods.WriteIntoMemoryLog("All Data is received now sending 5A signal to terminate connection");

                // The closing 0x5A frame is sent whether the loop ended on the empty-reply count
                // or because a send set Failure.
                Thread.Sleep(sleepInterval);
                //Last Time send 5A
                SendMessage(byteSignal5A);
            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Error occured while Sending 5A Signal");
                HelperMethods.ErrorLog(ex);
                connectionStatus = ConnectionStatus.Failure;
                connectionErrorCode = ConnectionErrorCode.DataTransferFailure;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
            }

        }

        /// <summary>
        /// Send message to HIDDevice
        /// </summary>
        /// <param name="msgToSend"></param>
        public void SendMessage(byte[] msgToSend)
        {
            try
            {
                // Send errors are caught here and stored in the fields instead of thrown, so the
                // catch in SendData does not see them; the poll loop stops on them through
                // connectionStatus.
                GeneralDeclaration.usb.SpecifiedDevice.SendData(msgToSend);
            }
            catch (Exception ex)
            {
                connectionStatus = ConnectionStatus.Failure;
                connectionErrorCode = ConnectionErrorCode.DataTransferFailure;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
            }
        }

        /// <summary>
        /// Method to filter records of data with respective to its memory zone
        /// </summary>
        private void SeparateMemoryZoneData()
        {
            try
            {
                if (this.dataOfBothMemoryZone.Length > 0)
                {
                    // The first buffer value must be 0x5B; any other value sets DeviceNeedsToReset
                    // and nothing is parsed.
                    if (this.dataOfBothMemoryZone[0] == 0x5B)
                    {
                        //* 8 its second continues byte show the no of time next time byte have to show
                        this.noOfRecordsInMemoryZone1 = this.dataOfBothMemoryZone[1];
                        // Positions 1 and 2 hold the record counts of zone 1 and zone 2, each
                        // record being 8 values. With a header of 0x5B, 2, 1, zone 1 takes buffer
                        // positions 3 to 18 and zone 2 takes positions 19 to 26.
                        this.noOfRecordsInMemoryZone2 = this.dataOfBothMemoryZone[2];

                        this.dataOfMemoryZone1 = new int[this.noOfRecordsInMemoryZone1 * 8];
                        this.dataOfMemoryZone2 = new int[this.noOfRecordsInMemoryZone2 * 8];

                        int countFzMz = 0;
                        int countScMz = 0;

                        // Walks the whole 5000-entry buffer, filling zone 1 first and then zone 2;
                        // values past both zone sizes are ignored.
                        for (int i = 3; i < this.dataOfBothMemoryZone.Length; i++)
                        {
                            if (noOfRecordsInMemoryZone1 > 0 && countFzMz < noOfRecordsInMemoryZone1 * 8)
                            {
                                this.dataOfMemoryZone1[countFzMz] = dataOfBothMemoryZone[i];
                                countFzMz++;
                            }
                            else if (noOfRecordsInMemoryZone2 > 0 && countScMz < noOfRecordsInMemoryZone2 * 8)
                            {
                                this.dataOfMemoryZone2[countScMz] = dataOfBothMemoryZone[i];
                                countScMz++;
                            }
                        }

                        //For Memory Zone 1
                        BloodPressure bloodPressure;
                        // Records store no year. A record month later than the current month is
                        // taken as last year: in March, a month of 11 gives the previous year, and
                        // a month of 2 or 3 gives this year.
                        int currentYear = DateTime.Now.Year;
                        int currentMonth = DateTime.Now.Month;
                        for (int i = 0; i < dataOfMemoryZone1.Length; i += 8)
                        {
                            bloodPressure = new BloodPressure();
                            int year = currentYear;
                            int month = this.dataOfMemoryZone1[i];
                            int day = this.dataOfMemoryZone1[i + 1];
                            if (currentMonth < dataOfMemoryZone1[i])
                                year = currentYear - 1;

                            // An out-of-range month, day, hour or minute throws in the DateTime
                            // constructor. The catch below then sets DeviceNeedsToBeDetectedAgain,
                            // and records added before the bad one remain in the list.
                            bloodPressure.Date = new DateTime(year, month, day);

                            int hour = this.dataOfMemoryZone1[i + 2];
                            int minute = this.dataOfMemoryZone1[i + 3];

                            bloodPressure.Time = new DateTime(year, month, day, hour, minute, 0);

                            // Value 4 of a record is kept raw and is also mapped by the two checks
                            // below.
                            bloodPressure.ReservedField = this.dataOfMemoryZone1[i + 4];
                            bloodPressure.IsRegularHeartbitDetacted = this.CheckforHeartbit(this.dataOfMemoryZone1[i + 4]);
                            bloodPressure.IsValidSittingPossition = this.CheckforSittingPosition(this.dataOfMemoryZone1[i + 4]);


                            // Values 5, 6 and 7 are stored unchanged as systolic, diastolic and
                            // pulse.
                            bloodPressure.Systolic = this.dataOfMemoryZone1[i + 5];
                            bloodPressure.Diastolic = this.dataOfMemoryZone1[i + 6];
                            bloodPressure.Pulse = this.dataOfMemoryZone1[i + 7];
                            this.ObservationOfMemoryZone1.Add(bloodPressure);
                        }

                        //For Memory Zone 2

                        for (int i = 0; i < dataOfMemoryZone2.Length; i += 8)
                        {
                            // Same 8-value layout and year rule as zone 1.
                            bloodPressure = new BloodPressure();
                            int year = currentYear;
                            int month = this.dataOfMemoryZone2[i];
                            int day = this.dataOfMemoryZone2[i + 1];
                            if (currentMonth < dataOfMemoryZone2[i])
                                year = currentYear - 1;
                            bloodPressure.Date = new DateTime(year, month, day);

                            int hour = this.dataOfMemoryZone2[i + 2];
                            int minute = this.dataOfMemoryZone2[i + 3];

                            bloodPressure.Time = new DateTime(year, month, day, hour, minute, 0);

                            bloodPressure.ReservedField = this.dataOfMemoryZone2[i + 4];
                            bloodPressure.IsRegularHeartbitDetacted = this.CheckforHeartbit(this.dataOfMemoryZone2[i + 4]);
                            bloodPressure.IsValidSittingPossition = this.CheckforSittingPosition(this.dataOfMemoryZone2[i + 4]);


                            bloodPressure.Systolic = this.dataOfMemoryZone2[i + 5];
                            bloodPressure.Diastolic = this.dataOfMemoryZone2[i + 6];
                            bloodPressure.Pulse = this.dataOfMemoryZone2[i + 7];
                            this.ObservationOfMemoryZone2.Add(bloodPressure);
                        }
                        // A valid header whose two counts are both 0 produces no records and is
                        // reported as NoDataFound.
                        if ((this.ObservationOfMemoryZone1.Count == 0) && (this.ObservationOfMemoryZone2.Count == 0))
                        {
                            this.connectionStatus = ConnectionStatus.Failure;
                            this.connectionErrorCode = ConnectionErrorCode.NoDataFound;
                        }
                    }


                    else
                    {
                        this.connectionStatus = ConnectionStatus.Failure;
                        this.connectionErrorCode = ConnectionErrorCode.DeviceNeedsToReset;
                    }
                }


            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Error occured while parsing data");
                HelperMethods.ErrorLog(ex);
                connectionStatus = ConnectionStatus.Failure;
                connectionErrorCode = ConnectionErrorCode.DeviceNeedsToBeDetectedAgain;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
            }
        }

        /// <summary>
        /// Returns false only for 0x20 and 0xA0; 0x00 and every other value give true.
        /// </summary>
        private bool CheckforSittingPosition(int value)
        {
            switch (value)
            {
                case 0x00:
                    return true;
                case 0x20:
                    return false;
                case 0xA0:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns true only for 0x00 and 0x20. Unlisted values give false here but true in
        /// CheckforSittingPosition; for example 0x80 gives false here and true there.
        /// </summary>
        private bool CheckforHeartbit(int value)
        {
            switch (value)
            {
                case 0x00:
                    return true;
                case 0x20:
                    return true;
                case 0xA0:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Method to create all observation for MZ1 and MZ2
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, List<BloodPressure>> GetGeneratedData()
        {
            // SeparateMemoryZoneData catches its own exceptions, so keys 1 and 2 are added even
            // when parsing set Failure or left both lists empty.
            var observation = new Dictionary<int, List<BloodPressure>>();

            try
            {
                SeparateMemoryZoneData();

                // The lists are copied, so clearing the zone lists at the start of the next
                // ReadData does not empty a dictionary already returned.
                observation.Add(1, new List<BloodPressure>(ObservationOfMemoryZone1));
                observation.Add(2, new List<BloodPressure>(ObservationOfMemoryZone2));
            }
            catch (Exception ex)
            {
                connectionStatus = ConnectionStatus.Failure;
                connectionErrorCode = ConnectionErrorCode.FormateDataError;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
            }
            return observation;
        }
    }
}
