/*
 * Shows a patient's daily activity sensor measurements (steps, activity duration and distance) as
 * a stacked bar chart, with a row of per-day reward images and rotated date labels beneath it.
 * Data is fetched synchronously in print layout, or otherwise on a BackgroundWorker whose result
 * is passed to the dispatcher and on into UpdateChartDataSource. That method binds the list as
 * RadChart1's DataContext, fixes the X axis to one step per day, and replays the checked radio
 * button through radioChart2_Checked, which picks the visible series, the Y range and the axis
 * title. SetVisibility swaps the chart for a message when the chosen measure has no positive
 * values, and SetChartSize gives each day a fixed pixel width.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Charting;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;


namespace Belrilin.HealthCoach.Client
{
    public partial class ucActivitySensorBarChart : UserControl
    {
        /// <summary>
        /// True only when the control is built with explicit dates; data is then fetched
        /// synchronously and the global search range is never copied back into fromDate and toDate.
        /// </summary>
        private bool isPrintLayout;
        /// <summary>
        /// Range used both for the service query and for the X axis and day columns; in normal
        /// layout it is reloaded from GeneralDeclaration on every background fetch.
        /// </summary>
        private DateTime fromDate;
        private DateTime toDate;
        /// <summary>
        /// One worker is reused for every refresh; FillData starts no new run while it is busy, so
        /// fetches never overlap.
        /// </summary>
        System.ComponentModel.BackgroundWorker fillChartDataWorker;
        /// <summary>
        /// Pixel width given to each day by SetChartSize; every branch there sets it to 60.
        /// </summary>
        private int internalDataSlab = 0;
        /// <summary>
        /// Number of records last bound, or 0 when nothing is shown; SetChartSize turns off
        /// horizontal scrolling when it is 0.
        /// </summary>
        public int chartDataCount = 0;

        #region Constructor
        /// <summary>
        /// Interactive layout: the range comes from the global search dates, and loading waits for
        /// the Loaded event.
        /// </summary>
        public ucActivitySensorBarChart()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucActivitySensorBarChart_Loaded);
            fillChartDataWorker = new System.ComponentModel.BackgroundWorker();
            fillChartDataWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(fillChartDataWorker_DoWork);
            fillChartDataWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(fillChartDataWorker_RunWorkerCompleted);
            // Any line series in the chart area draws with the dotted style from application
            // resources.
            RadChart1.DefaultView.ChartArea.SeriesStyles.LineSeriesStyle = Application.Current.Resources["DottedLineStyle1"] as Style;
            isPrintLayout = false;
            this.fromDate = GeneralDeclaration.FromDate;
            this.toDate = GeneralDeclaration.ToDate;

        }

        /// <summary>
        /// Print layout: the range is fixed by the caller and data loads here in the constructor;
        /// Loaded skips DoPageLoad because isPrintLayout is true, so the load runs once.
        /// </summary>
        public ucActivitySensorBarChart(DateTime sd, DateTime ed)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucActivitySensorBarChart_Loaded);
            fillChartDataWorker = new System.ComponentModel.BackgroundWorker();
            fillChartDataWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(fillChartDataWorker_DoWork);
            fillChartDataWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(fillChartDataWorker_RunWorkerCompleted);
            RadChart1.DefaultView.ChartArea.SeriesStyles.LineSeriesStyle = Application.Current.Resources["DottedLineStyle1"] as Style;
            isPrintLayout = true;
            this.fromDate = sd;
            this.toDate = ed;
            stkChart1Info.Margin = new Thickness(10, 0, 0, 0);
            DoPageLoad();
        }

        #endregion

        #region Private Event Handler

        /// <summary>
        /// Publishes this instance through App.asBarChart, loads data only in interactive layout,
        /// and picks the distance title in miles or metric from the MetricFormat setting on each
        /// load.
        /// </summary>
        private void ucActivitySensorBarChart_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender != null)
                App.asBarChart = sender as ucActivitySensorBarChart;
            if (!isPrintLayout)
                DoPageLoad();
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                txtblkDistanceChart.Text = Application.Current.Resources["ASChart_ChartTitleDistanceMiles"].ToString();
            else
                txtblkDistanceChart.Text = Application.Current.Resources["ASChart_ChartTitleDistance"].ToString();
        }

        /// <summary>
        /// Runs on the worker thread. The culture is set on this thread so the fetch formats and
        /// parses with the startup culture. If anything throws, it goes to HandleError and e.Result
        /// stays null, which UpdateChartDataSource treats as empty data.
        /// </summary>
        private void fillChartDataWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                if (!isPrintLayout)
                {
                    fromDate = GeneralDeclaration.FromDate;
                    toDate = GeneralDeclaration.ToDate;
                }
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                e.Result = PrepareDataForChart();
            }
            catch (Exception Ex)
            {
                GeneralMethods.HandleError(Ex);
            }
        }

        private void fillChartDataWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Queues the update on the control's dispatcher rather than running it inline;
                // e.Result is passed as the List<ASChartData> argument.
                this.Dispatcher.BeginInvoke(new Action<List<ASChartData>>(UpdateChartDataSource), e.Result);
            }
            catch (Exception Ex)
            {
                GeneralMethods.HandleError(Ex);
            }
        }

        private void btnASInfo_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Opens the add dialog modally; after an insert, the chart is refetched for the global
        /// search range.
        /// </summary>
        private void imgAdd_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            chAddEditASMeasurement addEditASMeasurements = new chAddEditASMeasurement();
            addEditASMeasurements.operationMode = chAddEditASMeasurement.OperationMode.Add;
            addEditASMeasurements.OnInsert += new RoutedEventHandler(addEditASMeasurements_OnInsert);
            addEditASMeasurements.ShowDialog();
        }

        private void addEditASMeasurements_OnInsert(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }


        /// <summary>
        /// Also called directly from UpdateChartDataSource with a null event argument, so it relies
        /// only on the sender's Tag. Tags matching Step and ActivityDuration select those measures,
        /// and any other tag selects distance. The Y maximum is the largest stacked total for one
        /// day, with missing parts counted as 0.
        /// </summary>
        private void radioChart2_Checked(object sender, RoutedEventArgs e)
        {
            int minValue;
            int maxValue;
            decimal maxValuedec = 0;

            List<int> arrUseForMaxValue = new List<int>();
            List<int> arrUseForSeviFunc = new List<int>();

            // DataContext is null before any data is bound or after an empty fetch; then only the
            // step series are shown.
            if (RadChart1.DataContext != null)
            {
                List<ASChartData> chartData = (List<ASChartData>)RadChart1.DataContext;
                // Recomputes whether the chart or the no-data message is shown, for the measure
                // that is now checked.
                SetVisibility(chartData);
                if (((RadioButton)sender).Tag.ToString().Equals(ASType.Step.ToString()))
                {
                    minValue = 0;
                    // A day with 1200 steps run and 3400 walked gives 4600, and the largest such
                    // sum becomes the axis maximum; maxValuedec stays 0 for steps.
                    maxValue = (int)(chartData.Max(c => (c.StepRun.HasValue ? c.StepRun.Value : 0) + (c.StepWalked.HasValue ? c.StepWalked.Value : 0)));

                    SetSeriesVisibility(ASType.Step);

                    txtChartAxisYTitle.Text = Application.Current.Resources["ASChart_ChartTitleSteps"].ToString();
                }
                else if (((RadioButton)sender).Tag.ToString().Equals(ASType.ActivityDuration.ToString()))
                {
                    minValue = 0;
                    // maxValuedec keeps the fraction while maxValue is truncated; for example,
                    // 95.6 gives 95, and SetYAxes receives both values.
                    maxValuedec = (decimal)chartData.Max(c => (c.NormalDuration.HasValue ? c.NormalDuration.Value : 0) + (c.IntensiveDuration.HasValue ? c.IntensiveDuration.Value : 0));
                    maxValue = (int)maxValuedec;

                    SetSeriesVisibility(ASType.ActivityDuration);
                    txtChartAxisYTitle.Text = Application.Current.Resources["ASChart_ChartTitleDuretion"].ToString();
                }
                else
                {
                    minValue = 0;
                    // Uses the display distances, whose unit the title chosen below names as miles
                    // or metric.
                    maxValuedec = (decimal)chartData.Max(c => (c.NormalDistanceDisplay.HasValue ? c.NormalDistanceDisplay.Value : 0) + (c.IntensiveDistanceDisplay.HasValue ? c.IntensiveDistanceDisplay.Value : 0));
                    maxValue = (int)maxValuedec;

                    SetSeriesVisibility(ASType.ActivityDistance);
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        txtChartAxisYTitle.Text = Application.Current.Resources["ASChart_ChartTitleDistanceMiles"].ToString();
                    else
                        txtChartAxisYTitle.Text = Application.Current.Resources["ASChart_ChartTitleDistance"].ToString();
                }

                // After the Y axis changes, the custom Y labels and the day columns are rebuilt by
                // calling their builders directly.
                App.SetYAxes(RadChart1, minValue, maxValue, DeviceClassName.ActivitySensor, maxValuedec);
                RadChart1_DataBound(null, null);
                RadChart1ElementCreated(chartData);
            }
            else
                SetSeriesVisibility(ASType.Step);

        }

        /// <summary>
        /// Acts only when the hovered point carries an ASChartData without ToolTipAllData; any
        /// exception is reported through HandleError and does not escape the handler.
        /// </summary>
        private void ChartArea_ItemToolTipOpening(ItemToolTip2D tooltip, ItemToolTipEventArgs e)
        {
            try
            {
                ASChartData asCharData = e.DataPoint.DataItem as ASChartData;
                if (asCharData != null)
                {
                    if (asCharData.ToolTipAllData == null)
                    {
                        GlucoseMeasurementService glucoseMeasurementService = new GlucoseMeasurementService();
                    }
                }
            }
            catch (Exception Ex)
            {
                GeneralMethods.HandleError(Ex);
            }
        }

        /// <summary>
        /// Rebuilds the Y-axis label grid beside the chart, one row per tick, from the top down.
        /// The first label is ActualMaxValue rounded to one decimal, and each row subtracts
        /// ActualStep; for example, a maximum of 5000, a step of 1000 and 6 ticks give 5000, 4000 …
        /// 0. It is also called with null arguments, so it never reads them.
        /// </summary>
        private void RadChart1_DataBound(object sender, ChartDataBoundEventArgs e)
        {
            grdChart1AxisYElements.Children.Clear();
            grdChart1AxisYElements.RowDefinitions.Clear();
            decimal maxValueList = Math.Round((decimal)RadChart1.DefaultView.ChartArea.AxisY.ActualMaxValue, 1, MidpointRounding.AwayFromZero);
            for (int i = 0; i < RadChart1.DefaultView.ChartArea.AxisY.TickPoints.Count; i++)
            {
                // The step is cast to int before computing minor ticks, so a step of 0.5 is passed
                // as 0.
                App.CreateGridItemForAxisY(grdChart1AxisYElements, maxValueList.ToString(), i, RadChart1.DefaultView.ChartArea.AxisY.TickPoints.Count - 1, App.GetMinorTics((int)RadChart1.DefaultView.ChartArea.AxisY.ActualStep));
                maxValueList = maxValueList - (decimal)RadChart1.DefaultView.ChartArea.AxisY.ActualStep;
            }

        }

        #endregion

        #region Public Method

        /// <summary>
        /// Recomputes the chart width on every layout pass.
        /// </summary>
        public void Layoutroot_LayoutUpdated(object sender, EventArgs e)
        {
            SetChartSize();
        }

        /// <summary>
        /// The reward image shrinks with its column: above 150 px it is 18, above 100 px it is 16,
        /// and otherwise it is 14. The panel's first child must be an Image or the cast throws.
        /// </summary>
        private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            int imageSize = 18;
            StackPanel stackPanel = sender as StackPanel;
            double stkPanelWidth = stackPanel.ActualWidth;
            double imageWidth = stkPanelWidth > 100 ? stkPanelWidth > 150 ? imageSize : imageSize - 2 : imageSize - 4;

            Image image = (Image)stackPanel.Children[0];
            image.Height = image.Width = imageWidth;
        }

        /// <summary>
        /// The parameters are only validated here; the fetch itself reads the fromDate and toDate
        /// fields, or the globals inside DoWork. In interactive layout nothing starts while the
        /// worker or the global busy indicator is busy.
        /// </summary>
        public void FillData(DateTime fromData, DateTime toDate)
        {
            if (isPrintLayout)
            {
                UpdateChartDataSource(PrepareDataForChart());
            }
            else
            {
                if (!fillChartDataWorker.IsBusy)
                {
                    if (HelperMethods.IsValidSearchCriteria(fromData, toDate))
                    {
                        if (!App.busyIndicator.IsBusy)
                        {
                            App.ShowHideBusyIndicator(true);
                            fillChartDataWorker.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        // For an invalid range, the user is told, the filter switches to Year, the
                        // global dates are reset to the year ending now, and FillData is called
                        // again with them.
                        App.ShowOkMsg(Application.Current.Resources["YearsValidation"].ToString());
                        searchFilter.ResetButtonStyle();
                        searchFilter.SetButtonStyle(searchFilter.btnYearFilter);
                        GeneralDeclaration.currentDateSearchCriteria = DateSearchCriteria.Year;
                        HelperMethods.SetDates(DateSearchCriteria.Year, DateTime.Now, null);
                        // Both the parameter and the global are overwritten, so the recursive call
                        // sees the reset range.
                        GeneralDeclaration.ToDate = toDate = System.DateTime.Now;
                        GeneralDeclaration.FromDate = fromData = HelperMethods.GetFromDate(GeneralDeclaration.iDays, GeneralDeclaration.ToDate);
                        App.ShowHideDateRange(false);
                        FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread in interactive layout, so it touches no UI. The patient comes
        /// from currentPatientDetails and the range from the fields.
        /// </summary>
        public List<ASChartData> PrepareDataForChart()
        {
            int currentPatientId = GeneralDeclaration.currentSelectedPatientId;
            ASMeasurementService aSMeasurementService = new ASMeasurementService();
            List<ASChartData> lstChartData = new List<ASChartData>();

            lstChartData = aSMeasurementService.GetActivitySensorChartData(GeneralDeclaration.currentPatientDetails.PatientID, fromDate, toDate);

            return lstChartData;
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Must run on the UI thread. A null or empty list hides the chart, resets the count and
        /// clears DataContext, so a later radio change shows only the step series.
        /// </summary>
        private void UpdateChartDataSource(List<ASChartData> chartData)
        {
            if (chartData == null || chartData.Count == 0)
            {
                SetVisibility(null);
                chartDataCount = 0;
                RadChart1.DataContext = null;
            }
            else
            {
                int currentPatientId = GeneralDeclaration.currentSelectedPatientId;

                chartDataCount = chartData.Count;
                // The Y range is set from step totals before binding, since steps are the default
                // measure.
                SetChartAxisYRange(RadChart1, chartData);

                RadChart1.DataContext = chartData;
                RadChart1ElementCreated(chartData);


                // The label format keeps the first six characters of the date format; for example,
                // "dd/MM/yyyy" becomes "dd/MM/". The setting must be at least six characters long,
                // or Substring throws.
                RadChart1.DefaultView.ChartArea.AxisX.DefaultLabelFormat = GeneralDeclaration.settings.DateFormat.Substring(0, 6);
                RadChart1.DefaultView.ChartArea.AxisX.AutoRange = false;
                // OLE Automation dates count whole days as 1.0, so with Step 1 each calendar day
                // from fromDate to toDate gets one tick.
                RadChart1.DefaultView.ChartArea.AxisX.MinValue = fromDate.Date.ToOADate();
                RadChart1.DefaultView.ChartArea.AxisX.MaxValue = toDate.Date.ToOADate();
                RadChart1.DefaultView.ChartArea.AxisX.Step = 1;
                RadChart1.DefaultView.ChartArea.ItemWidthPercent = 50;

                // Tooltips show the localized series name followed by the point's Y value with no
                // decimals.
                seriesStepRun.ItemToolTipFormat = Application.Current.Resources["ASChart_TB_StepRun"].ToString() + " #Y{n0}";
                seriesStepWalked.ItemToolTipFormat = Application.Current.Resources["ASChart_TB_StepWalked"].ToString() + " #Y{n0}";
                seriesIntensiveDuration.ItemToolTipFormat = Application.Current.Resources["ASChart_TB_IntensiveDuration"].ToString() + " #Y{n0}";
                seriesNormalDuration.ItemToolTipFormat = Application.Current.Resources["ASChart_TB_NormalDuration"].ToString() + " #Y{n0}";

                // Total series labels come from the data item's totals: "{0.}" gives a whole
                // number and "{n1}" gives one decimal.
                seriesTotalSteps.ItemLabelFormat = "#DATAITEM.TotalSteps{0.}";
                seriesTotalDuration.ItemLabelFormat = "#DATAITEM.TotalDuration{0.}";
                seriesTotalDistance.ItemLabelFormat = "#DATAITEM.TotalDistanceDisplay{n1}";

                // The run, intensive duration and intensive distance series also carry the day
                // total as their label text.
                seriesStepRun.ItemLabelFormat = "#DATAITEM.TotalSteps{0.}";
                seriesIntensiveDuration.ItemLabelFormat = "#DATAITEM.TotalDuration{0.}";
                seriesIntensiveDistance.ItemLabelFormat = "#DATAITEM.TotalDistanceDisplay{n1}";

                // Replays the checked measure so the series, Y axis and title match the new data;
                // if no button is checked, none is replayed.
                if (rbStepChart.IsChecked.Value)
                    radioChart2_Checked(rbStepChart, null);
                else if (rbDistanceChart.IsChecked.Value)
                    radioChart2_Checked(rbDistanceChart, null);
                else if (rbDuretionChart.IsChecked.Value)
                    radioChart2_Checked(rbDuretionChart, null);

                SetChartSize();
                // A selected patient id of 0 counts as no patient, so the chart is hidden and the
                // count reset even though data was bound.
                if (GeneralDeclaration.currentSelectedPatientId != 0)
                {
                    SetVisibility(chartData);
                }
                else
                {
                    chartDataCount = 0;
                    SetVisibility(null);
                }
            }
        }

        /// <summary>
        /// Counts the days where either part of the checked measure is positive, with nulls not
        /// counted; for example, steps of (0, null), (0, 250) and (null, null) give 1, so the chart
        /// shows. Hidden keeps the chart's layout space, while the message collapses when not
        /// needed. The busy indicator is always turned off here, and errors from that are ignored.
        /// </summary>
        private void SetVisibility(List<ASChartData> chartData)
        {
            int count = 0;
            if (chartData != null && chartData.Count > 0)
            {
                if (rbStepChart.IsChecked.Value)
                    count = chartData.Where(c => ((c.StepRun > 0 && c.StepRun.HasValue) || (c.StepWalked > 0 && c.StepWalked.HasValue))).Count();
                else if (rbDuretionChart.IsChecked.Value)
                    count = chartData.Where(c => ((c.IntensiveDuration > 0 && c.IntensiveDuration.HasValue) || (c.NormalDuration > 0 && c.NormalDuration.HasValue))).Count();
                else if (rbDistanceChart.IsChecked.Value)
                    count = chartData.Where(c => ((c.IntensiveDistanceDisplay > (decimal)0 && c.IntensiveDistanceDisplay.HasValue) || (c.NormalDistanceDisplay > (decimal)0 && c.NormalDistanceDisplay.HasValue))).Count();

            }

            if (count == 0)
            {
                grdChartGridMain.Visibility = Visibility.Hidden;
                stkChart1Info.Visibility = Visibility.Hidden;
                btnASInfo.Visibility = Visibility.Hidden;
                lblMsg.Visibility = Visibility.Visible;
            }
            else
            {
                grdChartGridMain.Visibility = Visibility.Visible;
                stkChart1Info.Visibility = Visibility.Visible;
                btnASInfo.Visibility = Visibility.Visible;
                lblMsg.Visibility = Visibility.Collapsed;
            }

            try
            {
                App.ShowHideBusyIndicator(false);
            }
            catch (Exception)
            { }
        }

        public void DoPageLoad()
        {
            try
            {
                // Underscores in the glucose unit become slashes; for example, "mg_dL" shows as
                // "mg/dL".
                txtblkGlucoseUnit.Text = GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Replace("_", "/");
                searchFilter.DoPageLoad();
                // In print layout FillData binds synchronously before rbStepChart is checked, so
                // the replay in UpdateChartDataSource sees whatever radio state exists at that
                // moment.
                FillData(fromDate, toDate);
                rbStepChart.IsChecked = true;
                App.SetCurrentPage(PageType.None);
            }
            catch (Exception Ex)
            {
                GeneralMethods.HandleError(Ex);
            }
        }

        /// <summary>
        /// The parameter has the same name as the RadChart1 field and hides it inside this method.
        /// The range comes from the largest daily step total.
        /// </summary>
        private void SetChartAxisYRange(Telerik.Windows.Controls.RadChart RadChart1, List<ASChartData> chartData)
        {
            if (chartData.Count > 0 && chartData != null)
            {
                int minValue = 0;
                int maxValue = chartData.Max(c => (c.StepRun.HasValue ? c.StepRun.Value : 0) + (c.StepWalked.HasValue ? c.StepWalked.Value : 0));
                App.SetYAxes(RadChart1, minValue, maxValue, DeviceClassName.ActivitySensor, 0);
            }
        }

        #region RadChart1 Creation
        /// <summary>
        /// Adds one column per call; colNum must equal the number of columns already present, so
        /// that the panel lands in the new column.
        /// </summary>
        private void CreateGridItemForAxisX(Grid grid, ASChartData currentChartData, DateTime date, int colNum)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            StackPanel stackPanel = CreateStackPanelForDate(currentChartData, date);
            grid.Children.Add(stackPanel);
            Grid.SetColumn(stackPanel, colNum);
        }

        /// <summary>
        /// Makes one column per calendar day from fromDate through toDate's date, so a seven-day
        /// range gives seven columns. Each column gets the first record for that date, or null when
        /// that day has none.
        /// </summary>
        private void RadChart1ElementCreated(List<ASChartData> allChartData)
        {
            grdRadChart1AxisX.Children.Clear();
            grdRadChart1AxisX.ColumnDefinitions.Clear();

            int dateCount = 0;
            for (DateTime dt = fromDate; dt <= toDate.Date; dt = dt.AddDays(1))
            {
                CreateGridItemForAxisX(grdRadChart1AxisX, allChartData.Where(a => a.MeasurementDate.Date == dt.Date).FirstOrDefault(), dt, dateCount++);
            }
        }

        /// <summary>
        /// Stacks the reward image above a bordered, rotated date label.
        /// </summary>
        private StackPanel CreateStackPanelForDate(ASChartData allChartData, DateTime dt)
        {
            StackPanel sp = new StackPanel();
            sp.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            sp.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            sp.Orientation = Orientation.Vertical;
            sp.Children.Add(GenerateWHOImage(allChartData, 0));
            Border border = new Border();
            border.Height = 30;
            border.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            border.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            border.Margin = new Thickness(0, 2, 0, 2);
            TextBlock tbDate = new TextBlock();
            tbDate.RenderTransformOrigin = new Point(0.5, 0.5);
            tbDate.Margin = new Thickness(0, 0, 0, 2);
            tbDate.Style = Application.Current.Resources["AxisText"] as Style;

            // The label keeps the first six characters of the short date, and the tooltip shows
            // the full date.
            tbDate.Text = dt.ToShortDateString().Substring(0, 6);
            tbDate.ToolTip = dt.ToShortDateString();

            tbDate.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            tbDate.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            // angle takes a double value like X degrees
            TransformGroup transformGroup = new TransformGroup();
            // The label is rotated -30 degrees about its center. A render transform does not
            // change layout, so the 30 px border height reserves the room.
            transformGroup.Children.Add(new RotateTransform(-30));

            tbDate.RenderTransform = transformGroup;
            border.Child = tbDate;
            sp.Children.Add(border);
            return sp;
        }

        /// <summary>
        /// With no record for the day, the image has no source but is still sized to 22 px, so the
        /// columns stay aligned. Each of the four SmileLevel values maps to its own relative image
        /// path.
        /// </summary>
        private Image GenerateWHOImage(ASChartData currentElement, int colNum)
        {
            Image mainImage = new Image();
            mainImage.Margin = new Thickness(0, 2, 0, 0);
            if (currentElement != null)
            { 
            BitmapImage bi3 = new BitmapImage();
            bi3.BeginInit();
            switch (currentElement.SmileLevel)
            {
                case SmileReward.Level0:
                    bi3.UriSource = new Uri("/Images\\Level0.png", UriKind.Relative);
                    break;
                
                case SmileReward.Level1:
                    bi3.UriSource = new Uri("/Images\\Level1.png", UriKind.Relative);
                    break;

                case SmileReward.Level2:
                    bi3.UriSource = new Uri("/Images\\Level2.png", UriKind.Relative);
                    break;

                case SmileReward.Level3:
                    bi3.UriSource = new Uri("/Images\\Level3.png", UriKind.Relative);
                    break;

            }
            bi3.EndInit();
            mainImage.Source = bi3;
            }
            mainImage.Stretch = Stretch.Uniform;
            mainImage.Height = mainImage.Width = 22;
            return mainImage;
        }

        #endregion

        /// <summary>
        /// Width needed is (days inclusive) × 60. Seven days need 420; with Layoutroot at 800, 420
        /// + 60 &lt; 800, so the chart fills 740. Thirty days need 1800, which exceeds that, so the
        /// chart is 1773 wide and ScrollRadChartPulse scrolls. Application.Current.Windows must
        /// hold at least one window.
        /// </summary>
        private void SetChartSize()
        {
            try
            {
                double calculatedWidth = 0D;
                if (Application.Current.Windows[0].Width >= 1024D)
                {
                    internalDataSlab = 60;
                }
                else
                {
                    if (Layoutroot.ActualWidth >= 1002D)
                    {
                        internalDataSlab = 60;
                    }
                    else
                    {
                        internalDataSlab = 60;
                    }
                }

                calculatedWidth = (HelperMethods.GetDateDiff(fromDate.Date, toDate.Date) + 1) * internalDataSlab;

                if (chartDataCount != 0)
                {
                    if ((calculatedWidth + 60D) < Layoutroot.ActualWidth)
                    {
                        if (Layoutroot.ActualWidth > 0)
                        {
                            RadChart1.Width = (Layoutroot.ActualWidth - 60D);
                        }
                        else
                        {
                            RadChart1.Width = Layoutroot.ActualWidth;
                        }
                    }
                    else
                    {
                        RadChart1.Width = (calculatedWidth - 27D);
                    }
                    ScrollRadChartPulse.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
                else
                {
                    // With no data shown, horizontal scrolling is turned off whatever the width.
                    ScrollRadChartPulse.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            }
            catch (Exception Ex)
            {
                GeneralMethods.HandleError(Ex);
            }

        }

        /// <summary>
        /// Collapses all nine series, then shows the run and walk, intensive and normal, and total
        /// series for the chosen measure; an unmatched value leaves every series collapsed.
        /// </summary>
        private void SetSeriesVisibility(ASType aSType)
        {
            seriesIntensiveDuration.Visibility = SeriesVisibility.Collapsed;
            seriesNormalDuration.Visibility = SeriesVisibility.Collapsed;
            seriesStepRun.Visibility = SeriesVisibility.Collapsed;
            seriesStepWalked.Visibility = SeriesVisibility.Collapsed;
            seriesIntensiveDistance.Visibility = SeriesVisibility.Collapsed;
            seriesNormalDistance.Visibility = SeriesVisibility.Collapsed;
            seriesTotalSteps.Visibility = SeriesVisibility.Collapsed;
            seriesTotalDuration.Visibility = SeriesVisibility.Collapsed;
            seriesTotalDistance.Visibility = SeriesVisibility.Collapsed;

            switch (aSType)
            {
                case ASType.Step:
                    seriesStepRun.Visibility = SeriesVisibility.Visible;
                    seriesStepWalked.Visibility = SeriesVisibility.Visible;
                    seriesTotalSteps.Visibility = SeriesVisibility.Visible;
                    break;
                case ASType.ActivityDistance:
                    seriesIntensiveDistance.Visibility = SeriesVisibility.Visible;
                    seriesNormalDistance.Visibility = SeriesVisibility.Visible;
                    seriesTotalDistance.Visibility = SeriesVisibility.Visible;
                    break;
                case ASType.ActivityDuration:
                    seriesIntensiveDuration.Visibility = SeriesVisibility.Visible;
                    seriesNormalDuration.Visibility = SeriesVisibility.Visible;
                    seriesTotalDuration.Visibility = SeriesVisibility.Visible;
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
