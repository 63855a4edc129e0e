/*
 * Loads the selected patient's glucose chart data on a BackgroundWorker and binds it on the UI
 * thread. Loaded registers the control in App.glucosePulse, sets the unit label and calls
 * DoPageLoad. FillData starts the worker and DoWork queries the service. RunWorkerCompleted hands
 * the list to UpdateChartDataSource, which shows the chart or the no-data message and hides the
 * busy indicator shown when the load began.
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
using Telerik.Windows.Controls.Charting;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// The glucose chart: one averaged point per day and time block of the selected slots, as
    /// ucBPPulse and ucScalePulse chart their readings.
    /// </summary>
    public partial class ucGlucosePulse : UserControl
    {
        BackgroundWorker fillChartDataWorker;

        public ucGlucosePulse()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ucGlucosePulse_Loaded);
            fillChartDataWorker = new BackgroundWorker();
            fillChartDataWorker.DoWork += new DoWorkEventHandler(fillChartDataWorker_DoWork);
            fillChartDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fillChartDataWorker_RunWorkerCompleted);
        }

        void ucGlucosePulse_Loaded(object sender, RoutedEventArgs e)
        {
            // sender is this control, so later calls through App.glucosePulse reach this instance.
            if (sender != null)
                App.glucosePulse = sender as ucGlucosePulse;
            // Each underscore in the unit name becomes a slash.
            txtblkGlucoseUnit.Text = GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Replace("_", "/");
            // The graph loads each time the page is shown, once it has registered.
            DoPageLoad();
        }

        public void DoPageLoad()
        {
            searchFilter.DoPageLoad();
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        public void FillData(DateTime fromDate, DateTime toDate)
        {
            // A request made while this worker or the shared busy indicator is busy is dropped,
            // not queued.
            if (!fillChartDataWorker.IsBusy && !App.busyIndicator.IsBusy)
            {
                App.ShowHideBusyIndicator(true);
                fillChartDataWorker.RunWorkerAsync();
            }
        }

        void fillChartDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Culture-dependent work on the worker thread follows the start-up culture.
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                GlucoseMeasurementService glucoseMeasurementService = new GlucoseMeasurementService();
                // The patient and dates are read from GeneralDeclaration at the time the worker
                // runs.
                e.Result = glucoseMeasurementService.SelectGlucoseMeasurementsByPatientIdAndFiltersForChart(GeneralDeclaration.currentSelectedPatientId, GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            }
            catch (Exception ex)
            {
                // After an error e.Result stays null, so the chart is hidden, the message is shown
                // and the indicator is hidden.
                GeneralMethods.HandleError(ex);
            }
        }

        void fillChartDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Result is passed to UpdateChartDataSource as the list, through the dispatcher.
            this.Dispatcher.BeginInvoke(new Action<List<GlucoseChartData>>(UpdateChartDataSource), e.Result);
        }

        void UpdateChartDataSource(List<GlucoseChartData> chartData)
        {
            // Null and empty lists both count as no data.
            bool hasData = chartData != null && chartData.Count > 0;
            RadChartGlucose.ItemsSource = hasData ? chartData : null;
            grdChartGridMain.Visibility = hasData ? Visibility.Visible : Visibility.Collapsed;
            lblMsg.Visibility = hasData ? Visibility.Collapsed : Visibility.Visible;
            App.ShowHideBusyIndicator(false);
        }

        void ChartArea_ItemToolTipOpening(ItemToolTip2D tooltip, ItemToolTipEventArgs e)
        {
            ucGlucosePulseToolTip content = new ucGlucosePulseToolTip();
            // Each opening builds a new tooltip for the hovered point's data item.
            content.currentItem = e.DataPoint.DataItem as GlucoseChartData;
            tooltip.Content = content;
        }

        void imgAdd_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            chAddEditGlucoseMeasurements addGlucoseMeasurement = new chAddEditGlucoseMeasurements();
            addGlucoseMeasurement.operationMode = chAddEditGlucoseMeasurements.OperationMode.Add;
            // A saved reading reloads the chart for the current range.
            addGlucoseMeasurement.OnInsert += new RoutedEventHandler(addGlucoseMeasurement_OnInsert);
            addGlucoseMeasurement.ShowDialog();
        }

        void addGlucoseMeasurement_OnInsert(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }
    }
}
