/*
 * Stores and reads medication records and the links between medications and device measurements,
 * building each SQL statement as text and running it through a ConnectionClass. Medications are
 * soft-deleted by a flag, and the medication reads skip flagged rows. A measurement's links are
 * replaced by flagging its old link rows and inserting new ones. Each measurement kind (glucose,
 * blood pressure, scale, activity sensor) has its own nullable id column in
 * MeasurementMedicationRef, and a DeviceClassName value picks which column a statement uses.
 * Failures are written to the application error log and reported through return values (an error
 * string, 0 or null) instead of exceptions. Medication lists are also joined with the shared
 * lookup details to fill in display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Data
{
    /// <summary>
    /// Repository whose only state is the connection field. Most methods assign a new
    /// ConnectionClass to that field before doing anything else, so no statement depends on a
    /// connection left over from an earlier call.
    /// </summary>
    public class MedicationRepository
    {
        /// <summary>
        /// Object for connection class.
        /// </summary>
        ConnectionClass oConnectionClass;

        #region Public Methods

        /// <summary>
        /// To insert Medication record.
        /// </summary>
        /// <param name="medication">Medication</param>
        /// <returns>record inserted or not.</returns>
        public string InsertMedication(Medication medication)
        {
            try
            {
                // A new connection object for this call; it is also stored in the field that later
                // methods overwrite.
                oConnectionClass = new ConnectionClass();
                StringBuilder duplicateQuery = new StringBuilder();
                //Check duplicate exception.
                duplicateQuery.Append("Select MedicationName from [Medication] where ");
                // A name counts as a duplicate only for the same patient and only among rows not
                // flagged deleted, so a soft-deleted medication's name can be reused. Single
                // quotes are doubled so the name stays inside its SQL string literal; for example
                // St John's Wort is sent as 'St John''s Wort'. A null MedicationName throws here,
                // and the catch below turns that into "Error occurred.".
                duplicateQuery.Append(" MedicationName = '" + medication.MedicationName.Replace("'", "''") + "' And PatientId = " + medication.PatientId + " And IsDeleted = false");

                DataSet ds = new DataSet();
                // The first table of the returned DataSet holds the matching names, if there are
                // any.
                ds = oConnectionClass.ExecuteQuery(duplicateQuery.ToString());

                // Any match stops the method before the insert is built, so nothing is written and
                // the caller receives a message instead of a row count.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return "Duplicate record found.";
                }

                StringBuilder query = new StringBuilder();
                // IsDeleted and Revision are not in the column list, so this statement leaves them
                // to whatever the table supplies.
                query.Append("Insert Into [Medication](PatientId,MedicationName,Strength,StrengthUnit,Dose,DoseUnit,HowTaken,HowOftenTaken,ReasonForTaking,[Note],CreatedDate) ");

                query.Append("values( ");
                // PatientId is numeric and goes in unquoted; the text values below are quoted.
                query.Append(medication.PatientId + ", ");
                query.Append("'" + medication.MedicationName.Replace("'", "''") + "', ");

                // Strength is formatted with the user machine culture and sent as quoted text, so
                // the decimal separator in the SQL is whatever that culture uses, for example 2,5
                // rather than 2.5 under a comma-decimal culture.
                query.Append("'" + medication.Strength.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                // Each text field goes through Replace, so a null in any of StrengthUnit,
                // DoseUnit, HowTaken, HowOftenTaken, ReasonForTaking or Note throws, and the
                // method returns "Error occurred." without inserting.
                query.Append("'" + medication.StrengthUnit.Replace("'", "''") + "', ");
                query.Append("'" + medication.Dose.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                query.Append("'" + medication.DoseUnit.Replace("'", "''") + "',");
                query.Append("'" + medication.HowTaken.Replace("'", "''") + "',");
                query.Append("'" + medication.HowOftenTaken.Replace("'", "''") + "',");
                query.Append("'" + medication.ReasonForTaking.Replace("'", "''") + "',");
                query.Append("'" + medication.Note.Replace("'", "''") + "',");

                // CreatedDate is the local clock time at the moment the statement is built,
                // written as culture-formatted text.
                query.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "') ");

                int affectedRows = oConnectionClass.ExecuteNonQuery(query.ToString());

                // The result is ExecuteNonQuery's row count as text, so callers must tell a count
                // apart from the two message strings this method can also return.
                return affectedRows.ToString();
            }
            catch (Exception ex)
            {
                // Any exception, including one from building the query, is logged to the
                // application error log file and replaced by a fixed message.
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// To update Medication record.
        /// </summary>
        /// <param name="medication">Medication</param>
        /// <returns>Updated or not.</returns>
        public string UpdateMedication(Medication medication)
        {
            try
            {
                // Fresh connection for this update.
                oConnectionClass = new ConnectionClass();

                //Check duplicate exception.
                string duplicateQuery = "select MedicationName from Medication where MedicationId <> " + medication.MedicationId + " And MedicationName = '" + medication.MedicationName.Replace("'", "''") + "' And PatientId = " + medication.PatientId + " And Isdeleted = false";
                // The MedicationId <> condition leaves the row being edited out of the check, so
                // saving a medication under its own unchanged name passes. For example, updating
                // medication 12 named X finds no other row; but if medication 15 of the same
                // patient is also named X and not deleted, the update is refused.
                DataTable dt = oConnectionClass.ExecuteQuery(duplicateQuery).Tables[0];

                if (dt.Rows.Count > 0)
                {
                    // When a duplicate is found the update is skipped, and the text message is
                    // returned in place of a count.
                    return "Duplicate record found.";
                }

                StringBuilder query = new StringBuilder();
                query.Append("Update Medication set ");
                // PatientId is rewritten too, so the update can move a medication to another
                // patient; the duplicate check above already used the new PatientId.
                query.Append("PatientId = " + medication.PatientId + ", ");
                query.Append("MedicationName = '" + medication.MedicationName.Replace("'", "''") + "', ");

                // Strength and Dose are quoted, culture-formatted text, the same as in
                // InsertMedication.
                query.Append("Strength = '" + medication.Strength.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("StrengthUnit = '" + medication.StrengthUnit.Replace("'", "''") + "', ");
                query.Append("Dose = '" + medication.Dose.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("DoseUnit = '" + medication.DoseUnit.Replace("'", "''") + "', ");
                query.Append("HowTaken = '" + medication.HowTaken.Replace("'", "''") + "', ");
                query.Append("HowOftenTaken = '" + medication.HowOftenTaken.Replace("'", "''") + "', ");
                query.Append("ReasonForTaking = '" + medication.ReasonForTaking.Replace("'", "''") + "', ");
                // Note is bracketed in the SQL, as it is in the insert and the selects.
                query.Append("[Note] = '" + medication.Note.Replace("'", "''") + "', ");

                // UpdatedDate is stamped with the local time; CreatedDate is left untouched.
                query.Append("UpdatedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                // Revision is incremented inside the SQL from the stored value, so each successful
                // update adds exactly one whatever the entity object holds.
                query.Append("Revision = Revision + 1 ");
                // When no row has this MedicationId, nothing changes and the method returns "0".
                query.Append("where MedicationId = " + medication.MedicationId);

                int affectedRows = oConnectionClass.ExecuteNonQuery(query.ToString());

                // Affected-row count as text, or one of the message strings above.
                return affectedRows.ToString();
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// To Delete multiple Medication records.
        /// </summary>
        /// <returns>record Deleted or not.</returns>
        public int DeleteMedicationList(List<int> medicationID)
        {
            try
            {
                // Fresh connection; DeleteMultipleMeasurementMedicationRefOnMedicationID replaces
                // it again later in this call.
                oConnectionClass = new ConnectionClass();
                int affectedRows = 0;

                // Joins the ids with commas and no leading comma: [3, 7, 9] becomes "3,7,9". The
                // counter only marks that the first id has been written. An empty list leaves the
                // string empty, so the statement ends in IN().
                int counter = 0;
                string listOfMedicationID = string.Empty;
                foreach (int id in medicationID)
                {
                    if (counter == 0)
                    {
                        listOfMedicationID = id.ToString();
                        counter++;
                    }
                    else
                        listOfMedicationID = listOfMedicationID + "," + id;
                }

                StringBuilder query = new StringBuilder();
                query.Append("Update Medication set ");
                // This is a soft delete: rows stay in the table with IsDeleted set, Revision
                // bumped and DeletedDate stamped. The medication reads filter on IsDeleted and so
                // stop returning these rows.
                query.Append("IsDeleted = true, ");
                query.Append("Revision = Revision + 1, ");
                query.Append("DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' ");
                query.Append("where MedicationId IN(" + listOfMedicationID + ")");

                affectedRows = oConnectionClass.ExecuteNonQuery(query.ToString());
                // Links to measurements are flagged only when at least one medication row changed,
                // and they are matched by MedicationId across every measurement kind. That helper
                // catches and logs its own errors, so the count returned here reflects only the
                // Medication update.
                if (affectedRows != 0)
                    DeleteMultipleMeasurementMedicationRefOnMedicationID(medicationID);

                // Number of medication rows flagged.
                return affectedRows;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                // On error the result is 0, the same value as when no id matched.
                return 0;
            }
        }

        /// <summary>
        /// To select Medications by patient id.
        /// </summary>
        /// <returns>On success List of medications else Null.</returns>
        public List<Medication> SelectMedicationByPatientId(int patientId)
        {
            try
            {
                // Fresh connection for this read.
                oConnectionClass = new ConnectionClass();
                CommonRepository obj = new CommonRepository();
                // Only the patient's rows that are not flagged deleted; PatientId itself is not
                // selected, so it is not set on the results.
                string query = "select MedicationId,MedicationName,Strength,StrengthUnit,Dose,DoseUnit,HowTaken,HowOftenTaken,ReasonForTaking,[Note] from Medication where IsDeleted = false and PatientID=" + patientId;
                DataTable dt = new DataTable();
                // The first table of the result holds the rows.
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                // The DoseUnit lookup list for the current app culture is fetched once, and that
                // same list is attached to every returned medication as lstDoseUnit.
                var lookup = obj.GetLookupDetailsByLookupName(Lookup.DoseUnit.ToString(), GeneralDeclaration.CurrentAppCulture);
                // First pass: each row becomes a Medication through the HelperMethods converters.
                // Field<int> and Field<decimal> throw on a database NULL, which ends in the catch
                // and a null result. The display values built here join the raw stored unit codes;
                // when there are rows, the second pass builds them again from lookup text.
                List<Medication> medicationLst = dt.AsEnumerable()
                    .Select(data => new Medication()
                    {
                        MedicationId = HelperMethods.ConvertToInt(data.Field<int>("MedicationId")),
                        MedicationName = HelperMethods.ConvertToString(data.Field<string>("MedicationName")),
                        Strength = HelperMethods.ConvertToDecimal(data.Field<decimal>("Strength")),
                        StrengthUnit = HelperMethods.ConvertToString(data.Field<string>("StrengthUnit")),
                        Dose = HelperMethods.ConvertToDecimal(data.Field<decimal>("Dose")),
                        DoseUnit = HelperMethods.ConvertToString(data.Field<string>("DoseUnit")),
                        HowTaken = HelperMethods.ConvertToString(data.Field<string>("HowTaken")),
                        HowOftenTaken = HelperMethods.ConvertToString(data.Field<string>("HowOftenTaken")),
                        ReasonForTaking = HelperMethods.ConvertToString(data.Field<string>("ReasonForTaking")),
                        Note = HelperMethods.ConvertToString(data.Field<string>("Note")),
                        DoseDisplayValue = HelperMethods.ConvertToString(HelperMethods.ConvertToDecimal(data.Field<decimal>("Dose"))) + " " + HelperMethods.ConvertToString(data.Field<string>("DoseUnit")),
                        StrengthDisplayValue = HelperMethods.ConvertToString(HelperMethods.ConvertToDecimal(data.Field<decimal>("Strength"))) + " " + HelperMethods.ConvertToString(data.Field<string>("StrengthUnit")),
                        lstDoseUnit = lookup
                    }).ToList<Medication>();

                // An empty result skips the lookup join and is returned as an empty list, not
                // null.
                if (medicationLst != null && medicationLst.Count > 0)
                {
                    // Three left joins with the shared lookup details, each filtered by lookup
                    // name (DoseUnit, StrengthUnit, HowTaken) and matched on the stored code
                    // against the lookup Value. DefaultIfEmpty keeps a medication with no matching
                    // entry and leaves that lookup null. A medication appears once for each
                    // matching combination, so two entries with the same Value under one name
                    // would return it twice. HowOftenTaken is not looked up and is copied as
                    // stored.
                    List<Medication> mainList = (from data in medicationLst
                                                 join ld in GeneralDeclaration.lstLookupDetails.Where(l => l.Name == Lookup.DoseUnit.ToString())
                                                     on data.DoseUnit equals ld.Value into j
                                                 from ld in j.DefaultIfEmpty()
                                                 join ld1 in GeneralDeclaration.lstLookupDetails.Where(l => l.Name == Lookup.StrengthUnit.ToString())
                                                     on data.StrengthUnit equals ld1.Value into lookuplist
                                                 from ld1 in lookuplist.DefaultIfEmpty()
                                                 join ld2 in GeneralDeclaration.lstLookupDetails.Where(l => l.Name == Lookup.HowTaken.ToString())
                                                     on data.HowTaken equals ld2.Value into lookuplist1
                                                 from ld2 in lookuplist1.DefaultIfEmpty()
                                                 select new Medication()
                                                 {
                                                     // A dose of 0 gives empty text. Otherwise the text
                                                     // is the converted dose, a space and the unit's
                                                     // DisplayText; when no lookup entry matched, the
                                                     // space is followed by nothing. A negative dose
                                                     // still passes the == 0 test and is shown. Strength
                                                     // follows the same rule with the StrengthUnit
                                                     // lookup.
                                                     DoseDisplayValue = HelperMethods.ConvertToDecimal(data.Dose) == 0 ? string.Empty : HelperMethods.ConvertToString(HelperMethods.ConvertToDecimal(data.Dose)) + " " + ((ld == null) ? string.Empty : ld.DisplayText),
                                                     DoseUnitDisplayText = ld == null ? string.Empty : ld.DisplayText,
                                                     StrengthDisplayValue = HelperMethods.ConvertToDecimal(data.Strength) == 0 ? string.Empty : HelperMethods.ConvertToString(HelperMethods.ConvertToDecimal(data.Strength)) + " " + ((ld1 == null) ? string.Empty : ld1.DisplayText),
                                                     HowTakenDisplayValue = ld2 == null ? string.Empty : ld2.DisplayText,
                                                     MedicationId = data.MedicationId,
                                                     MedicationName = data.MedicationName,
                                                     Strength = data.Strength,
                                                     StrengthUnit = data.StrengthUnit,
                                                     Dose = data.Dose,
                                                     DoseUnit = data.DoseUnit,
                                                     HowTaken = data.HowTaken,
                                                     HowOftenTaken = data.HowOftenTaken,
                                                     ReasonForTaking = data.ReasonForTaking,
                                                     Note = data.Note,
                                                     DoseDisplayValueOnly = data.Dose > 0 ? data.Dose.ToString() : string.Empty,
                                                     DoseUnitLookupText = ld == null ? string.Empty : ld.DisplayText,
                                                     StrengthUnitLookupText = ld1 == null ? string.Empty : ld1.DisplayText,
                                                     lstDoseUnit = data.lstDoseUnit
                                                 }).ToList<Medication>();

                    // Returns the rebuilt list, whose display fields carry lookup text in place of
                    // raw codes.
                    return mainList;
                }
                else
                    return medicationLst;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                // Null means the read or the mapping failed; a patient with no medications gets an
                // empty list instead.
                return null;
            }
        }

        /// <summary>
        /// To select all Medications.
        /// </summary>
        /// <returns>On success List of medications else Null.</returns>
        public List<Medication> SelectAllMedication()
        {
            try
            {
                // Fresh connection for this read.
                oConnectionClass = new ConnectionClass();
                // Same columns as the per-patient read plus PatientID, with no patient filter:
                // every non-deleted medication.
                string query = "select MedicationId,PatientID,MedicationName,Strength,StrengthUnit,Dose,DoseUnit,HowTaken,HowOftenTaken,ReasonForTaking,[Note] from Medication where IsDeleted = false";

                DataTable dt = new DataTable();
                // The first table of the result holds the rows.
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];
                CommonRepository obj = new CommonRepository();
                // One DoseUnit lookup list for the current app culture, shared by every returned
                // medication.
                var lookup = obj.GetLookupDetailsByLookupName(Lookup.DoseUnit.ToString(), GeneralDeclaration.CurrentAppCulture);

                // Same first-pass mapping as SelectMedicationByPatientId, with PatientId added; a
                // database NULL in a numeric column throws and leads to a null result.
                List<Medication> medicationLst = dt.AsEnumerable()
                    .Select(data => new Medication()
                     {
                         MedicationId = HelperMethods.ConvertToInt(data.Field<int>("MedicationId")),
                         PatientId = HelperMethods.ConvertToInt(data.Field<int>("PatientID")),
                         MedicationName = HelperMethods.ConvertToString(data.Field<string>("MedicationName")),
                         Strength = HelperMethods.ConvertToDecimal(data.Field<decimal>("Strength")),
                         StrengthUnit = HelperMethods.ConvertToString(data.Field<string>("StrengthUnit")),
                         Dose = HelperMethods.ConvertToDecimal(data.Field<decimal>("Dose")),
                         DoseUnit = HelperMethods.ConvertToString(data.Field<string>("DoseUnit")),
                         HowTaken = HelperMethods.ConvertToString(data.Field<string>("HowTaken")),
                         HowOftenTaken = HelperMethods.ConvertToString(data.Field<string>("HowOftenTaken")),
                         ReasonForTaking = HelperMethods.ConvertToString(data.Field<string>("ReasonForTaking")),
                         Note = HelperMethods.ConvertToString(data.Field<string>("Note")),
                         DoseDisplayValue = HelperMethods.ConvertToString(HelperMethods.ConvertToDecimal(data.Field<decimal>("Dose"))) + " " + HelperMethods.ConvertToString(data.Field<string>("DoseUnit")),
                         StrengthDisplayValue = HelperMethods.ConvertToString(HelperMethods.ConvertToDecimal(data.Field<decimal>("Strength"))) + " " + HelperMethods.ConvertToString(data.Field<string>("StrengthUnit")),
                         lstDoseUnit = lookup
                     }).ToList<Medication>();
                // With no rows, the empty list is returned and the lookup join is skipped.
                if (medicationLst != null && medicationLst.Count > 0)
                {
                    // Same three left joins and display rules as SelectMedicationByPatientId.
                    List<Medication> mainList = (from data in medicationLst
                                                 join ld in GeneralDeclaration.lstLookupDetails.Where(l => l.Name == Lookup.DoseUnit.ToString())
                                                     on data.DoseUnit equals ld.Value into j
                                                 from ld in j.DefaultIfEmpty()
                                                 join ld1 in GeneralDeclaration.lstLookupDetails.Where(l => l.Name == Lookup.StrengthUnit.ToString())
                                                     on data.StrengthUnit equals ld1.Value into lookuplist
                                                 from ld1 in lookuplist.DefaultIfEmpty()
                                                 join ld2 in GeneralDeclaration.lstLookupDetails.Where(l => l.Name == Lookup.HowTaken.ToString())
                                                     on data.HowTaken equals ld2.Value into lookuplist1
                                                 from ld2 in lookuplist1.DefaultIfEmpty()
                                                 select new Medication()
                                                 {
                                                     // PatientId is carried through so callers can group
                                                     // the results by patient.
                                                     PatientId = data.PatientId,
                                                     DoseDisplayValue = HelperMethods.ConvertToDecimal(data.Dose) == 0 ? string.Empty : HelperMethods.ConvertToString(HelperMethods.ConvertToDecimal(data.Dose)) + " " + ((ld == null) ? string.Empty : ld.DisplayText),
                                                     DoseUnitDisplayText = ld == null ? string.Empty : ld.DisplayText,
                                                     StrengthDisplayValue = HelperMethods.ConvertToDecimal(data.Strength) == 0 ? string.Empty : HelperMethods.ConvertToString(HelperMethods.ConvertToDecimal(data.Strength)) + " " + ((ld1 == null) ? string.Empty : ld1.DisplayText),
                                                     HowTakenDisplayValue = ld2 == null ? string.Empty : ld2.DisplayText,
                                                     MedicationId = data.MedicationId,
                                                     MedicationName = data.MedicationName,
                                                     Strength = data.Strength,
                                                     StrengthUnit = data.StrengthUnit,
                                                     Dose = data.Dose,
                                                     DoseUnit = data.DoseUnit,
                                                     HowTaken = data.HowTaken,
                                                     HowOftenTaken = data.HowOftenTaken,
                                                     ReasonForTaking = data.ReasonForTaking,
                                                     Note = data.Note,
                                                     DoseDisplayValueOnly = data.Dose > 0 ? data.Dose.ToString() : string.Empty,
                                                     DoseUnitLookupText = ld == null ? string.Empty : ld.DisplayText,
                                                     StrengthUnitLookupText = ld1 == null ? string.Empty : ld1.DisplayText,
                                                     lstDoseUnit = data.lstDoseUnit
                                                 }).ToList<Medication>();


                    // Returns the joined list with lookup display text.
                    return mainList;
                }
                else
                    return medicationLst;
                
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                // Null on any failure.
                return null;
            }
        }

        /// <summary>
        /// To select medication by id.
        /// </summary>
        public Medication SelectMedicationById(int MedicationId)
        {
            try
            {
                // Fresh connection for this read.
                oConnectionClass = new ConnectionClass();
                // Looks up one medication by id, skipping it when it is flagged deleted.
                string query = "select MedicationId,MedicationName,Strength,StrengthUnit,Dose,DoseUnit,HowTaken,HowOftenTaken,ReasonForTaking,[Note] from Medication where IsDeleted = false and MedicationId =" + MedicationId;
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];


                // Unlike the list reads, no HelperMethods converters are used: null text columns
                // stay null, while a NULL in MedicationId, Strength or Dose throws and the method
                // returns null. FirstOrDefault gives null when the id is missing or deleted.
                // Display fields and lstDoseUnit are not filled.
                Medication obj = dt.AsEnumerable()
                    .Select(data => new Medication()
                    {
                        MedicationId = data.Field<int>("MedicationId"),
                        MedicationName = data.Field<string>("MedicationName"),
                        Strength = data.Field<decimal>("Strength"),
                        StrengthUnit = data.Field<string>("StrengthUnit"),
                        Dose = data.Field<decimal>("Dose"),
                        DoseUnit = data.Field<string>("DoseUnit"),
                        HowTaken = data.Field<string>("HowTaken"),
                        HowOftenTaken = data.Field<string>("HowOftenTaken"),
                        ReasonForTaking = data.Field<string>("ReasonForTaking"),
                        Note = data.Field<string>("Note"),
                    }).FirstOrDefault();

                // Null here can mean either not found or failed; callers cannot tell which.
                return obj;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// To insert MeasurementMedicationRef record.
        /// </summary>
        /// <param name="measurementMedicationRefObj">MeasurementMedicationRef</param>
        public string InsertMeasurementMedicationRef(MeasurementMedicationRef measurementMedicationRefObj)
        {
            try
            {
                // Fresh connection for this insert.
                oConnectionClass = new ConnectionClass();
                StringBuilder query = new StringBuilder();
                query.Append("INSERT INTO MeasurementMedicationRef");
                // The column order has to line up with the values appended below. Note that
                // BPMeasurementId is written into the MeasurementID column.
                query.Append("(MedicationId, GlucoseMeasurementId, MeasurementID,ScaleMeasurementID,ASMeasurementDetailID, PatientId, Dose, DoseUnit, HowOftenTaken, CreatedDate, IsDeleted)");
                query.Append("VALUES(");
                query.Append(measurementMedicationRefObj.MedicationId.ToString() + ",");
                // Each measurement id that has no value is written as the SQL keyword NULL. This
                // method does not require that exactly one of the four ids be set.
                query.Append((measurementMedicationRefObj.GlucoseMeasurementId.HasValue ? measurementMedicationRefObj.GlucoseMeasurementId.Value.ToString() : "NULL") + ",");
                query.Append((measurementMedicationRefObj.BPMeasurementId.HasValue ? measurementMedicationRefObj.BPMeasurementId.Value.ToString() : "NULL") + ",");
                query.Append((measurementMedicationRefObj.ScaleMeasurementId.HasValue ? measurementMedicationRefObj.ScaleMeasurementId.Value.ToString() : "NULL") + ",");
                query.Append((measurementMedicationRefObj.ASMeasurementDetailId.HasValue ? measurementMedicationRefObj.ASMeasurementDetailId.Value.ToString() : "NULL") + ",");
                query.Append(measurementMedicationRefObj.PatientId + ",");
                // Dose is quoted, culture-formatted text, the same as in the Medication
                // statements.
                query.Append("'" + measurementMedicationRefObj.Dose.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                // A null DoseUnit or HowOftenTaken is stored as an empty string rather than NULL.
                query.Append("'" + (measurementMedicationRefObj.DoseUnit ?? string.Empty).Replace("'", "''") + "',");
                query.Append("'" + (measurementMedicationRefObj.HowOftenTaken ?? string.Empty).Replace("'", "''") + "',");
                query.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                // New links always start with IsDeleted set to 0.
                query.Append("0)");

                int affectedRows = oConnectionClass.ExecuteNonQuery(query.ToString());

                // Row count as text, or "Error occurred." after a logged failure.
                return affectedRows.ToString();
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// To insert MeasurementMedicationRef record.
        /// </summary>
        /// <param name="lstmeasurementMedicationRef">MeasurementMedicationRef</param>
        public string InsertMeasurementMedicationRef(List<MeasurementMedicationRef> lstmeasurementMedicationRef)
        {
            try
            {
                // Fresh connection for the whole batch.
                oConnectionClass = new ConnectionClass();
                // Builds one INSERT per item, with the same column mapping as the single-item
                // overload, and runs them all together afterwards. An empty input list produces an
                // empty statement list.
                List<string> sqlQuery = new List<string>();
                foreach (MeasurementMedicationRef measurementMedicationRefObj in lstmeasurementMedicationRef)
                {
                    StringBuilder query = new StringBuilder();
                    query.Append("INSERT INTO MeasurementMedicationRef");
                    query.Append("(MedicationId, GlucoseMeasurementId, MeasurementID,ScaleMeasurementID,ASMeasurementDetailID, PatientId, Dose, DoseUnit, HowOftenTaken, CreatedDate, IsDeleted)");
                    query.Append("VALUES(");
                    query.Append(measurementMedicationRefObj.MedicationId.ToString() + ",");
                    query.Append((measurementMedicationRefObj.GlucoseMeasurementId.HasValue ? measurementMedicationRefObj.GlucoseMeasurementId.Value.ToString() : "NULL") + ",");
                    query.Append((measurementMedicationRefObj.BPMeasurementId.HasValue ? measurementMedicationRefObj.BPMeasurementId.Value.ToString() : "NULL") + ",");
                    query.Append((measurementMedicationRefObj.ScaleMeasurementId.HasValue ? measurementMedicationRefObj.ScaleMeasurementId.Value.ToString() : "NULL") + ",");
                    query.Append((measurementMedicationRefObj.ASMeasurementDetailId.HasValue ? measurementMedicationRefObj.ASMeasurementDetailId.Value.ToString() : "NULL") + ",");
                    query.Append(measurementMedicationRefObj.PatientId + ",");
                    query.Append("'" + measurementMedicationRefObj.Dose.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    query.Append("'" + (measurementMedicationRefObj.DoseUnit ?? string.Empty).Replace("'", "''") + "',");
                    query.Append("'" + (measurementMedicationRefObj.HowOftenTaken ?? string.Empty).Replace("'", "''") + "',");
                    query.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                    query.Append("0)");
                    sqlQuery.Add(query.ToString());
                }
                // The whole statement list is handed to ExecuteNonQueryList, and its returned
                // count is what the caller receives.
                int affectedRows = oConnectionClass.ExecuteNonQueryList(sqlQuery);

                return affectedRows.ToString();
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                // A null list or any exception is logged and reported as "Error occurred.".
                return "Error occurred.";
            }
        }


        /// <summary>
        /// To insert updated MeasurementMedicationRef record.
        /// </summary>
        /// <param name="measurementMedicationRefObj">MeasurementMedicationRef</param>
        /// <param name="currentTab">we use this parameter to update our records based on selected tab.</param>
        public string InsertSingleMeasurementMedicationRef(List<MeasurementMedicationRef> measurementMedicationRefObj, DeviceClassName currentTab, int MeasurementID = 0)
        {
            try
            {
                // Fresh connection; both the clearing update and the later inserts use it.
                oConnectionClass = new ConnectionClass();
                int affectedRows = 0;
                List<string> sqlQuery = new List<string>();
                StringBuilder query = new StringBuilder();
                // Before inserting, every link row of this one measurement is flagged deleted, so
                // the incoming list fully replaces the old selection instead of adding to it.
                query.Append("Update MeasurementMedicationRef SET IsDeleted = 1 WHERE ");
                // The tab chooses the id column: Glucose uses GlucoseMeasurementId, BloodPressure uses
                // MeasurementID, Scale uses ScaleMeasurementID, and ActivitySensor uses
                // ASMeasurementDetailID. The same mapping is used in every method below.
                if(currentTab == DeviceClassName.Glucose)
                    query.Append("GlucoseMeasurementId = " + MeasurementID);
                else if (currentTab == DeviceClassName.BloodPressure)
                    query.Append("MeasurementID = " + MeasurementID);
                else if (currentTab == DeviceClassName.Scale)
                    query.Append("ScaleMeasurementID = " + MeasurementID);
                else if (currentTab == DeviceClassName.ActivitySensor)
                    query.Append("ASMeasurementDetailID = " + MeasurementID);
                // The count from the clearing update is discarded. This statement runs on its own
                // before the inserts, so the old links are already flagged by the time the inserts
                // run. If MeasurementID is left at its default of 0, both steps target measurement
                // id 0.
                oConnectionClass.ExecuteNonQuery(query.ToString());
                
                // A null list clears the measurement's links and inserts nothing.
                if (measurementMedicationRefObj != null)
                {
                    foreach (MeasurementMedicationRef obj in measurementMedicationRefObj)
                    {
                        query = new StringBuilder();
                        query.Append("INSERT INTO MeasurementMedicationRef");
                        query.Append("(MedicationId, GlucoseMeasurementId, MeasurementID,ScaleMeasurementID, ASMeasurementDetailID, PatientId, Dose, DoseUnit, HowOftenTaken, CreatedDate, IsDeleted)");
                        query.Append("VALUES(");
                        query.Append(obj.MedicationId.ToString() + ",");
                        // The id column is chosen from currentTab and filled with the
                        // MeasurementID argument; the measurement id properties on each item are
                        // ignored. MedicationId, PatientId, Dose, DoseUnit and HowOftenTaken still
                        // come from the item.
                        query.Append((currentTab.Equals(DeviceClassName.Glucose) ? MeasurementID.ToString() : "NULL") + ",");
                        query.Append((currentTab.Equals(DeviceClassName.BloodPressure) ? MeasurementID.ToString() : "NULL") + ",");
                        query.Append((currentTab.Equals(DeviceClassName.Scale) ? MeasurementID.ToString() : "NULL") + ",");
                        query.Append((currentTab.Equals(DeviceClassName.ActivitySensor) ? MeasurementID.ToString() : "NULL") + ",");
                        query.Append(obj.PatientId + ",");
                        query.Append("'" + obj.Dose.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                        query.Append("'" + (obj.DoseUnit ?? string.Empty).Replace("'", "''") + "',");
                        query.Append("'" + (obj.HowOftenTaken ?? string.Empty).Replace("'", "''") + "',");
                        query.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                        query.Append("0)");
                        sqlQuery.Add(query.ToString());
                    }
                }
                // The insert statements run together; when the list was null or empty, an empty
                // statement list is passed.
                affectedRows = oConnectionClass.ExecuteNonQueryList(sqlQuery);

                // The returned count covers only the inserts, not the clearing update.
                return affectedRows.ToString();
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// To insert updated MeasurementMedicationRef record.
        /// </summary>
        /// <param name="measurementMedicationRefObj">MeasurementMedicationRef</param>
        /// <param name="currentTab">we use this parameter to update our records based on selected tab.</param>
        public string InsertMultipleMeasurementMedicationRef(List<MeasurementMedicationRef> measurementMedicationRefObj, DeviceClassName currentTab, List<int> MeasurementID)
        {
            try
            {
                // Fresh connection for the clear and the inserts.
                oConnectionClass = new ConnectionClass();
                int affectedRows = 0;
                
                // Joins the measurement ids with commas, for example [4, 5] becomes "4,5"; an
                // empty list leaves it empty.
                int counter = 0;
                string listOfMeasurementID = string.Empty;
                foreach (int id in MeasurementID)
                {
                    if (counter == 0)
                    {
                        listOfMeasurementID = id.ToString();
                        counter++;
                    }
                    else
                        listOfMeasurementID = listOfMeasurementID + "," + id;
                }

                StringBuilder query = new StringBuilder();
                // Flags the existing links of every listed measurement of this kind in one
                // statement, using the same column mapping as
                // InsertSingleMeasurementMedicationRef.
                query.Append("Update MeasurementMedicationRef SET IsDeleted = 1 WHERE ");
                if (currentTab == DeviceClassName.Glucose)
                    query.Append("GlucoseMeasurementId IN(" + listOfMeasurementID + ")");
                else if (currentTab == DeviceClassName.BloodPressure)
                    query.Append("MeasurementID IN(" + listOfMeasurementID + ")");
                else if (currentTab == DeviceClassName.Scale)
                    query.Append("ScaleMeasurementID IN(" + listOfMeasurementID + ")");
                else if (currentTab == DeviceClassName.ActivitySensor)
                    query.Append("ASMeasurementDetailID IN(" + listOfMeasurementID + ")");
                // The clearing count is discarded, and the statement runs before and apart from
                // the inserts.
                oConnectionClass.ExecuteNonQuery(query.ToString());

                // A null list leaves affectedRows at 0, so the method returns "0" after clearing.
                if (measurementMedicationRefObj != null)
                {
                    List<string> sqlQuery = new List<string>();
                    // Builds the cross product: every measurement gets every medication in the
                    // list. For example, 2 measurement ids and 3 medications give 6 INSERT
                    // statements.
                    foreach (int id in MeasurementID)
                    {
                        foreach (MeasurementMedicationRef obj in measurementMedicationRefObj)
                        {
                            query = new StringBuilder();
                            query.Append("INSERT INTO MeasurementMedicationRef");
                            query.Append("(MedicationId, GlucoseMeasurementId, MeasurementID, ScaleMeasurementID, ASMeasurementDetailID, PatientId, Dose, DoseUnit, HowOftenTaken, CreatedDate, IsDeleted)");
                            query.Append("VALUES(");
                            query.Append(obj.MedicationId.ToString() + ",");
                            // Only the column for currentTab gets the current measurement id; the
                            // other three are NULL.
                            query.Append((currentTab.Equals(DeviceClassName.Glucose) ? id.ToString() : "NULL") + ",");
                            query.Append((currentTab.Equals(DeviceClassName.BloodPressure) ? id.ToString() : "NULL") + ",");
                            query.Append((currentTab.Equals(DeviceClassName.Scale) ? id.ToString() : "NULL") + ",");
                            query.Append((currentTab.Equals(DeviceClassName.ActivitySensor) ? id.ToString() : "NULL") + ",");
                            query.Append(obj.PatientId + ",");
                            query.Append("'" + obj.Dose.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                            query.Append("'" + (obj.DoseUnit ?? string.Empty).Replace("'", "''") + "',");
                            query.Append("'" + (obj.HowOftenTaken ?? string.Empty).Replace("'", "''") + "',");
                            query.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                            query.Append("0)");
                            sqlQuery.Add(query.ToString());
                        }
                    }
                    // All the inserts run together as a list.
                    affectedRows = oConnectionClass.ExecuteNonQueryList(sqlQuery);
                }
                // Count of inserted links as text, "0" when the list was null, or "Error
                // occurred." after a failure.
                return affectedRows.ToString();
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// To update MeasurementMedicationRef
        /// </summary>
        /// <param name="measurementMedicationRefObj">MeasurementMedicationRef</param>
        /// <returns>0 if record not updated.</returns>
        public string UpdateMeasurementMedicationRef(MeasurementMedicationRef measurementMedicationRefObj)
        {
            try
            {
                return null;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return "Error occurred.";
            }
        }

        /// <summary>
        /// To delete multiple MeasurementMedicationRef records.
        /// </summary>
        /// <param name="measurementID">List of medication ID</param>
        public void DeleteMultipleMeasurementMedicationRefOnMedicationID(List<int> measurementID)
        {
            try
            {
                // Fresh connection for this update.
                oConnectionClass = new ConnectionClass();
                string listOfID = string.Empty;
                int counter = 0;
                // The ids are medication ids, as passed by DeleteMedicationList, and are joined
                // with commas, for example [3, 7] becomes "3,7".
                foreach (int id in measurementID)
                {
                    if (counter == 0)
                    {
                        listOfID = id.ToString();
                        counter++;
                    }
                    else
                        listOfID = listOfID + "," + id;
                }
                StringBuilder query = new StringBuilder();
                // Flags every link of the listed medications whatever the measurement kind,
                // because it matches on MedicationId instead of a measurement column.
                query.Append("Update MeasurementMedicationRef SET IsDeleted = 1 WHERE MedicationId IN( " + listOfID + ")");
                oConnectionClass.ExecuteNonQuery(query.ToString());
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; because the method returns void, the caller is
                // not told.
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
            }
        }

        /// <summary>
        /// Flags deleted every link of the listed measurements of one kind, choosing the column by
        /// deviceClassName. The ids are joined as in the other list deletes, for example [4, 5]
        /// becomes IN( 4,5). Errors are logged and not returned.
        /// </summary>
        public void DeleteMultipleMeasurementMedicationRef(List<int> measurementID, DeviceClassName deviceClassName)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder query = new StringBuilder();
                string listOfID = string.Empty;
                int counter = 0;
                foreach (int id in measurementID)
                {
                    if (counter == 0)
                    {
                        listOfID = id.ToString();
                        counter++;
                    }
                    else
                        listOfID = listOfID + "," + id;
                }
                // The column mapping matches the one in InsertSingleMeasurementMedicationRef.
                query.Append("Update MeasurementMedicationRef SET IsDeleted = 1 WHERE ");
                if (deviceClassName == DeviceClassName.Glucose)
                    query.Append("GlucoseMeasurementId IN( " + listOfID + ")");
                else if (deviceClassName == DeviceClassName.BloodPressure)
                    query.Append("MeasurementID IN( " + listOfID + ")");
                else if (deviceClassName == DeviceClassName.Scale)
                    query.Append("ScaleMeasurementID IN( " + listOfID + ")");
                else if (deviceClassName == DeviceClassName.ActivitySensor)
                    query.Append("ASMeasurementDetailID IN( " + listOfID + ")");
                // The affected count is ignored.
                oConnectionClass.ExecuteNonQuery(query.ToString());
            }
            catch (Exception ex)
            {
                // A failure is only logged; the caller gets no signal.
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
            }
        }

        /// <summary>
        /// To select MeasurementMedicationRef by patient id.
        /// </summary>
        /// <returns>On success List of MeasurementMedicationRef else Null.</returns>
        public List<MeasurementMedicationRef> GetSelectedMedicinesByPatientID(int patientId, DeviceClassName deviceClassName)
        {
            try
            {
                // Fresh connection for this read.
                oConnectionClass = new ConnectionClass();
                // Starts from all active link rows; the kind filter and the patient filter are
                // added below.
                string query = "SELECT MedicationId,HowOftenTaken,Dose,DoseUnit,GlucoseMeasurementId,MeasurementID,ScaleMeasurementID,ASMeasurementDetailID,PatientID FROM MeasurementMedicationRef where IsDeleted = 0";
                // The kind is chosen by requiring its id column to be non-null. A DeviceClassName
                // other than these four adds no kind filter and returns the patient's active links
                // of every kind.
                if (deviceClassName == DeviceClassName.Glucose)
                {
                    query = query + " and GlucoseMeasurementId Is Not Null";
                }
                else if (deviceClassName == DeviceClassName.BloodPressure)
                {
                    query = query + " and MeasurementID Is Not Null";
                }
                else if (deviceClassName == DeviceClassName.Scale)
                {
                    query = query + " and ScaleMeasurementID Is Not Null";
                }
                else if (deviceClassName == DeviceClassName.ActivitySensor)
                {
                    query = query + " and ASMeasurementDetailID Is Not Null";
                }
                // The patient filter is always added last.
                query = query + " and PatientId=" + patientId;
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                // The measurement id columns are read as int?, so a NULL becomes null.
                // MedicationId, Dose and PatientID are read as non-nullable, and a NULL in any of
                // them throws and the method returns null. DoseDisplayValueOnly is empty for a
                // dose of 0 or below; otherwise it is the decimal's own ToString, for example 2.50
                // gives "2.50".
                List<MeasurementMedicationRef> medicationRefLst = dt.AsEnumerable()
                    .Select(data => new MeasurementMedicationRef()
                    {
                        MedicationId = data.Field<int>("MedicationId"),
                        HowOftenTaken = data.Field<string>("HowOftenTaken"),
                        Dose = data.Field<decimal>("Dose"),
                        DoseDisplayValueOnly = data.Field<decimal>("Dose") > 0 ? data.Field<decimal>("Dose").ToString() : string.Empty,
                        DoseUnit = data.Field<string>("DoseUnit"),
                        GlucoseMeasurementId = data.Field<int?>("GlucoseMeasurementId"),
                        BPMeasurementId = data.Field<int?>("MeasurementID"),
                        ScaleMeasurementId = data.Field<int?>("ScaleMeasurementID"),
                        ASMeasurementDetailId = data.Field<int?>("ASMeasurementDetailID"),
                        PatientId = data.Field<int>("PatientID")
                    }).ToList<MeasurementMedicationRef>();
                // Empty list when there are no matches; null only after a failure.
                return medicationRefLst;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return null;
            }
        }

        /// <summary>
        /// To select the medications linked to a measurement.
        /// </summary>
        /// <param name="MeasurementId"></param>
        /// <returns>List of medications.</returns>
        public List<Medication> SelectMedicationByMeasurementId(int MeasurementId, DeviceClassName deviceClassName)
        {
            try
            {
                // Fresh connection for this read.
                oConnectionClass = new ConnectionClass();
                // The subquery's parenthesis is left open on purpose so the kind filter can be
                // appended inside it. DISTINCT in the subquery means each medication appears once,
                // however many links it has.
                string query = "SELECT MedicationId, MedicationName FROM Medication where MedicationId in (SELECT DISTINCT(MedicationId) FROM MeasurementMedicationRef WHERE (IsDeleted = 0)";

                // The id is compared against the column for this kind; for an unmatched kind no
                // filter is added, and every medication with any active link is returned.
                if (deviceClassName == DeviceClassName.Glucose)
                {
                    query = query + " and GlucoseMeasurementId = " + MeasurementId;
                }
                else if (deviceClassName == DeviceClassName.BloodPressure)
                {
                    query = query + " and MeasurementID = " + MeasurementId;
                }
                else if (deviceClassName == DeviceClassName.Scale)
                {
                    query = query + " and ScaleMeasurementID = " + MeasurementId;
                }
                else if (deviceClassName == DeviceClassName.ActivitySensor)
                {
                    query = query + " and ASMeasurementDetailID = " + MeasurementId;
                }
                // Closes the subquery; this has to come after the optional filter or the filter
                // would land outside the IN list.
                query = query + ")";
                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                // Only MedicationName and MedicationId are filled. The outer query does not check
                // the Medication row's own IsDeleted flag.
                List<Medication> medicationLst = dt.AsEnumerable()
                    .Select(data => new Medication()
                    {
                        MedicationName = data.Field<string>("MedicationName"),
                        MedicationId = data.Field<int>("MedicationId")
                    }).ToList<Medication>();
                // Medications linked to the measurement; empty when it has none.
                return medicationLst;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                // Null after a logged failure.
                return null;
            }
        }

        /// <summary>
        /// To select MeasurementMedicationRef records by measurementMedicationRefID.
        /// </summary>
        /// <returns>List of MeasurementMedicationRef else null.</returns>
        public List<MeasurementMedicationRef> SelectMedicationByMedicationRefId(int measurementMedicationId)
        {
            try
            {
                // Fresh connection for this read.
                oConnectionClass = new ConnectionClass();
                // Selects by the link table's own key, MeasurementMedicationId, and only when the
                // link is not flagged deleted.
                string query = "SELECT MedicationId,HowOftenTaken,Dose,DoseUnit FROM MEasurementMedicationRef WHERE MeasurementMedicationId = " + measurementMedicationId.ToString() + " AND IsDeleted = 0";

                DataTable dt = new DataTable();
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                // Only MedicationId, HowOftenTaken, Dose and DoseUnit are filled; a NULL in
                // MedicationId or Dose throws and the method returns null.
                List<MeasurementMedicationRef> medicationRefLst = dt.AsEnumerable()
                    .Select(data => new MeasurementMedicationRef()
                    {
                        MedicationId = data.Field<int>("MedicationId"),
                        HowOftenTaken = data.Field<string>("HowOftenTaken"),
                        Dose = data.Field<decimal>("Dose"),
                        DoseUnit = data.Field<string>("DoseUnit")
                    }).ToList<MeasurementMedicationRef>();
                // A list of zero or more rows, depending on how many active links carry that id.
                return medicationRefLst;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                // Null after a logged failure.
                return null;
            }
        }

        /// <summary>
        /// To select all MeasurementMedicationRef records.
        /// </summary>
        public List<MeasurementMedicationRef> SelectMeasurementMedicationRefs()
        {
            try
            {
                // Uses a local connection, so the repository's field is left as it was.
                ConnectionClass _objConnectionClass = new ConnectionClass();
                // The inner join drops links whose MedicationId has no Medication row and adds
                // MedicationName. Only the link's own IsDeleted flag is tested, so a link whose
                // medication is flagged but whose own flag is not set still appears.
                string query = "SELECT MeasurementMedicationRef.MedicationId, Medication.MedicationName, MeasurementMedicationRef.GlucoseMeasurementId, MeasurementMedicationRef.MeasurementID,MeasurementMedicationRef.ScaleMeasurementID, MeasurementMedicationRef.ASMeasurementDetailID, MeasurementMedicationRef.PatientId, MeasurementMedicationRef.HowOftenTaken,MeasurementMedicationRef.Dose, MeasurementMedicationRef.DoseUnit FROM (MeasurementMedicationRef INNER JOIN Medication ON MeasurementMedicationRef.MedicationId = Medication.MedicationId) WHERE (MeasurementMedicationRef.IsDeleted = 0)";
                DataTable dt = new DataTable();
                dt = _objConnectionClass.ExecuteQuery(query).Tables[0];

                // Same nullable id mapping as GetSelectedMedicinesByPatientID, plus the medication
                // name. DoseDisplayValueOnly is empty for doses of 0 or less.
                List<MeasurementMedicationRef> medicationLst = dt.AsEnumerable()
                    .Select(data => new MeasurementMedicationRef()
                    {
                        MedicationId = data.Field<int>("MedicationId"),
                        PatientId = data.Field<int>("PatientId"),
                        MedicationName = data.Field<string>("MedicationName"),
                        BPMeasurementId = data.Field<int?>("MeasurementID"),
                        GlucoseMeasurementId = data.Field<int?>("GlucoseMeasurementId"),
                        ScaleMeasurementId = data.Field<int?>("ScaleMeasurementID"),
                        ASMeasurementDetailId = data.Field<int?>("ASMeasurementDetailID"),
                        HowOftenTaken = data.Field<string>("HowOftenTaken"),
                        Dose = data.Field<decimal>("Dose"),
                        DoseDisplayValueOnly = data.Field<decimal>("Dose") > 0 ? data.Field<decimal>("Dose").ToString() : string.Empty,
                        DoseUnit = data.Field<string>("DoseUnit"),
                    }).ToList<MeasurementMedicationRef>();
                // All active links for all patients; empty when there are none.
                return medicationLst;
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                // Null after a logged failure.
                return null;
            }
        }

        /// <summary>
        /// A lighter form of SelectMeasurementMedicationRefs: the same join and deleted filter, but
        /// the result carries only the medication id and name and the glucose and blood pressure
        /// measurement ids. Scale and activity ids, patient and dose are not set. It uses a local
        /// connection, and a failure is logged and returns null.
        /// </summary>
        public List<MeasurementMedicationRef> SelectMedications()
        {
            try
            {
                ConnectionClass _objConnectionClass = new ConnectionClass();
                // Same inner join and link-only IsDeleted test as SelectMeasurementMedicationRefs,
                // with fewer columns.
                string query = "SELECT     MeasurementMedicationRef.MedicationId, Medication.MedicationName, MeasurementMedicationRef.GlucoseMeasurementId, MeasurementMedicationRef.MeasurementID, MeasurementMedicationRef.PatientId FROM (MeasurementMedicationRef INNER JOIN Medication ON MeasurementMedicationRef.MedicationId = Medication.MedicationId) WHERE (MeasurementMedicationRef.IsDeleted = 0)";

                DataTable dt = new DataTable();
                dt = _objConnectionClass.ExecuteQuery(query).Tables[0];

                // A NULL MedicationId throws and the method returns null; the two measurement ids
                // are read as nullable.
                List<MeasurementMedicationRef> medicationLst = dt.AsEnumerable()
                    .Select(data => new MeasurementMedicationRef()
                    {
                        MedicationId = data.Field<int>("MedicationId"),
                        MedicationName = data.Field<string>("MedicationName"),
                        BPMeasurementId = data.Field<int?>("MeasurementID"),
                        GlucoseMeasurementId = data.Field<int?>("GlucoseMeasurementId")
                    }).ToList<MeasurementMedicationRef>();
                // Active links, one entry per link row; empty when there are none.
                return medicationLst;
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
