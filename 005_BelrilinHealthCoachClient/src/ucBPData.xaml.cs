/*
 * Shows the selected patient's blood pressure measurements in a grid and lets the user add,
 * delete, link medication to and export them to Excel. The Loaded handler creates the three
 * background workers and the measurement service, so the click handlers and FillData depend on it
 * having run first. Loading, deleting and exporting each run on a worker and report back through
 * their completion handlers on the UI thread. The delete and export paths pass state through
 * fields: the click handler sets the measurement ids or the target file name, and the worker and
 * its completion handler read them. Every edit, delete or medication link ends by calling
 * FillData, which reloads the grid for the global date range.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;
using System.Threading;
using System.Resources;
using Belrilin.HealthCoach.Core.Enums;
using Telerik.Windows.Controls;
using Belrilin.HealthCoach.Service;

#endregion Using Directives

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucBPData.xaml
    /// </summary>
    public partial class ucBPData : UserControl
    {
        #region Global Variables

        /// <summary>
        /// Installed Excel major version. It stays 0 when no Excel ProgID is registered, and
        /// SaveDialog uses it to pick the file extension and name.
        /// </summary>
        private int excelVersion = 0;

        /// <summary>
        /// Created in the export worker and used afterwards in the completion handler to open the
        /// saved workbook.
        /// </summary>
        clsExcelReport objExcelReport;
        /// <summary>
        /// Progress window opened by the export click handler and closed in the export completion
        /// handler.
        /// </summary>
        chDataTransferProgress dataTransferProgressWindow;
        BackgroundWorker exportExcelWorker;
        BackgroundWorker fillGridWorker;
        BackgroundWorker deleteBPDataWorker;

        /// <summary>
        /// Target path chosen in the save dialog. The export worker may replace it with the path
        /// returned by SaveDataToExcel, and that path is the one opened or reported when the export
        /// finishes.
        /// </summary>
        private string excelFileName;

        MeasurementsService ms;

        /// <summary>
        /// Version number text taken from the registry, kept so the error log can record which
        /// Excel version was involved.
        /// </summary>
        string excelVersionKey;
        Type officeType;
        private Microsoft.Win32.SaveFileDialog saveFileDialog;

        #endregion //Global Variables

        #region Constructor

        public ucBPData()
        {
            InitializeComponent();
            // Gives the inner grid control a reference back to this control.
            ucBPDataGrid.BPData = this;
            // Worker setup is left to the Loaded handler, so nothing that starts a worker can run
            // before the control is loaded.
            Loaded += new RoutedEventHandler(ucBPData_Loaded);
        }

        #endregion //Constructor

        #region Methods

        #region ucPatientsData_Loaded

        public void ucBPData_Loaded(object sender, RoutedEventArgs e)
        {
            // The instance is published as App.data only when a sender is passed, so calling this
            // handler by hand with a null sender leaves App.data unchanged.
            if (sender != null)
                App.data = sender as ucBPData;
            ucBPDataGrid.gridOwner = GridOwner.DataTab;
            ms = new MeasurementsService();
            exportExcelWorker = new System.ComponentModel.BackgroundWorker();
            // Progress reporting is enabled so ProgressChanged can move the progress window's bar.
            exportExcelWorker.WorkerReportsProgress = true;
            exportExcelWorker.DoWork += new DoWorkEventHandler(exportExcelWorker_DoWork);
            exportExcelWorker.ProgressChanged += new ProgressChangedEventHandler(exportExcelWorker_ProgressChanged);
            exportExcelWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(exportExcelWorker_RunWorkerCompleted);

            fillGridWorker = new BackgroundWorker();
            fillGridWorker.DoWork += new DoWorkEventHandler(fillGridWorker_DoWork);
            fillGridWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fillGridWorker_RunWorkerCompleted);

            deleteBPDataWorker = new BackgroundWorker();
            deleteBPDataWorker.DoWork += new DoWorkEventHandler(deleteBPDataWorker_DoWork);
            deleteBPDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(deleteBPDataWorker_RunWorkerCompleted);

            // The medication-link image is shown only to users whose level matches Advanced,
            // compared case-insensitively. Every other level hides it.
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                imgAddMedicine.Visibility = Visibility.Visible;
            }
            else
            {
                imgAddMedicine.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region btnExcelExport_Click

        private void btnExcelExport_Click(object sender, RoutedEventArgs e)
        {
            // A null type means no Excel is registered. excelVersion then stays 0 and the export
            // falls back to a writer that does not need Excel.
            officeType = Type.GetTypeFromProgID("Excel.Application");
            if (officeType == null)
            {
                excelVersion = 0;
            }
            else
            {
                Microsoft.Win32.RegistryKey key;
                // CurVer holds a ProgID of the form Excel.Application.N. Splitting on dots and
                // taking the third part gives N, for example Excel.Application.16 gives 16.
                key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Excel.Application", false).OpenSubKey("CurVer", false);
                excelVersionKey = key.GetValue("").ToString();
                excelVersionKey = excelVersionKey.Split('.')[2].ToString();
                excelVersion = Convert.ToInt32(excelVersionKey);
            }

            // The version must be read before the dialog opens, because SaveDialog uses it for the
            // default name, extension and filter.
            bool? result = SaveDialog();

            // Comparing with true treats both a cancelled dialog and a null result as "do not
            // export".
            if (result == true)
            {
                excelFileName = saveFileDialog.FileName;
                try
                {
                    dataTransferProgressWindow = new chDataTransferProgress();
                    dataTransferProgressWindow.lblProgress.Text = Application.Current.Resources["Analysis_LBL_Progress"].ToString();
                    // The window is shown before the worker starts so it is already open when
                    // progress or completion events arrive.
                    dataTransferProgressWindow.Show();
                    exportExcelWorker.RunWorkerAsync();
                }
                catch (Exception ex)
                {
                    // Only failures while starting the export are caught here. Errors inside the
                    // worker reach RunWorkerCompleted through e.Error.
                    HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, excelVersionKey);
                    App.ShowErrorMsg(Application.Current.Resources["ErrorOccurForExcel"].ToString(), "");
                }
            }
        }

        #endregion

        #region imgDelete_MouseEnter

        private void imgDelete_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        #endregion //imgDelete_MouseEnter

        #region imgDelete_MouseLeave

        private void imgDelete_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        #endregion //imgDelete_MouseLeave

        #region imgDelete_MouseLeftButtonDown

        private void imgDelete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var gridItemSource = ucBPDataGrid.dgDataArea.ItemsSource as List<Measurements>;

                if (gridItemSource != null)
                {
                    // The ids are stored in a field because the delete worker and its completion
                    // handler read them later.
                    measurementsToDelete = gridItemSource.Where(data => data.CheckAll).Select(data => data.MeasurementID).ToList();

                    // With rows loaded but none checked, the user is warned and nothing is
                    // deleted.
                    if (measurementsToDelete.Count < 1)
                    {
                        App.ShowWarningMsg(Application.Current.Resources["SelectMeasurementWarning"].ToString());
                    }
                    else
                    {
                        // Ask user for confirmation for delete
                        bool isYesClicked = App.ShowYesNoMsg(Application.Current.Resources["ConfirmMeasurementDelete"].ToString(), "");

                        if (isYesClicked) //delete selected records
                        {
                            // The busy indicator stays on until
                            // deleteBPDataWorker_RunWorkerCompleted hides it.
                            App.ShowHideBusyIndicator(true);
                            deleteBPDataWorker.RunWorkerAsync();
                        }
                    }
                }
                else
                {
                    // Reached when the grid source is not a List<Measurements>, which includes
                    // when no data has been loaded.
                    App.ShowWarningMsg(Application.Current.Resources["NoMeasurementsFoundToDelete"].ToString());
                }

                // Resets the hand cursor set on mouse enter, since a dialog may have stolen the
                // mouse-leave event.
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        #endregion //imgDelete_MouseLeftButtonDown

        #region imgAdd_MouseLeftButtonDown

        private void imgAdd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            chBPEditData chBPEditData = new chBPEditData();
            // A fresh measurement is flagged as manual and in add mode, and is bound to the
            // currently selected patient before the edit dialog opens.
            chBPEditData.measure = new Measurements();
            chBPEditData.measure.IsAddedManually = true;
            chBPEditData.measure.IsAddMode = true;
            chBPEditData.measure.PatientId = GeneralDeclaration.currentSelectedPatientId;
            // Once the dialog saves, OnUpdate triggers a reload so the new row appears in the
            // grid.
            chBPEditData.OnUpdate += new RoutedEventHandler(editAnalysis_OnUpdate);
            chBPEditData.ShowDialog();
        }
        #endregion

        #region imgAddMedication_MouseLeftButtonDown

        /// <summary>
        /// Kept as a field so the OnInsert handler can read which mode the dialog was opened in.
        /// </summary>
        chMeasurementMedicationRef measurementMedicationRef;

        private void imgAddMedication_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HelperClass _helperClass = new HelperClass();
            // Linking is offered only when the current user has at least one medication. Otherwise
            // a warning is shown.
            bool resultMedicationExists = _helperClass.CheckIfMedicationExistsForCurrentUser();

            if (resultMedicationExists)
            {
                measurementMedicationRef = new chMeasurementMedicationRef();

                var gridItemSource = ucBPDataGrid.dgDataArea.ItemsSource as List<Measurements>;

                // When the grid has no list source, nothing opens and no message is shown.
                if (gridItemSource != null)
                {
                    var selectedMeasurementIds = gridItemSource.Where(data => data.CheckAll).Select(data => data.MeasurementID).ToList();
                    var selectedMeasurementPrescrMedicinIds = gridItemSource.Where(data => data.CheckAll).Select(data => data.MedicineIds).ToList();

                    if (selectedMeasurementIds.Count < 1)
                    {
                        App.ShowWarningMsg(Application.Current.Resources["SelectMeasurementForMedicationWarning"].ToString());
                        return;
                    }
                    else if (selectedMeasurementIds.Count == 1)
                    {
                        int measurementID = selectedMeasurementIds.FirstOrDefault();

                        measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.Edit;
                        measurementMedicationRef.selectedMedications = GeneralDeclaration.measurementMedicationRefForCurrentUser.Where(t => t.BPMeasurementId == measurementID).ToList();
                        measurementMedicationRef.measurementID = measurementID;
                        measurementMedicationRef.parentDeviceClass = DeviceClassName.BloodPressure;

                        measurementMedicationRef.OnInsert += new RoutedEventHandler(addBloodPressureMeasurement_OnInsert);
                        measurementMedicationRef.ShowDialog();
                    }
                    else
                    {
                        // With two or more rows checked, the dialog gets only the id list and
                        // applies one choice to all of them.
                        measurementMedicationRef.operationMode = chMeasurementMedicationRef.OperationMode.MultiEdit;
                        measurementMedicationRef.parentDeviceClass = DeviceClassName.BloodPressure;
                        measurementMedicationRef.measurementIds = new List<int>();
                        measurementMedicationRef.measurementIds.AddRange(selectedMeasurementIds);

                        measurementMedicationRef.OnInsert += new RoutedEventHandler(addBloodPressureMeasurement_OnInsert);
                        measurementMedicationRef.ShowDialog();
                    }
                }
            }
            else
            {
                App.ShowWarningMsg(Application.Current.Resources["NoMedicationError"].ToString());
            }
        }

        void addBloodPressureMeasurement_OnInsert(object sender, RoutedEventArgs e)
        {
            // The success message is singular for Edit mode and plural for any other mode, and the
            // grid is reloaded either way.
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
        #endregion

        #region fillGridWorker_DoWork

        void fillGridWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Worker threads do not inherit the UI culture, so the startup culture is set here
                // to keep date and number handling consistent with the UI.
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                HelperClass helperClass = new HelperClass();
                // The medication lists are loaded before the grid data is queried, so the grid
                // rows and the medication links see the same refreshed cache.
                helperClass.SelectMedicationForAllUsers(MedicationDataType.All);
                helperClass.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);
                // The grid data is fetched with the global date range, not with the arguments
                // passed to FillData.
                e.Result = ucBPDataGrid.GetFilteredData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            }
            catch (Exception ex)
            {
                // When an error is handled here, e.Result stays null and the completion handler
                // passes null on to the grid.
                GeneralMethods.HandleError(ex);
            }
        }
        #endregion

        #region fillGridWorker_RunWorkerCompleted

        void fillGridWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The grid update is queued on the control's dispatcher rather than run directly
                // inside the completion callback.
                this.Dispatcher.BeginInvoke(new Action<List<Measurements>>(ucBPDataGrid.UpdateGridSource), e.Result);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }
        #endregion

        #region exportExcelWorker_DoWork

        void exportExcelWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            PatientService _patientService = new PatientService();
            // The patient is loaded before branching because both export paths need it.
            Patient _testuser = _patientService.SelectPatientByID(GeneralDeclaration.currentSelectedPatientId);
            officeType = Type.GetTypeFromProgID("Excel.Application");
            objExcelReport = new clsExcelReport();
            // Without Excel, ExportUserDetail writes the file directly to the path chosen in the
            // dialog.
            if (officeType == null)
            {
                var excelexportutility = new ExcelExportMethods();
                excelexportutility.ExportUserDetail(_testuser, ExcelExportPageName.BloodPressure.ToString(), GeneralDeclaration.FromDate, GeneralDeclaration.ToDate, excelFileName);
            }
            else
            {
                excelVersionKey = string.Empty;
                Microsoft.Win32.RegistryKey key;
                key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Excel.Application", false).OpenSubKey("CurVer", false);
                excelVersionKey = key.GetValue("").ToString();
                excelVersionKey = excelVersionKey.Split('.')[2].ToString();
                excelVersion = Convert.ToInt32(excelVersionKey);
                // Called with a null exception, this logs the detected version before the export
                // starts.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), null, excelVersionKey);
                try
                {
                    // Export runs only for a positive patient id and an existing patient.
                    // Otherwise a message explains why nothing was written.
                    if (GeneralDeclaration.currentSelectedPatientId > 0)
                    {
                        if (_testuser != null)
                        {
                            var excelexportutility = new ExcelExportMethods();
                            // The returned path replaces the chosen one, and the completion
                            // handler opens or reports that returned path.
                            excelFileName = excelexportutility.SaveDataToExcel(_testuser, ExcelExportPageName.BloodPressure.ToString(), GeneralDeclaration.FromDate, GeneralDeclaration.ToDate, excelFileName);
                        }
                        else
                            App.ShowOkMsg(Application.Current.Resources["DownloadDataNotAvailable"].ToString());
                    }
                    else
                        App.ShowOkMsg(Application.Current.Resources["DownloadValidation"].ToString());
                }
                catch (Exception ex)
                {
                    // Logged here and passed on, so RunWorkerCompleted shows the error.
                    HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, "");
                    throw;
                }
            }
        }
        #endregion

        #region exportExcelWorker_ProgressChanged

        void exportExcelWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // Moves the progress window's bar. A failure here is only logged, so it does not
                // stop the export.
                dataTransferProgressWindow.SetProgressBarValue(e.ProgressPercentage);
            }
            catch (Exception ex)
            {
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, "");
            }
        }
        #endregion

        #region exportExcelWorker_RunWorkerCompleted

        void exportExcelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Exception ex;

            try
            {
                // The progress window opened by the click handler is closed whether the export
                // succeeded or not.
                dataTransferProgressWindow.Close();
                // A failed export wrote no file, so its error is shown instead of the saved path.
                if (e.Error != null)
                {
                    App.ShowErrorMsg(Application.Current.Resources["ErrorOccurForExcel"].ToString(), string.Empty);
                    return;
                }

                try
                {
                    // Tries to open the saved workbook. If that fails, the file is still on disk,
                    // so the user is told its location instead.
                    objExcelReport.OpenExcelFile(excelFileName);
                }
                catch (Exception ex1)
                {
                    ex = ex1;
                    // The [path] placeholder in the resource text is replaced with the saved file
                    // path.
                    App.ShowOkMsg(Application.Current.Resources["ExcelExportPath"].ToString().Replace("[path]", excelFileName));
                }
            }
            catch (Exception ex2)
            {
                ex = ex2;
                // Errors from closing the window or showing messages are logged together with the
                // Excel error log and then shown to the user.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, "");
                App.ShowErrorMsg(Application.Current.Resources["ErrorOccurForExcel"].ToString(), "");
            }
        }
        #endregion

        #region deleteBPDataWorker_DoWork

        /// <summary>
        /// Filled by the delete click handler before the worker starts. The worker reads it, and
        /// its count chooses the singular or plural message.
        /// </summary>
        List<int> measurementsToDelete;

        void deleteBPDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Sets the startup culture on the worker thread, as in the grid load worker.
            Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
            // The service result is passed as a string so the completion handler can put it in
            // front of the message text.
            e.Result = ms.DeleteSelectedMeasurements(measurementsToDelete).ToString();
        }
        #endregion

        #region deleteBPDataWorker_RunWorkerCompleted

        void deleteBPDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Hides the busy indicator shown by the delete click handler before any message is
            // displayed.
            App.ShowHideBusyIndicator(false);

            // A single deleted id uses the singular message, and two or more use the plural one.
            // After an error the grid is still reloaded.
            if (e.Error != null)
                GeneralMethods.HandleError(e.Error);
            else if (measurementsToDelete.Count == 1)
                App.ShowOkMsg((string)e.Result + " " + Application.Current.Resources["SingleMeasurementDelete"].ToString());
            else
                App.ShowOkMsg((string)e.Result + " " + Application.Current.Resources["MultipleMeasurementDelete"].ToString());

            // FillData skips the reload while the busy indicator is showing, so it is hidden
            // first.
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        #endregion //deleteBPDataWorker_RunWorkerCompleted

        #region DoPageLoad

        public void DoPageLoad()
        {
            // The search filter is prepared before the first load.
            searchFilter.DoPageLoad();
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }
        #endregion

        #region FillData

        public void FillData(DateTime fromDate, DateTime toDate)
        {
            // A request made while a load is running, or while any busy indicator is shown, is
            // dropped rather than queued. The data shown may therefore not include changes made
            // during that time.
            if (!fillGridWorker.IsBusy)
            {
                if (!App.busyIndicator.IsBusy)
                {
                    // The loading text is set here, but hiding the indicator again is left to the
                    // grid update path.
                    App.busyIndicator.BusyContent = Application.Current.Resources["BusyIndicator_Loading"];
                    App.ShowHideBusyIndicator(true);
                    fillGridWorker.RunWorkerAsync();
                }
            }
        }
        #endregion FillData

        /// <summary>
        /// Reloads the grid after the add or edit dialog reports a saved change.
        /// </summary>
        private void editAnalysis_OnUpdate(object sender, System.Windows.RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        #region chBPDataTransfer_OnInsert

        /// <summary>
        /// Reloads the grid after a data transfer reports inserted measurements.
        /// </summary>
        void chBPDataTransfer_OnInsert(object sender, System.Windows.RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }
        #endregion

        #region EnableLoadControls

        private void EnableLoadControls()
        {
            // Turns the blood pressure, data analysis and distributed analysis tabs back on.
            App.tabControl.tiBPPulse.IsEnabled = true;
            App.tabControl.tiDataAnalysis.IsEnabled = true;
            App.tabControl.tiDistributedAnalysis.IsEnabled = true;
        }
        #endregion

        #region SaveDialog

        public bool? SaveDialog()
        {
            saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // The default file name is built from the first two space-separated words of the
            // patient's full name, the page name and the detected Excel version.
            saveFileDialog.FileName = ExcelExportMethods.GetFileName(GeneralDeclaration.currentPatientDetails.FullName.Split(' ')[0].ToString(), GeneralDeclaration.currentPatientDetails.FullName.Split(' ')[1].ToString(), ExcelExportPageName.BloodPressure.ToString(), excelVersion);
            // Versions above the configured threshold get .xlsx. Lower ones, including 0 when no
            // Excel is installed, get .xls.
            if (excelVersion > GeneralDeclaration.ExcelVersion) { saveFileDialog.DefaultExt = ".xlsx"; } else saveFileDialog.DefaultExt = ".xls";
            if (excelVersion > GeneralDeclaration.ExcelVersion) { saveFileDialog.Filter = "(*.xlsx)|*.xlsx|All files (*.*)|*.*"; } else saveFileDialog.Filter = "(*.xls)|*.xls|All files (*.*)|*.*";
            saveFileDialog.FilterIndex = 1;
            // RestoreDirectory puts the process's working directory back after the dialog closes.
            saveFileDialog.RestoreDirectory = true;
            bool? result = saveFileDialog.ShowDialog();
            return result;
        }

        #endregion SaveDialog

        #endregion //Methods
    }
}
