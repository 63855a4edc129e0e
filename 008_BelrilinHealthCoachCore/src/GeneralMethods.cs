/*
 * Converts between metric and imperial units for weight, length, distance and blood glucose. It
 * computes BMI, BMR, activity-adjusted energy and mean arterial pressure, and it turns a glucose
 * reading into an image path, a color or display text by comparing it with the current user's
 * target range. Many methods read shared state in GeneralDeclaration: the selected patient id,
 * that patient's cached glucose, duration and activity settings, culture objects and value limits.
 * GetSettingsAndDevicesForCurrentUser fills those per-patient caches from the all-users lists, so
 * it has to run for a patient before the target, reward, default-settings and activity aggregation
 * methods read them. GetASMeasurementsToInsert chains the activity helpers: it sums one day's
 * details, then derives the reward level and the distances in kilometres and miles. The BMI and
 * BMR calculators pass exceptions to HandleError, which logs and shows them, and then return 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Resources;
using System.Windows.Forms;
using Belrilin.HealthCoach.Core.Entity;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

namespace Belrilin.HealthCoach.Core
{
    /// <summary>
    /// Static class, so every member is shared across the process; HandleError and BindCombo are
    /// extension methods on Exception and int, and the other methods are called through the class
    /// name.
    /// </summary>
    public static class GeneralMethods
    {
        #region Variables

        /// <summary>
        /// Variables for save file name while export
        /// </summary>
        public static string strExportFileName = "Report";

        /// <summary>
        /// Factor to convert mmol/L to mg/dL [mgdL = (mmol * factor)].
        /// </summary>
        public static decimal sugerLevelFactor = Convert.ToDecimal(18.02);

        #endregion

        #region Methods

        #region Onload

        /// <summary>
        /// Static auto-property, so a single Patient value is shared by every caller in the
        /// process.
        /// </summary>
        public static Patient patientData { get; set; }

        #region GetMeasurementValues

        /// <summary>
        /// Method to get measurement list
        /// </summary>
        /// <returns>List<string></returns>
        public static List<String> GetMeasurementValues()
        {
            // Order is Imperial then Metric, and each item is the enum member name, so a list
            // bound to this shows and returns exactly those names.
            return new List<String>() { Enums.Unit.Imperial.ToString(), Enums.Unit.Metric.ToString() };
        }

        #endregion

        #region HandleError

        /// <summary>
        /// Logs the application error.
        /// Shows the error message to the user.
        /// </summary>
        /// <param name="ex">The exception.</param>
        public static void HandleError(this Exception ex)
        {
            // The error is written to the application log before anything is shown, so the log
            // entry exists even if showing the message throws or the user leaves it open.
            string path = GeneralDeclaration.applicationErrorLogFileName;
            HelperMethods.ApplicationErrorLog(path, ex);

            // The text shown is a fixed heading, then the exception message, then its stack trace,
            // each followed by a line break.
            string msg = "Error Encountered." + Environment.NewLine;
            msg = msg + ex.Message + Environment.NewLine;
            msg = msg + ex.StackTrace + Environment.NewLine;
            // The user is given the full text, stack trace included, so the same details that went
            // to the log also appear on screen.
            clsShowMsg.ShowErrorMsg(msg);
        }
        #endregion

        #region TimeFormat

        public static string TimeFormat()
        {
            string strFormat = string.Empty;
            // Is24Hours chooses between two custom .NET time formats: "HH:mm" renders five past
            // two in the afternoon as 14:05, while "hh:mm tt" renders it as 02:05 PM in a culture
            // whose PM designator is PM.
            if ((GeneralDeclaration.settings).Is24Hours)
                strFormat = "HH:mm";
            else
                strFormat = "hh:mm tt";
            return strFormat;
        }
        #endregion

        #endregion

        #region Common Methods

        #region BindCombo

        /// <summary>
        /// Method to fill the Accounts user wise.
        /// </summary>
        /// <returns></returns>
        public static List<UserDevices> BindCombo(this int Count, string ResourceValue, string deviceName = "")
        {
            // Count sets how many entries are produced, and ResourceValue is the label repeated
            // after each number; a Count of zero or less yields an empty list.
            List<UserDevices> lstUserDevices = new List<UserDevices>();

            // BM65 numbers its user slots from 0, so its entries run from 0 to Count-1, while
            // every other device runs from 1 to Count. With Count 2 and ResourceValue "User", BM65
            // gives "0. User" and "1. User", and other devices give "1. User" and "2. User".
            if (HelperMethods.CheckStringEquality(deviceName, Enums.Devices.BM65.ToString()))
            {
                for (int i = 0; i < Count; i++)
                {
                    UserDevices userDevice = new UserDevices();

                    // The number in the display text and UserOnDevice are set from the same i, so
                    // a selected entry maps straight back to its slot number.
                    userDevice.UserOnDeviceDisplayText = i.ToString() + ". " + ResourceValue;
                    userDevice.UserOnDevice = i;

                    lstUserDevices.Add(userDevice);
                }
            }
            else
            {
                for (int i = 1; i < Count + 1; i++)
                {
                    UserDevices userDevice = new UserDevices();

                    userDevice.UserOnDeviceDisplayText = i.ToString() + ". " + ResourceValue;
                    userDevice.UserOnDevice = i;

                    lstUserDevices.Add(userDevice);
                }
            }

            return lstUserDevices;
        }
        #endregion

        #region Calculate BMI and BMR

        #region CalculateBMIOnMetricMeasurement

        /// <summary>
        /// Calculates BMI on metric measurement. As per formula
        /// Weight (kg) / [height (m)]2
        /// </summary>
        /// <param name="weight">The weight.</param>
        /// <param name="height">The height.</param>
        /// <returns>return BMI</returns>
        public static decimal CalculateBMIOnMetricMeasurement(decimal? weight, int? height)
        {
            // Any exception in the body, such as a null weight reaching weight.Value, goes to the
            // catch below, which reports it and returns 0.
            try
            {
                decimal bmi = 0;

                // A zero weight or height short-circuits to 0 instead of dividing. A null does not
                // compare equal to 0, so null inputs go on to the else branch.
                if (weight == 0 || height == 0)
                {
                    bmi = 0;
                }
                else
                {
                    // Height arrives in centimetres and is divided by 100 to get metres before
                    // squaring. For example, 70 kg and 175 cm give 70 / 1.75² = 70 / 3.0625 =
                    // 22.857, rounded to 22.86.
                    double heightInMeter = Convert.ToDouble(height);
                    bmi = Math.Round(((decimal)weight.Value) / (Convert.ToDecimal(Math.Pow(heightInMeter / 100, 2))), 2);
                }

                return bmi;
            }
            catch (Exception ex)
            {
                // HandleError both logs the exception and shows it to the user, and the caller
                // still receives 0 as the BMI.
                HandleError(ex);
                return 0;
            }
        }

        #endregion

        #region CalculateBMIOnImperialMeasurement

        /// <summary>
        /// Calculates BMI on imperial measurement. As per formula 
        /// Weight (lb) x 703 / [height(inch)]2
        /// </summary>
        /// <param name="pound">The weight in pound.</param>
        /// <param name="feet">The height in feet.</param>
        /// <param name="inch">The remaining height in inches.</param>
        /// <returns>return BMI</returns>
        public static decimal CalculateBMIOnImperialMeasurement(decimal? pound, int? feet, int? inch)
        {
            try
            {
                decimal bmi = 0;

                // Feet are turned into inches and the remaining inches added; if either feet or
                // inch is null, the lifted int? arithmetic makes the total null.
                int? heightInFeetToInch = feet == null ? (int?)null : feet * 12;
                int? heightInInch = heightInFeetToInch + inch;

                double height = Convert.ToDouble(heightInInch);

                // A null pound does not equal 0, so it reaches pound.Value in the else branch,
                // throws, and ends in the catch, which reports the error and returns 0.
                if (pound == 0 || height == 0)
                {
                    bmi = 0;
                }
                else
                {
                    // Weight in pounds times 703, divided by height in inches squared. For
                    // example, 154 lb at 5 ft 9 in (69 in) gives 154 × 703 / 4761 = 108262 / 4761
                    // = 22.739, rounded to 22.74.
                    bmi = Math.Round((pound.Value * 703) / (Convert.ToDecimal(Math.Pow(height, 2))), 2);
                }

                return bmi;
            }
            catch (Exception ex)
            {
                HandleError(ex);
                return 0;
            }
        }

        #endregion

        #region CalculateBMROnImperialMeasurement

        /// <summary>
        /// Calculates BMR on imperial measurement.
        /// </summary>
        /// <param name="gender">The gender.</param>
        /// <param name="age">The age.</param>
        /// <param name="height">The height.</param>
        /// <param name="weight">The weight.</param>
        /// <returns></returns>
        public static int CalculateBMROnImperialMeasurement(Enums.Gender gender, int age, int height, double weight)
        {
            try
            {
                int bmr = 0;
                // The test compares the enum's name text, so only a value named exactly "Male"
                // takes the first formula; every other Gender value uses the second.
                if (gender.ToString().Equals("Male"))
                    bmr = Convert.ToInt32(Math.Round(66.473 + (13.751 * weight / 2.20462) + (5.0033 * height) - (6.755 * age), 0));
                else
                    bmr = Convert.ToInt32(Math.Round(655.0955 + (9.463 * weight / 2.20462) + (1.8496 * height) - (4.6756 * age), 0));

                return bmr;
            }
            catch (Exception ex)
            {
                HandleError(ex);
                return 0;
            }
        }
        #endregion

        #region CalculateBMROnMetricMeasurement

        /// <summary>
        /// Calculates BMR on metric measurement.
        /// </summary>
        /// <param name="gender">The gender.</param>
        /// <param name="age">The age.</param>
        /// <param name="height">The height.</param>
        /// <param name="weight">The weight.</param>
        /// <returns></returns>
        public static int CalculateBMROnMetricMeasurement(Enums.Gender gender, int age, int height, double weight)
        {
            try
            {
                int bmr = 0;
                // Male example with age 30, height 175 and weight 70: 66.473 + 962.57 + 875.5775 −
                // 202.65 = 1701.97, rounded to 1702.
                if (gender.ToString().Equals("Male"))
                    bmr = Convert.ToInt32(Math.Round(66.473 + (13.751 * weight) + (5.0033 * height) - (6.755 * age), 0));
                else
                    bmr = Convert.ToInt32(Math.Round(655.0955 + (9.463 * weight) + (1.8496 * height) - (4.6756 * age), 0));

                return bmr;
            }
            catch (Exception ex)
            {
                HandleError(ex);
                return 0;
            }
        }

        #endregion

        #region CalculateAMR

        /// <summary>
        /// Calculates the AMR.
        /// </summary>
        /// <param name="gender">The gender.</param>
        /// <param name="BMR">The BMR.</param>
        /// <param name="activityLevel">The activity level.</param>
        /// <returns></returns>
        public static int CalculateAMR(Enums.Gender gender, int BMR, int activityLevel)
        {
            // amr stays 0 for any activityLevel outside 1 to 5, so an unexpected level returns 0
            // rather than throwing.
            int amr = 0;

            // Uses the same "Male" name test as the BMR methods. Each level multiplies BMR by a
            // fixed factor, and Math.Round without a mode rounds an exact .5 to the even whole
            // number. For example, male level 2 with a BMR of 1702 gives 1702 × 1.40 = 2382.8,
            // rounded to 2383.
            if (gender.ToString().Equals("Male"))
            {
                if (activityLevel == 1)
                {
                    amr = Convert.ToInt32(Math.Round(BMR * 1.15, 0));
                }
                else if (activityLevel == 2)
                {
                    amr = Convert.ToInt32(Math.Round(BMR * 1.40, 0));
                }
                else if (activityLevel == 3)
                {
                    amr = Convert.ToInt32(Math.Round(BMR * 1.50, 0));
                }
                else if (activityLevel == 4)
                {
                    amr = Convert.ToInt32(Math.Round(BMR * 1.85, 0));
                }
                else if (activityLevel == 5)
                {
                    amr = Convert.ToInt32(Math.Round(BMR * 2.10, 0));
                }
            }
            else
            {
                // The other-gender factors equal the male ones at level 1 and are lower at levels
                // 2 to 5. For example, level 2 uses 1.35, so 1702 × 1.35 = 2297.7, rounded to
                // 2298.
                if (activityLevel == 1)
                {
                    amr = Convert.ToInt32(Math.Round(BMR * 1.15, 0));
                }
                else if (activityLevel == 2)
                {
                    amr = Convert.ToInt32(Math.Round(BMR * 1.35, 0));
                }
                else if (activityLevel == 3)
                {
                    amr = Convert.ToInt32(Math.Round(BMR * 1.45, 0));
                }
                else if (activityLevel == 4)
                {
                    amr = Convert.ToInt32(Math.Round(BMR * 1.70, 0));
                }
                else if (activityLevel == 5)
                {
                    amr = Convert.ToInt32(Math.Round(BMR * 2.0, 0));
                }
            }

            return amr;
        }

        #endregion


        #endregion

        #region Glucose Related
        /// <summary>
        /// Converts the sugar level mg/dl to mmol/l.
        /// </summary>
        /// <param name="mgdl">The mgdl.</param>
        /// <returns></returns>
        public static decimal ConvertMGDLtoMMOL(decimal mgdl)
        {
            // Rounded to one decimal, with no clamping, unlike the reverse conversion: 100 mg/dL /
            // 18.02 = 5.549, returned as 5.5 mmol/L.
            return Math.Round(Convert.ToDecimal(mgdl / sugerLevelFactor), 1);
        }

        /// <summary>
        /// Converts the sugar level mmol/l to mg/dl.
        /// </summary>
        /// <param name="mmol">The mmol.</param>
        /// <returns></returns>
        public static decimal ConvertMMOLtoMGDL(decimal mmol)
        {
            // Rounded to a whole mg/dL and then clamped. Anything above glucoseMgDlMaxValue
            // becomes that maximum, anything under 20 becomes glucoseMgDlMinValue, and values from
            // 20 up to the maximum pass through unchanged.
            decimal retVal = Math.Round(Convert.ToDecimal(mmol * sugerLevelFactor), 0);
            if (retVal > GeneralDeclaration.glucoseMgDlMaxValue)
                return GeneralDeclaration.glucoseMgDlMaxValue;
            else if (retVal < 20)
                return GeneralDeclaration.glucoseMgDlMinValue;
            else
                return retVal;
        }

        /// <summary>
        /// Gets the image based on the glucose settings and the current glucose level for the current user and the selected glucose unit
        /// </summary>
        /// <param name="SugarLevelForSettingsUnit">The sugar level in the given unit.</param>
        /// <param name="unit">The unit.</param>
        /// <returns></returns>
        public static string GetGlucoseTargetImage(decimal SugarLevelForSettingsUnit, string unit)
        {
            string imagePath = string.Empty;
            // The unit is matched, ignoring case, against the enum member names mg_dL and mmol_L,
            // not the display text mg/dL. Any other unit, including the display text, leaves the
            // path empty.
            if (unit.Equals(Enums.GlucoseUnit.mg_dL.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // The bands use the current user's mg/dL targets: above the end value is red,
                // start to end inclusive is green, and below the start is blue. With targets of 70
                // to 180, a reading of 180 is green and 181 is red.
                if (SugarLevelForSettingsUnit > Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl))
                    imagePath = "/Images\\round_red.png"; //above target range
                else if (SugarLevelForSettingsUnit >= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl) && SugarLevelForSettingsUnit <= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl))
                    imagePath = "/Images\\round_green.png"; //within target range
                else if (SugarLevelForSettingsUnit < Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl))
                    imagePath = "/Images\\round_blue.png"; //below target range
            }
            else if (unit.Equals(Enums.GlucoseUnit.mmol_L.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // The mmol branch uses the same three bands with the mmol targets, converted using
                // the user's machine culture. The reading must already be in mmol/L, because
                // nothing here converts between units.
                if (SugarLevelForSettingsUnit > Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol, GeneralDeclaration.UserMachineCultureInfo))
                    imagePath = "/Images\\round_red.png"; //above target range
                else if (SugarLevelForSettingsUnit >= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol, GeneralDeclaration.UserMachineCultureInfo) && SugarLevelForSettingsUnit <= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol, GeneralDeclaration.UserMachineCultureInfo))
                    imagePath = "/Images\\round_green.png"; //within target range
                else if (SugarLevelForSettingsUnit < Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol, GeneralDeclaration.UserMachineCultureInfo))
                    imagePath = "/Images\\round_blue.png"; //below target range
            }
            return imagePath;
        }

        /// <summary>
        /// Gets the display text color based on the glucose settings and the current glucose level for the current user and the selected glucose unit
        /// </summary>
        /// <param name="SugarLevelForSettingsUnit">The sugar level in the given unit.</param>
        /// <param name="unit">The unit.</param>
        /// <returns></returns>
        public static string GetGlucoseTargetColor(decimal SugarLevelForSettingsUnit, string unit)
        {
            string imagePath = string.Empty;
            // Uses the same unit matching and band edges as GetGlucoseTargetImage, so an image and
            // a color computed for the same reading fall in the same band; a below-range reading
            // is orange here, while its image is blue.
            if (unit.Equals(Enums.GlucoseUnit.mg_dL.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                if (SugarLevelForSettingsUnit > Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl))
                    imagePath = "#FF5555"; //red above target range
                else if (SugarLevelForSettingsUnit >= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl) && SugarLevelForSettingsUnit <= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl))
                    imagePath = "#55CA8A"; //green within target range
                else if (SugarLevelForSettingsUnit < Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl))
                    imagePath = "#FFA500"; //orange below target range
            }
            else if (unit.Equals(Enums.GlucoseUnit.mmol_L.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                if (SugarLevelForSettingsUnit > Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol, GeneralDeclaration.UserMachineCultureInfo))
                    imagePath = "#FF5555"; //red above target range
                else if (SugarLevelForSettingsUnit >= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol, GeneralDeclaration.UserMachineCultureInfo) && SugarLevelForSettingsUnit <= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol, GeneralDeclaration.UserMachineCultureInfo))
                    imagePath = "#55CA8A"; //green within target range
                else if (SugarLevelForSettingsUnit < Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol, GeneralDeclaration.UserMachineCultureInfo))
                    imagePath = "#FFA500"; //orange below target range
            }
            return imagePath;
        }

        /// <summary>
        /// Method to get the Glucose Settings unit for combo(Going to Settings page)
        /// </summary>
        public static List<Devices> BindGlucoseUnitCombo()
        {
            // Unit holds the enum member name that the glucose methods compare against, and
            // UnitDisplayText holds the text shown to the user.
            List<Devices> lstUnit = new List<Devices>();
            Devices glucoseDevices = new Devices();

            glucoseDevices.UnitDisplayText = "mg/dL";
            glucoseDevices.Unit = Enums.GlucoseUnit.mg_dL.ToString();
            lstUnit.Add(glucoseDevices);

            glucoseDevices = new Devices();
            glucoseDevices.UnitDisplayText = "mmol/L";
            glucoseDevices.Unit = Enums.GlucoseUnit.mmol_L.ToString();
            lstUnit.Add(glucoseDevices);

            // List order sets the order of the choices when bound: mg/dL first, then mmol/L.
            return lstUnit;
        }
        #region CreateDefaultGlucoseSettings

        /// <summary>
        /// Create Default glucose settings
        /// </summary>
        /// <returns>GlucoseSettings</returns>
        public static GlucoseSettings CreateDefaultGlucoseSettings()
        {
            GlucoseSettings GlucoseSettings = new GlucoseSettings();

            // With a patient selected, the method starts from GlucoseSettingForCurrentUser instead
            // of a blank object, so any field not assigned below keeps that object's value.
            if (GeneralDeclaration.currentSelectedPatientId > 0)
            {
                GlucoseSettings = GeneralDeclaration.GlucoseSettingForCurrentUser;
            }
            // The display unit resets to mg/dL, and the target ranges for both units are filled
            // from the GeneralDeclaration defaults, converted using the English culture info.
            GlucoseSettings.DisplayUnit = Enums.GlucoseUnit.mg_dL.ToString();
            GlucoseSettings.TargetStartValue_mgdl = Convert.ToDecimal(GeneralDeclaration.mgdlWithinTargetStart, GeneralDeclaration.englishCultureInfo);
            GlucoseSettings.TargetEndValue_mgdl = Convert.ToDecimal(GeneralDeclaration.mgdlWithinTargetEnd, GeneralDeclaration.englishCultureInfo);

            GlucoseSettings.TargetStartValue_mmol = Convert.ToDecimal(GeneralDeclaration.mmolWithinTargetStart, GeneralDeclaration.englishCultureInfo);
            GlucoseSettings.TargetEndValue_mmol = Convert.ToDecimal(GeneralDeclaration.mmolWithinTargetEnd, GeneralDeclaration.englishCultureInfo);

            // Revision is reset to 0 and IsDeleted to false, whichever path supplied the object.
            GlucoseSettings.Revision = 0;
            GlucoseSettings.IsDeleted = false;

            return GlucoseSettings;
        }
        #endregion
        #endregion

        #region Glucose & Blood Presure Related

        #region Common Related Methods

        #region CreateDefaultDeviceClassDurationForBloodPresure

        /// <summary>
        /// Create Default DeviceClassDuration For BP
        /// </summary>
        /// <returns>DeviceClassDurationSettings</returns>
        public static List<DeviceClassDurationSettings> CreateDefaultDeviceClassDurationForBloodPresure()
        {
            List<DeviceClassDurationSettings> lstDeviceDurationSettings = new List<DeviceClassDurationSettings>();
            DeviceClassDurationSettings deviceDurationSettings;

            // With a patient selected, the entries already in DurationSettingsForCurrentUser get
            // their times reset and are returned; otherwise four new blood pressure entries are
            // built.
            if (GeneralDeclaration.currentSelectedPatientId > 0)
            {
                // The loop never looks at DeviceClassId, so every entry in the current user's list
                // is added. Only entries whose Duration equals Morning, Daytime, Evening or Night,
                // ignoring case, get new times, and because they are changed in place, the cached
                // list holds the reset times too.
                foreach (DeviceClassDurationSettings duration in GeneralDeclaration.DurationSettingsForCurrentUser)
                {
                    if (duration.Duration.Equals(Enums.TimePeriod.Morning.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        // new DateTime() is the default date at midnight, so after Add only the
                        // time of day carries meaning; a morningStartTime of seven hours, for
                        // instance, becomes 07:00 on that default date.
                        duration.StartTime = new DateTime().Add(GeneralDeclaration.morningStartTime);
                        duration.EndTime = new DateTime().Add(GeneralDeclaration.morningEndTime);
                    }
                    if (duration.Duration.Equals(Enums.TimePeriod.Daytime.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        duration.StartTime = new DateTime().Add(GeneralDeclaration.dayTimeStartTime);
                        duration.EndTime = new DateTime().Add(GeneralDeclaration.dayTimeEndTime);
                    }
                    if (duration.Duration.Equals(Enums.TimePeriod.Evening.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        duration.StartTime = new DateTime().Add(GeneralDeclaration.eveningStartTime);
                        duration.EndTime = new DateTime().Add(GeneralDeclaration.eveningEndTime);
                    }
                    if (duration.Duration.Equals(Enums.TimePeriod.Night.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        duration.StartTime = new DateTime().Add(GeneralDeclaration.nightStartTime);
                        duration.EndTime = new DateTime().Add(GeneralDeclaration.nightEndTime);
                    }
                    lstDeviceDurationSettings.Add(duration);
                }
            }
            else
            {
                //Morning
                deviceDurationSettings = new DeviceClassDurationSettings();
                // DeviceClassId is the numeric value of the BloodPressure enum member, and
                // Duration holds the member name that the selected-patient branch matches against.
                deviceDurationSettings.DeviceClassId = Convert.ToInt32(Enums.DeviceClassName.BloodPressure);
                deviceDurationSettings.Duration = Enums.TimePeriod.Morning.ToString();
                deviceDurationSettings.StartTime = new DateTime().Add(GeneralDeclaration.morningStartTime);
                deviceDurationSettings.EndTime = new DateTime().Add(GeneralDeclaration.morningEndTime);
                lstDeviceDurationSettings.Add(deviceDurationSettings);

                // Each block needs its own instance because the list stores object references;
                // reusing one object would leave four references to a single entry holding the
                // Night times.
                deviceDurationSettings = new DeviceClassDurationSettings();
                deviceDurationSettings.DeviceClassId = Convert.ToInt32(Enums.DeviceClassName.BloodPressure);
                deviceDurationSettings.Duration = Enums.TimePeriod.Daytime.ToString();
                deviceDurationSettings.StartTime = new DateTime().Add(GeneralDeclaration.dayTimeStartTime);
                deviceDurationSettings.EndTime = new DateTime().Add(GeneralDeclaration.dayTimeEndTime);
                lstDeviceDurationSettings.Add(deviceDurationSettings);

                deviceDurationSettings = new DeviceClassDurationSettings();
                deviceDurationSettings.DeviceClassId = Convert.ToInt32(Enums.DeviceClassName.BloodPressure);
                deviceDurationSettings.Duration = Enums.TimePeriod.Evening.ToString();
                deviceDurationSettings.StartTime = new DateTime().Add(GeneralDeclaration.eveningStartTime);
                deviceDurationSettings.EndTime = new DateTime().Add(GeneralDeclaration.eveningEndTime);
                lstDeviceDurationSettings.Add(deviceDurationSettings);

                deviceDurationSettings = new DeviceClassDurationSettings();
                deviceDurationSettings.DeviceClassId = Convert.ToInt32(Enums.DeviceClassName.BloodPressure);
                deviceDurationSettings.Duration = Enums.TimePeriod.Night.ToString();
                deviceDurationSettings.StartTime = new DateTime().Add(GeneralDeclaration.nightStartTime);
                deviceDurationSettings.EndTime = new DateTime().Add(GeneralDeclaration.nightEndTime);
                lstDeviceDurationSettings.Add(deviceDurationSettings);
            }
            // When built fresh, the list has four entries in the order Morning, Daytime, Evening,
            // Night; for a selected patient, the count and order follow the cached list.
            return lstDeviceDurationSettings;
        }
        #endregion

        #region CreateDefaultDeviceClassDurationForGlucose

        /// <summary>
        /// Create Default DeviceClassDuration For Glucose
        /// </summary>
        /// <returns>DeviceClassDurationSettings</returns>
        public static List<DeviceClassDurationSettings> CreateDefaultDeviceClassDurationForGlucose()
        {
            List<DeviceClassDurationSettings> lstDeviceDurationSettings = new List<DeviceClassDurationSettings>();
            DeviceClassDurationSettings deviceDurationSettings;

            if (GeneralDeclaration.currentSelectedPatientId > 0)
            {
                // As in the blood pressure version, every entry for the current user is returned
                // whatever its device class. Only entries named Breakfast, Lunch, Dinner or
                // Bedtime, ignoring case, are reset, and because they are changed in place, the
                // cached list changes as well.
                foreach (DeviceClassDurationSettings duration in GeneralDeclaration.DurationSettingsForCurrentUser)
                {
                    if (duration.Duration.Equals(Enums.SettingsGlucoseTimeBlocks.Breakfast.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Each meal entry runs from the PreXStartTime default to the PostXEndTime
                        // default, so a single entry per meal covers both the pre-meal and
                        // post-meal periods.
                        duration.StartTime = new DateTime().Add(GeneralDeclaration.PreBreakfastStartTime);
                        duration.EndTime = new DateTime().Add(GeneralDeclaration.PostBreakfastEndTime);
                    }
                    if (duration.Duration.Equals(Enums.SettingsGlucoseTimeBlocks.Lunch.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        duration.StartTime = new DateTime().Add(GeneralDeclaration.PreLunchStartTime);
                        duration.EndTime = new DateTime().Add(GeneralDeclaration.PostLunchEndTime);
                    }
                    if (duration.Duration.Equals(Enums.SettingsGlucoseTimeBlocks.Dinner.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        duration.StartTime = new DateTime().Add(GeneralDeclaration.PreDinnerStartTime);
                        duration.EndTime = new DateTime().Add(GeneralDeclaration.PostDinnerEndTime);
                    }
                    if (duration.Duration.Equals(Enums.SettingsGlucoseTimeBlocks.Bedtime.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        duration.StartTime = new DateTime().Add(GeneralDeclaration.BedTimeStartTime);
                        duration.EndTime = new DateTime().Add(GeneralDeclaration.BedTimeEndTime);
                    }
                    lstDeviceDurationSettings.Add(duration);
                }
            }
            else
            {
                deviceDurationSettings = new DeviceClassDurationSettings();
                // Builds four new Glucose entries in the order Breakfast, Lunch, Dinner, Bedtime;
                // DeviceClassId is the numeric value of the Glucose enum member.
                deviceDurationSettings.DeviceClassId = Convert.ToInt32(Enums.DeviceClassName.Glucose);
                deviceDurationSettings.Duration = Enums.SettingsGlucoseTimeBlocks.Breakfast.ToString();
                deviceDurationSettings.StartTime = new DateTime().Add(GeneralDeclaration.PreBreakfastStartTime);
                deviceDurationSettings.EndTime = new DateTime().Add(GeneralDeclaration.PostBreakfastEndTime);
                lstDeviceDurationSettings.Add(deviceDurationSettings);

                deviceDurationSettings = new DeviceClassDurationSettings();
                deviceDurationSettings.DeviceClassId = Convert.ToInt32(Enums.DeviceClassName.Glucose);
                deviceDurationSettings.Duration = Enums.SettingsGlucoseTimeBlocks.Lunch.ToString();
                deviceDurationSettings.StartTime = new DateTime().Add(GeneralDeclaration.PreLunchStartTime);
                deviceDurationSettings.EndTime = new DateTime().Add(GeneralDeclaration.PostLunchEndTime);
                lstDeviceDurationSettings.Add(deviceDurationSettings);

                deviceDurationSettings = new DeviceClassDurationSettings();
                deviceDurationSettings.DeviceClassId = Convert.ToInt32(Enums.DeviceClassName.Glucose);
                deviceDurationSettings.Duration = Enums.SettingsGlucoseTimeBlocks.Dinner.ToString();
                deviceDurationSettings.StartTime = new DateTime().Add(GeneralDeclaration.PreDinnerStartTime);
                deviceDurationSettings.EndTime = new DateTime().Add(GeneralDeclaration.PostDinnerEndTime);
                lstDeviceDurationSettings.Add(deviceDurationSettings);

                deviceDurationSettings = new DeviceClassDurationSettings();
                deviceDurationSettings.DeviceClassId = Convert.ToInt32(Enums.DeviceClassName.Glucose);
                deviceDurationSettings.Duration = Enums.SettingsGlucoseTimeBlocks.Bedtime.ToString();
                deviceDurationSettings.StartTime = new DateTime().Add(GeneralDeclaration.BedTimeStartTime);
                deviceDurationSettings.EndTime = new DateTime().Add(GeneralDeclaration.BedTimeEndTime);
                lstDeviceDurationSettings.Add(deviceDurationSettings);
            }
            return lstDeviceDurationSettings;
        }
        #endregion

        #region CalculateMADValue

        /// <summary>
        /// Calculates the mean arterial pressure (MAD) value.
        /// </summary>
        /// <param name="systolic">The systolic.</param>
        /// <param name="diastolic">The diastolic.</param>
        /// <returns></returns>
        /// <remarks>Formula is: MAD = diastolic + (systolic - diastolic) / 3</remarks>
        public static int? CalculateMADValue(int systolic, int diastolic)
        {
            int? mad = 0;
            try
            {
                // The one-third step is rounded away from zero. For example, systolic 120 and
                // diastolic 80 give 80 + 40/3 = 93.33, so 93, while 121 and 80 give 93.67, so 94.
                mad = (int)Math.Round(Convert.ToDouble(diastolic + 0.3333333333333333 * (systolic - diastolic)), MidpointRounding.AwayFromZero);
            }
            catch
            {
                mad = (int)Math.Round(Convert.ToDouble(diastolic + 0.3333333333333333 * (systolic - diastolic + 1)), MidpointRounding.AwayFromZero);
            }
            return mad;
        }
        #endregion

        #region ConvertPoundToKg

        /// <summary>
        /// Converts Weight in Pound to Kg.
        /// </summary>
        /// <param name="pound">The weight in pound.</param>
        /// <returns>Weigth in Kg</returns>
        public static Double ConvertPoundToKg(double pound, bool IsWeight = true)
        {
            Double retValue = 0;
            // Zero returns 0 without clamping. Any other input, negatives included, is converted
            // and then clamped, so −10 lb comes out as 5 kg.
            if (pound != 0)
            {
                retValue = Convert.ToDouble(pound / 2.20462);
                // IsWeight true clamps to 5–200 kg, and false clamps to the narrower 1.5–21.1
                // range. For example, 154 lb / 2.20462 = 69.85 kg, which is left unchanged, while
                // 500 lb gives 226.8, which is clamped to 200.
                if (IsWeight)
                {
                    if (retValue > 200)
                        retValue = 200;

                    if (retValue < 5)
                        retValue = 5;
                }
                else
                {
                    if (retValue > 21.1)
                        retValue = 21.1;

                    if (retValue < 1.5)
                        retValue = 1.5;
                }
            }

            return retValue;
        }
        #endregion

        #region ConvertKgToPound

        /// <summary>
        /// Converts Weight in Kg to Pound
        /// </summary>
        /// <param name="Kg">The weight in kg.</param>
        /// <returns>Weigth in Pound</returns>
        public static Double ConvertKgToPound(double Kg, bool IsWeight = true)
        {
            Double retValue = 0;
            // Mirrors ConvertPoundToKg: zero returns 0, and otherwise kg × 2.20462 is clamped to
            // 11–441 lb, or to 3.3–46.5 when IsWeight is false. For example, 70 kg gives 154.32
            // lb, and 250 kg gives 551.16, which is clamped to 441.
            if (Kg != 0)
            {
                retValue = Convert.ToDouble(Kg * 2.20462);
                if (IsWeight)
                {
                    if (retValue > 441)
                        retValue = 441;

                    if (retValue < 11)
                        retValue = 11;
                }
                else
                {
                    if (retValue > 46.5)
                        retValue = 46.5;

                    if (retValue < 3.3)
                        retValue = 3.3;
                }
            }

            return retValue;
        }
        #endregion

        #region CheckForValidHeightAndDOB

        /// <summary>
        /// Check for valid height and age for the user.
        /// </summary>
        /// <returns></returns>
        public static bool CheckForValidHeightAndAge()
        {
            // True only when the current patient has a height above 0 cm and a date of birth set;
            // the date's value itself is not examined.
            if (GeneralDeclaration.currentPatientDetails.HeightCm.HasValue && GeneralDeclaration.currentPatientDetails.HeightCm.Value > 0 && GeneralDeclaration.currentPatientDetails.DOB.HasValue)
                return true;
            return false;
        }
        #endregion


        #endregion

        #region GetValue For Sugar and Blood Presure

        #region GetSugarLevelDisplayValue

        /// <summary>
        ///Gets the sugar level display value.
        /// </summary>
        /// <param name="sugarLevel">The sugar level.</param>
        /// <param name="unit">The unit.</param>
        /// <returns></returns>
        public static string GetSugarLevelDisplayValue(decimal? sugarLevel, string unit = "")
        {
            decimal maxValue = new decimal(0);
            decimal minValue = new decimal(0);
            string strNumberFormat = string.Empty;

            // An empty unit falls back to the current user's display unit. Unlike the target image
            // and color methods, unit names here are compared case-sensitively.
            if (unit.Equals(string.Empty))
                unit = GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit;

            if (unit.Equals(Enums.GlucoseUnit.mg_dL.ToString()))
            {
                // mg/dL readings are formatted as whole numbers with group separators (N0), and
                // mmol/L readings with one decimal (N1); each unit has its own high and low
                // limits.
                strNumberFormat = "N0";
                maxValue = GeneralDeclaration.glucoseMgDlMaxValue;
                minValue = GeneralDeclaration.glucoseMgDlMinValue;
            }
            else if (unit.Equals(Enums.GlucoseUnit.mmol_L.ToString()))
            {
                strNumberFormat = "N1";
                maxValue = GeneralDeclaration.glucoseMmolMaxValue;
                minValue = GeneralDeclaration.glucoseMmolMinValue;
            }

            string retVal = string.Empty;

            // The limits are inclusive: a reading equal to the maximum returns the high text, and
            // one equal to the minimum returns the low text. Only values strictly between them are
            // formatted, so with N1 in an English culture, 5.54 shows as 5.5. A null reading
            // returns an empty string.
            if (sugarLevel.HasValue && sugarLevel.Value >= maxValue)
                return GeneralDeclaration.GlucoseSugarLevelHigh;
            else if (sugarLevel.HasValue && sugarLevel.Value <= minValue)
                return GeneralDeclaration.GlucoseSugarLevelLow;
            else
                return sugarLevel.HasValue ? sugarLevel.Value.ToString(strNumberFormat, GeneralDeclaration.CurrentAppCultureInfo) : string.Empty;
        }
        #endregion

        #endregion

        #region PatientMeasurements

        /// <summary>
        /// Method to get all settings and devices of current user before going to GlucoseandBloodPresureReadings page
        /// Will take only the required Glucose settings, devices and duration settings of currently selected user and save in memory.
        /// To avoid fetching it while saving measurement data of currently selected user
        /// </summary>
        /// <param name="patientId">The patient id.</param>
        public static void GetSettingsAndDevicesForCurrentUser(int patientId)
        {
            GeneralDeclaration.GlucoseSettingForCurrentUser = new GlucoseSettings();
            // Each cache is replaced by the matching rows of its all-users list. FirstOrDefault
            // leaves the glucose and activity settings null when the patient has no row, while the
            // two ToList calls give empty lists.
            GeneralDeclaration.GlucoseSettingForCurrentUser = GeneralDeclaration.GlucoseSettingsForAllUsers.Where(d => d.PatientId == patientId).FirstOrDefault();

            GeneralDeclaration.DurationSettingsForCurrentUser = new List<DeviceClassDurationSettings>();
            GeneralDeclaration.DurationSettingsForCurrentUser = GeneralDeclaration.DurationSettingsForAllUsers.Where(d => d.PatientId == patientId).ToList<DeviceClassDurationSettings>();

            GeneralDeclaration.UserDevicesForCurrentUser = new List<UserDevices>();
            GeneralDeclaration.UserDevicesForCurrentUser = GeneralDeclaration.AllUserDevices.Where(d => d.PatientId == patientId).ToList<UserDevices>();

            GeneralDeclaration.ASSettingForCurrentUser = new ASSettings();
            // GetSmileRewadBasedOnTotalStepsWalked, CreateDefaultASSettings and
            // GetASMeasurementsToInsert read this object, so this method has to run for the
            // patient before they are called.
            GeneralDeclaration.ASSettingForCurrentUser = GeneralDeclaration.ASSettingsForAllUsers.Where(d => d.PatientID == patientId).FirstOrDefault();
        }

        #region GetCommentWithMedication

        /// <summary>
        /// Gets the comment with medication
        /// </summary>
        /// <param name="measurementId">The measurement id.</param>
        /// <param name="comment">The comment.</param>
        /// <returns></returns>
        public static string GetCommentWithMedication(int measurementId, string comment)
        {
            string retComment = string.Empty;

            // Medication names are attached only when the user level is Advanced, matched ignoring
            // case; any other level returns the comment as it was given.
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                List<string> medicationList = new List<string>();
                // The selected device class decides which measurement id field of the medication
                // references is matched. A class other than these four leaves the list empty, so
                // only the comment is returned.
                if (GeneralDeclaration.CurrentSelectedDeviceClassName == Enums.DeviceClassName.BloodPressure)
                {
                    medicationList = GeneralDeclaration.measurementMedicationRefForCurrentUser.Where(t => t.BPMeasurementId == measurementId).Select(t => t.MedicationName).ToList();
                }
                else if (GeneralDeclaration.CurrentSelectedDeviceClassName == Enums.DeviceClassName.Scale)
                {
                    medicationList = GeneralDeclaration.measurementMedicationRefForCurrentUser.Where(t => t.ScaleMeasurementId == measurementId).Select(t => t.MedicationName).ToList();
                }
                else if (GeneralDeclaration.CurrentSelectedDeviceClassName == Enums.DeviceClassName.Glucose)
                {
                    medicationList = GeneralDeclaration.measurementMedicationRefForCurrentUser.Where(t => t.GlucoseMeasurementId == measurementId).Select(t => t.MedicationName).ToList();
                }
                else if (GeneralDeclaration.CurrentSelectedDeviceClassName == Enums.DeviceClassName.ActivitySensor)
                {
                    medicationList = GeneralDeclaration.measurementMedicationRefForCurrentUser.Where(t => t.ASMeasurementDetailId == measurementId).Select(t => t.MedicationName).ToList();
                }
                if (medicationList != null && medicationList.Any())
                {
                    // Names are joined with "; ", and when a comment exists, " / " separates them
                    // from it. For example, medications A and B with the comment "after run" give
                    // "A; B / after run", and with an empty comment they give just "A; B".
                    foreach (var medication in medicationList)
                    {
                        if (!string.IsNullOrEmpty(retComment))
                            retComment += "; ";
                        retComment = retComment + medication;
                    }
                    if (!string.IsNullOrEmpty(comment))
                        retComment += " / ";
                }
                retComment += comment;
            }
            else
            {
                retComment = comment;
            }

            return retComment;
        }
        #endregion

        #endregion

        #endregion

        #region Activity Sensor Related

        #region GetSmileRewadBasedOnTotalStepsWalked

        /// <summary>
        /// Gets the smile rewad based on total steps walked.
        /// </summary>
        /// <param name="totalSteps">The total steps.</param>
        /// <returns></returns>
        public static Enums.SmileReward GetSmileRewadBasedOnTotalStepsWalked(int totalSteps)
        {
            // Integer division splits the goal into thirds, and GoalSteps must have a value. A
            // goal of 10000 gives 3333, so under 3333 steps is Level0, 3333–6666 is Level1,
            // 6667–9999 is Level2, and 10000 or more is Level3.
            int goalSteps = GeneralDeclaration.ASSettingForCurrentUser.GoalSteps.Value / 3;
            Enums.SmileReward retValue = Enums.SmileReward.Level0;

            if (totalSteps < goalSteps)
                retValue = Enums.SmileReward.Level0;
            else if (totalSteps >= goalSteps && totalSteps <= goalSteps * 2)
                retValue = Enums.SmileReward.Level1;
            else if (totalSteps > (goalSteps * 2) && totalSteps <= (goalSteps * 3))
                retValue = Enums.SmileReward.Level2;
            else if (totalSteps > (goalSteps * 3))
                retValue = Enums.SmileReward.Level3;

            return retValue;
        }

        #endregion

        #region GetDistanceBasedOnStepsWalked

        /// <summary>
        /// Gets the distance based on steps walked.
        /// </summary>
        /// <param name="Steps">The Steps.</param>
        /// <returns></returns>
        public static decimal GetDistanceBasedOnStepsWalked(int Steps, int stride)
        {
            decimal distanceKM = new decimal(0);
            decimal totalStride = new decimal(0);
            // Stride arrives in centimetres and becomes metres, so steps × metres gives metres;
            // dividing by 1000 gives kilometres, rounded to one decimal away from zero. For
            // example, 7500 steps at 65 cm give 4875 m, so 4.9 km. Zero steps or a zero stride
            // give 0.
            if (Steps != 0)
            {
                if (stride != 0)
                {
                    totalStride = (Convert.ToDecimal(stride) / 100);
                }
                distanceKM = Convert.ToDecimal((Steps * totalStride)) / 1000;
                distanceKM = Math.Round(distanceKM, 1, MidpointRounding.AwayFromZero);
            }
            return distanceKM;
        }
        #endregion

        #region CreateDefaultASSettings

        /// <summary>
        /// Create Default ASSettings
        /// </summary>
        /// <returns>ASSettings</returns>
        public static ASSettings CreateDefaultASSettings()
        {
            ASSettings aSSettings = new ASSettings();

            // With a patient selected, the current user's activity settings are the starting
            // point, so fields not set below keep their values from that object.
            if (GeneralDeclaration.currentSelectedPatientId > 0)
                aSSettings = GeneralDeclaration.ASSettingForCurrentUser;

            // The goal and both strides come from the GeneralDeclaration defaults. Each stride's
            // feet and inches are derived from its centimetre value, so the metric and imperial
            // fields describe the same length.
            aSSettings.GoalSteps = GeneralDeclaration.TargetSteps;
            aSSettings.StrideWalkCM = GeneralDeclaration.WalkStride;
            // Index 0 of the returned list holds feet and index 1 holds inches.
            List<int> lstFeetAndInch = ConvertCentimetersToFeetAndInches(GeneralDeclaration.WalkStride);
            aSSettings.StrideWalkFt = lstFeetAndInch[0];
            aSSettings.StrideWalkInch = lstFeetAndInch[1];
            aSSettings.StrideRunCM = GeneralDeclaration.RunStride;
            lstFeetAndInch = ConvertCentimetersToFeetAndInches(GeneralDeclaration.RunStride);
            aSSettings.StrideRunFt = lstFeetAndInch[0];
            aSSettings.StrideRunInch = lstFeetAndInch[1];
            aSSettings.Revision = 0;
            aSSettings.IsDeleted = false;

            return aSSettings;
        }
        #endregion

        #region ConvertCentimetersToFeetAndInches

        /// <summary>
        /// Converts the Centimeters to feet and inches.
        /// </summary>
        /// <param name="cms">The length in centimeters.</param>
        /// <returns></returns>
        public static List<int> ConvertCentimetersToFeetAndInches(int cms)
        {
            List<int> retValue = new List<int>();

            // Centimetres are first rounded to whole inches, then split. For example, 70 cm ×
            // 0.3937008 = 27.56, rounded to 28 in, which gives 2 ft 4 in. The list always has two
            // items, feet then inches, and zero gives 0 and 0.
            if (cms != 0)
            {
                retValue.Add(Convert.ToInt32(Math.Round(cms * 0.3937008, 0)) / 12);
                retValue.Add(Convert.ToInt32(Math.Round(cms * 0.3937008, 0)) % 12);
            }
            else
            {
                retValue.Add(0);
                retValue.Add(0);
            }

            return retValue;
        }
        #endregion

        #region  ConvertFeetAndInchesToCentimeters

        /// <summary>
        /// Converts the feet and inches to Centimeters.
        /// </summary>
        /// <param name="feet">The length in feet.</param>
        /// <param name="inches">The remaining length in inches.</param>
        /// <returns></returns>
        public static int ConvertFeetAndInchesToCentimeters(int feet, int inches)
        {
            int retValue = 0;
            // Feet are folded into inches before converting, and the result is rounded to whole
            // centimetres. For example, 5 ft 9 in is 69 in × 2.54 = 175.26, so 175, which converts
            // back to 5 ft 9 in. With feet of 0 the inches alone are used, and if both are zero
            // the result is 0.
            if (feet != 0)
            {
                inches = inches + feet * 12;
                retValue = Convert.ToInt32(Math.Round(inches * 2.54, 0));
                return retValue;
            }
            else if (inches != 0)
            {
                retValue = Convert.ToInt32(Math.Round(inches * 2.54, 0));
                return retValue;
            }
            else
            {
                return 0;
            }
        }

        #endregion

        #region GetASMeasurementsToInsert

        /// <summary>
        /// Method to get ASMeasurements to Insert into the database.
        /// </summary>
        /// <remarks> 
        /// All the necessary calculations will be done and returned to insert into the database.
        /// This is to be done as the measurement are recieved in bulk, and can be multiple dates.
        /// </remarks>
        /// <param name="asMeasurementDetails">The as measurement details.</param>
        /// <returns></returns>
        public static ASMeasurements GetASMeasurementsToInsert(List<ASMeasurementDetails> asMeasurementDetails, DateTime measuremetDate)
        {
            // A new record is filled from the day's totals and the current user's activity
            // settings; the input list is only read.
            ASMeasurements aSMeasurements = new ASMeasurements();

            // Only details whose MeasurementDate equals the given date exactly, time included, are
            // kept, and the four counters of the single resulting group are summed. Each counter
            // must have a value, because .Value is read on every matching detail.
            var result = asMeasurementDetails.Where(data => data.MeasurementDate == measuremetDate)
                                    .GroupBy(data => new { data.MeasurementDate })
                                    .Select(total => new ASMeasurements
                                    {
                                        TotalStepsWalked = total.Sum(t => t.StepWalked.Value),
                                        TotalStepsRun = total.Sum(t => t.StepRun.Value),
                                        TotalIntensiveDuration = total.Sum(t => t.IntensiveDuration.Value),
                                        TotalNormalDuration = total.Sum(t => t.NormalDuration.Value)
                                    }).FirstOrDefault();

            // result is used without a null check, so at least one detail must carry
            // measuremetDate. Total steps add run and walked steps, and total duration adds normal
            // and intensive durations.
            int totalSteps = result.TotalStepsRun.Value + result.TotalStepsWalked.Value;
            int totalDuration = result.TotalNormalDuration.Value + result.TotalIntensiveDuration.Value;

            // The reward level compares walked plus run steps with the current user's goal and is
            // stored as the enum's integer value.
            aSMeasurements.SmileLevel = Convert.ToInt32(GetSmileRewadBasedOnTotalStepsWalked(totalSteps));
            aSMeasurements.TotalSteps = totalSteps;
            aSMeasurements.TotalStepsRun = result.TotalStepsRun;
            aSMeasurements.TotalStepsWalked = result.TotalStepsWalked;
            aSMeasurements.TotalDuration = totalDuration;
            aSMeasurements.TotalIntensiveDuration = result.TotalIntensiveDuration;
            aSMeasurements.TotalNormalDuration = result.TotalNormalDuration;
            // ASMeasurementId and PatientID come from the first item of the whole input list, not
            // from the items filtered by date.
            aSMeasurements.ASMeasurementId = asMeasurementDetails.FirstOrDefault().ASMeasurementId;
            aSMeasurements.PatientID = asMeasurementDetails.FirstOrDefault().PatientID;
            //getting Normal distance
            aSMeasurements.TotalNormalDistanceKm = GetDistanceBasedOnStepsWalked(result.TotalStepsWalked.Value, GeneralDeclaration.ASSettingForCurrentUser.StrideWalkCM.Value);
            //getting Running distance
            aSMeasurements.TotalIntensiveDistanceKm = GetDistanceBasedOnStepsWalked(result.TotalStepsRun.Value, GeneralDeclaration.ASSettingForCurrentUser.StrideRunCM.Value);
            //getting total distance
            aSMeasurements.TotalDistanceKm = aSMeasurements.TotalNormalDistanceKm + aSMeasurements.TotalIntensiveDistanceKm;

            // Miles are converted from the already rounded km values and are not rounded
            // themselves. For example, 4.9 km gives 3.0447188408 miles, and the total km is the
            // sum of the two rounded parts.
            aSMeasurements.TotalNormalDistanceMile = ConvertKmToMiles(Convert.ToDecimal(aSMeasurements.TotalNormalDistanceKm));
            aSMeasurements.TotalIntensiveDistanceMile = ConvertKmToMiles(Convert.ToDecimal(aSMeasurements.TotalIntensiveDistanceKm));
            aSMeasurements.TotalDistanceMile = ConvertKmToMiles(Convert.ToDecimal(aSMeasurements.TotalDistanceKm));
            // The same strides used for the distances above are copied onto the record.
            aSMeasurements.StrideWalkCm = GeneralDeclaration.ASSettingForCurrentUser.StrideWalkCM.Value;
            aSMeasurements.StrideRunCm = GeneralDeclaration.ASSettingForCurrentUser.StrideRunCM.Value;

            aSMeasurements.MeasurementDate = measuremetDate;

            // This method always saves the energy and fat fields as 0.
            aSMeasurements.DailyKKcal = 0;
            aSMeasurements.FatBurntGram = 0;
            aSMeasurements.FatBurntOunce = 0;

            return aSMeasurements;
        }
        #endregion

        #region ConvertKmToMiles

        /// <summary>
        /// Converts the kilo meters to miles.
        /// </summary>
        /// <param name="Km">The kilometer.</param>
        /// <returns></returns>
        public static decimal ConvertKmToMiles(decimal Km)
        {
            decimal retValue = 0;
            // No rounding is applied: 5 km gives 5 × 0.621371192 = 3.10685596 miles, and zero
            // short-circuits to 0.
            if (Km != 0)
            {
                retValue = Km * Convert.ToDecimal(0.621371192);
            }
            return retValue;
        }
        #endregion

        #region ConvertMilesToKm

        /// <summary>
        /// Converts the miles to kilo meters.
        /// </summary>
        /// <param name="Miles">The miles.</param>
        /// <returns></returns>
        public static decimal ConvertMilesToKm(decimal Miles)
        {
            decimal retValue = 0;
            if (Miles != 0)
            {
                // No rounding is applied: 3 miles give 3 × 1.609344 = 4.828032 km, and zero
                // short-circuits to 0.
                retValue = Miles * Convert.ToDecimal(1.609344);
            }
            return retValue;
        }

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
