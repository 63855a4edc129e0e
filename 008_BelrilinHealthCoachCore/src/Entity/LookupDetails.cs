/*
 * One culture-specific entry of a lookup list, tied to its LookupMaster by LookupMasterId, with
 * display and print text, an optional sequence and a default flag.
 */
namespace Belrilin.HealthCoach.Core.Entity
{
    public class LookupDetails
    {
        public int LookupDetailsId { get; set; }

        public int LookupMasterId { get; set; }

        public string Culture { get; set; }

        public string Description { get; set; }

        public string Value { get; set; }

        public string DisplayText { get; set; }

        public string PrintText { get; set; }

        public string Name { get; set; }

        public string ValueFormat { get; set; }

        public int? Sequence { get; set; }

        public bool IsDefault { get; set; }
    }
}
