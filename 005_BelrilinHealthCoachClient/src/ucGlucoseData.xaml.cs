/*
 * Drives the glucose data tab: it loads the selected patient's measurements for the global date
 * range, shows them in a grid, and lets the user add, delete, link medications to, and export
 * measurements to Excel. Loading, deleting and exporting each run on their own BackgroundWorker,
 * which is created in the Loaded handler, so none of them can be used before the control has
 * loaded. Each worker's completion handler updates the UI, and deletes, inserts and medication
 * links all end by reloading the grid through FillData. The handlers share state through fields
 * such as measurementsToDelete, excelFileName and excelVersion, which one handler sets and a later
 * one reads.
 */
using System;
using System.Windows;
using System.CodeDom.Compiler;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Input;

using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using System.Threading;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Client.HelperClasses;
using Microsoft.Win32;
using System.Windows.Threading;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucGlucoseData.xaml
    /// </summary>
    public partial class ucGlucoseData : UserControl
    {
        /// <summary>
        /// Fetches measurements off the UI thread; FillData starts it only when neither it nor the
        /// global busy indicator is busy.
        /// </summary>
        BackgroundWorker fillGridWorker;
        GlucoseMeasurementService glucoseMeasurementService;
        clsExcelReport objExcelReport;
        /// <summary>
        /// Number parsed from the Excel CurVer registry value, or 0 when no Excel ProgID is
        /// registered; SaveDialog uses it to choose the file name and extension.
        /// </summary>
        int excelVersion = 0;
        chDataTransferProgress dataTransferProgressWindow;
        BackgroundWorker exportExcelWorker; // It is used to export  data to excel file.
        BackgroundWorker DataDeleteWorker;
        /// <summary>
        /// Path chosen in the save dialog; the export worker may replace it with the path returned
        /// by SaveDataToExcel, and the completion handler opens or reports it.
        /// </summary>
        string excelFileName;
        string excelVersionKey;
        Type officeType;
        SaveFileDialog saveFileDialog;
        /// <summary>
        /// Kept as a field so addMeasurementMedicationRef_OnInsert can read the mode the dialog was
        /// opened in.
        /// </summary>
        chMeasurementMedicationRef measurementMedicationRef;
        /// <summary>
        /// Ids of the checked rows, set by the delete click and read by both the delete worker and
        /// its completion handler to pick the singular or plural message.
        /// </summary>
        List<int> measurementsToDelete;

        public ucGlucoseData()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucGlucoseData_Loaded);
        }

        void ucGlucoseData_Loaded(object sender, RoutedEventArgs e)
        {
            // Registers this instance on App so other parts of the client can reach the glucose
            // tab.
            if (sender != null)
                App.glucoseData = sender as ucGlucoseData;

            glucoseDataGrid.gridOwner = GridOwner.DataTab;
            fillGridWorker = new BackgroundWorker();
            fillGridWorker.DoWork += new DoWorkEventHandler(fillGridWorker_DoWork);
            fillGridWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fillGridWorker_RunWorkerCompleted);

            #region BackgroundWorker Init For Excel Export

            exportExcelWorker = new BackgroundWorker();
            exportExcelWorker.WorkerReportsProgress = true;
            exportExcelWorker.DoWork += new DoWorkEventHandler(exportExcelWorker_DoWork);
            exportExcelWorker.ProgressChanged += new ProgressChangedEventHandler(exportExcelWorker_ProgressChanged);
            exportExcelWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(exportExcelWorker_RunWorkerCompleted);

            #endregion

            DataDeleteWorker = new BackgroundWorker();
            DataDeleteWorker.DoWork += new DoWorkEventHandler(DataDeleteWorker_DoWork);
            DataDeleteWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DataDeleteWorker_RunWorkerCompleted);

            // Edits made inside the grid control raise OnGlucoseUpdate, which reloads the whole
            // list so computed columns stay current.
            glucoseDataGrid.OnGlucoseUpdate += new RoutedEventHandler(glucoseDataGrid_OnGlucoseUpdate);
        }

        void glucoseDataGrid_OnGlucoseUpdate(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        #region WORKERS

        private void fillGridWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Worker threads do not inherit the UI culture, so the startup culture is set here
                // before any date or number conversion runs.
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                HelperClass helperClass = new HelperClass();
                // Both helper calls run before the measurements are queried, so they finish on
                // this thread before the grid receives its result.
                helperClass.SelectMedicationForAllUsers(MedicationDataType.All);
                helperClass.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);
                // If anything above throws, the catch leaves e.Result null, and UpdateGridSource
                // then shows the empty-data message.
                e.Result = GetFilteredData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        private void fillGridWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Queues the grid update on the dispatcher; a null result takes the empty branch
                // of UpdateGridSource.
                this.Dispatcher.BeginInvoke(new Action<List<GlucoseMeasurement>>(UpdateGridSource), e.Result);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        private void exportExcelWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            objExcelReport = new clsExcelReport();
            PatientService patientService = new PatientService();
            Patient pat = patientService.SelectPatientByID(GeneralDeclaration.currentSelectedPatientId);
            // With no Excel ProgID registered, the export goes through ExportUserDetail to the
            // path from the dialog; otherwise the installed version is read first and
            // SaveDataToExcel does the export.
            officeType = Type.GetTypeFromProgID("Excel.Application");

            if (officeType == null)
            {
                ExcelExportMethods excelExportMethods = new ExcelExportMethods();
                excelExportMethods.ExportUserDetail(pat, ExcelExportPageName.Glucose.ToString(), GeneralDeclaration.FromDate, GeneralDeclaration.ToDate, excelFileName);
            }
            else
            {
                excelVersionKey = string.Empty;
                RegistryKey key = Registry.ClassesRoot.OpenSubKey("Excel.Application", false).OpenSubKey("CurVer", false);
                excelVersionKey = key.GetValue("").ToString();
                // Keeps the third dot-separated part of the CurVer value; a value with fewer than
                // three parts throws here, outside the try below, so the worker ends with e.Error
                // set and the completion handler shows the Excel error.
                excelVersionKey = excelVersionKey.Split('.')[2].ToString();
                excelVersion = Convert.ToInt32(excelVersionKey);
                // Passing a null exception records only the detected version in the Excel log.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), null, excelVersionKey);
                try
                {
                    // A patient id of 0 or less, or a patient not found, shows a message and
                    // writes no file.
                    if (GeneralDeclaration.currentSelectedPatientId > 0)
                    {
                        if (pat != null)
                        {
                            ExcelExportMethods excelExportMethods = new ExcelExportMethods();
                            // The returned path replaces excelFileName so the completion handler
                            // opens the file actually written.
                            excelFileName = excelExportMethods.SaveDataToExcel(pat, ExcelExportPageName.Glucose.ToString(), GeneralDeclaration.FromDate, GeneralDeclaration.ToDate, excelFileName);
                        }
                        else
                            App.ShowOkMsg(App.Current.Resources["DownloadDataNotAvailable"].ToString());
                    }
                    else
                        App.ShowOkMsg(App.Current.Resources["DownloadValidation"].ToString());
                }
                catch (Exception ex)
                {
                    HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, excelVersionKey);
                    App.ShowErrorMsg(App.Current.Resources["ErrorOccurForExcel"].ToString(), string.Empty);
                }
            }
        }

        private void exportExcelWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // Moves the bar of the progress window that btnExcelExport_Click opened before
                // starting the worker.
                dataTransferProgressWindow.SetProgressBarValue(e.ProgressPercentage);
            }
            catch (Exception ex)
            {
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, excelVersionKey);
                App.ShowErrorMsg(App.Current.Resources["ErrorOccurForExcel"].ToString(), string.Empty);
            }
        }

        private void exportExcelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The progress window is closed first so it never stays open, whether the export
                // succeeded or failed.
                dataTransferProgressWindow.Close();
                // A failed export wrote no file, so its error is shown instead of the saved path.
                if (e.Error != null)
                {
                    App.ShowErrorMsg(App.Current.Resources["ErrorOccurForExcel"].ToString(), string.Empty);
                    return;
                }
                try
                {
                    // If the file cannot be opened, the inner catch falls back to telling the user
                    // where it was saved.
                    objExcelReport.OpenExcelFile(excelFileName);
                }
                catch (Exception ex)
                {
                    // The resource text holds a [path] token; for example, "Saved to [path]" with
                    // excelFileName C:\a.xls becomes "Saved to C:\a.xls".
                    App.ShowOkMsg(App.Current.Resources["ExcelExportPath"].ToString().Replace("[path]", excelFileName));
                }
            }
            catch (Exception ex)
            {
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, excelVersionKey);
                App.ShowErrorMsg(App.Current.Resources["ErrorOccurForExcel"].ToString(), string.Empty);
            }
        }

        private void DataDeleteWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The busy indicator must be hidden before btnSearch_Click runs, because FillData does
            // not start a reload while the indicator is still busy.
            App.ShowHideBusyIndicator(false);
            // Convert.ToString turns a null result into an empty string, so the message then
            // starts with a space.
            var message = Convert.ToString(e.Result);
            
            if (measurementsToDelete.Count == 1)
                App.ShowOkMsg(message + " " + App.Current.Resources["SingleMeasurementDelete"].ToString());
            else
                App.ShowOkMsg(message + " " + App.Current.Resources["MultipleMeasurementDelete"].ToString());
            // Reloads the grid so deleted rows disappear.
            btnSearch_Click(sender, null);
        }

        private void DataDeleteWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                glucoseMeasurementService = new GlucoseMeasurementService();
                // The service result becomes the first part of the message shown by the completion
                // handler.
                e.Result = glucoseMeasurementService.DeleteGlucoseMeasurementList(measurementsToDelete);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        #endregion

        #region UI Events

        /// <summary>
        /// Shows the Add/Edit Glucose Measurements popup for adding data manuallly.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgAdd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Add mode opens the dialog for a new measurement; its OnInsert event reloads the
            // grid.
            chAddEditGlucoseMeasurements popUpAdd = new chAddEditGlucoseMeasurements();
            popUpAdd.operationMode = chAddEditGlucoseMeasurements.OperationMode.Add;
            popUpAdd.OnInsert += new RoutedEventHandler(addGlucoseMeasurement_OnInsert);
            popUpAdd.ShowDialog();
        }

        /// <summary>
        /// Shows the selected Glucose Measurements for medication linking purpose.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgAddMedication_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HelperClass helperClass = new HelperClass();
            // Linking is offered only if the current user has at least one medication; otherwise a
            // warning is shown.
            bool isMedicationsExists = helperClass.CheckIfMedicationExistsForCurrentUser();

            #region Check for medications existence for current user
            if (isMedicationsExists)
            {
                measurementMedicationRef = new chMeasurementMedicationRef();
                measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.MultiEdit;
                // The cast gives null when the grid has no list, for example after an empty load,
                // and then the click does nothing.
                var glucoseData = glucoseDataGrid.dgGlucoseMeasurement.ItemsSource as List<GlucoseMeasurement>;
                if (glucoseData != null)
                {
                    var selectedGlucoseData = glucoseData.Where(data => data.IsChecked).Select(data => data.GlucoseMeasurementID).ToList();
                    var selectedGlucoseMedicineList = glucoseData.Where(data => data.IsChecked).Select(data => data.MedicineIds).ToList();

                    // With no rows checked, a warning is shown and the dialog is not opened.
                    if (selectedGlucoseData.Count < 1)
                    {
                        App.ShowWarningMsg(App.Current.Resources["SelectMeasurementForMedicationWarning"].ToString());
                        return;
                    }

                    // Exactly one checked row switches to Edit mode and preloads that
                    // measurement's existing medication links; two or more stay in MultiEdit and
                    // pass all the ids.
                    if (selectedGlucoseData.Count == 1)
                    {
                        int measurementID = selectedGlucoseData.FirstOrDefault();
                        measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.Edit;
                        // Reads the cached links for the current user and keeps those whose
                        // GlucoseMeasurementId matches the single selected row.
                        measurementMedicationRef.selectedMedications = GeneralDeclaration.measurementMedicationRefForCurrentUser
                            .Where(t => t.GlucoseMeasurementId == measurementID).ToList();
                        measurementMedicationRef.measurementID = measurementID;
                    }
                    else
                    {
                        measurementMedicationRef.parentDeviceClass = DeviceClassName.Glucose;
                        measurementMedicationRef.measurementIds = new List<int>();
                        measurementMedicationRef.measurementIds.AddRange(selectedGlucoseData);
                    }

                    // Set again after the branch so both the single and the multi-row case carry
                    // the Glucose device class.
                    measurementMedicationRef.parentDeviceClass = DeviceClassName.Glucose;
                    measurementMedicationRef.OnInsert += new RoutedEventHandler(addMeasurementMedicationRef_OnInsert);
                    measurementMedicationRef.ShowDialog();
                }
            }
            else
            {
                App.ShowWarningMsg(App.Current.Resources["NoMedicationError"].ToString());
            }
            #endregion
        }

        /// <summary>
        /// Reloads the data after insertion of measurement.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void addGlucoseMeasurement_OnInsert(object sender, RoutedEventArgs e)
        {
            // Reuses the search handler so a new measurement appears only if it falls within the
            // current date range.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Makes the cursor as Hand shape when mouse enters over Add / Delete Button area
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgDelete_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Reset the cursor to Arrow shape when mouse leaves Add / Delete Button area
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgDelete_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Deletes the selected measurement items.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgDelete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // ItemsSource is null when the last load found nothing, which leads to the
                // no-measurements warning instead of a delete.
                var dgGlucoseData = glucoseDataGrid.dgGlucoseMeasurement.ItemsSource as List<GlucoseMeasurement>;
                if (dgGlucoseData != null)
                {
                    // Only rows whose IsChecked flag is set are deleted; GetFilteredData clears
                    // that flag on every load.
                    measurementsToDelete = dgGlucoseData.Where(data => data.IsChecked).Select(data => data.GlucoseMeasurementID).ToList();
                    if (measurementsToDelete.Count < 1)
                    {
                        App.ShowWarningMsg(App.Current.Resources["SelectMeasurementWarning"].ToString());
                        return;
                    }
                    var result = App.ShowYesNoMsg(App.Current.Resources["ConfirmMeasurementDelete"].ToString(), string.Empty);
                    if (result)
                    {
                        // The indicator stays visible until DataDeleteWorker_RunWorkerCompleted
                        // hides it.
                        App.ShowHideBusyIndicator(true);
                        // The ids go to the worker through the measurementsToDelete field, not as
                        // an argument.
                        DataDeleteWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    App.ShowWarningMsg(App.Current.Resources["NoMeasurementsFoundToDelete"].ToString());
                }

                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Always uses the global date range, not values read from controls in this
                // handler.
                FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// To Save Excel
        /// Determines the installed Excel version.
        /// Asks for the target file name.
        /// Shows the progress window and exports the data in the background.
        /// </summary>
        private void btnExcelExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The version must be known before SaveDialog is called, because the proposed file
                // name and the .xls or .xlsx choice depend on it.
                officeType = Type.GetTypeFromProgID("Excel.Application");
                if (officeType == null)
                {
                    // 0 marks that no Excel is installed; SaveDialog compares it against the same
                    // threshold as a real version.
                    excelVersion = 0;
                }
                else
                {
                    RegistryKey key = Registry.ClassesRoot.OpenSubKey("Excel.Application", false).OpenSubKey("CurVer", false);
                    excelVersionKey = key.GetValue("").ToString();
                    excelVersionKey = excelVersionKey.Split('.')[2].ToString();
                    // A CurVer value that does not match this pattern throws, and the outer catch
                    // logs it and shows the Excel error.
                    excelVersion = Convert.ToInt32(excelVersionKey);
                }
                bool? dialogResult = SaveDialog();
                if (dialogResult == true)
                {
                    // The chosen path is stored in a field because the worker and its completion
                    // handler read it later.
                    excelFileName = saveFileDialog.FileName;

                    try
                    {
                        // The progress window is shown before the worker starts and is closed in
                        // exportExcelWorker_RunWorkerCompleted.
                        dataTransferProgressWindow = new chDataTransferProgress();
                        dataTransferProgressWindow.lblProgress.Text = App.Current.Resources["Analysis_LBL_Progress"].ToString();
                        dataTransferProgressWindow.Show();
                        exportExcelWorker.RunWorkerAsync();
                    }
                    catch (Exception ex)
                    {
                        HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, excelVersionKey);
                        App.ShowErrorMsg(App.Current.Resources["ErrorOccurForExcel"].ToString(), string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, excelVersionKey);
                App.ShowErrorMsg(App.Current.Resources["ErrorOccurForExcel"].ToString(), string.Empty);
            }
        }

        #endregion

        #region Public UserDefined Methods

        public void DoPageLoad()
        {
            // The search filter is prepared first, and then the grid is filled from the global
            // range.
            searchFilter.DoPageLoad();
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        /// <summary>
        /// Fill glucose data in data grid
        /// </summary>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        public void FillData(DateTime fromDate, DateTime toDate)
        {
            // A request made while a load is running, or while any busy indicator is shown, is
            // dropped and not queued.
            if (!fillGridWorker.IsBusy)
            {
                if (!App.busyIndicator.IsBusy)
                {
                    App.busyIndicator.BusyContent = App.Current.Resources["BusyIndicator_Loading"];
                    App.ShowHideBusyIndicator(true);
                    // The worker reads GeneralDeclaration.FromDate and ToDate when it runs; the
                    // parameters of this method are not passed to it.
                    fillGridWorker.RunWorkerAsync();
                }
            }
        }

        public void UpdateGridSource(List<GlucoseMeasurement> glucoseMeasures)
        {
            // Clears the select-all box so no selection carries over from the previous list.
            glucoseDataGrid.chkSelectAll.IsChecked = false;
            glucoseDataGrid.ucGlucoseDataGrid_Loaded(null,null);
            // Setting ItemsSource to null first makes the grid rebind even when the same list
            // instance comes back.
            glucoseDataGrid.dgGlucoseMeasurement.ItemsSource = null;
            // Null and empty results are treated alike: the count shows 0, the grid and count
            // labels are hidden, and lblMsg is shown.
            if (glucoseMeasures == null || glucoseMeasures.Count == 0)
            {
                glucoseDataGrid.txtblkCount.Text = "0";
                gridGlucoseDataGrid.Visibility = Visibility.Hidden;
                txtblkDataCount.Visibility = Visibility.Hidden;
                txtblkCount.Visibility = Visibility.Hidden;
                imgAddMedication.Visibility = Visibility.Hidden;
                lblMsg.Visibility = Visibility.Visible;
            }
            else
            {
                gridGlucoseDataGrid.Visibility = Visibility.Visible;
                txtblkDataCount.Visibility = Visibility.Visible;
                txtblkCount.Visibility = Visibility.Visible;
                imgAddMedication.Visibility = Visibility.Visible;
                lblMsg.Visibility = Visibility.Hidden;
                
                glucoseDataGrid.dgGlucoseMeasurement.ItemsSource = glucoseMeasures;

                // Reapplies the sort column and direction stored on the grid control, so the new
                // list keeps the order the user last chose and the header arrow matches.
                if (glucoseDataGrid.sortColumnName != "")
                {
                    glucoseDataGrid.dgGlucoseMeasurement.Items.SortDescriptions.Add(
                        new SortDescription(glucoseDataGrid.sortColumnName,
                            glucoseDataGrid.sortDirection));
                    glucoseDataGrid.dgGlucoseMeasurement.Items.Refresh();
                    glucoseDataGrid.dgGlucoseMeasurement.Columns[glucoseDataGrid.sortColumnIndex]
                        .SortDirection = glucoseDataGrid.sortDirection;
                }

                // The count is written with a leading space; for example, 12 rows give " 12".
                glucoseDataGrid.txtblkCount.Text = " " + glucoseMeasures.Count;
            }

            App.ShowHideBusyIndicator(false);

            // This check runs last, so the user level alone decides whether the add-medication
            // icon is visible, even for an empty list.
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                imgAddMedication.Visibility = Visibility.Visible;
            }
            else
            {
                imgAddMedication.Visibility = Visibility.Hidden;
            }
        }

        #endregion

        #region Local Methods

        /// <summary>
        /// Get filter data based on all the condition set
        /// </summary>
        /// <returns></returns>
        public List<GlucoseMeasurement> GetFilteredData(DateTime? fromDate, DateTime? toDate)
        {
            List<GlucoseMeasurement> glucoseMeasureList = new List<GlucoseMeasurement>();
            GlucoseMeasurementService service = new GlucoseMeasurementService();

            // Convert.ToDateTime turns a null DateTime? into DateTime.MinValue, so a missing bound
            // becomes the earliest date.
            glucoseMeasureList = service.GetGlucoseMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId, Convert.ToDateTime(fromDate), Convert.ToDateTime(toDate), false, string.Empty);
            // Returns null rather than an empty list when nothing is found; UpdateGridSource
            // handles both the same way.
            if (glucoseMeasureList != null && glucoseMeasureList.Count > 0)
            {
                MedicationService service1 = new MedicationService();
                foreach (GlucoseMeasurement measurement in glucoseMeasureList)
                {
                    // The helper's result is used as a resource key, so the displayed time-of-day
                    // text comes from the resource dictionary.
                    measurement.DayDuration = App.Current.Resources[HelperMethods.GetDurationForGlucoseMeasurements(measurement.DeviceClassDurationSettingId, (int)measurement.Marking).ToString()].ToString();
                    // Every row starts unchecked after a load, so older selections never carry
                    // over into delete or link actions.
                    measurement.IsChecked = false;
                    string decimalFormatting = string.Empty;
                    decimal maxValue = 0;
                    decimal minValue = 0;

                    // mg/dL values are shown without decimals (N0) and mmol/L values with one
                    // (N1), each against its own high and low limits; for any other unit the
                    // format stays empty and both limits stay 0, so any value of 0 or more is
                    // labeled High.
                    if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mg_dL.ToString()))
                    {
                        decimalFormatting = "N0";
                        maxValue = GeneralDeclaration.glucoseMgDlMaxValue;
                        minValue = GeneralDeclaration.glucoseMgDlMinValue;
                    }
                    else if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mmol_L.ToString()))
                    {
                        decimalFormatting = "N1";
                        maxValue = GeneralDeclaration.glucoseMmolMaxValue;
                        minValue = GeneralDeclaration.glucoseMmolMinValue;
                    }

                    // Limits are inclusive: a value equal to the maximum shows the High text and
                    // one equal to the minimum shows the Low text; for example, 123.6 in mg/dL
                    // between the limits shows "124", and 5.24 in mmol/L shows "5.2".
                    if (Convert.ToDecimal(measurement.SugarLevelForSettingsUnit) >= maxValue)
                        measurement.SugarLevelStringForSettingsUnit = App.Current.Resources["Glucose_SugarLevel_High"].ToString();
                    else if (Convert.ToDecimal(measurement.SugarLevelForSettingsUnit) <= minValue)
                        measurement.SugarLevelStringForSettingsUnit = App.Current.Resources["Glucose_SugarLevel_Low"].ToString();
                    else
                        measurement.SugarLevelStringForSettingsUnit = Convert.ToDecimal(measurement.SugarLevelForSettingsUnit).ToString(decimalFormatting, GeneralDeclaration.CurrentAppCultureInfo);
                }
                return glucoseMeasureList;
            }
            return null;
        }

        public bool? SaveDialog()
        {
            saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // The proposed name uses the first and second space-separated words of the patient's
            // full name; a name without a space throws, and the caller's catch reports it as an
            // Excel error.
            saveFileDialog.FileName = ExcelExportMethods.GetFileName(GeneralDeclaration.currentPatientDetails.FullName.Split(' ')[0].ToString(), GeneralDeclaration.currentPatientDetails.FullName.Split(' ')[1].ToString(), ExcelExportPageName.Glucose.ToString(), excelVersion);

            // A version above GeneralDeclaration.ExcelVersion gets .xlsx, and anything else,
            // including 0 for no Excel, gets .xls.
            if (excelVersion > GeneralDeclaration.ExcelVersion)
                saveFileDialog.DefaultExt = ".xlsx";
            else
                saveFileDialog.DefaultExt = ".xls";

            if (excelVersion > GeneralDeclaration.ExcelVersion)
                saveFileDialog.Filter = "(*.xlsx)|*.xlsx|All files (*.*)|*.*";
            else
                saveFileDialog.Filter = "(*.xls)|*.xls|All files (*.*)|*.*";

            // FilterIndex is 1-based, so this selects the Excel filter rather than All files.
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;

            bool? dialogResult = saveFileDialog.ShowDialog();
            return dialogResult;
        }

        private void addMeasurementMedicationRef_OnInsert(object sender, RoutedEventArgs e)
        {
            // The mode set in imgAddMedication_MouseLeftButtonDown chooses the message: Edit for
            // one measurement, otherwise the multiple-link text.
            if (measurementMedicationRef.operationMode == chMeasurementMedicationRef.OperationMode.Edit)
            {
                App.ShowOkMsg(App.Current.Resources["MeasurementMedicationRef_SingleMedicationLinkSuccessMessage"].ToString());
            }
            else
            {
                App.ShowOkMsg(App.Current.Resources["MeasurementMedicationRef_MultipleMedicationLinkSuccessMessage"].ToString());
            }
            // Reloads the grid so the new medication links show in the rows.
            btnSearch_Click(sender, e);
        }

        #endregion
    }
}
