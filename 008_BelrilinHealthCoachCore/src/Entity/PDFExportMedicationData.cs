using Belrilin.HealthCoach.Core.Entity;

namespace Belrilin.HealthCoach.Core.Entity
{
   /// <summary>
   /// Plain holder for one medication row of the exported report. Every value is a string, and a
   /// property not set stays null.
   /// </summary>
   public class PDFExportMedicationData
    {
        #region Fields

        private string medicationName;
        /// <summary>
        /// Strength and dose are held as ready-made display text, not as numbers with units, so no
        /// arithmetic or unit conversion can be done on them here.
        /// </summary>
        private string strengthDisplayValue;
        private string doseDisplayValue;
        private string howTaken;
        private string howOftenTaken;
        private string reasonForTaking;

        private string note;
        #endregion
        #region Properties

        /// <summary>
        /// property to propertyhold the Medicatiion name
        /// </summary>
        public string MedicationName
        {
            get
            {
                return medicationName;
            }
            set
            {
                // Setters store the value as given, with no trimming, length limit or null check.
                // Any formatting or empty-value handling is left to whoever fills or reads this
                // object.
                medicationName = value;
            }
        }
        /// <summary>
        /// property to propertyhold the strength display value
        /// </summary>
        public string StrengthDisplayValue
        {
            get
            {
                return strengthDisplayValue;
            }
            set
            {
                strengthDisplayValue = value;
            }
        }


        /// <summary>
        /// property to propertyhold the Dose display value
        /// </summary>
        public string DoseDisplayValue
        {
            get
            {
                return doseDisplayValue;
            }
            set
            {
                doseDisplayValue = value;
            }
        }

        /// <summary>
        /// property to properyhold howtaken text
        /// </summary>
        public string HowTaken
        {
            get
            {
                return howTaken;
            }
            set
            {
                howTaken= value;
            }
        }

        /// <summary>
        /// property to propartyhold how often taken text
        /// </summary>
        public string HowOftenTaken
        {
            get
            {
                return howOftenTaken;
            }
            set
            {
               howOftenTaken= value;
            }
        }

        /// <summary>
        /// property to propertyhold the reason for taking text
        /// </summary>
        public string ReasonForTaking
        {
            get
            {
                return reasonForTaking;
            }
            set
            {
                reasonForTaking= value;
            }
        }


        /// <summary>
        /// property to propertyhold the Note
        /// </summary>
        public string  Note
        {
            get
            {
                return note;
            }
            set
            {
               note = value;
            }
        }

        #endregion
    }

        

}
