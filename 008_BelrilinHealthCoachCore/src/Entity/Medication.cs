/*
 * Describes one medication of a patient: name, strength and dose with their units, how and how
 * often it is taken, and the reason. It also keeps display and lookup text for those values and a
 * list of dose unit entries.
 */
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class Medication
    {
        public int MedicationId { get; set; }

        public int PatientId { get; set; }

        public string MedicationName { get; set; }

        public decimal Strength { get; set; }

        public string StrengthUnit { get; set; }

        public decimal Dose { get; set; }

        public string DoseUnit { get; set; }

        public string HowTaken { get; set; }

        public string HowOftenTaken { get; set; }

        public string ReasonForTaking { get; set; }

        public string Note { get; set; }

        public bool IsChecked { get; set; }

        public string DoseDisplayValue { get; set; }

        public string StrengthDisplayValue { get; set; }

        public string DoseDisplayValueOnly { get; set; }

        public string DoseUnitDisplayText { get; set; }

        public string HowTakenDisplayValue { get; set; }

        public string DoseUnitLookupText { get; set; }

        public string StrengthUnitLookupText { get; set; }

        /// <summary>
        /// Dose unit choices as lookup entries; it stays null until assigned.
        /// </summary>
        public List<LookupDetails> lstDoseUnit { get; set; }

        public bool CheckAll { get; set; }
    }
}
