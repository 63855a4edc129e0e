/*
 * Reads and writes the HealthVault columns of the Patient table and the ApplicationId kept in
 * OnlineStorage, building each SQL statement as a string and handing it to a ConnectionClass.
 * Every method creates a fresh ConnectionClass before running its statement, so the instance made
 * by the constructor is replaced on each call and no connection state carries between calls. Each
 * method catches any exception, writes it to the application error log and falls back to 0,
 * Guid.Empty or nothing, so callers learn of a failure only through that return value.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;

namespace Belrilin.HealthCoach.Data
{
    public class HealthVaultRepository
    {
        private ConnectionClass oConnectionClass;

        /// <summary>
        /// Initializes a new instance of the HealthVaultRepository class.
        /// </summary>
        public HealthVaultRepository()
        {
            oConnectionClass = new ConnectionClass();
        }

        /// <summary>
        /// Update some required fields related to health vault in Patient Inforamtion into database
        /// </summary>
        /// <param name="hvUser">Pass current user patient information</param>
        /// <returns>Return number of rows updated from database</returns>
        public int UpdatePatientForHV(Patient hvUser)
        {
            // A null patient or a PatientID of 0 or below skips the database and returns 0, the
            // same value as a failed update, so callers cannot tell the two apart.
            if (hvUser != null && hvUser.PatientID > 0)
            {
                try
                {
                    oConnectionClass = new ConnectionClass();
                    StringBuilder updatePatientQuery = new StringBuilder();
                    updatePatientQuery.Append("Update Patient set ");
                    updatePatientQuery.Append("HV_ApplicationID = '" + hvUser.HV_ApplicationID.GetEmptyGUIDIfNull() + "', ");
                    updatePatientQuery.Append("HV_PersonID = '" + hvUser.HV_PersonID.GetEmptyGUIDIfNull() + "', ");
                    updatePatientQuery.Append("HV_RecoedID = '" + hvUser.HV_RecordID.GetEmptyGUIDIfNull() + "', ");
                    // The bool is joined through its ToString, so the statement receives the text
                    // True or False.
                    updatePatientQuery.Append("HV_IsProvisioned = " + hvUser.HV_IsProvisioned + ", ");
                    // Revision goes up by one on every update here and in both removal methods, so
                    // any HealthVault change to a row bumps it.
                    updatePatientQuery.Append("Revision= Revision + 1, ");
                    updatePatientQuery.Append("HV_Email = '" + (hvUser.HV_Email ?? string.Empty).Replace("'", "''") + "' ");
                    updatePatientQuery.Append("where PatientID = " + hvUser.PatientID);

                    // The count returned by ExecuteNonQuery is passed straight back to the caller.
                    return oConnectionClass.ExecuteNonQuery(updatePatientQuery.ToString());
                }
                catch (Exception ex)
                {
                    HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                    return 0;
                }
            }
            else
                return 0;
        }

        /// <summary>
        /// Remove health vault information from database related to current user
        /// </summary>
        /// <param name="patientId">Pass current user identity field</param>
        public void RemoveHealthVaultInformation(int patientId)
        {
            // Clears the same columns UpdatePatientForHV sets, writing empty strings for the IDs
            // and email and False for provisioning; unlike that method it does not check patientId
            // first, and it returns nothing.
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder removeHealthVaultQuery = new StringBuilder();
                removeHealthVaultQuery.Append("Update Patient set ");
                removeHealthVaultQuery.Append("HV_ApplicationID = '', ");
                removeHealthVaultQuery.Append("HV_PersonID = '', ");
                removeHealthVaultQuery.Append("HV_RecoedID = '', ");
                removeHealthVaultQuery.Append("HV_IsProvisioned = " + false + ", ");
                removeHealthVaultQuery.Append("Revision= Revision + 1, ");
                removeHealthVaultQuery.Append("HV_Email = ''");
                removeHealthVaultQuery.Append("where PatientID = " + patientId);
                oConnectionClass.ExecuteNonQuery(removeHealthVaultQuery.ToString());
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller gets no sign that the clear
                // did not happen.
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);               
            }            
        }

        /// <summary>
        /// Get HealthVault ApplicationID from database.
        /// </summary>
        /// <returns>Return saved ApplicationID of HealthVault API</returns>
        public Guid GetHealthVaultApplicationId()
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                
                string query = "select ApplicationId From OnlineStorage";
                DataTable processResult = new DataTable();
                processResult = oConnectionClass.ExecuteQuery(query).Tables[0];
                // Only the first row's ApplicationId is used; with no rows FirstOrDefault yields
                // null, which is then handed to GetEmptyGUIDIfNull.
                var result = processResult.AsEnumerable().Select(data => data.Field<string>("ApplicationId")).FirstOrDefault();                               
                return result.GetEmptyGUIDIfNull();                
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                // Guid.Empty is the failure value, so callers should treat it as meaning no usable
                // ID was read.
                return Guid.Empty;
            }            
        }

        /// <summary>
        /// Save generated HealthVault ApplicationID to database.
        /// </summary>
        /// <param name="HVApplicationId">Pass HealthVaultApplicationID which will be saved int database</param>
        /// <returns>Return number of rows updated</returns>
        public int CreateHealthVaultApplicationId(Guid HVApplicationId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder createHVApplicationIdQuery = new StringBuilder();
                // The update has no where clause, so the ID is written into every OnlineStorage
                // row; an empty table gets no row added and 0 comes back.
                createHVApplicationIdQuery.Append("Update OnlineStorage set ");
                // The Guid is joined in its default hyphenated text form.
                createHVApplicationIdQuery.Append("ApplicationId = '" + HVApplicationId + "' ");
                return oConnectionClass.ExecuteNonQuery(createHVApplicationIdQuery.ToString());
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                return 0;
            }            
        }

        /// <summary>
        /// Remove all health vault information from database eg: all user will be logged off
        /// </summary>
        public void RemoveHealthVaultInformationForAllUsers()
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                StringBuilder removeHVInfoQuery = new StringBuilder();
                // With no where clause this clears the HealthVault columns and bumps Revision on
                // every Patient row, applying the per-patient removal above to the whole table.
                removeHVInfoQuery.Append("Update Patient set ");
                removeHVInfoQuery.Append("HV_ApplicationID = '', ");
                removeHVInfoQuery.Append("HV_PersonID = '', ");
                removeHVInfoQuery.Append("HV_RecoedID = '', ");
                removeHVInfoQuery.Append("HV_IsProvisioned = " + false + ", ");
                removeHVInfoQuery.Append("Revision= Revision + 1, ");
                removeHVInfoQuery.Append("HV_Email = ''");
                oConnectionClass.ExecuteNonQuery(removeHVInfoQuery.ToString());
            }
            catch (Exception ex)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
            }            
        }
    }
}
