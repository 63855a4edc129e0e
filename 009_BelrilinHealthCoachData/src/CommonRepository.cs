/*
 * Reads lookup masters and lookup details from the OLE DB database and maps each result row to a
 * LookupMaster or LookupDetails entity. Each method builds a query with positional '?' parameters,
 * runs it through ConnectionClass.ExecuteQuery, and reads the first table of the returned DataSet.
 * Every query skips soft-deleted rows by requiring IsDeleted = false. On any exception a method
 * writes to the application error log and returns null instead of throwing. Callers must therefore
 * tell null (failure) apart from an empty list (no matching rows).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using System.Data;
using System.Data.OleDb;

namespace Belrilin.HealthCoach.Data
{
    public class CommonRepository
    {
        /// <summary>
        /// Every method overwrites this field with a new ConnectionClass, so it only ever holds the
        /// instance from the latest call and carries no state from one query to the next.
        /// </summary>
        ConnectionClass oConnectionClass;

        /// <summary>
        /// Returns the active masters whose lookupName column equals the argument. This filters on
        /// a column named lookupName, whereas GetLookupDetailsByLookupName matches masters on Name.
        /// A null argument is sent as an empty string, so it matches only rows with an empty
        /// lookupName.
        /// </summary>
        public List<Core.Entity.LookupMaster> GetLookupMaster(string lookupName)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // OLE DB binds '?' placeholders by position, not by name, so the "@lookupName"
                // name on the parameter plays no part in matching.
                string query = "select LookupMasterId,Name,Description,ValueFormat from LookupMaster where " +
                               " IsDeleted = false " +
                               "and lookupName = ? ";
                DataTable dtLookupMaster = new DataTable();
                // The adapter fills a single table for this one select, which is why only
                // Tables[0] is read.
                dtLookupMaster = oConnectionClass.ExecuteQuery(query, new OleDbParameter("@lookupName", lookupName ?? string.Empty)).Tables[0];

                // Field<int> throws if LookupMasterId is DBNull; the catch below turns that into a
                // logged null result. Field<string> returns null for DBNull text columns.
                List<LookupMaster> lookupMasterList = (from DataRow data in dtLookupMaster.AsEnumerable()
                                               select new LookupMaster()
                                               {
                                                   LookupMasterId = data.Field<int>("LookupMasterId"),
                                                   Name = data.Field<string>("Name"),
                                                   Description = data.Field<string>("Description"),
                                                   ValueFormat = data.Field<string>("ValueFormat"),
                                               }).ToList();

                return lookupMasterList;
            }
            catch (Exception e)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, e);
                return null;
            }
        }
       
        /// <summary>
        /// Joins details to their master through the WHERE clause and keeps only rows where the
        /// master Name and the detail Culture match and neither row is soft-deleted.
        /// </summary>
        public List<Core.Entity.LookupDetails> GetLookupDetailsByLookupName(string LookupMasterName, string culture)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                string query = "select LookupDetailsId,LookupDetails.LookupMasterId,Culture,LookupDetails.Description,LookupDetails.Value,DisplayText,PrintText,Sequence,IsDefault from LookupDetails,LookupMaster " +
                               "where LookupMaster.LookupMasterId = LookupDetails.LookupMasterId  and LookupMaster.Name=? and Culture = ? and LookupDetails.IsDeleted = false and LookupMaster.IsDeleted = false";
                DataTable dtLookupDetails = new DataTable();
                // The parameters must stay in the same order as the '?' marks: master name first,
                // then culture. Swapping them silently matches the wrong columns.
                dtLookupDetails = oConnectionClass.ExecuteQuery(query,
                    new OleDbParameter("@lookupMasterName", LookupMasterName ?? string.Empty),
                    new OleDbParameter("@culture", culture ?? string.Empty)).Tables[0];

                // Rows are sorted in memory by DisplayText, not by Sequence. The default string
                // comparer is culture-sensitive and puts null DisplayText values first.
                List<LookupDetails> lookupDetailsList = (from DataRow data in dtLookupDetails.AsEnumerable().OrderBy(data => data.Field<string>("DisplayText"))
                                               select new LookupDetails()
                                               {
                                                   LookupDetailsId = data.Field<int>("LookupDetailsId"),
                                                   LookupMasterId = data.Field<int>("LookupMasterId"),
                                                   Culture = data.Field<string>("Culture"),
                                                   Description = data.Field<string>("Description"),
                                                   Value = data.Field<string>("Value"),
                                                   DisplayText = data.Field<string>("DisplayText"),
                                                   PrintText = data.Field<string>("PrintText"),
                                                   Sequence = data.Field<int?>("Sequence"),
                                                   IsDefault = data.Field<bool>("IsDefault"),
                                               }).ToList();

                return lookupDetailsList;
            }
            catch (Exception e)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, e);
                return null;
            }
        }

        /// <summary>
        /// Returns every active detail for one culture across all active masters, copying the
        /// master's Name and ValueFormat onto each row. Description is not selected, so it stays at
        /// its default. Rows come back in database order.
        /// </summary>
        public List<Core.Entity.LookupDetails> GetAllLookupDetails(string culture)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                string query = "select LookupMaster.Name,LookupMaster.ValueFormat,LookupDetails.LookupDetailsId, LookupDetails.LookupMasterId, LookupDetails.Culture, LookupDetails.[Value], " +
                               "LookupDetails.DisplayText, LookupDetails.PrintText, LookupDetails.Sequence, LookupDetails.IsDefault from LookupMaster,LookupDetails " +
                               "where LookupMaster.LookupMasterId = LookupDetails.LookupMasterId  and Culture = ? and LookupDetails.IsDeleted = false and LookupMaster.IsDeleted = false";
                DataTable dtLookupDetails = new DataTable();
                dtLookupDetails = oConnectionClass.ExecuteQuery(query, new OleDbParameter("@culture", culture ?? string.Empty)).Tables[0];

                List<LookupDetails> lookupDetailsList = (from DataRow data in dtLookupDetails.AsEnumerable()
                                                         select new LookupDetails()
                                                         {
                                                             Name = data.Field<string>("Name"),
                                                             ValueFormat = data.Field<string>("ValueFormat"),
                                                             LookupDetailsId = data.Field<int>("LookupDetailsId"),
                                                             LookupMasterId = data.Field<int>("LookupMasterId"),
                                                             Culture = data.Field<string>("Culture"),
                                                             Value = data.Field<string>("Value"),
                                                             DisplayText = data.Field<string>("DisplayText"),
                                                             PrintText = data.Field<string>("PrintText"),
                                                             Sequence = data.Field<int?>("Sequence"),
                                                             IsDefault = data.Field<bool>("IsDefault"),
                                                         }).ToList();

                return lookupDetailsList;
            }
            catch (Exception e)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, e);
                return null;
            }
        }

        /// <summary>
        /// Reads only the LookupDetails table for a culture. Unlike GetAllLookupDetails, it does
        /// not check whether the parent master is soft-deleted, so details of a deleted master are
        /// included, and Name and ValueFormat stay unset.
        /// </summary>
        public List<LookupDetails> GetLookupDetails(string culture)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                string query = "select LookupDetailsId, LookupMasterId , Culture, [Value], DisplayText, PrintText, Sequence, IsDefault from LookupDetails where Culture = ? and IsDeleted = false";
                DataTable dtLookupDetails = new DataTable();
                dtLookupDetails = oConnectionClass.ExecuteQuery(query, new OleDbParameter("@culture", culture ?? string.Empty)).Tables[0];

                List<LookupDetails> lookupDetailsList = (from DataRow data in dtLookupDetails.AsEnumerable()
                                                         select new LookupDetails()
                                                         {
                                                             LookupDetailsId = data.Field<int>("LookupDetailsId"),
                                                             LookupMasterId = data.Field<int>("LookupMasterId"),
                                                             Culture = data.Field<string>("Culture"),
                                                             Value = data.Field<string>("Value"),
                                                             DisplayText = data.Field<string>("DisplayText"),
                                                             PrintText = data.Field<string>("PrintText"),
                                                             Sequence = data.Field<int?>("Sequence"),
                                                             IsDefault = data.Field<bool>("IsDefault"),
                                                         }).ToList();

                return lookupDetailsList;
            }
            catch (Exception e)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, e);
                return null;
            }
        }

        /// <summary>
        /// Same mapping as GetLookupMaster but with no filter other than IsDeleted. It therefore
        /// uses the parameterless ExecuteQuery overload.
        /// </summary>
        public List<LookupMaster> GetAllLookupMaster()
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                string query = "select LookupMasterId, Name, Description, ValueFormat from LookupMaster where " +
                               " IsDeleted = false";
                DataTable dtLookupMaster = new DataTable();
                // With no parameters this resolves to ExecuteQuery(string), which sends the text
                // as-is.
                dtLookupMaster = oConnectionClass.ExecuteQuery(query).Tables[0];

                List<LookupMaster> lookupMasterList = (from DataRow data in dtLookupMaster.AsEnumerable()
                                                       select new LookupMaster()
                                                       {
                                                           LookupMasterId = data.Field<int>("LookupMasterId"),
                                                           Name = data.Field<string>("Name"),
                                                           Description = data.Field<string>("Description"),
                                                           ValueFormat = data.Field<string>("ValueFormat"),
                                                       }).ToList();

                return lookupMasterList;
            }
            catch (Exception e)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, e);
                return null;
            }
        }
    }
    
}
