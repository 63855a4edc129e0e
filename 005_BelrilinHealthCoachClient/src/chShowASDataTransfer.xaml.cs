/*
 * Shows activity sensor days in a grid inside a modal window, lets the user edit one detail at a
 * time, and saves the whole set through a background worker. lstASMeasurements holds the working
 * days: Loaded hands it to the grid, ASDataGrid_OnASUpdate rebuilds it after each edit and may
 * move a detail to another day, and saveMeasurements sends it to ASMeasurementService. Save runs
 * saveMeasurements on insertMeasurementsWorker, and the completed handler queues showResult on the
 * dispatcher to report counts and raise OnInsert. While the window is open, its own busy indicator
 * becomes the application's, and Closing hands that role back to the main window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Service;
using System.ComponentModel;
using Telerik.Windows.Controls;
using System.Data;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Window to import activity sensor data exported out of the sensors provided.
    /// </summary>
    public partial class chShowASDataTransfer : Window
    {
        #region "Variable declaration"
        /// <summary>
        /// Runs the database insert off the UI thread. btnSave_Click starts it only when the busy
        /// indicator is idle, because calling RunWorkerAsync on a worker that is still running
        /// throws.
        /// </summary>
        private BackgroundWorker insertMeasurementsWorker;

        //declare an event that can be triggered from other page
        public event RoutedEventHandler OnInsert;
        /// <summary>
        /// Working set of days, each carrying its detail rows. Loaded shows it, each edit replaces
        /// its contents, and the save sends it as it stands at that moment.
        /// </summary>
        public List<ASMeasurements> lstASMeasurements = new List<ASMeasurements>();
        /// <summary>
        /// Created fresh on every save, inside saveMeasurements.
        /// </summary>
        private ASMeasurementService ASMeasurementService;

        #endregion

        #region "Constructors"
        /// <summary>
        /// Default constructor of chShowASDataTransfer class
        /// </summary>
        public chShowASDataTransfer()
        {
            // InitializeComponent must run first, because the handlers wired below and the
            // OnASUpdate subscription use controls that the XAML creates.
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(chShowASDataTransfer_Loaded);
            Closing += new System.ComponentModel.CancelEventHandler(chShowASDataTransfer_Closing);
            // Setting the owner keeps this window tied to the application's main window.
            this.Owner = Application.Current.MainWindow;

            // The worker handlers are attached once here, so each save reuses the same worker and
            // the same pair of handlers.
            insertMeasurementsWorker = new BackgroundWorker();
            insertMeasurementsWorker.DoWork += new DoWorkEventHandler(insertMeasurementsWorker_DoWork);
            insertMeasurementsWorker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(insertMeasurementsWorker_RunWorkerCompleted);

            //adding event handler to get data after closing Add/Edit Active Sensor measurement from Active Sensor measurement grid
            this.ASDataGrid.OnASUpdate += new RoutedEventHandler(ASDataGrid_OnASUpdate);
        }
        #endregion

        #region "Event Handler"

        /// <summary>
        /// The grid's owner is set before DoPageLoad so the grid loads knowing it serves a data
        /// transfer. Only after that is the working list bound.
        /// </summary>
        void chShowASDataTransfer_Loaded(object sender, RoutedEventArgs e)
        {
            // From now on, App.ShowHideBusyIndicator drives this window's indicator instead of the
            // main window's.
            App.busyIndicator = dataTransferBusyIndicator;
            ASDataGrid.gridOwner = Core.Enums.GridOwner.DataTransfer;
            ASDataGrid.DoPageLoad();

            //clear grid
            this.ASDataGrid.dgASMeasurements.ItemsSource = null;
            // ItemsSource is cleared first so the grid picks up the list even if it was bound to
            // something before.
            this.ASDataGrid.UpdateGridSource(lstASMeasurements);
        }

        private void chShowASDataTransfer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Restores the main window's indicator so later busy calls don't target a window that
            // is closing.
            App.busyIndicator = App.mainWindow.busyIndicator;
        }

        /// <summary>
        /// Merges the single detail just saved in the add/edit dialog back into the working days,
        /// then rebinds the grid. If the edit changed the detail's date, the detail moves to the
        /// day with that date, or to a new day, and the totals are rebuilt.
        /// </summary>
        private void ASDataGrid_OnASUpdate(object sender, RoutedEventArgs e)
        {

            // Days are collected into this new list rather than the live one, so lstASMeasurements
            // can be walked safely while days are added or dropped.
            List<ASMeasurements> lstASMeasurement = new List<ASMeasurements>();
            //clear grid data 
            ASDataGrid.dgASMeasurements.ItemsSource = null;

            // Receives the day that takes a moved detail. The check after the loop uses its id to
            // decide whether that day must replace its entry in the new list.
            ASMeasurements updatedAMReadingresult = new ASMeasurements();

            foreach (ASMeasurements oASMeasurements in lstASMeasurements)
            {
                // Details that stay with this day. A detail moved to another date is left out
                // through the continue below.
                List<ASMeasurementDetails> lstASMeasurementDetails = new List<ASMeasurementDetails>();
                foreach (ASMeasurementDetails oASMeasurementDetail in oASMeasurements.ASMeasurementDetails)
                {
                    //check for match update the record based on update condition
                    if (oASMeasurementDetail.ASMeasurementDetailID == ASDataGrid.addEditASMeasurement.asMeasurementUpdate.ASMeasurementDetailID)
                    {

                        //update record based on selection
                        oASMeasurementDetail.MeasurementTime = ASDataGrid.addEditASMeasurement.asMeasurementUpdate.MeasurementTime;
                        oASMeasurementDetail.Comment = ASDataGrid.addEditASMeasurement.asMeasurementUpdate.Comment;
                        oASMeasurementDetail.IncludeInGraph = ASDataGrid.addEditASMeasurement.asMeasurementUpdate.IncludeInGraph;
                        //Save Supplementary Medication measurement if any for the masurement item #102234
                        oASMeasurementDetail.MeasurementMedicationRefToInsert = ASDataGrid.addEditASMeasurement.memoryUpdatedMedications;

                        //generate comment string with medication at the time of savinging #102234
                        if (ASDataGrid.addEditASMeasurement.memoryUpdatedMedications != null
                            && ASDataGrid.addEditASMeasurement.memoryUpdatedMedications.Any())
                        {
                            // Builds the medication text. For comment "Felt fine" and medications
                            // A and B, the result is "Felt fine / A; B". With an empty comment it
                            // is just "A; B".
                            var sArr = ASDataGrid.addEditASMeasurement.memoryUpdatedMedications.Select(t => t.MedicationName).ToList();
                            string medString = string.Empty;
                            if(sArr != null && sArr.Any())
                            {
                                foreach(string s in sArr)
                                {
                                    // Adds the separator before every name except the first, so
                                    // there is no leading or trailing "; ".
                                    if (!string.IsNullOrEmpty(medString)) medString = medString + "; ";
                                    medString = medString + s;
                                }
                                // The " / " joiner is added only when a comment exists to be
                                // joined to.
                                if (!string.IsNullOrEmpty(oASMeasurementDetail.Comment)) medString = " / " + medString;
                            }

                            //update the CommentWithMedication property
                            oASMeasurementDetail.CommentWithMedication = oASMeasurementDetail.Comment + medString;
                        }
                        else
                        {
                            // With no medications, the display text is just the comment.
                            oASMeasurementDetail.CommentWithMedication = oASMeasurementDetail.Comment;
                        }
                        
                        


                        //check if measurement date is modified 
                        if (ASDataGrid.addEditASMeasurement.IsMeasurementDateChanged)
                        {
                            // The date is changed on the live detail object, so the same object
                            // ends up in whichever day receives it.
                            oASMeasurementDetail.MeasurementDate = ASDataGrid.addEditASMeasurement.asMeasurementUpdate.MeasurementDate;
                            // Looks for a day whose date matches the new date, ignoring the time
                            // of day, and builds a copy of it with new detail objects and
                            // IsChecked cleared. FirstOrDefault returns null when no day matches,
                            // and the copy is what later replaces that day.
                            updatedAMReadingresult = lstASMeasurements
                                .Where(masterData => masterData.MeasurementDate.Date == ASDataGrid.addEditASMeasurement.asMeasurementUpdate.MeasurementDate.Date)
                                .Select(masterData => new ASMeasurements
                                {                                    
                                    ASMeasurementId = masterData.ASMeasurementId,
                                    PatientID = masterData.PatientID,
                                    MeasurementDate = masterData.MeasurementDate,
                                    TotalDuration = masterData.TotalDuration,
                                    TotalIntensiveDuration = masterData.TotalIntensiveDuration,
                                    TotalNormalDuration = masterData.TotalNormalDuration,
                                    TotalSteps = masterData.TotalSteps,
                                    TotalStepsRun = masterData.TotalStepsRun,
                                    TotalStepsWalked = masterData.TotalStepsWalked,
                                    SmileLevel = masterData.SmileLevel,
                                    TotalDistanceKm = masterData.TotalDistanceKm,
                                    TotalNormalDistanceKm = masterData.TotalNormalDistanceKm,
                                    TotalIntensiveDistanceKm = masterData.TotalIntensiveDistanceKm,
                                    StrideWalkCm = masterData.StrideWalkCm,
                                    StrideRunCm = masterData.StrideRunCm,
                                    DeviceId = masterData.DeviceId,
                                    FatBurntGram = masterData.FatBurntGram,
                                    FatBurntOunce = masterData.FatBurntOunce,
                                    DailyKKcal = masterData.DailyKKcal,
                                    ASMeasurementDetails = masterData.ASMeasurementDetails
                                    .Select(detailsData => new ASMeasurementDetails()
                                    {
                                        ASMeasurementDetailID = detailsData.ASMeasurementDetailID,
                                        ASMeasurementId = detailsData.ASMeasurementId,
                                        PatientID = detailsData.PatientID,
                                        MeasurementDate = detailsData.MeasurementDate,
                                        MeasurementTime = detailsData.MeasurementTime,
                                        NormalDuration = detailsData.NormalDuration,
                                        IntensiveDuration = detailsData.IntensiveDuration,
                                        StepWalked = detailsData.StepWalked,
                                        StepRun = detailsData.StepRun,
                                        IncludeInGraph = detailsData.IncludeInGraph,
                                        IsAddedManually = detailsData.IsAddedManually,
                                        IsUpdatedManually = detailsData.IsUpdatedManually,
                                        Comment = detailsData.Comment,
                                        CommentWithMedication = detailsData.CommentWithMedication,
                                        MeasurementMedicationRefToInsert = detailsData.MeasurementMedicationRefToInsert,
                                        DeviceId = detailsData.DeviceId,
                                        IsChecked = false
                                    }).ToList()
                                })
                               .FirstOrDefault();


                            //check if date measurement for the record already exists
                            if ((updatedAMReadingresult != null && updatedAMReadingresult.ASMeasurementId > 0))
                            {
                                // The moved detail is re-parented to the target day and appended.
                                // The totals are then raised by that detail's values instead of
                                // being summed again, so for 3000 walked plus 500 run already on
                                // the day and a detail with 200 walked, the day ends at 3200
                                // walked and 3700 total.
                                oASMeasurementDetail.ASMeasurementId = updatedAMReadingresult.ASMeasurementId;
                                updatedAMReadingresult.ASMeasurementDetails.Add(oASMeasurementDetail);

                                //update measurment result parent table
                                //update total steps walked of music box's measurement
                                updatedAMReadingresult.TotalStepsWalked = updatedAMReadingresult.TotalStepsWalked + oASMeasurementDetail.StepWalked;
                                
                                //update total steps run of music box's measurement
                                updatedAMReadingresult.TotalStepsRun = updatedAMReadingresult.TotalStepsRun + oASMeasurementDetail.StepRun;

                                //update total steps of music box's measurement
                                updatedAMReadingresult.TotalSteps = updatedAMReadingresult.TotalStepsWalked + updatedAMReadingresult.TotalStepsRun;

                                //update smile level
                                updatedAMReadingresult.SmileLevel = Convert.ToInt32(GeneralMethods.GetSmileRewadBasedOnTotalStepsWalked(updatedAMReadingresult.TotalSteps.Value));

                                //update total intensive duration of music box's measurement
                                updatedAMReadingresult.TotalIntensiveDuration = updatedAMReadingresult.TotalIntensiveDuration + oASMeasurementDetail.IntensiveDuration;

                                //update total normal duration of music box's measurement
                                updatedAMReadingresult.TotalNormalDuration = updatedAMReadingresult.TotalNormalDuration + oASMeasurementDetail.NormalDuration;

                                //update total duration of music box's measurement
                                updatedAMReadingresult.TotalDuration = updatedAMReadingresult.TotalNormalDuration + updatedAMReadingresult.TotalIntensiveDuration;

                                //update total normal distance of music box's measurement
                                updatedAMReadingresult.TotalNormalDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(updatedAMReadingresult.TotalStepsWalked.Value, updatedAMReadingresult.StrideWalkCm.Value);

                                //update total intensive distance of music box's measurement
                                updatedAMReadingresult.TotalIntensiveDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(updatedAMReadingresult.TotalStepsRun.Value, updatedAMReadingresult.StrideRunCm.Value);

                                //update total distance of music box's measurement in kms
                                updatedAMReadingresult.TotalDistanceKm = updatedAMReadingresult.TotalNormalDistanceKm + updatedAMReadingresult.TotalIntensiveDistanceKm;

                                //update total normal distance of music box's measurement in miles
                                updatedAMReadingresult.TotalNormalDistanceMile = GeneralMethods.ConvertKmToMiles(updatedAMReadingresult.TotalNormalDistanceKm.Value);

                                //update total intensive distance of music box's measurement in miles
                                updatedAMReadingresult.TotalIntensiveDistanceMile = GeneralMethods.ConvertKmToMiles(updatedAMReadingresult.TotalIntensiveDistanceKm.Value);

                                //update total distance of music box's measurement in miles
                                updatedAMReadingresult.TotalDistanceMile = updatedAMReadingresult.TotalNormalDistanceMile + updatedAMReadingresult.TotalIntensiveDistanceMile;
                            }
                            else
                            {
                                // No day has the new date, so a new day is built from this one
                                // detail alone.
                                updatedAMReadingresult = new ASMeasurements();

                                // This id exists only to key the new day inside this list. It is
                                // one above the highest id in the list, so with ids up to 4 the new day gets id 5.
                                updatedAMReadingresult.ASMeasurementId = (lstASMeasurements.Max(m => m.ASMeasurementId) + 1);
                                // The new day's totals equal the detail's own values. For example,
                                // 400 run and 1200 walked gives TotalSteps 1600, and the smile
                                // level is derived from that figure.
                                updatedAMReadingresult.PatientID = oASMeasurementDetail.PatientID;
                                updatedAMReadingresult.MeasurementDate = ASDataGrid.addEditASMeasurement.asMeasurementUpdate.MeasurementDate;
                                updatedAMReadingresult.TotalStepsRun = oASMeasurementDetail.StepRun;
                                updatedAMReadingresult.TotalStepsWalked = oASMeasurementDetail.StepWalked;
                                updatedAMReadingresult.TotalSteps = (oASMeasurementDetail.StepRun + oASMeasurementDetail.StepWalked);
                                updatedAMReadingresult.SmileLevel = Convert.ToInt32(GeneralMethods.GetSmileRewadBasedOnTotalStepsWalked(updatedAMReadingresult.TotalSteps.Value));
                                updatedAMReadingresult.TotalIntensiveDuration = oASMeasurementDetail.IntensiveDuration;
                                updatedAMReadingresult.TotalNormalDuration = oASMeasurementDetail.NormalDuration;
                                updatedAMReadingresult.TotalDuration = (oASMeasurementDetail.IntensiveDuration + oASMeasurementDetail.NormalDuration);

                                //update total normal distance of music box's measurement
                                updatedAMReadingresult.TotalNormalDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(updatedAMReadingresult.TotalStepsWalked.Value, oASMeasurements.StrideWalkCm.Value);

                                //update total intensive distance of music box's measurement
                                updatedAMReadingresult.TotalIntensiveDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(updatedAMReadingresult.TotalStepsRun.Value, oASMeasurements.StrideRunCm.Value);

                                //update total distance of music box's measurement in kms
                                updatedAMReadingresult.TotalDistanceKm = updatedAMReadingresult.TotalNormalDistanceKm + updatedAMReadingresult.TotalIntensiveDistanceKm;

                                //update total normal distance of music box's measurement in miles
                                updatedAMReadingresult.TotalNormalDistanceMile = GeneralMethods.ConvertKmToMiles(updatedAMReadingresult.TotalNormalDistanceKm.Value);

                                //update total intensive distance of music box's measurement in miles
                                updatedAMReadingresult.TotalIntensiveDistanceMile = GeneralMethods.ConvertKmToMiles(updatedAMReadingresult.TotalIntensiveDistanceKm.Value);

                                //update total distance of music box's measurement in miles
                                updatedAMReadingresult.TotalDistanceMile = updatedAMReadingresult.TotalNormalDistanceMile + updatedAMReadingresult.TotalIntensiveDistanceMile;
                                // The strides are copied after the distances are computed, so the
                                // new day keeps the same strides that produced its distances.
                                updatedAMReadingresult.StrideWalkCm = oASMeasurements.StrideWalkCm.Value;
                                updatedAMReadingresult.StrideRunCm = oASMeasurements.StrideRunCm.Value;
                                
                                //insert dummy for daily kkacl
                                updatedAMReadingresult.DailyKKcal = 0;
                                updatedAMReadingresult.FatBurntGram = 0;
                                updatedAMReadingresult.FatBurntOunce = 0;

                                // The new day is added to the list at once, and the check after
                                // the loop then finds this same object by its id.
                                oASMeasurementDetail.ASMeasurementId = updatedAMReadingresult.ASMeasurementId;
                                updatedAMReadingresult.ASMeasurementDetails.Add(oASMeasurementDetail);
                                lstASMeasurement.Add(updatedAMReadingresult);
                            }
                            // Skips the Add below, so the moved detail no longer belongs to its
                            // old day.
                            continue;
                        }
                    }

                    // Edited rows whose date did not change, and all other rows, stay with the
                    // current day.
                    lstASMeasurementDetails.Add(oASMeasurementDetail);
                }

                // When a date changed, every day's totals are rebuilt from the details it kept, so
                // the day that lost a detail no longer counts its steps or durations.
                if (ASDataGrid.addEditASMeasurement.IsMeasurementDateChanged)
                {
                    //update parent class properties based on its child class properties
                    oASMeasurements.TotalStepsWalked = lstASMeasurementDetails.Sum(t => t.StepWalked);
                    oASMeasurements.TotalStepsRun = lstASMeasurementDetails.Sum(t => t.StepRun);
                    oASMeasurements.TotalSteps = oASMeasurements.TotalStepsWalked + oASMeasurements.TotalStepsRun;
                    oASMeasurements.SmileLevel = Convert.ToInt32(GeneralMethods.GetSmileRewadBasedOnTotalStepsWalked(oASMeasurements.TotalSteps.Value));

                    // The durations are read with .Value, so each remaining detail is expected to
                    // have both durations set.
                    oASMeasurements.TotalIntensiveDuration = lstASMeasurementDetails.Sum(t => t.IntensiveDuration.Value);
                    oASMeasurements.TotalNormalDuration = lstASMeasurementDetails.Sum(t => t.NormalDuration.Value);
                    oASMeasurements.TotalDuration = oASMeasurements.TotalNormalDuration + oASMeasurements.TotalIntensiveDuration;


                    //update total normal distance of music box's measurement
                    oASMeasurements.TotalNormalDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(oASMeasurements.TotalStepsWalked.Value, oASMeasurements.StrideWalkCm.Value);

                    //update total intensive distance of music box's measurement
                    oASMeasurements.TotalIntensiveDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(oASMeasurements.TotalStepsRun.Value, oASMeasurements.StrideRunCm.Value);

                    //update total distance of music box's measurement in kms
                    oASMeasurements.TotalDistanceKm = oASMeasurements.TotalNormalDistanceKm + oASMeasurements.TotalIntensiveDistanceKm;

                    //update total normal distance of music box's measurement in miles
                    oASMeasurements.TotalNormalDistanceMile = GeneralMethods.ConvertKmToMiles(oASMeasurements.TotalNormalDistanceKm.Value);

                    //update total intensive distance of music box's measurement in miles
                    oASMeasurements.TotalIntensiveDistanceMile = GeneralMethods.ConvertKmToMiles(oASMeasurements.TotalIntensiveDistanceKm.Value);

                    //update total distance of music box's measurement in miles
                    oASMeasurements.TotalDistanceMile = oASMeasurements.TotalNormalDistanceMile + oASMeasurements.TotalIntensiveDistanceMile;
                }


                // A day left with no details, because its only row moved, is dropped from the new
                // list.
                if (lstASMeasurementDetails.Count > 0)
                {
                    oASMeasurements.ASMeasurementDetails.Clear();
                    // The second OrderBy sorts again by time alone. Because that sort keeps equal
                    // items in their existing order, rows with the same time stay in date order.
                    oASMeasurements.ASMeasurementDetails.AddRange(lstASMeasurementDetails.OrderBy(d => d.MeasurementDate).OrderBy(d => d.MeasurementTime).ToList());
                    lstASMeasurement.Add(oASMeasurements);

                }
            }

            // Swaps the day that received a moved detail into the new list. The matching entry is
            // removed and the updated copy is added. If no entry has that id, Remove gets the
            // empty placeholder and changes nothing.
            if ((updatedAMReadingresult != null && updatedAMReadingresult.ASMeasurementId > 0))
            {
                ASMeasurements OldAMReadingResult = new ASMeasurements();
                foreach (ASMeasurements oASReadingResult in lstASMeasurement)
                {
                    if (oASReadingResult.ASMeasurementId == updatedAMReadingresult.ASMeasurementId)
                        OldAMReadingResult = oASReadingResult;
                }
                lstASMeasurement.Remove(OldAMReadingResult);
                lstASMeasurement.Add(updatedAMReadingresult);
            }


            // The grid gets a copy sorted by date. The new list itself is shared with
            // GeneralDeclaration.
            this.ASDataGrid.UpdateGridSource(lstASMeasurement.OrderBy(d => d.MeasurementDate).ToList());
            GeneralDeclaration.ASMeasurementsFromDevice = lstASMeasurement;
            // lstASMeasurements stays the same list object but is refilled with the rebuilt days,
            // so it holds the same objects as the shared list without being that list.
            lstASMeasurements.Clear();
            lstASMeasurements.AddRange(lstASMeasurement);
        }


        /// <summary>
        /// Save button click
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checks the window's own indicator, set in Loaded, so a second click while a save
                // is running does nothing.
                if (!App.busyIndicator.IsBusy)
                {
                    App.ShowHideBusyIndicator(true);
                    insertMeasurementsWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                // Only a failure to start the worker is handled here. Errors during the save come
                // back through RunWorkerCompleted.
                GeneralMethods.HandleError(ex);
                this.Cursor = Cursors.Arrow;
            }
        }


        /// <summary>
        /// Cancel button click
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog with a false result and saves nothing.
            DialogResult = false;
        }

        /// <summary>
        /// save to database worker work
        /// </summary>
        private void insertMeasurementsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. The int result is boxed into e.Result for the completed
            // handler.
            e.Result = this.saveMeasurements();
        }

        /// <summary>
        /// save to database worker completed work
        /// </summary>
        private void insertMeasurementsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On failure, the indicator is hidden and the error reported, and the window stays
            // open so the user can try again.
            if (e.Error != null)
            {
                App.ShowHideBusyIndicator(false);
                this.Cursor = Cursors.Arrow;
                GeneralMethods.HandleError(e.Error);
                return;
            }
            // Queues showResult on this window's dispatcher. The boxed result is passed as the int
            // argument.
            this.Dispatcher.BeginInvoke(new Action<int>(this.showResult), e.Result);
        }
        #endregion

        #region "Save method"

        /// <summary>
        /// this method will save record
        /// </summary>
        private object saveMeasurements()
        {
            // Stays 0 when there is nothing to save, which showResult treats as a failure and
            // answers with a warning.
            int result = 0;
            if (lstASMeasurements != null && lstASMeasurements.Count > 0)
            {
                ASMeasurementService = new ASMeasurementService();
                // The whole working list is sent in one call. The return value is read as the
                // number of rows inserted.
                result = this.ASMeasurementService.InsertASMeasurements(lstASMeasurements);
            }

            return result;
        }

        /// <summary>
        /// show result after save updated to database
        /// </summary>
        /// <param name="result"></param>
        private void showResult(int result)
        {
            App.ShowHideBusyIndicator(false);

            // Any positive count counts as success. The dialog then closes and OnInsert tells
            // subscribers to refresh.
            if (result >= 1)
            {
                // Counts detail rows, not days. For example, 10 details with a result of 7 give
                // VALUE1 10, VALUE2 3 and VALUE3 7.
                int totalRecords = lstASMeasurements.Sum(d => d.ASMeasurementDetails.Count);
                // If the service reports more rows than there are details, no breakdown is shown,
                // only the first message.
                if (totalRecords >= result)
                {
                    string message = Application.Current.Resources["SaveMeasurementMessage1"] + "\n\n"
                        + Application.Current.Resources["SaveMeasurementMessage2"] + "\n"
                        + Application.Current.Resources["SaveMeasurementMessage3"] + "\n"
                        + Application.Current.Resources["SaveMeasurementMessage4"];

                    message = message.Replace("[VALUE1]", Convert.ToString(totalRecords));
                    message = message.Replace("[VALUE2]", Convert.ToString(totalRecords - result));
                    message = message.Replace("[VALUE3]", Convert.ToString(result));
                    App.ShowOkMsg(message);

                }
                else
                {
                    App.ShowOkMsg(Application.Current.Resources["SaveMeasurementMessage1"].ToString());
                }

                this.DialogResult = false;
                this.Cursor = Cursors.Arrow;
                // OnInsert is raised after DialogResult is set, with a null sender and null
                // arguments.
                if (this.OnInsert != null)
                    this.OnInsert(null, null);
            }
            else
            {
                // With a zero result the window stays open and only a warning is shown.
                this.Cursor = Cursors.Arrow;
                App.ShowWarningMsg(Application.Current.Resources["WarningMessage"].ToString());
            }

            App.ShowHideBusyIndicator(false);
        }
        #endregion
    }
}
