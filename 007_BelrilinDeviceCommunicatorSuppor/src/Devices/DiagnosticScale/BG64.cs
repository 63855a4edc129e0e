/*
 * Reads a BG64 body composition scale over USB HID and turns its memory dump into per-user
 * profiles and measurements. ReadData resets all per-read state, opens the device, sends one
 * feature command and reads 1024 reports. Each report becomes one eight-value row in a temp table,
 * and rows 992 to 1001 are also captured as profile rows. After the transfer, GetGeneratedData
 * decodes the header rows, then for each profile copies the used rows of that slot's 96-row block
 * into a packed table and decodes them as 16-bit values into observations. Status, error and
 * output values are instance fields shared by all steps, so calls on one instance must not
 * overlap.
 */
#region References

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belrilin.DeviceCommunicator.SerialSupportLib.Utility;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using static Belrilin.DeviceCommunicator.SupportLib.Entity.General;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;
using Belrilin.DeviceCommunicator.SupportLib.Measure;
using Belrilin.DeviceCommunicator.UsbSupportLib;

#endregion

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.DiagnosticScale
{
    /// <summary>
    /// USB library for BG64 body composition Monitor
    /// </summary>
    public class BG64 : IDiagnosticScale
    {
        #region Private Variables

        #region Constants

        // used to give the product id of the connected USB device
        private const string productId = "8010";

        // used to give the vendor id of the connected USB device
        private const string vendorId = "04D9";

        // used for total number of rows by which one item is consist(e.g. weight)
        private const int totalSignalCountForOneItem = 8;

        // used for storing received messages
        private string recievedMessage = string.Empty;

        // used for storing error message
        private string errorMessage = string.Empty;

        // used for storing stack trace message
        private string stackTrace = string.Empty;

        #endregion

        #region Integers

        // used to track index of the data temp for all the memory zones
        private int currentDataIndexTemp;
        // used to track index of the user details for the every user
        private int currentUserDetailsIndex;

        // used to track index of the data for every user
        private int currentDataIndex;

        // used to track starting index of the current user data
        private int currentUserDataStartIndex;

        // used to track ending index of the current user data
        private int currentUserDataEndIndex;
        #endregion

        #region Matrices

        //2 dim array for the every memory zone
        private readonly int[,] dataOfAllMemoryZone = new int[5000, 8];
        //2 dim array for the users data
        private readonly int[,] userDetails = new int[10, 8];
        //profile slot of each user row
        private readonly int[] userDetailSlots = new int[10];
        //2 dim array for the temp data
        private readonly int[,] dataOfAllMemoryZoneTemp = new int[5000, 8];

        #endregion

        #region Arrays

        #endregion

        #region Lists

        #endregion

        #region IEnums

        //used to track index of the data temp for all the memory zones
        private int dataOfAllMemoryZoneTempIndex;

        #endregion

        #region Enums

        //to track connection status
        private ConnectionStatus connectionStatus = ConnectionStatus.Success;

        //to track connection error code
        private ConnectionErrorCode connectionErrorCode;

        #endregion

        #region Structs

        #endregion

        #region Custom Types

        #endregion

        #region Strings

        // stores device name
        private string deviceName = string.Empty;
        #endregion

        #region Arrays

        #endregion

        #region DateTime

        /// <summary>
        /// Device clock taken from header row 1020; stays null when no dump is parsed or that
        /// header cannot be read.
        /// </summary>
        private DateTime? systemDate;

        #endregion

        #region Unit
        /// <summary>
        /// Unit setting, decoded together with language and guest mode from byte 2 of header row
        /// 1020.
        /// </summary>
        private Entity.General.Unit unit;

        #endregion

        #region Language
        /// <summary>
        /// Language, decoded from the same header byte as the unit.
        /// </summary>
        private Language language;

        #endregion

        #region Double & Decimals

        #endregion

        #region Bool

        /// <summary>
        /// Guest mode flag, also set from byte 2 of header row 1020.
        /// </summary>
        private bool guestMode;

        /// <summary>
        /// Set when any parsed profile reports at least one observation; if it is still false after
        /// parsing, the read is marked NoDataFound.
        /// </summary>
        private bool IsDataAvailableOnDevice;

        #endregion

        #region Dictionary
        /// <summary>
        /// Profiles keyed by slot number plus one (1 to 10), the same keys the observation
        /// dictionary uses; each reset assigns a new instance, so an observation returned earlier
        /// keeps its own map.
        /// </summary>
        private Dictionary<int, UserDetail> allUserDetails = new Dictionary<int, UserDetail>();
        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Read data from the device
        /// </summary>
        public DiagnosticScaleObservation ReadData()
        {

            #region Local Variables

            // dictionary for storing generated data(weight,body fat etc.)
            Dictionary<int, List<Measure.DiagnosticScale>> allObservations = new Dictionary<int, List<Measure.DiagnosticScale>>();
            // Clears what a previous read left behind; the tables are filled by row index and the
            // counters only grow, so without this two dumps would mix.
            ResetReadState();

            #endregion

            // Initialize returns null when no device is found and rethrows on unexpected errors,
            // so such an exception leaves ReadData after the failure fields are set; using accepts
            // a null resource and simply does not dispose it.
            using (HidDevice hidDevice = Initialize())
            {
                // Status is Failure when the device is missing or would not open, so no command is
                // sent and no close is attempted.
                if (connectionStatus == ConnectionStatus.Success)
                {
                    // Sends the command and reads the whole dump; every report is parsed into the
                    // temp tables as it arrives.
                    SendData(hidDevice);
                    // SendData reports transfer errors through the status instead of throwing, so
                    // parsing runs only when it recorded no failure.
                    if (connectionStatus == ConnectionStatus.Success)
                    {
                        try
                        {
                            // Parsing works only on the tables SendData filled; it handles its own
                            // errors, so this catch is a second guard.
                            allObservations = GetGeneratedData();
                        }
                        catch (Exception ex)
                        {
                            connectionStatus = ConnectionStatus.Failure;
                            connectionErrorCode = ConnectionErrorCode.FormateDataError;
                            errorMessage = ex.Message;
                            stackTrace = ex.StackTrace;
                        }
                    }
                    // Closed before the result is built, so a close failure shows in the returned
                    // status.
                    CloseDevice(hidDevice);
                }

                // Built from instance fields after all steps, so it carries whatever status, error
                // and header values they recorded; AllObservations stays empty unless parsing ran.
                DiagnosticScaleObservation diagnosticScaleObservation = new DiagnosticScaleObservation
                {
                    AllObservations = allObservations,
                    ConnectionStatus = connectionStatus,
                    ConnectionErrorCode = connectionErrorCode,
                    ErrorMessage = errorMessage,
                    StackTrace = stackTrace,
                    DecimalMessage = recievedMessage,
                    SystemDate = systemDate,
                    Unit = unit,
                    Language = language,
                    GuestMode = guestMode,
                    UserDetails = allUserDetails,
                    DeviceName = deviceName
                };
                // The status line is logged on every read; the error code only on failure.
                SerialSupportLib.Utility.HelperMethods.WriteIntoMemoryLog("Data transfer Status : " + connectionStatus);
                if (connectionStatus == ConnectionStatus.Failure)
                    SerialSupportLib.Utility.HelperMethods.WriteIntoMemoryLog("Error Code : " + connectionErrorCode);
                return diagnosticScaleObservation;
            }

        }


        /// <summary>
        /// Runs the same open, command and 1024-report read as ReadData but returns only the raw
        /// decimal text in DecimalMessage. It does not reset state, so status, error fields and the
        /// received text carry over from earlier calls on this instance.
        /// </summary>
        public DiagnosticScaleObservation ReadDecimalData()
        {
            using (HidDevice hidDevice = Initialize())
            {
                if (connectionStatus == ConnectionStatus.Success)
                {
                    SendData(hidDevice);
                }
                // Close is tried whenever a device object exists, including one that failed to
                // open.
                if (hidDevice != null)
                    CloseDevice(hidDevice);
                DiagnosticScaleObservation diagnosticScaleObservation = new DiagnosticScaleObservation
                {
                    ConnectionStatus = connectionStatus,
                    ConnectionErrorCode = connectionErrorCode,
                    ErrorMessage = errorMessage,
                    StackTrace = stackTrace,
                    DecimalMessage = recievedMessage,
                    SystemDate = systemDate,
                    Unit = unit,
                    Language = language,
                    GuestMode = guestMode,
                    UserDetails = allUserDetails
                };
                return diagnosticScaleObservation;
            }
        }

        /// <summary>
        /// Checks if device is connected or not
        /// </summary>
        public bool CheckIfDeviceIsConnected()
        {
            // Checks presence only: the hex ID strings are parsed to integers, e.g. 04D9 becomes
            // 1241, and the first matching device is disposed at once without being opened.
            int intProductId = Int32.Parse(productId, NumberStyles.HexNumber);
            int intVendorId = Int32.Parse(vendorId, NumberStyles.HexNumber);
            using (HidDevice hidDevice = HidDevices.Enumerate(intVendorId, intProductId).FirstOrDefault())
            {
                return hidDevice != null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// OnReport event triggers when data is read from the device
        /// </summary>
        /// <param name="report">HID Report</param>
        private void OnReport(HidReport report)
        {
            #region Local Variables

            // used to concatenate all the received data
            string receivedData = string.Empty;
            byte recievedByte;

            #endregion

            // Turns one report into a line of three-digit decimal values, e.g. bytes 5, 42 and 200
            // give "005 042 200", parses that line as the next row and appends it to the raw text.
            // The blank-row check in FormateReceivedData compares the whole line string, so it
            // depends on this exact format.
            try
            {
                foreach (byte readByte in report.Data)
                {
                    recievedByte = readByte;
                    // One-digit values get two leading zeros and two-digit values one; a byte
                    // never exceeds three digits.
                    if (recievedByte.ToString().Length == 1)
                    {
                        receivedData += "00";
                    }
                    if (recievedByte.ToString().Length == 2)
                    {
                        receivedData += "0";
                    }
                    receivedData = receivedData + recievedByte + " ";
                }

                // The trailing space is trimmed before parsing so Split(' ') yields no empty last
                // item.
                FormateReceivedData(receivedData.Trim());
                // The raw text keeps the untrimmed line, one line per report.
                recievedMessage = recievedMessage + receivedData + Environment.NewLine;
            }
            catch (Exception ex)
            {
                // Errors here set the code and message but leave connectionStatus unchanged, so
                // reading continues with later reports.
                connectionErrorCode = ConnectionErrorCode.DataTransferFailure;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
            }
        }

        /// <summary>
        /// Empty handlers attached when the device opens; attach and removal events have no effect
        /// on a read.
        /// </summary>
        private static void DeviceAttachedHandler()
        {
        }

        private static void DeviceRemovedHandler()
        {
        }

        /// <summary>
        /// Clears indexes, row tables, status and user map before a new read
        /// </summary>
        private void ResetReadState()
        {
            // Resets the counters and tables that FormateReceivedData, SkipEmptyRowsForUser and
            // GetCurrentUserData fill by index, plus the status and output fields copied into the
            // observation.
            currentDataIndexTemp = 0;
            currentUserDetailsIndex = 0;
            currentDataIndex = 0;
            currentUserDataStartIndex = 0;
            currentUserDataEndIndex = 0;
            dataOfAllMemoryZoneTempIndex = 0;
            Array.Clear(dataOfAllMemoryZone, 0, dataOfAllMemoryZone.Length);
            Array.Clear(userDetails, 0, userDetails.Length);
            Array.Clear(dataOfAllMemoryZoneTemp, 0, dataOfAllMemoryZoneTemp.Length);
            // Status starts as Success; every later step can only move it to Failure.
            connectionStatus = ConnectionStatus.Success;
            connectionErrorCode = default(ConnectionErrorCode);
            recievedMessage = string.Empty;
            errorMessage = string.Empty;
            stackTrace = string.Empty;
            deviceName = string.Empty;
            systemDate = null;
            unit = default(Entity.General.Unit);
            language = default(Language);
            guestMode = false;
            IsDataAvailableOnDevice = false;
            allUserDetails = new Dictionary<int, UserDetail>();
        }

        /// <summary>
        /// Initialize the device and try to open device
        /// </summary>
        public HidDevice Initialize()
        {
            // Sets connectionStatus for its callers: Failure with NoDeviceDetected when
            // enumeration finds nothing, Failure with DeviceNeedsToBeDetectedAgain when the device
            // will not open. The device object is returned whether or not it opened.
            try
            {
                SerialSupportLib.Utility.HelperMethods.WriteIntoMemoryLog("Data transfer started for BG64");

                // The helper takes the IDs as hex strings, whereas CheckIfDeviceIsConnected parses
                // them first.
                HidDevice hidDevice = HelperMethods.CommonMethods.EnumrateHIDDevice(vendorId, productId);
                if (hidDevice == null)
                {
                    SerialSupportLib.Utility.HelperMethods.WriteIntoMemoryLog("Device not found");
                    connectionStatus = ConnectionStatus.Failure;
                    connectionErrorCode = ConnectionErrorCode.NoDeviceDetected;
                }
                else
                {
                    SerialSupportLib.Utility.HelperMethods.WriteIntoMemoryLog("Device found and trying to open device to read data");
                    // OpenDevice reports success as a bool; handlers and event monitoring are set
                    // up only on success.
                    bool recordCompleteMeasurementRecord = hidDevice.OpenDevice();
                    if (recordCompleteMeasurementRecord)
                    {
                        hidDevice.Inserted += DeviceAttachedHandler;
                        hidDevice.Removed += DeviceRemovedHandler;
                        hidDevice.MonitorDeviceEvents = true;
                    }
                    else
                    {
                        connectionStatus = ConnectionStatus.Failure;
                        connectionErrorCode = ConnectionErrorCode.DeviceNeedsToBeDetectedAgain;
                    }
                }
                // Null when no device was found; callers check the status before using it.
                return hidDevice;
            }
            catch (Exception ex)
            {
                SerialSupportLib.Utility.HelperMethods.WriteIntoMemoryLog("Error occured while opening device");
                SerialSupportLib.Utility.HelperMethods.ErrorLog(ex);
                connectionStatus = ConnectionStatus.Failure;
                connectionErrorCode = ConnectionErrorCode.DataTransferFailure;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
                // Failure fields are set before rethrowing, but the caller never builds its result
                // object, so the exception is what reaches whoever called ReadData.
                throw;
            }
        }

        /// <summary>
        /// Sends signal to device for reading data
        /// </summary>
        /// <param name="device"></param>
        private void SendData(HidDevice device)
        {
            try
            {
                // Nine-byte feature buffer: the leading 0 is the report ID and 0x10 is the command
                // the logs call Reset; the rest is zero.
                byte[] sendSignal = {0, 0x10, 0, 0, 0, 0, 0, 0, 0};
                SerialSupportLib.Utility.HelperMethods.WriteIntoMemoryLog("Sending Reset(0X10) Signal");
                device.SetFeature(ref sendSignal);
                SerialSupportLib.Utility.HelperMethods.WriteIntoMemoryLog("Reset(0X10) Signal Sent and now waiting for data");

                // Exactly 1024 reports are read in order, becoming temp rows 0 to 1023. Row
                // positions carry meaning later (slot blocks of 96 rows, profiles at 992 to 1001,
                // header at 1020 and 1021), so a missed or extra report shifts every later row.
                for (int index = 0; index < 1024; index++)
                {
                    HidReport report = device.ReadReport();
                    OnReport(report);
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining reads; rows received so far stay in the
                // tables, but parsing is skipped because the status is now Failure.
                SerialSupportLib.Utility.HelperMethods.WriteIntoMemoryLog("Error occured while Sending Reset Signal");
                SerialSupportLib.Utility.HelperMethods.ErrorLog(ex);
                connectionStatus = ConnectionStatus.Failure;
                connectionErrorCode = ConnectionErrorCode.DataTransferFailure;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
            }
        }

        /// <summary>
        /// Close the device
        /// </summary>
        /// <param name="device"></param>
        public void CloseDevice(HidDevice device)
        {
            try
            {
                // Close errors are recorded rather than thrown and overwrite any earlier error
                // code.
                device.CloseDevice();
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
        /// Formates received data according to the BG64 protocol
        /// </summary>
        /// <param name="decimalString"></param>
        private void FormateReceivedData(string decimalString)
        {
            // Stores one report line as the next temp row. Only rows 992 to 1001 are also taken as
            // profile rows: e.g. if row 992 is blank and 993 is not, row 993 becomes profile row 0
            // with slot 1.
            try
            {
                bool toIncreaseUserDetailsIndex = false;

                if (decimalString != null)
                {
                    string[] dataStrings = decimalString.Split(' ');
                    if (dataStrings.Length > 0)
                    {
                        for (int i = 0; i < dataStrings.Length; i++)
                        {
                            // The row is eight values wide, the same eight bytes per row that
                            // SkipEmptyRowsForUser copies and GetCurrentUserData pairs.
                            dataOfAllMemoryZoneTemp[currentDataIndexTemp, i] = dataStrings[i].ConvertToInt32();
                            if (currentDataIndexTemp >= 992 && currentDataIndexTemp <= 1001) //992 to 1001 is the number of rows which consists user details
                            {
                                // Rows equal to either blank pattern are not counted, so users are
                                // packed by the non-blank rows in order, each with its slot kept.
                                if (decimalString != ConstantSignal00 && decimalString != ConstantSignalFF00FF)
                                {
                                    // The blank check is repeated for each column but tests the
                                    // whole line, so a profile row is stored either in full or not
                                    // at all.
                                    userDetails[currentUserDetailsIndex, i] = dataStrings[i].ConvertToInt32();
                                    // Slot is the row's offset from 992, 0 to 9; it later picks
                                    // the 96-row block and becomes the key slot + 1.
                                    userDetailSlots[currentUserDetailsIndex] = currentDataIndexTemp - 992;
                                    toIncreaseUserDetailsIndex = true;
                                }
                                else
                                {
                                    toIncreaseUserDetailsIndex = false;
                                }
                            }
                        }
                        // The temp row advances for every line, blank or not, so row numbers stay
                        // in step with report order.
                        currentDataIndexTemp++;
                        // The profile counter advances once per stored row, after all its columns
                        // are written.
                        if (toIncreaseUserDetailsIndex) currentUserDetailsIndex++;

                    }
                }
            }
            catch (Exception ex)
            {
                connectionStatus = ConnectionStatus.Failure;
                connectionErrorCode = ConnectionErrorCode.FormateDataError;
                errorMessage = ex.Message;
                stackTrace = ex.StackTrace;
            }
        }

        /// <summary>
        /// Skips blank rows  
        /// </summary>
        /// <param name="currentUserRowsForOneItem"></param>
        private void SkipEmptyRowsForUser(int currentUserRowsForOneItem)
        {

            // Copies, from the slot's 96-row block, the first currentUserRowsForOneItem rows of
            // each eight-row item and skips the rest. E.g. with 3 rows, each pass copies 3 (the
            // inner loop moves i by 3) and the step adds 5, so passes start at offsets 0, 8, ...,
            // 88: 12 items, 36 rows copied. With 0 rows the step is 8 and nothing is copied; with
            // 8 the step is 0 and all 96 are copied.
            int blankRows = totalSignalCountForOneItem - currentUserRowsForOneItem;
            for (int i = dataOfAllMemoryZoneTempIndex; i < dataOfAllMemoryZoneTempIndex + 96; i = i + blankRows)
            {
                for (int j = 0; j < currentUserRowsForOneItem; j++)
                {
                    for (int i1 = 0; i1 < 8; i1++)
                    {
                        dataOfAllMemoryZone[currentDataIndex, i1] = dataOfAllMemoryZoneTemp[i, i1];
                    }
                    // Moving i inside the inner loop is why the outer step only has to cover the
                    // skipped rows.
                    i++;
                    currentDataIndex++;
                }
            }

            // Moves past this slot's block; GetGeneratedData sets it again from the slot number
            // before each user.
            dataOfAllMemoryZoneTempIndex = dataOfAllMemoryZoneTempIndex + 96;
            // GetCurrentUserData decodes packed rows from the start index up to this end.
            currentUserDataEndIndex = currentDataIndex;
        }

        /// <summary>
        /// Returns generated data
        /// </summary>
        private Dictionary<int, List<Measure.DiagnosticScale>> GetGeneratedData()
        {
            // Decodes the temp table after the transfer: header rows 1020 and 1021 first, then
            // each stored profile in the order found, each with measurements from its own slot
            // block. Both result dictionaries use the key slot + 1.
            Dictionary<int, List<Measure.DiagnosticScale>> allObservations = new Dictionary<int, List<Measure.DiagnosticScale>>();
            try
            {
                SerialSupportLib.Utility.HelperMethods.WriteIntoMemoryLog("Formatting Data : Start");

                #region Local Variables
                General.Gender birthGender = default(General.Gender);
                int birthActLevel = 0;
                #endregion

                #region System Time, Language,Unit Code and Device Name

                // Header errors are swallowed so a bad date, setting or name byte does not stop
                // the profile decoding below; anything left unset keeps its reset value.
                try
                {
                    // System date comes from bytes 0, 1, 3 and 4 of row 1020; byte 2 holds the
                    // settings decoded next.
                    systemDate = General.CalculateDateWithHourAndMin(dataOfAllMemoryZoneTemp[1020, 0], dataOfAllMemoryZoneTemp[1020, 1], dataOfAllMemoryZoneTemp[1020, 3], dataOfAllMemoryZoneTemp[1020, 4]);
                    General.GetLanguageAndUnit(dataOfAllMemoryZoneTemp[1020, 2], ref language, ref unit, ref guestMode);
                    // The device name is bytes 2 to 6 of row 1021, each taken as one character,
                    // five in all.
                    deviceName = Convert.ToChar(dataOfAllMemoryZoneTemp[1021, 2]) + Convert.ToChar(dataOfAllMemoryZoneTemp[1021, 3]).ToString() + Convert.ToChar(dataOfAllMemoryZoneTemp[1021, 4]).ToString() + Convert.ToChar(dataOfAllMemoryZoneTemp[1021, 5]).ToString() + Convert.ToChar(dataOfAllMemoryZoneTemp[1021, 6]).ToString();

                }
                catch (Exception)
                {
                    // catching exception from just system time,Language,Unit and device name

                }

                #endregion

                #region Users

                int noOfUsers = 0;
                if (userDetails != null && userDetails.Length > 0)
                {
                    // The profile count is the number of non-blank rows found in 992 to 1001, 0 to
                    // 10.
                    noOfUsers = currentUserDetailsIndex;
                }
                // Profiles come in the order their rows arrived, which is ascending slot order, so
                // each user's packed rows follow the previous user's.
                for (int i = 0; i < noOfUsers; i++)
                {
                    UserDetail userDetail = new UserDetail();
                    if (userDetails != null)
                    {
                        // Profile row layout: column 1 height, 2 and 3 birthday, 4 gender with
                        // activity level, 5 stored observation count, 6 remaining count, 7 target
                        // weight; column 0 is not read here.
                        userDetail.Height = userDetails[i, 1];
                        userDetail.Birthday = General.CalculateDate(userDetails[i, 2], userDetails[i, 3]);
                        // Gender and activity are decoded into the locals declared above the loop,
                        // then copied onto the profile.
                        General.GetGenderAndAct(userDetails[i, 4], ref birthGender, ref birthActLevel);

                    }
                    userDetail.Gender = birthGender;
                    userDetail.ActivityLevel = birthActLevel;
                    if (userDetails != null)
                    {
                        // NoOfObservations decides how many rows per item are read from this
                        // slot's block.
                        userDetail.NoOfObservations = userDetails[i, 5];
                        userDetail.RemainingObservations = userDetails[i, 6];
                        userDetail.TargetWeight = userDetails[i, 7];
                    }
                    // Must run before the start index moves. It reads from
                    // currentUserDataStartIndex, and its skip step sets the end index that becomes
                    // the next user's start.
                    // Each profile slot owns a fixed 96-row block of the dump.
                    dataOfAllMemoryZoneTempIndex = userDetailSlots[i] * 96;
                    List<Measure.DiagnosticScale> dataList = GetCurrentUserData(userDetail.NoOfObservations);
                    currentUserDataStartIndex = currentUserDataEndIndex;
                    allObservations.Add(userDetailSlots[i] + 1, dataList);
                    allUserDetails.Add(userDetailSlots[i] + 1, userDetail);
                    // One profile with any observation is enough for the read to count as having
                    // data.
                    if (userDetail.NoOfObservations > 0) IsDataAvailableOnDevice = true;
                }
                // With no profiles at all, the read also ends as NoDataFound.
                if (!IsDataAvailableOnDevice)
                {
                    connectionStatus = ConnectionStatus.Failure;
                    connectionErrorCode = ConnectionErrorCode.NoDataFound;
                }
                #endregion
                SerialSupportLib.Utility.HelperMethods.WriteIntoMemoryLog("Formatting Data : End");

            }
            catch (Exception ex)
            {
                // Profiles and observations added before the failure are still returned.
                SerialSupportLib.Utility.HelperMethods.WriteIntoMemoryLog("Error occured while Formatting Data");
                SerialSupportLib.Utility.HelperMethods.ErrorLog(ex);
                {
                    connectionStatus = ConnectionStatus.Failure;
                    connectionErrorCode = ConnectionErrorCode.FormateDataError;
                    errorMessage = ex.Message;
                    stackTrace = ex.StackTrace;
                }
            }
            return allObservations;
        }

        /// <summary>
        /// Returns generated data for all
        /// </summary>
        private List<Measure.DiagnosticScale> GetCurrentUserData(int currentUserObservations)
        {
            // Rows per item are the observation count divided by four, rounded up, since each row
            // holds four 16-bit values: 10 observations give 3 rows, 8 give 2, 0 give 0.
            int obs = currentUserObservations % 4 != 0 ? (currentUserObservations / 4) + 1 : currentUserObservations / 4;
            // Copies this user's used rows into the packed table, from currentUserDataStartIndex
            // up to the end index it sets.
            SkipEmptyRowsForUser(obs); //skip empty rows
            int numberOfObservation = obs;

            List<Measure.DiagnosticScale> data = new List<Measure.DiagnosticScale>();

            // Holds this user's rows as 16-bit values; 12 items times rows per item are filled,
            // e.g. 36 for 3 rows per item.
            int[,] generatedData = new int[150, 4];

            #region pairs 2 numbers from dec bytes for all users

            int rowGenIdx = 0;
            for (int i = currentUserDataStartIndex; i < currentUserDataEndIndex; i++)
            {
                int j1 = 0;
                for (int i1 = 0; i1 < 4; i1++)
                {
                    // Each byte pair is read high byte first: bytes 2 and 213 give 2 * 256 + 213 =
                    // 725.
                    generatedData[rowGenIdx, i1] = dataOfAllMemoryZone[i, j1] * 256 + dataOfAllMemoryZone[i, j1 + 1];
                    j1 = j1 + 2;
                }
                rowGenIdx++;
            }

            #endregion

            #region create object for user
            // Item k starts at row k times rows per item: 0 weight, 1 body fat, 2 water, 3
            // muscles, 4 bones, 5 date, 6 upper body fat, 7 lower body fat, 8 upper body muscles,
            // 9 lower body muscles, 10 BMR, 11 AMR. Columns are the outer loop, so all column 0
            // values come first, then column 1, and so on.
            for (int k1 = 0; k1 < 4; k1++)
            {
                for (int j = 0; j < numberOfObservation; j++)
                {
                    // Stored values are tenths: 725 gives 72.5 kg; pounds use 2.20462 per kg (72.5
                    // gives 159.83495 before rounding), stones are pounds divided by 14, each
                    // rounded to one decimal place by RoundDecimalValue.
                    decimal weightInKG = ConversionMethods.RoundDecimalValue(((decimal)generatedData[j, k1]) / 10, 1);
                    decimal weightInLb = ConversionMethods.RoundDecimalValue(weightInKG * 2.20462m, 1);
                    decimal bonesInKG = ConversionMethods.RoundDecimalValue(((decimal)generatedData[j + numberOfObservation * 4, k1]) / 10, 1);
                    decimal bonesInLb = ConversionMethods.RoundDecimalValue(bonesInKG * 2.20462m, 1);

                    // Fat, water and muscle values are divided by ten without rounding; BMR and
                    // AMR are taken as raw integers.
                    Measure.DiagnosticScale diagnosticScale = new Measure.DiagnosticScale
                    {
                        WeightInKG = weightInKG,
                        WeightInLb = weightInLb,
                        WeightInSt = ConversionMethods.RoundDecimalValue(weightInLb / 14, 1),
                        BonesInKG = bonesInKG,
                        BonesInLb = bonesInLb,
                        BonesInSt = ConversionMethods.RoundDecimalValue(bonesInLb / 14, 1),
                        BodyFat = (((decimal)generatedData[j + numberOfObservation, k1])) / 10,
                        Water = (((decimal)generatedData[j + numberOfObservation * 2, k1])) / 10,
                        Muscles = (((decimal)generatedData[j + numberOfObservation * 3, k1])) / 10,
                        UpperBodyFat = (((decimal)generatedData[j + numberOfObservation * 6, k1])) / 10,
                        LowerBodyFat = (((decimal)generatedData[j + numberOfObservation * 7, k1])) / 10,
                        UpperBodyMuscles = (((decimal)generatedData[j + numberOfObservation * 8, k1])) / 10,
                        LowerBodyMuscles = (((decimal)generatedData[j + numberOfObservation * 9, k1])) / 10,
                        BMR = generatedData[j + numberOfObservation * 10, k1],
                        AMR = generatedData[j + numberOfObservation * 11, k1]
                    };

                    // E.g. 10 observations read as 3 rows give 12 cells; any cell with both weight
                    // and body fat zero is left out, so the list can be shorter than the cell
                    // count.
                    if (diagnosticScale.WeightInKG == 0 && diagnosticScale.BodyFat == 0) //dont add rows which are empty
                    {
                        //blank row dont add
                    }
                    else
                    {
                        // The date is looked up only for kept cells, from the item 5 rows at the
                        // same position.
                        int generatedDataIndex = j + numberOfObservation * 5;
                        diagnosticScale.Date = General.GetObservationDate(generatedData[generatedDataIndex, k1]);
                        data.Add(diagnosticScale);
                    }
                }
            }

            #endregion

            // Empty when the user has no observations, since no rows were copied.
            return data;
        }


        #endregion Private Methods

    }
}
