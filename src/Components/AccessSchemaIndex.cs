/*
 * One index as GetSchemaIndexes builds it, with its columns in schema rowset order.
 */
using System;
using System.Collections.Generic;

namespace AccessExport.Components
{
    class AccessSchemaIndex
    {
        public String Name { get; set; }
        public List<String> ColumnList { get; set; }
        public bool PrimaryKey { get; set; }
        public bool Unique { get; set; }
    }
}
