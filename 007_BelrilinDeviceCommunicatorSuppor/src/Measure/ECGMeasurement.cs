using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Belrilin.DeviceCommunicator.SupportLib.Devices;
using Belrilin.DeviceCommunicator.UsbSupportLib;
using Belrilin.DeviceCommunicator.SerialSupportLib.Utility;
using Belrilin.DeviceCommunicator.SerialSupportLib;
using System.IO.Ports;
namespace Belrilin.DeviceCommunicator.SupportLib.Measure
{
    using HelperMethods = Belrilin.DeviceCommunicator.SerialSupportLib.Utility.HelperMethods;

    /// <summary>
    /// Parsed view of one stored recording header. Every field is filled once by the constructor
    /// from a fixed byte layout.
    /// </summary>
    public class ECGMeasurement
    {
        /// <summary>
        /// 1 byte = Data sequencer. If index is more than 255, value will be back to 0, default : 0, Range: 0 – 255
        /// Function downward compatibility, bit value = 1 is default.
        /// bit 0    : If data is recording by device clock.
        ///            (If data is import from BT, keep.)
        /// bit 1    : If data is recording by mobile clock.
        /// bit 2~3  : For bond management, future.
        /// bit 4    : If HR > 100.
        ///            (If data is can be read directly, keep.)
        /// bit 5    : If HR <100.
        ///            (If data is can be read directly, keep.)
        /// bit 6~7  : For data import mode, future.
        /// </summary>
        public byte Seq { get; set; }

        /// <summary>
        /// Date part of the record clock.
        /// </summary>
        public DateTime MeasurementDate { get; set; }

        /// <summary>
        /// Time of day part of the record clock.
        /// </summary>
        public DateTime MeasurementTime { get; set; }

        /// <summary>
        /// 3 bytes.
        /// </summary>
        public string Signature { get; set; }

        /// <summary>
        /// 2 bytes. For audit.
        /// value % 10000 / 100 = Minor version 
        /// value % 100         = Revision version 
        /// </summary>
        public ushort FirmwareVersion { get; set; }
        /// <summary>
        /// Text form of FirmwareVersion as "major.minor.revision" with two-digit minor and
        /// revision, e.g. 10203 gives "1.02.03".
        /// </summary>
        public string strFirmwareVersion { get; set; }
        /// <summary>
        /// 2 bytes. For audit.
        /// value % 10000 / 100 = Minor version 
        /// value % 100         = Revision version 
        /// </summary>
        public ushort HardwareVersion { get; set; }
        /// <summary>
        /// Same format as strFirmwareVersion, built from HardwareVersion.
        /// </summary>
        public string strHardwareVersion { get; set; }
        /// <summary>
        /// 2 bytes. Size of header in bytes,  EX: 546 bytes.
        /// </summary>
        public ushort HeaderSize { get; set; }

