/*
 * Describes a database file by its path and its created and modified timestamps; it holds values
 * as set and does no file access itself.
 */
using System;

namespace Belrilin.HealthCoach.Core.Entity
{
    public class DatabaseFileInfo
    {
        private string _DatabasePath;
        private DateTime _CreatedDate;
        private DateTime _ModifiedDate;

        public string DatabasePath
        {
            get { return _DatabasePath; }
            set { _DatabasePath = value; }
        }

        public DateTime CreatedDate
        {
            get { return _CreatedDate; }
            set { _CreatedDate = value; }
        }

        public DateTime ModifiedDate
        {
            get { return _ModifiedDate; }
            set { _ModifiedDate = value; }
        }
    }
}
