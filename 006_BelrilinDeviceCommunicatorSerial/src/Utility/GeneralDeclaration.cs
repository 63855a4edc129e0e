/*
 * Holds process-wide static state for the serial device library: timeouts read from application
 * settings, shared signal objects and record collections, the current device, port and signal, a
 * log buffer and a base data path that ends in a backslash in either branch. Static initializers
 * run in textual order on first access to the class, so the settings reads and the database file
 * check happen then. Every member is public and mutable, so a value set by one caller is seen by
 * all others.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Belrilin.DeviceCommunicator.SerialSupportLib.Entity;
using Belrilin.DeviceCommunicator.SerialSupportLib.Enums;
using Belrilin.DeviceCommunicator.BM70UsbLibrary;


#endregion

namespace Belrilin.DeviceCommunicator.SerialSupportLib.Utility
{
    public class GeneralDeclaration
    {
        #region Properties

        /// <summary>
        /// Convert.ToInt32 returns 0 for a missing key, while a non-numeric value throws during
        /// type initialization and surfaces as TypeInitializationException.
        /// </summary>
        public static int ResponseTimeoutInMilliSeconds = Convert.ToInt32(ConfigurationManager.AppSettings["ResponseTimeoutInMilliSeconds"]);

        public static int ShakeResponseTimeoutInMilliSeconds = Convert.ToInt32(ConfigurationManager.AppSettings["ShakeResponseTimeoutInMilliSeconds"]);

        public static int ResponseTimeOutForASInSeconds = Convert.ToInt32(ConfigurationManager.AppSettings["ResponseTimeOutForASInSeconds"]);

        public static ShakeSignal ShakeSignal = new ShakeSignal();

        public static IDConfirmSignal IdConfirmSignal = new IDConfirmSignal();

        public static userCountSignal UserCountSignal = new userCountSignal();

        public static recordCountSignal RecordCountSignal = new recordCountSignal();

        public static recordContentSignal RecordContentSignal = new recordContentSignal();

        /// <summary>
        /// This is a relative path, so file APIs resolve it against the current working directory,
        /// not applicationBasePath.
        /// </summary>
        public static string DataTransferLogFileName = "Logs\\DataTransferLog.txt";
 

        public static string deviceIdentifierName;

        /// <summary>
        /// Until assigned, this holds 0, which is not a named SignalType member.
        /// </summary>
        public static Enums.Enums.SignalType CurrentBPSignal;

        public static Enums.Enums.GL32SignalType CurrentGlucoseSignal;

        public static List<recordContentSignal> AllRecordContentSignal = new List<recordContentSignal>();

        public static Dictionary<int, recordContentSignal> AllRecordContentSignalForSBM44 = new Dictionary<int, recordContentSignal>();

        /// <summary>
        /// This stays null until some caller assigns a manager.
        /// </summary>
        public static SerialPortManager SpManager;

        public static int totalRecords;

        #endregion

        #region Public Properties

        public static StringBuilder LogContent = new StringBuilder();

        // writing log into file
        public static bool WriteLog = true;

        /// <summary>
        /// Until assigned, this and currentDevice hold their zero members, BloodPressure and SBM44.
        /// </summary>
        public static Enums.Enums.DeviceClass currentDeviceClass;

        public static Enums.Enums.DeviceName currentDevice;

        public static GL32Signal Gl32Signal = new GL32Signal();

        public static GL32ActualData Gl32data = new GL32ActualData();

        public static string finalPort = string.Empty;

        public static UsbHidPort usb = new UsbHidPort();

        //set application base path to the application startup path if the database is found there, otherwise to the local application data folder
        public static string applicationBasePath = File.Exists(Application.StartupPath + @"\Database\Belrilin.mdb") ? Application.StartupPath + @"\" : new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)).FullName + @"\HealthCoach\";

        #endregion
    }
}
