/*
 * Holds one activity measurement for a patient and turns its raw step, duration and distance
 * fields into chart values. Stored fields keep each value split into a normal part and an
 * intensive part (walked and run for steps), and the calculated properties add the two parts
 * together. The display properties pick miles or kilometres from the global MetricFormat setting
 * and round to one decimal place. The bar-height properties return fixed marker sizes when data
 * exists. All results are computed on each read from the current field values, so nothing has to
 * be recomputed after a setter runs.
 */
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class ASChartData
    {
        private int _ASMeasurementDetailId;
        private int _PatientID;
        private System.DateTime _MeasurementDate;
        /// <summary>
        /// The time of day is held apart from MeasurementDate and may be absent, while
        /// MeasurementDate is always set.
        /// </summary>
        private System.Nullable<System.DateTime> _MeasurementTime;
        private System.Nullable<int> _NormalDuration;
        private System.Nullable<int> _IntensiveDuration;
        private System.Nullable<int> _StepWalked;
        private System.Nullable<int> _StepRun;
        private System.Nullable<decimal> _NormalDistanceKm;
        private System.Nullable<decimal> _IntensiveDistanceKm;
        private System.Nullable<decimal> _NormalDistanceMiles;
        private System.Nullable<decimal> _IntensiveDistanceMiles;
        /// <summary>
        /// Colour strings are stored exactly as assigned and are not checked here.
        /// </summary>
        private string _SeriesColor_Walked;
        private string _SeriesColor_Run;
        private System.Nullable<decimal> _DailyCalConsumption;
        private System.Nullable<decimal> _FatBurntGram;
        /// <summary>
        /// Set to SmileReward.None by the constructor, so a new instance starts with that value
        /// explicitly rather than the enum default.
        /// </summary>
        private Enums.SmileReward _SmileLevel;
        private bool _IsManually;

        public ASChartData()
        {
            SmileLevel = Enums.SmileReward.None;
        }

        public int ASMeasurementDetailId
        {
            get { return _ASMeasurementDetailId; }
            set { _ASMeasurementDetailId = value; }
        }
        public int PatientID
        {
            get { return _PatientID; }
            set { _PatientID = value; }
        }
        public System.DateTime MeasurementDate
        {
            get { return _MeasurementDate; }
            set { _MeasurementDate = value; }
        }
        public System.Nullable<System.DateTime> MeasurementTime
        {
            get { return _MeasurementTime; }
            set { _MeasurementTime = value; }
        }
        public System.Nullable<int> NormalDuration
        {
            get { return _NormalDuration; }
            set { _NormalDuration = value; }
        }
        public System.Nullable<int> IntensiveDuration
        {
            get { return _IntensiveDuration; }
            set { _IntensiveDuration = value; }
        }
        public System.Nullable<int> StepWalked
        {
            get { return _StepWalked; }
            set { _StepWalked = value; }
        }
        public System.Nullable<int> StepRun
        {
            get { return _StepRun; }
            set { _StepRun = value; }
        }
        public System.Nullable<decimal> NormalDistanceKm
        {
            get { return _NormalDistanceKm; }
            set { _NormalDistanceKm = value; }
        }
        public System.Nullable<decimal> IntensiveDistanceKm
        {
            get { return _IntensiveDistanceKm; }
            set { _IntensiveDistanceKm = value; }
        }
        public System.Nullable<decimal> NormalDistanceMiles
        {
            get { return _NormalDistanceMiles; }
            set { _NormalDistanceMiles = value; }
        }
        public System.Nullable<decimal> IntensiveDistanceMiles
        {
            get { return _IntensiveDistanceMiles; }
            set { _IntensiveDistanceMiles = value; }
        }

        #region Calculated Fields
        /// <summary>
        /// A missing part counts as 0, so this is never null; for example StepRun null and
        /// StepWalked 1200 gives 1200, and both null gives 0.
        /// </summary>
        public System.Nullable<int> TotalSteps
        {
            get { return (StepRun.HasValue ? StepRun.Value : 0) + (StepWalked.HasValue ? StepWalked.Value : 0); }
        }
        /// <summary>
        /// Adds the intensive and normal durations with null read as 0, so two missing values give
        /// 0 rather than null.
        /// </summary>
        public System.Nullable<int> TotalDuration
        {
            get { return (IntensiveDuration.HasValue ? IntensiveDuration.Value : 0) + (NormalDuration.HasValue ? NormalDuration.Value : 0); }
        }
        /// <summary>
        /// Null parts count as 0, so the result is always a number; the display properties below
        /// rely on this total to decide whether anything was recorded.
        /// </summary>
        public System.Nullable<decimal> TotalDistanceKm
        {
            get { return (IntensiveDistanceKm.HasValue ? IntensiveDistanceKm.Value : 0) + (NormalDistanceKm.HasValue ? NormalDistanceKm.Value : 0); }
        }
        public System.Nullable<decimal> TotalDistanceMiles
        {
            get { return (IntensiveDistanceMiles.HasValue ? IntensiveDistanceMiles.Value : 0) + (NormalDistanceMiles.HasValue ? NormalDistanceMiles.Value : 0); }
        }
        public string SeriesColor_Walked
        {
            get { return _SeriesColor_Walked; }
            set { _SeriesColor_Walked = value; }
        }
        public string SeriesColor_Run
        {
            get { return _SeriesColor_Run; }
            set { _SeriesColor_Run = value; }
        }
        /// <summary>
        /// Returns null unless the kilometre total is above zero. In that case it uses the miles
        /// total under the "Imperial" setting and the kilometre total otherwise. The value is
        /// rounded by formatting it with "N1" in the app culture and converting the text back, so
        /// 3.456 km becomes 3.5. The miles value is only reached when kilometres are positive.
        /// </summary>
        public System.Nullable<decimal> TotalDistanceDisplay
        {
            get
            {
                if ((TotalDistanceKm != null) && (TotalDistanceKm > 0))
                {
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        return System.Convert.ToDecimal(System.Convert.ToDecimal(TotalDistanceMiles).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo));
                    else
                        return System.Convert.ToDecimal(System.Convert.ToDecimal(TotalDistanceKm).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo));
                }
                else
                { return null; }
            }
        }
        public System.Nullable<decimal> NormalDistanceDisplay
        {
            get
            {
                // Checks the kilometre value even when miles will be shown. If NormalDistanceMiles
                // is null, Convert.ToDecimal receives a boxed null and yields 0.
                if ((NormalDistanceKm != null) && (NormalDistanceKm > 0))
                {
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        return System.Convert.ToDecimal(System.Convert.ToDecimal(NormalDistanceMiles).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo));
                    else
                        return System.Convert.ToDecimal(System.Convert.ToDecimal(NormalDistanceKm).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo));
                }
                else
                { return null; }
            }
        }
        public System.Nullable<decimal> IntensiveDistanceDisplay
        {
            get
            {
                // There are no braces here, so the first else pairs with the inner Imperial check
                // and the second else pairs with this kilometre check. This gives the same
                // branches as NormalDistanceDisplay.
                if ((IntensiveDistanceKm != null) && (IntensiveDistanceKm > 0))
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        return System.Convert.ToDecimal(System.Convert.ToDecimal(IntensiveDistanceMiles).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo));
                    else
                        return System.Convert.ToDecimal(System.Convert.ToDecimal(IntensiveDistanceKm).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo));
                else
                { return null; }
            }
        }

        /// <summary>
        /// Gives a constant 5 whenever either step count is present, even if it is 0, and gives 0
        /// only when both are null. The actual step count does not change the height.
        /// </summary>
        public decimal TotalStepsBarHeight
        {
            get
            {
                decimal returnValue;
                if (StepRun == null && StepWalked == null)
                    returnValue = 0;
                else
                    returnValue = System.Convert.ToDecimal(5);

                return returnValue;
            }
        }
        /// <summary>
        /// Works the same way as TotalStepsBarHeight: 0 when both durations are null, otherwise a
        /// constant 5.
        /// </summary>
        public decimal TotalDurationBarHeight
        {
            get
            {
                decimal returnValue;
                if (IntensiveDuration == null && NormalDuration == null)
                    returnValue = 0;
                else
                    returnValue = System.Convert.ToDecimal(5);

                return returnValue;
            }
        }
        /// <summary>
        /// Checks the rounded display values, so a zero or missing distance in both parts gives
        /// null rather than 0. For example, NormalDistanceKm 0 with IntensiveDistanceKm null
        /// returns null, while any positive part returns 0.05.
        /// </summary>
        public System.Nullable<decimal> TotalDistanceBarHeight
        {
            get
            {
                if (IntensiveDistanceDisplay != null || NormalDistanceDisplay != null)
                    return System.Convert.ToDecimal(0.05);
                else
                { return null; }
            }
        }

        public System.Nullable<decimal> DailyCalConsumption
        {
            get { return _DailyCalConsumption; }
            set { _DailyCalConsumption = value; }
        }

        public System.Nullable<decimal> FatBurntGram
        {
            get { return _FatBurntGram; }
            set { _FatBurntGram = value; }
        }

        public Enums.SmileReward SmileLevel
        {
            get { return _SmileLevel; }
            set { _SmileLevel = value; }
        }
        public bool IsManually
        {
            get { return _IsManually; }
            set { _IsManually = value; }
        }
        #endregion

        /// <summary>
        /// Holds other chart points of the same type for a tooltip. It stays null until a caller
        /// assigns a list, and the entries are not linked back to this instance.
        /// </summary>
        private List<ASChartData> _ToolTipAllData;
        public List<ASChartData> ToolTipAllData
        {
            get
            {
                return _ToolTipAllData;
            }
            set
            {
                _ToolTipAllData = value;
            }
        }
        
    }
}
