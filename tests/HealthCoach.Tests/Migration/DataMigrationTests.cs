/*
 * Tests data migration between databases that are built as SQLite files in a per-test temporary
 * folder. NewDatabase runs the schema script plus extra SQL into a file, and Rows reads any query
 * back as space-joined strings, so expected rows are plain text. The tests go through the
 * installer's DoDataMigration entry point, which takes a star-separated argument. They also call
 * DataMigrationRepository's ExportAccessData and ReplaceDatabase in migration, restore and
 * single-user modes. Each run must keep patients, day windows, medication links, settings and the
 * version, and older schemas must get defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DataMigration;
using Mono.Data.Sqlite;
using Xunit;

namespace HealthCoach.Tests.Migration
{
    // Each database is a fresh file made from the schema script (Database/Belrilin.sql, the
    // template's stand-in) in a temporary folder; rows go in and come out here through SQLite.
    public class DataMigrationTests : IDisposable
    {
        // Two users of an older version, with ids the new database does not give them.
        internal const string OldUsers = @"
INSERT INTO Patient (PatientID, FirstName, LastName) VALUES (3, 'Bob', 'Old'), (8, 'Cid', 'Old');
INSERT INTO DeviceClassDurationSettings (DeviceClassDurationSettingId, PatientID, DeviceClassId, Duration, StartTime, EndTime)
  VALUES (5, 3, 1, 'Morning', '0001-01-01 05:00:00', '0001-01-01 09:00:00'), (6, 8, 1, 'Evening', '0001-01-01 18:00:00', '0001-01-01 20:00:00');
INSERT INTO Measurements (MeasurementID, PatientId, Systolic, Diastolic, Pulse, MeasurementDate, MeasurementTime, StressLevel, DeviceId, DeviceClassDurationSettingId)
  VALUES (11, 3, 120, 80, 60, '2024-03-07 00:00:00', '2024-03-07 07:30:00', 2, 1, 5), (12, 8, 140, 90, 70, '2024-03-07 00:00:00', '2024-03-07 19:00:00', 3, 1, 6);
INSERT INTO GlucoseMeasurement (GlucoseMeasurementID, PatientId, MeasurementDate, MeasurementTime, SugarLevel_mgdl, Unit, DeviceClassDurationSettingId, Marking)
  VALUES (21, 8, '2024-03-07 00:00:00', '2024-03-07 08:00:00', 105.5, 'mg_dL', 0, 0);
INSERT INTO Medication (MedicationId, PatientId, MedicationName, Strength, Dose) VALUES (31, 8, 'Aspirin', 100, 1);
INSERT INTO MeasurementMedicationRef (MedicationId, GlucoseMeasurementId, PatientId) VALUES (31, 21, 8);
UPDATE Settings SET DateFormat = 'dd.MM.yyyy', [Language] = 'de-DE', Vesrion = '1.2';";

        /// <summary>
        /// The later inserts hard-code 1 because Ann is the first patient, and her window the first
        /// window row, in a fresh database.
        /// </summary>
        private const string LiveUser = @"
INSERT INTO Patient (FirstName, LastName) VALUES ('Ann', 'Live');
INSERT INTO DeviceClassDurationSettings (PatientID, DeviceClassId, Duration, StartTime, EndTime) VALUES (1, 1, 'Morning', '0001-01-01 05:00:00', '0001-01-01 09:00:00');
INSERT INTO Measurements (PatientId, Systolic, MeasurementTime, DeviceClassDurationSettingId) VALUES (1, 110, '2024-03-01 06:00:00', 1);";

        // Each reading with its patient, and its medication or day window, all joined by id.
        internal const string Readings = @"
select p.FirstName, g.SugarLevel_mgdl, md.MedicationName from MeasurementMedicationRef r join Patient p on p.PatientID = r.PatientId
  join GlucoseMeasurement g on g.GlucoseMeasurementID = r.GlucoseMeasurementId and g.PatientId = p.PatientID
  join Medication md on md.MedicationId = r.MedicationId and md.PatientId = p.PatientID
union all select p.FirstName, m.Systolic, d.Duration from Measurements m join Patient p on p.PatientID = m.PatientId
  join DeviceClassDurationSettings d on d.DeviceClassDurationSettingId = m.DeviceClassDurationSettingId and d.PatientID = p.PatientID
order by 1, 2";

        /// <summary>
        /// Each test instance gets its own folder, so tests never share files.
        /// </summary>
        internal readonly string dir = Path.Combine(Path.GetTempPath(), "migration-" + Guid.NewGuid().ToString("N"));

        public DataMigrationTests() => Directory.CreateDirectory(Path.Combine(dir, "Database"));

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// The schema script and the extra SQL go in as a single command, which SQLite runs
        /// statement by statement, creating the file first if needed. The path is returned so that
        /// the call can sit inline.
        /// </summary>
        internal static string NewDatabase(string path, string sql = "")
        {
            using (var connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "Belrilin.sql")) + sql, connection).ExecuteNonQuery();
            }
            return path;
        }

        /// <summary>
        /// Values become text through the invariant culture, so 105.5 keeps its dot and a null
        /// becomes an empty string; Cid's glucose row reads "Cid 105.5 Aspirin".
        /// </summary>
        internal static List<string> Rows(string path, string sql)
        {
            var rows = new List<string>();
            using (var connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                using (var reader = new SqliteCommand(sql, connection).ExecuteReader())
                    while (reader.Read())
                        rows.Add(string.Join(" ", Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture))));
            }
            return rows;
        }

        [Theory]
        [InlineData("true", "Bob Cid")]
        [InlineData("false", "")]
        public void Installer_DoDataMigration_CarriesTheOldUsersIntoTheTemplateOnlyWhenAsked(string migrate, string users)
        {
            // The live database holds the two old users at version 1.2; the template is an empty
            // schema.
            string live = NewDatabase(Path.Combine(dir, "Database", "Belrilin.mdb"), OldUsers);
            string template = NewDatabase(Path.Combine(dir, "template.mdb"));

            // The installer's form: Windows paths, found here through MONO_IOMAP.
            global::DataMigration.DataMigration.DoDataMigration(dir + @"\Database\Belrilin.mdb*" + template + "*" + migrate);

            // The argument is split at each star into live path, template path and flag; with
            // "true" the old users end up in the live file, with "false" it is left without
            // patients.
            Assert.Equal(users, string.Join(" ", Rows(live, "select FirstName from Patient order by 1")));
            // In both cases the live file ends at version 1.3.
            Assert.Equal("1.3", Rows(live, "select Vesrion from Settings").Single());
            // The working copy in the Temp folder beside Database is removed afterwards.
            Assert.False(File.Exists(Path.Combine(dir, "Temp", "Belrilin.mdb")));
        }

        [Fact]
        public void Installer_DoDataMigration_PassesOnAFailure_SuchAsALeftoverTempCopy()
        {
            string live = NewDatabase(Path.Combine(dir, "Database", "Belrilin.mdb"), OldUsers);
            string template = NewDatabase(Path.Combine(dir, "template.mdb"));
            // A copy already in Temp makes DoDataMigration throw an IOException.
            Directory.CreateDirectory(Path.Combine(dir, "Temp"));
            File.WriteAllText(Path.Combine(dir, "Temp", "Belrilin.mdb"), "");

            Assert.ThrowsAny<IOException>(() => global::DataMigration.DataMigration.DoDataMigration(dir + @"\Database\Belrilin.mdb*" + template + "*true"));
            // The live file stays at version 1.2, untouched by the failed run.
            Assert.Equal("1.2", Rows(live, "select Vesrion from Settings").Single());
        }

        // Migration (installer and start-up) fills the template's copy, restore replaces the live
        // users and settings, merge adds the backup's user to the live ones.
        [Theory]
        [InlineData("DataMigrationMode", null, "dd.MM.yyyy de-DE 1.3")]
        [InlineData("RestoreApplication", null, "dd.MM.yyyy de-DE 1.3")]
        [InlineData("SingleUserApplication", "Ann 110 Morning", "MM/dd/yyyy en-US 1.3")]
        public void TwoUsersReadings_KeepTheirPatientsWindowsAndMedication_InEachMode(string mode, string liveReading, string settings)
        {
            string old = NewDatabase(Path.Combine(dir, "old.mdb"), OldUsers);
            string live = NewDatabase(Path.Combine(dir, "Database", "Belrilin.mdb"), LiveUser);
            var repository = new DataMigrationRepository();

            // Only migration mode goes through a separate temp file, which ReplaceDatabase then
            // swaps in for the live one; restore and merge write straight into the live file, with
            // an empty temp path.
            if (mode == Enums1.MigrationMode.DataMigrationMode.ToString())
            {
                string temp = NewDatabase(Path.Combine(dir, "temp.mdb"));
                repository.ExportAccessData(CultureInfo.CurrentCulture, old, live, temp, mode);
                repository.ReplaceDatabase(live, temp, old);
            }
            else
                repository.ExportAccessData(CultureInfo.CurrentCulture, old, live, "", mode);

            // Rows are ordered by name and then value. Ann's row survives only the merge, which
            // keeps the live user, and only the merge keeps the live file's settings instead of
            // the old ones.
            var expected = new[] { liveReading, "Bob 120 Morning", "Cid 105.5 Aspirin", "Cid 140 Evening" }.Where(r => r != null);
            Assert.Equal(expected, Rows(live, Readings));
            Assert.Equal(settings, Rows(live, "select DateFormat, [Language], Vesrion from Settings").Single());
        }

        [Fact]
        public void StartUpWithoutLocalDatabase_PutsTheTemplateInPlace()
        {
            // No database exists at this path yet, and the old path is empty.
            string live = Path.Combine(dir, "Database", "Belrilin.mdb");
            string temp = NewDatabase(Path.Combine(dir, "temp.mdb"));
            var repository = new DataMigrationRepository();

            repository.ExportAccessData(CultureInfo.CurrentCulture, "", live, temp, "DataMigrationMode");
            repository.ReplaceDatabase(live, temp, "");

            // The result is the template as it was, with no patients and one settings row; the
            // swap consumes the temp file.
            Assert.Equal("0 1", Rows(live, "select (select count(*) from Patient), count(*) from Settings").Single());
            Assert.False(File.Exists(temp));
        }

        [Fact]
        public void OldDatabaseWithoutNewColumns_GetsTheDefaultsAndItsReadingsTheirDayWindows()
        {
            // The old database lacks the day-window and glucose-settings tables and the UserLevel,
            // StressLevel and window-id columns; Bob's id 4 reappears as 1 in the new file, as the
            // later queries assume.
            string old = NewDatabase(Path.Combine(dir, "old.mdb"), @"
DROP TRIGGER PatientDeleted; DROP TABLE DeviceClassDurationSettings; DROP TABLE GlucoseSettings;
ALTER TABLE Patient DROP COLUMN UserLevel; ALTER TABLE Measurements DROP COLUMN StressLevel;
ALTER TABLE Measurements DROP COLUMN DeviceClassDurationSettingId; ALTER TABLE GlucoseMeasurement DROP COLUMN DeviceClassDurationSettingId;
INSERT INTO Patient (PatientID, FirstName) VALUES (4, 'Bob');
INSERT INTO Measurements (PatientId, Systolic, MeasurementTime) VALUES (4, 101, '2024-03-07 09:00:40'), (4, 102, '2024-03-07 20:00:30'),
  (4, 103, '2024-03-07 23:30:00'), (4, 104, '2024-03-07 04:59:59');
INSERT INTO GlucoseMeasurement (PatientId, SugarLevel_mgdl, MeasurementTime, Marking) VALUES (4, 91, '2024-03-07 09:59:30', 0),
  (4, 92, '2024-03-07 02:00:00', 0), (4, 93, '2024-03-07 22:00:00', 0);");
            string temp = NewDatabase(Path.Combine(dir, "temp.mdb"));

            // The temp file serves as both the live and the target database, and no swap follows.
            new DataMigrationRepository().ExportAccessData(CultureInfo.CurrentCulture, old, temp, temp, "DataMigrationMode");

            // A left join keeps a reading that got no window, showing it with an empty Duration.
            const string window = " left join DeviceClassDurationSettings d on d.DeviceClassDurationSettingId = r.DeviceClassDurationSettingId order by 1";
            // Traced by time of day: 09:00:40 gets Morning, 20:00:30 Evening, and 23:30 and
            // 04:59:59 both Night; each gets StressLevel 5 in place of the missing column.
            Assert.Equal(new[] { "101 Morning 5", "102 Evening 5", "103 Night 5", "104 Night 5" }, Rows(temp, "select r.Systolic, d.Duration, r.StressLevel from Measurements r" + window));
            // Glucose readings go into meal windows: 09:59:30 gets Breakfast, and 02:00 and 22:00
            // both get Bedtime.
            Assert.Equal(new[] { "91 Breakfast", "92 Bedtime", "93 Bedtime" }, Rows(temp, "select r.SugarLevel_mgdl, d.Duration from GlucoseMeasurement r" + window));
            // The migrated patient gets the Basic level and eight windows of its own.
            Assert.Equal("Basic 8", Rows(temp, "select UserLevel, (select count(*) from DeviceClassDurationSettings where PatientID = 1) from Patient").Single());
            // Glucose settings default to mg/dL with targets from 110 to 160, or from 6 to 8.8 in
            // mmol.
            Assert.Equal("mg_dL 110 160 6 8.8", Rows(temp, "select DisplayUnit, TargetStartValue_mgdl, TargetEndValue_mgdl, TargetStartValue_mmol, TargetEndValue_mmol from GlucoseSettings where PatientId = 1").Single());
            Assert.Equal("10000 55 75", Rows(temp, "select GoalSteps, StrideWalkCm, StrideRunCm from ASSettings where PatientID = 1").Single());
        }
    }
}
