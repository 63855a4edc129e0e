/*
 * Replays the client's start-up, user-creation and user-switch calls so that tests run against the
 * same GeneralDeclaration state the screens use. Start refills every all-users cache from the
 * services. Select runs Start and then narrows those caches to one patient. AddUser and
 * ChooseDevices write to the store and end with Select, so the caches always reflect what they
 * just saved. Tests rely on this order: a user must be added or selected before any helper that
 * reads the current-user caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using Devices = Belrilin.HealthCoach.Core.Enums.Devices;
using UserInRole = Belrilin.HealthCoach.Core.Entity.UserInRole;

namespace HealthCoach.Tests.Service
{
    // The service calls the client's start-up, profile page and header make, in their order.
    static class Screen
    {
        // App.OnStartup: the settings and the caches of every user's settings, devices and medication.
        public static void Start()
        {
            // Every call reloads all caches from the store, so state mutated by an earlier test or
            // step is replaced.
            GeneralDeclaration.settings = new SettingsService().SelectSettings();
            PatientService patients = new PatientService();
            GeneralDeclaration.AllDevices = patients.GetAllDevices();
            GeneralDeclaration.GlucoseSettingsForAllUsers = patients.SelectAllGlucoseSettings();
            GeneralDeclaration.DurationSettingsForAllUsers = patients.GetAllDeviceDurationSettings();
            GeneralDeclaration.ASSettingsForAllUsers = patients.SelectAllActivitySensorSettings();
            GeneralDeclaration.AllUserDevices = patients.GetAllUserDevices();
            GeneralDeclaration.medicationsForAllUsers = new MedicationService().SelectAllMedication();
            GeneralDeclaration.measurementMedicationRefForAllUsers = new MedicationService().SelectMeasurementMedicationRefs();
            // The blood pressure search slots are a fixed list of four periods. The glucose slots
            // below take every value of the GlucoseTimeBlocks enum.
            GeneralDeclaration.bloodPresureSearchTimeSlots = new List<TimePeriod> { TimePeriod.Morning, TimePeriod.Daytime, TimePeriod.Evening, TimePeriod.Night };
            GeneralDeclaration.glucoseSearchTimeSlots = Enum.GetValues(typeof(GlucoseTimeBlocks)).Cast<GlucoseTimeBlocks>().ToList();
        }

        // ucUser.AddNewUser and Save: a new profile with the default settings, then its roles.
        public static int AddUser(string firstName, string userLevel = "Basic", HVOnlineStorage region = null, DateTime? dob = null)
        {
            Start();
            // No user is current while the new profile is being inserted.
            GeneralDeclaration.currentSelectedPatientId = -1;
            // Role 1 is stored selected and role 2 unselected. The height of 5 ft 10 in is what
            // later BMI checks compute against.
            Patient patient = new Patient
            {
                PatientNo = "0", FirstName = firstName, LastName = "Service", DOB = dob ?? new DateTime(1970, 5, 1), HouseNumber = "", Street = "", City = "",
                State = "", Country = "", Telephone1 = "", Telephone2 = "", Zipcode = "", Gender = 1, HeightCm = 178, HeightFeet = 5, HeightInch = 10,
                Password = "", UserLevel = userLevel, OnlineStorage = "None", Unit = 0,
                UserRoles = new List<UserInRole> { new UserInRole { RoleId = 1, IsSelected = true }, new UserInRole { RoleId = 2, IsSelected = false } },
            };
            // One list holds both the blood pressure blocks and the glucose blocks, passed to
            // InsertPatient together.
            List<DeviceClassDurationSettings> durations = GeneralMethods.CreateDefaultDeviceClassDurationForBloodPresure();
            durations.AddRange(GeneralMethods.CreateDefaultDeviceClassDurationForGlucose());
            PatientService patients = new PatientService();
            // InsertPatient returns the new patient id. A missing region is replaced by an empty
            // HVOnlineStorage.
            int id = patients.InsertPatient(patient, GeneralMethods.CreateDefaultGlucoseSettings(), durations, GeneralMethods.CreateDefaultASSettings(), region ?? new HVOnlineStorage());
            // Role rows can only carry the patient id after the insert has produced it, so they
            // are saved in a second call.
            patient.UserRoles.ForEach(role => role.PatientId = id);
            patients.InsertUpdateForUserInRole(patient.UserRoles);
            Select(id);
            return id;
        }

        // The header's ValidateAndChangeUser and ChangeUser: the user's details, settings, devices and medication.
        public static void Select(int patientId)
        {
            Start();
            GeneralDeclaration.currentSelectedPatientId = patientId;
            GeneralDeclaration.currentPatientDetails = new PatientService().SelectPatientByID(patientId);
            GeneralDeclaration.patientList = new PatientService().SelectPatientFullName();
            GeneralMethods.GetSettingsAndDevicesForCurrentUser(patientId);
            // The medication and link lists are filtered from the all-user caches that Start just
            // reloaded, so this must follow Start.
            GeneralDeclaration.masterMedicationsForCurrentUser = GeneralDeclaration.medicationsForAllUsers.Where(d => d.PatientId == patientId).ToList();
            GeneralDeclaration.measurementMedicationRefForCurrentUser = GeneralDeclaration.measurementMedicationRefForAllUsers.Where(d => d.PatientId == patientId).ToList();
        }

        // ucUserDeviceSetting.GetUserDevicesToSave: every device, the chosen ones on their slot, the first of each class the default.
        public static void ChooseDevices(int patientId, params Devices[] chosen) => ChooseDevices(patientId, 1, chosen);

        /// <summary>
        /// The params overload without a slot puts every chosen device on slot 1.
        /// </summary>
        public static void ChooseDevices(int patientId, int slot, params Devices[] chosen)
        {
            // Every device in the table gets a row: unchosen ones are saved with IsSelected false
            // and slot 0.
            var devices = new PatientService().GetAllDevices().OrderBy(device => device.DeviceClassId).ToList();
            // The chosen devices are grouped by class, and the first chosen device of each class
            // becomes the default. For example, if two chosen devices share a class, the one
            // listed first is the default. Single throws if a chosen device is not in the table.
            List<int> defaults = chosen.GroupBy(d => devices.Single(x => x.DeviceId == (int)d).DeviceClassId).Select(g => (int)g.First()).ToList();
            List<UserDevices> userDevices = devices.Select(device => new UserDevices
            {
                PatientId = patientId, DeviceId = device.DeviceId, IsSelected = chosen.Contains((Devices)device.DeviceId), IsDefault = defaults.Contains(device.DeviceId),
                UserOnDevice = chosen.Contains((Devices)device.DeviceId) ? slot : 0, UpdatedDate = DateTime.Now, Revision = 0,
            }).ToList();
            new PatientService().UserDevicesInsertUpdate(userDevices);
            // The reload makes the new selection visible in the current-user device caches.
            Select(patientId);
        }
    }
}
