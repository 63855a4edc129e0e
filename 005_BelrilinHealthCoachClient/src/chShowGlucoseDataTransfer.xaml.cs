/*
 * Shows glucose measurements passed in through newGlucoseMeasurementList in a grid for review and
 * editing, and stores them under the currently selected patient. The Loaded handler configures the
 * shared grid, binds the list and creates the BackgroundWorker, so saving depends on the window
 * having loaded. Edits made in the grid come back through OnGlucoseUpdate, which copies them onto
 * the matching record and binds a fresh list. saveMeasurements later reads whatever list the grid
 * is bound to. The save runs on the worker, and showResult then reports the counts on the UI
 * thread, closes the window and raises OnInsert.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;


namespace Belrilin.HealthCoach.Client
{
    public partial class chShowGlucoseDataTransfer : Window
    {
        #region Variables

        /// <summary>
        /// Created in the Loaded handler, not in the constructor.
        /// </summary>
        BackgroundWorker dataTransferWorker;
        /// <summary>
        /// Created anew inside saveMeasurements, on the worker thread, for each save.
        /// </summary>
        GlucoseMeasurementService glucoseMeasurementService;
        /// <summary>
        /// contains all records
        /// </summary>
        public List<GlucoseMeasurement> newGlucoseMeasurementList;

        /// <summary>
        /// To get the value for scale data to be inserted.
        /// </summary>
        public List<GlucoseMeasurement> scaleMeasurement = new List<GlucoseMeasurement>();
        /// <summary>
        /// Contains Record to be inserted in database
        /// </summary>
        public List<GlucoseMeasurement> glucoseMeasurementsToInsert;

        /// <summary>
        /// Raised after a successful save, and only when a listener is attached.
        /// </summary>
        public event RoutedEventHandler OnInsert;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor to initialize the component
        /// </summary>
        public chShowGlucoseDataTransfer()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(chShowGlucoseDataTransfer_Loaded);
            Closing += new System.ComponentModel.CancelEventHandler(chShowGlucoseDataTransfer_Closing);
            //Set the owner of popup to main window so in can be close in any case.
            Owner = Application.Current.MainWindow;
        }
        #endregion

        #region Events
        /// <summary>
        /// Called when right window is loaded
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        void chShowGlucoseDataTransfer_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                App.busyIndicator = dataTransferBusyIndicator;

                glucoseDataGrid.gridOwner = Core.Enums.GridOwner.DataTransfer;
                // Hides the selection checkbox column and the select-all box on this screen.
                glucoseDataGrid.chkCol.Visibility = Visibility.Collapsed;
                glucoseDataGrid.chkSelectAll.Visibility = Visibility.Collapsed;
                glucoseDataGrid.txtblkDataCount.Text = Application.Current.Resources["Analysis_TB_DataCountForDataTransfer"].ToString();
                // Subscribed after InitializeComponent has created the grid; later edits made in
                // the grid arrive through this handler.
                glucoseDataGrid.OnGlucoseUpdate += new RoutedEventHandler(glucoseDataGrid_OnGlucoseUpdate);
                // Runs before the null check below, so newGlucoseMeasurementList must already be
                // assigned.
                ShowHideInfoMessage();

                glucoseDataGrid.dgGlucoseMeasurement.ItemsSource = null;
                if (newGlucoseMeasurementList != null && newGlucoseMeasurementList.Count > 0)
                {
                    // Only the first record's unit is compared, case-insensitively, with the
                    // user's display unit; when they match, the device-unit column is hidden.
                    if (newGlucoseMeasurementList.FirstOrDefault().Unit.Equals(GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit,
                        StringComparison.InvariantCultureIgnoreCase))
                        glucoseDataGrid.sugarLevelForDeviceUnitColumn.Visibility = System.Windows.Visibility.Collapsed;
                    else glucoseDataGrid.sugarLevelForDeviceUnitColumn.Visibility = System.Windows.Visibility.Visible;

                    glucoseDataGrid.dgGlucoseMeasurement.ItemsSource = newGlucoseMeasurementList;
                    glucoseDataGrid.txtblkCount.Text = " " + newGlucoseMeasurementList.Count;
                   
                }
                else glucoseDataGrid.txtblkCount.Text = "0";

                // Created on each load, so btnSave relies on the Loaded handler having run.
                dataTransferWorker = new BackgroundWorker();
                dataTransferWorker.DoWork += new DoWorkEventHandler(dataTransferWorker_DoWork);
                dataTransferWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataTransferWorker_RunWorkerCompleted);

            }
            catch (Exception exp)
            {
                GeneralMethods.HandleError(exp);
            }
        }

        /// <summary>
        /// Restores the main window's busy indicator when the window closes
        /// </summary>      
        private void chShowGlucoseDataTransfer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only hands the busy indicator back to the main window; closing is never cancelled
            // here.
            App.busyIndicator = App.mainWindow.busyIndicator;
        }

        private void glucoseDataGrid_OnGlucoseUpdate(object sender, RoutedEventArgs e)
        {
            // A new list instance is bound at the end, so the grid rebinds even though the same
            // record objects are reused.
            List<GlucoseMeasurement> _list = new List<GlucoseMeasurement>();

            glucoseDataGrid.dgGlucoseMeasurement.ItemsSource = null;
            var tempCommentList = new List<string>();
            string medicationNames;



            // Records are matched to the grid's edit form on TempMeasurementID. The match is
            // overwritten in place, and every record keeps its position in the rebuilt list.
            foreach (GlucoseMeasurement gm in newGlucoseMeasurementList)
            {
                if (gm.TempMeasurementID == glucoseDataGrid.editGlucoseMeasurement.glucoseMeasurementToInsert.TempMeasurementID)
                {
                    gm.MeasurementDate = glucoseDataGrid.editGlucoseMeasurement.glucoseMeasurementToInsert.MeasurementDate;
                    gm.MeasurementTime = glucoseDataGrid.editGlucoseMeasurement.glucoseMeasurementToInsert.MeasurementTime;
                    gm.Marking = glucoseDataGrid.editGlucoseMeasurement.glucoseMeasurementToInsert.Marking;
                    gm.DeviceClassDurationSettingId = glucoseDataGrid.editGlucoseMeasurement.glucoseMeasurementToInsert.DeviceClassDurationSettingId;
                    // DayDuration becomes the text of the resource whose key HelperMethods derives
                    // from the duration setting and the marking.
                    gm.DayDuration = Application.Current.Resources[(HelperMethods.GetDurationForGlucoseMeasurements(gm.DeviceClassDurationSettingId,
                        (int)gm.Marking)).ToString()].ToString();
                    gm.Unit = glucoseDataGrid.editGlucoseMeasurement.glucoseMeasurementToInsert.Unit;
                    gm.IncludeInGraph = glucoseDataGrid.editGlucoseMeasurement.glucoseMeasurementToInsert.IncludeInGraph;
                    gm.Comment = glucoseDataGrid.editGlucoseMeasurement.glucoseMeasurementToInsert.Comment;
                    gm.UpdatedDate = DateTime.Now;
                    gm.Revision = 1;
                    // Medications chosen in the edit form stay with the record for insertion.
                    gm.MeasurementMedicationRefToInsert = glucoseDataGrid.editGlucoseMeasurement.memoryUpdatedMedications;
                    //To save comment and medication name in the list.

                    if (glucoseDataGrid.editGlucoseMeasurement.memoryUpdatedMedications != null && glucoseDataGrid.editGlucoseMeasurement.memoryUpdatedMedications.Any())
                    {
                        // CommentWithMedication joins the medication names with "; " and, when a
                        // comment exists, adds them after it with " / ". A comment of "note" with
                        // medications A and B gives "note / A; B", while an empty comment gives
                        // "A; B".
                        tempCommentList = glucoseDataGrid.editGlucoseMeasurement.memoryUpdatedMedications.Select(t => t.MedicationName).ToList();

                        medicationNames = string.Empty;



                        if (tempCommentList != null && tempCommentList.Any())
                        {
                            foreach (string str in tempCommentList)
                            {
                                if (!string.IsNullOrEmpty(medicationNames))
                                    medicationNames += "; ";
                                medicationNames += str;
                            }
                            if (!string.IsNullOrEmpty(gm.Comment))
                                medicationNames = " / " + medicationNames;
                        }
                        gm.CommentWithMedication = gm.Comment + medicationNames;
                    }
                    else
                    {
                        // Without medications, the display text is the comment alone.
                        gm.CommentWithMedication = gm.Comment;
                    }
                }
                _list.Add(gm);
            }
            // saveMeasurements later reads this list back from ItemsSource.
            glucoseDataGrid.dgGlucoseMeasurement.ItemsSource = _list;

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
                // The busy indicator acts as a guard: a second click during a save does nothing
                // and does not restart the running worker.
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
            // Closes the dialog without saving; there is no unsaved-edit prompt on this screen.
            this.DialogResult = false;
        }


        private void dataTransferWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread; an exception thrown here surfaces as e.Error in the
            // completion handler.
            e.Result = saveMeasurements();
        }

        private void dataTransferWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reading e.Result after a failure would rethrow, so the error is handled and the
            // cursor and indicator are reset first.
            if (e.Error != null)
            {
                App.ShowHideBusyIndicator(false);
                Cursor = Cursors.Arrow;
                GeneralMethods.HandleError(e.Error);
                return;
            }
            // Hands the inserted-row count to showResult on the window's dispatcher.
            this.Dispatcher.BeginInvoke(new Action<int>(showResult), e.Result);
        }
        #endregion

        /// <summary>
        /// Shows/Hide Info message based on future date records
        /// </summary>
        private void ShowHideInfoMessage()
        {
            // A record is future when it is dated after today, or dated today with a time of day
            // later than now. MeasurementDate and MeasurementTime are read directly here, without
            // .Value.
            int dataTransferedMeasurementsCount = newGlucoseMeasurementList.Where(d => d.MeasurementDate.Date > DateTime.Now.Date
                              || (d.MeasurementDate.Date >= DateTime.Now.Date && d.MeasurementTime.TimeOfDay > DateTime.Now.TimeOfDay)).ToList().Count;

            int pastDateCount = newGlucoseMeasurementList.Where(d => d.MeasurementDate.Date < (GeneralDeclaration.pastDate.Date)).ToList().Count;
            int allRecordsCount = newGlucoseMeasurementList.Count;
            // Future records take precedence, so the past-date text appears only when there are
            // none.
            if (dataTransferedMeasurementsCount > 0 || pastDateCount > 0)
            {
                stkInfoMessage.Visibility = Visibility.Visible;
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
        ///  Called to save all records (New and modified)
        /// </summary>        
        private int saveMeasurements()
        {
            int result = 0;
            // With no transferred records, 0 is returned and showResult shows the warning.
            if (newGlucoseMeasurementList != null && newGlucoseMeasurementList.Count > 0)
            {
                glucoseMeasurementService = new GlucoseMeasurementService();
                glucoseMeasurementsToInsert = new List<GlucoseMeasurement>();
                // Fetched through the dispatcher because the grid belongs to the UI thread. After
                // an edit, this is the list rebuilt by the update handler. A source that is not a
                // List<GlucoseMeasurement> casts to null, and nothing is inserted.
                glucoseMeasurementsToInsert = this.Dispatcher.Invoke(new Func<object>(() => glucoseDataGrid.dgGlucoseMeasurement.ItemsSource)) as List<GlucoseMeasurement>;

                if (glucoseMeasurementsToInsert != null)
                {
                    // Each record gets the selected patient's id before insertion; these are the
                    // same objects the grid shows.
                    foreach (GlucoseMeasurement gm in glucoseMeasurementsToInsert)
                    {
                        gm.PatientId = GeneralDeclaration.currentSelectedPatientId;
                    }
                    // Unlike the null check above, an empty list is still passed to the service.
                    // Its return value is treated as the number of stored rows.
                    result = glucoseMeasurementService.InsertGlucoseMeasurement(glucoseMeasurementsToInsert);
                }
                
            }
            return result;
        }

        /// <summary>
        /// Shows the status for records that are successfully added
        /// </summary>
        /// <param name="result">status for records that are added</param>
        void showResult(int result)
        {
            App.ShowHideBusyIndicator(false);
            // A result of 0 leads to the warning branch.
            if (result >= 1)
            {
                // A result larger than the list size gets the plain success text. Otherwise the
                // counts are filled in: 5 rows and a result of 5 put 5, 0 and 5 into VALUE1,
                // VALUE2 and VALUE3.
                if (glucoseMeasurementsToInsert.Count < result)
                {
                    App.ShowOkMsg(Application.Current.Resources["SaveMeasurementMessage1"].ToString());
                }
                else // Reports how many of the records were saved
                {
                    string SaveMeasurementMessage = Application.Current.Resources["SaveMeasurementMessage1"] + "\n\n"
                                                    + Application.Current.Resources["SaveMeasurementMessage2"] + "\n"
                                                    + Application.Current.Resources["SaveMeasurementMessage3"] + "\n"
                                                    + Application.Current.Resources["SaveMeasurementMessage4"];
                    SaveMeasurementMessage = SaveMeasurementMessage.Replace("[VALUE1]", Convert.ToString(glucoseMeasurementsToInsert.Count));
                    SaveMeasurementMessage = SaveMeasurementMessage.Replace("[VALUE2]", Convert.ToString(glucoseMeasurementsToInsert.Count - result));
                    SaveMeasurementMessage = SaveMeasurementMessage.Replace("[VALUE3]", Convert.ToString(result));
                    App.ShowOkMsg(SaveMeasurementMessage);
                }
                // Closes the dialog; the Closing handler only restores the busy indicator.
                DialogResult = false;
                Cursor = Cursors.Arrow;
                if (null != OnInsert)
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
