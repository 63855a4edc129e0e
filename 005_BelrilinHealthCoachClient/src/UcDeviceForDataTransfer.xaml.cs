using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Core.Entity;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for UcDeviceForDataTransfer.xaml
    /// </summary>
    public partial class ucDeviceForDataTransfer : UserControl
    {
        #region CTOVR ============================ CONSTRUCTOR ===============================
        /// <summary>
        /// constructor
        /// </summary>
        public ucDeviceForDataTransfer()
        {
            InitializeComponent();
        }
        #endregion

        #region PUB - DATA MEMBERS - Public
        public UserDevices userDevice;
        #endregion ----------- (Public) Data members ------------------------------------

        #region MTHD === PRV - EVENT HANDLING METHODS ==============================================
        /// <summary>
        /// MouseLeftButtonDown event of user device image.
        /// It stores the selected device and closes the parent window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgDeviceImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GeneralDeclaration.selectedDataTransferDevice = new UserDevices();
            // The pick reaches the opener through this shared field, not through the dialog
            // result.
            GeneralDeclaration.selectedDataTransferDevice = this.userDevice;

                // The dialog ends with DialogResult false even after a pick, so callers must check
                // the shared field.
                this.FindAndCloseParentWindow(this);
        }
        #endregion
        /// <summary>
        /// Walks up the visual tree until a Window is found; the control must sit inside a window
        /// opened with ShowDialog, or setting DialogResult throws.
        /// </summary>
        public void FindAndCloseParentWindow(DependencyObject child)
        {
            //get the parent
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            //check if the parent is a Window
            Window parentWindow = parent as Window;
            if (parentWindow != null)
            {
                //close the Window
                parentWindow.DialogResult = false;
            }
            else
            {
                //use recursion to go up the tree
                FindAndCloseParentWindow(parent);
            }
        }

        /// <summary>
        /// display the device name and image
        /// </summary>
        public void DisplayDevice()
        {
            // Does nothing until userDevice has been set.
            if (null != userDevice)
            {
                BitmapImage bmpDevice = new BitmapImage();
                bmpDevice.BeginInit();
                // An ImageName of Abc loads /Images/Devices/Abc_Medium.png, resolved relative to
                // the application.
                bmpDevice.UriSource = new Uri("/Images/Devices/" + userDevice.ImageName + "_Medium.png", UriKind.Relative);
                bmpDevice.EndInit();
                imgDeviceImage.Source = bmpDevice;
                // set visibility 
                //Resource are not to be load in Constructor that's why this code is here.
                txtblkDeviceName.Text = Application.Current.Resources[userDevice.DeviceName].ToString();

                // Activity devices show their unit, Connects devices show neither line, and all
                // others show the user slot; Hidden still reserves the line's space.
                if (userDevice.DeviceClassId == Convert.ToInt32(DeviceClassName.Glucose))
                {
                    this.txtblkDeviceUnit.Visibility = Visibility.Visible;
                    this.txtblkUserOnDevice.Visibility = Visibility.Hidden;
                    // Units are stored with underscores in place of slashes, so km_h is shown as
                    // km/h.
                    this.txtblkDeviceUnit.Text = userDevice.Unit.Replace("_", "/");
                }
                else if (userDevice.DeviceClassId == Convert.ToInt32(DeviceClassName.ActivitySensor))
                {
                    this.txtblkDeviceUnit.Visibility = Visibility.Hidden;
                    this.txtblkUserOnDevice.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.txtblkDeviceUnit.Visibility = Visibility.Hidden;
                    this.txtblkUserOnDevice.Visibility = Visibility.Visible;

                    // A UserOnDevice of 2 shows "2. " followed by the localized resource text.
                    txtblkUserOnDevice.Text = userDevice.UserOnDevice + ". " + Application.Current.Resources["User_TB_UserOnDevice"].ToString();
                }
            }
        }
    }
}
