/*
 * Label model carrying caption, colours, alignment and font size, all read from one Access label
 * by Convert.
 */
using System;
using Microsoft.Office.Interop.Access;

namespace AccessExport.Models
{
    class Label : Control
    {
        public string ClassType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Name { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }
        public string Text;
        public string BackGroundColor;
        public string FrontColor;
        public int FontSize;
        public string TextAlign;
        public string Source;

        /// <summary>
        /// A BackStyle of 0 gives an empty background string instead of a colour. FontSize goes
        /// from points to pixels, so 9 pt gives 12.
        /// </summary>
        public static Label Convert(Microsoft.Office.Interop.Access.Label crl)
        {
            return new Label
            {
                ClassType = "Label",
                Width = Export.ToPixel(crl.Width),
                Height = Export.ToPixel(crl.Height),
                Name = crl.Name,
                Top = Export.ToPixel(crl.Top),
                Left = Export.ToPixel(crl.Left),
                Text = crl.Caption,
                BackGroundColor = crl.BackStyle == 0 ? "" : Export.ToRGBColor(crl.BackColor),
                FrontColor = Export.ToRGBColor(crl.ForeColor),
                TextAlign = Export.ToAlign(crl.TextAlign),
                FontSize = Export.PtToPixel(crl.FontSize),
            };
        }
    }
}
