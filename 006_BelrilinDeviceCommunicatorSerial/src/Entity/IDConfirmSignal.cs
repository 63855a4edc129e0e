/*
 * Stores the state of one exchange: two timestamps, an attempt count, a wait interval, a single
 * outgoing byte and a growable list of incoming bytes. The properties are direct get/set pairs
 * with no checks.
 */
using System;
using System.Collections.Generic;

namespace Belrilin.DeviceCommunicator.SerialSupportLib.Entity
{
    public class IDConfirmSignal
    {
        private DateTime _requestTime;
        private DateTime _responseTime;
        private short _noOfAttempts;
        private int _waitingInterval;
        /// <summary>
        /// The outgoing value is one byte, unlike the array in GL32Signal, while _bpmSignal is a
        /// list that stays null until assigned.
        /// </summary>
        private byte _pcSignal;
        private List<byte> _bpmSignal;
        private bool _isResponseReceived;

        public DateTime requestTime { get { return _requestTime; } set { _requestTime = value; } }
        public DateTime responseTime { get { return _responseTime; } set { _responseTime = value; } }
        public short noOfAttempts { get { return _noOfAttempts; } set { _noOfAttempts = value; } }
        public int waitingInterval { get { return _waitingInterval; } set { _waitingInterval = value; } }
        public byte pcSignal { get { return _pcSignal; } set { _pcSignal = value; } }
        public List<byte> bpmSignal { get { return _bpmSignal; } set { _bpmSignal = value; } }
        public bool isResponseReceived { get { return _isResponseReceived; } set { _isResponseReceived = value; } }

    }
}
