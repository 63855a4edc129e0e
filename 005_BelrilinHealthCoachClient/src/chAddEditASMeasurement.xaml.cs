/*
 * Provides the dialog for adding or editing one activity sensor measurement: normal and intensive
 * durations, walked and run steps, date, hour, comment, graph flag and linked medications. The
 * caller sets operationMode and, for editing, asMeasurementUpdate before the window is shown. On
 * load, SetControlValues fills the controls from that record, and on save ValidateControls and
 * GetValuesToSave turn the controls back into an ASMeasurementDetails. Add and Edit write through
 * ASMeasurementService, while MemoryEdit only checks the device-transfer list in
 * GeneralDeclaration for a clash and leaves the edited record in asMeasurementUpdate. Medication
 * links are chosen in a child chMeasurementMedicationRef dialog whose events refill
 * memoryUpdatedMedications and the medicine text box.
 */
namespace Belrilin.HealthCoach.Client
{
    #region References

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Belrilin.HealthCoach.Client.HelperClasses;
    using Belrilin.HealthCoach.Core;
    using Belrilin.HealthCoach.Core.Entity;
    using Belrilin.HealthCoach.Core.Enums;
    using Belrilin.HealthCoach.Service;

    #endregion

    /// <summary>
    /// Interaction logic for chAddEditASMeasurement.xaml
    /// </summary>
    public partial class chAddEditASMeasurement : Window
    {
        #region Data Members, Delegates & Events
        /// <summary>
        /// Raised after a successful insert in Add mode with null sender and args, so nothing about
        /// the new record travels in the event itself.
        /// </summary>
        public event RoutedEventHandler OnInsert;
        /// <summary>
        /// Raised after a successful Edit save or an accepted MemoryEdit, and also on Cancel once
        /// the medication child dialog has raised OnInsert.
        /// </summary>
        public event RoutedEventHandler OnUpdate;
        /// <summary>
        /// Chosen by the caller before the window loads; SetControlValues, GetValuesToSave,
        /// btnSave_Click, AskUserToDiscardChange and the medication link all branch on it.
        /// </summary>
        public OperationMode operationMode;

        /// <summary>
        /// In Edit and MemoryEdit this is the record being edited, and SetControlValues reads it,
        /// so it must be set before loading; btnSave_Click replaces it with the values built from
        /// the controls.
        /// </summary>
        public ASMeasurementDetails asMeasurementUpdate;
        public ASMeasurements asMeasurementMaster;
        public string validationMessage;
        /// <summary>
        /// False while the Loaded handler fills the controls, and true once setup is done.
        /// </summary>
        public bool pageLoadCompleted = false;
        public ASMeasurementService asMeasurementService;
        public bool invalidInput;
        /// <summary>
        /// Set only after a save succeeds, which lets the Closing handler skip the unsaved-changes
        /// check.
        /// </summary>
        public bool isDataSaved;
        /// <summary>
        /// Set when the medication child dialog raises OnInsert, so that Cancel still raises
        /// OnUpdate and the owner can refresh.
        /// </summary>
        private bool isMedicationUpdated = false;
        private chMeasurementMedicationRef measurementMedicationRef;
        /// <summary>
        /// Medication links kept in memory for records not yet in the database; in Add mode they
        /// are attached to the new record on save, and the child dialog's memory events rebuild
        /// this list.
        /// </summary>
        public List<MeasurementMedicationRef> memoryUpdatedMedications = new List<MeasurementMedicationRef>();
        /// <summary>
        /// Copy of the links shown in txtMedicine, built by UpdateMedications; in Edit mode it is
        /// handed to the child dialog as the current selection.
        /// </summary>
        private List<MeasurementMedicationRef> selectedMedication = new List<MeasurementMedicationRef>();
        public bool ShowMedicationLink = true;
        /// <summary>
        /// Becomes true in GetValuesToSave when the date differs from the original record, and is
        /// passed to UpdateManualASMeasurementDetails; nothing in this class sets it back to false.
        /// </summary>
        public bool IsMeasurementDateChanged = false;
        
        #endregion

