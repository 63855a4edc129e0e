/*
 * Holds one blood glucose reading: date and time as separate values, the level as integer mg/dL
 * and decimal mmol/L, and a measurement type.
 */
using static Belrilin.DeviceCommunicator.SupportLib.Entity.General;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;
using System;

namespace Belrilin.DeviceCommunicator.SupportLib.Measure
{
    /// <summary>
    /// Blood Glucose measure
    /// </summary>
    public class BloodGlucose
    {
        #region Properties

        public DateTime Date { get; set; }

        public DateTime Time { get; set; }

        public int SugarInmgdL { get; set; }
        public decimal SugarInmmolL { get; set; }
        public MeasurementType MeasurementType { get; set; }
        #endregion

    }
}
