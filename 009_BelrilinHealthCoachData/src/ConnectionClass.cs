/*
 * Thin OLE DB helper that runs text SQL and returns either an affected-row count or a filled
 * DataSet or DataTable. Each call creates its own connection, either from the shared static
 * connection string or from one passed in by the caller. The query methods rely on
 * OleDbDataAdapter.Fill, which opens a closed connection and closes it again. The non-query
 * methods open and close the connection explicitly. Only ExecuteNonQuery updates the shared
 * GeneralDeclaration.IsRecordInsertedOrUpdated flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Data
{
    public class ConnectionClass
    {
        /// <summary>
        /// Built once, when the class is first used. The |LocalAppData| placeholder is replaced
        /// with the local data path, and the result is used as a format string into which the
        /// password is inserted. Later changes to GeneralDeclaration values are not picked up.
        /// </summary>
        public static string strConnectionString = string.Format(GeneralDeclaration.ConnectionString.Replace("|LocalAppData|", GeneralDeclaration.LocalApplicationDataPath), GeneralDeclaration.password);

        public int ExecuteNonQuery(string strQuery)
        {
            OleDbConnection myConnection = new OleDbConnection(strConnectionString);
            OleDbCommand dbComand = new OleDbCommand(strQuery);
            dbComand.Connection = myConnection;
            dbComand.CommandText = strQuery;
            dbComand.CommandType = CommandType.Text;
            myConnection.Open();
            int affectedRows = dbComand.ExecuteNonQuery();
            myConnection.Close();
            // Marks that data changed whenever the current device class is one of these four. It
            // is set even if affectedRows is 0, and only after the command succeeded.
            if (GeneralDeclaration.CurrentSelectedDeviceClassName.Equals(DeviceClassName.Glucose) ||
                GeneralDeclaration.CurrentSelectedDeviceClassName.Equals(DeviceClassName.BloodPressure) ||
                GeneralDeclaration.CurrentSelectedDeviceClassName.Equals(DeviceClassName.ThermometerEar) ||
                GeneralDeclaration.CurrentSelectedDeviceClassName.Equals(DeviceClassName.ThermometerForeHead))
            { GeneralDeclaration.IsRecordInsertedOrUpdated = true; }

            return affectedRows;
        }

        /// <summary>
        /// Runs the statements in list order on one open connection and returns the sum of their
        /// affected-row counts. There is no transaction, so statements that already ran stay
        /// applied if a later one throws. An empty list returns 0.
        /// </summary>
        public int ExecuteNonQueryList(List<string> strQueryList)
        {
            OleDbConnection myConnection = new OleDbConnection(strConnectionString);
            
            OleDbCommand dbComand;
            int affectedRows = 0;
            myConnection.Open();
            foreach (string strQuery in strQueryList)
            {
                dbComand = new OleDbCommand(strQuery);
                dbComand.Connection = myConnection;
                dbComand.CommandText = strQuery;
                dbComand.CommandType = CommandType.Text;
                affectedRows = affectedRows + dbComand.ExecuteNonQuery();
            }
            myConnection.Close();
            return affectedRows;
        }

        public DataSet ExecuteQuery(string strQuery)
        {
            OleDbConnection myConnection = new OleDbConnection(strConnectionString);
            OleDbCommand dbComand = new OleDbCommand(strQuery);
            dbComand.Connection = myConnection;
            dbComand.CommandText = strQuery;
            dbComand.CommandType = CommandType.Text;
            OleDbDataAdapter dataAdapt = new OleDbDataAdapter(dbComand);
            DataSet dsTemp = new DataSet();
            dataAdapt.Fill(dsTemp);
            return dsTemp;
        }

        /// <summary>
        /// Binds the parameters by position to the '?' marks. The null check only matters when a
        /// caller passes null explicitly instead of an empty params list.
        /// </summary>
        public DataSet ExecuteQuery(string strQuery, params OleDbParameter[] parameters)
        {
            OleDbCommand dbComand = new OleDbCommand(strQuery, new OleDbConnection(strConnectionString));
            dbComand.CommandType = CommandType.Text;
            if (parameters != null)
                dbComand.Parameters.AddRange(parameters);
            DataSet dsTemp = new DataSet();
            new OleDbDataAdapter(dbComand).Fill(dsTemp);
            return dsTemp;
        }

        /// <summary>
        /// Same as ExecuteNonQuery, but against the connection string the caller supplies, and it
        /// does not touch the data-changed flag.
        /// </summary>
        public int ExecuteNonQueryWithConnectionString(string strQuery, string strConnection)
        {
            OleDbConnection myConnection = new OleDbConnection(strConnection);
            OleDbCommand dbComand = new OleDbCommand(strQuery);
            dbComand.Connection = myConnection;
            dbComand.CommandText = strQuery;
            dbComand.CommandType = CommandType.Text;
            myConnection.Open();
            int affectedRows = dbComand.ExecuteNonQuery();
            myConnection.Close();

            return affectedRows;
        }

        /// <summary>
        /// Runs a query against the caller's connection string and returns only the first result
        /// table.
        /// </summary>
        public DataTable ExecuteQueryWithConnectionString(string strQuery, string strConnection)
        {
            OleDbConnection myConnection = new OleDbConnection(strConnection);
            OleDbCommand dbComand = new OleDbCommand(strQuery);
            dbComand.Connection = myConnection;
            dbComand.CommandText = strQuery;
            dbComand.CommandType = CommandType.Text;
            OleDbDataAdapter dataAdapt = new OleDbDataAdapter(dbComand);
            DataSet dsTemp = new DataSet();
            dataAdapt.Fill(dsTemp);
            return dsTemp.Tables[0];
        }
    }
}
