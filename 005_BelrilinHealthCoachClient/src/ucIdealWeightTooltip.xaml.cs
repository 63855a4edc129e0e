/*
 * WPF user control code-behind whose only work is loading the content declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucIdealWeightTooltip.xaml
    /// </summary>
    public partial class ucIdealWeightTooltip : UserControl
    {
        public ucIdealWeightTooltip()
        {
            // Creates the XAML-declared child elements.
            InitializeComponent();
        }
    }
}
