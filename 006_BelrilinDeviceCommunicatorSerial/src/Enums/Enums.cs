/*
 * Nested enumerations for the serial device library: byte-sized signal codes for two protocols,
 * plus error codes, result status and device kinds, referenced as Enums.Enums.X.
 */
namespace Belrilin.DeviceCommunicator.SerialSupportLib.Enums
{
    public class Enums
    {
        /// <summary>
        /// Numbering starts at 1, so zero, the default, names no error.
        /// </summary>
        public enum ConnectionErrorCode
        {
            NoDeviceDriverDetected = 1,
            NoDeviceDetected = 2,
            NoDataFound = 3,
            DeviceNeedsToBeDetectedAgain = 4,
            DataTransferFailure = 5,
            FormateDataError = 6,
            DeviceNeedsToReset = 7
        }

        public enum ConnectionStatus
        {
            Success = 1,
            Failure = 2
        }

        /// <summary>
        /// Each value fits in one byte; zero, an unset field's default, is not a member.
        /// </summary>
        public enum SignalType
        {
            Shake = 0xAA,
            ConfirmID = 0xA4,
            GetUserCount = 0xA1,
            GetRecordCount = 0xA2,
            GetRecordContent = 0xA3,
            ShakeResponse = 0x55,
            NoRecordFound = 0xA9,
            streamFormatFirstByte = 0xAC,
            TransferComplete = 0xA5
        }

        public enum GL32SignalType
        {
            RecordTotal = 0xFE,
            RecordNewest = 0xFC,
            ECSignal = 0xEE,
            RecordContent = 0xEF
        }

        public enum DeviceClass
        {
            BloodPressure,
            Glucose
        }

        /// <summary>
        /// SBM44 is the zero member, so an unset field of this type reads as SBM44.
        /// </summary>
        public enum DeviceName
        {
            SBM44,
            BM70
        }
    }
}