        /// <summary>
        /// Add inserts a new record through the service, Edit updates a stored record, and
        /// MemoryEdit changes a record in the device-transfer list held in GeneralDeclaration
        /// without writing it.
        /// </summary>
        public enum OperationMode
        {
            Add,
            Edit,            
            MemoryEdit
        };

        public chAddEditASMeasurement()
        {
            this.InitializeComponent();
            // Ties the dialog to the main application window; the load and close handlers below
            // carry the setup and the unsaved-changes check.
            this.Owner = Application.Current.MainWindow;
            this.Loaded +=new RoutedEventHandler(chAddEditASMeasurement_Loaded);
            this.Closing += new CancelEventHandler(chAddEditASMeasurement_Closing);
        }

        private void chAddEditASMeasurement_Loaded(object sender, RoutedEventArgs e)
        {
            pageLoadCompleted = false;
            // The hour picker follows the user's 12/24-hour setting and has minutes disabled, so
            // only the hour is chosen.
            txtTime.Is24Hours = GeneralDeclaration.settings.Is24Hours;
            txtTime.DisableMinute = true;
            asMeasurementService = new ASMeasurementService();
            // Registers this window as the current child page before the controls are filled.
            App.addEditASMeasurements = sender as chAddEditASMeasurement;
            // Sets the current opened page.
            App.SetCurrentPage(PageType.ChildWindow, null, App.addEditASMeasurements);
            // Fills the controls from operationMode and asMeasurementUpdate first; the user-level
            // step then only adjusts the comment label and the medication link.
            SetControlValues();
            ShowHideControlsOnUserLevel();
            pageLoadCompleted = true;
        }

