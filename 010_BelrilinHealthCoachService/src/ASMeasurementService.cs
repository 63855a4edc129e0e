using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.HealthCoach.Data;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;

namespace Belrilin.HealthCoach.Service
{
    /// <summary>
    /// Service over ASMeasurementRepository that keeps the per-day master records (ASMeasurements)
    /// in step with their detail rows whenever details are added or deleted, and shapes details
    /// into chart rows.
    /// </summary>
    public class ASMeasurementService
    {
        ASMeasurementRepository aSMeasurementRepository;

        public ASMeasurementService()
        {
            aSMeasurementRepository = new ASMeasurementRepository();
        }

        #region "Master ActivitySensor Service"

        /// <summary>
        /// Get Activity Sensor Chart Data to display in the chart
        /// </summary>
        /// <param name="patientId">patient id</param>
        /// <param name="fromDate">from date</param>
        /// <param name="toDate">To date</param>
        /// <returns>chartData List</returns>
        public List<ASChartData> GetActivitySensorChartData(int patientId, DateTime fromDate, DateTime toDate)
        {
            List<ASChartData> asChartData = new List<ASChartData>();

            List<ASMeasurementDetails> fetchedASMeasurementDetails = aSMeasurementRepository.GetASMeasurementsByPatientIdWithDateRange(patientId, fromDate, toDate);
            if (fetchedASMeasurementDetails != null)
            {
                // One chart row per calendar day: only details with IncludeInGraph are summed,
                // grouped on the date part so several readings on one day add up.
                // ASMeasurementDetailId is filled with the patient id, not a detail id.
                asChartData = fetchedASMeasurementDetails.Where(a => a.IncludeInGraph).GroupBy(a => a.MeasurementDate.Date).Select(gra => new ASChartData
                {
                    ASMeasurementDetailId = patientId,
                    StepRun = gra.Sum(a => a.StepRun),
                    StepWalked = gra.Sum(a => a.StepWalked),
                    MeasurementDate = gra.Key,
                    IntensiveDuration = gra.Sum(a => a.IntensiveDuration),
                    NormalDuration = gra.Sum(a => a.NormalDuration)
                }).ToList();
            }

            foreach (ASChartData item in asChartData)
            {
                // This lookup ignores IncludeInGraph, so the manual marker and the stride values
                // below can come from a detail that was left out of the sums.
                List<ASMeasurementDetails> fetchedDetails = fetchedASMeasurementDetails.Where(a => a.MeasurementDate.Date == item.MeasurementDate.Date).ToList();
                foreach (ASMeasurementDetails asMeasurements in fetchedDetails)
                {
                    // Stops at the first added or updated record, so one manual entry marks the
                    // whole day as manual.
                    item.IsManually = asMeasurements.IsUpdatedManually || asMeasurements.IsAddedManually;
                    //If atleast one record is added/updated manually for that day show graphas manually entered data 
                    if (item.IsManually) break;
                }

                // The reward level uses walked plus run steps, with a missing sum counted as zero.
                item.SmileLevel = GeneralMethods.GetSmileRewadBasedOnTotalStepsWalked((item.StepWalked ?? 0) + (item.StepRun ?? 0));

                //it will be AS Manual if it is AddedManually or UpdatedManually
                item.SeriesColor_Run = item.IsManually ? "#C6ECF7" : "#15B4E7";
                // Manual days get the paler shade of each series so they stand apart from sensor
                // data.
                item.SeriesColor_Walked = item.IsManually ? "#F8FDFF" : "#1792F5";

                //Get distance in Km (It is calculated based on stride length)
                item.NormalDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(item.StepWalked.Value, fetchedDetails[0].StrideWalkCm.Value);
                item.IntensiveDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(item.StepRun.Value, fetchedDetails[0].StrideRunCm.Value);

                // Miles are derived from the same kilometre distance, recomputed rather than taken
                // from the value above.
                item.NormalDistanceMiles = GeneralMethods.ConvertKmToMiles(GeneralMethods.GetDistanceBasedOnStepsWalked(item.StepWalked.Value, fetchedDetails[0].StrideWalkCm.Value));
                item.IntensiveDistanceMiles = GeneralMethods.ConvertKmToMiles(GeneralMethods.GetDistanceBasedOnStepsWalked(item.StepRun.Value, fetchedDetails[0].StrideRunCm.Value));


                // Zero or missing totals become null, so the chart leaves those points out instead
                // of drawing zero values. This runs after the distances because those calls read
                // StepWalked and StepRun through .Value.
                item.StepWalked = item.StepWalked > 0 ? item.StepWalked : null;
                item.StepRun = item.StepRun > 0 ? item.StepRun : null;
                item.IntensiveDuration = item.IntensiveDuration > 0 ? item.IntensiveDuration : null;
                item.NormalDuration = item.NormalDuration > 0 ? item.NormalDuration : null;
                item.NormalDistanceKm = item.NormalDistanceKm > 0 ? item.NormalDistanceKm : null;
                item.IntensiveDistanceKm = item.IntensiveDistanceKm > 0 ? item.IntensiveDistanceKm : null;
                item.NormalDistanceMiles = item.NormalDistanceMiles > 0 ? item.NormalDistanceMiles : null;
                item.IntensiveDistanceMiles = item.IntensiveDistanceMiles > 0 ? item.IntensiveDistanceMiles : null;
            }
            return asChartData;
        }

