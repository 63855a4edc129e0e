/*
 * Downloads stored readings from serial-attached blood pressure and glucose meters. It first scans
 * the machine's serial ports for the one whose device answers a handshake, then requests records
 * one at a time. Each public transfer method calls InitializeAllObjects to build a fresh
 * SerialPortManager and signal objects in GeneralDeclaration. It then runs a port search that
 * leaves the matching port listening, queries counts and contents, and closes the port in a
 * finally block. Requests go out through HelperMethods, and replies are seen only through flags
 * and byte lists on the shared static GeneralDeclaration objects, which this class polls against
 * timeouts. Because that state is static and shared, the methods rely on running one at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Diagnostics;
//Custom Namespaces
using Belrilin.DeviceCommunicator.SerialSupportLib.Entity;
using Belrilin.DeviceCommunicator.SerialSupportLib.Enums;
using Belrilin.DeviceCommunicator.SerialSupportLib.Utility;
using System.Linq;
using GeneralEnums = Belrilin.DeviceCommunicator.SerialSupportLib.Enums.Enums;
using ConnectionStatus = Belrilin.DeviceCommunicator.SerialSupportLib.Enums.Enums.ConnectionStatus;
namespace Belrilin.DeviceCommunicator.SerialSupportLib
{
    /// <summary>
    /// Declares no fields: every method reads and writes static members of GeneralDeclaration, so
    /// the instance only groups the calls and separate instances still share one serial manager.
    /// </summary>
    public class DataTransferService
    {

        #region "New Methods"     
        #region "BP records Download methods"
        /// <summary>
        /// Run this method for BP
        /// </summary>
        /// <returns>object with connection status and records details</returns>
        public DataTransferDetails DoDataTransferForBP(string deviceIdentifierName, string portName = "")
        {
            try
            {
                
                // deviceIdentifierName must be stored before SetCurrentPort runs, because the port
                // search compares each device's ConfirmID reply against it. InitializeAllObjects
                // then replaces SpManager and resets the BP signal objects, so no flags left from
                // an earlier run are seen as replies here.
                GeneralDeclaration.deviceIdentifierName = deviceIdentifierName;
                InitializeAllObjects(GeneralEnums.DeviceClass.BloodPressure);
                // currentDevice is set after InitializeAllObjects, which does not touch it, and
                // before any message is sent on the port.
                GeneralDeclaration.currentDevice = GeneralEnums.DeviceName.BM70;
                DataTransferDetails dtobj = new DataTransferDetails();
                // A non-empty portName is moved to the front of the port list and tried first; on
                // success the matched port is left listening for the count and content requests
                // below.
                DeviceConnInfo returnObj = SetCurrentPort(portName);
                if (returnObj.connStatus == ConnectionStatus.Success)
                {
                    returnObj = GetRecordCount();
                    // A timed-out count request and a reported count of zero both end as
                    // NoDataFound rather than DataTransferFailure.
                    if (returnObj.connStatus == ConnectionStatus.Success && GeneralDeclaration.RecordCountSignal.recordCount > 0)
                    {
                        returnObj = GetRecordContents();
                        if (returnObj.connStatus == ConnectionStatus.Success)
                        {
                            dtobj.connStatus = ConnectionStatus.Success;
                            dtobj.allBPRecords = new List<recordStreamFormat>();
                             
                            // Records are returned only when the parsed count equals the count the
                            // device reported. For example, a device that reports 5 records but
                            // yields only 4 parsed ones produces DataTransferFailure, and
                            // allBPRecords stays the empty list created just above.
                            if (dtobj.allBPRecords != null && GeneralDeclaration.RecordContentSignal.allRecords.Count == GeneralDeclaration.RecordCountSignal.recordCount)
                            {
                                dtobj.allBPRecords = GeneralDeclaration.RecordContentSignal.allRecords;
                                // finalPort holds the port whose device name matched, so a caller
                                // can pass it back as portName on the next call and have it tried
                                // first.
                                dtobj.dataTransferPort = GeneralDeclaration.finalPort;
                                
                            }
                            else
                            {
                                
                                dtobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                                dtobj.connErrorCode = Enums.Enums.ConnectionErrorCode.DataTransferFailure;
                                
                            }
                        }
                        else
                        {
                            dtobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                            dtobj.connErrorCode = Enums.Enums.ConnectionErrorCode.DataTransferFailure;
                            
                        }
                    }
                    else
                    {
                        dtobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                        dtobj.connErrorCode = Enums.Enums.ConnectionErrorCode.NoDataFound;
                        
                    }
                }
                else
                {
                    
                    dtobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                    // The error code tells an empty port list apart from ports that exist but did
                    // not answer.
                    dtobj.connErrorCode = NoDeviceErrorCode();
                    
                }
                // The outcome is logged to the in-memory log on every normal return; the error
                // code is added only for failures.
                HelperMethods.WriteIntoMemoryLog("Status : " + dtobj.connStatus);
                if (dtobj.connStatus == Enums.Enums.ConnectionStatus.Failure)
                    HelperMethods.WriteIntoMemoryLog("Error code: " + dtobj.connErrorCode);
                return dtobj;

            }
            catch (Exception ex)
            {
                // Exceptions are logged and rethrown unchanged; the finally block below still
                // closes the port.
                HelperMethods.ErrorLog(ex);
                throw;
            }
            finally
            {
                
                // Runs on every exit path, including a failed port search and a thrown exception,
                // so SpManager is stopped and disposed before returning. The next transfer builds
                // a new one in InitializeAllObjects.
                CloseAllConnection();
            }
        }
        /// <summary>
        /// Same flow as DoDataTransferForBP, for a meter that keeps readings per user. It asks for
        /// the user count, then for each user index asks for that user's record count and records,
        /// and ends with one TransferComplete message after the user loop.
        /// </summary>
        public DataTransferDetails DoDataTransferForSBM44(string deviceIdentifierName, string portName = "")
        {
            try
            {
                
                GeneralDeclaration.deviceIdentifierName = deviceIdentifierName;
                InitializeAllObjects(GeneralEnums.DeviceClass.BloodPressure);
                // The per-user dictionary is replaced for each transfer because
                // GetRecordContentsForSBM44 adds one entry per user with Dictionary.Add, which
                // throws when the key is already present.
                GeneralDeclaration.AllRecordContentSignalForSBM44 = new Dictionary<int, recordContentSignal>();
                GeneralDeclaration.currentDevice = GeneralEnums.DeviceName.SBM44;
                DataTransferDetails dtobj = new DataTransferDetails();
                // Runs the same port search as SetCurrentPort, but with messages framed by
                // SendMessageForSBM44.
                DeviceConnInfo returnObj = SetCurrentPortForSBM44(portName);
                if (returnObj.connStatus == ConnectionStatus.Success)
                {
                    // GetUserCount never clears isResponseReceived itself, so it depends on the
                    // fresh userCountSignal that InitializeAllObjects just created.
                    returnObj = GetUserCount();
                    if (returnObj.connStatus == ConnectionStatus.Success && GeneralDeclaration.UserCountSignal.userCount > 0)
                    {
                         // User indexes go out on the wire starting at 0, so for 3 users the loop
                         // asks for users 0, 1 and 2. A user whose record count fails or is zero
                         // is skipped without changing dtobj, which stays NoDataFound unless
                         // some user's records are read.
                         dtobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                         dtobj.connErrorCode = Enums.Enums.ConnectionErrorCode.NoDataFound;
                         int i = 0;
                        // The loop body runs at least once, which is valid here only because this
                        // branch is entered only when userCount is above zero.
                        do
                        {
                            // A fresh recordCountSignal per user is required because
                            // GetRecordCountForSBM44 returns as soon as isResponseReceived is true
                            // and never clears it. Reusing the previous user's object would report
                            // success at once, carrying the old count.
                            GeneralDeclaration.RecordCountSignal = new recordCountSignal();                            
                            returnObj = GetRecordCountForSBM44((byte)i);
                            if (returnObj.connStatus == ConnectionStatus.Success && GeneralDeclaration.RecordCountSignal.recordCount > 0)
                            {
                                // On success the user's records sit in
                                // RecordContentSignal.allRecords. Each later user's successful
                                // read replaces dtobj.allBPRecords, while every user's set is also
                                // kept in AllRecordContentSignalForSBM44.
                                returnObj = GetRecordContentsForSBM44((byte)i);
                                if (returnObj.connStatus == ConnectionStatus.Success)
                                {
                                    dtobj.connStatus = ConnectionStatus.Success;
                                    dtobj.allBPRecords = new List<recordStreamFormat>();

                                    if (dtobj.allBPRecords != null && GeneralDeclaration.RecordContentSignal.allRecords.Count == GeneralDeclaration.RecordCountSignal.recordCount)
                                    {
                                        dtobj.allBPRecords = GeneralDeclaration.RecordContentSignal.allRecords;
                                        dtobj.dataTransferPort = GeneralDeclaration.finalPort;

                                    }
                                    else
                                    {

                                        dtobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                                        dtobj.connErrorCode = Enums.Enums.ConnectionErrorCode.DataTransferFailure;

                                    }
                                }
                                else
                                {
                                    dtobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                                    dtobj.connErrorCode = Enums.Enums.ConnectionErrorCode.DataTransferFailure;

                                }
                            }
                            i++;
                        } while (i < GeneralDeclaration.UserCountSignal.userCount);
                        // TransferComplete goes out once, after all user indexes are tried,
                        // whether or not any had records. It is not sent when the user count fails
                        // or is zero.
                        HelperMethods.SendMessageForSBM44(GeneralEnums.SignalType.TransferComplete, 0, 0);
                    }
                    else
                    {
                        dtobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                        dtobj.connErrorCode = Enums.Enums.ConnectionErrorCode.NoDataFound;

                    }
                }
                else
                {

                    dtobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                    dtobj.connErrorCode = NoDeviceErrorCode();

                }
                HelperMethods.WriteIntoMemoryLog("Status : " + dtobj.connStatus);
                if (dtobj.connStatus == Enums.Enums.ConnectionStatus.Failure)
                    HelperMethods.WriteIntoMemoryLog("Error code: " + dtobj.connErrorCode);
                return dtobj;

            }
            catch (Exception ex)
            {
                HelperMethods.ErrorLog(ex);
                throw;
            }
            finally
            {

                CloseAllConnection();
            }
        }
        /// <summary>
        /// Requests records 1 through RecordCountSignal.recordCount for one user, trying each
        /// record up to three times when the reply times out or does not parse. It stores the
        /// user's content signal in AllRecordContentSignalForSBM44 under key userId + 1, so user
        /// index 0 is stored under key 1.
        /// </summary>
        private DeviceConnInfo GetRecordContentsForSBM44(byte userId)
        {
            // Reads the count GetRecordCountForSBM44 just received, so the two must be called in
            // that order for the same user index.
            int recordCount = GeneralDeclaration.RecordCountSignal.recordCount;
            int recnum = 1;
            DeviceConnInfo returnobj = new DeviceConnInfo();
            // A new content signal per user keeps allRecords limited to this user's records.
            GeneralDeclaration.RecordContentSignal = new recordContentSignal();
            GeneralDeclaration.RecordContentSignal.allRecords = new List<recordStreamFormat>();
            try
            {
                do
                {
                    int count = 0;
                    // count tracks failed attempts for the current record only. A parsed reply
                    // breaks out and moves to the next record. For example, a record that times
                    // out twice and then parses uses three sends and continues.
                    while (count < 3)
                    {
                        HelperMethods.SendMessageForSBM44(GeneralEnums.SignalType.GetRecordContent, (byte)recnum, userId);
                        var initialTime = DateTime.Now;
                        // Each attempt gets its own deadline of ResponseTimeoutInMilliSeconds from
                        // the moment the request went out.
                        DateTime finalTime = initialTime.AddMilliseconds(GeneralDeclaration.ResponseTimeoutInMilliSeconds); // Get total available time to complete the task
                        GeneralDeclaration.RecordContentSignal.requestTime = initialTime;
                        GeneralDeclaration.RecordContentSignal.isResponseReceived = false;
                        GeneralDeclaration.RecordContentSignal.isValidResponse = false;
                        // A continue inside a do-while jumps to the while test, so this loop spins
                        // until bpmSignal holds at least 10 bytes or the deadline passes. The
                        // outcome is then judged by isResponseReceived, not by the byte count.
                        do
                        {
                            // if we get our response return the contents
                            if (GeneralDeclaration.RecordContentSignal.bpmSignal.Count < 10)
                            {
                                continue;
                            }
                            break;
                        } while (DateTime.Now <= finalTime);
                        if (GeneralDeclaration.RecordContentSignal.isResponseReceived)
                        {
                            // A null result from ProcessRecordContentSignalForSBM44 means the
                            // received bytes did not form a record; that counts as one failed
                            // attempt, the same as a timeout.
                            recordStreamFormat contentObj = HelperMethods.ProcessRecordContentSignalForSBM44(GeneralDeclaration.RecordContentSignal.bpmSignal.ToArray());
                            if (contentObj != null)
                            {
                                HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : RecordContent : Response Signal :GetRecordContent : Valid Response Signal for Record no " + recnum.ToString(CultureInfo.InvariantCulture));
                                GeneralDeclaration.RecordContentSignal.isValidResponse = true;                                
                                GeneralDeclaration.RecordContentSignal.allRecords.Add(contentObj);
                                recnum++;
                                returnobj.connStatus = GeneralEnums.ConnectionStatus.Success;
                                break;
                            }
                            else
                            {
                                count++;
                            }
                        }
                        else
                        {
                            count++;
                        }
                    }
                    // After the retries, the last reply decides whether to go on. A reply that
                    // arrived but did not parse, and no reply at all, both end the download with
                    // Failure and keep the records already read.
                    if (GeneralDeclaration.RecordContentSignal.isResponseReceived)
                    {
                        recordStreamFormat contentObj = HelperMethods.ProcessRecordContentSignalForSBM44(GeneralDeclaration.RecordContentSignal.bpmSignal.ToArray());
                        if (contentObj == null)
                        {
                            HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : RecordContent : Response Signal :GetRecordContent : Inalid Response Signal for Record no " + recnum.ToString(CultureInfo.InvariantCulture));
                            GeneralDeclaration.RecordContentSignal.isValidResponse = false;
                            returnobj.connStatus = GeneralEnums.ConnectionStatus.Failure; break;
                        }
                    }
                    else
                    {
                        HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : RecordContent : Response Signal : TimeOut Occured for Record no " + recnum.ToString(CultureInfo.InvariantCulture));
                        returnobj.connStatus = GeneralEnums.ConnectionStatus.Failure;
                        break;
                    }
                } while (recnum <= recordCount);
                // A break out of the loop also reaches this line, so a user whose download stopped
                // early is still stored with the records read so far. An exception skips it.
                GeneralDeclaration.AllRecordContentSignalForSBM44.Add((Convert.ToInt32(userId) + 1), GeneralDeclaration.RecordContentSignal);
                return returnobj;
            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Exception while getting record content");
                HelperMethods.ErrorLog(ex);
                throw;
            }
        }
        
        /// <summary>
        /// Sends GetRecordCount for one user index and polls until RecordCountSignal reports a
        /// reply or the timeout passes. The count itself is left in RecordCountSignal.recordCount
        /// for the caller to read.
        /// </summary>
        private DeviceConnInfo GetRecordCountForSBM44(byte userId)
        {
            DeviceConnInfo returnobj = new DeviceConnInfo();
            try
            {
                HelperMethods.SendMessageForSBM44(GeneralEnums.SignalType.GetRecordCount,0,userId);
                var initialTime = DateTime.Now;
                DateTime finalTime = initialTime.AddMilliseconds(GeneralDeclaration.ResponseTimeoutInMilliSeconds); // Get total available time to complete the task
                // requestTime is stamped here and responseTime on success, so the two together
                // give the round-trip time of the request.
                GeneralDeclaration.RecordCountSignal.requestTime = initialTime;
                do
                {
                    if (GeneralDeclaration.RecordCountSignal.isResponseReceived)
                    {
                        GeneralDeclaration.RecordCountSignal.responseTime = DateTime.Now;
                        returnobj.connStatus = Enums.Enums.ConnectionStatus.Success;
                        return returnobj;
                    }

                } while (DateTime.Now <= finalTime);
                // A timeout returns Failure instead of throwing; exceptions come only from the
                // send or from logging.
                returnobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : GetRecordCount : Timeout occured");
                return returnobj;
            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Exception while getting record count");
                HelperMethods.ErrorLog(ex);
                throw;
            }
        }
        /// <summary>
        /// Asks the SBM44 how many users it holds, with 0 for both message arguments, and polls
        /// UserCountSignal the same way the record-count methods do. The caller reads userCount
        /// from UserCountSignal afterwards.
        /// </summary>
        private DeviceConnInfo GetUserCount()
        {
            DeviceConnInfo returnobj = new DeviceConnInfo();
            try
            {
                HelperMethods.SendMessageForSBM44(GeneralEnums.SignalType.GetUserCount, 0,0);
                var initialTime = DateTime.Now;
                DateTime finalTime = initialTime.AddMilliseconds(GeneralDeclaration.ResponseTimeoutInMilliSeconds); // Get total available time to complete the task
                GeneralDeclaration.UserCountSignal.requestTime = initialTime;
                do
                {
                    if (GeneralDeclaration.UserCountSignal.isResponseReceived)
                    {
                        GeneralDeclaration.UserCountSignal.responseTime = DateTime.Now;
                        returnobj.connStatus = Enums.Enums.ConnectionStatus.Success;
                        return returnobj;
                    }

                } while (DateTime.Now <= finalTime);
                returnobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : UserCountSignal : Timeout occured");
                return returnobj;
            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Exception while getting user count");
                HelperMethods.ErrorLog(ex);
                throw;
            }
        }
        /// <summary>
        /// Same polling pattern as GetRecordCountForSBM44, but with the blood pressure framing and
        /// no user argument. It relies on InitializeAllObjects having created a recordCountSignal
        /// whose flag is clear.
        /// </summary>
        private static DeviceConnInfo GetRecordCount()
        {
            DeviceConnInfo returnobj = new DeviceConnInfo();
            try
            {
                HelperMethods.SendMessageForBloodPressure(GeneralEnums.SignalType.GetRecordCount, 0);
                var initialTime = DateTime.Now;
                DateTime finalTime = initialTime.AddMilliseconds(GeneralDeclaration.ResponseTimeoutInMilliSeconds); // Get total available time to complete the task
                GeneralDeclaration.RecordCountSignal.requestTime = initialTime;
                do
                {
                    if (GeneralDeclaration.RecordCountSignal.isResponseReceived)
                    {
                        GeneralDeclaration.RecordCountSignal.responseTime = DateTime.Now;
                        returnobj.connStatus = Enums.Enums.ConnectionStatus.Success;
                        return returnobj;
                    }

                } while (DateTime.Now <= finalTime);
                returnobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : GetRecordCount : Timeout occured");
                return returnobj;
            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Exception while getting record count");
                HelperMethods.ErrorLog(ex);
                throw;
            }
        }
        /// <summary>
        /// Downloads BP records one by one, numbered from 1, with no retry: the first timeout or
        /// unparseable reply ends the whole download with Failure.
        /// </summary>
        private static DeviceConnInfo GetRecordContents()
        {
            int recordCount = GeneralDeclaration.RecordCountSignal.recordCount;
            int recnum = 1;
            DeviceConnInfo returnobj = new DeviceConnInfo();
            GeneralDeclaration.RecordContentSignal = new recordContentSignal();
            GeneralDeclaration.RecordContentSignal.allRecords = new List<recordStreamFormat>();
            try
            {
                do
                {
                    // The record number goes out as the byte argument of the GetRecordContent
                    // message.
                    HelperMethods.SendMessageForBloodPressure(GeneralEnums.SignalType.GetRecordContent, (byte)recnum);
                    var initialTime = DateTime.Now;
                    DateTime finalTime = initialTime.AddMilliseconds(GeneralDeclaration.ResponseTimeoutInMilliSeconds); // Get total available time to complete the task
                    GeneralDeclaration.RecordContentSignal.requestTime = initialTime;
                    // Both flags are cleared before each wait, so only a reply to this request can
                    // mark it received.
                    GeneralDeclaration.RecordContentSignal.isResponseReceived = false;
                    GeneralDeclaration.RecordContentSignal.isValidResponse = false;
                    // Spins until bpmSignal holds at least 9 bytes or the deadline passes. That is
                    // one byte fewer than the SBM44 threshold, and success is again judged by
                    // isResponseReceived afterwards.
                    do
                    {
                        // if we get our response return the contents
                        if (GeneralDeclaration.RecordContentSignal.bpmSignal.Count < 9)
                        {
                            continue;
                        }    
                        break;
                    } while (DateTime.Now <= finalTime);
                    if (GeneralDeclaration.RecordContentSignal.isResponseReceived)
                    {
                        recordStreamFormat contentObj = HelperMethods.ProcessRecordContentSignal(GeneralDeclaration.RecordContentSignal.bpmSignal.ToArray());
                        if (contentObj != null)
                        {
                            HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : RecordContent : Response Signal :GetRecordContent : Valid Response Signal for Record no " + recnum.ToString(CultureInfo.InvariantCulture));
                            GeneralDeclaration.RecordContentSignal.isValidResponse = true;
                            GeneralDeclaration.RecordContentSignal.allRecords.Add(contentObj);
                            // recnum advances only on a parsed record. For example, recordCount 3
                            // requests records 1, 2 and 3 and leaves the loop with recnum at 4.
                            recnum++;
                            returnobj.connStatus = GeneralEnums.ConnectionStatus.Success;
                        }
                        else
                        {
                            HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : RecordContent : Response Signal :GetRecordContent : Inalid Response Signal for Record no " + recnum.ToString(CultureInfo.InvariantCulture));
                            GeneralDeclaration.RecordContentSignal.isValidResponse = false;
                            returnobj.connStatus = GeneralEnums.ConnectionStatus.Failure; break;
                        }
                    }
                    else
                    {
                        HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : RecordContent : Response Signal : TimeOut Occured for Record no " + recnum.ToString(CultureInfo.InvariantCulture));
                        returnobj.connStatus = GeneralEnums.ConnectionStatus.Failure;
                        break;
                    }
                } while (recnum <= recordCount);
                // The returned status is that of the last record handled, so Success means every
                // requested record parsed.
                return returnobj;
            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Exception while getting record content");
                HelperMethods.ErrorLog(ex);
                throw;
            }
        }
        /// <summary>
        /// Stops and disposes the shared SpManager. After this, InitializeAllObjects must build a
        /// new one before any other method here touches the port.
        /// </summary>
        public void CloseAllConnection()
        {
            GeneralDeclaration.SpManager.StopListening();
            GeneralDeclaration.SpManager.Dispose();
        }
        /// <summary>
        /// Replaces the shared serial manager and sets the baud rate by device class: 9600 for
        /// Glucose, 4800 for every other class. Only non-glucose classes get fresh shake, ID,
        /// record and user signal objects; the glucose methods create their own signal objects as
        /// they go.
        /// </summary>
        public void InitializeAllObjects(GeneralEnums.DeviceClass deviceClass)
        {
            GeneralDeclaration.SpManager = new SerialPortManager();
            GeneralDeclaration.currentDeviceClass = deviceClass;
            if (deviceClass == GeneralEnums.DeviceClass.Glucose)
            {
                GeneralDeclaration.SpManager.CurrentSerialSettings.BaudRate = 9600;
            }
            else
            {
                GeneralDeclaration.SpManager.CurrentSerialSettings.BaudRate = 4800;
                GeneralDeclaration.ShakeSignal = new ShakeSignal();
                GeneralDeclaration.IdConfirmSignal = new IDConfirmSignal();
                GeneralDeclaration.RecordCountSignal = new recordCountSignal();
                GeneralDeclaration.RecordContentSignal = new recordContentSignal();
                GeneralDeclaration.AllRecordContentSignal = new List<recordContentSignal>();
                GeneralDeclaration.UserCountSignal = new userCountSignal();
            }
        }
        /// <summary>
        /// Tries each serial port in list order. For each port it starts listening, sends Shake and
        /// waits up to ShakeResponseTimeoutInMilliSeconds, then sends ConfirmID and compares the
        /// reply, as text, with deviceIdentifierName, ignoring case. The first match is stored in
        /// finalPort and left listening. Any other outcome stops that port and moves on, and
        /// running out of ports returns Failure.
        /// </summary>
        public DeviceConnInfo SetCurrentPort(string lastPortName = "")
        {
            DeviceConnInfo returnObj = new DeviceConnInfo();
            try
            {
                HelperMethods.WriteIntoMemoryLog(HelperMethods.GetMultipleString("*", 30) + " Itreting through each port : started " + HelperMethods.GetMultipleString("*", 30));
                int portCount = GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection.Count();
                HelperMethods.WriteIntoMemoryLog("Total Serial Ports : " + portCount.ToString(CultureInfo.InvariantCulture));
                // Moving lastPortName to the front means a device found on that port in an earlier
                // session is tried before any other port.
                if (!string.IsNullOrEmpty(lastPortName))
                    ChangePortOrder(lastPortName);
                foreach (string str in GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection)
                    HelperMethods.WriteIntoMemoryLog(str);
                foreach (string curPort in GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection)
                {
                    HelperMethods.WriteIntoMemoryLog(HelperMethods.GetMultipleString("*", 15) + curPort + HelperMethods.GetMultipleString("*", 15));
                    GeneralDeclaration.SpManager.CurrentSerialSettings.PortName = curPort;
                    // A port that fails to open is skipped without sending anything and without
                    // calling StopListening.
                    bool listen = GeneralDeclaration.SpManager.StartListening();
                    if (listen)
                    {
                        //Shake
                        GeneralDeclaration.ShakeSignal = new ShakeSignal() { isResponseReceived = false };
                        bool responseStatus = HelperMethods.SendMessageForBloodPressure(GeneralEnums.SignalType.Shake, 0);
                        if (responseStatus)
                        {
                            var initialTime = DateTime.Now;
                            // The shake wait uses its own timeout and exits as soon as the flag is
                            // set.
                            DateTime finalTime = initialTime.AddMilliseconds(GeneralDeclaration.ShakeResponseTimeoutInMilliSeconds); // Get total available time to complete the task
                            do
                            {
                                if (GeneralDeclaration.ShakeSignal.isResponseReceived)
                                {
                                    HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : Response Recived");
                                    returnObj.connStatus = ConnectionStatus.Success;
                                    break;
                                }
                            } while (DateTime.Now <= finalTime);
                        }
                        else { returnObj.connStatus = ConnectionStatus.Failure; }
                        //ConfirmID Signal callout from here
                        if (returnObj.connStatus == ConnectionStatus.Success)
                        {
                            // A fresh IDConfirmSignal with an empty byte list keeps name bytes
                            // from a previously tried port out of this port's reply.
                            GeneralDeclaration.IdConfirmSignal = new IDConfirmSignal() { isResponseReceived = false, bpmSignal = new List<byte>() };
                            HelperMethods.SendMessageForBloodPressure(GeneralEnums.SignalType.ConfirmID, 0);
                            var initialTime = DateTime.Now;
                            DateTime finalTime = initialTime.AddMilliseconds(GeneralDeclaration.ResponseTimeoutInMilliSeconds); // Get total available time to complete the task
                            // Unlike the shake wait, this loop has no exit test: it always spends
                            // the full ResponseTimeoutInMilliSeconds, and only then checks the
                            // flag and reads whatever bytes have gathered.
                            do
                            {
                            } while (DateTime.Now <= finalTime);
                            if (GeneralDeclaration.IdConfirmSignal.isResponseReceived)
                            {
                                GeneralDeclaration.IdConfirmSignal.responseTime = DateTime.Now;
                                var res = HelperMethods.ConvertBytesToString(GeneralDeclaration.IdConfirmSignal.bpmSignal.ToArray());
                                HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : IDConfirm : Response Signal : DeviceName Recived: " + res); // device name
                                // The comparison ignores case, so a reply "abc" matches an
                                // identifier "ABC". Any other difference, such as extra characters
                                // in the converted reply, makes the port fail.
                                if (res.Equals(GeneralDeclaration.deviceIdentifierName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // Device match success confirm with ConfirmID signal here
                                    HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : IDConfirm : Response Signal : Predefined DeviceName " + GeneralDeclaration.deviceIdentifierName + " Matched");
                                    returnObj.connStatus = ConnectionStatus.Success;
                                    // finalPort is what the transfer methods return as
                                    // dataTransferPort.
                                    GeneralDeclaration.finalPort = curPort;
                                    return returnObj;
                                }
                            }
                        }
                        // Reached on any failure for this port: a failed Shake send, no shake
                        // reply, no ID reply or a name mismatch.
                        returnObj.connStatus = ConnectionStatus.Failure;
                        GeneralDeclaration.SpManager.StopListening();
                        HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " :  No Response Recived");
                    }
                    HelperMethods.WriteIntoMemoryLog(HelperMethods.GetMultipleString("*", 15) + curPort + HelperMethods.GetMultipleString("*", 15));
                }
                // Every port was tried without a match, or the list was empty.
                returnObj.connStatus = ConnectionStatus.Failure;
                HelperMethods.WriteIntoMemoryLog(HelperMethods.GetMultipleString("*", 30) + " Itreting through each port : ended " + HelperMethods.GetMultipleString("*", 30));
                return returnObj;
            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Exception while setting current port");
                HelperMethods.ErrorLog(ex);
                throw;
            }
        }
        /// <summary>
        /// Same port search as SetCurrentPort, step for step, except that Shake and ConfirmID go
        /// out through SendMessageForSBM44 with 0 for both message arguments.
        /// </summary>
        public DeviceConnInfo SetCurrentPortForSBM44(string lastPortName = "")
        {
            DeviceConnInfo returnObj = new DeviceConnInfo();
            try
            {
                HelperMethods.WriteIntoMemoryLog(HelperMethods.GetMultipleString("*", 30) + " Itreting through each port : started " + HelperMethods.GetMultipleString("*", 30));
                int portCount = GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection.Count();
                HelperMethods.WriteIntoMemoryLog("Total Serial Ports : " + portCount.ToString(CultureInfo.InvariantCulture));
                if (!string.IsNullOrEmpty(lastPortName))
                    ChangePortOrder(lastPortName);
                foreach (string str in GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection)
                    HelperMethods.WriteIntoMemoryLog(str);
                foreach (string curPort in GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection)
                {
                    HelperMethods.WriteIntoMemoryLog(HelperMethods.GetMultipleString("*", 15) + curPort + HelperMethods.GetMultipleString("*", 15));
                    GeneralDeclaration.SpManager.CurrentSerialSettings.PortName = curPort;
                    bool listen = GeneralDeclaration.SpManager.StartListening();
                    if (listen)
                    {
                        //Shake
                        GeneralDeclaration.ShakeSignal = new ShakeSignal() { isResponseReceived = false };
                        bool responseStatus = HelperMethods.SendMessageForSBM44(GeneralEnums.SignalType.Shake, 0,0);
                        if (responseStatus)
                        {
                            var initialTime = DateTime.Now;
                            DateTime finalTime = initialTime.AddMilliseconds(GeneralDeclaration.ShakeResponseTimeoutInMilliSeconds); // Get total available time to complete the task
                            do
                            {
                                if (GeneralDeclaration.ShakeSignal.isResponseReceived)
                                {
                                    HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : Response Recived");
                                    returnObj.connStatus = ConnectionStatus.Success;
                                    break;
                                }
                            } while (DateTime.Now <= finalTime);
                        }
                        else { returnObj.connStatus = ConnectionStatus.Failure; }
                        //ConfirmID Signal callout from here
                        if (returnObj.connStatus == ConnectionStatus.Success)
                        {
                            GeneralDeclaration.IdConfirmSignal = new IDConfirmSignal() { isResponseReceived = false, bpmSignal = new List<byte>() };
                            HelperMethods.SendMessageForSBM44(GeneralEnums.SignalType.ConfirmID, 0,0);
                            var initialTime = DateTime.Now;
                            DateTime finalTime = initialTime.AddMilliseconds(GeneralDeclaration.ResponseTimeoutInMilliSeconds); // Get total available time to complete the task
                            do
                            {
                            } while (DateTime.Now <= finalTime);
                            if (GeneralDeclaration.IdConfirmSignal.isResponseReceived)
                            {
                                GeneralDeclaration.IdConfirmSignal.responseTime = DateTime.Now;
                                var res = HelperMethods.ConvertBytesToString(GeneralDeclaration.IdConfirmSignal.bpmSignal.ToArray());
                                HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : IDConfirm : Response Signal : DeviceName Recived: " + res); // device name
                                if (res.Equals(GeneralDeclaration.deviceIdentifierName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // Device match success confirm with ConfirmID signal here
                                    HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : IDConfirm : Response Signal : Predefined DeviceName " + GeneralDeclaration.deviceIdentifierName + " Matched");
                                    returnObj.connStatus = ConnectionStatus.Success;
                                    GeneralDeclaration.finalPort = curPort;
                                    return returnObj;
                                }
                            }
                        }
                        returnObj.connStatus = ConnectionStatus.Failure;
                        GeneralDeclaration.SpManager.StopListening();
                        HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " :  No Response Recived");
                    }
                    HelperMethods.WriteIntoMemoryLog(HelperMethods.GetMultipleString("*", 15) + curPort + HelperMethods.GetMultipleString("*", 15));
                }
                returnObj.connStatus = ConnectionStatus.Failure;
                HelperMethods.WriteIntoMemoryLog(HelperMethods.GetMultipleString("*", 30) + " Itreting through each port : ended " + HelperMethods.GetMultipleString("*", 30));
                return returnObj;
            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Exception while setting current port");
                HelperMethods.ErrorLog(ex);
                throw;
            }
        }
        /// <summary>
        /// No serial port at all means the device's USB-serial driver is missing.
        /// </summary>
        private static Enums.Enums.ConnectionErrorCode NoDeviceErrorCode()
        {
            // For example, two ports listed but neither answered gives NoDeviceDetected, while an
            // empty port list gives NoDeviceDriverDetected.
            return GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection.Any() ? Enums.Enums.ConnectionErrorCode.NoDeviceDetected : Enums.Enums.ConnectionErrorCode.NoDeviceDriverDetected;
        }

        /// <summary>
        /// Swaps the named port into the first slot so the port search tries it first. For example,
        /// [A, B, C] with C gives [C, B, A]. A name not in the list leaves the order unchanged, and
        /// IndexOf matches names exactly, case included.
        /// </summary>
        private void ChangePortOrder(string portName)
        {
            HelperMethods.WriteIntoMemoryLog("Changing port order");
            // The ToList copy is used only to find the index; the swap below writes into the
            // shared collection itself.
            var oldindex = GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection.ToList().IndexOf(portName);
            if (oldindex < 0)
                return;
            GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection[oldindex] = GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection[0];
            GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection[0] = portName;
        }
        /// <summary>
        /// Runs only the BP port search and reports whether a device with the given name answered.
        /// On success the port stops listening but SpManager is not disposed. Any exception is
        /// swallowed and returned as false.
        /// </summary>
        public bool CheckIfBPDeviceIsConnected(string deviceIdentifierName, string lastPortName = "")
        {
            try
            {
                GeneralDeclaration.deviceIdentifierName = deviceIdentifierName;
                InitializeAllObjects(GeneralEnums.DeviceClass.BloodPressure);
                DataTransferDetails dtobj = new DataTransferDetails();
                DeviceConnInfo returnObj = SetCurrentPort(lastPortName);
                if (returnObj.connStatus == ConnectionStatus.Success)
                {
                    GeneralDeclaration.SpManager.StopListening();
                }
                return returnObj.connStatus == ConnectionStatus.Success;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region "Glucose Methods"
        /// <summary>
        /// Run this method for Glucose
        /// </summary>
        /// <returns>object with connection status and records details</returns>
        public DataTransferDetails DoDataTransferForGlucose()
        {
            // The glucose path takes no device name and no preferred port. Its port search is a
            // three-message handshake, and the record count comes from
            // GeneralDeclaration.totalRecords.
            try
            {
                InitializeAllObjects(GeneralEnums.DeviceClass.Glucose);                
                DataTransferDetails dtobj = new DataTransferDetails();
                DeviceConnInfo returnObj = SetCurrentPortForGlucose();
                if (returnObj.connStatus == ConnectionStatus.Success)
                {                    
                    // totalRecords is read right after the handshake returns, and no other call
                    // here comes between them.
                    if (GeneralDeclaration.totalRecords > 0)
                    {
                        returnObj = GetRecordContentsForGlucose();
                        if (returnObj.connStatus == ConnectionStatus.Success)
                        {
                            dtobj.connStatus = ConnectionStatus.Success;
                            dtobj.allGlucoseRecords = new List<GlucoseRecordStreamFormat>();
                            // Expects totalRecords + 1 records because GetRecordContentsForGlucose
                            // requests indexes 0 through totalRecords inclusive. For example,
                            // totalRecords 4 must yield 5 parsed records, or the transfer fails.
                            if (GeneralDeclaration.Gl32data.allRecords.Count == GeneralDeclaration.totalRecords+1)
                            {
                                dtobj.allGlucoseRecords = GeneralDeclaration.Gl32data.allRecords;                                
                            }
                            else
                            {
                                
                                dtobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                                dtobj.connErrorCode = Enums.Enums.ConnectionErrorCode.DataTransferFailure;
                                
                            }
                        }
                        else
                        {
                            dtobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                            dtobj.connErrorCode = Enums.Enums.ConnectionErrorCode.DataTransferFailure;
                           
                        }
                    }
                    else
                    {
                        dtobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                        dtobj.connErrorCode = Enums.Enums.ConnectionErrorCode.NoDataFound;
                       
                    }
                }
                else
                {
                  
                    dtobj.connStatus = Enums.Enums.ConnectionStatus.Failure;
                    dtobj.connErrorCode = NoDeviceErrorCode();
                    
                }
                HelperMethods.WriteIntoMemoryLog("Status : " + dtobj.connStatus);
                if (dtobj.connStatus == Enums.Enums.ConnectionStatus.Failure)
                    HelperMethods.WriteIntoMemoryLog("Error code: " + dtobj.connErrorCode);
                return dtobj;
            }
            catch (Exception ex)
            {
                HelperMethods.ErrorLog(ex);
                throw;
            }
            finally
            {
                
                CloseAllConnection();
            }
        }
        /// <summary>
        /// Tries each port with three messages in turn: RecordTotal, RecordNewest and ECSignal.
        /// Each gets a fresh Gl32Signal and its own ResponseTimeoutInMilliSeconds wait. A port is
        /// accepted only when all three are answered, and it is left listening. Unlike the BP
        /// search, there is no device-name check and no preferred port.
        /// </summary>
        private DeviceConnInfo SetCurrentPortForGlucose()
        {
            DeviceConnInfo returnObj = new DeviceConnInfo();
            try
            {
                HelperMethods.WriteIntoMemoryLog(HelperMethods.GetMultipleString("*", 30) + " Itreting through each port : started " + HelperMethods.GetMultipleString("*", 30));
                int portCount = GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection.Count();
                HelperMethods.WriteIntoMemoryLog("Total Serial Ports : " + portCount.ToString(CultureInfo.InvariantCulture));
                foreach (string str in GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection)
                    HelperMethods.WriteIntoMemoryLog(str);
                foreach (string curPort in GeneralDeclaration.SpManager.CurrentSerialSettings.PortNameCollection)
                {
                    HelperMethods.WriteIntoMemoryLog(HelperMethods.GetMultipleString("*", 15) + curPort + HelperMethods.GetMultipleString("*", 15));
                    GeneralDeclaration.SpManager.CurrentSerialSettings.PortName = curPort;
                    bool listen = GeneralDeclaration.SpManager.StartListening();
                    if (listen)
                    {
                        //GL32 RecordTotal
                        GeneralDeclaration.Gl32Signal = new GL32Signal() { isResponseReceived = false, bpmSignal = new List<byte>() };
                        // A false return from the send ends this port's handshake without waiting.
                        bool responseStatus = HelperMethods.SendMessageForBloodGlucose(GeneralEnums.GL32SignalType.RecordTotal, 0, 0);

                        if (responseStatus)
                        {
                            var initialTime = DateTime.Now;
                            DateTime finalTime = initialTime.AddMilliseconds(GeneralDeclaration.ResponseTimeoutInMilliSeconds); // Get total available time to complete the task
                            do
                            {
                                if (GeneralDeclaration.Gl32Signal.isResponseReceived)
                                {
                                    HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : Response Recived");
                                    returnObj.connStatus = ConnectionStatus.Success;
                                    break;
                                }
                            } while (DateTime.Now <= finalTime);
                        }
                        else { returnObj.connStatus = ConnectionStatus.Failure; }

                        // Each later step runs only if the previous one got a reply, so one
                        // missing reply skips the rest for this port.
                        if (returnObj.connStatus == ConnectionStatus.Success)
                        {
                            //GL32 RecordNewest
                            GeneralDeclaration.Gl32Signal = new GL32Signal() { isResponseReceived = false, bpmSignal = new List<byte>() };
                            responseStatus = HelperMethods.SendMessageForBloodGlucose(GeneralEnums.GL32SignalType.RecordNewest, 0, 0);

                            if (responseStatus)
                            {
                                var initialTime = DateTime.Now;
                                DateTime finalTime = initialTime.AddMilliseconds(GeneralDeclaration.ResponseTimeoutInMilliSeconds); // Get total available time to complete the task
                                do
                                {
                                    if (GeneralDeclaration.Gl32Signal.isResponseReceived)
                                    {

                                        HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : Response Recived");
                                        returnObj.connStatus = ConnectionStatus.Success;
                                        break;
                                    }
                                } while (DateTime.Now <= finalTime);
                            }
                            else { returnObj.connStatus = ConnectionStatus.Failure; }
                        }

                        if (returnObj.connStatus == ConnectionStatus.Success)
                        {
                            //GL32 ECSignal
                            GeneralDeclaration.Gl32Signal = new GL32Signal() { isResponseReceived = false, bpmSignal = new List<byte>() };
                            responseStatus = HelperMethods.SendMessageForBloodGlucose(GeneralEnums.GL32SignalType.ECSignal, 0, 0);

                            if (responseStatus)
                            {
                                var initialTime = DateTime.Now;
                                DateTime finalTime = initialTime.AddMilliseconds(GeneralDeclaration.ResponseTimeoutInMilliSeconds); // Get total available time to complete the task
                                do
                                {
                                    if (GeneralDeclaration.Gl32Signal.isResponseReceived)
                                    {
                                        HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : Response Recived");
                                        returnObj.connStatus = ConnectionStatus.Success;
                                        // The port is returned still listening; the caller closes
                                        // it through CloseAllConnection.
                                        return returnObj;
                                    }
                                } while (DateTime.Now <= finalTime);
                            }
                            else { returnObj.connStatus = ConnectionStatus.Failure; }
                        }
                        // Any missing reply or failed send for this port lands here; the port is
                        // stopped before the next one is tried.
                        returnObj.connStatus = ConnectionStatus.Failure;
                        GeneralDeclaration.SpManager.StopListening();
                        HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " :  No Response Recived");
                    }

                    HelperMethods.WriteIntoMemoryLog(HelperMethods.GetMultipleString("*", 15) + curPort + HelperMethods.GetMultipleString("*", 15));
                }
                returnObj.connStatus = ConnectionStatus.Failure;
                HelperMethods.WriteIntoMemoryLog(HelperMethods.GetMultipleString("*", 30) + " Itreting through each port : ended " + HelperMethods.GetMultipleString("*", 30));
                return returnObj;
            }
            catch (Exception ex)
            {
                HelperMethods.WriteIntoMemoryLog("Exception while setting current port");
                HelperMethods.ErrorLog(ex);
                throw;

            }


        }
        
        /// <summary>
        /// Reads each glucose record as four RecordContent requests with part index 0 to 3 and a
        /// second argument z. The bytes for a record gather in Gl32data.bpmSignal, which this
        /// method only resets and reads, and they are parsed once, after the fourth part is
        /// answered.
        /// </summary>
        private static DeviceConnInfo GetRecordContentsForGlucose()
        {
            int recordCount = GeneralDeclaration.totalRecords;            
            DeviceConnInfo returnobj = new DeviceConnInfo();
            try
            {
                GeneralDeclaration.Gl32data = new GL32ActualData();
                GeneralDeclaration.Gl32data.allRecords = new List<GlucoseRecordStreamFormat>();
                // The bound is inclusive, so recordCount + 1 records are requested, matching the
                // count check in DoDataTransferForGlucose.
                for (var recnum = 0; recnum<= recordCount;recnum++)
                {
                    // z steps down by 8 per record. For example, recordCount 2 gives z = 16, 8 and
                    // 0 for recnum 0, 1 and 2.
                    int z = (recordCount - recnum) * 8;
                    // The record's byte list is cleared before its four parts, so bytes from the
                    // previous record are not parsed with this one.
                    GeneralDeclaration.Gl32data.bpmSignal = new List<byte>();
                    for (int i = 0; i < 4; i++)
                    {
                        // A fresh Gl32Signal per part means a flag left by the previous part
                        // cannot count as this part's reply.
                        GeneralDeclaration.Gl32Signal = new GL32Signal() { isResponseReceived = false , bpmSignal = new List<byte>() } ;
                        HelperMethods.SendMessageForBloodGlucose(GeneralEnums.GL32SignalType.RecordContent, i, z);
                        var initialTime = DateTime.Now;
                        DateTime finalTime = initialTime.AddMilliseconds(GeneralDeclaration.ResponseTimeoutInMilliSeconds); // Get total available time to complete the task                    
                        do
                        {
                            // if we get our response return the contents
                            if (GeneralDeclaration.Gl32Signal.isResponseReceived)
                            {
                                break;
                            }                          
                        } while (DateTime.Now <= finalTime);
                        if (GeneralDeclaration.Gl32Signal.isResponseReceived)
                        {                            
                            // Parts 0 to 2 only need a reply; the parse happens once, after part
                            // 3.
                            if (i == 3)
                            {
                                GlucoseRecordStreamFormat contentObj = HelperMethods.ProcessGlucoseRecordContentSignal(GeneralDeclaration.Gl32data.bpmSignal.ToArray());
                                if (contentObj != null)
                                {
                                    HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : RecordContent : Response Signal :GetRecordContent : Valid Response Signal for Record no " + recnum.ToString(CultureInfo.InvariantCulture));                                    
                                    GeneralDeclaration.Gl32data.allRecords.Add(contentObj);
                                    returnobj.connStatus = GeneralEnums.ConnectionStatus.Success;
                                }
                                else
                                {
                                    HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : RecordContent : Response Signal :GetRecordContent : Inalid Response Signal for Record no " + recnum.ToString(CultureInfo.InvariantCulture));                                    
                                    // This break leaves the part loop; the status check after that
                                    // loop then leaves the record loop.
                                    returnobj.connStatus = GeneralEnums.ConnectionStatus.Failure; break;
                                }
                            }                            
                        }
                        else
                        {
                            HelperMethods.WriteIntoMemoryLog(GeneralDeclaration.SpManager._serialPort.PortName + " : RecordContent : Response Signal : TimeOut Occured for Record no " + recnum.ToString(CultureInfo.InvariantCulture));
                            returnobj.connStatus = GeneralEnums.ConnectionStatus.Failure;
                            break;
                        }
                    }
                    // The download stops at the first failed record; records already parsed stay
                    // in Gl32data.allRecords.
                    if(returnobj.connStatus == GeneralEnums.ConnectionStatus.Failure){ break; }
                }
                
                return returnobj;
            }
            catch (Exception ex)
            {
                // This catch logs the message and stack trace directly instead of calling
                // ErrorLog, then rethrows.
                HelperMethods.WriteIntoMemoryLog("Exception while getting record content");
                HelperMethods.WriteIntoMemoryLog("Exception Message : " + ex.Message);
                HelperMethods.WriteIntoMemoryLog("Exception Stacktrace : " + ex.StackTrace);
                throw;
            }
        }
        

        /// <summary>
        /// Runs only the glucose handshake and reports whether a port answered all three messages.
        /// It closes the connection only when a port matched, and it has no try block, so
        /// exceptions reach the caller, unlike CheckIfBPDeviceIsConnected.
        /// </summary>
        public bool CheckIfGlucoseDeviceIsConnected()
        {
            InitializeAllObjects(GeneralEnums.DeviceClass.Glucose);
            DataTransferDetails dtobj = new DataTransferDetails();
            DeviceConnInfo returnObj = SetCurrentPortForGlucose();
            if (returnObj.connStatus == ConnectionStatus.Success)
            {
                CloseAllConnection();
            }
            return returnObj.connStatus == ConnectionStatus.Success;
        }
        #endregion
        #endregion

    }
}
