/*
 * Stores, edits, soft-deletes and reads glucose readings in the GlucoseMeasurement table. It
 * builds SQL text, runs it through ConnectionClass, and hands the medication links attached to a
 * reading to MedicationRepository. Inserts and updates first look for an existing live reading
 * with the same patient, day, time and sugar values, and only then write. Inserts then take the
 * highest GlucoseMeasurementID in the table as the new row's id to tag its medication links.
 * Readers return only rows not flagged IsDeleted and map each DataRow onto a GlucoseMeasurement.
 * Every public method catches its own exceptions, logs them with HelperMethods.ApplicationErrorLog
 * and returns 0, null or an error string instead of throwing.
 */
namespace Belrilin.HealthCoach.Data
{
	/// <summary>
	/// Contains the methods used to add,delete,update and retrieve GlucoseMeasurement from database
	/// </summary>
	using System;
	using System.Collections.Generic;
    using Belrilin.HealthCoach.Core.Entity;
   using Belrilin.HealthCoach.Core;
   using Belrilin.HealthCoach.Core.Enums;
   using System.Text;
    using System.Data;
    using System.Linq;

	/// <summary>
	/// Summary description for GlucoseMeasurementRepository
	/// </summary>
	public class GlucoseMeasurementRepository
	{
        #region Class Variable Declaration
         /// <summary>
         /// Connection wrapper shared by the methods of one instance. Each method except
         /// GetGlucoseMeasurementsByPatientIdWithDateRange replaces it with a fresh ConnectionClass
         /// before use. So when one method calls another, as InsertGlucoseMeasurement does, it
         /// carries on with the instance the inner call created.
         /// </summary>
         private ConnectionClass oConnectionClass;
        #endregion

        #region Public Methods

