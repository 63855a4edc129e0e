/*
 * Stores one exchange in which exactly one byte is sent and one byte is received, along with two
 * timestamps, an attempt count, a wait interval and a received flag. None of the accessors
 * validate input.
 */
using System;

namespace Belrilin.DeviceCommunicator.SerialSupportLib.Entity
{
    public class ShakeSignal
    {
        private DateTime _requestTime;
        private DateTime _responseTime;
        private short _noOfAttempts;
        private int _waitingInterval;
        private byte _pcSignal;
        /// <summary>
        /// The incoming value is a single byte that defaults to 0, so a stored 0 looks the same as
        /// no byte at all unless isResponseReceived is checked.
        /// </summary>
        private byte _bpmSignal;
        private bool _isResponseReceived;
        public DateTime requestTime { get { return _requestTime; } set { _requestTime = value; } }
        public DateTime responseTime { get { return _responseTime; } set { _responseTime = value; } }
        public short noOfAttempts { get { return _noOfAttempts; } set { _noOfAttempts = value; } }
        public int waitingInterval { get { return _waitingInterval; } set { _waitingInterval = value; } }
        public byte pcSignal { get { return _pcSignal; } set { _pcSignal = value; } }
        public byte bpmSignal { get { return _bpmSignal; } set { _bpmSignal = value; } }
        public bool isResponseReceived { get { return _isResponseReceived; } set { _isResponseReceived = value; } }
    }
}
