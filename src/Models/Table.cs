/*
 * Turns an Access subform into a grid model. Convert reads the grid's query and key field from
 * t_zzw_w05_form for the subform's source object, and loads field jumps from t_zzw_w12_key_jump.
 * It converts the subform's own controls with no form attached. It then pairs labels with data
 * controls in left-to-right order to make one TableField per column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Office.Interop.Access;

namespace AccessExport.Models
{
    class Table : Control
    {
        public string ClassType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Name { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }
        public bool Select { get; set; }
        public string Source { get; set; }
        public string SourceField { get; set; }
        public bool EditMode { get; set; }
        public List<TableField> Fields;

        public Table()
        {
            Fields = new List<TableField>();
        }

        public static Table Convert(SubForm crl, ref Form frm)
        {
            Table tab = new Table
            {
                ClassType = "Table",
                Width = Export.ToPixel(crl.Width),
                Height = Export.ToPixel(crl.Height),
                Name = crl.Name,
                Top = Export.ToPixel(crl.Top),
                Left = Export.ToPixel(crl.Left),
            };

            // A source object without a row in t_zzw_w05_form leaves these null, and EditMode false.
            DataRow info = Export.adb.FindOne($"select * from t_zzw_w05_form where form_name='{Export.SqlValue(crl.SourceObject)}'");
            // 数据来源
            tab.Source = info?["query_name"].ToString();
            // 主关键字
            tab.SourceField = info?["key_field_name"].ToString();
            // 编辑状态
            tab.EditMode = info?["edit_mode_sw"].ToString() == "True";

            // 字段跳转
            DataTable jumps = Export.adb.Query($"select * from t_zzw_w12_key_jump where main_form_name='{Export.SqlValue(crl.SourceObject)}'");
            // Jumps are keyed by source_key; Dictionary.Add throws on a duplicate source_key, and
            // that exception leaves Convert.
            Dictionary<string, DataRow> h = new Dictionary<string, DataRow>();
            foreach (DataRow item in jumps.Rows)
            {
                h.Add(item["source_key"].ToString(), item);
            }

            List<Label> labels = new List<Label>();
            List<Control> ctrls = new List<Control>();
            // A failure prints the table name and the exception, and keeps the controls converted
            // before it.
            try
            {
                foreach (Microsoft.Office.Interop.Access.Control item in crl.Controls)
                {
                    // With a null form, ConvertControl neither skips nor records names, so these
                    // controls are not marked as converted in the outer form.
                    Form frm2 = null;
                    Control ctrl = Export.ConvertControl(item, ref frm2);
                    if (ctrl != null)
                    {
                        if (ctrl.ClassType == "Label")
                        {
                            labels.Add((Label)ctrl);
                        }
                        else
                        {
                            ctrls.Add(ctrl);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(tab.Name);
                Console.WriteLine(ex);
            }


            // 排序
            labels.Sort((Label x, Label y) =>
            {
                return x.Left.CompareTo(y.Left);
            });

            // Both lists are ordered by Left, so the nth label heads the nth control's column.
            ctrls.Sort((Control x, Control y) =>
            {
                return x.Left.CompareTo(y.Left);
            });

            // 列
            int skip = 0;

            // 第一个控件是否是 checkBox
            if (ctrls.Count > 0 && ctrls[0].ClassType == "CheckBox")
            {
                // A leftmost check box makes the rows selectable. skip 1 drops that control and
                // also the leftmost label, which is taken as its heading.
                tab.Select = true;
                skip = 1;
            }

            // The label count decides the columns; labels beyond the controls get none.
            for (int i = 0; i < labels.Count - skip && i + skip < ctrls.Count; i++)
            {
                // For example, labels Sel, Name, Qty and controls chk, txtName, txtQty give skip 1
                // and two fields, Name with txtName and Qty with txtQty. The loop stops at the
                // shorter of the two lists, and each field is named after its control.
                TableField item = new TableField
                {
                    Text = labels[i + skip].Text,
                    Width = labels[i + skip].Width,
                    Field = ctrls[i + skip].Name,
                    Jump = false,
                };
                // DataType is looked up by the grid's query and the field name; without a matching
                // row it stays unset.
                DataRow field_type = Export.adb.FindOne(
                    $"select * from t_zzw_w03_query_field where efc_query_name='{Export.SqlValue(tab.Source)}'" +
                    $" and field_name='{Export.SqlValue(item.Field)}'");
                if (field_type != null)
                {
                    item.DataType = field_type["field_type"].ToString();
                }

                item.ConvertControl(ctrls[i + skip]);

                // 跳转
                if (h.ContainsKey(item.Field))
                {
                    // A jump row for this field sets the target field and the target form.
                    item.Jump = true;
                    item.JumpField = h[item.Field]["jump_to_key"].ToString();
                    item.JumpForm = h[item.Field]["jump_to_form"].ToString();
                }

                tab.Fields.Add(item);
            }

            return tab;
        }
    }
}
