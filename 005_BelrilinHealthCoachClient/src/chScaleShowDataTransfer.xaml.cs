/*
 * Shows the scale measurements read from a device in a grid, compares the device's user details
 * with the current patient, and saves the list. The caller fills newScaleMeasurementList and
 * userDetail before showing the window, and the Loaded handler binds and checks them. Clicking
 * Save starts a BackgroundWorker: its DoWork reads the grid's list through the Dispatcher and
 * inserts it with ScaleMeasurementService, and the completion handler passes the count to
 * ShowResult. ShowResult reports the outcome, sets IsDataSaved and closes the window. Closing asks
 * for confirmation while the grid reports unsaved changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;

using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core.Enums;
using Telerik.Windows.Controls;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for chScaleShowDataTransfer.xaml
    /// </summary>
    public partial class chScaleShowDataTransfer : Window
    {
        /// <summary>
        /// Runs the insert off the UI thread; it is started in btnSave_Click and finishes in
        /// dataTransferWorker_RunWorkerCompleted.
        /// </summary>
        private BackgroundWorker dataTransferWorker;
        private ScaleMeasurementService scaleMeasurementService = null;
        public List<ScaleMeasurement> newScaleMeasurementList = null;
        public event RoutedEventHandler OnInsert;
        /// <summary>
        /// Read in the Loaded handler outside test mode and passed to InsertScaleMeasurement, so it
        /// must be assigned before the window is shown.
        /// </summary>
        public UserDetailsFromDevice userDetail;
        /// <summary>
        /// Set by ShowResult after a successful insert, so the discard prompt in the Closing
        /// handler is skipped.
        /// </summary>
        public bool IsDataSaved = false;
        #region Constructor

        public chScaleShowDataTransfer()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            scaleMeasurementService = new ScaleMeasurementService();
            dataTransferWorker = new BackgroundWorker();
            dataTransferWorker.DoWork += new DoWorkEventHandler(dataTransferWorker_DoWork);
            dataTransferWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataTransferWorker_RunWorkerCompleted);
            Loaded += new RoutedEventHandler(chScaleShowDataTransfer_Loaded);
            Closing += new System.ComponentModel.CancelEventHandler(chScaleShowDataTransfer_Closing);
            // Points the shared App.busyIndicator at this window's indicator; the IsBusy check in
            // btnSave_Click reads it.
            App.busyIndicator = dataTransferBusyIndicator;
            // Gives ShowHideInfoMessage and BindDataToDataGrid a non-null empty list if the caller
            // assigns none.
            newScaleMeasurementList = new List<ScaleMeasurement>();          
        }


        #endregion

        #region Event Handling

        private void chScaleShowDataTransfer_Loaded(object sender, RoutedEventArgs e)
        {
            scaleDataGrid.gridOwner = GridOwner.DataTransfer;
            ShowHideInfoMessage();
            BindDataToDataGrid(newScaleMeasurementList);
            scaleDataGrid.ShowStressLevelForAdvanceUser();
            // Device user details are shown and compared only outside test mode; Birthday.Value
            // throws if the device sent no birthday.
            if (!GeneralDeclaration.testMode)
            {
                stkUserDetails.Visibility = Visibility.Visible;
                // A gender value of 1 is shown as male and any other value as female.
                txtblkGenderValue.Text = userDetail.Gender == 1 ? Application.Current.Resources["User_TB_Male"].ToString() : Application.Current.Resources["User_TB_Female"].ToString();
                txtblkBirthDateValue.Text = userDetail.Birthday.Value.ToShortDateString();
                txtblkHeightValue.Text = userDetail.Height.ToString();
                // Each field that differs from the current patient shows its own mismatch label.
                // The birthday comparison uses the full DateTime, including the time of day.
                if (userDetail.Gender != GeneralDeclaration.currentPatientDetails.Gender.Value)
                    txtblkGenderNotMatched.Visibility = Visibility.Visible;
                if ((userDetail.Height != GeneralDeclaration.currentPatientDetails.HeightCm))
                    txtblkHeightNotMatched.Visibility = Visibility.Visible;
                if (userDetail.Birthday !=  GeneralDeclaration.currentPatientDetails.DOB)
                    txtblkBirthDateNotMatched.Visibility = Visibility.Visible;
            }
            scaleDataGrid.dgTargetWeightColumn.Visibility = Visibility.Collapsed;
            scaleDataGrid.dgWaistCircumferenceCm.Visibility = Visibility.Collapsed;
            scaleDataGrid.dgHipCircumferenceCm.Visibility = Visibility.Collapsed;
            scaleDataGrid.dgWHR.Visibility = Visibility.Collapsed;
        }

        private void BindDataToDataGrid(List<ScaleMeasurement> scaleMeasurementList)
        {
            // Clearing ItemsSource first makes the grid reload even when the same list instance is
            // assigned again.
            scaleDataGrid.dgDataArea.ItemsSource = null;
            scaleDataGrid.dgDataArea.ItemsSource = scaleMeasurementList;
            scaleDataGrid.txtblkCount.Text = " " + scaleMeasurementList.Count;
        }

        private void chScaleShowDataTransfer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The prompt appears only for changes that have not been saved; answering No cancels
            // the close and answering Yes lets it proceed.
            if (scaleDataGrid.IsDataChanged && !IsDataSaved)
            {
                string message = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                string transfer = Application.Current.Resources["ShowDataTransfer_TT_TransferredDataFromDevice"].ToString();
                // The "[val]" placeholder is removed and "[val1]" becomes a line break.
                message = message.Replace("[val]", string.Empty);
                message = message.Replace("[val1]", "\n");
                bool decision = App.ShowYesNoMsg(message, String.Empty);
                if (!decision)
                {
                    e.Cancel = true;
                    return;
                }
            }
            e.Cancel = false;
        }

        private void dataTransferWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; the int count is boxed into e.Result for the completion
            // handler.
            e.Result = SaveScaleMeasurements();
        }

        private void dataTransferWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When the save throws, the busy indicator is hidden and the error handled here, and
            // ShowResult is not called.
            if (e.Error != null)
            {
                App.ShowHideBusyIndicator(false);
                this.Cursor = Cursors.Arrow;
                GeneralMethods.HandleError(e.Error);
                return;
            }
            // The Action<int> delegate unboxes e.Result back to the int count.
            Dispatcher.BeginInvoke(new Action<int>(ShowResult), e.Result);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The IsBusy guard keeps a second click from starting the worker while it is
                // running; calling RunWorkerAsync on a busy worker throws
                // InvalidOperationException.
                if (!App.busyIndicator.IsBusy)
                {
                    App.ShowHideBusyIndicator(true);
                    dataTransferWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
                this.Cursor = Cursors.Arrow;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        #endregion

        #region Helping Methods

        private void ShowHideInfoMessage()
        {
            // Future means dated after today, e.g. a record dated the 11th when today is the 10th;
            // past means dated before GeneralDeclaration.pastDate.
            var futureRecords = newScaleMeasurementList.Where(d => d.MeasurementDate.Date > DateTime.Now.Date).ToList();
            var pastRecords = newScaleMeasurementList.Where(d => d.MeasurementDate.Date < GeneralDeclaration.pastDate.Date).ToList();

            int futureRecordCount = futureRecords.Count;
            int pastRecordCount = pastRecords.Count;
            int totalCount = newScaleMeasurementList.Count;

            if (futureRecordCount > 0 || pastRecordCount > 0)
            {
                stkInfoMessage.Visibility = Visibility.Visible;
                // Only one message is shown: when both kinds exist, the future-date message takes
                // precedence and the past-date count is not displayed.
                if (futureRecordCount > 0)
                {
                    txtblkFurureRecords.Visibility = Visibility.Visible;
                    // "[val1]" becomes the future count and "[val2]" the total, e.g. 2 of 10
                    // records.
                    txtblkFurureRecords.Text = Application.Current.Resources["ShowDataTransfer_TB_FutureDateRecords"].ToString().Replace("[val1]", futureRecordCount.ToString()).Replace("[val2]", totalCount.ToString());
                }
                else if (pastRecordCount > 0)
                {
                    txtblkPastDateRecords.Visibility = Visibility.Visible;
                    txtblkPastDateRecords.Text = Application.Current.Resources["ShowDataTransfer_TB_PastDateRecords"].ToString().Replace("[pastdate]", GeneralDeclaration.pastDate.ToShortDateString()).Replace("[val1]", pastRecordCount.ToString()).Replace("[val2]", totalCount.ToString());
                }
            }
        }

        private int SaveScaleMeasurements()
        {
            int result = 0;
            // The worker thread cannot touch the grid, so its ItemsSource is read through
            // Dispatcher.Invoke. The grid's list, including any edits, replaces the field, and a
            // source that is not a List<ScaleMeasurement> becomes null and saves nothing.
            newScaleMeasurementList = this.Dispatcher.Invoke(new Func<object>(() => scaleDataGrid.dgDataArea.ItemsSource)) as List<ScaleMeasurement>;
            if (newScaleMeasurementList != null && newScaleMeasurementList.Count > 0)
            {
                scaleMeasurementService = new ScaleMeasurementService();
                // The inserted count is returned to the worker; ShowResult treats 1 or more as
                // success.
                result = scaleMeasurementService.InsertScaleMeasurement(newScaleMeasurementList, userDetail);
            }
            return result;
        }

        private void ShowResult(int result)
        {
            App.ShowHideBusyIndicator(false);

            // A result of 0, from an empty list or from nothing inserted, leads to the warning,
            // and the window stays open.
            if (result >= 1)
            {
                App.ShowOkMsg(Application.Current.Resources["SaveMeasurementMessage1"].ToString());
                // Set before DialogResult closes the window so the Closing handler does not ask
                // about discarding.
                IsDataSaved = true;

                // DialogResult is false even on success; callers learn of the save through
                // OnInsert or IsDataSaved.
                this.DialogResult = false;
                this.Cursor = Cursors.Arrow;

                // OnInsert is raised with a null sender and null arguments, and only if a handler
                // is attached.
                if (OnInsert != null)
                    OnInsert(null, null);
            }
            else
            {
                this.Cursor = Cursors.Arrow;
                App.ShowWarningMsg(Application.Current.Resources["WarningMessage"].ToString());                
            }
        }

        #endregion
    }
}
