// Stand-in for System.Data.OleDb with the Jet OLE DB provider, which works on Windows only.
// The "Access file" named by Data Source is a SQLite database file; the SQL is handed to
// Microsoft.Data.Sqlite, and the schema rowsets are built from SQLite's catalog.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// OLE DB's numeric type codes, as DATA_TYPE gives them for the declared column types.
    /// </summary>
    public enum OleDbType
    {
        SmallInt = 2,
        Integer = 3,
        Single = 4,
        Double = 5,
        Currency = 6,
        Date = 7,
        Boolean = 11,
        UnsignedTinyInt = 17,
        BigInt = 20,
        Binary = 128,
        WChar = 130,
        Numeric = 131,
    }

    /// <summary>
    /// Keys of the schema rowsets that GetOleDbSchemaTable builds.
    /// </summary>
    public static class OleDbSchemaGuid
    {
        /// <summary>
        /// These Guid values serve only this stub's GetOleDbSchemaTable; the real OleDbSchemaGuid
        /// fields hold the GUIDs of OLE DB's own schema rowsets.
        /// </summary>
        public static readonly Guid Tables = new Guid("5a3b0001-0000-4000-8000-000000000000");
        public static readonly Guid Columns = new Guid("5a3b0002-0000-4000-8000-000000000000");
        public static readonly Guid Primary_Keys = new Guid("5a3b0003-0000-4000-8000-000000000000");
        public static readonly Guid Indexes = new Guid("5a3b0004-0000-4000-8000-000000000000");
    }

    public class OleDbConnection
    {
        readonly string dataSource;
        SqliteConnection conn;

        public OleDbConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            // Only Data Source is read. Provider and every other key are ignored here, while the
            // real connection loads the provider the string names.
            dataSource = builder.TryGetValue("Data Source", out object value) ? value.ToString() : "";
        }

        public ConnectionState State
        {
            get { return conn == null ? ConnectionState.Closed : conn.State; }
        }

        /// <summary>
        /// Opens the file without creating it: a missing file fails here, as with Jet.
        /// </summary>
        public void Open()
        {
            if (!File.Exists(dataSource))
            {
                throw new FileNotFoundException($"Could not find file '{dataSource}'.", dataSource);
            }
            conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = dataSource, Mode = SqliteOpenMode.ReadWrite }.ToString());
            conn.Open();
        }

        public void Close()
        {
            conn?.Close();
        }

        public OleDbCommand CreateCommand()
        {
            // Before Open, conn is null and this throws NullReferenceException; the real
            // CreateCommand also works on a closed connection. The stub command also lacks the
            // real Connection property.
            return new OleDbCommand(conn.CreateCommand());
        }

        /// <summary>
        /// Builds the rowset with the restrictions in OLE DB's positions: the table name at 2 for
        /// Tables, Columns and Primary_Keys, TABLE_TYPE at 3 for Tables, the table name at 4 for
        /// Indexes.
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            string Restriction(int i) => restrictions != null && restrictions.Length > i ? restrictions[i] as string : null;

            if (schema == OleDbSchemaGuid.Tables)
            {
                // The rowsets hold only the columns named here; the real ones also carry
                // TABLE_CATALOG, TABLE_SCHEMA and others.
                DataTable dt = Rowset("TABLE_NAME", "TABLE_TYPE");
                // A table-name restriction is not checked against the file, so a name that does
                // not exist still gives a row here, where the real rowset gives none.
                foreach (string table in TableNames(Restriction(2)))
                {
                    string type = table.StartsWith("MSys", StringComparison.OrdinalIgnoreCase) ? "SYSTEM TABLE" : "TABLE";
                    if (Restriction(3) == null || Restriction(3) == type)
                    {
                        dt.Rows.Add(table, type);
                    }
                }
                return dt;
            }
            if (schema == OleDbSchemaGuid.Columns)
            {
                DataTable dt = Rowset("TABLE_NAME", "COLUMN_NAME", "ORDINAL_POSITION", "DATA_TYPE", "CHARACTER_MAXIMUM_LENGTH",
                    "COLUMN_HASDEFAULT", "COLUMN_DEFAULT", "DESCRIPTION", "IS_NULLABLE");
                foreach (string table in TableNames(Restriction(2)))
                {
                    foreach (var col in TableInfo(table))
                    {
                        (OleDbType type, object length) = TypeOf((string)col["type"]);
                        bool nullable = Convert.ToInt64(col["notnull"]) == 0 && Convert.ToInt64(col["pk"]) == 0;
                        // DESCRIPTION is always null here, where Jet gives the field's
                        // description.
                        dt.Rows.Add(table, col["name"], Convert.ToInt64(col["cid"]) + 1, (int)type, length,
                            col["dflt_value"] != DBNull.Value, col["dflt_value"], DBNull.Value, nullable);
                    }
                }
                // Like Jet, the columns come sorted by name, not in their ordinal order.
                dt.DefaultView.Sort = "TABLE_NAME, COLUMN_NAME";
                return dt.DefaultView.ToTable();
            }
            if (schema == OleDbSchemaGuid.Primary_Keys)
            {
                DataTable dt = Rowset("TABLE_NAME", "COLUMN_NAME", "PK_NAME", "ORDINAL");
                foreach (string table in TableNames(Restriction(2)))
                {
                    foreach (var col in PrimaryKey(table))
                    {
                        // PK_NAME is always "PrimaryKey" here; the real rowset gives the name of
                        // the table's primary key index.
                        dt.Rows.Add(table, col["name"], "PrimaryKey", col["pk"]);
                    }
                }
                return dt;
            }
            if (schema == OleDbSchemaGuid.Indexes)
            {
                DataTable dt = Rowset("TABLE_NAME", "INDEX_NAME", "PRIMARY_KEY", "UNIQUE", "COLUMN_NAME", "ORDINAL_POSITION");
                foreach (string table in TableNames(Restriction(4)))
                {
                    foreach (var col in PrimaryKey(table))
                    {
                        dt.Rows.Add(table, "PrimaryKey", true, true, col["name"], col["pk"]);
                    }
                    foreach (var index in Select("select name, \"unique\" from pragma_index_list(@p) where origin <> 'pk' order by name", table))
                    {
                        foreach (var col in Select("select seqno, name from pragma_index_info(@p) order by seqno", index["name"]))
                        {
                            dt.Rows.Add(table, index["name"], false, Convert.ToInt64(index["unique"]) != 0, col["name"], Convert.ToInt64(col["seqno"]) + 1);
                        }
                    }
                }
                return dt;
            }
            // Schemas other than these four throw here; the real method serves many more rowsets.
            throw new ArgumentException("unsupported schema " + schema, nameof(schema));
        }

        static DataTable Rowset(params string[] columns)
        {
            DataTable dt = new DataTable();
            foreach (string column in columns)
            {
                dt.Columns.Add(column, typeof(object));
            }
            return dt;
        }

        IEnumerable<string> TableNames(string only)
        {
            if (only != null)
            {
                return new[] { only };
            }
            var names = new List<string>();
            foreach (var row in Select("select name from sqlite_master where type = 'table' and name not like 'sqlite\\_%' escape '\\' order by name", null))
            {
                names.Add((string)row["name"]);
            }
            return names;
        }

        List<Dictionary<string, object>> TableInfo(string table)
        {
            return Select("select cid, name, type, \"notnull\", dflt_value, pk from pragma_table_info(@p) order by cid", table);
        }

        List<Dictionary<string, object>> PrimaryKey(string table)
        {
            return Select("select name, pk from pragma_table_info(@p) where pk > 0 order by pk", table);
        }

        List<Dictionary<string, object>> Select(string sql, object parameter)
        {
            var rows = new List<Dictionary<string, object>>();
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@p", parameter ?? DBNull.Value);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new Dictionary<string, object>();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            row[reader.GetName(i)] = reader.GetValue(i);
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// Maps a declared column type such as "varchar(20)" to its OLE DB type and maximum
        /// length; Jet's TEXT without a size holds 255 characters.
        /// </summary>
        static (OleDbType, object) TypeOf(string declared)
        {
            string name = declared.Split('(')[0].Trim().ToUpperInvariant();
            string size = declared.Contains('(') ? declared.Split('(', ')')[1].Split(',')[0].Trim() : null;
            switch (name)
            {
                case "TEXT":
                case "VARCHAR":
                case "CHAR":
                case "NVARCHAR":
                    return (OleDbType.WChar, size == null ? 255 : int.Parse(size));
                case "MEMO":
                case "LONGTEXT":
                    return (OleDbType.WChar, 0);
                case "INTEGER":
                case "INT":
                case "LONG":
                case "COUNTER":
                case "AUTOINCREMENT":
                    return (OleDbType.Integer, DBNull.Value);
                case "SMALLINT":
                case "SHORT":
                    return (OleDbType.SmallInt, DBNull.Value);
                case "BYTE":
                case "TINYINT":
                    return (OleDbType.UnsignedTinyInt, DBNull.Value);
                case "BIGINT":
                    return (OleDbType.BigInt, DBNull.Value);
                case "DATETIME":
                case "DATE":
                case "TIME":
                    return (OleDbType.Date, DBNull.Value);
                case "YESNO":
                case "BIT":
                    return (OleDbType.Boolean, DBNull.Value);
                case "DOUBLE":
                case "FLOAT":
                    return (OleDbType.Double, DBNull.Value);
                case "REAL":
                case "SINGLE":
                    return (OleDbType.Single, DBNull.Value);
                case "CURRENCY":
                case "MONEY":
                    return (OleDbType.Currency, DBNull.Value);
                case "DECIMAL":
                case "NUMERIC":
                    return (OleDbType.Numeric, DBNull.Value);
                default:
                    return (OleDbType.Binary, DBNull.Value);
            }
        }
    }

    public class OleDbCommand : IDisposable
    {
        readonly SqliteCommand command;

        internal OleDbCommand(SqliteCommand command)
        {
            this.command = command;
            Parameters = new OleDbParameterCollection();
        }

        public string CommandText { get; set; }

        public OleDbParameterCollection Parameters { get; }

        public int ExecuteNonQuery()
        {
            Prepare();
            return command.ExecuteNonQuery();
        }

        public OleDbDataReader ExecuteReader()
        {
            Prepare();
            return new OleDbDataReader(command.ExecuteReader());
        }

        /// <summary>
        /// OLE DB binds its "?" marks by position; each one outside a quoted literal becomes a
        /// named SQLite parameter for the value added in that position.
        /// </summary>
        void Prepare()
        {
            var sql = new StringBuilder();
            char quote = '\0';
            int n = 0;
            command.Parameters.Clear();
            foreach (char c in CommandText)
            {
                if (quote != '\0')
                {
                    quote = c == quote ? '\0' : quote;
                }
                else if (c == '\'' || c == '"' || c == '[')
                {
                    quote = c == '[' ? ']' : c;
                }
                else if (c == '?')
                {
                    if (n >= Parameters.Values.Count)
                    {
                        throw new InvalidOperationException("No value given for one or more required parameters.");
                    }
                    command.Parameters.AddWithValue("@p" + n, Parameters.Values[n]);
                    sql.Append("@p" + n++);
                    continue;
                }
                sql.Append(c);
            }
            command.CommandText = sql.ToString();
        }

        public void Dispose()
        {
            command.Dispose();
        }
    }

    public class OleDbParameterCollection
    {
        internal readonly List<object> Values = new List<object>();

        /// <summary>
        /// The name is not used: OLE DB binds by position.
        /// </summary>
        public void AddWithValue(string parameterName, object value)
        {
            // Returns nothing here; the real AddWithValue returns the OleDbParameter it adds.
            Values.Add(value);
        }
    }

    public class OleDbDataReader : IDisposable
    {
        readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool HasRows
        {
            get { return reader.HasRows; }
        }

        public int FieldCount
        {
            get { return reader.FieldCount; }
        }

        public string GetName(int i)
        {
            return reader.GetName(i);
        }

        public bool Read()
        {
            return reader.Read();
        }

        /// <summary>
        /// A column declared YESNO or BIT reads back as a bool, as a Jet Yes/No field does.
        /// </summary>
        public object this[int i]
        {
            get
            {
                // Only this int indexer exists, and only YESNO and BIT are converted. A DATETIME
                // value reads back as whatever SQLite stored, text or a number, where Jet gives a
                // DateTime.
                object value = reader.GetValue(i);
                string declared = reader.GetDataTypeName(i).ToUpperInvariant();
                if (value is long number && (declared == "YESNO" || declared == "BIT"))
                {
                    return number != 0;
                }
                return value;
            }
        }

        public void Close()
        {
            reader.Close();
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }
}
