/*
 * Option group model with pixel geometry and the radios that belong to it.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Access;

namespace AccessExport.Models
{
    class RadioGroup : Control
    {
        public string ClassType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Name { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }

        /// <summary>
        /// Convert leaves this empty; Export.ConvertControl appends each later option button whose
        /// name contains this group's name.
        /// </summary>
        public List<Radio> RadioList;

        public static RadioGroup Convert(OptionGroup crl, ref Form frm)
        {
            return new RadioGroup
            {
                ClassType = "RadioGroup",
                Width = Export.ToPixel(crl.Width),
                Height = Export.ToPixel(crl.Height),
                Name = crl.Name,
                Top = Export.ToPixel(crl.Top),
                Left = Export.ToPixel(crl.Left),
                RadioList = new List<Radio>(),
            };
        }
    }
}
