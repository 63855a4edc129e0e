/*
 * Holds one combo box entry: its shown text, bound value and default flag.
 */
namespace Belrilin.HealthCoach.Core.Entity
{
    public class ComboBoxValues
    {
        public string DisplayMember { get; set; }

        public string ValueMember { get; set; }

        public bool IsDefualt { get; set; }
    }
}
