/*
 * Fills a tooltip for one scale chart point when it loads: column headers, a summary line and, for
 * daily points, a grid of the individual readings. Callers set currentItem, ScaleType, IsMonth and
 * IsWeight beforehand, and the Loaded handler reads them together with global patient and unit
 * settings. The comment and weight headers are set even when no item is given; only then does the
 * handler stop. The body fat, water and muscle columns are collapsed and then reopened by
 * ScaleType. IsWeight replaces the summary text, and IsMonth hides the readings grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucScalePulseToolTip.xaml
    /// </summary>
    public partial class ucScalePulseToolTip : UserControl
    {
        #region properties

        /// <summary>
        /// Data point shown; when null, only the column headers are filled in.
        /// </summary>
        public ScaleChartData currentItem { get; set; }

        /// <summary>
        /// Chooses which percentage column and label are used; a value outside the three handled
        /// cases leaves all those columns collapsed and the summary value text unset.
        /// </summary>
        public ScaleToolTip ScaleType { get; set; }

        /// <summary>
        /// True formats the date as month and year and hides the individual readings grid.
        /// </summary>
        public bool IsMonth { get; set; }

        /// <summary>
        /// When true, the weight summary overwrites whatever text the ScaleType switch wrote.
        /// </summary>
        public bool IsWeight { get; set; }

        #endregion

        #region constructor

        public ucScalePulseToolTip()
        {
            InitializeComponent();

            // The properties are read only in this handler, so they must be set before the control
            // is loaded.
            Loaded += new RoutedEventHandler(ucScalePulseToolTip_Loaded);
        }

        #endregion

        #region page events

        void ucScalePulseToolTip_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The comment header label depends on the patient's level, compared
                // case-insensitively against the enum name.
                if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    dgComment.Header = (Application.Current.Resources["Scale_DG_Comment"]).ToString();
                else
                    dgComment.Header = (Application.Current.Resources["Scale_DG_CommentBasic"]).ToString();

                // Kept so that the weight summary below uses the same unit label as the weight
                // header.
                bool isImperialUnits = false;

                if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                {
                    dgWeight.Header = (Application.Current.Resources["Scale_DG_WeightPound"]).ToString();
                    isImperialUnits = true;
                }
                else
                {
                    dgWeight.Header = (Application.Current.Resources["Scale_DG_WeightKG"]).ToString();
                    isImperialUnits = false;
                }

                if (currentItem == null) return;

                txtblkAverage.Text = (Application.Current.Resources["ScalePulse_TB_Average"]).ToString() + ": " + (IsMonth ? currentItem.MeasurementDate.ToString("MMM yyyy", GeneralDeclaration.CurrentAppCultureInfo) : currentItem.MeasurementDate.ToShortDateString());

                // All percentage columns start collapsed so that only the ones the switch reopens
                // stay visible.
                grdclmBF.Visibility = Visibility.Collapsed;
                grdclmBFUpper.Visibility = Visibility.Collapsed;
                grdclmBFLower.Visibility = Visibility.Collapsed;
                grdclmWaterPct.Visibility = Visibility.Collapsed;
                grdclmMusclePct.Visibility = Visibility.Collapsed;
                grdclmMusclePctUpper.Visibility = Visibility.Collapsed;
                grdclmMusclePctLower.Visibility = Visibility.Collapsed;

                switch (ScaleType)
                {
                    case ScaleToolTip.Bodyfat:
                        grdclmBF.Visibility = Visibility.Visible;

                        // Upper and lower bound columns follow a global flag and appear only
                        // together with their main column.
                        if (GeneralDeclaration.IsUpperLowerShow == true)
                        {
                            grdclmBFUpper.Visibility = Visibility.Visible;
                            grdclmBFLower.Visibility = Visibility.Visible;
                        }

                        // N1 rounds to one decimal in the app culture, e.g. 23.46 becomes "23.5".
                        txtblkAverageValue.Text = (Application.Current.Resources["ScalePulse_GH_Bodyfat"]).ToString() + " " + Convert.ToDecimal(currentItem.BodyFatPct).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo) + " ";
                        break;

                    case ScaleToolTip.WaterPct:
                        grdclmWaterPct.Visibility = Visibility.Visible;
                        txtblkAverageValue.Text = (Application.Current.Resources["Scale_DG_Water"]).ToString() + " " + Convert.ToDecimal(currentItem.WaterPct).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo) + " ";
                        break;

                    case ScaleToolTip.MuscleMass:
                        grdclmMusclePct.Visibility = Visibility.Visible;

                        if (GeneralDeclaration.IsUpperLowerShow == true)
                        {
                            grdclmMusclePctUpper.Visibility = Visibility.Visible;
                            grdclmMusclePctLower.Visibility = Visibility.Visible;
                        }

                        txtblkAverageValue.Text = (Application.Current.Resources["Scale_DG_MusclePercentage"]).ToString() + " " + Convert.ToDecimal(currentItem.MusclePct).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo) + " ";
                        break;
                }

                if (IsWeight)
                {
                    txtblkAverageValue.Text = (isImperialUnits ? Application.Current.Resources["Scale_DG_WeightPound"].ToString() : Application.Current.Resources["Scale_DG_WeightKG"].ToString()) + " " + Convert.ToDecimal(currentItem.Weight).ToString("N1", GeneralDeclaration.CurrentAppCultureInfo) + " ";
                }

                // Month points are averages with no per-reading rows, so the grid is hidden; daily
                // points bind AllData to it.
                if (IsMonth)
                {
                    dgDataArea.Visibility = Visibility.Collapsed;
                    txtblkIndividualMeasurements.Visibility = Visibility.Collapsed;
                }
                else
                {
                    dgDataArea.Visibility = Visibility.Visible;
                    txtblkIndividualMeasurements.Visibility = Visibility.Visible;
                    dgDataArea.ItemsSource = currentItem.AllData;
                }
            }
            catch (Exception err)
            {
                // Errors such as a missing resource key, whose null lookup result fails on
                // ToString, go to the shared handler instead of leaving the Loaded event.
                GeneralMethods.HandleError(err);
            }
        }

        #endregion
    }
}
