using System;
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity {
    /// <summary>
    /// One activity reading row within a day, shown under a PDFExportActivityMasterMeasurementData.
    /// </summary>
    public class PDFExportActivityDetailMeasurementData {
        private int asMeasurementDetailID;
        private int asMeasurementId;
        private int patientID;
        private DateTime measurementDate;
        /// <summary>
        /// Nullable, while MeasurementDate is not, so a row may carry a date with no time of day.
        /// </summary>
        private DateTime? measurementTime;
        private int? normalDuration;
        private int? intensiveDuration;
        private int? stepWalked;
        private int? stepRun;
        /// <summary>
        /// IsAddedManually and IsUpdatedManually are separate flags, so a row can carry both,
        /// either or neither.
        /// </summary>
        private bool isAddedManually;
        private bool isUpdatedManually;
        private bool isAddMode;
        private bool includeInGraph;
        private string comment;
        private bool isChecked;
        private string commentWithMedication;
        /// <summary>
        /// Stays null until assigned; callers must check before counting or looping.
        /// </summary>
        private List<int> medicationIds;
        /// <summary>
        /// Stride lengths are whole centimetres and nullable, so a missing stride is null, not
        /// zero.
        /// </summary>
        private int? strideWalkCm;
        private int? strideRunCm;
        /// <summary>
        /// Held as text, apart from the IsAddedManually and IsUpdatedManually flags; nothing in
        /// this class ties the two together.
        /// </summary>
        private string imageForIsManually;

        /// <summary>
        /// Gets or sets as measurement detail ID.
        /// </summary>
        /// <value>The as measurement detail ID.</value>
        public int ASMeasurementDetailID {
            get { return asMeasurementDetailID; }
            set { asMeasurementDetailID = value; }
        }

        /// <summary>
        /// Gets or sets as measurement id.
        /// </summary>
        /// <value>The as measurement id.</value>
        public int ASMeasurementId {
            get { return asMeasurementId; }
            set { asMeasurementId = value; }
        }

        /// <summary>
        /// Gets or sets the patient ID.
        /// </summary>
        /// <value>The patient ID.</value>
        public int PatientID {
            get { return patientID; }
            set { patientID = value; }
        }

        /// <summary>
        /// Gets or sets the measurement date.
        /// </summary>
        /// <value>The measurement date.</value>
        public DateTime MeasurementDate {
            get { return measurementDate; }
            set { measurementDate = value; }
        }

        /// <summary>
        /// Gets or sets the measurement time.
        /// </summary>
        /// <value>The measurement time.</value>
        public DateTime? MeasurementTime {
            get { return measurementTime; }
            set { measurementTime = value; }
        }

        /// <summary>
        /// Gets or sets the normal duration.
        /// </summary>
        /// <value>The normal duration.</value>
        public int? NormalDuration {
            get { return normalDuration; }
            set { normalDuration = value; }
        }

        /// <summary>
        /// Gets or sets the intensive duration.
        /// </summary>
        /// <value>The intensive duration.</value>
        public int? IntensiveDuration {
            get { return intensiveDuration; }
            set { intensiveDuration = value; }
        }

        /// <summary>
        /// Gets or sets the step walked.
        /// </summary>
        /// <value>The step walked.</value>
        public int? StepWalked {
            get { return stepWalked; }
            set { stepWalked = value; }
        }

        /// <summary>
        /// Gets or sets the step run.
        /// </summary>
        /// <value>The step run.</value>
        public int? StepRun {
            get { return stepRun; }
            set { stepRun = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is added manually.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is added manually; otherwise, <c>false</c>.
        /// </value>
        public bool IsAddedManually {
            get { return isAddedManually; }
            set { isAddedManually = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is updated manually.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is updated manually; otherwise, <c>false</c>.
        /// </value>
        public bool IsUpdatedManually {
            get { return isUpdatedManually; }
            set { isUpdatedManually = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is add mode.
        /// </summary>
        /// <value><c>true</c> if this instance is add mode; otherwise, <c>false</c>.</value>
        public bool IsAddMode {
            get { return isAddMode; }
            set { isAddMode = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [include in graph].
        /// </summary>
        /// <value><c>true</c> if [include in graph]; otherwise, <c>false</c>.</value>
        public bool IncludeInGraph {
            get { return includeInGraph; }
            set { includeInGraph = value; }
        }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public string Comment {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked.
        /// </summary>
        /// <value><c>true</c> if this instance is checked; otherwise, <c>false</c>.</value>
        public bool IsChecked {
            get { return isChecked; }
            set { isChecked = value; }
        }

        /// <summary>
        /// Gets or sets the comment with medication.
        /// </summary>
        /// <value>The comment with medication.</value>
        public string CommentWithMedication {
            get { return commentWithMedication; }
            set { commentWithMedication = value; }
        }

        /// <summary>
        /// Gets or sets the medication ids.
        /// </summary>
        /// <value>The medication ids.</value>
        public List<int> MedicationIds {
            // Returns the stored list itself, not a copy.
            get { return medicationIds; }
            set { medicationIds = value; }
        }

        /// <summary>
        /// Gets or sets the stride walk cm.
        /// </summary>
        /// <value>The stride walk cm.</value>
        public int? StrideWalkCm {
            get { return strideWalkCm; }
            set { strideWalkCm = value; }
        }

        /// <summary>
        /// Gets or sets the stride run cm.
        /// </summary>
        /// <value>The stride run cm.</value>
        public int? StrideRunCm {
            get { return strideRunCm; }
            set { strideRunCm = value; }
        }

        /// <summary>
        /// Gets or sets the image for is manually.
        /// </summary>
        /// <value>The image for is manually.</value>
        public string ImageForIsManually {
            get { return imageForIsManually; }
            set { imageForIsManually = value; }
        }
    }
}