        /// <summary>
        /// 6 bytes. Example: “1.0.14”
        /// </summary>
        public byte[] VersionTag = new byte[6];
        /// <summary>
        /// VersionTag decoded as UTF-8 as-is. Trailing zero bytes stay in the string as '\0'
        /// characters.
        /// </summary>
        public string strVersionTag { get; set; }
        /// <summary>
        /// 4 bytes. Device ID. HW = “MID + Vender Specified info”
        /// </summary>
        public byte[] DeviceID = new byte[4];
        /// <summary>
        /// DeviceID as eight uppercase hex digits, two per byte in array order.
        /// </summary>
        public string strDeviceID { get; set; }
        /// <summary>
        /// 6 bytes.
        /// </summary>
        public ClockData RecordClock;
        /// <summary>
        /// 2 bytes. Samples/sec, Range: 500
        /// </summary>
        public ushort SamplingRate { get; set; }
        /// <summary>
        /// 1 byte. Gain setting
        /// </summary>
        public byte GainSetting { get; set; }
        /// <summary>
        /// 1 byte. Reserve. Normally 0.
        /// </summary>
        public byte Reserve1 { get; set; }
        /// <summary>
        /// 1 byte. System noise status. Range: 0 – 100
        /// If noise > 30, set 30.
        /// (If data is can be read directly.)
        /// </summary>
        public byte Noise { get; set; }
        /// <summary>
        /// 2 bytes. Physical amplitude Range : 0x8000 - 4095
        /// </summary>
        public short PhysicalMinimum { get; set; }
        /// <summary>
        /// 2 bytes. Physical amplitude : Range: 0 - 0x7FFE
        /// </summary>
        public short PhysicalMaximum { get; set; }
        /// <summary>
        /// 2 bytes. Digital amplitude : Range: 0x8001 - 0
        /// </summary>
        public short DigitalMinimum { get; set; }
        /// <summary>
        /// 2 bytes Digital amplitude : Range: 0x0001 - 0x7FFF
        /// </summary>
        public short DigitalMaximum { get; set; }
        /// <summary>
        /// 1 byte. Prefiltering : Range: 0x00: None filter
        /// 0x01 : BLP_Low cut-off frequency 0.05Hz
        ///      : FIR. Maximum delay: 40ms 
        /// 0x02 : BLP_High cut-off frequency 40.00Hz
        ///      : FIR. Maximum delay: 40ms 
        /// </summary>
        public byte Prefiltering { get; set; }
        /// <summary>
        /// 4 bytes. Total data size w/ header. KW = 1/2Hr x 500, Range= 17408 bytes
        /// </summary>
        public UInt32 TotalSize { get; set; }
        /// <summary>
        /// 1 byte. 
        /// shall be be 01
        /// </summary>
        public byte Reserve2 { get; set; }
        /// <summary>
        /// 1 byte.
        /// shall be be 03.
        /// </summary>
        public byte Reserve3 { get; set; }
        /// <summary>
        /// 1 byte.
        /// shall be be 01.
        /// </summary>
        public byte Reserve4 { get; set; }
        /// <summary>
        /// 1 byte. Heart rate, BPM.
        /// </summary>
        public byte HeartRate { get; set; }
        /// <summary>
        /// 1 byte.(1/0)
        /// If Heart rate >= 100, keep “3”.
        /// </summary>
        public byte Tachycardia { get; set; }
        /// <summary>
        /// 1 byte. (1/0)
        /// If heart rate <= 60, keep “3”. .
        /// </summary>
        public byte Bradycardia { get; set; }
        /// <summary>
        /// 1 byte.(1/0)
        /// If pause is detected as 1, update the value.
        /// </summary>
        public byte PauseDetected { get; set; }
        /// <summary>
        /// 1 byte. Pause value : 1.5s, 2s, 3s, 4s, 5s, 6s
        /// </summary>
        public byte PauseValue { get; set; }
        /// <summary>
        /// 1 byte. (1/0)
        /// If Arrhythmia is detected, keep “3”.
        /// </summary>
        public byte RhythmDetected { get; set; }
        /// <summary>
        /// 1 byte. (1/0)
        /// After signal received stablized, keep “3”.Set QRS detection as 3
        /// </summary>
        public byte WaveformDetected { get; set; }
        /// <summary>
        /// 1 byte. (1/0)
        /// If Waveform data is stablized, keep “3”.
        /// </summary>
        public byte WaveformStabled { get; set; }
        /// <summary>
        /// 1 byte. Reserve. Normally 0. Shall be 00
        /// </summary>
        public byte Reserve5 { get; set; }
        /// <summary>
        /// 1 byte. 03.
        /// when the value is 3 , show the exclamation mark "!" in waveform 
        /// </summary>
        public byte TachycardiaDetected { get; set; }
        /// <summary>
        /// 1 byte. 03.
        /// when the value is 3 , show the exclamation mark "!" in waveform
        /// </summary>
        public byte BradycardiaDetected { get; set; }
        /// <summary>
        /// 4 bytes. Manfacture ID. “0x616E646F”, HW = “MID + Vegder Specified info”
        /// </summary>
        public byte[] MID = new byte[4];
        /// <summary>
        /// MID as eight uppercase hex digits, two per byte in array order.
        /// </summary>
        public string strMID { get; set; }
        /// <summary>
        /// 193 bytes reserved for future use.(Total size of header should be 546)
        /// </summary>

        /// <summary>
        /// 17408 bytes
        /// (16384+512+512).+ (256 * 4).(See Detail Structure)
        /// </summary>
        public byte[] RawData = new byte[17408];

        /// <summary>
        /// 1 byte
        /// </summary>
        public byte CheckSum { get; set; }

