/*
 * Two plain data holders with no logic: one pairs an integer patient id with two GUID identifiers,
 * the other holds three string settings.
 */
using System;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class HVRequiredFields
    {
        public int PatientId { get; set; }

        public System.Guid PersonId { get; set; }

        public System.Guid RecordId { get; set; }
    }
    public class HVOnlineStorage
    {
        public String ApplicationId { get; set; }

        public String ShellURL { get; set; }

        public String HealthServiceURL { get; set; }
    }
}
