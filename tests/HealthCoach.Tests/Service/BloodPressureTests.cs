/*
 * Exercises the blood pressure services on the shared database. Each test adds a user, stores
 * hand-entered readings built by Reading, and checks several things: which period a reading lands
 * in, edits and deletes, refusal of duplicates and empty values, period averages, and the graph
 * and grade distribution. The data page and device transfer tests also use Reading to put readings
 * in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using Xunit;

namespace HealthCoach.Tests.Service
{
    // Blood pressure settings, readings and analysis.
    [Collection("Database")]
    public class BloodPressureTests
    {
        static readonly DateTime May6 = new DateTime(2024, 5, 6);

        // chBPEditData.GetValuesFromUserControl for a reading added by hand.
        public static Measurements Reading(int patientId, DateTime at, int systolic, int diastolic = 80)
        {
            // Only the time of day is kept, on DateTime's zero date; the date travels separately
            // in MeasurementDate.
            DateTime time = new DateTime().Add(at.TimeOfDay);
            // The duration setting id is looked up from the time when the reading is built, so a
            // reading built before the patient's windows change carries the id chosen under the
            // old windows.
            return new Measurements
            {
                PatientId = patientId, MeasurementDate = at.Date, MeasurementTime = time, Systolic = systolic, Diastolic = diastolic, Pulse = 70,
                Comment = "", HeartRhythmDisturbance = false, RestIndicator = true, IncludeInGraph = true, StressLevel = 5, IsAddedManually = true,
                MeasurementMedicationRefToInsert = new List<MeasurementMedicationRef>(),
                DeviceClassDurationSettingId = HelperMethods.GetDeviceClassDurationSettingId(time, (int)DeviceClassName.BloodPressure, patientId),
            };
        }

        [Fact]
        public void ChangedTimeWindowsPlaceReadingsInTheirPeriodAndRestoreDefaults()
        {
            int id = Screen.AddUser("Pressure");
            // Morning is widened to end at 10:00 and Daytime moved to start at 10:01.
            List<DeviceClassDurationSettings> windows = GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.DeviceClassId == 1).ToList();
            DeviceClassDurationSettings morning = windows.Single(d => d.Duration == "Morning");
            morning.EndTime = new DateTime().Add(new TimeSpan(10, 0, 0));
            windows.Single(d => d.Duration == "Daytime").StartTime = new DateTime().Add(new TimeSpan(10, 1, 0));
            PatientService patients = new PatientService();
            Assert.Equal(4, patients.UpdateDeviceDurations(windows));
            Screen.ChooseDevices(id, Belrilin.HealthCoach.Core.Enums.Devices.BM70);

            // 09:30 lies after the default Morning end of 09:00 checked below, so landing in
            // Morning shows the widened window is in use.
            Assert.Equal("1", new MeasurementsService().InsertMeasurementsSingle(Reading(id, May6.AddHours(9.5), 125), true));
            Assert.Equal(TimePeriod.Morning, new MeasurementsService().SelectMeasurementsByPatientIdWithDateRange(id, May6, May6).Single().TimePeriod);

            // The defaults are written back and the user is selected again, after which Morning
            // once more ends at 09:00.
            patients.UpdateDeviceDurations(GeneralMethods.CreateDefaultDeviceClassDurationForBloodPresure());
            Screen.Select(id);
            Assert.Equal(new TimeSpan(9, 0, 0), GeneralDeclaration.DurationSettingsForCurrentUser.Single(d => d.DeviceClassId == 1 && d.Duration == "Morning").EndTime.Value.TimeOfDay);
        }

        [Fact]
        public void ReadingIsAddedEditedListedAndDeleted()
        {
            int id = Screen.AddUser("Reader");
            MeasurementsService measurements = new MeasurementsService();
            // Two readings at 07:30 and 19:00; the list returns the 07:30 one first.
            Assert.Equal("1", measurements.InsertMeasurementsSingle(Reading(id, May6.AddHours(7.5), 135), true));
            Assert.Equal("1", measurements.InsertMeasurementsSingle(Reading(id, May6.AddHours(19), 118), true));

            Measurements stored = measurements.SelectMeasurementsByPatientIdWithDateRange(id, May6, May6).First();
            // The listed MeasurementDate carries the time as well, and for 135 over 80 the service
            // gives a MAD of 98.
            Assert.Equal((May6.AddHours(7.5), TimePeriod.Morning, 98), (stored.MeasurementDate.Value, stored.TimePeriod, stored.MAD.Value));

            // The edit is a fresh Reading that carries the stored MeasurementID, so the update
            // addresses that row.
            Measurements edited = Reading(id, May6.AddHours(7.5), 165);
            edited.MeasurementID = stored.MeasurementID;
            edited.Comment = "after coffee";
            edited.IsAddedManually = true;
            Assert.Equal("1", measurements.UpdateMeasurements(edited));
            stored = measurements.SelectMeasurementsByPatientIdWithDateRange(id, May6, May6).First();
            Assert.Equal((165, "after coffee"), (stored.Systolic.Value, stored.Comment));

            // Deleting the morning reading leaves only 118, which also becomes the last
            // measurement.
            Assert.Equal(1, measurements.DeleteSelectedMeasurements(new List<int> { stored.MeasurementID }));
            Assert.Equal(new[] { 118 }, measurements.SelectMeasurementsByPatientIdWithDateRange(id, May6, May6).Select(m => m.Systolic.Value));
            Assert.Equal(118, measurements.SelectLastMeasurementsByPatientId(id).Systolic);
        }

        [Fact]
        public void SameReadingInTheSameMinuteOrAnEmptyValueIsRefused()
        {
            int id = Screen.AddUser("Twice");
            MeasurementsService measurements = new MeasurementsService();
            measurements.InsertMeasurementsSingle(Reading(id, May6.AddHours(8), 130), true);
            measurements.InsertMeasurementsSingle(Reading(id, May6.AddHours(9), 130), true);

            // 08:00:20 falls in the minute of the stored 08:00 reading, so the insert is refused.
            Assert.Equal("Duplicate record found.", measurements.InsertMeasurementsSingle(Reading(id, May6.AddHours(8).AddSeconds(20), 130), true));
            Measurements moved = Reading(id, May6.AddHours(8), 130);
            // Moving the 09:00 reading, the last one listed, onto 08:00 is refused the same way on
            // update, and both rows stay.
            moved.MeasurementID = measurements.SelectMeasurementsByPatientIdWithDateRange(id, May6, May6).Last().MeasurementID;
            Assert.Equal("Duplicate record found.", measurements.UpdateMeasurements(moved));
            Assert.Equal(2, measurements.SelectMeasurementsByPatientIdWithDateRange(id, May6, May6).Count);

            // A null systolic value makes the insert return the error message and store nothing,
            // so the count stays at two.
            Measurements empty = Reading(id, May6.AddHours(10), 130);
            empty.Systolic = null;
            Assert.Equal("Error occurred.", measurements.InsertMeasurementsSingle(empty, true));
            Assert.Equal(2, measurements.SelectMeasurementsByPatientIdWithDateRange(id, May6, May6).Count);
        }

        [Fact]
        public void AnalysisAveragesEachPeriodByDayOverTheRange()
        {
            int id = Screen.AddUser("Analysis");
            MeasurementsService measurements = new MeasurementsService();
            measurements.InsertMeasurementsSingle(Reading(id, May6.AddHours(7), 120), true);
            measurements.InsertMeasurementsSingle(Reading(id, May6.AddHours(8), 140), true);
            measurements.InsertMeasurementsSingle(Reading(id, May6.AddDays(1).AddHours(7), 150), true);
            measurements.InsertMeasurementsSingle(Reading(id, May6.AddHours(19), 110, 70), true);
            Measurements hidden = Reading(id, May6.AddHours(12), 200);
            hidden.IncludeInGraph = false;
            measurements.InsertMeasurementsSingle(hidden, true);

            // List 0 holds one average per day: 120 and 140 on the first day give 130, and the
            // next day's lone 150 gives 150.
            List<List<Measurements>> averages = measurements.SelectMeasurementsByPatientIdAndFiltersForAverage(id, May6, May6.AddDays(2), true, true, true, true);

            Assert.Equal(new[] { 130.0, 150.0 }, averages[0].Select(a => a.AvgSystolic));
            // The 12:00 reading of 200 is kept out of the graph, so it adds no average to any
            // list.
            Assert.Empty(averages[1]);
            Assert.Equal((110.0, 70.0, TimePeriod.Evening), (averages[2].Single().AvgSystolic, averages[2].Single().AvgDiastolic, averages[2].Single().TimePeriod));
            Assert.Empty(averages[3]);
            // A range holding no readings yields null rather than empty lists.
            Assert.Null(measurements.SelectMeasurementsByPatientIdAndFiltersForAverage(id, May6.AddDays(5), May6.AddDays(6), true, true, true, true));
        }

        [Fact]
        public void GraphAndDistributionShowDayAveragesInTheirGradeColour()
        {
            int id = Screen.AddUser("Graph");
            MeasurementsService measurements = new MeasurementsService();
            measurements.InsertMeasurementsSingle(Reading(id, May6.AddHours(7), 150, 95), true);
            measurements.InsertMeasurementsSingle(Reading(id, May6.AddHours(8), 170, 95), true);
            measurements.InsertMeasurementsSingle(Reading(id, May6.AddHours(19), 185, 100), true);
            measurements.InsertMeasurementsSingle(Reading(id, May6.AddDays(1).AddHours(7), 125, 82), true);

            List<ChartData> graph = measurements.SelectMeasurementsByPatientIdAndFiltersForChart(id, May6, May6.AddDays(1));
            // The graph gives one point per day and period: 150 and 170 at 07:00 and 08:00 average
            // to 160, then 185 in the evening, then the next day's 125.
            Assert.Equal(new[] { 160, 185, 125 }, graph.Select(p => p.Systolic));
            // The tooltip for the first morning lists the raw readings behind that 160.
            Assert.Equal(new[] { 150, 170 }, measurements.GetChartTooltipData(id, May6, TimePeriod.Morning).Select(t => t.Systolic));

            // The counts follow the day-and-period averages: 160 over 95 counts in Grade2, 185
            // over 100 in Grade3 and 125 over 82 in Normal, which leaves Grade1 empty.
            List<ChartData> pie = measurements.PrepareDataForPieChart(measurements.SelectMeasurementsByPatientIdForDistributedAnalysis(id, May6, May6.AddDays(1)).SelectMany(t => t).ToList());
            // All six grades come back, including those with a count of 0.
            Assert.Equal(6, pie.Count);
            Assert.Equal((1, "#aaff0000"), (pie.Single(p => p.Grade == WHOGrade.Grade3).SeriesCount, pie.Single(p => p.Grade == WHOGrade.Grade3).SeriesColor));
            Assert.Equal((1, "#aaffc000"), (pie.Single(p => p.Grade == WHOGrade.Grade2).SeriesCount, pie.Single(p => p.Grade == WHOGrade.Grade2).SeriesColor));
            Assert.Equal((0, "#aaffff00"), (pie.Single(p => p.Grade == WHOGrade.Grade1).SeriesCount, pie.Single(p => p.Grade == WHOGrade.Grade1).SeriesColor));
            Assert.Equal(1, pie.Single(p => p.Grade == WHOGrade.Normal).SeriesCount);
        }
    }
}
