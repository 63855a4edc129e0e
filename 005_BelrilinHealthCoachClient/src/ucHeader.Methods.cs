/*
 * Keeps the header control's device, patient and settings selections in step with the main view,
 * and prepares transferred activity sensor data for storage. Transferred measurements are checked
 * against the current patient's stored rows by measurement time, then renumbered and their totals
 * recomputed before they are returned. Device class changes, settings choices and patient changes
 * all read and write shared static state in GeneralDeclaration, such as the selected patient id,
 * device class and tab category, and swap the control shown in App.MainPageNavigationBorder. For
 * the GL32 device, starting a transfer may first offer a serial driver rollback, then opens a
 * progress window and runs the transfer on a BackgroundWorker.
 */
namespace Belrilin.HealthCoach.Client
{
    #region NameSpaces

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Controls;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using System.Drawing.Imaging;
    using Core;
    using Core.Entity;
    using Core.Enums;
    using Service;

    #endregion NameSpaces

    /// <summary>
    /// Header user control which is used to select user device, user name and and settings
    /// </summary>
    public partial class ucHeader
    {
        /// <summary>
        /// Returns only the transferred measurements that still have detail rows not stored for the
        /// current patient. Kept rows get temporary sequential ids and are sorted by time, totals
        /// are recomputed from them, and the list is sorted by date. The passed-in measurement
        /// objects are changed in place, including those that end up dropped.
        /// </summary>
        private List<ASMeasurements> RemoveExistingActivitySensorData(List<ASMeasurements> transferedMeasurements)
        {
            newTransferedGlucoseMeasurement = new List<GlucoseMeasurement>();
            //get all measurements of current selected user which he hold in database.
            List<ASMeasurementDetails> existingMeasurements = new List<ASMeasurementDetails>();
            ASMeasurementService service = new ASMeasurementService();
            // Stored rows are loaded once, and each transferred row is then looked up in this
            // whole list, so the cost grows with stored rows times transferred rows.
            existingMeasurements = service.GetAllMeasurementsByPatientID(GeneralDeclaration.currentSelectedPatientId);

            List<ASMeasurements> lstASMeasurements = new List<ASMeasurements>();
            // The measurement id only moves on when a measurement is kept, so kept ones are
            // numbered 1, 2, 3 with no gaps. Example: if the second of three measurements has no
            // new rows, it is given id 2 and dropped, and the third also gets id 2.
            int measurementId = 1;
            // The detail id is not reset per measurement, so detail ids are unique across the
            // whole batch. Example: three new rows in the first measurement get 1 to 3, and two
            // new rows in a later kept one get 4 and 5.
            int measureDetailsId =1;
            List<ASMeasurementDetails> lstASMeasurementDetails;

            #region new code
            
            foreach (ASMeasurements measurement in transferedMeasurements)
            {
                // A fresh list per measurement collects only that measurement's new rows. It also
                // drives the totals below.
                lstASMeasurementDetails = new List<ASMeasurementDetails>();
                foreach (ASMeasurementDetails measurementDetails in measurement.ASMeasurementDetails)
                {
                    #region condiion for removing measurement
                    // A row counts as already stored when a stored row has the same measurement
                    // time. Duplicates inside the transferred data itself are not compared with
                    // each other, so both copies are kept.
                    ASMeasurementDetails mDetails = existingMeasurements.Where(t => t.MeasurementTime == measurementDetails.MeasurementTime).FirstOrDefault();
                    #endregion
                    if (mDetails == null)
                    {
                        // Only rows kept as new are given ids and the patient id. Rows found in
                        // storage are left unchanged and are not returned.
                        measurementDetails.ASMeasurementDetailID = measureDetailsId;
                        measurementDetails.ASMeasurementId = measurementId;
                        measurementDetails.PatientID = GeneralDeclaration.currentSelectedPatientId;

                        lstASMeasurementDetails.Add(measurementDetails);
                        measureDetailsId++;
                        
                    }
                }
                measurement.PatientID = GeneralDeclaration.currentSelectedPatientId;
                measurement.ASMeasurementId = measurementId;
                // The existing detail list is cleared and refilled rather than replaced.
                // MeasurementTime.Value in the sort requires every kept row to have a time, or it
                // throws InvalidOperationException.
                measurement.ASMeasurementDetails.Clear();
                measurement.ASMeasurementDetails.AddRange(lstASMeasurementDetails.OrderBy(t => t.MeasurementTime.Value).ToList());
                // Totals are summed over new rows only, so rows already stored do not count toward
                // them. For a measurement with no new rows, every sum is zero.
                measurement.TotalStepsWalked = lstASMeasurementDetails.Sum(t => t.StepWalked);
                measurement.TotalStepsRun = lstASMeasurementDetails.Sum(t => t.StepRun);
                measurement.TotalSteps = measurement.TotalStepsWalked + measurement.TotalStepsRun;
                // The .Value calls require every kept row to have IntensiveDuration and
                // NormalDuration set. A null value makes the call throw.
                measurement.TotalIntensiveDuration = lstASMeasurementDetails.Sum(t => t.IntensiveDuration.Value);
                measurement.TotalNormalDuration = lstASMeasurementDetails.Sum(t => t.NormalDuration.Value);
                measurement.TotalDuration = measurement.TotalNormalDuration.Value + measurement.TotalIntensiveDuration.Value;
                // Walked steps are paired with the walking stride and run steps with the running
                // stride. Both stride values must be set on the measurement.
                measurement.TotalNormalDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(measurement.TotalStepsWalked.Value, measurement.StrideWalkCm.Value);
                measurement.TotalIntensiveDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(measurement.TotalStepsRun.Value, measurement.StrideRunCm.Value);
                measurement.TotalDistanceKm = measurement.TotalNormalDistanceKm + measurement.TotalIntensiveDistanceKm;
                measurement.TotalNormalDistanceMile = GeneralMethods.ConvertKmToMiles(measurement.TotalNormalDistanceKm.Value);
                measurement.TotalIntensiveDistanceMile = GeneralMethods.ConvertKmToMiles(measurement.TotalIntensiveDistanceKm.Value);
                measurement.TotalDistanceMile = measurement.TotalNormalDistanceMile + measurement.TotalIntensiveDistanceMile;
                // Totals are computed even for measurements left with no rows. Those measurements
                // are simply not added to the result.
                if (measurement.ASMeasurementDetails.Count > 0)
                {
                    lstASMeasurements.Add(measurement);
                    measurementId++;
                }
            }

            // Sorting uses only the date part of MeasurementDate. OrderBy is stable, so
            // measurements on the same day keep their input order.
            return lstASMeasurements.OrderBy(t => t.MeasurementDate.Date).ToList();
            #endregion
        }

