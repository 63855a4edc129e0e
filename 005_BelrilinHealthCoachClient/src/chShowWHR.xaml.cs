/*
 * Shows the current patient's waist-to-hip measurements in a grid and lets the user add, edit,
 * check and delete them. Loading runs GetWHRValues on a background worker, and the completion
 * handler hands the list to UpdateWHRgridSource on the UI dispatcher. Deleting collects the
 * checked ids into the shared whrToDelete field, then a second worker removes them and refreshes
 * the grid. A completed insert or delete sets IsListUpdated, and closing the window then raises
 * OnUpdate so listeners can refresh.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.ComponentModel;

using Belrilin.HealthCoach.Client;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;

namespace Belrilin.HealthCoach.Client
{
    public partial class chShowWHR
    {
        /// <summary>
        /// Raised from Window_Closing, with null sender and arguments, only when IsListUpdated is
        /// true.
        /// </summary>
        public event RoutedEventHandler OnUpdate;
        /// <summary>
        /// Set after a delete completes or the add dialog reports an insert, and never reset while
        /// the window is open.
        /// </summary>
        private bool IsListUpdated = false;
        private chAddEditWHR addWHR;
        private BackgroundWorker fillTargetWeightWorker;
        private BackgroundWorker deleteTargetWeightWorker;
        private ScaleMeasurementService WHRService = null;
        /// <summary>
        /// Row currently selected in the grid, used by double-click editing; null when nothing is
        /// selected.
        /// </summary>
        private UserWHRManagement userWHRManagement = null;
        #region Constructor

        public chShowWHR()
        {
            InitializeComponent();

            // Any exception from assigning the owner is swallowed, so the window still opens, just
            // without an owner.
            try
            {
                Owner = Application.Current.MainWindow;
            }
            catch (Exception) { }

            //Events
            Loaded += chShowWHR_Loaded;

            // Each worker is created once and reused, and BackgroundWorker.RunWorkerAsync throws
            // if that worker is still running, so callers must not start it twice.
            fillTargetWeightWorker = new BackgroundWorker();
            fillTargetWeightWorker.DoWork += fillTargetWeightWorker_DoWork;
            fillTargetWeightWorker.RunWorkerCompleted += fillTargetWeightWorker_RunWorkerCompleted;

            deleteTargetWeightWorker = new BackgroundWorker();
            deleteTargetWeightWorker.DoWork += deleteTargetWeightWorker_DoWork;
            deleteTargetWeightWorker.RunWorkerCompleted += deleteTargetWeightWorker_RunWorkerCompleted;
        }

        #endregion

        #region Form Events

        /// <summary>
        /// Loaded event of Show WHR Form
        /// </summary>
        private void chShowWHR_Loaded(object sender, RoutedEventArgs e)
        {
            // The load only starts here, so the column headers below are set before the data
            // arrives.
            SearchWHR();

            // Only the exact "Imperial" setting picks the inch header resources; any other value
            // uses the default keys. GetWHRValues runs the same test, so headers and cell units
            // agree.
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                dgWaistCircumference.Header = Application.Current.Resources["Scale_DG_WaistCircumferenceInch"].ToString();
                dgHipCircumference.Header = Application.Current.Resources["Scale_DG_HipCircumferenceInch"].ToString();
            }
            else
            {
                dgWaistCircumference.Header = Application.Current.Resources["Scale_DG_WaistCircumference"].ToString();
                dgHipCircumference.Header = Application.Current.Resources["Scale_DG_HipCircumference"].ToString();
            }
        }
        #endregion

        #region Window Events

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (IsListUpdated)
            {
                //Send Notification that data has been changed
                //and GoalAchived, Longst Goal and Current Goal
                //needs to be updated
                if (OnUpdate != null)
                    OnUpdate(null, null);
            }
        }

        #endregion

        #region Image Events

        /// <summary>
        /// Add icon is pressed
        /// </summary>
        private void imgAdd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A fresh dialog and entity in add mode is built on each click, and OnInsert triggers
            // the refresh once a record is saved.
            addWHR = new chAddEditWHR();
            addWHR.userWHRManagement = new UserWHRManagement();
            addWHR.userWHRManagement.IsAddMode = true;
            addWHR.OnInsert += addWHR_OnInsert;
            addWHR.ShowDialog();
        }

        private void imgDelete_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void imgDelete_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Filled on the UI thread before the delete worker starts, then read by that worker and by
        /// its completion handler.
        /// </summary>
        List<int> whrToDelete;
        /// <summary>
        /// Delete button is clicked
        /// </summary>
        private void imgDelete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The cast yields null when nothing is bound, because UpdateWHRgridSource leaves
                // ItemsSource null for an empty result.
                List<UserWHRManagement> userWHRs = dgWHR.ItemsSource as List<UserWHRManagement>;

                if (userWHRs != null)
                {
                    whrToDelete = (from data in userWHRs
                                   where data.IsChecked == true
                                   select data.UserWHRId
                                ).ToList();

                    // With no checked rows only a warning is shown, and the worker never starts.
                    if (whrToDelete.Count < 1)
                        App.ShowWarningMsg(Application.Current.Resources["SelectWHRWarning"].ToString());
                    else
                    {
                        bool isConfirm = App.ShowYesNoMsg(Application.Current.Resources["ConfirmWHRDelete"].ToString(), "");

                        if (isConfirm)
                        {
                            // The busy indicator is hidden again in
                            // deleteTargetWeightWorker_RunWorkerCompleted.
                            App.ShowHideBusyIndicator(true);
                            deleteTargetWeightWorker.RunWorkerAsync();
                        }
                    }
                }
                else
                    App.ShowWarningMsg(Application.Current.Resources["NoWHRFoundToDelete"].ToString());

                // The hover handler set the hand cursor, so it is put back to the arrow on every
                // branch that does not throw.
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception exception)
            {
                GeneralMethods.HandleError(exception);
            }
        }

        #endregion

        #region Grid Events

        private void dgWHR_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                userWHRManagement = this.dgWHR.SelectedItem as UserWHRManagement;             
                // Only sets the shared global flag; nothing in this window reads it.
                GeneralDeclaration.isGridSelectionChange = true;

            }
            catch (Exception exception)
            {
                GeneralMethods.HandleError(exception);
            }
        }

        private void chkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            // Marks every bound row as checked in place, then rebinds a new list holding the same
            // objects so the grid redraws its checkboxes.
            List<UserWHRManagement> userWHRs = dgWHR.ItemsSource as List<UserWHRManagement>;

            List<UserWHRManagement> userWHRManagList = new List<UserWHRManagement>();
            UserWHRManagement userWHRManag = null;

            if (userWHRs != null)
            {
                foreach (var data in userWHRs)
                {
                    userWHRManag = new UserWHRManagement();
                    data.IsChecked = true;
                    userWHRManag = data;
                    userWHRManagList.Add(userWHRManag);
                }

                // Clearing before assigning forces the grid to rebuild its rows from the updated
                // objects.
                dgWHR.ItemsSource = null;
                dgWHR.ItemsSource = userWHRManagList;
            }
        }

        private void chkSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirror of the select-all handler: clears IsChecked on every row, then rebinds.
            List<UserWHRManagement> userWHRs = dgWHR.ItemsSource as List<UserWHRManagement>;

            List<UserWHRManagement> userWHRManagList = new List<UserWHRManagement>();
            UserWHRManagement userWHRManag = null;

            if (userWHRs != null)
            {
                foreach (var data in userWHRs)
                {
                    userWHRManag = new UserWHRManagement();
                    data.IsChecked = false;
                    userWHRManag = data;
                    userWHRManagList.Add(userWHRManag);
                }

                dgWHR.ItemsSource = null;
                dgWHR.ItemsSource = userWHRManagList;
            }
        }
        #endregion

        #region Grid Line Events

        /// <summary>
        /// Edits the selected entity directly in edit mode, then reloads after the modal dialog
        /// closes whether or not anything was saved; IsListUpdated is not set on this path.
        /// </summary>
        private void dgDataArea_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {          
            if(userWHRManagement != null)
            {
                addWHR = new chAddEditWHR();
                userWHRManagement.IsAddMode = false;
                addWHR.userWHRManagement = userWHRManagement;
                addWHR.ShowDialog();
                SearchWHR();
            }
         
        }
        #endregion

        #region Background Worker

        /// <summary>
        /// Background Task completed for Fetching User WHR values
        /// </summary>
        private void fillTargetWeightWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // DoWork catches its own exceptions, so e.Result is either the list or null, and a
                // null leads UpdateWHRgridSource to show the empty message.
                this.Dispatcher.BeginInvoke(new Action<List<UserWHRManagement>>(UpdateWHRgridSource), e.Result);
            }
            catch (Exception exception)
            {
                GeneralMethods.HandleError(exception);
            }
        }

        /// <summary>
        /// Background Task for Fetching User WHR values
        /// </summary>
        private void fillTargetWeightWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The worker thread takes the startup culture so that ToShortDateString in
                // GetWHRValues formats dates the same way as the UI.
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                e.Result = GetWHRValues();
            }
            catch (Exception exception)
            {
                GeneralMethods.HandleError(exception);
            }
        }

        /// <summary>
        /// Doing task for Deleting Selected WHR list
        /// </summary>
        private void deleteTargetWeightWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // No try block here, so any exception arrives as e.Error in the completion handler.
            Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
            WHRService = new ScaleMeasurementService();
            // Whatever DeleteUserWHRList returns is turned into text and put in front of the
            // message, e.g. "3" plus a space and the resource text.
            e.Result = WHRService.DeleteUserWHRList(whrToDelete).ToString();
        }

        /// <summary>
        /// Deleting Selected WHR List Task Completed
        /// </summary>
        private void deleteTargetWeightWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The indicator is hidden first so that the SearchWHR call below passes its busy check
            // and actually reloads.
            App.ShowHideBusyIndicator(false);

            // Even after an error the grid is reloaded and IsListUpdated is set.
            if (e.Error != null)
                GeneralMethods.HandleError(e.Error);
            else if (whrToDelete.Count == 1)
                App.ShowOkMsg(e.Result + " " + Application.Current.Resources["SingleMeasurementDelete"].ToString());
            else
                App.ShowOkMsg(e.Result + " " + Application.Current.Resources["MultipleMeasurementDelete"].ToString());

            SearchWHR();
            //Mark to Update Dashboard or not
            IsListUpdated = true;
        }

        #endregion
        #region Refresh and Fetch Data

        /// <summary>
        /// Refresh All WHR Records
        /// </summary>
        private void SearchWHR()
        {
            // A load is skipped silently while the global busy indicator is showing, which also
            // keeps fillTargetWeightWorker from being started twice.
            if (!App.busyIndicator.IsBusy)
            {
                App.busyIndicator.BusyContent = Application.Current.Resources["BusyIndicator_Loading"];
                App.ShowHideBusyIndicator(true);
                // Add and delete stay disabled until UpdateWHRgridSource re-enables them.
                imgAdd.IsEnabled = false;
                imgDelete.IsEnabled = false;
                fillTargetWeightWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Fetching all WHR Records
        /// </summary>
        public List<UserWHRManagement> GetWHRValues()
        {

            List<UserWHRManagement> targetWeights = new List<UserWHRManagement>();
            ScaleMeasurementService targetWeightService = new ScaleMeasurementService();
            // Records are fetched for whichever patient is selected globally at the moment the
            // worker runs.
            targetWeights = targetWeightService.GetUserWHRByPatientId(GeneralDeclaration.currentSelectedPatientId);

            if (targetWeights != null && targetWeights.Count > 0)
            {
                foreach (UserWHRManagement p in targetWeights)
                {
                    // The date uses the thread's culture, while the time uses the English culture
                    // with the configured time format.
                    p.MeasurementDateString = p.MeasurementDate.ToShortDateString();
                    p.MeasurementTimeString = p.MeasurementTime.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);

                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                    {
                        // "N0" rounds to a whole number with group separators, so 81.6 shows as
                        // "82".
                        p.HipCircumferenceDisplayString = p.HipCircumferenceInches.ToString("N0", GeneralDeclaration.CurrentAppCultureInfo);
                        p.WaistCircumferenceDisplayString = p.WaistCircumferenceInches.ToString("N0", GeneralDeclaration.CurrentAppCultureInfo);
                    }
                    else
                    {
                        p.HipCircumferenceDisplayString = p.HipCircumferenceCm.ToString("N0", GeneralDeclaration.CurrentAppCultureInfo);
                        p.WaistCircumferenceDisplayString = p.WaistCircumferenceCm.ToString("N0", GeneralDeclaration.CurrentAppCultureInfo);
                    }

                    // "N2" keeps two decimals, so a ratio of 0.8765 shows as "0.88", with the app
                    // culture's decimal separator.
                    p.WHRString = p.WHR.ToString("N2", GeneralDeclaration.CurrentAppCultureInfo);

                    // Rows always start unchecked after a reload, so earlier selections never
                    // carry over to a new delete.
                    p.IsChecked = false;
                }

                // A null or empty service result both return null, which callers treat as no data.
                return targetWeights;
            }

            else
                return null;
        }

        /// <summary>
        /// update user WHRs and check if any data is there to display
        /// </summary>
        public void UpdateWHRgridSource(List<UserWHRManagement> WHRs)
        {
            // Cleared first so that an empty result leaves nothing bound, which the delete and
            // select-all handlers detect through a null cast.
            dgWHR.ItemsSource = null;

            if (WHRs != null && WHRs.Count > 0)
            {
                dgWHR.Visibility = Visibility.Visible;
                stkCount.Visibility = Visibility.Visible;
                lblMsg.Visibility = Visibility.Collapsed;

                dgWHR.ItemsSource = WHRs;
                txtblkCount.Text = WHRs.Count.ToString();
            }
            else
            {
                dgWHR.Visibility = Visibility.Collapsed;
                stkCount.Visibility = Visibility.Collapsed;
                lblMsg.Visibility = Visibility.Visible;

                txtblkCount.Text = "0";
            }

            // The busy indicator is hidden only if it is still showing, so this is harmless when
            // it was already hidden.
            if (App.busyIndicator.IsBusy)
                App.ShowHideBusyIndicator(false);

            imgAdd.IsEnabled = true;
            imgDelete.IsEnabled = true;
        }

        void addWHR_OnInsert(object sender, RoutedEventArgs e)
        {
            // Reloads the grid after the add dialog reports a saved record and marks the list as
            // changed for OnUpdate on close.
            SearchWHR();

            //Mark to Update Dashboard or not
            IsListUpdated = true;
        }
        #endregion
    }
}