        /// <summary>
        /// Insert Sugger Level to database
        /// </summary> 
        /// <param name="lstGlucoseMeasurement">Gets sugger level to be added</param>
        /// <returns>Returns count of affected rows in database</returns>
        public int InsertGlucoseMeasurement(List<GlucoseMeasurement> lstGlucoseMeasurement)
        {
            // Imports a batch of readings: readings already stored are dropped, the rest are
            // inserted one statement at a time, and all their medication links are saved together
            // at the end. The return value is the sum of what ExecuteNonQuery gave for each
            // insert. An empty list also ends in 0, because FirstOrDefault yields null and reading
            // PatientId from it throws.
            try
            {
                oConnectionClass = new ConnectionClass();
                int result = 0;
                // The patient is taken from the first item only. Items with another PatientId are
                // still inserted under their own id, but they are checked for duplicates against
                // this patient's readings only.
                int patientId = lstGlucoseMeasurement.FirstOrDefault().PatientId;
                List<GlucoseMeasurement> allGlucoseMeasurements = new List<GlucoseMeasurement>();
                List<GlucoseMeasurement> newGlucoseMeasurement = new List<GlucoseMeasurement>();
                List<MeasurementMedicationRef> newMeasurementMedicineMedicationRef = new List<MeasurementMedicationRef>();
                // Loaded once before the loop, so items in the same batch are never compared with
                // each other: two identical incoming readings both pass the filter. If this call
                // fails it returns null, the Where below throws, and the method ends with 0.
                allGlucoseMeasurements = GetAllGlucoseMeasurementByPatientId(patientId);

                foreach (GlucoseMeasurement GlucoseMeasurement in lstGlucoseMeasurement)
                {
                    // A reading counts as already stored when its calendar day, time of day, mg/dL
                    // value and mmol value all equal those of a stored row. Comment, unit, stress
                    // level and device play no part. For example, a stored 08:30 reading of 110
                    // mg/dL blocks an incoming 08:30 reading of 110 with the same mmol value on
                    // that day, but not one at 08:31.
                    var measureExist = allGlucoseMeasurements.Where(measures =>
                                             measures.MeasurementDate.Date == GlucoseMeasurement.MeasurementDate.Date &&
                                             measures.MeasurementTime.TimeOfDay == GlucoseMeasurement.MeasurementTime.TimeOfDay &&
                                             measures.SugarLevelMgDL == GlucoseMeasurement.SugarLevelMgDL &&
                                             measures.SugarLevelMMOLL == GlucoseMeasurement.SugarLevelMMOLL).FirstOrDefault();

                    if (measureExist == null)
                    {
                        newGlucoseMeasurement.Add(GlucoseMeasurement);
                    }
                }

                // Only readings that survived the duplicate filter reach this loop, and each
                // becomes its own INSERT statement.
                foreach (GlucoseMeasurement GlucoseMeasurement in newGlucoseMeasurement)
                {
                    // The invalid-data flag is judged on the mg/dL value with the mg_dL unit,
                    // whatever Unit the reading carries.
                    bool isInvalidData = HelperMethods.CheckForInvalidSugerLevel(GlucoseMeasurement.SugarLevelMgDL, GlucoseUnit.mg_dL);

                    StringBuilder sbInsertglucoseMeasurement = new StringBuilder();
                    sbInsertglucoseMeasurement.Append("Insert Into GlucoseMeasurement(PatientId,MeasurementDate,MeasurementTime,SugarLevel_mgdl,SugarLevel_mmol,Comment,IncludeInGraph,StressLevel,IsAddedManually,IsUpdatedManually,DeviceId,Unit,DeviceClassDurationSettingId, Marking, IsInvalidData, CreatedDate) ");
                    sbInsertglucoseMeasurement.Append("values( ");
                    sbInsertglucoseMeasurement.Append(GlucoseMeasurement.PatientId + ", ");
                    // Dates, times and sugar values are formatted with UserMachineCultureInfo and
                    // wrapped in quotes, so the stored text follows that culture's format.
                    sbInsertglucoseMeasurement.Append("'" + GlucoseMeasurement.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                    sbInsertglucoseMeasurement.Append("'" + GlucoseMeasurement.MeasurementTime.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                    sbInsertglucoseMeasurement.Append("'" + GlucoseMeasurement.SugarLevelMgDL.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                    sbInsertglucoseMeasurement.Append("'" + GlucoseMeasurement.SugarLevelMMOLL.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                    // Single quotes inside the comment are doubled so the text stays within its
                    // SQL string literal; the same is done for Unit below.
                    sbInsertglucoseMeasurement.Append("'" + HelperMethods.ConvertToString(GlucoseMeasurement.Comment).Replace("'", "''") + "', ");
                    // Booleans joined into the text through string concatenation appear as True or
                    // False.
                    sbInsertglucoseMeasurement.Append(GlucoseMeasurement.IncludeInGraph + ", ");
                    // A missing stress level is written as 5 in this batch path, whereas the
                    // manual insert and the update write 0.
                    if (GlucoseMeasurement.StressLevel == null)
                        sbInsertglucoseMeasurement.Append("5,");
                    else
                        sbInsertglucoseMeasurement.Append(GlucoseMeasurement.StressLevel + ", ");
                    sbInsertglucoseMeasurement.Append(GlucoseMeasurement.IsAddedManually + ", ");
                    sbInsertglucoseMeasurement.Append(GlucoseMeasurement.IsUpdatedManually + ",");
                    // A missing device is written as 0 rather than left empty.
                    if (GlucoseMeasurement.DeviceId == null)
                        sbInsertglucoseMeasurement.Append("0,");
                    else
                        sbInsertglucoseMeasurement.Append(GlucoseMeasurement.DeviceId + ",  ");
                    sbInsertglucoseMeasurement.Append("'" + HelperMethods.ConvertToString(GlucoseMeasurement.Unit).Replace("'", "''") + "',  ");
                    sbInsertglucoseMeasurement.Append(GlucoseMeasurement.DeviceClassDurationSettingId + ", ");
                    sbInsertglucoseMeasurement.Append(GlucoseMeasurement.Marking + ", ");
                    sbInsertglucoseMeasurement.Append(isInvalidData + ", ");
                    // CreatedDate is the local clock at the moment this row's statement is built,
                    // so the rows of one batch can carry slightly different times.
                    sbInsertglucoseMeasurement.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "') ");

                    // The returned value is added to result, and a nonzero value is taken as a
                    // successful insert that allows the medication-link step below.
                    int measurementId = oConnectionClass.ExecuteNonQuery(sbInsertglucoseMeasurement.ToString());
                    result = result + measurementId;

                    if (measurementId != 0)
                    {
                        if (GlucoseMeasurement.MeasurementMedicationRefToInsert != null)
                        {
                            // The new row's id is taken as the highest GlucoseMeasurementID in the
                            // whole table, read right after this insert. The lookup only runs when
                            // the reading carries a link list.
                            string getMaxGlucoseMeasurementId = "select max(GlucoseMeasurementID) as result from GlucoseMeasurement";
                            DataTable maxGlucoseMeasurementId = new DataTable();
                            maxGlucoseMeasurementId = oConnectionClass.ExecuteQuery(getMaxGlucoseMeasurementId).Tables[0];
                            int glucoseMeasurementId = maxGlucoseMeasurementId.AsEnumerable().Select(data => data.Field<int>("result")).FirstOrDefault();
                            // Links are stamped with that id and queued. Nothing is written for
                            // them until every measurement in the batch has been inserted.
                            foreach (MeasurementMedicationRef item in GlucoseMeasurement.MeasurementMedicationRefToInsert)
                            {
                                item.GlucoseMeasurementId = glucoseMeasurementId;
                                newMeasurementMedicineMedicationRef.Add(item);
                            }
                        }
                    }
                }

                // All queued links are saved in one call after the loop. If anything throws
                // earlier, the INSERT statements already run are not undone here, no links are
                // passed on, and the method returns 0.
                MedicationRepository medicationRepository = new MedicationRepository();
                medicationRepository.InsertMeasurementMedicationRef(newMeasurementMedicineMedicationRef);

                return result;
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported as 0, the same value returned when every item
                // in the batch was already stored.
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }

        /// <summary>
        /// Insert Manual Sugger Level to database
        /// </summary>  
        /// <param name="ManualGlucoseMeasurement">Gets sugger level to be added</param> 
        /// <returns>Returns count of affected rows in database</returns>
        public string InsertManualGlucoseMeasurement(GlucoseMeasurement ManualGlucoseMeasurement)
        {
            // Adds one reading entered by hand and reports the outcome as text: Duplicate record
            // found., Error occurred., or the ExecuteNonQuery value turned into a string. Callers
            // tell these apart by comparing strings.
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder sbCheckForDuplicateRecords = new StringBuilder();
                // The duplicate test looks for any non-deleted row with the same patient, day,
                // hour and minute, mg/dL value and mmol value. Unit is not part of the test here,
                // unlike in the update.
                sbCheckForDuplicateRecords.Append("Select PatientId from GlucoseMeasurement where ");
                sbCheckForDuplicateRecords.Append(" PatientId = " + ManualGlucoseMeasurement.PatientId + " And ");
                // Both sides are reduced to yyyyMMdd text, so any time part of either date is
                // ignored when the days are compared.
                sbCheckForDuplicateRecords.Append(" Format(MeasurementDate,'yyyyMMdd') = '" + (ManualGlucoseMeasurement.MeasurementDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo)) + "' And ");
                // The C# side is formatted as HH:mm, so seconds take no part in the match:
                // readings at 08:30:10 and 08:30:50 count as the same time.
                sbCheckForDuplicateRecords.Append(" Format(MeasurementTime,'hh:nn') = '" + ManualGlucoseMeasurement.MeasurementTime.ToString("HH:mm", GeneralDeclaration.UserMachineCultureInfo) + "' And ");
                // The sugar values go into the WHERE clause as bare numbers formatted with
                // englishCultureInfo, while the INSERT below quotes them using
                // UserMachineCultureInfo.
                sbCheckForDuplicateRecords.Append(" SugarLevel_mgdl = " + ManualGlucoseMeasurement.SugarLevelMgDL.ToString(GeneralDeclaration.englishCultureInfo) + " And ");
                sbCheckForDuplicateRecords.Append(" SugarLevel_mmol = " + ManualGlucoseMeasurement.SugarLevelMMOLL.ToString(GeneralDeclaration.englishCultureInfo) + " And Isdeleted = false ");


                DataSet dS = oConnectionClass.ExecuteQuery(sbCheckForDuplicateRecords.ToString());
                // Any matching row at all counts as a duplicate, and nothing is written.
                if (dS.Tables[0].Rows.Count > 0)
                {
                    return "Duplicate record found.";
                }
                else
                {
                    bool isInvalidData = HelperMethods.CheckForInvalidSugerLevel(ManualGlucoseMeasurement.SugarLevelMgDL, GlucoseUnit.mg_dL);
                    StringBuilder sbUpdate = new StringBuilder();
                    sbUpdate.Append("Insert Into GlucoseMeasurement(PatientId,MeasurementDate,MeasurementTime,SugarLevel_mgdl, SugarLevel_mmol ,Comment,IncludeInGraph,StressLevel,IsAddedManually,IsUpdatedManually,DeviceId,Unit, DeviceClassDurationSettingId, Marking, IsInvalidData, CreatedDate) ");
                    sbUpdate.Append("values( ");
                    sbUpdate.Append(ManualGlucoseMeasurement.PatientId + ", ");
                    sbUpdate.Append("'" + ManualGlucoseMeasurement.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                    sbUpdate.Append("'" + ManualGlucoseMeasurement.MeasurementTime.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                    sbUpdate.Append("'" + ManualGlucoseMeasurement.SugarLevelMgDL.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                    sbUpdate.Append("'" + ManualGlucoseMeasurement.SugarLevelMMOLL.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',  ");
                    // Comment is used directly, without ConvertToString, so a null Comment throws
                    // here and the method returns Error occurred. before anything is written.
                    sbUpdate.Append("'" + ManualGlucoseMeasurement.Comment.Replace("'", "''") + "', ");
                    sbUpdate.Append(ManualGlucoseMeasurement.IncludeInGraph + ", ");
                    // A missing stress level is written as 0 here, not 5 as in the batch import.
                    if (ManualGlucoseMeasurement.StressLevel == null)
                        sbUpdate.Append("0,");
                    else
                        sbUpdate.Append(ManualGlucoseMeasurement.StressLevel + ", ");
                    sbUpdate.Append(ManualGlucoseMeasurement.IsAddedManually + ", ");
                    sbUpdate.Append(ManualGlucoseMeasurement.IsUpdatedManually + ",");
                    if (ManualGlucoseMeasurement.DeviceId == null)
                        sbUpdate.Append("0,");
                    else
                        sbUpdate.Append(ManualGlucoseMeasurement.DeviceId + ",  ");
                    sbUpdate.Append("'" + HelperMethods.ConvertToString(ManualGlucoseMeasurement.Unit).Replace("'", "''") + "',  ");
                    sbUpdate.Append(ManualGlucoseMeasurement.DeviceClassDurationSettingId + ", ");
                    sbUpdate.Append(ManualGlucoseMeasurement.Marking + ", ");
                    sbUpdate.Append(isInvalidData + ", ");
                    sbUpdate.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "') ");

                    // The row is written before the links are handled, and a nonzero value is
                    // taken as success.
                    int measureId = oConnectionClass.ExecuteNonQuery(sbUpdate.ToString());
                    if (measureId != 0)
                    {
                        // As in the batch import, the highest GlucoseMeasurementID in the table is
                        // used as the id of the reading just inserted.
                        string getMaxGlucoseMeasurementId = "select max(GlucoseMeasurementID) as result from GlucoseMeasurement";
                        DataTable maxGlucoseMeasurementId = new DataTable();
                        maxGlucoseMeasurementId = oConnectionClass.ExecuteQuery(getMaxGlucoseMeasurementId).Tables[0];
                        int glucoseMeasurementId = maxGlucoseMeasurementId.AsEnumerable().Select(data => data.Field<int>("result")).FirstOrDefault();
                        // There is no null check on the link list. If it is null, the foreach
                        // throws after the INSERT has already run, and the caller receives Error
                        // occurred.
                        foreach (MeasurementMedicationRef item in ManualGlucoseMeasurement.MeasurementMedicationRefToInsert)
                        {
                            item.GlucoseMeasurementId = glucoseMeasurementId;
                        }
                        // Links are saved straight away for this one reading rather than queued as
                        // in the batch path.
                        MedicationRepository medicationRepository = new MedicationRepository();
                        // The id is passed again along with the links, and DeviceClassName.Glucose
                        // is passed as the device class for this measurement type.
                        medicationRepository.InsertSingleMeasurementMedicationRef(ManualGlucoseMeasurement.MeasurementMedicationRefToInsert,DeviceClassName.Glucose,glucoseMeasurementId);
                        
                    }
                    // Also returned when measureId is 0, in which case no links were saved.
                    return measureId.ToString();
                }
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                // The caller sees the same text whether the failure came before or after the
                // INSERT ran.
                return "Error occurred.";
            }

        }

        /// <summary>
        /// Update the Glucose Measurement
        /// </summary>
        /// <param name="GlucoseMeasurement">Gets the Glucose Measurement details to be Update</param> 
        /// <returns>Returns Record Updated Successfully or Error Occurred</returns>
        public string UpdateManualGlucoseMeasurement(GlucoseMeasurement GlucoseMeasurement)
        {
            // Rewrites an existing reading in place after checking that no other live row of the
            // same patient holds the same day, hour and minute, sugar values and unit. The result
            // is Duplicate record found., Error occurred., or the ExecuteNonQuery value as a
            // string. Medication links are not touched here.
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder sbCheckForDuplicateRecords = new StringBuilder();
                sbCheckForDuplicateRecords.Append("Select PatientId,GlucoseMeasurementID from GlucoseMeasurement where ");
                sbCheckForDuplicateRecords.Append(" PatientId = " + GlucoseMeasurement.PatientId + " And ");
                sbCheckForDuplicateRecords.Append(" Format(MeasurementDate,'yyyyMMdd') = '" + (GlucoseMeasurement.MeasurementDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo)) + "' And ");
                sbCheckForDuplicateRecords.Append(" Format(MeasurementTime,'hh:nn') = '" + GlucoseMeasurement.MeasurementTime.ToString("HH:mm", GeneralDeclaration.UserMachineCultureInfo) + "' And ");
                sbCheckForDuplicateRecords.Append(" SugarLevel_mgdl = " + GlucoseMeasurement.SugarLevelMgDL.ToString(GeneralDeclaration.englishCultureInfo) + " And ");
                sbCheckForDuplicateRecords.Append(" SugarLevel_mmol = " + GlucoseMeasurement.SugarLevelMMOLL.ToString(GeneralDeclaration.englishCultureInfo) + " And ");
                // The row being edited is excluded from the test, so saving a reading without
                // changing these fields does not count as a duplicate of itself.
                sbCheckForDuplicateRecords.Append(" GlucoseMeasurementID <> " + GlucoseMeasurement.GlucoseMeasurementID + " And ");
                // Unit is part of the test here, so the same numbers under a different unit are
                // allowed.
                sbCheckForDuplicateRecords.Append(" Unit =  '" + HelperMethods.ConvertToString(GlucoseMeasurement.Unit).Replace("'", "''") + "' And ");
                sbCheckForDuplicateRecords.Append(" IsDeleted = false ");

                DataSet dS = oConnectionClass.ExecuteQuery(sbCheckForDuplicateRecords.ToString());
                // A null DataSet is treated as finding no duplicate, and the update goes ahead.
                if (dS != null && dS.Tables[0].Rows.Count > 0)
                {
                    return "Duplicate record found.";
                }
                else
                {
                    // Recomputed from the new mg/dL value, so the flag follows the edit.
                    bool isInvalidData = HelperMethods.CheckForInvalidSugerLevel(GlucoseMeasurement.SugarLevelMgDL, GlucoseUnit.mg_dL);
                    StringBuilder sbUpdate = new StringBuilder();
                    // PatientId and CreatedDate are not in the SET list, so the row keeps its
                    // owner and creation time.
                    sbUpdate.Append("Update GlucoseMeasurement set ");
                    sbUpdate.Append(" MeasurementDate ='" + GlucoseMeasurement.MeasurementDate.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                    sbUpdate.Append(" MeasurementTime ='" + GlucoseMeasurement.MeasurementTime.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                    sbUpdate.Append(" SugarLevel_mgdl='" + GlucoseMeasurement.SugarLevelMgDL.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" Comment = '" + GlucoseMeasurement.Comment.Replace("'", "''") + "', ");
                    sbUpdate.Append(" IncludeInGraph=" + GlucoseMeasurement.IncludeInGraph + ",");
                    // A missing stress level becomes 0, matching the manual insert.
                    if (GlucoseMeasurement.StressLevel == null)
                        sbUpdate.Append("StressLevel = 0,");
                    else
                        sbUpdate.Append("StressLevel = " + GlucoseMeasurement.StressLevel + ", ");
                    sbUpdate.Append(" IsAddedManually=" + GlucoseMeasurement.IsAddedManually + ",");
                    sbUpdate.Append(" IsUpdatedManually=" + GlucoseMeasurement.IsUpdatedManually + ",");
                    sbUpdate.Append(" Marking=" + GlucoseMeasurement.Marking + ",");
                    sbUpdate.Append(" IsInvalidData=" + isInvalidData + ",");
                    sbUpdate.Append(" SugarLevel_mmol='" + GlucoseMeasurement.SugarLevelMMOLL.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    sbUpdate.Append(" DeviceClassDurationSettingId=" + GlucoseMeasurement.DeviceClassDurationSettingId + ",");
                    if (GlucoseMeasurement.DeviceId == null)
                        sbUpdate.Append("DeviceId = 0,");
                    else
                        sbUpdate.Append(" DeviceId = " + GlucoseMeasurement.DeviceId + ", ");
                    sbUpdate.Append(" UpdatedDate='" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    // Each edit raises Revision by one, the same counter the delete methods raise.
                    sbUpdate.Append(" Revision = Revision + 1,");
                    sbUpdate.Append(" Unit='" + HelperMethods.ConvertToString(GlucoseMeasurement.Unit).Replace("'", "''") + "' ");
                    // A row already flagged IsDeleted is not matched, so editing a deleted reading
                    // changes nothing.
                    sbUpdate.Append(" where GlucoseMeasurementID = " + GlucoseMeasurement.GlucoseMeasurementID + " And IsDeleted = false");

                    return oConnectionClass.ExecuteNonQuery(sbUpdate.ToString()).ToString();
                }
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return "Error occurred.";
            }
        }


        /// <summary>
        /// Deletes the glucose measurement details
        /// </summary>
        /// <param name="glucoseMeasurementID">Gets the glucoseMeasurementID to be deleted</param>
        /// <returns>Returns whether the delete is successful or not</returns>
        public int DeleteGlucoseMeasurement(int glucoseMeasurementID)
        {
            // Marks one reading as deleted instead of removing it: IsDeleted is set, Revision goes
            // up by one and DeletedDate gets the local time. There is no IsDeleted filter, so
            // repeating the call on a deleted row raises Revision again and overwrites
            // DeletedDate. Unlike DeleteGlucoseMeasurementList, this method leaves the medication
            // links in place.
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder sbDeleteglucoseMeasurement = new StringBuilder();
                sbDeleteglucoseMeasurement.Append("Update GlucoseMeasurement set ");
                sbDeleteglucoseMeasurement.Append("IsDeleted = true, ");
                sbDeleteglucoseMeasurement.Append(" Revision = Revision + 1,");
                sbDeleteglucoseMeasurement.Append("DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' ");
                sbDeleteglucoseMeasurement.Append("where GlucoseMeasurementID = " + glucoseMeasurementID);
                return oConnectionClass.ExecuteNonQuery(sbDeleteglucoseMeasurement.ToString());
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }

        /// <summary>
        /// Deletes the glucose measurement details
        /// </summary>
        /// <param name="lstGlucoseMeasurementID">Gets the list of glucoseMeasurementID to be deleted</param>
        /// <returns>Returns whether the delete is successful or not</returns>
        public int DeleteGlucoseMeasurementList(List<int> lstGlucoseMeasurementID)
        {
            // Soft-deletes several readings with one UPDATE over an IN list, then asks
            // MedicationRepository to remove their medication links under the glucose device
            // class. Returns what ExecuteNonQuery gave for the UPDATE, or 0 after any exception.
            try
            {
                oConnectionClass = new ConnectionClass();
                int result = 0;
                // count only marks whether the first id has been written; it never goes above 1.
                int count = 0;
                string glucoseMeasurementIDList = string.Empty;
                // Builds the comma-separated id list: ids 3, 7 and 9 give the text 3,7,9, which
                // becomes IN(3,7,9). An empty list leaves the text empty, so the statement ends
                // with IN().
                foreach (int item in lstGlucoseMeasurementID)
                {
                    if (count == 0)
                    {
                        glucoseMeasurementIDList = item.ToString();
                        count++;
                    }
                    else
                        glucoseMeasurementIDList = glucoseMeasurementIDList + "," + item;
                }
                StringBuilder sbDeleteglucoseMeasurement = new StringBuilder();
                sbDeleteglucoseMeasurement.Append("Update GlucoseMeasurement set ");
                sbDeleteglucoseMeasurement.Append("IsDeleted = true, ");
                sbDeleteglucoseMeasurement.Append("Revision = Revision + 1,");
                sbDeleteglucoseMeasurement.Append("DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' ");
                sbDeleteglucoseMeasurement.Append("where GlucoseMeasurementID IN(" + glucoseMeasurementIDList + ")");
                // The measurements are flagged before the links are removed. If removing the links
                // throws, the rows stay flagged as deleted, but the method returns 0.
                result = oConnectionClass.ExecuteNonQuery(sbDeleteglucoseMeasurement.ToString());
                MedicationRepository medicationRepository = new MedicationRepository();
                medicationRepository.DeleteMultipleMeasurementMedicationRef(lstGlucoseMeasurementID, DeviceClassName.Glucose);
                return result;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }
        }

        /// <summary>
        /// Get All GlucoseMeasurement from GlucoseMeasurement Table
        /// </summary>
        /// <returns>List of GlucoseMeasurements from GlucoseMeasurement Table</returns>
        public List<GlucoseMeasurement> GetAllGlucoseMeasurement()
        {
            // Reads every live reading of every patient. On any exception the result is null
            // rather than an empty list.
            try
            {
                oConnectionClass = new ConnectionClass();
                // TimeValue keeps only the time of day of MeasurementTime, which is read back
                // under the same column name. StressLevel and DeviceId are selected but not copied
                // onto the objects below, and IsInvalidData is not selected.
                DataTable dataTable = oConnectionClass.ExecuteQuery("select TimeValue(MeasurementTime) as MeasurementTime,PatientId, MeasurementDate, SugarLevel_mgdl, SugarLevel_mmol, Comment, IncludeInGraph, StressLevel, IsAddedManually, Unit, IsUpdatedManually, DeviceId, DeviceClassDurationSettingId, Marking, GlucoseMeasurementID from GlucoseMeasurement where   IsDeleted = false ").Tables[0];
                // MeasurementDate is rebuilt from the calendar day of MeasurementDate plus the
                // time of day of MeasurementTime, so a day stored at midnight with a time of 08:30
                // gives that day at 08:30. Null sugar levels, duration setting and marking become
                // 0. CommentWithMedication is fetched through GeneralMethods once for each row.
                List<GlucoseMeasurement> lstGlucoseMeasurement = dataTable.AsEnumerable().Select(data => new GlucoseMeasurement()
                {
                    GlucoseMeasurementID = data.Field<int>("GlucoseMeasurementID"),
                    PatientId = HelperMethods.ConvertToInt(data.Field<int>("PatientId")),
                    MeasurementDate = data.Field<DateTime>("MeasurementDate").Date.Add(data.Field<DateTime>("MeasurementTime").TimeOfDay),
                    MeasurementTime = data.Field<DateTime>("MeasurementTime"),
                    SugarLevelMgDL = data.Field<decimal?>("SugarLevel_mgdl") == null ? 0 : data.Field<decimal>("SugarLevel_mgdl"),
                    SugarLevelMMOLL = data.Field<decimal?>("SugarLevel_mmol") == null ? 0 : data.Field<decimal>("SugarLevel_mmol"),
                    SugarLevelStringForSettingsUnit = (data.Field<decimal?>("SugarLevel_mgdl") == null ? 0 : data.Field<decimal>("SugarLevel_mgdl")).ToString(),
                    Comment = data.Field<string>("Comment"),
                    CommentWithMedication = GeneralMethods.GetCommentWithMedication(data.Field<int>("GlucoseMeasurementID"), data.Field<string>("Comment")),
                    IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                    IsAddedManually = data.Field<bool>("IsAddedManually"),
                    IsUpdatedManually = data.Field<bool>("IsUpdatedManually"),
                    Unit = data.Field<string>("Unit"),
                    DeviceClassDurationSettingId = data.Field<int?>("DeviceClassDurationSettingId") == null ? 0 : data.Field<int>("DeviceClassDurationSettingId"),
                    Marking = Convert.ToInt16(data.Field<short?>("Marking") == null ? 0 : data.Field<short>("Marking")),
                }).ToList<GlucoseMeasurement>();

                return lstGlucoseMeasurement;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Get All GlucoseMeasurement from GlucoseMeasurement Table by patientId
        /// </summary>
        /// <param name="patientId">Gets PatientId</param>
        /// <returns>List of GlucoseMeasurements from GlucoseMeasurement Table by patientId</returns>
        public List<GlucoseMeasurement> GetAllGlucoseMeasurementByPatientId(int patientId)
        {
            // Reads the live readings of one patient; InsertGlucoseMeasurement relies on it to
            // find readings already stored. Unlike GetAllGlucoseMeasurement, it copies StressLevel
            // and DeviceId but fills neither SugarLevelStringForSettingsUnit nor
            // CommentWithMedication. Returns null on any exception.
            try
            {
                oConnectionClass = new ConnectionClass();
                string getQuery = "select TimeValue(MeasurementTime) as MeasurementTime,PatientId, MeasurementDate, SugarLevel_mgdl, SugarLevel_mmol, Comment, IncludeInGraph, StressLevel, IsAddedManually, Unit, IsUpdatedManually, DeviceId, DeviceClassDurationSettingId, Marking, GlucoseMeasurementID from GlucoseMeasurement where PatientId = " + patientId + "  and IsDeleted = false ";
                DataTable dataTable = oConnectionClass.ExecuteQuery(getQuery).Tables[0];
                // Same row mapping as GetAllGlucoseMeasurement: the day from MeasurementDate is
                // joined to the time of day from MeasurementTime, and null sugar values, duration
                // setting or marking become 0.
                List<GlucoseMeasurement> lstGlucoseMeasurement = dataTable.AsEnumerable().Select(data => new GlucoseMeasurement()
                {
                    GlucoseMeasurementID = data.Field<int>("GlucoseMeasurementID"),
                    PatientId = data.Field<int>("PatientId"),
                    MeasurementDate = data.Field<DateTime>("MeasurementDate").Date.Add(data.Field<DateTime>("MeasurementTime").TimeOfDay),
                    MeasurementTime = data.Field<DateTime>("MeasurementTime"),
                    SugarLevelMgDL = data.Field<decimal?>("SugarLevel_mgdl") == null ? 0 : data.Field<decimal>("SugarLevel_mgdl"),
                    Comment = data.Field<string>("Comment"),
                    IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                    StressLevel = data.Field<int?>("StressLevel"),
                    IsAddedManually = data.Field<bool>("IsAddedManually"),
                    IsUpdatedManually = data.Field<bool>("IsUpdatedManually"),
                    DeviceId = data.Field<int?>("DeviceId"),
                    Unit = data.Field<string>("Unit"),
                    SugarLevelMMOLL = data.Field<decimal?>("SugarLevel_mmol") == null ? 0 : data.Field<decimal>("SugarLevel_mmol"),
                    DeviceClassDurationSettingId = data.Field<int?>("DeviceClassDurationSettingId") == null ? 0 : data.Field<int>("DeviceClassDurationSettingId"),
                    Marking = Convert.ToInt16(data.Field<short?>("Marking") == null ? 0 : data.Field<short>("Marking")),
                }).ToList<GlucoseMeasurement>();

                return lstGlucoseMeasurement;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Get All GlucoseMeasurement date from GlucoseMeasurement Table by patientId
        /// </summary>
        /// <param name="patientId">Gets PatientId</param>
        /// <param name="includeInGraph">Gets whether the record should be belongs to graph or not</param>
        /// <returns>List of GlucoseMeasurement date from GlucoseMeasurement Table by patientId</returns>
        public List<DateTime> GetAllGlucoseMeasurementDateByPatientId(int patientId, bool includeInGraph)
        {
            // Lists the distinct measurement dates of a patient's live readings, newest first. The
            // includeInGraph switch chooses between a graph-only list up to today and a full list.
            try
            {
                oConnectionClass = new ConnectionClass();
                string getQuery = string.Empty;
                if (includeInGraph)
                {
                    // Adds IncludeInGraph = true and drops dates after today. Both sides are
                    // eight-digit yyyyMMdd text, so comparing them as strings orders them the same
                    // way as the dates.
                    getQuery = "select Distinct MeasurementDate from GlucoseMeasurement where PatientId = " + patientId + "  and IsDeleted = false and IncludeInGraph = true AND Format(MeasurementDate,'yyyyMMdd') <= '" + DateTime.Now.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' order by MeasurementDate desc";
                }
                else
                {
                    // Without the graph filter, every live reading's date is listed, future dates
                    // included.
                    getQuery = "select Distinct MeasurementDate from GlucoseMeasurement where PatientId = " + patientId + "  and IsDeleted = false order by MeasurementDate desc";
                }
                DataTable dataTable = oConnectionClass.ExecuteQuery(getQuery).Tables[0];
                // Each row is wrapped in a GlucoseMeasurement only to read its MeasurementDate
                // back out, so the list holds the column values unchanged.
                List<DateTime> lstGlucoseMeasurementDate = dataTable.AsEnumerable().Select(data => new GlucoseMeasurement() { MeasurementDate = data.Field<DateTime>("MeasurementDate") }.MeasurementDate).ToList<DateTime>();

                return lstGlucoseMeasurementDate;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Get the list of glucose measurements of a patient within a date range
        /// </summary>
        /// <param name="patientId">Gets patientId</param>
        /// <param name="startDate">Gets start date</param>
        /// <param name="endDate">Gets end date</param>
        /// <param name="unit">Gets the unit to filter with</param>
        /// <returns>List of glucose measurements within the date range</returns>
        public List<GlucoseMeasurement> GetGlucoseMeasurementsByPatientIdWithDateRange(int patientId, DateTime startDate, DateTime endDate, string unit)
        {
            try
            {
                // Uses a local connection rather than the shared field, so this call leaves
                // oConnectionClass as it was.
                ConnectionClass connectionClass = new ConnectionClass();
                List<GlucoseMeasurement> measures;

                // DateTime.MinValue on a bound means no limit on that side. The four branches give
                // no date filter, a lower bound only, an upper bound only, or a BETWEEN range that
                // includes both end days. For example, a set start with the end left at MinValue
                // produces a >= test against the start day.
                string dateRange;
                // A bound counts as unset when its formatted text equals that of DateTime.MinValue
                // in the same culture.
                if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo) && endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                {
                    dateRange = "";
                }
                else if (endDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                {
                    dateRange = "Format(MeasurementDate,'yyyyMMdd') >= '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                }
                else if (startDate.ToString(GeneralDeclaration.UserMachineCultureInfo) == DateTime.MinValue.ToString(GeneralDeclaration.UserMachineCultureInfo))
                {
                    dateRange = "Format(MeasurementDate,'yyyyMMdd') <= '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                }
                else
                {
                    dateRange = "Format(MeasurementDate,'yyyyMMdd') between  '" + startDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' And '" + endDate.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "'";
                }

                // Each filter that is present ends with And, so the pieces join straight onto
                // IsDeleted = false in the query below. With no dates and no unit, nothing is
                // added.
                if (!string.IsNullOrWhiteSpace(dateRange))
                    dateRange = dateRange + " And ";

                // An empty or whitespace unit means all units; otherwise only rows whose Unit text
                // equals this value are kept.
                if (!string.IsNullOrWhiteSpace(unit))
                    dateRange = dateRange + " [Unit] = '" + unit.Replace("'", "''") + "' And ";

                // Rows come back oldest first, by day and then by time of day. This query also
                // selects IsInvalidData, so the flag reaches callers.
                string getQuery = "select TimeValue(MeasurementTime) as MeasurementTime,PatientId, MeasurementDate, SugarLevel_mgdl, SugarLevel_mmol, Comment, IncludeInGraph, StressLevel, IsAddedManually, Unit, IsUpdatedManually, DeviceId, DeviceClassDurationSettingId, Marking, IsInvalidData, GlucoseMeasurementID from GlucoseMeasurement where PatientId = " + patientId + " And " + dateRange + " IsDeleted = false order by Format(MeasurementDate,'yyyyMMdd'), TimeValue(MeasurementTime)";
                DataTable dataTable = connectionClass.ExecuteQuery(getQuery).Tables[0];
                // DayDuration reads DeviceClassDurationSettingId and Marking as non-nullable int
                // and short. A null in either column makes Field throw, and the catch then returns
                // null for the whole call, whereas the properties of the same name map null to 0.
                measures = dataTable.AsEnumerable().Select(data => new GlucoseMeasurement()
                {
                    GlucoseMeasurementID = data.Field<int>("GlucoseMeasurementID"),
                    PatientId = data.Field<int>("PatientId"),
                    MeasurementDate = data.Field<DateTime>("MeasurementDate").Date.Add(data.Field<DateTime>("MeasurementTime").TimeOfDay),
                    MeasurementTime = data.Field<DateTime>("MeasurementTime"),
                    SugarLevelMgDL = data.Field<decimal?>("SugarLevel_mgdl") == null ? 0 : data.Field<decimal>("SugarLevel_mgdl"),
                    StressLevel = data.Field<int?>("StressLevel"),
                    Comment = data.Field<string>("Comment"),
                    IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                    IsAddedManually = data.Field<bool>("IsAddedManually"),
                    IsUpdatedManually = data.Field<bool>("IsUpdatedManually"),
                    IsInvalidData = data.Field<bool>("IsInvalidData"),
                    Unit = data.Field<string>("Unit"),
                    SugarLevelMMOLL = data.Field<decimal?>("SugarLevel_mmol") == null ? 0 : data.Field<decimal>("SugarLevel_mmol"),
                    DeviceClassDurationSettingId = data.Field<int?>("DeviceClassDurationSettingId") == null ? 0 : data.Field<int>("DeviceClassDurationSettingId"),
                    Marking = Convert.ToInt16(data.Field<short?>("Marking") == null ? 0 : data.Field<short>("Marking")),
                    DayDuration = HelperMethods.GetDurationForGlucoseMeasurements(data.Field<int>("DeviceClassDurationSettingId"), data.Field<short>("Marking")) + ""
                }).ToList<GlucoseMeasurement>();

                 return measures;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Get List Of GlucoseMeasurement from GlucoseMeasurement Table For Last Measurement Screen
        /// </summary>
        /// <param name="patientId">Gets PatientId</param>
        /// <returns>List of GlucoseMeasurements from GlucoseMeasurement Table For Last Measurement Screen</returns>
        public List<GlucoseMeasurement> GetLastGlucoseMeasurement(int patientId)
        {
            // Returns all live readings a patient has on their latest measurement day, with the
            // latest time first, for the last-measurement screen.
            try
            {
                oConnectionClass = new ConnectionClass();
                // The subquery finds the patient's latest MeasurementDate over all live rows, and
                // the outer query keeps rows on that date only if it is not after today. When the
                // latest date lies in the future, it is filtered out and no earlier day is tried,
                // so the list comes back empty.
                string getQuery = "Select TimeValue(MeasurementTime) as MeasurementTime,PatientId, MeasurementDate, SugarLevel_mgdl, SugarLevel_mmol, Comment, IncludeInGraph, StressLevel, IsAddedManually, Unit, IsUpdatedManually, DeviceId, DeviceClassDurationSettingId, Marking, GlucoseMeasurementID from GlucoseMeasurement where PatientId = " + patientId + " and IsDeleted = false and MeasurementDate in (Select Max (MeasurementDate) from GlucoseMeasurement where PatientId =" + patientId + " and IsDeleted = false group by PatientId) AND Format(MeasurementDate,'yyyyMMdd') <= '" + DateTime.Now.ToString("yyyyMMdd", GeneralDeclaration.UserMachineCultureInfo) + "' order by MeasurementDate desc, MeasurementTime desc ";
                DataTable dataTable = oConnectionClass.ExecuteQuery(getQuery).Tables[0];
                // MeasurementDate is taken as stored here, not joined with the time as in the
                // other readers. DayDuration reads DeviceClassDurationSettingId and Marking as
                // non-nullable, so a null in either makes the whole result null through the catch.
                List<GlucoseMeasurement> lstGlucoseMeasurement = dataTable.AsEnumerable().Select(data => new GlucoseMeasurement()
                {
                    GlucoseMeasurementID = data.Field<int>("GlucoseMeasurementID"),
                    PatientId = HelperMethods.ConvertToInt(data.Field<int>("PatientId")),
                    MeasurementDate = data.Field<DateTime>("MeasurementDate"),
                    MeasurementTime = data.Field<DateTime>("MeasurementTime"),
                    SugarLevelMgDL = data.Field<decimal?>("SugarLevel_mgdl") == null ? 0 : data.Field<decimal>("SugarLevel_mgdl"),
                    SugarLevelStringForSettingsUnit = (data.Field<decimal?>("SugarLevel_mgdl") == null ? 0 : data.Field<decimal>("SugarLevel_mgdl")).ToString(),
                    Comment = data.Field<string>("Comment"),
                    IncludeInGraph = data.Field<bool>("IncludeInGraph"),
                    IsAddedManually = data.Field<bool>("IsAddedManually"),
                    IsUpdatedManually = data.Field<bool>("IsUpdatedManually"),
                    Unit = data.Field<string>("Unit"),
                    DayDuration = HelperMethods.GetDurationForGlucoseMeasurements(data.Field<int>("DeviceClassDurationSettingId"), data.Field<short>("Marking")) + "",
                    SugarLevelMMOLL = data.Field<decimal?>("SugarLevel_mmol") == null ? 0 : data.Field<decimal>("SugarLevel_mmol"),
                    DeviceClassDurationSettingId = data.Field<int?>("DeviceClassDurationSettingId") == null ? 0 : data.Field<int>("DeviceClassDurationSettingId"),
                    Marking = Convert.ToInt16(data.Field<short?>("Marking") == null ? 0 : data.Field<short>("Marking")),
                }).ToList<GlucoseMeasurement>();

                return lstGlucoseMeasurement;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }
        #endregion
    }
}
