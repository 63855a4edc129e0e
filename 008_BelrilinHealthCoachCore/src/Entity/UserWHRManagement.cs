/*
 * Plain data holder for one waist-hip measurement of a patient: each circumference in centimetres
 * and inches with display strings, the WHR value, a comment, audit dates, a revision and UI flags.
 */
using System;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class UserWHRManagement
    {
        // WHR Properties
        public int UserWHRId { get; set; }

        public int PatientId { get; set; }

        public DateTime MeasurementDate { get; set; }

        public string MeasurementDateString { get; set; }

        /// <summary>
        /// The centimetre and inch fields are set independently, and nothing here converts one to
        /// the other.
        /// </summary>
        public decimal WaistCircumferenceCm { get; set; }

        public decimal WaistCircumferenceInches { get; set; }

        public string WaistCircumferenceDisplayString { get; set; }

        public decimal HipCircumferenceCm { get; set; }

        public decimal HipCircumferenceInches { get; set; }

        public string HipCircumferenceDisplayString { get; set; }

        /// <summary>
        /// Stored as given, since no ratio is computed from the circumferences here.
        /// </summary>
        public decimal WHR { get; set; }

        public string WHRString { get; set; }

        public string Comment { get; set; }

        public DateTime? CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }

        public int Revision { get; set; }

        public DateTime? DeletedDate { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsChecked { get; set; }

        public bool IsAddMode { get; set; }

        public DateTime MeasurementTime { get; set; }

        public string MeasurementTimeString { get; set; }
    }
}
