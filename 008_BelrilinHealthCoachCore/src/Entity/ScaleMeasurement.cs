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

        public string WeightDisplayString { get; set; }

        public string BodyFatPctString { get; set; }

        public string BodyFatPctUpperString { get; set; }

        public string BodyFatPctLowerString { get; set; }

        public string WaterPctString { get; set; }

        public string MusclePctString { get; set; }

        public string MusclePctUpperString { get; set; }

        public string MusclePctLowerString { get; set; }

        public string BoneMassDisplayString { get; set; }

        public string BMIString { get; set; }

        public string AMRKcalString { get; set; }

        public string ActivityGradeString { get; set; }

        public string WaistCircumferenceDisplayString { get; set; }

        public string HipCircumferenceDisplayString { get; set; }

        public string WHRString { get; set; }

        public string TargetWeightDisplayString { get; set; }

        public bool ShowImageForIsManualy
        {
            get { return IsUpdatedManually || IsAddedManually; }
        }

        public string Date
        {
            get { return MeasurementDate.ToShortDateString(); }
        }

        public string Time
        {
            get { return MeasurementTime.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo); }
        }
    }
}
