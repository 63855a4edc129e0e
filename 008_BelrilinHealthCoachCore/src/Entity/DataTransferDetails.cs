/*
 * Carries the outcome of a device data transfer: connection status and error code, plus per-device
 * result lists for blood pressure, glucose, scale and activity readings. The list fields are null
 * until assigned.
 */
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class DataTransferDetails
    {
        public Enums.ConnectionStatus connStatus;
        public Enums.ConnectionErrorCode connErrorCode;
        
        public List<AllUsersBloodPresureTransferedData> BPTransferedDataForAllUsers;
            
        public Enums.DeviceClassName deviceClassName;
        public List<GlucoseMeasurement> glucoseMeasurementList;
        public List<AllUsersScaleTransferedData> ScaleTransferedDataForAllUsers;
        //activity shine
        public List<ASMeasurements> ASMeasurementList;
        public string ScaleDeviceName;
    }
}
