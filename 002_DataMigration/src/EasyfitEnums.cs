/*
 * Declares the twenty-three table names as an enum nested in EasyfitEnums, each member with its
 * own explicit integer from 0 to 22.
 */
namespace DataMigration
{
    public class EasyfitEnums
    {

        /// <summary>
        /// Every value is written out, so reordering members keeps their numbers, and a new member
        /// needs a number not already taken.
        /// </summary>
        public enum evmeriaTables
        {
            Patient = 0,
            ScaleDeviceProfileInfo = 1,
            Measurements = 2,
            UserDevices = 3,
            UsersInRole = 4,
            UserTargetWeight = 5,
            GlucoseMeasurement = 6,
            ScaleMeasurement = 7,
            Settings = 8,
            DeviceClasses = 9,
            Devices = 10,
            OnlineStorage = 11,
            RoleMaster = 12,
            DeviceClassDurationSettings = 13,
            GlucoseSettings = 14,
            UserWHRManagement = 15,
            Medication = 16,
            LookupDetails = 17,
            LookupMaster = 18,
            MeasurementMedicationRef = 19,
            ASMeasurements = 20,
            ASMeasurementDetails = 21,
            ASSettings = 22
        }

    }
}
