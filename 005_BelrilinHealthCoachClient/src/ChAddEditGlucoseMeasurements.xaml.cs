/*
 * Adds or edits one glucose reading in a WPF dialog, in one of three modes: Add, Edit of a stored
 * reading, or MemoryEdit of a reading held only in memory. The caller sets operationMode, and in
 * the edit modes glucoseMeasurementToInsert, before the window loads, because SetControlValues
 * reads them to fill the controls. Save runs ValidateControls and then builds a fresh
 * GlucoseMeasurement with GetValuesFromUserControl. In Add or Edit it passes that to
 * GlucoseMeasurementService and raises OnInsert or OnUpdate on success; MemoryEdit only raises
 * OnUpdate. Medications are picked in a child chMeasurementMedicationRef window, whose events
 * refresh memoryUpdatedMedications and the medicine text through UpdateMedicineNames.
 */
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;


namespace Belrilin.HealthCoach.Client
{
    public partial class chAddEditGlucoseMeasurements : Window
    {
        /// <summary>
        /// Blocks txtTime_SelectedTimeChanged while the window is loading, so that putting the
        /// stored time into txtTime does not overwrite the meal slot taken from the stored reading.
        /// It is false from the start of Loaded until SetControlValues and the unit radios are
        /// done.
        /// </summary>
        public bool pageLoadCompleted = false;

        /// <summary>
        /// it store updated medications from child window
        /// </summary>
        public List<MeasurementMedicationRef> memoryUpdatedMedications = new List<MeasurementMedicationRef>();

        /// <summary>
        /// it store medications using which measurement recorded
        /// </summary>
        private List<MeasurementMedicationRef> selectedMedication = new List<MeasurementMedicationRef>();
        public bool ShowMedicationLink = true;
        /// <summary>
        /// Set when the child window raises OnInsert, so that Cancel still raises OnUpdate and the
        /// owner can refresh.
        /// </summary>
        private bool isMedicationUpdated = false;

        /// <summary>
        /// It defines the UI operation mode.
        /// </summary>
        public enum OperationMode { Add, Edit, MemoryEdit };
        /// <summary>
        /// Read in Loaded through SetControlValues, so it must be assigned before the window is
        /// shown.
        /// </summary>
        public OperationMode operationMode;

        /// <summary>
        /// In Edit and MemoryEdit this holds the reading being edited and must not be null at load.
        /// In Add it can be null until Save, which replaces it with the values read from the
        /// controls.
        /// </summary>
        public GlucoseMeasurement glucoseMeasurementToInsert;
        /// <summary>
        /// Built by ValidateControls; an empty string means the input passed.
        /// </summary>
        public string validationMessage;
        public GlucoseMeasurementService glucoseMeasurementService;

        public bool invalidInput;

        /// <summary>
        /// Last value read from the stress slider; it is only echoed into txtblkStressLevelValue.
        /// </summary>
        private double stressLevel;
        /// <summary>
        /// Set after a successful save so that the Closing handler skips the discard-changes check.
        /// </summary>
        public bool isDataSaved;
        /// <summary>
        /// Kept as a field because the memory-update handlers read the child window's
        /// memoryUpdatedMeasurements after it raises its events.
        /// </summary>
        private chMeasurementMedicationRef mmr;

        /// <summary>
        /// This event will be triggered when user will click on save button.
        /// </summary>
        public event RoutedEventHandler OnInsert;

        /// <summary>
        /// This event will be triggered when user will click on save button.
        /// </summary>
        public event RoutedEventHandler OnUpdate;

        /// <summary>
        /// Constructor
        /// </summary>
        public chAddEditGlucoseMeasurements()
        {
            InitializeComponent();
            try
            {
                // If the main window cannot be assigned as owner, the exception is swallowed and
                // the dialog opens without an owner.
                Owner = Application.Current.MainWindow;
            }
            catch (Exception ex)
            {


            }

            // Loading and the close check are wired here, so SetControlValues runs only once the
            // window is shown, after the caller has set the public fields.
            Loaded += chAddEditGlucoseMeasurements_Loaded;
            Closing += chAddEditGlucoseMeasurements_Closing;
        }

