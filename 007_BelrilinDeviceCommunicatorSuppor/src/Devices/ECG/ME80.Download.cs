using Belrilin.DeviceCommunicator.SupportLib.Measure;
using General = Belrilin.DeviceCommunicator.SupportLib.Entity.General;

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.ECG
{
    public partial class ME80
    {
        /// <summary>
        /// A recording's header, the part ECGMeasurement parses; its RawData follows.
        /// </summary>
        const int recordingHeaderSize = 256;

        /// <summary>
        /// Reads the recordings the device sends after the configuration reply, until StopDownload.
        /// The configuration's TotalSize, the bytes the device holds, gives how many there are.
        /// </summary>
        private void DownLoadDataFromDevice()
        {
            long count = ecgConfigurationData.TotalSize / (recordingHeaderSize + 17408);
            for (long n = 0; n < count; n++)
            {
                byte[] header = new byte[recordingHeaderSize];
                ReadUSBData(header, deviceTimeOut);
                ECGMeasurement measurement = new ECGMeasurement(header);
                if (connectionStatus == General.ConnectionStatus.Success)
                    ReadUSBData(measurement.RawData, deviceTimeOut);
                if (connectionStatus != General.ConnectionStatus.Success)
                {
                    connectionErrorCode = General.ConnectionErrorCode.DataTransferFailure;
                    return;
                }
                ecgMeasurements.Add(measurement);
            }
        }
    }
}
