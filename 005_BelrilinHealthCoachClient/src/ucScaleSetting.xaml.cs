/*
 * Builds the scale part of the device settings and saves it for the current patient. Each scale
 * device gets one row with a selection check box, a combo for the user number on the device, and a
 * radio button that marks the default scale. DoPageLoad clears three shared collections and
 * rebuilds the rows from the global device lists. From then on the event handlers keep those
 * collections in step with the controls: selectedDeviceIds holds the checked devices,
 * dictionaryComboBox maps each device to its chosen user number, and isDefault holds the default
 * devices. SaveData checks these collections, turns them into one record per scale device through
 * GetUserDevicesToSave, and sends the records to the patient service. The handlers find sibling
 * controls by walking a row's StackPanel and match them by the DeviceId stored in Tag, so they
 * depend on the row layout built in CreateDeviceInfoStackPanel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using Devices = Belrilin.HealthCoach.Core.Entity.Devices;

namespace Belrilin.HealthCoach.Client
{
    public partial class ucScaleSetting : UserControl
    {
        /// <summary>
        /// Device ids whose check box is checked. checkBox_Checked adds to it, including while rows
        /// are being built, and checkBox_Unchecked removes from it; ValidateControls and
        /// GetUserDevicesToSave read it.
        /// </summary>
        readonly List<int> selectedDeviceIds = new List<int>();
        /// <summary>
        /// Device ids marked as the default scale. Each Add is guarded by a Contains or a prior
        /// Remove, so an id appears at most once.
        /// </summary>
        readonly List<int> isDefault = new List<int>();
        /// <summary>
        /// Maps a DeviceId to the user number chosen in that device's combo. A device is saved as
        /// selected only when it is in both this map and selectedDeviceIds.
        /// </summary>
        readonly IDictionary<int, int> dictionaryComboBox = new Dictionary<int, int>();
        PatientService patientService;
        StackPanel stkDeviceInfo;
        /// <summary>
        /// While true, check box changes set the global isDeviceCheckboxChangeChange flag; while
        /// false, check box events raise no change flag. Nothing in this class assigns it.
        /// </summary>
        public bool pageLoadComplete;

        public ucScaleSetting()
        {
            InitializeComponent();
            this.Loaded += ucScaleSetting_Loaded;
        }

        void ucScaleSetting_Loaded(object sender, RoutedEventArgs e)
        {
            // Rebuilds only when the scale settings item is current or the profile tab at index 2
            // is showing; in either case the control registers itself in App.scaleSettings.
            if (GeneralDeclaration.currentSelectedSettingsItem == SettingsComboItems.ScaleSetting)
                DoPageLoad();
            else if (App.profileTabControl.tbUserProfileMainControl.SelectedIndex == 2)
                DoPageLoad();

            if (sender != null)
                App.scaleSettings = sender as ucScaleSetting;
        }

        public void DoPageLoad()
        {

            // Clearing must happen before FillDeviceClassInfo, because building the rows raises
            // Checked and SelectionChanged, and those handlers refill the collections from the
            // stored records.
            selectedDeviceIds.Clear();
            isDefault.Clear();
            dictionaryComboBox.Clear();

            patientService = new PatientService();

            StackPanel stkDeviceClassInfo = new StackPanel();
            
            // Rows always go into the stkScaleDeviceClassInfo panel from the XAML; the freshly
            // created StackPanel is replaced straight away.
            stkDeviceClassInfo = stkScaleDeviceClassInfo;

            FillDeviceClassInfo(stkDeviceClassInfo);
            App.SetCurrentPage(PageType.UserControl, this);

        }


        private void FillDeviceClassInfo(StackPanel stkDeviceClassInfo)
        {
            stkDeviceClassInfo.Children.Clear();

            bool hasMultiUserDevicesSelected;

            // Scale devices are those whose DeviceClassId equals the Scale enum value; every other
            // class is ignored on this page.
            var scaleDevices = GeneralDeclaration.AllDevices.Where(device => device.DeviceClassId == Convert.ToInt32(DeviceClassName.Scale)).ToList();
            foreach (var scaleDevice in scaleDevices)
            {

                // Null when the current user has no stored record for this device; the row builder
                // then treats the device as unchecked with a hidden combo.
                var userDevice = GeneralDeclaration.UserDevicesForCurrentUser.Where(device => device.DeviceId == scaleDevice.DeviceId).FirstOrDefault();

                // Counts the current user's selected records whose device belongs to this scale's
                // class. The count depends only on the class, so every scale row gets the same
                // value; a count above one means the default radio buttons are shown.
                var joinedUserdevice = (from device in GeneralDeclaration.UserDevicesForCurrentUser
                                        join devices1 in GeneralDeclaration.AllDevices on device.DeviceId equals devices1.DeviceId
                                        select new { device, devices1 }).Where(a => a.device.IsSelected == true
                                                             && a.devices1.DeviceClassId == scaleDevice.DeviceClassId).Select(a => a.device).Count();

                hasMultiUserDevicesSelected = joinedUserdevice > 1 ? true : false;


                stkDeviceInfo = new StackPanel();

                //Create StackPnale with device info
                stkDeviceInfo = CreateDeviceInfoStackPanel(userDevice, scaleDevice, hasMultiUserDevicesSelected);

                stkDeviceClassInfo.Children.Add(stkDeviceInfo);



            }
        }

        /// <summary>
        /// Builds one horizontal row in a fixed order: check box (its content is the image and
        /// name), user combo, hint label, default radio button. checkBox_Click and
        /// ShowHideLabelFromStackPanel rely on this order and on every control carrying the
        /// DeviceId in Tag. The visible flag says whether more than one scale is selected.
        /// </summary>
        private StackPanel CreateDeviceInfoStackPanel(UserDevices userDevice, Devices device, bool visible)
        {
                //Create StackPanel horizontal for each device i.e Checkbox , image , Text block Device name
                StackPanel stkCheckBoxandDeviceImageInfo = new StackPanel();
                stkCheckBoxandDeviceImageInfo.Orientation = Orientation.Horizontal;
                stkCheckBoxandDeviceImageInfo.VerticalAlignment = VerticalAlignment.Top;
                stkCheckBoxandDeviceImageInfo.Margin = new Thickness(0, 0, 10, 0);

                //For Device Device lable and Image create  another stackpanel horozontal in one corner stack panel.
                CheckBox chkScaleDevice = new CheckBox();
                chkScaleDevice.VerticalAlignment = VerticalAlignment.Center;

                StackPanel stkDeviceImageName = new StackPanel();
                stkDeviceImageName.Orientation = Orientation.Horizontal;


                //Setting attributes
                chkScaleDevice.Margin = new Thickness(0, 0, 7, 0);
                chkScaleDevice.Tag = device.DeviceId;

                // The handlers are attached before IsChecked is assigned, so a stored selected
                // record raises Checked during the build and adds the device to selectedDeviceIds.
                chkScaleDevice.Checked += new RoutedEventHandler(checkBox_Checked);
                chkScaleDevice.Unchecked += new RoutedEventHandler(checkBox_Unchecked);
                chkScaleDevice.Click += checkBox_Click;


                // if no record exist for device in database , assign the false else assign the value
                if (userDevice == null)
                    chkScaleDevice.IsChecked = false;
                else
                    chkScaleDevice.IsChecked = userDevice.IsSelected;


                chkScaleDevice.TabIndex = Convert.ToInt32(device.DeviceId);

                // Setting device label
                TextBlock tblDeviceName = new TextBlock();
                tblDeviceName.VerticalAlignment = VerticalAlignment.Center;
                tblDeviceName.MinWidth = 50;
                // DeviceName is used as a key into the application resources, so the row shows the
                // resource text rather than the raw name.
                tblDeviceName.Text = Application.Current.Resources[device.DeviceName].ToString();
                tblDeviceName.Margin = new Thickness(2);
                tblDeviceName.Style = Application.Current.Resources["TextNormal"] as Style;


                //Setting device Image
                Image deviceImage = new Image();
                var bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                bitmapImage.BeginInit();
                // For example, an ImageName of abc resolves to /Images/Devices/abc_Medium.png.
                bitmapImage.UriSource = new Uri("/Images/Devices/" + device.ImageName + "_Medium.png", UriKind.Relative);
                bitmapImage.EndInit();
                deviceImage.Source = bitmapImage;


                deviceImage.Height = 38;
                deviceImage.Width = 40;
                deviceImage.Margin = new Thickness(3);

                Border border = new Border();
                border.Child = deviceImage;
                border.BorderThickness = new Thickness(0);
                border.Margin = new Thickness(0, 2, 0, 2);
                border.SnapsToDevicePixels = true;

                stkDeviceImageName.Children.Add(border);
                stkDeviceImageName.Children.Add(tblDeviceName);

                chkScaleDevice.Content = stkDeviceImageName;

                //Adding device checkbox to StackPanel
                stkCheckBoxandDeviceImageInfo.Children.Add(chkScaleDevice);



                // Adding user Dropdown to device

                ComboBox deviceUserComboBox = new ComboBox();

                deviceUserComboBox.Style = Application.Current.Resources["PlainCombo"] as Style;

                deviceUserComboBox.HorizontalAlignment = HorizontalAlignment.Right;
                deviceUserComboBox.Margin = new Thickness(2);
                deviceUserComboBox.Tag = device.DeviceId;
                deviceUserComboBox.ItemsSource = null;
                // GeneralMethods.BindCombo builds the items from NoOfUserSupported; each item
                // shows UserOnDeviceDisplayText and yields UserOnDevice as its value.
                deviceUserComboBox.ItemsSource = GeneralMethods.BindCombo(device.NoOfUserSupported,
                                                                        Application.Current.Resources["TabControl_TB_User"].ToString(), 
                                                                        device.DeviceName);
                deviceUserComboBox.DisplayMemberPath = "UserOnDeviceDisplayText";
                deviceUserComboBox.SelectedValuePath = "UserOnDevice";
                deviceUserComboBox.MinWidth = 330;
                deviceUserComboBox.SelectionChanged += deviceUserComboBox_SelectionChanged;
                deviceUserComboBox.IsVisibleChanged += deviceUserComboBox_IsVisibleChanged;

               if (userDevice != null)
                {
                    // Qualifies when the stored user number is non-zero or missing, or the device
                    // is the BM65. Both additions below only happen while the key is absent, so
                    // each qualifying record adds one entry, whether selected or not. A null
                    // UserOnDevice is boxed to null and Convert.ToInt32 turns that into 0, so it
                    // is stored as user 0.
                    if (userDevice.UserOnDevice != 0 || userDevice.UserOnDevice == null || device.DeviceName == Belrilin.HealthCoach.Core.Enums.Devices.BM65.ToString())
                    {
                          if ( userDevice.IsSelected)
                          {
                            if (!dictionaryComboBox.ContainsKey(Convert.ToInt32(deviceUserComboBox.Tag)))
                            {
                                dictionaryComboBox.Add(Convert.ToInt32(deviceUserComboBox.Tag), Convert.ToInt32(userDevice.UserOnDevice));
                            }
                         }                            

                          if (!dictionaryComboBox.ContainsKey(Convert.ToInt32(deviceUserComboBox.Tag)))
                           {
                            dictionaryComboBox.Add(Convert.ToInt32(deviceUserComboBox.Tag), Convert.ToInt32(userDevice.UserOnDevice));
                           }
               
                    }

                    if (userDevice.UserOnDevice != null)
                    {
                        // Assigning SelectedValue can raise SelectionChanged, whose handler writes
                        // the same value into dictionaryComboBox. The combo has no parent yet, and
                        // ShowHideLabelFromStackPanel handles that.
                        deviceUserComboBox.SelectedValue = userDevice.UserOnDevice;
                    }
                        // The combo can be used and is shown only when the stored record is
                        // selected.
                        deviceUserComboBox.IsEnabled = userDevice.IsSelected;

                    if (userDevice.IsSelected == false)
                    {
                        deviceUserComboBox.Visibility = Visibility.Hidden;
                    }                 
 
                    // Carries the stored default flag into isDefault, so saving without touching
                    // the radios keeps it.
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
                    // With no stored record the combo stays hidden and disabled until the check
                    // box is clicked.
                    deviceUserComboBox.IsEnabled = false;
                    deviceUserComboBox.Visibility = Visibility.Hidden;
                }

                deviceUserComboBox.TabIndex = Convert.ToInt32(device.DeviceId);


                //Add device User combo to StackPanel
                stkCheckBoxandDeviceImageInfo.Children.Add(deviceUserComboBox);

                TextBlock tblUserLabel = new TextBlock();
                // This shares the combo's boxed DeviceId object rather than a new box;
                // ShowHideLabelFromStackPanel depends on that when it compares the Tags with ==.
                tblUserLabel.Tag = deviceUserComboBox.Tag;
                tblUserLabel.VerticalAlignment = VerticalAlignment.Center;
                tblUserLabel.MinWidth = 50;
                tblUserLabel.Text = Application.Current.Resources["User_TB_SelectUser"].ToString();
                tblUserLabel.TextAlignment = TextAlignment.Left;
                tblUserLabel.HorizontalAlignment = HorizontalAlignment.Left;
                // The negative left margin pulls the hint back over the combo (MinWidth 330) so it
                // reads as a placeholder. IsHitTestVisible false lets clicks pass through to the
                // combo underneath.
                tblUserLabel.Margin = new Thickness(-325, 0, 0, 0);
                tblUserLabel.Style = Application.Current.Resources["TextNormal"] as Style;
                // Starts with the combo's visibility; later changes come through
                // ShowHideLabelFromStackPanel.
                tblUserLabel.Visibility = deviceUserComboBox.Visibility;
                tblUserLabel.IsHitTestVisible = false;


                stkCheckBoxandDeviceImageInfo.Children.Add(tblUserLabel);


                RadioButton rbtnDefaultscale = new RadioButton();
                rbtnDefaultscale.VerticalAlignment = VerticalAlignment.Center;
                // The group name is the class id as text, so all scale radios form one exclusive
                // group, and deviceUserRadioButton_Checked parses it back into a class id.
                rbtnDefaultscale.GroupName = device.DeviceClassId.ToString();
                rbtnDefaultscale.Margin = new Thickness(10, 0, 7, 0);
                rbtnDefaultscale.Tag = device.DeviceId;
                rbtnDefaultscale.TabIndex = device.DeviceId;

                // Attached before IsChecked is set, so a stored default raises the handler during
                // the build and records the device in isDefault.
                rbtnDefaultscale.Checked += new RoutedEventHandler(deviceUserRadioButton_Checked);

                // IsChecked is true only when userDevice was non-null and selected, so
                // userDevice.IsDefault below is never read from a null record. The radio is shown
                // only when more than one scale is selected.
                if (chkScaleDevice.IsChecked == true)
                {
                    if (visible)
                    {
                        if (userDevice.IsDefault)
                        {
                            rbtnDefaultscale.IsChecked = true;
                        }

                        rbtnDefaultscale.Visibility = Visibility.Visible;
                    }
                    else
                    { rbtnDefaultscale.Visibility = Visibility.Hidden; }
                }
                else
                {
                    rbtnDefaultscale.Visibility = Visibility.Hidden;
                }

                stkCheckBoxandDeviceImageInfo.Children.Add(rbtnDefaultscale);

                return stkCheckBoxandDeviceImageInfo;
        }

        void deviceUserComboBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Keeps the hint label in step whenever the combo is shown or hidden, including by
            // checkBox_Click.
            ShowHideLabelFromStackPanel(sender as ComboBox);
        }

        #region @@ SAVE
        /// <summary>
        /// Returns true once the records have been sent to the service. Returns false when the
        /// header has no patients or a checked device has no user entry. When showSuccessmsg is
        /// false, the header refresh, the message and the reload are all skipped.
        /// </summary>
        public bool SaveData(bool showSuccessmsg = true)
        {
            bool returnValue = false;
            if (App.ucHeader.cmbPatientName.Items.Count != 0)
            {
                if (!ValidateControls())
                {
                    App.ShowWarningMsg(Application.Current.Resources["SelectUserOnDevice"].ToString());
                }
                else
                {
                    var userDevicesToSave = GetUserDevicesToSave();

                    //--- call service
                    patientService.UserDevicesInsertUpdate(userDevicesToSave);

                    if (showSuccessmsg)
                    {
                        //--- refresh header 
                        App.ucHeader.FillUserDeviceCombo();
                        string imageName = string.Empty;

                        // Moves the header's device combo to a fixed position for each class:
                        // blood pressure 0, scale 1, glucose 2.
                        switch (GeneralDeclaration.CurrentSelectedDeviceClassName)
                        {
                            case DeviceClassName.BloodPressure: App.ucHeader.cmbUserDevices.SelectedIndex = 0;
                                imageName = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");
                                break;
                            case DeviceClassName.Scale: App.ucHeader.cmbUserDevices.SelectedIndex = 1;
                                imageName = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");
                                break;
                            case DeviceClassName.Glucose: App.ucHeader.cmbUserDevices.SelectedIndex = 2;
                                imageName = (App.ucHeader.cmbUserDevices.SelectedItem as DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png"); 
                                break;
                            default: imageName = @"/Images\noDeviceSelected_medium.png";
                                break;
                        }


                        App.ShowOkMsg(Application.Current.Resources["SettingsSavedSuccessMessage"].ToString());
                        //Refrsh exisitng Data for current Patient and it refresh header
                         var helperClass=new HelperClasses.HelperClass();
                        // Reloads stored device data for all users and for the current patient,
                        // then rebuilds this page from it, so the collections match what was just
                        // saved.
                        helperClass.GetUserDevicesForAllUsers();
                        GeneralMethods.GetSettingsAndDevicesForCurrentUser(GeneralDeclaration.currentSelectedPatientId);
                        DoPageLoad();

                    }
                    returnValue = true;

                }
            }
            else
            {
                App.ShowErrorMsg(Application.Current.Resources["SelectPatientToSaveDevices"].ToString(), "");
            }
            return returnValue;
        }
        /// <summary>
        /// Fails as soon as a checked device has no entry in dictionaryComboBox; an empty selection
        /// passes. An entry of 0, from a missing stored user number, still counts as present.
        /// </summary>
        bool ValidateControls()
        {

            foreach (int deviceId in selectedDeviceIds)
            {
                if (!dictionaryComboBox.ContainsKey(deviceId))
                    return false;
            }


            return true;
        }
        /// <summary>
        /// Returns one record for every scale device, not just the checked ones, so unchecked
        /// devices are written as deselected with user 0. For example, with scales 5 and 7 where 5
        /// is checked with user 2 and marked default, the result is {5, user 2, selected, default}
        /// and {7, user 0, not selected}.
        /// </summary>
        List<UserDevices> GetUserDevicesToSave()
        {
            patientService = new PatientService();
            var allScaleList = GeneralDeclaration.AllDevices.Where(device => device.DeviceClassId == Convert.ToInt32(DeviceClassName.Scale)).ToList();
            List<UserDevices> userDevices = new List<UserDevices>();
            UserDevices userDevice;
            foreach (var scaleDevice in allScaleList)
            {

                userDevice = new UserDevices();
                userDevice.PatientId = GeneralDeclaration.currentSelectedPatientId;

                if (dictionaryComboBox.ContainsKey(scaleDevice.DeviceId) && selectedDeviceIds.Contains(scaleDevice.DeviceId))
                {
                    userDevice.UserOnDevice = dictionaryComboBox[scaleDevice.DeviceId];
                    userDevice.IsSelected = true;
                    userDevice.IsDefault = isDefault.Contains(scaleDevice.DeviceId);
                }
                else
                {
                    userDevice.IsSelected = false;
                    userDevice.IsDefault = false;
                    userDevice.UserOnDevice = 0;
                }
                userDevice.DeviceId = scaleDevice.DeviceId;
                userDevice.UpdatedDate = DateTime.Now;
                userDevice.Revision = 0;

                userDevices.Add(userDevice);

            }
            return userDevices;

        }
        public bool AskUserToDiscardChange(bool showConfirmationMsg)
        {
            // Compares the current user's stored selected scale records with the selected records
            // rebuilt from the controls; the helper also receives selectedDeviceIds.
            bool hasChanged = HelperMethods.CheckIfScaleDeviceSelectionChanged(GeneralDeclaration.UserDevicesForCurrentUser.Where(ud => ud.IsSelected == true 
                                                                 && ud.DeviceClassId == Convert.ToInt32(DeviceClassName.Scale)).ToList(), GetUserDevicesToSave().Where(ud => ud.IsSelected == true).ToList(), selectedDeviceIds);
            // A true result means the caller may go on: either nothing changed or the user agreed
            // to discard. Without confirmation, any change returns false.
            if (hasChanged)
            {
                if (showConfirmationMsg)
                {
                    string question = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                    // The resource text is a template: [val] is removed and [val1] becomes a line
                    // break.
                    question = question.Replace("[val]", string.Empty);
                    question = question.Replace("[val1]", "\n");
                    bool choice = App.ShowYesNoMsg(question);
                    if (!choice)
                    { return false; }
                }
                else
                { return false; }
            }
            return true;
        }
        #endregion

        #region @@ EVENTS
        /// <summary>
        /// Show/hide label on combo selection change event
        /// </summary>
        /// <param name="comboBox"></param>
        public void ShowHideLabelFromStackPanel(ComboBox comboBox)
        {
            // Parent is null while the combo is not yet in its row, as during the SelectedValue
            // assignment in CreateDeviceInfoStackPanel; the null check skips that case.
            StackPanel stackPanel = (StackPanel)comboBox.Parent;
            if (stackPanel != null)
            {
                foreach (var obj in stackPanel.Children)
                {
                    // The device name TextBlock sits inside the check box content, so the only
                    // direct TextBlock child of a row is the hint label.
                    if (obj.GetType().FullName.Equals("System.Windows.Controls.TextBlock"))
                    {
                        TextBlock tblUserName = obj as TextBlock;
                        // This is a reference comparison of the Tag objects. It matches because
                        // the label was given the combo's own boxed Tag.
                        if (tblUserName.Tag == comboBox.Tag)
                        {
                            // While no user is picked, the hint follows the combo's visibility;
                            // once a user is picked it collapses. For example, a visible combo at
                            // SelectedIndex -1 shows the hint, and picking an item hides it.
                            tblUserName.Visibility = (comboBox.SelectedIndex == -1 ? comboBox.Visibility : Visibility.Collapsed);
                        }
                    }
                }
            }
        }

        void checkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Events raised while the rows are built happen before pageLoadComplete can be true,
            // so they do not mark the page as changed.
            if (pageLoadComplete) GeneralDeclaration.isDeviceCheckboxChangeChange = true;
            CheckBox checkBox = sender as CheckBox;
            // Removing an absent id or key does nothing. Dropping the map entry means an unchecked
            // device can never be saved with a user.
            selectedDeviceIds.Remove(Convert.ToInt32(checkBox.Tag));
            if (dictionaryComboBox.ContainsKey(Convert.ToInt32(checkBox.Tag)))
            {
                dictionaryComboBox.Remove(Convert.ToInt32(checkBox.Tag));

            }
        }

        void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            if (pageLoadComplete) GeneralDeclaration.isDeviceCheckboxChangeChange = true;
            CheckBox checkBox = sender as CheckBox;
            if (!selectedDeviceIds.Contains(Convert.ToInt32(checkBox.Tag)))
                selectedDeviceIds.Add(Convert.ToInt32(checkBox.Tag));           
        }


        /// <summary>
        /// WPF raises Click after the toggle has changed IsChecked and run Checked or Unchecked, so
        /// IsChecked here is already the new state. Assigning IsChecked in code does not raise
        /// Click.
        /// </summary>
        void checkBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkboxSender = null;
            StackPanel multiUserStackPanel = null;
            if (sender.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
            {
                checkboxSender = sender as CheckBox;
                multiUserStackPanel = ((CheckBox)sender).Parent as StackPanel;
            }

            foreach (var obj in multiUserStackPanel.Children)
            {

                if (obj.GetType().FullName.Equals("System.Windows.Controls.ComboBox"))
                {
                    ComboBox userCombo = obj as ComboBox;

                    // In both branches the old user choice is dropped and the selection cleared.
                    // SelectedIndex -1 raises SelectionChanged with a null value, which leaves the
                    // map alone and shows the hint. Checking a box therefore requires a new user
                    // pick before ValidateControls passes.
                    if (checkboxSender.IsChecked == true)
                    {
                        dictionaryComboBox.Remove(Convert.ToInt32(userCombo.Tag));
                        userCombo.IsEnabled = true;
                        userCombo.Visibility = Visibility.Visible;
                        userCombo.SelectedIndex = -1;
                    }
                    else
                    {
                        dictionaryComboBox.Remove(Convert.ToInt32(userCombo.Tag));
                        userCombo.Visibility = Visibility.Hidden;
                        userCombo.IsEnabled = false;
                        userCombo.SelectedIndex = -1;
                    }
                }
            }

            //check number of scales checked
            #region Multi user design
            int selectedMultiUserDevices = 0;

            // A row's parent is the class panel, whose children are all the scale rows.
            StackPanel multiUserDeviceClassStackPanel = multiUserStackPanel.Parent as StackPanel;

            // Counts checked boxes, but only in rows whose StackPanel is visible.
            foreach (StackPanel stackPanel in multiUserDeviceClassStackPanel.Children)
            {

                foreach (var obj in stackPanel.Children)
                {
                    if (stackPanel.Visibility == System.Windows.Visibility.Visible)
                    {
                        if (obj.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            CheckBox multiUserDevices = obj as CheckBox;
                            if (multiUserDevices.IsChecked == true)
                            {
                                selectedMultiUserDevices++;
                            }
                        }
                    }
                }
            }
            #endregion
            //If only one checbox is checked then assign that as default
            if (selectedMultiUserDevices == 1)
            {
                #region Multi user design

                // With exactly one checked scale, that scale becomes the default on its own. Its
                // id is removed and then re-added, so it appears only once.
                foreach (StackPanel stackPanel in multiUserDeviceClassStackPanel.Children)
                {

                    foreach (var obj in stackPanel.Children)
                    {
                        if (obj.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            CheckBox multiUserDevices = obj as CheckBox;
                            if (multiUserDevices.IsChecked == true)
                            {
                                if (isDefault.Contains(Convert.ToInt32(multiUserDevices.Tag)))
                                {
                                    isDefault.Remove(Convert.ToInt32(multiUserDevices.Tag));
                                }

                                isDefault.Add(Convert.ToInt32(multiUserDevices.Tag));
                            }
                        }
                    }
                }
                #endregion
            }

            if (selectedMultiUserDevices > 1)
            {
                #region Multi user design

                // The check box comes before the radio in every row, so checkboxChecked holds this
                // row's state by the time the radio is reached.
                Boolean checkboxChecked = false;
                foreach (StackPanel stackPanel in multiUserDeviceClassStackPanel.Children)
                {

                    foreach (var obj in stackPanel.Children)
                    {
                        if (obj.GetType().FullName.Equals("System.Windows.Controls.CheckBox"))
                        {
                            CheckBox multiUserDevices = obj as CheckBox;
                            if (multiUserDevices.IsChecked == true)
                            {
                                checkboxChecked = true;
                            }
                            else
                            {
                                // An unchecked scale loses its default flag, so it cannot be saved
                                // as default.
                                if (isDefault.Contains(Convert.ToInt32(multiUserDevices.Tag)))
                                {
                                    isDefault.Remove(Convert.ToInt32(multiUserDevices.Tag));
                                }
                                checkboxChecked = false;
                            }
                        }
                        if (obj.GetType().FullName.Equals("System.Windows.Controls.RadioButton"))
                        {
                            if (checkboxChecked)
                            {
                                RadioButton radio = obj as RadioButton;
                                radio.Visibility = Visibility.Visible;
                                if (radio.IsChecked == true)
                                    deviceUserRadioButton_Checked(radio, e);
                            }
                            else
                            {
                                RadioButton radio = obj as RadioButton;
                                // Radios in the group named GlucoseMeasureUnit are left as they
                                // are in both branches.
                                if (radio.GroupName != "GlucoseMeasureUnit")
                                {
                                    radio.Visibility = Visibility.Hidden;
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            else
            {
                #region Multi user design
                // With zero or one checked scales there is nothing to choose between, so the
                // default radios are hidden.
                foreach (StackPanel stackPanel in multiUserDeviceClassStackPanel.Children)
                {

                    foreach (var obj in stackPanel.Children)
                    {

                        if (obj.GetType().FullName.Equals("System.Windows.Controls.RadioButton"))
                        {
                            RadioButton radio = obj as RadioButton;
                            if (radio.GroupName != "GlucoseMeasureUnit")
                            {
                                radio.Visibility = Visibility.Hidden;
                            }
                        }
                    }
                }
                #endregion
            }
        }

        void deviceUserComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox selctedUserCombo = sender as ComboBox;
            // A null value, from a cleared selection, leaves the map unchanged. Any other value
            // replaces or inserts the entry keyed by the combo's DeviceId Tag.
            if (selctedUserCombo.SelectedValue != null)
            {
                // Set for every non-null selection, including selections raised while rows are
                // built.
                GeneralDeclaration.isDeviceComboSelectionChange = true;
                if (dictionaryComboBox.ContainsKey(Convert.ToInt32(selctedUserCombo.Tag)))
                {
                    dictionaryComboBox.Remove(Convert.ToInt32(selctedUserCombo.Tag));
                    dictionaryComboBox.Add(Convert.ToInt32(selctedUserCombo.Tag), Convert.ToInt32(selctedUserCombo.SelectedValue));
                }

                else
                    dictionaryComboBox.Add(Convert.ToInt32(selctedUserCombo.Tag), Convert.ToInt32(selctedUserCombo.SelectedValue));
            }
            ShowHideLabelFromStackPanel(selctedUserCombo);



            // Marks the routed event as handled, so SelectionChanged handlers further up the tree
            // do not react to this combo.
            e.Handled = true;
        }

        private void deviceUserRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton defaultDevice = sender as RadioButton;
            // The group name is the DeviceClassId as text, as set in CreateDeviceInfoStackPanel.
            short groupName = Convert.ToInt16(defaultDevice.GroupName);

            // Removes every device of this class from isDefault before adding the checked one, so
            // a class keeps a single default. For example, if device 5 was default and the radio
            // of device 7 is checked, 5 is removed and 7 is added.
            List<int> deviceIdsList = GeneralDeclaration.AllDevices.Where(device => device.DeviceClassId == groupName).Select(device => device.DeviceId).ToList();
            foreach (var deviceId in deviceIdsList)
            {
                if (isDefault.Contains(deviceId))
                {
                    isDefault.Remove(deviceId);
                }
            }

            isDefault.Add(Convert.ToInt16(defaultDevice.Tag));
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves with the success message, which also refreshes the header and reloads this
            // page.
            SaveData();
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds from stored data, dropping unsaved choices, only when
            // App.CheckForChanges(true) returns true.
            var discardChnages = App.CheckForChanges(true);
            if (discardChnages)
            {
                DoPageLoad();
            }
        }
        #endregion
    }
}
