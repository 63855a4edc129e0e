/*
 * Defines a WPF user control whose constructor builds its content from the paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;


namespace Belrilin.HealthCoach.Client
{
    public partial class ucBMRTooltip : UserControl
    {
        public ucBMRTooltip()
        {
            InitializeComponent();
        }

        
    }
}
