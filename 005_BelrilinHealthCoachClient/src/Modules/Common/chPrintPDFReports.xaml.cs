/*
 * Collects a user's choices for a printed or PDF report in a dialog and keeps them in public
 * fields. The opener can set print, deviceName and the row flags before the window loads. On
 * Loaded, those values pick the title, which optional rows show and how the checkboxes are
 * labelled for the device type. Each checkbox and radio button handler copies its control's state
 * into the matching field. The print button closes the window only when at least one content
 * section is chosen, and cancel sets flags that mark the dialog as dismissed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Client.Modules.Common
{
    /// <summary>
    /// Interaction logic for chPrintPDFReports.xaml
    /// </summary>
    public partial class chPrintPDFReports : Window
    {
        /// <summary>
        /// Some of these fields are inputs read on Loaded to shape the layout: print, deviceName,
        /// showDistributedAnalysisRow, showOverviewAnalysisRow and showAnalysis. The rest record
        /// what the user picked.
        /// </summary>
        public bool print = false;
        public bool showUserData = false;
        public bool showDataGrid = false;
        public bool showChart = false;
        public bool showDistributedAnalysis = false;
        public bool showOverviewAnalysisRow = false;
        public bool showAnalysis = false;
        public bool showOverview = false;
        public bool cancel = false;
        /// <summary>
        /// This is the only row flag that starts true, so the distributed-analysis row is visible
        /// unless a caller turns it off.
        /// </summary>
        public bool showDistributedAnalysisRow = true;
        public bool showprintPDFPreviewDialog = false;
        public string deviceName = string.Empty;
        public ScaleToolTip scaleType = ScaleToolTip.Bodyfat;
        public ASType asType = ASType.Step;
        public bool showMAD = false;
        public bool showMedication = false;

        public chPrintPDFReports()
        {
            // The owner is set before InitializeComponent, so the dialog belongs to the main
            // application window.
            Owner = Application.Current.MainWindow;
            InitializeComponent();
            showUserData = false;
            showDataGrid = false;
            showChart = false;
            showDistributedAnalysis = false;
            showAnalysis = false;
            scaleType = ScaleToolTip.Bodyfat;
            showMedication = false;
            // The layout work waits for Loaded, so field values set after construction but before
            // showing still take effect.
            this.Loaded += new RoutedEventHandler(chPrintPDFReports_Loaded);
        }

        void chPrintPDFReports_Loaded(object sender, RoutedEventArgs e)
        {
            if (print)
            {
                Title = Application.Current.Resources["PrintPDF_Title_Print"].ToString();
                txtblkHeadline.Text = Application.Current.Resources["PrintPDF_PrintReports"].ToString();
            }
            else
            {
                Title = Application.Current.Resources["PrintPDF_Title_PDF"].ToString();
                txtblkHeadline.Text = Application.Current.Resources["PrintPDF_PDFReports"].ToString();
            }
            if (showDistributedAnalysisRow)
            {
                brdAnalysisData.Visibility = Visibility.Visible;
            }
            else
            {
                brdAnalysisData.Visibility = Visibility.Collapsed;
            }
            if (showOverviewAnalysisRow)
            {
                brdOverview.Visibility = Visibility.Visible;
            }
            else
            {
                brdOverview.Visibility = Visibility.Collapsed;
            }
            // showAnalysis is read first as "show this row" and then overwritten with the checkbox
            // state. After Loaded it means "include analysis". If the row is hidden it stays
            // false.
            if (showAnalysis)
            {
                brdAnalysis.Visibility = Visibility.Visible;
                showAnalysis = chkAnalysisData.IsChecked.Value;
            }
            else
            {
                brdAnalysis.Visibility = Visibility.Collapsed;
            }
            // The medication row appears only when the patient's UserLevel string equals the
            // Advanced enum name, ignoring case.
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                brdMedicationData.Visibility = Visibility.Visible;
            }
            else
            {
                brdMedicationData.Visibility = Visibility.Collapsed;
            }
            // This takes the checkbox's starting state, so showUserData is correct even if the
            // user never toggles it.
            showUserData = chkUserDetails.IsChecked.Value;
            // The headline text from XAML is used as a template. The [val1] and [val2]
            // placeholders become the global FromDate and ToDate in the current culture's short
            // date format.
            string strVal = txtblkDatePeriod.Text;
            strVal = strVal.Replace("[val1]", GeneralDeclaration.FromDate.ToShortDateString());
            strVal = strVal.Replace("[val2]", GeneralDeclaration.ToDate.ToShortDateString());
            txtblkDatePeriod.Text = strVal;
            SetCheckBoxContent();
        }

        /// <summary>
        /// Relabels the chart, grid and distributed-analysis captions for the device class named in
        /// deviceName. An empty or unrecognised name leaves the XAML captions unchanged. The Scale
        /// and ActivitySensor branches do not touch txtblkDistributedAnalysis, so it keeps its
        /// default text for those devices.
        /// </summary>
        void SetCheckBoxContent()
        {
            if (!deviceName.Equals(string.Empty))
            {
                if (deviceName.Equals(DeviceClassName.BloodPressure.ToString()))
                {
                    txtblkChart.Text = Application.Current.Resources["TabControl_TB_PatientPulse"].ToString();
                    txtblkDistributedAnalysis.Text = Application.Current.Resources["TabControl_TB_DistributedAnalysis"].ToString();
                    txtblkGrid.Text = Application.Current.Resources["TabControl_TB_Analysis"].ToString();
                }
                else if (deviceName.Equals(DeviceClassName.Scale.ToString()))
                {
                    txtblkChart.Text = Application.Current.Resources["ScaleTabControl_TB_ScalePulse"].ToString();
                    txtblkGrid.Text = Application.Current.Resources["ScaleTabControl_TB_ScaleData"].ToString();
                }
                else if (deviceName.Equals(DeviceClassName.Glucose.ToString()))
                {
                    txtblkChart.Text = Application.Current.Resources["GlucoseTabControl_TB_GlucoseGraph"].ToString();
                    txtblkDistributedAnalysis.Text = Application.Current.Resources["GlucoseTabControl_TB_DistributedAnalysis"].ToString();
                    txtblkGrid.Text = Application.Current.Resources["GlucoseTabControl_TB_GlucoseData"].ToString();
                }
                else if (deviceName.Equals(DeviceClassName.ActivitySensor.ToString()))
                {
                    // The distance caption and tooltip use the miles resource when the metric
                    // format setting is "Imperial" and the plain distance resource otherwise.
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                    {
                        txtblkDistance.Text = Application.Current.Resources["ASChart_ChartTitleDistanceMiles"].ToString();
                        stkDistance.ToolTip = Application.Current.Resources["ASChart_ChartTitleDistanceMiles"].ToString();
                    }
                    else
                    {
                        txtblkDistance.Text = Application.Current.Resources["ASChart_ChartTitleDistance"].ToString();
                        stkDistance.ToolTip = Application.Current.Resources["ASChart_ChartTitleDistance"].ToString();
                    }
                    txtblkChart.Text = Application.Current.Resources["ASTabControl_TB_Overview"].ToString();
                    txtblkGrid.Text = Application.Current.Resources["ASTabControl_TB_ASData"].ToString();
                }
            }
        }

        /// <summary>
        /// Cancel clears showprintPDFPreviewDialog, so a later reader of the fields sees no request
        /// for a preview.
        /// </summary>
        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            cancel = true;
            showprintPDFPreviewDialog = false;
            Close();
        }

        /// <summary>
        /// Only medication, grid, chart, distributed analysis, analysis and overview count as
        /// content. Ticking only user details shows the warning and the window stays open.
        /// </summary>
        void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            cancel = false;
            showprintPDFPreviewDialog = true;
            if (showMedication || showDataGrid || showChart || showDistributedAnalysis || showAnalysis || showOverview)
            {
                Close();
            }
            else
            {
                App.ShowWarningMsg(Application.Current.Resources["PrintErrorMessage"].ToString());
            }
        }

        /// <summary>
        /// Each Checked/Unchecked pair reads IsChecked back from its control rather than assuming
        /// true or false, so both handlers can share the same assignment.
        /// </summary>
        void chkUserDetails_Checked(object sender, RoutedEventArgs e)
        {
            showUserData = chkUserDetails.IsChecked.Value;
        }

        void chkGridData_Checked(object sender, RoutedEventArgs e)
        {
            showDataGrid = chkGridData.IsChecked.Value;
        }

        /// <summary>
        /// Ticking the chart option reveals that device's chart sub-options. The scale-type chooser
        /// also requires the Advanced user level, while the blood-pressure and activity choosers do
        /// not.
        /// </summary>
        void chkChartData_Checked(object sender, RoutedEventArgs e)
        {
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                if (deviceName.Equals(DeviceClassName.Scale.ToString()))
                {
                    stkScaleType.Visibility = Visibility.Visible;
                }
            }
            if (deviceName.Equals(DeviceClassName.BloodPressure.ToString()))
            {
                stkBP.Visibility = Visibility.Visible;
            }
            if (deviceName.Equals(DeviceClassName.ActivitySensor.ToString()))
            {
                stkActivityType.Visibility = Visibility.Visible;
            }
            showChart = chkChartData.IsChecked.Value;
        }

        void chkDistributedAnalysisData_Checked(object sender, RoutedEventArgs e)
        {
            showDistributedAnalysis = chkDistributedAnalysisData.IsChecked.Value;
        }

        void chkAnalysisData_Checked(object sender, RoutedEventArgs e)
        {
            showAnalysis = chkAnalysisData.IsChecked.Value;
        }

        void chkOverview_Checked(object sender, RoutedEventArgs e)
        {
            showOverview = chkOverview.IsChecked.Value;
        }

        void chkGridData_Unchecked(object sender, RoutedEventArgs e)
        {
            showDataGrid = chkGridData.IsChecked.Value;
        }

        void chkDistributedAnalysisData_Unchecked(object sender, RoutedEventArgs e)
        {
            showDistributedAnalysis = chkDistributedAnalysisData.IsChecked.Value;
        }

        /// <summary>
        /// Unticking hides the sub-options for the current device without checking the user level.
        /// Hiding an already collapsed panel has no effect.
        /// </summary>
        void chkChartData_Unchecked(object sender, RoutedEventArgs e)
        {
            if (deviceName.Equals(DeviceClassName.Scale.ToString()))
            {
                stkScaleType.Visibility = Visibility.Collapsed;
            }
            if (deviceName.Equals(DeviceClassName.BloodPressure.ToString()))
            {
                stkBP.Visibility = Visibility.Collapsed;
            }
            if (deviceName.Equals(DeviceClassName.ActivitySensor.ToString()))
            {
                stkActivityType.Visibility = Visibility.Collapsed;
            }
            showChart = chkChartData.IsChecked.Value;
        }

        void chkAnalysisData_Unchecked(object sender, RoutedEventArgs e)
        {
            showAnalysis = chkAnalysisData.IsChecked.Value;
        }

        void chkOverview_Unchecked(object sender, RoutedEventArgs e)
        {
            showOverview = chkOverview.IsChecked.Value;
        }

        /// <summary>
        /// The clicked radio button's Tag is compared with ScaleToolTip enum names. A tag that
        /// matches none leaves scaleType at its previous value, which starts as Bodyfat.
        /// </summary>
        void radioScaleType_Checked(object sender, RoutedEventArgs e)
        {
            if (((RadioButton)sender).Tag.ToString().Equals(ScaleToolTip.Bodyfat.ToString())) scaleType = ScaleToolTip.Bodyfat;
            else if (((RadioButton)sender).Tag.ToString().Equals(ScaleToolTip.WaterPct.ToString())) scaleType = ScaleToolTip.WaterPct;
            else if (((RadioButton)sender).Tag.ToString().Equals(ScaleToolTip.MuscleMass.ToString())) scaleType = ScaleToolTip.MuscleMass;
        }

        /// <summary>
        /// The ASType choice works like the scale type, matching the Tag against enum names. An
        /// unmatched tag keeps the current value, which starts as Step.
        /// </summary>
        void radioAsType_Checked(object sender, RoutedEventArgs e)
        {
            if (((RadioButton)sender).Tag.ToString().Equals(ASType.ActivityDistance.ToString())) asType = ASType.ActivityDistance;
            else if (((RadioButton)sender).Tag.ToString().Equals(ASType.ActivityDuration.ToString())) asType = ASType.ActivityDuration;
            else if (((RadioButton)sender).Tag.ToString().Equals(ASType.Step.ToString())) asType = ASType.Step;
        }

        /// <summary>
        /// chkMADShowHide_Click - Shows or hides the MAD.
        /// </summary>
        /// <param name="sender">Object of type object</param>
        /// <param name="e">Arguments of type RoutedEventArgs</param>
        public void chkMADShowHide_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked (indeterminate state) counts as unchecked, so showMAD becomes
            // false.
            if (chkMADShowHide.IsChecked ?? false)
            {
                showMAD = true;
            }
            else
            {
                showMAD = false;
            }
        }

        /// <summary>
        /// Medication counts as content for the print button's at-least-one check.
        /// </summary>
        void chkMedicationData_Checked(object sender, RoutedEventArgs e)
        {
            showMedication = chkMedicationData.IsChecked.Value;
        }

        void chkMedicationData_Unchecked(object sender, RoutedEventArgs e)
        {
            showMedication = chkMedicationData.IsChecked.Value;
        }
    }
}
