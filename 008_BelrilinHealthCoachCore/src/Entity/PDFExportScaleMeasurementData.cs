using System;

namespace Belrilin.HealthCoach.Core.Entity
{
    /// <summary>
    /// One body scale reading for the PDF report; nearly every value arrives as preformatted
    /// display text, so units and decimals are set by whoever fills it.
    /// </summary>
    public class PDFExportScaleMeasurementData
    {
        /// <summary>
        /// The only real timestamp; Date and Time are display text and may be formatted differently
        /// from it.
        /// </summary>
        private DateTime measurementDate ;
        private string date;
        private string time;
        /// <summary>
        /// Display strings hold the unit choice already applied, so this class never converts
        /// units.
        /// </summary>
        private string weightDisplayString;
        private string bodyFatPctString;
        /// <summary>
        /// Upper and lower strings bound the body fat percentage; nothing here checks that lower is
        /// below upper or that the value lies between them.
        /// </summary>
        private string bodyFatPctUpperString;
        private string bodyFatPctLowerString;
        private string waterPctString;
        private string musclePctString;
        /// <summary>
        /// Upper and lower bounds for the muscle percentage, with the same lack of checks as the
        /// body fat ones.
        /// </summary>
        private string musclePctUpperString;
        private string musclePctLowerString;
        private string boneMassDisplayString;
        private string bMIString;
        /// <summary>
        /// The one number in this row: a plain int, so an unset BMR is 0, not null, and cannot be
        /// told from a real zero.
        /// </summary>
        private int bMRKCal;
        /// <summary>
        /// Unlike BMRKCal, this value is already text.
        /// </summary>
        private string aMRKcalString;
        private string activityGradeString;
        private string waistCircumferenceDisplayString;
        private string hipCircumferenceDisplayString;
        /// <summary>
        /// Held as text like the circumference strings it relates to, so it is not worked out here.
        /// </summary>
        private string wHRString;
        private string targetWeightDisplayString;
        private string imageForIsManually;
        /// <summary>
        /// A string flag, as in the other export rows.
        /// </summary>
        private string includeInGraph;
        private string comment;

        /// <summary>
        /// Gets or sets the measurement date.
        /// </summary>
        /// <value>The measurement date.</value>
        public DateTime MeasurementDate
        {
            get { return measurementDate; }
            set { measurementDate = value; }
        }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>The date.</value>
        public string Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        /// <value>The time.</value>
        public string Time
        {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// Gets or sets the weight display string.
        /// </summary>
        /// <value>The weight display string.</value>
        public string WeightDisplayString
        {
            get { return weightDisplayString; }
            set { weightDisplayString = value; }
        }

        /// <summary>
        /// Gets or sets the body fat PCT string.
        /// </summary>
        /// <value>The body fat PCT string.</value>
        public string BodyFatPctString
        {
            get { return bodyFatPctString; }
            set { bodyFatPctString = value; }
        }

        /// <summary>
        /// Gets or sets the body fat PCT upper string.
        /// </summary>
        /// <value>The body fat PCT upper string.</value>
        public string BodyFatPctUpperString
        {
            get { return bodyFatPctUpperString; }
            set { bodyFatPctUpperString = value; }
        }

        /// <summary>
        /// Gets or sets the body fat PCT lower string.
        /// </summary>
        /// <value>The body fat PCT lower string.</value>
        public string BodyFatPctLowerString
        {
            get { return bodyFatPctLowerString; }
            set { bodyFatPctLowerString = value; }
        }

        /// <summary>
        /// Gets or sets the water PCT string.
        /// </summary>
        /// <value>The water PCT string.</value>
        public string WaterPctString
        {
            get { return waterPctString; }
            set { waterPctString = value; }
        }

        /// <summary>
        /// Gets or sets the muscle PCT string.
        /// </summary>
        /// <value>The muscle PCT string.</value>
        public string MusclePctString
        {
            get { return musclePctString; }
            set { musclePctString = value; }
        }

        /// <summary>
        /// Gets or sets the muscle PCT upper string.
        /// </summary>
        /// <value>The muscle PCT upper string.</value>
        public string MusclePctUpperString
        {
            get { return musclePctUpperString; }
            set { musclePctUpperString = value; }
        }

        /// <summary>
        /// Gets or sets the muscle PCT lower string.
        /// </summary>
        /// <value>The muscle PCT lower string.</value>
        public string MusclePctLowerString
        {
            get { return musclePctLowerString; }
            set { musclePctLowerString = value; }
        }

        /// <summary>
        /// Gets or sets the bone mass display string.
        /// </summary>
        /// <value>The bone mass display string.</value>
        public string BoneMassDisplayString
        {
            get { return boneMassDisplayString; }
            set { boneMassDisplayString = value; }
        }

        /// <summary>
        /// Gets or sets the BMI string.
        /// </summary>
        /// <value>The BMI string.</value>
        public string BMIString
        {
            get { return bMIString; }
            set { bMIString = value; }
        }

        /// <summary>
        /// Gets or sets the BMR K cal.
        /// </summary>
        /// <value>The BMR K cal.</value>
        public int BMRKCal
        {
            get { return bMRKCal; }
            set { bMRKCal = value; }
        }

        /// <summary>
        /// Gets or sets the aMR kcal string.
        /// </summary>
        /// <value>The aMR kcal string.</value>
        public string AMRKcalString
        {
            get { return aMRKcalString; }
            set { aMRKcalString = value; }
        }

        /// <summary>
        /// Gets or sets the activity grade string.
        /// </summary>
        /// <value>The activity grade string.</value>
        public string ActivityGradeString
        {
            get { return activityGradeString; }
            set { activityGradeString = value; }
        }

        /// <summary>
        /// Gets or sets the waist circumference display string.
        /// </summary>
        /// <value>The waist circumference display string.</value>
        public string WaistCircumferenceDisplayString
        {
            get { return waistCircumferenceDisplayString; }
            set { waistCircumferenceDisplayString = value; }
        }

        /// <summary>
        /// Gets or sets the hip circumference display string.
        /// </summary>
        /// <value>The hip circumference display string.</value>
        public string HipCircumferenceDisplayString
        {
            get { return hipCircumferenceDisplayString; }
            set { hipCircumferenceDisplayString = value; }
        }

        /// <summary>
        /// Gets or sets the WHR string.
        /// </summary>
        /// <value>The WHR string.</value>
        public string WHRString
        {
            get { return wHRString; }
            set { wHRString = value; }
        }

        /// <summary>
        /// Gets or sets the target weight display string.
        /// </summary>
        /// <value>The target weight display string.</value>
        public string TargetWeightDisplayString
        {
            get { return targetWeightDisplayString; }
            set { targetWeightDisplayString = value; }
        }

        /// <summary>
        /// Gets or sets the image for is manually.
        /// </summary>
        /// <value>The image for is manually.</value>
        public string ImageForIsManually
        {
            get { return imageForIsManually; }
            set { imageForIsManually = value; }
        }

        /// <summary>
        /// Gets or sets the include in graph.
        /// </summary>
        /// <value>The include in graph.</value>
        public string IncludeInGraph
        {
            get { return includeInGraph; }
            set { includeInGraph = value; }
        }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
    }
}
