/*
 * Lets the user tick medications from the current user's cached master medication list and link
 * them, with dose, dose unit and frequency, to one measurement or to several. On load it shows the
 * busy indicator and starts a BackgroundWorker that copies the master list. The completed handler
 * then, on the dispatcher, pre-checks the rows found in selectedMedications, snapshots the grid
 * for change detection and binds it. Save validates the dose text and then acts by operationMode:
 * it either writes links through MedicationService, refreshes cached medication data and raises
 * OnInsert, or returns the checked rows in memoryUpdatedMeasurements through OnMemoryUpdate or
 * OnDataTransferMemoryUpdate. The public fields are read during Loaded and Save, so callers set
 * them before the window loads.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Belrilin.DeviceCommunicator.SupportLib;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Core.Enums;
using System.Threading;
#endregion

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for chMeasurementMedicationRef.xaml
    /// </summary>
    public partial class chMeasurementMedicationRef : Window
    {
        #region Global Variables

        /// <summary>
        /// In Add and Edit it is passed to InsertSingleMeasurementMedicationRef, and
        /// GetSelectedMedication stores it on each link as a glucose or blood pressure measurement
        /// id.
        /// </summary>
        public int measurementID;
        /// <summary>
        /// Chooses which measurement id property each link gets. Only Glucose and BloodPressure set
        /// one, and the value is also passed to both insert calls.
        /// </summary>
        public DeviceClassName parentDeviceClass;
        /// <summary>
        /// Read in Loaded to show the note panel, in btnSave_Click to pick the save path, and in
        /// GetSelectedMedication to decide whether measurementID is stored on each link.
        /// </summary>
        public OperationMode operationMode;
        /// <summary>
        /// Loads the grid rows off the UI thread. It is created in the constructor so that FillData
        /// can start it once Loaded fires.
        /// </summary>
        BackgroundWorker medicineDataWorker;
        MedicationService medicationService;
        HelperClasses.HelperClass helperClass;

        /// <summary>
        /// Used only by MultiAdd and MultiEdit, which pass the whole list to
        /// InsertMultipleMeasurementMedicationRef.
        /// </summary>
        public List<int> measurementIds;
        /// <summary>
        /// Existing links. Grid rows with a matching MedicationId are pre-checked and take their
        /// dose, unit and frequency.
        /// </summary>
        public List<MeasurementMedicationRef> selectedMedications;

        /// <summary>
        /// Output for MemoryEdit and DataTransfer. It is filled with the checked rows just before
        /// the matching event is raised, so handlers read it from the sender's window.
        /// </summary>
        public List<Medication> memoryUpdatedMeasurements;
        /// <summary>
        /// Snapshot made by SaveOldGridSource and compared against the grid in
        /// AskUserToDiscardChange.
        /// </summary>
        public List<Medication> originalMeasurements;
        CommonService commonService;
        /// <summary>
        /// Add and Edit write links for one measurement, MultiAdd and MultiEdit write links for
        /// measurementIds and show the note panel, and MemoryEdit and DataTransfer write nothing
        /// and return the selection through memoryUpdatedMeasurements.
        /// </summary>
        public enum OperationMode
        {
            Add = 1,
            Edit = 2,
            MemoryEdit = 3,
            MultiAdd = 4,
            MultiEdit = 5,
            DataTransfer = 6
        };
        #region Events

        /// <summary>
        /// Raised after the database write in Add, Edit, MultiAdd and MultiEdit.
        /// </summary>
        public RoutedEventHandler OnInsert;
        /// <summary>
        /// This and OnDataTransferMemoryUpdate are raised instead of writing, in MemoryEdit and
        /// DataTransfer respectively, after memoryUpdatedMeasurements is set.
        /// </summary>
        public RoutedEventHandler OnMemoryUpdate;
        public RoutedEventHandler OnDataTransferMemoryUpdate;
        #endregion

        /// <summary>
        /// Set once dose validation passes in btnSave_Click. The Closing handler then clears the
        /// current page without running the change check.
        /// </summary>
        bool isDataSaved = false;

        string doseUnit = string.Empty;
        #endregion

        #region Constructor
        public chMeasurementMedicationRef()
        {
            Owner = Application.Current.MainWindow;
            InitializeComponent();
            Loaded += new RoutedEventHandler(chMeasurementMedicationRef_Loaded);
            this.Closing += new System.ComponentModel.CancelEventHandler(chMeasurementMedicationRef_Closing);

            #region Background Worker Event Binding
            // DoWork runs on a pool thread and RunWorkerCompleted hands its result to
            // UpdateGridSource.
            medicineDataWorker = new BackgroundWorker();
            medicineDataWorker.DoWork += new DoWorkEventHandler(fillGridWorker_DoWork);
            medicineDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fillGridWorker_RunWorkerCompleted);
            #endregion


        }
        #endregion
        #region Events

        #region Load Event
        /// <summary>
        /// Use For Document loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void chMeasurementMedicationRef_Loaded(object sender, RoutedEventArgs e)
        {
            // Services are created here rather than in the constructor, so btnSave_Click depends
            // on Loaded having run.
            medicationService = new MedicationService();
            helperClass = new HelperClasses.HelperClass();
            // Registers this window with App as the current child page. Closing resets it to
            // PageType.None.
            App.SetCurrentPage(PageType.ChildWindow, null, this);
            if (operationMode.Equals(OperationMode.MultiAdd) || operationMode.Equals(OperationMode.MultiEdit))
                stkNote.Visibility = System.Windows.Visibility.Visible;

            // Starts the background load. Rows appear only after the worker completes.
            FillData();
        } 
        #endregion

        /// <summary>
        /// Use For Window Cancel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void chMeasurementMedicationRef_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (isDataSaved)
            {
                App.SetCurrentPage(PageType.None, null, null);
            }
            else
            {
                // A false result from App.CheckForChanges keeps the window open by cancelling the
                // close. Otherwise the current page is cleared and the window closes.
                bool resultValue = App.CheckForChanges(true);
                if (resultValue == false)
                {
                    e.Cancel = true;
                }
                else
                    App.SetCurrentPage(PageType.None, null, null);
            }
        }

        /// <summary>
        /// Use For Saveing The Data Into Database
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // The grid's source is the List<Medication> bound in UpdateGridSource, so the checked
            // state and dose text are read from its items.
            List<Medication> dataMedication = dgDataArea.ItemsSource as List<Medication>;
            List<MeasurementMedicationRef> measurementMedication = new List<MeasurementMedicationRef>();
            //to implement valid dose value
            if (ValidateDoseValue(dataMedication))
            {
                // Set before any save path runs, so closing through DialogResult below skips the
                // unsaved-changes prompt.
                isDataSaved = true;

                if (operationMode.Equals(OperationMode.Add) || operationMode.Equals(OperationMode.Edit))
                {
                    measurementMedication.AddRange(GetSelectedMedication(dataMedication));
                    medicationService.InsertSingleMeasurementMedicationRef(measurementMedication, parentDeviceClass, measurementID);
                    // Refreshes the cached medication data for all users and for the selected
                    // patient, so later screens read the links just written.
                    helperClass.SelectMedicationForAllUsers( MedicationDataType.MedicationRef);
                    helperClass.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);
                    OnInsert(null, null);
                }
                else if (operationMode.Equals(OperationMode.MultiAdd) || operationMode.Equals(OperationMode.MultiEdit))
                {
                    bool userResponse = true;
                    measurementMedication.AddRange(GetSelectedMedication(dataMedication));
                    // With no rows checked, the write goes ahead only after the user confirms the
                    // yes/no message. Declining returns and leaves the dialog open.
                    if (measurementMedication == null || measurementMedication.Count == 0)
                    {
                        userResponse = App.ShowYesNoMsg(Application.Current.Resources["ConfirmMedicationLinkDeleteMultiple"].ToString(), "");
                    }
                    if (userResponse)
                    {
                        medicationService.InsertMultipleMeasurementMedicationRef(measurementMedication, parentDeviceClass, measurementIds);

                        //Updated the static variable too
                        helperClass.SelectMedicationForAllUsers(MedicationDataType.MedicationRef);
                        helperClass.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);
                        OnInsert(null, null);
                    }
                    else
                        return;
                }
                else if (operationMode == OperationMode.MemoryEdit)
                {
                    // No database write here. The checked rows, with Dose recomputed from their
                    // text, are handed back to the caller.
                    memoryUpdatedMeasurements = GetMedicationSelectedValues();
                    OnMemoryUpdate(null, null);
                }
                // For data transfer screen Use For Update the Current
                // Value for measurement Record
                else if (operationMode == OperationMode.DataTransfer)
                {
                    memoryUpdatedMeasurements = GetMedicationSelectedValues();
                    OnDataTransferMemoryUpdate(null, null);
                }
                // The dialog closes with DialogResult false even after a successful save, so
                // callers learn of the save through the events, not the result.
                this.DialogResult = false;
            }
            else
            {
                // The message reads as the "ValidValue" text, then a newline, then the dose label.
                string message = "\n" + Application.Current.Resources["MeasurementMedicationRef_Dose"].ToString();
                message = Application.Current.Resources["ValidValue"] + message;
                App.ShowErrorMsg(message, "");
            }
        }
        #region Dose Validation
        /// <summary>
        /// Only checked rows with non-empty dose text are parsed, so an empty dose is accepted and
        /// an empty list returns true. For example "2.5" passes and "abc" returns false at once.
        /// TryParse uses the UI thread's current culture.
        /// </summary>
        private bool ValidateDoseValue(List<Medication> medication)
        {
            decimal dosevalue;
            foreach (Medication medicationData in medication)
            {
                if (medicationData.IsChecked)
                {
                    if (medicationData.IsChecked)
                    {
                        if (!string.IsNullOrEmpty(medicationData.DoseDisplayValueOnly))
                        {
                            //checking whether entered value
                            //is a valid number or not.
                            if (!decimal.TryParse(medicationData.DoseDisplayValueOnly, out dosevalue))
                                return false;
                        }
                    }
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Use For Cancel Operation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing still runs, and because isDataSaved is false it goes through
            // App.CheckForChanges.
            this.DialogResult = false;
        }
        #endregion

        #region Validation Events
        #region Decimal Numbering Format
        /// <summary>
        /// Takes only decimal value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDose_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidDecimal(sender, e);
        }
        #endregion
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Handled is true when any typed character is invalid, which drops the whole input.
            e.Handled = !GeneralValidations.AreAllValidChars(e.Text);
        }
        #endregion

        #region Methods

        #region Grid Fill
        /// <summary>
        /// Fill Grid In Background
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fillGridWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Gives this worker thread the application's startup culture instead of the thread
                // default, for any culture-dependent work in GetMedicationData.
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                e.Result = GetMedicationData();
              
            }
            catch (Exception ex)
            {
                // On failure an empty list is returned, so the completed handler still binds the
                // grid and hides the busy indicator.
                e.Result = new List<Medication>();
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Complete Filling Grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fillGridWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Queues UpdateGridSource on the window's dispatcher. DoWork catches every
                // exception and always sets Result, so a list is passed.
                this.Dispatcher.BeginInvoke(new Action<List<Medication>>(UpdateGridSource), e.Result);
              
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Update Grid
        /// </summary>
        /// <param name="MedicationRecords"></param>
        private void UpdateGridSource(List<Medication> MedicationRecords)
        {
            dgDataArea.ItemsSource = null;

            // For each row, the first link with the same MedicationId copies frequency, dose, unit
            // and dose text and checks the row. For example, a link for MedicationId 7 with dose
            // text "5" makes row 7 checked with "5".
            if (selectedMedications != null && selectedMedications.Any() && MedicationRecords != null && MedicationRecords.Any())
            {
                foreach (Medication record in MedicationRecords)
                {
                    foreach (MeasurementMedicationRef item in selectedMedications)
                    {
                        if (record.MedicationId == item.MedicationId)
                        {
                            record.HowOftenTaken = item.HowOftenTaken;

                            record.Dose = item.Dose;
                            record.DoseUnit = item.DoseUnit;
                            record.DoseDisplayValueOnly = item.DoseDisplayValueOnly;
                            record.IsChecked = true;
                            break;
                        }
                    }

                }
            }
            // The snapshot is taken after pre-checking, so existing links count as unchanged until
            // the user edits them.
            SaveOldGridSource(MedicationRecords);
            dgDataArea.ItemsSource = MedicationRecords;

            // Hides the indicator shown in FillData.
            App.ShowHideBusyIndicator(false);
        }

        //Use For Getting A Copy Of Data IN Grid.

        /// <summary>
        /// Saves a duplicate copy of the medications added to grid.
        /// This will be used to verify if any change has not been saved when
        /// the page is about to change
        /// </summary>
        /// <param name="medicationRecords"></param>
        private void SaveOldGridSource(List<Medication> medicationRecords)
        {
            // New objects are built so that later grid edits do not alter the snapshot. Only these
            // five properties are kept.
            originalMeasurements = new List<Medication>();
            foreach (var data in medicationRecords)
            {
                Medication objMedication = new Medication();
                objMedication.MedicationId = data.MedicationId;
                objMedication.HowOftenTaken = data.HowOftenTaken;
                objMedication.DoseDisplayValueOnly = data.DoseDisplayValueOnly;
                objMedication.DoseUnit = data.DoseUnit;
                objMedication.IsChecked = data.IsChecked;

                originalMeasurements.Add(objMedication);
            }
        }

        /// <summary>
        /// Use For Getting Data From Database
        /// </summary>
        /// <returns></returns>
        private List<Medication> GetMedicationData()
        {
            // Copies each cached master medication into a new object, so ticking and editing rows
            // here leaves the shared master list unchanged. The lstDoseUnit list is assigned by
            // reference and stays shared.
            List<Medication> medicationRecord = GeneralDeclaration.masterMedicationsForCurrentUser.Select(data => new Medication()
            {
                CheckAll = data.CheckAll,
                Dose = data.Dose,
                DoseDisplayValue = data.DoseDisplayValue,
                DoseDisplayValueOnly = data.DoseDisplayValueOnly,
                DoseUnit = data.DoseUnit,
                DoseUnitDisplayText = data.DoseUnitDisplayText,
                DoseUnitLookupText = data.DoseUnitLookupText,
                HowOftenTaken = data.HowOftenTaken,
                HowTaken = data.HowTaken,
                HowTakenDisplayValue = data.HowTakenDisplayValue,
                IsChecked = data.IsChecked,
                lstDoseUnit = data.lstDoseUnit,
                MedicationId = data.MedicationId,
                MedicationName = data.MedicationName,
                Note = data.Note,
                PatientId = data.PatientId,
                ReasonForTaking = data.ReasonForTaking,
                Strength = data.Strength,
                StrengthDisplayValue = data.StrengthDisplayValue,
                StrengthUnit = data.StrengthUnit,
                StrengthUnitLookupText = data.StrengthUnitLookupText
            }).ToList();
            
            return medicationRecord;
        }

        /// <summary>
        /// Use For Getting Selected Medications From Grid
        /// </summary>
        /// <returns></returns>
        List<Medication> GetMedicationSelectedValues()
        {
            // Returns the grid's own instances, not copies, after setting each checked row's Dose
            // from its dose text.
            List<Medication> allMedication = dgDataArea.ItemsSource as List<Medication>;
            List<Medication> selectedMedication = new List<Medication>();

            
            foreach (Medication itemData in allMedication)
            {
                if (itemData.IsChecked)
                {
                    if (itemData.IsChecked)
                    {
                        itemData.Dose = HelperMethods.ConvertToDecimal(itemData.DoseDisplayValueOnly);


                        selectedMedication.Add(itemData);
                    }
                }
            }
            return selectedMedication;
        }

        /// <summary>
        /// Builds the measurement links for the selected medications
        /// </summary>
        /// <param name="medication"></param>
        /// <returns></returns>
        List<MeasurementMedicationRef> GetSelectedMedication(List<Medication> medication)
        {
            // Each checked row becomes one link for the currently selected patient, with Dose
            // converted from the dose text. Unchecked rows produce nothing.
            List<MeasurementMedicationRef> itemList = new List<MeasurementMedicationRef>();

            MeasurementMedicationRef item ;
            foreach (Medication medicationData in medication)
            {
                if (medicationData.IsChecked)
                {
                    item = new MeasurementMedicationRef();
                    item.MedicationId = medicationData.MedicationId;
                    item.DoseDisplayValueOnly = medicationData.DoseDisplayValueOnly;
                    item.Dose = HelperMethods.ConvertToDecimal(medicationData.DoseDisplayValueOnly);
                    item.DoseUnit = medicationData.DoseUnit;
                    item.HowOftenTaken = medicationData.HowOftenTaken;
                    item.PatientId = GeneralDeclaration.currentSelectedPatientId;
                    // In the multi modes no measurement id is set here, because
                    // InsertMultipleMeasurementMedicationRef receives measurementIds separately.
                    if (operationMode.Equals(OperationMode.Add) || operationMode.Equals(OperationMode.Edit))
                    {
                        if (parentDeviceClass == DeviceClassName.Glucose)
                            item.GlucoseMeasurementId = measurementID;
                        else if (parentDeviceClass == DeviceClassName.BloodPressure)
                            item.BPMeasurementId = measurementID;
                    }
                   
                    itemList.Add(item);
                }
            }
            

            return itemList;
        }

        /// <summary>
        /// Use For Getting Grid Source
        /// </summary>
        /// <returns></returns>
        List<Medication> GetGridSource()
        {
            return dgDataArea.ItemsSource as List<Medication>;
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Use For Fill Data
        /// </summary>
        void FillData()
        {
            // The load starts only when the shared busy indicator is idle. Otherwise the worker is
            // not started and the grid stays unbound.
            if (App.busyIndicator.IsBusy == false)
            {
                App.busyIndicator.BusyContent = Application.Current.Resources["BusyIndicator_Loading"];
                App.ShowHideBusyIndicator(true);
                medicineDataWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Returns true to let navigation continue, either because nothing changed or because the
        /// user agreed to discard. It returns false when the user declines.
        /// </summary>
        public bool AskUserToDiscardChange()
        {
            //Check if there are changes in the records
            bool isConfirmed = false;

            isConfirmed = HelperMethods.CheckIfMedicationRefChanged(originalMeasurements, GetGridSource());

            if (isConfirmed)
            {
                //If records are changed then ask user for confirmation

                string message = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                string mPart2 = Application.Current.Resources["MeasurementMedicationRef_SelectMedication"].ToString();
                // The "[val]" placeholder becomes the select-medication label and "[val1]" becomes
                // a newline.
                message = message.Replace("[val]", mPart2);

                message = message.Replace("[val1]", "\n");


                bool userResponse = App.ShowYesNoMsg(message, "");

                if (userResponse == false)
                    return false;
            }

            return true;
        }
        #endregion
        #endregion

    }
}
