using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity
{
	/// <summary>
	/// Help class which has the definition for Glucose chart data.
	/// </summary>
	public class GlucoseChartData
	{
		/// <summary>
		/// Gets or sets the PatientId.
		/// </summary>
		public int PatientId { get; set; }
		/// <summary>
		/// Gets or sets the SugarLevel.
		/// </summary>
		public decimal? SugarLevel { get; set; }
		/// <summary>
		/// Gets or sets the Comment.
		/// </summary>
		public string Comment { get; set; }
		/// <summary>
		/// Gets or sets the MeasurementDate.
		/// </summary>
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
		/// Gets or sets the PointColor.
		/// </summary>
		public string PointColor { get; set; }
		/// <summary>
		/// Gets or sets the SeriesCount.
		/// </summary>
		public int SeriesCount { get; set; }
		/// <summary>
		/// Gets or sets the All Data.
		/// </summary>
		public List<GlucoseChartData> AllData { get; set; }

		/// <summary>
		/// Get and set value of GlucoseTimeBlock.
		/// </summary>
		public Enums.GlucoseTimeBlocks GlucoseTimeBlock { get; set; }
		/// <summary>
		/// Get and set value of IsManually.
		/// </summary>
		public bool IsManually { get; set; }

		/// <summary>
		/// Get and set value of Unit.
		/// </summary>
		public string Unit { get; set; }

		/// <summary>
		/// Get and set value of GlucoseTargetsGrade.
		/// </summary>
		public Enums.GlucoseTargetsGrade GlucoseTargetsGrade { get; set; }

		/// <summary>
		/// Get and set value of GlucoseTargetsGradeValue.
		/// </summary>
		public string GlucoseTargetsGradeValue { get; set; }

		/// <summary>
		/// Gets the StrSugarLevel.
		/// </summary>
		public string StrSugarLevel
		{
			get
			{
                return GeneralMethods.GetSugarLevelDisplayValue(SugarLevel, "");
			}
		}
		/// <summary>
		/// Gets the StrMeasurementDate.
		/// </summary>
		public string StrMeasurementDate
		{
			get
			{
				// Keeps the first five characters of the short date in the current thread culture,
				// so "15.03.2024" becomes "15.03". Substring throws ArgumentOutOfRangeException if
				// that text is shorter than five characters.
				return MeasurementDate.ToShortDateString().Substring(0, 5);
			}
		}
		/// <summary>
		/// Gets the StrMeasurementTime.
		/// </summary>
		public string StrMeasurementTime
		{
			get
			{
				// Unlike ScaleChartData, there is no DateTime.MinValue check here, so an unset
				// time is formatted as midnight rather than left blank. The English culture keeps
				// the AM/PM designators fixed whatever the app language.
				return MeasurementTime.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);
			}
		}
	}
}
