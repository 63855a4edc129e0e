using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.HealthCoach.Data;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Devices = Belrilin.HealthCoach.Core.Entity.Devices;
using UserInRole = Belrilin.HealthCoach.Core.Entity.UserInRole;
using Belrilin.HealthCoach.Core;
using Belrilin.DeviceCommunicator.SupportLib;
using System.IO;


namespace Belrilin.HealthCoach.Service
{
    /// <summary>
    /// Patient Service
    /// </summary>
    public class PatientService
    {
        #region Private Member
        /// <summary>
        /// A single repository instance is shared by every call on this service object.
        /// </summary>
        UserRepository userRepository = new UserRepository();
        #endregion

        #region Public Methods

        /// <summary>
        /// Select all patients Service Called
        /// </summary>
        /// <returns>list of patients</returns>
        public List<Patient> SelectPatient()
        {
            return userRepository.SelectPatient();
        }

        /// <summary>
        /// Select Patient By ID Service Called
        /// </summary>
        /// <param name="patientId">Patient ID</param>
        /// <returns>Patient Details Object</returns>
        public Patient SelectPatientByID(int patientId)
        {
            return userRepository.SelectPatientByID(patientId);
        }

        /// <summary>
        /// Select all patients with their full names
        /// </summary>
        /// <returns>list of patients</returns>
        public List<Patient> SelectPatientFullName()
        {
            return userRepository.SelectPatientFullName();
        }

        /// <summary>
        /// Service Method to patient data
        /// </summary>
        /// <param name="patient">Object of patient to be inserted</param>
        /// <param name="glucoseSettings">Glucose settings of the patient</param>
        /// <param name="deviceClassDurationSettings">Device duration settings of the patient</param>
        /// <param name="activitySensorSettings">Activity sensor settings of the patient</param>
        /// <param name="hvOnlineStorage">HealthVault urls of the selected region</param>
        /// <returns>Unique id of inserted patient</returns>
        public int InsertPatient(Patient patient, GlucoseSettings glucoseSettings, List<DeviceClassDurationSettings> deviceClassDurationSettings, ASSettings activitySensorSettings, HVOnlineStorage hvOnlineStorage)
        {
            // The patient row is written first because every settings record below needs its id; a
            // zero id means the insert did not happen, and then no settings are written and 0 is
            // returned.
            int pId = userRepository.InsertPatient(patient);
            // A new repository is created on each call; only the stored online storage addresses
            // are read from it here.
            SettingsRepository settingRepository = new SettingsRepository();
            if (pId != 0)
            {
                // Every duration setting is stamped with the new id before the list is inserted,
                // so all of them belong to this patient; an empty list simply passes through with
                // none stamped.
                for (int device = 0; device < deviceClassDurationSettings.Count; device++)
                {
                    deviceClassDurationSettings[device].PatientId = pId;
                }
                // The glucose and activity sensor settings passed in are changed in place, so the
                // caller's objects carry the new patient id afterwards.
                glucoseSettings.PatientId = pId;
                activitySensorSettings.PatientID = pId;
                // The ids and counts returned by these inserts are kept but not checked, so a
                // failed settings insert still returns the patient id as success.
                int GlucoseSettingID = userRepository.InsertGlucoseSettings(glucoseSettings);
                int deviceDuration = userRepository.InsertDeviceDuration(deviceClassDurationSettings);
                int AsSettingID = userRepository.InsertActivitySensorSettings(activitySensorSettings);
                // The online storage addresses are application wide rather than per patient: they
                // are written only when both stored addresses are null or empty, so the first
                // patient's region choice sticks and later patients do not overwrite it.
                HVOnlineStorage hvOnlineStorageData = settingRepository.GetHealthVaultURLsOfSelectedRegion();
                int hvStorageID;
                // If either stored address is present, the addresses passed in are ignored.
                if (string.IsNullOrEmpty(hvOnlineStorageData.ShellURL) && string.IsNullOrEmpty(hvOnlineStorageData.HealthServiceURL))
                {
                    //insert the values of healthvault urls based on the region selected
                    hvStorageID = userRepository.UpdateHealthVaultURLsBasedOnSelectedRegion(hvOnlineStorage);
                }
            }
            return pId;
        }

        /// <summary>
        /// Update Patient.
        /// </summary>
        /// <param name="patient">Object of patient to be updated</param>
        /// <returns>Id of updated patient</returns>
        public int UpdatePatient(Patient patient)
        {
            return userRepository.UpdatePatient(patient);
        }

        /// <summary>
        /// Update Patient Password.
        /// </summary>
        /// <param name="patientId">patientId</param>
        /// <param name="password">password</param>
        /// <returns>1 - if success , 0 - if fails</returns>
        public int UpdatePatientPassword(int patientId, string password)
        {
            return userRepository.UpdatePatientPassword(patientId, password);
        }

