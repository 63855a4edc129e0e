/*
 * Fills a device-selection window from the current user's registered devices, grouped by device
 * class. When the window loads, it works out the distinct classes in device-sequence order and
 * splits them into the currently selected class and up to three others. It sets which grids are
 * visible from those counts and gives each grid a localized header. It then places one device
 * control per device into that grid, two to a row. Class ids and the selected class are compared
 * as integers after `Convert.ToInt32`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Belrilin.HealthCoach.Core;
using Enums = Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for chDeviceSelection.xaml
    /// </summary>
    public partial class chDeviceSelection : Window
    {
        #region Constructor
        public chDeviceSelection()
        {
            InitializeComponent();
            Loaded += chDeviceSelection_Loaded;
            // The owner is set after `InitializeComponent`; the `Loaded` handler does all the data
            // work, so the grids are filled only once the window is shown.
            this.Owner = Application.Current.MainWindow;
        }
        #endregion

        private void chDeviceSelection_Loaded(object sender, RoutedEventArgs e)
        {
            List<int?> deviceClasses = new List<int?>();
            // Ordering by `Sequence` before `Distinct` puts the classes in the order of each
            // class's first device. For example, devices with sequence/class pairs 1/2, 2/1, 3/2
            // give classes [2, 1].
            deviceClasses = GeneralDeclaration.UserDevicesForCurrentUser.OrderBy(d => d.Sequence).ToList().Select(d => d.DeviceClassId).Distinct().ToList();

            //To display other devices Grid 
            if (deviceClasses.Where(d => d != Convert.ToInt32(GeneralDeclaration.CurrentSelectedDeviceClassName)).ToList().Count == 0)
            {
                grdOtherDevices.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (deviceClasses.Where(d => d != Convert.ToInt32(GeneralDeclaration.CurrentSelectedDeviceClassName)).ToList().Count == 2)
            {
                grdDeviceClass3.Visibility = System.Windows.Visibility.Visible;
            }
            else if (deviceClasses.Where(d => d != Convert.ToInt32(GeneralDeclaration.CurrentSelectedDeviceClassName)).ToList().Count > 2)
            {
                grdDeviceClass3.Visibility = System.Windows.Visibility.Visible;
                grdDeviceClass4.Visibility = System.Windows.Visibility.Visible;
            }


            //To display Current Selected Device Class Grid
            if (deviceClasses.Contains(Convert.ToInt32(GeneralDeclaration.CurrentSelectedDeviceClassName)))
            {
                grdDeviceModule1.Visibility = System.Windows.Visibility.Visible;
                txtblkNoDevices.Visibility = System.Windows.Visibility.Collapsed;

            }
            else
            {
                grdDeviceModule1.Visibility = System.Windows.Visibility.Collapsed;
                txtblkNoDevices.Visibility = System.Windows.Visibility.Visible;
                txtblkCurrentSelectedDeviceClass.Text = GetDeviceClassName(Convert.ToInt32(GeneralDeclaration.CurrentSelectedDeviceClassName));
            }

            //Set text for grid header and display devices  
            int count = 0;
            List<Core.Entity.UserDevices> lstuserDevices = new List<Core.Entity.UserDevices>();

            // Each pass rebuilds the device list from the full user list, filtered by this class
            // id.
            foreach (var deviceClassId in deviceClasses)
            {
                lstuserDevices = new List<Core.Entity.UserDevices>();
                lstuserDevices = GeneralDeclaration.UserDevicesForCurrentUser.Where(d => d.DeviceClassId == deviceClassId).ToList();

                if (Convert.ToInt32(deviceClassId) == Convert.ToInt32(GeneralDeclaration.CurrentSelectedDeviceClassName))
                {
                    txtblkCurrentSelectedDeviceClass.Text = GetDeviceClassName(Convert.ToInt32(deviceClassId));
                    DisplayUserDevices(grdDeviceModule1, lstuserDevices);

                }
                else if (Convert.ToInt32(deviceClassId) != Convert.ToInt32(GeneralDeclaration.CurrentSelectedDeviceClassName) && count == 0)
                {
                    txtblkDeviceModule2.Text = GetDeviceClassName(Convert.ToInt32(deviceClassId));
                    DisplayUserDevices(grdDeviceModule2, lstuserDevices);
                    count++;
                }
                else if (Convert.ToInt32(deviceClassId) != Convert.ToInt32(GeneralDeclaration.CurrentSelectedDeviceClassName) && count == 1)
                {
                    txtblkDeviceModule3.Text = GetDeviceClassName(Convert.ToInt32(deviceClassId));
                    DisplayUserDevices(grdDeviceModule3, lstuserDevices);
                    count++;
                }
                else if (Convert.ToInt32(deviceClassId) != Convert.ToInt32(GeneralDeclaration.CurrentSelectedDeviceClassName) && count == 2)
                {
                    txtblkDeviceModule4.Text = GetDeviceClassName(Convert.ToInt32(deviceClassId));
                    DisplayUserDevices(grdDeviceModule4, lstuserDevices);
                }
            }

        }

        /// <summary>
        /// Method to display user device in user control
        /// </summary>
        /// <param name="grid"> Grid in which device need to be added</param>
        /// <param name="devices">List of user devices to display</param>
        private void DisplayUserDevices(Grid grid, List<Core.Entity.UserDevices> devices)
        {
            // `count` is the column (0 or 1) and `rowIndex` is the number of rows added so far, so
            // each device goes to row `rowIndex - 1`. For three devices: device 1 is at row 0
            // column 0, device 2 at row 0 column 1, and device 3 at row 1 column 0, with two rows
            // added.
            int count = 0;
            int rowIndex = 0;
            foreach (Core.Entity.UserDevices item in devices)
            {
                // A new row is added only when starting column 0, so each row holds at most two
                // devices.
                if (count % 2 == 0)
                {
                    RowDefinition rowDef = new RowDefinition();
                    rowDef.Height = new GridLength();
                    grid.RowDefinitions.Add(rowDef);
                    rowIndex = rowIndex + 1;
                }

                // `userDevice` must be assigned before `DisplayDevice` is called, since the
                // control is given its device through that property.
                ucDeviceForDataTransfer uc = new ucDeviceForDataTransfer();
                uc.userDevice = item;
                uc.DisplayDevice();
                Grid.SetRow(uc, rowIndex - 1);
                Grid.SetColumn(uc, count);
                grid.Children.Add(uc);
                if (count == 1)
                    count = 0;
                else
                    count ++;

            }
        }

        /// <summary>
        /// Method to get device class names
        /// </summary>
        private string GetDeviceClassName(int deviceClassId)
        {
            // Each id is compared with the integer value of a `DeviceClassName` member and mapped
            // to a localized resource string. Any other id, including 0, yields an empty header.
            if (deviceClassId == Convert.ToInt32(Enums.DeviceClassName.BloodPressure))
                return Application.Current.Resources["DeviceSelection_TB_BPDevices"].ToString();
            else if (deviceClassId == Convert.ToInt32(Enums.DeviceClassName.Scale))
                return Application.Current.Resources["DeviceSelection_TB_ScaleDevices"].ToString();
            else if (deviceClassId == Convert.ToInt32(Enums.DeviceClassName.Glucose))
                return Application.Current.Resources["DeviceSelection_TB_GlucoseDevices"].ToString();
            else if (deviceClassId == Convert.ToInt32(Enums.DeviceClassName.ActivitySensor))
                return Application.Current.Resources["DeviceSelection_TB_ActivitySensorDevices"].ToString();
            else
                return string.Empty;
        }
    }
}
