/*
 * Fills a BMI and weight tooltip once, when the control is built, from shared global state: the
 * current patient's gender and date of birth, the BMI range table, the unit setting and the
 * ideal-weight table. SetTextBlocks runs right after InitializeComponent, so those globals must
 * already be filled when the control is created, and nothing refreshes the text later.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.ServiceRef;
using Enums = Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucBMIAndWeightTooltipNew.xaml
    /// </summary>
    public partial class ucBMIAndWeightTooltipNew : UserControl
    {
        public ucBMIAndWeightTooltipNew()
        {
            InitializeComponent();//UserControl InitializeComponent() Method
            SetTextBlocks();
        }
        /// <summary>
        /// Set Binding Text Values
        /// </summary>
        private void SetTextBlocks()
        {
            // The stored gender is compared as a short with Male's enum value, so any other value
            // shows the woman label.
            short genderValue = Convert.ToInt16(Enums.Gender.Male);

            tbGender.Text = (GeneralDeclaration.currentPatientDetails.Gender == genderValue) ? Application.Current.Resources["BMI_LBL_Man"].ToString() : Application.Current.Resources["BMI_LBL_Woman"].ToString();
            // Age is the year difference, less one if this year's birthday has not come yet: born
            // 15 August 1980, on 10 March 2024 gives 44, then 43. DOB must have a value.
            int iAge = DateTime.Now.Year - GeneralDeclaration.currentPatientDetails.DOB.Value.Year;
            if (DateTime.Now.Month < GeneralDeclaration.currentPatientDetails.DOB.Value.Month || (DateTime.Now.Month == GeneralDeclaration.currentPatientDetails.DOB.Value.Month && DateTime.Now.Day < GeneralDeclaration.currentPatientDetails.DOB.Value.Day))
                iAge--;
            tbAge.Text = Convert.ToString(iAge);

            // In each range entry, index 0 is shown as the upper bound and index 1 as the lower
            // bound.
            tbBMIUnderWeight.Text = "<" + GeneralDeclaration.BMIRangeDictionary[Enums.BMI.Underweight][0].ToString();
            tbBMINormalWeight.Text = GeneralDeclaration.BMIRangeDictionary[Enums.BMI.Normalweight][1].ToString() + " - " + GeneralDeclaration.BMIRangeDictionary[Enums.BMI.Normalweight][0].ToString();
            // Overweight and obesity start 0.1 above their index-1 value, so a stored 25 is shown
            // as 25.1.
            tbBMIOverWeight.Text = Convert.ToString(GeneralDeclaration.BMIRangeDictionary[Enums.BMI.Overweight][1] + 0.1) + " - " + GeneralDeclaration.BMIRangeDictionary[Enums.BMI.Overweight][0];
            tbBMIObesity.Text = ">" + Convert.ToString(GeneralDeclaration.BMIRangeDictionary[Enums.BMI.Obesity][1] + 0.1);

            tbWeight.Text = HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial") ? Application.Current.Resources["BMI_LBL_BodyWeightlb_Header"].ToString() : Application.Current.Resources["BMI_LBL_BodyWeight_Header"].ToString();

            // Weights are rounded to two decimals with halves away from zero, and for overweight
            // and obesity the 0.1 is added after rounding.
            tbUnderWeight.Text = "<" + Math.Round(GeneralDeclaration.idealWeightDictionary[Enums.WeightType.UnderWeight][0], 2, MidpointRounding.AwayFromZero).ToString();
            tbNormalWeight.Text = Math.Round(GeneralDeclaration.idealWeightDictionary[Enums.WeightType.NormalWeight][1], 2, MidpointRounding.AwayFromZero).ToString() + " - " + Math.Round(GeneralDeclaration.idealWeightDictionary[Enums.WeightType.NormalWeight][0], 2, MidpointRounding.AwayFromZero).ToString();
            tbOverWeight.Text = (Math.Round(GeneralDeclaration.idealWeightDictionary[Enums.WeightType.OverWeight][1], 2, MidpointRounding.AwayFromZero) + 0.1).ToString() + " - " + Math.Round(GeneralDeclaration.idealWeightDictionary[Enums.WeightType.OverWeight][0], 2, MidpointRounding.AwayFromZero).ToString();
            tbObesity.Text = ">" + Convert.ToString(Math.Round(GeneralDeclaration.idealWeightDictionary[Enums.WeightType.Obesity][1], 2, MidpointRounding.AwayFromZero) + 0.1);


        }


    }
}
