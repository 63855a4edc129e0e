/*
 * Names and describes one lookup list, to which LookupDetails entries refer.
 */
namespace Belrilin.HealthCoach.Core.Entity
{
    public class LookupMaster
    {
        public int LookupMasterId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string ValueFormat { get; set; }
    }
}
