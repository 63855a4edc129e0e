using System;
using System.Collections.Generic;
using System.Linq;

namespace Belrilin.HealthCoach.Core.Entity
{
    /// <summary>
    /// This class is used to transfer Shake Signal details
    /// </summary>
    public class ShakeSignal
    {
        /// <summary>
        /// Signal starting time
        /// </summary>
        public DateTime requestTime { get; set; }

        /// <summary>
        /// Response time for the signal
        /// </summary>
        public DateTime responseTime { get; set; }

        /// <summary>
        /// No of attempts to try while sending the signal
        /// </summary>
        public short noOfAttempts { get; set; }

        /// <summary>
        /// Waiting duration for the response for the sent signal
        /// </summary>
        public int waitingInterval { get; set; }

        /// <summary>
        /// PC signal
        /// </summary>
        public byte pcSignal { get; set; }

        /// <summary>
        /// BPM Signal
        /// </summary>
        public byte bpmSignal { get; set; }

        /// <summary>
        /// Flag to indicate whether response was received for the signal or not
        /// </summary>
        public bool isResponseReceived { get; set; }
    }

    /// <summary>
    /// This class is used to transfer ID Confirm Signal details
    /// </summary>
    public class IDConfirmSignal
    {
        /// <summary>
        /// Signal starting time
        /// </summary>
        public DateTime requestTime { get; set; }

        /// <summary>
        /// Response time for the signal
        /// </summary>
        public DateTime responseTime { get; set; }

        /// <summary>
        /// No of attempts to try while sending the signal
        /// </summary>
        public short noOfAttempts { get; set; }

        /// <summary>
        /// Waiting duration for the response for the sent signal
        /// </summary>
        public int waitingInterval { get; set; }

        /// <summary>
        /// PC signal
        /// </summary>
        public byte pcSignal { get; set; }

        /// <summary>
        /// BPM Signal
        /// </summary>
        public List<byte> bpmSignal { get; set; }

        /// <summary>
        /// Flag to indicate whether response was received for the signal or not
        /// </summary>
        public bool isResponseReceived { get; set; }
    }

    /// <summary>
    /// This class is used to transfer Memory Record Count Signal details
    /// </summary>
    public class recordCountSignal
    {
        /// <summary>
        /// Signal starting time
        /// </summary>
        public DateTime requestTime { get; set; }

        /// <summary>
        /// Response time for the signal
        /// </summary>
        public DateTime responseTime { get; set; }

        /// <summary>
        /// No of attempts to try while sending the signal
        /// </summary>
        public short noOfAttempts { get; set; }

        /// <summary>
        /// Waiting duration for the response for the sent signal
        /// </summary>
        public int waitingInterval { get; set; }

        /// <summary>
        /// PC signal
        /// </summary>
        public byte pcSignal { get; set; }

        /// <summary>
        /// BPM Signal
        /// </summary>
        public byte bpmSignal { get; set; }

        /// <summary>
        /// Flag to indicate whether response was received for the signal or not
        /// </summary>
        public bool isResponseReceived { get; set; }

        /// <summary>
        /// Count of records received
        /// </summary>
        public int recordCount { get; set; }
    }

    /// <summary>
    /// This class is used to transfer Memory Record Content Signal details
    /// </summary>
    public class recordContentSignal
    {
        /// <summary>
        /// Signal starting time
        /// </summary>
        public DateTime requestTime { get; set; }

        /// <summary>
        /// Response time for the signal
        /// </summary>
        public DateTime responseTime { get; set; }

        /// <summary>
        /// No of attempts to try while sending the signal
        /// </summary>
        public short noOfAttempts { get; set; }

        /// <summary>
        /// Waiting duration for the response for the sent signal
        /// </summary>
        public int waitingInterval { get; set; }

        /// <summary>
        /// PC signal
        /// </summary>
        public byte[] pcSignal { get; set; }

        /// <summary>
        /// BPM Signal
        /// </summary>
        public List<byte> bpmSignal { get; set; }

        /// <summary>
        /// Count of records received
        /// </summary>
        public int recordCount { get; set; }

        /// <summary>
        /// Holds another instance of this same class, so instances can form a chain or point back
        /// to themselves. It stays null until set, and any code that walks or serializes it has to
        /// stop at null and must not follow a cycle.
        /// </summary>
        public recordContentSignal recordContentSignal1 { get; set; }

        /// <summary>
        /// List of measurements received from memory
        /// </summary>
        public List<recordStreamFormat> allRecords { get; set; }

        /// <summary>
        /// Flag to indicate whether response was received for the signal or not
        /// </summary>
        public bool isResponseReceived { get; set; }

        /// <summary>
        /// Flag to indicate whether response was received for the signal is valid or not
        /// </summary>
        public bool isValidResponse { get; set; }
    }

    /// <summary>
    /// This class is used to transfer memory records received from the device
    /// </summary>
    public class recordStreamFormat
    {
        /// <summary>
        /// Header indicating the type of measurement
        /// </summary>
        public byte _1header { get; set; }

        /// <summary>
        /// Systolic value
        /// </summary>
        public int _2systolic { get; set; }

        /// <summary>
        /// Diastolic value
        /// </summary>
        public int _3diastolic { get; set; }

        /// <summary>
        /// Pulse Rate
        /// </summary>
        public int _4pulseRate { get; set; }

        /// <summary>
        /// Measured month
        /// </summary>
        public int _5month { get; set; }

        /// <summary>
        /// Measured day
        /// </summary>
        public int _6day { get; set; }

        /// <summary>
        /// Measured hour
        /// </summary>
        public int _7hour  { get; set; }

        /// <summary>
        /// Measured minute
        /// </summary>
        public int _8minute { get; set; }

        /// <summary>
        /// Measured year
        /// </summary>
        public int _9year { get; set; }

    }
}
