// Plain stand-in for Microsoft Access and its automation interface (Microsoft.Office.Interop.Access),
// a host program that cannot run here. It reads the form designs of an "Access file", which for
// these stand-ins is a SQLite database file whose table MSysForms holds one row per form,
// section, page and control in design order, with one column per Access property it sets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Data.Sqlite;

namespace Microsoft.Office.Interop.Access
{
    public enum AcFormView { acDesign }

    public enum AcWindowMode { acWindowNormal }

    public enum AcFormOpenDataMode { acFormPropertySettings }

    public enum AcObjectType { acForm }

    public enum AcCloseSave { acSavePrompt }

    public enum AcQuitOption { acQuitSaveNone }

    public enum AcSection { acDetail, acHeader }

    public class Application
    {
        readonly List<Form> designs = new List<Form>();

        public Application()
        {
            DoCmd = new DoCmd(this);
        }

        public CurrentProject CurrentProject { get; private set; }

        public DoCmd DoCmd { get; }

        /// <summary>
        /// The open forms by name; a form that is not open throws.
        /// </summary>
        public Dictionary<string, Form> Forms { get; } = new Dictionary<string, Form>();

        /// <summary>
        /// Reads every form design from the file's MSysForms; a missing file or one without
        /// MSysForms throws.
        /// </summary>
        public void OpenCurrentDatabase(string filepath, bool Exclusive, string bstrPassword)
        {
            // Exclusive and bstrPassword are ignored in this stub; Access uses them to open the
            // file for exclusive use and to supply a database password.
            if (!File.Exists(filepath))
            {
                throw new FileNotFoundException($"Could not find file '{filepath}'.", filepath);
            }
            designs.Clear();
            var builder = new SqliteConnectionStringBuilder { DataSource = filepath, Mode = SqliteOpenMode.ReadOnly };
            using (var conn = new SqliteConnection(builder.ToString()))
            using (var cmd = conn.CreateCommand())
            {
                conn.Open();
                cmd.CommandText = "select * from MSysForms order by rowid";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            if (!reader.IsDBNull(i))
                            {
                                row[reader.GetName(i)] = reader.GetValue(i);
                            }
                        }
                        AddDesign(row);
                    }
                }
            }
            CurrentProject = new CurrentProject();
            foreach (Form form in designs)
            {
                CurrentProject.AllForms.Add(new AccessObject { FullName = form.Name });
            }
        }

        void AddDesign(Dictionary<string, object> row)
        {
            string type = DesignObject.Text(row, "ControlType");
            string name = DesignObject.Text(row, "Name");
            if (type == "Form")
            {
                designs.Add(new Form { Row = row });
                return;
            }
            Form form = Design(DesignObject.Text(row, "FormName"));
            if (type == "Section")
            {
                form.Parts[name] = new Section { Row = row };
                return;
            }
            object container = form.Parts[DesignObject.Text(row, "Parent")];
            if (type == "Page")
            {
                var tab = (TabControl)container;
                var page = new Page { Row = row, Section = tab.Section };
                tab.Pages.Add(page);
                form.Parts[name] = page;
                return;
            }
            Control crl = NewControl(type);
            crl.Row = row;
            // Every control's Parent is its form in this stub; in Access a button in an option
            // group has the group as Parent, and an attached label has its control.
            crl.Parent = form;
            if (container is Page onPage)
            {
                onPage.Controls.Add(crl);
                crl.Section = onPage.Section;
            }
            else
            {
                crl.Section = (Section)container;
            }
            crl.Section.Controls.Add(crl);
            form.Controls.Add(crl);
            form.Parts[name] = crl;
        }

        /// <summary>
        /// Only these ten control types exist in this stub, and any other throws
        /// NotSupportedException. Access has more, such as list boxes, images and toggle buttons.
        /// </summary>
        Control NewControl(string type)
        {
            switch (type)
            {
                case "Label": return new LabelClass();
                case "TextBox": return new TextBoxClass();
                case "ComboBox": return new ComboBoxClass();
                case "CommandButton": return new CommandButtonClass();
                case "CheckBox": return new CheckBoxClass();
                case "Rectangle": return new RectangleClass();
                case "OptionGroup": return new OptionGroupClass();
                case "OptionButton": return new OptionButtonClass();
                case "TabControl": return new TabControlClass();
                case "SubForm": return new SubFormClass { Application = this };
                default: throw new NotSupportedException("unknown control type " + type);
            }
        }

        internal Form Design(string name)
        {
            return designs.Find(f => f.Name == name) ?? throw new ArgumentException($"The form '{name}' does not exist.");
        }

        public void CloseCurrentDatabase()
        {
            Forms.Clear();
            designs.Clear();
            CurrentProject = null;
        }

        /// <summary>
        /// Does nothing in this stub; Access's Quit closes the Access application.
        /// </summary>
        public void Quit(AcQuitOption Option)
        {
        }
    }

    public class CurrentProject
    {
        public List<AccessObject> AllForms { get; } = new List<AccessObject>();
    }

    public class AccessObject
    {
        public string FullName { get; set; }
    }

    public class DoCmd
    {
        readonly Application app;

        internal DoCmd(Application app)
        {
            this.app = app;
        }

        /// <summary>
        /// View, WindowMode and DataMode are ignored and the form is only recorded as open; Access
        /// opens it in the view and window mode given.
        /// </summary>
        public void OpenForm(string FormName, AcFormView View, AcWindowMode WindowMode, AcFormOpenDataMode DataMode)
        {
            app.Forms[FormName] = app.Design(FormName);
        }

        /// <summary>
        /// ObjectType and Save are ignored; with acSavePrompt, Access asks whether to save a
        /// changed design.
        /// </summary>
        public void Close(AcObjectType ObjectType, string ObjectName, AcCloseSave Save)
        {
            app.Forms.Remove(ObjectName);
        }
    }

    /// <summary>
    /// One MSysForms row; a NULL or missing property keeps Access's default.
    /// </summary>
    public abstract class DesignObject
    {
        internal Dictionary<string, object> Row;

        internal static string Text(Dictionary<string, object> row, string property)
        {
            return row.TryGetValue(property, out object value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : "";
        }

        internal string Text(string property)
        {
            return Text(Row, property);
        }

        internal long Number(string property)
        {
            return Row.TryGetValue(property, out object value) ? Convert.ToInt64(value, CultureInfo.InvariantCulture) : 0;
        }
    }

    public class Form : DesignObject
    {
        /// <summary>
        /// Sections, pages and controls by name.
        /// </summary>
        internal readonly Dictionary<string, object> Parts = new Dictionary<string, object>();

        public string Name => Text("FormName");
        public string FormName => Text("FormName");
        public string Caption => Text("Caption");
        public short Width => (short)Number("Width");
        public byte DefaultView => (byte)Number("DefaultView");

        /// <summary>
        /// All the form's controls, in design order.
        /// </summary>
        public List<Control> Controls { get; } = new List<Control>();

        /// <summary>
        /// A form without the section throws, as Access does.
        /// </summary>
        public Section this[AcSection section]
        {
            get
            {
                string name = section == AcSection.acHeader ? "FormHeader" : "Detail";
                return Parts.TryGetValue(name, out object part) && part is Section found ? found : throw new ArgumentException($"The form has no section {name}.");
            }
        }
    }

    public class Section : DesignObject
    {
        public short Height => (short)Number("Height");
        public int BackColor => (int)Number("BackColor");

        /// <summary>
        /// The section's controls, including those on its tab controls' pages.
        /// </summary>
        public List<Control> Controls { get; } = new List<Control>();
    }

    public abstract class Control : DesignObject
    {
        internal Section Section;

        public string Name => Text("Name");
        public short Left => (short)Number("Left");
        public short Top => (short)Number("Top");
        public short Width => (short)Number("Width");
        public short Height => (short)Number("Height");
        public object Parent { get; internal set; }
    }

    public abstract class Label : Control
    {
        public string Caption => Text("Caption");
        public byte BackStyle => (byte)Number("BackStyle");
        public int BackColor => (int)Number("BackColor");
        public int ForeColor => (int)Number("ForeColor");
        public byte TextAlign => (byte)Number("TextAlign");
        public short FontSize => (short)Number("FontSize");
    }

    public abstract class TextBox : Control
    {
        public string Tag => Text("Tag");
        public string ControlSource => Text("ControlSource");
        public string Format => Text("Format");
        public byte TextAlign => (byte)Number("TextAlign");
        public byte ScrollBars => (byte)Number("ScrollBars");
        public bool Locked => Number("Locked") != 0;
        public bool Visible => !Row.ContainsKey("Visible") || Number("Visible") != 0;
        public short TabIndex => (short)Number("TabIndex");
        public byte BackStyle => (byte)Number("BackStyle");
        public int BackColor => (int)Number("BackColor");
        public int ForeColor => (int)Number("ForeColor");
        public short FontSize => (short)Number("FontSize");
    }

    public abstract class ComboBox : Control
    {
        public string ControlSource => Text("ControlSource");
        public string RowSource => Text("RowSource");
        public string ColumnWidths => Text("ColumnWidths");
        public byte TextAlign => (byte)Number("TextAlign");
        public bool Locked => Number("Locked") != 0;
        public bool Visible => !Row.ContainsKey("Visible") || Number("Visible") != 0;
        public short TabIndex => (short)Number("TabIndex");
    }

    public abstract class CommandButton : Control
    {
        public string Caption => Text("Caption");
        public string ControlTipText => Text("ControlTipText");
    }

    public abstract class CheckBox : Control
    {
    }

    public abstract class Rectangle : Control
    {
        public int BackColor => (int)Number("BackColor");
        public byte BackStyle => (byte)Number("BackStyle");
        public int BorderColor => (int)Number("BorderColor");
        public byte BorderWidth => (byte)Number("BorderWidth");
        public byte BorderStyle => (byte)Number("BorderStyle");
    }

    public abstract class OptionGroup : Control
    {
    }

    public abstract class OptionButton : Control
    {
        public int OptionValue => (int)Number("OptionValue");
    }

    public abstract class TabControl : Control
    {
        public List<Page> Pages { get; } = new List<Page>();
    }

    public class Page : DesignObject
    {
        internal Section Section;

        public string Name => Text("Name");
        public string Caption => Text("Caption");
        public short Left => (short)Number("Left");
        public short Top => (short)Number("Top");
        public short Width => (short)Number("Width");
        public short Height => (short)Number("Height");
        public List<Control> Controls { get; } = new List<Control>();
    }

    /// <summary>
    /// Its Form is the form that SourceObject names, and its Controls are that form's controls.
    /// </summary>
    public abstract class SubForm : Control
    {
        internal Application Application;

        public string SourceObject => Text("SourceObject");
        public Form Form => Application.Design(SourceObject);
        public List<Control> Controls => Form.Controls;
    }

    public sealed class LabelClass : Label { }
    public sealed class TextBoxClass : TextBox { }
    public sealed class ComboBoxClass : ComboBox { }
    public sealed class CommandButtonClass : CommandButton { }
    public sealed class CheckBoxClass : CheckBox { }
    public sealed class RectangleClass : Rectangle { }
    public sealed class OptionGroupClass : OptionGroup { }
    public sealed class OptionButtonClass : OptionButton { }
    public sealed class TabControlClass : TabControl { }
    public sealed class SubFormClass : SubForm { }
}