        private void chAddEditASMeasurement_Closing(object sender, CancelEventArgs e)
        {
            // A saved dialog closes without asking. Otherwise App.CheckForChanges(true) decides,
            // and a false result cancels the close and leaves the window open. Both closing paths
            // reset the current page to none.
            if (isDataSaved)
            {
                App.SetCurrentPage(PageType.None, null, null);
            }
            else
            {
                bool hasChanges = App.CheckForChanges(true);
                if (!hasChanges)
                    e.Cancel = true;
                else
                {
                    App.SetCurrentPage(PageType.None, null, null);
                }
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // An empty string from ValidateControls means every check passed; any other value is
            // the warning text to show.
            string valResult = ValidateControls();
            if (valResult.Equals(string.Empty))
            {
                // Replaces the caller's record; GetValuesToSave has already copied its detail ID,
                // ASMeasurementId and manual flags into the new object.
                asMeasurementUpdate = this.GetValuesToSave();
                #region Insert New Record
                if (operationMode == OperationMode.Add)
                {
                    asMeasurementService = new ASMeasurementService();
                    asMeasurementUpdate.MeasurementMedicationRefToInsert = new List<MeasurementMedicationRef>();
                    // Attaches the links chosen through the child dialog, which exist only in
                    // memory until this insert.
                    asMeasurementUpdate.MeasurementMedicationRefToInsert = memoryUpdatedMedications;                  
                    // The service reports the outcome as a string; only the two exact texts below
                    // count as failures, and any other result is treated as success.
                    string result = asMeasurementService.InsertManualASMeasurement(asMeasurementUpdate);
                    if (result == "Duplicate record found.")
                    {
                        App.ShowWarningMsg(Application.Current.Resources["DuplicateMessage"].ToString());
                    }
                    else if (result == "Error occurred.")
                    {
                        App.ShowWarningMsg(Application.Current.Resources["WarningMessage"].ToString());
                    }
                    else
                    {
                        App.ShowOkMsg(Application.Current.Resources["AddMeasurementSuccess"].ToString());
                        isDataSaved = true;
                        // Setting DialogResult closes the modal window; isDataSaved is set first
                        // so the Closing handler does not ask about unsaved changes.
                        DialogResult = false;
                        this.OnInsert(null, null);
                    }
                }
                #endregion
                #region Update Existing Record in DataBase or Memory
                else
                {
                    if (operationMode == OperationMode.Edit)
                    {
                        #region Update Existing Record in DataBase
                        asMeasurementService = new ASMeasurementService();
                        // IsMeasurementDateChanged, as computed by GetValuesToSave, tells the
                        // service whether the date moved.
                        string result = asMeasurementService.UpdateManualASMeasurementDetails(asMeasurementUpdate, IsMeasurementDateChanged);
                        if (result == "Duplicate record found.")
                        {
                            App.ShowWarningMsg(Application.Current.Resources["DuplicateMessage"].ToString());
                        }
                        else if (result == "Error occurred.")
                        {
                            App.ShowWarningMsg(Application.Current.Resources["WarningMessage"].ToString());
                        }
                        else
                        {
                            App.ShowOkMsg(Application.Current.Resources["UpdateMeasurementSuccess"].ToString());
                            isDataSaved = true;
                            DialogResult = false;
                            this.OnUpdate(null, null);
                        }
                        #endregion
                    }
                    else if (operationMode == OperationMode.MemoryEdit)
                    {
                        #region Update Chart Memory
                        // Flattens the details of every device measurement into one list so that a
                        // clash can be searched across all of them.
                        List<ASMeasurementDetails> _objLis = new List<ASMeasurementDetails>();

                        foreach (ASMeasurements _objMaster in GeneralDeclaration.ASMeasurementsFromDevice)
                            _objLis.AddRange(_objMaster.ASMeasurementDetails);

                        ASMeasurementDetails data = new ASMeasurementDetails();
                        // A clash is another detail with the same calendar date and the same time
                        // of day, and the ID test stops the record from matching itself. For
                        // example, moving a reading to 09:00 on a day where another transferred
                        // reading already sits at 09:00 finds that reading.
                        data = _objLis.Where(detail => detail.MeasurementDate.Date == asMeasurementUpdate.MeasurementDate.Date && detail.MeasurementTime.Value.TimeOfDay == asMeasurementUpdate.MeasurementTime.Value.TimeOfDay && detail.ASMeasurementDetailID != asMeasurementUpdate.ASMeasurementDetailID).FirstOrDefault();

                        // No match, or a match whose ID is 0, is accepted; asMeasurementUpdate
                        // then holds the edited values, and nothing is written to the database
                        // here.
                        if (data == null || data.ASMeasurementDetailID == 0)
                        {
                            isDataSaved = true;
                            DialogResult = false;
                            this.OnUpdate(null, null);
                        }
                        else
                        {
                            App.ShowWarningMsg(Application.Current.Resources["DuplicateMessage"].ToString());
                        }                        

                        #endregion
                    }
                }
                #endregion
            }
            else
            {
                App.ShowWarningMsg(valResult);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // If the child dialog raised OnInsert, the owner is still notified so it can refresh,
            // even though the measurement itself is not saved.
            if (isMedicationUpdated)
                OnUpdate(null, null);
            // Closing through DialogResult runs the Closing handler, where the unsaved-changes
            // check can still cancel it.
            this.DialogResult = false;
        }

        #region Control events

        #region DatePicker

        private void dpDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dpDate.SelectedDate.HasValue)
            {
                // A typed date can fall inside the calendar's blackout range, so a future date
                // only shows an error here; the selection is kept, and ValidateControls rejects it
                // on save.
                if (dpDate.SelectedDate.Value.Date > DateTime.Now.Date)
                {
                    App.ShowErrorMsgWithResult(Application.Current.Resources["DateWarning"].ToString());
                }
            }
        }

        private void dpDate_KeyDown(object sender, KeyEventArgs e)
        {
            // Limits keystrokes to those GeneralValidations accepts for dates.
            GeneralValidations.ValidDateCharacters(sender, e);
        }

        #endregion

        #region TextBoxNormalDuration

        private void txtNormalDuration_KeyDown(object sender, KeyEventArgs e)
        {
            // Limits keystrokes to those GeneralValidations accepts as numbers.
            GeneralValidations.ValidNumbers(sender, e);
        }


        /// <summary>
        /// Allow digits for only pasted data too
        /// </summary>
        private void txtNormalDuration_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !GeneralValidations.AreAllValidChars(e.Text);
        }

        #endregion

        #endregion

