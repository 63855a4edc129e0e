/*
 * Shows blood-pressure measurements passed in through newMeasurementList in a grid, flags records
 * dated in the future or before a configured past date, and saves the grid's rows when Save is
 * clicked. Saving runs SaveMeasurements on a BackgroundWorker. It fetches the grid's ItemsSource
 * back through the dispatcher and hands it to MeasurementsService. The completion handler then
 * queues ShowResult on the UI thread, which reports the counts, closes the window and raises
 * OnInsert. While the window is open, App.busyIndicator points to this window's own indicator, and
 * the closing handler hands it back and may ask before discarding unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core.Entity;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Linq;
using Belrilin.HealthCoach.Core;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Data;

namespace Belrilin.HealthCoach.Client
{
    public partial class chBPShowDataTransfer : Window
    {
        /// <summary>
        /// Created anew inside SaveMeasurements, on the worker thread, for each save.
        /// </summary>
        MeasurementsService measurementService;
        /// <summary>
        /// contains all records
        /// </summary>
        public List<Measurements> newMeasurementList;

        /// <summary>
        /// Raised from ShowResult with a null sender and null args once at least one record has
        /// been stored.
        /// </summary>
        public event RoutedEventHandler OnInsert;
        /// <summary>
        /// Nothing in this class sets it to true, so the caller decides whether the discard prompt
        /// can ever appear.
        /// </summary>
        public bool IsDataTransferedFromBM70 = false;
        /// <summary>
        /// Marks that ShowResult completed a save; once it is true, the Closing handler no longer
        /// prompts.
        /// </summary>
        bool IsDataSaved = false;
        /// <summary>
        /// Contains Record to be inserted in database
        /// </summary>
        public List<Measurements> measurementsToInsert;
        /// <summary>
        /// Created in the constructor, so Save can start it as soon as the window exists; it is
        /// started from a button click, so its completion event runs back on the UI thread.
        /// </summary>
        BackgroundWorker dataTransferWorker;
        /// <summary>
        /// Constructor to initialize the component
        /// </summary>
        public chBPShowDataTransfer()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            dataTransferWorker = new BackgroundWorker();
            dataTransferWorker.DoWork += new DoWorkEventHandler(dataTransferWorker_DoWork);
            dataTransferWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataTransferWorker_RunWorkerCompleted);
            Loaded += new RoutedEventHandler(chShowDataTransfer_Loaded);
            Closing += new System.ComponentModel.CancelEventHandler(chBPShowDataTransfer_Closing);
        }

        /// <summary>
        /// Called when right window is loaded
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void chShowDataTransfer_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Publishes this window through App.chBPDataTransfer so other code can reach it.
                if (sender != null)
                    App.chBPDataTransfer = sender as chBPShowDataTransfer;

                BPDataGrid.gridOwner = Core.Enums.GridOwner.DataTransfer;

                // Both the info message and the binding read newMeasurementList, so it must
                // already be set at this point.
                ShowHideInfoMessage();
                BindDataToDataGrid(newMeasurementList);
                // From here on, App.ShowHideBusyIndicator drives this window's indicator instead
                // of the main window's.
                App.busyIndicator = dataTransferBusyIndicator;

            }
            catch (Exception exp)
            {
                GeneralMethods.HandleError(exp);
            }
        }

        /// <summary>
        /// when OK button/Close (X) is click before savebehabior to ask for confirmation if records are not saved
        /// </summary>      
        private void chBPShowDataTransfer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            App.busyIndicator = App.mainWindow.busyIndicator;
            // Prompts only when all three conditions hold: the grid reports an edit, nothing has
            // been saved yet, and the caller set IsDataTransferedFromBM70. Otherwise the close
            // goes ahead.
            if (BPDataGrid.IsAnyRecordModified && IsDataSaved == false && IsDataTransferedFromBM70 == true)
            {
                string pageChangesDiscardMeasurements = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                string transferFromDeviceForBM70 = Application.Current.Resources["ShowDataTransfer_TT_TransferredDataFromDevice"].ToString();
                // Fills the discard text's placeholders: [val] is removed and [val1] becomes a
                // line break.
                pageChangesDiscardMeasurements = pageChangesDiscardMeasurements.Replace("[val]", string.Empty);
                pageChangesDiscardMeasurements = pageChangesDiscardMeasurements.Replace("[val1]", "\n");

                bool result= App.ShowYesNoMsg(pageChangesDiscardMeasurements, "");
                // A No answer cancels the close and keeps the window open with its edits.
                if (result==false)
                {
                    e.Cancel = true;
                    return;
                }
            }
            e.Cancel = false;
        }

        /// <summary>
        /// Called when Save button is clicked to save records in memory
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The busy indicator acts as a guard: a second click during a save does nothing,
                // so RunWorkerAsync is never called on a worker that is still running, which would
                // throw InvalidOperationException.
                if (!App.busyIndicator.IsBusy)
                {
                    App.ShowHideBusyIndicator(true);
                    dataTransferWorker.RunWorkerAsync();
                }
            }
            catch (Exception exp)
            {
                GeneralMethods.HandleError(exp);
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Called when CANCEL button is clicked to close record screen
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog, which runs the Closing handler and may still
            // ask before edits are discarded.
            this.DialogResult = false;
        }

        private void dataTransferWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread; SaveMeasurements reads the grid's ItemsSource through the
            // dispatcher.
            e.Result = SaveMeasurements();
        }

        private void dataTransferWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reading e.Result after a failure would rethrow the exception, so the error is
            // handled here and the method returns with the indicator hidden.
            if (e.Error != null)
            {
                App.ShowHideBusyIndicator(false);
                GeneralMethods.HandleError(e.Error);
                return;
            }
            // Hands the int returned by SaveMeasurements to ShowResult, queued on the window's
            // dispatcher.
            this.Dispatcher.BeginInvoke(new Action<int>(ShowResult), e.Result);
        }
        /// <summary>
        /// Shows/Hide Info message based on future date records
        /// </summary>
        private void ShowHideInfoMessage()
        {
            // A record counts as future when its date is after today, or when it is today and its
            // time of day is later than now. At 10:00, for example, today 11:30 and tomorrow 08:00
            // count, but today 09:00 does not.
            int dataTransferedMeasurementsCount = newMeasurementList.Where(d => d.MeasurementDate.Value.Date > DateTime.Now.Date
                              || (d.MeasurementDate.Value.Date >= DateTime.Now.Date && d.MeasurementTime.Value.TimeOfDay > DateTime.Now.TimeOfDay)).ToList().Count;

            // Records dated strictly before GeneralDeclaration.pastDate are counted separately.
            int pastDateCount = newMeasurementList.Where(d => d.MeasurementDate.Value.Date < (GeneralDeclaration.pastDate.Date)).ToList().Count;
            int allRecordsCount = newMeasurementList.Count;

            if (dataTransferedMeasurementsCount > 0 || pastDateCount > 0)
            {
                stkInfoMessage.Visibility = Visibility.Visible;
                // Only one text is filled in. Future records take precedence, so the past-date
                // text shows only when there are no future ones.
                if (dataTransferedMeasurementsCount > 0)
                {
                    txtblkFurureRecords.Visibility = Visibility.Visible;
                    txtblkFurureRecords.Text = Application.Current.Resources["ShowDataTransfer_TB_FutureDateRecords"].ToString().Replace("[val1]", dataTransferedMeasurementsCount.ToString()).Replace("[val2]", allRecordsCount.ToString());

                }
                else if (pastDateCount > 0)
                {
                    txtblkPastDateRecords.Visibility = Visibility.Visible;
                    txtblkPastDateRecords.Text = Application.Current.Resources["ShowDataTransfer_TB_PastDateRecords"].ToString().Replace("[pastdate]", GeneralDeclaration.pastDate.ToShortDateString()).Replace("[val1]", pastDateCount.ToString()).Replace("[val2]", allRecordsCount.ToString());
                }
            }
        }


        /// <summary>
        /// Binds All the grid fields with list of measurement object
        /// </summary>
        /// <param name="BPMeasurementList">List of measurement objects which contains all grid value</param>
        private void BindDataToDataGrid(List<Measurements> BPMeasurementList)
        {
            // Clearing ItemsSource first makes the grid rebind even when the same list instance is
            // assigned again.
            BPDataGrid.dgDataArea.ItemsSource = null;
            BPDataGrid.dgDataArea.ItemsSource = BPMeasurementList;

            // The count shown is that of the list passed in, not of any later grid contents.
            BPDataGrid.txtblkCount.Text = " " + BPMeasurementList.Count;

            if (GeneralDeclaration.IsRestIndicatorShow == true)
            {
                BPDataGrid.dgRestIndicator.Visibility = Visibility.Visible;
            }
            else
            {
                BPDataGrid.dgRestIndicator.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        ///  Called to save all records (New and modified)
        /// </summary>        
        private int SaveMeasurements()
        {
            int result = 0;
            // With no transferred records, nothing is read or inserted and 0 is returned, which
            // ShowResult turns into the warning.
            if (newMeasurementList != null && newMeasurementList.Count > 0)
            {
                measurementService = new MeasurementsService();
                measurementsToInsert = new List<Measurements>();
                // The grid belongs to the UI thread, so its ItemsSource is fetched synchronously
                // through the dispatcher. What is saved is therefore exactly what the grid is
                // bound to. If the source is not a List<Measurements>, the cast gives null and
                // nothing is inserted.
                measurementsToInsert = this.Dispatcher.Invoke(new Func<object>(() => BPDataGrid.dgDataArea.ItemsSource)) as List<Measurements>;

                if (measurementsToInsert != null && measurementsToInsert.Count > 0)
                    result = measurementService.InsertMeasurements(measurementsToInsert);
                
            }
            return result;
        }

        /// <summary>
        /// Shows the status for records that are successfully added
        /// </summary>
        /// <param name="result">status for records that are added</param>
        private void ShowResult(int result)
        {
            App.ShowHideBusyIndicator(false);
            // A result of 0, meaning nothing was sent or nothing was stored, leads to the warning
            // branch.
            if (result >= 1)
            {
                // A result larger than the list size gets the plain success text. Otherwise the
                // composed text gives the counts: 10 rows and a result of 8 fill VALUE1 with 10,
                // VALUE2 with 2 and VALUE3 with 8.
                if (measurementsToInsert.Count < result)
                {
                    App.ShowOkMsg(Application.Current.Resources["SaveMeasurementMessage1"].ToString());
                }
                else // Reports how many of the records were saved
                {
                    string SaveMeasurementMessage = Application.Current.Resources["SaveMeasurementMessage1"] + "\n\n"
                                                    + Application.Current.Resources["SaveMeasurementMessage2"] + "\n"
                                                    + Application.Current.Resources["SaveMeasurementMessage3"] + "\n"
                                                    + Application.Current.Resources["SaveMeasurementMessage4"];
                    SaveMeasurementMessage = SaveMeasurementMessage.Replace("[VALUE1]", Convert.ToString(measurementsToInsert.Count));
                    SaveMeasurementMessage = SaveMeasurementMessage.Replace("[VALUE2]", Convert.ToString(measurementsToInsert.Count - result));
                    SaveMeasurementMessage = SaveMeasurementMessage.Replace("[VALUE3]", Convert.ToString(result));
                    App.ShowOkMsg(SaveMeasurementMessage);
                }
                // Must be set before DialogResult, because that assignment closes the window and
                // runs the Closing handler, which checks this flag.
                IsDataSaved = true;
                DialogResult = false;
                Cursor = Cursors.Arrow;
                OnInsert(null, null);
            }
            else
            {
                Cursor = Cursors.Arrow;
                App.ShowWarningMsg(Application.Current.Resources["WarningMessage"].ToString());
            }
            App.ShowHideBusyIndicator(false);
        }
    }
}