        /// <summary>
        /// With image bytes, decodes them through System.Drawing and re-encodes them as BMP for a
        /// WPF BitmapImage. An empty array is treated like null, and in that case the named
        /// relative image is shown instead.
        /// </summary>
        private void BindImageWithSource(byte[] data, string PaitentImage)
        {
            if (data != null && data.Length > 0)
            {
                byte[] byt = data;
                MemoryStream ms = new MemoryStream();
                ms.Write(byt, 0, byt.Length);
                // Write leaves the stream at its end, so it is rewound before Image.FromStream
                // reads it.
                ms.Position = 0;
                System.Drawing.Image d = System.Drawing.Image.FromStream(ms);
                BitmapImage bImg = new BitmapImage();
                bImg.BeginInit();
                MemoryStream mss = new MemoryStream();
                // The BMP stream is rewound before it becomes StreamSource, so EndInit reads the
                // whole image.
                d.Save(mss, ImageFormat.Bmp); mss.Seek(0, SeekOrigin.Begin);
                bImg.StreamSource = mss;
                bImg.EndInit();
                imgLogo.Source = bImg;
            }
            else
                imgLogo.Source = App.GetBitmapImage(PaitentImage, UriKind.Relative);
        }

        /// <summary>
        /// Only a Scale selection is gated by the patient's height and age. This name check is an
        /// exact, case-sensitive match, while ChangeDeviceClass compares names ignoring case.
        /// </summary>
        public void ValidateAndChangeDeviceClass(string deviceClassName)
        {
            if (deviceClassName.Equals(DeviceClassName.Scale.ToString()))
            {
                if (GeneralMethods.CheckForValidHeightAndAge())
                    ChangeDeviceClass(deviceClassName);
                else
                {
                    // If the check fails, ChangeDeviceClass is not called, so the current device
                    // class stays unchanged. Instead, a new profile view replaces the main
                    // content, and the tab category and settings item are set to match it.
                    App.ShowOkMsg(App.Current.Resources["HeightRequiredMessage"].ToString());
                    ucUserProfileTabControl ucProfileTabControl = new ucUserProfileTabControl();
                    App.MainPageNavigationBorder.Child = ucProfileTabControl;
                    App.profileTabControl = ucProfileTabControl;
                    GeneralDeclaration.currentSelectedTabCategory = TabControlCatagory.UserProfileTab;
                    GeneralDeclaration.currentSelectedSettingsItem = SettingsComboItems.MyProfile;
                    // Tab 0 of the profile tab control is the one ChangeUserSettings uses for My
                    // Profile.
                    App.profileTabControl.tbUserProfileMainControl.SelectedIndex = 0;
                }
            }
            else
                ChangeDeviceClass(deviceClassName);
        }

