/*
 * Carries one blood pressure reading as settable properties: date and time kept separately,
 * systolic, diastolic and pulse as integers, a status code, a reserved field, and flags for
 * regular heartbeat and sitting position.
 */
#region References

using System;
using static Belrilin.DeviceCommunicator.SupportLib.Entity.General;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;

#endregion

namespace Belrilin.DeviceCommunicator.SupportLib.Measure
{
    /// <summary>
    /// Blood Pressure measure
    /// </summary>
    public class BloodPressure
    {
        #region Properties

        public DateTime Date { get; set; }

        public DateTime Time { get; set; }

        public int Systolic { get; set; }


        public int Diastolic { get; set; }


        public int Pulse { get; set; }

        public int Status { get; set; }

        public int ReservedField { get; set; }

        public bool IsRegularHeartbitDetacted { get; set; }

        public bool IsValidSittingPossition { get; set; }

        #endregion
    }
}
