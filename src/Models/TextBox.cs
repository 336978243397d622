/*
 * Turns Access text boxes into TextBox models, or into Label models when the form-field table
 * flags them. Convert finds the form name, reads the flags from t_zzw_w06_form_field through
 * Export.adb, and then calls either ConvertLabel or ConvertTextBox. ConvertTextBox copies geometry
 * and properties, then sets Type, Length and IsDate first from a bracketed control source and then
 * from t_zzw_w02_table_field. The database step runs last, so its values override those from the
 * source. Both lookups are skipped when Export.adb is null.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Access;

namespace AccessExport.Models
{
    class TextBox:Control
    {
        public string ClassType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Name { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }

        public string Tag { get; set; }
        public string Source { get; set; }
        public string TextAlign { get; set; }
        public bool IsTextArea { get; set; }
        public bool IsRichText { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsVisible { get; set; }
        public int TabIndex { get; set; }
        public bool IsDate { get; set; }
        public string Format { get; set; }
        public int Length { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="crl"></param>
        /// <returns></returns>
        public static TextBox ConvertTextBox(Microsoft.Office.Interop.Access.TextBox crl)
        {
            // Starts as plain text, not a date, with Length 0 until one of the steps below sets
            // it.
            TextBox tb = new TextBox()
            {
                ClassType = "TextBox",
                Width = Export.ToPixel(crl.Width),
                Height = Export.ToPixel(crl.Height),
                Name = crl.Name,
                Top = Export.ToPixel(crl.Top),
                Left = Export.ToPixel(crl.Left),
                Tag = crl.Tag,
                Source = crl.ControlSource,
                TextAlign = Export.ToAlign(crl.TextAlign),
                IsTextArea = crl.ScrollBars != 0,
                IsReadOnly = crl.Locked,
                IsVisible = crl.Visible,
                TabIndex = crl.TabIndex,
                IsDate = false,
                Format = crl.Format,
                Type = "text"
            };
            // Only the first bracketed group is used. For example, "=[varchar_50]" gives
            // "varchar_50", split into ["varchar", "50"], so Type is "text" and Length is 50.
            // "=[int_...]" gives "number" with Length 0, and "=[datetime_...]" sets IsDate.
            Regex rex = new Regex("=\\[(.+?)\\]");
            if (rex.IsMatch(tb.Source))
            {
                String[] ss = rex.Match(tb.Source).Groups[1].Value.Split('_');
                if (ss[0] == "datetime")
                {
                    tb.IsDate = true;
                }
                else if (ss[0] == "int")
                {
                    tb.Type = "number";
                    tb.Length = 0;
                }
                else if (ss[0] == "varchar")
                {
                    tb.Type = "text";
                    // For varchar the text after the first underscore must parse as an integer.
                    tb.Length = int.Parse(ss[1]);
                }
                // After any match, Source becomes the control name, whatever the prefix was.
                tb.Source = crl.Name;
            }
            if(Export.adb != null)
            {
                // Looks up the original ControlSource, not tb.Source, which may have just been
                // replaced with the control name.
                var field = Export.adb.FindOne("select * from t_zzw_w02_table_field where field_name=?", crl.ControlSource);
                if (field != null)
                {
                    // field_size is applied on every match and then reset to 0 for numeric types.
                    // For example, "Long Integer" of size 4 becomes "number" with Length 0, while
                    // a type not listed here keeps its size and the Type set earlier.
                    tb.Length = int.Parse(field["field_size"].ToString());
                    if (field["field_type"].ToString() == "Date")
                    {
                        tb.IsDate = true;
                    }else if (field["field_type"].ToString() == "Long Integer" || field["field_type"].ToString() == "SmallInt" || field["field_type"].ToString() == "Integer"
                        || field["field_type"].ToString() == "Currency" || field["field_type"].ToString() == "Single" || field["field_type"].ToString() == "Double")
                    {
                        tb.Type = "number";
                        tb.Length = 0;
                    }
                }
            }
            return tb;
        }
        /// <summary>
        /// When frm is null the form name comes from the control's parent, cast to an Access Form;
        /// frm itself is not assigned here.
        /// </summary>
        public static Control Convert(Microsoft.Office.Interop.Access.Control crl, ref Form frm)
        {
            bool richStyle = false;
            string formname;
            if (frm == null)
            {
                formname = ((Microsoft.Office.Interop.Access.Form)crl.Parent).FormName;
            }
            else
            {
                formname = frm.Name;
            }
            if (Export.adb != null)
            {
                var field = Export.adb.FindOne("select * from t_zzw_w06_form_field where form_name=? and control_name=?", formname, crl.Name);
                // A flag counts only when its ToString is "True", which is what a true boolean
                // gives. label_style_sw is checked first and returns at once, so it wins over
                // rich_text_sw.
                if (field != null && field["label_style_sw"].ToString().Equals("True"))
                {
                    return ConvertLabel((Microsoft.Office.Interop.Access.TextBox)crl);
                }
                if (field != null && field["rich_text_sw"].ToString().Equals("True"))
                {
                    richStyle = true;
                }
            }
            TextBox tb = ConvertTextBox((Microsoft.Office.Interop.Access.TextBox)crl);
            tb.IsRichText = richStyle;
            return tb;
        }

        /// <summary>
        /// BackStyle 0 gives an empty background color. The font size goes through
        /// Export.PtToPixel, and Source is copied as is, without the bracket rewrite.
        /// </summary>
        public static Label ConvertLabel(Microsoft.Office.Interop.Access.TextBox crl)
        {
            Label lb = new Label()
            {
                ClassType = "Label",
                Width = Export.ToPixel(crl.Width),
                Height = Export.ToPixel(crl.Height),
                Name = crl.Name,
                Top = Export.ToPixel(crl.Top),
                Left = Export.ToPixel(crl.Left),
                BackGroundColor = crl.BackStyle == 0 ? "" : Export.ToRGBColor(crl.BackColor),
                FrontColor = Export.ToRGBColor(crl.ForeColor),
                TextAlign = Export.ToAlign(crl.TextAlign),
                FontSize = Export.PtToPixel(crl.FontSize),
                Source = crl.ControlSource
            };
            return lb;
        }
    }
}
