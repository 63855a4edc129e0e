/*
 * Holds the state of a record exchange and the parsed records. recordContentSignal has the same
 * timing, attempt and byte fields as the other signal classes, plus a record count, a nested
 * recordContentSignal and a list of recordStreamFormat entries. recordStreamFormat is a flat
 * holder of one parsed record: a header byte and nine ints. Nothing here parses bytes into records
 * or checks that the count matches the list.
 */
using System;
using System.Collections.Generic;

namespace Belrilin.DeviceCommunicator.SerialSupportLib.Entity
{
    public class recordContentSignal
    {
        private DateTime _requestTime;
        private DateTime _responseTime;
        private short _noOfAttempts;
        private int _waitingInterval;
        private byte[] _pcSignal;
        private List<byte> _bpmSignal;
        private int _recordCount;
        /// <summary>
        /// A field of the class's own type; it is null by default, so building a
        /// recordContentSignal does not create a chain of nested instances.
        /// </summary>
        private recordContentSignal _contentSignal;
        /// <summary>
        /// _recordCount and _allRecords.Count are set separately and can disagree; the list is null
        /// until assigned.
        /// </summary>
        private List<recordStreamFormat> _allRecords;
        private bool _isResponseReceived;
        private bool _isValidResponse;
        public DateTime requestTime { get { return _requestTime; } set { _requestTime = value; } }
        public DateTime responseTime { get { return _responseTime; } set { _responseTime = value; } }
        public short noOfAttempts { get { return _noOfAttempts; } set { _noOfAttempts = value; } }
        public int waitingInterval { get { return _waitingInterval; } set { _waitingInterval = value; } }
        public byte[] pcSignal { get { return _pcSignal; } set { _pcSignal = value; } }
        public List<byte> bpmSignal { get { return _bpmSignal; } set { _bpmSignal = value; } }
        public int recordCount { get { return _recordCount; } set { _recordCount = value; } }
        public recordContentSignal recordContentSignal1 { get { return _contentSignal; } set { _contentSignal = value; } }
        public List<recordStreamFormat> allRecords { get { return _allRecords; } set { _allRecords = value; } }
        public bool isResponseReceived { get { return _isResponseReceived; } set { _isResponseReceived = value; } }
        public bool isValidResponse { get { return _isValidResponse; } set { _isValidResponse = value; } }
    }


    /// <summary>
    /// Properties carry numeric prefixes _1 to _10 that follow their declaration order; a property
    /// name cannot start with a digit, so each one begins with an underscore.
    /// </summary>
    public class recordStreamFormat
    {
        /// <summary>
        /// The header is kept as a byte, while every other field in this class is an int.
        /// </summary>
        private byte _header;

        public byte _1header { get { return _header; } set { _header = value; } }

        private int _systolic;

        /// <summary>
        /// No relation between values is enforced, so a _3diastolic higher than _2systolic is
        /// stored unchanged.
        /// </summary>
        public int _2systolic
        {
            get { return _systolic; }
            set { _systolic = value; }
        }

        private int _diastolic;

        public int _3diastolic
        {
            get { return _diastolic; }
            set { _diastolic = value; }
        }

        private int _pulse;

        public int _4pulseRate
        {
            get { return _pulse; }
            set { _pulse = value; }
        }

        private int _month;

        public int _5month
        {
            get { return _month; }
            set { _month = value; }
        }

        private int _day;

        public int _6day
        {
            get { return _day; }
            set { _day = value; }
        }

        private int _hour;

        public int _7hour
        {
            get { return _hour; }
            set { _hour = value; }
        }

        private int _minute;

        public int _8minute
        {
            get { return _minute; }
            set { _minute = value; }
        }

        private int _year;

        /// <summary>
        /// Year is declared after minute, and its numeric prefix follows that order; no range check
        /// applies, so a two-digit and a four-digit year are stored alike.
        /// </summary>
        public int _9year
        {
            get { return _year; }
            set { _year = value; }
        }

        private int _status;

        /// <summary>
        /// _10status is an int with no defined set of values here, so any integer is accepted.
        /// </summary>
        public int _10status
        {
            get { return _status; }
            set { _status = value; }
        }
    }


}
