/*
 * Holds one role record as a mutable object: an integer id, a name and a deleted flag, each kept
 * in a private field behind a get/set property with no checks.
 */
namespace Belrilin.HealthCoach.Core.Entity
{
    public class UserRole
    {
        private int roleId;
        private string roleName;
        private bool isDeleted;

        public int RoleId
        {
            get { return roleId; }
            set { roleId = value; }
        }

        public string RoleName
        {
            get { return roleName; }
            set { roleName = value; }
        }

        public bool IsDeleted
        {
            get { return isDeleted; }
            set { isDeleted = value; }
        }

    }
}
