/*
 * Holds shared enums and static helpers for decoding packed device bytes. Date and time codes are
 * split into two bytes, each byte is turned into an eight-character bit string by
 * ConvertToBinaryNumber, and fields are cut from the joined sixteen bits and turned back into
 * numbers by ConvertBinaryToInt; the profile helpers cut single bits from one such string. It also
 * converts glucose from mg/dL to mmol/L.
 */
using System;
using System.Collections.Specialized;
using System.IO.Ports;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;
using Belrilin.DeviceCommunicator.SerialSupportLib.Utility;

namespace Belrilin.DeviceCommunicator.SupportLib.Entity
{
    public class General
    {
        /// <summary>
        /// Fixed packets in the same three-digit, space-separated decimal form as the message text
        /// GL44 builds.
        /// </summary>
        public static string ConstantSignalFF = "255 255 255 255 255 255 255 255";
        public static string ConstantSignal00 = "000 000 000 000 000 000 000 000";
        public static string ConstantSignal00FFFF = "000 255 255 255 255 255 255 255";
        public static string ConstantSignalFF00FF = "255 255 255 255 255 000 255 255"; 
        public enum Unit
        {
            Kg = 0,
            Lb = 1,
            St = 2,
        }

        /// <summary>
        /// Enum values are not the device's language codes; GetLanguageAndUnit maps the bit
        /// patterns, for example "000" to German.
        /// </summary>
        public enum Language
        {
            English = 0,
            German = 1,
            French = 2,
            Spanisch = 3,
            Italian = 4
        }

        public enum Gender
        {
            Male = 1,
            Female = 2,
        }

        public enum ConnectionStatus
        {
            Success = 1,
            Failure = 2,
        }

        /// <summary>
        /// Device classes set these when a step fails; GL44 uses NoDeviceDetected,
        /// DeviceNeedsToBeDetectedAgain, DataTransferFailure, FormateDataError and NoDataFound.
        /// </summary>
        public enum ConnectionErrorCode
        {
            NoDeviceDriverDetected = 1,
            NoDeviceDetected = 2,
            NoDataFound = 3,
            DeviceNeedsToBeDetectedAgain = 4,
            DataTransferFailure = 5,
            FormateDataError = 6,
            DeviceNeedsToReset = 7,
        }

        /// <summary>
        /// GL44 maps readings only to the first four values; Empty_Stomach is not produced there.
        /// </summary>
        public enum MeasurementType
        {
            None = 0,
            Before_Meal = 1,
            After_Meal = 2,
            Sports = 3,
            Empty_Stomach = 4
        }
        
        public static DateTime GetObservationDate(int dateCode)
        {

            // Splits a 16-bit code into its high and low bytes, e.g. 50868 gives 198 and 180.
            int dateCode1 = (int)(dateCode / 256);
            int dateCode2 = dateCode % 256;

            return CalculateDate(dateCode1, dateCode2);
        }

        public static DateTime CalculateDate(int observedDateCode1, int observedDateCode2)
        {
            DateTime observedDate = new DateTime();
            try
            {
                // The 16 bits hold 7 bits of year after 1920, 4 bits of month and 5 bits of day:
                // 198 and 180 give 1100011|0101|10100, that is year offset 99, month 5, day 20.
                string bit_string = ConvertToBinaryNumber(observedDateCode1);
                string bit_string2 = ConvertToBinaryNumber(observedDateCode2);
                string bit_string3 = bit_string + bit_string2;

                int yearBits = Convert.ToInt32(ConvertBinaryToInt(bit_string3.Substring(0, 7)) + 1920);
                int monthBits = ConvertBinaryToInt(bit_string3.Substring(7, 4));
                int dayBits = ConvertBinaryToInt(bit_string3.Substring(11, 5));

                observedDate = new DateTime(yearBits, monthBits, dayBits);
            }
            catch
            { }
            // Invalid fields, such as month 0, are swallowed and default(DateTime) is returned.
            return observedDate;
        }

        public static DateTime? CalculateDateWithHourAndMin(int observedDateCode1, int observedDateCode2, int observedHourCode, int observedMinCode)
        {
            try
            {
                string bit_string = ConvertToBinaryNumber(observedDateCode1);
                string bit_string2 = ConvertToBinaryNumber(observedDateCode2);
                string bit_string3 = bit_string + bit_string2;

                int yearBits = Convert.ToInt32(ConvertBinaryToInt(bit_string3.Substring(0, 7)) + 1920);
                int monthBits = ConvertBinaryToInt(bit_string3.Substring(7, 4));
                int dayBits = ConvertBinaryToInt(bit_string3.Substring(11, 5));

                DateTime? observedDate = new DateTime(yearBits, monthBits, dayBits, observedHourCode, observedMinCode, 0);
                return observedDate;
            }
            catch (Exception)
            {
                // Any failure, including an out-of-range hour or minute, gives null instead of a
                // default date.
                DateTime? observedDate = new DateTime?();
                return observedDate;
            }
        }

