/*
 * User control whose code only loads its XAML and attaches a Loaded handler with an empty body, so
 * whatever it shows comes from its markup.
 */
using System.Windows;
using System.Windows.Controls;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucBPAnalysisToolTip.xaml
    /// </summary>
    public partial class ucBPAnalysisToolTip : UserControl
    {
        public ucBPAnalysisToolTip()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucBPAnalysisToolTip_Loaded);
        }

        /// <summary>
        /// Empty body, so the subscription made in the constructor has no visible effect.
        /// </summary>
        void ucBPAnalysisToolTip_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
