/*
 * Checks the body and glucose rules with fixed inputs: metric and imperial BMI, the weight colour
 * from the ideal-weight bands, both glucose unit conversions, the meter validity limits and the
 * grading against default targets. Cases that depend on shared settings set the GeneralDeclaration
 * fields first, so each one starts from the same values.
 */
using System.Collections.Generic;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;
using Xunit;

namespace HealthCoach.Tests.Core
{
    // The rules the scale and glucose services rest on: BMI, the ideal-weight bands drawn from
    // the BMI ranges, and the glucose unit conversion, validity limits and target grading.
    // GeneralDeclaration is shared state, so these run one at a time with the BP rules.
    [Collection("GeneralDeclaration")]
    public class BodyAndGlucoseRulesTests
    {
        /// <summary>
        /// 70 kg at 1.75 m gives 70 / 3.0625 = 22.857, expected at two decimals as 22.86; a zero
        /// weight or height gives 0.
        /// </summary>
        [Theory]
        [InlineData(70, 175, 22.86)]
        [InlineData(0, 175, 0)]
        [InlineData(70, 0, 0)]
        public void MetricBmiIsKilogramsOverSquaredMetres(double weight, int heightCm, double bmi)
        {
            Assert.Equal((decimal)bmi, GeneralMethods.CalculateBMIOnMetricMeasurement((decimal)weight, heightCm));
        }

        /// <summary>
        /// 5 ft 9 in is 69 in, and 703 × 150 / 69² = 22.148 gives 22.15; a null feet value or zero
        /// pounds gives 0.
        /// </summary>
        [Theory]
        [InlineData(150, 5, 9, 22.15)]
        [InlineData(150, null, 9, 0)]
        [InlineData(0, 5, 9, 0)]
        public void ImperialBmiUsesPoundsAndTotalInches(double pound, int? feet, int? inch, double bmi)
        {
            Assert.Equal((decimal)bmi, GeneralMethods.CalculateBMIOnImperialMeasurement((decimal)pound, feet, inch));
        }

        /// <summary>
        /// 50 kg lies below 56.66 and 100 kg above 91.88; 250 kg lies past the 200 kg top of the
        /// obesity band and is expected to take the same colour as the normal 70 kg.
        /// </summary>
        [Theory]
        [InlineData(50, "#9EA5CF")]
        [InlineData(70, "#39A937")]
        [InlineData(85, "#F6B42E")]
        [InlineData(100, "#E40114")]
        [InlineData(250, "#39A937")]
        public void WeightColourFollowsTheBmiBandsForTheHeight(double weightKg, string colour)
        {
            // Bands as the client fills them: [upper, lower] BMI per range. At 175 cm the bounds
            // 18.5 / 25 / 30 give 56.66 / 76.56 / 91.88 kg.
            GeneralDeclaration.settings = new Belrilin.HealthCoach.Core.Entity.Settings { MetricFormat = "Metric" };
            GeneralDeclaration.BMIRangeDictionary = new Dictionary<BMI, List<double>>
            {
                { BMI.Underweight, new List<double> { 18.5, 0 } },
                { BMI.Normalweight, new List<double> { 25, 18.5 } },
                { BMI.Overweight, new List<double> { 30, 25 } },
                { BMI.Obesity, new List<double> { 60, 30 } },
            };

            // GetWeightColor takes only the weight, so the bands it is checked against are filled
            // here from the 175 cm height first.
            HelperMethods.GetIdealWeightFromHeight(175);

            Assert.Equal(colour, HelperMethods.GetWeightColor(weightKg));
            // The obesity band is expected to run from 91.875 kg (30 × 3.0625) up to 200 kg, not
            // to the 183.75 kg that BMI 60 would give.
            Assert.Equal(new[] { 200d, 91.875 }, GeneralDeclaration.idealWeightDictionary[WeightType.Obesity]);
        }

        /// <summary>
        /// 100 mg/dL must give 5.5, not the 5.6 that dividing by 18 and rounding gives, so these
        /// values fix the exact conversion factor.
        /// </summary>
        [Theory]
        [InlineData(100, 5.5)]
        [InlineData(180, 10.0)]
        public void MilligramsConvertToMillimolesAtOneDecimal(double mgdl, double mmol)
        {
            Assert.Equal((decimal)mmol, GeneralMethods.ConvertMGDLtoMMOL((decimal)mgdl));
        }

        /// <summary>
        /// 40 mmol/L would be 720 at 18 and 1.0 would be 18, so the expected 630 and 20 show the
        /// result held within the limits.
        /// </summary>
        [Theory]
        [InlineData(5.5, 99)]
        [InlineData(40, 630)]
        [InlineData(1.0, 20)]
        public void MillimolesConvertToWholeMilligramsWithinTheLimits(double mmol, double mgdl)
        {
            Assert.Equal((decimal)mgdl, GeneralMethods.ConvertMMOLtoMGDL((decimal)mmol));
        }

        /// <summary>
        /// The limits count as invalid on equality: 630 and 20 mg/dL are flagged but 21 is not; 35
        /// mmol/L is flagged but 1.2 is not.
        /// </summary>
        [Theory]
        [InlineData(630, GlucoseUnit.mg_dL, true)]
        [InlineData(20, GlucoseUnit.mg_dL, true)]
        [InlineData(21, GlucoseUnit.mg_dL, false)]
        [InlineData(35, GlucoseUnit.mmol_L, true)]
        [InlineData(1.2, GlucoseUnit.mmol_L, false)]
        public void SugarLevelsAtOrBeyondTheMeterLimitsAreInvalid(double level, GlucoseUnit unit, bool invalid)
        {
            Assert.Equal(invalid, HelperMethods.CheckForInvalidSugerLevel((decimal)level, unit));
        }

        /// <summary>
        /// The default mg/dL targets include both ends, 110 and 160, and the unit name matches in
        /// any case; an unknown unit string grades as AboveTarget with an empty colour.
        /// </summary>
        [Theory]
        [InlineData(109, "mg_dL", GlucoseTargetsGrade.BelowTarget, "#FFA500")]
        [InlineData(110, "mg_dL", GlucoseTargetsGrade.WithinTarget, "#55ca8a")]
        [InlineData(160, "MG_DL", GlucoseTargetsGrade.WithinTarget, "#55ca8a")]
        [InlineData(161, "mg_dL", GlucoseTargetsGrade.AboveTarget, "#ff5555")]
        [InlineData(5.9, "mmol_L", GlucoseTargetsGrade.BelowTarget, "#FFA500")]
        [InlineData(8.8, "mmol_L", GlucoseTargetsGrade.WithinTarget, "#55ca8a")]
        [InlineData(8.9, "mmol_L", GlucoseTargetsGrade.AboveTarget, "#ff5555")]
        [InlineData(100, "mg/dL", GlucoseTargetsGrade.AboveTarget, "")]
        public void GlucoseIsGradedAgainstTheDefaultTargetsOfItsUnit(double level, string unit, GlucoseTargetsGrade grade, string colour)
        {
            // Each case starts from the default glucose settings for patient 0, so targets set by
            // an earlier test do not carry over.
            GeneralDeclaration.currentSelectedPatientId = 0;
            GeneralDeclaration.GlucoseSettingForCurrentUser = GeneralMethods.CreateDefaultGlucoseSettings();

            Assert.Equal(grade, HelperMethods.GetGlucoseTargetsGrade((decimal)level, unit));
            Assert.Equal(colour, HelperMethods.GetColorForGlucoseData((decimal)level, unit));
        }
    }
}
