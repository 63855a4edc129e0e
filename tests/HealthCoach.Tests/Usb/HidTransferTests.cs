/*
 * Tests that each USB HID device class reads a device answering through a HidLink and that the
 * readings are stored for the right patients. Most tests set up patients with Screen, read the
 * device inside the HidLink using block while its link and HID_DEVICE_FOLDER are in place, pass
 * the response through the Header steps into the database, and then query the measurement services
 * after the link is gone. The Database collection keeps these tests from running alongside other
 * tests that share the database. ME80 is the exception: it is only read, and nothing is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodGlucose;
using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure;
using Belrilin.DeviceCommunicator.SupportLib.Devices.DiagnosticScale;
using Belrilin.DeviceCommunicator.SupportLib.Devices.ECG;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using HealthCoach.Tests.Service;
using Xunit;
using Devices = Belrilin.HealthCoach.Core.Enums.Devices;

namespace HealthCoach.Tests.Usb
{
    // The USB HID device classes read the stand-in device through the HidSharp stand-in, and the readings go
    // the header's way (ucHeader.StartDataTransfer): the class's ReadData, Process*Data (the patients set up on
    // each device user, DataTransferService.PrepareMeasurementsFromRecived*Data), RemoveExisting*Data (the
    // stored readings) and the save window's Insert*.
    [Collection("Database")]
    public class HidTransferTests
    {
        [Fact]
        public void BM70ReadingsOfEachDeviceUserAreStoredForThePatientOnIt()
        {
            // Ann is put on the default device user and Ben on user 2. The first field of each
            // reading is its user number, so the assertions below expect Ann to get the two
            // readings marked 1 and Ben the one marked 2.
            int ann = Screen.AddUser("Ann");
            Screen.ChooseDevices(ann, Devices.BM70);
            int ben = Screen.AddUser("Ben");
            Screen.ChooseDevices(ben, 2, Devices.BM70);
            int year = DateTime.Now.Year; // the BM70 keeps no year: a January reading is this year's
            using (new HidLink("0B0C-2329", "bm70", $"1,{year}-01-02T07:15,142,91,77,160", $"2,{year}-01-03T19:00,121,79,64", $"1,{year}-01-04T21:40,128,84,70"))
            {
                BloodPressureObservation response = new BM70().ReadData();

                Header.SaveBloodPressure(Header.RemoveExistingBloodPressureData(Header.ProcessBloodPressureData(response, (int)Devices.BM70)));
                // A second transfer without unplugging reads them all again, all stored.
                var again = Header.RemoveExistingBloodPressureData(Header.ProcessBloodPressureData(new BM70().ReadData(), (int)Devices.BM70));
                // Distinct collapses every batch's NewMeasurements into one set. Any batch with a
                // nonzero count fails the test, and so does a result with no batches at all,
                // because the set would then be empty rather than { 0 }.
                Assert.Equal(new[] { 0 }, again.Select(b => b.NewMeasurements).Distinct());
            }

            // The format leaves out the year because the readings' year comes from DateTime.Now.
            Func<int, IEnumerable<string>> readings = patient => new MeasurementsService().SelectMeasurementsByPatientId(patient).OrderBy(m => m.MeasurementDate)
                .Select(m => $"{m.MeasurementDate:MM-dd HH:mm} {m.Systolic}/{m.Diastolic} {m.Pulse} {m.HeartRhythmDisturbance}");
            // The reading with the higher last value shows HeartRhythmDisturbance True and the
            // other False, so the flag passes through reading, processing and storage.
            Assert.Equal(new[] { "01-02 07:15 142/91 77 True", "01-04 21:40 128/84 70 False" }, readings(ann));
            Assert.Equal(new[] { "01-03 19:00 121/79 64 False" }, readings(ben));
        }

        // A BF100 is read as an SBF48; the header takes a scale named BF480 as an SBF48 only, any other as a BF100.
        [Theory]
        [InlineData(Devices.SBF48, "BF480")]
        [InlineData(Devices.BF100, "BF100")]
        public void ScaleReadingIsStoredForThePatientSetUpOnItsUserSlot(Devices model, string name)
        {
            // Both patients are set up on the model under test, so each InlineData row runs the
            // whole path for its own model.
            int cara = Screen.AddUser("Cara");
            Screen.ChooseDevices(cara, model);
            int dan = Screen.AddUser("Dan");
            Screen.ChooseDevices(dan, 2, model);
            // The 2= argument gives user slot 2's details, and its 4 comes back as ActivityLevel
            // in the response and as ActivityGrade in storage. The plain readings are split
            // between slot 1 (one reading) and slot 2 (two readings).
            using (new HidLink("04D9-8010", "sbf48", name, "2=182,1975-09-30,m,4,80",
                "1,2025-02-03T07:30,61.4,28.5,52.1,33.0", "2,2025-02-03T07:45,82.3,19.8,58.2,41.5", "2,2025-02-04T07:40,82.0,19.6,58.4,41.6"))
            {
                // The class is chosen by model. Both are read through the same sbf48 device and
                // the same link, and only the name argument differs between the rows.
                DiagnosticScaleObservation response = (model == Devices.SBF48 ? new SBF48() : new BF100()).ReadData();

                // The response keeps the device's own name unchanged. The header relies on that
                // name to tell an SBF48 from a BF100.
                Assert.Equal(name, response.DeviceName);
                Assert.Equal(4, response.UserDetails[2].ActivityLevel);
                SaveScaleReadings(response, model);
            }

            // Cara, on slot 1, gets only the slot-1 reading, and Dan gets both slot-2 readings in
            // date and time order.
            Assert.Equal(new[] { "2025-02-03 07:30 61.4 kg 28.5 52.1 33.0" }, ScaleReadings(cara));
            Assert.Equal(new[] { "2025-02-03 07:45 82.3 kg 19.8 58.2 41.5", "2025-02-04 07:40 82.0 kg 19.6 58.4 41.6" }, ScaleReadings(dan));
            Assert.Equal(4, new ScaleMeasurementService().GetAllScaleMeasurementByPatientId(dan)[0].ActivityGrade);
        }

        // Each user slot owns its own block of the scale's memory, so an empty slot 1 shifts no one.
        [Theory]
        [InlineData(Devices.SBF48, "sbf48", "BF480", "2,2025-02-03T07:45,82.3,19.8,58.2,41.5", "2025-02-03 07:45 82.3 kg 19.8 58.2 41.5")]
        [InlineData(Devices.BG64, "bg64", "BG64", "2,2025-03-10,70.5,25.1,55.0,35.2,2.9,27.0,23.4,33.1,37.0,1520,2280", "2025-03-10 00:00 70.5 kg 25.1 55.0 35.2")]
        public void ScaleUserOnSlotTwoGetsItsReadingsWhenSlotOneIsEmpty(Devices model, string kind, string name, string reading, string stored)
        {
            int gus = Screen.AddUser("Gus");
            Screen.ChooseDevices(gus, 2, model);
            // Only slot 2 has details and a reading, and Gus is set up on slot 2 alone.
            using (new HidLink("04D9-8010", kind, name, "2=182,1975-09-30,m,4,80", reading))
                SaveScaleReadings(model == Devices.SBF48 ? new SBF48().ReadData() : new BG64().ReadData(), model);

            Assert.Equal(new[] { stored }, ScaleReadings(gus));
        }

        // The BG64 keeps a date without a time: a later transfer's new day, or new weighing of a stored day, is not
        // taken for the stored one.
        [Fact]
        public void BG64ReadingsAreStoredWithTheirBodyPartsAndALaterDayIsNew()
        {
            int eva = Screen.AddUser("Eva");
            Screen.ChooseDevices(eva, Devices.BG64);
            // The first transfer holds only this reading. The second transfer repeats it and adds
            // another weighing on the same day plus a new day, so three stored rows show that the
            // repeat was dropped while both new readings were kept.
            string march10 = "1,2025-03-10,70.5,25.1,55.0,35.2,2.9,27.0,23.4,33.1,37.0,1520,2280";
            foreach (string[] readings in new[] { new[] { march10 }, new[] { march10, "1,2025-03-10,70.8,25.2,54.9,35.1,2.9,27.1,23.5,33.0,36.9,1522,2284", "1,2025-03-11,70.1,25.0,55.2,35.3,2.9,26.9,23.3,33.2,37.1,1515,2270" } })
                using (new HidLink("04D9-8010", new[] { "bg64", "BG64" }.Concat(readings).ToArray()))
                {
                    DiagnosticScaleObservation response = new BG64().ReadData();

                    Assert.Equal(General.ConnectionStatus.Success, response.ConnectionStatus);
                    SaveScaleReadings(response, Devices.BG64);
                }

            // Both March 10 rows have the same 00:00 time, so ScaleReadings' date and time
            // ordering cannot separate them. Ordering by the string puts them in weight order.
            Assert.Equal(new[] { "2025-03-10 00:00 70.5 kg 25.1 55.0 35.2", "2025-03-10 00:00 70.8 kg 25.2 54.9 35.1", "2025-03-11 00:00 70.1 kg 25.0 55.2 35.3" },
                ScaleReadings(eva).OrderBy(r => r));
            // Ordering by weight after date picks the 70.5 kg March 10 reading, which comes from
            // the first transfer.
            ScaleMeasurement stored = new ScaleMeasurementService().GetAllScaleMeasurementByPatientId(eva).OrderBy(m => m.MeasurementDate).ThenBy(m => m.WeightKg).First();
            // These seven values are the reading's fields after the muscle percentage, in order.
            // The check shows that each one reaches its own column.
            Assert.Equal((2.9m, 27.0m, 23.4m, 33.1m, 37.0m, 1520, 2280), (stored.BoneMassKg.Value, stored.BodyFatPctUpper.Value, stored.BodyFatPctLower.Value,
                stored.MusclePctUpper.Value, stored.MusclePctLower.Value, stored.BMRKCal, stored.AMRKCal));
        }

        [Fact]
        public void GL44ReadingsAreStoredForTheCurrentUserWithTheirMealMark()
        {
            int finn = Screen.AddUser("Finn");
            Screen.ChooseDevices(finn, Devices.GL44_mgdL);
            // A reading marked before, after or sports keeps that mark, and one with no mark
            // becomes MeasurementType.None.
            using (new HidLink("04D9-F095", "gl44", "2025-04-01T07:05,95,before", "2025-04-01T09:10,168,after", "2025-04-02T18:30,112,sports", "2025-04-03T12:00,104"))
            {
                BloodGlucoseObservation response = new GL44().ReadData();

                Assert.Equal(General.ConnectionStatus.Success, response.ConnectionStatus);
                Assert.Equal(new[] { General.MeasurementType.Before_Meal, General.MeasurementType.After_Meal, General.MeasurementType.Sports, General.MeasurementType.None },
                    response.AllObservations[1].Select(g => g.MeasurementType).ToArray());
                // The unit string mg_dL is passed alongside the device id. The readings are
                // inserted directly, with no save-window step.
                new GlucoseMeasurementService().InsertGlucoseMeasurement(Header.RemoveExistingGlucoseData(Header.ProcessBloodGlucoseData(response, (int)Devices.GL44_mgdL, "mg_dL")));
            }

            // Zero decimals on SugarLevelMgDL lets the stored values compare as whole numbers.
            Assert.Equal(new[] { "04-01 07:05 95", "04-01 09:10 168", "04-02 18:30 112", "04-03 12:00 104" },
                new GlucoseMeasurementService().GetAllGlucoseMeasurementByPatientId(finn).OrderBy(g => g.MeasurementDate).Select(g => $"{g.MeasurementDate:MM-dd HH:mm} {g.SugarLevelMgDL:0}"));
        }

        [Fact]
        public void ME80DownloadGivesEachRecording()
        {
            // The same instance is used for all three downloads, so the last two calls test its
            // behaviour after earlier ones.
            ME80 recorder = new ME80();
            using (new HidLink("10C4-EA80", "me80", "2025-05-06T08:30:15,72,100,-200", "2025-05-07T21:05:00,104"))
            {
                ECGObservations observations = recorder.Download();

                Assert.Equal(General.ConnectionStatus.Success, observations.ConnectionStatus);
                Assert.Equal(new[] { "2025-05-06 08:30:15 72", "2025-05-07 21:05:00 104" },
                    observations.ECGMeasurements.Select(m => $"{m.MeasurementDate:yyyy-MM-dd} {m.MeasurementTime:HH:mm:ss} {m.HeartRate}"));
                // Three shorts are read at byte offsets 0, 2 and 4 of the first recording's
                // RawData. The third is 0 even though only two samples were sent, so the buffer is
                // longer than the samples.
                Assert.Equal(new short[] { 100, -200, 0 }, new[] { 0, 2, 4 }.Select(i => BitConverter.ToInt16(observations.ECGMeasurements[0].RawData, i)));

                // A second download on the same instance opens the device again and gives each recording once.
                observations = recorder.Download();
                Assert.Equal((General.ConnectionStatus.Success, 2), (observations.ConnectionStatus, observations.ECGMeasurements.Count));
            }
            // The HidLink has been disposed here, so its link is gone. The download reports
            // NoDeviceDetected and an empty list instead of throwing.
            ECGObservations unplugged = recorder.Download();
            Assert.Equal((General.ConnectionStatus.Failure, General.ConnectionErrorCode.NoDeviceDetected), (unplugged.ConnectionStatus, unplugged.ConnectionErrorCode));
            Assert.Empty(unplugged.ECGMeasurements);
        }

        // The header's scale steps (ProcessDiagnosticScaleData, RemoveExistingDiagnosticScaleData) and
        // chSaveScaleAllUserTransferredData.SaveScaleMeasurements.
        static void SaveScaleReadings(DiagnosticScaleObservation response, Devices device)
        {
            // SaveAllUsers gets the processed batches together with the enabled flag, the checked
            // flag and the insert call, all as delegates.
            Header.SaveAllUsers(Header.RemoveExistingDiagnosticScaleData(Header.ProcessDiagnosticScaleData(response, (int)device)), b => b.IsCheckBoxEnabled, b => b.IsChecked,
                b => new ScaleMeasurementService().InsertScaleMeasurement(b.ScaleMeasurements, b.UserDetails));
        }

        static IEnumerable<string> ScaleReadings(int patient)
        {
            // Only weight, body fat, water and muscle are formatted, so the BG64 body-part values
            // and energy figures are checked separately from the stored entity.
            return new ScaleMeasurementService().GetAllScaleMeasurementByPatientId(patient).OrderBy(m => m.MeasurementDate).ThenBy(m => m.MeasurementTime)
                .Select(m => $"{m.MeasurementDate:yyyy-MM-dd} {m.MeasurementTime:HH:mm} {m.WeightKg:0.0} kg {m.BodyFatPct:0.0} {m.WaterPct:0.0} {m.MusclePct:0.0}");
        }
    }
}
