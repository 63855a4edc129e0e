/*
 * Shows a blood-pressure analysis for the selected patient. For each time slot (morning, daytime,
 * evening, night) and for the whole day, it fills average, maximum and minimum systolic, diastolic
 * and pulse values into text blocks, colors the average cells and attaches tooltips that list the
 * matching readings. A refresh starts in FillData, which clears the screen, shows the app busy
 * indicator and starts a BackgroundWorker. The worker's DoWork loads raw readings into the shared
 * lstMeasurement field and returns grouped averages, and its completion queues setAnalysis on the
 * dispatcher. setAnalysis chooses between the result grid and the no-data message, calls
 * GetAverageValues and then SetValues, hides the busy indicator and re-enables the tabs that
 * DoPageLoad disabled. The patient id, date range and selected time slots are read from
 * GeneralDeclaration at the moment each step runs.
 */
#region Using Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
#endregion

namespace Belrilin.HealthCoach.Client
{
    public partial class ucBPAnalysis : UserControl
    {
        #region Global Declaration

        /// <summary>
        /// Raw readings for the current patient and date range. getAnalysisValues replaces this
        /// list on the worker thread, and setAnalysis and SetValues read it on the UI thread.
        /// DoWork finishes before RunWorkerCompleted queues setAnalysis, so the UI side always sees
        /// the list from the load that just ended.
        /// </summary>
        List<Measurements> lstMeasurement = new List<Measurements>();
        /// <summary>
        /// Created again in the Loaded handler and on every worker run, so each load works through
        /// a new service instance.
        /// </summary>
        MeasurementsService objMeasurementService;
        /// <summary>
        /// One worker serves the whole control; FillData checks IsBusy, so at most one load runs at
        /// a time and later requests made during it are not queued.
        /// </summary>
        BackgroundWorker getAnalysisDataWorker;
        /// <summary>
        /// Placed between the short date and the formatted time in every max and min date text, so
        /// the result reads as date, comma, space, time.
        /// </summary>
        string dateTimeSeperator = ", ";
        /// <summary>
        /// Shown in every value and average cell that has no figure; date cells use string.Empty
        /// instead, so a cleared row shows a dash and no date.
        /// </summary>
        string noDataFoundValue = "-";
        /// <summary>
        /// True only when the bool constructor receives true; the Loaded handler then leaves
        /// App.dataAnalysis pointing at whatever instance it already held.
        /// </summary>
        bool isPrintLayout;
        #endregion

        #region Constructor

        /// <summary>
        /// Builds the on-screen instance with print layout off. The Loaded handler and both worker
        /// callbacks are attached once here, so the worker exists before any FillData call can test
        /// IsBusy.
        /// </summary>
        public ucBPAnalysis()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucDataAnalysis_Loaded);
            isPrintLayout = false;

            getAnalysisDataWorker = new BackgroundWorker();
            getAnalysisDataWorker.DoWork += new DoWorkEventHandler(getAnalysisDataWorker_DoWork);
            getAnalysisDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(getAnalysisDataWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Same wiring as the default constructor, but the caller chooses the print flag; with
        /// true, this copy loads its data without replacing the instance stored in
        /// App.dataAnalysis.
        /// </summary>
        public ucBPAnalysis(bool isPrint)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucDataAnalysis_Loaded);
            isPrintLayout = isPrint;

