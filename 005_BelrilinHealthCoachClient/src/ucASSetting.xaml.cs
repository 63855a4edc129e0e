/*
 * Drives the activity-sensor settings panel. It loads the current user's goal steps, weight and
 * walk/run stride into inputs for the chosen unit system, builds one checkbox row per
 * activity-sensor device, and writes both back through PatientService. DoPageLoad fills the
 * controls from the GeneralDeclaration globals and rebuilds the device rows. The checkbox and
 * radio handlers then keep three id collections (selected ids, default ids, and an id-to-value
 * map) in step with the UI. Save validates the inputs, builds the settings and device records from
 * those collections and the text boxes, stores them, and on the interactive path refreshes the
 * globals and reloads the page. AskUserToDiscardChange builds the same records and compares them
 * with the stored state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core.Enums;
using Devices = Belrilin.HealthCoach.Core.Entity.Devices;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Panel for Activity Sensor Setting control
    /// </summary>
    public partial class ucASSetting : UserControl
    {
        #region Private Vars
        /// <summary>
        /// Save calls UpdateActivitySensorSettings on this instance before GetUserDevicesToSave
        /// creates a new one, so DoPageLoad must have run before any save.
        /// </summary>
        PatientService patientService;
        /// <summary>
        /// Ids of activity-sensor devices whose checkbox is checked. checkBox_Checked adds an id
        /// with no duplicates and checkBox_Unchecked removes it. GetUserDevicesToSave marks a
        /// device selected only when its id is here and also a key of dictionaryComboBox.
        /// </summary>
        readonly List<int> selectedDeviceIds = new List<int>();
        /// <summary>
        /// Ids of devices marked as default. The radio handler keeps at most one per device class,
        /// and checkBox_Click adds the lone checked device and drops unchecked ones.
        /// </summary>
        readonly List<int> isDefault = new List<int>();
        /// <summary>
        /// Maps a checked device id to its user-on-device value. checkBox_Checked inserts 1 for a
        /// new id, and GetUserDevicesToSave copies the value into UserOnDevice.
        /// </summary>
        readonly IDictionary<int, int> dictionaryComboBox = new Dictionary<int, int>();
        /// <summary>
        /// Built by ValidateControls and shown by Save when validation fails; each validation
        /// starts it empty again.
        /// </summary>
        string validationMessage = string.Empty;
        #endregion

        #region Public Vars
        /// <summary>
        /// While this is false, checkbox changes do not raise the global change flag, so the
        /// Checked events fired while rows are built are not counted as user edits.
        /// </summary>
        public bool pageLoadComplete;
        #endregion

        #region Private Control
        /// <summary>
        /// Holds the most recently built device row; FillDeviceClassInfo reassigns it for every
        /// device.
        /// </summary>
        StackPanel stkDeviceInfo;
        #endregion

        #region Constructors
        public ucASSetting()
        {
            InitializeComponent();
            // Page data is loaded only from the Loaded handler, and only under the conditions
            // checked there.
            this.Loaded += new RoutedEventHandler(ucASSetting_Loaded);
        }

        void ucASSetting_Loaded(object sender, RoutedEventArgs e)
        {
            // Data is loaded only when this panel is the selected settings item or the profile tab
            // control shows tab index 4. Otherwise the controls keep whatever they already held.
            if (GeneralDeclaration.currentSelectedSettingsItem == SettingsComboItems.ASSetting)
                DoPageLoad();
            else if (App.profileTabControl.tbUserProfileMainControl.SelectedIndex == 4)
                DoPageLoad();

            // Publishes this instance through App.ASSetting. The as-cast yields null if sender is
            // not a ucASSetting.
            if (sender != null)
                App.ASSetting = sender as ucASSetting;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Interactive save: shows the success message, then refreshes the globals and the
            // page.
            Save(true);
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // The page is rebuilt from the stored globals only when App.CheckForChanges(true)
            // returns true, and this discards unsaved edits in the controls.
            bool isResetted = App.CheckForChanges(true);
            if (isResetted)
                DoPageLoad();
        }
        #endregion
        #region Control events
        private void checkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // The change flag is raised only for edits made after loading; see pageLoadComplete.
            if (pageLoadComplete)
                GeneralDeclaration.isDeviceCheckboxChangeChange = true;

            CheckBox chkBox = sender as CheckBox;
            // Tag carries the device id set in CreateDeviceInfoStackPanel. List.Remove does
            // nothing when the id is absent.
            selectedDeviceIds.Remove(Convert.ToInt32(chkBox.Tag));

            // Dropping the map entry as well stops GetUserDevicesToSave from treating the device
            // as selected.
            if (this.dictionaryComboBox.ContainsKey(Convert.ToInt32(chkBox.Tag)))
            {
                this.dictionaryComboBox.Remove(Convert.ToInt32(chkBox.Tag));
            }
        }

        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            if (pageLoadComplete)
                GeneralDeclaration.isDeviceCheckboxChangeChange = true;

            CheckBox chkBox = sender as CheckBox;
            int checkBoxTag = Convert.ToInt32(chkBox.Tag);

            // The guards keep both collections free of duplicates. Checked fires on user clicks
            // and also when rows are built with IsChecked true.
            if (!selectedDeviceIds.Contains(checkBoxTag))
                this.selectedDeviceIds.Add(checkBoxTag);

            // A new id starts with user-on-device value 1; an existing entry keeps its value.
            if (!dictionaryComboBox.ContainsKey(checkBoxTag))
                dictionaryComboBox.Add(checkBoxTag, 1);
        }

        /// <summary>
        /// WPF raises Checked or Unchecked before Click, so the id collections are already updated
        /// when this runs. It updates the clicked row and then sets the default list and radio
        /// visibility from the number of checked boxes in visible rows.
        /// </summary>
        private void checkBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = null;
            StackPanel userStackPanel = null;

            if (sender.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
            {
                checkBox = sender as CheckBox;
                // The box's parent is its device row, built in CreateDeviceInfoStackPanel.
                userStackPanel = ((CheckBox)sender).Parent as StackPanel;
            }

            // A ComboBox in the row is shown and cleared when the box is checked. When the box is
            // unchecked it is hidden, disabled and cleared, and its id is removed from
            // dictionaryComboBox.
            foreach (object userControl in userStackPanel.Children)
            {
                if (userControl.GetType().FullName.Equals("System.Windows.Controls.ComboBox"))
                {
                    ComboBox comboBox = userControl as ComboBox;
                    if (checkBox.IsChecked == true)
                    {
                        comboBox.IsEnabled = true;
                        comboBox.Visibility = Visibility.Visible;
                        comboBox.SelectedIndex = -1;
                    }
                    else
                    {
                        this.dictionaryComboBox.Remove(Convert.ToInt32(comboBox.Tag));

                        comboBox.Visibility = Visibility.Hidden;
                        comboBox.IsEnabled = false;
                        comboBox.SelectedIndex = -1;
                    }
                }
            }

            // Counts checked boxes across the visible rows. For example, two checked rows give 2,
            // which shows the default radio buttons below.
            int isSelectedCount = 0;
            // The row's parent is the panel that FillDeviceClassInfo fills. All its children are
            // row StackPanels, so the casts in the loops below hold.
            StackPanel rootStackPanel = userStackPanel.Parent as StackPanel;

            foreach (StackPanel itemStkPanel in rootStackPanel.Children)
            {
                foreach (object userControl in itemStkPanel.Children)
                {
                    // Element / type of usercontrol
                    object uc = userControl;

                    if (itemStkPanel.Visibility == Visibility.Visible)
                    {
                        if (uc.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            CheckBox chkBox = uc as CheckBox;
                            if (chkBox.IsChecked == true) isSelectedCount++;
                        }
                    }
                }
            }

            // Every checked box's id is removed and then re-added once. With a single box checked,
            // that device becomes the default without the user choosing it.
            if (isSelectedCount == 1)
            {
                foreach (StackPanel itemStkPanel in rootStackPanel.Children)
                {
                    foreach (object userControl in itemStkPanel.Children)
                    {
                        object uc = userControl;
                        if (uc.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            CheckBox chkBox = uc as CheckBox;
                            if (chkBox.IsChecked == true)
                            {
                                if (this.isDefault.Contains(Convert.ToInt32(chkBox.Tag)))
                                    this.isDefault.Remove(Convert.ToInt32(chkBox.Tag));

                                this.isDefault.Add(Convert.ToInt32(chkBox.Tag));
                            }
                        }
                    }
                }
            }

            // With two or more boxes checked, each row's radio is shown only if that row's box is
            // checked, and unchecked rows lose any default mark.
            if (isSelectedCount > 1)
            {
                // Tracks the checkbox last seen. In each row the radio comes after the checkbox,
                // so the flag belongs to the same row when the radio is reached.
                bool isCheck = false;

                foreach (StackPanel itemStkPanel in rootStackPanel.Children)
                {
                    foreach (object userControl in itemStkPanel.Children)
                    {
                        object uc = userControl;
                        if (uc.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            CheckBox chkBox = uc as CheckBox;
                            if (chkBox.IsChecked == true)
                                isCheck = true;
                            else
                            {
                                if (this.isDefault.Contains(Convert.ToInt32(chkBox.Tag)))
                                    this.isDefault.Remove(Convert.ToInt32(chkBox.Tag));

                                isCheck = false;
                            }
                        }
                        //enable default radio button
                        if (uc.GetType().FullName.Equals("System.Windows.Controls.RadioButton"))
                        {
                            if (isCheck)
                            {
                                RadioButton radioButton = uc as RadioButton;
                                radioButton.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                RadioButton radioButton = uc as RadioButton;
                                // Radio buttons in the GlucoseMeasureUnit group are never hidden
                                // by this handler.
                                if (radioButton.GroupName != "GlucoseMeasureUnit")
                                    radioButton.Visibility = Visibility.Hidden;
                            }
                        }
                    }
                }
            }
            //disable default radio button
            else
            {
                // With fewer than two boxes checked, no default choice is offered and every device
                // radio is hidden. isDefault is left unchanged in this branch.
                foreach (StackPanel itemStkPanel in rootStackPanel.Children)
                {
                    foreach (object userControl in itemStkPanel.Children)
                    {
                        object uc = userControl;

                        if (uc.GetType().FullName.Equals("System.Windows.Controls.RadioButton"))
                        {
                            RadioButton radioButton = uc as RadioButton;
                            if (radioButton.GroupName != "GlucoseMeasureUnit")
                                radioButton.Visibility = Visibility.Hidden;
                        }
                    }
                }
            }
        }

        private void deviceUserRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton radButton = sender as RadioButton;
            // GroupName holds the device class id set in CreateDeviceInfoStackPanel. It is parsed
            // back here to find every device of that class.
            short groupName = Convert.ToInt16(radButton.GroupName);
            List<int> deviceIds = GeneralDeclaration.AllDevices
                                                            .Where((device) => device.DeviceClassId == groupName)
                                                            .Select((device) => device.DeviceId).ToList();

            // Every id of the class is removed before the checked one is added, which keeps one
            // default per class. For example, if class 4 has devices 10 and 11 and 10 is the
            // default, checking 11's radio leaves only 11.
            foreach (int deviceId in deviceIds)
            {
                if (this.isDefault.Contains(deviceId))
                {
                    this.isDefault.Remove(deviceId);
                }
            }

            // Tag is the device id of this radio's row.
            this.isDefault.Add((int)Convert.ToInt16(radButton.Tag));
        }
        #endregion
        #region textbox events
        private void txtCentimeter_KeyDown(object sender, KeyEventArgs e)
        {
            // Key filtering is delegated to GeneralValidations.ValidNumbers.
            Belrilin.HealthCoach.Client.HelperClasses.GeneralValidations.ValidNumbers(sender, e);
        }

        private void txtCentimeter_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled stops the text from reaching the box when any character fails
            // AreAllValidChars.
            e.Handled = !Belrilin.HealthCoach.Client.HelperClasses.GeneralValidations.AreAllValidChars(e.Text);
        }

        private void txtInch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text is skipped before conversion. Any value above 11, for example 12, shows a
            // warning on each change, but the text stays as typed.
            if ((sender as TextBox).Text.Trim() != string.Empty
                && (sender as TextBox).Text.Trim().ConvertToInt() > 11)

                App.ShowWarningMsg(Application.Current.Resources["InputValidation_InchesInvalid"].ToString());
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns true once validation passes and both records are written. On failure it shows
        /// validationMessage and writes nothing. When showSuccessmsg is false, only the writes
        /// happen: the header, the global caches and the page are not refreshed.
        /// </summary>
        public bool Save(bool showSuccessmsg = true)
        {
            bool isSaved = false;

            if (ValidateControls())
            {
                ASSettings ASSettingToSave = new ASSettings();
                // The result starts from the stored settings, so fields the user did not change
                // keep their stored values.
                ASSettingToSave = GetActivitySensorSettingsToSave();

                // update the settings
                patientService.UpdateActivitySensorSettings(ASSettingToSave);
                // Holds one record per activity-sensor device, whether selected or not.
                List<UserDevices> UserDevicesToSave = GetUserDevicesToSave();
                patientService.UserDevicesInsertUpdate(UserDevicesToSave);

                if (showSuccessmsg)
                {
                    // The header device list is rebuilt before its index is set below.
                    App.ucHeader.FillUserDeviceCombo();

                    string userDeviceImage;

                    // The header combo index follows a fixed class order: pressure 0, scale 1,
                    // glucose 2, activity sensor 3, as in the other settings pages. The medium
                    // image name is taken from the thumbnail name.
                    switch (GeneralDeclaration.CurrentSelectedDeviceClassName)
                    {
                        case DeviceClassName.Glucose:
                            App.ucHeader.cmbUserDevices.SelectedIndex = 2;
                            userDeviceImage = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");
                            break;
                        case DeviceClassName.BloodPressure:
                            App.ucHeader.cmbUserDevices.SelectedIndex = 0;
                            userDeviceImage = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");
                            break;
                        case DeviceClassName.Scale:
                            App.ucHeader.cmbUserDevices.SelectedIndex = 1;
                            userDeviceImage = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");
                            break;
                        case DeviceClassName.ActivitySensor:
                            App.ucHeader.cmbUserDevices.SelectedIndex = 3;
                            userDeviceImage = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");
                            break;
                        default:
                            userDeviceImage = "/Images\\noDeviceSelected_medium.png";
                            break;
                    }

                    App.ShowOkMsg(Application.Current.Resources["SettingsSavedSuccessMessage"].ToString());
                    // Reloads settings and device lists for all users and then for the current
                    // patient, so the DoPageLoad that follows rebuilds the page from the saved
                    // data.
                    HelperClass clsHelperClass = new HelperClass();
                    clsHelperClass.SelectSettingsForAllUsers();
                    clsHelperClass.GetUserDevicesForAllUsers();

                    GeneralMethods.GetSettingsAndDevicesForCurrentUser(GeneralDeclaration.currentSelectedPatientId);
                    DoPageLoad();

                }
                isSaved = true;
            }
            else
                App.ShowWarningMsg(validationMessage);
            return isSaved;
        }

        /// <summary>
        /// Rebuilds the whole page from the GeneralDeclaration globals and discards unsaved edits.
        /// </summary>
        public void DoPageLoad()
        {
            FillStepsCombo();
            FillSettingControls();

            // The collections must be cleared before the rows are built. Each new checkbox set to
            // checked raises checkBox_Checked, and each stored default radio raises
            // deviceUserRadioButton_Checked, which refill them with the stored state. Clearing
            // them afterwards would leave them empty.
            selectedDeviceIds.Clear();
            isDefault.Clear();
            dictionaryComboBox.Clear();

            // Save relies on this instance.
            patientService = new PatientService();
            StackPanel stkDeviceClassInfo = new StackPanel();
            // The rows go into the XAML panel stkASDeviceClassInfo; the new StackPanel is replaced
            // at once.
            stkDeviceClassInfo = stkASDeviceClassInfo;

            FillDeviceClassInfo(stkDeviceClassInfo);

            // Set page type
            App.SetCurrentPage(PageType.UserControl, this, null);
        }

        /// <summary>
        /// Offers the multiples of 1000 from 3000 to 10000, which is eight values.
        /// </summary>
        private void FillStepsCombo()
        {
            List<int> lstGoalSteps = new List<int>();
            for (int i = 3000; i <= 10000; i++)
            {
                if (i % 1000 == 0)
                    lstGoalSteps.Add(i);
            }

            cmbSteps.ItemsSource = null;
            cmbSteps.ItemsSource = lstGoalSteps;
        }

        /// <summary>
        /// For the Imperial format it shows the feet/inch stride inputs and a pound label;
        /// otherwise it shows centimeter inputs and a kilogram label. It then copies the stored
        /// values into the boxes of both unit systems.
        /// </summary>
        public void FillSettingControls()
        {
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                stkRunFeetInch.Visibility = Visibility.Visible;
                stkRunCentimeter.Visibility = Visibility.Collapsed;
                stkWalkFeetInch.Visibility = Visibility.Visible;
                stkWalkCentimeter.Visibility = Visibility.Collapsed;
                txtblkWeightUnit.Text = Application.Current.Resources["ASSetting_TB_WeightPound"].ToString();
            }
            else
            {
                stkRunFeetInch.Visibility = Visibility.Collapsed;
                stkRunCentimeter.Visibility = Visibility.Visible;
                stkWalkFeetInch.Visibility = Visibility.Collapsed;
                stkWalkCentimeter.Visibility = Visibility.Visible;

                txtblkWeightUnit.Text = Application.Current.Resources["ASSetting_TB_WeightKg"].ToString();
            }

            // Without stored settings, the boxes keep their current text.
            if (GeneralDeclaration.ASSettingForCurrentUser != null)
            {
                // After the list was just reset, nothing is selected unless the stored goal is one
                // of the eight list values. A goal such as 7500 leaves the combo empty, and
                // ValidateControls then reports steps as a required field.
                cmbSteps.SelectedValue = GeneralDeclaration.ASSettingForCurrentUser.GoalSteps;
                txtWeight.Text = GeneralDeclaration.ASSettingForCurrentUser.WeightDisplayString;
                txtWalkCentimeter.Text = GeneralDeclaration.ASSettingForCurrentUser.StrideWalkCM.ToString();
                txtWalkFeet.Text = GeneralDeclaration.ASSettingForCurrentUser.StrideWalkFt.ToString();
                txtWalkInch.Text = GeneralDeclaration.ASSettingForCurrentUser.StrideWalkInch.ToString();
                txtRunCentimeter.Text = GeneralDeclaration.ASSettingForCurrentUser.StrideRunCM.ToString();
                txtRunFeet.Text = GeneralDeclaration.ASSettingForCurrentUser.StrideRunFt.ToString();
                txtRunInch.Text = GeneralDeclaration.ASSettingForCurrentUser.StrideRunInch.ToString();
            }
        }

        /// <summary>
        /// Display device settings on UI
        /// </summary>
        private void FillDeviceClassInfo(StackPanel stkDeviceClassInfo)
        {
            // Any rows from an earlier load are removed first, so reloading does not duplicate
            // them.
            stkDeviceClassInfo.Children.Clear();

            // Only activity-sensor devices get rows, in the order they appear in
            // GeneralDeclaration.AllDevices.
            List<Devices> devices = GeneralDeclaration.AllDevices.Where((Devices device) => device.DeviceClassId == Convert.ToInt32(DeviceClassName.ActivitySensor)).ToList();

            foreach (Devices ASDevice in devices)
            {
                // The user's stored record for this device, or null when there is none; a null
                // record gives an unchecked row.
                UserDevices objUserDevice = GeneralDeclaration.UserDevicesForCurrentUser
                                                                        .Where((UserDevices device) => device.DeviceId == ASDevice.DeviceId)
                                                                        .FirstOrDefault();

                // True when the current user already has more than one selected device in this
                // class, found by joining the user records to AllDevices on device id.
                // CreateDeviceInfoStackPanel shows the default radio only in that case. The value
                // is the same for every row, since all rows share one class.
                bool isHideRadio = GeneralDeclaration.UserDevicesForCurrentUser
                                                                .Join(GeneralDeclaration.AllDevices, device => device.DeviceId, devices1 => (int?)devices1.DeviceId, (device, devices1) => new { device, devices1 })
                                                                .Where(a => a.device.IsSelected && a.devices1.DeviceClassId == ASDevice.DeviceClassId).Select((a) => a.device).Count() > 1;

                stkDeviceInfo =
                    new StackPanel();
                stkDeviceInfo = CreateDeviceInfoStackPanel(objUserDevice, ASDevice, isHideRadio);
                stkDeviceClassInfo.Children.Add(stkDeviceInfo);
            }
        }

        /// <summary>
        /// Create stack panel with image and device name
        /// </summary>
        /// <returns>create stack panel</returns>
        private StackPanel CreateDeviceInfoStackPanel(UserDevices userDevice, Devices device, bool visible)
        {
            // Each row holds the checkbox first and the radio second; checkBox_Click depends on
            // that order.
            StackPanel containerStackPanel = new StackPanel();
            containerStackPanel.Orientation = Orientation.Horizontal;
            containerStackPanel.VerticalAlignment = VerticalAlignment.Top;
            containerStackPanel.Margin = new Thickness(0, 0, 10, 0);

            CheckBox chkBox = new CheckBox();
            chkBox.VerticalAlignment = VerticalAlignment.Center;

            StackPanel dataStackPanel = new StackPanel();
            dataStackPanel.Orientation = Orientation.Horizontal;

            chkBox.Margin = new Thickness(0, 0, 7, 0);
            // The checkbox and the radio both carry the device id in Tag, and the handlers convert
            // it back to int.
            chkBox.Tag = device.DeviceId;
            // The handlers are attached before IsChecked is set, so a stored selection raises
            // checkBox_Checked right away and registers the id in selectedDeviceIds and
            // dictionaryComboBox.
            chkBox.Checked += new RoutedEventHandler(checkBox_Checked);
            chkBox.Unchecked += new RoutedEventHandler(checkBox_Unchecked);
            chkBox.Click += new RoutedEventHandler(checkBox_Click);
            if (userDevice == null)
                chkBox.IsChecked = false;
            else
                chkBox.IsChecked = userDevice.IsSelected;

            chkBox.TabIndex = Convert.ToInt32(device.DeviceId);

            TextBlock deviceLabel = new TextBlock();
            deviceLabel.VerticalAlignment = VerticalAlignment.Center;
            deviceLabel.MinWidth = 50;
            // DeviceName is used as the application resource key for the label text.
            deviceLabel.Text = Application.Current.Resources[device.DeviceName].ToString();
            deviceLabel.Margin = new Thickness(2);
            deviceLabel.Style = Application.Current.Resources["TextNormal"] as Style;

            Image deviceImage = new Image();

            BitmapImage bitmapsource = new BitmapImage();

            bitmapsource.BeginInit();
            // For an ImageName X this resolves to the relative path /Images/Devices/X_Medium.png.
            bitmapsource.UriSource = new Uri("/Images/Devices/" + device.ImageName + "_Medium.png" ,  UriKind.Relative);
            bitmapsource.EndInit();

            deviceImage.Source = bitmapsource;

            deviceImage.Height = 38;
            deviceImage.Width = 40;
            deviceImage.Margin = new Thickness(3);

            var imgBorder = new Border();
            imgBorder.Child = deviceImage;
            imgBorder.BorderThickness = new Thickness(0);
            imgBorder.Margin = new Thickness(0, 2, 0, 2);
            imgBorder.SnapsToDevicePixels = true;

            dataStackPanel.Children.Add(imgBorder);
            dataStackPanel.Children.Add(deviceLabel);
            chkBox.Content = dataStackPanel;
            containerStackPanel.Children.Add(chkBox);

            RadioButton mainUserRadion = new RadioButton();
            mainUserRadion.VerticalAlignment = VerticalAlignment.Center;
            // Grouping by class id lets WPF keep one radio checked per class;
            // deviceUserRadioButton_Checked parses this name back.
            mainUserRadion.GroupName = device.DeviceClassId.ToString();
            mainUserRadion.Margin = new Thickness(10, 0, 7, 0);
            mainUserRadion.Tag = device.DeviceId;
            mainUserRadion.TabIndex = device.DeviceId;
            mainUserRadion.Checked += new RoutedEventHandler(deviceUserRadioButton_Checked);

            // The radio is visible only for a checked device when visible is true. userDevice is
            // non-null here because the box is checked only from a stored record. Checking a
            // stored default raises deviceUserRadioButton_Checked, which puts the id into
            // isDefault.
            if (chkBox.IsChecked == true)
            {
                if (visible)
                {
                    if (userDevice.IsDefault)
                    {
                        mainUserRadion.IsChecked = true;
                    }

                    mainUserRadion.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden rather than Collapsed keeps the radio's space in the row, so rows
                    // stay aligned.
                    mainUserRadion.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                mainUserRadion.Visibility = Visibility.Hidden;
            }

            containerStackPanel.Children.Add(mainUserRadion);

            return containerStackPanel;
        }

        public void ShowHideLabelFromStackPanel(ComboBox comboBox)
        {
            // Looks for TextBlocks beside the combo whose Tag equals the combo's Tag, compared as
            // objects with ==. They are collapsed once the combo has a selection; otherwise they
            // take the combo's visibility. A combo with no StackPanel parent is ignored.
            StackPanel stkPanel = comboBox.Parent as StackPanel;
            if (stkPanel != null)
            {
                foreach (object control in stkPanel.Children)
                {
                    if (control.GetType().FullName.Equals(GeneralDeclaration.TEXTBLOCK_FULLNAME))
                    {
                        TextBlock tbLock = control as TextBlock;
                        if (tbLock.Tag == comboBox.Tag)
                            if (comboBox.SelectedIndex != -1)
                                tbLock.Visibility = Visibility.Collapsed;
                            else
                                tbLock.Visibility = comboBox.Visibility;
                    }
                }
            }
        }

        public bool AskUserToDiscardChange(bool showConfirmationMsg)
        {
            // Returns true when leaving is allowed: either no change is found, or the user
            // confirms discarding. It compares the stored selected activity-sensor records with
            // the selected records rebuilt from the UI, together with the checked ids and the
            // settings read from the boxes. Building those settings needs ASSettingForCurrentUser
            // to be set.
            bool isChangesFound = HelperMethods.CheckIfASSettingsChanged
                                                                (GeneralDeclaration.UserDevicesForCurrentUser
                                                                    .Where((ud) => ud.IsSelected
                                                                                            && ud.DeviceClassId == Convert.ToInt32(DeviceClassName.ActivitySensor))
                                                                    .ToList(),
                                                                    GetUserDevicesToSave()
                                                                    .Where(ud => ud.IsSelected)
                                                                    .ToList(),
                                                                    this.selectedDeviceIds,
                                                                    this.GetActivitySensorSettingsToSave());

            if (isChangesFound)
            {
                if (showConfirmationMsg)
                {
                    string message = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                    // The template's [val] marker is removed and [val1] becomes a line break.
                    message = message.Replace("[val]", string.Empty);
                    message = message.Replace("[val1]", "\n");

                    bool isDiscard = App.ShowYesNoMsg(message, GeneralDeclaration.CHANGES_DISCARD);
                    if (!isDiscard)
                        return false;
                }
                else
                    return false;
            }
            return true;
        }

        private List<UserDevices> GetUserDevicesToSave()
        {
            // Assigning here replaces the service instance that Save also uses.
            patientService = new PatientService();
            List<Devices> devices = GeneralDeclaration.AllDevices.Where
                                                                        ((Devices device) => device.DeviceClassId == Convert.ToInt32(DeviceClassName.ActivitySensor)).ToList();

            List<UserDevices> UserDevices = new List<UserDevices>();
            foreach (Devices device in devices)
            {
                UserDevices userDevice = new UserDevices();
                userDevice.PatientId = GeneralDeclaration.currentSelectedPatientId;

                // A device counts as selected only when its id is both a key of dictionaryComboBox
                // and in selectedDeviceIds; it then gets IsSelected and IsDefault true and the
                // mapped value. For example, with devices 5 and 6 and only 5 checked, 5 is sent
                // with UserOnDevice 1, and 6 with IsSelected false and UserOnDevice 0.
                if (this.dictionaryComboBox.ContainsKey(device.DeviceId) && this.selectedDeviceIds.Contains(device.DeviceId))
                {
                    userDevice.UserOnDevice = this.dictionaryComboBox[device.DeviceId];
                    userDevice.IsSelected = true;

                    userDevice.IsDefault = true;
                }
                else
                {
                    userDevice.IsSelected = false;
                    userDevice.IsDefault = false;
                    userDevice.UserOnDevice = 0;
                }

                // Every record, selected or not, is stamped with the local time and revision 0.
                userDevice.DeviceId = device.DeviceId;
                userDevice.UpdatedDate = DateTime.Now;
                userDevice.Revision = 0;
                UserDevices.Add(userDevice);
            }
            return UserDevices;
        }

        private ASSettings GetActivitySensorSettingsToSave()
        {
            ASSettings obj;
            // Starts from a copy of the stored settings and then overwrites the goal. Each
            // measurement is replaced only when the value in the shown unit differs from the
            // stored one, and the other unit is derived from it.
            ASSettings ASSettingToSave = new ASSettings
            {
                ASSettingsID = GeneralDeclaration.ASSettingForCurrentUser.ASSettingsID,
                PatientID = GeneralDeclaration.ASSettingForCurrentUser.PatientID,
                GoalSteps = GeneralDeclaration.ASSettingForCurrentUser.GoalSteps,
                WeightKg = GeneralDeclaration.ASSettingForCurrentUser.WeightKg,
                WeightPound = GeneralDeclaration.ASSettingForCurrentUser.WeightPound,
                StrideWalkCM = GeneralDeclaration.ASSettingForCurrentUser.StrideWalkCM,
                StrideWalkFt = GeneralDeclaration.ASSettingForCurrentUser.StrideWalkFt,
                StrideWalkInch = GeneralDeclaration.ASSettingForCurrentUser.StrideWalkInch,
                StrideRunCM = GeneralDeclaration.ASSettingForCurrentUser.StrideRunCM,
                StrideRunFt = GeneralDeclaration.ASSettingForCurrentUser.StrideRunFt,
                StrideRunInch = GeneralDeclaration.ASSettingForCurrentUser.StrideRunInch
            };

            // obj refers to the same object, so the changes made below are what is returned.
            obj = ASSettingToSave;

            // Convert.ToInt32 of a null SelectedValue gives 0.
            ASSettingToSave.GoalSteps = Convert.ToInt32(cmbSteps.SelectedValue);

            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                // Weight is compared in pounds; only a changed value is copied, and kilograms are
                // derived from it.
                if (txtWeight.Text.ConvertToDecimal() != ASSettingToSave.WeightPound)
                {
                    ASSettingToSave.WeightPound = txtWeight.Text.ConvertToDecimal();
                    ASSettingToSave.WeightKg = GeneralMethods.ConvertPoundToKg(ASSettingToSave.WeightPound.ConvertToDouble(), true).ConvertToDecimal();
                }

                // A change in either feet or inches rewrites both and recomputes the centimeter
                // stride. An unchanged stride keeps its stored centimeter value rather than a
                // recomputed one.
                if (txtWalkFeet.Text.ConvertToInt() != GeneralDeclaration.ASSettingForCurrentUser.StrideWalkFt ||
                        txtWalkInch.Text.ConvertToInt() != GeneralDeclaration.ASSettingForCurrentUser.StrideWalkInch)
                {
                    ASSettingToSave.StrideWalkFt = txtWalkFeet.Text.ConvertToInt();
                    ASSettingToSave.StrideWalkInch = txtWalkInch.Text.ConvertToInt();
                    ASSettingToSave.StrideWalkCM = GeneralMethods.ConvertFeetAndInchesToCentimeters(ASSettingToSave.StrideWalkFt.Value, ASSettingToSave.StrideWalkInch.Value);
                }

                if (txtRunFeet.Text.ConvertToInt() != GeneralDeclaration.ASSettingForCurrentUser.StrideRunFt ||
                        txtRunInch.Text.ConvertToInt() != GeneralDeclaration.ASSettingForCurrentUser.StrideRunInch)
                {
                    ASSettingToSave.StrideRunFt = txtRunFeet.Text.ConvertToInt();
                    ASSettingToSave.StrideRunInch = txtRunInch.Text.ConvertToInt();
                    ASSettingToSave.StrideRunCM = GeneralMethods.ConvertFeetAndInchesToCentimeters(ASSettingToSave.StrideRunFt.Value, ASSettingToSave.StrideRunInch.Value);
                }
            }
            else
            {
                // The metric path mirrors the Imperial one: it compares kilograms or centimeters
                // and derives the other unit only on a change.
                if (txtWeight.Text.ConvertToDecimal() != ASSettingToSave.WeightKg)
                {
                    ASSettingToSave.WeightKg = txtWeight.Text.ConvertToDecimal();
                    ASSettingToSave.WeightPound = GeneralMethods.ConvertKgToPound(ASSettingToSave.WeightKg.ConvertToDouble(), true).ConvertToDecimal();
                }

                if (txtWalkCentimeter.Text.ConvertToInt() != GeneralDeclaration.ASSettingForCurrentUser.StrideWalkCM)
                {
                    ASSettingToSave.StrideWalkCM = txtWalkCentimeter.Text.ConvertToInt();
                    // ConvertCentimetersToFeetAndInches returns feet at index 0 and inches at
                    // index 1.
                    List<int> feetIn = GeneralMethods.ConvertCentimetersToFeetAndInches(ASSettingToSave.StrideWalkCM.Value);
                    ASSettingToSave.StrideWalkFt = feetIn[0];
                    ASSettingToSave.StrideWalkInch = feetIn[1];
                }

                if (txtRunCentimeter.Text.ConvertToInt() != GeneralDeclaration.ASSettingForCurrentUser.StrideRunCM)
                {
                    ASSettingToSave.StrideRunCM = txtRunCentimeter.Text.ConvertToInt();
                    List<int> feetIn = GeneralMethods.ConvertCentimetersToFeetAndInches(ASSettingToSave.StrideRunCM.Value);
                    ASSettingToSave.StrideRunFt = feetIn[0];
                    ASSettingToSave.StrideRunInch = feetIn[1];
                }
            }

            return obj;
        }

        private bool ValidateControls()
        {
            // Runs in two passes: missing fields first, then ranges. The range pass runs only when
            // nothing is missing, so its number conversions never see empty text.
            validationMessage = string.Empty;

            if (cmbSteps.SelectedItem == null)
                validationMessage += "\n" + txtblkSteps.Text;

            if (txtWeight == null || txtWeight.Text.Trim().Equals(string.Empty))
                validationMessage += "\n" + txtblkWeight.Text;

            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                // In Imperial, a stride counts as filled when either its feet box or its inch box
                // has text.
                if ((txtRunFeet == null || txtRunFeet.Text.Trim().Equals(string.Empty)) &&
                     (txtRunInch == null || txtRunInch.Text.Trim().Equals(string.Empty)))
                    validationMessage += "\n" + txtblkRun.Text;
                if (
                    (txtWalkFeet == null || txtWalkFeet.Text.Trim().Equals(string.Empty)) &&
                    (txtWalkInch == null || txtWalkInch.Text.Trim().Equals(string.Empty)))
                    validationMessage += "\n" + txtblkWalk.Text;
            }
            else
            {
                if (txtRunCentimeter == null || txtRunCentimeter.Text.Trim().Equals(string.Empty))
                    validationMessage += "\n" + txtblkRun.Text;
                if (txtWalkCentimeter == null || txtWalkCentimeter.Text.Trim().Equals(string.Empty))
                    validationMessage += "\n" + txtblkWalk.Text;
            }

            // Missing fields are listed one label per line under the FieldsRequired text.
            if (!validationMessage.Trim().Equals(string.Empty))
            {
                validationMessage = Application.Current.Resources["FieldsRequired"] + validationMessage;
                return false;
            }
            else
            {
                if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                {
                    // Imperial weight must be from 45 to 485. Each failure appends the label and
                    // the Range text, and its [val1] marker is filled right away with the range
                    // resource.
                    if (Convert.ToDouble(txtWeight.Text) < 45 || Convert.ToDouble(txtWeight.Text) > 485) // conversion to Double operator
                    {
                        validationMessage += "\n" + txtblkWeight.Text + " " + Application.Current.Resources["Range"];

                        validationMessage = validationMessage.Replace("[val1]", Application.Current.Resources["ASValidWeightRangePound"].ToString());
                    }

                    int feet = 0, inch = 0;
                    feet = txtWalkFeet.Text.ConvertToInt();
                    inch = txtWalkInch.Text.ConvertToInt();
                    // Feet must be 0 to 9; with 0 feet the inches must be at least 8, and with 8
                    // feet at most 2. For example, 0'7" and 8'3" fail, while 0'8", 5'11" and 9'0"
                    // pass.
                    if (!(feet >= 0 && feet <= 9 && !(feet == 0 && inch < 8) && !(feet == 8 && inch > 2)))
                    {
                        validationMessage += "\n" + txtblkWalk.Text + " " + Application.Current.Resources["Range"];

                        validationMessage = validationMessage.Replace("[val1]", Application.Current.Resources["ASValidStrideFeetAndInch"].ToString());
                    }

                    // The values are reset before the run stride is read.
                    feet = 0; inch = 0;
                    feet = txtRunFeet.Text.ConvertToInt();
                    inch = txtRunInch.Text.ConvertToInt();
                    if (!(feet >= 0 && feet <= 9 && !(feet == 0 && inch < 8) && !(feet == 8 && inch > 2)))
                    {
                        validationMessage += "\n" + txtblkRun.Text + " " + Application.Current.Resources["Range"];

                        validationMessage = validationMessage.Replace("[val1]", Application.Current.Resources["ASValidStrideFeetAndInch"].ToString());
                    }
                }
                else
                {
                    // Metric weight must be from 20 to 220, and strides from 20 to 250
                    // centimeters. Convert.ToInt32 throws FormatException on text that is not a
                    // whole number.
                    if (Convert.ToDouble(txtWeight.Text) < 20 || Convert.ToDouble(txtWeight.Text) > 220) // conversion to Double operator
                    {
                        validationMessage += "\n" + txtblkWeight.Text + " " + Application.Current.Resources["Range"];

                        validationMessage = validationMessage.Replace("[val1]", Application.Current.Resources["ASValidWeightRangeKG"].ToString());
                    }

                    if (Convert.ToInt32(txtWalkCentimeter.Text) < 20 || Convert.ToInt32(txtWalkCentimeter.Text) > 250)
                    {
                        validationMessage += "\n" + txtblkWalk.Text + " " + Application.Current.Resources["Range"];

                        validationMessage = validationMessage.Replace("[val1]", Application.Current.Resources["ASValidStrideCentimeter"].ToString());
                    }

                    if (Convert.ToInt32(txtRunCentimeter.Text) < 20 || Convert.ToInt32(txtRunCentimeter.Text) > 250)
                    {
                        validationMessage += "\n" + txtblkRun.Text + " " + Application.Current.Resources["Range"];

                        validationMessage = validationMessage.Replace("[val1]", Application.Current.Resources["ASValidStrideCentimeter"].ToString());
                    }

                }

                // Any range failure is listed under the ValidValue text and blocks the save.
                if (!validationMessage.Equals(string.Empty))
                {
                    validationMessage = Application.Current.Resources["ValidValue"].ToString() + validationMessage;
                    return false;
                }
                else return true; // Nothing to do (all controls have values)
            }
        }
        #endregion
    }
}
