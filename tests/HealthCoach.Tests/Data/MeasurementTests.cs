/*
 * Writes readings of the four kinds through their repositories and reads them back by patient and
 * date range, the way the services do. Insert and Read hide the differences between the kinds, so
 * the theories run the same checks for each: whole-day ranges with open bounds, duplicates within
 * a minute, the scale average and deletion. Each test adds its own patient, so other tests' rows
 * never appear in its reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Data;
using Xunit;

namespace HealthCoach.Tests.Data
{
    // Readings of each kind written and read the way the services call the repositories.
    [Collection("Database")]
    public class MeasurementTests
    {
        /// <summary>
        /// The 15 seconds let a reading 30 seconds later still fall in the same minute, as the
        /// duplicate test needs.
        /// </summary>
        static readonly DateTime March7 = new DateTime(2024, 3, 7, 8, 30, 15);

        // Writes one reading of the kind at the given time; returns the repository's answer.
        static string Insert(string kind, int patientId, DateTime at, decimal value)
        {
            List<MeasurementMedicationRef> none = new List<MeasurementMedicationRef>();
            // Each kind gets the bare date in MeasurementDate and the full time in
            // MeasurementTime; the value becomes systolic, mg/dL, kilograms or steps.
            switch (kind)
            {
                case "BloodPressure":
                    return new MeasurementsRepository().InsertMeasurementsManual(new Measurements
                    {
                        PatientId = patientId, Systolic = (int)value, Diastolic = 80, Pulse = 60, MeasurementDate = at.Date, MeasurementTime = at,
                        StressLevel = 5, IsAddedManually = true, DeviceClassDurationSettingId = DatabaseFixture.Window(patientId, 1), MeasurementMedicationRefToInsert = none,
                    });
                case "Glucose":
                    // The mmol/L value is derived from mg/dL at 18, to one decimal.
                    return new GlucoseMeasurementRepository().InsertManualGlucoseMeasurement(new GlucoseMeasurement
                    {
                        PatientId = patientId, MeasurementDate = at.Date, MeasurementTime = at, SugarLevelMgDL = value, SugarLevelMMOLL = Math.Round(value / 18m, 1),
                        Comment = "", Unit = "mg_dL", Marking = 0, DeviceClassDurationSettingId = DatabaseFixture.Window(patientId, 2), MeasurementMedicationRefToInsert = none,
                    });
                case "Scale":
                    // Pounds are derived from kilograms at 2.2046, to one decimal.
                    return new ScaleMeasurementRepository().InsertManualScaleMeasurement(new ScaleMeasurement
                    {
                        PatientId = patientId, MeasurementDate = at.Date, MeasurementTime = at, WeightKg = value, WeightPound = Math.Round(value * 2.2046m, 1),
                        BodyFatPct = 21.5m, Comment = "", MeasurementMedicationRefToInsert = none,
                    });
                default:
                    // ASMeasurementService: a day's details hang under one ASMeasurements row.
                    ASMeasurementRepository activity = new ASMeasurementRepository();
                    activity.GetASMeasurementsByPatientIdWithDateRange(patientId, at.Date, at.Date);
                    // The id of the day's ASMeasurements row becomes the detail's ASMeasurementId.
                    int master = activity.InsertIntoASMeasurements(new ASMeasurements
                    {
                        PatientID = patientId, MeasurementDate = at.Date, TotalDuration = 30, TotalNormalDuration = 30, TotalIntensiveDuration = 0, TotalSteps = (int)value,
                        TotalStepsWalked = (int)value, TotalStepsRun = 0, TotalDistanceKm = 0.5m, TotalNormalDistanceKm = 0.5m, TotalIntensiveDistanceKm = 0, TotalDistanceMile = 0.3m,
                        TotalNormalDistanceMile = 0.3m, TotalIntensiveDistanceMile = 0, StrideWalkCm = 55, StrideRunCm = 75, SmileLevel = 1, DailyKKcal = 20.5m, FatBurntGram = 1.5m, FatBurntOunce = 0.1m,
                    });
                    return activity.InsertManualASMeasurement(new ASMeasurementDetails
                    {
                        ASMeasurementId = master, PatientID = patientId, MeasurementDate = at.Date, MeasurementTime = at, NormalDuration = 30, IntensiveDuration = 0,
                        StepWalked = (int)value, StepRun = 0, Comment = "", IsAddedManually = true, MeasurementMedicationRefToInsert = none,
                    });
            }
        }

        // The date and time of each reading the date-range read returns, in its order.
        static List<DateTime> Read(string kind, int patientId, DateTime from, DateTime to)
        {
            // Blood pressure and glucose reads return MeasurementDate with the time already in it;
            // for scale and activity the time is taken from MeasurementTime and added to the date.
            switch (kind)
            {
                case "BloodPressure":
                    return new MeasurementsRepository().SelectMeasurementsByPatientIdWithDateRange(patientId, from, to).Select(m => m.MeasurementDate.Value).ToList();
                case "Glucose":
                    return new GlucoseMeasurementRepository().GetGlucoseMeasurementsByPatientIdWithDateRange(patientId, from, to, "mg_dL").Select(m => m.MeasurementDate).ToList();
                case "Scale":
                    return new ScaleMeasurementRepository().GetScaleMeasurementsByPatientIdWithDateRange(patientId, from, to).Select(m => m.MeasurementDate.Date.Add(m.MeasurementTime.TimeOfDay)).ToList();
                default:
                    return new ASMeasurementRepository().GetASMeasurementsByPatientIdWithDateRange(patientId, from, to).Select(m => m.MeasurementDate.Date.Add(m.MeasurementTime.Value.TimeOfDay)).ToList();
            }
        }

        [Fact]
        public void ManualBloodPressureReadingIsListedForItsDay()
        {
            int patientId = DatabaseFixture.AddPatient("Reading");
            Assert.Equal("1", Insert("BloodPressure", patientId, March7, 120));

            // MeasurementDate is expected back with the full time, though the insert passed only
            // the date.
            Measurements reading = Assert.Single(new MeasurementsRepository().SelectMeasurementsByPatientIdWithDateRange(patientId, March7.Date, March7.Date));
            Assert.Equal(120, reading.Systolic);
            Assert.Equal(March7, reading.MeasurementDate);
            Assert.Equal(TimePeriod.Morning, reading.TimePeriod);
            Assert.Equal(5, reading.StressLevel);
        }

        [Theory]
        [InlineData("BloodPressure")]
        [InlineData("Glucose")]
        [InlineData("Scale")]
        [InlineData("Activity")]
        public void DateRangeKeepsWholeDaysAndOpenBounds(string kind)
        {
            int patientId = DatabaseFixture.AddPatient("Range" + kind);
            // The day before at 22:30:15, the test day at 08:30:15 and the day after at 00:30:15,
            // so a reading lies just outside each end of the day.
            DateTime[] days = { March7.AddDays(-1).AddHours(14), March7, March7.AddDays(1).AddHours(-8) };
            // Written newest first, so the ordered asserts show the read sorts by time, not by
            // insertion.
            foreach (DateTime day in days.Reverse())
                Assert.Equal("1", Insert(kind, patientId, day, 100));

            Assert.Equal(new[] { days[1] }, Read(kind, patientId, March7.Date, March7.Date));
            // DateTime.MinValue as the start leaves the range open below, and as the end open
            // above; with both it returns all three readings.
            Assert.Equal(days.Take(2), Read(kind, patientId, DateTime.MinValue, March7.Date));
            Assert.Equal(days.Skip(1), Read(kind, patientId, March7.Date, DateTime.MinValue));
            Assert.Equal(days, Read(kind, patientId, DateTime.MinValue, DateTime.MinValue));
            Assert.Empty(Read(kind, patientId, March7.AddDays(2), March7.AddDays(30)));
        }

        [Theory]
        [InlineData("BloodPressure")]
        [InlineData("Glucose")]
        [InlineData("Scale")]
        [InlineData("Activity")]
        public void SameReadingInTheSameMinuteIsADuplicate(string kind)
        {
            int patientId = DatabaseFixture.AddPatient("Duplicate" + kind);
            Assert.Equal("1", Insert(kind, patientId, March7, 100));

            // 08:30:45 falls in the same minute as 08:30:15, so the reading is refused; 08:31:15
            // and the next day are accepted.
            Assert.Equal("Duplicate record found.", Insert(kind, patientId, March7.AddSeconds(30), 100));
            Assert.Equal("1", Insert(kind, patientId, March7.AddMinutes(1), 100));
            Assert.Equal("1", Insert(kind, patientId, March7.AddDays(1), 100));
        }

        [Fact]
        public void ScaleAverageOfTheRangeKeepsDecimals()
        {
            int patientId = DatabaseFixture.AddPatient("Average");
            // Hour 8 gives 70 and hour 10 gives 71, so the test day holds 70 and 71, and the 70
            // five days on lies outside the range.
            foreach (DateTime at in new[] { March7, March7.AddHours(2), March7.AddDays(5) })
                Insert("Scale", patientId, at, at.Hour == 8 ? 70 : 71);

            ScaleMeasurement average = new ScaleMeasurementRepository().GetAverageScaleMeasurementsByPatientIdWithDateRange(patientId, March7.Date, March7.Date);
            // (70 + 71) / 2 = 70.5 must keep its half.
            Assert.Equal(70.5m, average.WeightKg);
            Assert.Equal(21.5m, average.BodyFatPct);
        }

        [Fact]
        public void SoftDeletedReadingIsHiddenAndMayBeEnteredAgain()
        {
            int patientId = DatabaseFixture.AddPatient("Deleted");
            MeasurementsRepository repository = new MeasurementsRepository();
            Insert("BloodPressure", patientId, March7, 120);
            int id = repository.SelectMeasurementsByPatientId(patientId).Single().MeasurementID;

            // The delete answers with the number of readings removed.
            Assert.Equal(1, repository.DeleteSelectedMeasurements(new List<int> { id }));

            Assert.Empty(repository.SelectMeasurementsByPatientId(patientId));
            // The hidden row no longer blocks a duplicate, and the re-entered reading gets a new
            // id.
            Assert.Equal("1", Insert("BloodPressure", patientId, March7, 120));
            Assert.NotEqual(id, repository.SelectMeasurementsByPatientId(patientId).Single().MeasurementID);
        }
    }
}