        /// <summary>
        /// Update Patient Last Access Value.
        /// </summary>
        /// <param name="patientId">patientId</param>        
        /// <returns>1 - if success , 0 - if fails</returns>
        public int UpdatePatientForLastAccess(int patientId)
        {
            return userRepository.UpdatePatientForLastAccess(patientId);
        }

        /// <summary>
        /// Delete Patient
        /// </summary>
        /// <param name="patientID">Patient ID </param>
        /// <returns>1 or 0</returns>
        public int DeletePatient(int patientID)
        {
            return userRepository.DeletePatient(patientID);
        }

        /// <summary>
        /// select Last Accessed Patient
        /// </summary>
        /// <returns>Last Accessed Patients Details</returns>
        public Patient SelectLastAccessedPatient()
        {
            return userRepository.SelectLastAccessedPatient();
        }

        /// <summary>
        /// Check if the patient details are duplicated.
        /// </summary>
        /// <param name="firstName">firstName</param>
        /// <param name="lastName">lastName</param>
        /// <param name="patientId">patientId</param>
        /// <returns>return true if the patient details already exists.</returns>
        public bool CheckIfPatientIsDuplicate(string firstName, string lastName, int patientId = 0)
        {
            // A patient id of 0 means a new patient is being checked; a real id is passed when an
            // existing patient is edited.
            return userRepository.CheckIfPatientIsDuplicate(firstName, lastName, patientId);
        }

        /// <summary>
        /// Gets device list by UserId
        /// </summary>
        /// <param name="patientID">Patient ID</param>
        /// <param name="imageSize">Image Size of Device</param>
        /// <returns>Device/UserDevice List</returns>
        public List<DeviceClasses> GetDefaultUserDevicesByPatientID(int patientID, ImageSize imageSize)
        {
            // Every device class starts with the image name that comes from the class itself, and
            // is only overridden when the patient has a default device of that class.
            List<DeviceClasses> deviceClassses = GetAllDeviceClasses();

            // A patient id of zero or below skips the lookup, so every class keeps its own image;
            // this suits a patient who is not yet saved.
            if (patientID > 0)
            {
                List<Devices> devices = GetAllDevices();
                List<UserDevices> userDevices = userRepository.GetUserDevicesByPatientID(patientID);



                // If the repository returns null for the patient's devices, the class images stay
                // as they are.
                if (userDevices != null)
                {
                    foreach (var deviceClass in deviceClassses)
                    {
                        // Among the patient's default devices in this class, the one with the
                        // lowest user device id wins, so the result does not change when there is
                        // more than one default. The image name is trimmed because the value
                        // appended below must not carry stray spaces. A device whose image name is
                        // null would throw here.
                        string imageName = (from userDevice in userDevices
                                            where (userDevice.IsDefault)
                                           join device in devices on userDevice.DeviceId equals device.DeviceId
                                            where device.DeviceClassId == deviceClass.DeviceClassId
                                            orderby userDevice.UserDeviceId
                                            select device.ImageName.Trim()).ToList().FirstOrDefault();
                        // An empty or missing name keeps the class image instead of blanking it.
                        if (!string.IsNullOrEmpty(imageName))
                            deviceClass.Image = imageName;
                    }
                }
            }

            // This runs for every class whether or not the patient lookup happened, so each image
            // becomes a full path exactly once. Calling it again on the same objects would append
            // the size suffix a second time.
            foreach (DeviceClasses deviceClass in deviceClassses)
            {
                // The size is appended to the bare image name before the path is built, so a name
                // "Scale" with a size "Large" becomes "ScaleLarge" under the WPF image location.
                deviceClass.Image = HelperMethods.GetFullImagePath(deviceClass.Image + imageSize, ImageType.png);
            }
            return deviceClassses;
        }

        /// <summary>
        /// This Method Used for to get the device data.
        /// </summary>
        /// <returns>List of devices</returns>
        public List<Devices> GetAllDevices()
        {
            return userRepository.GetAllDevices();
        }

        /// <summary>
        /// This Method Used for to get the Device Class data.
        /// </summary>
        /// <returns>List of Device Class</returns>
        public List<DeviceClasses> GetAllDeviceClasses()
        {
            return userRepository.GetAllDeviceClasses();
        }

        /// <summary>
        /// Method to get user device by Device Class
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <param name="deviceClassID">Device Class Id</param>
        /// <returns>User Devices Object or Null</returns>
        public List<UserDevices> GetUserDevicesByDeviceClass(int patientId, int deviceClassID)
        {
            return userRepository.GetUserDevicesByDeviceClass(patientId, deviceClassID);
        }

        /// <summary>
        /// Method to fetch all user devices
        /// </summary>
        /// <returns>List of all user devices</returns>
        public List<UserDevices> GetAllUserDevices()
        {
            return userRepository.GetAllUserDevices();
        }

