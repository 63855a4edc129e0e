using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Belrilin.HealthCoach.Core;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Shown at start-up while the settings ask for it; offers the quick start guide named by the
    /// QuickStartGuide setting (a file beside the program).
    /// </summary>
    public partial class chStartupGuide : Window
    {
        public chStartupGuide()
        {
            InitializeComponent();
            try
            {
                this.Owner = Application.Current.MainWindow;
            }
            catch (Exception)
            {
            }
            this.Title = GeneralDeclaration.applicationTitle;
            runQuickStartGuide.Text = GeneralDeclaration.quickStartGuide;
        }

        private void lnkQuickStartGuide_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GeneralDeclaration.quickStartGuide));
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