        /// <summary>
        /// DigaSectionView - Get multiple dates related measurements based on selected patient and date range. 
        /// </summary>
        /// <param name="patientId">patient id</param>
        /// <param name="startDate">start date</param>
        /// <param name="endDate">end date</param>
        /// <returns>measurement details list</returns>
        public List<ASMeasurementDetails> GetASMeasurementsByPatientIdWithDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            // The empty list created here is replaced by the repository result.
            List<ASMeasurementDetails> patientASMeasurements = new List<ASMeasurementDetails>();
            patientASMeasurements = aSMeasurementRepository.GetASMeasurementsByPatientIdWithDateRange(patientId, startDate, endDate);
            // Fills CommentWithMedication on every returned record from its detail id and comment.
            foreach (ASMeasurementDetails measurementRecord in patientASMeasurements)
                measurementRecord.CommentWithMedication = GeneralMethods.GetCommentWithMedication(measurementRecord.ASMeasurementDetailID, measurementRecord.Comment);

            return patientASMeasurements;
        }

        /// <summary>
        /// Delete the selected measurements from "Mant_ActivitySensorMeasurements" table
        /// </summary>
        /// <param name="measurementsId">measurements id</param>
        /// <returns>deleted item count</returns>
        public int DeleteSelectedASMeausrements(List<int> measurementsId)
        {
            //Fetch ASMeasurementMaster ids of deleted measurements
            int deleteItemCount = aSMeasurementRepository.DeleteSelectedASMeausrements(measurementsId);
            // The master records are only reworked when at least one detail row was actually
            // deleted.
            if (deleteItemCount != 0)
            {
                // Master ids are looked up after the delete for the same detail ids, so the
                // repository has to resolve them from the deleted rows.
                List<int> masterIds = aSMeasurementRepository.GetAllMeasurementIdsForDeletedASMeasurementDetails(measurementsId);
                List<int> toDeleteMasterRecord = new List<int>();

                // Get all the measurements detail record based on asMeasurement master id
                foreach (int masterId in masterIds)
                {
                    // Each master is rebuilt from the details it has left; a master with none left
                    // is deleted, so no day keeps an empty summary.
                    List<ASMeasurementDetails> asMeasurementDetailRecords = aSMeasurementRepository.GetAllMeasurementDetailsByASMeasurementMasterId(masterId);
                    //update the masrtee record if there are any details record available else add to list to delete master record
                    if (asMeasurementDetailRecords != null && asMeasurementDetailRecords.Count > 0)
                    {
                        // The recalculated master takes the date of the first remaining detail.
                        ASMeasurements measurementMaster = GeneralMethods.GetASMeasurementsToInsert(asMeasurementDetailRecords, asMeasurementDetailRecords.FirstOrDefault().MeasurementDate);
                        if (measurementMaster != null) aSMeasurementRepository.UpdateASMeasurementMasterData(measurementMaster);
                    }
                    else
                        toDeleteMasterRecord.Add(masterId);
                }

                // All empty masters are removed in one call after the loop.
                if (toDeleteMasterRecord.Count > 0)
                {
                    aSMeasurementRepository.DeleteASMeasurementMasterData(toDeleteMasterRecord);
                }
            }

            return deleteItemCount;
        }

