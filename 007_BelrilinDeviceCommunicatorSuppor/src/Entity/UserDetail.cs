using System;

namespace Belrilin.DeviceCommunicator.SupportLib.Entity
{
    /// <summary>
    /// A user's profile as a scale stores it.
    /// </summary>
    public class UserDetail
    {
        public int Height { get; set; }

        public DateTime Birthday { get; set; }

        public General.Gender Gender { get; set; }

        public int ActivityLevel { get; set; }

        public int NoOfObservations { get; set; }

        public int RemainingObservations { get; set; }

        public int TargetWeight { get; set; }
    }
}
