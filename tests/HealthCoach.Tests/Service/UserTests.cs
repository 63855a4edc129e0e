/*
 * Drives the service layer behind startup, user profiles, passwords, user switching, settings and
 * exit against the shared test database. The class sits in the "Database" collection, so xUnit
 * runs its tests one at a time with the other classes of that collection. Users are created
 * through Screen.AddUser and made current through Screen.Select. Both fill the GeneralDeclaration
 * globals that many assertions read. Tests that change the single settings row put it back in a
 * finally block, because Screen.Start and later tests read that row again.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using Mono.Data.Sqlite;
using Xunit;
using Devices = Belrilin.HealthCoach.Core.Enums.Devices;

namespace HealthCoach.Tests.Service
{
    // Start, the main window's user checks, profiles, passwords, switching users, settings and exit.
    [Collection("Database")]
    public class UserTests
    {
        [Fact]
        public void StartFindsTheCurrentVersionAndLoadsSettingsCultureAndCaches()
        {
            SettingsService settingsService = new SettingsService();
            // The version the service reports must equal the Version key in App.config.
            Assert.Equal(ConfigurationManager.AppSettings["Version"], settingsService.GetApplicationVersion());

            Settings settings = settingsService.SelectSettings();
            // useUserOverride is false, so the machine's own regional settings cannot change the
            // pattern. With the stored ShortDatePattern, 1 May 1970 gives 05/01/1970, which puts
            // the month before the day.
            CultureInfo culture = new CultureInfo(settings.Language, false);
            culture.DateTimeFormat.ShortDatePattern = settings.DateFormat;
            Assert.Equal("05/01/1970", new DateTime(1970, 5, 1).ToString("d", culture));
            Assert.Equal(Unit.Imperial, settings.MetricFormat1);

            Screen.Start();
            // AllDevices must hold exactly one entry fewer than the Devices enum declares, so
            // adding an enum value without a device entry breaks this check.
            Assert.Equal(Enum.GetValues(typeof(Devices)).Length - 1, GeneralDeclaration.AllDevices.Count);
            CommonService lookups = new CommonService();
            // Seven lookup masters are expected in the seeded database.
            Assert.Equal(7, lookups.GetAllLookupMaster().Count);
            // Lookup details are fetched in the stored language, so the display text depends on
            // settings.Language.
            Assert.Contains(lookups.GetAllLookupDetails(settings.Language), d => d.Name == "DoseUnit" && d.DisplayText == "Tablet");
            // Start fills these two caches for all users before any user is selected.
            Assert.NotNull(GeneralDeclaration.GlucoseSettingsForAllUsers);
            Assert.NotNull(GeneralDeclaration.ASSettingsForAllUsers);
        }

        [Fact]
        public void StartupGuideShowsAtTheFirstStartOnly()
        {
            // MainWindow_Loaded: the guide opens while IsShowStartupGuide is false, then stores it true.
            SettingsService settingsService = new SettingsService();
            Screen.Start();
            // Precondition: the stored flag starts false, which is the state in which the guide
            // opens.
            Assert.False(GeneralDeclaration.settings.IsShowStartupGuide);
            try
            {
                GeneralDeclaration.settings.IsShowStartupGuide = true;
                // UpdateSettings returns the number of rows written, and the single settings row
                // gives 1.
                Assert.Equal(1, settingsService.UpdateSettings(GeneralDeclaration.settings));
                // A second Start reloads the flag from the database rather than keeping the
                // in-memory value.
                Screen.Start();
                Assert.True(GeneralDeclaration.settings.IsShowStartupGuide);
            }
            finally
            {
                // Resetting to false in finally keeps the first-start state for the other tests,
                // even when an assertion fails.
                GeneralDeclaration.settings.IsShowStartupGuide = false;
                settingsService.UpdateSettings(GeneralDeclaration.settings);
            }
        }

        [Fact]
        public void MainWindowSelectsTheUserLastLeftAtExit()
        {
            int anna = Screen.AddUser("Anna");
            int bert = Screen.AddUser("Bert");
            PatientService patients = new PatientService();

            // Each call moves the HasLastAccessed flag. Single enforces that exactly one patient
            // carries it after every call.
            patients.UpdatePatientForLastAccess(bert);
            Assert.Equal(bert, patients.SelectPatientFullName().Single(p => p.HasLastAccessed).PatientID);
            patients.UpdatePatientForLastAccess(anna);
            Assert.Equal(anna, patients.SelectPatientFullName().Single(p => p.HasLastAccessed).PatientID);
            // Screen.AddUser gives every user the last name Service, as the FullName shows.
            Assert.Equal("Anna Service", patients.SelectLastAccessedPatient().FullName);
        }

        [Fact]
        public void UserWithoutBirthDateIsAskedForItOnceAtStart()
        {
            // DateTime.MinValue given as the birth date comes back as a null DOB, which marks the
            // user as missing details.
            int id = Screen.AddUser("Undated", dob: DateTime.MinValue);
            PatientService patients = new PatientService();

            Patient missing = patients.FindUsersWithMissingDetails().Single(p => p.PatientID == id);
            Assert.Null(missing.DOB);
            // 29 February of the leap year 1980 checks that the date is stored and read back
            // exactly.
            missing.DOB = new DateTime(1980, 2, 29);
            Assert.Equal(1, patients.UpdateMissingDetails(new System.Collections.Generic.List<Patient> { missing }));
            Assert.DoesNotContain(patients.FindUsersWithMissingDetails(), p => p.PatientID == id);
            Assert.Equal(new DateTime(1980, 2, 29), patients.SelectPatientByID(id).DOB);
        }

        [Fact]
        public void UserWithoutLastNameGetsTheOneTypedAtStart()
        {
            int id = Screen.AddUser("Nameless");
            // The database file under LocalApplicationDataPath is changed directly here, without
            // going through the services.
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + GeneralDeclaration.LocalApplicationDataPath + "Database/Belrilin.mdb"))
            {
                connection.Open();
                // The id is passed as a parameter, and only this user's LastName becomes NULL.
                SqliteCommand command = new SqliteCommand("Update Patient set LastName = Null where PatientID = @id", connection);
                command.Parameters.AddWithValue("@id", id);
                command.ExecuteNonQuery();
            }
            PatientService patients = new PatientService();

            // chAddMissingInformation: ucPatientMissingDetails takes the NULL name as blank and reads the typed one back.
            Patient missing = patients.FindUsersWithMissingDetails().Single(p => p.PatientID == id);
            // The NULL column reaches the entity as null, not as an empty string.
            Assert.Null(missing.LastName);
            missing.LastName = "Typed";
            Assert.Equal(1, patients.UpdateMissingDetails(new System.Collections.Generic.List<Patient> { missing }));
            // FullName joins the first and last names with one space.
            Assert.Equal("Nameless Typed", patients.SelectPatientByID(id).FullName);
        }

        [Fact]
        public void NewProfileGetsDefaultSettingsAndRolesAndIsEdited()
        {
            int id = Screen.AddUser("Carla", "Advanced");

            Assert.Equal("Carla Service", GeneralDeclaration.currentPatientDetails.FullName);
            // A new profile has role 1 selected by default.
            Assert.True(GeneralDeclaration.currentPatientDetails.UserRoles.Single(r => r.RoleId == 1).IsSelected);
            Assert.Equal("mg_dL", GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit);
            // The constant is converted with the invariant culture, so the decimal separator does
            // not depend on the machine's culture.
            Assert.Equal(Convert.ToDecimal(GeneralDeclaration.mgdlWithinTargetStart, CultureInfo.InvariantCulture), GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl);
            // A new profile gets eight duration settings.
            Assert.Equal(8, GeneralDeclaration.DurationSettingsForCurrentUser.Count);
            Assert.Equal(GeneralDeclaration.TargetSteps, GeneralDeclaration.ASSettingForCurrentUser.GoalSteps);

            Patient edited = GeneralDeclaration.currentPatientDetails;
            edited.City = "Ulm";
            edited.UpdatedDate = DateTime.Now;
            edited.ProfileImage = null;
            PatientService patients = new PatientService();
            Assert.Equal(1, patients.UpdatePatient(edited));
            // Only role 2 is marked selected. InsertUpdateForUserInRole stores the whole list, so
            // role 1 is cleared, as the final assertion shows.
            edited.UserRoles.ForEach(r => r.IsSelected = r.RoleId == 2);
            patients.InsertUpdateForUserInRole(edited.UserRoles);

            Patient stored = patients.SelectPatientByID(id);
            Assert.Equal("Ulm", stored.City);
            Assert.Equal(new[] { 2 }, stored.UserRoles.Where(r => r.IsSelected).Select(r => r.RoleId));
        }

        [Fact]
        public void DeletedUserAndItsReadingsLeaveTheLists()
        {
            int id = Screen.AddUser("Emil");
            Screen.ChooseDevices(id, Devices.BM70);
            MeasurementsService measurements = new MeasurementsService();
            // InsertMeasurementsSingle reports its result as a string, here "1" for one stored
            // reading.
            Assert.Equal("1", measurements.InsertMeasurementsSingle(BloodPressureTests.Reading(id, new DateTime(2024, 4, 2, 7, 30, 0), 130)));

            PatientService patients = new PatientService();
            // Deleting the patient and deleting its measurements are separate calls, and the test
            // makes both.
            Assert.Equal(1, patients.DeletePatient(id));
            measurements.DeleteAllMeasurements(id);

            Assert.DoesNotContain(patients.SelectPatientFullName(), p => p.PatientID == id);
            Assert.Empty(measurements.SelectMeasurementsByPatientId(id));
            // After the two deletions, no device rows are left for this patient.
            Assert.DoesNotContain(patients.GetAllUserDevices(), d => d.PatientId == id);
            // The duplicate check matches on first and last name, so once Emil Service is deleted
            // the name can be used again.
            Assert.False(patients.CheckIfPatientIsDuplicate("Emil", "Service"));
        }

        [Fact]
        public void PasswordIsSetChangedAndRemoved()
        {
            int id = Screen.AddUser("Fritz");
            PatientService patients = new PatientService();

            // The apostrophe checks that quotes in a password survive the round trip.
            Assert.Equal(1, patients.UpdatePatientPassword(id, "it's-me"));
            Assert.Equal("it's-me", patients.SelectPatientFullName().Single(p => p.PatientID == id).Password);
            // An empty string removes the password, and it is read back as "", not null.
            Assert.Equal(1, patients.UpdatePatientPassword(id, ""));
            Assert.Equal("", patients.SelectPatientByID(id).Password);
        }

        // The header's user choice (ucHeader.ValidateAndChangeUser): SelectPatientByID, then, unless alreadySavedPassword
        // is set, chUserCredentials compares the entry with the user's password; a wrong one keeps the previous user.
        static bool ChooseInHeader(int patientId, string entry)
        {
            Patient chosen = new PatientService().SelectPatientByID(patientId);
            // The prompt is skipped when alreadySavedPassword is set or when the chosen user has
            // no password. Otherwise the entry must match exactly.
            if (!GeneralDeclaration.alreadySavedPassword && !string.IsNullOrEmpty(chosen.Password) && entry != chosen.Password)
                return false;
            // Screen.Select is reached only after the check passes, so a failed entry leaves every
            // global unchanged.
            Screen.Select(patientId);
            return true;
        }

        [Fact]
        public void HeaderAsksTheChosenUsersPasswordAndAWrongEntryKeepsThePreviousUser()
        {
            int lena = Screen.AddUser("Lena");
            Assert.Equal(1, new PatientService().UpdatePatientPassword(lena, "secret"));
            int max = Screen.AddUser("Max");

            // Max was added last and is the current user, so the rejected choice must leave Max
            // selected.
            Assert.False(ChooseInHeader(lena, "wrong"));
            Assert.Equal((max, "Max Service"), (GeneralDeclaration.currentSelectedPatientId, GeneralDeclaration.currentPatientDetails.FullName));
            Assert.True(ChooseInHeader(lena, "secret"));
            Assert.Equal(lena, GeneralDeclaration.currentSelectedPatientId);
        }

        [Fact]
        public void SwitchingUserLoadsItsSettingsAndDefaultDeviceImages()
        {
            int gina = Screen.AddUser("Gina");
            Screen.ChooseDevices(gina, Devices.BM70, Devices.GL44_mgdL);
            int hans = Screen.AddUser("Hans");

            Screen.Select(gina);
            Assert.Equal(gina, GeneralDeclaration.GlucoseSettingForCurrentUser.PatientId);
            // Names are sorted so the check does not depend on the order in which devices are
            // stored.
            Assert.Equal(new[] { "BM70", "GL44" }, GeneralDeclaration.UserDevicesForCurrentUser.Select(d => d.DeviceName).OrderBy(n => n));
            var images = new PatientService().GetDefaultUserDevicesByPatientID(gina, ImageSize._Large).ToDictionary(c => c.DeviceClassName, c => c.Image);
            // Each device class maps to deviceImagePath plus the chosen device's name plus the
            // size suffix.
            Assert.Equal(GeneralDeclaration.deviceImagePath + "BM70_Large.png", images["BloodPressure"]);
            Assert.Equal(GeneralDeclaration.deviceImagePath + "GL44_Large.png", images["Glucose"]);
            // No scale was chosen for Gina, so the Scale class falls back to the Scale image.
            Assert.Equal(GeneralDeclaration.deviceImagePath + "Scale_Large.png", images["Scale"]);

            Screen.Select(hans);
            // Selecting Hans replaces the device list rather than keeping Gina's.
            Assert.Empty(GeneralDeclaration.UserDevicesForCurrentUser);
            Assert.Equal(hans, GeneralDeclaration.ASSettingForCurrentUser.PatientID);
        }

        [Fact]
        public void MyDevicesAreSavedAndChangedWithTheirSlotsAndDefault()
        {
            int id = Screen.AddUser("Ida");
            Screen.ChooseDevices(id, Devices.SBM45, Devices.BC58);
            PatientService patients = new PatientService();
            // The list also holds unselected devices, so only selected ones are keyed by their
            // Devices value.
            var saved = patients.GetUserDevicesByPatientIDWithoutDefault(id).Where(d => d.IsSelected).ToDictionary(d => (Devices)d.DeviceId);
            Assert.Equal(new[] { "BC58", "SBM45" }, saved.Keys.Select(d => d.ToString()).OrderBy(n => n));
            // SBM45 is the default, BC58 is not, and BC58 has UserOnDevice 1.
            Assert.Equal((true, false, 1), (saved[Devices.SBM45].IsDefault, saved[Devices.BC58].IsDefault, saved[Devices.BC58].UserOnDevice.Value));
            // The default of class 1 is SBM45, shown with the thumbnail-size image.
            Assert.EndsWith("SBM45_Thumbnail.png", patients.GetDefaultUserDevicesByPatientID(id, ImageSize._Thumbnail).Single(c => c.DeviceClassId == 1).Image);

            // Choosing only BC58 drops SBM45, and BC58 then becomes the default.
            Screen.ChooseDevices(id, Devices.BC58);
            Assert.Equal(new[] { "BC58" }, GeneralDeclaration.UserDevicesForCurrentUser.Select(d => d.DeviceName));
            Assert.True(GeneralDeclaration.UserDevicesForCurrentUser.Single().IsDefault);
            // GetAllSelectedUserDevices returns device names, so it can be searched for BC58
            // directly.
            Assert.Contains("BC58", patients.GetAllSelectedUserDevices());
        }

        [Fact]
        public void SettingsAreSavedFromTheLookupListsAndReadAtNextStart()
        {
            SettingsService settingsService = new SettingsService();
            Settings before = settingsService.SelectSettings();
            CommonService lookups = new CommonService();
            // The language lookup lists five culture names in this order when shown in en-US.
            Assert.Equal(new[] { "en-US", "de-DE", "fr-FR", "it-IT", "es-ES" }, lookups.GetValuesByLookupName("Language", "en-US").Select(v => v.ValueMember));
            // IsDefualt marks the default value. For de-DE the default date format is dd.MM.yyyy.
            Assert.Equal("dd.MM.yyyy", lookups.GetValuesByLookupName("DateFormat", "de-DE").Single(v => v.IsDefualt).ValueMember);

            try
            {
                // IsShowStartupGuide is copied from the stored row so that the startup-guide test
                // is not affected.
                Settings chosen = new Settings { SettingID = before.SettingID, DateFormat = "dd.MM.yyyy", TimeFormat = "24-hours", MetricFormat = "Metric", Language = "de-DE", IsAutomaticUpdateCheck = true, IsShowStartupGuide = before.IsShowStartupGuide };
                Assert.Equal(1, settingsService.UpdateSettings(chosen));

                Settings after = settingsService.SelectSettings();
                // The text values are read back as typed values: "Metric" becomes Unit.Metric in
                // MetricFormat1, and "24-hours" becomes Is24Hours true.
                Assert.Equal(("de-DE", "dd.MM.yyyy", Unit.Metric, true, true), (after.Language, after.DateFormat, after.MetricFormat1, after.Is24Hours, after.IsAutomaticUpdateCheck));
                // Saving the settings does not change the reported application version.
                Assert.Equal(ConfigurationManager.AppSettings["Version"], settingsService.GetApplicationVersion());
            }
            finally
            {
                // The row read before the change is written back, even when an assertion fails.
                settingsService.UpdateSettings(before);
            }
        }

        [Fact]
        public void FirstRegionChosenGivesTheOnlineStorageAddresses()
        {
            SettingsService settingsService = new SettingsService();
            HVOnlineStorage europe = new HVOnlineStorage { ShellURL = "https://account.healthvault.example.eu", HealthServiceURL = "https://platform.healthvault.example.eu" };
            Screen.AddUser("Jana", region: europe);
            // The second user is given a different region, so the check shows which region wins.
            Screen.AddUser("Karl", region: new HVOnlineStorage { ShellURL = "https://account.example.us", HealthServiceURL = "https://platform.example.us" });

            HVOnlineStorage stored = settingsService.GetHealthVaultURLsOfSelectedRegion();
            // The stored addresses are those of the first user's region, not the second one.
            Assert.Equal((europe.ShellURL, europe.HealthServiceURL), (stored.ShellURL, stored.HealthServiceURL));
        }
    }
}
