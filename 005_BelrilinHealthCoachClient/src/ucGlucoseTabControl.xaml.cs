using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belrilin.HealthCoach.Core;
using System.Windows.Input;
using Belrilin.HealthCoach.Client.HelperClasses;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    ///  Interaction logic for ucGlucoseTabControl.xaml
    /// </summary>
    public partial class ucGlucoseTabControl : UserControl
    {
        /// <summary>
        /// Index of the tab in the XAML order: 0 pulse, 1 distributed analysis, 2 analysis, 3 data.
        /// </summary>
        public int currentTab = 0;
        /// <summary>
        /// Default Constructor
        /// </summary>
        public ucGlucoseTabControl()
        {
            InitializeComponent();
            //Call UC at page load
            Loaded += new RoutedEventHandler(ucGlucoseTabControl_Loaded);
        }

        void ucGlucoseTabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The control registers itself on App so other screens can reach it and call
            // LoadUserControl.
            if (sender != null)
                App.glucoseTabControl = sender as ucGlucoseTabControl;

            HelperClass hc = new HelperClass();
            hc.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);
            ShowGlucoseDefaultImage();
            App.ShowHideDateRange(false);
        }

        /// <summary>
        /// Load the userControl on the tab
        /// </summary>
        /// <param name="currentTab"></param>
        /// <param name="loadGraph"></param>
        public void LoadUserControl(int currentTab, bool loadGraph = false)
        {
            ShowGlucoseDefaultImage();

            // Each branch runs only if its view has already registered itself on App. A null view
            // falls through to the next index check, so nothing reloads for that tab.
            if (App.glucosePulse != null && currentTab == 0)
            {
                // The pulse view loads its graph itself each time it is shown
                // (ucGlucosePulse_Loaded), so here it reloads only when a caller asks for it.
                if (loadGraph)
                    App.glucosePulse.DoPageLoad();
            }
            else if (App.glucoseDistributedAnalysis != null && currentTab == 1)
            {
                App.glucoseDistributedAnalysis.DoPageLoad();
            }
            else if (App.glucoseAnalysis != null && currentTab == 2)
            {
                App.glucoseAnalysis.DoPageLoad();
            }
            else if (App.glucoseData != null && currentTab == 3)
            {
                App.glucoseData.DoPageLoad();
            }   
        }

        /// <summary>
        /// Show selected device image.
        /// </summary>
        private void ShowGlucoseDefaultImage()
        {
            if (App.ucHeader != null && App.ucHeader.cmbUserDevices.SelectedItem != null)
            {
                string uri = (App.ucHeader.cmbUserDevices.SelectedItem as Core.Entity.DeviceClasses).Image;
                // The selected device stores a thumbnail path. The larger image is expected beside
                // it under the same name, so "x_Thumbnail.png" becomes "x_Medium.png".
                uri = uri.Replace("Thumbnail.png", "Medium.png");
                System.Windows.Media.Imaging.BitmapImage bi = new System.Windows.Media.Imaging.BitmapImage();
                bi.BeginInit();
                // UriSource must be set between BeginInit and EndInit. The path is treated as
                // relative to the application.
                bi.UriSource = new Uri(uri, UriKind.Relative);
                bi.EndInit();
                imgDefaultDevice.Source = bi;
            }
        }
        /// <summary>
        /// Tab page on selection changed event
        /// It has been use for current selected tab
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbGlucoseMainControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged bubbles up from nested selectors such as grids and combo boxes
                // inside the tabs, so only events raised by this TabControl itself switch the
                // view.
                if (e.OriginalSource == tbGlucoseMainControl)
                {
                    // SelectedIndex is -1 when no tab is selected, and that value must never be
                    // stored as the current tab.
                    if (tbGlucoseMainControl.SelectedIndex >= 0)
                    {
                        GeneralDeclaration.currentSelectedTabIndex = tbGlucoseMainControl.SelectedIndex;
                        // WPF raises SelectionChanged before the selected tab's page is loaded and
                        // has registered itself in App, so the page is loaded from tabPage_Loaded.
                        ((tbGlucoseMainControl.SelectedItem as TabItem).Content as FrameworkElement).Loaded += new RoutedEventHandler(tabPage_Loaded);
                    }
                }
                else
                    GeneralDeclaration.isGridSelectionChange = false;
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }
        /// <summary>
        /// Runs once, on the Loaded of the page that was selected, after the page's own Loaded
        /// handler (added first, in its constructor) has registered it in App.
        /// </summary>
        private void tabPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                (sender as FrameworkElement).Loaded -= tabPage_Loaded;
                LoadUserControl(GeneralDeclaration.currentSelectedTabIndex);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }
        /// <summary>
        /// To Set Cursor to Hand on Mouse Enter for tabMenu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// To Set Cursor to Arrow on Mouse Leave from tabMenu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }
    }
}
