// A caller of 007's ME80.Download, which nothing in the program calls: it downloads the ECG recorder's
// recordings and prints the result and each recording's date, time and heart rate.
using System;
using Belrilin.DeviceCommunicator.SupportLib.Devices.ECG;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.DeviceCommunicator.SupportLib.Measure;

namespace ME80Download
{
    internal static class Program
    {
        private static int Main()
        {
            ECGObservations observations = new ME80().Download();
            bool success = observations.ConnectionStatus == General.ConnectionStatus.Success;
            Console.WriteLine(success ? "Success" : "Failure: " + observations.ConnectionErrorCode);
            foreach (ECGMeasurement measurement in observations.ECGMeasurements)
                Console.WriteLine($"{measurement.MeasurementDate:yyyy-MM-dd} {measurement.MeasurementTime:HH:mm:ss} {measurement.HeartRate} bpm");
            return success ? 0 : 1;
        }
    }
}
