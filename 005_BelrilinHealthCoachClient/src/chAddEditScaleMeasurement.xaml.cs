/*
 * Runs a dialog that adds or edits one scale measurement: weight, body fat, water, muscle, bone
 * mass, derived BMI/BMR/AMR, activity level, stress, comment and linked medications. The caller
 * sets measure, and optionally operationMode, before showing the window. On load, AssignValues
 * copies measure into the controls and ChangesForAdvanceLevelUser shows or hides the extra fields.
 * On save, ValidateAllControls builds any error text. In "MemoryUpdate" mode the edits are written
 * straight back into the caller's measure and OnMemoryUpdate is raised; otherwise
 * GetValuesFromUserControl builds a new ScaleMeasurement, ScaleMeasurementService inserts or
 * updates it, and OnUpdate is raised. Medication choices come back from a
 * chMeasurementMedicationRef child dialog through its events into memoryUpdatedMedications.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Belrilin.HealthCoach.Client.HelperClasses;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for chAddEditScaleMeasurement.xaml
    /// </summary>
    public partial class chAddEditScaleMeasurement : Window
    {
        #region DECLARATION

        /// <summary>
        /// Record being shown or edited; it must be set before the window loads, because almost
        /// every handler reads it. A normal, non-memory save replaces it with the new object built
        /// by GetValuesFromUserControl.
        /// </summary>
        public ScaleMeasurement measure;
        /// <summary>
        /// Raised with null sender and null arguments after the service reports a successful insert
        /// or update.
        /// </summary>
        public event RoutedEventHandler OnUpdate;
        /// <summary>
        /// Raised only in "MemoryUpdate" mode, after the edited values have been written into
        /// measure; it is skipped when nothing is subscribed.
        /// </summary>
        public event RoutedEventHandler OnMemoryUpdate;
        ScaleMeasurementService measurementService;
        /// <summary>
        /// Empty means a normal add or edit. "MemoryUpdate", compared case-insensitively, switches
        /// saving to in-place editing of measure. btnSave_Click, lnkChooseMedicine_Click and
        /// UpdateMedicineNames all branch on this value.
        /// </summary>
        public string operationMode = string.Empty;
        /// <summary>
        /// Reset to empty at the start of each ValidateAllControls call, so messages never carry
        /// over between save attempts.
        /// </summary>
        string validationMessage = string.Empty;
        /// <summary>
        /// Last slider value, kept as a double. It becomes an int through Convert.ToInt32 when
        /// saved, which rounds to the nearest whole number with halves going to the even one: 2.5
        /// gives 2, 3.5 gives 4.
        /// </summary>
        double stressLevel;
        /// <summary>
        /// Medications picked in the child dialog. Each memory-update handler replaces the whole
        /// list, and every save hands this list to MeasurementMedicationRefToInsert.
        /// </summary>
        public List<MeasurementMedicationRef> memoryUpdatedMedications = new List<MeasurementMedicationRef>();
        /// <summary>
        /// Set once a save succeeds. The Closing handler then clears the current page without
        /// asking about unsaved changes.
        /// </summary>
        public bool isDataSaved;
        /// <summary>
        /// Medications whose names are shown in txtMedicine. UpdateMedicineNames rebuilds this
        /// list, and it is passed to the child dialog when a saved record is edited normally.
        /// </summary>
        List<MeasurementMedicationRef> selectedMedication = new List<MeasurementMedicationRef>();
        public bool ShowMedicationLink = true;
        private bool isMedicationUpdated = false;
        #endregion DECLARATION

        #region EVENT HANDLERS
        /// <summary>
        /// Child dialog created anew on each click of the medication link. It is kept in a field so
        /// the event handlers can read its memoryUpdatedMeasurements after it raises them.
        /// </summary>
        chMeasurementMedicationRef mmr;
        
        /// <summary>
        /// Sets the owner before InitializeComponent so the dialog is tied to the main window, then
        /// hooks Loaded and Closing and creates one service instance per window.
        /// </summary>
        public chAddEditScaleMeasurement()
        {
            try
            {
                //To handle if Application Current is null, when from UT it is null
                this.Owner = Application.Current.MainWindow;
            }
            catch (Exception ex)
            {
            }
            InitializeComponent();
            // Loaded fires when the window is shown, not here, so measure and operationMode may be
            // assigned between construction and ShowDialog.
            Loaded += chAddEditScaleMeasurement_Loaded;
            Closing += new System.ComponentModel.CancelEventHandler(chAddEditScaleMeasurement_Closing);
            measurementService = new ScaleMeasurementService();
        }

        /// <summary>
        /// Registers this window as the application's current child page so app-level change checks
        /// can reach it, limits the calendar to today and earlier, then fills the controls and
        /// applies the layout for the user level.
        /// </summary>
        private void chAddEditScaleMeasurement_Loaded(object sender, RoutedEventArgs e)
        {
            dpDate.DisplayDate = DateTime.Today;
            txtTime.Is24Hours = GeneralDeclaration.settings.Is24Hours;
            // The sender is this window, so App.chScaleMeasurement points at the live instance for
            // as long as the dialog is open.
            App.chScaleMeasurement = sender as chAddEditScaleMeasurement;
            App.SetCurrentPage(PageType.ChildWindow, null,
                                    App.chScaleMeasurement);

            // Blacks out everything from tomorrow up to the last representable date. If today is
            // day D, the calendar cannot pick D+1 or any later day.
            dpDate.BlackoutDates.Add(new CalendarDateRange(DateTime.Today.Date.AddDays(1),
                                                           DateTime.MaxValue.Date));
            // AssignValues must run before ChangesForAdvanceLevelUser. The second call only
            // toggles visibility and grid positions of controls the first has already filled.
            AssignValues();
            ChangesForAdvanceLevelUser();
        }

        /// <summary>
        /// A successful save skips the check entirely. Otherwise App.CheckForChanges(true) decides:
        /// false keeps the window open through e.Cancel, and true lets it close and resets the
        /// current page to none.
        /// </summary>
        void chAddEditScaleMeasurement_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (isDataSaved == true)
            {
                App.SetCurrentPage(PageType.None, null, null);
            }
            else
            {
                bool flag = App.CheckForChanges(true);
                if (!flag)
                {
                    e.Cancel = true;
                }
                else
                    App.SetCurrentPage(PageType.None, null, null);
            }
        }

        /// <summary>
        /// Key filtering for typed dates is delegated to GeneralValidations.
        /// </summary>
        private void dpDate_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidDateCharacters(sender, e);
        }

        /// <summary>
        /// Warns about a future date but leaves it selected. ValidateAllControls repeats the same
        /// comparison when saving.
        /// </summary>
        private void dpDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dpDate.SelectedDate.HasValue == true)
            {
                if (dpDate.SelectedDate.Value.Date > System.DateTime.Now.Date)
                {
                    App.ShowErrorMsgWithResult(Application.Current.Resources["DateWarning"].ToString());
                }
            }
        }

        /// <summary>
        /// Validates first and saves nothing when any message comes back. A valid form either
        /// updates the caller's object in memory or goes through the service as an insert or an
        /// update.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            String errorMessage = ValidateAllControls();

            if (String.IsNullOrEmpty(errorMessage))
            {
                DateTime? oldDate = null;
                TimeSpan? oldTime = null;


                // In-memory edit: no service call is made; the object the caller passed in is
                // changed directly, and the caller learns of it through OnMemoryUpdate.
                if (operationMode.Equals("MemoryUpdate", StringComparison.OrdinalIgnoreCase))
                {
                    // The previous date and time are kept so that only a real move of the
                    // timestamp marks the record as manually updated.
                    oldDate = measure.MeasurementDate;
                    oldTime = measure.MeasurementTime.TimeOfDay;
                    measure.MeasurementDate = Convert.ToDateTime(dpDate.SelectedDate);
                    // new DateTime() is the minimum date at midnight, so the stored value carries
                    // only the picked time of day, for example 14:30.
                    measure.MeasurementTime = new DateTime().Add(txtTime.SelectedTimeValue);
                    measure.Comment = txtComment.Text.Trim();
                    measure.IncludeInGraph = chkIncludeInGragh.IsChecked == true;
                    measure.MeasurementMedicationRefToInsert = new List<MeasurementMedicationRef>();
                    // The second assignment wins, so the property ends up holding the
                    // memoryUpdatedMedications list itself rather than a copy.
                    measure.MeasurementMedicationRefToInsert = memoryUpdatedMedications;
                    // Same rounding as described for stressLevel: a slider value of 2.5 is stored
                    // as 2.
                    measure.StressLevel = Convert.ToInt32(stressLevel);
                        // Sets the flag only when the date or time differs from before; it is
                        // never cleared here. Changing 08:00 to 08:05 on the same day sets it to
                        // true.
                        if (oldDate != dpDate.SelectedDate || oldTime != txtTime.SelectedTimeValue)
                        measure.IsUpdatedManually = true;

                    // isDataSaved must be true before DialogResult is set, because setting
                    // DialogResult closes the window and runs the Closing handler, which would
                    // otherwise start the change check.
                    isDataSaved = true;
                    DialogResult = true;
                    if (OnMemoryUpdate != null) OnMemoryUpdate(null, null);
                }
                else
                {
                    try
                    {
                        // Builds a fresh object from the controls. GetValuesFromUserControl copies
                        // IsAddMode, the measurement id and the revision from the old measure, so
                        // this line must come after those values are known.
                        measure = GetValuesFromUserControl();
                        measure.MeasurementMedicationRefToInsert = new List<MeasurementMedicationRef>();
                        measure.MeasurementMedicationRefToInsert = memoryUpdatedMedications;

                        // IsAddMode chooses between insert and update; both paths share the same
                        // result handling.
                        if (measure.IsAddMode == true)
                        {
                            // New entries typed in this dialog are marked as manually added and
                            // not as manually updated.
                            measure.IsAddedManually = true;
                            measure.IsUpdatedManually = false;
                            // The service answers with a string. Only the two exact texts below
                            // are treated as failures; any other string counts as success.
                            string result = measurementService.InsertManualScaleMeasurement(measure);

                            // The switch compares strings exactly and case-sensitively, so any
                            // change in the service's wording would fall through to the success
                            // branch.
                            switch (result)
                            {
                                // Duplicate: a warning is shown, isDataSaved stays false, and the
                                // window remains open for correction.
                                case "Duplicate record found.":
                                    {
                                        App.ShowWarningMsg(Application.Current.Resources["DuplicateMessage"].ToString());
                                        break;
                                    }
                                // General failure reported by the service: a warning is shown and
                                // the window stays open.
                                case "Error occurred.":
                                    {
                                        App.ShowWarningMsg(Application.Current.Resources["WarningMessage"].ToString());
                                        break;
                                    }
                                default:
                                    {
                                        // Success: isDataSaved is set before DialogResult so
                                        // Closing does not ask about changes. ShowDialog then
                                        // returns false, and the caller learns of the save only
                                        // through OnUpdate.
                                        App.ShowOkMsg(Application.Current.Resources["AddMeasurementSuccess"].ToString());
                                        isDataSaved = true;
                                        DialogResult = false;
                                        OnUpdate(null, null);

                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // Update of an existing record; ScaleMeasurementID and Revision were
                            // copied from the old measure by GetValuesFromUserControl.
                            string result = measurementService.UpdateManualScaleMeasurement(measure);

                            switch (result)
                            {
                                // Same duplicate handling as on insert: a warning is shown and
                                // nothing closes.
                                case "Duplicate record found.":
                                    {
                                        App.ShowWarningMsg(Application.Current.Resources["DuplicateMessage"].ToString());
                                        break;
                                    }
                                case "Error occurred.":
                                    {
                                        App.ShowWarningMsg(Application.Current.Resources["WarningMessage"].ToString());
                                        break;
                                    }
                                default:
                                    {
                                        // Same order as on insert: flag, then close, then
                                        // OnUpdate.
                                        App.ShowOkMsg(Application.Current.Resources["UpdateMeasurementSuccess"].ToString());
                                        isDataSaved = true;
                                        DialogResult = false;
                                        OnUpdate(null, null);
                                        break;
                                    }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception while building values or calling the service goes to the
                        // shared handler, and the dialog stays open.
                        GeneralMethods.HandleError(ex);
                    }
                }
            }
            else
            {
                // The text comes fully assembled from ValidateAllControls, headers included.
                App.ShowWarningMsg(errorMessage);
            }
        }

        /// <summary>
        /// Setting DialogResult closes the window, which runs the Closing handler. That handler may
        /// still cancel the close if App.CheckForChanges returns false.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // WPF throws InvalidOperationException when DialogResult is set on a window not
                // shown through ShowDialog; the catch routes that to HandleError.
                this.DialogResult = false;
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Whole-number key filter.
        /// </summary>
        private void txtSys_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidNumbers(sender, e);
        }

        /// <summary>
        /// Decimal key filter. Range checks happen later, in ValidateAllControls.
        /// </summary>
        private void txtBodyFat_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidDecimal(sender, e);
        }

        private void txtBodyFat_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
        }

        private void txtWeight_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidDecimal(sender, e);
        }

        /// <summary>
        /// The decimal filter lets a value such as 2.5 through, but the AMR calculations run only
        /// when int.TryParse succeeds, so 2.5 leaves AMR unchanged on weight change and clears it
        /// on activity-level change.
        /// </summary>
        private void txtActivityLevel_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidDecimal(sender, e);
        }

        private void txtWeight_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
        }

        /// <summary>
        /// Recomputes BMI, BMR and AMR from the typed weight, but only for new or manually added
        /// records; device records keep their stored values.
        /// </summary>
        private void txtWeight_LostFocus(object sender, RoutedEventArgs e)
        {
            if (measure.IsAddMode || measure.IsAddedManually)
            {
                // A blank weight clears all three derived fields.
                if (!txtWeight.Text.Trim().Equals(string.Empty))
                {
                    double val = 0;
                    int activityLevel;
                    string validationMesage = string.Empty;

                    // Double.TryParse without a format provider uses the current culture, so the
                    // separator that counts as valid depends on the machine settings.
                    if (Double.TryParse(txtWeight.Text, out val))
                    {
                        // A weight of zero or below passes the parse but leaves the derived fields
                        // as they were.
                        if (Convert.ToDecimal(txtWeight.Text.Trim()) > Convert.ToDecimal(0))
                        {
                            DateTime today = DateTime.Today;
                            TimeSpan ts = today - GeneralDeclaration.currentPatientDetails.DOB.Value;
                            // Age in whole years by integer division of days: 10,000 days / 365
                            // gives 27, with leap days not counted.
                            int age = (ts.Days) / 365;
                            // Any stored gender value other than Male is treated as Female.
                            Gender gender = (GeneralDeclaration.currentPatientDetails.Gender==(short)Gender.Male) ? Gender.Male : Gender.Female;
                            
                            // The unit system comes from the application settings string; only
                            // "Imperial" selects the imperial formulas, and anything else uses
                            // metric.
                            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                            {
                                // BMI from weight in pounds and height in feet and inches. "N1"
                                // formats to one decimal in the current culture, so 24.68 shows as
                                // "24.7".
                                txtBMI.Text = GeneralMethods.CalculateBMIOnImperialMeasurement(Convert.ToDecimal(txtWeight.Text, GeneralDeclaration.CurrentAppCultureInfo),
                                    Convert.ToInt32(GeneralDeclaration.currentPatientDetails.HeightFeet),
                                    Convert.ToInt32(GeneralDeclaration.currentPatientDetails.HeightInch)).ToString("N1");

                                // BMR from gender, age, the patient's HeightCm and the typed
                                // weight. Its text is then parsed back with Convert.ToInt32 when
                                // AMR is computed.
                                txtBMR.Text = (GeneralMethods.CalculateBMROnImperialMeasurement(gender, age, GeneralDeclaration.currentPatientDetails.HeightCm.Value, Convert.ToDouble(txtWeight.Text))).ToString();
                                // AMR needs both BMR and a whole activity level; other activity
                                // text leaves it as it is.
                                if (txtBMR.Text.Trim() != string.Empty && int.TryParse(txtActivityLevel.Text, out activityLevel))
                                    txtAMR.Text = (GeneralMethods.CalculateAMR(gender, Convert.ToInt32(txtBMR.Text), activityLevel)).ToString();

                            }
                            else
                            {
                                // Metric BMI from weight in kilograms and height in centimetres
                                // converted through Convert.ToInt32, shown with one decimal.
                                txtBMI.Text = GeneralMethods.CalculateBMIOnMetricMeasurement(Convert.ToDecimal(txtWeight.Text, GeneralDeclaration.CurrentAppCultureInfo),
                                    Convert.ToInt32(GeneralDeclaration.currentPatientDetails.HeightCm)).ToString("N1");

                                // Metric BMR. AMR follows only when BMR is non-blank and the
                                // activity level parses as a whole number.
                                txtBMR.Text = (GeneralMethods.CalculateBMROnMetricMeasurement(gender, age, GeneralDeclaration.currentPatientDetails.HeightCm.Value, Convert.ToDouble(txtWeight.Text))).ToString();
                                if (txtBMR.Text.Trim() != string.Empty && int.TryParse(txtActivityLevel.Text, out activityLevel))
                                    txtAMR.Text = (GeneralMethods.CalculateAMR(gender, Convert.ToInt32(txtBMR.Text), activityLevel)).ToString();
                            }
                        }
                    }
                    else
                    {
                        // Non-numeric weight: the warning is the "ValidValue" text followed by a
                        // newline and the weight label, and all derived fields are cleared so no
                        // stale values remain.
                        validationMesage = "\n" + Application.Current.Resources["ScaleAddEdit_TB_Weight1"].ToString();
                        validationMesage = Application.Current.Resources["ValidValue"] + validationMesage;
                        App.ShowWarningMsg(validationMesage);
                        txtBMI.Text = String.Empty;
                        txtBMR.Text = String.Empty;
                        txtAMR.Text = String.Empty;
                    }
                }
                else
                {
                    txtBMI.Text = String.Empty;
                    txtBMR.Text = String.Empty;
                    txtAMR.Text = String.Empty;
                }
            }
        }

        private void txtWeight_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Recomputes AMR from the BMR already shown; if BMR is blank or the activity level is not a
        /// whole number, AMR is cleared.
        /// </summary>
        private void txtActivityLevel_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only new or manually added records are recalculated; device records keep the AMR
            // loaded from measure.
            if (measure.IsAddMode || measure.IsAddedManually)
            {
                int activityLevel;
                if (txtBMR.Text.Trim() != string.Empty && int.TryParse(txtActivityLevel.Text, out activityLevel))
                {
                    // Same gender mapping as in txtWeight_LostFocus: anything but Male counts as
                    // Female.
                    Gender gender = (GeneralDeclaration.currentPatientDetails.Gender==(short)Gender.Male) ? Gender.Male : Gender.Female;
                    txtAMR.Text = (GeneralMethods.CalculateAMR(gender, Convert.ToInt32(txtBMR.Text), activityLevel)).ToString();
                }
                else
                    txtAMR.Text = string.Empty;
            }
        }

        /// <summary>
        /// All three slider handlers copy the current slider value into stressLevel and the label,
        /// so whichever event fires last leaves the field and the text in step.
        /// </summary>
        private void sldStressLevel_SelectionChanged(object sender, RadRoutedEventArgs e)
        {
            stressLevel = sldStressLevel.Value;
            txtblkStressLevelValue.Text = Convert.ToString(stressLevel);
        }

        private void sldStressLevel_DragCompleted(object sender, RadDragCompletedEventArgs e)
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
        /// Loads the patient's medications when a patient id is known. If the patient has none, it
        /// shows a warning; otherwise it opens the child dialog in a mode chosen from IsAddMode and
        /// operationMode.
        /// </summary>
        private void lnkChooseMedicine_Click(object sender, RoutedEventArgs e)
        {
            HelperClass objHelperClass = new HelperClass();
            if (measure != null)
            {
                // A PatientId of zero or below skips the load, leaving the check below to work
                // from whatever the helper already holds.
                if (measure.PatientId > 0)
                    objHelperClass.SelectMedicationAndMedicationRefByPatientId(measure.PatientId);
            }

            //Check Medication exists for current user or not
            bool flag = objHelperClass.CheckIfMedicationExistsForCurrentUser();

            if (flag)
            {
                string measurementIds = string.Empty;
                mmr = new chMeasurementMedicationRef();
                mmr.parentDeviceClass = DeviceClassName.Scale;
                
                // Saved record edited normally: the child dialog gets the current selection and
                // the measurement id, in its Add mode.
                if ((!measure.IsAddMode) && operationMode.Equals(string.Empty))
                {
                    mmr.selectedMedications = selectedMedication;
                    mmr.measurementID = measure.ScaleMeasurementID;
                    mmr.operationMode = chMeasurementMedicationRef.OperationMode.Add;
                }
                else if (measure.IsAddMode)
                {
                    mmr.selectedMedications = memoryUpdatedMedications;
                    mmr.operationMode = chMeasurementMedicationRef.OperationMode.MemoryEdit;
                }
                else if (operationMode.Equals("MemoryUpdate", StringComparison.OrdinalIgnoreCase))
                {
                    mmr.selectedMedications = memoryUpdatedMedications;
                    mmr.operationMode = chMeasurementMedicationRef.OperationMode.DataTransfer;
                }
                // Handlers are attached before ShowDialog, which blocks until the child closes, so
                // they run while it is still open.
                mmr.OnMemoryUpdate += new RoutedEventHandler(chScaleEditData_OnMemoryUpdate);
                mmr.OnDataTransferMemoryUpdate += new RoutedEventHandler(chScaleEditData_OnDataTransferMemoryUpdate);
                mmr.OnInsert += new RoutedEventHandler(chScaleEditData_OnInsert);
                mmr.ShowDialog();
            }
            else
            {
                // Shown instead of the dialog when the check finds no medications for the current
                // user.
                App.ShowWarningMsg(Application.Current.Resources["NoMedicationError"].ToString());
            }
        }

        /// <summary>
        /// Replaces rather than appends, so the list always matches the child's full current
        /// selection. Each Medication is turned into a link record for the currently selected
        /// patient.
        /// </summary>
        private void chScaleEditData_OnMemoryUpdate(object sender, RoutedEventArgs e)
        {
            memoryUpdatedMedications = new List<MeasurementMedicationRef>();

            foreach (Medication m in mmr.memoryUpdatedMeasurements)
            {
                MeasurementMedicationRef measurementMedication = new MeasurementMedicationRef();
                measurementMedication.MedicationId = m.MedicationId;
                measurementMedication.Dose = m.Dose;
                measurementMedication.DoseDisplayValueOnly = m.DoseDisplayValueOnly;
                measurementMedication.DoseUnit = m.DoseUnit;
                measurementMedication.HowOftenTaken = m.HowOftenTaken;
                // The patient id comes from the global current selection, not from
                // measure.PatientId.
                measurementMedication.PatientId = GeneralDeclaration.currentSelectedPatientId;
                measurementMedication.MedicationName = m.MedicationName;
                memoryUpdatedMedications.Add(measurementMedication);
            }
            UpdateMedicineNames();
        }

        /// <summary>
        /// Same conversion as the MemoryEdit handler, raised by the child in DataTransfer mode.
        /// </summary>
        private void chScaleEditData_OnDataTransferMemoryUpdate(object sender, RoutedEventArgs e)
        {
            memoryUpdatedMedications = new List<MeasurementMedicationRef>();

            foreach (Medication m in mmr.memoryUpdatedMeasurements)
            {
                MeasurementMedicationRef measurementMedication = new MeasurementMedicationRef();
                measurementMedication.MedicationId = m.MedicationId;
                measurementMedication.Dose = m.Dose;
                measurementMedication.DoseDisplayValueOnly = m.DoseDisplayValueOnly;
                measurementMedication.DoseUnit = m.DoseUnit;
                measurementMedication.HowOftenTaken = m.HowOftenTaken;
                measurementMedication.PatientId = GeneralDeclaration.currentSelectedPatientId;
                measurementMedication.MedicationName = m.MedicationName;
                memoryUpdatedMedications.Add(measurementMedication);
            }
            UpdateMedicineNames();
        }

        /// <summary>
        /// Raised by the child in its Add mode for a saved record. The names are re-read, and for
        /// that case UpdateMedicineNames takes them from
        /// GeneralDeclaration.measurementMedicationRefForCurrentUser.
        /// </summary>
        private void chScaleEditData_OnInsert(object sender, RoutedEventArgs e)
        {
            isMedicationUpdated = true;
            UpdateMedicineNames();
        }
        #endregion EVENT HANDLERS

        #region METHODS
        
        /// <summary>
        /// Copies measure into the controls and sets editability, title and labels. A null measure
        /// leaves the form untouched, and any exception goes to HandleError.
        /// </summary>
        void AssignValues()
        {
            try
            {
                if (measure != null)
                {
                    // Manually added records allow editing of every measured value; BMI, BMR and
                    // AMR stay read-only in both branches because they are computed.
                    if (measure.IsAddedManually == true)
                    {
                        txtBodyFatAbove.IsReadOnly = false;
                        txtWeight.IsReadOnly = false;
                        txtBodyFat.IsReadOnly = false;
                        txtBodyFatDown.IsReadOnly = false;
                        txtWater.IsReadOnly = false;
                        txtMusclePercentage.IsReadOnly = false;
                        txtMuscleShareAbove.IsReadOnly = false;
                        txtMuscleShareBelow.IsReadOnly = false;
                        txtBoneMass.IsReadOnly = false;
                        txtBMI.IsReadOnly = true;
                        txtBMR.IsReadOnly = true;
                        txtAMR.IsReadOnly = true;
                        txtActivityLevel.IsReadOnly = false;
                        lblManuallyAdded.Text = Application.Current.Resources["ScaleAddEdit_TB_ManuallyAdded"].ToString();
                        lblManuallyAdded.Visibility = Visibility.Visible;
                        imgManuallyAdded.Visibility = Visibility.Visible;
                        txtActivityLevel.IsReadOnly = false;
                    }
                    else
                    {
                        txtBodyFat.IsReadOnly = true;
                        txtBodyFatAbove.IsReadOnly = true;
                        txtWeight.IsReadOnly = true;
                        txtBodyFat.IsReadOnly = true;
                        txtBodyFatDown.IsReadOnly = true;
                        txtWater.IsReadOnly = true;
                        txtMusclePercentage.IsReadOnly = true;
                        txtMuscleShareAbove.IsReadOnly = true;
                        txtMuscleShareBelow.IsReadOnly = true;
                        txtBoneMass.IsReadOnly = true;
                        txtBMI.IsReadOnly = true;
                        txtBMR.IsReadOnly = true;
                        txtAMR.IsReadOnly = true;
                        txtActivityLevel.IsReadOnly = true;
                    }

                    // New record: included in the graph by default and labelled as manually added.
                    // The date picker is left empty, so a date must be chosen before validation
                    // passes.
                    if (measure.IsAddMode)
                    {
                        chkIncludeInGragh.IsChecked = true;
                        lblManuallyAdded.Text = (Application.Current.Resources["ScaleAddEdit_TB_ManuallyAdded"].ToString());
                        lblManuallyAdded.Visibility = Visibility.Visible;
                        imgManuallyAdded.Visibility = Visibility.Visible;
                        this.Title = Application.Current.Resources["ScaleAddEdit_TT_AddMeasurement"].ToString();
                        // The fields cleared here are re-filled from measure further down, where
                        // zero values become blank again.
                        txtBMR.Text = string.Empty;
                        txtAMR.Text = string.Empty;
                        txtActivityLevel.Text = string.Empty;
                    }
                    else
                    {
                        // Existing record: a date in the future is not put in the picker. A banner
                        // explains it instead, and saving then requires a new date.
                        this.Title = Application.Current.Resources["ScaleAddEdit_TT_UpdateMeasurement"].ToString();
                        chkIncludeInGragh.IsChecked = measure.IncludeInGraph;
                        if (measure.MeasurementDate.Date <= DateTime.Now.Date)
                            dpDate.SelectedDate = measure.MeasurementDate;
                        else
                        {
                            stkFutureDate.Visibility = Visibility.Visible;
                            // The "[Date]" placeholder in the resource text is replaced by the
                            // record's short date in the current culture.
                            txtblkFutureDateMsg.Text = Application.Current.Resources["ScaleAddEdit_TB_FutureDateInfo"].ToString().Replace("[Date]", measure.MeasurementDate.ToShortDateString());
                        }
                        // Only device records show the manually-updated label, and only when that
                        // flag is already true.
                        if (measure.IsAddedManually != true)
                        {
                            if (measure.IsUpdatedManually == true)
                            {
                                lblManuallyAdded.Text = (Application.Current.Resources["Analysis_DG_ManuallyUpdated"].ToString());
                                lblManuallyAdded.Visibility = Visibility.Visible;
                                imgManuallyAdded.Visibility = Visibility.Visible;
                            }
                        }
                    }

                    // Only the time of day is used; the date part of MeasurementTime is ignored.
                    txtTime.SelectedTime = Convert.ToDateTime(measure.MeasurementTime).TimeOfDay;
                    txtComment.Text = measure.Comment;
                    // Needs measure and operationMode set, since UpdateMedicineNames branches on
                    // both.
                    UpdateMedicineNames();

                    // A stored zero is shown as an empty box rather than "0", and
                    // GetValuesFromUserControl reads it back from the text.
                    txtBodyFatAbove.Text = (measure.BodyFatPctUpper == 0) ? string.Empty : measure.BodyFatPctUpperString;
                    txtWeight.Text = measure.WeightDisplayString;
                    txtBoneMass.Text = (measure.BoneMassPound == 0) ? string.Empty : measure.BoneMassDisplayString;
                    // Unit labels follow the same settings string as the calculations: pounds for
                    // "Imperial", kilograms otherwise.
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                    {
                        txtblkWeightUnit.Text = Application.Current.Resources["ScaleAddEdit_TB_Pound"].ToString();
                        txtblkBoneMassUnit.Text = Application.Current.Resources["ScaleAddEdit_TB_Pound"].ToString();
                    }
                    else
                    {
                        txtblkWeightUnit.Text = Application.Current.Resources["ScaleAddEdit_TB_KG"].ToString();
                        txtblkBoneMassUnit.Text = Application.Current.Resources["ScaleAddEdit_TB_KG"].ToString();
                    }
                    txtBodyFat.Text = (measure.BodyFatPct == 0) ? string.Empty : measure.BodyFatPctString;
                    txtBodyFatDown.Text = (measure.BodyFatPctLower == 0) ? string.Empty : measure.BodyFatPctLowerString;
                    txtWater.Text = (measure.WaterPct == 0) ? string.Empty : measure.WaterPctString;
                    txtMusclePercentage.Text = (measure.MusclePct == 0) ? string.Empty : measure.MusclePctString;
                    txtMuscleShareAbove.Text = (measure.MusclePctUpper == 0) ? string.Empty : measure.MusclePctUpperString;
                    txtMuscleShareBelow.Text = (measure.MusclePctLower == 0) ? string.Empty : measure.MusclePctLowerString;
                    txtBoneMass.Text = (measure.BoneMassKg == 0) ? string.Empty : measure.BoneMassDisplayString;
                    txtBMI.Text = measure.BMIString;
                    txtBMR.Text = measure.BMRKCal.ToString();
                    txtAMR.Text = measure.AMRKCal.ToString();
                    txtActivityLevel.Text = measure.ActivityGrade.ToString();
                    // Zero BMR, AMR or activity level shows as blank, for example a BMRKCal of 0
                    // gives an empty box.
                    if (txtBMR.Text == "0")
                    {
                        txtBMR.Text = string.Empty;
                    }
                    if (txtAMR.Text == "0")
                    {
                        txtAMR.Text = string.Empty;
                    }
                    if (txtActivityLevel.Text == "0")
                    {
                        txtActivityLevel.Text = string.Empty;
                    }

                }
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Returns an empty string when the form is valid; otherwise it returns the full warning
        /// text. Missing required fields return early, and only after that are number formats and
        /// ranges checked. Device records get only the date check.
        /// </summary>
        String ValidateAllControls()
        {
            validationMessage = String.Empty;

            // A missing date, or a picker whose text is blank, adds the date label to the
            // missing-field list.
            if (dpDate.SelectedDate.HasValue == false || dpDate.Text.Trim().Equals(string.Empty))
            {
                validationMessage += "\n" + lblDate.Text;
            }

            // Field checks run only for new or manually added records, the same condition that
            // makes those fields editable.
            if (measure.IsAddMode || measure.IsAddedManually)
            {
                if (txtWeight.Text.Trim() == string.Empty)
                {
                    validationMessage += "\n" + Application.Current.Resources["ScaleAddEdit_TB_Weight1"].ToString();
                }

                // Advanced users must also give an activity level; a null patient counts as not
                // advanced.
                if (GeneralDeclaration.currentPatientDetails != null && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    if (txtActivityLevel.Text.Trim() == string.Empty)
                    {
                        validationMessage += "\n" + Application.Current.Resources["ScaleAddEdit_DG_ActivityLevel"].ToString();
                    }

                }

                // Early return on missing fields, for example the "FieldsRequired" text followed
                // by a "\n" and the date label and another "\n" and the weight label.
                if (!String.IsNullOrEmpty(validationMessage))
                {
                    validationMessage = Application.Current.Resources["FieldsRequired"] + validationMessage;
                    return validationMessage;
                }

                string errorMessage = string.Empty;

                // A future date puts the date warning at the front of the range messages.
                if (dpDate.SelectedDate != null)
                {
                    if (dpDate.SelectedDate.Value.Date > DateTime.Now.Date)
                    {
                        errorMessage = Application.Current.Resources["DateWarning"] + "\n" + errorMessage;
                    }
                }

                // val is only the TryParse target; each range test converts the text again.
                double val = 0;
                string validationMesage = string.Empty;

                // Weight range is inclusive: 11 to 441 in imperial, 5 to 200 in metric. For
                // example, 450 lb adds a range message, and 441 passes.
                if (txtWeight.Text.Trim() != string.Empty)
                {
                    if (Double.TryParse(txtWeight.Text, out val))
                    {
                        if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        {
                            if ((Convert.ToDouble(txtWeight.Text) < 11) || (Convert.ToDouble(txtWeight.Text) > 441))
                            {
                                // Replace runs right after each range line is appended, so the
                                // "[val1]" placeholder of earlier lines is already gone and each
                                // line receives its own range text.
                                errorMessage += "\n" + Application.Current.Resources["ScaleAddEdit_TB_Weight1"].ToString() + " " + Application.Current.Resources["Range"];
                                errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validWeightRangePound"].ToString());
                            }
                        }
                        else
                        {
                            if ((Convert.ToDouble(txtWeight.Text) < 5) || (Convert.ToDouble(txtWeight.Text) > 200))
                            {
                                errorMessage += "\n" + Application.Current.Resources["ScaleAddEdit_TB_Weight1"].ToString() + " " + Application.Current.Resources["Range"];
                                errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validWeightRange"].ToString());
                            }
                        }
                    }
                    else
                        validationMesage += "\n" + Application.Current.Resources["ScaleAddEdit_TB_Weight1"].ToString();
                }

                // Body fat 3 to 50 is checked for every user level.
                if (txtBodyFat.Text.Trim() != string.Empty)
                {
                    if (Double.TryParse(txtBodyFat.Text, out val))
                    {
                        if ((Convert.ToDouble(txtBodyFat.Text) < 3) || (Convert.ToDouble(txtBodyFat.Text) > 50))
                        {
                            errorMessage += "\n" + Application.Current.Resources["ScaleAnalysis_TB_Bodyfat"].ToString() + " " + Application.Current.Resources["Range"];
                            errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validBodyFatRange"].ToString());
                        }
                    }
                    else
                        validationMesage += "\n" + Application.Current.Resources["ScaleAnalysis_TB_Bodyfat"].ToString();
                }



                // The remaining fields are validated only for advanced users, matching the fields
                // that ChangesForAdvanceLevelUser makes visible.
                if (GeneralDeclaration.currentPatientDetails != null && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    if (txtBodyFatAbove.Text.Trim() != string.Empty)
                    {
                        if (Double.TryParse(txtBodyFatAbove.Text, out val))
                        {
                            if ((Convert.ToDouble(txtBodyFatAbove.Text) < 3) || (Convert.ToDouble(txtBodyFatAbove.Text) > 50))
                            {
                                errorMessage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_BodyfatAbove"].ToString() + " " + Application.Current.Resources["Range"];
                                errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validBodyFatAboveRange"].ToString());
                            }
                        }
                        else
                            validationMesage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_BodyfatAbove"].ToString();
                    }

                    if (txtBodyFatDown.Text.Trim() != string.Empty)
                    {
                        if (Double.TryParse(txtBodyFatDown.Text, out val))
                        {
                            if ((Convert.ToDouble(txtBodyFatDown.Text) < 3) || (Convert.ToDouble(txtBodyFatDown.Text) > 50))
                            {
                                errorMessage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_BodyfatDown"].ToString() + " " + Application.Current.Resources["Range"];
                                errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validBodyFatBelowRange"].ToString());
                            }
                        }
                        else
                            validationMesage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_BodyfatDown"].ToString();
                    }

                    // Water 25 to 75, inclusive.
                    if (txtWater.Text.Trim() != string.Empty)
                    {
                        if (Double.TryParse(txtWater.Text, out val))
                        {
                            if ((Convert.ToDouble(txtWater.Text) < 25) || (Convert.ToDouble(txtWater.Text) > 75))
                            {
                                errorMessage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_Water"].ToString() + " " + Application.Current.Resources["Range"];
                                errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validWaterRange"].ToString());
                            }
                        }
                        else
                            validationMesage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_Water"].ToString();
                    }

                    // Muscle and both muscle shares use 25 to 80, inclusive.
                    if (txtMusclePercentage.Text.Trim() != string.Empty)
                    {
                        if (Double.TryParse(txtMusclePercentage.Text, out val))
                        {
                            if ((Convert.ToDouble(txtMusclePercentage.Text) < 25) || (Convert.ToDouble(txtMusclePercentage.Text) > 80))
                            {
                                errorMessage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_Muscle"].ToString() + " " + Application.Current.Resources["Range"];
                                errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validMuscleRange"].ToString());
                            }
                        }
                        else
                            validationMesage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_Muscle"].ToString();
                    }

                    if (txtMuscleShareAbove.Text.Trim() != string.Empty)
                    {
                        if (Double.TryParse(txtMuscleShareAbove.Text, out val))
                        {
                            if ((Convert.ToDouble(txtMuscleShareAbove.Text) < 25) || (Convert.ToDouble(txtMuscleShareAbove.Text) > 80))
                            {
                                errorMessage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_MuscleAbove"].ToString() + " " + Application.Current.Resources["Range"];
                                errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validMuscleAboveRange"].ToString());
                            }
                        }
                        else
                            validationMesage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_MuscleAbove"].ToString();
                    }

                    if (txtMuscleShareBelow.Text.Trim() != string.Empty)
                    {
                        if (Double.TryParse(txtMuscleShareBelow.Text, out val))
                        {
                            if ((Convert.ToDouble(txtMuscleShareBelow.Text) < 25) || (Convert.ToDouble(txtMuscleShareBelow.Text) > 80))
                            {
                                errorMessage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_MuscleBelow"].ToString() + " " + Application.Current.Resources["Range"];
                                errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validMuscleBelowRange"].ToString());
                            }
                        }
                        else
                            validationMesage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_MuscleBelow"].ToString();
                    }

                    // Bone mass: 3.3 to 46.5 in imperial, 1.5 to 21.1 in metric.
                    if (txtBoneMass.Text.Trim() != string.Empty)
                    {
                        if (Double.TryParse(txtBoneMass.Text, out val))
                        {
                            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                            {
                                if ((Convert.ToDouble(txtBoneMass.Text) < 3.3) || (Convert.ToDouble(txtBoneMass.Text) > 46.5))
                                {
                                    errorMessage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_BoneMass"].ToString() + " " + Application.Current.Resources["Range"];
                                    errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validBoneMassRangePound"].ToString());
                                }
                            }
                            else
                            {
                                if ((Convert.ToDouble(txtBoneMass.Text) < 1.5) || (Convert.ToDouble(txtBoneMass.Text) > 21.1))
                                {
                                    errorMessage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_BoneMass"].ToString() + " " + Application.Current.Resources["Range"];
                                    errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validBoneMassRange"].ToString());
                                }
                            }
                        }
                        else
                            validationMesage += "\n" + Application.Current.Resources["ScaleAddEdit_TT_BoneMass"].ToString();
                    }

                    // Activity level 1 to 5, inclusive. A decimal such as 2.5 passes here, even
                    // though the AMR calculation needs a whole number.
                    if (txtActivityLevel.Text.Trim() != string.Empty)
                    {
                        // Activity level text that does not parse is reported as an invalid value.
                        if (!Double.TryParse(txtActivityLevel.Text, out val))
                            validationMesage += "\n" + Application.Current.Resources["ScaleAddEdit_DG_ActivityLevel"].ToString();
                        else if ((val < 1) || (val > 5))
                        {
                            errorMessage += "\n" + Application.Current.Resources["ScaleAddEdit_DG_ActivityLevel"].ToString() + " " + Application.Current.Resources["Range"];
                            errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validActivityRange"].ToString());
                        }
                    }
                }


                // Format errors win: when any field fails to parse, range messages are dropped
                // entirely. validationMessage is empty at this point, since missing fields
                // returned earlier, so the result begins with a newline and the "ValidValue" text.
                if (!String.IsNullOrEmpty(validationMesage))
                {
                    validationMesage = Environment.NewLine + Application.Current.Resources["ValidValue"] + validationMesage;
                    validationMessage += validationMesage;
                    return validationMessage;
                }
                else if (!String.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Environment.NewLine + Application.Current.Resources["ValidValue"] + errorMessage;
                    validationMessage += errorMessage;
                    return validationMessage;
                }
            }

            // Reached when everything passed, giving an empty string, or for device records, where
            // only the date line appears, with no header.
            return validationMessage;
        }

        /// <summary>
        /// Shows the extra body-composition, BMR/AMR, activity and medication fields only for
        /// advanced users, and moves the manually-added and include-in-graph rows and the comment
        /// column to fit the layout. Both branches keep the stress controls collapsed.
        /// </summary>
        public void ChangesForAdvanceLevelUser()
        {
            // A null patient, or any user level other than Advanced, falls through to the basic
            // layout.
            if (GeneralDeclaration.currentPatientDetails != null && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                lblComment.Text = Application.Current.Resources["ScaleAddEdit_DG_Comment"].ToString();
                stkMedicationLink.Visibility = Visibility.Visible;
                stkBodyFatAbove.Visibility = Visibility.Visible;
                txtBodyFatAbove.Visibility = Visibility.Visible;
                txtblkBodyFatAbovePercentage.Visibility = Visibility.Visible;
                stkBodyFatDown.Visibility = Visibility.Visible;
                txtBodyFatDown.Visibility = Visibility.Visible;
                txtblkBodyFatDownPercentage.Visibility = Visibility.Visible;
                imgWater.Visibility = Visibility.Visible;
                txtWater.Visibility = Visibility.Visible;
                txtblkWaterPercentage.Visibility = Visibility.Visible;
                imgMuscle.Visibility = Visibility.Visible;
                txtMusclePercentage.Visibility = Visibility.Visible;
                txtblkMusclePercentage.Visibility = Visibility.Visible;
                stkMuscleShareAbove.Visibility = Visibility.Visible;
                txtMuscleShareAbove.Visibility = Visibility.Visible;
                txtblkMuscleShareAbovePercentage.Visibility = Visibility.Visible;
                stkMuscleBelow.Visibility = Visibility.Visible;
                txtMuscleShareBelow.Visibility = Visibility.Visible;
                txtblkMuscleShareBelow.Visibility = Visibility.Visible;
                imgBoneMass.Visibility = Visibility.Visible;
                txtBoneMass.Visibility = Visibility.Visible;
                txtblkBoneMassUnit.Visibility = Visibility.Visible;
                lblBMR.Visibility = Visibility.Visible;
                txtBMR.Visibility = Visibility.Visible;
                txtblkBMR.Visibility = Visibility.Visible;
                lblAMR.Visibility = Visibility.Visible;
                txtAMR.Visibility = Visibility.Visible;
                txtblkAMR.Visibility = Visibility.Visible;
                stkActivityLevel.Visibility = Visibility.Visible;
                txtActivityLevel.Visibility = Visibility.Visible;
                brdStressLevelValue.Visibility = Visibility.Collapsed;
                brdStresslevel.Visibility = Visibility.Collapsed;

                // Grid.SetRow and Grid.SetColumn move the controls to another cell, here rows 5
                // and 4 beside the extra advanced rows.
                Grid.SetRow(lblManuallyAdded, 5);
                Grid.SetColumn(lblManuallyAdded, 3);
                Grid.SetRow(imgManuallyAdded, 5);
                Grid.SetColumn(imgManuallyAdded, 4);

                Grid.SetRow(lblInclude, 4);
                Grid.SetColumn(lblInclude, 3);
                Grid.SetRow(chkIncludeInGragh, 4);
                Grid.SetColumn(chkIncludeInGragh, 4);

                Grid.SetColumn(lblComment, 3);
                Grid.SetColumn(brdCommentMedication, 4);
                Grid.SetColumn(stkMedicationLink, 4);
            }
            else
            {
                // The basic layout places the manually-added and graph rows at 2 and 1 and moves
                // the comment label and box to columns 0 and 1.
                lblComment.Text = Application.Current.Resources["ScaleAddEdit_DG_CommentBasic"].ToString();
                stkMedicationLink.Visibility = Visibility.Collapsed;
                stkBodyFatAbove.Visibility = Visibility.Collapsed;
                txtBodyFatAbove.Visibility = Visibility.Collapsed;
                txtblkBodyFatAbovePercentage.Visibility = Visibility.Collapsed;
                stkBodyFatDown.Visibility = Visibility.Collapsed;
                txtBodyFatDown.Visibility = Visibility.Collapsed;
                txtblkBodyFatDownPercentage.Visibility = Visibility.Collapsed;
                imgWater.Visibility = Visibility.Collapsed;
                txtWater.Visibility = Visibility.Collapsed;
                txtblkWaterPercentage.Visibility = Visibility.Collapsed;
                imgMuscle.Visibility = Visibility.Collapsed;
                txtMusclePercentage.Visibility = Visibility.Collapsed;
                txtblkMusclePercentage.Visibility = Visibility.Collapsed;
                stkMuscleShareAbove.Visibility = Visibility.Collapsed;
                txtMuscleShareAbove.Visibility = Visibility.Collapsed;
                txtblkMuscleShareAbovePercentage.Visibility = Visibility.Collapsed;
                stkMuscleBelow.Visibility = Visibility.Collapsed;
                txtMuscleShareBelow.Visibility = Visibility.Collapsed;
                txtblkMuscleShareBelow.Visibility = Visibility.Collapsed;
                imgBoneMass.Visibility = Visibility.Collapsed;
                txtBoneMass.Visibility = Visibility.Collapsed;
                txtblkBoneMassUnit.Visibility = Visibility.Collapsed;
                lblBMR.Visibility = Visibility.Collapsed;
                txtBMR.Visibility = Visibility.Collapsed;
                txtblkBMR.Visibility = Visibility.Collapsed;
                lblAMR.Visibility = Visibility.Collapsed;
                txtAMR.Visibility = Visibility.Collapsed;
                txtblkAMR.Visibility = Visibility.Collapsed;
                stkActivityLevel.Visibility = Visibility.Collapsed;
                txtActivityLevel.Visibility = Visibility.Collapsed;
                brdStressLevelValue.Visibility = Visibility.Collapsed;
                brdStressLevel.Visibility = Visibility.Collapsed;

                Grid.SetRow(lblManuallyAdded, 2);
                Grid.SetColumn(lblManuallyAdded, 3);
                Grid.SetRow(imgManuallyAdded, 2);
                Grid.SetColumn(imgManuallyAdded, 4);

                Grid.SetRow(lblInclude, 1);
                Grid.SetColumn(lblInclude, 3);
                Grid.SetRow(chkIncludeInGragh, 1);
                Grid.SetColumn(chkIncludeInGragh, 4);

                Grid.SetColumn(lblComment, 0);
                Grid.SetColumn(brdCommentMedication, 1);
                Grid.SetColumn(stkMedicationLink, 1);
            }
        }

        /// <summary>
        /// Returns true when nothing changed or the user agrees to discard; returns false only when
        /// changes exist and the user answers no. The snapshot built from the controls is compared
        /// with measure, using "Add" or "Edit" as the mode.
        /// </summary>
        public bool AskUserToDiscardChange()
        {
            string tempOperationMode = (measure.IsAddMode ? "Add" : "Edit");
            bool flag = HelperMethods.CheckIfScaleMeasurementChanged(measure, GetValuesFromUserControl(), tempOperationMode);
            if (flag == true)
            {
                string message = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                string measurementMode = (measure.IsAddMode ? Application.Current.Resources["ScaleAddEdit_TT_AddMeasurement"].ToString() : Application.Current.Resources["ScaleAddEdit_TT_UpdateMeasurement"].ToString());
                // "[val]" is removed and "[val1]" becomes a line break before the yes/no prompt is
                // shown.
                message = message.Replace("[val]", String.Empty);
                message = message.Replace("[val1]", "\n");
                bool result = App.ShowYesNoMsg(message, "");
                if (result == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a new ScaleMeasurement from the controls without validating anything. Flags, ids
        /// and the unchanged-weight fallback come from measure, which must therefore be set.
        /// </summary>
        public ScaleMeasurement GetValuesFromUserControl()
        {
            ScaleMeasurement scaleMeasurement = new ScaleMeasurement();

            scaleMeasurement.MeasurementDate = Convert.ToDateTime(dpDate.SelectedDate); ;
            // Same minimum-date base as in the memory path, so only the time of day counts.
            scaleMeasurement.MeasurementTime = new DateTime().Add(txtTime.SelectedTime);
            scaleMeasurement.Comment = HelperMethods.ConvertToString(txtComment.Text);
            scaleMeasurement.IncludeInGraph = chkIncludeInGragh.IsChecked == true;
            scaleMeasurement.IsAddedManually = measure.IsAddedManually;
            scaleMeasurement.IsUpdatedManually = measure.IsUpdatedManually;
            // Only existing records recompute IsUpdatedManually; in add mode the flags copied from
            // measure stay as they are.
            if (!measure.IsAddMode)
            {
                if (measure.IsAddedManually != true)
                {
                    // For device records, a flag that is already true stays true. Otherwise it
                    // becomes true when the date or time moved: keeping the same day at 07:15
                    // gives false, and changing it to 07:20 gives true.
                    if (measure.IsUpdatedManually == true)
                    {
                        scaleMeasurement.IsUpdatedManually = true;
                    }
                    else
                    {
                        // measure.Date is compared as a string with the picked date's
                        // ToShortDateString, so both sides depend on the same culture formatting.
                        if ((scaleMeasurement.MeasurementDate.ToShortDateString() == measure.Date) &&
                            (scaleMeasurement.MeasurementTime.TimeOfDay == measure.MeasurementTime.TimeOfDay) &&
                            (measure.IsUpdatedManually == false))
                        {
                            scaleMeasurement.IsUpdatedManually = false;
                        }
                        else
                        {
                            scaleMeasurement.IsUpdatedManually = true;
                        }
                       
                    }
                }
                else if (measure.IsAddedManually == true)
                {

                    // Manually added records are never marked as manually updated.
                    scaleMeasurement.IsUpdatedManually = false;
                }
            }

            // When the typed value equals the stored value in the display unit, both stored units
            // are copied unchanged so the other unit does not drift through conversion. Otherwise
            // the other unit is converted from the typed value. For example, a stored 70.0 kg with
            // 70 typed keeps the stored pound value.
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                if (measure.WeightPound != HelperMethods.ConvertToDecimal(txtWeight.Text))
                {
                    scaleMeasurement.WeightPound = HelperMethods.ConvertToDecimal(txtWeight.Text);
                    scaleMeasurement.WeightKg = HelperMethods.ConvertToDecimal(GeneralMethods.ConvertPoundToKg(HelperMethods.ConvertToDouble(scaleMeasurement.WeightPound), true));
                }
                else
                {
                    scaleMeasurement.WeightPound = measure.WeightPound;
                    scaleMeasurement.WeightKg = measure.WeightKg;
                }

                // Bone mass follows the same rule, with false instead of true passed to the
                // conversion.
                if (measure.BoneMassPound != HelperMethods.ConvertToDecimal(txtBoneMass.Text))
                {
                    scaleMeasurement.BoneMassPound = HelperMethods.ConvertToDecimal(txtBoneMass.Text);
                    scaleMeasurement.BoneMassKg = HelperMethods.ConvertToDecimal(GeneralMethods.ConvertPoundToKg(HelperMethods.ConvertToDouble(scaleMeasurement.BoneMassPound), false));
                }
                else
                {
                    scaleMeasurement.BoneMassKg = measure.BoneMassKg;
                    scaleMeasurement.BoneMassPound = measure.BoneMassPound;
                }
            }
            else
            {
                if (measure.WeightKg != HelperMethods.ConvertToDecimal(txtWeight.Text))
                {
                    scaleMeasurement.WeightKg = HelperMethods.ConvertToDecimal(txtWeight.Text);
                    scaleMeasurement.WeightPound = HelperMethods.ConvertToDecimal(GeneralMethods.ConvertKgToPound(HelperMethods.ConvertToDouble(scaleMeasurement.WeightKg), true));
                }
                else
                {
                    scaleMeasurement.WeightPound = measure.WeightPound;
                    scaleMeasurement.WeightKg = measure.WeightKg;
                }

                if (measure.BoneMassKg != HelperMethods.ConvertToDecimal(txtBoneMass.Text))
                {
                    scaleMeasurement.BoneMassKg = HelperMethods.ConvertToDecimal(txtBoneMass.Text);
                    scaleMeasurement.BoneMassPound = HelperMethods.ConvertToDecimal(GeneralMethods.ConvertKgToPound(HelperMethods.ConvertToDouble(scaleMeasurement.BoneMassKg), false));
                }
                else
                {
                    scaleMeasurement.BoneMassKg = measure.BoneMassKg;
                    scaleMeasurement.BoneMassPound = measure.BoneMassPound;
                }
            }
            // Percentages and the derived values are read straight from the text boxes through the
            // helper conversions.
            scaleMeasurement.BodyFatPct = HelperMethods.ConvertToDecimal(txtBodyFat.Text);
            scaleMeasurement.BodyFatPctLower = HelperMethods.ConvertToDecimal(txtBodyFatDown.Text);
            scaleMeasurement.BodyFatPctUpper = HelperMethods.ConvertToDecimal(txtBodyFatAbove.Text);
            scaleMeasurement.WaterPct = HelperMethods.ConvertToDecimal(txtWater.Text);
            scaleMeasurement.MusclePct = HelperMethods.ConvertToDecimal(txtMusclePercentage.Text);
            scaleMeasurement.MusclePctUpper = HelperMethods.ConvertToDecimal(txtMuscleShareAbove.Text);
            scaleMeasurement.MusclePctLower = HelperMethods.ConvertToDecimal(txtMuscleShareBelow.Text);
            scaleMeasurement.BMI = HelperMethods.ConvertToDecimal(txtBMI.Text);
            scaleMeasurement.BMRKCal = HelperMethods.ConvertToInt(txtBMR.Text);
            scaleMeasurement.AMRKCal = HelperMethods.ConvertToInt(txtAMR.Text);
            scaleMeasurement.ActivityGrade = HelperMethods.ConvertToInt(txtActivityLevel.Text);
            scaleMeasurement.IsAddMode = measure.IsAddMode;
            // Slider value rounded to the nearest whole number, with halves going to the even one.
            scaleMeasurement.StressLevel = Convert.ToInt32(stressLevel);
            // Stamped with the current local time each time values are gathered.
            scaleMeasurement.UpdatedDate = DateTime.Now;
            // Revision and ScaleMeasurementID are carried over so that an update addresses the
            // same stored record; the patient comes from the global current selection.
            scaleMeasurement.Revision = measure.Revision;
            scaleMeasurement.PatientId = GeneralDeclaration.currentSelectedPatientId;
            scaleMeasurement.ScaleMeasurementID = measure.ScaleMeasurementID;

            return scaleMeasurement;
        }

        /// <summary>
        /// Only advanced users see medications. A saved record edited normally reads its links from
        /// the global per-user list; otherwise the names are copied from memoryUpdatedMedications.
        /// </summary>
        void UpdateMedicineNames()
        {
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                if (!measure.IsAddMode && operationMode.Equals(string.Empty))
                {
                    // The filter on ScaleMeasurementId picks only this record's links, and each
                    // match is projected into a new MeasurementMedicationRef.
                    selectedMedication = GeneralDeclaration.measurementMedicationRefForCurrentUser.Where(m => m.ScaleMeasurementId == measure.ScaleMeasurementID).
                        Select(m =>
                                new MeasurementMedicationRef()
                                {
                                    MedicationId = m.MedicationId,
                                    MedicationName = m.MedicationName,
                                    Dose = m.Dose,
                                    DoseUnit = m.DoseUnit,
                                    HowOftenTaken = m.HowOftenTaken,
                                    DoseDisplayValueOnly = m.DoseDisplayValueOnly,
                                }).ToList();

                }
                else
                {

                    // A null list leaves selectedMedication as it was; otherwise its entries are
                    // copied into new objects.
                    if (memoryUpdatedMedications != null)
                        selectedMedication = memoryUpdatedMedications.Select(m =>
                                new MeasurementMedicationRef()
                                {
                                    MedicationId = m.MedicationId,
                                    MedicationName = m.MedicationName,
                                    Dose = m.Dose,
                                    HowOftenTaken = m.HowOftenTaken,
                                    DoseDisplayValueOnly = m.DoseDisplayValueOnly,
                                }).ToList();

                }
                string medicationNames = string.Empty;
                // Names are joined with "; ": two medications named X and Y give "X; Y", and an
                // empty list gives an empty box.
                foreach (MeasurementMedicationRef mm in selectedMedication)
                {
                    if (!string.IsNullOrEmpty(medicationNames))
                        medicationNames += "; ";
                    medicationNames += mm.MedicationName;
                }

                txtMedicine.Text = medicationNames;
            }
        }
        #endregion METHODS
    }
}
