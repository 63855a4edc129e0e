using System;

namespace Belrilin.DeviceCommunicator.SupportLib.Measure
{
    /// <summary>
    /// One day of an activity sensor, as the device reports it (calories times 100).
    /// </summary>
    public class ActivitySensorDailyRecord
    {
        public DateTime Date { get; set; }
        public int DailyKKcal { get; set; }
        public int FatBurnt { get; set; }
        public int RunStride { get; set; }
        public int WalkStride { get; set; }
        public int SmileLevel { get; set; }
    }
}
