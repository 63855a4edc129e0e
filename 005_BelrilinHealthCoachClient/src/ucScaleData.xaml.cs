/*
 * Shows a patient's scale measurements in a child grid and lets the user add, delete, export and
 * link medications to them. The grid is filled on a background worker for the global date range in
 * GeneralDeclaration, and every dialog that reports a change calls FillData to refresh it. All
 * three workers are created in the Loaded handler, so DoPageLoad and FillData depend on Loaded
 * having run first. The delete path keeps the checked IDs in a field between the click and the
 * worker, and the export path keeps the chosen file name and the Excel version found in the
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Threading;
using System.Data;
using Microsoft.Win32;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Client.HelperClasses;

namespace Belrilin.HealthCoach.Client
{
    public partial class ucScaleData : UserControl
    {
        /// <summary>
        /// Created on the export worker thread and used in the export completed handler to open the
        /// finished file.
        /// </summary>
        Core.clsExcelReport objExcelReport;

        /// <summary>
        /// Loads the filtered grid rows off the UI thread; FillData starts it only when it is idle.
        /// </summary>
        BackgroundWorker fillGridWorker;
        /// <summary>
        /// A new service instance is created for each delete run.
        /// </summary>
        ScaleMeasurementService scaleMeasurementService;
        /// <summary>
        /// Shown before the export worker starts and closed in its completed handler, so it covers
        /// the whole export.
        /// </summary>
        chDataTransferProgress dataTransferProgressWindow;

        BackgroundWorker exportExcelWorker;
        /// <summary>
        /// Starts as the path picked in the save dialog; the Excel branch of the export replaces it
        /// with the path SaveDataToExcel returns.
        /// </summary>
        string excelFileName;
        /// <summary>
        /// Holds the third dot-separated part of the registry CurVer value, and is also passed to
        /// the Excel error log.
        /// </summary>
        string excelVersionKey;
        /// <summary>
        /// Stays 0 when Excel is not registered; SaveDialog uses it to pick the file extension and
        /// build the file name.
        /// </summary>
        int excelVersion = 0;
        private Type officeType;
        private SaveFileDialog saveFileDialog;

        BackgroundWorker deleteScaleDataWorker;
        /// <summary>
        /// IDs of the checked rows, captured on the UI thread; the delete worker reads them and the
        /// completed handler uses their count to choose the message.
        /// </summary>
        List<int> measurementsToDelete;
        /// <summary>
        /// Kept as a field so addMeasurementMedicationRef_OnInsert can read the mode the dialog was
        /// opened in.
        /// </summary>
        chMeasurementMedicationRef measurementMedicationRef;

        /// <summary>
        /// Gives the grid a back reference to this control; the workers are not created until
        /// Loaded fires.
        /// </summary>
        public ucScaleData()
        {
            InitializeComponent();
            ucScaleDataGrid.scaleData = this;
            this.Loaded += new RoutedEventHandler(ucScaleData_Loaded);
        }

        /// <summary>
        /// Public so it can be called directly; a null sender leaves App.scaleData unchanged but
        /// still creates the workers. Each Loaded event replaces the workers with new ones.
        /// </summary>
        public void ucScaleData_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender != null)
                App.scaleData = sender as ucScaleData;

            ucScaleDataGrid.gridOwner = GridOwner.DataTab; //this line should be always before searchFilter.DoPageLoad(); method

            // Only the export worker reports progress; the fill and delete workers just run and
            // complete.
            fillGridWorker = new BackgroundWorker();
            fillGridWorker.DoWork += new DoWorkEventHandler(fillGridWorker_DoWork);
            fillGridWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fillGridWorker_RunWorkerCompleted);

            exportExcelWorker = new BackgroundWorker();
            exportExcelWorker.WorkerReportsProgress = true;
            exportExcelWorker.DoWork += new DoWorkEventHandler(exportExcelWorker_DoWork);
            exportExcelWorker.ProgressChanged += new ProgressChangedEventHandler(exportExcelWorker_ProgressChanged);
            exportExcelWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(exportExcelWorker_RunWorkerCompleted);

            deleteScaleDataWorker = new BackgroundWorker();
            deleteScaleDataWorker.DoWork += new DoWorkEventHandler(deleteScaleDataWorker_DoWork);
            deleteScaleDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(deleteScaleDataWorker_RunWorkerCompleted);

            // This check reads UserLevel only when currentPatientDetails is set, like
            // CheckAdvanceUser. It only decides the medication icon; DoPageLoad runs
            // CheckAdvanceUser, which sets both the medication and WHR icons again.
            if (GeneralDeclaration.currentPatientDetails != null
                && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                imgAddMedication.Visibility = Visibility.Visible;
            }
            else
            {
                imgAddMedication.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Calls on Page load events
        /// </summary>
        public void DoPageLoad()
        {
            CheckAdvanceUser();

            searchFilter.DoPageLoad();
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        private void dpFromDate_KeyDown(object sender, KeyEventArgs e)
        {
            // Filters key presses so only characters valid in a date reach the date picker.
            HelperClasses.GeneralValidations.ValidDateCharacters(sender, e);
        }

        private void dpToDate_KeyDown(object sender, KeyEventArgs e)
        {
            HelperClasses.GeneralValidations.ValidDateCharacters(sender, e);
        }

        private void chkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void chkSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void dgDataArea_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #region first column image click events
        /// <summary>
        /// Adds Scale Measurement manually for a user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgAdd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The new measurement is marked as manual and as add mode, and is tied to the selected
            // patient; when the dialog reports an update, the grid reloads.
            chAddEditScaleMeasurement objchAddEditScaleMeasurement = new chAddEditScaleMeasurement();

            objchAddEditScaleMeasurement.measure = new ScaleMeasurement();
            objchAddEditScaleMeasurement.measure.IsAddedManually = true;
            objchAddEditScaleMeasurement.measure.IsAddMode = true;
            objchAddEditScaleMeasurement.measure.PatientId = GeneralDeclaration.currentSelectedPatientId;
            objchAddEditScaleMeasurement.OnUpdate += new RoutedEventHandler(editData_OnUpdate);
            objchAddEditScaleMeasurement.ShowDialog();
        }

        private void editData_OnUpdate(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        private void imgDelete_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hand cursor while the pointer is over the delete image, reset when it leaves.
            this.Cursor = Cursors.Hand;
        }

        private void imgDelete_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Deletes the selected Scale Measurements
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgDelete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // If ItemsSource is not a List of ScaleMeasurement, the cast gives null and the
                // "nothing to delete" warning is shown.
                var measurements = ucScaleDataGrid.dgDataArea.ItemsSource as List<ScaleMeasurement>;
                if (measurements != null)
                {
                    // A row counts as selected when its CheckAll flag is set; only the IDs are
                    // kept for the worker.
                    measurementsToDelete = measurements.Where(data => data.CheckAll).Select(data => data.ScaleMeasurementID).ToList();
                    if (measurementsToDelete.Count < 1)
                    {
                        App.ShowWarningMsg(App.Current.Resources["SelectMeasurementWarning"].ToString());
                    }
                    else
                    {
                        bool isConfirmed = App.ShowYesNoMsg(App.Current.Resources["ConfirmMeasurementDelete"].ToString(), "");
                        if (isConfirmed)
                        {
                            // The busy indicator is shown before the worker starts and hidden
                            // again in deleteScaleDataWorker_RunWorkerCompleted.
                            App.ShowHideBusyIndicator(true);
                            deleteScaleDataWorker.RunWorkerAsync();
                        }
                    }
                }
                else
                {
                    App.ShowWarningMsg(App.Current.Resources["NoMeasurementsFoundToDelete"].ToString());
                }
                // The cursor is reset on every path that does not throw, including a cancelled
                // confirmation.
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Shows the Over Weight Measurements
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgTargetWeight_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the target weight dialog; when it reports an update, the grid reloads.
            chShowTargetWeight objchShowTargetWeight = new chShowTargetWeight();
            objchShowTargetWeight.OnUpdate += new RoutedEventHandler(showTargetWeight_OnUpdate);
            objchShowTargetWeight.ShowDialog();
        }

        private void showTargetWeight_OnUpdate(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        /// <summary>
        /// Downloads the Scale Measurements in Excel Format
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExcelExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null type means no Excel.Application ProgID is registered, which marks Excel
                // as absent with version 0.
                officeType = Type.GetTypeFromProgID("Excel.Application");
                if (officeType == null)
                {
                    excelVersion = 0;
                }
                else
                {
                    // The CurVer default value has the form "Excel.Application.16", so
                    // Split('.')[2] gives "16" and excelVersion becomes 16.
                    var excelVal = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Excel.Application", false).OpenSubKey("CurVer", false);
                    excelVersionKey = excelVal.GetValue("").ToString();
                    excelVersionKey = excelVersionKey.Split('.')[2].ToString();
                    excelVersion = Convert.ToInt32(excelVersionKey);
                }

                // Must run after the version lookup, because SaveDialog picks the extension and
                // the file name from excelVersion.
                bool? dialogResult = SaveDialog();
                if (dialogResult == true)
                {
                    excelFileName = saveFileDialog.FileName;

                    try
                    {
                        // The progress window is shown before RunWorkerAsync so the completed
                        // handler always has a window to close.
                        dataTransferProgressWindow = new chDataTransferProgress();
                        dataTransferProgressWindow.lblProgress.Text = App.Current.Resources["Analysis_LBL_Progress"].ToString();
                        dataTransferProgressWindow.Show();
                        exportExcelWorker.RunWorkerAsync();
                    }
                    catch (Exception ex)
                    {
                        // Errors from starting the export are logged with the version key and
                        // reported, and the worker is not started.
                        HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, excelVersionKey);
                        App.ShowErrorMsg(App.Current.Resources["ErrorOccurForExcel"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers registry read failures and errors thrown while SaveDialog builds the file
                // name.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, excelVersionKey);
                App.ShowErrorMsg(App.Current.Resources["ErrorOccurForExcel"].ToString());
            }


        }

        #endregion

        #region column visible click events
        /// <summary>
        /// Shows the WHR Measurements
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgWHR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the WHR dialog; when it reports an update, the grid reloads.
            chShowWHR objchShowWHR = new chShowWHR();
            objchShowWHR.OnUpdate += new RoutedEventHandler(showWHR_OnUpdate);
            objchShowWHR.ShowDialog();
        }

        private void showWHR_OnUpdate(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        private void imgWHR_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        private void imgWHR_MouseLeave(object sender, MouseEventArgs e)
        {

        }
        #endregion

        #region Background Workers
        /// <summary>
        /// This is to bind results on the grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fillGridWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Hands the worker's rows to the grid through the dispatcher. If DoWork caught an
                // exception, e.Result was never set, so UpdateGridSource receives null.
                this.Dispatcher.BeginInvoke(new Action<List<ScaleMeasurement>>(ucScaleDataGrid.UpdateGridSource), e.Result);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// This is to get the results from DB
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fillGridWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Gives this pool thread the startup culture, so dates and numbers here are
                // handled the same way as on the UI thread.
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;

                HelperClass objHelper = new HelperClass();
                // Loads the selected patient's medications and references on this worker thread
                // before the rows are fetched.
                objHelper.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);

                // The rows are filtered by GeneralDeclaration.FromDate and ToDate read here, not
                // by the arguments passed to FillData.
                e.Result = ucScaleDataGrid.GetFilteredData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// This is to export the grid data in Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exportExcelWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            objExcelReport = new Core.clsExcelReport();
            try
            {
                PatientService objPatientService = new PatientService();
                Patient objPatient = objPatientService.SelectPatientByID(GeneralDeclaration.currentSelectedPatientId);

                objExcelReport = new Core.clsExcelReport();
                // Excel is checked again on the worker thread. Without Excel, ExportUserDetail
                // writes the file directly; with Excel, SaveDataToExcel is used and its returned
                // path replaces excelFileName.
                officeType = Type.GetTypeFromProgID("Excel.Application");

                if (officeType == null) // Excel is not installed. 
                {
                    HelperClasses.ExcelExportMethods excel = new HelperClasses.ExcelExportMethods();
                    excel.ExportUserDetail(objPatient, Enum.GetName(typeof(ExcelExportPageName), ExcelExportPageName.Scale), GeneralDeclaration.FromDate, GeneralDeclaration.ToDate, excelFileName);
                }
                else
                {
                    excelVersionKey = string.Empty;
                    var excelVal = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Excel.Application", false).OpenSubKey("CurVer", false);
                    excelVersionKey = excelVal.GetValue("").ToString();
                    excelVersionKey = excelVersionKey.Split('.')[2].ToString();
                    excelVersion = Convert.ToInt32(excelVersionKey);
                    // Called with a null exception so the detected Excel version is recorded in
                    // the log.
                    HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), null, excelVersionKey);

                    // The patient ID and patient checks apply only to the Excel branch; the branch
                    // without Excel passes objPatient as it is.
                    if (GeneralDeclaration.currentSelectedPatientId > 0)
                    {
                        if (objPatient != null)
                        {
                            ExcelExportMethods objExcel = new ExcelExportMethods();
                            excelFileName = objExcel.SaveDataToExcel(objPatient, Enum.GetName(typeof(ExcelExportPageName), ExcelExportPageName.Scale), GeneralDeclaration.FromDate, GeneralDeclaration.ToDate, excelFileName);
                        }
                        else
                        {
                            App.ShowOkMsg(App.Current.Resources["DownloadDataNotAvailable"].ToString());
                        }
                    }
                    else
                    {
                        App.ShowOkMsg(App.Current.Resources["DownloadValidation"].ToString());
                    }
                }
            }

            catch (Exception ex)
            {
                // Any failure in the export is logged with the version key and reported here,
                // inside the worker.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, excelVersionKey);
                App.ShowErrorMsg(App.Current.Resources["ErrorOccurForExcel"].ToString());
            }
        }

        /// <summary>
        /// Used to show progress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exportExcelWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // Forwards the worker's percentage to the progress window's bar.
                dataTransferProgressWindow.SetProgressBarValue(e.ProgressPercentage);
            }
            catch (Exception ex)
            {
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, excelVersionKey);
                App.ShowErrorMsg(App.Current.Resources["ErrorOccurForExcel"].ToString());
            }
        }

        /// <summary>
        /// Opens the Excel file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exportExcelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The progress window is closed first, so later messages are not hidden behind it.
                dataTransferProgressWindow.Close();
                // A failed export wrote no file, so its error is shown instead of the saved path.
                if (e.Error != null)
                {
                    App.ShowErrorMsg(App.Current.Resources["ErrorOccurForExcel"].ToString(), string.Empty);
                    return;
                }
                try
                {
                    // If opening the file fails, the user is shown the saved path instead, with
                    // "[path]" in the resource text replaced by excelFileName.
                    objExcelReport.OpenExcelFile(excelFileName);
                }
                catch (Exception ex)
                {
                    App.ShowOkMsg(App.Current.Resources["ExcelExportPath"].ToString().Replace("[path]", excelFileName));
                }
            }

            catch (Exception ex)
            {
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, excelVersionKey);
                App.ShowErrorMsg(App.Current.Resources["ErrorOccurForExcel"].ToString());
            }
        }

        private void deleteScaleDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The busy indicator is hidden before FillData runs, because FillData starts no load
            // while the indicator is busy.
            App.ShowHideBusyIndicator(false);
            if (e.Error != null)
                GeneralMethods.HandleError(e.Error);
            else if (measurementsToDelete.Count == 1)
                App.ShowOkMsg(e.Result + " " + Application.Current.Resources["SingleMeasurementDelete"].ToString());
            else
                App.ShowOkMsg(e.Result + " " + Application.Current.Resources["MultipleMeasurementDelete"].ToString());

            // The grid reloads after every delete attempt, including a failed one.
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        private void deleteScaleDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Same culture setup as the fill worker, for the delete call on this pool thread.
            Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;

            scaleMeasurementService = new ScaleMeasurementService();
            // The service result is stored as a string because the completed handler joins it into
            // the message text.
            e.Result = scaleMeasurementService.DeleteScaleMeasurementList(measurementsToDelete).ToString();
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Starts a load only when the fill worker is idle and no busy indicator is showing. A
        /// refresh requested while either is busy is dropped, not queued.
        /// </summary>
        public void FillData(DateTime fromDate, DateTime toDate)
        {
            if (!fillGridWorker.IsBusy)
            {
                if (!App.busyIndicator.IsBusy)
                {
                    // Sets the loading text before showing the indicator, so the indicator never
                    // shows an old message.
                    App.busyIndicator.BusyContent = Application.Current.Resources["BusyIndicator_Loading"];
                    App.ShowHideBusyIndicator(true);
                    fillGridWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// The user level is compared with the Advanced enum name, ignoring case. With no patient
        /// details, both the WHR and medication icons are hidden.
        /// </summary>
        private void CheckAdvanceUser()
        {
            if (GeneralDeclaration.currentPatientDetails != null
                && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                imgWHR.Visibility = Visibility.Visible;
                imgAddMedication.Visibility = Visibility.Visible;
            }
            else
            {
                imgWHR.Visibility = Visibility.Hidden;
                imgAddMedication.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Gets the .xlsx Excel file and stores data into this Excel file
        /// </summary>
        /// <returns></returns>
        public bool? SaveDialog()
        {
            saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            saveFileDialog.FileName = ExcelExportMethods.GetFileName(GeneralDeclaration.currentPatientDetails.FullName.Split(' ')[0].ToString(), GeneralDeclaration.currentPatientDetails.FullName.Split(' ')[1].ToString(), Enum.GetName(typeof(ExcelExportPageName), ExcelExportPageName.Scale), excelVersion);
            // A detected version above GeneralDeclaration.ExcelVersion gives .xlsx for both the
            // default extension and the filter; anything else, including 0 for no Excel, gives
            // .xls.
            if (excelVersion > GeneralDeclaration.ExcelVersion)
                saveFileDialog.DefaultExt = ".xlsx";
            else
                saveFileDialog.DefaultExt = ".xls";
            if (excelVersion > GeneralDeclaration.ExcelVersion)
                saveFileDialog.Filter = "(*.xlsx)|*.xlsx|All files (*.*)|*.*";
            else
                saveFileDialog.Filter = "(*.xls)|*.xls|All files (*.*)|*.*";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;
            // ShowDialog returns true, false or null, and the caller continues only on true.
            bool? answer = saveFileDialog.ShowDialog();

            return answer;
        }

        #endregion

        /// <summary>
        /// Links medications to the checked measurements. Nothing happens unless the current user
        /// has at least one medication.
        /// </summary>
        private void imgAddMedication_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HelperClass objHelper = new HelperClass();
            bool isUserMedicationAvailable = objHelper.CheckIfMedicationExistsForCurrentUser();
            if (isUserMedicationAvailable)
            {
                // Opened as MultiEdit by default; the one-row case switches it to Edit before the
                // dialog is shown.
                measurementMedicationRef = new chMeasurementMedicationRef();
                measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.MultiEdit;
                var measurements = ucScaleDataGrid.dgDataArea.ItemsSource as List<ScaleMeasurement>;
                if (measurements != null)
                {
                    // Selection again uses each row's CheckAll flag, as in the delete handler.
                    var measurementsToLink = measurements.Where(data => data.CheckAll).Select(data => data.ScaleMeasurementID).ToList();      
                    var medicationsToLink = measurements.Where(data => data.CheckAll).Select(data => data.MedicineIds).ToList();                                     
                    if (measurementsToLink.Count < 1)
                    {
                        App.ShowWarningMsg(App.Current.Resources["SelectMeasurementForMedicationWarning"].ToString());
                    }
                    else if (measurementsToLink.Count == 1)
                    {
                        // With one row, the dialog is preloaded with that measurement's existing
                        // links from the current user's reference list.
                        var measurementID = measurementsToLink.FirstOrDefault();
                        measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.Edit;
                        measurementMedicationRef.selectedMedications = GeneralDeclaration.measurementMedicationRefForCurrentUser.Where(t => t.ScaleMeasurementId == measurementID).ToList();
                        measurementMedicationRef.measurementID = measurementID;
                        measurementMedicationRef.parentDeviceClass = DeviceClassName.Scale;
                        measurementMedicationRef.OnInsert += new RoutedEventHandler(addMeasurementMedicationRef_OnInsert);
                        measurementMedicationRef.ShowDialog();
                    }
                    else
                    {
                        // With several rows, only the IDs are passed on and no existing links are
                        // preloaded.
                        measurementMedicationRef.parentDeviceClass = DeviceClassName.Scale;
                        measurementMedicationRef.measurementIds = new List<int>();
                        measurementMedicationRef.measurementIds.AddRange(measurementsToLink);
                        measurementMedicationRef.OnInsert += new RoutedEventHandler(addMeasurementMedicationRef_OnInsert);
                        measurementMedicationRef.ShowDialog();
                    }
                }
            }
            else
            {
                App.ShowWarningMsg(App.Current.Resources["NoMedicationError"].ToString());
            }
        }

        private void addMeasurementMedicationRef_OnInsert(object sender, RoutedEventArgs e)
        {
            // The success text follows the dialog's mode, Edit for one measurement and otherwise
            // the multiple-link text, and the grid reloads after either.
            if (measurementMedicationRef.operationMode == chMeasurementMedicationRef.OperationMode.Edit)
            {
                App.ShowOkMsg(App.Current.Resources["MeasurementMedicationRef_SingleMedicationLinkSuccessMessage"].ToString());
            }
            else
            {
                App.ShowOkMsg(App.Current.Resources["MeasurementMedicationRef_MultipleMedicationLinkSuccessMessage"].ToString());
            }
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

    }
}
