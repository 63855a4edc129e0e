/*
 * Drives ScaleMeasurementService and its repository against the shared database, covering
 * weighings, display strings, chart points, target weights, waist-hip ratios and the overview
 * figures. Each test creates its own user through Screen.AddUser and queries by that id, so rows
 * left behind by other tests do not enter its results. Weighing builds a hand-entered reading in
 * pounds with fixed body values. Some tests change the GeneralDeclaration statics MetricFormat and
 * BMIRangeDictionary, which later tests in the same run then see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using Xunit;
using BMI = Belrilin.HealthCoach.Core.Enums.BMI;
using Devices = Belrilin.HealthCoach.Core.Enums.Devices;

namespace HealthCoach.Tests.Service
{
    // Scale settings, measurements, chart, target weight and waist-hip ratio.
    [Collection("Database")]
    public class ScaleTests
    {
        /// <summary>
        /// Midnight of the day. The tests reach times within it by adding hours.
        /// </summary>
        static readonly DateTime June3 = new DateTime(2024, 6, 3);

        // chAddEditScaleMeasurement.GetValuesFromUserControl for a weighing added by hand, in pounds (the seeded Imperial setting).
        static ScaleMeasurement Weighing(int patientId, DateTime at, decimal pounds, string comment = "")
        {
            // MeasurementDate holds only the date. MeasurementTime holds only the time of day, on
            // DateTime's default date 0001-01-01.
            return new ScaleMeasurement
            {
                PatientId = patientId, MeasurementDate = at.Date, MeasurementTime = new DateTime().Add(at.TimeOfDay), Comment = comment, IncludeInGraph = true,
                IsAddMode = true, IsAddedManually = true, WeightPound = pounds, WeightKg = Convert.ToDecimal(GeneralMethods.ConvertPoundToKg((double)pounds, true)),
                BodyFatPct = 22.5m, WaterPct = 55m, MusclePct = 38m, BMI = 24.1m, BMRKCal = 1700, AMRKCal = 2400, ActivityGrade = 3, StressLevel = 5,
                UpdatedDate = DateTime.Now, MeasurementMedicationRefToInsert = new List<MeasurementMedicationRef>(),
            };
        }

        [Fact]
        public void ScaleChosenInSettingsIsTheUsersDefaultScale()
        {
            int id = Screen.AddUser("Scaler");
            Screen.ChooseDevices(id, Devices.BF100);

            Assert.Equal("BF100", GeneralDeclaration.UserDevicesForCurrentUser.Single(d => d.IsDefault).DeviceName);
            // The scale's thumbnail path is deviceImagePath, then the device name, then
            // "_Thumbnail.png". The test looks for it in the class-3 entry.
            Assert.Equal(GeneralDeclaration.deviceImagePath + "BF100_Thumbnail.png", new PatientService().GetDefaultUserDevicesByPatientID(id, Belrilin.HealthCoach.Core.Enums.ImageSize._Thumbnail).Single(c => c.DeviceClassId == 3).Image);
        }

        [Fact]
        public void WeighingIsAddedEditedListedAndDeleted()
        {
            int id = Screen.AddUser("Weigher");
            ScaleMeasurementService scale = new ScaleMeasurementService();
            // Insert and update return the string "1" when they succeed.
            Assert.Equal("1", scale.InsertManualScaleMeasurement(Weighing(id, June3.AddHours(7), 160)));
            Assert.Equal("1", scale.InsertManualScaleMeasurement(Weighing(id, June3.AddDays(1).AddHours(7), 158)));

            // A range from June 3 to June 3 finds only that day's reading; the June 4 weighing
            // falls outside it.
            ScaleMeasurement stored = scale.GetScaleMeasurementsByPatientIdWithDateRange(id, June3, June3).Single();
            Assert.Equal((160m, June3.AddHours(7).TimeOfDay, 22.5m), (stored.WeightPound.Value, stored.MeasurementTime.TimeOfDay, stored.BodyFatPct.Value));

            // The edit is a new object with IsAddMode off and the stored id. The update matches
            // the row by ScaleMeasurementID.
            ScaleMeasurement edited = Weighing(id, June3.AddHours(7), 161, "after breakfast");
            edited.IsAddMode = false;
            edited.ScaleMeasurementID = stored.ScaleMeasurementID;
            Assert.Equal("1", scale.UpdateManualScaleMeasurement(edited));
            Assert.Equal("after breakfast", scale.GetScaleMeasurementsByPatientIdWithDateRange(id, June3, June3).Single().Comment);

            // Delete returns the number of rows it removed. Afterwards only the 158 lb reading is
            // left, both in the range and as the last measurement.
            Assert.Equal(1, scale.DeleteScaleMeasurementList(new List<int> { stored.ScaleMeasurementID }));
            Assert.Equal(new[] { 158m }, scale.GetScaleMeasurementsByPatientIdWithDateRange(id, June3, June3.AddDays(1)).Select(m => m.WeightPound.Value));
            Assert.Equal(158m, scale.SelectLastScaleMeasurementByPatientId(id).WeightPound);
        }

        [Fact]
        public void EditDialogShowsTheStoredReadingInTheUsersUnit()
        {
            int id = Screen.AddUser("Shown");
            ScaleMeasurementService scale = new ScaleMeasurementService();
            scale.InsertManualScaleMeasurement(Weighing(id, June3.AddHours(7), 160));

            // ucScaleDataGrid.GetFilteredData's list, whose row the double-click hands to chAddEditScaleMeasurement.AssignValues.
            ScaleMeasurement row = scale.GetScaleMeasurementsByPatientIdWithDateRange(id, June3, June3, false).Single();
            // Display strings follow the static MetricFormat at the moment they are read, not when
            // the row was fetched. 160 lb is 72.57 kg, which shows as "72.6" under Metric and as
            // "160.0" under Imperial.
            GeneralDeclaration.settings.MetricFormat = "Metric";
            Assert.Equal(("72.6", "22.5", "55.0", "38.0", "24.1"), (row.WeightDisplayString, row.BodyFatPctString, row.WaterPctString, row.MusclePctString, row.BMIString));
            GeneralDeclaration.settings.MetricFormat = "Imperial";
            Assert.Equal("160.0", row.WeightDisplayString);

            // A weight-only reading: the dialog stores each blank box as 0, and the grid shows it blank.
            ScaleMeasurement weightOnly = Weighing(id, June3.AddDays(1).AddHours(7), 158);
            weightOnly.BodyFatPct = weightOnly.WaterPct = weightOnly.MusclePct = weightOnly.BoneMassKg = weightOnly.BoneMassPound = HelperMethods.ConvertToDecimal(string.Empty);
            scale.InsertManualScaleMeasurement(weightOnly);
            row = scale.GetScaleMeasurementsByPatientIdWithDateRange(id, June3.AddDays(1), June3.AddDays(1), false).Single();
            Assert.Equal(("158.0", "", "", "", ""), (row.WeightDisplayString, row.BodyFatPctString, row.WaterPctString, row.MusclePctString, row.BoneMassDisplayString));
        }

        [Fact]
        public void ChartHasOnePointADayWithTheDayAverageAndTheTargetsOfTheRange()
        {
            int id = Screen.AddUser("Charted");
            ScaleMeasurementService scale = new ScaleMeasurementService();
            scale.InsertManualScaleMeasurement(Weighing(id, June3.AddHours(7), 160, "morning"));
            scale.InsertManualScaleMeasurement(Weighing(id, June3.AddHours(19), 161, "evening"));
            scale.InsertManualScaleMeasurement(Weighing(id, June3.AddDays(2).AddHours(7), 158));
            scale.InsertUserTargetWeight(new UserTargetWeight { PatientId = id, TargetStartDate = June3, TargetDate = June3.AddDays(30), CurrentWeightPound = 160, CurrentWeightKg = 72.6m, TargetWeightPound = 150, TargetWeightKg = 68m, Comment = "", CreatedDate = DateTime.Now });

            List<ScaleChartData> points = scale.SelectScaleMeasurementsByPatientIdAndFiltersForChart(id, June3, June3.AddDays(6));

            // Days with readings get one point each: June 3 averages 160 and 161 to 160.5, June 5
            // has only 158, and June 4 has no point.
            Assert.Equal(new decimal?[] { 160.5m, 158m }, points.Select(p => p.Weight));
            // A day's point is dated at noon.
            Assert.Equal(June3.AddHours(12), points[0].MeasurementDate);
            // The day's comments are joined with each one followed by a newline.
            Assert.Equal("morning" + Environment.NewLine + "evening" + Environment.NewLine, points[0].Comment);
            Assert.Equal(10, points[0].SeriesCount);
            // The range query finds the target when its start date falls inside June 3 to August
            // 2.
            Assert.Equal(150m, scale.GetUsertargetWeightByPatientIdAndDateRange(id, June3, June3.AddDays(60)).Single().TargetWeightPound);
        }

        [Fact]
        public void OverlappingTargetWeightIsRefusedAndTheOtherIsDeleted()
        {
            int id = Screen.AddUser("Target");
            ScaleMeasurementService scale = new ScaleMeasurementService();
            UserTargetWeight first = new UserTargetWeight { PatientId = id, TargetStartDate = June3, TargetDate = June3.AddDays(30), CurrentWeightPound = 160, CurrentWeightKg = 72.6m, TargetWeightPound = 150, TargetWeightKg = 68m, Comment = "summer", CreatedDate = DateTime.Now };

            Assert.True(scale.InsertUserTargetWeight(first).InsertResult > 0);
            // A target whose dates overlap an existing one is refused. The refusal comes back as a
            // negative InsertResult, and the returned object carries the existing target's weight
            // and start date.
            UserTargetWeight overlapping = scale.InsertUserTargetWeight(new UserTargetWeight { PatientId = id, TargetStartDate = June3.AddDays(10), TargetDate = June3.AddDays(40), CurrentWeightPound = 158, CurrentWeightKg = 71.7m, TargetWeightPound = 148, TargetWeightKg = 67.1m, Comment = "", CreatedDate = DateTime.Now });
            Assert.True(overlapping.InsertResult < 0);
            Assert.Equal((150m, June3), (overlapping.TargetWeightPound, overlapping.TargetStartDate));

            UserTargetWeight stored = scale.GetUsertargetWeightByPatientId(id).Single();
            stored.Comment = "summer plan";
            Assert.Equal(1, scale.UpdateUserTargetWeight(stored));
            Assert.Equal("summer plan", scale.GetUsertargetWeightByPatientId(id).Single().Comment);
            Assert.Equal(1, scale.DeleteUsertargetWeightList(new List<int> { stored.TargetWeightId }));
            Assert.Empty(scale.GetUsertargetWeightByPatientId(id));

            // The target before a date is the patient's live one, not the deleted one nor another patient's ending that day.
            scale.InsertUserTargetWeight(new UserTargetWeight { PatientId = Screen.AddUser("Other"), TargetStartDate = June3, TargetDate = June3.AddDays(30), CurrentWeightPound = 200, CurrentWeightKg = 90.7m, TargetWeightPound = 190, TargetWeightKg = 86.2m, Comment = "", CreatedDate = DateTime.Now });
            scale.InsertUserTargetWeight(new UserTargetWeight { PatientId = id, TargetStartDate = June3.AddDays(5), TargetDate = June3.AddDays(30), CurrentWeightPound = 158, CurrentWeightKg = 71.7m, TargetWeightPound = 145, TargetWeightKg = 65.8m, Comment = "", CreatedDate = DateTime.Now });
            // The value returned is in kg: 65.8 is the live target inserted just above, not the
            // deleted 68 nor the other patient's 86.2.
            Assert.Equal(65.8m, new Belrilin.HealthCoach.Data.ScaleMeasurementRepository().GetPreviousTargetWeightByDateandPatientId(id, June3.AddDays(31), June3));
        }

        [Fact]
        public void WaistHipRatioIsAddedOnceAMinuteEditedAndDeleted()
        {
            int id = Screen.AddUser("Waist");
            ScaleMeasurementService scale = new ScaleMeasurementService();
            UserWHRManagement whr = new UserWHRManagement { PatientId = id, MeasurementDate = June3, MeasurementTime = new DateTime().AddHours(8), WaistCircumferenceInches = 32, WaistCircumferenceCm = 81, HipCircumferenceInches = 40, HipCircumferenceCm = 102, WHR = 0.8m, Comment = "" };

            Assert.True(scale.InsertUserWHR(whr) > 0);
            // A second reading with the same date and time is refused with a negative result.
            Assert.True(scale.InsertUserWHR(whr) < 0);

            UserWHRManagement stored = scale.GetUserWHRByPatientId(id).Single();
            Assert.Equal((0.8m, 81m, June3), (stored.WHR, stored.WaistCircumferenceCm, stored.MeasurementDate));
            stored.Comment = "tape";
            Assert.True(scale.UpdateUserWHR(stored) > 0);
            Assert.Equal("tape", scale.GetUserWHRByPatientId(id).Single().Comment);
            // Delete returns the number of rows it removed.
            Assert.Equal(1, scale.DeleteUserWHRList(new List<int> { stored.UserWHRId }));
            Assert.Empty(scale.GetUserWHRByPatientId(id));
        }

        [Fact]
        public void OverviewAveragesTheRangeAndAnalysisCountsDaysPerWeight()
        {
            int id = Screen.AddUser("Overview");
            ScaleMeasurementService scale = new ScaleMeasurementService();
            scale.InsertManualScaleMeasurement(Weighing(id, June3.AddHours(7), 160));
            scale.InsertManualScaleMeasurement(Weighing(id, June3.AddHours(19), 161));
            ScaleMeasurement blankWater = Weighing(id, June3.AddDays(1).AddHours(7), 158.4m);
            blankWater.WaterPct = 0;
            scale.InsertManualScaleMeasurement(blankWater);
            // This reading is kept off the graph, and its 190 lb and 20 % water must not reach the
            // average.
            ScaleMeasurement keptOut = Weighing(id, June3.AddDays(1).AddHours(19), 190);
            keptOut.IncludeInGraph = false;
            keptOut.WaterPct = 20;
            scale.InsertManualScaleMeasurement(keptOut);

            // ucOverviewOfScale.FillData: the graph's readings only, a blank (0) value left out of its average.
            ScaleMeasurement average = scale.GetScaleMeasurementsByPatientIdWithDateRange(id, June3, June3.AddDays(1), true).Single();
            // With the graph flag set, the average weight is (160 + 161 + 158.4) / 3 = 159.8. For
            // water, the blank 0 is dropped, leaving 55 and 55 and an average of 55; with 20
            // included the result would be (55 + 55 + 20) / 3 ≈ 43.3.
            Assert.Equal((159.8m, 55m), (average.WeightPound.Value, average.WaterPct.Value));
            // The BMI bands the client's BodyFatRules.GetBMIValues fills for an adult man.
            GeneralDeclaration.BMIRangeDictionary = new Dictionary<BMI, List<double>>
            {
                { BMI.Underweight, new List<double> { 18.5, 0 } }, { BMI.Normalweight, new List<double> { 25, 18.5 } },
                { BMI.Overweight, new List<double> { 30, 25 } }, { BMI.Obesity, new List<double> { 60, 30 } },
            };
            // Each band's list holds the upper bound, then the lower bound. The analysis returns
            // one entry per weight: June 3 gives 161, June 4 gives 158 and the kept-out 190 does
            // not appear. The entries are listed 158 first, each with a count of one day.
            List<ScaleChartData> days = scale.SelectScaleMeasurementsByPatientIdForDistributedAnalysis(id, June3, June3.AddDays(1));
            Assert.Equal(new decimal?[] { 158m, 161m }, days.Select(d => d.Weight));
            Assert.Equal(new[] { 1, 1 }, days.Select(d => d.SeriesCount));
        }
    }
}
