using System;
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity {
    /// <summary>
    /// One day's activity totals for the PDF report, with that day's detail readings attached in
    /// ASMeasurementDetails.
    /// </summary>
    public class PDFExportActivityMasterMeasurementData {
        private DateTime measurement_date;
        private int? total_steps_walked;
        private int? total_steps_run;
        private int? total_normal_duration;
        private int? total_intensive_duration;
        /// <summary>
        /// Distances are held in both kilometre and mile form so the display properties can choose
        /// by unit system without converting here.
        /// </summary>
        private decimal? total_normal_distance_km;
        private decimal? total_intensive_distance_km;
        private decimal? total_normal_distance_mile;
        private decimal? total_intensive_distance_mile;
        /// <summary>
        /// Fat burnt is held in grams and in ounces, plus a ready-made FatBurnt string.
        /// </summary>
        private decimal? fat_burnt_gram;
        private decimal? fat_burnt_ounce;
        private string fat_burnt;
        private decimal? daily_kkcal;
        private int? smile_level;
        private string smile_level_image;
        /// <summary>
        /// Stays null until assigned; nothing in this class creates the list.
        /// </summary>
        private List<PDFExportActivityDetailMeasurementData> as_measurement_details;

        /// <summary>
        /// Gets or sets the measurement date.
        /// </summary>
        /// <value>The measurement date.</value>
        public DateTime MeasurementDate {
            get { return measurement_date; }
            set { measurement_date = value; }
        }

        /// <summary>
        /// Gets or sets the total steps walked.
        /// </summary>
        /// <value>The total steps walked.</value>
        public int? TotalStepsWalked {
            get { return total_steps_walked; }
            set { total_steps_walked = value; }
        }

        /// <summary>
        /// Gets or sets the total steps run.
        /// </summary>
        /// <value>The total steps run.</value>
        public int? TotalStepsRun {
            get { return total_steps_run; }
            set { total_steps_run = value; }
        }

        /// <summary>
        /// Gets or sets the total normal duration.
        /// </summary>
        /// <value>The total normal duration.</value>
        public int? TotalNormalDuration {
            get { return total_normal_duration; }
            set { total_normal_duration = value; }
        }

        /// <summary>
        /// Gets or sets the total intensive duration.
        /// </summary>
        /// <value>The total intensive duration.</value>
        public int? TotalIntensiveDuration {
            get { return total_intensive_duration; }
            set { total_intensive_duration = value; }
        }

        /// <summary>
        /// Gets or sets the total normal distance km.
        /// </summary>
        /// <value>The total normal distance km.</value>
        public decimal? TotalNormalDistanceKm {
            get { return total_normal_distance_km; }
            set { total_normal_distance_km = value; }
        }

        /// <summary>
        /// Gets or sets the total intensive distance km.
        /// </summary>
        /// <value>The total intensive distance km.</value>
        public decimal? TotalIntensiveDistanceKm {
            get { return total_intensive_distance_km; }
            set { total_intensive_distance_km = value; }
        }

        /// <summary>
        /// Gets or sets the total normal distance mile.
        /// </summary>
        /// <value>The total normal distance mile.</value>
        public decimal? TotalNormalDistanceMile {
            get { return total_normal_distance_mile; }
            set { total_normal_distance_mile = value; }
        }

        /// <summary>
        /// Gets or sets the total intensive distance mile.
        /// </summary>
        /// <value>The total intensive distance mile.</value>
        public decimal? TotalIntensiveDistanceMile {
            get { return total_intensive_distance_mile; }
            set { total_intensive_distance_mile = value; }
        }

        /// <summary>
        /// Gets or sets the fat burnt gram.
        /// </summary>
        /// <value>The fat burnt gram.</value>
        public decimal? FatBurntGram {
            get { return fat_burnt_gram; }
            set { fat_burnt_gram = value; }
        }

        /// <summary>
        /// Gets or sets the fat burnt ounce.
        /// </summary>
        /// <value>The fat burnt ounce.</value>
        public decimal? FatBurntOunce {
            get { return fat_burnt_ounce; }
            set { fat_burnt_ounce = value; }
        }

        /// <summary>
        /// Gets or sets the fat burnt.
        /// </summary>
        /// <value>The fat burnt.</value>
        public string FatBurnt {
            get { return fat_burnt; }
            set { fat_burnt = value; }
        }

        /// <summary>
        /// Gets or sets the daily kkcal.
        /// </summary>
        /// <value>The daily kkcal.</value>
        public decimal? DailyKKcal {
            get { return daily_kkcal; }
            set { daily_kkcal = value; }
        }

        /// <summary>
        /// Gets or sets the smile level.
        /// </summary>
        /// <value>The smile level.</value>
        public int? SmileLevel {
            get { return smile_level; }
            set { smile_level = value; }
        }

        /// <summary>
        /// Gets or sets the smile level image.
        /// </summary>
        /// <value>The smile level image.</value>
        public string SmileLevelImage {
            get { return smile_level_image; }
            set { smile_level_image = value; }
        }

        /// <summary>
        /// Gets the total normal distance display.
        /// </summary>
        /// <value>The total normal distance display.</value>
        public string TotalNormalDistanceDisplay {
            get {
                // The kilometre value gates both branches, so a day with no kilometre figure or
                // zero kilometres shows "0" even in Imperial mode, whatever
                // TotalNormalDistanceMile holds.
                if (TotalNormalDistanceKm != null && TotalNormalDistanceKm.GetValueOrDefault() > 0) {
                    // The unit system is read from global settings on every get, so changing
                    // MetricFormat changes the text without touching this object.
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        return (Convert.ToDecimal(TotalNormalDistanceMile).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo));
                    else
                        return (Convert.ToDecimal(TotalNormalDistanceKm).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo));
                }
                else
                    return "0";
            }
        }

        /// <summary>
        /// Gets the total intensive distance display.
        /// </summary>
        /// <value>The total intensive distance display.</value>
        public string TotalIntensiveDistanceDisplay {
            get {
                // Same rule as TotalNormalDistanceDisplay: only a positive kilometre value lets
                // either unit be shown.
                if (TotalIntensiveDistanceKm != null && TotalIntensiveDistanceKm.GetValueOrDefault() > 0) {
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        return (Convert.ToDecimal(TotalIntensiveDistanceMile).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo));
                    else
                        return (Convert.ToDecimal(TotalIntensiveDistanceKm).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo));
                }
                else
                    return "0";
            }
        }

        /// <summary>
        /// Gets or sets the AS measurement details.
        /// </summary>
        /// <value>The AS measurement details.</value>
        public List<PDFExportActivityDetailMeasurementData> ASMeasurementDetails {
            // Returns the stored reference itself, so callers that add to it change this object's
            // list.
            get { return as_measurement_details; }
            set { as_measurement_details = value; }
        }
    }
}
