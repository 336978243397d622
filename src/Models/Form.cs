/*
 * Exported form: title, pixel size, default view, key data from the lookup table and the detail
 * background colour. Header, detail and flattened subform controls all go into the single Controls
 * list.
 */
using System;
using System.Collections.Generic;

namespace AccessExport.Models
{
    class Form
    {
        public string Title;
        public string Name;
        public int Width;
        public int Height;
        public int View;
        public string Source;
        public string FormType;
        public string BackGroundColor;

        public string SourceField;
        public string SourceTable;

        /// <summary>
        /// Converted and RadioGroups are bookkeeping for Export.ConvertControl: the names already
        /// turned into controls, and the option groups by name so buttons can be attached to them.
        /// </summary>
        [NonSerialized]
        public Dictionary<string, bool> Converted;
        [NonSerialized]
        public Dictionary<string, RadioGroup> RadioGroups;
        public List<Control> Controls;

        public Form()
        {
            this.Controls = new List<Control>();
            this.Converted = new Dictionary<string, bool>();
            this.RadioGroups = new Dictionary<string, RadioGroup>();
        }
    }
}
