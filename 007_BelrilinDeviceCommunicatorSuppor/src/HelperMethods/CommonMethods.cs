/*
 * Pulls readings from serial blood pressure monitors and a glucose meter through
 * DataTransferService and turns them into observation objects keyed by user number. Both blood
 * pressure readers hand ReadBloodPressure a transfer delegate and a grouping delegate.
 * ReadBloodPressure runs the transfer, copies status, error code and port, and builds the per-user
 * map only when the status is Success. The glucose reader follows the same steps inline.
 * Exceptions in the transfer or the conversion are logged and reported on the returned
 * observation, whose AllObservations is then empty rather than null. WriteLog flushes the shared
 * in-memory log to disk under a lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Belrilin.DeviceCommunicator.SerialSupportLib;
using Belrilin.DeviceCommunicator.SerialSupportLib.Entity;
using Belrilin.DeviceCommunicator.SerialSupportLib.Utility;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.UsbSupportLib;

namespace Belrilin.DeviceCommunicator.SupportLib.HelperMethods
{
    using BloodPressure = Measure.BloodPressure;
    using BloodGlucose = Measure.BloodGlucose;
    using SerialEnums = SerialSupportLib.Enums.Enums;
    using SerialHelperMethods = SerialSupportLib.Utility.HelperMethods;

    public static class CommonMethods
    {
        /// <summary>
        /// Reads a serial blood pressure monitor. A record's header tells its memory zone, which
        /// becomes the user key: zone 0 is user 1.
        /// </summary>
        public static BloodPressureObservation ReadDataFromSerialSupportLib(string deviceIdentifierName, string device, string lastPortName)
        {
            // Each key is the header minus streamFormatFirstByte plus 1, so a header equal to that
            // byte gives key 1 and one above it gives key 2. Records keep their order within a
            // group, and a zone with no records gets no key.
            return ReadBloodPressure(device, () => new DataTransferService().DoDataTransferForBP(deviceIdentifierName, lastPortName),
                details => details.allBPRecords.GroupBy(record => record._1header - (byte)SerialEnums.SignalType.streamFormatFirstByte + 1)
                    .ToDictionary(user => user.Key, user => user.Select(ToBloodPressure).ToList()));
        }

        /// <summary>
        /// Reads the SBM44, whose records come per user (key 1 for the first user).
        /// </summary>
        public static BloodPressureObservation ReadDataFromSerialSupportLibForSBM44(string deviceIdentifierName, string device, string lastPortName)
        {
            // Keys are taken unchanged from GeneralDeclaration.AllRecordContentSignalForSBM44. It
            // is read only after the transfer has returned Success, and each user's allRecords are
            // converted in order.
            return ReadBloodPressure(device, () => new DataTransferService().DoDataTransferForSBM44(deviceIdentifierName, lastPortName),
                details => GeneralDeclaration.AllRecordContentSignalForSBM44
                    .ToDictionary(user => user.Key, user => user.Value.allRecords.Select(ToBloodPressure).ToList()));
        }

        /// <summary>
        /// Reads the GL32; its readings all belong to user 1.
        /// </summary>
        public static BloodGlucoseObservation ReadGlucoseDataFromSerialSupportLib(string device)
        {
            SerialHelperMethods.WriteIntoMemoryLog("Data transfer started for " + device);
            BloodGlucoseObservation observation = new BloodGlucoseObservation { AllObservations = new Dictionary<int, List<BloodGlucose>>() };
            DataTransferDetails details = null;
            try
            {
                details = new DataTransferService().DoDataTransferForGlucose();
                // These casts map by underlying number, so the serial library's enums and
                // General's enums must keep the same value for each status and code.
                observation.ConnectionStatus = (General.ConnectionStatus)details.connStatus;
                observation.ConnectionErrorCode = (General.ConnectionErrorCode)details.connErrorCode;
                // On any status other than Success the map stays empty. On Success every glucose
                // reading goes under key 1.
                if (details.connStatus == SerialEnums.ConnectionStatus.Success)
                    observation.AllObservations = new Dictionary<int, List<BloodGlucose>> { { 1, details.allGlucoseRecords.Select(ToBloodGlucose).ToList() } };
            }
            catch (Exception ex)
            {
                SerialHelperMethods.ErrorLog(ex);
                observation.ConnectionStatus = General.ConnectionStatus.Failure;
                // details is still null only when the transfer itself threw, which is reported as
                // DataTransferFailure. After it has returned, an exception comes from reading or
                // converting its records, for example an impossible date, and is reported as
                // FormateDataError.
                observation.ConnectionErrorCode = details == null ? General.ConnectionErrorCode.DataTransferFailure : General.ConnectionErrorCode.FormateDataError;
                observation.ErrorMessage = ex.Message;
                observation.StackTrace = ex.StackTrace;
            }
            return observation;
        }

        public static HidDevice EnumrateHIDDevice(string vendorId, string productId)
        {
            // Both ids are hexadecimal text without a 0x prefix, so "1A" means 26, and non-hex
            // text throws FormatException. Returns the first matching device, or null when none is
            // attached.
            return HidDevices.Enumerate(int.Parse(vendorId, NumberStyles.HexNumber), int.Parse(productId, NumberStyles.HexNumber)).FirstOrDefault();
        }

        /// <summary>
        /// Appends the memory log of the transfers to the data transfer log file, when WriteLog is
        /// on, and empties it.
        /// </summary>
        public static void WriteLog()
        {
            // Locks the shared LogContent object itself, so any writer that locks the same object
            // waits while the log is copied and cleared.
            lock (GeneralDeclaration.LogContent)
            {
                if (GeneralDeclaration.WriteLog)
                {
                    string path = GeneralDeclaration.applicationBasePath + GeneralDeclaration.DataTransferLogFileName;
                    // Creates the folder part of the path, which is everything before the last
                    // backslash. A path with no backslash makes Substring throw, since LastIndexOf
                    // returns -1.
                    Directory.CreateDirectory(path.Substring(0, path.LastIndexOf('\\')));
                    File.AppendAllText(path, GeneralDeclaration.LogContent.ToString());
                }
                // Clearing runs even when file logging is off, so the memory log doesn't keep
                // growing. If the append throws, this step is skipped and the content is kept.
                GeneralDeclaration.LogContent.Clear();
            }
        }

        private static BloodPressureObservation ReadBloodPressure(string device, Func<DataTransferDetails> transfer, Func<DataTransferDetails, Dictionary<int, List<BloodPressure>>> users)
        {
            SerialHelperMethods.WriteIntoMemoryLog("Data transfer started for " + device);
            BloodPressureObservation observation = new BloodPressureObservation { AllObservations = new Dictionary<int, List<BloodPressure>>() };
            DataTransferDetails details = null;
            try
            {
                details = transfer();
                observation.ConnectionStatus = (General.ConnectionStatus)details.connStatus;
                observation.ConnectionErrorCode = (General.ConnectionErrorCode)details.connErrorCode;
                // The port is copied whatever the status, so it is known even when the transfer
                // didn't succeed.
                observation.dataTransferPort = details.dataTransferPort;
                if (details.connStatus == SerialEnums.ConnectionStatus.Success)
                    observation.AllObservations = users(details);
            }
            catch (Exception ex)
            {
                SerialHelperMethods.ErrorLog(ex);
                observation.ConnectionStatus = General.ConnectionStatus.Failure;
                observation.ConnectionErrorCode = details == null ? General.ConnectionErrorCode.DataTransferFailure : General.ConnectionErrorCode.FormateDataError;
                observation.ErrorMessage = ex.Message;
                observation.StackTrace = ex.StackTrace;
            }
            return observation;
        }

        private static BloodPressure ToBloodPressure(recordStreamFormat record)
        {
            // Date keeps only the day; Time adds hour and minute, with seconds set to 0. An
            // impossible field such as month 0 makes the DateTime constructor throw, and the
            // caller reports that as FormateDataError.
            return new BloodPressure
            {
                Date = new DateTime(record._9year, record._5month, record._6day),
                Time = new DateTime(record._9year, record._5month, record._6day, record._7hour, record._8minute, 0),
                Systolic = record._2systolic,
                Diastolic = record._3diastolic,
                Pulse = record._4pulseRate,
                Status = record._10status
            };
        }

        private static BloodGlucose ToBloodGlucose(GlucoseRecordStreamFormat record)
        {
            // The mg/dL value reaches GetSugarInmmolL as invariant-culture text, so its decimal
            // separator is a dot on every system.
            return new BloodGlucose
            {
                Date = new DateTime(record.year, record.month, record.day),
                Time = new DateTime(record.year, record.month, record.day, record.hour, record.minute, 0),
                SugarInmgdL = record.sugerLevelMgdl,
                SugarInmmolL = General.GetSugarInmmolL(ConversionMethods.ConvertToString(record.sugerLevelMgdl))
            };
        }
    }
}
