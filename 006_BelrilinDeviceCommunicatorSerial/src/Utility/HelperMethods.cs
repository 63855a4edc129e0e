using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Belrilin.DeviceCommunicator.SerialSupportLib.Entity;
using static Belrilin.DeviceCommunicator.SerialSupportLib.Enums.Structures;

namespace Belrilin.DeviceCommunicator.SerialSupportLib.Utility
{
    using SignalType = Enums.Enums.SignalType;
    using GL32SignalType = Enums.Enums.GL32SignalType;

    /// <summary>
    /// The serial protocol and the memory log of a transfer.
    /// Requests: a blood pressure monitor gets [signal, record number], the SBM44 gets
    /// [signal, user, record number] (users from 0), the GL32 gets [signal, part, offset high byte,
    /// offset low byte].
    /// Replies of a blood pressure monitor: Shake gives ShakeResponse, ConfirmID the device name in
    /// ASCII, the user and record counts one byte each, a record 9 bytes (SBM44: 10): header
    /// (streamFormatFirstByte plus the user's memory zone from 0), systolic, diastolic, pulse,
    /// month, day, hour, minute, year after 2000 (SBM44: then status). No record gives
    /// NoRecordFound. Every GL32 reply is 2 bytes: RecordTotal gives the number of the last record
    /// (records from 0, high byte first), RecordContent 2 bytes of the 8-byte record at offset +
    /// 2 * part: glucose in mg/dL (high byte first), year after 2000, month, day, hour, minute and
    /// one byte the meter keeps for itself.
    /// </summary>
    public static class HelperMethods
    {
        #region Log

        public static void WriteIntoMemoryLog(string message)
        {
            // Replies are logged from the port's event thread while the transfer logs from its own.
            lock (GeneralDeclaration.LogContent)
            {
                GeneralDeclaration.LogContent.AppendLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " : " + message);
            }
        }

        public static void ErrorLog(Exception ex)
        {
            WriteIntoMemoryLog("Exception Message : " + ex.Message);
            WriteIntoMemoryLog("Exception Stacktrace : " + ex.StackTrace);
        }

        public static string GetMultipleString(string value, int count)
        {
            return string.Concat(Enumerable.Repeat(value, count));
        }

        #endregion

        #region Requests

        public static bool SendMessageForBloodPressure(SignalType signal, byte recnum)
        {
            return SendBloodPressureSignal(signal, new byte[] { (byte)signal, recnum });
        }

        public static bool SendMessageForSBM44(SignalType signal, byte recnum, byte userId)
        {
            return SendBloodPressureSignal(signal, new byte[] { (byte)signal, userId, recnum });
        }

        public static bool SendMessageForBloodGlucose(GL32SignalType signal, int part, int offset)
        {
            GeneralDeclaration.CurrentGlucoseSignal = signal;
            GeneralDeclaration.Gl32Signal.pcSignal = new byte[] { (byte)signal, (byte)part, (byte)(offset >> 8), (byte)offset };
            return Send(GeneralDeclaration.Gl32Signal.pcSignal);
        }

        private static bool SendBloodPressureSignal(SignalType signal, byte[] message)
        {
            GeneralDeclaration.CurrentBPSignal = signal;
            if (signal == SignalType.GetRecordContent)
            {
                // Each record request starts with an empty reply, whose length the caller waits on.
                GeneralDeclaration.RecordContentSignal.pcSignal = message;
                GeneralDeclaration.RecordContentSignal.bpmSignal = new List<byte>();
            }
            return Send(message);
        }

        private static bool Send(byte[] message)
        {
            try
            {
                GeneralDeclaration.SpManager._serialPort.Write(message, 0, message.Length);
                WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : Request Signal : " + BitConverter.ToString(message));
                return true;
            }
            catch (Exception ex)
            {
                WriteIntoMemoryLog("Exception while sending signal");
                ErrorLog(ex);
                return false;
            }
        }

        #endregion

        #region Replies

