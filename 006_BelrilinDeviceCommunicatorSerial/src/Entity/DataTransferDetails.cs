using System.Collections.Generic;

namespace Belrilin.DeviceCommunicator.SerialSupportLib.Entity
{
    /// <summary>
    /// Outcome of a whole transfer: status, error code, the records read and the port they came
    /// from.
    /// </summary>
    public class DataTransferDetails
    {
        public Enums.Enums.ConnectionStatus connStatus { get; set; }

        public Enums.Enums.ConnectionErrorCode connErrorCode { get; set; }

        public List<recordStreamFormat> allBPRecords { get; set; }

        public List<GlucoseRecordStreamFormat> allGlucoseRecords { get; set; }

        public string dataTransferPort { get; set; }
    }
}
