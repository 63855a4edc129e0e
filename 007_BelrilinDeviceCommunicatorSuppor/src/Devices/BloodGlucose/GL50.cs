/*
 * Reads the GL50's memory over SCSI and turns each eight-value record into a BloodGlucose reading,
 * all under user key 1. Status stays Failure unless at least one record is read, and the error
 * code separates a missing device, an empty memory, a failed transfer and a record that could not
 * be read. The final status goes to the memory log on every path.
 */
using System;
using System.Collections.Generic;
using Belrilin.DeviceCommunicator.SCSISupportLib;
using Belrilin.DeviceCommunicator.SupportLib.Entity;

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.BloodGlucose
{
    using HelperMethods = Belrilin.DeviceCommunicator.SerialSupportLib.Utility.HelperMethods;
    using BloodGlucose = Belrilin.DeviceCommunicator.SupportLib.Measure.BloodGlucose;

    /// <summary>
    /// The GL50 is read over SCSI. Its memory holds one record in eight values, laid out as GL44's:
    /// glucose in two parts, year after 2000, month, day, hour, minute and the measurement type
    /// (0 to 3 once SCSIMethods has scaled it). A record starting with 0xFF ends the list.
    /// </summary>
    public class GL50 : IBloodGlucose
    {
        public BloodGlucoseObservation ReadData()
        {
            var allMeasurements = new Dictionary<int, List<BloodGlucose>>();
            var observations = new BloodGlucoseObservation { AllObservations = allMeasurements, ConnectionStatus = General.ConnectionStatus.Failure };
            SCSIMethods scsiMethods = new SCSIMethods();
            // What a failure below counts as: the transfer, then the reading of the records.
            General.ConnectionErrorCode failure = General.ConnectionErrorCode.DataTransferFailure;
            try
            {
                if (!scsiMethods.CheckIfDeviceConnected())
                {
                    observations.ConnectionErrorCode = General.ConnectionErrorCode.NoDeviceDetected;
                }
                else
                {
                    int[] data = scsiMethods.GL50DataTransfer();
                    // From here an exception means the data arrived but a record could not become
                    // a reading, for example a month of 13 making the DateTime constructor throw.
                    failure = General.ConnectionErrorCode.FormateDataError;
                    var measurements = new List<BloodGlucose>();
                    // Stops at the end of the data or at a record starting with 0xFF; a trailing
                    // record shorter than eight values throws an index error, reported as
                    // FormateDataError.
                    for (int i = 0; i < data.Length && data[i] != 0xff; i += 8)
                    {
                        DateTime time = new DateTime(2000 + data[i + 2], data[i + 3], data[i + 4], data[i + 5], data[i + 6], 0);
                        // Glucose comes as hundreds plus the rest: values 1 and 23 give 123 mg/dL.
                        int sugar = data[i] * 100 + data[i + 1];
                        measurements.Add(new BloodGlucose
                        {
                            SugarInmgdL = sugar,
                            SugarInmmolL = General.GetSugarInmmolL(sugar.ToString()),
                            Date = time.Date,
                            Time = time,
                            MeasurementType = (General.MeasurementType)data[i + 7]
                        });
                    }
                    // A memory whose first record is the end marker leaves status Failure with
                    // NoDataFound.
                    if (measurements.Count > 0)
                    {
                        allMeasurements.Add(1, measurements);
                        observations.ConnectionStatus = General.ConnectionStatus.Success;
                    }
                    else
                    {
                        observations.ConnectionErrorCode = General.ConnectionErrorCode.NoDataFound;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the SCSI calls and from parsing are returned in the observation
                // instead of being thrown.
                HelperMethods.ErrorLog(ex);
                observations.ConnectionErrorCode = failure;
                observations.ErrorMessage = ex.Message;
                observations.StackTrace = ex.StackTrace;
            }
            HelperMethods.WriteIntoMemoryLog("Data transfer Status : " + observations.ConnectionStatus.ToString());
            return observations;
        }

        public BloodGlucoseObservation ReadDecimalData()
        {
            throw new NotSupportedException();
        }

        public bool CheckIfDeviceIsConnected()
        {
            return new SCSIMethods().CheckIfDeviceConnected();
        }
    }
}
