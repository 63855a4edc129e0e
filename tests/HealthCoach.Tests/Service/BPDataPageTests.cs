/*
 * Stores one hand-added reading per case for a new user, and checks that the date-range list and
 * the full list both give it the expected WHO image.
 */
using System;
using System.Linq;
using Belrilin.HealthCoach.Service;
using Xunit;

namespace HealthCoach.Tests.Service
{
    // The BP data page (ucBPDataGrid.GetFilteredData) lists the chosen range with each reading's
    // WHO signal, as the patient's other reading lists carry it.
    [Collection("Database")]
    public class BPDataPageTests
    {
        [Theory]
        [InlineData(118, 75, @"/Images\round_green.png")]
        [InlineData(145, 80, @"/Images\round_yellow.png")]
        [InlineData(150, 102, @"/Images\round_orange.png")]
        [InlineData(185, 90, @"/Images\round_red.png")]
        public void DateRangeListCarriesEachReadingsWHOSignal(int systolic, int diastolic, string image)
        {
            // Appending the systolic value gives each case its own user, so each list holds only
            // that case's reading for Single.
            int id = Screen.AddUser("Signal" + systolic);
            DateTime at = new DateTime(2024, 5, 6, 8, 0, 0);
            MeasurementsService measurements = new MeasurementsService();
            measurements.InsertMeasurementsSingle(BloodPressureTests.Reading(id, at, systolic, diastolic), true);

            Assert.Equal(image, measurements.SelectMeasurementsByPatientIdWithDateRange(id, at.Date, at.Date).Single().ImageForWHO);
            Assert.Equal(image, measurements.SelectMeasurementsByPatientId(id).Single().ImageForWHO);
        }
    }
}
