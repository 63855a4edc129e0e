using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using System.Windows.Media.Imaging;
using System.Threading;

namespace Belrilin.HealthCoach.Client
{
    public partial class ucHomePage : UserControl
    {
        #region Declaration 
        public Patient patientDetailsObj = null;
        private PatientService patientService;
        public chUserCredentials userCredentials;

        //Private member indicating whether page should update the selection as new selection being select is save.
        private bool handleSelection = true;
        #endregion

        #region Constructor
        /// <summary>
        /// Loaded is hooked rather than doing work here, so device tiles and settings are refreshed
        /// each time the page is shown again.
        /// </summary>
        public ucHomePage()
        {
            HelperMethods.WriteLog("ucHomePage start");
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucHomePage_Loaded);
            HelperMethods.WriteLog("ucHomePage end");
        }
        #endregion

        #region Events

        #region ucHomePage_Loaded
        /// <summary>
        /// This method is used to do page loading. this method executes all required function when
        /// page is loading or reloading.
        /// </summary>
        private void ucHomePage_Loaded(object sender, RoutedEventArgs e)
        {
            HelperMethods.WriteLog("ucHomePage_Loaded start");
            try
            {
                // The first loaded instance is kept as the shared home page; later loads of
                // another instance do not replace it.
                if (App.homePage == null)
                    App.homePage = sender as ucHomePage;

                //To show date range UI.
                App.ShowHideDateRange(true);
                //Assign current selected TabCategory value to TabControlCatagory used to navigate page based on selection.
                GeneralDeclaration.currentSelectedTabCategory = TabControlCatagory.HomePage;
                //To show or hide common icon for all pages such as info tip, back button and settings button.
                App.ucHeader.ShowHideIcons(false);

                // Fill user device detail based on selection
                FillUserDeviceDetails();

                //Indicates whether automatic check on start up in ON or OFF
                if (GeneralDeclaration.settings.IsAutomaticUpdateCheck)
                {
                    //Allows program to create a new thread for upgrading the application in the background to user without any major impact
                    App.updateCheckThread = new Thread(App.CheckForApplicationUpdate);
                    // The update check runs on its own STA thread so it can create WPF objects
                    // without blocking the UI thread; the thread is kept in App.updateCheckThread
                    // for access from elsewhere.
                    App.updateCheckThread.SetApartmentState(ApartmentState.STA);
                    App.updateCheckThread.Start();
                }
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
            HelperMethods.WriteLog("ucHomePage_Loaded end");
        }
        #endregion

        #region Button_Click
        /// <summary>
        ///  This event handels all buttons clicked on page.
        /// </summary>
        /// <param name="sender">Contains reference for button click.</param>
        /// <param name="e">Contains button click arguments</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // Tag must match a DeviceClassName member name; Enum.Parse throws ArgumentException
            // otherwise, and the handler has no try/catch, so a mistyped Tag in XAML surfaces as
            // an unhandled exception.
            string str = button.Tag.ToString();

            //To define what is selected 
            UserControl usercontrol = new UserControl();
            // Only the Scales branch clears this; every other branch, including default, always
            // navigates.
            bool isNavigate = true;

            //Gets current selected device class.
            GeneralDeclaration.CurrentSelectedDeviceClassName = (DeviceClassName)Enum.Parse(typeof(DeviceClassName), button.Tag.ToString());
            //Based on selection navigate to selected page.
            switch (GeneralDeclaration.CurrentSelectedDeviceClassName)
            {
                case DeviceClassName.BloodPressure:
                    usercontrol = new ucTabControls();
                    //To set current selected device group in device group combo list on header.
                    App.ucHeader.cmbUserDevices.SelectedIndex = 0;
                    break;
                case DeviceClassName.Glucose:
                    usercontrol = new ucGlucoseTabControl();
                    App.ucHeader.cmbUserDevices.SelectedIndex = 2;
                    break;
                case DeviceClassName.Scale:
                    // Scales need a valid height and age; when the check fails no page is built
                    // and the user is sent to the profile screen instead of the scale data view.
                    if (GeneralMethods.CheckForValidHeightAndAge())
                    {
                        usercontrol = new ucScaleTabControl();
                        App.ucHeader.cmbUserDevices.SelectedIndex = 1;
                    }
                    else
                    { isNavigate = false; }
                    break;
                case DeviceClassName.ActivitySensor:
                    usercontrol = new ucASTabControl();
                    App.ucHeader.cmbUserDevices.SelectedIndex = 3;
                    break;
                // A Tag that parses to a device class not listed above falls back to the blood
                // pressure view, without changing the header combo selection.
                default:
                    usercontrol = new ucTabControls();
                    break;
            }

            // The date range is set and the tab category switched to DeviceData only when a data
            // page is actually shown, so a refused Scales click leaves the category unchanged
            // until the profile branch sets it.
            if (isNavigate)
            {
                HelperClass.SetDate(GeneralDeclaration.CurrentSelectedDeviceClassName);
                GeneralDeclaration.currentSelectedTabCategory = TabControlCatagory.DeviceClassTab;
                NavigateToPage(usercontrol);
            }
            else
            {
                App.ShowOkMsg(Application.Current.Resources["HeightRequiredMessage"].ToString());

                // The new profile control is both placed in the navigation border and stored in
                // App.profileTabControl, so later code reaching the profile through App works on
                // the instance that is on screen.
                ucUserProfileTabControl ucUserProfile = new ucUserProfileTabControl();
                App.MainPageNavigationBorder.Child = ucUserProfile;
                App.profileTabControl = ucUserProfile;
                //Navigate to profile screen.
                GeneralDeclaration.currentSelectedTabCategory = TabControlCatagory.UserProfileTab;
                GeneralDeclaration.currentSelectedSettingsItem = SettingsComboItems.MyProfile;
                // Index 0 selects the first profile tab, which holds the individual settings where
                // height and age are entered.
                App.profileTabControl.tbUserProfileMainControl.SelectedIndex = 0;
                // The header device combo is reset to the default image because no device group is
                // chosen while the profile is shown.
                App.ucHeader.CheckForDefaultImageInCombox(App.ucHeader.cmbUserDevices, GeneralDeclaration.defaultDeviceImagePath);
            }
        }
        #endregion

