/*
 * Turns records read from health devices (blood pressure monitors, diagnostic scales, glucose
 * meters, activity sensors) into the application's measurement entities. Each public method walks
 * its input list in order, copies the device values, fills fixed defaults (StressLevel 5, shown in
 * graphs, not deleted, created now) and numbers the results with temporary ids that start at 1 on
 * every call. Patient data, unit settings and the current patient are read from static
 * GeneralDeclaration state, while the class itself keeps no fields, so the methods can be called
 * in any order. The activity method also groups hourly rows under their day, filters them and
 * computes day totals.
 */
namespace Belrilin.HealthCoach.Service
{
    #region USING DIRECTIVES

    using System;
    using System.Linq;
    using System.Collections.Generic;

    using Belrilin.HealthCoach.Core;
    using Belrilin.HealthCoach.Core.Enums;
    using Belrilin.HealthCoach.Core.Entity;
    using Belrilin.DeviceCommunicator.SupportLib.Measure;
    using Devices = Belrilin.HealthCoach.Core.Enums.Devices;
    using MeasurementType = Belrilin.DeviceCommunicator.SupportLib.Entity.General.MeasurementType;

    #endregion

    /// <summary>
    /// DataTransferService Class
    /// </summary>
    public class DataTransferService
    {
        /// <summary>
        /// Prepares the measurements from recived blood pressure data.
        /// </summary>
        /// <param name="bpResponse">The bp_response.</param>
        /// <param name="patientId">The patient id.</param>
        /// <param name="deviceId">The device id.</param>
        /// <returns></returns>
        public List<Measurements> PrepareMeasurementsFromRecivedBloodPressureData(List<BloodPressure> bpResponse,
                                                                                int patientId,
                                                                                int deviceId)
        {
            // Filled in input order, one entry per reading; an empty input list gives an empty
            // result.
            List<Measurements> bpMeasurements = new List<Measurements>();

            // Restarts at 1 on each call, so ids are unique only within the returned list; the
            // third reading gets 3.
            int tempId = 1;
            foreach (BloodPressure bp in bpResponse)
            {
                Measurements objBp = new Measurements();

                objBp.PatientId = patientId;
                objBp.DeviceId = deviceId;
                objBp.Systolic = bp.Systolic;
                objBp.Diastolic = bp.Diastolic;
                objBp.Pulse = bp.Pulse;
                // Takes the calendar part from bp.Date and adds the time of day from bp.Time, so a
                // Date at midnight plus a Time of 08:30 gives 08:30 on that day.
                objBp.MeasurementDate = bp.Date.Add(bp.Time.TimeOfDay);
                objBp.MeasurementTime = bp.Time;

                //AD2624 - fix for some devices don't have patient
                if (patientId > 0)
                {
                    // Runs only for a positive patientId; otherwise TimePeriod and
                    // DeviceClassDurationSettingId keep their defaults. The helper's string is
                    // parsed without regard to case and must match a TimePeriod name.
                    objBp.TimePeriod = (TimePeriod)Enum.
                        Parse(typeof(TimePeriod), HelperMethods.GetDayDurationBasedOnTime(objBp.MeasurementTime, Convert.ToInt32(DeviceClassName.BloodPressure), patientId), true);

                    // Looked up from the same time, device class and patient as the time period
                    // above.
                    objBp.DeviceClassDurationSettingId = HelperMethods.GetDeviceClassDurationSettingId(objBp.MeasurementTime, Convert.ToInt32(DeviceClassName.BloodPressure), patientId);
                }

                // The WHO image depends only on the systolic and diastolic pair.
                objBp.ImageForWHO = HelperMethods.GetWHOSpecificationImage(objBp.Systolic, objBp.Diastolic);
                // Device readings all get the same fixed defaults here, unlike values a user could
                // enter by hand.
                objBp.StressLevel = 5;
                objBp.IncludeInGraph = true;
                objBp.IsDeleted = false;
                objBp.CreatedDate = DateTime.Now;

                //Adding temp id which is needed for delete operations
                objBp.tempMeasurementID = tempId;

                //IHB & Invalid Sitting Needs To changed when Loading Data from Devices
                if (deviceId == Convert.ToInt32(Devices.BM70))
                {
                    // The BM70 reports whether the heartbeat was regular and the sitting position
                    // valid, so both are inverted; a reading with IsRegularHeartbitDetacted false
                    // is stored as irregular and as a rhythm disturbance, and the sitting flag
                    // feeds both IsInvalidSittingPosition and RestIndicator.
                    objBp.IsIrregularHeartbitDetected = !bp.IsRegularHeartbitDetacted;
                    objBp.HeartRhythmDisturbance = !bp.IsRegularHeartbitDetacted;
                    objBp.IsInvalidSittingPosition = !bp.IsValidSittingPossition;
                    objBp.RestIndicator = !bp.IsValidSittingPossition;
                }
                else if (deviceId == Convert.ToInt32(Devices.PBM77_Plus_BP))
                {
                    // For the PBM77_Plus_BP only the heartbeat flag is taken from the device; both
                    // sitting flags are forced to false.
                    objBp.IsIrregularHeartbitDetected = !bp.IsRegularHeartbitDetacted;
                    objBp.HeartRhythmDisturbance = !bp.IsRegularHeartbitDetacted;
                    objBp.IsInvalidSittingPosition = false;
                    objBp.RestIndicator = false;
                }
                else
                {
                    // Any other device gets all four flags false, whatever the reading carries.
                    objBp.IsIrregularHeartbitDetected = false;
                    objBp.HeartRhythmDisturbance = false;
                    objBp.IsInvalidSittingPosition = false;
                    objBp.RestIndicator = false;
                }

                // Computed from the systolic and diastolic values already copied above.
                objBp.MAD = GeneralMethods.CalculateMADValue(objBp.Systolic.Value, objBp.Diastolic.Value);

                // The id is advanced only after the entry is added, so ids run 1, 2, 3 in list
                // order.
                bpMeasurements.Add(objBp);
                tempId++;
            }

            return bpMeasurements;
        }