        public bool AskUserToDiscardChange()
        {
            // MemoryEdit is compared under the same "Edit" rule as Edit.
            string condition = this.operationMode == OperationMode.Add ? "Add" : "Edit";
            // Calling GetValuesToSave here also runs its date comparison, which can set
            // IsMeasurementDateChanged.
            bool isChanged = HelperMethods.CheckIfASMeasurementChanged(this.asMeasurementUpdate, this.GetValuesToSave(), condition);
            // Returns false only when the values differ and the user answers no; it returns true
            // when nothing changed or the user agrees to discard.
            if (isChanged)
            {
                string message = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                string strOperation = this.operationMode == OperationMode.Add ? Application.Current.Resources["GlucoseAddEdit_TT_AddMeasurement"].ToString() : Application.Current.Resources["GlucoseAddEdit_TT_UpdateMeasurement"].ToString();
                // The placeholder [val] is dropped and [val1] becomes a line break in the resource
                // text.
                message = message.Replace("[val]", string.Empty);
                message = message.Replace("[val1]", "\n");
                bool my_result = App.ShowYesNoMsg(message, "");
                if (my_result == false)
                    return false;
            }
            return true;
        }

        #region Lifetime Methods

        /// <summary>
        /// Sets the control values.
        /// </summary>
        private void SetControlValues()
        {
            // Blacks out every date from tomorrow on, so the calendar offers only today and
            // earlier.
            dpDate.BlackoutDates.Add(new CalendarDateRange(DateTime.Today.Date.AddDays(1), DateTime.MaxValue.Date));

            if (this.operationMode == OperationMode.Add)
            {
                // New records are labelled as manually added, and the graph checkbox starts
                // checked.
                this.Title = Application.Current.Resources["ASAddEdit_TT_AddMeasurement"].ToString();
                this.txtblkManuallyAdded.Text = Application.Current.Resources["ASAddEdit_TB_ManuallyAdded"].ToString();
                this.txtblkManuallyAdded.Visibility = Visibility.Visible;
                this.imgManuallyAdded.Visibility = Visibility.Visible;
                this.chkIncludeInGragh.IsChecked = true;
            }
            else
            {
                this.Title = Application.Current.Resources["ASAddEdit_TT_UpdateMeasurement"].ToString();
                this.txtblkManuallyAdded.Text = Application.Current.Resources["ASAddEdit_TB_ManuallyUpdated"].ToString();
                // Edit and MemoryEdit fill every control from asMeasurementUpdate.
                this.dpDate.SelectedDate = this.asMeasurementUpdate.MeasurementDate;
                this.chkIncludeInGragh.IsChecked = this.asMeasurementUpdate.IsChecked;

                // A stored zero shows as an empty box. For example, StepRun 0 gives "", which
                // ValidateControls then treats as not entered rather than as a value below 1.
                this.txtNormalDuration.Text = HelperMethods.ConvertToString(asMeasurementUpdate.NormalDuration) == "0" ? string.Empty : HelperMethods.ConvertToString(asMeasurementUpdate.NormalDuration);
                this.txtIntensiveDuration.Text = HelperMethods.ConvertToString(asMeasurementUpdate.IntensiveDuration) == "0" ? string.Empty : HelperMethods.ConvertToString(asMeasurementUpdate.IntensiveDuration);
                this.txtNormalStep.Text = HelperMethods.ConvertToString(asMeasurementUpdate.StepWalked) == "0" ? string.Empty : HelperMethods.ConvertToString(asMeasurementUpdate.StepWalked);
                this.txtIntensiveStep.Text = HelperMethods.ConvertToString(asMeasurementUpdate.StepRun) == "0" ? string.Empty : HelperMethods.ConvertToString(asMeasurementUpdate.StepRun);
                
                this.txtComment.Text = asMeasurementUpdate.Comment;    
                // This is assigned after the IsChecked value above, so IncludeInGraph decides what
                // the checkbox shows.
                this.chkIncludeInGragh.IsChecked = this.asMeasurementUpdate.IncludeInGraph;            

                // Only the time of day of the stored Time is used, matching the hour-only picker.
                this.txtTime.SelectedTime = Convert.ToDateTime(asMeasurementUpdate.Time).TimeOfDay;
                // Device records get their four activity boxes disabled, leaving date, time,
                // comment, graph flag and medications editable; the label appears only once the
                // record has been updated manually.
                if (!this.asMeasurementUpdate.IsAddedManually)
                {
                    EnableDisableControls(false);
                    this.txtblkManuallyAdded.Text = Application.Current.Resources["ASAddEdit_TB_ManuallyUpdated"].ToString();
                    if (this.asMeasurementUpdate.IsUpdatedManually)
                    {
                        this.txtblkManuallyAdded.Visibility = Visibility.Visible;
                        this.imgManuallyAdded.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.txtblkManuallyAdded.Visibility = Visibility.Collapsed;
                        this.imgManuallyAdded.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // Manually added records keep all activity boxes editable and always show the
                    // manually added label.
                    EnableDisableControls(true);
                    this.txtblkManuallyAdded.Text = Application.Current.Resources["ASAddEdit_TB_ManuallyAdded"].ToString();
                    this.txtblkManuallyAdded.Visibility = Visibility.Visible;
                    this.imgManuallyAdded.Visibility = Visibility.Visible;
                }

                // Links are loaded only in the edit modes; in Add mode the box stays empty until
                // the child dialog reports a selection.
                UpdateMedications();
            }
        }

        /// <summary>
        /// Shows and Hides controls based on user level.
        /// </summary>
        private void ShowHideControlsOnUserLevel()
        {
            // If current user's level is set to advanced
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Advanced users get the longer comment label and the medication link; every other
                // level gets the basic label, and the link is hidden.
                this.txtblkComment.Text = Application.Current.Resources["ASAddEdit_DG_Comment"].ToString();
                stkMedicationLink.Visibility = Visibility.Visible;
            }
            else
            {
                this.txtblkComment.Text = Application.Current.Resources["ASAddEdit_DG_CommentBasic"].ToString();
                stkMedicationLink.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Updates the Medications.
        /// </summary>
        private void UpdateMedications()
        {
            // Only advanced users get a medication list; for other levels txtMedicine is left
            // untouched.
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString()))
            {
                if (operationMode == OperationMode.Edit)
                {
                    // Links are read from the per-user global list by this detail's ID and copied
                    // into new objects, so changes made to them by the child dialog do not alter
                    // the global entries.
                    this.selectedMedication = GeneralDeclaration.measurementMedicationRefForCurrentUser.Where(med => med.ASMeasurementDetailId == asMeasurementUpdate.ASMeasurementDetailID)
                                         .Select(med => new MeasurementMedicationRef
                                         {
                                             MedicationId = med.MedicationId,
                                             MedicationName = med.MedicationName,
                                             Dose = med.Dose,
                                             DoseUnit = med.DoseUnit,
                                             HowOftenTaken = med.HowOftenTaken,
                                             DoseDisplayValueOnly= med.DoseDisplayValueOnly
                                         }).ToList();
                }
                else
                {
                    // Add and MemoryEdit take their links from the in-memory list, copied into new
                    // objects.
                    if (memoryUpdatedMedications != null)
                    {
                        selectedMedication = memoryUpdatedMedications.Select(m => new MeasurementMedicationRef
                        {
                            MedicationId = m.MedicationId,
                            MedicationName = m.MedicationName,
                            Dose = m.Dose,
                            HowOftenTaken = m.HowOftenTaken,
                            DoseDisplayValueOnly = m.DoseDisplayValueOnly
                        }).ToList();
                    }
                }
                // Joins the names with "; ". For example, links named A and B give "A; B", and an
                // empty list clears the box.
                string medications = string.Empty;
                foreach (MeasurementMedicationRef med in selectedMedication)
                {
                    if (!string.IsNullOrEmpty(medications))
                        medications += "; ";
                    medications += med.MedicationName;
                }
                txtMedicine.Text = medications;
            }
        }

