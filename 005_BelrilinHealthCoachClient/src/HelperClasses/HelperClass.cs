/*
 * Checks for missing device drivers and opens an install dialog, loads settings, medications, user
 * devices, lookup data and resource strings from services into static GeneralDeclaration fields,
 * and builds the online-storage tooltip. It also moves the date range, sets the rest indicator,
 * checks internet state and prepares the per-user Access database. Most methods share state only
 * through GeneralDeclaration, so some must run in order. SelectMedicationForAllUsers fills the
 * all-users lists that SelectMedicationAndMedicationRefByPatientId filters. ResetDefaultSettings
 * writes defaults and then reloads them through SelectSettingsForAllUsers. CheckForMissingDrivers
 * passes only one error code on to ShowMissingDriverInfo.
 */
using DataMigration;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.RemoveHVCertificate;
using Belrilin.HealthCoach.Service;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using Telerik.Windows.Controls;
using Microsoft.Win32;
using Devices = Belrilin.HealthCoach.Core.Enums.Devices;

namespace Belrilin.HealthCoach.Client.HelperClasses
{
    public class HelperClass
    {
        #region Data Members Declaration

        /// <summary>
        /// Each method that uses this field assigns a new PatientService to it first, so its value
        /// is whatever the most recent call created.
        /// </summary>
        public PatientService patientService;
        /// <summary>
        /// P/Invoke into wininet; the API writes connection flags through the ref argument and
        /// returns whether a connection exists, and only that return value is used by
        /// IsConnectedToInternet.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState", CharSet = CharSet.Auto)]
        private extern static bool InternetGetConnectedState(ref ConnectionState lpdwFlags, int dwReserved);

        #endregion Data Members Declaration

        #region Public Method(s)

        /// <summary>
        /// Shows the missing driver information.
        /// </summary>
        /// <param name="selectedDeviceClass">The selected device class.</param>
        public void ShowMissingDriverInfo(DeviceClassName selectedDeviceClass)
        {
            string driverName = string.Empty;
            string driverPath = string.Empty;
            // Collects the device names listed for the one driver entry shown in the dialog.
            List<string> deviceNames = new List<string>();

            List<Devices> devicesIDs = new List<Devices>();
            // Only Glucose and BloodPressure set a driver; for any other class both branches are
            // skipped and driverName and driverPath stay empty strings when passed on below.
            if (selectedDeviceClass == DeviceClassName.Glucose)
            {
                UserDevices _selectedDevice;

                // Only the GL32 device counts for glucose, and only when the current user has
                // it selected. Otherwise no driver check or dialog happens.
                _selectedDevice = GeneralDeclaration.UserDevicesForCurrentUser.Where(d => d.DeviceName == Devices.GL32.ToString() && d.IsSelected).FirstOrDefault();
                // No selected GL32 means the method returns before any driver check, so no dialog
                // can appear.
                if (_selectedDevice != null)
                {
                    deviceNames.Add(Devices.GL32.ToString());
                    driverName = GeneralDeclaration.GLDriverName;
                    // The path is built by plain concatenation with no separator before "drivers",
                    // so it only resolves if CommonApplicationDataPath already ends with one.
                    driverPath = GeneralDeclaration.CommonApplicationDataPath + "drivers\\" + GeneralDeclaration.gldriverFileName;
                }
                else
                {
                    return;
                }
            }
            else if (selectedDeviceClass == DeviceClassName.BloodPressure)
            {
                List<string> selectedDevice;

                // All selected blood-pressure devices except the BM70 share one driver, so their
                // names are shown together in a single dialog entry.
                selectedDevice = GeneralDeclaration.UserDevicesForCurrentUser.Where(d => d.DeviceClassId == Convert.ToInt32(DeviceClassName.BloodPressure) && d.DeviceName != Devices.BM70.ToString() && d.IsSelected).Select(d => d.DeviceName).ToList();
                // An empty result returns early, so the dialog is never shown with an empty device
                // list for this class.
                if (selectedDevice != null && selectedDevice.Any())
                {
                    foreach (string item in selectedDevice)
                    {
                        deviceNames.Add(item);
                    }

                    driverName = GeneralDeclaration.BMDriverName;
                    driverPath = GeneralDeclaration.CommonApplicationDataPath + "drivers\\" + GeneralDeclaration.bpdriverFileName;
                }
                else
                {
                    return;
                }
            }

            // The dialog appears only when the named driver is reported as not installed; an
            // installed driver ends the method silently.
            bool isAvailable = HelperMethods.CheckIfDeviceDriversInstalled(driverName);
            if (!isAvailable)
            {
                // A single DriverInformation entry is built, holding every collected device name
                // with the one shared driver name and path.
                DriverInformation missingDriverInfo = new DriverInformation();
                missingDriverInfo.DeviceName = new List<string>();

                foreach (string item in deviceNames)
                    missingDriverInfo.DeviceName.Add(item);
                missingDriverInfo.DriverPath = driverPath;
                missingDriverInfo.DriverName = driverName;

                // The dialog's missingDrivers list is assigned and filled before FillData is
                // called, and ShowDialog comes last.
                chInstallMissingDrivers chInstallMissingDrivers = new chInstallMissingDrivers();
                chInstallMissingDrivers.missingDrivers = new List<DriverInformation>();
                chInstallMissingDrivers.missingDrivers.Add(missingDriverInfo);
                chInstallMissingDrivers.FillData();
                chInstallMissingDrivers.ShowDialog();
            }
        }