        /// <summary>
        /// Prepares the measurements from recived diagnostic scale data.
        /// </summary>
        /// <param name="dsResponse">The ds_response.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="activityLevel">The activity level.</param>
        /// <param name="patientId">The patient id.</param>
        /// <param name="deviceId">The device id.</param>
        /// <returns></returns>
        public List<ScaleMeasurement> PrepareMeasurementsFromRecivedDiagnosticScaleData(List<DiagnosticScale> dsResponse,
                                                                                        DeviceCommunicator.SupportLib.Entity.General.Unit unit,
                                                                                        int activityLevel,
                                                                                        int patientId,
                                                                                        int deviceId)
        {
            // One ScaleMeasurement per input record, in input order.
            List<ScaleMeasurement> scaleMeasurement = new List<ScaleMeasurement>();

            // FirstOrDefault gives the first patient with this id, or null when there is none; the
            // patient is read only in the BMI branch below.
            Patient patient = GeneralDeclaration.patientList.Where(d => d.PatientID == patientId).FirstOrDefault();


            // Restarts at 1 on each call, like the other temporary ids in this class.
            int tempScaleMeasurementId = 1;

            foreach (var dsResult in dsResponse)
            {
                ScaleMeasurement objScale = new ScaleMeasurement();
                objScale.PatientId = patientId;
                objScale.DeviceId = deviceId;
                // Every value is copied as the device sent it; weight and bone mass arrive in
                // kilograms, pounds and stones, and none of them is converted here.
                objScale.AMRKCal = dsResult.AMR;
                objScale.BMRKCal = dsResult.BMR;
                objScale.BodyFatPct = dsResult.BodyFat;
                objScale.BodyFatPctLower = dsResult.LowerBodyFat;
                objScale.BodyFatPctUpper = dsResult.UpperBodyFat;
                objScale.BoneMassKg = dsResult.BonesInKG;
                objScale.BoneMassPound = dsResult.BonesInLb;
                objScale.BoneMassSt = dsResult.BonesInSt;
                objScale.MusclePct = dsResult.Muscles;
                objScale.MusclePctLower = dsResult.LowerBodyMuscles;
                objScale.MusclePctUpper = dsResult.UpperBodyMuscles;
                objScale.WaterPct = dsResult.Water;
                objScale.WeightKg = dsResult.WeightInKG;
                objScale.WeightPound = dsResult.WeightInLb;
                objScale.WeightSt = dsResult.WeightInSt;
                // Fixed defaults for readings taken from a device rather than entered by hand.
                objScale.StressLevel = 5;
                objScale.MeasurementDate = dsResult.Date;
                objScale.MeasurementTime = dsResult.Time;
                objScale.IncludeInGraph = true;
                objScale.IsAddedManually = false;
                objScale.IsDeleted = false;
                objScale.CreatedDate = DateTime.Now;

                //Adding temp id which is needed for delete operations
                objScale.TempScaleMeasurementId = tempScaleMeasurementId;

                // Stores the name of the device unit enum value as text.
                objScale.DataTransferUnit = unit.ToString();
                objScale.ActivityGrade = activityLevel;

                // BMI is left unset when patientId is zero or negative, because the patient's
                // height is needed.
                if (patientId > 0)
                {
                    //Calculate BMI

                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, Core.Enums.Unit.Imperial.ToString()))
                    {
                        // The formula follows the application's MetricFormat setting, not the unit
                        // the scale sent; Imperial uses the weight in pounds and the height in
                        // whole feet and inches.
                        objScale.BMI = GeneralMethods.CalculateBMIOnImperialMeasurement(objScale.WeightPound, Convert.ToInt32(patient.HeightFeet), Convert.ToInt32(patient.HeightInch));
                    }
                    else
                    {
                        // Any setting other than Imperial uses the weight in kilograms and the
                        // height in centimetres.
                        objScale.BMI = GeneralMethods.CalculateBMIOnMetricMeasurement(objScale.WeightKg, Convert.ToInt32(patient.HeightCm));
                    }
                }

