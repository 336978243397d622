/*
 * Combo box model. Convert takes geometry, alignment, sources and state from the Access control,
 * and builds its visible columns from ColumnWidths. Each column is paired by position with the
 * fields of the row-source query in t_zzw_w03_query_field. Finally a t_zzw_w13_combo row may
 * override the sources, the search column and the bound field.
 */
using System.Collections.Generic;
using System.Data;
using Microsoft.Office.Interop.Access;

namespace AccessExport.Models
{
    class ComboBox : Control
    {
        public string ClassType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Name { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }
        public string TextAlign { get; set; }
        public string Source { get; set; }
        public string RowSource { get; set; }
        public string BoundField { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsVisible { get; set; }
        public int TabIndex { get; set; }
        public List<ComboBoxColumn> Columns;
        public string SearchColumn { get; set; }

        public ComboBox()
        {
            this.Columns = new List<ComboBoxColumn>();
        }

        public static ComboBox Convert(Microsoft.Office.Interop.Access.ComboBox crl, ref Form frm)
        {
            // Source falls back to the control's own name when it has no ControlSource.
            ComboBox box = new ComboBox
            {
                ClassType = "ComboBox",
                Width = Export.ToPixel(crl.Width),
                Height = Export.ToPixel(crl.Height),
                Name = crl.Name,
                Top = Export.ToPixel(crl.Top),
                Left = Export.ToPixel(crl.Left),
                TextAlign = Export.ToAlign(crl.TextAlign),
                Source = crl.ControlSource == "" ? crl.Name : crl.ControlSource,
                RowSource = crl.RowSource,
                IsReadOnly = crl.Locked,
                IsVisible = crl.Visible,
                TabIndex = crl.TabIndex,
            };

            // Fields are ordered by seq_no, so row i names the field of column i.
            DataTable fields = Export.adb.Query($"select * from t_zzw_w03_query_field where efc_query_name='{Export.SqlValue(crl.RowSource)}' order by seq_no asc");
            // ColumnWidths is a list of twips separated by ';'; an empty entry, as in the default
            // empty list, gives no column.
            string[] widths = crl.ColumnWidths.Split(';');
            for (int i = 0; i < widths.Length; i++)
            {
                // A width of zero marks a hidden column and is skipped, but i still advances, so
                // later columns keep their field. For example, widths 0;1440 with fields id and
                // name give one 96-pixel column for name. A non-numeric entry makes ToInt32 throw.
                int width = widths[i] == "" ? 0 : System.Convert.ToInt32(widths[i]);
                if (width != 0)
                {
                    width = Export.ToPixel(width);
                    string field = "";
                    // Width entries beyond the field rows get no field.
                    if (i < fields.Rows.Count)
                    {
                        field = fields.Rows[i]["field_name"].ToString();
                    }

                    box.Columns.Add(new ComboBoxColumn
                    {
                        Width = width,
                        Field = field,
                    });
                }
            }

            // The search column defaults to the field of the first visible column, or null when no
            // column is visible.
            box.SearchColumn = box.Columns.Count > 0 ? box.Columns[0].Field : null;

            // A matching row replaces Source, RowSource, SearchColumn and BoundField, even when
            // its values are empty.
            DataRow row = Export.adb.FindOne($"select * from t_zzw_w13_combo where control_name='{Export.SqlValue(crl.Name)}'");
            if (row != null)
            {
                box.Source = row["control_source"].ToString();
                box.RowSource = row["q_query_name"].ToString();
                box.SearchColumn = row["q_display_field"].ToString();
                box.BoundField = row["q_bound_field"].ToString();
            }

            return box;
        }
    }
}