        /// <summary>
        /// Enables/Disables the Text fields.
        /// </summary>
        /// <param name="doDisable">if set to <c>true</c> the fields are enabled.</param>
        private void EnableDisableControls(bool doDisable = true)
        {
            // True enables the four activity boxes and false disables them.
            this.txtNormalStep.IsEnabled = doDisable;
            this.txtNormalDuration.IsEnabled = doDisable;
            this.txtIntensiveStep.IsEnabled = doDisable;
            this.txtIntensiveDuration.IsEnabled = doDisable;

        }

        /// <summary>
        /// Validates the controls.
        /// </summary>
        /// <returns></returns>
        private string ValidateControls()
        {
            // Missing mandatory labels collect in validationMessage, and the activity complaint
            // collects in validation; each entry starts with a line break.
            this.validationMessage = string.Empty;
            string validation = string.Empty;
            if (!this.dpDate.SelectedDate.HasValue || this.dpDate.Text.Trim().Equals(string.Empty))
                this.validationMessage += "\n" + this.txtblkDate.Text;

            if (this.txtTime.SelectedTime.ToString().Trim().Equals(string.Empty))
                this.validationMessage += "\n" + this.txtblkTime.Text;

            // The activity message appears only when all four boxes are empty or below 1; a single
            // value of 1 or more in any box passes this check.
            if ((txtNormalDuration.Text.Trim().Equals(string.Empty) || Convert.ToInt32(this.txtNormalDuration.Text.Trim()) < 1) && (txtIntensiveDuration.Text.Trim().Equals(string.Empty) || Convert.ToInt32(this.txtIntensiveDuration.Text.Trim()) < 1)
                && (txtNormalStep.Text.Trim().Equals(string.Empty) || Convert.ToInt32(this.txtNormalStep.Text.Trim()) < 1) && (txtIntensiveStep.Text.Trim().Equals(string.Empty) || Convert.ToInt32(this.txtIntensiveStep.Text.Trim()) < 1))
            {
                validation = "\n" + Application.Current.Resources["ASInputValidation"] + "\n" + txtblkNormalDuration.Text + "\n" + txtblkIntensiveDuration.Text + "\n" + txtblkNormalStep.Text + "\n" + txtblkIntensiveStep.Text;
            }

            if (!string.IsNullOrEmpty(this.validationMessage)) //Check for mandatory fields
            {
                // A missing date or time gives the FieldsRequired heading, then the missing
                // labels, then the activity message if there is one.
                this.validationMessage = Application.Current.Resources["FieldsRequired"] + this.validationMessage + validation;
                return this.validationMessage;
            }
            else if (!string.IsNullOrEmpty(validation)) //Check for input data
            {
                this.validationMessage = validation;
                return this.validationMessage;
            }
            else //Check for valid values
            {
                // Range checks run only after everything above passes: durations must be 1 to 3600
                // and steps 1 to 99999. For example, normal duration 4000, walked steps 500 and
                // intensive steps 0 give the ValidValue heading plus lines for normal duration and
                // intensive steps.
                string valueOutOfRange = string.Empty;

                if (this.dpDate.SelectedDate.HasValue)
                {
                    if (this.dpDate.SelectedDate.Value.Date > DateTime.Now.Date)
                    {
                        // A future date is listed first, ahead of the range lines.
                        valueOutOfRange = Application.Current.Resources["DateWarning"] + "\n";
                    }
                }

                if (txtNormalDuration.Text.Trim() != string.Empty && (Convert.ToInt32(txtNormalDuration.Text.Trim()) < 1 || Convert.ToInt32(txtNormalDuration.Text.Trim()) > 3600))
                    valueOutOfRange += "\n" + txtblkNormalDuration.Text + " (" + Application.Current.Resources["ASAddEdit_Range_NormalDuration"] + ")";

                if (txtIntensiveDuration.Text.Trim() != string.Empty && (Convert.ToInt32(txtIntensiveDuration.Text.Trim()) < 1 || Convert.ToInt32(txtIntensiveDuration.Text.Trim()) > 3600))
                    valueOutOfRange += "\n" + txtblkIntensiveDuration.Text + " (" + Application.Current.Resources["ASAddEdit_Range_IntensiveDuration"] + ")";

                if (txtNormalStep.Text.Trim() != string.Empty && (Convert.ToInt32(txtNormalStep.Text.Trim()) < 1 || Convert.ToInt32(txtNormalStep.Text.Trim()) > 99999))
                    valueOutOfRange += "\n" + txtblkNormalStep.Text + " (" + Application.Current.Resources["ASAddEdit_Range_NormalSteps"] + ")";

                if (txtIntensiveStep.Text.Trim() != string.Empty && (Convert.ToInt32(txtIntensiveStep.Text.Trim()) < 1 || Convert.ToInt32(txtIntensiveStep.Text.Trim()) > 99999))
                    valueOutOfRange += "\n" + txtblkIntensiveStep.Text + " (" + Application.Current.Resources["ASAddEdit_Range_IntensiveSteps"] + ")";

                if (!string.IsNullOrEmpty(valueOutOfRange))
                    valueOutOfRange = Application.Current.Resources["ValidValue"].ToString() + "\n" + valueOutOfRange;

                return valueOutOfRange;
            }
        }

