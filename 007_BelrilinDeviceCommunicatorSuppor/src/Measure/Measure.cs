/*
 * Decodes a fixed 256-byte configuration header from a device into typed fields. The ECGConfigData
 * constructor walks the buffer with a running offset and reads each field in a fixed order.
 * Multi-byte numbers go through HelperMethods, while text and identifier bytes are turned into
 * strings. Six bytes in the middle are handed to ClockData, which splits them into date and time
 * parts. Nothing is checked beyond array bounds, so values arrive exactly as the device sent them.
 */
using Belrilin.DeviceCommunicator.SerialSupportLib.Utility;
using System;
using System.Linq;
using System.Text;

namespace Belrilin.DeviceCommunicator.SupportLib.Measure
{
    using HelperMethods = Belrilin.DeviceCommunicator.SerialSupportLib.Utility.HelperMethods;

    /// <summary>
    /// Holds both the raw header and its decoded fields. Every value is set once by the
    /// constructor. The properties have public setters, so callers can overwrite them without
    /// touching RawData.
    /// </summary>
    public class ECGConfigData
    {
        /// <summary>
        /// Text forms derived in the constructor: strSignature and strVersionTag are plain UTF-8
        /// decodes, strFirmwareVersion and strHardwareVersion are dotted decimal, and strDeviceID
        /// and strMID are hex.
        /// </summary>
        public string strSignature { get; set; }
        public ushort FirmwareVersion { get; set; }
        public string strFirmwareVersion { get; set; }
        public ushort HardwareVersion { get; set; }
        public string strHardwareVersion { get; set; }
        public ushort HeaderSize { get; set; }
        public UInt32 TotalSize { get; set; }
        public string strVersionTag { get; set; }
        public string strDeviceID { get; set; }
        public ushort SamplingRate { get; set; }
        public byte GainSetting { get; set; }
        public byte Reserve1 { get; set; }
        public byte Reserve2 { get; set; }
        public byte BtnBeep { get; set; }
        public byte HeartBeep { get; set; }
        public ushort Reserve3 { get; set; }
        public byte Tachycardia { get; set; }
        public byte Bradycardia { get; set; }
        public byte Pause { get; set; }
        public byte Reserve4 { get; set; }
        public byte Reserve5 { get; set; }
        public byte Reserve6 { get; set; }
        public Int16 PhysicalMinimum { get; set; }
        public Int16 PhysicalMaximum { get; set; }
        public Int16 DigitalMinimum { get; set; }
        public Int16 DigitalMaximum { get; set; }
        public byte Reserve7 { get; set; }
        public byte Reserve8 { get; set; }
        public Int16 DCOffset { get; set; }
        public string strMID { get; set; }
        public byte CheckSum { get; set; }

        /// <summary>
        /// Fixed-size buffers whose lengths match the byte counts the constructor copies into them.
        /// </summary>
        public byte[] Signature = new byte[3];
        public byte[] VersionTag = new byte[6];
        public byte[] DeviceID = new byte[4];
        public byte[] MID = new byte[4];

        /// <summary>
        /// Keeps an unmodified copy of the whole header, separate from the decoded fields.
        /// </summary>
        public byte[] RawData = new byte[256];

        public ClockData RecordClock;

