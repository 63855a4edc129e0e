/*
 * Reads the roles not flagged deleted from RoleMaster, maps each row to a UserRole, and logs any
 * exception and returns null instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using System.Data;


namespace Belrilin.HealthCoach.Data
{
    public class RoleRepository
    {
        private ConnectionClass oConnectionClass;

        public List<UserRole> GetAllRole()
        {
            try
            {
                string qur;
                // A new ConnectionClass is made on every call and kept in the field.
                oConnectionClass = new ConnectionClass();
                qur = "select RoleId,RoleName from RoleMaster where IsDeleted=false";
                DataTable dataTable = new DataTable();
                // Only the first result table is read, replacing the empty DataTable made above.
                dataTable = oConnectionClass.ExecuteQuery(qur).Tables[0];
                List<UserRole> role = dataTable.AsEnumerable().Select(data => new UserRole
                {
                    RoleId = data.Field<int>("RoleId"),
                    RoleName = data.Field<string>("RoleName")
                }).ToList();
                return role;
            }
            catch (Exception err)
            {
                HelperMethods.ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, err);
                // Callers get null on failure but an empty list when no rows match.
                return null;
            }

        }

    }
}
