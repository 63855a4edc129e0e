using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucScaleTabControl.xaml
    /// </summary>
    public partial class ucScaleTabControl : UserControl
    {
        #region Construtor

        public ucScaleTabControl()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ucScaleTabControl_Loaded);
        }

        #endregion

        #region Page Events

        private void ucScaleTabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Assign reference to tabContol in App.cs file, so can be accessable anywhere
            if (sender != null)
                App.scaleTabControl = sender as ucScaleTabControl;

            HelperClass helperClass = new HelperClass();
            helperClass.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);

            // The device picture is refreshed on every load, so it follows the device selected in
            // the header.
            ShowScaleDefaultImage();
            App.ShowHideDateRange(true);
        }

        #endregion

        #region Control triggered

        public int currentTab = 0;

        /// <summary>
        /// Scale tab control selection changed trigerred to display chossed UserControl
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbScaleMainControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged bubbles up from selectors inside the tab pages. Only the tab
                // control's own change should switch pages. Other sources only reset the
                // grid-selection flag.
                if (e.OriginalSource == tbScaleMainControl)
                {
                    // SelectedIndex is -1 when no tab is selected, so nothing is loaded then.
                    if (tbScaleMainControl.SelectedIndex >= 0)
                    {
                        GeneralDeclaration.currentSelectedTabIndex = tbScaleMainControl.SelectedIndex;
                        // WPF raises SelectionChanged before the selected tab's page is loaded and
                        // has registered itself in App, so the page is loaded from tabPage_Loaded.
                        ((tbScaleMainControl.SelectedItem as TabItem).Content as FrameworkElement).Loaded += new RoutedEventHandler(tabPage_Loaded);
                    }                    
                }
                else
                {
                    GeneralDeclaration.isGridSelectionChange = false;
                }
            }
            catch (Exception err)
            {
                GeneralMethods.HandleError(err);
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
            catch (Exception err)
            {
                GeneralMethods.HandleError(err);
            }
        }

        private void StackPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        #endregion

        #region UserControl Loading

        /// <summary>
        /// Reloads the page of the selected tab.
        /// </summary>
        public void LoadUserControl(int currentTab, bool loadGraph = false)
        {
            // Index 0 to 3 map to overview, pulse, analysis and data. A page is reloaded only if
            // it has already been created.
            ShowScaleDefaultImage();

            // This is a separate if, not part of the else-if chain. The overview loads itself each
            // time it is shown (ucOverviewOfScale_Loaded), so here it reloads only when loadGraph
            // is true, while the other pages always reload.
            if (App.overviewOfScale != null && currentTab == 0)
            {
                // The date range is shown only on the overview page and hidden on the other three.
                App.ShowHideDateRange(true);
                if (loadGraph)
                    App.overviewOfScale.DoPageLoad();
            }
            if (App.scalePulse != null && currentTab == 1)
            {
                App.ShowHideDateRange(false);
                App.scalePulse.DoPageLoad();
            }
            else if (App.scaleAnalysis != null && currentTab == 2)
            {
                App.ShowHideDateRange(false);
                App.scaleAnalysis.DoPageLoad();
            }

            else if (App.scaleData != null && currentTab == 3)
            {
                App.ShowHideDateRange(false);
                App.scaleData.DoPageLoad();
            }
        }

        private void ShowScaleDefaultImage()
        {
            // The selected item must be a DeviceClasses with a non-null Image. If it is not, the
            // cast or Replace throws.
            if ((App.ucHeader != null) && (App.ucHeader.cmbUserDevices.SelectedItem != null))
            {
                // This relies on the thumbnail and medium pictures sharing a path except for the
                // file suffix. For example, "X_Thumbnail.png" becomes "X_Medium.png". If the path
                // has no "Thumbnail.png", it is used unchanged.
                string DefaultImage = ((App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image).Replace("Thumbnail.png", "Medium.png");
                BitmapImage b = new BitmapImage();
                b.BeginInit();
                // UriSource must be set between BeginInit and EndInit. The relative path resolves
                // against the application.
                b.UriSource = new Uri(DefaultImage, UriKind.Relative);
                b.EndInit();
                imgDefaultDevice.Source = b;
            }
        }

        #endregion

    }
}
