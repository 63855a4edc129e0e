/*
 * WPF user control code-behind that adds no logic beyond loading its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucBodyFatMaleTooltip.xaml
    /// </summary>
    public partial class ucBodyFatMaleTooltip : UserControl
    {
        public ucBodyFatMaleTooltip()
        {
            // Builds the element tree defined in the XAML.
            InitializeComponent();
        }
    }
}
