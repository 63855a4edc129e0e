/*
 * Reads and writes blood-pressure rows of the Measurements table. Each method creates its own
 * ConnectionClass, builds SQL by string concatenation with values formatted in
 * GeneralDeclaration.UserMachineCultureInfo, runs it, and maps result rows onto Measurements
 * objects. Deletes are soft: they set IsDeleted and DeletedDate, and reads and updates skip rows
 * already deleted. Inserts and the checked update first look for a live row with the same patient,
 * readings, date and time. After an insert, the table's highest MeasurementId is taken as the new
 * id and passed with the medication links to MedicationRepository. Every method catches and logs
 * exceptions and returns a count, null or a message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Data
{
    /// <summary>
    /// Holds no fields, so every call stands alone with its own ConnectionClass. Methods may call
    /// each other, as InsertMeasurements does with SelectMeasurementsByPatientId, and they hand
    /// medication links to MedicationRepository.
    /// </summary>
    public class MeasurementsRepository
    {
        /// <summary>
        /// Insert Measurements.
        /// </summary>
        /// <returns>Count.</returns>
        public int InsertMeasurements(List<Measurements> measurements)
        {
            // Running total of rows the database reports as inserted. It is returned on success
            // and also from the catch block, so a failure partway through still reports the rows
            // written before it.
            int insertCount = 0;
            var oConnectionClass = new ConnectionClass();
            StringBuilder sqlQuery = new StringBuilder();
            
            try
            {
                // The whole batch is treated as belonging to the patient of the first element, and
                // only that patient's stored rows are loaded for the duplicate check. An empty
                // list makes FirstOrDefault return null and the PatientId access throws, so the
                // catch logs it and 0 comes back. A null list ends the same way.
                var patientId = measurements.FirstOrDefault().PatientId;

                var measurementsByPatientId = new List<Measurements>();
                // Loads the patient's live measurements once, before any insert, so the comparison
                // below sees only what was stored before this call. Readings repeated within the
                // incoming batch are not compared with each other. If this returns null after its
                // own logged error, the Where below throws and the method returns 0.
                measurementsByPatientId = SelectMeasurementsByPatientId(patientId);

                var multipleRecords = new List<Measurements>();
                // Collects medication links from every inserted record so they can be written in
                // one call after the loop.
                var medications = new List<MeasurementMedicationRef>();

                foreach (var measurement in measurements)
                {
                    // A stored row counts as the same reading when its calendar date, exact time
                    // of day including seconds, systolic, diastolic and pulse all match. Comment,
                    // device and flags are ignored. Example: a stored 120/80/70 at 08:05:00 blocks
                    // an incoming 120/80/70 at 08:05:00 on that day but not one at 08:05:30. A
                    // null date or time on either side throws at .Value and sends the whole call
                    // to the catch block.
                    var compareWithMeasurements = measurementsByPatientId.Where(measures => measures.MeasurementDate.Value.Date == measurement.MeasurementDate.Value.Date && measures.MeasurementTime.Value.TimeOfDay == measurement.MeasurementTime.Value.TimeOfDay
                                                                && measures.Systolic == measurement.Systolic && measures.Diastolic == measurement.Diastolic && measures.Pulse == measurement.Pulse).FirstOrDefault();
                    if (compareWithMeasurements == null)
                    {
                        // Only readings with no stored match go on to be inserted. Matched ones
                        // are dropped silently and do not count toward the returned total.
                        multipleRecords.Add(measurement);
                    }
                }

                // Each surviving reading gets its own INSERT and round trip, so the new id can be
                // read back right after that row is written.
                foreach (var measurement in multipleRecords)
                {
                    // The column order here must match the order in which values are appended
                    // below, sixteen columns in all.
                    sqlQuery.Append("Insert Into Measurements (PatientId,Systolic,Diastolic,Pulse,HeartRhythmDisorder,RestingIndicator,MeasurementDate,MeasurementTime,Comment,IncludeInGraph,StressLevel,IsAddedManually,IsUpdatedManually,DeviceId,DeviceClassDurationSettingId,CreatedDate) values(");
                    sqlQuery.Append(measurement.PatientId + ",");
                    // Systolic, diastolic and pulse are required here. .Value throws on null,
                    // which abandons the rest of the batch through the catch block.
                    sqlQuery.Append(measurement.Systolic.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ",");
                    sqlQuery.Append(measurement.Diastolic.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ",");
                    sqlQuery.Append(measurement.Pulse.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ",");
                    // Unset nullable flags are written as the SQL keyword NULL. When set, string
                    // concatenation renders the bool as True or False.
                    if (measurement.HeartRhythmDisturbance != null)
                        sqlQuery.Append(measurement.HeartRhythmDisturbance + ",");
                    else
                        sqlQuery.Append("NULL,");
                    if (measurement.RestIndicator != null)
                        sqlQuery.Append(measurement.RestIndicator + ",");
                    else
                        sqlQuery.Append("NULL,");
                    // Date and time are written as quoted text in the user's machine culture,
                    // using its default full date-and-time rendering, so how they are stored
                    // depends on the database reading that culture's format.
                    sqlQuery.Append("'" + measurement.MeasurementDate.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sqlQuery.Append("'" + measurement.MeasurementTime.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    // A null comment becomes an empty string rather than NULL. Otherwise each
                    // single quote is doubled so the text stays inside its SQL literal, e.g. it's
                    // becomes 'it''s'.
                    if (measurement.Comment == null)
                        sqlQuery.Append("'',");
                    else
                        sqlQuery.Append("'" + Convert.ToString(measurement.Comment).Replace("'", "''") + "',");
                    sqlQuery.Append(measurement.IncludeInGraph + ",");
                    // A missing stress level is stored as 5 on this batch path. The manual insert
                    // writes whatever StressLevel holds.
                    if (measurement.StressLevel == null)
                        sqlQuery.Append("5,");
                    else
                        sqlQuery.Append(measurement.StressLevel + ",");
                    sqlQuery.Append(measurement.IsAddedManually + ",");
                    sqlQuery.Append(measurement.IsUpdatedManually + ",");
                    // A missing device id is stored as 0, not NULL.
                    if (measurement.DeviceId == null)
                        sqlQuery.Append("0,");
                    else
                        sqlQuery.Append(measurement.DeviceId + ",");
                    sqlQuery.Append(measurement.DeviceClassDurationSettingId + ",");
                    // CreatedDate is the local clock at the time the statement is built, not a
                    // time carried by the record.
                    sqlQuery.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "')");

                    // The return of ExecuteNonQuery is treated as the affected-row count. Zero
                    // means nothing was written, and the medication step for this record is
                    // skipped.
                    var result = oConnectionClass.ExecuteNonQuery(sqlQuery.ToString());
                    insertCount = insertCount + result;

                    if (result != 0)
                    {
                        // Takes the highest MeasurementId in the whole table as the id of the row
                        // just inserted. This depends on no other insert landing between the two
                        // statements and on ids growing with each insert.
                        string lastBPMeasurementId = "select max(MeasurementId) as result from Measurements";
                        var dtLastInsertedBP = new DataTable();
                        dtLastInsertedBP = oConnectionClass.ExecuteQuery(lastBPMeasurementId).Tables[0];

                        // Reads the single aggregate row as an int. FirstOrDefault yields 0 if the
                        // result set is empty.
                        int lastInsertedMeasurementId = dtLastInsertedBP.AsEnumerable().Select(data => data.Field<int>("result")).FirstOrDefault();
                        // Medication links are stamped with the new id and only collected here.
                        // They are written after the loop, so if a later record throws, the links
                        // collected so far are not written.
                        if (measurement.MeasurementMedicationRefToInsert != null && measurement.MeasurementMedicationRefToInsert.Count > 0)
                        {
                            foreach (var measurementmedicationref in measurement.MeasurementMedicationRefToInsert)
                            {
                                measurementmedicationref.BPMeasurementId = lastInsertedMeasurementId;
                                medications.Add(measurementmedicationref);
                            }
                        }
                    }

                    // The builder is reused across iterations, so it must be cleared or the next
                    // INSERT would be appended to this one.
                    sqlQuery.Clear();
                }

                // All collected links go to MedicationRepository in one call, even when the list
                // is empty.
                MedicationRepository medicationRepository = new MedicationRepository();
                medicationRepository.InsertMeasurementMedicationRef(medications);

                return insertCount;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return insertCount;
            }
        }

        /// <summary>
        /// Insert a single measurement manually.
        /// </summary>
        /// <returns>Count.</returns>
        public string InsertMeasurementsManual(Measurements measurements, bool insertMedicine = false)
        {
            // Holds the affected-row count of the single INSERT and becomes the returned string.
            // Callers receive "1" on success, "0" if nothing was written, or one of the two fixed
            // messages.
            int insertCount = 0;
            var oConnectionClass = new ConnectionClass();
            StringBuilder sqlQuery = new StringBuilder();

            try
            {
                #region Check Duplicate
                string strDupCheckQry = "";
                DataTable dtCheckDuplicate = new DataTable();

                // Patient, systolic, diastolic and pulse must match exactly. The date is compared
                // as yyyyMMdd text and the time only to the minute: the C# side formats it as
                // 24-hour HH:mm and the database side formats the stored time with its hh:nn
                // pattern. Example: a stored reading at 08:05:40 and a new one at 08:05:10 with
                // equal values both give 08:05 and count as duplicates. Deleted rows are ignored.
                strDupCheckQry = "select * from Measurements where Patientid = " + measurements.PatientId + " And Systolic = " + measurements.Systolic.Value +
                                 " And Diastolic = " + measurements.Diastolic.Value + " And Pulse = " + measurements.Pulse.Value + " And Format(MeasurementDate,'yyyyMMdd') = '" + measurements.MeasurementDate.Value.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo)
                                 + "' And Format(MeasurementTime,'hh:nn') = '" + measurements.MeasurementTime.Value.ToString("HH:mm", GeneralDeclaration.UserMachineCultureInfo) + "' And Isdeleted = false";
                dtCheckDuplicate = oConnectionClass.ExecuteQuery(strDupCheckQry).Tables[0];
                // Any matching live row stops the insert before anything is written, and the fixed
                // duplicate message is returned.
                if (dtCheckDuplicate.Rows.Count > 0)
                {
                    return "Duplicate record found.";
                }

                #endregion

                
                // Builds the same sixteen-column INSERT as the batch path, with the same rules for
                // NULL flags, the empty comment, doubled quotes and DeviceId 0.
                sqlQuery.Append("Insert Into Measurements (PatientId,Systolic,Diastolic,Pulse,HeartRhythmDisorder,RestingIndicator,MeasurementDate,MeasurementTime,Comment,IncludeInGraph,StressLevel,IsAddedManually,IsUpdatedManually,DeviceId,DeviceClassDurationSettingId,CreatedDate) values(");
                sqlQuery.Append(measurements.PatientId + ",");
                sqlQuery.Append(measurements.Systolic.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ",");
                sqlQuery.Append(measurements.Diastolic.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ",");
                sqlQuery.Append(measurements.Pulse.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ",");
                if (measurements.HeartRhythmDisturbance != null)
                    sqlQuery.Append(measurements.HeartRhythmDisturbance + ",");
                else
                    sqlQuery.Append("NULL,");
                if (measurements.RestIndicator != null)
                    sqlQuery.Append(measurements.RestIndicator + ",");
                else
                    sqlQuery.Append("NULL,");
                sqlQuery.Append("'" + measurements.MeasurementDate.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sqlQuery.Append("'" + measurements.MeasurementTime.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                if (measurements.Comment == null)
                    sqlQuery.Append("'',");
                else
                    sqlQuery.Append("'" + Convert.ToString(measurements.Comment).Replace("'", "''") + "',");
                sqlQuery.Append(measurements.IncludeInGraph + ",");
                // Unlike the batch path, StressLevel is appended as it stands, with no default for
                // null.
                sqlQuery.Append(measurements.StressLevel + ",");
                sqlQuery.Append(measurements.IsAddedManually + ",");
                sqlQuery.Append(measurements.IsUpdatedManually + ",");
                if (measurements.DeviceId == null)
                    sqlQuery.Append("0,");
                else
                    sqlQuery.Append(measurements.DeviceId + ",");
                sqlQuery.Append(measurements.DeviceClassDurationSettingId + ",");
                sqlQuery.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "')");

                    // Only one statement runs here, so insertCount is either this single result or
                    // stays 0.
                    insertCount = insertCount + oConnectionClass.ExecuteNonQuery(sqlQuery.ToString());
                    sqlQuery.Clear();
                
                // The id lookup and the medication write happen only when the row was actually
                // inserted.
                if (insertCount != 0)
                {
                    string lastBPMeasurementId = "select max(MeasurementId) as result from Measurements";
                    var dtLastInsertedBP = new DataTable();
                    dtLastInsertedBP = oConnectionClass.ExecuteQuery(lastBPMeasurementId).Tables[0];

                    int lastInsertedMeasurementId = dtLastInsertedBP.AsEnumerable().Select(data => data.Field<int>("result")).FirstOrDefault();
                    // MeasurementMedicationRefToInsert is iterated without a null check, so
                    // callers must supply a list, possibly empty. A null list throws after the row
                    // already exists, and the method then returns the error message.
                    foreach (var measurementmedicationref in measurements.MeasurementMedicationRefToInsert)
                    {
                        measurementmedicationref.BPMeasurementId = lastInsertedMeasurementId;
                    }

                    MedicationRepository medicationRepository = new MedicationRepository();
                    // The single-record medication insert receives the BloodPressure device class
                    // and the new id explicitly, in addition to the id already stamped on each
                    // link.
                    medicationRepository.InsertSingleMeasurementMedicationRef(measurements.MeasurementMedicationRefToInsert, DeviceClassName.BloodPressure, lastInsertedMeasurementId);
                }
                int temp = insertCount;
                return temp.ToString();
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                // Any exception, including one raised after a successful INSERT, is reported with
                // this fixed text rather than a count.
                return "Error occurred.";
            }
        }

        /// <summary>
        /// Deletes all bp-measurements for the selected patient from database
        /// </summary>
        /// <returns>Result Count.</returns>
        public int DeleteAllMeasurements(int patientId)
        {
            try
            {
                var oConnectionClass = new ConnectionClass();
                // Soft delete: rows stay in the table with IsDeleted set and DeletedDate stamped
                // from the local clock. The IsDeleted = false filter touches only rows not yet
                // deleted, so the return is the number newly deleted and a second call returns 0.
                // Medication links are not changed here.
                string sqlCommand = "Update Measurements set IsDeleted = true, DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' where PatientId = " + patientId + " And IsDeleted = false";
                return oConnectionClass.ExecuteNonQuery(sqlCommand);
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                // A failure also returns 0, so callers cannot tell an error from a patient with no
                // live rows.
                return 0;
            }
        }

        

        /// <summary>
        /// Deletes bp-measurements by selected patientid and date range from database
        /// </summary>
        /// <returns>Result Count.</returns>
        public int DeleteMeasurementsByPatientIdWithDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            try
            {
                var oConnectionClass = new ConnectionClass();
                string addCondition;
                // DateTime.MinValue on either side means that bound is open. The check compares
                // culture-formatted strings, so a value counts as unset when it prints the same as
                // MinValue. With both bounds open, the patient's whole live history is marked, as
                // in DeleteAllMeasurements.
                if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo) && endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                {
                    addCondition = "";
                }
                else if (endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                {
                    // Only a start: rows dated on or after startDate. Both sides are fixed-width
                    // yyyyMMdd text, so string order equals calendar order and the time of day
                    // plays no part.
                    addCondition = "Format(MeasurementDate,'yyyyMMdd') >= '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                }
                else if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                {
                    // Only an end: rows dated on or before endDate, including that whole day.
                    addCondition = "Format(MeasurementDate,'yyyyMMdd') <= '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                }
                else
                {
                    // Both bounds give an inclusive day range. A start later than the end matches
                    // nothing.
                    addCondition = "Format(MeasurementDate,'yyyyMMdd') >= '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And Format(MeasurementDate,'yyyyMMdd') <= '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                }

                // The joiner is added only when a condition exists, so the WHERE clause stays
                // valid in both shapes: PatientId = n And cond And IsDeleted = false, or PatientId
                // = n And IsDeleted = false.
                if (!string.IsNullOrWhiteSpace(addCondition)) addCondition += " And ";
                // Same soft-delete update as DeleteAllMeasurements, limited to the day range. The
                // return is the count of rows newly marked.
                string sqlCommand = "Update Measurements set IsDeleted = true, DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' where PatientId = " + patientId + " And " + addCondition + "IsDeleted = false";
                return oConnectionClass.ExecuteNonQuery(sqlCommand);
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }

        /// <summary>
        /// Deletes selected bp-measurements
        /// </summary>
        /// <returns>Result Count.</returns>
        public int DeleteSelectedMeasurements(List<int> measurementsId)
        {
            try
            {
                var oConnectionClass = new ConnectionClass();

                int count = 0;
                int i = 0;
                // Unlike the other deletes, this statement has no IsDeleted filter. Ids already
                // deleted are matched again, counted, and given a new DeletedDate, and ids of any
                // patient are accepted.
                string sqlCommand = "Update Measurements set IsDeleted = true, DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' where MeasurementId IN(";

                string concatMeasurementsId = string.Empty;

                // Joins the ids into a comma list, with the i flag marking the first id so no
                // leading comma is written. Example: ids 4, 9, 12 produce IN(4,9,12). An empty
                // list leaves the text empty, so the statement ends in IN().
                foreach (int id in measurementsId)
                {
                    if (i == 0)
                    {
                        concatMeasurementsId = id.ToString();
                        i++;
                    }
                    else concatMeasurementsId = concatMeasurementsId + "," + id;
                }

                sqlCommand = sqlCommand + concatMeasurementsId + ")";
                // The measurement update runs first. If it throws, the medication links below are
                // not touched.
                count = oConnectionClass.ExecuteNonQuery(sqlCommand);

                MedicationRepository medicationRepository = new MedicationRepository();
                // Links for the same ids are removed through MedicationRepository under the
                // BloodPressure device class. That step does not change the returned count.
                medicationRepository.DeleteMultipleMeasurementMedicationRef(measurementsId, DeviceClassName.BloodPressure);

                return count;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }

        /// <summary>
        /// Updates selected bp-measurements
        /// </summary>
        /// <returns>Result Count.</returns>
        public int UpdateMeasurementById(Measurements oMeasurements)
        {
            try
            {
                var oConnectionClass = new ConnectionClass();
                StringBuilder sqlQuery = new StringBuilder();

                // Rewrites every editable column of one row from the object, so unset optional
                // values overwrite stored ones: a null comment becomes an empty string and null
                // flags become NULL. PatientId and CreatedDate are not in the SET list and stay as
                // stored.
                sqlQuery.Append("Update Measurements set Comment = ");
                if (oMeasurements.Comment == null)
                    sqlQuery.Append("'',");
                else
                    sqlQuery.Append("'" + Convert.ToString(oMeasurements.Comment).Replace("'", "''") + "',");
                sqlQuery.Append("Systolic = " + oMeasurements.Systolic + ",");
                sqlQuery.Append("Diastolic = " + oMeasurements.Diastolic + ",");
                sqlQuery.Append("Pulse = " + oMeasurements.Pulse + ",");
                if (oMeasurements.HeartRhythmDisturbance != null)
                    sqlQuery.Append("HeartRhythmDisorder = " + oMeasurements.HeartRhythmDisturbance + ",");
                else
                    sqlQuery.Append("HeartRhythmDisorder = NULL,");
                if (oMeasurements.RestIndicator != null)
                    sqlQuery.Append("RestingIndicator = " + oMeasurements.RestIndicator + ",");
                else
                    sqlQuery.Append("RestingIndicator = NULL,");
                sqlQuery.Append("MeasurementDate = '" + oMeasurements.MeasurementDate.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sqlQuery.Append("MeasurementTime = '" + oMeasurements.MeasurementTime.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sqlQuery.Append("IncludeInGraph = " + oMeasurements.IncludeInGraph + ",");
                // Revision is written exactly as supplied. This method does not increment it.
                sqlQuery.Append("Revision = " + oMeasurements.Revision + ",");
                // StressLevel must be set here, because .Value throws on null and the method then
                // returns 0. The insert paths accept a null.
                sqlQuery.Append("StressLevel = " + oMeasurements.StressLevel.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ",");
                sqlQuery.Append("IsAddedManually = " + oMeasurements.IsAddedManually + ",");
                sqlQuery.Append("IsUpdatedManually = " + oMeasurements.IsUpdatedManually + ",");
                if (oMeasurements.DeviceId == null)
                    sqlQuery.Append("DeviceId = 0,");
                else
                    sqlQuery.Append("DeviceId = " + oMeasurements.DeviceId + ",");
                sqlQuery.Append("DeviceClassDurationSettingId = " + oMeasurements.DeviceClassDurationSettingId + ",");
                // UpdatedDate comes from the caller and must be set. UpdateMeasurements stamps the
                // local clock instead.
                sqlQuery.Append("UpdatedDate = '" + oMeasurements.UpdatedDate.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "'");
                // Only live rows with this id are changed. The result is their count, and 0 when
                // the id is unknown, already deleted, or an error was logged.
                sqlQuery.Append(" where MeasurementID = " + oMeasurements.MeasurementID + " And IsDeleted = false");

                return oConnectionClass.ExecuteNonQuery(sqlQuery.ToString());
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }

        /// <summary>
        /// Updates selected bp-measurements after a duplicate check
        /// </summary>
        /// <returns>Result Count.</returns>
        public string UpdateMeasurements(Measurements oMeasurements)
        {
            try
            {
                var oConnectionClass = new ConnectionClass();
                StringBuilder sqlQuery = new StringBuilder();

                #region Check Duplicate
                string strDupCheckQry = "";
                DataTable dtCheckDuplicate = new DataTable();

                // Same minute-resolution duplicate test as InsertMeasurementsManual, but the row
                // being edited is excluded, so saving a record unchanged is not reported as its
                // own duplicate.
                strDupCheckQry = "select * from Measurements where MeasurementID <> " + oMeasurements.MeasurementID + " And Patientid = " + oMeasurements.PatientId + " And Systolic = " + oMeasurements.Systolic.Value +
                                 " And Diastolic = " + oMeasurements.Diastolic.Value + " And Pulse = " + oMeasurements.Pulse.Value + " And Format(MeasurementDate,'yyyyMMdd') = '" + oMeasurements.MeasurementDate.Value.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo)
                                 + "' And Format(MeasurementTime,'hh:nn') = '" + oMeasurements.MeasurementTime.Value.ToString("HH:mm",GeneralDeclaration.UserMachineCultureInfo) + "' And Isdeleted = false";
                dtCheckDuplicate = oConnectionClass.ExecuteQuery(strDupCheckQry).Tables[0];
                if (dtCheckDuplicate.Rows.Count > 0)
                {
                    // On a clash the message is returned and no update runs.
                    return "Duplicate record found.";
                }

                #endregion

                // From here the SET list matches UpdateMeasurementById column for column, except
                // for UpdatedDate.
                sqlQuery.Append("Update Measurements set Comment = ");
                if (oMeasurements.Comment == null)
                    sqlQuery.Append("'',");
                else
                    sqlQuery.Append("'" + Convert.ToString(oMeasurements.Comment).Replace("'", "''") + "',");
                sqlQuery.Append("Systolic = " + oMeasurements.Systolic + ",");
                sqlQuery.Append("Diastolic = " + oMeasurements.Diastolic + ",");
                sqlQuery.Append("Pulse = " + oMeasurements.Pulse + ",");
                if (oMeasurements.HeartRhythmDisturbance != null)
                    sqlQuery.Append("HeartRhythmDisorder = " + oMeasurements.HeartRhythmDisturbance + ",");
                else
                    sqlQuery.Append("HeartRhythmDisorder = NULL,");
                if (oMeasurements.RestIndicator != null)
                    sqlQuery.Append("RestingIndicator = " + oMeasurements.RestIndicator + ",");
                else
                    sqlQuery.Append("RestingIndicator = NULL,");
                sqlQuery.Append("MeasurementDate = '" + oMeasurements.MeasurementDate.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sqlQuery.Append("MeasurementTime = '" + oMeasurements.MeasurementTime.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                sqlQuery.Append("IncludeInGraph = " + oMeasurements.IncludeInGraph + ",");
                sqlQuery.Append("Revision = " + oMeasurements.Revision + ",");
                // StressLevel.Value throws on null, and the catch turns that into the error
                // message.
                sqlQuery.Append("StressLevel = " + oMeasurements.StressLevel.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ",");
                sqlQuery.Append("IsAddedManually = " + oMeasurements.IsAddedManually + ",");
                sqlQuery.Append("IsUpdatedManually = " + oMeasurements.IsUpdatedManually + ",");
                if (oMeasurements.DeviceId == null)
                    sqlQuery.Append("DeviceId = 0,");
                else
                    sqlQuery.Append("DeviceId = " + oMeasurements.DeviceId + ",");
                sqlQuery.Append("DeviceClassDurationSettingId = " + oMeasurements.DeviceClassDurationSettingId + ",");
                // The update time is stamped from the local clock, ignoring any UpdatedDate on the
                // object.
                sqlQuery.Append("UpdatedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "'");
                sqlQuery.Append(" where MeasurementID = " + oMeasurements.MeasurementID + " And IsDeleted = false");

                // Returns the affected-row count as text. "0" means no live row has this id, which
                // is distinct from the duplicate and error messages.
                return oConnectionClass.ExecuteNonQuery(sqlQuery.ToString()).ToString();
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// Selects all bp-measurements list.
        /// </summary>
        /// <returns>List of bp-measurements.</returns>
        public List<Measurements> SelectMeasurements()
        {
            try
            {
                ConnectionClass objDB = new ConnectionClass();
                // Reads every live measurement of all patients, newest first. The inner join keeps
                // only rows whose DeviceClassDurationSettingId has a matching settings row that is
                // itself not deleted, so a measurement pointing at a deleted or missing setting is
                // left out. TimeValue takes the time part of MeasurementTime under the same column
                // name.
                string sqlQuery = "SELECT TimeValue(Measurements.MeasurementTime) as MeasurementTime, Measurements.*, DeviceClassDurationSettings.Duration FROM (Measurements INNER JOIN DeviceClassDurationSettings ON Measurements.DeviceClassDurationSettingId = DeviceClassDurationSettings.DeviceClassDurationSettingId) where DeviceClassDurationSettings.IsDeleted = false and Measurements.IsDeleted = false order by Measurements.MeasurementDate desc, Measurements.MeasurementTime desc";
                DataTable dt = objDB.ExecuteQuery(sqlQuery).Tables[0];
                // MeasurementDate is rebuilt as the stored date's calendar day plus
                // MeasurementTime's time of day, e.g. a date stored at midnight with time 14:30
                // yields that day at 14:30. TimePeriod is parsed from the Duration text ignoring
                // case, and an unknown value throws. MAD needs non-null Systolic and Diastolic
                // because of .Value. Any failure on any row discards the whole list.
                List<Measurements> lstBloodPressures = dt.AsEnumerable().Select(data => new Measurements()
                {
                    MeasurementID = data.Field<int>("MeasurementID"),
                    PatientId = data.Field<int>("PatientId"),
                    Systolic = data.Field<int?>("Systolic"),
                    Diastolic = data.Field<int?>("Diastolic"),
                    Pulse = data.Field<int?>("Pulse"),
                    HeartRhythmDisturbance = data.Field<bool?>("HeartRhythmDisorder"),
                    RestIndicator = data.Field<bool?>("RestingIndicator"),
                    MeasurementDate = data.Field<DateTime?>("MeasurementDate").Value.Date.Add(data.Field<DateTime?>("MeasurementTime").Value.TimeOfDay),
                    MeasurementTime = data.Field<DateTime?>("MeasurementTime"),
                    Revision = data.Field<int>("Revision"),
                    Comment = data.Field<string>("Comment"),
                    IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                    IsDeleted = data.Field<bool>("IsDeleted"),
                    TimePeriod = (TimePeriod)Enum.Parse(typeof(TimePeriod), data.Field<string>("Duration"), true),
                    ImageForWHO = HelperMethods.GetWHOSpecificationImage(data.Field<int?>("Systolic"), data.Field<int?>("Diastolic")),
                    StressLevel = data.Field<double?>("StressLevel"),
                    IsAddedManually = data.Field<bool>("IsAddedManually"),
                    DeviceId = data.Field<int?>("DeviceId"),
                    IsUpdatedManually = data.Field<bool>("IsUpdatedManually"),
                    MAD = GeneralMethods.CalculateMADValue(data.Field<int?>("Systolic").Value, data.Field<int?>("Diastolic").Value)
                }).ToList();

                // A table with no rows gives an empty list, so null from this method means an
                // error was logged.
                return lstBloodPressures;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Selects bp-measurements list by patientId.
        /// </summary>
        /// <returns>List .</returns>
        public List<Measurements> SelectMeasurementsByPatientId(int patientId)
        {
            try
            {
                ConnectionClass objDB = new ConnectionClass();
                // Returns one patient's live measurements, newest first, with the same join as
                // SelectMeasurements but without the filter on deleted duration settings, so rows
                // linked to a deleted setting are still included. InsertMeasurements uses this
                // list for its duplicate check.
                string sqlQuery = "select TimeValue(Measurements.MeasurementTime) as MeasurementTime, Measurements.*, DeviceClassDurationSettings.Duration FROM (Measurements INNER JOIN DeviceClassDurationSettings ON Measurements.DeviceClassDurationSettingId = DeviceClassDurationSettings.DeviceClassDurationSettingId) where Measurements.PatientId = " + patientId + " And Measurements.IsDeleted = false  order by MeasurementDate desc, MeasurementTime desc";
                DataTable dt = objDB.ExecuteQuery(sqlQuery).Tables[0];
                // Maps the same fields as SelectMeasurements plus CreatedDate, UpdatedDate and
                // DeletedDate. MAD here passes the readings through HelperMethods.ConvertToInt
                // rather than calling .Value on them.
                List<Measurements> lstBloodPressures = dt.AsEnumerable().Select(data => new Measurements()
                {
                    MeasurementID = data.Field<int>("MeasurementID"),
                    PatientId = data.Field<int>("PatientId"),
                    Systolic = data.Field<int?>("Systolic"),
                    Diastolic = data.Field<int?>("Diastolic"),
                    Pulse = data.Field<int?>("Pulse"),
                    HeartRhythmDisturbance = data.Field<bool?>("HeartRhythmDisorder"),
                    RestIndicator = data.Field<bool?>("RestingIndicator"),
                    MeasurementDate = data.Field<DateTime?>("MeasurementDate").Value.Date.Add(data.Field<DateTime?>("MeasurementTime").Value.TimeOfDay),
                    MeasurementTime = data.Field<DateTime?>("MeasurementTime"),
                    TimePeriod = (TimePeriod)Enum.Parse(typeof(TimePeriod), data.Field<string>("Duration"), true),
                    CreatedDate = data.Field<DateTime?>("CreatedDate"),
                    UpdatedDate = data.Field<DateTime?>("UpdatedDate"),
                    DeletedDate = data.Field<DateTime?>("DeletedDate"),
                    Revision = data.Field<int>("Revision"),
                    Comment = data.Field<string>("Comment"),
                    IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                    IsDeleted = data.Field<bool>("IsDeleted"),
                    ImageForWHO = HelperMethods.GetWHOSpecificationImage(data.Field<int?>("Systolic"), data.Field<int?>("Diastolic")),
                    StressLevel = data.Field<double?>("StressLevel"),
                    DeviceId = data.Field<int?>("DeviceId"),
                    IsAddedManually = data.Field<bool>("IsAddedManually"),
                    IsUpdatedManually = data.Field<bool>("IsUpdatedManually"),
                    MAD = GeneralMethods.CalculateMADValue(HelperMethods.ConvertToInt(data.Field<int?>("Systolic")), HelperMethods.ConvertToInt(data.Field<int?>("Diastolic")))

                }).ToList();

                return lstBloodPressures;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Selects bp-measurements list by patientId and Date range.
        /// </summary>
        /// <returns>List .</returns>
        public List<Measurements> SelectMeasurementsByPatientIdWithDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            try
            {
                ConnectionClass objDB = new ConnectionClass();

                string addCondition;
                // Same rule as DeleteMeasurementsByPatientIdWithDateRange: MinValue means an open
                // bound, and days are compared inclusively as yyyyMMdd text. It builds the same
                // optional condition.
                if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo) && endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                {
                    addCondition = "";
                }
                else if (endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                {
                    addCondition = "Format(MeasurementDate,'yyyyMMdd') >= '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                }
                else if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                {
                    addCondition = "Format(MeasurementDate,'yyyyMMdd') <= '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                }
                else
                {
                    addCondition = "Format(MeasurementDate,'yyyyMMdd') >= '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And Format(MeasurementDate,'yyyyMMdd') <= '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                }

                // The trailing joiner lets the condition sit between the PatientId test and the
                // IsDeleted test in the query below.
                if (!string.IsNullOrWhiteSpace(addCondition)) addCondition += " And ";

                // Results come oldest first, by date and then by the time part of MeasurementTime,
                // which is the reverse of the other list readers. Deleted duration settings are
                // not filtered out.
                string sqlQuery = "select TimeValue(Measurements.MeasurementTime) as MeasurementTime, Measurements.*, DeviceClassDurationSettings.Duration FROM (Measurements INNER JOIN DeviceClassDurationSettings ON Measurements.DeviceClassDurationSettingId = DeviceClassDurationSettings.DeviceClassDurationSettingId) where  Measurements.PatientId = " + patientId + " And " + addCondition + " Measurements.IsDeleted = false order by MeasurementDate, TimeValue(MeasurementTime)";
                DataTable dt = objDB.ExecuteQuery(sqlQuery).Tables[0];
                // Besides the shared mapping, each row starts with CheckAll false and gets
                // CommentWithMedication from GeneralMethods.GetCommentWithMedication, called once
                // per row with the id and the stored comment.
                List<Measurements> bloodPressures = dt.AsEnumerable().Select(data => new Measurements()
                {
                    MeasurementID = data.Field<int>("MeasurementID"),
                    PatientId = data.Field<int>("PatientId"),
                    Systolic = data.Field<int?>("Systolic"),
                    Diastolic = data.Field<int?>("Diastolic"),
                    Pulse = data.Field<int?>("Pulse"),
                    HeartRhythmDisturbance = data.Field<bool?>("HeartRhythmDisorder"),
                    RestIndicator = data.Field<bool?>("RestingIndicator"),
                    MeasurementDate = data.Field<DateTime?>("MeasurementDate").Value.Date.Add(data.Field<DateTime?>("MeasurementTime").Value.TimeOfDay),
                    MeasurementTime = data.Field<DateTime?>("MeasurementTime"),
                    TimePeriod = (TimePeriod)Enum.Parse(typeof(TimePeriod), data.Field<string>("Duration"), true),
                    Revision = data.Field<int>("Revision"),
                    Comment = data.Field<string>("Comment"),
                    IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                    StressLevel = data.Field<double?>("StressLevel"),
                    DeviceId = data.Field<int?>("DeviceId"),
                    IsAddedManually = data.Field<bool>("IsAddedManually"),
                    IsUpdatedManually = data.Field<bool>("IsUpdatedManually"),
                    ImageForWHO = HelperMethods.GetWHOSpecificationImage(data.Field<int?>("Systolic"), data.Field<int?>("Diastolic")),
                    MAD = GeneralMethods.CalculateMADValue(data.Field<int?>("Systolic").Value, data.Field<int?>("Diastolic").Value),
                    CheckAll = false,
                    CommentWithMedication = GeneralMethods.GetCommentWithMedication(data.Field<int>("MeasurementID"), data.Field<string>("Comment")),
                }).ToList();

                return bloodPressures;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Average bp-measurements list by patientId.
        /// </summary>
        /// <returns>List .</returns>
        public List<Measurements> GenerateAverageData(int patientId)
        {
            try
            {
                ConnectionClass objDB = new ConnectionClass();
                // Averages systolic, diastolic and pulse over live rows for each patient and
                // distinct stored MeasurementDate value. Example: readings 120/80/70 and 130/90/74
                // sharing a MeasurementDate give 125, 85 and 72. There is no join and no ORDER BY,
                // so duration settings play no part and groups come back in whatever order the
                // database returns.
                string sqlQuery = "select PatientId,MeasurementDate,AVG(Systolic) AS AvgSystolic,AVG(Diastolic) AS AvgDiastolic,AVG(Pulse) AS AvgPulse from Measurements " +
                                    " where PatientId = " + patientId + " And IsDeleted = false " +
                                    " group by PatientId,MeasurementDate";

                DataTable dt = objDB.ExecuteQuery(sqlQuery).Tables[0];
                // Only PatientId, MeasurementDate and the three averages are filled. Every other
                // property of the returned objects keeps its default.
                List<Measurements> bloodPressures = dt.AsEnumerable().Select(data => new Measurements()
                {
                    PatientId = data.Field<int>("PatientId"),
                    MeasurementDate = data.Field<DateTime?>("MeasurementDate"),
                    AvgSystolic = data.Field<double>("AvgSystolic"),
                    AvgDiastolic = data.Field<double>("AvgDiastolic"),
                    AvgPulse = data.Field<double>("AvgPulse")
                }).ToList();

                return bloodPressures;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Selects bp-measurements list by patientId and measuredate,timeperiod.
        /// </summary>
        /// <returns>List .</returns>
        public List<Measurements> GetChartTooltipData(int patientId, DateTime measurmentDate, TimePeriod timePeriod)
        {
            try
            {
                ConnectionClass objDB = new ConnectionClass();
                // Selects one patient's live measurements whose date falls on the given calendar
                // day, compared as yyyyMMdd text, in ascending date and time order.
                string sqlQuery = "select TimeValue(Measurements.MeasurementTime) as MeasurementTime, Measurements.*, DeviceClassDurationSettings.Duration FROM (Measurements INNER JOIN DeviceClassDurationSettings ON Measurements.DeviceClassDurationSettingId = DeviceClassDurationSettings.DeviceClassDurationSettingId) where Measurements.PatientId = " + patientId + " And Format(MeasurementDate,'yyyyMMdd') = '" + measurmentDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And   Measurements.IsDeleted = false order by MeasurementDate, MeasurementTime";
                DataTable dt = objDB.ExecuteQuery(sqlQuery).Tables[0];
                // The id is read under the name MeasurementId. DataTable column lookup falls back
                // to a case-insensitive match, so it finds the MeasurementID column. Comment is
                // replaced by the GetCommentWithMedication result, and MeasurementDate, PatientId
                // and StressLevel are left unset.
                List<Measurements> bloodPressures = dt.AsEnumerable().Select(data => new Measurements()
                {
                    MeasurementID = data.Field<int>("MeasurementId"),
                    Diastolic = data.Field<int?>("Diastolic"),
                    Systolic = data.Field<int?>("Systolic"),
                    Pulse = data.Field<int?>("Pulse"),
                    HeartRhythmDisturbance = data.Field<bool?>("HeartRhythmDisorder"),
                    RestIndicator = data.Field<bool?>("RestingIndicator"),
                    MeasurementTime = data.Field<DateTime?>("MeasurementTime"),
                    TimePeriod = (TimePeriod)Enum.Parse(typeof(TimePeriod), data.Field<string>("Duration"), true),
                    IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                    Comment = GeneralMethods.GetCommentWithMedication(data.Field<int>("MeasurementId"), data.Field<string>("Comment")),
                    IsAddedManually = data.Field<bool>("IsAddedManually"),
                    IsUpdatedManually = data.Field<bool>("IsUpdatedManually"),
                    DeviceId = data.Field<int?>("DeviceId")
                }).ToList();

                return bloodPressures;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Selects distinct dates.
        /// </summary>
        /// <returns>List of distinct dates.</returns>
        public List<DateTime> SelectMeasurementDatesByPatientId(int patientId, bool includeInGraph)
        {
            try
            {
                ConnectionClass objDB = new ConnectionClass();
                string sqlQuery = string.Empty;
                // With includeInGraph set, only rows flagged IncludeInGraph and dated no later
                // than today by yyyyMMdd text are used, so future-dated entries are left out.
                if (includeInGraph)
                {
                    sqlQuery = "select distinct MeasurementDate from Measurements where PatientId = " + patientId + " And IsDeleted = false And IncludeInGraph = true AND Format(MeasurementDate,'yyyyMMdd') <= '" + DateTime.Now.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'  order by MeasurementDate desc";
                }
                else
                {
                    // Both branches return distinct stored MeasurementDate values, newest first.
                    // Without the flag, every live row counts, future-dated ones included. Stored
                    // values on the same day that differ in time would appear separately.
                    sqlQuery = "select distinct MeasurementDate from Measurements where PatientId = " + patientId + " And IsDeleted = false order by MeasurementDate desc";
                }
                DataTable dt = objDB.ExecuteQuery(sqlQuery).Tables[0];
                // The assignment expression yields the date itself, and the new Measurements
                // object is discarded at once.
                List<DateTime?> lstDate = dt.AsEnumerable().Select(data => new Measurements().MeasurementDate = data.Field<DateTime?>("MeasurementDate")).ToList();
                var listDates = new List<DateTime>();
                // Unwraps each nullable date. A null stored date throws here, and the method
                // returns null instead of a list.
                foreach (var date in lstDate)
                    listDates.Add(date.Value);
                return listDates;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Selects single bp-measurements by patientId.
        /// </summary>
        /// <returns>Bpmeasurements.</returns>
        public Measurements SelectLastMeasurementsByPatientId(int patientId)
        {
            try
            {
                ConnectionClass objDB = new ConnectionClass();
                // Same join and filters as SelectMeasurements, narrowed to one patient and to
                // dates not after today, so a future-dated entry is never returned as the latest.
                // Ordering newest first makes the first row the most recent.
                string sqlQuery = "SELECT TimeValue(Measurements.MeasurementTime) as MeasurementTime, Measurements.*, DeviceClassDurationSettings.Duration FROM (Measurements INNER JOIN DeviceClassDurationSettings ON Measurements.DeviceClassDurationSettingId = DeviceClassDurationSettings.DeviceClassDurationSettingId) where DeviceClassDurationSettings.IsDeleted = false and Measurements.IsDeleted = false  and Measurements.PatientId = " + patientId + 
                    " AND Format(Measurements.MeasurementDate,'yyyyMMdd') <= '" + DateTime.Now.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'  order by Measurements.MeasurementDate desc, Measurements.MeasurementTime desc";
                DataTable dt = objDB.ExecuteQuery(sqlQuery).Tables[0];
                // The projection is lazy, so FirstOrDefault maps only the first row, and a bad
                // Duration in an older row cannot make this fail. No rows gives null, which
                // callers cannot tell apart from the null returned after an error. MeasurementDate
                // is the stored value as it stands, not merged with the time as in the list
                // readers, and MAD is not computed.
                Measurements measurements = dt.AsEnumerable().Select(data => new Measurements()
                {
                    MeasurementID = data.Field<int>("MeasurementID"),
                    PatientId = data.Field<int>("PatientId"),
                    Systolic = data.Field<int?>("Systolic"),
                    Diastolic = data.Field<int?>("Diastolic"),
                    Pulse = data.Field<int?>("Pulse"),
                    HeartRhythmDisturbance = data.Field<bool?>("HeartRhythmDisorder"),
                    RestIndicator = data.Field<bool?>("RestingIndicator"),
                    MeasurementDate = data.Field<DateTime?>("MeasurementDate"),
                    MeasurementTime = data.Field<DateTime?>("MeasurementTime"),
                    CreatedDate = data.Field<DateTime?>("CreatedDate"),
                    UpdatedDate = data.Field<DateTime?>("UpdatedDate"),
                    DeletedDate = data.Field<DateTime?>("DeletedDate"),
                    Revision = data.Field<int>("Revision"),
                    Comment = data.Field<string>("Comment"),
                    IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                    IsDeleted = data.Field<bool>("IsDeleted"),
                    TimePeriod = (TimePeriod)Enum.Parse(typeof(TimePeriod), data.Field<string>("Duration"), true),
                    ImageForWHO = HelperMethods.GetWHOSpecificationImage(data.Field<int?>("Systolic"), data.Field<int?>("Diastolic")),
                    StressLevel = data.Field<double?>("StressLevel"),
                    IsAddedManually = data.Field<bool>("IsAddedManually"),
                    DeviceId = data.Field<int?>("DeviceId"),
                    IsUpdatedManually = data.Field<bool>("IsUpdatedManually")
                }).FirstOrDefault();

                return measurements;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }
    }
}
