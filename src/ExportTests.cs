/*
 * Runs the tool through Program.Main, as from the command line, and checks what it prints and the
 * JSON files it writes. ExportSample exports the whole sample once for the fixture, with the same
 * file given to -f and -w, and parses f_main.json into main, which the control tests read through
 * Control. Tests that need other data never touch the shared file. ChangedCopy copies it under a
 * new name and alters the copy with SQL, and the test then runs the tool again into an output
 * folder of its own. OneTimeTearDown removes the folder with every copy and output.
 */
using System.IO;
using System.Linq;
using AccessExport.Components;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace AccessExport
{
    /// <summary>
    /// The tool run as from the command line on the sample: the window list, the export and what
    /// each converter writes, and the error paths.
    /// </summary>
    [TestFixture]
    public class ExportTests
    {
        string dir;
        string file;
        JObject main;

        [OneTimeSetUp]
        public void ExportSample()
        {
            dir = SampleFile.NewFolder();
            file = SampleFile.Create(dir);
            SampleFile.Run("-f", file, "-w", file, "-d", Path.Combine(dir, "out") + "/");
            main = JObject.Parse(File.ReadAllText(Path.Combine(dir, "out", "f_main.json")));
        }

        [OneTimeTearDown]
        public void TearDown()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// File.Copy without overwrite throws if the name exists, so each caller in the fixture
        /// needs its own name. The AccessDB is disposed before the copy is returned, so the tool
        /// opens a file no connection holds.
        /// </summary>
        string ChangedCopy(string name, params string[] statements)
        {
            string copy = Path.Combine(dir, name);
            File.Copy(file, copy);
            using (var db = new AccessDB(copy))
            {
                db.Open();
                foreach (string sql in statements)
                {
                    db.Exec(sql);
                }
            }
            return copy;
        }

        JToken Control(string name)
        {
            // Single throws unless exactly one top-level control has the name, so every lookup
            // also checks that the control is neither missing nor repeated.
            return main["Controls"].Single(c => (string)c["Name"] == name);
        }

        [Test]
        public void WindowListFallsBackToFormNamesWithoutFormTable()
        {
            // Without t_zzw_w05_form the window list must come from the form names in MSysForms;
            // the m_menu form added here is not in the expected list.
            string copy = ChangedCopy("noforms.mdb",
                "drop table t_zzw_w05_form",
                "insert into MSysForms (FormName, ControlType, Name) values ('m_menu', 'Form', 'm_menu')");

            // --windows prints the list as a JSON array on the console, which Run captures.
            string output = SampleFile.Run("-f", copy, "--windows");

            var names = JArray.Parse(output).Select(w => (string)w["window_name"]);
            Assert.That(names, Is.EqualTo(new[] { "f_main", "f_order_lines", "f_order_ship", "f_other" }));
        }

        [Test]
        public void HeaderAndLabel()
        {
            JToken header = Control("f_main_header");
            Assert.That((int)header["Height"], Is.EqualTo(53));
            Assert.That((string)header["BackGroundColor"], Is.EqualTo("153,102,51"));

            JToken label = Control("lbl_title");
            Assert.That((string)label["BackGroundColor"], Is.EqualTo("255,255,0"));
            Assert.That((string)label["FrontColor"], Is.EqualTo("255,0,0"));
            Assert.That((int)label["FontSize"], Is.EqualTo(16));
            Assert.That((string)label["TextAlign"], Is.EqualTo("center"));
        }

        [Test]
        public void TextBoxTypesAndStyles()
        {
            JToken varchar = Control("txt_var");
            Assert.That((string)varchar["Type"], Is.EqualTo("text"));
            Assert.That((int)varchar["Length"], Is.EqualTo(20));
            Assert.That((string)varchar["Source"], Is.EqualTo("txt_var"));

            JToken amount = Control("amount");
            Assert.That((string)amount["Type"], Is.EqualTo("number"));
            Assert.That((int)amount["Length"], Is.EqualTo(0));

            JToken labelStyle = Control("txt_customer_label");
            Assert.That((string)labelStyle["ClassType"], Is.EqualTo("Label"));
            Assert.That((string)labelStyle["Source"], Is.EqualTo("customer"));
            Assert.That((string)labelStyle["BackGroundColor"], Is.EqualTo(""));

            Assert.That((bool)Control("note")["IsRichText"], Is.True);
            Assert.That((bool)Control("note")["IsVisible"], Is.False);
        }

        [Test]
        public void ComboBoxAndButtonTakeTheirMetadata()
        {
            JToken combo = Control("cbo_customer");
            Assert.That(combo["Columns"].Select(c => (string)c["Field"]), Is.EqualTo(new[] { "customer_code", "customer_name" }));
            Assert.That(combo["Columns"].Select(c => (int)c["Width"]), Is.EqualTo(new[] { 96, 192 }));
            Assert.That((string)combo["RowSource"], Is.EqualTo("q_customer_active"));
            Assert.That((string)combo["SearchColumn"], Is.EqualTo("customer_name"));

            JToken button = Control("cmd_save");
            Assert.That((string)button["Icon"], Is.EqualTo("save"));
            Assert.That((string)button["Color"], Is.EqualTo("primary"));
            Assert.That((string)button["Tip"], Is.EqualTo("Save the order"));
        }

        [Test]
        public void OptionGroupHoldsItsButtonsAndTabPagesTheirControls()
        {
            Assert.That(Control("grp_pay")["RadioList"].Select(r => (int)r["Value"]), Is.EqualTo(new[] { 1, 2 }));
            // This count finds nothing only if no option button of the group is also exported as a
            // top-level control, their names starting with grp_pay_.
            Assert.That(main["Controls"].Count(c => ((string)c["Name"]).StartsWith("grp_pay_")), Is.EqualTo(0));

            // Controls on a tab page are exported inside that page, and remark must not appear
            // again at the top level.
            JToken page = Control("tab_main")["Tabs"][0];
            Assert.That((string)page["Text"], Is.EqualTo("Detail"));
            Assert.That((int)page["Controls"].Single()["Top"], Is.EqualTo(5));
            Assert.That(main["Controls"].Count(c => (string)c["Name"] == "remark"), Is.EqualTo(0));
        }

        [Test]
        public void SubformsBecomeTableOrFlattenedControls()
        {
            // sub_lines is expected as an editable Table whose fields carry captions, data types
            // and a jump to another form. The controls of the other subform, ship_to and lbl_ship,
            // are expected among the main form's own controls.
            JToken table = Control("sub_lines");
            Assert.That((string)table["ClassType"], Is.EqualTo("Table"));
            Assert.That((bool)table["Select"], Is.True);
            Assert.That((bool)table["EditMode"], Is.True);
            Assert.That(table["Fields"].Select(f => (string)f["Text"]), Is.EqualTo(new[] { "Line", "Item" }));
            Assert.That(table["Fields"].Select(f => (string)f["DataType"]), Is.EqualTo(new[] { "Long Integer", "Text" }));
            Assert.That((bool)table["Fields"][0]["Jump"], Is.True);
            Assert.That((string)table["Fields"][0]["JumpForm"], Is.EqualTo("f_order_line"));

            Assert.That((int)Control("ship_to")["Length"], Is.EqualTo(100));
            Assert.That((string)Control("lbl_ship")["ClassType"], Is.EqualTo("Label"));
        }

        [Test]
        public void FormsAndSubformsWithoutMetadataAndCombosWithoutMatchingWidthsAreExported()
        {
            // f_gaps and f_heads get only MSysForms rows, with no rows in the metadata table;
            // f_gaps uses DefaultView 0 and f_heads 2, Access's datasheet view.
            string copy = ChangedCopy("gaps.mdb",
                "insert into MSysForms (FormName, ControlType, Name, Width, DefaultView) values ('f_gaps', 'Form', 'f_gaps', 3000, 0), ('f_heads', 'Form', 'f_heads', 3000, 2)",
                "insert into MSysForms (FormName, ControlType, Name, Height) values ('f_gaps', 'Section', 'Detail', 3000), ('f_heads', 'Section', 'Detail', 300)",
                "insert into MSysForms (FormName, Parent, ControlType, Name, Caption, RowSource, ColumnWidths, SourceObject) values " +
                    "('f_gaps', 'Detail', 'ComboBox', 'cbo_default', null, 'q_customer', '', null), " +
                    "('f_gaps', 'Detail', 'ComboBox', 'cbo_wide', null, 'q_customer', '0;1440;1440;1440', null), " +
                    "('f_gaps', 'Detail', 'SubForm', 'sub_heads', null, null, null, 'f_heads'), " +
                    "('f_heads', 'Detail', 'Label', 'lbl_head', 'Head', null, null, null)");
            // A separate output folder keeps this run's files apart from the shared export.
            string outDir = Path.Combine(dir, "gaps") + "/";

            SampleFile.Run("-f", copy, "-w", copy, "-d", outDir, "--filter", "f_gaps");

            JObject gaps = JObject.Parse(File.ReadAllText(outDir + "f_gaps.json"));
            // Source stays null for a form without a metadata row.
            Assert.That((string)gaps["Source"], Is.Null);
            JToken[] controls = gaps["Controls"].ToArray();
            // lbl_head belongs to f_heads and must not appear among f_gaps's own controls.
            Assert.That(controls.Select(c => (string)c["Name"]), Is.EqualTo(new[] { "cbo_default", "cbo_wide", "sub_heads" }));
            // cbo_default, with empty ColumnWidths, must give no columns. cbo_wide, with four
            // widths of which the first is 0, must give three, the third with an empty Field.
            Assert.That(controls[0]["Columns"], Is.Empty);
            Assert.That(controls[1]["Columns"].Select(c => (string)c["Field"]), Is.EqualTo(new[] { "customer_code", "customer_name", "" }));
            // sub_heads shows the datasheet form f_heads and is expected with a Fields list, as a
            // table; with no metadata for f_heads that list is empty.
            Assert.That(controls[2]["Fields"], Is.Empty);
        }

        [Test]
        public void FilterExportsOnlyTheNamedForms()
        {
            string outDir = Path.Combine(dir, "filtered") + "/";
            SampleFile.Run("-f", file, "-w", file, "-d", outDir, "--filter", "f_other");

            // The folder holds exactly one file, so no other form was written.
            Assert.That(Directory.GetFiles(outDir).Select(Path.GetFileName), Is.EqualTo(new[] { "f_other.json" }));
        }

        [Test]
        public void ErrorsAreReported()
        {
            // An empty -f value must be reported on the console; an exception thrown by Main would
            // fail the test instead.
            Assert.That(SampleFile.Run("-f", ""), Does.Contain("need export access file"));

            string outDir = Path.Combine(dir, "missing") + "/";
            string output = SampleFile.Run("-f", Path.Combine(dir, "missing.mdb"), "-w", file, "-d", outDir);
            // The expected text is the exception type's default message, so a missing file must be
            // reported with exactly that text.
            Assert.That(output, Does.Contain(new EXCanNotOpenAccess().Message));
            // The output folder must not exist afterwards, so the open check has to come before
            // the folder is made.
            Assert.That(Directory.Exists(outDir), Is.False);
        }
    }
}
