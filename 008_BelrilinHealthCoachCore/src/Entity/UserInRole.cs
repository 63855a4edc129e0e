namespace Belrilin.HealthCoach.Core.Entity
{
    /// <summary>
    /// This is Entity class for UserInRole
    /// </summary>
    public class UserInRole
    {
        /// <summary>
        /// Gets or sets the user in role id.
        /// </summary>
        /// <value>
        /// The user in role id.
        /// </value>
        public int UserInRoleId { get; set; }
        /// <summary>
        /// Gets or sets the patient identifier.
        /// </summary>
        /// <value>
        /// The patient identifier.
        /// </value>
        public int PatientId { get; set; }
        /// <summary>
        /// Gets or sets the role identifier.
        /// </summary>
        /// <value>
        /// The role identifier.
        /// </value>
        public int RoleId { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected { get; set; }
    }
}
