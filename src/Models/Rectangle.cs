/*
 * Rectangle model with fill and border. Export.Form also builds one directly as the header
 * background band.
 */
using Microsoft.Office.Interop.Access;

namespace AccessExport.Models
{
    class Rectangle : Control
    {
        public string ClassType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Name { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }
        public string BackGroundColor;
        public int LineWidth;
        public string LineColor;
        public bool BackTransparent;
        public bool LineTransparent;

        /// <summary>
        /// BackStyle 0 and BorderStyle 0 become the two transparency flags. BorderWidth goes
        /// through PtToPixel, so 3 becomes 4 pixels.
        /// </summary>
        public static Rectangle Convert(Microsoft.Office.Interop.Access.Rectangle crl)
        {
            return new Rectangle
            {
                ClassType = "Rectangle",
                Width = Export.ToPixel(crl.Width),
                Height = Export.ToPixel(crl.Height),
                Name = crl.Name,
                Top = Export.ToPixel(crl.Top),
                Left = Export.ToPixel(crl.Left),
                BackGroundColor = Export.ToRGBColor(crl.BackColor),
                LineWidth = Export.PtToPixel(crl.BorderWidth),
                LineColor = Export.ToRGBColor(crl.BorderColor),
                BackTransparent = crl.BackStyle == 0,
                LineTransparent = crl.BorderStyle == 0,
            };
        }
    }
}
