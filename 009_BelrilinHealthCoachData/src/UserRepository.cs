/*
 * Stores and reads patient records and their linked devices, roles, device-class time windows,
 * glucose targets and activity-sensor settings. It does this by building SQL text against an OLE
 * DB database and handing that text to ConnectionClass. Most public methods put a new
 * ConnectionClass into the shared field, run one or more statements, and map the returned
 * DataTable rows onto entity objects with DataRow.Field. Each public method catches every
 * exception, logs it through HelperMethods.ApplicationErrorLog and returns a fallback such as 0,
 * null, false or a marker string. UserDevicesInsertUpdate and InsertUpdateForUserInRole first
 * insert any missing link rows and then run keyed updates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Devices = Belrilin.HealthCoach.Core.Entity.Devices;
using UserInRole = Belrilin.HealthCoach.Core.Entity.UserInRole;

namespace Belrilin.HealthCoach.Data
{
    /// <summary>
    /// Repository whose methods each build their query text from the arguments they receive. The
    /// only state kept between calls is the oConnectionClass field. Text values go into
    /// single-quoted literals with embedded quotes doubled, and numbers and booleans are
    /// concatenated as they are.
    /// </summary>
    public class UserRepository
    {
        /// <summary>
        /// Reassigned at the start of nearly every method. When one method calls another (for
        /// example SelectPatientByID calling GetUserInRoleByPatientID), the inner call replaces
        /// this field. Any code that uses the field after such a nested call works with the inner
        /// method's instance, and concurrent calls on one repository instance share it.
        /// </summary>
        private ConnectionClass oConnectionClass;

        #region Public Methods

        /// <summary>
        /// Adding new patient to database.
        /// </summary>
        /// <returns>Inserted row count.</returns>
        public int InsertPatient(Patient patient)
        {
            StringBuilder query;
            int rowAffected;

            // These locals serve only the parameterized ProfileImage update further down. The main
            // insert runs through oConnectionClass instead.
            OleDbConnection conOleDb = null;
            OleDbCommand cmdOleDb;
            OleDbDataReader dr = null;
            OleDbParameter param = null;

            try
            {
                // A fresh ConnectionClass for this call. The insert and the max(PatientId) lookup
                // below both run through it, while the image update opens its own OleDbConnection.
                oConnectionClass = new ConnectionClass();

                //Create query
                query = new StringBuilder();
                // The column order here must match the order of the appended values, one value per
                // column, 20 in all. Password is written in brackets so the name is taken as a
                // column rather than a keyword.
                query.Append("Insert Into Patient(PatientNo,FirstName,LastName,DOB,HouseNumber,Street,City,State,Country,Telephone1,Telephone2,HeightCm,HeightFeet,HeightInch,Gender,CreatedDate,Zipcode,[Password],UserLevel,OnlineStorageMedium) ");
                query.Append("values( ");
                // PatientNo and Zipcode go through EscapeQuote, which passes null through, and a
                // null concatenates as nothing, giving ''. The other text fields call Replace
                // directly, so a null in any of them throws NullReferenceException and the method
                // returns 0 through the catch.
                query.Append("'" + EscapeQuote(patient.PatientNo) + "', ");
                // Doubling each single quote keeps a name containing an apostrophe inside its
                // literal; for example a'b is written as 'a''b'.
                query.Append("'" + patient.FirstName.Replace("'","''") + "', ");
                query.Append("'" + patient.LastName.Replace("'", "''") + "', ");
                // A missing date, or one left at DateTime.MinValue, is stored as SQL Null rather
                // than as a formatted minimum date.
                if (patient.DOB == null || patient.DOB.Equals(DateTime.MinValue))
                    query.Append("Null, ");
                else
                    query.Append("'" + patient.DOB.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("'" + patient.HouseNumber.Replace("'", "''") + "',");
                query.Append("'" + patient.Street.Replace("'", "''") + "',");
                query.Append("'" + patient.City.Replace("'", "''") + "',");
                query.Append("'" + patient.State.Replace("'", "''") + "',");
                query.Append("'" + patient.Country.Replace("'", "''") + "',");
                query.Append("'" + patient.Telephone1.Replace("'", "''") + "',");
                query.Append("'" + patient.Telephone2.Replace("'", "''") + "',");
                // HeightCm, HeightFeet, HeightInch and Gender must all have values. Calling .Value
                // on an empty nullable throws InvalidOperationException, which ends in the catch
                // and a return of 0.
                query.Append(patient.HeightCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ",");
                query.Append(patient.HeightFeet.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ",");
                query.Append(patient.HeightInch.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ",");
                query.Append(patient.Gender.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ",");
                // CreatedDate is taken from the local clock at insert time, not from the Patient
                // object.
                query.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("'" + EscapeQuote(patient.Zipcode) + "',  ");
                query.Append("'" + patient.Password.Replace("'", "''") + "', ");
                query.Append("'" + patient.UserLevel.Replace("'", "''") + "',  ");
                // The OnlineStorage property is written to the OnlineStorageMedium column. It is
                // the last value, so it carries the closing parenthesis instead of a comma.
                query.Append("'" + patient.OnlineStorage.Replace("'", "''") + "' ) ");

                //Execute insert query
                rowAffected = oConnectionClass.ExecuteNonQuery(query.ToString());

                // The image bytes are not put into the SQL text. A second statement binds them as
                // a binary parameter once the row exists.
                if (patient.ProfileImage != null)
                {

                    //Insert ProfileImage
                    conOleDb = null;
                    cmdOleDb = null;
                    dr = null;
                    param = null;
                    // Uses its own OleDbConnection built from ConnectionClass.strConnectionString,
                    // separate from oConnectionClass, and closes it after the single update.
                    conOleDb = new OleDbConnection(ConnectionClass.strConnectionString);
                    conOleDb.Open();
                    // The new row is found by first and last name because its PatientId is only
                    // read further down. Every row with both names receives the image, since there
                    // is no IsDeleted filter. This also runs when the insert reported no rows.
                    cmdOleDb = new OleDbCommand("Update Patient set [ProfileImage]=@file where FirstName = '" + patient.FirstName.Replace("'", "''") + "' and LastName='" + patient.LastName.Replace("'", "''") + "'", conOleDb);
                    // OleDb binds parameters by position, so this one parameter fills the single
                    // @file placeholder in the command text. OleDbType.Binary carries the byte
                    // array unchanged.
                    param = cmdOleDb.Parameters.Add("@file", OleDbType.Binary);
                    param.Value = patient.ProfileImage;
                    cmdOleDb.ExecuteNonQuery();
                    conOleDb.Close();
                }

                // When the insert reports any rows, the count is replaced by the highest PatientId
                // in the table, which is taken as the new patient's id. Callers therefore get an
                // id, not a row count.
                if (rowAffected != 0)
                {
                    string querygetPatientID = "select max(PatientId) as result from Patient";
                    var dt = new System.Data.DataTable();
                    dt = oConnectionClass.ExecuteQuery(querygetPatientID).Tables[0];
                    // Example: if the insert succeeds and max(PatientId) is 42, the method returns
                    // 42. If the insert reports 0 rows, 0 is returned without this lookup.
                    rowAffected = (from data in dt.AsEnumerable()
                                   select data.Field<int>("result")).FirstOrDefault();
                }

                return rowAffected;
            }
            catch (Exception exception)
            {
                // Any failure, including a null text field or an empty nullable, is logged and
                // reported as 0. Because a new id is positive, callers can treat 0 as "not
                // inserted".
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        /// <summary>
        /// Update patient details.
        /// </summary>
        /// <returns>Updated row count.</returns>
        public int UpdatePatient(Patient patient)
        {
            try
            {
                // Rebuilds every editable column of one patient row, chosen by PatientID.
                // Password, ProfileImage and the HV_ columns are conditional, as noted below.
                oConnectionClass = new ConnectionClass();

                //Create query
                StringBuilder query = new StringBuilder();
                query.Append("Update Patient set ");
                // PatientNo and Zipcode use EscapeQuote and accept null. The other text properties
                // call Replace and must be non-null, or the update is abandoned with a result of
                // 0.
                query.Append("PatientNo = '" + EscapeQuote(patient.PatientNo) + "', ");
                query.Append("FirstName = '" + patient.FirstName.Replace("'", "''") + "', ");
                query.Append("LastName = '" + patient.LastName.Replace("'", "''") + "', ");
                // The same DOB rule as the insert: null or DateTime.MinValue clears the stored
                // date to Null.
                if (patient.DOB == null || patient.DOB.Equals(DateTime.MinValue))
                    query.Append("DOB = Null, ");
                else
                    query.Append("DOB = '" + patient.DOB.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("HouseNumber = '" + patient.HouseNumber.Replace("'", "''") + "', ");
                query.Append("Street = '" + patient.Street.Replace("'", "''") + "', ");
                query.Append("City = '" + patient.City.Replace("'", "''") + "', ");
                query.Append("State = '" + patient.State.Replace("'", "''") + "', ");
                query.Append("Country = '" + patient.Country.Replace("'", "''") + "', ");
                query.Append("Telephone1 = '" + patient.Telephone1.Replace("'", "''") + "', ");
                query.Append("Telephone2 = '" + patient.Telephone2.Replace("'", "''") + "', ");
                // The heights and Gender must have values, because .Value on an empty nullable
                // throws before any SQL runs.
                query.Append("HeightCm = " + patient.HeightCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ", ");
                query.Append("HeightFeet = " + patient.HeightFeet.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ", ");
                query.Append("HeightInch = " + patient.HeightInch.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ", ");
                // Unlike the insert, which uses the clock, the timestamp comes from the caller's
                // UpdatedDate, and it must be set.
                query.Append("UpdatedDate = '" + patient.UpdatedDate.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                // Computed by the database from the stored value, so each successful update raises
                // it by one; for example a row at revision 4 becomes 5.
                query.Append("Revision = Revision + 1, ");
                query.Append("Gender = " + patient.Gender.Value.ToString( GeneralDeclaration.UserMachineCultureInfo) + ", ");
                query.Append("Zipcode = '" + EscapeQuote(patient.Zipcode) + "', ");
                // When Password is null the clause is left out, so the stored password stays as it
                // is. This lets profile edits go through without resending it.
                if(patient.Password != null)
                    query.Append("[Password] = '" + patient.Password.Replace("'", "''") + "', ");
                query.Append("UserLevel = '" + patient.UserLevel.Replace("'", "''") + "', ");
                // A null byte array concatenates as nothing, so the clause written is ProfileImage
                // = ''. A non-null image is handled by the parameterized update after this
                // statement.
                if (patient.ProfileImage == null)
                    query.Append("ProfileImage = '" + patient.ProfileImage + "', ");
                // Switching the storage medium also blanks the HV_ text columns and sets
                // HV_IsProvisioned to false. Each clause ends in a comma because the
                // OnlineStorageMedium clause always follows.
                if (patient.IsOnlineStorageUpdated)
                {
                    query.Append("HV_ApplicationID = '' ,");
                    query.Append("HV_PersonID = '' ,");
                    query.Append("HV_RecoedID = '' ,");
                    query.Append("HV_Email = '' ,");
                    query.Append("HV_IsProvisioned = false ,");
                }
                // This clause must stay last in the SET list: it has no trailing comma and is
                // followed directly by the where clause.
                query.Append("OnlineStorageMedium = '" + patient.OnlineStorage.Replace("'", "''") + "' ");
                // PatientID is an integer and is concatenated without quotes.
                query.Append("where PatientID = " + patient.PatientID);

                //Execute update query
                int rowAffected = oConnectionClass.ExecuteNonQuery(query.ToString());

                //Insert ProfileImage
                OleDbConnection conOleDb = null;
                OleDbCommand cmdOleDb = null;
                OleDbDataReader dr = null;
                OleDbParameter param = null;

                // The image is written by PatientID after the main update, and only when bytes are
                // supplied. It runs even when the first statement matched no row.
                if (patient.ProfileImage != null)
                {
                    conOleDb = new OleDbConnection(ConnectionClass.strConnectionString);
                    conOleDb.Open();
                    cmdOleDb = new OleDbCommand("Update Patient set [ProfileImage]=@file where PatientID = " + patient.PatientID, conOleDb);
                    param = cmdOleDb.Parameters.Add("@file", OleDbType.Binary);
                    param.Value = patient.ProfileImage;
                    cmdOleDb.ExecuteNonQuery();
                    conOleDb.Close();
                }

                // Only the main update's count is returned; the image statement's result is not
                // added.
                return rowAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        /// <summary>
        /// Update patient new password
        /// </summary>
        /// <returns>Updated row count.</returns>
        public int UpdatePatientPassword(int patientId, string password)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                StringBuilder query = new StringBuilder();
                query.Append("Update Patient set ");
                // The new password replaces the stored text with its quotes doubled, and Revision
                // rises by one. A null password throws inside Replace and the method returns 0.
                // The where clause has no IsDeleted condition.
                query.Append("[Password] = '" + password.Replace("'", "''") + "', ");
                query.Append("Revision = Revision + 1 ");
                query.Append("where PatientID = " + patientId);

                //Execute update query
                int rowAffected = oConnectionClass.ExecuteNonQuery(query.ToString());
                return rowAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        /// <summary>
        /// Update patient for last accessed
        /// </summary>
        public int UpdatePatientForLastAccess(int patientId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // Looks for undeleted patients, other than the one given, that still carry the
                // HasLastAccessed flag. The flag is cleared there first, so that the given patient
                // can become the flagged one.
                string query = "select PatientID from Patient where HasLastAccessed = true and PatientID <> " + patientId + " and IsDeleted = false";
                //Execute query
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                if (dt.Rows.Count > 0)
                {
                    // Only the first returned row is cleared. If several rows were flagged, the
                    // others keep the flag.
                    int lastAccessPatientID = Convert.ToInt32(dt.Rows[0]["PatientID"]);
                    //Create query
                    query = "Update Patient set HasLastAccessed = false where PatientID = " + lastAccessPatientID;

                    //Execute update query
                    int rowAffected = oConnectionClass.ExecuteNonQuery(query);
                }

                // A positive id gets the flag, and the return value is that update's row count.
                // With 0 or a negative id the method only clears the first flagged patient; for
                // example with patientId 0 the query excludes PatientID 0, clears any flagged
                // patient, and returns 1.
                if (patientId > 0)
                {
                    //Create query
                    query = "Update Patient set HasLastAccessed = true where PatientID = " + patientId;

                    //Execute update query
                    return oConnectionClass.ExecuteNonQuery(query);
                }

                // Reached only when patientId is not positive, and reports 1 whether or not any
                // flag was cleared.
                return 1;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }


        /// <summary>
        /// Delete the particular patient.
        /// </summary> 
        /// <returns>Deleted row count.</returns>
        public int DeletePatient(int patientID)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                StringBuilder query = new StringBuilder();
                // A soft delete: the row stays in Patient with IsDeleted set to true. The selects
                // in this class that filter on IsDeleted = false stop returning it.
                query.Append("Update Patient set ");
                query.Append("IsDeleted = true, ");
                query.Append("Revision = Revision + 1,");
                // The deletion time is the local clock, formatted with the same culture as the
                // other dates.
                query.Append("DeletedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' ");

                query.Append("where PatientID = " + patientID);

                //Execute delete query
                int rowAffected = oConnectionClass.ExecuteNonQuery(query.ToString());
                return rowAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        /// <summary>
        /// Select patient details from database.
        /// </summary>
        /// <returns>List of patients.</returns>
        public List<Patient> SelectPatient()
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select PatientID, PatientNo, FirstName, LastName, Gender, DOB, HouseNumber, Street, City, State, Country, Zipcode, Telephone1, Telephone2, TargetSystolic,TargetDiastolic, HeightCm, HeightFeet, HeightInch, Unit, HV_ApplicationID, HV_PersonID, WeightKg, WeightPound, BMI, HV_RecoedID, HV_IsProvisioned, HV_Email,UserLevel, [Password], OnlineStorageMedium, ProfileImage from Patient where IsDeleted = false";
               
                //Execute query
                var dt = new System.Data.DataTable();
                // Only the first table of the returned DataSet is read.
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                List<Patient> patients = (from data in dt.AsEnumerable()
                           select new Patient
                           {
                               PatientID = data.Field<int>("PatientID"),
                               PatientNo = data.Field<string>("PatientNo"),
                               FirstName = data.Field<string>("FirstName"),
                               LastName = data.Field<string>("LastName"),
                               DOB = data.Field<DateTime?>("DOB"),
                               HouseNumber = data.Field<string>("HouseNumber"),
                               Street = data.Field<string>("Street"),
                               City = data.Field<string>("City"),
                               State = data.Field<string>("State"),
                               Country = data.Field<string>("Country"),
                               Telephone1 = data.Field<string>("Telephone1"),
                               Telephone2 = data.Field<string>("Telephone2"),
                               TargetSystolic = data.Field<int?>("TargetSystolic"),
                               TargetDiastolic = data.Field<int?>("TargetDiastolic"),
                               HeightCm = data.Field<int?>("HeightCm"),
                               HeightFeet = data.Field<int?>("HeightFeet"),
                               HeightInch = data.Field<int?>("HeightInch"),
                               Gender = data.Field<short?>("Gender"),
                               Zipcode = data.Field<string>("Zipcode"),
                               Unit = data.Field<short?>("Unit"),
                               HV_ApplicationID = data.Field<string>("HV_ApplicationID"),
                               HV_PersonID = data.Field<string>("HV_PersonID"),
                               HV_RecordID = data.Field<string>("HV_RecoedID"),
                               HV_IsProvisioned = data.Field<bool>("HV_IsProvisioned"),
                               HV_Email = data.Field<string>("HV_Email"),
                               Password = data.Field<string>("Password"),
                               UserLevel = data.Field<string>("UserLevel"),
                               ProfileImage = data.Field<byte[]>("ProfileImage"),
                               OnlineStorage = data.Field<string>("OnlineStorageMedium")
                           }
                            ).ToList();

                // An empty list means no undeleted patients; null means the query or the mapping
                // failed.
                return patients;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Select single patient details.
        /// </summary>
        /// <returns>Patient detail.</returns>
        public Patient SelectPatientByID(int patientId)
        {
            try
            {
                //Variables
                byte[] dataImage = null;

                // Loads one undeleted patient, its image through a separate query, and its role
                // rows.
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select PatientID, PatientNo, FirstName, LastName, Gender, DOB, HouseNumber, Street, City, State, Country, Zipcode, Telephone1, Telephone2, TargetSystolic,TargetDiastolic, HeightCm, HeightFeet, HeightInch, Unit, HV_ApplicationID, HV_PersonID, WeightKg, WeightPound, BMI, HV_RecoedID, HV_IsProvisioned, HV_Email,UserLevel, [Password], OnlineStorageMedium, ProfileImage from Patient where IsDeleted = false and PatientID = " + patientId;
                
                // Reads the image column alone, so that an empty or unreadable value can be
                // handled without affecting the main row.
                string query1 = "select [ProfileImage] from Patient where IsDeleted = false and PatientID = " + patientId;

                //Execute query
                var dt = new System.Data.DataTable();
                // Holds zero or one row, because PatientID identifies a single patient.
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                dataImage = null;
                try
                {
                    // A DBNull image converts to an empty string and is skipped, while a byte
                    // array converts to a non-empty type name and is cast back to bytes. The query
                    // runs twice, once for the test and once for the cast. When no row exists,
                    // Rows[0] throws, and the inner catch logs it and leaves the image null
                    // without stopping the load.
                    if (!oConnectionClass.ExecuteQuery(query1).Tables[0].Rows[0][0].ToString().Equals(string.Empty))
                        dataImage = (byte[])(oConnectionClass.ExecuteQuery(query1).Tables[0].Rows[0][0]);
                }
                catch (Exception ecx)
                {
                    HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ecx);
                    dataImage = null;
                }
                //Convert datatable to list
                Patient patient = (from data in dt.AsEnumerable()
                                       select new Patient
                                       {
                                           PatientID = data.Field<int>("PatientID"),
                                           PatientNo = data.Field<string>("PatientNo"),
                                           FirstName = data.Field<string>("FirstName"),
                                           LastName = data.Field<string>("LastName"),
                                           DOB = data.Field<DateTime?>("DOB"),
                                           HouseNumber = data.Field<string>("HouseNumber"),
                                           Street = data.Field<string>("Street"),
                                           City = data.Field<string>("City"),
                                           State = data.Field<string>("State"),
                                           Country = data.Field<string>("Country"),
                                           Telephone1 = data.Field<string>("Telephone1"),
                                           Telephone2 = data.Field<string>("Telephone2"),
                                           TargetSystolic = data.Field<int?>("TargetSystolic"),
                                           TargetDiastolic = data.Field<int?>("TargetDiastolic"),
                                           HeightCm = data.Field<int?>("HeightCm"),
                                           HeightFeet = data.Field<int?>("HeightFeet"),
                                           HeightInch = data.Field<int?>("HeightInch"),
                                           Gender = data.Field<short?>("Gender"),
                                           Zipcode = data.Field<string>("Zipcode"),
                                           Unit = data.Field<short?>("Unit"),
                                           HV_ApplicationID = data.Field<string>("HV_ApplicationID"),
                                           HV_PersonID = data.Field<string>("HV_PersonID"),
                                           HV_RecordID = data.Field<string>("HV_RecoedID"),
                                           HV_IsProvisioned = data.Field<bool>("HV_IsProvisioned"),
                                           HV_Email = data.Field<string>("HV_Email"),
                                           Password = data.Field<string>("Password"),
                                           UserLevel = data.Field<string>("UserLevel"),
                                           OnlineStorage = data.Field<string>("OnlineStorageMedium"),
                                           ProfileImage = dataImage,
                                           FullName = data.Field<string>("FirstName") + " " + data.Field<string>("LastName")
                                       }
                            ).FirstOrDefault();

                // If no row matched, FirstOrDefault yields null and this dereference throws, so
                // the outer catch returns null. The empty list is replaced straight away by the
                // query result, which is itself null if the role lookup fails.
                patient.UserRoles = new List<UserInRole>();
                // GetUserInRoleByPatientID replaces oConnectionClass, but nothing in this method
                // uses the field after this point.
                patient.UserRoles = GetUserInRoleByPatientID(patientId);
                return patient;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }


        /// <summary>
        /// Select all user.
        /// </summary>
        /// <returns>All User.</returns>
        public List<Patient> SelectPatientFullName()
        {
            try
            {
                // Builds a light list for choosing a user: ids, names, icons, the password, the
                // last-access flag, the HV_ fields and heights.
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select PatientID, FirstName, Lastname , Password, Gender, ProfileImage,HasLastAccessed,HV_ApplicationID, HV_PersonID, HV_RecoedID, HV_IsProvisioned, HV_Email, HeightCm, HeightFeet, HeightInch from Patient where IsDeleted = false order by PatientID";

               //Execute query
                var dt = new System.Data.DataTable();
                // The SQL orders rows by PatientID. The LINQ orderby below sorts again by first
                // and then last name, and because LINQ ordering is stable, patients with the same
                // full name keep their PatientID order.
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                var patients = (from data in dt.AsEnumerable()
                                orderby data.Field<string>("FirstName"), data.Field<string>("LastName")
                                select new Patient
                                {
                                    PatientID = data.Field<int>("PatientID"),
                                    ProfileImage = data.Field<byte[]>("ProfileImage"),
                                    DefaultPatientImage = (data.Field<short?>("Gender") == Convert.ToInt16(Gender.Male)) ? @"/Images\icon_profile_hover.png" : @"/Images\icon_profile_hover_female.png",
                                    PatientImage = (data.Field<short?>("Gender") == Convert.ToInt16(Gender.Male)) ? @"/Images\icon_profile.png" : @"/Images\icon_profile_female.png",
                                    FullName = data.Field<string>("FirstName") + " " + data.Field<string>("LastName"),
                                    Password = data.Field<string>("Password"),
                                    ProfilePicture = (data.Field<byte[]>("ProfileImage") != null) && (data.Field<byte[]>("ProfileImage").Length > 0),
                                    DefaultPicture = (data.Field<byte[]>("ProfileImage") == null || data.Field<byte[]>("ProfileImage").Length == 0) ? true : false,
                                    HasLastAccessed = data.Field<bool>("HasLastAccessed"),
                                    HV_ApplicationID = data.Field<string>("HV_ApplicationID"),
                                    HV_PersonID = data.Field<string>("HV_PersonID"),
                                    HV_RecordID = data.Field<string>("HV_RecoedID"),
                                    HV_IsProvisioned = data.Field<bool>("HV_IsProvisioned"),
                                    HV_Email = data.Field<string>("HV_Email"),
                                    HeightCm = data.Field<int?>("HeightCm"),
                                    HeightFeet = data.Field<int?>("HeightFeet"),
                                    HeightInch = data.Field<int?>("HeightInch")
                                }
                                ).ToList();

                //Convert long string to short
                foreach (var data in patients)
                    data.FullNameToDisplay = HelperMethods.GetSpecificLengthString((data.FullName), 16, "...");

                return patients;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Select last accessed patient details.
        /// </summary>
        /// <returns>Patient detail.</returns>
        public Patient SelectLastAccessedPatient()
        {
            try
            {
                // Starts as an empty Patient, so when no patient is flagged the caller gets an
                // empty object, not null. Null comes back only on failure.
                Patient patients = new Patient();

                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select PatientID from Patient where HasLastAccessed = true and IsDeleted = false";

                //Execute query
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                // If several undeleted rows are flagged, only the first one returned is used.
                if (dt.Rows.Count > 0)
                {
                    // The full load is delegated to SelectPatientByID, whose null result (patient
                    // missing or failed load) is passed back unchanged.
                    int patientID = Convert.ToInt32(dt.Rows[0]["PatientID"]);

                    //Execute query
                    patients = SelectPatientByID(patientID);
                }

                return patients;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Reports true when another undeleted patient already has exactly this first and last
        /// name. Rows whose PatientID equals patientId are left out, so when editing, pass the
        /// edited patient's id to keep its own row from counting. With the default 0, every
        /// matching undeleted row counts, apart from any row whose id is 0.
        /// </summary>
        public bool CheckIfPatientIsDuplicate(string FirstName, string LastName, int patientId = 0)
        {
            bool IsDuplicate = false;
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "SELECT PatientID FROM Patient  WHERE FirstName = '" + EscapeQuote(FirstName) + "' AND LastName = '" + EscapeQuote(LastName) + "' AND PatientID <> " + patientId + " AND IsDeleted = false";
                
                //Execute query
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                // A query failure also yields false through the catch, the same answer as "no
                // duplicate".
                if (dt.Rows.Count > 0)
                    IsDuplicate = true;
                else
                    IsDuplicate = false;

                return IsDuplicate;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return false;
            }
        }
        #endregion

        #region DeviceClasses

        /// <summary>
        /// Get all device classes.
        /// </summary>
        /// <returns>List of device class.</returns>
        public List<DeviceClasses> GetAllDeviceClasses()
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select  DeviceClassID, Name, ImageName, Sequence from DeviceClasses where IsDeleted=false order by [Sequence]";

                //Execute query
                var dt = new System.Data.DataTable();
                // Rows come back in Sequence order, and the list keeps that order. Soft-deleted
                // classes are left out.
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                List<DeviceClasses> deviceClasses = (from data in dt.AsEnumerable()
                                                   select new DeviceClasses
                                                   {
                                                       // DeviceClassID and Sequence are read as
                                                       // non-nullable int, so a null in either column fails
                                                       // the whole call and it returns null.
                                                       DeviceClassId = data.Field<int>("DeviceClassID"),
                                                       DeviceClassName = data.Field<string>("Name"),
                                                       Image = data.Field<string>("ImageName"),
                                                       Sequence = data.Field<int>("Sequence")
                                                   }
                            ).ToList();

                return deviceClasses;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        #endregion

        #region Devices

        /// <summary>
        /// Get all device.
        /// </summary>
        /// <returns>List of device.</returns>
        public List<Devices> GetAllDevices()
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select  DeviceId, DeviceClassId, DeviceName, Unit, NoOfUserSupported, ImageName, Sequence from Devices where IsDeleted=false order by [Sequence]";

                //Execute query
                var dt = new System.Data.DataTable();
                // Lists the undeleted device catalogue in Sequence order. UserDevicesInsertUpdate
                // uses it to find devices a patient has no row for yet.
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                List<Devices> devices = (from data in dt.AsEnumerable()
                                                   select new Devices
                                                   {
                                                       // DataTable column lookup falls back to a
                                                       // case-insensitive match, so "DeviceClassID" finds
                                                       // the DeviceClassId column selected above.
                                                       DeviceId = data.Field<int>("DeviceId"),
                                                       DeviceClassId = data.Field<int>("DeviceClassID"),
                                                       DeviceName = data.Field<string>("DeviceName"),
                                                       ImageName = data.Field<string>("ImageName"),
                                                       NoOfUserSupported = data.Field<int>("NoOfUserSupported"),
                                                       Unit = data.Field<string>("Unit")
                                                   }
                            ).ToList();

                return devices;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        #endregion

        #region UserDevices

        /// <summary>
        /// Insert User device
        /// </summary>
        public int InsertUserDevices(UserDevices userDevice)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                StringBuilder query = new StringBuilder();
                // The optional UserOnDevice column is added to the column list and to the value
                // list under the same null test, so the two lists always line up.
                query.Append("Insert Into UserDevices(PatientID,DeviceId,IsSelected,IsDefault,CreatedDate,Revision,IsDeleted ");

                if (userDevice.UserOnDevice != null)
                    query.Append(",UserOnDevice ");

                query.Append(") ");

                query.Append("values( ");
                // Example with PatientId 3, DeviceId 7, IsSelected true, IsDefault false and
                // UserOnDevice 2: the values part reads values( 3,7,True,False,'<now>',0,false
                // ,2). A bool renders as True or False through ToString.
                query.Append(userDevice.PatientId + ",");
                query.Append(userDevice.DeviceId + ",");
                query.Append(userDevice.IsSelected + ",");
                query.Append(userDevice.IsDefault + ",");
                // Every new link starts at Revision 0 and not deleted, with CreatedDate from the
                // local clock.
                query.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',0,false ");
                if (userDevice.UserOnDevice != null)
                    query.Append("," + userDevice.UserOnDevice);
                query.Append(") ");

                //Execute query
                int rowAffected = oConnectionClass.ExecuteNonQuery(query.ToString());

                return rowAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        /// <summary>
        /// Update User device.
        /// </summary>
        public int UpdateUserDevice(List<UserDevices> allUserDevices)
        {
            try
            {
                //Variables
                int rowsAffected = 0;

                // One UPDATE statement is collected per device and the whole batch is handed to
                // ExecuteNonQueryList in a single call. The returned count is whatever that method
                // reports.
                List<string> query = new List<string>();

                oConnectionClass = new ConnectionClass();

                //Create query
                foreach (UserDevices userDevice in allUserDevices)
                {
                    StringBuilder queries = new StringBuilder();
                    queries.Append("Update UserDevices set ");
                    // Booleans are concatenated and appear in the SQL as True or False.
                    queries.Append("IsSelected = " + userDevice.IsSelected + ", ");
                    queries.Append("IsDefault = " + userDevice.IsDefault + ", ");
                    // A null UserOnDevice leaves out its clause, so the stored value stays as it
                    // is instead of being cleared.
                    if (userDevice.UserOnDevice != null)
                    queries.Append("UserOnDevice = " + userDevice.UserOnDevice + ", ");
                    // Each entry must carry UpdatedDate. An empty value throws while the batch is
                    // still being built, so none of the statements run and 0 is returned.
                    queries.Append("UpdatedDate = '" + userDevice.UpdatedDate.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                    queries.Append("Revision = Revision + 1 ");
                    // Rows are matched by patient and device rather than by UserDeviceId, so an
                    // entry only updates an existing, undeleted link for that pair.
                    // UserDevicesInsertUpdate inserts missing pairs before calling this.
                    queries.Append("where PatientId = " + userDevice.PatientId);
                    queries.Append(" and IsDeleted = false");
                    queries.Append(" and DeviceId = " + userDevice.DeviceId);

                    query.Add(queries.ToString());
                }

                //Execute query
                rowsAffected = oConnectionClass.ExecuteNonQueryList(query);

                return rowsAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        /// <summary>
        /// Get User device by patientID.
        /// </summary>
        public List<UserDevices> GetUserDevicesByPatientIDWithoutDefault(int? patientID)
        {
            try
            {
                // Returns every undeleted device link of the patient, selected or not and default
                // or not, including UserOnDevice.
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select UserDeviceID, PatientID, DeviceId, IsSelected, IsDefault, UserOnDevice from UserDevices where PatientID = " + patientID + "  and IsDeleted=false";

                //Execute query
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                List<UserDevices> UserDevice = (from data in dt.AsEnumerable()
                                                select new UserDevices
                                                {
                                                    // Field<int>("UserDeviceId") finds the UserDeviceID
                                                    // column through DataTable's case-insensitive
                                                    // fallback.
                                                    PatientId = data.Field<int>("PatientID"),
                                                    DeviceId = data.Field<int>("DeviceId"),
                                                    UserDeviceId = data.Field<int>("UserDeviceId"),
                                                    IsDefault = data.Field<bool>("IsDefault"),
                                                    IsSelected = data.Field<bool>("IsSelected"),
                                                    UserOnDevice = data.Field<int?>("UserOnDevice")
                                                }
                                 ).ToList();

                return UserDevice;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Get selected User devices by patientID.
        /// </summary>
        public List<UserDevices> GetUserDevicesByPatientID(int patientID)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select * from UserDevices where PatientID = " + patientID + " and IsSelected = true and IsDeleted=false";

               //Execute query
                var dt = new System.Data.DataTable();
                // Only links marked IsSelected are returned, and each is mapped to its ids and its
                // two flags.
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                List<UserDevices> UserDevice = (from data in dt.AsEnumerable()
                                   select new UserDevices
                                   {
                                       PatientId = data.Field<int>("PatientID"),
                                       DeviceId = data.Field<int>("DeviceId"),
                                       UserDeviceId = data.Field<int>("UserDeviceId"),
                                       IsDefault = data.Field<bool>("IsDefault"),
                                       IsSelected = data.Field<bool>("IsSelected")
                                   }
                            ).ToList();

                return UserDevice;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Get all user device by patient.
        /// </summary>
        public List<UserDevices> GetUserDevicesByDeviceClass(int patientID, int deviceClassID)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create a query.
                StringBuilder query = new StringBuilder();
                // Joins each selected link to its device and device class, so one row carries the
                // link flags together with the device's name, image, supported-user count and
                // unit.
                query.Append("SELECT UserDevices.UserDeviceID, UserDevices.PatientID, UserDevices.DeviceId, UserDevices.IsSelected, UserDevices.IsDefault,UserDevices.UserOnDevice,UserDevices.Revision, ");
                query.Append(" Devices.DeviceName, Devices.ImageName,Devices.NoOfUserSupported ,Devices.Unit");
                // Jet SQL needs each additional INNER JOIN wrapped in parentheses. Adding a table
                // means adding one more opening parenthesis at the front.
                query.Append(" FROM ((UserDevices INNER JOIN  Devices ON UserDevices.DeviceId = Devices.DeviceId  ) ");
                query.Append("  INNER JOIN  DeviceClasses ON Devices.DeviceClassId = DeviceClasses.DeviceClassID )  ");
                // Soft-deleted rows in any of the three tables drop the link. Only links that are
                // selected and belong to the requested device class remain.
                query.Append(" WHERE UserDevices.PatientID = " + patientID + " and UserDevices.IsSelected = true and UserDevices.IsDeleted = false and  Devices.IsDeleted = false and  DeviceClasses.IsDeleted = false and  DeviceClasses.DeviceClassID = " + deviceClassID);
                // The result follows the devices' Sequence order.
                query.Append(" order by [Devices.Sequence]  ");

                //Execute query.
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query.ToString()).Tables[0];

                //Convert datatable to list
                List<UserDevices> Users = (from data in dt.AsEnumerable()
                                           select new UserDevices
                                           {
                                               PatientId = data.Field<int>("PatientID"),
                                               DeviceId = data.Field<int>("DeviceId"),
                                               UserDeviceId = data.Field<int>("UserDeviceId"),
                                               IsDefault = data.Field<bool>("IsDefault"),
                                               IsSelected = data.Field<bool>("IsSelected"),
                                               DeviceName = data.Field<string>("DeviceName"),
                                               ImageName = data.Field<string>("ImageName"),
                                               UserOnDevice = data.Field<int?>("UserOnDevice"),
                                               NoOfUserSupported = data.Field<int>("NoOfUserSupported"),
                                               Revision = data.Field<int?>("Revision"),
                                               Unit = data.Field<string>("Unit"),
                                           }
                         ).ToList();

                return Users;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Get default user devices by patientId for class
        /// </summary>
        public UserDevices GetDefaultUserDeviceByPatientIDForDeviceClasses(int patientID, int deviceClassId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create a query.
                StringBuilder query = new StringBuilder();
                query.Append("SELECT UserDevices.UserDeviceID, UserDevices.PatientID, UserDevices.DeviceId, UserDevices.IsSelected, UserDevices.IsDefault,UserDevices.UserOnDevice,UserDevices.Revision, ");
                query.Append(" Devices.DeviceName, Devices.ImageName,Devices.NoOfUserSupported, Devices.Unit ");
                // Unlike GetUserDevicesByDeviceClass, this joins only Devices and filters on
                // Devices.DeviceClassId, so the IsDeleted flag of DeviceClasses is not consulted.
                query.Append(" FROM (UserDevices INNER JOIN  Devices ON UserDevices.DeviceId = Devices.DeviceId  ) ");
                // The link must be both selected and default. When several match, the Sequence
                // ordering decides which one FirstOrDefault keeps.
                query.Append(" WHERE UserDevices.PatientID = " + patientID + " and UserDevices.IsSelected = true and UserDevices.IsDefault = true and Devices.DeviceClassId = " + deviceClassId + "  and UserDevices.IsDeleted = false and  Devices.IsDeleted = false   ");
                query.Append(" order by [Devices.Sequence]  ");

                //Execute query.
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query.ToString()).Tables[0];

                //Convert datatable to list
                UserDevices Users = (from data in dt.AsEnumerable()
                                     select new UserDevices
                                     {
                                         PatientId = data.Field<int>("PatientID"),
                                         DeviceId = data.Field<int>("DeviceId"),
                                         UserDeviceId = data.Field<int>("UserDeviceId"),
                                         IsDefault = data.Field<bool>("IsDefault"),
                                         IsSelected = data.Field<bool>("IsSelected"),
                                         DeviceName = data.Field<string>("DeviceName"),
                                         ImageName = data.Field<string>("ImageName"),
                                         UserOnDevice = data.Field<int?>("UserOnDevice"),
                                         NoOfUserSupported = data.Field<int>("NoOfUserSupported"),
                                         Revision = data.Field<int?>("Revision"),
                                         Unit = data.Field<string>("Unit"),
                                     }
                         ).FirstOrDefault();

                // Null means either that no default device exists for this class or that the query
                // failed.
                return Users;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Get all devices which can be selected.
        /// </summary>
        public List<UserDevices> GetAllUserDevices()
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create a query.
                StringBuilder query = new StringBuilder();
                query.Append("SELECT UserDevices.UserDeviceID, UserDevices.PatientID, UserDevices.DeviceId, UserDevices.IsSelected, UserDevices.IsDefault,UserDevices.UserOnDevice,UserDevices.Revision, ");
                query.Append(" Devices.DeviceName,Devices.DeviceClassId,Devices.ImageName,Devices.NoOfUserSupported ,Devices.Unit");
                // The same join as GetUserDevicesByDeviceClass, with Patient added so that links
                // of soft-deleted patients are dropped. Every patient's links are returned, not
                // just one patient's.
                query.Append(" FROM (((UserDevices INNER JOIN  Devices ON UserDevices.DeviceId = Devices.DeviceId ) ");
                query.Append("  INNER JOIN  DeviceClasses ON Devices.DeviceClassId = DeviceClasses.DeviceClassID )  ");
                query.Append("  INNER JOIN  Patient ON UserDevices.PatientID = Patient.PatientID )  ");
                // There is no patient or class filter. DeviceClassId is selected so callers can
                // group the rows by class themselves.
                query.Append(" WHERE  UserDevices.IsSelected = true and UserDevices.IsDeleted = false and  Devices.IsDeleted = false and  DeviceClasses.IsDeleted = false and Patient.IsDeleted = false");
                query.Append(" order by [Devices.Sequence]  ");
              
                //Execute query.
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query.ToString()).Tables[0];

                //Convert datatable to list
                List<UserDevices> Users = (from data in dt.AsEnumerable()
                                           select new UserDevices
                                           {
                                               PatientId = data.Field<int>("PatientID"),
                                               DeviceId = data.Field<int>("DeviceId"),
                                               DeviceClassId = data.Field<int>("DeviceClassId"),
                                               UserDeviceId = data.Field<int>("UserDeviceId"),
                                               IsDefault = data.Field<bool>("IsDefault"),
                                               IsSelected = data.Field<bool>("IsSelected"),
                                               DeviceName = data.Field<string>("DeviceName"),
                                               ImageName = data.Field<string>("ImageName"),
                                               UserOnDevice = data.Field<int?>("UserOnDevice"),
                                               NoOfUserSupported = data.Field<int>("NoOfUserSupported"),
                                               Revision = data.Field<int?>("Revision"),
                                               Unit = data.Field<string>("Unit"),
                                           }
                         ).ToList();

                return Users;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Get all selected devices.
        /// </summary>
        public List<string> GetAllSelectedUserDevices()
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query for getting all selected devices.
                string query = "";
                // Collects device names from selected links of undeleted patients on undeleted
                // devices. Distinct below reduces the names to one entry each, even when many
                // patients use the same device.
                query = "SELECT Devices.DeviceName  FROM ((UserDevices INNER JOIN Devices ON Devices.DeviceId = UserDevices.DeviceId) INNER JOIN Patient ON Patient.PatientID = UserDevices.PatientID)  WHERE (Patient.IsDeleted = false) AND (Devices.IsDeleted = false) AND (UserDevices.IsSelected = true)";

                //Execute query.
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query.ToString()).Tables[0];

                //Convert datatable to list
                List<string> Users = (from data in dt.AsEnumerable()
                                             select data.Field<string>("DeviceName")).Distinct().ToList();

                // Null on failure, and an empty list when no selected link qualifies.
                return Users;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        ///  Insert or Update User device
        /// </summary>
        public int UserDevicesInsertUpdate(List<UserDevices> userDevices)
        {

            try
            {
                int rowsAffected = 0;

                // The nested repository calls below each replace oConnectionClass with their own
                // instance.
                oConnectionClass = new ConnectionClass();

                //Get all device for particular user.
                List<UserDevices> allPatientDevices = new List<UserDevices>();
                // The patient is taken from the first entry, so every entry is expected to belong
                // to that patient. An empty list throws on index 0 and the method returns 0.
                allPatientDevices = GetUserDevicesByPatientIDWithoutDefault(userDevices[0].PatientId);

                //Check device available count is zero.
                if (allPatientDevices.Count == 0 || allPatientDevices == null)
                {
                    // When the patient has no links yet, each supplied entry is inserted as it is,
                    // and no catalogue gap-filling is done.
                    foreach (UserDevices device in userDevices)
                    {
                        InsertUserDevices(device);
                    }
                }
                else if (allPatientDevices.Count > 0)
                {
                    //Get all device from DB.
                    List<Belrilin.HealthCoach.Core.Entity.Devices> allDevices = new List<Belrilin.HealthCoach.Core.Entity.Devices>();
                    // The full undeleted catalogue, compared against the patient's existing links
                    // to find devices with no row.
                    allDevices = GetAllDevices();

                    //Check not availabel devices.
                    for (int outer = 0; outer < allDevices.Count; outer++)
                    {
                        // Set when any existing link has the same DeviceId. The inner loop scans
                        // all links rather than stopping at the first match.
                        bool isExisted = false;

                        for (int inner = 0; inner < allPatientDevices.Count; inner++)
                        {
                            if (allPatientDevices[inner].DeviceId == allDevices[outer].DeviceId)
                                isExisted = true;
                        }

                        // Each catalogue device without a link gets an unselected, non-default row
                        // with no UserOnDevice. Example: catalogue devices 1, 2 and 3 with only
                        // device 1 linked leads to inserts for 2 and 3.
                        if (isExisted == false)
                        {
                            //Insert the device as not selected for particular.
                            UserDevices insertDeviceClassDuration = new UserDevices();
                            insertDeviceClassDuration.PatientId = userDevices[0].PatientId;
                            insertDeviceClassDuration.DeviceId = allDevices[outer].DeviceId;
                            insertDeviceClassDuration.IsSelected = false;
                            insertDeviceClassDuration.IsDefault = false;
                            insertDeviceClassDuration.UserOnDevice = null;
                            // These inserts must come before UpdateUserDevice, because that update
                            // matches rows by PatientId and DeviceId. A supplied entry for a
                            // device with no row would otherwise change nothing.
                            InsertUserDevices(insertDeviceClassDuration);
                        }
                    }

                    //Update devices which is returned from the view.
                    UpdateUserDevice(userDevices);
                }

                // The counts from the inserts and from UpdateUserDevice are not accumulated into
                // this value.
                return rowsAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        #endregion

        #region UsersInRole

        /// <summary>
        /// Insert userinrole for patient
        /// </summary>
        public int InsertUserInRole(UserInRole userRole)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                StringBuilder query = new StringBuilder();
                // Inserts one role link for a patient. The boolean IsSelected is written as True
                // or False.
                query.Append("Insert Into UsersInRole(PatientID,RoleId,IsSelected) ");
                query.Append("values( ");
                query.Append(userRole.PatientId + ", ");
                query.Append(userRole.RoleId + ", ");
                query.Append(userRole.IsSelected + ") ");

                //Execute query
                int rowAffected = oConnectionClass.ExecuteNonQuery(query.ToString());

                return rowAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        /// <summary>
        /// Update UserInRole.
        /// </summary>
        public int UpdateUserInRole(List<UserInRole> lstuserInRole)
        {
            try
            {
                //Variables
                int rowsAffected = 0;

                oConnectionClass = new ConnectionClass();

                //Create query
                foreach (UserInRole userInRole in lstuserInRole)
                {
                    // Each role link is updated by its UserInRoleId, and its PatientID, RoleId and
                    // IsSelected are all rewritten.
                    StringBuilder query = new StringBuilder();
                    query.Append("UPDATE UsersInRole SET ");
                    query.Append("PatientID = " + userInRole.PatientId + ", ");
                    query.Append("RoleId = " + userInRole.RoleId + ", ");
                    query.Append("IsSelected = " + userInRole.IsSelected + " ");
                    query.Append("WHERE UserInRoleId = " + userInRole.UserInRoleId + "");

                    //Execute query
                    rowsAffected = rowsAffected + oConnectionClass.ExecuteNonQuery(query.ToString());
                }

                // The total is the sum of the per-statement counts. If a later statement throws,
                // the total is dropped and 0 is returned, while the statements already executed
                // stay applied.
                return rowsAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        /// <summary>
        /// Update userinRole by PatientID And RoleId
        /// </summary>
        public int UpdateUserInRoleByPatientIDandRoleId(List<UserInRole> lstuserInRole)
        {
            try
            {
                //Variables
                int rowsAffected = 0;

                oConnectionClass = new ConnectionClass();

                //Create query
                foreach (UserInRole userInRole in lstuserInRole)
                {
                    StringBuilder query = new StringBuilder();
                    query.Append("UPDATE UsersInRole SET ");
                    // Only IsSelected changes. Rows are found by the patient and role pair, so no
                    // UserInRoleId is needed.
                    query.Append("IsSelected = " + userInRole.IsSelected + " ");
                    query.Append("WHERE PatientID = " + userInRole.PatientId + " and RoleId = " + userInRole.RoleId);

                    //Execute query
                    rowsAffected = rowsAffected + oConnectionClass.ExecuteNonQuery(query.ToString());
                }

                return rowsAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        /// <summary>
        /// Insert / Update for userinrole
        /// </summary>
        public void InsertUpdateForUserInRole(List<UserInRole> lstUserInRole)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // Synchronises a patient's role links with the supplied list. The patient comes
                // from the first entry, and an empty list throws and is logged.
                List<UserInRole> lstUserRole = new List<UserInRole>();

                //Get available userinrole for particular user
                lstUserRole = GetUserInRoleByPatientID(lstUserInRole[0].PatientId);
                // The role catalogue is fetched through RoleRepository into LstRole.
                RoleRepository role = new RoleRepository();
                List<Belrilin.HealthCoach.Core.Entity.UserRole> LstRole = new List<Belrilin.HealthCoach.Core.Entity.UserRole>();
                LstRole = role.GetAllRole();

                // A null result from the role lookup means the query failed. In that case nothing
                // is inserted or updated.
                if (lstUserRole != null)
                {
                    //Check userinrole count is zero
                    if (lstUserRole.Count == 0)
                    {
                        // A patient with no role links gets every supplied link inserted as given,
                        // and no update pass follows.
                        foreach (UserInRole userRole in lstUserInRole)
                        {
                            InsertUserInRole(userRole);
                        }
                    }
                    else if (lstUserRole.Count > 0)
                    {
                        for (int outer = 0; outer < lstUserInRole.Count; outer++)
                        {
                            bool isExisted = false;
                            for (int inner = 0; inner < lstUserRole.Count; inner++)
                            {
                                // A supplied link counts as existing when the patient already has
                                // a row with the same RoleId.
                                if (lstUserInRole[outer].RoleId == lstUserRole[inner].RoleId)
                                    isExisted = true;
                            }
                            if (isExisted == false)
                            {
                                // Only roles the patient lacks are inserted. Existing rows are
                                // left for the update pass.
                                InsertUserInRole(lstUserInRole[outer]);
                            }
                        }
                        // Runs after the inserts and sets IsSelected for every supplied role by
                        // patient and role, which re-applies the same value to the rows just
                        // inserted.
                        UpdateUserInRoleByPatientIDandRoleId(lstUserInRole);
                    }
                }
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
            }
        }

        /// <summary>
        /// Get all user in role
        /// </summary>
        public List<UserInRole> GetAllUserInRole()
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select * from UsersInRole ";

               //Execute query
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                List<UserInRole> UserDevices = (from data in dt.AsEnumerable()
                                                select new UserInRole
                                                {
                                                    // Reads every role link of every patient, with no
                                                    // IsDeleted filter. The "PatientId" lookup matches
                                                    // the PatientID column without regard to case.
                                                    UserInRoleId = data.Field<int>("UserInRoleId"),
                                                    PatientId = data.Field<int>("PatientId"),
                                                    RoleId = data.Field<int>("RoleId"),
                                                    IsSelected = data.Field<bool>("IsSelected")
                                                }
                                 ).ToList();

                return UserDevices;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Get userinrole by patientid.
        /// </summary>
        public List<UserInRole> GetUserInRoleByPatientID(int patientId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select * from UsersInRole where PatientID = " + patientId;

                //Execute query
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                List<UserInRole> UserDevices = (from data in dt.AsEnumerable()
                                                select new UserInRole
                                                {
                                                    // Returns all role links of one patient.
                                                    // SelectPatientByID and InsertUpdateForUserInRole
                                                    // both rely on this method, and on failure it
                                                    // returns null rather than an empty list.
                                                    UserInRoleId = data.Field<int>("UserInRoleId"),
                                                    PatientId = data.Field<int>("PatientID"),
                                                    RoleId = data.Field<int>("RoleId"),
                                                    IsSelected = data.Field<bool>("IsSelected")
                                                }
                                 ).ToList();

                return UserDevices;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        #endregion UsersInRole

        #region DeviceClassDurationSettings

        /// <summary>
        /// Get deviceduration by patientid and deviceclass id
        /// </summary>
        public List<DeviceClassDurationSettings> GetDeviceDurationSettingsByPatientIDAndDeviceClassId(int? patientID, int? deviceClassId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select  DeviceClassDurationSettingId, PatientID, DeviceClassId, Duration, StartTime, EndTime from DeviceClassDurationSettings where PatientID = " + patientID + "  and DeviceClassId = " + deviceClassId + " and IsDeleted=false";
               
                //Execute query
                var dt = new System.Data.DataTable();
                // Returns the undeleted time-window rows for one patient and one device class.
                // Duration is kept as text, and the start and end times may be null.
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                List<DeviceClassDurationSettings> deviceClassDurationSettings = (from data in dt.AsEnumerable()
                                                                                 select new DeviceClassDurationSettings
                                                                                 {
                                                                                     DeviceClassDurationSettingID = data.Field<int>("DeviceClassDurationSettingId"),
                                                                                     PatientId = data.Field<int>("PatientID"),
                                                                                     DeviceClassId = data.Field<int>("DeviceClassId"),
                                                                                     Duration = data.Field<string>("Duration"),
                                                                                     StartTime = data.Field<DateTime?>("StartTime"),
                                                                                     EndTime = data.Field<DateTime?>("EndTime")
                                                                                 }
                                                                                ).ToList();

                return deviceClassDurationSettings;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Get all devicedurationsettings.
        /// </summary>
        public List<DeviceClassDurationSettings> GetAllDeviceDurationSettings()
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select  DeviceClassDurationSettingId, PatientID, DeviceClassId, Duration, StartTime, EndTime from DeviceClassDurationSettings where IsDeleted=false";

                //Execute query
                var dt = new System.Data.DataTable();
                // The same mapping as the per-patient lookup, but across all patients.
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                List<DeviceClassDurationSettings> deviceClassDurationSettings = (from data in dt.AsEnumerable()
                                                                                 select new DeviceClassDurationSettings
                                                                                 {
                                                                                     DeviceClassDurationSettingID = data.Field<int>("DeviceClassDurationSettingId"),
                                                                                     PatientId = data.Field<int>("PatientID"),
                                                                                     DeviceClassId = data.Field<int>("DeviceClassId"),
                                                                                     Duration = data.Field<string>("Duration"),
                                                                                     StartTime = data.Field<DateTime?>("StartTime"),
                                                                                     EndTime = data.Field<DateTime?>("EndTime")
                                                                                 }
                                                                                ).ToList();

                return deviceClassDurationSettings;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Insert device for duration.
        /// </summary>
        public int InsertDeviceDuration(List<DeviceClassDurationSettings> deviceDurations)
        {
            try
            {
                //Variables
                int rowsAffected = 0;

                // One INSERT per setting is collected and the batch is run once through
                // ExecuteNonQueryList.
                List<string> query = new List<string>();

                //Create query
                foreach (DeviceClassDurationSettings device in deviceDurations)
                {
                    // A new ConnectionClass is made on each pass, and the batch runs on the one
                    // created last.
                    oConnectionClass = new ConnectionClass();

                    StringBuilder queries = new StringBuilder();
                    queries.Append("Insert Into DeviceClassDurationSettings(PatientID,DeviceClassId,Duration,StartTime,EndTime,CreatedDate,Revision,IsDeleted ");

                    queries.Append(") ");

                    queries.Append("values( ");
                    queries.Append(device.PatientId + ",");
                    queries.Append(device.DeviceClassId + ",");
                    // Duration goes through EscapeQuote, so a null Duration is written as an empty
                    // literal.
                    queries.Append("'" + EscapeQuote(device.Duration) + "',");
                    // StartTime and EndTime must both have values. An empty one throws while the
                    // list is being built, and nothing is inserted.
                    queries.Append("'" + device.StartTime.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' ,");
                    queries.Append("'" + device.EndTime.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' ,");
                    queries.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "',0,false ");
                    queries.Append(") ");

                    // New rows start at Revision 0 and not deleted, with CreatedDate from the
                    // local clock.
                    query.Add(queries.ToString());
                }

                //Execute query
                rowsAffected = oConnectionClass.ExecuteNonQueryList(query);

                return rowsAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        /// <summary>
        /// Update device duration.
        /// </summary>
        public int UpdateDeviceDurations(List<DeviceClassDurationSettings> deviceClassDurationSettings)
        {
            try
            {
                //Variables
                int rowsAffected = 0;

                oConnectionClass = new ConnectionClass();

                List<string> query = new List<string>();

                //Create query
                foreach (DeviceClassDurationSettings device in deviceClassDurationSettings)
                {

                    StringBuilder queries = new StringBuilder();
                    // Only the time window, UpdatedDate and Revision change. Duration, the patient
                    // and the class stay as stored.
                    queries.Append("Update DeviceClassDurationSettings set ");
                    queries.Append("StartTime = '" + device.StartTime.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                    queries.Append("EndTime = '" + device.EndTime.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                    queries.Append("UpdatedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                    queries.Append("Revision = Revision + 1 ");
                    // Rows are chosen by their own id. A soft-deleted setting is not touched even
                    // when its id is given.
                    queries.Append("where DeviceClassDurationSettingId = " + device.DeviceClassDurationSettingID);
                    queries.Append(" and IsDeleted = false");

                    query.Add(queries.ToString());
                }

                //Execute query
                rowsAffected = oConnectionClass.ExecuteNonQueryList(query);

                return rowsAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        #endregion

        #region GlucoseSettings

        /// <summary>
        /// Insert GlucoseSettings
        /// </summary>
        public int InsertGlucoseSettings(GlucoseSettings glucoseSettings)
        {
            int result = 0;
            try
            {
                oConnectionClass = new ConnectionClass();

                StringBuilder query = new StringBuilder();
                // Writes one patient's glucose display unit and target range in both unit systems,
                // with CreatedDate from the local clock.
                query.Append("Insert into GlucoseSettings (PatientId, DisplayUnit, TargetStartValue_mmol, TargetEndValue_mmol, TargetStartValue_mgdl, TargetEndValue_mgdl, CreatedDate) values(");
                query.Append(glucoseSettings.PatientId + ",");
                query.Append("'" + EscapeQuote(glucoseSettings.DisplayUnit) + "',");
                // Convert.ToDecimal receives the nullable value boxed as object, so a missing
                // target is written as 0. The decimal separator follows
                // GeneralDeclaration.UserMachineCultureInfo; for example 5.5 is written as 5,5
                // under a culture that uses a comma.
                query.Append("'" + Convert.ToDecimal(glucoseSettings.TargetStartValue_mmol).ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                query.Append("'" + Convert.ToDecimal(glucoseSettings.TargetEndValue_mmol).ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                query.Append("'" + Convert.ToDecimal(glucoseSettings.TargetStartValue_mgdl).ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                query.Append("'" + Convert.ToDecimal(glucoseSettings.TargetEndValue_mgdl).ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                query.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "')");

                // result stays 0 if ExecuteNonQuery throws, because the addition is never reached.
                // Both exits therefore report the same count.
                result = result + oConnectionClass.ExecuteNonQuery(query.ToString());
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Update GlucoseSettings
        /// </summary>
        public int UpdateGlucoseSettings(GlucoseSettings glucoseSettings)
        {
            int result = 0;
            try
            {
                oConnectionClass = new ConnectionClass();

                StringBuilder query = new StringBuilder();
                query.Append("Update GlucoseSettings set ");
                query.Append("DisplayUnit = '" + EscapeQuote(glucoseSettings.DisplayUnit) + "', ");
                // Unlike the insert, each target must have a value here, because .Value on an
                // empty one throws and the update returns 0.
                query.Append("TargetStartValue_mmol = '" + glucoseSettings.TargetStartValue_mmol.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("TargetEndValue_mmol = '" + glucoseSettings.TargetEndValue_mmol.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("TargetStartValue_mgdl = '" + glucoseSettings.TargetStartValue_mgdl.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("TargetEndValue_mgdl = '" + glucoseSettings.TargetEndValue_mgdl.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("UpdatedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("Revision = Revision + 1 ");
                // The row is chosen by GlucoseSettingId, and Revision rises by one on each
                // successful update.
                query.Append("where GlucoseSettingId = " + glucoseSettings.GlucoseSettingID);

                result = result + oConnectionClass.ExecuteNonQuery(query.ToString());
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Select GlucoseSettings by PatientID.
        /// </summary>
        public GlucoseSettings SelectGlucoseSettingsByPatientID(int patientId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select GlucoseSettingId, PatientId, DisplayUnit, TargetStartValue_mmol, TargetEndValue_mmol, TargetStartValue_mgdl, TargetEndValue_mgdl from GlucoseSettings where IsDeleted = false and PatientID = " + patientId;
               
                //Execute query
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                GlucoseSettings glucoseSettings = (from data in dt.AsEnumerable()
                                                   select new GlucoseSettings
                                                    {
                                                        // Only the first undeleted row for the patient is
                                                        // kept. Null means either no settings or a failed
                                                        // query.
                                                        GlucoseSettingID = data.Field<int>("GlucoseSettingId"),
                                                        PatientId = data.Field<int>("PatientId"),
                                                        DisplayUnit = data.Field<string>("DisplayUnit"),
                                                        TargetStartValue_mmol = data.Field<decimal?>("TargetStartValue_mmol"),
                                                        TargetEndValue_mmol = data.Field<decimal?>("TargetEndValue_mmol"),
                                                        TargetStartValue_mgdl = data.Field<decimal?>("TargetStartValue_mgdl"),
                                                        TargetEndValue_mgdl = data.Field<decimal?>("TargetEndValue_mgdl")
                                                    }
                                ).FirstOrDefault();

                return glucoseSettings;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Select GlucoseSettings.
        /// </summary>
        public List<GlucoseSettings> SelectAllGlucoseSettings()
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select GlucoseSettingId, PatientId, DisplayUnit, TargetStartValue_mmol, TargetEndValue_mmol, TargetStartValue_mgdl, TargetEndValue_mgdl from GlucoseSettings where IsDeleted = false";

                //Execute query
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                List<GlucoseSettings> glucoseSettings = (from data in dt.AsEnumerable()
                                                         select new GlucoseSettings
                                                            {
                                                                // Lists undeleted glucose settings for every
                                                                // patient, mapped the same way as the single-patient
                                                                // lookup.
                                                                GlucoseSettingID = data.Field<int>("GlucoseSettingId"),
                                                                PatientId = data.Field<int>("PatientId"),
                                                                DisplayUnit = data.Field<string>("DisplayUnit"),
                                                                TargetStartValue_mmol = data.Field<decimal?>("TargetStartValue_mmol"),
                                                                TargetEndValue_mmol = data.Field<decimal?>("TargetEndValue_mmol"),
                                                                TargetStartValue_mgdl = data.Field<decimal?>("TargetStartValue_mgdl"),
                                                                TargetEndValue_mgdl = data.Field<decimal?>("TargetEndValue_mgdl")
                                                            }
                                    ).ToList();

                return glucoseSettings;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        #endregion

        #region RestoreBackupUsers

        /// <summary>
        /// Works on a separate database file at Path: it hard-deletes every undeleted patient in
        /// that file except PatientID, leaving that patient as the only active one there.
        /// </summary>
        public int DeleteDataForBackUp(int PatientID, string Path)
        {
            int resulte = 0;
            try
            {
                oConnectionClass = new ConnectionClass();
                // A Jet OLE DB connection string for the file at Path, using
                // GeneralDeclaration.password as the database password. Path is joined in before
                // string.Format fills {0}.
                string connectionString = string.Format(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path + ";Persist Security Info=True; Jet OLEDB:Database Password={0}", GeneralDeclaration.password);
                
                StringBuilder query = new StringBuilder();
                query.Append("Delete From Patient where PatientID <> " + PatientID + " and IsDeleted = false");

                // ExecuteNonQueryWithConnectionString runs against the file given by
                // connectionString, not against the main database. Its row count is not kept.
                oConnectionClass.ExecuteNonQueryWithConnectionString(query.ToString(), connectionString);

            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return resulte;
            }

            return resulte;
        }

        /// <summary>
        /// BackUp Data
        /// </summary>
        /// <param name="Path">Path of the backup database.</param>
        public string GetBackUpDataOfSingleUser(string Path)
        {
            try
            {
                oConnectionClass = new ConnectionClass();
                // Reads the patients of the backup file at Path through the same kind of
                // connection string as DeleteDataForBackUp.
                string connectionString = string.Format(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path + ";Persist Security Info=True; Jet OLEDB:Database Password={0}", GeneralDeclaration.password);
                StringBuilder query = new StringBuilder();
                // Only undeleted patients are considered, so soft-deleted rows in the backup file
                // do not count toward the single-user rule below.
                query.Append("Select * From Patient where  IsDeleted = false");

                var dt = new DataTable();
                // ExecuteQueryWithConnectionString returns a DataTable directly, unlike
                // ExecuteQuery, whose first table is read elsewhere in this class.
                dt = oConnectionClass.ExecuteQueryWithConnectionString(query.ToString(), connectionString);

                List<Patient> patient = new List<Patient>();
                patient = (from data in dt.AsEnumerable()
                           select new Patient
                           {
                               PatientID = data.Field<int>("PatientID"),
                               PatientNo = data.Field<string>("PatientNo"),
                               FirstName = data.Field<string>("FirstName"),
                               LastName = data.Field<string>("LastName"),
                               DOB = data.Field<DateTime?>("DOB"),
                               HouseNumber = data.Field<string>("HouseNumber"),
                               Street = data.Field<string>("Street"),
                               City = data.Field<string>("City"),
                               State = data.Field<string>("State"),
                               Country = data.Field<string>("Country"),
                               Telephone1 = data.Field<string>("Telephone1"),
                               Telephone2 = data.Field<string>("Telephone2"),
                               TargetSystolic = data.Field<int?>("TargetSystolic"),
                               TargetDiastolic = data.Field<int?>("TargetDiastolic"),
                               HeightCm = data.Field<int?>("HeightCm"),
                               HeightFeet = data.Field<int?>("HeightFeet"),
                               HeightInch = data.Field<int?>("HeightInch"),
                               Gender = data.Field<short?>("Gender"),
                               Zipcode = data.Field<string>("Zipcode"),
                               Unit = data.Field<short?>("Unit"),
                               HV_ApplicationID = data.Field<string>("HV_ApplicationID"),
                               HV_PersonID = data.Field<string>("HV_PersonID"),
                               HV_RecordID = data.Field<string>("HV_RecoedID"),
                               HV_IsProvisioned = data.Field<bool>("HV_IsProvisioned"),
                               HV_Email = data.Field<string>("HV_Email"),
                               Password = data.Field<string>("Password"),
                               UserLevel = data.Field<string>("UserLevel"),
                               ProfileImage = data.Field<byte[]>("ProfileImage"),
                               OnlineStorage = data.Field<string>("OnlineStorageMedium"),
                           }
                           ).ToList();

                // More than one active patient means the file is not a single-user backup, and no
                // changes are made to it. This check must stay before patient[0] is read. With
                // zero patients, patient[0] throws and the caller gets "-1".
                if (patient.Count > 1)
                    return "Wrong Database.";

                StringBuilder query2 = new StringBuilder();
                // Blanks the HV_ fields of every row in the backup file, because the UPDATE has no
                // where clause. This happens before the name check below, whatever that check
                // finds.
                query2.Append("Update [Patient] set HV_PersonID = '',HV_RecoedID='',HV_Email='',HV_IsProvisioned= false ");

                oConnectionClass.ExecuteNonQueryWithConnectionString(query2.ToString(), connectionString);

                StringBuilder query3 = new StringBuilder();
                // Runs against the main database, through ExecuteQuery without a connection
                // string, to find an undeleted patient with the backup user's exact first and last
                // name.
                query3.Append("Select * From [Patient] where  IsDeleted = false and FirstName = '" + EscapeQuote(patient[0].FirstName) + "' and LastName = '" + EscapeQuote(patient[0].LastName) + "'");

                var check = new DataSet();
                check = oConnectionClass.ExecuteQuery(query3.ToString());

                // Possible results: the name pair joined by # when the main database already has
                // that user, an empty string when it does not, "Wrong Database." for a multi-user
                // file, and "-1" on any failure.
                if (check.Tables[0].Rows.Count > 0)
                    return patient[0].FirstName + "#" + patient[0].LastName;
                else
                    return "";
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return "-1";
            }
        }

        /// <summary>
        /// Delete the particular patient.
        /// </summary> 
        /// <returns>Deleted row count.</returns>
        public int DeletePatientForRestoreData(string FirstName, string LastName)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                StringBuilder query = new StringBuilder();
                // A hard delete from the main database: matching undeleted rows are removed,
                // unlike DeletePatient, which only sets IsDeleted. It takes the same name pair
                // that GetBackUpDataOfSingleUser reports.
                query.Append("Delete From Patient where ");
                query.Append("IsDeleted = false and ");
                query.Append(" FirstName = '" + EscapeQuote(FirstName) + "' and LastName = '" + EscapeQuote(LastName) + "'");

                //Execute delete query
                int rowAffected = oConnectionClass.ExecuteNonQuery(query.ToString());
                return rowAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        #endregion RestoreBackupUsers

        #region Backward Compatibility

        /// <summary>
        /// Find users whose date of birth and height are empty.
        /// </summary>
        public List<Patient> FindUsersWithMissingDetails()
        {
            try
            {
                // Finds undeleted patients missing a height, a last name or a date of birth.
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "SELECT PatientID, FirstName, LastName, DOB, HeightCm, HeightFeet, HeightInch FROM Patient WHERE (((HeightInch = 0) AND (HeightFeet = 0)) OR (HeightCm = 0) OR ((HeightInch IS NULL) AND (HeightFeet IS NULL)) OR (HeightCm IS NULL) OR (LastName ='') OR (LastName Is NULL) OR (DOB IS NULL)) AND IsDeleted = false";

                //Execute query
                var dt = new System.Data.DataTable();
                // A row qualifies when feet and inches are both 0 or both null, when HeightCm is 0
                // or null, when LastName is empty or null, or when DOB is null. For example, feet
                // 5, inches 0 and cm 152 with a DOB and a last name does not qualify.
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
               List<Patient> patients = (from data in dt.AsEnumerable()
                                               select new Patient
                                               {
                                                   // Only the fields needed to fill the gaps are
                                                   // mapped, plus FullName joined with a single space.
                                                   PatientID = data.Field<int>("PatientID"),
                                                   FirstName = data.Field<string>("FirstName"),
                                                   LastName = data.Field<string>("LastName"),
                                                   FullName = data.Field<string>("FirstName") + " " + data.Field<string>("LastName"),
                                                   DOB = data.Field<DateTime?>("DOB"),
                                                   HeightCm = data.Field<int?>("HeightCm"),
                                                   HeightFeet = data.Field<int?>("HeightFeet"),
                                                   HeightInch = data.Field<int?>("HeightInch")
                                               }
                ).ToList();

                return patients;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Update patients missing details.
        /// </summary>
        public int UpdateMissingDetails(List<Patient> patients)
        {
            //Variables to check the flow.
            bool isPage = false;
            // isPage records that a DOB clause was written, which the height clause needs in order
            // to place a comma. isBoth records that any clause was written, which both the
            // last-name comma and the decision to queue the statement depend on.
            bool isBoth = false;
            int rowAffected = 0;

            // Statements are queued and run together at the end. Patients with nothing to fill
            // contribute none.
            List<string> query = new List<string>();

            try
            {
                foreach (Patient patient in patients)
                {
                    // Created per patient, and the final batch runs on the instance created for
                    // the last one.
                    oConnectionClass = new ConnectionClass();

                    //Create query
                    StringBuilder queries = new StringBuilder();
                    queries.Append("Update Patient set ");

                    //Logic to create dynamic update query.
                    if (patient.DOB != null && !patient.DOB.Equals(DateTime.MinValue))
                    {
                        // A DOB is written only when it is present and not DateTime.MinValue. It
                        // is always the first clause when present, so it needs no leading comma.
                        queries.Append("DOB = '" + patient.DOB.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "' ");
                        isPage = true;
                        isBoth = true;
                    }

                    // A HeightCm that is present and non-zero brings feet and inches along with
                    // it, so HeightFeet and HeightInch must then have values, or .Value throws and
                    // the method returns the count gathered so far, which is 0.
                    if (patient.HeightCm != null && patient.HeightCm != 0)
                    {
                        if (isPage)
                            queries.Append(", ");

                        queries.Append("HeightCm = " + patient.HeightCm.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ", ");
                        queries.Append("HeightFeet = " + patient.HeightFeet.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + ", ");
                        queries.Append("HeightInch = " + patient.HeightInch.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + " ");
                        isBoth = true;
                    }

                    // Example: a DOB, HeightCm 0 and LastName X give "Update Patient set DOB =
                    // '<date>' , LastName = 'X'  where PatientID = <id>". The height block is
                    // skipped, and isBoth adds the comma.
                    if (!String.IsNullOrWhiteSpace(patient.LastName))
                    {
                        if (isBoth)
                            queries.Append(", ");
                        queries.Append("LastName = '" + EscapeQuote(patient.LastName) + "' ");
                        isBoth = true;
                    }

                    // Appended to every statement, but only statements with at least one clause
                    // are queued below, so an empty SET list is never executed.
                    queries.Append(" where PatientID = " + patient.PatientID);

                    if (isBoth)
                        query.Add(queries.ToString());

                    // Both flags are reset so the next patient's comma placement starts clean.
                    isPage = false;
                    isBoth = false;
                }

                //Execute update query
                rowAffected = oConnectionClass.ExecuteNonQueryList(query);

                return rowAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return rowAffected;
            }
        }

        #endregion

        #region Activity Sensor Settings

        /// <summary>
        /// Selects all activity sensor settings.
        /// </summary>
        /// <returns>All activity sensor settings</returns>
        public List<ASSettings> SelectAllActivitySensorSettings()
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "SELECT ASSettingsID, PatientID, GoalSteps, WeightPound, WeightKg, StrideWalkCm, StrideWalkFt, StrideWalkInch, StrideRunCm, StrideRunFt, StrideRunInch, CreatedDate From ASSettings WHERE IsDeleted = false";
                
                //Execute query
                var dt = new System.Data.DataTable();
                // Undeleted activity-sensor settings for all patients. Every value goes through
                // HelperMethods.ConvertToInt or ConvertToDecimal before it is assigned.
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                List<ASSettings> activitySensorSettings = (from data in dt.AsEnumerable()
                                             select new ASSettings
                                             {
                                                 // Column names such as StrideWalkCM match the
                                                 // selected StrideWalkCm through DataTable's
                                                 // case-insensitive lookup.
                                                 ASSettingsID = HelperMethods.ConvertToInt(data.Field<int>("ASSettingsID")),
                                                 PatientID = HelperMethods.ConvertToInt(data.Field<int?>("PatientID")),
                                                 GoalSteps = HelperMethods.ConvertToInt(data.Field<int?>("GoalSteps")),
                                                 WeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightPound")),
                                                 WeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightKg")),
                                                 StrideWalkCM = HelperMethods.ConvertToInt(data.Field<int?>("StrideWalkCM")),
                                                 StrideWalkFt = HelperMethods.ConvertToInt(data.Field<int?>("StrideWalkFt")),
                                                 StrideWalkInch = HelperMethods.ConvertToInt(data.Field<int?>("StrideWalkInch")),
                                                 StrideRunCM = HelperMethods.ConvertToInt(data.Field<int?>("StrideRunCM")),
                                                 StrideRunFt = HelperMethods.ConvertToInt(data.Field<int?>("StrideRunFt")),
                                                 StrideRunInch = HelperMethods.ConvertToInt(data.Field<int?>("StrideRunInch"))
                                             }
                                            ).ToList();

                return activitySensorSettings;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Selects asSettings by patient ID.
        /// </summary>
        public ASSettings SelectASSettingsByPatientID(int patientId)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select ASSettingsID, PatientID, GoalSteps, WeightPound, WeightKg, StrideWalkCM, StrideWalkFt, StrideWalkInch, StrideRunCM, StrideRunFt, StrideRunInch from ASSettings where IsDeleted = false and PatientID = " + patientId;
                //Execute query
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                ASSettings activitySensorSettings = (from data in dt.AsEnumerable()
                                                    select new ASSettings
                                                    {
                                                        // The same mapping for a single patient, and
                                                        // FirstOrDefault yields null when the patient has no
                                                        // settings.
                                                        ASSettingsID = HelperMethods.ConvertToInt(data.Field<int>("ASSettingsID")),
                                                        PatientID = HelperMethods.ConvertToInt(data.Field<int?>("PatientID")),
                                                        GoalSteps = HelperMethods.ConvertToInt(data.Field<int?>("GoalSteps")),
                                                        WeightPound = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightPound")),
                                                        WeightKg = HelperMethods.ConvertToDecimal(data.Field<decimal?>("WeightKg")),
                                                        StrideWalkCM = HelperMethods.ConvertToInt(data.Field<int?>("StrideWalkCM")),
                                                        StrideWalkFt = HelperMethods.ConvertToInt(data.Field<int?>("StrideWalkFt")),
                                                        StrideWalkInch = HelperMethods.ConvertToInt(data.Field<int?>("StrideWalkInch")),
                                                        StrideRunCM = HelperMethods.ConvertToInt(data.Field<int?>("StrideRunCM")),
                                                        StrideRunFt = HelperMethods.ConvertToInt(data.Field<int?>("StrideRunFt")),
                                                        StrideRunInch = HelperMethods.ConvertToInt(data.Field<int?>("StrideRunInch"))
                                                    }
                                    ).FirstOrDefault();

                return activitySensorSettings;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Inserts new ASSettings.
        /// </summary>
        /// <param name="activitySensorSettings"> new ASSettings</param>
        public int InsertActivitySensorSettings(ASSettings activitySensorSettings)
        {
            int result = 0;
            try
            {
                oConnectionClass = new ConnectionClass();

                StringBuilder query = new StringBuilder();
                // Eleven columns, each matched by one appended value, ending with CreatedDate from
                // the local clock.
                query.Append("Insert into ASSettings (PatientID, GoalSteps, WeightPound, WeightKg, StrideWalkCM, StrideWalkFt, StrideWalkInch, StrideRunCM, StrideRunFt, StrideRunInch, CreatedDate) values(");
                query.Append(activitySensorSettings.PatientID + ",");
                // GoalSteps and the stride values are concatenated inside quotes, so a null
                // renders as an empty literal.
                query.Append("'" + activitySensorSettings.GoalSteps + "',");
                // A missing weight reaches Convert.ToDecimal boxed as object and is written as 0.
                // The culture decides the decimal separator.
                query.Append("'" + Convert.ToDecimal(activitySensorSettings.WeightPound).ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                query.Append("'" + Convert.ToDecimal(activitySensorSettings.WeightKg).ToString(GeneralDeclaration.UserMachineCultureInfo) + "',");
                query.Append("'" + activitySensorSettings.StrideWalkCM + "',");
                query.Append("'" + activitySensorSettings.StrideWalkFt + "',");
                query.Append("'" + activitySensorSettings.StrideWalkInch + "',");
                query.Append("'" + activitySensorSettings.StrideRunCM + "',");
                query.Append("'" + activitySensorSettings.StrideRunFt + "',");
                query.Append("'" + activitySensorSettings.StrideRunInch + "',");
                query.Append("'" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "')");

                result = result + oConnectionClass.ExecuteNonQuery(query.ToString());
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Updates ASSettings.
        /// </summary>
        /// <param name="activitySensorSettings">new ASSettings</param>
        public int UpdateActivitySensorSettings(ASSettings activitySensorSettings)
        {
            int result = 0;
            try
            {
                oConnectionClass = new ConnectionClass();

                StringBuilder query = new StringBuilder();
                query.Append("Update ASSettings set ");
                query.Append("GoalSteps = '" + activitySensorSettings.GoalSteps + "', ");
                // The weight and stride values use .Value here, so each must be present, or the
                // update returns 0 without running.
                query.Append("WeightPound = '" + activitySensorSettings.WeightPound.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("WeightKg = '" + activitySensorSettings.WeightKg.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("StrideWalkCM = '" + activitySensorSettings.StrideWalkCM.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("StrideWalkFt = '" + activitySensorSettings.StrideWalkFt.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("StrideWalkInch = '" + activitySensorSettings.StrideWalkInch.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("StrideRunCM = '" + activitySensorSettings.StrideRunCM.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("StrideRunFt = '" + activitySensorSettings.StrideRunFt.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("StrideRunInch = '" + activitySensorSettings.StrideRunInch.Value.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("UpdatedDate = '" + DateTime.Now.ToString(GeneralDeclaration.UserMachineCultureInfo) + "', ");
                query.Append("Revision = Revision + 1 ");
                // The row is chosen by ASSettingsID, and Revision rises by one on each successful
                // update.
                query.Append("where ASSettingsID = " + activitySensorSettings.ASSettingsID);

                result = result + oConnectionClass.ExecuteNonQuery(query.ToString());
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return result;
            }

            return result;
        }

        #endregion

        #region Select HV Information

        /// <summary>
        /// Get health vault information for all users.
        /// </summary>
        public List<HVRequiredFields> GetHealthVaultInformationForAllUsers()
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                string query = "select PatientID, HV_PersonID, HV_RecoedID from Patient Where IsDeleted = false";
                
                //Execute query
                var dt = new System.Data.DataTable();
                // Reads PatientID with both HV_ id columns for every undeleted patient.
                dt = oConnectionClass.ExecuteQuery(query).Tables[0];

                //Convert datatable to list
                List<DataRow> dataRow = (from data in dt.AsEnumerable()
                                              select data).ToList();

                List<HVRequiredFields> hvRequiredFieldss = new List<HVRequiredFields>();

                foreach (var data in dataRow)
                {
                    //Convert datatable to list
                    HVRequiredFields hVRequiredFields = new HVRequiredFields();
                    hVRequiredFields.PatientId = data.Field<int>("PatientID");
                    // Each id string passes through HelperMethods.GetEmptyGUIDIfNull before it is
                    // stored on the result.
                    hVRequiredFields.PersonId = HelperMethods.GetEmptyGUIDIfNull(data.Field<string>("HV_PersonID"));
                    hVRequiredFields.RecordId = HelperMethods.GetEmptyGUIDIfNull(data.Field<string>("HV_RecoedID"));
                    hvRequiredFieldss.Add(hVRequiredFields);
                }

                return hvRequiredFieldss;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Get health vault data by first name lastname.
        /// </summary>
        public HVRequiredFields GetHealthVaultDataByFirstNameAndLastName(string FirstName, string LastName)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                StringBuilder query = new StringBuilder();
                query.Append("select PatientID, HV_PersonID, HV_RecoedID From Patient where ");
                query.Append("IsDeleted = false and ");
                query.Append(" FirstName = '" + EscapeQuote(FirstName) + "' and LastName = '" + EscapeQuote(LastName) + "'");

                //Execute query
                var dt = new System.Data.DataTable();
                dt = oConnectionClass.ExecuteQuery(query.ToString()).Tables[0];

                // The first undeleted patient with this exact name is used. When no row matches,
                // dataRow is null, Field throws, and the method returns null.
                DataRow dataRow = (from data in dt.AsEnumerable()
                              select data).FirstOrDefault();

                HVRequiredFields hvRequiredFields;
                hvRequiredFields = new HVRequiredFields();
                // The same mapping as the all-users variant, applied to the single row found.
                hvRequiredFields.PatientId = dataRow.Field<int>("PatientID");
                hvRequiredFields.PersonId = HelperMethods.GetEmptyGUIDIfNull(dataRow.Field<string>("HV_PersonID"));
                hvRequiredFields.RecordId = HelperMethods.GetEmptyGUIDIfNull(dataRow.Field<string>("HV_RecoedID"));

                return hvRequiredFields;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return null;
            }
        }

        /// <summary>
        /// Update online storage urls
        /// </summary>
        public int UpdateHealthVaultURLsBasedOnSelectedRegion(HVOnlineStorage hvOnlineStorage)
        {
            try
            {
                oConnectionClass = new ConnectionClass();

                //Create query
                StringBuilder query = new StringBuilder();
                // There is no where clause, so every row in OnlineStorage receives both URLs.
                query.Append("Update OnlineStorage set ");
                query.Append("ShellURL = '" + EscapeQuote(hvOnlineStorage.ShellURL) + "', ");
                query.Append("HealthServiceURL = '" + EscapeQuote(hvOnlineStorage.HealthServiceURL) + "' ");
                
                //Execute update query
                int rowAffected = oConnectionClass.ExecuteNonQuery(query.ToString());
                // The count equals the number of rows in OnlineStorage when the update succeeds.
                return rowAffected;
            }
            catch (Exception exception)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, exception);
                return 0;
            }
        }

        #endregion 

        #region Private Methods

        /// <summary>
        /// Doubles single quotes so a text value can be placed inside a quoted query literal.
        /// </summary>
        private static string EscapeQuote(string value)
        {
            // Example: a'b becomes a''b. A null input stays null, and when concatenated into a
            // literal it yields ''.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion
    }
}