        /// <summary>
        /// Expects at least 256 bytes. A shorter array makes the first Array.Copy throw
        /// ArgumentException before any field is set, and bytes past 256 are ignored. Fields follow
        /// one another with no gaps, so resizing or inserting one shifts every offset after it.
        /// </summary>
        public ECGConfigData(byte[] bytesData)
        {
            int idxData = 0;

            // Copied before parsing, so RawData holds the same 256 bytes the fields are read from.
            Array.Copy(bytesData, idxData, RawData, 0, 256);

            //3bytes, "ECG"
            Array.Copy(bytesData, idxData, Signature, 0, 3);
            // Decodes all three bytes, so any zero or padding bytes become characters in the
            // string rather than ending it.
            strSignature = System.Text.Encoding.UTF8.GetString(Signature);
            idxData += 3;

            //2bytes, firmware Version
            FirmwareVersion = HelperMethods.ConvertBytesToUint16(bytesData.Skip(idxData).Take(2).ToArray());
            // Splits the number into a leading part and two two-digit decimal groups. For example,
            // 10203 gives 1, 02 and 03, shown as 1.02.03, and 203 gives 0.02.03.
            strFirmwareVersion = (FirmwareVersion/10000).ToString() + "." + (FirmwareVersion%10000/100).ToString().PadLeft(2, '0') + "." + (FirmwareVersion%100).ToString().PadLeft(2, '0');
            idxData += 2;

            //2bytes, hardware Version
            HardwareVersion = HelperMethods.ConvertBytesToUint16(bytesData.Skip(idxData).Take(2).ToArray());
            strHardwareVersion = (HardwareVersion/10000).ToString() + "." + (HardwareVersion%10000/100).ToString().PadLeft(2, '0') + "." + (HardwareVersion%100).ToString().PadLeft(2, '0');
            idxData += 2;

            //2bytes, Header SIze
            HeaderSize = HelperMethods.ConvertBytesToUint16(bytesData.Skip(idxData).Take(2).ToArray());
            idxData += 2;

            //4bytes, Total Size
            TotalSize = HelperMethods.ConvertBytesToUint32(bytesData.Skip(idxData).Take(4).ToArray());
            idxData += 4;

            //6bytes, Version Tag
            Array.Copy(bytesData, idxData, VersionTag, 0, 6);
            strVersionTag = System.Text.Encoding.UTF8.GetString(VersionTag);
            idxData += 6;

            //4Bytes, DeviceID
            Array.Copy(bytesData, idxData, DeviceID, 0, 4);
            // Builds an uppercase hex string, two characters per byte, in buffer order. Bytes 0A
            // 1B 02 FF give 0A1B02FF, and PadLeft keeps a value like 0x02 at two characters.
            strDeviceID = string.Empty;
            for (int idxStr = 0; idxStr < 4; idxStr++)
            {
                strDeviceID += DeviceID[idxStr].ToString("X").PadLeft(2, '0');
            }
            idxData += 4;

            //2bytes, sampling Rate
            SamplingRate = HelperMethods.ConvertBytesToUint16(bytesData.Skip(idxData).Take(2).ToArray());
            idxData += 2;
            
            //1bytes, Gain Setting
            GainSetting = bytesData[idxData];
            idxData++;
            
            //1bytes, Reserve1
            Reserve1 = bytesData[idxData];
            idxData++;
            
            //1bytes, Reserve2
            Reserve2 = bytesData[idxData];
            idxData++;

            //1bytes, BtnBeep
            BtnBeep = bytesData[idxData];
            idxData++;

            //1bytes, HeartBeep
            HeartBeep = bytesData[idxData];
            idxData++;
            
            //2bytes, Reserve3
            Reserve3 = HelperMethods.ConvertBytesToUint16(bytesData.Skip(idxData).Take(2).ToArray());
            idxData += 2;

            //6bytes, Record Clock
            RecordClock = new ClockData(bytesData.Skip(idxData).Take(6).ToArray());
            idxData += 6;

            //1bytes, Tachycardia
            Tachycardia = bytesData[idxData];
            idxData++;

            //1bytes, Bradycardia
            Bradycardia = bytesData[idxData];
            idxData++;

            //1bytes, Pause
            Pause = bytesData[idxData];
            idxData++;

            //1bytes, Reserve4
            Reserve4 = bytesData[idxData];
            idxData++;

            //1bytes, Reserve5
            Reserve5 = bytesData[idxData];
            idxData++;

            //1bytes, Reserve6
            Reserve6 = bytesData[idxData];
            idxData++;

            //2bytes, Physical Minimum
            PhysicalMinimum = HelperMethods.ConvertBytesToInt16(bytesData.Skip(idxData).Take(2).ToArray());
            idxData += 2;

            //2bytes, Physical Maximum
            PhysicalMaximum = HelperMethods.ConvertBytesToInt16(bytesData.Skip(idxData).Take(2).ToArray());
            idxData += 2;
            
            //2bytes, Digital Minimum
            DigitalMinimum = HelperMethods.ConvertBytesToInt16(bytesData.Skip(idxData).Take(2).ToArray());
            idxData += 2;

            //2bytes, Digital Maximum
            DigitalMaximum = HelperMethods.ConvertBytesToInt16(bytesData.Skip(idxData).Take(2).ToArray());
            idxData += 2;

            //1bytes, Reserve7
            Reserve7 = bytesData[idxData+1];
            idxData++;
            
            //1bytes, Reserve8
            Reserve8 = bytesData[idxData+1];
            idxData++;

            //2bytes, DC Offset(Unused)
            DCOffset = HelperMethods.ConvertBytesToInt16(bytesData.Skip(idxData).Take(2).ToArray());
            idxData += 2;

            //4bytes, MID
            Array.Copy(bytesData, idxData, MID, 0, 4);
            // Same two-digit uppercase hex formatting as the device ID.
            strMID = string.Empty;
            for (int idxStr = 0; idxStr < 4; idxStr++)
            {
                strMID += MID[idxStr].ToString("X").PadLeft(2, '0');
            }
            idxData += 4;
            
            //195bytes of reserve
            idxData += 195;

            //1bytes, CheckSum
            CheckSum = bytesData[idxData];
            idxData++;
        }
    }

    /// <summary>
    /// Six consecutive bytes read as year, month, day, hour, minute and second. They are kept as
    /// raw byte values with no range checks or conversion to DateTime, so a one-byte year cannot
    /// hold a four-digit year as is.
    /// </summary>
    public class ClockData
    {
        public byte Year;
        public byte Month;
        public byte Day;
        public byte Hour;
        public byte Minute;
        public byte Second;
        /// <summary>
        /// Throws IndexOutOfRangeException if given fewer than six bytes; anything past the sixth
        /// byte is ignored.
        /// </summary>
        public ClockData(byte[] bytesData)
        {
            int idxData = 0;

            //1byte, Year
            Year = bytesData[idxData];
            idxData++;

            //1byte, Month
            Month = bytesData[idxData];
            idxData++;

            //1byte, Day
            Day = bytesData[idxData];
            idxData++;

            //1byte, Hour
            Hour = bytesData[idxData];
            idxData++;

            //1byte, Minute
            Minute = bytesData[idxData];
            idxData++;

            //1byte, Second
            Second = bytesData[idxData];
        }
    }
}
