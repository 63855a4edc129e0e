/*
 * Holds shared defaults for the migration: a stress level, user level, glucose unit and targets,
 * meal and day-part time windows with their label strings, step and stride settings, and an error
 * logger. The fields are mutable statics, so any assignment changes the value for every later
 * reader in the process. ApplicationErrorLog writes under a Logs folder that CheckForLogDirectory
 * creates first.
 */
using System;
using System.IO;

namespace DataMigration
{
    public class DataMigrationDefaultValues
    {
        public static int stressLevelValue = 5;
        public static string Userlevel = "Basic";
        public static string DefaultUnit = "mg_dL";
        public static string password = "PASSWORD_PLACEHOLDER";
        public static string version = "1.3";

        /// <summary>
        /// Meal windows run back to back at minute resolution: 04:00–09:59, 10:00–15:59,
        /// 16:00–21:59, then bedtime from 22:00.
        /// </summary>
        public static TimeSpan breakfastStartTime = new TimeSpan(4, 0, 0);
        public static TimeSpan breakfastEndTime = new TimeSpan(9, 59, 0);

        public static TimeSpan lunchStartTime = new TimeSpan(10, 0, 0);
        public static TimeSpan lunchEndTime = new TimeSpan(15, 59, 0);

        public static TimeSpan dinnerStartTime = new TimeSpan(16, 0, 0);
        public static TimeSpan dinnerEndTime = new TimeSpan(21, 59, 0);

        public static TimeSpan bedStartTime = new TimeSpan(22, 00, 0);
        /// <summary>
        /// The end is earlier than the start, so the bedtime window wraps past midnight, and a
        /// plain start &lt;= t &amp;&amp; t &lt;= end test would never match it.
        /// </summary>
        public static TimeSpan bedEndTime = new TimeSpan(03, 59, 0);

        public static decimal mgdlStartTarget = 110.0M;
        public static decimal mgdlEndTarget = 160.0M;
        public static decimal mmolStartTarget = 6.0M;
        public static decimal mmolEndTarget = 8.8M;

        /// <summary>
        /// Day parts also chain by the minute: 05:00–09:00, 09:01–17:59, 18:00–20:00, then night
        /// from 20:01, which wraps past midnight to 04:59.
        /// </summary>
        public static TimeSpan morningStartTime = new TimeSpan(5, 0, 0);
        public static TimeSpan morningEndTime = new TimeSpan(9, 0, 0);

        public static TimeSpan dayTimeStartTime = new TimeSpan(9, 1, 0);
        public static TimeSpan dayTimeEndTime = new TimeSpan(17, 59, 0);

        public static TimeSpan eveningStartTime = new TimeSpan(18, 0, 0);
        public static TimeSpan eveningEndTime = new TimeSpan(20, 0, 0);

        public static TimeSpan nightStartTime = new TimeSpan(20, 01, 0);
        public static TimeSpan nightEndTime = new TimeSpan(4, 59, 0);

        public static string BreakfastDuration = "Breakfast";
        public static string LunchDuration = "Lunch";
        public static string DinnerDuration = "Dinner";
        public static string BedTimeDuration = "Bedtime";
        public static string MorningDuration = "Morning";
        public static string DayTimeDuration = "Daytime";
        public static string EveningDuration = "Evening";
        public static string NightDuration = "Night";

        public static int TargetSteps = 10000;
        public static int RunStride = 75;
        public static int WalkStride = 55;

        /// <summary>
        /// Appends one block per call: a separator line, a timestamp with the message, a timestamp
        /// with the stack trace, then a closing separator. The path is plain concatenation, so
        /// filePath must end with a backslash, and each AppendAllText call reopens the file.
        /// </summary>
        public static void ApplicationErrorLog(string filePath, string fileName, Exception ex)
        {
            CheckForLogDirectory(filePath);
            File.AppendAllText(filePath + @"Logs\" + fileName, "=======================================================================================" + Environment.NewLine);
            File.AppendAllText(filePath + @"Logs\" + fileName, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff") + " : " + ex.Message);
            File.AppendAllText(filePath + @"Logs\" + fileName, Environment.NewLine);
            File.AppendAllText(filePath + @"Logs\" + fileName, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff") + " : " + ex.StackTrace);
            File.AppendAllText(filePath + @"Logs\" + fileName, Environment.NewLine);
            File.AppendAllText(filePath + @"Logs\" + fileName, "=======================================================================================" + Environment.NewLine);
        }

        public static void CheckForLogDirectory(string filePath)
        {
            // File.AppendAllText does not create folders, so the Logs directory must exist before
            // the first append; CreateDirectory also builds any missing parent folders.
            if (!Directory.Exists(filePath + @"Logs\"))
                Directory.CreateDirectory(filePath + @"Logs\");
        }
    }
}
