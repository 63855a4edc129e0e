using System;

namespace Belrilin.HealthCoach.Core.Entity {
    /// <summary>
    /// One blood pressure reading for the PDF report.
    /// </summary>
    public class PDFExportMesurmentData {
        /// <summary>
        /// Nullable here, unlike the other export rows, so a row can exist without a timestamp;
        /// code sorting or grouping by it must handle null.
        /// </summary>
        private DateTime? measurementDate;
        private string date;
        private string time;
        private string dayDuration;
        /// <summary>
        /// Systolic, diastolic, pulse and MAD are nullable whole numbers, so a missing value is
        /// null rather than zero.
        /// </summary>
        private int? systolic;
        private int? diastolic;
        private int? pulse;
        private int? mAD;
        /// <summary>
        /// Holds a WHOGrade value despite the image name; an unset row keeps the enum's default.
        /// </summary>
        private Core.Enums.WHOGrade imageForWHO;
        /// <summary>
        /// Both flags are nullable bools, giving three states: true, false or not recorded.
        /// </summary>
        private bool? heartDisorder;
        private bool? restingIndicator;
        /// <summary>
        /// The only floating-point reading in this row; it is not formatted here.
        /// </summary>
        private double? stressLevel;
        private string imageForIsManually;
        /// <summary>
        /// A string, as in the glucose and scale rows, not a bool.
        /// </summary>
        private string includeInGraph;
        private string comment;

        /// <summary>
        /// Gets or sets the measurement date.
        /// </summary>
        /// <value>The measurement date.</value>
        public DateTime? MeasurementDate {
            get { return measurementDate; }
            set { measurementDate = value; }
        }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>The date.</value>
        public string Date {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        /// <value>The time.</value>
        public string Time {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// Gets or sets the day duration.
        /// </summary>
        /// <value>The day duration.</value>
        public string DayDuration {
            get { return dayDuration; }
            set { dayDuration = value; }
        }

        /// <summary>
        /// Gets or sets the systolic.
        /// </summary>
        /// <value>The systolic.</value>
        public Nullable<int> Systolic {
            get { return systolic; }
            set { systolic = value; }
        }

        /// <summary>
        /// Gets or sets the diastolic.
        /// </summary>
        /// <value>The diastolic.</value>
        public Nullable<int> Diastolic {
            get { return diastolic; }
            set { diastolic = value; }
        }

        /// <summary>
        /// Gets or sets the pulse.
        /// </summary>
        /// <value>The pulse.</value>
        public Nullable<int> Pulse {
            get { return pulse; }
            set { pulse = value; }
        }

        /// <summary>
        /// Gets or sets the MAD.
        /// </summary>
        /// <value>The MAD.</value>
        public Nullable<int> MAD {
            get { return mAD; }
            set { mAD = value; }
        }

        /// <summary>
        /// Gets or sets the image for WHO.
        /// </summary>
        /// <value>The image for WHO.</value>
        public Core.Enums.WHOGrade ImageForWHO {
            get { return imageForWHO; }
            set { imageForWHO = value; }
        }

        /// <summary>
        /// Gets or sets the heart disorder.
        /// </summary>
        /// <value>The heart disorder.</value>
        public Nullable<bool> HeartDisorder {
            get { return heartDisorder; }
            set { heartDisorder = value; }
        }

        /// <summary>
        /// Gets or sets the resting indicator.
        /// </summary>
        /// <value>The resting indicator.</value>
        public Nullable<bool> RestingIndicator {
            get { return restingIndicator; }
            set { restingIndicator = value; }
        }

        /// <summary>
        /// Gets or sets the stress level.
        /// </summary>
        /// <value>The stress level.</value>
        public Nullable<double> StressLevel {
            get { return stressLevel; }
            set { stressLevel = value; }
        }

        /// <summary>
        /// Gets or sets the image for is manually.
        /// </summary>
        /// <value>The image for is manually.</value>
        public string ImageForIsManually {
            get { return imageForIsManually; }
            set { imageForIsManually = value; }
        }

        /// <summary>
        /// Gets or sets the include in graph.
        /// </summary>
        /// <value>The include in graph.</value>
        public string IncludeInGraph {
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
    }
}
