/*
 * Holds a patient's glucose display unit and target range in both mg/dL and mmol/L, where any
 * bound may be null, along with revision, deletion and date fields.
 */
using System;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class GlucoseSettings
    {
        public int GlucoseSettingID { get; set; }

        public int PatientId { get; set; }

        public string DisplayUnit { get; set; }

        public decimal? TargetStartValue_mgdl { get; set; }

        public decimal? TargetEndValue_mgdl { get; set; }

        public decimal? TargetStartValue_mmol { get; set; }

        public decimal? TargetEndValue_mmol { get; set; }

        public int Revision { get; set; }

        public bool IsDeleted { get; set; }

        public DateTime? CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }

        public DateTime? DeletedDate { get; set; }
    }
}
