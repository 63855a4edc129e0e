using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodGlucose;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using HealthCoach.Tests.Serial;
using Xunit;
using Devices = Belrilin.HealthCoach.Core.Enums.Devices;

namespace HealthCoach.Tests.Service
{
    // A glucose meter's two unit variants: Devices rows of one DeviceName, told apart by Unit.
    [Collection("Database")]
    public class GlucoseMeterUnitTests
    {
        [Fact]
        public void SwitchingAMetersUnitKeepsItSelectedInTheNewUnit()
        {
            int id = Screen.AddUser("Unit");
            Screen.ChooseDevices(id, Devices.GL44_mgdL);

            // ucglucosesetting.ChangeGlucoseDevicesByUnit: the row of the same DeviceName in the other unit is checked instead.
            string name = GeneralDeclaration.AllDevices.Single(d => d.DeviceId == (int)Devices.GL44_mgdL).DeviceName;
            int other = GeneralDeclaration.AllDevices.Where(d => d.DeviceName == name && d.DeviceId != (int)Devices.GL44_mgdL).Select(d => d.DeviceId).FirstOrDefault();
            // SaveData: settings and durations as they were, GetUserDevicesToSave's rows (every glucose device), then the device caches reloaded.
            PatientService patients = new PatientService();
            patients.UpdateGlucoseSettings(GeneralDeclaration.GlucoseSettingForCurrentUser);
            patients.UpdateDeviceDurations(GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.DeviceClassId == (int)DeviceClassName.Glucose).ToList());
            List<UserDevices> toSave = GeneralDeclaration.AllDevices.Where(d => d.DeviceClassId == (int)DeviceClassName.Glucose).Select(d => new UserDevices
            {
                PatientId = id, DeviceId = d.DeviceId, IsSelected = d.DeviceId == other, IsDefault = d.DeviceId == other, UserOnDevice = d.DeviceId == other ? 1 : 0,
                UpdatedDate = DateTime.Now, Revision = 0,
            }).ToList();
            patients.UserDevicesInsertUpdate(toSave);
            GeneralDeclaration.AllUserDevices = patients.GetAllUserDevices();
            GeneralMethods.GetSettingsAndDevicesForCurrentUser(id);

            UserDevices meter = Assert.Single(GeneralDeclaration.UserDevicesForCurrentUser.Where(d => d.IsSelected));
            Assert.Equal(("GL44", "mmol_L", (int)Devices.GL44), (meter.DeviceName, meter.Unit, meter.DeviceId.Value));
        }

        [Fact]
        public void ExitCheckFindsAConnectedGL32SetUpInMgdL()
        {
            Screen.ChooseDevices(Screen.AddUser("Exit"), Devices.GL32_mgdL);

            using (new SerialLine("gl32", "2024-05-01T07:00,100"))
                Assert.True(ExitCheck());
        }

        // App.CheckIfDeviceIsConnected: every selected device name parsed into Devices; a GL32 is asked without a port (its case only).
        static bool ExitCheck()
        {
            foreach (string device in new PatientService().GetAllSelectedUserDevices())
                if ((Devices)Enum.Parse(typeof(Devices), device) == Devices.GL32 && new GL32().CheckIfDeviceIsConnected())
                    return true;
            return false;
        }
    }
}
