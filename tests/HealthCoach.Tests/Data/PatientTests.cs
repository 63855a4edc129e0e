/*
 * Checks the patient repository against the shared test database: a profile image survives a write
 * and a read as bytes, the duplicate-name check behaves as shown, deletion works, and a backup
 * into a folder that doesn't exist reports failure through its return value. Patients are added
 * through DatabaseFixture, which returns the new id.
 */
using System;
using System.IO;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Data;
using Xunit;

namespace HealthCoach.Tests.Data
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these don't race on the shared
    /// database.
    /// </summary>
    [Collection("Database")]
    public class PatientTests
    {
        [Fact]
        public void ProfileImageIsStoredAsBinaryAndReadBack()
        {
            byte[] image = { 0x89, 0x50, 0x4E, 0x47, 0x00, 0x27, 0xFF };
            UserRepository users = new UserRepository();
            int patientId = DatabaseFixture.AddPatient("Image", image);

            Patient patient = users.SelectPatientByID(patientId);
            Assert.Equal(image, patient.ProfileImage);

            patient.ProfileImage = new byte[] { 1, 2, 3 };
            patient.UpdatedDate = DateTime.Now;
            // UpdatePatient must report exactly one row changed.
            Assert.Equal(1, users.UpdatePatient(patient));
            Assert.Equal(new byte[] { 1, 2, 3 }, users.SelectPatientByID(patientId).ProfileImage);
        }

        [Fact]
        public void DuplicateNameCheckIgnoresCaseTheOwnRowAndDeletedPatients()
        {
            UserRepository users = new UserRepository();
            int patientId = DatabaseFixture.AddPatient("Émile");

            // Both names differ from the stored ones only in letter case, including the accented
            // first letter, and still count as a duplicate.
            Assert.True(users.CheckIfPatientIsDuplicate("éMILE", "TESTER"));
            // Passing the patient's own id leaves that row out of the check.
            Assert.False(users.CheckIfPatientIsDuplicate("Émile", "Tester", patientId));
            Assert.Equal(1, users.DeletePatient(patientId));
            Assert.False(users.CheckIfPatientIsDuplicate("Émile", "Tester"));
            Assert.Null(users.SelectPatientByID(patientId));
        }

        [Fact]
        public void MissingDatabaseFolderIsReportedNotThrown()
        {
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Backup.belrilin");

            // "-1" is the failure result, because the random folder never exists.
            Assert.Equal("-1", new UserRepository().GetBackUpDataOfSingleUser(missing));
            Assert.False(File.Exists(missing));
        }
    }
}
