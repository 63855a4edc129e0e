using Belrilin.HealthCoach.Core.Entity;
using System;

namespace Belrilin.HealthCoach.Core.Entity
{
    /// <summary>
    /// Entity Class for MeasurementMedicationRef
    /// </summary>
    public class MeasurementMedicationRef
    {
        #region Public Properties

        /// <summary>
        /// Measurement medication Name
        /// </summary>
        public string MedicationName { get; set; }

        /// <summary>
        /// MeasurementMedicationRef Id
        /// </summary>
        public int MeasurementMedicationRefId { get; set; }

        /// <summary>
        /// Medication Id
        /// </summary>
        public int MedicationId { get; set; }

        /// <summary>
        /// Gets or sets the glucose measurement id.
        /// </summary>
        /// <value>
        /// The glucose measurement id.
        /// </value>
        public int? GlucoseMeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the scale measurement id.
        /// </summary>
        /// <value>
        /// The scale measurement id.
        /// </value>
        public int? ScaleMeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the BP measurement id.
        /// </summary>
        /// <value>
        /// The BP measurement id.
        /// </value>
        public int? BPMeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the AS measurement detail id.
        /// </summary>
        /// <value>
        /// The AS measurement detail id.
        /// </value>
        public int? ASMeasurementDetailId { get; set; }

        /// <summary>
        /// Gets or sets the PatientId Id.
        /// </summary>
        /// <value>
        /// The patient id.
        /// </value>
        public int PatientId { get; set; }

        /// <summary>
        /// Medication dose
        /// </summary>
        public decimal Dose { get; set; }

        /// <summary>
        /// Medication dose display value
        /// </summary>
        public string DoseDisplayValueOnly { get; set; }

        /// <summary>
        /// Medication dose unit
        /// </summary>
        public string DoseUnit { get; set; }

        /// <summary>
        /// Medication how often taken
        /// </summary>
        public string HowOftenTaken { get; set; }

        /// <summary>
        /// Measurement type
        /// </summary>
        public Enums.DeviceClassName measurementType { get; set; }

        /// <summary>
        /// Gets or sets the revision.
        /// </summary>
        /// <value>
        /// The revision.
        /// </value>
        public int Revision { get; set; }

        /// <summary>
        /// Created date of the measurement
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Updated date of the measurement
        /// </summary>
        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Deleted date of the measurement
        /// </summary>
        public DateTime? DeletedDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is deleted.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is deleted; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeleted { get; set; }

        #endregion
    }
}
