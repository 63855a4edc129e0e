/*
 * Builds a settings record from a Windows locale ID and writes it to the Settings table of a
 * password-protected Access (Jet) database. InitializeSettingsTableBySetupLanguage derives the
 * language, date format, 12- or 24-hour time and metric or imperial units from the culture and its
 * region. It takes the version from DataMigrationDefaultValues and then calls UpdateSettings.
 * UpdateSettings runs a parameterized UPDATE with no WHERE clause, so every row in Settings gets
 * the same values. Exceptions raised during initialization are logged to a text file rather than
 * passed to the caller.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Data.OleDb;
using System.Data;
using System.Globalization;
using Belrilin.HealthCoach.Core.Entity;

namespace DataMigration
{
    public class InitializeSettingsTable
    {
        /// <summary>
        /// To Initialize Settings Table By Setup Language
        /// </summary>
        public void InitializeSettingsTableBySetupLanguage(string languageLCIDCode)
        {
            try
            {
                // Convert.ToInt32 throws on a non-numeric code, and CultureInfo throws on an
                // unknown locale ID; both end up in the catch below. Passing false ignores user
                // overrides, so the culture's default patterns are used.
                CultureInfo currentCulture = new CultureInfo(Convert.ToInt32(languageLCIDCode), false);
                // Takes the text after the first hyphen of the culture name, e.g. "en-US" gives
                // "US". A name without a hyphen throws IndexOutOfRangeException, which is caught
                // and logged.
                RegionInfo currentRegion = new RegionInfo(currentCulture.Name.Split('-')[1]);

                Settings objSettings = new Settings();
                objSettings.Language = currentCulture.Name;
                // Only the US-style "M/d/yyyy" is widened to two-digit "MM/dd/yyyy". Every other
                // culture keeps its own short date pattern unchanged.
                if (currentCulture.DateTimeFormat.ShortDatePattern.Equals("M/d/yyyy", StringComparison.InvariantCultureIgnoreCase))
                    objSettings.DateFormat = "MM/dd/yyyy";
                else
                    objSettings.DateFormat = currentCulture.DateTimeFormat.ShortDatePattern;
                // The "tt" AM/PM designator marks 12-hour time, e.g. "h:mm tt" gives false and
                // "HH:mm" gives true.
                objSettings.Is24Hours = !(currentCulture.DateTimeFormat.ShortTimePattern.Contains("tt"));
                if (objSettings.Is24Hours)
                    objSettings.TimeFormat = "24-hours";
                else
                    objSettings.TimeFormat = "12-hours";
                if (currentRegion.IsMetric)
                    objSettings.MetricFormat = "Metric";
                else
                    objSettings.MetricFormat = "Imperial";
                objSettings.Version = DataMigrationDefaultValues.version;
                UpdateSettings(objSettings);
            }
            catch (Exception ex)
            {
                // The error log goes under the per-user local data folder, while the database
                // lives under the common data folder.
                DataMigrationDefaultValues.ApplicationErrorLog((new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)).FullName) + "\\HealthCoach\\", "Settings initialization.txt", ex);
            }
        }

        /// <summary>
        /// To Update Settings
        /// </summary>
        internal void UpdateSettings(Settings settings, string DBPath = null)
        {
            // By default this is Belrilin.mdb under the common application data folder, which is
            // shared by all users.
            DBPath = DBPath ?? new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)).FullName + "\\HealthCoach\\Database\\Belrilin.mdb";
            string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DBPath + ";Persist Security Info=True; Jet OLEDB:Database Password={0}", DataMigrationDefaultValues.password);
            StringBuilder sb = new StringBuilder();
            sb.Append("Update Settings set ");
            sb.Append("[DateFormat] = ?, ");
            sb.Append("[TimeFormat] = ?, ");
            sb.Append("[MetricFormat] = ?, ");
            sb.Append("[Vesrion] = ?, ");
            sb.Append("[Language] = ?");
            OleDbConnection odbcon = new OleDbConnection(connectionString);
            OleDbCommand odbcom = new OleDbCommand(sb.ToString());
            odbcom.Connection = odbcon;
            odbcom.CommandText = sb.ToString();
            odbcom.CommandType = CommandType.Text;
            // OleDb binds "?" placeholders by position, not by name, so these calls must stay in
            // the same order as the columns in the SQL above. Null properties are stored as empty
            // strings.
            odbcom.Parameters.AddWithValue("@DateFormat", settings.DateFormat ?? string.Empty);
            odbcom.Parameters.AddWithValue("@TimeFormat", settings.TimeFormat ?? string.Empty);
            odbcom.Parameters.AddWithValue("@MetricFormat", settings.MetricFormat ?? string.Empty);
            odbcom.Parameters.AddWithValue("@Vesrion", settings.Version ?? string.Empty);
            odbcom.Parameters.AddWithValue("@Language", settings.Language ?? string.Empty);
            odbcon.Open();
            // If Settings has no rows, nothing is changed and no error is raised.
            int iAffectedRows = odbcom.ExecuteNonQuery();
            odbcon.Close();
        }
    }
}
