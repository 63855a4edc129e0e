/*
 * Stores one patient's duration setting for a device class, with optional start and end times,
 * audit timestamps, a revision counter and deletion markers. Each property is a plain stored
 * value, and nothing here ties the fields to each other.
 */
using System;
using System.Data.Common;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class DeviceClassDurationSettings
    {
        private int _DeviceClassDurationSettingID;
        public int DeviceClassDurationSettingID
        {
            get { return _DeviceClassDurationSettingID; }
            set { _DeviceClassDurationSettingID = value; }
        }

        private int _PatientId;
        public int PatientId
        {
            get { return _PatientId; }
            set { _PatientId = value; }
        }

        private int _DeviceClassId;
        public int DeviceClassId
        {
            get { return _DeviceClassId; }
            set { _DeviceClassId = value; }
        }

        /// <summary>
        /// Held as free text, so any parsing into a time span or number is left to the code that
        /// reads it.
        /// </summary>
        private string _Duration;
        public string Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }

        /// <summary>
        /// StartTime and EndTime are both nullable, and nothing here requires StartTime to come
        /// before EndTime.
        /// </summary>
        private Nullable<DateTime> _StartTime;
        public Nullable<DateTime> StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; }
        }

        private Nullable<DateTime> _EndTime;
        public Nullable<DateTime> EndTime
        {
            get { return _EndTime; }
            set { _EndTime = value; }
        }

        private Nullable<DateTime> _CreatedDate;
        public Nullable<DateTime> CreatedDate
        {
            get { return _CreatedDate; }
            set { _CreatedDate = value; }
        }

        private Nullable<DateTime> _UpdatedDate;
        public Nullable<DateTime> UpdatedDate
        {
            get { return _UpdatedDate; }
            set { _UpdatedDate = value; }
        }

        /// <summary>
        /// Plain integer that starts at 0 on a new instance; it is never incremented here, so
        /// callers must update it themselves.
        /// </summary>
        private int _Revision;
        public int Revision
        {
            get { return _Revision; }
            set { _Revision = value; }
        }

        private Nullable<DateTime> _DeletedDate;
        public Nullable<DateTime> DeletedDate
        {
            get { return _DeletedDate; }
            set { _DeletedDate = value; }
        }

        /// <summary>
        /// IsDeleted and DeletedDate are set separately, so a record can carry one without the
        /// other unless callers keep them in step.
        /// </summary>
        private bool _IsDeleted;
        public bool IsDeleted
        {
            get { return _IsDeleted; }
            set { _IsDeleted = value; }
        }

    }
}