        /// <summary>
        /// Gets the values to save.
        /// </summary>
        /// <returns>The Activity sensor object filled with new values.</returns>
        private ASMeasurementDetails GetValuesToSave()
        {
            // Builds a fresh object from the controls and leaves asMeasurementUpdate unchanged.
            ASMeasurementDetails asMeasurement = new ASMeasurementDetails();
            asMeasurement.MeasurementDate = Convert.ToDateTime(this.dpDate.SelectedDate);
            DateTime date = new DateTime();
            // MeasurementTime is the default DateTime plus the chosen time, so only its time of
            // day carries meaning; date keeps that value for the comparison below.
            asMeasurement.MeasurementTime = date = date.Add(this.txtTime.SelectedTime);

            asMeasurement.IntensiveDuration = HelperMethods.ConvertToInt(this.txtIntensiveDuration.Text);
            asMeasurement.NormalDuration = HelperMethods.ConvertToInt(this.txtNormalDuration.Text);
            asMeasurement.StepWalked = HelperMethods.ConvertToInt(this.txtNormalStep.Text);
            asMeasurement.StepRun = HelperMethods.ConvertToInt(this.txtIntensiveStep.Text);
            asMeasurement.Comment = this.txtComment.Text.Trim();
            // The patient comes from the currently selected patient, not from the record being
            // edited.
            asMeasurement.PatientID = GeneralDeclaration.currentSelectedPatientId;
            asMeasurement.IncludeInGraph = this.chkIncludeInGragh.IsChecked.Value;

            if (this.operationMode == OperationMode.Add)
            {
                // Records created in Add mode are always marked as manually added.
                asMeasurement.IsAddedManually = true;
            }
            else
            {
                asMeasurement.IsAddedManually = this.asMeasurementUpdate.IsAddedManually;
                asMeasurement.ASMeasurementDetailID = this.asMeasurementUpdate.ASMeasurementDetailID;
                asMeasurement.ASMeasurementId = this.asMeasurementUpdate.ASMeasurementId;

                // For device records, IsUpdatedManually stays true once it is set; otherwise it
                // becomes true only if the date or time changed. For example, a device reading at
                // 08:00 moved to 09:00 gives true, while a change to the comment alone gives
                // false. Manually added records are never marked as updated.
                if (!this.asMeasurementUpdate.IsAddedManually)
                {
                    if (this.asMeasurementUpdate.IsUpdatedManually)
                    {
                        asMeasurement.IsUpdatedManually = true;
                    }
                    else if (this.asMeasurementUpdate.MeasurementDate == Convert.ToDateTime(this.dpDate.SelectedDate) && this.asMeasurementUpdate.MeasurementTime.Value.TimeOfDay == date.TimeOfDay)
                    {
                        asMeasurement.IsUpdatedManually = false;
                    }
                    else
                    {
                        asMeasurement.IsUpdatedManually = true;
                    }
                }
                else
                {
                    asMeasurement.IsUpdatedManually = false;
                }

                // Compares the full DateTime values of the new and original dates.
                if (asMeasurement.MeasurementDate != this.asMeasurementUpdate.MeasurementDate)
                    IsMeasurementDateChanged = true;
            }

            return asMeasurement;
        }
        #endregion

