/*
 * Builds and runs the per-patient device settings page: for each of three device classes it lays
 * out rows of device check boxes, user-slot combo boxes and default radio buttons, then saves the
 * result through PatientService. FillUserDeviceSettings loads devices, classes and the patient's
 * saved choices and builds the rows. The Checked, Click and SelectionChanged handlers on those
 * controls keep three shared collections in step: selected device ids, default device ids and a
 * device-id-to-slot map. Those handlers already fire while the rows are being built, so the fill
 * itself seeds the collections from saved data. Glucose devices get an extra unit choice; it hides
 * rows of the other unit and, on save, drops their selection. SaveData checks that every selected
 * device has a slot, then turns the collections into one UserDevices record per known device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using Devices = Belrilin.HealthCoach.Core.Entity.Devices;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucUserDeviceSetting.xaml
    /// </summary>
    public partial class ucUserDeviceSetting : UserControl
    {

        // Get the Services
        PatientService patientService;
        /// <summary>
        /// Every device the service knows. It is reloaded on each fill and used for the class
        /// lookups in checkBox_Checked, deviceUserRadioButton_Checked and the glucose filter.
        /// </summary>
        List<Devices> allDevices;
        /// <summary>
        /// Device classes in Sequence order; the header code indexes the first three, so at least
        /// three are required.
        /// </summary>
        List<DeviceClasses> deviceClasses;
        /// <summary>
        /// The patient's saved device records as loaded at fill time. Screen edits go into the
        /// collections below, not here, so AskUserToDiscardChange can compare against this list.
        /// </summary>
        List<UserDevices> userDevices;
        /// <summary>
        /// Ids of devices whose check box is checked. checkBox_Checked fills it, including the
        /// Checked events raised while rows are built, and each fill empties it first.
        /// </summary>
        readonly List<int> selectedDeviceIds = new List<int>();
        /// <summary>
        /// Ids of devices marked default. deviceUserRadioButton_Checked keeps one per class, while
        /// checkBox_Click adds every checked box when a class has exactly one checked device.
        /// </summary>
        readonly List<int> isDefault = new List<int>();
        /// <summary>
        /// Maps device id to the user slot on that device. ValidateControls needs an entry for
        /// every selected id, and GetUserDevicesToSave writes the value to UserOnDevice. Glucose
        /// devices have no combo, so checkBox_Checked gives them slot 1.
        /// </summary>
        readonly IDictionary<int, int> dictionaryComboBox = new Dictionary<int, int>();
        /// <summary>
        /// Scratch panel reused while building rows; each value is added to a class panel right
        /// after it is created.
        /// </summary>
        StackPanel stkDeviceInfo;

        /// <summary>
        /// Glucose unit chosen by the unit radio buttons. It is set while the unit panel is built,
        /// before the glucose rows, so CreateDeviceInfoStackPanel can collapse rows of the other
        /// unit.
        /// </summary>
        public GlucoseUnit currentSelectedGlucoseUnit;
        /// <summary>
        /// While false, the check box handlers leave the change flag alone and
        /// ChangeGlucoseDevicesByUnit does nothing. It is public and is not set in this class.
        /// </summary>
        public bool pageLoadComplete;

        // Constructor
        public ucUserDeviceSetting()
        {
            InitializeComponent();
            // The fill is triggered by each Loaded event, not by construction, so the page is
            // rebuilt whenever it loads while MyDevices is the chosen settings item.
            Loaded += ucUserDeviceSetting_Loaded;
        }

        /// <summary>
        /// Stores this control in App.userDeviceSetting and fills it only when MyDevices is the
        /// current settings item. Loading under any other item leaves the panels as they were.
        /// </summary>
        public void ucUserDeviceSetting_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender != null)
                App.userDeviceSetting = sender as ucUserDeviceSetting;

            if (GeneralDeclaration.currentSelectedSettingsItem == SettingsComboItems.MyDevices)
                FillUserDeviceSettings();
        }
    

        /// <summary>
        /// SaveData uses its default showSuccessmsg of true here, so a successful save shows the
        /// message and refills the page.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveData();
        }

        /// <summary>
        /// Refills from stored data only when App.CheckForChanges(true) returns true; the refill
        /// drops all on-screen edits.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            bool resetDataNeeded = App.CheckForChanges(true);
            if (resetDataNeeded)
            {
                FillUserDeviceSettings();
            }
        }

        /// <summary>
        /// Handles both unit radio buttons. The Tag holds the enum name, e.g. "mmol_L", which is
        /// mapped back to the GlucoseUnit value before rows are shown or hidden. It also fires when
        /// GetGlucoseMeasureMeasurementRadioButtons checks a button during the fill.
        /// </summary>
        private void rbMGDL_Checked(object sender, RoutedEventArgs e)
        {

            if ((sender as RadioButton).Tag.Equals(GlucoseUnit.mg_dL.ToString()))
                currentSelectedGlucoseUnit = GlucoseUnit.mg_dL;
            else if ((sender as RadioButton).Tag.Equals(GlucoseUnit.mmol_L.ToString()))
                currentSelectedGlucoseUnit = GlucoseUnit.mmol_L;

            var rbMeasurementUnit = sender as RadioButton;
            var stck = rbMeasurementUnit.Parent as StackPanel;

            ChangeGlucoseDevicesByUnit(sender as RadioButton);
        }

        /// <summary>
        /// Removes the device from the selection and drops its slot entry, so an unchecked device
        /// is saved unselected with slot 0. The change flag is set only once the page has loaded.
        /// </summary>
        private void checkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (pageLoadComplete)
                GeneralDeclaration.isDeviceCheckboxChangeChange = true;

            var checkBox = sender as CheckBox;
            selectedDeviceIds.Remove(Convert.ToInt32(checkBox.Tag));
            if (dictionaryComboBox.ContainsKey(Convert.ToInt32(checkBox.Tag)))
            {
                dictionaryComboBox.Remove(Convert.ToInt32(checkBox.Tag));
            }
        }

        /// <summary>
        /// Adds the device to the selection without duplicates. On a user click it runs before
        /// checkBox_Click. It also runs when CreateDeviceInfoStackPanel sets IsChecked after
        /// subscribing.
        /// </summary>
        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            if (pageLoadComplete)
                GeneralDeclaration.isDeviceCheckboxChangeChange = true;

            var checkBox = sender as CheckBox;
            if (!selectedDeviceIds.Contains(Convert.ToInt32(checkBox.Tag)))
                selectedDeviceIds.Add(Convert.ToInt32(checkBox.Tag));

            // Finds the class name of the ticked device by joining devices to classes on
            // DeviceClassId; the result is null when the id is not found.
            var deviceClassNameByDevice = (from device in allDevices
                                           join deviceClass in deviceClasses
                                           on device.DeviceClassId equals deviceClass.DeviceClassId
                                           where device.DeviceId == Convert.ToInt32(checkBox.Tag)
                                           select deviceClass.DeviceClassName).FirstOrDefault();

            // Glucose rows have no combo box, so slot 1 is stored here to let ValidateControls
            // pass. An existing entry is left unchanged.
            if (deviceClassNameByDevice != null && deviceClassNameByDevice.Equals(DeviceClassName.Glucose.ToString()))
            {
                if (!dictionaryComboBox.ContainsKey(Convert.ToInt32(checkBox.Tag)))
                    dictionaryComboBox.Add(Convert.ToInt32(checkBox.Tag), 1);
            }
        }

        /// <summary>
        /// Runs after Checked or Unchecked on a user click. It resets the row's combo, then counts
        /// checked boxes in the visible rows of the whole class panel, two levels up. That count
        /// drives the default ids and whether the default radio buttons show.
        /// </summary>
        private void checkBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = null;
            StackPanel stkMain = null;
            // The code below needs stkMain, so the sender must be a CheckBox whose parent is a
            // StackPanel row.
            if (sender.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
            {
                checkBox = sender as CheckBox;
                stkMain = (StackPanel)((CheckBox)sender).Parent;
            }

            // Only non-glucose rows hold a ComboBox. Its slot entry is removed either way, so a
            // newly ticked device shows an empty combo and fails ValidateControls until a slot is
            // picked. Setting SelectedIndex to -1 raises SelectionChanged with a null value, which
            // that handler ignores.
            foreach (var childSp in stkMain.Children)
            {
                if (childSp.GetType().FullName.Equals("System.Windows.Controls.ComboBox"))
                {
                    var cmb = childSp as ComboBox;
                    if ((bool)checkBox.IsChecked)
                    {
                        dictionaryComboBox.Remove(Convert.ToInt32(cmb.Tag));
                        cmb.IsEnabled = true;
                        cmb.SelectedIndex = -1;
                        cmb.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        dictionaryComboBox.Remove(Convert.ToInt32(cmb.Tag));
                        cmb.Visibility = Visibility.Hidden;
                        cmb.SelectedIndex = -1;
                        cmb.IsEnabled = false;
                    }
                }
            }


            // Only checked boxes in visible rows are counted, so glucose rows collapsed by the
            // unit choice do not count. Every child of the class panel is cast to StackPanel:
            // these are the rows and, in the glucose class, the unit panel.
            var checkBoxCount = 0;
            var parentSpParent = (StackPanel)stkMain.Parent;
            foreach (var stkDevices in parentSpParent.Children)
            {
                var sp = (StackPanel)stkDevices;
                foreach (var item in sp.Children)
                {
                    var objType = item;
                    if (sp.Visibility == Visibility.Visible)
                    {
                        if (objType.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            var chkBox = objType as CheckBox;
                            if ((bool)chkBox.IsChecked)
                            {
                                checkBoxCount++;
                            }
                        }
                    }
                }
            }

            // With exactly one checked box, every checked box in the panel, visible or not, goes
            // into isDefault; removing before adding keeps each id listed once. For example,
            // unticking one of two checked devices leaves a count of 1 and makes the other one
            // default.
            if (checkBoxCount == 1)
            {
                foreach (var stkDevices in parentSpParent.Children)
                {
                    var sp = (StackPanel)stkDevices;
                    foreach (var item in sp.Children)
                    {
                        var obj = item;
                        var type = sp.GetType();
                        if (obj.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            var chkBox = obj as CheckBox;
                            if ((bool)chkBox.IsChecked)
                            {
                                if (isDefault.Contains(Convert.ToInt32(chkBox.Tag)))
                                {
                                    isDefault.Remove(Convert.ToInt32(chkBox.Tag));
                                }
                                isDefault.Add(Convert.ToInt32(chkBox.Tag));
                            }
                        }
                    }
                }
            }

            // With two or more checked, each row's radio button follows that row's check box,
            // because the check box comes before the radio in every row. Unchecked devices lose
            // default status. A radio already checked in a visible row is run through
            // deviceUserRadioButton_Checked again, so isDefault holds it as the class default.
            if (checkBoxCount > 1)
            {
                var radioButtonEnable = false;
                foreach (var stkDevices in parentSpParent.Children)
                {
                    var sp = (StackPanel)stkDevices;
                    foreach (var item in sp.Children)
                    {
                        var obj = item;
                        var type = sp.GetType();
                        if (obj.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            var chkBox = obj as CheckBox;
                            if ((bool)chkBox.IsChecked)
                            {
                                radioButtonEnable = true;
                            }
                            else 
                            {
                                if (isDefault.Contains(Convert.ToInt32(chkBox.Tag)))
                                {
                                    isDefault.Remove(Convert.ToInt32(chkBox.Tag));
                                }
                                radioButtonEnable = false;
                            }
                        }

                        if (obj.GetType().FullName.Equals("System.Windows.Controls.RadioButton"))
                        {
                            if (radioButtonEnable)
                            {
                                var rb = obj as RadioButton;
                                rb.Visibility = Visibility.Visible;
                                if (rb.IsChecked == true && sp.Visibility == Visibility.Visible)
                                    deviceUserRadioButton_Checked(rb, e);
                            }
                            else
                            {
                                var rb = obj as RadioButton;
                                // The unit panel comes first, while radioButtonEnable is still
                                // false, so this GroupName test is what keeps the two unit buttons
                                // visible.
                                if (rb.GroupName != "GlucoseMeasureUnit")
                                {
                                    rb.Visibility = Visibility.Hidden;
                                }
                            }
                        }
                    }
                }                
            }
            else
            {
                // With zero or one checked box there is no default to choose, so every device
                // radio is hidden while the unit buttons stay.
                foreach (var stkDevices in parentSpParent.Children)
                {
                    var sp = (StackPanel)stkDevices;
                    foreach (var item in sp.Children)
                    {
                        var obj = item;
                        if (obj.GetType().FullName.Equals("System.Windows.Controls.RadioButton"))
                        {
                            var rb = obj as RadioButton;
                            if (rb.GroupName != "GlucoseMeasureUnit")
                            {
                                rb.Visibility = Visibility.Hidden;
                            }
                        }
                    }
                }  
            }
        }

        /// <summary>
        /// Stores the picked slot for the combo's device, replacing any earlier one. A null
        /// SelectedValue, as after SelectedIndex = -1, is ignored, so clearing a combo leaves the
        /// map alone. Setting SelectedValue in CreateDeviceInfoStackPanel also lands here.
        /// </summary>
        private void deviceUserComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox.SelectedValue != null)
            {
                GeneralDeclaration.isDeviceComboSelectionChange = true;
                if (dictionaryComboBox.ContainsKey(Convert.ToInt32(comboBox.Tag)))
                {
                    dictionaryComboBox.Remove(Convert.ToInt32(comboBox.Tag));
                    dictionaryComboBox.Add(Convert.ToInt32(comboBox.Tag), Convert.ToInt32(comboBox.SelectedValue));
                }
                else
                    dictionaryComboBox.Add(Convert.ToInt32(comboBox.Tag), Convert.ToInt32(comboBox.SelectedValue));
            }
        }

        #region Fill User Device Settings

        /// <summary>
        /// Rebuilds the whole page from the service. The three collections are cleared first
        /// because the Checked events raised while rows are created fill them again; without the
        /// clear, ids from the previous build would remain.
        /// </summary>
        public void FillUserDeviceSettings()
        {
            selectedDeviceIds.Clear();
            isDefault.Clear();
            dictionaryComboBox.Clear();

            patientService = new PatientService();

            //Get list of all devices, which will be shown in the UI
            allDevices = new List<Devices>();
            allDevices = patientService.GetAllDevices();

            //Get device classes (Blood pressure measurement, Body scale, Glucose), which will be an header in the UI
            deviceClasses = new List<DeviceClasses>();

            List<DeviceClasses> allDeviceClasses;
                // Classes come from the patient-specific query with thumbnail images and are
                // sorted by Sequence, so SetDeviceClassHeader fills its headers in that order.
                allDeviceClasses = patientService.GetDefaultUserDevicesByPatientID(GeneralDeclaration.currentSelectedPatientId, ImageSize._Thumbnail);
            deviceClasses = allDeviceClasses.OrderBy(deviceClass => deviceClass.Sequence).ToList();

            //Get all the selected devices by user
            userDevices = new List<UserDevices>();
            // The patient's saved device records, which seed the check boxes, slots and default
            // radios.
            userDevices = patientService.GetUserDevicesByPatientIDWithoutDefault(GeneralDeclaration.currentSelectedPatientId);

            //Fill the user's device setting screen
            SetDeviceClassHeader(deviceClasses);

            foreach (var deviceClass in deviceClasses)
            {
                var stackPanel = new StackPanel();

                // Sequence picks one of the three XAML panels. Any other sequence gets a new panel
                // that is never added to the page, so its devices are built but not shown.
                if (deviceClass.Sequence == 1)
                    stackPanel = stkFirstDeviceClassInfo;
                else if (deviceClass.Sequence == 2)
                    stackPanel = stkSecondDeviceClassInfo;
                else if (deviceClass.Sequence == 3)
                    stackPanel = stkThirdDeviceClassInfo;

                FillDeviceClassInfo(deviceClass, stackPanel);
            }
            // Registers the page with App only after all rows exist.
            App.SetCurrentPage(PageType.UserControl, this, null);
        }

        /// <summary>
        /// Set the device class name and image.
        /// </summary>
        /// <param name="deviceClassesObj">List of device classes, which will be shown as a header in UI.</param>
        private void SetDeviceClassHeader(IEnumerable<DeviceClasses> deviceClassesObj)
        {
            // Takes names and images in Sequence order and fills the three headers from index 0 to
            // 2. Fewer than three classes throws ArgumentOutOfRangeException. A class name missing
            // from the application resources throws when ToString is called on null.
            var deviceClassNameList = deviceClassesObj.OrderBy(deviceClassName => deviceClassName.Sequence).Select(deviceClassName => deviceClassName.DeviceClassName).ToList();
            var deviceClassImageList = deviceClassesObj.OrderBy(deviceClassImage => deviceClassImage.Sequence).Select(deviceClassImage => deviceClassImage.Image).ToList();

            imgFirstDeviceClassImage.Source = GetBitmapImageForDeviceClassHeader(deviceClassImageList[0]);
            txtblkFirstDeviceClassName.Text = Application.Current.Resources[deviceClassNameList[0]].ToString();

            imgSecondDeviceClassImage.Source = GetBitmapImageForDeviceClassHeader(deviceClassImageList[1]);
            txtblkSecondDeviceClassName.Text = Application.Current.Resources[deviceClassNameList[1]].ToString();

            imgThirdDeviceClassImage.Source = GetBitmapImageForDeviceClassHeader(deviceClassImageList[2]);
            txtblkThirdDeviceClassName.Text = Application.Current.Resources[deviceClassNameList[2]].ToString();
        }

        /// <summary>
        /// Builds a BitmapImage from a relative path string such as a class's Image value.
        /// BeginInit and EndInit surround the UriSource assignment, as BitmapImage requires.
        /// </summary>
        private static BitmapImage GetBitmapImageForDeviceClassHeader(string deviceClassImage)
        {
            var imageDeviceClass = new BitmapImage();
            imageDeviceClass.BeginInit();
            imageDeviceClass.UriSource = new Uri(deviceClassImage, UriKind.Relative);
            imageDeviceClass.EndInit();
            return imageDeviceClass;
        }

        /// <summary>
        /// Fill all the devices of the device classes.
        /// </summary>
        /// <param name="deviceClass">Device class to get the device list of the particular device class.</param>
        /// <param name="stkDeviceClassInfo">Stack panel, where the information of the device class will going to be shown in the UI.</param>
        private void FillDeviceClassInfo(DeviceClasses deviceClass, StackPanel stkDeviceClassInfo)
        {
            // Clearing first lets the page be refilled without duplicate rows. For the glucose
            // class the unit panel is added first; building it sets currentSelectedGlucoseUnit,
            // which each glucose row then reads.
            stkDeviceClassInfo.Children.Clear();

            if (deviceClass.DeviceClassName.Equals(DeviceClassName.Glucose.ToString()))
            {
                var result = from userDevice in userDevices
                             join device in allDevices
                             on userDevice.DeviceId equals device.DeviceId
                             select new
                             {
                                 userDevice,
                                 device
                             };

                // Unit of the patient's selected glucose devices in this class. FirstOrDefault
                // takes the first distinct unit found. When nothing is selected the result is
                // null, which becomes an empty string that the radio builder treats as mg_dL.
                var glucoseUnit = result.Where(a => a.userDevice.IsSelected == true && a.device.DeviceClassId == deviceClass.DeviceClassId).Select(a => a.device.Unit).Distinct().FirstOrDefault();
                glucoseUnit = glucoseUnit ?? string.Empty;

                stkDeviceInfo = new StackPanel();
                stkDeviceInfo = GetGlucoseMeasureMeasurementRadioButtons(glucoseUnit);

                stkDeviceClassInfo.Children.Add(stkDeviceInfo);
            }

            // Rows are added in the order the class's devices appear in allDevices.
            var devices = allDevices.Where(device => device.DeviceClassId == deviceClass.DeviceClassId).ToList();
            
            foreach (var device in devices)
            {
                var userDevice = userDevices.Where(item => item.DeviceId == device.DeviceId).FirstOrDefault();
                var result = from ud in userDevices
                join d in allDevices
                on ud.DeviceId equals d.DeviceId
                select new
                {
                    device = ud,
                    devices = d
                };
                // Counts the patient's selected devices in this class; the default radio is shown
                // only when more than one is selected. For example, two selected scales give 2, so
                // visible is true for every scale row.
                var deviceCount = result.Count(a => a.device.IsSelected == true && a.devices.DeviceClassId == device.DeviceClassId);
                var visible = deviceCount > 1;

                stkDeviceInfo = new StackPanel();
                stkDeviceInfo = CreateDeviceInfoStackPanel(userDevice, device, visible);

                stkDeviceClassInfo.Children.Add(stkDeviceInfo);
            }
        }

        /// <summary>
        /// used to create Unit selection radio button in UI (Only for Glucose Device Class)
        /// </summary>
        /// <param name="userGlucoseDeviceUnit">Glucose units are mg/dl or mmol/l</param>
        /// <returns>Returns stackpanel with radio buttons as children</returns>
        private StackPanel GetGlucoseMeasureMeasurementRadioButtons(string userGlucoseDeviceUnit)
        {
            // Builds the horizontal unit panel with the mg/dL and mmol/L buttons; the label swaps
            // the enum name's underscore for a slash, so mg_dL reads mg/dL. Both buttons share
            // GroupName GlucoseMeasureUnit, which the device-radio loops test so that these two
            // stay visible.
            var arParent = new StackPanel();
            arParent.Orientation = Orientation.Horizontal;
            arParent.Margin = new Thickness(0d, 10d, 0d, 5d);

            RadioButton optMMHG = new RadioButton();
            optMMHG.VerticalAlignment = VerticalAlignment.Center;
            optMMHG.GroupName = "GlucoseMeasureUnit";
            optMMHG.Margin = new Thickness(10, 0, 7, 0);

            var txtMMHG = new TextBlock();
            txtMMHG.Style = Application.Current.Resources["TextNormal"] as Style;
            txtMMHG.Text = GlucoseUnit.mg_dL.ToString().Replace('_', '/');
            optMMHG.Content = txtMMHG;
            optMMHG.Tag = GlucoseUnit.mg_dL.ToString();
            optMMHG.Checked += rbMGDL_Checked;
            arParent.Children.Add(optMMHG);

            var optKPA = new RadioButton();
            optKPA.VerticalAlignment = VerticalAlignment.Center;
            optKPA.GroupName = "GlucoseMeasureUnit";
            optKPA.Margin = new Thickness(10, 0, 7, 0);

            var txtkPa = new TextBlock();
            txtkPa.Style = Application.Current.Resources["TextNormal"] as Style;            
            txtkPa.Text = GlucoseUnit.mmol_L.ToString().Replace('_', '/');
            optKPA.Content = txtkPa;
            optKPA.Tag = GlucoseUnit.mmol_L.ToString();
            optKPA.Checked += rbMGDL_Checked;            
            arParent.Children.Add(optKPA);

            // Checking a button here raises rbMGDL_Checked, which is already subscribed. Either
            // pageLoadComplete is false or this panel has no parent yet, so
            // ChangeGlucoseDevicesByUnit finds no device list and changes nothing. Any unit other
            // than the two names, including empty, falls back to mg_dL.
            if (userGlucoseDeviceUnit.Equals(GlucoseUnit.mg_dL.ToString()))
            {
                optMMHG.IsChecked = true;
                currentSelectedGlucoseUnit = GlucoseUnit.mg_dL;
            }
            else if (userGlucoseDeviceUnit.Equals(GlucoseUnit.mmol_L.ToString()))
            {
                optKPA.IsChecked = true;
                currentSelectedGlucoseUnit = GlucoseUnit.mmol_L;
            }
            else
            {
                optMMHG.IsChecked = true;
                currentSelectedGlucoseUnit = GlucoseUnit.mg_dL;
            }

            return arParent;
        }

        /// <summary>
        /// Used to create the device info as a child stack panel of device class.
        /// </summary>
        /// <param name="userDevice">User device info.</param>
        /// <param name="device">Device info.</param>
        /// <param name="visible">If true, device default radio button will be visible.</param>
        /// <returns></returns>
        private StackPanel CreateDeviceInfoStackPanel(UserDevices userDevice, Devices device, bool visible)
        {
            // Builds one device row with children in this order: check box (image and localized
            // name), a combo of user slots for non-glucose devices only, then the default radio
            // button. The handlers depend on this order and on each control's Tag holding the
            // DeviceId.
            var stkMain = new StackPanel();
            stkMain.Orientation = Orientation.Horizontal;
            stkMain.VerticalAlignment = VerticalAlignment.Top;
            stkMain.Margin = new Thickness(0,0,10,0);

            var chkSelectedDeviceList = new CheckBox();
            chkSelectedDeviceList.VerticalAlignment = VerticalAlignment.Center;
            var stkVertical = new StackPanel();
            stkVertical.Orientation = Orientation.Horizontal;
            chkSelectedDeviceList.Margin = new Thickness(10, 0, 7, 0);            
            chkSelectedDeviceList.Tag = device.DeviceId;
            chkSelectedDeviceList.Checked += checkBox_Checked;
            chkSelectedDeviceList.Unchecked += checkBox_Unchecked;
            chkSelectedDeviceList.Click += checkBox_Click;

            // The handlers are attached before this assignment, so a saved selection raises
            // checkBox_Checked right away. That seeds selectedDeviceIds, and slot 1 for a glucose
            // device.
            chkSelectedDeviceList.IsChecked = userDevice != null ? userDevice.IsSelected : false;

            chkSelectedDeviceList.TabIndex = Convert.ToInt32(device.DeviceId);
            var txtblkDeviceName = new TextBlock();
            txtblkDeviceName.VerticalAlignment = VerticalAlignment.Center;
            txtblkDeviceName.MinWidth = 50;
            // The device name is used as a resource key; a missing key throws.
            txtblkDeviceName.Text = Application.Current.Resources[device.DeviceName].ToString();
            txtblkDeviceName.Margin = new Thickness(2);
            txtblkDeviceName.Style = Application.Current.Resources["TextNormal"] as Style;
            var imageDevice = new Image();
            var bi1 = new BitmapImage();
            bi1.BeginInit();
            // The path is built from the device's ImageName; a name N gives
            // /Images/Devices/N_Medium.png.
            bi1.UriSource = new Uri("/Images/Devices/" + device.ImageName + "_Medium.png", UriKind.Relative);
            bi1.EndInit();
            imageDevice.Source = bi1;
            imageDevice.Height = 38;
            imageDevice.Width = 40;
            imageDevice.Margin = new Thickness(3);
            Border brdMain = new Border();
            brdMain.Child = imageDevice;
            brdMain.BorderThickness = new Thickness(0);
            brdMain.Margin = new Thickness(0, 2, 0, 2);
            brdMain.SnapsToDevicePixels = true;

            stkVertical.Children.Add(brdMain);
            stkVertical.Children.Add(txtblkDeviceName);
            chkSelectedDeviceList.Content = stkVertical;
            stkMain.Children.Add(chkSelectedDeviceList);

            var cmbUser = new ComboBox();
            cmbUser.Style = Application.Current.Resources["PlainCombo"] as Style;
            cmbUser.HorizontalAlignment = HorizontalAlignment.Right;
            cmbUser.Margin = new Thickness(2);
            cmbUser.Tag = device.DeviceId;
            cmbUser.ItemsSource = null;

            // Items come from GeneralMethods.BindCombo using the device's supported user count.
            // Each item shows UserOnDeviceDisplayText, and its UserOnDevice value is what the map
            // stores.
            cmbUser.ItemsSource = GeneralMethods.BindCombo(device.NoOfUserSupported, Application.Current.Resources["TabControl_TB_User"].ToString(), device.DeviceName);
            cmbUser.DisplayMemberPath = "UserOnDeviceDisplayText";
            cmbUser.SelectedValuePath = "UserOnDevice";

            cmbUser.MinWidth = 100;
            cmbUser.SelectionChanged += deviceUserComboBox_SelectionChanged;

            // Seeds the slot map from the saved record. ContainsKey guards both adds, so an entry
            // already placed by checkBox_Checked, such as slot 1 for a checked glucose device, is
            // kept.
            if (userDevice != null)
            {
                // A saved slot of 0 is kept only for the BM65, whose users count from 0. Other devices with slot 0
                // get no entry and must have a slot picked before saving.
                if (userDevice.UserOnDevice != 0 || device.DeviceName == Belrilin.HealthCoach.Core.Enums.Devices.BM65.ToString())
                {
                    if (userDevice.IsSelected)
                    {
                        if (!dictionaryComboBox.ContainsKey(Convert.ToInt32(cmbUser.Tag)))
                        {
                            dictionaryComboBox.Add(Convert.ToInt32(cmbUser.Tag), Convert.ToInt32(userDevice.UserOnDevice));
                        }
                    }
                    if (!dictionaryComboBox.ContainsKey(Convert.ToInt32(cmbUser.Tag)))
                    {
                        dictionaryComboBox.Add(Convert.ToInt32(cmbUser.Tag), Convert.ToInt32(userDevice.UserOnDevice));
                    }
                }

                if (userDevice.UserOnDevice != null)
                {
                    // SelectionChanged is already subscribed, so when this value matches an item
                    // the handler stores it in the map and sets
                    // GeneralDeclaration.isDeviceComboSelectionChange.
                    cmbUser.SelectedValue = userDevice.UserOnDevice;
                }

                // The combo is enabled and shown only for a selected device; with no saved record
                // it is hidden and disabled.
                cmbUser.IsEnabled = userDevice.IsSelected;

                if (!userDevice.IsSelected)
                {
                    cmbUser.Visibility = Visibility.Hidden;
                }

                // Saved default devices start out in isDefault.
                if (userDevice.IsDefault)
                {
                    if (!isDefault.Contains(device.DeviceId))
                    {
                        isDefault.Add(device.DeviceId);
                    }
                }
            }
            else
            {
                cmbUser.IsEnabled = false;
                cmbUser.Visibility = Visibility.Hidden;
            }

            cmbUser.TabIndex = Convert.ToInt32(device.DeviceId);

            // Glucose is detected here by comparing DeviceClassId with the numeric enum value.
            // Glucose rows get no combo and carry their unit string in the row Tag, which
            // ChangeGlucoseDevicesByUnit matches. They are collapsed now when Unit does not
            // contain the current unit name.
            if (device.DeviceClassId == Convert.ToInt32(DeviceClassName.Glucose))
            {
                stkMain.Tag = device.Unit;
                if (currentSelectedGlucoseUnit == GlucoseUnit.mg_dL)
                {
                    if (!device.Unit.Contains(GlucoseUnit.mg_dL.ToString()))
                    {
                        stkMain.Visibility = Visibility.Collapsed;
                    }
                }
                else if (currentSelectedGlucoseUnit == GlucoseUnit.mmol_L)
                {
                    if (!device.Unit.Contains(GlucoseUnit.mmol_L.ToString()))
                    {
                        stkMain.Visibility = Visibility.Collapsed;
                    }
                }
            }
            else
            {
                if (device.DeviceClassId != Convert.ToInt32(DeviceClassName.Glucose))
                {
                    stkMain.Children.Add(cmbUser);
                }
            }

            //Create radio button for every device
            var optDevice = new RadioButton();
            optDevice.VerticalAlignment = VerticalAlignment.Center;
            optDevice.GroupName = device.DeviceClassId.ToString();
            optDevice.Margin = new Thickness(10, 0, 7, 0);
            optDevice.Tag = device.DeviceId;
            optDevice.TabIndex = device.DeviceId;
            optDevice.Checked += deviceUserRadioButton_Checked;

            bool? isDeviceSelected = chkSelectedDeviceList.IsChecked;
            
            // The radio shows only for a checked device in a class with more than one saved
            // selection. userDevice is non-null here because a box can start checked only from a
            // saved record. Checking the radio raises deviceUserRadioButton_Checked.
            if (isDeviceSelected.GetValueOrDefault() && isDeviceSelected.HasValue)
            {
                if (visible)
                {
                    if (userDevice.IsDefault)
                    {
                        optDevice.IsChecked = true;
                    }
                    optDevice.Visibility = Visibility.Visible;
                }
                else
                {
                    optDevice.Visibility = Visibility.Hidden;
                }                
            }
            else
            {
                optDevice.Visibility = Visibility.Hidden;
            }
            
            stkMain.Children.Add(optDevice);
            
            return stkMain;
        }

        /// <summary>
        /// Makes the radio's device the only default of its class. Every device of the class id
        /// parsed from GroupName is removed from isDefault, then the Tag id is added. It is called
        /// by the radio's Checked event and directly from checkBox_Click.
        /// </summary>
        private void deviceUserRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var radioButton = sender as RadioButton;
            var groupName = Convert.ToInt16(radioButton.GroupName);
            var deviceGroupName = allDevices.Where(device => device.DeviceClassId == groupName).Select(device => device.DeviceId).ToList();
            foreach (int deviceIdGroup in deviceGroupName)
            {
                if (isDefault.Contains(deviceIdGroup))
                {
                    isDefault.Remove(deviceIdGroup);
                }
            }
            isDefault.Add(Convert.ToInt16(radioButton.Tag));
        }

        /// <summary>
        /// Change glucose device list based on glucose measurement unit selection.
        /// </summary>
        /// <param name="rbSelectedGlucoseUnit">Selected glocose measurement unit</param>
        private void ChangeGlucoseDevicesByUnit(RadioButton rbSelectedGlucoseUnit)
        {
            // Runs only after page load. It walks up the visual tree from the unit radio to the
            // unit panel and then to the glucose class panel. Rows whose Tag equals the chosen
            // unit are shown and the rest collapsed; the unit panel has no Tag and is left alone.
            // It then recounts checked boxes in visible rows to show or hide default radios, as
            // checkBox_Click does, but leaves isDefault unchanged.
            if (pageLoadComplete)
            {
                var measureUnitChild = (VisualTreeHelper.GetParent(rbSelectedGlucoseUnit)) as StackPanel;
                var glucoseDevicesList = (VisualTreeHelper.GetParent(measureUnitChild)) as StackPanel;
                if (glucoseDevicesList != null)
                {
                    for (int i = 0; i < VisualTreeHelper.GetChildrenCount(glucoseDevicesList); i++)
                    {
                        var childControl = VisualTreeHelper.GetChild(glucoseDevicesList, i);

                        var stackPanel = childControl as StackPanel;
                        if (stackPanel != null)
                        {
                            // This is a whole-string match: a row tagged mmol_L is visible only
                            // when the current unit is mmol_L.
                            if (stackPanel.Tag != null)
                            {
                                if (stackPanel.Tag.Equals(currentSelectedGlucoseUnit.ToString()))
                                {
                                    stackPanel.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    stackPanel.Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                    }
                }

                var checkBoxCount = 0;
                if (glucoseDevicesList != null)
                {
                    foreach (var stkDevices in glucoseDevicesList.Children)
                    {
                        var sp = (StackPanel)stkDevices;
                        foreach (var item in sp.Children)
                        {
                            var objType = item;
                            if (sp.Visibility == Visibility.Visible)
                            {
                                if (objType.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                                {
                                    var chkBox = objType as CheckBox;
                                    if ((bool)chkBox.IsChecked)
                                    {
                                        if ((chkBox.Visibility == Visibility.Hidden) || (chkBox.Visibility == Visibility.Collapsed))
                                        {
                                        }
                                        else
                                        {
                                            checkBoxCount++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // A count above one means glucoseDevicesList was found, so this branch can use it
                // without a null check.
                if (checkBoxCount > 1)
                {
                    var radioButtonEnable = false;
                    foreach (var stkDevices in glucoseDevicesList.Children)
                    {
                        var sp = (StackPanel)stkDevices;
                        foreach (var itemObj in sp.Children)
                        {
                            var obj = itemObj;
                            var type = sp.GetType();
                            if (obj.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                            {
                                var chkBox = obj as CheckBox;
                                if ((bool)chkBox.IsChecked)
                                {
                                    radioButtonEnable = true;
                                }
                                else
                                {
                                    radioButtonEnable = false;
                                }
                            }

                            if (obj.GetType().FullName.Equals("System.Windows.Controls.RadioButton"))
                            {
                                if (radioButtonEnable)
                                {
                                    var rb = obj as RadioButton;
                                    rb.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    var rb = obj as RadioButton;
                                    if (rb.GroupName != "GlucoseMeasureUnit")
                                    {
                                        rb.Visibility = Visibility.Hidden;
                                    }
                                }
                            }
                        }
                    }                   
                }
                else
                {
                        if (glucoseDevicesList != null)
                            foreach (var stkDevices in glucoseDevicesList.Children)
                            {
                                var sp = (StackPanel)stkDevices;
                                foreach (var item in sp.Children)
                                {
                                    var obj = item;
                                    if (obj.GetType().FullName.Equals("System.Windows.Controls.RadioButton"))
                                    {
                                        var rb = obj as RadioButton;
                                        if (rb.GroupName != "GlucoseMeasureUnit")
                                        {
                                            rb.Visibility = Visibility.Hidden;
                                        }
                                    }
                                }
                            }
                }
            }
        }

        /// <summary>
        /// Returns true when every checked device has a slot entry; an empty selection passes.
        /// Glucose devices pass through their slot 1 entry. Non-glucose devices pass only once a
        /// combo value is picked or a saved slot was loaded.
        /// </summary>
        private bool ValidateControls()
        {
            foreach (int item in selectedDeviceIds)
            {
                if (!dictionaryComboBox.ContainsKey(item))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Drops from the selection and the slot map every selected glucose device whose Unit is
        /// not exactly the current unit name, so devices in collapsed rows are saved unselected.
        /// The DeviceClassId test comes first, so Unit is read only for glucose devices. For
        /// example, with mmol_L chosen, a checked device of unit mg_dL is removed.
        /// </summary>
        private void FilterGlucoseDevicesBasedOnUnitSelected()
        {
            var filteredDevice = allDevices.Where(glucoseDevices => selectedDeviceIds.Contains(glucoseDevices.DeviceId) && 
                glucoseDevices.DeviceClassId == Convert.ToInt32(DeviceClassName.Glucose) && 
                !glucoseDevices.Unit.Equals(currentSelectedGlucoseUnit.ToString()))
                .Select(glucoseDevices => glucoseDevices.DeviceId).ToList();

            

            if (filteredDevice.Count > 0)
            {
                foreach (int deviceId in filteredDevice)
                {
                    selectedDeviceIds.Remove(deviceId);
                    dictionaryComboBox.Remove(deviceId);
                }
            }
        }

        /// <summary>
        /// Builds one record per device from a new service query, ordered by class. A device counts
        /// as selected only when it is in both selectedDeviceIds and the slot map; then its slot
        /// and default flag are copied. Otherwise it is stored unselected, not default, with slot
        /// 0. Each record gets the current patient, the current time and revision 0. This also
        /// replaces the patientService field that SaveData then uses.
        /// </summary>
        private List<UserDevices> GetUserDevicesToSave()
        {
            patientService = new PatientService();
            var allDevicesToSave = patientService.GetAllDevices().OrderBy(device => device.DeviceClassId).ToList();

            var userDevicesToSave = new List<UserDevices>();
            foreach (var device in allDevicesToSave)
            {
                var userDevice = new UserDevices();
                userDevice.PatientId = GeneralDeclaration.currentSelectedPatientId;
                if (dictionaryComboBox.ContainsKey(device.DeviceId) && selectedDeviceIds.Contains(device.DeviceId))
                {
                    userDevice.UserOnDevice = dictionaryComboBox[device.DeviceId];
                    userDevice.IsSelected = true;
                    userDevice.IsDefault = isDefault.Contains(device.DeviceId);
                }
                else
                {
                    userDevice.IsSelected = false;
                    userDevice.IsDefault = false;
                    userDevice.UserOnDevice = 0;
                }
                userDevice.DeviceId = device.DeviceId;
                userDevice.UpdatedDate = DateTime.Now;
                userDevice.Revision = 0;

                userDevicesToSave.Add(userDevice);
            }
            return userDevicesToSave;
        }

        #endregion

        /// <summary>
        /// Returns true when leaving is fine: either the helper reports no change between the saved
        /// selections and those GetUserDevicesToSave would write, or the user confirms. With a
        /// change and showConfirmationMsg false, it returns false without asking. userDevices must
        /// already be loaded by FillUserDeviceSettings. The glucose unit filter is not applied
        /// here.
        /// </summary>
        public bool AskUserToDiscardChange(bool showConfirmationMsg)
        {
            var confirmationMsgShown = false;
            var showConfirmationDiag = HelperMethods.CheckIfScaleDeviceSelectionChanged(
                                          userDevices.Where(ud => ud.IsSelected == true).ToList(),
                                          GetUserDevicesToSave().Where(ud => ud.IsSelected == true).ToList(),
                                          selectedDeviceIds);
            if(showConfirmationDiag)
            {
                if (showConfirmationMsg)
                {
                    // The message template's [val] marker is removed and [val1] becomes a line
                    // break.
                    string sMessage = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                    sMessage = sMessage.Replace("[val]", string.Empty);
                    sMessage = sMessage.Replace("[val1]", "\n");

                    var dialogueresult = App.ShowYesNoMsg(sMessage, "");
                    if (!dialogueresult)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }                
            }
            return true;
        }

        /// <summary>
        /// Saves only when the header has at least one patient and ValidateControls passes, and
        /// shows an error or a warning otherwise. It returns true once the service call has been
        /// made. The order matters: validation sees the full selection, then off-unit glucose
        /// devices are dropped, then the records are built.
        /// </summary>
        public bool SaveData(bool showSuccessmsg = true)
        {
            bool isSuccess = false;

            if (App.ucHeader.cmbPatientName.Items.Count != 0)
            {
                if (ValidateControls())
                {
                    //Remove glucose devices, which are not filtered
                    FilterGlucoseDevicesBasedOnUnitSelected();

                    //Get the user device list, which is to be saved in the databse
                    var userDevicesToSave = GetUserDevicesToSave();

                    //Save the user device lists
                    patientService.UserDevicesInsertUpdate(userDevicesToSave);

                    // With showSuccessmsg false the page is not refilled, so the in-memory
                    // selection stays as edited and filtered.
                    if (showSuccessmsg)
                    {
                        App.ucHeader.FillUserDeviceCombo();

                        //Device class image for the UI
                        string deviceClassImage;
                            // After the header device combo is refilled, this selects a fixed
                            // position in it for the current device class.
                            switch (GeneralDeclaration.CurrentSelectedDeviceClassName)
                            {
                                case DeviceClassName.BloodPressure:
                                    App.ucHeader.cmbUserDevices.SelectedIndex = 0;
                                    deviceClassImage = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");
                                    break;

                                case DeviceClassName.Scale:
                                    App.ucHeader.cmbUserDevices.SelectedIndex = 1;
                                    deviceClassImage = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");
                                    break;

                                case DeviceClassName.Glucose:
                                    App.ucHeader.cmbUserDevices.SelectedIndex = 2;
                                    deviceClassImage = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");
                                    break;

                                default:
                                    deviceClassImage = "/Images\\noDeviceSelected_medium.png";
                                    break;
                            }

                        // The refill that follows reloads the saved data and resets the three
                        // collections.
                        App.ShowOkMsg(Application.Current.Resources["SettingsSavedSuccessMessage"].ToString());
                        
                        FillUserDeviceSettings();
                    }

                    isSuccess = true;
                }
                else
                {
                    App.ShowWarningMsg(Application.Current.Resources["SelectUserOnDevice"].ToString());
                }
            }
            else
            {
                App.ShowErrorMsg(Application.Current.Resources["SelectPatientToSaveDevices"].ToString(), "");
            }

            return isSuccess;
        }
    }
}
