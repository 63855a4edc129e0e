/*
 * Wraps Convert calls in the invariant culture, so text such as "1.5" converts the same on every
 * system. A null converts to 0 or to an empty string.
 */
using System;
using System.Globalization;

namespace Belrilin.DeviceCommunicator.SupportLib.HelperMethods
{
    public static class ConversionMethods
    {
        public static int ConvertToInt32(this object value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static string ConvertToString(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static decimal ConvertToDecimal(object value)
        {
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Rounds half to even, so 2.345 at 2 places gives 2.34.
        /// </summary>
        public static decimal RoundDecimalValue(decimal value, int decimals)
        {
            return Math.Round(value, decimals);
        }
    }
}
