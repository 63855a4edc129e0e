namespace Belrilin.DeviceCommunicator.SerialSupportLib.Entity
{
    using System;
    using System.IO.Ports;
    using Belrilin.DeviceCommunicator.SerialSupportLib.Enums;
    using Belrilin.DeviceCommunicator.SerialSupportLib.Utility;

    /// <summary>
    /// Encapsulating class of port & connection settings. 
    /// </summary>
    public class SerialPortManager : IDisposable
    {
        /// <summary>
        /// current setting of Serial Port.
        /// </summary>
        private SerialSettings _currentSerialSettings = new SerialSettings();
        public SerialPort _serialPort;


        /// <summary>
        /// Initializes a new instance of the <see cref="SerialPortManager" /> class.
        /// </summary>
        public SerialPortManager()
        {
            // The list can be empty, and PortName then keeps the SerialSettings default.
            this._currentSerialSettings.PortNameCollection = SerialPort.GetPortNames();
            if (this._currentSerialSettings.PortNameCollection.Length > 0)
            {
                // The default port is the first name the system reports.
                this._currentSerialSettings.PortName = this._currentSerialSettings.PortNameCollection[0];
            }

          
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SerialPortManager" /> class.
        /// </summary>
        ~SerialPortManager()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Gets or sets current setting of Serial Port.
        /// </summary>
        public SerialSettings CurrentSerialSettings
        {
            get
            {
                return this._currentSerialSettings;
            }

            set
            {
                // Port name and baud rate are read only in StartListening, so new settings apply
                // on the next call.
                this._currentSerialSettings = value;
            }
        }

        /// <summary>
        /// This event fires when data is received. The Read chains from this method.
        /// </summary>
        /// <param name="sender">The object source of the event.</param>
        /// <param name="e">Serial Data Recived Event Arguements.</param>
        private void _serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // This runs on a worker thread raised by SerialPort, not the caller's thread, and
            // reads only while the shared manager's port is open.
            if (GeneralDeclaration.SpManager._serialPort.IsOpen)
            {
                // Read what is buffered now; later bytes raise another event, so one message may
                // arrive over several calls.
                int byteCount = _serialPort.BytesToRead;    //_serialPort.BytesToRead is an Integer representation of the number of bytes in the SerialPorts receive Buffer
                byte[] readBytes = new byte[byteCount];     //That's used to instantiate a new byte array with the correct length
                int totalBytesRead = _serialPort.Read(readBytes, 0, byteCount);     // Used to read the data
                // A zero-byte read hands nothing to the handlers.
                if (totalBytesRead == 0) return;
                // Blood pressure goes to the SBM44 handler or the generic one; every other device
                // class goes to the glucose handler.
                if (GeneralDeclaration.currentDeviceClass == Enums.DeviceClass.BloodPressure)
                {
                    if (GeneralDeclaration.currentDevice == Enums.DeviceName.SBM44)
                    {
                        HelperMethods.ProcessRecivedSBM44Signal(readBytes);
                    }
                    else
                    {
                        HelperMethods.ProcessRecivedBloodPressureSignal(readBytes);
                    }

                }
                else
                    HelperMethods.ProcessRecivedBloodGlucoseSignal(readBytes);

            }
        }

        /// <summary>
        /// Start listening on the serial port.
        /// </summary>
        /// <returns>Returns TRUE if successful.</returns>
        public bool StartListening()
        {
            string Port = _currentSerialSettings.PortName;
            // Log Port opening trail
            HelperMethods.WriteIntoMemoryLog(Port + " : Trying to open and listen");

            try
            {
                // A port name can be held by one open handle only, so an earlier open port is
                // closed before the new one is made.
                if (this._serialPort != null && this._serialPort.IsOpen)
                {
                    this._serialPort.Close();
                }

                // Create new instance of SerialPort Object.
                // Specify the _intPortName. The DeviceBaudRate & other parameters are current settings used as serial port.
                this._serialPort = new SerialPort(Port, this._currentSerialSettings.BaudRate, Parity.None, 8, StopBits.One);

                // The handler is attached before Open so no received data is raised without a
                // subscriber.
                this._serialPort.DataReceived += new SerialDataReceivedEventHandler(this._serialPort_DataReceived);
                this._serialPort.Open();

                // Log Port opening trail
                HelperMethods.WriteIntoMemoryLog(Port + " : Opened and listening started");
                return true;
            }

            catch (Exception ex)
            {
                // Store th problem into the log file 
                HelperMethods.WriteIntoMemoryLog(Port + " : Error occured while opening and listening port");
                HelperMethods.ErrorLog(ex);
                // Errors such as a missing port, a port in use or a bad baud rate end here;
                // callers must check the return value.
                return false;
            }
        }

        /// <summary>
        /// Stop listening on the serial port.
        /// </summary>
        public void StopListening()
        {
            if (this._serialPort != null && this._serialPort.IsOpen)
            {
                this._serialPort.Close();
            }
        }


        /// <summary>
        /// Implementation of IDisposable.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// This Dispose method can now be called twice without throwing an exception. 
        /// </summary>
        /// <param name="disposing">Defines the state of the object to be disposed or not.</param>
        //The Dispose(bool disposing) method is the only method where  dispose logic is implemented.
        protected virtual void Dispose(bool disposing)
        {
            if (this._serialPort != null)
            {
                if (this._serialPort.IsOpen)
                {
                    // The handler is detached before closing so no further reads reach this
                    // manager.
                    this._serialPort.DataReceived -= new SerialDataReceivedEventHandler(this._serialPort_DataReceived);
                    this._serialPort.Close();
                }

                this._serialPort.Dispose();
            }
        }
    }
}