                // The counter is advanced after each add, so ids follow list order.
                scaleMeasurement.Add(objScale);
                tempScaleMeasurementId++;
            }
            return scaleMeasurement;
        }

        /// <summary>
        /// Prepares the measurements from recived glucose data.
        /// </summary>
        /// <param name="bgResponse">The bg_response.</param>
        /// <param name="deviceId">The device id.</param>
        /// <param name="unit">The unit.</param>
        /// <returns></returns>
        public List<GlucoseMeasurement> PrepareMeasurementsFromRecivedGlucoseData(List<BloodGlucose> bgResponse,
                                                                                int deviceId,
                                                                                string unit)
        {
            // One GlucoseMeasurement per input record, in input order.
            List<GlucoseMeasurement> blootSugarMeasurements = new List<GlucoseMeasurement>();
            GlucoseMeasurement objGlucose;

            // Restarts at 1 on each call.
            int tempId = 1;

            foreach (var bgResult in bgResponse)
            {
                objGlucose = new GlucoseMeasurement();
                // The patient is the one currently selected in GeneralDeclaration, since this
                // method takes no patient id; the duration setting below uses the same id.
                objGlucose.PatientId = GeneralDeclaration.currentSelectedPatientId;
                objGlucose.DeviceId = deviceId;
                // Joins the calendar part of Date with the time of day of Time, as for blood
                // pressure.
                objGlucose.MeasurementDate = bgResult.Date.Add(bgResult.Time.TimeOfDay);
                objGlucose.MeasurementTime = bgResult.Time;

                objGlucose.DeviceClassDurationSettingId = HelperMethods.GetDeviceClassDurationSettingId(objGlucose.MeasurementTime, Convert.ToInt32(DeviceClassName.Glucose), GeneralDeclaration.currentSelectedPatientId);
                // Both device values are kept; mmol/L is rounded to one decimal place, so 5.64 is
                // stored as 5.6.
                objGlucose.SugarLevelMgDL = Convert.ToDecimal(bgResult.SugarInmgdL);
                objGlucose.SugarLevelMMOLL = Math.Round(bgResult.SugarInmmolL, 1);

                // mg_dL is recorded only when the unit argument matches it; any other value,
                // including an unknown one, is recorded as mmol_L.
                if (HelperMethods.CheckStringEquality(unit, GlucoseUnit.mg_dL.ToString()))
                { objGlucose.Unit = GlucoseUnit.mg_dL.ToString(); }
                else
                {
                    objGlucose.Unit = GlucoseUnit.mmol_L.ToString();
                }

                // The user's display unit decides which value counts as the settings value, and
                // the device value is the other one. With display unit mmol_L and a reading of 108
                // mg/dL and 6.0 mmol/L, the settings value is 6.0 and the device value 108. If
                // DisplayUnit matches neither name, both stay at their defaults.
                if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mg_dL.ToString()))
                {
                    objGlucose.SugarLevelForSettingsUnit = objGlucose.SugarLevelMgDL;
                    objGlucose.SugarLevelForDeviceUnit = objGlucose.SugarLevelMMOLL;
                }
                else if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mmol_L.ToString()))
                {
                    objGlucose.SugarLevelForSettingsUnit = objGlucose.SugarLevelMMOLL;
                    objGlucose.SugarLevelForDeviceUnit = objGlucose.SugarLevelMgDL;
                }
                // The target image and colour are judged on the settings-unit value in the display
                // unit.
                objGlucose.GlucoseTargetImage = GeneralMethods.GetGlucoseTargetImage(objGlucose.SugarLevelForSettingsUnit, GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit);
                objGlucose.GlucoseTargetColor = GeneralMethods.GetGlucoseTargetColor(objGlucose.SugarLevelForSettingsUnit, GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit);
                // The settings string is formatted with an empty unit, and the device string with
                // the unit argument.
                objGlucose.SugarLevelStringForSettingsUnit = GeneralMethods.GetSugarLevelDisplayValue(objGlucose.SugarLevelForSettingsUnit, "");
                objGlucose.SugarLevelStringForDeviceUnit = GeneralMethods.GetSugarLevelDisplayValue(objGlucose.SugarLevelForDeviceUnit, unit);

                // Meal states beyond the three handled here are stored as None.
                if (bgResult.MeasurementType == MeasurementType.Before_Meal)
                { objGlucose.Marking = Convert.ToInt16(GlucoseMealTiming.Pre); }
                else if (bgResult.MeasurementType == MeasurementType.After_Meal)
                { objGlucose.Marking = Convert.ToInt16(GlucoseMealTiming.Post); }
                else if (bgResult.MeasurementType == MeasurementType.Empty_Stomach)
                { objGlucose.Marking = Convert.ToInt16(GlucoseMealTiming.GeneralMark); }
                else
                { objGlucose.Marking = Convert.ToInt16(GlucoseMealTiming.None); }

                // Fixed defaults for readings taken from a device.
                objGlucose.StressLevel = 5;
                objGlucose.IncludeInGraph = true;
                objGlucose.IsDeleted = false;
                objGlucose.CreatedDate = DateTime.Now;
                // Sequential temporary id within this call.
                objGlucose.TempMeasurementID = tempId;
                objGlucose.IsAddedManually = false;
                objGlucose.IsUpdatedManually = false;
                // Must run after Marking is set, because the duration comes from the duration
                // setting id together with the meal marking as an int, stored as text.
                objGlucose.DayDuration = HelperMethods.GetDurationForGlucoseMeasurements(objGlucose.DeviceClassDurationSettingId, (int)objGlucose.Marking).ToString();

                // The id is advanced after the add, so ids follow list order.
                blootSugarMeasurements.Add(objGlucose);
                tempId++;
            }

            return blootSugarMeasurements;
        }

        /// <summary>
        /// Prepares the measurements from recived activity sensor data.
        /// </summary>
        /// <param name="dailyRecords">The daily records.</param>
        /// <param name="hourlyRecords">The hourly records.</param>
        /// <param name="deviceId">The device id.</param>
        /// <returns></returns>
        public List<ASMeasurements> PrepareMeasurementsFromRecivedActivitySensorData(List<ActivitySensorDailyRecord> dailyRecords,
                                                                                     List<ActivitySensorHourlyRecord> hourlyRecords,
                                                                                     int deviceId)
        {
            // One entry per day that keeps at least one hourly row.
            List<ASMeasurements> asMeasurements = new List<ASMeasurements>();
            ASMeasurements objAsMeasurement;

            // The day id advances only when a day is kept, so kept days are numbered 1..n with no
            // gaps. The hourly id runs across all days and advances only for kept rows, so detail
            // ids are unique and without gaps over the whole result.
            int tempDailyList = 1;
            int hourlyListIndex = 1;

            foreach (ActivitySensorDailyRecord dailyRecord in dailyRecords)
            {
                objAsMeasurement = new ASMeasurements();
                objAsMeasurement.ASMeasurementId = tempDailyList;
                objAsMeasurement.PatientID = GeneralDeclaration.currentSelectedPatientId;
                objAsMeasurement.DeviceId = deviceId;
                objAsMeasurement.MeasurementDate = dailyRecord.Date;
                // Cast to decimal first, so the division keeps its fraction: 12345 becomes 123.45.
                objAsMeasurement.DailyKKcal = (decimal)dailyRecord.DailyKKcal / 100;
                objAsMeasurement.FatBurntGram = (decimal)dailyRecord.FatBurnt;
                // The gram value is divided by 28.34, so 100 becomes about 3.53.
                objAsMeasurement.FatBurntOunce = (decimal)dailyRecord.FatBurnt / 28.34M;
                objAsMeasurement.StrideRunCm = dailyRecord.RunStride;
                objAsMeasurement.StrideWalkCm = dailyRecord.WalkStride;
                objAsMeasurement.SmileLevel = dailyRecord.SmileLevel;

                List<ActivitySensorHourlyRecord> filteredHourlyRecords = new List<ActivitySensorHourlyRecord>();
                // Hourly rows are matched to the day by full DateTime equality, so the time part
                // of both values must match as well as the calendar day.
                filteredHourlyRecords = hourlyRecords.Where(d => d.Date == dailyRecord.Date).ToList();
                List<ASMeasurementDetails> objAsMeasurementDetailList = new List<ASMeasurementDetails>();

                foreach (ActivitySensorHourlyRecord hourlyRecord in filteredHourlyRecords)
                {
                    ASMeasurementDetails objAsMeasurementDetail = new ASMeasurementDetails();
                    objAsMeasurementDetail.ASMeasurementDetailID = hourlyListIndex;
                    objAsMeasurementDetail.ASMeasurementId = objAsMeasurement.ASMeasurementId;
                    objAsMeasurementDetail.PatientID = GeneralDeclaration.currentSelectedPatientId;
                    objAsMeasurementDetail.MeasurementDate = hourlyRecord.Date;
                    // Only the hour matters: the time is hourNo hours added to default(DateTime),
                    // so hour 14 gives 14:00.
                    objAsMeasurementDetail.MeasurementTime = default(DateTime).Add(new TimeSpan(hourlyRecord.hourNo, 0, 0));
                    objAsMeasurementDetail.IntensiveDuration = hourlyRecord.AreobicActivityTime;
                    // Normal time is total activity minus aerobic time; a total of 50 with 20
                    // aerobic gives 30 normal and 20 intensive.
                    objAsMeasurementDetail.NormalDuration = hourlyRecord.TotalActivityTime - hourlyRecord.AreobicActivityTime;
                    objAsMeasurementDetail.StepWalked = Convert.ToInt32(hourlyRecord.StepsWalk);
                    objAsMeasurementDetail.StepRun = Convert.ToInt32(hourlyRecord.StepsRun);
                    objAsMeasurementDetail.Comment = string.Empty;
                    objAsMeasurementDetail.IsAddedManually = false;
                    objAsMeasurementDetail.CreatedDate = System.DateTime.Now;
                    objAsMeasurementDetail.IncludeInGraph = true;
                    objAsMeasurementDetail.DeviceId = deviceId;

                    // Rows in the future are dropped: any day after today, or today with an hour
                    // later than now. At 10:30 the 11:00 row is dropped and the 10:00 row is kept.
                    if (!(objAsMeasurementDetail.MeasurementDate.Date > DateTime.Now.Date || (objAsMeasurementDetail.MeasurementDate.Date == DateTime.Now.Date && objAsMeasurementDetail.MeasurementTime.Value.TimeOfDay > DateTime.Now.TimeOfDay)))
                    {
                        // Rows where durations and step counts are all zero or less are dropped;
                        // any one positive value keeps the row.
                        if (!(objAsMeasurementDetail.IntensiveDuration <= 0 && objAsMeasurementDetail.NormalDuration <= 0 && objAsMeasurementDetail.StepWalked <= 0 && objAsMeasurementDetail.StepRun <= 0))
                        {
                            objAsMeasurementDetailList.Add(objAsMeasurementDetail);
                            // Advanced only for kept rows, which keeps the detail ids free of
                            // gaps.
                            hourlyListIndex++;
                        }
                    }
                }

                // Only the kept hourly rows are attached to the day.
                objAsMeasurement.ASMeasurementDetails.AddRange(objAsMeasurementDetailList);

                // Totals are summed over kept rows only, so future and empty hours add nothing.
                objAsMeasurement.TotalStepsWalked = objAsMeasurementDetailList.Sum(t => t.StepWalked);
                objAsMeasurement.TotalStepsRun = objAsMeasurementDetailList.Sum(t => t.StepRun);
                objAsMeasurement.TotalSteps = objAsMeasurement.TotalStepsWalked + objAsMeasurement.TotalStepsRun;

                objAsMeasurement.TotalIntensiveDuration = objAsMeasurementDetailList.Sum(t => t.IntensiveDuration);
                objAsMeasurement.TotalNormalDuration = objAsMeasurementDetailList.Sum(t => t.NormalDuration);
                // Total duration is normal plus intensive, which equals the summed total activity
                // time of the kept rows.
                objAsMeasurement.TotalDuration = objAsMeasurement.TotalNormalDuration + objAsMeasurement.TotalIntensiveDuration;

                // Walking steps use the walking stride for the normal distance, and running steps
                // use the running stride for the intensive distance.
                objAsMeasurement.TotalNormalDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(objAsMeasurement.TotalStepsWalked.Value, objAsMeasurement.StrideWalkCm.Value);
                objAsMeasurement.TotalIntensiveDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(objAsMeasurement.TotalStepsRun.Value, objAsMeasurement.StrideRunCm.Value);
                objAsMeasurement.TotalDistanceKm = objAsMeasurement.TotalNormalDistanceKm + objAsMeasurement.TotalIntensiveDistanceKm;

                // Each distance is converted to miles on its own, and the miles total is the sum
                // of the converted parts.
                objAsMeasurement.TotalNormalDistanceMile = GeneralMethods.ConvertKmToMiles(objAsMeasurement.TotalNormalDistanceKm.Value);
                objAsMeasurement.TotalIntensiveDistanceMile = GeneralMethods.ConvertKmToMiles(objAsMeasurement.TotalIntensiveDistanceKm.Value);
                objAsMeasurement.TotalDistanceMile = objAsMeasurement.TotalNormalDistanceMile + objAsMeasurement.TotalIntensiveDistanceMile;

                // A day with no kept hourly rows is left out, and its id is reused by the next
                // kept day.
                if (objAsMeasurement.ASMeasurementDetails.Count > 0)
                {
                    asMeasurements.Add(objAsMeasurement);
                    tempDailyList++;
                }
            }

            // Holds only days that have at least one detail row.
            return asMeasurements;
        }
    }
}
