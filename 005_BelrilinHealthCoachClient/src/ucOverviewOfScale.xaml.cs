using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// The scale overview: the averages of the period (weight, BMI from it and the user's height,
    /// body fat, water, muscle, bone mass), each with its help panel in chInfo.
    /// </summary>
    public partial class ucOverviewOfScale : UserControl
    {
        bool isPrintLayout;

        public ucOverviewOfScale()
            : this(false)
        {
        }

        public ucOverviewOfScale(bool isPrint)
        {
            InitializeComponent();
            isPrintLayout = isPrint;
            Loaded += new RoutedEventHandler(ucOverviewOfScale_Loaded);
        }

        public void ucOverviewOfScale_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender != null && !isPrintLayout)
                App.overviewOfScale = sender as ucOverviewOfScale;
            bool imperial = HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial");
            txtblkWeightTitle.Text = Application.Current.Resources[imperial ? "Scale_DG_WeightPound" : "Scale_DG_WeightKG"].ToString();
            txtblkBoneMassTitle.Text = Application.Current.Resources[imperial ? "Scale_DG_BoneMassPound" : "Scale_DG_BoneMassKG"].ToString();
            // The overview loads each time the page is shown, once it has registered; the print
            // layout is loaded by its caller.
            if (!isPrintLayout)
                DoPageLoad();
        }

        public void DoPageLoad()
        {
            if (!isPrintLayout)
                searchFilter.DoPageLoad();
            FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
        }

        /// <summary>
        /// Called by the search filter (by reflection) with the period chosen there.
        /// </summary>
        public void FillData(DateTime fromDate, DateTime toDate)
        {
            txtblkDate.Text = fromDate.ToShortDateString() + " - " + toDate.ToShortDateString();
            ScaleMeasurementService scaleMeasurementService = new ScaleMeasurementService();
            // The averages the chart and grid take: readings kept out of the graph and blank (0) values are skipped.
            ScaleMeasurement average = scaleMeasurementService.GetScaleMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId, fromDate, toDate, true).FirstOrDefault();
            bool hasData = average != null && (average.WeightKg > 0 || average.BodyFatPct > 0 || average.WaterPct > 0 || average.MusclePct > 0);
            grdOverview.Visibility = hasData ? Visibility.Visible : Visibility.Collapsed;
            lblMsg.Visibility = hasData ? Visibility.Collapsed : Visibility.Visible;
            if (!hasData)
                return;

            Patient patient = GeneralDeclaration.currentPatientDetails;
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                txtblkWeight.Text = Convert.ToString(average.WeightPound);
                txtblkBMI.Text = Convert.ToString(GeneralMethods.CalculateBMIOnImperialMeasurement(average.WeightPound, patient.HeightFeet, patient.HeightInch));
                txtblkBoneMass.Text = Convert.ToString(average.BoneMassPound);
            }
            else
            {
                txtblkWeight.Text = Convert.ToString(average.WeightKg);
                txtblkBMI.Text = Convert.ToString(GeneralMethods.CalculateBMIOnMetricMeasurement(average.WeightKg, patient.HeightCm));
                txtblkBoneMass.Text = Convert.ToString(average.BoneMassKg);
            }
            txtblkBodyFat.Text = Convert.ToString(average.BodyFatPct);
            txtblkWater.Text = Convert.ToString(average.WaterPct);
            txtblkMuscle.Text = Convert.ToString(average.MusclePct);
        }

        void imgInfo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            chInfo info = new chInfo();
            info.currentPage = (ScaleToolTip)Enum.Parse(typeof(ScaleToolTip), (sender as FrameworkElement).Tag.ToString());
            info.ShowDialog();
        }
    }
}
