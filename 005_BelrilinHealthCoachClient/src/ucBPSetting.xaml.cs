/*
 * Builds the blood-pressure device settings page and saves it for the currently selected patient.
 * For every blood-pressure device in the global device list, it builds one row: a checkbox, a
 * user-slot combo box with an overlaid prompt, and a default-device radio button, all seeded from
 * the current user's stored device records. Three in-memory collections hold the page state:
 * checked device ids, the chosen slot per device, and default device ids. The event handlers keep
 * these collections in step with the controls. SaveData validates them, turns them into one
 * UserDevices record per blood-pressure device and passes those, together with the slider's
 * duration settings, to PatientService. DoPageLoad must run first because it clears the
 * collections and creates the service; it runs on Loaded, after a save and on reset.
 */
namespace Belrilin.HealthCoach.Client
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using Belrilin.HealthCoach.Client.HelperClasses;
    using Belrilin.HealthCoach.Core;
    using Belrilin.HealthCoach.Core.Entity;
    using Belrilin.HealthCoach.Core.Enums;
    using Belrilin.HealthCoach.Service;
    using Devices = Belrilin.HealthCoach.Core.Entity.Devices;
    using DeviceEnum = Belrilin.HealthCoach.Core.Enums.Devices;

    /// <summary>
    /// Represents the user settings for blood pressure device.
    /// </summary>
    public partial class ucBPSetting
    {
        #region Fields

        /// <summary>
        /// Used by SaveData to write durations and device records; it is recreated by both
        /// DoPageLoad and GetUserDevicesToSave.
        /// </summary>
        private PatientService patientService;
        /// <summary>
        /// Holds only the last row built by FillDeviceClassInfo; nothing else here reads it.
        /// </summary>
        private StackPanel stkDeviceInfo;
        /// <summary>
        /// The two checkbox handlers set the global change flag only while this is true. While it
        /// is false, the IsChecked assignments made during row building are not counted as user
        /// edits.
        /// </summary>
        public bool pageLoadComplete = false;
        /// <summary>
        /// Ids of the devices whose checkbox is checked. checkBox_Checked adds to it, which also
        /// happens when rows are built, and checkBox_Unchecked removes from it. Both validation and
        /// saving require a device to be listed here.
        /// </summary>
        private readonly List<int> selectedDeviceIds = new List<int>();
        /// <summary>
        /// Ids of the devices marked as default. Each add site removes or checks for the id first,
        /// so an id appears at most once.
        /// </summary>
        private readonly List<int> isDefault = new List<int>();
        /// <summary>
        /// Maps device id to the user slot chosen in that device's combo box. A checked device
        /// without an entry makes ValidateControls fail.
        /// </summary>
        private readonly IDictionary<int, int> dictionaryComboBox = new Dictionary<int, int>();

        #endregion

        #region Constructor / Init

        public ucBPSetting()
        {
            // Runs before the Loaded handler is attached, so the named XAML controls such as
            // stkBloodPresureDeviceClassInfo and timePeriodSlider exist by the time DoPageLoad
            // runs.
            this.InitializeComponent();

            this.Loaded += ucBPSetting_Loaded;
        }

        private void ucBPSetting_Loaded(object sender, RoutedEventArgs e)
        {
            // The page is rebuilt on load only when the BP settings item is the current settings
            // item, or when the profile tab control has index 1 selected; otherwise the rows keep
            // their previous state.
            if (GeneralDeclaration.currentSelectedSettingsItem == SettingsComboItems.BPSetting)
                this.DoPageLoad();
            else
                if (App.profileTabControl.tbUserProfileMainControl.SelectedIndex == 1)
                    this.DoPageLoad();
            // The instance is registered in App.bpSettings whenever a sender is given, even if the
            // page was not reloaded.
            if (sender != null)
                App.bpSettings = sender as ucBPSetting;
        }

        /// <summary>
        /// Rebuilds all rows from the global user data, reloads the duration slider and registers
        /// this control as the current page.
        /// </summary>
        public void DoPageLoad()
        {
            // The collections must be emptied before the rows are rebuilt, because building
            // refills them through the checkbox Checked events and the seeding in
            // CreateDeviceInfoStackPanel. Stale ids from an earlier load would otherwise survive
            // and affect validation and saving.
            this.selectedDeviceIds.Clear();
            this.isDefault.Clear();
            this.dictionaryComboBox.Clear();

            patientService = new PatientService();

            var stkBloodPresureDeviceClassInfo = new StackPanel();
            stkBloodPresureDeviceClassInfo = this.stkBloodPresureDeviceClassInfo;
            // The XAML container is passed in and emptied, and then gets one child row per
            // blood-pressure device.
            this.FillDeviceClassInfo(stkBloodPresureDeviceClassInfo);
            this.timePeriodSlider.DoPageLoad();

            App.SetCurrentPage(PageType.UserControl, this, null);
        }

        /// <summary>
        /// Filters AllDevices down to the blood-pressure class. For each device it looks up the
        /// current user's record and counts the user's selected devices of that class through a
        /// join of user devices with all devices. The flag visible is true only when that count
        /// exceeds one. For example, two selected BP devices give a count of 2, so every row offers
        /// a default radio button; with one selected device, no row does.
        /// </summary>
        private void FillDeviceClassInfo(StackPanel stkDeviceClassInfo)
        {
            stkDeviceClassInfo.Children.Clear();

            var BPDevices = GeneralDeclaration.AllDevices.Where(device =>
                                                device.DeviceClassId == Convert.ToInt32(DeviceClassName.BloodPressure)).ToList();

            foreach (var bloodPresureDevice in BPDevices)
            {
                // Yields null when the user has no record for this device; the row is then built
                // unchecked with its combo box hidden.
                var userDevice = GeneralDeclaration.UserDevicesForCurrentUser.Where(device =>
                                                    device.DeviceId == bloodPresureDevice.DeviceId).FirstOrDefault();

                var devicesAndUserDevices = (from device in GeneralDeclaration.UserDevicesForCurrentUser
                                             join devices1 in GeneralDeclaration.AllDevices on device.DeviceId equals devices1.DeviceId
                                             select new { device, devices1 });

                // The join and count do not depend on the loop item beyond its class id, so every
                // row of this class gets the same visible value.
                var countOfBloodPressureDevices = devicesAndUserDevices.Where(a => a.device.IsSelected &&
                                       a.devices1.DeviceClassId == bloodPresureDevice.DeviceClassId).Select(a => a.device).Count();
                var visible = countOfBloodPressureDevices > 1;

                this.stkDeviceInfo = new StackPanel();
                this.stkDeviceInfo = this.CreateDeviceInfoStackPanel(userDevice, bloodPresureDevice, visible);

                stkDeviceClassInfo.Children.Add(this.stkDeviceInfo);
            }
        }

        /// <summary>
        /// Builds one horizontal row: a checkbox whose content is the device image and localized
        /// name, then the slot combo box, the prompt text and the radio button. Each of these
        /// carries the DeviceId in Tag, and the handlers use Tag to find the matching dictionary
        /// and list entries.
        /// </summary>
        private StackPanel CreateDeviceInfoStackPanel(UserDevices userDevice, Devices device,bool visible)
        {
            var stkDeviceInfo = new StackPanel();
            stkDeviceInfo.Orientation = Orientation.Horizontal;
            stkDeviceInfo.VerticalAlignment = VerticalAlignment.Top;
            stkDeviceInfo.Margin = new Thickness(0, 0, 10, 0);

            //checkbox
            CheckBox checkbox = new CheckBox();
            checkbox.VerticalAlignment = VerticalAlignment.Center;
            var stkDeviceName = new StackPanel();
            stkDeviceName.Orientation = Orientation.Horizontal;
            checkbox.Margin = new Thickness(0, 0, 7, 0);
            checkbox.Tag = device.DeviceId;
            // The handlers are attached before IsChecked is assigned below. Setting it to true
            // therefore raises Checked and adds the device to selectedDeviceIds during building.
            // Click is not raised by the assignment.
            checkbox.Checked += this.checkBox_Checked;
            checkbox.Unchecked += this.checkBox_Unchecked;
            checkbox.Click += this.checkBox_Click;

            // A missing record means unchecked; otherwise the stored IsSelected decides.
            if (userDevice == null)
                checkbox.IsChecked = false;
            else
                checkbox.IsChecked = userDevice.IsSelected;

            checkbox.TabIndex = Convert.ToInt32(device.DeviceId);

            // devicename
            TextBlock tbDeviceName = new TextBlock();
            tbDeviceName.VerticalAlignment = VerticalAlignment.Center;
            tbDeviceName.MinWidth = 100;
            // The device name doubles as the resource key for the text shown to the user.
            tbDeviceName.Text = App.Current.Resources[device.DeviceName].ToString();
            tbDeviceName.Margin = new Thickness(2);
            tbDeviceName.Style = App.Current.Resources["TextNormal"] as Style;

            //image
            var bpImage = new Image();
            var thumbnailImage = new BitmapImage();
            thumbnailImage.BeginInit();
            // Builds the image path from ImageName. For example, an ImageName of "X" gives the
            // relative path "/Images/Devices/X_Medium.png".
            thumbnailImage.UriSource = new Uri("/Images/Devices/" + device.ImageName + "_Medium.png", UriKind.Relative);
            thumbnailImage.EndInit();
            bpImage.Source = thumbnailImage;
            bpImage.Height = 38;
            bpImage.Width = 40;
            bpImage.Margin = new Thickness(3);
            var brdrBPImage = new Border();
            brdrBPImage.Child = bpImage;
            brdrBPImage.BorderThickness = new Thickness(0);
            brdrBPImage.Margin = new Thickness(0, 2, 0, 2);
            brdrBPImage.SnapsToDevicePixels = true;
            //deviceend
            stkDeviceName.Children.Add(brdrBPImage);
            stkDeviceName.Children.Add(tbDeviceName);
            checkbox.Content = stkDeviceName;

            stkDeviceInfo.Children.Add(checkbox);

            // combobox
            ComboBox deviceUserComboBox = new ComboBox();
            deviceUserComboBox.Style = App.Current.Resources["PlainCombo"] as Style;
            deviceUserComboBox.HorizontalAlignment = HorizontalAlignment.Right;
            deviceUserComboBox.Margin = new Thickness(2);
            deviceUserComboBox.Tag = device.DeviceId;
            deviceUserComboBox.ItemsSource = null;
            // The items come from the BindCombo extension on the device's supported-user count.
            // The paths below expect each item to expose UserOnDeviceDisplayText for display and
            // UserOnDevice as the slot value.
            deviceUserComboBox.ItemsSource = device.NoOfUserSupported.BindCombo(App.Current.Resources["TabControl_TB_User"].ToString(), device.DeviceName);
            deviceUserComboBox.DisplayMemberPath = "UserOnDeviceDisplayText";
            deviceUserComboBox.SelectedValuePath = "UserOnDevice";
            deviceUserComboBox.MinWidth = 330;
            // SelectionChanged records the chosen slot; IsVisibleChanged keeps the overlaid prompt
            // matching the combo box's visibility.
            deviceUserComboBox.SelectionChanged += this.deviceUserComboBox_SelectionChanged;
            deviceUserComboBox.IsVisibleChanged += this.deviceUserComboBox_IsVisibleChanged;

            if (userDevice != null)
            {
                if (userDevice.UserOnDevice != 0 || userDevice.UserOnDevice == null || device.DeviceName == DeviceEnum.BM65.ToString())
                {
                    if (userDevice.IsSelected)
                    {
                        if (!this.dictionaryComboBox.ContainsKey(Convert.ToInt32(deviceUserComboBox.Tag)))
                        {
                            // Seeds the dictionary with the stored slot, so a device that was
                            // already selected passes validation without the user choosing again.
                            this.dictionaryComboBox.Add(Convert.ToInt32(deviceUserComboBox.Tag), Convert.ToInt32(userDevice.UserOnDevice));
                        }
                    }
                    if (!dictionaryComboBox.ContainsKey(Convert.ToInt32(deviceUserComboBox.Tag)))
                    {
                        this.dictionaryComboBox.Add(Convert.ToInt32(deviceUserComboBox.Tag), Convert.ToInt32(userDevice.UserOnDevice));
                    }
                }

                if (userDevice.UserOnDevice != null)
                {
                    // Selecting the stored value can raise SelectionChanged, which writes the same
                    // slot into the dictionary and refreshes the prompt.
                    deviceUserComboBox.SelectedValue = userDevice.UserOnDevice;
                }

                // The combo box is usable and shown only while the stored record is selected.
                deviceUserComboBox.IsEnabled = userDevice.IsSelected;
                if (!userDevice.IsSelected)
                {
                    deviceUserComboBox.Visibility = Visibility.Collapsed;
                }
                // Stored defaults are seeded into isDefault, so saving without changes keeps them.
                if (userDevice.IsDefault)
                {
                    if (!this.isDefault.Contains(device.DeviceId))
                    {
                        this.isDefault.Add(device.DeviceId);
                    }
                }
            }
            else
            {
                // A device without a record for this user starts with its combo box disabled and
                // hidden.
                deviceUserComboBox.IsEnabled = false;
                deviceUserComboBox.Visibility = Visibility.Collapsed;
            }

            deviceUserComboBox.TabIndex = Convert.ToInt32(device.DeviceId);
            stkDeviceInfo.Children.Add(deviceUserComboBox);

            //comboxitem
            var bloodPressureDeviceUserTextBlock = new TextBlock();
            bloodPressureDeviceUserTextBlock.Tag = deviceUserComboBox.Tag;
            bloodPressureDeviceUserTextBlock.VerticalAlignment = VerticalAlignment.Center;
            bloodPressureDeviceUserTextBlock.MinWidth = 50;
            bloodPressureDeviceUserTextBlock.Text = App.Current.Resources["User_TB_SelectUser"].ToString();
            bloodPressureDeviceUserTextBlock.TextAlignment = TextAlignment.Left;
            bloodPressureDeviceUserTextBlock.HorizontalAlignment = HorizontalAlignment.Left;
            // The negative left margin pulls the prompt back over the combo box, which is at least
            // 330 wide, so it reads as placeholder text. Because it is not hit-test visible,
            // clicks pass through to the combo box underneath.
            bloodPressureDeviceUserTextBlock.Margin = new Thickness(-325, 0, 0, 0);
            bloodPressureDeviceUserTextBlock.Style = App.Current.Resources["TextNormal"] as Style;
            // Starts with the combo box's visibility; ShowHideLabelFromStackPanel updates it
            // later.
            bloodPressureDeviceUserTextBlock.Visibility = deviceUserComboBox.Visibility;
            bloodPressureDeviceUserTextBlock.IsHitTestVisible = false;
            stkDeviceInfo.Children.Add(bloodPressureDeviceUserTextBlock);

            //radiobutton
            var bloodPressureDefaultDeviceRadioButton = new RadioButton();
            bloodPressureDefaultDeviceRadioButton.VerticalAlignment = VerticalAlignment.Center;
            var deviceclassid = device.DeviceClassId;
            // The group name is the device class id as text, so all blood-pressure radio buttons
            // are mutually exclusive. deviceUserRadioButton_Checked parses this name back into a
            // class id.
            bloodPressureDefaultDeviceRadioButton.GroupName = deviceclassid.ToString();
            bloodPressureDefaultDeviceRadioButton.Margin = new Thickness(10, 0, 7, 0);
            bloodPressureDefaultDeviceRadioButton.Tag = device.DeviceId;
            bloodPressureDefaultDeviceRadioButton.TabIndex = device.DeviceId;
            // Attached before IsChecked may be set below, so a stored default runs the handler
            // during building and becomes the only default of its class in isDefault.
            bloodPressureDefaultDeviceRadioButton.Checked += this.deviceUserRadioButton_Checked;
              // The checkbox can only be checked when userDevice exists and is selected, so the
              // IsDefault read below always has a record.
              if (checkbox.IsChecked == true)
            {
                if (visible)
                {
                    if (userDevice.IsDefault)
                    {
                        bloodPressureDefaultDeviceRadioButton.IsChecked = true;
                    }

                    bloodPressureDefaultDeviceRadioButton.Visibility = Visibility.Visible;
                }
                else
                {

                    bloodPressureDefaultDeviceRadioButton.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                bloodPressureDefaultDeviceRadioButton.Visibility = Visibility.Collapsed;
            }
            stkDeviceInfo.Children.Add(bloodPressureDefaultDeviceRadioButton);

            return stkDeviceInfo;
        }
        #endregion

        #region Fuctions

        /// <summary>
        /// Saves durations and device records when a patient exists in the header combo and every
        /// checked device has a slot. With showSuccessmsg set, it also refreshes the header device
        /// combo, confirms success, reloads global settings and device data, shows missing-driver
        /// info and rebuilds the page. It returns true only when the save calls were made.
        /// </summary>
        public bool SaveData(bool showSuccessmsg = true)
        {
            bool saveSuccess = false;
            if (App.ucHeader.cmbPatientName.Items.Count != 0)
            {
                // On validation failure, nothing is written and the method returns false.
                if (!this.ValidateControls())
                {
                    App.ShowWarningMsg(App.Current.Resources["SelectUserOnDevice"].ToString());
                }
                else
                {
                    List<DeviceClassDurationSettings> lstDevicesDuration = new List<DeviceClassDurationSettings>();
                    lstDevicesDuration = timePeriodSlider.GetDeviceClassDurationSettings();

                    // Builds the records before the duration update. Building also replaces
                    // patientService with a new instance, which the two calls below then use.
                    List<UserDevices> userdevicesSave = this.GetUserDevicesToSave();
                    this.patientService.UpdateDeviceDurations(lstDevicesDuration);

                    this.patientService.UserDevicesInsertUpdate(userdevicesSave);

                    if (showSuccessmsg)
                    {
                        App.ucHeader.FillUserDeviceCombo();
                        // Selects the header device entry by the current device class: 0 for blood
                        // pressure, 1 for scale, 2 for glucose.
                        switch (GeneralDeclaration.CurrentSelectedDeviceClassName)
                        {
                            case DeviceClassName.BloodPressure:
                                App.ucHeader.cmbUserDevices.SelectedIndex = 0;
                                var bp1 = (((Belrilin.HealthCoach.Core.Entity.DeviceClasses)(App.ucHeader.cmbUserDevices.SelectedItem)).Image).Replace("Thumbnail.png", "Medium.png");
                                break;
                            case DeviceClassName.Scale:
                                App.ucHeader.cmbUserDevices.SelectedIndex = 1;
                                var weight1 = (((Belrilin.HealthCoach.Core.Entity.DeviceClasses)(App.ucHeader.cmbUserDevices.SelectedItem)).Image).Replace("Thumbnail.png", "Medium.png");
                                break;
                            case DeviceClassName.Glucose:
                                App.ucHeader.cmbUserDevices.SelectedIndex = 2;
                                var glucose1 = (((Belrilin.HealthCoach.Core.Entity.DeviceClasses)(App.ucHeader.cmbUserDevices.SelectedItem)).Image).Replace("Thumbnail.png", "Medium.png");
                                break;
                            default:
                                var noImage = @"/Images\noDeviceSelected_medium.png";
                                break;
                        }

                        App.ShowOkMsg(App.Current.Resources["SettingsSavedSuccessMessage"].ToString());

                        // To check if message box is required or not
                        HelperClass datamigration = new HelperClass();
                        // Reloads settings and device data from storage, so the DoPageLoad below
                        // rebuilds the rows from what was just saved.
                        datamigration.SelectSettingsForAllUsers();
                        datamigration.GetUserDevicesForAllUsers();
                        GeneralMethods.GetSettingsAndDevicesForCurrentUser(GeneralDeclaration.currentSelectedPatientId);

                        datamigration.ShowMissingDriverInfo(DeviceClassName.BloodPressure);

                        // Rebuilding also clears and refills the three state collections.
                        this.DoPageLoad();
                        
                    }

                    saveSuccess = true;
                }
            }
            else
            {
                App.ShowErrorMsg(App.Current.Resources["SelectPatientToSaveDevices"].ToString(),"");
            }
            return saveSuccess;
        }

        /// <summary>
        /// Passes only when every checked device has a slot entry. For example, checked ids {3,5}
        /// with dictionary {3:1} fail because 5 has no slot. An empty selection passes.
        /// </summary>
        private bool ValidateControls()
        {
            foreach (var selectedDeviceId in this.selectedDeviceIds)
            {
                if (this.dictionaryComboBox.ContainsKey(selectedDeviceId) == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns one record per blood-pressure device in AllDevices, not only the checked ones,
        /// so unchecked devices are written back as deselected with slot 0 and no default. A device
        /// counts as selected only when it is both checked and has a slot entry. For example,
        /// device 5 checked with slot 2 and listed in isDefault gives IsSelected true, UserOnDevice
        /// 2 and IsDefault true.
        /// </summary>
        private List<UserDevices> GetUserDevicesToSave()
        {
            this.patientService = new PatientService();
            var bloodPresureDevices = GeneralDeclaration.AllDevices.Where(device =>
                                                device.DeviceClassId == Convert.ToInt32(DeviceClassName.BloodPressure)).ToList();

            List<UserDevices> userDevicesToSave = new List<UserDevices>();
            foreach (var device in bloodPresureDevices)
            {
                UserDevices userDevice = new UserDevices();
                userDevice.PatientId = GeneralDeclaration.currentSelectedPatientId;

                if (this.dictionaryComboBox.ContainsKey(device.DeviceId) && this.selectedDeviceIds.Contains(device.DeviceId))
                {
                    userDevice.UserOnDevice = this.dictionaryComboBox[device.DeviceId];
                    userDevice.IsSelected = true;
                    userDevice.IsDefault = this.isDefault.Contains(device.DeviceId);
                }
                else
                {
                    userDevice.IsSelected = false;
                    userDevice.IsDefault = false;
                    userDevice.UserOnDevice = 0;
                }

                userDevice.DeviceId = device.DeviceId;
                // Every record gets the current time and revision 0, whether or not it changed.
                userDevice.UpdatedDate = DateTime.Now;
                userDevice.Revision = 0;

                userDevicesToSave.Add(userDevice);
            }

            return userDevicesToSave;
        }



        /// <summary>
        /// Returns true when nothing changed, or when the user agrees to discard the changes. It
        /// returns false when there are changes and the user declines, or when there are changes
        /// and no prompt is allowed.
        /// </summary>
        public bool AskUserToDiscardChange(bool showConfirmationMsg)
        {
            var currentDeviceClassId = Convert.ToInt16(DeviceClassName.BloodPressure);
            var lstDurationSettings = new List<DeviceClassDurationSettings>();
            // Only the duration settings stored for the blood-pressure class are compared against
            // the slider.
            lstDurationSettings = GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.DeviceClassId == currentDeviceClassId).ToList();

            // userSetting from Database
            var changed = HelperMethods.CheckIfBPSettingChanged(GeneralDeclaration.UserDevicesForCurrentUser.Where(ud => ud.IsSelected && ud.DeviceClassId == Convert.ToInt32(DeviceClassName.BloodPressure)).ToList(),
                                                                this.GetUserDevicesToSave().Where(ud => ud.IsSelected).ToList(),
                                                                this.selectedDeviceIds,
                                                                this.timePeriodSlider.GetDeviceClassDurationSettings(),
                                                                lstDurationSettings);

            if (changed)
            {
                if (showConfirmationMsg)
                {
                    var message = App.Current.Resources["PageChangesDiscardMeasurements"].ToString();

                    // The resource text is a template: [val] becomes the page name and [val1]
                    // becomes a line break.
                    message = message.Replace("[val]", App.Current.Resources["UserProfileTabControl_TB_BPSetting"].ToString());
                    message = message.Replace("[val1]", "\n");

                    var result = App.ShowYesNoMsg(message, "");
                    if (!result)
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
        /// Shows the prompt text only while its combo box has no selection, and then only as far as
        /// the combo box itself is visible. For example, a visible combo box with SelectedIndex -1
        /// shows the prompt, and choosing an item collapses it.
        /// </summary>
        public void ShowHideLabelFromStackPanel(ComboBox comboBox)
        {
            var stackPanel = (StackPanel)comboBox.Parent;

            if (stackPanel != null)
            {
                foreach (object sub in stackPanel.Children)
                {
                    if (sub.GetType().FullName.Equals("System.Windows.Controls.TextBlock"))
                    {
                        var subText = sub as TextBlock;
                        // This is a reference comparison of the boxed Tags. It matches because the
                        // prompt's Tag was assigned from the combo box's own Tag object. The
                        // device-name TextBlock sits inside the checkbox content, not directly in
                        // the row, so it is never touched here.
                        if (subText.Tag == comboBox.Tag)
                        {
                            subText.Visibility = comboBox.SelectedIndex == -1 ? comboBox.Visibility : Visibility.Collapsed;
                        }
                    }
                }
            }
        }
        #endregion

        #region EventHandler
        /// <summary>
        /// Dropping the slot entry together with the id means that re-checking the box requires a
        /// new slot choice.
        /// </summary>
        private void checkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.pageLoadComplete)
                GeneralDeclaration.isDeviceCheckboxChangeChange = true;
            CheckBox checkBox = sender as CheckBox;
            this.selectedDeviceIds.Remove(Convert.ToInt32(checkBox.Tag));
            if (this.dictionaryComboBox.ContainsKey(Convert.ToInt32(checkBox.Tag)))
            {
                this.dictionaryComboBox.Remove(Convert.ToInt32(checkBox.Tag));
            }
        }

        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            if (this.pageLoadComplete)
                GeneralDeclaration.isDeviceCheckboxChangeChange = true;
            CheckBox checkBox = sender as CheckBox;
            // The guard avoids a duplicate id when IsChecked is set more than once.
            if (!this.selectedDeviceIds.Contains(Convert.ToInt32(checkBox.Tag)))
                this.selectedDeviceIds.Add(Convert.ToInt32(checkBox.Tag));

        }

        /// <summary>
        /// Runs after Checked or Unchecked has already updated selectedDeviceIds. It resets the
        /// row's combo box, clearing its slot entry and selection, and shows it only when the box
        /// is checked. It then recounts the checked boxes across the class container and decides
        /// the defaults and which radio buttons are visible.
        /// </summary>
        private void checkBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = null;
            StackPanel stackPanelDevice = null;

            if (sender.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
            {
                checkBox = sender as CheckBox;
                stackPanelDevice = (StackPanel)((CheckBox)sender).Parent;
            }

            ////sub StackPanel handling
            foreach (object stackPanelSub in stackPanelDevice.Children)
            {
                if (stackPanelSub.GetType().FullName.Equals("System.Windows.Controls.ComboBox"))
                {
                    ComboBox cmbBox = stackPanelSub as ComboBox;

                    if (checkBox.IsChecked == true)
                    {
                        // Either way, the previous slot is discarded and the selection cleared, so
                        // a newly checked device fails validation until a slot is chosen.
                        this.dictionaryComboBox.Remove(Convert.ToInt32(cmbBox.Tag));
                        cmbBox.IsEnabled = true;
                        cmbBox.Visibility = Visibility.Visible;
                        cmbBox.SelectedIndex = -1;
                    }
                    else
                    {
                        this.dictionaryComboBox.Remove(Convert.ToInt32(cmbBox.Tag));
                        cmbBox.Visibility = Visibility.Collapsed;
                        cmbBox.SelectedIndex = -1;
                        cmbBox.IsEnabled = false;
                    }
                }
            }

            int checkedCount = 0;
            StackPanel stackPanelDeviceClass = stackPanelDevice.Parent as StackPanel;
            foreach (var mainStkPanelDevicesclassobj in stackPanelDeviceClass.Children)
            {
                var mainStkPanelDeviceclass = (StackPanel)mainStkPanelDevicesclassobj;
                foreach (var stkPaneldeviceObj in mainStkPanelDeviceclass.Children)
                {
                    var stkPaneldevice = stkPaneldeviceObj;
                    // Only rows whose own Visibility is Visible are counted; the loops below
                    // process every row.
                    if (mainStkPanelDeviceclass.Visibility == System.Windows.Visibility.Visible)
                    {
                        if (stkPaneldevice.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            CheckBox chkDeviceUserName = stkPaneldevice as CheckBox;
                            if (chkDeviceUserName.IsChecked == true)
                            {
                                checkedCount++;
                            }
                        }
                    }
                }
            }

            // With exactly one checked device, that device becomes the only default and every
            // unchecked device leaves isDefault. For example, with A checked and B unchecked,
            // isDefault becomes {A} regardless of its previous contents.
            if (checkedCount == 1)
            {
                foreach (var stkpanelobj1 in stackPanelDeviceClass.Children)
                {
                    var stkPanelDevice = (StackPanel)stkpanelobj1;
                    foreach (var stkOjbPanelDevice in stkPanelDevice.Children)
                    {
                        var stkPanel = stkOjbPanelDevice;
                        if (stkPanel.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            CheckBox chkDeviceUserName = stkPanel as CheckBox;
                            if (chkDeviceUserName.IsChecked == true)
                            {
                                if (this.isDefault.Contains(Convert.ToInt32(chkDeviceUserName.Tag)))
                                {
                                    this.isDefault.Remove(Convert.ToInt32(chkDeviceUserName.Tag));
                                }
                                this.isDefault.Add(Convert.ToInt32(chkDeviceUserName.Tag));
                            }
                            else
                            {
                                this.isDefault.Remove(Convert.ToInt32(chkDeviceUserName.Tag));
                            }
                        }
                    }
                }
            }

            // With two or more checked devices, each row's checkbox state is carried in isChecked
            // to the radio button that follows it in the same row. Checked rows show their radio
            // button; unchecked rows hide it and lose default status.
            if (checkedCount > 1)
            {
                Boolean isChecked = false;

                foreach (var stkObjPanelDeviceClass in stackPanelDeviceClass.Children)
                {
                    var stkPanelDeviceClass = (StackPanel)stkObjPanelDeviceClass;
                    foreach (var stkObjPanelDevice in stkPanelDeviceClass.Children)
                    {
                        var stkPanel = stkObjPanelDevice;
                        if (stkPanel.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            CheckBox chkDeviceUserName = stkPanel as CheckBox;
                            if (chkDeviceUserName.IsChecked == true)
                            {
                                isChecked = true;
                                                                  
                            }
                            else
                            {
                                if (this.isDefault.Contains(Convert.ToInt32(chkDeviceUserName.Tag)))
                                {
                                    this.isDefault.Remove(Convert.ToInt32(chkDeviceUserName.Tag));
                                  
                                }
                                isChecked = false;
                                 
                            }
                        }

                        if(stkPanel.GetType().FullName.Equals("System.Windows.Controls.RadioButton" ))
                        {
                            if (isChecked)
                            {


                                RadioButton rb = stkPanel as RadioButton;
                                rb.Visibility = System.Windows.Visibility.Visible;
                                // An already checked radio button runs its handler again, so
                                // isDefault again names it as the sole default of its class.
                                if (rb.IsChecked == true)
                                    this.deviceUserRadioButton_Checked(rb, e);
                            }
                            else
                            {
                                RadioButton rb = stkPanel as RadioButton;
                                if (rb.GroupName != "GlucoseMeasureUnit")
                                {
                                    rb.Visibility = System.Windows.Visibility.Collapsed;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // With no checked device, every radio button except those in the
                // GlucoseMeasureUnit group is hidden.
                foreach (var stkObjPanelDeviceClass in stackPanelDeviceClass.Children)
                {
                    var stkPanelDeviceClass = (StackPanel)stkObjPanelDeviceClass;
                    foreach (var stkObjPanelDevice in stkPanelDeviceClass.Children)
                    {
                        var stkPanel = stkObjPanelDevice;
                       
                        if (stkPanel.GetType().FullName.Equals("System.Windows.Controls.RadioButton"))
                        {
                            RadioButton rb = stkPanel as RadioButton;
                            if (rb.GroupName != "GlucoseMeasureUnit")
                            {
                                rb.Visibility = System.Windows.Visibility.Collapsed;
                            }
                        }
                    }
                }
            }

            // The missing-driver hint is shown only when event arguments are supplied and the box
            // has just been checked. The BM70 is excluded from it.
            if (e != null)
            {
                if ((bool)checkBox.IsChecked)
                {
                    int devicId = Convert.ToInt32(checkBox.Tag);
                    if (!(devicId==Convert.ToInt32(DeviceEnum.BM70)))
                        new HelperClass().ShowMissingDriverInfoOnCheckChange(DeviceClassName.BloodPressure, devicId);
                }
            }
        }

        /// <summary>
        /// When a value is selected, the device's slot entry is replaced with it and the global
        /// combo-change flag is set. A null SelectedValue, as after the SelectedIndex reset in
        /// checkBox_Click, leaves the dictionary alone.
        /// </summary>
        private void deviceUserComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox deviceUserComboBox = sender as ComboBox;
            StackPanel stkPanel = (StackPanel)deviceUserComboBox.Parent;

            if (deviceUserComboBox.SelectedValue != null)
            {
                GeneralDeclaration.isDeviceComboSelectionChange = true;
                if (this.dictionaryComboBox.ContainsKey(Convert.ToInt32(deviceUserComboBox.Tag)))
                {
                    this.dictionaryComboBox.Remove(Convert.ToInt32(deviceUserComboBox.Tag));
                    this.dictionaryComboBox.Add(Convert.ToInt32(deviceUserComboBox.Tag), Convert.ToInt32(deviceUserComboBox.SelectedValue));
                }
                else
                    this.dictionaryComboBox.Add(Convert.ToInt32(deviceUserComboBox.Tag), Convert.ToInt32(deviceUserComboBox.SelectedValue));
            }

            this.ShowHideLabelFromStackPanel(deviceUserComboBox);
            // Marks the routed SelectionChanged as handled so it stops bubbling to ancestor
            // elements.
            e.Handled = true;
        }

        /// <summary>
        /// Keeps the prompt in step when checkBox_Click collapses or shows the combo box.
        /// </summary>
        private void deviceUserComboBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.ShowHideLabelFromStackPanel(sender as ComboBox);
        }

        /// <summary>
        /// Makes the checked radio button's device the only default of its class. For example, with
        /// class devices {3,5} and isDefault {3}, checking the radio button for 5 leaves {5}.
        /// </summary>
        private void deviceUserRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            // The group name holds the device class id (see CreateDeviceInfoStackPanel), so
            // parsing it gives the class whose devices are cleared.
            var groupName = Convert.ToInt16(rb.GroupName);
            var devices = GeneralDeclaration.AllDevices.Where(device =>
                                                device.DeviceClassId == groupName).Select(device => device.DeviceId).ToList();

            foreach (var item in devices)
            {
                if (this.isDefault.Contains(item))
                {
                    this.isDefault.Remove(item);
                }
            }
            this.isDefault.Add(Convert.ToInt16(rb.Tag));
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves with the success message, which also reloads global data and rebuilds the
            // page.
            this.SaveData(true);
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // The page is rebuilt from stored data only when App.CheckForChanges returns true.
            var isUp2DatePage = App.CheckForChanges(true);

            if (isUp2DatePage)
                this.DoPageLoad();
        }

        /// <summary>
        /// After confirmation, resets only the BP duration settings for the current patient and
        /// reloads the global settings. Only the slider is reloaded; the device rows are left as
        /// they are.
        /// </summary>
        private void btnRestoreDefault_Click(object sender, RoutedEventArgs e)
        {
            bool isRestoreBPDefualtSetting = false;

            isRestoreBPDefualtSetting = App.ShowYesNoMsg(App.Current.Resources["AskForResetBPSettings"].ToString(),"");

            if (isRestoreBPDefualtSetting)
            {
                HelperClass helpClass = new HelperClass();
                helpClass.ResetDefaultSettings(GeneralDeclaration.currentSelectedPatientId, ResetSettings.BPDurationSettings);

                GeneralMethods.GetSettingsAndDevicesForCurrentUser(GeneralDeclaration.currentSelectedPatientId);

                this.timePeriodSlider.DoPageLoad();

                App.ShowOkMsg(App.Current.Resources["BPSettingRestoreSuccess"].ToString());
            }
        }
        #endregion
    }
}
