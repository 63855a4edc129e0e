/*
 * Carries a database file path with its creation and last-write times.
 */
using System;

namespace DataMigration
{
    public class DatabaseFileInfo
    {
        public string DatabasePath { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
    }
}
