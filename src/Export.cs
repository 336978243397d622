/*
 * Drives a Microsoft Access instance through COM interop to turn its forms into JSON layout files
 * or to print a list of window names. A constructor opens the Access file, and the three-argument
 * one also opens the lookup database in the static adb. ExportToFile opens each selected form in
 * design view and builds a Models.Form through Form(). Form() hands every Access control to
 * ConvertControl, which picks a model converter for it. The converters in Models call back into
 * the static helpers here for unit conversion, quoting and the shared adb, so adb must be open
 * before any form is converted.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Data;
using System.Threading;
using System.Collections.Generic;

using Newtonsoft.Json;

using AccessExport.Models;
using AccessApp = Microsoft.Office.Interop.Access.Application;
using AccessExport.Components;
using Microsoft.Office.Interop.Access;
using Interop = Microsoft.Office.Interop.Access;
using Form = AccessExport.Models.Form;
using Control = AccessExport.Models.Control;

namespace AccessExport
{
    class Export : IDisposable
    {
        static AutoResetEvent waitEvent = new AutoResetEvent(false);
        /// <summary>
        /// Forms converted so far; it is static and Init empties it, so ExportToFile writes every
        /// form collected since the last constructor ran.
        /// </summary>
        static List<Form> _frms;
        /// <summary>
        /// The Access instance that Init opened; it is static, so the newest Export replaces it for
        /// every static member.
        /// </summary>
        static AccessApp acc;
        static int frmLength;
        List<Form> frms;
        /// <summary>
        /// Form names to export; null lets every form whose name starts with f_ through.
        /// ExportToFile fills it from the lookup table when adb is open and no filter was given.
        /// </summary>
        string[] _filter;

        /// <summary>
        /// Lookup database shared by all converters; the two shorter constructors leave it
        /// untouched, so it must be set and opened before any form is converted.
        /// </summary>
        public static AccessDB adb;

        public Export(string accessFilePath)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Init(accessFilePath);
        }

        public Export(string accessFilePath, string[] filter)
        {
            Init(accessFilePath);
            this._filter = filter;
        }

        public Export(string accessFilePath, string[] filter, string databaseFilePath)
        {
            Init(accessFilePath);
            this._filter = filter;
            adb = new AccessDB(databaseFilePath);
            adb.Open();
        }

        void Init(string accessFilePath)
        {
            acc = new AccessApp();
            frms = new List<Form>();
            if (_frms == null)
            {
                _frms = new List<Form>();
            }
            else
            {
                _frms.Clear();
            }

            frmLength = 0;
            try
            {
                acc.OpenCurrentDatabase(accessFilePath, false, "");
            }
            catch (Exception ex)
            {
                // Quits the Access instance that was just started so no process is left running,
                // then reports only that opening failed; the caught exception's details are not
                // passed on.
                acc.Quit(AcQuitOption.acQuitSaveNone);
                throw new EXCanNotOpenAccess();
            }
        }

        public void Database()
        {
        }

        /// <summary>
        /// Prints a JSON array such as [{"window_name":"f_main"}]. It reads the list from the
        /// lookup table first; if that throws for any reason, including when no adb is open, it
        /// falls back to the forms of the Access project.
        /// </summary>
        public void ExportWindowList()
        {
            string str;
            try
            {
                var windowList = ExportWindowListForAdb();
                str = JsonConvert.SerializeObject(windowList);
                Console.OutputEncoding = System.Text.Encoding.UTF8;
                Console.Write(str);
                return;
            }
            catch (Exception ex)
            {
            }

            var windowList2 = new List<Dictionary<string, string>>();
            foreach (AccessObject item in acc.CurrentProject.AllForms)
            {
                // The fallback keeps only names with the f_ prefix, the same prefix that
                // ExportToFile requires.
                if (item.FullName.StartsWith("f_"))
                {
                    Dictionary<string, string> row = new Dictionary<string, string>
                    {
                        { "window_name", item.FullName}
                    };
                    windowList2.Add(row);
                }
            }
            str = JsonConvert.SerializeObject(windowList2);
            Console.Write(str);
        }

        /// <summary>
        /// Each t_zzw_w05_form row with form_cat_code 'M' gives one window name, in the order the
        /// query returns the rows.
        /// </summary>
        List<Dictionary<string, string>> ExportWindowListForAdb()
        {
            var windowList = new List<Dictionary<string, string>>();
            DataTable dt = adb.Query("select * from t_zzw_w05_form where form_cat_code='M'");
            foreach (DataRow item in dt.Rows)
            {
                windowList.Add(new Dictionary<string, string>
                    {
                        { "window_name", item["form_name"].ToString()}
                    });
            }

            return windowList;
        }

        string[] GetExportWindowForDb()
        {
            List<string> result = new List<string>();
            DataTable dt = adb.Query("select * from t_zzw_w05_form where form_cat_code='M'");
            foreach (DataRow item in dt.Rows)
            {
                result.Add(item["form_name"].ToString());
            }

            return result.ToArray();
        }

        /// <summary>
        /// exportDir is joined to file names by plain concatenation, so it must end with a path
        /// separator, as in export/.
        /// </summary>
        public void ExportToFile(string exportDir)
        {
            // The screen DPI is printed for information only; ToPixel always converts at a fixed
            // 96 DPI.
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                float x = g.DpiX;
                float y = g.DpiY;
                Console.WriteLine(string.Format("screen-dpi-x: {0}", x));
                Console.WriteLine(string.Format("screen-dpi-y: {0}", y));
            }

            // An explicit filter takes precedence over the lookup table. If the table has no 'M'
            // rows, the filter becomes an empty array rather than null, and every form is skipped.
            if (adb != null && _filter == null)
            {
                _filter = GetExportWindowForDb();
            }

            foreach (AccessObject item in acc.CurrentProject.AllForms)
            {
                if (_filter != null && Array.IndexOf(_filter, item.FullName) == -1)
                {
                    continue;
                }

                if (item.FullName.StartsWith("f_"))
                {
                    // The form must be open for acc.Forms to find it, and design view exposes its
                    // sections and controls. It is closed again right after conversion.
                    acc.DoCmd.OpenForm(item.FullName, View: AcFormView.acDesign, WindowMode: AcWindowMode.acWindowNormal, DataMode: AcFormOpenDataMode.acFormPropertySettings);
                    var frm = acc.Forms[item.FullName];
                    _frms.Add(Form(frm));
                    acc.DoCmd.Close(AcObjectType.acForm, item.FullName, AcCloseSave.acSavePrompt);
                    Console.WriteLine(item.FullName);
                }
            }

            if (!Directory.Exists(exportDir))
            {
                Directory.CreateDirectory(exportDir);
            }

            foreach (var frm in _frms)
            {
                // Each form becomes <Name>.json; a file that already has that name is deleted and
                // written again.
                string filePath = exportDir + frm.Name + ".json";

                string jsonString = JsonConvert.SerializeObject(frm, Formatting.Indented);

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                using (StreamWriter sw = File.CreateText(filePath))
                {
                    sw.Write(jsonString);
                }
            }
        }

        static void AddFormHandler(object obj)
        {
            frmLength--;

            AccessObject item = (AccessObject)obj;
            try
            {
                acc.DoCmd.OpenForm(item.FullName, View: AcFormView.acDesign, WindowMode: AcWindowMode.acWindowNormal, DataMode: AcFormOpenDataMode.acFormPropertySettings);
            }
            catch (Exception ex)
            {
            }

            var frm = acc.Forms[item.FullName];
            _frms.Add(Form(frm));
            acc.DoCmd.Close(AcObjectType.acForm, item.FullName, AcCloseSave.acSavePrompt);
            Console.WriteLine(item.FullName);

            if (frmLength == 0)
            {
                waitEvent.Set();
            }
        }

        /// <summary>
        /// Builds the model of one open form. Width comes from the form and height from the detail
        /// section only, both in pixels. Then come the header band, the header controls and the
        /// detail controls, in that order, all in one flat Controls list.
        /// </summary>
        static Form Form(Interop.Form form)
        {
            Section header = null;
            try
            {
                // Reading the header throws when the form has none; header then stays null and
                // every header step is skipped.
                header = form[AcSection.acHeader];
            }
            catch (Exception ex)
            {
            }

            short detailHeight = form[AcSection.acDetail].Height;
            // Header height in pixels plus 5, or 0 without a header: 1440 twips give 96 + 5 = 101.
            int headerHeight = header == null || header.Height == 0 ? 0 : ToPixel(header.Height) + 5;

            // get form's key data import; a form without a row gets null for these four
            DataRow formData = adb.FindOne($"select * from t_zzw_w05_form where form_name='{SqlValue(form.Name)}'");

            Form frm = new Form
            {
                Title = form.Caption,
                Name = form.Name,
                Width = ToPixel(form.Width),
                Height = ToPixel(detailHeight),
                View = form.DefaultView,
                Source = formData?["query_name"].ToString(),
                SourceTable = formData?["key_table_name"].ToString(),
                SourceField = formData?["key_field_name"].ToString(),
                FormType = formData?["form_type_code"].ToString(),
                BackGroundColor = ToRGBColor(form[AcSection.acDetail].BackColor),
            };

            if (header != null)
            {
                // A header with BackColor 0 or zero height gets no band. Otherwise the band is
                // placed at the top left and spans the full form width.
                if (header.BackColor != 0 && header.Height != 0)
                {
                    frm.Controls.Add(new AccessExport.Models.Rectangle()
                    {
                        ClassType = "Rectangle",
                        Width = frm.Width,
                        Height = headerHeight,
                        Name = frm.Name + "_header",
                        Top = 0,
                        Left = 0,
                        BackGroundColor = ToRGBColor(header.BackColor),
                        LineWidth = 0,
                        LineColor = "",
                        LineTransparent = true,
                        BackTransparent = false,
                    });
                }

                // Header controls are not wrapped in try/catch, so one failing conversion stops
                // the whole form and the exception leaves ExportToFile.
                foreach (Interop.Control item in header.Controls)
                {
                    // subform type
                    if (item.GetType().Name == "SubFormClass" && (item as SubForm).Form.DefaultView == 0)
                    {
                        // A subform whose inner form has DefaultView 0 is flattened: its controls
                        // are converted into this form as if they were its own. Any other subform
                        // goes to ConvertControl and becomes a Table.
                        foreach (Interop.Control v in (item as SubForm).Form.Controls)
                        {
                            Control crl = ConvertControl(v, ref frm);
                            if (crl != null)
                            {
                                frm.Controls.Add(crl);
                            }
                        }
                    }
                    else
                    {
                        Control crl = ConvertControl(item, ref frm);
                        if (crl != null)
                        {
                            frm.Controls.Add(crl);
                        }
                    }
                }
            }


            // Each detail control is converted inside its own try, so a failure is printed with
            // its stack trace and the remaining controls still convert.
            foreach (Interop.Control item in form[AcSection.acDetail].Controls)
            {
                try
                {
                    if (item.GetType().Name == "SubFormClass" && (item as SubForm).Form.DefaultView == 0)
                    {
                        foreach (Interop.Control v in (item as SubForm).Form.Controls)
                        {
                            Control crl = ConvertControl(v, ref frm);
                            if (crl != null)
                            {
                                frm.Controls.Add(crl);
                            }
                        }
                    }
                    else
                    {
                        Control crl = ConvertControl(item, ref frm);
                        if (crl != null)
                        {
                            frm.Controls.Add(crl);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"can not convert control [{frm.Name}] [{item.Name}] [{item.GetType().Name}], err:" + ex.Message);
                    Console.Write(ex.StackTrace);
                }
            }

            return frm;
        }

        public static Control ConvertControl(Interop.Control crl, ref Form frm)
        {
            return ConvertControl(crl, ref frm, null);
        }

        /// <summary>
        /// Chooses a converter by the runtime COM class name of the control. It returns null for
        /// classes that are not listed and for names already converted into frm. A null frm turns
        /// off both the duplicate check and the recording of names.
        /// </summary>
        public static Control ConvertControl(Interop.Control crl, ref Form frm, AccessDB db)
        {
            // A name that was already converted, such as a flattened subform control whose name
            // appeared earlier, is skipped so it shows up only once.
            if (frm != null && frm.Converted.ContainsKey(crl.Name))
            {
                return null;
            }

            Control result = null;
            switch (crl.GetType().Name)
            {
                case "LabelClass":
                    result = AccessExport.Models.Label.Convert(crl as Interop.Label);
                    break;
                case "ComboBoxClass":
                    result = AccessExport.Models.ComboBox.Convert(crl as Interop.ComboBox, ref frm);
                    break;
                case "TextBoxClass":
                    result = AccessExport.Models.TextBox.Convert(crl, ref frm);
                    break;
                case "TabControlClass":
                    result = AccessExport.Models.TabControl.Convert(crl as Interop.TabControl, ref frm);
                    break;
                case "CommandButtonClass":
                    result = Button.Convert(crl as CommandButton, ref frm);
                    break;
                case "SubFormClass":
                    result = Table.Convert(crl as SubForm, ref frm);
                    break;
                case "CheckBoxClass":
                    result = AccessExport.Models.CheckBox.Convert(crl as Interop.CheckBox);
                    break;
                case "RectangleClass":
                    result = AccessExport.Models.Rectangle.Convert(crl as Interop.Rectangle);
                    break;
                case "OptionGroupClass":
                    result = RadioGroup.Convert(crl as OptionGroup, ref frm);
                    // Groups are registered on frm by name so that later option buttons can join
                    // them.
                    frm.RadioGroups.Add(result.Name, (RadioGroup)result);
                    break;
                case "OptionButtonClass":
                    result = Radio.Convert(crl as OptionButton, ref frm);
                    // A button joins the first registered group whose name occurs inside the
                    // button's name; for example, button grpType_1 joins group grpType. It is then
                    // returned as null so it is not listed again on its own. A button met before
                    // its group stays a top-level Radio.
                    foreach (var item in frm.RadioGroups)
                    {
                        if (result.Name.Contains(item.Key))
                        {
                            item.Value.RadioList.Add((Radio)result);
                            result = null;
                            break;
                        }
                    }
                    break;
            }

            if (frm != null && result != null)
            {
                frm.Converted[crl.Name] = true;
            }

            return result;
        }

        /// <summary>
        /// Doubles single quotes so the value fits inside the '...' literals of the lookup queries:
        /// a'b becomes a''b, and null stays null.
        /// </summary>
        public static string SqlValue(string value)
        {
            return value?.Replace("'", "''");
        }

        // 换算屏幕像素
        public static int ToPixel(int num)
        {
            // Access sizes are in twips, 1440 per inch, and the result is at 96 pixels per inch:
            // 720 twips give 48. The cast truncates, so 14 twips give 0.
            return (int)(num / 1440.0f * 96.0f);
        }

        // RGB color
        public static string ToRGBColor(int color)
        {
            // Access keeps red in the low byte and blue in the third byte, so 0x102030 gives
            // "48,32,16" and 255 gives "255,0,0".
            int R = color & 0xff;
            int G = (color >> 8) & 0xff;
            int B = (color >> 16) & 0xff;
            return string.Format("{0},{1},{2}", R, G, B);
        }

        // justify align
        public static string ToAlign(byte type)
        {
            // 1, 2 and 3 map to left, center and right; 0 and every other value fall back to left.
            var align = "left";
            switch (type)
            {
                case 1:
                    align = "left";
                    break;
                case 2:
                    align = "center";
                    break;
                case 3:
                    align = "right";
                    break;
            }
            return align;
        }

        public static int PtToPixel(int num)
        {
            // There are 72 points per inch, so 12 pt give 16 pixels at 96 DPI; the result
            // truncates.
            return (int)(num * 96.0f / 72.0f);
        }

        /// <summary>
        /// Closes the database and quits Access without saving, and closes adb when it is set.
        /// Dispose calls this, so a using block releases both.
        /// </summary>
        public void Close()
        {
            if (acc != null)
            {
                acc.CloseCurrentDatabase();
                acc.Quit(AcQuitOption.acQuitSaveNone);
            }

            if (adb != null)
            {
                adb.Close();
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
