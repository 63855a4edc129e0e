/*
 * Feeds device readings through DataTransferService's Prepare methods and then through the
 * matching insert services, as the transfer windows do. Each test adds a patient and selects one
 * device with Screen, prepares readings, checks the derived fields, and inserts the readings. It
 * then prepares and inserts the same input again, where a count of 0 shows the duplicate was
 * skipped, and finally reads the stored rows back. The activity test also re-sends a day with one
 * extra hour to show that only the new detail is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.SupportLib.Measure;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using Xunit;
using Devices = Belrilin.HealthCoach.Core.Enums.Devices;

namespace HealthCoach.Tests.Service
{
    // Readings transferred from a device turned into stored measurements,
    // the way the header's Process* methods and the transfer windows' save buttons call the services.
    [Collection("Database")]
    public class TransferTests
    {
        /// <summary>
        /// A fixed day, so that the readings and the date-range queries line up.
        /// </summary>
        static readonly DateTime Oct7 = new DateTime(2024, 10, 7);

        [Fact]
        public void BloodPressureReadingsAreStoredOnceWithTheirPeriodAndRhythmFlag()
        {
            int id = Screen.AddUser("Monitor");
            Screen.ChooseDevices(id, Devices.BM70);
            List<BloodPressure> fromDevice = new List<BloodPressure>
            {
                new BloodPressure { Date = Oct7, Time = Oct7.AddHours(7.25), Systolic = 142, Diastolic = 91, Pulse = 77, IsRegularHeartbitDetacted = false, IsValidSittingPossition = true },
                new BloodPressure { Date = Oct7, Time = Oct7.AddHours(19), Systolic = 121, Diastolic = 79, Pulse = 64, IsRegularHeartbitDetacted = true, IsValidSittingPossition = true },
            };

            List<Measurements> prepared = new DataTransferService().PrepareMeasurementsFromRecivedBloodPressureData(fromDevice, id, (int)Devices.BM70);
            // 07:15 falls in Morning and 19:00 in Evening.
            Assert.Equal(new[] { "Morning", "Evening" }, prepared.Select(m => m.TimePeriod.ToString()));
            // Prepared readings are numbered 1 and 2 in input order through tempMeasurementID.
            Assert.Equal(new[] { 1, 2 }, prepared.Select(m => m.tempMeasurementID));

            MeasurementsService measurements = new MeasurementsService();
            Assert.Equal(2, measurements.InsertMeasurements(prepared));
            // The same two readings, prepared again, insert 0 rows, so repeats are detected
            // against what is already stored.
            Assert.Equal(0, measurements.InsertMeasurements(new DataTransferService().PrepareMeasurementsFromRecivedBloodPressureData(fromDevice, id, (int)Devices.BM70)));

            List<Measurements> stored = measurements.SelectMeasurementsByPatientIdWithDateRange(id, Oct7, Oct7);
            // MeasurementDate holds the full date and time of each reading, not just the day.
            Assert.Equal(new[] { Oct7.AddHours(7.25), Oct7.AddHours(19) }, stored.Select(m => m.MeasurementDate.Value));
            // The stored flag is the inverse of the device's regular-heartbeat flag: false becomes
            // true, and true becomes false.
            Assert.Equal(new bool?[] { true, false }, stored.Select(m => m.HeartRhythmDisturbance));
            Assert.All(stored, m => Assert.Equal((int)Devices.BM70, m.DeviceId));
        }

        [Fact]
        public void ScaleReadingsGetTheirBmiAndAreStoredOnceWithTheDeviceProfile()
        {
            int id = Screen.AddUser("Bodyscale");
            Screen.ChooseDevices(id, Devices.BF100);
            List<DiagnosticScale> fromDevice = new List<DiagnosticScale>
            {
                new DiagnosticScale { Date = Oct7, Time = Oct7.AddHours(6.5), WeightInKG = 80.2m, WeightInLb = 176.8m, BodyFat = 24.1m, Water = 54.3m, Muscles = 37.9m, BonesInKG = 3.2m, BonesInLb = 7.1m, BMR = 1750, AMR = 2600 },
                new DiagnosticScale { Date = Oct7.AddDays(1), Time = Oct7.AddDays(1).AddHours(6.5), WeightInKG = 79.8m, WeightInLb = 175.9m, BodyFat = 23.9m, Water = 54.6m, Muscles = 38.0m, BonesInKG = 3.2m, BonesInLb = 7.1m, BMR = 1745, AMR = 2590 },
            };
            UserDetailsFromDevice profile = new UserDetailsFromDevice { UserID = id, Birthday = new DateTime(1970, 5, 1), Gender = 1, Height = 178, ActivityLevel = 3, TargetWeight = 75 };

            // The unit and the activity level passed here come back below as DataTransferUnit "Lb"
            // and ActivityGrade 3.
            List<ScaleMeasurement> prepared = new DataTransferService().PrepareMeasurementsFromRecivedDiagnosticScaleData(fromDevice, General.Unit.Lb, profile.ActivityLevel, id, (int)Devices.BF100);
            // BMI is expected to equal the imperial formula for 176.8 lb at 5 ft 10 in, the height
            // AddUser gives every patient.
            Assert.Equal(GeneralMethods.CalculateBMIOnImperialMeasurement(176.8m, 5, 10), prepared[0].BMI);
            Assert.Equal(("Lb", 3), (prepared[0].DataTransferUnit, prepared[0].ActivityGrade));

            ScaleMeasurementService scale = new ScaleMeasurementService();
            // Two days insert 2 rows, and sending the same days again inserts 0.
            Assert.Equal(2, scale.InsertScaleMeasurement(prepared, profile));
            Assert.Equal(0, scale.InsertScaleMeasurement(new DataTransferService().PrepareMeasurementsFromRecivedDiagnosticScaleData(fromDevice, General.Unit.Lb, 3, id, (int)Devices.BF100), profile));

            List<ScaleMeasurement> stored = scale.GetScaleMeasurementsByPatientIdWithDateRange(id, Oct7, Oct7.AddDays(1));
            // The pound weights are stored exactly as sent.
            Assert.Equal(new[] { 176.8m, 175.9m }, stored.Select(m => m.WeightPound.Value));
            Assert.All(stored, m => Assert.Equal((int)Devices.BF100, m.DeviceId));
        }

        [Fact]
        public void GlucoseReadingsGetTheirBlockAndMealAndAreStoredOnce()
        {
            int id = Screen.AddUser("Meter");
            Screen.ChooseDevices(id, Devices.GL44_mgdL);
            List<BloodGlucose> fromDevice = new List<BloodGlucose>
            {
                new BloodGlucose { Date = Oct7, Time = Oct7.AddHours(8), SugarInmgdL = 168, SugarInmmolL = 9.33m, MeasurementType = General.MeasurementType.After_Meal },
                new BloodGlucose { Date = Oct7, Time = Oct7.AddHours(11), SugarInmgdL = 102, SugarInmmolL = 5.66m, MeasurementType = General.MeasurementType.Before_Meal },
            };

            // 08:00 After_Meal becomes Post_Breakfast, and 11:00 Before_Meal becomes Pre_Lunch.
            List<GlucoseMeasurement> prepared = new DataTransferService().PrepareMeasurementsFromRecivedGlucoseData(fromDevice, (int)Devices.GL44_mgdL, "mg_dL");
            Assert.Equal(new[] { "Post_Breakfast", "Pre_Lunch" }, prepared.Select(g => g.DayDuration));
            // The mmol value is rounded to one decimal: 9.33 becomes 9.3, and 5.66 becomes 5.7.
            Assert.Equal(new[] { 9.3m, 5.7m }, prepared.Select(g => g.SugarLevelMMOLL));

            GlucoseMeasurementService glucose = new GlucoseMeasurementService();
            Assert.Equal(2, glucose.InsertGlucoseMeasurement(prepared));
            // With the default mg_dL display, the listed values are the original mg/dL values.
            Assert.Equal(new[] { 168m, 102m }, glucose.GetAllGlucoseMeasurementByPatientId(id).OrderBy(g => g.MeasurementDate).Select(g => g.SugarLevelForSettingsUnit));
            // Re-sending the same two readings inserts nothing.
            Assert.Equal(0, glucose.InsertGlucoseMeasurement(new DataTransferService().PrepareMeasurementsFromRecivedGlucoseData(fromDevice, (int)Devices.GL44_mgdL, "mg_dL")));

            List<GlucoseMeasurement> stored = glucose.GetGlucoseMeasurementsByPatientIdWithDateRange(id, Oct7, Oct7, false, "");
            Assert.Equal(new[] { 168m, 102m }, stored.Select(g => g.SugarLevelForSettingsUnit));
            Assert.Equal(new[] { "Post_Breakfast", "Pre_Lunch" }, stored.Select(g => g.DayDuration));
        }

        [Fact]
        public void MmolReadingsOfAnMmolMeterAreListedInMmolAndGradedByTheMmolTargets()
        {
            int id = Screen.AddUser("MmolMeter");
            // The user's meter is GL44, which is paired with "mmol_L" below, not GL44_mgdL.
            Screen.ChooseDevices(id, Devices.GL44);
            GlucoseMeasurementService glucose = new GlucoseMeasurementService();
            glucose.InsertGlucoseMeasurement(new DataTransferService().PrepareMeasurementsFromRecivedGlucoseData(new List<BloodGlucose>
            {
                new BloodGlucose { Date = Oct7, Time = Oct7.AddHours(8), SugarInmgdL = 168, SugarInmmolL = 9.33m, MeasurementType = General.MeasurementType.After_Meal },
            }, (int)Devices.GL44, "mmol_L"));
            // The second reading comes in through the mg/dL variant with "mg_dL", yet it is still
            // expected in mmol below.
            glucose.InsertGlucoseMeasurement(new DataTransferService().PrepareMeasurementsFromRecivedGlucoseData(new List<BloodGlucose>
            {
                new BloodGlucose { Date = Oct7, Time = Oct7.AddHours(11), SugarInmgdL = 120, SugarInmmolL = 6.66m, MeasurementType = General.MeasurementType.Before_Meal },
            }, (int)Devices.GL44_mgdL, "mg_dL"));

            List<GlucoseMeasurement> listed = glucose.GetAllGlucoseMeasurementByPatientId(id).OrderBy(g => g.MeasurementTime).ToList();
            // Both readings are listed in mmol: 9.33 becomes 9.3, and the 120 mg/dL reading's 6.66
            // becomes 6.7.
            Assert.Equal(new[] { 9.3m, 6.7m }, listed.Select(g => g.SugarLevelForSettingsUnit));
            // The target images must match those graded with the mmol targets for the same rounded
            // values.
            Assert.Equal(new[] { GeneralMethods.GetGlucoseTargetImage(9.3m, "mmol_L"), GeneralMethods.GetGlucoseTargetImage(6.7m, "mmol_L") }, listed.Select(g => g.GlucoseTargetImage));
        }

        [Fact]
        public void ActivityDaysKeepTheirActiveHoursAndAreStoredOnce()
        {
            int id = Screen.AddUser("Sensor");
            Screen.ChooseDevices(id, Devices.AS50);
            List<ActivitySensorDailyRecord> days = new List<ActivitySensorDailyRecord>
            {
                new ActivitySensorDailyRecord { Date = Oct7, DailyKKcal = 12345, FatBurnt = 15, RunStride = 90, WalkStride = 70, SmileLevel = 2 },
                new ActivitySensorDailyRecord { Date = Oct7.AddDays(1), DailyKKcal = 500, FatBurnt = 1, RunStride = 90, WalkStride = 70, SmileLevel = 0 },
            };
            List<ActivitySensorHourlyRecord> hours = new List<ActivitySensorHourlyRecord>
            {
                new ActivitySensorHourlyRecord { Date = Oct7, hourNo = 8, TotalActivityTime = 40, AreobicActivityTime = 10, StepsWalk = 3000, StepsRun = 1000 },
                new ActivitySensorHourlyRecord { Date = Oct7, hourNo = 9, TotalActivityTime = 0, AreobicActivityTime = 0, StepsWalk = 0, StepsRun = 0 },
                new ActivitySensorHourlyRecord { Date = Oct7, hourNo = 17, TotalActivityTime = 20, AreobicActivityTime = 0, StepsWalk = 2000, StepsRun = 0 },
            };

            // Only days that have hourly records are prepared, so the second day drops out, and
            // Single checks that.
            List<ASMeasurements> prepared = new DataTransferService().PrepareMeasurementsFromRecivedActivitySensorData(days, hours, (int)Devices.AS50);
            ASMeasurements day = prepared.Single();
            // Walked steps total 3000+0+2000 = 5000, run steps total 1000, and active minutes
            // total 40+0+20 = 60. DailyKKcal 12345 is scaled to 123.45.
            Assert.Equal((5000, 1000, 60, 123.45m), (day.TotalStepsWalked.Value, day.TotalStepsRun.Value, day.TotalDuration.Value, day.DailyKKcal.Value));
            // The 09:00 hour has no activity and is not kept as a detail, which leaves hours 8 and
            // 17.
            Assert.Equal(2, day.ASMeasurementDetails.Count);

            ASMeasurementService activity = new ASMeasurementService();
            Assert.Equal(2, activity.InsertASMeasurements(prepared));
            // Re-sending the same day and hours stores nothing new.
            Assert.Equal(0, activity.InsertASMeasurements(new DataTransferService().PrepareMeasurementsFromRecivedActivitySensorData(days, hours, (int)Devices.AS50)));

            // TotalSteps adds walked and run steps: 5000 + 1000 = 6000.
            Assert.Equal(6000, activity.GetAllMasterChildRecord(id, Oct7, Oct7.AddDays(1)).Single().TotalSteps);

            hours.Add(new ActivitySensorHourlyRecord { Date = Oct7, hourNo = 18, TotalActivityTime = 5, AreobicActivityTime = 0, StepsWalk = 500, StepsRun = 0 });
            // The day is sent again with one new hour. Only that hour is added, so the count is 1.
            Assert.Equal(1, activity.InsertASMeasurements(new DataTransferService().PrepareMeasurementsFromRecivedActivitySensorData(days, hours, (int)Devices.AS50)));
            ASMeasurements stored = activity.GetAllMasterChildRecord(id, Oct7, Oct7.AddDays(1)).Single();
            // The stored day's totals now include the new hour: 6000 + 500 = 6500 steps, and 60 +
            // 5 = 65 minutes.
            Assert.Equal((6500, 65), (stored.TotalSteps.Value, stored.TotalDuration.Value));
            // The details now hold hours 8, 17 and 18.
            Assert.Equal(new[] { 8, 17, 18 }, stored.ASMeasurementDetails.Select(d => d.MeasurementTime.Value.Hour));
        }
    }
}
