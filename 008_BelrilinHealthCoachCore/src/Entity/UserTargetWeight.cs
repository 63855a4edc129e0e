using System;

namespace Belrilin.HealthCoach.Core.Entity
{
    /// <summary>
    /// Plain holder with no logic. The kilogram, pound and display-string forms of each weight are
    /// separate properties, so whatever sets one must set the others itself.
    /// </summary>
    public class UserTargetWeight
    {
        // Target Weight Properties
        public int TargetWeightId { get; set; }

        public int PatientId { get; set; }

        /// <summary>
        /// Non-nullable, so an unset start or target date reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime TargetStartDate { get; set; }

        public string TargetStartDateString { get; set; }

        public DateTime TargetDate { get; set; }

        public string TargetDateString { get; set; }

        public decimal CurrentWeightKg { get; set; }

        public decimal CurrentWeightPound { get; set; }

        public string CurrentWeightDisplayString { get; set; }

        public decimal TargetWeightKg { get; set; }

        public decimal TargetWeightPound { get; set; }

        public string TargetWeightDisplayString { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Null until assigned. Created, updated and deleted are the only dates here that may be
        /// absent.
        /// </summary>
        public DateTime? CreatedDate { get; set; }

        public string CreatedDateString { get; set; }

        public DateTime? UpdatedDate { get; set; }

        public DateTime? DeletedDate { get; set; }

        public int Revision { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsChecked { get; set; }

        /// <summary>
        /// If IsAddMode is true then value is added to grid
        /// </summary>
        public bool IsAddMode { get; set; }

        /// <summary>
        /// Weeks remaining after calculation
        /// </summary>
        public int Weeks { get; set; }

        /// <summary>
        /// Days remaining after calculation
        /// </summary>
        public int Days { get; set; }

        /// <summary>
        /// Average weight required per week
        /// </summary>
        public decimal AverageWeightKg { get; set; }

        /// <summary>
        /// Average weight required per week according to US unit
        /// </summary>
        public decimal AverageWeightPound { get; set; }

        /// <summary>
        /// Average weight display string to bind with label
        /// </summary>
        public string AverageWeightDisplayString { get; set; }

        public int InsertResult { get; set; }
    }
}