        /// <summary>
        /// Insert manual measurement
        /// </summary>
        /// <param name="asDetails">asDetails</param>
        /// <returns>Inserted item count</returns>
        public string InsertManualASMeasurement(ASMeasurementDetails asDetails)
        {
            // Stays empty when nothing was inserted; the repository result is passed back as a
            // string, and "1" means success.
            string insertedItemCount = string.Empty;
            //Get All Measurement based on measurement date
            List<ASMeasurementDetails> measurementDetailsOnSelectedDate = aSMeasurementRepository.GetASMeasurementsByPatientIdWithDateRange(asDetails.PatientID, asDetails.MeasurementDate, asDetails.MeasurementDate);
            //if there is a record on measurement date update data in Mant_ActivitySensorMeasurementDetails and update calulated values in Mant_ActivitySensorMeasurements
            if (measurementDetailsOnSelectedDate != null && measurementDetailsOnSelectedDate.Count > 0)
            {
                // A day that already has details reuses its master id, so one master exists per
                // patient and day.
                asDetails.ASMeasurementId = measurementDetailsOnSelectedDate.FirstOrDefault().ASMeasurementId;
                insertedItemCount = aSMeasurementRepository.InsertManualASMeasurement(asDetails);
                if (insertedItemCount == "1")
                {
                    //Fetch the record again after deleteing the existing record to update the masterdetails
                    measurementDetailsOnSelectedDate = aSMeasurementRepository.GetASMeasurementsByPatientIdWithDateRange(asDetails.PatientID, asDetails.MeasurementDate, asDetails.MeasurementDate);
                    ASMeasurements masterItem = GeneralMethods.GetASMeasurementsToInsert(measurementDetailsOnSelectedDate, asDetails.MeasurementDate);
                    if (masterItem != null)
                    {
                        aSMeasurementRepository.UpdateASMeasurementMasterData(masterItem);
                    }
                }
            }
            else // insert the currently added record in Mant_ActivitySensorMeasurements and update calulated values in Mant_ActivitySensorMeasurements
            {
                // With no record on that day, the master is built from the new entry alone and
                // inserted first, because the detail row needs its id.
                ASMeasurements measurements = GeneralMethods.GetASMeasurementsToInsert(new List<ASMeasurementDetails> { asDetails }, asDetails.MeasurementDate);
                int insertedASId = aSMeasurementRepository.InsertIntoASMeasurements(measurements);

                // A zero id means the master insert failed, so the detail is not inserted and the
                // result stays empty.
                if (insertedASId != 0)
                {
                    asDetails.ASMeasurementId = insertedASId;
                    insertedItemCount = aSMeasurementRepository.InsertManualASMeasurement(asDetails);
                }
            }
            return insertedItemCount;
        }


