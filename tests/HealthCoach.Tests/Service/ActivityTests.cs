/*
 * Drives the activity-sensor services against the shared database. Each test adds its own user
 * through Screen and relies on that user then being current in GeneralDeclaration. It stores
 * hand-entered steps built by Entry, then checks the day summaries, the settings read back and the
 * chart rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using Xunit;

namespace HealthCoach.Tests.Service
{
    // Activity settings, entries and chart data.
    [Collection("Database")]
    public class ActivityTests
    {
        static readonly DateTime Aug5 = new DateTime(2024, 8, 5);

        // chAddEditASMeasurement.GetValuesToSave for an entry added by hand.
        static ASMeasurementDetails Entry(DateTime at, int walked, int run = 0, int minutes = 30)
        {
            // Date and time are kept apart: MeasurementTime holds only the time of day on
            // DateTime's zero date. IntensiveDuration is 10 only when run steps are given, so a
            // day's intensive total counts its running entries.
            return new ASMeasurementDetails
            {
                PatientID = GeneralDeclaration.currentSelectedPatientId, MeasurementDate = at.Date, MeasurementTime = new DateTime().Add(at.TimeOfDay),
                StepWalked = walked, StepRun = run, NormalDuration = minutes, IntensiveDuration = run > 0 ? 10 : 0, Comment = "", IncludeInGraph = true,
                IsAddedManually = true, MeasurementMedicationRefToInsert = new List<MeasurementMedicationRef>(),
            };
        }

        [Fact]
        public void SettingsChangeTheGoalAndStrides()
        {
            int id = Screen.AddUser("Walker");
            ASSettings chosen = GeneralDeclaration.ASSettingForCurrentUser;
            chosen.GoalSteps = 12000;
            chosen.StrideWalkCM = 70;
            // The update is expected to report one changed row, and selecting the user again makes
            // the assertion read the settings as that selection loads them.
            Assert.Equal(1, new PatientService().UpdateActivitySensorSettings(chosen));

            Screen.Select(id);
            Assert.Equal((12000, 70), (GeneralDeclaration.ASSettingForCurrentUser.GoalSteps.Value, GeneralDeclaration.ASSettingForCurrentUser.StrideWalkCM.Value));
        }

        [Fact]
        public void EntriesOfADayShareOneSummaryThatFollowsEditsAndDeletes()
        {
            Screen.AddUser("Stepper");
            ASMeasurementService activity = new ASMeasurementService();
            Assert.Equal("1", activity.InsertManualASMeasurement(Entry(Aug5.AddHours(8), 3000)));
            Assert.Equal("1", activity.InsertManualASMeasurement(Entry(Aug5.AddHours(18), 2000, 1000)));

            // Both entries of the day form one summary: 3000 walked at 08:00, plus 2000 walked and
            // 1000 run at 18:00, give 6000 total, 5000 walked, 1000 run and two details.
            ASMeasurements day = activity.GetAllMasterChildRecord(GeneralDeclaration.currentSelectedPatientId, Aug5, Aug5).Single();
            Assert.Equal((6000, 5000, 1000, 2), (day.TotalSteps.Value, day.TotalStepsWalked.Value, day.TotalStepsRun.Value, day.ASMeasurementDetails.Count));

            // Detail 0 is the 08:00 entry, as the new total shows: 4000 + 2000 + 1000 = 7000.
            ASMeasurementDetails edited = day.ASMeasurementDetails[0];
            edited.StepWalked = 4000;
            edited.Comment = "park";
            Assert.Equal("1", activity.UpdateManualASMeasurementDetails(edited, false));
            Assert.Equal(7000, activity.GetAllMasterChildRecord(GeneralDeclaration.currentSelectedPatientId, Aug5, Aug5).Single().TotalSteps);

            // Moving the entry to the next day, with the second argument true, splits the totals
            // into 3000 for the first day and 4000 for the second.
            edited.MeasurementDate = Aug5.AddDays(1);
            Assert.Equal("1", activity.UpdateManualASMeasurementDetails(edited, true));
            List<ASMeasurements> days = activity.GetAllMasterChildRecord(GeneralDeclaration.currentSelectedPatientId, Aug5, Aug5.AddDays(1));
            Assert.Equal(new[] { 3000, 4000 }, days.Select(d => d.TotalSteps.Value));

            // Deleting the moved entry removes the second day's summary entirely, and the last
            // measurement falls back to the first day.
            Assert.Equal(1, activity.DeleteSelectedASMeausrements(new List<int> { edited.ASMeasurementDetailID }));
            Assert.Equal(new[] { Aug5 }, activity.GetAllMasterChildRecord(GeneralDeclaration.currentSelectedPatientId, Aug5, Aug5.AddDays(1)).Select(d => d.MeasurementDate));
            Assert.Equal(Aug5, activity.SelectLastASMeasurementByPatientID(GeneralDeclaration.currentSelectedPatientId).MeasurementDate);
        }

        [Fact]
        public void SameEntryInTheSameMinuteIsRefused()
        {
            Screen.AddUser("Restep");
            ASMeasurementService activity = new ASMeasurementService();
            activity.InsertManualASMeasurement(Entry(Aug5.AddHours(8), 3000));

            // 08:00:30 falls in the same minute as the stored 08:00 entry, so the insert is
            // refused even though its steps differ, and the day stays at 3000.
            Assert.Equal("Duplicate record found.", activity.InsertManualASMeasurement(Entry(Aug5.AddHours(8).AddSeconds(30), 1000)));
            Assert.Equal(3000, activity.GetAllMasterChildRecord(GeneralDeclaration.currentSelectedPatientId, Aug5, Aug5).Single().TotalSteps);
        }

        [Fact]
        public void ChartSumsEachDayAndGivesItsDistancesAndReward()
        {
            Screen.AddUser("Charter");
            ASMeasurementService activity = new ASMeasurementService();
            activity.InsertManualASMeasurement(Entry(Aug5.AddHours(8), 6000));
            activity.InsertManualASMeasurement(Entry(Aug5.AddHours(18), 2000, 1000));
            ASMeasurementDetails hidden = Entry(Aug5.AddDays(1).AddHours(8), 500);
            hidden.IncludeInGraph = false;
            activity.InsertManualASMeasurement(hidden);

            // The next day's only entry is kept out of the graph, so the two-day range yields a
            // single chart row.
            ASChartData day = activity.GetActivitySensorChartData(GeneralDeclaration.currentSelectedPatientId, Aug5, Aug5.AddDays(1)).Single();

            // 6000 + 2000 walked gives 8000 and 30 + 30 minutes gives 60; only the evening entry
            // has run steps, so intensive time is 10.
            Assert.Equal((8000, 1000, 60, 10), (day.StepWalked.Value, day.StepRun.Value, day.NormalDuration.Value, day.IntensiveDuration.Value));
            int walk = GeneralDeclaration.ASSettingForCurrentUser.StrideWalkCM.Value;
            // Walked steps times the stride in centimetres, over 100000 centimetres per kilometre,
            // rounded to one decimal: a 70 cm stride gives 8000 × 70 / 100000 = 5.6.
            Assert.Equal(Math.Round(8000m * walk / 100000, 1, MidpointRounding.AwayFromZero), day.NormalDistanceKm);
            // The reward is taken from all 9000 steps, walked and run together.
            Assert.Equal(GeneralMethods.GetSmileRewadBasedOnTotalStepsWalked(9000), day.SmileLevel);
            Assert.True(day.IsManually);
        }
    }
}
