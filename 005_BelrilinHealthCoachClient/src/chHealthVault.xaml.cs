/*
 * Creates a window whose content comes from `InitializeComponent` and makes the application's main
 * window its owner; no other behavior is defined here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Belrilin.HealthCoach.Core;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for chHealthVault.xaml
    /// </summary>
    public partial class chHealthVault : Window
    {
        #region Constructor
        public chHealthVault()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
        #endregion
    }
}