        /// <summary>
        /// Serice Method to get user device by User Id along with defaults
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <param name="deviceClassID">Device Class ID</param>
        /// <returns>List of User Devices or Null</returns>
        public UserDevices GetDefaultUserDeviceByPatientIDForDeviceClasses(int patientId, int deviceClassID)
        {
            return userRepository.GetDefaultUserDeviceByPatientIDForDeviceClasses(patientId, deviceClassID);
        }

        /// <summary>
        /// Service Method to fetches the All Selected User Devices.
        /// </summary>
        /// <returns>List of selected user devices</returns>
        public List<string> GetAllSelectedUserDevices()
        {
            return userRepository.GetAllSelectedUserDevices();
        }

        /// <summary>
        /// Get Users with missing details
        /// </summary>
        /// <returns>List of users</returns>
        public List<Patient> FindUsersWithMissingDetails()
        {
            return userRepository.FindUsersWithMissingDetails();
        }

        /// <summary>
        /// The user device list is passed to the data layer as given, with no checks in this layer.
        /// </summary>
        public int UpdateUserDevice(List<UserDevices> userDevices)
        {

            return userRepository.UpdateUserDevice(userDevices);
        }

        /// <summary>
        /// Service Method to UserDevices Insert and update.
        /// </summary>
        /// <param name="userDevices">List of user devices</param>
        /// <returns>Result of the insert/update</returns>
        public int UserDevicesInsertUpdate(List<UserDevices> userDevices)
        {
            return userRepository.UserDevicesInsertUpdate(userDevices);
        }

        /// <summary>
        /// Gets list of UserDevices by Patient ID.
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <returns>List of user devices</returns>
        public List<UserDevices> GetUserDevicesByPatientIDWithoutDefault(int patientId)
        {
            return userRepository.GetUserDevicesByPatientIDWithoutDefault(patientId);
        }

        /// <summary>
        /// Insert and update for UserInRole Table.
        /// </summary>
        /// <param name="lstUserInRole">List of user roles</param>
        public void InsertUpdateForUserInRole(List<UserInRole> lstUserInRole)
        {
            userRepository.InsertUpdateForUserInRole(lstUserInRole);
        }


        /// <summary>
        /// Insert Device Durations
        /// </summary>
        /// <param name="deviceClassDurationSettings">Object of device durations collection</param>
        /// <returns>1 or -1 </returns>
        public int InsertDeviceDuration(List<DeviceClassDurationSettings> deviceClassDurationSettings)
        {
            return userRepository.InsertDeviceDuration(deviceClassDurationSettings);
        }

        /// <summary>
        /// Update Device Durations
        /// </summary>
        /// <param name="deviceClassDurationSettings">Object of device durations collection</param>
        /// <returns>1 or -1 </returns>
        public int UpdateDeviceDurations(List<DeviceClassDurationSettings> deviceClassDurationSettings)
        {
            return userRepository.UpdateDeviceDurations(deviceClassDurationSettings);
        }

        /// <summary>
        /// Service method to Device Duration Settings
        /// </summary>
        /// <param name="patientID">PatientID</param>
        /// <param name="deviceClassId">DeviceClassId</param>
        /// <returns>Device Duration Settings List</returns>
        public List<DeviceClassDurationSettings> GetDeviceDurationSettingsByPatientIDAndDeviceClassId(int? patientID, int? deviceClassId)
        {
            // Both ids are nullable and are passed on unchanged, so a null filter is left to the
            // repository to interpret.
            return userRepository.GetDeviceDurationSettingsByPatientIDAndDeviceClassId(patientID, deviceClassId);
        }

        /// <summary>
        /// This Method Used for to get the Device Duration Settings Details.
        /// </summary>
        /// <returns>list of Device Duration Settings Details</returns>
        public List<DeviceClassDurationSettings> GetAllDeviceDurationSettings()
        {
            return userRepository.GetAllDeviceDurationSettings();
        }


        /// <summary>
        /// Insert Glucose Settings.
        /// </summary>
        /// <param name="glucoseSettings">Object of glucose settings</param>
        /// <returns>1 or -1</returns>
        public int InsertGlucoseSettings(GlucoseSettings glucoseSettings)
        {

            return userRepository.InsertGlucoseSettings(glucoseSettings);

        }

        /// <summary>
        /// Update Glucose Settings.
        /// </summary>
        /// <param name="glucoseSettings">Object of glucose settings</param>
        /// <returns>1 or -1</returns>
        public int UpdateGlucoseSettings(GlucoseSettings glucoseSettings)
        {
            return userRepository.UpdateGlucoseSettings(glucoseSettings);
        }

