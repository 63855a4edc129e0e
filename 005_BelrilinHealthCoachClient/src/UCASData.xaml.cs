/*
 * Shows a patient's activity sensor measurements in a grid and lets the user add or delete them,
 * link medications to them, and export them to Excel. Grid loads, deletes and exports each run on
 * their own BackgroundWorker, and these workers are created in the Loaded handler. Every add,
 * delete, in-grid edit or medication link ends by calling FillData, which reloads the grid for the
 * date range held in GeneralDeclaration. The delete and export paths hand their inputs to the
 * worker through fields (measurementsToDelete, excelFileName) set on the UI thread just before
 * RunWorkerAsync. The export probes the registered Excel ProgID and its CurVer registry value to
 * pick the file format, and uses ExportUserDetail instead when no Excel ProgID is registered.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Core.Entity;
using System.ComponentModel;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Client.HelperClasses;
using System.Threading;
using Microsoft.Win32;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for UCASData.xaml
    /// </summary>
    public partial class ucASData : UserControl
    {
        public ucASData()
        {
            InitializeComponent();
            // Worker setup waits for Loaded, so FillData and DoPageLoad depend on the control
            // having loaded first; before that fillGridWorker is still null.
            this.Loaded += new RoutedEventHandler(ucASData_Loaded);
        }

        # region GlobalVariables

        /// <summary>
        /// Detail IDs chosen for deletion; set on the UI thread before the delete worker starts,
        /// and read again in its completion handler to choose the singular or plural message.
        /// </summary>
        List<int> measurementsToDelete;
        BackgroundWorker deleteASDataWorker;
        BackgroundWorker fillGridWorker;
        ASMeasurementService asMeasurementService;
        /// <summary>
        /// Kept as a field because addMeasurementMedicationRef_OnInsert reads its operationMode to
        /// pick the success message after the dialog raises OnInsert.
        /// </summary>
        private chMeasurementMedicationRef measurementMedicationRef;
        // Excel varaible
        int excelVersion = 0;
        /// <summary>
        /// Export worker with progress reporting enabled, so ProgressChanged can move the bar in
        /// dataTransferProgressWindow.
        /// </summary>
        BackgroundWorker exportExcelWorker;
        Type officeType;
        SaveFileDialog saveFileDialog;
        chDataTransferProgress dataTransferProgressWindow;
        /// <summary>
        /// Major version text read from the CurVer registry value; excelVersion above holds its
        /// integer form and stays 0 when no Excel ProgID is found.
        /// </summary>
        string excelVersionKey;
        clsExcelReport objExcelReport;
        /// <summary>
        /// Path chosen in the save dialog; on the Excel path the worker replaces it with the name
        /// SaveDataToExcel returns, and the completion handler opens that file.
        /// </summary>
        string excelFileName;

        # endregion

        # region Events

        /// <summary>
        /// For initialiing worker thread on loading user control
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">Event arguement</param>
        private void ucASData_Loaded(object sender, RoutedEventArgs e)
        {
            // Publishes this instance through App.ASData.
            if (sender != null)
                App.ASData = sender as ucASData;
            ASDataGrid.gridOwner = GridOwner.DataTab;
            fillGridWorker = new BackgroundWorker();
            fillGridWorker.DoWork += new DoWorkEventHandler(fillGridWorker_DoWork);
            fillGridWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fillGridWorker_RunWorkerCompleted);
            deleteASDataWorker = new BackgroundWorker();
            deleteASDataWorker.DoWork += new DoWorkEventHandler(deleteASDataWorker_DoWork);
            deleteASDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(deleteASDataWorker_RunWorkerCompleted);
            // Edits made inside the grid raise OnASUpdate, which triggers a full reload through
            // FillData.
            ASDataGrid.OnASUpdate += new RoutedEventHandler(ASDataGrid_OnASUpdate);

            exportExcelWorker = new BackgroundWorker();
            exportExcelWorker.WorkerReportsProgress = true;
            exportExcelWorker.DoWork += new DoWorkEventHandler(exportExcelWorker_DoWork);
            exportExcelWorker.ProgressChanged += new ProgressChangedEventHandler(exportExcelWorker_ProgressChanged);
            exportExcelWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(exportExcelWorker_RunWorkerCompleted);
        }

        # region Worker Thread

        /// <summary>
        /// DoWork delegate method for FillGrid of AS data
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">Event arguement</param>
        void fillGridWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Sets the startup culture on this pool thread so that date and number conversions
                // inside the service calls match the rest of the application.
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                HelperClass helper = new HelperClass();
                helper.SelectMedicationForAllUsers(MedicationDataType.All);    // Fetching medication details for all users
                helper.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);    // Fetching medication details referenced for AS measurement
                // Errors are caught below, so on failure e.Result stays null. The grid therefore
                // receives null both when the range has no measurements and when loading failed.
                e.Result = GetFilteredData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Run complete delegate method for FillGrid of AS data
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">Event arguement</param>
        void fillGridWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // e.Result is either the measurement list or null; the as-cast passes null on to
                // UpdateGridSource rather than throwing.
                this.Dispatcher.BeginInvoke(new Action<List<ASMeasurements>>(ASDataGrid.UpdateGridSource), e.Result as List<ASMeasurements>);    // Updating UI from background thread is not allowed, and must be handled by Dispatcher.BeginInvoke
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Reloads the grid after an in-grid edit. FillData skips the reload when a load is already
        /// running or the busy indicator is showing.
        /// </summary>
        private void ASDataGrid_OnASUpdate(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        void deleteASDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The indicator is hidden before FillData below, because FillData does not start a
            // reload while App.busyIndicator.IsBusy is true.
            App.ShowHideBusyIndicator(false);
            // Exceptions from DoWork arrive here as e.Error. With one ID selected the singular
            // resource text follows the result, and with two or more the plural text. The grid is
            // reloaded after success and failure alike.
            if (e.Error != null)
                GeneralMethods.HandleError(e.Error);
            else if (measurementsToDelete.Count == 1)
                App.ShowOkMsg(e.Result + " " + Application.Current.Resources["SingleMeasurementDelete"].ToString());
            else
                App.ShowOkMsg(e.Result + " " + Application.Current.Resources["MultipleMeasurementDelete"].ToString());
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        /// <summary>
        /// Runs the deletion off the UI thread with the IDs captured in measurementsToDelete; any
        /// exception is left for BackgroundWorker to pass to the completion handler as e.Error.
        /// </summary>
        void deleteASDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
            asMeasurementService = new ASMeasurementService();
            // The service result is turned into text here and shown in front of the resource
            // message in the completion handler.
            e.Result = asMeasurementService.DeleteSelectedASMeausrements(measurementsToDelete).ToString();
        }

        #region REGION_EXCEL_EXPORT

        /// <summary>
        /// Builds the export file off the UI thread. excelFileName must already hold the path
        /// picked in SaveDialog, and the version lookup is repeated here separately from the click
        /// handler.
        /// </summary>
        void exportExcelWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            PatientService _patientService = new PatientService();
            Patient patient = _patientService.SelectPatientByID(GeneralDeclaration.currentSelectedPatientId);
            // A null type means no Excel ProgID is registered on this machine, which selects the
            // ExportUserDetail branch.
            officeType = System.Type.GetTypeFromProgID("Excel.Application");
            objExcelReport = new clsExcelReport();

            if (officeType == null)
            {
                var ExcelExportMethods = new ExcelExportMethods();
                ExcelExportMethods.ExportUserDetail(patient, ExcelExportPageName.ActivitySensor.ToString(), GeneralDeclaration.FromDate, GeneralDeclaration.ToDate, excelFileName);
            }
            else
            {
                excelVersionKey = string.Empty;
                // The default value of HKEY_CLASSES_ROOT\Excel.Application\CurVer has the form
                // Excel.Application.N. Splitting on '.' and taking index 2 yields N, so
                // Excel.Application.16 gives 16.
                RegistryKey rk = Registry.ClassesRoot.OpenSubKey("Excel.Application", false).OpenSubKey("CurVer", false);
                excelVersionKey = rk.GetValue("").ToString();
                excelVersionKey = excelVersionKey.Split('.')[2].ToString();
                excelVersion = Convert.ToInt32(excelVersionKey);
                // Writes the detected version to the Excel error log, with no exception, before
                // any export is attempted.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), null, excelVersionKey);

                try
                {
                    // Needs a selected patient ID above zero and a patient record from the
                    // service; otherwise a message is shown, no file is written, and excelFileName
                    // keeps the dialog path.
                    if (GeneralDeclaration.currentSelectedPatientId > 0)
                    {
                        if (patient != null)
                        {
                            var ExcelExportMethods = new ExcelExportMethods();
                            // The returned name replaces the dialog path and is the file the
                            // completion handler tries to open.
                            excelFileName = ExcelExportMethods.SaveDataToExcel(patient, ExcelExportPageName.ActivitySensor.ToString(), GeneralDeclaration.FromDate, GeneralDeclaration.ToDate, excelFileName);
                        }
                        else
                            App.ShowOkMsg(Application.Current.Resources["DownloadDataNotAvailable"].ToString());
                    }
                    else
                        App.ShowOkMsg(Application.Current.Resources["DownloadValidation"].ToString());
                }
                catch (Exception ex)
                {
                    // Export errors are logged here and passed on, so RunWorkerCompleted shows
                    // the error instead of opening the file.
                    HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, "");
                    // A bare throw keeps the original stack trace in the exception that reaches
                    // e.Error.
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread for each ReportProgress call and moves the progress bar; a failure
        /// here is only logged, so it cannot stop the export.
        /// </summary>
        void exportExcelWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                dataTransferProgressWindow.SetProgressBarValue(e.ProgressPercentage);
            }
            catch (Exception ex)
            {
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, "");
            }
        }

        void exportExcelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The progress window is closed first so that it closes on every outcome.
                dataTransferProgressWindow.Close();
                // A failed export wrote no file, so its error is shown instead of the saved path.
                if (e.Error != null)
                {
                    App.ShowErrorMsg(Application.Current.Resources["ErrorOccurForExcel"].ToString(), string.Empty);
                    return;
                }
                try
                {
                    // If opening the saved file throws, the user is instead shown the path:
                    // excelFileName is substituted for the [path] placeholder in the
                    // ExcelExportPath resource text.
                    objExcelReport.OpenExcelFile(excelFileName);
                }
                catch (Exception)
                {
                    App.ShowOkMsg(Application.Current.Resources["ExcelExportPath"].ToString().Replace("[path]", excelFileName));
                }
            }
            catch (Exception ex)
            {
                // Any other failure in this handler, including while closing the progress window,
                // is logged and reported with the generic Excel error.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, "");
                App.ShowErrorMsg(Application.Current.Resources["ErrorOccurForExcel"].ToString(), "");
            }
        }
        #endregion

        # endregion

        /// <summary>
        /// Change cursor to handler on enter of the header delete image
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">Event arguement</param>
        private void imgDelete_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Change cursor to arrow on leaving the header delete image
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">Event arguement</param>
        private void imgDelete_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Event handler for deletion of AS data
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">Event arguement</param>
        private void imgDelete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Collects the details of every grid row into one flat list, because the check
                // boxes belong to ASMeasurementDetails rather than to the parent rows. A null
                // ItemsSource, as after a load that found nothing, leads to the no-measurements
                // warning.
                List<ASMeasurements> ucASMeasurements = (ASDataGrid.dgASMeasurements.ItemsSource) as List<ASMeasurements>;
                List<ASMeasurementDetails> allASMeasurementDetails = new List<ASMeasurementDetails>();
                if (ucASMeasurements != null)
                {
                    foreach (var item in ucASMeasurements)
                    {
                        allASMeasurementDetails.AddRange(item.ASMeasurementDetails);
                    }

                    if (allASMeasurementDetails != null)
                    {
                        // Example: three details checked, unchecked and checked give a two-item ID
                        // list, and the plural message follows the delete.
                        measurementsToDelete = allASMeasurementDetails.Where(data => data.IsChecked == true).Select(data => data.ASMeasurementDetailID).ToList();
                        if (measurementsToDelete.Count < 1)
                            App.ShowWarningMsg(Application.Current.Resources["SelectMeasurementWarning"].ToString());
                        else
                        {
                            bool deleteASData = App.ShowYesNoMsg(Application.Current.Resources["ConfirmMeasurementDelete"].ToString(), string.Empty);
                            if (deleteASData)
                            {
                                // Show busy indicator and call worker thread
                                App.ShowHideBusyIndicator(true);
                                // If the delete worker is still running, RunWorkerAsync throws
                                // InvalidOperationException, which the catch below sends to
                                // HandleError.
                                deleteASDataWorker.RunWorkerAsync();
                            }
                        }
                    }
                    else
                        App.ShowWarningMsg(Application.Current.Resources["NoMeasurementsFoundToDelete"].ToString());
                }
                else
                    App.ShowWarningMsg(Application.Current.Resources["NoMeasurementsFoundToDelete"].ToString());
                // Resets the cursor set by imgDelete_MouseEnter whenever the handler finishes
                // without an exception.
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Event handler for exporting data to excel
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">Event arguement</param>
        private void btnExcelExport_Click(object sender, RoutedEventArgs e)
        {
            // Excel detection runs before the dialog because SaveDialog uses excelVersion to pick
            // the file name, extension and filter; with no Excel ProgID, excelVersion is reset to
            // 0.
            officeType = System.Type.GetTypeFromProgID("Excel.Application");
            if (officeType == null)
            {
                excelVersion = 0;
            }
            else
            {
                RegistryKey rk = Registry.ClassesRoot.OpenSubKey("Excel.Application", false).OpenSubKey("CurVer", false);
                excelVersionKey = rk.GetValue("").ToString();
                excelVersionKey = excelVersionKey.Split('.')[2].ToString();
                excelVersion = Convert.ToInt32(excelVersionKey);
            }

            bool? result = SaveDialog();
            // ShowDialog returns a nullable bool, so only an explicit true, meaning the user
            // pressed Save, starts the export; false and null both abandon it.
            if (result == true)
            {
                excelFileName = saveFileDialog.FileName;
                try
                {
                    // The progress window is shown without blocking before the worker starts, and
                    // the export completion handler closes it.
                    dataTransferProgressWindow = new chDataTransferProgress();
                    dataTransferProgressWindow.lblProgress.Text = Application.Current.Resources["Analysis_LBL_Progress"].ToString();
                    dataTransferProgressWindow.Show();
                    // Starting while an earlier export is still running throws
                    // InvalidOperationException, which is logged with the detected version and
                    // reported to the user.
                    exportExcelWorker.RunWorkerAsync();
                }
                catch (Exception ex)
                {
                    HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, excelVersionKey);
                    App.ShowErrorMsg(Application.Current.Resources["ErrorOccurForExcel"].ToString(), "");
                }
            }
        }

        #region ADD MEDICATION
        private void imgAddMedication_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HelperClass helper = new HelperClass();
            // Linking is offered only when at least one medication exists for the current user;
            // otherwise a warning is shown and no dialog opens.
            bool medicationApplicable = helper.CheckIfMedicationExistsForCurrentUser();
            if (medicationApplicable)
            {
                measurementMedicationRef = new chMeasurementMedicationRef();
                // MultiEdit is the default; it is switched to Edit below when exactly one
                // measurement is checked.
                measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.MultiEdit;
                List<ASMeasurements> ucASMeasurements = (ASDataGrid.dgASMeasurements.ItemsSource) as List<ASMeasurements>;
                List<ASMeasurementDetails> allASMeasurementDetails = new List<ASMeasurementDetails>();
                if (ucASMeasurements != null)
                {
                    foreach (var item in ucASMeasurements)
                    {
                        allASMeasurementDetails.AddRange(item.ASMeasurementDetails);
                    }
                    if (allASMeasurementDetails != null)
                    {
                        List<int> measurementIds = allASMeasurementDetails.Where(data => data.IsChecked == true).Select(data => data.ASMeasurementDetailID).ToList();
                        List<List<int>> medicationIds = allASMeasurementDetails.Where(data => data.IsChecked == true).Select(data => data.MedicationIds).ToList();
                        // Chooses the dialog mode by how many details are checked. None shows a
                        // warning, one opens Edit with that measurement's links preselected, and
                        // two or more open MultiEdit with the whole ID list.
                        if (measurementIds.Count < 1)
                            App.ShowWarningMsg(Application.Current.Resources["SelectMeasurementForMedicationWarning"].ToString());
                        else if (measurementIds.Count == 1)
                        {
                            int measurementId = measurementIds.FirstOrDefault();    // Use this for single id
                            measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.Edit;
                            // Preselects the links already held in
                            // GeneralDeclaration.measurementMedicationRefForCurrentUser for this
                            // detail ID, so the dialog opens showing them.
                            measurementMedicationRef.selectedMedications = GeneralDeclaration.measurementMedicationRefForCurrentUser.Where(t => t.ASMeasurementDetailId == measurementId).ToList();
                            measurementMedicationRef.measurementID = measurementId;
                            measurementMedicationRef.parentDeviceClass = DeviceClassName.ActivitySensor;
                            measurementMedicationRef.OnInsert += new RoutedEventHandler(addMeasurementMedicationRef_OnInsert);
                            // ShowDialog blocks until the dialog closes; OnInsert, wired just
                            // above, shows the success message and reloads the grid.
                            measurementMedicationRef.ShowDialog();
                        }
                        else
                        {
                            measurementMedicationRef.parentDeviceClass = DeviceClassName.ActivitySensor;
                            measurementMedicationRef.measurementIds = new List<int>();
                            measurementMedicationRef.measurementIds.AddRange(measurementIds);
                            measurementMedicationRef.OnInsert += new RoutedEventHandler(addMeasurementMedicationRef_OnInsert);
                            measurementMedicationRef.ShowDialog();
                        }
                    }
                }
                else
                    App.ShowWarningMsg(Application.Current.Resources["SelectMeasurementForMedicationWarning"].ToString());
            }
            else
                App.ShowWarningMsg(Application.Current.Resources["NoMedicationError"].ToString());
        }
        #endregion

        /// <summary>
        /// Opens the add dialog in Add mode; a successful insert raises OnInsert, which reloads the
        /// grid.
        /// </summary>
        private void imgAdd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            chAddEditASMeasurement chAddEditASMeasurement = new chAddEditASMeasurement();
            chAddEditASMeasurement.operationMode = chAddEditASMeasurement.OperationMode.Add;
            chAddEditASMeasurement.OnInsert += new RoutedEventHandler(addeditASMeasurement_OnInsert);
            chAddEditASMeasurement.ShowDialog();

        }
        void addeditASMeasurement_OnInsert(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        /// <summary>
        /// Reads measurementMedicationRef, the dialog most recently opened, to choose between the
        /// single-link and multiple-link success messages before reloading.
        /// </summary>
        void addMeasurementMedicationRef_OnInsert(object sender, RoutedEventArgs e)
        {
            if (measurementMedicationRef.operationMode == chMeasurementMedicationRef.OperationMode.Edit)
            {
                App.ShowOkMsg(Application.Current.Resources["MeasurementMedicationRef_SingleMedicationLinkSuccessMessage"].ToString());
            }
            else
            {
                App.ShowOkMsg(Application.Current.Resources["MeasurementMedicationRef_MultipleMedicationLinkSuccessMessage"].ToString());
            }
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        /// <summary>
        /// Besides returning the dialog result, this sets the saveFileDialog field, which
        /// btnExcelExport_Click reads after it returns.
        /// </summary>
        public bool? SaveDialog()
        {
            saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // Takes the first and second space-separated parts of the patient's full name, so the
            // name must contain at least one space; for example, "A B C" contributes "A" and "B".
            saveFileDialog.FileName = ExcelExportMethods.GetFileName(GeneralDeclaration.currentPatientDetails.FullName.Split(' ')[0].ToString(), GeneralDeclaration.currentPatientDetails.FullName.Split(' ')[1].ToString(), ExcelExportPageName.ActivitySensor.ToString(), excelVersion);
            // Compares the detected version with GeneralDeclaration.ExcelVersion: above it the
            // dialog proposes .xlsx, otherwise .xls. When no Excel was found, 0 is the value
            // compared.
            if (excelVersion > GeneralDeclaration.ExcelVersion)
                saveFileDialog.DefaultExt = ".xlsx";
            else
                saveFileDialog.DefaultExt = ".xls";
            if (excelVersion > GeneralDeclaration.ExcelVersion)
                saveFileDialog.Filter = "(*.xlsx)|*.xlsx|All files (*.*)|*.*";
            else
                saveFileDialog.Filter = "(*.xls)|*.xls|All files (*.*)|*.*";
            // FilterIndex is 1-based, so the format-specific filter is preselected;
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;
            var result = saveFileDialog.ShowDialog();
            return result;
        }

        # endregion

        # region Methods

        /// <summary>
        /// Method for fetching the filtered data
        /// </summary>
        /// <param name="fromDate">Date on which filter starts</param>
        /// <param name="toDate">Date on which filter ends</param>
        /// <returns>Filtered result as list, or null when nothing was found</returns>
        public List<ASMeasurements> GetFilteredData(DateTime? fromDate, DateTime? toDate)
        {
            List<ASMeasurements> ASMeasurementsList = new List<ASMeasurements>();
            ASMeasurementService measurementService = new ASMeasurementService();
            // Convert.ToDateTime turns a null bound into DateTime.MinValue, so a missing date
            // reaches the service as that minimum value.
            ASMeasurementsList = measurementService.GetAllMasterChildRecord(GeneralDeclaration.currentSelectedPatientId, Convert.ToDateTime(fromDate), Convert.ToDateTime(toDate));
            if (ASMeasurementsList != null && ASMeasurementsList.Count > 0)
            {
                MedicationService _medicationService = new MedicationService();
                return ASMeasurementsList;
            }
            else
                return null;
        }

        /// <summary>
        /// Method for filling data in the grid
        /// </summary>
        /// <param name="fromDate">Date on which filter starts</param>
        /// <param name="toDate">Date on which filter ends</param>
        public void FillData(DateTime fromDate, DateTime toDate)
        {
            // A request is dropped, not queued, when a load is already running or the busy
            // indicator is showing for another operation. The worker takes its date range from
            // GeneralDeclaration.FromDate and ToDate when it runs.
            if (!fillGridWorker.IsBusy)
            {
                if (!App.busyIndicator.IsBusy)
                {
                    App.busyIndicator.BusyContent = Application.Current.Resources["BusyIndicator_Loading"];
                    App.ShowHideBusyIndicator(true);
                    fillGridWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Method called in Page Load
        /// </summary>
        public void DoPageLoad()
        {
            // The search filter is set up before the grid is reloaded.
            searchFilter.DoPageLoad();
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            // Only users whose UserLevel equals Advanced, compared case-insensitively, see the
            // add-medication button.
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                imgAddMedication.Visibility = Visibility.Visible;
            }
            else
            {
                imgAddMedication.Visibility = Visibility.Collapsed;
            }
        }

        #endregion
    }

}
