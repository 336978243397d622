/*
 * Wraps one OleDb connection to an Access file opened through the Jet 4.0 provider, and offers
 * plain SQL execution, queries copied into DataTables, single-row lookups and schema reads. No
 * method here opens the connection, so callers must call Open before any query or schema method,
 * and Dispose closes it again. Every schema method goes through GetOleDbSchemaTable: GetSchema
 * turns any schema rowset into dictionaries, GetPrimaryKey and GetSchemaIndexes build on
 * GetSchema, and GetSchemaColumns calls GetPrimaryKey to mark the key column. Schema methods
 * return null rather than an empty collection when the rowset has no rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace AccessExport.Components
{
    class AccessDB:IDisposable
    {
        /// <summary>
        /// Shared by every command this class creates; the constructor creates it but does not open
        /// it.
        /// </summary>
        private OleDbConnection conn;
        readonly private string accPath;

        public AccessDB(String path)
        {
            this.accPath = path;
            // The path is appended to the connection string exactly as given.
            conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path);
        }

        public void Open()
        {
            conn.Open();
        }

        public void Close()
        {
            conn.Close();
        }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery; the SQL is run as written, with no
        /// parameters.
        /// </summary>
        public int Exec(String sql)
        {
            using(OleDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Copies the whole result into a new DataTable whose columns are added by name only, so
        /// they get the DataColumn default type of string.
        /// </summary>
        public DataTable Query(String sql)
        {
            using (OleDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                DataTable dt = new DataTable();
                var reader = cmd.ExecuteReader();
                // Columns are added only when the reader has rows, so an empty result comes back
                // as a DataTable with neither columns nor rows.
                if (reader.HasRows)
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        dt.Columns.Add(reader.GetName(i));
                    }
                    dt.Rows.Clear();
                }
                while (reader.Read())
                {
                    DataRow dr = dt.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        dr[i] = reader[i];
                    }
                    dt.Rows.Add(dr);
                }
                reader.Close();
                return dt;
            }
        }

        /// <summary>
        /// Runs the full Query and returns its first row, or null when there is none; the row stays
        /// attached to its table, so its columns can be read by name.
        /// </summary>
        public DataRow FindOne(String sql)
        {
            DataTable dt = Query(sql);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// OleDb binds "?" placeholders by position, so args must follow the order of the
        /// placeholders in sql, and a null arg is sent as DBNull. Only the first row is read, and
        /// null comes back when there is none. A one-row table is built so that callers can index
        /// the returned row by column name.
        /// </summary>
        public DataRow FindOne(String sql, params Object[] args)
        {
            using (OleDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                if (args != null)
                {
                    foreach (var arg in args)
                    {
                        cmd.Parameters.AddWithValue("?", arg ?? DBNull.Value);
                    }
                }
                using (var reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        return null;
                    }
                    DataTable dt = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        dt.Columns.Add(reader.GetName(i));
                    }
                    DataRow dr = dt.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        dr[i] = reader[i];
                    }
                    dt.Rows.Add(dr);
                    return dr;
                }
            }
        }

        /// <summary>
        /// Returns a new command on the shared connection; the caller owns it and must dispose it.
        /// </summary>
        public OleDbCommand Command() 
        {
            return conn.CreateCommand();
        }

        

        /// <summary>
        /// The restriction array is catalog, schema, table name, so only the columns of tableName
        /// are returned; when the rowset is empty the result is null.
        /// </summary>
        public List<AccessSchemaColumn> GetSchemaColumns(String tableName)
        {
            DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, tableName });
            if (dt.Rows.Count > 0)
            {
                // Looked up once, before the loop. Only a column whose name equals this single
                // name gets IsPrimaryKey, and the "" returned for a table without a key matches no
                // column.
                String Primary_Key = this.GetPrimaryKey(tableName);
                List<AccessSchemaColumn> schemaList = new List<AccessSchemaColumn>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // This value is DBNull for non-text columns and ToString gives "", which maps
                    // to length 0. For example, a text column of size 50 gives 50 and a numeric
                    // column gives 0.
                    var columnLen = dt.Rows[i]["CHARACTER_MAXIMUM_LENGTH"].ToString();
                    AccessSchemaColumn col = new AccessSchemaColumn()
                    {
                        ColumnIndex = Convert.ToInt32(dt.Rows[i]["ORDINAL_POSITION"]),
                        ColumnName = dt.Rows[i]["COLUMN_NAME"].ToString(),
                        ColumnType = (OleDbType)Convert.ToInt32(dt.Rows[i]["DATA_TYPE"]),
                        ColumnLength = columnLen==""?0:Convert.ToInt32(columnLen),
                        HasDefault = Convert.ToBoolean(dt.Rows[i]["COLUMN_HASDEFAULT"]),
                        ColumnDefault = dt.Rows[i]["COLUMN_DEFAULT"].ToString(),
                        ColumnDesc = dt.Rows[i]["DESCRIPTION"].ToString(),
                        IsNullble = Convert.ToBoolean(dt.Rows[i]["IS_NULLABLE"]),
                        IsPrimaryKey = dt.Rows[i]["COLUMN_NAME"].ToString() == Primary_Key
                    };
                    schemaList.Add(col);
                }
                // 按column ordinal排序
                schemaList.Sort((a, b) => a.ColumnIndex.CompareTo(b.ColumnIndex));
                return schemaList;
            }
            return null;
        }

        public String[] GetDatabases()
        {
            // The fourth restriction, TABLE_TYPE "TABLE", keeps views and system tables out of the
            // result.
            DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });   // 获取数据库中的所有数据表名           
            if (dt.Rows.Count > 0)
            {
                String[] sArr = new String[dt.Rows.Count];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sArr[i] = dt.Rows[i]["TABLE_NAME"].ToString();
                }
                return sArr;
            }
            // Null, not an empty array, when the file has no user tables.
            return null;
        }

        /// <summary>
        /// Each schema row becomes a dictionary keyed by the rowset's column names, with raw values
        /// (DBNull included). The restrictions are passed through unchanged, and the method returns
        /// null when nothing matches.
        /// </summary>
        public List<Dictionary<String, Object>> GetSchema(Guid schma,object[] schmaParams)
        {
            DataTable dt = conn.GetOleDbSchemaTable(schma, schmaParams);
            if (dt.Rows.Count > 0)
            {
                List<Dictionary<String, Object>> schemas = new List<Dictionary<string, object>>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Dictionary<String, Object> sc = new Dictionary<string, object>();
                    // dt.Rows[i].Table is dt itself, so every row uses the same set of keys.
                    for(int j = 0; j < dt.Rows[i].Table.Columns.Count; j++)
                    {
                        sc.Add(dt.Rows[i].Table.Columns[j].ToString(),dt.Rows[i][j]);
                    }
                    schemas.Add(sc);
                }
                return schemas;
            }
            return null;
        }

        /// <summary>
        /// Returns the COLUMN_NAME of the first Primary_Keys row for the table, so a key over
        /// several columns yields just one name; returns "" when the table has no key.
        /// </summary>
        public String GetPrimaryKey(String tableName)
        {
            var primaryKeys = GetSchema(OleDbSchemaGuid.Primary_Keys, new object[] { null, null,tableName});
            if(primaryKeys != null)
            {
                return primaryKeys[0]["COLUMN_NAME"].ToString();
            }
            return "";
        }

        public Dictionary<String,AccessSchemaIndex> GetSchemaIndexes(String tableName)
        {
            // In the Indexes rowset the table name is the fifth restriction, after catalog,
            // schema, index name and type.
            var indexs = GetSchema(OleDbSchemaGuid.Indexes, new object[] { null, null, null, null,tableName});
            if(indexs != null)
            {
                Dictionary<String, AccessSchemaIndex> dic = new Dictionary<string, AccessSchemaIndex>();
                // Each rowset row is one column of one index, so rows that share an INDEX_NAME are
                // merged. For example, rows (IX_AB, A) and (IX_AB, B) give one entry with
                // ColumnList [A, B]. PrimaryKey and Unique come from the first row seen for that
                // name.
                foreach(var index in indexs)
                {
                    var name = index["INDEX_NAME"].ToString();
                    if (dic.ContainsKey(name))
                    {
                        AccessSchemaIndex aindex = dic[name];
                        aindex.ColumnList.Add(index["COLUMN_NAME"].ToString());
                    }
                    else
                    {
                        AccessSchemaIndex aindex = new AccessSchemaIndex()
                        {
                            Name = index["INDEX_NAME"].ToString(),
                            ColumnList = new List<String> { index["COLUMN_NAME"].ToString() },
                            PrimaryKey = Convert.ToBoolean(index["PRIMARY_KEY"]),
                            Unique = Convert.ToBoolean(index["UNIQUE"])
                        };
                        dic.Add(name, aindex);
                    }
                }
                return dic;
            }
            return null;
        }

        /// <summary>
        /// Closes the connection only when its state is not Closed, so calling Dispose after Close
        /// does not close it a second time.
        /// </summary>
        public void Dispose()
        {
            if(conn.State != ConnectionState.Closed)
            {
                conn.Close();
            }
        }
    }
}
