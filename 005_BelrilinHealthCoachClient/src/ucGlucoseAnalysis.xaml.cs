/*
 * Shows, for the selected patient and the globally selected date range, the average, highest and
 * lowest glucose value in each of seven daily time blocks (pre/post breakfast, lunch and dinner,
 * and bedtime). FillData clears the cells, shows the app busy indicator and starts a
 * BackgroundWorker; its DoWork fetches measurements through GlucoseMeasurementService, and
 * RunWorkerCompleted queues SetAnalysis on the UI thread. SetAnalysis picks the value and number
 * format for the user's display unit, tags each measurement with its time block and hands the
 * graph-included ones to CalculateAndSetValues. That method fills each block's cells and tooltips
 * through GetAverage and CalculateAndSetMaxMinValue, which read the format string SetAnalysis
 * stored in noOfDecimalsToDisplay, so SetAnalysis must run before them. A print-layout instance
 * hides the comment images on load and does not register itself as App.glucoseAnalysis.
 */
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Belrilin.HealthCoach.Client.Modules.Glucose;
using System.Windows.Media;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucGlucoseAnalysis.xaml
    /// </summary>
    public partial class ucGlucoseAnalysis
    {
        // Create BackgroundWorker object
        private BackgroundWorker getGlucoseAnalysisDataWorker;

        /// <summary>
        /// Created anew in GetAnalysisValues on each fetch, on the worker thread.
        /// </summary>
        GlucoseMeasurementService objGlucoseService;
        /// <summary>
        /// True only when built through the bool constructor with true; the Loaded handler then
        /// hides the comment images and skips registering this instance in App.glucoseAnalysis.
        /// </summary>
        private bool isPrintLayout;
        /// <summary>
        /// Text shown in value cells with nothing to show: ClearControlValues writes it to every
        /// average, max and min cell, and GetAverage returns it when no valid measurement remains.
        /// </summary>
        string noDataFoundValue = "-";
        /// <summary>
        /// Placed between the day-month text and the time in each max/min date cell, giving for
        /// example "3/14, 08:30" depending on the time format.
        /// </summary>
        string dateTimeSeperator = ", ";
        string decimalPlace = string.Empty;
        int noOfDays = 0;
        /// <summary>
        /// Numeric format string chosen in SetAnalysis from the display unit: "N0" for mg/dL (123.4
        /// shows as "123") and "N1" for mmol/L (6.84 shows as "6.8"). If the unit matches neither,
        /// it keeps its earlier value, which is empty before the first load.
        /// </summary>
        string noOfDecimalsToDisplay = string.Empty;

        #region properties to show max and min values as a tooltip
        bool preBreakfastSelected = false;
        bool postBreakfastSelected = false;
        bool preLunchSelected = false;
        bool postLunchSelected = false;
        bool preDinnerSelected = false;
        bool postDinnerSelected = false;
        bool bedTimeSelected = false;
        #endregion

        #region Constructor
        /// <summary>
        /// Screen-layout constructor: the control registers itself globally on load and keeps its
        /// comment images.
        /// </summary>
        public ucGlucoseAnalysis()
        {
            InitializeComponent();
            // The unit label and print-mode adjustments wait for Loaded because they run once the
            // control is in the visual tree.
            this.Loaded += new RoutedEventHandler(ucGlucoseAnalysis_Loaded);
            // it is not print mode
            isPrintLayout = false;

            // One worker per control; FillData checks IsBusy on it so only one fetch runs at a
            // time.
            getGlucoseAnalysisDataWorker = new BackgroundWorker();
            getGlucoseAnalysisDataWorker.DoWork += new DoWorkEventHandler(getGlucoseAnalysisDataWorker_DoWork);
            getGlucoseAnalysisDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(getGlucoseAnalysisDataWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Print-layout constructor; with isPrint true the Loaded handler collapses all comment
        /// images and leaves App.glucoseAnalysis untouched, so a print copy does not replace the
        /// on-screen instance.
        /// </summary>
        public ucGlucoseAnalysis(bool isPrint)
        {
            InitializeComponent();
            isPrintLayout = isPrint;
            this.Loaded += new RoutedEventHandler(ucGlucoseAnalysis_Loaded);

            getGlucoseAnalysisDataWorker = new BackgroundWorker();
            getGlucoseAnalysisDataWorker.DoWork += new DoWorkEventHandler(getGlucoseAnalysisDataWorker_DoWork);
            getGlucoseAnalysisDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(getGlucoseAnalysisDataWorker_RunWorkerCompleted);
        }
        #endregion

        #region Window Events
        /// <summary>
        /// This event will be generated when the glucose analysis page is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ucGlucoseAnalysis_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the on-screen instance is published through App.glucoseAnalysis; the sender
            // here is this control.
            if (sender != null && !isPrintLayout)
                App.glucoseAnalysis = sender as ucGlucoseAnalysis;

            // The display unit is stored as the GlucoseUnit enum name, so "mg_dL" becomes "mg/dL"
            // and "mmol_L" becomes "mmol/L" for the label.
            txtblkGlucoseUnit.Text = GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Replace("_","/");
            if (isPrintLayout)
                ControlsVisibilityForPdf();
        }

        void getGlucoseAnalysisDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Work on this thread follows the culture captured at startup rather than whatever
                // the thread pool thread carries.
                System.Threading.Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                #region Fetch Glucose record(s)
                // On success the fetched list becomes e.Result and travels to RunWorkerCompleted.
                e.Result = GetAnalysisValues();
                #endregion
            }
            catch (Exception ex)
            {
                // The exception is handled here, so e.Result stays null and SetAnalysis takes its
                // no-data branch, which also hides the busy indicator.
                GeneralMethods.HandleError(ex);
            }
        }

        void getGlucoseAnalysisDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // SetAnalysis is queued on the control's dispatcher, where it can touch UI
                // elements; the single-element array supplies its one argument, the list from
                // DoWork or null.
                Dispatcher.BeginInvoke(new Action<List<GlucoseMeasurement>>(SetAnalysis), new[] { e.Result });
            }
            catch (Exception ex)
            {
                // A failure here leaves SetAnalysis unqueued, so the busy indicator shown by
                // FillData stays up.
                GeneralMethods.HandleError(ex);
            }
        }
        #endregion

            #region Methods

            /// <summary>
            /// Opens the modal add dialog; a successful insert raises OnInsert, which refetches the
            /// analysis.
            /// </summary>
            private void imgAdd_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
            {
                chAddEditGlucoseMeasurements objAddGlucoseMeasurement = new chAddEditGlucoseMeasurements();
                objAddGlucoseMeasurement.operationMode = chAddEditGlucoseMeasurements.OperationMode.Add;
                // Keeps the analysis in step with the newly added measurement without the user
                // reloading the page.
                objAddGlucoseMeasurement.OnInsert += new RoutedEventHandler(addGlucoseMeasurement_OnInsert);
                objAddGlucoseMeasurement.ShowDialog();
            }

            private void btnInfo_Click(object sender, RoutedEventArgs e)
            {
                // Modal dialog; the info button is only visible while the analysis grid has data.
                chGlucoseInfo child = new chGlucoseInfo();
                child.ShowDialog();
            }

            /// <summary>
            /// Hand cursor while the pointer is over the delete image, restored to the arrow on
            /// leave.
            /// </summary>
            private void imgDelete_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
            {
                this.Cursor = System.Windows.Input.Cursors.Hand;
            }

            private void imgDelete_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }

          /// <summary>
            /// This function is used to refresh the glucose analysis after inserting a glucose measurement
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            void addGlucoseMeasurement_OnInsert(object sender, RoutedEventArgs e)
            {
                // Refetches with the current global range; the query itself reads
                // GeneralDeclaration.FromDate and ToDate in GetAnalysisValues.
                FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            }

            /// <summary>
            /// Loads the search filter and fills the glucose analysis
            /// </summary>
            public void DoPageLoad()
            {
                // The search filter loads before the fetch starts; the worker then reads the
                // global range and selected time slots.
                searchFilter.DoPageLoad();
                FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            }

            /// <summary>
            /// This function is used to start fetching the glucose records of the selected patient from database in the background.
            /// </summary>
            public void FillData(DateTime fromDate, DateTime toDate)
            {         if (!getGlucoseAnalysisDataWorker.IsBusy)
                {
                    // A request made while this worker or any other operation holds the busy
                    // indicator is dropped, not queued.
                    if (!App.busyIndicator.IsBusy)
                    {
                        // Old values are cleared first so the cells show "-" while the fetch runs
                        // and no stale numbers remain for blocks that get no data.
                        ClearControlValues();
                        // Paired with the ShowHideBusyIndicator(false) call at the end of
                        // SetAnalysis.
                        App.ShowHideBusyIndicator(true);

                        #region Start getGlucoseAnalysisDataWorker to fetch measurement record from database for the glucose analysis
                        // DoWork runs on a thread pool thread; completion comes back through
                        // RunWorkerCompleted.
                        getGlucoseAnalysisDataWorker.RunWorkerAsync();
                        #endregion
                    }
                }
            }

            /// <summary>
            /// Runs on the worker thread, so it touches no UI elements and reads only
            /// GeneralDeclaration values.
            /// </summary>
            private List<GlucoseMeasurement> GetAnalysisValues()
            {
                objGlucoseService = new GlucoseMeasurementService();

                #region Get measurement record from database for the glucose pattern analysis
                // Fetches the selected patient's measurements between the global From and To
                // dates.
                var glucoseMeasurements = objGlucoseService.GetGlucoseMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId, GeneralDeclaration.FromDate, GeneralDeclaration.ToDate, false, "");
                #endregion

                return glucoseMeasurements;
            }
   
            /// <summary>
            /// Runs on the UI thread through the dispatcher; a null or empty list shows the no-data
            /// message, otherwise the values are prepared and the per-block cells filled.
            /// </summary>
            public void SetAnalysis(List<GlucoseMeasurement> listOfMeasurements)
            {
                // Null arrives when DoWork failed; both null and empty lead to the message instead
                // of the grid.
                if (listOfMeasurements != null && listOfMeasurements.Count != 0)
                {
                    lblMsg.Visibility = Visibility.Collapsed;
                    btnInfo.Visibility = Visibility.Visible;
                    gridGlucoseAnalysis.Visibility = Visibility.Visible;


                    List<GlucoseMeasurement> listForEveryGlucoseMeasurement = new List<GlucoseMeasurement>();
                    GlucoseMeasurement glucoseMeasurement = new GlucoseMeasurement();

                    // Each measurement gets its value in the user's unit and its time-block name
                    // before being grouped.
                    foreach (GlucoseMeasurement m in listOfMeasurements)
                    {
                        glucoseMeasurement = new GlucoseMeasurement();
                        glucoseMeasurement = m;
                        #region Glucose values for current unit
                        // The unit is compared as its enum name; the same check picks both the
                        // value source and the format string used later by GetAverage and
                        // CalculateAndSetMaxMinValue.
                        if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mg_dL.ToString()))
                        {
                            noOfDecimalsToDisplay = "N0";
                            glucoseMeasurement.SugarLevelForSettingsUnit = m.SugarLevelMgDL;

                        }
                        else if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mmol_L.ToString()))
                        {
                            noOfDecimalsToDisplay = "N1";
                            glucoseMeasurement.SugarLevelForSettingsUnit = m.SugarLevelMMOLL;
                        }
                        #endregion
                        // Measurements with IncludeInGraph false get no block statistics.
                        if (glucoseMeasurement.IncludeInGraph)
                        {
                            listForEveryGlucoseMeasurement.Add(glucoseMeasurement);

                        }                        
                        // Stores the time block as its enum name, derived from the device's
                        // duration setting and the measurement's marking; CalculateAndSetValues
                        // matches against these names.
                        glucoseMeasurement.DayDuration = HelperMethods.GetDurationForGlucoseMeasurements(m.DeviceClassDurationSettingId, (int)m.Marking).ToString();
                    }

                    // This method itself may still switch to the no-data message if every included
                    // measurement falls in a time block the search filter leaves out.
                    CalculateAndSetValues(listForEveryGlucoseMeasurement);

                    
                }
                else
                {
                    gridGlucoseAnalysis.Visibility = Visibility.Hidden;
                    btnInfo.Visibility = Visibility.Hidden;
                    lblMsg.Visibility = Visibility.Visible;
                }

                // Hidden on both branches so each FillData that showed the indicator ends with it
                // gone.
                App.ShowHideBusyIndicator(false);
            }

            /// <summary>
            /// Splits the measurements into seven time blocks and, for each non-empty block, fills
            /// its average, max and min cells; a block with no measurements keeps the "-" text from
            /// ClearControlValues and gets white backgrounds.
            /// </summary>
            private void CalculateAndSetValues(List<GlucoseMeasurement> listOfMeasurements)
            {
                #region  calculate Average, Max and Min for each day's segment
                List<GlucoseMeasurement> listForPreBreakfastSegment = new List<GlucoseMeasurement>();
                List<GlucoseMeasurement> listForPostBreakfastSegment = new List<GlucoseMeasurement>();

                List<GlucoseMeasurement> listForPreLunchSegment = new List<GlucoseMeasurement>();
                List<GlucoseMeasurement> listForPostLunchSegment = new List<GlucoseMeasurement>();

                List<GlucoseMeasurement> listForPreDinnerSegment = new List<GlucoseMeasurement>();
                List<GlucoseMeasurement> listForPostDinnerSegment = new List<GlucoseMeasurement>();

                List<GlucoseMeasurement> listForBedTimeSegment = new List<GlucoseMeasurement>();

                // A block is filled only when the search filter includes it; otherwise its list
                // stays empty and it is treated like a block without data.
                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Pre_Breakfast))
                    listForPreBreakfastSegment = listOfMeasurements.Where(data => data.DayDuration.Equals(GlucoseTimeBlocks.Pre_Breakfast.ToString(), StringComparison.InvariantCultureIgnoreCase)).ToList();

                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Post_Breakfast))
                    listForPostBreakfastSegment = listOfMeasurements.Where(data => data.DayDuration.Equals(GlucoseTimeBlocks.Post_Breakfast.ToString(), StringComparison.InvariantCultureIgnoreCase)).ToList();

                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Pre_Lunch))
                    listForPreLunchSegment = listOfMeasurements.Where(data => data.DayDuration.Equals(GlucoseTimeBlocks.Pre_Lunch.ToString(), StringComparison.InvariantCultureIgnoreCase)).ToList();

                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Post_Lunch))
                    listForPostLunchSegment = listOfMeasurements.Where(data => data.DayDuration.Equals(GlucoseTimeBlocks.Post_Lunch.ToString(), StringComparison.InvariantCultureIgnoreCase)).ToList(); ;

                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Pre_Dinner))
                    listForPreDinnerSegment = listOfMeasurements.Where(data => data.DayDuration.Equals(GlucoseTimeBlocks.Pre_Dinner.ToString(), StringComparison.InvariantCultureIgnoreCase)).ToList();

                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Post_Dinner))
                    listForPostDinnerSegment = listOfMeasurements.Where(data => data.DayDuration.Equals(GlucoseTimeBlocks.Post_Dinner.ToString(), StringComparison.InvariantCultureIgnoreCase)).ToList(); ;


                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Bedtime))
                    listForBedTimeSegment = listOfMeasurements.Where(data => data.DayDuration.Equals(GlucoseTimeBlocks.Bedtime.ToString(), StringComparison.InvariantCultureIgnoreCase)).ToList();
