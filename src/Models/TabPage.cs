/*
 * Builds a TabPage model from an Access Page: its geometry goes through Export.ToPixel, and each
 * child goes through Export.ConvertControl with the same form passed by ref. Children for which
 * conversion returns null are dropped.
 */
using System;
using System.Collections.Generic;

namespace AccessExport.Models
{
    class TabPage : Control
    {
        public string Text;
        public List<Control> Controls;


        public string ClassType { get ; set ; }
        public int Width { get ; set ; }
        public int Height { get; set; }
        public string Name { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }

        public TabPage()
        {
            this.Controls = new List<Control>();
        }
        public static TabPage Convert(Microsoft.Office.Interop.Access.Page crl, ref Form frm)
        {
            TabPage tabp = new TabPage()
            {
                ClassType = "TabPage",
                Width = Export.ToPixel(crl.Width),
                Height = Export.ToPixel(crl.Height),
                Name = crl.Name,
                Top = Export.ToPixel(crl.Top),
                Left = Export.ToPixel(crl.Left),
                Text = crl.Caption
            };
            foreach (Microsoft.Office.Interop.Access.Control item in crl.Controls)
            {
                Control c = Export.ConvertControl(item, ref frm);
                if (c != null)
                {
                    // Only Top is made relative to the page, and Left is kept as it is. For
                    // example, a child at Top 300 on a page at Top 120 ends up at 180.
                    c.Top = c.Top - tabp.Top;
                    tabp.Controls.Add(c);
                }
            }
            return tabp;
        }
    }
}
