using System.Windows;
using System.Windows.Controls;
using Belrilin.HealthCoach.CoreBase;
using Belrilin.HealthCoach.CoreBase.Models;


namespace Belrilin.HealthCoach.Client
{
    public partial class ucBMRTooltip : UserControl
    {
        public ucBMRTooltip()
        {
            // Builds the four lblBMRRow text blocks; they stay empty until set.
            InitializeComponent();
        }

        
    }
}
