// Stands in for System.Data.OleDb.OleDbParameter, OleDbParameterCollection, OleDbType and
// OleDbDataReader (Jet OLE DB provider). Public only where 009's public API shows it.
using System.Collections.Generic;

namespace System.Data.OleDb
{
    public sealed class OleDbParameter
    {
        public OleDbParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    internal sealed class OleDbParameterCollection : List<OleDbParameter>
    {
        // The value alone types a parameter (a byte[] goes in as a BLOB).
        public OleDbParameter Add(string parameterName, OleDbType oleDbType)
        {
            return AddWithValue(parameterName, null);
        }

        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            OleDbParameter parameter = new OleDbParameter(parameterName, value);
            Add(parameter);
            return parameter;
        }
    }

    internal enum OleDbType
    {
        Binary = 128
    }

    // Declared by callers, never read from.
    internal sealed class OleDbDataReader
    {
    }
}
