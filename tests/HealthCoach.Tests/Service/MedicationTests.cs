/*
 * Saves medications through MedicationService and links them to blood pressure readings, as the
 * medication dialogs do. Medicine builds a Medication for the current patient, filling each unit
 * from the single default entry of its lookup list. Reload goes back through Screen.Select so that
 * the per-user medication and link caches are rebuilt from the store before each check. The link
 * test first links one reading, then links a list of readings, and reads the combined comment text
 * back from the measurement listing.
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
    // The medication list and its links to measurements.
    [Collection("Database")]
    public class MedicationTests
    {
        // chAddEditMedication.GetValuesFromUserControl with the lists' default units.
        static Medication Medicine(string name)
        {
            // Single(l => l.IsDefault) requires exactly one default entry in each lookup list for
            // the current culture. Zero defaults or several would throw.
            CommonService lookups = new CommonService();
            string culture = GeneralDeclaration.CurrentAppCulture;
            return new Medication
            {
                PatientId = GeneralDeclaration.currentSelectedPatientId, MedicationName = name, Strength = 100,
                StrengthUnit = lookups.GetLookupDetailsByLookupMasterId("StrengthUnit", culture).Single(l => l.IsDefault).Value,
                Dose = 1, DoseUnit = lookups.GetLookupDetailsByLookupMasterId("DoseUnit", culture).Single(l => l.IsDefault).Value,
                HowTaken = lookups.GetLookupDetailsByLookupMasterId("HowTaken", culture).Single(l => l.IsDefault).Value,
                HowOftenTaken = "daily", ReasonForTaking = "", Note = "",
            };
        }

        // HelperClass.SelectMedicationForAllUsers and SelectMedicationAndMedicationRefByPatientId after a save.
        static void Reload()
        {
            // Select calls Start again, which reloads every user's medications and links and then
            // filters them to this patient. Without the reload, the GeneralDeclaration lists would
            // still show the state from before the save.
            Screen.Select(GeneralDeclaration.currentSelectedPatientId);
        }

        [Fact]
        public void MedicationIsAddedOnceAndRenamed()
        {
            Screen.AddUser("Pills", "Advanced");
            MedicationService medications = new MedicationService();
            Assert.Equal("1", medications.InsertMedication(Medicine("Aspirin")));
            // The second insert differs from the first only in letter case, and it is refused with
            // a message instead of "1", so the name match ignores case.
            Assert.Equal("Duplicate record found.", medications.InsertMedication(Medicine("aspirin")));
            Reload();

            // Single proves the refused duplicate left no second row.
            Medication stored = GeneralDeclaration.masterMedicationsForCurrentUser.Single();
            Assert.Equal(("mg", "Tablet", "Oral"), (stored.StrengthUnit, stored.DoseUnit, stored.HowTaken));
            Medication renamed = Medicine("Aspirin Protect");
            // The update is matched by MedicationId. All other fields come from the new object.
            renamed.MedicationId = stored.MedicationId;
            Assert.Equal("1", medications.UpdateMedication(renamed));
            Reload();
            Assert.Equal("Aspirin Protect", GeneralDeclaration.masterMedicationsForCurrentUser.Single().MedicationName);
        }

        [Fact]
        public void LinkedMedicationIsShownWithTheReadingsComment()
        {
            int id = Screen.AddUser("Linked", "Advanced");
            MedicationService medications = new MedicationService();
            medications.InsertMedication(Medicine("Ramipril"));
            MeasurementsService measurements = new MeasurementsService();
            DateTime at = new DateTime(2024, 9, 2, 7, 0, 0);
            Measurements reading = BloodPressureTests.Reading(id, at, 150);
            reading.Comment = "dizzy";
            measurements.InsertMeasurementsSingle(reading, true);
            measurements.InsertMeasurementsSingle(BloodPressureTests.Reading(id, at.AddHours(1), 140), true);
            Reload();
            // ids follows the listing order. The asserts below rely on ids[0] being the 07:00
            // reading that has the "dizzy" comment.
            List<int> ids = measurements.SelectMeasurementsByPatientIdWithDateRange(id, at.Date, at.Date).Select(m => m.MeasurementID).ToList();
            Medication ramipril = GeneralDeclaration.masterMedicationsForCurrentUser.Single();
            MeasurementMedicationRef link = new MeasurementMedicationRef { MedicationId = ramipril.MedicationId, Dose = 5, DoseUnit = "Tablet", HowOftenTaken = "daily", PatientId = id, BPMeasurementId = ids[0] };

            // The single-link call is given the reading id both inside the link and as a separate
            // argument.
            medications.InsertSingleMeasurementMedicationRef(new List<MeasurementMedicationRef> { link }, DeviceClassName.BloodPressure, ids[0]);
            Reload();
            GeneralDeclaration.CurrentSelectedDeviceClassName = DeviceClassName.BloodPressure;
            // The combined text is the medication name, " / ", and the reading's comment.
            Assert.Equal("Ramipril / dizzy", measurements.SelectMeasurementsByPatientIdWithDateRange(id, at.Date, at.Date)[0].CommentWithMedication);

            // The template link has no BPMeasurementId. The call applies it to every id in ids.
            medications.InsertMultipleMeasurementMedicationRef(new List<MeasurementMedicationRef> { new MeasurementMedicationRef { MedicationId = ramipril.MedicationId, Dose = 5, DoseUnit = "Tablet", HowOftenTaken = "daily", PatientId = id } }, DeviceClassName.BloodPressure, ids);
            Reload();
            // The refs must match ids exactly, one per reading, so linking ids[0] again did not
            // leave a second ref on it.
            Assert.Equal(ids, GeneralDeclaration.measurementMedicationRefForCurrentUser.Select(r => r.BPMeasurementId.Value).OrderBy(m => m));
            // The 08:00 reading has no comment, so its text is the medication name alone.
            Assert.Equal(new[] { "Ramipril / dizzy", "Ramipril" }, measurements.SelectMeasurementsByPatientIdWithDateRange(id, at.Date, at.Date).Select(m => m.CommentWithMedication));
        }
    }
}
