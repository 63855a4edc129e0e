/*
 * Plain data holder for user profile values read from a device; Birthday is nullable, and every
 * other field is an integer.
 */
using System;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class UserDetailsFromDevice
    {
        public int UserID { get; set; }

        public DateTime? Birthday { get; set; }

        public int Gender { get; set; }

        public int Height { get; set; }

        public int ActivityLevel { get; set; }

        public int TargetWeight { get; set; }

        public int NoOfObservations { get; set; }

        public int RemainingObservations { get; set; }
    }
}
