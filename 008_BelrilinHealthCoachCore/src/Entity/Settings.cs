/*
 * Plain data holder for application preferences such as date, time and unit formats, language and
 * startup flags.
 */
namespace Belrilin.HealthCoach.Core.Entity
{
    public class Settings
    {
        public int SettingID { get; set; }

        public string DateFormat { get; set; }

        public string TimeFormat { get; set; }

        public bool Is24Hours { get; set; }

        public string MetricFormat { get; set; }

        /// <summary>
        /// Holds the unit as an Enums.Unit value; nothing here keeps it in step with MetricFormat.
        /// </summary>
        public Enums.Unit MetricFormat1 { get; set; }

        public string Language { get; set; }

        public bool IsAutomaticUpdateCheck { get; set; }

        public string Version { get; set; }

        public bool IsShowStartupGuide { get; set; }
    }
}
