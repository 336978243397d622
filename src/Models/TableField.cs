using System;

namespace AccessExport.Models
{
    /// <summary>
    /// One question field as laid out in an exported table, filled from an already converted
    /// control by ConvertControl.
    /// </summary>
    class TableField
    {
        /// <summary>
        /// 问题字段
        /// </summary>
        public string Field;
        /// <summary>
        /// 问题字段名称
        /// </summary>
        public string Name;
        /// <summary>
        /// 问题字段宽度
        /// </summary>
        public int Width;
        /// <summary>
        /// 问题字段描述
        /// </summary>
        public string Text;
        /// <summary>
        /// 问题字段对齐方式
        /// </summary>
        public string Align;
        /// <summary>
        /// 问题字段显示格式
        /// </summary>
        public string Format;
        /// <summary>
        /// 问题字段是否允许跳越
        /// </summary>
        public bool Jump;
        /// <summary>
        /// 控件类型
        /// </summary>
        public string Type;
        /// <summary>
        /// 跳越字段
        /// </summary>
        public string JumpField;
        /// <summary>
        /// 跳越表单
        /// </summary>
        public string JumpForm;
        /// <summary>
        /// 复合框值
        /// </summary>
        public ComboBox Combo;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool IsReadOnly;
        /// <summary>
        /// 数据类型
        /// </summary>
        public string DataType;
        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="crl"></param>
        public void ConvertControl(Control crl)
        {
            // Only TextBox, ComboBox and CheckBox set anything here; any other ClassType leaves
            // every field as it was.
            if (crl.ClassType == "TextBox")
            {
                var tb = (TextBox)crl;
                Field = tb.Source;
                // Name takes the bound source as well, not the control's own name.
                Name = tb.Source;
                Align = tb.TextAlign;
                Format = tb.Format;
                IsReadOnly = tb.IsReadOnly;
                // A non-date text box gets an empty Type, not "text".
                Type = tb.IsDate ? "calendar" : "";
            }
            else if (crl.ClassType == "ComboBox")
            {
                Type = "combo";
                Combo = (ComboBox)crl;
                Field = ((ComboBox)crl).Source;
            }else if(crl.ClassType == "CheckBox")
            {
                // A check box sets only Type, so Field and Name keep whatever they held before.
                Type = "checkbox";
            }
        }
    }
}