        /// <summary>
        /// Load time operation
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">E Object</param>
        private void chAddEditGlucoseMeasurements_Loaded(object sender, RoutedEventArgs e)
        {
            // Cleared first so that control changes made during loading do not trigger the
            // time-to-slot mapping.
            pageLoadCompleted = false;
            // The time picker follows the user's 12- or 24-hour setting.
            txtTime.Is24Hours = GeneralDeclaration.settings.Is24Hours;

            // The service is created at load, so Save depends on Loaded having run.
            this.glucoseMeasurementService = new GlucoseMeasurementService();
            // The radio Tags hold the unit names that GetValuesFromUserControl copies into Unit.
            rdmgdl.Tag = GlucoseUnit.mg_dL.ToString();
            rdmmol.Tag = GlucoseUnit.mmol_L.ToString();
            // Registers this window with App as the current child page; Closing resets it to
            // PageType.None.
            App.chGlucoseMeasurement = sender as chAddEditGlucoseMeasurements;
            App.SetCurrentPage(PageType.ChildWindow, null, App.chGlucoseMeasurement);
            // Runs before the unit radios are checked below. Checking a radio fires rdmgdl_Checked
            // or rdmmol_Checked, which in Edit mode rewrites the text that SetControlValues just
            // set.
            this.SetControlValues();

            // Blacks out tomorrow through the last possible date so the calendar cannot pick a
            // future day. A typed future date is still caught by dpDate_SelectedDateChanged and
            // ValidateControls.
            dpDate.BlackoutDates.Add(new System.Windows.Controls.CalendarDateRange(DateTime.Today.Date.AddDays(1), DateTime.MaxValue.Date));

            // Selects the radio that matches the user's display unit. If DisplayUnit matches
            // neither name, no radio is checked here.
            if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mg_dL.ToString()))
                rdmgdl.IsChecked = true;
            else if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mmol_L.ToString()))
                rdmmol.IsChecked = true;
            
            // From here on, a time change re-selects the meal slot.
            pageLoadCompleted = true;

            // Advanced users get a different comment caption and see the medication link; all
            // other levels have the link collapsed.
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                txtblkComment.Text = App.Current.Resources["GlucoseAddEdit_DG_Comment"].ToString();
                stkMedicationLink.Visibility = Visibility.Visible;
            }
            else
            {
                txtblkComment.Text = App.Current.Resources["GlucoseAddEdit_DG_CommentBasic"].ToString();
                stkMedicationLink.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// On window closing
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        void chAddEditGlucoseMeasurements_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Once a save has succeeded, the window closes without asking and the current page
            // goes back to PageType.None.
            if (this.isDataSaved)
            {
                App.SetCurrentPage(PageType.None, null, null);
            }
            else
            {
                //if value is changed, display user the message.
                bool changeDiscarded = App.CheckForChanges(true);
                // App.CheckForChanges(true) returns whether the user accepted losing unsaved
                // changes; a false result keeps the window open.
                if (!changeDiscarded)
                {
                    // Cancelling the close leaves the current-page registration in place, since
                    // the window stays open.
                    e.Cancel = true;
                }
                else
                    App.SetCurrentPage(PageType.None, null, null);
            }
        }

        #region Events
        /// <summary>
        /// Limits the keys allowed in the date box to date characters.
        /// </summary>
        private void dpDate_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidDateCharacters(sender, e);
        }

        /// <summary>
        /// No future date days are allowed for measurement.
        /// Datepicker value has been validated on-change as well as while saving record into database
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dpDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            
            // Only warns; the future date stays selected and ValidateControls rejects it on save.
            if (dpDate.SelectedDate.HasValue)
            {
                if (dpDate.SelectedDate.Value.Date > DateTime.Now.Date)
                {
                    //just show warning
                    App.ShowErrorMsgWithResult(App.Current.Resources["DateWarning"].ToString());
                }
            }

        }

        /// <summary>
        /// Key Down event of sugar level textbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSugarLevel_KeyDown(object sender, KeyEventArgs e)
        {
            // For mg/dL only whole numbers may be typed. For mmol/L a decimal point is allowed.
            if (rdmgdl.IsChecked.HasValue && rdmgdl.IsChecked.Value)
            {
                // only number should be allowed
                GeneralValidations.ValidNumbers(sender, e);
            }
            else
                // only decimal should be allowed
                GeneralValidations.ValidDecimal(sender, e);
        }

        /// <summary>
        /// Check textbox text for decimal value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSugarLevel_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Runs alongside the KeyDown filter: text that contains any character rejected by
            // AreAllValidChars is marked handled and never reaches the box.
            e.Handled = !GeneralValidations.AreAllValidChars(e.Text);
        }

        /// <summary>
        /// Save button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // An empty message means all required fields are present and in range.
            string message = this.ValidateControls();
            if (string.IsNullOrEmpty(message))
            {
                //There is no validate error. We have entered all mandatory fields.
                // Now we have to either insert or update in database based on operation mode.
                // In operation mode = add, we are calling insert method.
                // In operation mode = edit, we are calling update method.

                glucoseMeasurementToInsert = this.GetValuesFromUserControl();
                if (operationMode == OperationMode.Add)
                {
                    glucoseMeasurementToInsert.MeasurementMedicationRefToInsert = new List<MeasurementMedicationRef>();
                    // The medications picked in memory through the child window go to the service
                    // together with the new reading.
                    glucoseMeasurementToInsert.MeasurementMedicationRefToInsert = memoryUpdatedMedications;
                    // The service answers with a status string: the two fixed texts become
                    // warnings and any other result counts as success.
                    string result = glucoseMeasurementService.InsertManualGlucoseMeasurement(glucoseMeasurementToInsert);
                    if (result == "Duplicate record found.")
                        App.ShowWarningMsg(App.Current.Resources["DuplicateMessage"].ToString());
                    else if (result == "Error occurred.")
                        App.ShowWarningMsg(App.Current.Resources["WarningMessage"].ToString());
                    else
                    {
                        App.ShowOkMsg(App.Current.Resources["AddMeasurementSuccess"].ToString());
                        // Set before DialogResult, because setting DialogResult closes the window
                        // and fires Closing, which must see the save and skip the discard prompt.
                        this.isDataSaved = true;
                        // The dialog result is false even on success, so owners learn of the save
                        // through OnInsert or OnUpdate, not through ShowDialog's return value.
                        this.DialogResult = false;
                        OnInsert(null, null);
                    }
                }
                else
                {
                    if (operationMode == OperationMode.Edit)
                    {
                        // Edit uses the same status strings as insert.
                        string result = glucoseMeasurementService.UpdateManualGlucoseMeasurement(glucoseMeasurementToInsert);
                        if (result == "Duplicate record found.")
                        {
                            App.ShowWarningMsg(App.Current.Resources["DuplicateMessage"].ToString());
                        }
                        else if (result == "Error occurred.")
                        {
                            App.ShowWarningMsg(App.Current.Resources["WarningMessage"].ToString());
                        }
                        else
                        {
                            App.ShowOkMsg(App.Current.Resources["UpdateMeasurementSuccess"].ToString());
                            this.isDataSaved = true;
                            this.DialogResult = false;
                            OnUpdate(null, null);
                        }
                    }
                    else if (operationMode == OperationMode.MemoryEdit)
                    {
                        // MemoryEdit stores nothing; the owner reads glucoseMeasurementToInsert,
                        // which now holds the control values and the TempMeasurementID.
                        this.isDataSaved = true;
                        this.DialogResult = false;
                        OnUpdate(null, null);
                    }
                }
            }
            else
            {
                // The message lists either the missing fields or the invalid values that
                // ValidateControls found.
                App.ShowWarningMsg(message);
            }
        }

        /// <summary>
        /// Invokes Cancel Edit/Add operation of the page
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">E Object</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Medication links added through the child window had already raised OnInsert, so the
            // owner is told to refresh even though the reading itself is not saved.
            if (isMedicationUpdated) OnUpdate(null, null);
            // Setting DialogResult closes the window; Closing then runs the change check, because
            // isDataSaved is still false.
            DialogResult = false;
        }

        /// <summary>
        /// Shows Medication Selection Dialog
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">e object</param>
        private void lnkChooseMedicine_Click(object sender, RoutedEventArgs e)
        {
            // When the reading has a patient id, that patient's medications and links are loaded
            // first, and then the helper checks whether the current user has any medication.
            HelperClasses.HelperClass helper = new HelperClasses.HelperClass();
            if (glucoseMeasurementToInsert != null && glucoseMeasurementToInsert.PatientId > 0)
                helper.SelectMedicationAndMedicationRefByPatientId(glucoseMeasurementToInsert.PatientId);
            bool MedicationExists = helper.CheckIfMedicationExistsForCurrentUser();
            if (MedicationExists)
            {
                mmr = new chMeasurementMedicationRef();
                mmr.parentDeviceClass = DeviceClassName.Glucose;

                // Mode mapping: Edit opens the child in Add with the stored measurement id and
                // current links; Add opens it in MemoryEdit on the in-memory list; MemoryEdit
                // opens it in DataTransfer.
                if (operationMode == OperationMode.Edit)
                {
                    mmr.selectedMedications = selectedMedication;
                    mmr.measurementID = glucoseMeasurementToInsert.GlucoseMeasurementID;
                    mmr.operationMode = chMeasurementMedicationRef.OperationMode.Add;
                }
                else if (operationMode == OperationMode.Add)
                {
                    mmr.selectedMedications = memoryUpdatedMedications;
                    mmr.operationMode = chMeasurementMedicationRef.OperationMode.MemoryEdit;
                }

                else if (operationMode == OperationMode.MemoryEdit)
                {
                    //comming from glucose measurement page , memory mode 
                    mmr.selectedMedications = memoryUpdatedMedications;
                    mmr.operationMode = chMeasurementMedicationRef.OperationMode.DataTransfer;
                }

                // All three handlers are attached whatever the mode; each one refreshes the
                // medicine names shown here.
                mmr.OnMemoryUpdate += this.chGlucoseEditData_OnMemoryUpdate;
                mmr.OnDataTransferMemoryUpdate += this.chGlucoseEditData_OnDataTransferMemoryUpdate;
                mmr.OnInsert += this.chGlucoseEditData_OnInsert;
                // Modal, so the handlers above have run by the time this returns.
                mmr.ShowDialog();
            }

            else
            {
                App.ShowWarningMsg(Application.Current.Resources["NoMedicationError"].ToString());
            }
        }

        /// <summary>
        /// When user put checked mark on radio buttons, sugar level is changing. 
        /// (If we have to update a measurement, and if this measurement is 
        /// added manually, only then sugar level recording required to change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdmgdl_Checked(object sender, RoutedEventArgs e)
        {
            // Only manual readings in Edit mode are reformatted. Device readings are read-only and
            // keep their text. The check on operationMode comes first, so a null reading in Add
            // mode is never read.
            if (operationMode == OperationMode.Edit && glucoseMeasurementToInsert.IsAddedManually)
            {
                if (!txtSugarLevel.Text.Trim().Equals(string.Empty))
                {
                    // Shows the stored mg/dL value as a whole number in the app culture, for
                    // example 126.4 becomes "126". A value typed since load is replaced by the
                    // stored one.
                    txtSugarLevel.Text = glucoseMeasurementToInsert.SugarLevelMgDL.ToString("N0", GeneralDeclaration.CurrentAppCultureInfo);
                }
            }
        }

        /// <summary>
        /// /// When user put checked mark on radio buttons, sugar level is changing. 
        /// (If we have to update a measurement, and if this measurement is 
        /// added manually, only then sugar level recording required to change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdmmol_Checked(object sender, RoutedEventArgs e)
        {
            if (operationMode == OperationMode.Edit && glucoseMeasurementToInsert.IsAddedManually)
            {
                 if (!txtSugarLevel.Text.Trim().Equals(string.Empty))
                {
                    // Shows the stored mmol/L value with one decimal in the app culture, for
                    // example 7.04 becomes "7.0".
                    txtSugarLevel.Text = glucoseMeasurementToInsert.SugarLevelMMOLL.ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                 }
            }
        }
        /// <summary>
        /// Selection of BedTime must result in selection of No (None) for Meal timing
        /// and disable other selections
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdBedTime_Checked(object sender, RoutedEventArgs e)
        {
            // Bedtime forces None and disables Pre and Post; General mark stays selectable.
            rdNone.IsChecked = true;
            rdPreMeal.IsEnabled = false;
            rdPostMeal.IsEnabled = false;
        }
        private void rdBedTime_Unchecked(object sender, RoutedEventArgs e)
        {
            // Leaving Bedtime re-enables the meal choices and makes Pre the default selection.
            rdPreMeal.IsChecked = true;
            rdPreMeal.IsEnabled = true;
            rdPostMeal.IsEnabled = true;
        }

        /// <summary>
        /// When stress level changes the corresponding status text should also be modified.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sldStressLevel_SelectionChanged(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            // This handler, DragCompleted and ValueChanged all store and show the same slider
            // value.
            stressLevel = sldStressLevel.Value;
            txtblkStressLevelValue.Text = Convert.ToString(stressLevel);
        }

        /// <summary>
        /// When stress level changes, it store a class level double variable 
        /// in it's value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sldStressLevel_DragCompleted(object sender, Telerik.Windows.Controls.RadDragCompletedEventArgs e)
        {
            stressLevel = sldStressLevel.Value;
            txtblkStressLevelValue.Text = Convert.ToString(stressLevel);
        }

        /// <summary>
        /// Stores the stress level and shows it when the slider value changes.
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">e object</param>
        private void sldStressLevel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            stressLevel = sldStressLevel.Value;
            txtblkStressLevelValue.Text = Convert.ToString(stressLevel);
        }
        #endregion

        #region Supporting methods
        /// <summary>
        /// Set UI control values according to operation mode.
        /// </summary>
        public void SetControlValues()
        {
            try
            {
                // Add starts with an empty form, the manually-added label shown, include-in-graph
                // checked and no meal timing. The date, time, value and slot are left for the
                // user.
                if (this.operationMode == OperationMode.Add)
                {
                    Title = App.Current.Resources["GlucoseAddEdit_TT_AddMeasurement"].ToString();
                    txtblkManuallyAdded.Text = App.Current.Resources["GlucoseAddEdit_TB_ManuallyAdded"].ToString();
                    txtblkManuallyAdded.Visibility = Visibility.Visible;
                    imgManuallyAdded.Visibility = Visibility.Visible;
                    chkIncludeInGragh.IsChecked = true;
                    rdNone.IsChecked = true;
                }
                // Code for update data.
                else
                {
                    // Edit and MemoryEdit both load every control from glucoseMeasurementToInsert.
                    Title = App.Current.Resources["GlucoseAddEdit_TT_UpdateMeasurement"].ToString();

                    chkIncludeInGragh.IsChecked = glucoseMeasurementToInsert.IncludeInGraph;

                    // A stored date in the future cannot be put into the picker because of the
                    // blackout range. The date is shown in a notice instead, and the empty picker
                    // makes validation ask for a date.
                    if (glucoseMeasurementToInsert.MeasurementDate.Date <= DateTime.Now.Date)
                        dpDate.SelectedDate = glucoseMeasurementToInsert.MeasurementDate;
                    else
                    {
                        
                        stkFutureDate.Visibility = Visibility.Visible;
                        txtblkFutureDateMsg.Text = App.Current.Resources["GlucoseAddEdit_TB_FutureDateInfo"].ToString().Replace("[Date]", glucoseMeasurementToInsert.MeasurementDate.ToShortDateString());
                    }
                    // Only the time of day of the parsed Time string is used.
                    txtTime.SelectedTime = Convert.ToDateTime(glucoseMeasurementToInsert.Time).TimeOfDay;
                    // The value text is already formatted in the user's settings unit.
                    txtSugarLevel.Text = glucoseMeasurementToInsert.SugarLevelStringForSettingsUnit;
                    // Device readings lock the unit and value, and show the manually-updated label
                    // only after a date or time edit. Manual readings stay editable and always
                    // show the manually-added label.
                    if (!glucoseMeasurementToInsert.IsAddedManually)
                    {
                        this.EnableDisableControls(false);
                        txtblkManuallyAdded.Text = App.Current.Resources["GlucoseAddEdit_TB_ManuallyUpdated"].ToString();
                        if (glucoseMeasurementToInsert.IsUpdatedManually)
                        {
                            txtblkManuallyAdded.Visibility = Visibility.Visible;
                            imgManuallyAdded.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            txtblkManuallyAdded.Visibility = Visibility.Collapsed;
                            imgManuallyAdded.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        this.EnableDisableControls(true);
                        txtblkManuallyAdded.Text = App.Current.Resources["GlucoseAddEdit_TB_ManuallyAdded"].ToString();
                        txtblkManuallyAdded.Visibility = Visibility.Visible;
                        imgManuallyAdded.Visibility = Visibility.Visible;
                    }
                    // Bedtime is the default when no duration setting id matches the reading. If
                    // several match, the last one wins.
                    SettingsGlucoseTimeBlocks settingsTimeSlot = SettingsGlucoseTimeBlocks.Bedtime;
                    foreach (DeviceClassDurationSettings item in GeneralDeclaration.DurationSettingsForCurrentUser)
                    {
                        if (item.DeviceClassDurationSettingID == glucoseMeasurementToInsert.DeviceClassDurationSettingId)
                            settingsTimeSlot = (SettingsGlucoseTimeBlocks)Enum.Parse(typeof(SettingsGlucoseTimeBlocks), item.Duration);
                    }

                    // Any other slot, such as None, falls back to Breakfast.
                    if (settingsTimeSlot == SettingsGlucoseTimeBlocks.Breakfast)
                        rdBreakfast.IsChecked = true;
                    else if (settingsTimeSlot == SettingsGlucoseTimeBlocks.Lunch)
                        rdLunch.IsChecked = true;
                    else if (settingsTimeSlot == SettingsGlucoseTimeBlocks.Dinner)
                        rdDinner.IsChecked = true;
                    else if (settingsTimeSlot == SettingsGlucoseTimeBlocks.Bedtime)
                        rdBedTime.IsChecked = true;
                    else
                        //should not arise
                        rdBreakfast.IsChecked = true;

                    // If Marking matches none of the four values, no meal radio is changed.
                    if (glucoseMeasurementToInsert.Marking == Convert.ToInt16(GlucoseMealTiming.Pre))
                        rdPreMeal.IsChecked = true;
                    else if (glucoseMeasurementToInsert.Marking == Convert.ToInt16(GlucoseMealTiming.Post))
                        rdPostMeal.IsChecked = true;
                    else if (glucoseMeasurementToInsert.Marking == Convert.ToInt16(GlucoseMealTiming.GeneralMark))
                        rdGeneralMark.IsChecked = true;
                    else if (glucoseMeasurementToInsert.Marking == Convert.ToInt16(GlucoseMealTiming.None))
                        rdNone.IsChecked = true;

                    // The comment is shown exactly as stored; GetValuesFromUserControl trims it on
                    // the way back.
                    txtComment.Text = glucoseMeasurementToInsert.Comment;

                    //for medication comes from db
                    UpdateMedicineNames();
                }
            }
            catch (Exception ex)
            {

                // On an error the controls may be only partly filled before the error is handled.
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Validation of user control. Mandatory field validation is done in this method.
        /// </summary>
        /// <returns></returns>
        public string ValidateControls()
        {
            // Two stages: missing fields are collected first and returned at once. Range checks
            // run only when every required field is present.
            this.validationMessage = string.Empty;

            // A selected date with empty text also counts as missing.
            if (!dpDate.SelectedDate.HasValue || dpDate.Text.Trim().Equals(string.Empty))
                this.validationMessage = this.validationMessage + "\n" + txtblkDate.Text;

            if (txtTime.SelectedTime.ToString().Trim().Equals(string.Empty))
                this.validationMessage = this.validationMessage + "\n" + txtblkTime.Text;

            // Each missing field adds its own caption on a new line, for example "\n" plus the
            // date caption and then the value caption.
            if (txtSugarLevel.Text.Trim().Equals(string.Empty))
                this.validationMessage = this.validationMessage + "\n" + txtblkSugarLevel.Text;
            // At least one of the four time-slot radios must be checked; a null IsChecked counts
            // as checked.
            if (!(rdBreakfast.IsChecked != false || rdLunch.IsChecked != false || rdDinner.IsChecked != false || rdBedTime.IsChecked != false))
                this.validationMessage = this.validationMessage + "\n" + txtblkDuration.Text;
            
            if (!string.IsNullOrEmpty(validationMessage))
            {
                // The FieldsRequired header goes before the list of missing captions.
                validationMessage = Application.Current.Resources["FieldsRequired"] + this.validationMessage;
                return validationMessage;
            }
            else
            {
                string strInvalidValue = string.Empty;

                //validate on date
                if (dpDate.SelectedDate.HasValue)
                {
                    // A future date adds the DateWarning text even though the calendar blocks it,
                    // because a date can still be typed.
                    if (dpDate.SelectedDate.Value.Date > DateTime.Now.Date)
                        strInvalidValue = Application.Current.Resources["DateWarning"] + "\n" + strInvalidValue;
                }


                //Store all invalid values.
                double sugarLevel = 0.0;
                string newLine = string.Empty;
                
                // The value is range-checked only in Add mode or for manual readings; device
                // values are read-only and keep their stored numbers.
                if (operationMode == OperationMode.Add || glucoseMeasurementToInsert.IsAddedManually)
                {
                    // Text that does not parse as a double gets a ValidValue message rather than a
                    // range message.
                    if (double.TryParse(txtSugarLevel.Text, out sugarLevel))
                    {                                                                                                                    
                        if (rdmgdl.IsChecked == true)
                        {
                            // Uses the value already parsed above. Allowed range is 20 to
                            // 630 mg/dL inclusive.
                            if (sugarLevel < 20 || sugarLevel > 630)
                            {
                                // The Range resource holds a [val1] placeholder that is replaced
                                // with the mg/dL range text.
                                strInvalidValue = strInvalidValue + "\n" + txtblkSugarLevel.Text + " " + Application.Current.Resources["Range"] + "\n";
                                strInvalidValue = strInvalidValue.Replace("[val1]", Application.Current.Resources["validSugarmgdlRange"].ToString());
                            }
                        }
                        else
                        {
                            // mmol/L must be within 1.1 to 35 inclusive; for example 0.9 fails and
                            // 35 passes.
                            if (Convert.ToDouble(txtSugarLevel.Text) < 1.1 || Convert.ToDouble(txtSugarLevel.Text) > 35)
                            {
                                strInvalidValue = strInvalidValue + "\n" + txtblkSugarLevel.Text + " " + Application.Current.Resources["Range"] + "\n";
                                strInvalidValue = strInvalidValue.Replace("[val1]", Application.Current.Resources["validSugarmmolRange"].ToString());
                            }
                        }

                    }

                    else
                    {
                        // Adds the ValidValue header and the value caption on their own lines.
                        newLine = "\n" + txtblkSugarLevel.Text;
                        newLine = Environment.NewLine + Application.Current.Resources["ValidValue"] + newLine;
                        validationMessage += newLine;
                    }

                }
                if (!string.IsNullOrEmpty(strInvalidValue))
                {
                    // Collected range and date errors get one ValidValue header in front of them.
                    strInvalidValue = Environment.NewLine + Application.Current.Resources["ValidValue"] + strInvalidValue;
                    validationMessage = validationMessage + strInvalidValue;
                }
                // This can still be empty, which btnSave_Click treats as valid.
                return validationMessage;
            }
        }

        /// <summary>
        /// Enables or disables the unit selection and the editing of the sugar level.
        /// true => controls are editable.
        /// </summary>
        /// <param name="doDisable"></param>
        public void EnableDisableControls(bool doDisable = true)
        {
            // True makes the unit radios and the value editable; false locks them and makes the
            // value read-only.
            rdmgdl.IsEnabled = doDisable;
            rdmmol.IsEnabled = doDisable;
            txtSugarLevel.IsReadOnly = !doDisable;
        }

        /// <summary>
        /// When user level is not 'Advanced', collapse the stress level controls.
        /// </summary>
        public void ChangesForAdvanceLevelUser()
        {
            // Missing patient details count as not Advanced, so the stress controls are collapsed.
            if (GeneralDeclaration.currentPatientDetails != null &&
                GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
            }
            else
            {
                brdStressLevelValue.Visibility = Visibility.Collapsed;
                brdStrssLevel.Visibility = Visibility.Collapsed;                
            }
        }

        /// <summary>
        /// Reads values from user control and return a Glucose measurement entity.
        /// </summary>
        /// <returns></returns>
        public GlucoseMeasurement GetValuesFromUserControl()
        {
            // Builds a new entity from the controls and copies ids, revision and flags from
            // glucoseMeasurementToInsert according to the mode.
            GlucoseMeasurement glucoseMeasurement = new GlucoseMeasurement();
            // The patient comes from the globally selected patient, not from the edited reading.
            glucoseMeasurement.PatientId = GeneralDeclaration.currentSelectedPatientId;
            // A null selected date converts to DateTime.MinValue.
            glucoseMeasurement.MeasurementDate = Convert.ToDateTime(dpDate.SelectedDate);
            // The time is kept as the default date plus the chosen time of day.
            glucoseMeasurement.MeasurementTime = new DateTime().Add(txtTime.SelectedTime);
            //combining sugarlevelin mmll and mgdl(if they donot change we will not update those values wrongly
            if ((operationMode != OperationMode.Add) && (!glucoseMeasurementToInsert.IsAddedManually))
            {
                // Device readings keep both stored values and their unit, because their value box
                // is read-only.
                glucoseMeasurement.SugarLevelMgDL = glucoseMeasurementToInsert.SugarLevelMgDL;
                glucoseMeasurement.SugarLevelMMOLL = glucoseMeasurementToInsert.SugarLevelMMOLL;
                glucoseMeasurement.Unit = glucoseMeasurementToInsert.Unit;
            }
            else
            {
                if (rdmgdl.IsChecked == true)
                {
                    glucoseMeasurement.Unit = rdmgdl.Tag.ToString();

                    if (HelperMethods.ConvertToDecimal(txtSugarLevel.Text.Trim()) != glucoseMeasurement.SugarLevelMgDL)
                    {
                        // The typed value is taken as mg/dL and the mmol/L value is derived with
                        // ConvertMGDLtoMMOL, so both units are always stored together.
                        glucoseMeasurement.SugarLevelMgDL = Convert.ToDecimal(txtSugarLevel.Text.Trim());
                        glucoseMeasurement.SugarLevelMMOLL = GeneralMethods.ConvertMGDLtoMMOL(Convert.ToDecimal(txtSugarLevel.Text, GeneralDeclaration.CurrentAppCultureInfo));
                    }
                }
                else
                {
                    if (rdmmol.IsChecked == true)
                    {
                        glucoseMeasurement.Unit = rdmmol.Tag.ToString();
                        if (HelperMethods.ConvertToDecimal(txtSugarLevel.Text.Trim()) != glucoseMeasurement.SugarLevelMMOLL)
                        {
                            // The typed value is taken as mmol/L and the mg/dL value is derived
                            // with ConvertMMOLtoMGDL.
                            glucoseMeasurement.SugarLevelMMOLL = Convert.ToDecimal(txtSugarLevel.Text.Trim());
                            glucoseMeasurement.SugarLevelMgDL = GeneralMethods.ConvertMMOLtoMGDL(Convert.ToDecimal(txtSugarLevel.Text, GeneralDeclaration.CurrentAppCultureInfo));
                        }
                    }
                }
            }
           

            // A null check state leaves IncludeInGraph at the entity's default value.
            if(chkIncludeInGragh.IsChecked != null)
            glucoseMeasurement.IncludeInGraph = chkIncludeInGragh.IsChecked.Value;
            //mark meal time
            if (rdPreMeal.IsChecked == true)
                glucoseMeasurement.Marking = Convert.ToInt16(GlucoseMealTiming.Pre);
            else if (rdPostMeal.IsChecked == true)
                glucoseMeasurement.Marking = Convert.ToInt16(GlucoseMealTiming.Post);
            else if (rdGeneralMark.IsChecked == true)
                glucoseMeasurement.Marking = Convert.ToInt16(GlucoseMealTiming.GeneralMark);
            else if (rdNone.IsChecked == true)
                glucoseMeasurement.Marking = Convert.ToInt16(GlucoseMealTiming.None);

            // Stays None if no slot is checked; the matching loop below then finds a setting only
            // if one is named None.
            SettingsGlucoseTimeBlocks settingsTimeSlot = SettingsGlucoseTimeBlocks.None;
            if (rdBreakfast.IsChecked == true)
                settingsTimeSlot = SettingsGlucoseTimeBlocks.Breakfast;
            else if (rdLunch.IsChecked == true)
                settingsTimeSlot = SettingsGlucoseTimeBlocks.Lunch;
            else if (rdDinner.IsChecked == true)
                settingsTimeSlot = SettingsGlucoseTimeBlocks.Dinner;
            else if (rdBedTime.IsChecked == true)
                settingsTimeSlot = SettingsGlucoseTimeBlocks.Bedtime;

            // Uses the first duration setting whose Duration name matches the slot and stops
            // there. A non-matching setting sets the id to 0, so no match at all leaves 0.
            foreach (DeviceClassDurationSettings item in GeneralDeclaration.DurationSettingsForCurrentUser)
            {
                if (item.Duration.Equals(settingsTimeSlot.ToString()))
                {
                    glucoseMeasurement.DeviceClassDurationSettingId = item.DeviceClassDurationSettingID;
                    break;
                }
                else
                {

                    glucoseMeasurement.DeviceClassDurationSettingId=0;
                }
            }

            glucoseMeasurement.Comment = txtComment.Text.Trim();

            // Add marks the reading as manual. Edit carries the identity over, and MemoryEdit
            // carries only the temporary id.
            if (operationMode == OperationMode.Add)
                glucoseMeasurement.IsAddedManually = true;
            else if (operationMode == OperationMode.Edit)
            {
                // UpdatedDate is the local time of the save; for example, stored revision 3
                // becomes revision 4.
                glucoseMeasurement.UpdatedDate = DateTime.Now;
                // The revision follows on from the stored reading.
                glucoseMeasurement.Revision = glucoseMeasurementToInsert.Revision + 1;
                glucoseMeasurement.IsAddedManually = glucoseMeasurementToInsert.IsAddedManually;
                glucoseMeasurement.GlucoseMeasurementID = glucoseMeasurementToInsert.GlucoseMeasurementID;
                // A device reading stays flagged once it has been updated manually; otherwise it
                // is flagged only when the date or the time of day differs from the stored one.
                // For example, moving 08:00 to 08:30 sets the flag. Manual readings are never
                // flagged.
                if (!glucoseMeasurementToInsert.IsAddedManually)
                {
                    if (glucoseMeasurementToInsert.IsUpdatedManually)
                        glucoseMeasurement.IsUpdatedManually = true;
                    else
                    {
                        if (glucoseMeasurementToInsert.MeasurementDate != Convert.ToDateTime(dpDate.SelectedDate)
                            || glucoseMeasurementToInsert.MeasurementTime.TimeOfDay != new DateTime().Add(txtTime.SelectedTime).TimeOfDay)
                            glucoseMeasurement.IsUpdatedManually = true;
                        else
                            glucoseMeasurement.IsUpdatedManually = false;
                    }
                }
                else
                    glucoseMeasurement.IsUpdatedManually = false;
            }
            else //if memory edit, only bring this property from database
                glucoseMeasurement.TempMeasurementID = glucoseMeasurementToInsert.TempMeasurementID;//temporaryID fro memory measurements

            // GlucoseMeasurementID and Revision are set only in Edit mode.
            return glucoseMeasurement;
        }

        /// <summary>
        /// Method asks whether user really want to discard the change or not.
        /// Make a comparison on medication and glucoseMeasurement, to check
        /// if any changes has been made or not.
        /// </summary>
        /// <returns></returns>
        public bool AskUserToDiscardChange()
        {
            // MemoryEdit is reported to the compare helper as "Edit".
            string operationMessage = operationMode == OperationMode.Add ? "Add" : "Edit";
            // Compares the reading as loaded (null in Add mode before any save) with a new
            // snapshot of the controls.
            bool valueChanged = HelperMethods.CheckIfGlucoseMeasurementChanged(glucoseMeasurementToInsert, GetValuesFromUserControl(), operationMessage);
            if (valueChanged)
            {
                string msg = App.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                // The message's [val] placeholder is removed and [val1] becomes a line break.
                msg = msg.Replace("[val]", string.Empty);
                msg = msg.Replace("[val1]", "\n");
                // Yes means discard the changes and returns true; No returns false so the caller
                // keeps the window open.
                bool result = App.ShowYesNoMsg(msg, "");
                if (!result)
                {
                    return false;
                }
            }
            // Also true when nothing has changed, without asking.
            return true;
        }
        /// <summary>
        /// If Time is changed, we need to change the corresponding selection of duration...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTime_SelectedTimeChanged(object sender, RoutedPropertyChangedEventArgs<TimeSpan> e)
        {
            // Ignored while loading, so the slot stored with the reading is kept.
            if (pageLoadCompleted)
            {
                string duration = string.Empty;
                // Takes the first Glucose duration setting whose start-to-end window (time of day,
                // both ends inclusive) contains the selected time. For example, Breakfast from
                // 06:00 to 10:00 and a time of 07:30 selects Breakfast.
                DeviceClassDurationSettings data = GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.StartTime.Value.TimeOfDay <= this.txtTime.SelectedTime && d.EndTime.Value.TimeOfDay >= this.txtTime.SelectedTime && d.DeviceClassId == Convert.ToInt32(DeviceClassName.Glucose)).FirstOrDefault();
                // A time outside every window falls back to Bedtime.
                duration = data != null ? data.Duration : SettingsGlucoseTimeBlocks.Bedtime.ToString();
                if (duration.Equals(SettingsGlucoseTimeBlocks.Breakfast.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    rdBreakfast.IsChecked = true;
                else if (duration.Equals(SettingsGlucoseTimeBlocks.Lunch.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    rdLunch.IsChecked = true;
                else if (duration.Equals(SettingsGlucoseTimeBlocks.Dinner.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    rdDinner.IsChecked = true;
                else if (duration.Equals(SettingsGlucoseTimeBlocks.Bedtime.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    rdBedTime.IsChecked = true;
            }

        }
        //measurementMedicationRef control event on medication insert function
        void chGlucoseEditData_OnInsert(object sender, RoutedEventArgs e)
        {
            // Raised by the child in Edit mode; the names are then reloaded from the global link
            // list.
            isMedicationUpdated = true;
            UpdateMedicineNames();
        }

        //measurementMedicationRef control event on medication update function
        void chGlucoseEditData_OnMemoryUpdate(object sender, RoutedEventArgs e)
        {
            // A new list replaces the previous selection completely. Each Medication from the
            // child is copied into a link tagged with the current patient.
            memoryUpdatedMedications = new List<MeasurementMedicationRef>();
            foreach (Medication med in mmr.memoryUpdatedMeasurements)
            {
                MeasurementMedicationRef med1 = new MeasurementMedicationRef();
                med1.MedicationId = med.MedicationId;
                med1.Dose = med.Dose;
                med1.DoseDisplayValueOnly = med.DoseDisplayValueOnly;
                med1.DoseUnit = med.DoseUnit;
                med1.HowOftenTaken = med.HowOftenTaken;
                med1.PatientId = GeneralDeclaration.currentSelectedPatientId;
                med1.MedicationName = med.MedicationName;
                memoryUpdatedMedications.Add(med1);
            }
            UpdateMedicineNames();

        }

        //measurementMedicationRef control event on medication update function (for wait screen..)
        void chGlucoseEditData_OnDataTransferMemoryUpdate(object sender, RoutedEventArgs e)
        {
            // Same copy as the memory update, used when the child runs in DataTransfer mode.
            memoryUpdatedMedications = new List<MeasurementMedicationRef>();
            foreach (Medication med in mmr.memoryUpdatedMeasurements)
            {
                MeasurementMedicationRef med1 = new MeasurementMedicationRef();
                med1.MedicationId = med.MedicationId;
                med1.Dose = med.Dose;
                med1.DoseDisplayValueOnly = med.DoseDisplayValueOnly;
                med1.DoseUnit = med.DoseUnit;
                med1.HowOftenTaken = med.HowOftenTaken;
                med1.PatientId = GeneralDeclaration.currentSelectedPatientId;
                med1.MedicationName = med.MedicationName;
                memoryUpdatedMedications.Add(med1);
            }
            UpdateMedicineNames();

        }

        /// <summary>
        /// Refreshes selectedMedication and the medicine text; other user levels are left
        /// unchanged, since the link is hidden for them.
        /// </summary>
        void UpdateMedicineNames()
        {
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Edit reads the links stored for this measurement id from the global list; the
                // other modes copy the in-memory list.
                if (operationMode == OperationMode.Edit)
                    selectedMedication = GeneralDeclaration.measurementMedicationRefForCurrentUser.Where(m => m.GlucoseMeasurementId == glucoseMeasurementToInsert.GlucoseMeasurementID).Select(m => new MeasurementMedicationRef
                    {
                        MedicationId = m.MedicationId,
                        MedicationName = m.MedicationName,
                        Dose = m.Dose,
                        DoseUnit = m.DoseUnit,
                        HowOftenTaken = m.HowOftenTaken,
                        DoseDisplayValueOnly = m.DoseDisplayValueOnly
                    }).ToList();
                else
                {
                    if (memoryUpdatedMedications != null)
                        selectedMedication = memoryUpdatedMedications.Select(m => new MeasurementMedicationRef
                        {
                            MedicationId = m.MedicationId,
                            MedicationName = m.MedicationName,
                            Dose = m.Dose,
                            HowOftenTaken = m.HowOftenTaken,
                            DoseDisplayValueOnly = m.DoseDisplayValueOnly
                        }).ToList();
                }
                // Names are joined with "; ", so two medications named X and Y show as "X; Y", and
                // none shows as empty text.
                string selectedMedicine = string.Empty;
                foreach (MeasurementMedicationRef med in selectedMedication)
                {
                    if (!string.IsNullOrEmpty(selectedMedicine))
                        selectedMedicine += "; ";
                    selectedMedicine += med.MedicationName;
                }
                txtMedicine.Text = selectedMedicine;
            }
        }
        #endregion
    }
}
