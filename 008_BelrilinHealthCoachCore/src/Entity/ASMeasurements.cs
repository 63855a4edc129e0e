/*
 * Holds activity totals for one measurement of a patient, with distances and fat burnt stored in
 * both metric and imperial fields, and owns its detail entries. The display properties format
 * these numbers in GeneralDeclaration.CurrentAppCultureInfo. They choose the mile or ounce field
 * when settings.MetricFormat matches "Imperial" and the km or gram field otherwise. A missing or
 * non-positive value is shown as the literal "0".
 */
using System;
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class ASMeasurements
    {
        public ASMeasurements()
        {
            // Starts with an empty list so callers can add detail entries without a null check.
            // The public setter can still replace it, including with null.
            ASMeasurementDetails = new List<ASMeasurementDetails>();
        }

        public int ASMeasurementId { get; set; }
        public int? SmileLevel { get; set; }
        public int? TotalStepsWalked { get; set; }
        public DateTime MeasurementDate { get; set; }
        public int? TotalStepsRun { get; set; }
        public int? TotalSteps { get; set; }
        public int? TotalDuration { get; set; }
        public int? TotalNormalDuration { get; set; }
        public int? TotalIntensiveDuration { get; set; }
        public DateTime CreatedDate { get; set; }
        public int PatientID { get; set; }
        public decimal? TotalDistanceKm { get; set; }
        public decimal? TotalNormalDistanceKm { get; set; }
        public decimal? TotalIntensiveDistanceKm { get; set; }
        public decimal? TotalDistanceMile { get; set; }
        public decimal? TotalNormalDistanceMile { get; set; }
        public decimal? TotalIntensiveDistanceMile { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public int? StrideWalkCm { get; set; }
        public int? StrideRunCm { get; set; }
        public int? DeviceId { get; set; }
        public decimal? DailyKKcal { get; set; }
        public decimal? FatBurntGram { get; set; }
        public decimal? FatBurntOunce { get; set; }
        public List<ASMeasurementDetails> ASMeasurementDetails { get; set; }

        public string Date
        {
            get
            {
                return MeasurementDate.ToShortDateString();
            }
        }

        public string SmileLevelImage
        {
            get
            {
                // A null SmileLevel concatenates as an empty string and yields
                // "/Images\\Level.png". A level of 3 yields "/Images\\Level3.png".
                return "/Images\\Level" + SmileLevel + ".png";
            }
        }

        public string TotalDistanceDisplay
        {
            get
            {
                // The km field decides whether anything is shown, even in Imperial mode. A null
                // mile value there passes through Convert.ToDecimal as 0 and prints as "0.0". With
                // N1, a km value of 3.46 prints as "3.5" under an English culture. The fallback
                // "0" has no decimal place.
                if (TotalDistanceKm != null && TotalDistanceKm > 0)
                {
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        return Convert.ToDecimal(TotalDistanceMile).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                    else
                        return Convert.ToDecimal(TotalDistanceKm).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                }
                else
                {
                    return "0";
                }
            }
        }

        public string TotalNormalDistanceDisplay
        {
            get
            {
                // Same rule as TotalDistanceDisplay: the normal-km value gates both unit branches,
                // and the chosen field is shown with one decimal place.
                if (TotalNormalDistanceKm != null && TotalNormalDistanceKm > 0)
                {
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        return Convert.ToDecimal(TotalNormalDistanceMile).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                    else
                        return Convert.ToDecimal(TotalNormalDistanceKm).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                }
                else
                {
                    return "0";
                }
            }
        }

        public string TotalIntensiveDistanceDisplay
        {
            get
            {
                // Same rule again, here for the intensive distance fields. The intensive-km value
                // decides between the formatted value and "0".
                if (TotalIntensiveDistanceKm != null && TotalIntensiveDistanceKm > 0)
                {
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        return Convert.ToDecimal(TotalIntensiveDistanceMile).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                    else
                        return Convert.ToDecimal(TotalIntensiveDistanceKm).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                }
                else
                {
                    return "0";
                }
            }
        }
        
        public string FatBurntToDisplay
        {
            get
            {
                // Unlike the distance properties, the unit is checked first, and each unit is
                // gated by its own field, so a positive gram value does not make an ounce value
                // appear. N0 drops the fraction: 12.6 grams prints as "13".
                if(HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                {
                    if (FatBurntOunce != null && FatBurntOunce > 0)
                        return Convert.ToDecimal(FatBurntOunce).ToString("N0", GeneralDeclaration.CurrentAppCultureInfo);
                    else
                        return "0";
                }
                else
                {
                    if (FatBurntGram != null && FatBurntGram > 0)
                        return Convert.ToDecimal(FatBurntGram).ToString("N0", GeneralDeclaration.CurrentAppCultureInfo);
                    else
                        return "0";
                }
            }
        }

        public string DailyKKcalToDisplay
        {
            get
            {
                // Both branches format the same field the same way, so the result does not depend
                // on MetricFormat. For example, 1234.567 prints as "1,234.57" under an English
                // culture.
                if (DailyKKcal != null && DailyKKcal > 0)
                {
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        return Convert.ToDecimal(DailyKKcal).ToString("N2", GeneralDeclaration.CurrentAppCultureInfo);
                    else
                        return Convert.ToDecimal(DailyKKcal).ToString("N2", GeneralDeclaration.CurrentAppCultureInfo);
                }
                else
                {
                    return "0";
                }
            }
        }
    }
}
