/*
 * A DataColumn that also carries the numeric type code deciding how its cells are read and
 * written.
 */
using System;

namespace CCExportDbHandler
{
    public class CCGDataColumn : System.Data.DataColumn
    {
        public int field_type;

        public CCGDataColumn()
        {

        }

        public CCGDataColumn(String column_name, int field_type)
        {
            this.ColumnName = column_name;
            this.field_type = field_type;
        }
    }
}
