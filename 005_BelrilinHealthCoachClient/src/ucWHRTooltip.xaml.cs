using System.Windows.Controls;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// One of the help panels chInfo shows; its rows stay empty until set.
    /// </summary>
    public partial class ucWHRTooltip : UserControl
    {
        public ucWHRTooltip()
        {
            InitializeComponent();
        }
    }
}
