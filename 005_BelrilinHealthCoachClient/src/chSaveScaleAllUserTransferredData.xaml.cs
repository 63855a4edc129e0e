/*
 * Lets the user choose which users' readings, transferred from either a scale or a blood-pressure
 * device, get saved, and then saves them. The caller fills the transferred list for one device
 * kind and sets datatransferDeviceClass before showing the window. Loaded then binds that list to
 * dgDataArea, and every handler branches on the same field. Ticking a row can first ask for that
 * user's password. Save runs on a BackgroundWorker whose DoWork returns an int code, which
 * RunWorkerCompleted passes back to the UI thread for ShowResult to turn into a message. OnInsert
 * tells the owner that readings were stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using System.ComponentModel;
using Belrilin.HealthCoach.Core;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// This is used to validate and save dat all user transfered data.
    /// </summary>
    public partial class chSaveScaleAllUserTransferredData : Window
    {
        /// <summary>
        /// Per-user blood-pressure batches supplied by the caller. They are bound to the grid and
        /// searched by PatientId when one user's readings are opened.
        /// </summary>
        public List<AllUsersBloodPresureTransferedData> BPTransferedMeasurements;
        /// <summary>
        /// Filled by SaveBPMeasurements with the ticked rows of the grid's current list.
        /// </summary>
        public List<AllUsersBloodPresureTransferedData> BPTransferedMeasurementsToSave;
        /// <summary>
        /// Replaced by a new instance before each user's insert in SaveBPMeasurements.
        /// </summary>
        MeasurementsService measurementService;
        /// <summary>
        /// Detail window for one user's BP readings. Its OnInsert marks the selected row as saved.
        /// </summary>
        chBPShowDataTransfer bpDataTransferResults;
        /// <summary>
        /// Per-user scale batches supplied by the caller, bound to the grid and searched by
        /// PatientId like the BP list.
        /// </summary>
        public List<AllUsersScaleTransferedData> scaleTransferedMeasurements;
        /// <summary>
        /// Filled by SaveScaleMeasurements with the ticked rows of the grid's current list.
        /// </summary>
        public List<AllUsersScaleTransferedData> scaleTransferedMeasurementsToSave;
        ScaleMeasurementService scaleMeasurementService;
        /// <summary>
        /// Detail window for one user's scale readings. Its OnInsert marks the selected row as
        /// saved.
        /// </summary>
        chScaleShowDataTransfer scaleDataTransferResults;
        /// <summary>
        /// Picks the branch in every handler. Only DiagnosticScale and BloodPresure are handled;
        /// for any other value nothing is bound or saved.
        /// </summary>
        public DataTransferDeviceClass datatransferDeviceClass;
        /// <summary>
        /// Created once here, so its two handlers are attached exactly once for the window's
        /// lifetime.
        /// </summary>
        BackgroundWorker dataTransferWorker;
        /// <summary>
        /// Replaced by a new dialog for each password prompt in CheckBox_Click.
        /// </summary>
        chUserCredentials userCredentials;
        /// <summary>
        /// Raised with null sender and args to tell the owner that readings were stored.
        /// </summary>
        public event RoutedEventHandler OnInsert;

        /// <summary>
        /// Initializes a new instance of the <see cref="chSaveScaleAllUserTransferredData"/> class.
        /// </summary>
        public chSaveScaleAllUserTransferredData()
        {
            InitializeComponent();
            // Making the main window the owner keeps this dialog above it.
            this.Owner = Application.Current.MainWindow;
            dataTransferWorker = new BackgroundWorker();
            dataTransferWorker.DoWork += new DoWorkEventHandler(dataTransferWorker_DoWork);
            dataTransferWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataTransferWorker_RunWorkerCompleted);
            // Binding waits for Loaded, so the lists and device class that the caller sets after
            // construction are in place by then.
            this.Loaded += new RoutedEventHandler(chSaveScaleAllUserTransferredData_Loaded);
            this.Closing += new System.ComponentModel.CancelEventHandler(chSaveScaleAllUserTransferredData_Closing);
            BPTransferedMeasurementsToSave = new List<AllUsersBloodPresureTransferedData>();
            measurementService = new MeasurementsService();
            scaleTransferedMeasurementsToSave = new List<AllUsersScaleTransferedData>();
            scaleMeasurementService = new ScaleMeasurementService();
            userCredentials = new chUserCredentials();
            // Points the shared busy indicator at this window's control, so ShowHideBusyIndicator
            // and the IsBusy check in btnSave_Click act here. Closing restores the main window's
            // indicator.
            App.busyIndicator = dataTransferBusyIndicator;
        }

        /// <summary>
        /// Handles the Loaded event of the chSaveScaleAllUserTransferredData control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void chSaveScaleAllUserTransferredData_Loaded(object sender, RoutedEventArgs e)
        {
            // Registers this window in App.chScaleTransferedData, whichever device kind it shows.
            if (sender != null)
                App.chScaleTransferedData = sender as chSaveScaleAllUserTransferredData;
            // Only the list matching the device class is bound. The other list may be null and is
            // never touched.
            if (datatransferDeviceClass == DataTransferDeviceClass.DiagnosticScale)
                BindScaleAllUserTransferred();
            else if (datatransferDeviceClass == DataTransferDeviceClass.BloodPresure)
                BindBPAllUserTransferred();
        }

        /// <summary>
        /// Handles the Closing event of the chSaveScaleAllUserTransferredData control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        void chSaveScaleAllUserTransferredData_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Hands the shared busy indicator back to the main window first, so it is restored
            // however the window closes.
            App.busyIndicator = App.mainWindow.busyIndicator;
            if (datatransferDeviceClass == DataTransferDeviceClass.DiagnosticScale)
            {
                // Covers users saved one at a time through the detail window and then a cancel. A
                // successful bulk save sets DialogResult to true and has already raised OnInsert
                // in ShowResult, so the owner is not told twice.
                if ((dgDataArea.ItemsSource as List<AllUsersScaleTransferedData>).Where(d => d.IsSaved).ToList().Count > 0 && DialogResult == false)
                {
                    if (OnInsert != null)
                        OnInsert(null, null);
                }
            }
            else if (datatransferDeviceClass == DataTransferDeviceClass.BloodPresure)
            {
                // Same rule for the BP rows: rows marked saved plus a false result raise OnInsert
                // once here.
                if ((dgDataArea.ItemsSource as List<AllUsersBloodPresureTransferedData>).Where(d => d.IsSaved).ToList().Count > 0 && DialogResult == false)
                {
                    if (OnInsert != null)
                        OnInsert(null, null);
                }
            }
        }

        /// <summary>
        /// Handles the DoWork event of the dataTransferWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void dataTransferWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            // This runs on a worker thread; the Save methods read dgDataArea.ItemsSource through
            // the dispatcher, as any further UI state touched from there must be.
            if (datatransferDeviceClass == DataTransferDeviceClass.DiagnosticScale)
                e.Result = SaveScaleMeasurements();
            else if (datatransferDeviceClass == DataTransferDeviceClass.BloodPresure)
                e.Result = SaveBPMeasurements();
           
        }

        /// <summary>
        /// Handles the RunWorkerCompleted event of the dataTransferWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void dataTransferWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Result is a boxed int and is unboxed by ShowResult. If DoWork threw, the error is
            // reported and the busy indicator hidden. If neither device branch ran, it is null and
            // ShowResult gets no valid int.
            if (e.Error != null)
            {
                // The indicator is hidden here because ShowResult, which would normally hide it,
                // is skipped on error.
                App.ShowHideBusyIndicator(false);
                GeneralMethods.HandleError(e.Error);
                return;
            }
            // Queues ShowResult on this window's dispatcher, with the boxed code as its one
            // argument.
            this.Dispatcher.BeginInvoke(new Action<int>(ShowResult), e.Result);
        }

        /// <summary>
        /// Handles the Click event of the CheckBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Each branch casts the clicked checkbox's DataContext to the row type of the current
            // device class.
            if (datatransferDeviceClass == DataTransferDeviceClass.DiagnosticScale)
            {
                // Only a tick is checked against a password. An untick is left to the binding, and
                // the list is simply rebound.
                if ((sender as CheckBox).IsChecked == true)
                {
                    AllUsersScaleTransferedData scaleTransferedData = new AllUsersScaleTransferedData();
                    // The clicked row is taken from the sender's DataContext rather than from the
                    // grid's selection. The new instance created on the line above is discarded.
                    scaleTransferedData = (sender as CheckBox).DataContext as AllUsersScaleTransferedData;
                    // A row whose password was once entered correctly has AskForPassword cleared,
                    // so it skips the prompt afterwards.
                    if (scaleTransferedData.AskForPassword == true)
                    {
                        // The dialog gets the row's stored password and the user's full name, and
                        // its validPassword is read after ShowDialog returns.
                        userCredentials = new chUserCredentials();
                        userCredentials.password = scaleTransferedData.PatientPassword;
                        userCredentials.userName = scaleTransferedData.PatientFullName;
                        userCredentials.ShowDialog();
                        if (userCredentials.validPassword == true)
                        {
                            scaleTransferedData.IsChecked = true;
                            scaleTransferedData.AskForPassword = false;
                        }
                        else
                        {
                            // Any outcome other than a valid password forces the tick off and
                            // keeps the prompt for the next attempt.
                            scaleTransferedData.IsChecked = false;
                            scaleTransferedData.AskForPassword = true;
                        }
                    }
                }
                // Rebinding gives the grid a fresh list, so it shows the changed IsChecked and
                // AskForPassword values.
                this.BindScaleAllUserTransferred();
            }
            else if (datatransferDeviceClass == DataTransferDeviceClass.BloodPresure)
            {
                if ((sender as CheckBox).IsChecked == true)
                {
                    AllUsersBloodPresureTransferedData bpTransferedData = new AllUsersBloodPresureTransferedData();
                    bpTransferedData = (sender as CheckBox).DataContext as AllUsersBloodPresureTransferedData;
                    // Same password rule as the scale branch, applied to the BP row.
                    if (bpTransferedData.AskForPassword == true)
                    {
                        userCredentials = new chUserCredentials();
                        userCredentials.password = bpTransferedData.PatientPassword;
                        userCredentials.userName = bpTransferedData.PatientFullName;
                        userCredentials.ShowDialog();
                        if (userCredentials.validPassword == true)
                        {
                            bpTransferedData.IsChecked = true;
                            bpTransferedData.AskForPassword = false;
                        }
                        else
                        {
                            bpTransferedData.IsChecked = false;
                            bpTransferedData.AskForPassword = true;
                        }
                    }
                }
                // Rebinding shows the BP row's updated tick and prompt state.
                this.BindBPAllUserTransferred();
            }
        }

        /// <summary>
        /// Handles the MouseLeftButtonUp event of the imgVeiwDetails control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void imgVeiwDetails_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Acts on dgDataArea.SelectedItem, so the row must be selected when its image is
            // clicked.
            if (datatransferDeviceClass == DataTransferDeviceClass.DiagnosticScale)
            {
                // The detail window gets copies of the selected user's readings, so edits there
                // leave the stored batch as it is.
                scaleDataTransferResults = new chScaleShowDataTransfer();
                scaleDataTransferResults.newScaleMeasurementList = GetCurrentUserScaleMeasurements();
                scaleDataTransferResults.OnInsert += new System.Windows.RoutedEventHandler(scaleDataTransferResults_OnInsert);
                // The scale detail window also gets the selected row's user details.
                scaleDataTransferResults.userDetail = (dgDataArea.SelectedItem as AllUsersScaleTransferedData).UserDetails;
                scaleDataTransferResults.ShowDialog();
            }
            else if (datatransferDeviceClass == DataTransferDeviceClass.BloodPresure)
            {
                bpDataTransferResults = new chBPShowDataTransfer();
                bpDataTransferResults.newMeasurementList = GetCurrentUserBPMeasurements();
                // Unlike the scale branch, the BP detail window gets this flag set and no user
                // details.
                bpDataTransferResults.IsDataTransferedFromBM70 = true;
                bpDataTransferResults.OnInsert += new System.Windows.RoutedEventHandler(bpDataTransferResults_OnInsert);
                bpDataTransferResults.ShowDialog();
            }
        }

        /// <summary>
        /// Gets the current user BP measurements.
        /// </summary>
        /// <returns></returns>
        private List<Measurements> GetCurrentUserBPMeasurements()
        {
            // The selected grid row picks the user. The first batch with a matching PatientId is
            // used, so with duplicate ids the later batches are never shown.
            int patientID = (dgDataArea.SelectedItem as AllUsersBloodPresureTransferedData).PatientId;
            List<Measurements> curBPMeasurements = this.BPTransferedMeasurements.Where(d => d.PatientId == patientID).FirstOrDefault().BPMeasurements;
            // Each reading is copied field by field into a new Measurements. Comment goes into
            // CommentWithMedication, and any property not listed keeps the default of a new
            // instance.
            List<Measurements> curBPMeasurements1 = new List<Measurements>();
            foreach (Measurements measurement in curBPMeasurements)
            {
                Measurements BPmeasure1 = new Measurements();
                BPmeasure1.DeviceId = measurement.DeviceId;
                BPmeasure1.CommentWithMedication = measurement.Comment;
                BPmeasure1.PatientId = measurement.PatientId;
                BPmeasure1.Systolic = measurement.Systolic;
                BPmeasure1.Diastolic = measurement.Diastolic;
                BPmeasure1.Pulse = measurement.Pulse;
                BPmeasure1.MeasurementDate = measurement.MeasurementDate;
                BPmeasure1.MeasurementTime = measurement.MeasurementTime;
                BPmeasure1.TimePeriod = measurement.TimePeriod;
                BPmeasure1.ImageForWHO = measurement.ImageForWHO;
                BPmeasure1.StressLevel = measurement.StressLevel;
                BPmeasure1.IncludeInGraph = measurement.IncludeInGraph;
                BPmeasure1.tempMeasurementID = measurement.tempMeasurementID;
                BPmeasure1.IsIrregularHeartbitDetected = measurement.IsIrregularHeartbitDetected;
                BPmeasure1.HeartRhythmDisturbance = measurement.HeartRhythmDisturbance;
                BPmeasure1.IsInvalidSittingPosition = measurement.IsInvalidSittingPosition;
                BPmeasure1.RestIndicator = measurement.RestIndicator;
                BPmeasure1.MAD = measurement.MAD;
                BPmeasure1.DeviceClassDurationSettingId = measurement.DeviceClassDurationSettingId;
                curBPMeasurements1.Add(BPmeasure1);
            }
            return curBPMeasurements1;
        }

        /// <summary>
        /// Gets the current user scale measurements.
        /// </summary>
        /// <returns></returns>
        private List<ScaleMeasurement> GetCurrentUserScaleMeasurements()
        {
            // Same lookup as the BP path: the selected row's PatientId, first match in
            // scaleTransferedMeasurements.
            int patientID = (dgDataArea.SelectedItem as AllUsersScaleTransferedData).PatientId;
            List<ScaleMeasurement> curScaleMeasurements = scaleTransferedMeasurements.Where(d => d.PatientId == patientID).FirstOrDefault().ScaleMeasurements;
            // Field-by-field copies, including ScaleMeasurementID and TempScaleMeasurementId.
            // Unlisted properties keep the defaults of a new ScaleMeasurement.
            List<ScaleMeasurement> curScaleMeasurements1 = new List<ScaleMeasurement>();
            foreach (ScaleMeasurement measurement in curScaleMeasurements)
            {
                ScaleMeasurement ScaleMeasurements1 = new ScaleMeasurement();
                ScaleMeasurements1.ActivityGrade = measurement.ActivityGrade;
                ScaleMeasurements1.AMRKCal = measurement.AMRKCal;
                ScaleMeasurements1.BMI = measurement.BMI;
                ScaleMeasurements1.BMRKCal = measurement.BMRKCal;
                ScaleMeasurements1.BodyFatPct = measurement.BodyFatPct;
                ScaleMeasurements1.BodyFatPctLower = measurement.BodyFatPctLower;
                ScaleMeasurements1.BodyFatPctUpper = measurement.BodyFatPctUpper;
                ScaleMeasurements1.BoneMassKg = measurement.BoneMassKg;
                ScaleMeasurements1.BoneMassPound = measurement.BoneMassPound;
                ScaleMeasurements1.CheckAll = measurement.CheckAll;
                ScaleMeasurements1.Comment = measurement.Comment;
                ScaleMeasurements1.DataTransferUnit = measurement.DataTransferUnit;
                ScaleMeasurements1.DeviceId = measurement.DeviceId;
                ScaleMeasurements1.HipCircumferenceCm = measurement.HipCircumferenceCm;
                ScaleMeasurements1.HipCircumferenceInches = measurement.HipCircumferenceInches;
                ScaleMeasurements1.IdealWeight = measurement.IdealWeight;
                ScaleMeasurements1.IncludeInGraph = measurement.IncludeInGraph;
                ScaleMeasurements1.IsAddMode = measurement.IsAddMode;
                ScaleMeasurements1.IsAddedManually = measurement.IsAddedManually;
                ScaleMeasurements1.IsUpdatedManually = measurement.IsUpdatedManually;
                ScaleMeasurements1.MeasurementDate = measurement.MeasurementDate;
                ScaleMeasurements1.MeasurementTime = measurement.MeasurementTime;
                ScaleMeasurements1.MusclePct = measurement.MusclePct;
                ScaleMeasurements1.MusclePctLower = measurement.MusclePctLower;
                ScaleMeasurements1.MusclePctUpper = measurement.MusclePctUpper;
                ScaleMeasurements1.PatientId = measurement.PatientId;
                ScaleMeasurements1.ScaleMeasurementID = measurement.ScaleMeasurementID;
                ScaleMeasurements1.StressLevel = measurement.StressLevel;
                ScaleMeasurements1.TargetWeightKg = measurement.TargetWeightKg;
                ScaleMeasurements1.TargetWeightPound = measurement.TargetWeightPound;
                ScaleMeasurements1.TempScaleMeasurementId = measurement.TempScaleMeasurementId;
                ScaleMeasurements1.WaistCircumferenceCm = measurement.WaistCircumferenceCm;
                ScaleMeasurements1.WaistCircumferenceInches = measurement.WaistCircumferenceInches;
                ScaleMeasurements1.WaterPct = measurement.WaterPct;
                ScaleMeasurements1.WeightKg = measurement.WeightKg;
                ScaleMeasurements1.WeightPound = measurement.WeightPound;
                ScaleMeasurements1.WHR = measurement.WHR;
                curScaleMeasurements1.Add(ScaleMeasurements1);
            }
            return curScaleMeasurements1;
        }

        /// <summary>
        /// Handles the OnInsert event of the scaleDataTransferResults control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void scaleDataTransferResults_OnInsert(object sender, RoutedEventArgs e)
        {
            // Reference comparison works because the grid's list holds the same row objects as
            // scaleTransferedMeasurements, since binding copies references, not items.
            foreach (AllUsersScaleTransferedData scaleTransferedDataResult in scaleTransferedMeasurements)
            {
                if (scaleTransferedDataResult == (dgDataArea.SelectedItem as AllUsersScaleTransferedData))
                {
                    // Unticked and marked saved, so a later bulk save leaves this user out and
                    // Closing knows to raise OnInsert.
                    scaleTransferedDataResult.IsChecked = false;
                    scaleTransferedDataResult.IsSaved = true;
                }
            }
            // Rebinding shows the row's new state.
            this.BindScaleAllUserTransferred();
        }

        /// <summary>
        /// Handles the OnInsert event of the bpDataTransferResults control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void bpDataTransferResults_OnInsert(object sender, RoutedEventArgs e)
        {
            // Same reference match as the scale handler, against BPTransferedMeasurements.
            foreach (AllUsersBloodPresureTransferedData bpTransferedDataResult in BPTransferedMeasurements)
            {
                if (bpTransferedDataResult == (dgDataArea.SelectedItem as AllUsersBloodPresureTransferedData))
                {
                    // Unticked so the bulk save skips the user, and marked saved for Closing.
                    bpTransferedDataResult.IsChecked = false;
                    bpTransferedDataResult.IsSaved = true;
                }
            }
            this.BindBPAllUserTransferred();
        }

        /// <summary>
        /// Handles the Click event of the btnSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A showing indicator means a save is under way, so further clicks are ignored
                // instead of calling RunWorkerAsync on a busy worker, which throws.
                if (!App.busyIndicator.IsBusy)
                {
                    // The indicator stays up until ShowResult or the error path in
                    // RunWorkerCompleted hides it.
                    App.ShowHideBusyIndicator(true);
                    dataTransferWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                // Only errors raised while starting the worker land here. Errors inside DoWork
                // arrive through RunWorkerCompleted.
                GeneralMethods.HandleError(ex);
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog, and the false value is what Closing tests
            // before raising OnInsert.
            DialogResult = false;
        }

        /// <summary>
        /// Binds the scale measurement.
        /// </summary>
        private void BindScaleAllUserTransferred()
        {
            // Clearing ItemsSource first makes the grid drop and rebuild its rows, even when the
            // new list holds the same items.
            dgDataArea.ItemsSource = null;
            // Distinct UserOnDevice values are compared with the row count. With 3 rows but only 2
            // distinct values, two rows share a slot and the note is shown. Nothing here hides the
            // note again.
            List<int> UoM = (from d in scaleTransferedMeasurements
                             select d.UserOnDevice).Distinct().ToList();
            if (UoM.Count < scaleTransferedMeasurements.Count)
            {
                txtblkUserOnMemoryNote.Visibility = Visibility.Visible;
                // The note is kept no wider than the grid.
                txtblkUserOnMemoryNote.MaxWidth = dgDataArea.ActualWidth;
            }

            // The grid gets a new list holding the same row objects, so changes made on rows reach
            // scaleTransferedMeasurements.
            if (scaleTransferedMeasurements != null && scaleTransferedMeasurements.Count > 0)
            {
                List<AllUsersScaleTransferedData> tmp = new List<AllUsersScaleTransferedData>();
                foreach (AllUsersScaleTransferedData data in scaleTransferedMeasurements)
                    tmp.Add(data);
                dgDataArea.ItemsSource = tmp;
            }
        }

        /// <summary>
        /// Saves the scale measurements.
        /// </summary>
        /// <returns>
        /// Int32 type Result 
        /// </returns>
        private int SaveScaleMeasurements()
        {
            int result = 0;
            // Rows come from the grid's current list, so they are the same objects whose IsChecked
            // the user toggled.
            List<AllUsersScaleTransferedData> items = this.Dispatcher.Invoke(new Func<object>(() => dgDataArea.ItemsSource)) as List<AllUsersScaleTransferedData>;
            // Counts rows whose checkbox is disabled. If every row is disabled the result is -2:
            // with 4 rows and 4 disabled it is -2, with 4 rows and 3 disabled it goes on. An empty
            // list also gives -2, as 0 equals 0.
            int noCheckedCheckBox = (from d in items
                                     where (!d.IsCheckBoxEnabled)
                                     select d).ToList().Count;
            if (noCheckedCheckBox != items.ToList().Count)
            {
                // Only ticked rows are saved. If none is ticked the result is -1.
                scaleTransferedMeasurementsToSave = (from d in items
                                                     where d.IsChecked == true
                                                     select d).ToList();
                // Checked rows with no readings are skipped. Every checked user's batch is
                // inserted, and a failed insert is the result reported. If every checked row
                // is empty, the result stays 0.
                if (scaleTransferedMeasurementsToSave != null && scaleTransferedMeasurementsToSave.Count > 0)
                {
                    bool insertFailed = false;
                    foreach (AllUsersScaleTransferedData scaleTransferedData in scaleTransferedMeasurementsToSave)
                    {
                        if (scaleTransferedData.ScaleMeasurements != null && scaleTransferedData.ScaleMeasurements.Count > 0)
                        {
                            // A new service is made for each user's insert.
                            scaleMeasurementService = new ScaleMeasurementService();
                            // The scale insert gets both the readings and the row's user details.
                            // A return below 1 counts as a failure.
                            result = scaleMeasurementService.InsertScaleMeasurement(scaleTransferedData.ScaleMeasurements, scaleTransferedData.UserDetails);
                            insertFailed |= result < 1;
                        }
                    }
                    // With no failure, the result is the last insert's return, which ShowResult
                    // needs to be 1 or more to report success.
                    if (insertFailed)
                        result = 0;
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                result = -2;
            }
            // The code returned means: 1 or more saved, 0 an insert failed or no ticked row had
            // readings, -1 nothing ticked, -2 every checkbox disabled.
            return result;
        }

        /// <summary>
        /// Binds the bp measurement.
        /// </summary>
        private void BindBPAllUserTransferred()
        {
            dgDataArea.ItemsSource = null;
            // Same shared-slot test as the scale list: fewer distinct UserOnDevice values than
            // rows shows the note.
            List<int> UoM = (from d in BPTransferedMeasurements
                             select d.UserOnDevice).Distinct().ToList();
            if (UoM.Count < BPTransferedMeasurements.Count)
            {
                txtblkUserOnMemoryNote.Visibility = Visibility.Visible;
                txtblkUserOnMemoryNote.MaxWidth = dgDataArea.ActualWidth;
            }

            // A new list of the same row objects, so flags set on rows reach
            // BPTransferedMeasurements.
            if (BPTransferedMeasurements != null && BPTransferedMeasurements.Count > 0)
            {
                List<AllUsersBloodPresureTransferedData> tmp = new List<AllUsersBloodPresureTransferedData>();
                foreach (AllUsersBloodPresureTransferedData data in BPTransferedMeasurements)
                    tmp.Add(data);
                dgDataArea.ItemsSource = tmp;
            }
        }

        /// <summary>
        /// Saves the measurements.
        /// </summary>
        /// <returns>
        /// Int32 type Result 
        /// </returns>
        private int SaveBPMeasurements()
        {
            int result = 0;
            // The grid's current rows, the same objects the user ticked.
            List<AllUsersBloodPresureTransferedData> items = this.Dispatcher.Invoke(new Func<object>(() => dgDataArea.ItemsSource)) as List<AllUsersBloodPresureTransferedData>;
            // All rows with disabled checkboxes, or no rows at all, give -2, just as in
            // SaveScaleMeasurements.
            int noCheckedCheckBox = (from d in items
                                     where ((!d.IsCheckBoxEnabled))
                                     select d).ToList().Count;
            if (noCheckedCheckBox != items.ToList().Count)
            {
                // Ticked rows only. None ticked gives -1.
                BPTransferedMeasurementsToSave = (from d in items
                                                  where d.IsChecked == true
                                                  select d)
                                                  .ToList();
                // Each checked user's readings are inserted in turn. A failed insert is the
                // result reported, and it stays 0 when every checked batch is empty.
                if (BPTransferedMeasurementsToSave != null && BPTransferedMeasurementsToSave.Count > 0)
                {
                    bool insertFailed = false;
                    foreach (AllUsersBloodPresureTransferedData bpTransferedData in BPTransferedMeasurementsToSave)
                    {
                        if (bpTransferedData.BPMeasurements != null && bpTransferedData.BPMeasurements.Count > 0)
                        {
                            // A new service is made for each user's insert.
                            measurementService = new MeasurementsService();
                            // Unlike the scale insert, only the readings are passed. A return
                            // below 1 counts as a failure.
                            result = measurementService.InsertMeasurements(bpTransferedData.BPMeasurements);
                            insertFailed |= result < 1;
                        }
                    }
                    if (insertFailed)
                        result = 0;
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                result = -2;
            }
            // Same result codes as SaveScaleMeasurements.
            return result;
        }

        /// <summary>
        /// Shows the result.
        /// </summary>
        /// <param name="result">The result.</param>
        private void ShowResult(int result)
        {
            // The busy indicator is hidden for every code before any message appears.
            App.ShowHideBusyIndicator(false);

            if (result >= 1)
            {
                App.ShowOkMsg(Application.Current.Resources["SaveMeasurementMessage1"].ToString());
                // Setting DialogResult to true closes the dialog, and Closing then skips its own
                // OnInsert, so the owner hears of this save once, through the call below.
                DialogResult = true;
                this.Cursor = Cursors.Arrow;
                if (OnInsert != null)
                    OnInsert(null, null);
            }
            else if (result == 0)
            {
                // An insert failed, or every ticked row had no readings. The dialog stays open so
                // the save can be tried again.
                this.Cursor = Cursors.Arrow;
                App.ShowWarningMsg(Application.Current.Resources["WarningMessage"].ToString());
            }
            else if (result == -1)
            {
                // Nothing was ticked.
                this.Cursor = Cursors.Arrow;
                App.ShowWarningMsg(Application.Current.Resources["NoDataToSaved"].ToString());
            }
            else if (result == -2)
            {
                // Every row's checkbox was disabled, which is reported as already saved. Any other
                // negative value shows no message.
                this.Cursor = Cursors.Arrow;
                App.ShowOkMsg(Application.Current.Resources["DataAlreadySaved"].ToString());
            }
        }
    }
}
