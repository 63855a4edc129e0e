/*
 * A WPF dialog for adding or editing one blood pressure reading: systolic, diastolic, pulse, date,
 * time, comment, heart rhythm flag, rest indicator, stress level and linked medications. On load
 * it fills its controls from the caller-supplied measure field, which must be set beforehand, and
 * shows or hides the advanced fields by the current patient's user level. Save validates the
 * controls and builds a fresh Measurements object through GetValuesFromUserControl. In
 * "MemoryUpdate" mode that object is only handed back through OnMemoryUpdate; otherwise it is
 * inserted or updated through MeasurementsService and OnUpdate is raised. Medications are picked
 * in a child chMeasurementMedicationRef window, whose events refill memoryUpdatedMedications and
 * the medicine text box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using System.ComponentModel;
using Belrilin.HealthCoach.Service;
using System.Windows.Input;
using Belrilin.HealthCoach.Client.HelperClasses;
using System.Threading;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for chBPEditData.xaml
    /// </summary>
    public partial class chBPEditData : Window
    {
        #region Variable Declaration

        /// <summary>
        /// Reading supplied by the caller before the window loads. IsAddMode chooses between add
        /// and edit behaviour, and AssignValues, Save, the change check and the medication picker
        /// all read it.
        /// </summary>
        public Measurements measure;
        /// <summary>
        /// Set on every Save that passes validation, before OnMemoryUpdate or the service call, so
        /// a handler can read the built values from the window.
        /// </summary>
        public Measurements measurement;

        /// <summary>
        /// Created anew on each save that does not use the memory path.
        /// </summary>
        private MeasurementsService measurementService;
        /// <summary>
        /// Backing delegate for OnUpdate. It is raised after a successful insert or update, and on
        /// Cancel when medications were inserted during this session.
        /// </summary>
        private RoutedEventHandler _update;
        /// <summary>
        /// Subscriptions use a lock-free loop: the handler is combined with a snapshot of the
        /// field, and the result is stored only if the field still holds that snapshot; otherwise
        /// the loop retries with the newer value.
        /// </summary>
        public event RoutedEventHandler OnUpdate
        {
            add
            {
                RoutedEventHandler _prev;
                RoutedEventHandler _cur = _update;
                do
                {
                    _prev = _cur;
                    RoutedEventHandler _new = (RoutedEventHandler)Delegate.Combine(_prev, value);
                    // CompareExchange returns what _update held before the call. If that equals
                    // _prev, the swap took place and the loop ends; a different value means
                    // another thread changed the list, and the combine is redone on top of it.
                    _cur = System.Threading.Interlocked.CompareExchange(ref _update, _new, _prev);
                }
                while (_cur != _prev);
            }
            remove
            {
                RoutedEventHandler _prev;
                RoutedEventHandler _cur = _update;
                do
                {
                    _prev = _cur;
                    // Delegate.Remove returns the list unchanged when value is not subscribed, so
                    // removing an unknown handler still finishes after one successful exchange.
                    RoutedEventHandler _new = (RoutedEventHandler)Delegate.Remove(_prev, value);
                    _cur = System.Threading.Interlocked.CompareExchange(ref _update, _new, _prev);
                }
                while (_cur != _prev);
            }
        }

        /// <summary>
        /// Backing delegate for OnMemoryUpdate, raised only on the memory-update save path, and
        /// only when at least one handler is attached.
        /// </summary>
        private RoutedEventHandler _memoryUpdate;
        /// <summary>
        /// Same compare-and-retry pattern as OnUpdate, applied to _memoryUpdate.
        /// </summary>
        public event RoutedEventHandler OnMemoryUpdate
        {
            add
            {
                RoutedEventHandler _prev;
                RoutedEventHandler _cur = _memoryUpdate;
                do
                {
                    _prev = _cur;
                    RoutedEventHandler _new = (RoutedEventHandler)Delegate.Combine(_prev, value);
                    _cur = System.Threading.Interlocked.CompareExchange(ref _memoryUpdate, _new, _prev);
                }
                while (_cur != _prev);
            }
            remove
            {
                RoutedEventHandler _prev;
                RoutedEventHandler _cur = _memoryUpdate;
                do
                {
                    _prev = _cur;
                    RoutedEventHandler _new = (RoutedEventHandler)Delegate.Remove(_prev, value);
                    _cur = System.Threading.Interlocked.CompareExchange(ref _memoryUpdate, _new, _prev);
                }
                while (_cur != _prev);
            }
        }

        /// <summary>
        /// The value "MemoryUpdate" means the reading came from a device transfer and is not saved
        /// here. Save only hands the values back through OnMemoryUpdate. AskUserToDiscardChange
        /// sets this field to "Add" or "Edit" only during its change check, then restores it.
        /// </summary>
        public string operationMode = string.Empty;
        /// <summary>
        /// Rebuilt from empty on every ValidateAllControls call; an empty result means the input is
        /// valid.
        /// </summary>
        private string validationMessage = string.Empty;

        /// <summary>
        /// Mirrors the slider value and is read by GetValuesFromUserControl. Convert.ToInt32 rounds
        /// halves to even, so 2.5 is stored as 2 and 3.5 as 4.
        /// </summary>
        private double stressLevel;
        /// <summary>
        /// When true, the Closing handler skips the discard prompt. Each save path sets it before
        /// assigning DialogResult.
        /// </summary>
        public bool isDataSaved;

        /// <summary>
        /// Medications currently shown in txtMedicine. UpdateMedicineNames rebuilds it, and in Edit
        /// mode it is passed to the medication window.
        /// </summary>
        private List<MeasurementMedicationRef> selectedMedication = new List<MeasurementMedicationRef>();
        /// <summary>
        /// Medications returned by the child window. The list instance itself is attached to the
        /// built measurement as MeasurementMedicationRefToInsert.
        /// </summary>
        public List<MeasurementMedicationRef> memoryUpdatedMedications = new List<MeasurementMedicationRef>();
        /// <summary>
        /// Child medication window. Its memoryUpdatedMeasurements list is read by the two
        /// memory-update handlers while it is open.
        /// </summary>
        private chMeasurementMedicationRef measurementMedicationRef;
        /// <summary>
        /// Set by the OnInsert handler. It makes Cancel raise OnUpdate even though the reading
        /// itself is not saved.
        /// </summary>
        public bool isMedicationUpdated = false;

        #endregion

        #region Constructor

        public chBPEditData()
        {
            try
            {
                // Any exception from setting the owner is swallowed, so the dialog still opens
                // without an owner.
                this.Owner = System.Windows.Application.Current.MainWindow;
            }
            catch (System.Exception)
            {
            }

            InitializeComponent();

            this.Loaded += new RoutedEventHandler(chEditAnalysis_Loaded);
            this.Closing += new CancelEventHandler(chBPEditData_Closing);

            // Each handler marks the typed text handled when it contains a character
            // GeneralValidations rejects, so that text never reaches the box.
            this.txtSys.PreviewTextInput += new TextCompositionEventHandler(txtSys_PreviewTextInput);
            this.txtDia.PreviewTextInput += new TextCompositionEventHandler(txtDia_PreviewTextInput);
            this.txtPulseMin.PreviewTextInput += new TextCompositionEventHandler(txtPulseMin_PreviewTextInput);
        }
        #endregion

        #region Events

        /// <summary>
        /// Load order matters: AssignValues must set the slider from the reading before stressLevel
        /// is read from it, and ChangesForAdvanceLevelUser then hides or shows fields for the
        /// patient's user level.
        /// </summary>
        private void chEditAnalysis_Loaded(Object sender, RoutedEventArgs e)
        {
            if (sender != null)
                App.chBloodPressureMeasurement = sender as chBPEditData;

            txtTime.Is24Hours = GeneralDeclaration.settings.Is24Hours;
            // Greys out every day from tomorrow through DateTime.MaxValue in the calendar. If
            // today is the 10th, the 11th onward cannot be clicked.
            dpDate.BlackoutDates.Add(new CalendarDateRange(DateTime.Now.Date.AddDays(1), DateTime.MaxValue));

            // Registers this window as the app's current child-window page; Closing resets the
            // page to None.
            App.SetCurrentPage(PageType.ChildWindow, null, App.chBloodPressureMeasurement);

            AssignValues();
            ChangesForAdvanceLevelUser();
            stressLevel = sldStressLevel.Value;

            btnSave.Focus();
        }

        /// <summary>
        /// An unsaved window asks App.CheckForChanges, and a false reply cancels the close. The
        /// current page is reset to None even when the close is cancelled.
        /// </summary>
        private void chBPEditData_Closing(object sender, CancelEventArgs e)
        {
            if (!isDataSaved)
            {
                bool isDiscard = App.CheckForChanges(true);
                if (!isDiscard)
                    e.Cancel = true;
            }
            App.SetCurrentPage(PageType.None, null, null);
        }

        /// <summary>
        /// Nothing is built or saved unless ValidateAllControls returns an empty string; otherwise
        /// its whole message is shown as one warning.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string strValidationMessages = ValidateAllControls();

            if (string.IsNullOrEmpty(strValidationMessages))
            {
                measurement = new Measurements();
                // Collects the control values together with the manual-edit flags, IDs and
                // duration setting id that GetValuesFromUserControl derives.
                measurement = GetValuesFromUserControl();

                // Memory path: nothing is written through the service. isDataSaved must be true
                // before DialogResult is assigned, because assigning it closes the window and runs
                // Closing, which would otherwise prompt.
                if (operationMode.Equals("MemoryUpdate", StringComparison.OrdinalIgnoreCase))
                {
                    isDataSaved = true;

                    // This path ends with DialogResult true, while both service paths end with
                    // false.
                    DialogResult = true;

                    if (_memoryUpdate != null)
                        _memoryUpdate.Invoke(null, null);
                }
                else
                {
                    measurementService = new MeasurementsService();

                    if (measure.IsAddMode)
                    {
                        // The service reports its outcome as a string. Only the two exact messages
                        // below count as failures; any other text is treated as success.
                        string mesageAfterInsertion = measurementService.InsertMeasurementsSingle(measurement, true);
                        switch (mesageAfterInsertion)
                        {
                            case "Duplicate record found.":
                                App.ShowWarningMsg(Application.Current.Resources["DuplicateMessage"].ToString());
                                break;
                            case "Error occurred.":
                                App.ShowWarningMsg(Application.Current.Resources["WarningMessage"].ToString());
                                break;
                            default:
                                App.ShowOkMsg(Application.Current.Resources["AddMeasurementSuccess"].ToString());
                                // isDataSaved is set before DialogResult so the close it triggers
                                // does not ask about discarding.
                                this.isDataSaved = true;
                                DialogResult = false;
                                _update.Invoke(null, null);
                                break;
                        }
                    }
                    else
                    {
                        // Updates follow the same string protocol as inserts: two exact failure
                        // texts, and anything else is success.
                        string responseMessage = measurementService.UpdateMeasurements(measurement);

                        if (responseMessage == "Duplicate record found.")
                            App.ShowWarningMsg(Application.Current.Resources["DuplicateMessage"].ToString());
                        else if (responseMessage == "Error occurred.")
                            App.ShowWarningMsg(Application.Current.Resources["WarningMessage"].ToString());
                        else
                        {
                            App.ShowOkMsg(Application.Current.Resources["UpdateMeasurementSuccess"].ToString());
                            isDataSaved = true;
                            DialogResult = false;
                            _update.Invoke(null, null);
                        }
                    }
                }
            }
            else
                App.ShowWarningMsg(strValidationMessages);
        }

        /// <summary>
        /// Medication rows inserted through the child window exist whether or not the reading is
        /// saved, so OnUpdate is still raised. DialogResult false then closes the window, and
        /// Closing runs its discard check because isDataSaved is still false. Exceptions go to
        /// GeneralMethods.HandleError.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try 
            {
                if(isMedicationUpdated)
                    _update.Invoke(null, null);
                
                DialogResult = false;
            }
            catch (Exception er)
            {
                GeneralMethods.HandleError(er);
            }
        }

        /// <summary>
        /// This handler and the next two do the same thing: copy the slider value into stressLevel
        /// and show it as text beside the slider.
        /// </summary>
        private void sldStressLevel_SelectionChanged(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            stressLevel = sldStressLevel.Value;
            txtblkStressLevelValue.Text = Convert.ToString(stressLevel);
        }

        private void sldStressLevel_DragCompleted(object sender, Telerik.Windows.Controls.RadDragCompletedEventArgs e)
        {
            stressLevel = sldStressLevel.Value;
            txtblkStressLevelValue.Text = Convert.ToString(stressLevel);
        }

        private void sldStressLevel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            stressLevel = sldStressLevel.Value;
            txtblkStressLevelValue.Text = Convert.ToString(stressLevel);
        }

        /// <summary>
        /// Key filtering for the date box is delegated to GeneralValidations.ValidDateCharacters.
        /// </summary>
        private void dpDate_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidDateCharacters(sender, e);
        }

        /// <summary>
        /// A cleared date is ignored. A future date only triggers an error message and stays
        /// selected; Save then rejects it through ValidateAllControls.
        /// </summary>
        private void dpDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!dpDate.SelectedDate.HasValue)
                return;

            if (dpDate.SelectedDate.Value.Date > DateTime.Now.Date)
            {
                App.ShowErrorMsgWithResult(Application.Current.Resources["DateWarning"].ToString());
            }
        }

        /// <summary>
        /// Key filtering for the three reading boxes is delegated to
        /// GeneralValidations.ValidNumbers.
        /// </summary>
        private void txtSys_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidNumbers(sender, e);
        }

        private void txtDia_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidNumbers(sender, e);
        }

        private void txtPulseMin_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidNumbers(sender, e);
        }

        /// <summary>
        /// Handled is true, meaning the input is blocked, whenever AreAllValidChars rejects any
        /// character of the text.
        /// </summary>
        void txtPulseMin_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !GeneralValidations.AreAllValidChars(e.Text);
        }

        void txtDia_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !GeneralValidations.AreAllValidChars(e.Text);
        }

        void txtSys_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !GeneralValidations.AreAllValidChars(e.Text);
        }

        /// <summary>
        /// Raised by the child window after it inserts medication rows. The flag makes Cancel
        /// notify the caller, and the medicine names are refreshed.
        /// </summary>
        private void chBPEditData_OnInsert(object sender, RoutedEventArgs e)
        {
            isMedicationUpdated = true;
            UpdateMedicineNames();
        }

        /// <summary>
        /// Replaces memoryUpdatedMedications with new MeasurementMedicationRef copies of the
        /// child's list rather than merging; an empty child list leaves no medications.
        /// </summary>
        private void chBPEditData_OnMemoryUpdate(object sender, RoutedEventArgs e)
        {
            memoryUpdatedMedications = new List<MeasurementMedicationRef>();
            MeasurementMedicationRef refMedMedication;
            foreach (Medication newMed in measurementMedicationRef.memoryUpdatedMeasurements)
            {
                refMedMedication = new MeasurementMedicationRef();
                refMedMedication.MedicationId = newMed.MedicationId;
                refMedMedication.DoseDisplayValueOnly = newMed.DoseDisplayValueOnly;
                refMedMedication.Dose = newMed.Dose;
                refMedMedication.DoseUnit = newMed.DoseUnit;
                refMedMedication.HowOftenTaken = newMed.HowOftenTaken;
                // The patient id comes from the globally selected patient, not from measure.
                refMedMedication.PatientId = GeneralDeclaration.currentSelectedPatientId;
                refMedMedication.MedicationName = newMed.MedicationName;

                this.memoryUpdatedMedications.Add(refMedMedication);
            }

            UpdateMedicineNames();
        }

        /// <summary>
        /// Same mapping as chBPEditData_OnMemoryUpdate, used when the child window runs in
        /// data-transfer mode.
        /// </summary>
        private void chBPEditData_OnDataTransferMemoryUpdate(object sender, RoutedEventArgs e)
        {
            memoryUpdatedMedications = new List<MeasurementMedicationRef>();
            MeasurementMedicationRef refMedMedication;
            foreach (Medication newMed in measurementMedicationRef.memoryUpdatedMeasurements)
            {
                refMedMedication = new MeasurementMedicationRef();
                refMedMedication.MedicationId = newMed.MedicationId;
                refMedMedication.DoseDisplayValueOnly = newMed.DoseDisplayValueOnly;
                refMedMedication.Dose = newMed.Dose;
                refMedMedication.DoseUnit = newMed.DoseUnit;
                refMedMedication.HowOftenTaken = newMed.HowOftenTaken;
                refMedMedication.PatientId = GeneralDeclaration.currentSelectedPatientId;
                refMedMedication.MedicationName = newMed.MedicationName;

                this.memoryUpdatedMedications.Add(refMedMedication);
            }

            UpdateMedicineNames();
        }

        /// <summary>
        /// Loads the patient's medications when measure has a positive patient id, warns when the
        /// user has none, and otherwise opens the child window in one of three modes described
        /// below.
        /// </summary>
        private void lnkChooseMedicine_Click(object sender, RoutedEventArgs e)
        {
            HelperClass hc = new HelperClass();
            if (measure != null && measure.PatientId > 0)
                hc.SelectMedicationAndMedicationRefByPatientId(measure.PatientId);
           
            bool isMedicationExist = hc.CheckIfMedicationExistsForCurrentUser();
           if (isMedicationExist)
           {
               measurementMedicationRef = new chMeasurementMedicationRef();
               measurementMedicationRef.parentDeviceClass = DeviceClassName.BloodPressure;
               // measure is dereferenced here, so the picker needs a reading even though the lines
               // above test measure for null.
               measurementMedicationRef.measurementID = measure.MeasurementID;
               measurementMedicationRef.OnMemoryUpdate += new RoutedEventHandler(chBPEditData_OnMemoryUpdate);
               measurementMedicationRef.OnInsert += new RoutedEventHandler(chBPEditData_OnInsert);
               measurementMedicationRef.OnDataTransferMemoryUpdate += new RoutedEventHandler(chBPEditData_OnDataTransferMemoryUpdate);

               // The comparison is case-sensitive here. "MemoryUpdate" gives DataTransfer with the
               // returned list, a saved reading (ID > 0) gives Edit with the displayed list, and
               // anything else gives MemoryEdit.
               if (operationMode == "MemoryUpdate")
               {
                   measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.DataTransfer;
                   measurementMedicationRef.selectedMedications = memoryUpdatedMedications;
               }
               else
                   if (measure != null && measure.MeasurementID > 0)
                   {
                       measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.Edit;
                       measurementMedicationRef.selectedMedications = selectedMedication;
                   }
                   else
                   {
                       measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.MemoryEdit;
                       measurementMedicationRef.selectedMedications = memoryUpdatedMedications;
                   }

               // ShowDialog blocks until the child closes; the three subscribed events fire while
               // it is open.
               measurementMedicationRef.ShowDialog();
           }
           else
           {
               App.ShowWarningMsg(Application.Current.Resources["NoMedicationError"].ToString());
           }
            
        }    

        #endregion

        #region Helper Methods

        /// <summary>
        /// This method assigns corresponding values to controls.
        /// This would assign the default values first if it is in Add mode.
        /// If it is in Edit mode, it would assign the available values.
        /// </summary>
        private void AssignValues()
        {
            // Add mode only sets defaults: include in graph, no rest, and the "manually added"
            // marker. The value fields are left as the XAML defines them.
            if (measure.IsAddMode)
            {
                chkIncludeInGragh.IsChecked = true;
                rdNoRest.IsChecked = true;
                lblManuallyAdded.Text = Application.Current.Resources["Analysis_DG_ManuallyAdded"].ToString();
                lblManuallyAdded.Visibility = Visibility.Visible;

                imgManuallyAdded.Visibility = Visibility.Visible;
                this.Title = Application.Current.Resources["Analysis_TT_AddMeasurement"].ToString();
            }
            else
            {
                this.Title = Application.Current.Resources["Analysis_TT_UpdateMeasurement"].ToString(); 
                chkIncludeInGragh.IsChecked = measure.IncludeInGraph; 
                // Device readings, which were not added manually, keep systolic, diastolic and
                // pulse read-only. They show a marker only if they were edited manually before.
                if (!measure.IsAddedManually)
                {
                    this.txtSys.IsReadOnly = true;
                    this.txtDia.IsReadOnly = true;
                    this.txtPulseMin.IsReadOnly = true;
                    if (measure.IsUpdatedManually)
                    {
                        lblManuallyAdded.Text = Application.Current.Resources["Analysis_DG_ManuallyUpdated"].ToString(); 
                        lblManuallyAdded.Visibility = Visibility.Visible; 
                        imgManuallyAdded.Visibility = Visibility.Visible; 
                    }

                }
                else
                {
                    this.txtSys.IsReadOnly = false;
                    this.txtDia.IsReadOnly = false;
                    this.txtPulseMin.IsReadOnly = false;
                    lblManuallyAdded.Text = Application.Current.Resources["Analysis_DG_ManuallyAdded"].ToString();
                    lblManuallyAdded.Visibility = Visibility.Visible;
                    imgManuallyAdded.Visibility = Visibility.Visible;
                }

                // A date after today is not loaded into the picker. The notice shows it in place
                // of [Date], and the picker stays empty, so Save reports the date as missing until
                // one is chosen.
                if (measure.MeasurementDate.Value.Date <= DateTime.Now.Date)
                    dpDate.SelectedDate = measure.MeasurementDate;
                else
                {
                    stkFutureDate.Visibility = System.Windows.Visibility.Visible;
                    txtblkFutureDateMsg.Text = Application.Current.Resources["Analysis_TB_FutureDateInfo"].ToString().Replace("[Date]", measure.MeasurementDate.Value.ToShortDateString());
                }

                // measure.Time is parsed as a date-time string and only its time of day is kept;
                // "14:30" becomes 14:30:00.
                txtTime.SelectedTime = Convert.ToDateTime(measure.Time).TimeOfDay;
                txtSys.Text = measure.Systolic.ToString();
                txtDia.Text = measure.Diastolic.ToString();
                txtPulseMin.Text = measure.Pulse.ToString();   
                
                // In memory-update mode the comment box shows CommentWithMedication instead of
                // Comment.
                if (operationMode.Equals("MemoryUpdate", StringComparison.OrdinalIgnoreCase))
                {
                    txtComment.Text = measure.CommentWithMedication;
                }
                else
                {
                    txtComment.Text = measure.Comment; 
                }
                // A null heart rhythm value leaves the box unchecked.
                if (measure.HeartRhythmDisturbance.HasValue)
                    chkHeartRhythmDisorder.IsChecked = measure.HeartRhythmDisturbance.Value;
                else
                    chkHeartRhythmDisorder.IsChecked = false;


                // A null rest indicator, like false, selects "no rest".
                if (measure.RestIndicator.HasValue)
                {
                    if (measure.RestIndicator.Value)
                        rdRest.IsChecked = true;
                    else
                        rdNoRest.IsChecked = true;
                }
                else
                    rdNoRest.IsChecked = true;

                sldStressLevel.Value = Convert.ToDouble(measure.StressLevel);

                // Only edit mode loads the medicine names here; add mode shows none until the
                // picker returns.
                UpdateMedicineNames();
            }
        }

        /// <summary>
        /// The message has two parts. First come missing required fields, listed by their label
        /// text under the FieldsRequired header. Then come out-of-range values and a future date
        /// under the ValidValue header.
        /// </summary>
        private string ValidateAllControls()
        {
            validationMessage = string.Empty;

            if (dpDate.Text.Trim() == string.Empty)
            {
                validationMessage += "\n" + lblDate.Text;
            }

            if (txtTime.SelectedTime.ToString().Trim() == string.Empty)
            {
                validationMessage += "\n" + lblTime.Text;
            }

            if (txtSys.Text.Trim() == string.Empty)
            {
                validationMessage += "\n" + lblSys.Text;
            }
            if (txtDia.Text.Trim() == string.Empty)
            {
                validationMessage += "\n" + lblDia.Text;
            }
            if (txtPulseMin.Text.Trim() == string.Empty)
            {
                validationMessage += "\n" + lblPulseMin.Text;
            }
            if (!string.IsNullOrEmpty(validationMessage))
            {
                validationMessage = Application.Current.Resources["FieldsRequired"] + validationMessage + "\n";
            }

            string strOutputMessage = string.Empty;

            // The future-date text goes at the front of the range messages.
            if (dpDate.SelectedDate.HasValue)
            {
                if (dpDate.SelectedDate.Value.Date > DateTime.Now.Date)
                {
                    strOutputMessage = Application.Current.Resources["DateWarning"] + "\n" + strOutputMessage;
                }
            }


            // Bounds are inclusive: systolic and diastolic must be 30 to 280, pulse 40 to 199. A
            // systolic of 25 adds a line with the Range text.
            if (txtSys.Text.Trim() != string.Empty)
            {
                if (Convert.ToInt32(txtSys.Text) < 30 || Convert.ToInt32(txtSys.Text) > 280)
                {
                    strOutputMessage = strOutputMessage + "\n" + lblSys.Text + " " + Application.Current.Resources["Range"];
                    // Replace runs on the whole accumulated text, but earlier [val1] placeholders
                    // were already filled, so only the line just added gets this range.
                    strOutputMessage = strOutputMessage.Replace("[val1]", Application.Current.Resources["validSystolicRange"].ToString());
                }
            }
            if (txtDia.Text.Trim() != string.Empty)
            {
                if (Convert.ToInt32(txtDia.Text) < 30 || Convert.ToInt32(txtDia.Text) > 280)
                {
                    strOutputMessage = strOutputMessage + "\n" + lblDia.Text + " " + Application.Current.Resources["Range"];
                    strOutputMessage = strOutputMessage.Replace("[val1]", Application.Current.Resources["validDiastolicRange"].ToString());
                }
            }
            if (txtPulseMin.Text.Trim() != string.Empty)
            {
                if (Convert.ToInt32(txtPulseMin.Text) < 40 || Convert.ToInt32(txtPulseMin.Text) > 199)
                {
                    strOutputMessage = strOutputMessage + "\n" + lblPulseMin.Text + " " + Application.Current.Resources["Range"];
                    strOutputMessage = strOutputMessage.Replace("[val1]", Application.Current.Resources["validPulseRange"].ToString());
                }
            }

            if (!string.IsNullOrEmpty(strOutputMessage))
            {
                // The ValidValue header goes in front of the range and date lines, and the block
                // is appended after the required-field block.
                strOutputMessage = Environment.NewLine + Application.Current.Resources["ValidValue"] + strOutputMessage;
                validationMessage += strOutputMessage;
            }

            return validationMessage;
        }

        /// <summary>
        /// The Advanced level is matched case-insensitively. Any other level, or missing patient
        /// details, collapses the heart rhythm, medication, rest and stress-level controls; their
        /// values are still read on save.
        /// </summary>
        public void ChangesForAdvanceLevelUser()
        {
            if (GeneralDeclaration.currentPatientDetails != null
                && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    lblComment.Text = Application.Current.Resources["Analysis_DG_Comment"].ToString();
                    txtblkComment.Text = Application.Current.Resources["Analysis_DG_Comment"].ToString();  
                    lblHeartRhythmDisorder.Visibility = Visibility.Visible;
                    
                    chkHeartRhythmDisorder.Visibility = Visibility.Visible;

                    stkMedicationLink.Visibility = Visibility.Visible;

                    #region static resting indicator value
                    // The helper receives a list holding only this reading; the visibility test
                    // below reads GeneralDeclaration.IsRestIndicatorShow.
                    HelperClass HC = new HelperClass();
                    List<Measurements> lstMeasures = new List<Measurements>();
                    lstMeasures.Add(measure);
                    HC.ShowRestIndicator(lstMeasures);

                    // Add mode always shows the rest indicator; edit mode follows the global flag.
                    if (measure.IsAddMode || GeneralDeclaration.IsRestIndicatorShow)
                    {
                        lblRestingIndicator.Visibility = Visibility.Visible;
                        stkRestIndicator.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        lblRestingIndicator.Visibility = Visibility.Collapsed;
                        stkRestIndicator.Visibility = Visibility.Collapsed;
                    }
                    #endregion   
                }
                else
                {
                    lblComment.Text = Application.Current.Resources["Analysis_DG_CommentBasic"].ToString();
                    txtblkComment.Text = Application.Current.Resources["Analysis_DG_CommentBasic"].ToString();  
                    lblHeartRhythmDisorder.Visibility = Visibility.Collapsed;
                    lblRestingIndicator.Visibility = Visibility.Collapsed;

                    chkHeartRhythmDisorder.Visibility = Visibility.Collapsed;

                    stkMedicationLink.Visibility = Visibility.Collapsed;
                    stkRestIndicator.Visibility = Visibility.Collapsed;
                    brdStressLevelValue.Visibility = Visibility.Collapsed;
                    brdStressLevel.Visibility = Visibility.Collapsed;
                }
        }

        /// <summary>
        /// Returns true when the caller may discard: either nothing changed, or the user confirmed.
        /// This sets operationMode to "Add" or "Edit" while GetValuesFromUserControl builds the
        /// values for comparison, then restores the previous mode.
        /// </summary>
        public bool AskUserToDiscardChange()
        {
            // GetValuesFromUserControl only tests for "MemoryUpdate", so the temporary mode routes
            // it through the add/edit branch. The same string goes to the comparison helper, and
            // the saved mode is restored before any prompt.
            string previousMode = operationMode;
            operationMode = measure.IsAddMode ? "Add" : "Edit";
            bool isChanged = HelperMethods.CheckIfBPMeasurementChanged(measure, GetValuesFromUserControl(), operationMode);
            operationMode = previousMode;

            if (isChanged)
            {
                string strMessage = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();

                string strTitle = measure.IsAddMode ? Application.Current.Resources["Analysis_TT_AddMeasurement"].ToString() : Application.Current.Resources["Analysis_TT_UpdateMeasurement"].ToString();
                // The message template's [val] placeholder is removed and [val1] becomes a line
                // break.
                strMessage = strMessage.Replace("[val]", string.Empty);
                strMessage = strMessage.Replace("[val1]", "\n");

                // Answering no returns false, so the caller keeps the window open.
                bool okCancel = App.ShowYesNoMsg(strMessage, "");

                if (!okCancel)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a new Measurements object from the controls. One of three branches then sets IDs
        /// and the manual-edit flags, and the duration setting id is derived from the time.
        /// </summary>
        public Measurements GetValuesFromUserControl()
        {
            Measurements measureToBeReturned;
            // An empty date picker gives DateTime.MinValue, because Convert.ToDateTime maps a null
            // object to it. MeasurementTime uses the zero DateTime, so 08:15 becomes year 1,
            // 08:15.
            Measurements newMeasure = new Measurements()
            {
                PatientId = GeneralDeclaration.currentSelectedPatientId,
                MeasurementDate = Convert.ToDateTime(dpDate.SelectedDate),
                MeasurementTime = new DateTime().Add(txtTime.SelectedTime),
                Systolic = HelperMethods.ConvertToInt(txtSys.Text.Trim()),
                Diastolic = HelperMethods.ConvertToInt(txtDia.Text.Trim()),
                Pulse = HelperMethods.ConvertToInt(txtPulseMin.Text.Trim()),
                Comment = txtComment.Text.Trim(),
                HeartRhythmDisturbance = chkHeartRhythmDisorder.IsChecked,
                RestIndicator = rdRest.IsChecked,
                IncludeInGraph = chkIncludeInGragh.IsChecked == true,
                StressLevel = Convert.ToInt32(stressLevel),
                MeasurementMedicationRefToInsert = this.memoryUpdatedMedications
            };

            measureToBeReturned = newMeasure;

            // The memory branch keeps the temporary ID, real ID and patient from the source
            // reading. It flags a manual update when the chosen date or time differs; a reading at
            // 08:15 moved to 08:20 gets flagged.
            if (operationMode.Equals("MemoryUpdate", StringComparison.OrdinalIgnoreCase))
            {
                DateTime? oldMeasurementDate = measure.MeasurementDate;
                DateTime? oldMeasurementTime = measure.MeasurementTime;
                // measure.MeasurementTime must hold a value in this mode.
                TimeSpan? mesureTime = oldMeasurementTime.Value.TimeOfDay;

                measureToBeReturned.tempMeasurementID = measure.tempMeasurementID;
                measureToBeReturned.MeasurementID = measure.MeasurementID;
                measureToBeReturned.PatientId = measure.PatientId;
                if (!(oldMeasurementDate == dpDate.SelectedDate && mesureTime == txtTime.SelectedTime))
                    measureToBeReturned.IsUpdatedManually = true;
            }
            else
            {
                // New readings are always marked as added, not updated, manually.
                if (measure.IsAddMode)
                {
                    measureToBeReturned.IsAddedManually = true;
                    measureToBeReturned.IsUpdatedManually = false;
                }
                else
                {



                    // For device readings, IsUpdatedManually stays true once set. Otherwise it
                    // becomes true when the short date or the formatted time differs from the
                    // stored Date and Time strings.
                    if (!measure.IsAddedManually)
                    {
                        if (measure.IsUpdatedManually)
                            measureToBeReturned.IsUpdatedManually = true;
                        else
                        {
                            // The time is formatted with the app's time format in English culture,
                            // and the date with ToShortDateString, before comparing with the
                            // stored strings.
                            if ((measureToBeReturned.MeasurementTime == null || measureToBeReturned.MeasurementDate == null || measureToBeReturned.MeasurementDate.Value.ToShortDateString() != measure.Date) || measureToBeReturned.MeasurementTime.Value.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo) != measure.Time)
                                measureToBeReturned.IsUpdatedManually = true;
                            else
                                measureToBeReturned.IsUpdatedManually = false;
                        }
                    }
                    else if (measure.IsAddedManually)
                    {
                        measureToBeReturned.IsUpdatedManually = false;
                    }
                    else
                    {
                        measureToBeReturned.IsUpdatedManually = true;
                    }
                    // Edits keep the original ID and added-manually flag, so an update targets the
                    // same record.
                    measureToBeReturned.IsAddedManually = measure.IsAddedManually;
                    measureToBeReturned.MeasurementID = measure.MeasurementID;
                }
            }
            // Runs on every branch: the blood pressure duration setting id is looked up from the
            // built time and patient.
            measureToBeReturned.DeviceClassDurationSettingId = HelperMethods.GetDeviceClassDurationSettingId(measureToBeReturned.MeasurementTime, Convert.ToInt32(DeviceClassName.BloodPressure), measureToBeReturned.PatientId);
            return measureToBeReturned;
        }

        /// <summary>
        /// this method will update the medication belonge to this selected measurement.
        /// </summary>
        private void UpdateMedicineNames()
        {
            // currentPatientDetails must be set here. Non-advanced users leave txtMedicine
            // unchanged.
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {

                if (operationMode == "MemoryUpdate")
                {
                    #region In Memory Update

                    if (memoryUpdatedMedications != null)
                    {
                        // Copies carry id, name, dose, frequency and display text;
                        // selectedMedication is then a separate list from
                        // memoryUpdatedMedications.
                        selectedMedication = memoryUpdatedMedications.Select(m => new MeasurementMedicationRef { MedicationId = m.MedicationId, MedicationName = m.MedicationName, Dose = m.Dose, HowOftenTaken = m.HowOftenTaken, DoseDisplayValueOnly = m.DoseDisplayValueOnly }).ToList();
                    }
                    #endregion
                }
                else
                    if (measure != null && measure.MeasurementID > 0)
                    {
                        #region nomal modifications
                        if (GeneralDeclaration.measurementMedicationRefForCurrentUser != null)
                        {
                            // Picks the global medication links whose BPMeasurementId matches this
                            // reading's id.
                            selectedMedication = GeneralDeclaration.measurementMedicationRefForCurrentUser
                                .Where(m => m.BPMeasurementId == measure.MeasurementID)
                                .Select(m => new MeasurementMedicationRef { MedicationId = m.MedicationId, MedicationName = m.MedicationName, Dose = m.Dose, DoseUnit = m.DoseUnit, HowOftenTaken = m.HowOftenTaken, DoseDisplayValueOnly = m.DoseDisplayValueOnly })
                                .ToList();
                        }
                        #endregion
                    }
                    else
                    {
                        #region In Memory Mode

                        if (memoryUpdatedMedications != null)
                        {
                            selectedMedication = memoryUpdatedMedications
                                .Select(m => new MeasurementMedicationRef { MedicationId = m.MedicationId, MedicationName = m.MedicationName, Dose = m.Dose, HowOftenTaken = m.HowOftenTaken, DoseDisplayValueOnly = m.DoseDisplayValueOnly })
                                .ToList();
                        }
                        #endregion
                    }

                // Names are joined with "; ", so medications named A and B show as "A; B", and an
                // empty list shows nothing.
                string strMedlist = string.Empty;

                foreach (MeasurementMedicationRef med in selectedMedication)
                {
                    if (!string.IsNullOrEmpty(strMedlist))
                        strMedlist += "; ";

                    strMedlist += med.MedicationName;
                }

                this.txtMedicine.Text = strMedlist;
            }
        }

        
        #endregion
    }
}
