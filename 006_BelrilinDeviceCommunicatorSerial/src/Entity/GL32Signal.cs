/*
 * Holds plain request and response state with no logic of its own: every property reads or writes
 * its private field directly and does no checks. GL32Signal keeps two timestamps, an attempt
 * count, a wait interval, an outgoing byte array and an incoming byte list. GL32ActualData keeps
 * the same fields plus a record count, one GlucoseRecordStreamFormat, a list of them and a
 * validity flag. Until assigned, fields hold their type defaults: DateTime.MinValue, zero, false,
 * and null for the array, the lists and the nested record.
 */
using System;
using System.Collections.Generic;

namespace Belrilin.DeviceCommunicator.SerialSupportLib.Entity
{
    public class GL32Signal
    {
        /// <summary>
        /// Both timestamps stay at DateTime.MinValue until assigned, and nothing here orders them,
        /// so responseTime can end up earlier than requestTime if callers set it that way.
        /// </summary>
        private DateTime _requestTime;
        private DateTime _responseTime;
        /// <summary>
        /// A short tops out at 32767; in C#'s default unchecked context, incrementing past that
        /// wraps to -32768.
        /// </summary>
        private short _noOfAttempts;
        private int _waitingInterval;
        /// <summary>
        /// The outgoing bytes are a fixed-length array, while the incoming bytes are a
        /// List&lt;byte&gt; that can grow as bytes are added.
        /// </summary>
        private byte[] _pcSignal;
        private List<byte> _bpmSignal;
        private bool _isResponseReceived;
        public DateTime requestTime { get { return _requestTime; } set { _requestTime = value; } }
        public DateTime responseTime { get { return _responseTime; } set { _responseTime = value; } }
        public short noOfAttempts { get { return _noOfAttempts; } set { _noOfAttempts = value; } }
        public int waitingInterval { get { return _waitingInterval; } set { _waitingInterval = value; } }
        /// <summary>
        /// The getter hands back the stored array reference itself, so a caller changing its
        /// elements changes this object's data.
        /// </summary>
        public byte[] pcSignal { get { return _pcSignal; } set { _pcSignal = value; } }
        /// <summary>
        /// Returns the same list instance, so a caller's Add or Clear on it alters this object's
        /// state.
        /// </summary>
        public List<byte> bpmSignal { get { return _bpmSignal; } set { _bpmSignal = value; } }
        public bool isResponseReceived { get { return _isResponseReceived; } set { _isResponseReceived = value; } }
    }

    /// <summary>
    /// Keeps one record's value and date parts as separate ints with no range checks, so a month of
    /// 13 or a minute of 75 is stored exactly as given.
    /// </summary>
    public class GlucoseRecordStreamFormat
    {
        /// <summary>
        /// Stored as a plain int with no unit conversion or bounds, so the setter takes zero and
        /// negative values as they are.
        /// </summary>
        private int _sugerLevelMgdl;
        public int sugerLevelMgdl
        {
            get
            {
                return _sugerLevelMgdl;
            }
            set
            {
                _sugerLevelMgdl = value;
            }
        }

        private int _year;
        public int year
        {
            get
            {
                return _year;
            }
            set
            {
                _year = value;
            }
        }

        private int _month;
        public int month
        {
            get
            {
                return _month;
            }
            set
            {
                _month = value;
            }
        }

        private int _day;
        public int day
        {
            get
            {
                return _day;
            }
            set
            {
                _day = value;
            }
        }

        private int _hour;
        public int hour
        {
            get
            {
                return _hour;
            }
            set
            {
                _hour = value;
            }
        }

        private int _minute;
        public int minute
        {
            get
            {
                return _minute;
            }
            set
            {
                _minute = value;
            }
        }
    }
    /// <summary>
    /// GL32ActualData repeats GL32Signal's fields rather than inheriting them, so it cannot be
    /// passed where a GL32Signal is expected, and the two classes share no state.
    /// </summary>
    public class GL32ActualData
    {
        private DateTime _requestTime;
        private DateTime _responseTime;
        private short _noOfAttempts;
        private int _waitingInterval;
        private byte[] _pcSignal;
        private List<byte> _bpmSignal;
        /// <summary>
        /// Nothing links _recordCount to _allRecords.Count; each must be set on its own, and they
        /// can disagree.
        /// </summary>
        private int _recordCount;
        private GlucoseRecordStreamFormat _contentSignal;
        private List<GlucoseRecordStreamFormat> _allRecords;
        private bool _isResponseReceived;
        private bool _isValidResponse;
        public DateTime requestTime { get { return _requestTime; } set { _requestTime = value; } }
        public DateTime responseTime { get { return _responseTime; } set { _responseTime = value; } }
        public short noOfAttempts { get { return _noOfAttempts; } set { _noOfAttempts = value; } }
        public int waitingInterval { get { return _waitingInterval; } set { _waitingInterval = value; } }
        public byte[] pcSignal { get { return _pcSignal; } set { _pcSignal = value; } }
        public List<byte> bpmSignal { get { return _bpmSignal; } set { _bpmSignal = value; } }
        public int recordCount { get { return _recordCount; } set { _recordCount = value; } }
        /// <summary>
        /// The property name recordContentSignal1 differs from its backing field _contentSignal,
        /// which holds a single record apart from the allRecords list.
        /// </summary>
        public GlucoseRecordStreamFormat recordContentSignal1 { get { return _contentSignal; } set { _contentSignal = value; } }
        public List<GlucoseRecordStreamFormat> allRecords { get { return _allRecords; } set { _allRecords = value; } }
        public bool isResponseReceived { get { return _isResponseReceived; } set { _isResponseReceived = value; } }
        /// <summary>
        /// Both flags default to false and are independent, so a response can be marked received
        /// without being marked valid.
        /// </summary>
        public bool isValidResponse { get { return _isValidResponse; } set { _isValidResponse = value; } }
    }
}