        /// <summary>
        /// Select Glucose Settings details
        /// </summary>
        /// <param name="patientId">patientId</param>
        /// <returns>object of Glucose Settings</returns>
        public GlucoseSettings SelectGlucoseSettingsByPatientID(int patientId)
        {
            return userRepository.SelectGlucoseSettingsByPatientID(patientId);
        }

        /// <summary>
        /// This Method Used for to get the Glucose Settings Details.
        /// </summary>
        /// <returns>list of Glucose Settings Details</returns>
        public List<GlucoseSettings> SelectAllGlucoseSettings()
        {
            return userRepository.SelectAllGlucoseSettings();
        }

        /// <summary>
        /// Delete data that are to be backed up
        /// </summary>
        /// <param name="PatientID">Patient ID</param>
        /// <param name="Path">Path where the backup is stored</param>
        /// <returns>1 or 0</returns>
        public int DeleteDataForBackUp(int PatientID, string Path)
        {
            // The path where the backup is stored goes to the data layer together with the patient
            // id.
            return userRepository.DeleteDataForBackUp(PatientID, Path);
        }

        /// <summary>
        /// service Method to read data from backup.
        /// </summary>
        /// <param name="Path">file path</param>
        /// <returns>backup data of the user</returns>
        public string GetBackUpDataOfSingleUser(string Path)
        {
            return userRepository.GetBackUpDataOfSingleUser(Path);
        }

        /// <summary>
        /// method to delete patient who has same firstname and lastname before restoring data
        /// </summary>
        /// <param name="FirstName">patientFirstName</param>
        /// <param name="LastName">LastName</param>
        /// <returns>Number of record deleted.</returns>
        public int DeletePatientForRestoreData(string FirstName, string LastName)
        {
            // Every patient with this first and last name is removed before a restore, so two
            // different people with the same name are both deleted.
            return userRepository.DeletePatientForRestoreData(FirstName, LastName);
        }


        /// <summary>
        /// Update Personal details
        /// </summary>
        /// <param name="patients">Patients with the completed details</param>
        /// <returns>Result of the update</returns>
        public int UpdateMissingDetails(List<Patient> patients)
        {
            return userRepository.UpdateMissingDetails(patients);
        }

        /// <summary>
        /// This Method Used for to get the Activity Sensor Settings Details.
        /// </summary>
        /// <returns>list of Activity Sensor Settings Details</returns>
        public List<ASSettings> SelectAllActivitySensorSettings()
        {
            return userRepository.SelectAllActivitySensorSettings();
        }

        /// <summary>
        /// Select Activity Sensor Settings details
        /// </summary>
        /// <param name="patientId">patientId</param>
        /// <returns>object of Activity Sensor Settings</returns>
        public ASSettings SelectASSettingsByPatientID(int patientId)
        {
            return userRepository.SelectASSettingsByPatientID(patientId);
        }

        /// <summary>
        /// Insert Activity Sensor Settings.
        /// </summary>
        /// <param name="activitySensorSettings">Object of Activity Sensor Settings</param>
        /// <returns>1 or -1</returns>
        public int InsertActivitySensorSettings(ASSettings activitySensorSettings)
        {
            return userRepository.InsertActivitySensorSettings(activitySensorSettings);
        }

        /// <summary>
        /// Update Activity Sensor Settings.
        /// </summary>
        /// <param name="activitySensorSettings">Object of Activity Sensor Settings</param>
        /// <returns>1 or -1</returns>
        public int UpdateActivitySensorSettings(ASSettings activitySensorSettings)
        {
            return userRepository.UpdateActivitySensorSettings(activitySensorSettings);
        }

        /// <summary>
        /// Service method Get Health Vault Information For AllUsers
        /// </summary>
        /// <returns>List of HVRequiredFields</returns>
        public List<HVRequiredFields> GetHealthVaultInformationForAllUsers()
        {
            return userRepository.GetHealthVaultInformationForAllUsers();
        }

        /// <summary>
        /// Service method to get the health vault data of a user by name
        /// </summary>
        /// <param name="FirstName">FirstName</param>
        /// <param name="LastName">LastName</param>
        /// <returns>Object of HVRequiredFields</returns>
        public HVRequiredFields GetHealthVaultDataByFirstNameAndLastName(string FirstName, string LastName)
        {
            return userRepository.GetHealthVaultDataByFirstNameAndLastName(FirstName, LastName);
        }

        /// <summary>
        /// Service method for updating healthVault urls based on the region selected.
        /// </summary>
        /// <param name="hvOnlineStorage">Object of HealthVaultURLs</param>
        /// <returns>1 or -1</returns>
        public int UpdateHealthVaultURLsBasedOnSelectedRegion(HVOnlineStorage hvOnlineStorage)
        {
            return userRepository.UpdateHealthVaultURLsBasedOnSelectedRegion(hvOnlineStorage);
        }
        #endregion
    }
}
