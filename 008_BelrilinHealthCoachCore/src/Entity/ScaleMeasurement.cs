/*
 * Holds one scale reading in metric and imperial units side by side, with body composition,
 * circumferences, WHR, energy figures, flags, comments, medication links and revision fields. The
 * display strings pick the kilogram or pound field by the app's metric setting. They format
 * through Display, so a null or 0 shows blank. Date and Time give the reading's date and time as
 * text.
 */
using System;
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class ScaleMeasurement
    {
        public int ScaleMeasurementID { get; set; }

        public int PatientId { get; set; }

        public int DeviceId { get; set; }

        public DateTime MeasurementDate { get; set; }

        public DateTime MeasurementTime { get; set; }

        /// <summary>
        /// Nothing here converts between kilograms, pounds and stones, so each unit field shows
        /// only what was stored in it.
        /// </summary>
        public decimal? WeightKg { get; set; }

        public decimal? WeightPound { get; set; }

        public decimal? WeightSt { get; set; }

        public decimal? BodyFatPct { get; set; }

        public decimal? BodyFatPctUpper { get; set; }

        public decimal? BodyFatPctLower { get; set; }

        public decimal? WaterPct { get; set; }

        public decimal? MusclePct { get; set; }

        public decimal? MusclePctUpper { get; set; }

        public decimal? MusclePctLower { get; set; }

        public decimal? BoneMassKg { get; set; }

        public decimal? BoneMassPound { get; set; }

        public decimal? BoneMassSt { get; set; }

        public decimal? BMI { get; set; }

        public decimal? WaistCircumferenceCm { get; set; }

        public decimal? WaistCircumferenceInches { get; set; }

        public decimal? HipCircumferenceCm { get; set; }

        public decimal? HipCircumferenceInches { get; set; }

        public decimal? WHR { get; set; }

        public decimal? TargetWeightKg { get; set; }

        public decimal? TargetWeightPound { get; set; }

        public int BMRKCal { get; set; }

        public int AMRKCal { get; set; }

        public int ActivityGrade { get; set; }

        public int StressLevel { get; set; }

        public bool IncludeInGraph { get; set; }

        public bool IsAddedManually { get; set; }

        public bool IsUpdatedManually { get; set; }

        public bool IsDeleted { get; set; }

        public bool CheckAll { get; set; }

        public string Comment { get; set; }

        public string CommentWithMedication { get; set; }

        public string DataTransferUnit { get; set; }

        public int Revision { get; set; }

        public DateTime? CreatedDate { get; set; }

        public int TempScaleMeasurementId { get; set; }

        public List<MeasurementMedicationRef> MeasurementMedicationRefToInsert { get; set; }

        public bool IsAddMode { get; set; }

        public bool IsChecked { get; set; }

        public DateTime? UpdatedDate { get; set; }

        public string IdealWeight { get; set; }

        public string MedicineIds { get; set; }

        // The display strings follow the reading's own values in the user's unit, with the app culture
        // as chShowTargetWeight and chShowWHR format theirs (weights and percentages one decimal,
        // circumferences none, WHR two); a missing value, or 0 as the edit dialog stores a blank box, shows blank.
        static bool IsImperial
        {
            // Read on every getter call, so a change of MetricFormat shows the next time a string
            // is read. Any value that CheckStringEquality does not match to "Imperial" picks the
            // metric fields.
            get { return HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"); }
        }

        static string Display(decimal? value, string format)
        {
            // With "N1" in an English culture, 1234.56 gives "1,234.6"; a German culture gives
            // "1.234,6". Both null and 0 give an empty string.
            return value.HasValue && value.Value != 0 ? value.Value.ToString(format, GeneralDeclaration.CurrentAppCultureInfo) : string.Empty;
        }

        public string WeightDisplayString { get { return Display(IsImperial ? WeightPound : WeightKg, "N1"); } }

        public string BodyFatPctString { get { return Display(BodyFatPct, "N1"); } }

        public string BodyFatPctUpperString { get { return Display(BodyFatPctUpper, "N1"); } }

        public string BodyFatPctLowerString { get { return Display(BodyFatPctLower, "N1"); } }

        public string WaterPctString { get { return Display(WaterPct, "N1"); } }

        public string MusclePctString { get { return Display(MusclePct, "N1"); } }

        public string MusclePctUpperString { get { return Display(MusclePctUpper, "N1"); } }

        public string MusclePctLowerString { get { return Display(MusclePctLower, "N1"); } }

        public string BoneMassDisplayString { get { return Display(IsImperial ? BoneMassPound : BoneMassKg, "N1"); } }

        public string BMIString { get { return Display(BMI, "N1"); } }

        /// <summary>
        /// Doesn't go through Display, so an AMR of 0 shows "0" rather than blank, and so does an
        /// activity grade of 0.
        /// </summary>
        public string AMRKcalString { get { return AMRKCal.ToString(GeneralDeclaration.CurrentAppCultureInfo); } }

        public string ActivityGradeString { get { return ActivityGrade.ToString(GeneralDeclaration.CurrentAppCultureInfo); } }

        /// <summary>
        /// "N0" drops the fraction, so 81.6 shows as "82".
        /// </summary>
        public string WaistCircumferenceDisplayString { get { return Display(IsImperial ? WaistCircumferenceInches : WaistCircumferenceCm, "N0"); } }

        public string HipCircumferenceDisplayString { get { return Display(IsImperial ? HipCircumferenceInches : HipCircumferenceCm, "N0"); } }

        /// <summary>
        /// Two places, so 0.857 shows as "0.86".
        /// </summary>
        public string WHRString { get { return Display(WHR, "N2"); } }

        public string TargetWeightDisplayString { get { return Display(IsImperial ? TargetWeightPound : TargetWeightKg, "N1"); } }

        /// <summary>
        /// True when the reading was either added or edited by hand.
        /// </summary>
        public bool ShowImageForIsManualy
        {
            get { return IsUpdatedManually || IsAddedManually; }
        }

        public string Date
        {
            // ToShortDateString follows the current thread culture, whereas Time uses the English
            // culture with the pattern from GeneralMethods.TimeFormat().
            get { return MeasurementDate.ToShortDateString(); }
        }

        public string Time
        {
            get { return MeasurementTime.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo); }
        }
    }
}
