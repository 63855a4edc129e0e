using System.Collections.Generic;
using Belrilin.DeviceCommunicator.SupportLib.Measure;

namespace Belrilin.DeviceCommunicator.SupportLib.Entity
{
    /// <summary>
    /// Result of reading an activity sensor: its daily and hourly records and the connection
    /// result.
    /// </summary>
    public class ActivitySensorObservation
    {
        public List<ActivitySensorDailyRecord> AllDailyObservations { get; set; }

        public List<ActivitySensorHourlyRecord> AllHourlyObservations { get; set; }

        public General.ConnectionStatus ConnectionStatus { get; set; }

        public General.ConnectionErrorCode ConnectionErrorCode { get; set; }
    }
}
