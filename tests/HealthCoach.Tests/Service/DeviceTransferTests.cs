/*
 * Runs blood pressure, scale and glucose transfers from serial readings through the Header steps
 * into storage, and checks whose records each reading ends in. Process*Data turns a device
 * response into per-patient batches. RemoveExisting*Data drops readings that are already stored
 * and sets the counts and checkbox flags. SaveBloodPressure or SaveAllUsers then inserts what is
 * left. Anna and Ben are shared by every test, so each test works on its own day, and the header's
 * user must be selected before processing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodGlucose;
using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.SupportLib.Measure;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using HealthCoach.Tests.Serial;
using Xunit;
using Devices = Belrilin.HealthCoach.Core.Enums.Devices;
using Gender = Belrilin.HealthCoach.Core.Enums.Gender;

namespace HealthCoach.Tests.Service
{
    // The header's device transfer from the stand-in serial devices: StartDataTransfer
    // reads the device and runs Process*Data, dataTransferWorker_RunWorkerCompleted drops the stored
    // readings (RemoveExisting*Data) and opens a save window. The header is WPF, so Header below makes
    // its steps with the same 007/010 calls in the same order.
    [Collection("Database")]
    public class DeviceTransferTests
    {
        /// <summary>
        /// Lazy creates the two users on first use only, so every test in the class finds the same
        /// users along with whatever earlier tests stored for them.
        /// </summary>
        static readonly Lazy<(int anna, int ben)> Family = new Lazy<(int anna, int ben)>(AnnaAndBen);

        // Anna on device user 1 of the SBM45 and SBM44, with a GL32; Ben on their device user 2, with a
        // GL50 and an SBF48 on its user 1 (ucBPSetting's save puts Ben's monitors on user 2).
        static (int anna, int ben) AnnaAndBen()
        {
            // Both users get the two monitors, but only Ben gets the GL50 and the SBF48, so the
            // scale's device user 1 maps to Ben alone, as the scale test relies on.
            int anna = Screen.AddUser("Anna");
            Screen.ChooseDevices(anna, Devices.SBM45, Devices.SBM44, Devices.GL32);
            int ben = Screen.AddUser("Ben");
            Screen.ChooseDevices(ben, Devices.SBM45, Devices.SBM44, Devices.GL50, Devices.SBF48);
            // Ben's rows for both monitors are rewritten to device user 2, the key that
            // ProcessBloodPressureData matches, so user-2 readings go to Ben and user-1 readings
            // go to Anna.
            new PatientService().UserDevicesInsertUpdate(new[] { Devices.SBM45, Devices.SBM44 }.Select(d => new UserDevices
            {
                PatientId = ben, DeviceId = (int)d, IsSelected = true, IsDefault = d == Devices.SBM45, UserOnDevice = 2, UpdatedDate = DateTime.Now,
            }).ToList());
            return (anna, ben);
        }

        static BloodPressureObservation Read(Devices monitor, params string[] readings)
        {
            // The serial line is fed a device tag, the monitor's name and then one line per
            // reading, whose first field is the device user; the line is disposed once ReadData
            // returns. The port comes from GeneralDeclaration, where ProcessBloodPressureData
            // stores the port each response reports.
            using (new SerialLine(new[] { monitor == Devices.SBM44 ? "sbm44" : "bp", SerialLine.MonitorName }.Concat(readings).ToArray()))
                return monitor == Devices.SBM44 ? new SBM44().ReadData(GeneralDeclaration.dataTransferPort) : new SBM45().ReadData(GeneralDeclaration.dataTransferPort);
        }

        static IEnumerable<string> Stored(int patientId, DateTime from, DateTime to)
        {
            // Each stored reading becomes month-day, time and systolic, in the order the service
            // lists them.
            return new MeasurementsService().SelectMeasurementsByPatientIdWithDateRange(patientId, from, to).Select(m => m.MeasurementDate.Value.ToString("MM-dd HH:mm") + " " + m.Systolic);
        }

        [Fact]
        public void EveryDeviceUsersReadingsLandUnderTheirUser()
        {
            var (anna, ben) = Family.Value;
            Screen.Select(ben);
            // Two device users in one response take the several-users path even though Ben is
            // selected: device user 1's 08:30 readings go to Anna, and user 2's 09:00 readings go
            // to Ben.
            var batches = Header.ProcessBloodPressureData(Read(Devices.SBM45, "1,2026-03-01T08:30,128,84,66", "2,2026-03-01T09:00,141,90,72",
                "1,2026-03-02T08:30,126,82,64", "2,2026-03-02T09:00,139,88,70"), (int)Devices.SBM45);

            // Two batches mean SaveAllUsers is used, and both batches are enabled and checked
            // because each holds new readings.
            Assert.True(Header.SaveBloodPressure(Header.RemoveExistingBloodPressureData(batches)) > 0);
            DateTime march1 = new DateTime(2026, 3, 1);
            Assert.Equal(new[] { "03-01 08:30 128", "03-02 08:30 126" }, Stored(anna, march1, march1.AddDays(1)));
            Assert.Equal(new[] { "03-01 09:00 141", "03-02 09:00 139" }, Stored(ben, march1, march1.AddDays(1)));
        }

        // The multi-user window offers only known users with new readings, and saves those checked.
        [Fact]
        public void MultiUserWindowSavesKnownUsersWithNewReadings()
        {
            var (anna, ben) = Family.Value;
            Screen.Select(anna);
            DateTime march3 = new DateTime(2026, 3, 3);
            // Ben already has 141 at 09:00 on this day, so his batch is emptied; the match is on
            // date and time only.
            new MeasurementsService().InsertMeasurementsSingle(BloodPressureTests.Reading(ben, march3.AddHours(9), 141), true);
            var batches = Header.RemoveExistingBloodPressureData(Header.ProcessBloodPressureData(Read(Devices.SBM44,
                "1,2026-03-03T08:30,128,84,66", "2,2026-03-03T09:00,141,90,72", "3,2026-03-03T10:00,150,95,80"), (int)Devices.SBM44));

            // Anna's batch keeps its reading and is enabled, and Ben's is disabled because it has
            // nothing new. Device user 3 maps to nobody, so its batch has PatientId 0 and its
            // flags stay false.
            Assert.Equal(new[] { (anna, true), (ben, false), (0, false) }, batches.Select(b => (b.PatientId, b.IsCheckBoxEnabled)));
            Assert.True(Header.SaveBloodPressure(batches) > 0);
            // Only Anna's batch is checked, so only her reading is saved.
            Assert.Equal(new[] { "03-03 08:30 128" }, Stored(anna, march3, march3));
        }

        // A lone batch of a device user that no one is on goes to the multi-user window, which stores it under nobody.
        [Fact]
        public void LoneBatchOfAnotherDeviceUserGoesToTheMultiUserWindow()
        {
            Screen.Select(Family.Value.anna);
            // What a two-user monitor's ReadData returns when only its device user 3 holds a reading.
            DateTime at = new DateTime(2026, 3, 6, 8, 30, 0);
            // The empty list for device user 1 gives the response two keys, which turns off the
            // single-user path. That empty batch is then dropped, leaving one batch for device
            // user 3 under PatientId 0.
            BloodPressureObservation monitor = new BloodPressureObservation
            {
                ConnectionStatus = General.ConnectionStatus.Success,
                AllObservations = new Dictionary<int, List<BloodPressure>> { { 1, new List<BloodPressure>() }, { 3, new List<BloodPressure> { new BloodPressure { Date = at.Date, Time = at, Systolic = 150, Diastolic = 95, Pulse = 80 } } } },
            };

            // There is one batch, but not for the selected user, so SaveAllUsers runs; it finds no
            // enabled checkbox and returns -2 without inserting.
            Assert.Equal(-2, Header.SaveBloodPressure(Header.RemoveExistingBloodPressureData(Header.ProcessBloodPressureData(monitor, (int)Devices.SBM45))));
            Assert.Empty(new MeasurementsService().SelectMeasurementsByPatientId(0));
        }

        [Fact]
        public void ScaleUsersReadingsLandUnderTheScalesUser()
        {
            var (anna, ben) = Family.Value;
            Screen.Select(ben);
            // What SBF48.ReadData returns for two weighings of its device user 1.
            DateTime day = new DateTime(2026, 3, 5, 7, 0, 0);
            // Only device user 1 holds weighings. UserDetails needs an entry for every key in
            // AllObservations, because ProcessDiagnosticScaleData indexes it by the same key.
            DiagnosticScaleObservation scale = new DiagnosticScaleObservation
            {
                ConnectionStatus = General.ConnectionStatus.Success, DeviceName = "BF480", Unit = General.Unit.Kg,
                AllObservations = new Dictionary<int, List<DiagnosticScale>> { { 1, new List<DiagnosticScale>
                {
                    new DiagnosticScale { Date = day.Date, Time = day, WeightInKG = 82.4m, WeightInLb = 181.7m, BodyFat = 21, Water = 55, Muscles = 38, BMR = 1800, AMR = 2700 },
                    new DiagnosticScale { Date = day.Date.AddDays(1), Time = day.AddDays(1), WeightInKG = 82.0m, WeightInLb = 180.8m, BodyFat = 21, Water = 55, Muscles = 38, BMR = 1790, AMR = 2690 },
                } } },
                UserDetails = new Dictionary<int, UserDetail> { { 1, new UserDetail { Height = 180, Birthday = new DateTime(1980, 1, 2), Gender = General.Gender.Male, ActivityLevel = 3 } } },
            };

            // The scale path has no single-user shortcut, so the weighings go to the users mapped
            // to the scale's device user 1, which is Ben only.
            var batches = Header.RemoveExistingDiagnosticScaleData(Header.ProcessDiagnosticScaleData(scale, (int)Devices.SBF48));

            // SaveAllUsers is called directly with the scale insert, the way the multi-user window
            // saves scale batches.
            int saved = Header.SaveAllUsers(batches, b => b.IsCheckBoxEnabled, b => b.IsChecked, b => new ScaleMeasurementService().InsertScaleMeasurement(b.ScaleMeasurements, b.UserDetails));
            ScaleMeasurementService stored = new ScaleMeasurementService();
            Assert.Empty(stored.GetAllScaleMeasurementByPatientId(anna));
            Assert.Equal(new[] { 82.4m, 82.0m }, stored.GetAllScaleMeasurementByPatientId(ben).OrderBy(m => m.MeasurementDate).Select(m => m.WeightKg.Value));
            Assert.True(saved > 0);
        }

        // A second transfer of the same readings finds them all stored: nothing new to offer.
        [Fact]
        public void RepeatTransferOffersNothingNew()
        {
            var (anna, ben) = Family.Value;
            Screen.Select(ben);
            string[] readings = { "1,2026-03-04T08:30,128,84,66", "2,2026-03-04T09:00,141,90,72" };
            // The first transfer stores both readings, one for each user.
            Header.SaveBloodPressure(Header.RemoveExistingBloodPressureData(Header.ProcessBloodPressureData(Read(Devices.SBM45, readings), (int)Devices.SBM45)));
            var again = Header.RemoveExistingBloodPressureData(Header.ProcessBloodPressureData(Read(Devices.SBM45, readings), (int)Devices.SBM45));
            // The second transfer finds every reading already stored: one total, none new and one
            // duplicate for each user.
            Assert.Equal(new[] { (anna, 0, 1), (ben, 0, 1) }, again.Select(b => (b.PatientId, b.NewMeasurements, b.DuplicateMeasurements)));

            // RemoveExistingGlucoseData checks the selected user's readings, so Anna is selected
            // before the glucose transfer.
            Screen.Select(anna);
            using (new SerialLine("gl32", "2026-03-04T07:45,110", "2026-03-04T12:30,160"))
                new GlucoseMeasurementService().InsertGlucoseMeasurement(Header.RemoveExistingGlucoseData(Header.ProcessBloodGlucoseData(new GL32().ReadData(), (int)Devices.GL32)));
            // The same two meter readings sent a second time all match by date and time, which
            // leaves an empty list.
            using (new SerialLine("gl32", "2026-03-04T07:45,110", "2026-03-04T12:30,160"))
                Assert.Empty(Header.RemoveExistingGlucoseData(Header.ProcessBloodGlucoseData(new GL32().ReadData(), (int)Devices.GL32)));
        }
    }

    // ucHeader's transfer steps, for users without a password.
    static class Header
    {
        // ProcessBloodPressureData: a single device user's readings go to the header's user; with several,
        // each device user's go to the users on that user of this device, or to PatientId 0 when none is.
        public static List<AllUsersBloodPresureTransferedData> ProcessBloodPressureData(BloodPressureObservation response, int deviceId)
        {
            // A failed read stops the test here rather than producing empty batches.
            Assert.Equal(General.ConnectionStatus.Success, response.ConnectionStatus);
            // The reported port is kept for the next ReadData call made through Read.
            GeneralDeclaration.dataTransferPort = response.dataTransferPort;
            DataTransferService service = new DataTransferService();
            // All user-device rows are loaded once and filtered per device user below.
            List<UserDevices> userDevices = new PatientService().GetAllUserDevices();
            var batches = new List<AllUsersBloodPresureTransferedData>();
            foreach (KeyValuePair<int, List<BloodPressure>> item in response.AllObservations)
            {
                // With one device user in the response, its readings go to the selected user
                // whatever the mapping says. Otherwise they go to each user whose row has this
                // device and device user, or to patient 0 when no row matches.
                IEnumerable<int> patientIds = response.AllObservations.Count == 1 ? new[] { GeneralDeclaration.currentSelectedPatientId }
                    : userDevices.Where(t => t.PatientId != null && t.DeviceId == deviceId && t.UserOnDevice == item.Key).Select(t => t.PatientId.Value).DefaultIfEmpty(0);
                foreach (int patientId in patientIds)
                {
                    // Each patient's batch is built separately for that patient's id, so two users
                    // on one device user each receive every reading.
                    var batch = new AllUsersBloodPresureTransferedData { PatientId = patientId, UserOnDevice = item.Key, BPMeasurements = service.PrepareMeasurementsFromRecivedBloodPressureData(item.Value, patientId, deviceId) };
                    batch.TotalMeasurements = batch.BPMeasurements.Count;
                    // Batches without readings are dropped, which removes a response's empty
                    // device users.
                    if (batch.TotalMeasurements > 0)
                        batches.Add(batch);
                }
            }
            return batches;
        }

        // ProcessDiagnosticScaleData: each device user's readings go to the users on that user of this scale.
        public static List<AllUsersScaleTransferedData> ProcessDiagnosticScaleData(DiagnosticScaleObservation observation, int deviceId)
        {
            DataTransferService service = new DataTransferService();
            List<UserDevices> userDevices = new PatientService().GetAllUserDevices();
            var batches = new List<AllUsersScaleTransferedData>();
            foreach (var item in observation.AllObservations)
            {
                // The mapping decides even when the scale holds a single device user, with patient
                // 0 when it matches nobody.
                foreach (int patientId in userDevices.Where(t => t.DeviceId == deviceId && t.UserOnDevice == item.Key).Select(t => t.PatientId.Value).DefaultIfEmpty(0))
                {
                    UserDetail device = observation.UserDetails[item.Key];
                    // Any device gender other than Male is stored as Female.
                    var batch = new AllUsersScaleTransferedData
                    {
                        PatientId = patientId, UserOnDevice = item.Key, UserDetails = new UserDetailsFromDevice { UserID = patientId, ActivityLevel = device.ActivityLevel,
                        Birthday = device.Birthday, Gender = device.Gender == General.Gender.Male ? (int)Gender.Male : (int)Gender.Female, Height = device.Height,
                        NoOfObservations = device.NoOfObservations, RemainingObservations = device.RemainingObservations, TargetWeight = device.TargetWeight },
                    };
                    batch.ScaleMeasurements = service.PrepareMeasurementsFromRecivedDiagnosticScaleData(item.Value, observation.Unit, device.ActivityLevel, patientId, deviceId);
                    batch.TotalMeasurements = batch.ScaleMeasurements.Count;
                    if (batch.TotalMeasurements > 0)
                        batches.Add(batch);
                }
            }
            return batches;
        }

        // ProcessBloodGlucoseData: the single device user's readings, for the header's user.
        public static List<GlucoseMeasurement> ProcessBloodGlucoseData(BloodGlucoseObservation response, int deviceId, string unit = "mmol_L")
        {
            Assert.Equal(General.ConnectionStatus.Success, response.ConnectionStatus);
            // Single throws unless the response holds exactly one device user.
            return new DataTransferService().PrepareMeasurementsFromRecivedGlucoseData(response.AllObservations.Single().Value, deviceId, unit);
        }

        // RemoveExistingBloodPressureData: a known user's batch keeps the readings not stored for that user.
        public static List<AllUsersBloodPresureTransferedData> RemoveExistingBloodPressureData(List<AllUsersBloodPresureTransferedData> batches)
        {
            foreach (var data in batches)
            {
                // A batch for patient 0 keeps all its readings, and its checkbox flags are left
                // unchanged.
                if (data.PatientId > 0)
                {
                    List<Measurements> stored = new MeasurementsService().SelectMeasurementsByPatientId(data.PatientId);
                    // A reading counts as stored when any stored reading has the same date and
                    // time of day, whatever its values.
                    data.BPMeasurements = data.BPMeasurements.Where(m => !stored.Any(d => d.MeasurementDate.Value.Date == m.MeasurementDate.Value.Date
                        && d.MeasurementTime.Value.TimeOfDay == m.MeasurementTime.Value.TimeOfDay)).ToList();
                    // Enabled and checked are set together, and only when something new remains.
                    data.IsChecked = data.IsCheckBoxEnabled = data.BPMeasurements.Count > 0;
                }
                data.NewMeasurements = data.BPMeasurements.Count;
                // Duplicates are what was dropped: a batch of one already-stored reading gives New
                // 0 and Duplicate 1.
                data.DuplicateMeasurements = data.TotalMeasurements - data.NewMeasurements;
            }
            return batches;
        }

        // RemoveExistingDiagnosticScaleData, the same for a scale batch.
        public static List<AllUsersScaleTransferedData> RemoveExistingDiagnosticScaleData(List<AllUsersScaleTransferedData> batches)
        {
            foreach (var data in batches)
            {
                if (data.PatientId > 0)
                {
                    List<ScaleMeasurement> stored = new ScaleMeasurementService().GetAllScaleMeasurementByPatientId(data.PatientId);
                    // Scale readings match only when date, time, both weights and the activity
                    // grade are all equal, so a different weight at the same time counts as new.
                    data.ScaleMeasurements = data.ScaleMeasurements.Where(m => !stored.Any(d => d.MeasurementDate.Date == m.MeasurementDate.Date && d.MeasurementTime.TimeOfDay == m.MeasurementTime.TimeOfDay
                        && d.WeightKg == m.WeightKg && d.WeightPound == m.WeightPound && d.ActivityGrade == m.ActivityGrade)).ToList();
                    data.IsChecked = data.IsCheckBoxEnabled = data.ScaleMeasurements.Count > 0;
                }
                data.NewMeasurements = data.ScaleMeasurements.Count;
                data.DuplicateMeasurements = data.TotalMeasurements - data.NewMeasurements;
            }
            return batches;
        }

        // RemoveExistingGlucoseData: the readings not stored for the header's user.
        public static List<GlucoseMeasurement> RemoveExistingGlucoseData(List<GlucoseMeasurement> transferred)
        {
            // Transferred readings are compared with the selected user's stored readings, by date
            // and time only.
            List<GlucoseMeasurement> stored = new GlucoseMeasurementService().GetAllGlucoseMeasurementByPatientId(GeneralDeclaration.currentSelectedPatientId);
            return transferred.Where(m => !stored.Any(d => d.MeasurementDate.Date == m.MeasurementDate.Date && d.MeasurementTime.TimeOfDay == m.MeasurementTime.TimeOfDay)).ToList();
        }

        // dataTransferWorker_RunWorkerCompleted, blood pressure: a single batch of the header's user goes to
        // chBPShowDataTransfer, whose Save inserts its new readings; any other to chSaveScaleAllUserTransferredData.
        public static int SaveBloodPressure(List<AllUsersBloodPresureTransferedData> batches)
        {
            // A lone batch for the selected user bypasses the checkboxes: it inserts its new
            // readings, or returns 0 when there are none.
            if (batches.Count == 1 && batches[0].PatientId == GeneralDeclaration.currentSelectedPatientId)
                return batches[0].NewMeasurements > 0 ? new MeasurementsService().InsertMeasurements(batches[0].BPMeasurements) : 0;
            // Anything else, including a lone batch for another patient or for patient 0, goes
            // through SaveAllUsers.
            return SaveAllUsers(batches, b => b.IsCheckBoxEnabled, b => b.IsChecked, b => new MeasurementsService().InsertMeasurements(b.BPMeasurements));
        }

        // chSaveScaleAllUserTransferredData's Save (SaveBPMeasurements, SaveScaleMeasurements): -2 when no box
        // is enabled, -1 when none is checked, 0 when an insert of the checked batches stored nothing, else the last insert.
        public static int SaveAllUsers<T>(List<T> rows, Func<T, bool> enabled, Func<T, bool> isChecked, Func<T, int> insert)
        {
            // An empty list also returns -2, since All is true when there are no rows.
            if (rows.All(r => !enabled(r)))
                return -2;
            // The result is -1 when no row is checked, because the loop then never runs.
            int result = rows.Any(isChecked) ? 0 : -1;
            bool insertFailed = false;
            // Checked rows are inserted in list order, and result keeps the return value of the
            // last insert.
            foreach (T row in rows.Where(isChecked))
            {
                result = insert(row);
                insertFailed |= result < 1;
            }
            // Any insert below 1 turns the whole result into 0: returns of 2 then 1 give 1, while
            // 2 then 0 give 0.
            return insertFailed ? 0 : result;
        }
    }
}
