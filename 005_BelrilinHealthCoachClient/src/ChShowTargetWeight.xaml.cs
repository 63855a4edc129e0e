/*
 * Shows the selected patient's target weights in a grid and lets the user add, edit, select all
 * and delete them. Each refresh goes through SearchTargetWeight. It shows the busy indicator and
 * runs GetTargetWeightValues on fillTargetWeightWorker. That method fetches the rows and computes
 * the durations, average daily change and display strings. The result then comes back to
 * UpdateTargetWeightgridSource on the dispatcher, which fills the grid and re-enables the buttons.
 * Deleting stores the checked ids in targetWeightsToDelete, runs the service call on
 * deleteTargetWeightWorker, reports the count and refreshes. IsListUpdated records adds and
 * deletes so that closing the window can raise OnUpdate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Service;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ChShowTargetWeight.xaml
    /// </summary>
    public partial class chShowTargetWeight : Window
    {

        /// <summary>
        /// Set to true after a delete completes or the add dialog reports an insert; Window_Closing
        /// reads it to decide whether to raise OnUpdate.
        /// </summary>
        private bool IsListUpdated = false;

        #region Custom Events 

        /// <summary>
        /// Raised once on closing, with null sender and null arguments, and only if the list
        /// changed while the window was open.
        /// </summary>
        public event RoutedEventHandler OnUpdate;

        #endregion

        BackgroundWorker fillTargetWeightWorker;
        BackgroundWorker deleteTargetWeightWorker;
        ScaleMeasurementService targetWeightService;
        chAddEditTargetWeight addTargetWeight;
        /// <summary>
        /// Row currently selected in the grid; it is null until a row is selected, and double-click
        /// editing uses it.
        /// </summary>
        UserTargetWeight targetWeight;
        chAddEditTargetWeight editData;
        /// <summary>
        /// Ids of the checked rows, filled by the delete click handler before the worker starts;
        /// DoWork sends them to the service and the completion handler uses their count to pick the
        /// singular or plural message.
        /// </summary>
        List<int> targetWeightsToDelete;

        public chShowTargetWeight()
        {
            InitializeComponent();
            // Makes the main window the owner of this window.
            this.Owner = Application.Current.MainWindow;
            this.Loaded += new RoutedEventHandler(chShowTargetWeight_Loaded);

            fillTargetWeightWorker = new BackgroundWorker();
            fillTargetWeightWorker.DoWork += new DoWorkEventHandler(fillTargetWeightWorker_DoWork);
            fillTargetWeightWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fillTargetWeightWorker_RunWorkerCompleted);

            deleteTargetWeightWorker = new BackgroundWorker();
            deleteTargetWeightWorker.DoWork += new DoWorkEventHandler(deleteTargetWeightWorker_DoWork);
            deleteTargetWeightWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(deleteTargetWeightWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Update UI after user targets delete.
        /// </summary>
        private void deleteTargetWeightWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Hides the busy indicator before anything else, so the SearchTargetWeight call below
            // passes its IsBusy check and actually reloads.
            App.ShowHideBusyIndicator(false);
            if (e.Error != null)
                GeneralMethods.HandleError(e.Error);
            else if (targetWeightsToDelete.Count == 1)
                App.ShowOkMsg(e.Result + " " + Application.Current.Resources["SingleMeasurementDelete"].ToString());
            else
                App.ShowOkMsg(e.Result + " " + Application.Current.Resources["MultipleMeasurementDelete"].ToString());

            // The grid is reloaded on both success and error, so it always shows what the service
            // now holds.
            SearchTargetWeight();
            IsListUpdated = true;
        }

        /// <summary>
        /// delete user target weights method.
        /// </summary>
        private void deleteTargetWeightWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs the service call on the worker thread under the application's startup culture
            // rather than the thread's default culture.
            Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
            targetWeightService = new ScaleMeasurementService();
            // The service's return value is turned into text here and placed in front of the
            // delete message, for example "3 " followed by the plural resource text.
            e.Result = targetWeightService.DeleteUsertargetWeightList(targetWeightsToDelete).ToString();
        }

        /// <summary>
        /// Window load event.
        /// </summary>
        private void chShowTargetWeight_Loaded(object sender, RoutedEventArgs e)
        {
            // Set headers based on scale type. 
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, Core.Enums.Unit.Imperial.ToString()))
            {
                // Imperial headers label the average column in ounces, matching the pound
                // difference times 16 that GetTargetWeightValues computes.
                dgCurrentWeight.Header = Application.Current.Resources["ShowTargetWeight_HDR_CurrentWeightPound"].ToString();
                dgTargetWeightColumn.Header = Application.Current.Resources["ShowTargetWeight_HDR_TergetWeightPound"].ToString();
                dgAverageWeight.Header = Application.Current.Resources["ShowTargetWeight_HDR_AverageWeightOunces"].ToString();
            }
            else
            {
                // Metric headers label the average column in grams, matching the kilogram
                // difference times 1000.
                dgCurrentWeight.Header = Application.Current.Resources["ShowTargetWeight_HDR_CurrentWeightKg"].ToString();
                dgTargetWeightColumn.Header = Application.Current.Resources["ShowTargetWeight_HDR_TergetWeightKg"].ToString();
                dgAverageWeight.Header = Application.Current.Resources["ShowTargetWeight_HDR_AverageWeightGm"].ToString();
            }

            SearchTargetWeight();
        }

        /// <summary>
        /// Window closing event.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The null check skips the call when no owner subscribed to OnUpdate.
            if (IsListUpdated == true && OnUpdate != null)
                OnUpdate(null, null);            
        }

        /// <summary>
        /// Check all the targets in the grid
        /// </summary>
        private void chkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            // The cast gives null when the grid holds no list, for example after an empty load; in
            // that case nothing is changed.
            List<UserTargetWeight> lstWeights = dgTargetWeight.ItemsSource as List<UserTargetWeight>;
            List<UserTargetWeight> lstWeightsFilter = new List<UserTargetWeight>();
            UserTargetWeight objWeight = null;

            if (lstWeights != null)
            {
                foreach (UserTargetWeight weight in lstWeights)
                {
                    objWeight = new UserTargetWeight();
                    weight.IsChecked = true;
                    objWeight = weight;
                    lstWeightsFilter.Add(objWeight);
                }

                // Clearing ItemsSource before assigning the new list makes the grid rebind, so the
                // changed checkboxes are redrawn.
                dgTargetWeight.ItemsSource = null;
                dgTargetWeight.ItemsSource = lstWeightsFilter;

            }
        }

        /// <summary>
        /// Uncheck all the Targets in the grid.
        /// </summary>
        private void chkSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirrors chkSelectAll_Checked, but clears IsChecked on every row and rebinds the grid
            // in the same way.
            List<UserTargetWeight> lstWeights = dgTargetWeight.ItemsSource as List<UserTargetWeight>;
            List<UserTargetWeight> lstWeightsFilter = new List<UserTargetWeight>();
            UserTargetWeight objWeight = null;

            if (lstWeights != null)
            {
                foreach (UserTargetWeight weight in lstWeights)
                {
                    objWeight = new UserTargetWeight();
                    weight.IsChecked = false;
                    objWeight = weight;
                    lstWeightsFilter.Add(objWeight);
                }

                dgTargetWeight.ItemsSource = null;
                dgTargetWeight.ItemsSource = lstWeightsFilter;
            }
        }

        /// <summary>
        /// Mouse enter event.
        /// </summary>
        private void imgDelete_MouseEnter(object sender, MouseEventArgs e)
        {
            // Shows the hand cursor while the pointer is over the delete image;
            // imgDelete_MouseLeave restores the arrow.
            Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Mouse leave event.
        /// </summary>
        private void imgDelete_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Delete selected user target weight.
        /// </summary>
        private void imgDelete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {

                // A null result means no rows are loaded, so the outer else shows the "nothing to
                // delete" warning.
                List<UserTargetWeight> lstWeight = dgTargetWeight.ItemsSource as List<UserTargetWeight>;
                if (lstWeight != null)
                {                    
                    // Only rows with IsChecked true are deleted; the highlighted grid selection
                    // has no effect here.
                    targetWeightsToDelete = lstWeight.Where(data => data.IsChecked == true).Select(data => data.TargetWeightId).ToList();

                    // When nothing is checked, a warning is shown and no worker starts.
                    if (targetWeightsToDelete.Count < 1)
                    {
                        App.ShowWarningMsg(Application.Current.Resources["SelectTargetWeightWarning"].ToString());                        
                    }
                    else
                    {
                        bool isConfirmed = App.ShowYesNoMsg(Application.Current.Resources["ConfirmTargetWeightDelete"].ToString(), "");

                        if (isConfirmed == true)
                        {
                            // The busy indicator shown here is hidden again in
                            // deleteTargetWeightWorker_RunWorkerCompleted.
                            App.ShowHideBusyIndicator(true);
                            deleteTargetWeightWorker.RunWorkerAsync();
                        }
                    }
                }
                else
                {
                    App.ShowWarningMsg(Application.Current.Resources["NoTargetWeightFoundToDelete"].ToString());
                }

                // Puts the cursor back to the arrow after whichever branch ran, undoing the hand
                // cursor set on mouse enter.
                Cursor = Cursors.Arrow;
            }
            catch (Exception exp)
            {
                GeneralMethods.HandleError(exp);
            }
        }

        /// <summary>
        /// open add target weight dialog.
        /// </summary>
        private void imgAdd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The add dialog gets a new entity flagged for add mode, and its OnInsert event is
            // wired so that a save here reloads the grid and marks the list as changed.
            addTargetWeight = new chAddEditTargetWeight();
            addTargetWeight.targetWeight = new UserTargetWeight();
            addTargetWeight.targetWeight.IsAddMode = true;
            addTargetWeight.OnInsert += new RoutedEventHandler(addTargetWeight_OnInsert);
            // ShowDialog blocks until the add dialog closes; the refresh happens only through
            // OnInsert.
            addTargetWeight.ShowDialog();
        }

        /// <summary>
        /// refresh grid.
        /// </summary>
        private void addTargetWeight_OnInsert(object sender, RoutedEventArgs e)
        {
            SearchTargetWeight();
            IsListUpdated = true;
        }

        /// <summary>
        /// edit click event (mouse double click).
        /// </summary>
        private void dgDataArea_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // When no row is selected, or the selection was cleared by a rebind, double-click does
            // nothing.
            if (targetWeight != null)
            {
                editData = new chAddEditTargetWeight();
                // The grid's own row object is passed to the dialog with IsAddMode false, so the
                // dialog works in edit mode on that instance.
                targetWeight.IsAddMode = false;
                editData.targetWeight = targetWeight;
                editData.ShowDialog();
                // The grid is reloaded after the edit dialog closes, whatever the dialog's result,
                // but IsListUpdated is not set here.
                SearchTargetWeight();
            }
        }

        private void dgTargetWeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The as cast gives null when the selection is cleared, for example when
                // ItemsSource is set to null.
                targetWeight = dgTargetWeight.SelectedItem as UserTargetWeight;
                GeneralDeclaration.isGridSelectionChange = true;
            }
            catch (Exception exp)
            {
                GeneralMethods.HandleError(exp);
            }
          
        }

        private void fillTargetWeightWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Uses the same startup culture as the delete worker, so the short date strings
                // below are formatted in that culture.
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                // If loading throws, the error is handled here and e.Result stays null; the grid
                // then shows its empty state.
                e.Result = GetTargetWeightValues();
            }
            catch (Exception exp)
            {
                GeneralMethods.HandleError(exp);
            }
        }

        private void fillTargetWeightWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Queues the grid update on the window's dispatcher and passes the list, which is
                // null when no rows were found or loading failed.
                Dispatcher.BeginInvoke(new Action<List<UserTargetWeight>>(UpdateTargetWeightgridSource), e.Result);
            }
            catch (Exception exp)
            {
                GeneralMethods.HandleError(exp);
            }
        }

        /// <summary>
        /// call backgnd worker to populate grid.
        /// </summary>
        public void SearchTargetWeight()
        {
            // A reload is skipped while the busy indicator is shown, which also keeps
            // RunWorkerAsync from being called on a worker that is still running.
            if (!App.busyIndicator.IsBusy)
            {
                App.busyIndicator.BusyContent = Application.Current.Resources["BusyIndicator_Loading"];
                App.ShowHideBusyIndicator(true);
                // Add and delete stay disabled until UpdateTargetWeightgridSource re-enables them
                // at the end of the load.
                imgAdd.IsEnabled = false;
                imgDelete.IsEnabled = false;
                fillTargetWeightWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Get target weight values with calculated data.
        /// </summary>
        public List<UserTargetWeight> GetTargetWeightValues()
        {
            List<UserTargetWeight> lstWeight = new List<UserTargetWeight>();
            ScaleMeasurementService objWeight = new ScaleMeasurementService();
            // Loads the targets for the patient currently selected in GeneralDeclaration.
            lstWeight = objWeight.GetUsertargetWeightByPatientId(GeneralDeclaration.currentSelectedPatientId);

            // Returns null rather than an empty list when the service finds nothing; the caller
            // treats both the same way.
            if (lstWeight != null && lstWeight.Count > 0)
            {

                foreach (UserTargetWeight weight in lstWeight)
                {
                    weight.TargetStartDateString = weight.TargetStartDate.ToShortDateString();
                    weight.TargetDateString = weight.TargetDate.ToShortDateString();
                    weight.CreatedDateString = weight.CreatedDate == null ? string.Empty : weight.CreatedDate.Value.ToShortDateString();
                        

                    //Calculate weeks and days
                    // eg start date : 17-10-2010 end date : 19-10-2010 . It`s actually 3 days and not 2.
                    // program measures the date interval always starting with date 0:0:0:0.
                    // this means that if the end day is 19-10-2010 00:00:00 then the result is 2 days and not 3.
                    // therefore to show correct result , add a "+1".

                    DateTime targetEndDate = weight.TargetDate;
                    // Drops the time of day, so only calendar days count in the difference below.
                    targetEndDate = targetEndDate.Date;

                    // Counts both end dates, for example a start on the 1st and a target on the
                    // 15th give 14 + 1 = 15 days.
                    int days = (targetEndDate.Subtract(weight.TargetStartDate.Date).Days) + 1;
                    // Splits the day count into whole weeks and the days left over, for example 15
                    // days become 2 weeks and 1 day.
                    weight.Weeks = days / 7;
                    weight.Days = days % 7;

                    //Average Weight KG
                    weight.AverageWeightKg = ((weight.CurrentWeightKg - weight.TargetWeightKg) * 1000) / days;

                    //Average Weight Pound
                    weight.AverageWeightPound = ((weight.CurrentWeightPound - weight.TargetWeightPound) * 16) / days;

                    // Get value in user preffered unit.
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, Core.Enums.Unit.Imperial.ToString()))
                    {
                        // The averages are the daily change toward the target; for example 176 lb
                        // down to 172 lb over 16 days gives (4 × 16) / 16 = 4 ounces per day,
                        // formatted with two decimals.
                        weight.CurrentWeightDisplayString = weight.CurrentWeightPound.ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                        weight.TargetWeightDisplayString = weight.TargetWeightPound.ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                        weight.AverageWeightDisplayString = weight.AverageWeightPound.ToString("N2", GeneralDeclaration.CurrentAppCultureInfo);
                    }
                    else
                    {
                        // Metric example: 80 kg down to 78 kg over 20 days gives (2 × 1000) / 20 =
                        // 100 grams per day; the weights use one decimal and the average two.
                        weight.CurrentWeightDisplayString = weight.CurrentWeightKg.ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                        weight.TargetWeightDisplayString = weight.TargetWeightKg.ToString("N1", GeneralDeclaration.CurrentAppCultureInfo);
                        weight.AverageWeightDisplayString = weight.AverageWeightKg.ToString("N2", GeneralDeclaration.CurrentAppCultureInfo);
                    }

                    // Every freshly loaded row starts unchecked, so earlier checkbox choices do
                    // not carry over a reload.
                    weight.IsChecked = false;
                }             

                return lstWeight;
            }
            else
                return null;
        }

        /// <summary>
        /// update grid.
        /// </summary>
        public void UpdateTargetWeightgridSource(List<UserTargetWeight> targetWeights)
        {
            // The grid is cleared first, so a failed or empty load never leaves old rows on
            // screen.
            dgTargetWeight.ItemsSource = null;
            if (targetWeights != null && targetWeights.Count > 0)
            {
                // The grid and count are shown only when there are rows; otherwise lblMsg is shown
                // in their place.
                dgTargetWeight.Visibility = Visibility.Visible;
                txtblkCount.Visibility = Visibility.Visible;
                txtblkTargetWeightCount.Visibility = Visibility.Visible;
                lblMsg.Visibility = Visibility.Collapsed;                
                dgTargetWeight.ItemsSource = targetWeights;
                txtblkCount.Text = targetWeights.Count.ToString();
            }
            else
            {
                dgTargetWeight.Visibility = Visibility.Collapsed;
                txtblkCount.Visibility = Visibility.Collapsed;
                txtblkTargetWeightCount.Visibility = Visibility.Collapsed;
                lblMsg.Visibility = Visibility.Visible;
                txtblkCount.Text = "0";
            }
            // Runs on both branches and ends the busy state that SearchTargetWeight began.
            App.ShowHideBusyIndicator(false);
            imgAdd.IsEnabled = true;
            imgDelete.IsEnabled = true;
        }

    }
}
