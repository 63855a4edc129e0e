/*
 * Reads and writes a patient's scale readings, weight targets, waist-to-hip (WHR) records and
 * device profile rows through ConnectionClass. Most SQL statements are built as text from entity
 * fields, with values formatted through the GeneralDeclaration cultures and single quotes in text
 * doubled. Nothing is physically removed: deletes set IsDeleted and DeletedDate, and every read
 * and update filters on IsDeleted = false. Scale inserts read back the new row id and hand linked
 * medication refs to MedicationRepository, and the scale range readers overlay target weights and
 * WHR values from the other two tables. Each public method catches any exception, logs it through
 * HelperMethods.ApplicationErrorLog and returns a fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using System.Data;

namespace Belrilin.HealthCoach.Data
{
    /// <summary>
    /// Groups the scale, target-weight, WHR and device-profile data access in one class. An
    /// instance holds no data apart from the connection field, so callers can create one wherever
    /// they need it.
    /// </summary>
    public class ScaleMeasurementRepository
    {
        /// <summary>
        /// Shared by the methods of one instance. Most public methods assign a fresh
        /// ConnectionClass here before querying. A method that calls another method of this class,
        /// such as InsertScaleMeasurement calling GetAllScaleMeasurementByPatientId, therefore
        /// continues on the instance the callee created. The two date-range scale readers run their
        /// own query through a local of the same name, but the helper lookups they call still
        /// reassign this field.
        /// </summary>
        private ConnectionClass oConnectionClass;

        /// <summary>
        /// Insert scale measurement plan
        /// </summary>
        /// <param name="lstscaleMeasurement">List scaleMeasurement object</param>
        /// <returns>On success return count of records Inserted into Table otherwise return zero</returns>
        public int InsertScaleMeasurement(List<ScaleMeasurement> lstscaleMeasurement)
        {
            // Counts the rows reported by ExecuteNonQuery across the batch. The count is returned
            // on both success and failure, so after an exception the caller sees how many rows
            // went in before it.
            int recordInserted = 0;

            try
            {
                oConnectionClass = new ConnectionClass();
                List<string> listResult = new List<string>();
                List<ScaleMeasurement> lstscalemeasurementToInsert = new List<ScaleMeasurement>();
                List<ScaleMeasurement> listCheckDuplicate = new List<ScaleMeasurement>();
                // Gathers the medication refs of every reading actually inserted, so that they can
                // be written in one MedicationRepository call after the loop. Refs of readings
                // skipped as duplicates, or of readings whose insert returned 0, are never added.
                List<MeasurementMedicationRef> lstMeasurementMedicationRefToInsert = new List<MeasurementMedicationRef>();

                // Every item is checked against the stored rows of the first item's patient only,
                // so a batch is expected to hold one patient's readings. An empty list makes
                // FirstOrDefault return null, and reading PatientId then throws, which the catch
                // turns into a return of 0. A null result from the lookup also throws at the Where
                // below. The callee replaces oConnectionClass with its own new instance, and the
                // rest of this method uses that instance.
                listCheckDuplicate = GetAllScaleMeasurementByPatientId(lstscaleMeasurement.FirstOrDefault().PatientId);

                foreach (var measurement in lstscaleMeasurement)
                {
                    // A reading counts as already stored when all of these match: the day of
                    // MeasurementDate, the exact MeasurementTime, both weights and ActivityGrade.
                    // Body fat and the other measures play no part, unlike in the SQL checks of
                    // the manual insert and update paths. For example, a stored 72.4 kg reading at
                    // 07:15 with ActivityGrade 2 blocks an incoming one with the same values even
                    // if its WaterPct differs. Only stored rows are compared, so two identical
                    // items inside the same batch both pass.
                    ScaleMeasurement existingMeasurement = listCheckDuplicate.Where(measures => measures.MeasurementDate.Date == measurement.MeasurementDate.Date && measures.MeasurementTime == measurement.MeasurementTime && measures.WeightKg == measurement.WeightKg && measures.WeightPound == measurement.WeightPound && measures.ActivityGrade == measurement.ActivityGrade).FirstOrDefault();

                    // Only readings with no stored match go forward. Skipped readings leave
                    // recordInserted unchanged, so the return value counts new rows only.
                    if (existingMeasurement == null)
                    {
                        lstscalemeasurementToInsert.Add(measurement);
                    }
                }
                // Each new reading gets its own INSERT, immediately followed by the id lookup and
                // ref collection. This order lets the lookup run while the row just written is the
                // latest one.
                foreach (ScaleMeasurement measurement in lstscalemeasurementToInsert)
                {
                    StringBuilder strQuery = new StringBuilder();


                    #region getting InsertStatement
                    // The 28 columns named here must stay in the same order as the values appended
                    // below. Each Append adds one value with its trailing comma, and the last one
                    // closes the list.
                    strQuery.Append("Insert Into ScaleMeasurement(PatientId,MeasurementDate,MeasurementTime,WeightKg,WeightPound,BodyFatPct,BodyFatPctUpper,BodyFatPctLower,");
                    strQuery.Append("WaterPct,MusclePct,MusclePctUpper,MusclePctLower,BoneMassKg,BoneMassPound,BMI,BMRKCal,AMRKCal,ActivityGrade,WaistCircumferenceCm,HipCircumferenceCm,WHR,Comment,");
                    strQuery.Append("IncludeInGraph,StressLevel,IsAddedManually,IsUpdatedManually,DeviceId,CreatedDate) ");
                    strQuery.Append("values( ");

                    // PatientId, BMRKCal, AMRKCal, ActivityGrade, StressLevel and DeviceId are
                    // appended unquoted through their default string conversion. Dates and
                    // decimals are appended as quoted text in
                    // GeneralDeclaration.UserMachineCultureInfo.
                    strQuery.Append(measurement.PatientId + ", ");
                    strQuery.Append("'" + measurement.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                    // DateTime.MinValue is the in-memory marker for a reading without a time, and
                    // it is written as Null. The readers below turn a Null MeasurementTime back
                    // into DateTime.MinValue, so the marker survives a round trip.
                    if (measurement.MeasurementTime.Equals(DateTime.MinValue))
                        strQuery.Append("Null, ");
                    else
                        strQuery.Append("'" + measurement.MeasurementTime.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                    // WeightKg and WeightPound are read through .Value without a check, so both
                    // must be set. A missing weight throws InvalidOperationException, and the
                    // catch abandons this reading and every reading after it.
                    strQuery.Append("'" + measurement.WeightKg.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    strQuery.Append("'" + measurement.WeightPound.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    // Each optional measure becomes either the bare word Null or a quoted value,
                    // both followed by a comma. For example, a BodyFatPct of 18.5 under a culture
                    // with a period as decimal separator becomes '18.5', and an unset one becomes
                    // Null.
                    strQuery.Append((measurement.BodyFatPct == null ? string.Format("Null,") : "'" + measurement.BodyFatPct.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                    strQuery.Append((measurement.BodyFatPctUpper == null ? string.Format("Null,") : "'" + measurement.BodyFatPctUpper.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                    strQuery.Append((measurement.BodyFatPctLower == null ? string.Format("Null,") : "'" + measurement.BodyFatPctLower.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                    strQuery.Append((measurement.WaterPct == null ? string.Format("Null,") : "'" + measurement.WaterPct.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                    strQuery.Append((measurement.MusclePct == null ? string.Format("Null,") : "'" + measurement.MusclePct.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                    strQuery.Append((measurement.MusclePctUpper == null ? string.Format("Null,") : "'" + measurement.MusclePctUpper.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                    strQuery.Append((measurement.MusclePctLower == null ? string.Format("Null,") : "'" + measurement.MusclePctLower.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                    strQuery.Append((measurement.BoneMassKg == null ? string.Format("Null,") : "'" + measurement.BoneMassKg.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                    strQuery.Append((measurement.BoneMassPound == null ? string.Format("Null,") : "'" + measurement.BoneMassPound.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                    strQuery.Append((measurement.BMI == null ? string.Format("Null,") : "'" + measurement.BMI.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                    strQuery.Append(measurement.BMRKCal + ",");
                    strQuery.Append(measurement.AMRKCal + ",");
                    strQuery.Append(measurement.ActivityGrade + ",");
                    strQuery.Append((measurement.WaistCircumferenceCm == null ? string.Format("Null,") : "'" + measurement.WaistCircumferenceCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                    strQuery.Append((measurement.HipCircumferenceCm == null ? string.Format("Null,") : "'" + measurement.HipCircumferenceCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                    strQuery.Append((measurement.WHR == null ? string.Format("Null,") : "'" + measurement.WHR.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                    // The comment goes through HelperMethods.ConvertToString before its single
                    // quotes are doubled. A comment such as it's is then written as it''s, which
                    // keeps the apostrophe inside the literal instead of ending it.
                    strQuery.Append("'" + HelperMethods.ConvertToString(measurement.Comment).Replace("'", "''") + "', ");
                    // The four flags concatenate as the words True or False through bool.ToString.
                    strQuery.Append(measurement.IncludeInGraph + ", ");
                    strQuery.Append(measurement.StressLevel + ", ");
                    strQuery.Append(measurement.IsAddedManually + ", ");
                    strQuery.Append(measurement.IsUpdatedManually + ",");
                    strQuery.Append(measurement.DeviceId + ",  ");
                    // CreatedDate is the local clock at the moment the statement is built, not a
                    // value taken from the reading.
                    strQuery.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "') ");
                    #endregion

                    // The ExecuteNonQuery result is added to the total whatever its value. Only a
                    // non-zero result leads on to the id lookup and ref collection.
                    int result = oConnectionClass.ExecuteNonQuery(strQuery.ToString());
                    recordInserted += result;
                    if (result != 0)
                    {
                        // The new row's id is taken as the highest ScaleMeasurementID in the whole
                        // table, with no patient filter. It is read right after this insert on the
                        // same ConnectionClass instance.
                        string selectQuery = "select max(ScaleMeasurementID) as result from ScaleMeasurement";
                        DataTable dtresult = new DataTable();
                        // The aggregate comes back as a single row with a result column.
                        // FirstOrDefault gives 0 if no row is returned.
                        dtresult = oConnectionClass.ExecuteQuery(selectQuery).Tables[0];
                        //get identity of scalemeasurement
                        int insertedScaleMeasurementId = dtresult.AsEnumerable().Select(data => data.Field<int>("result")).FirstOrDefault();
                        // Readings whose MeasurementMedicationRefToInsert is null or empty add
                        // nothing. Otherwise each ref gets the new id in ScaleMeasurementId before
                        // it is queued, so the ref objects supplied by the caller are changed in
                        // place.
                        if (measurement.MeasurementMedicationRefToInsert != null && measurement.MeasurementMedicationRefToInsert.Count > 0)
                        {
                            foreach (MeasurementMedicationRef measureMedRef in measurement.MeasurementMedicationRefToInsert)
                            {
                                measureMedRef.ScaleMeasurementId = insertedScaleMeasurementId;

                                lstMeasurementMedicationRefToInsert.Add(measureMedRef);
                            }
                        }

                    }
                    strQuery.Clear();
                }
                // The collected refs are written once, after all readings are processed, and the
                // call is made even when the list is empty. If an exception stops the loop, this
                // call is skipped, and no refs are written for the readings inserted before the
                // failure.
                MedicationRepository medicationRepository = new MedicationRepository();
                medicationRepository.InsertMeasurementMedicationRef(lstMeasurementMedicationRefToInsert);
                return recordInserted;
            }
            catch (Exception ex)
            {
                // Exceptions from any step are logged and swallowed here, including those from the
                // duplicate lookup or from the medication insert.
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return recordInserted;
            }
        }


        /// <summary>
        /// Inserts one hand-entered reading and reports the outcome as text. It returns "Duplicate
        /// record found." when a matching live row exists, the ExecuteNonQuery result as a string
        /// when the insert runs, or "Error occurred." after any exception. The duplicate test runs
        /// in SQL, unlike the in-memory test of the batch insert.
        /// </summary>
        public string InsertManualScaleMeasurement(ScaleMeasurement scaleMeasurement)
        {
            int recordInserted = 0;

            try
            {
                oConnectionClass = new ConnectionClass();

                #region checkDuplicated

                // The test compares dates as yyyyMMdd text and times as hour:minute text on both
                // sides, so seconds are ignored. In the Format syntax used in this SQL, nn is the
                // minutes token, matching .NET's mm on the C# side.
                StringBuilder queryDuplicated = new StringBuilder();
                queryDuplicated.Append("Select * from ScaleMeasurement where ");
                queryDuplicated.Append(" PatientId = " + scaleMeasurement.PatientId + " And ");
                queryDuplicated.Append(" Format(MeasurementDate,'yyyyMMdd') = '" + scaleMeasurement.MeasurementDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And ");

                // A reading without a time (DateTime.MinValue) is compared as 00:00 here.
                queryDuplicated.Append(" Format(MeasurementTime,'hh:nn') = '" + scaleMeasurement.MeasurementTime.ToString("HH:mm", GeneralDeclaration.UserMachineCultureInfo) + "' And ");

                // Weights are rendered with GeneralDeclaration.englishCultureInfo and left
                // unquoted, so they are compared as numeric literals. The INSERT below quotes the
                // same values in the user's culture instead.
                queryDuplicated.Append(" WeightKg = " + scaleMeasurement.WeightKg.Value.ToString(GeneralDeclaration.englishCultureInfo) + " And ");

                queryDuplicated.Append(" WeightPound = " + scaleMeasurement.WeightPound.Value.ToString(GeneralDeclaration.englishCultureInfo) + " And ");

                // An unset BodyFatPct must match a stored null. Readings without body fat are
                // therefore duplicates only of other readings without it, and the remaining
                // optional measures are not compared at all.
                if (scaleMeasurement.BodyFatPct.HasValue)
                    queryDuplicated.Append(" BodyFatPct = " + scaleMeasurement.BodyFatPct.Value.ToString(GeneralDeclaration.englishCultureInfo) + " And ");
                else
                    queryDuplicated.Append(" BodyFatPct is null AND ");
                // Soft-deleted rows are excluded, so a reading that was deleted can be entered
                // again.
                queryDuplicated.Append(" IsDeleted = false ");
                DataSet ds = new DataSet();
                ds = oConnectionClass.ExecuteQuery(queryDuplicated.ToString());
                // A null DataSet counts as "no duplicate", and the insert goes ahead.
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    return "Duplicate record found.";
                }
                #endregion

                // The statement is built column for column like the one in InsertScaleMeasurement,
                // and the same formatting rules apply.
                StringBuilder strQuery = new StringBuilder();


                #region getting InsertStatement
                strQuery.Append("Insert Into ScaleMeasurement(PatientId,MeasurementDate,MeasurementTime,WeightKg,WeightPound,BodyFatPct,BodyFatPctUpper,BodyFatPctLower,");
                strQuery.Append("WaterPct,MusclePct,MusclePctUpper,MusclePctLower,BoneMassKg,BoneMassPound,BMI,BMRKCal,AMRKCal,ActivityGrade,WaistCircumferenceCm,HipCircumferenceCm,WHR,Comment,");
                strQuery.Append("IncludeInGraph,StressLevel,IsAddedManually,IsUpdatedManually,DeviceId,CreatedDate) ");
                strQuery.Append("values( ");

                strQuery.Append(scaleMeasurement.PatientId + ", ");
                strQuery.Append("'" + scaleMeasurement.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                if (scaleMeasurement.MeasurementTime.Equals(DateTime.MinValue))
                    strQuery.Append("Null, ");
                else
                    strQuery.Append("'" + scaleMeasurement.MeasurementTime.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + scaleMeasurement.WeightKg.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                strQuery.Append("'" + scaleMeasurement.WeightPound.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                strQuery.Append((scaleMeasurement.BodyFatPct == null ? string.Format("Null,") : "'" + scaleMeasurement.BodyFatPct.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                strQuery.Append((scaleMeasurement.BodyFatPctUpper == null ? string.Format("Null,") : "'" + scaleMeasurement.BodyFatPctUpper.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                strQuery.Append((scaleMeasurement.BodyFatPctLower == null ? string.Format("Null,") : "'" + scaleMeasurement.BodyFatPctLower.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                strQuery.Append((scaleMeasurement.WaterPct == null ? string.Format("Null,") : "'" + scaleMeasurement.WaterPct.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                strQuery.Append((scaleMeasurement.MusclePct == null ? string.Format("Null,") : "'" + scaleMeasurement.MusclePct.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                strQuery.Append((scaleMeasurement.MusclePctUpper == null ? string.Format("Null,") : "'" + scaleMeasurement.MusclePctUpper.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                strQuery.Append((scaleMeasurement.MusclePctLower == null ? string.Format("Null,") : "'" + scaleMeasurement.MusclePctLower.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                strQuery.Append((scaleMeasurement.BoneMassKg == null ? string.Format("Null,") : "'" + scaleMeasurement.BoneMassKg.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                strQuery.Append((scaleMeasurement.BoneMassPound == null ? string.Format("Null,") : "'" + scaleMeasurement.BoneMassPound.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                strQuery.Append((scaleMeasurement.BMI == null ? string.Format("Null,") : "'" + scaleMeasurement.BMI.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                strQuery.Append(scaleMeasurement.BMRKCal + ",");
                strQuery.Append(scaleMeasurement.AMRKCal + ",");
                strQuery.Append(scaleMeasurement.ActivityGrade + ",");
                strQuery.Append((scaleMeasurement.WaistCircumferenceCm == null ? string.Format("Null,") : "'" + scaleMeasurement.WaistCircumferenceCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                strQuery.Append((scaleMeasurement.HipCircumferenceCm == null ? string.Format("Null,") : "'" + scaleMeasurement.HipCircumferenceCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                strQuery.Append((scaleMeasurement.WHR == null ? string.Format("Null,") : "'" + scaleMeasurement.WHR.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',"));
                // Comment is used directly here rather than through HelperMethods.ConvertToString.
                // A null comment throws before anything is inserted, and the method returns "Error
                // occurred.".
                strQuery.Append("'" + scaleMeasurement.Comment.Replace("'", "''") + "', ");
                strQuery.Append(scaleMeasurement.IncludeInGraph + ", ");
                strQuery.Append(scaleMeasurement.StressLevel + ", ");
                strQuery.Append(scaleMeasurement.IsAddedManually + ", ");
                strQuery.Append(scaleMeasurement.IsUpdatedManually + ",");
                strQuery.Append(scaleMeasurement.DeviceId + ",  ");
                strQuery.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "') ");
                #endregion

                // A result of 0 skips the id lookup and the medication refs, and "0" is returned.
                recordInserted = oConnectionClass.ExecuteNonQuery(strQuery.ToString());

                strQuery.Clear();

                if (recordInserted != 0)
                {
                    // This is the same id lookup as in the batch path: the table-wide maximum
                    // ScaleMeasurementID, read after this insert.
                    string selectQuery = "select max(ScaleMeasurementID) as result from ScaleMeasurement";
                    DataTable dtresult = new DataTable();
                    dtresult = oConnectionClass.ExecuteQuery(selectQuery).Tables[0];
                    //get identity of scalemeasurement
                    int insertedScaleMeasurementId = dtresult.AsEnumerable().Select(data => data.Field<int>("result")).FirstOrDefault();
                    // The ref list is enumerated without a null check, so it must be non-null. If
                    // it is null, the exception comes after the row is already stored, and the
                    // caller still receives "Error occurred.". An empty list leaves nothing to
                    // stamp and is passed on as is.
                    foreach (MeasurementMedicationRef measureMedRef in scaleMeasurement.MeasurementMedicationRefToInsert)
                        measureMedRef.ScaleMeasurementId = insertedScaleMeasurementId;
                    MedicationRepository medicationRepository = new MedicationRepository();
                    // The refs are passed with DeviceClassName.Scale and the new id.
                    medicationRepository.InsertSingleMeasurementMedicationRef(scaleMeasurement.MeasurementMedicationRefToInsert, DeviceClassName.Scale, insertedScaleMeasurementId);

                }

                // On success this is the affected-row count as text, for example "1". Callers tell
                // it apart from the two messages by comparing strings.
                return recordInserted.ToString();
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// Update scaleMeasurement Plan
        /// </summary>
        /// <param name="ScaleMeasurement">scaleMeasurement object</param>
        /// <returns>On success return Count of records effected in Table otherwise returns zero</returns>
        public int UpdateScaleMeasurement(ScaleMeasurement ScaleMeasurement)
        {
            try
            {
                // The duplicate test below mirrors the one in InsertManualScaleMeasurement. It
                // also leaves out the row being edited, through ScaleMeasurementID <>.
                oConnectionClass = new ConnectionClass();

                #region checkDuplicated

                StringBuilder queryDuplicated = new StringBuilder();
                queryDuplicated.Append("Select * from ScaleMeasurement where ");
                queryDuplicated.Append(" PatientId = " + ScaleMeasurement.PatientId + " And ");
                queryDuplicated.Append(" Format(MeasurementDate,'yyyyMMdd') = '" + ScaleMeasurement.MeasurementDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And ");

                queryDuplicated.Append(" Format(MeasurementTime,'hh:nn') = '" + ScaleMeasurement.MeasurementTime.ToString("HH:mm", GeneralDeclaration.UserMachineCultureInfo) + "' And ");

                queryDuplicated.Append(" WeightKg = " + ScaleMeasurement.WeightKg.Value.ToString(GeneralDeclaration.englishCultureInfo) + " And ");

                queryDuplicated.Append(" WeightPound = " + ScaleMeasurement.WeightPound.Value.ToString(GeneralDeclaration.englishCultureInfo) + " And ");

                if (ScaleMeasurement.BodyFatPct.HasValue)
                    queryDuplicated.Append(" BodyFatPct = " + ScaleMeasurement.BodyFatPct.Value.ToString(GeneralDeclaration.englishCultureInfo) + " And ");
                else
                    queryDuplicated.Append(" BodyFatPct is null AND ");

                // Excluding the edited row's own id lets a reading be saved unchanged without
                // clashing with itself. Any other live row of the patient with the same day,
                // hour:minute, weights and body fat blocks the update.
                queryDuplicated.Append(" ScaleMeasurementID <> " + ScaleMeasurement.ScaleMeasurementID + " And ");
                queryDuplicated.Append(" IsDeleted = false ");
                DataSet ds = new DataSet();
                ds = oConnectionClass.ExecuteQuery(queryDuplicated.ToString());
                // A duplicate returns 0, the same value a failed or empty update returns, so the
                // result alone does not tell the two cases apart.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return 0;
                }
                #endregion
                
                StringBuilder strQuery = new StringBuilder();
                // PatientId and CreatedDate are not touched. Every measure is overwritten from the
                // object, so an optional measure left unset in the object becomes Null rather than
                // keeping its stored value.
                strQuery.Append("Update ScaleMeasurement set ");
                strQuery.Append(" MeasurementDate ='" + ScaleMeasurement.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                if (ScaleMeasurement.MeasurementTime.Equals(DateTime.MinValue))
                    strQuery.Append("MeasurementTime = Null, ");
                else
                    strQuery.Append(" MeasurementTime ='" + ScaleMeasurement.MeasurementTime.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" WeightKg ='" + ScaleMeasurement.WeightKg.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" WeightPound ='" + ScaleMeasurement.WeightPound.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                // Each optional measure is written either as Null, or as a quoted value followed
                // by a comma and a space. The two branches differ only in spacing.
                strQuery.Append(" BodyFatPct = " + ((ScaleMeasurement.BodyFatPct == null ? string.Format("Null,") : "'" + ScaleMeasurement.BodyFatPct.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" BodyFatPctUpper = " + ((ScaleMeasurement.BodyFatPctUpper == null ? string.Format("Null,") : "'" + ScaleMeasurement.BodyFatPctUpper.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" BodyFatPctLower = " + ((ScaleMeasurement.BodyFatPctLower == null ? string.Format("Null,") : "'" + ScaleMeasurement.BodyFatPctLower.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" WaterPct = " + ((ScaleMeasurement.WaterPct == null ? string.Format("Null,") : "'" + ScaleMeasurement.WaterPct.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" MusclePct = " + ((ScaleMeasurement.MusclePct == null ? string.Format("Null,") : "'" + ScaleMeasurement.MusclePct.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" MusclePctUpper = " + ((ScaleMeasurement.MusclePctUpper == null ? string.Format("Null,") : "'" + ScaleMeasurement.MusclePctUpper.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" MusclePctLower = " + ((ScaleMeasurement.MusclePctLower == null ? string.Format("Null,") : "'" + ScaleMeasurement.MusclePctLower.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" BoneMassKg = " + ((ScaleMeasurement.BoneMassKg == null ? string.Format("Null,") : "'" + ScaleMeasurement.BoneMassKg.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" BoneMassPound = " + ((ScaleMeasurement.BoneMassPound == null ? string.Format("Null,") : "'" + ScaleMeasurement.BoneMassPound.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" BMI = " + ((ScaleMeasurement.BMI == null ? string.Format("Null,") : "'" + ScaleMeasurement.BMI.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" BMRKCal=" + ScaleMeasurement.BMRKCal + ",");
                strQuery.Append(" AMRKCal=" + ScaleMeasurement.AMRKCal + ",");
                strQuery.Append(" ActivityGrade=" + ScaleMeasurement.ActivityGrade + ",");
                strQuery.Append(" WaistCircumferenceCm = " + ((ScaleMeasurement.WaistCircumferenceCm == null ? string.Format("Null,") : "'" + ScaleMeasurement.WaistCircumferenceCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" HipCircumferenceCm = " + ((ScaleMeasurement.HipCircumferenceCm == null ? string.Format("Null,") : "'" + ScaleMeasurement.HipCircumferenceCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" WHR =  " + ((ScaleMeasurement.WHR == null ? string.Format("Null,") : "'" + ScaleMeasurement.WHR.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                // Replace is called on Comment directly, so the comment must be non-null. A null
                // comment throws, is logged, and yields 0.
                strQuery.Append(" Comment = '" + ScaleMeasurement.Comment.Replace("'", "''") + "', ");
                strQuery.Append(" IncludeInGraph=" + ScaleMeasurement.IncludeInGraph + ",");
                strQuery.Append(" StressLevel=" + ScaleMeasurement.StressLevel + ",");
                strQuery.Append(" IsAddedManually=" + ScaleMeasurement.IsAddedManually + ",");
                strQuery.Append(" IsUpdatedManually=" + ScaleMeasurement.IsUpdatedManually + ",");
                strQuery.Append(" DeviceId=" + ScaleMeasurement.DeviceId + ",");
                strQuery.Append(" UpdatedDate='" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                // Revision is stored exactly as the caller set it. Nothing here increments it or
                // compares it with the stored value.
                strQuery.Append(" Revision=" + (ScaleMeasurement.Revision));
                // The IsDeleted = false guard means an update of a soft-deleted reading affects no
                // rows and returns 0.
                strQuery.Append(" where ScaleMeasurementID = " + ScaleMeasurement.ScaleMeasurementID + " And IsDeleted = false");
                int result = oConnectionClass.ExecuteNonQuery(strQuery.ToString());
                return result;



            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }



        /// <summary>
        /// Runs the same duplicate test and UPDATE as UpdateScaleMeasurement but reports the
        /// outcome as text. It returns "Duplicate record found.", the affected-row count as a
        /// string, or "Error occurred." after an exception.
        /// </summary>
        public string UpdateManualScaleMeasurement(ScaleMeasurement ScaleMeasurement)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                #region checkDuplicated

                StringBuilder queryDuplicated = new StringBuilder();
                queryDuplicated.Append("Select * from ScaleMeasurement where ");
                queryDuplicated.Append(" PatientId = " + ScaleMeasurement.PatientId + " And ");
                queryDuplicated.Append(" Format(MeasurementDate,'yyyyMMdd') = '" + ScaleMeasurement.MeasurementDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And ");

                queryDuplicated.Append(" Format(MeasurementTime,'hh:nn') = '" + ScaleMeasurement.MeasurementTime.ToString("HH:mm", GeneralDeclaration.UserMachineCultureInfo) + "' And ");

                queryDuplicated.Append(" WeightKg = " + ScaleMeasurement.WeightKg.Value.ToString(GeneralDeclaration.englishCultureInfo) + " And ");

                queryDuplicated.Append(" WeightPound = " + ScaleMeasurement.WeightPound.Value.ToString(GeneralDeclaration.englishCultureInfo) + " And ");

                if (ScaleMeasurement.BodyFatPct.HasValue)
                    queryDuplicated.Append(" BodyFatPct = " + ScaleMeasurement.BodyFatPct.Value.ToString(GeneralDeclaration.englishCultureInfo) + " And ");
                else
                    queryDuplicated.Append(" BodyFatPct is null AND ");

                // The row's own id is excluded, so an unchanged save passes while a clash with any
                // other live reading of the patient is still reported.
                queryDuplicated.Append(" ScaleMeasurementID <> " + ScaleMeasurement.ScaleMeasurementID + " And ");
                queryDuplicated.Append(" IsDeleted = false ");
                DataSet ds = new DataSet();
                ds = oConnectionClass.ExecuteQuery(queryDuplicated.ToString());
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return "Duplicate record found.";
                }
                #endregion

                StringBuilder strQuery = new StringBuilder();
                strQuery.Append("Update ScaleMeasurement set ");
                strQuery.Append(" MeasurementDate ='" + ScaleMeasurement.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                if (ScaleMeasurement.MeasurementTime.Equals(DateTime.MinValue))
                    strQuery.Append("MeasurementTime = Null, ");
                else
                    strQuery.Append(" MeasurementTime ='" + ScaleMeasurement.MeasurementTime.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" WeightKg ='" + ScaleMeasurement.WeightKg.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" WeightPound ='" + ScaleMeasurement.WeightPound.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" BodyFatPct = " + ((ScaleMeasurement.BodyFatPct == null ? string.Format("Null,") : "'" + ScaleMeasurement.BodyFatPct.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" BodyFatPctUpper = " + ((ScaleMeasurement.BodyFatPctUpper == null ? string.Format("Null,") : "'" + ScaleMeasurement.BodyFatPctUpper.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" BodyFatPctLower = " + ((ScaleMeasurement.BodyFatPctLower == null ? string.Format("Null,") : "'" + ScaleMeasurement.BodyFatPctLower.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" WaterPct = " + ((ScaleMeasurement.WaterPct == null ? string.Format("Null,") : "'" + ScaleMeasurement.WaterPct.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" MusclePct = " + ((ScaleMeasurement.MusclePct == null ? string.Format("Null,") : "'" + ScaleMeasurement.MusclePct.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" MusclePctUpper = " + ((ScaleMeasurement.MusclePctUpper == null ? string.Format("Null,") : "'" + ScaleMeasurement.MusclePctUpper.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" MusclePctLower = " + ((ScaleMeasurement.MusclePctLower == null ? string.Format("Null,") : "'" + ScaleMeasurement.MusclePctLower.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" BoneMassKg = " + ((ScaleMeasurement.BoneMassKg == null ? string.Format("Null,") : "'" + ScaleMeasurement.BoneMassKg.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" BoneMassPound = " + ((ScaleMeasurement.BoneMassPound == null ? string.Format("Null,") : "'" + ScaleMeasurement.BoneMassPound.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" BMI = " + ((ScaleMeasurement.BMI == null ? string.Format("Null,") : "'" + ScaleMeasurement.BMI.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" BMRKCal=" + ScaleMeasurement.BMRKCal + ",");
                strQuery.Append(" AMRKCal=" + ScaleMeasurement.AMRKCal + ",");
                strQuery.Append(" ActivityGrade=" + ScaleMeasurement.ActivityGrade + ",");
                strQuery.Append(" WaistCircumferenceCm = " + ((ScaleMeasurement.WaistCircumferenceCm == null ? string.Format("Null,") : "'" + ScaleMeasurement.WaistCircumferenceCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" HipCircumferenceCm = " + ((ScaleMeasurement.HipCircumferenceCm == null ? string.Format("Null,") : "'" + ScaleMeasurement.HipCircumferenceCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" WHR =  " + ((ScaleMeasurement.WHR == null ? string.Format("Null,") : "'" + ScaleMeasurement.WHR.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ")));
                strQuery.Append(" Comment = '" + ScaleMeasurement.Comment.Replace("'", "''") + "', ");
                strQuery.Append(" IncludeInGraph=" + ScaleMeasurement.IncludeInGraph + ",");
                strQuery.Append(" StressLevel=" + ScaleMeasurement.StressLevel + ",");
                strQuery.Append(" IsAddedManually=" + ScaleMeasurement.IsAddedManually + ",");
                strQuery.Append(" IsUpdatedManually=" + ScaleMeasurement.IsUpdatedManually + ",");
                strQuery.Append(" DeviceId=" + ScaleMeasurement.DeviceId + ",");
                strQuery.Append(" UpdatedDate='" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                strQuery.Append(" Revision=" + (ScaleMeasurement.Revision));
                strQuery.Append(" where ScaleMeasurementID = " + ScaleMeasurement.ScaleMeasurementID + " And IsDeleted = false");

                int result = oConnectionClass.ExecuteNonQuery(strQuery.ToString());
                
                // A result of "0" is what an unknown or soft-deleted ScaleMeasurementID produces,
                // because the WHERE clause then matches nothing.
                return result.ToString();
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// Delete scaleMeasurement Plan
        /// </summary>
        /// <param name="scaleMeasurementID">Id of  ScaleMeasurement</param>
        /// <returns>On success return Count of records effected in Table otherwise returns zero</returns>
        public int DeleteScaleMeasurement(int scaleMeasurementID)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder strQuery = new StringBuilder();
                // The row stays in the table with IsDeleted set and a DeletedDate stamp, which
                // hides it from every reader in this class. The WHERE clause has no IsDeleted
                // filter, so deleting an already deleted row succeeds again and moves DeletedDate
                // forward. Unlike DeleteScaleMeasurementList, this method leaves the reading's
                // medication refs in place.
                strQuery.Append("Update ScaleMeasurement set ");
                strQuery.Append("IsDeleted = true, ");
                strQuery.Append("DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' ");
                strQuery.Append("where ScaleMeasurementID = " + scaleMeasurementID);

                // The ExecuteNonQuery result is returned directly. An id with no row gives
                // whatever that call reports for zero matches.
                return oConnectionClass.ExecuteNonQuery(strQuery.ToString());
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }
        /// <summary>
        /// Delete scaleMeasurement List
        /// </summary>
        /// <param name="lstScaleMeasurementID">Id of  ScaleMeasurementList</param>
        /// <returns>On success return Count of records effected in Table otherwise returns zero</returns>
        public int DeleteScaleMeasurementList(List<int> lstScaleMeasurementID)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                int recordDeleted = 0;
                int count = 0;
                string ScaleMeasurementID=string.Empty ;
                // Builds a comma-separated id list. The first id is written alone and count
                // becomes 1, and each later id follows a comma, so [4, 7, 9] becomes 4,7,9. count
                // never goes above 1; it only records that the first id has been written.
                foreach (int id in lstScaleMeasurementID)
                {
                    if (count == 0)
                    {
                        ScaleMeasurementID = id.ToString();
                        count++;
                    }
                    else
                        ScaleMeasurementID = ScaleMeasurementID + "," + id;
                }
                StringBuilder strQuery = new StringBuilder();
                strQuery.Append("Update ScaleMeasurement set ");
                strQuery.Append("IsDeleted = true, ");
                strQuery.Append("DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' ");
                // All ids go into one IN clause, so one statement soft-deletes every listed
                // reading. An empty list produces IN(), and if the database rejects that, the
                // exception is logged and 0 is returned.
                strQuery.Append("where ScaleMeasurementID IN(" + ScaleMeasurementID + ")");
                recordDeleted = oConnectionClass.ExecuteNonQuery(strQuery.ToString());
                // The ref cleanup runs whatever the UPDATE returned, including 0, and receives the
                // ids exactly as passed in.
                MedicationRepository medicationRepository = new MedicationRepository();
                // The refs are removed under DeviceClassName.Scale, matching how
                // InsertManualScaleMeasurement stores them.
                medicationRepository.DeleteMultipleMeasurementMedicationRef(lstScaleMeasurementID, DeviceClassName.Scale);
                return recordDeleted;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }

        /// <summary>
        /// Gets All Scale Measurements that are not deleted
        /// </summary>
        /// <returns>On success return list of Scale Measurement object otherwise returns NULL</returns>
        public List<ScaleMeasurement> GetAllScaleMeasurement()
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // Returns the live readings of all patients, in no particular order. An empty
                // table gives an empty list; only an exception gives null.
                string strQuery = "select * from ScaleMeasurement where  IsDeleted = false";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                // Field<int> and Field<bool> throw on a Null column, so the id, count and flag
                // columns must be filled in every row. A Null MeasurementTime becomes
                // DateTime.MinValue, the marker the writers turn back into Null.
                // GeneralMethods.GetCommentWithMedication is called once per row, with that row's
                // id and comment.
                List<ScaleMeasurement> lstScaleMeasurement = dt.AsEnumerable().Select(data => new ScaleMeasurement
                {
                    ScaleMeasurementID = data.Field<int>("ScaleMeasurementID"),
                    PatientId = data.Field<int>("PatientId"),
                    MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                    MeasurementTime = (data.Field<DateTime?>("MeasurementTime")).HasValue == true ? data.Field<DateTime>("MeasurementTime") : DateTime.MinValue,
                    WeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightKg")),
                    WeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightPound")),
                    BodyFatPct = data.Field<decimal?>("BodyFatPct"),
                    BodyFatPctUpper = data.Field<decimal?>("BodyFatPctUpper"),
                    BodyFatPctLower = data.Field<decimal?>("BodyFatPctLower"),
                    WaterPct = data.Field<decimal?>("WaterPct"),
                    MusclePct = data.Field<decimal?>("MusclePct"),
                    MusclePctUpper = data.Field<decimal?>("MusclePctUpper"),
                    MusclePctLower = data.Field<decimal?>("MusclePctLower"),
                    BoneMassKg = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BoneMassKg")),
                    BoneMassPound = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BoneMassPound")),
                    BMI = data.Field<decimal?>("BMI"),
                    BMRKCal = data.Field<int>("BMRKCal"),
                    AMRKCal = data.Field<int>("AMRKCal"),
                    ActivityGrade = data.Field<int>("ActivityGrade"),
                    WaistCircumferenceCm = data.Field<decimal?>("WaistCircumferenceCm"),
                    HipCircumferenceCm = data.Field<decimal?>("HipCircumferenceCm"),
                    WHR = data.Field<decimal?>("WHR"),
                    Comment = data.Field<string>("Comment"),
                    IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                    StressLevel = data.Field<int>("StressLevel"),
                    IsAddedManually = data.Field<bool>("IsAddedManually"),
                    IsUpdatedManually = data.Field<bool>("IsUpdatedManually"),
                    DeviceId = data.Field<int>("DeviceId"),
                    CommentWithMedication = GeneralMethods.GetCommentWithMedication(data.Field<int>("ScaleMeasurementID"), data.Field<string>("Comment")),
                }).ToList();

                return lstScaleMeasurement;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }
        /// <summary>
        /// Gets All  Scale Measurement based on  PatientId PatientId Plan (Return all who are are Deleted(0) and IsDeleted(0))
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <returns>On success return list of Scale Measurement object otherwise returns NULL</returns>
        public List<ScaleMeasurement> GetAllScaleMeasurementByPatientId(int patientId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // This is the duplicate source for InsertScaleMeasurement. Unlike
                // GetAllScaleMeasurement, it passes every measure except MusclePct through
                // HelperMethods.ConvertToDecimal, and it leaves CommentWithMedication unset.
                string strQuery = "select * from ScaleMeasurement where PatientId = " + patientId + "  and IsDeleted = false";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                // There is no ORDER BY, so rows come in whatever order the query returns. No rows
                // give an empty list.
                List<ScaleMeasurement> lstScaleMeasurement = dt.AsEnumerable().Select(data => new ScaleMeasurement
                {
                    ScaleMeasurementID = data.Field<int>("ScaleMeasurementID"),
                    PatientId = data.Field<int>("PatientId"),
                    MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                    MeasurementTime = (data.Field<DateTime?>("MeasurementTime")).HasValue == true ? data.Field<DateTime>("MeasurementTime") : DateTime.MinValue,
                    WeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightKg")),
                    WeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightPound")),
                    BodyFatPct = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BodyFatPct")),
                    BodyFatPctUpper = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BodyFatPctUpper")),
                    BodyFatPctLower = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BodyFatPctLower")),
                    WaterPct = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WaterPct")),
                    MusclePct = data.Field<decimal?>("MusclePct"),
                    MusclePctUpper = HelperMethods.ConvertToDecimal(data.Field<decimal?>("MusclePctUpper")),
                    MusclePctLower = HelperMethods.ConvertToDecimal(data.Field<decimal?>("MusclePctLower")),
                    BoneMassKg = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BoneMassKg")),
                    BoneMassPound = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BoneMassPound")),
                    BMI = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BMI")),
                    BMRKCal = data.Field<int>("BMRKCal"),
                    AMRKCal = data.Field<int>("AMRKCal"),
                    ActivityGrade = data.Field<int>("ActivityGrade"),
                    WaistCircumferenceCm = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WaistCircumferenceCm")),
                    HipCircumferenceCm = HelperMethods.ConvertToDecimal(data.Field<decimal?>("HipCircumferenceCm")),
                    WHR = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WHR")),
                    Comment = data.Field<string>("Comment"),
                    IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                    StressLevel = data.Field<int>("StressLevel"),
                    IsAddedManually = data.Field<bool>("IsAddedManually"),
                    IsUpdatedManually = data.Field<bool>("IsUpdatedManually"),
                    DeviceId = data.Field<int>("DeviceId"),
                }).ToList();

                return lstScaleMeasurement;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Gets  Scale Measurements based on PatientId PatientId with dateRange Plan (Return all who are are Deleted(0) and IsDeleted(0))
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <param name="startDate">Start Measurement Date</param>
        /// <param name="endDate">End Measurement Date</param>
        /// <returns>On success return list of Scale Measurement object otherwise returns NULL</returns>
        public List<ScaleMeasurement> GetScaleMeasurementsByPatientIdWithDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            try
            {
                // A local ConnectionClass runs this method's own query. The helper lookups further
                // down still reassign the shared field.
                ConnectionClass oConnectionClass = new ConnectionClass();
                string strDate = "";
                // A date equal to DateTime.MinValue, compared through its culture string, means
                // "not given". There are four cases. Neither date given means no date filter. Only
                // a start gives >= start, and only an end gives <= end. Both give an inclusive
                // BETWEEN. The yyyyMMdd text sorts in calendar order because the year comes first
                // and every part is zero-padded, so comparing the text compares the days.
                if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) != DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo) || endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) != DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                {
                    if (endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                        strDate = "Format(MeasurementDate,'yyyyMMdd') >= '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                    else if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                        strDate = "Format(MeasurementDate,'yyyyMMdd') <= '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                    else
                        strDate = "Format(MeasurementDate,'yyyyMMdd') between  '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                }
                else
                    strDate = "";

                // The connector is added only when a filter exists. The WHERE clause then reads
                // either PatientId = n And <date filter> And IsDeleted = false, or PatientId = n
                // And IsDeleted = false.
                if (!string.IsNullOrWhiteSpace(strDate))
                    strDate += " And ";

                // The SQL orders by day only. The in-memory sort below adds MeasurementTime as a
                // second key.
                string strQuery = "select * from ScaleMeasurement where PatientId = " + patientId + " And " + strDate + " IsDeleted = false order by MeasurementDate";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                // Readings of the same day are ordered by time, and under the default comparer for
                // DateTime? a Null time sorts before any set time. Waist, hip and WHR are not read
                // from this table here; they are filled only from WHR records in the loop below.
                // CheckAll starts false on every item.
                List<ScaleMeasurement> lstScaleMeasurement = dt.AsEnumerable().OrderBy(data => data.Field<DateTime>("MeasurementDate")).ThenBy(data => data.Field<DateTime?>("MeasurementTime")).Select(data => new ScaleMeasurement
                {
                    ScaleMeasurementID = data.Field<int>("ScaleMeasurementID"),
                    PatientId = data.Field<int>("PatientId"),
                    MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                    MeasurementTime = (data.Field<DateTime?>("MeasurementTime")).HasValue == true ? data.Field<DateTime>("MeasurementTime") : DateTime.MinValue,
                    WeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightKg")),
                    WeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightPound")),
                    BodyFatPct = data.Field<decimal?>("BodyFatPct"),
                    BodyFatPctUpper = data.Field<decimal?>("BodyFatPctUpper"),
                    BodyFatPctLower = data.Field<decimal?>("BodyFatPctLower"),
                    WaterPct = data.Field<decimal?>("WaterPct"),
                    MusclePct = data.Field<decimal?>("MusclePct"),
                    MusclePctUpper = data.Field<decimal?>("MusclePctUpper"),
                    MusclePctLower = data.Field<decimal?>("MusclePctLower"),
                    BoneMassKg = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BoneMassKg")),
                    BoneMassPound = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BoneMassPound")),
                    BMI = data.Field<decimal?>("BMI"),

                    BMRKCal = data.Field<int>("BMRKCal"),
                    AMRKCal = data.Field<int>("AMRKCal"),
                    ActivityGrade = data.Field<int>("ActivityGrade"),
                    Comment = data.Field<string>("Comment"),
                    IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                    StressLevel = data.Field<int>("StressLevel"),
                    IsAddedManually = data.Field<bool>("IsAddedManually"),
                    IsUpdatedManually = data.Field<bool>("IsUpdatedManually"),
                    DeviceId = data.Field<int>("DeviceId"),
                    CheckAll = false,
                    CommentWithMedication = GeneralMethods.GetCommentWithMedication(data.Field<int>("ScaleMeasurementID"), data.Field<string>("Comment")),
                }).ToList();
                // Target weights come from all of the patient's live targets, ordered by
                // TargetStartDate. WHR records are limited to the startDate and endDate passed in.
                // When endDate is DateTime.MinValue, the WHR lookup's upper bound is that minimum
                // day itself, so no WHR record is attached. When only startDate is the minimum,
                // every record up to endDate qualifies.
                List<UserTargetWeight> lstUserTargetWeight = GetUsertargetWeightByPatientId(patientId);
                List<UserWHRManagement> lstUserWHR = GetUserWHRByPatientIdAndDateRange(patientId, startDate, endDate);
                // If either helper returned null after its own failure, enumerating it throws, and
                // this method returns null from its catch.
                foreach (ScaleMeasurement scm in lstScaleMeasurement)
                {
                    // The first target in TargetStartDate order whose span contains the reading's
                    // MeasurementDate sets the reading's target weights, and the search stops
                    // there. Both ends of the span are inclusive, compared as full DateTime
                    // values. For example, with spans from the 1st to the 10th and from the 10th
                    // to the 20th, a reading on the 10th takes the first one. A reading outside
                    // every span keeps the target weights it already had.
                    foreach (UserTargetWeight lstTargetWeight in lstUserTargetWeight)
                    {
                        if (scm.MeasurementDate >= lstTargetWeight.TargetStartDate && scm.MeasurementDate <= lstTargetWeight.TargetDate)
                        {
                            scm.TargetWeightKg = lstTargetWeight.TargetWeightKg;
                            scm.TargetWeightPound = lstTargetWeight.TargetWeightPound;
                            break;
                        }
                    }
                    // Every WHR record whose MeasurementDate equals the reading's MeasurementDate
                    // exactly, time part included, overwrites the waist, hip and WHR fields. When
                    // several records share that value, the last one in query order wins.
                    foreach (UserWHRManagement userWHR in lstUserWHR)
                    {
                        if (scm.MeasurementDate == userWHR.MeasurementDate)
                        {
                            scm.HipCircumferenceCm = userWHR.HipCircumferenceCm;
                            scm.WaistCircumferenceCm = userWHR.WaistCircumferenceCm;
                            scm.HipCircumferenceInches = userWHR.HipCircumferenceInches;
                            scm.WaistCircumferenceInches = userWHR.WaistCircumferenceInches;
                            scm.WHR = userWHR.WHR;
                        }
                    }
                }
                    // The list is returned even when empty. Null comes back only after an
                    // exception.
                    return lstScaleMeasurement;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Gets Average Scale Measurements based on PatientId with dateRange Plan (Return all who are are Deleted(0) and IsDeleted(0))
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <param name="startDate">Start Measurement Date</param>
        /// <param name="endDate">End Measurement Date</param>
        /// <returns>On success return Average Scale Measurement object otherwise returns NULL</returns>
        public ScaleMeasurement GetAverageScaleMeasurementsByPatientIdWithDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            try
            {
                // The date filter follows the same four cases as
                // GetScaleMeasurementsByPatientIdWithDateRange, built from its own copy of the
                // code.
                ConnectionClass oConnectionClass = new ConnectionClass();
                string strDate = "";
                if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) != DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo) || endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) != DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                {
                    if (endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                        strDate = "Format(MeasurementDate,'yyyyMMdd') >= '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                    else if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                        strDate = "Format(MeasurementDate,'yyyyMMdd') <= '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                    else
                        strDate = "Format(MeasurementDate,'yyyyMMdd') between  '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                }
                else
                    strDate = "";

                if (!string.IsNullOrWhiteSpace(strDate))
                    strDate += " And ";

                // SQL AVG skips Null values, so each average covers only the readings where that
                // measure was recorded; for example, body fat values of 20, Null and 22 average to
                // 21. GROUP BY PatientId combined with the single-patient filter yields at most
                // one row. Upper and lower bounds, BMI and circumferences are not averaged.
                string strQuery = "select PatientId,avg(WeightKg) as WeightKgValue,avg(WeightPound) as WeightPoundValue,avg(BodyFatPct) as BodyFatPctValue,avg(WaterPct) as WaterPctValue,avg(MusclePct) as MusclePctValue,avg(BoneMassKg) as BoneMassKgValue,avg(BoneMassPound) as BoneMassPoundValue from ScaleMeasurement where PatientId = " + patientId + " And " + strDate + " IsDeleted = false  GROUP BY PatientId ";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                // No matching readings give no row, and FirstOrDefault then returns null, the same
                // value the catch returns. Only the seven averaged fields are set on the result.
                ScaleMeasurement scaleMeasurement = dt.AsEnumerable().Select(data => new ScaleMeasurement
                {
                    WeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightKgValue")),
                    WeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightPoundValue")),
                    BodyFatPct = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BodyFatPctValue")),
                    WaterPct = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WaterPctValue")),
                    MusclePct = HelperMethods.ConvertToDecimal(data.Field<decimal?>("MusclePctValue")),
                    BoneMassKg = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BoneMassKgValue")),
                    BoneMassPound = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BoneMassPoundValue")),
                }).FirstOrDefault();

                return scaleMeasurement;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Gets List of Scale Measurements Measurement Dates based on PatientId.
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="includeInGraph"></param>
        /// <returns>On success return list of Scale Measurement Measurement Date otherwise returns NULL</returns>
        public List<DateTime> GetAllScaleMeasurementDatesByPatientId(int patientId, bool includeInGraph)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                string strQuery = string.Empty;
                // With includeInGraph true, only readings flagged IncludeInGraph and dated today
                // or earlier count, compared by day on yyyyMMdd text. With false, every live
                // reading's date is returned, including future ones.
                if (includeInGraph)
                {
                    strQuery = "select Distinct MeasurementDate from ScaleMeasurement where PatientId = " + patientId + "  and IsDeleted = false and IncludeInGraph = true AND Format(MeasurementDate,'yyyyMMdd') <= '" + DateTime.Now.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'  order by MeasurementDate desc";
                }
                else
                {
                    strQuery = "select Distinct MeasurementDate from ScaleMeasurement where PatientId = " + patientId + "  and IsDeleted = false order by MeasurementDate desc";
                }

                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                // DISTINCT returns each MeasurementDate value once, newest first. A patient with
                // no readings gets an empty list.
                List<DateTime> lstScaleMeasurement = dt.AsEnumerable().Select(data => data.Field<DateTime>("MeasurementDate")).ToList();

                return lstScaleMeasurement;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Gets  Latest Scale Measurement based on PatientId PatientId  Plan (Return all who are are Deleted(0) and IsDeleted(0))
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <returns>On success return  Scale Measurement object otherwise returns NULL</returns>
        public ScaleMeasurement GetLastScaleMeasurementByPatientId(int patientId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // Picks the most recent reading not dated after today. The newest day comes first,
                // then the latest time, and the highest ScaleMeasurementID breaks ties between
                // readings with the same day and time.
                string strQuery = "select * from ScaleMeasurement where IsDeleted = false and PatientId = " + patientId + " AND Format(MeasurementDate,'yyyyMMdd') <= '" + DateTime.Now.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' order by MeasurementDate desc, MeasurementTime desc, ScaleMeasurementID desc";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                // Only the first row is mapped. No matching reading gives null, the same value as
                // a failure.
                ScaleMeasurement scaleMeasurement = dt.AsEnumerable().Select(data => new ScaleMeasurement
                {
                    ScaleMeasurementID = data.Field<int>("ScaleMeasurementID"),
                    PatientId = data.Field<int>("PatientId"),
                    MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                    MeasurementTime = (data.Field<DateTime?>("MeasurementTime")).HasValue == true ? data.Field<DateTime>("MeasurementTime") : DateTime.MinValue,
                    WeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightKg")),
                    WeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightPound")),
                    BodyFatPct = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BodyFatPct")),
                    BodyFatPctUpper = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BodyFatPctUpper")),
                    BodyFatPctLower = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BodyFatPctLower")),
                    WaterPct = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WaterPct")),
                    MusclePct = data.Field<decimal?>("MusclePct"),
                    MusclePctUpper = HelperMethods.ConvertToDecimal(data.Field<decimal?>("MusclePctUpper")),
                    MusclePctLower = HelperMethods.ConvertToDecimal(data.Field<decimal?>("MusclePctLower")),
                    BoneMassKg = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BoneMassKg")),
                    BoneMassPound = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BoneMassPound")),
                    BMI = HelperMethods.ConvertToDecimal(data.Field<decimal?>("BMI")),
                    BMRKCal = data.Field<int>("BMRKCal"),
                    AMRKCal = data.Field<int>("AMRKCal"),
                    ActivityGrade = data.Field<int>("ActivityGrade"),
                    WaistCircumferenceCm = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WaistCircumferenceCm")),
                    HipCircumferenceCm = HelperMethods.ConvertToDecimal(data.Field<decimal?>("HipCircumferenceCm")),
                    WHR = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WHR")),
                    Comment = data.Field<string>("Comment"),
                    IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                    StressLevel = data.Field<int>("StressLevel"),
                    IsAddedManually = data.Field<bool>("IsAddedManually"),
                    IsUpdatedManually = data.Field<bool>("IsUpdatedManually"),
                    DeviceId = data.Field<int>("DeviceId"),
                }).FirstOrDefault();
                // When a reading is found, WHR records from its day replace the circumference and
                // WHR values read from the scale table, and the last matching record wins. The
                // lookup runs from that day to the same day, and then the dates must also match
                // exactly.
                if (scaleMeasurement != null)
                {
                    List<UserWHRManagement> lstUserWHR = GetUserWHRByPatientIdAndDateRange(patientId, scaleMeasurement.MeasurementDate, scaleMeasurement.MeasurementDate);
                    foreach (UserWHRManagement userWHR in lstUserWHR)
                    {
                        if (scaleMeasurement.MeasurementDate == userWHR.MeasurementDate)
                        {
                            scaleMeasurement.HipCircumferenceCm = userWHR.HipCircumferenceCm;
                            scaleMeasurement.WaistCircumferenceCm = userWHR.WaistCircumferenceCm;
                            scaleMeasurement.HipCircumferenceInches = userWHR.HipCircumferenceInches;
                            scaleMeasurement.WaistCircumferenceInches = userWHR.WaistCircumferenceInches;
                            scaleMeasurement.WHR = userWHR.WHR;
                        }
                    }
                }

                return scaleMeasurement;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Gets  Latest Scale Measurement added based on PatientId PatientId  Plan (Return all who are are Deleted(0) and IsDeleted(0))
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <returns>On success return  Scale Measurement object otherwise returns NULL</returns>
        public ScaleMeasurement GetLastAddedScaleMeasurementByPatientId(int patientId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // Unlike GetLastScaleMeasurementByPatientId, this does not exclude future-dated
                // readings, and it sorts by measurement day, time and id rather than by
                // CreatedDate. Only the listed columns are read, so ScaleMeasurementID, PatientId,
                // comments, flags and circumferences stay at their defaults on the result.
                string strQuery = "select MeasurementDate,MeasurementTime,WeightKg,WeightPound,BodyFatPct,WaterPct,MusclePct,BoneMassKg,BoneMassPound,BMRKCal,AMRKCal,BMI,ActivityGrade from ScaleMeasurement where PatientId = " + patientId + " and IsDeleted = false Order By MeasurementDate desc, MeasurementTime desc, ScaleMeasurementID desc";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                // Measures are taken as read, as nullable values, without
                // HelperMethods.ConvertToDecimal. No rows give null.
                ScaleMeasurement scaleMeasurement = dt.AsEnumerable().Select(data => new ScaleMeasurement
                {
                    MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                    MeasurementTime = (data.Field<DateTime?>("MeasurementTime")).HasValue == true ? data.Field<DateTime>("MeasurementTime") : DateTime.MinValue,
                    WeightKg = data.Field<decimal?>("WeightKg"),
                    WeightPound = data.Field<decimal?>("WeightPound"),
                    BodyFatPct = data.Field<decimal?>("BodyFatPct"),
                    WaterPct = data.Field<decimal?>("WaterPct"),
                    MusclePct = data.Field<decimal?>("MusclePct"),
                    BoneMassKg = data.Field<decimal?>("BoneMassKg"),
                    BoneMassPound = data.Field<decimal?>("BoneMassPound"),
                    BMRKCal = data.Field<int>("BMRKCal"),
                    AMRKCal = data.Field<int>("AMRKCal"),
                    BMI = data.Field<decimal?>("BMI"),
                    ActivityGrade = data.Field<int>("ActivityGrade"),
                }).FirstOrDefault();

                return scaleMeasurement;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        #region  UsertargetWeight

        /// <summary>
        /// Insert UserTargetWeight Plan
        /// </summary>
        /// <param name="userTargetWeight">UserTargetWeight object</param>
        /// <returns> returns Target Weight with Insert result as 1 if insert successful,0 if not and -1 if Duplicate datarecord aalready exists))</returns>
        public UserTargetWeight InsertUserTargetWeight(UserTargetWeight userTargetWeight)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                #region checkDuplicated

                // A new target is refused when its span overlaps a live target of the same
                // patient. The five OR'd tests on yyyyMMdd text catch five cases. An existing span
                // strictly contains the new start, or strictly contains the new end. An existing
                // start, or an existing end, lies strictly inside the new span. Or the two spans
                // are identical. Shared endpoints alone are allowed: an existing target from the
                // 1st to the 10th does not block a new one from the 10th to the 20th, but it
                // blocks the 5th to the 15th through the first test, and the 1st to the 20th
                // through the fourth.
                StringBuilder queryDuplicated = new StringBuilder();
                queryDuplicated.Append("Select * from UserTargetWeight where ");
                queryDuplicated.Append(" PatientId = " + userTargetWeight.PatientId + " And ");

                queryDuplicated.Append("(( Format(TargetStartDate,'yyyyMMdd') < '" + userTargetWeight.TargetStartDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And ");
                queryDuplicated.Append(" Format(TargetDate,'yyyyMMdd') > '" + userTargetWeight.TargetStartDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' )Or ");

                queryDuplicated.Append("( Format(TargetStartDate,'yyyyMMdd') < '" + userTargetWeight.TargetDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And ");
                queryDuplicated.Append(" Format(TargetDate,'yyyyMMdd') > '" + userTargetWeight.TargetDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' )Or ");

                queryDuplicated.Append("( Format(TargetStartDate,'yyyyMMdd') > '" + userTargetWeight.TargetStartDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And ");
                queryDuplicated.Append(" Format(TargetStartDate,'yyyyMMdd') < '" + userTargetWeight.TargetDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' )Or ");

                queryDuplicated.Append("( Format(TargetDate,'yyyyMMdd') > '" + userTargetWeight.TargetStartDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And ");
                queryDuplicated.Append(" Format(TargetDate,'yyyyMMdd') < '" + userTargetWeight.TargetDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' )Or ");

                queryDuplicated.Append("( Format(TargetStartDate,'yyyyMMdd') = '" + userTargetWeight.TargetStartDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And ");
                // The outer parentheses close around all five span tests, so the PatientId and
                // IsDeleted conditions apply to every alternative. Without them, AND would bind
                // tighter than OR, and targets of other patients could match.
                queryDuplicated.Append(" Format(TargetDate,'yyyyMMdd') = '" + userTargetWeight.TargetDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' )) And ");

                queryDuplicated.Append("  IsDeleted = false ");
                DataSet ds = new DataSet();
                ds = oConnectionClass.ExecuteQuery(queryDuplicated.ToString());
                // On a clash, the method returns the first overlapping stored target with
                // InsertResult set to -1, not the input object, so the caller receives the
                // conflicting target's values. The input object is left unchanged.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // CurrentWeight is the kg column. Field<decimal> requires the weight columns
                    // of that row to be non-null.
                    UserTargetWeight duplicatedTargetWeight = ds.Tables[0].AsEnumerable().Select(data => new UserTargetWeight
                    {
                        TargetWeightId = data.Field<int>("TargetWeightId"),
                        PatientId = data.Field<int>("PatientId"),
                        TargetStartDate = data.Field<DateTime>("TargetStartDate"),
                        CurrentWeightKg = data.Field<decimal>("CurrentWeight"),
                        CurrentWeightPound = data.Field<decimal>("CurrentWeightPound"),
                        TargetDate = data.Field<DateTime>("TargetDate"),
                        TargetWeightKg = data.Field<decimal>("TargetWeightKg"),
                        TargetWeightPound = data.Field<decimal>("TargetWeightPound"),
                        Comment = data.Field<string>("Comment"),
                        Revision = data.Field<int>("Revision"),
                        CreatedDate = data.Field<DateTime>("CreatedDate"),
                        InsertResult = -1
                    }).FirstOrDefault();

                    return duplicatedTargetWeight;

                }
                #endregion
                StringBuilder strQuery = new StringBuilder();


                #region getting InsertStatement
                // Nine columns are filled one to one by the nine values below. CurrentWeightKg
                // goes into the column named CurrentWeight.
                strQuery.Append("Insert Into UserTargetWeight(PatientId,TargetStartDate,CurrentWeight,CurrentWeightPound,TargetDate,TargetWeightKg,TargetWeightPound,Comment,CreatedDate) ");
                strQuery.Append("values( ");

                strQuery.Append(userTargetWeight.PatientId + ", ");
                strQuery.Append("'" + userTargetWeight.TargetStartDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + userTargetWeight.CurrentWeightKg.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + userTargetWeight.CurrentWeightPound.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + userTargetWeight.TargetDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + userTargetWeight.TargetWeightKg.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + userTargetWeight.TargetWeightPound.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + HelperMethods.ConvertToString(userTargetWeight.Comment).Replace("'", "''") + "',");
                strQuery.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "') ");
                #endregion
                // InsertResult carries the ExecuteNonQuery result on the caller's own object,
                // which is then returned. On an exception it is set to 0 instead. The new
                // TargetWeightId is not read back.
                userTargetWeight.InsertResult = oConnectionClass.ExecuteNonQuery(strQuery.ToString());
                return userTargetWeight;
            }

            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                userTargetWeight.InsertResult = 0;
                return userTargetWeight;
            }
        }

        /// <summary>
        /// Update userTargetWeight Plan
        /// </summary>
        /// <param name="userTargetWeight">TargetWeight object</param>
        /// <returns>On success return Count of records effected in Table otherwise returns zero</returns>
        public int UpdateUserTargetWeight(UserTargetWeight userTargetWeight)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder strQuery = new StringBuilder();
                // Every editable field is overwritten, PatientId included. No overlap test is made
                // here; the span rules are checked only on insert.
                strQuery.Append("Update UserTargetWeight set ");
                strQuery.Append(" PatientId =" + userTargetWeight.PatientId + ", ");
                strQuery.Append(" TargetStartDate ='" + userTargetWeight.TargetStartDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" CurrentWeight ='" + userTargetWeight.CurrentWeightKg.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" CurrentWeightPound ='" + userTargetWeight.CurrentWeightPound.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" TargetDate ='" + userTargetWeight.TargetDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" TargetWeightKg ='" + userTargetWeight.TargetWeightKg.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" TargetWeightPound ='" + userTargetWeight.TargetWeightPound.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                // string.ToString(IFormatProvider) returns the string itself, so the culture
                // argument does not change the comment. A null Comment throws, and the method
                // returns 0.
                strQuery.Append(" Comment ='" + userTargetWeight.Comment.ToString(GeneralDeclaration.UserMachineCultureInfo).Replace("'", "''") + "', ");
                strQuery.Append(" UpdatedDate='" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                strQuery.Append(" Revision=" + (userTargetWeight.Revision));
                // A target that is already soft-deleted is not updated, and the result is 0.
                strQuery.Append(" where TargetWeightId = " + userTargetWeight.TargetWeightId + " and IsDeleted = false");
                return oConnectionClass.ExecuteNonQuery(strQuery.ToString());
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }

        /// <summary>
        /// Update userTargetWeight comment only
        /// </summary>
        /// <param name="userTargetWeight">TargetWeight object</param>
        /// <returns>On success return Count of records effected in Table otherwise returns zero</returns>
        public int UpdateUserTargetWeightComment(UserTargetWeight userTargetWeight)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder strQuery = new StringBuilder();
                // Only Comment, UpdatedDate and Revision change; the dates and weights stay as
                // stored. A null Comment throws and yields 0.
                strQuery.Append("Update UserTargetWeight set ");
                strQuery.Append(" Comment ='" + userTargetWeight.Comment.ToString(GeneralDeclaration.UserMachineCultureInfo).Replace("'", "''") + "', ");
                strQuery.Append(" UpdatedDate='" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                strQuery.Append(" Revision=" + (userTargetWeight.Revision));
                strQuery.Append(" where TargetWeightId = " + userTargetWeight.TargetWeightId + " and IsDeleted = false");
                return oConnectionClass.ExecuteNonQuery(strQuery.ToString());
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }

        /// <summary>
        /// Delete userTargetWeight Plan
        /// </summary>
        /// <param name="targetWeightId">Id of  UsertargetWeight</param>
        /// <returns>On success return Count of records effected in Table otherwise returns zero</returns>
        public int DeleteUsertargetWeight(int targetWeightId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder strQuery = new StringBuilder();
                // The target is hidden by setting IsDeleted with a fresh DeletedDate. There is no
                // IsDeleted guard, so repeating the call re-stamps the date.
                strQuery.Append("Update UserTargetWeight set ");
                strQuery.Append("IsDeleted = true, ");
                strQuery.Append("DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' ");
                strQuery.Append("where TargetWeightId = " + targetWeightId);

                return oConnectionClass.ExecuteNonQuery(strQuery.ToString());
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }
        /// <summary>
        /// Delete userTargetWeight List
        /// </summary>
        /// <param name="lstTargetWeightId">Id of  UsertargetWeightList</param>
        /// <returns>On success return Count of records effected in Table otherwise returns zero</returns>
        public int DeleteUsertargetWeightList(List<int> lstTargetWeightId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                int recordDeleted = 0;
                int count = 0;
                string TargetWeightId = string.Empty;
                // The ids are joined the same way as in DeleteScaleMeasurementList: [3, 5] becomes
                // 3,5 inside IN(...). An empty list leaves IN() in the statement.
                foreach (int id in lstTargetWeightId)
                {
                    if (count == 0)
                    {
                        TargetWeightId = id.ToString();
                        count++;
                    }
                    else
                        TargetWeightId = TargetWeightId + "," + id;
                }
                StringBuilder strQuery = new StringBuilder();
                strQuery.Append("Update UserTargetWeight set ");
                strQuery.Append("IsDeleted = true, ");
                strQuery.Append("DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' ");
                strQuery.Append("where TargetWeightId IN(" + TargetWeightId + ")");
                recordDeleted = oConnectionClass.ExecuteNonQuery(strQuery.ToString());

                return recordDeleted;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }
        /// <summary>
        /// Gets All  UserTargetWeight based on  PatientId PatientId Plan (Return all who are are Deleted(0) and IsDeleted(0))
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <returns>On success return list of UserTargetWeight object otherwise returns NULL</returns>
        public List<UserTargetWeight> GetUsertargetWeightByPatientId(int patientId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // There is no SQL ordering; the list is sorted by TargetStartDate in memory on
                // return. GetScaleMeasurementsByPatientIdWithDateRange relies on this order,
                // because the first matching span wins there.
                string strQuery = "select * from UserTargetWeight where PatientId = " + patientId + " and  IsDeleted = false";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                // Field<decimal> requires the four weight columns to be non-null in every live
                // target. A single Null throws, and the method returns null.
                List<UserTargetWeight> lstUserTargetWeight = dt.AsEnumerable().Select(data => new UserTargetWeight
                {
                    TargetWeightId = data.Field<int>("TargetWeightId"),
                    PatientId = data.Field<int>("PatientId"),
                    TargetStartDate = data.Field<DateTime>("TargetStartDate"),
                   CurrentWeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal>("CurrentWeight")),
                    CurrentWeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal>("CurrentWeightPound")),
                    TargetDate = data.Field<DateTime>("TargetDate"),
                    TargetWeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal>("TargetWeightKg")),
                    TargetWeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal>("TargetWeightPound")),
                    Comment = data.Field<string>("Comment"),
                    Revision = data.Field<int>("Revision"),
                    CreatedDate = data.Field<DateTime>("CreatedDate"),
                }).ToList();
                return lstUserTargetWeight.OrderBy(t => t.TargetStartDate).ToList();
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }


        /// <summary>
        /// Gets  UserTargetWeight based on  UserTargetWeightId   Plan (Return all who are are Deleted(0) and IsDeleted(0))
        /// </summary>
        /// <param name="targetWeightId">Target Weight Id</param>
        /// <returns>On success return UserTargetWeight object otherwise returns NULL</returns>
        public UserTargetWeight GetUsertargetWeightByTargetWeightId(int targetWeightId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // At most one target is returned. An unknown or soft-deleted id gives null.
                string strQuery = "select * from UserTargetWeight where TargetWeightId = " + targetWeightId + " and  IsDeleted = false";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                UserTargetWeight userTargetWeight = dt.AsEnumerable().Select(data => new UserTargetWeight
                {
                    TargetWeightId = data.Field<int>("TargetWeightId"),
                    PatientId = data.Field<int>("PatientId"),
                    TargetStartDate = data.Field<DateTime>("TargetStartDate"),
                    CurrentWeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal>("CurrentWeight")),
                    CurrentWeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal>("CurrentWeightPound")),

                    TargetDate = data.Field<DateTime>("TargetDate"),
                    TargetWeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal>("TargetWeightKg")),
                    TargetWeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal>("TargetWeightPound")),
                    Comment = data.Field<string>("Comment"),
                    Revision = data.Field<int>("Revision"),
                    CreatedDate = data.Field<DateTime>("CreatedDate"),
                }).FirstOrDefault();
                return userTargetWeight;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }
        /// <summary>
        /// Gets All  UserTargetWeight based on  PatientId PatientId Plan (Return all who are are Deleted(0) and IsDeleted(0))
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        ///  <param name="targetDate">Target Date</param>
        /// <returns>On success return list of UserTargetWeight object otherwise returns NULL</returns>
        public UserTargetWeight GetTargetWeightByDateandPatientId(int patientId, DateTime targetDate)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                
                // Matches targets that end on the given day, compared as yyyyMMdd text. If several
                // match, the first row the query returns is used, since no ORDER BY is given.
                string strQuery = "select * from UserTargetWeight where PatientId = " + patientId + " and  Format(TargetDate,'yyyyMMdd')  = '" + targetDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' and  IsDeleted = false  ";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                UserTargetWeight userTargetWeight = dt.AsEnumerable().Select(data => new UserTargetWeight
                {
                    TargetWeightId = data.Field<int>("TargetWeightId"),
                    PatientId = data.Field<int>("PatientId"),
                    TargetStartDate = data.Field<DateTime>("TargetStartDate"),
                   CurrentWeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal>("CurrentWeight")),
                    CurrentWeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal>("CurrentWeightPound")),
                    TargetDate = data.Field<DateTime>("TargetDate"),
                    TargetWeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal>("TargetWeightKg")),
                    TargetWeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal>("TargetWeightPound")),
                    Comment = data.Field<string>("Comment"),
                    Revision = data.Field<int>("Revision"),
                    CreatedDate = data.Field<DateTime>("CreatedDate"),
                }).FirstOrDefault();
                return userTargetWeight;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }
        /// <summary>
        /// Gets the target weight of the latest target ending before the given date and not before the start date (Return all who are are Deleted(0) and IsDeleted(0))
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <param name="targetDate">targetDate</param>
        /// <param name="startDate">startDate</param>
        /// <returns>On success return the target weight in kg otherwise returns 0</returns>
        public decimal GetPreviousTargetWeightByDateandPatientId(int patientId, DateTime targetDate, DateTime startDate)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // The subquery finds the latest TargetDate for the patient that falls on or after
                // startDate and strictly before targetDate, compared by day. The outer query then
                // reads TargetWeightKg from the patient's live row with that TargetDate.
                string strQuery = "SELECT TargetWeightKg FROM UserTargetWeight  WHERE PatientId = ? and IsDeleted = false and (TargetDate IN "+
 "(SELECT MAX(TargetDate) AS DT "+
           "FROM UserTargetWeight U "+
           "WHERE PatientId = " + patientId + " and "+
           " Format(TargetDate,'yyyyMMdd') < '" + targetDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' and "+

                   " Format(TargetDate,'yyyyMMdd')  >= '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' and  IsDeleted = false))";

                DataTable dt = new DataTable();
                // OleDb binds parameters by position, so the single ? in the outer WHERE clause
                // takes this value, and the name @patientId plays no part. The inner query embeds
                // patientId as text instead.
                dt = oConnectionClass.ExecuteQuery(strQuery, new System.Data.OleDb.OleDbParameter("@patientId", patientId)).Tables[0];
                // With no earlier target in the window there is no row, and the result is 0, the
                // same value as a failure. For example, with targets ending on the 5th and the
                // 12th and a startDate of the 1st, a targetDate of the 15th picks the 12th. A
                // targetDate of the 12th picks the 5th, because the upper comparison is strict.
                decimal result = dt.Rows.Count > 0 ? Convert.ToDecimal(dt.Rows[0]["TargetWeightKg"]) : 0;
                return result;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }
        /// <summary>
        /// Returns the targets whose TargetDate, by day, lies between startDate and endDate
        /// inclusive; the start of a target's span is not considered. Only dates, weights and the
        /// comment are filled, so ids and Revision stay at their defaults. The list is sorted by
        /// TargetDate, and a failure returns null.
        /// </summary>
        public List<UserTargetWeight> GetUsertargetWeightByPatientIdAndDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                string strQuery = "select * from UserTargetWeight where PatientId = " + patientId + " and Format(TargetDate,'yyyyMMdd') >= '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' and Format(TargetDate,'yyyyMMdd') <= '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' and  IsDeleted = false";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                List<UserTargetWeight> lstUserTargetWeight = dt.AsEnumerable().Select(data => new UserTargetWeight
                {
                    TargetStartDate = data.Field<DateTime>("TargetStartDate"),
                    TargetDate = data.Field<DateTime>("TargetDate"),
                    CurrentWeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal>("CurrentWeight")),
                    CurrentWeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal>("CurrentWeightPound")),
                    TargetWeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal>("TargetWeightKg")),
                    TargetWeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal>("TargetWeightPound")),
                    Comment = data.Field<string>("Comment"),
                }).ToList();
                return lstUserTargetWeight.OrderBy(t => t.TargetDate).ToList();
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }
        #endregion

        #region UserWHR

        /// <summary>
        /// Insert User WHR Plan
        /// </summary>
        /// <param name="userWHR">UserWHR object</param>
        /// <returns>On success return 1 if Inserted otherwise -1 if duplicate record or 0</returns>
        public int InsertUserWHR(UserWHRManagement userWHR)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                #region checkDuplicated

                // A WHR record counts as a duplicate when a live record of the same patient has
                // the same day and the same hour:minute. The measured values are not compared.
                StringBuilder queryDuplicated = new StringBuilder();
                queryDuplicated.Append("Select * from UserWHRManagement where ");
                queryDuplicated.Append(" PatientId = " + userWHR.PatientId + " And ");
                queryDuplicated.Append(" Format(MeasurementDate,'yyyyMMdd') = '" + userWHR.MeasurementDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And ");
                queryDuplicated.Append(" Format(MeasurementTime,'hh:nn') = '" + userWHR.MeasurementTime.ToString("HH:mm", GeneralDeclaration.UserMachineCultureInfo) + "' And ");
                queryDuplicated.Append(" IsDeleted = false ");
                DataSet ds = new DataSet();
                ds = oConnectionClass.ExecuteQuery(queryDuplicated.ToString());
                // A null DataSet counts as "no duplicate". A match returns -1, which is distinct
                // from the 0 returned after an exception.
                if(ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        return -1;
                    }
                }
                #endregion
                StringBuilder strQuery = new StringBuilder();
                // Columns and values are in the same order. MeasurementTime is written as the full
                // DateTime in the user's culture, date part included. The Inches properties go
                // into the columns named WaistCircumferenceInch and HipCircumferenceInch.
                strQuery.Append("Insert Into UserWHRManagement(MeasurementDate,MeasurementTime,WaistCircumferenceCm,HipCircumferenceCm,WaistCircumferenceInch,HipCircumferenceInch,WHR,PatientId,Comment,CreatedDate) ");
                strQuery.Append("values( ");

                strQuery.Append("'" + userWHR.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + userWHR.MeasurementTime.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + userWHR.WaistCircumferenceCm.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + userWHR.HipCircumferenceCm.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + userWHR.WaistCircumferenceInches.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + userWHR.HipCircumferenceInches.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + userWHR.WHR.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(userWHR.PatientId + ", ");
                strQuery.Append("'" + HelperMethods.ConvertToString(userWHR.Comment).Replace("'", "''") + "',");
                strQuery.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "') ");
                // Returns the ExecuteNonQuery result; the new UserWHRId is not read back.
                return oConnectionClass.ExecuteNonQuery(strQuery.ToString());
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }

        /// <summary>
        /// Update User WHR Plan
        /// </summary>
        /// <param name="userWHR">UserWHR object</param>
        /// <returns>On success return Count of records effected in Table otherwise returns zero</returns>
        public int UpdateUserWHR(UserWHRManagement userWHR)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder strQuery = new StringBuilder();
                // Every field is overwritten, PatientId and MeasurementTime included, with no
                // duplicate test. A null Comment throws, and the method returns 0.
                strQuery.Append("Update UserWHRManagement set ");
                strQuery.Append(" PatientId = " + userWHR.PatientId + ", ");
                strQuery.Append(" MeasurementDate = '" + userWHR.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" MeasurementTime ='" + userWHR.MeasurementTime.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" WaistCircumferenceCm = '" + userWHR.WaistCircumferenceCm.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" HipCircumferenceCm = '" + userWHR.HipCircumferenceCm.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" WaistCircumferenceInch = '" + userWHR.WaistCircumferenceInches.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" HipCircumferenceInch = '" + userWHR.HipCircumferenceInches.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" WHR = '" + userWHR.WHR.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append(" Comment = '" + userWHR.Comment.ToString(GeneralDeclaration.UserMachineCultureInfo).Replace("'", "''") + "', ");
                strQuery.Append(" UpdatedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                strQuery.Append(" Revision = " + (userWHR.Revision));
                // Only a live record with this UserWHRId is updated; otherwise the result is 0.
                strQuery.Append(" where UserWHRId = " + userWHR.UserWHRId + " and IsDeleted = false");
                return oConnectionClass.ExecuteNonQuery(strQuery.ToString());
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }
        /// <summary>
        /// Delete User WHR Plan
        /// </summary>
        /// <param name="userWHRId">Id of UserWHR</param>
        /// <returns>On success return Count of records effected in Table otherwise returns zero</returns>
        public int DeleteUserWHR(int userWHRId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder strQuery = new StringBuilder();
                // The record is hidden by setting IsDeleted and DeletedDate. There is no IsDeleted
                // guard, so a repeated call re-stamps DeletedDate.
                strQuery.Append("Update UserWHRManagement set ");
                strQuery.Append("IsDeleted = true, ");
                strQuery.Append("DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' ");
                strQuery.Append("where UserWHRId = " + userWHRId);

                return oConnectionClass.ExecuteNonQuery(strQuery.ToString());
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }
        /// <summary>
        /// Delete User WHR List
        /// </summary>
        /// <param name="lstWHRId">Id of  UserWHRList</param>
        /// <returns>On success return Count of records effected in Table otherwise returns zero</returns>
        public int DeleteUserWHRList(List<int> lstWHRId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                int recordDeleted = 0;
                int count = 0;
                string UserWHRId = string.Empty;
                // The ids are joined as in the other list deletes, so [2, 8] becomes 2,8 inside
                // IN(...).
                foreach (int id in lstWHRId)
                {
                    if (count == 0)
                    {
                        UserWHRId = id.ToString();
                        count++;
                    }
                    else
                        UserWHRId = UserWHRId + "," + id;
                }
                StringBuilder strQuery = new StringBuilder();
                strQuery.Append("Update UserWHRManagement set ");
                strQuery.Append("IsDeleted = true, ");
                strQuery.Append("DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' ");
                strQuery.Append("where UserWHRId IN(" + UserWHRId + ")");
                recordDeleted = oConnectionClass.ExecuteNonQuery(strQuery.ToString());

                return recordDeleted;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }
        /// <summary>
        /// Gets All User WHR based on  PatientId PatientId Plan (Return all who are are Deleted(0) and IsDeleted(0))
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <returns>On success return list of User WHR object otherwise returns NULL</returns>
        public List<UserWHRManagement> GetUserWHRByPatientId(int patientId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // TimeValue reduces MeasurementTime to its time of day. It is selected under the
                // same name, listed before the columns that * brings in.
                string strQuery = "select TimeValue(MeasurementTime) as MeasurementTime,* from UserWHRManagement where PatientId = " + patientId + " and  IsDeleted = false";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                // Field<decimal>, Field<int> and Field<DateTime> need every mapped column to be
                // non-null. One Null in any live row throws, and the whole call returns null. Rows
                // come in query order.
                List<UserWHRManagement> lstUserWHR = dt.AsEnumerable().Select(data => new UserWHRManagement
                {
                    UserWHRId = data.Field<int>("UserWHRId"),
                    MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                    MeasurementTime = data.Field<DateTime>("MeasurementTime"),
                    WaistCircumferenceCm = data.Field<decimal>("WaistCircumferenceCm"),
                    HipCircumferenceCm = data.Field<decimal>("HipCircumferenceCm"),
                    WaistCircumferenceInches = data.Field<decimal>("WaistCircumferenceInch"),
                    HipCircumferenceInches = data.Field<decimal>("HipCircumferenceInch"),
                    WHR = data.Field<decimal>("WHR"),
                    PatientId = data.Field<int>("PatientId"),
                    Comment = data.Field<string>("Comment"),
                    Revision = data.Field<int>("Revision"),
                    CreatedDate = data.Field<DateTime>("CreatedDate"),
                }).ToList();
                return lstUserWHR;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Gets  User WHR based on  UserWHRId   Plan (Return all who are are Deleted(0) and IsDeleted(0))
        /// </summary>
        /// <param name="userWHRId">WHR Id</param>
        /// <returns>On success return UserWHR object otherwise returns NULL</returns>
        public UserWHRManagement GetUserWHRByWHRId(int userWHRId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // Reads one live record by id. An unknown or soft-deleted id gives null.
                string strQuery = "select TimeValue(MeasurementTime) as MeasurementTime,* from UserWHRManagement where UserWHRId = " + userWHRId + " and  IsDeleted = false";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                UserWHRManagement userWHR = dt.AsEnumerable().Select(data => new UserWHRManagement
                {
                    UserWHRId = data.Field<int>("UserWHRId"),
                    PatientId = data.Field<int>("PatientId"),
                    MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                    MeasurementTime = data.Field<DateTime>("MeasurementTime"),
                    WaistCircumferenceCm = data.Field<decimal>("WaistCircumferenceCm"),
                    HipCircumferenceCm = data.Field<decimal>("HipCircumferenceCm"),
                    WaistCircumferenceInches = data.Field<decimal>("WaistCircumferenceInch"),
                    HipCircumferenceInches = data.Field<decimal>("HipCircumferenceInch"),
                    WHR = data.Field<decimal>("WHR"),
                    Comment = data.Field<string>("Comment"),
                    Revision = data.Field<int>("Revision"),
                    CreatedDate = data.Field<DateTime>("CreatedDate"),
                }).FirstOrDefault();
                return userWHR;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }


        /// <summary>
        /// Gets User WHR based on  PatientId and Measurement Date (Return all who are are Deleted(0) and IsDeleted(0))
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <param name="measurementDate">Measurement Date</param>
        /// <returns>On success return UserWHR object otherwise returns NULL</returns>
        public UserWHRManagement GetUserWHRByDateandPatientId(int patientId, DateTime measurementDate)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // Looks up the patient's record for one day, compared as yyyyMMdd text. If there
                // are several, the first returned row is used, since no ORDER BY is given.
                string strQuery = "select TimeValue(MeasurementTime) as MeasurementTime,* from UserWHRManagement where PatientId = " + patientId + " and  Format(MeasurementDate,'yyyyMMdd')  = '" + measurementDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' and  IsDeleted = false  ";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                UserWHRManagement userWHR = dt.AsEnumerable().Select(data => new UserWHRManagement
                {
                    UserWHRId = data.Field<int>("UserWHRId"),
                    PatientId = data.Field<int>("PatientId"),
                    MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                    MeasurementTime = data.Field<DateTime>("MeasurementTime"),
                    WaistCircumferenceCm = data.Field<decimal>("WaistCircumferenceCm"),
                    HipCircumferenceCm = data.Field<decimal>("HipCircumferenceCm"),
                    WaistCircumferenceInches = data.Field<decimal>("WaistCircumferenceInch"),
                    HipCircumferenceInches = data.Field<decimal>("HipCircumferenceInch"),
                    WHR = data.Field<decimal>("WHR"),
                    Comment = data.Field<string>("Comment"),
                    Revision = data.Field<int>("Revision"),
                    CreatedDate = data.Field<DateTime>("CreatedDate"),
                }).FirstOrDefault();
                return userWHR;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Gets Getuserwhr By patient Id And DateRange
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <param name="startDate">startDate</param>
        /// <param name="endDate">endDate</param>
        /// <returns>On success return list of User WHR object otherwise returns NULL</returns>
        public List<UserWHRManagement> GetUserWHRByPatientIdAndDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // Both bounds are inclusive and compared by day on yyyyMMdd text. The mapped
                // objects carry only dates, measurements and the comment, which covers what the
                // two scale readers copy when they overlay WHR values. Ids, PatientId and Revision
                // stay at their defaults.
                string strQuery = "select TimeValue(MeasurementTime) as MeasurementTime,* from UserWHRManagement where PatientId = " + patientId + " and Format(MeasurementDate,'yyyyMMdd') >= '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' and Format(MeasurementDate,'yyyyMMdd') <= '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' and  IsDeleted = false";
               DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(strQuery).Tables[0];

                List<UserWHRManagement> lstUserWHR = dt.AsEnumerable().Select(data => new UserWHRManagement
                {
                    MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                    MeasurementTime = data.Field<DateTime>("MeasurementTime"),
                    WaistCircumferenceCm = data.Field<decimal>("WaistCircumferenceCm"),
                    HipCircumferenceCm = data.Field<decimal>("HipCircumferenceCm"),
                    WaistCircumferenceInches = data.Field<decimal>("WaistCircumferenceInch"),
                    HipCircumferenceInches = data.Field<decimal>("HipCircumferenceInch"),
                    WHR = data.Field<decimal>("WHR"),
                    Comment = data.Field<string>("Comment"),
                }).ToList();
                return lstUserWHR;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Stores the profile values received from a scale device as one ScaleDeviceProfileInfo
        /// row. It returns the ExecuteNonQuery result as text, or "Error occurred." after an
        /// exception.
        /// </summary>
        public string InsertUserDetailsFromDevice(UserDetailsFromDevice userDetails)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder strQuery = new StringBuilder();


                #region getting InsertStatement
                strQuery.Append("Insert Into ScaleDeviceProfileInfo(PatientID, HeightCm, DOB, Gender, ActivityLevel, TargetWeight, CreatedDate) ");
                strQuery.Append("values( ");

                // UserID is appended unquoted as the PatientID value. Height, Gender,
                // ActivityLevel and TargetWeight are quoted text passed through EscapeQuotes,
                // whatever their types.
                strQuery.Append(userDetails.UserID + ", ");
                strQuery.Append("'" + EscapeQuotes(userDetails.Height) + "',");
                // Birthday is read through .Value, so it must be set. A missing birthday throws,
                // and nothing is inserted.
                strQuery.Append("'" + userDetails.Birthday.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                strQuery.Append("'" + EscapeQuotes(userDetails.Gender) + "',");
                strQuery.Append("'" + EscapeQuotes(userDetails.ActivityLevel) + "',");
                strQuery.Append("'" + EscapeQuotes(userDetails.TargetWeight) + "',");
                strQuery.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "') ");
                #endregion
                int result = oConnectionClass.ExecuteNonQuery(strQuery.ToString());
                return result.ToString();
                
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string and any other value into its default
        /// text. Each single quote is then doubled, so it's becomes it''s inside the SQL literal.
        /// </summary>
        private static string EscapeQuotes(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
