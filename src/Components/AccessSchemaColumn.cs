/*
 * Holds the schema of one table column as GetSchemaColumns fills it in from the OLE DB Columns
 * rowset, together with a primary-key flag taken from the Primary_Keys rowset.
 */
using System;
using System.Data.OleDb;

namespace AccessExport.Components
{
    class AccessSchemaColumn
    {
        public int ColumnIndex { get; set; }
        public String ColumnName { get; set; }
        public OleDbType ColumnType { get; set; }
        public int ColumnLength { get; set; }

        public string ColumnDesc { get; set; }
        public bool HasDefault { get; set; }
        public string ColumnDefault { get; set; }

        public bool IsNullble { get; set; }
        public bool IsPrimaryKey { get; set; }


        /// <summary>
        /// Produces text such as "index:1,name:ID,type:Integer,length:0,hasdef:False,def:,desc:,"
        /// with a trailing comma; IsNullble and IsPrimaryKey are not included.
        /// </summary>
        public override string ToString()
        {
            return String.Format("index:{0},", this.ColumnIndex)
                + "name:" + this.ColumnName + ","
                + String.Format("type:{0},", this.ColumnType)
                + String.Format("length:{0},", this.ColumnLength)
                + String.Format("hasdef:{0},", this.HasDefault)
                + "def:" + this.ColumnDefault + ",desc:" + this.ColumnDesc + ",";
        }
    }
}
