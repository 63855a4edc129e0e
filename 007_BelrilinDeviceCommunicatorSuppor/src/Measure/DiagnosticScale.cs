/*
 * Holds one body-composition reading: date and time, weight in kilograms, pounds and stones, and
 * fat, water, muscle, bone, segmental and metabolic-rate values. SBF48 fills only the date, time,
 * weights, fat, water and muscles.
 */
using System;

namespace Belrilin.DeviceCommunicator.SupportLib.Measure
{
	public class DiagnosticScale
	{
		/// <summary>
		/// Time stays DateTime.MinValue until a reader sets it.
		/// </summary>
		public DiagnosticScale()
		{
			Time = DateTime.MinValue;
		}
		public DateTime Date { get; set; }

		public DateTime Time { get; set; }

		public decimal WeightInKG { get; set; }

		public decimal WeightInLb { get; set; }

		public decimal WeightInSt { get; set; }

		public decimal BodyFat { get; set; }

		public decimal Water { get; set; }

		public decimal Muscles { get; set; }

		public decimal BonesInKG { get; set; }

		public decimal BonesInLb { get; set; }

		public decimal BonesInSt { get; set; }

		public decimal UpperBodyFat { get; set; }

		public decimal LowerBodyFat { get; set; }

		public decimal UpperBodyMuscles { get; set; }

		public decimal LowerBodyMuscles { get; set; }

		public int BMR { get; set; }

		public int AMR { get; set; }
	}
}