        #region FillUserDeviceDetails
        /// <summary>
        /// Method is used to get user device image path and assign path to image
        /// from all device class list according to device class selection.
        /// </summary>
        public void FillUserDeviceDetails()
        {
            PatientService patientService = new PatientService();
            List<DeviceClasses> objDevice = new List<DeviceClasses>();

            //Loading device class image based on patient selection.
            objDevice = GeneralDeclaration.allDeviceClasses.Select(a => new DeviceClasses(a)).ToList();

            if (objDevice != null && objDevice.Any())
            {
                foreach (DeviceClasses deviceClassObj in objDevice)
                {
                    // Swaps the Large size token in the image path for Medium, so the home tiles
                    // use the medium image; paths without the token are left unchanged.
                    deviceClassObj.Image = deviceClassObj.Image.Replace(ImageSize._Large.ToString(), ImageSize._Medium.ToString());

                    if (deviceClassObj.DeviceClassId == (int)DeviceClassName.BloodPressure)
                    {
                        Image objImg = new Image();
                        BitmapImage btImg = new BitmapImage();
                        btImg.BeginInit();
                        btImg.UriSource = new Uri(deviceClassObj.Image, UriKind.Relative);
                        btImg.EndInit();
                        objImg.Margin = new Thickness(8, 0, 3, 0);
                        objImg.Source = btImg;
                        // Children are cleared first because Loaded can fire more than once, and
                        // each load would otherwise add another image to the button.
                        stkBloodPressure.Children.Clear();
                        stkBloodPressure.Children.Add(objImg);
                        // The display name is looked up as a resource keyed by DeviceClassName; a
                        // missing key returns null and ToString then throws, which the Loaded
                        // handler's catch reports.
                        tblkImgBloodPressure.Text = Application.Current.Resources[deviceClassObj.DeviceClassName].ToString();
                    }
                    else if (deviceClassObj.DeviceClassId == (int)DeviceClassName.Glucose)
                    {
                        Image objImg = new Image();
                        BitmapImage btImg = new BitmapImage();
                        btImg.BeginInit();
                        btImg.UriSource = new Uri(deviceClassObj.Image, UriKind.Relative);
                        btImg.EndInit();
                        objImg.Margin = new Thickness(8, 0, 3, 0);
                        objImg.Source = btImg;
                    }
                    else if (deviceClassObj.DeviceClassId == (int)DeviceClassName.Scale)
                    {
                        Image objImg = new Image();
                        BitmapImage btImg = new BitmapImage();
                        btImg.BeginInit();
                        btImg.UriSource = new Uri(deviceClassObj.Image, UriKind.Relative);
                        btImg.EndInit();
                        objImg.Margin = new Thickness(8, 0, 3, 0);
                        objImg.Source = btImg;
                        stkDiagnosticScale.Children.Clear();
                        stkDiagnosticScale.Children.Add(objImg);
                        tblkDiagnosticScale.Text = Application.Current.Resources[deviceClassObj.DeviceClassName].ToString();
                    }
                    else if (deviceClassObj.DeviceClassId == (int)DeviceClassName.ActivitySensor)
                    {
                        Image objImg = new Image();
                        BitmapImage btImg = new BitmapImage();
                        btImg.BeginInit();
                        btImg.UriSource = new Uri(deviceClassObj.Image, UriKind.Relative);
                        btImg.EndInit();
                        objImg.Margin = new Thickness(8, 0, 3, 0);
                        objImg.Source = btImg;
                    }
                }
            }

            // The tiles are usable only once a patient is selected; an id of zero or less disables
            // both device groups.
            if (GeneralDeclaration.currentSelectedPatientId > 0)
            {
                bdrBloodPressure.IsEnabled = true;
                bdrDiagnosticScale.IsEnabled = true;
                bdrBloodPresureText.IsEnabled = true;
                bdrDiagnosticScaleText.IsEnabled = true;
            }
            else
            {
                bdrBloodPressure.IsEnabled = false;
                bdrDiagnosticScale.IsEnabled = false;
                bdrBloodPresureText.IsEnabled = false;
                bdrDiagnosticScaleText.IsEnabled = false;
            }
        }
        #endregion

