/*
 * Carries one blood pressure reading with its date, time, time period, pulse and rhythm flags. It
 * also holds averages, min and max comments, medication links and revision fields. Date and Time
 * turn the stored values into display text, which is empty when the value is null.
 */
using System;
using System.Collections.Generic;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class Measurements
    {
        public int MeasurementID { get; set; }

        public int PatientId { get; set; }

        /// <summary>
        /// Nullable, so a record can lack systolic, diastolic or pulse values.
        /// </summary>
        public int? Systolic { get; set; }

        public int? Diastolic { get; set; }

        public int? Pulse { get; set; }

        public int? MAD { get; set; }

        public bool? HeartRhythmDisturbance { get; set; }

        public bool? RestIndicator { get; set; }

        public DateTime? MeasurementDate { get; set; }

        public DateTime? MeasurementTime { get; set; }

        public TimePeriod TimePeriod { get; set; }

        /// <summary>
        /// The averages are plain doubles, so an unset average reads as 0 rather than null.
        /// </summary>
        public double AvgSystolic { get; set; }

        public double AvgDiastolic { get; set; }

        public double AvgPulse { get; set; }

        public double AvgMAD { get; set; }

        public double? StressLevel { get; set; }

        public bool IncludeInGraph { get; set; }

        public string Comment { get; set; }

        public string CommentWithMedication { get; set; }

        public string ImageForWHO { get; set; }

        public bool IsAddedManually { get; set; }

        public bool IsUpdatedManually { get; set; }

        public bool IsDeleted { get; set; }

        public bool CheckAll { get; set; }

        public bool IsIrregularHeartbitDetected { get; set; }

        public bool IsInvalidSittingPosition { get; set; }

        public int? DeviceId { get; set; }

        public int? DeviceClassDurationSettingId { get; set; }

        public int Revision { get; set; }

        public DateTime? CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }

        public DateTime? DeletedDate { get; set; }

        public int tempMeasurementID { get; set; }

        /// <summary>
        /// Stays null until assigned, since nothing here creates the list.
        /// </summary>
        public List<MeasurementMedicationRef> MeasurementMedicationRefToInsert { get; set; }

        public bool IsAddMode { get; set; }

        public string SysDateTime { get; set; }

        public string DiaDateTime { get; set; }

        public string PulDateTime { get; set; }

        public string MaxSystolicComment { get; set; }

        public string MaxDiastolicComment { get; set; }

        public string MaxPulseComment { get; set; }

        public string MinSystolicComment { get; set; }

        public string MinDiastolicComment { get; set; }

        public string MinPulseComment { get; set; }

        public string MedicineIds { get; set; }

        public string TimePeriodCultured { get; set; }

        /// <summary>
        /// ToShortDateString follows the current thread culture. Time, by contrast, always uses the
        /// English culture.
        /// </summary>
        public string Date
        {
            get { return MeasurementDate != null ? MeasurementDate.Value.ToShortDateString() : String.Empty; }
        }

        public string Time
        {
            // Uses the pattern from GeneralMethods.TimeFormat() with English designators; a null
            // time gives an empty string.
            get { return MeasurementTime != null ? MeasurementTime.Value.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo) : String.Empty; }
        }
    }
}
