/*
 * Shows the current patient's glucose measurements as a pie chart split by target grade, with each
 * slice labelled by grade text and percentage. A load runs through these steps in order.
 * DoPageLoad locks the glucose tabs and calls FillData. FillData shows the busy indicator and
 * starts the background worker. The worker runs PrepareDataForChart, which queries the service for
 * the dates in GeneralDeclaration and attaches localized grade labels. On completion,
 * UpdateChartDataSource is queued on the dispatcher; it binds the chart and clears the busy
 * indicator and tab lock. An on-screen instance registers itself in
 * App.glucoseDistributedAnalysis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using System.ComponentModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Charting;
using System.Threading;

namespace Belrilin.HealthCoach.Client
{
    public partial class ucGlucoseDistributedAnalysis : UserControl
    {
        /// <summary>
        /// There is one worker per control, reused for every load. Its IsBusy flag keeps loads from
        /// overlapping.
        /// </summary>
        BackgroundWorker fillChartWorker;
        /// <summary>
        /// This is true only when built through the print constructor. It keeps a print copy from
        /// replacing the global on-screen reference.
        /// </summary>
        bool isPrintLayout;

        public ucGlucoseDistributedAnalysis()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ucGlucoseDistributedAnalysis_Loaded);
            isPrintLayout = false;
            fillChartWorker = new BackgroundWorker();
            fillChartWorker.DoWork += new DoWorkEventHandler(fillChartWorker_DoWork);
            fillChartWorker.RunWorkerCompleted  += new RunWorkerCompletedEventHandler(fillChartWorker_RunWorkerCompleted);
        }

        public ucGlucoseDistributedAnalysis(bool isPrint)
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ucGlucoseDistributedAnalysis_Loaded);
            isPrintLayout = isPrint;
            fillChartWorker = new BackgroundWorker();
            fillChartWorker.DoWork += new DoWorkEventHandler(fillChartWorker_DoWork);
            fillChartWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fillChartWorker_RunWorkerCompleted);
        }

        public void ucGlucoseDistributedAnalysis_Loaded(object sender, RoutedEventArgs e)
        {
            // The sender here is the control itself, cast back to its own type. A call with a null
            // sender or from a print copy leaves App.glucoseDistributedAnalysis unchanged.
            if(sender!=null && !isPrintLayout)
                App.glucoseDistributedAnalysis = sender as ucGlucoseDistributedAnalysis;

            // The chart stays hidden until UpdateChartDataSource gives it data.
            if (rdcPieChart.ItemsSource == null)
                rdcPieChart.Visibility = Visibility.Collapsed;
            txtblkGlucoseUnit.Text = GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Replace("_", "/");
        }

        private void btnShowGraph_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        private void btnInfo_Click(object sender, RoutedEventArgs e)
        {
            chGlucoseInfo chInfo=new chGlucoseInfo();
            chInfo.ShowDialog();
        }

        private void ChartArea_ItemToolTipOpening(ItemToolTip2D tooltip, ItemToolTipEventArgs e)
        {
            try
            {
                // The slice's data item is expected to be GlucoseChartData. Any other type yields
                // null, and the resulting exception goes to HandleError.
                GlucoseChartData data = e.DataPoint.DataItem as GlucoseChartData;
                if (data.AllData != null)
                {
                    // The tooltip shows how many measurements the slice holds. Exactly one uses
                    // the singular resource; for example, 3 gives "3 " followed by the plural
                    // resource.
                    if (data.AllData.Count == 1)
                        tooltip.Content = data.AllData.Count.ToString() + " " +
                            Application.Current.Resources["DistributedAnalysis_TB_Measurment"].ToString();
                    else
                        tooltip.Content = data.AllData.Count.ToString() + " " +
                            Application.Current.Resources["DistributedAnalysis_TB_Measurments"].ToString(); 
                }

            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        private void fillChartWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // DoWork catches its own exceptions, so a failed query leaves Result null.
                // UpdateChartDataSource treats that the same as no data: it shows the message and
                // unlocks the tabs.
                this.Dispatcher.BeginInvoke(new Action<List<GlucoseChartData> >(UpdateChartDataSource), e.Result);
            }
            catch (Exception ex)
            { 
                GeneralMethods.HandleError(ex);
            }
        }

        void fillChartWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The worker thread gets the startup culture, so culture-dependent work in the
                // query and label lookups uses that culture rather than the thread's default.
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                e.Result = PrepareDataForChart();
            }
            catch (Exception ex)
            { 
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Order matters here. The tabs are locked before the filter and the load start, and only a
        /// finished or dropped load unlocks them again.
        /// </summary>
        public void DoPageLoad()
        {
            DisableLoadControls();
            searchFilter.DoPageLoad();
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }
        
        public void FillData(DateTime fromDate, DateTime toDate)
        {
            // The busy indicator is shown here and hidden only in SetVisibility; when either the
            // worker or the global indicator is busy the request is dropped and nothing reloads.
            // A load dropped for the global indicator unlocks the tabs, as no worker will.
            if (!fillChartWorker.IsBusy)
            {
                if (!App.busyIndicator.IsBusy)
                {
                    App.ShowHideBusyIndicator(true);
                    fillChartWorker.RunWorkerAsync();
                }
                else
                    EnableLoadControls();
            }            
        }

        public void UpdateChartDataSource(List<GlucoseChartData> itemSource)
        {
            // The patient id is read on the UI thread when the result arrives, not when the load
            // started.
            int patientId = GeneralDeclaration.currentSelectedPatientId;
            if (itemSource == null || itemSource.Count == 0)
            {
                // Both null and an empty list show the no-data message and end the load.
                SetVisibility(0);            
            }
            else
            {
                rdcPieChart.ItemsSource = itemSource;
                rdcPieChart.Visibility = Visibility.Visible;
                // Each label shows the slice's grade text and, on the next line, its share of the
                // total as a whole percentage, for example "text\n25%".
                seriesPieChart.ItemLabelFormat = "#DATAITEM.GlucoseTargetsGradeValue\n#%{p0}";

              
                // With patient id 0, SetVisibility is not called, but the busy indicator and the
                // tab lock are still cleared.
                if (patientId != 0)
                {
                    // The count is the number of grade slices, not of measurements. Any positive
                    // count shows the chart.
                    SetVisibility(itemSource.Count);
                }
                else
                {
                    App.ShowHideBusyIndicator(false);
                    EnableLoadControls();
                }
            }         
        }

        /// <summary>
        /// Runs on the worker thread. It fetches one entry per slice and fills
        /// GlucoseTargetsGradeValue in place, keeping the service's order.
        /// </summary>
        public List<GlucoseChartData> PrepareDataForChart()
        {         
           List<GlucoseChartData> allData = new List<GlucoseChartData>();
            int patientId = GeneralDeclaration.currentSelectedPatientId;
            GlucoseMeasurementService glucoseMeasurementService = new GlucoseMeasurementService();
            allData = glucoseMeasurementService.SelectGlucoseMeasurementsByPatientIdAndFiltersForDistributedChart
                                                            (patientId, GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);

            foreach (GlucoseChartData chartData in allData)
            {
                // Only the three known grades get a resource label. Any other grade gets an empty
                // label, so its slice shows only the percentage.
                switch (chartData.GlucoseTargetsGrade)
                {
                    case GlucoseTargetsGrade.AboveTarget:
                        chartData.GlucoseTargetsGradeValue = Application.Current.Resources["GlucoseDistributedAnalysis_TB_TooHigh"].ToString();
                        break;
                    case GlucoseTargetsGrade.WithinTarget:
                        chartData.GlucoseTargetsGradeValue = Application.Current.Resources["GlucoseDistributedAnalysis_TB_Within"].ToString();
                        break;
                    case GlucoseTargetsGrade.BelowTarget:
                        chartData.GlucoseTargetsGradeValue = Application.Current.Resources["GlucoseDistributedAnalysis_TB_TooLow"].ToString();
                        break;
                    default:
                        chartData.GlucoseTargetsGradeValue = string.Empty;
                        break;
                }
            }
         
            return allData;
        }

        /// <summary>
        /// Every load that reaches a result ends here. A count of 0 shows the message and hides the
        /// chart border and info button; any other count reverses that. Both paths clear the busy
        /// indicator and unlock the tabs.
        /// </summary>
        private void SetVisibility(int count)
        {
            if (count == 0)
            {
                lblMsg.Visibility = Visibility.Visible;
                chartBorder.Visibility = Visibility.Collapsed; 
                btnInfo.Visibility = Visibility.Collapsed;
               
            }
            else
            {
                lblMsg.Visibility = Visibility.Collapsed;
                chartBorder.Visibility = Visibility.Visible;
                btnInfo.Visibility = Visibility.Visible;               
            }
            App.ShowHideBusyIndicator(false);
            EnableLoadControls();           
        }

        /// <summary>
        /// On the checkbox's own thread, this returns IsChecked with an unset state counted as
        /// false. On any other thread, the read is queued to the dispatcher and the method returns
        /// without waiting.
        /// </summary>
        bool setCheckBoxValue(CheckBox chkDayTime)
        {
            bool localCheckBoxValue = true;
            if (chkDayTime.Dispatcher.CheckAccess())
            {
                localCheckBoxValue = chkDayTime.IsChecked ?? false;
            }
            else
            {
                chkDayTime.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        localCheckBoxValue = chkDayTime.IsChecked ?? false;
                    }));
            }

            return localCheckBoxValue;
        }

        /// <summary>
        /// Locks the pulse, analysis and data tabs while a load runs. EnableLoadControls reverses
        /// exactly these three.
        /// </summary>
        void DisableLoadControls()
        {
            App.glucoseTabControl.tiGlucosePulse.IsEnabled = false;

            App.glucoseTabControl.tiGlucoseAnalysis.IsEnabled = false;
            App.glucoseTabControl.tiGlucoseData.IsEnabled = false;
        }

        void EnableLoadControls()
        {
            App.glucoseTabControl.tiGlucosePulse.IsEnabled = true;
            
            App.glucoseTabControl.tiGlucoseAnalysis.IsEnabled = true;
            App.glucoseTabControl.tiGlucoseData.IsEnabled = true;

        }

        /// <summary>
        /// Opens the add-measurement dialog in Add mode. A successful insert reloads the chart for
        /// the shared date range.
        /// </summary>
        private void imgAdd_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            chAddEditGlucoseMeasurements addglucoseMeasurement = new chAddEditGlucoseMeasurements();
            addglucoseMeasurement.operationMode = chAddEditGlucoseMeasurements.OperationMode.Add;
            addglucoseMeasurement.OnInsert += new RoutedEventHandler(addGlucoseMeasurement_OnInsert);
            addglucoseMeasurement.ShowDialog();
        }

        private void addGlucoseMeasurement_OnInsert(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        /// <summary>
        /// Reloads the chart for the shared date range. The reload is dropped if a load is already
        /// running.
        /// </summary>
        private void editData_OnUpdate(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }
    }
}
