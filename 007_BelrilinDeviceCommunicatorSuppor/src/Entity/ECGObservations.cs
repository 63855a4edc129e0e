using System.Collections.Generic;
using Belrilin.DeviceCommunicator.SupportLib.Measure;

namespace Belrilin.DeviceCommunicator.SupportLib.Entity
{
    /// <summary>
    /// Result of an ECG download: the recordings and the connection result.
    /// </summary>
    public class ECGObservations
    {
        public List<ECGMeasurement> ECGMeasurements { get; set; }

        public General.ConnectionStatus ConnectionStatus { get; set; }

        public General.ConnectionErrorCode ConnectionErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public string StackTrace { get; set; }
    }
}
