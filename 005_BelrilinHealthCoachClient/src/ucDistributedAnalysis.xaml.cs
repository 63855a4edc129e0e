using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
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
    /// The blood pressure readings of the period by W.H.O. grade, as a pie chart, as
    /// ucGlucoseDistributedAnalysis shows the glucose readings by target.
    /// </summary>
    public partial class ucDistributedAnalysis : UserControl
    {
        BackgroundWorker fillChartWorker;
        bool isPrintLayout;

        public ucDistributedAnalysis()
            : this(false)
        {
        }

        public ucDistributedAnalysis(bool isPrint)
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ucDistributedAnalysis_Loaded);
            isPrintLayout = isPrint;
            fillChartWorker = new BackgroundWorker();
            fillChartWorker.DoWork += new DoWorkEventHandler(fillChartWorker_DoWork);
            fillChartWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fillChartWorker_RunWorkerCompleted);
        }

        void ucDistributedAnalysis_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the on-screen instance is registered, so a print copy never replaces it.
            if (sender != null && !isPrintLayout)
                App.distributedAnalysis = sender as ucDistributedAnalysis;
        }

        public void DoPageLoad()
        {
            DisableLoadControls();
            searchFilter.DoPageLoad();
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        public void FillData(DateTime fromDate, DateTime toDate)
        {
            if (!fillChartWorker.IsBusy && !App.busyIndicator.IsBusy)
            {
                App.ShowHideBusyIndicator(true);
                fillChartWorker.RunWorkerAsync();
            }
            // A load dropped for the global indicator unlocks the tabs, as no worker will.
            else if (!fillChartWorker.IsBusy)
                EnableLoadControls();
        }

        void fillChartWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                e.Result = PrepareDataForChart();
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        void fillChartWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action<List<ChartData>>(UpdateChartDataSource), e.Result);
        }

        /// <summary>
        /// The daily averages of the selected time slots, one pie segment per grade; null when the
        /// period has nothing to show.
        /// </summary>
        public List<ChartData> PrepareDataForChart()
        {
            MeasurementsService measurementsService = new MeasurementsService();
            List<List<ChartData>> timeSlots = measurementsService.SelectMeasurementsByPatientIdForDistributedAnalysis(GeneralDeclaration.currentSelectedPatientId, GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            if (timeSlots == null)
                return null;
            List<ChartData> chartData = measurementsService.PrepareDataForPieChart(timeSlots.SelectMany(t => t).ToList());
            foreach (ChartData data in chartData)
                data.GradeValue = App.GetWHOToolTip(data.Grade);
            return chartData;
        }

        public void UpdateChartDataSource(List<ChartData> itemSource)
        {
            int count = itemSource == null ? 0 : itemSource.Sum(d => d.SeriesCount);
            if (count == 0)
            {
                rdcPieChart.ItemsSource = null;
                lblMsg.Visibility = Visibility.Visible;
                chartBorder.Visibility = Visibility.Collapsed;
            }
            else
            {
                rdcPieChart.ItemsSource = itemSource;
                rdcPieChart.Visibility = Visibility.Visible;
                lblMsg.Visibility = Visibility.Collapsed;
                chartBorder.Visibility = Visibility.Visible;
            }
            if (!isPrintLayout)
            {
                App.ShowHideBusyIndicator(false);
                EnableLoadControls();
            }
        }

        void ChartArea_ItemToolTipOpening(ItemToolTip2D tooltip, ItemToolTipEventArgs e)
        {
            ChartData data = e.DataPoint.DataItem as ChartData;
            if (data != null && data.AllData != null)
                tooltip.Content = data.AllData.Count + " " + Application.Current.Resources[data.AllData.Count == 1 ? "DistributedAnalysis_TB_Measurment" : "DistributedAnalysis_TB_Measurments"];
        }

        private void btnWHO_Click(object sender, RoutedEventArgs e)
        {
            chInformation ci = new chInformation();
            ci.ShowDialog();
        }

        /// <summary>
        /// Locks the other tabs while the chart loads; EnableLoadControls unlocks them.
        /// </summary>
        public void DisableLoadControls()
        {
            if (App.tabControl == null)
                return;
            App.tabControl.tiBPPulse.IsEnabled = false;
            App.tabControl.tiDataAnalysis.IsEnabled = false;
            App.tabControl.tiAnalysis.IsEnabled = false;
        }

        void EnableLoadControls()
        {
            if (App.tabControl == null)
                return;
            App.tabControl.tiBPPulse.IsEnabled = true;
            App.tabControl.tiDataAnalysis.IsEnabled = true;
            App.tabControl.tiAnalysis.IsEnabled = true;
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
