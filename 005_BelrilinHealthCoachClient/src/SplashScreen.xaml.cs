/*
 * Splash window that logs its construction and, once loaded, replaces its loading text with a
 * German or English string chosen by the parent culture of the machine culture in
 * GeneralDeclaration. Any other parent culture keeps the text set in XAML. Any exception while
 * choosing is swallowed, so the splash still shows.
 */
using System.Windows;
using System.Windows.Controls;
using Belrilin.HealthCoach.Core;
using System;
using System.Globalization;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SplashScreen"/> class.
        /// </summary>
        public SplashScreen()
        {
            HelperMethods.WriteLog("SplashScreen start");
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(SplashScreen_Loaded);
            HelperMethods.WriteLog("SplashScreen end");
        }

        void SplashScreen_Loaded(object sender, RoutedEventArgs e)
        {
            HelperMethods.WriteLog("SplashScreen_Loaded start");
            try
            {
                CultureInfo cultureInfo = GeneralDeclaration.UserMachineCultureInfo;
                // The parent of a specific culture is its neutral culture, so de-DE and de-AT both
                // give "de" and get the German text.
                if (cultureInfo.Parent.ToString() == "de")
                {
                    txtLoading.Text = GeneralDeclaration.germanSplashScreen;
                }

                if (cultureInfo.Parent.ToString() == "en")
                {
                    txtLoading.Text = GeneralDeclaration.englishSplashScreen;
                }
            }
            catch (Exception)
            { }
            HelperMethods.WriteLog("SplashScreen_Loaded end");
        }
    }
}