        #endregion

        #region Methods

        #region NavigateToPage
        /// <summary>
        /// Loads usercontrol dynamically to main page and shows the common header icons.
        /// </summary>
        /// <param name="objUsercontrol">Selected usercontrol to be loaded.</param>
        public void NavigateToPage(UserControl objUsercontrol)
        {
            // Replacing the border's child is what navigates; the previous page is dropped from
            // view.
            App.MainPageNavigationBorder.Child = objUsercontrol;
            // Data pages show the shared header icons, which the home page hides on load.
            App.ucHeader.ShowHideIcons(true);
        }
        #endregion

        #region EnableDisableDeviceGroupSelection
        /// <summary>
        /// This method is used to Enable Disable device group selection on the 
        /// main screen on selection of patient at homepage.
        /// </summary>
        /// <param name="doEnable">If true all device will enabled if false all device will be disabled.</param>
        public void EnableDisableDeviceGroupSelection(bool doEnable = true)
        {
            // Only the blood pressure and scale tiles and their captions are toggled; these are
            // the only groups on this page.
            bdrBloodPressure.IsEnabled = doEnable;
            bdrDiagnosticScale.IsEnabled = doEnable;
            bdrBloodPresureText.IsEnabled = doEnable;
            bdrDiagnosticScaleText.IsEnabled = doEnable;
        }
        #endregion

        #endregion

    }
}
