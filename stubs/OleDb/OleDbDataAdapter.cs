// Stands in for System.Data.OleDb.OleDbDataAdapter (Jet OLE DB provider): fills a DataSet with
// the columns typed as Jet types them (Jet.ResultTypes), duplicate names suffixed 1, 2...
using System.Collections.Generic;
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal sealed class OleDbDataAdapter
    {
        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public OleDbCommand SelectCommand { get; set; }

        public int Fill(DataSet dataSet)
        {
            // Each call adds a new table named Table, so a second Fill into the same DataSet
            // throws DuplicateNameException in this stub, unlike OleDbDataAdapter, which fills the
            // existing Table again.
            DataTable table = dataSet.Tables.Add("Table");
            SqliteConnection connection = SelectCommand.Connection.Sqlite;
            bool closed = connection.State != ConnectionState.Open;
            if (closed)
                SelectCommand.Connection.Open();
            try
            {
                using (SqliteCommand command = SelectCommand.Build())
                {
                    Dictionary<string, Type> types = Jet.ResultTypes(command);
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string name = reader.GetName(i), unique = name;
                            for (int n = 1; table.Columns.Contains(unique); n++)
                                unique = name + n;
                            Type type;
                            if (reader.GetDataTypeName(i) != "" || !types.TryGetValue(name, out type))
                                type = reader.GetFieldType(i);
                            table.Columns.Add(unique, type == typeof(long) ? typeof(int) : type);
                        }
                        object[] values = new object[reader.FieldCount];
                        while (reader.Read())
                        {
                            for (int i = 0; i < values.Length; i++)
                            {
                                Type type = table.Columns[i].DataType;
                                values[i] = reader.IsDBNull(i) ? DBNull.Value : reader.GetValue(i);
                                if (!(values[i] is DBNull) && type != typeof(object) && values[i].GetType() != type)
                                    values[i] = Convert.ChangeType(values[i], type, CultureInfo.InvariantCulture);
                            }
                            table.LoadDataRow(values, true);
                        }
                    }
                }
            }
            finally
            {
                if (closed)
                    SelectCommand.Connection.Close();
            }
            return table.Rows.Count;
        }
    }
}