        /// <summary>
        /// Shows the missing driver information on check change.
        /// </summary>
        /// <param name="selectedDeviceClass">The selected device class.</param>
        /// <param name="deviceID">The device identifier.</param>
        public void ShowMissingDriverInfoOnCheckChange(DeviceClassName selectedDeviceClass, int deviceID = 0)
        {
            // Unlike ShowMissingDriverInfo, this path does not read UserDevicesForCurrentUser; the
            // caller decides which device was just checked.
            string driverName = string.Empty;
            string driverPath = string.Empty;
            List<string> deviceNames = new List<string>();
            List<Devices> devicesIDs = new List<Devices>();
            if (selectedDeviceClass == DeviceClassName.Glucose)
            {
                // Glucose always names GL32 regardless of deviceID.
                deviceNames.Add(Devices.GL32.ToString());
                driverName = GeneralDeclaration.GLDriverName;
                driverPath = GeneralDeclaration.CommonApplicationDataPath + "drivers\\" + GeneralDeclaration.gldriverFileName;
            }
            else if (selectedDeviceClass == DeviceClassName.BloodPressure)
            {
                // deviceID is turned into a Devices value by number. Enum.ToString gives the
                // member name when one has that value, otherwise the digits themselves, so an
                // undefined ID such as 999 is listed as "999".
                Devices enumDeviceId = (Devices)Enum.ToObject(typeof(Devices), deviceID);
                deviceNames.Add(enumDeviceId.ToString());
                driverName = GeneralDeclaration.BMDriverName;
                driverPath = GeneralDeclaration.CommonApplicationDataPath + "drivers\\" + GeneralDeclaration.bpdriverFileName;
            }

            // Same check and dialog as ShowMissingDriverInfo; any class other than Glucose or
            // BloodPressure reaches here with empty driver name and path.
            bool isAvailable = HelperMethods.CheckIfDeviceDriversInstalled(driverName);
            if (!isAvailable)
            {
                DriverInformation missingDriverInfo = new DriverInformation();
                missingDriverInfo.DeviceName = new List<string>();
                foreach (string item in deviceNames)
                    missingDriverInfo.DeviceName.Add(item);
                missingDriverInfo.DriverPath = driverPath;
                missingDriverInfo.DriverName = driverName;

                chInstallMissingDrivers chInstallMissingDrivers = new chInstallMissingDrivers();
                chInstallMissingDrivers.missingDrivers = new List<DriverInformation>();
                chInstallMissingDrivers.missingDrivers.Add(missingDriverInfo);
                chInstallMissingDrivers.FillData();
                chInstallMissingDrivers.ShowDialog();
            }
        }

