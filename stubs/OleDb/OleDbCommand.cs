// Stands in for System.Data.OleDb.OleDbCommand (Jet OLE DB provider): runs its Jet SQL on the
// connection's SQLite database once Jet.Translate has done the engine's part.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal sealed class OleDbCommand
    {
        public OleDbCommand(string commandText)
        {
            CommandText = commandText;
        }

        public OleDbCommand(string commandText, OleDbConnection connection) : this(commandText)
        {
            Connection = connection;
        }

        public OleDbConnection Connection { get; set; }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = Build())
                return command.ExecuteNonQuery();
        }

        internal SqliteCommand Build()
        {
            SqliteCommand command = new SqliteCommand(Jet.Translate(CommandText, Connection.Sqlite), Connection.Sqlite);
            // Left unnamed, so they bind by position as Jet binds them; the value gives the type.
            foreach (OleDbParameter parameter in Parameters)
                command.Parameters.Add(new SqliteParameter { Value = parameter.Value ?? DBNull.Value });
            return command;
        }
    }
}
