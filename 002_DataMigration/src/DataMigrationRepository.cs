/*
 * Copies a fixed list of user tables from one Jet database into another over OleDb. Each copied
 * row gets a new AutoNumber key in the target, and columns that hold old keys are rewritten
 * through the newIds map. ExportAccessData drives the run: it may first empty the target tables
 * children first, then copies parents first, so a child's foreign keys are mapped only after its
 * parent's rows are in. After the settings and day-window tables it adds default rows for carried
 * patients that lack them, and the cached windows feed DefaultValue for measurement rows copied
 * later.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using Belrilin.HealthCoach.Core.Entity;
using static DataMigration.Enums1;

namespace DataMigration
{
    /// <summary>
    /// Carries every user's data from one database into another, and puts a migrated database in
    /// the live one's place.
    /// </summary>
    public class DataMigrationRepository
    {
        /// <summary>
        /// The users' tables, parents before the rows that point at them. Each starts with its own
        /// AutoNumber key, which the target gives anew; the catalogue tables stay the template's.
        /// </summary>
        private static readonly List<ListofTables> tables = new[]
        {
            tableName.Patient, tableName.UserDevices, tableName.UsersInRole, tableName.ScaleDeviceProfileInfo,
            tableName.UserTargetWeight, tableName.UserWHRManagement, tableName.GlucoseSettings, tableName.ASSettings,
            tableName.DeviceClassDurationSettings, tableName.Medication, tableName.Measurements,
            tableName.GlucoseMeasurement, tableName.ScaleMeasurement, tableName.ASMeasurements,
            tableName.ASMeasurementDetails, tableName.MeasurementMedicationRef
        }.Select((table, index) => new ListofTables { TableName = table.ToString(), Priority = index }).ToList();

        /// <summary>
        /// What a column the old database lacks gets.
        /// </summary>
        private readonly Dictionary<string, object> columnDefaults = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { ColumnName.StressLevel.ToString(), DataMigrationDefaultValues.stressLevelValue },
            { ColumnName.UserLevel.ToString(), DataMigrationDefaultValues.Userlevel },
            { "DisplayUnit", DataMigrationDefaultValues.DefaultUnit },
            { "TargetStartValue_mgdl", DataMigrationDefaultValues.mgdlStartTarget },
            { "TargetEndValue_mgdl", DataMigrationDefaultValues.mgdlEndTarget },
            { "TargetStartValue_mmol", DataMigrationDefaultValues.mmolStartTarget },
            { "TargetEndValue_mmol", DataMigrationDefaultValues.mmolEndTarget },
            { "GoalSteps", DataMigrationDefaultValues.TargetSteps },
            { "StrideWalkCm", DataMigrationDefaultValues.WalkStride },
            { "StrideRunCm", DataMigrationDefaultValues.RunStride }
        };

        /// <summary>
        /// The day windows a patient without any of a device class gets.
        /// </summary>
        private readonly object[][] defaultDurations =
        {
            new object[] { DeviceClassName.BloodPressureMonitor, DataMigrationDefaultValues.MorningDuration, DataMigrationDefaultValues.morningStartTime, DataMigrationDefaultValues.morningEndTime },
            new object[] { DeviceClassName.BloodPressureMonitor, DataMigrationDefaultValues.DayTimeDuration, DataMigrationDefaultValues.dayTimeStartTime, DataMigrationDefaultValues.dayTimeEndTime },
            new object[] { DeviceClassName.BloodPressureMonitor, DataMigrationDefaultValues.EveningDuration, DataMigrationDefaultValues.eveningStartTime, DataMigrationDefaultValues.eveningEndTime },
            new object[] { DeviceClassName.BloodPressureMonitor, DataMigrationDefaultValues.NightDuration, DataMigrationDefaultValues.nightStartTime, DataMigrationDefaultValues.nightEndTime },
            new object[] { DeviceClassName.BloodGlucoseMonitor, DataMigrationDefaultValues.BreakfastDuration, DataMigrationDefaultValues.breakfastStartTime, DataMigrationDefaultValues.breakfastEndTime },
            new object[] { DeviceClassName.BloodGlucoseMonitor, DataMigrationDefaultValues.LunchDuration, DataMigrationDefaultValues.lunchStartTime, DataMigrationDefaultValues.lunchEndTime },
            new object[] { DeviceClassName.BloodGlucoseMonitor, DataMigrationDefaultValues.DinnerDuration, DataMigrationDefaultValues.dinnerStartTime, DataMigrationDefaultValues.dinnerEndTime },
            new object[] { DeviceClassName.BloodGlucoseMonitor, DataMigrationDefaultValues.BedTimeDuration, DataMigrationDefaultValues.bedStartTime, DataMigrationDefaultValues.bedEndTime }
        };

        /// <summary>
        /// Old id to new id, by the key columns of Enums1.ColumnName.
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, int>> newIds = new Dictionary<string, Dictionary<int, int>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The target's DeviceClassDurationSettings rows with their new ids, loaded by
        /// AddDefaultDurations and read by DefaultValue; it stays null until the loop reaches that
        /// table, so any table needing it must come later in the list.
        /// </summary>
        private DataTable durations;

        /// <summary>
        /// DataMigrationMode fills newDatabasePath (a copy of the template) from the old database;
        /// RestoreApplication puts a backup's users, settings and online storage in place of the
        /// live database's (destinationDatabasePath); SingleUserApplication adds a backup's user
        /// to it. A source that does not exist has nothing to carry.
        /// </summary>
        public void ExportAccessData(CultureInfo cultureInfo, string sourceDatabasePath, string destinationDatabasePath, string newDatabasePath, string migrationMode)
        {
            // A missing source returns before either connection is opened, leaving the target
            // untouched.
            if (!File.Exists(sourceDatabasePath))
                return;
            // True for every mode except SingleUserApplication, including an unrecognised string;
            // it decides whether OnlineStorage and Settings are carried too.
            bool wholeDatabase = migrationMode != MigrationMode.SingleUserApplication.ToString();
            // Only DataMigrationMode writes to the fresh copy; the other modes write straight into
            // the live database.
            string targetPath = migrationMode == MigrationMode.DataMigrationMode.ToString() ? newDatabasePath : destinationDatabasePath;
            OleDbConnection source = Open(sourceDatabasePath), target = Open(targetPath);
            try
            {
                // Source table names, matched case-insensitively below, so a table an older
                // database lacks is skipped instead of failing the select.
                List<string> sourceTables = source.GetSchema("Tables").Rows.Cast<DataRow>().Select(row => row["TABLE_NAME"].ToString()).ToList();
                // Restore deletes in descending priority, children before the parents they point
                // at, so no row is removed while others still refer to it.
                if (migrationMode == MigrationMode.RestoreApplication.ToString())
                    foreach (ListofTables table in tables.OrderByDescending(t => t.Priority))
                        Command(target, "Delete from [" + table.TableName + "]").ExecuteNonQuery();
                // Ascending priority fills newIds for a parent table before any child table's keys
                // are rewritten through it.
                foreach (ListofTables table in tables.OrderBy(t => t.Priority))
                {
                    if (sourceTables.Contains(table.TableName, StringComparer.OrdinalIgnoreCase))
                        CopyRows(target, table.TableName, Query(source, "select * from [" + table.TableName + "]"), true);
                    // The defaults run even when the source lacks the table, but only for patients
                    // copied in this run, since PatientIds reads this run's map.
                    if (table.TableName == tableName.GlucoseSettings.ToString() || table.TableName == tableName.ASSettings.ToString())
                        AddDefaultSettings(target, table.TableName);
                    else if (table.TableName == tableName.DeviceClassDurationSettings.ToString())
                        AddDefaultDurations(target);
                }
                if (wholeDatabase)
                {
                    // When the source has no OnlineStorage table, or it is empty, the target's
                    // rows are kept as they are.
                    DataTable onlineStorage = sourceTables.Contains(tableName.OnlineStorage.ToString(), StringComparer.OrdinalIgnoreCase) ? Query(source, "select * from OnlineStorage") : new DataTable();
                    if (onlineStorage.Rows.Count > 0)
                    {
                        // Replaced, not merged; the rows go in unkeyed, so their first column is
                        // copied as it stands rather than given a new value.
                        Command(target, "Delete from OnlineStorage").ExecuteNonQuery();
                        CopyRows(target, tableName.OnlineStorage.ToString(), onlineStorage, false);
                    }
                    // The old user's choices through InitializeSettingsTable's update, with this
                    // version; a setting the old table lacks keeps the target's.
                    DataRow from = Query(source, "select * from Settings").Rows[0], to = Query(target, "select * from Settings").Rows[0];
                    // Takes the value from the source's first Settings row when its table has the
                    // column, otherwise from the target's; DBNull becomes an empty string. Both
                    // Settings tables need at least one row, or Rows[0] throws.
                    Func<string, string> setting = column => Convert.ToString((from.Table.Columns.Contains(column) ? from : to)[column]);
                    // Version is always set to DataMigrationDefaultValues.version, whatever the
                    // old row held.
                    new InitializeSettingsTable().UpdateSettings(new Settings { DateFormat = setting("DateFormat"), TimeFormat = setting("TimeFormat"), MetricFormat = setting("MetricFormat"), Language = setting("Language"), Version = DataMigrationDefaultValues.version }, targetPath);
                }
            }
            finally
            {
                // Closed in finally, so both connections are released when an exception is thrown
                // as well.
                source.Close();
                target.Close();
            }
        }

        /// <summary>
        /// Puts the migrated copy in the live database's place.
        /// </summary>
        public void ReplaceDatabase(string databasePath, string newDatabasePath, string oldDatabasePath)
        {
            // Overwrites any file at databasePath; if the copy throws, Delete is never reached and
            // the migrated file stays.
            File.Copy(newDatabasePath, databasePath, true);
            File.Delete(newDatabasePath);
        }

        /// <summary>
        /// Inserts the rows into the target table one at a time. When keyed, the target's first
        /// column is the AutoNumber key: it is left out of the insert and read back as max(key)
        /// after each row, and the old-to-new pair is recorded if its name is in ColumnName.
        /// Example: source PatientID 5 is inserted and the target max becomes 12, so
        /// newIds["PatientID"][5] = 12 and a later Measurements row with PatientID 5 is written
        /// with 12.
        /// </summary>
        private void CopyRows(OleDbConnection target, string table, DataTable rows, bool keyed)
        {
            // A where clause that is never true returns the target's columns without any rows.
            DataTable columns = Query(target, "select * from [" + table + "] where 1 = 0");
            string key = keyed ? columns.Columns[0].ColumnName : null;
            // A target column the source lacks and that has no default is left out, so the
            // target's own column default applies; DeviceClassDurationSettingId is kept because
            // DefaultValue computes it.
            List<string> names = columns.Columns.Cast<DataColumn>().Select(column => column.ColumnName)
                .Where(name => name != key && (rows.Columns.Contains(name) || columnDefaults.ContainsKey(name) || name.Equals(ColumnName.DeviceClassDurationSettingId.ToString(), StringComparison.OrdinalIgnoreCase))).ToList();
            // A fresh map for each copied table, so ids recorded under the same key earlier are
            // replaced.
            if (keyed && Enum.GetNames(typeof(ColumnName)).Contains(key, StringComparer.OrdinalIgnoreCase))
                newIds[key] = new Dictionary<int, int>();
            foreach (DataRow row in rows.Rows)
            {
                // Source values pass through NewId, so any column named like a mapped key is
                // rewritten; columns the source lacks come from DefaultValue.
                Insert(target, table, names, names.Select(name => rows.Columns.Contains(name) ? NewId(name, row[name]) : DefaultValue(table, name, row)));
                // With no key, the empty string names no map, so nothing is recorded.
                if (newIds.ContainsKey(key ?? ""))
                    newIds[key][Convert.ToInt32(row[key])] = Convert.ToInt32(Query(target, "select max([" + key + "]) as result from [" + table + "]").Rows[0]["result"]);
            }
        }

        /// <summary>
        /// Returns the new id when a map exists under this column's name and holds the old value,
        /// otherwise the value unchanged. Example with map {5 → 12}: 5 gives 12, 7 gives 7, DBNull
        /// gives DBNull.
        /// </summary>
        private object NewId(string column, object value)
        {
            Dictionary<int, int> ids;
            int id;
            return !(value is DBNull) && newIds.TryGetValue(column, out ids) && ids.TryGetValue(Convert.ToInt32(value), out id) ? id : value;
        }

        /// <summary>
        /// A reading new to day windows falls in its patient's window for its device class by the
        /// minute; the windows end at :59, and a window whose end is before its start wraps
        /// midnight.
        /// </summary>
        private object DefaultValue(string table, string column, DataRow row)
        {
            // Any other column reaching here has an entry in columnDefaults, since CopyRows keeps
            // only source columns, defaulted ones and this one.
            if (!column.Equals(ColumnName.DeviceClassDurationSettingId.ToString(), StringComparison.OrdinalIgnoreCase))
                return columnDefaults[column];
            // Only GlucoseMeasurement is matched against glucose windows; every other table is
            // matched against blood pressure windows.
            int deviceClassId = (int)(table == tableName.GlucoseMeasurement.ToString() ? DeviceClassName.BloodGlucoseMonitor : DeviceClassName.BloodPressureMonitor);
            // Remapped to the target's id, because durations holds target ids.
            object patientId = NewId(ColumnName.PatientID.ToString(), row[ColumnName.PatientID.ToString()]);
            // A reading without a DateTime time counts as midnight.
            TimeSpan time = row["MeasurementTime"] is DateTime ? ((DateTime)row["MeasurementTime"]).TimeOfDay : TimeSpan.Zero;
            // Seconds are dropped, so 08:59:30 counts as 08:59 and falls inside a window ending at
            // 08:59.
            time = new TimeSpan(time.Hours, time.Minutes, 0);
            // Rows are tried in table order and the first matching window wins.
            foreach (DataRow duration in durations.Rows)
            {
                // Only each window's time of day is compared. Example with 22:00 to 05:59: 23:30
                // matches by start, 03:00 by end, and 12:00 by neither.
                TimeSpan start = ((DateTime)duration["StartTime"]).TimeOfDay, end = ((DateTime)duration["EndTime"]).TimeOfDay;
                if (duration["PatientID"].Equals(patientId) && (int)duration["DeviceClassId"] == deviceClassId
                    && (start <= end ? time >= start && time <= end : time >= start || time <= end))
                    return duration[ColumnName.DeviceClassDurationSettingId.ToString()];
            }
            // With no matching window the column gets 0.
            return 0;
        }

        /// <summary>
        /// A carried patient without a row of these settings gets one of the defaults.
        /// </summary>
        private void AddDefaultSettings(OleDbConnection target, string table)
        {
            DataTable rows = Query(target, "select * from [" + table + "]");
            List<string> names = rows.Columns.Cast<DataColumn>().Select(column => column.ColumnName).Where(columnDefaults.ContainsKey).ToList();
            foreach (int patientId in PatientIds().Where(id => !rows.Select().Any(row => row[ColumnName.PatientID.ToString()].Equals(id))))
                Insert(target, table, new[] { ColumnName.PatientID.ToString() }.Concat(names).ToList(), new object[] { patientId }.Concat(names.Select(name => columnDefaults[name])));
        }

        /// <summary>
        /// Adds the eight default windows to each carried patient, by device class. A patient with
        /// any row for a class keeps its own rows and gets none of that class's four defaults.
        /// </summary>
        private void AddDefaultDurations(OleDbConnection target)
        {
            // Loaded first, for the existence check.
            durations = Query(target, "select * from DeviceClassDurationSettings");
            List<string> names = new List<string> { ColumnName.PatientID.ToString(), "DeviceClassId", "Duration", "StartTime", "EndTime" };
            // Start and end are stored as the default DateTime plus the window's TimeSpan, since
            // only their time of day is read back.
            foreach (int patientId in PatientIds())
                foreach (object[] window in defaultDurations)
                    if (!durations.Select().Any(row => row["PatientID"].Equals(patientId) && (int)row["DeviceClassId"] == (int)window[0]))
                        Insert(target, tableName.DeviceClassDurationSettings.ToString(), names, new object[] { patientId, (int)window[0], window[1], new DateTime() + (TimeSpan)window[2], new DateTime() + (TimeSpan)window[3] });
            // Reloaded so durations includes the rows just inserted, with their generated ids.
            durations = Query(target, "select * from DeviceClassDurationSettings");
        }

        /// <summary>
        /// The target ids of patients copied in this run; empty before the Patient table is copied,
        /// or when its first column is not PatientID.
        /// </summary>
        private IEnumerable<int> PatientIds()
        {
            Dictionary<int, int> ids;
            return newIds.TryGetValue(ColumnName.PatientID.ToString(), out ids) ? ids.Values : Enumerable.Empty<int>();
        }

        /// <summary>
        /// Builds a positional insert: for names [PatientID, GoalSteps] the text is Insert into [T]
        /// ([PatientID], [GoalSteps]) values (?, ?), so values must come in the same order as
        /// names.
        /// </summary>
        private static void Insert(OleDbConnection connection, string table, List<string> names, IEnumerable<object> values)
        {
            Command(connection, "Insert into [" + table + "] ([" + string.Join("], [", names) + "]) values (" + string.Join(", ", names.Select(name => "?")) + ")", values.ToArray()).ExecuteNonQuery();
        }

        /// <summary>
        /// Opens with the Jet 4.0 provider and the password from DataMigrationDefaultValues; the
        /// caller must close the connection.
        /// </summary>
        private static OleDbConnection Open(string databasePath)
        {
            OleDbConnection connection = new OleDbConnection(string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + databasePath + ";Persist Security Info=True; Jet OLEDB:Database Password={0}", DataMigrationDefaultValues.password));
            connection.Open();
            return connection;
        }

        private static OleDbCommand Command(OleDbConnection connection, string sql, params object[] values)
        {
            OleDbCommand command = new OleDbCommand(sql, connection);
            // OleDb binds ? parameters by position, so only the order of values matters, not the
            // names.
            foreach (object value in values)
                command.Parameters.AddWithValue("?", value);
            return command;
        }

        private static DataTable Query(OleDbConnection connection, string sql)
        {
            DataSet result = new DataSet();
            // The adapter uses the already open connection, and only the first result table is
            // returned.
            new OleDbDataAdapter(Command(connection, sql)).Fill(result);
            return result.Tables[0];
        }
    }
}
