/*
 * Exercises the glucose services the way the client's screens call them. Each test first calls
 * Screen.AddUser, which inserts a patient with default settings and loads the GeneralDeclaration
 * caches; the Reading helper then takes the current patient id and the meal blocks from those
 * caches. Readings go in by hand or through DataTransferService and are read back through the
 * listing, distribution and graph queries. Being in the xUnit "Database" collection, these tests
 * do not run in parallel with the other classes in that collection, which share the same store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.SupportLib.Measure;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using Xunit;

namespace HealthCoach.Tests.Service
{
    // Glucose settings, readings and analysis.
    [Collection("Database")]
    public class GlucoseTests
    {
        /// <summary>
        /// A fixed day, so that every reading and every date-range query in the tests lands on a
        /// known date.
        /// </summary>
        static readonly DateTime July8 = new DateTime(2024, 7, 8);

        // ChAddEditGlucoseMeasurements.GetValuesFromUserControl for a reading added by hand in mg/dL.
        static GlucoseMeasurement Reading(DateTime at, decimal mgdl, string meal, GlucoseMealTiming marking = GlucoseMealTiming.Pre)
        {
            // The date and the time are stored apart: MeasurementDate keeps only the day, and
            // MeasurementTime carries the time of day on top of new DateTime(), which is
            // 0001-01-01. The block id comes from the first cached duration setting whose Duration
            // equals meal, so the current user's settings must already be loaded, and First throws
            // for an unknown meal name.
            return new GlucoseMeasurement
            {
                PatientId = GeneralDeclaration.currentSelectedPatientId, MeasurementDate = at.Date, MeasurementTime = new DateTime().Add(at.TimeOfDay),
                Unit = "mg_dL", SugarLevelMgDL = mgdl, SugarLevelMMOLL = GeneralMethods.ConvertMGDLtoMMOL(mgdl), IncludeInGraph = true, Marking = (short)marking,
                DeviceClassDurationSettingId = GeneralDeclaration.DurationSettingsForCurrentUser.First(d => d.Duration == meal).DeviceClassDurationSettingID,
                Comment = "", IsAddedManually = true, MeasurementMedicationRefToInsert = new List<MeasurementMedicationRef>(),
            };
        }

        [Fact]
        public void SettingsChangeUnitTargetsAndBlocksAndRestoreDefaults()
        {
            int id = Screen.AddUser("Sugar");
            GlucoseSettings chosen = GeneralDeclaration.GlucoseSettingForCurrentUser;
            chosen.DisplayUnit = "mmol_L";
            chosen.TargetStartValue_mmol = 5.0m;
            chosen.TargetEndValue_mmol = 7.5m;
            PatientService patients = new PatientService();
            // UpdateGlucoseSettings is expected to report one changed row, and
            // UpdateDeviceDurations below reports four, one for each duration row of class 2.
            Assert.Equal(1, patients.UpdateGlucoseSettings(chosen));
            // Only "Breakfast" is changed, but all of the class's rows are sent back. Single
            // requires exactly one Breakfast row among them.
            List<DeviceClassDurationSettings> blocks = GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.DeviceClassId == 2).ToList();
            blocks.Single(d => d.Duration == "Breakfast").StartTime = new DateTime().AddHours(5);
            Assert.Equal(4, patients.UpdateDeviceDurations(blocks));

            // chosen is the same object as the cached GlucoseSettingForCurrentUser, so asserting
            // without this reload would pass without touching the store. Select rebuilds the
            // caches from the services.
            Screen.Select(id);
            Assert.Equal(("mmol_L", 5.0m, 7.5m), (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit, GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol.Value, GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol.Value));
            Assert.Equal(5, GeneralDeclaration.DurationSettingsForCurrentUser.Single(d => d.Duration == "Breakfast").StartTime.Value.Hour);

            // The defaults are written over the saved values. After the reload they read back as
            // mg_dL, a 6.0 mmol target start and a Breakfast block starting at hour 4.
            patients.UpdateGlucoseSettings(GeneralMethods.CreateDefaultGlucoseSettings());
            patients.UpdateDeviceDurations(GeneralMethods.CreateDefaultDeviceClassDurationForGlucose());
            Screen.Select(id);
            Assert.Equal(("mg_dL", 6.0m), (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit, GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol.Value));
            Assert.Equal(4, GeneralDeclaration.DurationSettingsForCurrentUser.Single(d => d.Duration == "Breakfast").StartTime.Value.Hour);
        }

        [Fact]
        public void ReadingIsAddedEditedListedInTheUsersUnitAndDeleted()
        {
            Screen.AddUser("Glucose");
            GlucoseMeasurementService glucose = new GlucoseMeasurementService();
            // The insert reports success as the string "1", not as a count.
            Assert.Equal("1", glucose.InsertManualGlucoseMeasurement(Reading(July8.AddHours(6), 180, "Breakfast")));
            Assert.Equal("1", glucose.InsertManualGlucoseMeasurement(Reading(July8.AddHours(12), 95, "Lunch", GlucoseMealTiming.Post)));

            List<GlucoseMeasurement> listed = glucose.GetGlucoseMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId, July8, July8, false, "");
            // The default display unit is mg_dL, so SugarLevelForSettingsUnit equals the mg/dL
            // values as entered. The two readings get different target colours.
            Assert.Equal(new[] { 180m, 95m }, listed.Select(g => g.SugarLevelForSettingsUnit));
            Assert.Equal(new[] { "#FF5555", "#FFA500" }, listed.Select(g => g.GlucoseTargetColor));
            // DayDuration joins the marking and the meal name, for example Pre plus Breakfast
            // gives "Pre_Breakfast".
            Assert.Equal(new[] { "Pre_Breakfast", "Post_Lunch" }, listed.Select(g => g.DayDuration));

            GlucoseMeasurement edited = Reading(July8.AddHours(6), 140, "Breakfast");
            // The update is keyed by the existing id. Every other field comes from a freshly built
            // reading.
            edited.GlucoseMeasurementID = listed[0].GlucoseMeasurementID;
            edited.Comment = "fasting";
            edited.UpdatedDate = DateTime.Now;
            Assert.Equal("1", glucose.UpdateManualGlucoseMeasurement(edited));
            GlucoseMeasurement stored = glucose.GetGlucoseMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId, July8, July8, false, "")[0];
            // After the edit from 180 to 140, the reading gets a third colour, different from the
            // two seen above.
            Assert.Equal((140m, "fasting", "#55CA8A"), (stored.SugarLevelMgDL, stored.Comment, stored.GlucoseTargetColor));

            Assert.Equal(1, glucose.DeleteGlucoseMeasurementList(new List<int> { stored.GlucoseMeasurementID }));
            Assert.Equal(new[] { 95m }, glucose.GetGlucoseMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId, July8, July8, false, "").Select(g => g.SugarLevelMgDL));
            // Once the 06:00 reading is deleted, the 95 mg/dL reading is the only one left, so it
            // is the last one.
            Assert.Equal(95m, glucose.GetLastGlucoseMeasurementByPatientId(GeneralDeclaration.currentSelectedPatientId).Single().SugarLevelMgDL);
        }

        [Fact]
        public void DistributionCountsBlockAveragesBelowWithinAndAboveTarget()
        {
            Screen.AddUser("Spread");
            GlucoseMeasurementService glucose = new GlucoseMeasurementService();
            // The two Breakfast readings on July 8 (100 and 140) fall in one day-and-block group,
            // Lunch on July 8 (200) in another, and Lunch on July 9 (90) in a third.
            glucose.InsertManualGlucoseMeasurement(Reading(July8.AddHours(6), 100, "Breakfast"));
            glucose.InsertManualGlucoseMeasurement(Reading(July8.AddHours(6.5), 140, "Breakfast"));
            glucose.InsertManualGlucoseMeasurement(Reading(July8.AddHours(12), 200, "Lunch"));
            glucose.InsertManualGlucoseMeasurement(Reading(July8.AddDays(1).AddHours(12), 90, "Lunch"));

            List<GlucoseChartData> grades = glucose.SelectGlucoseMeasurementsByPatientIdAndFiltersForDistributedChart(GeneralDeclaration.currentSelectedPatientId, July8, July8.AddDays(1));

            // Each day-and-block group is graded by its average. Breakfast averages (100+140)/2 =
            // 120 and is within target, 200 is above, and 90 is below. This gives one group per
            // grade, in the order below, within, above.
            Assert.Equal(new[] { "BelowTarget", "WithinTarget", "AboveTarget" }, grades.Select(g => g.GlucoseTargetsGrade.ToString()));
            Assert.Equal(new[] { 1, 1, 1 }, grades.Select(g => g.SeriesCount));
            Assert.Equal(120m, grades[1].AllData.Single().SugarLevel);
            // A range with no readings returns an empty list, not three grades with zero counts.
            Assert.Empty(glucose.SelectGlucoseMeasurementsByPatientIdAndFiltersForDistributedChart(GeneralDeclaration.currentSelectedPatientId, July8.AddDays(5), July8.AddDays(6)));
        }

        [Fact]
        public void GraphHasOnePointPerDayAndBlockAtTheBlocksHour()
        {
            Screen.AddUser("Curve");
            GlucoseMeasurementService glucose = new GlucoseMeasurementService();
            glucose.InsertManualGlucoseMeasurement(Reading(July8.AddHours(6), 100, "Breakfast"));
            glucose.InsertManualGlucoseMeasurement(Reading(July8.AddHours(6.5), 140, "Breakfast"));
            glucose.InsertManualGlucoseMeasurement(Reading(July8.AddHours(12), 200, "Lunch"));

            // The graph also averages per day and block: 100 and 140 become one point of 120, and
            // 200 stays alone.
            List<GlucoseChartData> points = glucose.SelectGlucoseMeasurementsByPatientIdAndFiltersForChart(GeneralDeclaration.currentSelectedPatientId, July8, July8);

            Assert.Equal(new decimal?[] { 120m, 200m }, points.Select(p => p.SugarLevel));
            // The points are placed at 03:00 and 09:00 of the day, not at the readings' own times.
            Assert.Equal(new[] { July8.AddHours(3), July8.AddHours(9) }, points.Select(p => p.MeasurementDate));
            // IsManually reflects the IsAddedManually flag that Reading sets.
            Assert.True(points[0].IsManually);
        }

        [Theory]
        [InlineData(630)]
        [InlineData(20)]
        public void ReadingOutOfTheMetersRangeIsKeptButLeftOutOfTheGraph(int mgdl)
        {
            // The name includes the value, so each InlineData case creates its own patient.
            int id = Screen.AddUser("Range" + mgdl);
            // The mmol values are derived by dividing by 18.02. For 630 mg/dL that gives about
            // 34.96.
            List<BloodGlucose> fromDevice = new List<BloodGlucose>
            {
                new BloodGlucose { Date = July8, Time = July8.AddHours(8), SugarInmgdL = 120, SugarInmmolL = 6.7m, MeasurementType = General.MeasurementType.After_Meal },
                new BloodGlucose { Date = July8, Time = July8.AddHours(8.5), SugarInmgdL = mgdl, SugarInmmolL = mgdl / 18.02m, MeasurementType = General.MeasurementType.After_Meal },
            };
            GlucoseMeasurementService glucose = new GlucoseMeasurementService();
            // Both readings are stored, 630 and 20 included. The count of 2 shows that an
            // out-of-range value is not rejected at insert.
            Assert.Equal(2, glucose.InsertGlucoseMeasurement(new DataTransferService().PrepareMeasurementsFromRecivedGlucoseData(fromDevice, (int)Belrilin.HealthCoach.Core.Enums.Devices.GL44_mgdL, "mg_dL")));

            // The listing keeps both readings in time order and flags only the out-of-range one as
            // IsInvalidData.
            Assert.Equal(new[] { false, true }, glucose.GetGlucoseMeasurementsByPatientIdWithDateRange(id, July8, July8, false, "").Select(g => g.IsInvalidData));
            // The chart query leaves the flagged reading out, so only the 120 point remains.
            Assert.Equal(new decimal?[] { 120m }, glucose.SelectGlucoseMeasurementsByPatientIdAndFiltersForChart(id, July8, July8).Select(p => p.SugarLevel));
        }
    }
}
