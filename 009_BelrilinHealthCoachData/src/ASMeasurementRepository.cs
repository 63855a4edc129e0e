/*
 * Stores and reads activity sensor data in two linked tables: a per-day master row in
 * ASMeasurements that holds totals, distances, strides and a smile level, and the
 * ASMeasurementDetails rows that hold the individual readings and point to it through
 * ASMeasurementID. Every statement is built as SQL text and run through the shared connectionClass
 * field. Most public methods assign a fresh ConnectionClass first, but
 * UpdateASMeasurementMasterData, UpdateASMeasurementDetailsData and InsertIntoASMeasurements use
 * the field as an earlier call on the same instance left it. UpdateManualASMeasurementDetails and
 * InsertMultipleASMeasurements recompute the affected masters' totals from their details and write
 * them back. Deletes set IsDeleted = true, reads filter on it, and all methods but
 * InsertMultipleASMeasurements log any exception and return null, 0 or "Error occurred." instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Data
{
    /// <summary>
    /// This repository class is used to do any of the database operations related with ASMeasurements and ASMeasurementDetails
    /// </summary>
    public class ASMeasurementRepository
    {
        #region Variables
        /// <summary>
        /// Instance of a databae connection class
        /// </summary>
        ConnectionClass connectionClass;
        #endregion

        #region Public Methods
        /// <summary>
        /// This function is for get all the module measurements for the selected date range
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public List<ASMeasurementDetails> GetASMeasurementsByPatientIdWithDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            // Returns the patient's live details whose activity is not all zero, optionally
            // bounded by date and ordered by day. Any failure is logged and null is returned, so a
            // caller has to tell null (failure) apart from an empty list (no matching rows).
            try
            {
                // Create an instance for databaseconnection class
                connectionClass = new ConnectionClass();

                // DateTime.MinValue in a bound means that bound is not set. The four branches give
                // no date filter, from the start day on, up to the end day, or an inclusive range
                // between both. Days are compared as yyyyMMdd text, which sorts the same way as
                // the calendar because the fields are fixed width and ordered year, month, day;
                // the time of day plays no part.
                string sWhereCluaseForDate;
                // The "not set" test compares the culture-formatted strings of the argument and of
                // DateTime.MinValue rather than the DateTime values themselves.
                if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo) && endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                    sWhereCluaseForDate = "";
                else if (endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                    sWhereCluaseForDate = "Format(ASMeasurementDetails.MeasurementDate,'yyyyMMdd') >= '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                else if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                    sWhereCluaseForDate = "Format(ASMeasurementDetails.MeasurementDate,'yyyyMMdd') <= '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                else
                    sWhereCluaseForDate = "Format(ASMeasurementDetails.MeasurementDate,'yyyyMMdd') between  '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";

                // A non-empty date condition gets a trailing " And " because it is spliced in
                // directly before the IsDeleted test. For example a start-only bound yields "...
                // <> 0)  And Format(...) >= 'start' And  ASMeasurementDetails.IsDeleted = false";
                // with no bounds the query goes straight from the activity test to IsDeleted.
                if(!string.IsNullOrWhiteSpace(sWhereCluaseForDate))
                    sWhereCluaseForDate = sWhereCluaseForDate + " And ";

                // The join to ASMeasurements keeps only details whose master row exists, and the
                // master's own IsDeleted flag is not tested. Rows in which none of normal
                // duration, intensive duration, walked steps or run steps is non-zero are left
                // out, so a detail edited down to all zeros disappears from this list.
                string strGetMeasurements = "select MeasurementTime,ASMeasurementDetails.PatientId, ASMeasurementDetails.MeasurementDate, NormalDuration, IntensiveDuration, IncludeInGraph, IsAddedManually, IsUpdatedManually, StepWalked, StepRun, ASMeasurementDetailID,ASMeasurementDetails.ASMeasurementID, Comment,StrideRunCm,StrideWalkCm from ASMeasurementDetails,ASMeasurements where ASMeasurementDetails.ASMeasurementID = ASMeasurements.ASMeasurementID and ASMeasurementDetails.PatientId = " + patientId + " And (NormalDuration <> 0 or  IntensiveDuration <> 0 or StepWalked <> 0 or  StepRun <> 0)  And " + sWhereCluaseForDate + " ASMeasurementDetails.IsDeleted = false order by Format(ASMeasurementDetails.MeasurementDate,'yyyyMMdd')";
                // ExecuteQuery returns a DataSet and only its first table is read.
                DataTable dtMeasurements = connectionClass.ExecuteQuery(strGetMeasurements).Tables[0];
                // Each row becomes an ASMeasurementDetails. Field<int> and Field<bool> throw on a
                // NULL in those columns, which the catch turns into a null result for the whole
                // call; the int? and DateTime? columns accept NULL.
                return (from value in dtMeasurements.AsEnumerable()
                        select new ASMeasurementDetails
                        {
                            // CommentWithMedication further down is built per row by
                            // GeneralMethods.GetCommentWithMedication from the detail id and the
                            // raw comment, so it is one helper call for each returned row.
                            ASMeasurementDetailID = value.Field<int>("ASMeasurementDetailID"),
                            ASMeasurementId = value.Field<int>("ASMeasurementID"),
                            PatientID = value.Field<int>("PatientId"),
                            MeasurementDate = value.Field<DateTime>("MeasurementDate"),
                            MeasurementTime = value.Field<DateTime?>("MeasurementTime"),
                            NormalDuration = value.Field<int?>("NormalDuration"),
                            IntensiveDuration = value.Field<int?>("IntensiveDuration"),
                            IncludeInGraph = value.Field<bool>("IncludeInGraph"),
                            IsAddedManually = value.Field<bool>("IsAddedManually"),
                            IsUpdatedManually = value.Field<bool>("IsUpdatedManually"),
                            StepWalked = value.Field<int?>("StepWalked"),
                            StepRun = value.Field<int?>("StepRun"),
                            Comment = value.Field<string>("Comment"),
                            StrideRunCm = value.Field<int?>("StrideRunCm"),
                            StrideWalkCm = value.Field<int?>("StrideWalkCm"),
                            CommentWithMedication = GeneralMethods.GetCommentWithMedication(value.Field<int>("ASMeasurementDetailID"), value.Field<string>("Comment"))
                        }).ToList();
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                // The error goes only to the application log file; the null return is the only
                // signal the caller gets.
                return null;
            }
        }

        /// <summary>
        /// This function is for delete the selected measurements based on the measurement id
        /// </summary>
        /// <param name="measurementsId"></param>
        /// <returns></returns>
        public int DeleteSelectedASMeausrements(List<int> measurementsId)
        {
            // Soft-deletes the given detail rows with one UPDATE, then asks MedicationRepository
            // to remove the medication references of the same ids. It returns the number of detail
            // rows the UPDATE affected, or 0 on any error.
            try
            {
                // Create an instance for databaseconnection class
                connectionClass = new ConnectionClass();

                // temp only records whether the first id has been written yet, so the ids end up
                // separated by commas with none in front.
                int result = 0, temp = 0;
                string strList = string.Empty;
                // DeletedDate is the current local time, formatted with the user's culture and
                // written as a quoted literal.
                string strDeleteASMeasurementDetail = "Update ASMeasurementDetails set IsDeleted = true, DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "'Where ASMeasurementDetailID IN(";
                // Example: ids 5, 9 and 12 build "5,9,12", and the statement ends in "IN(5,9,12)".
                // An empty list leaves the parentheses empty.
                foreach (int listValue in measurementsId)
                {
                    if (temp == 0)
                    {
                        strList = listValue.ToString();
                        temp++;
                    }
                    else
                        strList = strList + "," + listValue;
                }
                strDeleteASMeasurementDetail = strDeleteASMeasurementDetail + strList + ")";
                // The detail UPDATE runs before the medication references are removed; if it
                // throws, the catch returns 0 and the references are not touched.
                result = connectionClass.ExecuteNonQuery(strDeleteASMeasurementDetail);

                // The same detail ids are passed together with DeviceClassName.ActivitySensor to
                // say which device's measurements they belong to. Its result is neither checked
                // nor added to the returned count.
                MedicationRepository medicationRepo = new MedicationRepository();
                medicationRepo.DeleteMultipleMeasurementMedicationRef(measurementsId, DeviceClassName.ActivitySensor);

                return result;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                // 0 on error is the same value as an UPDATE that matched no rows, so a caller
                // cannot tell the two apart from the result alone.
                return 0;
            }
        }

        /// <summary>
        /// This function is for to do the manual insert to the Manual ASMeasurement Details
        /// </summary>
        /// <param name="asDetails"></param>
        /// <returns></returns>
        public string InsertManualASMeasurement(ASMeasurementDetails asDetails)
        {
            // Adds one manually entered detail under the master id already set in asDetails, after
            // turning away a second live entry for the same patient, day and minute. It returns
            // the insert's row count as text, "Duplicate record found." or "Error occurred.". The
            // master's totals are not recalculated here.
            try
            {
                // Create an instance for databaseconnection class
                connectionClass = new ConnectionClass();

                // The duplicate check matches on patient, yyyyMMdd day and the time rendered as
                // hours and minutes. Seconds are not compared, so two entries a few seconds apart
                // count as the same entry. Deleted rows are ignored.
                StringBuilder st = new StringBuilder();
                st.Append("Select PatientId from ASMeasurementDetails where ");
                st.Append(" PatientId = " + asDetails.PatientID + " And ");
                st.Append(" Format(MeasurementDate,'yyyyMMdd') = '" + asDetails.MeasurementDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And ");
                // MeasurementTime must have a value: .Value on a null time throws before anything
                // has been written, and the method returns "Error occurred.".
                st.Append(" Format(MeasurementTime,'hh:nn') = '" + asDetails.MeasurementTime.Value.ToString("HH:mm", GeneralDeclaration.UserMachineCultureInfo) + "' And Isdeleted = false ");

                DataSet dsCheck = connectionClass.ExecuteQuery(st.ToString());
                // Any live match stops the method before the INSERT is built.
                if (dsCheck.Tables[0].Rows.Count > 0)
                    return "Duplicate record found.";

                // Here the detail record is inserting 
                // Query for Insert Into ASMeasurementDetails
                StringBuilder sbInsert = new StringBuilder();
                // The column list and the values appended below must stay in the same order.
                // Numeric values are wrapped in quotes, dates and times use the user's culture
                // format, and the nullable durations and step counts must all have values or
                // .Value throws.
                sbInsert.Append("Insert Into ASMeasurementDetails(PatientId,ASMeasurementID,MeasurementDate,MeasurementTime,NormalDuration,IntensiveDuration,StepWalked,StepRun,Comment,IncludeInGraph,IsAddedManually,IsUpdatedManually,DeviceId,CreatedDate) ");
                sbInsert.Append("values( ");
                sbInsert.Append(asDetails.PatientID + ", ");
                sbInsert.Append(asDetails.ASMeasurementId + ", ");
                sbInsert.Append("'" + asDetails.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                sbInsert.Append("'" + asDetails.MeasurementTime.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                sbInsert.Append("'" + asDetails.NormalDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asDetails.IntensiveDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asDetails.StepWalked.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asDetails.StepRun.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                // Single quotes in the comment are doubled so the text stays a single SQL literal;
                // a null Comment throws here.
                sbInsert.Append("'" + asDetails.Comment.Replace("'", "''") + "', ");
                // The three flags are appended through bool.ToString, which gives True or False
                // without quotes.
                sbInsert.Append(asDetails.IncludeInGraph + ", ");
                sbInsert.Append(asDetails.IsAddedManually + ", ");
                sbInsert.Append(asDetails.IsUpdatedManually + ",");
                sbInsert.Append(asDetails.DeviceId + ",  ");

                sbInsert.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "') ");

                // The result of ExecuteNonQuery is taken as the number of inserted rows; 0 skips
                // the medication step and is returned as "0".
                var result = connectionClass.ExecuteNonQuery(sbInsert.ToString());

                if (result != 0)
                {
                    // Get largest detail id from ASMeasurementDetails
                    string strSelectMaxId = "select max(ASMeasurementDetailID) as result from ASMeasurementDetails";
                    // The new detail's id is read back as the highest ASMeasurementDetailID in the
                    // table, right after the insert. FirstOrDefault yields 0 if the result table
                    // has no rows.
                    DataTable dtTemp = new DataTable();
                    dtTemp = connectionClass.ExecuteQuery(strSelectMaxId).Tables[0];
                    int maxId = (from data in dtTemp.AsEnumerable()
                                 select data.Field<int>("result")).FirstOrDefault();

                    // Each medication reference to insert is pointed at the new detail id through
                    // its GlucoseMeasurementId property, and the same id is passed again to
                    // InsertSingleMeasurementMedicationRef with the activity sensor device class.
                    foreach (MeasurementMedicationRef ma in asDetails.MeasurementMedicationRefToInsert)
                    {
                        ma.GlucoseMeasurementId = maxId;
                    }
                    MedicationRepository medicationRepository = new MedicationRepository();
                    medicationRepository.InsertSingleMeasurementMedicationRef(asDetails.MeasurementMedicationRefToInsert, DeviceClassName.ActivitySensor, maxId);
                }

                // The row count as text, for example "1" for one inserted row; callers distinguish
                // failures by the two fixed message strings.
                return result.ToString();
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// This function is for to do the updating in ASMeasurements
        /// </summary>
        /// <param name="asMeasurements"></param>
        /// <returns></returns>
        public string UpdateASMeasurementMasterData(ASMeasurements asMeasurements)
        {
            // Overwrites every total, distance, stride and the smile level of one live master row
            // and raises its Revision by one. It runs on the connectionClass field as an earlier
            // call on this instance set it, and every nullable value it writes must be set, or
            // .Value throws and "Error occurred." is returned.
            try
            {
                // Update Record in ASMeasurements
                StringBuilder sbUpdate = new StringBuilder();
                sbUpdate.Append("Update ASMeasurements set ");
                sbUpdate.Append(" SmileLevel ='" + asMeasurements.SmileLevel.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" TotalDuration = '" + asMeasurements.TotalDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" TotalNormalDuration= '" + asMeasurements.TotalNormalDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" TotalIntensiveDuration= '" + asMeasurements.TotalIntensiveDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" TotalSteps= '" + asMeasurements.TotalSteps.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" TotalStepsWalked= '" + asMeasurements.TotalStepsWalked.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" TotalStepsRun= '" + asMeasurements.TotalStepsRun.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" TotalDistanceKm= '" + asMeasurements.TotalDistanceKm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" TotalNormalDistanceKm= '" + asMeasurements.TotalNormalDistanceKm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" TotalIntensiveDistanceKm= '" + asMeasurements.TotalIntensiveDistanceKm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" TotalDistanceMiles= '" + asMeasurements.TotalDistanceMile.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" TotalNormalDistanceMiles= '" + asMeasurements.TotalNormalDistanceMile.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" TotalIntensiveDistanceMiles= '" + asMeasurements.TotalIntensiveDistanceMile.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" StrideWalkCm= '" + asMeasurements.StrideWalkCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" StrideRunCm= '" + asMeasurements.StrideRunCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" UpdatedDate='" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                // Revision is incremented in SQL, so each successful update raises the stored
                // count by one whatever the object holds.
                sbUpdate.Append(" Revision = Revision + 1 ");
                // The IsDeleted = false condition leaves soft-deleted masters unchanged; for such
                // a row the method returns "0".
                sbUpdate.Append(" where ASMeasurementID = " + asMeasurements.ASMeasurementId + " And IsDeleted = false");

                // The affected-row count is returned as text.
                return connectionClass.ExecuteNonQuery(sbUpdate.ToString()).ToString();
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// This function is for to do the updating in ASMeasurementDetails
        /// </summary>
        /// <param name="asMeasurementDetail"></param>
        /// <returns></returns>
        public string UpdateASMeasurementDetailsData(ASMeasurementDetails asMeasurementDetail)
        {
            // Rewrites the editable columns of one live detail row, including ASMeasurementID and
            // PatientId. Setting a different ASMeasurementId on the object before the call is how
            // UpdateManualASMeasurementDetails moves a detail to another day's master. Like the
            // master update, it runs on the connectionClass field set by an earlier call.
            try
            {
                // Update Record in ASMeasurementDetails
                StringBuilder sbUpdate = new StringBuilder();
                sbUpdate.Append("Update ASMeasurementDetails set ");
                sbUpdate.Append(" ASMeasurementID ='" + asMeasurementDetail.ASMeasurementId.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" PatientId ='" + asMeasurementDetail.PatientID.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" MeasurementDate ='" + asMeasurementDetail.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                // MeasurementTime, both durations and both step counts must have values, and
                // Comment must not be null, or the statement is never sent and "Error occurred."
                // is returned.
                sbUpdate.Append(" MeasurementTime ='" + asMeasurementDetail.MeasurementTime.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                sbUpdate.Append(" NormalDuration= '" + asMeasurementDetail.NormalDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" IntensiveDuration= '" + asMeasurementDetail.IntensiveDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" StepWalked= '" + asMeasurementDetail.StepWalked.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" StepRun= '" + asMeasurementDetail.StepRun.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" Comment = '" + asMeasurementDetail.Comment.Replace("'", "''") + "', ");
                sbUpdate.Append(" IncludeInGraph=" + asMeasurementDetail.IncludeInGraph + ",");
                sbUpdate.Append(" IsAddedManually=" + asMeasurementDetail.IsAddedManually + ",");
                sbUpdate.Append(" IsUpdatedManually=" + asMeasurementDetail.IsUpdatedManually + ",");
                sbUpdate.Append(" UpdatedDate='" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sbUpdate.Append(" Revision = Revision + 1 ");
                // The row is found by ASMeasurementDetailID. DeviceId and CreatedDate are not in
                // the SET list and keep their stored values.
                sbUpdate.Append(" where ASMeasurementDetailID = " + asMeasurementDetail.ASMeasurementDetailID + " And IsDeleted = false");

                // The affected-row count is returned as text; a soft-deleted or unknown id gives
                // "0".
                return connectionClass.ExecuteNonQuery(sbUpdate.ToString()).ToString();
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// This function is for to do the insert to the ASMeasurement master and return the id
        /// </summary>
        /// <param name="asMeasurements"></param>
        /// <returns></returns>
        public int InsertIntoASMeasurements(ASMeasurements asMeasurements)
        {
            // Inserts one master row from the supplied totals and returns its new ASMeasurementID,
            // or 0 if the insert reported no rows or anything failed. It relies on connectionClass
            // having been set by an earlier call on this instance. Every nullable total, distance,
            // stride, smile level, calorie and fat value is read with .Value and must be set;
            // DeviceId is not part of the insert.
            try
            {
                // Here the master table record is inserting 
                // Query for Insert Into ASMeasurements
                StringBuilder sbInsert = new StringBuilder();
                sbInsert.Append("Insert Into ASMeasurements(PatientId,MeasurementDate,TotalDuration,TotalNormalDuration,TotalIntensiveDuration,TotalSteps,TotalStepsWalked,TotalStepsRun,TotalDistanceKm,TotalNormalDistanceKm,TotalIntensiveDistanceKm,TotalDistanceMiles,TotalNormalDistanceMiles,TotalIntensiveDistanceMiles,StrideWalkCm,StrideRunCm,SmileLevel,DailyCalConsumption,FatBurntGram,FatBurntOunce,CreatedDate) ");
                sbInsert.Append("values( ");
                sbInsert.Append(asMeasurements.PatientID + ", ");
                sbInsert.Append("'" + asMeasurements.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                sbInsert.Append("'" + asMeasurements.TotalDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.TotalNormalDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.TotalIntensiveDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.TotalSteps.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.TotalStepsWalked.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.TotalStepsRun.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.TotalDistanceKm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.TotalNormalDistanceKm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.TotalIntensiveDistanceKm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.TotalDistanceMile.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.TotalNormalDistanceMile.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.TotalIntensiveDistanceMile.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.StrideWalkCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.StrideRunCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                sbInsert.Append("'" + asMeasurements.SmileLevel.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                // DailyKKcal on the object is stored in the DailyCalConsumption column.
                sbInsert.Append("'" + asMeasurements.DailyKKcal.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                sbInsert.Append("'" + asMeasurements.FatBurntGram.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                sbInsert.Append("'" + asMeasurements.FatBurntOunce.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                sbInsert.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "') ");

                var result = connectionClass.ExecuteNonQuery(sbInsert.ToString());

                // Despite its name, noOfRowAffected ends up holding the new master id; it stays 0
                // when the insert affected no rows.
                int noOfRowAffected = 0;
                if (result != 0)
                {
                    // Get largest master id from ASMeasurements
                    string strSelect = "select max(ASMeasurementID) as result from ASMeasurements";
                    // Same read-back as for details: max(ASMeasurementID) right after the insert
                    // is taken as the row just added.
                    DataTable dtTemp = new DataTable();
                    dtTemp = connectionClass.ExecuteQuery(strSelect).Tables[0];
                    noOfRowAffected = (from data in dtTemp.AsEnumerable()
                                       select data.Field<int>("result")).FirstOrDefault();
                }

                return noOfRowAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        /// <summary>
        /// This function is for to do the updating of activity sensor manual data
        /// </summary>
        /// <param name="asMeasurementDetails"></param>
        /// <param name="IsMeasurementDateChanged"></param>
        /// <returns></returns>
        public string UpdateManualASMeasurementDetails(ASMeasurementDetails asMeasurementDetails, bool IsMeasurementDateChanged)
        {
            // Saves an edited detail and keeps the master totals in step. It first rejects a clash
            // with another live detail at the same patient, day and minute. If the day is
            // unchanged it updates the detail and rebuilds its master; otherwise it attaches the
            // detail to the new day's master, creating one if none exists, and then rebuilds the
            // master it came from. It returns a master update's row count as text, "1", "Duplicate
            // record found." or "Error occurred.".
            try
            {
                // Create an instance for databaseconnection class
                connectionClass = new ConnectionClass();
                // The master id is captured before any branch changes
                // asMeasurementDetails.ASMeasurementId, so the old day's master can still be found
                // and rebuilt at the end.
                int asMeasurementIdBeforeUpdate = asMeasurementDetails.ASMeasurementId;

                StringBuilder st = new StringBuilder();
                st.Append("Select PatientId from ASMeasurementDetails where ");
                st.Append(" PatientId = " + asMeasurementDetails.PatientID + " And ");
                st.Append(" Format(MeasurementDate,'yyyyMMdd') = '" + asMeasurementDetails.MeasurementDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And ");
                st.Append(" Format(MeasurementTime,'hh:nn') = '" + asMeasurementDetails.MeasurementTime.Value.ToString("HH:mm", GeneralDeclaration.UserMachineCultureInfo) + "' And Isdeleted = false ");

                // Excluding the row's own id lets an edit that keeps the same day and minute pass
                // the duplicate check.
                st.Append(" AND ASMeasurementDetailID <> " + asMeasurementDetails.ASMeasurementDetailID);
                DataSet dsCheck = connectionClass.ExecuteQuery(st.ToString());
                if (dsCheck.Tables[0].Rows.Count > 0)
                    return "Duplicate record found.";

                // IsMeasurementDateChanged comes from the caller; this method does not compare the
                // old and new dates itself. When it is false the detail stays under its current
                // master.
                if (!IsMeasurementDateChanged)
                {
                    // The detail is saved first so that the re-read below sees its new values when
                    // the totals are rebuilt; the result of this save is not checked.
                    UpdateASMeasurementDetailsData(asMeasurementDetails);
                    ASMeasurements asMeasurements = new ASMeasurements();
                    List<ASMeasurementDetails> asMeasurementDetailsList = new List<ASMeasurementDetails>();
                    // The re-read leaves out details whose counts are all zero, so such a detail
                    // no longer contributes to the rebuilt totals.
                    asMeasurementDetailsList = GetAllMeasurementDetailsByASMeasurementMasterId(asMeasurementDetails.ASMeasurementId);
                    // GeneralMethods.GetASMeasurementsToInsert builds a new master object from the
                    // detail list and the day; the id is copied in afterwards because the UPDATE
                    // locates the row by it.
                    asMeasurements = GeneralMethods.GetASMeasurementsToInsert(asMeasurementDetailsList, asMeasurementDetails.MeasurementDate);
                    asMeasurements.ASMeasurementId = asMeasurementDetails.ASMeasurementId;
                    return UpdateASMeasurementMasterData(asMeasurements);
                }

                // Looks for a live master of the same patient on the new day. If several exist,
                // the one with the latest MeasurementDate comes first and only that one is used.
                string query = "select * from ASMeasurements where PatientId = " + asMeasurementDetails.PatientID + " AND Format(MeasurementDate,'yyyyMMdd') = '" + asMeasurementDetails.MeasurementDate.Date.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'  AND IsDeleted = false order by MeasurementDate desc";
                DataTable dt = new DataTable();
                dt = connectionClass.ExecuteQuery(query).Tables[0];
                ASMeasurements asmNew = new ASMeasurements();
                // asmNew is filled only when the lookup found a row; its id is what the branch
                // below needs.
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<ASMeasurementDetails> asMeasurementDetailsList = new List<ASMeasurementDetails>();
                    asmNew = (from data in dt.AsEnumerable()
                              select new ASMeasurements
                              {
                                  ASMeasurementId = data.Field<int>("ASMeasurementID"),
                                  PatientID = data.Field<int>("PatientId"),
                                  MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                                  TotalDuration = data.Field<int?>("TotalDuration"),
                                  TotalIntensiveDuration = data.Field<int?>("TotalIntensiveDuration"),
                                  TotalNormalDuration = data.Field<int?>("TotalNormalDuration"),
                                  TotalSteps = data.Field<int?>("TotalSteps"),
                                  TotalStepsRun = data.Field<int?>("TotalStepsRun"),
                                  TotalStepsWalked = data.Field<int?>("TotalStepsWalked"),
                                  SmileLevel = data.Field<int?>("SmileLevel"),
                                  DeviceId = data.Field<int?>("DeviceId"),
                                  StrideRunCm = data.Field<int?>("StrideRunCm"),
                                  StrideWalkCm = data.Field<int?>("StrideWalkCm"),
                                  TotalDistanceKm = data.Field<decimal?>("TotalDistanceKm"),
                                  TotalNormalDistanceKm = data.Field<decimal?>("TotalNormalDistanceKm"),
                                  TotalIntensiveDistanceKm = data.Field<decimal?>("TotalIntensiveDistanceKm"),
                                  TotalDistanceMile = data.Field<decimal?>("TotalDistanceMiles"),
                                  TotalNormalDistanceMile = data.Field<decimal?>("TotalNormalDistanceMiles"),
                                  TotalIntensiveDistanceMile = data.Field<decimal?>("TotalIntensiveDistanceMiles")
                              }).FirstOrDefault();
                }

                // A master for the new day exists: the detail is reassigned to it and saved, and
                // that master is rebuilt from all its details. The row count of this master update
                // is discarded; only the final update of the old master is returned.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // if the mastertable have value for same date and patient 
                    // then update the mastertable for selected date
                    asMeasurementDetails.ASMeasurementId = asmNew.ASMeasurementId;
                    UpdateASMeasurementDetailsData(asMeasurementDetails);
                    ASMeasurements asMeasurements = new ASMeasurements();
                    List<ASMeasurementDetails> asMeasurementDetailsList = new List<ASMeasurementDetails>();
                    asMeasurementDetailsList = GetAllMeasurementDetailsByASMeasurementMasterId(asMeasurementDetails.ASMeasurementId);
                    asMeasurements = GeneralMethods.GetASMeasurementsToInsert(asMeasurementDetailsList, asMeasurementDetails.MeasurementDate);
                    asMeasurements.ASMeasurementId = asMeasurementDetails.ASMeasurementId;
                    UpdateASMeasurementMasterData(asMeasurements);
                }
                else
                {
                    // No master for the new day yet: one is built from this single detail,
                    // inserted, and the detail is pointed at the returned id. If that insert
                    // fails, resultInsert is 0 and the detail is saved with ASMeasurementID 0.
                    List<ASMeasurementDetails> asMeasurementDetailsList = new List<ASMeasurementDetails>();
                    asMeasurementDetailsList.Add(asMeasurementDetails);
                    ASMeasurements asMeasurements = new ASMeasurements();
                    asMeasurements = GeneralMethods.GetASMeasurementsToInsert(asMeasurementDetailsList, asMeasurementDetails.MeasurementDate);

                    int resultInsert = InsertIntoASMeasurements(asMeasurements);
                    asMeasurementDetails.ASMeasurementId = resultInsert;
                    UpdateASMeasurementDetailsData(asMeasurementDetails);
                }


                List<ASMeasurementDetails> asMeasurementDetailsListUpdatedOne = new List<ASMeasurementDetails>();
                // The master the detail left is rebuilt from the live, non-zero details that
                // remain under it, taking the first remaining row's date as the day.
                asMeasurementDetailsListUpdatedOne = GetAllMeasurementDetailsByASMeasurementMasterId(asMeasurementIdBeforeUpdate);
                // If no details remain, the old master is left as it was and "1" is returned; it
                // is not soft-deleted here.
                if (asMeasurementDetailsListUpdatedOne != null && asMeasurementDetailsListUpdatedOne.Count > 0)
                {
                    ASMeasurements asMeasurementsNew = new ASMeasurements();
                    asMeasurementsNew = GeneralMethods.GetASMeasurementsToInsert(asMeasurementDetailsListUpdatedOne, asMeasurementDetailsListUpdatedOne.FirstOrDefault().MeasurementDate);
                    asMeasurementsNew.ASMeasurementId = asMeasurementIdBeforeUpdate;
                    return UpdateASMeasurementMasterData(asMeasurementsNew);
                }
                else
                    return "1";
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// This function is for get the ASMeasurement master records having details for the selected date range
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public List<ASMeasurements> GetASMeasurementMasterByPatientIDForSelectedDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            // Loads the patient's live masters in the date range, attaches each one's details, and
            // returns only masters that still have at least one live detail with activity. The
            // bounds follow the same DateTime.MinValue rules as
            // GetASMeasurementsByPatientIdWithDateRange, but test the master's own
            // MeasurementDate.
            try
            {
                // Create an instance for databaseconnection class
                connectionClass = new ConnectionClass();
                string sWhereCluaseForDate;
                if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo) && endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                    sWhereCluaseForDate = "";
                else if (endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                    sWhereCluaseForDate = "Format(MeasurementDate,'yyyyMMdd') >= '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                else if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                    sWhereCluaseForDate = "Format(MeasurementDate,'yyyyMMdd') <= '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                else
                    sWhereCluaseForDate = "Format(MeasurementDate,'yyyyMMdd') between  '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";

                if (!string.IsNullOrWhiteSpace(sWhereCluaseForDate))
                    sWhereCluaseForDate = sWhereCluaseForDate + " And ";

                // Masters are ordered by day as yyyyMMdd text.
                string strGetMeasurements = "select PatientId, MeasurementDate, DailyCalConsumption,FatBurntGram,FatBurntOunce,SmileLevel,TotalDuration, TotalNormalDuration, TotalIntensiveDuration, TotalSteps, TotalStepsWalked, TotalStepsRun, TotalDistanceKm,TotalNormalDistanceKm,TotalIntensiveDistanceKm,TotalDistanceMiles,TotalNormalDistanceMiles,TotalIntensiveDistanceMiles,StrideWalkCm,StrideRunCm,DeviceId,ASMeasurementID from ASMeasurements where PatientId = " + patientId + " And " + sWhereCluaseForDate + " IsDeleted = false order by Format(MeasurementDate,'yyyyMMdd')";
                List<ASMeasurements> asMeasurementsList = new List<ASMeasurements>();
                // Every master row triggers one more query for its details, and each of those
                // calls replaces the connectionClass field with a new ConnectionClass.
                DataTable dtMeasurements = connectionClass.ExecuteQuery(strGetMeasurements).Tables[0];
                if (dtMeasurements != null)
                {
                    asMeasurementsList = (from data in dtMeasurements.AsEnumerable()
                                          select new ASMeasurements
                                          {
                                              // The duration and step totals are read as
                                              // non-nullable int, so a NULL in any of them throws
                                              // and the whole call returns null; smile level,
                                              // distances, strides, DeviceId and the calorie and
                                              // fat values accept NULL.
                                              ASMeasurementId = data.Field<int>("ASMeasurementID"),
                                              PatientID = data.Field<int>("PatientId"),
                                              MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                                              TotalDuration = data.Field<int>("TotalDuration"),
                                              TotalIntensiveDuration = data.Field<int>("TotalIntensiveDuration"),
                                              TotalNormalDuration = data.Field<int>("TotalNormalDuration"),
                                              TotalSteps = data.Field<int>("TotalSteps"),
                                              TotalStepsRun = data.Field<int>("TotalStepsRun"),
                                              TotalStepsWalked = data.Field<int>("TotalStepsWalked"),
                                              SmileLevel = data.Field<int?>("SmileLevel"),
                                              TotalDistanceKm = data.Field<decimal?>("TotalDistanceKm"),
                                              TotalNormalDistanceKm = data.Field<decimal?>("TotalNormalDistanceKm"),
                                              TotalIntensiveDistanceKm = data.Field<decimal?>("TotalIntensiveDistanceKm"),
                                              TotalDistanceMile = data.Field<decimal?>("TotalDistanceMiles"),
                                              TotalNormalDistanceMile = data.Field<decimal?>("TotalNormalDistanceMiles"),
                                              TotalIntensiveDistanceMile = data.Field<decimal?>("TotalIntensiveDistanceMiles"),
                                              StrideWalkCm = data.Field<int?>("StrideWalkCm"),
                                              StrideRunCm = data.Field<int?>("StrideRunCm"),
                                              DeviceId = data.Field<int?>("DeviceId"),
                                              DailyKKcal = data.Field<decimal?>("DailyCalConsumption"),
                                              FatBurntGram = data.Field<decimal?>("FatBurntGram"),
                                              FatBurntOunce = data.Field<decimal?>("FatBurntOunce"),
                                              ASMeasurementDetails = GetAllMeasurementDetailsByASMeasurementMasterId(data.Field<int>("ASMeasurementID"))
                                          }).ToList();
                }

                // The filter drops masters whose details are all deleted or all zero, and masters
                // whose detail load failed and returned null.
                List<ASMeasurements> asMeasurementsListNew = new List<ASMeasurements>();
                foreach (ASMeasurements item in asMeasurementsList)
                {
                    if (item.ASMeasurementDetails != null && item.ASMeasurementDetails.Count > 0)
                        asMeasurementsListNew.Add(item);
                }

                return asMeasurementsListNew;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// This function is for get the latest ASMeasurement master record up to today for the selected patient
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        public ASMeasurements SelectLastASMeasurementByPatientID(int patientId)
        {
            // Returns the patient's latest live master dated today or earlier, filled with counts,
            // durations and the smile level only; distances and strides stay unset. It returns
            // null both when no such row exists and when the query fails.
            try
            {
                // Create an instance for databaseconnection class
                connectionClass = new ConnectionClass();

                // "Today" is the local clock's date as yyyyMMdd, so masters dated in the future
                // are skipped.
                string strGetMeasurements = "select PatientId, MeasurementDate, TotalDuration, TotalNormalDuration, TotalIntensiveDuration, TotalSteps, TotalStepsWalked, TotalStepsRun, SmileLevel,ASMeasurementID from ASMeasurements where PatientId = " + patientId + " AND Format(MeasurementDate,'yyyyMMdd') <= '" + DateTime.Now.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'  AND IsDeleted = false order by MeasurementDate desc";
                DataTable dtMeasurements = connectionClass.ExecuteQuery(strGetMeasurements).Tables[0];
                // The rows are sorted by MeasurementDate descending again in memory before the
                // first is taken, so the pick does not depend on the SQL ORDER BY.
                ASMeasurements asMeasurementsList = (from data in dtMeasurements.AsEnumerable().OrderByDescending(data => data.Field<DateTime>("MeasurementDate"))
                                                     select new ASMeasurements
                                                     {
                                                         ASMeasurementId = data.Field<int>("ASMeasurementID"),
                                                         PatientID = data.Field<int>("PatientId"),
                                                         MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                                                         TotalDuration = data.Field<int?>("TotalDuration"),
                                                         TotalIntensiveDuration = data.Field<int?>("TotalIntensiveDuration"),
                                                         TotalNormalDuration = data.Field<int?>("TotalNormalDuration"),
                                                         TotalSteps = data.Field<int?>("TotalSteps"),
                                                         TotalStepsRun = data.Field<int?>("TotalStepsRun"),
                                                         TotalStepsWalked = data.Field<int?>("TotalStepsWalked"),
                                                         SmileLevel = data.Field<int?>("SmileLevel")
                                                     }).FirstOrDefault();

                return asMeasurementsList;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// This function is for get the distinct master ids of the given ASMeasurementDetails ids
        /// </summary>
        /// <param name="measurementIds"></param>
        /// <returns></returns>
        public List<int> GetAllMeasurementIdsForDeletedASMeasurementDetails(List<int> measurementIds)
        {
            // Maps detail ids to the distinct master ids they belong to. IsDeleted is not tested,
            // so the lookup gives the same answer whether or not those details have already been
            // soft-deleted.
            try
            {
                // Create an instance for databaseconnection class
                connectionClass = new ConnectionClass();

               // result here only marks whether the first id has been written, the same pattern as
               // temp in the delete methods.
               int result = 0;
               string strList = string.Empty;
               List<int> asMeasurementIdList = new List<int>();
                string query = "Select ASMeasurementID from ASMeasurementDetails Where ASMeasurementDetailID IN(";
                foreach (int listValue in measurementIds)
                {
                    if (result == 0)
                    {
                        strList = listValue.ToString();
                        result++;
                    }
                    else
                        strList = strList + "," + listValue;
                }
                query = query + strList + ")";
                DataTable dtTemp = connectionClass.ExecuteQuery(query).Tables[0];

                // Distinct collapses repeated masters: details 5 and 9 under master 3 and detail
                // 12 under master 4 yield 3 and 4 once each.
                asMeasurementIdList = (from data in dtTemp.AsEnumerable()
                                       select data.Field<int>("ASMeasurementID")).Distinct().ToList();
                return asMeasurementIdList;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// This function is for to do the delete in ASMeasurement master
        /// </summary>
        /// <param name="asMeasurementId"></param>
        /// <returns></returns>
        public int DeleteASMeasurementMasterData(List<int> asMeasurementId)
        {
            // Soft-deletes the listed master rows with one UPDATE and returns the affected count,
            // or 0 on error. Their detail rows are not changed by this method.
            try
            {
                // Create an instance for databaseconnection class
                connectionClass = new ConnectionClass();

                int result = 0, temp = 0;
                string strList = string.Empty;
                // The IN list is built the same way as in DeleteSelectedASMeausrements; an empty
                // list leaves the parentheses empty.
                string strDeleteASMeasurementDetail = "Update ASMeasurements set IsDeleted = true, DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "'Where ASMeasurementID IN(";
                foreach (int listValue in asMeasurementId)
                {
                    if (temp == 0)
                    {
                        strList = listValue.ToString();
                        temp++;
                    }
                    else
                        strList = strList + "," + listValue;
                }
                strDeleteASMeasurementDetail = strDeleteASMeasurementDetail + strList + ")";
                result = connectionClass.ExecuteNonQuery(strDeleteASMeasurementDetail);
                return result;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }

        }

        /// <summary>
        /// This function is for get all the ASMeasurementDetails of the given ASMeasurement master
        /// </summary>
        /// <param name="asMeasurementId"></param>
        /// <returns></returns>
        public List<ASMeasurementDetails> GetAllMeasurementDetailsByASMeasurementMasterId(int asMeasurementId)
        {
            // Returns the live, non-zero details of one master, ordered by day and then by time.
            // The other methods use it both to rebuild master totals and to attach detail lists to
            // masters.
            try
            {
                // Create an instance for databaseconnection class
                connectionClass = new ConnectionClass();

                // The join needs the master row to exist, but only the detail's IsDeleted flag is
                // tested, so a soft-deleted master still returns its live details.
                string strGetMeasurements = "select MeasurementTime,ASMeasurementDetails.PatientId, ASMeasurementDetails.MeasurementDate, NormalDuration, IntensiveDuration, IncludeInGraph, IsAddedManually, IsAddedManually, IsUpdatedManually, StepWalked, StepRun, ASMeasurementDetailID,ASMeasurementDetails.ASMeasurementID, Comment,StrideRunCm,StrideWalkCm  from ASMeasurementDetails,ASMeasurements where ASMeasurementDetails.ASMeasurementID = ASMeasurements.ASMeasurementID and ASMeasurementDetails.ASMeasurementID = " + asMeasurementId + " And (NormalDuration <> 0 or  IntensiveDuration <> 0 or StepWalked <> 0 or  StepRun <> 0)  And  ASMeasurementDetails.IsDeleted = false order by Format(ASMeasurementDetails.MeasurementDate,'yyyyMMdd'), ASMeasurementDetails.MeasurementTime";
                DataTable dtMeasurements = connectionClass.ExecuteQuery(strGetMeasurements).Tables[0];
                return (from value in dtMeasurements.AsEnumerable()
                        select new ASMeasurementDetails
                        {
                            // IsChecked is always cleared on the returned objects.
                            ASMeasurementDetailID = value.Field<int>("ASMeasurementDetailID"),
                            ASMeasurementId = value.Field<int>("ASMeasurementID"),
                            PatientID = value.Field<int>("PatientId"),
                            MeasurementDate = value.Field<DateTime>("MeasurementDate"),
                            MeasurementTime = value.Field<DateTime?>("MeasurementTime"),
                            NormalDuration = value.Field<int?>("NormalDuration"),
                            IntensiveDuration = value.Field<int?>("IntensiveDuration"),
                            StepWalked = value.Field<int?>("StepWalked"),
                            StepRun = value.Field<int?>("StepRun"),
                            IncludeInGraph = value.Field<bool>("IncludeInGraph"),
                            IsAddedManually = value.Field<bool>("IsAddedManually"),
                            IsUpdatedManually = value.Field<bool>("IsUpdatedManually"),
                            Comment = value.Field<string>("Comment"),
                            StrideRunCm = value.Field<int?>("StrideRunCm"),
                            StrideWalkCm = value.Field<int?>("StrideWalkCm"),
                            CommentWithMedication = GeneralMethods.GetCommentWithMedication(value.Field<int>("ASMeasurementDetailID"), value.Field<string>("Comment")),
                            IsChecked = false
                        }).ToList();
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                // A failed query returns null rather than an empty list.
                return null;
            }

        }

        /// <summary>
        /// This function is for get all the distinct measurement dates of the selected patient
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="includeInGraph"></param>
        /// <returns></returns>
        public List<DateTime> GetAllASMeasurementDatesByPatientID(int patientId, bool includeInGraph)
        {
            // Returns the patient's distinct live detail dates, newest first. With includeInGraph
            // true it keeps only rows flagged IncludeInGraph and dated today or earlier; with
            // false it applies neither of those filters.
            try
            {
                // Create an instance for databaseconnection class
                connectionClass = new ConnectionClass();

                string strGetMeasurements = string.Empty;
                if (includeInGraph)
                {
                    strGetMeasurements = "select Distinct MeasurementDate from ASMeasurementDetails where PatientId = " + patientId + "  and IsDeleted = false and IncludeInGraph = true AND Format(MeasurementDate,'yyyyMMdd') <= '" + DateTime.Now.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' order by MeasurementDate desc";
                }
                else
                {
                    // Distinct applies to the whole stored MeasurementDate value, not to the
                    // yyyyMMdd day used for filtering elsewhere.
                    strGetMeasurements = "select Distinct MeasurementDate from ASMeasurementDetails where PatientId = " + patientId + "  and IsDeleted = false order by MeasurementDate desc";
                }
                DataTable dtGlucoseMeasurement = connectionClass.ExecuteQuery(strGetMeasurements).Tables[0];
                // Each date is passed through a GlucoseMeasurement object's MeasurementDate and
                // returned as a plain list of DateTime values.
                return (from value in dtGlucoseMeasurement.AsEnumerable()
                        select new GlucoseMeasurement
                        {
                            MeasurementDate = value.Field<DateTime>("MeasurementDate")
                        }.MeasurementDate).ToList();
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }

        }


        /// <summary>
        /// This function is for get all the ASMeasurements stored in database for the selected patient
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        public List<ASMeasurementDetails> GetAllMeasurementsByPatientID(int patientId)
        {
            // Reads the patient's live, non-zero details from ASMeasurementDetails alone, without
            // the master join, so a detail needs no master row to appear. Strides and
            // CommentWithMedication are not filled.
            try
            {
                // Create an instance for databaseconnection class
                connectionClass = new ConnectionClass();

                // Rows are ordered by yyyyMMdd day only; within a day the query sets no order.
                string strGetMeasurements = "select MeasurementTime,PatientId, MeasurementDate, NormalDuration, IntensiveDuration, IncludeInGraph, IsAddedManually, IsAddedManually, IsUpdatedManually, StepWalked, StepRun, ASMeasurementDetailID,ASMeasurementID, Comment from ASMeasurementDetails where PatientId = " + patientId + " And (NormalDuration <> 0 or  IntensiveDuration <> 0 or StepWalked <> 0 or  StepRun <> 0)  And  IsDeleted = false order by Format(MeasurementDate,'yyyyMMdd')";
                DataTable dtMeasurements = connectionClass.ExecuteQuery(strGetMeasurements).Tables[0];
                return (from value in dtMeasurements.AsEnumerable()
                        select new ASMeasurementDetails
                        {
                            ASMeasurementDetailID = value.Field<int>("ASMeasurementDetailID"),
                            ASMeasurementId = value.Field<int>("ASMeasurementID"),
                            PatientID = value.Field<int>("PatientId"),
                            MeasurementDate = value.Field<DateTime>("MeasurementDate"),
                            MeasurementTime = value.Field<DateTime?>("MeasurementTime"),
                            NormalDuration = value.Field<int?>("NormalDuration"),
                            IntensiveDuration = value.Field<int?>("IntensiveDuration"),
                            IncludeInGraph = value.Field<bool>("IncludeInGraph"),
                            IsAddedManually = value.Field<bool>("IsAddedManually"),
                            IsUpdatedManually = value.Field<bool>("IsUpdatedManually"),
                            StepWalked = value.Field<int?>("StepWalked"),
                            StepRun = value.Field<int?>("StepRun"),
                            Comment = value.Field<string>("Comment")
                        }).ToList();
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }

        }

        /// <summary>
        /// This function is for insert the multiple activity sensor data into the database
        /// </summary>
        /// <param name="activitysensorMeasurements"></param>
        /// <returns></returns>
        public int InsertMultipleASMeasurements(List<ASMeasurements> activitysensorMeasurements)
        {
            // Merges a batch of per-day masters, each carrying its details, into the database,
            // then saves the batch's latest strides in the current user's activity sensor
            // settings. For a day that already has a live master, only details whose day and time
            // are not yet stored are queued for insert, and that master's totals are recomputed
            // and queued as an UPDATE. A day without a master has its master inserted at once and
            // all its details queued. There is no try/catch: any exception reaches the caller, and
            // statements already run stay applied while queued ones are skipped.
            connectionClass = new ConnectionClass();
            List<String> insertCommands = new List<string>();
            List<String> updateCommands = new List<string>();

            // Stride lengths come from the batch item with the latest MeasurementDate. .Value
            // throws if that item has no stride, and an empty batch throws too because
            // FirstOrDefault then yields null.
            int strideWalkedCentimeter = (from d in activitysensorMeasurements.ToList().OrderByDescending(d => d.MeasurementDate) select d.StrideWalkCm).FirstOrDefault().Value;
            int strideRunCentimeter = (from d in activitysensorMeasurements.ToList().OrderByDescending(d => d.MeasurementDate) select d.StrideRunCm).FirstOrDefault().Value; 
            
            #region Query for select from ASMeasurementDetails

            // Query for Select Into ASMeasurementDetails
            int result = 0;
            // All live details of GeneralDeclaration.currentSelectedPatientId are loaded once, and
            // the duplicate checks and per-day totals below work from this list instead of
            // querying each day. The per-day master lookup uses each batch item's own PatientID
            // instead.
            StringBuilder stActMeasure = new StringBuilder();
            stActMeasure.Append("Select * from ASMeasurementDetails where ");
            stActMeasure.Append(" PatientId = " + GeneralDeclaration.currentSelectedPatientId + " And IsDeleted = false");

            DataTable actMeasure = new DataTable();
            actMeasure = connectionClass.ExecuteQuery(stActMeasure.ToString()).Tables[0];
            List<ASMeasurementDetails> actMeasureList = new List<ASMeasurementDetails>();

            // With no stored details the list stays empty and every incoming detail of an existing
            // day counts as new.
            if (actMeasure != null && actMeasure.Rows.Count > 0)
            {
                actMeasureList = (from data in actMeasure.AsEnumerable()
                                  select new ASMeasurementDetails
                                  {
                                      ASMeasurementDetailID = data.Field<int>("ASMeasurementDetailID"),
                                      ASMeasurementId = data.Field<int>("ASMeasurementID"),
                                      PatientID = data.Field<int>("PatientId"),
                                      MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                                      MeasurementTime = data.Field<DateTime?>("MeasurementTime"),
                                      NormalDuration = data.Field<int?>("NormalDuration"),
                                      IntensiveDuration = data.Field<int?>("IntensiveDuration"),
                                      IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                                      IsAddedManually = data.Field<bool>("IsAddedManually"),
                                      IsUpdatedManually = data.Field<bool>("IsUpdatedManually"),
                                      StepWalked = data.Field<int?>("StepWalked"),
                                      StepRun = data.Field<int?>("StepRun"),
                                      Comment = data.Field<string>("Comment")
                                  }).ToList();
            }

            #endregion

            foreach (ASMeasurements asm in activitysensorMeasurements)
            {
                #region Query for select from ASMeasurements

                // Finds a live master for the item's patient and day; when several exist, the
                // first row in date-descending order is the one used.
                string query = "select * from ASMeasurements where PatientId = " + asm.PatientID + " AND Format(MeasurementDate,'yyyyMMdd') = '" + asm.MeasurementDate.Date.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'  AND IsDeleted = false order by MeasurementDate desc";
                DataTable dt = new DataTable();
                dt = connectionClass.ExecuteQuery(query).Tables[0];
                ASMeasurements asmNew = new ASMeasurements();
                #endregion

                if (dt != null && dt.Rows.Count > 0)
                {
                    // The stored details are tied to the day by the first lookup row's
                    // ASMeasurementID.
                    List<ASMeasurementDetails> asMeasurementDetailsActs = actMeasureList.Where(d => d.ASMeasurementId == Convert.ToInt32(dt.Rows[0]["ASMeasurementID"])).ToList();

                    // asmNew carries the stored master's values, and its totals are overwritten
                    // below.
                    asmNew = (from data in dt.AsEnumerable()
                              select new ASMeasurements
                              {
                                  ASMeasurementId = data.Field<int>("ASMeasurementID"),
                                  PatientID = data.Field<int>("PatientId"),
                                  MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                                  TotalDuration = data.Field<int?>("TotalDuration"),
                                  TotalIntensiveDuration = data.Field<int?>("TotalIntensiveDuration"),
                                  TotalNormalDuration = data.Field<int?>("TotalNormalDuration"),
                                  TotalSteps = data.Field<int?>("TotalSteps"),
                                  TotalStepsRun = data.Field<int?>("TotalStepsRun"),
                                  TotalStepsWalked = data.Field<int?>("TotalStepsWalked"),
                                  SmileLevel = data.Field<int?>("SmileLevel"),
                                  DeviceId = data.Field<int?>("DeviceId"),
                                  StrideRunCm = data.Field<int?>("StrideRunCm"),
                                  StrideWalkCm = data.Field<int?>("StrideWalkCm"),
                                  TotalDistanceKm = data.Field<decimal?>("TotalDistanceKm"),
                                  TotalNormalDistanceKm = data.Field<decimal?>("TotalNormalDistanceKm"),
                                  TotalIntensiveDistanceKm = data.Field<decimal?>("TotalIntensiveDistanceKm"),
                                  TotalDistanceMile = data.Field<decimal?>("TotalDistanceMiles"),
                                  TotalNormalDistanceMile = data.Field<decimal?>("TotalNormalDistanceMiles"),
                                  TotalIntensiveDistanceMile = data.Field<decimal?>("TotalIntensiveDistanceMiles"),
                              }).FirstOrDefault();

                    // An item with no details leaves the working list unchanged, but the master's
                    // totals are still recomputed and queued.
                    if (asm.ASMeasurementDetails != null && asm.ASMeasurementDetails.Count > 0)
                    {
                        foreach (var asMeasurementDetails in asm.ASMeasurementDetails)
                        {
                            #region Insert Query
                            
                            // A detail counts as new when no stored detail of the patient has the
                            // same calendar day and exactly the same MeasurementTime value.
                            // Details queued earlier in this batch are not in actMeasureList, so
                            // they are not counted as existing. A null MeasurementTime on either
                            // side throws.
                            if (actMeasureList.Where(measures => measures.MeasurementDate.Date == asMeasurementDetails.MeasurementDate.Date && measures.MeasurementTime.Value == asMeasurementDetails.MeasurementTime.Value).FirstOrDefault() == null)
                            {
                                // Query for Insert Into ASMeasurementDetails
                                StringBuilder sbInsertMeasure = new StringBuilder();
                                sbInsertMeasure.Append("Insert Into ASMeasurementDetails(PatientId,ASMeasurementID,MeasurementDate,MeasurementTime,NormalDuration,IntensiveDuration,StepWalked,StepRun,Comment,IncludeInGraph,IsAddedManually,IsUpdatedManually,DeviceId,CreatedDate) ");
                                sbInsertMeasure.Append("values( ");
                                sbInsertMeasure.Append(asMeasurementDetails.PatientID + ", ");
                                // New details go under the master id from the lookup row.
                                sbInsertMeasure.Append(Convert.ToInt32(dt.Rows[0]["ASMeasurementID"]) + ", ");
                                sbInsertMeasure.Append("'" + asMeasurementDetails.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                                sbInsertMeasure.Append("'" + asMeasurementDetails.MeasurementTime.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                                sbInsertMeasure.Append("'" + asMeasurementDetails.NormalDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                                sbInsertMeasure.Append("'" + asMeasurementDetails.IntensiveDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                                sbInsertMeasure.Append("'" + asMeasurementDetails.StepWalked.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                                sbInsertMeasure.Append("'" + asMeasurementDetails.StepRun.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                                // HelperMethods.ConvertToString is applied to Comment before the
                                // quotes are doubled, whereas InsertManualASMeasurement calls
                                // Replace on Comment directly.
                                sbInsertMeasure.Append("'" + HelperMethods.ConvertToString(asMeasurementDetails.Comment).Replace("'", "''") + "', ");
                                sbInsertMeasure.Append(asMeasurementDetails.IncludeInGraph + ", ");
                                sbInsertMeasure.Append(asMeasurementDetails.IsAddedManually + ", ");
                                sbInsertMeasure.Append(asMeasurementDetails.IsUpdatedManually + ",");
                                sbInsertMeasure.Append(asMeasurementDetails.DeviceId + ",  ");
                                sbInsertMeasure.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "') ");

                                // The INSERT is only queued here; it runs at the end through
                                // ExecuteNonQueryList.
                                insertCommands.Add(sbInsertMeasure.ToString());
        
                                asMeasurementDetailsActs.Add(asMeasurementDetails);
                            }
                            #endregion
                        }
                    }

                    #region update query

                    StringBuilder sbUpdate = new StringBuilder();

                    // The day's totals are summed over its stored details and the details queued
                    // for insert in this batch.
                    asmNew.TotalStepsWalked = asMeasurementDetailsActs.Sum(t => t.StepWalked);
                    asmNew.TotalStepsRun = asMeasurementDetailsActs.Sum(t => t.StepRun);
                    // Nullable sums: if any detail has a null count, that sum stays set but its
                    // addends drop the null.
                    asmNew.TotalSteps = asmNew.TotalStepsWalked + asmNew.TotalStepsRun;
                    // Intensive distance uses the summed run steps with this batch item's
                    // StrideRunCm, and normal distance the walked steps with its StrideWalkCm, so
                    // stored details are recomputed at the stride carried by the batch. Both
                    // strides must be set on the item.
                    asmNew.TotalIntensiveDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(asmNew.TotalStepsRun.Value, asm.StrideRunCm.Value);
                    asmNew.TotalIntensiveDuration = asMeasurementDetailsActs.Sum(t => t.IntensiveDuration);
                    asmNew.TotalNormalDuration = asMeasurementDetailsActs.Sum(t => t.NormalDuration);
                    asmNew.TotalDuration = asmNew.TotalIntensiveDuration + asmNew.TotalNormalDuration;
                    asmNew.TotalNormalDistanceKm = GeneralMethods.GetDistanceBasedOnStepsWalked(asmNew.TotalStepsWalked.Value, asm.StrideWalkCm.Value);
                    // The total kilometres are the sum of the two parts, while each mile figure is
                    // converted from its own kilometre value rather than added up.
                    asmNew.TotalDistanceKm = asmNew.TotalNormalDistanceKm + asmNew.TotalIntensiveDistanceKm;
                    asmNew.TotalNormalDistanceMile = GeneralMethods.ConvertKmToMiles(Convert.ToDecimal(asmNew.TotalNormalDistanceKm));
                    asmNew.TotalIntensiveDistanceMile = GeneralMethods.ConvertKmToMiles(Convert.ToDecimal(asmNew.TotalIntensiveDistanceKm));
                    asmNew.TotalDistanceMile = GeneralMethods.ConvertKmToMiles(Convert.ToDecimal(asmNew.TotalDistanceKm));

                    sbUpdate.Append("Update ASMeasurements set ");
                    // SmileLevel is derived from TotalSteps, walked plus run, through
                    // GeneralMethods.GetSmileRewadBasedOnTotalStepsWalked and written as an
                    // integer.
                    sbUpdate.Append(" SmileLevel ='" + Convert.ToInt32(GeneralMethods.GetSmileRewadBasedOnTotalStepsWalked(asmNew.TotalSteps.Value)) + "',");
                    sbUpdate.Append(" TotalDuration = '" + asmNew.TotalDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" TotalNormalDuration= '" + asmNew.TotalNormalDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" TotalIntensiveDuration= '" + asmNew.TotalIntensiveDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" TotalSteps= '" + asmNew.TotalSteps.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" TotalStepsWalked= '" + asmNew.TotalStepsWalked.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" TotalStepsRun= '" + asmNew.TotalStepsRun.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" TotalDistanceKm= '" + asmNew.TotalDistanceKm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" TotalNormalDistanceKm= '" + asmNew.TotalNormalDistanceKm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" TotalIntensiveDistanceKm= '" + asmNew.TotalIntensiveDistanceKm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" TotalDistanceMiles= '" + asmNew.TotalDistanceMile.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" TotalNormalDistanceMiles= '" + asmNew.TotalNormalDistanceMile.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" TotalIntensiveDistanceMiles= '" + asmNew.TotalIntensiveDistanceMile.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" UpdatedDate='" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" Revision = Revision + 1 ");
                    // Unlike UpdateASMeasurementMasterData, this statement leaves the stride
                    // columns unchanged, so the master keeps its stored strides although its
                    // distances were computed with the batch's.
                    sbUpdate.Append(" where ASMeasurementID = " + asmNew.ASMeasurementId + " And IsDeleted = false");

                    // The UPDATE is queued, so the master row only changes after every item has
                    // been processed.
                    updateCommands.Add(sbUpdate.ToString());                    

                  #endregion
                }
                else
                {

                    // The new master is inserted at once instead of queued, because its id is
                    // needed in the detail inserts; its totals are taken from the item as given,
                    // not recomputed. If the insert fails, resultInsert is 0 and the item's
                    // details are skipped.
                    int resultInsert = InsertIntoASMeasurements(asm);
                    if (asm.ASMeasurementDetails != null && asm.ASMeasurementDetails.Count > 0 && resultInsert > 0)
                    {
                        // Every detail of a day that had no master is queued without a duplicate
                        // check.
                        foreach (ASMeasurementDetails asMeasurementDetail in asm.ASMeasurementDetails)
                        {
                            StringBuilder sbInsertMeasure = new StringBuilder();
                            sbInsertMeasure.Append("Insert Into ASMeasurementDetails(PatientId,ASMeasurementID,MeasurementDate,MeasurementTime,NormalDuration,IntensiveDuration,StepWalked,StepRun,Comment,IncludeInGraph,IsAddedManually,IsUpdatedManually,DeviceId,CreatedDate) ");
                            sbInsertMeasure.Append("values( ");
                            sbInsertMeasure.Append(asMeasurementDetail.PatientID + ", ");
                            sbInsertMeasure.Append(Convert.ToInt32(resultInsert) + ", ");
                            sbInsertMeasure.Append("'" + asMeasurementDetail.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                            sbInsertMeasure.Append("'" + asMeasurementDetail.MeasurementTime.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                            sbInsertMeasure.Append("'" + asMeasurementDetail.NormalDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                            sbInsertMeasure.Append("'" + asMeasurementDetail.IntensiveDuration.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                            sbInsertMeasure.Append("'" + asMeasurementDetail.StepWalked.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                            sbInsertMeasure.Append("'" + asMeasurementDetail.StepRun.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                            sbInsertMeasure.Append("'" + HelperMethods.ConvertToString(asMeasurementDetail.Comment).Replace("'", "''") + "', ");
                            sbInsertMeasure.Append(asMeasurementDetail.IncludeInGraph + ", ");
                            sbInsertMeasure.Append(asMeasurementDetail.IsAddedManually + ", ");
                            sbInsertMeasure.Append(asMeasurementDetail.IsUpdatedManually + ",");
                            sbInsertMeasure.Append(asMeasurementDetail.DeviceId + ",  ");
                            sbInsertMeasure.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "') ");

                            insertCommands.Add(sbInsertMeasure.ToString());

                        }
                    }
                }
            }

            // Queued updates run before queued inserts; only the insert list's result becomes the
            // return value.
            connectionClass.ExecuteNonQueryList(updateCommands);
            result = connectionClass.ExecuteNonQueryList(insertCommands);

            // The settings get the batch's latest strides in centimetres plus a feet-and-inches
            // form, with index 0 going to feet and index 1 to inches.
            GeneralDeclaration.ASSettingForCurrentUser.StrideWalkCM = strideWalkedCentimeter;
            var strideWalkedFeetAndInch = GeneralMethods.ConvertCentimetersToFeetAndInches(strideWalkedCentimeter);
            GeneralDeclaration.ASSettingForCurrentUser.StrideWalkFt = strideWalkedFeetAndInch[0];
            GeneralDeclaration.ASSettingForCurrentUser.StrideWalkInch = strideWalkedFeetAndInch[1];

            GeneralDeclaration.ASSettingForCurrentUser.StrideRunCM = strideRunCentimeter;
            var strideRunFeetAndInch = GeneralMethods.ConvertCentimetersToFeetAndInches(strideRunCentimeter);
            GeneralDeclaration.ASSettingForCurrentUser.StrideRunFt = strideRunFeetAndInch[0];
            GeneralDeclaration.ASSettingForCurrentUser.StrideRunInch = strideRunFeetAndInch[1];

            // The settings are saved after all measurement writes; the save's result is not
            // checked and does not affect the returned value.
            UserRepository userData = new UserRepository();
            userData.UpdateActivitySensorSettings(GeneralDeclaration.ASSettingForCurrentUser);
            return result;
        }

        /// <summary>
        /// This function is for get all the ASMeasurement master records with their details
        /// </summary>
        /// <returns></returns>
        public List<ASMeasurements> GetAllActivitySensorMeasurements()
        {
            // Returns every live master across all patients, newest first, each with its live
            // non-zero details attached; a master whose details are all zero still appears with an
            // empty list. Totals are read as non-nullable int, so a NULL total makes the call log
            // the error and return null.
            try
            {
                // Create an instance for databaseconnection class
                connectionClass = new ConnectionClass();

                string strGetMeasurements = "select ASMeasurementID, PatientId, MeasurementDate, TotalDuration, TotalNormalDuration, TotalIntensiveDuration, TotalSteps, TotalStepsWalked, TotalStepsRun, SmileLevel, TotalDistanceKm, TotalNormalDistanceKm, TotalIntensiveDistanceKm, TotalDistanceMiles, TotalNormalDistanceMiles, TotalIntensiveDistanceMiles,StrideWalkCm, StrideRunCm from ASMeasurements where IsDeleted = false order by MeasurementDate desc";
                DataTable dtMeasurements = connectionClass.ExecuteQuery(strGetMeasurements).Tables[0];
                // The in-memory descending sort repeats the SQL order, and each row triggers one
                // detail query that also replaces the connectionClass field.
                return (from data in dtMeasurements.AsEnumerable().OrderByDescending(data => data.Field<DateTime>("MeasurementDate"))
                        select new ASMeasurements
                        {
                            ASMeasurementId = data.Field<int>("ASMeasurementID"),
                            PatientID = data.Field<int>("PatientId"),
                            MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                            TotalDuration = data.Field<int>("TotalDuration"),
                            TotalIntensiveDuration = data.Field<int>("TotalIntensiveDuration"),
                            TotalNormalDuration = data.Field<int>("TotalNormalDuration"),
                            TotalSteps = data.Field<int>("TotalSteps"),
                            TotalStepsRun = data.Field<int>("TotalStepsRun"),
                            TotalStepsWalked = data.Field<int>("TotalStepsWalked"),
                            SmileLevel = data.Field<int?>("SmileLevel"),
                            TotalDistanceKm = data.Field<decimal?>("TotalDistanceKm"),
                            TotalNormalDistanceKm = data.Field<decimal?>("TotalNormalDistanceKm"),
                            TotalIntensiveDistanceKm = data.Field<decimal?>("TotalIntensiveDistanceKm"),
                            TotalDistanceMile = data.Field<decimal?>("TotalDistanceMiles"),
                            TotalNormalDistanceMile = data.Field<decimal?>("TotalNormalDistanceMiles"),
                            TotalIntensiveDistanceMile = data.Field<decimal?>("TotalIntensiveDistanceMiles"),
                            StrideWalkCm = data.Field<int?>("StrideWalkCm"),
                            StrideRunCm = data.Field<int?>("StrideRunCm"),
                            ASMeasurementDetails = GetAllMeasurementDetailsByASMeasurementMasterId(data.Field<int>("ASMeasurementID"))
                        }).ToList();
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }


        #endregion
    }

}
