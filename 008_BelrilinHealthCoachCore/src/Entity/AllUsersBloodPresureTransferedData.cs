/*
 * Holds one device user's transferred blood pressure readings with the patient they are assigned
 * to, the counts of total, new and duplicate readings, and fields for selecting, saving and
 * password entry.
 */
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class AllUsersBloodPresureTransferedData
    {
        public int PatientId { get; set; }

        public string PatientFullName { get; set; }

        public int UserOnDevice { get; set; }

        public int TotalMeasurements { get; set; }

        public int NewMeasurements { get; set; }

        public int DuplicateMeasurements { get; set; }

        public bool IsChecked { get; set; }

        public bool IsSaved { get; set; }

        public bool IsCheckBoxEnabled { get; set; }

        public bool AskForPassword { get; set; }

        public string PatientPassword { get; set; }

        public List<Measurements> BPMeasurements { get; set; }
    }
}
