/*
 * Holds a patient's activity settings: step goal, body weight in both pounds and kg, and walk and
 * run stride lengths in cm and in feet plus inches, with audit and revision fields. Nothing in
 * this class converts between the paired units. WeightDisplayString picks the pound or kg value
 * according to settings.MetricFormat.
 */
using System;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class ASSettings
    {
        public int ASSettingsID { get; set; }
        public int? PatientID { get; set; }
        public int? GoalSteps { get; set; }
        public decimal? WeightPound { get; set; }
        public decimal? WeightKg { get; set; }
        public int? StrideWalkCM { get; set; }
        public int? StrideWalkFt { get; set; }
        public int? StrideWalkInch { get; set; }
        public int? StrideRunCM { get; set; }
        public int? StrideRunFt { get; set; }
        public int? StrideRunInch { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public int? Revision { get; set; }
        public Boolean IsDeleted { get; set; }

        public string WeightDisplayString
        {
            get
            {
                // WeightKg decides whether a weight is shown, even in Imperial mode, where a null
                // WeightPound prints as "0.0". A kg weight of 72.36 prints as "72.4". With no
                // positive kg weight the result is an empty string rather than the "0" used by
                // ASMeasurements.
                if (WeightKg != null && WeightKg > 0)
                {
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        return Convert.ToDecimal(WeightPound).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                    else
                        return Convert.ToDecimal(WeightKg).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

    }
    
}