        #region Medication Management
        private void lnkChooseMedicine_Click(object sender, RoutedEventArgs e)
        {
            HelperClass helper = new HelperClass();
            // Loads the medication data for the record's patient when there is one with a positive
            // ID, before checking whether any medication exists.
            if (this.asMeasurementUpdate != null && this.asMeasurementUpdate.PatientID > 0)
            {
                helper.SelectMedicationAndMedicationRefByPatientId(this.asMeasurementUpdate.PatientID);
            }

            bool medicationExist = helper.CheckIfMedicationExistsForCurrentUser();
            if (medicationExist)
            {
                string message = string.Empty;
                measurementMedicationRef = new chMeasurementMedicationRef();
                measurementMedicationRef.parentDeviceClass = DeviceClassName.ActivitySensor;
                if (operationMode == OperationMode.Edit)
                {
                    // Edit passes the displayed selection and the detail ID, and the child works
                    // in its Add mode.
                    measurementMedicationRef.selectedMedications = selectedMedication;
                    measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.Add;
                    measurementMedicationRef.measurementID = asMeasurementUpdate.ASMeasurementDetailID;
                }
                else if (operationMode == OperationMode.Add)
                {
                    // Add hands over the in-memory list in the child's MemoryEdit mode, while
                    // MemoryEdit uses the child's DataTransfer mode.
                    measurementMedicationRef.selectedMedications = memoryUpdatedMedications;
                    measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.MemoryEdit;
                }
                else if (operationMode == OperationMode.MemoryEdit)
                { 
                    measurementMedicationRef.selectedMedications = memoryUpdatedMedications;
                    measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.DataTransfer;
                }
                // The handlers are attached before ShowDialog, which blocks until the child window
                // closes.
                measurementMedicationRef.OnMemoryUpdate += new RoutedEventHandler(chAddEditASData_OnMemoryUpdate);
                measurementMedicationRef.OnDataTransferMemoryUpdate += new RoutedEventHandler(chAddEditASData_OnDataTransferMemoryUpdate);
                measurementMedicationRef.OnInsert += new RoutedEventHandler(chAddEditASData_OnInsert);
                measurementMedicationRef.ShowDialog();
            }
            else
            {
                // Without any medication for the user, a warning is shown and no child dialog
                // opens.
                App.ShowWarningMsg(Application.Current.Resources["NoMedicationError"].ToString());
            }
        }