#endregion

                // Becomes true as soon as any block has data; it decides between the grid and the
                // no-data message at the end.
                bool isValueAvailable = false;
                string averageDecimal = string.Empty;
                #region PreBreakfast
                // The same pattern repeats for every block: average text, then the max cell, then
                // the min cell; the min call runs after the max call has already rewritten
                // DayDuration on the tied measurements, which does not affect the block lists
                // built above.
                if (listForPreBreakfastSegment.Count != 0)
                {
                    // Average over valid measurements only; max and min below use every
                    // measurement in the block.
                    txtblkAvgPreBreakfast.Text = GetAverage(listForPreBreakfastSegment);

                    CalculateAndSetMaxMinValue(listForPreBreakfastSegment, txtblkMaxPreBreakfast, txtblkMaxPreBreakfastDate, imgMaxPreBreakfast, true);
                    CalculateAndSetMaxMinValue(listForPreBreakfastSegment, txtblkMinPreBreakfast, txtblkMinPreBreakfastDate, imgMinPreBreakfast, false);
                    isValueAvailable = true; 
                }
                else
                {
                    // An empty block's three cells get a white background.
                    bdrAvgPreBreakfast.Background = Brushes.White;
                    bdrMaxPreBreakfast.Background = Brushes.White;
                    bdrMinPreBreakfast.Background = Brushes.White;
                }
                #endregion

                #region PostBreakFast
                if (listForPostBreakfastSegment.Count != 0)
                {
                    txtblkAvgPostBreakfast.Text = GetAverage(listForPostBreakfastSegment);
                    CalculateAndSetMaxMinValue(listForPostBreakfastSegment, txtblkMaxPostBreakfast, txtblkMaxPostBreakfastDate, imgMaxPostBreakfast, true);
                    CalculateAndSetMaxMinValue(listForPostBreakfastSegment, txtblkMinPostBreakfast, txtblkMinPostBreakfastDate, imgMinPostBreakfast, false);
                    isValueAvailable = true;
                }
                else
                {
                    bdrAvgPostBreakfast.Background = Brushes.White;
                    bdrMaxPostBreakfast.Background = Brushes.White;
                    bdrMinPostBreakfast.Background = Brushes.White;
                }
                #endregion

                #region PreLunch
                if (listForPreLunchSegment.Count != 0)
                {
                    txtblkAvgPreLunch.Text = GetAverage(listForPreLunchSegment);
                    CalculateAndSetMaxMinValue(listForPreLunchSegment, txtblkMaxPreLunch, txtblkMaxPreLunchDate, imgMaxPreLunch, true);
                    CalculateAndSetMaxMinValue(listForPreLunchSegment, txtblkMinPreLunch, txtblkMinPreLunchDate, imgMinPreLunch, false);
                    isValueAvailable = true;
                }
                else
                {
                    bdrAvgPreLunch.Background = Brushes.White;
                    bdrMaxPreLunch.Background = Brushes.White;
                    bdrMinPreLunch.Background = Brushes.White;
                }
                #endregion

                #region PostLunch
                if (listForPostLunchSegment.Count != 0)
                {
                    txtblkAvgPostLunch.Text = GetAverage(listForPostLunchSegment);
                    CalculateAndSetMaxMinValue(listForPostLunchSegment, txtblkMaxPostLunch, txtblkMaxPostLunchDate, imgMaxPostLunch, true);
                    CalculateAndSetMaxMinValue(listForPostLunchSegment, txtblkMinPostLunch, txtblkMinPostLunchDate, imgMinPostLunch, false);

                    isValueAvailable = true;
                }
                else
                {
                    bdrAvgPostLunch.Background = Brushes.White;
                    bdrMaxPostLunch.Background = Brushes.White;
                    bdrMinPostLunch.Background = Brushes.White;
                }
                #endregion

                #region PreDinner
                if (listForPreDinnerSegment.Count != 0)
                {
                    txtblkAvgPreDinner.Text = GetAverage(listForPreDinnerSegment);
                    CalculateAndSetMaxMinValue(listForPreDinnerSegment, txtblkMaxPreDinner, txtblkMaxPreDinnerDate, imgMaxPreDinner, true);

                    CalculateAndSetMaxMinValue(listForPreDinnerSegment, txtblkMinPreDinner, txtblkMinPreDinnerDate, imgMinPreDinner, false);
                    isValueAvailable = true;
                }
                else
                {
                    bdrAvgPreDinner.Background = Brushes.White;
                    bdrMaxPreDinner.Background = Brushes.White;
                    bdrMinPreDinner.Background = Brushes.White;
                }
                #endregion

                #region PostDinner
                if (listForPostDinnerSegment.Count != 0)
                {
                    txtblkAvgPostDinner.Text = GetAverage(listForPostDinnerSegment);
                    CalculateAndSetMaxMinValue(listForPostDinnerSegment, txtblkMaxPostDinner, txtblkMaxPostDinnerDate, imgMaxPostDinner, true);
                    CalculateAndSetMaxMinValue(listForPostDinnerSegment, txtblkMinPostDinner, txtblkMinPostDinnerDate, imgMinPostDinner, false);
                    isValueAvailable = true;
                }
                else
                {
                    bdrAvgPostDinner.Background = Brushes.White;
                    bdrMaxPostDinner.Background = Brushes.White;
                    bdrMinPostDinner.Background = Brushes.White;
                }
                #endregion

                #region BedTime
                if (listForBedTimeSegment.Count != 0)
                {
                    txtblkAvgBedTime.Text = GetAverage(listForBedTimeSegment);
                    CalculateAndSetMaxMinValue(listForBedTimeSegment, txtblkMaxBedTime, txtblkMaxBedTimeDate, imgMaxBedTime, true);
                    CalculateAndSetMaxMinValue(listForBedTimeSegment, txtblkMinBedTime, txtblkMinBedTimeDate, imgMinBedTime, false);
                    isValueAvailable = true;
                }
                else
                {
                    bdrAvgBedTime.Background = Brushes.White;
                    bdrMaxBedTime.Background = Brushes.White;
                    bdrMinBedTime.Background = Brushes.White;
                }
                #endregion

                // Reached with measurements present but none in a selected block, for example when
                // only bedtime readings exist and the filter excludes bedtime; the message then
                // replaces the grid.
                if (!isValueAvailable)
                {
                    gridGlucoseAnalysis.Visibility = Visibility.Hidden;
                    lblMsg.Visibility = Visibility.Visible;
                    btnInfo.Visibility = Visibility.Hidden;
                   
                }
                else
                {
                    gridGlucoseAnalysis.Visibility = Visibility.Visible;
                    lblMsg.Visibility = Visibility.Collapsed;
                    btnInfo.Visibility = Visibility.Visible;
                }
            }
            
            private List<GlucoseMeasurement> GetFilteredGlucoseMeasurements(List<GlucoseMeasurement> listOfMeasurements, GlucoseTimeBlocks glucoseTimeBlocks)
            {

                List<GlucoseMeasurement> listOfGlucoseTimeBlock = new List<GlucoseMeasurement>();
                foreach (GlucoseMeasurement data in listOfMeasurements)
                {
                    data.DayDuration = HelperMethods.GetDurationForGlucoseMeasurements(data.DeviceClassDurationSettingId, (int)data.Marking).ToString();
                    if (data.DayDuration == glucoseTimeBlocks.ToString())
                    {
                        listOfGlucoseTimeBlock.Add(data);
                    }
                }
                return listOfGlucoseTimeBlock;

            }

            /// <summary>
            /// Drops measurements flagged IsInvalidData, returns "-" if none remain, else formats
            /// the mean of SugarLevelForSettingsUnit; for 5.0, 6.0 and 7.3 mmol/L the mean is 18.3
            /// / 3 = 6.1, passed on with "N1".
            /// </summary>
            private string GetAverage(List<GlucoseMeasurement> listOfMeasurements)
            {
                listOfMeasurements = listOfMeasurements.Where(t => t.IsInvalidData == false).ToList();
                if (listOfMeasurements.Count == 0)
                return noDataFoundValue;

                // Average over decimals does not throw here because the empty case returned above.
                decimal breakfastAvg = listOfMeasurements.Select(breakfastData => breakfastData.SugarLevelForSettingsUnit).Average();

                string result = HelperMethods.GetEmptyStringForZeroOrNull(breakfastAvg, noOfDecimalsToDisplay);


                return result;
            }


            /// <summary>
            /// Fills one max or min cell: finds the extreme value, writes it (or a High/Low text),
            /// shows the date and time of its newest occurrence, attaches a tooltip listing every
            /// occurrence, and shows the comment image when there is a comment or a tie. Callers
            /// pass only non-empty lists, which the indexing at [0] below relies on.
            /// </summary>
            private void CalculateAndSetMaxMinValue(List<GlucoseMeasurement> listOfMeasurements, TextBlock txtblkMeasurement, TextBlock txtblkDate, Image img, Boolean calculateMax = true)
            {
                var commentAvailable = false;
                decimal maxMinGlucoseMeasurement = 0;
                
                #region calculate whether it is max or min
                if (calculateMax)
                {
                   // The extreme is taken over all measurements in the block, including ones
                   // flagged IsInvalidData.
                   maxMinGlucoseMeasurement = listOfMeasurements.OrderByDescending(list => list.MeasurementDate).Select(list => list.SugarLevelForSettingsUnit).Max();
                }
                else
                {
                  maxMinGlucoseMeasurement = listOfMeasurements.OrderByDescending(list => list.MeasurementDate).Select(list => list.SugarLevelForSettingsUnit).Min();

                }
                #endregion

                
                #region Order List by Max or Min glucose value
                // Every measurement equal to the extreme, newest first by MeasurementDate; it has
                // at least one entry because the extreme came from this same list, and its first
                // entry supplies the date cell.
                var sortedListOfMeasurements = listOfMeasurements.Where(list => list.SugarLevelForSettingsUnit.Equals(maxMinGlucoseMeasurement)).OrderByDescending(list => list.MeasurementDate).ToList();
                

                #endregion

                #region Measurement type selected and fetch its high or low value
                decimal highValue = new decimal();
                decimal lowValue = new decimal();
                // Thresholds for the High/Low texts come from global settings in the same unit as
                // the value being tested.
                if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mg_dL.ToString()))
                {
                   highValue = (decimal)GeneralDeclaration.glucoseMgDlMaxValue;
                   lowValue =  (decimal)GeneralDeclaration.glucoseMgDlMinValue;
                }

                else if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mmol_L.ToString()))
                {
                    highValue = GeneralDeclaration.glucoseMmolMaxValue;
                    lowValue = GeneralDeclaration.glucoseMmolMinValue;
                }

                string maxValueToBeDisplayed = string.Empty;

                #region Set Max Glucose Values
                // Bounds are inclusive: a value equal to the high threshold shows the High
                // resource text and one equal to the low threshold shows Low; only values strictly
                // between them are shown as numbers.
                if (maxMinGlucoseMeasurement >= highValue)
                    maxValueToBeDisplayed = App.Current.Resources["Glucose_SugarLevel_High"].ToString();

                else if (maxMinGlucoseMeasurement <= lowValue)
                    maxValueToBeDisplayed = App.Current.Resources["Glucose_SugarLevel_Low"].ToString();
                else
                    maxValueToBeDisplayed = HelperMethods.GetEmptyStringForZeroOrNull(maxMinGlucoseMeasurement, noOfDecimalsToDisplay);


                
                #endregion

                // Tooltip rows are the tied measurements, each given a localized time-block name
                // and the same display text as the cell.
                var listOfMeasurementsForTooltip = new List<GlucoseMeasurement>();
                foreach (var data in sortedListOfMeasurements)
                {
                    // Looks up the application resource keyed by the time-block enum name; this
                    // replaces the enum name stored earlier in DayDuration on the same measurement
                    // object.
                    data.DayDuration = App.Current.Resources[HelperMethods.GetDurationForGlucoseMeasurements(data.DeviceClassDurationSettingId, (int)data.Marking).ToString()].ToString();
                    data.SugarLevelStringForSettingsUnit = maxValueToBeDisplayed;
                    listOfMeasurementsForTooltip.Add(data);
                }
                #endregion
                #region Set result to label and tooltip to stack panel created by label and image

                txtblkMeasurement.Text = maxValueToBeDisplayed;
                // The date is shown with the culture's short date pattern minus its year part,
                // leaving day and month (for example "3/14" out of "3/14/2024" in a month-first
                // culture) with no year. The time
                // is formatted with the English culture, so it does not follow the culture that
                // was set on the worker thread.
                txtblkDate.Text = HelperMethods.GetShortDayMonth(Convert.ToDateTime(sortedListOfMeasurements[0].MeasurementDate)) + dateTimeSeperator + Convert.ToDateTime(sortedListOfMeasurements[0].MeasurementTime).ToString(
                        GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);

                // With one occurrence, the comment image appears only if that measurement has a
                // non-empty comment; with several, it always appears so the tooltip's list of
                // occurrences is flagged.
                if (sortedListOfMeasurements.Count == 1)
                {
                    if (sortedListOfMeasurements[0].Comment != string.Empty && sortedListOfMeasurements[0].Comment != null)
                    {
                        commentAvailable = true;
                    }
                    else
                    {
                        commentAvailable = false;
                    }
                }
                else if (sortedListOfMeasurements.Count > 1)
                {
                    commentAvailable = true;
                }
                else
                {
                    commentAvailable = false;
                }
                // The tooltip is attached whether or not the image is shown.
                SetTooltip(txtblkDate, listOfMeasurementsForTooltip);

                if (commentAvailable)
                {
                    #region  image comment with tooltip if measurement is more than one in this particular value
                    img.Visibility = Visibility.Visible;
                    #endregion
                }
                else
                {
                    #region single glucose measurement
                    img.Visibility = Visibility.Collapsed;
                    #endregion
                }
                #endregion
            }

        /// <summary>
        /// Builds a tooltip control whose grid lists the given measurements and attaches it to the
        /// StackPanel that directly contains the date text block; that parent must be a StackPanel,
        /// and the show duration of 999999 ms keeps it open about 16.7 minutes.
        /// </summary>
        private void SetTooltip(TextBlock txtblk, List<GlucoseMeasurement> glucoseMeasurement)
        {
            Modules.Glucose.ucGlucoseAnalysisTooltip tooltipControl = new Modules.Glucose.ucGlucoseAnalysisTooltip();
            tooltipControl.dgDataArea.ItemsSource = glucoseMeasurement;
            ToolTipService.SetShowDuration(txtblk.Parent as StackPanel, 999999);
            (txtblk.Parent as StackPanel).ToolTip = tooltipControl;

        }

        /// <summary>
        /// Resets every value cell to "-", empties every date cell and collapses every comment
        /// image before a new fetch; tooltips and border backgrounds are left as they are.
        /// </summary>
        private void ClearControlValues()
        {
            txtblkAvgPreBreakfast.Text = noDataFoundValue;
            txtblkAvgPostBreakfast.Text = noDataFoundValue;
            txtblkAvgPreLunch.Text = noDataFoundValue;
            txtblkAvgPostLunch.Text = noDataFoundValue;
            txtblkAvgPreDinner.Text = noDataFoundValue;
            txtblkAvgPostDinner.Text = noDataFoundValue;
            txtblkAvgBedTime.Text = noDataFoundValue;

            txtblkMaxPreBreakfast.Text = noDataFoundValue;
            txtblkMaxPostBreakfast.Text = noDataFoundValue;
            txtblkMaxPreLunch.Text = noDataFoundValue;
            txtblkMaxPostLunch.Text = noDataFoundValue;
            txtblkMaxPreDinner.Text = noDataFoundValue;
            txtblkMaxPostDinner.Text = noDataFoundValue;
            txtblkMaxBedTime.Text = noDataFoundValue;

            txtblkMaxPreBreakfastDate.Text = string.Empty;
            txtblkMaxPostBreakfastDate.Text = string.Empty;
            txtblkMaxPreLunchDate.Text = string.Empty;
            txtblkMaxPostLunchDate.Text = string.Empty;
            txtblkMaxPreDinnerDate.Text = string.Empty;
            txtblkMaxPostDinnerDate.Text = string.Empty;
            txtblkMaxBedTimeDate.Text = string.Empty;

            imgMaxPreBreakfast.Visibility = Visibility.Collapsed;
            imgMaxPostBreakfast.Visibility = Visibility.Collapsed;
            imgMaxPreLunch.Visibility = Visibility.Collapsed;
            imgMaxPostLunch.Visibility = Visibility.Collapsed;
            imgMaxPreDinner.Visibility = Visibility.Collapsed;
            imgMaxPostDinner.Visibility = Visibility.Collapsed;
            imgMaxBedTime.Visibility = Visibility.Collapsed;

            txtblkMinPreBreakfast.Text = noDataFoundValue;
            txtblkMinPostBreakfast.Text = noDataFoundValue;
            txtblkMinPreLunch.Text = noDataFoundValue;
            txtblkMinPostLunch.Text = noDataFoundValue;
            txtblkMinPreDinner.Text = noDataFoundValue;
            txtblkMinPostDinner.Text = noDataFoundValue;
            txtblkMinBedTime.Text = noDataFoundValue;

            txtblkMinPreBreakfastDate.Text = string.Empty;
            txtblkMinPostBreakfastDate.Text = string.Empty;
            txtblkMinPreLunchDate.Text = string.Empty;
            txtblkMinPostLunchDate.Text = string.Empty;
            txtblkMinPreDinnerDate.Text = string.Empty;
            txtblkMinPostDinnerDate.Text = string.Empty;
            txtblkMinBedTimeDate.Text = string.Empty;

            imgMinPreBreakfast.Visibility = Visibility.Collapsed;
            imgMinPostBreakfast.Visibility = Visibility.Collapsed;
            imgMinPreLunch.Visibility = Visibility.Collapsed;
            imgMinPostLunch.Visibility = Visibility.Collapsed;
            imgMinPreDinner.Visibility = Visibility.Collapsed;
            imgMinPostDinner.Visibility = Visibility.Collapsed;
            imgMinBedTime.Visibility = Visibility.Collapsed;
        }


        private void SetWHOColorInAverageBorder(string bindingValue, Border bdrAverageValue)
        {
            System.Windows.Data.Binding myBinding = new System.Windows.Data.Binding();
            myBinding.Source = bindingValue;
            bdrAverageValue.SetBinding(Border.BackgroundProperty, myBinding);
        }

        #region Procedure to prepare Glucose measurement for Print Layout
        /// <summary>
        /// Hides the comment images when preparing the print layout.
        /// </summary>
        private void ControlsVisibilityForPdf()
        {

            // Print output shows no comment images, min cells first and then max cells.
            imgMinPreBreakfast.Visibility = Visibility.Collapsed;
            imgMinPostBreakfast.Visibility = Visibility.Collapsed;
            imgMinPreLunch.Visibility = Visibility.Collapsed;
            imgMinPostLunch.Visibility = Visibility.Collapsed;
            imgMinPreDinner.Visibility = Visibility.Collapsed;
            imgMinPostDinner.Visibility = Visibility.Collapsed;
            imgMinBedTime.Visibility = Visibility.Collapsed;

            imgMaxPreBreakfast.Visibility = Visibility.Collapsed;
            imgMaxPostBreakfast.Visibility = Visibility.Collapsed;
            imgMaxPreLunch.Visibility = Visibility.Collapsed;
            imgMaxPostLunch.Visibility = Visibility.Collapsed;
            imgMaxPreDinner.Visibility = Visibility.Collapsed;
            imgMaxPostDinner.Visibility = Visibility.Collapsed;
            imgMaxBedTime.Visibility = Visibility.Collapsed;

           
        }
        #endregion
        #endregion
    }
}