        public static TimeSpan GetObservationTime(int dateCode)
        {

            // Same byte split as GetObservationDate; 2590 gives 10 and 30, which CalculateTime
            // reads as 10 h 30 min.
            int dateCode1 = (int)(dateCode / 256);
            int dateCode2 = dateCode % 256;

            return CalculateTime(dateCode1, dateCode2);
        }

        public static TimeSpan CalculateTime(int observedDateCode1, int observedDateCode2)
        {
            TimeSpan observedTime = new TimeSpan();
            try
            {
                string bit_string = ConvertToBinaryNumber(observedDateCode1);
                string bit_string2 = ConvertToBinaryNumber(observedDateCode2);
                string bit_string3 = bit_string + bit_string2;

                // The high byte is the hour and the low byte the minute, each a full eight bits.
                int hourBits = ConvertBinaryToInt(bit_string3.Substring(0, 8));
                int minBits = ConvertBinaryToInt(bit_string3.Substring(8, 8));

                observedTime = new TimeSpan(hourBits, minBits, 0);
            }
            catch
            { }
            return observedTime;
        }

        public static string ConvertToBinaryNumber(int intValue)
        {
            // Takes the eight characters just before the last one of the vector's text; for
            // BitVector32's usual text form, which ends with '}', these are the lowest eight bits,
            // most significant first, so 5 gives "00000101" and higher bits are dropped.
            BitVector32 BitVectorOfTenByte = new BitVector32(intValue);
            string binary = ConversionMethods.ConvertToString(BitVectorOfTenByte); // Convert to string 
            string str = binary.Substring(binary.Length - 9, 8);  // Get last 8 digit in binary formate
            return str;
        }

        public static int ConvertBinaryToInt(string data)
        {
            // Anything other than '0' or '1' throws a plain Exception, which the date and time
            // helpers catch.
            if (ValidBitString(data) == false) throw new Exception();
            bool[] bits = new bool[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == '1')
                    bits[i] = true;
                else
                    bits[i] = false;
            }

            uint result = 0;
            // Reads the most significant bit first: "0101" gives 5, and an empty string gives 0.
            for (int i = 0; i < bits.Length; i++)
            {
                result <<= 1;
                if (bits[i])
                    result |= 0x1;
            }
            int final = Convert.ToInt32(result);
            return final;
        }

        public static bool ValidBitString(string data)
        {
            bool result = true;
            if (data != null)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    if (!(data[i] == '0' || data[i] == '1'))
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The first character (value 128) picks the gender and the last three bits the act level 1
        /// to 5; 130 is "10000010", giving Female and act 3. Patterns 101 to 111 leave act
        /// unchanged.
        /// </summary>
        public static void GetGenderAndAct(int code, ref Gender gender, ref int act)
        {
            string b = ConvertToBinaryNumber(code);

            gender = (b.Substring(0, 1) == "0") ? Gender.Male : Gender.Female;
            switch (b.Substring(b.Length - 3, 3))
            {
                case "000":
                    act = 1;
                    break;
                case "001":
                    act = 2;
                    break;
                case "010":
                    act = 3;
                    break;
                case "011":
                    act = 4;
                    break;
                case "100":
                    act = 5;
                    break;
            }
        }

        /// <summary>
        /// Index 2 of the bit string is guest mode, indices 3 and 4 the unit and the last three the
        /// language; 41 is "00101001", giving guest mode, Lb and English. Unit "11" and languages
        /// 101 to 111 leave the ref values as passed in.
        /// </summary>
        public static void GetLanguageAndUnit(int code, ref Language language, ref Unit unit, ref bool guestMode)
        {
            string b = ConvertToBinaryNumber(code);

            guestMode = (b.Substring(2, 1) == "1");
            switch (b.Substring(3, 2))
            {
                case "00":
                    unit = Unit.Kg;
                    break;
                case "01":
                    unit = Unit.Lb;
                    break;
                case "10":
                    unit = Unit.St;
                    break;
            }
            switch (b.Substring(b.Length - 3, 3))
            {
                case "000":
                    language = Language.German;
                    break;
                case "001":
                    language = Language.English;
                    break;
                case "010":
                    language = Language.French;
                    break;
                case "011":
                    language = Language.Spanisch;
                    break;
                case "100":
                    language = Language.Italian;
                    break;
            }
        }

        /// <summary>
        /// Divides by 18.02 and rounds to two places with Math.Round's default midpoint-to-even
        /// rule: 100 gives 5.5494, returned as 5.55.
        /// </summary>
        public static decimal GetSugarInmmolL(string sugarInmgdL)
        {
            decimal defaultValue = Convert.ToDecimal(18.02);
            return Math.Round((ConversionMethods.ConvertToDecimal(sugarInmgdL) / defaultValue), 2);
        }
    }
}
