/*
 * WPF user control code-behind whose constructor only loads the control's XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belrilin.HealthCoach.Client
{
    public partial class ucMuscleTooltip : UserControl
    {
        public ucMuscleTooltip()
        {
            InitializeComponent();
        }

    }
}
