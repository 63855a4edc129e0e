using System.Collections.Generic;

namespace Belrilin.DeviceCommunicator.SupportLib.Entity
{
    /// <summary>
    /// Result of reading a glucose meter: the readings per user on the device and the connection
    /// result.
    /// </summary>
    public class BloodGlucoseObservation
    {
        public Dictionary<int, List<Measure.BloodGlucose>> AllObservations { get; set; }

        public General.ConnectionStatus ConnectionStatus { get; set; }

        public General.ConnectionErrorCode ConnectionErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public string StackTrace { get; set; }

        public string DecimalMessage { get; set; }
    }
}