        /// <summary>
        /// Each known device class sets a fixed combo index: blood pressure 0, scale 1, glucose 2
        /// and activity sensor 3. A new tab control is built only when the class or the tab
        /// category differs from the current one. Otherwise the existing control is moved back to
        /// its first tab.
        /// </summary>
        public void ChangeDeviceClass(string deviceClassName)
        {

            if (deviceClassName.Equals(DeviceClassName.Glucose.ToString(), StringComparison.InvariantCultureIgnoreCase))
            { //glucose meter is selected.
                cmbUserDevices.SelectedIndex = 2;
                // This compares against the previous selection. The shared state is updated only
                // at the end of the method, after all the branches have run.
                if (GeneralDeclaration.CurrentSelectedDeviceClassName != DeviceClassName.Glucose || GeneralDeclaration.currentSelectedTabCategory != TabControlCatagory.DeviceClassTab)
                {
                    ucGlucoseTabControl ucTabs = new ucGlucoseTabControl();
                    NavigateToPage(ucTabs);
                }
                else
                    App.glucoseTabControl.tbGlucoseMainControl.SelectedIndex = 0;
            }
            else if (deviceClassName.Equals(DeviceClassName.BloodPressure.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // blood pressure is selected.
                cmbUserDevices.SelectedIndex = 0;
                if (GeneralDeclaration.CurrentSelectedDeviceClassName != DeviceClassName.BloodPressure || GeneralDeclaration.currentSelectedTabCategory != TabControlCatagory.DeviceClassTab)
                {
                    ucTabControls ucTabs = new ucTabControls();
                    NavigateToPage(ucTabs);
                }
                else
                    App.tabControl.tbMainControl.SelectedIndex = 0;
            }
            else if (deviceClassName.Equals(DeviceClassName.Scale.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // weighing scale is selected.
                cmbUserDevices.SelectedIndex = 1;
                if (GeneralDeclaration.CurrentSelectedDeviceClassName != DeviceClassName.Scale || GeneralDeclaration.currentSelectedTabCategory != TabControlCatagory.DeviceClassTab)
                {
                    ucScaleTabControl ucTabs = new ucScaleTabControl();
                    NavigateToPage(ucTabs);
                }
                else
                    App.scaleTabControl.tbScaleMainControl.SelectedIndex = 0;
            }
            else if (deviceClassName.Equals(DeviceClassName.ActivitySensor.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // activity sensor is selected.
                cmbUserDevices.SelectedIndex = 3;
                if (GeneralDeclaration.CurrentSelectedDeviceClassName != DeviceClassName.ActivitySensor || GeneralDeclaration.currentSelectedTabCategory != TabControlCatagory.DeviceClassTab)
                {
                    ucASTabControl ucTabs = new ucASTabControl();
                    NavigateToPage(ucTabs);
                }
                else
                    App.asTabControl.tbASMainControl.SelectedIndex = 0;

            }
            // Enum.Parse with this overload matches names case-sensitively and throws
            // ArgumentException for a name that is not an exact DeviceClassName member. The
            // navigation above has already happened by then.
            GeneralDeclaration.CurrentSelectedDeviceClassName = (DeviceClassName)Enum.Parse(typeof(DeviceClassName), deviceClassName);
            GeneralDeclaration.currentSelectedTabCategory = TabControlCatagory.DeviceClassTab;
        }

        private void SetDeviceComboBoxImage(ComboBox cmb, string ImageName)
        {
            // Finds the first Image inside the combo's visual tree. If none exists, for example
            // before the template is applied, nothing changes.
            System.Windows.Controls.Image img = App.GetChildOfType<Image>(cmb);
            if (img != null)
            {
                img.Source = App.GetBitmapImage(ImageName, UriKind.Relative);
                img.Stretch = System.Windows.Media.Stretch.None;
            }
        }

        /// <summary>
        /// Copies the chosen device's values into this control's fields. deviceName is read later
        /// by FixDriverVersionAndStartDataTransfer. UserOnDevice and DeviceId must be set, or the
        /// .Value calls throw.
        /// </summary>
        private void SetDeviceDetailsFromCurrentSelectedDevice(UserDevices selectedDevice)
        {
            userOnDevice = selectedDevice.UserOnDevice.Value;
            deviceId = selectedDevice.DeviceId.Value;
            deviceName = selectedDevice.DeviceName;
            unit = selectedDevice.Unit;
            deviceNameImagePath = selectedDevice.ImageName;
            deviceName = selectedDevice.DeviceName;
        }

        /// <summary>
        /// Only the GL32 (in either unit) on Windows 8 (NT 6.2) or newer are checked for the serial
        /// driver. Every other case goes straight to the transfer.
        /// </summary>
        private void FixDriverVersionAndStartDataTransfer()
        {
            // The device name must equal the enum member name exactly. Any other device skips the
            // driver check entirely.
            if (deviceName == Core.Enums.Devices.GL32.ToString())
            {
                Version requiredOSVersion = new Version(6, 2, 9200, 0);
                if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= requiredOSVersion)
                {
                    // The helper is passed the port name and driver version to check for. The
                    // transfer starts directly for any result other than WrongVersion.
                    ProlificDriverVersionCheck prolificDriverVersionCheck = HelperMethods.CheckValidProlificDeviceDrivers("Prolific USB-to-Serial Comm Port", "3.3.11.152");
                    if (prolificDriverVersionCheck != ProlificDriverVersionCheck.WrongVersion)
                    {
                        ShowDataTransferWindow();
                    }
                    else if(prolificDriverVersionCheck == ProlificDriverVersionCheck.WrongVersion)
                    {
                        // The base path is joined by plain string concatenation, so it must
                        // already end with a path separator.
                        string filePath = Belrilin.HealthCoach.Core.GeneralDeclaration.CommonApplicationDataPath + @"drivers\" + "UpdatePL2303Driver.exe";

                        // If the updater file is absent, the transfer starts without any driver
                        // change.
                        if (File.Exists(filePath))
                        {
                            // If the user answers no, the method ends without opening the transfer
                            // window.
                            if (App.ShowYesNoMsg(Convert.ToString(Application.Current.Resources["Rollback_PL2303Driver_Confirmation"]), ""))
                            {
                                if (!App.busyIndicator.IsBusy)
                                    App.ShowHideBusyIndicator(true);

                                ProcessStartInfo info = new ProcessStartInfo();
                                info.FileName = filePath;
                                info.WindowStyle = ProcessWindowStyle.Hidden;
                                info.CreateNoWindow = true;
                                // The runas verb asks Windows to run the updater with elevated
                                // rights.
                                info.Verb = "runas";

                                try
                                {
                                    using (Process proc = Process.Start(info))
                                    {
                                        // The calling thread waits here until the updater process
                                        // ends.
                                        proc.WaitForExit();
                                        int exitCode = proc.ExitCode;
                                    }
                                }
                                catch (Exception)
                                {
                                    App.ShowHideBusyIndicator(false);
                                }
                                App.ShowHideBusyIndicator(false);

                                // The transfer starts whatever exit code the updater returned.
                                ShowDataTransferWindow();
                            }
                        }
                        else
                        {
                            ShowDataTransferWindow();
                        }
                    }
                }
                else
                {
                    ShowDataTransferWindow();
                }
            }
            else
            {
                ShowDataTransferWindow();
            }
        }

        /// <summary>
        /// opens Data Transfer Progress window and triggers data transfer process
        /// </summary>
        private void ShowDataTransferWindow()
        {
            // Each call creates a new progress window and a new worker, with the handlers attached
            // to that new worker.
            dataTransferProgressWindow = new chDataTransferProgress();
            dataTransferProgressWindow.windowInitiator = TransferWindowOwner.DataTransfer;
            dataTransferProgressWindow.Show();

            // The worker reports progress but is not set up for cancellation. DoWork runs on a
            // thread-pool thread, while ProgressChanged and RunWorkerCompleted are raised on the
            // context that started the worker, typically the UI thread.
            dataTransferWorker = new BackgroundWorker();
            dataTransferWorker.WorkerReportsProgress = true;
            dataTransferWorker.DoWork += new DoWorkEventHandler(dataTransferWorker_DoWork);
            dataTransferWorker.ProgressChanged += new ProgressChangedEventHandler(dataTransferWorker_ProgressChanged);
            dataTransferWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataTransferWorker_RunWorkerCompleted);
            dataTransferWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Fill settings combo box items
        /// </summary>
        public void FillSettingsCombo()
        {
            // Per-patient BP, scale, glucose and AS settings entries only appear once a patient is
            // selected (id greater than 0).
            List<ComboBoxImage> lstCmbs = new List<ComboBoxImage>();
            // These Name values are the same strings that ChangeUserSettings compares against the
            // sender's Tag.
            lstCmbs.Add(GetComboboxImage("MyProfile", App.Current.Resources["Header_BT_MyProfile"].ToString(), @"/Images\icon_profile.png"));
            lstCmbs.Add(GetComboboxImage("Settings", App.Current.Resources["Header_BT_Settings"].ToString(), GeneralDeclaration.defaultSettingsHoverImagePath));

            if (GeneralDeclaration.currentSelectedPatientId > 0)
            {
                lstCmbs.Add(GetComboboxImage("BPSetting", App.Current.Resources["Header_BT_BPSettings"].ToString(), @"/Images\icon_bpSetting.png"));
                lstCmbs.Add(GetComboboxImage("ScaleSettings", App.Current.Resources["Header_BT_ScaleSettings"].ToString(), @"/Images\icon_scaleSetting.png"));
                lstCmbs.Add(GetComboboxImage("GlucoseSettings", App.Current.Resources["Header_BT_GlucoseSettings"].ToString(), @"/Images\icon_glucoseSetting.png"));
                lstCmbs.Add(GetComboboxImage("ASSettings", App.Current.Resources["Header_BT_ASSettings"].ToString(), @"/Images\icon_asSetting.png"));
            }

            // Backup and restore stays last in the list, whether or not the per-patient entries
            // were added.
            lstCmbs.Add(GetComboboxImage("BackUpRestoreSettings", App.Current.Resources["Header_BT_BackupRestoreSettings"].ToString(), @"/Images\icon_backupRestoreSetting.png"));

            cmbSettings.ItemsSource = lstCmbs;
            // Clearing the selection lets CheckForDefaultImageInCombox show the default settings
            // image.
            cmbSettings.SelectedIndex = -1;
            CheckForDefaultImageInCombox(cmbSettings, GeneralDeclaration.defaultSettingsImagePath);
        }

        /// <summary>
        /// Fill device combo box items
        /// </summary>
        public void FillUserDeviceCombo()
        {
            // Fill list of available devices
            patientService = new PatientService();
            // The device classes for the current patient, with large images, are kept in a shared
            // list so other code can read them.
            GeneralDeclaration.allDeviceClasses = patientService.GetDefaultUserDevicesByPatientID(GeneralDeclaration.currentSelectedPatientId, ImageSize._Large);

            // Set the text available dependent on the language set for the settings
            foreach (DeviceClasses dc in GeneralDeclaration.allDeviceClasses)
            {
                // Each DeviceClassName is used as a resource key, so the shown text follows the
                // loaded language resources.
                dc.Text = App.Current.Resources[dc.DeviceClassName].ToString();
            }

            if (GeneralDeclaration.allDeviceClasses != null && GeneralDeclaration.allDeviceClasses.Any())
            {
                // Clearing ItemsSource first makes the combo drop its old items before the new
                // list is bound. If the list is empty, the previous items stay.
                cmbUserDevices.ItemsSource = null;
                cmbUserDevices.ItemsSource = GeneralDeclaration.allDeviceClasses;
            }
            CheckForDefaultImageInCombox(cmbUserDevices, GeneralDeclaration.defaultDeviceImagePath);
        }

        /// <summary>
        /// If nothing is selected in the combo box the given default image is set,
        /// otherwise the patient combo box shows the default image of the selected patient
        /// </summary>
        /// <param name="cbo"></param>
        public void CheckForDefaultImageInCombox(ComboBox cbo, string path)
        {
            // The drop-down is closed first, whichever branch runs.
            cbo.IsDropDownOpen = false;
            Image img;
            // With no selection, the given default path is shown. With a selection, only the
            // patient combo is updated, to that patient's own default image, and other combos keep
            // their current image.
            if (cbo.SelectedIndex == -1)
            {
                img = App.GetChildOfType<Image>(cbo);
                if (img != null)
                {
                    img.Source = App.GetBitmapImage(path, UriKind.Relative);
                    img.Stretch = System.Windows.Media.Stretch.None;
                }
            }
            else
                if (cbo == cmbPatientName)
                {
                    img = App.GetChildOfType<Image>(cbo);
                    if (img != null)
                    {
                        img.Source = App.GetBitmapImage((cmbPatientName.SelectedItem as Patient).DefaultPatientImage, UriKind.Relative);
                        img.Stretch = System.Windows.Media.Stretch.None;
                    }
                }
        }

        /// <summary>
        /// Here user setting comboboxes are handled
        /// </summary>
        /// <param name="sender"></param>
        private void ChangeUserSettings(object sender)
        {
            // The sender must be a Grid whose Tag holds one of the names built in
            // FillSettingsCombo. Any exception, including a null Tag, goes to
            // GeneralMethods.HandleError.
            try
            {
                Grid gd = sender as Grid;

                //reset device combo selection and image also
                CheckForDefaultImageInCombox(cmbUserDevices, GeneralDeclaration.defaultDeviceImagePath);

                // Settings and backup/restore open modal dialogs. Their selection is cleared
                // before ShowDialog, so the combo is already reset while the dialog is open.
                if (gd.Tag.ToString().Equals("Settings"))
                {
                    //show settings window
                    chSettings chs = new chSettings();
                    cmbSettings.SelectedIndex = -1;
                    chs.ShowDialog();
                }
                else
                    if (gd.Tag.ToString().Equals("BackUpRestoreSettings"))
                    {
                        chBackupRestoreData backupRestoreData = new chBackupRestoreData();
                        cmbSettings.SelectedIndex = -1;
                        backupRestoreData.ShowDialog();
                    }
                    else
                    {
                        // The profile view is rebuilt only when another view is showing. Otherwise
                        // the existing profile tab control is reused.
                        if (GeneralDeclaration.currentSelectedTabCategory != TabControlCatagory.UserProfileTab)
                        {
                            ucUserProfileTabControl ucUProfileTabCtrl = new ucUserProfileTabControl();
                            App.MainPageNavigationBorder.Child = ucUProfileTabCtrl;
                            App.profileTabControl = ucUProfileTabCtrl;
                            GeneralDeclaration.currentSelectedTabCategory = TabControlCatagory.UserProfileTab;
                        }

                        // Each tag selects a fixed profile tab: MyProfile 0, BPSetting 1,
                        // ScaleSettings 2, GlucoseSettings 3 and ASSettings 4. Any other tag still
                        // shows the profile view but changes no tab.
                        if (gd.Tag.ToString().Equals("MyProfile"))
                        {
                            cmbSettings.SelectedIndex = -1;
                            CheckForDefaultImageInCombox(cmbSettings, GeneralDeclaration.defaultSettingsImagePath);
                            GeneralDeclaration.currentSelectedSettingsItem = SettingsComboItems.MyProfile;
                            App.profileTabControl.tbUserProfileMainControl.SelectedIndex = 0;
                        }
                        else if (gd.Tag.ToString().Equals("BPSetting"))
                        {
                            cmbSettings.SelectedIndex = -1;
                            CheckForDefaultImageInCombox(cmbSettings, GeneralDeclaration.defaultSettingsImagePath);
                            GeneralDeclaration.currentSelectedSettingsItem = SettingsComboItems.BPSetting;
                            App.profileTabControl.tbUserProfileMainControl.SelectedIndex = 1;
                        }
                        else if (gd.Tag.ToString().Equals("ScaleSettings"))
                        {
                            cmbSettings.SelectedIndex = -1;
                            CheckForDefaultImageInCombox(cmbSettings, GeneralDeclaration.defaultSettingsImagePath);
                            GeneralDeclaration.currentSelectedSettingsItem = SettingsComboItems.ScaleSetting;
                            App.profileTabControl.tbUserProfileMainControl.SelectedIndex = 2;
                        }
                        else if (gd.Tag.ToString().Equals("GlucoseSettings"))
                        {
                            cmbSettings.SelectedIndex = -1;
                            CheckForDefaultImageInCombox(cmbSettings, GeneralDeclaration.defaultSettingsImagePath);
                            GeneralDeclaration.currentSelectedSettingsItem = SettingsComboItems.GlucoseSetting;
                            App.profileTabControl.tbUserProfileMainControl.SelectedIndex = 3;
                        }
                        else if (gd.Tag.ToString().Equals("ASSettings"))
                        {
                            cmbSettings.SelectedIndex = -1;
                            CheckForDefaultImageInCombox(cmbSettings, GeneralDeclaration.defaultSettingsImagePath);
                            GeneralDeclaration.currentSelectedSettingsItem = SettingsComboItems.ASSetting;
                            App.profileTabControl.tbUserProfileMainControl.SelectedIndex = 4;
                        }
                        // CheckForUsers runs for every tag that reaches the profile branch.
                        CheckForUsers();

                    }

                // The drop-down is closed if it is still open after any branch.
                if (cmbSettings.IsDropDownOpen)
                    cmbSettings.IsDropDownOpen = false;
            }
            catch (Exception _exc) { GeneralMethods.HandleError(_exc); }
        }

        /// <summary>
        /// Returns comboimage object
        /// </summary>
        /// <param name="name"></param>
        /// <param name="text"></param>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        private ComboBoxImage GetComboboxImage(string name, string text, string imagePath)
        {
            // The result is a plain item whose Name, display text and image path are bound by the
            // settings combo.
            ComboBoxImage cbi = new ComboBoxImage()
            {
                Name = name,
                Text = text,
                Image = imagePath
            };
            return cbi;
        }

        /// <summary>
        /// Makes the selected patient current once its password, if any, is entered. With a scale
        /// view open, that patient must have a valid height and age, or the app moves to My
        /// Profile. The patient id is updated either way, and the selected index is stored last.
        /// </summary>
        public void ValidateAndChangeUser()
        {
            // The id comes from SelectedValue and the name from SelectedItem. The full patient
            // record, including its password, is loaded again by id.
            int recentPatientId = Convert.ToInt32(cmbPatientName.SelectedValue);
            string recentPatientName = (cmbPatientName.SelectedItem as Patient).FullName;
            Patient recentPatient = patientService.SelectPatientByID(recentPatientId);
            // As chSelectUser does, the chosen user's password is asked unless alreadySavedPassword
            // is set; a wrong or cancelled entry puts the previous selection back, none at start.
            if (!GeneralDeclaration.alreadySavedPassword && !String.IsNullOrEmpty(recentPatient.Password))
            {
                chUserCredentials chPassword = new chUserCredentials();
                chPassword.password = recentPatient.Password;
                chPassword.userName = recentPatientName;
                chPassword.ShowDialog();
                if (!chPassword.validPassword)
                {
                    // The flag is raised only while the earlier index is restored and cleared
                    // right after. Any check of it during that selection change therefore skips
                    // the password prompt.
                    GeneralDeclaration.alreadySavedPassword = true;
                    cmbPatientName.SelectedIndex = GeneralDeclaration.currentPatientSelectedIndex;
                    GeneralDeclaration.alreadySavedPassword = false;
                    // If no patient was selected before, the current patient id is cleared to -1
                    // as well.
                    if (cmbPatientName.SelectedIndex == -1)
                        GeneralDeclaration.currentSelectedPatientId = -1;
                    return;
                }
            }
            // The flag is cleared on success, so the next patient change asks for a password
            // again.
            GeneralDeclaration.alreadySavedPassword = false;
            GeneralDeclaration.currentSelectedPatientId = Convert.ToInt32(cmbPatientName.SelectedValue);
            // The name is passed to the helper with a limit of 20 and an ellipsis marker before it
            // is shown.
            txtblkUserName.Text = HelperMethods.GetSpecificLengthString(recentPatientName, 20, "...");
            GeneralDeclaration.currentPatientDetails = recentPatient;

            // Height and age are checked only while the scale view is showing. Any other view
            // changes the user directly.
            if (GeneralDeclaration.currentSelectedTabCategory == TabControlCatagory.DeviceClassTab &&
                GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Scale)
            {
                if (GeneralMethods.CheckForValidHeightAndAge())
                    ChangeUser();
                else
                {
                    App.ShowOkMsg(App.Current.Resources["HeightRequiredMessage"].ToString());
                    ucUserProfileTabControl ucProfileTabControl = new ucUserProfileTabControl();
                    App.MainPageNavigationBorder.Child = ucProfileTabControl;
                    App.profileTabControl = ucProfileTabControl;
                    GeneralDeclaration.currentSelectedTabCategory = TabControlCatagory.UserProfileTab;
                    GeneralDeclaration.currentSelectedSettingsItem = SettingsComboItems.MyProfile;
                    App.profileTabControl.tbUserProfileMainControl.SelectedIndex = 0;
                }
            }
            else
                ChangeUser();

            // The index is stored only here, after the password check. A failed entry returns
            // earlier, so the stored index keeps pointing to the last accepted patient.
            GeneralDeclaration.currentPatientSelectedIndex = cmbPatientName.SelectedIndex;            
        }
    }
}
