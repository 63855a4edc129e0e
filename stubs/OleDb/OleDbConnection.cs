// Stands in for System.Data.OleDb.OleDbConnection with the Microsoft Jet OLE DB provider: the
// Access file named by "Data Source" is a SQLite file, opened through Mono.Data.Sqlite. A file
// that does not exist yet is built from the schema script (Jet.Build); a missing folder fails.
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal sealed class OleDbConnection
    {
        internal readonly SqliteConnection Sqlite;
        private readonly string path;

        static OleDbConnection()
        {
            Jet.Register();
        }

        public OleDbConnection(string connectionString)
        {
            // Provider, password and the other Jet keys mean nothing to SQLite. Mono does not map
            // backslashes for the native library, so they become slashes here.
            foreach (string part in connectionString.Split(';'))
                if (part.Trim().StartsWith("Data Source=", StringComparison.OrdinalIgnoreCase))
                    path = part.Substring(part.IndexOf('=') + 1).Trim().Replace('\\', '/');
            Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path }.ConnectionString);
        }

        public void Open()
        {
            lock (typeof(OleDbConnection))
            {
                bool missing = !File.Exists(path);
                Sqlite.Open();
                if (missing)
                    Jet.Build(Sqlite);
            }
        }

        public void Close()
        {
            Sqlite.Close();
        }

        // The "Tables" collection names each table in TABLE_NAME, as Jet's does.
        public DataTable GetSchema(string collectionName)
        {
            return Sqlite.GetSchema(collectionName);
        }
    }
}
