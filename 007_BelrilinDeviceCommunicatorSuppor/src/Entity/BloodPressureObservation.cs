using System.Collections.Generic;

namespace Belrilin.DeviceCommunicator.SupportLib.Entity
{
    /// <summary>
    /// Result of reading a blood pressure monitor: the readings per user on the device (key 1 for
    /// the first user), the connection result and, for a serial monitor, the port it answered on.
    /// </summary>
    public class BloodPressureObservation
    {
        public Dictionary<int, List<Measure.BloodPressure>> AllObservations { get; set; }

        public General.ConnectionStatus ConnectionStatus { get; set; }

        public General.ConnectionErrorCode ConnectionErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public string StackTrace { get; set; }

        public string DecimalMessage { get; set; }

        public string dataTransferPort { get; set; }
    }
}
