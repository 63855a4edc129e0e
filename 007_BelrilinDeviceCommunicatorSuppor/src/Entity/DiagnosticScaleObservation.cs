using System;
using System.Collections.Generic;
using Belrilin.DeviceCommunicator.SupportLib.Measure;

namespace Belrilin.DeviceCommunicator.SupportLib.Entity
{
   /// <summary>
    /// Model class to handle Diagnostic Scale observation
    /// </summary>
    public class DiagnosticScaleObservation
    {
        /// <summary>
        /// Plain backing fields for the properties below; no property validates or converts the
        /// value it is given.
        /// </summary>
        General.ConnectionStatus connectionStatus;
        General.ConnectionErrorCode connectionErrorCode;
        /// <summary>
        /// Both dictionaries stay null until assigned, because the constructor does not create
        /// them, so readers must check for null.
        /// </summary>
        Dictionary<int, List<DiagnosticScale>> allObservations;
        Dictionary<int, UserDetail> userDetails;
        /// <summary>
        /// Only the message and trace text of a failure are kept here, not the exception object
        /// itself.
        /// </summary>
        string errorMessage;
        string stackTrace;
        string decimalMessage;
        /// <summary>
        /// Nullable so that a system date that was never set stays null instead of
        /// DateTime.MinValue.
        /// </summary>
        DateTime? systemDate;
        General.Unit unit;
        General.Language language;
        /// <summary>
        /// Defaults to false, and Unit and Language hold their enum's zero value until set.
        /// </summary>
        bool guestMode;
        string deviceName;

        /// <summary>
        /// Gets or sets Diagnostic device name 
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public string DeviceName { get => deviceName; set => deviceName = value; }


        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticScaleObservation"/> class.
        /// </summary>
        public DiagnosticScaleObservation()
        {
            // DeviceName is the only member given a non-null default; ErrorMessage, StackTrace and
            // DecimalMessage start as null.
            DeviceName = string.Empty;
        }

        /// <summary>
        /// Gets or sets the connection status.
        /// </summary>
        /// <value>The connection status.</value>
        public General.ConnectionStatus ConnectionStatus { get => connectionStatus; set => connectionStatus = value; }

        /// <summary>
        /// Gets or sets the connection error code.
        /// </summary>
        /// <value>The connection error code.</value>
        public General.ConnectionErrorCode ConnectionErrorCode { get => connectionErrorCode; set => connectionErrorCode = value; }

        /// <summary>
        /// Gets or sets all observations.
        /// </summary>
        /// <value>All observations.</value>
        public Dictionary<int, List<DiagnosticScale>> AllObservations { get => allObservations; set => allObservations = value; }

        /// <summary>
        /// Gets or sets the user details.
        /// </summary>
        /// <value>The user details.</value>
        public Dictionary<int, UserDetail> UserDetails { get => userDetails; set => userDetails = value; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage { get => errorMessage; set => errorMessage = value; }

        /// <summary>
        /// Gets or sets the stack trace.
        /// </summary>
        /// <value>The stack trace.</value>
        public string StackTrace { get => stackTrace; set => stackTrace = value; }

        /// <summary>
        /// Gets or sets the decimal message.
        /// </summary>
        /// <value>The decimal message.</value>
        public string DecimalMessage { get => decimalMessage; set => decimalMessage = value; }

        /// <summary>
        /// Gets or sets the system date.
        /// </summary>
        /// <value>The system date.</value>
        public DateTime? SystemDate { get => systemDate; set => systemDate = value; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        /// <value>The unit.</value>
        public General.Unit Unit { get => unit; set => unit = value; }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        public General.Language Language { get => language; set => language = value; }

        /// <summary>
        /// Gets or sets a value indicating whether [guest mode].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [guest mode]; otherwise, <c>false</c>.
        /// </value>
        public bool GuestMode { get => guestMode; set => guestMode = value; }

    }
}
