/*
 * Carries one glucose reading: its date and time, the sugar level in mg/dL and mmol/L, values and
 * text for a settings unit and a device unit, flags, comments, medication links and revision
 * fields. Time gives the display text of the time.
 */
using System;
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class GlucoseMeasurement
    {
        public int GlucoseMeasurementID { get; set; }

        public int PatientId { get; set; }

        public DateTime MeasurementDate { get; set; }

        public DateTime MeasurementTime { get; set; }

        /// <summary>
        /// Nullable, so a reading may carry no marking.
        /// </summary>
        public short? Marking { get; set; }

        public decimal SugarLevelMgDL { get; set; }

        public decimal SugarLevelMMOLL { get; set; }

        public decimal SugarLevelForSettingsUnit { get; set; }

        public decimal SugarLevelForDeviceUnit { get; set; }

        public string SugarLevelStringForSettingsUnit { get; set; }

        public string SugarLevelStringForDeviceUnit { get; set; }

        public string Unit { get; set; }

        public string UnitDisplayText { get; set; }

        public int DeviceClassDurationSettingId { get; set; }

        public int? DeviceId { get; set; }

        public int? StressLevel { get; set; }

        public bool IncludeInGraph { get; set; }

        public bool IsAddedManually { get; set; }

        public bool IsUpdatedManually { get; set; }

        public bool IsInvalidData { get; set; }

        public bool IsDeleted { get; set; }

        public string Comment { get; set; }

        public string CommentWithMedication { get; set; }

        public string DayDuration { get; set; }

        public string GlucoseTargetImage { get; set; }

        public string GlucoseTargetColor { get; set; }

        public DateTime? CreatedDate { get; set; }

        public int TempMeasurementID { get; set; }

        /// <summary>
        /// Stays null until assigned, since nothing here creates the list.
        /// </summary>
        public List<MeasurementMedicationRef> MeasurementMedicationRefToInsert { get; set; }

        public bool IsChecked { get; set; }

        public int Revision { get; set; }

        public DateTime? UpdatedDate { get; set; }

        public string MedicineIds { get; set; }

        /// <summary>
        /// Formats with the English culture and the pattern from GeneralMethods.TimeFormat(), so
        /// the text doesn't follow the app culture.
        /// </summary>
        public string Time
        {
            get { return MeasurementTime.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo); }
        }
    }
}
