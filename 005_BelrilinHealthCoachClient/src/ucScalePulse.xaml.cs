/*
 * Displays a patient's scale measurements as two stacked charts: a weight chart with target-weight
 * lines, and a second chart showing body fat, water or muscle percentage as chosen by radio
 * buttons. Each chart has a daily and a monthly variant. FillData is the entry point: on screen it
 * fetches data through a BackgroundWorker and hands the list to UpdateChartDataSource on the
 * dispatcher, while the print-layout constructor fetches synchronously. UpdateChartDataSource
 * binds both charts, rebuilds the target-weight series and the hand-built axis label grids, then
 * re-runs the radio handler and SetChartSize. The fields isMonth, fromDate and toDate are read by
 * most methods and must be set before data is prepared and drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using Belrilin.HealthCoach.Core.Entity;
using Telerik.Windows.Controls.Charting;
using Belrilin.HealthCoach.Service;
using System.Threading;
using System.Windows.Threading;
using System.ComponentModel;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Client.HelperClasses;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Text.RegularExpressions;
using Telerik.Windows.Media.Imaging;
using System.Windows.Media.Effects;

namespace Belrilin.HealthCoach.Client
{
    public partial class ucScalePulse : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Width in pixels given to each date column when SetChartSize works out the chart width;
        /// it is recomputed on every call from the layout mode and the window width.
        /// </summary>
        int internalDataSlab = 0;
        /// <summary>
        /// True only when the constructor with explicit dates is used; in that mode data loads
        /// synchronously, the fields keep the given dates and the metric radio buttons are hidden.
        /// </summary>
        bool isPrintLayout;
        /// <summary>
        /// Range currently charted. The parameterless constructor copies the global range here, and
        /// outside print layout the worker refreshes it before each fetch.
        /// </summary>
        DateTime fromDate;
        DateTime toDate;
        /// <summary>
        /// Runs PrepareDataForChart off the UI thread; FillData does not start it again while
        /// IsBusy is true.
        /// </summary>
        BackgroundWorker fillChartDataWorker;
        /// <summary>
        /// Number of rows with a weight or a body fat value in the last bound data; SetChartSize
        /// only resizes the charts and enables horizontal scrolling when it is non-zero.
        /// </summary>
        public int chartDataCount = 0;
        /// <summary>
        /// Set by FillData when the span of the range exceeds 730; it selects the monthly charts,
        /// the monthly service query and month-style axis labels.
        /// </summary>
        bool isMonth = false;

        /// <summary>
        /// Screen constructor: wires the worker and size handlers, applies the dotted line style to
        /// both weight charts, and takes the range from the global dates without loading any data,
        /// so FillData must be called later, for example through DoPageLoad.
        /// </summary>
        public ucScalePulse()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucScalePulse_Loaded);
            this.fillChartDataWorker = new BackgroundWorker();
            this.fillChartDataWorker.DoWork += new DoWorkEventHandler(fillChartDataWorker_DoWork);
            this.fillChartDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fillChartDataWorker_RunWorkerCompleted);
            this.RadChart1.SizeChanged += new SizeChangedEventHandler(RadChart1_SizeChanged);
            this.RadChart1_Month.SizeChanged += new SizeChangedEventHandler(RadChart1_SizeChanged);
            this.grdPulseAxisY.SizeChanged += grdPulseAxisY_SizeChanged;

            this.RadChart1.DefaultView.ChartArea.SeriesStyles.LineSeriesStyle = App.Current.Resources["DottedLineStyle1"] as Style;
            this.RadChart1_Month.DefaultView.ChartArea.SeriesStyles.LineSeriesStyle = App.Current.Resources["DottedLineStyle1"] as Style;            
            isPrintLayout = false;
            fromDate = GeneralDeclaration.FromDate;
            toDate = GeneralDeclaration.ToDate;
        }

        /// <summary>
        /// Print constructor: same wiring as the screen constructor, but it keeps the passed dates
        /// and calls DoPageLoad at once, so the charts are filled before the control is shown.
        /// </summary>
        public ucScalePulse(DateTime sd, DateTime ed)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucScalePulse_Loaded);
            this.fillChartDataWorker = new BackgroundWorker();
            this.fillChartDataWorker.DoWork += new DoWorkEventHandler(fillChartDataWorker_DoWork);
            this.fillChartDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fillChartDataWorker_RunWorkerCompleted);
            this.RadChart1.SizeChanged += new SizeChangedEventHandler(RadChart1_SizeChanged);
            this.RadChart1_Month.SizeChanged += new SizeChangedEventHandler(RadChart1_SizeChanged);
            this.grdPulseAxisY.SizeChanged += grdPulseAxisY_SizeChanged;

            this.RadChart1.DefaultView.ChartArea.SeriesStyles.LineSeriesStyle = App.Current.Resources["DottedLineStyle1"] as Style;
            this.RadChart1_Month.DefaultView.ChartArea.SeriesStyles.LineSeriesStyle = App.Current.Resources["DottedLineStyle1"] as Style;
            isPrintLayout = true;
            fromDate = sd;
            toDate = ed;
            DoPageLoad();
        }

        #region Event Handler

        public void ucScalePulse_Loaded(Object sender, RoutedEventArgs e)
        {
            // In print layout the axis label grids follow the charts' actual width, so the
            // hand-built date columns line up with the plotted points; only the daily charts are
            // bound here.
            if (isPrintLayout)
            {
                Binding binding = new Binding();
                binding.ElementName = "RadChart1";
                binding.Path = new PropertyPath("ActualWidth");
                grdRadChart1AxisX.SetBinding(Grid.WidthProperty, binding);

                binding = new Binding();
                binding.ElementName = "RadChartPulse";
                binding.Path = new PropertyPath("ActualWidth");
                grdChartPulseAxisX.SetBinding(Grid.WidthProperty, binding);
            }

            // Registers this instance on the application object so other parts of the application
            // can reach the current view.
            if (sender != null)
                App.scalePulse = sender as ucScalePulse;
            //set1AxisYTitle
            if (GeneralDeclaration.settings.MetricFormat.CheckStringEquality("Imperial"))
                txtblkChartAxisY.Text = App.Current.Resources["ScalePulse_TB_WeightAxisYTitlePound"].ToString();
            else
                txtblkChartAxisY.Text = App.Current.Resources["ScalePulse_TB_WeightAxisYTitleKG"].ToString();

            // With nothing bound yet, the chart area is hidden and the no-data message is shown;
            // SetVisibility(0) also hides the busy indicator.
            if (RadChart1.DataContext == null)
                SetVisibility(0);
        }

        /// <summary>
        /// Reloads using the global range, and the cursor is reset to the arrow whether FillData
        /// succeeds or throws. Outside print layout FillData only starts the worker, so this
        /// returns before the data arrives.
        /// </summary>
        public void btnShowGraph_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                ex.HandleError();
            }
        }

        void chkTimePeriod_Click(object sender, RoutedEventArgs e)
        {
            btnShowGraph_Click(sender, e);
        }

        void imgAdd_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the add/edit dialog with a fresh measurement flagged as manual and in add mode
            // for the current patient; saving raises OnUpdate, which reloads the charts.
            chAddEditScaleMeasurement w1 = new chAddEditScaleMeasurement();
            w1.measure = new ScaleMeasurement();
            w1.measure.IsAddedManually = true;
            w1.measure.IsAddMode = true;
            w1.measure.PatientId = GeneralDeclaration.currentSelectedPatientId;

            w1.OnUpdate += new RoutedEventHandler(editData_OnUpdate);
            w1.ShowDialog();
        }

        private void imgWHR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Both the WHR dialog and the target weight dialog refresh the charts through FillData
            // when they report an update, since targets feed the weight axis range and the target
            // series.
            chShowWHR w1 = new chShowWHR();
            w1.OnUpdate += new RoutedEventHandler(showWHR_OnUpdate);
            w1.ShowDialog();
        }

        void showWHR_OnUpdate(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        private void imgTargetWeight_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            chShowTargetWeight w1 = new chShowTargetWeight();
            w1.OnUpdate += new RoutedEventHandler(showTargetWeight_OnUpdate);
            w1.ShowDialog();
        }

        void showTargetWeight_OnUpdate(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        void editData_OnUpdate(object sender, RoutedEventArgs e)
        {
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            chInfo w1 = new chInfo();

            // Picks the info page that matches the selected metric; if no radio button is checked,
            // the dialog keeps its default page.
            if (rbBF.IsChecked.Value)
                w1.currentPage = ScaleToolTip.Bodyfat;
            else if (rbWaterPct.IsChecked.Value)
                w1.currentPage = ScaleToolTip.WaterPct;
            else if (rbMuscle.IsChecked.Value)
                w1.currentPage = ScaleToolTip.MuscleMass;

            w1.ShowDialog();
        }

        void radioChart2_Checked(object sender, RoutedEventArgs e)
        {
            // Handles a metric radio button. It finds the value range of the selected metric, sets
            // the second chart's Y axis, and rebuilds its Y labels and its X-axis badge row.
            // UpdateChartDataSource also calls it after binding, passing the checked button and
            // null event args.
            int minValue, maxValue;
            List<int> maxValues = new List<int>();
            List<int> minValues = new List<int>();
            // Works only when the chart for the current mode has bound data; otherwise it just
            // makes the body fat series set visible.
            if ((isMonth && RadChartPulse_Month.DataContext != null) || (!isMonth && RadChartPulse.DataContext != null))
            {
                List<ScaleChartData> chartData = isMonth ? (List<ScaleChartData>)RadChartPulse_Month.DataContext : (List<ScaleChartData>)RadChartPulse.DataContext;
                SetChartVisibility(chartData);
                // The button's Tag is compared with the enum name to choose the branch, so the
                // XAML Tags must match the ScaleToolTip names.
                if (((RadioButton)sender).Tag.ToString().Equals(ScaleToolTip.Bodyfat.ToString()))
                {
                    // Missing values are replaced by 9999 for the minimum and -9999 for the
                    // maximum so they never win. Example: BodyFatPct values 22.7, null and 25.3
                    // give a minimum of 22.7, truncated by the int cast to 22. A column with no
                    // values at all yields 9999 and -9999, which the Min and Max over the three
                    // columns drop as long as one column has data.
                    minValues.Add(
                        (int)chartData.Min(c => c.BodyFatPct.HasValue ? c.BodyFatPct : 9999)
                        .Value);
                    minValues.Add((int)chartData.Min(c => c.BodyFatPctUpper.HasValue ? c.BodyFatPctUpper : 9999)
                        .Value);
                    minValues.Add((int)chartData.Min(c => c.BodyFatPctLower.HasValue ? c.BodyFatPctLower : 9999)
                        .Value);

                    maxValues.Add((int)chartData.Max(c => c.BodyFatPct.HasValue ? c.BodyFatPct : -9999)
                        .Value);
                    maxValues.Add((int)chartData.Max(c => c.BodyFatPctUpper.HasValue ? c.BodyFatPctUpper : -9999)
                        .Value);
                    maxValues.Add((int)chartData.Max(c => c.BodyFatPctLower.HasValue ? c.BodyFatPctLower : -9999)
                        .Value);

                    minValue = minValues.Min();
                    maxValue = maxValues.Max();

                    SetSeriesVisibility(ScaleToolTip.Bodyfat);
                    txtChart2AxisYTitle.Text = App.Current.Resources["ScalePulse_TB_BodyFatAxisYTitle"].ToString();
                }
                else if (((RadioButton)sender).Tag.ToString().Equals(ScaleToolTip.WaterPct.ToString()))
                {
                    // Water has no upper or lower band, so its range comes from the single
                    // WaterPct column.
                    minValue = (int)chartData.Min(c => c.WaterPct.HasValue ? c.WaterPct : 9999).Value;
                    maxValue = (int)chartData.Max(c => c.WaterPct.HasValue ? c.WaterPct : -9999).Value;
                    SetSeriesVisibility(ScaleToolTip.WaterPct);
                    txtChart2AxisYTitle.Text = App.Current.Resources["Scale_DG_Water"].ToString();
                }
                else
                {
                    // Any Tag that is neither body fat nor water is handled as muscle, again
                    // folding the value, upper and lower columns into one range.
                    minValues.Add((int)chartData.Min(c => c.MusclePct.HasValue ? c.MusclePct : 9999)
                        .Value);
                    minValues.Add((int)chartData.Min(c => c.MusclePctUpper.HasValue ? c.MusclePctUpper : 9999)
                        .Value);
                    minValues.Add((int)chartData.Min(c => c.MusclePctLower.HasValue ? c.MusclePctLower : 9999)
                        .Value);

                    maxValues.Add((int)chartData.Max(c => c.MusclePct.HasValue ? c.MusclePct : -9999)
                        .Value);
                    maxValues.Add((int)chartData.Max(c => c.MusclePctUpper.HasValue ? c.MusclePctUpper : -9999)
                        .Value);
                    maxValues.Add((int)chartData.Max(c => c.MusclePctLower.HasValue ? c.MusclePctLower : -9999)
                        .Value);

                    minValue = minValues.Min();
                    maxValue = maxValues.Max();

                    SetSeriesVisibility(ScaleToolTip.MuscleMass);
                    txtChart2AxisYTitle.Text = App.Current.Resources["Scale_DG_MusclePercentage"].ToString();
                }
                // The range is applied first, and RadChartPulse_DataBound then reads the chart's
                // actual maximum, step and tick count to write the labels.
                App.SetYAxes(isMonth ? RadChartPulse_Month : RadChartPulse, minValue, maxValue, DeviceClassName.Scale, Convert.ToDecimal(maxValue));
                RadChartPulse_DataBound(null, null);
                // The badge row depends on the selected metric, so it is regenerated as well;
                // monthly mode uses one column per data row, daily mode one per calendar day.
                if (isMonth)
                    RadChartPulseElementCreatedForMonth(chartData);
                else
                    RadChartPulseElementCreated(fromDate, toDate, chartData);
            }
            else
                SetSeriesVisibility(ScaleToolTip.Bodyfat);
        }

        #endregion

        #region Methods

        /// <summary>
        /// This method created to display the custom tooltip on RadChart1 
        /// We cant add style on RadChart1, so customContorl implemented here.
        /// </summary>
        void ChartArea_ItemToolTipOpening(ItemToolTip2D tooltip, ItemToolTipEventArgs e)
        {
            // Builds the weight chart tooltip. The first time a point is hovered, every
            // measurement of that date is fetched and cached in item.AllData, so later openings
            // reuse it without another service call.
            try
            {
                ScaleChartData item = e.DataPoint.DataItem as ScaleChartData;
                if (item != null)
                {
                    if (item.AllData == null)
                    {
                        // Chooses pound or kilogram weights for the cached rows according to the
                        // global metric format setting.
                        var IsUnitPound = false;
                        if (GeneralDeclaration.settings.MetricFormat.CheckStringEquality("Imperial"))
                            IsUnitPound = true;
                        else
                            IsUnitPound = false;
                        ScaleMeasurementService service = new ScaleMeasurementService();
                        List<ScaleMeasurement> data = service.GetScaleMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId, item.MeasurementDate, item.MeasurementDate);

                        // Rows with IncludeInGraph false are left out; IsManually is true when the
                        // measurement was added or edited by hand.
                        item.AllData = data.Where(a => a.IncludeInGraph)
                            .Select(a => new ScaleChartData()
                            {
                                PatientId = GeneralDeclaration.currentSelectedPatientId,
                                MeasurementDate = a.MeasurementDate,
                                MeasurementTime = a.MeasurementTime,
                                Weight = IsUnitPound ? a.WeightPound.Value : a.WeightKg.Value,
                                BodyFatPct = a.BodyFatPct,
                                MusclePct = a.MusclePct,
                                WaterPct = a.WaterPct,
                                Comment = a.CommentWithMedication,
                                IsManually = a.IsAddedManually || a.IsUpdatedManually ? true : false
                            })
                            .ToList();
                    }
                    // The tooltip shows the hovered item; its width is 200 in monthly mode and 700
                    // in daily mode, and IsWeight tells it to present weight data.
                    ucScalePulseToolTip content = new ucScalePulseToolTip();
                    content.currentItem = e.DataPoint.DataItem as ScaleChartData;
                    content.Width = isMonth ? 200 : 700;
                    content.IsMonth = isMonth;
                    content.IsWeight = true;
                    // The metric passed to the tooltip follows the checked radio button; with none
                    // checked, the control keeps its default ScaleType.
                    if (rbBF.IsChecked.Value)
                        content.ScaleType = ScaleToolTip.Bodyfat;
                    else if (rbWaterPct.IsChecked.Value)
                        content.ScaleType = ScaleToolTip.WaterPct;
                    else if (rbMuscle.IsChecked.Value)
                        content.ScaleType = ScaleToolTip.MuscleMass;
                    tooltip.Content = content;
                }
            }
            catch (Exception ex)
            {
                ex.HandleError();
            }
        }

        /// <summary>
        /// Tooltip for the second chart. It is built like the weight tooltip but with IsWeight
        /// false, and its cached rows also carry the upper and lower body fat and muscle values and
        /// the plain Comment.
        /// </summary>
        void BodyFatChartArea_ItemToolTipOpening(ItemToolTip2D tooltip, ItemToolTipEventArgs e)
        {
            try
            {
                ScaleChartData item = e.DataPoint.DataItem as ScaleChartData;
                if (item != null)
                {
                    if (item.AllData == null)
                    {
                        ScaleMeasurementService service = new ScaleMeasurementService();
                        List<ScaleMeasurement> data = service.GetScaleMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId, item.MeasurementDate, item.MeasurementDate);
                        item.AllData = data.Where(a => a.IncludeInGraph)
                            .Select(a => new ScaleChartData()
                            {
                                PatientId = GeneralDeclaration.currentSelectedPatientId,
                                MeasurementDate = a.MeasurementDate,
                                MeasurementTime = a.MeasurementTime,
                                Weight = a.WeightKg.Value,
                                BodyFatPct = a.BodyFatPct,
                                BodyFatPctUpper = a.BodyFatPctUpper,
                                BodyFatPctLower = a.BodyFatPctLower,
                                MusclePct = a.MusclePct,
                                MusclePctUpper = a.MusclePctUpper,
                                MusclePctLower = a.MusclePctLower,
                                WaterPct = a.WaterPct,
                                Comment = a.Comment,
                                IsManually = a.IsAddedManually || a.IsUpdatedManually ? true : false
                            })
                            .ToList();
                    }
                    ucScalePulseToolTip content = new ucScalePulseToolTip();
                    content.currentItem = e.DataPoint.DataItem as ScaleChartData;
                    content.Width = isMonth ? 200 : 700;
                    content.IsMonth = isMonth;
                    content.IsWeight = false;
                    if (rbBF.IsChecked.Value)
                        content.ScaleType = ScaleToolTip.Bodyfat;
                    else if (rbWaterPct.IsChecked.Value)
                        content.ScaleType = ScaleToolTip.WaterPct;
                    else if (rbMuscle.IsChecked.Value)
                        content.ScaleType = ScaleToolTip.MuscleMass;
                    tooltip.Content = content;
                }
            }
            catch (Exception ex)
            {
                ex.HandleError();
            }
        }

        /// <summary>
        /// Replaces the weight chart's Y-axis labels with custom rows in grdChartAxisYElements.
        /// Labels start at the axis's actual maximum, rounded to one decimal away from zero, and
        /// step down by ActualStep once per tick point. Example: a maximum of 90, a step of 5 and
        /// five tick points give 90, 85, 80, 75, 70.
        /// </summary>
        void RadChart1_DataBound(object sender, ChartDataBoundEventArgs e)
        {
            //// create your custom UI representation for the axis categories here
            grdChartAxisYElements.Children.Clear();
            // Row definitions must be cleared along with the children, or each rebuild would add
            // rows on top of the old ones.
            grdChartAxisYElements.RowDefinitions.Clear();

            decimal axisTitle;
            if (isMonth)
            {
                axisTitle = Math.Round((decimal)RadChart1_Month.DefaultView.ChartArea.AxisY.ActualMaxValue, 1, MidpointRounding.AwayFromZero);
                for (int i = 0; i < RadChart1_Month.DefaultView.ChartArea.AxisY.TickPoints.Count; i++)
                {
                    App.CreateGridItemForAxisY(grdChartAxisYElements, axisTitle.ToString(), i,
                        RadChart1_Month.DefaultView.ChartArea.AxisY.TickPoints.Count - 1,
                        App.GetMinorTics((int)RadChart1_Month.DefaultView.ChartArea.AxisY.ActualStep)
                        );
                    // The subtraction is done in decimal, so a label such as 72.5 stays exact from
                    // tick to tick.
                    axisTitle = axisTitle - (decimal)RadChart1_Month.DefaultView.ChartArea.AxisY.ActualStep;
                }
            }
            else
            {
                axisTitle = Math.Round((decimal)RadChart1.DefaultView.ChartArea.AxisY.ActualMaxValue, 1, MidpointRounding.AwayFromZero);
                for (int i = 0; i < RadChart1.DefaultView.ChartArea.AxisY.TickPoints.Count; i++)
                {
                    App.CreateGridItemForAxisY(grdChartAxisYElements, axisTitle.ToString(), i,
                        RadChart1.DefaultView.ChartArea.AxisY.TickPoints.Count - 1,
                        App.GetMinorTics((int)RadChart1.DefaultView.ChartArea.AxisY.ActualStep)
                        );
                    axisTitle = axisTitle - (decimal)RadChart1.DefaultView.ChartArea.AxisY.ActualStep;
                }
            }
        }

        /// <summary>
        /// Same label rebuilding for the second chart, choosing the monthly or daily chart by
        /// isMonth; radioChart2_Checked calls it directly after setting the axis range.
        /// </summary>
        void RadChartPulse_DataBound(object sender, ChartDataBoundEventArgs e)
        {
            //// create your custom UI representation for the axis categories here
            grdPulseAxisYElements.Children.Clear();
            grdPulseAxisYElements.RowDefinitions.Clear();
            decimal axisTitle;
            if (isMonth)
            {
                axisTitle = Math.Round((decimal)RadChartPulse_Month.DefaultView.ChartArea.AxisY.ActualMaxValue, 1, MidpointRounding.AwayFromZero);
                for (int i = 0; i < RadChartPulse_Month.DefaultView.ChartArea.AxisY.TickPoints.Count; i++)
                {
                    App.CreateGridItemForAxisY(grdPulseAxisYElements, axisTitle.ToString(), i,
                        RadChartPulse_Month.DefaultView.ChartArea.AxisY.TickPoints.Count - 1,
                        App.GetMinorTics((int)RadChartPulse_Month.DefaultView.ChartArea.AxisY.ActualStep));
                    axisTitle = axisTitle - (decimal)RadChartPulse_Month.DefaultView.ChartArea.AxisY.ActualStep;
                }
            }
            else
            {
                axisTitle = Math.Round((decimal)RadChartPulse.DefaultView.ChartArea.AxisY.ActualMaxValue, 1, MidpointRounding.AwayFromZero);
                for (int i = 0; i < RadChartPulse.DefaultView.ChartArea.AxisY.TickPoints.Count; i++)
                {
                    App.CreateGridItemForAxisY(grdPulseAxisYElements, axisTitle.ToString(), i,
                        RadChartPulse.DefaultView.ChartArea.AxisY.TickPoints.Count - 1,
                        App.GetMinorTics((int)RadChartPulse.DefaultView.ChartArea.AxisY.ActualStep));
                    axisTitle = axisTitle - (decimal)RadChartPulse.DefaultView.ChartArea.AxisY.ActualStep;
                }
            }
            grdPulseAxisY_SizeChanged(null, null);
        }

        /// <summary>
        /// SetChartSize : to set size of chart based on no of result - 21requirement
        /// </summary>
        public void Layoutroot_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each layout resize recomputes the chart widths from the current date count.
            HelperMethods.WriteLog("Layoutroot_SizeChanged start");
            SetChartSize();
            HelperMethods.WriteLog("Layoutroot_SizeChanged end");
        }

        /// <summary>
        /// Sizes both charts of the active mode. The needed width is the number of date columns
        /// times internalDataSlab. If that plus a 60-pixel margin fits in Layoutroot, the charts
        /// fill the layout minus 60; otherwise they take the needed width minus 27 and the scroll
        /// viewer scrolls. Example: a GetDateDiff of 29 gives 30 columns, and at 42 pixels that is
        /// 1260. With the margin this does not fit a 1200-wide layout, so the charts become 1233
        /// wide.
        /// </summary>
        private void SetChartSize()
        {
            try
            {
                double totalWidth = 0;
                // In monthly mode the count is the bound row count minus one, read from
                // RadChart1_Month.DataContext; a null list throws and is handled by the catch
                // below. In daily mode the count is the GetDateDiff result plus one.
                int dataCount = isMonth ? ((List<ScaleChartData>)RadChart1_Month.DataContext).Count - 1 : HelperMethods.GetDateDiff(fromDate.Date, toDate.Date) + 1;

                // Print layout always uses 32 pixels per column; on screen, the width of the first
                // application window and then of Layoutroot decide between 42 and 50.
                if (isPrintLayout)
                {
                    internalDataSlab = 32;
                }
                else
                {
                    if (Application.Current.Windows[0].Width >= 1024)
                    {
                        internalDataSlab = 42;
                    }
                    else // below 1024 resolution
                    {
                        if (Layoutroot.ActualWidth >= 1002)
                        {
                            internalDataSlab = 42;
                        }
                        else
                        {
                            internalDataSlab = 50;
                        }
                    }
                }

                totalWidth = dataCount * internalDataSlab;
                // With no charted rows, the widths are left as they are and horizontal scrolling
                // is disabled.
                if (chartDataCount != 0)
                {
                    if (totalWidth + 60 < Layoutroot.ActualWidth)
                    {
                        // When the layout has not been measured yet (ActualWidth 0), the 60-pixel
                        // margin is not subtracted, so the width is never set below zero.
                        if (Layoutroot.ActualWidth > 0)
                        {
                            if (isMonth)
                            {
                                RadChartPulse_Month.Width = Layoutroot.ActualWidth - 60;
                                RadChart1_Month.Width = Layoutroot.ActualWidth - 60;
                            }
                            else
                            {
                                RadChartPulse.Width = Layoutroot.ActualWidth - 60;
                                RadChart1.Width = Layoutroot.ActualWidth - 60;
                            }
                        }
                        else
                        {
                            if (isMonth)
                            {
                                RadChartPulse_Month.Width = Layoutroot.ActualWidth;
                                RadChart1_Month.Width = Layoutroot.ActualWidth;
                            }
                            else
                            {
                                RadChartPulse.Width = Layoutroot.ActualWidth;
                                RadChart1.Width = Layoutroot.ActualWidth;
                            }
                        }
                    }
                    else
                    {
                        if (isMonth)
                        {
                            RadChartPulse_Month.Width = totalWidth - 27;
                            RadChart1_Month.Width = totalWidth - 27;
                        }
                        else
                        {
                            RadChartPulse.Width = totalWidth - 27;
                            RadChart1.Width = totalWidth - 27;
                        }
                    }
                    ScrollRadChartPulse.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                }
                else
                {
                    ScrollRadChartPulse.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
                }
            }
            catch (Exception ex)
            {
                ex.HandleError();
            }
        }

        /// <summary>
        /// Any size change of either the daily or the monthly weight chart turns horizontal
        /// scrolling back on.
        /// </summary>
        void RadChart1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            HelperMethods.WriteLog("RadChart1_SizeChanged start");
            ScrollRadChartPulse.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
            HelperMethods.WriteLog("RadChart1_SizeChanged end");
        }

        void grdPulseAxisY_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            HelperMethods.WriteLog("grdPulseAxisY_SizeChanged - set axisY color start");
            HelperMethods.WriteLog("grdPulseAxisY_SizeChanged - set axisY color end");
        }

        /// <summary>
        /// Rebuilds the weight chart's X-axis labels with one column per calendar day from fromDate
        /// to toDate inclusive; the parameters shadow the fields of the same names.
        /// </summary>
        private void RadChart1ElementCreated(DateTime fromDate, DateTime toDate)
        {
            grdRadChart1AxisX.Children.Clear();
            grdRadChart1AxisX.ColumnDefinitions.Clear();
            int cnt = 0;
            for (DateTime sd = fromDate; sd <= toDate; sd = sd.AddDays(1))
            {
                CreateGridItemForAxisX(grdRadChart1AxisX, sd, cnt++);
            }
        }

        /// <summary>
        /// Builds the second chart's date columns for each day of the range, with a colored badge
        /// for the first row of that day. Days without a row, or without a value for the selected
        /// metric, get 0.
        /// </summary>
        private void RadChartPulseElementCreated(DateTime fromDate, DateTime toDate, List<ScaleChartData> chartData)
        {
            grdChartPulseAxisX.Children.Clear();
            grdChartPulseAxisX.ColumnDefinitions.Clear();
            int cnt = 0;
            for (DateTime sd = fromDate; sd <= toDate; sd = sd.AddDays(1))
            {
                // This search scans the whole list for every day, so the cost grows with days
                // times rows.
                ScaleChartData bgData = chartData.Where(c => c.MeasurementDate.Date == sd.Date).FirstOrDefault();
                decimal bodyFat = 0;
                if (bgData != null)
                {
                    if (rbBF.IsChecked.Value)
                        bodyFat = bgData.BodyFatPct.HasValue ? bgData.BodyFatPct.Value : 0;
                    else if (rbWaterPct.IsChecked.Value)
                        bodyFat = bgData.WaterPct.HasValue ? bgData.WaterPct.Value : 0;
                    else if (rbMuscle.IsChecked.Value)
                        bodyFat = bgData.MusclePct.HasValue ? bgData.MusclePct.Value : 0;
                }
                CreateGridItemForAxisX(grdChartPulseAxisX, sd, cnt++, true, bodyFat);
            }
        }

        /// <summary>
        /// Monthly variant: one column per bound row, labelled from that row's MeasurementDate, so
        /// the labels follow the data rather than the calendar.
        /// </summary>
        private void RadChart1ElementCreatedForMonth(List<ScaleChartData> chartData)
        {
            grdRadChart1AxisX.Children.Clear();
            grdRadChart1AxisX.ColumnDefinitions.Clear();
            int cnt = 0;

            foreach (ScaleChartData sd in chartData)
            {
                CreateGridItemForAxisX(grdRadChart1AxisX, sd.MeasurementDate, cnt++);
            }
        }

        private void RadChartPulseElementCreatedForMonth(List<ScaleChartData> chartData)
        {
            grdChartPulseAxisX.Children.Clear();
            grdChartPulseAxisX.ColumnDefinitions.Clear();
            int cnt = 0;
            decimal bodyFat;
            foreach (ScaleChartData sd in chartData)
            {
                // The value is reset for each row, so a row missing the selected metric gets 0
                // instead of the previous row's value.
                bodyFat = 0;
                if (rbBF.IsChecked.Value)
                    bodyFat = sd.BodyFatPct.HasValue ? sd.BodyFatPct.Value : 0;
                else if (rbWaterPct.IsChecked.Value)
                    bodyFat = sd.WaterPct.HasValue ? sd.WaterPct.Value : 0;
                else if (rbMuscle.IsChecked.Value)
                    bodyFat = sd.MusclePct.HasValue ? sd.MusclePct.Value : 0;
                CreateGridItemForAxisX(grdChartPulseAxisX, sd.MeasurementDate, cnt++, true, bodyFat);
            }
        }

        /// <summary>
        /// Appends one column to the grid and places the date panel in it; colNum should equal the
        /// number of columns already added, since each call adds exactly one.
        /// </summary>
        void CreateGridItemForAxisX(Grid grid, DateTime date, int colNum, bool isImageAdd = false, decimal bodyFat = 0)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            StackPanel sp = CreateStackPanelForDate(date, isImageAdd, bodyFat);
            grid.Children.Add(sp);
            Grid.SetColumn(sp, colNum);
        }

        /// <summary>
        /// Stacks an optional badge above a 30-pixel-high date label. Monthly labels use the
        /// month-year pattern in the application culture, with a full month-year tooltip. Daily
        /// labels take the first six characters of the short date string, with the full short date
        /// as the tooltip.
        /// </summary>
        private StackPanel CreateStackPanelForDate(DateTime dt, bool isImageAdd, decimal bodyFat)
        {
            StackPanel dtStackPanel = new StackPanel();
            dtStackPanel.HorizontalAlignment = HorizontalAlignment.Stretch;
            dtStackPanel.VerticalAlignment = VerticalAlignment.Stretch;
            dtStackPanel.Orientation = System.Windows.Controls.Orientation.Vertical;

            //create parent border
            Border parentBorder = new Border();
            parentBorder.Height = 30;
            parentBorder.HorizontalAlignment = HorizontalAlignment.Stretch;
            parentBorder.VerticalAlignment = VerticalAlignment.Stretch;
            parentBorder.Margin = new Thickness(0, 2, 0, 2);

            TextBlock dayTb = new TextBlock();
            dayTb.Margin = new Thickness(0, 0, 0, 2);
            dayTb.Style = App.Current.Resources["AxisText"] as Style;

            dayTb.Text = isMonth ? dt.ToString("MM-yy", GeneralDeclaration.CurrentAppCultureInfo) : dt.ToShortDateString().Substring(0, 6);

            if (isMonth)
                dayTb.ToolTip = dt.ToString("MMM yyyy", GeneralDeclaration.CurrentAppCultureInfo);
            else
                dayTb.ToolTip = dt.ToShortDateString();
            dayTb.HorizontalAlignment = HorizontalAlignment.Center;
            dayTb.VerticalAlignment = VerticalAlignment.Center;

            // Turns the label 30 degrees counter-clockwise about its center; a render transform
            // does not affect layout, so the column width stays as computed.
            TransformGroup ImageStackPanel = new TransformGroup();
            ImageStackPanel.Children.Add(new RotateTransform(-30));
            dayTb.RenderTransformOrigin = new Point(0.5, 0.5);
            dayTb.RenderTransform = ImageStackPanel;

            parentBorder.Child = dayTb;

            // The badge grid is added before the border, so it sits above the date text in the
            // vertical stack.
            if (isImageAdd)
            {
                Grid BfImageGrid = new Grid();
                BfImageGrid.ColumnDefinitions.Add(new ColumnDefinition());
                BfImageGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                BfImageGrid.Margin = new Thickness(2, 8, 2, 0);

                BfImageGrid.Children.Add(GenerateWHOImage(0, bodyFat));

                dtStackPanel.Children.Add(BfImageGrid);
            }
            dtStackPanel.Children.Add(parentBorder);
            return dtStackPanel;
        }

        /// <summary>
        /// Builds a 10-by-10 rounded square whose color and tooltip come from the rule class of the
        /// selected metric. When no case sets a color, such as a body fat value classed as None or
        /// a water or muscle value of 0, the brush keeps its default, fully transparent color and
        /// the square does not show.
        /// </summary>
        private Border GenerateWHOImage(int colNum, decimal value)
        {
            Border imgBorder = new Border();
            imgBorder.VerticalAlignment = VerticalAlignment.Stretch;
            imgBorder.HorizontalAlignment = HorizontalAlignment.Stretch;
            imgBorder.Height = imgBorder.Width = 10;
            imgBorder.CornerRadius = new CornerRadius(2.5);
            SolidColorBrush brush = new SolidColorBrush();

            // Body fat is always classified, even at 0, while water and muscle are only classified
            // when the value is above 0.
            if (rbBF.IsChecked.Value)
            {
                switch (BodyFatRules.GetBodyFatValue(value))
                {
                    case BodyFatValues.None:
                        break;
                    case BodyFatValues.Low:
                        imgBorder.ToolTip = App.Current.Resources["ScalePulse_TB_ChartLegendLow"].ToString();
                        brush.Color = Color.FromArgb(255, 164, 212, 150);
                        break;
                    case BodyFatValues.Normal:
                        imgBorder.ToolTip = App.Current.Resources["ScalePulse_TB_ChartLegendNormal"].ToString();
                        brush.Color = Color.FromArgb(255, 057, 169, 055);
                        break;
                    case BodyFatValues.High:
                        imgBorder.ToolTip = App.Current.Resources["ScalePulse_TB_ChartLegendHigh"].ToString();
                        brush.Color = Color.FromArgb(255, 246, 180, 46);
                        break;
                    case BodyFatValues.VeryHigh:
                        imgBorder.ToolTip = App.Current.Resources["ScalePulse_TB_ChartLegendVeryHigh"].ToString();
                        brush.Color = Color.FromArgb(255, 228, 001, 020);
                        break;
                }
            }
            else if (rbWaterPct.IsChecked.Value)
            {
                if (value > 0)
                {
                    switch (WaterRules.GetWaterRangeStatus(value))
                    {
                        case WaterRange.Bad:
                            imgBorder.ToolTip = App.Current.Resources["ScaleOverView_Legend_WaterPoor"].ToString();
                            brush.Color = Color.FromArgb(255, 051, 102, 255);
                            break;
                        case WaterRange.Good:
                            imgBorder.ToolTip = App.Current.Resources["ScaleOverView_Legend_WaterGood"].ToString();
                            brush.Color = Color.FromArgb(255, 000, 255, 000);
                            break;
                        case WaterRange.VeryGood:
                            imgBorder.ToolTip = App.Current.Resources["ScaleOverView_Legend_WaterVeryGood"].ToString();
                            brush.Color = Color.FromArgb(255, 000, 128, 000);
                            break;
                    }
                }
            }
            else if (rbMuscle.IsChecked.Value)
            {
                if (value > 0)
                {
                    switch (MuscleRules.GetMuscleStatus(value))
                    {
                        case MuscleRange.None:
                            break;
                        case MuscleRange.Little:
                            imgBorder.ToolTip = App.Current.Resources["ScaleOverView_Legend_MuscleLow"].ToString();
                            brush.Color = Color.FromArgb(255, 051, 102, 255);
                            break;
                        case MuscleRange.Normal:
                            imgBorder.ToolTip = App.Current.Resources["ScaleOverView_Legend_MuscleNormal"].ToString();
                            brush.Color = Color.FromArgb(255, 000, 255, 000);
                            break;
                        case MuscleRange.Good:
                            imgBorder.ToolTip = App.Current.Resources["ScaleOverView_Legend_MuscleHigh"].ToString();
                            brush.Color = Color.FromArgb(255, 000, 128, 000);
                            break;
                    }
                }
            }
            imgBorder.Background = brush;
            Grid.SetColumn(imgBorder, colNum);
            return imgBorder;
        }

        /// <summary>
        /// grid_SizeChanged : to set up dynamic height of colour panel and colour image 
        /// </summary>
        void grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Scales badges to the width of their column: 10 pixels when the parent StackPanel is
            // wider than 50, else 8, with a corner radius of a quarter of that (2.5 or 2). It
            // expects the parent to be a StackPanel and every child to be a Border; anything else
            // throws.
            Grid grd = sender as Grid;
            if (grd != null)
            {
                double value = (grd.Parent as StackPanel).ActualWidth > 50 ? 10 : 8;

                foreach (Border child in grd.Children)
                {
                    child.Height = child.Width = value;
                    child.CornerRadius = new CornerRadius(value / 4);
                }
            }
        }

        /// <summary>
        /// This method created to get the chart data to the event handlers via background worker
        /// </summary>
        void fillChartDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread. Outside print layout, the range fields are refreshed here
            // from the global dates, so the fetch uses those dates as they are when the worker
            // runs. Exceptions are handled here, which leaves e.Result null and makes
            // UpdateChartDataSource show the no-data state.
            try
            {
                if (!isPrintLayout)
                {
                    fromDate = GeneralDeclaration.FromDate;
                    toDate = GeneralDeclaration.ToDate;
                }
                // The worker thread gets the startup culture, so culture-dependent formatting and
                // parsing on it follow that culture rather than the thread's default.
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
                e.Result = PrepareDataForChart();
            }
            catch (Exception ex)
            {
                ex.HandleError();
            }
        }

        /// <summary>
        /// This method created to update the chart data to the event handlers via background worker
        /// </summary>
        void fillChartDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Queues UpdateChartDataSource on the control's dispatcher with the fetched list;
            // because DoWork catches its own exceptions, reading e.Result does not throw here.
            try
            {
                this.Dispatcher.BeginInvoke(new Action<List<ScaleChartData>>(UpdateChartDataSource), e.Result);
            }
            catch (Exception ex)
            {
                ex.HandleError();
            }
        }

        /// <summary>
        /// This method created to fill the chart control with data depending on checkbox selection
        /// Current chart properties are changed accordingly
        /// </summary>        
        public void FillData(DateTime fromDate, DateTime toDate)
        {
            // On screen, the span (GetDateDiff plus one) is checked against the parameters. Spans
            // under 1826 load in the background, and spans over 730 load in monthly mode. Example:
            // a span of 800 sets isMonth and starts the worker, while 2000 hides the charts and
            // shows the limit message. Calls made while the worker or the busy indicator is busy
            // do nothing.
            HelperMethods.WriteLog("FillData start");
            if (isPrintLayout)
            {
                // Print layout uses the stored dates, decides monthly mode the same way and fills
                // the charts synchronously on the calling thread.
                isMonth = HelperMethods.GetDateDiff(this.fromDate.Date, this.toDate.Date) + 1 > 730;
                UpdateChartDataSource(PrepareDataForChart());
            }
            else
            {
                if (!fillChartDataWorker.IsBusy)
                {
                    if (HelperMethods.GetDateDiff(fromDate.Date, toDate.Date) + 1 < 1826)
                    {
                        if (HelperMethods.GetDateDiff(fromDate.Date, toDate.Date) + 1 > 730)
                            isMonth = true;
                        else
                            isMonth = false;
                        if (!App.busyIndicator.IsBusy)
                        {
                            // The busy indicator is shown before the worker starts; SetVisibility
                            // later hides it on both the data path and the no-data path.
                            App.ShowHideBusyIndicator(true);
                            fillChartDataWorker.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        SetVisibility(0);
                        // The validation message's placeholder is replaced with the day limit.
                        App.ShowOkMsg(App.Current.Resources["DaysValidation"].ToString().Replace("[val1]", 1826.ToString()));
                    }
                }
            }
            HelperMethods.WriteLog("FillData end");
        }

        public List<ScaleChartData> PrepareDataForChart()
        {
            // Asks the service for the current patient's chart rows between the stored dates,
            // monthly or daily according to isMonth, so both must be set before the call.
            HelperMethods.WriteLog("PrepareDataForChart start");
            ScaleMeasurementService scaleMeasurementService = new ScaleMeasurementService();            
            List<ScaleChartData> scaleChartData = scaleMeasurementService.SelectScaleMeasurementsByPatientIdAndFiltersForChart
                (GeneralDeclaration.currentSelectedPatientId, fromDate, toDate, isMonth);
            HelperMethods.WriteLog("PrepareDataForChart end");
            return scaleChartData;
        }

        /// <summary>
        /// This method created to fill the chart control with data retrieved from service
        /// Current chart properties are changed accordingly
        /// </summary>
        public void UpdateChartDataSource(List<ScaleChartData> chartData)
        {
            #region HUB-574 : Update Upper /lower Pulse data for Detailedview radiostation
            // Clears the global IsUpperLowerShow flag when no row has a positive upper or lower
            // value for the selected metric. This method never sets the flag back to true, and
            // water leaves it untouched.
            if (chartData != null && rbBF.IsChecked.Value)
            {
                if (chartData.Where(m => m.BodyFatPctLower > 0 && m.BodyFatPctLower != null || m.BodyFatPctUpper > 0 && m.BodyFatPctUpper != null).Count() == 0)
                    GeneralDeclaration.IsUpperLowerShow = false;
            }
            else if (chartData != null && rbMuscle.IsChecked.Value)
            {
                if (chartData.Where(m => m.MusclePctLower > 0 && m.MusclePctLower != null || m.MusclePctUpper > 0 && m.MusclePctUpper != null).Count() == 0)
                    GeneralDeclaration.IsUpperLowerShow = false;
            }
            #endregion
            HelperMethods.WriteLog("PrepareDataForChart start");
            // Charts are drawn only when a patient is selected and the data has at least one
            // weight; otherwise everything is hidden with SetVisibility(0).
            if (chartData != null && chartData.Count > 0 && GeneralDeclaration.currentSelectedPatientId != 0
                && chartData.Where(c => c.Weight != null).Count() > 0)
            {
                // The body fat and muscle rule classes are prepared through SetAgeIndexValue
                // before GenerateWHOImage classifies any value.
                chartDataCount = chartData.Where(c => c.Weight != null || c.BodyFatPct != null).Count();
                BodyFatRules.SetAgeIndexValue();
                MuscleRules.SetAgeIndexValue();
                SetVisibility(chartData.Count);
                // Target weights are fetched for the global date range, not the stored fields;
                // they feed the weight axis range and the target series.
                List<UserTargetWeight> userTargetWeight = new ScaleMeasurementService().GetUsertargetWeightByPatientIdAndDateRange(GeneralDeclaration.currentSelectedPatientId,
                    GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);

                if (isMonth)
                {
                    // The Y range covers the measured weights plus the target and current weights
                    // of the fetched targets.
                    SetWeighChartAxisYRange(RadChart1_Month, chartData, userTargetWeight);
                    RadChart1_Month.DataContext = chartData;
                    RadChartPulse_Month.DataContext = chartData;

                    // Removes every mapping after the first, keeping only the one at index 0; the
                    // index stays at 1 because each RemoveAt shifts the rest down.
                    for (int i = 1; i < RadChart1_Month.SeriesMappings.Count; )
                    {
                        RadChart1_Month.SeriesMappings.RemoveAt(i);
                    }
                    // Monthly mode draws only targets whose start and end fall in different months
                    // or years, and only when both dates lie within the stored range.
                    List<UserTargetWeight> targetWeightAccrossMonth = userTargetWeight.Where(atw => atw.TargetStartDate.Month != atw.TargetDate.Month || atw.TargetStartDate.Year != atw.TargetDate.Year).ToList();
                    foreach (var item in targetWeightAccrossMonth)
                    {
                        if (item.TargetDate >= fromDate && item.TargetDate <= toDate
                        && item.TargetStartDate >= fromDate && item.TargetStartDate <= toDate)
                        {
                            // Each such line runs from the current weight of the earliest target
                            // starting no later than it, to the target weight of the latest target
                            // ending no earlier than it. The list contains the item itself, so
                            // FirstOrDefault is never null here. Only the kilogram fields are
                            // replaced.
                            item.CurrentWeightKg = userTargetWeight.Where(atw => atw.TargetStartDate.Date <= item.TargetStartDate.Date)
                                .OrderBy(awt => awt.TargetStartDate).FirstOrDefault().CurrentWeightKg;
                            item.TargetWeightKg = userTargetWeight.Where(atw => atw.TargetDate.Date >= item.TargetDate.Date)
                                .OrderByDescending(awt => awt.TargetDate).FirstOrDefault().TargetWeightKg;

                            RadChart1_Month.SeriesMappings.Add(CreateSeriesMappingForTargetWeight(item));
                        }
                    }
                    RadChartPulse_Month.Visibility = RadChart1_Month.Visibility = System.Windows.Visibility.Visible;
                    RadChartPulse.Visibility = RadChart1.Visibility = System.Windows.Visibility.Collapsed;
                    // The monthly X axis of both charts ends one day after the global end date.
                    RadChart1_Month.DefaultView.ChartArea.AxisX.MaxValue = RadChartPulse_Month.DefaultView.ChartArea.AxisX.MaxValue = GeneralDeclaration.ToDate.Date.AddDays(1).ToOADate();
                    RadChart1ElementCreatedForMonth(chartData);
                    RadChartPulseElementCreatedForMonth(chartData);
                }
                else
                {
                    // Daily mode first fixes the X axis to the stored range, then draws every
                    // fetched target.
                    SetChartPropertyForDate();
                    SetWeighChartAxisYRange(RadChart1, chartData, userTargetWeight);
                    RadChart1.DataContext = chartData;
                    RadChartPulse.DataContext = chartData;
                    for (int i = 1; i < RadChart1.SeriesMappings.Count; )
                    {
                        RadChart1.SeriesMappings.RemoveAt(i);
                    }
                    foreach (var item in userTargetWeight)
                    {
                        RadChart1.SeriesMappings.Add(CreateSeriesMappingForTargetWeight(item));
                    }
                    RadChartPulse_Month.Visibility = RadChart1_Month.Visibility = System.Windows.Visibility.Collapsed;
                    RadChartPulse.Visibility = RadChart1.Visibility = System.Windows.Visibility.Visible;

                    RadChart1ElementCreated(fromDate, toDate);
                    RadChartPulseElementCreated(fromDate, toDate, chartData);
                }
                // Re-running the handler for the checked button refreshes the second chart's axis,
                // labels, series and badges for the new data; the last step sizes the charts.
                if (rbBF.IsChecked.Value)
                    radioChart2_Checked(rbBF, null);
                else if (rbWaterPct.IsChecked.Value)
                    radioChart2_Checked(rbWaterPct, null);
                else if (rbMuscle.IsChecked.Value)
                    radioChart2_Checked(rbMuscle, null);

                SetChartSize();
            }
            else
                SetVisibility(0);
            HelperMethods.WriteLog("PrepareDataForChart end");
        }

        /// <summary>
        /// Builds a two-point line from the target's starting weight to its target weight, in
        /// pounds or kilograms according to the metric setting. Each point is placed at 12:00 on
        /// its date. Labels show one decimal, matching the rounding to one place. In monthly mode
        /// the mapping reads StrMeasurementDate as the X category instead of MeasurementDate as the
        /// X value.
        /// </summary>
        SeriesMapping CreateSeriesMappingForTargetWeight(UserTargetWeight tw)
        {
            SeriesMapping targetWeightChartMapping = new SeriesMapping();
            #region series definition
            LineSeriesDefinition seriesDefinition = new LineSeriesDefinition()
            {
                ItemLabelFormat = "#Y{n1}",
                ShowItemLabels = true,
                SeriesStyle = App.Current.Resources["LineTargetWeightStyle"] as Style,
                EmptyPointBehavior = EmptyPointBehavior.Zero,
                SeriesItemLabelStyle = App.Current.Resources["MySeriesItemLabel_Style"] as Style,
                ShowItemToolTips = false,
                PointMarkItemStyle = App.Current.Resources["CustomPoint_TargetWeight"] as Style
            };
            // Labels sit 5 units outside the points with connectors, and zero values get no label.
            BarLabelSettings barLabelSettings = new BarLabelSettings();
            barLabelSettings.Distance = 5;
            barLabelSettings.ShowZeroValueLabels = false;
            barLabelSettings.LabelDisplayMode = LabelDisplayMode.ClusteredOutside;
            barLabelSettings.ShowConnectors = true;
            seriesDefinition.LabelSettings = barLabelSettings;
            #endregion

            targetWeightChartMapping.SeriesDefinition = seriesDefinition;
            targetWeightChartMapping.ItemMappings.Add(new ItemMapping((isMonth ? "StrMeasurementDate" : "MeasurementDate"),
                (isMonth ? DataPointMember.XCategory : DataPointMember.XValue)));

            //add dummy data here, so that this series intersect with existing series 
            List<ScaleChartData> dummyData = new List<ScaleChartData>();
            if (GeneralDeclaration.settings.MetricFormat.CheckStringEquality("Imperial"))
            {
                targetWeightChartMapping.ItemMappings.Add(new ItemMapping("TargetWeightPound", DataPointMember.YValue));
                dummyData.Add(new ScaleChartData()
                {
                    TargetWeightPound = Math.Round(tw.CurrentWeightPound, 1),
                    MeasurementDate = tw.TargetStartDate.AddHours(12),
                    TargetWeightPointSize = 6,
                    TargetWeightPointColor = "Green"
                }
                );
                dummyData.Add(new ScaleChartData()
                {
                    TargetWeightPound = Math.Round(tw.TargetWeightPound, 1),
                    MeasurementDate = tw.TargetDate.AddHours(12),
                    TargetWeightPointSize = 6,
                    TargetWeightPointColor = "Green"
                }
                );
            }
            else
            {
                targetWeightChartMapping.ItemMappings.Add(new ItemMapping("TargetWeightKg", DataPointMember.YValue));
                dummyData.Add(new ScaleChartData()
                {
                    TargetWeightKg = Math.Round(tw.CurrentWeightKg, 1),
                    MeasurementDate = tw.TargetStartDate.AddHours(12),
                    TargetWeightPointSize = 6,
                    TargetWeightPointColor = "Green"
                }
                );
                dummyData.Add(new ScaleChartData()
                {
                    TargetWeightKg = Math.Round(tw.TargetWeightKg, 1),
                    MeasurementDate = tw.TargetDate.AddHours(12),
                    TargetWeightPointSize = 6,
                    TargetWeightPointColor = "Green"
                }
                );
            }
            targetWeightChartMapping.ItemsSource = dummyData;
            return targetWeightChartMapping;
        }

        void SetChartPropertyForDate()
        {
            // The daily axes of both charts share one format, the same limits and a step of 1. OLE
            // automation dates count days, so each step is one day, and the maximum is the day
            // after toDate, giving the last day a full slot. The format is the first six
            // characters of the date format setting.
            RadChartPulse.DefaultView.ChartArea.AxisX.DefaultLabelFormat = RadChart1.DefaultView.ChartArea.AxisX.DefaultLabelFormat = GeneralDeclaration.settings.DateFormat.Substring(0, 6);
            RadChartPulse.DefaultView.ChartArea.AxisX.MinValue = RadChart1.DefaultView.ChartArea.AxisX.MinValue = fromDate.Date.ToOADate();
            RadChartPulse.DefaultView.ChartArea.AxisX.MaxValue = RadChart1.DefaultView.ChartArea.AxisX.MaxValue = toDate.Date.AddDays(1).ToOADate();
            RadChartPulse.DefaultView.ChartArea.AxisX.Step = RadChart1.DefaultView.ChartArea.AxisX.Step = 1;
        }

        /// <summary>
        /// This method created to validate the input 
        /// </summary>  
        static bool IsTextNumeric(string str)
        {
            // Returns true when the text contains any character other than 0 to 9, so "123" gives
            // false and "12a" gives true.
            Regex reg = new Regex("[^0-9]"); //regex that matches disallowed text
            return reg.IsMatch(str);
        }

        /// <summary>
        /// A count of 0 hides the chart area and the second chart's info panel and shows the
        /// message; any other count does the reverse. lblMsg is made Hidden rather than Collapsed,
        /// so it keeps its space. The busy indicator is hidden in both cases, and a failure to hide
        /// it is ignored.
        /// </summary>
        private void SetVisibility(int count)
        {
            if (count == 0)
            {
                grdChartGridMain.Visibility = stkChart2Info.Visibility = System.Windows.Visibility.Collapsed;
                lblMsg.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                grdChartGridMain.Visibility = stkChart2Info.Visibility = System.Windows.Visibility.Visible;
                lblMsg.Visibility = System.Windows.Visibility.Hidden;
            }
            try
            {
                App.ShowHideBusyIndicator(false);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Counts rows with a positive value for the selected metric and shows the second chart
        /// only when there is at least one. For body fat, rows with only a positive upper or lower
        /// value also count for advanced users; for muscle they count for everyone. Comparisons
        /// with a null value are false, so nulls never count.
        /// </summary>
        void SetChartVisibility(List<ScaleChartData> chartData)
        {
            int availableCount = 0;
            if (rbBF.IsChecked.Value)
                availableCount = chartData.Where(c => c.BodyFatPct.HasValue && c.BodyFatPct > 0 || (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(),
                    StringComparison.InvariantCultureIgnoreCase)
              && (c.BodyFatPctLower > 0 || c.BodyFatPctUpper > 0))).Count();
            else if (rbWaterPct.IsChecked.Value)
                availableCount = chartData.Where(c => c.WaterPct.HasValue && c.WaterPct > 0).Count();
            else if (rbMuscle.IsChecked.Value)
                availableCount = chartData.Where(c => c.MusclePct.HasValue && c.MusclePct > 0 || c.MusclePctUpper > 0 || c.MusclePctLower > 0).Count();

            if (availableCount > 0)
            {
                chart2AxisY.Visibility = grdChart2.Visibility = System.Windows.Visibility.Visible;
                lblMsgBFNoData.Visibility = Visibility.Collapsed;
                BodyfatIcon.Visibility = Visibility.Visible;
                stkChart2Legend.Visibility = System.Windows.Visibility.Visible;
                stkChart2ColorInfoLegend.Visibility = Visibility.Visible;
            }
            else
            {
                chart2AxisY.Visibility = grdChart2.Visibility = System.Windows.Visibility.Collapsed;
                lblMsgBFNoData.Visibility = Visibility.Visible;
                BodyfatIcon.Visibility = Visibility.Collapsed;
                stkChart2Legend.Visibility = System.Windows.Visibility.Collapsed;
                stkChart2ColorInfoLegend.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets the page type, applies the advanced-user view, loads the search filter, starts
        /// FillData and then selects body fat. The print constructor calls this directly.
        /// </summary>
        public void DoPageLoad()
        {
            try
            {
                App.SetCurrentPage(PageType.None);
                CheckAdvanceUser();
                searchFilter.DoPageLoad();
                FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
                rbBF.IsChecked = true;
            }
            catch (Exception ex)
            {
                ex.HandleError();
            }
        }

        /// <summary>
        /// On the UI thread this returns IsChecked, with null read as false.
        /// </summary>
        private bool setCheckBoxValue(CheckBox chkDayTime)
        {
            bool localCheckBoxValue = true;
            if (chkDayTime.Dispatcher.CheckAccess())
                localCheckBoxValue = chkDayTime.IsChecked ?? false;
            else
                chkDayTime.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                {
                    localCheckBoxValue = chkDayTime.IsChecked ?? false;
                }));
            return localCheckBoxValue;
        }

        /// <summary>
        /// Advanced users get the WHR icon and, outside print layout, the metric radio buttons;
        /// everyone else sees neither. A null patient is treated as not advanced.
        /// </summary>
        private void CheckAdvanceUser()
        {
            if (GeneralDeclaration.currentPatientDetails != null && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                imgWHR.Visibility = Visibility.Visible;
                if (isPrintLayout)
                    stkChart2RadioButton.Visibility = Visibility.Collapsed;
                else
                    stkChart2RadioButton.Visibility = Visibility.Visible;
            }
            else
            {
                imgWHR.Visibility = Visibility.Collapsed;
                stkChart2RadioButton.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets the Y range from the smallest and largest BodyFatPct, truncated to int; Min and Max
        /// skip null values.
        /// </summary>
        private void SetBodyfatChartAxisYRange(Telerik.Windows.Controls.RadChart RadChart1, List<ScaleChartData> chartData)
        {
            if (chartData.Count > 0 && chartData != null)
            {
                int minValue = (int)chartData.Min(c => c.BodyFatPct).Value;
                int maxValue = (int)chartData.Max(c => c.BodyFatPct).Value;
                App.SetYAxes(RadChart1, minValue, maxValue, DeviceClassName.Scale, Convert.ToDecimal(maxValue));
            }
        }

        /// <summary>
        /// Y range for the weight chart: the lowest and highest measured weight and, when targets
        /// exist, also their target and current weights in the chosen unit, all truncated to int.
        /// Example: weights from 80.6 to 85.2 kg with one target of 75 starting from 84 give a
        /// range of 75 to 85.
        /// </summary>
        private void SetWeighChartAxisYRange(Telerik.Windows.Controls.RadChart RadChart1, List<ScaleChartData> chartData, List<UserTargetWeight> userTargetWeight)
        {
            if (chartData.Count > 0 && chartData != null)
            {
                List<int> minValues = new List<int>();
                List<int> maxValues = new List<int>();
                minValues.Add((int)chartData.Min(c => c.Weight).Value);
                maxValues.Add((int)chartData.Max(c => c.Weight).Value);
                if (userTargetWeight.Count > 0)
                {
                    if (GeneralDeclaration.settings.MetricFormat.CheckStringEquality("Imperial"))
                    {
                        minValues.Add((int)userTargetWeight.Min(c => c.TargetWeightPound));
                        maxValues.Add((int)userTargetWeight.Max(c => c.TargetWeightPound));

                        minValues.Add((int)userTargetWeight.Min(c => c.CurrentWeightPound));
                        maxValues.Add((int)userTargetWeight.Max(c => c.CurrentWeightPound));
                    }
                    else
                    {
                        minValues.Add((int)userTargetWeight.Min(c => c.TargetWeightKg));
                        maxValues.Add((int)userTargetWeight.Max(c => c.TargetWeightKg));

                        minValues.Add((int)userTargetWeight.Min(c => c.CurrentWeightKg));
                        maxValues.Add((int)userTargetWeight.Max(c => c.CurrentWeightKg));
                    }
                }
                int minValue = minValues.Min();
                int maxValue = maxValues.Max();
                App.SetYAxes(RadChart1, minValue, maxValue, DeviceClassName.Scale, Convert.ToDecimal(maxValue));
            }
        }
        

        /// <summary>
        /// Hides every series of both the daily and monthly second chart and every legend, then
        /// shows the series and legends of the chosen metric for the current mode. The upper and
        /// lower bands and their legend panel appear only while IsUpperLowerShow is true.
        /// </summary>
        void SetSeriesVisibility(ScaleToolTip scaleInfoType)
        {
            srBFSeries.Visibility = srBFUpperSeries.Visibility = srBFLowerSeries.Visibility =
             srWaterPctSeries.Visibility =
             srMusclePctSeries.Visibility = srMuscleUpperPctSeries.Visibility = srMuscleLowerPctSeries.Visibility = SeriesVisibility.Hidden;
            
            srBFSeries_Month.Visibility = srBFUpperSeries_Month.Visibility = srBFLowerSeries_Month.Visibility =
             srWaterPctSeries_Month.Visibility =
             srMusclePctSeries_Month.Visibility = srMuscleUpperPctSeries_Month.Visibility = srMuscleLowerPctSeries_Month.Visibility = SeriesVisibility.Hidden;

            lgndBF.Visibility = Visibility.Collapsed;
            lgndWaterPct.Visibility = Visibility.Collapsed;
            lgndMusclePct.Visibility = Visibility.Collapsed;
            stkBodyfatLegend.Visibility = Visibility.Collapsed;
            stkWaterInfo.Visibility = Visibility.Collapsed;
            stkMuscleInfo.Visibility = Visibility.Collapsed;

            // Any other ScaleToolTip value leaves everything hidden.
            switch (scaleInfoType)
            {
                case ScaleToolTip.Bodyfat:
                    if (isMonth)
                    {
                        srBFSeries_Month.Visibility = SeriesVisibility.Visible;
                        if (GeneralDeclaration.IsUpperLowerShow)
                        {
                            srBFUpperSeries_Month.Visibility = srBFLowerSeries_Month.Visibility = SeriesVisibility.Visible;
                            stkBFUpperLower.Visibility = Visibility.Visible;
                        }
                        else
                            stkBFUpperLower.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        srBFSeries.Visibility = SeriesVisibility.Visible;
                        if (GeneralDeclaration.IsUpperLowerShow)
                        {
                            srBFUpperSeries.Visibility = srBFLowerSeries.Visibility = SeriesVisibility.Visible;
                            stkBFUpperLower.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            stkBFUpperLower.Visibility = Visibility.Collapsed;
                        }
                    }
                    lgndBF.Visibility = Visibility.Visible;
                    stkBodyfatLegend.Visibility = Visibility.Visible;
                    break;
                case ScaleToolTip.WaterPct:
                    if (isMonth)
                    {                        
                        srWaterPctSeries_Month.Visibility = SeriesVisibility.Visible;
                    }
                    else
                    {
                        srWaterPctSeries.Visibility = SeriesVisibility.Visible;
                    }
                    lgndWaterPct.Visibility = Visibility.Visible;
                    stkWaterInfo.Visibility = Visibility.Visible;
                    break;
                case ScaleToolTip.MuscleMass:
                    if (isMonth)
                    {
                        srMusclePctSeries_Month.Visibility = SeriesVisibility.Visible;
                        if (GeneralDeclaration.IsUpperLowerShow)
                        {
                            srMuscleUpperPctSeries_Month.Visibility = srMuscleLowerPctSeries_Month.Visibility = SeriesVisibility.Visible;
                            stkMusclePctUpperLower.Visibility = Visibility.Visible;
                        }
                        else
                            stkMusclePctUpperLower.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        srMusclePctSeries.Visibility = SeriesVisibility.Visible;
                        if (GeneralDeclaration.IsUpperLowerShow)
                        {
                            srMuscleUpperPctSeries.Visibility = srMuscleLowerPctSeries.Visibility = SeriesVisibility.Visible;
                            stkMusclePctUpperLower.Visibility = Visibility.Visible;
                        }
                        else
                            stkMusclePctUpperLower.Visibility = Visibility.Collapsed;
                    }
                    lgndMusclePct.Visibility = Visibility.Visible;
                    stkMuscleInfo.Visibility = Visibility.Visible;
                    break;
            }
        }
        #endregion

    }
}
