/*
 * Handles the header's user combo, device-class tiles, navigation, print and device-transfer
 * buttons, and shows the result of a device data transfer. A transfer begins in
 * btnUSBDevice_Click, which takes the device picked in chDeviceSelection and sets the device
 * details. The dataTransferWorker handlers then read the device off the UI thread, report
 * progress, and finish in dataTransferWorker_RunWorkerCompleted. That method closes the progress
 * window and branches on device class, filters the data through the RemoveExisting method for that
 * class, shows total, duplicate and new counts, and opens a review or multi-user save window whose
 * OnInsert goes to dataTransferResults_OnInsert. In test mode the same branches run on
 * measurements read back from the services instead of from the device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Client.Modules.Common;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;
using Enums = Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucHeader.xaml
    /// </summary>
    public partial class ucHeader
    {
        /// <summary>
        /// Used to read every user-to-device mapping (GetAllUserDevices), from which the transfer
        /// code finds which device user numbers belong to which patients.
        /// </summary>
        PatientService patientService = new PatientService();
        /// <summary>
        /// Public, so code outside this control can read or set the patient details held here.
        /// </summary>
        public Patient patientDetailsObj;
        DataTransferService dataTransferService;
        /// <summary>
        /// Read in dataTransferWorker_RunWorkerCompleted for the connection status, the error code,
        /// the device class and the per-class measurement lists; a null value there leads to the
        /// error branch rather than the success branch.
        /// </summary>
        DataTransferDetails dataTransferDetails;
        /// <summary>
        /// Review window for a single blood pressure entry; a new instance is created for each
        /// transfer that has new values.
        /// </summary>
        chBPShowDataTransfer dataTransferResults;
        chShowGlucoseDataTransfer glucoseDataTransferResults;
        /// <summary>
        /// Created once at the start of the test-mode activity sensor branch and replaced before it
        /// is shown, so only the second instance is displayed.
        /// </summary>
        chShowASDataTransfer asDataTransferWindow;
        /// <summary>
        /// Shown while the worker runs; ProgressChanged sets its bar and RunWorkerCompleted stops
        /// its timer and closes it before any message appears.
        /// </summary>
        chDataTransferProgress dataTransferProgressWindow;
        /// <summary>
        /// Public so the transfer can be started and observed from outside; the dataTransferWorker_
        /// methods below have BackgroundWorker's DoWork, ProgressChanged and RunWorkerCompleted
        /// signatures.
        /// </summary>
        public BackgroundWorker dataTransferWorker;
        /// <summary>
        /// Created fresh in the test-mode blood pressure branch to read stored measurements.
        /// </summary>
        MeasurementsService measureService;
        MeasurementsService measurementService;
        ScaleMeasurementService scaleMeasurementService;
        GlucoseMeasurementService glucoseMeasurementService;
        /// <summary>
        /// Device id used in test mode to select the user-device rows that belong to the chosen
        /// device.
        /// </summary>
        int deviceId;
        /// <summary>
        /// Compared case-insensitively with enum names such as BM70, SBF48, BG64 and BF100 to
        /// choose between single-user and multi-user handling and to check the scale model.
        /// </summary>
        string deviceName;
        /// <summary>
        /// Image path passed to ShowErrorMsg so that transfer error messages show the device's
        /// picture.
        /// </summary>
        string deviceNameImagePath;
        Core.Enums.Devices selectedDevice;
        string unit;
        /// <summary>
        /// Device user slot passed to StartDataTransfer on the worker thread. The foreach loops in
        /// test mode declare locals with the same name, which hide this field inside those loops.
        /// </summary>
        int userOnDevice;
        /// <summary>
        /// Read right after RemoveExistingGlucoseData in both glucose branches. Its count at that
        /// point is reported as the number of new glucose values.
        /// </summary>
        List<GlucoseMeasurement> newTransferedGlucoseMeasurement;
        List<Measurements> newTransferedMeasurements;
        List<ScaleMeasurement> newTransferedScaleMeasurements;

        public ucHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the hover picture in the user combo while nothing is selected there.
        /// </summary>
        private void cmbPatientName_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The hover picture path comes from GeneralDeclaration.DefaultUserImagePath.
            CheckForDefaultImageInCombox(cmbPatientName, GeneralDeclaration.DefaultUserImagePath);
        }

        private void cmbPatientName_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Counterpart of MouseEnter: passes the plain profile icon built from
            // defaultImagePath, so the combo shows its resting picture again once the pointer
            // leaves.
            CheckForDefaultImageInCombox(cmbPatientName, GeneralDeclaration.defaultImagePath + "icon_profile.png");
        }

        private void cmbPatientName_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // WPF reports SelectedIndex -1 when the selection is cleared, so ValidateAndChangeUser
            // only runs when an actual patient has been chosen.
            if (cmbPatientName.SelectedIndex != -1)
                ValidateAndChangeUser();
        }

        private void grdUserDevice_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The clicked Grid's Tag carries the device class as text. The class is changed first,
            // so CheckForUsers then works against the newly chosen class.
            ValidateAndChangeDeviceClass(((System.Windows.Controls.Grid)sender).Tag.ToString());
            CheckForUsers();
        }

        private void grdSettings_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The clicked element is passed on, so ChangeUserSettings can tell which settings tile
            // raised the click.
            ChangeUserSettings(sender);
        }

        private void btnCockpit_Click(object sender, RoutedEventArgs e)
        {
            // The tab category is set before NavigateToPage, so it is already current when the
            // dashboard page is built and shown.
            GeneralDeclaration.currentSelectedTabCategory = Enums.TabControlCatagory.Cockpit;
            NavigateToPage(new ucDashBoard());
        }

        private void btnMedication_Click(object sender, RoutedEventArgs e)
        {
            // Same order as the cockpit button: category first, then a new medication page.
            GeneralDeclaration.currentSelectedTabCategory = Enums.TabControlCatagory.Medication;
            NavigateToPage(new ucMedicationData());
        }

        /// <summary>
        /// Offers the parts of the current device class's report, builds it with PDFExportMethodes
        /// and shows it in the preview, which prints it or saves it as PDF.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from the options dialog, report building or preview goes to
            // GeneralMethods.HandleError instead of leaving the click handler.
            try
            {
                // The report follows the device class active in the header, not the class of the
                // last transferred device.
                Enums.DeviceClassName deviceClass = GeneralDeclaration.CurrentSelectedDeviceClassName;
                chPrintPDFReports reports = new chPrintPDFReports();
                reports.print = true;
                reports.deviceName = deviceClass.ToString();
                // Only blood pressure offers the distributed analysis row and only the scale
                // offers the overview row; glucose and the activity sensor offer neither, and
                // showAnalysis is false for them.
                reports.showDistributedAnalysisRow = deviceClass == Enums.DeviceClassName.BloodPressure;
                reports.showOverviewAnalysisRow = deviceClass == Enums.DeviceClassName.Scale;
                reports.showAnalysis = deviceClass == Enums.DeviceClassName.BloodPressure || deviceClass == Enums.DeviceClassName.Scale;
                reports.ShowDialog();
                // A false showprintPDFPreviewDialog means the options dialog closed without asking
                // for a preview, so nothing is built.
                if (!reports.showprintPDFPreviewDialog)
                    return;

                // A new preview window is stored in App.printPreviewDialog on every print,
                // replacing any earlier one.
                App.printPreviewDialog = new chPrintPreview();
                // Each class passes only the options its builder accepts. For example, glucose
                // passes user data, medication and the data grid, while the scale also passes
                // scaleType and the overview flag. Every class not matched here, including
                // ActivitySensor, falls to CreateActivityDocument with asType.
                if (deviceClass == Enums.DeviceClassName.BloodPressure)
                    App.printPreviewDialog.RadRichTextBox1.Document = PDFExportMethodes.CreateBPDocument(reports.showUserData, reports.showMedication, reports.showDataGrid, reports.showChart, reports.showMAD, reports.showDistributedAnalysis, reports.showAnalysis);
                else if (deviceClass == Enums.DeviceClassName.Scale)
                    App.printPreviewDialog.RadRichTextBox1.Document = PDFExportMethodes.CreateScaleDocument(reports.showUserData, reports.showMedication, reports.showDataGrid, reports.showChart, reports.scaleType, reports.showDistributedAnalysis, reports.showAnalysis, reports.showOverview);
                else if (deviceClass == Enums.DeviceClassName.Glucose)
                    App.printPreviewDialog.RadRichTextBox1.Document = PDFExportMethodes.CreateGlucoseDocument(reports.showUserData, reports.showMedication, reports.showDataGrid);
                else
                    App.printPreviewDialog.RadRichTextBox1.Document = PDFExportMethodes.CreateActivityDocument(reports.showUserData, reports.showMedication, reports.showDataGrid, reports.showChart, reports.asType);
                // ShowDialog blocks until the preview closes; printing or saving as PDF happens
                // inside that window.
                App.printPreviewDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                // Reached for errors raised anywhere in the print flow, including a failing report
                // builder.
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// chDeviceSelection leaves the picked device in GeneralDeclaration.selectedDataTransferDevice.
        /// </summary>
        private void btnUSBDevice_Click(object sender, RoutedEventArgs e)
        {
            // Cleared before the dialog opens, so a device left over from an earlier transfer is
            // not taken as a new choice when the dialog is closed without picking one.
            GeneralDeclaration.selectedDataTransferDevice = null;
            new chDeviceSelection().ShowDialog();
            if (GeneralDeclaration.selectedDataTransferDevice != null)
            {
                // The device details are copied into the fields first, because
                // FixDriverVersionAndStartDataTransfer and the worker read deviceName,
                // userOnDevice and unit from them.
                SetDeviceDetailsFromCurrentSelectedDevice(GeneralDeclaration.selectedDataTransferDevice);
                FixDriverVersionAndStartDataTransfer();
            }
        }

        /// <summary>
        /// Reads the device chosen for the transfer on the worker thread; the result is left in
        /// dataTransferDetails for dataTransferWorker_RunWorkerCompleted.
        /// </summary>
        private void dataTransferWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread, so it takes its arguments from fields set on the UI
            // thread before the worker started.
            StartDataTransfer(deviceName, userOnDevice, unit);
        }

        private void dataTransferWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BackgroundWorker raises ProgressChanged on the thread that started it, so the
            // progress window's bar can be set here without a dispatcher call.
            dataTransferProgressWindow.SetProgressBarValue(e.ProgressPercentage);
        }

        public void dataTransferWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Every failure in the result handling below, including the result windows, is passed
            // to GeneralMethods.HandleError.
            try
            {
                //Dispose Progress bar
                dataTransferProgressWindow.stopTimer();
                // The progress window is stopped and closed before any message or result window
                // opens, on both the test-mode and the device paths.
                dataTransferProgressWindow.Close();

                // Built from resource strings; the success text carries the placeholders [VAL1],
                // [VAL2] and [VAL3] for total, duplicate and new counts.
                string resultString = string.Empty;

                // In test mode the device result is not read at all; the device class of
                // selectedDataTransferDevice picks a branch that loads already stored measurements
                // from the services.
                if (GeneralDeclaration.testMode)
                {
                    #region Test mode

                    if (GeneralDeclaration.selectedDataTransferDevice.DeviceClassId == Convert.ToInt32(Enums.DeviceClassName.BloodPressure))
                    {
                        measureService = new MeasurementsService();
                        // Only the first 20 stored blood pressure measurements take part, which
                        // keeps the review window small.
                        List<Measurements> newTransferedMeasurement = measureService.SelectMeasurements().Take(20).ToList();
                        List<AllUsersBloodPresureTransferedData> bpAllUsersTransferedData = new List<AllUsersBloodPresureTransferedData>();

                        // BM70 is handled as a multi-user device: one entry is built per patient
                        // mapped to a user slot of this device.
                        if (deviceName.Equals(Enums.Devices.BM70.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            List<UserDevices> userDeviceList = new List<UserDevices>();
                            userDeviceList = patientService.GetAllUserDevices();

                            List<int?> distinctBpDeviceUsers = new List<int?>();
                            // Keeps the distinct device user numbers of rows for this deviceId
                            // that have a user slot set. Because nulls are removed here, the
                            // foreach below can convert each int? to int. For example, rows with
                            // slots 1, 1, 2 and null give [1, 2].
                            distinctBpDeviceUsers = userDeviceList.Where(d => d.DeviceId == deviceId && d.UserOnDevice != null).Select(d => d.UserOnDevice).Distinct().ToList();

                            foreach (int userOnDevice in distinctBpDeviceUsers)
                            {
                                // Collects the patient ids of every user-device row with this slot
                                // number.
                                List<int?> patientIds = userDeviceList.Where(d => d.UserOnDevice == userOnDevice).Select(d => d.PatientId).ToList();
                                if (patientIds != null && patientIds.Count > 0)
                                {
                                    foreach (int patientId in patientIds)
                                    {
                                        AllUsersBloodPresureTransferedData bpUserTransferedData = new AllUsersBloodPresureTransferedData();
                                        bpUserTransferedData.PatientId = patientId;
                                        bpUserTransferedData.PatientFullName =
                                            GeneralDeclaration.patientList.Where(d => d.PatientID == patientId).FirstOrDefault().FullName;
                                        bpUserTransferedData.UserOnDevice = userOnDevice;
                                        // Up to 20 of the sampled measurements of this patient
                                        // become the entry's list, and its count becomes
                                        // TotalMeasurements.
                                        bpUserTransferedData.BPMeasurements = newTransferedMeasurement.Where(d => d.PatientId == patientId).Take(20).ToList();

                                        bpUserTransferedData.TotalMeasurements = bpUserTransferedData.BPMeasurements.Count;

                                        // Entries without measurements are dropped, so an empty
                                        // final list leads to the no-data message.
                                        if (bpUserTransferedData.TotalMeasurements > 0)
                                            bpAllUsersTransferedData.Add(bpUserTransferedData);

                                    }
                                }
                                else
                                {
                                    AllUsersBloodPresureTransferedData bpUserTransferedData = new AllUsersBloodPresureTransferedData();

                                    //Unmapped Data from the BM70
                                    bpUserTransferedData.PatientId = 0;
                                    bpUserTransferedData.PatientFullName = string.Empty;
                                    bpUserTransferedData.UserOnDevice = userOnDevice;
                                    bpUserTransferedData.BPMeasurements = newTransferedMeasurement.Where(d => d.PatientId == 0).Take(20).ToList();
                                    bpUserTransferedData.TotalMeasurements = bpUserTransferedData.BPMeasurements.Count;
                                    if (bpUserTransferedData.TotalMeasurements > 0)
                                        bpAllUsersTransferedData.Add(bpUserTransferedData);

                                }
                            }
                        }
                        else
                        {
                            // Devices other than BM70 go to the currently selected
                            // patient as a single entry.
                            AllUsersBloodPresureTransferedData bpUserTransferedData = new AllUsersBloodPresureTransferedData();
                            // The single entry takes the header's current patient and the whole
                            // sample of up to 20; PatientFullName and UserOnDevice are not set on
                            // it.
                            bpUserTransferedData.PatientId = GeneralDeclaration.currentSelectedPatientId;
                            bpUserTransferedData.BPMeasurements = newTransferedMeasurement;
                            bpUserTransferedData.TotalMeasurements = newTransferedMeasurement.Count;

                            if (newTransferedMeasurement.Count > 0)
                                bpAllUsersTransferedData.Add(bpUserTransferedData);
                        }

                        // Only TotalMeasurements is set on the entries built above; the
                        // NewMeasurements and DuplicateMeasurements values read below are taken
                        // from the entries after this call.
                        bpAllUsersTransferedData = RemoveExistingBloodPressureData(bpAllUsersTransferedData);

                        // Single-patient devices show counts and the review window for the first
                        // entry only. BM70 uses the multi-user save window instead.
                        if (!deviceName.Equals(Enums.Devices.BM70.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Only the first entry is checked; a transfer is treated as having no
                            // data when that entry has no new measurements.
                            if (bpAllUsersTransferedData != null && bpAllUsersTransferedData.Count > 0 && bpAllUsersTransferedData.FirstOrDefault().NewMeasurements > 0)
                            {
                                resultString = Application.Current.Resources["TransferSuccess1"].ToString() + "\n\n"
                                + Application.Current.Resources["TransferSuccess2"].ToString() + "\n"
                                + Application.Current.Resources["TransferSuccess3"].ToString() + "\n"
                                + Application.Current.Resources["TransferSuccess4"].ToString();

                                // For example, 20 read, 5 duplicate and 15 new turn [VAL1], [VAL2]
                                // and [VAL3] into 20, 5 and 15.
                                resultString = resultString.Replace("[VAL1]", Convert.ToString(bpAllUsersTransferedData.FirstOrDefault().TotalMeasurements));
                                resultString = resultString.Replace("[VAL2]", Convert.ToString(bpAllUsersTransferedData.FirstOrDefault().DuplicateMeasurements));
                                resultString = resultString.Replace("[VAL3]", Convert.ToString(bpAllUsersTransferedData.FirstOrDefault().NewMeasurements));

                                // The count message is shown and confirmed before the review
                                // window opens.
                                App.ShowOkMsg(resultString);
                                dataTransferResults = new chBPShowDataTransfer();
                                dataTransferResults.newMeasurementList = new System.Collections.Generic.List<Measurements>();
                                // The empty list created on the line above is replaced by the
                                // first entry's measurements.
                                dataTransferResults.newMeasurementList = bpAllUsersTransferedData.FirstOrDefault().BPMeasurements;
                                // The handler is attached before ShowDialog, so it is already in
                                // place while the modal window is open.
                                dataTransferResults.OnInsert += dataTransferResults_OnInsert;
                                dataTransferResults.ShowDialog();
                            }
                            else
                            {
                                resultString = Application.Current.Resources["NoDataFoundOnTransfer"].ToString();

                                App.ShowOkMsg(resultString);
                            }
                        }
                        else
                        {
                            // With BM70, entries for every device user are passed
                            // to the shared multi-user save window. That window is flagged as
                            // blood pressure.
                            if (bpAllUsersTransferedData != null && bpAllUsersTransferedData.Count > 0)
                            {
                                // The scale multi-user window is reused for blood pressure; the
                                // datatransferDeviceClass value tells it which list it has been
                                // given.
                                chSaveScaleAllUserTransferredData chBPSaveDataTransfer = new chSaveScaleAllUserTransferredData();
                                chBPSaveDataTransfer.BPTransferedMeasurements = bpAllUsersTransferedData;
                                chBPSaveDataTransfer.datatransferDeviceClass = Enums.DataTransferDeviceClass.BloodPresure;
                                chBPSaveDataTransfer.OnInsert += dataTransferResults_OnInsert;
                                chBPSaveDataTransfer.ShowDialog();

                            }
                            else
                            {
                                resultString = Application.Current.Resources["NoDataFoundOnTransfer"].ToString();

                                App.ShowOkMsg(resultString);
                            }
                        }


                    }
                    else if (GeneralDeclaration.selectedDataTransferDevice.DeviceClassId == Convert.ToInt32(Enums.DeviceClassName.Scale))
                    {
                        scaleMeasurementService = new ScaleMeasurementService();
                        // All stored scale measurements are loaded here; the per-patient Take(20)
                        // below caps each entry rather than the whole load.
                        List<ScaleMeasurement> newTransferedScaleMeasurementList = scaleMeasurementService.GetAllScaleMeasurement();
                        List<UserDevices> userDeviceList = new List<UserDevices>();
                        userDeviceList = patientService.GetAllUserDevices();

                        List<int?> distinctBpDeviceUsers = new List<int?>();
                        // Same slot lookup as for BM70: distinct non-null user slots of this
                        // deviceId.
                        distinctBpDeviceUsers = userDeviceList.Where(d => d.DeviceId == deviceId && d.UserOnDevice != null).Select(d => d.UserOnDevice).Distinct().ToList();

                        List<AllUsersScaleTransferedData> ScaleUserTransferedDataAllUsers = new List<AllUsersScaleTransferedData>();

                        foreach (int userOnDevice in distinctBpDeviceUsers)
                        {
                            List<int?> patientIds = userDeviceList.Where(d => d.UserOnDevice == userOnDevice).Select(d => d.PatientId).ToList();
                            if (patientIds != null && patientIds.Count > 0)
                            {
                                foreach (int patientId in patientIds)
                                {
                                    AllUsersScaleTransferedData scaleUserTransferedData = new AllUsersScaleTransferedData();
                                    scaleUserTransferedData.PatientId = patientId;
                                    scaleUserTransferedData.PatientFullName =
                                        GeneralDeclaration.patientList.Where(d => d.PatientID == patientId).FirstOrDefault().FullName;
                                    scaleUserTransferedData.UserOnDevice = userOnDevice;
                                    // Up to 20 scale measurements of this patient form the entry.
                                    scaleUserTransferedData.ScaleMeasurements = newTransferedScaleMeasurementList.Where(d => d.PatientId == patientId).Take(20).ToList();
                                    scaleUserTransferedData.TotalMeasurements = scaleUserTransferedData.ScaleMeasurements.Count;

                                    if (scaleUserTransferedData.TotalMeasurements > 0)
                                        ScaleUserTransferedDataAllUsers.Add(scaleUserTransferedData);

                                }
                            }
                            else
                            {
                                AllUsersScaleTransferedData scaleUserTransferedData = new AllUsersScaleTransferedData();

                                scaleUserTransferedData.PatientId = 0;
                                scaleUserTransferedData.PatientFullName = string.Empty;
                                scaleUserTransferedData.UserOnDevice = userOnDevice;
                                scaleUserTransferedData.ScaleMeasurements = newTransferedScaleMeasurementList.Where(d => d.PatientId == 0).Take(20).ToList();
                                scaleUserTransferedData.TotalMeasurements = scaleUserTransferedData.ScaleMeasurements.Count;
                                if (scaleUserTransferedData.TotalMeasurements > 0)
                                    ScaleUserTransferedDataAllUsers.Add(scaleUserTransferedData);
                            }
                        }

                        // Entries are filtered per user before the count check, so a list that
                        // becomes empty leads to the no-data message.
                        ScaleUserTransferedDataAllUsers = RemoveExistingDiagnosticScaleData(ScaleUserTransferedDataAllUsers);

                        if (ScaleUserTransferedDataAllUsers != null && ScaleUserTransferedDataAllUsers.Count > 0)
                        {
                            #region save data
                            // Scale results, even for a single user, always go to the multi-user
                            // save window; there is no single-user review path for scales.
                            chSaveScaleAllUserTransferredData chSaveScaleAllUsersData = new chSaveScaleAllUserTransferredData();
                            chSaveScaleAllUsersData.scaleTransferedMeasurements = ScaleUserTransferedDataAllUsers;
                            chSaveScaleAllUsersData.datatransferDeviceClass = Enums.DataTransferDeviceClass.DiagnosticScale;
                            chSaveScaleAllUsersData.OnInsert += dataTransferResults_OnInsert;
                            chSaveScaleAllUsersData.ShowDialog();
                            #endregion
                        }
                        else
                        {
                            resultString = Application.Current.Resources["NoDataFoundOnTransfer"].ToString();

                            App.ShowOkMsg(resultString);
                        }
                    }
                    else if (GeneralDeclaration.selectedDataTransferDevice.DeviceClassId == Convert.ToInt32(Enums.DeviceClassName.Glucose))
                    {
                        #region BG
                        // The window and its empty list are created before the data is checked and
                        // are only shown when new values remain.
                        glucoseDataTransferResults = new chShowGlucoseDataTransfer();
                        glucoseDataTransferResults.newGlucoseMeasurementList = new System.Collections.Generic.List<Core.Entity.GlucoseMeasurement>();
                        glucoseMeasurementService = new GlucoseMeasurementService();

                        // Only the first 20 stored glucose measurements take part.
                        List<GlucoseMeasurement> newTransferedGlucoseMeasurement1 = glucoseMeasurementService.GetAllGlucoseMeasurement().Take(20).ToList();
                        RemoveExistingGlucoseData(newTransferedGlucoseMeasurement1);
                        // This check reads the newTransferedGlucoseMeasurement field, not the
                        // local list, so what counts as new is whatever that field holds after
                        // RemoveExistingGlucoseData.
                        if ((newTransferedGlucoseMeasurement != null && newTransferedGlucoseMeasurement.Count > 0))
                        {
                            resultString = Application.Current.Resources["TransferSuccess1"].ToString() + "\n\n"
                            + Application.Current.Resources["TransferSuccess2"].ToString() + "\n"
                            + Application.Current.Resources["TransferSuccess3"].ToString() + "\n"
                            + Application.Current.Resources["TransferSuccess4"].ToString();
                            resultString = resultString.Replace("[VAL1]", Convert.ToString(newTransferedGlucoseMeasurement1.Count));
                            // Duplicates are the loaded count minus the new count. For example, 20
                            // loaded with 12 left in the field give 8 duplicates.
                            resultString = resultString.Replace("[VAL2]", Convert.ToString(newTransferedGlucoseMeasurement1.Count - newTransferedGlucoseMeasurement.Count));
                            resultString = resultString.Replace("[VAL3]", Convert.ToString(newTransferedGlucoseMeasurement.Count));

                            App.ShowOkMsg(resultString);
                            glucoseDataTransferResults.newGlucoseMeasurementList = newTransferedGlucoseMeasurement;
                            glucoseDataTransferResults.OnInsert += dataTransferResults_OnInsert;
                            glucoseDataTransferResults.ShowDialog();
                        }
                        else
                        {

                            resultString = Application.Current.Resources["NoDataFoundOnTransfer"].ToString();

                            App.ShowOkMsg(resultString);
                        }
                        #endregion
                    }
                    else if (GeneralDeclaration.selectedDataTransferDevice.DeviceClassId == Convert.ToInt32(Enums.DeviceClassName.ActivitySensor))
                    {
                        #region AS
                        asDataTransferWindow = new chShowASDataTransfer();
                        asDataTransferWindow.lstASMeasurements = new System.Collections.Generic.List<Core.Entity.ASMeasurements>();

                        ASMeasurementService activitySensorService = new ASMeasurementService();
                        // Only the first 20 stored activity records are loaded.
                        List<ASMeasurements> newTransferedASMeasurements = activitySensorService.GetAllActivitySensorMeasurements().Take(20).ToList();
                        List<ASMeasurements> existingASMeasurements = new List<ASMeasurements>();
                        List<ASMeasurements> filteredList = new List<ASMeasurements>();
                        ASMeasurementDetails filteredASMeasureDetail = new ASMeasurementDetails();
                        ASMeasurements filteredASMeasure = new ASMeasurements();

                        List<ASMeasurementDetails> detailList = new List<ASMeasurementDetails>();

                        foreach (ASMeasurements measure in newTransferedASMeasurements)
                        {
                            // Each record is copied into a fresh object so that its detail list
                            // can be filled with the filtered details only.
                            filteredASMeasure = new ASMeasurements();

                            filteredASMeasure.ASMeasurementId = measure.ASMeasurementId;
                            filteredASMeasure.CreatedDate = measure.CreatedDate;
                            // Null calorie and fat-burnt values become 0 in the copy; the other
                            // fields are copied as they are.
                            filteredASMeasure.DailyKKcal = measure.DailyKKcal == null ? 0 : measure.DailyKKcal;
                            filteredASMeasure.MeasurementDate = measure.MeasurementDate;
                            filteredASMeasure.FatBurntGram = measure.FatBurntGram == null ? 0 : measure.FatBurntGram;
                            filteredASMeasure.FatBurntOunce = measure.FatBurntOunce == null ? 0 : measure.FatBurntOunce;
                            filteredASMeasure.PatientID = measure.PatientID;
                            filteredASMeasure.SmileLevel = measure.SmileLevel;
                            filteredASMeasure.StrideRunCm = measure.StrideRunCm;
                            filteredASMeasure.StrideWalkCm = measure.StrideWalkCm;
                            filteredASMeasure.TotalDistanceKm = measure.TotalDistanceKm;
                            filteredASMeasure.TotalDistanceMile = measure.TotalDistanceMile;
                            filteredASMeasure.TotalDuration = measure.TotalDuration;
                            filteredASMeasure.TotalIntensiveDistanceKm = measure.TotalIntensiveDistanceKm;
                            filteredASMeasure.TotalIntensiveDistanceMile = measure.TotalIntensiveDistanceMile;
                            filteredASMeasure.TotalIntensiveDuration = measure.TotalIntensiveDuration;
                            filteredASMeasure.TotalNormalDistanceKm = measure.TotalNormalDistanceKm;
                            filteredASMeasure.TotalNormalDistanceMile = measure.TotalNormalDistanceMile;
                            filteredASMeasure.TotalNormalDuration = measure.TotalNormalDuration;
                            filteredASMeasure.TotalSteps = measure.TotalSteps;
                            filteredASMeasure.TotalStepsRun = measure.TotalStepsRun;
                            filteredASMeasure.TotalStepsWalked = measure.TotalStepsWalked;

                            // A new list per record keeps details of one day from being added to
                            // another.
                            detailList = new List<ASMeasurementDetails>();

                            foreach (ASMeasurementDetails detail in measure.ASMeasurementDetails)
                            {
                                // Keeps details dated before today, or dated today with a time not
                                // later than now. For example, at 14:00 a detail from today at
                                // 15:30 is dropped and one from yesterday at 23:00 is kept. A
                                // detail dated today is expected to carry a MeasurementTime,
                                // because .Value is read.
                                if ((detail.MeasurementDate.Date < DateTime.Now.Date || (detail.MeasurementDate.Date == DateTime.Now.Date && detail.MeasurementTime.Value.TimeOfDay <= DateTime.Now.TimeOfDay)))
                                {
                                    detailList.Add(detail);
                                }
                            }

                            if (detailList != null && detailList.Count > 0)
                            {
                                // Records whose details were all dropped are left out of
                                // filteredList.
                                filteredASMeasure.ASMeasurementDetails.AddRange(detailList);
                                filteredList.Add(filteredASMeasure);
                            }
                        }

                        existingASMeasurements = RemoveExistingActivitySensorData(filteredList);
                        if (existingASMeasurements != null && existingASMeasurements.Count > 0)
                        {
                            // The counts below are counts of detail rows, not of daily records;
                            // for example, two records with 24 and 10 details give 34.
                            int totalRecCount = 0;
                            int insertRecCount = 0;
                            int duplRecCount = 0;

                            foreach (var asData in existingASMeasurements)
                            {
                                if (asData.ASMeasurementDetails != null && asData.ASMeasurementDetails.Count > 0)
                                    totalRecCount += asData.ASMeasurementDetails.Count;
                            }

                            insertRecCount = existingASMeasurements.Sum(d => d.ASMeasurementDetails.Count);

                            duplRecCount = totalRecCount - insertRecCount;

                            resultString = Application.Current.Resources["TransferSuccess1"].ToString() + "\n\n"
                             + Application.Current.Resources["TransferSuccess2"].ToString() + "\n"
                            + Application.Current.Resources["TransferSuccess3"].ToString() + "\n"
                            + Application.Current.Resources["TransferSuccess4"].ToString();
                            resultString = resultString.Replace("[VAL1]", Convert.ToString(totalRecCount));
                            resultString = resultString.Replace("[VAL2]", Convert.ToString(duplRecCount));
                            resultString = resultString.Replace("[VAL3]", Convert.ToString(insertRecCount));


                            App.ShowOkMsg(resultString);
                            // A fresh window replaces the one created at the start of this branch
                            // before it is shown.
                            asDataTransferWindow = new chShowASDataTransfer();
                            // Records are shown ordered by the date part of MeasurementDate.
                            asDataTransferWindow.lstASMeasurements = existingASMeasurements.OrderBy(t => t.MeasurementDate.Date).ToList(); ;
                            asDataTransferWindow.OnInsert += dataTransferResults_OnInsert;
                            asDataTransferWindow.ShowDialog();
                        }
                        else
                        {
                            resultString = Application.Current.Resources["NoDataFoundOnTransfer"].ToString();

                            App.ShowOkMsg(resultString);
                        }
                        #endregion
                    }
                    #endregion
                }
                else
                {
                    CommonMethods.WriteLog();
                    // A cancelled worker skips all result handling and shows the
                    // DataTransferCanceled message at the end of this method.
                    if (e.Cancelled == false)
                    {
                        if ((dataTransferDetails != null && dataTransferDetails.connStatus == Enums.ConnectionStatus.Success))
                        {
                            #region Connection success transfer response
                            // Both the blood pressure and the HV device report under the
                            // BloodPressure device class.
                            if (dataTransferDetails.deviceClassName == Enums.DeviceClassName.BloodPressure)
                            {
                                #region Both BloodPressure and HVDevice
                                // A successful connection that returns no blood pressure entries
                                // is reported as a DataTransferFailure, not as no data.
                                if ((dataTransferDetails.BPTransferedDataForAllUsers != null && dataTransferDetails.BPTransferedDataForAllUsers.Any()))
                                {
                                    // The filtered list replaces the one in dataTransferDetails,
                                    // so the windows below receive only what remains after
                                    // filtering.
                                    dataTransferDetails.BPTransferedDataForAllUsers = RemoveExistingBloodPressureData(dataTransferDetails.BPTransferedDataForAllUsers);

                                    if (dataTransferDetails != null && dataTransferDetails.BPTransferedDataForAllUsers.Count > 0)
                                    {
                                        // A single entry of the header's user is reported and reviewed on its own.
                                        if (dataTransferDetails.BPTransferedDataForAllUsers.Count == 1 && dataTransferDetails.BPTransferedDataForAllUsers[0].PatientId == GeneralDeclaration.currentSelectedPatientId)
                                        {
                                            // The single entry is reviewed only if it has new
                                            // measurements; otherwise the no-data message is
                                            // shown.
                                            if (dataTransferDetails != null && dataTransferDetails.BPTransferedDataForAllUsers.FirstOrDefault().NewMeasurements > 0)
                                            {
                                                resultString = Application.Current.Resources["TransferSuccess1"].ToString() + "\n\n"
                                                + Application.Current.Resources["TransferSuccess2"].ToString() + "\n"
                                                + Application.Current.Resources["TransferSuccess3"].ToString() + "\n"
                                                + Application.Current.Resources["TransferSuccess4"].ToString();
                                                // The counts come from the single remaining entry,
                                                // as in the test-mode path.
                                                resultString = resultString.Replace("[VAL1]", Convert.ToString(dataTransferDetails.BPTransferedDataForAllUsers.FirstOrDefault().TotalMeasurements));
                                                resultString = resultString.Replace("[VAL2]", Convert.ToString(dataTransferDetails.BPTransferedDataForAllUsers.FirstOrDefault().DuplicateMeasurements));
                                                resultString = resultString.Replace("[VAL3]", Convert.ToString(dataTransferDetails.BPTransferedDataForAllUsers.FirstOrDefault().NewMeasurements));

                                                App.ShowOkMsg(resultString);
                                                dataTransferResults = new chBPShowDataTransfer();
                                                dataTransferResults.newMeasurementList = new System.Collections.Generic.List<Measurements>();
                                                dataTransferResults.newMeasurementList = dataTransferDetails.BPTransferedDataForAllUsers.FirstOrDefault().BPMeasurements;
                                                dataTransferResults.OnInsert += dataTransferResults_OnInsert;
                                                dataTransferResults.ShowDialog();
                                            }
                                            else
                                                App.ShowOkMsg(Application.Current.Resources["NoDataFoundOnTransfer"].ToString());
                                        }
                                        else
                                        {
                                            // Several entries, or one of another user, go
                                            // to the multi-user save window.
                                            if (dataTransferDetails != null && dataTransferDetails.BPTransferedDataForAllUsers.Count > 0)
                                            {
                                                // The multi-user save window gets the whole filtered
                                                // list and the blood pressure flag.
                                                chSaveScaleAllUserTransferredData chBPSaveDataTransfer = new chSaveScaleAllUserTransferredData();
                                                chBPSaveDataTransfer.BPTransferedMeasurements = dataTransferDetails.BPTransferedDataForAllUsers;
                                                chBPSaveDataTransfer.datatransferDeviceClass = Enums.DataTransferDeviceClass.BloodPresure;
                                                chBPSaveDataTransfer.OnInsert += dataTransferResults_OnInsert;
                                                chBPSaveDataTransfer.ShowDialog();

                                            }
                                            else
                                            {
                                                App.ShowOkMsg(Application.Current.Resources["NoDataFoundOnTransfer"].ToString());
                                            }

                                        }
                                    }
                                    else
                                    {
                                        App.ShowOkMsg(Application.Current.Resources["NoDataFoundOnTransfer"].ToString());
                                    }
                                }
                                else
                                {
                                    // The text is TransferError, a blank line, then the message
                                    // ConnectionErrorMessage builds for the failure code.
                                    resultString = Application.Current.Resources["TransferError"].ToString() + "\n\n" + ConnectionErrorMessage(Enums.ConnectionErrorCode.DataTransferFailure);

                                    // The icon is set on App before ShowErrorMsg, which shows it
                                    // with the device picture from deviceNameImagePath.
                                    App.messageBoxHelpIcon = CustomMessageBox.MessageBoxIcon.Information;
                                    App.ShowErrorMsg(resultString, deviceNameImagePath);
                                }
                                #endregion

                            }
                            else if (dataTransferDetails.deviceClassName == Enums.DeviceClassName.Glucose)
                            {
                                #region Glucose
                                // No glucose values under a successful connection are reported as
                                // a DataTransferFailure.
                                if ((dataTransferDetails.glucoseMeasurementList != null && dataTransferDetails.glucoseMeasurementList.Any()))
                                {

                                    // The new values are not taken from a return value here; the
                                    // check below reads the newTransferedGlucoseMeasurement field.
                                    RemoveExistingGlucoseData(dataTransferDetails.glucoseMeasurementList);
                                    dataTransferProgressWindow.Close();
                                    if ((newTransferedGlucoseMeasurement != null && newTransferedGlucoseMeasurement.Any()))
                                    {
                                        resultString = Application.Current.Resources["TransferSuccess1"].ToString() + "\n\n"
                                        + Application.Current.Resources["TransferSuccess2"].ToString() + "\n"
                                        + Application.Current.Resources["TransferSuccess3"].ToString() + "\n"
                                        + Application.Current.Resources["TransferSuccess4"].ToString();
                                        // Total is everything the device sent; for example, 50
                                        // sent with 30 in the field after filtering give 50, 20
                                        // and 30.
                                        resultString = resultString.Replace("[VAL1]", Convert.ToString(dataTransferDetails.glucoseMeasurementList.Count));
                                        resultString = resultString.Replace("[VAL2]", Convert.ToString(dataTransferDetails.glucoseMeasurementList.Count - newTransferedGlucoseMeasurement.Count));
                                        resultString = resultString.Replace("[VAL3]", Convert.ToString(newTransferedGlucoseMeasurement.Count));

                                        App.ShowOkMsg(resultString);
                                        glucoseDataTransferResults = new chShowGlucoseDataTransfer();
                                        glucoseDataTransferResults.newGlucoseMeasurementList = new System.Collections.Generic.List<Core.Entity.GlucoseMeasurement>();
                                        glucoseDataTransferResults.newGlucoseMeasurementList = newTransferedGlucoseMeasurement;
                                        glucoseDataTransferResults.OnInsert += dataTransferResults_OnInsert;
                                        glucoseDataTransferResults.ShowDialog();
                                    }
                                    else
                                    {
                                        App.ShowOkMsg(Application.Current.Resources["NoDataFoundOnTransfer"].ToString());
                                    }

                                }
                                else
                                {

                                    resultString = Application.Current.Resources["TransferError"].ToString() + "\n\n" + ConnectionErrorMessage(Enums.ConnectionErrorCode.DataTransferFailure);

                                    App.messageBoxHelpIcon = CustomMessageBox.MessageBoxIcon.Information;
                                    App.ShowErrorMsg(resultString, deviceNameImagePath);
                                }
                                #endregion
                            }
                            else if (dataTransferDetails.deviceClassName == Enums.DeviceClassName.Scale)
                            {
                                #region Scale

                                // && binds tighter than ||, so three combinations are accepted.
                                // The first is SBF48 when the scale reports
                                // "BF480". The other two are BG64 or BF100 when the
                                // scale reports any other name. Any other pairing falls through to
                                // the wrong-scale message. Add parentheses before changing this
                                // condition.
                                if (deviceName.Equals(Enums.Devices.SBF48.ToString(), StringComparison.InvariantCultureIgnoreCase) &&
                                    dataTransferDetails.ScaleDeviceName.Equals("BF480", StringComparison.InvariantCultureIgnoreCase) ||
                                    deviceName.Equals(Enums.Devices.BG64.ToString(), StringComparison.InvariantCultureIgnoreCase) &&
                                    !dataTransferDetails.ScaleDeviceName.Equals("BF480", StringComparison.InvariantCultureIgnoreCase) ||
                                    deviceName.Equals(Enums.Devices.BF100.ToString(), StringComparison.InvariantCultureIgnoreCase) &&
                                    !dataTransferDetails.ScaleDeviceName.Equals("BF480", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // Entered only when the reported scale model matches the
                                    // chosen device, as the condition above describes.
                                    if ((dataTransferDetails.ScaleTransferedDataForAllUsers != null && dataTransferDetails.ScaleTransferedDataForAllUsers.Any()))
                                    {
                                        // Filtered per user before the emptiness check, as in test
                                        // mode.
                                        dataTransferDetails.ScaleTransferedDataForAllUsers = RemoveExistingDiagnosticScaleData(dataTransferDetails.ScaleTransferedDataForAllUsers);

                                        if (dataTransferDetails != null && dataTransferDetails.ScaleTransferedDataForAllUsers.Count > 0)
                                        {
                                            chSaveScaleAllUserTransferredData chSaveScaleAllUsersData = new chSaveScaleAllUserTransferredData();
                                            chSaveScaleAllUsersData.scaleTransferedMeasurements = dataTransferDetails.ScaleTransferedDataForAllUsers;
                                            chSaveScaleAllUsersData.datatransferDeviceClass = Enums.DataTransferDeviceClass.DiagnosticScale;
                                            chSaveScaleAllUsersData.OnInsert += dataTransferResults_OnInsert;
                                            chSaveScaleAllUsersData.ShowDialog();

                                        }
                                        else
                                        {
                                            App.ShowOkMsg(Application.Current.Resources["NoDataFoundOnTransfer"].ToString());
                                        }
                                    }
                                    else
                                    {
                                        // Success without any scale entries is reported as a
                                        // DataTransferFailure.
                                        resultString = Application.Current.Resources["TransferError"].ToString() + "\n\n" + ConnectionErrorMessage(Enums.ConnectionErrorCode.DataTransferFailure);

                                        App.messageBoxHelpIcon = CustomMessageBox.MessageBoxIcon.Information;
                                        App.ShowErrorMsg(resultString, deviceNameImagePath);
                                    }
                                }
                                else
                                {
                                    // The [DeviceName] placeholder receives the chosen device's
                                    // name; the empty image path means no device picture is
                                    // passed.
                                    App.ShowErrorMsg(Application.Current.Resources["WrongScaleDeviceError"].ToString().Replace("[DeviceName]", deviceName), "");
                                }

                                #endregion
                            }
                            else if (dataTransferDetails.deviceClassName == Enums.DeviceClassName.ActivitySensor)
                            {   
                                #region ActivitySensor
                                // No activity records under a successful connection are reported
                                // as a DataTransferFailure.
                                if ((dataTransferDetails.ASMeasurementList != null && dataTransferDetails.ASMeasurementList.Any()))
                                {
                                    List<ASMeasurements> filteredASMeas = new List<ASMeasurements>();

                                    filteredASMeas = RemoveExistingActivitySensorData(dataTransferDetails.ASMeasurementList);
                                    dataTransferProgressWindow.Close();
                                    if ((filteredASMeas != null && filteredASMeas.Any()))
                                    {
                                        int totalRecCount = 0;
                                        int insertRecCount = 0;
                                        int duplRecCount = 0;

                                        // Totals are detail rows: the raw list from the device
                                        // gives the total and the filtered list gives the inserts.
                                        // For example, 30 raw details with 18 remaining give 30
                                        // total, 12 duplicate and 18 new.
                                        totalRecCount = dataTransferDetails.ASMeasurementList.Sum(d => d.ASMeasurementDetails.Count);
                                        insertRecCount = filteredASMeas.Sum(d => d.ASMeasurementDetails.Count);

                                        duplRecCount = totalRecCount - insertRecCount;

                                        resultString = Application.Current.Resources["TransferSuccess1"].ToString() + "\n\n"
                                        + Application.Current.Resources["TransferSuccess2"].ToString() + "\n"
                                        + Application.Current.Resources["TransferSuccess3"].ToString() + "\n"
                                        + Application.Current.Resources["TransferSuccess4"].ToString();
                                        resultString = resultString.Replace("[VAL1]", totalRecCount.ToString());
                                        resultString = resultString.Replace("[VAL2]", duplRecCount.ToString());
                                        resultString = resultString.Replace("[VAL3]", insertRecCount.ToString());

                                        App.ShowOkMsg(resultString);

                                        asDataTransferWindow = new chShowASDataTransfer();
                                        // Shown in order of the date part of MeasurementDate.
                                        asDataTransferWindow.lstASMeasurements = filteredASMeas.OrderBy(t => t.MeasurementDate.Date).ToList();

                                        asDataTransferWindow.OnInsert += dataTransferResults_OnInsert;
                                        asDataTransferWindow.ShowDialog();
                                    }
                                    else
                                    {
                                        App.ShowOkMsg(Application.Current.Resources["NoDataFoundOnTransfer"].ToString());
                                    }

                                }
                                else
                                {
                                    resultString = Application.Current.Resources["TransferError"].ToString() + "\n\n" + ConnectionErrorMessage(Enums.ConnectionErrorCode.DataTransferFailure);

                                    App.messageBoxHelpIcon = CustomMessageBox.MessageBoxIcon.Information;
                                    App.ShowErrorMsg(resultString, deviceNameImagePath);
                                }
                                #endregion
                            }
                            #endregion
                        }
                        else
                        {
                            // A failed connection shows the message for the error code the
                            // transfer reported.
                            resultString = Application.Current.Resources["TransferError"].ToString() + "\n\n" + ConnectionErrorMessage(dataTransferDetails.connErrorCode);

                            App.messageBoxHelpIcon = CustomMessageBox.MessageBoxIcon.Information;
                            App.ShowErrorMsg(resultString, deviceNameImagePath);

                            HelperClass helperClassObj = new HelperClass();
                            // After the message, the same error code and device class go to
                            // CheckForMissingDrivers for a driver check.
                            helperClassObj.CheckForMissingDrivers(dataTransferDetails.connErrorCode, dataTransferDetails.deviceClassName);
                        }
                    }
                    else
                    {
                        // The cancel message uses the DataTransferCanceled code and the device
                        // picture, like the other transfer errors.
                        resultString = Application.Current.Resources["TransferError"].ToString() + "\n\n" + ConnectionErrorMessage(Enums.ConnectionErrorCode.DataTransferCanceled);

                        App.messageBoxHelpIcon = CustomMessageBox.MessageBoxIcon.Information;
                        App.ShowErrorMsg(resultString, deviceNameImagePath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors raised while handling results, including those thrown from the result
                // windows, end here.
                GeneralMethods.HandleError(ex);
            }
        }
    }
}
