/*
 * Holds static default values used when migrating data: a stress level, a user level, a glucose
 * unit, meal-time windows with glucose target ranges in two units, day-part windows, and the
 * labels for these periods. All fields are mutable statics, so any code can reassign them for the
 * whole process.
 */
using System;
namespace Belrilin.HealthCoach.Data
{
    public class DataMigrationDefaultValues
    {
        //level
        public static int stressLevelValue = 5;

        //user level
        public static string Userlevel = "Basic";

        public static string DefaultUnit = "mg_dL";

        //entity password
        public static string password = "<DATABASE_PASSWORD>";

        //target and duration
        public static TimeSpan breakfastStartTime = TimeSpan.FromHours(4);
        /// <summary>
        /// Each meal window ends at minute 59 so the next one starts on the hour. Bedtime runs from
        /// 22:00 to 03:59, so its end is earlier than its start and any range check has to handle
        /// the wrap past midnight.
        /// </summary>
        public static TimeSpan breakfastEndTime = new TimeSpan(9, 59, 0);
        public static TimeSpan lunchStartTime = TimeSpan.FromHours(10);
        public static TimeSpan lunchEndTime = new TimeSpan(15, 59, 0);
        public static TimeSpan dinnerStartTime = TimeSpan.FromHours(16);
        public static TimeSpan dinnerEndTime = new TimeSpan(21, 59, 0);
        public static TimeSpan bedStartTime = TimeSpan.FromHours(22);
        public static TimeSpan bedEndTime = new TimeSpan(3, 59, 0);
        /// <summary>
        /// The mg/dL target range, 110 to 160, is stored separately from the mmol range below
        /// rather than being computed from it.
        /// </summary>
        public static decimal mgdlStartTarget = 110m;
        public static decimal mgdlEndTarget = 160m;
        public static decimal mmolStartTarget = 6.0m;
        public static decimal mmolEndTarget = 8.8m;

        //duration 
        public static TimeSpan morningStartTime = TimeSpan.FromHours(5);
        /// <summary>
        /// Morning ends at exactly 9:00 and daytime begins at 9:01, and evening ends at 20:00 while
        /// night begins at 20:01, so the boundaries work at the level of minutes.
        /// </summary>
        public static TimeSpan morningEndTime = TimeSpan.FromHours(9);
        public static TimeSpan dayTimeStartTime = new TimeSpan(9, 1, 0);
        public static TimeSpan dayTimeEndTime = new TimeSpan(17, 59, 0);
        public static TimeSpan eveningStartTime = TimeSpan.FromHours(18);
        public static TimeSpan eveningEndTime = TimeSpan.FromHours(20);
        public static TimeSpan nightStartTime = new TimeSpan(20, 1, 0);
        /// <summary>
        /// Night ends at 04:59, before its 20:01 start, so it wraps midnight just like the bedtime
        /// window.
        /// </summary>
        public static TimeSpan nightEndTime = new TimeSpan(4, 59, 0);
        
        /// <summary>
        /// Label strings for the four meal windows followed by the four day-part windows.
        /// </summary>
        public static string BreakfastDuration = "Breakfast";
        public static string LunchDuration = "Lunch";
        public static string DinnerDuration = "Dinner";
        public static string BedTimeDuration = "Bedtime";
        public static string MorningDuration = "Morning";
        public static string DayTimeDuration = "Daytime";
        public static string EveningDuration = "Evening";
        public static string NightDuration = "Night";
    }
}