        /// <summary>
        /// Reads fields at fixed offsets, not at offsets derived from HeaderSize. The checksum sits
        /// at offset 255, so bytesData needs at least 256 bytes. A shorter array throws from
        /// indexing or Array.Copy. A null array throws on the first read.
        /// </summary>
        public ECGMeasurement(byte[] bytesData)
        {
            // Running read offset. The order of the steps below is the wire order, so moving one
            // shifts every later field.
            int index = 0;
            //////////////////////////////////////////////////////////////////////////
            Seq = bytesData[index];//1
            index++;
            //////////////////////////////////////////////////////////////////////////
            Signature = Encoding.UTF8.GetString(bytesData.Skip(index).Take(3).ToArray());
            index += 3;
            //////////////////////////////////////////////////////////////////////////
            FirmwareVersion = HelperMethods.ConvertBytesToUint16(bytesData.Skip(index).Take(2).ToArray());
            // Major is value / 10000, so 65535 gives "6.55.35". PadLeft keeps minor and revision
            // at two digits, e.g. 10005 gives "1.00.05".
            strFirmwareVersion = (FirmwareVersion / 10000).ToString() + "." + ((FirmwareVersion % 10000) / 100).ToString().PadLeft(2, '0') + "." + (FirmwareVersion % 100).ToString().PadLeft(2, '0');

            index += 2;
            //////////////////////////////////////////////////////////////////////////
            HardwareVersion = HelperMethods.ConvertBytesToUint16(bytesData.Skip(index).Take(2).ToArray());
            strHardwareVersion = (HardwareVersion / 10000).ToString() + "." + ((HardwareVersion % 10000) / 100).ToString().PadLeft(2, '0') + "." + (HardwareVersion % 100).ToString().PadLeft(2, '0');

            index += 2;
            //////////////////////////////////////////////////////////////////////////
            HeaderSize = HelperMethods.ConvertBytesToUint16(bytesData.Skip(index).Take(2).ToArray());
            index += 2;
            //////////////////////////////////////////////////////////////////////////
            Array.Copy(bytesData, index, VersionTag, 0, 6);
            strVersionTag = Encoding.UTF8.GetString(VersionTag);
            index += 6;
            //////////////////////////////////////////////////////////////////////////
            Array.Copy(bytesData, index, DeviceID, 0, 4);
            // Starts empty because the loop appends to it.
            strDeviceID = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                // PadLeft makes every byte two digits, e.g. 0x0A gives "0A", so the string is
                // always 8 characters.
                strDeviceID += DeviceID[i].ToString("X").PadLeft(2, '0');
            }
            index += 4;
            //////////////////////////////////////////////////////////////////////////
            RecordClock = new ClockData(bytesData.Skip(index).Take(6).ToArray());
            // Clock bytes are read as BCD. Printing a byte in hex and parsing the text as decimal
            // turns 0x23 into 23. The year byte is taken as an offset from 2000.
            try
            {
                int year = Convert.ToInt32(RecordClock.Year.ToString("X")) + 2000;
                // A nibble above 9 (e.g. 0x1A gives "1A") makes Convert.ToInt32 throw
                // FormatException. An impossible date such as month 0 or 13 makes the DateTime
                // constructor throw. Both are swallowed below.
                int month = Convert.ToInt32(RecordClock.Month.ToString("X"));
                int day = Convert.ToInt32(RecordClock.Day.ToString("X"));
                int hour = Convert.ToInt32(RecordClock.Hour.ToString("X"));
                int minute = Convert.ToInt32(RecordClock.Minute.ToString("X"));
                int second = Convert.ToInt32(RecordClock.Second.ToString("X"));
                DateTime time = new DateTime(year, month, day, hour, minute, second);
                
                // Keeps only the date, at midnight.
                MeasurementDate = time.Date;
                // Keeps only the time of day, placed on 0001-01-01.
                MeasurementTime = new DateTime().Add(time.TimeOfDay);
            }
            catch
            {
            }
            index += 6;
            //////////////////////////////////////////////////////////////////////////
            SamplingRate = HelperMethods.ConvertBytesToUint16(bytesData.Skip(index).Take(2).ToArray());
            index += 2;
            //////////////////////////////////////////////////////////////////////////
            GainSetting = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            Reserve1 = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            Noise = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            PhysicalMinimum = HelperMethods.ConvertBytesToInt16(bytesData.Skip(index).Take(2).ToArray());
            index += 2;
            //////////////////////////////////////////////////////////////////////////
            PhysicalMaximum = HelperMethods.ConvertBytesToInt16(bytesData.Skip(index).Take(2).ToArray());
            index += 2;
            //////////////////////////////////////////////////////////////////////////
            DigitalMinimum = HelperMethods.ConvertBytesToInt16(bytesData.Skip(index).Take(2).ToArray());
            index += 2;
            //////////////////////////////////////////////////////////////////////////
            DigitalMaximum = HelperMethods.ConvertBytesToInt16(bytesData.Skip(index).Take(2).ToArray());
            index += 2;
            //////////////////////////////////////////////////////////////////////////
            Prefiltering = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            TotalSize = HelperMethods.ConvertBytesToUint32(bytesData.Skip(index).Take(4).ToArray());
            index += 4;
            //////////////////////////////////////////////////////////////////////////
            Reserve2 = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            Reserve3 = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            Reserve4 = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            HeartRate = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            Tachycardia = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            Bradycardia = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            PauseDetected = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            PauseValue = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            RhythmDetected = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            WaveformDetected = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            WaveformStabled = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            Reserve5 = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            TachycardiaDetected = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            BradycardiaDetected = bytesData[index];
            index++;
            //////////////////////////////////////////////////////////////////////////
            Array.Copy(bytesData, index, MID, 0, 4);
            strMID = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                // Same two-digit hex rule as the DeviceID loop.
                strMID += MID[i].ToString("X").PadLeft(2, '0');
            }
            index += 4;
            //////////////////////////////////////////////////////////////////////////
            index += 193;
            CheckSum = bytesData[index];
            // Ends at 256, one past the checksum. Bytes beyond that are not read.
            index++;
        }
    }
}
