/*
 * Information window owned by the application's main window; once loaded, it fills its details
 * text block from the EvmeriaConnect_TB_Info application resource.
 */
using System.Windows;
using System.Windows.Controls;
using Belrilin.HealthCoach.Core;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for chEvmeriaConnect.xaml
    /// </summary>
    public partial class chEvmeriaConnect : Window
    {
        public chEvmeriaConnect()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            this.Loaded += new RoutedEventHandler(chEvmeriaConnect_Loaded);
        }

        void chEvmeriaConnect_Loaded(object sender, RoutedEventArgs e)
        {
            txtblkDetails.Text = Application.Current.Resources["EvmeriaConnect_TB_Info"].ToString();
        }
    }
}
