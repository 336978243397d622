/*
 * Tab control model whose Tabs list holds one TabPage for each Access page, in page order.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Access;

namespace AccessExport.Models
{
    class TabControl : Control
    {
        public string ClassType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Name { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }

        public List<TabPage> Tabs;

        public TabControl()
        {
            Tabs = new List<TabPage>();
        }

        public static TabControl Convert(Microsoft.Office.Interop.Access.TabControl crl, ref Form frm)
        {
            TabControl tab = new TabControl
            {
                ClassType = "TabControl",
                Width = Export.ToPixel(crl.Width),
                Height = Export.ToPixel(crl.Height),
                Name = crl.Name,
                Top = Export.ToPixel(crl.Top),
                Left = Export.ToPixel(crl.Left),
            };

            // The form is passed on by reference, so each TabPage.Convert works against the same
            // form as its tab control.
            foreach (Microsoft.Office.Interop.Access.Page page in crl.Pages)
            {
                tab.Tabs.Add(TabPage.Convert(page, ref frm));
            }

            return tab;
        }
    }
}
