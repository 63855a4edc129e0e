/*
 * Fills a BMI tooltip's body-weight header and four weight-range labels from the shared unit
 * setting and ideal-weight table. The work runs on the Loaded event, not in the constructor, so
 * the values are read when the control enters the visual tree and again each time Loaded fires.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Service;
using Enums = Belrilin.HealthCoach.Core.Enums;
namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucBMITooltip.xaml
    /// </summary>
    public partial class ucBMITooltip : UserControl
    {
        public ScaleMeasurementService sms;
        public ucBMITooltip()
        {
            InitializeComponent();
            
            Loaded += new RoutedEventHandler(ucBMITooltip_Loaded);
        }

        private void ucBMITooltip_Loaded(object sender, RoutedEventArgs e)
        {
            SetWeightForUser();
        }

        private void SetWeightForUser()
        {
            // The header uses the pound version only when the metric-format setting matches
            // "Imperial"; any other value keeps the default header.
            lblBodyWeightTitle.Text = HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial") ? Application.Current.Resources["BMI_LBL_BodyWeightlb_Header"].ToString() : Application.Current.Resources["BMI_LBL_BodyWeight_Header"].ToString(); 
            // Labels are filled by key, not by dictionary order: UnderWeight goes to
            // lblBodyWeight4 and so on up to Obesity in lblBodyWeight1. A key missing from the
            // table leaves its label unchanged.
            foreach (var idealWeight in GeneralDeclaration.idealWeightDictionary)
            {
                // Each range shows index 1, then index 0, rounded to one decimal with halves away
                // from zero, so 18.46 shows as 18.5. Only the normal range puts spaces around the
                // dash.
                if (idealWeight.Key == Enums.WeightType.UnderWeight)
                    lblBodyWeight4.Text = Math.Round(idealWeight.Value[1], 1, MidpointRounding.AwayFromZero).ToString()
                                        + "-"+Math.Round(idealWeight.Value[0],1, MidpointRounding.AwayFromZero).ToString();
                if (idealWeight.Key == Enums.WeightType.NormalWeight)
                    lblBodyWeight3.Text = Math.Round(idealWeight.Value[1], 1, MidpointRounding.AwayFromZero).ToString()
                                        + " - " + Math.Round(idealWeight.Value[0], 1, MidpointRounding.AwayFromZero).ToString();
                if (idealWeight.Key == Enums.WeightType.OverWeight)
                    lblBodyWeight2.Text = Math.Round(idealWeight.Value[1], 1, MidpointRounding.AwayFromZero).ToString()
                                        + "-"+Math.Round(idealWeight.Value[0], 1, MidpointRounding.AwayFromZero).ToString();
                if (idealWeight.Key == Enums.WeightType.Obesity)
                    lblBodyWeight1.Text = Math.Round(idealWeight.Value[1], 1, MidpointRounding.AwayFromZero).ToString()
                                        + "-"+Math.Round(idealWeight.Value[0], 1, MidpointRounding.AwayFromZero).ToString();

            }
        }
    }
}
