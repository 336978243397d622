/*
 * Option button model holding its OptionValue. Export.ConvertControl moves it into the RadioList
 * of a matching registered RadioGroup, and otherwise it stays a top-level control.
 */
using Microsoft.Office.Interop.Access;

namespace AccessExport.Models
{
    class Radio : Control
    {
        public string ClassType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Name { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }
        public int Value { get; set; }

        public static Radio Convert(OptionButton crl, ref Form frm)
        {
            return new Radio
            {
                ClassType = "Radio",
                Width = Export.ToPixel(crl.Width),
                Height = Export.ToPixel(crl.Height),
                Name = crl.Name,
                Top = Export.ToPixel(crl.Top),
                Left = Export.ToPixel(crl.Left),
                Value = crl.OptionValue,
            };
        }
    }
}
