/*
 * Hosts a tabbed user-profile view whose four device-setting tabs are enabled only while a patient
 * is selected. On load it registers itself in App.profileTabControl and calls
 * App.ShowHideDateRange(true). Before the selection moves away from a tab, it asks
 * App.CheckForChanges(true) and puts the previous tab back when that returns false. Callers reload
 * one tab's page by index, toggle the setting tabs, or set a device image.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Belrilin.HealthCoach.Core;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for UCUserProfileTabControl.xaml
    /// </summary>
    public partial class ucUserProfileTabControl : UserControl
    {
        private System.ComponentModel.CurrentChangingEventHandler handler;
        /// <summary>
        /// LoadUserControl's parameter shadows this field, so that method reads its argument, not
        /// this value.
        /// </summary>
        public int currentTab = 0;
        public bool handleSelection = true;
        /// <summary>
        /// Holds the last CheckForChanges result; it is read only inside the preview selection
        /// handler.
        /// </summary>
        private bool isUserAllowedToChanged;

        public ucUserProfileTabControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucUserProfileTabControl_Loaded);
        }

        private void ucUserProfileTabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The sender is this control; the as-cast stores null if it were another type.
            if (sender != null) App.profileTabControl = sender as ucUserProfileTabControl;

            App.ShowHideDateRange(true);             
        }

        private void tbUserProfileMainControl_PreviewSelectionChanged(object sender, Telerik.Windows.Controls.RadSelectionChangedEventArgs e)
        {
            // Only runs when a tab is being left, so a first selection with no previous tab is
            // never checked.
            if (e.RemovedItems != null && e.RemovedItems.Count > 0)
            {
                isUserAllowedToChanged = App.CheckForChanges(true);
                if (isUserAllowedToChanged == false)
                {
                    // Reselecting the tab being left and marking the event handled cancels the
                    // switch.
                    tbUserProfileMainControl.SelectedItem = e.RemovedItems[0];
                    e.Handled = true;
                }
               
            }
        }

        public void LoadUserControl(int currentTab)
        {
            // An id of zero or below means no patient, so the setting tabs are disabled.
            if (GeneralDeclaration.currentSelectedPatientId <= 0)
            {
                tiBPSetting.IsEnabled = false;
                tiScaleSetting.IsEnabled = false;
                tiGlucoseSetting.IsEnabled = false;
                tiASSetting.IsEnabled = false;
            }
            else
            {
                tiBPSetting.IsEnabled = true;
                tiScaleSetting.IsEnabled = true;
                tiGlucoseSetting.IsEnabled = true;
                tiASSetting.IsEnabled = true;
            }

            // Index map: 0 user, 1 BP, 2 scale, 3 glucose, 4 AS; e.g. currentTab 2 reloads only
            // App.scaleSettings, and another index reloads nothing.
            if (App.user != null && currentTab == 0)
            {
                App.user.DoPageLoad();
            }

            if (App.bpSettings != null && currentTab == 1)
            {
                App.bpSettings.DoPageLoad();
            }

            if (App.scaleSettings != null && currentTab == 2)
            {
                App.scaleSettings.DoPageLoad();
            }

            if (App.glucoseSettings != null && currentTab == 3)
            {
                App.glucoseSettings.DoPageLoad();
            }

            if (App.ASSetting != null && currentTab == 4)
            {
                App.ASSetting.DoPageLoad();
            }
        }

        public void DisableLoadControls()
        {
            tiBPSetting.IsEnabled = false;
            tiScaleSetting.IsEnabled = false;
            tiGlucoseSetting.IsEnabled = false;
            tiASSetting.IsEnabled = false;
        }

        public void EnableLoadControls()
        {
            tiBPSetting.IsEnabled = true;
            tiScaleSetting.IsEnabled = true;
            tiGlucoseSetting.IsEnabled = true;
            tiASSetting.IsEnabled = true;
        }

        /// <summary>
        /// BeginInit and EndInit must bracket setting UriSource on a BitmapImage.
        /// </summary>
        public void ShowDeviceDefaultImage(string deviceImage = "/Images\\profile_medium.png")
        {
            BitmapImage myBitmapImage = new BitmapImage();
            myBitmapImage.BeginInit();
            myBitmapImage.UriSource = new Uri(deviceImage, UriKind.Relative);            
            myBitmapImage.EndInit();
            imgDefaultDevice.Source = myBitmapImage;
        }
    }
}