        /// <summary>
        /// Checks for missing drivers.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="selectedDeviceClass">The selected device class.</param>
        public void CheckForMissingDrivers(ConnectionErrorCode errorCode, DeviceClassName selectedDeviceClass)
        {
            // Any other error code returns without checking drivers.
            if (errorCode == ConnectionErrorCode.NoDeviceDriverDetected)
                ShowMissingDriverInfo(selectedDeviceClass);
        }

        /// <summary>
        /// Checks if medication exists for current user.
        /// </summary>
        /// <returns></returns>
        public bool CheckIfMedicationExistsForCurrentUser()
        {
            // Reports false when the current user's medication list is null or empty, so callers
            // need no null check of their own.
            if (GeneralDeclaration.masterMedicationsForCurrentUser != null && GeneralDeclaration.masterMedicationsForCurrentUser.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Selects settings for all users.
        /// </summary>
        public void SelectSettingsForAllUsers()
        {
            // The new empty list is immediately replaced by the service result, so the stored list
            // is the one the service returns.
            GeneralDeclaration.GlucoseSettingsForAllUsers = new List<GlucoseSettings>();
            patientService = new PatientService();
            GeneralDeclaration.GlucoseSettingsForAllUsers = patientService.SelectAllGlucoseSettings();

            //DeviceClassDurations and ActivitySensors

            GeneralDeclaration.DurationSettingsForAllUsers = new List<DeviceClassDurationSettings>();
            // Durations are copied into a fresh list with AddRange, which throws
            // ArgumentNullException if the service returns null; the other two settings store the
            // returned list directly.
            GeneralDeclaration.DurationSettingsForAllUsers.AddRange(patientService.GetAllDeviceDurationSettings());

            GeneralDeclaration.ASSettingsForAllUsers = new List<ASSettings>();
            GeneralDeclaration.ASSettingsForAllUsers = patientService.SelectAllActivitySensorSettings();
        }

        /// <summary>
        /// Resets the default settings.
        /// </summary>
        /// <param name="patientId">The patient identifier.</param>
        /// <param name="settings">The settings.</param>
        public void ResetDefaultSettings(int patientId, ResetSettings settings)
        {
            // Writes default settings through the service and then reloads the cached all-users
            // settings.
            patientService = new PatientService();

            GlucoseSettings glucoseSettings;
            List<DeviceClassDurationSettings> deviceClassDurations;
            switch (settings)
            {
                // Glucose reset writes both the default glucose levels and the glucose
                // device-class durations.
                case ResetSettings.GlucoseSettings:
                    //Glucose level settings
                    glucoseSettings = GeneralMethods.CreateDefaultGlucoseSettings();

                    //Device class durations
                    deviceClassDurations = new List<DeviceClassDurationSettings>();
                    deviceClassDurations.AddRange(GeneralMethods.CreateDefaultDeviceClassDurationForGlucose());

                    patientService.UpdateGlucoseSettings(glucoseSettings);
                    patientService.UpdateDeviceDurations(deviceClassDurations);
                    break;

                // Blood-pressure reset writes only durations; glucose level settings are left as
                // they are.
                case ResetSettings.BPDurationSettings:
                    //Device class durations
                    deviceClassDurations = new List<DeviceClassDurationSettings>();
                    deviceClassDurations.AddRange(GeneralMethods.CreateDefaultDeviceClassDurationForBloodPresure());

                    patientService.UpdateDeviceDurations(deviceClassDurations);
                    break;

                // AllSettings combines both duration sets into one list, so UpdateDeviceDurations
                // is called once with glucose and blood-pressure defaults together.
                case ResetSettings.AllSettings:
                    //Glucose level settings
                    glucoseSettings = GeneralMethods.CreateDefaultGlucoseSettings();

                    //DCDur settings
                    deviceClassDurations = new List<DeviceClassDurationSettings>();
                    deviceClassDurations.AddRange(GeneralMethods.CreateDefaultDeviceClassDurationForGlucose());
                    deviceClassDurations.AddRange(GeneralMethods.CreateDefaultDeviceClassDurationForBloodPresure());


                    patientService.UpdateGlucoseSettings(glucoseSettings);
                    patientService.UpdateDeviceDurations(deviceClassDurations);
                    break;
            }
            // Runs for every settings value, including ones that match no case, so the
            // GeneralDeclaration caches are refreshed after any write.
            SelectSettingsForAllUsers();
        }

        /// <summary>
        /// Gets the user devices for all users.
        /// </summary>
        public void GetUserDevicesForAllUsers()
        {
            // To select all the userdevices for all the settings medicines
            patientService = new PatientService();
            // Clear empties the old list object before the reference is replaced, so any other
            // holder of that list sees it empty. AllUserDevices must not be null here.
            GeneralDeclaration.AllUserDevices.Clear();
            GeneralDeclaration.AllUserDevices = patientService.GetAllUserDevices();
        }

        /// <summary>
        /// Get the Resource Dictionary values
        /// </summary>
        public void GetResourceDictionaryValues()
        {
            // Copies localized strings from application resources into static fields once. A later
            // change to the resources is not picked up until this runs again. A missing key
            // returns null from the indexer, and the ToString call then throws.
            GeneralDeclaration.GlucoseSugarLevelHigh = Application.Current.Resources["Glucose_SugarLevel_High"].ToString();
            GeneralDeclaration.GlucoseSugarLevelLow = Application.Current.Resources["Glucose_SugarLevel_Low"].ToString();
            GeneralDeclaration.ImageToolTipForSavedData = Application.Current.Resources["ScaleAllUserTransferredData_TTip_DataSaved"].ToString();
            GeneralDeclaration.ImageToolTipForViewDetails = Application.Current.Resources["ScaleAllUserTransferredData_TTip_ViewDetails"].ToString();
            GeneralDeclaration.ToolTipForManuallyAdded = Application.Current.Resources["Analysis_ToolTip_ManuallyAdded"].ToString();
            GeneralDeclaration.ToolTipForManuallyUpdated = Application.Current.Resources["Analysis_ToolTip_ManuallyUpdated"].ToString();
            GeneralDeclaration.DisplayStringForMorning = Application.Current.Resources["PatientDetail_CHK_Morning"].ToString();
            GeneralDeclaration.DisplayStringForDayTime = Application.Current.Resources["PatientDetail_CHK_Daytime"].ToString();
            GeneralDeclaration.DisplayStringForEvening = Application.Current.Resources["PatientDetail_CHK_Evening"].ToString();
            GeneralDeclaration.DisplayStringForNight = Application.Current.Resources["PatientDetail_CHK_Night"].ToString();
            GeneralDeclaration.Grade1Legend = Application.Current.Resources["DistributedAnalysis_LegendName_Grade1"].ToString();
            GeneralDeclaration.Grade2Legend = Application.Current.Resources["DistributedAnalysis_LegendName_Grade2"].ToString();
            GeneralDeclaration.Grade3Legend = Application.Current.Resources["DistributedAnalysis_LegendName_Grade3"].ToString();
            GeneralDeclaration.HighNormalLegend = Application.Current.Resources["DistributedAnalysis_LegendName_HighNormal"].ToString();
            GeneralDeclaration.NormalLegend = Application.Current.Resources["DistributedAnalysis_LegendName_Normal"].ToString();
            GeneralDeclaration.OptimalLegend = Application.Current.Resources["DistributedAnalysis_LegendName_Optimal"].ToString();
        }

        /// <summary>
        /// Gets the tool tip for oniline storage.
        /// </summary>
        /// <param name="onlineStorage">The online storage.</param>
        /// <param name="Emailid">The emailid.</param>
        /// <returns></returns>
        internal static string GetToolTipForOnilineStorage(string onlineStorage, string Emailid)
        {
            // The base HealthVault tooltip text is always the start of the result; extra text is
            // appended only for HealthVault storage.
            string toolTipText = Application.Current.Resources["MainWindow_TT_HealthVault"].ToString();
            if (onlineStorage == OnlineStorage.HealthVault.ToString())
            {
                string text;

                // Reads the email from currentPatientDetails rather than from a parameter, so
                // currentPatientDetails must be set before this is called.
                if (!string.IsNullOrEmpty(GeneralDeclaration.currentPatientDetails.HV_Email))
                {
                    text = Application.Current.Resources["Glucose_TIP_HealthVault1"].ToString();
                    // Placeholders are swapped for line breaks and values; for example
                    // "Sync[val]Visit [val1]" becomes "Sync", a newline, then "Visit " followed by
                    // the ShellUrl setting.
                    text = text.Replace("[val2]", "\n");
                    text = text.Replace("[val3]", GeneralDeclaration.currentPatientDetails.HV_Email);
                }
                else
                {
                    text = Application.Current.Resources["Glucose_TIP_HealthVault2"].ToString();
                }

                text = text.Replace("[val]", "\n");
                // ShellUrl must exist in appSettings; a missing entry returns null and ToString
                // throws.
                text = text.Replace("[val1]", ConfigurationManager.AppSettings["ShellUrl"].ToString());

                toolTipText = toolTipText + text;
            }
            else
            {
                // For any other storage value only the main window's cursor is reset, and the base
                // tooltip text is returned unchanged.
                App.mainWindow.Cursor = Cursors.Arrow;
            }

            return toolTipText;
        }

        /// <summary>
        /// Refreshes three lookup caches; the two detail sets are loaded for the current
        /// application culture, the master set without one.
        /// </summary>
        internal static void GetLookupDetails()
        {
            CommonService commonService = new CommonService();
            GeneralDeclaration.lstLookupDetails = commonService.GetAllLookupDetails(GeneralDeclaration.CurrentAppCulture);
            GeneralDeclaration.allLookupDetailsData = commonService.GetLookupDetails(GeneralDeclaration.CurrentAppCulture);
            GeneralDeclaration.allLookupMasterData = commonService.GetAllLookupMaster();
        }

        /// <summary>
        /// Sets the date.
        /// </summary>
        /// <param name="currentSelectedDevice">The current selected device.</param>
        public static void SetDate(DeviceClassName currentSelectedDevice)
        {
            // dateData stays null for any device class not handled below, which makes the method
            // do nothing.
            List<DateTime> dateData = null;
            if (currentSelectedDevice.Equals(DeviceClassName.BloodPressure))
            {
                dateData = new List<DateTime>();
                MeasurementsService measurements = new MeasurementsService();
                dateData.AddRange(measurements.SelectMeasurementDatesByPatientId(GeneralDeclaration.currentSelectedPatientId, true));
            }
            else if (currentSelectedDevice.Equals(DeviceClassName.Scale))
            {
                dateData = new List<DateTime>();
                ScaleMeasurementService scaleMeasurements = new ScaleMeasurementService();
                dateData.AddRange(scaleMeasurements.GetAllScaleMeasurementDatesByPatientId(GeneralDeclaration.currentSelectedPatientId, true));
            }
            else if (currentSelectedDevice.Equals(DeviceClassName.Glucose))
            {
                dateData = new List<DateTime>();
                GlucoseMeasurementService glucoseMeasurements = new GlucoseMeasurementService();
                dateData.AddRange(glucoseMeasurements.GetAllGlucoseMeasurementDateByPatientId(GeneralDeclaration.currentSelectedPatientId, true));
            }
            else if (currentSelectedDevice.Equals(DeviceClassName.ActivitySensor))
            {
                dateData = new List<DateTime>();
                ASMeasurementService aSMeasurement = new ASMeasurementService();
                dateData.AddRange(aSMeasurement.GetAllASMeasurementDatesByPatientID(GeneralDeclaration.currentSelectedPatientId, true));
            }

            if (dateData != null && dateData.Count > 0)
            {
                // When the current FromDate is later than the first date returned, the range is
                // moved. ToDate becomes that date, FromDate is recomputed from it with iDays, and
                // the search criteria switch to SelectDate. If FromDate is not later, the range is
                // kept.
                if (GeneralDeclaration.FromDate > dateData.First())
                {
                    GeneralDeclaration.dateSearchCriteria = DateSearchCriteria.SelectDate.ToString();

                    GeneralDeclaration.ToDate = dateData.First();
                    GeneralDeclaration.FromDate = HelperMethods.GetFromDate(GeneralDeclaration.iDays, GeneralDeclaration.ToDate);
                    // The date-range control is hidden after the range moves.
                    App.ShowHideDateRange(false);
                }
            }
        }

        /// <summary>
        /// Selects the medication for all users.
        /// </summary>
        public void SelectMedicationForAllUsers(MedicationDataType medicationType)
        {
            MedicationService medicationService = new MedicationService();
            // All reloads both caches; Medication or MedicationRef reloads only its own list, and
            // any other value changes nothing.
            switch (medicationType)
            {
                case MedicationDataType.All:
                    GeneralDeclaration.medicationsForAllUsers = medicationService.SelectAllMedication();
                    GeneralDeclaration.measurementMedicationRefForAllUsers = medicationService.SelectMeasurementMedicationRefs();
                    break;

                case MedicationDataType.Medication:
                    GeneralDeclaration.medicationsForAllUsers = medicationService.SelectAllMedication();

                    break;
                case MedicationDataType.MedicationRef:
                    GeneralDeclaration.measurementMedicationRefForAllUsers = medicationService.SelectMeasurementMedicationRefs();

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Selects the medication and medication reference by patient identifier.
        /// </summary>
        /// <param name="patientId">The patient identifier.</param>
        public void SelectMedicationAndMedicationRefByPatientId(int patientId)
        {
            // Both all-users lists must already be loaded, for example by
            // SelectMedicationForAllUsers with All, or Where throws on null. A patient with no
            // entries gets empty lists, and CheckIfMedicationExistsForCurrentUser then returns
            // false.
            GeneralDeclaration.masterMedicationsForCurrentUser = GeneralDeclaration.medicationsForAllUsers.Where(d => d.PatientId == patientId).ToList();
            GeneralDeclaration.measurementMedicationRefForCurrentUser = GeneralDeclaration.measurementMedicationRefForAllUsers.Where(d => d.PatientId == patientId).ToList();
        }

        /// <summary>
        /// Shows the rest indicator.
        /// </summary>
        /// <param name="measurements">The measurements.</param>
        public void ShowRestIndicator(List<Measurements> measurements)
        {
            // Reset first so a missing patient or a non-Advanced user always leaves the indicator
            // off.
            GeneralDeclaration.IsRestIndicatorShow = false;
            if (GeneralDeclaration.currentPatientDetails != null && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Because && binds tighter than ||, a measurement counts when its DeviceId is set
                // and equals the BM70 value, or when it was added manually. One match is enough,
                // and measurements must not be null.
                GeneralDeclaration.IsRestIndicatorShow = measurements.Where(m => (m.DeviceId != null && m.DeviceId == Convert.ToInt32(Devices.BM70) || m.IsAddedManually)).ToList().Count > 0 ? true : false;
            }
        }

        /// <summary>
        /// Determines whether [is connected to internet].
        /// </summary>
        /// <returns>
        /// If internet is connected returns true else false
        /// </returns>
        public bool IsConnectedToInternet()
        {
            ConnectionState state = ConnectionState.Open;
            // The API's bool is turned into "True" or "False" by ToString before
            // HelperMethods.ConvertToBoolean produces the result.
            return HelperMethods.ConvertToBoolean(InternetGetConnectedState(ref state, 0).ToString());
        }

        /// <summary>
        /// Data MIgration For the Current User
        /// </summary>
        public void DataMigrationForCurrentUser()
        {
            // The per-user Database folder must exist before ExportAccessData and ReplaceDatabase
            // use localDataBasePath.
            if (!Directory.Exists(GeneralDeclaration.LocalApplicationDataPath + "Database"))
                Directory.CreateDirectory(GeneralDeclaration.LocalApplicationDataPath + "Database");

            // Temp is deleted recursively and recreated, so the File.Copy into it cannot hit an
            // existing Belrilin.mdb. Without this, a run left over from before would make the copy
            // throw.
            if (Directory.Exists(GeneralDeclaration.LocalApplicationDataPath + "Temp"))
                Directory.Delete(GeneralDeclaration.LocalApplicationDataPath + "Temp", true);
            Directory.CreateDirectory(GeneralDeclaration.LocalApplicationDataPath + "Temp");

            // The working copy lives in Temp, while localDataBasePath is the user's own database
            // file.
            string tempPath = GeneralDeclaration.LocalApplicationDataPath + "Temp" + "\\Belrilin.mdb";
            string localDataBasePath = GeneralDeclaration.LocalApplicationDataPath + "Database" + "\\Belrilin.mdb";

            // Copies the shared database into Temp; this throws if the shared Belrilin.mdb is
            // missing.
            File.Copy(GeneralDeclaration.CommonApplicationDataPath + "Database" + "\\Belrilin.mdb", tempPath);

            string sourcePath = string.Empty;

            // sourcePath stays empty when the user has no local database yet, and otherwise points
            // at it, so both cases are passed the same way.
            if (File.Exists(localDataBasePath))
                sourcePath = localDataBasePath;
            DataMigrationRepository obj = new DataMigrationRepository();
            // Export runs with the current thread culture and the fixed mode string
            // "DataMigrationMode", before the database is replaced.
            obj.ExportAccessData(Thread.CurrentThread.CurrentCulture, sourcePath, localDataBasePath, tempPath, "DataMigrationMode");
            // OpenSubKey returns null when the key does not exist, which the check below uses to
            // skip reading values.
            RegistryKey regKeyAppRoot = Registry.CurrentUser.OpenSubKey("Software\\SELTETIA\\EasyFit\\EFS", false);
            string key = string.Empty;
            if (regKeyAppRoot != null)
            {
                if (regKeyAppRoot.ValueCount > 0)
                {
                    string[] keys = regKeyAppRoot.GetValueNames();
                    foreach (string item in keys)
                    {
                        key = item;
                        key = Convert.ToString(regKeyAppRoot.GetValue(key));
                    }
                }
            }
            // Called after the export with the same three paths, so it sees the result of
            // ExportAccessData.
            obj.ReplaceDatabase(localDataBasePath, tempPath, sourcePath);
        }

        /// <summary>
        /// Copy Data Base For Current User
        /// </summary>
        public void CopyDataBaseForCurrentUser()
        {
            // Copies the shared database to the per-user location. File.Copy is called without
            // overwrite, so it throws if the user already has a local Belrilin.mdb. It also throws
            // if the shared file is missing.
            if (!Directory.Exists(GeneralDeclaration.LocalApplicationDataPath + "Database"))
                Directory.CreateDirectory(GeneralDeclaration.LocalApplicationDataPath + "Database");

            // Both paths point at a file named Belrilin.mdb; only the base folder differs,
            // per-user versus shared.
            string localDataBasePath = GeneralDeclaration.LocalApplicationDataPath + "Database" + "\\Belrilin.mdb";
            string commonDataBasePath = GeneralDeclaration.CommonApplicationDataPath + "Database" + "\\Belrilin.mdb";
            File.Copy(commonDataBasePath, localDataBasePath);
        }

        #endregion Public Method(s)
    }
}
