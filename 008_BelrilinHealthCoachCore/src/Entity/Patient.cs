/*
 * Holds one patient record with no logic of its own: identity, address and contact details,
 * blood-pressure targets, height, account and image fields, and audit fields. Every member is an
 * auto-property, so nothing keeps related values consistent, and callers must set paired fields
 * themselves.
 */
using System;
using System.Collections.Generic;


namespace Belrilin.HealthCoach.Core.Entity
{
    public class Patient
    {
        public int PatientID { get; set; }
        public string PatientNo { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? DOB { get; set; }
        public string HouseNumber { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Telephone1 { get; set; }
        public string Telephone2 { get; set; }
        /// <summary>
        /// Both targets are nullable, so a patient with no stored target reads as null rather than
        /// zero.
        /// </summary>
        public int? TargetSystolic { get; set; }
        public int? TargetDiastolic { get; set; }
        /// <summary>
        /// Height is stored both in centimetres and as feet plus inches; nothing converts between
        /// them, so changing one leaves the other stale.
        /// </summary>
        public int? HeightCm { get; set; }
        public int? HeightFeet { get; set; }
        public int? HeightInch { get; set; }       
        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public int Revision { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Both names are stored, not computed from FirstName and LastName, and must be set again
        /// after a name change.
        /// </summary>
        public string FullName { get; set; }
        public string FullNameToDisplay { get; set; }

        public short? Unit { get; set; }
        public short? Gender { get; set; }
        public string Zipcode { get; set; }
        public short? UserOnDevice { get; set; }

        public string HV_ApplicationID { get; set; }
        public string HV_PersonID { get; set; }
        public string HV_RecordID { get; set; }
        public bool HV_IsProvisioned { get; set; }
        public string HV_Email { get; set; }
        /// <summary>
        /// Each UserInRole carries its own PatientId, and nothing here ties it to PatientID.
        /// </summary>
        public List<UserInRole> UserRoles { get; set; }

        public string UserLevel { get; set; }

        public string OnlineStorage { get; set; }
        public string Password { get; set; }
        public bool hasPassword { get; set; }
        public bool passwordChanged { get; set; }

        public bool HasLastAccess { get; set; }
        public string PatientImage { get; set; }
        public string DefaultPatientImage { get; set; }

        public byte[] ProfileImage { get; set; }

        public bool ProfilePicture { get; set; }
        public bool DefaultPicture { get; set; }

        public bool IsOnlineStorageUpdated { get; set; }
        public bool HasLastAccessed { get; set; }

    }
}
