/*
 * Holds the enumerations for the migration: column names, device classes with fixed numeric
 * values, the mode a run starts in, and table names.
 */
namespace DataMigration
{
    public class Enums1
    {
        /// <summary>
        /// Members have no explicit values, so each takes its position counting from zero;
        /// inserting or reordering members changes their numbers.
        /// </summary>
        public enum ColumnName
        {
            PatientID,
            StressLevel,
            UserLevel,
            DeviceClassDurationSettingId,
            MeasurementID,
            GlucoseMeasurementID,
            MedicationId,
            ASMeasurementID,
            ScaleMeasurementID,
            ASMeasurementDetailID
        }
        public enum DeviceClassName
        {
            /// <summary>
            /// Values are fixed and not in declaration order: BloodGlucoseMonitor is 2 and
            /// DiagnosticScaleMonitor is 3, so a cast from int depends on these numbers.
            /// </summary>
            BloodPressureMonitor=1,
            DiagnosticScaleMonitor=3,
            BloodGlucoseMonitor=2
        }
        public enum MigrationMode
        {
            DataMigrationMode,
            RestoreApplication,
            SingleUserApplication
        }

        public enum tableName
        {
            Patient,
            ScaleDeviceProfileInfo,
            Measurements,
            UserDevices,
            UsersInRole,
            UserTargetWeight,
            GlucoseMeasurement,
            ScaleMeasurement,
            Settings,
            DeviceClasses,
            Devices,
            OnlineStorage,
            RoleMaster,
            DeviceClassDurationSettings,
            GlucoseSettings,
            UserWHRManagement,
            Medication,
            LookupDetails,
            LookupMaster,
            MeasurementMedicationRef,
            ASSettings,
            ASMeasurementDetails,
            ASMeasurements
        }   
    }
}
