/*
 * Holds one detail entry of an activity measurement for a patient: nullable durations, walk and
 * run step counts and stride lengths, plus flags for manual entry, deletion, selection and graph
 * inclusion. The parent ASMeasurements keeps these objects in its ASMeasurementDetails list. The
 * read-only properties at the end turn the stored date, time and manual-entry flags into display
 * values.
 */
using System;
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class ASMeasurementDetails
    {
        public int ASMeasurementDetailID { get; set; }
        public int ASMeasurementId { get; set; }
        public int PatientID { get; set; }
        public DateTime MeasurementDate { get; set; }
        public DateTime? MeasurementTime { get; set; }
        public int? NormalDuration { get; set; }
        public int? IntensiveDuration { get; set; }
        public int? StepWalked { get; set; }
        public int? StepRun { get; set; }
        public int DeviceId { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
        public int Revision { get; set; }
        public DateTime DeletedDate { get; set; }
        public bool IsDeleted { get; set; }
        public bool CheckAll { get; set; }
        public bool IsAddedManually { get; set; }
        public bool IsUpdatedManually { get; set; }
        public bool IsAddMode { get; set; }
        public bool IncludeInGraph { get; set; }
        public string Comment { get; set; }
        public bool IsChecked { get; set; }
        public string CommentWithMedication { get; set; }
        public List<int> MedicationIds { get; set; }
        public int? StrideWalkCm { get; set; }
        public int? StrideRunCm { get; set; }
        public List<MeasurementMedicationRef> MeasurementMedicationRefToInsert { get; set; }

        public string Date
        {
            get { return MeasurementDate.ToShortDateString(); }
        }

        public string Time
        {
            // A null MeasurementTime gives an empty string rather than an exception. A set time is
            // formatted with the pattern from GeneralMethods.TimeFormat() in englishCultureInfo,
            // so its output does not follow the current thread culture the way the Date property's
            // ToShortDateString does.
            get { return MeasurementTime != null ? MeasurementTime.Value.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo) : String.Empty;  }
        }

        public Boolean ShowImageForIsManualy
        {
            get
            {
                // True when either manual flag is set, so entries that were added by hand and
                // entries that were only edited by hand are both marked.
                if (IsUpdatedManually || IsAddedManually)
                    return true;
                else
                    return false;
            }
        }

        public String ToolTipForIsManualy
        {
            get
            {
                // IsUpdatedManually is tested first, so an entry that was both added and updated
                // by hand shows the "updated" tooltip. An entry with neither flag set gets an
                // empty string.
                if (IsUpdatedManually)
                    return GeneralDeclaration.ToolTipForManuallyUpdated;
                else if (IsAddedManually)
                    return GeneralDeclaration.ToolTipForManuallyAdded;
                else
                    return string.Empty;
            }
            
        }
    } 
    
}
