/*
 * Sets up one temporary data folder that every test class in the "Database" collection shares, and
 * points the program's static settings at it. The constructor creates the folder with a Database
 * subfolder and fills the GeneralDeclaration statics that data code reads: the data path, the
 * culture, a current "Basic" patient and an empty list of duration settings. Dispose removes the
 * whole folder. AddPatient stores a patient the way the client does, and Window reads back the id
 * of one of that patient's stored time windows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Data;
using Xunit;

// The program keeps its state in statics (GeneralDeclaration): its tests run one at a time, as its jobs do.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HealthCoach.Tests.Data
{
    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }

    // A fresh Belrilin.mdb, built from the schema script in a temporary folder at first use.
    public sealed class DatabaseFixture : IDisposable
    {
        /// <summary>
        /// The Guid in "N" form gives each fixture its own folder. The trailing "/" lets "Database"
        /// be appended directly to the path, both here and wherever LocalApplicationDataPath is
        /// concatenated.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "HealthCoachData" + Guid.NewGuid().ToString("N")) + "/";

        public DatabaseFixture()
        {
            Directory.CreateDirectory(folder + "Database");
            GeneralDeclaration.LocalApplicationDataPath = folder;
            GeneralDeclaration.UserMachineCultureInfo = Thread.CurrentThread.CurrentCulture;
            // Data code can read the current patient and the duration settings before any test
            // sets them, so both are given non-null values up front.
            GeneralDeclaration.currentPatientDetails = new Patient { UserLevel = "Basic" };
            GeneralDeclaration.DurationSettingsForCurrentUser = new List<DeviceClassDurationSettings>();
        }

        public void Dispose()
        {
            // The delete is recursive, so the Database subfolder goes too, along with everything
            // the tests wrote into it.
            Directory.Delete(folder, true);
        }

        // A patient as PatientService.InsertPatient stores one: the row, then glucose settings and
        // the blood-pressure and glucose time windows under its new id.
        public static int AddPatient(string firstName, byte[] profileImage = null)
        {
            UserRepository users = new UserRepository();
            int id = users.InsertPatient(new Patient
            {
                PatientNo = "", FirstName = firstName, LastName = "Tester", HouseNumber = "", Street = "", City = "", State = "",
                Country = "", Telephone1 = "", Telephone2 = "", Zipcode = "", HeightCm = 170, HeightFeet = 5, HeightInch = 7,
                Gender = 1, Password = "", UserLevel = "Basic", OnlineStorage = "None", ProfileImage = profileImage,
            });
            users.InsertGlucoseSettings(new GlucoseSettings { PatientId = id, DisplayUnit = "mg_dL", TargetStartValue_mgdl = 110, TargetEndValue_mgdl = 160, TargetStartValue_mmol = 6.0m, TargetEndValue_mmol = 8.8m });
            List<DeviceClassDurationSettings> windows = new List<DeviceClassDurationSettings>();
            // Two device classes times four durations gives eight windows. Each one runs from
            // 05:00 to 09:00 on the date 1/1/1.
            foreach (int deviceClass in new[] { 1, 2 })
                foreach (string duration in new[] { "Morning", "Daytime", "Evening", "Night" })
                    windows.Add(new DeviceClassDurationSettings { PatientId = id, DeviceClassId = deviceClass, Duration = duration, StartTime = new DateTime(1, 1, 1, 5, 0, 0), EndTime = new DateTime(1, 1, 1, 9, 0, 0) });
            users.InsertDeviceDuration(windows);
            return id;
        }

        public static int Window(int patientId, int deviceClass)
        {
            // Indexing with [0] throws if the patient has no window for that class. Which window
            // comes first depends on the order the repository returns them in.
            return new UserRepository().GetDeviceDurationSettingsByPatientIDAndDeviceClassId(patientId, deviceClass)[0].DeviceClassDurationSettingID;
        }
    }
}
