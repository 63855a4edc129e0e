using System;

namespace Belrilin.HealthCoach.Core.Entity {
    /// <summary>
    /// One blood glucose reading, held mostly as preformatted text for the PDF report.
    /// </summary>
    public class PDFExportGlucoseMeasurementData {
        /// <summary>
        /// MeasurementDate keeps the real timestamp, while Date and Time hold display text; nothing
        /// here keeps them in agreement.
        /// </summary>
        private DateTime measurementDate;
        private string date;
        private string time;
        private string dayDuration;
        private string imageForSports;
        /// <summary>
        /// The reading is text, so any rounding and units come from whoever fills it.
        /// </summary>
        private string sugarLeval;
        /// <summary>
        /// Holds a grade value even though the name says image; a value not assigned stays at the
        /// enum's default.
        /// </summary>
        private Core.Enums.GlucoseTargetsGrade glucoseTargetImage;
        private string imageForIsManually;
        /// <summary>
        /// IncludeInGraph is a string here, unlike the bool in the activity detail row.
        /// </summary>
        private string includeInGraph;
        private string comment;

        /// <summary>
        /// Gets or sets the measurement date.
        /// </summary>
        /// <value>The measurement date.</value>
        public DateTime MeasurementDate {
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
        /// Gets or sets the image for sports.
        /// </summary>
        /// <value>The image for sports.</value>
        public string ImageForSports {
            get { return imageForSports; }
            set { imageForSports = value; }
        }

        /// <summary>
        /// Gets or sets the sugar leval.
        /// </summary>
        /// <value>The sugar leval.</value>
        public string SugarLeval {
            get { return sugarLeval; }
            set { sugarLeval = value; }
        }

        /// <summary>
        /// Gets or sets the glucose target image.
        /// </summary>
        /// <value>The glucose target image.</value>
        public Core.Enums.GlucoseTargetsGrade GlucoseTargetImage {
            get { return glucoseTargetImage; }
            set { glucoseTargetImage = value; }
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
