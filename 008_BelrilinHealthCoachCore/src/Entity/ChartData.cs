/*
 * Holds one measurement's systolic, diastolic and pulse values together with its date, display
 * colors, grade and flags, for use in charts. It has no behavior of its own, and an instance can
 * carry further instances of the same type.
 */
using System;
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class ChartData
    {
        public int Systolic { get; set; }
        public int Diastolic { get; set; }
        public int Pulse { get; set; }
        public int MAD { get; set; }
        /// <summary>
        /// The date exists both as this DateTime and as the string properties below, and nothing
        /// here keeps them consistent.
        /// </summary>
        public DateTime dtMeasurementDate { get; set; }
        public string MeasurementDate { get; set; }
        public string MeasurementDateView { get; set; }
        public string MeasurementTime { get; set; }
        public string SeriesColor { get; set; }
        public string PointColor { get; set; }
        public string Comment { get; set; }
        public Enums.TimePeriod TimePeriod { get; set; }
        public string StrTimePeriod { get; set; }
        /// <summary>
        /// This is null unless it is assigned.
        /// </summary>
        public List<ChartData> AllData { get; set; }
        public string SystolicPointColor { get; set; }
        public string PulsePointColor { get; set; }
        public string MADPointColor { get; set; }
        /// <summary>
        /// Nullable, so a reading with no device stays null.
        /// </summary>
        public int? DeviceId { get; set; }
        public int SeriesCount { get; set; }
        public string StreeLevelImage { get; set; }
        public Enums.WHOGrade Grade { get; set; }
        public string GradeValue { get; set; }
        public bool IsManually { get; set; }
        public bool HeartRhythmDisturbance { get; set; }
        public bool RestIndicator { get; set; }
    }
}
