/*
 * Reads the lookup lists and medications through the data repositories against the test database.
 * The lookup tests check each culture's lists and defaults and the case-insensitive search; the
 * medication test checks the duplicate rule on insert.
 */
using System.Linq;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Data;
using Xunit;

namespace HealthCoach.Tests.Data
{
    [Collection("Database")]
    public class LookupTests
    {
        [Theory]
        [InlineData("en-US", "MM/dd/yyyy", "12-hours", "Imperial")]
        [InlineData("de-DE", "dd.MM.yyyy", "24-hours", "Metric")]
        [InlineData("fr-FR", "dd/MM/yyyy", "24-hours", "Metric")]
        [InlineData("it-IT", "dd/MM/yyyy", "24-hours", "Metric")]
        [InlineData("es-ES", "dd/MM/yyyy", "24-hours", "Metric")]
        public void EveryListOfACultureHasOneDefault(string culture, string dateFormat, string timeFormat, string metricFormat)
        {
            CommonRepository lookups = new CommonRepository();

            // Single throws if a list has no default or more than one, so building this dictionary
            // is itself the one-default check.
            var lists = lookups.GetAllLookupDetails(culture).GroupBy(d => d.Name).ToDictionary(g => g.Key, g => g.Single(d => d.IsDefault).Value);
            Assert.Equal(new[] { "DateFormat", "DoseUnit", "HowTaken", "Language", "MetricFormat", "StrengthUnit", "TimeFormat" }, lists.Keys.OrderBy(k => k));
            Assert.Equal(culture, lists["Language"]);
            Assert.Equal(dateFormat, lists["DateFormat"]);
            Assert.Equal(timeFormat, lists["TimeFormat"]);
            Assert.Equal(metricFormat, lists["MetricFormat"]);
            // GetLookupDetails must return as many rows for the culture as GetAllLookupDetails.
            Assert.Equal(lookups.GetAllLookupDetails(culture).Count, lookups.GetLookupDetails(culture).Count);
        }

        [Fact]
        public void ListIsFoundByNameAndCultureWhateverTheirCase()
        {
            // Name and culture are given in the wrong case, yet the rows come back with the stored
            // spelling of the culture.
            var doseUnits = new CommonRepository().GetLookupDetailsByLookupName("doseunit", "DE-de");

            Assert.Equal(new[] { "Tablette", "Tropfen" }, doseUnits.Select(d => d.DisplayText));
            Assert.All(doseUnits, d => Assert.Equal("de-DE", d.Culture));
            // A culture without lists gives an empty result.
            Assert.Empty(new CommonRepository().GetLookupDetailsByLookupName("DoseUnit", "nl-NL"));
        }

        [Fact]
        public void MedicationNameIsADuplicateWhateverItsCaseUntilDeleted()
        {
            // A fresh patient keeps this test's medications apart from the rows of other tests.
            int patientId = DatabaseFixture.AddPatient("Medication");
            MedicationRepository medications = new MedicationRepository();
            Medication aspirin = new Medication { PatientId = patientId, MedicationName = "Aspirin", Strength = 100, StrengthUnit = "mg", Dose = 1.5m, DoseUnit = "Tablet", HowTaken = "Oral", HowOftenTaken = "", ReasonForTaking = "", Note = "" };
            Assert.Equal("1", medications.InsertMedication(aspirin));

            aspirin.MedicationName = "ASPIRIN";
            // The name differs only in case, so the insert answers with the duplicate message
            // instead of "1".
            Assert.Equal("Duplicate record found.", medications.InsertMedication(aspirin));
            int id = medications.SelectMedicationByPatientId(patientId).Single().MedicationId;
            // The fractional dose is read back as 1.5.
            Assert.Equal(1.5m, medications.SelectMedicationById(id).Dose);
            medications.DeleteMedicationList(new System.Collections.Generic.List<int> { id });
            // Once the medication is deleted, its name no longer counts as a duplicate.
            Assert.Equal("1", medications.InsertMedication(aspirin));
        }
    }
}
