using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity
{
	/// <summary>
	/// Help class which has the definition for Scale chart data.
	/// </summary>
	public class ScaleChartData
	{
		/// <summary>
		/// Gets or sets the PatientId.
		/// </summary>
		public int PatientId { get; set; }
		/// <summary>
		/// Gets or sets the Weight.
		/// </summary>
		public decimal? Weight { get; set; }
		
		/// <summary>
		/// Gets or sets the TargetWeightKg.
		/// </summary>
		public decimal? TargetWeightKg { get; set; }
		/// <summary>
		/// Gets or sets the TargetWeightPound.
		/// </summary>
		public decimal? TargetWeightPound { get; set; }
		/// <summary>
		/// Gets or sets the BodyFatPct.
		/// </summary>
		public decimal? BodyFatPct { get; set; }
		/// <summary>
		/// Gets or sets the BodyFatPctUpper.
		/// </summary>
		public decimal? BodyFatPctUpper { get; set; }
		/// <summary>
		/// Gets or sets the BodyFatPctLower.
		/// </summary>
		public decimal? BodyFatPctLower { get; set; }
		/// <summary>
		/// Gets or sets the WaterPct.
		/// </summary>
		public decimal? WaterPct { get; set; }
		/// <summary>
		/// Gets or sets the MusclePct.
		/// </summary>
		public decimal? MusclePct { get; set; }
		/// <summary>
		/// Gets or sets the MusclePctUpper.
		/// </summary>
		public decimal? MusclePctUpper { get; set; }
		/// <summary>
		/// Gets or sets the MusclePctLower.
		/// </summary>
		public decimal? MusclePctLower { get; set; }
		/// <summary>
		/// Gets or sets the Comment.
		/// </summary>
		public string Comment { get; set; }
		/// <summary>
		/// Gets or sets the MeasurementDate.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets the MeasurementDate.")]
		public System.DateTime MeasurementDate { get; set; }
		/// <summary>
		/// Gets or sets the MeasurementTime.
		/// </summary>
		public System.DateTime MeasurementTime { get; set; }
		/// <summary>
		/// Gets or sets the SeriesColor.
		/// </summary>
		public string SeriesColor { get; set; }
		/// <summary>
		/// Gets or sets the Point Color.
		/// </summary>
		public string PointColor { get; set; }
		/// <summary>
		/// Gets or sets the Pulse Point Color.
		/// </summary>
		public string PulsePointColor { get; set; }
		/// <summary>
		/// Gets or sets the Target Wt Point Color.
		/// </summary>
		public string TargetWeightPointColor { get; set; }
		/// <summary>
		/// Gets or sets the Series Count.
		/// </summary>
		public int SeriesCount { get; set; }
		/// <summary>
		/// Gets or sets the Target Wt Point Size.
		/// </summary>
		public int TargetWeightPointSize { get; set; }
		/// <summary>
		/// Gets or sets the Target Weight Comment.
		/// </summary>
		public string TargetWeightComment { get; set; }
		/// <summary>
		/// Gets or sets the Is Manually.
		/// </summary>
		public bool IsManually { get; set; }
		/// <summary>
		/// Gets or sets the All Data.
		/// </summary>
		public List<ScaleChartData> AllData { get; set; }
		/// <summary>
		/// Gets the StrWeight.
		/// </summary>
		public string StrWeight
		{
			get
			{
				string returnValue = string.Empty;

				// Only null gives an empty string; a zero weight still produces text. Rounding is
				// half away from zero to one decimal, so 72.25 becomes "72.3" where the default
				// banker's rounding would give "72.2". The decimal separator follows the current
				// thread culture.
				if (Weight.HasValue)
					returnValue = System.Math.Round(Weight.Value, 1, System.MidpointRounding.AwayFromZero).ToString();

				return returnValue;
			}
		}

		/// <summary>
		/// Gets the StrTargetWeightKg.
		/// </summary>
		public string StrTargetWeightKg
		{
			get
			{
				string returnValue = string.Empty;

				// As with Weight, only null is blanked here; zero still produces text.
				if (TargetWeightKg.HasValue)
					returnValue = System.Math.Round(TargetWeightKg.Value, 1, System.MidpointRounding.AwayFromZero).ToString();

				return returnValue;
			}
		}

		/// <summary>
		/// Gets the StrBodyFatPct.
		/// </summary>
		public string StrBodyFatPct
		{
			get
			{
				string returnValue = string.Empty;

				// Unlike the weights, a zero or negative percentage also gives an empty string, so
				// it never shows as "0". Rounding matches the weight: 18.45 becomes "18.5".
				if (BodyFatPct.HasValue && BodyFatPct.Value > 0)
					returnValue = System.Math.Round(BodyFatPct.Value, 1, System.MidpointRounding.AwayFromZero).ToString();

				return returnValue;

			}
		}

		/// <summary>
		/// Gets the StrBodyFatPctUpper.
		/// </summary>
		public string StrBodyFatPctUpper
		{
			get
			{
				string returnValue = string.Empty;

				// The range bounds follow the same rule and stay blank unless positive.
				if (BodyFatPctUpper.HasValue && BodyFatPctUpper.Value > 0)
					returnValue = System.Math.Round(BodyFatPctUpper.Value, 1, System.MidpointRounding.AwayFromZero).ToString();

				return returnValue;
			}
		}

		/// <summary>
		/// Gets the StrBodyFatPctLower.
		/// </summary>
		public string StrBodyFatPctLower
		{
			get
			{
				string returnValue = string.Empty;

				if (BodyFatPctLower.HasValue && BodyFatPctLower.Value > 0)
					returnValue = System.Math.Round(BodyFatPctLower.Value, 1, System.MidpointRounding.AwayFromZero).ToString();

				return returnValue;

			}
		}

		/// <summary>
		/// Gets the StrWaterPct.
		/// </summary>
		public string StrWaterPct
		{
			get
			{
				string returnValue = string.Empty;

				if (WaterPct.HasValue && WaterPct.Value > 0)
					returnValue = System.Math.Round(WaterPct.Value, 1, System.MidpointRounding.AwayFromZero).ToString();

				return returnValue;
			}
		}

		/// <summary>
		/// Gets the StrMusclePct.
		/// </summary>
		public string StrMusclePct
		{
			get
			{
				string returnValue = string.Empty;

				if (MusclePct.HasValue && MusclePct.Value > 0)
					returnValue = System.Math.Round(MusclePct.Value, 1, System.MidpointRounding.AwayFromZero).ToString();

				return returnValue;

			}
		}
		/// <summary>
		/// Gets the StrMusclePctUpper.
		/// </summary>
		public string StrMusclePctUpper
		{
			get
			{
				string returnValue = string.Empty;

				if (MusclePctUpper.HasValue && MusclePctUpper.Value > 0)
					returnValue = System.Math.Round(MusclePctUpper.Value, 1, System.MidpointRounding.AwayFromZero).ToString();

				return returnValue;
			}
		}

		/// <summary>
		/// Gets the StrMusclePctLower.
		/// </summary>
		public string StrMusclePctLower
		{
			get
			{
				string returnValue = string.Empty;

				if (MusclePctLower.HasValue && MusclePctLower.Value > 0)
					returnValue = System.Math.Round(MusclePctLower.Value, 1, System.MidpointRounding.AwayFromZero).ToString();

				return returnValue;
			}
		}
		/// <summary>
		/// Gets the StrMeasurementDate.
		/// </summary>
		public string StrMeasurementDate
		{
			get
			{
				// Shows only the month and a two-digit year, with no day. For example, 15 March
				// 2024 gives "03.24" for German. In the other pattern "/" is the date-separator
				// placeholder, so CurrentAppCultureInfo's own separator replaces it, e.g. "03/24"
				// for a slash-separated culture.
				return MeasurementDate.ToString(
                    GeneralDeclaration.settings.Language == GeneralDeclaration.germanCulture ? "MM.yy" : "MM/yy", GeneralDeclaration.CurrentAppCultureInfo);
			}
		}

		/// <summary>
		/// Gets the StrMeasurementTime.
		/// </summary>
		public string StrMeasurementTime
		{
			get
			{
				// DateTime.MinValue marks a missing time and yields an empty string. Any other
				// value is formatted with the English culture, so the AM/PM designators do not
				// change with the app language.
				return MeasurementTime != System.DateTime.MinValue
					? MeasurementTime.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo)
					: string.Empty;
			}
		}

	}
}
