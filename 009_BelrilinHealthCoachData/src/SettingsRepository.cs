/*
 * Reads and writes the Settings table and reads the OnlineStorage table through ConnectionClass,
 * turning rows into Settings and HVOnlineStorage objects. Each method creates its own
 * ConnectionClass, runs one SQL statement and uses only the first row of any result. The methods
 * share no state, so they can be called in any order. Each one catches any exception, logs it with
 * HelperMethods.ApplicationErrorLog and returns a fallback (null, an empty string or 0) instead of
 * throwing.
 */
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using System;
using System.Data;
using System.Linq;
using System.Text;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Data
{
    public class SettingsRepository
    {
        /// <summary>
        /// Returns null both when the table has no rows (FirstOrDefault) and when any mapping step
        /// throws, for example when the MetricFormat text matches no Unit name in Enum.Parse.
        /// </summary>
        public Settings SelectSettings()
        {
            try
            {
                ConnectionClass obj = new ConnectionClass();
                string query = "select SettingID, DateFormat, TimeFormat, MetricFormat, [Language], " +
                    "UpdateCheck, IsShowStartupGuide from Settings";
                DataTable dt = new DataTable();
                dt = obj.ExecuteQuery(query).Tables[0];
                // Is24Hours is true only for a TimeFormat of "24-hours" in any letter case, and a
                // null TimeFormat makes Equals throw into the catch. The bool columns become
                // "True"/"False" through ToString and are then compared to "true" ignoring case,
                // so each flag ends up equal to its column value.
                Settings item = dt.AsEnumerable().Select(data => new Settings()
                                 {
                                     SettingID = data.Field<int>("SettingID"),
                                     DateFormat = data.Field<string>("DateFormat"),
                                     TimeFormat = data.Field<string>("TimeFormat"),
                                     MetricFormat1 = (Unit)Enum.Parse(typeof(Unit), data.Field<string>("MetricFormat")),
                                     MetricFormat = data.Field<string>("MetricFormat"),
                                     Language = data.Field<string>("Language"),
                                     Is24Hours = data.Field<string>("TimeFormat").Equals("24-hours", 
                                            StringComparison.InvariantCultureIgnoreCase) ? true : false,
                                     IsAutomaticUpdateCheck = data.Field<bool>("UpdateCheck").ToString().Equals("true", 
                                             StringComparison.InvariantCultureIgnoreCase) ? true : false,
                                     IsShowStartupGuide = data.Field<bool>("IsShowStartupGuide").ToString().Equals("true", 
                                             StringComparison.InvariantCultureIgnoreCase) ? true : false,
                                 }).FirstOrDefault() as Settings;
                return item;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        public string GetApplicationVersion()
        {
            try
            {
                ConnectionClass obj = new ConnectionClass();
                string query = "Select Vesrion from Settings";
                DataTable dt = new DataTable();
                dt = obj.ExecuteQuery(query).Tables[0];
                Settings item = dt.AsEnumerable().Select(data => new Settings()
                                 {                                     
                                     Version = data.Field<string>("Vesrion")
                                 }).FirstOrDefault() as Settings;
                // With no rows, item is null, so this dereference throws and the catch returns
                // string.Empty.
                return item.Version.ToString();
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the row count from ExecuteNonQuery, or 0 after a logged error. The statement has
        /// no WHERE clause, so it sets these values on every row of Settings.
        /// </summary>
        public int UpdateSettings(Settings settings)
        {
            try
            {
                ConnectionClass obj = new ConnectionClass();
                StringBuilder query = new StringBuilder();
                query.Append("Update Settings set ");
                // Text values go through EscapeSqlLiteral, so O'Brien is written as 'O''Brien'. A
                // null value concatenates as nothing, giving ''.
                query.Append("[DateFormat] = '" + EscapeSqlLiteral(settings.DateFormat) + "', ");
                query.Append("[TimeFormat] = '" + EscapeSqlLiteral(settings.TimeFormat) + "', ");
                query.Append("[MetricFormat] = '" + EscapeSqlLiteral(settings.MetricFormat) + "', ");
                query.Append("[Language] = '" + EscapeSqlLiteral(settings.Language) + "', ");
                // Bool values are not quoted; concatenation writes bool.ToString(), so the SQL
                // contains True or False.
                query.Append("[UpdateCheck] = " + settings.IsAutomaticUpdateCheck + ", ");
                query.Append("[IsShowStartupGuide] = " + settings.IsShowStartupGuide + "");
                return obj.ExecuteNonQuery(query.ToString());
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }

        public HVOnlineStorage GetHealthVaultURLsOfSelectedRegion()
        {
            try
            {
                ConnectionClass obj = new ConnectionClass();
                StringBuilder query = new StringBuilder();
                query.Append("Select ApplicationId, ShellURL, HealthServiceURL FROM OnlineStorage");
                DataTable dt = new DataTable();
                dt = obj.ExecuteQuery(query.ToString()).Tables[0];
                // On an empty table, item is null, so the Field calls below throw and the method
                // returns null.
                DataRow item = dt.AsEnumerable().Select(data => data).FirstOrDefault();

                return new HVOnlineStorage()
                {
                    ApplicationId = HelperMethods.GetEmptyGUIDIfNull(item.Field<string>("ApplicationId")).ToString(),
                    ShellURL = item.Field<string>("ShellURL"),
                    HealthServiceURL = item.Field<string>("HealthServiceURL")
                };
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, and returns
        /// null unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
