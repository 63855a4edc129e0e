using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Core.Entity;

namespace Belrilin.HealthCoach.Client {
    /// <summary>
    /// Interaction logic for ucASTabControl.xaml
    /// This is a tab control class to load all the controls for AS module
    /// </summary>
    public partial class ucASTabControl : UserControl {
        public ucASTabControl() {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucASTabControl_Loaded);
        }

        /// <summary>
        /// This event will fire when all controls are loaded
        /// In this event AS module destination tab is loaded.
        /// New instances of control's are created. 
        /// To load each instance on tab control(s).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ucASTabControl_Loaded(object sender, RoutedEventArgs e) {
            try {
                //initial instance of AT control will be updated here everytime users change the AT device in header combo box
                if (sender != null) {
                    // Keeps the App-wide reference on the instance that raised Loaded, so later
                    // calls through App.asTabControl reach the control now on screen.
                    App.asTabControl = sender as ucASTabControl;
                }
                App.ShowHideDateRange(false);
                HelperClass helperClass = new HelperClass();
                //Update medication Current list bound to resource dicitonary depending on selected patient in Home tab
                helperClass.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);
                ShowASDefaultImage();
            } catch (Exception ex) {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// On selection of tab item ASGraph & ASData on AS tab control is reloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbASMainControl_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                //Reload sub tabs only on selection of tabitems in source, dont do the same when grid or command is changed to the update in that reference data
                if (e.OriginalSource == tbASMainControl) {
                    // SelectedIndex is -1 when no tab is selected, which would not match either
                    // tab index.
                    if (tbASMainControl.SelectedIndex < 0) return;
                    GeneralDeclaration.currentSelectedTabIndex = tbASMainControl.SelectedIndex;
                    // WPF raises SelectionChanged before the selected tab's page is loaded and has
                    // registered itself in App, so the page is loaded from tabPage_Loaded.
                    ((tbASMainControl.SelectedItem as TabItem).Content as FrameworkElement).Loaded += new RoutedEventHandler(tabPage_Loaded);
                } else {
                    GeneralDeclaration.isGridSelectionChange = false;
                }
            } catch (Exception ex) {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Runs once, on the Loaded of the page that was selected, after the page's own Loaded
        /// handler (added first, in its constructor) has registered it in App.
        /// </summary>
        private void tabPage_Loaded(object sender, RoutedEventArgs e) {
            try {
                (sender as FrameworkElement).Loaded -= tabPage_Loaded;
                // Passing false skips the chart reload when the trends tab is chosen; only the
                // device image is refreshed for it.
                LoadUserControl(GeneralDeclaration.currentSelectedTabIndex, false);
            } catch (Exception ex) {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// This method is to load the user control for the corresponding selected tab item
        /// Passed param tells which tab item has been select
        /// Based on this value respective logic with be implemented
        /// </summary>
        /// <param name="currentTab"></param>
        public void LoadUserControl(int currentTab, bool loadGraph = false) {
            // The device image is refreshed on every tab load so it follows the device picked in
            // the header combo box.
            ShowASDefaultImage();
            if (currentTab == (int)TabIndexType.ASTrends) {//source
                if (App.asBarChart != null) {
                    //if chart reload is required it will be performed
                    if (loadGraph) App.asBarChart.DoPageLoad();
                }
            } else if (App.ASData != null && currentTab == (int)TabIndexType.ASData) //Destination
                App.ASData.DoPageLoad();
        }

        /// <summary>
        /// Used to set the devie image and bind it to the UI
        /// </summary>
        private void ShowASDefaultImage() {
            //Checking header object for performance
            if (App.ucHeader != null && App.ucHeader.cmbUserDevices.SelectedItem != null) {
                // The selected device's thumbnail path is turned into its medium-size picture by
                // name, for example "Band_Thumbnail.png" becomes "Band_Medium.png"; a path without
                // "Thumbnail.png" is used unchanged.
                string imagePath = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");

                BitmapImage myBitmapImage = new BitmapImage();
                myBitmapImage.BeginInit();
                // The path is treated as relative, so it resolves against the application's base
                // location.
                myBitmapImage.UriSource = new Uri(imagePath, UriKind.Relative);
                myBitmapImage.EndInit();
                imgDefaultDevice.Source = myBitmapImage;
            }
        }
    }
}
