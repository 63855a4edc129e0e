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
    /// The blood pressure and pulse chart: daily averages per time slot of the readings marked for
    /// the graph, as ucScalePulse shows the scale readings. Built on screen by its tab, and off
    /// screen with explicit dates for the PDF report.
    /// </summary>
    public partial class ucBPPulse : UserControl
    {
        bool isPrintLayout;
        DateTime fromDate;
        DateTime toDate;
        BackgroundWorker fillChartDataWorker;
        public int chartDataCount = 0;

        public ucBPPulse()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucBPPulse_Loaded);
            this.fillChartDataWorker = new BackgroundWorker();
            this.fillChartDataWorker.DoWork += new DoWorkEventHandler(fillChartDataWorker_DoWork);
            this.fillChartDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fillChartDataWorker_RunWorkerCompleted);
            fromDate = GeneralDeclaration.FromDate;
            toDate = GeneralDeclaration.ToDate;
        }

        public ucBPPulse(DateTime sd, DateTime ed)
            : this()
        {
            // Print layout takes explicit dates and loads synchronously from the constructor.
            isPrintLayout = true;
            fromDate = sd;
            toDate = ed;
            DoPageLoad();
        }

        void ucBPPulse_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender != null && !isPrintLayout)
                App.BPPulse = sender as ucBPPulse;
            // The graph loads each time the page is shown, once it has registered; the print
            // layout already loaded in its constructor.
            if (!isPrintLayout)
                DoPageLoad();
        }

        public void DoPageLoad()
        {
            try
            {
                App.SetCurrentPage(Core.Enums.PageType.None);
                searchFilter.DoPageLoad();
                FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Called by the search filter (by reflection) and after a reading is added.
        /// </summary>
        public void FillData(DateTime fromDate, DateTime toDate)
        {
            if (isPrintLayout)
            {
                UpdateChartDataSource(PrepareDataForChart());
            }
            else if (!fillChartDataWorker.IsBusy && !App.busyIndicator.IsBusy)
            {
                App.ShowHideBusyIndicator(true);
                fillChartDataWorker.RunWorkerAsync();
            }
        }

        void fillChartDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Outside print layout the period is read from the global filter.
                fromDate = GeneralDeclaration.FromDate;
                toDate = GeneralDeclaration.ToDate;
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                e.Result = PrepareDataForChart();
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        void fillChartDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action<List<ChartData>>(UpdateChartDataSource), e.Result);
        }

        public List<ChartData> PrepareDataForChart()
        {
            MeasurementsService measurementsService = new MeasurementsService();
            return measurementsService.SelectMeasurementsByPatientIdAndFiltersForChart(GeneralDeclaration.currentSelectedPatientId, fromDate, toDate);
        }

        /// <summary>
        /// A null or empty list (nothing marked for the graph) shows the no-data message.
        /// </summary>
        public void UpdateChartDataSource(List<ChartData> chartData)
        {
            chartDataCount = chartData == null ? 0 : chartData.Count;
            RadChartBP.ItemsSource = chartData;
            if (chartDataCount == 0)
            {
                grdChartGridMain.Visibility = stkChartLegend.Visibility = Visibility.Collapsed;
                lblMsg.Visibility = Visibility.Visible;
            }
            else
            {
                grdChartGridMain.Visibility = stkChartLegend.Visibility = Visibility.Visible;
                lblMsg.Visibility = Visibility.Collapsed;
                Layoutroot_LayoutUpdated(null, null);
            }
            if (!isPrintLayout)
                App.ShowHideBusyIndicator(false);
        }

        /// <summary>
        /// Gives every chart point at least 30 pixels, so a long period scrolls instead of
        /// squeezing the points together.
        /// </summary>
        public void Layoutroot_LayoutUpdated(object sender, EventArgs e)
        {
            double width = double.IsNaN(this.Width) ? this.ActualWidth : this.Width;
            RadChartBP.Width = Math.Max(width, chartDataCount * 30);
        }

        void ChartArea_ItemToolTipOpening(ItemToolTip2D tooltip, ItemToolTipEventArgs e)
        {
            try
            {
                ChartData data = e.DataPoint.DataItem as ChartData;
                MeasurementsService measurementsService = new MeasurementsService();
                data.AllData = measurementsService.GetChartTooltipData(GeneralDeclaration.currentSelectedPatientId, data.dtMeasurementDate, data.TimePeriod);
                ucBPGraphToolTip content = new ucBPGraphToolTip();
                content.currentItem = data;
                content.IsMADSelected = seriesMADSeries.Visibility == SeriesVisibility.Visible;
                tooltip.Content = content;
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        void imgAdd_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            chBPEditData editData = new chBPEditData();
            editData.measure = new Measurements();
            editData.measure.IsAddedManually = true;
            editData.measure.IsAddMode = true;
            editData.measure.PatientId = GeneralDeclaration.currentSelectedPatientId;
            editData.OnUpdate += new RoutedEventHandler(editData_OnUpdate);
            editData.ShowDialog();
        }

        void editData_OnUpdate(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }
    }
}
