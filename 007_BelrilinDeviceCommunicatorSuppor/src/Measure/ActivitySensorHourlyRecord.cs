/*
 * Data holder for one hour of activity readings: date, hour and day numbers, activity times, and
 * walk and run step counts.
 */
using System;

namespace Belrilin.DeviceCommunicator.SupportLib.Measure
{   
    public class ActivitySensorHourlyRecord
    {
        public DateTime Date { get; set; } 
        public int hourNo { get; set; }
        public int AreobicActivityTime { get; set; }
        public int TotalActivityTime { get; set; }
        public long StepsWalk { get; set; }
        public long StepsRun { get; set; }
        public int DayNo;
    }
}
