/*
 * Shows the weight distribution chart for the selected patient and period. DoPageLoad sets the
 * unit label and loads the search filter, then FillData starts a BackgroundWorker that runs
 * PrepareDataForChart off the UI thread. The result goes back through the Dispatcher to
 * UpdateChartDataSource, which binds the chart or shows the no-data message. The global busy
 * indicator goes up before the query and down once the chart is updated. The on-screen copy
 * registers itself in App.scaleAnalysis on load; a print copy skips both the registration and the
 * worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// The weight distribution of the period: on how many days the daily average came to each
    /// whole kilogram (or pound), as a bar chart; the scale's counterpart of the BP and glucose
    /// distributed analyses.
    /// </summary>
    public partial class ucScaleAnalysis : UserControl
    {
        /// <summary>
        /// Created once per control and reused for every refresh; while it runs, further FillData
        /// calls are dropped rather than queued.
        /// </summary>
        BackgroundWorker fillChartWorker;
        bool isPrintLayout;

        public ucScaleAnalysis()
            : this(false)
        {
        }

        public ucScaleAnalysis(bool isPrint)
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ucScaleAnalysis_Loaded);
            isPrintLayout = isPrint;
            fillChartWorker = new BackgroundWorker();
            fillChartWorker.DoWork += new DoWorkEventHandler(fillChartWorker_DoWork);
            fillChartWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fillChartWorker_RunWorkerCompleted);
        }

        void ucScaleAnalysis_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender != null && !isPrintLayout)
                App.scaleAnalysis = sender as ucScaleAnalysis;
        }

        public void DoPageLoad()
        {
            txtblkWeightUnit.Text = Application.Current.Resources[HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial") ? "ScaleAnalysis_TB_Pound" : "ScaleAnalysis_TB_Kg"].ToString();
            searchFilter.DoPageLoad();
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        /// <summary>
        /// The arguments are not read: the worker takes GeneralDeclaration.FromDate and ToDate. A
        /// call made while this worker runs, or while any other task holds the busy indicator, does
        /// nothing.
        /// </summary>
        public void FillData(DateTime fromDate, DateTime toDate)
        {
            // The print copy is filled by its caller.
            if (isPrintLayout)
                return;
            if (!fillChartWorker.IsBusy && !App.busyIndicator.IsBusy)
            {
                App.ShowHideBusyIndicator(true);
                fillChartWorker.RunWorkerAsync();
            }
        }

        void fillChartWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The worker thread takes the application's startup culture, so culture-dependent
                // work in the query matches the UI thread.
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                e.Result = PrepareDataForChart();
            }
            catch (Exception ex)
            {
                // On an exception e.Result stays null, so the completed handler shows the no-data
                // message and still lowers the busy indicator.
                GeneralMethods.HandleError(ex);
            }
        }

        void fillChartWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The list, or null after an error, is handed to UpdateChartDataSource on the UI
            // thread.
            this.Dispatcher.BeginInvoke(new Action<List<ScaleChartData>>(UpdateChartDataSource), e.Result);
        }

        public List<ScaleChartData> PrepareDataForChart()
        {
            // The weight distribution reads the BMI bands of the current user.
            HelperClasses.BMIRules.GetBMIValues();
            ScaleMeasurementService scaleMeasurementService = new ScaleMeasurementService();
            return scaleMeasurementService.SelectScaleMeasurementsByPatientIdForDistributedAnalysis(GeneralDeclaration.currentSelectedPatientId, GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        public void UpdateChartDataSource(List<ScaleChartData> chartData)
        {
            // A null and an empty list both count as no data: the chart source is cleared and both
            // chart panels collapse behind lblMsg.
            bool hasData = chartData != null && chartData.Count > 0;
            rdcWeightChart.ItemsSource = hasData ? chartData : null;
            grdChartGridMain.Visibility = Group2.Visibility = hasData ? Visibility.Visible : Visibility.Collapsed;
            lblMsg.Visibility = hasData ? Visibility.Collapsed : Visibility.Visible;
            // A print copy never raised the indicator in FillData, so it leaves it alone here.
            if (!isPrintLayout)
                App.ShowHideBusyIndicator(false);
        }

        void imgAdd_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The new measurement starts in add mode, marked manual and tied to the selected
            // patient; the chart refreshes only when the dialog raises OnUpdate.
            chAddEditScaleMeasurement addScaleMeasurement = new chAddEditScaleMeasurement();
            addScaleMeasurement.measure = new ScaleMeasurement();
            addScaleMeasurement.measure.IsAddedManually = true;
            addScaleMeasurement.measure.IsAddMode = true;
            addScaleMeasurement.measure.PatientId = GeneralDeclaration.currentSelectedPatientId;
            addScaleMeasurement.OnUpdate += new RoutedEventHandler(editData_OnUpdate);
            addScaleMeasurement.ShowDialog();
        }

        void editData_OnUpdate(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }
    }
}
