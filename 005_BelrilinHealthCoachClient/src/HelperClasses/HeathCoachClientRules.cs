/*
 * Classifies a patient's body-composition readings into labelled bands and builds the band
 * boundaries that charts show, using GeneralDeclaration.currentPatientDetails for gender and date
 * of birth. BodyFatRules, BMIRules and MuscleRules pick a row from a gender table through a static
 * age index that their own SetAgeIndexValue must set before lookups. GetBMIValues does this
 * itself, while the other two rely on the caller. WaterRules and WHRRules use fixed cut-offs per
 * gender. The range builders write into GeneralDeclaration dictionaries, except GetBodyFatValues,
 * which returns its dictionary. Each range is a two-item list, in upper-then-lower order except
 * for water, which is start-then-end.
 */
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;
using System;
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Client.HelperClasses
{
    /// <summary>
    /// Sorts a body fat percentage into Low, Normal, High or VeryHigh by the patient's age band
    /// and gender. Call SetAgeIndexValue first, because both lookups read the age index it stores.
    /// </summary>
    public static class BodyFatRules
    {
        /// <summary>
        /// Each row is an age band indexed by ageIndex (0 is 10-14 up to 7 is 70-100). The columns
        /// are the lowest Normal value, the top of Normal and the top of High, in percent.
        /// </summary>
        private static int[,] _MAN = new int[,]
        { 
            {   11,16,      21 },
            {   12,17,      22 },
            {   13,18,      23 },
            {   14,19,      24 },
            {   15,20,      25 },
            {   16,21,      26 },
            {   17,22,      27 },
            {   18,23,      28 }
        };

        private static int[,] _WOMAN = new int[,] 
        { 
            {   16,21,      26 },
            {   17,22,      27 },
            {   18,23,      28 },
            {   19,24,      29 },
            {   20,25,      30 },
            {   21,26,      31 },
            {   22,27,      32 },
            {   23,28,      33 }
        };

        /// <summary>
        /// Stays 0, the 10-14 band, until SetAgeIndexValue runs. A value of -1 means the age is
        /// outside every band.
        /// </summary>
        private static int ageIndex = 0;

        public static void SetAgeIndexValue()
        {
            DateTime currentDate = DateTime.Now;
            // Dividing days by 365 ignores leap days, so the age rises a few days before the
            // birthday. For example, 10,956 days gives 30. DOB.Value throws if the date of birth
            // is null.
            int age = currentDate.Subtract(GeneralDeclaration.currentPatientDetails.DOB.Value).Days / 365;
            if (age < 10)
                ageIndex = -1;
            else if (age <= 14)
                ageIndex = 0;
            else if (age <= 19)
                ageIndex = 1;
            else if (age <= 29)
                ageIndex = 2;
            else if (age <= 39)
                ageIndex = 3;
            else if (age <= 49)
                ageIndex = 4;
            else if (age <= 59)
                ageIndex = 5;
            else if (age <= 69)
                ageIndex = 6;
            else if (age <= 100)
                ageIndex = 7;
            else
                ageIndex = -1;
        }

        public static BodyFatValues GetBodyFatValue(decimal bf)
        {
            // A missing age band or a zero or negative reading is reported as None rather
            // than looked up.
            if (ageIndex < 0 || bf <= 0)
                return BodyFatValues.None;

            // Any gender code other than Male's is read from the woman table.
            if (GeneralDeclaration.currentPatientDetails.Gender == Convert.ToInt16(Gender.Male))
            {
                // Take a 30-year-old man (row 3: 14, 19, 24). A reading of 13.9 is Low, 19 is
                // Normal, 24 is High and 24.1 is VeryHigh.
                if (bf < _MAN[ageIndex, 0]) //i.e less than low 
                    return BodyFatValues.Low;
                else if (bf <= _MAN[ageIndex, 1]) //normal
                    return BodyFatValues.Normal;
                else if (bf <= _MAN[ageIndex, 2]) //borderline
                    return BodyFatValues.High;
                else
                    return BodyFatValues.VeryHigh;
            }
            else
            {
                // For a 25-year-old woman (row 2: 18, 23, 28), 17.9 is Low, 23 is Normal, 28 is
                // High and 28.5 is VeryHigh.
                if (bf < _WOMAN[ageIndex, 0]) //i.e less then low
                    return BodyFatValues.Low;
                else if (bf <= _WOMAN[ageIndex, 1]) //normal
                    return BodyFatValues.Normal;
                else if (bf <= _WOMAN[ageIndex, 2]) //borderline
                    return BodyFatValues.High;
                else
                    return BodyFatValues.VeryHigh;
            }
        }

        /// <summary>
        /// Returns null when there is no age band. Otherwise it maps each category to [upper,
        /// lower]. For a 30-year-old man this gives Low [14, 3], Normal [19, 14], High [24, 19] and
        /// VeryHigh [50, 24], with 3 and 50 as the outer chart limits.
        /// </summary>
        public static Dictionary<BodyFatValues, List<int>> GetBodyFatValues()
        {
            if (ageIndex < 0)
                return null;
            int low = 0;
            int normal =  0;
            int borderline = 0;
            Dictionary<BodyFatValues, List<int>> BodyFatRangeDictionary = new Dictionary<BodyFatValues, List<int>>();
            if (GeneralDeclaration.currentPatientDetails.Gender == Convert.ToInt16(Gender.Male))
            {
                low = _MAN[ageIndex, 0];
                normal = _MAN[ageIndex, 1];
                borderline = _MAN[ageIndex, 2];
            }
            else
            {
                low = _WOMAN[ageIndex, 0];
                normal = _WOMAN[ageIndex, 1];
                borderline = _WOMAN[ageIndex, 2];
            }

            BodyFatRangeDictionary.Add(BodyFatValues.Low, GetLowerAndUpperWeightValues(low, 3));
            BodyFatRangeDictionary.Add(BodyFatValues.Normal, GetLowerAndUpperWeightValues(normal, low));
            BodyFatRangeDictionary.Add(BodyFatValues.High, GetLowerAndUpperWeightValues(borderline, normal));
            BodyFatRangeDictionary.Add(BodyFatValues.VeryHigh, GetLowerAndUpperWeightValues(50, borderline));
            return BodyFatRangeDictionary;
        }
        
        /// <summary>
        /// The list holds the upper bound first and the lower bound second, the order the
        /// dictionaries above depend on.
        /// </summary>
        public static List<int> GetLowerAndUpperWeightValues(int upperValue, int lowerValue)
        {
            List<int> wb = new List<int>();
            wb.Add(upperValue);
            wb.Add(lowerValue);
            return wb;
        }
    }

    public static class WaterRules
    {
        /// <summary>
        /// Outer limits of the water chart. Only the range dictionary uses them, not the status
        /// check.
        /// </summary>
        private static decimal rangeStart = 25;
        private static decimal rangeEnd = 75;

        private static decimal Man_NormalStart = 50;
        private static decimal Man_NormalEnd = 65;

        private static decimal Woman_NormalStart = 45;
        private static decimal Woman_NormalEnd = 60;

        /// <summary>
        /// Replaces the shared dictionary first, so for a patient under 10 it is left empty. For a
        /// man it holds Bad [25, 50], Good [50, 65] and VeryGood [65, 75].
        /// </summary>
        public static void GetWaterRangeValues()
        {
            GeneralDeclaration.WaterRangeDictionary = new Dictionary<WaterRange, List<decimal>>();
            DateTime currentDate = DateTime.Now;
            int age = currentDate.Subtract(GeneralDeclaration.currentPatientDetails.DOB.Value).Days / 365;

            if (age < 10)
                return;

            decimal startValue;
            decimal endValue;

            if (GeneralDeclaration.currentPatientDetails.Gender == Convert.ToInt16(Gender.Male))
            {
                startValue = Man_NormalStart;
                endValue = Man_NormalEnd;
            }
            else
            {
                startValue = Woman_NormalStart;
                endValue = Woman_NormalEnd;
            }

            GeneralDeclaration.WaterRangeDictionary.Add(WaterRange.Bad, GetStartAndEndValues(rangeStart, startValue));
            GeneralDeclaration.WaterRangeDictionary.Add(WaterRange.Good, GetStartAndEndValues(startValue, endValue));
            GeneralDeclaration.WaterRangeDictionary.Add(WaterRange.VeryGood, GetStartAndEndValues(endValue, rangeEnd));
        }

        /// <summary>
        /// The start value comes first here, unlike the upper-first lists of the other rule
        /// classes.
        /// </summary>
        public static List<decimal> GetStartAndEndValues(decimal startValue, decimal endValue)
        {
            List<decimal> wb = new List<decimal>();
            wb.Add(startValue);
            wb.Add(endValue);
            return wb;
        }

        /// <summary>
        /// No age check is made. For a woman, 44.9 is Bad, 45 and 60 are Good, and 60.5 is
        /// VeryGood.
        /// </summary>
        public static WaterRange GetWaterRangeStatus(decimal waterPct)
        {

            if (GeneralDeclaration.currentPatientDetails.Gender == Convert.ToInt16(Gender.Male))
            {
                if (waterPct < Man_NormalStart) //i.e less than normal min range 
                    return WaterRange.Bad;
                else if (waterPct <= Man_NormalEnd) //within range
                    return WaterRange.Good;
                else //more than range
                    return WaterRange.VeryGood;
            }
            else
            {
                if (waterPct < Woman_NormalStart) //i.e less than normal min range 
                    return WaterRange.Bad;
                else if (waterPct <= Woman_NormalEnd) //within range
                    return WaterRange.Good;
                else //more than range
                    return WaterRange.VeryGood;
            }
        }
    }


    public static class BMIRules
    {
        /// <summary>
        /// Rows 0 to 9 cover ages up to 10 through 19 one year at a time, and row 10 covers 20 and
        /// over. The columns are BMI cut-offs between underweight, normal, overweight and obese.
        /// </summary>
        private static double[,] _Man = new double[,]
        {
            {13.7,   18.5,    21.4, 26.1},
            {14.1,   19.2,    22.5, 28.0},
            {14.5,   19.9,    23.6, 30.0},
            {14.9,   20.8,    24.8, 31.7},
            {15.5,   21.8,    25.9, 33.1},
            {16.0,   22.7,    27.0, 34.1},
            {16.5,   23.5,    27.9, 34.8},
            {16.9,   24.3,    28.6, 35.2},
            {17.3,   24.9,    29.2, 35.4},
            {17.6,   25.4,    29.7, 35.5},
            {18.5,   25.0,    30.0, 40} 
        };

        private static double[,] _Female = new double[,]
        { 
            {13.5,   19.0,    22.6, 28.4},
            {13.9,   19.9,    23.7, 30.2},
            {14.4,   20.8,    25.0, 31.9},
            {14.9,   21.8,    26.2, 33.4},
            {15.4,   22.7,    27.3, 34.7},
            {15.9,   23.5,    28.2, 35.5},
            {16.2,   24.1,    28.9, 36.1},
            {16.4,   24.5,    29.3, 36.3},
            {16.4,   24.8,    29.5, 36.3},
            {16.5,   25.0,    29.7, 36.2},
            {18.5,   25.0,    30.0, 40}
        };

        private static int ageIndex = 0;

        public static void SetAgeIndexValue()
        {
            DateTime currentDate = DateTime.Now;
            int age = currentDate.Subtract(GeneralDeclaration.currentPatientDetails.DOB.Value).Days / 365;
            // Every integer age, including a negative one from a future birth date, maps to a row
            // from 0 to 10, so GetBMIValues indexes without a range check.
            if (age <= 10)
                ageIndex = 0;
            else if (age <= 11)
                ageIndex = 1;
            else if (age <= 12)
                ageIndex = 2;
            else if (age <= 13)
                ageIndex = 3;
            else if (age <= 14)
                ageIndex = 4;
            else if (age <= 15)
                ageIndex = 5;
            else if (age <= 16)
                ageIndex = 6;
            else if (age <= 17)
                ageIndex = 7;
            else if (age <= 18)
                ageIndex = 8;
            else if (age <= 19)
                ageIndex = 9;
            else if (age >= 20)
                ageIndex = 10;
            else
                ageIndex = -1;
        }

        /// <summary>
        /// For a man aged 20 or more (row 10) it stores Underweight [18.5, 0], Normalweight [25,
        /// 18.5], Overweight [30, 25] and Obesity [60, 30]. The 60 is the top of the chart.
        /// </summary>
        public static void GetBMIValues()
        {
            SetAgeIndexValue();
            GeneralDeclaration.BMIRangeDictionary = new Dictionary<BMI, List<double>>();
            double belowMin;
            double normal;
            double overWgt;
            double obese;
            if (GeneralDeclaration.currentPatientDetails.Gender == Convert.ToInt16(Gender.Male))
            {
                belowMin = _Man[ageIndex, 0];
                normal = _Man[ageIndex, 1];
                overWgt = _Man[ageIndex, 2];
                obese = _Man[ageIndex, 3];
            }
            else
            {
                belowMin = _Female[ageIndex, 0];
                normal = _Female[ageIndex, 1];
                overWgt = _Female[ageIndex, 2];
                obese = _Female[ageIndex, 3];
            }

            GeneralDeclaration.BMIRangeDictionary.Add(BMI.Underweight, GetLowerAndUpperBMIValues(belowMin, 0));
            GeneralDeclaration.BMIRangeDictionary.Add(BMI.Normalweight, GetLowerAndUpperBMIValues(normal, belowMin));
            GeneralDeclaration.BMIRangeDictionary.Add(BMI.Overweight, GetLowerAndUpperBMIValues(overWgt, normal));
            GeneralDeclaration.BMIRangeDictionary.Add(BMI.Obesity, GetLowerAndUpperBMIValues(60, overWgt));
        }

        public static List<double> GetLowerAndUpperBMIValues(double upperValue, double lowerValue)
        {
            List<double> wb = new List<double>();
            wb.Add(upperValue);
            wb.Add(lowerValue);
            return wb;
        }
    }

    public static class MuscleRules
    {
        /// <summary>
        /// Rows use the same age bands as body fat (0 is 10-14 up to 7 is 70-100). The columns are
        /// the lowest Normal muscle percentage and the top of Normal.
        /// </summary>
        private static int[,] _MAN = new int[,]
        { 
            {       44,     57},
            {       43,     56},
            {       42,     54},
            {       41,     52},
            {       40,     50},
            {       39,     48},
            {       38,     47},
            {       37,     46}
        };

        private static int[,] _WOMAN = new int[,] 
        {
            {       36,     43},
            {       35,     41},
            {       34,     39 },
            {       33,     38},
            {       31,     36},
            {       29,     34},
            {       28,     33},
            {       27,     32}
        };

        /// <summary>
        /// Shared by GetMuscleRangeValues and GetMuscleStatus. SetAgeIndexValue must run first, or
        /// the 10-14 row is used.
        /// </summary>
        private static int ageIndex = 0;
        /// <summary>
        /// Outer chart limits for the Little and Good ranges.
        /// </summary>
        private static int startRange = 25;
        private static int endRange = 80;

        public static void SetAgeIndexValue()
        {
            DateTime currentDate = DateTime.Now;
            int age = currentDate.Subtract(GeneralDeclaration.currentPatientDetails.DOB.Value).Days / 365;
            if (age < 10)
                ageIndex = -1;
            else if (age <= 14)
                ageIndex = 0;
            else if (age <= 19)
                ageIndex = 1;
            else if (age <= 29)
                ageIndex = 2;
            else if (age <= 39)
                ageIndex = 3;
            else if (age <= 49)
                ageIndex = 4;
            else if (age <= 59)
                ageIndex = 5;
            else if (age <= 69)
                ageIndex = 6;
            else if (age <= 100)
                ageIndex = 7;
            else
                ageIndex = -1;
        }

        public static void GetMuscleRangeValues()
        {
            // The dictionary is replaced before the band check, so it is empty, not stale, when
            // the patient has no age band.
            GeneralDeclaration.MuscleRangeDictionary = new Dictionary<MuscleRange, List<int>>();
            if (ageIndex < 0)
                return;
            int low;
            int high;
            if (GeneralDeclaration.currentPatientDetails.Gender == Convert.ToInt16(Gender.Male))
            {
                low = _MAN[ageIndex, 0];
                high = _MAN[ageIndex, 1];
            }
            else
            {
                low = _WOMAN[ageIndex, 0];
                high = _WOMAN[ageIndex, 1];
            }

            // For a 35-year-old woman (row 3: 33, 38) this gives Little [33, 25], Normal [38, 33]
            // and Good [80, 38].
            GeneralDeclaration.MuscleRangeDictionary.Add(MuscleRange.Little, GetLowerAndUpperMuscleValues(low, startRange));
            GeneralDeclaration.MuscleRangeDictionary.Add(MuscleRange.Normal, GetLowerAndUpperMuscleValues(high, low));
            GeneralDeclaration.MuscleRangeDictionary.Add(MuscleRange.Good, GetLowerAndUpperMuscleValues(endRange, high));
        }

        public static List<int> GetLowerAndUpperMuscleValues(int upperValue, int lowerValue)
        {
            List<int> muscle = new List<int>();
            muscle.Add(upperValue);
            muscle.Add(lowerValue);
            return muscle;
        }

        public static MuscleRange GetMuscleStatus(decimal musclePer)
        {
            // With no age band or a zero or negative reading, the result is None.
            if (ageIndex < 0 || musclePer <= 0)
                return MuscleRange.None;

            if (GeneralDeclaration.currentPatientDetails.Gender == Convert.ToInt16(Gender.Male))
            {
                // For a 45-year-old man (row 4: 40, 50), 39.9 is Little, 50 is Normal and 50.1 is
                // Good.
                if (musclePer < _MAN[ageIndex, 0]) //i.e less than Low index range 
                    return MuscleRange.Little;
                else if (musclePer <= _MAN[ageIndex, 1]) //within range
                    return MuscleRange.Normal;
                else //more than range
                    return MuscleRange.Good;
            }
            else
            {
                if (musclePer < _WOMAN[ageIndex, 0]) //i.e less than Low index range 
                    return MuscleRange.Little;
                else if (musclePer <= _WOMAN[ageIndex, 1]) //within range
                    return MuscleRange.Normal;
                else //more than range
                    return MuscleRange.Good;
            }
        }
    }

    public static class WHRRules
    {
        /// <summary>
        /// Holds the gender cut-off chosen by the last GetWHRValue call.
        /// </summary>
        private static double val1;
        private static double rangeStart = 0;
        private static double rangeEnd = 10;
        private static double Man_Normal = 0.9;
        private static double Woman_Normal = 0.85;

        /// <summary>
        /// Age plays no part here. For a man the dictionary is Normal [0.9, 0] and High [10, 0.9],
        /// and for a woman the cut-off is 0.85.
        /// </summary>
        public static void GetWHRValue()
        {
            GeneralDeclaration.WHRRangeDictionary = new Dictionary<WHR, List<double>>();
            if (GeneralDeclaration.currentPatientDetails.Gender == Convert.ToInt16(Gender.Male))
                val1 = Man_Normal;
            else
                val1 = Woman_Normal;
            GeneralDeclaration.WHRRangeDictionary.Add(WHR.Normal, GetLowerAndUpperWHRValues(val1, rangeStart));
            GeneralDeclaration.WHRRangeDictionary.Add(WHR.High, GetLowerAndUpperWHRValues(rangeEnd, val1));
        }

        public static List<double> GetLowerAndUpperWHRValues(double upperValue, double lowerValue)
        {
            List<double> wb = new List<double>();
            wb.Add(upperValue);
            wb.Add(lowerValue);
            return wb;
        }
    }
}