        private void chAddEditASData_OnMemoryUpdate(object sender, RoutedEventArgs e)
        {
            // Discards the previous list and rebuilds it from the child's Medication objects,
            // stamping the current patient on each, then refreshes the displayed names.
            memoryUpdatedMedications = new List<MeasurementMedicationRef>();
            foreach (Medication m in measurementMedicationRef.memoryUpdatedMeasurements)
            {
                MeasurementMedicationRef medRef = new MeasurementMedicationRef();
                medRef.MedicationId = m.MedicationId;
                medRef.Dose = m.Dose;
                medRef.DoseDisplayValueOnly = m.DoseDisplayValueOnly;
                medRef.DoseUnit = m.DoseUnit;
                medRef.HowOftenTaken = m.HowOftenTaken;
                medRef.PatientId = GeneralDeclaration.currentSelectedPatientId;
                medRef.MedicationName = m.MedicationName;
                memoryUpdatedMedications.Add(medRef);
            }
            UpdateMedications();
        }

        private void chAddEditASData_OnDataTransferMemoryUpdate(object sender, RoutedEventArgs e)
        {
            // Same rebuild for the DataTransfer mode used when this window is in MemoryEdit.
            memoryUpdatedMedications = new List<MeasurementMedicationRef>();
            foreach (Medication m in measurementMedicationRef.memoryUpdatedMeasurements)
            {
                MeasurementMedicationRef medRef = new MeasurementMedicationRef();
                medRef.MedicationId = m.MedicationId;
                medRef.Dose = m.Dose;
                medRef.DoseDisplayValueOnly = m.DoseDisplayValueOnly;
                medRef.DoseUnit = m.DoseUnit;
                medRef.HowOftenTaken = m.HowOftenTaken;
                medRef.PatientId = GeneralDeclaration.currentSelectedPatientId;
                medRef.MedicationName = m.MedicationName;
                memoryUpdatedMedications.Add(medRef);
            }
            UpdateMedications();
        }

        private void chAddEditASData_OnInsert(object sender, RoutedEventArgs e)
        {
            // Marks the links as changed for Cancel; in Edit mode UpdateMedications then rereads
            // the global list for this detail.
            isMedicationUpdated = true;
            UpdateMedications();
        }
        
        #endregion
    }
}
