/*
 * Extends Devices with the link between one patient and one device, its selection and default
 * flags, and audit fields.
 */
using System;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class UserDevices : Devices
    {
        public int UserDeviceId { get; set; }
        public int? PatientId { get; set; }
        public int? DeviceId { get; set; }
        public bool IsSelected { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// This is a nullable int, while Patient.UserOnDevice is a nullable short, so copying this
        /// value there needs a cast.
        /// </summary>
        public int? UserOnDevice { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public int? Revision { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime? DeletedDate { get; set; }

        public string UserOnDeviceDisplayText { get; set; }

    }
}
