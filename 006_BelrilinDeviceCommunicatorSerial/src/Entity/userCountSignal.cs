/*
 * Holds one single-byte exchange together with a user count, two timestamps, an attempt count, a
 * wait interval and a received flag. There is no logic, and every property maps directly to its
 * field.
 */
using System;

namespace Belrilin.DeviceCommunicator.SerialSupportLib.Entity
{
    public class userCountSignal
    {

        private DateTime _requestTime;
        private DateTime _responseTime;
        private short _noOfAttempts;
        private int _waitingInterval;
        private byte _pcSignal;
        private byte _bpmSignal;
        private bool _isResponseReceived;
        /// <summary>
        /// Defaults to 0, which cannot be told apart from a real count of zero without checking
        /// isResponseReceived.
        /// </summary>
        private int _userCount;

        public DateTime requestTime { get { return _requestTime; } set { _requestTime = value; } }
        public DateTime responseTime { get { return _responseTime; } set { _responseTime = value; } }
        public short noOfAttempts { get { return _noOfAttempts; } set { _noOfAttempts = value; } }
        public int waitingInterval { get { return _waitingInterval; } set { _waitingInterval = value; } }
        public byte pcSignal { get { return _pcSignal; } set { _pcSignal = value; } }
        public byte bpmSignal { get { return _bpmSignal; } set { _bpmSignal = value; } }
        public bool isResponseReceived { get { return _isResponseReceived; } set { _isResponseReceived = value; } }
        public int userCount { get { return _userCount; } set { _userCount = value; } }
    }
}