        public static void ProcessRecivedBloodPressureSignal(byte[] data)
        {
            WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : Response Signal : " + BitConverter.ToString(data));
            switch (GeneralDeclaration.CurrentBPSignal)
            {
                case SignalType.Shake:
                    if (data[0] == (byte)SignalType.ShakeResponse)
                    {
                        GeneralDeclaration.ShakeSignal.bpmSignal = data[0];
                        GeneralDeclaration.ShakeSignal.isResponseReceived = true;
                    }
                    break;
                case SignalType.ConfirmID:
                    GeneralDeclaration.IdConfirmSignal.bpmSignal.AddRange(data);
                    GeneralDeclaration.IdConfirmSignal.isResponseReceived = true;
                    break;
                case SignalType.GetUserCount:
                    GeneralDeclaration.UserCountSignal.bpmSignal = data[0];
                    GeneralDeclaration.UserCountSignal.userCount = data[0];
                    GeneralDeclaration.UserCountSignal.isResponseReceived = true;
                    break;
                case SignalType.GetRecordCount:
                    GeneralDeclaration.RecordCountSignal.bpmSignal = data[0];
                    GeneralDeclaration.RecordCountSignal.recordCount = data[0];
                    GeneralDeclaration.RecordCountSignal.isResponseReceived = true;
                    break;
                case SignalType.GetRecordContent:
                    // The flag goes up before the bytes are added, so a waiter that sees the
                    // full length also sees the flag.
                    GeneralDeclaration.RecordContentSignal.isResponseReceived = true;
                    GeneralDeclaration.RecordContentSignal.bpmSignal.AddRange(data);
                    break;
            }
        }

        /// <summary>
        /// The SBM44 answers like the other monitors; only its requests are framed differently.
        /// </summary>
        public static void ProcessRecivedSBM44Signal(byte[] data)
        {
            ProcessRecivedBloodPressureSignal(data);
        }

        public static void ProcessRecivedBloodGlucoseSignal(byte[] data)
        {
            WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : Response Signal : " + BitConverter.ToString(data));
            GL32Signal signal = GeneralDeclaration.Gl32Signal;
            signal.bpmSignal.AddRange(data);
            if (signal.bpmSignal.Count < 2)
                return;
            if (GeneralDeclaration.CurrentGlucoseSignal == GL32SignalType.RecordTotal)
                GeneralDeclaration.totalRecords = signal.bpmSignal[0] << 8 | signal.bpmSignal[1];
            else if (GeneralDeclaration.CurrentGlucoseSignal == GL32SignalType.RecordContent)
                GeneralDeclaration.Gl32data.bpmSignal.AddRange(signal.bpmSignal.Take(2));
            signal.isResponseReceived = true;
        }

        public static recordStreamFormat ProcessRecordContentSignal(byte[] data)
        {
            if (data.Length < 9 || data[0] < (byte)SignalType.streamFormatFirstByte)
                return null;
            return new recordStreamFormat
            {
                _1header = data[0],
                _2systolic = data[1],
                _3diastolic = data[2],
                _4pulseRate = data[3],
                _5month = data[4],
                _6day = data[5],
                _7hour = data[6],
                _8minute = data[7],
                _9year = 2000 + data[8]
            };
        }

        public static recordStreamFormat ProcessRecordContentSignalForSBM44(byte[] data)
        {
            recordStreamFormat record = ProcessRecordContentSignal(data);
            if (record == null || data.Length < 10)
                return null;
            record._10status = data[9];
            return record;
        }

        public static GlucoseRecordStreamFormat ProcessGlucoseRecordContentSignal(byte[] data)
        {
            if (data.Length < 8)
                return null;
            return new GlucoseRecordStreamFormat
            {
                sugerLevelMgdl = data[0] << 8 | data[1],
                year = 2000 + data[2],
                month = data[3],
                day = data[4],
                hour = data[5],
                minute = data[6]
            };
        }

        #endregion

        #region Conversions

        public static string ConvertBytesToString(byte[] data)
        {
            return Encoding.ASCII.GetString(data);
        }

        public static ushort ConvertBytesToUint16(byte[] data)
        {
            return BitConverter.ToUInt16(data, 0);
        }

        public static short ConvertBytesToInt16(byte[] data)
        {
            return BitConverter.ToInt16(data, 0);
        }

        public static uint ConvertBytesToUint32(byte[] data)
        {
            return BitConverter.ToUInt32(data, 0);
        }

        public static unsafe byte[] ConvertRequestToBytes(RequestData request)
        {
            byte[] bytes = new byte[sizeof(RequestData)];
            fixed (byte* target = bytes)
            {
                *(RequestData*)target = request;
            }
            return bytes;
        }

        #endregion
    }
}
