/*
 * Check box model holding only its class type, name and twip geometry converted to pixels.
 * Table.Convert treats a leftmost CheckBox as a row-selection column.
 */
namespace AccessExport.Models
{
    class CheckBox : Control
    {
        public string ClassType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Name { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }

        public static CheckBox Convert(Microsoft.Office.Interop.Access.CheckBox crl)
        {
            return new CheckBox
            {
                ClassType = "CheckBox",
                Width = Export.ToPixel(crl.Width),
                Height = Export.ToPixel(crl.Height),
                Name = crl.Name,
                Top = Export.ToPixel(crl.Top),
                Left = Export.ToPixel(crl.Left)
            };
        }
    }
}