            getAnalysisDataWorker = new BackgroundWorker();
            getAnalysisDataWorker.DoWork += new DoWorkEventHandler(getAnalysisDataWorker_DoWork);
            getAnalysisDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(getAnalysisDataWorker_RunWorkerCompleted);
        }

        #endregion

        #region UserDefined Methods

        /// <summary>
        /// Runs each time WPF raises Loaded, which can happen more than once when the control
        /// re-enters the visual tree. Each time the service is recreated and, outside print layout,
        /// App.dataAnalysis is pointed at this control.
        /// </summary>
        public void ucDataAnalysis_Loaded(object sender, RoutedEventArgs e)
        {
            // The as cast turns any sender that is not a ucBPAnalysis into null, which would then
            // be stored in App.dataAnalysis.
            if (sender != null && !isPrintLayout)
                App.dataAnalysis = sender as ucBPAnalysis;
            
            objMeasurementService = new MeasurementsService();
        }

        private void btn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void btn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void btnCalculate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Recalculates the analysis for the search filter's dates, as DoPageLoad does.
                FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                GeneralMethods.HandleError(ex);
            }
        }

        private void dpAverageFrom_KeyUp(object sender, KeyEventArgs e)
        {
            // Only the Return key recalculates; every other key passes with no action, so typing a
            // date does not start one load per character.
            if (e.Key == Key.Return)
            {
                // Reuses the button handler, including its error handling; the handler never reads
                // its event args, so an empty RoutedEventArgs is enough.
                btnCalculate_Click(sender, new RoutedEventArgs());
            }
        }

        private void dpAverageFrom_KeyDown(object sender, KeyEventArgs e)
        {
            // Both date pickers hand every KeyDown, with the original sender and event args, to
            // the same GeneralValidations.ValidDateCharacters check.
            GeneralValidations.ValidDateCharacters(sender, e);
        }

        private void dpAverageTo_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidDateCharacters(sender, e);
        }

        private void dpAverageFrom_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void dpAverageTo_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void btnWHO_Click(object sender, RoutedEventArgs e)
        {
            // Opens chInformation as a modal window; ShowDialog blocks this handler until the
            // window closes.
            chInformation ci = new chInformation();
            ci.ShowDialog();
        }

        /// <summary>
        /// Runs on a worker thread, so it touches no control. It only calls getAnalysisValues,
        /// which fills lstMeasurement as a side effect and returns the grouped averages as e.Result
        /// for the completion handler.
        /// </summary>
        private void getAnalysisDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Gives this worker thread GeneralDeclaration.startupCultureInfo before any
                // service call runs, so formatting and parsing done on this thread follow that
                // culture rather than the thread's default.
                System.Threading.Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                e.Result = getAnalysisValues();
            }
            catch(Exception ex)
            {
                // When an error is handled here, e.Result is never set, and the completion handler
                // passes null on to setAnalysis.
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Passes the worker result to setAnalysis through Dispatcher.BeginInvoke. The UI update
        /// then runs as a separate dispatcher operation on this control's thread after this handler
        /// returns, and the try block only covers the queuing, not setAnalysis itself.
        /// </summary>
        private void getAnalysisDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                this.Dispatcher.BeginInvoke(new Action<List<List<Measurements>>>(setAnalysis), e.Result);
            }
            catch(Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// The load tabs are disabled before the search filter loads, so the user cannot switch
        /// tabs until setAnalysis, or FillData when it drops the load, enables them again.
        /// </summary>
        public void DoPageLoad()
        {
            DisableLoadControls();
            // searchFilter.DoPageLoad runs before FillData, and the worker reads
            // GeneralDeclaration.FromDate and ToDate only after both calls.
            searchFilter.DoPageLoad();
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }



        /// <summary>
        /// Fills the average cells of the four slots and the all-day row from the grouped averages.
        /// Entries are summed per TimePeriod. A slot's divisor becomes the Count of the last inner
        /// list that held an entry of that period, and starts at 1. Example: one inner list with
        /// two Morning entries of AvgSystolic 130 and 141 gives 271 / 2 = 135.5, shown as 136.
        /// </summary>
        public void GetAverageValues(List<List<Measurements>> listOfAverages)
        {
            double morningSystolicTotalAvg = 0;
            double morningDiastolicTotalAvg = 0;
            double morningPulseTotalAvg = 0;
            // Each divisor starts at 1, so a slot with no entries still divides without a zero
            // divisor; its total stays 0 and adds nothing to the all-day sums.
            double morningWeightage = 1;
            double dayTimeSystolicTotalAvg = 0;
            double dayTimeDiastolicTotalAvg = 0;
            double dayTimePulseTotalAvg = 0;
            double dayTimeWeightage = 1;
            double eveningSystolicTotalAvg = 0;
            double eveningDiastolicTotalAvg = 0;
            double eveningPulseTotalAvg = 0;
            double eveningWeightage = 1;
            double nightSystolicTotalAvg = 0;
            double nightDiastolicTotalAvg = 0;
            double nightPulseTotalAvg = 0;
            double nightWeightage = 1;
            // Counts the slots whose systolic total is above zero and becomes the divisor for the
            // all-day figures; it stays 0 only when every systolic total is 0, and the all-day
            // branch below is then not taken.
            double totalWeightage = 0;

            // Entries whose TimePeriod matches none of the four branches are skipped and affect
            // neither the totals nor the divisors.
            foreach (var intList in listOfAverages)
            {
                foreach (var data in intList)
                {
                    if (data.TimePeriod == TimePeriod.Daytime)
                    {
                        dayTimeSystolicTotalAvg = dayTimeSystolicTotalAvg + data.AvgSystolic;
                        dayTimeDiastolicTotalAvg = dayTimeDiastolicTotalAvg + data.AvgDiastolic;
                        dayTimePulseTotalAvg = dayTimePulseTotalAvg + data.AvgPulse;
                        // The divisor is the size of the whole inner list, not the number of
                        // Daytime entries in it; the other three slots follow the same rule.
                        dayTimeWeightage = intList.Count;
                    }
                    else if (data.TimePeriod == TimePeriod.Evening)
                    {
                        eveningSystolicTotalAvg = eveningSystolicTotalAvg + data.AvgSystolic;
                        eveningDiastolicTotalAvg = eveningDiastolicTotalAvg + data.AvgDiastolic;
                        eveningPulseTotalAvg = eveningPulseTotalAvg + data.AvgPulse;
                        eveningWeightage = intList.Count;
                    }
                    else if (data.TimePeriod == TimePeriod.Morning)
                    {
                        morningSystolicTotalAvg = morningSystolicTotalAvg + data.AvgSystolic;
                        morningDiastolicTotalAvg = morningDiastolicTotalAvg + data.AvgDiastolic;
                        morningPulseTotalAvg = morningPulseTotalAvg + data.AvgPulse;
                        morningWeightage = intList.Count;
                    }
                    else if (data.TimePeriod == TimePeriod.Night)
                    {
                        nightSystolicTotalAvg = nightSystolicTotalAvg + data.AvgSystolic;
                        nightDiastolicTotalAvg = nightDiastolicTotalAvg + data.AvgDiastolic;
                        nightPulseTotalAvg = nightPulseTotalAvg + data.AvgPulse;
                        nightWeightage = intList.Count;
                    }
                }
            }

            // A slot shows dashes when it is not among the selected search slots or its systolic
            // total is 0. A slot left out of the search that still holds data adds 1 to
            // totalWeightage, so it still counts toward the all-day divisor.
            if (!GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Morning) || morningSystolicTotalAvg == 0)
            {
                txtblkMorningSystolicAvg.Text = noDataFoundValue;
                txtblkMorningDiastolicAvg.Text = noDataFoundValue;
                txtblkMorningPulseAvg.Text = noDataFoundValue;
                if (morningSystolicTotalAvg > 0)
                    totalWeightage += 1;
            }
            else
            {
                // MidpointRounding.AwayFromZero turns 126.5 into 127, where the default banker's
                // rounding would give 126.
                txtblkMorningSystolicAvg.Text = Math.Round((morningSystolicTotalAvg / morningWeightage), MidpointRounding.AwayFromZero).ToString();
                txtblkMorningDiastolicAvg.Text = Math.Round((morningDiastolicTotalAvg / morningWeightage), MidpointRounding.AwayFromZero).ToString();
                // The color lookup parses the rounded texts back into numbers, so the color
                // follows the figures on screen; one color is applied to both the systolic and the
                // diastolic border, and the pulse cell gets none.
                var whoAreaType = HelperMethods.GetChartAreaColor(Convert.ToDouble(txtblkMorningSystolicAvg.Text), Convert.ToDouble(txtblkMorningDiastolicAvg.Text));
                SetWHOColorInAverageBorder(whoAreaType, txtblkMorningSystolicAvg);
                SetWHOColorInAverageBorder(whoAreaType, txtblkMorningDiastolicAvg);
                txtblkMorningPulseAvg.Text = Math.Round((morningPulseTotalAvg / morningWeightage), MidpointRounding.AwayFromZero).ToString();
                totalWeightage += 1;
            }

            // Same rules as the morning block, using the daytime totals, divisor and cells.
            if (!GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Daytime) || dayTimeSystolicTotalAvg == 0)
            {
                txtblkDayTimeSystolicAvg.Text = noDataFoundValue;
                txtblkDayTimeDiastolicAvg.Text = noDataFoundValue;
                txtblkDayTimePulseAvg.Text = noDataFoundValue;
                if (dayTimeSystolicTotalAvg > 0)
                    totalWeightage += 1;
            }
            else
            {
                txtblkDayTimeSystolicAvg.Text = Math.Round((dayTimeSystolicTotalAvg / dayTimeWeightage), MidpointRounding.AwayFromZero).ToString();
                txtblkDayTimeDiastolicAvg.Text = Math.Round((dayTimeDiastolicTotalAvg / dayTimeWeightage), MidpointRounding.AwayFromZero).ToString();
                var whoAreaType = HelperMethods.GetChartAreaColor(Convert.ToDouble(txtblkDayTimeSystolicAvg.Text), Convert.ToDouble(txtblkDayTimeDiastolicAvg.Text));
                SetWHOColorInAverageBorder(whoAreaType, txtblkDayTimeSystolicAvg);
                SetWHOColorInAverageBorder(whoAreaType, txtblkDayTimeDiastolicAvg);
                txtblkDayTimePulseAvg.Text = Math.Round((dayTimePulseTotalAvg / dayTimeWeightage), MidpointRounding.AwayFromZero).ToString();
                totalWeightage += 1;
            }

            // Same rules as the morning block, using the evening totals, divisor and cells.
            if (!GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Evening) || eveningSystolicTotalAvg == 0)
            {
                txtblkEveningSystolicAvg.Text = noDataFoundValue;
                txtblkEveningDiastolicAvg.Text = noDataFoundValue;
                txtblkEveningPulseAvg.Text = noDataFoundValue;
                if (eveningSystolicTotalAvg > 0)
                    totalWeightage = totalWeightage + 1;
            }
            else
            {
                txtblkEveningSystolicAvg.Text = Math.Round((eveningSystolicTotalAvg / eveningWeightage), MidpointRounding.AwayFromZero).ToString();
                txtblkEveningDiastolicAvg.Text = Math.Round((eveningDiastolicTotalAvg / eveningWeightage), MidpointRounding.AwayFromZero).ToString();
                var whoAreaType = HelperMethods.GetChartAreaColor(Convert.ToDouble(txtblkEveningSystolicAvg.Text), Convert.ToDouble(txtblkEveningDiastolicAvg.Text));
                SetWHOColorInAverageBorder(whoAreaType, txtblkEveningSystolicAvg);
                SetWHOColorInAverageBorder(whoAreaType, txtblkEveningDiastolicAvg);
                txtblkEveningPulseAvg.Text = Math.Round((eveningPulseTotalAvg / eveningWeightage), MidpointRounding.AwayFromZero).ToString();
                totalWeightage += 1;
            }


            // Same rules as the morning block, using the night totals, divisor and cells.
            if (!GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Night) || nightSystolicTotalAvg == 0)
            {
                txtblkNightSystolicAvg.Text = noDataFoundValue;
                txtblkNightDiastolicAvg.Text = noDataFoundValue;
                txtblkNightPulseAvg.Text = noDataFoundValue;
                if (nightSystolicTotalAvg > 0)
                    totalWeightage += 1;
            }
            else
            {
                txtblkNightSystolicAvg.Text = Math.Round((nightSystolicTotalAvg / nightWeightage), MidpointRounding.AwayFromZero).ToString();
                txtblkNightDiastolicAvg.Text = Math.Round((nightDiastolicTotalAvg / nightWeightage), MidpointRounding.AwayFromZero).ToString();
                var whoAreaType = HelperMethods.GetChartAreaColor(Convert.ToDouble(txtblkNightSystolicAvg.Text), Convert.ToDouble(txtblkNightDiastolicAvg.Text));
                SetWHOColorInAverageBorder(whoAreaType, txtblkNightSystolicAvg);
                SetWHOColorInAverageBorder(whoAreaType, txtblkNightDiastolicAvg);
                txtblkNightPulseAvg.Text = Math.Round((nightPulseTotalAvg / nightWeightage), MidpointRounding.AwayFromZero).ToString();
                totalWeightage += 1;
            }

            // The all-day figures appear whenever any slot has a systolic total above 0, including
            // a slot that was shown with dashes because it is not among the selected search slots.
            if ((morningSystolicTotalAvg + dayTimeSystolicTotalAvg + eveningSystolicTotalAvg + nightSystolicTotalAvg) == 0)
            {
                txtblkAllDaySystolicAvg.Text = noDataFoundValue;
                txtblkAllDayDiastolicAvg.Text = noDataFoundValue;
                txtblkAllDayPulseAvg.Text = noDataFoundValue;

            }
            else
            {
                // Each slot's own average is summed and divided by totalWeightage, so every slot
                // with data weighs the same regardless of its reading count. Example: morning 135
                // and night 120 with the other slots empty gives (135 + 0 + 0 + 120) / 2 = 127.5,
                // rounded away from zero to 128.
                txtblkAllDaySystolicAvg.Text = Math.Round((((morningSystolicTotalAvg / morningWeightage) + (dayTimeSystolicTotalAvg / dayTimeWeightage) + (eveningSystolicTotalAvg / eveningWeightage) + (nightSystolicTotalAvg / nightWeightage)) / totalWeightage), MidpointRounding.AwayFromZero).ToString();
                txtblkAllDayDiastolicAvg.Text = Math.Round((((morningDiastolicTotalAvg / morningWeightage) + (dayTimeDiastolicTotalAvg / dayTimeWeightage) + (eveningDiastolicTotalAvg / eveningWeightage) + (nightDiastolicTotalAvg / nightWeightage)) / totalWeightage), MidpointRounding.AwayFromZero).ToString();
                // The all-day color comes from the rounded all-day texts, just as each slot's
                // color comes from its own rounded texts.
                var whoAreaType = HelperMethods.GetChartAreaColor(Convert.ToDouble(txtblkAllDaySystolicAvg.Text), Convert.ToDouble(txtblkAllDayDiastolicAvg.Text));
                SetWHOColorInAverageBorder(whoAreaType, txtblkAllDaySystolicAvg);
                SetWHOColorInAverageBorder(whoAreaType, txtblkAllDayDiastolicAvg);
                txtblkAllDayPulseAvg.Text = Math.Round((((morningPulseTotalAvg / morningWeightage) + (dayTimePulseTotalAvg / dayTimeWeightage) + (eveningPulseTotalAvg / eveningWeightage) + (nightPulseTotalAvg / nightWeightage)) / totalWeightage), MidpointRounding.AwayFromZero).ToString();

            }



        }

        /// <summary>
        /// Binds the Background of the Border that directly holds the text block to the color
        /// string itself. With no Path set, the binding source is the whole string and WPF converts
        /// it into a brush. The text block's parent must be a Border; otherwise border is null and
        /// SetBinding throws.
        /// </summary>
        private void SetWHOColorInAverageBorder(string bindingValue, TextBlock txtblkAvg)
        {
            Border border = txtblkAvg.Parent as Border;

            Binding myBinding = new Binding();
            myBinding.Source = bindingValue;

            border.SetBinding(Border.BackgroundProperty, myBinding);

        }

        /// <summary>
        /// To fill the data analysis information
        /// </summary>
        public void FillData(DateTime fromDate, DateTime toDate)
        {
            // A refresh starts only when neither this worker nor the app-wide busy indicator is
            // running. Calls made during a load are dropped, not queued, so the screen keeps the
            // first result; one dropped for the indicator unlocks the tabs, as no worker will.
            if (!getAnalysisDataWorker.IsBusy)
            {
                if (!App.busyIndicator.IsBusy)
                {
                    // The old figures, colors, tooltips and icons are cleared before the worker
                    // starts, so nothing from the previous range stays on screen while the busy
                    // indicator shows.
                    ClearControlValues();
                    App.ShowHideBusyIndicator(true);
                    getAnalysisDataWorker.RunWorkerAsync();
                }
                else
                    EnableLoadControls();
            }
        }

        /// <summary>
        /// Runs on the worker thread. It first replaces lstMeasurement with the raw readings for
        /// the current patient and date range, then requests the grouped averages with all four
        /// boolean arguments true. setAnalysis and SetValues later read the field, while only the
        /// averages travel back as the worker result.
        /// </summary>
        public List<List<Measurements>> getAnalysisValues()
        {
            objMeasurementService = new MeasurementsService();
            lstMeasurement = new List<Measurements>();
            lstMeasurement = objMeasurementService.SelectMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId, GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            List<List<Measurements>> listOfAverages = objMeasurementService.SelectMeasurementsByPatientIdAndFiltersForAverage(GeneralDeclaration.currentSelectedPatientId, GeneralDeclaration.FromDate, GeneralDeclaration.ToDate, true, true, true, true);

            return listOfAverages;
        }
        /// <summary>
        /// To set the fetched record value in the analysis grid
        /// </summary>
        /// <param name="listOfAverages"></param>
        public void setAnalysis(List<List<Measurements>> listOfAverages)
        {
            try
            {

                System.DateTime fromDate = GeneralDeclaration.FromDate;
                System.DateTime toDateDate = GeneralDeclaration.ToDate;

                // An inverted range only resets the cursor; the cells keep the dashes that
                // FillData set before the load, and the busy indicator and tabs are still released
                // below.
                if (fromDate > toDateDate)
                {
                    this.Cursor = Cursors.Arrow;
                }
                else
                {

                    // A null or empty list hides the grid and the WHO button, shows the message
                    // and clears every cell again.
                    if (lstMeasurement != null && lstMeasurement.Count > 0)
                    {
                        // Counts the readings marked as excluded from the graph. When all of them
                        // are excluded, for example 3 of 3, the grid and WHO button hide and the
                        // message shows. The averages and max and min figures are still written
                        // into the hidden grid below.
                        int count = lstMeasurement.Where(lst => lst.IncludeInGraph == false).Count();
                        if (count == lstMeasurement.Count)
                        {
                            gridBPAnalysis.Visibility = Visibility.Collapsed;
                            btnWHO.Visibility = Visibility.Collapsed;
                            lblMsg.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            gridBPAnalysis.Visibility = Visibility.Visible;
                            btnWHO.Visibility = Visibility.Visible;
                            lblMsg.Visibility = Visibility.Collapsed;
                        }
                        // Averages are written first, then SetValues fills the max and min grids
                        // from lstMeasurement.
                        GetAverageValues(listOfAverages);
                        SetValues();
                    }
                    else
                    {
                        btnWHO.Visibility = Visibility.Collapsed;
                        gridBPAnalysis.Visibility = Visibility.Collapsed;
                        lblMsg.Visibility = Visibility.Visible;

                        ClearControlValues();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The busy indicator is hidden in finally, so it clears even when an update above
                // throws; the empty catch gives such an exception no further handling.
                App.ShowHideBusyIndicator(false);
            }
            // Runs after the try block on every path, unlocking the tabs that DoPageLoad disabled.
            EnableLoadControls();
        }

        /// <summary>
        /// Get maximum values for the filters
        /// </summary>
        /// <param name="lstMeasurement"></param>
        /// <returns></returns>
        private Measurements GetMaxValues(List<Measurements> lstMeasurement)
        {
            Measurements objMeasurement = new Measurements();

            int maxSystolic = 0;
            int maxDiastolic = 0;
            int maxPulse = 0;
            List<int> lstSytolic = new List<int>();
            List<int> lstDiastolic = new List<int>();
            List<int> lstPulse = new List<int>();

            if (lstMeasurement != null && lstMeasurement.Count > 0)
            {
                foreach (var list in lstMeasurement)
                {
                    lstSytolic.Add((list.Systolic.HasValue) ? list.Systolic.Value : 0);
                    lstDiastolic.Add((list.Diastolic.HasValue) ? list.Diastolic.Value : 0);
                    lstPulse.Add((list.Pulse.HasValue) ? list.Pulse.Value : 0);
                }
            }

            maxSystolic = (lstSytolic.Count > 0) ? lstSytolic.Max() : 0;
            Measurements measSystolic = new Measurements();
            // OrderByDescending on MeasurementDate makes the newest matching date win a tie.
            // Readings on the same date keep their list order, because LINQ ordering is stable,
            // and the time of day is not compared.
            measSystolic = lstMeasurement.OrderByDescending(data => data.MeasurementDate).Where(data => data.Systolic == maxSystolic).FirstOrDefault();

            string sysDate = string.Empty;
            // The short date is kept without its year part. Example: 24.03.2014 gives 24.03.
            sysDate = HelperMethods.GetShortDayMonth(Convert.ToDateTime(measSystolic.MeasurementDate));
            string sysTime = string.Empty;
            // The time uses GeneralMethods.TimeFormat with the English culture, so it is not
            // formatted by the thread culture.
            sysTime = Convert.ToDateTime(measSystolic.MeasurementTime).ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);


            maxDiastolic = (lstDiastolic.Count > 0) ? lstDiastolic.Max() : 0;
            Measurements measDiastolic = new Measurements();
            measDiastolic = lstMeasurement.OrderByDescending(data => data.MeasurementDate).Where(data => data.Diastolic == maxDiastolic).FirstOrDefault();

            string diaDate = string.Empty;
            diaDate = HelperMethods.GetShortDayMonth(Convert.ToDateTime(measDiastolic.MeasurementDate));
            string diaTime = string.Empty;
            diaTime = Convert.ToDateTime(measDiastolic.MeasurementTime).ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);

            maxPulse = (lstPulse.Count > 0) ? lstPulse.Max() : 0;
            Measurements measPulse = new Measurements();
            measPulse = lstMeasurement.OrderByDescending(data => data.MeasurementDate).Where(data => data.Pulse == maxPulse).FirstOrDefault();

            string pulDate = string.Empty;
            pulDate = HelperMethods.GetShortDayMonth(Convert.ToDateTime(measPulse.MeasurementDate));
            string pulTime = string.Empty;
            pulTime = Convert.ToDateTime(measPulse.MeasurementTime).ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);



            objMeasurement.Systolic = maxSystolic;
            objMeasurement.Diastolic = maxDiastolic;
            objMeasurement.Pulse = maxPulse;
            string sysComment = string.Empty;
            // A null or empty comment becomes string.Empty, so the comment properties of the
            // result never hold null.
            sysComment = (measSystolic.Comment != null && measSystolic.Comment != string.Empty) ? measSystolic.Comment : string.Empty;
            // Joins the day-and-month text and the time with dateTimeSeperator for display under
            // the maximum systolic value.
            objMeasurement.SysDateTime = sysDate.ToString() + dateTimeSeperator + sysTime.ToString();
            objMeasurement.MaxSystolicComment = sysComment;
            string diaComment = string.Empty;
            diaComment = (measDiastolic.Comment != null && measDiastolic.Comment != string.Empty) ? measDiastolic.Comment : string.Empty;
            objMeasurement.DiaDateTime = diaDate.ToString() + dateTimeSeperator + diaTime.ToString();
            objMeasurement.MaxDiastolicComment = diaComment;
            string pulComment = string.Empty;
            pulComment = (measPulse.Comment != null && measPulse.Comment != string.Empty) ? measPulse.Comment : string.Empty;
            objMeasurement.PulDateTime = pulDate.ToString() + dateTimeSeperator + pulTime.ToString();
            objMeasurement.MaxPulseComment = pulComment;

            return objMeasurement;
        }

        /// <summary>
        /// Get minimum values for the filters
        /// </summary>
        /// <param name="lstMeasurement"></param>
        /// <returns></returns>
        public Measurements GetMinValues(List<Measurements> lstMeasurement)
        {
            Measurements objMeasurement = new Measurements();
            DateTime fromDate = GeneralDeclaration.FromDate;
            DateTime toDateDate = GeneralDeclaration.ToDate;
            int minSystolic = 0;
            int minDiastolic = 0;
            int minPulse = 0;
            List<int> lstSytolic = new List<int>();
            List<int> lstDiastolic = new List<int>();
            List<int> lstPulse = new List<int>();

            if (lstMeasurement != null && lstMeasurement.Count > 0)
            {
                foreach (var list in lstMeasurement)
                {
                    // MeasurementDate.Value requires every reading to carry a date; a reading
                    // without one throws InvalidOperationException here.
                    if (Convert.ToDateTime(list.MeasurementDate.Value.Date) >= fromDate && Convert.ToDateTime(list.MeasurementDate.Value.Date) <= toDateDate)
                    {
                        if (list.Systolic.HasValue) lstSytolic.Add(list.Systolic.Value);
                        if (list.Diastolic.HasValue) lstDiastolic.Add(list.Diastolic.Value);
                        if (list.Pulse.HasValue) lstPulse.Add(list.Pulse.Value);
                    }
                }
            }

            // When no reading in range has a systolic value, the minimum falls back to 0; the same
            // applies to diastolic and pulse below.
            minSystolic = (lstSytolic.Count > 0) ? lstSytolic.Min() : 0;
            Measurements measSystolic = new Measurements();
            // The lookup runs over every reading passed in, not only those inside the date range,
            // with the newest date first.
            measSystolic = lstMeasurement.OrderByDescending(data => data.MeasurementDate).Where(data => data.Systolic == minSystolic).FirstOrDefault();

            string sysDate = string.Empty;
            sysDate = HelperMethods.GetShortDayMonth(Convert.ToDateTime(measSystolic.MeasurementDate));
            string sysTime = string.Empty;
            sysTime = Convert.ToDateTime(measSystolic.MeasurementTime).ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);


            minDiastolic = (lstDiastolic.Count > 0) ? lstDiastolic.Min() : 0;
            Measurements measDiastolic = new Measurements();
            measDiastolic = lstMeasurement.OrderByDescending(data => data.MeasurementDate).Where(data => data.Diastolic == minDiastolic).FirstOrDefault();

            string diaDate = string.Empty;
            diaDate = HelperMethods.GetShortDayMonth(Convert.ToDateTime(measDiastolic.MeasurementDate));
            string diaTime = string.Empty;
            diaTime = Convert.ToDateTime(measDiastolic.MeasurementTime).ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);

            minPulse = (lstPulse.Count > 0) ? lstPulse.Min() : 0;
            Measurements measPulse = new Measurements();
            measPulse = lstMeasurement.OrderByDescending(data => data.MeasurementDate).Where(data => data.Pulse == minPulse).FirstOrDefault();

            string pulDate = string.Empty;
            pulDate = HelperMethods.GetShortDayMonth(Convert.ToDateTime(measPulse.MeasurementDate));
            string pulTime = string.Empty;
            pulTime = Convert.ToDateTime(measPulse.MeasurementTime).ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);



            objMeasurement.Systolic = minSystolic;
            objMeasurement.Diastolic = minDiastolic;
            objMeasurement.Pulse = minPulse;
            string sysComment = string.Empty;
            // As in GetMaxValues, a null or empty comment is stored as string.Empty.
            sysComment = (measSystolic.Comment != null && measSystolic.Comment != string.Empty) ? measSystolic.Comment : string.Empty;
            objMeasurement.SysDateTime = sysDate.ToString() + dateTimeSeperator + sysTime.ToString();;
            objMeasurement.MinSystolicComment = sysComment;
            string diaComment = string.Empty;
            diaComment = (measDiastolic.Comment != null && measDiastolic.Comment != string.Empty) ? measDiastolic.Comment : string.Empty;
            objMeasurement.DiaDateTime = diaDate.ToString() + dateTimeSeperator + diaTime.ToString();;
            objMeasurement.MinDiastolicComment = diaComment;
            string pulComment = string.Empty;
            pulComment = (measPulse.Comment != null && measPulse.Comment != string.Empty) ? measPulse.Comment : string.Empty;
            objMeasurement.PulDateTime = pulDate.ToString() + dateTimeSeperator + pulTime.ToString(); ;
            objMeasurement.MinPulseComment = pulComment;


            return objMeasurement;
        }

        /// <summary>
        /// Collects the value and date text blocks of one max or min grid in visual order. Every
        /// grid child must be a Border whose Child is a StackPanel. Inside it, a nested StackPanel
        /// contributes its first child and a direct TextBlock is taken as it is.
        /// SetMaxMinValuesOfTextBlocks relies on this order: 0 and 1 are the systolic value and
        /// date, 2 and 3 diastolic, 4 and 5 pulse.
        /// </summary>
        private List<TextBlock> GetAllTextBlocksFromGrid(Grid grid)
        {
            List<TextBlock> lstTextBlocks = new List<TextBlock>();
            // The foreach casts each child to Border, so any other element type in the grid throws
            // InvalidCastException.
            foreach (Border b in grid.Children)
            {

                StackPanel allElements = (StackPanel)b.Child;
                foreach (var element in allElements.Children)
                {
                    if (element.GetType() == typeof(StackPanel))
                    {
                        StackPanel sp = (StackPanel)element;
                        lstTextBlocks.Add((TextBlock)sp.Children[0]);
                    }
                    else if (element.GetType() == typeof(TextBlock))
                    {
                        lstTextBlocks.Add((TextBlock)element);

                    }
                }
            }

            return lstTextBlocks;
        }

        /// <summary>
        /// Collects the second child of each nested StackPanel as an Image, giving img[0], img[1]
        /// and img[2] for systolic, diastolic and pulse. Direct TextBlocks are skipped, so only the
        /// nested panels that hold a date block add an icon, in the same order as
        /// GetAllTextBlocksFromGrid.
        /// </summary>
        private List<Image> GetAllImagesFromGrid(Grid grid)
        {
            List<Image> lstImages = new List<Image>();
            foreach (Border b in grid.Children)
            {

                StackPanel allElements = (StackPanel)b.Child;
                foreach (var element in allElements.Children)
                {
                    if (element.GetType() == typeof(StackPanel))
                    {
                        StackPanel sp = (StackPanel)element;
                        lstImages.Add((Image)sp.Children[1]);
                    }
                }
            }

            return lstImages;
        }

        /// <summary>
        /// Set Max Min values in the Text Blocks
        /// </summary>
        private void SetValues()
        {
            List<Measurements> murningMaxMinMeasurements = new List<Measurements>();
            List<Measurements> dayTimeMaxMinMeasurements = new List<Measurements>();
            List<Measurements> eveningMaxMinMeasurements = new List<Measurements>();
            List<Measurements> nightMaxMinMeasurements = new List<Measurements>();

            // Readings are selected only when the slot is among
            // GeneralDeclaration.bloodPresureSearchTimeSlots. The Count check below runs either
            // way, so an unselected slot keeps its empty list and its max and min grids get
            // dashes.
            if (GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Morning))
                murningMaxMinMeasurements = HelperMethods.SelectMeasurementsByFilterCriteria(lstMeasurement, TimePeriod.Morning);
                if (murningMaxMinMeasurements.Count != 0)
                {
                    // Max and min each fill their own grid, while both tooltips search the same
                    // slot list for readings that share the shown figure.
                    Measurements morningMaxMeasurement = GetMaxValues(murningMaxMinMeasurements);
                    SetMaxMinValuesOfTextBlocks(morningMaxMeasurement, GetAllImagesFromGrid(maxMorningGrid), GetAllTextBlocksFromGrid(maxMorningGrid), murningMaxMinMeasurements);

                    Measurements morningMinMeasurement = GetMinValues(murningMaxMinMeasurements);
                    SetMaxMinValuesOfTextBlocks(morningMinMeasurement, GetAllImagesFromGrid(minMorningGrid), GetAllTextBlocksFromGrid(minMorningGrid), murningMaxMinMeasurements);
                }
                else
                {
                    SetBlankOrNullValues(GetAllTextBlocksFromGrid(maxMorningGrid));
                    SetBlankOrNullValues(GetAllTextBlocksFromGrid(minMorningGrid));
                }

            // Same pattern as the morning block, using the daytime slot and grids.
            if (GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Daytime))
                dayTimeMaxMinMeasurements = HelperMethods.SelectMeasurementsByFilterCriteria(lstMeasurement, TimePeriod.Daytime);
                if (dayTimeMaxMinMeasurements.Count != 0)
                {
                    Measurements dayTimeMaxMeasurement = GetMaxValues(dayTimeMaxMinMeasurements);
                    SetMaxMinValuesOfTextBlocks(dayTimeMaxMeasurement, GetAllImagesFromGrid(maxDayTimeGrid), GetAllTextBlocksFromGrid(maxDayTimeGrid), dayTimeMaxMinMeasurements);

                    Measurements dayTimeMinMeasurement = GetMinValues(dayTimeMaxMinMeasurements);
                    SetMaxMinValuesOfTextBlocks(dayTimeMinMeasurement, GetAllImagesFromGrid(minDayTimeGrid), GetAllTextBlocksFromGrid(minDayTimeGrid), dayTimeMaxMinMeasurements);
                }
                else
                {
                    SetBlankOrNullValues(GetAllTextBlocksFromGrid(maxDayTimeGrid));
                    SetBlankOrNullValues(GetAllTextBlocksFromGrid(minDayTimeGrid));
                }

            // Same pattern as the morning block, using the evening slot and grids.
            if (GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Evening))
                eveningMaxMinMeasurements = HelperMethods.SelectMeasurementsByFilterCriteria(lstMeasurement, TimePeriod.Evening);
                if (eveningMaxMinMeasurements.Count != 0)
                {
                    Measurements eveningMaxMeasurement = GetMaxValues(eveningMaxMinMeasurements);
                    SetMaxMinValuesOfTextBlocks(eveningMaxMeasurement, GetAllImagesFromGrid(maxEveningGrid), GetAllTextBlocksFromGrid(maxEveningGrid), eveningMaxMinMeasurements);

                    Measurements eveningMinMeasurement = GetMinValues(eveningMaxMinMeasurements);
                    SetMaxMinValuesOfTextBlocks(eveningMinMeasurement, GetAllImagesFromGrid(minEveningGrid), GetAllTextBlocksFromGrid(minEveningGrid), eveningMaxMinMeasurements);
                }
                else
                {
                    SetBlankOrNullValues(GetAllTextBlocksFromGrid(maxEveningGrid));
                    SetBlankOrNullValues(GetAllTextBlocksFromGrid(minEveningGrid));
                }

            // Same pattern as the morning block, using the night slot and grids.
            if (GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Night))
                nightMaxMinMeasurements = HelperMethods.SelectMeasurementsByFilterCriteria(lstMeasurement, TimePeriod.Night);
                if (nightMaxMinMeasurements.Count != 0)
                {
                    Measurements nightMaxMeasurement = GetMaxValues(nightMaxMinMeasurements);
                    SetMaxMinValuesOfTextBlocks(nightMaxMeasurement, GetAllImagesFromGrid(maxNightGrid), GetAllTextBlocksFromGrid(maxNightGrid), nightMaxMinMeasurements);

                    Measurements nightMinMeasurement = GetMinValues(nightMaxMinMeasurements);
                    SetMaxMinValuesOfTextBlocks(nightMinMeasurement, GetAllImagesFromGrid(minNightGrid), GetAllTextBlocksFromGrid(minNightGrid), nightMaxMinMeasurements);
                }
                else
                {
                    SetBlankOrNullValues(GetAllTextBlocksFromGrid(maxNightGrid));
                    SetBlankOrNullValues(GetAllTextBlocksFromGrid(minNightGrid));
                }

            if (lstMeasurement.Count != 0)
            {
                // The all-day max and min use only readings with IncludeInGraph true, but the
                // tooltips search the full lstMeasurement, so a tooltip can also list excluded
                // readings that share the value.
                Measurements allDayMaxMeasurement = GetMaxValues(lstMeasurement.Where(a => a.IncludeInGraph == true).ToList());
                SetMaxMinValuesOfTextBlocks(allDayMaxMeasurement, GetAllImagesFromGrid(maxAllDayGrid), GetAllTextBlocksFromGrid(maxAllDayGrid), lstMeasurement);

                Measurements allDayMinMeasurement = GetMinValues(lstMeasurement.Where(a => a.IncludeInGraph == true).ToList());
                SetMaxMinValuesOfTextBlocks(allDayMinMeasurement, GetAllImagesFromGrid(minAllDayGrid), GetAllTextBlocksFromGrid(minAllDayGrid), lstMeasurement);
            }
            else
            {
                SetBlankOrNullValues(GetAllTextBlocksFromGrid(maxAllDayGrid));
                SetBlankOrNullValues(GetAllTextBlocksFromGrid(minAllDayGrid));
            }
        }

        /// <summary>
        /// Writes the three figures and their date texts into positions 0 to 5 and gives each date
        /// panel a tooltip of every reading that shares that figure. Each SetToolTip call passes
        /// exactly one non-null value, and that value decides which field is matched.
        /// </summary>
        private void SetMaxMinValuesOfTextBlocks(Measurements objMeasurement, List<Image> img, List<TextBlock> lstTextBlocks, List<Measurements> measurementList)
        {

            lstTextBlocks[0].Text = objMeasurement.Systolic.ToString();
            lstTextBlocks[1].Text = objMeasurement.SysDateTime;

            // A figure of 0 still gets a tooltip, since it is neither null nor blank as text.
            if (objMeasurement.Systolic != null && objMeasurement.Systolic.ToString().Trim() != string.Empty)
            {
                int? systolic = objMeasurement.Systolic;
                int? diastolic = null;
                int? pulse = null;

                SetToolTip(systolic, diastolic, pulse, img[0], lstTextBlocks[1], measurementList);
            }

            lstTextBlocks[2].Text = objMeasurement.Diastolic.ToString();
            lstTextBlocks[3].Text = objMeasurement.DiaDateTime;

            if (objMeasurement.Diastolic != null && objMeasurement.Diastolic.ToString().Trim() != string.Empty)
            {
                int? systolic = null;
                int? diastolic = objMeasurement.Diastolic;
                int? pulse = null;

                SetToolTip(systolic, diastolic, pulse, img[1], lstTextBlocks[3], measurementList);

            }

            lstTextBlocks[4].Text = objMeasurement.Pulse.ToString();
            lstTextBlocks[5].Text = objMeasurement.PulDateTime;

            if (objMeasurement.Pulse != null && objMeasurement.Pulse.ToString().Trim() != string.Empty)
            {
                int? systolic = null;
                int? diastolic = null;
                int? pulse = objMeasurement.Pulse;


                SetToolTip(systolic, diastolic, pulse, img[2], lstTextBlocks[5], measurementList);

            }

        }


        /// <summary>
        /// Lists every reading in the given list whose systolic, diastolic or pulse equals the
        /// figure, oldest date first, in a ucBPAnalysisToolTip set on the StackPanel that holds t.
        /// Only the first non-null of the three figures is used. The parameter lstMeasurement hides
        /// the field of the same name, so all searching here stays within the list passed in.
        /// </summary>
        private void SetToolTip(int? systolic, int? diastolic, int? pulse, Image img, TextBlock t, List<Measurements> lstMeasurement)
        {
            List<Measurements> lsttemp = new List<Measurements>();

            if (systolic != null)
                lsttemp = lstMeasurement.OrderBy(data => data.MeasurementDate).Where(data => data.Systolic == systolic).ToList();
            else if (diastolic != null)
                lsttemp = lstMeasurement.OrderBy(data => data.MeasurementDate).Where(data => data.Diastolic == diastolic).ToList();
            else if (pulse != null)
                lsttemp = lstMeasurement.OrderBy(data => data.MeasurementDate).Where(data => data.Pulse == pulse).ToList();

            ucBPAnalysisToolTip ucbpAnalysisToolTip = new ucBPAnalysisToolTip();
            ucbpAnalysisToolTip.MinWidth = 600;
            //set the visiblity of comment column(basic) andheart rhythm(Advanced).
            ShowHideControls(ucbpAnalysisToolTip);

            HelperClass hc = new HelperClass();
            // GeneralDeclaration.IsRestIndicatorShow is read only after hc.ShowRestIndicator has
            // been given the matching readings.
            hc.ShowRestIndicator(lsttemp);

            //Set the visiblity of Rest Indicator.

            if (GeneralDeclaration.IsRestIndicatorShow)
            {
                ucbpAnalysisToolTip.dgRestIndicator.Visibility = Visibility.Visible;
            }
            else
            {
                ucbpAnalysisToolTip.dgRestIndicator.Visibility = Visibility.Collapsed;
            }

            ucbpAnalysisToolTip.dgDataArea.ItemsSource = lsttemp;
            ucbpAnalysisToolTip.dgDataArea.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;

            // 999999 milliseconds keeps the tooltip open for about 16.7 minutes. t must sit
            // directly inside a StackPanel, or both casts fail.
            ToolTipService.SetShowDuration((StackPanel)t.Parent, 999999);
            ((StackPanel)t.Parent).ToolTip = ucbpAnalysisToolTip;
            // The icon turns visible when the first match has a non-blank comment or there is more
            // than one match, for example two readings of 150. It is never collapsed here;
            // ClearControlValues hides every icon before each load. lsttemp[0] requires at least
            // one match.
            if ((lsttemp[0].Comment != null && lsttemp[0].Comment.Trim() != string.Empty) || (lsttemp.Count > 1))
            {
                img.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Puts every max, min and average cell back to the dash, empties the date texts, sets the
        /// ten average borders to white, removes the date tooltips and collapses every comment
        /// icon. FillData calls it before each load, so no figure from a previous patient or range
        /// survives while the worker runs.
        /// </summary>
        private void ClearControlValues()
        {
            txtblkMorningSystolicMax.Text = noDataFoundValue;
            txtblkMorningDiastolicMax.Text = noDataFoundValue;
            txtblkMorningPulseMax.Text = noDataFoundValue;
            txtblkMorningSystolicMaxDate.Text = string.Empty;
            txtblkMorningDiastolicMaxDate.Text = string.Empty;
            txtblkMorningPulseMaxDate.Text = string.Empty;

            txtblkMorningSystolicMin.Text = noDataFoundValue;
            txtblkMorningDiastolicMin.Text = noDataFoundValue;
            txtblkMorningPulseMin.Text = noDataFoundValue;
            txtblkMorningSystolicMinDate.Text = string.Empty;
            txtblkMorningDiastolicMinDate.Text = string.Empty;
            txtblkMorningPulseMinDate.Text = string.Empty;

            txtblkDayTimeSystolicMax.Text = noDataFoundValue;
            txtblkDayTimeDiastolicMax.Text = noDataFoundValue;
            txtblkDayTimePulseMax.Text = noDataFoundValue;
            txtblkDayTimeSystolicMaxDate.Text = string.Empty;
            txtblkDayTimeDiastolicMaxDate.Text = string.Empty;
            txtblkDayTimePulseMaxDate.Text = string.Empty;

            txtblkDayTimeSystolicMin.Text = noDataFoundValue;
            txtblkDayTimeDiastolicMin.Text = noDataFoundValue;
            txtblkDayTimePulseMin.Text = noDataFoundValue;
            txtblkDayTimeSystolicMinDate.Text = string.Empty;
            txtblkDayTimeDiastolicMinDate.Text = string.Empty;
            txtblkDayTimePulseMinDate.Text = string.Empty;

            txtblkEveningSystolicMax.Text = noDataFoundValue;
            txtblkEveningDiastolicMax.Text = noDataFoundValue;
            txtblkEveningPulseMax.Text = noDataFoundValue;
            txtblkEveningSystolicMaxDate.Text = string.Empty;
            txtblkEveningDiastolicMaxDate.Text = string.Empty;
            txtblkEveningPulseMaxDate.Text = string.Empty;

            txtblkEveningSystolicMin.Text = noDataFoundValue;
            txtblkEveningDiastolicMin.Text = noDataFoundValue;
            txtblkEveningPulseMin.Text = noDataFoundValue;
            txtblkEveningSystolicMinDate.Text = string.Empty;
            txtblkEveningDiastolicMinDate.Text = string.Empty;
            txtblkEveningPulseMinDate.Text = string.Empty;

            txtblkNightSystolicMax.Text = noDataFoundValue;
            txtblkNightDiastolicMax.Text = noDataFoundValue;
            txtblkNightPulseMax.Text = noDataFoundValue;
            txtblkNightSystolicMaxDate.Text = string.Empty;
            txtblkNightDiastolicMaxDate.Text = string.Empty;
            txtblkNightPulseMaxDate.Text = string.Empty;

            txtblkNightSystolicMin.Text = noDataFoundValue;
            txtblkNightDiastolicMin.Text = noDataFoundValue;
            txtblkNightPulseMin.Text = noDataFoundValue;
            txtblkNightSystolicMinDate.Text = string.Empty;
            txtblkNightDiastolicMinDate.Text = string.Empty;
            txtblkNightPulseMinDate.Text = string.Empty;

            txtblkAllDaySystolicMin.Text = noDataFoundValue;
            txtblkAllDayDiastolicMin.Text = noDataFoundValue;
            txtblkAllDayPulseMin.Text = noDataFoundValue;
            txtblkAllDaySystolicMinDate.Text = string.Empty;
            txtblkAllDayDiastolicMinDate.Text = string.Empty;
            txtblkAllDayPulseMinDate.Text = string.Empty;

            txtblkAllDaySystolicMax.Text = noDataFoundValue;
            txtblkAllDayDiastolicMax.Text = noDataFoundValue;
            txtblkAllDayPulseMax.Text = noDataFoundValue;
            txtblkAllDaySystolicMaxDate.Text = string.Empty;
            txtblkAllDayDiastolicMaxDate.Text = string.Empty;
            txtblkAllDayPulseMaxDate.Text = string.Empty;

            txtblkMorningSystolicAvg.Text = noDataFoundValue;
            txtblkMorningDiastolicAvg.Text = noDataFoundValue;
            txtblkMorningPulseAvg.Text = noDataFoundValue;

            txtblkDayTimeSystolicAvg.Text = noDataFoundValue;
            txtblkDayTimeDiastolicAvg.Text = noDataFoundValue;
            txtblkDayTimePulseAvg.Text = noDataFoundValue;

            txtblkEveningSystolicAvg.Text = noDataFoundValue;
            txtblkEveningDiastolicAvg.Text = noDataFoundValue;
            txtblkEveningPulseAvg.Text = noDataFoundValue;


            txtblkNightSystolicAvg.Text = noDataFoundValue;
            txtblkNightDiastolicAvg.Text = noDataFoundValue;
            txtblkNightPulseAvg.Text = noDataFoundValue;

            txtblkAllDaySystolicAvg.Text = noDataFoundValue;
            txtblkAllDayDiastolicAvg.Text = noDataFoundValue;
            txtblkAllDayPulseAvg.Text = noDataFoundValue;

            // Setting Background locally replaces the binding that SetWHOColorInAverageBorder
            // placed on the border; each average TextBlock's parent must be a Border, or the as
            // cast gives null and the assignment throws.
            Border border = txtblkMorningSystolicAvg.Parent as Border;
            border.Background = Brushes.White;

            border = txtblkMorningDiastolicAvg.Parent as Border;
            border.Background = Brushes.White;

            border = txtblkDayTimeSystolicAvg.Parent as Border;
            border.Background = Brushes.White;

            border = txtblkDayTimeDiastolicAvg.Parent as Border;
            border.Background = Brushes.White;

            border = txtblkEveningSystolicAvg.Parent as Border;
            border.Background = Brushes.White;

            border = txtblkEveningDiastolicAvg.Parent as Border;
            border.Background = Brushes.White;

            border = txtblkNightSystolicAvg.Parent as Border;
            border.Background = Brushes.White;

            border = txtblkNightDiastolicAvg.Parent as Border;
            border.Background = Brushes.White;

            border = txtblkAllDaySystolicAvg.Parent as Border;
            border.Background = Brushes.White;

            border = txtblkAllDayDiastolicAvg.Parent as Border;
            border.Background = Brushes.White;

            ((StackPanel)txtblkMorningSystolicMaxDate.Parent).ToolTip = null;
            ((StackPanel)txtblkMorningDiastolicMaxDate.Parent).ToolTip = null;
            ((StackPanel)txtblkMorningPulseMaxDate.Parent).ToolTip = null;

            ((StackPanel)txtblkMorningSystolicMinDate.Parent).ToolTip = null;
            ((StackPanel)txtblkMorningDiastolicMinDate.Parent).ToolTip = null;
            ((StackPanel)txtblkMorningPulseMinDate.Parent).ToolTip = null;

            ((StackPanel)txtblkDayTimeSystolicMaxDate.Parent).ToolTip = null;
            ((StackPanel)txtblkDayTimeDiastolicMaxDate.Parent).ToolTip = null;
            ((StackPanel)txtblkDayTimePulseMaxDate.Parent).ToolTip = null;

            ((StackPanel)txtblkDayTimeSystolicMinDate.Parent).ToolTip = null;
            ((StackPanel)txtblkDayTimeDiastolicMinDate.Parent).ToolTip = null;
            ((StackPanel)txtblkDayTimePulseMinDate.Parent).ToolTip = null;

            ((StackPanel)txtblkEveningSystolicMaxDate.Parent).ToolTip = null;
            ((StackPanel)txtblkEveningDiastolicMaxDate.Parent).ToolTip = null;
            ((StackPanel)txtblkEveningPulseMaxDate.Parent).ToolTip = null;

            ((StackPanel)txtblkEveningSystolicMinDate.Parent).ToolTip = null;
            ((StackPanel)txtblkEveningDiastolicMinDate.Parent).ToolTip = null;
            ((StackPanel)txtblkEveningPulseMinDate.Parent).ToolTip = null;

            ((StackPanel)txtblkNightSystolicMaxDate.Parent).ToolTip = null;
            ((StackPanel)txtblkNightDiastolicMaxDate.Parent).ToolTip = null;
            ((StackPanel)txtblkNightPulseMaxDate.Parent).ToolTip = null;

            ((StackPanel)txtblkNightSystolicMinDate.Parent).ToolTip = null;
            ((StackPanel)txtblkNightDiastolicMinDate.Parent).ToolTip = null;
            ((StackPanel)txtblkNightPulseMinDate.Parent).ToolTip = null;

            ((StackPanel)txtblkAllDaySystolicMaxDate.Parent).ToolTip = null;
            ((StackPanel)txtblkAllDayDiastolicMaxDate.Parent).ToolTip = null;
            ((StackPanel)txtblkAllDayPulseMaxDate.Parent).ToolTip = null;

            ((StackPanel)txtblkAllDaySystolicMinDate.Parent).ToolTip = null;
            ((StackPanel)txtblkAllDayDiastolicMinDate.Parent).ToolTip = null;
            ((StackPanel)txtblkAllDayPulseMinDate.Parent).ToolTip = null;

            ((StackPanel)txtblkAllDayPulseMin.Parent).ToolTip = null;

            // SetToolTip is the only place that shows these icons, so collapsing them all here
            // hides every icon from the previous load.
            imgMorningSystolicMax.Visibility = Visibility.Collapsed;
            imgMorningDiastolicMax.Visibility = Visibility.Collapsed;
            imgMorningPulseMax.Visibility = Visibility.Collapsed;
            imgMorningSystolicMin.Visibility = Visibility.Collapsed;
            imgMorningDiastolicMin.Visibility = Visibility.Collapsed;
            imgMorningPulseMin.Visibility = Visibility.Collapsed;

            imgDayTimeSystolicMax.Visibility = Visibility.Collapsed;
            imgDayTimeDiastolicMax.Visibility = Visibility.Collapsed;
            imgDayTimePulseMax.Visibility = Visibility.Collapsed;
            imgDayTimeSystolicMin.Visibility = Visibility.Collapsed;
            imgDayTimeDiastolicMin.Visibility = Visibility.Collapsed;
            imgDayTimePulseMin.Visibility = Visibility.Collapsed;

            imgEveningSystolicMax.Visibility = Visibility.Collapsed;
            imgEveningDiastolicMax.Visibility = Visibility.Collapsed;
            imgEveningPulseMax.Visibility = Visibility.Collapsed;
            imgEveningSystolicMin.Visibility = Visibility.Collapsed;
            imgEveningDiastolicMin.Visibility = Visibility.Collapsed;
            imgEveningPulseMin.Visibility = Visibility.Collapsed;

            imgNightSystolicMax.Visibility = Visibility.Collapsed;
            imgNightDiastolicMax.Visibility = Visibility.Collapsed;
            imgNightPulseMax.Visibility = Visibility.Collapsed;
            imgNightSystolicMin.Visibility = Visibility.Collapsed;
            imgNightDiastolicMin.Visibility = Visibility.Collapsed;
            imgNightPulseMin.Visibility = Visibility.Collapsed;

            imgAllDaySystolicMin.Visibility = Visibility.Collapsed;
            imgAllDayDiastolicMin.Visibility = Visibility.Collapsed;
            imgAllDayPulseMin.Visibility = Visibility.Collapsed;

            imgAllDaySystolicMax.Visibility = Visibility.Collapsed;
            imgAllDayDiastolicMax.Visibility = Visibility.Collapsed;
            imgAllDayPulseMax.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Blanks one max or min grid using the six-block order from GetAllTextBlocksFromGrid:
        /// dashes at 0, 2 and 4, empty dates at 1, 3 and 5, and no tooltips on the date panels.
        /// Icons are left as they are, because ClearControlValues has already collapsed them before
        /// the load.
        /// </summary>
        private void SetBlankOrNullValues(List<TextBlock> lstTextBlocks)
        {
            lstTextBlocks[0].Text = noDataFoundValue;
            lstTextBlocks[1].Text = string.Empty;
            ((StackPanel)lstTextBlocks[1].Parent).ToolTip = null;

            lstTextBlocks[2].Text = noDataFoundValue;
            lstTextBlocks[3].Text = string.Empty;
            ((StackPanel)lstTextBlocks[3].Parent).ToolTip = null;

            lstTextBlocks[4].Text = noDataFoundValue;
            lstTextBlocks[5].Text = string.Empty;
            ((StackPanel)lstTextBlocks[5].Parent).ToolTip = null;
        }

        /// <summary>
        /// Locks the tiBPPulse, tiAnalysis and tiDistributedAnalysis tabs of App.tabControl.
        /// EnableLoadControls undoes this at the end of setAnalysis or when FillData drops a
        /// request because the busy indicator is showing.
        /// </summary>
        private void DisableLoadControls()
        {
            App.tabControl.tiBPPulse.IsEnabled = false;
            App.tabControl.tiAnalysis.IsEnabled = false;
            App.tabControl.tiDistributedAnalysis.IsEnabled = false;
        }

        private void EnableLoadControls()
        {
            App.tabControl.tiBPPulse.IsEnabled = true;
            App.tabControl.tiAnalysis.IsEnabled = true;
            App.tabControl.tiDistributedAnalysis.IsEnabled = true;
        }
        /// <summary>
        /// To check the value of the checkbox is true or not.
        /// </summary>
        /// <param name="chkDayTime"></param>
        /// <returns></returns>
        private bool setCheckBoxValue(CheckBox chkDayTime)
        {
            bool localCheckBoxValue = true;
            CheckBox checkBox = chkDayTime;
            if (checkBox.Dispatcher.CheckAccess())
            {
                localCheckBoxValue = checkBox.IsChecked == true;
            }
            else
            {
                checkBox.Dispatcher.BeginInvoke(new Action(() => localCheckBoxValue = checkBox.IsChecked == true));
            }

            return localCheckBoxValue;
        }

        /// <summary>
        /// Opens chBPEditData modally with a new measurement flagged as manually added, in add mode
        /// and tied to the current patient. OnUpdate is subscribed before ShowDialog, so an update
        /// raised while the dialog is open refreshes the analysis through FillData.
        /// </summary>
        private void imgAdd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            chBPEditData editAnalysis = new chBPEditData();
            editAnalysis.measure = new Measurements();
            editAnalysis.measure.IsAddedManually = true;
            editAnalysis.measure.IsAddMode = true;
            editAnalysis.measure.PatientId = GeneralDeclaration.currentSelectedPatientId;
            editAnalysis.OnUpdate += new RoutedEventHandler(editAnalysis_OnUpdate);
            editAnalysis.ShowDialog();
        }

        private void editAnalysis_OnUpdate(object sender, RoutedEventArgs e)
        {
            // Reloads with the current filter dates; if a load is already running, FillData drops
            // this call.
            FillData(GeneralDeclaration.FromDate,GeneralDeclaration.ToDate);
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
        /// Set the visiblity of coloumn(Comment and heart rhythm)
        /// </summary>
        /// <param name="ucbpAnalysisToolTip"></param>
        private void ShowHideControls(ucBPAnalysisToolTip ucbpAnalysisToolTip)
        {
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                ucbpAnalysisToolTip.dgComment.Header = Application.Current.Resources["Analysis_DG_Comment"].ToString();
                ucbpAnalysisToolTip.dgHeartRhythmDisturbance.Visibility = Visibility.Visible;
                
            }
            else
            {
                ucbpAnalysisToolTip.dgComment.Header = Application.Current.Resources["Analysis_DG_CommentBasic"].ToString();
                ucbpAnalysisToolTip.dgHeartRhythmDisturbance.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
