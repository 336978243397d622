/*
 * Command button model. Convert copies the pixel geometry, caption and tooltip from the control,
 * then adds icon, colour and outline from the t_zzw_w21_button row for this form and button.
 */
using System.Data;
using Microsoft.Office.Interop.Access;

namespace AccessExport.Models
{
    class Button : Control
    {
        public string ClassType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Name { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }
        public string Icon { get; set; }
        public string Color { get; set; }
        public string Text;
        public string Tip { get; set; }
        public bool Outline { get; set; }

        public static Button Convert(CommandButton crl, ref Form frm)
        {
            Button but = new Button
            {
                ClassType = "Button",
                Width = Export.ToPixel(crl.Width),
                Height = Export.ToPixel(crl.Height),
                Name = crl.Name,
                Top = Export.ToPixel(crl.Top),
                Left = Export.ToPixel(crl.Left),
                Text = crl.Caption,
                Tip = crl.ControlTipText
            };

            // The row is matched by form name in column me and by button name. Without a row, Icon
            // and Color stay null and Outline stays false.
            DataRow row = Export.adb.FindOne($"select * from t_zzw_w21_button where me='{Export.SqlValue(frm.Name)}' and button_name='{Export.SqlValue(but.Name)}'");
            if (row != null)
            {
                but.Icon = row["icon_code"].ToString();
                but.Color = row["color_code"].ToString();
                // Outline is true only when color_code reads exactly True.
                but.Outline = row["color_code"].ToString() == bool.TrueString;
                // An empty tooltip in the row keeps the control's own ControlTipText.
                if (row["tooltip"].ToString() != "")
                {
                    but.Tip = row["tooltip"].ToString();
                }
            }

            return but;
        }
    }
}
