// Stands in for the Jet database engine behind System.Data.OleDb: the Jet functions and the
// case-blind text comparison the SQL relies on, Jet's reading of quoted dates and numbers with
// the machine's culture, parameters bound by position, the types Jet gives computed columns,
// and a new database built from the schema script (in place of the Belrilin.mdb template).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class Jet
    {
        // Jet reads literals with the regional settings the process started with; the program
        // changes its thread culture later for display only.
        private static readonly CultureInfo Culture = CultureInfo.CurrentCulture;
        private static readonly Regex Token = new Regex(@"'(?:[^']|'')*'|\[[^\]]*\]|@\w+|[\w.]+|\S");
        private static readonly Regex Aliased = new Regex(@"(\w+)\s*\(\s*([\w.\[\]]+)\s*\)\s+as\s+\[?(\w+)", RegexOptions.IgnoreCase);

        internal static void Register()
        {
            SqliteFunction.RegisterFunction(typeof(Format));
            SqliteFunction.RegisterFunction(typeof(TimeValue));
            SqliteFunction.RegisterFunction(typeof(NoCase));
        }

        internal static void Build(SqliteConnection connection)
        {
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "Belrilin.sql");
            if (!File.Exists(script))
                script = Path.Combine(Path.GetDirectoryName(typeof(Jet).Assembly.Location), "Database", "Belrilin.sql");
            using (SqliteCommand command = new SqliteCommand(File.ReadAllText(script), connection))
                command.ExecuteNonQuery();
        }

        /// <summary>
        /// Jet SQL to SQLite: @name parameters become positional, [Table.Column] becomes
        /// [Table].[Column], and a quoted value written into a date or number column by INSERT
        /// ... VALUES or UPDATE ... SET is read with the culture and written out in ISO form.
        /// </summary>
        internal static string Translate(string sql, SqliteConnection connection)
        {
            List<Match> tokens = Token.Matches(sql).Cast<Match>().ToList();
            Dictionary<Match, string> edits = new Dictionary<Match, string>();
            foreach (Match token in tokens)
                if (token.Value[0] == '@')
                    edits[token] = "?";
                else if (token.Value[0] == '[' && token.Value.Contains("."))
                    edits[token] = token.Value.Replace(".", "].[");

            string verb = tokens.Count > 3 ? tokens[0].Value.ToLowerInvariant() : "";
            List<KeyValuePair<string, List<Match>>> writes = new List<KeyValuePair<string, List<Match>>>();
            if (verb == "insert")
            {
                int values = tokens.FindIndex(t => t.Value.Equals("values", StringComparison.OrdinalIgnoreCase));
                if (values > 0)
                {
                    List<List<Match>> columns = Split(tokens, tokens.FindIndex(t => t.Value == "(") + 1);
                    List<List<Match>> items = Split(tokens, values + 2);
                    for (int i = 0; i < columns.Count && i < items.Count; i++)
                        writes.Add(new KeyValuePair<string, List<Match>>(columns[i][0].Value, items[i]));
                }
            }
            else if (verb == "update")
            {
                foreach (List<Match> item in Split(tokens, tokens.FindIndex(t => t.Value.Equals("set", StringComparison.OrdinalIgnoreCase)) + 1))
                    if (item.Count > 2 && item[1].Value == "=")
                        writes.Add(new KeyValuePair<string, List<Match>>(item[0].Value, item.Skip(2).ToList()));
            }
            if (writes.Count > 0)
            {
                Dictionary<string, string> types = ColumnTypes(connection, tokens[verb == "insert" ? 2 : 1].Value);
                string type;
                foreach (KeyValuePair<string, List<Match>> write in writes)
                    if (write.Value.Count == 1 && write.Value[0].Value[0] == '\'' && types.TryGetValue(write.Key.Trim('[', ']'), out type))
                        edits[write.Value[0]] = Literal(write.Value[0].Value, type);
            }

            foreach (KeyValuePair<Match, string> edit in edits.OrderByDescending(e => e.Key.Index))
                sql = sql.Remove(edit.Key.Index, edit.Key.Length).Insert(edit.Key.Index, edit.Value);
            return sql;
        }

        /// <summary>
        /// The comma-separated items from tokens[start] up to the closing bracket, WHERE or the end.
        /// </summary>
        private static List<List<Match>> Split(List<Match> tokens, int start)
        {
            List<List<Match>> items = new List<List<Match>> { new List<Match>() };
            for (int i = start, depth = 0; i < tokens.Count; i++)
            {
                string value = tokens[i].Value;
                if (value == "(")
                    depth++;
                else if (value == ")" && depth-- == 0)
                    break;
                else if (depth == 0 && value.Equals("where", StringComparison.OrdinalIgnoreCase))
                    break;
                else if (depth == 0 && value == ",")
                {
                    items.Add(new List<Match>());
                    continue;
                }
                items[items.Count - 1].Add(tokens[i]);
            }
            return items;
        }

        private static Dictionary<string, string> ColumnTypes(SqliteConnection connection, string table)
        {
            Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (SqliteCommand command = new SqliteCommand("select name, type from pragma_table_info(?)", connection))
            {
                command.Parameters.Add(new SqliteParameter { Value = table.Trim('[', ']') });
                using (SqliteDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        types[reader.GetString(0)] = reader.GetString(1);
            }
            return types;
        }

        private static string Literal(string quoted, string type)
        {
            string text = quoted.Substring(1, quoted.Length - 2).Replace("''", "'");
            DateTime date;
            decimal number;
            if (type == "DATETIME" && DateTime.TryParse(text, Culture, DateTimeStyles.None, out date))
                return "'" + date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            if ((type == "DECIMAL" || type == "DOUBLE") && decimal.TryParse(text, NumberStyles.Number, Culture, out number))
                return number.ToString(CultureInfo.InvariantCulture);
            return quoted;
        }

        /// <summary>
        /// Jet types for "f(column) as alias" results that SQLite leaves untyped: TimeValue gives
        /// a date, and max, min or avg of a date or currency column keep its type.
        /// </summary>
        internal static Dictionary<string, Type> ResultTypes(SqliteCommand command)
        {
            Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            foreach (Match match in Aliased.Matches(command.CommandText))
            {
                if (match.Groups[1].Value.Equals("TimeValue", StringComparison.OrdinalIgnoreCase))
                {
                    types[match.Groups[3].Value] = typeof(DateTime);
                    continue;
                }
                using (SqliteCommand lookup = new SqliteCommand("select p.type from sqlite_master m, pragma_table_info(m.name) p where m.type = 'table' and p.name = ? collate nocase", command.Connection))
                {
                    lookup.Parameters.Add(new SqliteParameter { Value = match.Groups[2].Value.Replace("[", "").Replace("]", "").Split('.').Last() });
                    string type = lookup.ExecuteScalar() as string;
                    if (type == "DATETIME")
                        types[match.Groups[3].Value] = typeof(DateTime);
                    else if (type == "DECIMAL")
                        types[match.Groups[3].Value] = typeof(decimal);
                }
            }
            return types;
        }

        // Jet patterns name the month m, the minute n and the 24-hour hour h, in either case.
        [SqliteFunction(Name = "Format", Arguments = 2, FuncType = FunctionType.Scalar)]
        private sealed class Format : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] is DBNull)
                    return args[0];
                string pattern = args[1].ToString().ToLowerInvariant().Replace('m', 'M').Replace('n', 'm').Replace('h', 'H');
                return Convert.ToDateTime(args[0], CultureInfo.InvariantCulture).ToString(pattern, CultureInfo.InvariantCulture);
            }
        }

        // The time of day on Jet's day zero, 30 December 1899.
        [SqliteFunction(Name = "TimeValue", Arguments = 1, FuncType = FunctionType.Scalar)]
        private sealed class TimeValue : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] is DBNull)
                    return args[0];
                DateTime time = new DateTime(1899, 12, 30).Add(Convert.ToDateTime(args[0], CultureInfo.InvariantCulture).TimeOfDay);
                return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        // Text columns are declared COLLATE NOCASE; Jet ignores the case of every letter, not
        // only of A to Z as SQLite's own NOCASE does.
        [SqliteFunction(Name = "NOCASE", FuncType = FunctionType.Collation)]
        private sealed class NoCase : SqliteFunction
        {
            public override int Compare(string x, string y)
            {
                return string.Compare(x, y, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase);
            }
        }
    }
}
