/*
 * Pairs a table name with an integer priority for that table.
 */
namespace DataMigration
{
    public class ListofTables
    {
        public string TableName { get; set; }
        public int Priority { get; set; }
    }
}