        /// <summary>
        /// Get ASMeasurementMaster By PatientID ForSelected DateRange
        /// </summary>
        /// <param name="patientId">patient id</param>
        /// <param name="startDate">start date</param>
        /// <param name="endDate">end date</param>
        /// <returns>measurement masters</returns>
        public List<ASMeasurements> GetASMeasurementMasterByPatientIDForSelectedDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            return aSMeasurementRepository.GetASMeasurementMasterByPatientIDForSelectedDateRange(patientId, startDate, endDate);
        }

        /// <summary>
        /// Update ASMeasurement Details in Mant_ActivitySensorMeasurementDetails. If Measurement Date is Changed Measurement master table also 
        /// need to be updated then Measurement date of both details and master table had to be upadted 
        /// If measurement is manually added style in measurement details contains "0" value and when manually updated data we need update style as "Manual-o"
        /// </summary>
        /// <param name="asMeasurementDetails">asMeasurement details record</param>
        /// <param name="IsMeasurementDateChanged">if IsMeasurementDateChanged is true change of measurement date from date time grid</param>
        /// <returns>result</returns>
        public string UpdateManualASMeasurementDetails(ASMeasurementDetails asMeasurementDetails, bool IsMeasurementDateChanged)
        {
            return aSMeasurementRepository.UpdateManualASMeasurementDetails(asMeasurementDetails, IsMeasurementDateChanged);
        }

        /// <summary>
        /// Select LastASMeasurement in Mant_ActivitySensorMeasurements based on Patient Id
        /// </summary>
        /// <param name="patientId">patient id</param>
        /// <returns>ASMeasurements</returns>
        public ASMeasurements SelectLastASMeasurementByPatientID(int patientId)
        {
            return aSMeasurementRepository.SelectLastASMeasurementByPatientID(patientId);
        }

        /// <summary>
        /// Get All ActivitySensor Measurement dates to highlight in the date time grid
        /// </summary>
        /// <param name="patientId">patientId</param>
        /// <param name="includeInGraph">includeInGraph</param>
        /// <returns>List - DateTime</returns>
        public List<DateTime> GetAllASMeasurementDatesByPatientID(int patientId, bool includeInGraph)
        {
            return aSMeasurementRepository.GetAllASMeasurementDatesByPatientID(patientId, includeInGraph);
        }

        /// <summary>
        /// ASMeasurementOverview- Get All Measurements By PatientID
        /// </summary>
        /// <param name="patientId">patient id</param>
        /// <returns>measurements</returns>
        public List<ASMeasurementDetails> GetAllMeasurementsByPatientID(int patientId)
        {
            return aSMeasurementRepository.GetAllMeasurementsByPatientID(patientId);
        }

        /// <summary>
        /// Synchronisation - Insert multiple ActivitySensor/Manual Measurements
        /// </summary>
        /// <param name="activitysensorMeasurements">activitysensor/manual measurements</param>
        /// <returns>inserted row count</returns>
        public int InsertASMeasurements(List<ASMeasurements> activitysensorMeasurements)
        {
            return aSMeasurementRepository.InsertMultipleASMeasurements(activitysensorMeasurements);
        }

        /// <summary>
        /// Get all measurement master records between two dates.
        /// </summary>
        /// <param name="patientID">patient id</param>
        /// <param name="startDate">start date</param>
        /// <param name="endDate">end date</param>
        /// <returns>measurements</returns>
        public List<ASMeasurements> GetAllMasterChildRecord(int patientID, DateTime startDate, DateTime endDate)
        {
            // The empty list created here is replaced by the repository result.
            List<ASMeasurements> patientManualMeasurements = new List<ASMeasurements>();
            patientManualMeasurements = aSMeasurementRepository.GetASMeasurementMasterByPatientIDForSelectedDateRange(patientID, startDate, endDate);

            return patientManualMeasurements;
        }

        /// <summary>
        /// Get All Activity Sensor Measurements 
        /// </summary>
        /// <returns>collection of ASMeasurements</returns>
        public List<ASMeasurements> GetAllActivitySensorMeasurements()
        {
            return aSMeasurementRepository.GetAllActivitySensorMeasurements();
        }
        #endregion
    }
}
