/*
 * Edits one patient's glucose settings: the display unit (mg/dL or mmol/L), the target zone
 * bounds, the duration settings held by timePeriodSlider, and which glucose devices are in use,
 * with a unit combo and a default-device radio button for each device. DoPageLoad clears the
 * tracking collections, fills the controls from the current user's data in GeneralDeclaration and
 * builds one row per glucose device inside stkGlucoseDeviceClassInfo. The checkbox, combo and
 * radio handlers keep three shared collections in step with the rows: selectedDeviceIds,
 * dictionaryComboBox and isDefault. SaveData validates the input, builds glucose settings,
 * durations and user-device records from the controls and those collections, and sends them to
 * PatientService before reloading the global data and the page. AskUserToDiscardChange builds the
 * same values and compares them with the stored ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using Devices = Belrilin.HealthCoach.Core.Entity.Devices;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucGlucoseSetting.xaml
    /// </summary>
    public partial class ucGlucoseSetting : UserControl
    {
        #region Private Properties

        /// <summary>
        /// Created again in DoPageLoad and in GetUserDevicesToSave; SaveData calls
        /// GetUserDevicesToSave before using it, so it is set by the time the update calls run.
        /// </summary>
        PatientService patientService;

        /// <summary>
        /// Ids of glucose devices whose row checkbox is checked. checkBox_Checked adds an id only
        /// if it is absent, so the list holds no duplicates, and checkBox_Unchecked removes it.
        /// </summary>
        private readonly List<int> selectedDeviceIds = new List<int>();

        /// <summary>
        /// Ids marked as the default device. Rows add stored defaults when built, checkBox_Click
        /// adds or drops ids as the checked count changes, and deviceUserRadioButton_Checked
        /// replaces every id of the class with the chosen one. GetUserDevicesToSave reads it to set
        /// IsDefault.
        /// </summary>
        private readonly List<int> isDefault = new List<int>();

        /// <summary>
        /// Maps a device id to the value saved as UserOnDevice. checkBox_Checked adds an entry with
        /// value 1, and unchecking removes it. ValidateControls fails, with no message, when a
        /// selected id has no entry here.
        /// </summary>
        private readonly IDictionary<int, int> dictionaryComboBox = new Dictionary<int, int>();

        /// <summary>
        /// Re-entry guard for deviceUserComboBox_SelectionChanged. It is set false just before the
        /// handler restores the combo's previous item, so the SelectionChanged raised by that
        /// restore skips the body.
        /// </summary>
        public bool isComboSelectionChanged = true;

        /// <summary>
        /// When true, the checkbox Checked and Unchecked handlers set
        /// GeneralDeclaration.isDeviceCheckboxChangeChange. Building rows sets IsChecked in code,
        /// which raises Checked; while this is false those programmatic changes are not flagged as
        /// user edits.
        /// </summary>
        public bool pageLoadComplete;

        /// <summary>
        /// Filled by ValidateControls and shown by SaveData. If it is empty after validation has
        /// failed, the failure came from the device check, and SaveData shows the
        /// SelectUserOnDevice text instead.
        /// </summary>
        string validationMessage = string.Empty;

        /// <summary>
        /// Holds the row most recently built by FillDeviceClassInfo; it is overwritten for each
        /// device.
        /// </summary>
        private StackPanel stkDeviceInfo;

        #endregion

        #region Constructor

        /// <summary>
        /// Every load of the control goes through ucGlucoseSetting_Loaded, which decides whether to
        /// fill the page.
        /// </summary>
        public ucGlucoseSetting()
        {
            InitializeComponent();

            Loaded += ucGlucoseSetting_Loaded;
        }

        /// <summary>
        /// Fills the page only when the Glucose setting item is the current settings choice or the
        /// profile tab control shows index 3. Otherwise the control keeps whatever was last filled.
        /// </summary>
        private void ucGlucoseSetting_Loaded(object sender, RoutedEventArgs e)
        {
            if (GeneralDeclaration.currentSelectedSettingsItem == SettingsComboItems.GlucoseSetting)
                DoPageLoad();
            else if (App.profileTabControl.tbUserProfileMainControl.SelectedIndex == 3)
                DoPageLoad();

            // The handler is attached to this control's own Loaded event, so sender is this
            // instance. Storing it in App.glucoseSettings lets other code reach the live control.
            if (sender != null)
                App.glucoseSettings = sender as ucGlucoseSetting;
        }

        #endregion

        #region Methods

        #region Page Load

        /// <summary>
        /// Page Loaded
        /// </summary>
        public void DoPageLoad()
        {
            // The three collections are rebuilt as the rows are created, because setting a row
            // checkbox to checked raises checkBox_Checked. Without clearing them, ids from a
            // previous load would remain and reach the save.
            selectedDeviceIds.Clear();
            isDefault.Clear();
            dictionaryComboBox.Clear();
            patientService = new PatientService();

            // stkDeviceClassInfo ends up referring to the XAML panel stkGlucoseDeviceClassInfo;
            // the new StackPanel is discarded at once.
            StackPanel stkDeviceClassInfo = new StackPanel();
            stkDeviceClassInfo = stkGlucoseDeviceClassInfo;

            // Unit and target zone come first, then the slider's duration settings, then the
            // device rows, which repopulate the cleared collections.
            FillGlucoseSettings();
            timePeriodSlider.DoPageLoad();
            FillDeviceClassInfo(stkDeviceClassInfo);

            // set Current page
            App.SetCurrentPage(PageType.UserControl, this, null);
        }

        /// <summary>
        /// Fill Glucose Units and Target Zone details
        /// </summary>
        private void FillGlucoseSettings()
        {
            // With no stored glucose setting, nothing here changes and the controls keep their
            // current content.
            if (GeneralDeclaration.GlucoseSettingForCurrentUser != null)
            {
                // DisplayUnit is compared with the enum name as a string. mg/dL bounds are shown
                // with N0, so whole numbers (99.6 shows as "100"), while mmol/L bounds below use
                // N1, one decimal place.
                if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mg_dL.ToString()))
                {
                    // Glucose Unit details
                    rdmgdl.IsChecked = true;

                    // Target Zone details
                    txtTargetZoneStart.Text = Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl).ToString("N0", GeneralDeclaration.CurrentAppCultureInfo);
                    txtTargetZoneEnd.Text = Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl).ToString("N0", GeneralDeclaration.CurrentAppCultureInfo);
                }
                // This is a separate check rather than an else. If DisplayUnit matches neither
                // enum name, no radio button is checked and the text boxes keep their earlier
                // text.
                if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mmol_L.ToString()))
                {
                    // Glucose Unit details
                    rdmmol.IsChecked = true;

                    // Target Zone details
                    txtTargetZoneStart.Text = Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                    txtTargetZoneEnd.Text = Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                }

                // Turns the enum-style name into the label shown to the user, e.g. "mg_dL" becomes
                // "mg/dL".
                txtblkUnitValue.Text = GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Replace("_", "/");
            }
        }

        #region Device Info

        /// <summary>
        /// Fill Device Class and Device info
        /// </summary>
        /// <param name="stkDeviceClassInfo"></param>
        private void FillDeviceClassInfo(StackPanel stkDeviceClassInfo)
        {
            // Old rows are removed so that a reload does not stack a second set of rows.
            stkDeviceClassInfo.Children.Clear();

            // Only devices whose DeviceClassId equals the numeric value of DeviceClassName.Glucose
            // get a row.
            var allGlucoseDevices = GeneralDeclaration.AllDevices.Where(device => device.DeviceClassId == Convert.ToInt32(DeviceClassName.Glucose)).ToList();

            foreach (var glucoseDevice in allGlucoseDevices)
            {
                // The current user's record for this device, or null when the user has none. A
                // null record leads to an unchecked checkbox in CreateDeviceInfoStackPanel.
                var currentUserDevice = GeneralDeclaration.UserDevicesForCurrentUser.Where(device => device.DeviceId == glucoseDevice.DeviceId).FirstOrDefault();
                // True when the user has more than one selected device in this device's class. It
                // is the same for every pass of the loop, because all devices here share the
                // glucose class.
                var showRadioButton = (from a in GeneralDeclaration.UserDevicesForCurrentUser
                                       join
                                           devices1 in GeneralDeclaration.AllDevices on a.DeviceId equals devices1.DeviceId
                                       where a.IsSelected && devices1.DeviceClassId == glucoseDevice.DeviceClassId
                                       select a).Count() > 1;

                // Ids of every glucose device with the same DeviceName, i.e. the same physical
                // device listed once per unit.
                var allUnitDevice = new List<int>();
                allUnitDevice = allGlucoseDevices.Where(device => device.DeviceName == glucoseDevice.DeviceName).Select(device => device.DeviceId).ToList();

                // How many of those same-name variants the user has selected.
                var cnt = GeneralDeclaration.UserDevicesForCurrentUser.Where(data => allUnitDevice.Contains(Convert.ToInt32(data.DeviceId)) && data.IsSelected).ToList().Count;

                var showDevice = false;

                // Only one variant per device name should appear. If none is selected, the mg_dL
                // variant is shown; if any is selected, only the selected ones are shown. Example:
                // a device listed as id 3 (mg_dL) and id 4 (mmol_L), with 4 selected, gives cnt 1,
                // so row 3 is hidden and row 4 is shown.
                if (cnt == 0 && glucoseDevice.Unit.Equals(GlucoseUnit.mg_dL.ToString()))
                    showDevice = true;
                else if (cnt > 0)
                {
                    // The current device is shown only if the user has it selected; an unselected
                    // variant stays hidden.
                    var tempDevice = GeneralDeclaration.UserDevicesForCurrentUser.Where(data => data.DeviceId == glucoseDevice.DeviceId && data.IsSelected).FirstOrDefault();
                    if (tempDevice != null)
                        showDevice = true;
                    else
                        showDevice = false;
                }

                // Create StackPanel for each Device class Info-
                stkDeviceInfo = new StackPanel();

                // create a stack panel for Device info
                stkDeviceInfo = CreateDeviceInfoStackPanel(currentUserDevice, glucoseDevice, showRadioButton, showDevice);

                // add Device info stack panel to dynamic class info stack panel
                stkDeviceClassInfo.Children.Add(stkDeviceInfo);
            }
        }

        /// <summary>
        /// Create each stack panel for device info
        /// </summary>
        /// <param name="userDevice"></param>
        /// <param name="device"></param>
        /// <param name="showRadioButton"></param>
        /// <param name="showDevice"></param>
        /// <returns></returns>
        private StackPanel CreateDeviceInfoStackPanel(UserDevices userDevice, Devices device, bool showRadioButton, bool showDevice)
        {
            // create main stackpanel
            StackPanel stkUserDeviceInfo = new StackPanel();
            // Each row is a horizontal panel of checkbox, unit combo and radio button, in that
            // order. checkBox_Click relies on the checkbox coming before the radio button.
            stkUserDeviceInfo.Orientation = Orientation.Horizontal;
            stkUserDeviceInfo.VerticalAlignment = VerticalAlignment.Top;
            stkUserDeviceInfo.Margin = new Thickness(0, 0, 10, 0);

            // Create checkbox
            CheckBox checkBox = new CheckBox();
            checkBox.VerticalAlignment = VerticalAlignment.Center;
            StackPanel stk = new StackPanel();
            stk.Orientation = Orientation.Horizontal;
            checkBox.Margin = new Thickness(0, 0, 7, 0);
            // The device id in Tag is what the handlers convert back to update the shared
            // collections.
            checkBox.Tag = device.DeviceId;
            // The handlers are attached before IsChecked is set, so restoring a selected device
            // raises checkBox_Checked and registers it in selectedDeviceIds and
            // dictionaryComboBox. Setting IsChecked in code does not raise Click.
            checkBox.Checked += new RoutedEventHandler(checkBox_Checked);
            checkBox.Unchecked += new RoutedEventHandler(checkBox_Unchecked);
            checkBox.Click += new RoutedEventHandler(checkBox_Click);

            // A new CheckBox is already unchecked, so setting false here raises no Unchecked
            // event.
            if (userDevice == null)
                checkBox.IsChecked = false;
            else
                checkBox.IsChecked = userDevice.IsSelected;

            // TabIndex is set to the device id, so tab order follows the ids and not the row
            // order.
            checkBox.TabIndex = Convert.ToInt32(device.DeviceId);

            // Add device name
            TextBlock txtblkdevice = new TextBlock();
            txtblkdevice.VerticalAlignment = VerticalAlignment.Center;
            txtblkdevice.MinWidth = 50;
            // DeviceName is used as an application resource key for the visible name. Every
            // glucose DeviceName needs a matching resource, or the ToString call fails.
            txtblkdevice.Text = Application.Current.Resources[device.DeviceName].ToString();
            txtblkdevice.Margin = new Thickness(2);
            txtblkdevice.Style = Application.Current.Resources["TextNormal"] as Style;

            // Add device image
            Image deviceImage = new Image();
            BitmapImage logo = new BitmapImage();
            logo.BeginInit();
            // The image path is built from ImageName plus "_Medium.png" and resolved relative to
            // the application.
            logo.UriSource = new Uri("/Images/Devices/" + device.ImageName + "_Medium.png", UriKind.Relative);
            logo.EndInit();
            deviceImage.Source = logo;
            deviceImage.Height = 38;
            deviceImage.Width = 40;
            deviceImage.Margin = new Thickness(3);

            // The image is wrapped in a Border with no thickness, which adds the vertical margin
            // and pixel snapping.
            Border img = new Border();
            img.Child = deviceImage;
            img.BorderThickness = new Thickness(0, 0, 0, 0);
            img.Margin = new System.Windows.Thickness(0, 2, 0, 2);
            img.SnapsToDevicePixels = true;

            stk.Children.Add(img);
            stk.Children.Add(txtblkdevice);
            // The image and name become the checkbox content, so clicking either one toggles the
            // checkbox.
            checkBox.Content = stk;

            stkUserDeviceInfo.Children.Add(checkBox);

            // Add combobox
            ComboBox cmbDevice = new ComboBox();
            cmbDevice.Style = Application.Current.Resources["PlainComboGlucoSetting"] as Style;
            cmbDevice.HorizontalAlignment = HorizontalAlignment.Right;
            cmbDevice.Margin = new Thickness(2);
            cmbDevice.Tag = device.DeviceId;
            cmbDevice.ItemsSource = null;
            // Each combo lists every glucose unit. Its value is the Unit field and its text is
            // UnitDisplayText.
            cmbDevice.ItemsSource = GeneralMethods.BindGlucoseUnitCombo();
            cmbDevice.DisplayMemberPath = "UnitDisplayText";
            cmbDevice.SelectedValuePath = "Unit";
            cmbDevice.MinWidth = 100;
            // The combo starts on the row device's own unit. The SelectionChanged handler is
            // attached only afterwards, so this first selection does not trigger a device swap.
            cmbDevice.SelectedValue = device.Unit;
            cmbDevice.SelectionChanged += new SelectionChangedEventHandler(deviceUserComboBox_SelectionChanged);
            // Uses the same device-id tab order as the checkbox.
            cmbDevice.TabIndex = Convert.ToInt32(device.DeviceId);

            // Four outcomes: a shown row with a selected record keeps its combo visible; a shown
            // row with an unselected record, or with no record, collapses its combo; a row that is
            // not shown is hidden completely. Stored defaults go into isDefault only for shown
            // rows.
            if (userDevice != null && showDevice)
            {
                if (!userDevice.IsSelected)
                {
                    cmbDevice.Visibility = Visibility.Collapsed;
                }
                if (userDevice.IsDefault)
                {
                    // The Contains check keeps each id in isDefault at most once across reloads of
                    // the same row set.
                    if (!isDefault.Contains(device.DeviceId))
                    {
                        isDefault.Add(device.DeviceId);
                    }
                }
            }
            else if (userDevice == null && showDevice)
            {
                cmbDevice.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Hidden, not Collapsed, so the row still takes its space and still holds its Tag
                // for ChangeGlucoseDevicesByUnit to find and reveal later.
                stkUserDeviceInfo.Visibility = Visibility.Hidden;
            }

            stkUserDeviceInfo.Children.Add(cmbDevice);

            // Add flying stick
            RadioButton rbFlyingStick = new RadioButton();
            rbFlyingStick.VerticalAlignment = VerticalAlignment.Center;
            // Group name is the class id, so the radio buttons of all rows in a class are mutually
            // exclusive. deviceUserRadioButton_Checked converts this name back into the class id.
            rbFlyingStick.GroupName = device.DeviceClassId.ToString();
            rbFlyingStick.Margin = new Thickness(10, 0, 7, 0);
            rbFlyingStick.Tag = device.DeviceId;
            rbFlyingStick.TabIndex = device.DeviceId;
            // Attached before IsChecked is set below, so restoring the stored default raises the
            // handler, which makes that device the only default of its class in isDefault.
            rbFlyingStick.Checked += new RoutedEventHandler(deviceUserRadioButton_Checked);

            // The radio button is visible only when the row is checked and more than one device is
            // selected. userDevice is non-null here, because the checkbox can only be checked when
            // a record exists.
            if (checkBox.IsChecked == true)
            {
                if (showRadioButton)
                {
                    if (userDevice.IsDefault)
                    {
                        rbFlyingStick.IsChecked = true;
                    }
                    rbFlyingStick.Visibility = Visibility.Visible;
                }
                else
                {
                    rbFlyingStick.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                rbFlyingStick.Visibility = Visibility.Collapsed;
            }
            stkUserDeviceInfo.Children.Add(rbFlyingStick);

            // ChangeGlucoseDevicesByUnit finds rows by comparing this Tag with device ids.
            stkUserDeviceInfo.Tag = device.DeviceId;

            return stkUserDeviceInfo;
        }

        #endregion
        #endregion

        #region Save

        /// <summary>
        /// Check validations and Save data to database
        /// </summary>
        /// <param name="showSuccessmsg"></param>
        /// <returns></returns>
        public bool SaveData(bool showSuccessmsg = true)
        {
            // Stays false when validation fails; in that case nothing is sent to the service.
            bool isSaved = false;

            if (ValidateControls())
            {
                #region Get Data To Save

                //Set True in case of insert
                bool isUpdateOfvalueRequired = true;

                #region Duration Settings

                var deviceClassDurationSettings = new List<DeviceClassDurationSettings>();
                // Duration settings are taken as the slider currently holds them.
                deviceClassDurationSettings = timePeriodSlider.GetDeviceClassDurationSettings();

                #endregion

                #region Device Setting
                // Built from selectedDeviceIds, dictionaryComboBox and isDefault, with one record
                // per glucose device.
                var DeviceSelectedUnits = GetUserDevicesToSave();
                #endregion

                #region Glucose Settings

                #region Get Glucose Unit value to Save

                // When the typed bounds equal the stored ones, the stored values in both units are
                // saved unchanged, which avoids round-trip conversion drift.
                isUpdateOfvalueRequired = IsGlucoseSettingsUpdated();

                var glucoseSettings = new GlucoseSettings();
                glucoseSettings = GetGlucoseSettingsToSave(isUpdateOfvalueRequired);

                #endregion

                #endregion

                #endregion

                // Settings, durations and devices are sent in this order as three separate calls.
                patientService.UpdateGlucoseSettings(glucoseSettings);

                patientService.UpdateDeviceDurations(deviceClassDurationSettings);

                patientService.UserDevicesInsertUpdate(DeviceSelectedUnits);
                

                #region Page Refresh
                // With showSuccessmsg false the data is still saved and true is returned, but the
                // header, the global data and this page are not refreshed.
                if (showSuccessmsg)
                {
                    
                    // The header device combo is refilled first, because the SelectedIndex values
                    // below refer to its new items.
                    App.ucHeader.FillUserDeviceCombo();
                    string ImageName;
                    // Indexes 0, 1 and 2 are taken to be the blood pressure, scale and glucose
                    // entries of the refilled header combo. SelectedItem must be a DeviceClasses
                    // item for the Image access to work.
                    switch (GeneralDeclaration.CurrentSelectedDeviceClassName)
                    {
                        case DeviceClassName.BloodPressure:
                            {
                                App.ucHeader.cmbUserDevices.SelectedIndex = 0;
                                ImageName = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");
                                break;
                            }
                        case DeviceClassName.Scale:
                            {
                                App.ucHeader.cmbUserDevices.SelectedIndex = 1;
                                ImageName = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");
                                break;
                            }
                        case DeviceClassName.Glucose:
                            {
                                App.ucHeader.cmbUserDevices.SelectedIndex = 2;
                                ImageName = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");
                                break;
                            }
                        default:
                            {
                                ImageName = "/Images\\noDeviceSelected_medium.png";
                                break;
                            }
                    }
                    App.ShowOkMsg(Application.Current.Resources["SettingsSavedSuccessMessage"].ToString());
                    #endregion 

                    // Reloads settings and devices for all users and then for the current patient,
                    // so that DoPageLoad below rebuilds the rows from the saved state.
                    HelperClass helperClass = new HelperClass();
                    helperClass.SelectSettingsForAllUsers();
                    helperClass.GetUserDevicesForAllUsers();
                    GeneralMethods.GetSettingsAndDevicesForCurrentUser(GeneralDeclaration.currentSelectedPatientId);
                    helperClass.ShowMissingDriverInfo(DeviceClassName.Glucose);
                    DoPageLoad();
                }
                isSaved = true;
            }
            else
            {
                // An empty message means the fields were valid but a selected device had no
                // dictionaryComboBox entry.
                if (string.IsNullOrEmpty(validationMessage))
                    App.ShowWarningMsg(Application.Current.Resources["SelectUserOnDevice"].ToString());
                else
                    App.ShowWarningMsg(validationMessage);
            }
            return isSaved;
        }

        /// <summary>
        /// Check if the values are updated
        /// </summary>
        /// <returns></returns>
        private bool IsGlucoseSettingsUpdated()
        {
            // Compares in the unit currently checked. mmol/L is checked explicitly; any other
            // state is compared as mg/dL. Example: stored mg/dL bounds 70 and 180 with text "70"
            // and "180" returns false, meaning no change.
            if (rdmmol.IsChecked.HasValue && rdmmol.IsChecked.Value)
            {
                // Convert.ToDecimal throws on text that is not numeric; SaveData calls this only
                // after ValidateControls has parsed both boxes.
                if (GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol == Convert.ToDecimal(txtTargetZoneStart.Text)
                    && GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol == Convert.ToDecimal(txtTargetZoneEnd.Text)
                    )
                    return false;
                else
                    return true;
            }
            else if (GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl == Convert.ToDecimal(txtTargetZoneStart.Text)
                && GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl == Convert.ToDecimal(txtTargetZoneEnd.Text)
                )
                return false;
            else
                return true;
        }

        /// <summary>
        /// Get Glucose Setting Details to Save
        /// </summary>
        /// <param name="updateSugarLevelValues"></param>
        /// <returns></returns>
        private GlucoseSettings GetGlucoseSettingsToSave(bool updateSugarLevelValues = true)
        {
            // Starts from a full copy of the stored settings, so ids, dates, the deleted state and
            // revision carry over, and fields not touched below keep their stored values.
            GlucoseSettings glucoseSettings = new GlucoseSettings
            {
                GlucoseSettingID = GeneralDeclaration.GlucoseSettingForCurrentUser.GlucoseSettingID,
                PatientId = GeneralDeclaration.GlucoseSettingForCurrentUser.PatientId,
                TargetStartValue_mgdl = GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl,
                TargetEndValue_mgdl = GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl,
                TargetStartValue_mmol = GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol,
                TargetEndValue_mmol = GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol,
                DisplayUnit = GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit,
                CreatedDate = GeneralDeclaration.GlucoseSettingForCurrentUser.CreatedDate,
                UpdatedDate = GeneralDeclaration.GlucoseSettingForCurrentUser.UpdatedDate,
                DeletedDate = GeneralDeclaration.GlucoseSettingForCurrentUser.DeletedDate,
                IsDeleted = GeneralDeclaration.GlucoseSettingForCurrentUser.IsDeleted,
                Revision = GeneralDeclaration.GlucoseSettingForCurrentUser.Revision
            };

            // Set glucose unit
            if (rdmgdl.IsChecked.HasValue && rdmgdl.IsChecked.Value)
                glucoseSettings.DisplayUnit = GlucoseUnit.mg_dL.ToString();
            // Also a separate check; if neither radio is checked, the stored DisplayUnit is kept.
            if (rdmmol.IsChecked.HasValue && rdmmol.IsChecked.Value)
                glucoseSettings.DisplayUnit = GlucoseUnit.mmol_L.ToString();

            // Defaults to true, which is what AskUserToDiscardChange relies on. Only a bound whose
            // text differs from the stored value in the checked unit is recomputed. Example: mg/dL
            // checked, start changed from 70 to 80: TargetStartValue_mgdl becomes 80 and
            // TargetStartValue_mmol becomes ConvertMGDLtoMMOL(80), while the unchanged end keeps
            // both stored values.
            if (updateSugarLevelValues)
            {
                //Set sugar level according to the glucose unit to save time
                if (rdmgdl.IsChecked.HasValue && rdmgdl.IsChecked.Value)
                {
                    // The typed value is stored as entered in the visible unit, and only the other
                    // unit is derived from it.
                    if (Convert.ToDecimal(txtTargetZoneStart.Text) != GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl)
                    {
                        glucoseSettings.TargetStartValue_mmol = GeneralMethods.ConvertMGDLtoMMOL(HelperMethods.ConvertToDecimal(txtTargetZoneStart.Text));

                        //Save New entered Value in mgdl, Because UI shows mgdl and there may be the case of roundoff
                        glucoseSettings.TargetStartValue_mgdl = HelperMethods.ConvertToDecimal(txtTargetZoneStart.Text);
                    }

                    if (Convert.ToDecimal(txtTargetZoneEnd.Text) != GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl)
                    {
                        glucoseSettings.TargetEndValue_mmol = GeneralMethods.ConvertMGDLtoMMOL(HelperMethods.ConvertToDecimal(txtTargetZoneEnd.Text));

                        //Save New entered Value in mgdl, Because UI shows mgdl and there may be the case of roundoff
                        glucoseSettings.TargetEndValue_mgdl = HelperMethods.ConvertToDecimal(txtTargetZoneEnd.Text);
                    }

                }
                // The mirror case: typed mmol/L values are stored as entered, and the mg/dL values
                // are derived with ConvertMMOLtoMGDL.
                if (rdmmol.IsChecked.HasValue && rdmmol.IsChecked.Value)
                {
                    if (Convert.ToDecimal(txtTargetZoneStart.Text) != GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol)
                    {
                        glucoseSettings.TargetStartValue_mgdl = GeneralMethods.ConvertMMOLtoMGDL(HelperMethods.ConvertToDecimal(txtTargetZoneStart.Text));

                        //Save New entered Value in mmol, Because UI shows mmol and there may be the case of roundoff
                        glucoseSettings.TargetStartValue_mmol = HelperMethods.ConvertToDecimal(txtTargetZoneStart.Text);
                    }

                    if (Convert.ToDecimal(txtTargetZoneEnd.Text) != GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol)
                    {
                        glucoseSettings.TargetEndValue_mgdl = GeneralMethods.ConvertMMOLtoMGDL(HelperMethods.ConvertToDecimal(txtTargetZoneEnd.Text));

                        //Save New entered Value in mmol, Because UI shows mmol and there may be the case of roundoff
                        glucoseSettings.TargetEndValue_mmol = HelperMethods.ConvertToDecimal(txtTargetZoneEnd.Text);
                    }
                }
            }

            // Returns a new object; GeneralDeclaration.GlucoseSettingForCurrentUser itself is left
            // unchanged here.
            return glucoseSettings;
        }

        /// <summary>
        /// Validate Glucose Setting and Device Settings
        /// </summary>
        /// <returns></returns>
        private bool ValidateControls()
        {
            // Reset on every call, so SaveData never shows a message from an earlier attempt.
            validationMessage = string.Empty;
            // A missing unit is reported only when both radio buttons are explicitly false; a null
            // IsChecked does not count as missing.
            if ((rdmgdl.IsChecked.HasValue && !rdmgdl.IsChecked.Value) && (rdmmol.IsChecked.HasValue && !rdmmol.IsChecked.Value))
            {
                validationMessage = validationMessage + "\n" + txtblkGlucoseUnit.Text;
            }

            // The null checks come before any Text access. Text that is only spaces counts as
            // empty.
            if (txtTargetZoneStart == null || txtTargetZoneStart.Text.Trim().Equals(string.Empty) || txtTargetZoneEnd == null || txtTargetZoneEnd.Text.Trim().Equals(string.Empty))
                validationMessage = validationMessage + "\n" + txtblkTargetZone.Text;

            // Every missing-field name gathered above is put after the FieldsRequired text on its
            // own line.
            if (!validationMessage.Trim().Equals(string.Empty))
            {
                validationMessage = Application.Current.Resources["FieldsRequired"] + validationMessage + "\n";
                return false;
            }
            else
            {
                double result = 0;
                // The same result variable serves both parses; only whether each parse succeeds
                // matters.
                if (double.TryParse(txtTargetZoneStart.Text, out result) && double.TryParse(txtTargetZoneEnd.Text, out result))
                {
                    // Example: start 200 and end 100 fail here with InvalidTargetZone before the
                    // range check is reached. Equal bounds pass.
                    if (Convert.ToDecimal(txtTargetZoneStart.Text) > Convert.ToDecimal(txtTargetZoneEnd.Text))
                    {
                        validationMessage = Application.Current.Resources["InvalidTargetZone"] + validationMessage + "\n";
                        return false;
                    }
                    if (rdmgdl.IsChecked.HasValue && rdmgdl.IsChecked.Value)
                    {
                        // mg/dL bounds must be within 20–630, both ends included. Example: 15
                        // fails and 20 passes.
                        if (Convert.ToDouble(txtTargetZoneStart.Text) < 20 || Convert.ToDouble(txtTargetZoneStart.Text) > 630 || Convert.ToDouble(txtTargetZoneEnd.Text) < 20 || Convert.ToDouble(txtTargetZoneEnd.Text) > 630)
                        {
                            validationMessage = validationMessage + Application.Current.Resources["ValidValue"] + "\n" + txtblkTargetZone.Text + " : " + Application.Current.Resources["validSugarmgdlRange"];
                            return false;
                        }
                    }
                    else
                    {
                        // The mmol/L range is 1.1–35, both ends included. This branch also handles
                        // any state where mg/dL is not checked.
                        if (Convert.ToDouble(txtTargetZoneStart.Text) < 1.1 || Convert.ToDouble(txtTargetZoneStart.Text) > 35 || Convert.ToDouble(txtTargetZoneEnd.Text) < 1.1 || Convert.ToDouble(txtTargetZoneEnd.Text) > 35)
                        {
                            validationMessage = validationMessage + Application.Current.Resources["ValidValue"] + "\n" + txtblkTargetZone.Text + " : " + Application.Current.Resources["validSugarmmolRange"];
                            return false;
                        }
                    }
                }
                else
                {
                    // Reached when either box fails to parse as a number.
                    validationMessage = Application.Current.Resources["ValidValue"] + validationMessage + "\n" + txtblkTargetZone.Text;
                    return false;
                }

                // A checked device without a dictionaryComboBox entry fails validation without
                // setting a message, so SaveData falls back to the SelectUserOnDevice warning.
                foreach (var deviceId in selectedDeviceIds)
                {
                    if (!dictionaryComboBox.ContainsKey(deviceId))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Get user device details to save
        /// </summary>
        /// <returns></returns>
        private List<UserDevices> GetUserDevicesToSave()
        {
            // Replaces the service created in DoPageLoad; SaveData uses this instance for its
            // update calls.
            patientService = new PatientService();

            List<Devices> devices = GeneralDeclaration.AllDevices.Where(device => device.DeviceClassId == Convert.ToInt32(DeviceClassName.Glucose)).ToList();
            List<UserDevices> selecteduserDevices = new List<UserDevices>();

            // Returns a record for every glucose device, unselected ones included, so that
            // deselected devices are saved as not selected.
            foreach (Devices device in devices)
            {
                var userDevice = new UserDevices();
                userDevice.PatientId = GeneralDeclaration.currentSelectedPatientId;
                // A device counts as selected only when it is both checked and has a
                // dictionaryComboBox entry. Its UserOnDevice is then the stored value, 1 as set by
                // checkBox_Checked.
                if (dictionaryComboBox.ContainsKey(device.DeviceId) && selectedDeviceIds.Contains(device.DeviceId))
                {
                    userDevice.UserOnDevice = dictionaryComboBox[device.DeviceId];
                    userDevice.IsSelected = true;
                    if (isDefault.Contains(device.DeviceId)) userDevice.IsDefault = true; else userDevice.IsDefault = false;
                }
                else
                {
                    // Unselected devices are saved with no default and UserOnDevice 0.
                    userDevice.IsSelected = false;
                    userDevice.IsDefault = false;
                    userDevice.UserOnDevice = 0;
                }

                userDevice.DeviceId = device.DeviceId;
                // UpdatedDate uses local time and Revision is reset to 0 for every record.
                userDevice.UpdatedDate = DateTime.Now;
                userDevice.Revision = 0;
                selecteduserDevices.Add(userDevice);
            }
            return selecteduserDevices;
        }

        /// <summary>
        /// Check if glucose settings or device settings are changed and ask user to save changes
        /// </summary>
        /// <param name="showConfirmationMsg"></param>
        /// <returns></returns>
        public bool AskUserToDiscardChange(bool showConfirmationMsg)
        {
            // Only the glucose class's stored durations are compared against the slider's current
            // values.
            var currentDeviceClassId = Convert.ToInt16(DeviceClassName.Glucose);
            var durationSettingsOld = new List<DeviceClassDurationSettings>();
            durationSettingsOld = GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.DeviceClassId == currentDeviceClassId).ToList();

            // CheckIfGlucoseSettingChanged receives the stored selected glucose devices, the
            // selected records built from the controls, selectedDeviceIds, the slider and stored
            // durations, and the glucose settings built from the controls. A true result means
            // something differs.
            if (HelperMethods.CheckIfGlucoseSettingChanged(GeneralDeclaration.UserDevicesForCurrentUser.Where(ud => ud.IsSelected && ud.DeviceClassId == Convert.ToInt32(DeviceClassName.Glucose)).ToList()
                , GetUserDevicesToSave().Where(ud => ud.IsSelected == true).ToList(), selectedDeviceIds, timePeriodSlider.GetDeviceClassDurationSettings()
                , durationSettingsOld, GetGlucoseSettingsToSave()))
            {
                // With confirmation, answering No returns false and Yes returns true. Without
                // confirmation, any change returns false at once. No change returns true.
                if (showConfirmationMsg)
                {
                    // This local variable shadows the validationMessage field, so the field is
                    // left untouched.
                    string validationMessage = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                    // The [val] placeholder is removed and [val1] becomes a line break.
                    validationMessage = validationMessage.Replace("[val]", string.Empty);
                    validationMessage = validationMessage.Replace("[val1]", "\n");
                    var rs = App.ShowYesNoMsg(validationMessage, string.Empty);
                    if (!rs)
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

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Function to change glucose devices based on selected unit
        /// </summary>
        /// <param name="cmbSelectedGlucoseUnit"></param>
        private void ChangeGlucoseDevicesByUnit(ComboBox cmbSelectedGlucoseUnit)
        {
            // Switches a device from its current row to the row of the same-named device in
            // another unit. The combo's Tag gives the row to hide, and the first other device with
            // the same DeviceName is the row to show. With no such device, FirstOrDefault yields
            // 0, and no row is found for it.
            if (stkGlucoseDeviceClassInfo != null)
            {
                bool isChecked = false;
                RadioButton rbDefaultDevice = null;

                var deviceIdToHide = cmbSelectedGlucoseUnit.Tag.ToString();
                var deviceName = GeneralDeclaration.AllDevices.Where(data => data.DeviceId == Convert.ToInt32(deviceIdToHide)).Select(data => data.DeviceName).FirstOrDefault();
                string deviceIdToShow = GeneralDeclaration.AllDevices.Where(data => data.DeviceName == deviceName && data.DeviceId != Convert.ToInt32(deviceIdToHide)).Select(data => data.DeviceId).FirstOrDefault().ToString();

                // Rows are matched by their Tag, the device id set in CreateDeviceInfoStackPanel.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(stkGlucoseDeviceClassInfo); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(stkGlucoseDeviceClassInfo, i);
                    StackPanel stk = child as StackPanel;

                    if (stk != null)
                    {
                        if (stk.Tag != null)
                        {
                            if (stk.Tag.ToString().Equals(deviceIdToHide))
                            {
                                // The row is hidden before checkBox_Click runs, so that call's
                                // count of checked boxes in visible rows already leaves this row
                                // out.
                                stk.Visibility = Visibility.Hidden;
                                for (int j = 0; j < VisualTreeHelper.GetChildrenCount(stk); j++)
                                {
                                    DependencyObject childUD = VisualTreeHelper.GetChild(stk, j);
                                    RadioButton rbFlyingStick = childUD as RadioButton;
                                    if (rbFlyingStick != null)
                                    {
                                        // Records whether the row being hidden was the default, so
                                        // the default can move to the new row after the loop.
                                        if (rbFlyingStick.IsChecked == true)
                                            isChecked = true;
                                    }

                                    CheckBox chkBox = childUD as CheckBox;
                                    if (chkBox != null)
                                    {
                                        // Unchecking raises checkBox_Unchecked, which removes the
                                        // id from the collections. The manual checkBox_Click then
                                        // updates combos, radio buttons and isDefault; its null
                                        // args keep the driver notice from appearing.
                                        chkBox.IsChecked = false;
                                        checkBox_Click(chkBox, null);
                                    }
                                }
                            }
                            if (stk.Tag.ToString().Equals(deviceIdToShow))
                            {
                                stk.Visibility = Visibility.Visible;
                                for (int j = 0; j < VisualTreeHelper.GetChildrenCount(stk); j++)
                                {
                                    DependencyObject childUD = VisualTreeHelper.GetChild(stk, j);
                                    CheckBox chkBox = childUD as CheckBox;
                                    if (chkBox != null)
                                    {
                                        // Checking raises checkBox_Checked, which adds the id.
                                        // checkBox_Click runs before the radio button is examined,
                                        // because it sets that radio button's visibility.
                                        chkBox.IsChecked = true;
                                        checkBox_Click(chkBox, null);
                                    }
                                    RadioButton rbFlyingStick = childUD as RadioButton;
                                    if (rbFlyingStick != null)
                                    {
                                        // Only a visible radio button can take over as default,
                                        // which requires more than one checked device.
                                        if (rbFlyingStick.Visibility == System.Windows.Visibility.Visible)
                                            rbDefaultDevice = rbFlyingStick;
                                    }
                                }
                            }
                        }
                    }
                }

                // Checking the new row's radio button raises deviceUserRadioButton_Checked, which
                // makes the new device the only default of its class.
                if (rbDefaultDevice != null && isChecked)
                    rbDefaultDevice.IsChecked = true;
            }
        }

        /// <summary>
        /// Invokes while checkbox is unchecked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // The flag marks the page as changed only after loading has finished.
            if (pageLoadComplete)
                GeneralDeclaration.isDeviceCheckboxChangeChange = true;

            var checkBox = sender as CheckBox;
            // Remove does nothing when the id is absent.
            selectedDeviceIds.Remove(Convert.ToInt32(checkBox.Tag));

            // Without this removal the unchecked device would keep its UserOnDevice entry.
            if (dictionaryComboBox.ContainsKey(Convert.ToInt32(checkBox.Tag)))
            {
                dictionaryComboBox.Remove(Convert.ToInt32(checkBox.Tag));
            }
        }

        /// <summary>
        /// Invokes while checkbox is Checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            // Same rule as in checkBox_Unchecked: changes are flagged only after the page has
            // loaded.
            if (pageLoadComplete)
                GeneralDeclaration.isDeviceCheckboxChangeChange = true;

            var checkBox = sender as CheckBox;
            // Convert.ToInt32 reads back the device id boxed in Tag.
            int deviceID = Convert.ToInt32(checkBox.Tag);
            if (!selectedDeviceIds.Contains(deviceID))
                selectedDeviceIds.Add(deviceID);

            // New entries start at 1, and an existing entry keeps its value.
            if (!dictionaryComboBox.ContainsKey(deviceID))
                dictionaryComboBox.Add(deviceID, 1);
        }

        /// <summary>
        /// Invokes while checkbox is Clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox_Click(object sender, RoutedEventArgs e)
        {
            // Runs on user clicks and on manual calls from ChangeGlucoseDevicesByUnit. sender must
            // be a CheckBox inside a row, or currentStackPanel stays null and the loops below
            // fail.
            CheckBox currentCheckBox = null;
            StackPanel currentStackPanel = null;
            if (sender.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
            {
                currentCheckBox = sender as CheckBox;
                // The checkbox's parent is its row, and the row's parent is the panel that holds
                // every row.
                currentStackPanel = (StackPanel)((CheckBox)sender).Parent;
            }

            //to enable/disable unit dropdown
            foreach (var item in currentStackPanel.Children)
            {
                if (item.GetType().FullName.Equals("System.Windows.Controls.ComboBox"))
                {
                    var comboObject = item as ComboBox;
                    // A checked row shows and enables its combo. An unchecked row collapses and
                    // disables it and drops its dictionaryComboBox entry.
                    if (currentCheckBox.IsChecked == true)
                    {
                        comboObject.IsEnabled = true;
                        comboObject.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        dictionaryComboBox.Remove(Convert.ToInt32(comboObject.Tag));
                        comboObject.Visibility = Visibility.Collapsed;
                        comboObject.IsEnabled = false;
                    }
                }
            }
            //Count of check boxes which are checked
            int chkCountBytype = 0;
            StackPanel mainStackPanelObject = currentStackPanel.Parent as StackPanel;
            // Counts checked boxes only in visible rows, so hidden variant rows do not affect the
            // count.
            foreach (var stkObject in mainStackPanelObject.Children)
            {
                StackPanel stk = (StackPanel)stkObject;

                foreach (var childObj in stk.Children)
                {
                    //Get child control of user control
                    var cntrl = childObj;

                    if (stk.Visibility == Visibility.Visible)
                        if (cntrl.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            var chk = cntrl as CheckBox;
                            if (chk.IsChecked.HasValue && chk.IsChecked.Value)
                            {
                                chkCountBytype = chkCountBytype + 1;
                            }
                        }
                }
            }
            // When exactly one visible box is checked, every checked box's id is moved to the end
            // of isDefault. It is removed first, so the id appears only once.
            if (chkCountBytype == 1)
            {
                foreach (var stkObject in mainStackPanelObject.Children)
                {
                    StackPanel stk = (StackPanel)stkObject;

                    foreach (var childObj in stk.Children)
                    {
                        //Get child control of user control
                        var cntrl = childObj;

                        if (cntrl.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            var chk = cntrl as CheckBox;
                            if (chk.IsChecked.HasValue && chk.IsChecked.Value)
                            {
                                if (isDefault.Contains(Convert.ToInt32(chk.Tag)))
                                {
                                    isDefault.Remove(Convert.ToInt32(chk.Tag));
                                }
                                isDefault.Add(Convert.ToInt32(chk.Tag));
                            }
                        }
                    }
                }
            }

            //if more one selected then show Flyingstick, else hide flyingstick

            if (chkCountBytype > 1)
            {
                var isCheckedCurrently = false;
                foreach (var stkObject in mainStackPanelObject.Children)
                {
                    StackPanel stk = (StackPanel)stkObject;

                    foreach (var childObj in stk.Children)
                    {
                        var cntrl = childObj;

                        if (cntrl.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            var chk = cntrl as CheckBox;
                            if (chk.IsChecked.HasValue && chk.IsChecked.Value)
                            {
                                isCheckedCurrently = true;
                            }
                            else
                            {
                                // Unchecked devices lose default status, so a deselected device
                                // cannot be saved as the default.
                                if (isDefault.Contains(Convert.ToInt32(chk.Tag)))
                                {
                                    isDefault.Remove(Convert.ToInt32(chk.Tag));
                                }
                                isCheckedCurrently = false;
                            }
                        }

                        if (cntrl.GetType().FullName.Equals("System.Windows.Controls.RadioButton"))
                        {
                            if (isCheckedCurrently)
                            {
                                var rad = cntrl as RadioButton;
                                rad.Visibility = Visibility.Visible;
                                // A checked radio button in a visible row is run through the radio
                                // handler again, so isDefault again names that device as the
                                // default of its class.
                                if (rad.IsChecked == true && stk.Visibility == Visibility.Visible)
                                    deviceUserRadioButton_Checked(rad, e);
                            }
                            else
                            {
                                var rad = cntrl as RadioButton;
                                // Radio buttons whose GroupName is "GlucoseMeasureUnit" are left
                                // as they are; the others collapse.
                                if (rad.GroupName != "GlucoseMeasureUnit")
                                {
                                    rad.Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // With zero or one checked device no default choice is needed, so every radio
                // button except those in "GlucoseMeasureUnit" is collapsed.
                foreach (var stkObject in mainStackPanelObject.Children)
                {
                    StackPanel stk = (StackPanel)stkObject;

                    foreach (var childObj in stk.Children)
                    {
                        var cntrl = childObj;

                        if (cntrl.GetType().FullName.Equals("System.Windows.Controls.RadioButton"))
                        {
                            var rad = cntrl as RadioButton;
                            if (rad.GroupName != "GlucoseMeasureUnit")
                            {
                                rad.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                }
            }

            //When user checks for a new device, we have to inform the user to install the driver, to communicate with device
            if (e != null && currentCheckBox.IsChecked.Value)
            {
                int deviceId = Convert.ToInt32(currentCheckBox.Tag);
                // For device ids 8 and 12, ShowMissingDriverInfoOnCheckChange runs for the glucose
                // class.
                if (deviceId == 8 || deviceId == 12)
                {
                    HelperClass changeDriverStatus = new HelperClass();
                    changeDriverStatus.ShowMissingDriverInfoOnCheckChange(DeviceClassName.Glucose);
                }
            }
        }

        /// <summary>
        /// Invokes while device unit changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deviceUserComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change from the user swaps in the same-named device row for the chosen unit, and
            // then restores this combo's previous item. Example: the mg/dL row's combo set to
            // mmol/L hides and unchecks the mg/dL row, shows and checks the mmol/L row, and sets
            // the mg/dL combo back to mg/dL.
            if (isComboSelectionChanged)
            {
                var selectedObject = sender as ComboBox;
                if (selectedObject.SelectedValue != null)
                {
                    GeneralDeclaration.isDeviceComboSelectionChange = true;
                    ChangeGlucoseDevicesByUnit(sender as ComboBox);
                }

                // Setting SelectedItem raises SelectionChanged again at once. With the guard
                // false, that nested call skips the body and only sets the guard back to true.
                isComboSelectionChanged = false;
                // RemovedItems[0] is the item selected before this change, so each row's combo
                // keeps showing its own device's unit.
                selectedObject.SelectedItem = e.RemovedItems[0];
            }
            // Resets the guard whichever path ran, so the next user change is handled.
            isComboSelectionChanged = true;
            e.Handled = true;
        }
        
        /// <summary>
        /// Invokes while GlucoseUnit Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdmgdl_Checked(object sender, RoutedEventArgs e)
        {
            // Update Glucose display unit
            txtblkUnitValue.Text = GlucoseUnit.mg_dL.ToString().Replace("_", "/");

            // Update display sugar levels
            txtTargetZoneStart.Text = Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl).ToString("N0", GeneralDeclaration.CurrentAppCultureInfo);
            // Whole-number mg/dL display, the same N0 format FillGlucoseSettings uses.
            txtTargetZoneEnd.Text = Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl).ToString("N0", GeneralDeclaration.CurrentAppCultureInfo);
        }

        /// <summary>
        /// Invokes while Glucose unit changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdmmol_Checked(object sender, RoutedEventArgs e)
        {
            // Label becomes "mmol/L". The bounds below are shown with one decimal place (N1).
            txtblkUnitValue.Text = GlucoseUnit.mmol_L.ToString().Replace("_", "/");

            // Update display sugar levels
            txtTargetZoneStart.Text = Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
            txtTargetZoneEnd.Text = Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
        }

        /// <summary>
        /// Invokes while device radio button checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deviceUserRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The group name holds the device class id, so Convert.ToInt16 reads it back. Every
            // device of that class is removed from isDefault, and then this radio's device is
            // added, which leaves one default for the class.
            var rdBtnSelected = sender as RadioButton;
            var currentDeviceClassId = Convert.ToInt16(rdBtnSelected.GroupName);
            var allDevices = GeneralDeclaration.AllDevices.Where(device => device.DeviceClassId == currentDeviceClassId).Select(device => device.DeviceId).ToList();
            foreach (var deviceID in allDevices)
            {
                if (isDefault.Contains(deviceID))
                {
                    isDefault.Remove(deviceID);
                }
            }
            isDefault.Add(Convert.ToInt16(rdBtnSelected.Tag));
        }

        #region Button Events

        #region btnSave click
        /// <summary>
        /// Invoked when Save button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves with the success message, which also refreshes the header, the global data and
            // this page.
            SaveData();
        }
        #endregion

        #region btnReset click
        /// <summary>
        /// Invoked when Reset button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // App.CheckForChanges decides whether the edits may be discarded. Reloading refills
            // every control and rebuilds the rows from the stored data.
            var discard = App.CheckForChanges(true);
            if (discard)
                DoPageLoad();
        }
        #endregion

        #region btnRestoreDefault click
        /// <summary>
        /// Invoked when Default button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnRestoreDefault_Click(object sender, RoutedEventArgs e)
        {
            var result = false;
            // Show message before Resetting Defaults
            result = App.ShowYesNoMsg(Application.Current.Resources["AskForResetGlucoseSettings"].ToString(), "");
            if (result)
            {
                // Reset to default
                HelperClass helperClass = new HelperClass();
                // Resets the stored glucose settings for the current patient, then reloads that
                // patient's settings and devices, so the refill below shows the defaults.
                helperClass.ResetDefaultSettings(GeneralDeclaration.currentSelectedPatientId, ResetSettings.GlucoseSettings);
                GeneralMethods.GetSettingsAndDevicesForCurrentUser(GeneralDeclaration.currentSelectedPatientId);
                // Refills the unit, target zone and slider; the device rows are not rebuilt here.
                FillGlucoseSettings();
                timePeriodSlider.DoPageLoad();

                App.ShowOkMsg(Application.Current.Resources["GlucoseSettingRestoreSuccess"].ToString());
            }
        }
        #endregion

        #region Prevent textbox characters based on glucose units
        /// <summary>
        /// Prevent text entry on target ranges
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTargetZone_KeyDown(object sender, KeyEventArgs e)
        {
            // Key filtering is delegated to ValidNumbers when mg/dL is checked and to ValidDecimal
            // otherwise. This lines up with FillGlucoseSettings, which shows mg/dL with N0 and
            // mmol/L with N1.
            if (rdmgdl.IsChecked.HasValue && rdmgdl.IsChecked.Value)
            {
                Client.HelperClasses.GeneralValidations.ValidNumbers(sender, e);
            }
            else
            {
                Client.HelperClasses.GeneralValidations.ValidDecimal(sender, e);
            }
        }

        private void txtTargetZone_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text is rejected whenever AreAllValidChars returns false. This covers text
            // input that the KeyDown filter does not see.
            e.Handled = !Client.HelperClasses.GeneralValidations.AreAllValidChars(e.Text);
        }
        #endregion

        #endregion

        #endregion
    }
}
